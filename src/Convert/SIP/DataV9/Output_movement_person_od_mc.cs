/*
 * Wraps a ProjectDB entity as a data-contract object whose scalar properties read and write
 * straight through to that entity. Each setter raises PropertyChanging before the write and
 * PropertyChanged after it, but only when the new value differs from the stored one. Both
 * constructors and the deserialization hook go through Initialize, so Entity is set before any
 * property is used. The parent navigation property keeps two graphs in step: the wrapper
 * collections and the entity collections. Changing the parent detaches this object from the old
 * parent in both graphs and then attaches it to the new one.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	[DataContract(IsReference = true)]
	public class Output_movement_person_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One instance is shared by every object, so PropertyChanging always carries an empty
		/// property name and handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		/// <summary>
		/// This is the parent wrapper on this side only. The entity's own parent reference is
		/// stored separately, and the Output_movement_person_od setter keeps the two aligned. This
		/// field has no DataMember attribute, so it is not serialized.
		/// </summary>
		private Output_movement_person_od _Output_movement_person_od;

		public Output_movement_person_od_mc()
		{
			Initialize(null);
		}

		public Output_movement_person_od_mc(AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc entity)
		{
			Initialize(entity);
		}

		/// <summary>
		/// This is the backing store for every DataMember property. Each getter dereferences it, so
		/// it must never be null, which Initialize ensures.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc Entity { get; set; }

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Each setter passes its own property name as a string literal, so renaming a property
		/// means updating that literal as well.
		/// </summary>
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[Key]
		[DataMember]
		public int Output_movement_person_od_mc_id
		{
			get
			{
				return Entity.Output_movement_person_od_mc_id;
			}
			set
			{
				// Writing the value already stored does nothing and raises no events.
				if (Entity.Output_movement_person_od_mc_id != value)
				{
					SendPropertyChanging();
					Entity.Output_movement_person_od_mc_id = value;
					SendPropertyChanged("Output_movement_person_od_mc_id");
				}
			}
		}
		[DataMember]
		public int Output_movement_person_od_id
		{
			get
			{
				return Entity.Output_movement_person_od_id;
			}
			set
			{
				if (Entity.Output_movement_person_od_id != value)
				{
					SendPropertyChanging();
					Entity.Output_movement_person_od_id = value;
					SendPropertyChanged("Output_movement_person_od_id");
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
		public bool Calc_exists
		{
			get
			{
				return Entity.Calc_exists;
			}
			set
			{
				if (Entity.Calc_exists != value)
				{
					SendPropertyChanging();
					Entity.Calc_exists = value;
					SendPropertyChanged("Calc_exists");
				}
			}
		}
		[DataMember]
		public float Demand_flow_total
		{
			get
			{
				return Entity.Demand_flow_total;
			}
			set
			{
				// Float != treats NaN as unequal to itself, so assigning NaN to a property that
				// already holds NaN writes again and raises both events every time.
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
		[DataMember]
		public float Delay_control_average_worstmov
		{
			get
			{
				return Entity.Delay_control_average_worstmov;
			}
			set
			{
				if (Entity.Delay_control_average_worstmov != value)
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
				if (Entity.Performance_index != value)
				{
					SendPropertyChanging();
					Entity.Performance_index = value;
					SendPropertyChanged("Performance_index");
				}
			}
		}

		public Output_movement_person_od Output_movement_person_od
		{
			get
			{
				return _Output_movement_person_od;
			}
			set
			{
				// This is a reference comparison, so assigning the parent that is already set is a
				// silent no-op.
				if (_Output_movement_person_od != value)
				{
					SendPropertyChanging();
					// The old parent is captured before the field is overwritten, because it is
					// needed to unlink this object from that parent's collections.
					Output_movement_person_od previous = _Output_movement_person_od;
					if (previous != null)
					{
						// Unlinking happens in both graphs: first the entity's parent reference
						// and its membership in the old parent entity's collection, then this
						// wrapper's field and its membership in the old parent wrapper's
						// collection.
						Entity.Output_movement_person_od = null;
						previous.Entity.Output_movement_person_od_mcs.Remove(Entity);
						_Output_movement_person_od = null;
						previous.Output_movement_person_od_mcs.Remove(this);
					}
					_Output_movement_person_od = value;
					if (value != null)
					{
						// Any wrapper already registered for the same entity is dropped from the
						// new parent's set first. This leaves the set with one wrapper per entity
						// once this one is added.
						value.Output_movement_person_od_mcs.RemoveWhere(o => o.Entity == Entity);
						value.Output_movement_person_od_mcs.Add(this);
						// The entity link is written only if it points elsewhere. For example, an
						// entity loaded with its parent already set to value.Entity needs only the
						// wrapper collection updated, and this check stops the entity being added
						// to the parent entity's collection a second time.
						if (Entity.Output_movement_person_od != value.Entity)
						{
							Entity.Output_movement_person_od = value.Entity;
							value.Entity.Output_movement_person_od_mcs.Add(Entity);
						}
					}
					// When value is null, this object is detached from both graphs, nothing new is
					// attached, and PropertyChanged still fires.
					SendPropertyChanged("Output_movement_person_od");
				}
			}
		}

		/// <summary>
		/// A null entity is replaced with a new empty one, so the parameterless constructor
		/// produces an object whose values all start at their defaults: 0, 0f and false.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc entity = null)
		{
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc();
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so without this hook Entity would be
		/// null and the DataMember setters it calls during deserialization would throw a
		/// NullReferenceException.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize(null);
		}
	}
}
