/*
 * Wraps one pedestrian site output record from the project database as a data-contract object that
 * raises change notifications. Each persisted property reads and writes straight through to the
 * wrapped entity. A setter acts only when the new value differs: it raises PropertyChanging,
 * writes the entity, then raises PropertyChanged with the property name. The Outputset association
 * keeps two graphs in step: this wrapper in the parent wrapper's collection, and the entity in the
 * parent entity's collection. Entity must be non-null before any property is touched, which the
 * constructors and the deserialization hook guarantee through Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Versioning;

namespace AlroVex.SI.Convert.SIP.DataV9
	{
	[DataContract(IsReference = true)]
	public partial class Output_site_pedestrian: INotifyPropertyChanging, INotifyPropertyChanged
		{
		/// <summary>
		/// Holds all of this wrapper's persisted state; no property keeps its own copy, so swapping
		/// this reference changes every value read afterwards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Output_site_pedestrian _Entity;

		/// <summary>
		/// Starts from a new, empty entity so the property getters never dereference null.
		/// </summary>
		public Output_site_pedestrian() 
			{
			Initialize();
			}

		/// <summary>
		/// Wraps an existing entity without copying it, so writes through this wrapper change that
		/// entity. A null argument falls back to a new entity inside Initialize.
		/// </summary>
		public Output_site_pedestrian(Entities.ProjectDB.Output_site_pedestrian entity)
			{
			Initialize(entity);
			}

		 /// <summary>
		 /// Assigning this replaces the underlying record silently, with no change events and no
		 /// update of the Outputset link.
		 /// </summary>
		 internal Entities.ProjectDB.Output_site_pedestrian Entity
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

		#region Notifications

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Every changing event carries the same shared empty-name args, so listeners learn that a
		/// change is coming but not which property.
		/// </summary>
		protected virtual void SendPropertyChanging() 
			{ 
			if ((PropertyChanging != null))
				PropertyChanging(this, emptyChangingEventArgs);
			}
		/// <summary>
		/// Raised only after the entity has been written, so handlers reading the property see the
		/// new value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
			{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}

		#endregion

		/// <summary>
		/// One static instance is reused for every changing event on every wrapper, which avoids an
		/// allocation per set.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		#region Persisted Properties
		
		/// <summary>
		/// Marked as the key; it follows the same compare-then-notify pattern as the other setters
		/// and does no extra uniqueness checking.
		/// </summary>
		[DataMember, Key]
		public Int32 Output_site_pedestrian_id
			{
			get { return Entity.Output_site_pedestrian_id; }
			set 
				{
				// Assigning the value already stored raises no events and leaves the entity
				// untouched.
				if (Entity.Output_site_pedestrian_id != value)
					{
					SendPropertyChanging();
					Entity.Output_site_pedestrian_id = value;
					SendPropertyChanged("Output_site_pedestrian_id");
					}
				}
			}

		[DataMember]
		public System.Int32 Outputset_id
			{
			get { return Entity.Outputset_id; }
			set 
				{
				if (Entity.Outputset_id != value)
					{
					SendPropertyChanging();
					Entity.Outputset_id = value;
					SendPropertyChanged("Outputset_id");
					}
				}
			}

		/// <summary>
		/// Each Single property below repeats the same guard. Because NaN compares unequal to
		/// itself, assigning NaN over a stored NaN still raises both events and rewrites the field.
		/// </summary>
		[DataMember]
		public System.Single Demand_flow_total
			{
			get { return Entity.Demand_flow_total; }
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
		public System.Single Delay_control_average
			{
			get { return Entity.Delay_control_average; }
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
		public System.Single Delay_control_average_worstmov
			{
			get { return Entity.Delay_control_average_worstmov; }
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
		public System.Single Delay_control_total
			{
			get { return Entity.Delay_control_total; }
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
		public System.Int32 Level_of_service
			{
			get { return Entity.Level_of_service; }
			set 
				{
				if (Entity.Level_of_service != value)
					{
					SendPropertyChanging();
					Entity.Level_of_service = value;
					SendPropertyChanged("Level_of_service");
					}
				}
			}

		[DataMember]
		public System.Int32 Level_of_service_worstmov
			{
			get { return Entity.Level_of_service_worstmov; }
			set 
				{
				if (Entity.Level_of_service_worstmov != value)
					{
					SendPropertyChanging();
					Entity.Level_of_service_worstmov = value;
					SendPropertyChanged("Level_of_service_worstmov");
					}
				}
			}

		[DataMember]
		public System.Single Queue_maxback_mean
			{
			get { return Entity.Queue_maxback_mean; }
			set 
				{
				if (Entity.Queue_maxback_mean != value)
					{
					SendPropertyChanging();
					Entity.Queue_maxback_mean = value;
					SendPropertyChanged("Queue_maxback_mean");
					}
				}
			}

		[DataMember]
		public System.Single Queue_dist_maxback_mean
			{
			get { return Entity.Queue_dist_maxback_mean; }
			set 
				{
				if (Entity.Queue_dist_maxback_mean != value)
					{
					SendPropertyChanging();
					Entity.Queue_dist_maxback_mean = value;
					SendPropertyChanged("Queue_dist_maxback_mean");
					}
				}
			}

		[DataMember]
		public System.Single Stop_rate
			{
			get { return Entity.Stop_rate; }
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
		public System.Single Stops_total
			{
			get { return Entity.Stops_total; }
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
		public System.Single Proportion_queued
			{
			get { return Entity.Proportion_queued; }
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
		public System.Single Travel_distance_total
			{
			get { return Entity.Travel_distance_total; }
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
		public System.Single Travel_distance_average
			{
			get { return Entity.Travel_distance_average; }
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
		public System.Single Travel_time_total
			{
			get { return Entity.Travel_time_total; }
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
		public System.Single Travel_time_average
			{
			get { return Entity.Travel_time_average; }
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
		public System.Single Travel_speed
			{
			get { return Entity.Travel_speed; }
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
		public System.Single Operating_cost_total
			{
			get { return Entity.Operating_cost_total; }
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
		public System.Single Deg_satn
			{
			get { return Entity.Deg_satn; }
			set 
				{
				if (Entity.Deg_satn != value)
					{
					SendPropertyChanging();
					Entity.Deg_satn = value;
					SendPropertyChanged("Deg_satn");
					}
				}
			}

		[DataMember]
		public System.Single Performance_index
			{
			get { return Entity.Performance_index; }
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

		[DataMember]
		public System.Single Operating_cost_rate
			{
			get { return Entity.Operating_cost_rate; }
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
		
		#endregion

		#region Associations

		/// <summary>
		/// Not a DataMember, so the link to the parent is not serialized and is absent after
		/// deserialization until it is set again.
		/// </summary>
		public Outputset Outputset
			{
			get { return _Outputset; }
			set
				{
				// Compares wrapper references, not entities. Two different wrappers around the
				// same parent entity therefore count as a change.
				if (_Outputset != value)
					{ 
					SendPropertyChanging();

					// First detaches from the old parent on both sides: the entity link, the old
					// parent entity's collection, this field, and then the old parent wrapper's
					// collection.
					Outputset previousValue = _Outputset;
					if (previousValue != null)
						{
						Entity.Outputset = null;
						previousValue.Entity.Output_site_pedestrians.Remove(Entity); 
						_Outputset = null;
						previousValue.Output_site_pedestrians.Remove(this);
						}
					// The field is set before the new parent's collections are touched, so code
					// reacting to the additions already sees the new parent here.
					_Outputset = value;
					// Assigning null stops after the detach, leaving the wrapper with no parent.
					if (value != null)
						{
						// Drops any other wrapper around this same entity before adding this one.
						// If wrapper A is already in the set and a new wrapper B around the same
						// entity is assigned, A is removed and B added, so the set holds one
						// wrapper per entity.
						value.Output_site_pedestrians.RemoveWhere(o => o.Entity == Entity);
						value.Output_site_pedestrians.Add(this);
						// The entity side is written only when it does not already point at the
						// new parent entity. This skips a duplicate add when the wrapped entity
						// was already attached, for example when it was wrapped with its parent
						// link in place.
						if (Entity.Outputset != value.Entity)
							{
							Entity.Outputset = value.Entity;
							value.Entity.Output_site_pedestrians.Add(Entity);
							}
						}
					SendPropertyChanged("Outputset");
					}
				}
			}

		private Outputset _Outputset;

		#endregion

		#region Initialization and Clone

		/// <summary>
		/// The optional parameter lets the constructors and OnDeserializing share one path; any
		/// null ends up as a new entity.
		/// </summary>
		private void Initialize(Entities.ProjectDB.Output_site_pedestrian entity = null)
			{
			Entity = (entity != null) ? entity : new Entities.ProjectDB.Output_site_pedestrian();
			}

		/// <summary>
		/// Data-contract deserialization does not run constructors, so this creates the entity
		/// before the DataMember values are applied. Without it, each setter would dereference a
		/// null Entity.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
			{
			Initialize();
			}

		#endregion
		}
	}
