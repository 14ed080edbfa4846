/*
 * Wraps a database entity for an output-network person record and exposes its values as
 * serializable properties that raise change notifications. Each scalar property reads and writes
 * straight through to the wrapped Entity, raising PropertyChanging before the write and
 * PropertyChanged after it, and only when the value differs. The NetworkOutput reference and the
 * Output_network_person_mcs set mirror the entity's own parent link and child collection, so both
 * the wrapper graph and the entity graph stay linked the same way. Entity has to exist before any
 * property is touched, so both constructors and the deserialization hook go through Initialize.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference=true makes the serializer keep object identity, so a wrapper reached twice is
    /// written once and referenced after that.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_network_person : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// This single shared instance is reused for every PropertyChanging call, so that event
        /// never names the property being changed; only PropertyChanged carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Every scalar property dereferences this entity, so it must be non-null before any of
        /// them is read or set. It carries no DataMember, so the data travels through the scalar
        /// properties instead.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal AlroVex.SI.Entities.ProjectDB.Output_network_person Entity { get; set; }
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before each entity write; nothing is raised when no handler is attached.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
                {
                PropertyChanging(this, emptyChangingEventArgs);
            }

            ;
        }

        /// <summary>
        /// A new event-args object is built on every call because each one carries a different
        /// property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            ;
        }

        /// <summary>
        /// Starts from a fresh, empty entity rather than leaving Entity null.
        /// </summary>
        public Output_network_person()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it, so later writes change that same entity. A
        /// null argument falls back to a new entity through Initialize.
        /// </summary>
        public Output_network_person(AlroVex.SI.Entities.ProjectDB.Output_network_person entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Every scalar setter here follows one pattern: compare with the entity, raise changing,
        /// write, raise changed. Assigning the value already stored raises no events.
        /// </summary>
        [Key]
        [DataMember]
        public int Output_network_person_id
        {
            get
            {
                return Entity.Output_network_person_id;
            }

            set
            {
                if (Entity.Output_network_person_id != value)
                    {
                    SendPropertyChanging();
                    Entity.Output_network_person_id = value;
                    SendPropertyChanged("Output_network_person_id");
                }

                ;
            }
        }

        /// <summary>
        /// Writing this id changes only the entity's field; it does not update the NetworkOutput
        /// wrapper reference further down.
        /// </summary>
        [DataMember]
        public int NetworkOutput_id
        {
            get
            {
                return Entity.NetworkOutput_id;
            }

            set
            {
                if (Entity.NetworkOutput_id != value)
                    {
                    SendPropertyChanging();
                    Entity.NetworkOutput_id = value;
                    SendPropertyChanged("NetworkOutput_id");
                }

                ;
            }
        }

        /// <summary>
        /// These float comparisons use !=, and NaN never equals itself, so assigning NaN over a
        /// stored NaN still raises both events each time.
        /// </summary>
        [DataMember]
        public float ArrivalFlowTotal
        {
            get
            {
                return Entity.ArrivalFlowTotal;
            }

            set
            {
                if (Entity.ArrivalFlowTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.ArrivalFlowTotal = value;
                    SendPropertyChanged("ArrivalFlowTotal");
                }

                ;
            }
        }

        /// <summary>
        /// Same pass-through pattern as the other scalar values.
        /// </summary>
        [DataMember]
        public float DemandFlowTotal
        {
            get
            {
                return Entity.DemandFlowTotal;
            }

            set
            {
                if (Entity.DemandFlowTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.DemandFlowTotal = value;
                    SendPropertyChanged("DemandFlowTotal");
                }

                ;
            }
        }

        [DataMember]
        public float DelayControlTotal
        {
            get
            {
                return Entity.DelayControlTotal;
            }

            set
            {
                if (Entity.DelayControlTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.DelayControlTotal = value;
                    SendPropertyChanged("DelayControlTotal");
                }

                ;
            }
        }

        [DataMember]
        public float DelayControlAverage
        {
            get
            {
                return Entity.DelayControlAverage;
            }

            set
            {
                if (Entity.DelayControlAverage != value)
                    {
                    SendPropertyChanging();
                    Entity.DelayControlAverage = value;
                    SendPropertyChanged("DelayControlAverage");
                }

                ;
            }
        }

        [DataMember]
        public float DelayControlAverageWorstMovement
        {
            get
            {
                return Entity.DelayControlAverageWorstMovement;
            }

            set
            {
                if (Entity.DelayControlAverageWorstMovement != value)
                    {
                    SendPropertyChanging();
                    Entity.DelayControlAverageWorstMovement = value;
                    SendPropertyChanged("DelayControlAverageWorstMovement");
                }

                ;
            }
        }

        /// <summary>
        /// Same pass-through pattern; there is no range check, so negative or fractional values are
        /// stored as given.
        /// </summary>
        [DataMember]
        public float StopsTotal
        {
            get
            {
                return Entity.StopsTotal;
            }

            set
            {
                if (Entity.StopsTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.StopsTotal = value;
                    SendPropertyChanged("StopsTotal");
                }

                ;
            }
        }

        [DataMember]
        public float StopRate
        {
            get
            {
                return Entity.StopRate;
            }

            set
            {
                if (Entity.StopRate != value)
                    {
                    SendPropertyChanging();
                    Entity.StopRate = value;
                    SendPropertyChanged("StopRate");
                }

                ;
            }
        }

        [DataMember]
        public float ProportionQueued
        {
            get
            {
                return Entity.ProportionQueued;
            }

            set
            {
                if (Entity.ProportionQueued != value)
                    {
                    SendPropertyChanging();
                    Entity.ProportionQueued = value;
                    SendPropertyChanged("ProportionQueued");
                }

                ;
            }
        }

        [DataMember]
        public float PerformanceIndex
        {
            get
            {
                return Entity.PerformanceIndex;
            }

            set
            {
                if (Entity.PerformanceIndex != value)
                    {
                    SendPropertyChanging();
                    Entity.PerformanceIndex = value;
                    SendPropertyChanged("PerformanceIndex");
                }

                ;
            }
        }

        [DataMember]
        public float TravelDistanceTotal
        {
            get
            {
                return Entity.TravelDistanceTotal;
            }

            set
            {
                if (Entity.TravelDistanceTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelDistanceTotal = value;
                    SendPropertyChanged("TravelDistanceTotal");
                }

                ;
            }
        }

        [DataMember]
        public float TravelDistanceAverage
        {
            get
            {
                return Entity.TravelDistanceAverage;
            }

            set
            {
                if (Entity.TravelDistanceAverage != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelDistanceAverage = value;
                    SendPropertyChanged("TravelDistanceAverage");
                }

                ;
            }
        }

        /// <summary>
        /// Same pass-through pattern as the other scalar values.
        /// </summary>
        [DataMember]
        public float TravelTimeTotal
        {
            get
            {
                return Entity.TravelTimeTotal;
            }

            set
            {
                if (Entity.TravelTimeTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelTimeTotal = value;
                    SendPropertyChanged("TravelTimeTotal");
                }

                ;
            }
        }

        [DataMember]
        public float TravelTimeAverage
        {
            get
            {
                return Entity.TravelTimeAverage;
            }

            set
            {
                if (Entity.TravelTimeAverage != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelTimeAverage = value;
                    SendPropertyChanged("TravelTimeAverage");
                }

                ;
            }
        }

        [DataMember]
        public float TravelSpeed
        {
            get
            {
                return Entity.TravelSpeed;
            }

            set
            {
                if (Entity.TravelSpeed != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelSpeed = value;
                    SendPropertyChanged("TravelSpeed");
                }

                ;
            }
        }

        [DataMember]
        public float TravelDelay
        {
            get
            {
                return Entity.TravelDelay;
            }

            set
            {
                if (Entity.TravelDelay != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelDelay = value;
                    SendPropertyChanged("TravelDelay");
                }

                ;
            }
        }

        [DataMember]
        public float TravelDelayAverage
        {
            get
            {
                return Entity.TravelDelayAverage;
            }

            set
            {
                if (Entity.TravelDelayAverage != value)
                    {
                    SendPropertyChanging();
                    Entity.TravelDelayAverage = value;
                    SendPropertyChanged("TravelDelayAverage");
                }

                ;
            }
        }

        /// <summary>
        /// Last scalar value; same pass-through pattern.
        /// </summary>
        [DataMember]
        public float OperatingCostTotal
        {
            get
            {
                return Entity.OperatingCostTotal;
            }

            set
            {
                if (Entity.OperatingCostTotal != value)
                    {
                    SendPropertyChanging();
                    Entity.OperatingCostTotal = value;
                    SendPropertyChanged("OperatingCostTotal");
                }

                ;
            }
        }

        /// <summary>
        /// Wrapper-level parent reference kept beside the entity's own NetworkOutput link. It
        /// carries no DataMember, so it is not serialized and stays null until set again.
        /// </summary>
        private NetworkOutput _NetworkOutput;
        public NetworkOutput NetworkOutput
        {
            get
            {
                return _NetworkOutput;
            }

            // Re-parenting runs in a fixed order: unlink from the old parent at both levels, store
            // the new parent, then link at both levels. Setting the current parent again does
            // nothing.
            set
            {
                if (_NetworkOutput != value)
                    {
                    SendPropertyChanging();
                    var previous = _NetworkOutput;
                    // The entity link and the entity's entry in the old parent's collection are
                    // removed first, then the wrapper entry, so no side still points at the old
                    // parent.
                    if (previous != null)
                        {
                        Entity.NetworkOutput = null;
                        previous.Entity.Output_network_persons.Remove(Entity);
                        _NetworkOutput = null;
                        previous.Output_network_persons.Remove(this);
                    }

                    ;
                    _NetworkOutput = value;
                    if (value != null)
                        {
                        // Any other wrapper around this same entity is dropped before this one is
                        // added, so the parent's set holds one wrapper per entity.
                        value.Output_network_persons.RemoveWhere(o => o.Entity == Entity);
                        value.Output_network_persons.Add(this);
                        // The entity link is made only when it is missing. This keeps the entity
                        // from being added twice to the parent entity's collection, for example
                        // when this wrapper was built over an entity that was already attached.
                        if (Entity.NetworkOutput != value.Entity)
                            {
                            Entity.NetworkOutput = value.Entity;
                            value.Entity.Output_network_persons.Add(Entity);
                        }

                        ;
                    }

                    ;
                    SendPropertyChanged("NetworkOutput");
                }

                ;
            }
        }

        /// <summary>
        /// Child wrapper set, created on first read and then filled from the entity's children.
        /// </summary>
        private System.Collections.Generic.HashSet<Output_network_person_mc> _Output_network_person_mcs;
        [DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Output_network_person_mc> Output_network_person_mcs
        {
            get
            {
                // The field is assigned before loading, so any code reached from the load that
                // reads this property again sees the existing set instead of starting a second
                // load.
                if (_Output_network_person_mcs == null)
                    {
                    _Output_network_person_mcs = new System.Collections.Generic.HashSet<Output_network_person_mc>();
                    LoadOutput_network_person_mcs();
                }

                ;
                return _Output_network_person_mcs;
            }
        }

        /// <summary>
        /// Wraps each child entity that has no wrapper in the set yet. The new wrapper is never
        /// added to the set here; that is left to the Output_network_person assignment.
        /// </summary>
        private void LoadOutput_network_person_mcs()
        {
            // Entity is set by every construction path, so this check only matters if Entity is
            // later assigned null.
            if (Entity != null)
                {
                // Snapshot of the entities already wrapped, so entities present before the call
                // are not wrapped twice.
                var currentEntities = _Output_network_person_mcs.Select((o) => 
                {
                    return o.Entity;
                }
                ).ToList();
                // The filtered list is materialized first, so the loop is not enumerating the
                // entity collection while the assignments inside it may change that collection.
                foreach (var e in Entity.Output_network_person_mcs.Where((e) => 
                {
                    return !currentEntities.Contains(e);
                }
                ).ToList())
                {
                    // For example, with three child entities of which one is already wrapped, two
                    // new wrappers are created here and each one links itself through the
                    // assignment.
                    Output_network_person_mc obj = new Output_network_person_mc(e);
                    obj.Output_network_person = this;
                }
            }
        }

        /// <summary>
        /// Adding is done only by assigning the parent, so the same linking steps run as for any
        /// other re-parenting.
        /// </summary>
        public void AddOutput_network_person_mc(Output_network_person_mc obj)
        {
            obj.Output_network_person = this;
        }

        /// <summary>
        /// With no argument a new entity is created. A supplied entity is used as is.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_network_person entity = null)
        {
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_network_person();
        }

        /// <summary>
        /// The data-contract serializer does not run constructors, so without this hook Entity
        /// would be null when the DataMember setters run. It creates a fresh entity first, and each
        /// incoming value is then compared against that default entity.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
