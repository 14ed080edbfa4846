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
        public int Lane_origin { get => Entity.Lane_origin; set => Set(Entity.Lane_origin, value, v => Entity.Lane_origin = v, nameof(Lane_origin)); }
        public int Laneno { get => Entity.Laneno; set => Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        public int Leg_origin { get => Entity.Leg_origin; set => Set(Entity.Leg_origin, value, v => Entity.Leg_origin = v, nameof(Leg_origin)); }
        public int Pedmov_origin { get => Entity.Pedmov_origin; set => Set(Entity.Pedmov_origin, value, v => Entity.Pedmov_origin = v, nameof(Pedmov_origin)); }
        public int Pedmov_stage_no { get => Entity.Pedmov_stage_no; set => Set(Entity.Pedmov_stage_no, value, v => Entity.Pedmov_stage_no = v, nameof(Pedmov_stage_no)); }
        public int Pedmov_type { get => Entity.Pedmov_type; set => Set(Entity.Pedmov_type, value, v => Entity.Pedmov_type = v, nameof(Pedmov_type)); }
    }
}
