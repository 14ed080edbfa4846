namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_MC_merge_param_sitecontroltype.
    /// </summary>
    public partial class Model_MC_merge_param_sitecontroltype
    {
        public float Contlane_cap_mergelane { get; set; }
        public float Contlane_cap_shortlane { get; set; }
        public float Gap_acceptance_factor_mergelane { get; set; }
        public float Gap_acceptance_factor_shortlane { get; set; }
        public int MC_class { get; set; }
        public int Merge_type { get; set; }
        public int Model_MC_merge_param_sitecontroltype_id { get; set; }
        public int Model_id { get; set; }
        public float Opposing_veh_factor_mergelane { get; set; }
        public float Opposing_veh_factor_shortlane { get; set; }
        public int Sitecontroltype { get; set; }
        public Model Model { get; set; }
    }
}
