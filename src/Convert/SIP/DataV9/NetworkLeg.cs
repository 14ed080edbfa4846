/*
 * Wraps a ProjectDB NetworkLeg entity as a serializable object that raises change notifications.
 * Its primitive properties read and write straight through to the entity, with a changing event
 * before each write and a changed event after it. The Leg and NetworkSite setters update the
 * entity references and the entities' back collections together. NetworkSite also keeps the site
 * wrapper's own NetworkLegs set in step. The connection set is built on its first read by wrapping
 * entity connections and resolving each far leg through the wrappers reachable from the site's
 * network.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class NetworkLeg : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared and reused on every changing notification; by ComponentModel convention an empty
        /// property name means any property may be changing.
        /// </summary>
        static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        #region Private fields
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.NetworkLeg _entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        #region Navigation property holders
        /// <summary>
        /// Wrapper-side references, kept apart from the entity's own references; the connection set
        /// stays null until its property is first read.
        /// </summary>
        private Leg _Leg;
        private NetworkSite _NetworkSite;
        private HashSet<NetworkLegConnection> _NetworkLegConnection1s;
        #endregion
        #endregion

        #region Constructors
        public NetworkLeg()
        {
            Initialize();
        }

        /// <summary>
        /// A null entity falls through to Initialize, which creates a fresh one.
        /// </summary>
        public NetworkLeg(AlroVex.SI.Entities.ProjectDB.NetworkLeg entity)
        {
            Initialize(entity);
        }
        #endregion
        #region Properties

        internal AlroVex.SI.Entities.ProjectDB.NetworkLeg Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }

        #region PrimitiveProperties

        /// <summary>
        /// This event is raised when the value of a primive property is about to change.  
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscribe: it combines against the delegate it read, and CompareExchange
            // stores the result only if the field still holds that delegate. If another thread
            // swapped the field in between, the loop retries with the newer value, so concurrent
            // subscriptions are not lost.
            add
            {
                PropertyChangingEventHandler original = this._propertyChanging;
                PropertyChangingEventHandler expected;

                do
                {
                    expected = original;
                    var combined = (PropertyChangingEventHandler)Delegate.Combine(expected, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);

                } while (original != expected);
            }

            // Same retry loop for unsubscribe; removing a handler that is not subscribed leaves
            // the list unchanged and the loop ends after one exchange.
            remove
            {
                PropertyChangingEventHandler original = this._propertyChanging;
                PropertyChangingEventHandler expected;

                do
                {
                    expected = original;
                    var removed = (PropertyChangingEventHandler)Delegate.Remove(expected, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, removed, expected);

                } while (original != expected);
            }
        }


        /// <summary>
        /// Listeners always receive the shared empty-name arguments, so they cannot tell from this
        /// event which property is about to change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// This event is raised after the value of a property is changed.  
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler original = this._propertyChanged;
                PropertyChangedEventHandler expected;

                do
                {
                    expected = original;
                    var combined = (PropertyChangedEventHandler)Delegate.Combine(expected, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);

                } while (original != expected);
            }

            remove
            {
                PropertyChangedEventHandler original = this._propertyChanged;
                PropertyChangedEventHandler expected;

                do
                {
                    expected = original;
                    var removed = (PropertyChangedEventHandler)Delegate.Remove(expected, value);
                    original = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, removed, expected);

                } while (original != expected);
            }
        }

        /// <summary>
        /// Unlike the changing event, this allocates new arguments carrying the actual property
        /// name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Key]
        [DataMember]
        public Int32 NetworkLeg_id
        {
            get
            {
                return this.Entity.NetworkLeg_id;
            }
            set
            {
                // Events fire only on a real change, in the order changing, write, changed.
                if ((this.Entity.NetworkLeg_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkLeg_id = value;
                    this.SendPropertyChanged("NetworkLeg_id");
                }
            }
        }

        [DataMember]
        public Int32 NetworkSite_id
        {
            get
            {
                return this.Entity.NetworkSite_id;
            }
            set
            {
                if ((this.Entity.NetworkSite_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkSite_id = value;
                    this.SendPropertyChanged("NetworkSite_id");
                }
            }
        }

        [DataMember]
        public Nullable<Int32> Leg_id
        {
            get
            {
                return this.Entity.Leg_id;
            }
            set
            {
                // Nullable comparison: null against null counts as equal and raises nothing, while
                // null against 5 differs and raises both events.
                if ((this.Entity.Leg_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Leg_id = value;
                    this.SendPropertyChanged("Leg_id");
                }
            }
        }
        #endregion

        #region NavigationProperties
        public Leg Leg
        {
            get
            {
                return this._Leg;
            }
            set
            {
                // Compares wrapper references, so a different wrapper around the same entity still
                // counts as a change.
                if ((this._Leg != value))
                {
                    this.SendPropertyChanging();
                    Leg _LegEntity = this._Leg;
                    // Detaches on the entity side only: it clears the entity's Leg and removes it
                    // from the old leg entity's NetworkLegs.
                    if ((_LegEntity != null))
                    {
                        this.Entity.Leg = null;
                        _LegEntity.Entity.NetworkLegs.Remove(this.Entity);
                    }
                    this._Leg = value;
                    if ((value != null))
                    {
                        // Skips the add when the entity already points at the new leg's entity, so
                        // NetworkLegs does not receive this entity a second time.
                        if ((this.Entity.Leg != value.Entity))
                        {
                            this.Entity.Leg = value.Entity;
                            value.Entity.NetworkLegs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Leg");
                }
            }
        }

        public NetworkSite NetworkSite
        {
            get
            {
                return this._NetworkSite;
            }
            set
            {
                if ((this._NetworkSite != value))
                {
                    this.SendPropertyChanging();
                    NetworkSite _NetworkSiteEntity = this._NetworkSite;
                    // Detaches on both sides: the entity reference and the old site entity's
                    // collection, then the old site wrapper's NetworkLegs set.
                    if ((_NetworkSiteEntity != null))
                    {
                        this.Entity.NetworkSite = null;
                        _NetworkSiteEntity.Entity.NetworkLegs.Remove(this.Entity);
                        _NetworkSite = null;
                        _NetworkSiteEntity.NetworkLegs.Remove(this);
                    }

                    this._NetworkSite = value;

                    if ((value != null))
                    {
                        // Drops any other wrapper of the same entity before adding this one, so
                        // the site's set ends with one wrapper for this entity.
                        value.NetworkLegs.RemoveWhere(o => o.Entity == Entity);
                        value.NetworkLegs.Add(this);
                        // Same guard as in Leg, avoiding a duplicate entry in the site entity's
                        // NetworkLegs.
                        if ((this.Entity.NetworkSite != value.Entity))
                        {
                            this.Entity.NetworkSite = value.Entity;
                            value.Entity.NetworkLegs.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("NetworkSite");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<NetworkLegConnection> NetworkLegConnection1s
        {
            get
            {
                // The empty set is stored before loading, so any read of this property during the
                // load gets the same set instead of starting another load.
                if ((this._NetworkLegConnection1s == null))
                {
                    this._NetworkLegConnection1s = new HashSet<NetworkLegConnection>();
                    this.LoadNetworkLegConnection1s();
                }
                return this._NetworkLegConnection1s;
            }
        }

        /// <summary>
        /// Wraps each entity connection not yet present in the set, makes this leg its first leg,
        /// and resolves the second leg by matching entity references.
        /// </summary>
        private void LoadNetworkLegConnection1s()
        {
            bool needToLoad;

            // With no entity, or an entity with no connections, nothing is loaded and the set
            // stays empty.
            needToLoad = (Entity != null) && Entity.NetworkLegConnection1s.Any();

            if (needToLoad)
            {
                List<NetworkLeg> relatedEntities = null;

                // Candidate legs are every leg wrapper on every site of this leg's network;
                // without a site or network the list stays null and NetworkLeg2 is left unset.
                if (this.NetworkSite != null)
                {
                    if (this.NetworkSite.Network != null)
                    {
                        relatedEntities = this.NetworkSite.Network.NetworkSites.SelectMany(ns => ns.NetworkLegs).ToList();
                    }

                }

                var currentEntities = this._NetworkLegConnection1s.Select(o => o.Entity).ToList();

                // The loop never adds to the set directly; linking goes through the NetworkLeg1
                // setter, as AddNetworkLegConnection also does.
                foreach (var childEntity in Entity.NetworkLegConnection1s.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    var childObject = new NetworkLegConnection(childEntity);
                    childObject.NetworkLeg1 = this;
                    if ((childEntity.NetworkLeg2 != null) && (relatedEntities != null))
                    {
                        // Yields null when no candidate wraps that entity.
                        childObject.NetworkLeg2 = relatedEntities.FirstOrDefault(s => s.Entity == childEntity.NetworkLeg2);
                    }
                }
            }
        }
        #endregion

        public void AddNetworkLegConnection(NetworkLegConnection obj)
        {
            obj.NetworkLeg1 = this;
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.NetworkLeg entity = null)
        {
            // Every construction path and deserialization go through here, so Entity is non-null
            // afterwards unless the internal setter replaces it.
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.NetworkLeg();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this supplies a fresh entity before
        /// the deserialized DataMember setters write through Entity. Navigation holders are not
        /// touched here.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize(null);
        }
        #endregion
    }
}
