using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_network_vehicle_mc
    {
        public int Output_network_vehicle_mc_id { get; set; }
        public float ArrivalFlowTotal { get; set; }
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
        public int MC_class { get; set; }
        public float NoxTotal { get; set; }
        public float Nox_rate { get; set; }
        public float OperatingCostTotal { get; set; }
        public float OperatingCost_rate { get; set; }
        public int Output_network_vehicle_id { get; set; }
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
        public virtual Output_network_vehicle Output_network_vehicle { get; set; }
    }
}
