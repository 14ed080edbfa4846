using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_analysis_design_life
    {
        public int Output_analysis_design_life_id { get; set; }
        public int Analysis_status { get; set; }
        public int Outputset_id { get; set; }
        public int Selected_future_year { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
