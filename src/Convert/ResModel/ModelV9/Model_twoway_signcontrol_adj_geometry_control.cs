/*
 * Wraps a database entity record and exposes its columns as properties that raise change
 * notifications and can be serialized as a data contract. Each setter writes through to the
 * wrapped entity, raising PropertyChanging before the write and PropertyChanged after it. The
 * Model property keeps the owner link in step at two levels: the wrapper's own collections and the
 * underlying entity's collections. Initialize supplies the backing entity, from either constructor
 * or just before deserialization.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9;

[System.Runtime.Serialization.DataContract(IsReference = true)]
public class Model_twoway_signcontrol_adj_geometry_control : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
{

	/// <summary>
	/// A single shared instance with an empty property name, built in the static constructor, so
	/// PropertyChanging never identifies which property is about to change.
	/// </summary>
	private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

	private Model _Model;

	public Model_twoway_signcontrol_adj_geometry_control()
	{
		Initialize();
	}

	public Model_twoway_signcontrol_adj_geometry_control(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control entity)
	{
		Initialize(entity);
	}

	internal AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control Entity { get; set; }

	public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

	public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

	protected virtual void SendPropertyChanging()
	{
		if (PropertyChanging != null)
		{
			PropertyChanging(this, emptyChangingEventArgs);
		}
	}

	protected virtual void SendPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}

	[System.ComponentModel.DataAnnotations.Key]
	[System.Runtime.Serialization.DataMember]
	public int Model_twoway_signcontrol_adj_geometry_control_id
	{
		get
		{
			return Entity.Model_twoway_signcontrol_adj_geometry_control_id;
		}
		set
		{
			// Assigning the current value is a no-op: no events fire and the entity is untouched.
			if (Entity.Model_twoway_signcontrol_adj_geometry_control_id != value)
			{
				SendPropertyChanging();
				Entity.Model_twoway_signcontrol_adj_geometry_control_id = value;
				SendPropertyChanged("Model_twoway_signcontrol_adj_geometry_control_id");
			}
		}
	}

	[System.Runtime.Serialization.DataMember]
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

	[System.Runtime.Serialization.DataMember]
	public int Type
	{
		get
		{
			return Entity.Type;
		}
		set
		{
			if (Entity.Type != value)
			{
				SendPropertyChanging();
				Entity.Type = value;
				SendPropertyChanged("Type");
			}
		}
	}

	[System.Runtime.Serialization.DataMember]
	public float Critical_gap_adj
	{
		get
		{
			return Entity.Critical_gap_adj;
		}
		set
		{
			// Exact float comparison, so any bit-level difference counts as a change and raises
			// both events.
			if (Entity.Critical_gap_adj != value)
			{
				SendPropertyChanging();
				Entity.Critical_gap_adj = value;
				SendPropertyChanged("Critical_gap_adj");
			}
		}
	}

	[System.Runtime.Serialization.DataMember]
	public float Followup_headway_adj
	{
		get
		{
			return Entity.Followup_headway_adj;
		}
		set
		{
			if (Entity.Followup_headway_adj != value)
			{
				SendPropertyChanging();
				Entity.Followup_headway_adj = value;
				SendPropertyChanged("Followup_headway_adj");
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
			if (_Model != value)
			{
				SendPropertyChanging();
				// The old owner is held in a local so both of its collections can still be reached
				// after _Model is cleared.
				Model model = _Model;
				if (model != null)
				{
					// The entity-level link is removed before the wrapper-level link, so the two
					// stay in step on detach.
					Entity.Model = null;
					model.Entity.Model_twoway_signcontrol_adj_geometry_controls.Remove(Entity);
					_Model = null;
					model.Model_twoway_signcontrol_adj_geometry_controls.Remove(this);
				}
				// With a null value the old links are removed and nothing new is added, leaving
				// the record unowned.
				_Model = value;
				if (value != null)
				{
					value.Model_twoway_signcontrol_adj_geometry_controls.Add(this);
					// The entity link is set only when it does not already point at the new
					// owner's entity, which avoids adding the entity twice to that collection.
					if (Entity.Model != value.Entity)
					{
						Entity.Model = value.Entity;
						value.Entity.Model_twoway_signcontrol_adj_geometry_controls.Add(Entity);
					}
				}
				SendPropertyChanged("Model");
			}
		}
	}

	private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control? entity = null)
	{
		// A null argument yields a fresh, empty entity, so every accessor has a backing record.
		Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control();
	}

	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	[System.Runtime.Serialization.OnDeserializing]
	public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
	{
		// Data-contract deserialization skips constructors, so the entity must exist here before
		// the DataMember setters write into it.
		Initialize();
	}

	static Model_twoway_signcontrol_adj_geometry_control()
	{
		emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
	}
}
