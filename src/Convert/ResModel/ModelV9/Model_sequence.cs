namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    /// <summary>
    /// The sequence defaults of a V9 model (one per site type: 0 signalised sites, 7 metered
    /// roundabouts), read from a V9 model file and wrapping the stored record of the resource
    /// database as the other V9 model classes do.
    /// </summary>
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Model_sequence : object, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged {

        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);

        private Model _Model;

        public Model_sequence() {
            this.Initialize(null);
        }

        public Model_sequence(AlroVex.SI.Entities.ResourcesDB.Model_sequence entity) {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ResourcesDB.Model_sequence Entity { get; set; }

        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging() {
            this.PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName) {
            this.PropertyChanged?.Invoke(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Actuated_gap_major_mov {
            get {
                return this.Entity.Actuated_gap_major_mov;
            }
            set {
                if ((this.Entity.Actuated_gap_major_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuated_gap_major_mov = value;
                    this.SendPropertyChanged("Actuated_gap_major_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Actuated_gap_minor_mov {
            get {
                return this.Entity.Actuated_gap_minor_mov;
            }
            set {
                if ((this.Entity.Actuated_gap_minor_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuated_gap_minor_mov = value;
                    this.SendPropertyChanged("Actuated_gap_minor_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Actuated_max_green_major_mov {
            get {
                return this.Entity.Actuated_max_green_major_mov;
            }
            set {
                if ((this.Entity.Actuated_max_green_major_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuated_max_green_major_mov = value;
                    this.SendPropertyChanged("Actuated_max_green_major_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Actuated_max_green_minor_mov {
            get {
                return this.Entity.Actuated_max_green_minor_mov;
            }
            set {
                if ((this.Entity.Actuated_max_green_minor_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Actuated_max_green_minor_mov = value;
                    this.SendPropertyChanged("Actuated_max_green_minor_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Eff_det_zone_len_major_mov {
            get {
                return this.Entity.Eff_det_zone_len_major_mov;
            }
            set {
                if ((this.Entity.Eff_det_zone_len_major_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Eff_det_zone_len_major_mov = value;
                    this.SendPropertyChanged("Eff_det_zone_len_major_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Eff_det_zone_len_minor_mov {
            get {
                return this.Entity.Eff_det_zone_len_minor_mov;
            }
            set {
                if ((this.Entity.Eff_det_zone_len_minor_mov != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Eff_det_zone_len_minor_mov = value;
                    this.SendPropertyChanged("Eff_det_zone_len_minor_mov");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Green_split_priority_option {
            get {
                return this.Entity.Green_split_priority_option;
            }
            set {
                if ((this.Entity.Green_split_priority_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Green_split_priority_option = value;
                    this.SendPropertyChanged("Green_split_priority_option");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_blockage_effect_option {
            get {
                return this.Entity.Lane_blockage_effect_option;
            }
            set {
                if ((this.Entity.Lane_blockage_effect_option != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Lane_blockage_effect_option = value;
                    this.SendPropertyChanged("Lane_blockage_effect_option");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_id {
            get {
                return this.Entity.Model_id;
            }
            set {
                if ((this.Entity.Model_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_sequence_id {
            get {
                return this.Entity.Model_sequence_id;
            }
            set {
                if ((this.Entity.Model_sequence_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_sequence_id = value;
                    this.SendPropertyChanged("Model_sequence_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_cycle_time_increment {
            get {
                return this.Entity.Optimum_cycle_time_increment;
            }
            set {
                if ((this.Entity.Optimum_cycle_time_increment != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_increment = value;
                    this.SendPropertyChanged("Optimum_cycle_time_increment");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_cycle_time_lower {
            get {
                return this.Entity.Optimum_cycle_time_lower;
            }
            set {
                if ((this.Entity.Optimum_cycle_time_lower != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_lower = value;
                    this.SendPropertyChanged("Optimum_cycle_time_lower");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Optimum_cycle_time_lower_user {
            get {
                return this.Entity.Optimum_cycle_time_lower_user;
            }
            set {
                if ((this.Entity.Optimum_cycle_time_lower_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_lower_user = value;
                    this.SendPropertyChanged("Optimum_cycle_time_lower_user");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_cycle_time_upper {
            get {
                return this.Entity.Optimum_cycle_time_upper;
            }
            set {
                if ((this.Entity.Optimum_cycle_time_upper != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_upper = value;
                    this.SendPropertyChanged("Optimum_cycle_time_upper");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_increment {
            get {
                return this.Entity.Optimum_max_green_percent_increment;
            }
            set {
                if ((this.Entity.Optimum_max_green_percent_increment != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_increment = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_increment");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_lower {
            get {
                return this.Entity.Optimum_max_green_percent_lower;
            }
            set {
                if ((this.Entity.Optimum_max_green_percent_lower != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_lower = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_lower");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_upper {
            get {
                return this.Entity.Optimum_max_green_percent_upper;
            }
            set {
                if ((this.Entity.Optimum_max_green_percent_upper != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_upper = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_upper");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Practical_cycle_rounding {
            get {
                return this.Entity.Practical_cycle_rounding;
            }
            set {
                if ((this.Entity.Practical_cycle_rounding != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_cycle_rounding = value;
                    this.SendPropertyChanged("Practical_cycle_rounding");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Practical_max_cycle_time {
            get {
                return (int)this.Entity.Practical_max_cycle_time;
            }
            set {
                if (((int)this.Entity.Practical_max_cycle_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Practical_max_cycle_time = value;
                    this.SendPropertyChanged("Practical_max_cycle_time");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Sitetype {
            get {
                return this.Entity.Sitetype;
            }
            set {
                if ((this.Entity.Sitetype != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Sitetype = value;
                    this.SendPropertyChanged("Sitetype");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Usergiven_cycle_time {
            get {
                return (int)this.Entity.Usergiven_cycle_time;
            }
            set {
                if (((int)this.Entity.Usergiven_cycle_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Usergiven_cycle_time = value;
                    this.SendPropertyChanged("Usergiven_cycle_time");
                }
            }
        }

        /// <summary>
        /// Keeps the parent link of the wrapper and of the record, and both parents' collections, in
        /// step.
        /// </summary>
        public Model Model {
            get {
                return this._Model;
            }
            set {
                if ((this._Model != value)) {
                    this.SendPropertyChanging();
                    Model previousValue = this._Model;
                    if ((previousValue != null)) {
                        this.Entity.Model = null;
                        previousValue.Entity.Model_sequences.Remove(Entity);
                        this._Model = null;
                        previousValue.Model_sequences.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null)) {
                        value.Model_sequences.Add(this);
                        if ((this.Entity.Model != value.Entity)) {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_sequences.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("Model");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_sequence entity = null) {
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_sequence();
        }

        /// <summary>
        /// The serializer runs no constructor, so the record is made before any member is read.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
            this.Initialize();
        }
    }
}
