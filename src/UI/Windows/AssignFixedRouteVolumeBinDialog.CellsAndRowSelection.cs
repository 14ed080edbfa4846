/*
 * Handles cell, checkbox and header events for the fixed route grid in this dialog. As each
 * numeric cell loads, it hides "-1" values, may disable the cell's MC item after scanning the
 * row's backing DataTable row, and picks a cell style from the row's position in its route.
 * Clicking the "Select" header toggles selection across enabled rows. Clicking "Show MCs" sets
 * isCheckboxShownMCSetProgrammatically around DisplayOrHideAllMCs so that the checkbox handler
 * skips UpdateFixedRouteTable during the bulk change. The table is then rebuilt once.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    public partial class AssignFixedRouteVolumeBinDialog
    {
        private void validNumericBoxDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ValidatedNumericBox numericBox = sender as ValidatedNumericBox;
            DataGridCell itemChosen = numericBox.FindAncestor<DataGridCell>();

            // A "-1" text hides the box and gives its cell the disabled background brush. This
            // happens even for cells that the return below skips.
            if (numericBox.Text == "-1")
            {
                numericBox.Visibility = Visibility.Hidden;
                itemChosen.Background = TryFindResource("DialogDataCellDisabledBackgroundColourBrush") as SolidColorBrush;
            }

            // Cells whose converted item is not a DataItemRouteMC get no enabling or style
            // changes.
            DataItemRouteMC itemRouteMC = new Classes.DataRowViewConverter().Convert(itemChosen, typeof(object), null, System.Globalization.CultureInfo.CurrentCulture) as DataItemRouteMC;

            if (itemRouteMC == null)
            {
                return;
            }

            // The row index from the visual row is used directly as an index into Table.Rows. This
            // relies on the DataView listing rows in table order.
            int selected_row = System.Windows.Controls.DataGridRow.GetRowContainingElement(itemChosen).GetIndex();

            if ((dataGridFixedRoutes != null) && (dataGridFixedRoutes.ItemsSource != null))
            {
                object[] rowData = ((dataGridFixedRoutes.ItemsSource as System.Data.DataView).Table.Rows[selected_row]).ItemArray;

                int index = 0;

                // The scan stops at the first item that triggers disabling. A label that is not
                // "Total" does not stop it.
                for (index = 0; index < rowData.Length; index++)
                {
                    object item = rowData[index];
                    DataItemRouteIDMCLabel mc_label = item as DataItemRouteIDMCLabel;
                    DataItemRouteMC routeMC = item as DataItemRouteMC;

                    if (mc_label != null)
                    {
                        // In a row with a "Total" label, only cells showing MC numbers are
                        // disabled.
                        if (mc_label.Content == "Total" && itemRouteMC.ContentType == AlroVex.SI.Data.enumSIFixedRouteMCDisplayContent.MCNumber)
                        {
                            itemRouteMC.IsEnabled = false;
                            break;
                        }
                    }
                    else if (routeMC != null && numericBox.Text == "-1")
                    {
                        // The -1 test is on this cell's text, not the scanned item. Any MC item in
                        // the row is enough to reach it.
                        itemRouteMC.IsEnabled = false;
                        break;
                    }
                }
            }

            // Style 2 applies only when all three numbers agree, for example row 5 with a
            // last-in-route row of 5 and a max row of 5. Row 5 with a max row of 7 gets style 4.
            if (itemRouteMC.RouteItemRowNumber == itemRouteMC.RouteItemLastRowInRouteNumber
                && itemRouteMC.RouteItemRowNumber == itemRouteMC.RouteItemMaxRowNumber)
            {
                itemChosen.Style = TryFindResource("DataGridCellStyle2") as Style;
            }
            else
            {
                itemChosen.Style = TryFindResource("DataGridCellStyle4") as Style;
            }
        }

        private void showErrorMessage(string msg)
        {
            MessageBox.Show(msg, "Assign Fixed Route Bin Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool showWarningMessage(string msg)
        {
            // True only for OK. Cancel or closing the box gives false.
            return MessageBox.Show(msg, TryFindResource("msgboxtextAssignFixedRouteWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }

        private void txtbox_PeakFlowFactor_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Both boxes are refreshed together, and only when both fields are set.
            if (txtbox_PeakFlowFactor != null && txtbox_UnitTimeForVolumes != null)
            {
                txtbox_PeakFlowFactor.RefreshValueText();
                txtbox_UnitTimeForVolumes.RefreshValueText();
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            UpdateFixedRouteTable(null);
        }

        private void CheckBox2_Checked(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is CheckBox)
            {
                // While a header click changes checkboxes in bulk, per-row events skip the table
                // rebuild. The header handler rebuilds once afterwards.
                if (isCheckboxShownMCSetProgrammatically)
                { return; }

                UpdateFixedRouteTable(null);
            }
        }

        private void dataGridFixedRoutes_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing the flag on grid load lets later checkbox clicks rebuild the table.
            isCheckboxShownMCSetProgrammatically = false;
        }

        private void DataGridColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            DataGridColumnHeader dataGridColumnHeader = e.OriginalSource as DataGridColumnHeader;

            if (dataGridDataView == null)
            {
                return;
            }

            if (dataGridColumnHeader != null)
            {
                // Headers are matched by their exact caption text, so renaming a caption stops its
                // action.
                if ((string)dataGridColumnHeader.Content == "Select")
                {
                    SelectOrDeselectAllRows(dataGridDataView);
                }
                else if ((string)dataGridColumnHeader.Content == "Show MCs")
                {
                    isCheckboxShownMCSetProgrammatically = true;

                    DisplayOrHideAllMCs(dataGridDataView);
                    isCheckboxShownMCSetProgrammatically = false;
                    UpdateFixedRouteTable(null);
                }
            }
        }

        /// <summary>
        /// Makes two passes over the table rows. The first counts enabled and selected rows, and
        /// the second sets IsSelected on each enabled row. Only rows whose first item is a
        /// DataItemRouteSelection count or change.
        /// </summary>
        private void SelectOrDeselectAllRows(DataView dataView)
        {
            DataRowCollection dataRowCollection = dataView.Table.Rows;
            int rowCodesCount = dataRowCollection.Count;

            bool setIsSelected = false;
            int numRowsSelected = 0;
            int numRowsEnabled = 0;

            for (int rowIndex = 0; rowIndex < rowCodesCount; rowIndex++)
            {
                DataRow row = dataRowCollection[rowIndex];
                object[] rowData = row.ItemArray;

                if (rowData.Length > 0)
                {
                    DataItemRouteSelection dataItemSel = rowData[0] as DataItemRouteSelection;

                    if (dataItemSel != null)
                    {
                        if (dataItemSel.IsEnabled)
                        {
                            numRowsEnabled++;

                            if (dataItemSel.IsSelected)
                            {
                                numRowsSelected++;
                            }
                        }
                    }
                }
            }

            // If every enabled row is selected, all are cleared, otherwise all are selected. For
            // example, 2 of 3 selected selects all, and 3 of 3 clears all. With no enabled rows,
            // both counts are 0, and the second pass changes nothing.
            if (numRowsSelected == numRowsEnabled)
            {
                setIsSelected = false;
            }
            else
            {
                setIsSelected = true;
            }

            for (int rowIndex = 0; rowIndex < rowCodesCount; rowIndex++)
            {
                DataRow row = dataRowCollection[rowIndex];
                object[] rowData = row.ItemArray;

                if (rowData.Length > 0)
                {
                    DataItemRouteSelection dataItemSel = rowData[0] as DataItemRouteSelection;

                    if (dataItemSel != null)
                    {
                        if (dataItemSel.IsEnabled)
                        {
                            // Disabled rows keep their current selection.
                            dataItemSel.IsSelected = setIsSelected;
                        }
                    }
                }
            }
        }
    }
}
