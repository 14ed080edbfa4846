/*
 * Wraps an entity of type AlroVex.SI.Entities.ProjectDB.Output_lane_od and exposes its fields as
 * change-notifying, data-contract-serializable properties. Each scalar property reads and writes
 * straight through to the wrapped entity, raising PropertyChanging before and PropertyChanged
 * after a write, but only when the value actually differs. The Output_lane property keeps two
 * links consistent, the wrapper-level parent and the entity-level parent, on both the old and new
 * parent. The child collection is built lazily on first read by wrapping the entity's own
 * children. Entity must be non-null before any property is touched, which the constructors and the
 * deserialization hook guarantee.
 */
namespace AlroVex.SI.Convert.SIP.DataV9;

using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

/// <summary>
/// IsReference makes the data contract serializer preserve object identity, so a wrapper reached
/// more than once in a graph is written once and later occurrences become references.
/// </summary>
[DataContract(IsReference = true)]
public class Output_lane_od : INotifyPropertyChanging, INotifyPropertyChanged {
	/// <summary>
	/// One shared instance is reused for every PropertyChanging raise, so setters allocate nothing
	/// for it and handlers receive the same arguments whichever property is changing.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

	/// <summary>
	/// Backing store for every scalar property; this class keeps no scalar values of its own.
	/// </summary>
	private AlroVex.SI.Entities.ProjectDB.Output_lane_od _Output_lane_od;
	/// <summary>
	/// Wrapper-side parent, tracked separately from Entity.Output_lane; the Output_lane setter
	/// keeps the two in step.
	/// </summary>
	private Output_lane _Output_lane;
	/// <summary>
	/// Stays null until Output_lane_od_mcs is first read; null means the children have not been
	/// loaded yet.
	/// </summary>
	private HashSet<Output_lane_od_mc> _Output_lane_od_mcs;

	/// <summary>
	/// Starts with a new empty entity, because Initialize replaces null with a fresh instance.
	/// </summary>
	public Output_lane_od() {
		Initialize(null);
	}

	/// <summary>
	/// Wraps the given entity without copying it, so writes through this wrapper change that
	/// entity; passing null behaves like the parameterless constructor.
	/// </summary>
	public Output_lane_od(AlroVex.SI.Entities.ProjectDB.Output_lane_od entity) {
		Initialize(entity);
	}

	#region Properties

	/// <summary>
	/// Every scalar property follows this pattern: compare with the entity's value, raise changing,
	/// write, raise changed with the property's name. Assigning the current value raises nothing,
	/// for example setting 5 when the entity already holds 5.
	/// </summary>
	[DataMember]
	[System.ComponentModel.DataAnnotations.Key]
	public int Output_lane_od_id {
		get {
			return Entity.Output_lane_od_id;
		}
		set {
			if (Entity.Output_lane_od_id != value) {
				SendPropertyChanging();
				Entity.Output_lane_od_id = value;
				SendPropertyChanged("Output_lane_od_id");
			}
		}
	}

	[DataMember]
	public int Output_lane_id {
		get {
			return Entity.Output_lane_id;
		}
		set {
			if (Entity.Output_lane_id != value) {
				SendPropertyChanging();
				Entity.Output_lane_id = value;
				SendPropertyChanged("Output_lane_id");
			}
		}
	}

	[DataMember]
	public int Destination {
		get {
			return Entity.Destination;
		}
		set {
			if (Entity.Destination != value) {
				SendPropertyChanging();
				Entity.Destination = value;
				SendPropertyChanged("Destination");
			}
		}
	}

	[DataMember]
	public bool Calc_exists {
		get {
			return Entity.Calc_exists;
		}
		set {
			if (Entity.Calc_exists != value) {
				SendPropertyChanging();
				Entity.Calc_exists = value;
				SendPropertyChanged("Calc_exists");
			}
		}
	}

	/// <summary>
	/// For float properties the guard uses !=, so assigning NaN always counts as a change and
	/// always raises both events, since NaN never equals itself.
	/// </summary>
	[DataMember]
	public float Crit_gap {
		get {
			return Entity.Crit_gap;
		}
		set {
			if (Entity.Crit_gap != value) {
				SendPropertyChanging();
				Entity.Crit_gap = value;
				SendPropertyChanged("Crit_gap");
			}
		}
	}

