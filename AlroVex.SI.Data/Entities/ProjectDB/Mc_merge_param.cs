using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_merge_param.
    /// </summary>
    public partial class Mc_merge_param
    {
        public int Mc_merge_param_id { get; set; }
        public float Contlane_cap_mergelane { get; set; }
        public float Contlane_cap_shortlane { get; set; }
        public float Gap_acceptance_factor_mergelane { get; set; }
        public float Gap_acceptance_factor_shortlane { get; set; }
        public int Merge_type { get; set; }
        public int Movement_class_id { get; set; }
        public float Opposing_veh_factor_mergelane { get; set; }
        public float Opposing_veh_factor_shortlane { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
