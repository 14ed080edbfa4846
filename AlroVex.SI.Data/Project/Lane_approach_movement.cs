using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A movement an approach lane can serve: the destination leg, with which movement classes use
    /// the lane for it.
    /// </summary>
    public partial class Lane_approach_movement : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach_movement>
    {
        public Lane_approach_movement()
            : this(null)
        {
        }

        public Lane_approach_movement(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement entity)
            : base(entity)
        {
        }

        public enumSILegOrientations Destination { get => (enumSILegOrientations)Entity.Destination; set => Set(Entity.Destination, (int)value, v => Entity.Destination = v, nameof(Destination)); }
        public float Free_queue { get => Entity.Free_queue; set => Set(Entity.Free_queue, value, v => Entity.Free_queue = v, nameof(Free_queue)); }

        internal Lane_approach _Lane_approach;

        public Lane_approach Lane_approach
        {
            get { return _Lane_approach; }
        }

        private HashSet<Lane_approach_movement_mc> _Lane_approach_movement_mcs;

        public HashSet<Lane_approach_movement_mc> Lane_approach_movement_mcs
        {
            get { return LoadChildren(ref _Lane_approach_movement_mcs, Entity.Lane_approach_movement_mcs, e => new Lane_approach_movement_mc(e) { _Lane_approach_movement = this }); }
        }

        internal void AddLane_approach_movement_mc(Lane_approach_movement_mc mc)
        {
            mc._Lane_approach_movement = this;
            AddChild(Lane_approach_movement_mcs, Entity.Lane_approach_movement_mcs, mc, mc.Entity);
        }

        private Leg OriginLeg
        {
            get { return Lane_approach?.Lane?.Leg; }
        }

        private Site Site
        {
            get { return OriginLeg?.Site; }
        }

        public IEnumerable<Lane_approach_movement_mc> CurrentVersionLaneApproachMovementMCs
        {
            get { return Lane_approach_movement_mcs.Where(m => m.Movement_class != null && SIProjectDB.IsCurrentVersionMC(m.MC_class)).ToList(); }
        }

        /// <summary>
        /// True when an included movement class uses the lane for this movement.
        /// </summary>
        public bool HasMovMC
        {
            get { return Lane_approach_movement_mcs.Any(m => m.Exists && m.Movement_class != null && m.Movement_class.Is_included); }
        }

        public bool AnyMCExists
        {
            get { return Lane_approach_movement_mcs.Any(m => m.Exists); }
        }

        /// <summary>
        /// Lets every movement class use the lane for this movement, or none.
        /// </summary>
        internal void SetExistsForAllMC(bool exists)
        {
            foreach (Lane_approach_movement_mc mc in Lane_approach_movement_mcs)
                mc.Exists = exists;
        }

        public Leg DestinationLeg
        {
            get { return Site?.Legs.FirstOrDefault(l => l.Orientation == Destination); }
        }

        /// <summary>
        /// The vehicle movement from the lane's leg to the destination.
        /// </summary>
        public Movement_vehicle_od MovementVehOD
        {
            get { return OriginLeg == null ? null : Site?.Movement_vehicle_ods.FirstOrDefault(m => m.Origin == OriginLeg.Orientation && m.Destination == Destination); }
        }

        public bool IsPossible
        {
            get { Movement_vehicle_od od = MovementVehOD; return od != null && od.Exists && od.IsDestinationLegPossible; }
        }

        /// <summary>
        /// The turn of the movement in 45 degree steps (0 a U-turn, 4 straight ahead).
        /// </summary>
        public int LocalDestination
        {
            get { return OriginLeg == null ? 0 : Movement_vehicle_od.CovertODToLocalTurn((int)OriginLeg.Orientation, (int)Destination); }
        }

        /// <summary>
        /// LocalDestination, with the U-turn last under the drive-on-left rule.
        /// </summary>
        public int LocalDestinationForSorting
        {
            get { int turn = LocalDestination; return turn == 0 && Site != null && Site.Driveonleft ? 8 : turn; }
        }

        /// <summary>
        /// The lane movements from this lane into the exit lanes of the destination leg.
        /// </summary>
        public IEnumerable<Lane_movement> LaneMovements
        {
            get
            {
                Lane lane = Lane_approach?.Lane;
                return lane == null ? Enumerable.Empty<Lane_movement>() : lane.Lane_movements_as_SourceLane.Where(m => m.DestinationLane != null && m.DestinationLane.Leg?.Orientation == Destination).ToList();
            }
        }

        public string ODMovName
        {
            get { return MovementVehOD?.ODMovName ?? string.Empty; }
        }
    }
}
