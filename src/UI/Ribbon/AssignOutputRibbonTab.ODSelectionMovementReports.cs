/*
 * For each selected network whose assign scheme has an output assign scheme, this opens or shows
 * standard report tabs, one for every combination of OD selection, movement class and movement
 * display. Movement classes are narrowed to those found in both the volume bin and the network,
 * with class 0 always allowed. When no OD selection is selected, the all-zones selection is used
 * instead, and a default one is created first if it is missing.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class AssignOutputRibbonTab
    {
        private sealed partial class VolumeReportScope
        {
            internal void OpenVolumeReports()
            {
                IEnumerable<Network> outputNetworks = ribbonTab.MainWindow.NetworkProjectPane.SelectedAssignNetworks
                    .Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme);

                foreach (Network network in outputNetworks)
                {
                    var filter = new MovementClassFilter();

                    List<int> volumeClasses = network.AssignScheme.VolumeBin.SortedIncludedVolumeMCs
                        .Select(m => m.MCClass)
                        .Distinct()
                        .ToList();
                    List<int> networkClasses = network.IncludedMCClassesWithAllMC.Distinct().ToList();
                    // Example: volume classes {1,2,2,3} and network classes {2,3,4} intersect to
                    // {2,3}, and adding 0 gives {2,3,0}; Distinct above keeps duplicates out of
                    // the intersection.
                    filter.intersect = volumeClasses.Intersect(networkClasses).ToList();
                    filter.intersect.Add(0);

                    // Keeps the user's selection order, so a selection of {0,1,3} against {2,3,0}
                    // yields {0,3}.
                    List<int> movementClasses = selectedMovementClasses.Where(filter.IsIncluded).ToList();

                    // Any is false on an empty sequence, so a volume bin with no OD selections at
                    // all also takes this fallback branch.
                    if (!network.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Any(od => od.IsSelected))
                    {
                        // The default all-zones selection is created only when absent, before the
                        // loop below reads AllZoneODSelection.
                        if (network.AssignScheme.VolumeBin.AllZoneODSelection == null)
                        {
                            network.AssignScheme.VolumeBin.CreateDefaultAllODsSelection();
                        }

                        foreach (int movementClass in movementClasses)
                        {
                            foreach (var display in displays)
                            {
                                // Each tab gets the whole filtered class list plus the single
                                // class for this iteration; a display id of 5 gives 40905.
                                ribbonTab.TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                    7,
                                    409,
                                    network.AssignScheme,
                                    network.AssignScheme.VolumeBin.AllZoneODSelection,
                                    movementClasses,
                                    ribbonTab.Project,
                                    40900 + display.MovementDisplay_id,
                                    movementClass,
                                    (TabGroup)null);
                            }
                        }
                    }
                    else
                    {
                        // Only selected OD selections produce tabs, in the bin's sorted order.
                        foreach (AssignZoneODSelection selection in network.AssignScheme.VolumeBin.SortedODSelectionsWithAllZones.Where(od => od.IsSelected))
                        {
                            foreach (int movementClass in movementClasses)
                            {
                                foreach (var display in displays)
                                {
                                    ribbonTab.TabItemsManager.ShowOrCreate<StandardReportTabItem>(
                                        7,
                                        409,
                                        network.AssignScheme,
                                        selection,
                                        movementClasses,
                                        ribbonTab.Project,
                                        40900 + display.MovementDisplay_id,
                                        movementClass,
                                        (TabGroup)null);
                                }
                            }
                        }
                    }
                }
            }
        }

        private sealed class MovementClassFilter
        {
            /// <summary>
            /// Must be assigned before IsIncluded is called, or the Contains call throws.
            /// </summary>
            public List<int> intersect;

            /// <summary>
            /// Used as a Where predicate; Contains scans the list linearly for each class tested.
            /// </summary>
            internal bool IsIncluded(int mc)
            {
                return intersect.Contains(mc);
            }
        }

        private sealed partial class ReportSelectionScope
        {
            public AssignOutputRibbonTab ribbonTab;
            /// <summary>
            /// Filtered per network against the movement-class intersection before any reports
            /// open.
            /// </summary>
            public IEnumerable<int> selectedMovementClasses;
            public IEnumerable<Options_AssignODTripDisplay> displays;
        }
    }
}
