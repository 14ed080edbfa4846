/*
 * Defines the route output ribbon tab's routed commands and the handlers for its split buttons'
 * drop-down parts. Each handler closes the drop-down at once, reads the routes selected for
 * output, and shows a modal options dialog owned by the main window. If the user confirms, it
 * calls the matching command's execute handler directly, with null event args. The only state the
 * handlers share is the selected-routes source and the main window used as the dialog owner.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;


using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using Microsoft.Extensions.DependencyInjection;



namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for RouteOutputRibbonTab.xaml
    /// </summary>
    public partial class RouteOutputRibbonTab : BaseSIRibbonTab
    {

        #region Commands

        /// <summary>
        /// The static constructor runs once, before the first instance is made or any static member
        /// is used, so these command objects exist before XAML bindings or command handlers refer
        /// to them.
        /// </summary>
        static RouteOutputRibbonTab()
        {
            // Each RoutedUICommand takes display text, a name, and the owner type; the owner type
            // ties the command to this tab for routing.
            RouteSummaryCommand = new RoutedUICommand("Route Summary", "RouteSummary", typeof(RouteOutputRibbonTab));
            RoutePerformanceCommand = new RoutedUICommand("Route Performance", "RoutePerformance", typeof(RouteOutputRibbonTab));
            RouteApproachDisplayCommand = new RoutedUICommand("Route Approach Display", "RouteApproachDisplay", typeof(RouteOutputRibbonTab));
            RouteLaneDisplayCommand = new RoutedUICommand("Route Lane Display", "RouteLaneDisplay", typeof(RouteOutputRibbonTab));
            RouteMovementDisplayCommand = new RoutedUICommand("Route Movement Display", "RouteMovementDisplay", typeof(RouteOutputRibbonTab));
            RouteMidblockFlowsDisplayCommand = new RoutedUICommand("Route Midblock Flows Display", "RouteMidblockFlowsDisplay", typeof(RouteOutputRibbonTab));
            RouteFlowsDisplayCommand = new RoutedUICommand("Route Flows Display", "RouteFlowsDisplay", typeof(RouteOutputRibbonTab));
            RouteLaneFlowsDisplayCommand = new RoutedUICommand("Route Lane Flows Display", "RouteLaneFlowsDisplay", typeof(RouteOutputRibbonTab));
            RouteLaneChangesDisplayCommand = new RoutedUICommand("Route Lane Changes Display", "RouteLaneChangesDisplay", typeof(RouteOutputRibbonTab));
            // The display text is "Time-Distance" and the name is "timeDistance".
            RouteTimeDistanceCommand = new RoutedUICommand("Time-Distance", "timeDistance", typeof(RouteOutputRibbonTab));
            // A plain RoutedCommand carries only a name and owner type, with no display text,
            // unlike the other commands here.
            ApplicationOpenRouteUserReportCommand = new RoutedCommand("OpenRouteUserReport", typeof(RouteOutputRibbonTab));
            RouteLaneUtilisationDisplayCommand = new RoutedUICommand("Route Lane Utilisation Display", "RouteLaneUtilisationDisplay", typeof(RouteOutputRibbonTab));
        }

        #endregion
        #region Supporting Messageboxes

        private void showWarningMessage(string msg)
        {
            // TryFindResource searches the resource tree for the caption key, and the "as string"
            // cast yields a null caption if the key is missing or not a string.
            MessageBox.Show(msg, (TryFindResource("msgboxtextMovementDisplayWarningCaption") as string), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private void showErrorMessage(string msg)
        {
            // Uses the same lookup as the warning box but with its own caption key and an error
            // icon.
            MessageBox.Show(msg, (TryFindResource("msgboxtextOutputDataInconsistentCaption") as string), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #endregion
        #region Route Output Handling

        #region Route Summary Handling


        /// <summary>
        /// Opening the drop-down part does not show a menu; it shows this route's options dialog
        /// instead.
        /// </summary>
        private void On_RouteSummaryDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            // The selection is read when the drop-down opens, so the dialog reflects the routes
            // chosen at that moment.
            var selectedRoutes = GetSelectedRoutesForOutput();
            // Setting Owner keeps the dialog modal over the main window and centred with it.
            var dlg = new RouteSummaryDialog { Routes = selectedRoutes, Owner = MainWindow };

            // ShowDialog returns bool?, and comparing with true treats both false and null as
            // cancel, so closing the dialog without confirming produces no output.
            if (dlg.ShowDialog() == true)
            {
                // The execute handler is called directly with null args, so it must not read its
                // ExecutedRoutedEventArgs.
                commandRouteSummary_Executed(sender, null);
            }
        }

        #endregion
        #region Route Performance Handling


        /// <summary>
        /// Follows the same close, select, dialog, execute pattern as the route summary handler.
        /// </summary>
        private void On_RoutePerformanceDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteTravelPerformanceDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRoutePerformance_Executed(sender, null);
            }
        }

        #endregion
        #region Time Distance Handling


        /// <summary>
        /// Time-distance output also goes through the same pattern, using its own dialog.
        /// </summary>
        private void On_TimeDistanceDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteTimeDistanceDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandTimeDistance_Executed(sender, null);
            }
        }

        #endregion
        #region Route Approach Display Handling


        private void On_RouteApproachDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteApproachDisplaysDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRouteApproachDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Route Lane Display Handling


        /// <summary>
        /// The "as" cast fails with a NullReferenceException if the sender is not a
        /// RibbonSplitButton, as in every handler here.
        /// </summary>
        private void On_RouteLaneDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteLaneDisplaysDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRouteLaneDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Route Movement Display Handling


        /// <summary>
        /// Movement display options are confirmed before the movement display command runs.
        /// </summary>
        private void On_RouteMovementDisplayDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteMovementDisplaysDialog { Routes = selectedRoutes, Owner = MainWindow };
            if (dlg.ShowDialog() == true)
            {
                commandRouteMovementDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Midblock Flows Display Handling


        /// <summary>
        /// Gathers the selected routes before building the midblock flows dialog.
        /// </summary>
        private void On_RouteMidblockFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;
            var selectedRoutes = GetSelectedRoutesForOutput();

            var dlg = new RouteMidblockFlowsDialog { Routes = selectedRoutes, Owner = MainWindow };
            if (dlg.ShowDialog() == true)
            {
                commandRouteMidblockFlowsDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Flow Handling


        /// <summary>
        /// The movement flows dialog feeds the route flows display command.
        /// </summary>
        private void On_RouteFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteMovementFlowsDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRouteFlowsDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Lane Flow Handling


        /// <summary>
        /// Lane flows use their own dialog and execute handler.
        /// </summary>
        private void On_RouteLaneFlowsDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteLaneFlowsDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRouteLaneFlowsDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region Lane Change Handling



        /// <summary>
        /// Lane changes follow the same confirm-then-execute pattern.
        /// </summary>
        private void On_RouteLaneChangesDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var selectedRoutes = GetSelectedRoutesForOutput();
            var dlg = new RouteLaneChangesDialog { Routes = selectedRoutes, Owner = MainWindow };

            if (dlg.ShowDialog() == true)
            {
                commandRouteLaneChangesDisplay_Executed(sender, null);
            }
        }

        #endregion
        #region User Report Handling


        /// <summary>
        /// The user report handler invokes the application-level open-report handler rather than a
        /// display command.
        /// </summary>
        private void On_RouteUserReportDropDownOpen(object sender, EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            // The selection is typed explicitly as IEnumerable<Route>, the type the dialog's
            // Routes property is assigned here.
            IEnumerable<Route> selectedRoutes = GetSelectedRoutesForOutput();

            var dlg = new RouteUserReportDialog { Routes = selectedRoutes, Owner = MainWindow };
            if (dlg.ShowDialog() == true)
            {
                // Only a confirmed dialog opens the user report.
                commandApplicationOpenRouteUserReport_Executed(sender, null);
            }
        }

        #endregion
        #endregion
    }
}
