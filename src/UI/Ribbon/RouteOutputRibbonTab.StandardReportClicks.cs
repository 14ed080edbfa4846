/*
 * Handles the ribbon buttons that open standard and overall-results report tabs for the routes
 * selected for output. Each handler first returns early when no route is selected or when the
 * routes' network outputs came from different versions. It then calls TabItemsManager.ShowOrCreate
 * once per report, route and movement class. The classes used are those selected under report 302
 * in user settings, intersected with the classes each route includes. RouteSummaryOption decides
 * which of the route's class sets applies and whether a report opens at all. Loops run report by
 * report over all routes, so tabs are requested grouped by report rather than by route.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class RouteOutputRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// Opens reports 304 to 308 for each selected route. RouteSummaryOption picks the class
        /// sets: 2 uses the approach classes, 3 the site classes, and any other value all classes.
        /// Report 303 opens only for option 1 and 306 only for option 2. Example: a route with
        /// option 3 gets 305 but not 304, 303 or 306, and its 307 and 308 pages use the site set.
        /// </summary>
        private void Button_Click_StandardReport(object sender, RoutedEventArgs e)
        {
            // With no routes the version check is never reached; on an empty selection All would
            // return true anyway.
            if (HasNoRoutes()) return;
            if (!SelectedRoutesAreSameVersion()) return;

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // The query is deferred, so each Intersect below re-reads the user settings when it is
            // enumerated.
            var selectedMovementClasses = SelectedMovementClassIndices();

            foreach (var route in SelectedRoutes)
            {
                // Intersect keeps the route's class order and drops duplicates; an empty result
                // opens no tab for this route.
                var includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach.Intersect(selectedMovementClasses);
                if (route.RouteSummaryOption != 3)
                {
                    foreach (var mc in includedMovementClasses)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 304, route, Project, 0, mc, activeTabGroup);
                }
            }

            foreach (var route in SelectedRoutes)
            {
                var includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite.Intersect(selectedMovementClasses);
                if (route.RouteSummaryOption != 2)
                {
                    foreach (var mc in includedMovementClasses)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 305, route, Project, 0, mc, activeTabGroup);
                }
            }

            foreach (var route in SelectedRoutes)
            {
                var includedMovementClasses = route.IncludedMCClassesWithAllMC.Intersect(selectedMovementClasses);
                if (route.RouteSummaryOption == 1)
                {
                    foreach (var mc in includedMovementClasses)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 303, route, Project, 30300, mc, activeTabGroup);
                }
            }

            foreach (var route in SelectedRoutes)
            {
                var includedMovementClasses = route.IncludedMCClassesWithAllMC.Intersect(selectedMovementClasses);
                if (route.RouteSummaryOption == 2)
                {
                    foreach (var mc in includedMovementClasses)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 306, route, Project, 30600, mc, activeTabGroup);
                }
            }

            foreach (var route in SelectedRoutes)
            {
                IEnumerable<int> includedMovementClasses = route.IncludedMCClassesWithAllMC;
                if (route.RouteSummaryOption == 2)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                // The pages of the route flows: arrival (30701), demand (30702) and input (30705).
                var selectedOptions = new[] { new Options_StandardReport { Option = 1 }, new Options_StandardReport { Option = 2 }, new Options_StandardReport { Option = 5 } };
                // The selection comes first here, so classes come in ascending order. Each class
                // gets three pages, whose page id is 30700 plus the option.
                foreach (var mc in selectedMovementClasses.Intersect(includedMovementClasses))
                    foreach (var selectedOption in selectedOptions)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 307, route, Project, 30700 + selectedOption.Option, mc, activeTabGroup);
            }

            foreach (var route in SelectedRoutes)
            {
                IEnumerable<int> includedMovementClasses = route.IncludedMCClassesWithAllMC;
                if (route.RouteSummaryOption == 2)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                foreach (var mc in selectedMovementClasses.Intersect(includedMovementClasses))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 308, route, Project, 30802, mc, activeTabGroup);
            }
        }
        /// <summary>
        /// Opens one report 312 tab covering all selected routes at once. It passes 0 and -3 where
        /// the other handlers pass a page id and a movement class, so no per-class tabs are opened.
        /// </summary>
        private void Button_Click_StandardReport_Full(object sender, RoutedEventArgs e)
        {
            if (HasNoRoutes()) return;
            if (!SelectedRoutesAreSameVersion()) return;

            TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 312, SelectedRoutes, Project, 0, -3);
        }
        /// <summary>
        /// Opens reports 311 and 310 for each route on its option-dependent class set: approach for
        /// option 2, site for 3, otherwise all. Report 309 opens only for routes with option 2, on
        /// their site classes.
        /// </summary>
        private void Button_Click_OverallResultsSummaryReport(object sender, RoutedEventArgs e)
        {
            if (HasNoRoutes()) return;
            if (!SelectedRoutesAreSameVersion()) return;

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            var selectedMovementClasses = SelectedMovementClassIndices();

            foreach (var route in SelectedRoutes)
            {
                IEnumerable<int> includedMovementClasses = route.IncludedMCClassesWithAllMC;
                if (route.RouteSummaryOption == 2)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                foreach (var mc in selectedMovementClasses.Intersect(includedMovementClasses))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 311, route, Project, 0, mc, activeTabGroup);
            }

            foreach (var route in SelectedRoutes)
            {
                var includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite.Intersect(selectedMovementClasses);
                if (route.RouteSummaryOption == 2)
                {
                    foreach (var mc in includedMovementClasses)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 309, route, Project, 0, mc, activeTabGroup);
                }
            }

            foreach (var route in SelectedRoutes)
            {
                IEnumerable<int> includedMovementClasses = route.IncludedMCClassesWithAllMC;
                if (route.RouteSummaryOption == 2)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    includedMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                foreach (var mc in selectedMovementClasses.Intersect(includedMovementClasses))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 310, route, Project, 0, mc, activeTabGroup);
            }
        }

        /// <summary>
        /// The routes selected for output reports.
        /// </summary>
        private IEnumerable<Route> SelectedRoutes => GetSelectedRoutesForOutput();

        /// <summary>
        /// SelectedRoutes calls GetSelectedRoutesForOutput on every access, so this check and each
        /// later loop read the selection afresh.
        /// </summary>
        private bool HasNoRoutes() => !SelectedRoutes.Any();

        /// <summary>
        /// Whether the outputs of all selected routes' networks were generated by one version.
        /// </summary>
        private bool SelectedRoutesAreSameVersion() => SelectedRoutes.All(r => HasConsistentOutputVersion(r, SelectedRoutes));

        /// <summary>
        /// Whether the output of the route's network was generated by the version that generated
        /// the outputs of the other routes' networks.
        /// </summary>
        private static bool HasConsistentOutputVersion(Route route, IEnumerable<Route> routes)
        {
            // Compares this route's version with that of every route, including itself. Example:
            // for versions A, A and B, the B route fails, so SelectedRoutesAreSameVersion returns
            // false. The caller checks every route against every other, which makes n squared
            // comparisons.
            return routes.All(r => r.Network.NetworkOutput.GeneratedByVersion == route.Network.NetworkOutput.GeneratedByVersion);
        }

        /// <summary>
        /// Opens the lane changes report (310) of each route for each chosen movement class the
        /// route includes.
        /// </summary>
        private void OpenRouteLaneChangesReports(IEnumerable<Route> routes, IEnumerable<int> movementClasses, TabGroup activeTabGroup)
        {
            foreach (var route in routes)
            {
                // Uses the full class set whatever RouteSummaryOption is. Classes come in the
                // given order, with duplicates dropped.
                foreach (var mc in movementClasses.Intersect(route.IncludedMCClassesWithAllMC))
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 310, route, Project, 0, mc, activeTabGroup);
            }
        }

        /// <summary>
        /// Opens the route user reports (option 3) of the chosen templates: one tab for all routes
        /// when the template asks for one report (creation option 0) and more than one route is
        /// selected, else one tab per route.
        /// </summary>
        private void OpenRouteUserReports(IEnumerable<Route> routes, IEnumerable<UserReportTemplate> templates, TabGroup activeTabGroup)
        {
            // The list is built once, so Count and the loops below see the same routes without
            // re-running the query.
            var selectedRoutes = routes.ToList();
            foreach (var template in templates)
            {
                // A single selected route falls to the per-route branch even when the template
                // asks for one report, so it gets a route-specific tab.
                if (selectedRoutes.Count > 1 && template.UserReportCreationOption == 0)
                {
                    // The combined tab is created without a route argument and is handed the whole
                    // list afterwards.
                    var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 3, Project, -3, true, activeTabGroup);
                    reportTabItem.Routes = selectedRoutes;
                    reportTabItem.UpdateHeader();
                    reportTabItem.CreateReport();
                }
                else
                {
                    foreach (var route in selectedRoutes)
                    {
                        var reportTabItem = TabItemsManager.ShowOrCreate<UserReportTabItem>(template, 3, route, Project, -3, activeTabGroup);
                        // Each per-route tab gets a one-element array, so its Routes holds only
                        // that route.
                        reportTabItem.Routes = new[] { route };
                        reportTabItem.UpdateHeader();
                        reportTabItem.CreateReport();
                    }
                }
            }
        }

        /// <summary>
        /// The movement classes selected for the route summary (report 302), in class order.
        /// </summary>
        private IEnumerable<int> SelectedMovementClassIndices()
        {
            // Only entries for report 302 that are marked selected count. Sorting ascending gives
            // the class order that the report loops follow when they intersect from this side.
            return UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 302 && mc.IsSelected).Select(mc => mc.MC_class).OrderBy(mc => mc);
        }
    }
}
