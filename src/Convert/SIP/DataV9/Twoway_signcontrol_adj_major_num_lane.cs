/*
 * Wraps a project database entity in a data-contract object that raises change notifications. Each
 * scalar property reads and writes straight through to the wrapped entity. A write fires
 * PropertyChanging before it and PropertyChanged after it, but only when the value differs. The
 * Site property keeps the wrapper collections and the entity collections of the old and new sites
 * in step. Before members are restored during deserialization, a blank entity is created, because
 * the entity itself is not a data member.
 */
namespace AlroVex.SI.Convert.SIP.DataV9;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;
using Twoway_signcontrol_adj_major_num_lane_db_m = AlroVex.SI.Entities.ProjectDB.Twoway_signcontrol_adj_major_num_lane;

[DataContract(IsReference = true)]
public class Twoway_signcontrol_adj_major_num_lane : INotifyPropertyChanging, INotifyPropertyChanged
{

	#region Fields

	/// <summary>
	/// One shared instance with an empty name is reused for every PropertyChanging raise, so
	/// listeners are not told which property is changing.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
	/// <summary>
	/// This is the backing store for every data-member property, so it must be non-null before any
	/// of them is read or written.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)] private Twoway_signcontrol_adj_major_num_lane_db_m _Entity;
	private Site _Site;


	#endregion

	#region Constructors

	public Twoway_signcontrol_adj_major_num_lane()
	{
		Initialize();
	}

	public Twoway_signcontrol_adj_major_num_lane(Twoway_signcontrol_adj_major_num_lane_db_m entity)
	{
		// A null entity falls back to a new blank one inside Initialize.
		Initialize(entity);
	}

	#endregion

	#region Events

	public event PropertyChangingEventHandler PropertyChanging;

	public event PropertyChangedEventHandler PropertyChanged;

	protected virtual void SendPropertyChanging()
	{
		if ((PropertyChanging != null))
		{
			PropertyChanging(this, emptyChangingEventArgs);
		}
	}

	protected virtual void SendPropertyChanged(string propertyName)
	{
		if ((PropertyChanged != null))
		{
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	#endregion

	#region Properties

	internal Twoway_signcontrol_adj_major_num_lane_db_m Entity
	{
		get
		{
			return _Entity;
		}
		set
		{
			_Entity = value;
		}
	}

	[Key]
	[DataMember]
	public int Twoway_signcontrol_adj_major_num_lane_id
	{
		get
		{
			return Entity.Twoway_signcontrol_adj_major_num_lane_id;
		}
		set
		{
			// Writing an equal value raises no events and leaves the entity untouched; every other
			// scalar setter follows the same rule.
			if ((Entity.Twoway_signcontrol_adj_major_num_lane_id != value))
			{
				SendPropertyChanging();
				Entity.Twoway_signcontrol_adj_major_num_lane_id = value;
				SendPropertyChanged("Twoway_signcontrol_adj_major_num_lane_id");
			}
		}
	}

	[DataMember]
	public int Site_id
	{
		get
		{
			return Entity.Site_id;
		}
		set
		{
			if ((Entity.Site_id != value))
			{
				SendPropertyChanging();
				Entity.Site_id = value;
				SendPropertyChanged("Site_id");
			}
		}
	}

	[DataMember]
	public int Major_num_lane
	{
		get
		{
			return Entity.Major_num_lane;
		}
		set
		{
			if ((Entity.Major_num_lane != value))
			{
				SendPropertyChanging();
				Entity.Major_num_lane = value;
				SendPropertyChanged("Major_num_lane");
			}
		}
	}

	[DataMember]
	public int Movement_type
	{
		get
		{
			return Entity.Movement_type;
		}
		set
		{
			if ((Entity.Movement_type != value))
			{
				SendPropertyChanging();
				Entity.Movement_type = value;
				SendPropertyChanged("Movement_type");
			}
		}
	}

	[DataMember]
	public float Critical_gap_adj
	{
		get
		{
			return Entity.Critical_gap_adj;
		}
		set
		{
			// The comparison is exact, and NaN never equals itself, so assigning NaN raises both
			// events every time.
			if ((Entity.Critical_gap_adj != value))
			{
				SendPropertyChanging();
				Entity.Critical_gap_adj = value;
				SendPropertyChanged("Critical_gap_adj");
			}
		}
	}

	[DataMember]
	public float Followup_headway_adj
	{
		get
		{
			return Entity.Followup_headway_adj;
		}
		set
		{
			if ((Entity.Followup_headway_adj != value))
			{
				SendPropertyChanging();
				Entity.Followup_headway_adj = value;
				SendPropertyChanged("Followup_headway_adj");
			}
		}
	}

	public Site Site
	{
		get
		{
			return this._Site;
		}
		set
		{
			if ((this._Site != value))
			{
				SendPropertyChanging();
				// The old site is held in a local because _Site is cleared before this wrapper is
				// removed from that site's collection.
				var thisSite = this._Site;
				if ((thisSite != null))
				{
					// This detaches from the old site at the entity level first, then at the
					// wrapper level.
					Entity.Site = null;
					thisSite.Entity.Twoway_signcontrol_adj_major_num_lanes.Remove(Entity);
					_Site = null;
					thisSite.Twoway_signcontrol_adj_major_num_lanes.Remove(this);
				}
				_Site = value;
				if ((value != null))
				{
					// Any other wrapper around the same entity is dropped first, so the new site
					// keeps one wrapper per entity.
					value.Twoway_signcontrol_adj_major_num_lanes.RemoveWhere(o => o.Entity == Entity);
					value.Twoway_signcontrol_adj_major_num_lanes.Add(this);
					// This check stops the entity from being added twice when it already points at
					// the new site's entity.
					if ((Entity.Site != value.Entity))
					{
						Entity.Site = value.Entity;
						value.Entity.Twoway_signcontrol_adj_major_num_lanes.Add(Entity);
					}
				}
				SendPropertyChanged("Site");
			}
		}
	}
	#endregion

	#region Methods

	private void Initialize(Twoway_signcontrol_adj_major_num_lane_db_m entity = null)
	{
		Entity = entity ?? new Twoway_signcontrol_adj_major_num_lane_db_m();
	}

	/// <summary>
	/// Data-contract deserialization skips constructors, so without this Entity would be null and
	/// restoring the first member would throw.
	/// </summary>
	[OnDeserializing]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public void OnDeserializing(StreamingContext context)
	{
		Initialize();
	}
	#endregion
}
