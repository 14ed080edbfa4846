/*
 * Keeps the trip matrix grid's derived totals and its column selection in step with what the user
 * does. RecalculateTotals works from the row, column and row-group indices gathered in
 * _changedRows, _changedCols and _changedRowGroups. It recomputes only the affected partial
 * totals, then the overall total, and then empties those sets. The column-header mouse handlers
 * select whole columns: a click selects one column, Ctrl toggles it, and Shift or a drag extends a
 * range from an anchor column. _initialColumn holds that anchor and _lastColumn holds the previous
 * end of the range, so when a range shrinks, exactly the columns that fell out of it are
 * deselected.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.Controls;
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using XD = System.Xml.XmlDocument;
using System.Xml.Linq;
using System.Xml.XPath;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        private void RecalculateTotals(bool isTripMatrix, bool isMatrixFormat)
        {
            // Each changed row index has its generation total recomputed before any column or
            // group totals.
            foreach (int i in _changedRows)
            {
                calculateTotalGenerationForEachOriginZoneData(i, isTripMatrix);
            }

            // In matrix format an edited column changes both its group total and its destination
            // attraction. Otherwise only the totals of the touched row groups need updating.
            if (isMatrixFormat)
            {
                foreach (int i in _changedCols)
                {
                    calculateColumnTripMatrixTotalForOriginOrDestinationGroup(i, isTripMatrix);
                }

                foreach (int i in _changedCols)
                {
                    calculateTotalAttractionForEachDestinationZoneData(i, isTripMatrix);
                }
            }
            else
            {
                foreach (int i in _changedRowGroups)
                {
                    calculateColumnTripMatrixTotalForOriginOrDestinationGroup(i, isTripMatrix);
                }
            }

            // The overall total is computed after every partial total. Clearing the three sets
            // afterwards means indices from this pass are not recomputed on the next call.
            calculateTotal(isTripMatrix);
            _changedCols.Clear();
            _changedRows.Clear();
            _changedRowGroups.Clear();
        }

        private void SelectMatrixColumn(DataGrid grid, DataGridColumn column)
        {
            if (grid.Items.Count <= 0)
            {
                return;
            }

            grid.Focus();

            // This query is lazy, so it runs again over SelectedCells for each row. Rows that
            // already have a selected cell in this column are skipped, so no duplicate cell infos
            // are added.
            var selectedCells = grid.SelectedCells.Where(c => c.Column == column);

            foreach (var item in grid.Items)
            {
                if (selectedCells.Any(c => ReferenceEquals(c.Item, item)))
                {
                    continue;
                }

                grid.SelectedCells.Add(new DataGridCellInfo(item, column));
            }

            // The current cell is set to the first row of the column.
            grid.CurrentCell = new DataGridCellInfo(grid.Items[0], column);
        }

        private void DeselectMatrixColumn(DataGrid grid, DataGridColumn column)
        {
            if (grid.Items.Count <= 0)
            {
                return;
            }

            grid.Focus();

            // ToArray takes a snapshot first, because removing cells from SelectedCells while a
            // live query enumerates it would change the collection being enumerated.
            var selectedCells = grid.SelectedCells.Where(c => c.Column == column).ToArray();

            for (var i = 0; i < selectedCells.Length; i++)
            {
                var selectedCell = selectedCells[i];
                grid.SelectedCells.Remove(selectedCell);
            }

            grid.CurrentCell = new DataGridCellInfo(grid.Items[0], column);
        }

        private void DataGridColumnHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If the sender is not a column header, the anchor is cleared and the click is
            // swallowed.
            if (sender is not DataGridColumnHeader columnHeader)
            {
                _initialColumn = null;
                e.Handled = true;

                return;
            }

            var dataGrid = columnHeader.FindAncestor<DataGrid>();

            // Modifiers is compared for equality, so Ctrl+Shift matches neither test and is
            // handled like a plain click. A click without Shift sets a new anchor.
            if (Keyboard.Modifiers != ModifierKeys.Shift)
            {
                _initialColumn = columnHeader.Column;

                if (Keyboard.Modifiers != ModifierKeys.Control)
                {
                    dataGrid.SelectedCells.Clear();
                    SelectMatrixColumn(dataGrid, _initialColumn);
                }
                else
                {
                    // A Ctrl-click deselects the column only if every row already has a selected
                    // cell in it; otherwise it fills in the rest of the column.
                    var selectedCells = dataGrid.SelectedCells.Where(c => c.Column == _initialColumn).ToArray();

                    if (dataGrid.Items.Count != selectedCells.Count())
                    {
                        SelectMatrixColumn(dataGrid, _initialColumn);
                    }
                    else
                    {
                        DeselectMatrixColumn(dataGrid, _initialColumn);
                    }
                }

                e.Handled = true;

                return;
            }

            // On Shift, the anchor falls back to the grid's current column, then to the clicked
            // column. The range covers the display indexes between the anchor and the clicked
            // header: an anchor at 5 and a click at 2 gives 2..5.
            var column = _initialColumn ?? dataGrid.CurrentColumn ?? columnHeader.Column;
            var startIndex = Math.Min(columnHeader.Column.DisplayIndex, column.DisplayIndex);
            var endIndex = Math.Max(columnHeader.Column.DisplayIndex, column.DisplayIndex);

            if (_lastColumn != null)
            {
                var lastStartIndex = Math.Min(_lastColumn.DisplayIndex, column.DisplayIndex);
                var lastEndIndex = Math.Max(_lastColumn.DisplayIndex, column.DisplayIndex);

                // Take an anchor at 5, a last end at 8 and a click at 6: the new range is 5..6, so
                // columns 7..8 are deselected. With a last end at 1 and a click at 3, columns 1..2
                // are deselected instead.
                if (lastEndIndex > endIndex)
                {
                    DeselectMatrixColumns(dataGrid, endIndex + 1, lastEndIndex);
                }
                else if (lastStartIndex < startIndex)
                {
                    DeselectMatrixColumns(dataGrid, lastStartIndex, startIndex - 1);
                }
            }

            _lastColumn = columnHeader.Column;
            SelectMatrixColumns(dataGrid, startIndex, endIndex, column.DisplayIndex == endIndex);
            // The anchor is kept so that later Shift-clicks and drags extend from the same column.
            _initialColumn = column;
            e.Handled = true;
        }

        private void DataGridColumnHeader_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag only extends the selection after a header click has set an anchor, and only
            // while the left button is held down.
            if (_initialColumn == null)
            {
                return;
            }

            if (sender is not DataGridColumnHeader columnHeader)
            {
                return;
            }

            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            var column = columnHeader.Column;
            var dataGrid = columnHeader.FindAncestor<DataGrid>();

            // On the first move after a click, no previous end is recorded, so the hovered header
            // is used as the previous end and nothing gets deselected.
            _lastColumn = _lastColumn ?? column;

            // The old range runs from the anchor to the last end, and the new one from the anchor
            // to the hovered header. With an anchor at 2, a last end at 6 and the mouse over 4,
            // the ranges are 2..6 and 2..4, so columns 5..6 are deselected.
            var startIndex = Math.Min(_lastColumn.DisplayIndex, _initialColumn.DisplayIndex);
            var endIndex = Math.Max(_lastColumn.DisplayIndex, _initialColumn.DisplayIndex);
            var _startIndex = Math.Min(column.DisplayIndex, _initialColumn.DisplayIndex);
            var _endIndex = Math.Max(column.DisplayIndex, _initialColumn.DisplayIndex);

            if (endIndex > _endIndex)
            {
                DeselectMatrixColumns(dataGrid, _endIndex + 1, endIndex);
            }
            else if (startIndex < _startIndex)
            {
                DeselectMatrixColumns(dataGrid, startIndex, _startIndex - 1);
            }

            SelectMatrixColumns(dataGrid, _startIndex, _endIndex, _initialColumn.DisplayIndex == _endIndex);
            _lastColumn = column;
            e.Handled = true;
        }

        private void DeselectMatrixColumns(DataGrid grid, int startIndex, int endIndex)
        {
            // Columns are matched by DisplayIndex, their on-screen order, not by their position in
            // Columns. If startIndex is greater than endIndex, nothing matches.
            var columns = grid.Columns.Where(c => c.DisplayIndex >= startIndex && c.DisplayIndex <= endIndex).OrderBy(c => c.DisplayIndex);

            foreach (var column in columns)
            {
                DeselectMatrixColumn(grid, column);
            }
        }
    }
}
