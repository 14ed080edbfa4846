using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_leg
    {
        private Leg _Leg;

        /// <summary>
        /// The leg of the site whose outputs these are (by orientation).
        /// </summary>
        public Leg Leg
        {
            get
            {
                if (_Leg == null)
                    _Leg = Outputset?.Site?.Legs.FirstOrDefault(l => (int)l.Orientation == Entity.Orientation);
                return _Leg;
            }
        }

        /// <summary>
        /// The number of the leg these outputs are for (0 when the site no longer has the leg).
        /// </summary>
        public int LegNumber
        {
            get { return Leg == null ? 0 : Leg.LegNumber; }
        }

        public string Leg_UUID
        {
            get { return Leg?.Leg_UUID; }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        /// <summary>
        /// True when the level of service is worse than the target of the network.
        /// </summary>
        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }

        public IEnumerable<Output_leg_mc> CurrentVersionOutputLegMCs
        {
            get { return Output_leg_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The approach lanes of the leg, in lane order.
        /// </summary>
        public IEnumerable<Output_lane> SortedOutputApproachLanes
        {
            get { return Output_lanes.OrderBy(l => l.Laneno).ToList(); }
        }

        /// <summary>
        /// The exit lanes of the leg, in lane order.
        /// </summary>
        public IEnumerable<Output_lane_exit> SortedOutputExitLanes
        {
            get { return Output_lane_exits.OrderBy(l => l.Output_lane_exit_id).ToList(); }
        }

        /// <summary>
        /// True when a queue of a lane of the leg is held back by the downstream queue.
        /// </summary>
        public bool IsQueueFromDownstream
        {
            get { return Output_lanes.Any(l => l.IsQueueFromDownstream); }
        }

        /// <summary>
        /// True when the storage of a lane of the leg limited its queue.
        /// </summary>
        public bool QueueConstraintApplied
        {
            get { return Output_lanes.Any(l => l.QueueConstraintApplied); }
        }

        /// <summary>
        /// The outputs of the movements that enter the site by this leg.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od> Output_movement_vehicle_ods_exists
        {
            get { return Outputset == null ? Enumerable.Empty<Output_movement_vehicle_od>() : Outputset.Output_movement_vehicle_ods_exists.Where(o => o.Entity.Origin == Entity.Orientation).ToList(); }
        }
    }
}
