/*
 * Wraps one database entity row in a data-contract object that raises change notifications. Each
 * scalar property reads and writes straight through to the wrapped entity. Setters raise
 * PropertyChanging before the write and PropertyChanged after it, and only when the value differs.
 * The Output_phases child set is built lazily from the entity's own collection. The Outputset
 * parent link keeps both the wrapper sets and the entity collections in step on each side.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	[DataContract(IsReference = true)]
	public partial class Output_sequence : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Private fields
		/// <summary>
		/// Every changing notification reuses this one instance with an empty property name, so
		/// PropertyChanging handlers cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler PropertyChangingEvent;
		
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler PropertyChangedEvent;
		
		private HashSet<Output_phase> _Output_phases;
		private Outputset _Outputset;
		#endregion
		
		#region Constructors

		public Output_sequence() => Initialize();

		public Output_sequence(Entities.ProjectDB.Output_sequence entity) => Initialize(entity);
		#endregion

		#region Internal entity
		
		/// <summary>
		/// Every scalar property dereferences this, so it must be non-null; both constructors and
		/// the deserializing hook go through Initialize, which supplies a fresh entity when none is
		/// given.
		/// </summary>
		internal Entities.ProjectDB.Output_sequence Entity { get; set; }
		
		#endregion

		#region Event handling
		
		public event PropertyChangingEventHandler PropertyChanging
		{
			// Lock-free subscribe: read the current delegate, build the combined one, and publish
			// it only if the field still holds what was read; if another thread swapped it in
			// between, CompareExchange returns a different value and the loop retries with the
			// fresh delegate.
			add
			{
				PropertyChangingEventHandler current, updated;
				do
				{
					current = PropertyChangingEvent;
					updated = (PropertyChangingEventHandler)Delegate.Combine(current, value);
				}
				while
					(current != Interlocked.CompareExchange(ref PropertyChangingEvent, updated, current));
			}
			// Same compare-and-swap loop for unsubscribing; removing a handler that was never
			// added leaves the delegate unchanged, so the exchange succeeds on the first pass.
			remove
			{
				PropertyChangingEventHandler current, updated;
				do
				{
					current = PropertyChangingEvent;
					updated = (PropertyChangingEventHandler)Delegate.Remove(current, value);
				}
				while
					(current != Interlocked.CompareExchange(ref PropertyChangingEvent, updated, current));
			}
		}
		
		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler current, updated;
				do
				{
					current = PropertyChangedEvent;
					updated = (PropertyChangedEventHandler)Delegate.Combine(current, value);
				}
				while
					(current != Interlocked.CompareExchange(ref PropertyChangedEvent, updated, current));
			}
			remove
			{
				PropertyChangedEventHandler current, updated;
				do
				{
					current = PropertyChangedEvent;
					updated = (PropertyChangedEventHandler)Delegate.Remove(current, value);
				}
				while
					(current != Interlocked.CompareExchange(ref PropertyChangedEvent, updated, current));
			}
		}
		
		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((PropertyChangingEvent != null))
			{
				PropertyChangingEvent(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((PropertyChangedEvent != null))
			{
				PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		#region Properties

		[Key]
		[DataMember]
		public int Output_sequence_id
		{
			// All scalar setters follow this pattern: if Output_sequence_id is 7 and 7 is
			// assigned, nothing is written and no event fires; assigning 8 raises
			// PropertyChanging, writes 8 into the entity, then raises PropertyChanged with the
			// property name.
			get => Entity.Output_sequence_id;
			set { if(Entity.Output_sequence_id != value) { SendPropertyChanging(); Entity.Output_sequence_id = value; SendPropertyChanged("Output_sequence_id"); } }
		}

		[DataMember]
		public int Outputset_id
		{
			get => Entity.Outputset_id;
			set { if(Entity.Outputset_id != value) { SendPropertyChanging(); Entity.Outputset_id = value; SendPropertyChanged("Outputset_id"); } }
		}

		[DataMember]
		public int Cycle_time_option
		{
			get => Entity.Cycle_time_option;
			set { if(Entity.Cycle_time_option != value) { SendPropertyChanging(); Entity.Cycle_time_option = value; SendPropertyChanged("Cycle_time_option"); } }
		}

		[DataMember]
		public int Cycle_time_option_flag
		{
			get => Entity.Cycle_time_option_flag;
			set { if(Entity.Cycle_time_option_flag != value) { SendPropertyChanging(); Entity.Cycle_time_option_flag = value; SendPropertyChanged("Cycle_time_option_flag"); } }
		}

		[DataMember]
		public int Cycle_time
		{
			get => Entity.Cycle_time;
			set { if(Entity.Cycle_time != value) { SendPropertyChanging(); Entity.Cycle_time = value; SendPropertyChanged("Cycle_time"); } }
		}

		[DataMember]
		public int Cycle_time_minimum
		{
			get => Entity.Cycle_time_minimum;
			set { if(Entity.Cycle_time_minimum != value) { SendPropertyChanging(); Entity.Cycle_time_minimum = value; SendPropertyChanged("Cycle_time_minimum"); } }
		}

		[DataMember]
		public int Cycle_time_minimum_flag
		{
			get => Entity.Cycle_time_minimum_flag;
			set { if(Entity.Cycle_time_minimum_flag != value) { SendPropertyChanging(); Entity.Cycle_time_minimum_flag = value; SendPropertyChanged("Cycle_time_minimum_flag"); } }
		}

		[DataMember]
		public int Cycle_time_maximum
		{
			get => Entity.Cycle_time_maximum;
			set { if(Entity.Cycle_time_maximum != value) { SendPropertyChanging(); Entity.Cycle_time_maximum = value; SendPropertyChanged("Cycle_time_maximum"); } }
		}

		[DataMember]
		public int Cycle_time_maximum_flag
		{
			get => Entity.Cycle_time_maximum_flag;
			set { if(Entity.Cycle_time_maximum_flag != value) { SendPropertyChanging(); Entity.Cycle_time_maximum_flag = value; SendPropertyChanged("Cycle_time_maximum_flag"); } }
		}

		[DataMember]
		public int Cycle_time_practical
		{
			get => Entity.Cycle_time_practical;
			set { if(Entity.Cycle_time_practical != value) { SendPropertyChanging(); Entity.Cycle_time_practical = value; SendPropertyChanged("Cycle_time_practical"); } }
		}

		[DataMember]
		public float Max_green_percent
		{
			get => Entity.Max_green_percent;
			set { if(Entity.Max_green_percent != value) { SendPropertyChanging(); Entity.Max_green_percent = value; SendPropertyChanged("Max_green_percent"); } }
		}

		[DataMember]
		public int Adjusted_lost_time_total
		{
			get => Entity.Adjusted_lost_time_total;
			set { if(Entity.Adjusted_lost_time_total != value) { SendPropertyChanging(); Entity.Adjusted_lost_time_total = value; SendPropertyChanged("Adjusted_lost_time_total"); } }
		}

		[DataMember]
		public float Adjusted_flow_ratio_total
		{
			get => Entity.Adjusted_flow_ratio_total;
			set { if(Entity.Adjusted_flow_ratio_total != value) { SendPropertyChanging(); Entity.Adjusted_flow_ratio_total = value; SendPropertyChanged("Adjusted_flow_ratio_total"); } }
		}

		[DataMember]
		public float Reqd_green_time_ratio_total
		{
			get => Entity.Reqd_green_time_ratio_total;
			set { if(Entity.Reqd_green_time_ratio_total != value) { SendPropertyChanging(); Entity.Reqd_green_time_ratio_total = value; SendPropertyChanged("Reqd_green_time_ratio_total"); } }
		}

		[DataMember]
		public float Reqd_movement_time_total
		{
			get => Entity.Reqd_movement_time_total;
			set { if(Entity.Reqd_movement_time_total != value) { SendPropertyChanging(); Entity.Reqd_movement_time_total = value; SendPropertyChanged("Reqd_movement_time_total"); } }
		}

		[DataMember]
		public int Warning_flag
		{
			get => Entity.Warning_flag;
			set { if(Entity.Warning_flag != value) { SendPropertyChanging(); Entity.Warning_flag = value; SendPropertyChanged("Warning_flag"); } }
		}

		[DataMember]
		public int Cmaxsl_flag
		{
			get => Entity.Cmaxsl_flag;
			set { if(Entity.Cmaxsl_flag != value) { SendPropertyChanging(); Entity.Cmaxsl_flag = value; SendPropertyChanged("Cmaxsl_flag"); } }
		}

		[DataMember]
		public int Largeyu_flag
		{
			get => Entity.Largeyu_flag;
			set { if(Entity.Largeyu_flag != value) { SendPropertyChanging(); Entity.Largeyu_flag = value; SendPropertyChanged("Largeyu_flag"); } }
		}

		[DataMember]
		public int Critical_in_network
		{
			get => Entity.Critical_in_network;
			set { if(Entity.Critical_in_network != value) { SendPropertyChanging(); Entity.Critical_in_network = value; SendPropertyChanged("Critical_in_network"); } }
		}

		[DataMember]
		public int Position
		{
			get => Entity.Position;
			set { if(Entity.Position != value) { SendPropertyChanging(); Entity.Position = value; SendPropertyChanged("Position"); } }
		}
		#endregion

		#region Children

		[DataMember(EmitDefaultValue = false)]
		public HashSet<Output_phase> Output_phases
		{
			get
			{
				// The field is assigned before loading so that a nested read of Output_phases
				// during the load sees a non-null set and does not start a second load.
				if((_Output_phases == null))
				{
					_Output_phases = new HashSet<Output_phase>();
					LoadOutput_phases();
				}

				return _Output_phases;
			}
		}

		private void LoadOutput_phases()
		{
			// With no entity there is nothing to load, and the set stays empty.
			if(Entity == null) return;

			// Entities already wrapped in the set are skipped, so calling this again wraps only
			// entities that are not yet present.
			var currentEntities = _Output_phases.Select(o => o.Entity).ToList();
			// The new wrapper is not kept in a local beyond this statement; it reaches
			// _Output_phases only through what its Output_sequence setter does with this parent.
			foreach(var e in Entity.Output_phases.Where(e => !currentEntities.Contains(e)).ToList()) { var current = new Output_phase(e) { Output_sequence = this }; }
		}

		/// <summary>
		/// Adding is done entirely by setting the child's parent link; this method does not touch
		/// _Output_phases itself.
		/// </summary>
		public void AddOutput_phase(Output_phase obj) => obj.Output_sequence = this;
		#endregion

		#region Parents
		
		public Outputset Outputset
		{
			get => _Outputset;
			set
			{
				// Assigning the current parent again is a no-op and raises no events.
				if((_Outputset != value))
				{
					SendPropertyChanging();
					Outputset previousValue = _Outputset;
					if((previousValue != null))
					{
						// Detaching from the old parent clears both the entity link and the
						// wrapper link. _Outputset is nulled before the wrapper is removed from
						// the old set, so this object already reports no parent during that
						// removal.
						Entity.Outputset = null;
						previousValue.Entity.Output_sequences.Remove(Entity);
						_Outputset = null;
						previousValue.Output_sequences.Remove(this);
					}
					_Outputset = value;
					if((value != null))
					{
						// Drops any other wrapper of the same entity before adding this one, so
						// the parent set holds one wrapper per entity. For example, if wrappers A
						// and B both wrap entity E and A is in P's set, setting B.Outputset = P
						// removes A and adds B.
						value.Output_sequences.RemoveWhere(o => o.Entity == Entity);
						value.Output_sequences.Add(this);
						// The entity link is made only when it is not already in place. A wrapper
						// built around an entity whose Outputset already points at value.Entity
						// therefore does not add that entity to the parent entity's collection a
						// second time.
						if((Entity.Outputset != value.Entity))
						{
							Entity.Outputset = value.Entity;
							value.Entity.Output_sequences.Add(Entity);
						}
					}
					SendPropertyChanged("Outputset");
				}
			}
		}
		#endregion

		#region Instance initialization

		/// <summary>
		/// Passing null, or nothing, creates a new empty entity, so Entity is non-null after any
		/// constructor.
		/// </summary>
		private void Initialize(Entities.ProjectDB.Output_sequence entity = null) => Entity = entity ?? new Entities.ProjectDB.Output_sequence();

		/// <summary>
		/// DataContractSerializer does not run constructors, so without this hook Entity would be
		/// null when the serializer starts assigning data members and every scalar setter would
		/// throw; a fresh entity is created first for them to write into.
		/// </summary>
		[OnDeserializing]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) => Initialize();
		#endregion
	}
}
