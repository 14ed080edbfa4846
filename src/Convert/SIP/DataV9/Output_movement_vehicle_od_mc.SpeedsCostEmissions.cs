/*
 * Exposes speed, travel-time, operating-cost, fuel and emission figures as float properties that
 * read and write straight through to the matching members of Entity, so the wrapper keeps no copy
 * of its own. Each setter compares the incoming value with the stored one. Only when they differ
 * does it call SendPropertyChanging, then write to Entity, then call SendPropertyChanged with the
 * property's name. Entity and the two Send methods come from elsewhere in this partial class, and
 * every property here uses the same notify, write, notify order.
 */
using AlroVex.SI.Entities.ProjectDB;

using System;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Output_movement_vehicle_od_mc
    /// </summary>
    public partial class Output_movement_vehicle_od_mc: System.ComponentModel.INotifyPropertyChanged, System.ComponentModel.INotifyPropertyChanging
    {
        /// <summary>
        /// Travel_time_stopline_total
        /// </summary>
        [DataMember]
        public float Travel_time_stopline_total
        {
            // Nothing is cached here. A change made to Entity by other code shows up on the next
            // read but raises no notification.
            get { return Entity.Travel_time_stopline_total; }
            set
            {
            	// The equality guard makes assigning the stored value again silent. Float
            	// comparison treats NaN as unequal to itself, so assigning NaN over a stored NaN
            	// still runs the full notify-and-write path. Assigning -0.0 over 0.0 does nothing,
            	// since the two compare equal.
            	if (Entity.Travel_time_stopline_total != value)
            	{
            		// This call comes before the write, so anything it triggers runs while Entity
            		// still holds the old value. Unlike the changed call, it passes no property
            		// name.
            		SendPropertyChanging();
                    Entity.Travel_time_stopline_total = value;
            		// The name string must match the property name exactly, or listeners that
            		// filter by name miss the change. It is a literal rather than nameof, so
            		// renaming the property means updating this string too.
            		SendPropertyChanged("Travel_time_stopline_total");
            	}
            }
        }

        /// <summary>
        /// Travel_time_stopline_average
        /// </summary>
        [DataMember]
        public float Travel_time_stopline_average
        {
            get { return Entity.Travel_time_stopline_average; }
            set
            {
            	// The stored average is independent of the total above. Setting either one writes
            	// only its own field and recomputes nothing.
            	if (Entity.Travel_time_stopline_average != value)
            	{
            		SendPropertyChanging();
                    Entity.Travel_time_stopline_average = value;
            		SendPropertyChanged("Travel_time_stopline_average");
            	}
            }
        }

        /// <summary>
        /// Travel_speed
        /// </summary>
        [DataMember]
        public float Travel_speed
        {
            get { return Entity.Travel_speed; }
            set
            {
            	// Travel_speed, Running_speed and Cruise_speed are separate fields. Nothing here
            	// orders them against each other or rejects negative or infinite values.
            	if (Entity.Travel_speed != value)
            	{
            		SendPropertyChanging();
                    Entity.Travel_speed = value;
            		SendPropertyChanged("Travel_speed");
            	}
            }
        }

        /// <summary>
        /// Running_speed
        /// </summary>
        [DataMember]
        public float Running_speed
        {
            get { return Entity.Running_speed; }
            set
            {
            	if (Entity.Running_speed != value)
            	{
            		SendPropertyChanging();
                    Entity.Running_speed = value;
            		SendPropertyChanged("Running_speed");
            	}
            }
        }

        /// <summary>
        /// Cruise_speed
        /// </summary>
        [DataMember]
        public float Cruise_speed
        {
            get { return Entity.Cruise_speed; }
            set
            {
            	if (Entity.Cruise_speed != value)
            	{
            		SendPropertyChanging();
                    Entity.Cruise_speed = value;
            		SendPropertyChanged("Cruise_speed");
            	}
            }
        }

        /// <summary>
        /// Operating_cost_total
        /// </summary>
        [DataMember]
        public float Operating_cost_total
        {
            get { return Entity.Operating_cost_total; }
            set
            {
            	// Totals and the rates further down are stored separately. A caller who updates a
            	// total must also set the matching rate if the two are meant to agree.
            	if (Entity.Operating_cost_total != value)
            	{
            		SendPropertyChanging();
                    Entity.Operating_cost_total = value;
            		SendPropertyChanged("Operating_cost_total");
            	}
            }
        }

        /// <summary>
        /// Fuel_consumption_total
        /// </summary>
        [DataMember]
        public float Fuel_consumption_total
        {
            get { return Entity.Fuel_consumption_total; }
            set
            {
            	// The comparison is exact, so values that differ only in their last bits still
            	// count as a change and raise both notifications.
            	if (Entity.Fuel_consumption_total != value)
            	{
            		SendPropertyChanging();
                    Entity.Fuel_consumption_total = value;
            		SendPropertyChanged("Fuel_consumption_total");
            	}
            }
        }

        /// <summary>
        /// Carbon_dioxide_total
        /// </summary>
        [DataMember]
        public float Carbon_dioxide_total
        {
            get { return Entity.Carbon_dioxide_total; }
            set
            {
            	if (Entity.Carbon_dioxide_total != value)
            	{
            		SendPropertyChanging();
                    // Setting one emission total leaves fuel consumption and the other totals
                    // untouched. Each notification pair covers only the property it names.
                    Entity.Carbon_dioxide_total = value;
            		SendPropertyChanged("Carbon_dioxide_total");
            	}
            }
        }

        /// <summary>
        /// Hydrocarbons_total
        /// </summary>
        [DataMember]
        public float Hydrocarbons_total
        {
            get { return Entity.Hydrocarbons_total; }
            set
            {
            	if (Entity.Hydrocarbons_total != value)
            	{
            		SendPropertyChanging();
                    Entity.Hydrocarbons_total = value;
            		SendPropertyChanged("Hydrocarbons_total");
            	}
            }
        }

        /// <summary>
        /// Carbon_monoxide_total
        /// </summary>
        [DataMember]
        public float Carbon_monoxide_total
        {
            get { return Entity.Carbon_monoxide_total; }
            set
            {
            	// If a listener assigns this same property again from inside a notification, the
            	// guard stops the loop only once the values compare equal.
            	if (Entity.Carbon_monoxide_total != value)
            	{
            		SendPropertyChanging();
                    Entity.Carbon_monoxide_total = value;
            		SendPropertyChanged("Carbon_monoxide_total");
            	}
            }
        }

        /// <summary>
        /// Nox_total
        /// </summary>
        [DataMember]
        public float Nox_total
        {
            get { return Entity.Nox_total; }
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

        /// <summary>
        /// Operating_cost_rate
        /// </summary>
        [DataMember]
        public float Operating_cost_rate
        {
            get { return Entity.Operating_cost_rate; }
            set
            {
            	// When several rates are assigned in a row, listeners get one changing/changed
            	// pair per property whose value actually differed. For example, setting four rates
            	// where one already holds the new value produces three pairs.
            	if (Entity.Operating_cost_rate != value)
            	{
            		SendPropertyChanging();
                    Entity.Operating_cost_rate = value;
            		SendPropertyChanged("Operating_cost_rate");
            	}
            }
        }

        /// <summary>
        /// Fuel_consumption_rate
        /// </summary>
        [DataMember]
        public float Fuel_consumption_rate
        {
            get { return Entity.Fuel_consumption_rate; }
            set
            {
            	// Here, as in every setter, a rejected value would have to be checked before this
            	// guard, because nothing after it validates input.
            	if (Entity.Fuel_consumption_rate != value)
            	{
            		SendPropertyChanging();
                    Entity.Fuel_consumption_rate = value;
            		SendPropertyChanged("Fuel_consumption_rate");
            	}
            }
        }

        /// <summary>
        /// Carbon_dioxide_rate
        /// </summary>
        [DataMember]
        public float Carbon_dioxide_rate
        {
            get { return Entity.Carbon_dioxide_rate; }
            set
            {
            	// No range is enforced, so negative or zero rates are stored and announced like
            	// any other value.
            	if (Entity.Carbon_dioxide_rate != value)
            	{
            		SendPropertyChanging();
                    Entity.Carbon_dioxide_rate = value;
            		SendPropertyChanged("Carbon_dioxide_rate");
            	}
            }
        }

        /// <summary>
        /// Hydrocarbons_rate
        /// </summary>
        [DataMember]
        public float Hydrocarbons_rate
        {
            get { return Entity.Hydrocarbons_rate; }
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

        /// <summary>
        /// Carbon_monoxide_rate
        /// </summary>
        [DataMember]
        public float Carbon_monoxide_rate
        {
            get { return Entity.Carbon_monoxide_rate; }
            set
            {
            	// During the changed notification the getter already returns the new value,
            	// because the write to Entity happened just before it.
            	if (Entity.Carbon_monoxide_rate != value)
            	{
            		SendPropertyChanging();
                    Entity.Carbon_monoxide_rate = value;
            		SendPropertyChanged("Carbon_monoxide_rate");
            	}
            }
        }
    }
}
