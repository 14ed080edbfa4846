namespace AlroVex.SI.Data
{
    public partial class Mc_merge_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_merge_param>
    {
        public Mc_merge_param()
            : this(null)
        {
        }

        public Mc_merge_param(AlroVex.SI.Entities.ProjectDB.Mc_merge_param entity)
            : base(entity)
        {
        }

        public int Merge_type { get => Entity.Merge_type; set => Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }
        public float Gap_acceptance_factor_shortlane { get => Entity.Gap_acceptance_factor_shortlane; set => Set(Entity.Gap_acceptance_factor_shortlane, value, v => Entity.Gap_acceptance_factor_shortlane = v, nameof(Gap_acceptance_factor_shortlane)); }
        public float Gap_acceptance_factor_mergelane { get => Entity.Gap_acceptance_factor_mergelane; set => Set(Entity.Gap_acceptance_factor_mergelane, value, v => Entity.Gap_acceptance_factor_mergelane = v, nameof(Gap_acceptance_factor_mergelane)); }
        public float Opposing_veh_factor_shortlane { get => Entity.Opposing_veh_factor_shortlane; set => Set(Entity.Opposing_veh_factor_shortlane, value, v => Entity.Opposing_veh_factor_shortlane = v, nameof(Opposing_veh_factor_shortlane)); }
        public float Opposing_veh_factor_mergelane { get => Entity.Opposing_veh_factor_mergelane; set => Set(Entity.Opposing_veh_factor_mergelane, value, v => Entity.Opposing_veh_factor_mergelane = v, nameof(Opposing_veh_factor_mergelane)); }
        public float Contlane_cap_shortlane { get => Entity.Contlane_cap_shortlane; set => Set(Entity.Contlane_cap_shortlane, value, v => Entity.Contlane_cap_shortlane = v, nameof(Contlane_cap_shortlane)); }
        public float Contlane_cap_mergelane { get => Entity.Contlane_cap_mergelane; set => Set(Entity.Contlane_cap_mergelane, value, v => Entity.Contlane_cap_mergelane = v, nameof(Contlane_cap_mergelane)); }
    }
}
