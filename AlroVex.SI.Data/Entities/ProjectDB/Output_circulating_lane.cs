using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_circulating_lane
    {
        public int Output_circulating_lane_id { get; set; }
        public int Laneno { get; set; }
        public int Output_leg_id { get; set; }
        public float Roucircf_pcu { get; set; }
        public float Roucircf_percent { get; set; }
        public float Roucircf_veh { get; set; }
        public virtual Output_leg Output_leg { get; set; }
        public virtual ICollection<Output_circulating_lane_mc> Output_circulating_lane_mcs { get; set; } = new HashSet<Output_circulating_lane_mc>();
    }
}
