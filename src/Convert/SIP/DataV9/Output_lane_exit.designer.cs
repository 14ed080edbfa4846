namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.ComponentModel;
    using System;
    
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Output_lane_exit : INotifyPropertyChanging, INotifyPropertyChanged {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_lane_exit _Entity;
        
        private Output_leg _Output_leg;
        
        #region Constructors

        public Output_lane_exit() {
            this.Initialize();
        }
        
        public Output_lane_exit(AlroVex.SI.Entities.ProjectDB.Output_lane_exit entity) {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Output_lane_exit Entity {
            get { return this._Entity; }
            set {
                this._Entity = value;
            }
        }

        #endregion

        #region Events
        
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void SendPropertyChanging() {
            if ((this.PropertyChanging != null)) {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Propiedades

        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMember]
        public int Output_lane_exit_id {
            get {
                return this.Entity.Output_lane_exit_id;
            }
            set {
                if ((this.Entity.Output_lane_exit_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_lane_exit_id = value;
                    this.SendPropertyChanged("Output_lane_exit_id");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public int Output_leg_id {
            get {
                return this.Entity.Output_leg_id;
            }
            set {
                if ((this.Entity.Output_leg_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_leg_id = value;
                    this.SendPropertyChanged("Output_leg_id");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public int Laneno {
            get {
                return this.Entity.Laneno;
            }
            set {
                if ((this.Entity.Laneno != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Laneno = value;
                    this.SendPropertyChanged("Laneno");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Flow {
            get {
                return this.Entity.Flow;
            }
            set {
                if ((this.Entity.Flow != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow = value;
                    this.SendPropertyChanged("Flow");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Flow_capconstr {
            get {
                return this.Entity.Flow_capconstr;
            }
            set {
                if ((this.Entity.Flow_capconstr != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_capconstr = value;
                    this.SendPropertyChanged("Flow_capconstr");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public bool Merge_analysis_applied {
            get {
                return this.Entity.Merge_analysis_applied;
            }
            set {
                if ((this.Entity.Merge_analysis_applied != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Merge_analysis_applied = value;
                    this.SendPropertyChanged("Merge_analysis_applied");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Opposing_flow_rate_veh_sl {
            get {
                return this.Entity.Opposing_flow_rate_veh_sl;
            }
            set {
                if ((this.Entity.Opposing_flow_rate_veh_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_flow_rate_veh_sl = value;
                    this.SendPropertyChanged("Opposing_flow_rate_veh_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Opposing_flow_rate_pcu_sl {
            get {
                return this.Entity.Opposing_flow_rate_pcu_sl;
            }
            set {
                if ((this.Entity.Opposing_flow_rate_pcu_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_flow_rate_pcu_sl = value;
                    this.SendPropertyChanged("Opposing_flow_rate_pcu_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Critical_gap_sl {
            get {
                return this.Entity.Critical_gap_sl;
            }
            set {
                if ((this.Entity.Critical_gap_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap_sl = value;
                    this.SendPropertyChanged("Critical_gap_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Followup_headway_sl {
            get {
                return this.Entity.Followup_headway_sl;
            }
            set {
                if ((this.Entity.Followup_headway_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Followup_headway_sl = value;
                    this.SendPropertyChanged("Followup_headway_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Lane_flow_rate_sl {
            get {
                return this.Entity.Lane_flow_rate_sl;
            }
            set {
                if ((this.Entity.Lane_flow_rate_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_flow_rate_sl = value;
                    this.SendPropertyChanged("Lane_flow_rate_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Capacity_sl {
            get {
                return this.Entity.Capacity_sl;
            }
            set {
                if ((this.Entity.Capacity_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_sl = value;
                    this.SendPropertyChanged("Capacity_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Deg_satn_sl {
            get {
                return this.Entity.Deg_satn_sl;
            }
            set {
                if ((this.Entity.Deg_satn_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn_sl = value;
                    this.SendPropertyChanged("Deg_satn_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Min_delay_sl {
            get {
                return this.Entity.Min_delay_sl;
            }
            set {
                if ((this.Entity.Min_delay_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Min_delay_sl = value;
                    this.SendPropertyChanged("Min_delay_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Merge_delay_sl {
            get {
                return this.Entity.Merge_delay_sl;
            }
            set {
                if ((this.Entity.Merge_delay_sl != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Merge_delay_sl = value;
                    this.SendPropertyChanged("Merge_delay_sl");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Opposing_flow_rate_veh_ml {
            get {
                return this.Entity.Opposing_flow_rate_veh_ml;
            }
            set {
                if ((this.Entity.Opposing_flow_rate_veh_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_flow_rate_veh_ml = value;
                    this.SendPropertyChanged("Opposing_flow_rate_veh_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Opposing_flow_rate_pcu_ml {
            get {
                return this.Entity.Opposing_flow_rate_pcu_ml;
            }
            set {
                if ((this.Entity.Opposing_flow_rate_pcu_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_flow_rate_pcu_ml = value;
                    this.SendPropertyChanged("Opposing_flow_rate_pcu_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Critical_gap_ml {
            get {
                return this.Entity.Critical_gap_ml;
            }
            set {
                if ((this.Entity.Critical_gap_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap_ml = value;
                    this.SendPropertyChanged("Critical_gap_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Followup_headway_ml {
            get {
                return this.Entity.Followup_headway_ml;
            }
            set {
                if ((this.Entity.Followup_headway_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Followup_headway_ml = value;
                    this.SendPropertyChanged("Followup_headway_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Lane_flow_rate_ml {
            get {
                return this.Entity.Lane_flow_rate_ml;
            }
            set {
                if ((this.Entity.Lane_flow_rate_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_flow_rate_ml = value;
                    this.SendPropertyChanged("Lane_flow_rate_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Capacity_ml {
            get {
                return this.Entity.Capacity_ml;
            }
            set {
                if ((this.Entity.Capacity_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Capacity_ml = value;
                    this.SendPropertyChanged("Capacity_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Deg_satn_ml {
            get {
                return this.Entity.Deg_satn_ml;
            }
            set {
                if ((this.Entity.Deg_satn_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Deg_satn_ml = value;
                    this.SendPropertyChanged("Deg_satn_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Min_delay_ml {
            get {
                return this.Entity.Min_delay_ml;
            }
            set {
                if ((this.Entity.Min_delay_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Min_delay_ml = value;
                    this.SendPropertyChanged("Min_delay_ml");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMember]
        public float Merge_delay_ml {
            get {
                return this.Entity.Merge_delay_ml;
            }
            set {
                if ((this.Entity.Merge_delay_ml != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Merge_delay_ml = value;
                    this.SendPropertyChanged("Merge_delay_ml");
                }
            }
        }
        
        public Output_leg Output_leg {
            get {
                return this._Output_leg;
            }
            set {
                if ((this._Output_leg != value)) {
                    this.SendPropertyChanging();
                    Output_leg previousValue = this._Output_leg;
                    if ((previousValue != null)) {
                        this.Entity.Output_leg = null;
                        previousValue.Entity.Output_lane_exits.Remove(this.Entity);
                        this._Output_leg = null;
                        previousValue.Output_lane_exits.Remove(this);
                    }
                    this._Output_leg = value;
                    if ((value != null)) {
                        value.Output_lane_exits.RemoveWhere(o => o.Entity == Entity);
                        value.Output_lane_exits.Add(this);
                        if ((this.Entity.Output_leg != value.Entity)) {
                            this.Entity.Output_leg = value.Entity;
                            value.Entity.Output_lane_exits.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Output_leg");
                }
            }
        }

        #endregion

        #region Auxialiares

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_lane_exit entity = null) {

            #region Creating empty properties

            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_lane_exit();

            #endregion
            
        }
        
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
            this.Initialize(null);
        }

        #endregion
    }
}
