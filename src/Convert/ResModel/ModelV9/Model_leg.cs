/*
 * Wraps a database row for a model leg in a serializable object that raises change notifications.
 * Each data property reads and writes straight through to the wrapped entity, and a write raises
 * PropertyChanging before and PropertyChanged after only when the new value differs from the
 * stored one. The Model property keeps two parent links in step: the wrapper's parent with its
 * Model_legs collection, and the entity's parent with its own collection. Both construction and
 * deserialization go through Initialize, so a wrapped entity exists before any property is
 * touched.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9;

[DataContract(IsReference = true)]
public class Model_leg : INotifyPropertyChanging,
                         INotifyPropertyChanged
{
	/// <summary>
	/// One shared instance with an empty name is used for every PropertyChanging raise, so
	/// listeners of that event cannot tell which property is about to change.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AlroVex.SI.Entities.ResourcesDB.Model_leg
		_Model_leg;
	/// <summary>
	/// Wrapper-level parent, kept separately from the entity's own Model reference and kept in sync
	/// by the Model setter.
	/// </summary>
	private Model _Model;
	public Model_leg()
	{
		Initialize();
	}

	/// <summary>
	/// A null entity is replaced with a new empty one by Initialize.
	/// </summary>
	public Model_leg(global::AlroVex.SI.Entities.ResourcesDB.Model_leg entity)
	{
		Initialize(entity);
	}

	/// <summary>
	/// Every data property reads and writes through this object, so replacing it swaps all values
	/// at once without raising any change event.
	/// </summary>
	internal global::AlroVex.SI.Entities.ResourcesDB.Model_leg Entity
	{
		get
		{
			return _Model_leg;
		}
		set
		{
			_Model_leg = value;
		}
	}

	public event PropertyChangingEventHandler PropertyChanging;

	public event PropertyChangedEventHandler PropertyChanged;

	protected virtual void SendPropertyChanging()
	{
		if (this.PropertyChanging != null)
		{
			this.PropertyChanging(this, emptyChangingEventArgs);
		}
	}

	/// <summary>
	/// Unlike the changing event, a new args object carrying the property name is built for each
	/// raise.
	/// </summary>
	protected virtual void SendPropertyChanged(string propertyName)
	{
		if (this.PropertyChanged != null)
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// Assigning the current value raises no events, and every scalar property below follows the
	/// same pattern.
	/// </summary>
	[global::System.ComponentModel.DataAnnotations.Key]
	[DataMember]
	public int Model_leg_id
	{
		get
		{
			return Entity.Model_leg_id;
		}
		set
		{
			if (Entity.Model_leg_id != value)
			{
				SendPropertyChanging();
				Entity.Model_leg_id = value;
				SendPropertyChanged("Model_leg_id");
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
	public float Approach_distance
	{
		get
		{
			return Entity.Approach_distance;
		}
		set
		{
			// The float comparison is exact, so 1.0f to 1.0000001f counts as a change, and because
			// NaN != NaN, assigning NaN raises both events every time.
			if (Entity.Approach_distance != value)
			{
				SendPropertyChanging();
				Entity.Approach_distance = value;
				SendPropertyChanged("Approach_distance");
			}
		}
	}

	[DataMember]
	public bool Exit_distance_user
	{
		get
		{
			return Entity.Exit_distance_user;
		}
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

	[DataMember]
	public float Exit_distance
	{
		get
		{
			return Entity.Exit_distance;
		}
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

	[DataMember]
	public bool Extra_bunching_user
	{
		get
		{
			return Entity.Extra_bunching_user;
		}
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

	[DataMember]
	public float Extra_bunching
	{
		get
		{
			return Entity.Extra_bunching;
		}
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

	[DataMember]
	public float Area_type_factor
	{
		get
		{
			return Entity.Area_type_factor;
		}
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

	[DataMember]
	public float Driver_population_adjustment
	{
		get
		{
			return Entity.Driver_population_adjustment;
		}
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

	[DataMember]
	public bool Is_departure_headway_awsc_applied
	{
		get
		{
			return Entity.Is_departure_headway_awsc_applied;
		}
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

	[DataMember]
	public bool Is_uturn_before_intersection
	{
		get
		{
			return Entity.Is_uturn_before_intersection;
		}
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

	[DataMember]
	public bool Is_uturn_before_intersection_excluded_from_signal_analysis
	{
		get
		{
			return Entity.Is_uturn_before_intersection_excluded_from_signal_analysis;
		}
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

	[DataMember]
	public bool Extra_bunching_nw_user
	{
		get
		{
			return Entity.Extra_bunching_nw_user;
		}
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

	[DataMember]
	public float Extra_bunching_nw
	{
		get
		{
			return Entity.Extra_bunching_nw;
		}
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

	public Model Model
	{
		get
		{
			return _Model;
		}
		set
		{
			// Assigning the same parent again does nothing.
			if (_Model != value)
			{
				SendPropertyChanging();
				// The old parent is detached on both levels: the entity link is cleared, the
				// entity is removed from the old parent entity's collection, _Model is nulled, and
				// only then is this wrapper removed from the old parent's wrapper collection.
				Model _Model2 = _Model;
				if (_Model2 != null)
				{
					Entity.Model = null;
					_Model2.Entity.Model_legs.Remove(Entity);
					_Model = null;
					_Model2.Model_legs.Remove(this);
				}
				_Model = value;
				if (value != null)
				{
					// This wrapper is always added to the new parent's collection, but the entity
					// link is set only when it does not already point at value.Entity, so an
					// entity loaded already linked to that parent is not added to its collection a
					// second time.
					value.Model_legs.Add(this);
					if (Entity.Model != value.Entity)
					{
						Entity.Model = value.Entity;
						value.Entity.Model_legs.Add(Entity);
					}
				}
				SendPropertyChanged("Model");
			}
		}
	}

	/// <summary>
	/// With the default null argument, a fresh entity is created.
	/// </summary>
	private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_leg entity = null)
	{
		Entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_leg();
	}

	/// <summary>
	/// DataContract deserialization skips constructors, so this creates the entity before the
	/// DataMember setters run; without it, their comparisons would dereference a null Entity.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[OnDeserializing]
	public void OnDeserializing(StreamingContext context)
	{
		Initialize();
	}
}
