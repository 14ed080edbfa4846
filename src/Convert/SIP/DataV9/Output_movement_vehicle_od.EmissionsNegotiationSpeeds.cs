/*
 * Exposes emission totals, emission, fuel and cost rates, a green-period count, negotiation and
 * cruise speeds, average idle time and a green-arrival percentage as properties that read and
 * write straight through to fields of the object held in Entity. Every setter follows one pattern:
 * compare the incoming value with the stored one and, only when they differ, call
 * SendPropertyChanging, write the field, then call SendPropertyChanged with the property's own
 * name. Listeners to the changing notification therefore still see the old value, and listeners to
 * the changed notification see the new one.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    public partial class Output_movement_vehicle_od : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The getter keeps no copy of its own and returns whatever Entity holds now, so a value
        /// written on Entity directly shows up here but bypasses the notifying setter below.
        /// </summary>
        [DataMember]
        public float Carbon_dioxide_total
        {
            get { return Entity.Carbon_dioxide_total; }
            set
            {
                // The guard uses float !=, so assigning the stored number again does nothing and
                // raises no events. NaN never equals itself, so assigning NaN while NaN is stored
                // raises both notifications every time. -0 and +0 compare equal, so switching
                // between them stores nothing.
                if (Entity.Carbon_dioxide_total != value)
                {
                    // This is raised before the write so handlers can still read the old value,
                    // for example 410.5 while 412.0 is being assigned.
                    SendPropertyChanging();
                    Entity.Carbon_dioxide_total = value;
                    // The string must match the property name exactly; if the property is renamed
                    // without this literal, listeners that filter on the name will miss the
                    // change.
                    SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }

        /// <summary>
        /// The hydrocarbons, carbon monoxide and NOx totals repeat the same check, notify, write,
        /// notify sequence; keep those steps in that order when editing any of them.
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

        [DataMember]
        public float Carbon_monoxide_total
        {
            get { return Entity.Carbon_monoxide_total; }
            set
            {
                if (Entity.Carbon_monoxide_total != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_monoxide_total = value;
                    SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }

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
        /// Rate properties use the same guard as the totals, so the NaN and signed-zero cases apply
        /// to them as well.
        /// </summary>
        [DataMember]
        public float Operating_cost_rate
        {
            get { return Entity.Operating_cost_rate; }
            set
            {
                if (Entity.Operating_cost_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_rate = value;
                    SendPropertyChanged("Operating_cost_rate");
                }
            }
        }

        [DataMember]
        public float Fuel_consumption_rate
        {
            get { return Entity.Fuel_consumption_rate; }
            set
            {
                if (Entity.Fuel_consumption_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Fuel_consumption_rate = value;
                    SendPropertyChanged("Fuel_consumption_rate");
                }
            }
        }

        [DataMember]
        public float Carbon_dioxide_rate
        {
            get { return Entity.Carbon_dioxide_rate; }
            set
            {
                if (Entity.Carbon_dioxide_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_dioxide_rate = value;
                    SendPropertyChanged("Carbon_dioxide_rate");
                }
            }
        }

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

        [DataMember]
        public float Carbon_monoxide_rate
        {
            get { return Entity.Carbon_monoxide_rate; }
            set
            {
                if (Entity.Carbon_monoxide_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Carbon_monoxide_rate = value;
                    SendPropertyChanged("Carbon_monoxide_rate");
                }
            }
        }

        [DataMember]
        public float Nox_rate
        {
            get { return Entity.Nox_rate; }
            set
            {
                if (Entity.Nox_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Nox_rate = value;
                    SendPropertyChanged("Nox_rate");
                }
            }
        }

        /// <summary>
        /// Green_periods is the only int here, so its guard is an exact integer comparison with no
        /// NaN or signed-zero cases: 3 to 3 raises nothing, while 3 to 4 raises both events.
        /// </summary>
        [DataMember]
        public int Green_periods
        {
            get { return Entity.Green_periods; }
            set
            {
                if (Entity.Green_periods != value)
                {
                    SendPropertyChanging();
                    Entity.Green_periods = value;
                    SendPropertyChanged("Green_periods");
                }
            }
        }

        /// <summary>
        /// The approach, exit negotiation and exit cruise speeds are stored as given; nothing here
        /// rejects zero or negative speeds, which are notified like any other change.
        /// </summary>
        [DataMember]
        public float Approach_negotiation_speed
        {
            get { return Entity.Approach_negotiation_speed; }
            set
            {
                if (Entity.Approach_negotiation_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Approach_negotiation_speed = value;
                    SendPropertyChanged("Approach_negotiation_speed");
                }
            }
        }

        [DataMember]
        public float Exit_negotiation_speed
        {
            get { return Entity.Exit_negotiation_speed; }
            set
            {
                if (Entity.Exit_negotiation_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_negotiation_speed = value;
                    SendPropertyChanged("Exit_negotiation_speed");
                }
            }
        }

        [DataMember]
        public float Exit_cruise_speed
        {
            get { return Entity.Exit_cruise_speed; }
            set
            {
                if (Entity.Exit_cruise_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_cruise_speed = value;
                    SendPropertyChanged("Exit_cruise_speed");
                }
            }
        }

        /// <summary>
        /// Average idle time is likewise unchecked, so any float the caller supplies is written and
        /// notified.
        /// </summary>
        [DataMember]
        public float Idling_time_average
        {
            get { return Entity.Idling_time_average; }
            set
            {
                if (Entity.Idling_time_average != value)
                {
                    SendPropertyChanging();
                    Entity.Idling_time_average = value;
                    SendPropertyChanged("Idling_time_average");
                }
            }
        }

        /// <summary>
        /// Nothing here limits this value to a percentage range; a value such as 150 is stored and
        /// notified like any other.
        /// </summary>
        [DataMember]
        public float Perc_arriving_during_green
        {
            get { return Entity.Perc_arriving_during_green; }
            set
            {
                if (Entity.Perc_arriving_during_green != value)
                {
                    SendPropertyChanging();
                    Entity.Perc_arriving_during_green = value;
                    // The name passed here follows the same exact-match rule as every other
                    // notification in this class.
                    SendPropertyChanged("Perc_arriving_during_green");
                }
            }
        }
    }
}
