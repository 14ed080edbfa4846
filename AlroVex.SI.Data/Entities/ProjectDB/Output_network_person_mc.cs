using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_network_person_mc
    {
        public int Output_network_person_mc_id { get; set; }
        public float ArrivalFlowTotal { get; set; }
        public float DelayControlAverage { get; set; }
        public float DelayControlAverageWorstMovement { get; set; }
        public float DelayControlTotal { get; set; }
        public float DemandFlowTotal { get; set; }
        public int MC_class { get; set; }
        public float OperatingCostTotal { get; set; }
        public int Output_network_person_id { get; set; }
        public float PerformanceIndex { get; set; }
        public float ProportionQueued { get; set; }
        public float StopRate { get; set; }
        public float StopsTotal { get; set; }
        public float TravelDelay { get; set; }
        public float TravelDelayAverage { get; set; }
        public float TravelDistanceAverage { get; set; }
        public float TravelDistanceTotal { get; set; }
        public float TravelSpeed { get; set; }
        public float TravelTimeAverage { get; set; }
        public float TravelTimeTotal { get; set; }
        public virtual Output_network_person Output_network_person { get; set; }
    }
}
