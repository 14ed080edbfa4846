/*
 * Exposes a set of leg output values (stop totals, worst levels of service, exiting and
 * circulating flows, geometry values and integer flags) as change-notifying properties whose
 * storage lives in the object held by Entity. Each getter reads straight from Entity. Each setter
 * compares the incoming value with the stored one and, only when they differ, raises the changing
 * notification, writes into Entity, then raises the changed notification with the property's name.
 * Nothing is cached here, so Entity must be non-null before any property is used, and code that
 * writes Entity directly raises no notifications.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System.Runtime.Serialization;
    using System;
    
    
    public partial class Output_leg : object, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// As a data member this value is serialized under the name Stops_total; on deserialization
        /// the setter runs, so a value that differs from what Entity already holds raises both
        /// notifications.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Stops_total {
            get {
                return this.Entity.Stops_total;
            }
            set {
                // Float inequality decides whether anything happens: 3.0f over 3.0f does nothing,
                // while 4.5f over 3.0f notifies and stores. NaN never equals itself, so assigning
                // NaN always notifies and rewrites. 0.0f and -0.0f compare equal, so assigning
                // -0.0f over 0.0f is skipped and the stored sign stays.
                if ((this.Entity.Stops_total != value)) {
                    // Raised before the write, so a listener that reads Stops_total at this point
                    // still gets the old value from Entity; if that listener throws, the store
                    // below never happens.
                    this.SendPropertyChanging();
                    this.Entity.Stops_total = value;
                    // The name is a literal that must match the property name; renaming the
                    // property without updating it leaves listeners keyed to a name that no longer
                    // exists.
                    this.SendPropertyChanged("Stops_total");
                }
            }
        }
        
        /// <summary>
        /// Integers compare exactly, so only a different number starts the change sequence; any int
        /// is accepted, with no range check on the level value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Level_of_service_worstmov {
            get {
                return this.Entity.Level_of_service_worstmov;
            }
            set {
                if ((this.Entity.Level_of_service_worstmov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstmov = value;
                    this.SendPropertyChanged("Level_of_service_worstmov");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Level_of_service_worstlane {
            get {
                return this.Entity.Level_of_service_worstlane;
            }
            set {
                if ((this.Entity.Level_of_service_worstlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Level_of_service_worstlane = value;
                    this.SendPropertyChanged("Level_of_service_worstlane");
                }
            }
        }

        /// <summary>
        /// Flag values are plain ints with no validation, so 2 or -1 are stored and notified just
        /// like 0 or 1.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int X1_flag {
            get {
                return this.Entity.X1_flag;
            }
            set {
                if ((this.Entity.X1_flag != value)) {
                    this.SendPropertyChanging();
                    this.Entity.X1_flag = value;
                    this.SendPropertyChanged("X1_flag");
                }
            }
        }
        
        /// <summary>
        /// Exiting_flow and Exiting_flow_capconstr are independent: setting one neither reads nor
        /// changes the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Exiting_flow {
            get {
                return this.Entity.Exiting_flow;
            }
            set {
                if ((this.Entity.Exiting_flow != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Exiting_flow = value;
                    this.SendPropertyChanged("Exiting_flow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Exiting_flow_capconstr {
            get {
                return this.Entity.Exiting_flow_capconstr;
            }
            set {
                if ((this.Entity.Exiting_flow_capconstr != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Exiting_flow_capconstr = value;
                    this.SendPropertyChanged("Exiting_flow_capconstr");
                }
            }
        }
        
        /// <summary>
        /// Circulating_flow and Circulating_flow_pcu are stored separately and nothing here
        /// converts between them, so a caller that wants both consistent must set each one.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Circulating_flow {
            get {
                return this.Entity.Circulating_flow;
            }
            set {
                if ((this.Entity.Circulating_flow != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Circulating_flow = value;
                    this.SendPropertyChanged("Circulating_flow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Circulating_flow_pcu {
            get {
                return this.Entity.Circulating_flow_pcu;
            }
            set {
                if ((this.Entity.Circulating_flow_pcu != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Circulating_flow_pcu = value;
                    this.SendPropertyChanged("Circulating_flow_pcu");
                }
            }
        }
        
        /// <summary>
        /// Stored exactly as given, under the same float comparison rules as the other float
        /// properties, including the NaN and signed-zero cases.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float FHWA_capacity_zero_circ_flow {
            get {
                return this.Entity.FHWA_capacity_zero_circ_flow;
            }
            set {
                if ((this.Entity.FHWA_capacity_zero_circ_flow != value)) {
                    this.SendPropertyChanging();
                    this.Entity.FHWA_capacity_zero_circ_flow = value;
                    this.SendPropertyChanged("FHWA_capacity_zero_circ_flow");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Inscribed_diameter {
            get {
                return this.Entity.Inscribed_diameter;
            }
            set {
                if ((this.Entity.Inscribed_diameter != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Inscribed_diameter = value;
                    this.SendPropertyChanged("Inscribed_diameter");
                }
            }
        }
        
        /// <summary>
        /// No lower bound is enforced, so zero or a negative lane count is stored and notified like
        /// any other change.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Num_entry_lanes {
            get {
                return this.Entity.Num_entry_lanes;
            }
            set {
                if ((this.Entity.Num_entry_lanes != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Num_entry_lanes = value;
                    this.SendPropertyChanged("Num_entry_lanes");
                }
            }
        }
        
        /// <summary>
        /// The width is not checked against Num_entry_lanes or any range; each property is
        /// validated by nothing but the inequality test.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Average_entry_lane_width {
            get {
                return this.Entity.Average_entry_lane_width;
            }
            set {
                if ((this.Entity.Average_entry_lane_width != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Average_entry_lane_width = value;
                    this.SendPropertyChanged("Average_entry_lane_width");
                }
            }
        }
        
        /// <summary>
        /// Setting this value leaves Prop_queued_upstr_signal_flag untouched; the two are written
        /// by separate assignments.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Prop_queued_upstr_signal {
            get {
                return this.Entity.Prop_queued_upstr_signal;
            }
            set {
                if ((this.Entity.Prop_queued_upstr_signal != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Prop_queued_upstr_signal = value;
                    this.SendPropertyChanged("Prop_queued_upstr_signal");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Prop_queued_upstr_signal_flag {
            get {
                return this.Entity.Prop_queued_upstr_signal_flag;
            }
            set {
                if ((this.Entity.Prop_queued_upstr_signal_flag != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Prop_queued_upstr_signal_flag = value;
                    this.SendPropertyChanged("Prop_queued_upstr_signal_flag");
                }
            }
        }
        
        /// <summary>
        /// Like the queued proportion, this value and its flag below change only through their own
        /// setters, so updating one does not raise a notification for the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public float Extra_bunching {
            get {
                return this.Entity.Extra_bunching;
            }
            set {
                if ((this.Entity.Extra_bunching != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Extra_bunching = value;
                    this.SendPropertyChanged("Extra_bunching");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Extra_bunching_flag {
            get {
                return this.Entity.Extra_bunching_flag;
            }
            set {
                if ((this.Entity.Extra_bunching_flag != value)) {
                    this.SendPropertyChanging();
                    // Runs only after the store, so a listener reacting to Extra_bunching_flag
                    // here already reads the new value through the getter.
                    this.Entity.Extra_bunching_flag = value;
                    this.SendPropertyChanged("Extra_bunching_flag");
                }
            }
        }
    }
}
