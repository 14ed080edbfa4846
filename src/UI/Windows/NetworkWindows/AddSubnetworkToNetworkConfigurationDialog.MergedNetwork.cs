/*
 * Merges the subnetworks chosen in the dialog's configuration into the dialog's network, then
 * takes the dialog out of merge mode; it also switches the canvas between normal editing and
 * network-selection mode. For each subnetwork, the project first merges a clone back into its
 * original network. The listed sites, their CCGs and every route of that result are then repointed
 * to the dialog's Network, and each site gets a site scenario link for each network scenario. The
 * merged subnetworks are deleted only after the changes have been saved and accepted.
 * UpdateNetworkConstraints(true) restores the context menus and delete buttons that selection mode
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        /// <summary>
        /// Moves the content of every configured subnetwork into Network, saves, deletes the
        /// emptied subnetworks and, unless the process button was clicked, leaves merge mode.
        /// </summary>
        private void AddNewMergedNetwork()
        {
            DialogEdited = true;

            var NetworkConfigurationSites = Configuration.Sites;
            var subNetworkConfigurations = Configuration.Subnetworks;

            var subNetworks = new List<Network>();

            foreach (var subNetworkListConfiguration in subNetworkConfigurations)
            {
                var columns = 0;
                var sites = new List<NetworkSite>();
                var rows = 0;
                var routes = new List<Route>();

                // Each merged result is kept in subNetworks so it can be deleted from the project
                // once its content has been moved.
                var merge = Network.Project.MergeClonedSubnetworkIntoOriginalNetwork(subNetworkListConfiguration.Network);

                subNetworks.Add(merge);

                columns = merge.SortedNetworkSites.Count();
                sites = merge.SortedNetworkSites.ToList();

                rows = merge.Routes.Count;
                routes = merge.Routes.ToList();

                for (int siteIndex = 0; siteIndex < columns; siteIndex++)
                {
                    // Only sites that also appear among the configuration's sites are moved; the
                    // merged network keeps any others.
                    if (!NetworkConfigurationSites.Select(n => n.Site).Contains(sites[siteIndex].Site))
                    {
                        continue;
                    }

                    var networkSite = sites[siteIndex];

                    if (networkSite.Network.HasValidCCGs)
                    {
                        var combinedCCGsNumber = networkSite.Network.NetworkCCGs.Count();
                        var combinedCCGs = networkSite.Network.NetworkCCGs.ToList();

                        // If there are CCGs in the combined network, update their position to reflect the addition of this sub-network
                        for (int i = 0; i < combinedCCGsNumber; i++)
                        {
                            // Every CCG takes the current count of Network's CCGs as its position.
                            // For example, with 3 CCGs already on Network, the first CCG moved
                            // gets position 3.
                            combinedCCGs[i].Position = Network.NetworkCCGs.Count();
                            combinedCCGs[i].Network = Network;
                        }
                    }

                    // Every network scenario gets a site scenario link, as a site added to the network does.
                    foreach (var networkScenario in Network.Scenarios)
                    {
                        var networkSiteScenario = new NetworkSiteScenario { NetworkSite = networkSite };
                        // The first site scenario whose ID already appears among this network
                        // scenario's site links is chosen. If nothing matches, for example when
                        // the network scenario has no links yet, the site's selected scenario is
                        // used.
                        networkSiteScenario.SiteScenario = networkSite.Site.Scenarios.FirstOrDefault(siteScenario => IsSiteScenarioOfNetworkScenario(siteScenario, networkScenario)) ?? networkSite.Site.SelectedSiteScenario;
                        networkSiteScenario.NetworkScenario = networkScenario;
                    }

                    // The site is repointed only after its CCGs and scenario links are handled,
                    // because those steps read the site's old network.
                    networkSite.Network = Network;
                }

                for (int routeIndex = 0; routeIndex < rows; routeIndex++)
                {
                    // Every route of the merged subnetwork moves, even when some of its sites were
                    // skipped above.
                    routes[routeIndex].Network = Network;
                }
            }

            // Saving and rebuilding the site data come before DoAcceptChanges, so the accepted
            // state holds the moved sites and routes.
            Configuration.SaveChanges();
            resetZIndexes();
            InitiateNetworkSiteData(Configuration.Network, true);
            Configuration.ModifyCoordinationOption();

            base.DoAcceptChanges();

            for (int i = 0; i < subNetworks.Count; i++)
            {
                // Deletion comes last, when the subnetworks no longer own the moved sites and
                // routes.
                Network.Project.DeleteNetwork(subNetworks[i], enumSIProjectEventType.NetworkDeleted);
            }

            (Application.Current.MainWindow as MainWindow).TreeViewNetworks.SetSelectedItem(Configuration.Network);

            // When the process button started this, the merge-mode state and the subnetwork list
            // are left as they are.
            if (_isProcessButtonClicked)
            {
                return;
            }

            HasNetworksMergedMode = true;
            Configuration.IsMergeNetworksMode = false;
            // The subnetwork list is cleared, so a later call has nothing to merge until new
            // subnetworks are added.
            Configuration.Subnetworks.Clear();
            configurationControl.IsNetworkSelectionMode = false;
            configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
            configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();
            IsMergeNetworksMode = false;
            // Passing true gives sites, links and link points their editing context menus and
            // delete buttons back.
            UpdateNetworkConstraints(true);

            // Subnetworks that were merged are unmarked and can no longer be added to the
            // configuration.
            foreach (var subNetworkItem in SubNetworkListItems)
            {
                if (!subNetworkItem.IsInNetwork)
                {
                    continue;
                }

                subNetworkItem.IsInNetwork = false;
                subNetworkItem.IsAllowedInConfiguration = false;
            }
        }

        /// <summary>
        /// With true, restores editing on every canvas child. With false, it puts sites into
        /// selection mode and strips handlers and context menus from links and their end points.
        /// </summary>
        private void UpdateNetworkConstraints(bool removeNetworkConstraints)
        {
            var networkLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();

            if (configurationControl == null)
            {
                return;
            }

            if (removeNetworkConstraints)
            {
                foreach (var child in configurationControl.canvas.Children)
                {
                    switch (child)
                    {
                        case SiteControl site:
                            // Sites get the merge-dialog context menu in both modes; only their
                            // selection flag differs.
                            AddContextMenuItemsSites(site, (ContextMenu)TryFindResource("contextmenuMergeNetworkDialog"));
                            site.IsNetworkSelectionMode = false;
                            break;
                        case NetworkLink link:
                            link.EnableDeleteButtons();
                            AddContextMenuItemsLinks(link, null);
                            break;
                        case NetworkLinkPoint1 _:
                        case NetworkLinkPoint2 _:
                            // Link end points receive the list of all links on the canvas, which
                            // was taken before the loop.
                            AddContextMenuItemsLinks(child as UserControl, networkLinks);
                            break;
                    }
                }
            }
            else
            {
                foreach (var child in configurationControl.canvas.Children)
                {
                    switch (child)
                    {
                        case SiteControl site:
                            AddContextMenuItemsSites(site, (ContextMenu)TryFindResource("contextmenuMergeNetworkDialog"));
                            site.IsNetworkSelectionMode = true;
                            break;
                        case NetworkLink link:
                            link.DisableDeleteButtons();
                            // Removing the handlers and the context menu leaves links inert while
                            // network selection is active.
                            configurationControl.RemoveNetworkLinksEventHandlers(link);
                            link.ContextMenu = null;
                            break;
                        case NetworkLinkPoint1 _:
                        case NetworkLinkPoint2 _:
                            var linkPoint = child as UserControl;
                            configurationControl.RemoveNetworkLinksEventHandlers(linkPoint);
                            linkPoint.ContextMenu = null;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// A site scenario belongs to a network scenario when the network scenario already uses a
        /// site scenario of that ID for its sites (site scenarios across sites match by ID).
        /// </summary>
        private static bool IsSiteScenarioOfNetworkScenario(SiteScenario siteScenario, NetworkScenario networkScenario)
        {
            // Entries without a site scenario never match. A network scenario with no entries
            // gives false, so the caller falls back to the selected scenario.
            return networkScenario.NetworkSiteScenarios.Any(s => s.SiteScenario != null && s.SiteScenario.ID == siteScenario.ID);
        }
    }
}
