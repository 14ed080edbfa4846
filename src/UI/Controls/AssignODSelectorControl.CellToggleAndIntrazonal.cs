using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A control to display/select a subset of zones pairs.
    /// </summary>
    public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
    {
        #region Private methods

        /// <summary>
        /// Toggle the selected status of selected cells in the OD matrix.
        /// </summary>
        private void ToggleMatrixSelectedCells()
        {
            // Get all selected cells that are associated with an OD pair

            var cells = dataODMatrix.SelectedCells.Select(z =>
                ((MatrixRowItem)z.Item).DataZoneODs[z.Column.DisplayIndex]).Where(od =>
                    ShowZeroVolumes ? true : !od.IsAlwaysZeroVolume);

            // If any of the selected cells are false, set all selected to true

            if (cells.Any(od => od.IsSelected == false))
            {
                // The query runs again on each loop. Its filter does not depend on IsSelected, so
                // both loops visit the same cells. If nothing is selected, Any is false and All is
                // true, so the loop below runs over no cells.
                foreach (var cell in cells)
                    cell.IsSelected = true;
            }

            // else, if all are true, set all selected to false

            else if (cells.All(od => od.IsSelected))
            {
                foreach (var cell in cells)
                    cell.IsSelected = false;
            }

            // Set edited flag so it can be assigned when the control is 
            // next hidden.

            ControlEdited = true;

            dataODMatrix.Refresh();
        }

        /// <summary>
        /// Event handler for clicking anywhere in the matrix layout container.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void layoutContainer_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left click inside the matrix container counts as an edit, even if it changes no
            // pair.
            ControlEdited = true;
        }

        /// <summary>
        /// Event handler for pressing keys in the list of IDs.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void dataODTable_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Space:

                    if (dataODTable.SelectedItems.Count > 0)
                    {
                        // Items that are not DataItemZoneOD are ignored. If none of the selected
                        // items are pairs, the key is still handled and nothing changes.
                        var selectedODs = dataODTable.SelectedItems.OfType<DataItemZoneOD>().ToList();

                        // A mixed selection is switched fully on. Pairs are switched off only when
                        // every selected pair is already on. For example, three pairs with states
                        // on, off, on all become on.
                        if (selectedODs.Any(zod => zod.IsSelected == false))
                        {
                            selectedODs.ForEach(zod => zod.IsSelected = true);
                        }
                        else
                        {
                            selectedODs.ForEach(zod => zod.IsSelected = false);
                        }

                        e.Handled = true;
                    }
                    break;

                // Delete only clears pairs and never selects them, unlike Space.
                case Key.Delete:

                    if (dataODTable.SelectedItems.Count > 0)
                    {
                        dataODTable.SelectedItems.OfType<DataItemZoneOD>().ToList().ForEach(zod =>
                            zod.IsSelected = false);

                        e.Handled = true;
                    }
                    break;
            }

            // This runs for every key that reaches the table, including keys other than Space and
            // Delete, and Space or Delete with nothing selected.
            ControlEdited = true;
        }

        /// <summary>
        /// Event handler to check if this command can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void commandSelectIntrazonalODPairs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Both intrazonal commands stay disabled while there is no matrix or while the
            // selection is the default all-zones one.
            e.CanExecute = ODMatrix != null && !ODSelection.IsDefaultAllZonesOD;
        }

        /// <summary>
        /// Event handler to execute this command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void commandSelectIntrazonalODPairs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // This only selects pairs, so pairs that are already on are left as they are. Pairs
            // hidden because their volume is always zero are included. ControlEdited is not set
            // here.
            ODMatrix
                .SelectMany(od => od.DataZoneODs)
                .Where(zod => zod.OriginZone == zod.DestinationZone)
                .ToList().ForEach(od => od.IsSelected = true);

            e.Handled = true;
        }

        /// <summary>
        /// Event handler to check if this command can execute.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void commandDeselectIntrazonalODPairs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ODMatrix != null && !ODSelection.IsDefaultAllZonesOD;
        }

        /// <summary>
        /// Event handler to execute this command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void commandDeselectIntrazonalODPairs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            ODMatrix.SelectMany(od => od.DataZoneODs)
                .Where(zod => zod.OriginZone == zod.DestinationZone)
                .ToList().ForEach(od => od.IsSelected = false);
            e.Handled = true;
        }

        /// <summary>
        /// Event handler to check for double clicks in the rows of the table.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void dataODTable_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Find what cell the user double clicked on

            var source = e.OriginalSource as UIElement;

            if (source != null)
            {
                // A click on the check box column is left to the check box, so the same pair is
                // not toggled twice.
                var cell = source.FindAncestor<DataGridCell>();

                // Do not handle double clicks on the check box column

                if (cell != null && cell.Column is DataGridCheckBoxColumn)
                    return;
            }

            // If we are double clicking a row that is an OD pair, and neither
            // Ctrl nor Shift is pressed, toggle the OD pair

            var row = sender as DataGridRow;
            DataItemZoneOD od;

            // A double click with Ctrl or Shift held leaves the pair unchanged. The click is still
            // marked as handled and the control as edited.
            if (row != null && (od = row.Item as DataItemZoneOD) != null &&
                !Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                od.IsSelected = !od.IsSelected;
            }

            e.Handled = true;
            ControlEdited = true;
        }

        #endregion
    }
}
