using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The design life analysis of a site: the target, the growth model and the number of years.
    /// </summary>
    public partial class Designlife : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Designlife>
    {
        public Designlife()
            : this(null)
        {
        }

        public Designlife(AlroVex.SI.Entities.ProjectDB.Designlife entity)
            : base(entity)
        {
        }

        public int Target { get => Entity.Target; set => Set(Entity.Target, value, v => Entity.Target = v, nameof(Target)); }
        public int Growth_model { get => Entity.Growth_model; set => Set(Entity.Growth_model, value, v => Entity.Growth_model = v, nameof(Growth_model)); }
        public float Years { get => Entity.Years; set => Set(Entity.Years, value, v => Entity.Years = v, nameof(Years)); }
        public float Constant_num_years { get => Entity.Constant_num_years; set => Set(Entity.Constant_num_years, value, v => Entity.Constant_num_years = v, nameof(Constant_num_years)); }
        public bool Is_constant_num_years_applied { get => Entity.Is_constant_num_years_applied; set => Set(Entity.Is_constant_num_years_applied, value, v => Entity.Is_constant_num_years_applied = v, nameof(Is_constant_num_years_applied)); }
    }
}
