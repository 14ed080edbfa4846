/*
 * Checks the pedestrian settings of the dialog's site before its changes are accepted, running the
 * checks in a fixed order and stopping at the first failure. It reads the site's legs, each leg's
 * existing pedestrian movements, the diagonal crossing and the approach lanes of legs with
 * slip-lane crossings. Only the timing check on user-set minimum green and clearance shows a
 * warning without stopping the save. Once every check passes, it applies the entries held in
 * allSitesAllLanesList, refreshes each other site listed in siteIDs, and then empties both
 * collections.
 */
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using static AlroVex.SI.Data.Movement_ped;


namespace AlroVex.SI.UI.Windows
{
    public partial class PedestrianMovementsDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// Validates the pedestrian settings before they are saved; returns false at the first
        /// error, after showing its message. Pending changes to other sites are applied only once
        /// every check has passed, so a rejection leaves them pending.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            //-------------
            if (HasInputError(this))
                return false;

            //-------------
            if (Site.IsRoundabout)
            {
                // On a roundabout, any leg whose main crossing type is 1 is rejected, and the
                // message names that leg's orientation in upper case.
                foreach (var c in Site.SortedLegs)
                {
                    if (c.PedMainCrossingType == 1)
                    {
                        showErrorMessageMovData(string.Format(Application.Current.TryFindResource("dialogtextPedMovRoundaboutPedErrorMsgStrFormat") as string, c.OrientationName.ToUpper()));
                        return false;
                    }
                }
            }

            //-------------
            if (Site.IsPedDiagonalCrossing)
            {
                // The diagonal crossing is checked before the per-leg movements, so its error is
                // shown first when both are invalid.
                if (!Site.MovementPedDiagonalCrossing.Is_walk_time_extended && Site.MovementPedDiagonalCrossing.Is_high_priority)
                {
                    showErrorMessageMovData(string.Format(Application.Current.TryFindResource("msgboxtextPedMovDataHighPriorityWalkTimeExtensionError") as string, Site.MovementPedDiagonalCrossing.Display_id));
                    return false;
                }

                // A high-priority diagonal crossing must also use actuation option 1. Option 0 or
                // 2 fails even when walk time is extended.
                if (Site.MovementPedDiagonalCrossing.Is_high_priority && Site.MovementPedDiagonalCrossing.Actuation_option != 1) // 1: the existing actuation settings (shown N/A, 0 none, 2 a percentage)
                {
                    showErrorMessageMovData(string.Format(Application.Current.TryFindResource("msgboxtextPedMovDataHighPriorityPhaseActuationError") as string, Site.MovementPedDiagonalCrossing.Display_id));
                    return false;
                }
            }

            // These two rules run whether or not the site is signalised, and they cover every
            // existing pedestrian movement on every leg. The first movement that breaks either
            // rule ends validation.
            foreach (var sortedLeg in Site.SortedLegs)
            {
                foreach (var pedM in sortedLeg.SortedExistingMovementPeds)
                {
                    if (pedM.Is_high_priority && !pedM.Is_walk_time_extended)
                    {
                        showErrorMessageMovData(string.Format(Application.Current.TryFindResource("msgboxtextPedMovDataHighPriorityWalkTimeExtensionError") as string, pedM.Display_id));
                        return false;
                    }

                    if (pedM.Is_high_priority && pedM.Actuation_option != 1) // 1: the existing actuation settings (shown N/A, 0 none, 2 a percentage)
                    {
                        showErrorMessageMovData(string.Format(Application.Current.TryFindResource("msgboxtextPedMovDataHighPriorityPhaseActuationError") as string, pedM.Display_id));
                        return false;
                    }
                }
            }

            //---------------
            // Check with min green enter the user data and the calculated for each Ped movements
            if (Site.IsSignals)
            {
                foreach (var sortedLeg in Site.SortedLegs)
                {
                    foreach (var pedM in sortedLeg.SortedExistingMovementPeds)
                    {
                        // A warning needs both values to be user-set: a movement with a calculated
                        // minimum green, or a calculated first clearance, is skipped.
                        if (!pedM.Minimum_green_time_user)
                            continue;

                        if (!pedM.Clearance1_time_user)
                            continue;

                        // The warning does not fail validation. The break leaves only the inner
                        // loop, so the outer loop carries on and the warning can appear once for
                        // each leg that has such a movement.
                        showWarningMessageMovTiming(TryFindResource("msgboxtextPedMovTimingClearance1Warning") as string);
                        break;
                    }
                }
            }

