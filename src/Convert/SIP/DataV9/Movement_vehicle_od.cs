/*
 * Wraps a ProjectDB Movement_vehicle_od entity in a serializable object that reports its own
 * changes, standing for one vehicle origin–destination movement at a site. Each scalar property
 * reads and writes straight through to the wrapped entity, and raises PropertyChanging and
 * PropertyChanged only when the new value differs. The Site property and the three child sets link
 * the wrapper graph and the entity graph on both sides. Each child set is built from the entity's
 * own collection the first time it is read. Derived properties find the origin and destination
 * legs on the Site by orientation, then combine their lane flags, the site's SPUI freeway rule and
 * Exists into validity checks.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.Serialization;
	using System.Diagnostics;
	using System.Threading;

	/// <summary>
	/// IsReference = true makes the data contract serializer keep object identity. A Site or child
	/// that is reached along several paths, or through the back-references these objects hold, is
	/// written once and then referenced, not copied.
	/// </summary>
	[DataContract(IsReference = true)]
  public class Movement_vehicle_od : INotifyPropertyChanging, INotifyPropertyChanged {
    /// <summary>
    /// One shared instance is passed on every PropertyChanging raise, whichever property is
    /// changing. SendPropertyChanged, by contrast, builds new args that carry the property name.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
    /// <summary>
    /// Holds every scalar value; the properties below own no storage of their own. The constructors
    /// and the deserialization hook set it before any property can be read.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od _entity;
    
    /// <summary>
    /// Wrapper-side end of the Site link. Its setter keeps this field and Entity.Site in step.
    /// </summary>
    private Site _Site;
    /// <summary>
    /// Each of these child sets stays null until its property is first read. The getter then
    /// creates the set and fills it from the entity's matching collection.
    /// </summary>
    private HashSet<Movement_vehicle_od_mc> _Movement_vehicle_od_mcs;
    private HashSet<Opposingmovement_ped> _Opposingmovement_peds;
    private HashSet<Opposingmovement_vehicle> _Opposingmovement_vehicles;

    /// <summary>
    /// Backing delegates for the custom event accessors. They are read and replaced atomically so
    /// that subscribing from several threads loses no handler.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler _propertyChanging;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler _propertyChanged;
    
    /// <summary>
    /// Builds a wrapper around a new, empty entity.
    /// </summary>
    public Movement_vehicle_od() {
      Initialize();
    }
    /// <summary>
    /// Wraps an existing entity. Passing null behaves like the parameterless constructor, because
    /// Initialize falls back to a new entity.
    /// </summary>
    public Movement_vehicle_od(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od entity) {
      Initialize(entity);
    }
    /// <summary>
    /// The setter swaps the backing entity without raising change events and without touching Site
    /// or the child sets already built.
    /// </summary>
    internal AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od Entity {
      get {
        return _entity;
      }
      set {
        _entity = value;
      }
    }
    /// <summary>
    /// Lock-free subscribe. It reads the current delegate, combines it with the new one, and
    /// publishes the result only if no other thread replaced the field in between. Otherwise it
    /// retries with the fresh value.
    /// </summary>
    public event PropertyChangingEventHandler PropertyChanging {
      add {
        PropertyChangingEventHandler handler;
        var resolved = false;
        while (!resolved) {
          handler = _propertyChanging;
          var newHandler = (PropertyChangingEventHandler)Delegate.Combine(handler, value);
          if (ReferenceEquals(Interlocked.CompareExchange(ref _propertyChanging, newHandler, handler), handler)) {
            resolved = true;
          }
        }
      }
      // Uses the same compare-and-swap retry as add. Removing a handler that was never added
      // leaves the delegate as it was.
      remove {
        PropertyChangingEventHandler handler;
        var resolved = false;
        while (!resolved) {
          handler = _propertyChanging;
          var newHandler = (PropertyChangingEventHandler)Delegate.Remove(handler, value);
          if (ReferenceEquals(Interlocked.CompareExchange(ref _propertyChanging, newHandler, handler), handler)) {
            resolved = true;
          }
        }
      }
    }
    /// <summary>
    /// Works the same way as the PropertyChanging accessors, with break in place of a flag to leave
    /// the retry loop.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
      add {
        PropertyChangedEventHandler handler;
        while (true) {
          handler = _propertyChanged;
          var newHandler = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
          if (ReferenceEquals(Interlocked.CompareExchange(ref _propertyChanged, newHandler, handler), handler)) {
            break;
          }
        }
      }
      remove {
        PropertyChangedEventHandler handler;
        while (true) {
          handler = _propertyChanged;
          var newHandler = (PropertyChangedEventHandler)Delegate.Remove(handler, value);
          if (ReferenceEquals(Interlocked.CompareExchange(ref _propertyChanged, newHandler, handler), handler)) {
            break;
          }
        }
      }
    }
    /// <summary>
    /// Called by each setter before the entity is written, so handlers still see the old value.
    /// </summary>
    protected virtual void SendPropertyChanging() {
      if ((_propertyChanging != null)) {
        _propertyChanging(this, emptyChangingEventArgs);
      }
    }
    /// <summary>
    /// Called after the entity is written, with the property's name as a string literal.
    /// </summary>
    protected virtual void SendPropertyChanged(String propertyName) {
      if ((_propertyChanged != null)) {
        _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
    
    
    /// <summary>
    /// Key of the movement. Setters of this shape compare against the entity first, so writing an
    /// equal value raises no events.
    /// </summary>
    [DataMember]
    [global::System.ComponentModel.DataAnnotations.Key]
    public int Movement_vehicle_od_id {
      get {
        return Entity.Movement_vehicle_od_id;
      }
      set {
        if ((Entity.Movement_vehicle_od_id != value)) {
          SendPropertyChanging();
          Entity.Movement_vehicle_od_id = value;
          SendPropertyChanged("Movement_vehicle_od_id");
        }
      }
    }
    
    [DataMember]
    public int Site_id {
      get {
        return Entity.Site_id;
      }
      set {
        if ((Entity.Site_id != value)) {
          SendPropertyChanging();
          Entity.Site_id = value;
          SendPropertyChanged("Site_id");
        }
      }
    }
    
    [DataMember]
    public int Origin {
      get {
        return Entity.Origin;
      }
      set {
        if ((Entity.Origin != value)) {
          SendPropertyChanging();
          Entity.Origin = value;
          SendPropertyChanged("Origin");
        }
      }
    }
    
    [DataMember]
    public int Destination {
      get {
        return Entity.Destination;
      }
      set {
        if ((Entity.Destination != value)) {
          SendPropertyChanging();
          Entity.Destination = value;
          SendPropertyChanged("Destination");
        }
      }
    }
    
    [DataMember]
    public bool Exists {
      get {
        return Entity.Exists;
      }
      set {
        if ((Entity.Exists != value)) {
          SendPropertyChanging();
          Entity.Exists = value;
          SendPropertyChanged("Exists");
        }
      }
    }
    
    [DataMember]
    public int Turndesignation {
      get {
        return Entity.Turndesignation;
      }
      set {
        if ((Entity.Turndesignation != value)) {
          SendPropertyChanging();
          Entity.Turndesignation = value;
          SendPropertyChanged("Turndesignation");
        }
      }
    }
    
    /// <summary>
    /// Strings compare by value here, so assigning an equal string held in a different instance
    /// raises nothing.
    /// </summary>
    [DataMember]
    public string Display_od_id {
      get {
        return Entity.Display_od_id;
      }
      set {
        if ((Entity.Display_od_id != value)) {
          SendPropertyChanging();
          Entity.Display_od_id = value;
          SendPropertyChanged("Display_od_id");
        }
      }
    }
    
    [DataMember]
    public string Display_ltr_id {
      get {
        return Entity.Display_ltr_id;
      }
      set {
        if ((Entity.Display_ltr_id != value)) {
          SendPropertyChanging();
          Entity.Display_ltr_id = value;
          SendPropertyChanged("Display_ltr_id");
        }
      }
    }
    
    /// <summary>
    /// For floating-point properties like this one, NaN never equals itself, so assigning NaN
    /// raises both events on every write, even when the stored value is already NaN.
    /// </summary>
    [DataMember]
    public double Total_volume {
      get {
        return Entity.Total_volume;
      }
      set {
        if ((Entity.Total_volume != value)) {
          SendPropertyChanging();
          Entity.Total_volume = value;
          SendPropertyChanged("Total_volume");
        }
      }
    }
    
    [DataMember]
    public bool Is_TWSC_adj_applied {
      get {
        return Entity.Is_TWSC_adj_applied;
      }
      set {
        if ((Entity.Is_TWSC_adj_applied != value)) {
          SendPropertyChanging();
          Entity.Is_TWSC_adj_applied = value;
          SendPropertyChanged("Is_TWSC_adj_applied");
        }
      }
    }
    
    [DataMember]
    public bool Is_gap_acceptance_usergiven {
      get {
        return Entity.Is_gap_acceptance_usergiven;
      }
      set {
        if ((Entity.Is_gap_acceptance_usergiven != value)) {
          SendPropertyChanging();
          Entity.Is_gap_acceptance_usergiven = value;
          SendPropertyChanged("Is_gap_acceptance_usergiven");
        }
      }
    }
    
    [DataMember]
    public float Critical_gap {
      get {
        return Entity.Critical_gap;
      }
      set {
        if ((Entity.Critical_gap != value)) {
          SendPropertyChanging();
          Entity.Critical_gap = value;
          SendPropertyChanged("Critical_gap");
        }
      }
    }
    
    [DataMember]
    public float Followup_headway {
      get {
        return Entity.Followup_headway;
      }
      set {
        if ((Entity.Followup_headway != value)) {
          SendPropertyChanging();
          Entity.Followup_headway = value;
          SendPropertyChanged("Followup_headway");
        }
      }
    }
    
    [DataMember]
    public float End_departures {
      get {
        return Entity.End_departures;
      }
      set {
        if ((Entity.End_departures != value)) {
          SendPropertyChanging();
          Entity.End_departures = value;
          SendPropertyChanged("End_departures");
        }
      }
    }
    
    [DataMember]
    public float Minimum_departures {
      get {
        return Entity.Minimum_departures;
      }
      set {
        if ((Entity.Minimum_departures != value)) {
          SendPropertyChanging();
          Entity.Minimum_departures = value;
          SendPropertyChanged("Minimum_departures");
        }
      }
    }
    
    [DataMember]
    public float Exit_flow_effect {
      get {
        return Entity.Exit_flow_effect;
      }
      set {
        if ((Entity.Exit_flow_effect != value)) {
          SendPropertyChanging();
          Entity.Exit_flow_effect = value;
          SendPropertyChanged("Exit_flow_effect");
        }
      }
    }
    
    [DataMember]
    public float Percent_opposed_by_nearest {
      get {
        return Entity.Percent_opposed_by_nearest;
      }
      set {
        if ((Entity.Percent_opposed_by_nearest != value)) {
          SendPropertyChanging();
          Entity.Percent_opposed_by_nearest = value;
          SendPropertyChanged("Percent_opposed_by_nearest");
        }
      }
    }
    
    [DataMember]
    public int Opposing_ped_effect_option_signals {
      get {
        return Entity.Opposing_ped_effect_option_signals;
      }
      set {
        if ((Entity.Opposing_ped_effect_option_signals != value)) {
          SendPropertyChanging();
          Entity.Opposing_ped_effect_option_signals = value;
          SendPropertyChanged("Opposing_ped_effect_option_signals");
        }
      }
    }
    
    [DataMember]
    public int Opposing_ped_effect_start_loss {
      get {
        return Entity.Opposing_ped_effect_start_loss;
      }
      set {
        if ((Entity.Opposing_ped_effect_start_loss != value)) {
          SendPropertyChanging();
          Entity.Opposing_ped_effect_start_loss = value;
          SendPropertyChanged("Opposing_ped_effect_start_loss");
        }
      }
    }
    
    [DataMember]
    public int Opposing_ped_effect_option {
      get {
        return Entity.Opposing_ped_effect_option;
      }
      set {
        if ((Entity.Opposing_ped_effect_option != value)) {
          SendPropertyChanging();
          Entity.Opposing_ped_effect_option = value;
          SendPropertyChanged("Opposing_ped_effect_option");
        }
      }
    }
    
    [DataMember]
    public float Opposing_ped_effect_critical_gap {
      get {
        return Entity.Opposing_ped_effect_critical_gap;
      }
      set {
        if ((Entity.Opposing_ped_effect_critical_gap != value)) {
          SendPropertyChanging();
          Entity.Opposing_ped_effect_critical_gap = value;
          SendPropertyChanged("Opposing_ped_effect_critical_gap");
        }
      }
    }
    
    [DataMember]
    public float Opposing_ped_effect_followup_headway {
      get {
        return Entity.Opposing_ped_effect_followup_headway;
      }
      set {
        if ((Entity.Opposing_ped_effect_followup_headway != value)) {
          SendPropertyChanging();
          Entity.Opposing_ped_effect_followup_headway = value;
          SendPropertyChanged("Opposing_ped_effect_followup_headway");
        }
      }
    }
    
    [DataMember]
    public int Staged_crossing_type {
      get {
        return Entity.Staged_crossing_type;
      }
      set {
        if ((Entity.Staged_crossing_type != value)) {
          SendPropertyChanging();
          Entity.Staged_crossing_type = value;
          SendPropertyChanged("Staged_crossing_type");
        }
      }
    }
    
    [DataMember]
    public int Zebra_ped_gap_acceptance_option {
      get {
        return Entity.Zebra_ped_gap_acceptance_option;
      }
      set {
        if ((Entity.Zebra_ped_gap_acceptance_option != value)) {
          SendPropertyChanging();
          Entity.Zebra_ped_gap_acceptance_option = value;
          SendPropertyChanged("Zebra_ped_gap_acceptance_option");
        }
      }
    }
    
    [DataMember]
    public float Zebra_ped_critical_gap {
      get {
        return Entity.Zebra_ped_critical_gap;
      }
      set {
        if ((Entity.Zebra_ped_critical_gap != value)) {
          SendPropertyChanging();
          Entity.Zebra_ped_critical_gap = value;
          SendPropertyChanged("Zebra_ped_critical_gap");
        }
      }
    }
    
    [DataMember]
    public float Zebra_ped_followup_headway {
      get {
        return Entity.Zebra_ped_followup_headway;
      }
      set {
        if ((Entity.Zebra_ped_followup_headway != value)) {
          SendPropertyChanging();
          Entity.Zebra_ped_followup_headway = value;
          SendPropertyChanged("Zebra_ped_followup_headway");
        }
      }
    }
    
    [DataMember]
    public float Zebra_ped_minimum_departures {
      get {
        return Entity.Zebra_ped_minimum_departures;
      }
      set {
        if ((Entity.Zebra_ped_minimum_departures != value)) {
          SendPropertyChanging();
          Entity.Zebra_ped_minimum_departures = value;
          SendPropertyChanged("Zebra_ped_minimum_departures");
        }
      }
    }
    
    /// <summary>
    /// Setting this property moves the movement between sites on both the wrapper side and the
    /// entity side. Setting the same instance again does nothing.
    /// </summary>
    public Site Site {
      get {
        return _Site;
      }
      set {
        if ((_Site != value)) {
          SendPropertyChanging();
          // Detaches from the old site first: it clears the entity link, drops the entity from the
          // old site entity's collection, clears _Site, and only then removes this wrapper from
          // the old site's set.
          var previousValue = _Site;
          if ((previousValue != null)) {
            Entity.Site = null;
            previousValue.Entity.Movement_vehicle_ods.Remove(Entity);
            _Site = null;
            previousValue.Movement_vehicle_ods.Remove(this);
          }
          _Site = value;
          if ((value != null)) {
            // Drops any other wrapper for the same entity from the new site's set before adding
            // this one. The set then holds a single wrapper for this entity.
            value.Movement_vehicle_ods.RemoveWhere(o => o.Entity == Entity);
            value.Movement_vehicle_ods.Add(this);
            // The entity link is written only if it is not already in place, so the entity is not
            // added twice to the site entity's collection.
            if ((Entity.Site != value.Entity)) {
              Entity.Site = value.Entity;
              value.Entity.Movement_vehicle_ods.Add(Entity);
            }
          }
          SendPropertyChanged("Site");
        }
      }
    }
    
    /// <summary>
    /// The getter never returns null, so serialization reads through it and builds the set as well.
    /// </summary>
    [DataMember(EmitDefaultValue=false)]
    public HashSet<Movement_vehicle_od_mc> Movement_vehicle_od_mcs {
      get {
        if ((_Movement_vehicle_od_mcs == null)) {
          _Movement_vehicle_od_mcs = new HashSet<Movement_vehicle_od_mc>();
          // The field is assigned before loading, because the load reads the current contents of
          // the set.
          LoadMovement_vehicle_od_mcs();
        }
        return _Movement_vehicle_od_mcs;
      }
    }
    
    
    /// <summary>
    /// Creates a wrapper for each child entity. The new wrapper is not added here; it is attached
    /// only through its Movement_vehicle_od setter.
    /// </summary>
    private void LoadMovement_vehicle_od_mcs() {
      if (Entity.Movement_vehicle_od_mcs.Any()) {
        // With a Site, a child is wrapped only if its Movement_class entity matches one of the
        // site's Movement_class wrappers, and that wrapper is then set on it. Children whose class
        // matches none of them are skipped.
        if (this.Site != null) {
          var currentEntities = Site.Movement_classes.ToList();
          foreach (var childEntity in Entity.Movement_vehicle_od_mcs.ToList()) {
            if (currentEntities.Any((o) => (o.Entity == childEntity.Movement_class))) {
              var obj = new Movement_vehicle_od_mc(childEntity);
              obj.Movement_class = currentEntities.FirstOrDefault((o) => (o.Entity == childEntity.Movement_class));
              obj.Movement_vehicle_od = this;
            }
          }
        }
        else {
          // Without a Site, every child entity not already wrapped in the set is wrapped, and
          // Movement_class is left unset.
          var ct = _Movement_vehicle_od_mcs.Select((o) => o.Entity).ToList();
          var cw = Entity.Movement_vehicle_od_mcs.Where((e) => !ct.Contains(e)).ToList();
          foreach (var childEntity in cw) {
            var obj = new Movement_vehicle_od_mc(childEntity);
            obj.Movement_vehicle_od = this;
          }
        }
      }
    }
    
    /// <summary>
    /// Attaching happens only through the child's back-reference setter; this method adds nothing
    /// to the set itself.
    /// </summary>
    public void AddMovement_vehicle_od_mc(Movement_vehicle_od_mc obj) {
      obj.Movement_vehicle_od = this;
    }
    
    [DataMember(EmitDefaultValue=false)]
    public HashSet<Opposingmovement_ped> Opposingmovement_peds {
      get {
        if ((_Opposingmovement_peds == null)) {
          _Opposingmovement_peds = new HashSet<Opposingmovement_ped>();
          LoadOpposingmovement_peds();
        }
        return _Opposingmovement_peds;
      }
    }
    
    
    /// <summary>
    /// Wraps each pedestrian child entity not yet in the set. It does nothing if Entity is null or
    /// has no children.
    /// </summary>
    private void LoadOpposingmovement_peds() {
      if ((Entity != null)) {
        if (Entity.Opposingmovement_peds.Any()) {
          var ct = _Opposingmovement_peds.Select((o) => o.Entity).ToList();
          var cw = Entity.Opposingmovement_peds.Where((e) => !ct.Contains(e)).ToList();
          foreach (var childEntity in cw) {
            var obj = new Opposingmovement_ped(childEntity);
            obj.Movement_vehicle_od = this;
          }
        }
      }
    }
    
    public void AddOpposingmovement_ped(Opposingmovement_ped obj) {
      obj.Movement_vehicle_od = this;
    }
    
    [DataMember(EmitDefaultValue=false)]
    public HashSet<Opposingmovement_vehicle> Opposingmovement_vehicles {
      get {
        if ((_Opposingmovement_vehicles == null)) {
          _Opposingmovement_vehicles = new HashSet<Opposingmovement_vehicle>();
          LoadOpposingmovement_vehicles();
        }
        return _Opposingmovement_vehicles;
      }
    }
    
    
    /// <summary>
    /// Works like the pedestrian load, for the opposing vehicle children.
    /// </summary>
    private void LoadOpposingmovement_vehicles() {
      if ((Entity != null)) {
        if (Entity.Opposingmovement_vehicles.Any()) {
          var ct = _Opposingmovement_vehicles.Select((o) => o.Entity).ToList();
          var cw = Entity.Opposingmovement_vehicles.Where((e) => !ct.Contains(e)).ToList();
          foreach (var childEntity in cw) {
            var obj = new Opposingmovement_vehicle(childEntity);
            obj.Movement_vehicle_od = this;
          }
        }
      }
    }
    
    public void AddOpposingmovement_vehicle(Opposingmovement_vehicle obj) {
      obj.Movement_vehicle_od = this;
    }
    /// <summary>
    /// Leaves Entity non-null after every constructor and after deserialization.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od entity=null) {
      this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od());
    }
    /// <summary>
    /// The data contract serializer runs no constructor. This hook gives the object a fresh entity
    /// before the serialized members are written through the properties.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context) {
      Initialize();
    }

    /// <summary>
    /// Maps an origin and destination orientation to a turn index from 0 to 7. The C# remainder
    /// keeps the sign of (origin - destination), so a negative result is shifted up by 8. For
    /// example, origin 2 and destination 6 give -4, which becomes 4; origin 7 and destination 1
    /// give 6; equal orientations give 0.
    /// </summary>
    public static int CovertODToLocalTurn(int origin, int destination) {
      
      var diff = ((origin-destination) % 8);
      if (diff < 0)
      {
        diff += 8;
      }

      return diff;
    }
    
    /// <summary>
    /// Returns the first leg of the Site whose Orientation equals Origin. It is null when there is
    /// no Site or when no leg matches.
    /// </summary>
    public Leg OriginLeg
    {
        get { 
            if(this.Site != null)
            {
              return  this.Site.Legs.FirstOrDefault(i =>  i.Orientation == this.Origin);
              
            }

            return null;      
        }
    }
    
    /// <summary>
    /// Returns the first leg whose Orientation equals Destination, or null when there is no Site or
    /// no leg matches.
    /// </summary>
    public Leg DestinationLeg
    {
        get { 
            if(this.Site != null)
            {
              return  this.Site.Legs.FirstOrDefault(i =>  i.Orientation == this.Destination);
            }

            return null;
            
        }
    }
    
     // Return true is an Origin is valid
    public bool IsOriginLegPossible
    {
      get {
            // The local named Invalid holds the result, true only when an origin leg exists and
            // has an approach lane.
            bool Invalid = false;
            Leg leg = this.OriginLeg;
            if (leg != null)
            {
              Invalid = leg.HasApproachLane; 
            }

            return Invalid;
      }
    } 

    // Is the Destination valid
    public bool IsDestinationLegPossible
    {
      get {
            // True only when a destination leg exists and has an exit lane; a missing leg or Site
            // gives false.
            bool Invalid = false;
            Leg leg = this.DestinationLeg;
            if (leg != null)
            {
              Invalid = leg.HasExitLane;
            }


            return Invalid;
          
      }
    }

  //
  // Validation and helper methods
  //

  public bool IsPossible {
    // Returns false when there is no Site. For a SPUI site it also rejects a U-turn between the
    // freeway ends. Otherwise it needs both a valid origin leg and a valid destination leg.
    get {
      bool valid = false;

      if(this.Site == null)
      {
        return valid;
      }

      bool isSPUI = this.Site.IsSPUI;

      if (isSPUI)
      {
        int origin = this.Site.Freeway_orientation;
        // Opposite orientation on the 8-way scale. For example, a freeway orientation of 2 gives
        // 6, and 6 gives 2, so both 2→6 and 6→2 are rejected.
        int reverse = (origin + 4) % 8;

        // U-turn between the freeway ends (SPUI)
        bool isUTurn = (Origin == origin && Destination == reverse)
          || (Origin == reverse && Destination == origin);
        if (isUTurn) return valid;
      }

      return IsOriginLegPossible && IsDestinationLegPossible;
    }
  }

  /// <summary>
  /// True only when IsPossible and Exists are both true. Exists is read only after IsPossible
  /// holds.
  /// </summary>
  public bool IsPossibleAndExisting
  {
    get {
      bool isOD = false;
      if (IsPossible)
      {
        if(Exists)
        {
          isOD = true;
        }
        else
        { 
          isOD = false;
        }
      }
      else
      {
        isOD = false;
      }

      return isOD;
    }
  }

  /// <summary>
  /// Reading this triggers the lazy load of the child set. An existing child without a
  /// Movement_class, as left by the no-Site load path, is not counted.
  /// </summary>
  public bool HasMovMC {
    get {
      // An empty set gives false. A child counts only if it exists and its Movement_class is
      // included.
      bool b = Movement_vehicle_od_mcs.Any((m) => m.Exists && m.Movement_class != null && m.Movement_class.Is_included);
      return b;
    }
  }

  }
}
