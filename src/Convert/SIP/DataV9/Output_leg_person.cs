/*
 * Wraps a ProjectDB output-leg-person entity so it can be serialized as a data contract and bound
 * with change notification. Each scalar property reads from and writes to the wrapped entity,
 * raising PropertyChanging and then PropertyChanged only when the new value differs from the
 * stored one. Both constructors and the deserialization hook pass through Initialize, so an entity
 * exists before any property is touched. The Outputset property links the wrapper to its parent
 * and keeps two levels in step: the wrapper-side Output_leg_persons collection and the entity-side
 * one.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Runtime.Serialization;
	
	[DataContract(IsReference = true)]
	public partial class Output_leg_person : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One shared instance with an empty property name, so PropertyChanging never says which
		/// property is about to change; handlers needing the name must wait for PropertyChanged.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Every data-member property dereferences this without a null check, so it must be set
		/// before any getter or setter runs.
		/// </summary>
		private AlroVex.SI.Entities.ProjectDB.Output_leg_person entity;

		/// <summary>
		/// Parent link held at wrapper level, separate from the entity's own Outputset reference;
		/// the Outputset setter keeps the two aligned.
		/// </summary>
		private Outputset _Outputset;
		
		/// <summary>
		/// Passing null makes Initialize create a fresh, empty entity.
		/// </summary>
		public Output_leg_person()
		{
			this.Initialize(null);
		}
		
		/// <summary>
		/// Wraps an existing entity without copying it, so changes made through this wrapper land
		/// on that same entity instance.
		/// </summary>
		public Output_leg_person(AlroVex.SI.Entities.ProjectDB.Output_leg_person entity)
		{
			this.Initialize(entity);
		}
		
		/// <summary>
		/// Internal so the parent wrapper can reach the entity when it syncs entity-level
		/// collections.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_leg_person Entity
		{
			get
			{
				return this.entity;
			}
			set
			{
				this.entity = value;
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		[DataMember]
		[Key]
		public int Output_leg_person_id
		{
			get
			{
				return this.Entity.Output_leg_person_id;
			}
			set
			{
				// Setting an equal value is a no-op: no events and no write.
				if ((this.Entity.Output_leg_person_id != value))
				{
					// Changing is raised before the write and Changed after it, so listeners see
					// the old value first and the new one second.
					this.SendPropertyChanging();
					this.Entity.Output_leg_person_id = value;
					this.SendPropertyChanged("Output_leg_person_id");
				}
			}
		}
		
		[DataMember]
		public int Outputset_id
		{
			get
			{
				return this.Entity.Outputset_id;
			}
			set
			{
				if ((this.Entity.Outputset_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Outputset_id = value;
					this.SendPropertyChanged("Outputset_id");
				}
			}
		}
		
		[DataMember]
		public int Orientation
		{
			get
			{
				return this.Entity.Orientation;
			}
			set
			{
				if ((this.Entity.Orientation != value))
				{
					this.SendPropertyChanging();
					this.Entity.Orientation = value;
					this.SendPropertyChanged("Orientation");
				}
			}
		}
		
		[DataMember]
		public float Demand_flow_total
		{
			get
			{
				return this.Entity.Demand_flow_total;
			}
			set
			{
				// For float properties the != test is always true when either value is NaN, so
				// assigning NaN raises both events on every set.
				if ((this.Entity.Demand_flow_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Demand_flow_total = value;
					this.SendPropertyChanged("Demand_flow_total");
				}
			}
		}
		
		[DataMember]
		public float Arrival_flow_total
		{
			get
			{
				return this.Entity.Arrival_flow_total;
			}
			set
			{
				if ((this.Entity.Arrival_flow_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Arrival_flow_total = value;
					this.SendPropertyChanged("Arrival_flow_total");
				}
			}
		}
		
		[DataMember]
		public float Delay_control_average
		{
			get
			{
				return this.Entity.Delay_control_average;
			}
			set
			{
				if ((this.Entity.Delay_control_average != value))
				{
					this.SendPropertyChanging();
					this.Entity.Delay_control_average = value;
					this.SendPropertyChanged("Delay_control_average");
				}
			}
		}
		
		[DataMember]
		public float Delay_control_average_worstmov
		{
			get
			{
				return this.Entity.Delay_control_average_worstmov;
			}
			set
			{
				if ((this.Entity.Delay_control_average_worstmov != value))
				{
					this.SendPropertyChanging();
					this.Entity.Delay_control_average_worstmov = value;
					this.SendPropertyChanged("Delay_control_average_worstmov");
				}
			}
		}
		
		[DataMember]
		public float Delay_control_total
		{
			get
			{
				return this.Entity.Delay_control_total;
			}
			set
			{
				if ((this.Entity.Delay_control_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Delay_control_total = value;
					this.SendPropertyChanged("Delay_control_total");
				}
			}
		}
		
		[DataMember]
		public float Stop_rate
		{
			get
			{
				return this.Entity.Stop_rate;
			}
			set
			{
				if ((this.Entity.Stop_rate != value))
				{
					this.SendPropertyChanging();
					this.Entity.Stop_rate = value;
					this.SendPropertyChanged("Stop_rate");
				}
			}
		}
		
		[DataMember]
		public float Stops_total
		{
			get
			{
				return this.Entity.Stops_total;
			}
			set
			{
				if ((this.Entity.Stops_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Stops_total = value;
					this.SendPropertyChanged("Stops_total");
				}
			}
		}
		
		[DataMember]
		public float Proportion_queued
		{
			get
			{
				return this.Entity.Proportion_queued;
			}
			set
			{
				if ((this.Entity.Proportion_queued != value))
				{
					this.SendPropertyChanging();
					this.Entity.Proportion_queued = value;
					this.SendPropertyChanged("Proportion_queued");
				}
			}
		}
		
		[DataMember]
		public float Travel_distance_total
		{
			get
			{
				return this.Entity.Travel_distance_total;
			}
			set
			{
				if ((this.Entity.Travel_distance_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Travel_distance_total = value;
					this.SendPropertyChanged("Travel_distance_total");
				}
			}
		}
		
		[DataMember]
		public float Travel_distance_average
		{
			get
			{
				return this.Entity.Travel_distance_average;
			}
			set
			{
				if ((this.Entity.Travel_distance_average != value))
				{
					this.SendPropertyChanging();
					this.Entity.Travel_distance_average = value;
					this.SendPropertyChanged("Travel_distance_average");
				}
			}
		}
		
		[DataMember]
		public float Travel_time_total
		{
			get
			{
				return this.Entity.Travel_time_total;
			}
			set
			{
				if ((this.Entity.Travel_time_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Travel_time_total = value;
					this.SendPropertyChanged("Travel_time_total");
				}
			}
		}
		
		[DataMember]
		public float Travel_time_average
		{
			get
			{
				return this.Entity.Travel_time_average;
			}
			set
			{
				if ((this.Entity.Travel_time_average != value))
				{
					this.SendPropertyChanging();
					this.Entity.Travel_time_average = value;
					this.SendPropertyChanged("Travel_time_average");
				}
			}
		}
		
		[DataMember]
		public float Travel_speed
		{
			get
			{
				return this.Entity.Travel_speed;
			}
			set
			{
				if ((this.Entity.Travel_speed != value))
				{
					this.SendPropertyChanging();
					this.Entity.Travel_speed = value;
					this.SendPropertyChanged("Travel_speed");
				}
			}
		}
		
		[DataMember]
		public float Operating_cost_total
		{
			get
			{
				return this.Entity.Operating_cost_total;
			}
			set
			{
				if ((this.Entity.Operating_cost_total != value))
				{
					this.SendPropertyChanging();
					this.Entity.Operating_cost_total = value;
					this.SendPropertyChanged("Operating_cost_total");
				}
			}
		}
		
		[DataMember]
		public float Performance_index
		{
			get
			{
				return this.Entity.Performance_index;
			}
			set
			{
				if ((this.Entity.Performance_index != value))
				{
					this.SendPropertyChanging();
					this.Entity.Performance_index = value;
					this.SendPropertyChanged("Performance_index");
				}
			}
		}
		
		public Outputset Outputset
		{
			get
			{
				return this._Outputset;
			}
			set
			{
				// Skips all work, including both events, when the same parent is assigned again.
				if ((this._Outputset != value))
				{
					this.SendPropertyChanging();
					Outputset previousValue = this._Outputset;
					bool hasPreviousValue = (previousValue != null);
					// Detaches from the old parent at both levels: clears the entity's reference,
					// removes the entity from the old parent's entity collection, clears the
					// wrapper field, then removes this wrapper from the old parent's wrapper
					// collection.
					if (hasPreviousValue)
					{
						this.Entity.Outputset = null;
						previousValue.Entity.Output_leg_persons.Remove(this.Entity);
						this._Outputset = null;
						previousValue.Output_leg_persons.Remove(this);
					}
					// Assigning null stops here after the detach, leaving this wrapper and its
					// entity with no parent.
					this._Outputset = value;
					bool hasCurrentValue = (value != null);
					if (hasCurrentValue)
					{
						// Drops any other wrapper around the same entity before adding this one,
						// so the parent's wrapper collection holds at most one wrapper per entity.
						value.Output_leg_persons.RemoveWhere(o => o.Entity == Entity);
						value.Output_leg_persons.Add(this);
						// The entity-level link is written only when it differs; an entity already
						// pointing at value.Entity is not added to value.Entity.Output_leg_persons
						// a second time.
						if ((this.Entity.Outputset != value.Entity))
						{
							this.Entity.Outputset = value.Entity;
							value.Entity.Output_leg_persons.Add(Entity);
						}
					}
					this.SendPropertyChanged("Outputset");
				}
			}
		}
		
		/// <summary>
		/// The default null lets OnDeserializing call this with no argument; any null input is
		/// replaced by a new entity.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_leg_person entity=null)
		{
			if ((entity == null))
			{
				entity = new AlroVex.SI.Entities.ProjectDB.Output_leg_person();
			}
			this.Entity = entity;
		}
		
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context)
		{
			// The data-contract serializer builds the object without running a constructor, so
			// without this call Entity would be null and the first restored DataMember setter
			// would throw a NullReferenceException.
			this.Initialize();
		}
	}
}
