namespace AlroVex.SI.UI.Windows.AssignWindows {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    
    
    public partial class AssignODVolumeBinTripMatrixDialog2 : AlroVex.SI.UI.Controls.MasterVolumeStoreBasedDialog, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector, GongSolutions.Wpf.DragDrop.IDropTarget {
        
        private Dictionary<int, List<List<AssignTripMatrixZoneODMC>>> PopulateOrderedZonesMCRowDictionary(bool isOriginToDestination = true, bool isTripMatrix = true) {
            IEnumerable<AssignTripMatrixZoneODMC> allMatrixZoneODMCs = SelectedODVolume.TripMatrix.MatrixZoneODs.SelectMany((AssignTripMatrixZoneOD m) => m.CurrentVersionMatrixZoneODMCs);
            List<AssignZone> zones = AssignVolumeBin.Zones.OrderBy((AssignZone z) => z.Position).ToList();
            Dictionary<int, List<List<AssignTripMatrixZoneODMC>>> matrixZonesDataItemDictionary = new Dictionary<int, List<List<AssignTripMatrixZoneODMC>>>();
            string text;
            if (!isTripMatrix) {
                text = (string)comboboxAssignRouteType.SelectedValue;
            } else {
                text = (string)comboboxMatrixType.SelectedValue;
            }

            if (text == "0") {
                foreach (enumSIMovementClasses movementClass in Enum.GetValues(typeof(enumSIMovementClasses))) {
                    int mcVal = (int)movementClass;
                    matrixZonesDataItemDictionary.Add(mcVal, new List<List<AssignTripMatrixZoneODMC>>());
                    for (int row = 0; row < AssignVolumeBin.ZonesCount; row++) {
                        List<AssignTripMatrixZoneODMC> temp = allMatrixZoneODMCs.Where((AssignTripMatrixZoneODMC z) => z.MCClass == mcVal && z.MatrixZoneOD != null && z.MatrixZoneOD.OriginZone.Position == zones[row].Position).ToList();
                        if (temp != null) {
                            matrixZonesDataItemDictionary[mcVal].Add(temp);
                        }
                    }
                }
            } else if (text == "1" || text == "2") {
                foreach (int mc in AssignVolumeBin.SortedVolumeMCs.Select((AssignVolumeMC m) => m.MCClass)) {
                    matrixZonesDataItemDictionary.Add(mc, new List<List<AssignTripMatrixZoneODMC>>());
                    for (int row = 0; row < AssignVolumeBin.ZonesCount; row++) {
                        List<AssignTripMatrixZoneODMC> zoneDataItemList = new List<AssignTripMatrixZoneODMC>();
                        for (int col = 0; col < AssignVolumeBin.ZonesCount; col++) {
                            AssignTripMatrixZoneODMC tempMCData = null;
                            if (isOriginToDestination) {
                                tempMCData = allMatrixZoneODMCs.FirstOrDefault((AssignTripMatrixZoneODMC z) => z.MCClass == mc && z.MatrixZoneOD != null && z.MatrixZoneOD.OriginZone.Position == zones[row].Position && z.MatrixZoneOD.DestinationZone.Position == zones[col].Position);
                            } else {
                                tempMCData = allMatrixZoneODMCs.FirstOrDefault((AssignTripMatrixZoneODMC z) => z.MCClass == mc && z.MatrixZoneOD != null && z.MatrixZoneOD.DestinationZone.Position == zones[row].Position && z.MatrixZoneOD.OriginZone.Position == zones[col].Position);
                            }
                            zoneDataItemList.Add(tempMCData);
                        }
                        if (zoneDataItemList != null) {
                            matrixZonesDataItemDictionary[mc].Add(zoneDataItemList);
                        }
                    }
                }
            }
            return matrixZonesDataItemDictionary;
        }
        
        private void calculateTotalAttractionForEachDestinationZoneData(int columnNumber, bool isTripMatrix = true) {
            List<AssignZone> zones = AssignVolumeBin.Zones.OrderBy((AssignZone z) => z.Position).ToList();
            List<AssignTripMatrixZoneODMC> zoneMCs = SelectedODVolume.TripMatrix.MatrixZoneODs.SelectMany((AssignTripMatrixZoneOD m) => m.CurrentVersionMatrixZoneODMCs)
                .Where((AssignTripMatrixZoneODMC z) => z.MatrixZoneOD != null && z.MatrixZoneOD.DestinationZone.Position == zones[columnNumber - 1].Position)
                .OrderBy((AssignTripMatrixZoneODMC z) => z.MatrixZoneOD.OriginZone.Position).ToList<AssignTripMatrixZoneODMC>();
            double totalVolume = zoneMCs.Sum((AssignTripMatrixZoneODMC z) => z.Volume);
            double totalRouteVolume = zoneMCs.Sum((AssignTripMatrixZoneODMC z) => z.RouteVolume);
            if (!isTripMatrix) {
                zoneRouteDataItemAttractionList[columnNumber - 1].Volume = totalVolume;
                zoneRouteDataItemAttractionList[columnNumber - 1].RouteVolume = totalRouteVolume;
                return;
            }
            zoneDataItemAttractionList[columnNumber - 1].Volume = totalVolume;
            zoneDataItemAttractionList[columnNumber - 1].RouteVolume = totalRouteVolume;
        }
        
        private void calculateTotalGenerationForEachOriginZoneData(int rowNumber, bool isTripMatrix = true) {
            List<AssignZone> zones = AssignVolumeBin.Zones.OrderBy((AssignZone z) => z.Position).ToList();
            List<AssignTripMatrixZoneODMC> zoneMCs = SelectedODVolume.TripMatrix.MatrixZoneODs.SelectMany((AssignTripMatrixZoneOD m) => m.CurrentVersionMatrixZoneODMCs)
                .Where((AssignTripMatrixZoneODMC z) => z.MatrixZoneOD != null && z.MatrixZoneOD.OriginZone.Position == zones[rowNumber - 1].Position)
                .OrderBy((AssignTripMatrixZoneODMC z) => z.MatrixZoneOD.OriginZone.Position).ToList<AssignTripMatrixZoneODMC>();
            double totalVolume = zoneMCs.Sum((AssignTripMatrixZoneODMC z) => z.Volume);
            double totalRouteVolume = zoneMCs.Sum((AssignTripMatrixZoneODMC z) => z.RouteVolume);
            if (!isTripMatrix) {
                zoneRouteDataItemGenerationList[rowNumber - 1].Volume = totalVolume;
                zoneRouteDataItemGenerationList[rowNumber - 1].RouteVolume = totalRouteVolume;
                return;
            }
            zoneDataItemGenerationList[rowNumber - 1].Volume = totalVolume;
            zoneDataItemGenerationList[rowNumber - 1].RouteVolume = totalRouteVolume;
        }
    }
}
