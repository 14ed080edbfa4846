using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrix.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        //----------------------------------------------------------------------

        // Pressing Enter in the growth rate box moves the focus down.

        private void GenerationGrowthRateTxtBox_KeyDown(object sender, KeyEventArgs e)
        {
            ValidatedNumericBox textbox = sender as ValidatedNumericBox;
            if (textbox == null) return;

            if (e.Key == Key.Enter)
            {
                textbox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                // Marking the key as handled stops the grid or window from also acting on Enter.
                e.Handled = true;
            }
        }

        //----------------------------------------------------------------------
        // First up, code to apply a group edit when the cell edit is committed,
        // or to restore the old value when the edit is cancelled.

        private void dataGridTripMatrix_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                DialogEdited = true;

                // Only a group edit of cells needs further work here.
                if (!_groupEdit) return;

                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid == null) return;

                //======================================================================

                // When doing a group edit, the value entered in the current cell is
                // copied to every enabled cell in the selection.

                PropertyInfo pi = dataGrid.Tag is string
                    ? typeof(DataItemZone).GetProperty((string)dataGrid.Tag)
                    : typeof(DataItemZone).GetProperty("Volume");

                DataRowView currentRow = dataGrid.CurrentCell.Item as DataRowView;
                // The value is read from the cell that was just edited, after the commit, so every
                // selected cell gets exactly what was typed there.
                object value = pi.GetValue(currentRow.Row.ItemArray[dataGrid.CurrentCell.Column.DisplayIndex]);

                // Only valid cells are copied to, taken in the order their rows appear in the
                // grid. The current cell is part of the selection, so it gets its own value again.
                var area = dataGrid.SelectedCells.Where(info => info.IsValid).OrderBy(info => dataGrid.Items.IndexOf(info.Item));
                foreach (var c in area)
                {
                    DataRowView thisRow = c.Item as DataRowView;
                    int col = c.Column.DisplayIndex;
                    DataItemZone cell = thisRow.Row.ItemArray[col] as DataItemZone;
                    if (cell != null && cell.IsEnabled) pi.SetValue(cell, value);
                }

                // The group edit applies to a single commit only. A later edit copies to the
                // selection only if _groupEdit is set again.
                _groupEdit = false;
            }
            else if (e.EditAction == DataGridEditAction.Cancel)
            {
                DataGrid dataGrid = sender as DataGrid;
                if (dataGrid == null) return;

                // There is no default here, unlike on commit. A grid whose Tag is not a string
                // property name of DataItemZone gives a null PropertyInfo.
                PropertyInfo pi = typeof(DataItemZone).GetProperty((string)dataGrid.Tag);

                // Cell isn't represented by a DataItemZone (it's a text label).
                DataItemZone zone = (e.Row.Item as DataRowView)[e.Column.DisplayIndex] as DataItemZone;
                if (zone == null) return;

                // Cell is read-only.
                if (!zone.IsEnabled) return;

                // Restore the value the cell had when the edit began.
                if ((string)dataGrid.Tag == "RouteVolumeGrowthRate")
                {
                    pi.SetValue(zone, _oldGrowthRate);
                    return;
                }

                pi.SetValue(zone, _oldVolume);
            }
        }
        //----------------------------------------------------------------------
        // This handler records the cell's value before it is edited.

        private void dataGridTripMatrix_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null) return;

            PropertyInfo pi = typeof(DataItemZone).GetProperty((string)dataGrid.Tag);

            // Cell isn't represented by a DataItemZone (it's a text label).
            DataItemZone zone = (e.Row.Item as DataRowView)[e.Column.DisplayIndex] as DataItemZone;
            if (zone == null) return;

            // Cell is read-only.
            if (!zone.IsEnabled) return;

            if ((string)dataGrid.Tag == "RouteVolumeGrowthRate")
            {
                // The growth-rate property is read as a float and the volume properties as a
                // double. Cancel writes back whichever of the two fields matches the grid's Tag,
                // so this split has to match the one in CellEditEnding.
                _oldGrowthRate = (float)pi.GetValue(zone);
            }
            else
            {
                _oldVolume = (double)pi.GetValue(zone);
            }
        }
        //----------------------------------------------------------------------
        // This is used to clear the selected cells of a grid.

        private void ClearMatrixCells(DataGrid targetGrid)
        {
            // The flag stays set while many cells are written, and is cleared only once the totals
            // have been recalculated.
            _BatchOperationInProgress = true;

            //----------------------------------------------------------------------
            // Update cells in the grid.

            PropertyInfo pi = typeof(DataItemZone).GetProperty((string)targetGrid.Tag);

            foreach (DataGridCellInfo cell in targetGrid.SelectedCells)
            {
                // This looks like a bizarre sequence, but it's required because the
                // DataRow object we need isn't present for certain column types in
                // what we're given as the cell's "item".  Hence:
                var item = (cell.Item as DataRowView).Row?.ItemArray[cell.Column.DisplayIndex];
                DataItemZone zone = item as DataItemZone;
                if (zone == null) continue;

                // Don't mess with  row, column headers.
                if (!zone.IsEnabled) continue;

                // The changed rows, columns and row groups are recorded so the totals
                // recalculation can limit itself to them.
                _changedRows.Add(zone.ZoneRowNumber);
                _changedCols.Add(zone.ZoneColumnNumber);
                _changedRowGroups.Add(zone.TableGroupNumber);
                // The literal 0 is passed boxed as an int, so the target property must accept that
                // boxed value as it is.
                pi.SetValue(zone, 0);
            }

            //----------------------------------------------------------------------
            // Work out which totals need recalculating.

            bool recalcRoutes = true;
            bool recalcOD = true;
            bool recalcZones = true;

            // Each grid skips the totals it doesn't affect. Any other grid name recalculates
            // everything.
            switch (targetGrid.Name)
            {
                case "dataGridAssignRouteMatrix":
                    recalcRoutes = false;
                    break;

                case "dataGridTripMatrix2":
                    recalcOD = false;
                    break;

                case "dataGridAssignRouteGrowthRates":
                    recalcZones = false;
                    // Growth rates feed no zone totals, so nothing recorded for this grid is kept.
                    // The sets are emptied so they do not carry over into a later recalculation.
                    _changedCols.Clear();
                    _changedRows.Clear();
                    _changedRowGroups.Clear();
                    break;

                case "dataGridAssignRouteMatrix2":
                    recalcRoutes = false;
                    recalcOD = false;
                    break;
            }

            // When the OD volume is unlinked, clearing counts as a full edit. Otherwise it is
            // recorded as a minor edit.
            if (IsCurrentODVolumeUnlinked())
                DialogEdited = true;
            else
                DialogEdited_Minor = true;

            //----------------------------------------------------------------------
            // Recalculate totals at the margins.

            if (recalcZones)
                RecalculateTotals(recalcRoutes, recalcOD);

            //----------------------------------------------------------------------
            // Finally, revert to the normal behaviour.

            _BatchOperationInProgress = false;
        }
        //----------------------------------------------------------------------
        // Attach code to "Clear Selected Cells" command.

        private void commandClearSelectedCells_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only when it is raised from within a DataGrid, because
            // ClearMatrixCells works on that grid's selection.
            e.CanExecute = e.Source is DataGrid;
        }

        private void commandClearSelectedCells_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DataGrid dataGrid = e.Source as DataGrid;
            if (dataGrid == null) return;

            ClearMatrixCells(dataGrid);
            e.Handled = true;
        }

        private void dataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DataGrid dataGrid)
            {
                if (dataGrid.Columns.Count > 0 && dataGrid.Items.Count > 0)
                {
                    // use the following to get the DataGridCell
                    dataGrid.Focus();
                    dataGrid.SelectedCells.Clear();
                    // Setting a current cell at row 0, column 0 gives keyboard navigation a
                    // starting point. An empty grid, or one with no columns, is left untouched.
                    dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.Items[0], dataGrid.Columns[0]);
                    dataGrid.SelectedCells.Add(dataGrid.CurrentCell);
                }
            }
        }
    }
}
