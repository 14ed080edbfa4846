/*
 * Helper logic for the assignment output ribbon tab that filters output data and opens standard
 * report tabs. Two static factories build predicates: one matches calculated output ODs against
 * trip matrix zone ODs, the other tests movement-class membership in a list. The two report
 * methods walk the selected assignment networks that have output. For each one they open a report
 * tab per display option, either for every selected OD or, when none is selected, for the
 * network's all-zone OD selection.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignOutputRibbonTab.xaml
    /// </summary>
    public partial class AssignOutputRibbonTab : AlroVex.SI.UI.Controls.BaseSIRibbonTab
    {
        #region Helper Functions

        /// <summary>
        /// Returns a predicate that is true for calculated output ODs whose origin and destination zones
        /// match one of the given trip matrix zone ODs by name and ID.
        /// </summary>
        private static Func<OutputAssignOD, bool> MatchesTripMatrixZoneODs(HashSet<AssignTripMatrixZoneOD> tripmatrixZoneODs)
        {
            return o =>
            {
                // ODs without a calculation are rejected before any zone comparison. A match needs
                // origin and destination Name and ID to agree, so a zone with the same name but a
                // different ID does not match. An empty set matches nothing.
                if (!o.Calc_exists) return false;
                return tripmatrixZoneODs.Any(m => m.OriginZone.Name == o.OriginSchemeZone.Zone.Name &&
                                                  m.OriginZone.ID == o.OriginSchemeZone.Zone.ID &&
                                                  m.DestinationZone.Name == o.DestinationSchemeZone.Zone.Name &&
                                                  m.DestinationZone.ID == o.DestinationSchemeZone.Zone.ID);
            };
        }

        /// <summary>
        /// Returns a predicate that is true for movement classes contained in the given list.
        /// </summary>
        private static Func<int, bool> IsInIntersect(List<int> intersect)
        {
            // This is a linear Contains on the list, and an empty list yields false for every
            // movement class.
            return mc => intersect.Contains(mc);
        }

        /// <summary>
        /// Displays are enumerated again for each selected OD of each network, so the sequence must
        /// be re-enumerable.
        /// </summary>
        private void ShowApproachOutputReports(IEnumerable<Options_ApproachDisplay> displays)
        {
            // The null check comes first so that && short-circuits before HasOutputAssignScheme is
            // read on a missing scheme.
            var networks = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme);
            foreach (Network n in networks)
            {
                // Selected ODs take precedence. Only when none is selected does the method fall
                // back to the all-zone selection.
                if (n.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Any(od => od.IsSelected))
                {
                    foreach (var od in n.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Where(od => od.IsSelected))
                    {
                        foreach (var display in displays)
                        {
                            // The report ID is 40700 plus the display ID, so ApproachDisplay_id 3
                            // gives 40703. Each OD and display pair gets its own call.
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7,
                                407,
                                n.AssignScheme,
                                od,
                                Project,
                                40700 + display.ApproachDisplay_id,
                                -3,
                                null);
                        }
                    }
                }
                else
                {
                    // The default all-OD selection is created lazily here, before the loop reads
                    // AllZoneODSelection, so the reports are not handed a null selection.
                    if (n.AssignScheme.VolumeBin.AllZoneODSelection == null)
                        n.AssignScheme.VolumeBin.CreateDefaultAllODsSelection();

                    foreach (var display in displays)
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7,
                            407,
                            n.AssignScheme,
                            n.AssignScheme.VolumeBin.AllZoneODSelection,
                            Project,
                            40700 + display.ApproachDisplay_id,
                            -3,
                            null);
                    }
                }
            }
        }

        /// <summary>
        /// This mirrors ShowApproachOutputReports, but with 408 and a 40800 base keyed by
        /// LaneDisplay_id.
        /// </summary>
        private void ShowLaneOutputReports(IEnumerable<Options_LaneDisplay> displays)
        {
            var networks = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme);
            foreach (Network n in networks)
            {
                // Selected ODs again take precedence over the all-zone fallback.
                if (n.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Any(od => od.IsSelected))
                {
                    foreach (var od in n.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Where(od => od.IsSelected))
                    {
                        foreach (var display in displays)
                        {
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(7,
                                408,
                                n.AssignScheme,
                                od,
                                Project,
                                40800 + display.LaneDisplay_id,
                                -3,
                                null);
                        }
                    }
                }
                else
                {
                    // As in the approach path, the all-zone selection must exist before the
                    // display loop passes it on.
                    if (n.AssignScheme.VolumeBin.AllZoneODSelection == null)
                        n.AssignScheme.VolumeBin.CreateDefaultAllODsSelection();

                    foreach (var display in displays)
                    {
                        // For example, LaneDisplay_id 5 opens report 40805 for the all-zone
                        // selection.
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(7,
                            408,
                            n.AssignScheme,
                            n.AssignScheme.VolumeBin.AllZoneODSelection,
                            Project,
                            40800 + display.LaneDisplay_id,
                            -3,
                            null);
                    }
                }
            }
        }

        #endregion
    }
}
