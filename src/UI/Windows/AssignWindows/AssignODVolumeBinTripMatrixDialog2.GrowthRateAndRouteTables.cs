/*
 * Builds and refreshes the dialog's trip matrix, route growth rate and route data grids for the
 * selected movement class and OD volume. Each Update method first checks that the combobox, volume
 * bin, movement class and OD volume are set and that the bin has at least one zone, and returns
 * without change otherwise. The trip and route tables pick a square or column layout from a
 * combobox value and hand the work to shared initialisers. The growth rate table is built here
 * from ordered zone rows into a DataTable of DataItemZone cells and bound to its grid.
 */
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Printing;
using System.Linq;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Xml.XPath;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBimTripMatrixDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog
    {
        #region Properties

        #endregion

        #region Private methods for updating tables

        /// <summary>
        /// Rebuilds the trip matrix grid in the layout chosen in comboboxMatrixType.
        /// </summary>
        private void UpdateTripMatrix(object sender = default)
        {
            if (comboboxMatrixType == null || AssignVolumeBin == null || SelectedMovementClass == null || AssignVolumeBin.ZonesCount < 1 || SelectedODVolume == null) return;

            switch (comboboxMatrixType.SelectedValue)
            {
                // Only the square layout ("0") falls through to the cell-selection step below.
                // Column layouts "1" and "2" return right after building, and any other value
                // builds nothing.
                case "0":
                    InitialiseDataGridSquareMatrix();
                    break;
                case "1":
                    InitialiseDataGridColumnMatrix(true);
                    return;
                case "2":
                    InitialiseDataGridColumnMatrix(false);
                    return;
                default:
                    return;
            }
            
            // Selecting a cell needs a loaded grid with at least one row and one column. The first
            // cell becomes the current cell and the only selected cell.
            if (dataGridTripMatrix.IsLoaded)
            {
                if (dataGridTripMatrix.Items.Count > 0 && dataGridTripMatrix.Columns.Count > 0)
                {
                    dataGridTripMatrix.Focus();
                    dataGridTripMatrix.SelectedCells.Clear();
                    dataGridTripMatrix.CurrentCell = new DataGridCellInfo(dataGridTripMatrix.Items[0], dataGridTripMatrix.Columns[0]);
                    dataGridTripMatrix.SelectedCells.Add(dataGridTripMatrix.CurrentCell);
                }
            }
        }

        /// <summary>
        /// Applies the same readiness checks as UpdateTripMatrix before rebuilding the growth rate
        /// table.
        /// </summary>
        private void UpdateAssignGrowthRateTable()
        {
            if (comboboxMatrixType == null || AssignVolumeBin == null || SelectedMovementClass == null || AssignVolumeBin.ZonesCount < 1 || SelectedODVolume == null) return;

            InitialiseAssignGrowthRateTable();
        }

        /// <summary>
        /// Builds one DataItemZone column per sorted zone and one row per ordered origin row, where
        /// each cell holds its AssignTripMatrixZoneODMC and growth rate. The result is bound to
        /// dataGridAssignRouteGrowthRates.
        /// </summary>
        private void InitialiseAssignGrowthRateTable()
        {
            // If data already exists, clear events handlers from prior data
            if (dataGridAssignRouteGrowthRates?.ItemsSource is DataView existingView)
            {
                // Handlers attached to the items of the previous view are removed before that view
                // is replaced.
                ClearZoneDataItemsHandlers(existingView);
            }

            InitialiseSquareMatrixProperties();

            DataTable dataTable1 = new DataTable();

            //  Columns
            var columnCount = 1;

            // Add columns for all zones (that are in the matrix)
            for (var i = 0; i < SquareMatrixSize; i++)
            {
                // Column n is named by the ID of the n-th zone in SortedZones, so the first
                // SquareMatrixSize zones in that order give the column headers.
                dataTable1.Columns.Add(AssignVolumeBin.SortedZones.ToList()[columnCount - 1].ID, typeof(DataItemZone));
                columnCount++;
            }

            // Row headers
            var orderedZoneMCRowDictionary = PopulateOrderedZonesMCRowDictionary(true, true)[SelectedMovementClass.MCClass];
 
            // Both lookups share a "row,col" key built from zero-based positions in the ordered
            // rows. For example, the third item of the second row gets the key "1,2".
            var rowLookUp = new Dictionary<string, AssignTripMatrixZoneODMC>();
            var valuesLookup = new Dictionary<string, float>();
            var rowcount  = 0;

            foreach (var row in orderedZoneMCRowDictionary)
            {
                var colcount = 0;
                foreach (var item in row)
                {
                    var i = $"{rowcount},{colcount}";
                    valuesLookup.Add(i, item.RouteVolumeGrowthRate);
                    rowLookUp.Add(i, item);
                    colcount++;
                }
                rowcount++;
            }

            // Row indices are recovered as strings by taking the text before the comma in each
            // key.
            var rows = valuesLookup.Select(a => a.Key.Split(",")[0]).Distinct();

            int totalElements = 0;
            int elementsPerColumn = 0;
            int totalColumns = 0;

            foreach (var row in rows)
            {
                // The trailing comma in the prefix keeps row "1" from also matching the keys of
                // rows "10" or "11".
                var values = valuesLookup.Where(a => a.Key.StartsWith(row + ","));

                // Each row's width is its own item count. totalColumns holds the number of rows
                // and is stored as ZoneMaxRowNumber.
                totalElements = values.Count();
                elementsPerColumn = totalElements;
                totalColumns = rows.Count();

                //Add row
                DataItemZone[] itemArray = new DataItemZone[elementsPerColumn];
                var zoneColumnindex = 0;
                foreach (var value in values)
                {
                    if (zoneColumnindex == totalElements)
                    {
                        break;
                    }

                    // Row and column numbers on the cell are one-based, so the key "1,2" yields
                    // ZoneRowNumber 2 and ZoneColumnNumber 3.
                    itemArray[zoneColumnindex] = new DataItemZone()
                    {
                        ZoneMC = rowLookUp[value.Key],
                        RouteVolumeGrowthRate = value.Value,

                        RowHeaderName = rowLookUp[value.Key].MatrixZoneOD.OriginZone.ID,
                        ZoneRowNumber = int.Parse(row) + 1,
                        ZoneColumnNumber = zoneColumnindex + 1,
                        ZoneMaxColumnNumber = elementsPerColumn,
                        ZoneMaxRowNumber = totalColumns,
                        IsEnabled = true
                    };

                    zoneColumnindex++;
                }

                // Each item fills the table column at the same position, so a row may hold no more
                // items than the table has columns.
                dataTable1.Rows.Add(itemArray);
            }

            dataGridAssignRouteGrowthRates.CanUserAddRows = false;
            dataGridAssignRouteGrowthRates.HeadersVisibility = DataGridHeadersVisibility.All;

            // Auto-generate Columns
            dataGridAssignRouteGrowthRates.AutoGenerateColumns = true;
            dataGridAssignRouteGrowthRates.AutoGeneratingColumn += new EventHandler<DataGridAutoGeneratingColumnEventArgs>(DataGridRouteGrowthRate_AutoGeneratingColumn);

            // With virtualization off for both rows and columns, the grid creates a container for
            // every cell, not only for the visible ones.
            dataGridAssignRouteGrowthRates.EnableColumnVirtualization = false;
            dataGridAssignRouteGrowthRates.EnableRowVirtualization = false;

            dataGridAssignRouteGrowthRates.ItemsSource = dataTable1.DefaultView;

            // Removing the handler before adding it keeps a single OnPaste registration when this
            // method runs again.
            DataObject.RemovePastingHandler(dataGridAssignRouteGrowthRates, OnPaste);
            DataObject.AddPastingHandler(dataGridAssignRouteGrowthRates, OnPaste);
        }

        /// <summary>
        /// Uses the same guard and layout choice as UpdateTripMatrix, but driven by
        /// comboboxAssignRouteType. The square layout goes to dataGridAssignRouteMatrix and the
        /// column layouts go to dataGridAssignRouteMatrix2.
        /// </summary>
        private void UpdateAssignRouteTable(object sender = default)
        {

            if (comboboxAssignRouteType == null || AssignVolumeBin == null || SelectedMovementClass == null || AssignVolumeBin.ZonesCount < 1 || SelectedODVolume == null) return;

            switch (comboboxAssignRouteType.SelectedValue)
            {
                case "0":
                    InitialiseDataGridSquareMatrix(dataGridAssignRouteMatrix);
                    break;
                case "1":
                    InitialiseDataGridColumnMatrix(true, dataGridAssignRouteMatrix2);
                    return;
                case "2":
                    InitialiseDataGridColumnMatrix(false, dataGridAssignRouteMatrix2);
                    return;
                default: return;

            }

            // Only the current cell is set here, on the second column of the first row. Unlike the
            // trip matrix, focus and selection are left unchanged.
            if (dataGridAssignRouteMatrix.IsLoaded)
            {
                if (dataGridAssignRouteMatrix.Items.Count > 0 && dataGridAssignRouteMatrix.Columns.Count > 0)
                {
                    dataGridAssignRouteMatrix.CurrentCell = new DataGridCellInfo(dataGridAssignRouteMatrix.Items[0], dataGridAssignRouteMatrix.Columns[1]);
                }
            }
        }

        #endregion
    }
}
