/*
 * Fills a DataTable with DataItemZone cells that form a volume matrix for the movement class
 * picked in the combo box, and adds the typed columns those rows are written into. Each distinct
 * row index found in the zone volume keys becomes one table row of editable cells, followed by a
 * disabled cell holding that row's sum. A final row holds disabled per-column sums and then the
 * grand total. Every total cell is also stored in the generation, attraction or overall total
 * lists. The square matrix column methods must run before the row method, because each row array
 * is written positionally into the existing columns.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region Bin dialog - datagrid - square matrix generation

        /// <summary>
        /// Populates the data grid for the square matrix rows.
        /// </summary>
        /// <param name="dt">The data table to be populated.</param>
        private void PopulateDataGridSquareMatrixRows(DataTable dt)
        {
            int zoneCount = 0;
            int zoneNrColumns = 0;
            int zoneRowsCount = 0;
            DataItemZone[] dataItemZone = null;
            // The combo item's Tag holds a one-based number, so Tag "1" selects the first entry of
            // zoneDataItemList.
            DataItemZones itemZones = zoneDataItemList[int.Parse((comboboxMovementClasses.SelectedItem as ComboBoxItem).Tag as string) - 1];

            // Keys are comma-separated, and field 1 is read as the matrix row index; Distinct
            // gives one table row per index.
            IEnumerable<string> uniqueZonesRows = itemZones.zoneVolumeDict.Select(a => a.Key.Split(",")[1]).Distinct();

            foreach (var zoneRow in uniqueZonesRows)
            {
                var zonesForRows = itemZones.zoneVolumeDict.Where(r => r.Key.Split(",")[1] == zoneRow);

                zoneCount = zonesForRows.Count();
                // The extra column holds the row total; with 2 entries in a row the array has 3
                // cells, indexes 0 to 2.
                zoneNrColumns = zoneCount + 1;
                // One extra row is reserved for the column totals, so 2 distinct rows give a
                // ZoneMaxRowNumber of 3.
                zoneRowsCount = uniqueZonesRows.Count() + 1;

                dataItemZone = new DataItemZone[zoneNrColumns];

                int zoneColumnsCount = 0;
                foreach (var zone in zonesForRows)
                {
                    // Stops before the last slot, which is kept for the row total.
                    if (zoneColumnsCount == zoneCount)
                    {
                        break;
                    }
                    dataItemZone[zoneColumnsCount] = new DataItemZone()
                    {
                        ZoneMC = itemZones.zoneMCDict[zone.Key],
                        Volume = zone.Value,
                        RowHeaderName = itemZones.zoneMCDict[zone.Key].MatrixZoneOD.OriginZone.ID,
                        ZoneRowNumber = int.Parse(zoneRow) + 1,
                        ZoneColumnNumber = zoneColumnsCount + 1,
                        ZoneMaxColumnNumber = zoneNrColumns,
                        ZoneMaxRowNumber = zoneRowsCount,
                        IsEnabled = true
                    };

                    // Only editable cells and column sums are wired to ZoneDataPropertyChanged.
                    dataItemZone[zoneColumnsCount].PropertyChanged += new PropertyChangedEventHandler(ZoneDataPropertyChanged);

                    zoneColumnsCount++;
                }

                // Sums only the non-null cells filled above, so the total reflects this row's
                // volumes alone.
                dataItemZone[zoneColumnsCount] = new DataItemZone()
                {
                    Volume = dataItemZone.Where(z => z != null).Select(r => r.Volume).Sum(),
                    ZoneRowNumber = int.Parse(zoneRow) + 1,
                    ZoneColumnNumber = zonesForRows.Count(),
                    ZoneMaxColumnNumber = zoneNrColumns,
                    ZoneMaxRowNumber = zoneRowsCount,
                    IsEnabled = false
                };

                // The array is added as the row's values in column order, so the table needs at
                // least zoneNrColumns columns.
                dt.Rows.Add(dataItemZone);
                zoneDataItemGenerationList.Add(dataItemZone[zoneColumnsCount]);
            }

            // Field 2 of each key is read as the column index, and each distinct value yields one
            // attraction sum.
            IEnumerable<string> uniqueZonesColumns = itemZones.zoneVolumeDict.Select(a => a.Key.Split(",")[2]).Distinct();

            int zonesRowCount = 0;
            // Reuses the column count from the last row built above, so the totals row matches
            // that width.
            dataItemZone = new DataItemZone[zoneNrColumns];

            foreach (string zoneColumn in uniqueZonesColumns)
            {
                // Caps the sums at zoneCount so the final slot stays free for the grand total.
                if (zonesRowCount == zoneCount)
                {
                    break;
                }
                var zonesForColumns = itemZones.zoneVolumeDict.Where(c => c.Key.Split(",")[2] == zoneColumn);

                // Sums every volume whose key has this column index, across all rows, and places
                // it on the bottom row.
                dataItemZone[zonesRowCount] = new DataItemZone()
                {
                    Volume = zonesForColumns.Select(s => s.Value).Sum(),
                    ZoneRowNumber = zoneRowsCount,
                    ZoneColumnNumber = zonesRowCount + 1,
                    ZoneMaxColumnNumber = zoneNrColumns,
                    ZoneMaxRowNumber = zoneRowsCount,
                    IsEnabled = false
                };
                dataItemZone[zonesRowCount].PropertyChanged += new PropertyChangedEventHandler(ZoneDataPropertyChanged);
                zoneDataItemAttractionList.Add(dataItemZone[zonesRowCount]);

                zonesRowCount++;
            }

            // Adding up the column sums gives the sum of all matrix volumes.
            dataItemZone[zonesRowCount] = new DataItemZone()
            {
                Volume = dataItemZone.Where(r => r != null).Select(r => r.Volume).Sum(),
                ZoneRowNumber = zoneRowsCount,
                ZoneColumnNumber = zoneNrColumns,
                ZoneMaxColumnNumber = zoneNrColumns,
                ZoneMaxRowNumber = zoneRowsCount,
                IsEnabled = false
            };

            // The totals row is appended last, so it always sits below every zone row.
            dt.Rows.Add(dataItemZone);
            zoneDataItemTotal.Add(dataItemZone[zonesRowCount]);
        }
        
        /// <summary>
        /// Populates the data grid for the square matrix columns.
        /// </summary>
        /// <param name="dt">The data table to be populated.</param>
        private void PopulateDataGridSquareMatrixColumns(DataTable dt, string zoneHeader)
        {
            // Each call adds one matrix column named by zoneHeader, and its cells hold
            // DataItemZone objects.
            dt.Columns.Add(zoneHeader, typeof(DataItemZone));
        }

        /// <summary>
        /// Populates the data grid for the square matrix generation column.
        /// </summary>
        /// <param name="dt">The data table to be populated.</param>
        private void PopulateDataGridSquareMatrixColumnGeneration(DataTable dt)
        {
            // Adds the column that receives the row totals, placed after the zone columns when
            // called after them.
            dt.Columns.Add("Generation", typeof(DataItemZone));
        }
        #endregion

        #region Bin dialog - datagrid - column matrix attraction, generation
        /// <summary>
        /// Populates the data grid for the column matrix columns.
        /// </summary>
        /// <param name="dt">The data table to be populated.</param>
        private void PopulateDataGridColumnMatrixColumns(DataTable dt, bool isOriginToDestination)
        {
            // The flag only sets the order of the two label columns; both are always added.
            if(isOriginToDestination == false)
            {
                dt.Columns.Add("Destination Zone", typeof(DataItemZoneLabel));
                dt.Columns.Add("Origin Zone", typeof(DataItemZoneLabel));
            }
            else
            {
                dt.Columns.Add("Origin Zone", typeof(DataItemZoneLabel));
                dt.Columns.Add("Destination Zone", typeof(DataItemZoneLabel));
            }
            // The volume column always follows the two label columns.
            dt.Columns.Add("Volume (veh)", typeof(DataItemZone));
        }
        #endregion
    }
}
