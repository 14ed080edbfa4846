/*
 * Wraps a project-database Output_phase_mov_timing_path entity in a serializable object that
 * reports its own changes; the scalar properties read and write straight through to the wrapped
 * entity. Each setter raises PropertyChanging before the write and PropertyChanged after it, and
 * only when the value differs. The Outputset association keeps the wrapper sets and the entity
 * collections on both sides in step. The child mov set is built lazily from the entity's
 * collection on first read. Construction and deserialization both install an entity first, since
 * every property dereferences it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
	[DataContract(IsReference = true)]
	public partial class Output_phase_mov_timing_path : INotifyPropertyChanging, INotifyPropertyChanged
	{

		#region Entity

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path _Entity;

		/// <summary>
		/// Lets related wrappers reach the underlying entity; assigning it raises no notifications.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path Entity
		{
			get { return _Entity; }
			set { _Entity = value; }
		}

		#endregion
		#region Initialization

		public Output_phase_mov_timing_path()
		{
			Initialize();
		}

		public Output_phase_mov_timing_path(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path entity)
		{
			Initialize(entity);
		}

		#endregion
		#region Notify Property Handling

		/// <summary>
		/// One shared instance with an empty property name is reused for every PropertyChanging
		/// raise, so listeners are not told which property is about to change.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		static readonly PropertyChangingEventArgs _emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PropertyChangingEventHandler _Changing;

		public event PropertyChangingEventHandler PropertyChanging
		{
			add
			{
				PropertyChangingEventHandler _original, _current;
				// Subscribing takes a snapshot of the delegate, combines it and publishes the
				// result with CompareExchange; if another thread changed the field in the
				// meantime, the comparison fails and the loop retries with a fresh snapshot.
				do
				{
					_original = _Changing;
					_current = (PropertyChangingEventHandler)Delegate.Combine(_original, value);
				}
				while (Interlocked.CompareExchange(ref _Changing, _current, _original) != _original);
			}
			remove
			{
				PropertyChangingEventHandler _original, _current;
				do
				{
					_original = _Changing;
					_current = (PropertyChangingEventHandler)Delegate.Remove(_original, value);
				}
				while (Interlocked.CompareExchange(ref _Changing, _current, _original) != _original);
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		PropertyChangedEventHandler _Changed;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Uses the same compare-and-retry loop as PropertyChanging, here for the
				// after-change event.
				PropertyChangedEventHandler _original, _current;
				do
				{
					_original = _Changed;
					_current = (PropertyChangedEventHandler)Delegate.Combine(_original, value);
				}
				while (Interlocked.CompareExchange(ref _Changed, _current, _original) != _original);
			}
			remove
			{
				PropertyChangedEventHandler _original, _current;
				do
				{
					_original = _Changed;
					_current = (PropertyChangedEventHandler)Delegate.Remove(_original, value);
				}
				while (Interlocked.CompareExchange(ref _Changed, _current, _original) != _original);
			}
		}

		protected virtual void SendPropertyChanging()
		{
			if ((_Changing != null))
			{
				_Changing(this, _emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((_Changed != null))
			{
				_Changed(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion

		[DataMember]
		[Key]
		public int Output_phase_mov_timing_path_id
		{
			get { return _Entity.Output_phase_mov_timing_path_id; }
			set
			{
				// Assigning an equal value returns without writing and without firing either
				// event; the other setters follow the same rule.
				if (_Entity.Output_phase_mov_timing_path_id != value)
				{
					SendPropertyChanging();
					_Entity.Output_phase_mov_timing_path_id = value;
					SendPropertyChanged("Output_phase_mov_timing_path_id");
				}
			}
		}

		[DataMember]
		public int Outputset_id
		{
			get { return _Entity.Outputset_id; }
			set
			{
				if (_Entity.Outputset_id != value)
				{
					SendPropertyChanging();
					_Entity.Outputset_id = value;
					SendPropertyChanged("Outputset_id");
				}
			}
		}

		[DataMember]
		public int Position
		{
			get { return _Entity.Position; }
			set
			{
				if (_Entity.Position != value)
				{
					SendPropertyChanging();
					_Entity.Position = value;
					SendPropertyChanged("Position");
				}
			}
		}

		#region Association: Outputset (Output_phase_mov_timing_paths)

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		Outputset _Outputset;

		public Outputset Outputset
		{
			get { return _Outputset; }
			set
			{
				if (_Outputset != value)
				{
					SendPropertyChanging();
					// Detaching from the previous owner clears the entity link and removes this
					// object from both that owner's entity collection and its wrapper set.
					Outputset _oldValue = _Outputset;
					if ((_oldValue != null))
					{
						Entity.Outputset = null;
						_oldValue.Entity.Output_phase_mov_timing_paths.Remove(Entity);
						_Outputset = null;
						_oldValue.Output_phase_mov_timing_paths.Remove(this);
					}
					_Outputset = value;
					if ((value != null))
					{
						// Any other wrapper around the same entity is dropped first, so the new
						// owner's set holds at most one wrapper for that entity before this one is
						// added.
						value.Output_phase_mov_timing_paths.RemoveWhere(o => o.Entity == Entity);
						value.Output_phase_mov_timing_paths.Add(this);
						// The entity side is linked only when it is not already, which avoids a
						// second add to the owner's entity collection when the entity arrived
						// already attached.
						if ((Entity.Outputset != value.Entity))
						{
							Entity.Outputset = value.Entity;
							value.Entity.Output_phase_mov_timing_paths.Add(Entity);
						}
					}
					SendPropertyChanged("Outputset");
				}
			}
		}
		#endregion

		#region Association: Output_phase_mov_timing_path_movs (Output_phase_mov_timing_path)

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		HashSet<Output_phase_mov_timing_path_mov> _Output_phase_mov_timing_path_movs;

		[DataMember(EmitDefaultValue=false)]
		public HashSet<Output_phase_mov_timing_path_mov> Output_phase_mov_timing_path_movs
		{
			get
			{
				// The set is created before the loader runs because the loader reads this field;
				// from then on, reads skip loading.
				if ((_Output_phase_mov_timing_path_movs == null))
				{
					_Output_phase_mov_timing_path_movs = new HashSet<Output_phase_mov_timing_path_mov>();
					LoadOutput_phase_mov_timing_path_movs();
				}
				return _Output_phase_mov_timing_path_movs;
			}
		}

		private void LoadOutput_phase_mov_timing_path_movs()
		{
			if ((Entity != null))
			{
				// Entities already wrapped in the set are excluded; for example, with three movs
				// on the entity and one already wrapped, only two new wrappers are made.
				List<AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov> loadedEntities = _Output_phase_mov_timing_path_movs.Select(o => o.Entity).ToList();
				List<AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov> currentEntities = Entity.Output_phase_mov_timing_path_movs.Where(e => !loadedEntities.Contains(e)).ToList();
				foreach (AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov entity in currentEntities)
				{
					Output_phase_mov_timing_path_mov o = new Output_phase_mov_timing_path_mov(entity);
					// No explicit Add follows; the new wrapper is attached only through its parent
					// property.
					o.Output_phase_mov_timing_path = this;
				}
			}
		}

		public void AddOutput_phase_mov_timing_path_mov(Output_phase_mov_timing_path_mov obj)
		{
			// Linking goes through the child's own property, not through this set.
			obj.Output_phase_mov_timing_path = this;
		}

		#endregion

		#region Methods

		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path entity = null)
		{
			// A null argument yields a fresh empty entity, so Entity is set after either
			// constructor.
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path();
		}

		/// <summary>
		/// Data contract deserialization does not run constructors, so this hook supplies the
		/// entity before member values arrive through the setters.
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
