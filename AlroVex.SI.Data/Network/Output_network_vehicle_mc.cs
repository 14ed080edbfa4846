using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_network_vehicle_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc>
    {
        public Output_network_vehicle_mc()
            : this(null)
        {
        }

        public Output_network_vehicle_mc(AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc entity)
            : base(entity)
        {
        }

        public float ArrivalFlowTotal { get => Entity.ArrivalFlowTotal; set => Set(Entity.ArrivalFlowTotal, value, v => Entity.ArrivalFlowTotal = v, nameof(ArrivalFlowTotal)); }
        public float CarbonDioxideTotal { get => Entity.CarbonDioxideTotal; set => Set(Entity.CarbonDioxideTotal, value, v => Entity.CarbonDioxideTotal = v, nameof(CarbonDioxideTotal)); }
        public float CarbonMonoxideTotal { get => Entity.CarbonMonoxideTotal; set => Set(Entity.CarbonMonoxideTotal, value, v => Entity.CarbonMonoxideTotal = v, nameof(CarbonMonoxideTotal)); }
        public float CongestionCoefficient { get => Entity.CongestionCoefficient; set => Set(Entity.CongestionCoefficient, value, v => Entity.CongestionCoefficient = v, nameof(CongestionCoefficient)); }
        public float DegreeSaturation { get => Entity.DegreeSaturation; set => Set(Entity.DegreeSaturation, value, v => Entity.DegreeSaturation = v, nameof(DegreeSaturation)); }
        public float DelayControlAverage { get => Entity.DelayControlAverage; set => Set(Entity.DelayControlAverage, value, v => Entity.DelayControlAverage = v, nameof(DelayControlAverage)); }
        public float DelayControlAverageWorstLane { get => Entity.DelayControlAverageWorstLane; set => Set(Entity.DelayControlAverageWorstLane, value, v => Entity.DelayControlAverageWorstLane = v, nameof(DelayControlAverageWorstLane)); }
        public float DelayControlAverageWorstMovement { get => Entity.DelayControlAverageWorstMovement; set => Set(Entity.DelayControlAverageWorstMovement, value, v => Entity.DelayControlAverageWorstMovement = v, nameof(DelayControlAverageWorstMovement)); }
        public float DelayControlTotal { get => Entity.DelayControlTotal; set => Set(Entity.DelayControlTotal, value, v => Entity.DelayControlTotal = v, nameof(DelayControlTotal)); }
        public float DelayGeometricAverage { get => Entity.DelayGeometricAverage; set => Set(Entity.DelayGeometricAverage, value, v => Entity.DelayGeometricAverage = v, nameof(DelayGeometricAverage)); }
        public float DelayStoplineAverage { get => Entity.DelayStoplineAverage; set => Set(Entity.DelayStoplineAverage, value, v => Entity.DelayStoplineAverage = v, nameof(DelayStoplineAverage)); }
        public float DemandFlowTotal { get => Entity.DemandFlowTotal; set => Set(Entity.DemandFlowTotal, value, v => Entity.DemandFlowTotal = v, nameof(DemandFlowTotal)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public float FuelConsumptionTotal { get => Entity.FuelConsumptionTotal; set => Set(Entity.FuelConsumptionTotal, value, v => Entity.FuelConsumptionTotal = v, nameof(FuelConsumptionTotal)); }
        public float FuelEconomy { get => Entity.FuelEconomy; set => Set(Entity.FuelEconomy, value, v => Entity.FuelEconomy = v, nameof(FuelEconomy)); }
        public float HydrocarbonsTotal { get => Entity.HydrocarbonsTotal; set => Set(Entity.HydrocarbonsTotal, value, v => Entity.HydrocarbonsTotal = v, nameof(HydrocarbonsTotal)); }
        public int LevelOfService { get => Entity.LevelOfService; set => Set(Entity.LevelOfService, value, v => Entity.LevelOfService = v, nameof(LevelOfService)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public float NoxTotal { get => Entity.NoxTotal; set => Set(Entity.NoxTotal, value, v => Entity.NoxTotal = v, nameof(NoxTotal)); }
        public float OperatingCostTotal { get => Entity.OperatingCostTotal; set => Set(Entity.OperatingCostTotal, value, v => Entity.OperatingCostTotal = v, nameof(OperatingCostTotal)); }
        public float PerformanceIndex { get => Entity.PerformanceIndex; set => Set(Entity.PerformanceIndex, value, v => Entity.PerformanceIndex = v, nameof(PerformanceIndex)); }
        public float ProportionQueued { get => Entity.ProportionQueued; set => Set(Entity.ProportionQueued, value, v => Entity.ProportionQueued = v, nameof(ProportionQueued)); }
        public float QueueStorageRatioMaximum { get => Entity.QueueStorageRatioMaximum; set => Set(Entity.QueueStorageRatioMaximum, value, v => Entity.QueueStorageRatioMaximum = v, nameof(QueueStorageRatioMaximum)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float StopRate { get => Entity.StopRate; set => Set(Entity.StopRate, value, v => Entity.StopRate = v, nameof(StopRate)); }
        public float StopsTotal { get => Entity.StopsTotal; set => Set(Entity.StopsTotal, value, v => Entity.StopsTotal = v, nameof(StopsTotal)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float TravelTimeTotal { get => Entity.TravelTimeTotal; set => Set(Entity.TravelTimeTotal, value, v => Entity.TravelTimeTotal = v, nameof(TravelTimeTotal)); }
        public int Output_network_vehicle_mc_id { get => Entity.Output_network_vehicle_mc_id; set => Set(Entity.Output_network_vehicle_mc_id, value, v => Entity.Output_network_vehicle_mc_id = v, nameof(Output_network_vehicle_mc_id)); }
        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
        public float CarbonDioxide_rate { get => Entity.CarbonDioxide_rate; set => Set(Entity.CarbonDioxide_rate, value, v => Entity.CarbonDioxide_rate = v, nameof(CarbonDioxide_rate)); }
        public float CarbonMonoxide_rate { get => Entity.CarbonMonoxide_rate; set => Set(Entity.CarbonMonoxide_rate, value, v => Entity.CarbonMonoxide_rate = v, nameof(CarbonMonoxide_rate)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DesiredTripTime { get => Entity.DesiredTripTime; set => Set(Entity.DesiredTripTime, value, v => Entity.DesiredTripTime = v, nameof(DesiredTripTime)); }
        public float DesiredTripTime_rate { get => Entity.DesiredTripTime_rate; set => Set(Entity.DesiredTripTime_rate, value, v => Entity.DesiredTripTime_rate = v, nameof(DesiredTripTime_rate)); }
        public float FuelConsumption_rate { get => Entity.FuelConsumption_rate; set => Set(Entity.FuelConsumption_rate, value, v => Entity.FuelConsumption_rate = v, nameof(FuelConsumption_rate)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public float IdlingTimeAvg { get => Entity.IdlingTimeAvg; set => Set(Entity.IdlingTimeAvg, value, v => Entity.IdlingTimeAvg = v, nameof(IdlingTimeAvg)); }
        public float IdlingTimeAvgerage_pct { get => Entity.IdlingTimeAvgerage_pct; set => Set(Entity.IdlingTimeAvgerage_pct, value, v => Entity.IdlingTimeAvgerage_pct = v, nameof(IdlingTimeAvgerage_pct)); }
        public float IdlingTimeAvgerage_rate { get => Entity.IdlingTimeAvgerage_rate; set => Set(Entity.IdlingTimeAvgerage_rate, value, v => Entity.IdlingTimeAvgerage_rate = v, nameof(IdlingTimeAvgerage_rate)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float OperatingCost_rate { get => Entity.OperatingCost_rate; set => Set(Entity.OperatingCost_rate, value, v => Entity.OperatingCost_rate = v, nameof(OperatingCost_rate)); }
        public int Output_network_vehicle_id { get => Entity.Output_network_vehicle_id; set => Set(Entity.Output_network_vehicle_id, value, v => Entity.Output_network_vehicle_id = v, nameof(Output_network_vehicle_id)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float QueueStorageRatioAverage { get => Entity.QueueStorageRatioAverage; set => Set(Entity.QueueStorageRatioAverage, value, v => Entity.QueueStorageRatioAverage = v, nameof(QueueStorageRatioAverage)); }
        public float RunningTimeAvg { get => Entity.RunningTimeAvg; set => Set(Entity.RunningTimeAvg, value, v => Entity.RunningTimeAvg = v, nameof(RunningTimeAvg)); }
        public float RunningTimeAvgerage_pct { get => Entity.RunningTimeAvgerage_pct; set => Set(Entity.RunningTimeAvgerage_pct, value, v => Entity.RunningTimeAvgerage_pct = v, nameof(RunningTimeAvgerage_pct)); }
        public float RunningTimeAvgerage_rate { get => Entity.RunningTimeAvgerage_rate; set => Set(Entity.RunningTimeAvgerage_rate, value, v => Entity.RunningTimeAvgerage_rate = v, nameof(RunningTimeAvgerage_rate)); }
        public float StopRate_rate { get => Entity.StopRate_rate; set => Set(Entity.StopRate_rate, value, v => Entity.StopRate_rate = v, nameof(StopRate_rate)); }
        public float TravelDelay { get => Entity.TravelDelay; set => Set(Entity.TravelDelay, value, v => Entity.TravelDelay = v, nameof(TravelDelay)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDelayAverage_rate { get => Entity.TravelDelayAverage_rate; set => Set(Entity.TravelDelayAverage_rate, value, v => Entity.TravelDelayAverage_rate = v, nameof(TravelDelayAverage_rate)); }
        public float TravelDelay_pct { get => Entity.TravelDelay_pct; set => Set(Entity.TravelDelay_pct, value, v => Entity.TravelDelay_pct = v, nameof(TravelDelay_pct)); }
        public float TravelDelay_rate { get => Entity.TravelDelay_rate; set => Set(Entity.TravelDelay_rate, value, v => Entity.TravelDelay_rate = v, nameof(TravelDelay_rate)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }
        public float TravelTimeAverage_rate { get => Entity.TravelTimeAverage_rate; set => Set(Entity.TravelTimeAverage_rate, value, v => Entity.TravelTimeAverage_rate = v, nameof(TravelTimeAverage_rate)); }

        internal Output_network_vehicle _Output_network_vehicle;

        public Output_network_vehicle Output_network_vehicle
        {
            get => _Output_network_vehicle;
            set
            {
                if (_Output_network_vehicle == value)
                    return;
                SendPropertyChanging();
                if (_Output_network_vehicle != null)
                {
                    _Output_network_vehicle.Entity.Output_network_vehicle_mcs.Remove(Entity);
                    _Output_network_vehicle.Output_network_vehicle_mcs.Remove(this);
                }
                _Output_network_vehicle = value;
                Entity.Output_network_vehicle = value?.Entity;
                if (value != null)
                {
                    value.Output_network_vehicle_mcs.Add(this);
                    if (!value.Entity.Output_network_vehicle_mcs.Contains(Entity))
                        value.Entity.Output_network_vehicle_mcs.Add(Entity);
                }
                SendPropertyChanged(nameof(Output_network_vehicle));
            }
        }
    }
}
