/*
 * Wraps one merge-parameter entity from the project database and exposes its fields as
 * data-contract properties that read and write straight through to that entity. Each setter
 * compares the new value with the stored one and, only when they differ, raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property name. The Movement_class
 * property also keeps the owner link consistent on both levels, in the wrapper collections and in
 * the entity collections. The wrapped entity is created or supplied by the constructors, or
 * recreated before deserialization, so it exists before any property is used.
 */
using System;
using System.Runtime.Serialization;
using SaveablePropertyAttribute = System.ComponentModel.DataAnnotations.KeyAttribute;
using EntityType = AlroVex.SI.Entities.ProjectDB.Mc_merge_param;

namespace AlroVex.SI.Convert.SIP.DataV9
{
 /// <summary>
 /// IsReference makes the DataContractSerializer preserve object identity, so an instance reached
 /// twice in one graph is written once and referenced afterwards.
 /// </summary>
 [DataContract(IsReference = true)]
 public class Mc_merge_param : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged 
        {

   #region <PUBLIC METHODS AND PROPERTIES>

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private EntityType _entity;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
    /// <summary>
    /// Owner at wrapper level. It is not forwarded to the entity; the Movement_class setter keeps
    /// it in step with Entity.Movement_class.
    /// </summary>
    private Movement_class _Movement_class;

    /// <summary>
    /// The wrapped entity
    /// </summary>
    /// <see cref="EntityType"/>
    internal EntityType Entity
    {
      get { return _entity; }
      set { _entity = value; }
    }

    #region <DATA CONTRACT ELEMENTS>


