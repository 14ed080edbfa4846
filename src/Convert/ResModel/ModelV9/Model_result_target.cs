/*
 * Wraps a ResourcesDB Model_result_target entity in a serializable data contract that raises
 * change notifications. Each scalar property reads from and writes to the wrapped Entity. A setter
 * fires PropertyChanging before the write and PropertyChanged after it, and only when the new
 * value differs from the stored one. The Model navigation property keeps two links in step: the
 * wrapper collections and the underlying entity collections. Both constructors and the
 * OnDeserializing hook assign Entity, so the wrapped properties can be used straight after
 * construction or while deserialization fills them in.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using AlroVex.SI.Entities.ResourcesDB;

    /// <summary>
    /// IsReference = true makes DataContractSerializer keep object identity, so an instance reached
    /// more than once in a graph is written once and referenced afterwards.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_result_target : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Extensibility Method Definitions
        //Events
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region Entity Event Invoker Methods
        /// <summary>
        /// Every call passes one shared args object with an empty property name, so
        /// PropertyChanging listeners are not told which property is changing. Only PropertyChanged
        /// carries the name.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers this is a no-op, so setters can call it unconditionally.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// A new args object is built on each call. Callers pass string literals that match their
        /// property names, so renaming a property means updating its literal too.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Wrapped Properties
        /// <summary>
        /// Marked as the key. Like every wrapped property, it stores nothing itself and lives
        /// entirely in Entity.
        /// </summary>
        [DataMember]
        [Key]
        public Int32 Model_result_target_id
        {
            get
            {
                return this.Entity.Model_result_target_id;
            }
            set
            {
                // Equal values are filtered out. If the id is 5, assigning 5 raises no events,
                // while assigning 6 raises Changing, stores 6, then raises
                // Changed("Model_result_target_id").
                if ((this.Entity.Model_result_target_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_result_target_id = value;
                    this.SendPropertyChanged("Model_result_target_id");
                }
            }
        }

        /// <summary>
        /// Model_id is a plain integer on the entity. Setting it does not touch the Model
        /// navigation property or either collection.
        /// </summary>
        [DataMember]
        public Int32 Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }
            set
            {
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public Int32 Analysis_level
        {
            get
            {
                return this.Entity.Analysis_level;
            }
            set
            {
                if ((this.Entity.Analysis_level != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Analysis_level = value;
                    this.SendPropertyChanged("Analysis_level");
                }
            }
        }

        [DataMember]
        public Int32 Option
        {
            get
            {
                return this.Entity.Option;
            }
            set
            {
                if ((this.Entity.Option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Option = value;
                    this.SendPropertyChanged("Option");
                }
            }
        }

        [DataMember]
        public Int32 Leg_origin
        {
            get
            {
                return this.Entity.Leg_origin;
            }
            set
            {
                if ((this.Entity.Leg_origin != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Leg_origin = value;
                    this.SendPropertyChanged("Leg_origin");
                }
            }
        }

        [DataMember]
        public Int32 Lane_origin
        {
            get
            {
                return this.Entity.Lane_origin;
            }
            set
            {
                if ((this.Entity.Lane_origin != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_origin = value;
                    this.SendPropertyChanged("Lane_origin");
                }
            }
        }

        [DataMember]
        public Int32 Laneno
        {
            get
            {
                return this.Entity.Laneno;
            }
            set
            {
                if ((this.Entity.Laneno != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Laneno = value;
                    this.SendPropertyChanged("Laneno");
                }
            }
        }

        [DataMember]
        public Int32 Vehmov_origin
        {
            get
            {
                return this.Entity.Vehmov_origin;
            }
            set
            {
                if ((this.Entity.Vehmov_origin != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Vehmov_origin = value;
                    this.SendPropertyChanged("Vehmov_origin");
                }
            }
        }

        [DataMember]
        public Int32 Vehmov_dest
        {
            get
            {
                return this.Entity.Vehmov_dest;
            }
            set
            {
                if ((this.Entity.Vehmov_dest != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Vehmov_dest = value;
                    this.SendPropertyChanged("Vehmov_dest");
                }
            }
        }

        [DataMember]
        public Int32 MC_class
        {
            get
            {
                return this.Entity.MC_class;
            }
            set
            {
                if ((this.Entity.MC_class != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
            }
        }

        /// <summary>
        /// The Pedmov_* properties follow the same pattern as the rest: compare, notify, write
        /// through, notify.
        /// </summary>
        [DataMember]
        public Int32 Pedmov_option
        {
            get
            {
                return this.Entity.Pedmov_option;
            }
            set
            {
                if ((this.Entity.Pedmov_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_option = value;
                    this.SendPropertyChanged("Pedmov_option");
                }
            }
        }

        [DataMember]
        public Int32 Pedmov_origin
        {
            get
            {
                return this.Entity.Pedmov_origin;
            }
            set
            {
                if ((this.Entity.Pedmov_origin != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_origin = value;
                    this.SendPropertyChanged("Pedmov_origin");
                }
            }
        }

        [DataMember]
        public Int32 Pedmov_type
        {
            get
            {
                return this.Entity.Pedmov_type;
            }
            set
            {
                if ((this.Entity.Pedmov_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_type = value;
                    this.SendPropertyChanged("Pedmov_type");
                }
            }
        }

        [DataMember]
        public Int32 Pedmov_stage_no
        {
            get
            {
                return this.Entity.Pedmov_stage_no;
            }
            set
            {
                if ((this.Entity.Pedmov_stage_no != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Pedmov_stage_no = value;
                    this.SendPropertyChanged("Pedmov_stage_no");
                }
            }
        }
        #endregion

        #region Navigation Properties
        /// <summary>
        /// Wrapper-level link, kept separately from Entity.Model. The Model setter updates both so
        /// the wrapper graph and the entity graph agree.
        /// </summary>
        private Model _Model;

        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Assigning the current Model again raises no events and leaves both collections
                // untouched.
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    Model previousModel = this._Model;
                    // Detaching from the old Model happens in a fixed order. First the entity link
                    // and the old entity collection are cleared, then the field is nulled, and
                    // only then is this wrapper removed from the old Model's collection.
                    if ((previousModel != null))
                    {
                        Entity.Model = null;
                        previousModel.Entity.Model_result_targets.Remove(Entity);
                        this._Model = null;
                        previousModel.Model_result_targets.Remove(this);
                    }
                    // Assigning null stops here, leaving the object detached on both the wrapper
                    // and entity sides.
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper is always added to the new Model's wrapper collection. The
                        // entity side is linked only if it is not already linked.
                        value.Model_result_targets.Add(this);
                        // Guards against a duplicate entry. For example, if this wrapper was built
                        // around an entity whose Model is already value.Entity, the entity is not
                        // added to value.Entity.Model_result_targets a second time.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_result_targets.Add(Entity);
                        }
                    }
                    // PropertyChanged fires only after both sides are fully rewired, so listeners
                    // see a consistent graph.
                    this.SendPropertyChanged("Model");
                }
            }
        }
        #endregion

        /// <summary>
        /// Backing store for every wrapped property. It is internal, so code in the same assembly
        /// can swap it, which changes every property value at once without raising any events.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_result_target Entity { get; set; }

        /// <summary>
        /// Wraps a fresh, empty entity.
        /// </summary>
        public Model_result_target()
        {
            Initialize(null);
        }

        /// <summary>
        /// Wraps the given entity rather than a copy, so edits through this wrapper change that
        /// object. A null argument falls back to a fresh entity through Initialize.
        /// </summary>
        public Model_result_target(AlroVex.SI.Entities.ResourcesDB.Model_result_target entity)
        {
            Initialize(entity);
        }
        /// <summary>
        /// DataContractSerializer does not run constructors. Without this hook, Entity would be
        /// null when the DataMember setters run, and each setter would throw
        /// NullReferenceException. _Model is not a DataMember, so it stays null after
        /// deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_result_target entity = null)
        {
            // The null-coalescing fallback means both constructors and deserialization always
            // leave Entity non-null.
            Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_result_target();
        }

        #region Static Fields
        /// <summary>
        /// A single static instance is shared by every object of this class, because its empty name
        /// carries no per-call data.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        #endregion
    }
}
