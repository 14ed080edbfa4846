using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A lane to lane movement: traffic from an approach lane (the source lane) into an exit lane
    /// (the destination lane), with the proportion of each movement class's flow it takes.
    /// </summary>
    public partial class Lane_movement : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_movement>
    {
        public Lane_movement()
            : this(null)
        {
        }

        public Lane_movement(AlroVex.SI.Entities.ProjectDB.Lane_movement entity)
            : base(entity)
        {
        }

        public float Lane_blockage_calib_factor { get => Entity.Lane_blockage_calib_factor; set => Set(Entity.Lane_blockage_calib_factor, value, v => Entity.Lane_blockage_calib_factor = v, nameof(Lane_blockage_calib_factor)); }

        internal Lane _SourceLane;

        public Lane SourceLane
        {
            get { return _SourceLane; }
            set
            {
                if (_SourceLane == value)
                    return;
                _SourceLane?.RemoveLane_movement(this);
                value?.AddLane_movement(this);
                SendPropertyChanged(nameof(SourceLane));
            }
        }

        private Lane _DestinationLane;

        public Lane DestinationLane
        {
            get
            {
                if (_DestinationLane == null && Entity.DestinationLane != null)
                    _DestinationLane = SourceLane?.Leg?.Site?.Legs.SelectMany(l => l.Lanes).FirstOrDefault(l => l.Entity == Entity.DestinationLane);
                return _DestinationLane;
            }
            set
            {
                SendPropertyChanging();
                _DestinationLane = value;
                Entity.DestinationLane = value?.Entity;
                SendPropertyChanged(nameof(DestinationLane));
            }
        }

        private HashSet<Lane_movement_mc> _Lane_movement_mcs;

        internal HashSet<Lane_movement_mc> Lane_movement_mcs
        {
            get { return LoadChildren(ref _Lane_movement_mcs, Entity.Lane_movement_mcs, e => new Lane_movement_mc(e) { _Lane_movement = this }); }
        }

        public void AddLane_movement_mc(Lane_movement_mc mc)
        {
            mc._Lane_movement = this;
            AddChild(Lane_movement_mcs, Entity.Lane_movement_mcs, mc, mc.Entity);
        }

        public IEnumerable<Lane_movement_mc> CurrentVersionLaneMovementMCs
        {
            get { return Lane_movement_mcs.Where(m => m.Movement_class != null && SIProjectDB.IsCurrentVersionMC(m.Movement_class.MC_class)).ToList(); }
        }

        /// <summary>
        /// True when some movement class sends flow along the lane movement.
        /// </summary>
        public bool Exists
        {
            get { return Lane_movement_mcs.Any(m => m.Flow_proportion > 0); }
        }
    }
}
