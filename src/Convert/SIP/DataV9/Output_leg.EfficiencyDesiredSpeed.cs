/*
 * Exposes a group of serializable float and integer values of an Output_leg as properties that
 * keep no fields of their own and read and write straight through to the matching member of
 * Entity. Every setter follows one pattern: it compares the incoming value with the stored one.
 * Only when they differ does it raise the changing notification, store the value in Entity, and
 * then raise the changed notification with the property's name. Listeners therefore hear about a
 * property only when a write actually happens.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_leg : global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Marked as a data member so a data contract serializer includes it; since both accessors
        /// go through Entity, serialization reads Entity's value and deserialization writes into
        /// Entity.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Idling_time_average
        {
            get
            {
                return Entity.Idling_time_average;
            }
            set
            {
                // The guard keeps redundant writes silent: assigning 3.5 when 3.5 is stored raises
                // nothing. For a Single, NaN never equals itself, so assigning NaN while NaN is
                // stored passes this test and raises both notifications every time.
                if ((Entity.Idling_time_average != value))
                {
                    // Raised before the write so that changing handlers reading the getter still
                    // see the old value.
                    this.SendPropertyChanging();
                    Entity.Idling_time_average = value;
                    // The name string must match the property name exactly, because listeners
                    // identify the changed property by this text.
                    this.SendPropertyChanged("Idling_time_average");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single SpeedEfficiency
        {
            get
            {
                return Entity.SpeedEfficiency;
            }
            set
            {
                // The comparison is exact, with no tolerance, so a value that differs by even the
                // smallest representable step counts as a change and notifies.
                if ((Entity.SpeedEfficiency != value))
                {
                    this.SendPropertyChanging();
                    Entity.SpeedEfficiency = value;
                    this.SendPropertyChanged("SpeedEfficiency");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Int32 SpeedEfficiencyFlag
        {
            get
            {
                return Entity.SpeedEfficiencyFlag;
            }
            set
            {
                // As an Int32 this guard is a plain exact comparison with no NaN case; any
                // different integer notifies.
                if ((Entity.SpeedEfficiencyFlag != value))
                {
                    this.SendPropertyChanging();
                    Entity.SpeedEfficiencyFlag = value;
                    this.SendPropertyChanged("SpeedEfficiencyFlag");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single CongestionCoefficient
        {
            get
            {
                return Entity.CongestionCoefficient;
            }
            set
            {
                if ((Entity.CongestionCoefficient != value))
                {
                    // If the changing notification throws, the next line is never reached and
                    // Entity keeps its old value.
                    this.SendPropertyChanging();
                    Entity.CongestionCoefficient = value;
                    this.SendPropertyChanged("CongestionCoefficient");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single TravelTimeIndex
        {
            get
            {
                return Entity.TravelTimeIndex;
            }
            set
            {
                if ((Entity.TravelTimeIndex != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelTimeIndex = value;
                    this.SendPropertyChanged("TravelTimeIndex");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Avg_num_of_cycles_to_depart
        {
            get
            {
                return Entity.Avg_num_of_cycles_to_depart;
            }
            set
            {
                // A float holding an average is stored as given; nothing here rounds it or limits
                // its range.
                if ((Entity.Avg_num_of_cycles_to_depart != value))
                {
                    this.SendPropertyChanging();
                    Entity.Avg_num_of_cycles_to_depart = value;
                    this.SendPropertyChanged("Avg_num_of_cycles_to_depart");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Total_lane_changes
        {
            get
            {
                return Entity.Total_lane_changes;
            }
            set
            {
                if ((Entity.Total_lane_changes != value))
                {
                    this.SendPropertyChanging();
                    Entity.Total_lane_changes = value;
                    this.SendPropertyChanged("Total_lane_changes");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Net_inflow
        {
            get
            {
                return Entity.Net_inflow;
            }
            set
            {
                // Positive and negative zero compare equal for Single, so changing 0 to -0 skips
                // the block, leaves Entity's zero untouched and raises no event.
                if ((Entity.Net_inflow != value))
                {
                    this.SendPropertyChanging();
                    Entity.Net_inflow = value;
                    this.SendPropertyChanged("Net_inflow");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Net_inflow_capconstr
        {
            get
            {
                return Entity.Net_inflow_capconstr;
            }
            set
            {
                if ((Entity.Net_inflow_capconstr != value))
                {
                    this.SendPropertyChanging();
                    Entity.Net_inflow_capconstr = value;
                    this.SendPropertyChanged("Net_inflow_capconstr");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Net_outflow
        {
            get
            {
                return Entity.Net_outflow;
            }
            set
            {
                // Only this property's own Entity member changes; Net_outflow_capconstr and the
                // inflow values are not adjusted alongside it.
                if ((Entity.Net_outflow != value))
                {
                    this.SendPropertyChanging();
                    Entity.Net_outflow = value;
                    this.SendPropertyChanged("Net_outflow");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Net_outflow_capconstr
        {
            get
            {
                return Entity.Net_outflow_capconstr;
            }
            set
            {
                if ((Entity.Net_outflow_capconstr != value))
                {
                    this.SendPropertyChanging();
                    Entity.Net_outflow_capconstr = value;
                    this.SendPropertyChanged("Net_outflow_capconstr");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Int32 Platoonmode_type
        {
            get
            {
                return Entity.Platoonmode_type;
            }
            set
            {
                // Stored as a raw Int32; this setter accepts any integer and checks it against no
                // set of allowed values.
                if ((Entity.Platoonmode_type != value))
                {
                    this.SendPropertyChanging();
                    Entity.Platoonmode_type = value;
                    this.SendPropertyChanged("Platoonmode_type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single Prob_blockage
        {
            get
            {
                return Entity.Prob_blockage;
            }
            set
            {
                // No check here keeps the value between 0 and 1; any float, negative or above 1,
                // is stored and notified.
                if ((Entity.Prob_blockage != value))
                {
                    this.SendPropertyChanging();
                    Entity.Prob_blockage = value;
                    this.SendPropertyChanged("Prob_blockage");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Int32 DesiredSpeedMethod
        {
            get
            {
                return Entity.DesiredSpeedMethod;
            }
            set
            {
                // DesiredSpeedMethod, DesiredSpeed and DesiredSpeedProgram are independent here:
                // setting one neither changes nor notifies for the others.
                if ((Entity.DesiredSpeedMethod != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single DesiredSpeed
        {
            get
            {
                return Entity.DesiredSpeed;
            }
            set
            {
                // Each assignment of a new speed raises exactly one changing and one changed
                // notification, in that order.
                if ((Entity.DesiredSpeed != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredSpeed = value;
                    this.SendPropertyChanged("DesiredSpeed");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMember]
        public global::System.Single DesiredSpeedProgram
        {
            get
            {
                return Entity.DesiredSpeedProgram;
            }
            set
            {
                if ((Entity.DesiredSpeedProgram != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredSpeedProgram = value;
                    // Raised after Entity already holds the new value, so changed handlers reading
                    // the property see it.
                    this.SendPropertyChanged("DesiredSpeedProgram");
                }
            }
        }
    }
}
