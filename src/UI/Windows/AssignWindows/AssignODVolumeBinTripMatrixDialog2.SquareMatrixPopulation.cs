/*
 * Builds the DataTable behind the zone matrix grid, in either a square layout or a column-list
 * layout. The column helpers add one DataItemZone column per zone plus a Generation column, or two
 * zone-label columns and a volume column. They must run before PopulateDataGridSquareMatrixRows,
 * because DataTable.Rows.Add rejects a value array that is longer than the column count. The row
 * method reads the volume dictionary for the selected movement class and writes one row per
 * distinct second key segment, each ending in a generation total. It then adds a final row of
 * attraction totals and a grand total, and appends those total cells to the generation, attraction
 * and total lists.
 */
using GongSolutions.Wpf.DragDrop;
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using Grid = System.Windows.Controls.Grid;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : Controls.MasterVolumeStoreBasedDialog, IDropTarget
    {
        private void PopulateDataGridSquareMatrixRows(DataTable dt, bool isTripMatrix = true)
        {
            DataItemZones ZBin;

            // MCClass is used as a one-based index, so class 1 selects element 0 of the zone
            // lists; a value of 0, or one past the list count, throws.
            int movementClass = SelectedMovementClass.MCClass;

            if (isTripMatrix)
                ZBin = zoneDataItemList[movementClass - 1];
            else
                ZBin = zoneRouteDataItemList[movementClass - 1];

            List<DataItemZone> generationList = isTripMatrix ? zoneDataItemGenerationList : zoneRouteDataItemGenerationList;
            List<DataItemZone> attractionList = isTripMatrix ? zoneDataItemAttractionList : zoneRouteDataItemAttractionList;
            List<DataItemZone> totalList = isTripMatrix ? zoneDataItemTotal : zoneRouteDataItemTotal;

            Dictionary<string, Tuple<double, double>> dict = ZBin.zoneVolumeDict;

            // Keys are comma-separated: segment [1] groups the rows and segment [2] groups the
            // columns. Segment [1] must parse as an integer, because ZoneRowNumber later calls
            // int.Parse on it.
            List<string> zoneList = dict.Select(a => a.Key.Split(",")[1]).Distinct().ToList();

            var maxColumn = 0;
            int Max_ColumnCount = 0;
            int Max_RowCount = 0;

            foreach (var row in zoneList)
            {
                var columnList = dict.Where(s => s.Key.Split(",")[1] == row);
                maxColumn = columnList.Count();
                // The extra slot holds the generation total. Worked example: three row zones with
                // three entries each give maxColumn 3, Max_ColumnCount 4 and Max_RowCount 4, so
                // cells 0 to 2 hold volumes and cell 3 holds the total.
                Max_ColumnCount = maxColumn + 1;
                Max_RowCount = zoneList.Count() + 1;
                var data1 = new DataItemZone[Max_ColumnCount];
                var columnNumber = 0;

                foreach (var item in columnList)
                {
                    if (columnNumber == maxColumn)
                        break;
                    data1[columnNumber] = new DataItemZone()
                    {
                        ZoneMC = ZBin.zoneMCDict[item.Key],
                        Volume = item.Value.Item1,
                        RouteVolume = item.Value.Item2,
                        RowHeaderName = ZBin.zoneMCDict[item.Key].MatrixZoneOD.OriginZone.ID,
                        ZoneRowNumber = int.Parse(row) + 1,
                        ZoneColumnNumber = columnNumber + 1,
                        ZoneMaxColumnNumber = Max_ColumnCount,
                        ZoneMaxRowNumber = Max_RowCount,
                        IsEnabled = true
                    };

                    // Only editable cells subscribe to ZoneDataPropertyChanged; the total cells
                    // built below are disabled and do not subscribe.
                    data1[columnNumber].PropertyChanged += ZoneDataPropertyChanged;

                    columnNumber++;
                }

                // The reserved last slot is still null at this point, so the filter leaves out
                // that slot and sums only the filled cells.
                var myList = data1.Where(z => z != null).ToList();

                data1[columnNumber] = new DataItemZone()
                {
                    Volume = myList.Select(z => z.Volume).Sum(),
                    RouteVolume = myList.Select(z => z.RouteVolume).Sum(),
                    ZoneRowNumber = int.Parse(row) + 1,
                    ZoneColumnNumber = columnList.Count(),
                    ZoneMaxColumnNumber = Max_ColumnCount,
                    ZoneMaxRowNumber = Max_RowCount,
                    IsEnabled = false
                };

                // Rows.Add takes the array as its values, so each element fills one column in
                // order.
                dt.Rows.Add(data1);

                // The list is appended to and not cleared here.
                generationList.Add(data1[columnNumber]);
            }

            var columnZoneList = dict.Select(a => a.Key.Split(",")[2]).Distinct();
            var columnIndex = 0;
            var data2 = new DataItemZone[Max_ColumnCount];

            foreach (var column in columnZoneList)
            {
                // maxColumn holds the count from the last row processed; stopping there keeps the
                // final slot of data2 free for the grand total.
                if (columnIndex == maxColumn)
                    break;

                // The suffix match gathers this column's entries from every row, so each sum is a
                // column (attraction) total.
                var rowList = dict.Where(s => s.Key.EndsWith("," + column));

                data2[columnIndex] = new DataItemZone()
                {
                    Volume = rowList.ToList().Sum(s => s.Value.Item1),
                    RouteVolume = rowList.ToList().Sum(s => s.Value.Item2),
                    ZoneRowNumber = Max_RowCount,
                    ZoneColumnNumber = columnIndex + 1,
                    ZoneMaxColumnNumber = Max_ColumnCount,
                    ZoneMaxRowNumber = Max_RowCount,
                    IsEnabled = false
                };

                attractionList.Add(data2[columnIndex]);

                columnIndex++;
            }

            var totalRowList = data2.Where(z => z != null).ToList();

            // The grand total is the sum of the attraction totals. With an empty dictionary, data2
            // has length zero and this assignment throws, so at least one entry is required.
            data2[columnIndex] = new DataItemZone()
            {
                Volume = totalRowList.Select(r => r.Volume).Sum(),
                RouteVolume = totalRowList.Select(r => r.RouteVolume).Sum(),
                ZoneRowNumber = Max_RowCount,
                ZoneColumnNumber = Max_ColumnCount,
                ZoneMaxColumnNumber = Max_ColumnCount,
                ZoneMaxRowNumber = Max_RowCount,
                IsEnabled = false
            };

            dt.Rows.Add(data2);

            totalList.Add(data2[columnIndex]);
        }

        private void PopulateDataGridSquareMatrixColumns(DataTable dt, string zoneHeader)
        {
            // The zone header becomes the column name, and each cell holds a DataItemZone.
            dt.Columns.Add(zoneHeader, typeof(DataItemZone));
        }


        private void PopulateDataGridSquareMatrixColumnGeneration(DataTable dt)
        {
            dt.Columns.Add("Generation", typeof(DataItemZone));

        }

        /// <summary>
        /// The flag only decides which label column comes first; the volume column is always last.
        /// </summary>
        private void PopulateDataGridColumnMatrixColumns(DataTable dt, bool isOriginToDestination)
        {
            if (isOriginToDestination)
            {
                dt.Columns.Add("Origin Zone", typeof(DataItemZoneLabel));
                dt.Columns.Add("Destination Zone", typeof(DataItemZoneLabel));
            }
            else
            {
                dt.Columns.Add("Destination Zone", typeof(DataItemZoneLabel));
                dt.Columns.Add("Origin Zone", typeof(DataItemZoneLabel));
            }

            dt.Columns.Add("Volume (veh)", typeof(DataItemZone));
        }
    }
}
