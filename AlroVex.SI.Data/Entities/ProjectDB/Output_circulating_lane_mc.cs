using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_circulating_lane_mc
    {
        public int Output_circulating_lane_mc_id { get; set; }
        public int MC_class { get; set; }
        public int Output_circulating_lane_id { get; set; }
        public float Roucircf_pcu { get; set; }
        public float Roucircf_percent { get; set; }
        public float Roucircf_veh { get; set; }
        public virtual Output_circulating_lane Output_circulating_lane { get; set; }
    }
}
