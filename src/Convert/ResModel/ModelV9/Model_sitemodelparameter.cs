/*
 * Wraps a database entity row of site model parameters and exposes each of its columns as a
 * serializable property that reads and writes straight through to that entity. Every column setter
 * compares the new value with the stored one and, only when they differ, raises PropertyChanging,
 * writes the entity and then raises PropertyChanged with the property's name. Both constructors
 * and deserialization go through Initialize, so an entity object exists before any column property
 * is touched. The Model property keeps two links in step: the wrapper link (_Model and the parent
 * wrapper's collection) and the entity link (Entity.Model and the parent entity's collection). The
 * two change events store their handlers with lock-free compare-and-swap loops, so concurrent
 * subscriptions are not lost.
 */
using AlroVex.SI.Entities;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Runtime.Serialization;


namespace AlroVex.SI.Convert.ResModel.ModelV9 {

	/// <summary>
	/// IsReference makes the data contract serializer write each instance once and refer back to it
	/// afterwards, so one object reached from several places keeps its identity, and parent and
	/// child links pointing at each other do not recurse endlessly.
	/// </summary>
	[DataContract(IsReference = true)]
	public class Model_sitemodelparameter : INotifyPropertyChanging, INotifyPropertyChanged {

        /// <summary>
        /// Every PropertyChanging notification passes this one shared instance with an empty
        /// property name, so subscribers learn that a value is about to change but not which one,
        /// and no event args object is allocated per set.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter _entity;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
		/// <summary>
		/// Wrapper-level parent link, kept separate from Entity.Model; only the Model setter keeps
		/// the two consistent.
		/// </summary>
		private Model _Model;

		/// <summary>
		/// Starts from a new entity whose columns hold their type defaults (0, 0f, false) until
		/// they are set.
		/// </summary>
		public Model_sitemodelparameter() {
            Initialize();
        }

