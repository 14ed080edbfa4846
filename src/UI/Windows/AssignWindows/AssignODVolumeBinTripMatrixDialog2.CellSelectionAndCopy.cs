/*
 * Handles selection, editing and clipboard behaviour for the trip matrix grids. Each grid row is a
 * DataRowView whose values are DataItemZone objects, looked up by the column's display index.
 * Copying reads one DataItemZone property, named by the grid's Tag string or "Volume" otherwise,
 * and skips cells that are disabled or hold no zone. Double-clicking or typing starts an edit, and
 * typing while several cells are selected sets _groupEdit. Current-column changes are kept in
 * _initialColumn, and paste commands go to PasteIntoCurrentCell.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
	/// <summary>
	/// Interaction logic for AssignODVolumeBinTripMatrixDialog2.xaml
	/// </summary>
	public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog
	{
		#region Methods

        /// <summary>
        /// Picks the columns whose DisplayIndex lies in the inclusive range startIndex..endIndex
        /// and passes each to SelectMatrixColumn in ascending order, or descending when
        /// reverseSelectionOrder is set. For example, 2..4 reversed visits 4, 3, 2, and a range
        /// with start greater than end selects nothing.
        /// </summary>
        private void SelectMatrixColumns(DataGrid grid, int startIndex, int endIndex, bool reverseSelectionOrder=false)
        {
            var cols =
                reverseSelectionOrder
                ? grid.Columns.Where(c => (startIndex <= c.DisplayIndex) && (c.DisplayIndex <= endIndex)).OrderByDescending(c => c.DisplayIndex)
                : grid.Columns.Where(c => (startIndex <= c.DisplayIndex) && (c.DisplayIndex <= endIndex)).OrderBy(c => c.DisplayIndex);

            foreach (var c in cols)
            {
                SelectMatrixColumn(grid, c);
            }
        }

        /// <summary>
        /// Builds one tab-separated line per row from the selected cells and places the text on the
        /// clipboard. A row in which no cell qualifies still yields an empty line when a later row
        /// follows it.
        /// </summary>
        private void CopySelectedCellsToKeyboard(DataGrid targetGrid)
        {
            PropertyInfo itemProperty = (targetGrid.Tag is string)
                ? typeof(DataItemZone).GetProperty((string)targetGrid.Tag)
                : typeof(DataItemZone).GetProperty("Volume");

            var content = new StringBuilder();

            var rowContent = new StringBuilder();

            DataRowView currentItem = null;

            // Cells are visited row by row in grid order, then in column display order, so a row
            // break is emitted whenever consecutive cells come from different rows.
            foreach (var cell in targetGrid.SelectedCells.OrderBy(c => targetGrid.Items.IndexOf(c.Item)).ThenBy(c => c.Column.DisplayIndex))
            {
                DataRowView rowView = cell.Item as DataRowView;

                // Start a new line when the row changes

                if (currentItem == null)
                {
                    currentItem = rowView;
                }
                else if (currentItem != rowView)
                {
                    content.AppendLine(rowContent.ToString());

                    rowContent.Clear();

                    currentItem = rowView;
                }

                int columnIndex = cell.Column.DisplayIndex;

                // The row's values are indexed by display position, so a column's display index
                // must match its position in the underlying table.
                DataItemZone item =
                    rowView.Row.ItemArray[columnIndex] as DataItemZone;

                if (item != null && item.IsEnabled)
                {
                    // The tab goes only between values, so a skipped cell leaves no empty slot in
                    // the line.
                    if (rowContent.Length != 0)
                        rowContent.Append("\t");

                    rowContent.Append(itemProperty.GetValue(item));
                }
            }

            // The last row is never followed by a row change, so it has to be flushed here.
            if (rowContent.Length > 0)
            {
                content.AppendLine(rowContent.ToString());
            }

            Clipboard.SetText(content.ToString());
        }

        private void dataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            if (dataGrid == null)
                return;

            // Double-clicks on a column header are left to the grid's own handling.
            if (e.OriginalSource is DataGridColumnHeader)
                return;

            _initialColumn = dataGrid.CurrentColumn;

            // An edit starts only when exactly one cell is selected. Cells without a DataItemZone
            // can still be edited, but disabled zone cells cannot. The event is marked handled for
            // any single-cell double-click, even when no edit begins.
            if (dataGrid.SelectedCells.Count == 1)
            {
                var cell = dataGrid.SelectedCells.FirstOrDefault();

                DataRowView rowView = cell.Item as DataRowView;
                int columnIndex = cell.Column.DisplayIndex;

                DataItemZone item = rowView.Row.ItemArray[columnIndex] as DataItemZone;

                if (item == null || item.IsEnabled)
                    dataGrid.BeginEdit();

                e.Handled = true;
            }
        }

        private void dataGridTripMatrix_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Text))
                return;

            DataGrid dataGrid = sender as DataGrid;

            if (dataGrid == null)
                return;

            DataGridCell cell = e.OriginalSource as DataGridCell;

            if (cell == null)
                return;

            // Records whether the typed text arrived while more than one cell was selected.
            _groupEdit = !(dataGrid.SelectedCells.Count == 1);

            dataGrid.BeginEdit();

            // Once the edit has begun, the cell's numeric editor gets focus and its text is
            // selected.
            var numBox = cell.FindChild<ValidatedNumericBox>("validNumericBox");

            if (numBox != null)
            {
                numBox.Focus();
                numBox.SelectAll();
            }
        }

        private void dataGridTripMatrix_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            if (dataGrid != null)
            {
                _initialColumn = dataGrid.CurrentColumn;
            }
        }

        /// <summary>
        /// Rewrites each row's clipboard content for the grid's built-in copy, keeping only enabled
        /// zone cells and giving each the value of the property chosen by Tag. If that property is
        /// not found, the content is left unchanged.
        /// </summary>
        private void dataGridTripMatrix_CopyingRowClipboardContent(object sender, DataGridRowClipboardEventArgs e)
        {
            var grid = sender as DataGrid;

            if (grid == null)
                return;

            var header = (grid.Tag is string)
                ? typeof(DataItemZone).GetProperty((string)grid.Tag)
                : typeof(DataItemZone).GetProperty("Volume");

            if (header == null)
                return;

            List<DataGridClipboardCellContent> clipboardCellContents = new List<DataGridClipboardCellContent>();

            foreach (var content in e.ClipboardRowContent)
            {
                DataItemZone item = null;

                DataRowView drView = content.Item as DataRowView;
                int index = content.Column.DisplayIndex;

                var dRow = drView.Row;
                if (dRow != null)
                {
                    var cellContent = dRow.ItemArray[index];

                    item = cellContent as DataItemZone;
                }

                if (item != null && item.IsEnabled)
                {
                    var cell = new DataGridClipboardCellContent(content.Item, content.Column, header.GetValue(item));

                    clipboardCellContents.Add(cell);
                }
            }

            // The content is replaced only after the loop, because the loop enumerates this same
            // collection.
            e.ClipboardRowContent.Clear();
            e.ClipboardRowContent.AddRange(clipboardCellContents);
        }

        private void dataGridTripMatrix_ExecutePasteEvent(object sender, ExecutedRoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;

            if (dataGrid == null)
                return;

            PasteIntoCurrentCell(dataGrid);

            e.Handled = true;
        }

        private void dataGridTripMatrix_CanExecutePasteEvent(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste is reported as available whatever the selection or clipboard content.
            e.CanExecute = true;
        }

		#endregion
    }
}
