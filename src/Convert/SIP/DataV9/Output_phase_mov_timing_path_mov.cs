/*
 * Wraps a ProjectDB entity row in a data-contract object that raises change notifications. Each
 * scalar property reads and writes straight through to the wrapped entity, firing PropertyChanging
 * before a real change and PropertyChanged after it. The Output_phase_mov_timing_path property
 * keeps the parent link consistent on both the wrapper side and the entity side, in both
 * directions. Entity must exist before any property is touched, so both constructors and
 * OnDeserializing route through Initialize. Event subscription uses lock-free compare-and-swap
 * loops instead of a lock.
 */
#pragma warning disable 1591

namespace AlroVex.SI.Convert.SIP.DataV9
{
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System;
	using System.ComponentModel;
	using System.Threading;
	
	
	/// <summary>
	/// IsReference=true makes DataContractSerializer keep object identity, so an instance reachable
	/// from several places, or through a cycle, is written once and then referenced.
	/// </summary>
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	public class Output_phase_mov_timing_path_mov : object, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Shared by every instance and built once in the static constructor; its property name is
		/// empty, so PropertyChanging listeners are not told which property is about to change.
		/// </summary>
		private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov _entity;
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
		
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
		
		/// <summary>
		/// Parent wrapper, held only here and not read from Entity. It has no DataMember attribute,
		/// so it is not serialized and is null after deserialization until assigned again.
		/// </summary>
		private Output_phase_mov_timing_path _Output_phase_mov_timing_path;
		
		public Output_phase_mov_timing_path_mov()
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Wraps the given entity without copying it, so writes through this wrapper change that
		/// entity; passing null makes Initialize create a fresh entity.
		/// </summary>
		public Output_phase_mov_timing_path_mov(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov entity)
		{
			this.Initialize(entity);
		}
		
