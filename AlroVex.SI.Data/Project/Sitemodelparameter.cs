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
    }
}
