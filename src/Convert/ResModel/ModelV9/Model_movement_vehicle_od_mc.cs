/*
 * Wraps a resources-database entity and exposes its five fields as properties that read and write
 * straight through to it. Each setter compares first and, only on a real change, raises
 * PropertyChanging before the write and PropertyChanged after it. Both constructors and the
 * deserialization hook go through Initialize, so Entity is set before any property touches it. The
 * Model property keeps the wrapper-level and entity-level parent links and child collections in
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

using AlroVex.SI.Convert.ResModel.ModelV9;
using AlroVex.SI.Entities.ResourcesDB;


namespace AlroVex.SI.Convert.ResModel.ModelV9
{
[DataContract(IsReference=true)]
public class Model_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
{

	/// <summary>
	/// One shared instance with an empty property name is passed on every PropertyChanging, so
	/// listeners cannot tell from these args which property is about to change.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
               
    #region Parent Properties

    /// <summary>
    /// Holds the parent wrapper, kept separately from the entity's own Model reference; the Model
    /// setter keeps the two aligned.
    /// </summary>
    private Model _Model
;


    #endregion
    #region Extensibility Method Definitions

	/// <summary>
	/// Creates a new instance of the Model_movement_vehicle_od_mc class.
	/// </summary>
	public Model_movement_vehicle_od_mc()
	{
		// Passing null makes Initialize create a new, empty entity.
		Initialize(null);
	}

    /// <summary>
    /// Creates a new instance of the Model_movement_vehicle_od_mc class.
    /// </summary>
    public Model_movement_vehicle_od_mc(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc entity)
    {
        // A null entity here behaves like the parameterless constructor.
        Initialize(entity);
    }

    /// <summary>
    /// Exposes the underlying entity
    /// </summary>
    internal AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc Entity { get; set; }

	    #endregion

	#region Base Properties
    		
	/// <summary>
	/// Assigning the value already stored raises no events, and the same holds for every property
	/// below.
	/// </summary>
	[DataMember]
	[Key]
	public int Model_movement_vehicle_od_mc_id
	{
		get
		{
			return Entity.Model_movement_vehicle_od_mc_id;
		}
		set
		{
			if (Entity.Model_movement_vehicle_od_mc_id != value)
			{
				SendPropertyChanging();
				Entity.Model_movement_vehicle_od_mc_id = value;
				SendPropertyChanged("Model_movement_vehicle_od_mc_id");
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
			if (Entity.Model_id != value)
			{
				SendPropertyChanging();
				Entity.Model_id = value;
				SendPropertyChanged("Model_id");
			}
		}
	}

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

	[DataMember]
	public int Local_dest
	{
		get
		{
			return Entity.Local_dest;
		}
		set
		{
			if (Entity.Local_dest != value)
			{
				SendPropertyChanging();
				Entity.Local_dest = value;
				SendPropertyChanged("Local_dest");
			}
		}
	}

	/// <summary>
	/// Uses exact float equality, so a value that differs only by rounding still counts as a change
	/// and raises both events.
	/// </summary>
	[DataMember]
	public float Turning_veh_factor
	{
		get
		{
			return Entity.Turning_veh_factor;
		}
		set
		{
			if (Entity.Turning_veh_factor != value)
			{
				SendPropertyChanging();
				Entity.Turning_veh_factor = value;
				SendPropertyChanged("Turning_veh_factor");
			}
		}
	}
    #endregion

    #region ChangeTracking

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangingEventHandler propertyChanging;

    public event PropertyChangingEventHandler PropertyChanging
    {
        add
        {
            // Lock-free subscribe: read the current delegate, combine it with the new handler, and
            // let CompareExchange store the result only if the field still holds what was read; if
            // another thread changed it meanwhile, loop and retry with the newer value.
            System.ComponentModel.PropertyChangingEventHandler handler = propertyChanging;
            System.ComponentModel.PropertyChangingEventHandler lateVersionOfHandler;
            do
            {
                lateVersionOfHandler = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(lateVersionOfHandler, value), lateVersionOfHandler);
            }
            while ((object)handler != (object)lateVersionOfHandler);
        }
        remove
        {
            System.ComponentModel.PropertyChangingEventHandler handler = propertyChanging;
            System.ComponentModel.PropertyChangingEventHandler lateVersionOfHandler;
            do
            {
                lateVersionOfHandler = handler;
                // Removing a handler that was never added leaves the list unchanged, and removing
                // the last one leaves the field null.
                handler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(lateVersionOfHandler, value), lateVersionOfHandler);
            }
            while ((object)handler != (object)lateVersionOfHandler);
        }
    }

    protected virtual void SendPropertyChanging()
    {
        if (propertyChanging != null)
        {
            propertyChanging(this, emptyChangingEventArgs);
        }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyChangedEventHandler propertyChanged;

    public event PropertyChangedEventHandler PropertyChanged
    {
        add
        {
            System.ComponentModel.PropertyChangedEventHandler handler = propertyChanged;
            System.ComponentModel.PropertyChangedEventHandler lateVersionOfHandler;
            do
            {
                lateVersionOfHandler = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(lateVersionOfHandler, value), lateVersionOfHandler);
            }
            while ((object)handler != (object)lateVersionOfHandler);
        }
        remove
        {
            System.ComponentModel.PropertyChangedEventHandler handler = propertyChanged;
            System.ComponentModel.PropertyChangedEventHandler lateVersionOfHandler;
            do
            {
                lateVersionOfHandler = handler;
                handler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(lateVersionOfHandler, value), lateVersionOfHandler);
            }
            while ((object)handler != (object)lateVersionOfHandler);
        }
    }
	
	/// <summary>
	/// Called by each setter after the entity field has been written, with the property's own name.
	/// </summary>
	protected virtual void SendPropertyChanged(String propertyName)
	{
		if (propertyChanged != null)
		{
			propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	#endregion

	#region Parent Navigation Properties
	

    public Model Model
    {
        get
        {
            return _Model;
        }
        set
        {
            if (_Model != value)
            {
                SendPropertyChanging();
                Model previousValue = _Model;
                // Before attaching the new parent, fully detach from the old one: clear the entity
                // link, drop the entity from the old parent entity's collection, then drop this
                // wrapper from the old parent's wrapper collection.
                if ((previousValue != null))
                {
                   	Entity.Model = null;
                   	previousValue.Entity.Model_movement_vehicle_od_mcs.Remove(this.Entity);
                	_Model = null;
                   	previousValue.Model_movement_vehicle_od_mcs.Remove(this);
                }
                _Model = value;
                if ((value != null))
                {
                   	// The entity-level link is set only when it does not already point at the new
                   	// parent's entity, so an entity that was already linked is not added to the
                   	// parent's entity collection a second time.
                   	value.Model_movement_vehicle_od_mcs.Add(this);
                   	if (Entity.Model != value.Entity)
                   	{
                   		Entity.Model = value.Entity;
                   		value.Entity.Model_movement_vehicle_od_mcs.Add(this.Entity);
                   	}
                }
                // Setting null detaches from the old parent and still raises both events, while
                // setting the current parent again does nothing.
                SendPropertyChanged("Model");
            }
        }
    }

	#endregion
    #region Private Methods

    private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc entity = null)
    {
        this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc();
    }

    #endregion
    #region Serialization Handling

    /// <summary>
    /// DataContract deserialization skips constructors, so this hook creates an empty entity before
    /// the data members are written through the setters, which need Entity to be set.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [OnDeserializing]
    public void OnDeserializing(StreamingContext context)
    {
        Initialize();
    }
    
    #endregion
}

}
