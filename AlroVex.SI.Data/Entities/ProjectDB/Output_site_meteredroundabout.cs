using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_meteredroundabout
    {
        public int Output_site_meteredroundabout_id { get; set; }
        public float Blank_time_ratio { get; set; }
        public float Controlling_queue_detection_probability { get; set; }
        public int Metered_displayed_blank { get; set; }
        public int Metered_displayed_red { get; set; }
        public int Metered_effective_blank { get; set; }
        public int Metered_effective_red { get; set; }
        public int Outputset_id { get; set; }
        public bool IsMarkedForDeletion { get; set; }
        public virtual Outputset Outputset { get; set; }
    }
}
