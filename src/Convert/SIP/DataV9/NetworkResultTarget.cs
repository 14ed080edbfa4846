/*
 * Wraps a ProjectDB NetworkResultTarget entity in a data-contract class whose scalar properties
 * read and write straight through to that entity and raise change events only when a value
 * actually differs. Initialize supplies a fresh entity when none is given, both at construction
 * and before data-contract deserialization, so Entity is set before any property runs. The
 * Network, NetworkSite and Route properties hold wrapper objects and keep the entity's references
 * and the related entity collections in step, with Network also keeping the related wrapper's own
 * collection in step.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class NetworkResultTarget : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is reused for every changing event, so
        /// listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Every scalar property below dereferences this without a null check, so it must be set
        /// before any property is read or written.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private AlroVex.SI.Entities.ProjectDB.NetworkResultTarget _Entity;

        public NetworkResultTarget()
        {
            Initialize(null);
        }

        public NetworkResultTarget(AlroVex.SI.Entities.ProjectDB.NetworkResultTarget entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Assigning a different entity here raises no events and leaves the _Network, _NetworkSite
        /// and _Route fields pointing at whatever they held before.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.NetworkResultTarget Entity
        {
            get { return _Entity; }
            set { _Entity = value; }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each setter calls this before writing to the entity and SendPropertyChanged after, so
        /// listeners see the old value on the first event and the new one on the second.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Like every scalar setter here, assigning the current value (for example 5 over 5) writes
        /// nothing and raises neither event.
        /// </summary>
        [Key]
        [DataMember]
        public int NetworkResultTarget_id
        {
            get
            {
                return Entity.NetworkResultTarget_id;
            }
            set
            {
                if ((Entity.NetworkResultTarget_id != value))
                {
                    SendPropertyChanging();
                    Entity.NetworkResultTarget_id = value;
                    SendPropertyChanged("NetworkResultTarget_id");
                }
            }
        }

        [DataMember]
        public int Network_id
        {
            get
            {
                return Entity.Network_id;
            }
            set
            {
                if ((Entity.Network_id != value))
                {
                    SendPropertyChanging();
                    Entity.Network_id = value;
                    SendPropertyChanged("Network_id");
                }
            }
        }

        /// <summary>
        /// Nullable comparison treats null against null as equal, while null against 3 differs and
        /// raises both events.
        /// </summary>
        [DataMember]
        public System.Nullable<int> Route_id
        {
            get
            {
                return Entity.Route_id;
            }
            set
            {
                if ((Entity.Route_id != value))
                {
                    SendPropertyChanging();
                    Entity.Route_id = value;
                    SendPropertyChanged("Route_id");
                }
            }
        }

        [DataMember]
        public System.Nullable<int> NetworkSite_id
        {
            get
            {
                return Entity.NetworkSite_id;
            }
            set
            {
                if ((Entity.NetworkSite_id != value))
                {
                    SendPropertyChanging();
                    Entity.NetworkSite_id = value;
                    SendPropertyChanged("NetworkSite_id");
                }
            }
        }

        [DataMember]
        public int Analysis_level
        {
            get
            {
                return Entity.Analysis_level;
            }
            set
            {
                if ((Entity.Analysis_level != value))
                {
                    SendPropertyChanging();
                    Entity.Analysis_level = value;
                    SendPropertyChanged("Analysis_level");
                }
            }
        }

        [DataMember]
        public int Option
        {
            get
            {
                return Entity.Option;
            }
            set
            {
                if ((Entity.Option != value))
                {
                    SendPropertyChanging();
                    Entity.Option = value;
                    SendPropertyChanged("Option");
                }
            }
        }

        private Network _Network;
        /// <summary>
        /// Compared by reference through object, so a different wrapper around the same entity
        /// still counts as a change.
        /// </summary>
        public Network Network
        {
            get
            {
                return _Network;
            }
            set
            {
                if (((object)_Network != (object)value))
                {
                    SendPropertyChanging();
                    Network _NetworkTemp = _Network;
                    if ((_NetworkTemp != null))
                    {
                        // Detaches from the old network at both levels before attaching the new
                        // one; _Network is cleared before the old wrapper's collection is updated,
                        // so during that removal this instance already reports no Network.
                        Entity.Network = null;
                        _NetworkTemp.Entity.NetworkResultTargets.Remove(Entity);
                        _Network = null;
                        _NetworkTemp.NetworkResultTargets.Remove(this);
                    }
                    _Network = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper of the same entity from the new network's
                        // collection, so that collection holds one wrapper per entity after the
                        // Add.
                        value.NetworkResultTargets.RemoveWhere(o => o.Entity == Entity);
                        value.NetworkResultTargets.Add(this);
                        // Skipped when the entity already points at the new network's entity,
                        // which keeps that entity collection from receiving the same entity a
                        // second time.
                        if ((Entity.Network != value.Entity))
                        {
                            Entity.Network = value.Entity;
                            value.Entity.NetworkResultTargets.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Network");
                }
            }
        }

        private NetworkSite _NetworkSite;
        /// <summary>
        /// Unlike Network, this only updates entity-level links; no wrapper-side collection on
        /// NetworkSite is touched.
        /// </summary>
        public NetworkSite NetworkSite
        {
            get
            {
                return _NetworkSite;
            }
            set
            {
                if (((object)_NetworkSite != (object)value))
                {
                    SendPropertyChanging();
                    NetworkSite _NetworkSiteTemp = _NetworkSite;
                    if ((_NetworkSiteTemp != null))
                    {
                        Entity.NetworkSite = null;
                        _NetworkSiteTemp.Entity.NetworkResultTargets.Remove(Entity);
                    }
                    _NetworkSite = value;
                    if ((value != null))
                    {
                        // Same guard as for Network: an entity already linked to this site is not
                        // added to the site's entity collection again.
                        if ((Entity.NetworkSite != value.Entity))
                        {
                            Entity.NetworkSite = value.Entity;
                            value.Entity.NetworkResultTargets.Add(Entity);
                        }
                    }
                    SendPropertyChanged("NetworkSite");
                }
            }
        }

        private Route _Route;
        /// <summary>
        /// Follows the NetworkSite pattern; setting this does not go through the Route_id setter,
        /// so no Route_id change event is raised.
        /// </summary>
        public Route Route
        {
            get
            {
                return _Route;
            }
            set
            {
                if (((object)_Route != (object)value))
                {
                    SendPropertyChanging();
                    Route _RouteTemp = _Route;
                    if ((_RouteTemp != null))
                    {
                        Entity.Route = null;
                        _RouteTemp.Entity.NetworkResultTargets.Remove(Entity);
                    }
                    _Route = value;
                    if ((value != null))
                    {
                        if ((Entity.Route != value.Entity))
                        {
                            Entity.Route = value.Entity;
                            value.Entity.NetworkResultTargets.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Route");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.NetworkResultTarget entity = null)
        {
            // With a null argument, a new empty entity is created, so both constructors and
            // deserialization leave Entity non-null.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.NetworkResultTarget();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this callback creates the entity
        /// before DataMember values are assigned through the setters; _Network, _NetworkSite and
        /// _Route are not data members and stay null after deserialization.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
