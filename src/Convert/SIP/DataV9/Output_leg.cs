/*
 * Exposes per-leg output figures (travel distance, time, speed, cost, fuel and emissions, as
 * totals, averages and rates) as float properties whose values live on the backing Entity object
 * rather than in fields of this class. Each getter reads straight through to the matching Entity
 * member. Each setter writes to it only when the new value differs, placing the write between a
 * changing call and a changed call that carries the property name. Every property is marked for
 * data-contract serialization, and no property reads or updates any other, so totals, averages and
 * rates are stored independently.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using System;


namespace AlroVex.SI.Convert.SIP.DataV9
{
	public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
	{
        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total travel distance.
        /// </summary>
        [DataMemberAttribute]
        public float Travel_distance_total
        {
            // The getter keeps no copy, so a read always returns what Entity holds at that moment,
            // including values written to Entity directly without going through this setter.
            get
            {
                return Entity.Travel_distance_total;
            }

            // Assigning the value already held returns without touching Entity or calling either
            // notification method, so repeated assignments of the same figure are silent.
            set
            {
                // The comparison is float inequality: assigning -0 over 0 counts as no change,
                // while assigning NaN over NaN counts as a change every time, because NaN never
                // compares equal to itself.
                if (Entity.Travel_distance_total != value)
                {
                    // Called before the assignment, while Entity still holds the old value.
                    SendPropertyChanging();
                    Entity.Travel_distance_total = value;
                    // The string must match the property name exactly; renaming the property
                    // without updating this literal leaves listeners watching for a name that is
                    // never sent.
                    SendPropertyChanged("Travel_distance_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Average travel distance.
        /// </summary>
        [DataMemberAttribute]
        public float Travel_distance_average
        {
            get
            {
                return Entity.Travel_distance_average;
            }

            // The average is stored as given; changing Travel_distance_total does not recompute
            // it, so a caller that changes one must set the other itself if the two are to agree.
            set
            {
                if (Entity.Travel_distance_average != value)
                {
                    // Every setter in this class keeps the same order: changing call, write to
                    // Entity, changed call with the name.
                    SendPropertyChanging();
                    Entity.Travel_distance_average = value;
                    SendPropertyChanged("Travel_distance_average");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total travel time.
        /// </summary>
        [DataMemberAttribute]
        public float Travel_time_total
        {
            get
            {
                return Entity.Travel_time_total;
            }

            set
            {
                // With Travel_time_total at 12.5, assigning 12.5 makes this false and nothing
                // happens; assigning 13 calls SendPropertyChanging, stores 13 and then sends
                // "Travel_time_total".
                if (Entity.Travel_time_total != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total = value;
                    SendPropertyChanged("Travel_time_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Average travel time.
        /// </summary>
        [DataMemberAttribute]
        public float Travel_time_average
        {
            get
            {
                return Entity.Travel_time_average;
            }

            set
            {
                if (Entity.Travel_time_average != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_time_average = value;
                    SendPropertyChanged("Travel_time_average");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Average travel speed.
        /// </summary>
        [DataMemberAttribute]
        public float Travel_speed
        {
            get
            {
                // Speed is read as stored on Entity; it is not derived here from
                // Travel_distance_total and Travel_time_total, although both are exposed on this
                // class.
                return Entity.Travel_speed;
            }

            set
            {
                // No range check is made, so negative or infinite speeds are stored and announced
                // like any other differing value.
                if (Entity.Travel_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_speed = value;
                    SendPropertyChanged("Travel_speed");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total operating cost.
        /// </summary>
        [DataMemberAttribute]
        public float Operating_cost_total
        {
            get
            {
                return Entity.Operating_cost_total;
            }

            set
            {
                // A float holds every integer only up to 16,777,216; assigning 16,777,217 converts
                // to 16,777,216 before this comparison, so if that is already held the assignment
                // is treated as no change.
                if (Entity.Operating_cost_total != value)
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_total = value;
                    SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total fuel consumption.
        /// </summary>
        [DataMemberAttribute]
        public float Fuel_consumption_total
        {
            get
            {
                return Entity.Fuel_consumption_total;
            }

            set
            {
                // Fuel consumption follows the same read-through and compare-then-notify pattern;
                // a change here does not touch Fuel_consumption_rate.
                if (Entity.Fuel_consumption_total != value)
                {
                    SendPropertyChanging();
                    Entity.Fuel_consumption_total = value;
                    SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total carbon dioxide emission.
        /// </summary>
        [DataMemberAttribute]
        public float Carbon_dioxide_total
        {
            get
            {
                return Entity.Carbon_dioxide_total;
            }

            set
            {
                // Updating this total leaves Carbon_dioxide_rate as it was; the two are kept only
                // by whoever assigns them.
                if (Entity.Carbon_dioxide_total != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_dioxide_total = value;
                    SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total hydrocarbons emission.
        /// </summary>
        [DataMemberAttribute]
        public float Hydrocarbons_total
        {
            get
            {
                return Entity.Hydrocarbons_total;
            }

            set
            {
                // Only a differing value raises notifications, so a listener sees at most one
                // changing and one changed call per effective assignment.
                if (Entity.Hydrocarbons_total != value)
                {
                    SendPropertyChanging();
                    Entity.Hydrocarbons_total = value;
                    SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total carbon monoxide emission.
        /// </summary>
        [DataMemberAttribute]
        public float Carbon_monoxide_total
        {
            get
            {
                return Entity.Carbon_monoxide_total;
            }

            set
            {
                // As in the other setters, the name sent must stay in step with the property name
                // for listeners that filter on it.
                if (Entity.Carbon_monoxide_total != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_monoxide_total = value;
                    SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Total nitrogen oxides emission.
        /// </summary>
        [DataMemberAttribute]
        public float Nox_total
        {
            get
            {
                return Entity.Nox_total;
            }

            set
            {
                if (Entity.Nox_total != value)
                {
                    SendPropertyChanging();
                    Entity.Nox_total = value;
                    SendPropertyChanged("Nox_total");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Operating cost rate.
        /// </summary>
        [DataMemberAttribute]
        public float Operating_cost_rate
        {
            get
            {
                return Entity.Operating_cost_rate;
            }

            set
            {
                // Setting the rate does not rescale Operating_cost_total, and setting the total
                // does not alter this rate.
                if (Entity.Operating_cost_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_rate = value;
                    SendPropertyChanged("Operating_cost_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Fuel consumption rate.
        /// </summary>
        [DataMemberAttribute]
        public float Fuel_consumption_rate
        {
            get
            {
                return Entity.Fuel_consumption_rate;
            }

            set
            {
                // A rate of 0 is stored and compared like any other value; nothing here treats
                // zero as unset or empty.
                if (Entity.Fuel_consumption_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Fuel_consumption_rate = value;
                    SendPropertyChanged("Fuel_consumption_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Carbon dioxide emission rate.
        /// </summary>
        [DataMemberAttribute]
        public float Carbon_dioxide_rate
        {
            get
            {
                return Entity.Carbon_dioxide_rate;
            }

            set
            {
                // Carbon_dioxide_rate and Carbon_dioxide_total are distinct names, so a listener
                // filtering on one is not told when the other changes.
                if (Entity.Carbon_dioxide_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_dioxide_rate = value;
                    SendPropertyChanged("Carbon_dioxide_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Hydrocarbons emission rate.
        /// </summary>
        [DataMemberAttribute]
        public float Hydrocarbons_rate
        {
            get
            {
                return Entity.Hydrocarbons_rate;
            }

            set
            {
                if (Entity.Hydrocarbons_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Hydrocarbons_rate = value;
                    SendPropertyChanged("Hydrocarbons_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Carbon monoxide emission rate.
        /// </summary>
        [DataMemberAttribute]
        public float Carbon_monoxide_rate
        {
            get
            {
                return Entity.Carbon_monoxide_rate;
            }

            set
            {
                // Same change check as the other rate setters: an equal value, including -0
                // against 0, leaves Entity and listeners untouched.
                if (Entity.Carbon_monoxide_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_monoxide_rate = value;
                    SendPropertyChanged("Carbon_monoxide_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Nitrogen oxides emission rate.
        /// </summary>
        [DataMemberAttribute]
        public float Nox_rate
        {
            get
            {
                return Entity.Nox_rate;
            }

            set
            {
                // The last property repeats the pattern; any new property added to this class
                // needs the same compare, changing, write and changed steps to keep notifications
                // consistent.
                if (Entity.Nox_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Nox_rate = value;
                    // "Nox_rate" differs from "Nox_total", so each property's listeners are told
                    // only of changes to that property.
                    SendPropertyChanged("Nox_rate");
                }
            }
        }

        //--------------------------------------------------------------------------------------------------------
    }
}
