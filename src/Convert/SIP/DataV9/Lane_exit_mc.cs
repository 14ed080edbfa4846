/*
 * Wraps a ProjectDB Lane_exit_mc entity in an object that can be data-bound and serialized. Every
 * scalar property reads from and writes to the wrapped entity, and each setter raises
 * PropertyChanging and PropertyChanged only when the value really changes. The Lane_exit and
 * Movement_class properties keep wrapper-level references and also update the entity-level links
 * and collections on both sides. Both constructors and the pre-deserialization hook go through
 * Initialize, so Entity is assigned before any property is touched.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    // Entity type Lane_exit_mc depends on entity type Lane_exit
    // Entity type Lane_exit_mc depends on entity type Movement_class
    [DataContract(IsReference = true)]
    public class Lane_exit_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every scalar property, so it must be non-null before any of them is
        /// read or written; Initialize assigns it.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_exit_mc Entity { get; set; }

        /// <summary>
        /// One shared instance with an empty property name, so PropertyChanging listeners are not
        /// told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Wrapper-level parent references that are separate from the entity's own navigation
        /// properties. They are set only through the Lane_exit and Movement_class setters, and
        /// Initialize leaves them null even when the wrapped entity already has parents.
        /// </summary>
        private Lane_exit _Lane_exit;
        private Movement_class _Movement_class;

        /// <summary>
        /// The null check lets the event be raised safely when nobody has subscribed; derived
        /// classes can override it.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Creates a wrapper around a brand-new, empty entity.
        /// </summary>
        public Lane_exit_mc()
        {
            this.Initialize();
        }

        /// <summary>
        /// Wraps an existing entity without copying it; passing null falls back to a new entity
        /// through Initialize.
        /// </summary>
        public Lane_exit_mc(AlroVex.SI.Entities.ProjectDB.Lane_exit_mc entity)
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Identity key for the data contract; its value lives on the entity like every other
        /// column.
        /// </summary>
        [Key()]
        [DataMember()]
        public int Lane_exit_mc_id
        {
            get
            {
                return this.Entity.Lane_exit_mc_id;
            }
            set
            {
                // The equality check keeps notifications quiet for no-op writes: setting 5 when
                // the entity already holds 5 raises neither event. Every scalar setter below
                // follows the same compare, notify, write, notify order.
                if ((this.Entity.Lane_exit_mc_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_exit_mc_id = value;
                    this.SendPropertyChanged("Lane_exit_mc_id");
                }
            }
        }

        [DataMember()]
        public int Lane_exit_id
        {
            get
            {
                return this.Entity.Lane_exit_id;
            }
            set
            {
                if ((this.Entity.Lane_exit_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_exit_id = value;
                    this.SendPropertyChanged("Lane_exit_id");
                }
            }
        }

        /// <summary>
        /// Nullable comparison treats null as a value: changing null to 3 raises both events, and
        /// null to null raises none.
        /// </summary>
        [DataMember()]
        public Nullable<int> Movement_class_id
        {
            get
            {
                return this.Entity.Movement_class_id;
            }
            set
            {
                if ((this.Entity.Movement_class_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Movement_class_id = value;
                    this.SendPropertyChanged("Movement_class_id");
                }
            }
        }

        /// <summary>
        /// The five Spare_int columns carry no meaning in this code; they are only passed through
        /// to the entity with change notification.
        /// </summary>
        [DataMember()]
        public int Spare_int_1
        {
            get
            {
                return this.Entity.Spare_int_1;
            }
            set
            {
                if ((this.Entity.Spare_int_1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_1 = value;
                    this.SendPropertyChanged("Spare_int_1");
                }
            }
        }

        [DataMember()]
        public int Spare_int_2
        {
            get
            {
                return this.Entity.Spare_int_2;
            }
            set
            {
                if ((this.Entity.Spare_int_2 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_2 = value;
                    this.SendPropertyChanged("Spare_int_2");
                }
            }
        }

        [DataMember()]
        public int Spare_int_3
        {
            get
            {
                return this.Entity.Spare_int_3;
            }
            set
            {
                if ((this.Entity.Spare_int_3 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_3 = value;
                    this.SendPropertyChanged("Spare_int_3");
                }
            }
        }

        [DataMember()]
        public int Spare_int_4
        {
            get
            {
                return this.Entity.Spare_int_4;
            }
            set
            {
                if ((this.Entity.Spare_int_4 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_4 = value;
                    this.SendPropertyChanged("Spare_int_4");
                }
            }
        }

        [DataMember()]
        public int Spare_int_5
        {
            get
            {
                return this.Entity.Spare_int_5;
            }
            set
            {
                if ((this.Entity.Spare_int_5 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_int_5 = value;
                    this.SendPropertyChanged("Spare_int_5");
                }
            }
        }

        /// <summary>
        /// Float fields are compared exactly, so a tiny rounding difference counts as a change.
        /// Because NaN never equals NaN, assigning NaN over NaN raises both events every time.
        /// </summary>
        [DataMember()]
        public float Spare_real_1
        {
            get
            {
                return this.Entity.Spare_real_1;
            }
            set
            {
                if ((this.Entity.Spare_real_1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_1 = value;
                    this.SendPropertyChanged("Spare_real_1");
                }
            }
        }

        [DataMember()]
        public float Spare_real_2
        {
            get
            {
                return this.Entity.Spare_real_2;
            }
            set
            {
                if ((this.Entity.Spare_real_2 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_2 = value;
                    this.SendPropertyChanged("Spare_real_2");
                }
            }
        }

        [DataMember()]
        public float Spare_real_3
        {
            get
            {
                return this.Entity.Spare_real_3;
            }
            set
            {
                if ((this.Entity.Spare_real_3 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_3 = value;
                    this.SendPropertyChanged("Spare_real_3");
                }
            }
        }

        [DataMember()]
        public float Spare_real_4
        {
            get
            {
                return this.Entity.Spare_real_4;
            }
            set
            {
                if ((this.Entity.Spare_real_4 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_4 = value;
                    this.SendPropertyChanged("Spare_real_4");
                }
            }
        }

        [DataMember()]
        public float Spare_real_5
        {
            get
            {
                return this.Entity.Spare_real_5;
            }
            set
            {
                if ((this.Entity.Spare_real_5 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spare_real_5 = value;
                    this.SendPropertyChanged("Spare_real_5");
                }
            }
        }

        /// <summary>
        /// Changing the parent updates four places: the entity's link, the old and new parents'
        /// entity collections, and the old and new parents' wrapper collections.
        /// </summary>
        public Lane_exit Lane_exit
        {
            get
            {
                return this._Lane_exit;
            }
            set
            {
                if ((this._Lane_exit != value))
                {
                    this.SendPropertyChanging();
                    Lane_exit previousValue = this._Lane_exit;
                    // Detaching from the old parent clears the entity link first, then removes
                    // this entity and this wrapper from the old parent's two collections.
                    if (((this._Lane_exit != null)))
                    {
                        this.Entity.Lane_exit = null;
                        previousValue.Entity.Lane_exit_mcs.Remove(this.Entity);
                        this._Lane_exit = null;
                        previousValue.Lane_exit_mcs.Remove(this);
                    }
                    this._Lane_exit = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper around the same entity from the new parent
                        // before adding this one. If parent P already holds a wrapper W1 for
                        // entity E, assigning a second wrapper W2 for E replaces W1, so P holds
                        // one wrapper per entity.
                        value.Lane_exit_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_exit_mcs.Add(this);
                        // Only rewires the entity side when it differs. Wrapping an entity that is
                        // already attached to value.Entity therefore does not add it to
                        // Lane_exit_mcs a second time.
                        if ((this.Entity.Lane_exit != value.Entity))
                        {
                            this.Entity.Lane_exit = value.Entity;
                            value.Entity.Lane_exit_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Lane_exit");
                }
            }
        }

        /// <summary>
        /// Unlike Lane_exit, this setter touches only entity-level collections. No wrapper-level
        /// collection on the Movement_class side is updated here.
        /// </summary>
        public Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                if ((this._Movement_class != value))
                {
                    this.SendPropertyChanging();
                    Movement_class previousValue = this._Movement_class;
                    // Detaching removes this entity from the old movement class's entity
                    // collection and clears the entity's link.
                    if (((this._Movement_class != null)))
                    {
                        this.Entity.Movement_class = null;
                        previousValue.Entity.Lane_exit_mcs.Remove(this.Entity);
                    }
                    this._Movement_class = value;
                    if ((value != null))
                    {
                        // Skips the add when the entity already points at this movement class,
                        // which avoids a duplicate entry in Lane_exit_mcs.
                        if ((this.Entity.Movement_class != value.Entity))
                        {
                            this.Entity.Movement_class = value.Entity;
                            value.Entity.Lane_exit_mcs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Movement_class");
                }
            }
        }

        /// <summary>
        /// The optional argument lets both constructors and the deserialization hook share one
        /// path: null means start from a fresh entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_exit_mc entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Lane_exit_mc();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this hook Entity would be
        /// null when the DataMember setters run. Initialize supplies an empty entity for the
        /// incoming values. The parent references are not data members and stay null after
        /// deserialization.
        /// </summary>
        [OnDeserializing()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