		/// <summary>
		/// Replacing the entity through this setter raises no notifications and does not touch the
		/// parent link.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov Entity {
			get {
				return _entity;
			}
			set {
				_entity = value;
			}
		}
		
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
			add {
				// Lock-free subscribe: combine the handler into a snapshot, then swap it in only
				// if the field still holds that snapshot. If another thread changed the field
				// meanwhile, CompareExchange returns the newer list and the loop retries with it,
				// so no subscription is lost.
				System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
				System.ComponentModel.PropertyChangingEventHandler original;
				do {
					original = current;
					System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, original);
				} while (!object.ReferenceEquals(current, original));
			}
			// Same retry loop as add; removing a handler that was never subscribed leaves the list
			// as it was.
			remove {
				System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
				System.ComponentModel.PropertyChangingEventHandler original;
				do {
					original = current;
					System.ComponentModel.PropertyChangingEventHandler reduced = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, reduced, original);
				} while (!object.ReferenceEquals(current, original));
			}
		}
		
		/// <summary>
		/// Same compare-and-swap pattern as PropertyChanging, applied to the PropertyChanged
		/// handler list.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
			add {
				System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
				System.ComponentModel.PropertyChangedEventHandler original;
				do {
					original = current;
					System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, original);
				} while (!object.ReferenceEquals(current, original));
			}
			remove {
				System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
				System.ComponentModel.PropertyChangedEventHandler original;
				do {
					original = current;
					System.ComponentModel.PropertyChangedEventHandler reduced = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, reduced, original);
				} while (!object.ReferenceEquals(current, original));
			}
		}
		
		protected virtual void SendPropertyChanging()
		{
			// Without subscribers this does nothing, so setters stay cheap when nobody listens.
			if ((this._propertyChanging != null)) {
				this._propertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanged(string propertyName)
		{
			if ((this._propertyChanged != null)) {
				// Unlike PropertyChanging, each call allocates new arguments carrying the property
				// name.
				this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The Key attribute marks this id as the identifying member for consumers that read data
		/// annotations.
		/// </summary>
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		[global::System.ComponentModel.DataAnnotations.KeyAttribute()]
		public int Output_phase_mov_timing_path_mov_id {
			get {
				return this.Entity.Output_phase_mov_timing_path_mov_id;
			}
			set {
				// Setters only act on a real change: setting an id of 5 when it is already 5
				// raises no events and leaves the entity untouched. This pattern repeats in every
				// scalar property below.
				if ((this.Entity.Output_phase_mov_timing_path_mov_id != value)) {
					this.SendPropertyChanging();
					this.Entity.Output_phase_mov_timing_path_mov_id = value;
					this.SendPropertyChanged("Output_phase_mov_timing_path_mov_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Output_phase_mov_timing_path_id {
			get {
				return this.Entity.Output_phase_mov_timing_path_id;
			}
			set {
				if ((this.Entity.Output_phase_mov_timing_path_id != value)) {
					this.SendPropertyChanging();
					this.Entity.Output_phase_mov_timing_path_id = value;
					this.SendPropertyChanged("Output_phase_mov_timing_path_id");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Position {
			get {
				return this.Entity.Position;
			}
			set {
				if ((this.Entity.Position != value)) {
					this.SendPropertyChanging();
					this.Entity.Position = value;
					this.SendPropertyChanged("Position");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Mov_type {
			get {
				return this.Entity.Mov_type;
			}
			set {
				if ((this.Entity.Mov_type != value)) {
					this.SendPropertyChanging();
					this.Entity.Mov_type = value;
					this.SendPropertyChanged("Mov_type");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Origin {
			get {
				return this.Entity.Origin;
			}
			set {
				if ((this.Entity.Origin != value)) {
					this.SendPropertyChanging();
					this.Entity.Origin = value;
					this.SendPropertyChanged("Origin");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Destination {
			get {
				return this.Entity.Destination;
			}
			set {
				if ((this.Entity.Destination != value)) {
					this.SendPropertyChanging();
					this.Entity.Destination = value;
					this.SendPropertyChanged("Destination");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int MC_class {
			get {
				return this.Entity.MC_class;
			}
			set {
				if ((this.Entity.MC_class != value)) {
					this.SendPropertyChanging();
					this.Entity.MC_class = value;
					this.SendPropertyChanged("MC_class");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Ped_type {
			get {
				return this.Entity.Ped_type;
			}
			set {
				if ((this.Entity.Ped_type != value)) {
					this.SendPropertyChanging();
					this.Entity.Ped_type = value;
					this.SendPropertyChanged("Ped_type");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Ped_stage_no {
			get {
				return this.Entity.Ped_stage_no;
			}
			set {
				if ((this.Entity.Ped_stage_no != value)) {
					this.SendPropertyChanging();
					this.Entity.Ped_stage_no = value;
					this.SendPropertyChanged("Ped_stage_no");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Greenperiod {
			get {
				return this.Entity.Greenperiod;
			}
			set {
				if ((this.Entity.Greenperiod != value)) {
					this.SendPropertyChanging();
					this.Entity.Greenperiod = value;
					this.SendPropertyChanged("Greenperiod");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Dummy_phase_original_position {
			get {
				return this.Entity.Dummy_phase_original_position;
			}
			set {
				if ((this.Entity.Dummy_phase_original_position != value)) {
					this.SendPropertyChanging();
					this.Entity.Dummy_phase_original_position = value;
					this.SendPropertyChanged("Dummy_phase_original_position");
				}
			}
		}
		
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public int Green_time {
			get {
				return this.Entity.Green_time;
			}
			set {
				if ((this.Entity.Green_time != value)) {
					this.SendPropertyChanging();
					this.Entity.Green_time = value;
					this.SendPropertyChanged("Green_time");
				}
			}
		}
		
		public Output_phase_mov_timing_path Output_phase_mov_timing_path {
			get {
				return this._Output_phase_mov_timing_path;
			}
			set {
				// Runs only when a different parent is assigned, so reassigning the current parent
				// raises no events.
				if ((this._Output_phase_mov_timing_path != value)) {
					this.SendPropertyChanging();
					Output_phase_mov_timing_path previousValue = this._Output_phase_mov_timing_path;
					// Detach from the old parent: entity side first (clear the link, drop the row
					// from the old parent's entity collection), then wrapper side (clear the
					// field, drop this wrapper from the old parent's wrapper collection).
					if ((previousValue != null)) {
						this.Entity.Output_phase_mov_timing_path = null;
						previousValue.Entity.Output_phase_mov_timing_path_movs.Remove(this.Entity);
						this._Output_phase_mov_timing_path = null;
						previousValue.Output_phase_mov_timing_path_movs.Remove(this);
					}
					this._Output_phase_mov_timing_path = value;
					if ((value != null)) {
						// Any other wrapper already standing for the same entity is removed first,
						// so the parent never lists two wrappers for one row, and then this
						// wrapper is added.
						value.Output_phase_mov_timing_path_movs.RemoveWhere(o => o.Entity == Entity);
						value.Output_phase_mov_timing_path_movs.Add(this);
						// The entity link is set only when it does not already point at the new
						// parent's entity, so wrapping a row that is already attached does not add
						// it to the entity collection a second time.
						if ((this.Entity.Output_phase_mov_timing_path != value.Entity)) {
							this.Entity.Output_phase_mov_timing_path = value.Entity;
							value.Entity.Output_phase_mov_timing_path_movs.Add(this.Entity);
						}
					}
					// Assigning null detaches from the old parent and still raises
					// PropertyChanged, with the field left null.
					this.SendPropertyChanged("Output_phase_mov_timing_path");
				}
			}
		}
		
		/// <summary>
		/// The optional parameter lets the parameterless constructor and OnDeserializing share this
		/// path, both getting a new empty entity.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov entity = null)
		{
			this.Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_phase_mov_timing_path_mov());
		}
		
		/// <summary>
		/// DataContractSerializer does not run constructors, so without this hook Entity would be
		/// null and the first property setter called during deserialization would throw a
		/// NullReferenceException.
		/// </summary>
		[global::System.Runtime.Serialization.OnDeserializing()]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
		{
			this.Initialize();
		}
		
		/// <summary>
		/// Builds the shared empty PropertyChangingEventArgs once, before any instance can raise
		/// PropertyChanging.
		/// </summary>
		static Output_phase_mov_timing_path_mov()
		{
			emptyChangingEventArgs = new global::System.ComponentModel.PropertyChangingEventArgs(String.Empty);
		}
	}
}
#pragma warning restore 1591
