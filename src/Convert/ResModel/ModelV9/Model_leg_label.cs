/*
 * Wraps a ResourcesDB Model_leg_label entity so it can be serialized as a data contract and can
 * report changes to bound listeners. Every scalar property reads and writes straight through to
 * the wrapped entity. When a new value differs from the old one, the setter raises
 * PropertyChanging before the write and PropertyChanged after it. The Model property keeps two
 * links in step: the wrapper's parent Model with its collection, and the entity's parent with the
 * parent entity's collection. The constructors and OnDeserializing all go through Initialize, so
 * an entity exists before any property is read or written.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Runtime.Serialization;
#pragma warning disable        
    
    /// <summary>
    /// IsReference=true makes the serializer keep object identity: an instance reached twice is
    /// written once and then referenced, which lets object graphs containing cycles round-trip.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_leg_label : INotifyPropertyChanging, INotifyPropertyChanged
    {
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_leg_label _entity;
    
        /// <summary>
        /// A single shared instance with an empty property name, reused by every
        /// SendPropertyChanging call, so PropertyChanging handlers are never told which property is
        /// about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// The parent wrapper. It carries no DataMember attribute, so it is not serialized and
        /// stays null after deserialization until it is assigned.
        /// </summary>
        private Model _Model;

        /// <summary>
        /// Creates a fresh, empty entity to wrap.
        /// </summary>
        public Model_leg_label()
        {
            Initialize();
        }
        /// <summary>
        /// Wraps the given entity as is; a null argument falls back to a new entity through
        /// Initialize.
        /// </summary>
        public Model_leg_label(AlroVex.SI.Entities.ResourcesDB.Model_leg_label entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// Replacing the entity here raises no notifications, even though every DataMember property
        /// value may change at once.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_leg_label Entity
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

        #region INotifyPropertyChanging Members
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Lock-free subscribe loop. Delegates are immutable, so Combine builds a new
                // invocation list, and CompareExchange stores it only if the field still holds the
                // snapshot taken at the start of this pass.
                PropertyChangingEventHandler current;
                do
                {
                    current = _propertyChanging;
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)System.Delegate.Combine(current, value);
                    // If another thread changed the field between the read and the exchange, the
                    // returned value differs from current and the loop retries with a fresh
                    // snapshot, so no concurrent subscription is lost.
                    if ((object)System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combined, current) == (object)current)
                    {
                        break;
                    }
                }
                while (true);
            }
            remove
            {
                PropertyChangingEventHandler current;
                do
                {
                    current = _propertyChanging;
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)System.Delegate.Remove(current, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanging, combined, current);
                }
                while ((object)_propertyChanging != (object)current);
            }
        }
        #endregion
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same compare-and-swap subscribe loop as PropertyChanging, applied to the
                // PropertyChanged handler field.
                PropertyChangedEventHandler current;
                do
                {
                    current = _propertyChanged;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)System.Delegate.Combine(current, value);
                    if ((object)System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, current) == (object)current)
                    {
                        break;
                    }
                }
                while (true);
            }
            remove
            {
                PropertyChangedEventHandler current;
                do
                {
                    current = _propertyChanged;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)System.Delegate.Remove(current, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, combined, current);
                }
                while ((object)_propertyChanged != (object)current);
            }
        }
        #endregion
        #region Protected Methods
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers this does nothing. Otherwise every handler receives the shared
            // empty-name arguments.
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((_propertyChanged != null))
            {
                // A new arguments object is built on each call, so handlers can tell which
                // property changed by its name.
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
#endregion


/// <summary>
/// KeyAttribute marks this identifier as the entity key for data-annotation consumers.
/// </summary>
[global::System.ComponentModel.DataAnnotations.KeyAttribute()]
[DataMember]
public int Model_leg_label_id
{
    get
    {
        return Entity.Model_leg_label_id;
    }
    set
    {
        // The inequality check keeps no-op writes silent: assigning 7 when the entity already
        // holds 7 raises neither event.
        if ((Entity.Model_leg_label_id != value))
        {
            SendPropertyChanging();
            Entity.Model_leg_label_id = value;
            SendPropertyChanged("Model_leg_label_id");
        }
    }
}

[DataMember]
public int Model_id
{
    get
    {
        return Entity.Model_id;
    }
    set
    {
        if ((Entity.Model_id != value))
        {
            SendPropertyChanging();
            Entity.Model_id = value;
            SendPropertyChanged("Model_id");
        }
    }
}

[DataMember]
public int Orientation
{
    get
    {
        return Entity.Orientation;
    }
    set
    {
        if ((Entity.Orientation != value))
        {
            SendPropertyChanging();
            Entity.Orientation = value;
            SendPropertyChanged("Orientation");
        }
    }
}

[DataMember]
public string Leg_name_resource
{
    get
    {
        return Entity.Leg_name_resource;
    }
    set
    {
        // The string != operator compares contents, so assigning an equal string that is a
        // different instance raises nothing. Changing null to "" counts as a change and raises
        // both events.
        if ((Entity.Leg_name_resource != value))
        {
            SendPropertyChanging();
            Entity.Leg_name_resource = value;
            SendPropertyChanged("Leg_name_resource");
        }
    }
}

/// <summary>
/// This movement property and the ones after it follow the same write-through pattern: compare,
/// raise Changing, write to the entity, raise Changed with the exact property name.
/// </summary>
[DataMember]
public string Movementid_vehicle_left
{
    get
    {
        return Entity.Movementid_vehicle_left;
    }
    set
    {
        if ((Entity.Movementid_vehicle_left != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_left = value;
            SendPropertyChanged("Movementid_vehicle_left");
        }
    }
}

[DataMember]
public string Movementid_vehicle_through
{
    get
    {
        return Entity.Movementid_vehicle_through;
    }
    set
    {
        if ((Entity.Movementid_vehicle_through != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_through = value;
            SendPropertyChanged("Movementid_vehicle_through");
        }
    }
}

[DataMember]
public string Movementid_vehicle_right
{
    get
    {
        return Entity.Movementid_vehicle_right;
    }
    set
    {
        if ((Entity.Movementid_vehicle_right != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_right = value;
            SendPropertyChanged("Movementid_vehicle_right");
        }
    }
}

[DataMember]
public string Movementid_vehicle_L1
{
    get
    {
        return Entity.Movementid_vehicle_L1;
    }
    set
    {
        if ((Entity.Movementid_vehicle_L1 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_L1 = value;
            SendPropertyChanged("Movementid_vehicle_L1");
        }
    }
}

[DataMember]
public string Movementid_vehicle_L2
{
    get
    {
        return Entity.Movementid_vehicle_L2;
    }
    set
    {
        if ((Entity.Movementid_vehicle_L2 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_L2 = value;
            SendPropertyChanged("Movementid_vehicle_L2");
        }
    }
}

[DataMember]
public string Movementid_vehicle_L3
{
    get
    {
        return Entity.Movementid_vehicle_L3;
    }
    set
    {
        if ((Entity.Movementid_vehicle_L3 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_L3 = value;
            SendPropertyChanged("Movementid_vehicle_L3");
        }
    }
}

[DataMember]
public string Movementid_vehicle_T1
{
    get
    {
        return Entity.Movementid_vehicle_T1;
    }
    set
    {
        if ((Entity.Movementid_vehicle_T1 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_T1 = value;
            SendPropertyChanged("Movementid_vehicle_T1");
        }
    }
}

[DataMember]
public string Movementid_vehicle_R1
{
    get
    {
        return Entity.Movementid_vehicle_R1;
    }
    set
    {
        if ((Entity.Movementid_vehicle_R1 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_R1 = value;
            SendPropertyChanged("Movementid_vehicle_R1");
        }
    }
}

[DataMember]
public string Movementid_vehicle_R2
{
    get
    {
        return Entity.Movementid_vehicle_R2;
    }
    set
    {
        if ((Entity.Movementid_vehicle_R2 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_R2 = value;
            SendPropertyChanged("Movementid_vehicle_R2");
        }
    }
}

[DataMember]
public string Movementid_vehicle_R3
{
    get
    {
        return Entity.Movementid_vehicle_R3;
    }
    set
    {
        if ((Entity.Movementid_vehicle_R3 != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_R3 = value;
            SendPropertyChanged("Movementid_vehicle_R3");
        }
    }
}

[DataMember]
public string Movementid_vehicle_U
{
    get
    {
        return Entity.Movementid_vehicle_U;
    }
    set
    {
        if ((Entity.Movementid_vehicle_U != value))
        {
            SendPropertyChanging();
            Entity.Movementid_vehicle_U = value;
            SendPropertyChanged("Movementid_vehicle_U");
        }
    }
}

[DataMember]
public string Movement_ped_full
{
    get
    {
        return Entity.Movement_ped_full;
    }
    set
    {
        if ((Entity.Movement_ped_full != value))
        {
            SendPropertyChanging();
            Entity.Movement_ped_full = value;
            SendPropertyChanged("Movement_ped_full");
        }
    }
}

[DataMember]
public string Movement_ped_stage_1
{
    get
    {
        return Entity.Movement_ped_stage_1;
    }
    set
    {
        if ((Entity.Movement_ped_stage_1 != value))
        {
            SendPropertyChanging();
            Entity.Movement_ped_stage_1 = value;
            SendPropertyChanged("Movement_ped_stage_1");
        }
    }
}

[DataMember]
public string Movement_ped_stage_2
{
    get
    {
        return Entity.Movement_ped_stage_2;
    }
    set
    {
        if ((Entity.Movement_ped_stage_2 != value))
        {
            SendPropertyChanging();
            Entity.Movement_ped_stage_2 = value;
            SendPropertyChanged("Movement_ped_stage_2");
        }
    }
}


[DataMember]
public string Movement_ped_slip
{
    get
    {
        return Entity.Movement_ped_slip;
    }
    set
    {
        if ((Entity.Movement_ped_slip != value))
        {
            SendPropertyChanging();
            Entity.Movement_ped_slip = value;
            SendPropertyChanged("Movement_ped_slip");
        }
    }
}

[DataMember]
public string Movement_ped_diagonal
{
    get
    {
        return Entity.Movement_ped_diagonal;
    }
    set
    {
        if ((Entity.Movement_ped_diagonal != value))
        {
            SendPropertyChanging();
            Entity.Movement_ped_diagonal = value;
            SendPropertyChanged("Movement_ped_diagonal");
        }
    }
}

/// <summary>
/// The relationship is changed on both layers in one assignment, and only one
/// PropertyChanging/PropertyChanged pair is raised even when the label moves from one Model to
/// another.
/// </summary>
public Model Model
{
    get
    {
        return _Model;
    }
    set
    {
        if ((_Model != value))
        {
            SendPropertyChanging();
            // The old parent is kept in a local because _Model is cleared before the wrapper
            // collection is updated.
            Model previousModel = _Model;
            if ((previousModel != null))
            {
                // Detaches the entity layer first, clearing its parent reference and removing it
                // from the old parent entity's collection, and only then detaches the wrapper
                // layer. When previousModel.Model_leg_labels.Remove runs, _Model is already null.
                Entity.Model = null;
                previousModel.Entity.Model_leg_labels.Remove(Entity);
                _Model = null;
                previousModel.Model_leg_labels.Remove(this);
            }
            // Setting the value to null stops here: the label ends up detached from both layers
            // with no new parent.
            _Model = value;
            if ((value != null))
            {
                // No duplicate check is made here before adding this wrapper to the new parent's
                // collection.
                value.Model_leg_labels.Add(this);
                // This check stops the entity from being added a second time when it already
                // points at the new parent entity, for example when the wrapped entity was loaded
                // with its Model already set.
                if ((Entity.Model != value.Entity))
                {
                    Entity.Model = value.Entity;
                    value.Entity.Model_leg_labels.Add(Entity);
                }
            }
            SendPropertyChanged("Model");
        }
    }
}

        /// <summary>
        /// The optional parameter defaults to null, so the parameterless call sites always get a
        /// newly created entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_leg_label entity = null)
        {
            Entity = entity != null ? entity : new AlroVex.SI.Entities.ResourcesDB.Model_leg_label();
        }

        /// <summary>
        /// The data-contract serializer creates instances without running their constructors.
        /// Without this hook _entity would still be null when the deserialized DataMember setters
        /// run, and the first setter would throw NullReferenceException. The hook gives the
        /// instance a blank entity for those setters to fill.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
#pragma warning restore
