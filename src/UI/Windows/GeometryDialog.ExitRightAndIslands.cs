/*
 * Handles the lane editor's commands that add an exit lane or a strip island next to the Leg_item
 * selected in selectorLane, and decides when those commands are enabled. Each Executed handler
 * reads the selected item, asks its Leg to insert a new item at the selected position or one past
 * it, then sets DialogEdited, raises DataPropertyUpdated for Site.CurrentLeg's Leg_items, and
 * records the new item in _addedItemLists under the leg's Orientation. If nothing is selected, the
 * CanExecute handlers leave CanExecute at its default of false, so the commands stay disabled.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for GeometryDialog.xaml
    /// </summary>
    public partial class GeometryDialog : MasterSiteBasedDialog
    {
        #region Event handlers

        /// <summary>
        /// Chooses a template for the new exit lane. If the selection is already an exit lane, that
        /// lane is cloned. Otherwise the choice depends on whether the selection is an approach
        /// lane or an island, and on the site type.
        /// </summary>
        private void AddExitLaneToRightCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;
            Leg leg = null;
            Leg_item newLegItem = null;
            Lane referenceLane = null;

            if (selectorLane == null)
            {
                return;
            }

            currentLegItem = selectorLane.SelectedItem as Leg_item;

            if (currentLegItem == null)
            {
                return;
            }

            leg = currentLegItem.Leg;
            newLegItem = null;

            // The selection is an exit lane, so its clone goes directly to the right of it at
            // Position + 1.
            if (currentLegItem.ExitLane != null)
            {
                newLegItem = leg.InsertCloneLane(currentLegItem.ExitLane, currentLegItem.Position + 1);
            }
            else
            {
                var intersectionType = Site.Sitetype;
                // For these four site types, the new lane copies an edge exit lane instead of
                // being built at the selected spot.
                var usesReferenceLane = intersectionType is enumSIIntersectionTypes.Multilane
                    or enumSIIntersectionTypes.ModerateSpeedMultilane
                    or enumSIIntersectionTypes.Urban
                    or enumSIIntersectionTypes.RoundaboutConventional;

                if (usesReferenceLane)
                {
                    // Drive-on-left sites take the last sorted exit lane and others take the
                    // first. CanExecute requires at least one exit lane, so this sequence is not
                    // empty when the command runs.
                    referenceLane = Site.Driveonleft ? leg.SortedExitLanes.Last() : leg.SortedExitLanes.First();
                }

                if (currentLegItem.ApproachLane != null)
                {
                    if (usesReferenceLane)
                    {
                        // The clone goes right after the reference lane, not after the selection.
                        // Selecting an approach lane still adds the new exit lane beside the
                        // existing edge lane.
                        newLegItem = leg.InsertCloneLane(referenceLane, referenceLane.Leg_item.Position + 1);
                    }
                    else
                    {
                        // Other site types get a new exit lane directly to the right of the
                        // selected approach lane.
                        newLegItem = leg.AddExitLane(currentLegItem.Position + 1);
                    }
                }
                else if (currentLegItem.Island != null)
                {
                    // When an island is selected, the first From and To items of the leg serve as
                    // candidate templates.
                    var fromLegItem = leg.Leg_items.FirstOrDefault(li => (li.Direction == enumSIDirections.From));
                    var toLegItem = leg.Leg_items.FirstOrDefault(li => (li.Direction == enumSIDirections.To));

                    // With a To item, the order of preference is: its exit lane, then the
                    // reference lane, then the From item's exit lane, then a new blank lane.
                    if (toLegItem != null)
                    {
                        if (toLegItem.ExitLane != null)
                        {
                            newLegItem = leg.InsertCloneLane(toLegItem.ExitLane, currentLegItem.Position + 1);
                        }
                        else if (usesReferenceLane)
                        {
                            newLegItem = leg.InsertCloneLane(referenceLane, referenceLane.Leg_item.Position + 1);
                        }
                        else if (fromLegItem != null && fromLegItem.ExitLane != null)
                        {
                            newLegItem = leg.InsertCloneLane(fromLegItem.ExitLane, currentLegItem.Position + 1);
                        }
                        else
                        {
                            newLegItem = leg.AddExitLane(currentLegItem.Position + 1);
                        }
                    }
                    else if (fromLegItem != null && fromLegItem.ExitLane != null)
                    {
                        newLegItem = leg.InsertCloneLane(fromLegItem.ExitLane, currentLegItem.Position + 1);
                    }
                    else if (usesReferenceLane)
                    {
                        newLegItem = leg.InsertCloneLane(referenceLane, referenceLane.Leg_item.Position + 1);
                    }
                    else
                    {
                        // As a last resort, the first sorted exit lane is cloned and placed at
                        // Position + 1.
                        newLegItem = leg.InsertCloneLane(leg.SortedExitLanes.First(), currentLegItem.Position + 1);
                    }
                }
            }

            // This also runs when no branch inserted anything, for a selection that is neither an
            // exit lane, an approach lane nor an island. The dialog is then still marked edited
            // and refreshed.
            DialogEdited = true;
            DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

            // Only an item that was actually inserted is recorded in the orientation's added-item
            // list.
            if (newLegItem != null)
            {
                _addedItemLists[leg.Orientation].Add(newLegItem);
            }
        }

        /// <summary>
        /// Enables the command only while the selected item's leg has from 1 to 19 exit lanes. For
        /// example, 0 or 20 exit lanes disable it.
        /// </summary>
        private void AddExitLaneToRightCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;
            Leg leg;
            int numExitLanes;

            if (selectorLane != null)
            {
                currentLegItem = selectorLane.SelectedItem as Leg_item;
            }

            if (currentLegItem is not null)
            {
                leg = currentLegItem.Leg;

                if (leg is not null)
                {
                    numExitLanes = leg.NumExitLanes;
                    e.CanExecute = numExitLanes > 0 && numExitLanes < 20;
                }
            }
        }

        /// <summary>
        /// Passes the selected item's own Position, whereas the right-hand variant passes Position
        /// + 1. The new item goes at the slot the selection occupies.
        /// </summary>
        private void AddStripIslandToLeftCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;

            if (selectorLane != null)
            {
                currentLegItem = selectorLane.SelectedItem as Leg_item;
            }

            if (currentLegItem is not null)
            { 
                var leg = currentLegItem.Leg;
                var newLegItem = leg.AddStripIsland(currentLegItem.Position, false);

                DialogEdited = true;
                DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

                _addedItemLists[leg.Orientation].Add(newLegItem);
            }
        }

        /// <summary>
        /// Disables the command when the selection is itself an island, or when any item on the leg
        /// already carries an island. Otherwise it is enabled while NumIslands is below 10.
        /// </summary>
        private void AddStripIslandToLeftCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;
            int numIslands;

            if (selectorLane != null)
            {
                currentLegItem = selectorLane.SelectedItem as Leg_item;
            }

            if (currentLegItem is not null)
            {
                var leg = currentLegItem.Leg;

                if (leg != null)
                {
                    if (currentLegItem.Island == null)
                    {
                        // Finds the first item on the leg with an island. Finding one blocks a
                        // second strip island.
                        var iLegItem = leg.Leg_items.FirstOrDefault(li => (li.Island != null));

                        if (iLegItem != null && iLegItem.Island != null)
                        {
                            e.CanExecute = false;
                            return;
                        }
                    }
                    else
                    {
                        e.CanExecute = false;
                        return;
                    }

                    // This is reached only when no item on the leg has an island.
                    numIslands = leg.NumIslands;
                    e.CanExecute = (numIslands < 10);
                }
            }            
        }

        /// <summary>
        /// Works the same as the left-hand handler, but inserts at Position + 1, just right of the
        /// selection.
        /// </summary>
        private void AddStripIslandToRightCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;

            if (selectorLane != null)
            {
                currentLegItem = selectorLane.SelectedItem as Leg_item;
            }

            if (currentLegItem is not null)
            {
                var leg = currentLegItem.Leg;
                var newLegItem = leg.AddStripIsland(currentLegItem.Position + 1, false);

                DialogEdited = true;
                DataPropertyUpdated("Leg", Site.CurrentLeg, "Leg_items");

                _addedItemLists[leg.Orientation].Add(newLegItem);
            }
        }

        /// <summary>
        /// Applies the same rules as the left-hand check: no island selected, none already on the
        /// leg, and NumIslands below 10.
        /// </summary>
        private void AddStripIslandToRightCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            Leg_item currentLegItem = null;
            int numIslands;

            if (selectorLane != null)
            {
                currentLegItem = selectorLane.SelectedItem as Leg_item;
            }

            if (currentLegItem is not null)
            {
                var leg = currentLegItem.Leg;

                if (leg != null)
                {
                    if (currentLegItem.Island == null)
                    {
                        var iLegItem = leg.Leg_items.FirstOrDefault(li => li.Island != null);

                        if (iLegItem != null && iLegItem.Island != null)
                        {
                            e.CanExecute = false;
                            return;
                        }
                    }
                    else
                    {
                        e.CanExecute = false;
                        return;
                    }

                    numIslands = leg.NumIslands;
                    e.CanExecute = (numIslands < 10);
                }
            }
        }
        #endregion Event handlers
    }
}
