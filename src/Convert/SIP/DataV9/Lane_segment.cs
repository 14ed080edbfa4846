/*
 * Wraps a project-database lane segment entity in a bindable object whose scalar properties read
 * and write straight through to that entity. A write raises PropertyChanging before it and
 * PropertyChanged after it, and only when the new value differs from the stored one. The Lane
 * property keeps two graphs in step: the wrapper graph and the entity graph. It unlinks from the
 * old lane in both before linking into the new one. Child movement-class rows are wrapped lazily
 * on the first read of Lane_segment_mcs. Deserialization runs Initialize first, so Entity exists
 * before any data member is assigned.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the data contract serializer write each object once and refer back to it,
    /// which the lane, segment and child wrappers need because they point at each other.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Lane_segment : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every SendPropertyChanging call so no arguments object is allocated per write;
        /// the empty name tells listeners that something is changing, not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Every scalar property reads and writes this entity, so it must be non-null before any
        /// property is touched; both constructors and OnDeserializing assign it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Lane_segment Lane_segmentField;

        #region Event Definitions

        /// <summary>
        /// Backing delegate for PropertyChanging, replaced as a whole by the add and remove
        /// accessors below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingEvent;

        /// <summary>
        /// Backing delegate for PropertyChanged, updated the same way as the changing delegate.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedEvent;
        #endregion

        #region Navigation properties

        /// <summary>
        /// Wrapper for the owning lane, kept separately from Entity.Lane; the Lane setter updates
        /// both together.
        /// </summary>
        private Lane _Lane;

        /// <summary>
        /// Stays null until Lane_segment_mcs is first read; the getter treats null as not loaded
        /// yet.
        /// </summary>
        private HashSet<Lane_segment_mc> _Lane_segment_mcs;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with a fresh, empty entity, so properties can be written before the object is
        /// linked to anything.
        /// </summary>
        public Lane_segment()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity without copying it; passing null falls back to a fresh entity
        /// through Initialize.
        /// </summary>
        public Lane_segment(AlroVex.SI.Entities.ProjectDB.Lane_segment entity)
        {
            Initialize(entity);
        }
        #endregion

        /// <summary>
        /// Replacing the entity here raises no events and leaves _Lane and the loaded child set as
        /// they were.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Lane_segment Entity
        {
            get
            {
                return this.Lane_segmentField;
            }
            set
            {
                this.Lane_segmentField = value;
            }
        }

        /// <summary>
        /// Subscriptions are added and removed without a lock: each pass reads the current
        /// delegate, builds a new combined one, and publishes it only if the field still holds what
        /// was read; otherwise another thread got in first and the loop retries.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler previousHandler;
                PropertyChangingEventHandler newHandler;
                do
                {
                    previousHandler = this.PropertyChangingEvent;
                    // Delegate.Combine returns a new delegate rather than changing the old one,
                    // which is what lets CompareExchange swap the whole value atomically.
                    newHandler = (PropertyChangingEventHandler)Delegate.Combine(previousHandler, value);
                } while (Interlocked.CompareExchange(ref PropertyChangingEvent, newHandler, previousHandler) != previousHandler);
            }
            remove
            {
                PropertyChangingEventHandler previousHandler;
                PropertyChangingEventHandler newHandler;
                do
                {
                    previousHandler = this.PropertyChangingEvent;
                    // Removing a handler that was never added leaves the delegate unchanged, so
                    // the exchange succeeds and nothing happens.
                    newHandler = (PropertyChangingEventHandler)Delegate.Remove(previousHandler, value);
                } while (Interlocked.CompareExchange(ref PropertyChangingEvent, newHandler, previousHandler) != previousHandler);
            }
        }

        /// <summary>
        /// Same compare-and-swap retry pattern as PropertyChanging, applied to the changed event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler previousHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    previousHandler = this.PropertyChangedEvent;
                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
                } while (Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, previousHandler) != previousHandler);
            }
            remove
            {
                PropertyChangedEventHandler previousHandler;
                PropertyChangedEventHandler newHandler;
                do
                {
                    previousHandler = this.PropertyChangedEvent;
                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
                } while (Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, previousHandler) != previousHandler);
            }
        }
        /// <summary>
        /// Does nothing when no handler is subscribed; otherwise passes the shared empty-name
        /// arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChangingEvent != null))
            {
                this.PropertyChangingEvent(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notification, this builds fresh arguments each call so listeners
        /// learn which property changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChangedEvent != null))
            {
                this.PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// The Key attribute marks this as the identity column; like every scalar below, a write
        /// that equals the stored value raises no events, so setting 5 over 5 is silent.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Lane_segment_id
        {
            get
            {
                return Entity.Lane_segment_id;
            }
            set
            {
                if ((Entity.Lane_segment_id != value))
                {
                    this.SendPropertyChanging();
                    Entity.Lane_segment_id = value;
                    this.SendPropertyChanged("Lane_segment_id");
                }
            }
        }

        /// <summary>
        /// Stored as given; the setter does not touch the Lane navigation property, so the two can
        /// disagree until Lane is assigned.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Lane_id
        {
            get
            {
                return Entity.Lane_id;
            }
            set
            {
                if ((Entity.Lane_id != value))
                {
                    this.SendPropertyChanging();
                    Entity.Lane_id = value;
                    this.SendPropertyChanged("Lane_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Segment_no
        {
            get
            {
                return Entity.Segment_no;
            }
            set
            {
                if ((Entity.Segment_no != value))
                {
                    this.SendPropertyChanging();
                    Entity.Segment_no = value;
                    this.SendPropertyChanged("Segment_no");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Type
        {
            get
            {
                return Entity.Type;
            }
            set
            {
                if ((Entity.Type != value))
                {
                    this.SendPropertyChanging();
                    Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Control_type
        {
            get
            {
                return Entity.Control_type;
            }
            set
            {
                if ((Entity.Control_type != value))
                {
                    this.SendPropertyChanging();
                    Entity.Control_type = value;
                    this.SendPropertyChanged("Control_type");
                }
            }
        }

        /// <summary>
        /// Floats are compared exactly, so 1.0f over 1.0f is silent, while NaN over NaN counts as a
        /// change and raises both events every time.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Length
        {
            get
            {
                return Entity.Length;
            }
            set
            {
                if ((Entity.Length != value))
                {
                    this.SendPropertyChanging();
                    Entity.Length = value;
                    this.SendPropertyChanged("Length");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Fill_style
        {
            get
            {
                return Entity.Fill_style;
            }
            set
            {
                if ((Entity.Fill_style != value))
                {
                    this.SendPropertyChanging();
                    Entity.Fill_style = value;
                    this.SendPropertyChanged("Fill_style");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Colour
        {
            get
            {
                return Entity.Colour;
            }
            set
            {
                if ((Entity.Colour != value))
                {
                    this.SendPropertyChanging();
                    Entity.Colour = value;
                    this.SendPropertyChanged("Colour");
                }
            }
        }

        /// <summary>
        /// String inequality compares by value, so assigning an equal but separate string is
        /// silent, while null and an empty string count as different.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Display_id
        {
            get
            {
                return Entity.Display_id;
            }
            set
            {
                if ((Entity.Display_id != value))
                {
                    this.SendPropertyChanging();
                    Entity.Display_id = value;
                    this.SendPropertyChanged("Display_id");
                }
            }
        }

        /// <summary>
        /// The four numbered merge lanes and the four proportions below are separate fields;
        /// nothing here checks their range or ties a number to its proportion.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Overflow_merge_lane_num_1
        {
            get
            {
                return Entity.Overflow_merge_lane_num_1;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_num_1 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_num_1 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_num_1");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Overflow_merge_lane_num_2
        {
            get
            {
                return Entity.Overflow_merge_lane_num_2;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_num_2 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_num_2 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_num_2");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Overflow_merge_lane_num_3
        {
            get
            {
                return Entity.Overflow_merge_lane_num_3;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_num_3 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_num_3 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_num_3");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Overflow_merge_lane_num_4
        {
            get
            {
                return Entity.Overflow_merge_lane_num_4;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_num_4 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_num_4 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_num_4");
                }
            }
        }
        /// <summary>
        /// Uses the same exact float comparison as Length; the proportion is passed to the entity
        /// unscaled.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Overflow_merge_lane_proportion_1
        {
            get
            {
                return Entity.Overflow_merge_lane_proportion_1;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_proportion_1 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_proportion_1 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_proportion_1");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Overflow_merge_lane_proportion_2
        {
            get
            {
                return Entity.Overflow_merge_lane_proportion_2;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_proportion_2 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_proportion_2 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_proportion_2");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Overflow_merge_lane_proportion_3
        {
            get
            {
                return Entity.Overflow_merge_lane_proportion_3;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_proportion_3 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_proportion_3 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_proportion_3");
                }
            }
        }
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Overflow_merge_lane_proportion_4
        {
            get
            {
                return Entity.Overflow_merge_lane_proportion_4;
            }
            set
            {
                if ((Entity.Overflow_merge_lane_proportion_4 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Overflow_merge_lane_proportion_4 = value;
                    this.SendPropertyChanged("Overflow_merge_lane_proportion_4");
                }
            }
        }
        /// <summary>
        /// Written straight through like the other scalars, with no range check on the direction
        /// code.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Diverge_direction
        {
            get
            {
                return Entity.Diverge_direction;
            }
            set
            {
                if ((Entity.Diverge_direction != value))
                {
                    this.SendPropertyChanging();
                    Entity.Diverge_direction = value;
                    this.SendPropertyChanged("Diverge_direction");
                }
            }
        }
        /// <summary>
        /// Like the other floats, an unchanged value raises nothing and NaN always counts as
        /// changed.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Diverge_flow_factor
        {
            get
            {
                return Entity.Diverge_flow_factor;
            }
            set
            {
                if ((Entity.Diverge_flow_factor != value))
                {
                    this.SendPropertyChanging();
                    Entity.Diverge_flow_factor = value;
                    this.SendPropertyChanged("Diverge_flow_factor");
                }
            }
        }

        /// <summary>
        /// The only property that edits relationships rather than one field; it keeps the wrapper
        /// and entity collections on both the old and new lanes consistent.
        /// </summary>
        public Lane Lane
        {
            get
            {
                return _Lane;
            }

            set
            {
                // Assigning the lane that is already set does nothing, so no events fire and no
                // collections change.
                if ((_Lane != value))
                {
                    this.SendPropertyChanging();
                    Lane previousValue = this._Lane;

                    // Unlinks from the old lane in both graphs first: the entity's lane link and
                    // its place in the old lane entity's collection, then this wrapper's link and
                    // its place in the old lane wrapper's set.
                    if (previousValue != null)
                    {
                        Entity.Lane = null;

                        previousValue.Entity.Lane_segments.Remove(Entity);

                        // _Lane is cleared before the wrapper-side removal, so during that removal
                        // this object already reports no lane.
                        _Lane = null;

                        previousValue.Lane_segments.Remove(this);
                    }

                    this._Lane = value;
                    // Assigning null stops here after the unlink, leaving both _Lane and
                    // Entity.Lane null.
                    bool hasValue = value != null;

                    if (hasValue)
                    {
                        // This class does not override equality, so the set compares by reference
                        // and two wrappers around one entity would both fit; removing any wrapper
                        // for this entity first leaves exactly one.
                        value.Lane_segments.RemoveWhere(o => o.Entity == Entity);
                        value.Lane_segments.Add(this);

                        // The entity link is made only when it differs, so an entity already
                        // attached to this lane entity is not added to its collection a second
                        // time.
                        if (Entity.Lane != value.Entity)
                        {
                            Entity.Lane = value.Entity;

                            value.Entity.Lane_segments.Add(Entity);
                        }
                    }

                    this.SendPropertyChanged("Lane");
                }
            }
        }



        /// <summary>
        /// Reading this property triggers the lazy load, including when the serializer reads it.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false)]
        public HashSet<Lane_segment_mc> Lane_segment_mcs
        {
            get
            {
                if ((this._Lane_segment_mcs == null))
                {
                    this._Lane_segment_mcs = new HashSet<Lane_segment_mc>();
                    // The set is created empty before loading, so the loader finds no
                    // already-wrapped entities on this first pass.
                    this.LoadLane_segment_mcs();
                }
                return this._Lane_segment_mcs;
            }
        }


        #region Load navigation properties

        /// <summary>
        /// Wraps each child row of the entity that has no wrapper yet and links it back to this
        /// segment. The movement-class link can only be made if the Lane, its Leg and the Site are
        /// already set. Example: three child rows and an empty set give three new wrappers. If Lane
        /// was not set before the first read, all three keep no movement class.
        /// </summary>
        private void LoadLane_segment_mcs()
        {
            if (Entity is not null)
            {
                // With no child rows the set simply stays empty, and it is not reloaded later
                // because it is no longer null.
                if (Entity.Lane_segment_mcs.Any())
                {
                    List<Movement_class> movementClasses = null;
                    // The site's movement-class wrappers are gathered once and reused for every
                    // child rather than searched through the graph per row.
                    Leg leg = this.Lane is not null ? this.Lane.Leg : null;
                    if (leg is not null && leg.Site is not null)
                    {
                        movementClasses = leg.Site.Movement_classes.ToList();
                    }

                    var currentEntities = this._Lane_segment_mcs.Select(o => o.Entity).ToList();
                    // Filters out child entities already wrapped, comparing entity references.
                    var newEntities = Entity.Lane_segment_mcs.Where(e => !currentEntities.Contains(e)).ToList();
                    foreach (var childEntity in newEntities)
                    {
                        // The child is not added to the set here; it is linked only through its
                        // Lane_segment back-reference, as AddLane_segment_mc also does.
                        Lane_segment_mc child = new Lane_segment_mc(childEntity)
                        {
                            Lane_segment = this
                        };

                        // Skipped when the row has no movement class or the site list could not be
                        // reached, leaving the child's Movement_class unset.
                        if (childEntity.Movement_class is not null && movementClasses is not null)
                        {
                            // Matches on the wrapped entity reference; when no site wrapper holds
                            // that entity the result is null.
                            child.Movement_class = movementClasses.FirstOrDefault(o => o.Entity == childEntity.Movement_class);
                        }
                    }
                }
            }
        }

        #endregion


        /// <summary>
        /// Attaches a child the same way the loader does, by setting its back-reference rather than
        /// editing the set directly.
        /// </summary>
        public void AddLane_segment_mc(Lane_segment_mc obj)
        {
            obj.Lane_segment = this;
        }


        /// <summary>
        /// Shared by both constructors and deserialization; a null argument yields a fresh entity,
        /// so Entity is never left null by this method.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Lane_segment entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Lane_segment();
        }

        /// <summary>
        /// The data contract serializer does not run constructors, so without this call Entity
        /// would be null and the first data member assigned would throw a NullReferenceException.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

    }
}
