namespace AlroVex.SI.Convert.SIP.DataV9 {
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    
    
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Movement_ped : INotifyPropertyChanging, INotifyPropertyChanged {
        
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Movement_ped _entity;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        private Site _Site;

        public Movement_ped() {
            this.Initialize();
        }
        
        public Movement_ped(AlroVex.SI.Entities.ProjectDB.Movement_ped entity) {
            this.Initialize(entity);
        }
        
        internal AlroVex.SI.Entities.ProjectDB.Movement_ped Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                PropertyChangingEventHandler current, updated;
                do {
                    current = this._propertyChanging;
                    updated = ((PropertyChangingEventHandler)(global::System.Delegate.Combine(current, value)));
                } while ((object)global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, current) != (object)current);
            }
            remove {
                PropertyChangingEventHandler current, updated;
                do {
                    current = this._propertyChanging;
                    updated = ((PropertyChangingEventHandler)(global::System.Delegate.Remove(current, value)));
                } while ((object)global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, current) != (object)current);
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                PropertyChangedEventHandler current, updated;
                do {
                    current = this._propertyChanged;
                    updated = ((PropertyChangedEventHandler)(global::System.Delegate.Combine(current, value)));
                } while ((object)global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, current) != (object)current);
            }
            remove {
                PropertyChangedEventHandler current, updated;
                do {
                    current = this._propertyChanged;
                    updated = ((PropertyChangedEventHandler)(global::System.Delegate.Remove(current, value)));
                } while ((object)global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, current) != (object)current);
            }
        }
        
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.Key()]
        public int Movement_ped_id {
            get {
                return this.Entity.Movement_ped_id;
            }
            set {
                if ((this.Entity.Movement_ped_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Movement_ped_id = value;
                    this.SendPropertyChanged("Movement_ped_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Site_id {
            get {
                return this.Entity.Site_id;
            }
            set {
                if ((this.Entity.Site_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Site_id = value;
                    this.SendPropertyChanged("Site_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Type {
            get {
                return this.Entity.Type;
            }
            set {
                if ((this.Entity.Type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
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
        public int Stage_no {
            get {
                return this.Entity.Stage_no;
            }
            set {
                if ((this.Entity.Stage_no != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Stage_no = value;
                    this.SendPropertyChanged("Stage_no");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Exists {
            get {
                return this.Entity.Exists;
            }
            set {
                if ((this.Entity.Exists != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Exists = value;
                    this.SendPropertyChanged("Exists");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Display_id {
            get {
                return this.Entity.Display_id;
            }
            set {
                if ((this.Entity.Display_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Display_id = value;
                    this.SendPropertyChanged("Display_id");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Control_type {
            get {
                return this.Entity.Control_type;
            }
            set {
                if ((this.Entity.Control_type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Control_type = value;
                    this.SendPropertyChanged("Control_type");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Volume {
            get {
                return this.Entity.Volume;
            }
            set {
                if ((this.Entity.Volume != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Volume = value;
                    this.SendPropertyChanged("Volume");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Peak_flow_factor {
            get {
                return this.Entity.Peak_flow_factor;
            }
            set {
                if ((this.Entity.Peak_flow_factor != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Peak_flow_factor = value;
                    this.SendPropertyChanged("Peak_flow_factor");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Flow_scale {
            get {
                return this.Entity.Flow_scale;
            }
            set {
                if ((this.Entity.Flow_scale != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Flow_scale = value;
                    this.SendPropertyChanged("Flow_scale");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Growth_rate {
            get {
                return this.Entity.Growth_rate;
            }
            set {
                if ((this.Entity.Growth_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Growth_rate = value;
                    this.SendPropertyChanged("Growth_rate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Crossing_distance_user {
            get {
                return this.Entity.Crossing_distance_user;
            }
            set {
                if ((this.Entity.Crossing_distance_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Crossing_distance_user = value;
                    this.SendPropertyChanged("Crossing_distance_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Crossing_distance {
            get {
                return this.Entity.Crossing_distance;
            }
            set {
                if ((this.Entity.Crossing_distance != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Crossing_distance = value;
                    this.SendPropertyChanged("Crossing_distance");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Opposing_ped_factor {
            get {
                return this.Entity.Opposing_ped_factor;
            }
            set {
                if ((this.Entity.Opposing_ped_factor != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Opposing_ped_factor = value;
                    this.SendPropertyChanged("Opposing_ped_factor");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Practical_degree_of_saturation_user {
            get {
                return this.Entity.Practical_degree_of_saturation_user;
            }
            set {
                if ((this.Entity.Practical_degree_of_saturation_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_degree_of_saturation_user = value;
                    this.SendPropertyChanged("Practical_degree_of_saturation_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Practical_degree_of_saturation {
            get {
                return this.Entity.Practical_degree_of_saturation;
            }
            set {
                if ((this.Entity.Practical_degree_of_saturation != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_degree_of_saturation = value;
                    this.SendPropertyChanged("Practical_degree_of_saturation");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Saturation_flow_rate {
            get {
                return this.Entity.Saturation_flow_rate;
            }
            set {
                if ((this.Entity.Saturation_flow_rate != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Saturation_flow_rate = value;
                    this.SendPropertyChanged("Saturation_flow_rate");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Walking_speed {
            get {
                return this.Entity.Walking_speed;
            }
            set {
                if ((this.Entity.Walking_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Walking_speed = value;
                    this.SendPropertyChanged("Walking_speed");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Approach_distance {
            get {
                return this.Entity.Approach_distance;
            }
            set {
                if ((this.Entity.Approach_distance != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Approach_distance = value;
                    this.SendPropertyChanged("Approach_distance");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Exit_distance_user {
            get {
                return this.Entity.Exit_distance_user;
            }
            set {
                if ((this.Entity.Exit_distance_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Exit_distance_user = value;
                    this.SendPropertyChanged("Exit_distance_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Exit_distance {
            get {
                return this.Entity.Exit_distance;
            }
            set {
                if ((this.Entity.Exit_distance != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Exit_distance = value;
                    this.SendPropertyChanged("Exit_distance");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Queue_space {
            get {
                return this.Entity.Queue_space;
            }
            set {
                if ((this.Entity.Queue_space != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Queue_space = value;
                    this.SendPropertyChanged("Queue_space");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Crossing_setback_distance {
            get {
                return this.Entity.Crossing_setback_distance;
            }
            set {
                if ((this.Entity.Crossing_setback_distance != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Crossing_setback_distance = value;
                    this.SendPropertyChanged("Crossing_setback_distance");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Crosswalk_space {
            get {
                return this.Entity.Crosswalk_space;
            }
            set {
                if ((this.Entity.Crosswalk_space != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Crosswalk_space = value;
                    this.SendPropertyChanged("Crosswalk_space");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Conflict_zone_length_user {
            get {
                return this.Entity.Conflict_zone_length_user;
            }
            set {
                if ((this.Entity.Conflict_zone_length_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Conflict_zone_length_user = value;
                    this.SendPropertyChanged("Conflict_zone_length_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Conflict_zone_length {
            get {
                return this.Entity.Conflict_zone_length;
            }
            set {
                if ((this.Entity.Conflict_zone_length != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Conflict_zone_length = value;
                    this.SendPropertyChanged("Conflict_zone_length");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Minimum_green_time_user {
            get {
                return this.Entity.Minimum_green_time_user;
            }
            set {
                if ((this.Entity.Minimum_green_time_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_green_time_user = value;
                    this.SendPropertyChanged("Minimum_green_time_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Minimum_green_time {
            get {
                return this.Entity.Minimum_green_time;
            }
            set {
                if ((this.Entity.Minimum_green_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_green_time = value;
                    this.SendPropertyChanged("Minimum_green_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Maximum_green_time_user {
            get {
                return this.Entity.Maximum_green_time_user;
            }
            set {
                if ((this.Entity.Maximum_green_time_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Maximum_green_time_user = value;
                    this.SendPropertyChanged("Maximum_green_time_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Maximum_green_time {
            get {
                return this.Entity.Maximum_green_time;
            }
            set {
                if ((this.Entity.Maximum_green_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Maximum_green_time = value;
                    this.SendPropertyChanged("Maximum_green_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Actuation_option {
            get {
                return this.Entity.Actuation_option;
            }
            set {
                if ((this.Entity.Actuation_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuation_option = value;
                    this.SendPropertyChanged("Actuation_option");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Actuation_percent {
            get {
                return this.Entity.Actuation_percent;
            }
            set {
                if ((this.Entity.Actuation_percent != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuation_percent = value;
                    this.SendPropertyChanged("Actuation_percent");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_walk_time_extended {
            get {
                return this.Entity.Is_walk_time_extended;
            }
            set {
                if ((this.Entity.Is_walk_time_extended != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_walk_time_extended = value;
                    this.SendPropertyChanged("Is_walk_time_extended");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_high_priority {
            get {
                return this.Entity.Is_high_priority;
            }
            set {
                if ((this.Entity.Is_high_priority != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_high_priority = value;
                    this.SendPropertyChanged("Is_high_priority");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Crossing_speed {
            get {
                return this.Entity.Crossing_speed;
            }
            set {
                if ((this.Entity.Crossing_speed != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Crossing_speed = value;
                    this.SendPropertyChanged("Crossing_speed");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Minimum_walk_time {
            get {
                return this.Entity.Minimum_walk_time;
            }
            set {
                if ((this.Entity.Minimum_walk_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_walk_time = value;
                    this.SendPropertyChanged("Minimum_walk_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Minimum_clearance_time {
            get {
                return this.Entity.Minimum_clearance_time;
            }
            set {
                if ((this.Entity.Minimum_clearance_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_clearance_time = value;
                    this.SendPropertyChanged("Minimum_clearance_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Start_loss {
            get {
                return this.Entity.Start_loss;
            }
            set {
                if ((this.Entity.Start_loss != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Start_loss = value;
                    this.SendPropertyChanged("Start_loss");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int End_gain {
            get {
                return this.Entity.End_gain;
            }
            set {
                if ((this.Entity.End_gain != value)) {
                    this.SendPropertyChanging();
                    this.Entity.End_gain = value;
                    this.SendPropertyChanged("End_gain");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Clearance1_time_user {
            get {
                return this.Entity.Clearance1_time_user;
            }
            set {
                if ((this.Entity.Clearance1_time_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Clearance1_time_user = value;
                    this.SendPropertyChanged("Clearance1_time_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance1_time {
            get {
                return this.Entity.Clearance1_time;
            }
            set {
                if ((this.Entity.Clearance1_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Clearance1_time = value;
                    this.SendPropertyChanged("Clearance1_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance2_time_option {
            get {
                return this.Entity.Clearance2_time_option;
            }
            set {
                if ((this.Entity.Clearance2_time_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Clearance2_time_option = value;
                    this.SendPropertyChanged("Clearance2_time_option");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Clearance2_time {
            get {
                return this.Entity.Clearance2_time;
            }
            set {
                if ((this.Entity.Clearance2_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Clearance2_time = value;
                    this.SendPropertyChanged("Clearance2_time");
                }
            }
        }
        
        public Site Site {
            get {
                return this._Site;
            }
            set {
                if (((object)this._Site != (object)value)) {
                    this.SendPropertyChanging();
                    Site previousValue = this._Site;
                    if ((previousValue != null)) {
                        Entity.Site = null;
                        previousValue.Entity.Movement_peds.Remove(Entity);
                        this._Site = null;
                        previousValue.Movement_peds.Remove(this);
                    }
                    this._Site = value;
                    if ((value != null)) {
                        value.Movement_peds.RemoveWhere(o => o.Entity == Entity);
                        value.Movement_peds.Add(this);
                        if (((object)Entity.Site != (object)value.Entity)) {
                            Entity.Site = value.Entity;
                            value.Entity.Movement_peds.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("Site");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Movement_ped entity=null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Movement_ped();
        }
        
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }
    }
}