		/// <summary>
		/// Writes through the properties land in the passed entity object itself; passing null
		/// falls back to a new entity through Initialize.
		/// </summary>
		public Model_sitemodelparameter(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter entity) {
            Initialize(entity);
		}
		/// <summary>
		/// Replacing the entity raises no notification, and every column property dereferences it,
		/// so it must be non-null whenever those properties are read or written.
		/// </summary>
		internal AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter Entity {
			get {
					return this._entity;
			}
			set {

					this._entity = value;
			}
		}
		/// <summary>
		/// Adding a handler takes a snapshot of the field, builds a combined delegate from it, and
		/// installs that delegate only if the field still holds the snapshot. If another thread
		/// changed the field in between, CompareExchange returns the newer value, which differs
		/// from the snapshot, and the loop retries from it. Example: two threads both see A; one
		/// installs A+x; the other's swap returns A+x instead of A, so it retries and installs
		/// A+x+y.
		/// </summary>
		public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
			add {
				System.ComponentModel.PropertyChangingEventHandler handler1 = this._propertyChanging;
				System.ComponentModel.PropertyChangingEventHandler handler2;
				do {
					handler2 = handler1;
					System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, handler3, handler2);
				} while ((object)handler1 != (object)handler2);
			}
			// Same retry loop for removal; removing a handler that was never added leaves the list
			// unchanged, so the swap succeeds on the first pass and the loop ends.
			remove {
				System.ComponentModel.PropertyChangingEventHandler handler1 = this._propertyChanging;
				System.ComponentModel.PropertyChangingEventHandler handler2;
				do {
					handler2 = handler1;
					System.ComponentModel.PropertyChangingEventHandler handler3 = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, handler3, handler2);
				} while ((object)handler1 != (object)handler2);
			}
		}
		/// <summary>
		/// Same lock-free add and remove pattern as PropertyChanging, applied to the
		/// PropertyChanged handler field.
		/// </summary>
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
			add {
				System.ComponentModel.PropertyChangedEventHandler handler1 = this._propertyChanged;
				System.ComponentModel.PropertyChangedEventHandler handler2;
				do {
					handler2 = handler1;
					System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
				} while ((object)handler1 != (object)handler2);
			}
			remove {
				System.ComponentModel.PropertyChangedEventHandler handler1 = this._propertyChanged;
				System.ComponentModel.PropertyChangedEventHandler handler2;
				do {
					handler2 = handler1;
					System.ComponentModel.PropertyChangedEventHandler handler3 = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(handler2, value);
					handler1 = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, handler3, handler2);
				} while ((object)handler1 != (object)handler2);
			}
		}
		/// <summary>
		/// Raised before the entity is written, so a handler that reads the property at this point
		/// still sees the old value. Virtual, so derived classes can change how or whether
		/// notifications go out.
		/// </summary>
		protected virtual void SendPropertyChanging() {
			if ((this._propertyChanging != null)) {
				this._propertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Raised after the write with the property's own name, so handlers that re-read the
		/// property get the new value.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName) {
			if ((this._propertyChanged != null)) {
				this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
			}
		}
		/// <summary>
		/// Key marks this column as the row's identity for data annotation consumers. Like every
		/// column setter, assigning the value already stored raises no events: setting 5 when the
		/// id is already 5 does nothing.
		/// </summary>
		[DataMemberAttribute()]
		[Key()]
		public int Model_sitemodelparameter_id {
			get {
				return Entity.Model_sitemodelparameter_id;
			}
			set {
				if ((Entity.Model_sitemodelparameter_id != value)) {
					SendPropertyChanging();
					Entity.Model_sitemodelparameter_id = value;
					SendPropertyChanged("Model_sitemodelparameter_id");
				}
			}
		}
		[DataMemberAttribute()]
		public int Model_id {
			get {
				return Entity.Model_id;
			}
			set {
				if ((Entity.Model_id != value)) {
					SendPropertyChanging();
					Entity.Model_id = value;
					SendPropertyChanged("Model_id");
				}
			}
		}
		/// <summary>
		/// Float columns are compared with !=, so assigning NaN over a stored NaN still counts as a
		/// change and raises both events, because NaN never equals itself.
		/// </summary>
		[DataMemberAttribute()]
		public float BUSPAR_a {
			get {
				return Entity.BUSPAR_a;
			}
			set {
				if ((Entity.BUSPAR_a != value)) {
					SendPropertyChanging();
					Entity.BUSPAR_a = value;
					SendPropertyChanged("BUSPAR_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float BUSPAR_b {
			get {
				return Entity.BUSPAR_b;
			}
			set {
				if ((Entity.BUSPAR_b != value)) {
					SendPropertyChanging();
					Entity.BUSPAR_b = value;
					SendPropertyChanged("BUSPAR_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float Down_SL_Full_Util {
			get {
				return Entity.Down_SL_Full_Util;
			}
			set {
				if ((Entity.Down_SL_Full_Util != value)) {
					SendPropertyChanging();
					Entity.Down_SL_Full_Util = value;
					SendPropertyChanged("Down_SL_Full_Util");
				}
			}
		}
		[DataMemberAttribute()]
		public float Down_SL_Min_Len {
			get {
				return Entity.Down_SL_Min_Len;
			}
			set {
				if ((Entity.Down_SL_Min_Len != value)) {
					SendPropertyChanging();
					Entity.Down_SL_Min_Len = value;
					SendPropertyChanged("Down_SL_Min_Len");
				}
			}
		}
		[DataMemberAttribute()]
		public float Down_SL_Mod_Par {
			get {
				return Entity.Down_SL_Mod_Par;
			}
			set {
				if ((Entity.Down_SL_Mod_Par != value)) {
					SendPropertyChanging();
					Entity.Down_SL_Mod_Par = value;
					SendPropertyChanged("Down_SL_Mod_Par");
				}
			}
		}
		[DataMemberAttribute()]
		public float Down_SL_Rho_Min {
			get {
				return Entity.Down_SL_Rho_Min;
			}
			set {
				if ((Entity.Down_SL_Rho_Min != value)) {
					SendPropertyChanging();
					Entity.Down_SL_Rho_Min = value;
					SendPropertyChanged("Down_SL_Rho_Min");
				}
			}
		}
		[DataMemberAttribute()]
		public float Gradient_adjustment_through_a {
			get {
				return Entity.Gradient_adjustment_through_a;
			}
			set {
				if ((Entity.Gradient_adjustment_through_a != value)) {
					SendPropertyChanging();
					Entity.Gradient_adjustment_through_a = value;
					SendPropertyChanged("Gradient_adjustment_through_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float Gradient_adjustment_through_b {
			get {
				return Entity.Gradient_adjustment_through_b;
			}
			set {
				if ((Entity.Gradient_adjustment_through_b != value)) {
					SendPropertyChanging();
					Entity.Gradient_adjustment_through_b = value;
					SendPropertyChanged("Gradient_adjustment_through_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float Gradient_adjustment_turn_a {
			get {
				return Entity.Gradient_adjustment_turn_a;
			}
			set {
				if ((Entity.Gradient_adjustment_turn_a != value)) {
					SendPropertyChanging();
					Entity.Gradient_adjustment_turn_a = value;
					SendPropertyChanged("Gradient_adjustment_turn_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float Gradient_adjustment_turn_b {
			get {
				return Entity.Gradient_adjustment_turn_b;
			}
			set {
				if ((Entity.Gradient_adjustment_turn_b != value)) {
					SendPropertyChanging();
					Entity.Gradient_adjustment_turn_b = value;
					SendPropertyChanged("Gradient_adjustment_turn_b");
				}
			}
		}
		/// <summary>
		/// Boolean flags follow the same pattern: only a real true/false flip raises the two
		/// events.
		/// </summary>
		[DataMemberAttribute()]
		public bool Is_hcm_delay_formula_applied {
			get {
				return Entity.Is_hcm_delay_formula_applied;
			}
			set {
				if ((Entity.Is_hcm_delay_formula_applied != value)) {
					SendPropertyChanging();
					Entity.Is_hcm_delay_formula_applied = value;
					SendPropertyChanged("Is_hcm_delay_formula_applied");
				}
			}
		}
		[DataMemberAttribute()]
		public bool Is_hcm_queue_formula_applied {
			get {
				return Entity.Is_hcm_queue_formula_applied;
			}
			set {
				if ((Entity.Is_hcm_queue_formula_applied != value)) {
					SendPropertyChanging();
					Entity.Is_hcm_queue_formula_applied = value;
					SendPropertyChanged("Is_hcm_queue_formula_applied");
				}
			}
		}
		[DataMemberAttribute()]
		public float PEDPAR_a {
			get {
				return Entity.PEDPAR_a;
			}
			set {
				if ((Entity.PEDPAR_a != value)) {
					SendPropertyChanging();
					Entity.PEDPAR_a = value;
					SendPropertyChanged("PEDPAR_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float PEDPAR_b {
			get {
				return Entity.PEDPAR_b;
			}
			set {
				if ((Entity.PEDPAR_b != value)) {
					SendPropertyChanging();
					Entity.PEDPAR_b = value;
					SendPropertyChanged("PEDPAR_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float PRKPAR_a {
			get {
				return Entity.PRKPAR_a;
			}
			set {
				if ((Entity.PRKPAR_a != value)) {
					SendPropertyChanging();
					Entity.PRKPAR_a = value;
					SendPropertyChanged("PRKPAR_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float PRKPAR_b {
			get {
				return Entity.PRKPAR_b;
			}
			set {
				if ((Entity.PRKPAR_b != value)) {
					SendPropertyChanging();
					Entity.PRKPAR_b = value;
					SendPropertyChanged("PRKPAR_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float STOPP {
			get {
				return Entity.STOPP;
			}
			set {
				if ((Entity.STOPP != value)) {
					SendPropertyChanging();
					Entity.STOPP = value;
					SendPropertyChanged("STOPP");
				}
			}
		}
		[DataMemberAttribute()]
		public float STOPP_min_delay {
			get {
				return Entity.STOPP_min_delay;
			}
			set {
				if ((Entity.STOPP_min_delay != value)) {
					SendPropertyChanging();
					Entity.STOPP_min_delay = value;
					SendPropertyChanged("STOPP_min_delay");
				}
			}
		}
		[DataMemberAttribute()]
		public float STOPP_min_queue {
			get {
				return Entity.STOPP_min_queue;
			}
			set {
				if ((Entity.STOPP_min_queue != value)) {
					SendPropertyChanging();
					Entity.STOPP_min_queue = value;
					SendPropertyChanged("STOPP_min_queue");
				}
			}
		}
		[DataMemberAttribute()]
		public float STOPP_min_stops {
			get {
				return Entity.STOPP_min_stops;
			}
			set {
				if ((Entity.STOPP_min_stops != value)) {
					SendPropertyChanging();
					Entity.STOPP_min_stops = value;
					SendPropertyChanged("STOPP_min_stops");
				}
			}
		}
		[DataMemberAttribute()]
		public float STOPP_min_fuelemi {
			get {
				return Entity.STOPP_min_fuelemi;
			}
			set {
				if ((Entity.STOPP_min_fuelemi != value)) {
					SendPropertyChanging();
					Entity.STOPP_min_fuelemi = value;
					SendPropertyChanged("STOPP_min_fuelemi");
				}
			}
		}
		/// <summary>
		/// Unlike most neighbouring columns this one is an int, so only whole-number changes are
		/// detected.
		/// </summary>
		[DataMemberAttribute()]
		public int STRTAP {
			get {
				return Entity.STRTAP;
			}
			set {
				if ((Entity.STRTAP != value)) {
					SendPropertyChanging();
					Entity.STRTAP = value;
					SendPropertyChanged("STRTAP");
				}
			}
		}
		[DataMemberAttribute()]
		public float TRDFP_a {
			get {
				return Entity.TRDFP_a;
			}
			set {
				if ((Entity.TRDFP_a != value)) {
					SendPropertyChanging();
					Entity.TRDFP_a = value;
					SendPropertyChanged("TRDFP_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float TRDFP_b {
			get {
				return Entity.TRDFP_b;
			}
			set {
				if ((Entity.TRDFP_b != value)) {
					SendPropertyChanging();
					Entity.TRDFP_b = value;
					SendPropertyChanged("TRDFP_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float TRDFP_c {
			get {
				return Entity.TRDFP_c;
			}
			set {
				if ((Entity.TRDFP_c != value)) {
					SendPropertyChanging();
					Entity.TRDFP_c = value;
					SendPropertyChanged("TRDFP_c");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_delay_veh {
			get {
				return Entity.Weight_delay_veh;
			}
			set {
				if ((Entity.Weight_delay_veh != value)) {
					SendPropertyChanging();
					Entity.Weight_delay_veh = value;
					SendPropertyChanged("Weight_delay_veh");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_delay_peds {
			get {
				return Entity.Weight_delay_peds;
			}
			set {
				if ((Entity.Weight_delay_peds != value)) {
					SendPropertyChanging();
					Entity.Weight_delay_peds = value;
					SendPropertyChanged("Weight_delay_peds");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_stop_veh {
			get {
				return Entity.Weight_stop_veh;
			}
			set {
				if ((Entity.Weight_stop_veh != value)) {
					SendPropertyChanging();
					Entity.Weight_stop_veh = value;
					SendPropertyChanged("Weight_stop_veh");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_stop_peds {
			get {
				return Entity.Weight_stop_peds;
			}
			set {
				if ((Entity.Weight_stop_peds != value)) {
					SendPropertyChanging();
					Entity.Weight_stop_peds = value;
					SendPropertyChanged("Weight_stop_peds");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_queue_veh {
			get {
				return Entity.Weight_queue_veh;
			}
			set {
				if ((Entity.Weight_queue_veh != value)) {
					SendPropertyChanging();
					Entity.Weight_queue_veh = value;
					SendPropertyChanged("Weight_queue_veh");
				}
			}
		}
		[DataMemberAttribute()]
		public float Weight_queue_peds {
			get {
				return Entity.Weight_queue_peds;
			}
			set {
				if ((Entity.Weight_queue_peds != value)) {
					SendPropertyChanging();
					Entity.Weight_queue_peds = value;
					SendPropertyChanged("Weight_queue_peds");
				}
			}
		}
		/// <summary>
		/// The lettered coefficient columns a to f are independent values; setting one raises
		/// events for that property only.
		/// </summary>
		[DataMemberAttribute()]
		public float Lane_width_adj_a {
			get {
				return Entity.Lane_width_adj_a;
			}
			set {
				if ((Entity.Lane_width_adj_a != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_a = value;
					SendPropertyChanged("Lane_width_adj_a");
				}
			}
		}
		[DataMemberAttribute()]
		public float Lane_width_adj_b {
			get {
				return Entity.Lane_width_adj_b;
			}
			set {
				if ((Entity.Lane_width_adj_b != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_b = value;
					SendPropertyChanged("Lane_width_adj_b");
				}
			}
		}
		[DataMemberAttribute()]
		public float Lane_width_adj_c {
			get {
				return Entity.Lane_width_adj_c;
			}
			set {
				if ((Entity.Lane_width_adj_c != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_c = value;
					SendPropertyChanged("Lane_width_adj_c");
				}
			}
		}
		[DataMemberAttribute()]
		public float Lane_width_adj_d {
			get {
				return Entity.Lane_width_adj_d;
			}
			set {
				if ((Entity.Lane_width_adj_d != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_d = value;
					SendPropertyChanged("Lane_width_adj_d");
				}
			}
		}
		[DataMemberAttribute()]
		public float Lane_width_adj_e {
			get {
				return Entity.Lane_width_adj_e;
			}
			set {
				if ((Entity.Lane_width_adj_e != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_e = value;
					SendPropertyChanged("Lane_width_adj_e");
				}
			}
		}
		[DataMemberAttribute()]
		public float Lane_width_adj_f {
			get {
				return Entity.Lane_width_adj_f;
			}
			set {
				if ((Entity.Lane_width_adj_f != value)) {
					SendPropertyChanging();
					Entity.Lane_width_adj_f = value;
					SendPropertyChanged("Lane_width_adj_f");
				}
			}
		}
		[DataMemberAttribute()]
		public float Satn_speed_factor {
			get {
				return Entity.Satn_speed_factor;
			}
			set {
				if ((Entity.Satn_speed_factor != value)) {
					SendPropertyChanging();
					Entity.Satn_speed_factor = value;
					SendPropertyChanged("Satn_speed_factor");
				}
			}
		}
		[DataMemberAttribute()]
		public float Min_prob_blockage {
			get {
				return Entity.Min_prob_blockage;
			}
			set {
				if ((Entity.Min_prob_blockage != value)) {
					SendPropertyChanging();
					Entity.Min_prob_blockage = value;
					SendPropertyChanged("Min_prob_blockage");
				}
			}
		}
		[DataMemberAttribute()]
		public bool Is_RQSA_applied {
			get {
				return Entity.Is_RQSA_applied;
			}
			set {
				if ((Entity.Is_RQSA_applied != value)) {
					SendPropertyChanging();
					Entity.Is_RQSA_applied = value;
					SendPropertyChanged("Is_RQSA_applied");
				}
			}
		}
		[DataMemberAttribute()]
		public float RQSA_reduction {
			get {
				return Entity.RQSA_reduction;
			}
			set {
				if ((Entity.RQSA_reduction != value)) {
					SendPropertyChanging();
					Entity.RQSA_reduction = value;
					SendPropertyChanged("RQSA_reduction");
				}
			}
		}
		[DataMemberAttribute()]
		public float RQSA_lane_len_lowerbound {
			get {
				return Entity.RQSA_lane_len_lowerbound;
			}
			set {
				if ((Entity.RQSA_lane_len_lowerbound != value)) {
					SendPropertyChanging();
					Entity.RQSA_lane_len_lowerbound = value;
					SendPropertyChanged("RQSA_lane_len_lowerbound");
				}
			}
		}
		[DataMemberAttribute()]
		public bool Is_geometric_delay_excluded {
			get {
				return Entity.Is_geometric_delay_excluded;
			}
			set {
				if ((Entity.Is_geometric_delay_excluded != value)) {
					SendPropertyChanging();
					Entity.Is_geometric_delay_excluded = value;
					SendPropertyChanged("Is_geometric_delay_excluded");
				}
			}
		}
		/// <summary>
		/// Not marked as a data member, so this parent link is not carried by serialization; after
		/// deserialization _Model is null until it is assigned again.
		/// </summary>
		public Model Model {
			get {
				return this._Model;
			}
			set {
				// Assigning the parent that is already set does nothing, so repeated assignments
				// raise no events and do not add duplicates to the collections.
				if ((this._Model != value)) {
					SendPropertyChanging();
					Model previousValue = this._Model;
					// Detaching from the old parent clears the entity link first, removes the
					// entity from the old parent entity's collection, and clears _Model before
					// removing this wrapper from the old wrapper collection. With _Model already
					// null, a removal that calls back into this setter with null finds no change
					// and returns at once.
					if ((previousValue != null)) {
                        Entity.Model = null;
                        previousValue.Entity.Model_sitemodelparameters.Remove(Entity);
						this._Model = null;
						previousValue.Model_sitemodelparameters.Remove(this);
					}
					// The new parent is stored before the wrapper is added to its collection, so
					// anything reacting to the add already sees this object pointing at value.
					this._Model = value;
					if ((value != null)) {
						value.Model_sitemodelparameters.Add(this);
                        // The guard stops the entity from being added twice to the parent entity's
                        // collection when it is already linked, for example when this wrapper was
                        // built around an entity that already belonged to value.Entity.
                        if (Entity.Model != value.Entity)
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_sitemodelparameters.Add(Entity);
                        }
                    }
                    // A single PropertyChanged is raised after both the detach and the attach, so
                    // moving from one parent to another produces one Changing/Changed pair, not
                    // two.
                    SendPropertyChanged("Model");
				}
			}
		}


        /// <summary>
        /// The data contract serializer does not run constructors, so without this callback Entity
        /// would be null and the first data member set during deserialization would fail. It runs
        /// before any member is set, so the incoming values are written into the new entity. It is
        /// hidden from editor completion because only the serializer should call it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }

    	/// <summary>
    	/// The optional null parameter lets both constructors and the deserialization callback
    	/// share one path: an existing entity is kept, and null is replaced by a new entity.
    	/// </summary>
    	private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter entity = null) {
			Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter();
    	}

	}
}
