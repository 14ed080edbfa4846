/*
 * Handles the command that adds an approach lane at the currently selected leg item in the
 * geometry dialog. The execute handler picks a lane to clone or adds a blank approach lane. The
 * lane to clone may be the item's own approach lane, a neighbour of an island item or, for
 * roundabout site types, the outermost sorted approach lane. It then marks the dialog edited,
 * reports the Leg_items change, records the new lane in the per-orientation added list and selects
 * it. The can-execute handler enables the command only while the selected item's leg has 1 to 19
 * approach lanes.
 */
#region Using directives

using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Extensions.DependencyInjection;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

#endregion

namespace AlroVex.SI.UI.Windows {
    #region Geometry dialog class

    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog {

        /// <summary>
        /// Each of Site, the current leg, its current leg item and selectorLane must be non-null;
        /// if any is null the handler returns before changing anything.
        /// </summary>
        private void AddApproachLaneToLeftCommandExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e) {

            Leg_item currentLegItem;
            Leg currentLeg;
            Lane sourceLane = null;
            Leg_item newApproachLane;
            Leg_item LaneToLeft = null;
            Leg_item LaneToRight = null;
            enumSIIntersectionTypes sitype;

            if (Site == null)
                return;
            if (Site.CurrentLeg == null)
                return;
            if (Site.CurrentLeg.CurrentLegItem == null)
                return;
            if (selectorLane == null)
                return;

            currentLegItem = Site.CurrentLeg.CurrentLegItem;
            currentLeg = Site.CurrentLeg;
            newApproachLane = null;
            // if we are in a non-empty lane group
            if (currentLegItem.ApproachLane != null) {
                // The item already holds an approach lane, so that lane is cloned at the item's
                // own position and the copy keeps its settings.
                newApproachLane = currentLeg.InsertCloneLane(currentLegItem.ApproachLane, currentLegItem.Position);
            } else {
                sourceLane = null;
                // For the four roundabout types, sourceLane is the outermost approach lane in
                // sorted order: the last one when driving on the left, the first otherwise. Other
                // types leave it null, and none of their branches below read it. Last() and
                // First() throw InvalidOperationException if the leg has no approach lanes.
                sitype = Site.Sitetype;
                switch (sitype) {
                    case enumSIIntersectionTypes.SingleRoundabout:
                    case enumSIIntersectionTypes.MultipleRoundabouts:
                    case enumSIIntersectionTypes.CompactTurbo:
                    case enumSIIntersectionTypes.MultipleRoundaboutsWithOC:
                        if (Site.Driveonleft) {
                            sourceLane = currentLeg.SortedApproachLanes.Last();
                        } else {
                            sourceLane = currentLeg.SortedApproachLanes.First();
                        }
                        break;
                    default:
                        break;
                }
                if (currentLegItem.ExitLane != null) {
                    sitype = Site.Sitetype;
                    switch (sitype) {
                        case enumSIIntersectionTypes.SingleRoundabout:
                        case enumSIIntersectionTypes.MultipleRoundabouts:
                        case enumSIIntersectionTypes.CompactTurbo:
                        case enumSIIntersectionTypes.MultipleRoundaboutsWithOC:
                            // For a roundabout exit-lane item, the clone is placed at sourceLane's
                            // own position rather than the current item's, putting it beside the
                            // outermost approach lane.
                            newApproachLane = currentLeg.InsertCloneLane(sourceLane, sourceLane.Leg_item.Position);
                            break;
                        default:
                            // For non-roundabout types, an exit-lane item gets a blank approach
                            // lane at its position.
                            newApproachLane = currentLeg.AddApproachLane(currentLegItem.Position);
                            break;
                    }
                } else if (currentLegItem.Island != null) {
                    // island lane - find the lanes left and right of it
                    LaneToLeft = currentLeg.Leg_items.FirstOrDefault(x => x.Position == currentLegItem.Position + 1);
                    LaneToRight = currentLeg.Leg_items.FirstOrDefault(x => x.Position == currentLegItem.Position - 1);
                    if (LaneToLeft != null) {
                        if (LaneToLeft.ApproachLane != null) {
                            // The left neighbour's approach lane is copied into the island's
                            // position.
                            newApproachLane = currentLeg.InsertCloneLane(LaneToLeft.ApproachLane, currentLegItem.Position);
                        } else {
                            sitype = Site.Sitetype;
                            switch (sitype) {
                                case enumSIIntersectionTypes.SingleRoundabout:
                                case enumSIIntersectionTypes.MultipleRoundabouts:
                                case enumSIIntersectionTypes.CompactTurbo:
                                case enumSIIntersectionTypes.MultipleRoundaboutsWithOC:
                                    newApproachLane = currentLeg.InsertCloneLane(sourceLane, sourceLane.Leg_item.Position);
                                    break;
                                default:
                                    // When the left neighbour has no approach lane, non-roundabout
                                    // types try the right neighbour's approach lane and otherwise
                                    // add a blank lane.
                                    if (LaneToRight != null && LaneToRight.ApproachLane != null) {
                                        newApproachLane = currentLeg.InsertCloneLane(LaneToRight.ApproachLane, currentLegItem.Position);
                                    } else {
                                        newApproachLane = currentLeg.AddApproachLane(currentLegItem.Position);
                                    }
                                    break;
                            }
                        }
                    } else {
                        // there is no lane to the left, so it must be the left most position
                        if (LaneToRight != null && LaneToRight.ApproachLane != null) {
                            newApproachLane = currentLeg.InsertCloneLane(LaneToRight.ApproachLane, currentLegItem.Position);
                        } else {
                            sitype = Site.Sitetype;
                            switch (sitype) {
                                case enumSIIntersectionTypes.SingleRoundabout:
                                case enumSIIntersectionTypes.MultipleRoundabouts:
                                case enumSIIntersectionTypes.CompactTurbo:
                                case enumSIIntersectionTypes.MultipleRoundaboutsWithOC:
                                    newApproachLane = currentLeg.InsertCloneLane(sourceLane, sourceLane.Leg_item.Position);
                                    break;
                                default:
                                    // With no usable neighbour, the leg's first sorted approach
                                    // lane is cloned into the island's position.
                                    newApproachLane = currentLeg.InsertCloneLane(currentLeg.SortedApproachLanes.First(), currentLegItem.Position);
                                    break;
                            }
                        }
                    }
                }
            }

            // This runs even when no lane was created, for example when the item has no approach
            // lane, exit lane or island. In that case the dialog is still flagged edited and
            // notified.
            DialogEdited = true;
            DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

            if (newApproachLane == null)
                return;

            // The new lane is recorded in the list keyed by the leg's orientation.
            _addedItemLists[currentLeg.Orientation].Add(newApproachLane);
            // The new item's Position is used directly as the selector index.
            selectorLane.SelectedIndex = newApproachLane.Position;
        }

        /// <summary>
        /// Each early return leaves e.CanExecute at its default of false, so the command is
        /// disabled when there is no selector, no selection or no leg.
        /// </summary>
        private void AddApproachLaneToLeftCommandCanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e) {

            Leg_item selected;
            int count = 0;

            if (selectorLane != null) {
                selected = (selectorLane.SelectedItem as Leg_item);
                if (selected != null) {
                    if (selected.Leg != null) {
                        count = selected.Leg.NumApproachLanes;
                    } else {
                        return;
                    }
                } else {
                    return;
                }
            } else {
                return;
            }
            // The command is enabled for 1 to 19 approach lanes. A count of 0 or 20 disables it.
            e.CanExecute = count > 0 && count < 20;
        }
    }
    #endregion
}
