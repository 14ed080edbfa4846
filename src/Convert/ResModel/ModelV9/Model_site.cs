/*
 * Wraps a ResourcesDB.Model_site entity in a data-contract object. Its public properties read from
 * and write to that entity, raising PropertyChanging before and PropertyChanged after each real
 * change. Both constructors and the OnDeserializing hook go through Initialize, so a wrapped
 * entity exists before any property is touched, even when the serializer builds the object without
 * a constructor. Scalar properties are serialized as data members, while the Model navigation
 * property is not. The Model setter keeps both layers of the parent link in step: this object's
 * field with the parent's Model_sites, and the entity's Model with the parent entity's
 * Model_sites. Handler lists are updated with compare-and-swap loops, so subscribers can be added
 * or removed from several threads.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Diagnostics;
    using ResourcesDB = AlroVex.SI.Entities.ResourcesDB;
    using System.ComponentModel.DataAnnotations;
    
    
    /// <summary>
    /// IsReference=true makes the data contract serializer write each instance once and refer back
    /// to it by id, so the same object reached twice in a graph deserializes as one shared
    /// instance.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_site : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// Event arguments with an empty property name used during the SendPropertyChanging operation.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        /// <summary>
        /// The entity to which this wcf compatible object will send it's methods.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ResourcesDB.Model_site entity;

        /// <summary>
        /// Delegate used to handle the PropertyChanging event.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler propertyChangingHandler;

        /// <summary>
        /// Delegate used to handle the PropertyChanged event.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler propertyChangedHandler;

        /// <summary>
        /// Parent reference held on the wrapper side only; it has no DataMember attribute, so it is
        /// not serialized, and the Model setter keeps it in step with Entity.Model.
        /// </summary>
        private Model _Model;
        
        /// <summary>
        /// Intialises a new instance of the Model_site class.
        /// </summary>
        public Model_site()
        {
            // Initialize gets no entity here, so a new empty ResourcesDB.Model_site is created and
            // wrapped.
            this.Initialize();
        }

        /// <summary>
        /// Initialises a new instance of the Model_site class with the supplied entity.
        /// </summary>
        public Model_site(ResourcesDB.Model_site entity)
        {
            // A null argument behaves like the parameterless constructor, because Initialize then
            // creates a new entity.
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Indicates the Entity this object contains.
        /// </summary>
        internal ResourcesDB.Model_site Entity
        {
            get
            {
                return entity;
            }
            // Swapping the entity changes what every scalar property returns at once, but raises
            // no change events.
            set
            {
                entity = value;
            }
        }

        /// <summary>
        /// Occurs when a change is about to be made to a property.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler value2;
                PropertyChangingEventHandler value3 = this.propertyChangingHandler;
                // Lock-free subscribe: snapshot the current list, build a combined delegate, and
                // publish it only if the field still holds the snapshot. CompareExchange returns
                // what it found; if another thread swapped in a new list meanwhile, the loop
                // retries against that list. Example: two threads adding handlers A and B at once;
                // one exchange fails, picks up the list that already holds the other handler,
                // recombines, and both A and B end up subscribed.
                do
                {
                    value2 = value3;
                    PropertyChangingEventHandler value4 = (PropertyChangingEventHandler)System.Delegate.Combine(value2, value);
                    value3 = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, value4, value2);
                }
                while ((object)value3 != value2);
            }
            remove
            {
                PropertyChangingEventHandler value2;
                PropertyChangingEventHandler value3 = this.propertyChangingHandler;
                // Same retry loop with Delegate.Remove; removing a handler not in the list leaves
                // it unchanged, and removing the last handler leaves the field null, which the
                // Send methods check for.
                do
                {
                    value2 = value3;
                    PropertyChangingEventHandler value4 = (PropertyChangingEventHandler)System.Delegate.Remove(value2, value);
                    value3 = System.Threading.Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this.propertyChangingHandler, value4, value2);
                }
                while ((object)value3 != value2);
            }
        }
        
        /// <summary>
        /// Occurs when a property value has changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler value2;
                PropertyChangedEventHandler value3 = this.propertyChangedHandler;
                // Same compare-and-swap subscribe loop as PropertyChanging, applied to the
                // PropertyChanged list.
                do
                {
                    value2 = value3;
                    PropertyChangedEventHandler value4 = (PropertyChangedEventHandler)System.Delegate.Combine(value2, value);
                    value3 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value4, value2);
                }
                while ((object)value3 != value2);
            }
            remove
            {
                PropertyChangedEventHandler value2;
                PropertyChangedEventHandler value3 = this.propertyChangedHandler;
                // Same compare-and-swap unsubscribe loop as PropertyChanging, applied to the
                // PropertyChanged list.
                do
                {
                    value2 = value3;
                    PropertyChangedEventHandler value4 = (PropertyChangedEventHandler)System.Delegate.Remove(value2, value);
                    value3 = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChangedHandler, value4, value2);
                }
                while ((object)value3 != value2);
            }
        }

        /// <summary>
        /// Sends the PropertyChanging event.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // With no subscribers the field is null and nothing is raised; otherwise every handler
            // receives the one shared empty-name argument object.
            if (this.propertyChangingHandler != null)
            {
                this.propertyChangingHandler.Invoke(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Sends the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property that changed.</param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.propertyChangedHandler != null)
            {
                // Unlike the changing event, each call builds new arguments carrying the changed
                // property's name; the setters pass names equal to their property names, so a
                // listener keyed on a name can refresh just that property.
                this.propertyChangedHandler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Key marks this as the identifying property for consumers that read data annotations.
        /// Like every scalar setter below, it first compares with the entity's current value, so
        /// assigning an equal value raises no events. Otherwise it raises PropertyChanging, writes
        /// the entity, then raises PropertyChanged, so changing handlers still read the old value.
        /// </summary>
        [Key()]
        [DataMember()]
        public int Model_site_id
        {
            get
            {
                return this.Entity.Model_site_id;
            }
            set
            {
                if (this.Entity.Model_site_id != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_site_id = value;
                    this.SendPropertyChanged("Model_site_id");
                }
            }
        }
        /// <summary>
        /// This setter writes only the entity's Model_id; it does not change _Model or the Model
        /// property.
        /// </summary>
        [DataMember()]
        public int Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }
            set
            {
                if (this.Entity.Model_id != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }
        /// <summary>
        /// String != compares text, not references, so an equal string held in another instance
        /// raises no events, while going between null and an empty string counts as a change.
        /// </summary>
        [DataMember()]
        public string Resource_intersectionid
        {
            get
            {
                return this.Entity.Resource_intersectionid;
            }
            set
            {
                if (this.Entity.Resource_intersectionid != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Resource_intersectionid = value;
                    this.SendPropertyChanged("Resource_intersectionid");
                }
            }
        }
        [DataMember()]
        public bool Driveonleft
        {
            get
            {
                // Reads go straight to the entity, so a change made directly on Entity shows here
                // at once, though no event announced it.
                return this.Entity.Driveonleft;
            }
            set
            {
                if (this.Entity.Driveonleft != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Driveonleft = value;
                    this.SendPropertyChanged("Driveonleft");
                }
            }
        }
        /// <summary>
        /// None of the setters in this class check ranges or formats; any int, including zero or a
        /// negative number, is passed straight to the entity.
        /// </summary>
        [DataMember()]
        public int Units
        {
            get
            {
                return this.Entity.Units;
            }
            set
            {
                if (this.Entity.Units != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Units = value;
                    this.SendPropertyChanged("Units");
                }
            }
        }
        [DataMember()]
        public bool Hcm
        {
            get
            {
                return this.Entity.Hcm;
            }
            set
            {
                if (this.Entity.Hcm != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Hcm = value;
                    this.SendPropertyChanged("Hcm");
                }
            }
        }
        [DataMember()]
        public bool Nzrule
        {
            get
            {
                return this.Entity.Nzrule;
            }
            set
            {
                if (this.Entity.Nzrule != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Nzrule = value;
                    this.SendPropertyChanged("Nzrule");
                }
            }
        }
        [DataMember()]
        public int Unittimeforvolumes
        {
            get
            {
                return this.Entity.Unittimeforvolumes;
            }
            set
            {
                if (this.Entity.Unittimeforvolumes != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Unittimeforvolumes = value;
                    this.SendPropertyChanged("Unittimeforvolumes");
                }
            }
        }
        [DataMember()]
        public int Peakflowperiod
        {
            get
            {
                return this.Entity.Peakflowperiod;
            }
            set
            {
                if (this.Entity.Peakflowperiod != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Peakflowperiod = value;
                    this.SendPropertyChanged("Peakflowperiod");
                }
            }
        }
        /// <summary>
        /// Same text comparison as Resource_intersectionid, so null and empty are different values
        /// here.
        /// </summary>
        [DataMember()]
        public string Category
        {
            get
            {
                return this.Entity.Category;
            }
            set
            {
                if (this.Entity.Category != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Category = value;
                    this.SendPropertyChanged("Category");
                }
            }
        }
        [DataMember()]
        public int Signal_analysis_method
        {
            get
            {
                return this.Entity.Signal_analysis_method;
            }
            set
            {
                if (this.Entity.Signal_analysis_method != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Signal_analysis_method = value;
                    this.SendPropertyChanged("Signal_analysis_method");
                }
            }
        }
        /// <summary>
        /// The five Variable_seq_perf_measure properties follow the same compare, notify, write,
        /// notify pattern independently; setting one never raises events for another.
        /// </summary>
        [DataMember()]
        public int Variable_seq_perf_measure_1
        {
            get
            {
                return this.Entity.Variable_seq_perf_measure_1;
            }
            set
            {
                if (this.Entity.Variable_seq_perf_measure_1 != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_seq_perf_measure_1 = value;
                    this.SendPropertyChanged("Variable_seq_perf_measure_1");
                }
            }
        }
        [DataMember()]
        public int Variable_seq_perf_measure_2
        {
            get
            {
                return this.Entity.Variable_seq_perf_measure_2;
            }
            set
            {
                if (this.Entity.Variable_seq_perf_measure_2 != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_seq_perf_measure_2 = value;
                    this.SendPropertyChanged("Variable_seq_perf_measure_2");
                }
            }
        }
        [DataMember()]
        public int Variable_seq_perf_measure_3
        {
            get
            {
                return this.Entity.Variable_seq_perf_measure_3;
            }
            set
            {
                if (this.Entity.Variable_seq_perf_measure_3 != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_seq_perf_measure_3 = value;
                    this.SendPropertyChanged("Variable_seq_perf_measure_3");
                }
            }
        }
        [DataMember()]
        public int Variable_seq_perf_measure_4
        {
            get
            {
                return this.Entity.Variable_seq_perf_measure_4;
            }
            set
            {
                if (this.Entity.Variable_seq_perf_measure_4 != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_seq_perf_measure_4 = value;
                    this.SendPropertyChanged("Variable_seq_perf_measure_4");
                }
            }
        }
        [DataMember()]
        public int Variable_seq_perf_measure_5
        {
            get
            {
                return this.Entity.Variable_seq_perf_measure_5;
            }
            set
            {
                if (this.Entity.Variable_seq_perf_measure_5 != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_seq_perf_measure_5 = value;
                    this.SendPropertyChanged("Variable_seq_perf_measure_5");
                }
            }
        }
        [DataMember()]
        public int Volume_data_method
        {
            get
            {
                return this.Entity.Volume_data_method;
            }
            set
            {
                if (this.Entity.Volume_data_method != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Volume_data_method = value;
                    this.SendPropertyChanged("Volume_data_method");
                }
            }
        }
        /// <summary>
        /// Same text comparison rule: a different casing counts as a change, and null and empty
        /// differ.
        /// </summary>
        [DataMember()]
        public string Costunit
        {
            get
            {
                return this.Entity.Costunit;
            }
            set
            {
                if (this.Entity.Costunit != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Costunit = value;
                    this.SendPropertyChanged("Costunit");
                }
            }
        }
        /// <summary>
        /// Float != is an exact comparison: values that differ only in the last bit count as a
        /// change, 0f and -0f compare equal so swapping them raises nothing, and NaN never equals
        /// itself, so assigning NaN over a stored NaN raises both events every time.
        /// </summary>
        [DataMember()]
        public float Rou_stopline_setback_dist
        {
            get
            {
                return this.Entity.Rou_stopline_setback_dist;
            }
            set
            {
                if (this.Entity.Rou_stopline_setback_dist != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_stopline_setback_dist = value;
                    this.SendPropertyChanged("Rou_stopline_setback_dist");
                }
            }
        }
        [DataMember()]
        public int Rou_metered_start_loss
        {
            get
            {
                // Unlike most getters, this one converts the entity's value with an explicit cast
                // to int; the setter compares against the entity's value and assigns the int
                // directly, relying on the conversion from int to the entity's type.
                return (int)this.Entity.Rou_metered_start_loss;
            }
            set
            {
                if (this.Entity.Rou_metered_start_loss != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_metered_start_loss = value;
                    this.SendPropertyChanged("Rou_metered_start_loss");
                }
            }
        }
        [DataMember()]
        public int Rou_metered_end_gain
        {
            get
            {
                // Same explicit int cast on read and direct assignment on write as
                // Rou_metered_start_loss.
                return (int)this.Entity.Rou_metered_end_gain;
            }
            set
            {
                if (this.Entity.Rou_metered_end_gain != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_metered_end_gain = value;
                    this.SendPropertyChanged("Rou_metered_end_gain");
                }
            }
        }
        /// <summary>
        /// Same exact float comparison as Rou_stopline_setback_dist, including the NaN and
        /// signed-zero cases.
        /// </summary>
        [DataMember()]
        public float Rou_controlling_detector_setback_dist
        {
            get
            {
                return this.Entity.Rou_controlling_detector_setback_dist;
            }
            set
            {
                if (this.Entity.Rou_controlling_detector_setback_dist != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_controlling_detector_setback_dist = value;
                    this.SendPropertyChanged("Rou_controlling_detector_setback_dist");
                }
            }
        }
        [DataMember()]
        public int Rou_metered_leg_orientation
        {
            get
            {
                return this.Entity.Rou_metered_leg_orientation;
            }
            set
            {
                if (this.Entity.Rou_metered_leg_orientation != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_metered_leg_orientation = value;
                    this.SendPropertyChanged("Rou_metered_leg_orientation");
                }
            }
        }
        [DataMember()]
        public int Rou_controlling_leg_orientation
        {
            get
            {
                return this.Entity.Rou_controlling_leg_orientation;
            }
            set
            {
                if (this.Entity.Rou_controlling_leg_orientation != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Rou_controlling_leg_orientation = value;
                    this.SendPropertyChanged("Rou_controlling_leg_orientation");
                }
            }
        }
        [DataMember()]
        public int Freeway_orientation
        {
            get
            {
                return this.Entity.Freeway_orientation;
            }
            set
            {
                if (this.Entity.Freeway_orientation != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Freeway_orientation = value;
                    this.SendPropertyChanged("Freeway_orientation");
                }
            }
        }
        [DataMember()]
        public bool Is_multi_sequence_enabled
        {
            get
            {
                return this.Entity.Is_multi_sequence_enabled;
            }
            set
            {
                if (this.Entity.Is_multi_sequence_enabled != value)
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_multi_sequence_enabled = value;
                    this.SendPropertyChanged("Is_multi_sequence_enabled");
                }
            }
        }
        /// <summary>
        /// Not a data member, so serialized copies carry only Model_id; the parent link must be set
        /// again after deserialization if needed.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Assigning the current parent again stops here, with no events and no collection
                // changes, so this object is added to that parent's Model_sites only once.
                if (_Model != value)
                {
                    this.SendPropertyChanging();
                    Model previous = this._Model;
                    // Detach from the old parent on both layers first: the entity link and the
                    // parent entity's Model_sites, then this wrapper's field and the old parent's
                    // Model_sites. _Model is cleared before the wrapper-side Remove, so code that
                    // reads this.Model during that removal sees null rather than the old parent.
                    if (previous != null)
                    {
                        this.Entity.Model = null;
                        previous.Entity.Model_sites.Remove(this.Entity);
                        this._Model = null;
                        previous.Model_sites.Remove(this);
                    }
                    // The field is set before Add, so code reached from value.Model_sites.Add
                    // already sees the new parent.
                    this._Model = value;
                    if (value != null)
                    {
                        value.Model_sites.Add(this);
                        // The entity side is linked only when the entity is not already attached
                        // to the new parent's entity, which avoids adding Entity to
                        // value.Entity.Model_sites a second time. Example: a wrapper built around
                        // an entity already linked to parent entity P, then given the wrapper of
                        // P, only updates the wrapper side.
                        if (Entity.Model != value.Entity)
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_sites.Add(this.Entity);
                        }
                    }
                    // Both events fire once per real reassignment, including when value is null
                    // and this object is only detached.
                    this.SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// Sets the entity of the Model_site object.
        /// </summary>
        /// <param name="entity">The entity for the new instance of the Model_site object. If null then a new entity is created for the object.</param>
        private void Initialize(ResourcesDB.Model_site entity = null)
        {
            // The ?? substitution supplies a new entity whenever the caller passes none, which is
            // what the constructors and the deserialization hook rely on.
            this.Entity = entity ?? new ResourcesDB.Model_site();
        }

        /// <summary>
        /// Indicates that the Initialise method is being called before deserialisation.
        /// </summary>
        /// <param name="context">The <see cref="StreamingContext"/> for the deserialisation.</param>
        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // The data contract serializer creates the object without running a constructor, so
            // without this call Entity would be null when the serializer assigns DataMember
            // properties, whose setters read Entity. A fresh entity is created here, and the
            // serialized values are then written into it through those setters.
            this.Initialize();
        }
        
        /// <summary>
        /// Initialises the static members of the Model_site class.
        /// </summary>
        static Model_site()
        {
            // Runs once before the type is first used, so the shared arguments exist before any
            // instance can raise PropertyChanging.
            Model_site.emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }
    }
}
