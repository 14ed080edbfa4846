/*
 * Checks the site geometry edited in this dialog before the changes are accepted.
 * DoValidateChanges runs a fixed series of checks over Site, covering movement classes and
 * movements, lane-change percentages, the order of movements across adjacent lanes, lane groups
 * and overflow directions, islands, slip lanes, two-segment lanes, lane lengths, pedestrian
 * crossings on slip lanes and segment balance. A failed hard check shows an error and returns
 * false at once. A warning check stops validation only when showWarningMessage returns false.
 * Along the way it reassigns Site.CurrentMC without restoring it, and it may write each leg's
 * Approach_distance and Exit_distance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Returns true only when every check passes or every warning raised is accepted. The
        /// checks run in a fixed order, so the first failing check decides which message the user
        /// sees and skips the later checks. A change to model data made by an earlier block, such
        /// as the approach and exit distances, is not undone when a later block fails.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            // When HasInputError reports a problem for this dialog, validation stops before any
            // model check runs. This method shows no message of its own in that case.
            if (HasInputError(this))
            {
                return false;
            }

            //
            // Every included movement class should be used by at least one lane
            //
            foreach (var movClass in Site.IncludedMovementClasses)
            {
                // HasCurrentMCMov below answers for Site.CurrentMC, so the class must be set
                // before the lanes are searched. It stays set to the class that was checked last.
                Site.CurrentMC = movClass;

                // The two breaks end the lane loop and then the leg loop, so the search stops at
                // the first lane that carries this class.
                var movementFound = false;

                foreach (var leg in Site.SortedLegs)
                {
                    foreach (var lane in leg.SortedApproachLanes)
                    {
                        if (lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Any(m => m.HasCurrentMCMov))
                        {
                            movementFound = true;

                            break;
                        }
                    }

                    if (movementFound)
                    {
                        break;
                    }
                }

                // The warning appears only for a class that no approach lane on any leg uses. If
                // showWarningMessage returns true, the loop goes on to the next class. If it
                // returns false, validation fails.
                if (!movementFound &&
                    !showWarningMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_WarningMessage1") as string,
                        movClass.LongName_ForDisplay)))
                {
                    return false;
                }
            }

            //
            // Every existing movement must be served by a lane of its leg
            //
            foreach (var leg in Site.SortedLegs)
            {
                // Only existing vehicle OD movements whose origin is this leg are checked, so each
                // movement is tested against the lanes of its own leg.
                foreach (var movOd in leg.Site.SortedExistingMovVehODs.Where(od => od.OriginLeg == leg))
                {
                    var laneFound = false;

                    foreach (var lane in leg.SortedApproachLanes)
                    {
                        // A lane serves the movement when one of its possible movements has the
                        // same local destination, with the enum compared as an int, and HasMovMC
                        // is true for that movement.
                        if (lane.LaneApproach.SortedPossibleLaneApproachMovements
                                .Where(m => m.LocalDestination == (int)movOd.LocalDestination)
                                .Any(m => m.HasMovMC))
                        {
                            laneFound = true;

                            break;
                        }
                    }

                    if (laneFound)
                    {
                        continue;
                    }

                    // An unserved U-turn on a freeway-aligned leg is allowed. Any other unserved
                    // movement is an error that names the movement and the leg.
                    if (movOd.LocalDestination == enumSILocalTurns.UTurn && leg.IsFreewayAlignedLeg)
                    {
                        continue;
                    }

                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessage2") as string,
                        movOd.ODMovName, leg.OrientationName));

                    return false;
                }
            }

            //
            // Lane change percentages of two-segment lanes
            //
            foreach (var leg in Site.SortedLegs)
            {
                foreach (var legItem in leg.SortedLegItems.Where(l => l.Lane != null))
                {
                    // Only two-segment lanes have lane-change percentages to check here. Every
                    // other configuration is skipped.
                    if (legItem.Lane.Configuration != (int)enumSILaneConfigurations.TwoSegment)
                    {
                        continue;
                    }

                    // The segment that is checked depends on the leg item. Segment2 is used when
                    // the item has no ExitLane, and Segment1 is used otherwise.
                    var segment = legItem.ExitLane == null ? legItem.Lane.Segment2 : legItem.Lane.Segment1;

                    foreach (var segmentMC in segment.SortedIncludedLaneSegmentMCs)
                    {
                        // The sum can exceed 100 only when both directions apply. For example, 60
                        // + 50 = 110 fails, while 50 + 50 = 100 passes. A class with only one
                        // applicable direction is never flagged.
                        if (segmentMC.IsPercent_change_to_left_applicable &&
                            segmentMC.IsPercent_change_to_right_applicable &&
                            segmentMC.Percent_change_to_left + segmentMC.Percent_change_to_right > 100f)
                        {
                            showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessage3") as string,
                                leg.OrientationName.ToUpper(), legItem.Lane.Laneno_ForDisplay));

                            return false;
                        }
                    }
                }
            }

            //
            // Movements of adjacent lanes must not cross
            //
            foreach (var movClass in Site.IncludedMovementClasses)
            {
                // This sets the current class again for the crossing check, because
                // HasCurrentMCMov on every lane is read relative to it.
                Site.CurrentMC = movClass;

                foreach (var leg in Site.SortedLegs)
                {
                    foreach (var lane in leg.SortedApproachLanes)
                    {
                        var laneApproach = lane.LaneApproach;
                        var leftItem     = lane.Leg_item.LeftAdjacentLaneLegItem;
                        var rightItem    = lane.Leg_item.RightAdjacentLaneLegItem;

                        // Movements are in sorted order by LocalDestinationForSorting. Each
                        // movement of this lane must not sort before the last movement of its left
                        // neighbour.
                        if (leftItem != null)
                        {
                            Lane left = leftItem.ApproachLane;

                            if (left != null && left.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Any(m => m.HasCurrentMCMov))
                            {
                                // Any has just confirmed that the left lane has a movement for
                                // this class, so Last finds one. For example, if the left lane's
                                // last movement sorts at 2 and this lane has a movement at 1, the
                                // movements cross and validation fails.
                                Lane_approach_movement lastLeftMov =
                                    left.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov)
                                                                                           .Last();

                                foreach (var movement in laneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov))
                                {
                                    if (lastLeftMov != null && movement.LocalDestinationForSorting < lastLeftMov.LocalDestinationForSorting)
                                    {
                                        // The message receives the leg name, this lane's display
                                        // number and the next number, and the class display id.
                                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessage4") as string,
                                            leg.OrientationName.ToUpper(), lane.Laneno_ForDisplay, lane.Laneno_ForDisplay + 1,
                                            movClass.Display_id_ForDisplay));

                                        return false;
                                    }
                                }
                            }
                        }

                        // This is the mirror of the left check. No movement of this lane may sort
                        // after the first movement of its right neighbour.
                        if (rightItem != null)
                        {
                            Lane right = rightItem.ApproachLane;

                            if (right != null && right.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Any(m => m.HasCurrentMCMov))
                            {
                                // For example, if the right lane's first movement sorts at 3 and
                                // this lane has a movement at 4, the movements cross and
                                // validation fails.
                                Lane_approach_movement firstRightMov =
                                    right.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov)
                                                                                            .First();

                                foreach (var movement in laneApproach.SortedPossibleLaneApproachMovements_AllMC.Where(m => m.HasCurrentMCMov))
                                {
                                    if (firstRightMov != null && movement.LocalDestinationForSorting > firstRightMov.LocalDestinationForSorting)
                                    {
                                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessage4") as string,
                                            leg.OrientationName.ToUpper(), lane.Laneno_ForDisplay, lane.Laneno_ForDisplay + 1,
                                            movClass.Display_id_ForDisplay));

                                        return false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //
            // Groups of neighbouring approach and exit lanes
            //
            foreach (var leg in Site.SortedLegs)
            {
                // Lanes are taken in leg item order. First on the next statement requires the leg
                // to have at least one lane item, because it throws on an empty sequence.
                Lane[] laneSet = leg.SortedLegItems.Where(li => li.IsLane)
                                                 .Select(li => li.Lane)
                                                 .ToArray();

                var currentIsApproach = laneSet.First().IsApproachLane;

                List<IEnumerable<Lane>> laneGroups = [];

                // The lanes are split into runs of consecutive lanes of the same kind, with
                // approach and exit alternating. For example, approach, approach, exit, exit,
                // approach gives [A A], [E E], [A]. Each run starts with a lane that matches the
                // toggled kind, so no run is empty and the loop ends.
                while (laneSet.Any())
                {
                    laneGroups.Add(laneSet.TakeWhile(l => l.IsApproachLane == currentIsApproach)
                                              .ToArray());

                    laneSet = laneSet.Skip(laneGroups.Last().Count()).ToArray();

                    currentIsApproach = !currentIsApproach;
                }

                // Because groups are never empty, All here means a whole run of approach lanes
                // that are all Short or Slip, which is an error.
                if (laneGroups.Any(g => g.All(l => l.IsApproachLane &&
                                                   (l.Configuration == (int)enumSILaneConfigurations.Short ||
                                                    l.Configuration == (int)enumSILaneConfigurations.Slip))))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAllShortLanes") as string,
                        leg.OrientationName.ToUpper()));

                    return false;
                }

                // This is the same rule for a run of exit lanes that are all Short or Slip.
                if (laneGroups.Any(g => g.All(l => !l.IsApproachLane &&
                                                   (l.Configuration == (int)enumSILaneConfigurations.Short ||
                                                    l.Configuration == (int)enumSILaneConfigurations.Slip))))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAllShortLanes_exit") as string,
                        leg.OrientationName.ToUpper()));

                    return false;
                }

                // A run of approach lanes that are all two-segment is an error.
                if (laneGroups.Any(g => g.All(l => l.IsApproachLane && l.Configuration == (int)enumSILaneConfigurations.TwoSegment)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAll2SegLanes") as string,
                        leg.OrientationName.ToUpper()));

                    return false;
                }

                // This catches runs of approach lanes that mix short, slip and two-segment lanes
                // with no Normal lane, which the three checks above let through.
                if (laneGroups.Any(g => g.All(l => l.IsApproachLane && l.Configuration != (int)enumSILaneConfigurations.Normal)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAllShortAnd2SegLanes") as string,
                        leg.OrientationName.ToUpper()));

                    return false;
                }

                // Only groups that contain a Short or Slip lane need their overflow directions
                // checked.
                var groups = laneGroups.Where(g => g.Any(l => l.Configuration == (int)enumSILaneConfigurations.Short ||
                                                              l.Configuration == (int)enumSILaneConfigurations.Slip));

                foreach (var group in groups)
                {
                    // Approach groups are skipped, so the overflow walks below apply only to exit
                    // groups. FirstOrDefault always finds a lane because groups are non-empty.
                    if (group.FirstOrDefault().IsApproachLane)
                    {
                        continue;
                    }

                    foreach (var lane in group)
                    {
                        // Normal and TwoSegment lanes start no walk. They also end every walk, as
                        // the while conditions show.
                        if (lane.LaneConfiguration == enumSILaneConfigurations.Normal ||
                            lane.LaneConfiguration == enumSILaneConfigurations.TwoSegment)
                        {
                            continue;
                        }

                        Lane current = lane;

                        // A lane whose Segment1 direction is not Left walks rightward. Each Short
                        // or Slip lane reached must have the direction Right, except the starting
                        // lane, which may also be Both.
                        if (lane.Segment1.MergeDivergeDirection != enumSIOverflowDirections.Left)
                        {
                            // The walk ends at the first Normal or TwoSegment lane, at a missing
                            // lane, or when there is no right neighbour. For example, a start lane
                            // with Both, then a Short lane with Right, then a Normal lane passes.
                            // A Short neighbour with Left fails.
                            while (current != null &&
                                   current.LaneConfiguration != enumSILaneConfigurations.Normal &&
                                   current.LaneConfiguration != enumSILaneConfigurations.TwoSegment)
                            {
                                var direction = current.Segment1.MergeDivergeDirection;

                                if (direction != enumSIOverflowDirections.Right &&
                                    !(direction == enumSIOverflowDirections.Both && current == lane))
                                {
                                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAllShortLanes_Overflow_exit") as string,
                                        leg.OrientationName.ToUpper()));

                                    return false;
                                }

                                if (current.Leg_item.RightAdjacentLaneLegItem == null)
                                {
                                    break;
                                }

                                current = current.Leg_item.RightAdjacentLaneLegItem.Lane;
                            }
                        }

                        // A Right-overflow lane needs only the rightward walk. Left and Both lanes
                        // also walk leftward.
                        if (lane.Segment1.MergeDivergeDirection == enumSIOverflowDirections.Right)
                        {
                            continue;
                        }

                        // The leftward walk starts again from lane, because the rightward walk
                        // may already have moved current.
                        current = lane;
                        while (current != null &&
                               current.LaneConfiguration != enumSILaneConfigurations.Normal &&
                               current.LaneConfiguration != enumSILaneConfigurations.TwoSegment)
                        {
                            var direction = current.Segment1.MergeDivergeDirection;

                            // This mirrors the rightward rule. Lanes reached to the left must have
                            // the direction Left, and only the starting lane may have Both.
                            if (direction != enumSIOverflowDirections.Left &&
                                !(direction == enumSIOverflowDirections.Both && current == lane))
                            {
                                showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageAllShortLanes_Overflow_exit") as string,
                                    leg.OrientationName.ToUpper()));

                                return false;
                            }

                            if (current.Leg_item.LeftAdjacentLaneLegItem == null)
                            {
                                break;
                            }

                            current = current.Leg_item.LeftAdjacentLaneLegItem.Lane;
                        }
                    }
                }
            }

            //
            // Islands
            //
            foreach (var leg in Site.SortedLegs)
            {
                // Legs with no island items are skipped.
                if (leg.SortedLegItems
                       .Where(i => i.Island != null)
                       .Any() == false)
                {
                    continue;
                }

                foreach (var legItem in leg.SortedLegItems.Where(i => i.Island != null))
                {
                    // An island is rejected when both its front and back widths are zero.
                    if (legItem.Island.Width == 0f && legItem.Island.Width_back == 0f)
                    {
                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageZeroWidthStripIsland") as string,
                            leg.OrientationName.ToUpper()));

                        return false;
                    }

                    // A short island needs a non-zero Width even when Width_back is not zero.
                    if (legItem.Island.Width == 0f && legItem.Island.Is_short)
                    {
                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageZeroWidthShortIsland") as string,
                            leg.OrientationName.ToUpper()));

                        return false;
                    }
                }
            }

            //
            // Slip lanes
            //
            foreach (var leg in Site.SortedLegsWithApproachLanes)
            {
                // The first slip lane found on an all-way-stop or pedestrian-crossing site ends
                // validation with an error. The lane's position plays no part in that case.
                foreach (var lane in leg.ApproachLanes.Where(l => l.IsSlipLane))
                {
                    if (Site.Sitetype == enumSIIntersectionTypes.AWSC)
                    {
                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageWrongSliplaneSetting_AWSC") as string));

                        return false;
                    }

                    if (Site.Sitetype == enumSIIntersectionTypes.PedestrianCrossingSignalised ||
                        Site.Sitetype == enumSIIntersectionTypes.PedestrianCrossingUnsignalised)
                    {
                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageWrongSliplaneSetting_PedCrossing") as string));

                        return false;
                    }

                    // For drive-on-left sites, a left slip lane may not have an approach lane as
                    // its left neighbour. Otherwise, a right slip lane may not have an approach
                    // lane as its right neighbour.
                    if (Site.Driveonleft)
                    {
                        if (lane.LaneApproach.IsLeftSlip &&
                            lane.Leg_item.LeftAdjacentLaneLegItem != null &&
                            lane.Leg_item.LeftAdjacentLaneLegItem.Lane.Type == (int)enumSILaneTypes.Approach)
                        {
                            showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageWrongSliplaneSetting_SpecialLeft") as string,
                                             leg.OrientationName.ToUpper()));

                            return false;
                        }
                    }
                    else
                    {
                        if (lane.LaneApproach.IsRightSlip &&
                            lane.Leg_item.RightAdjacentLaneLegItem != null &&
                            lane.Leg_item.RightAdjacentLaneLegItem.Lane.Type == (int)enumSILaneTypes.Approach)
                        {
                            showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessageWrongSliplaneSetting_SpecialRight") as string,
                                             leg.OrientationName.ToUpper()));

                            return false;
                        }
                    }
                }
            }

            //
            // Two-segment lanes with the same movement classes in both segments
            //
            foreach (var leg in Site.SortedLegsWithApproachLanes)
            {
                foreach (var lane in leg.ApproachLanes.Where(l => l.Configuration == (int)enumSILaneConfigurations.TwoSegment))
                {
                    // seg1MCs collects every class that exists in any current-version movement MC
                    // of the lane's approach. seg2MCs collects the existing classes of Segment2.
                    // Both are deferred queries, so they are re-evaluated on each Contains.
                    var seg1MCs = lane.LaneApproach.SortedPossibleLaneApproachMovements
                                      .SelectMany(i => i.CurrentVersionLaneApproachMovementMCs
                                                        .Where(l => l.Exists)
                                                        .Select(m => m.MC_class))
                                      .Distinct();

                    var seg2MCs = lane.Segment2.CurrentVersionLaneSegmentMCs
                                      .Where(i => i.Exists)
                                      .Select(l => l.MC_class)
                                      .Distinct();

                    // The two All checks test set equality. For example, {A, B} and {B, A} match
                    // and raise the warning, while {A} and {A, B} do not. If both sets are empty,
                    // All is true and the warning also appears.
                    if (seg1MCs.All(mc => seg2MCs.Contains(mc)) &&
                        seg2MCs.All(mc => seg1MCs.Contains(mc)) &&
                        !showWarningMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneDisciplines_ErrorMessage2SegmentLaneMCs") as string,
                            leg.OrientationName.ToUpper(), lane.Laneno_ForDisplay)))
                    {
                        return false;
                    }
                }
            }

            //
            // Approach and exit distances
            //
            foreach (var leg in Site.SortedLegs)
            {
                // A leg that is not a one-way exit gets Approach_distance set to the shared length
                // of its Normal and TwoSegment approach lanes, but only when all of them are
                // equal. For example, 100 and 100 set 100, while 100 and 80 leave the value
                // unchanged. First requires at least one such lane.
                if (!leg.IsOneWayExit)
                {
                    var fullApproachLanes = leg.ApproachLanes
                                               .Where(l => l.Configuration == (int)enumSILaneConfigurations.Normal ||
                                                           l.Configuration == (int)enumSILaneConfigurations.TwoSegment);

                    var firstApproachLane = fullApproachLanes.First();

                    if (fullApproachLanes.All(l => l.Length == firstApproachLane.Length))
                    {
                        leg.Approach_distance = firstApproachLane.Length;
                    }
                }

                // This is the same rule for exit lanes on legs that are not one-way approaches. It
                // writes to Exit_distance.
                if (!leg.IsOneWayApproach)
                {
                    var fullExitLanes = leg.ExitLanes
                                           .Where(l => l.Configuration == (int)enumSILaneConfigurations.Normal ||
                                                       l.Configuration == (int)enumSILaneConfigurations.TwoSegment);

                    var firstExitLane = fullExitLanes.First();

                    if (fullExitLanes.All(l => l.Length == firstExitLane.Length))
                    {
                        leg.Exit_distance = firstExitLane.Length;
                    }
                }
            }

            //
            // Short lane lengths
            //
            foreach (var leg in Site.SortedLegsWithApproachLanes)
            {
                foreach (var lane in leg.ApproachLanes.Where(l => l.IsShortLane))
                {
                    // A short lane may not be longer than any non-short approach lane on its leg.
                    // For example, a short lane of 120 beside a normal lane of 100 fails.
                    if (leg.ApproachLanes.Any(l => !l.IsShortLane && l.Length < lane.Length))
                    {
                        showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ShortLaneLengthWarningMessage") as string,
                            leg.OrientationName, lane.Laneno_ForDisplay));

                        return false;
                    }
                }
            }

            //
            // Signalised pedestrian crossings on slip lanes
            //
            foreach (var leg in Site.SortedLegsWithApproachLanes.Where(l => l.MovementPedSlipLaneSignalCrossing_Existing != null))
            {
                // These are the first and last signal-controlled left slip lanes, and the same for
                // right slips, in sorted order. A side with no such lane falls back to lane number
                // 0.
                var leftLane   = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip)
                                                        .FirstOrDefault(l => l.LaneApproach.Slip_control_type == (int)enumSILaneSlipControlType.Signals);
                var leftLane2  = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip)
                                                        .LastOrDefault(l => l.LaneApproach.Slip_control_type == (int)enumSILaneSlipControlType.Signals);
                var rightLane  = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip)
                                                        .FirstOrDefault(l => l.LaneApproach.Slip_control_type == (int)enumSILaneSlipControlType.Signals);
                var rightLane2 = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip)
                                                        .LastOrDefault(l => l.LaneApproach.Slip_control_type == (int)enumSILaneSlipControlType.Signals);

                int minLeftLane  = Math.Min(leftLane?.Laneno ?? 0, leftLane2?.Laneno ?? 0);
                int maxLeftLane  = Math.Max(leftLane?.Laneno ?? 0, leftLane2?.Laneno ?? 0);
                int minRightLane = Math.Min(rightLane?.Laneno ?? 0, rightLane2?.Laneno ?? 0);
                int maxRightLane = Math.Max(rightLane?.Laneno ?? 0, rightLane2?.Laneno ?? 0);

                // Signal-controlled slip lanes on a side must be contiguous. If left slips 1 and 3
                // are signalised and lane 2 between them is not, validation fails. Lanes at the
                // end numbers themselves are not tested.
                if ((leftLane != null && leftLane2 != null &&
                     leg.SortedApproachLanes.Any(i => i.Laneno > minLeftLane && i.Laneno < maxLeftLane &&
                                                      i.LaneApproach.Slip_control_type != (int)enumSILaneSlipControlType.Signals)) ||
                    (rightLane != null && rightLane2 != null &&
                     leg.SortedApproachLanes.Any(i => i.Laneno > minRightLane && i.Laneno < maxRightLane &&
                                                      i.LaneApproach.Slip_control_type != (int)enumSILaneSlipControlType.Signals)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousSignalSlipLanesWithPedWarningMessage") as string,
                        leg.OrientationName));

                    return false;
                }
            }

            //
            // Zebra crossings on slip lanes
            //
            foreach (var leg in Site.SortedLegsWithApproachLanes.Where(l => l.MovementPedSlipLaneZebraCrossing_Existing != null))
            {
                // This uses the same bracketing as the signal check, but with slip lanes that have
                // sign control.
                var leftLane   = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip)
                                                        .FirstOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var leftLane2  = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip)
                                                        .LastOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var rightLane  = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip)
                                                        .FirstOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var rightLane2 = leg.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip)
                                                        .LastOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);

                int minLeftLane  = Math.Min(leftLane?.Laneno ?? 0, leftLane2?.Laneno ?? 0);
                int maxLeftLane  = Math.Max(leftLane?.Laneno ?? 0, leftLane2?.Laneno ?? 0);
                int minRightLane = Math.Min(rightLane?.Laneno ?? 0, rightLane2?.Laneno ?? 0);
                int maxRightLane = Math.Max(rightLane?.Laneno ?? 0, rightLane2?.Laneno ?? 0);

                // A lane strictly between the first and last sign-controlled slip lane on a side
                // that lacks sign control fails the check.
                if ((leftLane != null && leftLane2 != null &&
                     leg.SortedApproachLanes.Any(i => i.Laneno > minLeftLane && i.Laneno < maxLeftLane &&
                                                      !i.LaneApproach.HasSignControlledSlipLane)) ||
                    (rightLane != null && rightLane2 != null &&
                     leg.SortedApproachLanes.Any(i => i.Laneno > minRightLane && i.Laneno < maxRightLane &&
                                                      !i.LaneApproach.HasSignControlledSlipLane)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousUnsignalisedSlipLanesWithPedWarningMessage") as string,
                        leg.OrientationName));

                    return false;
                }
            }

            //
            // Segments need the same number of lanes on both sides
            //
            if (Site.IsSegment &&
                (Site.Legs.First().SortedApproachLanes.Count() != Site.Legs.First().OppositeLeg.SortedExitLanes.Count() ||
                 Site.Legs.First().SortedExitLanes.Count() != Site.Legs.First().OppositeLeg.SortedApproachLanes.Count()))
            {
                showErrorMessage(Application.Current.TryFindResource("dialogtextLaneGeometry_SegmentWithUnbalancedLanesWarningMessage") as string);

                return false;
            }

            //
            // Short slip lanes next to islands
            //
            var shortSlipNearIsland = false;
            // The warning is shown at most once, however many lanes match, so only a flag and the
            // message text are kept.
            var warningMessage      = "";

            foreach (var leg in Site.SortedLegsWithApproachLanes)
            {
                foreach (var legItem in leg.SortedLegItems.Where(li => li.IsLane &&
                                                                       li.Lane.IsApproachLane &&
                                                                       li.Lane.IsSlipLane &&
                                                                       !li.Lane.LaneApproach.IsShared &&
                                                                       li.Lane.IsShortLane))
                {
                    // An unshared short slip lane matches when an island sits beside it: to the
                    // right of a left slip lane, or to the left of a right slip lane.
                    if ((legItem.Lane.LaneApproach.IsLeftSlip &&
                         legItem.RightAdjacentLegItem is not null &&
                         legItem.RightAdjacentLegItem.IsIsland) ||
                        (legItem.Lane.LaneApproach.IsRightSlip &&
                         legItem.LeftAdjacentLegItem is not null &&
                         legItem.LeftAdjacentLegItem.IsIsland))
                    {
                        shortSlipNearIsland = true;
                        warningMessage      = Application.Current.TryFindResource("dialogtextLaneGeometry_ShortSlipNearIslandWarningMessage") as string;
                    }
                }
            }

            // Validation passes when no lane matched. Otherwise, the user's response to the
            // warning decides the result.
            if (!shortSlipNearIsland)
            {
                return true;
            }

            return showWarningMessage(warningMessage);
        }
    }
}