	[DataMember]
	public float Critical_spacing {
		get {
			return Entity.Critical_spacing;
		}
		set {
			if (Entity.Critical_spacing != value) {
				SendPropertyChanging();
				Entity.Critical_spacing = value;
				SendPropertyChanged("Critical_spacing");
			}
		}
	}

	[DataMember]
	public float Foll_up_hdwy {
		get {
			return Entity.Foll_up_hdwy;
		}
		set {
			if (Entity.Foll_up_hdwy != value) {
				SendPropertyChanging();
				Entity.Foll_up_hdwy = value;
				SendPropertyChanged("Foll_up_hdwy");
			}
		}
	}

	[DataMember]
	public float Flow {
		get {
			return Entity.Flow;
		}
		set {
			if (Entity.Flow != value) {
				SendPropertyChanging();
				Entity.Flow = value;
				SendPropertyChanged("Flow");
			}
		}
	}

	[DataMember]
	public float Flow_capconstr {
		get {
			return Entity.Flow_capconstr;
		}
		set {
			if (Entity.Flow_capconstr != value) {
				SendPropertyChanging();
				Entity.Flow_capconstr = value;
				SendPropertyChanged("Flow_capconstr");
			}
		}
	}

	[DataMember]
	public int Arrival_flow_flag {
		get {
			return Entity.Arrival_flow_flag;
		}
		set {
			if (Entity.Arrival_flow_flag != value) {
				SendPropertyChanging();
				Entity.Arrival_flow_flag = value;
				SendPropertyChanged("Arrival_flow_flag");
			}
		}
	}

	[DataMember]
	public bool Subdom_eq_dom {
		get {
			return Entity.Subdom_eq_dom;
		}
		set {
			if (Entity.Subdom_eq_dom != value) {
				SendPropertyChanging();
				Entity.Subdom_eq_dom = value;
				SendPropertyChanged("Subdom_eq_dom");
			}
		}
	}

	[DataMember]
	public int Lane_output_type {
		get {
			return Entity.Lane_output_type;
		}
		set {
			if (Entity.Lane_output_type != value) {
				SendPropertyChanging();
				Entity.Lane_output_type = value;
				SendPropertyChanged("Lane_output_type");
			}
		}
	}

	[DataMember]
	public float Opposing_flow {
		get {
			return Entity.Opposing_flow;
		}
		set {
			if (Entity.Opposing_flow != value) {
				SendPropertyChanging();
				Entity.Opposing_flow = value;
				SendPropertyChanged("Opposing_flow");
			}
		}
	}

	[DataMember]
	public float HVE_pcu {
		get {
			return Entity.HVE_pcu;
		}
		set {
			if (Entity.HVE_pcu != value) {
				SendPropertyChanging();
				Entity.HVE_pcu = value;
				SendPropertyChanged("HVE_pcu");
			}
		}
	}

	[DataMember]
	public float Opposing_flow_pcu {
		get {
			return Entity.Opposing_flow_pcu;
		}
		set {
			if (Entity.Opposing_flow_pcu != value) {
				SendPropertyChanging();
				Entity.Opposing_flow_pcu = value;
				SendPropertyChanged("Opposing_flow_pcu");
			}
		}
	}

	[DataMember]
	public float Opposing_flow_ped {
		get {
			return Entity.Opposing_flow_ped;
		}
		set {
			if (Entity.Opposing_flow_ped != value) {
				SendPropertyChanging();
				Entity.Opposing_flow_ped = value;
				SendPropertyChanged("Opposing_flow_ped");
			}
		}
	}

	[DataMember]
	public float Percent_nearest_lane_only {
		get {
			return Entity.Percent_nearest_lane_only;
		}
		set {
			if (Entity.Percent_nearest_lane_only != value) {
				SendPropertyChanging();
				Entity.Percent_nearest_lane_only = value;
				SendPropertyChanged("Percent_nearest_lane_only");
			}
		}
	}

