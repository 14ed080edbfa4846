using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_network_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Output_network_vehicle>
    {
        public Output_network_vehicle()
            : this(null)
        {
        }

        public Output_network_vehicle(AlroVex.SI.Entities.ProjectDB.Output_network_vehicle entity)
            : base(entity)
        {
        }

        public float ArrivalFlow_HV_pct { get => Entity.ArrivalFlow_HV_pct; set => Set(Entity.ArrivalFlow_HV_pct, value, v => Entity.ArrivalFlow_HV_pct = v, nameof(ArrivalFlow_HV_pct)); }
        public float ArrivalFlowTotal { get => Entity.ArrivalFlowTotal; set => Set(Entity.ArrivalFlowTotal, value, v => Entity.ArrivalFlowTotal = v, nameof(ArrivalFlowTotal)); }
        public float Capacity_effective { get => Entity.Capacity_effective; set => Set(Entity.Capacity_effective, value, v => Entity.Capacity_effective = v, nameof(Capacity_effective)); }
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
        public float DemandFlow_HV_pct { get => Entity.DemandFlow_HV_pct; set => Set(Entity.DemandFlow_HV_pct, value, v => Entity.DemandFlow_HV_pct = v, nameof(DemandFlow_HV_pct)); }
        public float DemandFlowTotal { get => Entity.DemandFlowTotal; set => Set(Entity.DemandFlowTotal, value, v => Entity.DemandFlowTotal = v, nameof(DemandFlowTotal)); }
        public float DesiredSpeed { get => Entity.DesiredSpeed; set => Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        public int DesiredSpeedMethod { get => Entity.DesiredSpeedMethod; set => Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        public float DiffDelayControlAveragePct { get => Entity.DiffDelayControlAveragePct; set => Set(Entity.DiffDelayControlAveragePct, value, v => Entity.DiffDelayControlAveragePct = v, nameof(DiffDelayControlAveragePct)); }
        public float DiffDelayControlAveragePctFinal { get => Entity.DiffDelayControlAveragePctFinal; set => Set(Entity.DiffDelayControlAveragePctFinal, value, v => Entity.DiffDelayControlAveragePctFinal = v, nameof(DiffDelayControlAveragePctFinal)); }
        public float DiffDelayControlAveragePctPrev { get => Entity.DiffDelayControlAveragePctPrev; set => Set(Entity.DiffDelayControlAveragePctPrev, value, v => Entity.DiffDelayControlAveragePctPrev = v, nameof(DiffDelayControlAveragePctPrev)); }
        public float DiffDelayControlAveragePctPrev2 { get => Entity.DiffDelayControlAveragePctPrev2; set => Set(Entity.DiffDelayControlAveragePctPrev2, value, v => Entity.DiffDelayControlAveragePctPrev2 = v, nameof(DiffDelayControlAveragePctPrev2)); }
        public float DiffSpeedEfficiencyPct { get => Entity.DiffSpeedEfficiencyPct; set => Set(Entity.DiffSpeedEfficiencyPct, value, v => Entity.DiffSpeedEfficiencyPct = v, nameof(DiffSpeedEfficiencyPct)); }
        public float DiffSpeedEfficiencyPctFinal { get => Entity.DiffSpeedEfficiencyPctFinal; set => Set(Entity.DiffSpeedEfficiencyPctFinal, value, v => Entity.DiffSpeedEfficiencyPctFinal = v, nameof(DiffSpeedEfficiencyPctFinal)); }
        public float DiffSpeedEfficiencyPctPrev { get => Entity.DiffSpeedEfficiencyPctPrev; set => Set(Entity.DiffSpeedEfficiencyPctPrev, value, v => Entity.DiffSpeedEfficiencyPctPrev = v, nameof(DiffSpeedEfficiencyPctPrev)); }
        public float DiffSpeedEfficiencyPctPrev2 { get => Entity.DiffSpeedEfficiencyPctPrev2; set => Set(Entity.DiffSpeedEfficiencyPctPrev2, value, v => Entity.DiffSpeedEfficiencyPctPrev2 = v, nameof(DiffSpeedEfficiencyPctPrev2)); }
        public float FuelConsumptionTotal { get => Entity.FuelConsumptionTotal; set => Set(Entity.FuelConsumptionTotal, value, v => Entity.FuelConsumptionTotal = v, nameof(FuelConsumptionTotal)); }
        public float FuelEconomy { get => Entity.FuelEconomy; set => Set(Entity.FuelEconomy, value, v => Entity.FuelEconomy = v, nameof(FuelEconomy)); }
        public float HydrocarbonsTotal { get => Entity.HydrocarbonsTotal; set => Set(Entity.HydrocarbonsTotal, value, v => Entity.HydrocarbonsTotal = v, nameof(HydrocarbonsTotal)); }
        public int LevelOfService { get => Entity.LevelOfService; set => Set(Entity.LevelOfService, value, v => Entity.LevelOfService = v, nameof(LevelOfService)); }
        public float Max_dx_percent { get => Entity.Max_dx_percent; set => Set(Entity.Max_dx_percent, value, v => Entity.Max_dx_percent = v, nameof(Max_dx_percent)); }
        public float Max_dx_percent_final { get => Entity.Max_dx_percent_final; set => Set(Entity.Max_dx_percent_final, value, v => Entity.Max_dx_percent_final = v, nameof(Max_dx_percent_final)); }
        public float Max_dx_percent_prev { get => Entity.Max_dx_percent_prev; set => Set(Entity.Max_dx_percent_prev, value, v => Entity.Max_dx_percent_prev = v, nameof(Max_dx_percent_prev)); }
        public float Max_dx_percent_prev2 { get => Entity.Max_dx_percent_prev2; set => Set(Entity.Max_dx_percent_prev2, value, v => Entity.Max_dx_percent_prev2 = v, nameof(Max_dx_percent_prev2)); }
        public float NoxTotal { get => Entity.NoxTotal; set => Set(Entity.NoxTotal, value, v => Entity.NoxTotal = v, nameof(NoxTotal)); }
        public float NwModel_vari_index { get => Entity.NwModel_vari_index; set => Set(Entity.NwModel_vari_index, value, v => Entity.NwModel_vari_index = v, nameof(NwModel_vari_index)); }
        public float OperatingCostTotal { get => Entity.OperatingCostTotal; set => Set(Entity.OperatingCostTotal, value, v => Entity.OperatingCostTotal = v, nameof(OperatingCostTotal)); }
        public float PerformanceIndex { get => Entity.PerformanceIndex; set => Set(Entity.PerformanceIndex, value, v => Entity.PerformanceIndex = v, nameof(PerformanceIndex)); }
        public float Practical_spare_capacity { get => Entity.Practical_spare_capacity; set => Set(Entity.Practical_spare_capacity, value, v => Entity.Practical_spare_capacity = v, nameof(Practical_spare_capacity)); }
        public float ProportionQueued { get => Entity.ProportionQueued; set => Set(Entity.ProportionQueued, value, v => Entity.ProportionQueued = v, nameof(ProportionQueued)); }
        public float QueueStorageRatioMaximum { get => Entity.QueueStorageRatioMaximum; set => Set(Entity.QueueStorageRatioMaximum, value, v => Entity.QueueStorageRatioMaximum = v, nameof(QueueStorageRatioMaximum)); }
        public float SpeedEfficiency { get => Entity.SpeedEfficiency; set => Set(Entity.SpeedEfficiency, value, v => Entity.SpeedEfficiency = v, nameof(SpeedEfficiency)); }
        public float StopRate { get => Entity.StopRate; set => Set(Entity.StopRate, value, v => Entity.StopRate = v, nameof(StopRate)); }
        public float StopsTotal { get => Entity.StopsTotal; set => Set(Entity.StopsTotal, value, v => Entity.StopsTotal = v, nameof(StopsTotal)); }
        public float TravelDistanceTotal { get => Entity.TravelDistanceTotal; set => Set(Entity.TravelDistanceTotal, value, v => Entity.TravelDistanceTotal = v, nameof(TravelDistanceTotal)); }
        public float TravelSpeed { get => Entity.TravelSpeed; set => Set(Entity.TravelSpeed, value, v => Entity.TravelSpeed = v, nameof(TravelSpeed)); }
        public float TravelTimeIndex { get => Entity.TravelTimeIndex; set => Set(Entity.TravelTimeIndex, value, v => Entity.TravelTimeIndex = v, nameof(TravelTimeIndex)); }
        public float TravelTimeTotal { get => Entity.TravelTimeTotal; set => Set(Entity.TravelTimeTotal, value, v => Entity.TravelTimeTotal = v, nameof(TravelTimeTotal)); }
        public int Output_network_vehicle_id { get => Entity.Output_network_vehicle_id; set => Set(Entity.Output_network_vehicle_id, value, v => Entity.Output_network_vehicle_id = v, nameof(Output_network_vehicle_id)); }
        public float CarbonDioxide_rate { get => Entity.CarbonDioxide_rate; set => Set(Entity.CarbonDioxide_rate, value, v => Entity.CarbonDioxide_rate = v, nameof(CarbonDioxide_rate)); }
        public float CarbonMonoxide_rate { get => Entity.CarbonMonoxide_rate; set => Set(Entity.CarbonMonoxide_rate, value, v => Entity.CarbonMonoxide_rate = v, nameof(CarbonMonoxide_rate)); }
        public float DesiredTripTime { get => Entity.DesiredTripTime; set => Set(Entity.DesiredTripTime, value, v => Entity.DesiredTripTime = v, nameof(DesiredTripTime)); }
        public float DesiredTripTime_rate { get => Entity.DesiredTripTime_rate; set => Set(Entity.DesiredTripTime_rate, value, v => Entity.DesiredTripTime_rate = v, nameof(DesiredTripTime_rate)); }
        public float FuelConsumption_rate { get => Entity.FuelConsumption_rate; set => Set(Entity.FuelConsumption_rate, value, v => Entity.FuelConsumption_rate = v, nameof(FuelConsumption_rate)); }
        public float Hydrocarbons_rate { get => Entity.Hydrocarbons_rate; set => Set(Entity.Hydrocarbons_rate, value, v => Entity.Hydrocarbons_rate = v, nameof(Hydrocarbons_rate)); }
        public float IdlingTimeAvg { get => Entity.IdlingTimeAvg; set => Set(Entity.IdlingTimeAvg, value, v => Entity.IdlingTimeAvg = v, nameof(IdlingTimeAvg)); }
        public float IdlingTimeAvgerage_pct { get => Entity.IdlingTimeAvgerage_pct; set => Set(Entity.IdlingTimeAvgerage_pct, value, v => Entity.IdlingTimeAvgerage_pct = v, nameof(IdlingTimeAvgerage_pct)); }
        public float IdlingTimeAvgerage_rate { get => Entity.IdlingTimeAvgerage_rate; set => Set(Entity.IdlingTimeAvgerage_rate, value, v => Entity.IdlingTimeAvgerage_rate = v, nameof(IdlingTimeAvgerage_rate)); }
        public float Min_dx_percent { get => Entity.Min_dx_percent; set => Set(Entity.Min_dx_percent, value, v => Entity.Min_dx_percent = v, nameof(Min_dx_percent)); }
        public int NetworkOutput_id { get => Entity.NetworkOutput_id; set => Set(Entity.NetworkOutput_id, value, v => Entity.NetworkOutput_id = v, nameof(NetworkOutput_id)); }
        public float Nox_rate { get => Entity.Nox_rate; set => Set(Entity.Nox_rate, value, v => Entity.Nox_rate = v, nameof(Nox_rate)); }
        public float OperatingCost_rate { get => Entity.OperatingCost_rate; set => Set(Entity.OperatingCost_rate, value, v => Entity.OperatingCost_rate = v, nameof(OperatingCost_rate)); }
        public float QueueStorageRatioAverage { get => Entity.QueueStorageRatioAverage; set => Set(Entity.QueueStorageRatioAverage, value, v => Entity.QueueStorageRatioAverage = v, nameof(QueueStorageRatioAverage)); }
        public float RunningTimeAvg { get => Entity.RunningTimeAvg; set => Set(Entity.RunningTimeAvg, value, v => Entity.RunningTimeAvg = v, nameof(RunningTimeAvg)); }
        public float RunningTimeAvgerage_pct { get => Entity.RunningTimeAvgerage_pct; set => Set(Entity.RunningTimeAvgerage_pct, value, v => Entity.RunningTimeAvgerage_pct = v, nameof(RunningTimeAvgerage_pct)); }
        public float RunningTimeAvgerage_rate { get => Entity.RunningTimeAvgerage_rate; set => Set(Entity.RunningTimeAvgerage_rate, value, v => Entity.RunningTimeAvgerage_rate = v, nameof(RunningTimeAvgerage_rate)); }
        public int SpeedEfficiencyFlag { get => Entity.SpeedEfficiencyFlag; set => Set(Entity.SpeedEfficiencyFlag, value, v => Entity.SpeedEfficiencyFlag = v, nameof(SpeedEfficiencyFlag)); }
        public float StopRate_rate { get => Entity.StopRate_rate; set => Set(Entity.StopRate_rate, value, v => Entity.StopRate_rate = v, nameof(StopRate_rate)); }
        public float TravelDelay { get => Entity.TravelDelay; set => Set(Entity.TravelDelay, value, v => Entity.TravelDelay = v, nameof(TravelDelay)); }
        public float TravelDelayAverage { get => Entity.TravelDelayAverage; set => Set(Entity.TravelDelayAverage, value, v => Entity.TravelDelayAverage = v, nameof(TravelDelayAverage)); }
        public float TravelDelayAverage_rate { get => Entity.TravelDelayAverage_rate; set => Set(Entity.TravelDelayAverage_rate, value, v => Entity.TravelDelayAverage_rate = v, nameof(TravelDelayAverage_rate)); }
        public float TravelDelay_pct { get => Entity.TravelDelay_pct; set => Set(Entity.TravelDelay_pct, value, v => Entity.TravelDelay_pct = v, nameof(TravelDelay_pct)); }
        public float TravelDelay_rate { get => Entity.TravelDelay_rate; set => Set(Entity.TravelDelay_rate, value, v => Entity.TravelDelay_rate = v, nameof(TravelDelay_rate)); }
        public float TravelDistanceAverage { get => Entity.TravelDistanceAverage; set => Set(Entity.TravelDistanceAverage, value, v => Entity.TravelDistanceAverage = v, nameof(TravelDistanceAverage)); }
        public float TravelTimeAverage { get => Entity.TravelTimeAverage; set => Set(Entity.TravelTimeAverage, value, v => Entity.TravelTimeAverage = v, nameof(TravelTimeAverage)); }
        public float TravelTimeAverage_rate { get => Entity.TravelTimeAverage_rate; set => Set(Entity.TravelTimeAverage_rate, value, v => Entity.TravelTimeAverage_rate = v, nameof(TravelTimeAverage_rate)); }

        internal NetworkOutput _NetworkOutput;

        public NetworkOutput NetworkOutput
        {
            get => _NetworkOutput;
            set
            {
                if (_NetworkOutput == value)
                    return;
                SendPropertyChanging();
                if (_NetworkOutput != null)
                {
                    _NetworkOutput.Entity.Output_network_vehicles.Remove(Entity);
                    _NetworkOutput.Output_network_vehicles.Remove(this);
                }
                _NetworkOutput = value;
                Entity.NetworkOutput = value?.Entity;
                if (value != null)
                {
                    value.Output_network_vehicles.Add(this);
                    if (!value.Entity.Output_network_vehicles.Contains(Entity))
                        value.Entity.Output_network_vehicles.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkOutput));
            }
        }

        private HashSet<Output_network_vehicle_mc> _Output_network_vehicle_mcs;

        public HashSet<Output_network_vehicle_mc> Output_network_vehicle_mcs
        {
            get
            {
                if (_Output_network_vehicle_mcs == null)
                {
                    _Output_network_vehicle_mcs = new HashSet<Output_network_vehicle_mc>();
                    foreach (AlroVex.SI.Entities.ProjectDB.Output_network_vehicle_mc childEntity in Entity.Output_network_vehicle_mcs.ToList())
                        _Output_network_vehicle_mcs.Add(new Output_network_vehicle_mc(childEntity) { _Output_network_vehicle = this });
                }
                return _Output_network_vehicle_mcs;
            }
        }
    }
}
