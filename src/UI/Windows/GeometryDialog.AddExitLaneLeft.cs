/*
 * Adds an exit lane beside the leg item selected in selectorLane, and decides when that command is
 * enabled. The executed handler either clones an existing lane or asks the leg for a new exit
 * lane. Its choice depends on whether the selected item holds an exit lane, an approach lane or an
 * island, and on whether the site is a roundabout type. Once a leg item is selected, it marks the
 * dialog edited and reports a change to the current leg's Leg_items. Any lane it creates is
 * recorded in _addedItemLists under the leg's orientation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog
    {
        private void AddExitLaneToLeftCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectorLane == null)
                return;

            var currentLegItem = selectorLane.SelectedItem as Leg_item;
            if (currentLegItem == null)
                return;

            var leg = currentLegItem.Leg;
            Leg_item newLane = null;

            // When the selected row already has an exit lane, that lane is the template and the
            // copy goes in at the selected position.
            if (currentLegItem.ExitLane != null)
            {
                newLane = leg.InsertCloneLane(currentLegItem.ExitLane, currentLegItem.Position);
            }
            else
            {
                // if drive on left, leg has exit lane at position 0 but viewer needs duplicate of last lane
                Lane baseLane = null;
                // baseLane is only set for roundabout sites and is only read on roundabout
                // branches. For those it is the last sorted exit lane when driving on the left,
                // otherwise the first.
                if (IsRoundaboutType(Site.Sitetype))
                    baseLane = Site.Driveonleft
                        ? leg.SortedExitLanes.Last()
                        : leg.SortedExitLanes.First();

                if (currentLegItem.ApproachLane != null)
                {
                    // For roundabouts the clone goes in at the base lane's own position, not at
                    // the selected row.
                    if (IsRoundaboutType(Site.Sitetype))
                        newLane = leg.InsertCloneLane(baseLane, baseLane.Leg_item.Position);
                    else
                        newLane = leg.AddExitLane(currentLegItem.Position);
                }
                else if (currentLegItem.Island != null)
                {
                    // For an island row the template is tried in this order: the exit lane of the
                    // enumLast_lane item, then the roundabout base lane, then the exit lane of the
                    // enumMax_lane item, and finally a new exit lane.
                    var lastLane = leg.Leg_items.FirstOrDefault(i_LI => i_LI.LaneCategory == AlroVex.SI.Resources.enumLaneTypes.enumLast_lane);
                    var maxLane = leg.Leg_items.FirstOrDefault(i_LI => i_LI.LaneCategory == AlroVex.SI.Resources.enumLaneTypes.enumMax_lane);

                    if (lastLane != null)
                    {
                        if (lastLane.ExitLane != null)
                            newLane = leg.InsertCloneLane(lastLane.ExitLane, currentLegItem.Position);
                        else if (IsRoundaboutType(Site.Sitetype))
                            newLane = leg.InsertCloneLane(baseLane, baseLane.Leg_item.Position);
                        else if (maxLane != null && maxLane.ExitLane != null)
                            newLane = leg.InsertCloneLane(maxLane.ExitLane, currentLegItem.Position);
                        else
                            newLane = leg.AddExitLane(currentLegItem.Position);
                    }
                    else if (maxLane != null && maxLane.ExitLane != null)
                    {
                        newLane = leg.InsertCloneLane(maxLane.ExitLane, currentLegItem.Position);
                    }
                    else if (IsRoundaboutType(Site.Sitetype))
                    {
                        newLane = leg.InsertCloneLane(baseLane, baseLane.Leg_item.Position);
                    }
                    else
                    {
                        // With no last or max lane on a non-roundabout site, the highest sorted
                        // exit lane is cloned at the selected position.
                        newLane = leg.InsertCloneLane(leg.SortedExitLanes.Last(), currentLegItem.Position);
                    }
                }
            }

            DialogEdited = true;
            DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

            // newLane stays null when the selected item has no exit lane, approach lane or island,
            // so nothing is recorded.
            if (newLane != null)
            {
                _addedItemLists[leg.Orientation].Add(newLane);
            }
        }

        /// <summary>
        /// Four intersection types count as roundabouts: plain, one-lane, signalised and metered.
        /// </summary>
        private static bool IsRoundaboutType(enumSIIntersectionTypes type)
        {
            return type == enumSIIntersectionTypes.enumRoundabout
                || type == enumSIIntersectionTypes.enumOneLaneRoundabout
                || type == enumSIIntersectionTypes.enumSignalisedRoundabout
                || type == enumSIIntersectionTypes.enumMeteredRoundabout;
        }

        private void AddExitLaneToLeftCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (selectorLane == null)
                return;

            var li = selectorLane.SelectedItem as Leg_item;
            if (li == null)
                return;

            if (li.Leg == null)
                return;

            var count = li.Leg.NumExitLanes;
            // Any early return leaves CanExecute at its default of false. For example, 0 exit
            // lanes disables the command, 19 enables it, and 20 disables it.
            e.CanExecute = count > 0 && count < 20;
        }
    }
}
