/*
 * Captures the low-angle slip destination of a lane approach and a grid of which movement classes
 * exist for each destination.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;

namespace AlroVex.SI.UI.Windows
{
    class GeoDialogLaneApproachData
    {
        bool[,] _laneApprMovMCExists;
        enumSILegOrientations? _lowAngleSlipDestination;

        internal GeoDialogLaneApproachData(Lane_approach laneAppr)
        {
            _laneApprMovMCExists = new bool[8, 12]; //8 rows (destinations), 12 cols (movement classes)

            LowAngleSlipDestination = laneAppr.LowAngleSlipDestination;

            foreach (var l in laneAppr.Lane_approach_movements.SelectMany(l => l.CurrentVersionLaneApproachMovementMCs))
            {
                // Destination picks the row and the 1-based MC_class picks the column, so class 1
                // is column 0; cells with no entry stay false, and a repeated cell keeps the last
                // value.
                _laneApprMovMCExists[(int)l.Lane_approach_movement.Destination, l.MC_class - 1] = l.Exists;
            }
        }

        internal enumSILegOrientations? LowAngleSlipDestination
        {
            get { return _lowAngleSlipDestination; }
            set { _lowAngleSlipDestination = value; }
        }

        /// <summary>
        /// Exposes the array itself, not a copy.
        /// </summary>
        internal bool[,] LaneApproachMovementMCExists
        {
            get { return _laneApprMovMCExists; }
        }
    }
}
