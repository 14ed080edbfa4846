/*
 * Exposes a set of float, int and bool values held on the object returned by Entity as
 * serializable properties of this partial class. Each getter reads the matching member of Entity
 * directly, so nothing is cached here and a read always reflects what Entity holds at that moment.
 * Each setter compares the incoming value with the stored one and, only when they differ, calls
 * SendPropertyChanging, writes the value to Entity, then calls SendPropertyChanged with the
 * property's own name as a string. Assigning an equal value therefore neither writes nor calls
 * either method.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_movement_vehicle_od_mc 
    {
        /// <summary>
        /// DataMember marks each property here for data contract serialization, and since both
        /// accessors go through Entity, serializing reads from Entity and deserializing writes into
        /// it through the same change-checking setter.
        /// </summary>
        [DataMember]
        public float Nox_rate
        {
            get
            {
                return Entity.Nox_rate;
            }
            set
            {
                // For floats, != follows IEEE rules: if both the stored and new value are NaN the
                // test is still true, so the write and both calls happen on every such assignment,
                // while setting -0.0f over a stored 0.0f compares equal, so nothing is written and
                // the stored sign stays.
                if (Entity.Nox_rate != value)
                {
                    // SendPropertyChanging runs before the write, while Entity still holds the old
                    // value, and SendPropertyChanged runs after it, so swapping these steps would
                    // change which state each call can observe.
                    SendPropertyChanging();
                    Entity.Nox_rate = value;
                    // The string must match the property name exactly, because it is the only
                    // thing telling the receiver which property changed, so renaming the property
                    // also requires renaming this literal.
                    SendPropertyChanged("Nox_rate");
                }
            }
        }

        [DataMember]
        public int Green_periods
        {
            get
            {
                return Entity.Green_periods;
            }
            set
            {
                // Integer comparison is exact: assigning 3 over a stored 2 writes and notifies,
                // while assigning 2 again does nothing.
                if (Entity.Green_periods != value)
                {
                    SendPropertyChanging();
                    Entity.Green_periods = value;
                    SendPropertyChanged("Green_periods");
                }
            }
        }

        [DataMember]
        public float Approach_negotiation_speed
        {
            get
            {
                return Entity.Approach_negotiation_speed;
            }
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
            get
            {
                return Entity.Exit_negotiation_speed;
            }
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
            get
            {
                return Entity.Exit_cruise_speed;
            }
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

        [DataMember]
        public float Negotiation_distance
        {
            get
            {
                return Entity.Negotiation_distance;
            }
            set
            {
                if (Entity.Negotiation_distance != value)
                {
                    SendPropertyChanging();
                    Entity.Negotiation_distance = value;
                    SendPropertyChanged("Negotiation_distance");
                }
            }
        }

        [DataMember]
        public float Perc_arriving_during_green
        {
            get
            {
                return Entity.Perc_arriving_during_green;
            }
            set
            {
                // No range check is made, so any float, including negatives or values above 100,
                // is stored as given.
                if (Entity.Perc_arriving_during_green != value)
                {
                    SendPropertyChanging();
                    Entity.Perc_arriving_during_green = value;
                    SendPropertyChanged("Perc_arriving_during_green");
                }
            }
        }

        [DataMember]
        public float Green_time_ratio
        {
            get
            {
                return Entity.Green_time_ratio;
            }
            set
            {
                if (Entity.Green_time_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Green_time_ratio = value;
                    SendPropertyChanged("Green_time_ratio");
                }
            }
        }

        [DataMember]
        public float Platoon_ratio
        {
            get
            {
                return Entity.Platoon_ratio;
            }
            set
            {
                if (Entity.Platoon_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Platoon_ratio = value;
                    SendPropertyChanged("Platoon_ratio");
                }
            }
        }

        [DataMember]
        public int Equivalent_AT
        {
            get
            {
                return Entity.Equivalent_AT;
            }
            set
            {
                if (Entity.Equivalent_AT != value)
                {
                    // The same pattern holds for every int property, so an unchanged value skips
                    // both calls.
                    SendPropertyChanging();
                    Entity.Equivalent_AT = value;
                    SendPropertyChanged("Equivalent_AT");
                }
            }
        }

        [DataMember]
        public int Signal_coordination
        {
            get
            {
                return Entity.Signal_coordination;
            }
            set
            {
                if (Entity.Signal_coordination != value)
                {
                    SendPropertyChanging();
                    Entity.Signal_coordination = value;
                    SendPropertyChanged("Signal_coordination");
                }
            }
        }

        [DataMember]
        public bool Non_actuated
        {
            get
            {
                return Entity.Non_actuated;
            }
            set
            {
                // For this bool, only a flip from true to false or false to true reaches the write
                // and the two calls.
                if (Entity.Non_actuated != value)
                {
                    SendPropertyChanging();
                    Entity.Non_actuated = value;
                    SendPropertyChanged("Non_actuated");
                }
            }
        }

        [DataMember]
        public float SpeedEfficiency
        {
            get
            {
                return Entity.SpeedEfficiency;
            }
            set
            {
                if (Entity.SpeedEfficiency != value)
                {
                    // No rounding or clamping happens on the way in, so a value such as 0.875f is
                    // exactly what the getter returns afterwards.
                    SendPropertyChanging();
                    Entity.SpeedEfficiency = value;
                    SendPropertyChanged("SpeedEfficiency");
                }
            }
        }

        [DataMember]
        public int SpeedEfficiencyFlag
        {
            get
            {
                return Entity.SpeedEfficiencyFlag;
            }
            set
            {
                // This setter touches only its own member of Entity and does not read or change
                // SpeedEfficiency, so callers that want the two to agree must set each one
                // themselves.
                if (Entity.SpeedEfficiencyFlag != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyFlag = value;
                    SendPropertyChanged("SpeedEfficiencyFlag");
                }
            }
        }

        [DataMember]
        public float CongestionCoefficient
        {
            get
            {
                return Entity.CongestionCoefficient;
            }
            set
            {
                if (Entity.CongestionCoefficient != value)
                {
                    SendPropertyChanging();
                    Entity.CongestionCoefficient = value;
                    SendPropertyChanged("CongestionCoefficient");
                }
            }
        }

        [DataMember]
        public float TravelTimeIndex
        {
            get
            {
                return Entity.TravelTimeIndex;
            }
            set
            {
                // As with the other float setters, the value is stored unchanged, so assigning
                // 1.25f makes the next read return 1.25f, and repeating the same assignment writes
                // nothing and triggers no calls.
                if (Entity.TravelTimeIndex != value)
                {
                    SendPropertyChanging();
                    Entity.TravelTimeIndex = value;
                    SendPropertyChanged("TravelTimeIndex");
                }
            }
        }
    }
}