	[DataMember]
	public float Percent_exit_flow_incl {
		get {
			return Entity.Percent_exit_flow_incl;
		}
		set {
			if (Entity.Percent_exit_flow_incl != value) {
				SendPropertyChanging();
				Entity.Percent_exit_flow_incl = value;
				SendPropertyChanged("Percent_exit_flow_incl");
			}
		}
	}

	[DataMember]
	public int Cap_constraint_effect {
		get {
			return Entity.Cap_constraint_effect;
		}
		set {
			if (Entity.Cap_constraint_effect != value) {
				SendPropertyChanging();
				Entity.Cap_constraint_effect = value;
				SendPropertyChanged("Cap_constraint_effect");
			}
		}
	}

	[DataMember]
	public float OD_factor {
		get {
			return Entity.OD_factor;
		}
		set {
			if (Entity.OD_factor != value) {
				SendPropertyChanging();
				Entity.OD_factor = value;
				SendPropertyChanged("OD_factor");
			}
		}
	}

	[DataMember]
	public float Average_speed {
		get {
			return Entity.Average_speed;
		}
		set {
			if (Entity.Average_speed != value) {
				SendPropertyChanging();
				Entity.Average_speed = value;
				SendPropertyChanged("Average_speed");
			}
		}
	}

	[DataMember]
	public int Proportion_bunched_flag {
		get {
			return Entity.Proportion_bunched_flag;
		}
		set {
			if (Entity.Proportion_bunched_flag != value) {
				SendPropertyChanging();
				Entity.Proportion_bunched_flag = value;
				SendPropertyChanged("Proportion_bunched_flag");
			}
		}
	}

	[DataMember]
	public float Proportion_bunched {
		get {
			return Entity.Proportion_bunched;
		}
		set {
			if (Entity.Proportion_bunched != value) {
				SendPropertyChanging();
				Entity.Proportion_bunched = value;
				SendPropertyChanged("Proportion_bunched");
			}
		}
	}

	[DataMember]
	public float Intrabunch_headway {
		get {
			return Entity.Intrabunch_headway;
		}
		set {
			if (Entity.Intrabunch_headway != value) {
				SendPropertyChanging();
				Entity.Intrabunch_headway = value;
				SendPropertyChanged("Intrabunch_headway");
			}
		}
	}

	[DataMember]
	public int Priority_sharing_flag {
		get {
			return Entity.Priority_sharing_flag;
		}
		set {
			if (Entity.Priority_sharing_flag != value) {
				SendPropertyChanging();
				Entity.Priority_sharing_flag = value;
				SendPropertyChanged("Priority_sharing_flag");
			}
		}
	}

	[DataMember]
	public float HVE_for_entry {
		get {
			return Entity.HVE_for_entry;
		}
		set {
			if (Entity.HVE_for_entry != value) {
				SendPropertyChanging();
				Entity.HVE_for_entry = value;
				SendPropertyChanged("HVE_for_entry");
			}
		}
	}

	[DataMember]
	public int OD_factor_flag {
		get {
			return Entity.OD_factor_flag;
		}
		set {
			if (Entity.OD_factor_flag != value) {
				SendPropertyChanging();
				Entity.OD_factor_flag = value;
				SendPropertyChanged("OD_factor_flag");
			}
		}
	}

	[DataMember]
	public int Average_speed_flag {
		get {
			return Entity.Average_speed_flag;
		}
		set {
			if (Entity.Average_speed_flag != value) {
				SendPropertyChanging();
				Entity.Average_speed_flag = value;
				SendPropertyChanged("Average_speed_flag");
			}
		}
	}

	[DataMember]
	public int Intrabunch_headway_flag {
		get {
			return Entity.Intrabunch_headway_flag;
		}
		set {
			if (Entity.Intrabunch_headway_flag != value) {
				SendPropertyChanging();
				Entity.Intrabunch_headway_flag = value;
				SendPropertyChanged("Intrabunch_headway_flag");
			}
		}
	}

	[DataMember]
	public int Crit_gap_flag {
		get {
			return Entity.Crit_gap_flag;
		}
		set {
			if (Entity.Crit_gap_flag != value) {
				SendPropertyChanging();
				Entity.Crit_gap_flag = value;
				SendPropertyChanged("Crit_gap_flag");
			}
		}
	}