      #region <PropertyChanging>
      public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
      {
          add
          {
              // Lock-free subscribe: take a snapshot, build the combined delegate, and store it
              // only if the field still holds the snapshot. If another thread changed the field in
              // between, CompareExchange returns that newer value and the loop retries with it.
              System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
              System.ComponentModel.PropertyChangingEventHandler value2;
              do
              {
                  value2 = handler;
                  System.ComponentModel.PropertyChangingEventHandler value3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(value2, value);
                  handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, value3, value2);
              }
              while (handler != value2);
          }
          remove
          {
              System.ComponentModel.PropertyChangingEventHandler handler = this._propertyChanging;
              System.ComponentModel.PropertyChangingEventHandler value2;
              do
              {
                  value2 = handler;
                  // Same retry pattern as add. Delegate.Remove returns null once the last handler
                  // is removed, so the field goes back to null and SendPropertyChanging raises
                  // nothing.
                  System.ComponentModel.PropertyChangingEventHandler value3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(value2, value);
                  handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, value3, value2);
              }
              while (handler != value2);
          }
      }
      /// <summary>
      /// Called by each setter before the entity is written. It always passes the shared empty-name
      /// args, so listeners learn that a change is coming but not which property.
      /// </summary>
      protected virtual void SendPropertyChanging()
          {
              if ((this._propertyChanging != null))
              {
                  this._propertyChanging(this, emptyChangingEventArgs);
              }
          }
      /// <summary>
      /// Static, so every instance and every call reuse this one args object instead of allocating
      /// a new one.
      /// </summary>
      private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

      #endregion

      #region <PropertyChanged>
      public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
      {
          add
          {
              System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
              System.ComponentModel.PropertyChangedEventHandler value2;
              do
              {
                  value2 = handler;
                  System.ComponentModel.PropertyChangedEventHandler value3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(value2, value);
                  handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, value3, value2);
              }
              while (handler != value2);
          }
          remove
          {
              System.ComponentModel.PropertyChangedEventHandler handler = this._propertyChanged;
              System.ComponentModel.PropertyChangedEventHandler value2;
              do
              {
                  value2 = handler;
                  System.ComponentModel.PropertyChangedEventHandler value3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(value2, value);
                  handler = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, value3, value2);
              }
              while (handler != value2);
          }
      }
      /// <summary>
      /// Called after the entity has been written. Each call allocates args carrying the specific
      /// property name.
      /// </summary>
      protected virtual void SendPropertyChanged(String propertyName)
      {
          if ((this._propertyChanged != null))
          {
              this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
          }
      }
    #endregion


    // KEY
    /// <summary>
    /// Property 'Mc_merge_param_id'
    /// Get the key of the merge parameters 
    /// </summary> 
    [DataMember()]
    [SaveableProperty()]
    public int Mc_merge_param_id
    {
      // There is no local copy: the value read here is whatever the wrapped entity currently
      // holds.
      get {return Entity.Mc_merge_param_id; }
      set 
      {
        // The equality guard makes repeated assignments silent. Setting 5 when 5 is stored raises
        // no events; setting 7 raises Changing, writes 7, then raises Changed.
        if (!(Entity.Mc_merge_param_id == value)) 
        {
          SendPropertyChanging();
          Entity.Mc_merge_param_id = value; 
          SendPropertyChanged("Mc_merge_param_id");
        }
      }
    }

    // FOREIGN KEYS FIELDS
    /// <summary>
    /// Property 'Movement_class_id'
    /// Foreign key of the Movement class 
    /// </summary> 
    [DataMember()]
    public int Movement_class_id
    {
      // Only the raw key is written here. Changing it does not update the Movement_class property
      // or the _Movement_class field.
      get {return Entity.Movement_class_id; }
      set 
      {
        if (!(Entity.Movement_class_id == value)) 
        {
          SendPropertyChanging();
          Entity.Movement_class_id = value; 
          SendPropertyChanged("Movement_class_id");
        }
      }
    }

    /// <summary>
    /// Property 'Merge_type'
    /// Get the merge type. 
    /// </summary> 
    [DataMember()]
    public int Merge_type
    {
        get {return Entity.Merge_type; }
        set 
      {
        if (!(Entity.Merge_type == value)) 
        {
          SendPropertyChanging();
          Entity.Merge_type = value; 
          SendPropertyChanged("Merge_type");
        }
      }
    }

    /// <summary>
    /// Property 'Gap_acceptance_factor_shortlane'
    /// Get the gap acceptance factor for Grühne merge on the short lane 
    /// </summary> 
    [DataMember()]
    public float Gap_acceptance_factor_shortlane
    {
      get {return Entity.Gap_acceptance_factor_shortlane; }
      set 
      {
        // Float comparison is exact. Because NaN never equals itself, assigning NaN while NaN is
        // stored still raises both events each time.
        if (!(Entity.Gap_acceptance_factor_shortlane == value)) 
        {
          SendPropertyChanging();
          Entity.Gap_acceptance_factor_shortlane = value; 
          SendPropertyChanged("Gap_acceptance_factor_shortlane");
        }
      }
    }

    /// <summary>
    /// Property 'Opposing_veh_factor_shortlane'
    /// Get the  factor of opposing vehicles for Grühne merge on the short lane. 
    /// </summary> 
    [DataMember()]
    public float Opposing_veh_factor_shortlane
    {
      get {return Entity.Opposing_veh_factor_shortlane; }
      set 
      {
        if (!(Entity.Opposing_veh_factor_shortlane == value)) 
        {
          SendPropertyChanging();
          Entity.Opposing_veh_factor_shortlane = value; 
          SendPropertyChanged("Opposing_veh_factor_shortlane");
        }
      }
    }

    /// <summary>
    /// Property 'Contlane_cap_shortlane'
    /// Continuous lane flow adjusted (opposing vehicles) for Grühne on short lane 
    /// </summary> 
    [DataMember()]
    public float Contlane_cap_shortlane
    {
      get {return Entity.Contlane_cap_shortlane; }
      set 
      {
        if (!(Entity.Contlane_cap_shortlane == value)) 
        {
          SendPropertyChanging();
          Entity.Contlane_cap_shortlane = value; 
          SendPropertyChanged("Contlane_cap_shortlane");
        }
      }
    }

    /// <summary>
    /// Property 'Gap_acceptance_factor_mergelane'
    /// Gap acceptance factor for the Grühne method merging into the continuous lane 
    /// </summary> 
    [DataMember()]
    public float Gap_acceptance_factor_mergelane
    {
      get {return Entity.Gap_acceptance_factor_mergelane; }
      set 
      {
        if (!(Entity.Gap_acceptance_factor_mergelane == value)) 
        {
          SendPropertyChanging();
          Entity.Gap_acceptance_factor_mergelane = value; 
          SendPropertyChanged("Gap_acceptance_factor_mergelane");
        }
      }
    }

    /// <summary>
    /// Property 'Opposing_veh_factor_mergelane'
    /// Get the factor of opposing vehicles for Grühne method merging into the continuous lane. 
    /// </summary> 
    [DataMember()]
    public float Opposing_veh_factor_mergelane
    {
      get {return Entity.Opposing_veh_factor_mergelane; }
      set 
      {
        if (!(Entity.Opposing_veh_factor_mergelane == value)) 
        {
          SendPropertyChanging();
          Entity.Opposing_veh_factor_mergelane = value; 
          SendPropertyChanged("Opposing_veh_factor_mergelane");
        }
      }
    }

    /// <summary>
    /// Property 'Contlane_cap_mergelane'
    /// Continuous lane flow adjusted (opposing vehicles) for Grühne method merging into the continuous lane 
    /// </summary> 
    [DataMember()]
    public float Contlane_cap_mergelane
    {
        get {return Entity.Contlane_cap_mergelane; }
        set 
      {
        if (!(Entity.Contlane_cap_mergelane == value)) 
        {
          SendPropertyChanging();
          Entity.Contlane_cap_mergelane = value; 
          SendPropertyChanged("Contlane_cap_mergelane");
        }
      }
    }

    // EXTERNAL ENTITY FIELDS
    /// <summary>
    /// Property 'Movement_class'
    /// The owner Movement class of the merge parameters 
    /// </summary>
    public Movement_class Movement_class
    {
      get { return _Movement_class; } 
      set
      {
        // Casting to object forces a reference comparison, so any == overload on Movement_class is
        // bypassed and only a different instance counts as a change.
        if (!((object)_Movement_class == (object)value))
        {
           SendPropertyChanging();
          Movement_class temp = _Movement_class; 
          // Detaches from the old owner first: clear the entity link, drop the entity from the old
          // owner's entity set, null the field, then drop this wrapper from the old wrapper set.
          // With the field already null at that point, a call back into this setter with null
          // would find nothing to change.
          bool movedDown = temp != null; 
          if (movedDown)
          {
            Entity.Movement_class = null;
            temp.Entity.Mc_merge_params.Remove(Entity);
            _Movement_class = null;
            temp.Mc_merge_params.Remove(this);
          }
          // Assigned before the new owner's collections are touched, so anything reading
          // Movement_class during those updates sees the new owner.
          _Movement_class = value;
          if (!(value == null))
          {
            // Discards any other wrapper around the same entity before adding this one. This
            // leaves the new owner holding a single wrapper per entity.
            value.Mc_merge_params.RemoveWhere(o => o.Entity == Entity);
            value.Mc_merge_params.Add(this);
            // The entity link is made only when missing, so an entity already pointing at
            // value.Entity is not added to its collection a second time.
            if (!(Entity.Movement_class == value.Entity))
            {
              Entity.Movement_class = value.Entity;
              value.Entity.Mc_merge_params.Add(Entity);
            }
          }
          // Raised only after both the wrapper side and the entity side reflect the new owner, or
          // the null owner.
          SendPropertyChanged("Movement_class");
        }
       }
    }

      #endregion
      #region <INFRASTRUCTURE>

    ///<summary>
    ///Default constructor 
    ///</summary>
    public Mc_merge_param()
    {
      // Starts with a fresh, empty entity, so every property has something to read from and write
      // to.
      Initialize();
    }

    ///<summary>
    /// Constructor wrapping an existing entity
    ///</summary>
    ///<param name="entity">The corresponding entity class in RAM</param> 
    public Mc_merge_param(EntityType entity)
    {
      // Passing null is allowed; Initialize then creates a new entity instead.
      Initialize(entity);
    }

    /// <summary>
    /// The DataContractSerializer does not run constructors. Without this hook, Entity would still
    /// be null when the serializer calls the DataMember setters, and they would fail.
    /// </summary>
    [OnDeserializing]
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public void OnDeserializing(StreamingContext context)
    {
      Initialize();
    }

    private void Initialize(EntityType entity = null)
    {
      // A supplied entity is wrapped as-is and not copied. Only a null argument leads to a new
      // entity.
      Entity = entity ?? new EntityType();
    }

      #endregion
        
#endregion 

}

}
