using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class RouteOutputRibbonTab : Controls.BaseSIRibbonTab
    {
        private void DisplayOutputs_RouteSummary(IEnumerable<Route> SelectedRoutes)
        {
            // The whole route set goes to a single combined tab, with no display or class key.
            TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 303, SelectedRoutes, Project, 0, 0);
        }

        private void DisplayOutputs_LaneByLane(IEnumerable<Route> SelectedRoutes, IEnumerable<Options_LaneDisplay> selectedDisplays, Controls.TabGroup activeTabGroup)
        {
            // Note: the methods called here, if tabs are already open, will be taken from the active Tab Group in any case
            foreach (var aRoute in SelectedRoutes)
                foreach (var aD in selectedDisplays)
                    // Do not Display Network Site Details if any site along the route is not signalised
                    if (aD.LaneDisplay_id == 32 && aRoute.RouteNwSites.Any(s => s.NetworkSite.Site.IsSignals == false))
                        continue;
                    else
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 305, aRoute, Project, 30500 + aD.LaneDisplay_id, 0, activeTabGroup);
        }

        private void DisplayOutputs_MovementMultipleMCs(IEnumerable<Route> SelectedRoutes, IEnumerable<int> selectedMovementClasses, IEnumerable<Options_MovementDisplay> selectedDisplays, Controls.TabGroup activeTabGroup)
        {
            // Note: the methods called here, if tabs are already open, will be taken from the active Tab Group in any case
            foreach (var aRoute in SelectedRoutes)
            {
                // Keeps at most the first three characters of the version string, so "9.0.2"
                // becomes "9.0". A string shorter than three characters is used as it stands.
                var generatedByVersion = aRoute.RouteOutput.GeneratedByVersion.Count() >= 3 ? aRoute.RouteOutput.GeneratedByVersion.Substring(0, 3) : aRoute.RouteOutput.GeneratedByVersion;
                IEnumerable<int> reportMC = aRoute.IncludedMCClassesWithAllMC;
                // The route summary option picks which set of classes a report can exist for.
                // Option 2 uses the approach-level set, option 3 the site-level set, and any other
                // value the default set.
                if (aRoute.RouteSummaryOption == 2)
                    reportMC = aRoute.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (aRoute.RouteSummaryOption == 3)
                    reportMC = aRoute.IncludedMCClassesWithAllMC_OutputOptionSite;

                // Only classes that were both chosen and included in the results get tabs. If the
                // two sets share nothing, no tab opens for that route.
                foreach (var mc in selectedMovementClasses.Intersect(reportMC))
                {
                    // Class 0 is the all-classes report. Results from version 9.0 only support
                    // that report, so every other class is skipped for them.
                    if (mc != 0 && generatedByVersion == "9.0")
                        continue;
                    foreach (var aD in selectedDisplays)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 309, aRoute, Project, 30900 + aD.MovementDisplay_id, mc, activeTabGroup);
                }
            }
        }

        private void DisplayOutputs_ApproachMultipleMCs(IEnumerable<Route> SelectedRoutes, IEnumerable<Options_ApproachDisplay> selectedDisplays, Controls.TabGroup activeTabGroup)
        {
            // Note: the methods called here, if tabs are already open, will be taken from the active Tab Group in any case
            foreach (var aRoute in SelectedRoutes)
                foreach (var aD in selectedDisplays)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 304, aRoute, Project, 30400 + aD.ApproachDisplay_id, 0, activeTabGroup);
        }

        /// <summary>
        /// Only classes that exist on every path of the route get a tab.
        /// </summary>
        private void DisplayOutputs_PlatoonGroup(IEnumerable<Route> SelectedRoutes, IEnumerable<int> selectedMovementClasses, Controls.TabGroup activeTabGroup)
        {
            // Note: the methods called here, if tabs are already open, will be taken from the active Tab Group in any case
            foreach (var aRoute in SelectedRoutes)
                foreach (var mc in selectedMovementClasses.Intersect(aRoute.MCClasses_ExistInAllPath))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 306, aRoute, Project, 0, mc, activeTabGroup);
        }
    }
}
