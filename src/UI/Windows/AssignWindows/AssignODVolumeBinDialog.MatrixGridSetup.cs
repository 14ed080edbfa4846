/*
 * Builds the trip-matrix grid for the selected zone group and clears volumes from it or from the
 * underlying trip matrix. UpdateTripMatrix reads comboboxMatrixType and either builds a square
 * matrix in dataGridTripMatrix or a column matrix in dataGridTripMatrix2. Both builders detach
 * ZoneDataPropertyChanged from the enabled DataItemZone cells of both grids' current views, fill a
 * new DataTable, bind its DefaultView, store it in dataView1 or dataView2 and register OnPaste
 * once. The clear methods zero volumes either in displayed enabled cells or in
 * SelectedTripMatrix's current-version MC records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region Update Display Methods

        /// <summary>
        /// Does nothing unless a zone group is selected and it holds more than one zone, so a
        /// single-zone group leaves both grids as they were.
        /// </summary>
        private void UpdateTripMatrix(object sender = null)
        {
            if (SelectedZoneGroup == null) return;

            if (SelectedZoneGroup.Zones.Count > 1)
            {
                // More than 1 zone so can put
                // a combination of MC in matrix.
                if (comboboxMatrixType == null) return;
                // Both the matrix type and the trip matrix must be selected before any grid is
                // rebuilt.
                if (comboboxTripMatrix.SelectedItem == null) return;

                // Square matrix with combination of MC per zone 
                if ((comboboxMatrixType.SelectedValue != null) && ((string)comboboxMatrixType.SelectedValue == "0"))
                {
                    // Type "0" builds the square matrix and returns before the switch is reached.
                    InitialiseDataGridSquareMatrix();
                    return;
                }

                if (comboboxMatrixType.SelectedValue == null) return;
                // Type "1" builds the origin-to-destination layout for a single MC (true) and "2"
                // for a combination of MCs (false). Any other value leaves the grids unchanged.
                switch ((string)comboboxMatrixType.SelectedValue)
                {
                    // Origin to destination matrix of single MC
                    case "1":
                        InitialiseDataGridColumnMatrix(true);
                        break;

                    // Origin to destination matrix of combination of MC
                    case "2":
                        InitialiseDataGridColumnMatrix(false);
                        break;

                    default:
                        break;
                }
            }
        }

        private void InitialiseDataGridSquareMatrix()
        {
            // Handlers are cleared from both grids, because the previous display may have been
            // either layout.
            if ((dataGridTripMatrix2 != null) && (dataGridTripMatrix2.ItemsSource != null))
            {
                // Clear events on previous dataview
                var oldDataView = dataGridTripMatrix2.ItemsSource as DataView ;
                ClearZoneDataItemsHandlers(oldDataView);
            }

            if (dataGridTripMatrix.ItemsSource != null)
            {
                // Clear events on previous dataview
                var oldDataView = dataGridTripMatrix.ItemsSource as DataView ;
                ClearZoneDataItemsHandlers(oldDataView);
            }

            // Must run before the loop, which reads SquareMatrixSize.
            InitialiseSquareMatrixProperties();

            var tranMatrix = new DataTable();
            // The loop counts from 1, so it adds one column per zone from index 0 to
            // SquareMatrixSize - 1 of SortedZones. For example, a size of 3 adds columns for the
            // first three sorted zones.
            for (int i = 1; i <= SquareMatrixSize; i++)
            {
                PopulateDataGridSquareMatrixColumns(tranMatrix, SortedZones.ToList()[i - 1].ID);
            }
            PopulateDataGridSquareMatrixColumnGeneration(tranMatrix);
            // The columns are fully defined before the zone data items and then the rows are
            // filled.
            PopulateZoneDataItemsList(true);
            PopulateDataGridSquareMatrixRows(tranMatrix);

            dataGridTripMatrix.CanUserAddRows = false;
            dataGridTripMatrix.HeadersVisibility = DataGridHeadersVisibility.All;
            dataGridTripMatrix.AutoGenerateColumns = true;
            dataGridTripMatrix.AutoGeneratingColumn += DataGridTripMatrix1_AutoGeneratingColumn;
            dataGridTripMatrix.EnableColumnVirtualization = false;
            dataGridTripMatrix.EnableRowVirtualization = false;
            dataGridTripMatrix.ItemsSource = tranMatrix.DefaultView;
            // Keeps the bound view so that other methods can reach the square matrix's table.
            dataView1 = tranMatrix.DefaultView;
            // Removing the paste handler before adding it means repeated rebuilds leave only one
            // OnPaste registration on the grid.
            DataObject.RemovePastingHandler(dataGridTripMatrix, OnPaste);
            DataObject.AddPastingHandler(dataGridTripMatrix, OnPaste);
        }

        /// <summary>
        /// The flag is passed to both the column and the item population, so columns and rows
        /// follow the same layout.
        /// </summary>
        private void InitialiseDataGridColumnMatrix(bool isOriginToDestination)
        {
            if ((dataGridTripMatrix != null) && (dataGridTripMatrix.ItemsSource != null))
            {
                // Clear events on previous dataview
                var oldDataView = dataGridTripMatrix.ItemsSource as DataView ;
                ClearZoneDataItemsHandlers(oldDataView);
            }

            if (dataGridTripMatrix2.ItemsSource != null)
            {
                // Clear events on previous dataview
                var oldDataView = dataGridTripMatrix2.ItemsSource as DataView ;
                ClearZoneDataItemsHandlers(oldDataView);
            }

            InitialiseColumnMatrixProperties();

            var tranMatrix = new DataTable();
            PopulateDataGridColumnMatrixColumns(tranMatrix, isOriginToDestination);
            PopulateZoneDataItemsList(isOriginToDestination);
            PopulateDataGridColumnMatrixRows(tranMatrix, isOriginToDestination);

            dataGridTripMatrix2.CanUserAddRows = false;
            dataGridTripMatrix2.HeadersVisibility = DataGridHeadersVisibility.Column;
            dataGridTripMatrix2.GridLinesVisibility = DataGridGridLinesVisibility.Horizontal;
            dataGridTripMatrix2.AutoGenerateColumns = true;
            dataGridTripMatrix2.AutoGeneratingColumn += DataGridTripMatrix2_AutoGeneratingColumn;
            dataGridTripMatrix2.ItemsSource = tranMatrix.DefaultView;
            dataGridTripMatrix2.EnableColumnVirtualization = false;
            dataGridTripMatrix2.EnableRowVirtualization = false;
            dataView2 = tranMatrix.DefaultView;
            DataObject.RemovePastingHandler(dataGridTripMatrix2, OnPaste);
            DataObject.AddPastingHandler(dataGridTripMatrix2, OnPaste);
        }



        
        /// <summary>
        /// Walks every cell of the view's underlying table. It unsubscribes only cells that are
        /// enabled DataItemZone items and skips all other values. A null view fails at the Table
        /// access.
        /// </summary>
        private void ClearZoneDataItemsHandlers(DataView dataView)
        {
            object[] row;
            DataItemZone item;

            foreach (DataRow dataRow in dataView.Table.Rows)
            {
                row = dataRow.ItemArray;

                for (int i = 0; i < row.Length; i++)
                {
                    item = row[i] as DataItemZone;
                    if (item == null) continue;
                    if (item.IsEnabled)
                    {
                        item.PropertyChanged -= ZoneDataPropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Clear the volumes from the displayed zone data items
        /// </summary>
        /// <param name="dataView">The matrix that is currently being displayed</param>
        /// <param name="indexes">List of MC classes to clear</param>
        /// <param name="isAllMCs">Flag to indicate whether to clear the MC class only or all MC classes</param>
        private void ClearZoneDataItemsVolumes(DataView dataView, List<int> indexes = null, bool isAllMCs = false)
        {
            object[] row;
            DataItemZone item;

            // Set the display
            if (indexes != null)
            {
                // Only MC classes 1 to 12 are checked, so listed indexes outside that range are
                // ignored. For example, indexes {3} with isAllMCs false zeroes only enabled cells
                // whose ZoneMC.MCClass is 3.
                for (int mcClass = 1; mcClass <= 12; mcClass++)
                {
                    if (!indexes.Contains(mcClass)) continue;

                    var rows = dataView.Table.Rows;
                    var num = rows.Count;
                    for (int i = 0; i < num; i++)
                    {
                        row = rows[i].ItemArray;

                        for (int j = 0; j < row.Length; j++)
                        {
                            item = row[j] as DataItemZone;
                            if (item == null) continue;
                            // With isAllMCs true, any listed class in range zeroes every enabled
                            // cell whatever its class.
                            if ((item.IsEnabled) && ((item.ZoneMC.MCClass == mcClass) || (isAllMCs)))
                            {
                                item.Volume = 0;
                            }
                        }
                    }
                }
            }
            else if (isAllMCs)
            {
                // Reached only when indexes is null and isAllMCs is true. If indexes is null and
                // isAllMCs is false, nothing is cleared.
                var rows = dataView.Table.Rows;
                var num = rows.Count;
                for (int i = 0; i < num; i++)
                {
                    row = rows[i].ItemArray;

                    for (int j = 0; j < row.Length; j++)
                    {
                        item = row[j] as DataItemZone;
                        if (item == null) continue;
                        if (item.IsEnabled)
                        {
                            item.Volume = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clear the volumes from the trip matrix for the specified MC class
        /// </summary>
        /// <param name="mcClass">MC class to clear, or 0 for all MC classes</param>
        private void ClearZoneODMCVolumes(int mcClass)
        {
            // Set the data trip matrix
            if (mcClass == 0)
            {
                // A class of 0 zeroes every current-version MC record across all OD pairs of the
                // selected trip matrix.
                foreach (var m in SelectedTripMatrix.MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs))
                {
                    m.Volume = 0;
                }
            }
            else
            {
                foreach (var m in SelectedTripMatrix.MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs))
                {
                    // Any other class zeroes only matching records. A class with no records
                    // changes nothing.
                    if (m.MCClass != mcClass) continue;
                    m.Volume = 0;
                }
            }
        }
        #endregion

    }
}
