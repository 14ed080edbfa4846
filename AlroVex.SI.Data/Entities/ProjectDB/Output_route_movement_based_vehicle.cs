using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_route_movement_based_vehicle
    {
        public int Output_route_movement_based_vehicle_id { get; set; }
        public float CongestionCoefficient { get; set; }
        public float DesiredSpeed { get; set; }
        public int DesiredSpeedMethod { get; set; }
        public int LevelOfService { get; set; }
        public int NetworkOutput_id { get; set; }
        public float RouteStopRate { get; set; }
        public float RouteStopRate_rate { get; set; }
        public float SpeedEfficiency { get; set; }
        public int SpeedEfficiencyFlag { get; set; }
        public float TravelDelayAverage { get; set; }
        public float TravelDelayAverage_rate { get; set; }
        public float TravelDistanceAverage { get; set; }
        public float TravelDistanceTotal { get; set; }
        public float TravelSpeed { get; set; }
        public float TravelTimeAverage { get; set; }
        public float TravelTimeAverage_rate { get; set; }
        public float TravelTimeIndex { get; set; }
        public float TravelTimeTotal { get; set; }
        public virtual NetworkOutput NetworkOutput { get; set; }
        public virtual ICollection<Output_route_movement_based_vehicle_mc> Output_route_movement_based_vehicle_mcs { get; set; } = new HashSet<Output_route_movement_based_vehicle_mc>();
    }
}
