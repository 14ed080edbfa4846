/*
 * Wraps a ProjectDB entity of the same name and exposes its fields as data-contract properties
 * that raise change events. Each scalar property reads and writes straight through the wrapped
 * entity, so the entity must exist before any property is touched. Initialize guarantees this both
 * at construction and before deserialization fills the members. The Output_site_person property
 * keeps two links in step: one between this wrapper and a parent wrapper, and one between the two
 * underlying entities.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace AlroVex.SI.Convert.SIP.DataV9
{
[DataContract(IsReference = true)]
public class Output_site_person_mc : INotifyPropertyChanged, INotifyPropertyChanging
{
	/// <summary>
	/// One shared instance with an empty property name is raised for every PropertyChanging
	/// notification, so listeners to that event cannot tell which property is about to change.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AlroVex.SI.Entities.ProjectDB.Output_site_person_mc _entity;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PropertyChangingEventHandler _propertyChanging;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PropertyChangedEventHandler _propertyChanged;

	/// <summary>
	/// Parent link held only at wrapper level; it has no DataMember attribute, so it is not
	/// serialized with the scalar values.
	/// </summary>
	private Output_site_person _Output_site_person;

	/// <summary>
	/// Replacing the entity through this setter raises no notifications, even though every scalar
	/// property then reports different values.
	/// </summary>
	internal AlroVex.SI.Entities.ProjectDB.Output_site_person_mc Entity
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

	public event PropertyChangingEventHandler PropertyChanging
	{
		// Lock-free subscribe: combine the current list with the new handler, then publish it with
		// CompareExchange only if the field still holds the list that was read. If another thread
		// changed the field in between, CompareExchange returns that newer list, and the loop
		// retries from it so neither update is lost.
		add
		{
			PropertyChangingEventHandler propertyChangingEventHandler = _propertyChanging;
			while (true)
			{
				PropertyChangingEventHandler propertyChangingEventHandler2 = propertyChangingEventHandler;
				PropertyChangingEventHandler propertyChangingEventHandler3 = (PropertyChangingEventHandler)(object)global::System.Delegate.Combine((global::System.Delegate)(object)propertyChangingEventHandler2, (global::System.Delegate)(object)value);
				propertyChangingEventHandler = Interlocked.CompareExchange(ref _propertyChanging, 
					propertyChangingEventHandler3, propertyChangingEventHandler2);
				if (propertyChangingEventHandler != propertyChangingEventHandler2)
				{
					continue;
				}
				break;
			}
		}
		// Same retry loop as add; Delegate.Remove returns the list unchanged when the handler is
		// not in it, so the exchange still succeeds and the loop ends.
		remove
		{
			PropertyChangingEventHandler propertyChangingEventHandler = _propertyChanging;
			while (true)
			{
				PropertyChangingEventHandler propertyChangingEventHandler2 = propertyChangingEventHandler;
				PropertyChangingEventHandler propertyChangingEventHandler3 = (PropertyChangingEventHandler)(object)global::System.Delegate.Remove((global::System.Delegate)(object)propertyChangingEventHandler2, (global::System.Delegate)(object)value);
				propertyChangingEventHandler = Interlocked.CompareExchange(ref _propertyChanging, 
					propertyChangingEventHandler3, propertyChangingEventHandler2);
				if (propertyChangingEventHandler != propertyChangingEventHandler2)
				{
					continue;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Same compare-and-swap subscribe and unsubscribe pattern as PropertyChanging, applied to the
	/// PropertyChanged field.
	/// </summary>
	public event PropertyChangedEventHandler PropertyChanged
	{
		add
		{
			PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
			while (true)
			{
				PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)(object)global::System.Delegate.Combine((global::System.Delegate)(object)propertyChangedEventHandler2, (global::System.Delegate)(object)value);
				propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, 
					value2, propertyChangedEventHandler2);
				if (propertyChangedEventHandler != propertyChangedEventHandler2)
				{
					continue;
				}
				break;
			}
		}
		remove
		{
			PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
			while (true)
			{
				PropertyChangedEventHandler propertyChangedEventHandler2 = propertyChangedEventHandler;
				PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)(object)global::System.Delegate.Remove((global::System.Delegate)(object)propertyChangedEventHandler2, (global::System.Delegate)(object)value);
				propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, 
					value2, propertyChangedEventHandler2);
				if (propertyChangedEventHandler != propertyChangedEventHandler2)
				{
					continue;
				}
				break;
			}
		}
	}

	/// <summary>
	/// Each setter compares against the entity's current value and does nothing on an equal value.
	/// On a change it raises PropertyChanging, writes the entity, then raises PropertyChanged with
	/// the property name, in that order.
	/// </summary>
	[DataMember]
	[Key]
	public int Output_site_person_mc_id
	{
		get
		{
			return Entity.Output_site_person_mc_id;
		}
		set
		{
			if (Entity.Output_site_person_mc_id != value)
			{
				SendPropertyChanging();
				Entity.Output_site_person_mc_id = value;
				SendPropertyChanged("Output_site_person_mc_id");
			}
		}
	}

	[DataMember]
	public int Output_site_person_id
	{
		get
		{
			return Entity.Output_site_person_id;
		}
		set
		{
			if (Entity.Output_site_person_id != value)
			{
				SendPropertyChanging();
				Entity.Output_site_person_id = value;
				SendPropertyChanged("Output_site_person_id");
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

	/// <summary>
	/// For float members, NaN compares unequal to itself, so assigning NaN to a member already
	/// holding NaN raises both events again on every assignment.
	/// </summary>
	[DataMember]
	public float Demand_flow_total
	{
		get
		{
			return Entity.Demand_flow_total;
		}
		set
		{
			if (Entity.Demand_flow_total != value)
			{
				SendPropertyChanging();
				Entity.Demand_flow_total = value;
				SendPropertyChanged("Demand_flow_total");
			}
		}
	}

	[DataMember]
	public float Arrival_flow_total
	{
		get
		{
			return Entity.Arrival_flow_total;
		}
		set
		{
			if (Entity.Arrival_flow_total != value)
			{
				SendPropertyChanging();
				Entity.Arrival_flow_total = value;
				SendPropertyChanged("Arrival_flow_total");
			}
		}
	}

	[DataMember]
	public float Delay_control_average
	{
		get
		{
			return Entity.Delay_control_average;
		}
		set
		{
			if (Entity.Delay_control_average != value)
			{
				SendPropertyChanging();
				Entity.Delay_control_average = value;
				SendPropertyChanged("Delay_control_average");
			}
		}
	}

	/// <summary>
	/// The negated equality behaves exactly like != here, including for NaN.
	/// </summary>
	[DataMember]
	public float Delay_control_average_worstmov
	{
		get
		{
			return Entity.Delay_control_average_worstmov;
		}
		set
		{
			if (!(Entity.Delay_control_average_worstmov == value))
			{
				SendPropertyChanging();
				Entity.Delay_control_average_worstmov = value;
				SendPropertyChanged("Delay_control_average_worstmov");
			}
		}
	}

	[DataMember]
	public float Delay_control_total
	{
		get
		{
			return Entity.Delay_control_total;
		}
		set
		{
			if (Entity.Delay_control_total != value)
			{
				SendPropertyChanging();
				Entity.Delay_control_total = value;
				SendPropertyChanged("Delay_control_total");
			}
		}
	}

	[DataMember]
	public float Stop_rate
	{
		get
		{
			return Entity.Stop_rate;
		}
		set
		{
			if (Entity.Stop_rate != value)
			{
				SendPropertyChanging();
				Entity.Stop_rate = value;
				SendPropertyChanged("Stop_rate");
			}
		}
	}

	[DataMember]
	public float Stops_total
	{
		get
		{
			return Entity.Stops_total;
		}
		set
		{
			if (Entity.Stops_total != value)
			{
				SendPropertyChanging();
				Entity.Stops_total = value;
				SendPropertyChanged("Stops_total");
			}
		}
	}

	[DataMember]
	public float Proportion_queued
	{
		get
		{
			return Entity.Proportion_queued;
		}
		set
		{
			if (Entity.Proportion_queued != value)
			{
				SendPropertyChanging();
				Entity.Proportion_queued = value;
				SendPropertyChanged("Proportion_queued");
			}
		}
	}

	[DataMember]
	public float Travel_distance_total
	{
		get
		{
			return Entity.Travel_distance_total;
		}
		set
		{
			if (Entity.Travel_distance_total != value)
			{
				SendPropertyChanging();
				Entity.Travel_distance_total = value;
				SendPropertyChanged("Travel_distance_total");
			}
		}
	}

	[DataMember]
	public float Travel_distance_average
	{
		get
		{
			return Entity.Travel_distance_average;
		}
		set
		{
			if (Entity.Travel_distance_average != value)
			{
				SendPropertyChanging();
				Entity.Travel_distance_average = value;
				SendPropertyChanged("Travel_distance_average");
			}
		}
	}

	[DataMember]
	public float Travel_time_total
	{
		get
		{
			return Entity.Travel_time_total;
		}
		set
		{
			if (Entity.Travel_time_total != value)
			{
				SendPropertyChanging();
				Entity.Travel_time_total = value;
				SendPropertyChanged("Travel_time_total");
			}
		}
	}

	[DataMember]
	public float Travel_time_average
	{
		get
		{
			return Entity.Travel_time_average;
		}
		set
		{
			if (Entity.Travel_time_average != value)
			{
				SendPropertyChanging();
				Entity.Travel_time_average = value;
				SendPropertyChanged("Travel_time_average");
			}
		}
	}

	[DataMember]
	public float Travel_speed
	{
		get
		{
			return Entity.Travel_speed;
		}
		set
		{
			if (Entity.Travel_speed != value)
			{
				SendPropertyChanging();
				Entity.Travel_speed = value;
				SendPropertyChanged("Travel_speed");
			}
		}
	}

	[DataMember]
	public float Operating_cost_total
	{
		get
		{
			return Entity.Operating_cost_total;
		}
		set
		{
			if (Entity.Operating_cost_total != value)
			{
				SendPropertyChanging();
				Entity.Operating_cost_total = value;
				SendPropertyChanged("Operating_cost_total");
			}
		}
	}

	[DataMember]
	public float Performance_index
	{
		get
		{
			return Entity.Performance_index;
		}
		set
		{
			if (!(Entity.Performance_index == value))
			{
				SendPropertyChanging();
				Entity.Performance_index = value;
				SendPropertyChanged("Performance_index");
			}
		}
	}

	[DataMember]
	public float Operating_cost_rate
	{
		get
		{
			return Entity.Operating_cost_rate;
		}
		set
		{
			if (Entity.Operating_cost_rate != value)
			{
				SendPropertyChanging();
				Entity.Operating_cost_rate = value;
				SendPropertyChanged("Operating_cost_rate");
			}
		}
	}

	/// <summary>
	/// Assigning a parent detaches this object from any previous parent and attaches it to the new
	/// one. Both the wrapper-side collections and the entity-side collections are updated; null
	/// simply detaches.
	/// </summary>
	public Output_site_person Output_site_person
	{
		get
		{
			return _Output_site_person;
		}
		set
		{
			if (!(_Output_site_person == value))
			{
				SendPropertyChanging();
				// Unlinking order: clear the entity's parent reference, drop the entity from the
				// old parent entity's collection, clear the field, then drop this wrapper from the
				// old parent's wrapper collection.
				Output_site_person output_site_person = _Output_site_person;
				if (output_site_person != null)
				{
					Entity.Output_site_person = null;
					output_site_person.Entity.Output_site_person_mcs.Remove(Entity);
					_Output_site_person = null;
					output_site_person.Output_site_person_mcs.Remove(this);
				}
				_Output_site_person = value;
				if (value != null)
				{
					// Any other wrapper around the same entity is removed first, so the parent's
					// wrapper collection holds at most one wrapper per entity before this one is
					// added.
					value.Output_site_person_mcs.RemoveWhere(o => o.Entity == Entity);
					value.Output_site_person_mcs.Add(this);
					// The entity link is written only when it differs. For example, if the entity
					// already points at value.Entity, the entity is not added a second time to
					// that parent entity's collection.
					if (Entity.Output_site_person != value.Entity)
					{
						Entity.Output_site_person = value.Entity;
						value.Entity.Output_site_person_mcs.Add(Entity);
					}
				}
				SendPropertyChanged("Output_site_person");
			}
		}
	}

	/// <summary>
	/// Builds the shared empty-name changing arguments once for all instances.
	/// </summary>
	static Output_site_person_mc()
	{
		emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	}

	public Output_site_person_mc()
	{
		Initialize();
	}

	/// <summary>
	/// Passing null behaves like the parameterless constructor and wraps a freshly created entity.
	/// </summary>
	public Output_site_person_mc(AlroVex.SI.Entities.ProjectDB.Output_site_person_mc entity)
	{
		Initialize(entity);
	}

	private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_site_person_mc entity = null)
	{
		Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_site_person_mc();
	}

	/// <summary>
	/// The data-contract serializer does not run constructors. Without this call Entity would be
	/// null, and the first DataMember setter would throw when it reads Entity to compare values.
	/// </summary>
	[OnDeserializing]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void OnDeserializing(StreamingContext context)
	{
		Initialize();
	}

	/// <summary>
	/// Always sends the shared empty-name arguments; overriders that need the property name would
	/// have to obtain it some other way.
	/// </summary>
	protected virtual void SendPropertyChanging()
	{
		if (_propertyChanging != null)
		{
			_propertyChanging(this, emptyChangingEventArgs);
		}
	}

	/// <summary>
	/// Unlike the changing event, each call creates new arguments carrying the specific property
	/// name.
	/// </summary>
	protected virtual void SendPropertyChanged(string propertyName)
	{
		if (_propertyChanged != null)
		{
			_propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
}
