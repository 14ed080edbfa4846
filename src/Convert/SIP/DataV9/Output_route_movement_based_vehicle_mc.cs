/*
 * Wraps a ProjectDB entity row as a data-contract view model that raises change notifications.
 * Every data property reads and writes straight through to the wrapped entity. A setter raises
 * PropertyChanging before the write and PropertyChanged after it, and only when the value actually
 * differs. Each constructor, and the deserialization hook, calls Initialize first, so the entity
 * exists before any property is touched. The parent navigation property keeps four links
 * consistent: the wrapper-level and entity-level references, and both parents' child collections.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
  using System;
  using System.ComponentModel.DataAnnotations;
  using System.ComponentModel;
  using System.Diagnostics;
  using System.Runtime.CompilerServices;
  using System.Runtime.Serialization;
  using AlroVex.SI.Entities.ProjectDB;

  /// <summary>DataContract and View Model representation of Output_route_movement_based_vehicle_mc</summary>
  [DataContract(IsReference=true)]
  public class Output_route_movement_based_vehicle_mc : INotifyPropertyChanging, INotifyPropertyChanged
  {
    #region EntityContracts

    /// <summary>
    /// Every data property getter and setter dereferences this, so it must be non-null before any
    /// property is used. Initialize guarantees that. Assigning it directly swaps the underlying
    /// data without raising PropertyChanging or PropertyChanged, so bound listeners see stale
    /// values until something else notifies them.
    /// </summary>
    internal AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc Entity { get => _entity; set => _entity = value; }

    #endregion

    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc _entity;
    /// <summary>
    /// Backing delegate for the custom PropertyChanging accessors below; it stays null until the
    /// first handler is added, which is why the raise methods test it first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PropertyChangingEventHandler _propertyChanging;
    /// <summary>
    /// Backing delegate for PropertyChanged; it becomes null again once every handler has been
    /// removed, because Delegate.Remove returns null for an empty list.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)] private PropertyChangedEventHandler _propertyChanged;

    /// <summary>
    /// One shared, static argument object serves every PropertyChanging raise in every instance, so
    /// handlers receive no property name and cannot tell which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

    /// <summary>Initializes a new instance of the Output_route_movement_based_vehicle_mc class</summary>
    public Output_route_movement_based_vehicle_mc()
      : base()
    {
      // No entity is given, so Initialize creates a fresh empty entity whose fields all start at
      // their type defaults (zero for the int and float columns).
      Initialize();
    }

    /// <summary>Initializes a new instance of the Output_route_movement_based_vehicle_mc class</summary>
    public Output_route_movement_based_vehicle_mc(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc entity)
      : base()
    {
      // Passing null here is not an error: Initialize falls back to a new entity, which makes this
      // behave like the parameterless constructor.
      Initialize(entity);
    }

    /// <summary>Raised before a property is changing</summary>
    public event PropertyChangingEventHandler PropertyChanging
    {
      // Synchronized locks the instance for the whole read-combine-write, so two threads
      // subscribing at once cannot overwrite each other's handler. Delegate.Combine returns a new
      // delegate rather than changing the old one.
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._propertyChanging = (PropertyChangingEventHandler)Delegate.Combine(this._propertyChanging, value); }

      // Remove is locked the same way as add; removing a handler that was never added leaves the
      // list unchanged.
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._propertyChanging = (PropertyChangingEventHandler)Delegate.Remove(this._propertyChanging, value); }
    }

    /// <summary>Raised when a property has changed</summary>
    public event PropertyChangedEventHandler PropertyChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add { this._propertyChanged = (PropertyChangedEventHandler)Delegate.Combine(this._propertyChanged, value); }

      [MethodImpl(MethodImplOptions.Synchronized)]
      remove { this._propertyChanged = (PropertyChangedEventHandler)Delegate.Remove(this._propertyChanged, value); }
    }

    /// <summary>Raises the PropertyChanging event</summary>
    protected virtual void SendPropertyChanging()
    {
      // With no subscribers the raise is skipped entirely, so a setter costs only the comparison
      // and the entity write.
      if ((this._propertyChanging != null))
      {
        this._propertyChanging(this, Output_route_movement_based_vehicle_mc.emptyChangingEventArgs);
      }
    }

    /// <summary>Raises the PropertyChanged event</summary>
    protected virtual void SendPropertyChanged(string propertyName)
    {
      if ((this._propertyChanged != null))
      {
        // Unlike the changing event, a new argument object carrying the property name is allocated
        // on each raise.
        this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }

    /// <summary>
    /// Wrapper-side parent reference, separate from the entity's own parent link; only the
    /// navigation setter below keeps the two in step. It carries no DataMember, so it is not
    /// serialized.
    /// </summary>
    private Output_route_movement_based_vehicle _Output_route_movement_based_vehicle;

    #region Properties
    /// <summary>Gets and sets the Output_route_movement_based_vehicle_mc_id property</summary>
    [DataMember]
    [Key]
    public int Output_route_movement_based_vehicle_mc_id
    {
      get => Entity.Output_route_movement_based_vehicle_mc_id;

      set
      {
        // Writing an identical value returns early, so no events fire and listeners are not told
        // about no-op changes.
        if (Entity.Output_route_movement_based_vehicle_mc_id == value)
        {
          return;
        }

        // Order matters: PropertyChanging fires while the old value is still readable through the
        // getter, and PropertyChanged fires after the entity already holds the new one.
        SendPropertyChanging();
        Entity.Output_route_movement_based_vehicle_mc_id = value;
        SendPropertyChanged("Output_route_movement_based_vehicle_mc_id");
      }
    }

    /// <summary>Gets and sets the Output_route_movement_based_vehicle_id property</summary>
    [DataMember]
    public int Output_route_movement_based_vehicle_id
    {
      get => Entity.Output_route_movement_based_vehicle_id;

      set
      {
        if (Entity.Output_route_movement_based_vehicle_id == value)
        {
          return;
        }

        SendPropertyChanging();
        Entity.Output_route_movement_based_vehicle_id = value;
        SendPropertyChanged("Output_route_movement_based_vehicle_id");
      }
    }

    /// <summary>Gets and sets the MC_class property</summary>
    [DataMember]
    public int MC_class
    {
      get
      {
        return Entity.MC_class;
      }

      set
      {
        if (Entity.MC_class != value)
        {
          SendPropertyChanging();
          Entity.MC_class = value;
          SendPropertyChanged("MC_class");
        }
      }
    }

    /// <summary>Gets and sets the TravelSpeed property</summary>
    [DataMember]
    public float TravelSpeed
    {
      get => Entity.TravelSpeed;

      set
      {
        // Float comparison uses !=, so assigning NaN over a stored NaN still counts as a change
        // (NaN != NaN is true) and raises both events again each time. Assigning -0 over 0 counts
        // as equal and raises nothing.
        if (Entity.TravelSpeed != value)
        {
          SendPropertyChanging();
          Entity.TravelSpeed = value;
          SendPropertyChanged("TravelSpeed");
        }
      }
    }

    /// <summary>Gets and sets the TravelDistanceAverage property</summary>
    [DataMember]
    public float TravelDistanceAverage
    {
      get => Entity.TravelDistanceAverage;

      set
      {
        if (Entity.TravelDistanceAverage != value)
        {
          SendPropertyChanging();
          Entity.TravelDistanceAverage = value;
          SendPropertyChanged("TravelDistanceAverage");
        }
      }
    }

    /// <summary>Gets and sets the TravelTimeAverage property</summary>
    [DataMember]
    public float TravelTimeAverage
    {
      get => Entity.TravelTimeAverage;

      set
      {
        if (Entity.TravelTimeAverage != value)
        {
          SendPropertyChanging();
          Entity.TravelTimeAverage = value;
          SendPropertyChanged("TravelTimeAverage");
        }
      }
    }

    /// <summary>Gets and sets the TravelTimeAverage_rate property</summary>
    [DataMember]
    public float TravelTimeAverage_rate
    {
      get
      {
        return Entity.TravelTimeAverage_rate;
      }

      set
      {
        if (Entity.TravelTimeAverage_rate != value)
        {
          SendPropertyChanging();
          Entity.TravelTimeAverage_rate = value;
          SendPropertyChanged("TravelTimeAverage_rate");
        }
      }
    }

    /// <summary>Gets and sets the TravelDistanceTotal property</summary>
    [DataMember]
    public float TravelDistanceTotal
    {
      get => Entity.TravelDistanceTotal;

      set
      {
        if (Entity.TravelDistanceTotal != value)
        {
          SendPropertyChanging();
          Entity.TravelDistanceTotal = value;
          SendPropertyChanged("TravelDistanceTotal");
        }
      }
    }

    /// <summary>Gets and sets the TravelTimeTotal property</summary>
    [DataMember]
    public float TravelTimeTotal
    {
      get => Entity.TravelTimeTotal;

      set
      {
        if (Entity.TravelTimeTotal != value)
        {
          SendPropertyChanging();
          Entity.TravelTimeTotal = value;
          SendPropertyChanged("TravelTimeTotal");
        }
      }
    }

    /// <summary>Gets and sets the TravelDelayAverage property</summary>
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
      }
    }

    /// <summary>Gets and sets the TravelDelayAverage_rate property</summary>
    [DataMember]
    public float TravelDelayAverage_rate
    {
      get => Entity.TravelDelayAverage_rate;

      set
      {
        if (Entity.TravelDelayAverage_rate != value)
        {
          SendPropertyChanging();
          Entity.TravelDelayAverage_rate = value;
          SendPropertyChanged("TravelDelayAverage_rate");
        }
      }
    }

    /// <summary>Gets and sets the RouteStopRate property</summary>
    [DataMember]
    public float RouteStopRate
    {
      get => Entity.RouteStopRate;

      set
      {
        if (Entity.RouteStopRate != value)
        {
          SendPropertyChanging();
          Entity.RouteStopRate = value;
          SendPropertyChanged("RouteStopRate");
        }
      }
    }

    /// <summary>Gets and sets the RouteStopRate_rate property</summary>
    [DataMember]
    public float RouteStopRate_rate
    {
      get
      {
        return Entity.RouteStopRate_rate;
      }

      set
      {
        if (Entity.RouteStopRate_rate != value)
        {
          SendPropertyChanging();
          Entity.RouteStopRate_rate = value;
          SendPropertyChanged("RouteStopRate_rate");
        }
      }
    }

    /// <summary>Gets and sets the DesiredSpeedMethod property</summary>
    [DataMember]
    public int DesiredSpeedMethod
    {
      get
      {
        return Entity.DesiredSpeedMethod;
      }

      set
      {
        if (Entity.DesiredSpeedMethod != value)
        {
          SendPropertyChanging();
          Entity.DesiredSpeedMethod = value;
          SendPropertyChanged("DesiredSpeedMethod");
        }
      }
    }

    /// <summary>Gets and sets the DesiredSpeed property</summary>
    [DataMember]
    public float DesiredSpeed
    {
      get
      {
        return Entity.DesiredSpeed;
      }

      set
      {
        if (Entity.DesiredSpeed != value)
        {
          SendPropertyChanging();
          Entity.DesiredSpeed = value;
          SendPropertyChanged("DesiredSpeed");
        }
      }
    }

    /// <summary>Gets and sets the LevelOfService property</summary>
    [DataMember]
    public int LevelOfService
    {
      get => Entity.LevelOfService;

      set
      {
        if (Entity.LevelOfService != value)
        {
          SendPropertyChanging();
          Entity.LevelOfService = value;
          SendPropertyChanged("LevelOfService");
        }
      }
    }

    /// <summary>Gets and sets the TravelTimeIndex property</summary>
    [DataMember]
    public float TravelTimeIndex
    {
      get
      {
        return Entity.TravelTimeIndex;
      }

      set
      {
        if (Entity.TravelTimeIndex != value)
        {
          SendPropertyChanging();
          Entity.TravelTimeIndex = value;
          SendPropertyChanged("TravelTimeIndex");
        }
      }
    }

    /// <summary>Gets and sets the SpeedEfficiency property</summary>
    [DataMember]
    public float SpeedEfficiency
    {
      get => Entity.SpeedEfficiency;

      set
      {
        if (Entity.SpeedEfficiency != value)
        {
          SendPropertyChanging();
          Entity.SpeedEfficiency = value;
          SendPropertyChanged("SpeedEfficiency");
        }
      }
    }

    /// <summary>Gets and sets the SpeedEfficiencyFlag property</summary>
    [DataMember]
    public int SpeedEfficiencyFlag
    {
      get
      {
        return Entity.SpeedEfficiencyFlag;
      }

      set
      {
        if (Entity.SpeedEfficiencyFlag != value)
        {
          SendPropertyChanging();
          Entity.SpeedEfficiencyFlag = value;
          SendPropertyChanged("SpeedEfficiencyFlag");
        }
      }
    }

    /// <summary>Gets and sets the CongestionCoefficient property</summary>
    [DataMember]
    public float CongestionCoefficient
    {
      get
      {
        return Entity.CongestionCoefficient;
      }

      set
      {
        if (Entity.CongestionCoefficient != value)
        {
          SendPropertyChanging();
          Entity.CongestionCoefficient = value;
          SendPropertyChanged("CongestionCoefficient");
        }
      }
    }

    /// <summary>Gets and sets the Output_route_movement_based_vehicle related entity</summary>
    public Output_route_movement_based_vehicle Output_route_movement_based_vehicle
    {
      get => _Output_route_movement_based_vehicle;

      set
      {
        // Assigning the parent that is already set does nothing and raises no events.
        if (_Output_route_movement_based_vehicle == value)
        {
          return;
        }

        SendPropertyChanging();
        Output_route_movement_based_vehicle _Output_route_movement_based_vehicleBefore = _Output_route_movement_based_vehicle;
        // The old parent is captured before any unlinking, so it can still be reached after the
        // wrapper field is cleared below.
        bool isSet_Output_route_movement_based_vehicle = _Output_route_movement_based_vehicleBefore != null;

        if (isSet_Output_route_movement_based_vehicle)
        {
          // Detaching happens on both levels: this entity's parent link is cleared, and the entity
          // is dropped from the old parent entity's collection. Then this wrapper's field is
          // cleared, and the wrapper is dropped from the old parent wrapper's collection. For
          // example, moving from parent A to parent B first removes this row from both of A's
          // collections, then adds it to B's.
          Entity.Output_route_movement_based_vehicle = null;
          _Output_route_movement_based_vehicleBefore.Entity.Output_route_movement_based_vehicle_mcs.Remove(Entity);
          _Output_route_movement_based_vehicle = null;
          _Output_route_movement_based_vehicleBefore.Output_route_movement_based_vehicle_mcs.Remove(this);
        }

        // When value is null, the steps above only detach; nothing is added anywhere, but both
        // events are still raised.
        _Output_route_movement_based_vehicle = value;
        if (value != null)
        {
          // Any other wrapper around the same entity is removed before this one is added.
          // Otherwise two wrappers for one row could both sit in the new parent's collection.
          value.Output_route_movement_based_vehicle_mcs.RemoveWhere(o => o.Entity == Entity);
          value.Output_route_movement_based_vehicle_mcs.Add(this);
          // The entity-level link and the collection add are skipped when the entity already
          // points to the new parent's entity. This keeps the entity from being added a second
          // time to that parent's collection.
          if (!(Entity.Output_route_movement_based_vehicle == value.Entity))
          {
            Entity.Output_route_movement_based_vehicle = value.Entity;
            value.Entity.Output_route_movement_based_vehicle_mcs.Add(Entity);
          }
        }

        // PropertyChanged is raised only after all four links (both wrapper and entity sides)
        // reflect the new parent.
        SendPropertyChanged("Output_route_movement_based_vehicle");
      }
    }
    #endregion

    /// <summary>
    /// The optional parameter lets the constructors and the deserialization hook share one path: a
    /// supplied entity is wrapped as-is, and null produces a new empty one.
    /// </summary>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc entity = null)
    {
      Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_vehicle_mc();
    }

    /// <summary>
    /// DataContractSerializer creates the object without running a constructor, so without this
    /// hook Entity would be null. The first member setter applied during deserialization would then
    /// throw NullReferenceException. Because the hook runs before members are read, each incoming
    /// value lands in a fresh entity. No handlers are attached yet, so those writes raise nothing.
    /// </summary>
    [OnDeserializing]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
      Initialize();
    }
  }
}
