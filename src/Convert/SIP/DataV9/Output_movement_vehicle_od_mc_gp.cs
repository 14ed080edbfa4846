/*
 * Wraps a ProjectDB entity of the same name in a data-contract object that exposes each of its
 * columns as a property and raises change notifications. Every getter reads straight from the
 * wrapped Entity. Every setter writes through to it only when the value differs, raising
 * PropertyChanging before the write and PropertyChanged after it. Both constructors and
 * deserialization go through Initialize, so an entity is in place before any property is touched.
 * The parent-link property at the end keeps two object graphs in step: the wrapper-level child
 * sets and the entity-level child collections, on both the old and the new parent.
 */
namespace AlroVex.SI.Convert.SIP.DataV9 {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	
	/// <summary>
	/// IsReference makes the data-contract serializer keep object identity, so an instance reached
	/// twice in one graph is written once and referred to by id afterwards.
	/// </summary>
	[DataContract(IsReference = true)]
	public class Output_movement_vehicle_od_mc_gp : INotifyPropertyChanging, INotifyPropertyChanged {
		
		/// <summary>
		/// Starts with a blank entity, so every property reads that entity's default values until
		/// set.
		/// </summary>
		public Output_movement_vehicle_od_mc_gp() {
			Initialize(null);
		}
		
		/// <summary>
		/// The given entity is held by reference, not copied, so writes through these properties
		/// change the caller's entity object directly; passing null falls back to a new blank
		/// entity.
		/// </summary>
		public Output_movement_vehicle_od_mc_gp(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp entity) {
			Initialize(entity);
		}
		
		/// <summary>
		/// Shared by both constructors and the deserialization hook; the optional parameter lets
		/// the hook call it with no argument to get a fresh entity.
		/// </summary>
		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp entity = null) {
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp();
		}
		
		/// <summary>
		/// The data-contract serializer does not run constructors, so without this hook Entity
		/// would still be null when the first DataMember setter runs, and that setter's read of
		/// Entity would throw NullReferenceException.
		/// </summary>
		[OnDeserializing]
		[DebuggerNonUserCode]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnDeserializing(StreamingContext context) {
			Initialize();
		}
		
