using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Ribbon {

    /// <summary>
    /// Interaction logic for AssignOutputRibbonTab.xaml
    /// </summary>
    public partial class AssignOutputRibbonTab : Controls.BaseSIRibbonTab {

        /// <summary>
        /// Generate OD reports for each selected Movement Class and display option
        /// </summary>
        /// <param name="selectedMovementClasses"></param>
        /// <param name="displays"></param>
        private void OutputMatrixReports(IEnumerable<int> selectedMovementClasses, IEnumerable<UserSettings.Options_AssignODTripDisplay> displays) {

            // Get networks in left-most tree view
            var networks = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(
                delegate (Network n) {
                    // Networks without an assign scheme or without output assignment are skipped,
                    // so no report is attempted for them.
                    return n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme;
                });

            // The networks query is lazy, so selection and assign scheme are read as the loop
            // runs.
            foreach (Network net in networks) {

                // Ensure that there is a default all-OD selection
                net.AssignScheme.VolumeBin.CreateDefaultAllODsSelection();

                // Get all selected OD selections
                var odSelections = net.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Where(od => od.IsSelected);

                // Find MC classes in input volumes
                var classes1 = net.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList();

                // Find MC classes used in reports
                var classes2 = net.IncludedMCClassesWithAllMC.Distinct().ToList();

                // Get intersection of the two...
                var intersect = classes1.Intersect(classes2).ToList();

                // ...and add the all-movement class
                intersect.Add(0);

                // Then finally get a list of only those classes that have been selected
                var mc = selectedMovementClasses.Where(m => intersect.Contains(m)).ToList();

                // Possibility of net.AssignScheme.VolumeBin.AllZoneODSelection being null may occur after adding OA for the first time
                if (net.AssignScheme.VolumeBin.AllZoneODSelection != null) {

                    // The whole-network report is skipped when no all-zone selection exists, but
                    // selected subsets are still reported.
                    var allZoneODSelection = net.AssignScheme.VolumeBin.AllZoneODSelection;

                    // Generate report covering whole network
                    foreach (var movementClass in mc) {
                        foreach (var display in displays) {
                            // The report id is 41100 plus the display's ODPerformance_id, so each
                            // display option opens its own report tab; the same id is used for
                            // subset reports below.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 411, net.AssignScheme, allZoneODSelection, Project, 41100 + display.ODPerformance_id, movementClass, null);
                        }
                    }
                }

                // Generate reports for any selected OD zone subsets
                foreach (var odSelection in odSelections) {

                    // Only movement classes in both the input volumes and the network's included
                    // classes, plus the all-movement class 0, are reported; a selected class
                    // outside that set produces no tab.
                    foreach (var movementClass in mc) {
                        foreach (var display in displays) {
                            // One tab is requested per subset, class and display, so the count
                            // multiplies: 2 subsets × 3 classes × 2 displays gives 12 calls.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7, 411, net.AssignScheme, odSelection, Project, 41100 + display.ODPerformance_id, movementClass, null);
                        }
                    }
                }
            }
        }
    }
}
