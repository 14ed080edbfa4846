/*
 * Wraps a ProjectDB Leg entity in a serializable object that raises change notifications. Each
 * scalar property reads and writes straight through to Entity, raising PropertyChanging before and
 * PropertyChanged after a real change. The Site setter keeps both the wrapper graph and the entity
 * graph in step. The Leg_items and Leg_roundabouts sets are built on first access by wrapping the
 * entity's children. Derived properties filter and sort those items and look up this leg's
 * pedestrian movements in the Site's Movement_peds by matching Origin to Orientation.
 * PedMainCrossingType reads and switches crossings by toggling their Exists flags.
 */
using AlroVex.SI.Entities.ProjectDB;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP.DataV9
{
       
    /// <summary>
    /// IsReference = true makes DataContractSerializer keep object identity, so a Leg reached both
    /// from its Site and from its children is written once and referenced after that.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Leg : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// Shared by every instance and every property, so PropertyChanging subscribers always
        /// receive an empty property name and cannot tell which member is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for every scalar property; it must be non-null before any property is read
        /// or set, which Initialize guarantees.
        /// </summary>
        internal Entities.ProjectDB.Leg Entity { get; set; }


        #region INotifyPropertyChanging Members

        /// <summary>
        /// Holds the combined delegate list for PropertyChanging; the custom accessors below update
        /// it without a lock.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEventHandler;

        /// <summary>
        /// The event raised when a property value is about to be changed
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscribe: the current list is read, combined with the new handler, and
            // written back with CompareExchange only if the field still holds what was read;
            // otherwise the loop retries with the newer list, so concurrent subscribers are not
            // lost.
            add
            {
                PropertyChangingEventHandler handler2;
                PropertyChangingEventHandler handler = this.PropertyChangingEventHandler;
                do
                {
                    handler2 = handler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
            // Same compare-and-swap retry as add, but using Delegate.Remove; removing a handler
            // that is not subscribed leaves the list unchanged.
            remove
            {
                PropertyChangingEventHandler handler2;
                PropertyChangingEventHandler handler = this.PropertyChangingEventHandler;
                do
                {
                    handler2 = handler;
                    PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangingEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
        }
        /// <summary>
        /// Sends a property change event
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // When nobody has subscribed the field is null, so the raise is skipped.
            if ((this.PropertyChangingEventHandler != null))
            {
                this.PropertyChangingEventHandler(this, emptyChangingEventArgs);
            }
        }

        #endregion

        #region INonitifyPropertyChanged

        /// <summary>
        /// Holds the combined delegate list for PropertyChanged, maintained by the same
        /// compare-and-swap accessors as PropertyChanging.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEventHandler;

        /// <summary>
        /// The event raised when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Retries until the combined list is swapped in against an unchanged field, exactly as
            // in the PropertyChanging accessors.
            add
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler handler = this.PropertyChangedEventHandler;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler handler = this.PropertyChangedEventHandler;
                do
                {
                    handler2 = handler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEventHandler, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Sends a property changed event
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed</param>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            // A new PropertyChangedEventArgs is built on each raise so subscribers get the actual
            // property name, unlike the shared empty args used for PropertyChanging.
            if ((this.PropertyChangedEventHandler != null))
            {
                this.PropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        


        // Default constructor, required by DataContractSerializer
        public Leg() 
        {
            // Creates a fresh empty entity, so a default-constructed Leg has valid storage for all
            // its properties at once.
            Initialize();
        }

        // Wrap around entity, if entity is not null.
        public Leg(Entities.ProjectDB.Leg entity)
        {
            Initialize(entity);
        }
        
        #region Property [Leg_id]*/
            
        /// <summary>
        /// Marks Leg_id as the key member; like the other scalars it lives only in Entity, so
        /// changing it changes the entity's id directly.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [DataMember()]
        public int Leg_id
        {
            get { return Entity.Leg_id; }
            set 
            {
                // Setting the current value again is a no-op and raises no events; this equality
                // guard repeats in every scalar setter below.
                if (Entity.Leg_id != value)
                {
                    SendPropertyChanging();
                    Entity.Leg_id = value;
                    SendPropertyChanged("Leg_id");
                }
            }
        }
        
        #endregion
        
        #region Property [Site_id]*/
            
        [DataMember()]
        public int Site_id
        {
            get { return Entity.Site_id; }
            set 
            {
                if (Entity.Site_id != value)
                {
                    SendPropertyChanging();
                    Entity.Site_id = value;
                    SendPropertyChanged("Site_id");
                }
            }
        }
        
        #endregion
        
        #region Property [Orientation]*/
            
        [DataMember()]
        public int Orientation
        {
            get { return Entity.Orientation; }
            set 
            {
                if (Entity.Orientation != value)
                {
                    SendPropertyChanging();
                    Entity.Orientation = value;
                    SendPropertyChanged("Orientation");
                }
            }
        }
        
        #endregion
        
        #region Property [Name]*/
            
        [DataMember()]
        public global::System.String Name
        {
            get { return Entity.Name; }
            set 
            {
                // String != compares by content, so assigning an equal string from another
                // instance raises nothing; null and empty count as different.
                if (Entity.Name != value)
                {
                    SendPropertyChanging();
                    Entity.Name = value;
                    SendPropertyChanged("Name");
                }
            }
        }
        
        #endregion
        
        #region Property [Approach_distance]*/
            
        [DataMember()]
        public float Approach_distance
        {
            get { return Entity.Approach_distance; }
            set 
            {
                // Floats are compared exactly; NaN is never equal to itself, so assigning NaN
                // raises both events every time.
                if (Entity.Approach_distance != value)
                {
                    SendPropertyChanging();
                    Entity.Approach_distance = value;
                    SendPropertyChanged("Approach_distance");
                }
            }
        }
        
        #endregion
        
        #region Property [Exit_distance_user]*/
            
        [DataMember()]
        public bool Exit_distance_user
        {
            get { return Entity.Exit_distance_user; }
            set 
            {
                if (Entity.Exit_distance_user != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_distance_user = value;
                    SendPropertyChanged("Exit_distance_user");
                }
            }
        }
        
        #endregion
        
        #region Property [Exit_distance]*/
            
        [DataMember()]
        public float Exit_distance
        {
            get { return Entity.Exit_distance; }
            set 
            {
                if (Entity.Exit_distance != value)
                {
                    SendPropertyChanging();
                    Entity.Exit_distance = value;
                    SendPropertyChanged("Exit_distance");
                }
            }
        }
        
        #endregion
        
        #region Property [Extra_bunching_user]*/
            
        [DataMember()]
        public bool Extra_bunching_user
        {
            get { return Entity.Extra_bunching_user; }
            set 
            {
                if (Entity.Extra_bunching_user != value)
                {
                    SendPropertyChanging();
                    Entity.Extra_bunching_user = value;
                    SendPropertyChanged("Extra_bunching_user");
                }
            }
        }
        
        #endregion
        
        #region Property [Extra_bunching]*/
            
        [DataMember()]
        public float Extra_bunching
        {
            get { return Entity.Extra_bunching; }
            set 
            {
                if (Entity.Extra_bunching != value)
                {
                    SendPropertyChanging();
                    Entity.Extra_bunching = value;
                    SendPropertyChanged("Extra_bunching");
                }
            }
        }
        
        #endregion
        
        #region Property [Area_type_factor]*/
            
        [DataMember()]
        public float Area_type_factor
        {
            get { return Entity.Area_type_factor; }
            set 
            {
                if (Entity.Area_type_factor != value)
                {
                    SendPropertyChanging();
                    Entity.Area_type_factor = value;
                    SendPropertyChanged("Area_type_factor");
                }
            }
        }
        
        #endregion
        
        #region Property [Approach_control]*/
            
        [DataMember()]
        public int Approach_control
        {
            get { return Entity.Approach_control; }
            set 
            {
                if (Entity.Approach_control != value)
                {
                    SendPropertyChanging();
                    Entity.Approach_control = value;
                    SendPropertyChanged("Approach_control");
                }
            }
        }
        
        #endregion
        
        #region Property [Driver_population_adjustment]*/
            
        [DataMember()]
        public float Driver_population_adjustment
        {
            get { return Entity.Driver_population_adjustment; }
            set 
            {
                if (Entity.Driver_population_adjustment != value)
                {
                    SendPropertyChanging();
                    Entity.Driver_population_adjustment = value;
                    SendPropertyChanged("Driver_population_adjustment");
                }
            }
        }
        
        #endregion
        
        #region Property [Is_departure_headway_awsc_applied]*/
            
        [DataMember()]
        public bool Is_departure_headway_awsc_applied
        {
            get { return Entity.Is_departure_headway_awsc_applied; }
            set 
            {
                if (Entity.Is_departure_headway_awsc_applied != value)
                {
                    SendPropertyChanging();
                    Entity.Is_departure_headway_awsc_applied = value;
                    SendPropertyChanged("Is_departure_headway_awsc_applied");
                }
            }
        }
        
        #endregion
        
        #region Property [Is_uturn_before_intersection]*/
            
        [DataMember()]
        public bool Is_uturn_before_intersection
        {
            get { return Entity.Is_uturn_before_intersection; }
            set 
            {
                if (Entity.Is_uturn_before_intersection != value)
                {
                    SendPropertyChanging();
                    Entity.Is_uturn_before_intersection = value;
                    SendPropertyChanged("Is_uturn_before_intersection");
                }
            }
        }
        
        #endregion
        
        #region Property [Is_uturn_before_intersection_excluded_from_signal_analysis]*/
            
        [DataMember()]
        public bool Is_uturn_before_intersection_excluded_from_signal_analysis
        {
            get { return Entity.Is_uturn_before_intersection_excluded_from_signal_analysis; }
            set 
            {
                if (Entity.Is_uturn_before_intersection_excluded_from_signal_analysis != value)
                {
                    SendPropertyChanging();
                    Entity.Is_uturn_before_intersection_excluded_from_signal_analysis = value;
                    SendPropertyChanged("Is_uturn_before_intersection_excluded_from_signal_analysis");
                }
            }
        }
        
        #endregion
        
        #region Property [Extra_bunching_nw_user]*/
            
        [DataMember()]
        public bool Extra_bunching_nw_user
        {
            get { return Entity.Extra_bunching_nw_user; }
            set 
            {
                if (Entity.Extra_bunching_nw_user != value)
                {
                    SendPropertyChanging();
                    Entity.Extra_bunching_nw_user = value;
                    SendPropertyChanged("Extra_bunching_nw_user");
                }
            }
        }
        
        #endregion
        
        #region Property [Extra_bunching_nw]*/
            
        [DataMember()]
        public float Extra_bunching_nw
        {
            get { return Entity.Extra_bunching_nw; }
            set 
            {
                if (Entity.Extra_bunching_nw != value)
                {
                    SendPropertyChanging();
                    Entity.Extra_bunching_nw = value;
                    SendPropertyChanged("Extra_bunching_nw");
                }
            }
        }
        
        #endregion
        
        #region Association [Site]*/
            
        /// <summary>
        /// Wrapper-level reference to the owning Site, kept alongside Entity.Site, which links the
        /// underlying entities.
        /// </summary>
        private Site _Site;
        
        public Site Site
        {
            get
            {
                return _Site;
            }
            set
            {
                // Compared by reference, since Site is a class type; reassigning the same Site
                // object does nothing.
                if (_Site != value)
                {
                    SendPropertyChanging();
                    Site tmp = _Site;
                    // Detaches from the old site on both levels first: the entity link and the old
                    // site entity's Legs, then the wrapper link and the old site's Legs.
                    if (tmp != null)
                    {
                        Entity.Site = null;
                        tmp.Entity.Legs.Remove(Entity);
                        // _Site is cleared before the wrapper is taken out of the old site's Legs,
                        // so by that point this Leg no longer points at the old site.
                        _Site = null;
                        tmp.Legs.Remove(this);
                    }

                    _Site = value;
                    if (value != null)
                    {
                        // Drops any other wrapper of the same entity from the new site's set
                        // before adding this one, so one entity is not represented twice there.
                        value.Legs.RemoveWhere(o => o.Entity == Entity);
                        value.Legs.Add(this);
                        // Skips relinking when the entity already points at the new site entity,
                        // for example when this Leg wraps an entity loaded with its site, so Legs
                        // does not get the entity added twice.
                        if (Entity.Site != value.Entity)
                        {
                            Entity.Site = value.Entity;
                            value.Entity.Legs.Add(Entity);
                        }
                    }
                    SendPropertyChanged("Site");
                }
            }
        }

        #endregion
        
        #region Collection [Leg_items]*/
            
        /// <summary>
        /// Null until Leg_items is first read; the null value marks the collection as not yet
        /// loaded.
        /// </summary>
        private HashSet<Leg_item> _Leg_items;
            
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Leg_item> Leg_items
        {
            get 
            {
                // The set is assigned before LoadLeg_items runs, so any access to Leg_items during
                // loading sees the new set instead of starting another load.
                if (this._Leg_items == null)
                {
                    this._Leg_items = new HashSet<Leg_item>();
                    LoadLeg_items();
                }

                return this._Leg_items; 
            }
        }

        /// Load collection Leg_items. 
        private void LoadLeg_items()
        {
            if (Entity != null)
            {
                // Entities already wrapped by items in the set are collected so that only
                // unwrapped entity children are wrapped below; on the first load the set is empty
                // and every child is taken.
                List<Entities.ProjectDB.Leg_item> currentEntities = this._Leg_items.Select(o => o.Entity).ToList();

                // ToList takes a snapshot of the pending entities, so the loop does not enumerate
                // Entity.Leg_items while the new wrappers are being linked to this leg.
                IEnumerable<Entities.ProjectDB.Leg_item> newEntities = Entity.Leg_items.Where(e => !currentEntities.Contains(e)).ToList();

                foreach (Entities.ProjectDB.Leg_item e in newEntities)
                {
                    // The new wrapper is not stored in _Leg_items here; assigning Leg = this is
                    // the only link this method makes.
                    Leg_item i = new Leg_item(e)
                                     {
                                         Leg = this
                                     };
                }
            }
        }

        // Performs post-add operations for collection Leg_items.
        
        public void AddLeg_item(Leg_item obj)
        {
            // Links the item only by setting its Leg; this method itself does not touch _Leg_items
            // or the entity collection.
            obj.Leg = this;
        }
            
        #endregion
        
        #region Collection [Leg_roundabouts]*/
            
        /// <summary>
        /// Null until Leg_roundabouts is first read; it is built the same way as Leg_items.
        /// </summary>
        private HashSet<Leg_roundabout> _Leg_roundabouts;
            
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Leg_roundabout> Leg_roundabouts
        {
            get 
            {
                // Assigned before loading so that reading the property again during
                // LoadLeg_roundabouts finds the set and does not load a second time.
                if (this._Leg_roundabouts == null)
                {
                    this._Leg_roundabouts = new HashSet<Leg_roundabout>();
                    LoadLeg_roundabouts();
                }

                return this._Leg_roundabouts; 
            }
        }

        /// Load collection Leg_roundabouts. 
        private void LoadLeg_roundabouts()
        {
            if (Entity != null)
            {
                // Collects the entities already wrapped in the set so that existing wrappers are
                // not duplicated.
                List<Entities.ProjectDB.Leg_roundabout> currentEntities = this._Leg_roundabouts.Select(o => o.Entity).ToList();

                // Snapshot of unwrapped roundabout entities, taken before any wrapper is created
                // or linked.
                IEnumerable<Entities.ProjectDB.Leg_roundabout> newEntities = Entity.Leg_roundabouts.Where(e => !currentEntities.Contains(e)).ToList();

                foreach (Entities.ProjectDB.Leg_roundabout e in newEntities)
                {
                    // As with items, the wrapper is only given Leg = this and is not added to the
                    // set by this method.
                    Leg_roundabout i = new Leg_roundabout(e)
                                           {
                                               Leg = this
                                           };
                }
            }
        }

        // Performs post-add operations for collection Leg_roundabouts.
        
        public void AddLeg_roundabout(Leg_roundabout obj)
        {
            // Sets only the back-reference to this leg.
            obj.Leg = this;
        }
            
        #endregion
        

        /// <summary>
        /// Both constructors and OnDeserializing route through here so Entity is never null; a null
        /// argument falls back to a new empty entity.
        /// </summary>
        private void Initialize(Entities.ProjectDB.Leg entity = null)
        {
            Entity = entity ?? new Entities.ProjectDB.Leg();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this callback Entity would
        /// be null when the DataMember setters write deserialized values into it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context) {
            Initialize();
        }

        /// <summary>
        /// Takes whichever roundabout the set enumerates first; HashSet order is unspecified, so
        /// with more than one the result is not defined, and with none it is null.
        /// </summary>
        public Leg_roundabout LegRoundabout
        {
            get
            {
                return Leg_roundabouts.FirstOrDefault();
            }
        }

        /// <summary>
        /// Deferred LINQ query: it reads Leg_items again on every enumeration, so later changes to
        /// the set show up in the result.
        /// </summary>
        public IEnumerable<Leg_item> SortedLegItems
        {
            get
            {
                return Leg_items.OrderBy(item => item.Position);
            }
        }

        public IEnumerable<Leg_item> SortedDescendLegItems
        {
            get
            {
                return Leg_items.OrderByDescending(item => item.Position);
            }
        }

        /// <summary>
        /// Keeps only the items that carry an Island, in set order; SortedIslands then orders them
        /// by Island_no.
        /// </summary>
        public IEnumerable<Island> Islands
        {
            get
            {
                return Leg_items.Where(item => item.Island != null).Select(item => item.Island);
            }
        }

        public IEnumerable<Island> SortedIslands
        {
            get
            {
                return Islands.OrderBy(island => island.Island_no);
            }
        }

        public IEnumerable<Lane> Lanes
        {
            get
            {
                return Leg_items.Where(item => item.Lane != null).Select(item => item.Lane);
            }
        }

        public IEnumerable<Lane> SortedLanes
        {
            get
            {
                return Lanes.OrderBy(lane=>lane.Laneno);
            }
        }

        /// <summary>
        /// Filters by item Type and then reads ApproachLane, not Lane, so it may differ from Lanes;
        /// ExitLanes below does the same with ExitLane.
        /// </summary>
        public IEnumerable<Lane> ApproachLanes
        {
            get
            {
                return Leg_items.Where(item => item.Type == enumSILegItemTypes.ApproachLane).Select(item => item.ApproachLane);
            }
        }


        public IEnumerable<Lane> ExitLanes
        {
            get
            {
                return Leg_items.Where(item => item.Type == enumSILegItemTypes.ExitLane).Select(item => item.ExitLane);
            }
        }

        public IEnumerable<Lane> SortedApproachLanes
        {
            get
            {
                return ApproachLanes.OrderBy(lane => lane.Laneno);
            }
        }

        public IEnumerable<Lane> SortedDescendApproachLanes
        {
            get
            {
                return ApproachLanes.OrderByDescending(lane => lane.Laneno);
            }
        }

        public IEnumerable<Lane> SortedExitLanes
        {
            get
            {
                return ExitLanes.OrderBy(lane => lane.Laneno);
            }
        }

        public IEnumerable<Lane> SortedDescendExitLanes
        {
            get
            {
                return ExitLanes.OrderByDescending(lane => lane.Laneno);
            }
        }

        /// <summary>
        /// True as soon as one item has the ApproachLane type; an empty Leg_items gives false, and
        /// HasExitLane works the same way for exit lanes.
        /// </summary>
        public bool HasApproachLane
        {
            get
            {
                return Leg_items.Any(i => i.Type == enumSILegItemTypes.ApproachLane);
            }
        }

        public bool HasExitLane
        {
            get
            {
                return Leg_items.Any(i => i.Type == enumSILegItemTypes.ExitLane);
            }
        }

        /// <summary>
        /// Returns the site's full-crossing pedestrian movement whose Origin equals this leg's
        /// Orientation, or null when there is no site or no match.
        /// </summary>
        public Movement_ped MovementPedFullCrossing
        {
            get
            {
                Movement_ped ret;
                if (Site != null)
                {
                    // Origin is compared with Orientation, so this leg's pedestrian movements are
                    // found by orientation number rather than by object reference.
                    ret = Site.Movement_peds.FirstOrDefault(m =>
                        m.Origin == Orientation && m.Type == (int)SI2PedMovementTypes.FullCrossing);
                }
                else
                {
                    ret = null;
                }
                

                return ret;
            }
        }

        /// <summary>
        /// The first stage of a refuge-island crossing, which is the one with Stage_no 0; null when
        /// there is no site or no such movement.
        /// </summary>
        public Movement_ped MovementPedStage1
        {
            get
            {
                Movement_ped ret = null;

                if (Site != null)
                {
                    ret =
                        Site.Movement_peds.FirstOrDefault(
                            m => m.Origin == Orientation && m.Type == (int)SI2PedMovementTypes.CrossingWithRefugeIsland && m.Stage_no == 0
                            );

                }

                return ret;
            }
        }

        /// <summary>
        /// The second stage of a refuge-island crossing, identified by Stage_no 1.
        /// </summary>
        public Movement_ped MovementPedStage2
        {
            get
            {
                Movement_ped ret = null;

                if (Site != null)
                {
                    ret =
                        Site.Movement_peds.FirstOrDefault(
                            m => m.Origin == Orientation && m.Type == (int)SI2PedMovementTypes.CrossingWithRefugeIsland && m.Stage_no == 1
                        );
                }

                return ret;
            }
        }

        /// <summary>
        /// The slip-lane pedestrian movement with this leg's Orientation as Origin, or null.
        /// </summary>
        public Movement_ped MovementPedSlipLane
        {
            get
            {
                Movement_ped ret;
                if (Site != null)
                {
                    ret =
                        Site.Movement_peds.FirstOrDefault(
                            m => m.Origin == Orientation && m.Type == (int)SI2PedMovementTypes.Slip
                            );
                }
                else
                {
                    ret = null;
                }
                return ret;
            }
        }

        /// <summary>
        /// Staging counts as possible on a freeway-aligned leg even when no separator island
        /// exists.
        /// </summary>
        public bool IsPedStagingPossible
        {
            get
            {
                return IsFreewayAlignedLeg || PedStageSeparatorIsland != null;
            }
        }

        /// <summary>
        /// Returns the first island flagged Is_pedstage_separator in set enumeration order, or null
        /// when none is flagged.
        /// </summary>
        public Island PedStageSeparatorIsland
        {
            get
            {
                foreach (var li in Leg_items)
                {
                    var island = li.Island;
                    if (island != null && island.Is_pedstage_separator)
                    {
                        return island;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Without a site this is false, and CheckFreewayAligned is never called.
        /// </summary>
        public bool IsFreewayAlignedLeg
        {
            get
            {
                return Site != null && Site.CheckFreewayAligned(Orientation);
            }
        }

        /// <summary>
        /// Starts at -1 and switches to 0 only on a match, so the result is true exactly when the
        /// condition below holds.
        /// </summary>
        public bool HasNonSlipContinuous
        {
            get
            {
                int ret = -1;

                var appLanes = ApproachLanes.Where(l => !l.LaneApproach.IsExclusiveSlipLane);
                
                // Looks only at approach lanes that are not exclusive slip lanes; for example, one
                // such lane with the painted-island give-way control code makes this true.
                if (appLanes.Any(l => l.Control_type == (int)SIConstants.SI_TRAFFIC_CONTROL_TYPE_CODES.SI_TRAFFIC_CONTROL_GIVEWAY_YIELD_PAINTED_ISLAND_CODE))
                {
                    ret = 0;
                }

                return ret == 0;
            }
        }

        /// <summary>
        /// Priority codes:
        /// 1:  Full Crossing
        /// 2:  Staged Crossing
        /// 0:  No Crossing
        /// </summary>
        public int PedMainCrossingType
        {
            get
            {
                // Roundabout legs have no full crossing here: stage 1 counts only if the leg has
                // an approach lane and stage 2 only if it has an exit lane; otherwise the result
                // is 0.
                if (Site != null && Site.IsRoundabout)
                {
                    if (HasApproachLane &&
                        MovementPedStage1 != null && MovementPedStage1.Exists)
                    {
                        return 2;
                    }

                    if (HasExitLane &&
                        MovementPedStage2 != null && MovementPedStage2.Exists)
                    {
                        return 2;
                    }

                    return 0;
                }

                // Outside roundabouts an existing full crossing wins, giving 1 even when stage
                // movements also exist.
                if (MovementPedFullCrossing != null && MovementPedFullCrossing.Exists)
                {
                    return 1;
                }

                // Stage movements count only when staging is possible; for example, a leg with no
                // separator island that is not freeway-aligned returns 0 even if MovementPedStage1
                // exists.
                if (IsPedStagingPossible)
                {
                    if (MovementPedStage1 != null && MovementPedStage1.Exists)
                    {
                        return 2;
                    }

                    if (MovementPedStage2 != null && MovementPedStage2.Exists)
                    {
                        return 2;
                    }
                }

                return 0;
            }
            set
            {
                // Comparing with the current derived value first means setting the type it already
                // has changes no movements and raises no event.
                if (PedMainCrossingType != value)
                {
                    var ped1 = MovementPedFullCrossing;
                    var ped2 = MovementPedStage1;
                    var ped3 = MovementPedStage2;

                    // The int is cast to the enum without a range check; a value matching no case
                    // below leaves every Exists flag unchanged but still raises PropertyChanged.
                    var type = (enumSIPedMovMainCrossingTypes)value;

                    // Each case sets the Exists flags of the movements that were found; a movement
                    // missing from the site is skipped.
                    switch (type)
                    {
                        case enumSIPedMovMainCrossingTypes.None:
                            {
                                if (ped1 != null)
                                {
                                    ped1.Exists = false;
                                }

                                if (ped2 != null)
                                {
                                    ped2.Exists = false;
                                }

                                if (ped3 != null)
                                {
                                    ped3.Exists = false;
                                }
                            }
                            break;
                        case enumSIPedMovMainCrossingTypes.FullCrossing:
                            {
                                if (ped1 != null)
                                {
                                    ped1.Exists = true;
                                } 
                                
                                if (ped2 != null)
                                {
                                    ped2.Exists = false;
                                }
                                
                                if (ped3 != null)
                                {
                                    ped3.Exists = false;
                                }
                            }
                            break;
                        // Both stages are turned on and the full crossing off, after which stage 1
                        // may be turned off again.
                        case enumSIPedMovMainCrossingTypes.Staged:
                            {
                                if (ped1 != null)
                                {
                                    ped1.Exists = false;
                                }

                                if (ped2 != null)
                                {
                                    ped2.Exists = true;
                                }

                                if (ped3 != null)
                                {
                                    ped3.Exists = true;
                                }

                                // When a non-slip approach lane has the painted-island give-way
                                // control, only stage 2 stays active; for example, Staged on such
                                // a leg leaves ped2 off and ped3 on.
                                if (HasNonSlipContinuous && ped2 != null)
                                {
                                    ped2.Exists = false;
                                }
                            }
                            break;
                    }

                    // Only the derived property name is raised; the movements' own notifications
                    // depend on their Exists setters.
                    SendPropertyChanged("PedMainCrossingType");
                }
            }
        }

        /// <summary>
        /// Needs both a separator island and a site; without either the answer is false.
        /// </summary>
        public bool HasApproachLaneOnStage2Crossing
        {
            get
            {
                var island = PedStageSeparatorIsland;
                if (island == null || Site == null)
                {
                    return false;
                }

                // The side of the island that holds stage 2 depends on traffic side; for example,
                // with right-hand traffic and the island's item at position 3, an approach lane at
                // position 1 makes this true, while with left-hand traffic it would need a
                // position above 3.
                if (Site.Driveonleft)
                {
                    return Leg_items.Any(i => i.Position > island.Leg_item.Position && i.Type == enumSILegItemTypes.ApproachLane);
                }
                else
                {
                    return Leg_items.Any(i => i.Position < island.Leg_item.Position && i.Type == enumSILegItemTypes.ApproachLane);
                }
            }
        }
    }
    
}
