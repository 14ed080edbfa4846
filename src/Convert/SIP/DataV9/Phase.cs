/*
 * Wraps a ProjectDB Phase entity as a data-contract object that raises change notifications. Each
 * scalar property reads and writes straight through to the wrapped Entity, so Entity must be in
 * place before any property is touched. Both constructors and the pre-deserialization hook
 * guarantee this through Initialize. The Sequence setter keeps the parent link consistent on both
 * layers: the wrapper's Sequence and the parent's Phases set, and the entity's Sequence and the
 * parent entity's Phases collection. Pedestrian and vehicle movement sets are built lazily on
 * first read, by wrapping each child entity and assigning this phase as its Phase.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Diagnostics;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// There are no comments for Phase in the schema.
    /// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	public class Phase : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Starts from a fresh, blank entity, since Initialize replaces the null argument with a
		/// new ProjectDB Phase.
		/// </summary>
		public Phase() 
		{
			Initialize(null);
		}

		/// <summary>
		/// Wraps an existing entity without copying it, so edits made through this wrapper change
		/// that entity. A null argument falls back to a blank entity, as in the parameterless
		/// constructor.
		/// </summary>
		public Phase(global::AlroVex.SI.Entities.ProjectDB.Phase entity) 
		{
			Initialize(entity);
		}

		/// <summary>
		/// Store behind every scalar property. It is hidden from the debugger, so inspect Entity
		/// instead.
		/// </summary>
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private global::AlroVex.SI.Entities.ProjectDB.Phase _entity;

		/// <summary>
		/// Replacing Entity redirects all property reads and writes at once. It raises no
		/// notifications and does not reset _Sequence or the lazily filled movement sets, which
		/// keep their earlier contents.
		/// </summary>
		internal global::AlroVex.SI.Entities.ProjectDB.Phase Entity
		{
			get
			{
				return this._entity;
			}
			set
			{
				this._entity = value;
			}
		}

		#region Notify property changing/changed

		/// <summary>
		/// One shared instance with an empty property name, allocated once and reused by every
		/// changing notification.
		/// </summary>
		private static global::System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);

		[field: global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public event global::System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

		[field: global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Uses the shared empty-name args, so PropertyChanging listeners learn only that some
		/// property is about to change, not which one.
		/// </summary>
		protected virtual void SendPropertyChanging() 
		{
			if ((PropertyChanging != null))
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Allocates new args on each call. The name passed by each setter must match its property
		/// name exactly for bindings to react.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) 
		{
			if ((PropertyChanged != null))
			{
				PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

/// <summary>
/// There are no comments for PK_Phase in the schema.
/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[Key]
		public int Phase_id
		{
			get
			{
				return this.Entity.Phase_id;
			}
			set
			{
				// Equal values are ignored, so re-assigning the current value raises no events.
				// Otherwise the changing event fires while the old value is still stored, and the
				// changed event fires after the write. Every setter below follows this pattern.
				if ((this.Entity.Phase_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Phase_id = value;
					this.SendPropertyChanged("Phase_id");
				}
			}
		}
		/// <summary>
		/// There are no comments for sequence_id in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Sequence_id
		{
			get
			{
				return this.Entity.Sequence_id;
			}
			set
			{
				if ((this.Entity.Sequence_id != value))
				{
					this.SendPropertyChanging();
					this.Entity.Sequence_id = value;
					this.SendPropertyChanged("Sequence_id");
				}
			}
		}
		/// <summary>
		/// There are no comments for position in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Position
		{
			get
			{
				return this.Entity.Position;
			}
			set
			{
				if ((this.Entity.Position != value))
				{
					this.SendPropertyChanging();
					this.Entity.Position = value;
					this.SendPropertyChanged("Position");
				}
			}
		}
		/// <summary>
		/// There are no comments for is_variable in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Is_variable
		{
			get
			{
				return this.Entity.Is_variable;
			}
			set
			{
				if ((this.Entity.Is_variable != value))
				{
					this.SendPropertyChanging();
					this.Entity.Is_variable = value;
					this.SendPropertyChanged("Is_variable");
				}
			}
		}
		/// <summary>
		/// There are no comments for isReferencePhase in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsReferencePhase
		{
			get
			{
				return this.Entity.IsReferencePhase;
			}
			set
			{
				if ((this.Entity.IsReferencePhase != value))
				{
					this.SendPropertyChanging();
					this.Entity.IsReferencePhase = value;
					this.SendPropertyChanged("IsReferencePhase");
				}
			}
		}
		/// <summary>
		/// There are no comments for name in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get
			{
				return this.Entity.Name;
			}
			set
			{
				// String != compares contents, so assigning an equal string or null over null
				// raises nothing.
				if ((this.Entity.Name != value))
				{
					this.SendPropertyChanging();
					this.Entity.Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		/// <summary>
		/// There are no comments for phase_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Phase_time
		{
			get
			{
				return this.Entity.Phase_time;
			}
			set
			{
				if ((this.Entity.Phase_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Phase_time = value;
					this.SendPropertyChanged("Phase_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for phase_frequency_user in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Phase_frequency_user
		{
			get
			{
				return this.Entity.Phase_frequency_user;
			}
			set
			{
				if ((this.Entity.Phase_frequency_user != value))
				{
					this.SendPropertyChanging();
					this.Entity.Phase_frequency_user = value;
					this.SendPropertyChanged("Phase_frequency_user");
				}
			}
		}
		/// <summary>
		/// There are no comments for phase_frequency in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public float Phase_frequency
		{
			get
			{
				return this.Entity.Phase_frequency;
			}
			set
			{
				// Float comparison treats NaN as unequal to itself, so assigning NaN over NaN
				// still raises both events each time.
				if ((this.Entity.Phase_frequency != value))
				{
					this.SendPropertyChanging();
					this.Entity.Phase_frequency = value;
					this.SendPropertyChanged("Phase_frequency");
				}
			}
		}
		/// <summary>
		/// There are no comments for yellow_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Yellow_time
		{
			get
			{
				return this.Entity.Yellow_time;
			}
			set
			{
				if ((this.Entity.Yellow_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Yellow_time = value;
					this.SendPropertyChanged("Yellow_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for all_red_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int All_red_time
		{
			get
			{
				return this.Entity.All_red_time;
			}
			set
			{
				if ((this.Entity.All_red_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.All_red_time = value;
					this.SendPropertyChanged("All_red_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for has_dummy in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Has_dummy
		{
			get
			{
				return this.Entity.Has_dummy;
			}
			set
			{
				if ((this.Entity.Has_dummy != value))
				{
					this.SendPropertyChanging();
					this.Entity.Has_dummy = value;
					this.SendPropertyChanged("Has_dummy");
				}
			}
		}
		/// <summary>
		/// There are no comments for dummy_minimum_green_time_user in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Dummy_minimum_green_time_user
		{
			get
			{
				return this.Entity.Dummy_minimum_green_time_user;
			}
			set
			{
				if ((this.Entity.Dummy_minimum_green_time_user != value))
				{
					this.SendPropertyChanging();
					this.Entity.Dummy_minimum_green_time_user = value;
					this.SendPropertyChanged("Dummy_minimum_green_time_user");
				}
			}
		}
		/// <summary>
		/// There are no comments for dummy_minimum_green_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Dummy_minimum_green_time
		{
			get
			{
				return this.Entity.Dummy_minimum_green_time;
			}
			set
			{
				if ((this.Entity.Dummy_minimum_green_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Dummy_minimum_green_time = value;
					this.SendPropertyChanged("Dummy_minimum_green_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for dummy_maximum_green_time_user in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public bool Dummy_maximum_green_time_user
		{
			get
			{
				return this.Entity.Dummy_maximum_green_time_user;
			}
			set
			{
				if ((this.Entity.Dummy_maximum_green_time_user != value))
				{
					this.SendPropertyChanging();
					this.Entity.Dummy_maximum_green_time_user = value;
					this.SendPropertyChanged("Dummy_maximum_green_time_user");
				}
			}
		}
		/// <summary>
		/// There are no comments for dummy_maximum_green_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Dummy_maximum_green_time
		{
			get
			{
				return this.Entity.Dummy_maximum_green_time;
			}
			set
			{
				if ((this.Entity.Dummy_maximum_green_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Dummy_maximum_green_time = value;
					this.SendPropertyChanged("Dummy_maximum_green_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for maximum_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Maximum_time
		{
			get
			{
				return this.Entity.Maximum_time;
			}
			set
			{
				if ((this.Entity.Maximum_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Maximum_time = value;
					this.SendPropertyChanged("Maximum_time");
				}
			}
		}
		/// <summary>
		/// There are no comments for minimum_time in the schema.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Minimum_time
		{
			get
			{
				return this.Entity.Minimum_time;
			}
			set
			{
				if ((this.Entity.Minimum_time != value))
				{
					this.SendPropertyChanging();
					this.Entity.Minimum_time = value;
					this.SendPropertyChanged("Minimum_time");
				}
			}
		}

		/// <summary>
		/// Held only on the wrapper. Constructing from an entity that already has a sequence leaves
		/// this null until the property is assigned.
		/// </summary>
		private Sequence _Sequence;

		public Sequence Sequence
		{
			get
			{
				return this._Sequence;
			}
			set
			{
				// Skipping an unchanged assignment avoids a needless detach and re-attach.
				if ((this._Sequence != value))
				{
					this.SendPropertyChanging();
					// Detaches from the old parent first, on the entity side, then on the wrapper
					// side. _Sequence is cleared before the old parent's set drops this wrapper,
					// so the phase already reports no sequence at that point.
					Sequence previousvalue = this._Sequence;
					if ((previousvalue != null))
					{
						this.Entity.Sequence = null;
						previousvalue.Entity.Phases.Remove(this.Entity);
						this._Sequence = null;
						previousvalue.Phases.Remove(this);
					}
					this._Sequence = value;
					if ((value != null))
					{
						// Drops any other wrapper around the same entity, so the parent set keeps
						// at most one wrapper per entity. For example, an older wrapper of this
						// entity attached earlier is replaced by this one.
						value.Phases.RemoveWhere(o => o.Entity == Entity);
						value.Phases.Add(this);
						// The entity link is written only when it differs. This keeps an entity
						// that already points at this sequence from being added a second time to
						// the parent entity's Phases.
						if ((this.Entity.Sequence != value.Entity))
						{
							this.Entity.Sequence = value.Entity;
							value.Entity.Phases.Add(this.Entity);
						}
					}
					// Raised only after both layers are updated. When the new value is null, only
					// the detach above has happened.
					this.SendPropertyChanged("Sequence");
				}
			}
		}

		/// <summary>
		/// Stays null until Phasemovement_peds is first read.
		/// </summary>
		private System.Collections.Generic.HashSet<Phasemovement_ped> _Phasemovement_peds;

		[global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
		public System.Collections.Generic.HashSet<Phasemovement_ped> Phasemovement_peds
		{
			get
			{
				// The empty set is created before loading because LoadPhasemovement_peds reads the
				// backing field directly and would fail on null.
				if ((this._Phasemovement_peds == null))
				{
					this._Phasemovement_peds = new System.Collections.Generic.HashSet<Phasemovement_ped>();
					LoadPhasemovement_peds();
				}
				return this._Phasemovement_peds;
			}
		}

		private void LoadPhasemovement_peds()
		{
			if ((Entity != null))
			{
				// Snapshot of the entities already wrapped. On the first load the set is empty, so
				// every child entity gets a wrapper.
				var currentEntities = (from o in _Phasemovement_peds select o.Entity).ToList();
				// ToList copies the matches first, so the loop does not enumerate
				// Entity.Phasemovement_peds while the child Phase setters run.
				foreach (var o in (from e in Entity.Phasemovement_peds where !(currentEntities.Contains(e)) select e).ToList()) {
					// Nothing here adds obj to _Phasemovement_peds. The set is filled only through
					// what the child's Phase setter does.
					Phasemovement_ped obj = new Phasemovement_ped(o);
					obj.Phase = this;
				}
			}
		}

		/// <summary>
		/// Delegates entirely to the child's Phase setter, so this method itself changes neither
		/// the set nor the entity collection.
		/// </summary>
		public void AddPhasemovement_ped(Phasemovement_ped obj)
		{
			obj.Phase = this;
		}

		private System.Collections.Generic.HashSet<Phasemovement_vehicle> _Phasemovement_vehicles;

		[global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
		public System.Collections.Generic.HashSet<Phasemovement_vehicle> Phasemovement_vehicles
		{
			get
			{
				// Same lazy pattern as the pedestrian set. The set exists before
				// LoadPhasemovement_vehicles reads it.
				if ((_Phasemovement_vehicles == null))
				{
					_Phasemovement_vehicles = new System.Collections.Generic.HashSet<Phasemovement_vehicle>();
					LoadPhasemovement_vehicles();
				}
				return this._Phasemovement_vehicles;
			}
		}

		private void LoadPhasemovement_vehicles()
		{
			if ((Entity != null))
			{
				// Entities that already have a wrapper in the set are skipped, so a repeated load
				// does not wrap them twice.
				var currentEntities = (from o in _Phasemovement_vehicles select o.Entity).ToList();
				foreach (var o in (from e in Entity.Phasemovement_vehicles where !(currentEntities.Contains(e)) select e).ToList()) {
					// The wrapper reaches _Phasemovement_vehicles only through the child's Phase
					// setter, as with pedestrian movements.
					Phasemovement_vehicle obj = new Phasemovement_vehicle(o);
					obj.Phase = this;
				}
			}
		}

		/// <summary>
		/// Attaches by assigning the child's Phase. The set and entity bookkeeping is left to that
		/// setter.
		/// </summary>
		public void AddPhasemovement_vehicle(Phasemovement_vehicle obj)
		{
			obj.Phase = this;
		}

		/// <summary>
		/// After this runs, Entity is never null, which every property accessor relies on.
		/// </summary>
		private void Initialize(global::AlroVex.SI.Entities.ProjectDB.Phase entity = null)
		{
			Entity = entity ?? new global::AlroVex.SI.Entities.ProjectDB.Phase();
		}

		/// <summary>
		/// DataContractSerializer creates instances without running constructors. Without this
		/// hook, Entity would be null and the first property set during deserialization would
		/// throw.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Runtime.Serialization.OnDeserializing]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context) 
		{
			// Gives each deserialized instance its own blank entity, which the incoming data
			// members then fill through the normal setters.
			Initialize(null);
		}

	}
}
