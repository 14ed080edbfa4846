/*
 * Saves the network configuration dialog's edits and prepares the dialog when it loads. On accept,
 * the method removes tab items for routes queued for deletion and saves the configuration. It then
 * stores zone connections for assign networks and recalculates map-view selection. Next it copies
 * each canvas link's drawing order back onto its leg connection, runs the base accept and
 * refreshes main-window views. Finally it warns if either of two signal-offset checks fails. On
 * load, the dialog hides the minimize button, sizes the template grid, loads the configuration and
 * resets the assign-network tracking collections. The site input command finds the site behind the
 * clicked item and opens its input dialog.
 */
#region using
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using static AlroVex.SI.UI.Classes.UserSettingsManager;
using System.Text.Json;
using static AlroVex.SI.UI.Classes.TabItemsManager;
using System.Collections.Immutable;
using System.Linq;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Data;
#endregion

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkConfigurationDialog.xaml
    /// </summary>
    public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        #region dialog

        protected override void DoAcceptChanges()
        {
            // Read before anything is saved, so the display refresh near the end uses the
            // minor-edit flag as it stood when the user accepted.
            bool isMinorEdit = DialogEdited_Minor;

            if (Configuration.RoutesToDeleteOnSave.Any())
            {
                TabItemsManager tabItemsManager = (Application.Current.MainWindow as MainWindow)?.TabItemsManager;
                if (tabItemsManager != null && Configuration.RoutesToDeleteOnSave != null)
                {
                    foreach (Route route in Configuration.RoutesToDeleteOnSave)
                        tabItemsManager.RemoveRouteTabItems(route);
                }
            }

            // Captured before SaveChanges, so the map-view branch below depends on whether the
            // network had sites before saving.
            bool hasSites = Network.NetworkSites.Any();
            Configuration.SaveChanges();
            if (AssignScheme != null && IsAssignNetwork) SaveZoneConnections();

            // A network with sites stays selected in map view only if every site has location
            // data. A network without sites is selected only when no network with complete
            // location data is selected and this one's location check passes.
            if (hasSites)
            {
                if (!Network.AllSitesHaveLocationData) Network.IsSelectedInMapView = false;
            }
            else
            {
                bool otherNetworkSelected = Network.Project.AllNetworks.Any(n => n.IsSelectedInMapView && n.AllSitesHaveLocationData);
                Network.IsSelectedInMapView = !otherNetworkSelected && Network.AllSitesHaveLocationData;
            }

            InitiateNetworkSiteData(null, false);

            if (dialog.DialogEdited) Configuration.ModifyCoordinationOption();

            // Null falls back to the dialog's network; canvas link order is copied onto the leg
            // connections before the base accept runs.
            resetZIndexes(null);
            base.DoAcceptChanges();

            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;
            mainWindow.TabItemsManager.RemoveOrphanedNetworkSiteOutputTabItems();

            if (Configuration.RoutesToDeleteOnSave != null)
            {
                foreach (Route route in Configuration.RoutesToDeleteOnSave)
                    mainWindow.TabItemsManager.RemoveRouteTabItems(route);
            }

            mainWindow.TreeViewNetworks.NotifySelectedItemEnhancedChanged();
            MainWindow.ApplicationRefreshListboxSitesCommand.Execute(null, Application.Current.MainWindow);

            if (isMinorEdit)
                ((MainWindow)Application.Current.MainWindow).TabItemsManager.RefreshAllNetworkAndRouteDisplays(Network);

            // Both checks only warn, after the changes are already saved. A failed reference-site
            // check returns early, so the route priority check and its warning are skipped.
            if (!Network.ValidateSignalOffsetPrimaryRouteRefSite())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyNetworkNoReferenceSite") as string,
                    TryFindResource("msgboxtextNetworkTimingWarningCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!Network.ValidateSignalOffsetRoutePriorityOrder())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyNetworkRoutePriorityOrder") as string,
                    TryFindResource("msgboxtextNetworkTimingWarningCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            const long WS_MINIMIZEBOX = 0x00020000L;

            // Change the window style to not show a minimize button
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // -16 is the Win32 GWL_STYLE index; clearing the WS_MINIMIZEBOX bit in the current
            // style removes the minimize button.
            long X = GetWindowLong(hwnd, -16);
            SetWindowLong(hwnd, -16, (int)(X & ~WS_MINIMIZEBOX));

            // The template is applied by the time Loaded fires, so the named grid can be looked up
            // here.
            Grid g = (Grid)Template.FindName("rootGrid", this);
            g.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            g.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            // The configuration is loaded first; the site list visibility below is decided from
            // SiteListItems afterward.
            Configuration.Load(null, IsAssignNetwork);

            // An empty site list shows the note in place of the tree view.
            if (SiteListItems.Any())
            {
                txtNoSiteNote.Visibility = Visibility.Collapsed;
                treeViewSiteList.Visibility = Visibility.Visible;
            }
            else
            {
                txtNoSiteNote.Visibility = Visibility.Visible;
                treeViewSiteList.Visibility = Visibility.Collapsed;
            }

            if (AssignScheme != null)
            {
                if (IsAssignNetwork && configurationControl != null)
                {
                    // For assign networks, each load starts the added-item collections empty and
                    // blocks new zone links before the connector coordinates are recalculated.
                    configurationControl.NewAddedLinks = [];
                    configurationControl.NewAddedSites = [];
                    configurationControl.NewAddedZones = [];
                    configurationControl.NewAddedZoneConnections = [];
                    configurationControl.IsDisableNewZoneLinks = true;
                    configurationControl.ManualRefreshZoneConnectorCoordinates();
                }
            }
        }

        private void commandNetworkSiteInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            enumInputDialogs inputDialog = enumInputDialogs.Unknown;
            Site site = null;

            // A parameter that is not an input-dialog value ends the command with no action.
            if (e.Parameter is not enumInputDialogs parameter) return;
            inputDialog = parameter;

            // The site comes from a list box item's content or from a site control's configuration
            // site; any other source leaves it null, and the command returns.
            if (e.OriginalSource is ListBoxItem listBoxItem)
            {
                if (listBoxItem.Content is NetworkConfigurationSite configurationSite) site = configurationSite.Site;
            }
            else if (e.OriginalSource is SiteControl patternSite)
            {
                NetworkConfigurationSite configurationSite = patternSite.ConfigurationSite;
                if (configurationSite is not null) site = configurationSite.Site;
            }

            if (site is null || !site.IsInputDataCompatible) return;

            // With confirmation enabled, the dialog opens only on YES. The "show again" choice is
            // stored whatever the answer, so unticking it makes later commands open the dialog
            // directly.
            if (UserOptions.Show_do_you_want_to_save_confirmation)
            {
                if (showConfirmMessage("msgboxtextOpenInputDialogFromNetworkPaneConfirmMessage",
                    out bool showConfirmation) == GeneralPurposeModelDialog.DlgResults.YES)
                {
                    ShowSiteInputDialog(site, inputDialog);
                }
                UserOptions.Show_do_you_want_to_save_confirmation = showConfirmation;
                return;
            }

            ShowSiteInputDialog(site, inputDialog);
        }
        #endregion

        /// <summary>
        /// The drawing order and short-section flag of each drawn link go back to the leg
        /// connection it draws (in either leg direction).
        /// </summary>
        private void resetZIndexes(Network network = null)
        {
            if (network == null) network = Network;

            // This query is lazy and is enumerated again for each link by FirstOrDefault below.
            var connections = network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));

            foreach (var link in configurationControl.canvas.Children.OfType<NetworkLink>())
            {
                // && binds tighter than ||, so either direction matches. For example, a link with
                // approach A and exit B matches a connection whose first leg is B and whose second
                // leg is A.
                var connection = connections.FirstOrDefault(c => c.NetworkLeg1.Leg == link.ApproachLeg && c.NetworkLeg2.Leg == link.ExitLeg || c.NetworkLeg2.Leg == link.ApproachLeg && c.NetworkLeg1.Leg == link.ExitLeg);
                // Only the first matching connection is updated; links with no matching connection
                // change nothing.
                if (connection != null)
                {
                    connection.ZIndex = link.ZIndex;
                    connection.IsShortNetworkSection = link.IsShortNetworkSection;
                }
            }
        }
    }
}
