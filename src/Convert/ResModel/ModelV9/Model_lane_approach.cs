/*
 * Wraps a ResourcesDB Model_lane_approach entity so that its columns are exposed as data-contract
 * members with change notification. The entity stays the only place the values are stored. Each
 * scalar property reads straight from Entity. When a new value differs, it raises
 * PropertyChanging, writes the entity, then raises PropertyChanged with the property's name. The
 * Model relation keeps two graphs in step: this wrapper sits in the Model wrapper's collection,
 * and the underlying entity sits in the Model entity's collection. Entity must be non-null before
 * any property is touched, and the constructors and the OnDeserializing hook ensure this by
 * creating one when none is supplied.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Diagnostics;
namespace AlroVex.SI.Convert.ResModel.ModelV9{
	/// <summary>
	/// Entité représentant les datas de la table [Model_lane_approach]
	///
	/// NB : Ce code a été généré par un outil.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	public  class Model_lane_approach: global::System.ComponentModel.INotifyPropertyChanged, global::System.ComponentModel.INotifyPropertyChanging
	{
		#region Attributs

		/// <summary>
		/// A single args object is built once in the static constructor and shared by every
		/// instance and every setter, so raising PropertyChanging allocates nothing. Because it is
		/// shared, the changing notification never says which property is about to change;
		/// listeners get the name only from PropertyChanged.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach _Entity;

		/// <summary>
		/// This is the backing delegate for the custom PropertyChanging accessors. It is read
		/// directly by SendPropertyChanging, so it is null whenever no handler is attached.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.ComponentModel.PropertyChangingEventHandler _PropertyChanging;

		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::System.ComponentModel.PropertyChangedEventHandler _PropertyChanged;
		#endregion
		#region Relations

		/// <summary>
		/// This is the wrapper-side parent. It is kept separately from Entity.Model so that the
		/// getter returns the same Model wrapper that was assigned, not the entity it wraps.
		/// </summary>
		private Model _Model;
		#endregion

		#region Constructeurs

		/// <summary>
		/// Starts with a fresh, empty entity, so every property getter works right away and returns
		/// the entity's default values.
		/// </summary>
		public Model_lane_approach()
		{
			Initialize();
		}

		/// <summary>
		/// Wraps an existing entity without copying it, so edits made through this wrapper change
		/// that entity object. Passing null falls back to a fresh entity through Initialize.
		/// </summary>
		public Model_lane_approach(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach entity)
		{
			Initialize(entity);
		}
		#endregion

		/// <summary>
		/// This gives Model's setter access to the other side's entity so that the entity
		/// collections can be kept in step. Assigning it swaps the whole backing record without
		/// raising any change events.
		/// </summary>
		internal global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach Entity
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

		#region INotifyPropertyChanging/INotifyPropertyChanged

		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				global::System.ComponentModel.PropertyChangingEventHandler previousHandler;
				global::System.ComponentModel.PropertyChangingEventHandler newHandler;
				// This is a lock-free subscribe. It combines the handler into a snapshot and
				// publishes the result only if the field still holds that snapshot. If another
				// thread subscribed or unsubscribed in between, CompareExchange returns a
				// different delegate and the loop retries, so no concurrent change is lost.
				do
				{
					previousHandler = this._PropertyChanging;
					newHandler = (global::System.ComponentModel.PropertyChangingEventHandler) global::System.Delegate.Combine(previousHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, newHandler, previousHandler) != previousHandler);
			}
			remove
			{
				global::System.ComponentModel.PropertyChangingEventHandler previousHandler;
				global::System.ComponentModel.PropertyChangingEventHandler newHandler;
				// This mirrors the add loop, but with Delegate.Remove. Removing a handler that was
				// never added leaves the delegate unchanged, so the exchange succeeds on the first
				// pass and nothing happens.
				do
				{
					previousHandler = this._PropertyChanging;
					newHandler = (global::System.ComponentModel.PropertyChangingEventHandler) global::System.Delegate.Remove(previousHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, newHandler, previousHandler) != previousHandler);
			}
		}
		/// <summary>
		/// This uses the same compare-and-swap pattern as PropertyChanging, applied to the
		/// PropertyChanged backing field.
		/// </summary>
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				global::System.ComponentModel.PropertyChangedEventHandler previousHandler;
				global::System.ComponentModel.PropertyChangedEventHandler newHandler;
				do
				{
					previousHandler = this._PropertyChanged;
					newHandler = (global::System.ComponentModel.PropertyChangedEventHandler) global::System.Delegate.Combine(previousHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, newHandler, previousHandler) != previousHandler);
			}
			remove
			{
				global::System.ComponentModel.PropertyChangedEventHandler previousHandler;
				global::System.ComponentModel.PropertyChangedEventHandler newHandler;
				do
				{
					previousHandler = this._PropertyChanged;
					newHandler = (global::System.ComponentModel.PropertyChangedEventHandler) global::System.Delegate.Remove(previousHandler, value);
				} while (global::System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, newHandler, previousHandler) != previousHandler);
			}
		}

		/// <summary>
		/// Every setter calls this before it writes the entity, so handlers can still read the old
		/// value from the property at this point.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this._PropertyChanging != null))
			{
				this._PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// A new args object is created on each call, carrying the property name. Every setter
		/// calls this only after the entity has been written, so handlers already see the new
		/// value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this._PropertyChanged != null))
			{
				this._PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Propriétés
		/// <summary>
		/// This is the key member. Like every property here, a write that changes the value raises
		/// both events. Writing the same number it already holds raises nothing and leaves the
		/// entity untouched.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.ComponentModel.DataAnnotations.KeyAttribute()]
		public int Model_lane_approach_id
		{
			get { return Entity.Model_lane_approach_id; }
			set
			{
				// The comparison makes repeated writes silent. For example, setting 5 when the
				// entity holds 5 does nothing, while setting 6 raises Changing, stores 6, then
				// raises Changed.
				if ((Entity.Model_lane_approach_id != value))
				{
					this.SendPropertyChanging();
					Entity.Model_lane_approach_id = value;
					this.SendPropertyChanged("Model_lane_approach_id");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Model_id
		{
			get { return Entity.Model_id; }
			set
			{
				if ((Entity.Model_id != value))
				{
					this.SendPropertyChanging();
					Entity.Model_id = value;
					this.SendPropertyChanged("Model_id");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Slip_control_type
		{
			get { return Entity.Slip_control_type; }
			set
			{
				if ((Entity.Slip_control_type != value))
				{
					this.SendPropertyChanging();
					Entity.Slip_control_type = value;
					this.SendPropertyChanged("Slip_control_type");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Basic_saturation_flow
		{
			get { return Entity.Basic_saturation_flow; }
			set
			{
				if ((Entity.Basic_saturation_flow != value))
				{
					this.SendPropertyChanging();
					Entity.Basic_saturation_flow = value;
					this.SendPropertyChanged("Basic_saturation_flow");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Utilisation_user
		{
			get { return Entity.Utilisation_user; }
			set
			{
				if ((Entity.Utilisation_user != value))
				{
					this.SendPropertyChanging();
					Entity.Utilisation_user = value;
					this.SendPropertyChanged("Utilisation_user");
				}
			}
		}

		/// <summary>
		/// Float properties compare with !=. A write of 0.5f over 0.5f is ignored, but NaN never
		/// equals itself, so assigning NaN raises both events every time even when the entity
		/// already holds NaN.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Utilisation
		{
			get { return Entity.Utilisation; }
			set
			{
				// The entity is read again here rather than cached, so if Entity was swapped since
				// the last read, the comparison is made against the new record.
				if ((Entity.Utilisation != value))
				{
					this.SendPropertyChanging();
					Entity.Utilisation = value;
					this.SendPropertyChanged("Utilisation");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Saturation_speed_user
		{
			get { return Entity.Saturation_speed_user; }
			set
			{
				if ((Entity.Saturation_speed_user != value))
				{
					this.SendPropertyChanging();
					Entity.Saturation_speed_user = value;
					this.SendPropertyChanged("Saturation_speed_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Saturation_speed
		{
			get { return Entity.Saturation_speed; }
			set
			{
				if ((Entity.Saturation_speed != value))
				{
					this.SendPropertyChanging();
					Entity.Saturation_speed = value;
					this.SendPropertyChanged("Saturation_speed");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Capacity_adjustment
		{
			get { return Entity.Capacity_adjustment; }
			set
			{
				if ((Entity.Capacity_adjustment != value))
				{
					this.SendPropertyChanging();
					Entity.Capacity_adjustment = value;
					this.SendPropertyChanged("Capacity_adjustment");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_capacity_adj_for_network
		{
			get { return Entity.Is_capacity_adj_for_network; }
			set
			{
				if ((Entity.Is_capacity_adj_for_network != value))
				{
					this.SendPropertyChanging();
					Entity.Is_capacity_adj_for_network = value;
					this.SendPropertyChanged("Is_capacity_adj_for_network");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Initial_demand_flow_rate_user
		{
			get { return Entity.Initial_demand_flow_rate_user; }
			set
			{
				if ((Entity.Initial_demand_flow_rate_user != value))
				{
					this.SendPropertyChanging();
					Entity.Initial_demand_flow_rate_user = value;
					this.SendPropertyChanged("Initial_demand_flow_rate_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Initial_demand_flow_rate
		{
			get { return Entity.Initial_demand_flow_rate; }
			set
			{
				if ((Entity.Initial_demand_flow_rate != value))
				{
					this.SendPropertyChanging();
					Entity.Initial_demand_flow_rate = value;
					this.SendPropertyChanged("Initial_demand_flow_rate");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Arrival_flow_rate_user
		{
			get { return Entity.Arrival_flow_rate_user; }
			set
			{
				if ((Entity.Arrival_flow_rate_user != value))
				{
					this.SendPropertyChanging();
					Entity.Arrival_flow_rate_user = value;
					this.SendPropertyChanged("Arrival_flow_rate_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Arrival_flow_rate
		{
			get { return Entity.Arrival_flow_rate; }
			set
			{
				if ((Entity.Arrival_flow_rate != value))
				{
					this.SendPropertyChanging();
					Entity.Arrival_flow_rate = value;
					this.SendPropertyChanged("Arrival_flow_rate");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Saturation_flow_rate_user
		{
			get { return Entity.Saturation_flow_rate_user; }
			set
			{
				if ((Entity.Saturation_flow_rate_user != value))
				{
					this.SendPropertyChanging();
					Entity.Saturation_flow_rate_user = value;
					this.SendPropertyChanged("Saturation_flow_rate_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Saturation_flow_rate
		{
			get { return Entity.Saturation_flow_rate; }
			set
			{
				if ((Entity.Saturation_flow_rate != value))
				{
					this.SendPropertyChanging();
					Entity.Saturation_flow_rate = value;
					this.SendPropertyChanged("Saturation_flow_rate");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Initial_demand_vol_user
		{
			get { return Entity.Initial_demand_vol_user; }
			set
			{
				if ((Entity.Initial_demand_vol_user != value))
				{
					this.SendPropertyChanging();
					Entity.Initial_demand_vol_user = value;
					this.SendPropertyChanged("Initial_demand_vol_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Initial_demand_vol
		{
			get { return Entity.Initial_demand_vol; }
			set
			{
				if ((Entity.Initial_demand_vol != value))
				{
					this.SendPropertyChanging();
					Entity.Initial_demand_vol = value;
					this.SendPropertyChanged("Initial_demand_vol");
				}
			}
		}

		/// <summary>
		/// Each flag is stored independently. No setter here checks or adjusts any related
		/// property, so, for example, Bike_box_length keeps its value whatever Has_bike_box is set
		/// to.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Has_bike_box
		{
			get { return Entity.Has_bike_box; }
			set
			{
				if ((Entity.Has_bike_box != value))
				{
					this.SendPropertyChanging();
					Entity.Has_bike_box = value;
					this.SendPropertyChanged("Has_bike_box");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Bike_box_length
		{
			get { return Entity.Bike_box_length; }
			set
			{
				if ((Entity.Bike_box_length != value))
				{
					this.SendPropertyChanging();
					Entity.Bike_box_length = value;
					this.SendPropertyChanged("Bike_box_length");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Satn_flow_factor_gp1
		{
			get { return Entity.Satn_flow_factor_gp1; }
			set
			{
				if ((Entity.Satn_flow_factor_gp1 != value))
				{
					this.SendPropertyChanging();
					Entity.Satn_flow_factor_gp1 = value;
					this.SendPropertyChanged("Satn_flow_factor_gp1");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Satn_flow_factor_gp2
		{
			get { return Entity.Satn_flow_factor_gp2; }
			set
			{
				if ((Entity.Satn_flow_factor_gp2 != value))
				{
					this.SendPropertyChanging();
					Entity.Satn_flow_factor_gp2 = value;
					this.SendPropertyChanged("Satn_flow_factor_gp2");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_dominant_lane
		{
			get { return Entity.Is_dominant_lane; }
			set
			{
				if ((Entity.Is_dominant_lane != value))
				{
					this.SendPropertyChanging();
					Entity.Is_dominant_lane = value;
					this.SendPropertyChanged("Is_dominant_lane");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_sliplane_included_in_entry_lane_count
		{
			get { return Entity.Is_sliplane_included_in_entry_lane_count; }
			set
			{
				if ((Entity.Is_sliplane_included_in_entry_lane_count != value))
				{
					this.SendPropertyChanging();
					Entity.Is_sliplane_included_in_entry_lane_count = value;
					this.SendPropertyChanged("Is_sliplane_included_in_entry_lane_count");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Buses_stopping_user
		{
			get { return Entity.Buses_stopping_user; }
			set
			{
				if ((Entity.Buses_stopping_user != value))
				{
					this.SendPropertyChanging();
					Entity.Buses_stopping_user = value;
					this.SendPropertyChanged("Buses_stopping_user");
				}
			}
		}

		/// <summary>
		/// Integer properties accept any int. There is no range check here, so negative values pass
		/// straight into the entity.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Buses_stopping
		{
			get { return Entity.Buses_stopping; }
			set
			{
				if ((Entity.Buses_stopping != value))
				{
					this.SendPropertyChanging();
					Entity.Buses_stopping = value;
					this.SendPropertyChanged("Buses_stopping");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Parking_manoeuvres_user
		{
			get { return Entity.Parking_manoeuvres_user; }
			set
			{
				if ((Entity.Parking_manoeuvres_user != value))
				{
					this.SendPropertyChanging();
					Entity.Parking_manoeuvres_user = value;
					this.SendPropertyChanged("Parking_manoeuvres_user");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Parking_manoeuvres
		{
			get { return Entity.Parking_manoeuvres; }
			set
			{
				if ((Entity.Parking_manoeuvres != value))
				{
					this.SendPropertyChanging();
					Entity.Parking_manoeuvres = value;
					this.SendPropertyChanged("Parking_manoeuvres");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_sliplane_excluded_from_signal_analysis
		{
			get { return Entity.Is_sliplane_excluded_from_signal_analysis; }
			set
			{
				if ((Entity.Is_sliplane_excluded_from_signal_analysis != value))
				{
					this.SendPropertyChanging();
					Entity.Is_sliplane_excluded_from_signal_analysis = value;
					this.SendPropertyChanged("Is_sliplane_excluded_from_signal_analysis");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Shortlane_green_constraint
		{
			get { return Entity.Shortlane_green_constraint; }
			set
			{
				if ((Entity.Shortlane_green_constraint != value))
				{
					this.SendPropertyChanging();
					Entity.Shortlane_green_constraint = value;
					this.SendPropertyChanged("Shortlane_green_constraint");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Slip_min_departure_per_cycle
		{
			get { return Entity.Slip_min_departure_per_cycle; }
			set
			{
				if ((Entity.Slip_min_departure_per_cycle != value))
				{
					this.SendPropertyChanging();
					Entity.Slip_min_departure_per_cycle = value;
					this.SendPropertyChanged("Slip_min_departure_per_cycle");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Departure_headway_awsc
		{
			get { return Entity.Departure_headway_awsc; }
			set
			{
				if ((Entity.Departure_headway_awsc != value))
				{
					this.SendPropertyChanging();
					Entity.Departure_headway_awsc = value;
					this.SendPropertyChanged("Departure_headway_awsc");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_satn_flow_estimation_applied
		{
			get { return Entity.Is_satn_flow_estimation_applied; }
			set
			{
				if ((Entity.Is_satn_flow_estimation_applied != value))
				{
					this.SendPropertyChanging();
					Entity.Is_satn_flow_estimation_applied = value;
					this.SendPropertyChanged("Is_satn_flow_estimation_applied");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Shortlane_capacity_option
		{
			get { return Entity.Shortlane_capacity_option; }
			set
			{
				if ((Entity.Shortlane_capacity_option != value))
				{
					this.SendPropertyChanging();
					Entity.Shortlane_capacity_option = value;
					this.SendPropertyChanged("Shortlane_capacity_option");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Shortlane_capacity_factor
		{
			get { return Entity.Shortlane_capacity_factor; }
			set
			{
				if ((Entity.Shortlane_capacity_factor != value))
				{
					this.SendPropertyChanging();
					Entity.Shortlane_capacity_factor = value;
					this.SendPropertyChanged("Shortlane_capacity_factor");
				}
			}
		}

		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Delay_model_param_user
		{
			get { return Entity.Delay_model_param_user; }
			set
			{
				if ((Entity.Delay_model_param_user != value))
				{
					this.SendPropertyChanging();
					Entity.Delay_model_param_user = value;
					this.SendPropertyChanged("Delay_model_param_user");
				}
			}
		}

		/// <summary>
		/// This is the last scalar member. Like the rest, it has no validation and relies entirely
		/// on the entity to hold whatever float is written.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Delay_model_param
		{
			get { return Entity.Delay_model_param; }
			set
			{
				if ((Entity.Delay_model_param != value))
				{
					this.SendPropertyChanging();
					Entity.Delay_model_param = value;
					this.SendPropertyChanged("Delay_model_param");
				}
			}
		}
		#endregion
		#region Relations

		/// <summary>
		/// Model is not a data member, so serialization does not carry the relation. It must be set
		/// again after deserialization for the two collections to include this object.
		/// </summary>
		public Model Model
		{
			get
			{
				return _Model;
			}
			set
			{
				// Reassigning the current Model is a no-op, so neither collection gets a duplicate
				// entry and no events fire.
				if ((_Model != value))
				{
					this.SendPropertyChanging();
					// The previous parent is captured before the field is cleared, because the
					// unlink below needs to reach its collections.
					Model previousModel = _Model;
					if ((previousModel != null))
					{
						// The entity link is cut on both sides first: the back-reference and then
						// the parent entity's collection. This leaves the entity graph consistent
						// before the wrapper collection is touched.
						Entity.Model = null;
						previousModel.Entity.Model_lane_approaches.Remove(Entity);
						// The field is cleared before the wrapper collection's Remove is called.
						// If that collection writes back to Model with null during removal, this
						// setter sees no change and returns, instead of unlinking a second time.
						_Model = null;

						previousModel.Model_lane_approaches.Remove(this);
					}
					// The new value is stored before it is added to the new parent's collection.
					// If that Add assigns Model back to this same value, the equality check ends
					// the re-entrant call at once.
					_Model = value;
					if ((value != null))
					{
						// Assigning null stops after the unlink above, leaving both the wrapper
						// and the entity detached from any parent.
						value.Model_lane_approaches.Add(this);
						// The entity link is set only if it is missing. An entity loaded already
						// pointing at value.Entity is not added to that collection a second time.
						// For example, a fresh wrapper around an entity whose Model is already
						// that parent adds only the wrapper.
						if ((Entity.Model != value.Entity))
						{
							Entity.Model = value.Entity;
							value.Entity.Model_lane_approaches.Add(Entity);
						}
					}
					// This is raised once, after both graphs are updated, so a listener that reads
					// Model or walks either collection sees the finished state.
					this.SendPropertyChanged("Model");
				}
			}
		}
		#endregion

		/// <summary>
		/// This is the single place where Entity is assigned at construction time. Both
		/// constructors and the deserialization hook come through it, so Entity is never left null
		/// by them.
		/// </summary>
		private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach entity = null)
		{
			Entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach();
		}

		/// <summary>
		/// DataContractSerializer builds objects without running a constructor, so Entity would be
		/// null and the first data-member setter would fail on Entity access. This hook runs before
		/// any member is assigned and gives the setters a fresh entity to write into.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			Initialize();
		}

		/// <summary>
		/// This runs once per type, before any instance can raise PropertyChanging, so the shared
		/// args field is never null when a setter uses it.
		/// </summary>
		static Model_lane_approach()
		{
			emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		}

	}
}
