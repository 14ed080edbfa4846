using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The target of a demand or sensitivity analysis of a site: the option and the movement, lane or pedestrian movement it looks at.
    /// </summary>
    public partial class Result_target : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Result_target>
    {
        public Result_target()
            : this(null)
        {
        }

        public Result_target(AlroVex.SI.Entities.ProjectDB.Result_target entity)
            : base(entity)
        {
        }

        public int Option { get => Entity.Option; set => Set(Entity.Option, value, v => Entity.Option = v, nameof(Option)); }
        public int MC_class { get => Entity.MC_class; set => Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        public int Pedmov_option { get => Entity.Pedmov_option; set => Set(Entity.Pedmov_option, value, v => Entity.Pedmov_option = v, nameof(Pedmov_option)); }
        public int Vehmov_origin { get => Entity.Vehmov_origin; set => Set(Entity.Vehmov_origin, value, v => Entity.Vehmov_origin = v, nameof(Vehmov_origin)); }
        public int Vehmov_dest { get => Entity.Vehmov_dest; set => Set(Entity.Vehmov_dest, value, v => Entity.Vehmov_dest = v, nameof(Vehmov_dest)); }
    }
}
