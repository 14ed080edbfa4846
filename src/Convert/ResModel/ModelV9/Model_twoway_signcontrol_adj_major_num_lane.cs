/*
 * Wraps a resource-database entity of the same name as a data-contract object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity, and
 * raises PropertyChanging and PropertyChanged only when the new value differs. The Model reference
 * keeps two pairs of links in step: this wrapper in the parent wrapper's collection, and the
 * wrapped entity in the parent entity's collection. A non-null entity is set by both constructors
 * and by OnDeserializing, before any property is touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	[DataContract(IsReference = true)] public class Model_twoway_signcontrol_adj_major_num_lane : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty property name is passed on every changing
		/// notification, so PropertyChanging listeners cannot tell which property is about to
		/// change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Backing store for Entity; the delegating properties depend on it being non-null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane _tmp;

		public Model_twoway_signcontrol_adj_major_num_lane()
		{
			Initialize();
		}
		
		public Model_twoway_signcontrol_adj_major_num_lane(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane entity)
		{
			Initialize(entity);
		}
		
		/// <summary>
		/// Every scalar property dereferences this, so assigning null through the internal setter
		/// makes them throw NullReferenceException.
		/// </summary>
		internal AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane Entity
		{
			get { return this._tmp; }
			set { this._tmp = value; }
		}
		
		#region INotifyPropertyChanging, INotifyPropertyChanged, and assorted ignore properties

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler propertyChanging;

		/// <summary>This event is raised when a property value is changing.</summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			// Lock-free subscribe: read the delegate, try to swap in the combined one, and retry
			// if another thread replaced the field in between. For example, if a concurrent add
			// lands after h is read, CompareExchange returns the newer delegate, which differs
			// from h2, and the loop runs again.
			add
			{
				var h = this.propertyChanging;
				PropertyChangingEventHandler h2;
				do
				{
					h2 = h;
					h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanging, h2 + value, h);
				} while (!ReferenceEquals(h, h2));
			}

			remove
			{
				var h = this.propertyChanging;
				PropertyChangingEventHandler h2;
				do
				{
					h2 = h;
					h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanging, h2 - value, h);
				} while (!ReferenceEquals(h, h2));
			}
		}

		/// <summary>
		/// The handler is copied to a local first, so a concurrent unsubscribe between the null
		/// check and the call cannot leave a null delegate to invoke.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			var h = this.propertyChanging;
			if ((h != null))
			{
				h(this, Model_twoway_signcontrol_adj_major_num_lane.emptyChangingEventArgs);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler propertyChanged;

		/// <summary>This event is raised when a property value has changed.</summary>
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				var h = this.propertyChanged;
				PropertyChangedEventHandler h2;
				do
				{
					h2 = h;
					h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, h2 + value, h);
				} while (!ReferenceEquals(h, h2));
			}

			remove
			{
				var h = this.propertyChanged;
				PropertyChangedEventHandler h2;
				do
				{
					h2 = h;
					h = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, h2 - value, h);
				} while (!ReferenceEquals(h, h2));
			}
		}

		/// <summary>
		/// Unlike the changing event, this builds fresh event arguments that carry the property
		/// name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			var h = this.propertyChanged;
			if ((h != null))
			{
				h(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
		#region Local Property Setup_IdFields

		/// <summary>
		/// Marked as the key, and serialized with the other DataMember properties; only DataMember
		/// members take part in the data contract.
		/// </summary>
		[DataMember]
		[System.ComponentModel.DataAnnotations.Key()]
		public int Model_twoway_signcontrol_adj_major_num_lane_id
		{
			get
			{
				return this.Entity.Model_twoway_signcontrol_adj_major_num_lane_id;
			}
			set
			{
				// If the value equals the entity's current value, nothing is written and no events
				// are raised.
				if ((this.Entity.Model_twoway_signcontrol_adj_major_num_lane_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_twoway_signcontrol_adj_major_num_lane_id = value;
					this.SendPropertyChanged("Model_twoway_signcontrol_adj_major_num_lane_id");
				}
			}
		}

		[DataMember]
		public int Model_id
		{
			get
			{
				return this.Entity.Model_id;
			}
			set
			{
				if ((this.Entity.Model_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_id = value;
					this.SendPropertyChanged("Model_id");
				}
			}
		}
		#endregion
		#region Local Property Setup_Fields

		[DataMember]
		public int Major_num_lane
		{
			get
			{
				return this.Entity.Major_num_lane;
			}
			set
			{
				if ((this.Entity.Major_num_lane != value))
				{
					this.SendPropertyChanging();
					this.Entity.Major_num_lane = value;
					this.SendPropertyChanged("Major_num_lane");
				}
			}
		}

		[DataMember]
		public int Movement_type
		{
			get
			{
				return this.Entity.Movement_type;
			}
			set
			{
				if ((this.Entity.Movement_type != value))
				{
					this.SendPropertyChanging();
					this.Entity.Movement_type = value;
					this.SendPropertyChanged("Movement_type");
				}
			}
		}

		[DataMember]
		public float Critical_gap_adj
		{
			get
			{
				return this.Entity.Critical_gap_adj;
			}
			set
			{
				// Float inequality is true for NaN against NaN, so assigning NaN when the field is
				// already NaN still writes it and raises both events.
				if ((this.Entity.Critical_gap_adj != value))
				{
					this.SendPropertyChanging();
					this.Entity.Critical_gap_adj = value;
					this.SendPropertyChanged("Critical_gap_adj");
				}
			}
		}

		[DataMember]
		public float Followup_headway_adj
		{
			get
			{
				return this.Entity.Followup_headway_adj;
			}
			set
			{
				if ((this.Entity.Followup_headway_adj != value))
				{
					this.SendPropertyChanging();
					this.Entity.Followup_headway_adj = value;
					this.SendPropertyChanged("Followup_headway_adj");
				}
			}
		}
		#endregion
		#region Local Property Setup_ParentReferences		

		/// <summary>
		/// Not a DataMember, so the parent link is not carried through data-contract serialization.
		/// </summary>
		private Model _Model;

		public Model Model
		{
			get
			{
				return this._Model;
			}
			set
			{
				if ((this._Model != value))
				{
					this.SendPropertyChanging();
					Model previousValue = this._Model;
					// Both the entity link and the wrapper link to the old parent are removed
					// before the new parent is attached.
					if ((previousValue != null))
					{
						Entity.Model = null;
						previousValue.Entity.Model_twoway_signcontrol_adj_major_num_lanes.Remove(this.Entity);
						// _Model is cleared before the wrapper-side removal, so this object no
						// longer points at the old parent during that call.
						this._Model = null;
						previousValue.Model_twoway_signcontrol_adj_major_num_lanes.Remove(this);
					}
					this._Model = value;
					if ((value != null))
					{
						value.Model_twoway_signcontrol_adj_major_num_lanes.Add(this);
						// Only relinks the entity when it differs; if the entity already points at
						// value.Entity, skipping this avoids adding it a second time to the parent
						// entity's collection.
						if ((Entity.Model != value.Entity))
						{
							Entity.Model = value.Entity;
							value.Entity.Model_twoway_signcontrol_adj_major_num_lanes.Add(this.Entity);
						}
					}
					this.SendPropertyChanged("Model");
				}
			}
		}
		#endregion
		
		#region Serialization Handling

		/// <summary>
		/// A supplied entity is adopted as is; without one, a new empty entity is created.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane entity = null)
		{
			this.Entity = ((entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane()));
		}

		/// <summary>
		/// The data-contract serializer does not run constructors, so this hook gives deserialized
		/// instances an entity before their DataMember setters write into it.
		/// </summary>
		[System.Runtime.Serialization.OnDeserializing()]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}		
		#endregion
		
	}
}
