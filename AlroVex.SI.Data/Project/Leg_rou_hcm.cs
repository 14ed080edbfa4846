namespace AlroVex.SI.Data
{
    public partial class Leg_rou_hcm : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm>
    {
        public Leg_rou_hcm()
            : this(null)
        {
        }

        public Leg_rou_hcm(AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm entity)
            : base(entity)
        {
        }

        public int Hcm_model { get => Entity.Hcm_model; set => Set(Entity.Hcm_model, value, v => Entity.Hcm_model = v, nameof(Hcm_model)); }
        public int Entry_circ_adj { get => Entity.Entry_circ_adj; set => Set(Entity.Entry_circ_adj, value, v => Entity.Entry_circ_adj = v, nameof(Entry_circ_adj)); }
        public float Model_calib_factor { get => Entity.Model_calib_factor; set => Set(Entity.Model_calib_factor, value, v => Entity.Model_calib_factor = v, nameof(Model_calib_factor)); }
        public float Single_circ_single_entry_param_a { get => Entity.Single_circ_single_entry_param_a; set => Set(Entity.Single_circ_single_entry_param_a, value, v => Entity.Single_circ_single_entry_param_a = v, nameof(Single_circ_single_entry_param_a)); }
        public float Single_circ_single_entry_param_b { get => Entity.Single_circ_single_entry_param_b; set => Set(Entity.Single_circ_single_entry_param_b, value, v => Entity.Single_circ_single_entry_param_b = v, nameof(Single_circ_single_entry_param_b)); }
        public float Single_circ_multi_entry_param_a { get => Entity.Single_circ_multi_entry_param_a; set => Set(Entity.Single_circ_multi_entry_param_a, value, v => Entity.Single_circ_multi_entry_param_a = v, nameof(Single_circ_multi_entry_param_a)); }
        public float Single_circ_multi_entry_param_b { get => Entity.Single_circ_multi_entry_param_b; set => Set(Entity.Single_circ_multi_entry_param_b, value, v => Entity.Single_circ_multi_entry_param_b = v, nameof(Single_circ_multi_entry_param_b)); }
        public float Multi_circ_single_entry_param_a { get => Entity.Multi_circ_single_entry_param_a; set => Set(Entity.Multi_circ_single_entry_param_a, value, v => Entity.Multi_circ_single_entry_param_a = v, nameof(Multi_circ_single_entry_param_a)); }
        public float Multi_circ_single_entry_param_b { get => Entity.Multi_circ_single_entry_param_b; set => Set(Entity.Multi_circ_single_entry_param_b, value, v => Entity.Multi_circ_single_entry_param_b = v, nameof(Multi_circ_single_entry_param_b)); }
        public float Multi_circ_multi_entry_dominant_param_a { get => Entity.Multi_circ_multi_entry_dominant_param_a; set => Set(Entity.Multi_circ_multi_entry_dominant_param_a, value, v => Entity.Multi_circ_multi_entry_dominant_param_a = v, nameof(Multi_circ_multi_entry_dominant_param_a)); }
        public float Multi_circ_multi_entry_dominant_param_b { get => Entity.Multi_circ_multi_entry_dominant_param_b; set => Set(Entity.Multi_circ_multi_entry_dominant_param_b, value, v => Entity.Multi_circ_multi_entry_dominant_param_b = v, nameof(Multi_circ_multi_entry_dominant_param_b)); }
        public float Multi_circ_multi_entry_subdominant_param_a { get => Entity.Multi_circ_multi_entry_subdominant_param_a; set => Set(Entity.Multi_circ_multi_entry_subdominant_param_a, value, v => Entity.Multi_circ_multi_entry_subdominant_param_a = v, nameof(Multi_circ_multi_entry_subdominant_param_a)); }
        public float Multi_circ_multi_entry_subdominant_param_b { get => Entity.Multi_circ_multi_entry_subdominant_param_b; set => Set(Entity.Multi_circ_multi_entry_subdominant_param_b, value, v => Entity.Multi_circ_multi_entry_subdominant_param_b = v, nameof(Multi_circ_multi_entry_subdominant_param_b)); }
    }
}
