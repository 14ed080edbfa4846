/*
 * Ribbon commands open route standard reports as tabs: movement flow displays (307), lane flows
 * (311) and lane utilisation (312). Each Executed handler takes the routes selected for output,
 * works out which movement classes they can show and confirms the output folder. It then opens the
 * tabs inside the callback passed to TabItemsManager.OpenReports. When there is nothing to
 * produce, it opens the matching dropdown instead. The CanExecute handlers share
 * CheckRouteOutputCanExecute and copy its result onto their button's enabled state and text
 * colour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Classes;
using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for RouteOutputRibbonTab.xaml
    /// </summary>
    public partial class RouteOutputRibbonTab 
    {
        /// <summary>
        /// Opens one report 307 tab for each route, each selected display option and each class
        /// that is both selected for the route movements report and included in the selected
        /// routes.
        /// </summary>
        private void commandRouteFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedRoutes = GetSelectedRoutesForOutput();

            //Selected Movement Classes for Output (taken from corresponding reports)
            IEnumerable<int> selectedMovementClasses =
                UserSettingsManager.Options_StandardReportMCs.Where(
                    mc => mc.ReportID == Windows.NetworkWindows.ReportIDs.RouteMovements && mc.IsSelected).Select(mc => mc.MC_class);

            //Selected Report Options
            IEnumerable<Options_StandardReport> selectedOptions =
                UserSettingsManager.SortedRouteMovementFlowDisplayOptions.Where(s => s.IsSelected);

            //Classes to be output
            var includedMCClasses = selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();
            // The class list is switched only when every selected route has the same summary
            // option: 2 uses the approach-level list and 3 the site-level one, while mixed options
            // keep the default list. With no routes selected, All returns true, but the list stays
            // empty, so the dropdown opens.
            if (selectedRoutes.All(r => r.RouteSummaryOption == 2))
            {
                includedMCClasses =
                    selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionApproach).Distinct();
            }
            else if (selectedRoutes.All(r => r.RouteSummaryOption == 3))
            {
                includedMCClasses =
                    selectedRoutes.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionSite).Distinct();
            }

            // Output needs at least one class in both lists and at least one display option;
            // otherwise the flows dropdown is opened so the user can choose them.
            if (selectedMovementClasses.Intersect(includedMCClasses).Any() && selectedOptions.Any())
            {
                if (CheckAndConfirmFolderSelection())
                {
                    // Read once, before the callback, and passed to every ShowOrCreate call, so
                    // all tabs from this run go to the same group.
                    var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
                    // The reports are opened inside the callback given to OpenReports.
                    TabItemsManager.OpenReports(() =>
                    {
                        // The class and option queries above are deferred LINQ over the user
                        // settings, so they are enumerated here when the callback runs, and the
                        // intersection is rebuilt for each route and option.
                        foreach (var route in selectedRoutes)
                            foreach (var option in selectedOptions)
                                foreach (var mc in selectedMovementClasses.Intersect(includedMCClasses))
                                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 307, route, Project, 30700 + option.Option, mc, activeTabGroup);
                    });
                }
            }
            else
                On_RouteFlowsDropDownOpen(ribbonButtonRouteFlowsDisplay, null);
        }
        

        private void commandRouteFlowsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            // The button state is set here as well as through the command result, and a disabled
            // button is drawn grey.
            ribbonButtonRouteFlowsDisplay.IsEnabled = e.CanExecute;
            ribbonButtonRouteFlowsDisplay.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        /// <summary>
        /// Lane utilisation needs only a selected route, with no class or option choice.
        /// </summary>
        private void commandRouteLaneUtilisationDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedItems = GetSelectedRoutesForOutput();

            // With no route selected, the lane flows split button's dropdown is opened instead.
            if (selectedItems.Any())
            {
                if (CheckAndConfirmFolderSelection())
                {
                    var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                    // The lane utilisation report (312) of each route, for all classes (-3).
                    TabItemsManager.OpenReports(() =>
                    {
                        foreach (var route in selectedItems)
                            TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 312, route, Project, 0, -3, activeTabGroup);
                    });
                }
            }
            else
                On_RouteLaneFlowsDropDownOpen(ribbonButtonRouteLaneFlowsDisplaySplit, null);
        }

        
        private void commandRouteLaneUtilisationDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckRouteOutputCanExecute();
            ButtonRouteOutputDisplayLaneUtilisation.IsEnabled = e.CanExecute;
            ButtonRouteOutputDisplayLaneUtilisation.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }

        private void commandRouteLaneFlowsDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Lane flows follow the same class selection as the flow display, but with the report
            // 311 class settings and no display options.
            var selectedItems = GetSelectedRoutesForOutput();

            //Selected Movement Classes for Output (taken from corresponding reports)
            IEnumerable<int> selectedMovementClasses =
                UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 311 && mc.IsSelected).Select(mc => mc.MC_class);

            //Classes to be output
            var includedMCClasses = selectedItems.SelectMany(n => n.IncludedMCClassesWithAllMC).Distinct();
            if (selectedItems.All(r => r.RouteSummaryOption == 2))
            {
                includedMCClasses =
                    selectedItems.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionApproach)
                        .Distinct();
            }
            else if (selectedItems.All(r => r.RouteSummaryOption == 3))
            {
                includedMCClasses =
                    selectedItems.SelectMany(n => n.IncludedMCClassesWithAllMC_OutputOptionSite).Distinct();
            }

            // Only the class overlap is checked here, because this report takes no options.
            if (selectedMovementClasses.Intersect(includedMCClasses).Any())
            {
                if (CheckAndConfirmFolderSelection())
                {
                    var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

                    TabItemsManager.OpenReports(() =>
                    {
                        //Produce output
                        foreach (var route in selectedItems)
                            foreach (var mc in selectedMovementClasses.Intersect(includedMCClasses))
                                TabItemsManager.ShowOrCreate<StandardReportTabItem>(3, 311, route, Project, 0, mc, activeTabGroup);
                    });
                }
            }
            else
                On_RouteLaneFlowsDropDownOpen(ribbonButtonRouteLaneFlowsDisplaySplit, null);
        }

        private void commandRouteLaneFlowsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This shares the same check as the other route outputs, so all three buttons are
            // enabled or disabled together.
            e.CanExecute = CheckRouteOutputCanExecute();
            ribbonButtonRouteLaneFlowsDisplaySplit.IsEnabled = e.CanExecute;
            ribbonButtonRouteLaneFlowsDisplaySplit.Foreground = e.CanExecute ? Brushes.Black : Brushes.Gray;
        }
    }
}
