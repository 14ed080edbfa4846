using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_route_movement_based_person_mc
    {
        public int Output_route_movement_based_person_mc_id { get; set; }
        public int MC_class { get; set; }
        public int Output_route_movement_based_person_id { get; set; }
        public float RouteStopRate { get; set; }
        public float RouteStopRate_rate { get; set; }
        public float TravelDelayAverage { get; set; }
        public float TravelDistanceAverage { get; set; }
        public float TravelDistanceTotal { get; set; }
        public float TravelSpeed { get; set; }
        public float TravelTimeAverage { get; set; }
        public float TravelTimeTotal { get; set; }
        public virtual Output_route_movement_based_person Output_route_movement_based_person { get; set; }
    }
}