	[DataMember]
	public int Foll_up_hdwy_flag {
		get {
			return Entity.Foll_up_hdwy_flag;
		}
		set {
			if (Entity.Foll_up_hdwy_flag != value) {
				SendPropertyChanging();
				Entity.Foll_up_hdwy_flag = value;
				SendPropertyChanged("Foll_up_hdwy_flag");
			}
		}
	}

	[DataMember]
	public int Opposing_flow_flag {
		get {
			return Entity.Opposing_flow_flag;
		}
		set {
			if (Entity.Opposing_flow_flag != value) {
				SendPropertyChanging();
				Entity.Opposing_flow_flag = value;
				SendPropertyChanged("Opposing_flow_flag");
			}
		}
	}

	[DataMember]
	public int Opposing_flow_ped_flag {
		get {
			return Entity.Opposing_flow_ped_flag;
		}
		set {
			if (Entity.Opposing_flow_ped_flag != value) {
				SendPropertyChanging();
				Entity.Opposing_flow_ped_flag = value;
				SendPropertyChanged("Opposing_flow_ped_flag");
			}
		}
	}

	[DataMember]
	public float Unblocked_time_ratio {
		get {
			return Entity.Unblocked_time_ratio;
		}
		set {
			if (Entity.Unblocked_time_ratio != value) {
				SendPropertyChanging();
				Entity.Unblocked_time_ratio = value;
				SendPropertyChanged("Unblocked_time_ratio");
			}
		}
	}

	[DataMember]
	public float Gap_accept_cycle_time {
		get {
			return Entity.Gap_accept_cycle_time;
		}
		set {
			if (Entity.Gap_accept_cycle_time != value) {
				SendPropertyChanging();
				Entity.Gap_accept_cycle_time = value;
				SendPropertyChanged("Gap_accept_cycle_time");
			}
		}
	}

	[DataMember]
	public float Gap_accept_blocked_time {
		get {
			return Entity.Gap_accept_blocked_time;
		}
		set {
			if (Entity.Gap_accept_blocked_time != value) {
				SendPropertyChanging();
				Entity.Gap_accept_blocked_time = value;
				SendPropertyChanged("Gap_accept_blocked_time");
			}
		}
	}

	[DataMember]
	public float Gap_accept_unblocked_time {
		get {
			return Entity.Gap_accept_unblocked_time;
		}
		set {
			if (Entity.Gap_accept_unblocked_time != value) {
				SendPropertyChanging();
				Entity.Gap_accept_unblocked_time = value;
				SendPropertyChanged("Gap_accept_unblocked_time");
			}
		}
	}

	[DataMember]
	public float Minimum_delay {
		get {
			return Entity.Minimum_delay;
		}
		set {
			if (Entity.Minimum_delay != value) {
				SendPropertyChanging();
				Entity.Minimum_delay = value;
				SendPropertyChanged("Minimum_delay");
			}
		}
	}

	/// <summary>
	/// Not a data member, so the parent link is not serialized from this side.
	/// </summary>
	public Output_lane Output_lane {
		get {
			return _Output_lane;
		}
		set {
			// Compared by reference, so only handing over a different wrapper instance triggers
			// the detach and attach steps below.
			if (!ReferenceEquals(_Output_lane, value)) {
				SendPropertyChanging();
				Output_lane previousValue = _Output_lane;
				// Detaches from the old parent at both levels: the entity link is cleared and the
				// entity is removed from the old parent entity's collection, then the wrapper
				// field is cleared before this wrapper is removed from the old parent's set.
				if (previousValue != null) {
					Entity.Output_lane = null;
					previousValue.Entity.Output_lane_ods.Remove(Entity);
					_Output_lane = null;
					previousValue.Output_lane_ods.Remove(this);
				}

				_Output_lane = value;
				if (value != null) {
					// Removes any wrapper in the new parent's set that wraps the same entity, so
					// that one entity never has two wrappers listed under one parent. Because this
					// class does not override Equals, the Add below would not catch that duplicate
					// on its own.
					value.Output_lane_ods.RemoveWhere(o => o.Entity == Entity);
					value.Output_lane_ods.Add(this);
					// The entity link is only set when it differs, so an entity that already
					// points at this parent is not added to the parent's entity collection a
					// second time.
					if (!ReferenceEquals(Entity.Output_lane, value.Entity)) {
						Entity.Output_lane = value.Entity;
						value.Entity.Output_lane_ods.Add(Entity);
					}
				}

				SendPropertyChanged("Output_lane");
			}
		}
	}

