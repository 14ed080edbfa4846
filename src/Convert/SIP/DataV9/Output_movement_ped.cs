/*
 * Wraps a ProjectDB Output_movement_ped entity as a data-contract object whose scalar properties
 * read and write straight through to that entity, raising change notifications only when a value
 * actually differs. The Outputset navigation property keeps four links in step: this wrapper and
 * its entity on one side, and the parent wrapper's Output_movement_peds set and the parent
 * entity's collection on the other. The set of Output_movement_ped_gp child wrappers is built
 * lazily from the entity's own children the first time it is read. Every path that creates an
 * instance, including data-contract deserialization, attaches an entity before any property is
 * touched, because each accessor dereferences Entity without a null check.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public partial class Output_movement_ped : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Primitive Properties

        /// <summary>
        /// Holds all scalar values; the wrapper keeps no copies of them. Being internal with a
        /// plain setter, code in the same assembly can swap it directly, which raises no change
        /// events and leaves the already held parent wrapper and loaded child wrappers untouched.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_movement_ped Entity { get; set; }

        /// <summary>
        /// Marked as the key, so tools that honour data annotations treat this id as the record's
        /// identity.
        /// </summary>
        [DataMember]
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Output_movement_ped_id
        {
            get { return Entity.Output_movement_ped_id; }
            // Every scalar setter below has this same shape: compare with the entity's current
            // value, and only on a difference raise PropertyChanging, write to the entity, then
            // raise PropertyChanged with the property's name.
            set
            {
                // Skipping equal values keeps listeners from seeing spurious changes. For example,
                // setting the id to 7 when it is already 7 raises nothing and leaves the entity
                // untouched.
                if (Entity.Output_movement_ped_id != value)
                {
                    // PropertyChanging fires while the entity still holds the old value, so a
                    // listener can still read it; reversing the order would show listeners the new
                    // value in both events.
                    SendPropertyChanging();
                    Entity.Output_movement_ped_id = value;
                    SendPropertyChanged("Output_movement_ped_id");
                }
            }
        }

        [DataMember]
        public int Outputset_id
        {
            get { return Entity.Outputset_id; }
            set
            {
                if (Entity.Outputset_id != value)
                {
                    SendPropertyChanging();
                    Entity.Outputset_id = value;
                    SendPropertyChanged("Outputset_id");
                }
            }
        }

        [DataMember]
        public int Type
        {
            get { return Entity.Type; }
            set
            {
                if (Entity.Type != value)
                {
                    SendPropertyChanging();
                    Entity.Type = value;
                    SendPropertyChanged("Type");
                }
            }
        }

        [DataMember]
        public int Origin
        {
            get { return Entity.Origin; }
            set
            {
                if (Entity.Origin != value)
                {
                    SendPropertyChanging();
                    Entity.Origin = value;
                    SendPropertyChanged("Origin");
                }
            }
        }

        [DataMember]
        public int Stage_no
        {
            get { return Entity.Stage_no; }
            set
            {
                if (Entity.Stage_no != value)
                {
                    SendPropertyChanging();
                    Entity.Stage_no = value;
                    SendPropertyChanged("Stage_no");
                }
            }
        }

        /// <summary>
        /// For float properties the != test treats NaN as unequal even to itself, so assigning NaN
        /// over a stored NaN still raises both events and rewrites the field. Ordinary values such
        /// as 12.5 over 12.5 are skipped as usual.
        /// </summary>
        [DataMember]
        public float Demand_flow_total
        {
            get { return Entity.Demand_flow_total; }
            set
            {
                if (Entity.Demand_flow_total != value)
                {
                    SendPropertyChanging();
                    Entity.Demand_flow_total = value;
                    SendPropertyChanged("Demand_flow_total");
                }
            }
        }

        [DataMember]
        public float Capacity_mov
        {
            get { return Entity.Capacity_mov; }
            set
            {
                if (Entity.Capacity_mov != value)
                {
                    SendPropertyChanging();
                    Entity.Capacity_mov = value;
                    SendPropertyChanged("Capacity_mov");
                }
            }
        }

        [DataMember]
        public float Deg_satn
        {
            get { return Entity.Deg_satn; }
            set
            {
                if (Entity.Deg_satn != value)
                {
                    SendPropertyChanging();
                    Entity.Deg_satn = value;
                    SendPropertyChanged("Deg_satn");
                }
            }
        }

        [DataMember]
        public float Delay_control_average
        {
            get { return Entity.Delay_control_average; }
            set
            {
                if (Entity.Delay_control_average != value)
                {
                    SendPropertyChanging();
                    Entity.Delay_control_average = value;
                    SendPropertyChanged("Delay_control_average");
                }
            }
        }

        [DataMember]
        public float Delay_control_total
        {
            get { return Entity.Delay_control_total; }
            set
            {
                if (Entity.Delay_control_total != value)
                {
                    SendPropertyChanging();
                    Entity.Delay_control_total = value;
                    SendPropertyChanged("Delay_control_total");
                }
            }
        }

        [DataMember]
        public int Level_of_service
        {
            get { return Entity.Level_of_service; }
            set
            {
                if (Entity.Level_of_service != value)
                {
                    SendPropertyChanging();
                    Entity.Level_of_service = value;
                    SendPropertyChanged("Level_of_service");
                }
            }
        }

        [DataMember]
        public float Queue_maxback_mean
        {
            get { return Entity.Queue_maxback_mean; }
            set
            {
                if (Entity.Queue_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_mean = value;
                    SendPropertyChanged("Queue_maxback_mean");
                }
            }
        }

        [DataMember]
        public float Queue_dist_maxback_mean
        {
            get { return Entity.Queue_dist_maxback_mean; }
            set
            {
                if (Entity.Queue_dist_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_mean = value;
                    SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        }

        [DataMember]
        public float Stop_rate
        {
            get { return Entity.Stop_rate; }
            set
            {
                if (Entity.Stop_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Stop_rate = value;
                    SendPropertyChanged("Stop_rate");
                }
            }
        }

        [DataMember]
        public float Stops_total
        {
            get { return Entity.Stops_total; }
            set
            {
                if (Entity.Stops_total != value)
                {
                    SendPropertyChanging();
                    Entity.Stops_total = value;
                    SendPropertyChanged("Stops_total");
                }
            }
        }

        [DataMember]
        public float Proportion_queued
        {
            get { return Entity.Proportion_queued; }
            set
            {
                if (Entity.Proportion_queued != value)
                {
                    SendPropertyChanging();
                    Entity.Proportion_queued = value;
                    SendPropertyChanged("Proportion_queued");
                }
            }
        }

        [DataMember]
        public float Performance_index
        {
            get { return Entity.Performance_index; }
            set
            {
                if (Entity.Performance_index != value)
                {
                    SendPropertyChanging();
                    Entity.Performance_index = value;
                    SendPropertyChanged("Performance_index");
                }
            }
        }

        [DataMember]
        public float Travel_distance_total
        {
            get { return Entity.Travel_distance_total; }
            set
            {
                if (Entity.Travel_distance_total != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_distance_total = value;
                    SendPropertyChanged("Travel_distance_total");
                }
            }
        }

        [DataMember]
        public float Travel_distance_average
        {
            get { return Entity.Travel_distance_average; }
            set
            {
                if (Entity.Travel_distance_average != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_distance_average = value;
                    SendPropertyChanged("Travel_distance_average");
                }
            }
        }

        [DataMember]
        public float Travel_time_total
        {
            get { return Entity.Travel_time_total; }
            set
            {
                if (Entity.Travel_time_total != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_time_total = value;
                    SendPropertyChanged("Travel_time_total");
                }
            }
        }

        [DataMember]
        public float Travel_time_average
        {
            get { return Entity.Travel_time_average; }
            set
            {
                if (Entity.Travel_time_average != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_time_average = value;
                    SendPropertyChanged("Travel_time_average");
                }
            }
        }

        [DataMember]
        public float Travel_speed
        {
            get { return Entity.Travel_speed; }
            set
            {
                if (Entity.Travel_speed != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_speed = value;
                    SendPropertyChanged("Travel_speed");
                }
            }
        }

        [DataMember]
        public float Operating_cost_total
        {
            get { return Entity.Operating_cost_total; }
            set
            {
                if (Entity.Operating_cost_total != value)
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_total = value;
                    SendPropertyChanged("Operating_cost_total");
                }
            }
        }

        [DataMember]
        public int Green_periods
        {
            get { return Entity.Green_periods; }
            set
            {
                if (Entity.Green_periods != value)
                {
                    SendPropertyChanging();
                    Entity.Green_periods = value;
                    SendPropertyChanged("Green_periods");
                }
            }
        }

        [DataMember]
        public float Practical_degree_of_saturation
        {
            get { return Entity.Practical_degree_of_saturation; }
            set
            {
                if (Entity.Practical_degree_of_saturation != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_degree_of_saturation = value;
                    SendPropertyChanged("Practical_degree_of_saturation");
                }
            }
        }

        [DataMember]
        public float Operating_cost_rate
        {
            get { return Entity.Operating_cost_rate; }
            set
            {
                if (Entity.Operating_cost_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Operating_cost_rate = value;
                    SendPropertyChanged("Operating_cost_rate");
                }
            }
        }

        /// <summary>
        /// Boolean flags follow the same pattern, so assigning true twice raises events only on the
        /// first call.
        /// </summary>
        [DataMember]
        public bool Practical_degree_of_saturation_user_spec
        {
            get { return Entity.Practical_degree_of_saturation_user_spec; }
            set
            {
                if (Entity.Practical_degree_of_saturation_user_spec != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_degree_of_saturation_user_spec = value;
                    SendPropertyChanged("Practical_degree_of_saturation_user_spec");
                }
            }
        }

        [DataMember]
        public float Crossing_dist
        {
            get { return Entity.Crossing_dist; }
            set
            {
                if (Entity.Crossing_dist != value)
                {
                    SendPropertyChanging();
                    Entity.Crossing_dist = value;
                    SendPropertyChanged("Crossing_dist");
                }
            }
        }

        [DataMember]
        public bool Crossing_dist_user_spec
        {
            get { return Entity.Crossing_dist_user_spec; }
            set
            {
                if (Entity.Crossing_dist_user_spec != value)
                {
                    SendPropertyChanging();
                    Entity.Crossing_dist_user_spec = value;
                    SendPropertyChanged("Crossing_dist_user_spec");
                }
            }
        }

        #endregion

        #region Navigation Properties

        
        /// <summary>
        /// Parent wrapper, kept here because the entity can only point at the parent entity, not at
        /// its wrapper.
        /// </summary>
        private Outputset _Outputset;
        
        
        /// <summary>
        /// Backing set for child wrappers; it stays null until the Output_movement_ped_gps getter
        /// is first read, and that read is what triggers loading.
        /// </summary>
        private HashSet<Output_movement_ped_gp> _Output_movement_ped_gps;

        
        /// <summary>
        /// Setting the parent moves this record between Outputset wrappers, updating both the
        /// wrapper sets and the entity relations so that navigating from either side gives the same
        /// answer.
        /// </summary>
        public Outputset Outputset
        {
            get { return _Outputset; }
            set
            {
                // Reference comparison, so reassigning the same parent instance does nothing and
                // raises no events.
                if (!ReferenceEquals(_Outputset, value))
                {
                    SendPropertyChanging();
                    // The old parent is detached first, entity side before wrapper side, so
                    // neither of the old collections keeps this record after it moves.
                    var previousValue = _Outputset;
                    if (previousValue != null)
                    {
                        Entity.Outputset = null;
                        previousValue.Entity.Output_movement_peds.Remove(Entity);
                        // Clearing the field before removing this wrapper from the old parent's
                        // set means that, for the rest of that removal, this wrapper already
                        // reports no parent.
                        _Outputset = null;
                        previousValue.Output_movement_peds.Remove(this);
                    }
                    // Assigning null stops after detaching, which leaves the record with no parent
                    // on both the wrapper and the entity side.
                    _Outputset = value;
                    if (value != null)
                    {
                        // A different wrapper over the same entity may already sit in the new
                        // parent's set. Because distinct wrapper objects would both remain, that
                        // one is removed first, keeping one wrapper per entity in the set.
                        value.Output_movement_peds.RemoveWhere(o => o.Entity == Entity);
                        value.Output_movement_peds.Add(this);
                        // When the entity already points at the new parent's entity, the
                        // entity-side link is treated as already made and left alone, which avoids
                        // adding the entity to the parent entity's collection a second time.
                        if (!ReferenceEquals(Entity.Outputset, value.Entity))
                        {
                            Entity.Outputset = value.Entity;
                            value.Entity.Output_movement_peds.Add(Entity);
                        }
                    }
                    // PropertyChanged fires only after all four links have been updated, so
                    // handlers see the finished state.
                    SendPropertyChanged("Outputset");
                }
            }
        }

        
        /// <summary>
        /// EmitDefaultValue=false omits only a null value, but the getter never returns null.
        /// Serializing an instance therefore reads this getter and, on the first read, loads the
        /// children from the entity.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Output_movement_ped_gp> Output_movement_ped_gps
        {
            get
            {
                // The field is assigned before loading, so any read of this property during
                // LoadOutput_movement_ped_gps gets the set being filled instead of starting a
                // second load. After the first read the same set is returned without reloading, so
                // children added to the entity later are not picked up here.
                if (_Output_movement_ped_gps == null)
                {
                    _Output_movement_ped_gps = new HashSet<Output_movement_ped_gp>();
                    LoadOutput_movement_ped_gps();
                }
                return _Output_movement_ped_gps;
            }
        }
        
    	/// <summary>
    	/// Wraps each child entity that has no wrapper in the set yet. The method adds nothing to
    	/// the set itself; each new wrapper is tied to this parent only through its
    	/// Output_movement_ped assignment.
    	/// </summary>
    	private void LoadOutput_movement_ped_gps()
    	{
            // With no entity attached there is nothing to load, and the set stays empty.
            if (Entity != null)
            {
        	    // Existing wrappers are matched by the entity they hold, not by wrapper identity.
        	    // For example, with 3 child entities of which 1 is already wrapped, 2 new wrappers
        	    // are created.
        	    var currentEntities = _Output_movement_ped_gps.Select(o => o.Entity).ToList();
    		    var newEntities = Entity.Output_movement_ped_gps.Where(e => !currentEntities.Contains(e)).ToList();

        	    foreach (var e in newEntities)
        	    {
        		    var item = new Output_movement_ped_gp(e);
                    // Assigning the back-reference is the only step that connects the new wrapper
                    // to this parent.
                    item.Output_movement_ped = this;
        	    }
        	}
        }

        #endregion

        #region AddTo Methods

        /// <summary>
        /// Adding a child is only a parent assignment on the child, so this method and
        /// LoadOutput_movement_ped_gps attach children the same way.
        /// </summary>
        public void AddOutput_movement_ped_gp(Output_movement_ped_gp obj)
        {
            obj.Output_movement_ped = this;
        }

        #endregion


        #region Construction
        
        /// <summary>
        /// Creates a wrapper over a fresh, empty entity.
        /// </summary>
        public Output_movement_ped()
        {
            Initialize();
        }
        
        /// <summary>
        /// Wraps an existing entity; passing null gives a fresh entity instead, through Initialize.
        /// </summary>
        public Output_movement_ped(AlroVex.SI.Entities.ProjectDB.Output_movement_ped entity)
        {
            Initialize(entity);
        }

		private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_movement_ped entity = null)
		{
            // The null fallback guarantees that Entity is set after construction, which every
            // property accessor relies on.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_movement_ped();
        }
        
        /// <summary>
        /// Hidden from editor completion because the serializer, not ordinary callers, invokes this
        /// method.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // Data-contract deserialization does not run constructors, so without this step Entity
            // would be null and the first deserialized member setter would throw. Deserialized
            // values are then written into this fresh entity.
            Initialize();
        }
        
        #endregion

        #region INotifyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// One shared read-only instance with an empty property name is used for every
        /// PropertyChanging event. Listeners learn that some property is about to change but not
        /// which one, and no allocation is made per change.
        /// </summary>
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Raised without a name by every setter, including Outputset; because it is protected
        /// virtual, a derived class can override it.
        /// </summary>
        protected virtual void SendPropertyChanging() 
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, this allocates new event args carrying the property name each
        /// time it fires.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) 
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
        #region INotifyPropertyChanged Members
        
        /// <summary>
        /// Completes INotifyPropertyChanged; it is raised through SendPropertyChanged after each
        /// real value change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
