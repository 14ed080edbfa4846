/*
 * Wraps a ProjectDB row of origin–destination movement output in an object that raises change
 * notifications and can be serialized as a data contract. Each scalar property reads and writes
 * straight through to the wrapped entity. The setters raise PropertyChanging and PropertyChanged
 * only when the new value differs from the stored one. The Outputset setter keeps the
 * wrapper-level and entity-level parent links and collections in step on both the old and the new
 * parent. The child collection is built lazily by wrapping entity children that have no wrapper
 * yet. Before deserialization fills members, a fresh entity is put in place so that the property
 * setters have a target.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Linq;

namespace AlroVex.SI.Convert.SIP.DataV9 {
	//PrimaryKeyFields:Output_movement_person_od_id
	//DataFields:Demand_flow_total,Arrival_flow_total,Delay_control_average,Delay_control_average_worstmov,Delay_control_total,Stop_rate,Stops_total,Proportion_queued,Travel_distance_total,Travel_distance_average,Travel_time_total,Travel_time_average,Travel_speed,Operating_cost_total,Performance_index

	[DataContract(IsReference = true)]
	public partial class Output_movement_person_od : INotifyPropertyChanging, INotifyPropertyChanged {
		/// <summary>
		/// Shared by every SendPropertyChanging call, so PropertyChanging listeners always get an
		/// empty property name and cannot tell which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
		/// <summary>
		/// The wrapped row. Every scalar getter and setter dereferences it, so it must be set
		/// before any property access, which the constructors and OnDeserializing ensure through
		/// Initialize.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ProjectDB.Output_movement_person_od entity;

		/// <summary>
		/// Starts with a new, empty entity rather than null.
		/// </summary>
		public Output_movement_person_od() {
			Initialize();
		}

		/// <summary>
		/// A null argument is accepted; Initialize's ?? replaces it with a new entity.
		/// </summary>
		public Output_movement_person_od(AlroVex.SI.Entities.ProjectDB.Output_movement_person_od entity) {
			Initialize(entity);
		}

		/// <summary>
		/// The setter swaps the row without raising notifications and without touching _Outputset
		/// or the already built child wrappers, so those can go on referring to the previous row.
		/// </summary>
		internal AlroVex.SI.Entities.ProjectDB.Output_movement_person_od Entity {
			get {
				return entity;
			}
	
			set {
				entity = value;
			}
		}

		/// <summary>
		/// Subscribes without a lock: it snapshots the delegate, combines, and stores the result
		/// only if the field still holds the snapshot. Otherwise it retries with the value another
		/// thread stored, so concurrent subscriptions are not lost.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging {
			add {
				PropertyChangingEventHandler oldHandler;
				PropertyChangingEventHandler currentHandler = propertyChanging;
				
				do {
					oldHandler = currentHandler;
					
					PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)System.Delegate.Combine(oldHandler, value);
					
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, newHandler, oldHandler);
				} while ((object)currentHandler != (object)oldHandler);
			}
	
			// The same compare-and-swap loop for removal; removing a handler that is not
			// subscribed leaves the list unchanged and the loop ends after one pass.
			remove {
				PropertyChangingEventHandler oldHandler;
				PropertyChangingEventHandler currentHandler = propertyChanging;
				
				do {
					oldHandler = currentHandler;
	
					PropertyChangingEventHandler newHandler = (PropertyChangingEventHandler)System.Delegate.Remove(oldHandler, value);
					
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanging, newHandler, oldHandler);
				} while ((object)currentHandler != (object)oldHandler);
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PropertyChangingEventHandler propertyChanging;

		/// <summary>
		/// The same lock-free add and remove pattern as PropertyChanging, applied to the
		/// PropertyChanged field.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged {
			add {
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler currentHandler = propertyChanged;
				
				do {
					oldHandler = currentHandler;
					
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(oldHandler, value);
					
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler);
				} while ((object)currentHandler != (object)oldHandler);
			}
	
			remove {
				PropertyChangedEventHandler oldHandler;
				PropertyChangedEventHandler currentHandler = propertyChanged;
				
				do {
					oldHandler = currentHandler;
	
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(oldHandler, value);
					
					currentHandler = System.Threading.Interlocked.CompareExchange(ref propertyChanged, newHandler, oldHandler);
				} while ((object)currentHandler != (object)oldHandler);
			}
		}

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PropertyChangedEventHandler propertyChanged;

		protected virtual void SendPropertyChanging() {
			if ((propertyChanging != null)) {
				propertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Builds new event arguments for each call, carrying the property name passed by the
		/// setter.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((propertyChanged != null)) {
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Marked as the data-annotations key; like the other scalars, it lives only in the entity,
		/// not in this wrapper.
		/// </summary>
		[System.ComponentModel.DataAnnotations.Key]
		[DataMember]
		public int Output_movement_person_od_id {
			get {
				int output = default(int);
				output = Entity.Output_movement_person_od_id;
				return output;
			}
			set {
				// Equal writes return early: the entity is left alone and neither event fires.
				if ((Entity.Output_movement_person_od_id != value)) {
					SendPropertyChanging();
					Entity.Output_movement_person_od_id = value;
					SendPropertyChanged("Output_movement_person_od_id");
				}
			}
		}

		/// <summary>
		/// Changing this id does not update the Outputset reference, and setting Outputset does not
		/// raise a notification for this property.
		/// </summary>
		[DataMember]
		public int Outputset_id {
			get {
				int output = default(int);
				output = Entity.Outputset_id;
				return output;
			}
			set {
				if ((Entity.Outputset_id != value)) {
					SendPropertyChanging();
					Entity.Outputset_id = value;
					SendPropertyChanged("Outputset_id");
				}
			}
		}

		[DataMember]
		public int Origin {
			get {
				int output = default(int);
				output = Entity.Origin;
				return output;
			}
			set {
				if ((Entity.Origin != value)) {
					SendPropertyChanging();
					Entity.Origin = value;
					SendPropertyChanged("Origin");
				}
			}
		}

		[DataMember]
		public int Destination {
			get {
				int output = default(int);
				output = Entity.Destination;
				return output;
			}
			set {
				if ((Entity.Destination != value)) {
					SendPropertyChanging();
					Entity.Destination = value;
					SendPropertyChanged("Destination");
				}
			}
		}

		/// <summary>
		/// For these float properties, != is true when both values are NaN, so assigning NaN over
		/// NaN writes and notifies again each time.
		/// </summary>
		[DataMember]
		public float Demand_flow_total {
			get {
				float output = default(float);
				output = Entity.Demand_flow_total;
				return output;
			}
			set {
				if ((Entity.Demand_flow_total != value)) {
					SendPropertyChanging();
					Entity.Demand_flow_total = value;
					SendPropertyChanged("Demand_flow_total");
				}
			}
		}

		[DataMember]
		public float Arrival_flow_total {
			get {
				float output = default(float);
				output = Entity.Arrival_flow_total;
				return output;
			}
			set {
				if ((Entity.Arrival_flow_total != value)) {
					SendPropertyChanging();
					Entity.Arrival_flow_total = value;
					SendPropertyChanged("Arrival_flow_total");
				}
			}
		}

		[DataMember]
		public float Delay_control_average {
			get {
				float output = default(float);
				output = Entity.Delay_control_average;
				return output;
			}
			set {
				if ((Entity.Delay_control_average != value)) {
					SendPropertyChanging();
					Entity.Delay_control_average = value;
					SendPropertyChanged("Delay_control_average");
				}
			}
		}

		[DataMember]
		public float Delay_control_average_worstmov {
			get {
				float output = default(float);
				output = Entity.Delay_control_average_worstmov;
				return output;
			}
			set {
				if ((Entity.Delay_control_average_worstmov != value)) {
					SendPropertyChanging();
					Entity.Delay_control_average_worstmov = value;
					SendPropertyChanged("Delay_control_average_worstmov");
				}
			}
		}

		[DataMember]
		public float Delay_control_total {
			get {
				float output = default(float);
				output = Entity.Delay_control_total;
				return output;
			}
			set {
				if ((Entity.Delay_control_total != value)) {
					SendPropertyChanging();
					Entity.Delay_control_total = value;
					SendPropertyChanged("Delay_control_total");
				}
			}
		}

		[DataMember]
		public float Stop_rate {
			get {
				float output = default(float);
				output = Entity.Stop_rate;
				return output;
			}
			set {
				if ((Entity.Stop_rate != value)) {
					SendPropertyChanging();
					Entity.Stop_rate = value;
					SendPropertyChanged("Stop_rate");
				}
			}
		}

		[DataMember]
		public float Stops_total {
			get {
				float output = default(float);
				output = Entity.Stops_total;
				return output;
			}
			set {
				if ((Entity.Stops_total != value)) {
					SendPropertyChanging();
					Entity.Stops_total = value;
					SendPropertyChanged("Stops_total");
				}
			}
		}

		[DataMember]
		public float Proportion_queued {
			get {
				float output = default(float);
				output = Entity.Proportion_queued;
				return output;
			}
			set {
				if ((Entity.Proportion_queued != value)) {
					SendPropertyChanging();
					Entity.Proportion_queued = value;
					SendPropertyChanged("Proportion_queued");
				}
			}
		}

		[DataMember]
		public float Travel_distance_total {
			get {
				float output = default(float);
				output = Entity.Travel_distance_total;
				return output;
			}
			set {
				if ((Entity.Travel_distance_total != value)) {
					SendPropertyChanging();
					Entity.Travel_distance_total = value;
					SendPropertyChanged("Travel_distance_total");
				}
			}
		}

		[DataMember]
		public float Travel_distance_average {
			get {
				float output = default(float);
				output = Entity.Travel_distance_average;
				return output;
			}
			set {
				if ((Entity.Travel_distance_average != value)) {
					SendPropertyChanging();
					Entity.Travel_distance_average = value;
					SendPropertyChanged("Travel_distance_average");
				}
			}
		}

		[DataMember]
		public float Travel_time_total {
			get {
				float output = default(float);
				output = Entity.Travel_time_total;
				return output;
			}
			set {
				if ((Entity.Travel_time_total != value)) {
					SendPropertyChanging();
					Entity.Travel_time_total = value;
					SendPropertyChanged("Travel_time_total");
				}
			}
		}

		[DataMember]
		public float Travel_time_average {
			get {
				float output = default(float);
				output = Entity.Travel_time_average;
				return output;
			}
			set {
				if ((Entity.Travel_time_average != value)) {
					SendPropertyChanging();
					Entity.Travel_time_average = value;
					SendPropertyChanged("Travel_time_average");
				}
			}
		}

		[DataMember]
		public float Travel_speed {
			get {
				float output = default(float);
				output = Entity.Travel_speed;
				return output;
			}
			set {
				if ((Entity.Travel_speed != value)) {
					SendPropertyChanging();
					Entity.Travel_speed = value;
					SendPropertyChanged("Travel_speed");
				}
			}
		}

		[DataMember]
		public float Operating_cost_total {
			get {
				float output = default(float);
				output = Entity.Operating_cost_total;
				return output;
			}
			set {
				if ((Entity.Operating_cost_total != value)) {
					SendPropertyChanging();
					Entity.Operating_cost_total = value;
					SendPropertyChanged("Operating_cost_total");
				}
			}
		}

		[DataMember]
		public float Performance_index {
			get {
				float output = default(float);
				output = Entity.Performance_index;
				return output;
			}
			set {
				if ((Entity.Performance_index != value)) {
					SendPropertyChanging();
					Entity.Performance_index = value;
					SendPropertyChanged("Performance_index");
				}
			}
		}

		/// <summary>
		/// The wrapper-level parent, held apart from Entity.Outputset; the getter returns only this
		/// field and never reads it from the entity.
		/// </summary>
		private Outputset _Outputset;

		public Outputset Outputset {
			get {
				Outputset output = default(Outputset);
				output = _Outputset;
				return output;
			}
			set {
				Outputset previousValue = default(Outputset);
				bool hasPreviousValue = default(bool);
				bool hasNewValue = default(bool);
				
				// Reference comparison, so assigning the parent that is already set does nothing
				// and raises no events.
				if (((object)_Outputset != (object)value)) {
					SendPropertyChanging();
					previousValue = _Outputset;
					hasPreviousValue = (previousValue != null);
					// Detaches from the old parent on both layers. It clears the entity link and
					// removes the entity from the old parent entity's collection, then clears the
					// field and removes this wrapper from the old parent's wrapper set.
					if (hasPreviousValue) {
						Entity.Outputset = null;
						previousValue.Entity.Output_movement_person_ods.Remove(Entity);
						_Outputset = null;
						previousValue.Output_movement_person_ods.Remove(this);
					}
					
					_Outputset = value;
					hasNewValue = (value != null);
					if (hasNewValue) {
						// Drops any wrapper over this same entity from the new parent's set before
						// adding this one, so the set does not end up with two wrappers for one
						// row.
						value.Output_movement_person_ods.RemoveWhere(o => o.Entity == Entity);
						value.Output_movement_person_ods.Add(this);
						// Links the entity only when it is not already linked to the new parent's
						// entity. This avoids adding it a second time to that entity's collection,
						// for example when this wrapper was built around an entity that was
						// already attached.
						if ((Entity.Outputset != value.Entity)) {
							Entity.Outputset = value.Entity;
							value.Entity.Output_movement_person_ods.Add(Entity);
						}
					}
					// Only "Outputset" is reported; no notification names Outputset_id even though
					// the entity link may have changed.
					SendPropertyChanged("Outputset");
				}
			}
		}

		private HashSet<Output_movement_person_od_mc> _Output_movement_person_od_mcs;

		/// <summary>
		/// There is no setter; the getter creates and fills the set the first time it is read.
		/// </summary>
		[DataMember(EmitDefaultValue = false)]
		public HashSet<Output_movement_person_od_mc> Output_movement_person_od_mcs {
			get {
				// The empty set is stored before loading because LoadOutput_movement_person_od_mcs
				// reads _Output_movement_person_od_mcs to find the existing wrappers.
				if ((_Output_movement_person_od_mcs == null)) {
					_Output_movement_person_od_mcs = new HashSet<Output_movement_person_od_mc>();
					LoadOutput_movement_person_od_mcs();
				}
				return _Output_movement_person_od_mcs;
			}
		}

		private void LoadOutput_movement_person_od_mcs() {
			if ((Entity != null)) {
				// Collects the entities that already have wrappers. If the entity has 3 children
				// and the set holds a wrapper for 1 of them, only the other 2 get new wrappers.
				List<AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc> currentEntities = _Output_movement_person_od_mcs.Select(o => o.Entity).ToList();
				// ToList takes a snapshot of the unwrapped children before any wrapper is
				// attached, so the loop does not iterate the entity collection directly.
				foreach (AlroVex.SI.Entities.ProjectDB.Output_movement_person_od_mc item in Entity.Output_movement_person_od_mcs.Where(e => !currentEntities.Contains(e)).ToList()) {
					Output_movement_person_od_mc temp = new Output_movement_person_od_mc(item);
					// The new wrapper is not added to the set here; assigning its parent is the
					// only step, and joining the set depends on that child setter.
					temp.Output_movement_person_od = this;
				}
			}
		}

		/// <summary>
		/// Attaches by assigning the child's parent reference, the same route the lazy load uses.
		/// </summary>
		public void AddOutput_movement_person_od_mc(Output_movement_person_od_mc obj) {
			obj.Output_movement_person_od = this;
		}

		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_person_od entity = null) {
			Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_person_od();
		}

		/// <summary>
		/// DataContractSerializer does not run constructors, so this hook, called before members
		/// are populated, supplies the entity. Without it, the first data-member setter would
		/// dereference a null Entity.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[OnDeserializing]
		public void OnDeserializing(StreamingContext context) {
			Initialize();
		}
	}
}
