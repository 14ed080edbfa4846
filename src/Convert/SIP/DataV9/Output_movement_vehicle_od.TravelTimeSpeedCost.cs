/*
 * Exposes one row's worst-lane capacity adjustment, performance index, travel distance, travel
 * time, speed, operating cost and fuel figures as data-member properties. Each property reads and
 * writes straight through to the matching field of Entity, which holds the actual values. Every
 * setter follows the same sequence: compare the new value with Entity's current field, and only
 * when they differ call SendPropertyChanging, store the value, then call SendPropertyChanged with
 * the property's name. Listeners therefore see the changing notice while the old value is still in
 * place, and the changed notice once the new one is readable. Assigning an equal value produces no
 * notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;


namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_movement_vehicle_od : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Columns

        /// <summary>
        /// The getter keeps no copy: each read goes to Entity, so a value written directly on
        /// Entity is visible here but raises no notification from this class.
        /// </summary>
        [DataMember] public float Capacity_adj_worstlane
        {
            get
            {
                return Entity.Capacity_adj_worstlane;
            }
            set
            {
                // Float comparison with != treats 0f and -0f as equal, so assigning -0f over 0f
                // neither stores it nor notifies. NaN never equals itself, so assigning NaN over
                // NaN stores and notifies every time.
                if (Entity.Capacity_adj_worstlane != value)
                {
                    // Must run before the field is written, so handlers of the changing notice can
                    // still read the old value through the getter.
                    SendPropertyChanging();

                    Entity.Capacity_adj_worstlane = value;
                    // The string literal must match the property name exactly; renaming the
                    // property without editing it leaves bound listeners watching a name that is
                    // never raised.
                    SendPropertyChanged("Capacity_adj_worstlane");
                }
            }
        }
        [DataMember] public int Capacity_adj_flag_worstlane
        {
            get
            {
                return Entity.Capacity_adj_flag_worstlane;
            }
            set
            {
                // The integer flag is compared exactly, so any distinct value, such as a change
                // from 0 to 1, triggers both notifications.
                if (Entity.Capacity_adj_flag_worstlane != value)
                {
                    SendPropertyChanging();

                    Entity.Capacity_adj_flag_worstlane = value;
                    SendPropertyChanged("Capacity_adj_flag_worstlane");
                }
            }
        }
        [DataMember] public float Performance_index
        {
            get
            {
                return Entity.Performance_index;
            }
            set
            {
                if (Entity.Performance_index != value)
                {
                    SendPropertyChanging();

                    Entity.Performance_index = value;
                    SendPropertyChanged("Performance_index");
                }
            }
        }
        /// <summary>
        /// The distance, time and speed columns below repeat the same pass-through pattern. A new
        /// column added here needs a matching field on Entity and the same changing, store, changed
        /// order in its setter.
        /// </summary>
        [DataMember] public float Travel_distance_total
        {
            get
            {
                return Entity.Travel_distance_total;
            }
            set
            {
                if (Entity.Travel_distance_total != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_distance_total = value;
                    SendPropertyChanged("Travel_distance_total");
                }
            }
        }
        [DataMember] public float Travel_distance_average
        {
            get
            {
                return Entity.Travel_distance_average;
            }
            set
            {
                if (Entity.Travel_distance_average != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_distance_average = value;
                    SendPropertyChanged("Travel_distance_average");
                }
            }
        }
        [DataMember] public float Travel_distance_stopline_total
        {
            get
            {
                return Entity.Travel_distance_stopline_total;
            }
            set
            {
                if (Entity.Travel_distance_stopline_total != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_distance_stopline_total = value;
                    SendPropertyChanged("Travel_distance_stopline_total");
                }
            }
        }
        [DataMember] public float Travel_distance_stopline_average
        {
            get
            {
                return Entity.Travel_distance_stopline_average;
            }
            set
            {
                if (Entity.Travel_distance_stopline_average != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_distance_stopline_average = value;
                    SendPropertyChanged("Travel_distance_stopline_average");
                }
            }
        }
        [DataMember] public float Travel_time_total
        {
            get
            {
                return Entity.Travel_time_total;
            }
            set
            {
                if (Entity.Travel_time_total != value)
                {
                    SendPropertyChanging();

                    // Setting Travel_time_total from 12.5f to 13f passes the inequality test,
                    // raises the changing notice, stores 13f, then raises the changed notice
                    // naming Travel_time_total. Setting it to 13f again does nothing.
                    Entity.Travel_time_total = value;
                    SendPropertyChanged("Travel_time_total");
                }
            }
        }
        [DataMember] public float Travel_time_average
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
        [DataMember] public float Travel_time_stopline_total
        {
            get
            {
                return Entity.Travel_time_stopline_total;
            }
            set
            {
                if (Entity.Travel_time_stopline_total != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_time_stopline_total = value;
                    SendPropertyChanged("Travel_time_stopline_total");
                }
            }
        }
        [DataMember] public float Travel_time_stopline_average
        {
            get
            {
                return Entity.Travel_time_stopline_average;
            }
            set
            {
                if (Entity.Travel_time_stopline_average != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_time_stopline_average = value;
                    SendPropertyChanged("Travel_time_stopline_average");
                }
            }
        }
        /// <summary>
        /// Travel_speed, Running_speed and Cruise_speed are independent stored values. None is
        /// derived here from the distance or time columns, so changing Travel_time_total does not
        /// update or notify for any speed.
        /// </summary>
        [DataMember] public float Travel_speed
        {
            get
            {
                return Entity.Travel_speed;
            }
            set
            {
                if (Entity.Travel_speed != value)
                {
                    SendPropertyChanging();

                    Entity.Travel_speed = value;
                    SendPropertyChanged("Travel_speed");
                }
            }
        }
        [DataMember] public float Running_speed
        {
            get
            {
                return Entity.Running_speed;
            }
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
        [DataMember] public float Cruise_speed
        {
            get
            {
                return Entity.Cruise_speed;
            }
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
        /// Operating_cost_total and Fuel_consumption_total, like every column here, perform no
        /// range check, so negative or non-finite values are stored as given.
        /// </summary>
        [DataMember] public float Operating_cost_total
        {
            get
            {
                return Entity.Operating_cost_total;
            }
            set
            {
                if (Entity.Operating_cost_total != value)
                {
                    SendPropertyChanging();

                    Entity.Operating_cost_total = value;
                    SendPropertyChanged("Operating_cost_total");
                }
            }
        }
        [DataMember] public float Fuel_consumption_total
        {
            get
            {
                return Entity.Fuel_consumption_total;
            }
            set
            {
                if (Entity.Fuel_consumption_total != value)
                {
                    SendPropertyChanging();

                    Entity.Fuel_consumption_total = value;
                    // Once this call returns, the new value is already in Entity and the property
                    // reads it back.
                    SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }

        #endregion
    }
}
