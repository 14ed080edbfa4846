/*
 * Wraps a project-database lane entity in a serializable object that raises change events, and
 * keeps a graph of wrapper objects in step with the entity graph. Scalar properties read and write
 * straight through to the entity, raising PropertyChanging before and PropertyChanged after each
 * real change. The Leg_item setter updates both sides of the parent link, in the wrapper sets and
 * in the entity collections. Child sets are filled lazily on first read by wrapping each entity
 * child not yet wrapped and assigning this lane as its parent; the load methods never add to the
 * sets directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;
using System.ComponentModel.DataAnnotations;
namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Lane: INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance serves every change notification, so PropertyChanging never names
        /// the property being changed.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane __Entity;
        /// <summary>
        /// Wrapper of the parent leg item; the setter keeps it matched with Entity.Leg_item.
        /// </summary>
        private Leg_item _Leg_item;
        /// <summary>
        /// Null means the set has not been loaded yet; the getter uses that to trigger a one-time
        /// load from the entity.
        /// </summary>
        private HashSet<Lane_approach> _Lane_approaches;
        private HashSet<Lane_exit> _Lane_exits;
        private HashSet<Lane_movement> _Lane_movements_as_SourceLane;
        private HashSet<Lane_segment> _Lane_segments;
        public Lane()
        {
            Initialize();
        }
        /// <summary>
        /// Wraps an existing entity; passing null still yields a fresh entity because Initialize
        /// coalesces.
        /// </summary>
        public Lane(AlroVex.SI.Entities.ProjectDB.Lane entity)
        {
            Initialize(entity);
        }
        internal AlroVex.SI.Entities.ProjectDB.Lane Entity
        {
            get
            {
                return this.__Entity;
            }
            set
            {
                this.__Entity = value;
            }
        }
        public event PropertyChangingEventHandler PropertyChanging;
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Key of the lane; like the other scalar setters, assigning the current value raises no
        /// events.
        /// </summary>
        [Key]
        [DataMember]
        public Int32 Lane_id
        {
            get
            {
                return this.Entity.Lane_id;
            }
            set
            {
                if ((this.Entity.Lane_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_id = value;
                    this.SendPropertyChanged("Lane_id");
                }
            }
        }
        [DataMember]
        public Int32 Leg_item_id
        {
            get
            {
                return this.Entity.Leg_item_id;
            }
            set
            {
                if ((this.Entity.Leg_item_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Leg_item_id = value;
                    this.SendPropertyChanged("Leg_item_id");
                }
            }
        }
        [DataMember]
        public Int32 Laneno
        {
            get
            {
                return this.Entity.Laneno;
            }
            set
            {
                if ((this.Entity.Laneno != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Laneno = value;
                    this.SendPropertyChanged("Laneno");
                }
            }
        }
        [DataMember]
        public Int32 Configuration
        {
            get
            {
                return this.Entity.Configuration;
            }
            set
            {
                if ((this.Entity.Configuration != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Configuration = value;
                    this.SendPropertyChanged("Configuration");
                }
            }
        }
        [DataMember]
        public Int32 Type
        {
            get
            {
                return this.Entity.Type;
            }
            set
            {
                if ((this.Entity.Type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }
        [DataMember]
        public Int32 Control_type
        {
            get
            {
                return this.Entity.Control_type;
            }
            set
            {
                if ((this.Entity.Control_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Control_type = value;
                    this.SendPropertyChanged("Control_type");
                }
            }
        }
        [DataMember]
        public Single Width
        {
            get
            {
                return this.Entity.Width;
            }
            set
            {
                if ((this.Entity.Width != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Width = value;
                    this.SendPropertyChanged("Width");
                }
            }
        }
        [DataMember]
        public Single Grade
        {
            get
            {
                return this.Entity.Grade;
            }
            set
            {
                if ((this.Entity.Grade != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Grade = value;
                    this.SendPropertyChanged("Grade");
                }
            }
        }
        [DataMember]
        public Int32 Curved_lane_type
        {
            get
            {
                return this.Entity.Curved_lane_type;
            }
            set
            {
                if ((this.Entity.Curved_lane_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Curved_lane_type = value;
                    this.SendPropertyChanged("Curved_lane_type");
                }
            }
        }
        /// <summary>
        /// Navigation to the parent leg item that keeps both the wrapper graph and the entity graph
        /// consistent on every change.
        /// </summary>
        public Leg_item Leg_item
        {
            get
            {
                return this._Leg_item;
            }
            set
            {
                if ((this._Leg_item != value))
                {
                    this.SendPropertyChanging();
                    Leg_item previousValue = this._Leg_item;
                    // Detach from the old parent on both sides first, so the lane never sits in
                    // two parents' Lanes sets.
                    if ((previousValue != null))
                    {
                        this.Entity.Leg_item = null;
                        previousValue.Entity.Lanes.Remove(this.Entity);
                        this._Leg_item = null;
                        previousValue.Lanes.Remove(this);
                    }
                    this._Leg_item = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper of the same entity from the new parent's set
                        // (for instance one made by a lazy load), so the set holds one wrapper per
                        // entity before this one is added.
                        value.Lanes.RemoveWhere(o => o.Entity == Entity);
                        value.Lanes.Add(this);
                        // Skips the entity update when the entity already points at this parent,
                        // as when wrapping an entity loaded together with its leg item, so the
                        // entity is not added to its Lanes a second time.
                        if ((this.Entity.Leg_item != value.Entity))
                        {
                            this.Entity.Leg_item = value.Entity;
                            value.Entity.Lanes.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Leg_item");
                }
            }
        }
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Lane_approach> Lane_approaches
        {
            get
            {
                if ((this._Lane_approaches == null))
                {
                    this._Lane_approaches = new HashSet<Lane_approach>();
                    // The set is assigned before loading because the load reads it to find which
                    // entities are already wrapped.
                    this.LoadLane_approaches();
                }
                return this._Lane_approaches;
            }
        }
        private void LoadLane_approaches()
        {
            if ((this.Entity == null))
            {
                return;
            }
            // Snapshot of entities already wrapped; with it, a repeated load wraps only the new
            // entity children instead of duplicating existing ones.
            IList<AlroVex.SI.Entities.ProjectDB.Lane_approach> currentEntities = this._Lane_approaches.Select(o => o.Entity).ToList();
            // Iterates a copy so the loop is unaffected if assigning the parent changes the entity
            // collection.
            foreach (AlroVex.SI.Entities.ProjectDB.Lane_approach childEntity in this.Entity.Lane_approaches.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Lane_approach child = new Lane_approach(childEntity);
                child.Lane = this;
            }
        }
        /// <summary>
        /// Adding works only by setting the child's parent; nothing here puts obj into
        /// Lane_approaches directly.
        /// </summary>
        public void AddLane_approach(Lane_approach obj)
        {
            obj.Lane = this;
        }
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Lane_exit> Lane_exits
        {
            get
            {
                if ((this._Lane_exits == null))
                {
                    this._Lane_exits = new HashSet<Lane_exit>();
                    this.LoadLane_exits();
                }
                return this._Lane_exits;
            }
        }
        private void LoadLane_exits()
        {
            if ((this.Entity == null))
            {
                return;
            }
            IList<AlroVex.SI.Entities.ProjectDB.Lane_exit> currentEntities = this._Lane_exits.Select(o => o.Entity).ToList();
            foreach (AlroVex.SI.Entities.ProjectDB.Lane_exit childEntity in this.Entity.Lane_exits.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Lane_exit child = new Lane_exit(childEntity);
                child.Lane = this;
            }
        }
        public void AddLane_exit(Lane_exit obj)
        {
            obj.Lane = this;
        }
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Lane_movement> Lane_movements_as_SourceLane
        {
            get
            {
                if ((this._Lane_movements_as_SourceLane == null))
                {
                    this._Lane_movements_as_SourceLane = new HashSet<Lane_movement>();
                    this.LoadLane_movements_as_SourceLane();
                }
                return this._Lane_movements_as_SourceLane;
            }
        }
        private void LoadLane_movements_as_SourceLane()
        {
            // Returning early when there are no movements avoids scanning every leg of the site
            // below.
            if (((this.Entity == null) 
                        || !this.Entity.Lane_movements_as_SourceLane.Any()))
            {
                return;
            }
            // Stays null when the lane has no leg or the leg has no site; movements are then
            // wrapped with their destination left unset.
            IList<Lane> AllLanes = null;
            Leg childLeg = this.Leg;
            if (((childLeg != null) 
                        && (childLeg.Site != null)))
            {
                // Collects the exit lanes of every leg in the site, so a destination in any leg
                // can be matched, not just one in this lane's own leg.
                AllLanes = (from l in childLeg.Site.Legs
                        from lane in l.ExitLanes
                        select lane).ToList();
            }
            IList<AlroVex.SI.Entities.ProjectDB.Lane_movement> currentEntities = this._Lane_movements_as_SourceLane.Select(o => o.Entity).ToList();
            foreach (AlroVex.SI.Entities.ProjectDB.Lane_movement childEntity in this.Entity.Lane_movements_as_SourceLane.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Lane_movement child = new Lane_movement(childEntity);
                child.SourceLane = this;
                if (((childEntity.DestinationLane != null) 
                            && (AllLanes != null)))
                {
                    // Matches by entity reference; if no exit lane wraps that entity,
                    // FirstOrDefault gives null and the destination stays empty.
                    child.DestinationLane = AllLanes.FirstOrDefault(l => l.Entity == childEntity.DestinationLane);
                }
            }
        }
        public void AddLane_movement(Lane_movement obj)
        {
            obj.SourceLane = this;
        }
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Lane_segment> Lane_segments
        {
            get
            {
                if ((this._Lane_segments == null))
                {
                    this._Lane_segments = new HashSet<Lane_segment>();
                    this.LoadLane_segments();
                }
                return this._Lane_segments;
            }
        }
        private void LoadLane_segments()
        {
            if ((this.Entity == null))
            {
                return;
            }
            IList<AlroVex.SI.Entities.ProjectDB.Lane_segment> currentEntities = this._Lane_segments.Select(o => o.Entity).ToList();
            foreach (AlroVex.SI.Entities.ProjectDB.Lane_segment childEntity in this.Entity.Lane_segments.Where(e => !currentEntities.Contains(e)).ToList())
            {
                Lane_segment child = new Lane_segment(childEntity);
                child.Lane = this;
            }
        }
        public void AddLane_segment(Lane_segment obj)
        {
            obj.Lane = this;
        }
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane entity = null)
        {
            // Coalescing means a parameterless call always installs a new, empty entity.
            this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Lane());
        }
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
        public bool IsApproachLane
        {
            get
            {
                // Reading this forces Lane_approaches to load if it has not been loaded yet.
                return this.Lane_approaches.Any();
            }
        }
        public Lane_approach LaneApproach
        {
            get
            {
                // HashSet has no defined order, so with several approaches the one returned is not
                // predictable; with none it returns null.
                return this.Lane_approaches.FirstOrDefault();
            }
        }
        public Lane_exit LaneExit
        {
            get
            {
                // Same as LaneApproach: null with no exits, and an unspecified pick when there are
                // several.
                return this.Lane_exits.FirstOrDefault();
            }
        }
        /// <summary>
        /// Derived through the leg item and never stored; null when the lane is not attached to a
        /// leg item.
        /// </summary>
        public Leg Leg
        {
            get
            {
                Leg calculatedLeg;
                if ((this.Leg_item == null))
                {
                    calculatedLeg = null;
                }
                else
                {
                    calculatedLeg = this.Leg_item.Leg;
                }
                return calculatedLeg;
            }
        }
    }
}
