/*
 * Wraps a persisted lane-approach-movement entity in a serializable model that raises change
 * events. The scalar properties read and write straight through to the wrapped entity. Each setter
 * returns early when the value is unchanged; otherwise it raises PropertyChanging, stores the
 * value, then raises PropertyChanged. The Lane_approach setter keeps the parent link consistent in
 * both the model graph and the entity graph. The movement-class children are built lazily from the
 * entity's children and matched to the site's movement-class models when the leg and site can be
 * reached. The derived properties find this movement's row in the site's vehicle OD table by leg
 * orientation and destination.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ProjectDB;
using ProjectDB = AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    [DataContract(IsReference = true)]
    public class Lane_approach_movement : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty name, so PropertyChanging handlers never learn
        /// which property is about to change; only PropertyChanged carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        
        #region Fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProjectDB.Lane_approach_movement _entity;

        /// <summary>
        /// The model-side parent, held apart from Entity.Lane_approach; the Lane_approach setter
        /// updates both so they stay in agreement.
        /// </summary>
        private Lane_approach _Lane_approach;
        /// <summary>
        /// Stays null until Lane_approach_movement_mcs is first read, which creates the set and
        /// then fills it from the entity.
        /// </summary>
        private HashSet<Lane_approach_movement_mc> _Lane_approach_movement_mcs;
    
        #endregion
    
        #region Construction

        public Lane_approach_movement()
        {

            // With no argument, Initialize gives this model a brand-new entity.
            Initialize();
        }

        public Lane_approach_movement(ProjectDB.Lane_approach_movement entity)
        {

            // Initialize falls back to a new entity if a null entity is passed here.
            Initialize(entity);
        }
    
        #endregion
        
        #region Entity

        internal ProjectDB.Lane_approach_movement Entity
        {
            get
            {

                #region Sanity Checks

                #endregion

                return this._entity;
            }
            set
            {

                #region Sanity Checks

                #endregion

                this._entity = value;
            }
        }

        #endregion

        #region Events

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Lane_approach_movement_id
        {
            get
            {

                #region Sanity Checks

                #endregion

                return Entity.Lane_approach_movement_id;
            }
            set
            {

                #region Sanity Checks

                // The early return means repeated assignments of the same value raise no events.
                if (Entity.Lane_approach_movement_id == value)
                {
                    return;
                }

                #endregion

                SendPropertyChanging();
                Entity.Lane_approach_movement_id = value;
                SendPropertyChanged("Lane_approach_movement_id");
                }
        }

        [DataMember]
        public int Lane_approach_id
        {
            get
            {

                #region Sanity Checks

                #endregion

                return Entity.Lane_approach_id;
            }
            set
            {

                #region Sanity Checks

                if (Entity.Lane_approach_id == value)
                {
                    return;
                }

                #endregion

                SendPropertyChanging();
                Entity.Lane_approach_id = value;
                SendPropertyChanged("Lane_approach_id");
                }
        }

        [DataMember]
        public int Destination
        {
            get
            {

                #region Sanity Checks

                #endregion

                return Entity.Destination;
            }
            set
            {

                #region Sanity Checks

                if (Entity.Destination == value)
                {
                    return;
                }

                #endregion

                SendPropertyChanging();
                Entity.Destination = value;
                SendPropertyChanged("Destination");
                }
        }

        [DataMember]
        public float Free_queue
        {
            get
            {

                #region Sanity Checks

                #endregion

                return Entity.Free_queue;
            }
            set
            {

                #region Sanity Checks

                // Exact float comparison, so any difference, however small, counts as a change and
                // raises both events.
                if (Entity.Free_queue == value)
                {
                    return;
                }

                #endregion

                SendPropertyChanging();
                Entity.Free_queue = value;
                SendPropertyChanged("Free_queue");
                }
        }

        public Lane_approach Lane_approach
        {
            get
            {

                #region Sanity Checks

                #endregion

                return this._Lane_approach;
            }
            set
            {

                #region Sanity Checks

                if (this._Lane_approach == value)
                {
                    return;
                }

                #endregion

                // The link to the old parent is removed on both graphs: first the entity's parent
                // reference and its entry in the old parent's entity collection, then this model's
                // parent field and its entry in the old parent's model set.
                SendPropertyChanging();
                Lane_approach previousValue = this._Lane_approach;
                if (previousValue != null)
                {
                    this.Entity.Lane_approach = null;
                    previousValue.Entity.Lane_approach_movements.Remove(Entity);
                    this._Lane_approach = null;
                    previousValue.Lane_approach_movements.Remove(this);
                }

                this._Lane_approach = value;
                bool hasValue = (value != null);
                if (hasValue)
                {
                    // Drops any other model in the new parent's set that wraps this same entity,
                    // so the set holds at most one model per entity once this one is added.
                    value.Lane_approach_movements.RemoveWhere(o => o.Entity == Entity);
                    value.Lane_approach_movements.Add(this);

                    // The entity is only added to the parent entity's collection when its link
                    // differs, so an entity already attached to value.Entity is not added a second
                    // time.
                    bool valueChanged = (Entity.Lane_approach != value.Entity);
                    if (valueChanged)
                    {
                        Entity.Lane_approach = value.Entity;
                        value.Entity.Lane_approach_movements.Add(Entity);
                    }
                }

                SendPropertyChanged("Lane_approach");
            }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Lane_approach_movement_mc> Lane_approach_movement_mcs
        {
            get
            {

                #region Sanity Checks

                // The set is assigned before loading runs, so any read of this property during
                // loading returns the same set instead of starting another load.
                if (_Lane_approach_movement_mcs == null)
                {
                    _Lane_approach_movement_mcs = new HashSet<Lane_approach_movement_mc>();
                    LoadLane_approach_movement_mcs();
                }

                #endregion

                return this._Lane_approach_movement_mcs;
            }
        }

        private void LoadLane_approach_movement_mcs()
        {
            #region Sanity Checks

            // When the entity has no child rows, nothing is loaded and the new set stays empty.
            bool HasLoadedCurLane_approach_movement_mcs = ((Entity != null) && Entity.Lane_approach_movement_mcs.Any());
            if (HasLoadedCurLane_approach_movement_mcs)
            {
                // Child entities that a model in the set already wraps are skipped; on the first
                // load the set is empty, so every child qualifies.
                List<ProjectDB.Lane_approach_movement_mc> currentEntities = _Lane_approach_movement_mcs.Select(o => o.Entity).ToList();
                List<ProjectDB.Lane_approach_movement_mc> children = Entity.Lane_approach_movement_mcs.Where(e => !currentEntities.Contains(e)).ToList();
                // Walks Lane_approach, Lane, Leg and then Site; a null at any step leaves classes
                // null.
                Leg  leg = this.Lane_approach?.Lane?.Leg;
                List<Movement_class> classes = null;
                if (leg != null)
                {
                    Site site = leg.Site;
                    if (site != null)
                    {
                        classes = site.Movement_classes.ToList();
                    }
                }
                // Without the site's classes, each child is only linked back to this movement, and
                // its Movement_class is left as the constructor set it.
                if (classes is null)
                {
                    foreach (ProjectDB.Lane_approach_movement_mc childEntity in children)
                    {
                        Lane_approach_movement_mc childModel = new Lane_approach_movement_mc(childEntity);
                        childModel.Lane_approach_movement = this;
                    }
                }
                else
                {
                    foreach (ProjectDB.Lane_approach_movement_mc childEntity in children)
                    {
                        Lane_approach_movement_mc childModel = new Lane_approach_movement_mc(childEntity);
                        childModel.Lane_approach_movement = this;
                        if (childEntity.Movement_class != null)
                        {
                            // Matching is by wrapped entity; FirstOrDefault yields null when the
                            // site has no model for that class entity.
                            childModel.Movement_class = classes.FirstOrDefault(o => o.Entity == childEntity.Movement_class);
                        }
                    }
                }

            }

            #endregion
        }

        public void AddLane_approach_movement_mc(Lane_approach_movement_mc obj)
        {
            #region Sanity Checks

            #endregion

            // This method does nothing but assign the child's Lane_approach_movement property;
            // that setter does any work of attaching the child.
            obj.Lane_approach_movement = this;
        }

        private void Initialize(ProjectDB.Lane_approach_movement entity = null)
        {
            #region Sanity Checks

            #endregion

            // A null argument, as from the parameterless constructor or deserialization, yields a
            // fresh empty entity.
            this.Entity = (entity ?? new ProjectDB.Lane_approach_movement());
        }

        /// <summary>
        /// This method acts as the constructor during deserialization.  This method
        /// is necessary because
        /// 1) The autogenerated EDM .NET code uses a custom constructor that com-
        /// plicates use of this class in contracts
        /// and
        /// 2) On deserialization, the constructor is never called, so the entity prop-
        /// erty is not initialized.
        /// </summary>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            #region Sanity Checks

            #endregion

            // Because the [DataMember] properties are written through their setters, which
            // dereference Entity, the entity has to exist before deserialized values arrive; those
            // values then land in the fresh entity, and each one raises change events.
            this.Initialize();
        }

        #region Has Entities

        public bool HasMovMC
        {
            get
            {

                #region Sanity Checks

                #endregion

                // Reading the collection here triggers the lazy load. The result is true if any
                // child exists and its movement class is marked as included.
                return Lane_approach_movement_mcs

                   .Any(m =>
                   {
                       if (!m.Exists)
                           return false;

                       return m.Movement_class.Is_included;
                   });
            }
        }

        #endregion

        public Movement_vehicle_od MovementVehOD
        {
            get
            {
                #region Sanity Checks

                #endregion
                // Stays null unless the leg and its site are reachable and a matching OD row is
                // found.
                Movement_vehicle_od o = null;

                if (Lane_approach?.Lane?.Leg != null)
                {
                    Leg leg = Lane_approach?.Lane?.Leg;

                    if (leg.Site != null)
                    {
                        // Takes the first row whose Origin equals this leg's Orientation and whose
                        // Destination equals this movement's Destination; for example, with
                        // orientation 2 and destination 5, it takes the first row with Origin 2
                        // and Destination 5.
                        o = leg.Site.Movement_vehicle_ods.FirstOrDefault(m =>
                        {
                            if (m.Origin == leg.Orientation)
                            {
                                return m.Destination == Destination;
                            }

                            return false;
                        });

                    }

                }

                return o;
            }

        }
        public bool IsPossible
        {
            get
            {
                Movement_vehicle_od od = this.MovementVehOD;

                // A missing OD row, or one whose Exists is false, counts as not possible.
                if (od is not null && od.Exists)
                {
                    return od.IsDestinationLegPossible;
                }

                return false;
            }
        }

        /// <summary>
        /// Turns the site-level Destination into a turn relative to this leg's orientation;
        /// Lane_approach, its Lane and Leg must all be non-null here.
        /// </summary>
        public int LocalDestination => Movement_vehicle_od.CovertODToLocalTurn(
                                                                Lane_approach.Lane.Leg.Orientation, Destination);

        public int LocalDestinationForSorting
        {
            get
            {
                int localDestination = LocalDestination;

                // On a drive-on-left site, a local destination of 0 is reported as 8 for sorting
                // only. Every other value, and every value on other sites, is passed through
                // unchanged.
                if (localDestination == 0 && Lane_approach.Lane.Leg.Site.Driveonleft)
                {
                    return 8;
                }

                return localDestination;
            }
        }


    }
}
