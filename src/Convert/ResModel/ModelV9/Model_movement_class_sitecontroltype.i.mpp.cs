/*
 * Wraps a ResourcesDB entity row so that it can be data-contract serialized and can raise change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity, and
 * it raises PropertyChanging before a write and PropertyChanged after it, but only when the new
 * value differs. The Model property keeps two parallel links in step: the wrapper-level parent
 * reference with its wrapper collection, and the entity-level parent reference with its entity
 * collection. Data-contract deserialization runs no constructor, so OnDeserializing creates the
 * entity before member values are assigned.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    #region Using directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Threading;

    #endregion

    [DataContract(IsReference = true)]
    public class Model_movement_class_sitecontroltype : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every PropertyChanging notification, so handlers always receive an empty
        /// property name and cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Backing store for all scalar values; every getter and setter dereferences it, so it must
        /// be non-null before any property is touched, which both constructors and OnDeserializing
        /// ensure through Initialize.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level parent, not a DataMember, so it is null after deserialization; the
        /// entity-level parent is held separately in Entity.Model.
        /// </summary>
        private Model _Model;

        public Model_movement_class_sitecontroltype()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps an existing entity; passing null falls back to a fresh empty entity through
        /// Initialize.
        /// </summary>
        public Model_movement_class_sitecontroltype(AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype entity)
        {
            Initialize(entity);
        }


        /// <summary>
        /// Replacing the entity here raises no notifications and does not relink Model, so wrapper
        /// and entity parent links can diverge.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        #region INotifyPropertyChanging and INotifyPropertyChanged implementation

        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscribe: builds a combined delegate from the last value read and stores
            // it only if the field still holds that value. If another thread changed the field
            // meanwhile, CompareExchange returns the newer value, and the loop retries with it so
            // no subscription is lost.
            add
            {
                PropertyChangingEventHandler o1;
                PropertyChangingEventHandler o2 = this._propertyChanging;

                do
                {
                    o1 = o2;
                    PropertyChangingEventHandler o3 = (PropertyChangingEventHandler)System.Delegate.Combine(o1, value);
                    o2 = Interlocked.CompareExchange(ref this._propertyChanging, o3, o1);
                } while (o2 != o1);
            }
            // Same compare-and-swap retry as add; if the handler is not subscribed,
            // Delegate.Remove returns the list unchanged and the swap just stores the same value.
            remove
            {
                PropertyChangingEventHandler o1;
                PropertyChangingEventHandler o2 = this._propertyChanging;

                do
                {
                    o1 = o2;
                    PropertyChangingEventHandler o3 = (PropertyChangingEventHandler)System.Delegate.Remove(o1, value);
                    o2 = Interlocked.CompareExchange(ref this._propertyChanging, o3, o1);
                } while (o2 != o1);
            }
        }

        /// <summary>
        /// Mirrors the PropertyChanging accessors for the PropertyChanged backing field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler o1;
                PropertyChangedEventHandler o2 = this._propertyChanged;

                do
                {
                    o1 = o2;
                    PropertyChangedEventHandler o3 = (PropertyChangedEventHandler)System.Delegate.Combine(o1, value);
                    o2 = Interlocked.CompareExchange(ref this._propertyChanged, o3, o1);
                } while (o2 != o1);
            }
            remove
            {
                PropertyChangedEventHandler o1;
                PropertyChangedEventHandler o2 = this._propertyChanged;

                do
                {
                    o1 = o2;
                    PropertyChangedEventHandler o3 = (PropertyChangedEventHandler)System.Delegate.Remove(o1, value);
                    o2 = Interlocked.CompareExchange(ref this._propertyChanged, o3, o1);
                } while (o2 != o1);
            }
        }

        /// <summary>
        /// Called by every setter before the entity is written, always with the shared empty-name
        /// arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this._propertyChanging != null)
                this._propertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Unlike the changing notification, each call allocates arguments carrying the actual
        /// property name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this._propertyChanged != null)
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Identifier of the row; serialized like the other DataMember properties.
        /// </summary>
        [Key]
        [DataMember]
        public int Model_movement_class_sitecontroltype_id
        {
            get { return Entity.Model_movement_class_sitecontroltype_id; }
            set
            {
                // Equality guard: assigning the current value writes nothing and raises neither
                // event.
                if (Entity.Model_movement_class_sitecontroltype_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_movement_class_sitecontroltype_id = value;
                    SendPropertyChanged("Model_movement_class_sitecontroltype_id");
                }
            }
        }

        [DataMember]
        public int Model_id
        {
            get { return Entity.Model_id; }
            set
            {
                if (Entity.Model_id != value)
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public int Sitecontroltype
        {
            get { return Entity.Sitecontroltype; }
            set
            {
                if (Entity.Sitecontroltype != value)
                {
                    SendPropertyChanging();
                    Entity.Sitecontroltype = value;
                    SendPropertyChanged("Sitecontroltype");
                }
            }
        }

        [DataMember]
        public int MC_class
        {
            get { return Entity.MC_class; }
            set
            {
                if (Entity.MC_class != value)
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }

        [DataMember]
        public float Gap_acceptance_factor
        {
            get { return Entity.Gap_acceptance_factor; }
            set
            {
                // Float comparison with != treats NaN as unequal to itself, so assigning NaN when
                // the value is already NaN still writes and raises both events.
                if (Entity.Gap_acceptance_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_factor = value;
                    SendPropertyChanged("Gap_acceptance_factor");
                }
            }
        }

        [DataMember]
        public float Opposing_veh_factor
        {
            get { return Entity.Opposing_veh_factor; }
            set
            {
                if (Entity.Opposing_veh_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Opposing_veh_factor = value;
                    SendPropertyChanged("Opposing_veh_factor");
                }
            }
        }

        [DataMember]
        public float Gap_acceptance_factor_sliplane_zebra
        {
            get { return Entity.Gap_acceptance_factor_sliplane_zebra; }
            set
            {
                if (Entity.Gap_acceptance_factor_sliplane_zebra != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_factor_sliplane_zebra = value;
                    SendPropertyChanged("Gap_acceptance_factor_sliplane_zebra");
                }
            }
        }

        [DataMember]
        public float Gap_acceptance_factor_midblock_zebra
        {
            get { return Entity.Gap_acceptance_factor_midblock_zebra; }
            set
            {
                if (Entity.Gap_acceptance_factor_midblock_zebra != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_acceptance_factor_midblock_zebra = value;
                    SendPropertyChanged("Gap_acceptance_factor_midblock_zebra");
                }
            }
        }

        /// <summary>
        /// Parent link that, when changed, detaches this object from the old parent at both wrapper
        /// and entity level before attaching it to the new one.
        /// </summary>
        public Model Model
        {
            get { return _Model; }
            set
            {
                // If the same parent is assigned again, nothing is touched and no events fire.
                bool same = _Model == value;

                if (!same)
                {
                    SendPropertyChanging();

                    var oldValue = _Model;

                    // Detach order: clear the entity's parent, remove the entity from the old
                    // parent's entity collection, clear the wrapper field, then remove this
                    // wrapper from the old parent's wrapper collection.
                    if (oldValue != null)
                    {
                        Entity.Model = null;
                        oldValue.Entity.Model_movement_class_sitecontroltypes.Remove(Entity);
                        _Model = null;
                        oldValue.Model_movement_class_sitecontroltypes.Remove(this);
                    }

                    _Model = value;
                    // Assigning null stops after the detach, leaving both links empty.
                    if (value != null)
                    {
                        // Wrapper collection is updated first, before any entity-level change.
                        value.Model_movement_class_sitecontroltypes.Add(this);

                        // Skips the entity link when the entity already points at the new parent's
                        // entity, for example when it was wrapped while already attached, so it is
                        // not added twice to that entity collection.
                        if (!object.ReferenceEquals(Entity.Model, value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_movement_class_sitecontroltypes.Add(Entity);
                        }
                    }

                    // A single PropertyChanged covers both the detach and the attach.
                    SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// Optional parameter lets the parameterless constructor and OnDeserializing share this
        /// path with the wrapping constructor.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype();
        }

        #region De-serialisation

        /// <summary>
        /// Runs before the serializer assigns DataMember values; without a fresh entity here, the
        /// first property setter would dereference a null Entity.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
