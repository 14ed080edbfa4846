/*
 * Builds the fixed-route grid's template columns and styles its cells as their editors load. While
 * the DataGrid auto-generates columns, the column handler maps each property's item type and name
 * to a DataTemplate resource and swaps in a fixed-width template column. Properties with no match
 * keep the generated column. The Loaded handlers of the checkbox, combobox, ID box and text box
 * editors walk up to their owning cell and recover the row item through DataRowViewConverter. They
 * then choose between two cell styles by comparing the item's row number with the last row of its
 * route and the grid's max row. Pastes are intercepted and routed through ExecutePaste.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for AssignFixedRouteVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region DataGrid - Fixed Route

        /// <summary>
        /// Custome generate columns for fixed route data grid.
        /// The content for each cell is determined here. 
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event [DataGridAutoGeneratingColumnEventArgs].</param>
        private void DataGridFixedRouteTable_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataTemplate resourceDataTemplate = null;

            // Only "Select" and "Show MCs" get checkbox templates, each a different one; any other
            // property of this type gets no template.
            if (e.PropertyType == typeof(DataItemRouteSelection))
            {
                if (e.PropertyName == "Select")
                {
                    resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteCheckboxColumn") as DataTemplate;
                }
                else if (e.PropertyName == "Show MCs")
                {
                    resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteCheckbox2Column") as DataTemplate;
                }
            }
            else if (e.PropertyType == typeof(DataItemRouteIDMCLabel))
            {
                // "Path ID" gets the ID label template, and every other property of this type
                // falls to the MC label template.
                if (e.PropertyName == "Path ID")
                {
                    resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteIDLabelColumn") as DataTemplate;
                }
                else
                {
                    resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteMCLabelColumn") as DataTemplate;
                }
            }
            else if (e.PropertyType == typeof(DataItemRouteNameLabel))
            {
                // Every property of this type uses the combobox template, whatever its name.
                resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteComboboxColumn") as DataTemplate;
            }
            else if (e.PropertyType == typeof(DataItemRouteMC))
            {
                // Only these three column names get templates; any other DataItemRouteMC property
                // reaches default and keeps its generated column.
                switch (e.PropertyName)
                {
                    case "Volume (veh)":
                        resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteMCVolumeColumn") as DataTemplate;
                        break;
                    case "Flow Scale":
                        resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteMCFlowScaleColumn") as DataTemplate;
                        break;
                    case "Growth rate (per year)":
                        resourceDataTemplate = TryFindResource("datatemplateFixedRouteDataGridRouteMCGrowthRateColumn") as DataTemplate;
                        break;
                    default:
                        break;
                }
            }

            // TryFindResource returns null for an unknown key, so a missing resource also leaves
            // the generated column unchanged.
            if (resourceDataTemplate != null)
            {
                // Header values are copied from the generated column so the replacement shows the
                // same heading, and SortMemberPath keeps sorting by the property. Min, max and
                // width are equal, so "Path ID" and selection columns are exactly 60 wide, all
                // others exactly 120, and neither can be resized.
                DataGridTemplateColumn column = new DataGridTemplateColumn
                {
                    CellTemplate = resourceDataTemplate,
                    Header = e.Column.Header,
                    HeaderTemplate = e.Column.HeaderTemplate,
                    HeaderStringFormat = e.Column.HeaderStringFormat,
                    SortMemberPath = e.PropertyName,
                    MaxWidth = (e.PropertyName == "Path ID" || e.PropertyType == typeof(DataItemRouteSelection)) ? 60 : 120,
                    MinWidth = (e.PropertyName == "Path ID" || e.PropertyType == typeof(DataItemRouteSelection)) ? 60 : 120,     
                    Width = (e.PropertyName == "Path ID" || e.PropertyType == typeof(DataItemRouteSelection)) ? 60 : 120                      
                };
                // Replacing e.Column is how the grid takes the substituted column instead of the
                // generated one.
                e.Column = column;
            }           
        }

        /// <summary>
        /// Called when [paste].
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event [DataObjectPastingEventArgs].</param>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            #region Get the pasted Item on the clipboard 

            // The default (true, "") treats a paste from any sender other than the fixed-route
            // grid as successful, so nothing more happens for it.
            Tuple<bool, string> tuple = new Tuple<bool, string>(true, "");

            if (sender == dataGridFixedRoutes)
            {
                // Item1 of the result reports whether the paste into the fixed-route grid
                // succeeded.
                tuple = dataGridFixedRoutes.ExecutePaste(enumSITripMatrixDataGridType.DataGridFixedRoute, "Volume");
            }

            // Handled is set whatever the outcome, so the event stops routing even when the paste
            // failed.
            e.Handled = true;

            // Focus is moved back to the grid only after a failed paste; a successful one leaves
            // focus where it is.
            if (!tuple.Item1)
            {
                //Posting a delegate to the queue is to ensure the focus to be set after the paste operation has been completed,
                //because the focus change during the paste process may cause the paste operation to fail.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    dataGridFixedRoutes.Focus();
                }), DispatcherPriority.ContextIdle);
            }

            #endregion

            // Cancelling the command stops the control's own paste, so only ExecutePaste changes
            // the grid.
            e.CancelCommand();
        }

        /// <summary>
        /// Called when [checkbox DataGrid loaded].
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <param name="e">the event [RoutedEventArgs].</param>
        private void CheckboxDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell;
            DataItemRouteSelection source;

            CheckBox tb = sender as CheckBox;

            // The isCheckboxShownMCSetProgrammatically flag is reset as soon as any checkbox cell
            // in the grid loads.
            if (sender is CheckBox && isCheckboxShownMCSetProgrammatically)
            {
                isCheckboxShownMCSetProgrammatically = false;
            }

            dataGridCell = tb.FindAncestor<DataGridCell>();
            // The converter maps the cell to its row's item. The as-cast yields null when the row
            // holds a different item type, and the cell's style is then left as it was.
            source = new DataRowViewConverter().Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as DataItemRouteSelection;

            if (source != null)
            {
                // Example: a route occupying rows 3, 4 and 5 (last row 5) in a grid whose max row
                // is 9. Row 5 gets DataGridCellStyle4 and rows 3 and 4 get DataGridCellStyle2. A
                // route ending at row 9 gets Style2 on every row, because its last row is the
                // grid's max.
                if (source.RouteItemRowNumber == source.RouteItemLastRowInRouteNumber && source.RouteItemRowNumber != source.RouteItemMaxRowNumber)
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
                }
                else
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
                }
            }
        }

        /// <summary>
        /// DataGridCombo loaded cell formatting
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>      
        private void ComboboxDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell;
            DataItemRouteNameLabel source;

            ComboBox tb = sender as ComboBox;

            dataGridCell = tb.FindAncestor<DataGridCell>();
            source = new DataRowViewConverter().Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as DataItemRouteNameLabel;

            if (source != null)
            {
                // Same rule as the checkbox cells: a route's last row gets Style4 unless it is
                // also the grid's max row.
                if (source.RouteItemRowNumber == source.RouteItemLastRowInRouteNumber && source.RouteItemRowNumber != source.RouteItemMaxRowNumber)
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
                }
                else
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
                }
            }
        }
      
        /// <summary>
        /// ValidatedIDBox loaded cell formatting
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void TextBlockDataGrid_Loaded2(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell;
            DataItemRouteIDMCLabel source;

            ValidatedIDBox tb = sender as ValidatedIDBox;

            dataGridCell = tb.FindAncestor<DataGridCell>();
            source = new DataRowViewConverter().Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as DataItemRouteIDMCLabel;

            if (source != null)
            {
                // Same rule again, here for ValidatedIDBox cells.
                if (source.RouteItemRowNumber == source.RouteItemLastRowInRouteNumber && source.RouteItemRowNumber != source.RouteItemMaxRowNumber)
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
                }
                else
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
                }
            }
        }

        /// <summary>
        /// TextBox loaded cell formatting; the 'Total' item is disabled.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void TextBlockDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridCell dataGridCell;
            DataItemRouteIDMCLabel source;

            TextBox tb = sender as TextBox;

            dataGridCell = tb.FindAncestor<DataGridCell>();
            // Unlike the other handlers, this one also changes the item itself, not only the
            // cell's style.
            source = new DataRowViewConverter().Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as DataItemRouteIDMCLabel;

            if (source != null)
            {
                // Only the item whose Content is "Total" has IsEnabled set to false; other items
                // keep their current IsEnabled value.
                if (source.Content == "Total")
                {
                    source.IsEnabled = false;
                }

                // This rule is reversed from the other handlers. Style2 is used only when the row
                // is both its route's last row and the grid's max row, and every other row gets
                // Style4. In the earlier example, rows 3, 4 and 5 all get Style4, while row 9
                // ending the final route gets Style2.
                if (source.RouteItemRowNumber == source.RouteItemLastRowInRouteNumber && source.RouteItemRowNumber == source.RouteItemMaxRowNumber)
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
                }
                else
                {
                    dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
                }
            }
        }
        #endregion
    }
}
