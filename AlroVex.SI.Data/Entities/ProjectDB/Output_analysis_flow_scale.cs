using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_analysis_flow_scale
    {
        public int Output_analysis_flow_scale_id { get; set; }
        public int Analysis_status { get; set; }
        public float Largest_movement_flow_scale { get; set; }
        public int Outputset_id { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