            //---------------
            // Check with min clearance enter the user data and the calculated for each Ped movements
            if (Site.IsSignals)
            {
                foreach (var c in Site.SortedLegs)
                {
                    foreach (var pedM in c.SortedExistingMovementPeds)
                    {
                        // Only movements whose second clearance is entered manually (option 0) and
                        // whose first clearance is user-set are tested. Yellow-time and
                        // intergreen-time options skip this check.
                        if (pedM.Clearance2_time_option != 0) // 0: entered manually (1 yellow time, 2 intergreen time)
                            continue;
                        if (!pedM.Clearance1_time_user)
                            continue;
                        // Example: first clearance 3 plus second clearance 2 gives 5. Against a
                        // minimum clearance of 6, this falls through to the error. Against a
                        // minimum of 5, the movement passes.
                        if (pedM.Clearance1_time + pedM.Clearance2_time >= pedM.Minimum_clearance_time)
                            continue;

                        showErrorMessageMovTiming(TryFindResource("msgboxtextPedMovTimingMinimumClearanceTimeError") as string);
                        return false;
                    }
                }
            }

            //---------------
            // Signalised slip lane crossings
            foreach (var c in Site.SortedLegsWithApproachLanes.Where(l => l.MovementPedSlipLaneSignalCrossing_Existing != null))
            {
                // Finds the first and last signal-controlled left and right slip lanes, in the
                // order of SortedApproachLanes. Any lane found between the two must itself be a
                // signal-controlled slip lane on the same side.
                var firstLeftApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip).FirstOrDefault(l => l.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled);
                var lastLeftApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip).LastOrDefault(l => l.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled);
                var firstRightApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip).FirstOrDefault(l => l.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled);
                var lastRightApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip).LastOrDefault(l => l.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled);

                // Min and max make the range independent of sort direction. A side with no such
                // lane gets 0s here, but the checks below only use the range when both ends were
                // found.
                int minLeftLaneNo = Math.Min(firstLeftApproach != null ? firstLeftApproach.Laneno : 0, lastLeftApproach != null ? lastLeftApproach.Laneno : 0);
                int maxLeftLaneNo = Math.Max(firstLeftApproach != null ? firstLeftApproach.Laneno : 0, lastLeftApproach != null ? lastLeftApproach.Laneno : 0);
                int minRightLaneNo = Math.Min(firstRightApproach != null ? firstRightApproach.Laneno : 0, lastRightApproach != null ? lastRightApproach.Laneno : 0);
                int maxRightLaneNo = Math.Max(firstRightApproach != null ? firstRightApproach.Laneno : 0, lastRightApproach != null ? lastRightApproach.Laneno : 0);

                // Example: signal-controlled left slip lanes 1 and 3, with lane 2 not a
                // signal-controlled left slip, gives the range 1 to 3. Lane 2 lies strictly inside
                // it, so the error is shown. A single such lane gives min equal to max, so no lane
                // can lie between them.
                if (firstLeftApproach != null && lastLeftApproach != null
                    && c.SortedApproachLanes.Any(a => a.Laneno > minLeftLaneNo && a.Laneno < maxLeftLaneNo
                        && !(a.LaneApproach.IsLeftSlip && a.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled)))
                {
                    // The message is formatted with the leg's orientation name as it stands,
                    // without upper-casing.
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousSignalSlipLanesWithPedWarningMessage") as string, c.OrientationName));
                    return false;
                }

                if (firstRightApproach != null && lastRightApproach != null
                    && c.SortedApproachLanes.Any(a => a.Laneno > minRightLaneNo && a.Laneno < maxRightLaneNo
                        && !(a.LaneApproach.IsRightSlip && a.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.SignalControlled)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousSignalSlipLanesWithPedWarningMessage") as string, c.OrientationName));
                    return false;
                }
            }

            //---------------
            // Zebra slip lane crossings
            foreach (var c in Site.SortedLegsWithApproachLanes.Where(l => l.MovementPedSlipLaneZebraCrossing_Existing != null))
            {
                // Mirrors the signalised check above, but for zebra slip-lane crossings: the lanes
                // at the ends and those between them are judged by HasSignControlledSlipLane
                // instead of the signal control type.
                var firstLeftApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip).FirstOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var lastLeftApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsLeftSlip).LastOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var firstRightApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip).FirstOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);
                var lastRightApproach = c.SortedApproachLanes.Where(i => i.LaneApproach.IsRightSlip).LastOrDefault(l => l.LaneApproach.HasSignControlledSlipLane);

                int minLeftLaneNo = Math.Min(firstLeftApproach != null ? firstLeftApproach.Laneno : 0, lastLeftApproach != null ? lastLeftApproach.Laneno : 0);
                int maxLeftLaneNo = Math.Max(firstLeftApproach != null ? firstLeftApproach.Laneno : 0, lastLeftApproach != null ? lastLeftApproach.Laneno : 0);
                int minRightLaneNo = Math.Min(firstRightApproach != null ? firstRightApproach.Laneno : 0, lastRightApproach != null ? lastRightApproach.Laneno : 0);
                int maxRightLaneNo = Math.Max(firstRightApproach != null ? firstRightApproach.Laneno : 0, lastRightApproach != null ? lastRightApproach.Laneno : 0);

                // Any lane whose number is strictly between the first and last sign-controlled
                // left slip lanes, and that is not one itself, breaks contiguity and rejects the
                // save.
                if (firstLeftApproach != null && lastLeftApproach != null
                    && c.SortedApproachLanes.Any(a => a.Laneno > minLeftLaneNo && a.Laneno < maxLeftLaneNo
                        && !(a.LaneApproach.IsLeftSlip && a.LaneApproach.HasSignControlledSlipLane)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousUnsignalisedSlipLanesWithPedWarningMessage") as string, c.OrientationName));
                    return false;
                }

                if (firstRightApproach != null && lastRightApproach != null
                    && c.SortedApproachLanes.Any(a => a.Laneno > minRightLaneNo && a.Laneno < maxRightLaneNo
                        && !(a.LaneApproach.IsRightSlip && a.LaneApproach.HasSignControlledSlipLane)))
                {
                    showErrorMessage(string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_ContiguousUnsignalisedSlipLanesWithPedWarningMessage") as string, c.OrientationName));
                    return false;
                }
            }

            //-------------
            if (allSitesAllLanesList != null)
            {
                // Applying these entries happens only after every check above has passed. An
                // earlier return leaves them in the collection for the next validation attempt.
                foreach (var key in allSitesAllLanesList.Keys)
                    (allSitesAllLanesList[key] as IApplyToAllSitesAllLanes).ApplyToAllSitesAllLanes(key);
            }

            if (siteIDs != null)
            {
                // siteIDs is walked by position with ElementAt. The current site is skipped, since
                // its own changes are submitted through this dialog.
                for (int index = 0; index < siteIDs.Count(); index++)
                {
                    if (Site.Site_id == siteIDs.ElementAt(index))
                        continue;

                    // An ID with no matching site in the project is passed over without error.
                    var otherSite = Site.Project.AllSites.Where(s => s.Site_id == siteIDs.ElementAt(index)).FirstOrDefault();
                    if (otherSite != null)
                    {
                        // Each other listed site has its output sets removed and is notified that
                        // changes were submitted. Both steps happen only after this site's checks
                        // have all passed.
                        otherSite.RemoveOutputset(true, true, true);
                        otherSite.NotifyChangesSubmitted(true);
                    }
                }
            }

            // Emptying both collections means a later call to this method re-applies nothing from
            // this save, and refreshes no other site from it, unless new entries are added.
            siteIDs.Clear();
            allSitesAllLanesList.Clear();

            return true;
        }
    }
}
