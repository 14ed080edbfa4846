using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_platoon
    {
        public int Output_lane_platoon_id { get; set; }
        public float Arrival_flow { get; set; }
        public float Departure_flow { get; set; }
        public int Output_lane_id { get; set; }
        public int Step { get; set; }
        public virtual Output_lane Output_lane { get; set; }
    }
}
