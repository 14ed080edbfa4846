using AlroVex.SI.Data;
using AlroVex.SI.UI.Extension;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Controls
{
    public partial class AssignODSelectorControl : UserControl, INotifyPropertyChanged
    {

        #region Event handlers

        // Event handlers to show/hide some origin and destintion zones

        private void cvsODMatrix_Filter(object sender, FilterEventArgs e)
        {
			// With no filter zones chosen every row is shown; otherwise a row is kept when its
			// item matches one of the filter zones.
			if (OriginZoneFilter != null && OriginZoneFilter.Count > 0 && e.Item is MatrixRowItem item)
				e.Accepted = OriginZoneFilter.Any(p => p.ID == item.OriginZoneID);
			else
				e.Accepted = true;
		}

        private void cvsOriginVisibleZones_Filter(object sender, FilterEventArgs e)
        {
			// A zone is hidden only when every OD pair from it is at most 0.01 trips; a zone with
			// no OD pairs at all is also hidden, since All is true on an empty sequence.
			if (!ShowZeroVolumes && e.Item is AssignZone item && item != null)
				e.Accepted = !ODList.Where(od => od.OriginZone == item).All(od => od.TripVolume <= 0.01);
			else
				e.Accepted = true;
		}

        private void cvsDestinationVisibleZones_Filter(object sender, FilterEventArgs e)
        {			
			if (!ShowZeroVolumes && e.Item is AssignZone item && item != null)
				e.Accepted = !ODList.Where(od => od.DestinationZone == item).All(od => od.TripVolume <= 0.01);
			else
				e.Accepted = true;
		}

        // Event handlers for odMatrixColHeader

        // Select a whole column when clicking the column header
        private void odMatrixColHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
			if (sender is DataGridColumnHeader columnHeader && columnHeader.Column != null)
			{
				// A single click replaces the selection; only dragging (MouseMove /
				// IsMouseDirectlyOverChanged) adds columns to it.
				dataODMatrix.SelectedCells.Clear();
				SelectMatrixColumn(columnHeader.Column);
				dataODMatrix.BeginEdit();
			}
		}

        private void odMatrixColHeader_DragOver(object sender, DragEventArgs e){}

        // Enable the whole column select to be extended when dragging over column headers
        private void odMatrixColHeader_MouseMove(object sender, MouseEventArgs e)
        {
			// Only while the left button is held, so plain hovering over headers does not change
			// the selection.
			if (sender is DataGridColumnHeader columnHeader && columnHeader.Column != null && Mouse.LeftButton == MouseButtonState.Pressed)
			{
				SelectMatrixColumn(columnHeader.Column);
				dataODMatrix.BeginEdit();
			}
        }

        // Extend selection when hovering over other cells with the Mouse catured
        private void odMatrixColHeader_IsMouseDirectlyOverChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
			// Fires on entering a header (NewValue true), extending the selection when the mouse
			// is captured elsewhere.
			if ((bool)e.NewValue && sender is DataGridColumnHeader columnHeader && columnHeader.Column != null && Mouse.LeftButton == MouseButtonState.Pressed)
			{
				SelectMatrixColumn(columnHeader.Column);
				dataODMatrix.BeginEdit();
			}
		}

        // Selects the cells in the whole column
        private void SelectMatrixColumn(DataGridColumn column)
        {
            // Select all rows in specified column
            if (dataODMatrix.Items.Count <= 0)
                return;
            // Focus first so the added selection and the space-key toggle go to the grid.
            dataODMatrix.Focus();
            foreach (var item in dataODMatrix.Items)
                dataODMatrix.SelectedCells.Add(new DataGridCellInfo(item, column));
            // The first row becomes the current cell so keyboard focus and BeginEdit act on this
            // column; Items was checked non-empty above.
            dataODMatrix.CurrentCell = new DataGridCellInfo(dataODMatrix.Items[0], column);
        }

        // Event handlers for odMatrixRowHeader

        // Select a whole row when double-clicking a row header
        private void odMatrixRowHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {			
			if (sender is DataGridRowHeader rowHeader && rowHeader.FindAncestor<DataGridRow>() != null)
			{
                ToggleMatrixSelectedCells();
				// Marked edited here and on space, but not on a column-header double-click.
				ControlEdited = true;
				e.Handled = true;
			}
		}

        // Event handlers for odMatrixColHeader

        // Toggle the matrix selection when double clicking on a column header
        private void odMatrixColHeader_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
			if (sender is DataGridColumnHeader columnHeader && columnHeader.Column != null)
			{
				ToggleMatrixSelectedCells();
				e.Handled = true;
			}
		}

        // Selects all the cells or unselects all cells, if everything is selected
        private void dataODMatrix_PreviewKeyDown(object sender, KeyEventArgs e)
        {
			// Handled stops the grid's own space handling from also changing the selection.
			if (e.Key == Key.Space)
			{
                ToggleMatrixSelectedCells();
				ControlEdited = true;
				e.Handled = true;
			}
		}

    }

    #endregion

}
