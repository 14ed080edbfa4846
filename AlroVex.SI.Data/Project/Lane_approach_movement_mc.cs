using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Whether one movement class uses an approach lane for a movement.
    /// </summary>
    public partial class Lane_approach_movement_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc>
    {
        public Lane_approach_movement_mc()
            : this(null)
        {
        }

        public Lane_approach_movement_mc(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc entity)
            : base(entity)
        {
        }

        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }

        internal Lane_approach_movement _Lane_approach_movement;

        public Lane_approach_movement Lane_approach_movement
        {
            get { return _Lane_approach_movement; }
        }

        private Movement_class _Movement_class;

        public Movement_class Movement_class
        {
            get { return _Movement_class ?? (_Movement_class = Movement_class.Find(Lane_approach_movement?.Lane_approach?.Lane?.Leg?.Site, Entity.Movement_class)); }
            set { _Movement_class = value; Entity.Movement_class = value?.Entity; SendPropertyChanged(nameof(Movement_class)); }
        }

        public int MC_class
        {
            get { return Movement_class?.MC_class ?? 0; }
        }
    }
}
