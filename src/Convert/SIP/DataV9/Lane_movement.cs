/*
 * Wraps a ProjectDB lane movement entity in a data-contract object that raises change
 * notifications, with every scalar property reading and writing straight through to the wrapped
 * entity. The lane navigation setters keep the wrapper links and the entity links in step,
 * detaching from the old lane before attaching to the new one. The movement-class collection is
 * built lazily from the entity's children, and each child is matched to a Movement_class wrapper
 * found through SourceLane, its Leg and its Site. Deserialization recreates the entity before
 * members are written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9 {

    [DataContract(IsReference = true)]
    public class Lane_movement : INotifyPropertyChanging, INotifyPropertyChanged {

        /// <summary>
        /// One shared instance with an empty property name is reused for every changing
        /// notification, so listeners cannot tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Initialize gives this a fresh entity when none is passed, so the scalar properties can
        /// dereference it after construction or deserialization.
        /// </summary>
        private AlroVex.SI.Entities.ProjectDB.Lane_movement entity;
        private Lane _DestinationLane;
        private Lane _SourceLane;
        private System.Collections.Generic.HashSet<Lane_movement_mc> _Lane_movement_mcs;

        public Lane_movement() {
            Initialize(null);
        }

        public Lane_movement(AlroVex.SI.Entities.ProjectDB.Lane_movement entity) {
            Initialize(entity);
        }

        internal AlroVex.SI.Entities.ProjectDB.Lane_movement Entity {

            get {
                return this.entity;
            }

            set {
                this.entity = value;
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging() {
            if (this.PropertyChanging != null) {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Lane_movement_id {

            get {
                return Entity.Lane_movement_id;
            }

            set {
                // Setters raise events only on a real change, so assigning 5 to an id that already
                // holds 5 raises nothing.
                if ((Entity.Lane_movement_id != value)) {
                    this.SendPropertyChanging();
                    Entity.Lane_movement_id = value;
                    this.SendPropertyChanged("Lane_movement_id");
                }
            }
        }

        [DataMember]
        public int Source_lane_id {

            get {
                return Entity.Source_lane_id;
            }

            set {
                if ((Entity.Source_lane_id != value)) {
                    this.SendPropertyChanging();
                    Entity.Source_lane_id = value;
                    this.SendPropertyChanged("Source_lane_id");
                }
            }
        }

        [DataMember]
        public Nullable<int> Destination_lane_id {

            get {
                return Entity.Destination_lane_id;
            }

            set {
                // Nullable comparison treats null and 3 as different and null and null as equal,
                // so clearing an already empty destination raises nothing.
                if ((Entity.Destination_lane_id != value)) {
                    this.SendPropertyChanging();
                    Entity.Destination_lane_id = value;
                    this.SendPropertyChanged("Destination_lane_id");
                }
            }
        }

        [DataMember]
        public float Lane_blockage_calib_factor {

            get {
                return Entity.Lane_blockage_calib_factor;
            }

            set {
                // Exact float comparison is used, and because NaN != NaN is true, assigning NaN
                // raises both events every time.
                if ((Entity.Lane_blockage_calib_factor != value)) {
                    this.SendPropertyChanging();
                    Entity.Lane_blockage_calib_factor = value;
                    this.SendPropertyChanged("Lane_blockage_calib_factor");
                }
            }
        }

        public Lane DestinationLane {

            get {
                return this._DestinationLane;
            }

            set {
                if ((this._DestinationLane != value)) {
                    this.SendPropertyChanging();
                    Lane previousValue = this._DestinationLane;
                    // The old lane is unhooked first; unlike SourceLane, only the lane's
                    // entity-side collection is updated here, not a wrapper-side one.
                    if ((previousValue != null)) {
                        this._DestinationLane = null;
                        Entity.DestinationLane = null;
                        previousValue.Entity.Lane_movements_as_DestinationLane.Remove(Entity);
                    }
                    if ((value != null)) {
                        this._DestinationLane = value;
                        // This guard skips re-adding when the entity already points at this lane's
                        // entity, for example when the wrapper was built around an existing
                        // entity.
                        if ((Entity.DestinationLane != value.Entity)) {
                            Entity.DestinationLane = value.Entity;
                            value.Entity.Lane_movements_as_DestinationLane.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("DestinationLane");
                }
            }
        }

        public Lane SourceLane {

            get {
                return this._SourceLane;
            }

            set {
                if ((this._SourceLane != value)) {
                    this.SendPropertyChanging();
                    Lane previousValue = this._SourceLane;
                    if ((previousValue != null)) {
                        this._SourceLane = null;
                        Entity.SourceLane = null;
                        previousValue.Entity.Lane_movements_as_SourceLane.Remove(Entity);
                        previousValue.Lane_movements_as_SourceLane.Remove(this);
                    }
                    if ((value != null)) {
                        this._SourceLane = value;
                        // Any other wrapper of the same entity is dropped before this one is
                        // added, so the lane's set ends up holding one wrapper per entity.
                        value.Lane_movements_as_SourceLane.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_movements_as_SourceLane.Add(this);
                        if ((Entity.SourceLane != value.Entity)) {
                            Entity.SourceLane = value.Entity;
                            value.Entity.Lane_movements_as_SourceLane.Add(Entity);
                        }
                    }
                    this.SendPropertyChanged("SourceLane");
                }
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public System.Collections.Generic.HashSet<Lane_movement_mc> Lane_movement_mcs {

            get {
                // The field is assigned before loading because LoadLane_movement_mcs reads the
                // field to find children that are already wrapped.
                if ((_Lane_movement_mcs == null)) {
                    _Lane_movement_mcs = new System.Collections.Generic.HashSet<Lane_movement_mc>();
                    LoadLane_movement_mcs();
                }
                return this._Lane_movement_mcs;
            }
        }

        private void LoadLane_movement_mcs() {
            if ((Entity != null)) {
                // Loading is skipped when the entity has no children, which leaves the set empty.
                bool retrieveEntities = Entity.Lane_movement_mcs.Any();
                if (retrieveEntities) {
                    List<Movement_class> parentEntities = null;
                    // Site movement classes are found only when SourceLane, its Leg and its Site
                    // are all non-null; otherwise the Movement_class links below stay unset.
                    if ((SourceLane != null)) {
                        Leg entityRoot = SourceLane.Leg;
                        if ((entityRoot != null) && (entityRoot.Site != null)) {
                            parentEntities = entityRoot.Site.Movement_classes.ToList();
                        }
                    }
                    // On a first load the set is empty, so every child entity gets a wrapper;
                    // children whose entity is already wrapped are skipped.
                    var currentEntities = this._Lane_movement_mcs.Select(o => o.Entity).ToList();
                    var childEntities = Entity.Lane_movement_mcs.Where(e => !currentEntities.Contains(e)).ToList();
                    foreach (var childEntity in childEntities) {
                        var newValue = new Lane_movement_mc(childEntity);
                        // The loop does not add newValue to the set itself; it only assigns the
                        // back-reference to this movement.
                        newValue.Lane_movement = this;
                        if ((parentEntities != null) && (childEntity.Movement_class != null)) {
                            // FirstOrDefault yields null when no site movement class wraps the
                            // child's entity.
                            newValue.Movement_class = parentEntities.FirstOrDefault(o => o.Entity == childEntity.Movement_class);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adding works only through the back-reference, in the same way as the loading loop.
        /// </summary>
        public void AddLane_movement_mc(Lane_movement_mc obj) {
            obj.Lane_movement = this;
        }

        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_movement entity = null) {
            Entity = entity == null ? new AlroVex.SI.Entities.ProjectDB.Lane_movement() : entity;
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context) {
            Initialize();
        }
    }
}
