/*
 * Propagates the saturation-flow-estimation flag of the current lane's approach to the other
 * approach lanes of the same leg that share an included, existing movement with it in any movement
 * class. A first pass either copies the flag to each matching lane or reconciles it with theirs.
 * If that pass finds a conflict, it clears the current lane's flag and stops, and a second pass
 * then clears the flag on every other lane sharing such a class. Two local functions map a class
 * display id to the matching per-class movement list and test whether a lane approach has an
 * included movement in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// isSatChecked is the new estimation state, and isMCChecked chooses reconciling the
        /// existing flags instead of overwriting them. The method returns without changing anything
        /// when there is no current leg item, or when that item is an island or has an exit lane.
        /// </summary>
        private void processSatEstCheckBoxes(bool isSatChecked, bool isMCChecked)
        {
            // Save setting to be used by all other lanes of the current leg with the same movements
            if (Site == null) return;
            if (Site.CurrentLeg == null) return;
            if (Site.CurrentLeg.CurrentLegItem == null) return;

            Leg_item legI = Site.CurrentLeg.CurrentLegItem;
            if (legI.IsIsland) return;
            if (legI.ExitLane != null) return;

            bool isCurrentReset = false;
            Lane_approach currentLA = legI.Lane.LaneApproach;
            var sortedMovementsOnCurrentLA = currentLA.SortedPossibleLaneApproachMovements_AllMC;
            // If no movements exist at current lane approach, abort!
            if (sortedMovementsOnCurrentLA.Count() == 0) return;

            // The classes to examine come from the first sorted movement only, keeping just those
            // that exist.
            IEnumerable<Lane_approach_movement_mc> movementClasses =
                sortedMovementsOnCurrentLA.First().CurrentVersionLaneApproachMovementMCs.Where(i => i.Exists);

            // Movements of a lane approach that belong to the given movement class id
            Func<Lane_approach, IEnumerable<Lane_approach_movement_mc>> MovementsFor(string mcID)
            {
                // Returns null for any display id not listed here, so that class is skipped in
                // both passes.
                switch (mcID)
                {
                    case "B": return la => la.SortedPossibleLaneApproachMovements_B;
                    case "C": return la => la.SortedPossibleLaneApproachMovements_C;
                    case "T": return la => la.SortedPossibleLaneApproachMovements_T;
                    case "U1": return la => la.SortedPossibleLaneApproachMovements_U1;
                    case "U2": return la => la.SortedPossibleLaneApproachMovements_U2;
                    case "U3": return la => la.SortedPossibleLaneApproachMovements_U3;
                    case "U4": return la => la.SortedPossibleLaneApproachMovements_U4;
                    case "U5": return la => la.SortedPossibleLaneApproachMovements_U5;
                    case "U6": return la => la.SortedPossibleLaneApproachMovements_U6;
                    case "LV": return la => la.SortedPossibleLaneApproachMovements_LV;
                    case "HV": return la => la.SortedPossibleLaneApproachMovements_HV;
                    case "TR": return la => la.SortedPossibleLaneApproachMovements_TR;
                    default: return null;
                }
            }

            bool HasIncludedMovement(Lane_approach la, Func<Lane_approach, IEnumerable<Lane_approach_movement_mc>> movements)
            {
                // A movement counts only if its class is included and the movement itself exists.
                return movements(la).Where(i => i.Movement_class.Is_included).Any(m => m.Exists);
            }

            // Apply the setting to other lanes with the same movement
            foreach (Lane_approach_movement_mc lmc in movementClasses)
            {
                var movements = MovementsFor(lmc.Movement_class.Display_id);
                if (movements != null && HasIncludedMovement(currentLA, movements))
                {
                    foreach (Lane lane in Site.CurrentLeg.ApproachLanes)
                    {
                        // The current lane is the source of the setting, so it is not compared
                        // against itself.
                        if (lane == legI.Lane) continue;
                        Lane_approach la = lane.LaneApproach;
                        if (!HasIncludedMovement(la, movements)) continue;

                        // Without the class option, the checkbox value overwrites the flag on
                        // every other matching lane.
                        if (!isMCChecked)
                        {
                            la.Is_satn_flow_estimation_applied = isSatChecked;
                        }
                        else if (la.Is_satn_flow_estimation_applied)
                        {
                            // With the class option, a lane that is on stays on only while the
                            // current lane is also on.
                            if (!currentLA.Is_satn_flow_estimation_applied)
                                la.Is_satn_flow_estimation_applied = false;
                        }
                        else if (currentLA.Is_satn_flow_estimation_applied)
                        {
                            // Settings differ: estimation can't be applied to the current lane either
                            currentLA.Is_satn_flow_estimation_applied = false;
                            // Example: the current lane is on, lane A is on and lane B is off. A
                            // is left alone, B turns the current flag off and ends the scan, and
                            // the second pass then turns A off too.
                            isCurrentReset = true;
                            break;
                        }
                    }
                }

                // Also stops the outer loop, since the second pass clears the flag across all
                // classes.
                if (isCurrentReset) break;
            }

            if (!isCurrentReset) return;

            // Estimation was turned off on the current lane: turn it off on all other lanes with the same movements
            foreach (Lane_approach_movement_mc lmc in movementClasses)
            {
                var movements = MovementsFor(lmc.Movement_class.Display_id);
                // Uses the same class filter as the first pass, checked against the current lane.
                if (movements == null || !HasIncludedMovement(currentLA, movements)) continue;

                foreach (Lane lane in Site.CurrentLeg.ApproachLanes)
                {
                    if (lane == legI.Lane) continue;
                    if (HasIncludedMovement(lane.LaneApproach, movements))
                        lane.LaneApproach.Is_satn_flow_estimation_applied = false;
                }
            }
        }
    }
}
