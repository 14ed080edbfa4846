/*
 * Exposes lane output values (adjustment factors, control codes, and speed, congestion and
 * travel-time figures) as data-contract members that read and write straight through to the
 * wrapped Entity object. Every property follows one pattern. The getter returns the Entity field.
 * The setter compares the new value with the stored one and, only when they differ, calls
 * SendPropertyChanging, writes the field, then calls SendPropertyChanged with the property's own
 * name. None of these members keeps a value in the wrapper itself, so all their state lives in
 * Entity.
 */
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// Wrapper for lane
    /// </summary>
    public partial class Output_lane
    {
        #region Fields and properties

        /// <summary>
        /// Getter and setter forward to Entity. Because of the inequality guard, writing the
        /// current value again (for example 0.9 over 0.9) raises no notifications and leaves Entity
        /// untouched.
        /// </summary>
        [DataMember] public float Adjfactor_lanewidth
        {
            get => Entity.Adjfactor_lanewidth;
            set
            {
                // Float comparison is exact, so 0.9f written over 0.90000004f counts as a change.
                // A NaN never equals itself, so assigning NaN fires both notifications on every
                // write, even when the field already holds NaN.
                if (Entity.Adjfactor_lanewidth != value)
                {
                    // SendPropertyChanging runs before the assignment, so anything it triggers can
                    // still read the old value through the getter; moving it after the write would
                    // expose only the new value.
                    SendPropertyChanging();
                    Entity.Adjfactor_lanewidth = value;
                    // The string literal must be kept equal to the property name when renaming,
                    // since it is the only thing tying this notification to the property.
                    SendPropertyChanged("Adjfactor_lanewidth");
                }
            }
        }

        [DataMember] public float Adjfactor_grade
        {
            get => Entity.Adjfactor_grade;
            set
            {
                if (Entity.Adjfactor_grade != value)
                {
                    SendPropertyChanging();
                    Entity.Adjfactor_grade = value;
                    SendPropertyChanged("Adjfactor_grade");
                }
            }
        }

        [DataMember] public float Adjfactor_parking
        {
            get => Entity.Adjfactor_parking;
            set
            {
                if (Entity.Adjfactor_parking != value)
                {
                    SendPropertyChanging();
                    Entity.Adjfactor_parking = value;
                    SendPropertyChanged("Adjfactor_parking");
                }
            }
        }

        [DataMember] public float Adjfactor_buses
        {
            get => Entity.Adjfactor_buses;
            set
            {
                if (Entity.Adjfactor_buses != value)
                {
                    SendPropertyChanging();
                    Entity.Adjfactor_buses = value;
                    SendPropertyChanged("Adjfactor_buses");
                }
            }
        }

        [DataMember] public float Adjfactor_flowscale
        {
            get => Entity.Adjfactor_flowscale;
            set
            {
                if (Entity.Adjfactor_flowscale != value)
                {
                    SendPropertyChanging();
                    Entity.Adjfactor_flowscale = value;
                    SendPropertyChanged("Adjfactor_flowscale");
                }
            }
        }

        [DataMember] public float Adjfactor_trafficflow
        {
            get => Entity.Adjfactor_trafficflow;
            set
            {
                if (Entity.Adjfactor_trafficflow != value)
                {
                    SendPropertyChanging();
                    Entity.Adjfactor_trafficflow = value;
                    SendPropertyChanged("Adjfactor_trafficflow");
                }
            }
        }

        /// <summary>
        /// Equivalent_AT, Control_type and Contlane_affect_by_adjshortlane are ints passed through
        /// as given. No range check is applied, so any int, negative values included, reaches
        /// Entity and is announced whenever it differs from the stored one.
        /// </summary>
        [DataMember] public int Equivalent_AT
        {
            get => Entity.Equivalent_AT;
            set
            {
                if (Entity.Equivalent_AT != value)
                {
                    SendPropertyChanging();
                    Entity.Equivalent_AT = value;
                    SendPropertyChanged("Equivalent_AT");
                }
            }
        }

        [DataMember] public int Control_type
        {
            get => Entity.Control_type;
            set
            {
                if (Entity.Control_type != value)
                {
                    SendPropertyChanging();
                    Entity.Control_type = value;
                    SendPropertyChanged("Control_type");
                }
            }
        }

        [DataMember] public int Contlane_affect_by_adjshortlane
        {
            get => Entity.Contlane_affect_by_adjshortlane;
            set
            {
                if (Entity.Contlane_affect_by_adjshortlane != value)
                {
                    SendPropertyChanging();
                    Entity.Contlane_affect_by_adjshortlane = value;
                    SendPropertyChanged("Contlane_affect_by_adjshortlane");
                }
            }
        }

        /// <summary>
        /// Opposing_ped_factor is a float member like the adjustment factors above and follows the
        /// same exact-comparison rule, so tiny rounding differences still count as changes and
        /// notify.
        /// </summary>
        [DataMember] public float Opposing_ped_factor
        {
            get => Entity.Opposing_ped_factor;
            set
            {
                if (Entity.Opposing_ped_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Opposing_ped_factor = value;
                    SendPropertyChanged("Opposing_ped_factor");
                }
            }
        }

        [DataMember]
        public float SpeedEfficiency
        {
            get => Entity.SpeedEfficiency;
            set
            {
                if (Entity.SpeedEfficiency != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiency = value;
                    SendPropertyChanged("SpeedEfficiency");
                }
            }
        }

        /// <summary>
        /// SpeedEfficiency and SpeedEfficiencyFlag are separate Entity fields with separate
        /// setters. Changing one never updates or notifies the other, so callers that treat them as
        /// a pair must set both.
        /// </summary>
        [DataMember]
        public int SpeedEfficiencyFlag
        {
            get => Entity.SpeedEfficiencyFlag;
            set
            {
                if (Entity.SpeedEfficiencyFlag != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyFlag = value;
                    SendPropertyChanged("SpeedEfficiencyFlag");
                }
            }
        }

        /// <summary>
        /// CongestionCoefficient and TravelTimeIndex, like every float here, are accepted
        /// unchecked. The wrapper derives nothing from them and stores whatever value it is given.
        /// </summary>
        [DataMember]
        public float CongestionCoefficient
        {
            get => Entity.CongestionCoefficient;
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
            get => Entity.TravelTimeIndex;
            set
            {
                if (Entity.TravelTimeIndex != value)
                {
                    SendPropertyChanging();
                    Entity.TravelTimeIndex = value;
                    SendPropertyChanged("TravelTimeIndex");
                }
            }
        }

        [DataMember]
        public float Upstr_flow_after_exit_sl
        {
            get => Entity.Upstr_flow_after_exit_sl;
            set
            {
                if (Entity.Upstr_flow_after_exit_sl != value)
                {
                    SendPropertyChanging();
                    Entity.Upstr_flow_after_exit_sl = value;
                    SendPropertyChanged("Upstr_flow_after_exit_sl");
                }
            }
        }

        /// <summary>
        /// Setting Lane_change_from_left to a new value raises exactly one changing call and one
        /// changed call, in that order, with the changed call naming Lane_change_from_left. Setting
        /// it to the value it already holds raises neither.
        /// </summary>
        [DataMember]
        public float Lane_change_from_left
        {
            get => Entity.Lane_change_from_left;
            set
            {
                if (Entity.Lane_change_from_left != value)
                {
                    SendPropertyChanging();
                    Entity.Lane_change_from_left = value;
                    SendPropertyChanged("Lane_change_from_left");
                }
            }
        }

        #endregion
    }
}
