/*
 * Wraps one ProjectDB Output_network_vehicle_mc entity and exposes its columns as data-contract
 * properties that raise change notifications. Every scalar property reads and writes straight
 * through the private _Entity field, so that entity is the only store for those values. Each
 * setter raises PropertyChanging, writes, then raises PropertyChanged, and does nothing at all
 * when the new value equals the stored one. The Output_network_vehicle property is held on the
 * wrapper itself and, when set, keeps the parent and child links in step at both the wrapper level
 * and the entity level. Both constructors and the OnDeserializing hook go through Initialize, so
 * an entity exists before any property is touched.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlroVex.SI.Entities;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the serializer write each instance once, so an instance reached more than
    /// once in a graph is later written as a reference back to that first copy.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Output_network_vehicle_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Internal handle to the wrapped entity. Its setter swaps the whole backing object without
        /// raising any notification. Every scalar property dereferences it, so a null here makes
        /// each of them throw NullReferenceException.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc Entity
        {
            get { return this._Entity; }
            set { this._Entity = value; }
        }

        /// <summary>
        /// Starts with a new, empty entity, so every property reads whatever initial value that
        /// entity gives it until it is set.
        /// </summary>
        public Output_network_vehicle_mc() { Initialize(); }
        /// <summary>
        /// Keeps a reference to the given entity, so later sets on this wrapper change that same
        /// object. A null argument falls back to a fresh entity through Initialize.
        /// </summary>
        public Output_network_vehicle_mc(Entities.ProjectDB.Output_network_vehicle_mc entity) { Initialize(entity); }

        /// <summary>
        /// Raised before a property's stored value changes, always with the shared empty-name args.
        /// Listeners therefore learn that something is about to change, but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // An event with no subscribers is null, so this check keeps a wrapper with no
            // listeners from throwing.
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Raised after the write with the property's name as a string literal. That literal must
        /// match the property name exactly, as spelled, for a binding on it to refresh.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // A new args object is made on each call, unlike the changing event, because each
                // one carries a different name.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Sole store for every scalar value; it is replaced by Initialize and by the Entity
        /// setter.
        /// </summary>
        private AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc _Entity;
        /// <summary>
        /// Static and shared by all instances. It only ever carries an empty name, so one object
        /// serves every PropertyChanging call.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Marked as the key; like the other scalars, it is held only on the entity.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(), global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        public int Output_network_vehicle_mc_id
        {
            get { return Entity.Output_network_vehicle_mc_id; }
            // Every scalar setter follows this pattern: compare with the stored value, and only if
            // it differs, raise Changing, write to the entity, then raise Changed. Assigning the
            // current value, for example 5 when 5 is stored, writes nothing and raises no events.
            set { if ((Entity.Output_network_vehicle_mc_id != value)) { SendPropertyChanging(); Entity.Output_network_vehicle_mc_id = value; SendPropertyChanged("Output_network_vehicle_mc_id"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Output_network_vehicle_id
        {
            get { return Entity.Output_network_vehicle_id; }
            // Plain int passed to and from the entity. This setter does not touch the
            // Output_network_vehicle navigation property, and setting that property does not
            // change this id, so neither updates the other here.
            set { if ((Entity.Output_network_vehicle_id != value)) { SendPropertyChanging(); Entity.Output_network_vehicle_id = value; SendPropertyChanged("Output_network_vehicle_id"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MC_class
        {
            get { return Entity.MC_class; }
            // Int equality decides the change: any different number, including a negative one, is
            // written, and no range is checked.
            set { if ((Entity.MC_class != value)) { SendPropertyChanging(); Entity.MC_class = value; SendPropertyChanged("MC_class"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int DesiredSpeedMethod
        {
            get { return Entity.DesiredSpeedMethod; }
            // Stored as a raw int; this class applies no mapping or validation to it.
            set { if ((Entity.DesiredSpeedMethod != value)) { SendPropertyChanging(); Entity.DesiredSpeedMethod = value; SendPropertyChanged("DesiredSpeedMethod"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DesiredSpeed
        {
            get { return Entity.DesiredSpeed; }
            // Float fields compare with !=, so 0f and -0f count as equal, and switching between
            // them writes nothing. A stored NaN compares unequal to everything, so assigning NaN
            // again raises both events every time.
            set { if ((Entity.DesiredSpeed != value)) { SendPropertyChanging(); Entity.DesiredSpeed = value; SendPropertyChanged("DesiredSpeed"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float ArrivalFlowTotal
        {
            get { return Entity.ArrivalFlowTotal; }
            // Example: with 120.5 stored, assigning 120.5 does nothing, while assigning 121 fires
            // Changing with an empty name, stores 121, then fires Changed with ArrivalFlowTotal.
            set { if ((Entity.ArrivalFlowTotal != value)) { SendPropertyChanging(); Entity.ArrivalFlowTotal = value; SendPropertyChanged("ArrivalFlowTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DemandFlowTotal
        {
            get { return Entity.DemandFlowTotal; }
            set { if ((Entity.DemandFlowTotal != value)) { SendPropertyChanging(); Entity.DemandFlowTotal = value; SendPropertyChanged("DemandFlowTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DegreeSaturation
        {
            get { return Entity.DegreeSaturation; }
            // Nothing here is derived: the getter returns whatever the entity holds and computes
            // nothing from other fields.
            set { if ((Entity.DegreeSaturation != value)) { SendPropertyChanging(); Entity.DegreeSaturation = value; SendPropertyChanged("DegreeSaturation"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayControlTotal
        {
            get { return Entity.DelayControlTotal; }
            set { if ((Entity.DelayControlTotal != value)) { SendPropertyChanging(); Entity.DelayControlTotal = value; SendPropertyChanged("DelayControlTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayControlAverage
        {
            get { return Entity.DelayControlAverage; }
            // Notification goes out after the write, so a PropertyChanged handler that reads this
            // property sees the new value, while a PropertyChanging handler still sees the old
            // one.
            set { if ((Entity.DelayControlAverage != value)) { SendPropertyChanging(); Entity.DelayControlAverage = value; SendPropertyChanged("DelayControlAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayControlAverageWorstLane
        {
            get { return Entity.DelayControlAverageWorstLane; }
            set { if ((Entity.DelayControlAverageWorstLane != value)) { SendPropertyChanging(); Entity.DelayControlAverageWorstLane = value; SendPropertyChanged("DelayControlAverageWorstLane"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayControlAverageWorstMovement
        {
            get { return Entity.DelayControlAverageWorstMovement; }
            set { if ((Entity.DelayControlAverageWorstMovement != value)) { SendPropertyChanging(); Entity.DelayControlAverageWorstMovement = value; SendPropertyChanged("DelayControlAverageWorstMovement"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayGeometricAverage
        {
            get { return Entity.DelayGeometricAverage; }
            set { if ((Entity.DelayGeometricAverage != value)) { SendPropertyChanging(); Entity.DelayGeometricAverage = value; SendPropertyChanged("DelayGeometricAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DelayStoplineAverage
        {
            get { return Entity.DelayStoplineAverage; }
            set { if ((Entity.DelayStoplineAverage != value)) { SendPropertyChanging(); Entity.DelayStoplineAverage = value; SendPropertyChanged("DelayStoplineAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float StopsTotal
        {
            get { return Entity.StopsTotal; }
            // Each setter stands alone: changing StopsTotal does not recalculate StopRate or any
            // other related figure held on the entity.
            set { if ((Entity.StopsTotal != value)) { SendPropertyChanging(); Entity.StopsTotal = value; SendPropertyChanged("StopsTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float StopRate
        {
            get { return Entity.StopRate; }
            set { if ((Entity.StopRate != value)) { SendPropertyChanging(); Entity.StopRate = value; SendPropertyChanged("StopRate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float ProportionQueued
        {
            get { return Entity.ProportionQueued; }
            set { if ((Entity.ProportionQueued != value)) { SendPropertyChanging(); Entity.ProportionQueued = value; SendPropertyChanged("ProportionQueued"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float PerformanceIndex
        {
            get { return Entity.PerformanceIndex; }
            set { if ((Entity.PerformanceIndex != value)) { SendPropertyChanging(); Entity.PerformanceIndex = value; SendPropertyChanged("PerformanceIndex"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDistanceTotal
        {
            get { return Entity.TravelDistanceTotal; }
            set { if ((Entity.TravelDistanceTotal != value)) { SendPropertyChanging(); Entity.TravelDistanceTotal = value; SendPropertyChanged("TravelDistanceTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelTimeTotal
        {
            get { return Entity.TravelTimeTotal; }
            set { if ((Entity.TravelTimeTotal != value)) { SendPropertyChanging(); Entity.TravelTimeTotal = value; SendPropertyChanged("TravelTimeTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float OperatingCostTotal
        {
            get { return Entity.OperatingCostTotal; }
            // Values are single-precision floats, so large totals keep only about seven
            // significant digits; for example, 16777217 stored here reads back as 16777216.
            set { if ((Entity.OperatingCostTotal != value)) { SendPropertyChanging(); Entity.OperatingCostTotal = value; SendPropertyChanged("OperatingCostTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float FuelConsumptionTotal
        {
            get { return Entity.FuelConsumptionTotal; }
            set { if ((Entity.FuelConsumptionTotal != value)) { SendPropertyChanging(); Entity.FuelConsumptionTotal = value; SendPropertyChanged("FuelConsumptionTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CarbonDioxideTotal
        {
            get { return Entity.CarbonDioxideTotal; }
            set { if ((Entity.CarbonDioxideTotal != value)) { SendPropertyChanging(); Entity.CarbonDioxideTotal = value; SendPropertyChanged("CarbonDioxideTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float HydrocarbonsTotal
        {
            get { return Entity.HydrocarbonsTotal; }
            set { if ((Entity.HydrocarbonsTotal != value)) { SendPropertyChanging(); Entity.HydrocarbonsTotal = value; SendPropertyChanged("HydrocarbonsTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CarbonMonoxideTotal
        {
            get { return Entity.CarbonMonoxideTotal; }
            set { if ((Entity.CarbonMonoxideTotal != value)) { SendPropertyChanging(); Entity.CarbonMonoxideTotal = value; SendPropertyChanged("CarbonMonoxideTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float NoxTotal
        {
            get { return Entity.NoxTotal; }
            set { if ((Entity.NoxTotal != value)) { SendPropertyChanging(); Entity.NoxTotal = value; SendPropertyChanged("NoxTotal"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float SpeedEfficiency
        {
            get { return Entity.SpeedEfficiency; }
            set { if ((Entity.SpeedEfficiency != value)) { SendPropertyChanging(); Entity.SpeedEfficiency = value; SendPropertyChanged("SpeedEfficiency"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int SpeedEfficiencyFlag
        {
            get { return Entity.SpeedEfficiencyFlag; }
            // An int like the identifiers, so it is stored and compared exactly as given.
            set { if ((Entity.SpeedEfficiencyFlag != value)) { SendPropertyChanging(); Entity.SpeedEfficiencyFlag = value; SendPropertyChanged("SpeedEfficiencyFlag"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CongestionCoefficient
        {
            get { return Entity.CongestionCoefficient; }
            set { if ((Entity.CongestionCoefficient != value)) { SendPropertyChanging(); Entity.CongestionCoefficient = value; SendPropertyChanged("CongestionCoefficient"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDistanceAverage
        {
            get { return Entity.TravelDistanceAverage; }
            set { if ((Entity.TravelDistanceAverage != value)) { SendPropertyChanging(); Entity.TravelDistanceAverage = value; SendPropertyChanged("TravelDistanceAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelTimeAverage
        {
            get { return Entity.TravelTimeAverage; }
            set { if ((Entity.TravelTimeAverage != value)) { SendPropertyChanging(); Entity.TravelTimeAverage = value; SendPropertyChanged("TravelTimeAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelSpeed
        {
            get { return Entity.TravelSpeed; }
            set { if ((Entity.TravelSpeed != value)) { SendPropertyChanging(); Entity.TravelSpeed = value; SendPropertyChanged("TravelSpeed"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DesiredTripTime
        {
            get { return Entity.DesiredTripTime; }
            set { if ((Entity.DesiredTripTime != value)) { SendPropertyChanging(); Entity.DesiredTripTime = value; SendPropertyChanged("DesiredTripTime"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDelay
        {
            get { return Entity.TravelDelay; }
            set { if ((Entity.TravelDelay != value)) { SendPropertyChanging(); Entity.TravelDelay = value; SendPropertyChanged("TravelDelay"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDelayAverage
        {
            get { return Entity.TravelDelayAverage; }
            set { if ((Entity.TravelDelayAverage != value)) { SendPropertyChanging(); Entity.TravelDelayAverage = value; SendPropertyChanged("TravelDelayAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float IdlingTimeAvg
        {
            get { return Entity.IdlingTimeAvg; }
            set { if ((Entity.IdlingTimeAvg != value)) { SendPropertyChanging(); Entity.IdlingTimeAvg = value; SendPropertyChanged("IdlingTimeAvg"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float RunningTimeAvg
        {
            get { return Entity.RunningTimeAvg; }
            set { if ((Entity.RunningTimeAvg != value)) { SendPropertyChanging(); Entity.RunningTimeAvg = value; SendPropertyChanged("RunningTimeAvg"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelTimeIndex
        {
            get { return Entity.TravelTimeIndex; }
            set { if ((Entity.TravelTimeIndex != value)) { SendPropertyChanging(); Entity.TravelTimeIndex = value; SendPropertyChanged("TravelTimeIndex"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float QueueStorageRatioMaximum
        {
            get { return Entity.QueueStorageRatioMaximum; }
            set { if ((Entity.QueueStorageRatioMaximum != value)) { SendPropertyChanging(); Entity.QueueStorageRatioMaximum = value; SendPropertyChanged("QueueStorageRatioMaximum"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float QueueStorageRatioAverage
        {
            get { return Entity.QueueStorageRatioAverage; }
            set { if ((Entity.QueueStorageRatioAverage != value)) { SendPropertyChanging(); Entity.QueueStorageRatioAverage = value; SendPropertyChanged("QueueStorageRatioAverage"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int LevelOfService
        {
            get { return Entity.LevelOfService; }
            // Held and compared as a plain int; this class applies no mapping or range to it.
            set { if ((Entity.LevelOfService != value)) { SendPropertyChanging(); Entity.LevelOfService = value; SendPropertyChanged("LevelOfService"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float OperatingCost_rate
        {
            get { return Entity.OperatingCost_rate; }
            set { if ((Entity.OperatingCost_rate != value)) { SendPropertyChanging(); Entity.OperatingCost_rate = value; SendPropertyChanged("OperatingCost_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelTimeAverage_rate
        {
            get { return Entity.TravelTimeAverage_rate; }
            set { if ((Entity.TravelTimeAverage_rate != value)) { SendPropertyChanging(); Entity.TravelTimeAverage_rate = value; SendPropertyChanged("TravelTimeAverage_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float IdlingTimeAvgerage_rate
        {
            get { return Entity.IdlingTimeAvgerage_rate; }
            // The name string passed to SendPropertyChanged repeats the property's spelling
            // exactly. If the property is renamed without editing this literal, bindings on the
            // new name stop getting updates.
            set { if ((Entity.IdlingTimeAvgerage_rate != value)) { SendPropertyChanging(); Entity.IdlingTimeAvgerage_rate = value; SendPropertyChanged("IdlingTimeAvgerage_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float IdlingTimeAvgerage_pct
        {
            get { return Entity.IdlingTimeAvgerage_pct; }
            set { if ((Entity.IdlingTimeAvgerage_pct != value)) { SendPropertyChanging(); Entity.IdlingTimeAvgerage_pct = value; SendPropertyChanged("IdlingTimeAvgerage_pct"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float RunningTimeAvgerage_rate
        {
            get { return Entity.RunningTimeAvgerage_rate; }
            set { if ((Entity.RunningTimeAvgerage_rate != value)) { SendPropertyChanging(); Entity.RunningTimeAvgerage_rate = value; SendPropertyChanged("RunningTimeAvgerage_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float RunningTimeAvgerage_pct
        {
            get { return Entity.RunningTimeAvgerage_pct; }
            set { if ((Entity.RunningTimeAvgerage_pct != value)) { SendPropertyChanging(); Entity.RunningTimeAvgerage_pct = value; SendPropertyChanged("RunningTimeAvgerage_pct"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float DesiredTripTime_rate
        {
            get { return Entity.DesiredTripTime_rate; }
            set { if ((Entity.DesiredTripTime_rate != value)) { SendPropertyChanging(); Entity.DesiredTripTime_rate = value; SendPropertyChanged("DesiredTripTime_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDelay_rate
        {
            get { return Entity.TravelDelay_rate; }
            set { if ((Entity.TravelDelay_rate != value)) { SendPropertyChanging(); Entity.TravelDelay_rate = value; SendPropertyChanged("TravelDelay_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDelay_pct
        {
            get { return Entity.TravelDelay_pct; }
            set { if ((Entity.TravelDelay_pct != value)) { SendPropertyChanging(); Entity.TravelDelay_pct = value; SendPropertyChanged("TravelDelay_pct"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float TravelDelayAverage_rate
        {
            get { return Entity.TravelDelayAverage_rate; }
            set { if ((Entity.TravelDelayAverage_rate != value)) { SendPropertyChanging(); Entity.TravelDelayAverage_rate = value; SendPropertyChanged("TravelDelayAverage_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float StopRate_rate
        {
            get { return Entity.StopRate_rate; }
            set { if ((Entity.StopRate_rate != value)) { SendPropertyChanging(); Entity.StopRate_rate = value; SendPropertyChanged("StopRate_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float FuelConsumption_rate
        {
            get { return Entity.FuelConsumption_rate; }
            set { if ((Entity.FuelConsumption_rate != value)) { SendPropertyChanging(); Entity.FuelConsumption_rate = value; SendPropertyChanged("FuelConsumption_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CarbonDioxide_rate
        {
            get { return Entity.CarbonDioxide_rate; }
            set { if ((Entity.CarbonDioxide_rate != value)) { SendPropertyChanging(); Entity.CarbonDioxide_rate = value; SendPropertyChanged("CarbonDioxide_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Hydrocarbons_rate
        {
            get { return Entity.Hydrocarbons_rate; }
            set { if ((Entity.Hydrocarbons_rate != value)) { SendPropertyChanging(); Entity.Hydrocarbons_rate = value; SendPropertyChanged("Hydrocarbons_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float CarbonMonoxide_rate
        {
            get { return Entity.CarbonMonoxide_rate; }
            set { if ((Entity.CarbonMonoxide_rate != value)) { SendPropertyChanging(); Entity.CarbonMonoxide_rate = value; SendPropertyChanged("CarbonMonoxide_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Nox_rate
        {
            get { return Entity.Nox_rate; }
            set { if ((Entity.Nox_rate != value)) { SendPropertyChanging(); Entity.Nox_rate = value; SendPropertyChanged("Nox_rate"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float FuelEconomy
        {
            get { return Entity.FuelEconomy; }
            set { if ((Entity.FuelEconomy != value)) { SendPropertyChanging(); Entity.FuelEconomy = value; SendPropertyChanged("FuelEconomy"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Capacity_effective
        {
            get { return Entity.Capacity_effective; }
            set { if ((Entity.Capacity_effective != value)) { SendPropertyChanging(); Entity.Capacity_effective = value; SendPropertyChanged("Capacity_effective"); } }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Practical_spare_capacity
        {
            get { return Entity.Practical_spare_capacity; }
            // Changes made directly on Entity, bypassing these setters, are visible through the
            // getters but raise no notification.
            set { if ((Entity.Practical_spare_capacity != value)) { SendPropertyChanging(); Entity.Practical_spare_capacity = value; SendPropertyChanged("Practical_spare_capacity"); } }
        }

        /// <summary>
        /// Shared setup for both constructors and the deserialization hook. The optional parameter
        /// lets one method cover both the empty case and the wrapping case.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc entity = null)
        {
            // Replaces any entity already held. It goes through the Entity property, so no
            // notifications are raised.
            Entity = entity ?? new AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc();
        }

        /// <summary>
        /// Parent wrapper reference, kept on the wrapper rather than read from the entity. It is
        /// not a data member, so serialization does not carry it and a deserialized instance starts
        /// with it null.
        /// </summary>
        private Output_network_vehicle _Output_network_vehicle;
        public Output_network_vehicle Output_network_vehicle
        {
            get { return _Output_network_vehicle; }
            set
            {
                // Reference equality: reassigning the same wrapper does nothing, but a different
                // wrapper around the same parent entity still counts as a change.
                if (!ReferenceEquals(_Output_network_vehicle, value))
                {
                    // Changing goes out before any link is touched, so handlers see the old parent
                    // still fully linked.
                    SendPropertyChanging();
                    var previousValue = _Output_network_vehicle;
                    // The old parent is unlinked at both levels. The entity's back-reference is
                    // cleared and the entity leaves the old parent entity's collection, then this
                    // wrapper leaves the old parent wrapper's collection.
                    if ((previousValue != null))
                    {
                        Entity.Output_network_vehicle = null;
                        previousValue.Entity.Output_network_vehicle_mcs.Remove(Entity);
                        // The field is cleared before the wrapper collection's Remove, so anything
                        // reached from that call that reads this property already sees no parent.
                        _Output_network_vehicle = null;
                        previousValue.Output_network_vehicle_mcs.Remove(this);
                    }
                    // Stored even when null. A null value stops here apart from the Changed
                    // notification, which leaves the child detached on both levels.
                    _Output_network_vehicle = value;
                    if ((value != null))
                    {
                        // Drops any other wrapper over this same entity from the new parent's
                        // collection before adding this one, so that collection holds one wrapper
                        // per entity. For example, two wrappers built over one loaded entity would
                        // otherwise both appear.
                        value.Output_network_vehicle_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_network_vehicle_mcs.Add(this);
                        // The entity side is linked only when it is not already. Otherwise a
                        // wrapper made over an entity whose parent is already set would call Add
                        // on the parent entity's collection a second time.
                        if (!ReferenceEquals(Entity.Output_network_vehicle, value.Entity))
                        {
                            Entity.Output_network_vehicle = value.Entity;
                            value.Entity.Output_network_vehicle_mcs.Add(Entity);
                        }
                    }
                    // Changed fires once, with the navigation property's name, after both sides
                    // are relinked.
                    SendPropertyChanged("Output_network_vehicle");
                }
            }
        }

        /// <summary>
        /// Runs before any data member is read back. DataContract deserialization creates the
        /// object without running a constructor, so without this hook Entity would be null and the
        /// first property setter would throw.
        /// </summary>
        [OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            // Creates the fresh entity that the deserialized values are written into.
            Initialize();
        }
    }
}