	/// <summary>
	/// The getter never returns null, because it creates and fills the set on first read, so
	/// EmitDefaultValue has no effect on writing. There is no setter, so callers change membership
	/// through the set itself or through AddOutput_lane_od_mc.
	/// </summary>
	[DataMember(EmitDefaultValue = false)]
	public HashSet<Output_lane_od_mc> Output_lane_od_mcs {
		get {
			// The field is assigned before loading starts, so any read of this property during the
			// load returns the partly filled set and does not start a second load.
			if (_Output_lane_od_mcs == null) {
				_Output_lane_od_mcs = new HashSet<Output_lane_od_mc>();
				LoadOutput_lane_od_mcs();
			}

			return _Output_lane_od_mcs;
		}
	}

	/// <summary>
	/// Wraps each entity child that no wrapper in the set already covers. For example, if Entity
	/// has children A and B and the set already holds a wrapper for A, only B gets a new wrapper.
	/// Nothing is added to the set directly here; each new child is only given this wrapper as its
	/// Output_lane_od.
	/// </summary>
	private void LoadOutput_lane_od_mcs() {
		// Entity can be set to null through the internal setter, in which case nothing is loaded
		// and the set stays empty.
		if (Entity != null) {
			var currentEntities = _Output_lane_od_mcs.Select(o => o.Entity).ToList();
			// ToList takes a snapshot before the loop, so if assigning a child's parent changes
			// Entity.Output_lane_od_mcs, the enumeration in progress is not disturbed.
			foreach (var current in Entity.Output_lane_od_mcs.Where(e => !currentEntities.Contains(e)).ToList()) {
				var child = new Output_lane_od_mc(current);
				child.Output_lane_od = this;
			}
		}
	}

	#endregion

	#region Private/Protected/Internal Members

	/// <summary>
	/// The setter swaps the entity without raising events and without touching _Output_lane or an
	/// already loaded child set, so those can go on describing the previous entity.
	/// </summary>
	internal AlroVex.SI.Entities.ProjectDB.Output_lane_od Entity {
		get {
			return _Output_lane_od;
		}
		set {
			_Output_lane_od = value;
		}
	}

	public event PropertyChangingEventHandler PropertyChanging;

	public event PropertyChangedEventHandler PropertyChanged;

	/// <summary>
	/// Virtual, so a subclass can change how changing notifications are raised for every setter at
	/// once.
	/// </summary>
	protected virtual void SendPropertyChanging() {
		if (PropertyChanging != null) {
			PropertyChanging(this, emptyChangingEventArgs);
		}
	}

	/// <summary>
	/// Unlike the changing event, a new argument object carrying the property's name is created for
	/// each raise.
	/// </summary>
	protected virtual void SendPropertyChanged(String propertyName) {
		if (PropertyChanged != null) {
			PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	/// <summary>
	/// All linking is left to the child's Output_lane_od setter; this method adds nothing to the
	/// set itself.
	/// </summary>
	public void AddOutput_lane_od_mc(Output_lane_od_mc obj) {
		obj.Output_lane_od = this;
	}

	/// <summary>
	/// Substituting a new entity for null is what lets every property getter dereference Entity
	/// without a null check.
	/// </summary>
	void Initialize(AlroVex.SI.Entities.ProjectDB.Output_lane_od entity = null) {
		Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_lane_od();
	}

	/// <summary>
	/// The data contract serializer builds objects without running their constructors, so without
	/// this hook Entity would be null and the first property write during deserialization would
	/// throw a NullReferenceException.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[OnDeserializing]
	public void OnDeserializing(StreamingContext context) {
		Initialize(null);
	}

	#endregion
}
