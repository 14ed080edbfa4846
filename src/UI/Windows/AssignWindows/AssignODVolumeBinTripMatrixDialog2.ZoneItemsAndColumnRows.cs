/*
 * Turns ordered movement-class data into per-entry lookup models, then lays one of those models
 * out as three-column rows of a DataTable for either the OD trip matrix or the route matrix.
 * PopulateZoneDataItemsList resets the trip or the route set of lists and fills one DataItemZones
 * per entry of the ordered dictionary, keyed by comma-joined index strings.
 * PopulateDataGridColumnMatrixRows picks one model by the selected movement class. It writes a row
 * per zone pair, a subtotal row per zone and one grand total row, and appends those totals to the
 * shared generation, attraction and total lists. The second method therefore needs the first to
 * have run with the same isTripMatrix value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// This class is used to generate a customised table for displaying and editing
    /// the OD (Origin-Destination) volume bin trip matrix and associated route matrix data.
    /// </summary>
    public partial class AssignODVolumeBinTripMatrixDialog2
    {
        /// <summary>
        /// Iterates and sorts the zones into a row based structure from originating from either column zone (flow out) or row zone (flow in)
        /// </summary>
        /// <param name="isOriginToDestination">Should this be based from column zone (flow out of location) or row zone (flow in to location)</param>
        /// <param name="isTripMatrix">Is this the trip matrix? (as opposed to the route matrix)</param>
        private void PopulateZoneDataItemsList(bool isOriginToDestination = true, bool isTripMatrix = true)
        {
            // The trip matrix and the route matrix each take their type from their own combobox.
            // SelectedValue must be a string or null, and null is not "0", so it falls through to
            // the else branch below.
            string selectedMatrixType = isTripMatrix
                ? (string)comboboxMatrixType.SelectedValue
                : (string)comboboxAssignRouteType.SelectedValue;

            // Only the lists of the matrix being built are replaced, so the other matrix's lists
            // keep their contents. The generation, attraction and total lists start empty here and
            // are filled later by PopulateDataGridColumnMatrixRows.
            switch (isTripMatrix)
            {
                case true:
                    zoneDataItemList = new List<DataItemZones>();
                    zoneDataItemGenerationList = new List<DataItemZone>();
                    zoneDataItemAttractionList = new List<DataItemZone>();
                    zoneDataItemTotal = new List<DataItemZone>();
                    break;
                case false:
                    zoneRouteDataItemList = new List<DataItemZones>();
                    zoneRouteDataItemGenerationList = new List<DataItemZone>();
                    zoneRouteDataItemAttractionList = new List<DataItemZone>();
                    zoneRouteDataItemTotal = new List<DataItemZone>();
                    break;
            }

            Dictionary<int, List<List<AssignTripMatrixZoneODMC>>> ordZnVolumeRow =
                PopulateOrderedZonesMCRowDictionary(isOriginToDestination, isTripMatrix);
            // Each entry of the ordered dictionary becomes one DataItemZones. In this branch the
            // key is always dictionary key, outer list index, inner list index, whatever
            // isOriginToDestination says.
            if (selectedMatrixType == "0")
            {
                Dictionary<int, List<List<AssignTripMatrixZoneODMC>>>.KeyCollection.Enumerator monormalVolumeRow =
                    ordZnVolumeRow.Keys.GetEnumerator();
                while (monormalVolumeRow.MoveNext())
                {
                    int ind1 = monormalVolumeRow.Current;
                    var ind2 = 0;
                    var interOD = ordZnVolumeRow[ind1];
                    DataItemZones dataitemZones = new DataItemZones();
                    foreach (List<AssignTripMatrixZoneODMC> ind3 in interOD)
                    {
                        var zoneVolumeInd3 = 0;
                        foreach (var movementClass in ind3)
                        {
                            // Example: dictionary key 2, second inner list (ind2 1) and fifth item
                            // (zoneVolumeInd3 4) give "2,1,4". The same key goes into both
                            // dictionaries, so the volume pair and its source object can be
                            // matched later. The two indices keep keys unique within one
                            // DataItemZones.
                            dataitemZones.zoneVolumeDict.Add(ind1 + "," + ind2 + "," + zoneVolumeInd3,
                                new Tuple<double, double>(movementClass.Volume, movementClass.RouteVolume));
                            dataitemZones.zoneMCDict.Add(ind1 + "," + ind2 + "," + zoneVolumeInd3, movementClass);
                            zoneVolumeInd3++;
                        }
                        ind2++;
                    }
                    // List position follows the order in which the keys enumerate, and
                    // PopulateDataGridColumnMatrixRows reads that position with MCClass - 1.
                    switch (isTripMatrix)
                    {
                        case true:
                            zoneDataItemList.Add(dataitemZones);
                            break;
                        case false:
                            zoneRouteDataItemList.Add(dataitemZones);
                            break;
                    }
                }
            }
            else
            {
                Dictionary<int, List<List<AssignTripMatrixZoneODMC>>>.KeyCollection.Enumerator moclassVolumeRow =
                    ordZnVolumeRow.Keys.GetEnumerator();
                while (moclassVolumeRow.MoveNext())
                {
                    int movementClass = moclassVolumeRow.Current;
                    var zoneInst3 = 0;
                    var interOD = ordZnVolumeRow[movementClass];
                    DataItemZones dataitemZones = new DataItemZones();
                    foreach (List<AssignTripMatrixZoneODMC> zoneInst2 in interOD)
                    {
                        var zoneInst1 = 0;
                        foreach (var zoneInst in zoneInst2)
                        {
                            // Origin-to-destination keeps outer then inner index, and the other
                            // direction swaps them. Entry 2, outer 1 and inner 4 give "2,1,4" or
                            // "2,4,1", and both orders stay unique within one model.
                            string zoneKey = isOriginToDestination
                                ? movementClass + "," + zoneInst3 + "," + zoneInst1
                                : movementClass + "," + zoneInst1 + "," + zoneInst3;
                            dataitemZones.zoneVolumeDict.Add(zoneKey,
                                new Tuple<double, double>(zoneInst.Volume, zoneInst.RouteVolume));
                            dataitemZones.zoneMCDict.Add(zoneKey, zoneInst);
                            zoneInst1++;
                        }
                        zoneInst3++;
                    }
                    switch (isTripMatrix)
                    {
                        case true:
                            zoneDataItemList.Add(dataitemZones);
                            break;
                        case false:
                            zoneRouteDataItemList.Add(dataitemZones);
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Sets up the initial OD trip matrix with trip volumes and both the column headings and the row labels
        /// </summary>
        /// <param name="dt">Incoming databale to be populated</param>
        /// <param name="isOriginToDestination">Should this be based from column zone (flow out of location) or row zone (flow in to location)</param>
        /// <param name="isTripMatrix">Is this the trip matrix? (as opposed to the route matrix)</param>
        private void PopulateDataGridColumnMatrixRows(DataTable dt, bool isOriginToDestination, bool isTripMatrix = true)
        {
            DataItemZones zoneDataModel;
            List<DataItemZone> 
                zoneGenerationList, 
                zoneAttractionList,
                zoneTotalList;
            // Every cell is told there are 3 columns, matching the three values per row: two
            // labels and one DataItemZone.
            int 
                maxRows = ColumnMatrixSize - 1, 
                maxColumns = 3;
            double 
                grandVolumeTotal = 0, 
                grandVehicleTotal = 0;

            int horizontalRowCounter;

            switch (isTripMatrix)
            {
                case true:
                    // MCClass is read as 1-based: class 1 reads position 0 of the list filled by
                    // PopulateZoneDataItemsList, so that list must hold at least MCClass entries.
                    // The local lists refer to the same list objects as the fields, so the totals
                    // added below land in the shared lists.
                    zoneDataModel = zoneDataItemList[SelectedMovementClass.MCClass - 1];
                    zoneGenerationList = zoneDataItemGenerationList;
                    zoneAttractionList = zoneDataItemAttractionList;
                    zoneTotalList = zoneDataItemTotal;
                    break;
                default:
                    zoneDataModel = zoneRouteDataItemList[SelectedMovementClass.MCClass - 1];
                    zoneGenerationList = zoneRouteDataItemGenerationList;
                    zoneAttractionList = zoneRouteDataItemAttractionList;
                    zoneTotalList = zoneRouteDataItemTotal;
                    break;
            }

            // Rows are numbered from 1: ZonesCount pair rows and one subtotal row per zone, then
            // one grand total row. With ZonesCount 3 that is rows 1-3, subtotal 4, rows 5-7,
            // subtotal 8, rows 9-11, subtotal 12 and the grand total at 13.
            horizontalRowCounter = 1;
            for (var horizontalIndex = 0; horizontalIndex < AssignVolumeBin.ZonesCount; horizontalIndex++)
            {
                for (var verticalIndex = 0; verticalIndex < AssignVolumeBin.ZonesCount; verticalIndex++)
                {
                    KeyValuePair<string, Tuple<double, double>> pair;
                    // The first two key parts are matched against the two loop indices, in swapped
                    // order when not origin-to-destination. If no key matches, pair is the default
                    // with a null Key and Value, and the initializer below cannot read it, so
                    // every zone pair needs an entry.
                    switch (isOriginToDestination)
                    {
                        case true:
                            pair = zoneDataModel.zoneVolumeDict.FirstOrDefault(x =>
                                System.Convert.ToInt32(x.Key.Split(',')[0]) == horizontalIndex &&
                                System.Convert.ToInt32(x.Key.Split(',')[1]) == verticalIndex);
                            break;
                        default:
                            pair = zoneDataModel.zoneVolumeDict.FirstOrDefault(x =>
                                System.Convert.ToInt32(x.Key.Split(',')[1]) == horizontalIndex &&
                                System.Convert.ToInt32(x.Key.Split(',')[0]) == verticalIndex);
                            break;
                    }

                    // Column 1 shows the zone at the outer loop position and column 2 the zone at
                    // the inner loop position, both taken by position in AssignVolumeBin.Zones.
                    // Both labels are disabled, so only column 3 is editable.
                    DataItemZoneLabel dataItemLabel = new DataItemZoneLabel
                    {
                        Content = AssignVolumeBin.Zones.ToList()[horizontalIndex].ID,
                        IsEnabled = false,
                        ZoneColumnNumber = 1,
                        ZoneRowNumber = horizontalRowCounter,
                        ZoneMaxRowNumber = maxRows,
                        ZoneMaxColumnNumber = maxColumns
                    };
                    DataItemZoneLabel dataItemLabel2 = new DataItemZoneLabel
                    {
                        Content = AssignVolumeBin.Zones.ToList()[verticalIndex].ID,
                        IsEnabled = false,
                        ZoneColumnNumber = 2,
                        ZoneRowNumber = horizontalRowCounter,
                        ZoneMaxRowNumber = maxRows,
                        ZoneMaxColumnNumber = maxColumns
                    };
                    // TableGroupNumber uses integer division. With ZonesCount 3, rows 1 and 2 get
                    // group 1, rows 3 to 5 get group 2 and rows 6 to 8 get group 3.
                    var dataItemZone = new DataItemZone
                    {
                        ZoneMC = zoneDataModel.zoneMCDict[pair.Key],
                        Volume = pair.Value.Item1,
                        RouteVolume = pair.Value.Item2,
                        ZoneRowNumber = horizontalRowCounter,
                        ZoneColumnNumber = 3,
                        ZoneMaxColumnNumber = maxColumns,
                        ZoneMaxRowNumber = maxRows,
                        TableGroupNumber = horizontalRowCounter / AssignVolumeBin.ZonesCount + 1,
                        IsEnabled = true
                    };
                    // Only the editable pair cells are subscribed to ZoneDataPropertyChanged; the
                    // subtotal and grand total cells below are not.
                    dataItemZone.PropertyChanged += ZoneDataPropertyChanged;
                    dt.Rows.Add(new object[] { dataItemLabel, dataItemLabel2, dataItemZone });
                    horizontalRowCounter++;
                }

                IEnumerable<KeyValuePair<string, Tuple<double, double>>> zoneDataColumnX;
                // The subtotal takes every entry whose key part equals the outer index, whatever
                // its other parts are. Item1 sums to the volume total and Item2 to the vehicle
                // total, and the query runs once for each Sum.
                switch (isOriginToDestination)
                {
                    case true:
                        zoneDataColumnX = zoneDataModel.zoneVolumeDict.Where(x =>
                            System.Convert.ToInt32(x.Key.Split(',')[0]) == horizontalIndex);
                        break;
                    default:
                        zoneDataColumnX = zoneDataModel.zoneVolumeDict.Where(x =>
                            System.Convert.ToInt32(x.Key.Split(',')[1]) == horizontalIndex);
                        break;
                }

                double volumeTotal = zoneDataColumnX.Select(id => id.Value.Item1).Sum();
                double vehicleTotal = zoneDataColumnX.Select(id => id.Value.Item2).Sum();
                // The grand totals add up every zone subtotal and are written in the final row.
                grandVolumeTotal += volumeTotal;
                grandVehicleTotal += vehicleTotal;
                DataItemZoneLabel dataItemZoneLabel1 = new DataItemZoneLabel
                {
                    Content = "Total " + AssignVolumeBin.Zones.ToList()[horizontalIndex].ID,
                    IsEnabled = false,
                    ZoneColumnNumber = 1,
                    ZoneRowNumber = horizontalRowCounter,
                    ZoneMaxRowNumber = maxRows,
                    ZoneMaxColumnNumber = maxColumns
                };
                DataItemZoneLabel dataItemZoneLabel2 = new DataItemZoneLabel
                {
                    Content = isOriginToDestination ? "Generated Trips" : "Attracted Trips",
                    IsEnabled = false,
                    ZoneColumnNumber = 2,
                    ZoneRowNumber = horizontalRowCounter,
                    ZoneMaxRowNumber = maxRows,
                    ZoneMaxColumnNumber = maxColumns
                };
                var dataItemZone1 = new DataItemZone
                {
                    Volume = volumeTotal,
                    RouteVolume = vehicleTotal,
                    ZoneRowNumber = horizontalRowCounter,
                    ZoneColumnNumber = 3,
                    ZoneMaxColumnNumber = maxColumns,
                    ZoneMaxRowNumber = maxRows,
                    TableGroupNumber = horizontalRowCounter / AssignVolumeBin.ZonesCount + 1,
                    IsEnabled = false
                };
                dt.Rows.Add(new object[] { dataItemZoneLabel1, dataItemZoneLabel2, dataItemZone1 });
                // Subtotals go to the generation list when origin-to-destination and to the
                // attraction list otherwise. These lists are reset only in
                // PopulateZoneDataItemsList, so a second call without it appends another set.
                if (isOriginToDestination) zoneGenerationList.Add(dataItemZone1);
                else zoneAttractionList.Add(dataItemZone1);
                horizontalRowCounter++;
            }

            var totalLabel1 = new DataItemZoneLabel
            {
                Content = "Total Trips ",
                IsEnabled = false,
                ZoneColumnNumber = 1,
                ZoneRowNumber = horizontalRowCounter,
                ZoneMaxRowNumber = maxRows,
                ZoneMaxColumnNumber = maxColumns
            };
            DataItemZoneLabel totalLabel2 = new DataItemZoneLabel
            {
                Content = "(All Zones) ",
                IsEnabled = false,
                ZoneColumnNumber = 2,
                ZoneRowNumber = horizontalRowCounter,
                ZoneMaxRowNumber = maxRows,
                ZoneMaxColumnNumber = maxColumns
            };
            // The grand total cell has no ZoneMC and no TableGroupNumber, and it is read-only like
            // the subtotals.
            DataItemZone totalDataItemZone = new DataItemZone
            {
                Volume = grandVolumeTotal,
                RouteVolume = grandVehicleTotal,
                ZoneRowNumber = horizontalRowCounter,
                ZoneColumnNumber = 3,
                ZoneMaxColumnNumber = maxColumns,
                ZoneMaxRowNumber = maxRows,
                IsEnabled = false
            };
            dt.Rows.Add(new object[] { totalLabel1, totalLabel2, totalDataItemZone });
            // Each call appends one grand total to the shared total list.
            zoneTotalList.Add(totalDataItemZone);
        }
    }
}
