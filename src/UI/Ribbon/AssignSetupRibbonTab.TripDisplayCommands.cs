/*
 * Handles ribbon commands that open trip matrix, GA trip and fixed-path displays for the assign
 * networks selected in the main window's network pane. Each drop-down handler closes its split
 * button's drop-down at once and, when the scheme data has a volume bin, shows a modal settings
 * dialog owned by the main window. When that dialog is accepted, the handler reloads the matching
 * open displays and then calls its Executed handler with null arguments. Those Executed handlers
 * read the user's selected movement classes for a report ID and open standard report tabs inside
 * TabItemsManager.OpenReports. The CanExecute handlers all defer to CheckAssignNetworkCanExecute.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for AssignSetupRibbonTab.xaml
    /// </summary>
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        #region Mimevia Intersection Report Actions

        /// <summary>
        /// Opening the drop-down does not show a menu; the drop-down is closed immediately and the
        /// settings dialog is shown in its place.
        /// </summary>
        private void On_TripMatrixDropDownOpen(object sender, EventArgs e)
        {
            ((RibbonSplitButtonEx)sender).IsDropDownOpen = false;

            // Only the first selected network configures the dialog, even when several are
            // selected; with none selected, scheme is null and nothing is shown.
            var selectedNetwork = MainWindow.NetworkProjectPane.SelectedAssignNetworks.FirstOrDefault();
            var scheme = selectedNetwork?.AssignScheme;

            // A missing scheme, or a scheme without a volume bin, leaves the dialog unshown.
            if (scheme?.VolumeBin != null)
            {
                // The dialog lists the sites of the scheme's own network in its sorted order.
                var ok = new TripMatrixDialog
                {
                    Sites = scheme.Network.SortedNetworkSites.Select(nw => nw.Site),
                    AssignScheme = scheme,
                    Owner = MainWindow
                };
                ok.ShowDialog();
                // DialogResult is a nullable bool, so a cancelled or closed dialog (false or null)
                // skips both the reload and the report opening.
                if (ok.DialogResult == true)
                {
                    TabItemsManager.ReloadTripMatrixReports();
                    // Passing null arguments takes the branch that opens a report for every
                    // selected scheme, not only the one used to configure the dialog.
                    commandTripMatrix_Executed(sender, null);
                }
            }
        }

        private void commandTripMatrix_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // ToList evaluates the selection once, so every tab opened in the loop below receives
            // the same list.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                                                             .Where(mc => mc.ReportID == 413 && mc.IsSelected)
                                                             .Select(mc => mc.MC_class)
                                                             .ToList();

            // Only a call without a parameter opens reports; a command carrying any parameter does
            // nothing here.
            if (e is null || e.Parameter is null)
            {
                var standardReportOption = 7;

                TabItemsManager.OpenReports(() =>
                {
                    // Networks without a scheme are skipped, so with three selected networks of
                    // which two have schemes, two report tabs are shown or created.
                    foreach (var assignScheme in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null).Select(n => n.AssignScheme))
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 413, assignScheme, Project, selectedMovementClasses);
                });
            }
        }
        private void commandGATripDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The GA trip and fixed-path displays are both enabled by the same assign-network
            // check.
            e.CanExecute = CheckAssignNetworkCanExecute();
        }
        private void commandFixedPathsDisplay_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignNetworkCanExecute();
        }
        private void commandAssignNetworkInputSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Every selected network gets its input summary tab, with no check on whether it has a
            // scheme.
            TabItemsManager.OpenReports(() =>
            {
                foreach (Network n in MainWindow.NetworkProjectPane.SelectedAssignNetworks)
                    TabItemsManager.ShowOrCreate<NetworkInputTabItem>(n, true);
            });
        }

        private void commandAssignNetworkInputSummary_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignNetworkCanExecute();
        }
        private void On_GATripDisplayDropDownOpen(object sender, EventArgs e)
        {
            ((RibbonSplitButtonEx)sender).IsDropDownOpen = false;
            var selectedNetwork = MainWindow.NetworkProjectPane.SelectedAssignNetworks.FirstOrDefault();
            var scheme = selectedNetwork?.AssignScheme;

            if (scheme?.VolumeBin != null)
            {
                // Unlike the trip matrix dialog, the sites come from the site pane's selection
                // rather than from the scheme's network.
                var ok = new GATripsSettingsDialog
                {
                    Sites = MainWindow.SiteProjectPane.SelectedSites,
                    AssignScheme = scheme,
                    Owner = MainWindow
                };

                ok.ShowDialog();
                if (ok.DialogResult == true)
                {
                    TabItemsManager.ReloadGATripDisplays();

                    commandGATripDisplay_Executed(sender, null);
                }
            }
        }
        private void commandGATripDisplay_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Left as a deferred query, so the selected classes are read from the user settings
            // each time it is enumerated rather than at this point.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                                                             .Where(mc => mc.ReportID == 404 && mc.IsSelected)
                                                             .Select(mc => mc.MC_class);

            // A null event argument comes from the drop-down handler above once its dialog is
            // accepted, and opens every selected scheme's report.
            if (e is null)
            {
                var standardReportOption = 7;

                TabItemsManager.OpenReports(() =>
                {
                    foreach (var scheme in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null).Select(n => n.AssignScheme))
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 404, scheme, Project, selectedMovementClasses);
                });

                return;
            }

            // A command with no parameter behaves like the null-argument call; a parameter that is
            // neither a scheme nor "-1" passes both checks below and opens nothing.
            if (e.Parameter is null)
            {
                var standardReportOption = 7;

                TabItemsManager.OpenReports(() =>
                {
                    foreach (var scheme in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null).Select(n => n.AssignScheme))
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 404, scheme, Project, selectedMovementClasses);
                });

                return;
            }

            // A scheme parameter opens the display of that scheme only.
            if (e.Parameter is AssignScheme assignScheme && assignScheme is not null)
            {
                var standardReportOption = 7;

                TabItemsManager.OpenReports(() =>
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 404, assignScheme, Project, selectedMovementClasses);
                });

                return;
            }
            else if (e.Parameter.Equals("-1"))  //from command e.Parameter is set to "-1"
            {
                // The command source must be the enhanced report viewer; any other source ends the
                // call without opening a report.
                var container = e.Source as FlowDocumentScrollViewerEnhanced;

                var standardReportOption = 7;

                if (container is null)
                    return;

                // The scheme is taken from the report tab hosting the viewer, so the display for
                // that same scheme is shown or created; without a hosting tab or scheme nothing
                // opens.
                var parent = container.FindAncestor<StandardReportTabItem>();

                AssignScheme parentScheme = null;

                if (parent is not null)
                    parentScheme = parent.AssignScheme;

                if (parentScheme is not null)
                {
                    TabItemsManager.OpenReports(() =>
                    {
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>(standardReportOption, 404, parentScheme, Project, selectedMovementClasses);
                    });
                }

                return;
            }
        }

        void On_FixedPathsDisplayDropDownOpen(object sender, EventArgs e)
        {
            ((RibbonSplitButtonEx)sender).IsDropDownOpen = false;

            // Unlike the other two drop-downs, the schemes of all selected networks go to the
            // dialog, not only the first.
            var assignSchemes = MainWindow.NetworkProjectPane.SelectedAssignNetworks.Select(n => n.AssignScheme);

            if (assignSchemes.Any())
            {
                // The dialog opens only when each selected scheme has a volume bin.
                if (assignSchemes.All(s => s.VolumeBin != null))
                {
                    var ok = new InputFixedPathsDialog
                    {
                        AssignSchemes = assignSchemes,
                        Owner = MainWindow
                    };

                    ok.ShowDialog();
                    if (ok.DialogResult == true)
                    {
                        TabItemsManager.ReloadFixedPathDisplays();

                        // Like the other two drop-downs, the Executed handler is called with null
                        // arguments after the dialog is accepted.
                        commandFixedPathsDisplay_Executed(sender, null);
                    }
                }
            }
        }

        #endregion
    }
}
