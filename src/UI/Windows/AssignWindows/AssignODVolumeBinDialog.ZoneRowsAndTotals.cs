/*
 * Builds per-movement-class row grids of trip matrix cells for display and computes per-zone
 * attraction and generation totals. The row builder reads SelectedTripMatrix and
 * SelectedZoneGroup, and the matrix type chosen in comboboxMatrixType decides the shape of its
 * output. The two total methods read the matrix selected in comboboxTripMatrix and write into the
 * attraction and generation lists by 1-based zone position.
 */
using Newtonsoft.Json;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for AssignODVolumeBinDialog.xaml
    /// </summary>
    public partial class AssignODVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// returns key row column matrix zone od mc in turning format, for sake of GUI
        /// </summary>
        /// <param name="isOriginToDestination"></param>
        /// <returns></returns>
        private Dictionary<int, List<List<AssignTripMatrixZoneODMC>>> PopulateOrderedZonesMCRowDictionary(bool isOriginToDestination = true)
        {
            // Deferred query that flattens the current-version movement-class cells of every zone
            // pair; it is run again on each row or cell lookup below.
            var matrixODs = from m in SelectedTripMatrix.MatrixZoneODs
                            from mc in m.CurrentVersionMatrixZoneODMCs
                            select mc;

            // Row and column indexes map to zones through this Position order, so index 0 is the
            // zone with the lowest Position.
            var orderedZones = SelectedZoneGroup.Zones.OrderBy(z => z.Position).ToList();

            var retVal = new Dictionary<int, List<List<AssignTripMatrixZoneODMC>>>();

            // Type "0" gives one entry per enumSIMovementClasses value with unpadded rows, types
            // "1" and "2" give full square grids, and any other value returns an empty dictionary.
            if ((string)comboboxMatrixType.SelectedValue == "0")
            {
                foreach (object mcVal in Enum.GetValues(typeof(enumSIMovementClasses)))
                {
                    retVal.Add((int)mcVal, new List<List<AssignTripMatrixZoneODMC>>());
                    for (int row = 0; row < SelectedZoneGroup.Zones.Count; row++)
                    {
                        // Each row holds every cell of that class leaving the row's zone, in query
                        // order rather than by destination; isOriginToDestination is not consulted
                        // in this branch.
                        var matrixRowOD = matrixODs.Where(mm => mm.MovementClassPCU == (int)mcVal &&
                             mm.OriginZone == orderedZones[row]).ToList();

                        if (matrixRowOD != null)
                        {
                            retVal[(int)mcVal].Add(matrixRowOD);
                        }
                    }
                }
            }
            else if ((string)comboboxMatrixType.SelectedValue == "1" || (string)comboboxMatrixType.SelectedValue == "2")
            {
                // Dictionary.Add throws if the same movement class appears twice in
                // SortedVolumeMCs.
                foreach (int mc in SelectedZoneGroup.SortedVolumeMCs.Select(m => m.MCClass))
                {
                    retVal.Add(mc, new List<List<AssignTripMatrixZoneODMC>>());
                    for (int row = 0; row < SelectedZoneGroup.Zones.Count; row++)
                    {
                        List<AssignTripMatrixZoneODMC>? rowMatrixValues = new List<AssignTripMatrixZoneODMC>();

                        for (int col = 0; col < SelectedZoneGroup.Zones.Count; col++)
                        {
                            // Stays null when no cell exists for the pair, so every row has
                            // exactly Zones.Count entries and consumers must handle null cells.
                            AssignTripMatrixZoneODMC? pcuValue = null;
                            if (isOriginToDestination)
                            {
                                pcuValue = matrixODs.FirstOrDefault(mm => mm.MovementClassPCU == mc &&
                                 mm.OriginZone == orderedZones[row] &&
                                 mm.DestinationZone == orderedZones[col]);
                            }
                            else
                            {
                                // Transposed lookup: with row 0 and col 2, this finds the cell
                                // travelling from the third zone to the first, so rows become
                                // destinations.
                                pcuValue = matrixODs.FirstOrDefault(mm => mm.MovementClassPCU == mc &&
                                 mm.DestinationZone == orderedZones[row] &&
                                 mm.OriginZone == orderedZones[col]);
                            }

                            rowMatrixValues.Add(pcuValue);
                        }
                        if (rowMatrixValues != null)
                        {
                            retVal[mc].Add(rowMatrixValues);
                        }

                    }
                }
            }

            return retVal;

        }

        private void calculateTotalAttractionForEachDestinationZoneData(DataItemZone dtz)
        {
            var orderedZones = SelectedZoneGroup.Zones.OrderBy(z => z.Position).ToList();
            // Sums Volume across all movement classes and origins for cells ending at the zone
            // whose Position equals ZoneColumnNumber; the ordering does not change the sum. The
            // selected item must be an AssignTripMatrix, because otherwise the as cast yields
            // null.
            var attractionTotal = ((comboboxTripMatrix.SelectedItem as AssignTripMatrix).MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs))
                                            .Where(z => z.MatrixZoneOD.DestinationZone.Position == dtz.ZoneColumnNumber)
                                            .OrderBy(z => z.MatrixZoneOD.OriginZone.Position)
                                            .ToList()
                                            .Sum(z => z.Volume);

            // Positions are treated as 1-based, so ZoneColumnNumber 3 writes index 2.
            zoneDataItemAttractionList[dtz.ZoneColumnNumber - 1].Volume = attractionTotal;
        }

        private void calculateTotalGenerationForEachOriginZoneData(DataItemZone dtz)
        {
            var orderedZones = SelectedZoneGroup.Zones.OrderBy(z => z.Position).ToList();
            // Matches cells by origin Position against ZoneRowNumber, summing every destination
            // and movement class.
            var generationTotal = ((comboboxTripMatrix.SelectedItem as AssignTripMatrix).MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs))
                                           .Where(z => z.MatrixZoneOD.OriginZone.Position == dtz.ZoneRowNumber)
                                           .OrderBy(z => z.MatrixZoneOD.OriginZone.Position)
                                           .ToList()
                                           .Sum(z => z.Volume);

            // ZoneRowNumber 1 writes index 0 of the generation list.
            zoneDataItemGenerationList[dtz.ZoneRowNumber - 1].Volume = generationTotal;
        }
    }
}
