/*
 * Keeps the selection state of sites and subnetworks in step on the configuration canvas, caches
 * the currently selected sites and zones, and refreshes or wires up the link controls drawn there.
 * Selecting a site that belongs to a subnetwork spreads that site's selection state to every site
 * of the first subnetwork containing it. Selecting a subnetwork pushes its own state to its member
 * sites. Link controls and their two end points get matching context menu Opened and Closed
 * handlers, which the remove method takes off again.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for ConfigurationControl.xaml
    /// </summary>
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>, IAcceptsDropData<Network>,
        IAcceptsDropData<AssignSchemeZone>
    {
        /// <summary>
        /// Called with the control whose selection just changed; only NetworkConfigurationSite and
        /// NetworkConfigurationSubnetwork senders have any effect.
        /// </summary>
        public void performGroupSelection(object sender)
        {

            if (sender is NetworkConfigurationSite site)
            {
                // The clicked site's state is captured first, because the loop below also sets
                // IsSelected on this same site and every other member takes this value.
                var isSiteSelected = site.IsSelected;

                // First, if we are in subnetwork select mode, get the subnetwork - to subnetwork drag case
                var group = Configuration?.Subnetworks?.FirstOrDefault(anme =>
                (anme.Network.NetworkSites != null && anme.Network.NetworkSites.Select(ns => ns.Site).Contains(site.Site)));

                // Example: the first matching subnetwork holds sites A, B and C and B is selected,
                // so A, B and C in Configuration.Sites all end up with IsSelected true. Only the
                // first matching subnetwork is used if a site appears in several.
                if (group != null)
                {
                    foreach (var siteInSubnetwork in group.Network.NetworkSites.Select(ns => ns.Site))
                    {
                        // Member sites with no matching entry in Configuration.Sites are skipped.
                        var r = Configuration?.Sites?.Where(s => s.Site == siteInSubnetwork).FirstOrDefault();
                        if (r != null)
                            r.IsSelected = isSiteSelected;
                    }
                    return;
                }
                else if (IsNetworkSelectionMode)
                {
                    return;
                }
            }
            else if (sender is NetworkConfigurationSubnetwork group)
            {
                var isSubnetworkSelected = group.IsSelected;
                // A subnetwork without a site list leaves every site unchanged.
                if (group.Network.NetworkSites == null)
                    return;

                foreach (var siteInSubnetwork in group.Network.NetworkSites.Select(ns => ns.Site))
                {
                    // Matches by the underlying Site, so a site listed in the subnetwork but
                    // absent from Configuration.Sites is skipped.
                    var s = Configuration?.Sites?.Where(s => s.Site == siteInSubnetwork).FirstOrDefault();
                    if (s is NetworkConfigurationSite subnetworkSite)
                        subnetworkSite.IsSelected = isSubnetworkSelected;
                }
            }
        }
        /// <summary>
        /// Rebuilds the cached selections from the IsSelected flags; both caches become null when
        /// Configuration or its collection is null, and empty lists when nothing is selected.
        /// </summary>
        public void refreshSelection(bool isDragSourceRefresh = false, bool isSiteControlCtrlRefresh = false)
        {
            _selectedSites = Configuration?.Sites?.Where(s => s.IsSelected)?.ToList();
            _selectedZones = Configuration?.Zones?.Where(z => z.IsSelected)?.ToList();
        }

        internal void RefreshLinks()
        {
            // Copies the links into a list before calling Refresh on each, so the loop does not
            // run over canvas.Children itself while the links refresh.
            canvas.Children.OfType<NetworkLink>().ToList().ForEach((l) =>
            {
                l.Refresh();
            });
        }

        internal void RefreshSites()
        {
        }
        /// <summary>
        /// Links, first end points and second end points all get the same two handlers. Any other
        /// control, or one without a ContextMenu, is left untouched. Calling this twice on one
        /// control subscribes the handlers twice.
        /// </summary>
        public void AddNetworkLinksEventHandlers(UserControl networkLink)
        {
            switch (networkLink)
            {
                case NetworkLink l:
                    {
                        if (l.ContextMenu != null)
                        {
                            // A freshly created delegate can be removed later because delegates
                            // with the same target and method compare equal.
                            l.ContextMenu.Opened += new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            l.ContextMenu.Closed += new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }
                case NetworkLinkPoint1 p1:
                    {
                        if (p1.ContextMenu != null)
                        {
                            p1.ContextMenu.Opened += new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            p1.ContextMenu.Closed += new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }

                case NetworkLinkPoint2 p2:
                    {
                        if (p2.ContextMenu != null)
                        {
                            p2.ContextMenu.Opened += new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            p2.ContextMenu.Closed += new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }
                default: break;
            }
        }
        /// <summary>
        /// Mirrors AddNetworkLinksEventHandlers case for case, so a control's handlers come off
        /// only if it has the same type and ContextMenu it had when they were added.
        /// </summary>
        public void RemoveNetworkLinksEventHandlers(UserControl networkLink)
        {
            switch (networkLink)
            {
                case NetworkLink l:
                    {
                        if (l.ContextMenu != null)
                        {
                            l.ContextMenu.Opened -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            l.ContextMenu.Closed -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }
                case NetworkLinkPoint1 p1:
                    {
                        if (p1.ContextMenu != null)
                        {
                            p1.ContextMenu.Opened -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            p1.ContextMenu.Closed -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }

                case NetworkLinkPoint2 p2:
                    {
                        if (p2.ContextMenu != null)
                        {
                            p2.ContextMenu.Opened -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Opened);
                            p2.ContextMenu.Closed -= new RoutedEventHandler(NetworkConfigLinkContextMenu_Closed);
                        }
                        break;
                    }
                default: break;
            }
        }
    }
}
