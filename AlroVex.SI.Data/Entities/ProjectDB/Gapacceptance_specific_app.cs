using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Gapacceptance_specific_app.
    /// </summary>
    public partial class Gapacceptance_specific_app
    {
        public int Gapacceptance_specific_app_id { get; set; }
        public float Critical_gap { get; set; }
        public float End_departures { get; set; }
        public float Exit_flow_effect { get; set; }
        public float Followup_headway { get; set; }
        public float Minimum_departures { get; set; }
        public float Percent_opposed_by_nearest { get; set; }
        public int Site_id { get; set; }
        public int Type { get; set; }
        public virtual Site Site { get; set; }
    }
}
