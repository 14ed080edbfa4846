/*
 * Wraps a ResourcesDB Model_Route entity so it can be serialized as a data contract and raise
 * change notifications. Each data-member property reads and writes the wrapped Entity. A setter
 * acts only when the value differs: it raises PropertyChanging, writes the entity, then raises
 * PropertyChanged with the property's name. The Model property keeps two links in step, the
 * wrapper-level Model.Model_Routes collection and the entity-level Model reference with its
 * Model_Routes collection. Entity is assigned by both constructors and by OnDeserializing, so
 * every property can assume it is non-null.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
   /// <summary>
   /// IsReference=true makes the data contract serializer preserve object identity. An instance
   /// reached twice in one graph is written once and referenced after that, which lets the graph
   /// contain cycles.
   /// </summary>
   [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]     public class Model_Route : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged   {
        
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event. It avoids an allocation per set, but listeners cannot tell which property is
        /// about to change.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(string.Empty);
        
        /// <summary>
        /// The Model property has no DataMember attribute, so this link is not serialized. It is
        /// null after deserialization and after construction from an entity, even when that entity
        /// already refers to a model.
        /// </summary>
        private Model _Model;
        /// <summary>
        /// Starts with a fresh, empty entity, so all properties return the entity type's defaults
        /// until they are set.
        /// </summary>
        public Model_Route()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity rather than copying it, so writes through this object change that
        /// entity. A null argument falls through Initialize's ?? and gets a new entity instead.
        /// </summary>
        public Model_Route(AlroVex.SI.Entities.ResourcesDB.Model_Route entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// All data-member properties store their values here rather than in fields of this class.
        /// Serialization therefore reads and writes the entity's values through the property
        /// accessors.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_Route Entity { get; set; }

        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before the entity is written, so handlers still see the old value. It always
        /// passes the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Called after the entity is written, so handlers reading the property see the new value.
        /// A new args object carries the name given by each setter.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// KeyAttribute marks this as the identifying key for data-annotation consumers. As in
        /// every setter below, assigning the current value (say 7 when it is already 7) raises no
        /// events and leaves the entity untouched.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]       [System.ComponentModel.DataAnnotations.KeyAttribute()]       public int Model_Route_id
        {
            get
            {
                return Entity.Model_Route_id;
            }
            set
            {
                if ((Entity.Model_Route_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_Route_id = value;
                    SendPropertyChanged("Model_Route_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_id
        {
            get
            {
                return Entity.Model_id;
            }
            set
            {
                if ((Entity.Model_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Category
        {
            get
            {
                return Entity.Category;
            }
            set
            {
                // For strings, != compares contents, so assigning an equal string raises nothing.
                // Changing between null and "" does count as a change and raises both events.
                if ((Entity.Category != value))
                {
                    SendPropertyChanging();
                    Entity.Category = value;
                    SendPropertyChanged("Category");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LOSMethod
        {
            get
            {
                return Entity.LOSMethod;
            }
            set
            {
                if ((Entity.LOSMethod != value))
                {
                    SendPropertyChanging();
                    Entity.LOSMethod = value;
                    SendPropertyChanged("LOSMethod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int LOSTarget
        {
            get
            {
                return Entity.LOSTarget;
            }
            set
            {
                if ((Entity.LOSTarget != value))
                {
                    SendPropertyChanging();
                    Entity.LOSTarget = value;
                    SendPropertyChanged("LOSTarget");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RouteSummaryOption
        {
            get
            {
                return Entity.RouteSummaryOption;
            }
            set
            {
                if ((Entity.RouteSummaryOption != value))
                {
                    SendPropertyChanging();
                    Entity.RouteSummaryOption = value;
                    SendPropertyChanged("RouteSummaryOption");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RouteSummaryMCClass
        {
            get
            {
                return Entity.RouteSummaryMCClass;
            }
            set
            {
                if ((Entity.RouteSummaryMCClass != value))
                {
                    SendPropertyChanging();
                    Entity.RouteSummaryMCClass = value;
                    SendPropertyChanged("RouteSummaryMCClass");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RouteDisplayOption
        {
            get
            {
                return Entity.RouteDisplayOption;
            }
            set
            {
                if ((Entity.RouteDisplayOption != value))
                {
                    SendPropertyChanging();
                    Entity.RouteDisplayOption = value;
                    SendPropertyChanged("RouteDisplayOption");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int RouteDisplayMCClass
        {
            get
            {
                return Entity.RouteDisplayMCClass;
            }
            set
            {
                if ((Entity.RouteDisplayMCClass != value))
                {
                    SendPropertyChanging();
                    Entity.RouteDisplayMCClass = value;
                    SendPropertyChanged("RouteDisplayMCClass");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SignalOffsetMethod
        {
            get
            {
                return Entity.SignalOffsetMethod;
            }
            set
            {
                if ((Entity.SignalOffsetMethod != value))
                {
                    SendPropertyChanging();
                    Entity.SignalOffsetMethod = value;
                    SendPropertyChanged("SignalOffsetMethod");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SignalOffsetCalMCClass
        {
            get
            {
                return Entity.SignalOffsetCalMCClass;
            }
            set
            {
                if ((Entity.SignalOffsetCalMCClass != value))
                {
                    SendPropertyChanging();
                    Entity.SignalOffsetCalMCClass = value;
                    SendPropertyChanged("SignalOffsetCalMCClass");
                }
            }
        }
        
        /// <summary>
        /// Bool properties follow the same pattern: assigning false when the value is already false
        /// raises no events.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsIncludedInMultiRoutesSummary
        {
            get
            {
                return Entity.IsIncludedInMultiRoutesSummary;
            }
            set
            {
                if ((Entity.IsIncludedInMultiRoutesSummary != value))
                {
                    SendPropertyChanging();
                    Entity.IsIncludedInMultiRoutesSummary = value;
                    SendPropertyChanged("IsIncludedInMultiRoutesSummary");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsIncludedInSignalOffsetCal
        {
            get
            {
                return Entity.IsIncludedInSignalOffsetCal;
            }
            set
            {
                if ((Entity.IsIncludedInSignalOffsetCal != value))
                {
                    SendPropertyChanging();
                    Entity.IsIncludedInSignalOffsetCal = value;
                    SendPropertyChanged("IsIncludedInSignalOffsetCal");
                }
            }
        }
        
        /// <summary>
        /// Both percentile values are stored as given. Nothing here checks their range or ties one
        /// to the other.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Percentile_travel_time_option
        {
            get
            {
                return Entity.Percentile_travel_time_option;
            }
            set
            {
                if ((Entity.Percentile_travel_time_option != value))
                {
                    SendPropertyChanging();
                    Entity.Percentile_travel_time_option = value;
                    SendPropertyChanged("Percentile_travel_time_option");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Percentile_travel_time
        {
            get
            {
                return Entity.Percentile_travel_time;
            }
            set
            {
                if ((Entity.Percentile_travel_time != value))
                {
                    SendPropertyChanging();
                    Entity.Percentile_travel_time = value;
                    SendPropertyChanged("Percentile_travel_time");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_time_distance_reverse_included
        {
            get
            {
                return Entity.Is_time_distance_reverse_included;
            }
            set
            {
                if ((Entity.Is_time_distance_reverse_included != value))
                {
                    SendPropertyChanging();
                    Entity.Is_time_distance_reverse_included = value;
                    SendPropertyChanged("Is_time_distance_reverse_included");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Time_distance_direction
        {
            get
            {
                return Entity.Time_distance_direction;
            }
            set
            {
                if ((Entity.Time_distance_direction != value))
                {
                    SendPropertyChanging();
                    Entity.Time_distance_direction = value;
                    SendPropertyChanged("Time_distance_direction");
                }
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ShowSecondaryPlatoons
        {
            get
            {
                return Entity.ShowSecondaryPlatoons;
            }
            set
            {
                if ((Entity.ShowSecondaryPlatoons != value))
                {
                    SendPropertyChanging();
                    Entity.ShowSecondaryPlatoons = value;
                    SendPropertyChanged("ShowSecondaryPlatoons");
                }
            }
        }

        /// <summary>
        /// Moves this route between models while keeping wrapper and entity links consistent.
        /// Setting null only detaches from the previous model, and both events are still raised
        /// once.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    // Keeps the old model so it can be detached after _Model changes.
                    Model previousValue = this._Model;

                    if ((previousValue != null))
                    {
                        // The entity side is unlinked first: its Model reference is cleared and it
                        // is removed from the old model entity's collection.
                        Entity.Model = null;
                        previousValue.Entity.Model_Routes.Remove(this.Entity);
                        // _Model is cleared before this wrapper is removed from the old model's
                        // collection, so the old link is already gone while that collection is
                        // being changed.
                        this._Model = null;
                        previousValue.Model_Routes.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper is added to the new model's collection before the entity
                        // link is set.
                        value.Model_Routes.Add(this);
                        // This guard matters when there was no previous model. If the entity was
                        // wrapped while already pointing at value.Entity, the link and the
                        // collection entry are not added again. After a detach, Entity.Model is
                        // null, so the entity is always linked. Example: moving from A to B clears
                        // the link to A's entity, then sets Entity.Model to B's entity and adds
                        // the entity to B's entity collection.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_Routes.Add(this.Entity);
                        }
                    }
                    SendPropertyChanged("Model");
                }
            }
        }
        
        /// <summary>
        /// This one method serves both constructors and deserialization. With no argument, or a
        /// null one, it creates a new entity, so Entity is never left null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_Route entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_Route();
        }
        
        /// <summary>
        /// The data contract serializer does not run constructors, so without this callback Entity
        /// would be null and the first property setter called during deserialization would throw.
        /// OnDeserializing runs before members are assigned and supplies a fresh entity for them to
        /// fill. The Model link is not restored here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]   [System.Runtime.Serialization.OnDeserializingAttribute()]       public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }
    }
}
