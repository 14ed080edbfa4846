/*
 * Runs two ribbon commands on the route output tab: the lane-change report and user reports built
 * from templates. Each Executed handler gathers the selected routes and checks that something
 * usable is chosen: movement classes for report 310, or selected templates. If nothing usable is
 * chosen, it opens the matching drop-down so the user can pick. Otherwise, after folder
 * confirmation, it passes report opening to TabItemsManager.OpenReports, with the active tab group
 * read beforehand. The CanExecute handlers decide availability, and the lane-change one also greys
 * out its split button.
 */
using AlroVex.SI.Data;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for RouteOutputRibbonTab.xaml
    /// </summary>
    public partial class RouteOutputRibbonTab : BaseSIRibbonTab
    {

        #region --> RibbonCommandOutputRouteLaneChanges

        private void commandRouteLaneChangesDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedRoutes = GetSelectedRoutesForOutput();

            // Keeps only the movement classes marked selected for report 310. This is a deferred
            // LINQ query, so it is evaluated again each time it is enumerated, including inside
            // the report lambda.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs.Where(mc =>
            {
                if (mc.ReportID == 310)
                    return mc.IsSelected; return false;
            }).Select(mc => mc.MC_class);

            // Starts with the classes of all routes. The set is replaced only when every route
            // shares summary option 2 (approach) or 3 (site). For example, options {2,2} use the
            // approach set, while {2,3} keep this default.
            IEnumerable<int> routeMovementClasses = selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();

            if (selectedRoutes.All(r => r.RouteSummaryOption == 2))
                routeMovementClasses = selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionApproach).Distinct();
            else if (selectedRoutes.All(r => r.RouteSummaryOption == 3))
                routeMovementClasses = selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionSite).Distinct();

            // If no selected class occurs on the routes, the drop-down opens so the user can
            // choose, and no report is produced.
            if (!selectedMovementClasses.Intersect(routeMovementClasses).Any())
            {
                On_RouteLaneChangesDropDownOpen(ribbonButtonRouteLaneChangesDisplaySplit, null);
                return;
            }

            if (CheckAndConfirmFolderSelection())
            {
                // Read here, before OpenReports invokes the lambda, so the reports use the tab
                // group active when the command ran.
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() => OpenRouteLaneChangesReports(selectedRoutes, selectedMovementClasses, activeTabGroup));
            }
        }

        private void commandRouteLaneChangesDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();

            ribbonButtonRouteLaneChangesDisplaySplit.IsEnabled = e.CanExecute;

            // Colours the split button to match its enabled state.
            ribbonButtonRouteLaneChangesDisplaySplit.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        #endregion --> RibbonCommandOutputRouteLaneChanges


        // Route User Reports

        private void commandApplicationOpenRouteUserReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Routes whose network input data is not compatible are dropped here without notice.
            var selectedRoutes = GetSelectedRoutesForOutput().Where(r => r.Network.IsInputDataCompatible);

            var selectedTemplates = UserReportTemplateManager.Instance.DataContainer.RouteUserReportTemplateObservableCollection.Where(t => t.IsSelected);

            if (!selectedTemplates.Any())
            {
                On_RouteUserReportDropDownOpen(ribbonButtonOpenRouteUserReport, null);
                return;
            }

            // The output-version consistency check applies only when every selected template uses
            // creation option 0. A mix of creation options skips it.
            if (selectedTemplates.All(t => t.UserReportCreationOption == 0) && !selectedRoutes.All(r => HasConsistentOutputVersion(r, selectedRoutes)))
            {
                showErrorMessage(TryFindResource("reportInconsistentOutputVersionsMessage") as string);
                return;
            }

            if (CheckAndConfirmFolderSelection())
            {
                var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                TabItemsManager.OpenReports(() => OpenRouteUserReports(selectedRoutes, selectedTemplates, activeTabGroup));
            }
        }

        private void commandApplicationOpenRouteUserReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            bool canExecute = false;

            if (CheckLicence() && Project != null && Project.HasNetworks)
            {
                var selectedRoutes = MainWindow.NetworkProjectPane.SelectedRoutesForOutputReports.Where(r => r.Network != null);

                // Every distinct network must pass the site-count check and have a non-vehicle
                // type; the ternary yields false for any network that fails the count.
                if (selectedRoutes.Any() && selectedRoutes.Select(r => r.Network).Distinct().All(n => n.NetworkSites.Count.Within(2, int.MaxValue, false) ? n.NetworkType.NotVehicle() : false))
                {
                    var compatibleRoutes = selectedRoutes.Where(r => r.Network.IsInputDataCompatible);

                    if (compatibleRoutes.Any())
                    {
                        var route = compatibleRoutes.FirstOrDefault();
                        if (route != null)
                        {
                            var routeSummaryOption = route.RouteSummaryOption;
                            // Enabled only when all compatible routes share the first route's
                            // summary option.
                            canExecute = compatibleRoutes.All(r => r.RouteSummaryOption == routeSummaryOption);
                        }
                    }
                }
            }

            // Stays false if the licence check fails or the project is null or has no networks.
            e.CanExecute = canExecute;
        }
    }
}
