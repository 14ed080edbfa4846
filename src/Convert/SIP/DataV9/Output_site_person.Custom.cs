/*
 * Wraps a persistence-layer Output_site_person entity in a data-contract object that raises
 * property change notifications. Each scalar property reads and writes straight through the
 * wrapped entity, and each setter raises PropertyChanging and then PropertyChanged, but only when
 * the new value differs. The Outputset setter keeps the two parent links in step: wrapper to
 * wrapper, and entity to entity. The child collection is filled lazily from the entity's own
 * children. Every property needs a non-null wrapped entity, which the constructors and the
 * deserialization hook create before any property is used.
 */
using AlroVex.SI.Entities.ProjectDB ;
using System;
using System.Collections.Generic;
using System.ComponentModel ;
using System.ComponentModel.DataAnnotations ;
using System.Diagnostics ;
using System.Linq ;
using System.Runtime.Serialization ;
using System.Threading ;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public partial class Output_site_person : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Private members

        /// <summary>
        /// Shared event args whose property name is String.Empty. The static constructor builds
        /// them once. SendPropertyChanging passes them on every call, so PropertyChanging listeners
        /// cannot tell which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Entities.ProjectDB.Output_site_person entity;

        /// <summary>
        /// Wrapper-level parent reference, kept apart from Entity.Outputset. The Outputset setter
        /// updates both together so that the wrapper graph and the entity graph match.
        /// </summary>
        private Outputset _Outputset;

        /// <summary>
        /// Stays null until Output_site_person_mcs is first read. That getter creates the set and
        /// fills it from the entity's children.
        /// </summary>
        private HashSet<Output_site_person_mc> _Output_site_person_mcs;

        #endregion Private members

        #region Constructors

        /// <summary>
        /// Starts with a new, empty entity, so every property reads its default value.
        /// </summary>
        public Output_site_person()
        {
            this.Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it, so later property writes change that entity.
        /// If null is passed, Initialize substitutes a new entity.
        /// </summary>
        public Output_site_person(Entities.ProjectDB.Output_site_person entity)
        {
            this.Initialize(entity);
        }

        #endregion Constructors

        #region Wrapped properties

        /// <summary>
        /// Assigning here replaces the wrapped entity silently. It raises no events and does not
        /// rebuild _Outputset or the child set, which may then describe the previous entity.
        /// </summary>
        internal Entities.ProjectDB.Output_site_person Entity
        {
            set
            {
                this.entity = value;
            }

            get
            {
                return this.entity;
            }
        }

        #endregion Wrapped properties

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Backing delegate for PropertyChanging. The custom accessors below update it without
        /// locks.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free add. It reads the current delegate, combines the new handler into it,
                // and stores the result only if the field still holds what was read. If not,
                // CompareExchange returns the newer value and the loop retries. Example: A reads
                // H1, B stores H2, A's exchange fails and returns H2, so A combines H2 with its
                // handler and stores that.
                PropertyChangingEventHandler eventHandler = this.PropertyChangingEvent;
                PropertyChangingEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(
                        eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange
                        (
                            ref this.PropertyChangingEvent,
                            value2,
                            eventHandler2
                        );
                } while (eventHandler != eventHandler2);
            }

            remove
            {
                // Same retry loop for removal. Delegate.Remove returns null when the last handler
                // goes, which restores the field to null. Removing a handler that was never added
                // leaves the list as it was.
                PropertyChangingEventHandler eventHandler = this.PropertyChangingEvent;
                PropertyChangingEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(
                        eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange(
                        ref this.PropertyChangingEvent, value2, eventHandler2);
                } while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Listeners receive the shared empty-name args, not the name of the property that is
        /// changing.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChangingEvent != null)
            {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }

        #endregion INotifyPropertyChanging Members

        #region INotifyPropertyChanged Members

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same compare-and-swap retry as the PropertyChanging add accessor, so handlers
                // added at the same time from different threads are not lost.
                PropertyChangedEventHandler eventHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(
                        eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange
                        (
                            ref this.PropertyChangedEvent,
                            value2,
                            eventHandler2
                        );
                } while (eventHandler != eventHandler2);
            }

            remove
            {
                // Removal uses the same retry loop, so a handler removed while another thread adds
                // one is still taken out.
                PropertyChangedEventHandler eventHandler = this.PropertyChangedEvent;
                PropertyChangedEventHandler eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(
                        eventHandler2, value);
                    eventHandler = Interlocked.CompareExchange
                        (
                            ref this.PropertyChangedEvent,
                            value2,
                            eventHandler2
                        );
                } while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Unlike SendPropertyChanging, this builds new args on each call and carries the property
        /// name, so listeners can filter by property.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChangedEvent != null))
            {
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged Members

        #region EF 4 Properties

        /// <summary>
        /// The key is stored only on the wrapped entity. Changing it here changes the entity's key
        /// directly, and the events fire like those of any other property.
        /// </summary>
        [Key]
        [DataMember]
        public Int32 Output_site_person_id
        {
            get
            {
                return this.Entity.Output_site_person_id;
            }

            set
            {
                // Equality guard: assigning the current value raises neither event and leaves the
                // entity untouched.
                if ((this.Entity.Output_site_person_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Output_site_person_id = value;
                    this.SendPropertyChanged("Output_site_person_id");
                }
            }
        }

        /// <summary>
        /// The Outputset navigation setter never assigns this field itself; it links the entity
        /// objects only.
        /// </summary>
        [DataMember]
        public Int32 Outputset_id
        {
            get
            {
                return this.Entity.Outputset_id;
            }

            set
            {
                if ((this.Entity.Outputset_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }

        /// <summary>
        /// This and each Single property after it follow one pattern: read from Entity, compare,
        /// raise Changing, write to Entity, raise Changed with the property's own name.
        /// </summary>
        [DataMember]
        public Single Demand_flow_total
        {
            get
            {
                return this.Entity.Demand_flow_total;
            }

            set
            {
                // For Single values, NaN != NaN is true. So assigning NaN when the stored value is
                // already NaN passes the guard and raises both events again on every assignment.
                if ((this.Entity.Demand_flow_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Demand_flow_total = value;
                    this.SendPropertyChanged("Demand_flow_total");
                }
            }
        }

        [DataMember]
        public Single Arrival_flow_total
        {
            get
            {
                return this.Entity.Arrival_flow_total;
            }

            set
            {
                if ((this.Entity.Arrival_flow_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Arrival_flow_total = value;
                    this.SendPropertyChanged("Arrival_flow_total");
                }
            }
        }

        [DataMember]
        public Single Delay_control_average
        {
            get
            {
                return this.Entity.Delay_control_average;
            }

            set
            {
                if ((this.Entity.Delay_control_average != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average = value;
                    this.SendPropertyChanged("Delay_control_average");
                }
            }
        }

        [DataMember]
        public Single Delay_control_average_worstmov
        {
            get
            {
                return this.Entity.Delay_control_average_worstmov;
            }

            set
            {
                if ((this.Entity.Delay_control_average_worstmov != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_average_worstmov = value;
                    this.SendPropertyChanged("Delay_control_average_worstmov");
                }
            }
        }

        /// <summary>
        /// The wrapper never computes totals or averages; values such as this one are stored
        /// exactly as assigned.
        /// </summary>
        [DataMember]
        public Single Delay_control_total
        {
            get
            {
                return this.Entity.Delay_control_total;
            }

            set
            {
                if ((this.Entity.Delay_control_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Delay_control_total = value;
                    this.SendPropertyChanged("Delay_control_total");
                }
            }
        }

        [DataMember]
        public Single Stop_rate
        {
            get
            {
                return this.Entity.Stop_rate;
            }

            set
            {
                if ((this.Entity.Stop_rate != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Stop_rate = value;
                    this.SendPropertyChanged("Stop_rate");
                }
            }
        }

        [DataMember]
        public Single Stops_total
        {
            get
            {
                return this.Entity.Stops_total;
            }

            set
            {
                if ((this.Entity.Stops_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Stops_total = value;
                    this.SendPropertyChanged("Stops_total");
                }
            }
        }

        /// <summary>
        /// No range is enforced here or in any other setter; any Single, negative values included,
        /// is written through unchanged.
        /// </summary>
        [DataMember]
        public Single Proportion_queued
        {
            get
            {
                return this.Entity.Proportion_queued;
            }

            set
            {
                if ((this.Entity.Proportion_queued != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Proportion_queued = value;
                    this.SendPropertyChanged("Proportion_queued");
                }
            }
        }

        [DataMember]
        public Single Travel_distance_total
        {
            get
            {
                return this.Entity.Travel_distance_total;
            }

            set
            {
                if ((this.Entity.Travel_distance_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_total = value;
                    this.SendPropertyChanged("Travel_distance_total");
                }
            }
        }

        [DataMember]
        public Single Travel_distance_average
        {
            get
            {
                return this.Entity.Travel_distance_average;
            }

            set
            {
                if ((this.Entity.Travel_distance_average != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Travel_distance_average = value;
                    this.SendPropertyChanged("Travel_distance_average");
                }
            }
        }

        [DataMember]
        public Single Travel_time_total
        {
            get
            {
                return this.Entity.Travel_time_total;
            }

            set
            {
                if ((this.Entity.Travel_time_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_total = value;
                    this.SendPropertyChanged("Travel_time_total");
                }
            }
        }

        [DataMember]
        public Single Travel_time_average
        {
            get
            {
                return this.Entity.Travel_time_average;
            }

            set
            {
                if ((this.Entity.Travel_time_average != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Travel_time_average = value;
                    this.SendPropertyChanged("Travel_time_average");
                }
            }
        }

        [DataMember]
        public Single Travel_speed
        {
            get
            {
                return this.Entity.Travel_speed;
            }

            set
            {
                if ((this.Entity.Travel_speed != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Travel_speed = value;
                    this.SendPropertyChanged("Travel_speed");
                }
            }
        }

        [DataMember]
        public Single Operating_cost_total
        {
            get
            {
                return this.Entity.Operating_cost_total;
            }

            set
            {
                if ((this.Entity.Operating_cost_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_total = value;
                    this.SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        [DataMember]
        public Single Performance_index
        {
            get
            {
                return this.Entity.Performance_index;
            }

            set
            {
                if ((this.Entity.Performance_index != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Performance_index = value;
                    this.SendPropertyChanged("Performance_index");
                }
            }
        }

        [DataMember]
        public Single Operating_cost_rate
        {
            get
            {
                return this.Entity.Operating_cost_rate;
            }

            set
            {
                if ((this.Entity.Operating_cost_rate != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Operating_cost_rate = value;
                    this.SendPropertyChanged("Operating_cost_rate");
                }
            }
        }

        [DataMember]
        public Single Fuel_consumption_total
        {
            get
            {
                return this.Entity.Fuel_consumption_total;
            }

            set
            {
                if ((this.Entity.Fuel_consumption_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Fuel_consumption_total = value;
                    this.SendPropertyChanged("Fuel_consumption_total");
                }
            }
        }

        [DataMember]
        public Single Carbon_dioxide_total
        {
            get
            {
                return this.Entity.Carbon_dioxide_total;
            }

            set
            {
                if ((this.Entity.Carbon_dioxide_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_dioxide_total = value;
                    this.SendPropertyChanged("Carbon_dioxide_total");
                }
            }
        }

        [DataMember]
        public Single Hydrocarbons_total
        {
            get
            {
                return this.Entity.Hydrocarbons_total;
            }

            set
            {
                if ((this.Entity.Hydrocarbons_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Hydrocarbons_total = value;
                    this.SendPropertyChanged("Hydrocarbons_total");
                }
            }
        }

        [DataMember]
        public Single Carbon_monoxide_total
        {
            get
            {
                return this.Entity.Carbon_monoxide_total;
            }

            set
            {
                if ((this.Entity.Carbon_monoxide_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Carbon_monoxide_total = value;
                    this.SendPropertyChanged("Carbon_monoxide_total");
                }
            }
        }

        [DataMember]
        public Single Nox_total
        {
            get
            {
                return this.Entity.Nox_total;
            }

            set
            {
                if ((this.Entity.Nox_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Nox_total = value;
                    this.SendPropertyChanged("Nox_total");
                }
            }
        }

        /// <summary>
        /// Navigation property with no DataMember, so it is not serialized; only Outputset_id
        /// travels.
        /// </summary>
        public Outputset Outputset
        {
            get
            {
                return this._Outputset;
            }

            set
            {
                if ((this._Outputset != value))
                {
                    this.SendPropertyChanging();
                    // Detaching from the old parent happens on both layers. The entity's parent is
                    // cleared and the entity leaves the old parent entity's collection. Then
                    // _Outputset is cleared before this wrapper leaves the old parent's wrapper
                    // set, so the wrapper is already detached while that set changes.
                    Outputset previousValue = this._Outputset;
                    if (((previousValue != null)))
                    {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_site_persons.Remove(this.Entity);
                        this._Outputset = null;
                        previousValue.Output_site_persons.Remove(this);
                    }
                    // Assigning null ends here: only the detach above runs, and Entity.Outputset
                    // stays null.
                    this._Outputset = value;
                    if ((value != null))
                    {
                        // Removes every wrapper in the new parent's set that wraps the same
                        // entity, this one included, before adding this one. That keeps one
                        // wrapper per entity. Example: if the set holds W1 over entity E and this
                        // wrapper W2 also wraps E, W1 is dropped and W2 is added.
                        value.Output_site_persons.RemoveWhere(o => o.Entity == Entity);
                        value.Output_site_persons.Add(this);
                        // The entities are relinked only when they are not already linked. A
                        // wrapper built over an entity that already points at this parent
                        // therefore does not add that entity a second time to the parent entity's
                        // collection.
                        if (((Entity.Outputset == value.Entity)
                                    == false))
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_site_persons.Add(this.Entity);
                        }
                    }
                    // Raised only after both layers have been updated, so handlers see a
                    // consistent graph.
                    this.SendPropertyChanged("Outputset");
                }
            }
        }

        /// <summary>
        /// Reading this property creates and fills the set on first access; this includes reads
        /// made by a serializer. It never returns null after that first read.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_site_person_mc> Output_site_person_mcs
        {
            get
            {
                // The set must exist before LoadOutput_site_person_mcs runs, because that method
                // reads it to find which entities already have wrappers.
                if ((this._Output_site_person_mcs == null))
                {
                    this._Output_site_person_mcs = new HashSet<Output_site_person_mc>();
                    this.LoadOutput_site_person_mcs();
                }
                return this._Output_site_person_mcs;
            }
        }

        /// <summary>
        /// Builds wrappers for child entities that no existing wrapper covers. Example: the entity
        /// has children A, B and C and the set already wraps B, so new wrappers are made for A and
        /// C only. The method never adds to the set itself; each new wrapper reaches it only
        /// through its Output_site_person setter.
        /// </summary>
        private void LoadOutput_site_person_mcs()
        {
            // With no wrapped entity, nothing is loaded and the set stays empty.
            if ((Entity != null))
            {
                var currentEntities = new List<Entities.ProjectDB.Output_site_person_mc>(
                    this._Output_site_person_mcs.Select(o => o.Entity));
                // ToList takes a snapshot of the filtered children before the loop, because
                // attaching a wrapper may change the entity's collection while it is being
                // iterated. Contains is a linear list search, so the cost grows with children
                // times existing wrappers.
                foreach (Entities.ProjectDB.Output_site_person_mc e in
                            Entity.Output_site_person_mcs.Where(e => currentEntities.Contains(
                                                    e) == false).ToList())
                {
                    Output_site_person_mc obj = new Output_site_person_mc(e);
                    obj.Output_site_person = this;
                }
            }
        }

        /// <summary>
        /// All attach work is done by the child's Output_site_person setter. A null obj throws
        /// NullReferenceException here.
        /// </summary>
        public void AddOutput_site_person_mc(Output_site_person_mc obj)
        {
            obj.Output_site_person = this;
        }

        #endregion EF 4 Properties

        #region Private methods

        /// <summary>
        /// Sets only Entity. _Outputset and _Output_site_person_mcs keep their current values, so
        /// calling this on a wrapper that is already in use leaves them describing the old entity.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Output_site_person entity = null)
        {
            // Wrapped properties:

            this.Entity = (entity == null) ? new Entities.ProjectDB.Output_site_person() : entity;
        }

        #endregion Private methods

        /// <summary>
        /// DataContractSerializer does not run constructors, so Entity would be null when member
        /// setters write into it. This hook creates a fresh entity first, and the deserialized
        /// DataMember values are then written into that entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        #region Static initializers

        /// <summary>
        /// Runs once before the type is first used, so emptyChangingEventArgs is set before any
        /// SendPropertyChanging call.
        /// </summary>
        static Output_site_person()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }

        #endregion Static initializers
    }
}
