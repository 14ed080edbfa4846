/*
 * Sets up the network configuration dialog when it loads and handles its bring-to-front command
 * for links and site controls drawn on the configuration canvas. A helper copies each canvas
 * link's stacking order and short-section flag back onto the matching connection in a network. The
 * methods share the canvas children of configurationControl, and each bring-to-front edit sets
 * DialogEdited_Minor. On load, selection mode is switched on before Configuration.Load, and in
 * merge mode the selection is refreshed only after the load.
 */
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for AddSubnetworkToNetworkConfigurationDialog.xaml
    /// </summary>
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// When no network is passed, the dialog's own Network is used. Each link is matched to a
        /// connection with ==, and only matched connections take the link's ZIndex and
        /// IsShortNetworkSection.
        /// </summary>
        private void resetZIndexes(Network network = null)
        {
            if (network is null)
                network = Network;

            // This query is deferred, so it is walked again by Any and by each FirstOrDefault: n
            // links against m connections cost up to n×m comparisons.
            var connections = network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnections));
            var links = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
            // If the canvas has no links or the network has no connections, nothing is changed.
            if (!links.Any()) return;
            if (!connections.Any()) return;

            foreach (var link in links)
            {
                var connection = connections.FirstOrDefault(c => c == link.ConfigurationLink.Connection);

                // Links whose connection is not in this network are skipped, so a
                // passed-in network only takes values for its own connections.
                if (connection is null) continue;
                connection.ZIndex = link.ZIndex;
                connection.IsShortNetworkSection = link.IsShortNetworkSection;
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // clear WS_MINIMIZEBOX from the window style
            var hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // The style is held as a long so that masking with the complement of 131072L clears
            // only that bit and keeps every other bit. The result is then cast back to int for
            // SetWindowLong.
            long windowFlag = GetWindowLong(hwnd, -16);
            SetWindowLong(hwnd, -16, (int)(windowFlag & (~131072L)));

            var grid = (Grid)this.Template.FindName("rootGrid", this);
            // The first column takes all remaining width, and the second is fixed at 5 pixels.
            grid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            grid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);

            // Set before the load, so the layout gives the network's sites and links this
            // dialog's own menus, whose commands the dialog binds.
            if (configurationControl is not null)
            {
                configurationControl.IsNetworkSelectionMode = true;
            }
            Configuration.Load(null);

            if (Configuration.IsMergeNetworksMode)
            {
                configurationControl.refreshSelection();
            }

            if (scrollViewer is not null)
            {
                // head off problems with negative canvas coordinates
                scrollViewer.ScrollToVerticalOffset(0);
            }
        }

        // Bring to front

        private void commandBringToFront_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The clicked link is left out of the link maximum, so clicking it again does not keep
            // raising its value. For example, if the highest site is 4 and the highest other link
            // is 6, the link gets 7. An empty list counts as 1, so the result is at least 2.
            if (e.Parameter is NetworkLink link)
            {
                var sites = configurationControl.canvas.Children.OfType<SiteControl>().ToList();
                var links = configurationControl.canvas.Children.OfType<NetworkLink>().Where(l => l != link).ToList();

                var maxSiteControlZIndex = sites.Any() ? sites.Max(s => s.ZIndexSiteControl) : 1;
                var maxLinkZIndex = links.Any() ? links.Max(c => c.ZIndex) : 1;

                var maxZIndex = Math.Max(maxSiteControlZIndex, maxLinkZIndex);
                link.ZIndex = maxZIndex + 1;
                // The configuration link gets the same value as the control, so the order is kept
                // with the configuration and not only in the drawing.
                link.ConfigurationLink.ZIndex = maxZIndex + 1;
                Panel.SetZIndex(link, link.ZIndex);
                configurationControl.RefreshLinks();
                DialogEdited_Minor = true;

                link.IsSelected = true;

                // The link is selected and its approach and exit lines are stroked pink to mark
                // it.
                link.approachLine.Stroke = Brushes.Pink;
                link.exitLine.Stroke = Brushes.Pink;
                return;
            }
            if (e.Parameter is SiteControl site)
            {
                // Here the site is left out of the site maximum, but every link is counted. For
                // example, other sites at 3 and links at 5 give the site 6.
                var sites = configurationControl.canvas.Children.OfType<SiteControl>().Where(s => s != site).ToList();
                var links = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
                // Link points whose leg belongs to this site are skipped, so only points anchored
                // at other sites are raised.
                var linkPoint1Controls = configurationControl.canvas.Children.OfType<NetworkLinkPoint1>().Where(p => p.ConfigurationLink.Leg1.Site != site.ConfigurationSite.Site).ToList();
                var linkPoint2Controls = configurationControl.canvas.Children.OfType<NetworkLinkPoint2>().Where(p => p.ConfigurationLink.Leg2.Site != site.ConfigurationSite.Site).ToList();

                var maxSiteControlZIndex = sites.Any() ? sites.Max(s => s.ZIndexSiteControl) : 1;
                var maxLinkZIndex = links.Any() ? links.Max(c => c.ZIndex) : 1;
                var maxZIndex = Math.Max(maxLinkZIndex, maxSiteControlZIndex);

                // send site control to front
                site.ZIndexSiteControl = maxZIndex + 1;
                site.ConfigurationSite.ZIndex = maxZIndex + 1;
                Panel.SetZIndex(site, maxZIndex + 1);

                // bring anchor controls for other site controls to the same level (so we can grab the link point)
                foreach (var linkControl in linkPoint1Controls)
                {
                    linkControl.ZIndex = maxZIndex + 1;
                    Panel.SetZIndex(linkControl, maxZIndex + 1);
                }
                foreach (var linkControl in linkPoint2Controls)
                {
                    linkControl.ZIndex = maxZIndex + 1;
                    Panel.SetZIndex(linkControl, maxZIndex + 1);
                }
                // Both branches mark the dialog as edited. A parameter that is neither a link nor
                // a site changes nothing.
                DialogEdited_Minor = true;
            }
        }
    }
}
