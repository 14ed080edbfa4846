using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Twoway_signcontrol_adj_geometry_control.
    /// </summary>
    public partial class Twoway_signcontrol_adj_geometry_control
    {
        public int Twoway_signcontrol_adj_geometry_control_id { get; set; }
        public float Critical_gap_adj { get; set; }
        public float Followup_headway_adj { get; set; }
        public int Site_id { get; set; }
        public int Type { get; set; }
        public virtual Site Site { get; set; }
    }
}
