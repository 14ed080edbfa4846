/*
 * Wraps a Common.Network entity and exposes its scalar fields as data-contract properties that
 * raise change notifications. The wrapped entity is the only storage for these values, so every
 * getter and setter reads or writes whatever object Entity currently points at. Each setter
 * compares the new value with the entity's current one and acts only on a difference: it raises
 * PropertyChanging, writes through to the entity, then raises PropertyChanged with the property's
 * name. Handlers for both events live in delegate fields that are updated with a compare-and-swap
 * loop rather than a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace AlroVex.SI.Convert.SIP.DataV9
{
    using Common = AlroVex.SI.Entities.ProjectDB;

    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {            
        /// <summary>
        /// One shared args object with an empty property name is reused for every PropertyChanging
        /// raise. Listeners are therefore never told which property is about to change, only that
        /// one may.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private Common.Network _entity;
        /// <summary>
        /// Passes null to Initialize. Every property getter dereferences Entity, so Entity must
        /// refer to an object before any property is read or set.
        /// </summary>
        public Network()
        {
            Initialize(null);
        }
        /// <summary>
        /// Hands the supplied entity to Initialize.
        /// </summary>
        public Network(Common.Network entity)
        {
            Initialize(entity);
        }
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Assigning here swaps the whole backing object without raising either event, so bound
        /// listeners are not told that every value may now differ.
        /// </summary>
        internal Common.Network Entity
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
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler prev;
                // Reads the current handler list, builds a combined list, and stores it only if
                // the field still holds the list that was read. If another thread changed the
                // field in between, CompareExchange returns a different reference and the loop
                // retries. When prev is null, Combine simply returns the new handler.
                do
                {
                    prev = _propertyChanging;
                } while (System.Threading.Interlocked.CompareExchange(ref _propertyChanging, (PropertyChangingEventHandler)global::System.Delegate.Combine(prev, value), prev) != prev);
            }
            remove
            {
                PropertyChangingEventHandler prev;
                // Uses the same retry loop for removal. Delegate.Remove drops the last matching
                // occurrence; if the handler is absent it returns prev unchanged, and removing the
                // only handler leaves the field null.
                do
                {
                    prev = _propertyChanging;
                } while (global::System.Threading.Interlocked.CompareExchange(ref _propertyChanging, (PropertyChangingEventHandler)global::System.Delegate.Remove(prev, value), prev) != prev);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler prev;
                // Mirrors the PropertyChanging add loop for the PropertyChanged list.
                do
                {
                    prev = _propertyChanged;
                } while (global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged,
                                                                   (PropertyChangedEventHandler)global::System.Delegate.Combine(prev, value), prev) != prev);
            }
            remove
            {
                PropertyChangedEventHandler prev;
                // Mirrors the PropertyChanging remove loop; the field returns to null once the
                // last handler is gone.
                do
                {
                    prev = _propertyChanged;
                } while (global::System.Threading.Interlocked.CompareExchange(ref _propertyChanged,
                                                                   (PropertyChangedEventHandler)global::System.Delegate.Remove(prev, value), prev) != prev);
            }
        }
        protected virtual void SendPropertyChanging()
        {
            // A null field means no handlers are subscribed, so nothing is raised.
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((_propertyChanged != null))
            {
                // Unlike the changing event, a new args object is built on each call so it can
                // carry the name passed in by the setter.
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        private Project _Project;
        private HashSet<NetworkCCG> _NetworkCCGs;
        private HashSet<NetworkResultTarget> _NetworkResultTargets;
        private HashSet<NetworkSite> _NetworkSites;
        private HashSet<Route> _Routes;
        private HashSet<NetworkOutput> _NetworkOutputs;
        private HashSet<Network_mc> _Network_mcs;
        private NetworkFolder _NetworkFolder;
        private HashSet<RouteFolder> _RouteFolders;
        private HashSet<Analysis> _Analyses;
        
        /// <summary>
        /// Marked as the key, and mirrored from the entity like the other properties. Its setter
        /// follows the same compare, notify, write, notify pattern.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Network_id
        {
            get
            {
                return Entity.Network_id;
            }
            set
            {
                // Assigning the value the entity already holds raises no events. For example,
                // setting Network_id to 7 when it is already 7 does nothing.
                if ((Entity.Network_id != value))
                {
                    // PropertyChanging is raised before the write, so changing listeners that read
                    // back through the getters still see the old value. PropertyChanged comes
                    // after the write and sees the new one.
                    SendPropertyChanging();
                    Entity.Network_id = value;
                    SendPropertyChanged("Network_id");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Project_id
        {
            get
            {
                return Entity.Project_id;
            }
            set
            {
                if ((Entity.Project_id != value))
                {
                    SendPropertyChanging();
                    Entity.Project_id = value;
                    SendPropertyChanged("Project_id");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Position
        {
            get
            {
                return Entity.Position;
            }
            set
            {
                if ((Entity.Position != value))
                {
                    SendPropertyChanging();
                    Entity.Position = value;
                    SendPropertyChanged("Position");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return Entity.Name;
            }
            set
            {
                // String != compares by value and ordinally. Changing "a" to "A", or null to an
                // empty string, counts as a change and raises both events.
                if ((Entity.Name != value))
                {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string NetworkID
        {
            get
            {
                return Entity.NetworkID;
            }
            set
            {
                // Same value comparison as Name. Only an actual difference from the entity's
                // stored string triggers notification.
                if ((Entity.NetworkID != value))
                {
                    SendPropertyChanging();
                    Entity.NetworkID = value;
                    SendPropertyChanged("NetworkID");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Title
        {
            get
            {
                return Entity.Title;
            }
            set
            {
                if ((Entity.Title != value))
                {
                    SendPropertyChanging();
                    Entity.Title = value;
                    SendPropertyChanged("Title");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelSignature
        {
            get
            {
                return Entity.ModelSignature;
            }
            set
            {
                // The value is passed through to the entity unchanged, with no format check; any
                // string, including null, is accepted.
                if ((Entity.ModelSignature != value))
                {
                    SendPropertyChanging();
                    Entity.ModelSignature = value;
                    SendPropertyChanged("ModelSignature");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool DriveOnLeft
        {
            get
            {
                return Entity.DriveOnLeft;
            }
            set
            {
                // The bool is compared directly, so only a flip between true and false raises
                // events.
                if ((Entity.DriveOnLeft != value))
                {
                    SendPropertyChanging();
                    Entity.DriveOnLeft = value;
                    SendPropertyChanged("DriveOnLeft");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Units
        {
            get
            {
                return Entity.Units;
            }
            set
            {
                // Stored as a plain int with no range check. Any integer the caller supplies is
                // written to the entity.
                if ((Entity.Units != value))
                {
                    SendPropertyChanging();
                    Entity.Units = value;
                    SendPropertyChanged("Units");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Description
        {
            get
            {
                return Entity.Description;
            }
            set
            {
                if ((Entity.Description != value))
                {
                    SendPropertyChanging();
                    Entity.Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Category
        {
            get
            {
                return Entity.Category;
            }
            set
            {
                // Like every setter here, this one writes straight to the entity. After a change,
                // the entity and this wrapper always report the same value.
                if ((Entity.Category != value))
                {
                    SendPropertyChanging();
                    Entity.Category = value;
                    SendPropertyChanged("Category");
                }
            }
        }
    }
}
