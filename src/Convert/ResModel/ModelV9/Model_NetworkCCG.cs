/*
 * Wraps a ResourcesDB Model_NetworkCCG entity so that every data property reads and writes the
 * entity directly. Each write raises PropertyChanging before the change and PropertyChanged after
 * it. The Model property keeps the parent link consistent on two levels: the wrapper collections
 * and the entity collections. A backing entity is created by the constructors and again when
 * deserialization starts, so every data member has an object to write into.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using Entities = AlroVex.SI.Entities;
	
	#pragma warning disable 1591

	[DataContract(IsReference=true)]
	public class Model_NetworkCCG : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// One shared instance with an empty name is reused for every PropertyChanging raise, so
		/// SendPropertyChanging names no property and allocates nothing per call.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ResourcesDB.Model_NetworkCCG _Model_NetworkCCG;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler __PropertyChanging;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler __PropertyChanged;
		
		/// <summary>
		/// Parent wrapper, held only here; the getter never derives it from Entity.Model.
		/// </summary>
		private Model _Model;
		
		public Model_NetworkCCG()
		{
			Initialize();
		}
		
		/// <summary>
		/// A null entity is accepted: Initialize then creates an empty one in its place.
		/// </summary>
		public Model_NetworkCCG(AlroVex.SI.Entities.ResourcesDB.Model_NetworkCCG entity)
		{
			Initialize(entity);
		}
		
		internal AlroVex.SI.Entities.ResourcesDB.Model_NetworkCCG Entity
		{
			get
			{
				return this._Model_NetworkCCG;
			}
			set
			{
				this._Model_NetworkCCG = value;
			}
		}
		
		/// <summary>
		/// Subscribe and unsubscribe work without a lock: build the new delegate chain from a
		/// snapshot, then install it only if the field still holds that snapshot.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				PropertyChangingEventHandler handler = this.__PropertyChanging;
				PropertyChangingEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangingEventHandler next = (PropertyChangingEventHandler)Delegate.Combine(prev, value);
					// CompareExchange returns the value it found; if another thread changed the
					// field meanwhile, that value becomes the next snapshot and the loop retries,
					// so no concurrent subscription is lost.
					handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanging, next, prev);
				} while (handler != prev);
			}
			remove
			{
				PropertyChangingEventHandler handler = this.__PropertyChanging;
				PropertyChangingEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangingEventHandler next = (PropertyChangingEventHandler)Delegate.Remove(prev, value);
					handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanging, next, prev);
				} while (handler != prev);
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler handler = this.__PropertyChanged;
				PropertyChangedEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Combine(prev, value);
					handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanged, next, prev);
				} while (handler != prev);
			}
			remove
			{
				PropertyChangedEventHandler handler = this.__PropertyChanged;
				PropertyChangedEventHandler prev;
				do
				{
					prev = handler;
					PropertyChangedEventHandler next = (PropertyChangedEventHandler)Delegate.Remove(prev, value);
					handler = System.Threading.Interlocked.CompareExchange(ref this.__PropertyChanged, next, prev);
				} while (handler != prev);
			}
		}

		/// <summary>
		/// Every setter calls this before mutating the entity, so handlers still observe the old
		/// value.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.__PropertyChanging != null))
			{
				this.__PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, a fresh args object carries the actual property name.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.__PropertyChanged != null))
			{
				this.__PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Marked as the key; like the other scalar properties it stores nothing itself and lives
		/// only in Entity.
		/// </summary>
		[Key]
		[DataMember]
		public int Model_NetworkCCG_id
		{
			get
			{
				return Entity.Model_NetworkCCG_id;
			}
			set
			{
				// Assigning the current value is a no-op: setting Model_NetworkCCG_id from 7 to 7
				// raises neither event.
				if ((this.Entity.Model_NetworkCCG_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_NetworkCCG_id = value;
					this.SendPropertyChanged("Model_NetworkCCG_id");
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
				if ((this.Entity.Model_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Model_id = value;
					this.SendPropertyChanged("Model_id");
				}
			}
		}
		
		[DataMember]
		public int Offset
		{
			get
			{
				return Entity.Offset;
			}
			set
			{
				if ((this.Entity.Offset != value))
				{
					this.SendPropertyChanging();
					this.Entity.Offset = value;
					this.SendPropertyChanged("Offset");
				}
			}
		}
		
		[DataMember]
		public int CoordinatedOption
		{
			get
			{
				return Entity.CoordinatedOption;
			}
			set
			{
				if ((this.Entity.CoordinatedOption != value))
				{
					this.SendPropertyChanging();
					this.Entity.CoordinatedOption = value;
					this.SendPropertyChanged("CoordinatedOption");
				}
			}
		}
		
		[DataMember]
		public int Signal_analysis_method
		{
			get
			{
				return Entity.Signal_analysis_method;
			}
			set
			{
				if ((this.Entity.Signal_analysis_method != value))
				{
					this.SendPropertyChanging();
					this.Entity.Signal_analysis_method = value;
					this.SendPropertyChanged("Signal_analysis_method");
				}
			}
		}
		
		[DataMember]
		public int Variable_seq_perf_measure_1
		{
			get
			{
				return Entity.Variable_seq_perf_measure_1;
			}
			set
			{
				if ((this.Entity.Variable_seq_perf_measure_1 != value))
				{
					this.SendPropertyChanging();
					this.Entity.Variable_seq_perf_measure_1 = value;
					this.SendPropertyChanged("Variable_seq_perf_measure_1");
				}
			}
		}
		
		[DataMember]
		public int Variable_seq_perf_measure_2
		{
			get
			{
				return Entity.Variable_seq_perf_measure_2;
			}
			set
			{
				if ((this.Entity.Variable_seq_perf_measure_2 != value))
				{
					this.SendPropertyChanging();
					this.Entity.Variable_seq_perf_measure_2 = value;
					this.SendPropertyChanged("Variable_seq_perf_measure_2");
				}
			}
		}
		
		[DataMember]
		public int Variable_seq_perf_measure_3
		{
			get
			{
				return Entity.Variable_seq_perf_measure_3;
			}
			set
			{
				if ((this.Entity.Variable_seq_perf_measure_3 != value))
				{
					this.SendPropertyChanging();
					this.Entity.Variable_seq_perf_measure_3 = value;
					this.SendPropertyChanged("Variable_seq_perf_measure_3");
				}
			}
		}
		
		[DataMember]
		public int Variable_seq_perf_measure_4
		{
			get
			{
				return Entity.Variable_seq_perf_measure_4;
			}
			set
			{
				if ((this.Entity.Variable_seq_perf_measure_4 != value))
				{
					this.SendPropertyChanging();
					this.Entity.Variable_seq_perf_measure_4 = value;
					this.SendPropertyChanged("Variable_seq_perf_measure_4");
				}
			}
		}
		
		[DataMember]
		public int Variable_seq_perf_measure_5
		{
			get
			{
				return Entity.Variable_seq_perf_measure_5;
			}
			set
			{
				if ((this.Entity.Variable_seq_perf_measure_5 != value))
				{
					this.SendPropertyChanging();
					this.Entity.Variable_seq_perf_measure_5 = value;
					this.SendPropertyChanged("Variable_seq_perf_measure_5");
				}
			}
		}
		
		[DataMember]
		public bool Is_multi_sequence_enabled
		{
			get
			{
				return Entity.Is_multi_sequence_enabled;
			}
			set
			{
				if ((this.Entity.Is_multi_sequence_enabled != value))
				{
					this.SendPropertyChanging();
					this.Entity.Is_multi_sequence_enabled = value;
					this.SendPropertyChanged("Is_multi_sequence_enabled");
				}
			}
		}
		
		/// <summary>
		/// Reassignment first detaches this object from the old parent on both levels, then
		/// attaches it to the new one, all between one changing and one changed event.
		/// </summary>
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
					Model previousModel = this._Model;
					if ((previousModel != null))
					{
						// The entity link and the old parent entity's collection are cleared
						// before the wrapper side.
						this.Entity.Model = null;
						previousModel.Entity.Model_NetworkCCGs.Remove(this.Entity);
						this._Model = null;
						// _Model is cleared before this removal, so if Remove assigns null back to
						// this property during the call, the equality check sees no change and
						// returns at once.
						previousModel.Model_NetworkCCGs.Remove(this);
					}
					this._Model = value;
					if ((value != null))
					{
						// The new parent's wrapper collection receives this object on every
						// attach.
						value.Model_NetworkCCGs.Add(this);
						// Skipped when the entity already points at the new parent's entity, for
						// example one built from a loaded entity whose Model is already set, so
						// the entity collection gets no duplicate.
						if ((this.Entity.Model != value.Entity))
						{
							this.Entity.Model = value.Entity;
							value.Entity.Model_NetworkCCGs.Add(this.Entity);
						}
					}
					this.SendPropertyChanged("Model");
				}
			}
		}
		
		private void Initialize(Entities.ResourcesDB.Model_NetworkCCG entity = null)
		{
			// With no entity given, an empty one is created, so Entity is non-null once Initialize
			// returns.
			this.Entity = entity ?? new Entities.ResourcesDB.Model_NetworkCCG();
		}
		
		/// <summary>
		/// DataContractSerializer does not run constructors, so this hook creates the backing
		/// entity before any DataMember setter runs; without it the first setter would throw a
		/// NullReferenceException.
		/// </summary>
		[OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context)
		{
			this.Initialize();
		}
	}
	
	#pragma warning restore 1591
}
