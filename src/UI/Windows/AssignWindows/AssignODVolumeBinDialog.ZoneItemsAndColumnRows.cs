using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;
using AlroVex.SI.UI.Windows.AssignWindows;
using System.ComponentModel;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// This dialog allows user to amend, add, remove an origin-destination trip volume per analysis period and movement class, or view and export origin-destination trip volume bin-by-bin.
    /// </summary>
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Populates the zoneDataItemList, List that contains multiples DataItemZones for filling the MTX
        /// </summary>
        /// <param name="isOriginToDestination">Orientation of the MTX</param>
        private void PopulateZoneDataItemsList(bool isOriginToDestination = true)
        {
            // The lists are recreated on every call, so totals from an earlier orientation or
            // movement class never carry over.
            zoneDataItemList = new List<DataItemZones>();
            zoneDataItemGenerationList = new List<DataItemZone>();
            zoneDataItemAttractionList = new List<DataItemZone>();
            zoneDataItemTotal = new List<DataItemZone>();
            // Returns a dictionary of matrix Data but Populated So there are empty values to fill later:
            var OrderedZones = PopulateOrderedZonesMCRowDictionary(isOriginToDestination);

            // Recover orientation, in some cases isOriginToDestination is not used, the volumes an MC are written as they are stored in the AssignTripMatrix
            if ((string)comboboxMatrixType.SelectedValue == "0")
            {
                // Write the volumes in the order they are stored, without applying the orientation
                foreach (var rowMC in OrderedZones.Keys)
                {
                    // j counts the outer lists of a movement class and k the items inside each, so
                    // each "mc,j,k" key is unique and Add never meets a duplicate.
                    int j = 0;
                    DataItemZones dataItems = new DataItemZones();
                    foreach (var item in OrderedZones[rowMC])
                    {
                        int k = 0;
                        foreach (var zoneItem in item) // For Every zoneItem
                        {
                            // Key format is "movementClass,row,column", for example "2,0,3" for
                            // class 2, row 0, column 3. The grid lookup and the per-zone totals
                            // depend on this exact comma layout.
                            var str = rowMC + "," + j + "," + k; // String with xyz format
                            // Populate MTX Data Dictionaries
                            dataItems.zoneVolumeDict.Add(str, zoneItem.Volume);
                            dataItems.zoneMCDict.Add(str, zoneItem);
                            k++; // Increment Column number
                        }
                        j++; // Increment Row number 
                    }
                    // Add to ZoneList
                    zoneDataItemList.Add(dataItems);
                }
                // Type "0" keeps the stored order whatever isOriginToDestination says, so the
                // orientation-dependent loop below must not run.
                return;
            }

            foreach (var rowMC in OrderedZones.Keys)
            {
                int j = 0;
                DataItemZones dataItems = new DataItemZones();
                foreach (var item in OrderedZones[rowMC])
                {
                    // Check orientation to edit data
                    // If not ordered by origin then by destination
                    if (!isOriginToDestination)
                    {
                        int k = 0;
                        foreach (var zoneItem in item) // For Every zoneItem
                        {
                            // Row and column are swapped here, so a volume stored at outer index
                            // 1, inner index 4 gets the key "mc,4,1". The grid lookup then swaps
                            // them back when it reads by column and row.
                            var str = rowMC + "," + k + "," + j; // String with xyz format
                            // Populate MTX Data Dictionaries
                            dataItems.zoneVolumeDict.Add(str, zoneItem.Volume);
                            dataItems.zoneMCDict.Add(str, zoneItem);
                            k++; // Increment Column number
                        }
                    }
                    else
                    {
                        int k = 0;
                        foreach (var zoneItem in item) // For Every zoneItem
                        {
                            var str = rowMC + "," + j + "," + k; // String with xyz format
                            // Populate MTX Data Dictionaries
                            dataItems.zoneVolumeDict.Add(str, zoneItem.Volume);
                            dataItems.zoneMCDict.Add(str, zoneItem);
                            k++; // Increment Column number
                        }
                    }
                    j++; // Increment Row number 
                }
                // Add to ZoneList
                zoneDataItemList.Add(dataItems);
            }
        }
        /// <summary>
        /// Fills the DataTable dt with the items in the matrix (this methods adds also generations and attraction trips)
        /// </summary>
        /// <param name="dt">Datatable to fill with the matrix values</param>
        /// <param name="isOriginToDestination">Orientation of the matrix</param>
        private void PopulateDataGridColumnMatrixRows(DataTable dt, bool isOriginToDestination)
        {
            // Find index of current movement class being showed
            int x = int.Parse((comboboxMovementClasses.SelectedItem as ComboBoxItem).Tag as string);
            // Lookup current Dictionary
            var matrixDict = zoneDataItemList[x - 1];
            // Row 1 is the first data row. Each zone adds one row per zone pair plus one total
            // row, and a final overall total follows. With 3 zones that gives rows 1 to 12, then
            // row 13 for the overall total.
            int rowId = 1; // GridControl Columns start in 1 because of labels
            int maxColumn = 3; // Must contain labels, so starts from 3
            int maxRow = ColumnMatrixSize - 1;
            double totalSum = 0;
            // For every zone, add its matrix cells followed by its generated or attracted trips
            for (int row = 0; row < SelectedZoneGroup.Zones.Count; row++)
            {
                for (int col = 0; col < SelectedZoneGroup.Zones.Count; col++)
                {
                    // Matrix Orientation
                    KeyValuePair<string, double> item;
                    if (isOriginToDestination)
                    {
                        // This relies on a key existing for every row and column pair of the zone
                        // group. The zone order in SelectedZoneGroup.Zones must match the indices
                        // used when the keys were built, or labels and volumes will not line up.
                        item = matrixDict.zoneVolumeDict.FirstOrDefault(a => a.Key.EndsWith("," + row + "," + col));
                    }
                    else
                    {
                        // This reads the swapped key written for the destination-to-origin
                        // orientation, so the grid row is always the zone named in the first label
                        // column.
                        item = matrixDict.zoneVolumeDict.FirstOrDefault(a => a.Key.EndsWith("," + col + "," + row));
                    }
                    DataItemZoneLabel tempLabelZone1 = new DataItemZoneLabel
                    {
                        Content = SelectedZoneGroup.Zones.ToList()[row].ID,
                        IsEnabled = false,
                        ZoneColumnNumber = 1,
                        ZoneRowNumber = rowId,
                        ZoneMaxRowNumber = maxRow,
                        ZoneMaxColumnNumber = maxColumn
                    };
                    DataItemZoneLabel tempLabelZone2 = new DataItemZoneLabel
                    {
                        Content = SelectedZoneGroup.Zones.ToList()[col].ID,
                        IsEnabled = false,
                        ZoneColumnNumber = 2,
                        ZoneRowNumber = rowId,
                        ZoneMaxRowNumber = maxRow,
                        ZoneMaxColumnNumber = maxColumn
                    };
                    DataItemZone tempItemZone = new DataItemZone
                    {
                        ZoneMC = matrixDict.zoneMCDict[item.Key],
                        Volume = item.Value,
                        ZoneRowNumber = rowId,
                        ZoneColumnNumber = 3,
                        ZoneMaxColumnNumber = maxColumn,
                        ZoneMaxRowNumber = maxRow,
                        IsEnabled = true
                    };
                    // Only the editable matrix cells are subscribed. Total cells are rebuilt from
                    // sums and take no edits.
                    tempItemZone.PropertyChanged += new PropertyChangedEventHandler(ZoneDataPropertyChanged);
                    dt.Rows.Add(tempLabelZone1, tempLabelZone2, tempItemZone);
                    rowId++; // Increment Row Number in Matrix
                }

                // Add generations and attraction trips
                // For isOriginToDestination = true: generation (sum of destination volumes of this origin); = false: attraction (sum of origin volumes of this destination)
                var zoneTrips = matrixDict.zoneVolumeDict.Where(a => a.Key.Split(',')[1] == row.ToString());
                if (!isOriginToDestination)
                {
                    // When the orientation is reversed, the zone's row index sits in field 2 of
                    // the key.
                    zoneTrips = matrixDict.zoneVolumeDict.Where(a => a.Key.Split(',')[2] == row.ToString());
                }
                double zoneSum = zoneTrips.Sum(a => a.Value);
                // The overall total is built from the per-zone sums. Since each cell belongs to
                // exactly one zone's sum, it equals the sum of all cells.
                totalSum += zoneSum;
                // Create tools
                DataItemZoneLabel tempTotalLabelZone1 = new DataItemZoneLabel
                {
                    Content = "Total " + SelectedZoneGroup.Zones.ToList()[row].ID,
                    IsEnabled = false,
                    ZoneColumnNumber = 1,
                    ZoneRowNumber = rowId,
                    ZoneMaxRowNumber = maxRow,
                    ZoneMaxColumnNumber = maxColumn
                };
                DataItemZoneLabel tempTotalLabelZone2 = new DataItemZoneLabel
                {
                    Content = "Generated Trips",
                    IsEnabled = false,
                    ZoneColumnNumber = 2,
                    ZoneRowNumber = rowId,
                    ZoneMaxRowNumber = maxRow,
                    ZoneMaxColumnNumber = maxColumn
                };
                // Only the caption changes with orientation. The value is still the row-wise sum
                // computed above.
                if (!isOriginToDestination)
                {
                    tempTotalLabelZone2 = new DataItemZoneLabel
                    {
                        Content = "Attracted Trips",
                        IsEnabled = false,
                        ZoneColumnNumber = 2,
                        ZoneRowNumber = rowId,
                        ZoneMaxRowNumber = maxRow,
                        ZoneMaxColumnNumber = maxColumn
                    };
                }
                DataItemZone tempTotalItemZone = new DataItemZone
                {
                    Volume = zoneSum,
                    ZoneRowNumber = rowId,
                    ZoneColumnNumber = 3,
                    ZoneMaxColumnNumber = maxColumn,
                    ZoneMaxRowNumber = maxRow,
                    IsEnabled = false
                };
                dt.Rows.Add(tempTotalLabelZone1, tempTotalLabelZone2, tempTotalItemZone);
                // Only one of the two lists is filled per call, depending on orientation. The
                // other stays empty after PopulateZoneDataItemsList resets it.
                if (isOriginToDestination)
                {
                    zoneDataItemGenerationList.Add(tempTotalItemZone);
                }
                else
                {
                    zoneDataItemAttractionList.Add(tempTotalItemZone);
                }
                rowId++; // Increment Row Number in Matrix
            }
            // The overall total takes rowId after the last zone's total row, so it is always the
            // final grid row.
            DataItemZoneLabel tempLabelTotalZone1 = new DataItemZoneLabel
            {
                Content = "Total Trips ",
                IsEnabled = false,
                ZoneColumnNumber = 1,
                ZoneRowNumber = rowId,
                ZoneMaxRowNumber = maxRow,
                ZoneMaxColumnNumber = maxColumn
            };
            DataItemZoneLabel tempLabelTotalZone2 = new DataItemZoneLabel
            {
                Content = "(All Zones) ",
                IsEnabled = false,
                ZoneColumnNumber = 2,
                ZoneRowNumber = rowId,
                ZoneMaxRowNumber = maxRow,
                ZoneMaxColumnNumber = maxColumn
            };
            DataItemZone tempItemZoneTotal = new DataItemZone
            {
                Volume = totalSum,
                ZoneRowNumber = rowId,
                ZoneColumnNumber = 3,
                ZoneMaxColumnNumber = maxColumn,
                ZoneMaxRowNumber = maxRow,
                IsEnabled = false
            };
            dt.Rows.Add(tempLabelTotalZone1, tempLabelTotalZone2, tempItemZoneTotal);
            zoneDataItemTotal.Add(tempItemZoneTotal);
        }
    }
}
