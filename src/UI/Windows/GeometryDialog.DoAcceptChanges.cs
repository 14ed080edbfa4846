/*
 * Commits the geometry dialog's edits to the site. When the dialog was edited, it deletes removed
 * leg items and island connections, resets movement data and flow proportions for the collected
 * origin-destinations, and adjusts islands, pedestrian crossings and zebra priority data. After
 * the base accept runs, and only while DialogResult is not true, it rebases the added, removed and
 * initial item lists and the old lane approach data on the accepted model. It then shows one of
 * two kinds of warnings: a slip lane conflict, which stops the method at the first hit, or a
 * free-queue movement warning.
 */
using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        protected override void DoAcceptChanges()
        {
            // Stays null unless the edit branch builds it, so the rebasing step keeps the previous
            // old dictionary when nothing was edited.
            Dictionary<Lane_approach, GeoDialogLaneApproachData> newLaneApprDataDict = null;
            // An empty message means no free-queue warning is shown at the end.
            string msg = "";
            // Each flag is set once any approach lane's LaneApproach reports its condition, and
            // the pair selects one of three messages.
            bool allSlip = false, oneOrMoreSlip = false;

            if (DialogEdited && (Site != null))
            {
                //Apply removed leg items and island connections
                foreach (enumSILegOrientations legOri in _removedItemLists.Keys)
                {
                    // Orientations with nothing removed are skipped before the leg lookup.
                    if (!_removedItemLists[legOri].Any()) { continue; }

                    // If no leg has this orientation, its removed items are not deleted from any
                    // leg.
                    Leg leg = Site.Legs.FirstOrDefault(l => l.Orientation == legOri);

                    if (leg != null) { leg.DeleteLegItems(_removedItemLists[legOri]); }
                }

                foreach (var item in _removedIslandConnections) { Site.RemoveIslandConnection(item.IslandConnection); }

                // These resets run after the deletions, so they work on the reduced set of leg
                // items and island connections.
                Site.ResetMovVehODMC();
                Site.ResetMovControlData();
                Site.CheckLaneMovementData();

                // These two sets start empty, are passed to CheckEffectedODs with the new lane
                // approach data, and are then handed on to the flow proportion reset.
                HashSet<EffectedOD> effODs = EffectedODFactory.CreateEffectedODHashSet();
                HashSet<EffectedODMC> effODMCs = EffectedODFactory.CreateEffectedODMCHashSet();

                newLaneApprDataDict = GetGeoDialogLaneApprDataDictionary();

                CheckEffectedODs(effODs, effODMCs, newLaneApprDataDict);

                Site.ResetLaneMovementFlowProportions(effODs, effODMCs);

                // Vehicle priority data is reset only when movement controls were captured and the
                // site reports that priority-related data changed.
                if ((_movControls != null) && Site.CheckPriorityRelatedDataChanged(_movControls))
                {
                    Site.ResetVehPriorityData(false);
                }

                //Islands without a back width are treated as short
                if (!Site.IsRoundabout)
                {
                    foreach (Leg leg in Site.SortedLegs)
                    {
                        foreach (Island isl in leg.Islands)
                        {
                            // Islands already marked short are left as they are; the rule applies
                            // only to non-roundabout sites.
                            if (isl.Is_short) { continue; }

                            // A non-short island with a back width of 0 becomes short.
                            if (isl.Width_back == 0)
                            {
                                isl.Is_short = true;
                            }
                        }
                    }
                }

                //Remove pedestrian main crossings from legs whose lanes are all slip lanes
                foreach (Leg leg in Site.SortedLegs)
                {
                    // A one-way leg whose lanes are all slip loses any main crossing type.
                    if (leg.IsOneWayApproach && leg.AllLanesAreSlip)
                    {
                        if (leg.PedMainCrossingType != (int)enumSIPedMainCrossingTypes.None)
                        {
                            leg.PedMainCrossingType = (int)enumSIPedMainCrossingTypes.None;
                        }
                    }
                    else if (leg.IsTwoWay && leg.AllLanesAreSlip && (leg.PedMainCrossingType == (int)enumSIPedMainCrossingTypes.Signal))
                    {
                        // A two-way leg whose lanes are all slip loses only a signal crossing;
                        // other crossing types are kept.
                        leg.PedMainCrossingType = (int)enumSIPedMainCrossingTypes.None;
                    }
                }

                //Refresh road based Pedestrian Data
                foreach (Movement_ped item in Site.SortedMovementPeds.Where(i => i.Type == (int)enumMovementPedTypes.Road))
                {
                    // Only road-type pedestrian movements are checked, and a slip lane crossing
                    // flag is cleared once that crossing is no longer possible.
                    if (!item.IsSlipLaneSignalCrossingPossible) { item.SlipLaneSignalCrossingExists = false; }

                    if (!item.IsSlipLaneZebraCrossingPossible) { item.SlipLaneZebraCrossingExists = false; }
                }

                if (Site.IsZebraCrossing) { Site.CheckZebraCrossingPriorityData(); }
            }

            // The base accept runs whether or not anything was edited.
            base.DoAcceptChanges();

            //Record the accepted state as the new initial situation
            if ((Site != null) && (DialogResult != true))
            {
                // Rebasing here means later accepts compare against this accepted state instead of
                // the state the dialog opened with.
                RefreshOldDialogData();

                if (newLaneApprDataDict != null)
                {
                    // The previous dictionary is emptied before the newly built one replaces it.
                    if (_oldLaneApprDataDict != null) { _oldLaneApprDataDict.Clear(); }

                    _oldLaneApprDataDict = newLaneApprDataDict;
                }

                foreach (var list in _addedItemLists.Values) { list.Clear(); }
                foreach (var list in _removedItemLists.Values) { list.Clear(); }
                foreach (var list in _initialItemLists.Values) { list.Clear(); }

                foreach (Leg leg in Site.SortedLegs)
                {
                    foreach (Leg_item legItem in leg.Leg_items)
                    {
                        // Indexing by orientation requires _initialItemLists to hold a key for
                        // every leg orientation; a missing key throws.
                        _initialItemLists[leg.Orientation].Add(legItem);
                    }
                }

                _addedIslandConnections.Clear();

                // The references are cleared on each removed entry before the list itself is
                // emptied.
                foreach (var item in _removedIslandConnections) { item.Island1 = null; item.Island2 = null; item.IslandConnection = null; }
                _removedIslandConnections.Clear();
            }

            // Only legs with more than one slip approach lane are checked.
            foreach (var leg in Site.SortedLegsWithApproachLanes.Where(l => l.ApproachLanes.Where(la => la.IsSlipLane).Count() > 1))
            {
                foreach (var lane in leg.ApproachLanes.Where(l => l.IsSlipLane))
                {
                    // For example, a Slip lane on a left slip approach with an Approach-type lane
                    // to its right that also belongs to a left slip approach triggers the warning.
                    if (lane.Type == (int)enumLaneTypes.Slip && lane.LaneApproach.IsLeftSlip &&
                        lane.ApproachLanesOnRight.Any(i => (i.Type == (int)enumLaneTypes.Approach) && i.LaneApproach.IsLeftSlip))
                    {
                        MessageBox.Show(
                            string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_HighAngleLowAngleSlipLanesWarningMessage") as string, leg.OrientationName),
                            TryFindResource("msgboxtextLaneConfigWarningCaption") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                        // Returning here skips the free-queue check below, so at most one warning
                        // appears.
                        return;
                    }

                    // This is the mirror case: a right slip lane with a right slip Approach-type
                    // lane to its left.
                    if (lane.Type == (int)enumLaneTypes.Slip && lane.LaneApproach.IsRightSlip &&
                        lane.ApproachLanesOnLeft.Any(i => (i.Type == (int)enumLaneTypes.Approach) && i.LaneApproach.IsRightSlip))
                    {
                        MessageBox.Show(
                            string.Format(Application.Current.TryFindResource("dialogtextLaneGeometry_HighAngleLowAngleSlipLanesWarningMessage") as string, leg.OrientationName),
                            TryFindResource("msgboxtextLaneConfigWarningCaption") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
                        return;
                    }
                }
            }

            // Free-queue conditions are checked only for signalised and tARM sites.
            if ((Site.Sitetype == enumSIIntersectionTypes.tSignals) || (Site.Sitetype == enumSIIntersectionTypes.tARM))
            {
                foreach (Leg leg in Site.Legs)
                {
                    foreach (Lane lane in leg.ApproachLanes)
                    {
                        if (lane.LaneApproach.SlipLaneHasAllEmptyFreeQueueMovements) allSlip = true;
                        if (lane.LaneApproach.SharedLanesUTurnBeforeIntersectionHaveAllEmptyFreeQueueMovements) oneOrMoreSlip = true;

                        // Scanning stops once both flags are set, because the message choice
                        // cannot change after that.
                        if (allSlip & oneOrMoreSlip) { break; }
                    }

                    if (allSlip & oneOrMoreSlip) { break; }
                }
            }

            // For example, allSlip true with oneOrMoreSlip false selects the slip lane message,
            // and both true select the combined message.
            if (allSlip && !oneOrMoreSlip)
            {
                msg = TryFindResource("msgboxtextSlipLaneFreeQueueWarning") as string;
            }
            else if (!allSlip && oneOrMoreSlip)
            {
                msg = TryFindResource("msgboxtextSharedLanesUTurnBeforeIntersectionFreeQueueWarning") as string;
            }
            else if (allSlip && oneOrMoreSlip)
            {
                msg = TryFindResource("msgboxtextSharedLanesUTurnBeforeIntersectionAndSlipLaneFreeQueueWarning") as string;
            }

            if (msg != "") { MessageBox.Show(msg, TryFindResource("msgboxtextLaneDisciplineWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning); }
        }
    }
}
