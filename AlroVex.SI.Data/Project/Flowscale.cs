using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The flow scale analysis of a site: the target, the range of flow scales, or a constant factor.
    /// </summary>
    public partial class Flowscale : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Flowscale>
    {
        public Flowscale()
            : this(null)
        {
        }

        public Flowscale(AlroVex.SI.Entities.ProjectDB.Flowscale entity)
            : base(entity)
        {
        }

        public int Target { get => Entity.Target; set => Set(Entity.Target, value, v => Entity.Target = v, nameof(Target)); }
        public float Lower { get => Entity.Lower; set => Set(Entity.Lower, value, v => Entity.Lower = v, nameof(Lower)); }
        public float Upper { get => Entity.Upper; set => Set(Entity.Upper, value, v => Entity.Upper = v, nameof(Upper)); }
        public float Constant_factor { get => Entity.Constant_factor; set => Set(Entity.Constant_factor, value, v => Entity.Constant_factor = v, nameof(Constant_factor)); }
        public bool Is_constant_factor_applied { get => Entity.Is_constant_factor_applied; set => Set(Entity.Is_constant_factor_applied, value, v => Entity.Is_constant_factor_applied = v, nameof(Is_constant_factor_applied)); }
    }
}
