using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The model parameters of a site (short lane, downstream short lane and other calibration parameters).
    /// </summary>
    public partial class Sitemodelparameter : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter>
    {
        public Sitemodelparameter()
            : this(null)
        {
        }

        public Sitemodelparameter(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter entity)
            : base(entity)
        {
        }

        public float Down_SL_Full_Util { get => Entity.Down_SL_Full_Util; set => Set(Entity.Down_SL_Full_Util, value, v => Entity.Down_SL_Full_Util = v, nameof(Down_SL_Full_Util)); }
        public float Down_SL_Min_Len { get => Entity.Down_SL_Min_Len; set => Set(Entity.Down_SL_Min_Len, value, v => Entity.Down_SL_Min_Len = v, nameof(Down_SL_Min_Len)); }
        public float Down_SL_Mod_Par { get => Entity.Down_SL_Mod_Par; set => Set(Entity.Down_SL_Mod_Par, value, v => Entity.Down_SL_Mod_Par = v, nameof(Down_SL_Mod_Par)); }
        public float Down_SL_Rho_Min { get => Entity.Down_SL_Rho_Min; set => Set(Entity.Down_SL_Rho_Min, value, v => Entity.Down_SL_Rho_Min = v, nameof(Down_SL_Rho_Min)); }


        internal Site _Site;

        public Site Site
        {
            get { return _Site; }
        }
        public bool Is_geometric_delay_excluded { get => Entity.Is_geometric_delay_excluded; set => Set(Entity.Is_geometric_delay_excluded, value, v => Entity.Is_geometric_delay_excluded = v, nameof(Is_geometric_delay_excluded)); }
        public bool Is_hcm_delay_formula_applied { get => Entity.Is_hcm_delay_formula_applied; set => Set(Entity.Is_hcm_delay_formula_applied, value, v => Entity.Is_hcm_delay_formula_applied = v, nameof(Is_hcm_delay_formula_applied)); }
        public bool Is_hcm_queue_formula_applied { get => Entity.Is_hcm_queue_formula_applied; set => Set(Entity.Is_hcm_queue_formula_applied, value, v => Entity.Is_hcm_queue_formula_applied = v, nameof(Is_hcm_queue_formula_applied)); }
        public float Min_prob_blockage { get => Entity.Min_prob_blockage; set => Set(Entity.Min_prob_blockage, value, v => Entity.Min_prob_blockage = v, nameof(Min_prob_blockage)); }
    }
}
