/*
 * Wraps a ProjectDB Output_route_movement_based_person entity so that data binding and
 * DataContract serialization work on a single object. Each scalar property reads and writes
 * straight through to the wrapped entity and raises PropertyChanging before and PropertyChanged
 * after a write, but only when the value really differs. The NetworkOutput navigation property
 * keeps both sides of the parent link in step, on the wrapper sets and on the entity collections.
 * The child Output_route_movement_based_person_mc set is built lazily from the entity's own
 * children on first read. Deserialization installs a fresh entity before any member is filled, so
 * the write-through setters always have a target.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {

  /// <summary>
  /// Class Output_route_movement_based_person.
  /// </summary>
  [System.Runtime.Serialization.DataContract(IsReference = true)]
  public class Output_route_movement_based_person : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {

    /// <summary>
    /// The empty property changing event args.
    /// </summary>
    private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

    /// <summary>
    /// The wrapped entity.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person _Entity;

    /// <summary>
    /// The PropertyChanging event handler.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.ComponentModel.PropertyChangingEventHandler _PropertyChanging;

    /// <summary>
    /// The PropertyChanged event handler.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.ComponentModel.PropertyChangedEventHandler _PropertyChanged;

    /// <summary>
    /// The _NetworkOutput.
    /// </summary>
    private NetworkOutput _NetworkOutput;

    /// <summary>
    /// The _Output_route_movement_based_person_mcs.
    /// </summary>
    private System.Collections.Generic.HashSet<Output_route_movement_based_person_mc> _Output_route_movement_based_person_mcs;

    /// <summary>
    /// Initializes a new instance of the <see cref="Output_route_movement_based_person" /> class.
    /// </summary>
    public Output_route_movement_based_person() {
      // Initialize with no argument creates a blank entity, so Entity is non-null from the start
      // and every property getter can dereference it.
      this.Initialize();
    }

    /// <summary>
    /// Initializes a new instance of the entity.
    /// </summary>
    /// <param name="entity">The entity.</param>
    public Output_route_movement_based_person(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person entity) {
      // The wrapper keeps the passed reference rather than a copy, so writes through this wrapper
      // change the caller's entity; passing null falls back to a new blank entity because of the
      // ?? in Initialize.
      Initialize(entity);
    }

    /// <summary>
    /// Gets or sets the entity.
    /// </summary>
    /// <value>The entity.</value>
    internal AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person Entity {
      // Reads the raw entity that every modelled property delegates to.
      get { return this._Entity; }
      // Replacing the entity raises no change events and does not reload the child set or reset
      // the NetworkOutput link, so existing bindings keep showing old values until a property is
      // written.
      set { this._Entity = value; }
    }

    /// <summary>
    /// Occurs when [property changing].
    /// </summary>
    public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
      // Lock-free subscribe: it snapshots the current delegate, combines the new handler with it,
      // and installs the result only if the field still holds the snapshot. If another thread
      // changed the field in between, CompareExchange returns the newer value and the loop retries
      // with it, so no concurrent subscription is lost.
      add {
        System.ComponentModel.PropertyChangingEventHandler handler = this._PropertyChanging;
        System.ComponentModel.PropertyChangingEventHandler handler2;
        do {
          handler2 = handler;
          System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(handler2, value);
          handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, handler3, handler2);
        } while (handler != handler2);
      }
      // Same compare-and-swap retry as add; removing a handler that was never subscribed leaves
      // the list unchanged and the loop ends after one pass.
      remove {
        System.ComponentModel.PropertyChangingEventHandler handler = this._PropertyChanging;
        System.ComponentModel.PropertyChangingEventHandler handler2;
        do {
          handler2 = handler;
          System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(handler2, value);
          handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, handler3, handler2);
        } while (handler != handler2);
      }
    }

    #region INotifyPropertyChanged Members

    /// <summary>
    /// Occurs when [property changed].
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
      // Same lock-free combine-and-retry pattern as PropertyChanging, applied to the
      // PropertyChanged delegate.
      add {
        System.ComponentModel.PropertyChangedEventHandler handler = this._PropertyChanged;
        System.ComponentModel.PropertyChangedEventHandler handler2;
        do {
          handler2 = handler;
          System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
          handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, handler3, handler2);
        } while (handler != handler2);
      }
      // Mirrors the PropertyChanging remove loop for PropertyChanged subscribers.
      remove {
        System.ComponentModel.PropertyChangedEventHandler handler = this._PropertyChanged;
        System.ComponentModel.PropertyChangedEventHandler handler2;
        do {
          handler2 = handler;
          System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
          handler = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, handler3, handler2);
        } while (handler != handler2);
      }
    }
    #endregion

    /// <summary>
    /// Sends the property changing.
    /// </summary>
    protected virtual void SendPropertyChanging() {
      // With no subscribers nothing is raised; when there are, all of them receive the one shared
      // empty-name args object, so a PropertyChanging listener cannot tell which property is about
      // to change.
      if ((this._PropertyChanging != null)) {
        this._PropertyChanging(this, emptyChangingEventArgs);
      }
    }

    /// <summary>
    /// Sends the property changed.
    /// </summary>
    /// <param name="propertyName">Name of the property.</param>
    protected virtual void SendPropertyChanged(string propertyName) {
      // Unlike SendPropertyChanging, a new args object carrying the property name is allocated for
      // each call.
      if ((this._PropertyChanged != null)) {
        this._PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

    #region Modelled properties

    /// <summary>
    /// Gets or sets the output_route_movement_based_person_id.
    /// </summary>
    /// <value>The output_route_movement_based_person_id.</value>
    [System.Runtime.Serialization.DataMember()]
    [System.ComponentModel.DataAnnotations.Key()]
    public int Output_route_movement_based_person_id {
      // No value is cached in the wrapper; the getter always reflects the entity's current state.
      get {
        return Entity.Output_route_movement_based_person_id;
      }
      set {
        // The inequality guard means assigning the value already held raises neither event and
        // leaves the entity untouched.
        if ((Entity.Output_route_movement_based_person_id != value)) {
          SendPropertyChanging();
          Entity.Output_route_movement_based_person_id = value;
          SendPropertyChanged("Output_route_movement_based_person_id");
        }
      }
    }

    /// <summary>
    /// Gets or sets the networkoutput_id.
    /// </summary>
    /// <value>The networkoutput_id.</value>
    [System.Runtime.Serialization.DataMember()]
    public int NetworkOutput_id {
      get {
        return Entity.NetworkOutput_id;
      }
      set {
        // Only the foreign-key value on the entity changes here; the NetworkOutput navigation
        // property and its collections are not updated by this setter.
        if ((Entity.NetworkOutput_id != value)) {
          SendPropertyChanging();
          Entity.NetworkOutput_id = value;
          SendPropertyChanged("NetworkOutput_id");
        }
      }
    }

    /// <summary>
    /// Gets or sets the travelspeed.
    /// </summary>
    /// <value>The travelspeed.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelSpeed {
      get {
        return Entity.TravelSpeed;
      }
      set {
        // This is an exact float comparison, so any bit-level difference raises events; because
        // NaN never equals NaN, assigning NaN over NaN raises both events every time.
        if ((Entity.TravelSpeed != value)) {
          SendPropertyChanging();
          Entity.TravelSpeed = value;
          SendPropertyChanged("TravelSpeed");
        }
      }
    }

    /// <summary>
    /// Gets or sets the traveldistanceaverage.
    /// </summary>
    /// <value>The traveldistanceaverage.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelDistanceAverage {
      get {
        return Entity.TravelDistanceAverage;
      }
      set {
        // Same guarded write-through as the other float setters; a change is reported with the
        // exact property name string passed to SendPropertyChanged.
        if ((Entity.TravelDistanceAverage != value)) {
          SendPropertyChanging();
          Entity.TravelDistanceAverage = value;
          SendPropertyChanged("TravelDistanceAverage");
        }
      }
    }

    /// <summary>
    /// Gets or sets the traveltimeaverage.
    /// </summary>
    /// <value>The traveltimeaverage.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelTimeAverage {
      get {
        return Entity.TravelTimeAverage;
      }
      set {
        if ((Entity.TravelTimeAverage != value)) {
          SendPropertyChanging();
          Entity.TravelTimeAverage = value;
          SendPropertyChanged("TravelTimeAverage");
        }
      }
    }

    /// <summary>
    /// Gets or sets the traveldistancetotal.
    /// </summary>
    /// <value>The traveldistancetotal.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelDistanceTotal {
      get {
        return Entity.TravelDistanceTotal;
      }
      set {
        if ((Entity.TravelDistanceTotal != value)) {
          SendPropertyChanging();
          Entity.TravelDistanceTotal = value;
          SendPropertyChanged("TravelDistanceTotal");
        }
      }
    }

    /// <summary>
    /// Gets or sets the traveltimetotal.
    /// </summary>
    /// <value>The traveltimetotal.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelTimeTotal {
      get {
        return Entity.TravelTimeTotal;
      }
      set {
        if ((Entity.TravelTimeTotal != value)) {
          SendPropertyChanging();
          Entity.TravelTimeTotal = value;
          SendPropertyChanged("TravelTimeTotal");
        }
      }
    }

    /// <summary>
    /// Gets or sets the traveldelayaverage.
    /// </summary>
    /// <value>The traveldelayaverage.</value>
    [System.Runtime.Serialization.DataMember()]
    public float TravelDelayAverage {
      get {
        return Entity.TravelDelayAverage;
      }
      set {
        // The value is stored on the entity as given; no range or sign rule is applied here.
        if ((Entity.TravelDelayAverage != value)) {
          SendPropertyChanging();
          Entity.TravelDelayAverage = value;
          SendPropertyChanged("TravelDelayAverage");
        }
      }
    }

    /// <summary>
    /// Gets or sets the routestoprate.
    /// </summary>
    /// <value>The routestoprate.</value>
    [System.Runtime.Serialization.DataMember()]
    public float RouteStopRate {
      get {
        return Entity.RouteStopRate;
      }
      set {
        if ((Entity.RouteStopRate != value)) {
          SendPropertyChanging();
          Entity.RouteStopRate = value;
          SendPropertyChanged("RouteStopRate");
        }
      }
    }

    /// <summary>
    /// Gets or sets the routestoprate_rate.
    /// </summary>
    /// <value>The routestoprate_rate.</value>
    [System.Runtime.Serialization.DataMember()]
    public float RouteStopRate_rate {
      get {
        return Entity.RouteStopRate_rate;
      }
      set {
        // Like the other scalar setters, PropertyChanging fires before the entity is written and
        // PropertyChanged after, so listeners of the first event still see the old value.
        if ((Entity.RouteStopRate_rate != value)) {
          SendPropertyChanging();
          Entity.RouteStopRate_rate = value;
          SendPropertyChanged("RouteStopRate_rate");
        }
      }
    }

    #endregion


    #region Navigation Properties

    /// <summary>
    /// Gets or sets the Networkoutput.
    /// </summary>
    /// <value>The Networkoutput.</value>
    public NetworkOutput NetworkOutput {
      get { return _NetworkOutput; }
      set {
        // The comparison is by reference, so assigning the same parent instance again is a no-op
        // with no events.
        if (!(object.ReferenceEquals(_NetworkOutput, value))) {
          SendPropertyChanging();
          NetworkOutput previousValue = _NetworkOutput;
          // Detaching from the old parent comes first, in this order: clear the entity's
          // reference, drop this entity from the old parent entity's collection, null the field,
          // then remove this wrapper from the old parent's wrapper set.
          if ((previousValue != null)) {
            Entity.NetworkOutput = null;
            previousValue.Entity.Output_route_movement_based_persons.Remove(this.Entity);
            _NetworkOutput = null;
            previousValue.Output_route_movement_based_persons.Remove(this);
          }
          // The field is set before the new parent's set is touched, so by the time Add runs this
          // wrapper already points at its new parent.
          _NetworkOutput = value;
          bool isValueSet = (value != null);
          if (isValueSet) {
            // Evicts any other wrapper of the same entity, so the parent set holds at most one
            // wrapper per entity; for example, if wrappers A and B both wrap entity E and B is
            // assigned, A is removed before B is added.
            value.Output_route_movement_based_persons.RemoveWhere(o => o.Entity == Entity);
            value.Output_route_movement_based_persons.Add(this);
            // The entity link and the parent entity's collection are updated only when the entity
            // does not already point at this parent, which avoids adding the entity a second time
            // when the wrapper was built over an already linked entity.
            if (Entity.NetworkOutput != value.Entity) {
              Entity.NetworkOutput = value.Entity;
              value.Entity.Output_route_movement_based_persons.Add(this.Entity);
            }
          }
          // Raised once both the wrapper and entity sides reflect the new parent; assigning null
          // detaches and ends here with no new parent.
          SendPropertyChanged("NetworkOutput");
        }
      }
    }

    /// <summary>
    /// Gets the Output_route_movement_based_person_mcs.
    /// </summary>
    [System.Runtime.Serialization.DataMember(EmitDefaultValue = false)]
    public System.Collections.Generic.HashSet<Output_route_movement_based_person_mc> Output_route_movement_based_person_mcs {
      get {
        // The set must exist before LoadOutput_route_movement_based_person_mcs runs, because that
        // method enumerates this field and Select would throw on null; later reads return the same
        // set without reloading.
        if ((_Output_route_movement_based_person_mcs == null)) {
          _Output_route_movement_based_person_mcs = new System.Collections.Generic.HashSet<Output_route_movement_based_person_mc>();
          LoadOutput_route_movement_based_person_mcs();
        }
        return _Output_route_movement_based_person_mcs;
      }
    }

    #region Load
    /// <summary>
    /// Loads the Output_route_movement_based_person_mcs.
    /// </summary>
    private void LoadOutput_route_movement_based_person_mcs() {
      // Without an entity the method does nothing and the set stays empty.
      if ((Entity != null)) {
        // Collects the entities already wrapped in the set, so children that already have a
        // wrapper are not wrapped again.
        System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc> currentEntities = System.Linq.Enumerable.ToList<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc>(System.Linq.Enumerable.Select<Output_route_movement_based_person_mc, AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc>(_Output_route_movement_based_person_mcs, o => o.Entity));
        // Keeps only entity children missing from that snapshot; ToList materializes the filtered
        // list before the loop, so the loop does not enumerate the entity's collection lazily
        // while it runs.
        System.Collections.Generic.List<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc> children = System.Linq.Enumerable.ToList<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc>(System.Linq.Enumerable.Where<AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc>(Entity.Output_route_movement_based_person_mcs, e => !currentEntities.Contains(e)));
        foreach (AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person_mc child in children) {
          Output_route_movement_based_person_mc newChild = new Output_route_movement_based_person_mc(child);
          // This method never adds newChild to the set itself; attaching it to this parent goes
          // entirely through the child's Output_route_movement_based_person setter.
          newChild.Output_route_movement_based_person = this;
        }
      }
    }
    #endregion

    #region Add
    /// <summary>
    /// Adds the specified Output_route_movement_based_person_mc.
    /// </summary>
    /// <param name="obj">The Output_route_movement_based_person_mc.</param>
    public void AddOutput_route_movement_based_person_mc(Output_route_movement_based_person_mc obj) { obj.Output_route_movement_based_person = this; }
    #endregion
    #endregion

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <param name="entity">The entity.</param>
    private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person entity = null) {
      // A null argument gives a new blank entity, which is the invariant the rest of the class
      // relies on: Entity is non-null after construction or deserialization.
      Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_route_movement_based_person());
    }

    /// <summary>
    /// Called when deserializing.
    /// </summary>
    /// <param name="context">The context.</param>
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    [System.Runtime.Serialization.OnDeserializing()]
    public void OnDeserializing(System.Runtime.Serialization.StreamingContext context) {
      // DataContract deserialization does not run the constructors, so this callback runs before
      // members are read and supplies the blank entity that the DataMember setters then write
      // into.
      Initialize(null);
    }

    /// <summary>
    /// Initializes the <see cref="Output_route_movement_based_person"/> class.
    /// </summary>
    static Output_route_movement_based_person() {
      // Created once per type and reused by every SendPropertyChanging call across all instances,
      // so no args object is allocated per change.
      emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
    }
  }
}
