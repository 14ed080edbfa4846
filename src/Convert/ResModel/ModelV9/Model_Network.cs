/*
 * Wraps a database entity row for a network's settings in an object that can be serialized by data
 * contract and that raises change notifications. Each public scalar property reads from the
 * wrapped entity and writes straight through to it. A setter raises PropertyChanging and then
 * PropertyChanged only when the new value differs from the stored one. The Model property keeps a
 * two-sided parent link in step at two layers: this wrapper and the parent wrapper's
 * Model_Networks, plus the matching navigation and collection on the underlying entities.
 * Construction and deserialization both go through Initialize, so the entity that every property
 * dereferences exists before any member is touched.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    
    
    /// <summary>
    /// IsReference is set, so an instance reached more than once in one graph is written once and
    /// later occurrences become references. On deserialization those references resolve to the same
    /// object. Only members marked DataMember are written; the Model link and the event handlers
    /// are not.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing store for every scalar property; the wrapper keeps no copies of its own values,
        /// so two wrappers built on the same entity instance see each other's writes. Like the two
        /// handler fields below, it is hidden from the debugger's variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_Network _entity;
        /// <summary>
        /// Delegate chain behind the PropertyChanging event. It is null while nobody is subscribed,
        /// which is why the raising method checks it before invoking.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        /// <summary>
        /// Delegate chain behind PropertyChanged; the event accessors below change it only through
        /// their compare-and-swap loops.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// One shared argument object, built once by the static constructor and handed to every
        /// PropertyChanging notification from every instance. Its property name is String.Empty, so
        /// listeners cannot tell from it which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        /// <summary>
        /// Wrapper-level parent link, kept separately from the entity's own Model navigation. It
        /// starts null even when the entity passed to the constructor already has a parent, and
        /// only the Model setter writes it.
        /// </summary>
        private Model _Model;
        
        /// <summary>
        /// Creates a wrapper around a brand-new empty entity, because Initialize substitutes one
        /// for the null passed here.
        /// </summary>
        public Model_Network()
        {
            this.Initialize(null);
        }
        
        /// <summary>
        /// Wraps an existing entity without copying it; passing null behaves like the parameterless
        /// constructor. The entity's current values are exposed as they are, and no change events
        /// are raised.
        /// </summary>
        public Model_Network(AlroVex.SI.Entities.ResourcesDB.Model_Network entity)
        {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Gives code in the same assembly direct access to the wrapped row, as the Model setter
        /// does on the parent wrapper. Assigning here swaps the whole backing row without any
        /// notification. Assigning null makes every scalar property throw NullReferenceException on
        /// its next read or write.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_Network Entity
        {
            get
            {
                return _entity;
            }
            set
            {
                _entity = value;
            }
        }
        
        /// <summary>
        /// Subscriptions use a lock-free retry loop rather than a plain field update, so concurrent
        /// add and remove calls cannot overwrite each other's changes to the chain.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler handler;
                PropertyChangingEventHandler self;

                // Snapshot of the current chain; if another thread changes the field, the loop
                // restarts from whatever value that thread left behind.
                handler = this._propertyChanging;
                do
                {
                    self = handler;
                    // Delegate.Combine returns a new chain and leaves self unchanged. When self is
                    // null it returns value alone, so the first subscriber needs no special case.
                    var c = (PropertyChangingEventHandler)Delegate.Combine(self, value);
                    // CompareExchange installs c only if the field still holds self, and it
                    // returns the value it actually found. Example: threads T1 and T2 both read
                    // null. T2 installs its handler first, so T1's exchange returns T2's chain. T1
                    // sees handler differ from self, loops, combines onto T2's chain, and both
                    // handlers end up subscribed.
                    handler = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, c, self);
                }
                while (self != handler);
            }
            remove
            {
                PropertyChangingEventHandler handler;
                PropertyChangingEventHandler self;

                handler = this._propertyChanging;
                do
                {
                    self = handler;
                    // Delegate.Remove drops the last occurrence of value from the chain. If value
                    // is absent the chain comes back unchanged. Removing the only handler yields
                    // null, which the raise methods treat as having no subscribers.
                    var c = (PropertyChangingEventHandler)Delegate.Remove(self, value);
                    // Same compare-and-swap retry as in add, so a removal racing with an addition
                    // keeps both effects.
                    handler = Interlocked.CompareExchange<PropertyChangingEventHandler>(ref this._propertyChanging, c, self);
                }
                while (self != handler);
            }
        }
        
        /// <summary>
        /// Same lock-free add and remove pattern as PropertyChanging, applied to the
        /// PropertyChanged chain.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler self;

                handler = this._propertyChanged;
                do
                {
                    self = handler;
                    var c = (PropertyChangedEventHandler)Delegate.Combine(self, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, c, self);
                }
                while (self != handler);
            }
            remove
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler self;

                handler = this._propertyChanged;
                do
                {
                    self = handler;
                    var c = (PropertyChangedEventHandler)Delegate.Remove(self, value);
                    handler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this._propertyChanged, c, self);
                }
                while (self != handler);
            }
        }
        
        /// <summary>
        /// Each setter calls this before it writes, and only when the value differs. It always
        /// passes the shared empty-name argument, so handlers learn only that this object is about
        /// to change.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                // Invokes the handlers in the order they subscribed. An exception thrown by a
                // handler propagates out of the setter before the entity is written, so the old
                // value stays.
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Each setter calls this after the entity has been written, so a handler reading the
        /// property sees the new value. It allocates fresh arguments carrying the name each caller
        /// passes, which is a literal matching that caller's own property name.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                // An exception from a handler here escapes the setter after the write, so the
                // entity keeps the new value even though the caller sees a failure.
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        
        /// <summary>
        /// Identifier column, marked as the key for data-annotation consumers. This getter, like
        /// every scalar getter below, forwards to the entity. Every scalar setter follows the same
        /// steps: compare with the stored value and return silently if equal; otherwise raise
        /// PropertyChanging, write, then raise PropertyChanged with the property's name. Setting
        /// the current value again therefore raises nothing.
        /// </summary>
        [Key]
        [DataMember]
        public int Model_Network_id
        {
            get
            {
                return this.Entity.Model_Network_id;
            }
            set
            {
                if ((this.Entity.Model_Network_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_Network_id = value;
                    this.SendPropertyChanged("Model_Network_id");
                }
            }
        }
        
        /// <summary>
        /// Plain int column. The Model setter never writes it, and setting it here leaves the Model
        /// link and both Model_Networks collections untouched.
        /// </summary>
        [DataMember]
        public int Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }
            set
            {
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }
        
        /// <summary>
        /// String properties compare with the string equality operator, which is ordinal and
        /// case-sensitive. Changing "a" to "A" counts as a change. Null and an empty string are
        /// different values, so switching between them raises both events.
        /// </summary>
        [DataMember]
        public string NetworkID
        {
            get
            {
                return this.Entity.NetworkID;
            }
            set
            {
                if ((this.Entity.NetworkID != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkID = value;
                    this.SendPropertyChanged("NetworkID");
                }
            }
        }
        
        /// <summary>
        /// Stored as a bare int. No range or enumeration check is made, so any int, negatives
        /// included, is written through; the same holds for every int option below.
        /// </summary>
        [DataMember]
        public int NetworkType
        {
            get
            {
                return this.Entity.NetworkType;
            }
            set
            {
                if ((this.Entity.NetworkType != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkType = value;
                    this.SendPropertyChanged("NetworkType");
                }
            }
        }
        
        /// <summary>
        /// Null is accepted and written straight into the entity; no trimming or validation happens
        /// here.
        /// </summary>
        [DataMember]
        public string Category
        {
            get
            {
                return this.Entity.Category;
            }
            set
            {
                if ((this.Entity.Category != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Category = value;
                    this.SendPropertyChanged("Category");
                }
            }
        }
        
        [DataMember]
        public int LOSMethod
        {
            get
            {
                return this.Entity.LOSMethod;
            }
            set
            {
                if ((this.Entity.LOSMethod != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.LOSMethod = value;
                    this.SendPropertyChanged("LOSMethod");
                }
            }
        }
        
        [DataMember]
        public int LOSTarget
        {
            get
            {
                return this.Entity.LOSTarget;
            }
            set
            {
                if ((this.Entity.LOSTarget != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.LOSTarget = value;
                    this.SendPropertyChanged("LOSTarget");
                }
            }
        }
        
        [DataMember]
        public int Peakflowperiod
        {
            get
            {
                return this.Entity.Peakflowperiod;
            }
            set
            {
                if ((this.Entity.Peakflowperiod != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Peakflowperiod = value;
                    this.SendPropertyChanged("Peakflowperiod");
                }
            }
        }
        
        [DataMember]
        public int Site_los_method
        {
            get
            {
                return this.Entity.Site_los_method;
            }
            set
            {
                if ((this.Entity.Site_los_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Site_los_method = value;
                    this.SendPropertyChanged("Site_los_method");
                }
            }
        }
        
        [DataMember]
        public int Performance_measure
        {
            get
            {
                return this.Entity.Performance_measure;
            }
            set
            {
                if ((this.Entity.Performance_measure != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Performance_measure = value;
                    this.SendPropertyChanged("Performance_measure");
                }
            }
        }
        
        /// <summary>
        /// The option and the percentile are separate ints. Neither setter reads the other, and no
        /// 0 to 100 range is enforced on the percentile.
        /// </summary>
        [DataMember]
        public int Percentile_queue_option
        {
            get
            {
                return this.Entity.Percentile_queue_option;
            }
            set
            {
                if ((this.Entity.Percentile_queue_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percentile_queue_option = value;
                    this.SendPropertyChanged("Percentile_queue_option");
                }
            }
        }
        
        [DataMember]
        public int Percentile_queue
        {
            get
            {
                return this.Entity.Percentile_queue;
            }
            set
            {
                if ((this.Entity.Percentile_queue != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percentile_queue = value;
                    this.SendPropertyChanged("Percentile_queue");
                }
            }
        }
        
        /// <summary>
        /// Float properties compare by exact value with no tolerance. Because NaN never equals
        /// itself, assigning NaN while NaN is stored raises both events again. Because 0f equals
        /// -0f, switching between them raises nothing and keeps the stored sign.
        /// </summary>
        [DataMember]
        public float HoursPerYear
        {
            get
            {
                return this.Entity.HoursPerYear;
            }
            set
            {
                if ((this.Entity.HoursPerYear != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.HoursPerYear = value;
                    this.SendPropertyChanged("HoursPerYear");
                }
            }
        }
        
        /// <summary>
        /// Another pass-through string; the text is stored as given and its format is not checked.
        /// </summary>
        [DataMember]
        public string CostUnit
        {
            get
            {
                return this.Entity.CostUnit;
            }
            set
            {
                if ((this.Entity.CostUnit != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.CostUnit = value;
                    this.SendPropertyChanged("CostUnit");
                }
            }
        }
        
        [DataMember]
        public int PlatoonDispersionMethod
        {
            get
            {
                return this.Entity.PlatoonDispersionMethod;
            }
            set
            {
                if ((this.Entity.PlatoonDispersionMethod != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.PlatoonDispersionMethod = value;
                    this.SendPropertyChanged("PlatoonDispersionMethod");
                }
            }
        }
        
        /// <summary>
        /// Toggling a bool flag raises one PropertyChanging and one PropertyChanged, and setting
        /// the same value again raises neither. Nothing here ties this flag to
        /// PlatoonDispersionMethod; each is stored on its own.
        /// </summary>
        [DataMember]
        public bool IsPlatoonDispersionApplied
        {
            get
            {
                return this.Entity.IsPlatoonDispersionApplied;
            }
            set
            {
                if ((this.Entity.IsPlatoonDispersionApplied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.IsPlatoonDispersionApplied = value;
                    this.SendPropertyChanged("IsPlatoonDispersionApplied");
                }
            }
        }
        
        [DataMember]
        public bool IsShortlaneQueueStorageRatioIncl
        {
            get
            {
                return this.Entity.IsShortlaneQueueStorageRatioIncl;
            }
            set
            {
                if ((this.Entity.IsShortlaneQueueStorageRatioIncl != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.IsShortlaneQueueStorageRatioIncl = value;
                    this.SendPropertyChanged("IsShortlaneQueueStorageRatioIncl");
                }
            }
        }
        
        /// <summary>
        /// Written as given; zero or negative counts are not rejected here.
        /// </summary>
        [DataMember]
        public int MaxIterations
        {
            get
            {
                return this.Entity.MaxIterations;
            }
            set
            {
                if ((this.Entity.MaxIterations != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MaxIterations = value;
                    this.SendPropertyChanged("MaxIterations");
                }
            }
        }
        
        /// <summary>
        /// Float pass-through with the same exact comparison as HoursPerYear.
        /// </summary>
        [DataMember]
        public float StoppingDxPercent
        {
            get
            {
                return this.Entity.StoppingDxPercent;
            }
            set
            {
                if ((this.Entity.StoppingDxPercent != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.StoppingDxPercent = value;
                    this.SendPropertyChanged("StoppingDxPercent");
                }
            }
        }
        
        [DataMember]
        public bool DriveOnLeft
        {
            get
            {
                return this.Entity.DriveOnLeft;
            }
            set
            {
                if ((this.Entity.DriveOnLeft != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.DriveOnLeft = value;
                    this.SendPropertyChanged("DriveOnLeft");
                }
            }
        }
        
        /// <summary>
        /// Stored as an int code only; changing it converts none of the other stored values.
        /// </summary>
        [DataMember]
        public int Units
        {
            get
            {
                return this.Entity.Units;
            }
            set
            {
                if ((this.Entity.Units != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Units = value;
                    this.SendPropertyChanged("Units");
                }
            }
        }
        
        /// <summary>
        /// The three weights are stored independently. Nothing here makes them add up to any total
        /// or keeps them in a range.
        /// </summary>
        [DataMember]
        public float LBWeightCurrent
        {
            get
            {
                return this.Entity.LBWeightCurrent;
            }
            set
            {
                if ((this.Entity.LBWeightCurrent != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.LBWeightCurrent = value;
                    this.SendPropertyChanged("LBWeightCurrent");
                }
            }
        }
        
        [DataMember]
        public float LBWeightPrevious
        {
            get
            {
                return this.Entity.LBWeightPrevious;
            }
            set
            {
                if ((this.Entity.LBWeightPrevious != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.LBWeightPrevious = value;
                    this.SendPropertyChanged("LBWeightPrevious");
                }
            }
        }
        
        [DataMember]
        public float LBWeightFn1
        {
            get
            {
                return this.Entity.LBWeightFn1;
            }
            set
            {
                if ((this.Entity.LBWeightFn1 != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.LBWeightFn1 = value;
                    this.SendPropertyChanged("LBWeightFn1");
                }
            }
        }
        
        [DataMember]
        public int OffsetDefinition
        {
            get
            {
                return this.Entity.OffsetDefinition;
            }
            set
            {
                if ((this.Entity.OffsetDefinition != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.OffsetDefinition = value;
                    this.SendPropertyChanged("OffsetDefinition");
                }
            }
        }
        
        [DataMember]
        public int SignalOffsetOption
        {
            get
            {
                return this.Entity.SignalOffsetOption;
            }
            set
            {
                if ((this.Entity.SignalOffsetOption != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SignalOffsetOption = value;
                    this.SendPropertyChanged("SignalOffsetOption");
                }
            }
        }
        
        [DataMember]
        public int Cycle_time_option
        {
            get
            {
                return this.Entity.Cycle_time_option;
            }
            set
            {
                if ((this.Entity.Cycle_time_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Cycle_time_option = value;
                    this.SendPropertyChanged("Cycle_time_option");
                }
            }
        }
        
        /// <summary>
        /// The getter casts the entity's value to int, while the setter compares and writes the int
        /// directly. A value set through this property reads back unchanged. Any stored value that
        /// int cannot represent exactly comes back narrowed by the cast.
        /// </summary>
        [DataMember]
        public int NetworkCycleTime
        {
            get
            {
                return (int)this.Entity.NetworkCycleTime;
            }
            set
            {
                if ((this.Entity.NetworkCycleTime != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.NetworkCycleTime = value;
                    this.SendPropertyChanged("NetworkCycleTime");
                }
            }
        }
        
        [DataMember]
        public int SitePhaseTimeOption
        {
            get
            {
                return this.Entity.SitePhaseTimeOption;
            }
            set
            {
                if ((this.Entity.SitePhaseTimeOption != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SitePhaseTimeOption = value;
                    this.SendPropertyChanged("SitePhaseTimeOption");
                }
            }
        }
        
        /// <summary>
        /// Same cast on read as NetworkCycleTime. The setter compares against the entity's own
        /// value, so assigning an int equal to what is stored raises nothing.
        /// </summary>
        [DataMember]
        public int Practical_max_cycle_time
        {
            get
            {
                return (int)this.Entity.Practical_max_cycle_time;
            }
            set
            {
                if ((this.Entity.Practical_max_cycle_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Practical_max_cycle_time = value;
                    this.SendPropertyChanged("Practical_max_cycle_time");
                }
            }
        }
        
        [DataMember]
        public int Practical_cycle_rounding
        {
            get
            {
                return this.Entity.Practical_cycle_rounding;
            }
            set
            {
                if ((this.Entity.Practical_cycle_rounding != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Practical_cycle_rounding = value;
                    this.SendPropertyChanged("Practical_cycle_rounding");
                }
            }
        }
        
        [DataMember]
        public int Lane_blockage_effect_option
        {
            get
            {
                return this.Entity.Lane_blockage_effect_option;
            }
            set
            {
                if ((this.Entity.Lane_blockage_effect_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_blockage_effect_option = value;
                    this.SendPropertyChanged("Lane_blockage_effect_option");
                }
            }
        }
        
        [DataMember]
        public bool Optimum_cycle_time_lower_user
        {
            get
            {
                return this.Entity.Optimum_cycle_time_lower_user;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_lower_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_lower_user = value;
                    this.SendPropertyChanged("Optimum_cycle_time_lower_user");
                }
            }
        }
        
        /// <summary>
        /// Lower bound, upper bound and increment are stored separately. This code does not check
        /// that lower stays at or below upper or that the increment is positive.
        /// Optimum_cycle_time_lower_user above is likewise an independent flag.
        /// </summary>
        [DataMember]
        public int Optimum_cycle_time_lower
        {
            get
            {
                return this.Entity.Optimum_cycle_time_lower;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_lower != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_lower = value;
                    this.SendPropertyChanged("Optimum_cycle_time_lower");
                }
            }
        }
        
        [DataMember]
        public int Optimum_cycle_time_upper
        {
            get
            {
                return this.Entity.Optimum_cycle_time_upper;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_upper != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_upper = value;
                    this.SendPropertyChanged("Optimum_cycle_time_upper");
                }
            }
        }
        
        [DataMember]
        public int Optimum_cycle_time_increment
        {
            get
            {
                return this.Entity.Optimum_cycle_time_increment;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_increment != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_increment = value;
                    this.SendPropertyChanged("Optimum_cycle_time_increment");
                }
            }
        }
        
        [DataMember]
        public int Optimum_cycle_time_perf_measure
        {
            get
            {
                return this.Entity.Optimum_cycle_time_perf_measure;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_perf_measure != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_perf_measure = value;
                    this.SendPropertyChanged("Optimum_cycle_time_perf_measure");
                }
            }
        }
        
        [DataMember]
        public int Optimum_cycle_time_optim_method
        {
            get
            {
                return this.Entity.Optimum_cycle_time_optim_method;
            }
            set
            {
                if ((this.Entity.Optimum_cycle_time_optim_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_cycle_time_optim_method = value;
                    this.SendPropertyChanged("Optimum_cycle_time_optim_method");
                }
            }
        }
        
        /// <summary>
        /// As with the cycle-time triple, the three green-percent values are written without
        /// cross-checks or clamping.
        /// </summary>
        [DataMember]
        public int Optimum_max_green_percent_lower
        {
            get
            {
                return this.Entity.Optimum_max_green_percent_lower;
            }
            set
            {
                if ((this.Entity.Optimum_max_green_percent_lower != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_lower = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_lower");
                }
            }
        }
        
        [DataMember]
        public int Optimum_max_green_percent_upper
        {
            get
            {
                return this.Entity.Optimum_max_green_percent_upper;
            }
            set
            {
                if ((this.Entity.Optimum_max_green_percent_upper != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_upper = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_upper");
                }
            }
        }
        
        [DataMember]
        public int Optimum_max_green_percent_increment
        {
            get
            {
                return this.Entity.Optimum_max_green_percent_increment;
            }
            set
            {
                if ((this.Entity.Optimum_max_green_percent_increment != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_percent_increment = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_increment");
                }
            }
        }
        
        [DataMember]
        public int Optimum_max_green_perf_measure
        {
            get
            {
                return this.Entity.Optimum_max_green_perf_measure;
            }
            set
            {
                if ((this.Entity.Optimum_max_green_perf_measure != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_perf_measure = value;
                    this.SendPropertyChanged("Optimum_max_green_perf_measure");
                }
            }
        }
        
        [DataMember]
        public int Optimum_max_green_optim_method
        {
            get
            {
                return this.Entity.Optimum_max_green_optim_method;
            }
            set
            {
                if ((this.Entity.Optimum_max_green_optim_method != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Optimum_max_green_optim_method = value;
                    this.SendPropertyChanged("Optimum_max_green_optim_method");
                }
            }
        }
        
        [DataMember]
        public int Variable_phasing_perf_measure
        {
            get
            {
                return this.Entity.Variable_phasing_perf_measure;
            }
            set
            {
                if ((this.Entity.Variable_phasing_perf_measure != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Variable_phasing_perf_measure = value;
                    this.SendPropertyChanged("Variable_phasing_perf_measure");
                }
            }
        }
        
        [DataMember]
        public int Green_split_priority_option
        {
            get
            {
                return this.Entity.Green_split_priority_option;
            }
            set
            {
                if ((this.Entity.Green_split_priority_option != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Green_split_priority_option = value;
                    this.SendPropertyChanged("Green_split_priority_option");
                }
            }
        }
        
        [DataMember]
        public bool Is_timing_optimised_for_selected_result
        {
            get
            {
                return this.Entity.Is_timing_optimised_for_selected_result;
            }
            set
            {
                if ((this.Entity.Is_timing_optimised_for_selected_result != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_timing_optimised_for_selected_result = value;
                    this.SendPropertyChanged("Is_timing_optimised_for_selected_result");
                }
            }
        }
        
        /// <summary>
        /// The summary and display settings each pair an option with a class value, and each of the
        /// four is stored independently.
        /// </summary>
        [DataMember]
        public int MultiRoutesSummaryOption
        {
            get
            {
                return this.Entity.MultiRoutesSummaryOption;
            }
            set
            {
                if ((this.Entity.MultiRoutesSummaryOption != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MultiRoutesSummaryOption = value;
                    this.SendPropertyChanged("MultiRoutesSummaryOption");
                }
            }
        }
        
        [DataMember]
        public int MultiRoutesSummaryMCClass
        {
            get
            {
                return this.Entity.MultiRoutesSummaryMCClass;
            }
            set
            {
                if ((this.Entity.MultiRoutesSummaryMCClass != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MultiRoutesSummaryMCClass = value;
                    this.SendPropertyChanged("MultiRoutesSummaryMCClass");
                }
            }
        }
        
        [DataMember]
        public int MultiRoutesDisplayOption
        {
            get
            {
                return this.Entity.MultiRoutesDisplayOption;
            }
            set
            {
                if ((this.Entity.MultiRoutesDisplayOption != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MultiRoutesDisplayOption = value;
                    this.SendPropertyChanged("MultiRoutesDisplayOption");
                }
            }
        }
        
        [DataMember]
        public int MultiRoutesDisplayMCClass
        {
            get
            {
                return this.Entity.MultiRoutesDisplayMCClass;
            }
            set
            {
                if ((this.Entity.MultiRoutesDisplayMCClass != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.MultiRoutesDisplayMCClass = value;
                    this.SendPropertyChanged("MultiRoutesDisplayMCClass");
                }
            }
        }
        
        [DataMember]
        public int Offset
        {
            get
            {
                return this.Entity.Offset;
            }
            set
            {
                if ((this.Entity.Offset != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Offset = value;
                    this.SendPropertyChanged("Offset");
                }
            }
        }
        
        /// <summary>
        /// Five separate float limits, B through F. Nothing here keeps them in ascending order.
        /// </summary>
        [DataMember]
        public float SpeedEfficiencyLOSUpperLimit_B
        {
            get
            {
                return this.Entity.SpeedEfficiencyLOSUpperLimit_B;
            }
            set
            {
                if ((this.Entity.SpeedEfficiencyLOSUpperLimit_B != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyLOSUpperLimit_B = value;
                    this.SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_B");
                }
            }
        }
        
        [DataMember]
        public float SpeedEfficiencyLOSUpperLimit_C
        {
            get
            {
                return this.Entity.SpeedEfficiencyLOSUpperLimit_C;
            }
            set
            {
                if ((this.Entity.SpeedEfficiencyLOSUpperLimit_C != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyLOSUpperLimit_C = value;
                    this.SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_C");
                }
            }
        }
        
        [DataMember]
        public float SpeedEfficiencyLOSUpperLimit_D
        {
            get
            {
                return this.Entity.SpeedEfficiencyLOSUpperLimit_D;
            }
            set
            {
                if ((this.Entity.SpeedEfficiencyLOSUpperLimit_D != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyLOSUpperLimit_D = value;
                    this.SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_D");
                }
            }
        }
        
        [DataMember]
        public float SpeedEfficiencyLOSUpperLimit_E
        {
            get
            {
                return this.Entity.SpeedEfficiencyLOSUpperLimit_E;
            }
            set
            {
                if ((this.Entity.SpeedEfficiencyLOSUpperLimit_E != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyLOSUpperLimit_E = value;
                    this.SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_E");
                }
            }
        }
        
        [DataMember]
        public float SpeedEfficiencyLOSUpperLimit_F
        {
            get
            {
                return this.Entity.SpeedEfficiencyLOSUpperLimit_F;
            }
            set
            {
                if ((this.Entity.SpeedEfficiencyLOSUpperLimit_F != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.SpeedEfficiencyLOSUpperLimit_F = value;
                    this.SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_F");
                }
            }
        }
        
        [DataMember]
        public bool Is_geometric_delay_excluded
        {
            get
            {
                return this.Entity.Is_geometric_delay_excluded;
            }
            set
            {
                if ((this.Entity.Is_geometric_delay_excluded != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_geometric_delay_excluded = value;
                    this.SendPropertyChanged("Is_geometric_delay_excluded");
                }
            }
        }
        
        [DataMember]
        public bool Is_hcm_delay_formula_applied
        {
            get
            {
                return this.Entity.Is_hcm_delay_formula_applied;
            }
            set
            {
                if ((this.Entity.Is_hcm_delay_formula_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_hcm_delay_formula_applied = value;
                    this.SendPropertyChanged("Is_hcm_delay_formula_applied");
                }
            }
        }
        
        [DataMember]
        public bool Is_hcm_queue_formula_applied
        {
            get
            {
                return this.Entity.Is_hcm_queue_formula_applied;
            }
            set
            {
                if ((this.Entity.Is_hcm_queue_formula_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_hcm_queue_formula_applied = value;
                    this.SendPropertyChanged("Is_hcm_queue_formula_applied");
                }
            }
        }
        
        [DataMember]
        public bool IsLaneBlockageModelApplied
        {
            get
            {
                return this.Entity.IsLaneBlockageModelApplied;
            }
            set
            {
                if ((this.Entity.IsLaneBlockageModelApplied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.IsLaneBlockageModelApplied = value;
                    this.SendPropertyChanged("IsLaneBlockageModelApplied");
                }
            }
        }
        
        /// <summary>
        /// Parent link kept in step across both layers. One layer is this wrapper and the parent
        /// wrapper's Model_Networks; the other is this entity's Model navigation and the parent
        /// entity's Model_Networks. It is not a DataMember, so it is not serialized and stays null
        /// after deserialization until it is set again.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                // Assigning the parent this object already has does nothing and raises no events.
                if ((_Model != value))
                {
                    // One PropertyChanging covers the whole detach-and-attach sequence. The
                    // matching PropertyChanged is raised only after both layers are updated.
                    this.SendPropertyChanging();
                    Model previousModel = _Model;
                    // Detaches from the old parent at both layers first. Example: moving from
                    // parent A to parent B removes this entity from A's entity collection and this
                    // wrapper from A's wrapper collection before either is added to B.
                    if ((previousModel != null))
                    {
                        this.Entity.Model = null;
                        previousModel.Entity.Model_Networks.Remove(this.Entity);
                        // _Model is cleared before the wrapper-level removal. If that removal in
                        // turn sets Model to null on this object, the setter finds no change and
                        // returns instead of detaching again.
                        _Model = null;
                        previousModel.Model_Networks.Remove(this);
                    }
                    // Assigned before the wrapper is added to the new collection, so a re-entrant
                    // set to the same parent during that Add is likewise a no-op.
                    _Model = value;
                    if ((value != null))
                    {
                        value.Model_Networks.Add(this);
                        // Skips the entity-level link when the entity already points at the new
                        // parent's entity, so that entity collection does not receive this entity
                        // a second time. For a wrapper built around an entity loaded with its
                        // parent, the first Model assignment therefore links only the wrapper
                        // layer. Setting Model to null only detaches and leaves the entity
                        // navigation null.
                        if ((this.Entity.Model != value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_Networks.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Model");
                }
            }
        }
        
        /// <summary>
        /// The only place the entity is created or attached. A null argument gets a fresh entity,
        /// so Entity is non-null once construction or deserialization has finished. Handlers and
        /// _Model are left as they are.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_Network entity = null)
        {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_Network());
        }
        
        /// <summary>
        /// Data contract deserialization creates the object without running any constructor, so
        /// without this hook _entity would be null and the first DataMember setter would throw. The
        /// hook runs before members are read and gives them a fresh entity to write into. No
        /// handlers are attached yet, so those writes raise no events.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(System.Runtime.Serialization.StreamingContext context)
        {
            this.Initialize();
        }
        
        /// <summary>
        /// Runs once before the first instance is created or any static member is used, so the
        /// shared empty-name argument exists before any setter can raise PropertyChanging.
        /// </summary>
        static Model_Network()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty) ;
        }
    }
}
