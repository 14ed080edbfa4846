using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_network_vehicle
    {
        public int Output_network_vehicle_id { get; set; }
        public float ArrivalFlowTotal { get; set; }
        public float ArrivalFlow_HV_pct { get; set; }
        public float Capacity_effective { get; set; }
        public float CarbonDioxideTotal { get; set; }
        public float CarbonDioxide_rate { get; set; }
        public float CarbonMonoxideTotal { get; set; }
        public float CarbonMonoxide_rate { get; set; }
        public float CongestionCoefficient { get; set; }
        public float DegreeSaturation { get; set; }
        public float DelayControlAverage { get; set; }
        public float DelayControlAverageWorstLane { get; set; }
        public float DelayControlAverageWorstMovement { get; set; }
        public float DelayControlTotal { get; set; }
        public float DelayGeometricAverage { get; set; }
        public float DelayStoplineAverage { get; set; }
        public float DemandFlowTotal { get; set; }
        public float DemandFlow_HV_pct { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public float DesiredTripTime { get; set; }
        public float DesiredTripTime_rate { get; set; }
        public float FuelConsumptionTotal { get; set; }
        public float FuelConsumption_rate { get; set; }
        public float FuelEconomy { get; set; }
        public float HydrocarbonsTotal { get; set; }
        public float Hydrocarbons_rate { get; set; }
        public float IdlingTimeAvg { get; set; }
        public float IdlingTimeAvgerage_pct { get; set; }
        public float IdlingTimeAvgerage_rate { get; set; }
        public int LevelOfService { get; set; }
        public float Max_dx_percent { get; set; }
        public float Max_dx_percent_prev { get; set; }
        public float Max_dx_percent_prev2 { get; set; }
        public float Min_dx_percent { get; set; }
        public int NetworkOutput_id { get; set; }
        public float NoxTotal { get; set; }
        public float Nox_rate { get; set; }
        public float NwModel_vari_index { get; set; }
        public float OperatingCostTotal { get; set; }
        public float OperatingCost_rate { get; set; }
        public float PerformanceIndex { get; set; }
        public float Practical_spare_capacity { get; set; }
        public float ProportionQueued { get; set; }
        public float QueueStorageRatioAverage { get; set; }
        public float QueueStorageRatioMaximum { get; set; }
        public float RunningTimeAvg { get; set; }
        public float RunningTimeAvgerage_pct { get; set; }
        public float RunningTimeAvgerage_rate { get; set; }
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float StopRate { get; set; }
        public float StopRate_rate { get; set; }
        public float StopsTotal { get; set; }
        public float TravelDelay { get; set; }
        public float TravelDelayAverage { get; set; }
        public float TravelDelayAverage_rate { get; set; }
        public float TravelDelay_pct { get; set; }
        public float TravelDelay_rate { get; set; }
        public float TravelDistanceAverage { get; set; }
        public float TravelDistanceTotal { get; set; }
        public float TravelSpeed { get; set; }
        public float TravelTimeAverage { get; set; }
        public float TravelTimeAverage_rate { get; set; }
        public float TravelTimeIndex { get; set; }
        public float TravelTimeTotal { get; set; }
        public float DiffDelayControlAveragePct { get; set; }
        public float DiffDelayControlAveragePctPrev { get; set; }
        public float DiffDelayControlAveragePctPrev2 { get; set; }
        public float DiffDelayControlAveragePctFinal { get; set; }
        public float DiffSpeedEfficiencyPct { get; set; }
        public float DiffSpeedEfficiencyPctPrev { get; set; }
        public float DiffSpeedEfficiencyPctPrev2 { get; set; }
        public float DiffSpeedEfficiencyPctFinal { get; set; }
        public float Max_dx_percent_final { get; set; }
        public virtual NetworkOutput NetworkOutput { get; set; }
        public virtual ICollection<Output_network_vehicle_mc> Output_network_vehicle_mcs { get; set; } = new HashSet<Output_network_vehicle_mc>();
    }
}
