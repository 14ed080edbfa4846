/*
 * Wraps a project-database entity of the same name in a serializable data-contract object that
 * reads and writes its values on that entity and raises change notifications. Both constructors
 * and deserialization go through Initialize, so a backing entity exists before any property runs.
 * Each scalar setter writes only when the value differs, and raises PropertyChanging before the
 * write and PropertyChanged after it. The Sitemodelparameter property keeps two parent links in
 * step: the wrapper-to-wrapper link with its collection, and the entity-to-entity link with its
 * collection. Event subscription uses lock-free compare-and-swap loops instead of a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the serializer keep object identity, so a wrapper reached both through its
    /// parent's collection and through its own navigation property is written once and
    /// back-references do not loop.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Sitemodelparameter_signcontrolled : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every DataMember property; their getters and setters dereference it
        /// directly, so it must be non-null before any of them is used.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled _entity;
        /// <summary>
        /// One shared instance with an empty property name is reused for every changing
        /// notification, so a PropertyChanging subscriber cannot tell which property is about to
        /// change.
        /// </summary>
        private static PropertyChangingEventArgs _emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-level parent, kept apart from Entity.Sitemodelparameter; only the
        /// Sitemodelparameter setter updates both together, and it is not a DataMember.
        /// </summary>
        private Sitemodelparameter _Sitemodelparameter;

    // #########################################################################
    //  ADDED METHOD FOR WRAPPER OBJECT
    // #########################################################################
    public Sitemodelparameter_signcontrolled()
    {
        // Passing null makes Initialize create a new, empty entity.
        Initialize(null);
    }

    // #########################################################################
    //  ADDED METHOD FOR WRAPPER OBJECT
    // #########################################################################
    public Sitemodelparameter_signcontrolled(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled entity)
    {
        // A null argument is handled like the parameterless constructor: Initialize substitutes a
        // fresh entity.
        Initialize(entity);
    }


        // #########################################################################
        //  ADDED METHOD FOR WRAPPER OBJECT
        // #########################################################################
        internal AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled Entity
        {
            get { return _entity; }
            // Replaces the backing entity with no comparison and no change events, and leaves
            // _Sitemodelparameter unchanged.
            set { _entity = value; }
        }


        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Takes a snapshot of the current delegate, builds the combined list, and stores
                // it only if the field still holds the snapshot. Otherwise CompareExchange returns
                // the newer delegate and the loop retries with it. If two threads add at the same
                // moment, one of them retries, so neither handler is lost.
                PropertyChangingEventHandler changingHandler = _propertyChanging;
                PropertyChangingEventHandler handler2;
                PropertyChangingEventHandler changingHandler2;
                do
                {
                    changingHandler2 = changingHandler;
                    handler2 = (PropertyChangingEventHandler)Delegate.Combine(changingHandler2, value);
                    changingHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, handler2, changingHandler2);
                } while (changingHandler != changingHandler2);
            }
            remove
            {
                PropertyChangingEventHandler changingHandler = _propertyChanging;
                PropertyChangingEventHandler handler2;
                PropertyChangingEventHandler changingHandler2;
                do
                {
                    changingHandler2 = changingHandler;
                    // Delegate.Remove returns the list without the last occurrence of value. If
                    // value was never added, the result equals the snapshot, and the swap succeeds
                    // with no change.
                    handler2 = (PropertyChangingEventHandler)Delegate.Remove(changingHandler2, value);
                    changingHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, handler2, changingHandler2);
                } while (changingHandler != changingHandler2);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler changedHandler = _propertyChanged;
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler changedHandler2;
                do
                {
                    changedHandler2 = changedHandler;
                    handler2 = (PropertyChangedEventHandler)Delegate.Combine(changedHandler2, value);
                    changedHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, handler2, changedHandler2);
                } while (changedHandler != changedHandler2);
            }
            remove
            {
                PropertyChangedEventHandler changedHandler = _propertyChanged;
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler changedHandler2;
                do
                {
                    changedHandler2 = changedHandler;
                    handler2 = (PropertyChangedEventHandler)Delegate.Remove(changedHandler2, value);
                    changedHandler = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, handler2, changedHandler2);
                } while (changedHandler != changedHandler2);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // When no handler is subscribed, nothing is raised and no arguments object is used.
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, _emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_propertyChanged != null))
            {
                // A new arguments object is created for each call so that it carries the name of
                // the property that changed.
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The Key attribute marks this id as the entity key. Like every scalar property below, it
        /// reads and writes straight through to _entity.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [DataMember]
        public int Sitemodelparameter_signcontrolled_id
        {
            get
            {
                return _entity.Sitemodelparameter_signcontrolled_id;
            }
            set
            {
                // Assigning the value already held raises no events and writes nothing.
                if ((_entity.Sitemodelparameter_signcontrolled_id != value))
                {
                    SendPropertyChanging();
                    _entity.Sitemodelparameter_signcontrolled_id = value;
                    SendPropertyChanged("Sitemodelparameter_signcontrolled_id");
                }
            }
        }
        [DataMember]
        public int Sitemodelparameter_id
        {
            get
            {
                return _entity.Sitemodelparameter_id;
            }
            set
            {
                if ((_entity.Sitemodelparameter_id != value))
                {
                    SendPropertyChanging();
                    _entity.Sitemodelparameter_id = value;
                    SendPropertyChanged("Sitemodelparameter_id");
                }
            }
        }
        [DataMember]
        public float ALPMIN
        {
            get
            {
                return _entity.ALPMIN;
            }
            set
            {
                // For float properties, != is true when both values are NaN, so assigning NaN over
                // NaN raises both events and rewrites the field every time.
                if ((_entity.ALPMIN != value))
                {
                    SendPropertyChanging();
                    _entity.ALPMIN = value;
                    SendPropertyChanged("ALPMIN");
                }
            }
        }
        [DataMember]
        public float ALPMAX
        {
            get
            {
                return _entity.ALPMAX;
            }
            set
            {
                if ((_entity.ALPMAX != value))
                {
                    SendPropertyChanging();
                    _entity.ALPMAX = value;
                    SendPropertyChanged("ALPMAX");
                }
            }
        }
        [DataMember]
        public float BETMIN
        {
            get
            {
                return _entity.BETMIN;
            }
            set
            {
                if ((_entity.BETMIN != value))
                {
                    SendPropertyChanging();
                    _entity.BETMIN = value;
                    SendPropertyChanged("BETMIN");
                }
            }
        }
        [DataMember]
        public float BETMAX
        {
            get
            {
                return _entity.BETMAX;
            }
            set
            {
                if ((_entity.BETMAX != value))
                {
                    SendPropertyChanging();
                    _entity.BETMAX = value;
                    SendPropertyChanged("BETMAX");
                }
            }
        }
        [DataMember]
        public float Def_lane_width
        {
            get
            {
                return _entity.Def_lane_width;
            }
            set
            {
                if ((_entity.Def_lane_width != value))
                {
                    SendPropertyChanging();
                    _entity.Def_lane_width = value;
                    SendPropertyChanged("Def_lane_width");
                }
            }
        }
        [DataMember]
        public float Xp
        {
            get
            {
                return _entity.Xp;
            }
            set
            {
                if ((_entity.Xp != value))
                {
                    SendPropertyChanging();
                    _entity.Xp = value;
                    SendPropertyChanged("Xp");
                }
            }
        }
        [DataMember]
        public float Xp_uninterrupted
        {
            get
            {
                return _entity.Xp_uninterrupted;
            }
            set
            {
                if ((_entity.Xp_uninterrupted != value))
                {
                    SendPropertyChanging();
                    _entity.Xp_uninterrupted = value;
                    SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }
        [DataMember]
        public float STPSPD
        {
            get
            {
                return _entity.STPSPD;
            }
            set
            {
                if ((_entity.STPSPD != value))
                {
                    SendPropertyChanging();
                    _entity.STPSPD = value;
                    SendPropertyChanged("STPSPD");
                }
            }
        }

        public Sitemodelparameter Sitemodelparameter
        {
            get
            {
                return _Sitemodelparameter;
            }
            set
            {
                // Nothing happens when the same parent is assigned again, so repeated assignment
                // cannot add duplicates.
                if ((_Sitemodelparameter != value))
                {
                    SendPropertyChanging();
                    // The old parent is captured before detaching, because _Sitemodelparameter is
                    // cleared during the detach steps below.
                    Sitemodelparameter previousValue = _Sitemodelparameter;
                    if ((previousValue != null))
                    {
                        // Detaches on both levels: the entity loses its parent link and leaves the
                        // old parent entity's collection, then this wrapper leaves the old parent
                        // wrapper's collection.
                        Entity.Sitemodelparameter = null;
                        previousValue.Entity.Sitemodelparameter_signcontrolleds.Remove(Entity);
                        _Sitemodelparameter = null;
                        previousValue.Sitemodelparameter_signcontrolleds.Remove(this);
                    }

                    // Setting null stops here after the detach, so the object ends with no parent
                    // at either level and only PropertyChanged is left to raise.
                    _Sitemodelparameter = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper in the new parent's collection that wraps this
                        // same entity, so after the Add the entity has a single wrapper there.
                        value.Sitemodelparameter_signcontrolleds.RemoveWhere(o => o.Entity == Entity);
                        value.Sitemodelparameter_signcontrolleds.Add(this);
                        // The entity link is written only when it does not already point at the
                        // new parent's entity. For example, a wrapped entity that already has
                        // value.Entity as its parent keeps its single entry instead of being added
                        // to that collection a second time.
                        if ((Entity.Sitemodelparameter != value.Entity))
                        {
                            Entity.Sitemodelparameter = value.Entity;
                            value.Entity.Sitemodelparameter_signcontrolleds.Add(Entity);
                        }
                    }
                    // PropertyChanged is raised once, after both levels are consistent, even when
                    // an old parent was detached and a new one attached.
                    SendPropertyChanged("Sitemodelparameter");
                }
            }
        }

        // #########################################################################
        //  ADDED METHOD FOR WRAPPER OBJECT
        // #########################################################################
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled entity = null)
        {
            // The ?? fallback guarantees a non-null backing entity whether the caller passes
            // nothing, null, or an existing entity.
            _entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled();
        }

        // #########################################################################
        //  ADDED METHOD FOR WRAPPER OBJECT
        // #########################################################################
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data-contract serializer does not run constructors. Without this hook, _entity
            // would still be null when the DataMember setters run during deserialization, and the
            // first one would throw. The hook runs before member values are applied, so those
            // values land on the fresh entity.
            Initialize();
        }
    }
}
