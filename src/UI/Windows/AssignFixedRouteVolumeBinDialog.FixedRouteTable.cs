/*
 * Builds the fixed-route grid from a DataTable whose cells hold typed data item objects, with each
 * column's type chosen from its header text. InitialiseDataGridFixedRoutes first detaches the
 * property-changed handlers from the items of the table already shown. It then builds columns and
 * rows on a new table and binds that table's DefaultView to the grid, also keeping it in
 * dataGridDataView. The selection helpers scan every cell of the bound table for
 * DataItemRouteSelection items that are both enabled and selected. The handlers pass numeric edits
 * of Volume cells on to the route total calculation and refresh the routes and slide panel
 * whenever a route ID or MC label changes.
 */
using System.Collections.Generic;
using System.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using GongSolutions.Wpf.DragDrop;

namespace AlroVex.SI.UI.Windows
{
    public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region DataGridFixedRoutes

        private void commandNewFixedRoute_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogEdited = true;//Set this always true
        }

        /// <summary>
        /// Reports whether any cell in any row is an enabled, selected DataItemRouteSelection,
        /// stopping at the first one found. Rows come from dataView.Table.Rows, so rows hidden by
        /// the view's filter are still checked. Both the "Select" and "Show MCs" columns hold
        /// DataItemRouteSelection, so a checked "Show MCs" box alone makes this true. An empty
        /// table gives false.
        /// </summary>
        private bool CheckBoxesSelected(DataView dataView)
        {
            DataRowCollection dataRowCollection = dataView.Table.Rows;
            int rowCount = dataRowCollection.Count;
            for (int iRow = 0; iRow < rowCount; ++iRow)
            {
                object[] datarow = dataRowCollection[iRow].ItemArray;

                for (int j = 0; j < datarow.Length; j++)
                {
                    // Empty cells hold DBNull, which fails this type test, so the cast below never
                    // yields null.
                    if (datarow[j] is DataItemRouteSelection)
                    {
                        DataItemRouteSelection cell = datarow[j] as DataItemRouteSelection;
                        if (cell.IsEnabled && cell.IsSelected)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Collects the FixedRoute of every enabled, selected DataItemRouteSelection cell, in row
        /// order and then column order. The result can repeat a route: a row with both its "Select"
        /// and "Show MCs" boxes checked and enabled adds its route twice. An empty table gives an
        /// empty list, not null.
        /// </summary>
        private List<object> GetSelectedFixedRoutesList(DataView dataView)
        {
            DataRowCollection dataRowCollection = dataView.Table.Rows;
            int rowCount = dataRowCollection.Count;
            List<object> SelectedFixedRoutesList = new List<object>();
            for (int iRow = 0; iRow < rowCount; ++iRow)
            {
                object[] datarow = dataRowCollection[iRow].ItemArray;

                for (int j = 0; j < datarow.Length; j++)
                {
                    if (datarow[j] is DataItemRouteSelection)
                    {
                        //get rows in which the row checkbox is checked
                        DataItemRouteSelection cell = datarow[j] as DataItemRouteSelection;
                        if (cell != null)
                        {
                            if (cell.IsEnabled && cell.IsSelected)
                                SelectedFixedRoutesList.Add(cell.FixedRoute);
                        }
                    }
                }
            }
            return SelectedFixedRoutesList;
        }

        private void UpdateFixedRouteTable(object sender = null)
        {
            isCheckboxShownMCSetProgrammatically = true;//set this flag to avoid handling all checkboxes in DataItemRoueSelection
        }

        /// <summary>
        /// Initialised the inner data grids
        /// </summary>
        private void InitialiseDataGridFixedRoutes()
        {
            // Nothing is built until the grid control exists.
            if (dataGridFixedRoutes == null)
                return;

            // Handlers on the old table's items must be removed before the table is replaced.
            // Otherwise, edits to those items would keep reaching this dialog's handlers after the
            // grid stops showing them.
            if (dataGridFixedRoutes.ItemsSource != null)  //the data grid is not empty
            {
                DataView dataView = dataGridFixedRoutes.ItemsSource as DataView;    //get its data view
                ClearRouteDataItemsHandlers(dataView);                  //unset its handlers
            }

            // Order matters: columns must exist before rows are added, and the grid is bound last
            // so that it receives a finished table.
            DataTable dataTable = new DataTable();  //initialize its data table
            PopulateDataGridColumns(dataTable);     //generate its columns
            PopulateDataGridSquareMatrixRows(dataTable);     //generate its rows
            InitialiseDataGridProperties(dataTable);     //Set the properties of the datagrid
        }

        /// <summary>
        /// Creates the columns of the data grid
        /// </summary>
        /// <param name="dataTable"></param>
        private void PopulateDataGridColumns(DataTable dataTable)
        {
            // Because the grid autogenerates its columns, it shows them in the order of these
            // calls. Each header must match a case in PopulateDataGridSquareMatrixColumns exactly,
            // or no column is added for it.
            PopulateDataGridSquareMatrixColumns(dataTable, "Select");
            PopulateDataGridSquareMatrixColumns(dataTable, "Show MCs");
            PopulateDataGridSquareMatrixColumns(dataTable, "Path ID");
            PopulateDataGridSquareMatrixColumns(dataTable, "Path Name");
            PopulateDataGridSquareMatrixColumns(dataTable, "MC");
            PopulateDataGridSquareMatrixColumns(dataTable, "Volume (veh)");
            PopulateDataGridSquareMatrixColumns(dataTable, "Flow Scale");
            PopulateDataGridSquareMatrixColumns(dataTable, "Growth rate (per year)");
        }

        /// <summary>
        /// Prepares the data grid to allow data entry
        /// </summary>
        /// <param name="dataTable"></param>
        private void InitialiseDataGridProperties(DataTable dataTable)
        {
            dataGridFixedRoutes.CanUserAddRows = false;
            dataGridFixedRoutes.HeadersVisibility = DataGridHeadersVisibility.Column;
            dataGridFixedRoutes.AutoGenerateColumns = true;
            dataGridFixedRoutes.AutoGeneratingColumn += DataGridFixedRouteTable_AutoGeneratingColumn;
            dataGridFixedRoutes.EnableColumnVirtualization = false;   //the behaviour of virtualization depends on the source of the data
            dataGridFixedRoutes.EnableRowVirtualization = false;      //https://msdn.microsoft.com/en-us/library/ff407090(v=vs.110).aspx
            dataGridFixedRoutes.ItemsSource = dataTable.DefaultView;
            dataGridFixedRoutes.GridLinesVisibility = DataGridGridLinesVisibility.None;
            // Removing OnPaste before adding it again keeps a single paste handler on the grid
            // when initialisation runs more than once.
            DataObject.RemovePastingHandler(dataGridFixedRoutes, OnPaste);
            DataObject.AddPastingHandler(dataGridFixedRoutes, OnPaste);
            // Kept so that other code can reach the view that the grid is now bound to.
            dataGridDataView = dataTable.DefaultView;
        }

        /// <summary>
        /// Walks every cell of the old table and unsubscribes this dialog's handlers.
        /// DataItemRouteMC cells are unsubscribed only when enabled, so disabled ones are skipped.
        /// DataItemRouteIDMCLabel cells are unsubscribed regardless of state.
        /// </summary>
        private void ClearRouteDataItemsHandlers(DataView dataView)
        {
            DataRowCollection dataRowCollection = dataView.Table.Rows;
            int rowCount = dataRowCollection.Count;
            for (int iRow = 0; iRow < rowCount; ++iRow)
            {
                object[] datarow = dataRowCollection[iRow].ItemArray;

                for (int j = 0; j < datarow.Length; j++)
                {
                    object path = datarow[j];
                    var cell = path as DataItemRouteMC;

                    if (cell != null)
                    {
                        if (cell.IsEnabled)
                            cell.PropertyChanged -= RouteMCDataPropertyChanged;
                    }
                    
                    var labelID = path as DataItemRouteIDMCLabel;

                    if (labelID != null)
                    {
                        labelID.PropertyChanged -= RouteIDDataPropertyChanged;
                    }
                }
            }
        }

        private void PopulateDataGridSquareMatrixRows(DataTable dt)
        {
        }

        /// <summary>
        ///  Adds a column of the data item type that belongs to the given header.
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="routeColumnHeader"></param>
        private void PopulateDataGridSquareMatrixColumns(DataTable dt, string routeColumnHeader)
        {
            // Maps eight headers onto four item types: "Path Name" to name labels, "MC" and "Path
            // ID" to ID/MC labels, the two checkbox headers to selections, and the three numeric
            // headers to DataItemRouteMC. An unknown header falls to default and adds no column.
            switch (routeColumnHeader)
            {
                case "Path Name":
                    dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteNameLabel));
                    break;
                case "MC":
                case "Path ID":
                    dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteIDMCLabel));
                    break;
                case "Select":
                case "Show MCs":
                    dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteSelection));
                    break;
                case "Volume (veh)":
                case "Flow Scale":
                case "Growth rate (per year)":
                    dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteMC));
                    break;
                default:
                    break;
            }
        }

        private void calculateTotalVolumesForRoute(DataItemRouteMC dtr)
        {

        }

        #region Handlers

        /// <summary>
        /// Only a NumericContent change on a cell whose ContentType is Volume, made while the grid
        /// is visible, reaches calculateTotalVolumesForRoute. Changes to other properties, and Flow
        /// Scale or Growth rate cells, do nothing here.
        /// </summary>
        private void RouteMCDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NumericContent":
                    {
                        // Edits raised while the grid is not visible are ignored rather than
                        // recalculated.
                        if (!dataGridFixedRoutes.IsVisible)
                            break;
                        DataItemRouteMC dtr = sender as DataItemRouteMC;

                        switch (dtr.ContentType)
                        {
                            case enumSIFixedRouteMCDisplayContent.Volume:
                                calculateTotalVolumesForRoute(dtr);
                                break;
                            default:
                                break;
                        }
                        break;
                    }

                default:
                    break;
            }
        }

        /// <summary>
        /// Any property change on a route ID or MC label, whatever its name, triggers a full
        /// refresh of the routes and slide panel.
        /// </summary>
        private void RouteIDDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateRoutesAndSlidePanelDisplay();
        }
    }
    #endregion
    #endregion
}
