/*
 * Validates u-turn movements against each leg's lane and island layout, clears cached lane data
 * when the dialog closes, and rolls back geometry edits on reject. Reject reads the recorded added
 * and removed island connections and the added and initial leg items, and restores them in a fixed
 * order: detach added connections, detach added items, rebuild each leg's item list from its
 * initial items, reattach removed connections, then invalidate site geometry before the base
 * reject runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{    
    public partial class GeometryDialog : MasterSiteBasedDialog
    {        
        /// <summary>
        /// Returns false after showing an error for the first existing u-turn movement (origin
        /// equals destination) on a leg that does not have its u-turn before the intersection and
        /// whose items never place an approach lane directly beside an exit lane.
        /// </summary>
        private bool CheckIfUTurnThroughIsland()
        {
            foreach (Leg prevLeg in Site.SortedLegs)
            {
                if (prevLeg.SortedExistingMovVehODs.Any())         //if has existing movs on this leg
                {

                    if (prevLeg.Is_uturn_before_intersection == false)
                        foreach (Movement_vehicle_od movOD in prevLeg.SortedExistingMovVehODs)
                        {
                            if (movOD.Origin == movOD.Destination)          //if u-turn movement
                            {
                                Leg_item prevLegItem = null;
                                bool uTurnAllowed = false;
                                // Walks items in sorted order, keeping the last lane item as the
                                // comparison point. For approach, unconnected island, exit, the
                                // island matches no branch, so the approach stays the comparison
                                // point and the exit then allows the u-turn.
                                foreach (Leg_item legitem in prevLeg.SortedLegItems)
                                {
                                    // The first item becomes the comparison point whatever it
                                    // holds.
                                    if (prevLegItem == null)
                                    {
                                        prevLegItem = legitem;
                                    }
                                    else if (((prevLegItem.ApproachLane != null) && (legitem.ExitLane != null))
                                        || ((prevLegItem.ExitLane != null) && (legitem.ApproachLane != null)))
                                    {
                                        // adjacent approach and exit lanes allow the u-turn
                                        uTurnAllowed = true;
                                        break;
                                    }
                                    else if (legitem.Island == null)
                                    {
                                        // A lane item replaces the comparison point, so only
                                        // neighbours count, apart from skipped unconnected
                                        // islands.
                                        prevLegItem = legitem;
                                    }
                                    else if (legitem.Island.ConnectedIsland != null)
                                    {
                                        // a connected island blocks the u-turn
                                        prevLegItem = null;
                                    }
                                }

                                if (uTurnAllowed)
                                {
                                    // Moves on to the leg's next movement; one allowed u-turn does
                                    // not excuse the others.
                                    continue;
                                }

                                // Only the first failing leg is reported, named by its
                                // orientation.
                                showErrorMessage(string.Format(System.Windows.Application.Current.TryFindResource("dialogtextMovementDefinitionsUTurnThroughIsland") as string, prevLeg.OrientationName));
                                return false;
                            }
                        }
                }
            }
            return true;
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // The cache may never have been created, so it is null-checked.
            if (_oldLaneApprDataDict != null)
            {
                _oldLaneApprDataDict.Clear();
            }
        }

        protected override void DoRejectChanges()
        {
            // Throws before any state is restored, so a missing project context leaves the edits
            // in place.
            if (ProjectContext == null)
            {
                throw new InvalidOperationException();
            }

            // An unedited dialog skips the rollback and goes straight to the base reject.
            if (DialogEdited)
            {
                // Disconnect added island connections
                foreach (var islandConn in _addedIslandConnections)
                {
                    var first = islandConn.Island1;
                    var second = islandConn.Island2;
                    // Both ends are cleared before either island is notified, so each notification
                    // sees the link fully removed.
                    islandConn.Island1 = islandConn.Island2 = null;
                    if (first != null)
                    {
                        first.NotifyConnectedIslandChanged();
                    }
                    if (second != null)
                    {
                        second.NotifyConnectedIslandChanged();
                    }
                }
                // Remove added items
                foreach (var ori in _addedItemLists.Keys)
                {
                    var addedItems = _addedItemLists[ori];
                    if (addedItems.Count > 0)
                    {
                        // First throws if no leg has the recorded orientation.
                        var triageLeg = Site.Legs.First(l => l.Orientation == ori);
                        foreach (var item in addedItems)
                        {
                            item.RemoveSecondParentReferences(null);
                            item.Leg = null; // unset leg
                            // Clears the selection so the leg never keeps a detached item as
                            // current.
                            if (triageLeg.CurrentLegItem == item)
                            {
                                // If an added item is selected, default selection to triage panel
                                triageLeg.CurrentLegItem = null;
                            }
                        }
                    }
                }
                // Restore legs' initial items
                foreach (var ori in _initialItemLists.Keys)
                {
                    var initialItems = _initialItemLists[ori];
                    var leg = Site.Legs.First(l => l.Orientation == ori);
                    // Every current item is detached and deselected before the list is cleared, so
                    // no item keeps a link to this leg.
                    foreach (var item in leg.Leg_items)
                    { // Reset all items to null leg
                        item.Leg = null;
                        if (leg.CurrentLegItem == item)
                        {
                            leg.CurrentLegItem = null;
                        }
                    }
                    leg.Leg_items.Clear();
                    foreach (var item in initialItems)
                    {
                        // Initial items are added back in their recorded order, and positions are
                        // recomputed once afterwards.
                        leg.AddLeg_item(item);
                    }
                    leg.ResetPositions();
                }
                // Restore removed island connections
                foreach (var islandConn in _removedIslandConnections)
                {
                    // Reattaches the saved endpoints to the same connection object.
                    islandConn.IslandConnection.Island1 = islandConn.Island1;
                    islandConn.IslandConnection.Island2 = islandConn.Island2;
                    if (islandConn.Island1 != null)
                    {
                        islandConn.Island1.NotifyConnectedIslandChanged();
                    }
                    if (islandConn.Island2 != null)
                    {
                        islandConn.Island2.NotifyConnectedIslandChanged();
                    }
                }
                // Geometry is invalidated once, after all items and connections are restored.
                Site.InvalidateSiteGeometry();
            }

            base.DoRejectChanges();

            // The combo-box lists are cleared after the base reject whether or not the dialog was
            // edited.
            allSitesAllLegsListForComboBox.Clear();
            allSitesAllLanesListForComboBox.Clear();
            allSitesAllLegsList.Clear();
            allSitesAllLanesList.Clear();
        }
    }
}
