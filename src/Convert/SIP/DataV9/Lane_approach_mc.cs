/*
 * Wraps a project-database Lane_approach_mc entity object so it can be data-contract serialized
 * and watched for changes. Each scalar property reads and writes straight through to the wrapped
 * entity. A write that changes the value raises PropertyChanging before it and PropertyChanged
 * after it. The two navigation properties hold wrapper references, and setting one also rewires
 * the matching links and child collections on the entity side, so both object graphs describe the
 * same relationship. Both constructors and the deserialization hook go through Initialize, which
 * creates a fresh entity when none is given, so the property accessors have an entity to delegate
 * to.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference=true makes the data contract serializer keep object identity, so an instance
    /// reached twice is written once and later uses refer back to it.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Lane_approach_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every DataMember property; the wrapper keeps no scalar values of its
        /// own.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_approach_mc _entity;

        /// <summary>
        /// Shared by every instance and every property: the changing notification carries an empty
        /// property name, so handlers learn only that some property is about to change, not which
        /// one.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Handler lists behind the custom event accessors below; the Send methods invoke them
        /// directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        public Lane_approach_mc()
        {
            Initialize();
        }

        public Lane_approach_mc(AlroVex.SI.Entities.ProjectDB.Lane_approach_mc entity)
        {
            Initialize(entity);
        }
        
        /// <summary>
        /// Internal, so only this assembly can swap the wrapped entity; assignment raises no change
        /// events and leaves the cached Lane_approach and Movement_class wrappers as they are.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_approach_mc Entity
        {
            get 
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }

    
        
        /// <summary>
        /// Adds a handler without a lock. It combines against a snapshot and publishes only if the
        /// field still holds that snapshot. If another thread changed the field in between,
        /// CompareExchange returns the newer list and the loop retries with it, so a concurrent
        /// subscription is not lost.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler current, combined;
                current = this._propertyChanging;
                PropertyChangingEventHandler expected; 
                do
                {
                    expected = current;
                    combined = (PropertyChangingEventHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
                } while ((object)current != (object)expected);
            }
            // Same compare-and-retry loop as add; removing a handler that was never added leaves
            // the list unchanged, so the exchange succeeds on the first pass.
            remove
            {
                PropertyChangingEventHandler current, combined;
                current = this._propertyChanging;
                PropertyChangingEventHandler expected;
                do
                {
                    expected = current;
                    combined = (PropertyChangingEventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
                } while ((object)current != (object)expected);
            }
        }
        
        /// <summary>
        /// Mirrors the lock-free accessors of PropertyChanging for the after-change event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler current, combined;
                current = this._propertyChanged;
                PropertyChangedEventHandler expected; 
                do
                {
                    expected = current;
                    combined = (PropertyChangedEventHandler)System.Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
                } while ((object)current != (object)expected);
            }
            remove
            {
                PropertyChangedEventHandler current, combined;
                current = this._propertyChanged;
                PropertyChangedEventHandler expected;
                do
                {
                    expected = current;
                    combined = (PropertyChangedEventHandler)System.Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
                } while ((object)current != (object)expected);
            }
        }

        /// <summary>
        /// Virtual, so a derived class can intercept or suppress notifications; handlers receive
        /// the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Allocates new args on each call, unlike the changing event, because each call carries
        /// the specific property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Wrapper-side parent reference; it is not a DataMember, so it is not serialized and stays
        /// null after deserialization until it is set again.
        /// </summary>
        private Lane_approach _Lane_approach;
        public AlroVex.SI.Convert.SIP.DataV9.Lane_approach Lane_approach
        {
            get
            {
                return this._Lane_approach;
            }
            set
            {
                // Assigning the current value again does nothing and raises no events.
                if ((this._Lane_approach != value))
                {  
                    SendPropertyChanging();
                    Lane_approach previous = this._Lane_approach;
                    // Detaches from the old parent first: the entity link and the entity child
                    // collection, then the wrapper field and the wrapper child collection.
                    if (previous != null)
                    {
                        Entity.Lane_approach = null;
                        previous.Entity.Lane_approach_mcs.Remove(Entity);
                        this._Lane_approach = null;
                        previous.Lane_approach_mcs.Remove(this);
                    }
                    this._Lane_approach = value;

                    if ((value != null))
                    {
                        // Drops any other wrapper around this same entity from the new parent's
                        // collection before adding this one. For example, if wrapper A around
                        // entity E is listed and wrapper B around E is assigned, A is replaced by
                        // B.
                        value.Lane_approach_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_approach_mcs.Add(this);
                        // Skipped when the entity already points at the new parent's entity, for
                        // example a wrapper built around an entity loaded already linked; this
                        // keeps the entity from being added to the parent's entity collection
                        // twice.
                        if (Entity.Lane_approach != value.Entity)
                        {
                            Entity.Lane_approach = value.Entity;
                            value.Entity.Lane_approach_mcs.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Lane_approach");
                }
            }
        } 

        /// <summary>
        /// Like Lane_approach, a wrapper-side reference that is not serialized.
        /// </summary>
        private Movement_class _Movement_class;
        public AlroVex.SI.Convert.SIP.DataV9.Movement_class Movement_class
        {
            get
            {
                return this._Movement_class;
            }
            set
            {
                if ((this._Movement_class != value))
                {          
                    SendPropertyChanging();
                    Movement_class previous = this._Movement_class;
                    // Unlike Lane_approach, only the entity side is rewired here; no collection on
                    // the Movement_class wrapper is updated.
                    if (previous != null)
                    {
                        Entity.Movement_class = null;
                        previous.Entity.Lane_approach_mcs.Remove(Entity);
                    }
                    this._Movement_class = value;
                    // Setting null after a non-null value leaves the entity link null through the
                    // block above. A new value links the entity and adds it to the new class
                    // entity's collection unless it is already linked.
                    if ((value != null))
                    {
                        if (Entity.Movement_class != value.Entity)
                        {
                            Entity.Movement_class = value.Entity;
                            value.Entity.Lane_approach_mcs.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Movement_class");
                }
            }
        }
        
        /// <summary>
        /// Key marks this as the identifier; like the other DataMember properties it is stored only
        /// in Entity, so serialization reads and writes go straight to the entity.
        /// </summary>
        [DataMember]
        [Key]
        public int Lane_approach_mc_id
        {
            get
            {
                return Entity.Lane_approach_mc_id;
            }
            set
            {
                // The pattern for every scalar setter below: compare with the entity's current
                // value, and only on a real change raise PropertyChanging, write the entity, then
                // raise PropertyChanged with the property's name.
                if ((Entity.Lane_approach_mc_id != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_approach_mc_id = value;
                    SendPropertyChanged("Lane_approach_mc_id");
                }
            }
        }

        /// <summary>
        /// This setter writes only the entity's id and does not touch the cached Lane_approach
        /// wrapper.
        /// </summary>
        [DataMember]
        public int Lane_approach_id
        {
            get
            {
                return Entity.Lane_approach_id;
            }
            set
            {
                if ((Entity.Lane_approach_id != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_approach_id = value;
                    SendPropertyChanged("Lane_approach_id");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> Movement_class_id
        {
            get
            {
                return Entity.Movement_class_id;
            }
            set
            {
                // Lifted nullable equality: null equals null, so clearing an id that is already
                // null raises nothing, while null against 5 compares unequal and is written.
                if (((Entity.Movement_class_id == value) 
                            == false))
                {
                    SendPropertyChanging();
                    Entity.Movement_class_id = value;
                    SendPropertyChanged("Movement_class_id");
                }
            }
        }

        [DataMember]
        public int Spare_int_1
        {
            get
            {
                return Entity.Spare_int_1;
            }
            set
            {
                if ((Entity.Spare_int_1 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_int_1 = value;
                    SendPropertyChanged("Spare_int_1");
                }
            }
        }

        [DataMember]
        public int Spare_int_2
        {
            get
            {
                return Entity.Spare_int_2;
            }
            set
            {
                if ((Entity.Spare_int_2 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_int_2 = value;
                    SendPropertyChanged("Spare_int_2");
                }
            }
        }

        [DataMember]
        public int Spare_int_3
        {
            get
            {
                return Entity.Spare_int_3;
            }
            set
            {
                if ((Entity.Spare_int_3 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_int_3 = value;
                    SendPropertyChanged("Spare_int_3");
                }
            }
        }

        [DataMember]
        public int Spare_int_4
        {
            get
            {
                return Entity.Spare_int_4;
            }
            set
            {
                if ((Entity.Spare_int_4 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_int_4 = value;
                    SendPropertyChanged("Spare_int_4");
                }
            }
        }

        [DataMember]
        public int Spare_int_5
        {
            get
            {
                return Entity.Spare_int_5;
            }
            set
            {
                if ((Entity.Spare_int_5 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_int_5 = value;
                    SendPropertyChanged("Spare_int_5");
                }
            }
        }

        /// <summary>
        /// Float comparison: NaN is unequal to itself, so assigning NaN to a property that already
        /// holds NaN still raises both events and rewrites the entity.
        /// </summary>
        [DataMember]
        public float Spare_real_1
        {
            get
            {
                return Entity.Spare_real_1;
            }
            set
            {
                if ((Entity.Spare_real_1 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_real_1 = value;
                    SendPropertyChanged("Spare_real_1");
                }
            }
        }

        [DataMember]
        public float Spare_real_2
        {
            get
            {
                return Entity.Spare_real_2;
            }
            set
            {
                if ((Entity.Spare_real_2 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_real_2 = value;
                    SendPropertyChanged("Spare_real_2");
                }
            }
        }

        [DataMember]
        public float Spare_real_3
        {
            get
            {
                return Entity.Spare_real_3;
            }
            set
            {
                if ((Entity.Spare_real_3 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_real_3 = value;
                    SendPropertyChanged("Spare_real_3");
                }
            }
        }

        [DataMember]
        public float Spare_real_4
        {
            get
            {
                return Entity.Spare_real_4;
            }
            set
            {
                if ((Entity.Spare_real_4 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_real_4 = value;
                    SendPropertyChanged("Spare_real_4");
                }
            }
        }

        [DataMember]
        public float Spare_real_5
        {
            get
            {
                return Entity.Spare_real_5;
            }
            set
            {
                if ((Entity.Spare_real_5 != value))
                {
                    SendPropertyChanging();
                    Entity.Spare_real_5 = value;
                    SendPropertyChanged("Spare_real_5");
                }
            }
        }

        /// <summary>
        /// The optional parameter lets the parameterless constructor and OnDeserializing share this
        /// path; a null argument yields a new empty entity rather than a null Entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_approach_mc entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Lane_approach_mc();
        }
        
        /// <summary>
        /// Data contract deserialization does not run constructors, so without this hook Entity
        /// would be null when the serializer assigns DataMember properties, and each setter would
        /// fail on Entity access. The hook runs before members are read and supplies an empty
        /// entity for them to fill; EditorBrowsable hides it from code completion.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
