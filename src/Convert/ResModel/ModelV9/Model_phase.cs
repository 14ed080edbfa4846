/*
 * Wraps a ResourcesDB Model_phase entity so it can be serialized as a data contract and watched
 * for changes. Each scalar property reads and writes the wrapped entity's field directly. When the
 * value actually differs, the setter raises PropertyChanging before the write and PropertyChanged
 * with the property's name after it. The Model property keeps two links in step: the wrapper link
 * (_Model and Model.Model_phases) and the entity link (Entity.Model and
 * Model.Entity.Model_phases). Entity must exist before any property is touched, so both
 * constructors and OnDeserializing create it.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Model_phase : object, global::System.ComponentModel.INotifyPropertyChanging, global::System.ComponentModel.INotifyPropertyChanged {
        
        /// <summary>
        /// One shared instance, built by the static constructor, is passed to every
        /// PropertyChanging event, so listeners are not told which property is about to change.
        /// </summary>
        private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
        
        /// <summary>
        /// Wrapper-side parent link, kept separate from Entity.Model; only the Model setter changes
        /// it.
        /// </summary>
        private Model _Model;

        /// <summary>
        /// Starts with a fresh, empty entity, so property reads work right after construction.
        /// </summary>
        public Model_phase() {
            this.Initialize(null);
        }
        
        /// <summary>
        /// Wraps the given entity rather than copying it, so writes through this object change that
        /// entity; a null argument gets a new entity instead.
        /// </summary>
        public Model_phase(AlroVex.SI.Entities.ResourcesDB.Model_phase entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// The entity that backs every scalar property. It is not a data member, so its values
        /// travel only through the attributed properties below.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_phase Entity { get; set; }
        
        public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Takes no property name and always sends the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if (this.PropertyChanging != null) {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(string propertyName) {
            // The handler list is read once into a local, so the null check and the call use the
            // same delegate even if a subscriber detaches in between.
            var local = this.PropertyChanged;
            if ((local != null)) {
                local(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Marked as the key; like the other scalar setters, it writes the entity field and raises
        /// both events only when the new value differs.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Model_phase_id {
            get {
                return this.Entity.Model_phase_id;
            }
            set {
                if ((this.Entity.Model_phase_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_phase_id = value;
                    this.SendPropertyChanged("Model_phase_id");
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
        public bool Is_variable {
            get {
                return this.Entity.Is_variable;
            }
            set {
                if ((this.Entity.Is_variable != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_variable = value;
                    this.SendPropertyChanged("Is_variable");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Phase_time {
            get {
                return this.Entity.Phase_time;
            }
            set {
                if ((this.Entity.Phase_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Phase_time = value;
                    this.SendPropertyChanged("Phase_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Phase_frequency_user {
            get {
                return this.Entity.Phase_frequency_user;
            }
            set {
                if ((this.Entity.Phase_frequency_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Phase_frequency_user = value;
                    this.SendPropertyChanged("Phase_frequency_user");
                }
            }
        }
        
        /// <summary>
        /// The comparison is an exact float inequality, so setting NaN over NaN still counts as a
        /// change and raises both events, because NaN never equals itself.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Phase_frequency {
            get {
                return this.Entity.Phase_frequency;
            }
            set {
                if ((this.Entity.Phase_frequency != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Phase_frequency = value;
                    this.SendPropertyChanged("Phase_frequency");
                }
            }
        }
        
        /// <summary>
        /// The getter casts the entity's stored value to int, while the setter compares and assigns
        /// against the entity field as it is typed.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Yellow_time {
            get {
                return (int)this.Entity.Yellow_time;
            }
            set {
                if ((this.Entity.Yellow_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Yellow_time = value;
                    this.SendPropertyChanged("Yellow_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int All_red_time {
            get {
                return (int)this.Entity.All_red_time;
            }
            set {
                if ((this.Entity.All_red_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.All_red_time = value;
                    this.SendPropertyChanged("All_red_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Has_dummy {
            get {
                return this.Entity.Has_dummy;
            }
            set {
                if ((this.Entity.Has_dummy != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Has_dummy = value;
                    this.SendPropertyChanged("Has_dummy");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Dummy_minimum_green_time_user {
            get {
                return this.Entity.Dummy_minimum_green_time_user;
            }
            set {
                if ((this.Entity.Dummy_minimum_green_time_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_minimum_green_time_user = value;
                    this.SendPropertyChanged("Dummy_minimum_green_time_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Dummy_minimum_green_time {
            get {
                return this.Entity.Dummy_minimum_green_time;
            }
            set {
                if ((this.Entity.Dummy_minimum_green_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_minimum_green_time = value;
                    this.SendPropertyChanged("Dummy_minimum_green_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Dummy_maximum_green_time_user {
            get {
                return this.Entity.Dummy_maximum_green_time_user;
            }
            set {
                if ((this.Entity.Dummy_maximum_green_time_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_maximum_green_time_user = value;
                    this.SendPropertyChanged("Dummy_maximum_green_time_user");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Dummy_maximum_green_time {
            get {
                return this.Entity.Dummy_maximum_green_time;
            }
            set {
                if ((this.Entity.Dummy_maximum_green_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Dummy_maximum_green_time = value;
                    this.SendPropertyChanged("Dummy_maximum_green_time");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Maximum_time {
            get {
                return this.Entity.Maximum_time;
            }
            set {
                if ((this.Entity.Maximum_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Maximum_time = value;
                    this.SendPropertyChanged("Maximum_time");
                }
            }
        }
        
        /// <summary>
        /// Same read cast and write pattern as Yellow_time and All_red_time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Minimum_time {
            get {
                return (int)this.Entity.Minimum_time;
            }
            set {
                if ((this.Entity.Minimum_time != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_time = value;
                    this.SendPropertyChanged("Minimum_time");
                }
            }
        }

        /// <summary>
        /// Not a data member, so deserialization leaves the parent link unset and it has to be
        /// restored through this setter.
        /// </summary>
        public Model Model {
            get {
                return this._Model;
            }
            set {
                // Assigning the current parent again does nothing and raises no events.
                if ((this._Model != value)) {
                    this.SendPropertyChanging();
                    Model previousValue = this._Model;
                    // Detaches from the old parent on both sides before attaching to the new one.
                    // For example, moving from model A to B clears Entity.Model, removes Entity
                    // from A.Entity.Model_phases and removes this from A.Model_phases; only then
                    // is it added to B.
                    if ((previousValue != null)) {
                        this.Entity.Model = null;
                        previousValue.Entity.Model_phases.Remove(Entity);
                        // _Model is cleared before the wrapper-level removal, so if that
                        // collection calls back into this setter with null, the equality check
                        // ends the call at once.
                        this._Model = null;
                        previousValue.Model_phases.Remove(this);
                    }
                    // Set before adding to value.Model_phases, so a call back into this setter
                    // with the same value is a no-op.
                    this._Model = value;
                    if ((value != null)) {
                        value.Model_phases.Add(this);
                        // The entity side is linked only when it is not already pointing at the
                        // new parent's entity, which keeps Entity from being added twice to
                        // value.Entity.Model_phases.
                        if ((this.Entity.Model != value.Entity)) {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_phases.Add(Entity);
                        }
                    }
                    // Raised even when the new value is null, after detaching from the old parent.
                    this.SendPropertyChanged("Model");
                }
            }
        }
        
        /// <summary>
        /// Reuses the given entity when there is one; otherwise it creates an empty entity, which
        /// is the only path OnDeserializing takes.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_phase entity = null) {
            this.Entity = ((entity != null) 
                        ? entity 
                        : new AlroVex.SI.Entities.ResourcesDB.Model_phase());
        }
        
        /// <summary>
        /// The data contract serializer does not run constructors, so this hook runs before members
        /// are read in. It gives the property setters an entity to write into.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializingAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) {
            // Always replaces Entity with a new, empty entity, discarding any earlier one.
            this.Initialize();
        }
        
        /// <summary>
        /// Builds the shared empty-name event args once per type, before any instance can raise
        /// PropertyChanging.
        /// </summary>
        static Model_phase() {
            emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        }
    }
}
