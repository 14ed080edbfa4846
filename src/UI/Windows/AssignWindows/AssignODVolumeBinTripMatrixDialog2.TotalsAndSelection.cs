/*
 * Sums trip-matrix volumes for the dialog's total and per-zone rows, and handles selection
 * changes. Both calculators read the current-version cells of the selected OD volume's trip
 * matrix. They match zones by Position against the volume bin's zones, which are sorted by
 * Position. The first writes the grand totals into element 0 of a total list. The second writes
 * one generation or attraction entry, chosen by a combo box value. Selection handlers refresh the
 * dependent tables, and two helpers show message boxes.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog, IDropTarget
    {
        /// <summary>
        /// isTripMatrix only picks which total collection receives the sums; Volume and RouteVolume
        /// are summed the same way in either case.
        /// </summary>
        private void calculateTotal(bool isTripMatrix = true)
        {
            double total, totalRoute;
            var zones = AssignVolumeBin.Zones.OrderBy(z => z.Position).ToList();
            total = 0.0;
            totalRoute = 0.0;
            // The row index is also an index into zones, so ZonesCount must not exceed the number
            // of zones in that list.
            for (int row = 0; row < AssignVolumeBin.ZonesCount; row++)
            {
                // Counts only cells whose destination is an assign zone (a zone of the scheme's
                // network). For example, an origin with cells of 10, 20 and 5 where only the first
                // two qualify adds 30 to the total.
                var mZoneODMCList = SelectedODVolume.TripMatrix.MatrixZoneODs.SelectMany(m => m.CurrentVersionMatrixZoneODMCs).Where(
                 z => z.MatrixZoneOD.OriginZone.Position == zones[row].Position && z.IsDestinationAssignZone).OrderBy(z => z.MatrixZoneOD.OriginZone.Position).ToList();
                var volume = mZoneODMCList.Sum(z => z.Volume);
                var rVolume = mZoneODMCList.Sum(z => z.RouteVolume);

                total = total + volume;
                totalRoute = totalRoute + rVolume;
            }

            // Each total collection is written at index 0 only, so it must already hold at least
            // one item.
            if (isTripMatrix)
            {
                zoneDataItemTotal[0].Volume = total;
                zoneDataItemTotal[0].RouteVolume = totalRoute;
            }
            else
            {
                zoneRouteDataItemTotal[0].Volume = total;
                zoneRouteDataItemTotal[0].RouteVolume = totalRoute;
            }
        }

        /// <summary>
        /// tableRowGroupNumber is 1-based: group 1 maps to zones[0], the zone with the lowest
        /// Position. Combo value "1" sums cells leaving that zone whose origin is an assign zone
        /// and writes them to the generation list. Value "2" sums cells entering it whose
        /// destination is an assign zone and writes them to the attraction list. For example, group
        /// 3 with value "2" sums the cells whose destination has the third-lowest Position. Any
        /// other value leaves the list empty and writes nothing.
        /// </summary>
        private void calculateColumnTripMatrixTotalForOriginOrDestinationGroup(int tableRowGroupNumber, bool isTripMatrix = true)
        {
            var zones = AssignVolumeBin.Zones.OrderBy(z => z.Position).ToList();

            var mAssignZoneODMCList = new List<AssignTripMatrixZoneODMC>();
            var mAssignZoneODRouteMCList = new List<AssignTripMatrixZoneODMC>();
            if (isTripMatrix)
            {
                if ((string)comboboxMatrixType.SelectedValue == "1")
                {
                    mAssignZoneODMCList = SelectedODVolume.TripMatrix.MatrixZoneODs.
                        SelectMany(m => m.CurrentVersionMatrixZoneODMCs).
                            Where(z => z.MatrixZoneOD.OriginZone.Position == zones[tableRowGroupNumber - 1].Position && z.IsOriginAssignZone).OrderBy(z => z.MatrixZoneOD.OriginZone.Position).ToList();
                }
                else if ((string)comboboxMatrixType.SelectedValue == "2")
                {
                    mAssignZoneODMCList = SelectedODVolume.TripMatrix.MatrixZoneODs.
                        SelectMany(m => m.CurrentVersionMatrixZoneODMCs).
                            Where(z => z.MatrixZoneOD.DestinationZone.Position == zones[tableRowGroupNumber - 1].Position && z.IsDestinationAssignZone).OrderBy(z => z.MatrixZoneOD.OriginZone.Position).ToList();
                }

                // Only Volume feeds the trip-matrix entries; the route branch below sums
                // RouteVolume instead.
                var currentSumValue = mAssignZoneODMCList.Sum(z => z.Volume);
                if ((string)comboboxMatrixType.SelectedValue == "1")
                {
                    zoneDataItemGenerationList[tableRowGroupNumber - 1].Volume = currentSumValue;
                }
                else if ((string)comboboxMatrixType.SelectedValue == "2")
                {
                    zoneDataItemAttractionList[tableRowGroupNumber - 1].Volume = currentSumValue;
                }
            }
            else
            {
                // Mirrors the trip-matrix branch, but keys on the route combo box and writes
                // RouteVolume into the route generation or attraction lists.
                if ((string)comboboxAssignRouteType.SelectedValue == "1")
                {
                    mAssignZoneODRouteMCList = SelectedODVolume.TripMatrix.MatrixZoneODs.
                        SelectMany(m => m.CurrentVersionMatrixZoneODMCs).
                            Where(z => z.MatrixZoneOD.OriginZone.Position == zones[tableRowGroupNumber - 1].Position && z.IsOriginAssignZone).OrderBy(z => z.MatrixZoneOD.OriginZone.Position).ToList();
                }
                else if ((string)comboboxAssignRouteType.SelectedValue == "2")
                {
                    mAssignZoneODRouteMCList = SelectedODVolume.TripMatrix.MatrixZoneODs.
                        SelectMany(m => m.CurrentVersionMatrixZoneODMCs).
                            Where(z => z.MatrixZoneOD.DestinationZone.Position == zones[tableRowGroupNumber - 1].Position && z.IsDestinationAssignZone).OrderBy(z => z.MatrixZoneOD.OriginZone.Position).ToList();
                }

                var currentSumValueRoute = mAssignZoneODRouteMCList.Sum(z => z.RouteVolume);
                if ((string)comboboxAssignRouteType.SelectedValue == "1")
                {
                    zoneRouteDataItemGenerationList[tableRowGroupNumber - 1].RouteVolume = currentSumValueRoute;
                }
                else if ((string)comboboxAssignRouteType.SelectedValue == "2")
                {
                    zoneRouteDataItemAttractionList[tableRowGroupNumber - 1].RouteVolume = currentSumValueRoute;
                }
            }
        }

        private void comboboxODVolume_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when no OD volume is selected, so the update calls below always run
            // with one set.
            if (SelectedODVolume == null)
            {
                return;
            }

            // Rebuilds the trip matrix, trip factors, route table and growth rate table for the
            // newly chosen OD volume.
            UpdateTripMatrix(null);
            UpdateTripFactors(null);
            UpdateAssignRouteTable(null);
            UpdateAssignGrowthRateTable();
        }

        private void comboboxMovementClasses2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A movement class change refreshes just the trip factors and leaves the other tables
            // untouched.
            UpdateTripFactors(null);
        }

        private void radioGrowth_Checked(object sender, RoutedEventArgs e)
        {
            UpdateGrowthFields();
        }

        private void showErrorMessage(string msg)
        {
            // The caption is fixed text, unlike the warning helper below, which looks its caption
            // up from resources.
            MessageBox.Show(msg, "Zone Group Store Error", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool showWarningMessage(string msg)
        {
            // TryFindResource yields null when the key is missing, which leaves the box without a
            // caption. The method returns true when the box reports OK.
            return MessageBox.Show(msg, TryFindResource("msgboxtextAssignODVolumesDataWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning) ==
                   MessageBoxResult.OK;
        }
    }
}
