/*
 * Works out which origin–destination pairs, and which origin–destination–movement-class triples,
 * are touched by the geometry edits made in this dialog, adding them to the two sets the caller
 * passes in. Removed items on each leg are judged against the lane-approach data captured before
 * editing (_oldLaneApprDataDict), and added items against the new data passed in. Lane approaches
 * present in both dictionaries are then compared for a changed low-angle slip destination and for
 * changed per-class movement flags. Candidate destinations for an origin come from the site's
 * existing vehicle movements from that origin. Entries are only ever added to the sets, never
 * removed.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        private void CheckEffectedODs(
            HashSet<EffectedOD> effectedODs,
            HashSet<EffectedODMC> effectedODMCs,
            Dictionary<Lane_approach, GeoDialogLaneApproachData> newLaneApprDataDict
        )
        {
            try
            {
                // Snapshot to an array because it is filtered once per leg and per lane approach
                // below.
                var sortedMovVehODs = Site.SortedExistingMovVehODs.ToArray();

                // Only the MC_class values of the site's included movement classes are tested in
                // the flag arrays, despite the variable's name.
                var excludedMCs = Site.IncludedMovementClasses.Select(m => m.MC_class).ToArray();

                // Removing something?

                foreach (var ori in _removedItemLists.Keys)
                {
                    // Removing a leg?

                    if (_removedItemLists[ori].Any(i => i.Type == enumSILegItemTypes.LEG_TYPE))
                    {
                        // A whole leg on this orientation was removed, so the orientation itself
                        // is passed to AddEffectedODsByDestination.
                        AddEffectedODsByDestination(effectedODs, ori);
                    }

                    // Removing lanes?

                    var removedLaneItems = _removedItemLists[ori].Where(i => i.Type == enumSILegItemTypes.LANE_TYPE);

                    if (removedLaneItems.Any())
                    {
                        // Only destinations that already have an existing vehicle movement from
                        // this origin can gain an affected OD from a lane change.
                        var destinations = sortedMovVehODs.Where(m => m.Origin == ori).Select(m => m.Destination).ToArray();

                        foreach (var item in removedLaneItems)
                        {
                            var laneAppr = item.Lane.LaneApproach;

                            // The lane is gone from the new geometry, so its pre-edit data is the
                            // only record of what it carried.
                            GeoDialogLaneApproachData lastLAData = _oldLaneApprDataDict.ContainsKey(laneAppr) ? _oldLaneApprDataDict[laneAppr] : null;

                            // A lane approach with no recorded old data contributes nothing and is
                            // skipped.
                            if (lastLAData == null) continue;

                            // A slip lane that fed a destination affects that destination
                            // regardless of the per-class flags.
                            if (lastLAData.LowAngleSlipDestination.HasValue)
                                AddEffectedODsByDestination(effectedODs, lastLAData.LowAngleSlipDestination.Value);

                            foreach (var destination in destinations)
                            {
                                bool used = false;

                                foreach (var mc in excludedMCs)
                                {
                                    // Rows are indexed by the destination orientation cast to int
                                    // and columns by mc - 1, so an MC_class of 1 reads column 0.
                                    if (lastLAData.LaneApproachMovementMCExists[(int)destination, mc - 1])
                                    {
                                        used = true;
                                        break;
                                    }
                                }

                                // The pair is added once if any included class used this lane
                                // toward the destination; the break above stops at the first
                                // match.
                                if (used)
                                {
                                    effectedODs.Add(new EffectedOD
                                    {
                                        Origin = ori,
                                        Destination = destination
                                    });
                                }
                            }
                        }
                    }
                }

                // Adding something?

                foreach (var ori in _addedItemLists.Keys)
                {
                    // Adding a leg?

                    if (_addedItemLists[ori].Any(i => i.Type == enumSILegItemTypes.LEG_TYPE))
                    {
                        AddEffectedODsByDestination(effectedODs, ori);
                    }

                    // Adding lanes?

                    var addedLaneItems = _addedItemLists[ori].Where(i => i.Type == enumSILegItemTypes.LANE_TYPE);

                    if (addedLaneItems.Any())
                    {
                        var destinations = sortedMovVehODs.Where(m => m.Origin == ori).Select(m => m.Destination).ToArray();

                        foreach (var item in addedLaneItems)
                        {
                            var laneAppr = item.Lane.LaneApproach;

                            // An added lane only exists in the new geometry, so its data is looked
                            // up in the dictionary passed in rather than the old one.
                            GeoDialogLaneApproachData newLAData = newLaneApprDataDict.ContainsKey(laneAppr) ? newLaneApprDataDict[laneAppr] : null;

                            if (newLAData == null) continue;

                            if (newLAData.LowAngleSlipDestination.HasValue)
                                AddEffectedODsByDestination(effectedODs, newLAData.LowAngleSlipDestination.Value);

                            foreach (var destination in destinations)
                            {
                                bool used = false;

                                foreach (var mc in excludedMCs)
                                {
                                    if (newLAData.LaneApproachMovementMCExists[(int)destination, mc - 1])
                                    {
                                        used = true;
                                        break;
                                    }
                                }

                                if (used)
                                {
                                    effectedODs.Add(new EffectedOD
                                    {
                                        Origin = ori,
                                        Destination = destination
                                    });
                                }
                            }
                        }
                    }
                }

                // Changed lane approaches: slip destinations and lane usage MC flags

                foreach (var lane_appr in _oldLaneApprDataDict.Keys)
                {
                    // If lane approach no longer exists, ignore.

                    if (!newLaneApprDataDict.ContainsKey(lane_appr)) continue;

                    // Reached only for lane approaches that exist both before and after the edit;
                    // added or removed ones were handled above.
                    GeoDialogLaneApproachData lastLAData = _oldLaneApprDataDict[lane_appr];
                    GeoDialogLaneApproachData newLAData = newLaneApprDataDict[lane_appr];

                    var lastDest = lastLAData.LowAngleSlipDestination;
                    var nextDest = newLAData.LowAngleSlipDestination;

                    // Equals on the nullable values treats two nulls as equal and null versus a
                    // value as different, so a slip moved from one destination to another marks
                    // both.
                    if (!Equals(lastDest, nextDest))
                    {
                        if (lastDest.HasValue)
                            AddEffectedODsByDestination(effectedODs, lastDest.Value);

                        if (nextDest.HasValue)
                            AddEffectedODsByDestination(effectedODs, nextDest.Value);
                    }

                    // The origin is taken from the leg that owns the lane approach.
                    var ori = lane_appr.Lane.Leg.Orientation;

                    enumSILegOrientations[] destinations = sortedMovVehODs.Where(m => m.Origin == ori).Select(m => m.Destination).ToArray();

                    foreach (var destination in destinations)
                    {
                        foreach (var mc in excludedMCs)
                        {
                            // A flag that differs between old and new data is recorded per class,
                            // e.g. class 2 toward a destination switching from true to false adds
                            // a triple with MC_class 2.
                            if (lastLAData.LaneApproachMovementMCExists[(int)destination, mc - 1] != newLAData.LaneApproachMovementMCExists[(int)destination, mc - 1])
                            {
                                effectedODMCs.Add(new EffectedODMC
                                {
                                    Origin = ori,
                                    Destination = destination,
                                    MC_class = mc
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
