/*
 * Wraps a resources-database lane segment entity in a serializable object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity,
 * raising PropertyChanging before a write and PropertyChanged after it, and only when the value
 * actually differs. The Model property keeps two layers in step: the wrappers (this object's
 * _Model and the model's Model_lane_segments) and the entities (Entity.Model and the parent
 * entity's collection). Entity is set by either constructor, or by OnDeserializing before
 * data-contract members are filled in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	[DataContract(IsReference = true)]
	public class Model_lane_segment : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by all instances and built once in the static constructor, so every
		/// PropertyChanging notification carries an empty property name.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;

		private Model _Model;

		[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment _Entity;

		[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler _PropertyChanging;

		[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler _PropertyChanged;

		/// <summary>
		/// Every data property dereferences this, so assigning null here makes each of their
		/// getters and setters throw NullReferenceException.
		/// </summary>
		internal global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment Entity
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

		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				// Lock-free subscription: combine onto a snapshot and publish it with
				// CompareExchange; if another thread changed the field meanwhile, the returned
				// value differs from the snapshot and the loop retries from that newer value.
				PropertyChangingEventHandler val = this._PropertyChanging;
				while (true)
				{
					PropertyChangingEventHandler val2 = val;
					PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Combine(val2, value);
					val = Interlocked.CompareExchange(ref this._PropertyChanging, value2, val2);
					if (val == val2)
					{
						break;
					}
				}
			}
			remove
			{
				PropertyChangingEventHandler val = this._PropertyChanging;
				while (true)
				{
					PropertyChangingEventHandler val2 = val;
					PropertyChangingEventHandler value2 = (PropertyChangingEventHandler)Delegate.Remove(val2, value);
					val = Interlocked.CompareExchange(ref this._PropertyChanging, value2, val2);
					if (val == val2)
					{
						break;
					}
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Same compare-and-retry loop as the PropertyChanging accessors.
				PropertyChangedEventHandler val = this._PropertyChanged;
				while (true)
				{
					PropertyChangedEventHandler val2 = val;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(val2, value);
					val = Interlocked.CompareExchange(ref this._PropertyChanged, value2, val2);
					if (val == val2)
					{
						break;
					}
				}
			}
			remove
			{
				PropertyChangedEventHandler val = this._PropertyChanged;
				while (true)
				{
					PropertyChangedEventHandler val2 = val;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(val2, value);
					val = Interlocked.CompareExchange(ref this._PropertyChanged, value2, val2);
					if (val == val2)
					{
						break;
					}
				}
			}
		}

		public Model_lane_segment()
		{
			Initialize();
		}

		public Model_lane_segment(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment entity)
		{
			Initialize(entity);
		}

		protected virtual void SendPropertyChanging()
		{
			if (this._PropertyChanging != null)
			{
				this._PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(string propertyName)
		{
			if (this._PropertyChanged != null)
			{
				this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		[DataMember]
		[global::System.ComponentModel.DataAnnotations.Key]
		public int Model_lane_segment_id
		{
			get
			{
				return Entity.Model_lane_segment_id;
			}
			set
			{
				// Writing the value already held raises no events and leaves the entity untouched.
				if (Entity.Model_lane_segment_id != value)
				{
					SendPropertyChanging();
					Entity.Model_lane_segment_id = value;
					SendPropertyChanged("Model_lane_segment_id");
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
		public bool Is_approach_lane
		{
			get
			{
				return Entity.Is_approach_lane;
			}
			set
			{
				if (Entity.Is_approach_lane != value)
				{
					SendPropertyChanging();
					Entity.Is_approach_lane = value;
					SendPropertyChanged("Is_approach_lane");
				}
			}
		}

		[DataMember]
		public int Segment_no
		{
			get
			{
				return Entity.Segment_no;
			}
			set
			{
				if (Entity.Segment_no != value)
				{
					SendPropertyChanging();
					Entity.Segment_no = value;
					SendPropertyChanged("Segment_no");
				}
			}
		}

		[DataMember]
		public float Length
		{
			get
			{
				return Entity.Length;
			}
			set
			{
				// NaN never equals itself, so assigning NaN while Length is already NaN still
				// counts as a change and raises both events.
				if (Entity.Length != value)
				{
					SendPropertyChanging();
					Entity.Length = value;
					SendPropertyChanged("Length");
				}
			}
		}

		[DataMember]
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

		public Model Model
		{
			get
			{
				return _Model;
			}
			set
			{
				// Reference comparison, so reassigning the current model is a no-op with no
				// notifications.
				if (_Model == value)
				{
					return;
				}
				SendPropertyChanging();
				// Detaches from the old parent first: the entity link and the parent entity's
				// collection are cleared, then this wrapper is removed from the old model's
				// wrapper collection.
				Model model = _Model;
				if (model != null)
				{
					Entity.Model = null;
					model.Entity.Model_lane_segments.Remove(Entity);
					_Model = null;
					model.Model_lane_segments.Remove(this);
				}
				_Model = value;
				if (value != null)
				{
					value.Model_lane_segments.Add(this);
					// The entity link is written only when it doesn't already point at the new
					// parent's entity, so in that case the parent entity's collection doesn't
					// receive this entity a second time.
					if (Entity.Model != value.Entity)
					{
						Entity.Model = value.Entity;
						value.Entity.Model_lane_segments.Add(Entity);
					}
				}
				SendPropertyChanged("Model");
			}
		}

		/// <summary>
		/// The optional parameter lets the constructors and deserialization share one path. For
		/// example, new Model_lane_segment() gets a fresh entity, while new Model_lane_segment(e)
		/// wraps e itself, so writes through this object change e.
		/// </summary>
		private void Initialize(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment entity = null)
		{
			Entity = entity ?? new global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment();
		}

		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			Initialize();
		}

		static Model_lane_segment()
		{
			emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		}
	}
}
