/*
 * Handles deleting the selected leg item in the lane selector and keeps island connections in step
 * while the dialog is open. Deleting an item first detaches its island's connections, then removes
 * the item from its leg, then records it in the added or removed lists for that leg's orientation.
 * If the items on both sides carry islands, one of those two neighbours is removed by the same
 * steps. Connection changes are recorded in _addedIslandConnections and _removedIslandConnections,
 * so a connection created during the session is dropped rather than recorded as removed.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    partial class GeometryDialog
    {
        #region Leg item handling

        void DeleteLegItemExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (selectorLane == null) return;

            var itemDelete = selectorLane.SelectedItem as Leg_item;
            if (itemDelete == null) return;

            DeleteSelectedLegItem(itemDelete);
            // After the delete, the selection follows Site.CurrentLeg.CurrentLegItem rather than a
            // neighbouring index. ContainerFromItem returns null when no container exists for that
            // item, and the selection is then left unchanged.
            var containerNew = (ListBoxItem)selectorLane.ItemContainerGenerator.ContainerFromItem(Site.CurrentLeg.CurrentLegItem);
            if (containerNew != null && !containerNew.IsSelected) containerNew.IsSelected = true;
        }

        void DeleteSelectedLegItem(Leg_item legitemDelete)
        {
            // Both neighbours, their islands and the leg are read before the item is removed, so
            // the merge step below works from the layout as it was before the delete.
            Leg_item tmpLegitemLeft = legitemDelete.LeftAdjacentLegItem;
            var islandLeft = tmpLegitemLeft?.Island;
            Leg_item tmpLegitemRight = legitemDelete.RightAdjacentLegItem;
            var islandRight = tmpLegitemRight?.Island;
            var legLegitemOrientation = legitemDelete.Leg;
            var islandDeleted = legitemDelete.Island;

            if (islandDeleted != null)
                DeleteIslandConnectionTemporary(islandDeleted);

            legLegitemOrientation.DeleteLegItemTemporary(legitemDelete);

            // Keep track of any additions or removals to this leg item list
            var added = _addedItemLists[legLegitemOrientation.Orientation].Contains(legitemDelete);

            // An item added during this session has its second parent references cleared and is
            // dropped from the added list, so it never appears as removed. Only items that existed
            // before go to the removed list.
            if (added)
            {
                legitemDelete.RemoveSecondParentReferences(null);
                _addedItemLists[legLegitemOrientation.Orientation].Remove(legitemDelete);
            }
            else
                _removedItemLists[legLegitemOrientation.Orientation].Add(legitemDelete);

            // Both neighbours have islands, so one of the neighbouring leg items goes as well
            if (islandLeft != null && islandRight != null)
            {
                bool deleteRight;

                // A ped-stage separator island is kept. If the left island is a separator, the
                // right item goes. The left check runs first, so when both are separators the
                // right item is deleted.
                if (islandLeft.Is_pedstage_separator)
                    deleteRight = true;
                else if (islandRight.Is_pedstage_separator)
                    deleteRight = false;
                else
                {
                    var addedLeft = _addedItemLists[legLegitemOrientation.Orientation].Contains(tmpLegitemLeft);
                    var addedRight = _addedItemLists[legLegitemOrientation.Orientation].Contains(tmpLegitemRight);
                    // If exactly one neighbour was added this session, that one is deleted. For
                    // example, if the left was added and the right was not, deleteRight becomes
                    // false and the left goes. If both or neither were added, Site.Driveonleft
                    // being true deletes the right item; otherwise the left item goes.
                    deleteRight = addedLeft != addedRight ? addedRight : Site.Driveonleft;
                }

                var legitemMerge = deleteRight ? tmpLegitemRight : tmpLegitemLeft;
                var islandMerge = legitemMerge.Island;

                if (islandMerge != null)
                    DeleteIslandConnectionTemporary(islandMerge);

                legLegitemOrientation.DeleteLegItemTemporary(legitemMerge);

                // The merged neighbour gets the same bookkeeping as the deleted item.
                if (_addedItemLists[legLegitemOrientation.Orientation].Contains(legitemMerge))
                {
                    legitemMerge.RemoveSecondParentReferences(null);
                    _addedItemLists[legLegitemOrientation.Orientation].Remove(legitemMerge);
                }
                else
                    _removedItemLists[legLegitemOrientation.Orientation].Add(legitemMerge);
            }

            DialogEdited = true;

            DataPropertyUpdated(nameof(Leg), Site.CurrentLeg, nameof(Leg.Leg_items));
        }

        void DeleteLegItemCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The early returns leave CanExecute at its default of false, so the command is
            // disabled without a selection.
            if (selectorLane == null) return;

            var item = selectorLane.SelectedItem as Leg_item;

            if (item == null)
            {
                return;
            }

            if (item.Island != null)
            {
                // An item with an island on a freeway-aligned leg of a freeway site cannot be
                // deleted. A strip island can be deleted unless Is_rou_splitter or Is_for_freeway
                // is set. Other island types return without enabling the command.
                if (Site.IsFreeway && item.Leg.IsFreewayAlignedLeg)
                {
                    e.CanExecute = false;
                    return;
                }

                if (item.Island.Type == (int)enumSIIslandTypes.Strip)
                {
                    e.CanExecute = !(item.Island.Is_rou_splitter || item.Island.Is_for_freeway);
                }
                return;
            }

            if (item.Lane == null || item.Leg == null)
            {
                return;
            }

            // A lane item can be deleted only if its leg keeps another lane in the same direction.
            // For example, with NumApproachLanes at 2, an approach lane can be deleted; with 1 it
            // cannot.
            e.CanExecute = item.Lane.IsApproachLane ? item.Leg.NumApproachLanes > 1 : item.Leg.NumExitLanes > 1;
        }

        #endregion

        #region Island connection data handling

        /// <summary>
        /// This routine deletes all island connections of the island from the connected IslandConnect1 and IslandConnect2 lists, but stores them
        /// in a temporary list that can be restored if the changes are cancelled
        /// </summary>
        void DeleteIslandConnectionTemporary(Island island)
        {
            if (island == null) return;

            // We need to copy the island connection list because it gets altered with the island connections are deleted.
            var islandConnectionFullList = new List<IslandConnection>(island.IslandConnection1s);
            islandConnectionFullList.AddRange(island.IslandConnection2s);

            foreach (var islandConnection in islandConnectionFullList)
            {
                // Save these only in case the user cancels the Geometry dialog
                if (!_addedIslandConnections.Contains(islandConnection))
                    _removedIslandConnections.Add(new GeoDialogIslandConnectionData()
                    {
                        Island1 = islandConnection.Island1,
                        Island2 = islandConnection.Island2,
                        IslandConnection = islandConnection
                    });

                // A connection created this session is taken out of the added list instead of
                // being recorded as removed, so it ends up in neither list.
                _addedIslandConnections.Remove(islandConnection);

                var tmpIsland1 = islandConnection.Island1;
                var tmpIsland2 = islandConnection.Island2;
                // Clearing both ends detaches the connection. The islands are held in locals so
                // both can still be notified afterwards.
                islandConnection.Island1 = null;
                islandConnection.Island2 = null;

                // Refesh the colours and graphics
                tmpIsland1?.NotifyConnectedIslandChanged();
                tmpIsland2?.NotifyConnectedIslandChanged();
            }
        }

        /// <summary>
        /// This routine connects two islands temporarily to the 'added list'. It can be restored if the changes are cancelled
        /// </summary>
        void ConnectIslandsTemporary(Island island1, Island island2)
        {
            if (island1 == null || island2 == null) return;

            // Any existing connections of either island are detached first, so each island is left
            // linked only through the new connection.
            DeleteIslandConnectionTemporary(island1); // Removes from _addedIslandConnections
            DeleteIslandConnectionTemporary(island2);

            var newIslandConnection = new IslandConnection();
            newIslandConnection.Island1 = island1;
            newIslandConnection.Island2 = island2;

            // Keep track of these only for undo purposes
            _addedIslandConnections.Add(newIslandConnection);

            island1.NotifyConnectedIslandChanged();
            island2.NotifyConnectedIslandChanged();
        }

        #endregion
    }
}