		/// <summary>
		/// Key marks this as the record's identity; like the other columns, its value lives only in
		/// the wrapped entity.
		/// </summary>
		[Key]
		[DebuggerNonUserCode]
		[DataMember]
		public int Output_movement_vehicle_od_mc_gp_id {
			get {
				return Entity.Output_movement_vehicle_od_mc_gp_id;
			}
			set
			{
				// The equality check keeps repeated writes silent, e.g. setting 7 when the entity
				// already holds 7 raises neither event and leaves the entity untouched.
				if (Entity.Output_movement_vehicle_od_mc_gp_id != value)
				{
					// Changing is raised before the entity is written, so a listener still sees
					// the old value; its event args carry an empty property name, so only the
					// Changed event tells which property moved.
					SendPropertyChanging();
					Entity.Output_movement_vehicle_od_mc_gp_id = value;
					SendPropertyChanged("Output_movement_vehicle_od_mc_gp_id");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Output_movement_vehicle_od_mc_id {
			get {
				return Entity.Output_movement_vehicle_od_mc_id;
			}
			set
			{
				if (Entity.Output_movement_vehicle_od_mc_id != value)
				{
					SendPropertyChanging();
					Entity.Output_movement_vehicle_od_mc_id = value;
					SendPropertyChanged("Output_movement_vehicle_od_mc_id");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Greenperiod {
			get {
				return Entity.Greenperiod;
			}
			set
			{
				if (Entity.Greenperiod != value)
				{
					SendPropertyChanging();
					Entity.Greenperiod = value;
					SendPropertyChanged("Greenperiod");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Start_phase {
			get {
				return Entity.Start_phase;
			}
			set
			{
				if (Entity.Start_phase != value)
				{
					SendPropertyChanging();
					Entity.Start_phase = value;
					SendPropertyChanged("Start_phase");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int End_phase {
			get {
				return Entity.End_phase;
			}
			set
			{
				if (Entity.End_phase != value)
				{
					SendPropertyChanging();
					Entity.End_phase = value;
					SendPropertyChanged("End_phase");
				}
			}
		}
		
		/// <summary>
		/// Bool columns follow the same pattern; toggling false to true raises one Changing and one
		/// Changed event.
		/// </summary>
		[DebuggerNonUserCode]
		[DataMember]
		public bool Opposed {
			get {
				return Entity.Opposed;
			}
			set
			{
				if (Entity.Opposed != value)
				{
					SendPropertyChanging();
					Entity.Opposed = value;
					SendPropertyChanged("Opposed");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool Priority {
			get {
				return Entity.Priority;
			}
			set
			{
				if (Entity.Priority != value)
				{
					SendPropertyChanging();
					Entity.Priority = value;
					SendPropertyChanged("Priority");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool Undetected {
			get {
				return Entity.Undetected;
			}
			set
			{
				if (Entity.Undetected != value)
				{
					SendPropertyChanging();
					Entity.Undetected = value;
					SendPropertyChanged("Undetected");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Eff_start_time {
			get {
				return Entity.Eff_start_time;
			}
			set
			{
				if (Entity.Eff_start_time != value)
				{
					SendPropertyChanging();
					Entity.Eff_start_time = value;
					SendPropertyChanged("Eff_start_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Eff_end_time {
			get {
				return Entity.Eff_end_time;
			}
			set
			{
				if (Entity.Eff_end_time != value)
				{
					SendPropertyChanging();
					Entity.Eff_end_time = value;
					SendPropertyChanged("Eff_end_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Lost_time {
			get {
				return Entity.Lost_time;
			}
			set
			{
				if (Entity.Lost_time != value)
				{
					SendPropertyChanging();
					Entity.Lost_time = value;
					SendPropertyChanged("Lost_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Reqd_time {
			get {
				return Entity.Reqd_time;
			}
			set
			{
				// For ordinary floats the comparison is exact, e.g. 1.0f and 1.0000001f are
				// treated as different and raise events.
				if (Entity.Reqd_time != value)
				{
					SendPropertyChanging();
					Entity.Reqd_time = value;
					SendPropertyChanged("Reqd_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Eff_green {
			get {
				return Entity.Eff_green;
			}
			set
			{
				if (Entity.Eff_green != value)
				{
					SendPropertyChanging();
					Entity.Eff_green = value;
					SendPropertyChanged("Eff_green");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Adjusted_lost_time {
			get {
				return Entity.Adjusted_lost_time;
			}
			set
			{
				if (Entity.Adjusted_lost_time != value)
				{
					SendPropertyChanging();
					Entity.Adjusted_lost_time = value;
					SendPropertyChanged("Adjusted_lost_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Adjusted_flow_ratio {
			get {
				return Entity.Adjusted_flow_ratio;
			}
			set
			{
				if (Entity.Adjusted_flow_ratio != value)
				{
					SendPropertyChanging();
					Entity.Adjusted_flow_ratio = value;
					SendPropertyChanged("Adjusted_flow_ratio");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Reqd_green_time_ratio {
			get {
				return Entity.Reqd_green_time_ratio;
			}
			set
			{
				if (Entity.Reqd_green_time_ratio != value)
				{
					SendPropertyChanging();
					Entity.Reqd_green_time_ratio = value;
					SendPropertyChanged("Reqd_green_time_ratio");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Satn_flow {
			get {
				return Entity.Satn_flow;
			}
			set
			{
				if (Entity.Satn_flow != value)
				{
					SendPropertyChanging();
					Entity.Satn_flow = value;
					SendPropertyChanged("Satn_flow");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Flow_ratio {
			get {
				return Entity.Flow_ratio;
			}
			set
			{
				if (Entity.Flow_ratio != value)
				{
					SendPropertyChanging();
					Entity.Flow_ratio = value;
					SendPropertyChanged("Flow_ratio");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool Critical_mov {
			get {
				return Entity.Critical_mov;
			}
			set
			{
				if (Entity.Critical_mov != value)
				{
					SendPropertyChanging();
					Entity.Critical_mov = value;
					SendPropertyChanged("Critical_mov");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Queue_move_up_speed {
			get {
				return Entity.Queue_move_up_speed;
			}
			set
			{
				if (Entity.Queue_move_up_speed != value)
				{
					SendPropertyChanging();
					Entity.Queue_move_up_speed = value;
					SendPropertyChanged("Queue_move_up_speed");
				}
			}
		}
		
		/// <summary>
		/// Stored and passed through as a raw int; no range check is made here, so any value the
		/// entity accepts is kept.
		/// </summary>
		[DebuggerNonUserCode]
		[DataMember]
		public int Timing_data_type {
			get {
				return Entity.Timing_data_type;
			}
			set
			{
				if (Entity.Timing_data_type != value)
				{
					SendPropertyChanging();
					Entity.Timing_data_type = value;
					SendPropertyChanged("Timing_data_type");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Tmin {
			get {
				return Entity.Tmin;
			}
			set
			{
				if (Entity.Tmin != value)
				{
					SendPropertyChanging();
					Entity.Tmin = value;
					SendPropertyChanged("Tmin");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Tmax {
			get {
				return Entity.Tmax;
			}
			set
			{
				if (Entity.Tmax != value)
				{
					SendPropertyChanging();
					Entity.Tmax = value;
					SendPropertyChanged("Tmax");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Displayed_start_time {
			get {
				return Entity.Displayed_start_time;
			}
			set
			{
				if (Entity.Displayed_start_time != value)
				{
					SendPropertyChanging();
					Entity.Displayed_start_time = value;
					SendPropertyChanged("Displayed_start_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Displayed_end_time {
			get {
				return Entity.Displayed_end_time;
			}
			set
			{
				if (Entity.Displayed_end_time != value)
				{
					SendPropertyChanging();
					Entity.Displayed_end_time = value;
					SendPropertyChanged("Displayed_end_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Displayed_green_time {
			get {
				return Entity.Displayed_green_time;
			}
			set
			{
				if (Entity.Displayed_green_time != value)
				{
					SendPropertyChanging();
					Entity.Displayed_green_time = value;
					SendPropertyChanged("Displayed_green_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Min_max_flag {
			get {
				return Entity.Min_max_flag;
			}
			set
			{
				if (Entity.Min_max_flag != value)
				{
					SendPropertyChanging();
					Entity.Min_max_flag = value;
					SendPropertyChanged("Min_max_flag");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool No_arrival {
			get {
				return Entity.No_arrival;
			}
			set
			{
				if (Entity.No_arrival != value)
				{
					SendPropertyChanging();
					Entity.No_arrival = value;
					SendPropertyChanged("No_arrival");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool Coord_mov_runs {
			get {
				return Entity.Coord_mov_runs;
			}
			set
			{
				if (Entity.Coord_mov_runs != value)
				{
					SendPropertyChanging();
					Entity.Coord_mov_runs = value;
					SendPropertyChanged("Coord_mov_runs");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Satn_flow_flag {
			get {
				return Entity.Satn_flow_flag;
			}
			set
			{
				if (Entity.Satn_flow_flag != value)
				{
					SendPropertyChanging();
					Entity.Satn_flow_flag = value;
					SendPropertyChanged("Satn_flow_flag");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Start_loss {
			get {
				return Entity.Start_loss;
			}
			set
			{
				if (Entity.Start_loss != value)
				{
					SendPropertyChanging();
					Entity.Start_loss = value;
					SendPropertyChanged("Start_loss");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int End_gain {
			get {
				return Entity.End_gain;
			}
			set
			{
				if (Entity.End_gain != value)
				{
					SendPropertyChanging();
					Entity.End_gain = value;
					SendPropertyChanged("End_gain");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Unadj_reqd_time {
			get {
				return Entity.Unadj_reqd_time;
			}
			set
			{
				if (Entity.Unadj_reqd_time != value)
				{
					SendPropertyChanging();
					Entity.Unadj_reqd_time = value;
					SendPropertyChanged("Unadj_reqd_time");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Adjusted_lost_time_noact {
			get {
				return Entity.Adjusted_lost_time_noact;
			}
			set
			{
				if (Entity.Adjusted_lost_time_noact != value)
				{
					SendPropertyChanging();
					Entity.Adjusted_lost_time_noact = value;
					SendPropertyChanged("Adjusted_lost_time_noact");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Min_green_noact {
			get {
				return Entity.Min_green_noact;
			}
			set
			{
				if (Entity.Min_green_noact != value)
				{
					SendPropertyChanging();
					Entity.Min_green_noact = value;
					SendPropertyChanged("Min_green_noact");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Start_intergrn_noact {
			get {
				return Entity.Start_intergrn_noact;
			}
			set
			{
				if (Entity.Start_intergrn_noact != value)
				{
					SendPropertyChanging();
					Entity.Start_intergrn_noact = value;
					SendPropertyChanged("Start_intergrn_noact");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Start_intergrn {
			get {
				return Entity.Start_intergrn;
			}
			set
			{
				if (Entity.Start_intergrn != value)
				{
					SendPropertyChanging();
					Entity.Start_intergrn = value;
					SendPropertyChanged("Start_intergrn");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Prob_veh_arrival {
			get {
				return Entity.Prob_veh_arrival;
			}
			set
			{
				if (Entity.Prob_veh_arrival != value)
				{
					SendPropertyChanging();
					Entity.Prob_veh_arrival = value;
					SendPropertyChanged("Prob_veh_arrival");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public int Prob_veh_arrival_flag {
			get {
				return Entity.Prob_veh_arrival_flag;
			}
			set
			{
				if (Entity.Prob_veh_arrival_flag != value)
				{
					SendPropertyChanging();
					Entity.Prob_veh_arrival_flag = value;
					SendPropertyChanged("Prob_veh_arrival_flag");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public float Tmin_noact {
			get {
				return Entity.Tmin_noact;
			}
			set
			{
				if (Entity.Tmin_noact != value)
				{
					SendPropertyChanging();
					Entity.Tmin_noact = value;
					SendPropertyChanged("Tmin_noact");
				}
			}
		}
		
		[DebuggerNonUserCode]
		[DataMember]
		public bool Red_arrow_drop_off_applied {
			get {
				return Entity.Red_arrow_drop_off_applied;
			}
			set
			{
				if (Entity.Red_arrow_drop_off_applied != value)
				{
					SendPropertyChanging();
					Entity.Red_arrow_drop_off_applied = value;
					SendPropertyChanged("Red_arrow_drop_off_applied");
				}
			}
		}
		
		/// <summary>
		/// Both events stay unsubscribed until a listener attaches; the senders below then do
		/// nothing.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Hidden from the debugger's variable view so only the Entity property shows up there.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp entity = null;
		
		/// <summary>
		/// Internal so that code in the same assembly can reach the underlying record, as the
		/// parent-link setter does through other wrappers. Assigning it swaps the whole backing
		/// record without raising any event, so listeners are not told that every property value
		/// may have changed.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_movement_vehicle_od_mc_gp Entity {
			get {
				return this.entity;
			}
			set {
				this.entity = value;
			}
		}
		
		/// <summary>
		/// One static instance is reused for every Changing event in all wrappers of this type,
		/// which avoids an allocation per write; it can be shared because its property name is
		/// always empty.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// With no subscribers this is a no-op; virtual so a subclass can add to or replace the
		/// notification.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			if ((this.PropertyChanging != null)) {
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike Changing, this builds new args on each call so the property name travels with the
		/// event.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this.PropertyChanged != null)) {
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Wrapper-level parent reference, kept apart from the entity's own parent link; it has no
		/// DataMember attribute, so the serializer never writes it and it is null after
		/// deserialization.
		/// </summary>
		private Output_movement_vehicle_od_mc _Output_movement_vehicle_od_mc;
		
		/// <summary>
		/// Assigning a parent updates four links: this wrapper's field, the parent wrapper's child
		/// set, this entity's parent reference and the parent entity's child collection. Assigning
		/// null only detaches.
		/// </summary>
		public Output_movement_vehicle_od_mc Output_movement_vehicle_od_mc
		{
			get {
				return _Output_movement_vehicle_od_mc;
			}
			set {
				// Assigning the parent already held does nothing and raises no events.
				if ((_Output_movement_vehicle_od_mc != value)) {
					this.SendPropertyChanging();
					Output_movement_vehicle_od_mc previousValue = this._Output_movement_vehicle_od_mc;
					// Detaching from the old parent clears both levels: the entity's parent link
					// and its place in the old parent entity's collection, then this wrapper's
					// field and its place in the old parent wrapper's set.
					if ((previousValue != null))
					{
						Entity.Output_movement_vehicle_od_mc = null;
						previousValue.Entity.Output_movement_vehicle_od_mc_gps.Remove(this.Entity);
						this._Output_movement_vehicle_od_mc = null;
						previousValue.Output_movement_vehicle_od_mc_gps.Remove(this);
					}
					// Stored before the new parent's collections are touched, so anything reading
					// this property during the Add calls already sees the new parent.
					this._Output_movement_vehicle_od_mc = value;
					// A null value stops here, leaving this wrapper and its entity with no parent
					// at either level.
					if ((value != null))
					{
						// Drops any other wrapper built around the same entity before adding this
						// one, so the parent's set keeps at most one wrapper per entity. For
						// example, if a wrapper made earlier from the same entity is already in
						// the set, it is replaced by this instance rather than sitting beside it.
						value.Output_movement_vehicle_od_mc_gps.RemoveWhere(o => o.Entity == Entity);
						value.Output_movement_vehicle_od_mc_gps.Add(this);
						// The entity may already point at the new parent's entity, e.g. when this
						// wrapper was built around an entity loaded with its parent link set;
						// skipping then avoids adding the same entity to the parent's entity
						// collection a second time.
						if ((this.Entity.Output_movement_vehicle_od_mc != value.Entity))
						{
							Entity.Output_movement_vehicle_od_mc = value.Entity;
							value.Entity.Output_movement_vehicle_od_mc_gps.Add(Entity);
						}
					}
					// Changed is raised once, after the old parent is detached and the new one
					// attached at both levels, so listeners never see a half-updated link.
					this.SendPropertyChanged("Output_movement_vehicle_od_mc");
				}
			}
		}
		}
}
