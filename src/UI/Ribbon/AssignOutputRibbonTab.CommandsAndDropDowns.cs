/*
 * Defines the routed UI commands for the assignment output ribbon tab and the handlers that turn a
 * split button's drop-down opening into a modal dialog. Most dialog handlers close the drop-down,
 * collect the assign schemes of the selected assign networks that have output, and show the dialog
 * owned by the main window. On OK they reload the matching display tabs through TabItemsManager
 * and then call this tab's execute handler for that display. The user report handler filters
 * networks instead and, on OK, executes the user report command.
 */
namespace AlroVex.SI.UI.Ribbon
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Ribbon;
    using System.Windows.Input;
    using AlroVex.SI.UI.Windows.AssignWindows;
    using AlroVex.SI.Utilities;

    public partial class AssignOutputRibbonTab
    {
        /// <summary>
        /// The static constructor runs once, before any instance is created or static member is
        /// used, so every command exists before anything binds to it; each takes a display label, a
        /// command name and this tab as its owner type.
        /// </summary>
        static AssignOutputRibbonTab()
        {
            AssignSummaryCommand = new RoutedUICommand("Assign Summary", "AssignSummary", typeof(AssignOutputRibbonTab));
            AssignTripSummaryCommand = new RoutedUICommand("Assign Trip Summary", "AssignTripSummary", typeof(AssignOutputRibbonTab));
            AssignTripPerformanceCommand = new RoutedUICommand("Assign Trip Performance", "AssignTripPerformance", typeof(AssignOutputRibbonTab));
            AssignApproachDisplaysCommand = new RoutedUICommand("Assign Approach Displays", "AssignApproachDisplays", typeof(AssignOutputRibbonTab));
            AssignLaneDisplaysCommand = new RoutedUICommand("Assign Lane Displays", "AssignLaneDisplays", typeof(AssignOutputRibbonTab));
            AssignMovementDisplaysCommand = new RoutedUICommand("Assign Movement Displays", "AssignMovementDisplays", typeof(AssignOutputRibbonTab));
            AssignODPathsCommand = new RoutedUICommand("Assign O-D Paths Display", "AssignODPathsDisplay", typeof(AssignOutputRibbonTab));
            AssignFixedRouteFlowsCommand = new RoutedUICommand("Assign O-D Path Demands Display", "AssignFixedRouteFlowsDisplay", typeof(AssignOutputRibbonTab));
            AssignOpenUserReportCommand = new RoutedUICommand("Assign User Report", "OpenAssignUserReport", typeof(AssignOutputRibbonTab));
        }

        /// <summary>
        /// Handles the split button's drop-down opening, so the sender is expected to be a
        /// RibbonSplitButton; the drop-down is closed first so it does not stay open behind the
        /// modal dialog.
        /// </summary>
        private void OpenAssignApproachDisplayDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var sel = MainWindow.NetworkProjectPane.SelectedAssignNetworks;

            // The query is deferred, so it is evaluated when the dialog enumerates it; networks
            // without a scheme or without output are skipped, and an empty selection gives an
            // empty sequence.
            AssignApproachDisplayDialog dlg = new()
            {
                AssignSchemes = from n in sel where n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme select n.AssignScheme
            };
            dlg.Owner = MainWindow;
            dlg.ShowDialog();

            // DialogResult is a nullable bool, so a cancel or a plain close (false or null)
            // returns without reloading anything.
            if (dlg.DialogResult != true)
                return;

            // The reload comes before the execute handler so that the handler works from the
            // display list the dialog just changed.
            TabItemsManager.ReloadAssignApproachDisplays();
            commandAssignApproachDisplays_Executed(sender, null);

            // Drops the dialog's reference to the scheme query once the displays have been
            // refreshed.
            dlg.AssignSchemes = null;
        }
        
        /// <summary>
        /// Same flow as the approach display dialog, for lane displays.
        /// </summary>
        private void OpenAssignLaneDisplayDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var sel = MainWindow.NetworkProjectPane.SelectedAssignNetworks;

            AssignLaneDisplayDialog dlg = new AssignLaneDisplayDialog
            {
                AssignSchemes = from n in sel where n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme select n.AssignScheme
            };
            dlg.Owner = MainWindow;
            dlg.ShowDialog();

            if (dlg.DialogResult != true)
                return;

            TabItemsManager.ReloadAssignLaneDisplays();
            commandAssignLaneDisplays_Executed(sender, null);

            dlg.AssignSchemes = null;
        }
        
        /// <summary>
        /// Same flow as the approach display dialog, for movement displays.
        /// </summary>
        private void OpenAssignMovementDisplayDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var sel = MainWindow.NetworkProjectPane.SelectedAssignNetworks;

            AssignMovementDisplayDialog dlg = new AssignMovementDisplayDialog
            {
                AssignSchemes = from n in sel where n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme select n.AssignScheme
            };
            dlg.Owner = MainWindow;
            dlg.ShowDialog();

            if (dlg.DialogResult != true)
                return;

            TabItemsManager.ReloadAssignMovementDisplays();
            commandAssignMovementDisplays_Executed(sender, null);

            dlg.AssignSchemes = null;
        }

        private void OpenFixedRouteFlowsDialog(object sender)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            var sel = MainWindow.NetworkProjectPane.SelectedAssignNetworks;

            FixedRouteFlowsOutputDialog dlg = new FixedRouteFlowsOutputDialog
            {
                AssignSchemes = from n in sel where n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme select n.AssignScheme
            };
            dlg.Owner = MainWindow;
            dlg.ShowDialog();

            if (dlg.DialogResult != true)
                return;

            // An accepted dialog with an empty FixedRouteSource leaves the displays unchanged; for
            // example, zero entries skips both the reload and the execute call.
            if (dlg.FixedRouteSource.Count > 0)
            {
                TabItemsManager.ReloadFixedRouteFlowDisplays();
                commandAssignFixedRouteFlows_Executed(sender, null);
            }

            dlg.AssignSchemes = null;
        }

        /// <summary>
        /// Each drop-down open event is used only to launch a dialog, so the split button's
        /// drop-down acts as a trigger rather than a menu.
        /// </summary>
        void On_AssignTripSummaryDropDownOpen(object sender, System.EventArgs e) { OpenTripSummaryDialog(sender); }
        void On_AssignTripPerformanceDropDownOpen(object sender, System.EventArgs e) { OpenTripPerformanceDialog(sender); }
        void On_AssignApproachDisplayDropDownOpen(object sender, System.EventArgs e) { OpenAssignApproachDisplayDialog(sender); }
        void On_AssignLaneDisplayDropDownOpen(object sender, System.EventArgs e) { OpenAssignLaneDisplayDialog(sender); }
        void On_AssignMovementDisplayDropDownOpen(object sender, System.EventArgs e) { OpenAssignMovementDisplayDialog(sender); }
        void On_ODPathsDisplayDropDownOpen(object sender, System.EventArgs e) { OpenODPathsDialog(sender); }
        void On_FixedRouteFlowsDisplayDropDownOpen(object sender, System.EventArgs e) { OpenFixedRouteFlowsDialog(sender); }
        /// <summary>
        /// Marking the mouse-up handled stops it from routing on to the button's own click handling
        /// before the dialog opens.
        /// </summary>
        void ribbonButtonAssignODPaths_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            OpenODPathsDialog(sender);
        }
        
        /// <summary>
        /// OpenFixedRouteFlowsDialog casts the sender to RibbonSplitButton, so this handler expects
        /// to be attached to a split button.
        /// </summary>
        void ribbonButtonAssignFixedRouteFlows_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            OpenFixedRouteFlowsDialog(sender);
        }
        
        /// <summary>
        /// Only networks that have output, compatible input data, at least one site and the Assign
        /// network type are offered; Owner is set in the initializer, before ShowDialog.
        /// </summary>
        void On_AssignUserReportDropDownOpen(object sender, System.EventArgs e)
        {
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            AssignUserReportDialog dlg = new AssignUserReportDialog
            {
                Networks = from n in MainWindow.NetworkProjectPane.SelectedNetworks where n.HasNetworkOutput && n.IsInputDataCompatible && n.NetworkSites.Count > 0 && n.NetworkType.In(AlroVex.SI.Resources.enumSINetworkTypes.Assign) select n,
                Owner = MainWindow
            };
            dlg.ShowDialog();

            // On OK the command is executed with the sender as its parameter and a null target,
            // which WPF resolves to the element that has keyboard focus.
            if (dlg.DialogResult != true)
                return;

            // Open an assign report here
            AssignOpenUserReportCommand.Execute(sender, null);
        }
    }
}
