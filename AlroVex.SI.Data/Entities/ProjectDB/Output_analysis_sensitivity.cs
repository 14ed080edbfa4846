using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_analysis_sensitivity
    {
        public int Output_analysis_sensitivity_id { get; set; }
        public int Analysis_status { get; set; }
        public int Outputset_id { get; set; }
        public float Selected_parameter_scale { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
