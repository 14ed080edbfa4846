using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_multisequence_phase
    {
        public int Output_multisequence_phase_id { get; set; }
        public int Output_multisequence_analysis_id { get; set; }
        public int Position { get; set; }
        public virtual Output_multisequence_analysis Output_multisequence_analysis { get; set; }
    }
}
