using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_exit_merge_param.
    /// </summary>
    public partial class Lane_exit_merge_param
    {
        public int Lane_exit_merge_param_id { get; set; }
        public float Critical_gap { get; set; }
        public float Followup_headway { get; set; }
        public int Lane_exit_id { get; set; }
        public int Merge_type { get; set; }
        public float Minimum_departures { get; set; }
        public float Percent_opposing_mergelane { get; set; }
        public float Percent_opposing_shortlane { get; set; }
        public virtual Lane_exit Lane_exit { get; set; }
    }
}
