/*
 * Event handlers for the dialog's two trip-matrix grids: the square grid (dataGridTripMatrix) and
 * the column grid (dataGridTripMatrix2). The auto-generating-column handlers replace zone columns
 * with fixed-width template columns. The Loaded handlers style cells by their position or enabled
 * state. The paste handler sends clipboard data through the grid's own ExecutePaste. The
 * property-changed handler recalculates totals whenever a zone's Volume changes.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
	public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
	{
		private void validNumericBox_Loaded(object sender, RoutedEventArgs e)
		{
			DataGridCell dataGridCell = (sender as ValidatedNumericBox).FindAncestor<DataGridCell>();
			DataGridRow.GetRowContainingElement(dataGridCell).GetIndex();
			int displayIndex = dataGridCell.Column.DisplayIndex;
			// A disabled box loses its cell border, and the cell itself is disabled so it cannot
			// be selected or edited.
			if (!((ValidatedNumericBox)sender).IsEnabled)
			{
				dataGridCell.BorderBrush = null;
				dataGridCell.BorderThickness = new Thickness(0.0);
				dataGridCell.IsEnabled = false;
			}
		}

		private void TextBlock_Loaded(object sender, RoutedEventArgs e)
		{
			TextBox textBox = sender as TextBox;
			DataGridCell dataGridCell = textBox.FindAncestor<DataGridCell>();
			int index = DataGridRow.GetRowContainingElement(dataGridCell).GetIndex();
			int num = dataGridCell.Column.DisplayIndex;
			int count = SelectedZoneGroup.Zones.Count;
			int num2 = count + 1;
			// These two values pick out special rows by 1-based row number. For example, with 3
			// zones, num2 is 4 and num3 is 13, so row indexes 3, 7, 11 and 12 match.
			double num3 = Math.Pow(count, 2.0) + (double)count + 1.0;
			// In the first column, matching rows are right-aligned and use DataGridCellStyle2.
			// Every other cell in the first two columns gets DataGridCellStyle3.
			if (num == 0 && ((index + 1) % num2 == 0 || index + 1 == num3))
			{
				textBox.HorizontalContentAlignment = HorizontalAlignment.Right;
				dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
			}
			else if (num == 0 || num == 1)
			{
				dataGridCell.Style = TryFindResource("DataGridCellStyle3") as Style;
			}
			// Second-column cells in matching rows keep DataGridCellStyle3 from the branch above
			// and are also left-aligned.
			if (num == 1 && ((index + 1) % num2 == 0 || index + 1 == num3))
			{
				textBox.HorizontalContentAlignment = HorizontalAlignment.Left;
			}
		}

		private void DataGridTripMatrix1_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			DataTemplate dataTemplate = null;
			if (e.PropertyType == typeof(DataItemZone))
			{
				dataTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolume") as DataTemplate;
			}
			if (dataTemplate != null)
			{
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn
				{
					CellTemplate = dataTemplate
				};
				dataGridTemplateColumn.Header = e.Column.Header;
				dataGridTemplateColumn.HeaderTemplate = e.Column.HeaderTemplate;
				dataGridTemplateColumn.HeaderStringFormat = e.Column.HeaderStringFormat;
				dataGridTemplateColumn.SortMemberPath = e.PropertyName;
				dataGridTemplateColumn.MaxWidth = 100.0;
				dataGridTemplateColumn.MinWidth = 100.0;
				dataGridTemplateColumn.Width = new DataGridLength(100.0);
				e.Column = dataGridTemplateColumn;
			}
		}

		private void DataGridTripMatrix2_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			DataTemplate dataTemplate = null;
			// Same replacement as in the first grid, except that DataItemZoneLabel properties also
			// get their own label template.
			if (e.PropertyType == typeof(DataItemZone))
			{
				dataTemplate = TryFindResource("datatemplateTripMatrixDataGridColumnVolume") as DataTemplate;
			}
			else if (e.PropertyType == typeof(DataItemZoneLabel))
			{
				dataTemplate = TryFindResource("datatemplateTripMatrixDataGrid2ColumnLabel") as DataTemplate;
			}
			if (dataTemplate != null)
			{
				DataGridTemplateColumn dataGridTemplateColumn = new DataGridTemplateColumn
				{
					CellTemplate = dataTemplate
				};
				dataGridTemplateColumn.Header = e.Column.Header;
				dataGridTemplateColumn.HeaderTemplate = e.Column.HeaderTemplate;
				dataGridTemplateColumn.HeaderStringFormat = e.Column.HeaderStringFormat;
				dataGridTemplateColumn.SortMemberPath = e.PropertyName;
				dataGridTemplateColumn.MaxWidth = 100.0;
				dataGridTemplateColumn.MinWidth = 100.0;
				dataGridTemplateColumn.Width = new DataGridLength(100.0);
				e.Column = dataGridTemplateColumn;
			}
		}

		private void OnPaste(object sender, DataObjectPastingEventArgs e)
		{
			// The default is success, so a paste from any other sender shows no warning.
			Tuple<bool, string> tuple = new Tuple<bool, string>(item1: true, "");
			if (sender == dataGridTripMatrix)
			{
				tuple = dataGridTripMatrix.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixSquare, "Volume");
			}
			else if (sender == dataGridTripMatrix2)
			{
				tuple = dataGridTripMatrix2.ExecutePaste(enumSITripMatrixDataGridType.DataGridTripMatrixColumn, "Volume");
			}
			// Both the Handled flag and CancelCommand stop the built-in paste, so only
			// ExecutePaste changes the grid.
			e.Handled = true;
			if (!tuple.Item1)
			{
				// The warning is deferred to ContextIdle, so it appears after the paste event has
				// finished.
				Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (Action)delegate
				{
					if (!tuple.Item1)
					{
						// The paste gives its own warning (size mismatch or bad volume format).
						MessageBox.Show(tuple.Item2, TryFindResource("msgboxtextAssignODVolumesDataWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
					}
				});
			}
			e.CancelCommand();
		}

		private void ZoneDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			DataItemZone dataItemZone = sender as DataItemZone;
			// In the square grid, only cells outside the last row and last column trigger
			// recalculation. Origin and destination totals are recomputed first, then the overall
			// total.
			if (dataGridTripMatrix.IsVisible && e.PropertyName == "Volume" && dataItemZone.ZoneRowNumber != dataItemZone.ZoneMaxRowNumber && dataItemZone.ZoneColumnNumber != dataItemZone.ZoneMaxColumnNumber)
			{
				calculateTotalGenerationForEachOriginZoneData(dataItemZone);
				calculateTotalAttractionForEachDestinationZoneData(dataItemZone);
				calculateTotal(dataItemZone);
			}
			else if (dataGridTripMatrix2.IsVisible && e.PropertyName == "Volume" && dataItemZone.IsEnabled)
			{
				// In the column grid, only enabled zones recalculate their origin or destination
				// group total before the overall total.
				calculateColumnTripMatrixTotalForOriginOrDestinationGroup(dataItemZone);
				calculateTotal(dataItemZone);
			}
		}
	}
}
