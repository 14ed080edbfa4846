/*
 * Wraps a project-database Output_site_route entity in an object that raises change notifications,
 * and keeps no scalar values of its own. Each scalar property reads and writes straight through to
 * the wrapped entity. A write raises PropertyChanging before it and PropertyChanged after it, and
 * only when the new value differs from the stored one. The Outputset property keeps two parent
 * links in step: the wrapper-level parent with its Output_site_routes set, and the entity-level
 * parent with its collection. Construction and deserialization both leave a non-null entity in
 * place, which every scalar accessor dereferences.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Threading;
    using AlroVex.SI.Entities.ProjectDB;

    [DataContract(IsReference = true)]
    public partial class Output_site_route : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by all instances and created once by the static constructor. It carries an empty
        /// property name, so PropertyChanging listeners are not told which property is about to
        /// change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// Backing store for every scalar property; the wrapper itself holds only the parent
        /// reference below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Output_site_route _entity;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Wrapper-side parent, separate from Entity.Outputset; the Outputset setter updates both
        /// together.
        /// </summary>
        private Outputset _Outputset;

        public Output_site_route()
        {
            // Starts with a fresh, empty entity so that property access never meets a null Entity.
            Initialize();
        }

        public Output_site_route(AlroVex.SI.Entities.ProjectDB.Output_site_route entity)
        {
            // A null argument is allowed: Initialize falls back to a new entity.
            Initialize(entity);
        }

        internal Entities.ProjectDB.Output_site_route Entity
        {
            get
            {
                return _entity;
            }
            // Replaces the backing store without raising any change events and without touching
            // _Outputset.
            set
            {
                _entity = value;
            }
        }

        [System.ComponentModel.DataAnnotations.Key]
        [DataMember]
        public int Output_site_route_id
        {
            get
            {
                return (Entity.Output_site_route_id);
            }
            set
            {
                // Writing the stored value again is a no-op: with Output_site_route_id at 5,
                // setting 5 raises nothing, while setting 6 raises PropertyChanging, writes 6,
                // then raises PropertyChanged("Output_site_route_id").
                if ((Entity.Output_site_route_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_site_route_id = value;
                    SendPropertyChanged("Output_site_route_id");
                }
            }
        }

        [DataMember]
        public int Outputset_id
        {
            get
            {
                return (Entity.Outputset_id);
            }
            set
            {
                if ((Entity.Outputset_id != value))
                {
                    SendPropertyChanging();
                    Entity.Outputset_id = value;
                    SendPropertyChanged("Outputset_id");
                }
            }
        }

        [DataMember]
        public int RouteSignalOffsetPriority
        {
            get
            {
                return (Entity.RouteSignalOffsetPriority);
            }
            set
            {
                if ((Entity.RouteSignalOffsetPriority != value))
                {
                    SendPropertyChanging();
                    Entity.RouteSignalOffsetPriority = value;
                    SendPropertyChanged("RouteSignalOffsetPriority");
                }
            }
        }

        [DataMember]
        public int Route_id
        {
            get
            {
                return (Entity.Route_id);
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
        public int Coord_mov_phasetime
        {
            get
            {
                return (Entity.Coord_mov_phasetime);
            }
            set
            {
                if ((Entity.Coord_mov_phasetime != value))
                {
                    SendPropertyChanging();
                    Entity.Coord_mov_phasetime = value;
                    SendPropertyChanged("Coord_mov_phasetime");
                }
            }
        }

        [DataMember]
        public int Coord_mov_effgreen
        {
            get
            {
                return (Entity.Coord_mov_effgreen);
            }
            set
            {
                if ((Entity.Coord_mov_effgreen != value))
                {
                    SendPropertyChanging();
                    Entity.Coord_mov_effgreen = value;
                    SendPropertyChanged("Coord_mov_effgreen");
                }
            }
        }

        [DataMember]
        public int Coord_mov_eff_start_time
        {
            get
            {
                return (Entity.Coord_mov_eff_start_time);
            }
            set
            {
                if ((Entity.Coord_mov_eff_start_time != value))
                {
                    SendPropertyChanging();
                    Entity.Coord_mov_eff_start_time = value;
                    SendPropertyChanged("Coord_mov_eff_start_time");
                }
            }
        }

        [DataMember]
        public int Coord_mov_displayed_start_time
        {
            get
            {
                return (Entity.Coord_mov_displayed_start_time);
            }
            set
            {
                if ((Entity.Coord_mov_displayed_start_time != value))
                {
                    SendPropertyChanging();
                    Entity.Coord_mov_displayed_start_time = value;
                    SendPropertyChanged("Coord_mov_displayed_start_time");
                }
            }
        }

        [DataMember]
        public int Coord_mov_displayed_green_time
        {
            get
            {
                return (Entity.Coord_mov_displayed_green_time);
            }
            set
            {
                if ((Entity.Coord_mov_displayed_green_time != value))
                {
                    SendPropertyChanging();
                    Entity.Coord_mov_displayed_green_time = value;
                    SendPropertyChanged("Coord_mov_displayed_green_time");
                }
            }
        }

        public Outputset Outputset
        {
            get
            {
                return (_Outputset);
            }
            set
            {
                // The casts force a reference comparison, so only a different instance counts as a
                // change, whatever equality Outputset defines.
                if (((object)_Outputset != (object)value))
                {
                    SendPropertyChanging();
                    Outputset previousValue = _Outputset;
                    // First detaches from the old parent at both levels: it clears the entity's
                    // parent link, removes the entity from the old parent entity's collection, and
                    // removes this wrapper from the old parent's wrapper set.
                    if ((previousValue != null))
                    {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_site_routes.Remove(this.Entity);
                        _Outputset = null;
                        previousValue.Output_site_routes.Remove(this);
                    }

                    // Assigning null stops here after the detach, leaving both the wrapper and the
                    // entity with no parent.
                    _Outputset = value;
                    if ((value != null))
                    {
                        // Drops any wrapper in the new parent's set that wraps this same entity,
                        // so after the Add the set holds this wrapper for it and no other.
                        value.Output_site_routes.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_routes.Add(this);
                        // The entity link is rewritten only when it does not already point at the
                        // new parent's entity. For example, if the loaded data already has
                        // Entity.Outputset equal to value.Entity, only the wrapper-side set
                        // changes, and the entity is not added a second time to the parent
                        // entity's collection.
                        if ((Entity.Outputset != value.Entity))
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_site_routes.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Outputset");
                }
            }
        }

        /// <summary>
        /// The optional parameter lets both constructors and OnDeserializing share this single
        /// place that guarantees a non-null Entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_site_route entity = null)
        {
            Entity = entity ?? new Entities.ProjectDB.Output_site_route();
        }

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Compare-and-swap loop: read the current delegate and build the combined one.
                // CompareExchange stores it only if the field still holds the value that was read;
                // otherwise the loop retries, so concurrent subscribers do not overwrite each
                // other's handlers.
                PropertyChangingEventHandler aux;
                do
                {
                    aux = _propertyChanging;
                } while (aux != Interlocked.CompareExchange(ref _propertyChanging, (PropertyChangingEventHandler)Delegate.Combine(aux, value), aux));
            }
            remove
            {
                // Same retry loop, using Delegate.Remove to unsubscribe.
                PropertyChangingEventHandler aux;
                do
                {
                    aux = _propertyChanging;
                } while (aux != Interlocked.CompareExchange(ref _propertyChanging, (PropertyChangingEventHandler)Delegate.Remove(aux, value), aux));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same compare-and-swap pattern as PropertyChanging, applied to the
                // PropertyChanged handler.
                PropertyChangedEventHandler aux;
                do
                {
                    aux = _propertyChanged;
                } while (aux != Interlocked.CompareExchange(ref _propertyChanged, (PropertyChangedEventHandler)Delegate.Combine(aux, value), aux));
            }
            remove
            {
                PropertyChangedEventHandler aux;
                do
                {
                    aux = _propertyChanged;
                } while (aux != Interlocked.CompareExchange(ref _propertyChanged, (PropertyChangedEventHandler)Delegate.Remove(aux, value), aux));
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // With no subscribers, nothing is raised and no event arguments are used.
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((_propertyChanged != null))
            {
                // Unlike PropertyChanging, each raise allocates new arguments that carry the
                // changed property's name.
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// DataContractSerializer creates instances without running a constructor. Without this
        /// hook, Entity would be null when the [DataMember] setters run during deserialization, and
        /// they would fail on Entity access.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        static Output_site_route()
        {
            // Runs once per type, before first use, so every instance sees the same shared
            // arguments object.
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
    }
}
