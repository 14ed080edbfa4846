using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The lane changes of one movement class in a lane segment.
    /// </summary>
    public partial class Lane_segment_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_segment_mc>
    {
        public Lane_segment_mc()
            : this(null)
        {
        }

        public Lane_segment_mc(AlroVex.SI.Entities.ProjectDB.Lane_segment_mc entity)
            : base(entity)
        {
        }

        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public float Percent_change_to_left { get => Entity.Percent_change_to_left; set => Set(Entity.Percent_change_to_left, value, v => Entity.Percent_change_to_left = v, nameof(Percent_change_to_left)); }
        public float Percent_change_to_right { get => Entity.Percent_change_to_right; set => Set(Entity.Percent_change_to_right, value, v => Entity.Percent_change_to_right = v, nameof(Percent_change_to_right)); }

        internal Lane_segment _Lane_segment;

        public Movement_class Movement_class
        {
            get { return Movement_class.Find(_Lane_segment?.Lane?.Leg?.Site, Entity.Movement_class); }
        }

        public int MC_class
        {
            get { return Movement_class?.MC_class ?? 0; }
        }

        /// <summary>
        /// Traffic can change to the left from the segment when a lane lies to its left.
        /// </summary>
        public bool IsPercent_change_to_left_applicable
        {
            get { return NeighbourLane(-1) != null; }
        }

        public bool IsPercent_change_to_right_applicable
        {
            get { return NeighbourLane(1) != null; }
        }

        private Lane NeighbourLane(int side)
        {
            Lane lane = _Lane_segment?.Lane;
            Leg leg = lane?.Leg;
            if (leg == null)
                return null;
            bool approach = lane.IsApproachLane;
            return (approach ? leg.ApproachLanes : leg.ExitLanes).FirstOrDefault(l => l.Laneno == lane.Laneno + side);
        }
    }
}
