namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    
    
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Output_movement_vehicle_od : object, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od _entity;
        
        private Outputset _Outputset;
        
        private System.Collections.Generic.HashSet<Output_movement_vehicle_od_mc> _Output_movement_vehicle_od_mcs;
        
        private System.Collections.Generic.HashSet<Output_movement_vehicle_od_platoon> _Output_movement_vehicle_od_platoons;
        
        public Output_movement_vehicle_od() {
            this.Initialize(null);
        }
        
        public Output_movement_vehicle_od(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od entity) {
            this.Initialize(entity);
        }
        
        internal AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected virtual void SendPropertyChanging() {
            if ((this.PropertyChanging != null)) {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this.PropertyChanged != null)) {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [System.ComponentModel.DataAnnotations.Key()]
        public int Output_movement_vehicle_od_id {
            get {
                return this.Entity.Output_movement_vehicle_od_id;
            }
            set {
                if ((this.Entity.Output_movement_vehicle_od_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Output_movement_vehicle_od_id = value;
                    this.SendPropertyChanged("Output_movement_vehicle_od_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Outputset_id {
            get {
                return this.Entity.Outputset_id;
            }
            set {
                if ((this.Entity.Outputset_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Origin {
            get {
                return this.Entity.Origin;
            }
            set {
                if ((this.Entity.Origin != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Origin = value;
                    this.SendPropertyChanged("Origin");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Destination {
            get {
                return this.Entity.Destination;
            }
            set {
                if ((this.Entity.Destination != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Destination = value;
                    this.SendPropertyChanged("Destination");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_total {
            get {
                return this.Entity.Flow_total;
            }
            set {
                if ((this.Entity.Flow_total != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total = value;
                    this.SendPropertyChanged("Flow_total");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_LV {
            get {
                return this.Entity.Flow_LV;
            }
            set {
                if ((this.Entity.Flow_LV != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV = value;
                    this.SendPropertyChanged("Flow_LV");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_HV {
            get {
                return this.Entity.Flow_HV;
            }
            set {
                if ((this.Entity.Flow_HV != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV = value;
                    this.SendPropertyChanged("Flow_HV");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_HV_pct {
            get {
                return this.Entity.Flow_HV_pct;
            }
            set {
                if ((this.Entity.Flow_HV_pct != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_pct = value;
                    this.SendPropertyChanged("Flow_HV_pct");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_total_capconstr {
            get {
                return this.Entity.Flow_total_capconstr;
            }
            set {
                if ((this.Entity.Flow_total_capconstr != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total_capconstr = value;
                    this.SendPropertyChanged("Flow_total_capconstr");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_LV_capconstr {
            get {
                return this.Entity.Flow_LV_capconstr;
            }
            set {
                if ((this.Entity.Flow_LV_capconstr != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV_capconstr = value;
                    this.SendPropertyChanged("Flow_LV_capconstr");
                }
            }
        }
    }
}
