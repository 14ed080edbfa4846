/*
 * Wraps one ProjectDB Output_network_vehicle entity as a data contract and raises change
 * notifications around every write. Each scalar property reads and writes straight through to the
 * wrapped Entity; nothing is cached here except the parent wrapper and the child wrapper set. The
 * NetworkOutput setter keeps the link to the parent consistent at two levels: between the
 * wrappers, and between the entities they hold. Child Output_network_vehicle_mc wrappers are built
 * lazily from the entity's children on the first read of Output_network_vehicle_mcs.
 * OnDeserializing supplies a fresh Entity before serialized members are assigned, because the data
 * contract serializer does not run constructors.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Linq;
    using AlroVex.SI.Entities.ProjectDB;
    /// <summary>
    /// Data contract wrapper class for AlroVex.SI.Entities.ProjectDB.Output_network_vehicle
    /// </summary>
    [DataContract(IsReference = true)]
    public class Output_network_vehicle : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared, immutable args object carrying an empty property name. Every instance and
        /// every property reuses it for PropertyChanging, so a PropertyChanging handler cannot tell
        /// which property is about to change. Only PropertyChanged carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        /// <summary>
        /// Parent wrapper reference, held separately from Entity.NetworkOutput. It is not a
        /// DataMember, so it is not serialized, and it is written only by the NetworkOutput setter
        /// below.
        /// </summary>
        private NetworkOutput _NetworkOutput;
        /// <summary>
        /// Stays null until Output_network_vehicle_mcs is first read. Null therefore means the
        /// children have not been loaded yet, not that there are none.
        /// </summary>
        private HashSet<Output_network_vehicle_mc> _Output_network_vehicle_mcs;
        /// <summary>
        /// Gives the new wrapper a freshly created, empty entity through Initialize, so the
        /// property accessors never meet a null Entity.
        /// </summary>
        public Output_network_vehicle()
        {
            this.Initialize();
        }
        /// <summary>
        /// Holds the given entity object itself rather than a copy. Writes through this wrapper
        /// change that entity, and changes made to the entity elsewhere show through the getters. A
        /// null argument falls back to a new entity, the same as the parameterless constructor.
        /// </summary>
        public Output_network_vehicle(AlroVex.SI.Entities.ProjectDB.Output_network_vehicle entity)
        {
            this.Initialize(entity);
        }
        /// <summary>
        /// Every DataMember accessor dereferences this without a null check. If it were ever null,
        /// each getter and setter would throw NullReferenceException. It is set by Initialize and
        /// is not itself serialized.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_network_vehicle Entity { get; set; }
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Does nothing when no handler is attached. Otherwise it passes the shared empty-name
        /// args. It is virtual, so a subclass can change how or whether the event is raised.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// Allocates new args on each call so that the changed property's name reaches the
        /// handlers. As with PropertyChanging, nothing happens when no handler is subscribed.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Marked as the key for data annotation consumers. Its setter follows the pattern every
        /// scalar property here shares: compare with the entity's current value and, only if it
        /// differs, raise PropertyChanging, write to Entity, then raise PropertyChanged with the
        /// name. Setting it to 7 when it is already 7 raises no events and writes nothing.
        /// </summary>
        [DataMember]
        [System.ComponentModel.DataAnnotations.Key]
        public int Output_network_vehicle_id
        {
            get
            {
                return Entity.Output_network_vehicle_id;
            }
            set
            {
                // An equal value skips both events and the write, so handlers see at most one
                // changing/changed pair per real change.
                if ((Entity.Output_network_vehicle_id != value))
                {
                    this.SendPropertyChanging();
                    Entity.Output_network_vehicle_id = value;
                    this.SendPropertyChanged("Output_network_vehicle_id");
                }
            }
        }

        /// <summary>
        /// Changing this id touches only Entity.NetworkOutput_id. This setter does not touch
        /// _NetworkOutput or either side's collection, so the id and the NetworkOutput reference
        /// are kept in step only by whatever code sets both.
        /// </summary>
        [DataMember]
        public int NetworkOutput_id
        {
            get
            {
                return Entity.NetworkOutput_id;
            }
            set
            {
                if ((Entity.NetworkOutput_id != value))
                {
                    this.SendPropertyChanging();
                    Entity.NetworkOutput_id = value;
                    this.SendPropertyChanged("NetworkOutput_id");
                }
            }
        }

        /// <summary>
        /// The int is passed to the entity unchecked. No range or meaning is enforced at this
        /// layer.
        /// </summary>
        [DataMember]
        public int DesiredSpeedMethod
        {
            get
            {
                return Entity.DesiredSpeedMethod;
            }
            set
            {
                if ((Entity.DesiredSpeedMethod != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredSpeedMethod = value;
                    this.SendPropertyChanged("DesiredSpeedMethod");
                }
            }
        }

        /// <summary>
        /// Float properties compare with exact !=. Two corner cases follow from that. If NaN is
        /// stored, assigning NaN again still counts as a change, because NaN != NaN is true, so
        /// both events fire and the write repeats on every assignment. If -0.0 is stored, assigning
        /// 0.0 counts as equal, so nothing is written or raised.
        /// </summary>
        [DataMember]
        public float DesiredSpeed
        {
            get
            {
                return Entity.DesiredSpeed;
            }
            set
            {
                if ((Entity.DesiredSpeed != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredSpeed = value;
                    this.SendPropertyChanged("DesiredSpeed");
                }
            }
        }

        /// <summary>
        /// Each flow figure is stored as supplied. Nothing here derives the total from other
        /// properties or checks its sign.
        /// </summary>
        [DataMember]
        public float ArrivalFlowTotal
        {
            get
            {
                return Entity.ArrivalFlowTotal;
            }
            set
            {
                if ((Entity.ArrivalFlowTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.ArrivalFlowTotal = value;
                    this.SendPropertyChanged("ArrivalFlowTotal");
                }
            }
        }
        
        /// <summary>
        /// The _pct value is not scaled or clamped here. For example, 150 is stored as 150.
        /// </summary>
        [DataMember]
        public float ArrivalFlow_HV_pct
        {
            get
            {
                return Entity.ArrivalFlow_HV_pct;
            }
            set
            {
                if ((Entity.ArrivalFlow_HV_pct != value))
                {
                    this.SendPropertyChanging();
                    Entity.ArrivalFlow_HV_pct = value;
                    this.SendPropertyChanged("ArrivalFlow_HV_pct");
                }
            }
        }

        /// <summary>
        /// The demand figures are independent of the arrival figures above. Setting one does not
        /// update the other.
        /// </summary>
        [DataMember]
        public float DemandFlowTotal
        {
            get
            {
                return Entity.DemandFlowTotal;
            }
            set
            {
                if ((Entity.DemandFlowTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.DemandFlowTotal = value;
                    this.SendPropertyChanged("DemandFlowTotal");
                }
            }
        }

        [DataMember]
        public float DemandFlow_HV_pct
        {
            get
            {
                return Entity.DemandFlow_HV_pct;
            }
            set
            {
                if ((Entity.DemandFlow_HV_pct != value))
                {
                    this.SendPropertyChanging();
                    Entity.DemandFlow_HV_pct = value;
                    this.SendPropertyChanged("DemandFlow_HV_pct");
                }
            }
        }

        /// <summary>
        /// No bounds are applied. Whatever float arrives is forwarded to the entity, and the events
        /// fire only when it differs exactly from the stored value.
        /// </summary>
        [DataMember]
        public float DegreeSaturation
        {
            get
            {
                return Entity.DegreeSaturation;
            }
            set
            {
                if ((Entity.DegreeSaturation != value))
                {
                    this.SendPropertyChanging();
                    Entity.DegreeSaturation = value;
                    this.SendPropertyChanged("DegreeSaturation");
                }
            }
        }
        
        /// <summary>
        /// This total and the averages that follow are separate stored values. No average here is
        /// recomputed from a total or vice versa, so a caller changing one must set the others
        /// itself if they must agree.
        /// </summary>
        [DataMember]
        public float DelayControlTotal
        {
            get
            {
                return Entity.DelayControlTotal;
            }
            set
            {
                if ((Entity.DelayControlTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayControlTotal = value;
                    this.SendPropertyChanged("DelayControlTotal");
                }
            }
        }

        [DataMember]
        public float DelayControlAverage
        {
            get
            {
                return Entity.DelayControlAverage;
            }
            set
            {
                if ((Entity.DelayControlAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayControlAverage = value;
                    this.SendPropertyChanged("DelayControlAverage");
                }
            }
        }

        /// <summary>
        /// The worst-lane and worst-movement values are independent fields. Nothing here compares
        /// them with the overall average.
        /// </summary>
        [DataMember]
        public float DelayControlAverageWorstLane
        {
            get
            {
                return Entity.DelayControlAverageWorstLane;
            }
            set
            {
                if ((Entity.DelayControlAverageWorstLane != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayControlAverageWorstLane = value;
                    this.SendPropertyChanged("DelayControlAverageWorstLane");
                }
            }
        }

        [DataMember]
        public float DelayControlAverageWorstMovement
        {
            get
            {
                return Entity.DelayControlAverageWorstMovement;
            }
            set
            {
                if ((Entity.DelayControlAverageWorstMovement != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayControlAverageWorstMovement = value;
                    this.SendPropertyChanged("DelayControlAverageWorstMovement");
                }
            }
        }

        /// <summary>
        /// Like the other delay figures, this is a plain pass-through with the shared
        /// compare-notify-write pattern.
        /// </summary>
        [DataMember]
        public float DelayGeometricAverage
        {
            get
            {
                return Entity.DelayGeometricAverage;
            }
            set
            {
                if ((Entity.DelayGeometricAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayGeometricAverage = value;
                    this.SendPropertyChanged("DelayGeometricAverage");
                }
            }
        }

        [DataMember]
        public float DelayStoplineAverage
        {
            get
            {
                return Entity.DelayStoplineAverage;
            }
            set
            {
                if ((Entity.DelayStoplineAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.DelayStoplineAverage = value;
                    this.SendPropertyChanged("DelayStoplineAverage");
                }
            }
        }
                
        /// <summary>
        /// The total and StopRate below are stored independently. Setting StopsTotal does not alter
        /// StopRate.
        /// </summary>
        [DataMember]
        public float StopsTotal
        {
        get
            {
                return Entity.StopsTotal;
            }
            set
            {
                if ((Entity.StopsTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.StopsTotal = value;
                    this.SendPropertyChanged("StopsTotal");
                }
            }
        }

        [DataMember]
        public float StopRate
        {
            get
            {
                return Entity.StopRate;
            }
            set
            {
                if ((Entity.StopRate != value))
                {
                    this.SendPropertyChanging();
                    Entity.StopRate = value;
                    this.SendPropertyChanged("StopRate");
                }
            }
        }

        /// <summary>
        /// No 0–1 or 0–100 range is enforced. The value goes to the entity exactly as given.
        /// </summary>
        [DataMember]
        public float ProportionQueued
        {
            get
            {
                return Entity.ProportionQueued;
            }
            set
            {
                if ((Entity.ProportionQueued != value))
                {
                    this.SendPropertyChanging();
                    Entity.ProportionQueued = value;
                    this.SendPropertyChanged("ProportionQueued");
                }
            }
        }

        /// <summary>
        /// This index is stored as supplied. This wrapper does not calculate it from the delay or
        /// stop properties.
        /// </summary>
        [DataMember]
        public float PerformanceIndex
        {
            get
            {
                return Entity.PerformanceIndex;
            }
            set
            {
                if ((Entity.PerformanceIndex != value))
                {
                    this.SendPropertyChanging();
                    Entity.PerformanceIndex = value;
                    this.SendPropertyChanged("PerformanceIndex");
                }
            }
        }
        
        /// <summary>
        /// The travel totals are stored, not derived. TravelDistanceAverage and TravelTimeAverage
        /// further down are separate fields that are not refreshed when these change.
        /// </summary>
        [DataMember]
        public float TravelDistanceTotal
        {
            get
            {
                return Entity.TravelDistanceTotal;
            }
            set
            {
                if ((Entity.TravelDistanceTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDistanceTotal = value;
                    this.SendPropertyChanged("TravelDistanceTotal");
                }
            }
        }

        [DataMember]
        public float TravelTimeTotal
        {
            get
            {
                return Entity.TravelTimeTotal;
            }
            set
            {
                if ((Entity.TravelTimeTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelTimeTotal = value;
                    this.SendPropertyChanged("TravelTimeTotal");
                }
            }
        }

        /// <summary>
        /// Cost and emission totals are each forwarded unchanged. No unit conversion happens at
        /// this layer.
        /// </summary>
        [DataMember]
        public float OperatingCostTotal
        {
            get
            {
                return Entity.OperatingCostTotal;
            }
            set
            {
                if ((Entity.OperatingCostTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.OperatingCostTotal = value;
                    this.SendPropertyChanged("OperatingCostTotal");
                }
            }
        }

        [DataMember]
        public float FuelConsumptionTotal
        {
            get
            {
                return Entity.FuelConsumptionTotal;
            }
            set
            {
                if ((Entity.FuelConsumptionTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.FuelConsumptionTotal = value;
                    this.SendPropertyChanged("FuelConsumptionTotal");
                }
            }
        }

        /// <summary>
        /// The emission totals are independent members. Each raises its own named PropertyChanged
        /// when it changes.
        /// </summary>
        [DataMember]
        public float CarbonDioxideTotal
        {
            get
            {
                return Entity.CarbonDioxideTotal;
            }
            set
            {
                if ((Entity.CarbonDioxideTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.CarbonDioxideTotal = value;
                    this.SendPropertyChanged("CarbonDioxideTotal");
                }
            }
        }

        [DataMember]
        public float HydrocarbonsTotal
        {
            get
            {
                return Entity.HydrocarbonsTotal;
            }
            set
            {
                if ((Entity.HydrocarbonsTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.HydrocarbonsTotal = value;
                    this.SendPropertyChanged("HydrocarbonsTotal");
                }
            }
        }

        [DataMember]
        public float CarbonMonoxideTotal
        {
            get
            {
                return Entity.CarbonMonoxideTotal;
            }
            set
            {
                if ((Entity.CarbonMonoxideTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.CarbonMonoxideTotal = value;
                    this.SendPropertyChanged("CarbonMonoxideTotal");
                }
            }
        }

        [DataMember]
        public float NoxTotal
        {
            get
            {
                return Entity.NoxTotal;
            }
            set
            {
                if ((Entity.NoxTotal != value))
                {
                    this.SendPropertyChanging();
                    Entity.NoxTotal = value;
                    this.SendPropertyChanged("NoxTotal");
                }
            }
        }
        
        /// <summary>
        /// SpeedEfficiency and SpeedEfficiencyFlag below are not linked here. Setting one leaves
        /// the other untouched.
        /// </summary>
        [DataMember]
        public float SpeedEfficiency
        {
            get
            {
                return Entity.SpeedEfficiency;
            }
            set
            {
                if ((Entity.SpeedEfficiency != value))
                {
                    this.SendPropertyChanging();
                    Entity.SpeedEfficiency = value;
                    this.SendPropertyChanged("SpeedEfficiency");
                }
            }
        }

        /// <summary>
        /// The int flag is not validated, and no meaning is attached to its values in this class.
        /// </summary>
        [DataMember]
        public int SpeedEfficiencyFlag
        {
            get
            {
                return Entity.SpeedEfficiencyFlag;
            }
            set
            {
                if ((Entity.SpeedEfficiencyFlag != value))
                {
                    this.SendPropertyChanging();
                    Entity.SpeedEfficiencyFlag = value;
                    this.SendPropertyChanged("SpeedEfficiencyFlag");
                }
            }
        }

        /// <summary>
        /// A plain stored float that follows the same exact-compare pattern as the other float
        /// members.
        /// </summary>
        [DataMember]
        public float CongestionCoefficient
        {
            get
            {
                return Entity.CongestionCoefficient;
            }
            set
            {
                if ((Entity.CongestionCoefficient != value))
                {
                    this.SendPropertyChanging();
                    Entity.CongestionCoefficient = value;
                    this.SendPropertyChanged("CongestionCoefficient");
                }
            }
        }

        [DataMember]
        public float TravelDistanceAverage
        {
            get
            {
                return Entity.TravelDistanceAverage;
            }
            set
            {
                if ((Entity.TravelDistanceAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDistanceAverage = value;
                    this.SendPropertyChanged("TravelDistanceAverage");
                }
            }
        }

        /// <summary>
        /// An average stored separately from TravelTimeTotal. Nothing recalculates it when the
        /// total changes.
        /// </summary>
        [DataMember]
        public float TravelTimeAverage
        {
            get
            {
                return Entity.TravelTimeAverage;
            }
            set
            {
                if ((Entity.TravelTimeAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelTimeAverage = value;
                    this.SendPropertyChanged("TravelTimeAverage");
                }
            }
        }

        [DataMember]
        public float TravelSpeed
        {
            get
            {
                return Entity.TravelSpeed;
            }
            set
            {
                if ((Entity.TravelSpeed != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelSpeed = value;
                    this.SendPropertyChanged("TravelSpeed");
                }
            }
        }

        /// <summary>
        /// DesiredTripTime and TravelDelay are separate stored members. Neither is computed from
        /// the other or from TravelTimeAverage here.
        /// </summary>
        [DataMember]
        public float DesiredTripTime
        {
            get
            {
                return Entity.DesiredTripTime;
            }
            set
            {
                if ((Entity.DesiredTripTime != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredTripTime = value;
                    this.SendPropertyChanged("DesiredTripTime");
                }
            }
        }

        [DataMember]
        public float TravelDelay
        {
            get
            {
                return Entity.TravelDelay;
            }
            set
            {
                if ((Entity.TravelDelay != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDelay = value;
                    this.SendPropertyChanged("TravelDelay");
                }
            }
        }

        [DataMember]
        public float TravelDelayAverage
        {
            get
            {
                return Entity.TravelDelayAverage;
            }
            set
            {
                if ((Entity.TravelDelayAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDelayAverage = value;
                    this.SendPropertyChanged("TravelDelayAverage");
                }
            }
        }

        /// <summary>
        /// IdlingTimeAvg and RunningTimeAvg are stored independently. Their _rate and _pct
        /// counterparts further down are also separate fields.
        /// </summary>
        [DataMember]
        public float IdlingTimeAvg
        {
            get
            {
                return Entity.IdlingTimeAvg;
            }
            set
            {
                if ((Entity.IdlingTimeAvg != value))
                {
                    this.SendPropertyChanging();
                    Entity.IdlingTimeAvg = value;
                    this.SendPropertyChanged("IdlingTimeAvg");
                }
            }
        }

        [DataMember]
        public float RunningTimeAvg
        {
            get
            {
                return Entity.RunningTimeAvg;
            }
            set
            {
                if ((Entity.RunningTimeAvg != value))
                {
                    this.SendPropertyChanging();
                    Entity.RunningTimeAvg = value;
                    this.SendPropertyChanged("RunningTimeAvg");
                }
            }
        }
        
        [DataMember]
        public float TravelTimeIndex
        {
            get
            {
                return Entity.TravelTimeIndex;
            }
            set
            {
                if ((Entity.TravelTimeIndex != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelTimeIndex = value;
                    this.SendPropertyChanged("TravelTimeIndex");
                }
            }
        }
        
        /// <summary>
        /// The maximum and the average ratios are not checked against each other. For example, an
        /// average above the maximum is accepted.
        /// </summary>
        [DataMember]
        public float QueueStorageRatioMaximum
        {
            get
            {
                return Entity.QueueStorageRatioMaximum;
            }
            set
            {
                if ((Entity.QueueStorageRatioMaximum != value))
                {
                    this.SendPropertyChanging();
                    Entity.QueueStorageRatioMaximum = value;
                    this.SendPropertyChanged("QueueStorageRatioMaximum");
                }
            }
        }

        [DataMember]
        public float QueueStorageRatioAverage
        {
            get
            {
                return Entity.QueueStorageRatioAverage;
            }
            set
            {
                if ((Entity.QueueStorageRatioAverage != value))
                {
                    this.SendPropertyChanging();
                    Entity.QueueStorageRatioAverage = value;
                    this.SendPropertyChanged("QueueStorageRatioAverage");
                }
            }
        }
                
        /// <summary>
        /// The int is passed through unchecked. This class does not map it to any grade or label.
        /// </summary>
        [DataMember]
        public int LevelOfService
        {
            get
            {
                return Entity.LevelOfService;
            }
            set
            {
                if ((Entity.LevelOfService != value))
                {
                    this.SendPropertyChanging();
                    Entity.LevelOfService = value;
                    this.SendPropertyChanged("LevelOfService");
                }
            }
        }

        /// <summary>
        /// Each _rate member is its own stored value. No _rate property is computed from its base
        /// property here.
        /// </summary>
        [DataMember]
        public float OperatingCost_rate
        {
            get
            {
                return Entity.OperatingCost_rate;
            }
            set
            {
                if ((Entity.OperatingCost_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.OperatingCost_rate = value;
                    this.SendPropertyChanged("OperatingCost_rate");
                }
            }
        }        

        [DataMember]
        public float TravelTimeAverage_rate
        {
            get
            {
                return Entity.TravelTimeAverage_rate;
            }
            set
            {
                if ((Entity.TravelTimeAverage_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelTimeAverage_rate = value;
                    this.SendPropertyChanged("TravelTimeAverage_rate");
                }
            }
        }        

        /// <summary>
        /// The DataMember has no explicit Name, so the serialized member name is the property name
        /// exactly as spelled. Renaming the property would change the data contract and stop
        /// earlier serialized data from mapping onto it.
        /// </summary>
        [DataMember]
        public float IdlingTimeAvgerage_rate
        {
            get
            {
                return Entity.IdlingTimeAvgerage_rate;
            }
            set
            {
                if ((Entity.IdlingTimeAvgerage_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.IdlingTimeAvgerage_rate = value;
                    this.SendPropertyChanged("IdlingTimeAvgerage_rate");
                }
            }
        }        

        /// <summary>
        /// The _pct values are stored as supplied, with no scaling between them and the _rate
        /// values.
        /// </summary>
        [DataMember]
        public float IdlingTimeAvgerage_pct
        {
            get
            {
                return Entity.IdlingTimeAvgerage_pct;
            }
            set
            {
                if ((Entity.IdlingTimeAvgerage_pct != value))
                {
                    this.SendPropertyChanging();
                    Entity.IdlingTimeAvgerage_pct = value;
                    this.SendPropertyChanged("IdlingTimeAvgerage_pct");
                }
            }
        }
        
        /// <summary>
        /// Spelled the same way as the idling members above. The serialized name follows the
        /// property name, so the spelling is part of the contract.
        /// </summary>
        [DataMember]
        public float RunningTimeAvgerage_rate
        {
            get
            {
                return Entity.RunningTimeAvgerage_rate;
            }
            set
            {
                if ((Entity.RunningTimeAvgerage_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.RunningTimeAvgerage_rate = value;
                    this.SendPropertyChanged("RunningTimeAvgerage_rate");
                }
            }
        }
        
        [DataMember]
        public float RunningTimeAvgerage_pct
        {
            get
            {
                return Entity.RunningTimeAvgerage_pct;
            }
            set
            {
                if ((Entity.RunningTimeAvgerage_pct != value))
                {
                    this.SendPropertyChanging();
                    Entity.RunningTimeAvgerage_pct = value;
                    this.SendPropertyChanged("RunningTimeAvgerage_pct");
                }
            }
        }
        
        /// <summary>
        /// A pass-through like the other _rate members. It is not derived from DesiredTripTime.
        /// </summary>
        [DataMember]
        public float DesiredTripTime_rate
        {
            get
            {
                return Entity.DesiredTripTime_rate;
            }
            set
            {
                if ((Entity.DesiredTripTime_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.DesiredTripTime_rate = value;
                    this.SendPropertyChanged("DesiredTripTime_rate");
                }
            }
        }

        [DataMember]
        public float TravelDelay_rate
        {
            get
            {
                return Entity.TravelDelay_rate;
            }
            set
            {
                if ((Entity.TravelDelay_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDelay_rate = value;
                    this.SendPropertyChanged("TravelDelay_rate");
                }
            }
        }

        /// <summary>
        /// TravelDelay_pct is independent of TravelDelay and TravelDelay_rate. Each raises its own
        /// change events.
        /// </summary>
        [DataMember]
        public float TravelDelay_pct
        {
            get
            {
                return Entity.TravelDelay_pct;
            }
            set
            {
                if ((Entity.TravelDelay_pct != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDelay_pct = value;
                    this.SendPropertyChanged("TravelDelay_pct");
                }
            }
        }

        [DataMember]
        public float TravelDelayAverage_rate
        {
            get
            {
                return Entity.TravelDelayAverage_rate;
            }
            set
            {
                if ((Entity.TravelDelayAverage_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.TravelDelayAverage_rate = value;
                    this.SendPropertyChanged("TravelDelayAverage_rate");
                }
            }
        }
        
        /// <summary>
        /// A stored float that this class does not compute from StopRate.
        /// </summary>
        [DataMember]
        public float StopRate_rate
        {
            get
            {
                return Entity.StopRate_rate;
            }
            set
            {
                if ((Entity.StopRate_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.StopRate_rate = value;
                    this.SendPropertyChanged("StopRate_rate");
                }
            }
        }
        
        /// <summary>
        /// Fuel and emission rates follow the same compare-notify-write pattern. None is derived
        /// here from the matching total.
        /// </summary>
        [DataMember]
        public float FuelConsumption_rate
        {
            get
            {
                return Entity.FuelConsumption_rate;
            }
            set
            {
                if ((Entity.FuelConsumption_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.FuelConsumption_rate = value;
                    this.SendPropertyChanged("FuelConsumption_rate");
                }
            }
        }

        [DataMember]
        public float CarbonDioxide_rate
        {
            get
            {
                return Entity.CarbonDioxide_rate;
            }
            set
            {
                if ((Entity.CarbonDioxide_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.CarbonDioxide_rate = value;
                    this.SendPropertyChanged("CarbonDioxide_rate");
                }
            }
        }
        
        [DataMember]
        public float Hydrocarbons_rate
        {
            get
            {
                return Entity.Hydrocarbons_rate;
            }
            set
            {
                if ((Entity.Hydrocarbons_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.Hydrocarbons_rate = value;
                    this.SendPropertyChanged("Hydrocarbons_rate");
                }
            }
        }

        [DataMember]
        public float CarbonMonoxide_rate
        {
            get
            {
                return Entity.CarbonMonoxide_rate;
            }
            set
            {
                if ((Entity.CarbonMonoxide_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.CarbonMonoxide_rate = value;
                    this.SendPropertyChanged("CarbonMonoxide_rate");
                }
            }
        }
        
        [DataMember]
        public float Nox_rate
        {
            get
            {
                return Entity.Nox_rate;
            }
            set
            {
                if ((Entity.Nox_rate != value))
                {
                    this.SendPropertyChanging();
                    Entity.Nox_rate = value;
                    this.SendPropertyChanged("Nox_rate");
                }
            }
        }
        
        /// <summary>
        /// Stored as given. It is not computed from FuelConsumptionTotal or TravelDistanceTotal at
        /// this layer.
        /// </summary>
        [DataMember]
        public float FuelEconomy
        {
            get
            {
                return Entity.FuelEconomy;
            }
            set
            {
                if ((Entity.FuelEconomy != value))
                {
                    this.SendPropertyChanging();
                    Entity.FuelEconomy = value;
                    this.SendPropertyChanged("FuelEconomy");
                }
            }
        }

        /// <summary>
        /// Min_dx_percent and Max_dx_percent are not checked against each other. A minimum larger
        /// than the maximum is accepted.
        /// </summary>
        [DataMember]
        public float Min_dx_percent
        {
            get
            {
                return Entity.Min_dx_percent;
            }
            set
            {
                if ((Entity.Min_dx_percent != value))
                {
                    this.SendPropertyChanging();
                    Entity.Min_dx_percent = value;
                    this.SendPropertyChanged("Min_dx_percent");
                }
            }
        }

        [DataMember]
        public float Max_dx_percent
        {
            get
            {
                return Entity.Max_dx_percent;
            }
            set
            {
                if ((Entity.Max_dx_percent != value))
                {
                    this.SendPropertyChanging();
                    Entity.Max_dx_percent = value;
                    this.SendPropertyChanged("Max_dx_percent");
                }
            }
        }

        /// <summary>
        /// The _prev and _prev2 members are plain stored values. Nothing here shifts Max_dx_percent
        /// into them when it changes, so any rolling of these values must be done by the caller.
        /// </summary>
        [DataMember]
        public float Max_dx_percent_prev
        {
            get
            {
                return Entity.Max_dx_percent_prev;
            }
            set
            {
                if ((Entity.Max_dx_percent_prev != value))
                {
                    this.SendPropertyChanging();
                    Entity.Max_dx_percent_prev = value;
                    this.SendPropertyChanged("Max_dx_percent_prev");
                }
            }
        }

        [DataMember]
        public float Max_dx_percent_prev2
        {
            get
            {
                return Entity.Max_dx_percent_prev2;
            }
            set
            {
                if ((Entity.Max_dx_percent_prev2 != value))
                {
                    this.SendPropertyChanging();
                    Entity.Max_dx_percent_prev2 = value;
                    this.SendPropertyChanged("Max_dx_percent_prev2");
                }
            }
        }

        /// <summary>
        /// Capacity_effective and Practical_spare_capacity are stored independently, and neither is
        /// derived here.
        /// </summary>
        [DataMember]
        public float Capacity_effective
        {
            get
            {
                return Entity.Capacity_effective;
            }
            set
            {
                if ((Entity.Capacity_effective != value))
                {
                    this.SendPropertyChanging();
                    Entity.Capacity_effective = value;
                    this.SendPropertyChanged("Capacity_effective");
                }
            }
        }

        [DataMember]
        public float Practical_spare_capacity
        {
            get
            {
                return Entity.Practical_spare_capacity;
            }
            set
            {
                if ((Entity.Practical_spare_capacity != value))
                {
                    this.SendPropertyChanging();
                    Entity.Practical_spare_capacity = value;
                    this.SendPropertyChanged("Practical_spare_capacity");
                }
            }
        }

        /// <summary>
        /// A stored float with the same compare-notify-write pattern. It is the last scalar
        /// DataMember.
        /// </summary>
        [DataMember]
        public float NwModel_vari_index
        {
            get
            {
                return Entity.NwModel_vari_index;
            }
            set
            {
                if ((Entity.NwModel_vari_index != value))
                {
                    this.SendPropertyChanging();
                    Entity.NwModel_vari_index = value;
                    this.SendPropertyChanged("NwModel_vari_index");
                }
            }
        }
        
        /// <summary>
        /// Not a DataMember, so the parent reference is not serialized. It is linked through this
        /// setter rather than rebuilt on deserialization.
        /// </summary>
        public NetworkOutput NetworkOutput
        {
            get
            {
                return this._NetworkOutput;
            }
            set
            {
                // Compares wrapper references, so wrapping the same parent entity in a different
                // NetworkOutput wrapper still counts as a change.
                if ((this._NetworkOutput != value))
                {
                    this.SendPropertyChanging();
                    NetworkOutput oldNetworkOutput = this._NetworkOutput;
                    // Detaching from the old parent clears both levels. First the entity's
                    // back-reference and the old parent entity's collection entry are cleared,
                    // then this wrapper is removed from the old parent wrapper's set. The field is
                    // nulled before that last removal, so at that point this wrapper no longer
                    // points at the old parent.
                    if ((oldNetworkOutput != null))
                    {
                        Entity.NetworkOutput = null;
                        oldNetworkOutput.Entity.Output_network_vehicles.Remove(Entity);
                        this._NetworkOutput = null;
                        oldNetworkOutput.Output_network_vehicles.Remove(this);
                    }
                    this._NetworkOutput = value;
                    // Assigning null stops after the detach, leaving the object with no parent at
                    // either level.
                    if ((value != null))
                    {
                        // Any other wrapper in the new parent's set that holds this same entity is
                        // removed before adding this one. That keeps exactly one wrapper per
                        // entity in the parent's set. For example, if a wrapper created earlier
                        // from the same entity is already present, it is replaced by this one.
                        value.Output_network_vehicles.RemoveWhere(o => o.Entity == Entity);
                        value.Output_network_vehicles.Add(this);
                        // The entity-level link is made only when it is not already in place. That
                        // avoids adding the entity a second time to the parent entity's collection
                        // when the entities were already related, for example during the lazy
                        // child load on the parent.
                        if ((Entity.NetworkOutput != value.Entity))
                        {
                            Entity.NetworkOutput = value.Entity;
                            value.Entity.Output_network_vehicles.Add(Entity);
                        }
                    }
                    // Fired once at the end, after both levels are consistent. A move from parent
                    // A to parent B therefore produces one changing/changed pair, not two.
                    this.SendPropertyChanged("NetworkOutput");
                }
            }
        }

        /// <summary>
        /// EmitDefaultValue is false, but the getter creates the set on demand and never returns
        /// null. Reading it during serialization therefore triggers the lazy load below.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Output_network_vehicle_mc> Output_network_vehicle_mcs
        {
            get
            {
                // The load runs only on the first read. Later reads return the same set, so entity
                // children added afterwards are not wrapped automatically.
                if ((_Output_network_vehicle_mcs == null))
                {
                    _Output_network_vehicle_mcs = new HashSet<Output_network_vehicle_mc>();
                    // The set is assigned before loading, so any code reached during the load that
                    // reads this property sees the new set and does not start a second load.
                    this.LoadOutput_network_vehicle_mcs();
                }
                return _Output_network_vehicle_mcs;
            }
        }
        
        /// <summary>
        /// Private and called only from the getter above. Because the set has just been created
        /// empty there, currentEntities is empty on that call, and every child entity gets a
        /// wrapper.
        /// </summary>
        private void LoadOutput_network_vehicle_mcs()
        {
            // With no Entity there is nothing to enumerate, so the set stays empty.
            if ((Entity != null))
            {
                // Snapshots the entities already wrapped, so a child entity that already has a
                // wrapper in the set is not wrapped a second time.
                var currentEntities = _Output_network_vehicle_mcs.Select(o => o.Entity).ToList();
                // ToList copies the matching children before the loop starts. Assignments inside
                // the loop that alter Entity.Output_network_vehicle_mcs therefore cannot disturb
                // the enumeration. Contains checks each child against the whole snapshot list.
                foreach (var e in Entity.Output_network_vehicle_mcs.Where(e => !currentEntities.Contains(e)).ToList())
                {
                    var eWrapper = new Output_network_vehicle_mc(e);
                    // This method never adds eWrapper to _Output_network_vehicle_mcs directly. The
                    // new wrapper's link to this parent is made only through this assignment.
                    eWrapper.Output_network_vehicle = this;
                }
            }
        }
        
        /// <summary>
        /// Only assigns obj's parent reference. It does not touch this wrapper's set itself, and a
        /// null obj throws NullReferenceException at the assignment.
        /// </summary>
        public void AddOutput_network_vehicle_mc(Output_network_vehicle_mc obj)
        {
            obj.Output_network_vehicle = this;
        }
        
        /// <summary>
        /// Only replaces Entity. _NetworkOutput and _Output_network_vehicle_mcs keep whatever they
        /// held, which on a freshly constructed or deserializing object is null.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_network_vehicle entity = null)
        {
            this.Entity = ((entity == null) 
                        ? new AlroVex.SI.Entities.ProjectDB.Output_network_vehicle()
                        : entity);
        }
        
        /// <summary>
        /// Runs before any serialized member is assigned. The data contract serializer does not
        /// call a constructor, so without this Entity would be null and the first DataMember setter
        /// would throw. EditorBrowsable(Never) hides it from code completion, although it stays
        /// public.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }
    }
}
