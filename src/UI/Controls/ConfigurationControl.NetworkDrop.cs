/*
 * Handles dropping a Network onto the configuration canvas, and acts only when the configuration
 * is in merge-networks mode. It first checks the site limit, the combined CCG count and CCG ID
 * clashes, and shows a warning and stops at the first failure. Otherwise it places the network's
 * sites relative to the drop point, keeping their layout offsets, and adds a subnetwork wrapping
 * the network. It then copies the network's leg connections as links and refreshes the selection,
 * and finally calls OnDragEnded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Controls
{
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>, IAcceptsDropData<Network>, IAcceptsDropData<AssignSchemeZone>
    {
        public void OnDrop(Network data, Point dropPoint)
        {
            if (Configuration.IsMergeNetworksMode)
            {
                // Validate whether the target Configuration contains enough free sites to fit in the new Network --------
                int networkSiteCount = data.NetworkSites.Count;

                // The check is given the site count the configuration would have after the merge,
                // existing sites plus incoming ones, so a network that would go over the limit is
                // rejected before anything is added.
                if (!ai.IsWithinSiteLimit(Configuration.Sites.Count() + networkSiteCount, false))
                {
                    string licenseStatus = ai.GetSiteLimitResourceKey();
                    showLicensingWarningMessage(ai.FormatSiteLimitText(licenseStatus));
                    return;
                }

                // Validate whether the target Configuration contains too many CCGs for merging individual CCGs
                if (Configuration.Network.NetworkCCGs.Count() + Configuration.Subnetworks.SelectMany(s => s.Network.NetworkCCGs).Count() + data.NetworkCCGs.Count() > 10)
                {
                    showLicensingWarningMessage(TryFindResource("dialogtextNetworkTiming_CCGCount_Message") as string);
                    return;
                }

                // Validate whether a CCG ID of the new Network is already used in the target Configuration
                foreach (var networkCCG in data.NetworkCCGs)
                {
                    // A clash with the main network or any subnetwork blocks the whole drop, so
                    // nothing has been added yet when this returns.
                    if (Configuration.Network.NetworkCCGs.Any(cCCG => cCCG.NumericalID == networkCCG.NumericalID)
                        || Configuration.Subnetworks.SelectMany(s => s.Network.NetworkCCGs).Any(cCCG => cCCG.NumericalID == networkCCG.NumericalID))
                    {
                        showConfigurationWarningMessage(TryFindResource("dialogtextNetworkTiming_CCGIDMerge_Message") as string);
                        return;
                    }
                }

                // Existing sites are deselected so that after the drop only the newly added sites
                // and subnetwork remain selected.
                foreach (var site in Configuration.Sites)
                    site.IsSelected = false;

                // The placement origin sits 60 units up and left of the drop point, clamped at
                // zero; a drop at (200, 40) gives an origin of (140, 0).
                double initX = Math.Max(dropPoint.X - 60, 0);
                double initY = Math.Max(dropPoint.Y - 60, 0);

                var minX = data.SortedNetworkSites.Min(s => s.LayoutX);
                var minY = data.SortedNetworkSites.Min(s => s.LayoutY);

                // minSite exists only when one site has both the smallest LayoutX and the smallest
                // LayoutY; the separate X and Y minima are used when no site has both.
                var minSite = data.SortedNetworkSites.FirstOrDefault(s => s.LayoutX == minX && s.LayoutY == minY);
                var minSiteX = data.SortedNetworkSites.FirstOrDefault(s => s.LayoutX == minX);
                var minSiteY = data.SortedNetworkSites.FirstOrDefault(s => s.LayoutY == minY);

                bool sequentialLayoutX = true;
                bool sequentialLayoutY = true;

                var sortedNetworkSitesLayoutX = data.SortedNetworkSites.OrderBy(n => n.LayoutX).ToList();
                var sortedNetworkSitesLayoutY = data.SortedNetworkSites.OrderBy(n => n.LayoutY).ToList();

                // Quick test for the traditional sequential layout
                for (int i = 0; i < sortedNetworkSitesLayoutX.Count; i++)
                {
                    // A layout counts as sequential in X only if no two sites share a LayoutX
                    // value; X values 0, 100, 200 pass, while 0, 0, 100 fail.
                    if (sortedNetworkSitesLayoutX.Where(s => !ReferenceEquals(s, sortedNetworkSitesLayoutX[i])).Any(s => s.LayoutX == sortedNetworkSitesLayoutX[i].LayoutX))
                    {
                        sequentialLayoutX = false;
                        break;
                    }
                }

                for (int i = 0; i < sortedNetworkSitesLayoutY.Count; i++)
                {
                    if (sortedNetworkSitesLayoutY.Where(s => !ReferenceEquals(s, sortedNetworkSitesLayoutY[i])).Any(s => s.LayoutY == sortedNetworkSitesLayoutY[i].LayoutY))
                    {
                        sequentialLayoutY = false;
                        break;
                    }
                }

                NetworkConfigurationSite configuration = null;

                // With distinct X values, the leftmost site is anchored at the origin and every
                // other site keeps its offset from it; with the leftmost at (50, 80), a site at
                // (150, 30) lands at origin + (100, -50).
                if (sequentialLayoutX)
                {
                    var firstSiteX = sortedNetworkSitesLayoutX[0];

                    foreach (var node in sortedNetworkSitesLayoutX)
                    {
                        if (ReferenceEquals(node, firstSiteX))
                            configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX, initY) };
                        else
                        {
                            float xOffset = node.LayoutX - firstSiteX.LayoutX;
                            float yOffset = node.LayoutY - firstSiteX.LayoutY;
                            configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX + xOffset, initY + yOffset) };
                        }

                        Configuration.Sites.Add(configuration);
                        // Each added site becomes SelectedSite in turn, so once the loop ends the
                        // last site added is the selected one, while all new sites keep IsSelected
                        // set.
                        SelectedSite = configuration;
                        configuration.IsSelected = true;
                    }
                }
                else if (sequentialLayoutY)
                {
                    var firstSiteY = sortedNetworkSitesLayoutY[0];

                    foreach (var node in sortedNetworkSitesLayoutY)
                    {
                        if (ReferenceEquals(node, firstSiteY))
                            configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX, initY) };
                        else
                        {
                            float xOffset = node.LayoutX - firstSiteY.LayoutX;
                            float yOffset = node.LayoutY - firstSiteY.LayoutY;
                            configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX + xOffset, initY + yOffset) };
                        }

                        Configuration.Sites.Add(configuration);
                        SelectedSite = configuration;
                        configuration.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var node in data.SortedNetworkSites)
                    {
                        // This branch is reached when both X and Y values repeat; the anchor is
                        // the site in the top-left corner if one exists.
                        if (minSite is not null)
                        {
                            if (ReferenceEquals(node, minSite))
                                configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX, initY) };
                            else
                            {
                                float xOffset = node.LayoutX - minSite.LayoutX;
                                float yOffset = node.LayoutY - minSite.LayoutY;
                                configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX + xOffset, initY + yOffset) };
                            }
                        }
                        else if (minSiteX is not null && minSiteY is not null)
                        {
                            // With no corner site, the first site at minimum X is moved down by
                            // its Y distance from the minimum-Y site. For minSiteX at (0, 50) and
                            // minSiteY at (40, 10), it sits at origin + (0, 40), and the site at
                            // (40, 10) gets xOffset 40 and yOffset |10 - 50| = 40, so it lands at
                            // origin + (40, 80).
                            if (ReferenceEquals(node, minSiteX))
                                configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX, initY + (minSiteX.LayoutY - minSiteY.LayoutY)) };
                            else
                            {
                                float xOffset = node.LayoutX - minSiteX.LayoutX;
                                double yOffset = 0d;
                                if (node.LayoutY > minSiteX.LayoutY)
                                    yOffset = node.LayoutY - minSiteX.LayoutY;
                                else
                                    yOffset = minSiteX.LayoutY - node.LayoutY;
                                configuration = new NetworkConfigurationSite(Configuration, node.Site, false) { Position = new Point(initX + xOffset, initY + (minSiteX.LayoutY - minSiteY.LayoutY) + yOffset) };
                            }
                        }

                        Configuration.Sites.Add(configuration);
                        SelectedSite = configuration;
                        configuration.IsSelected = true;
                    }
                }

                // The subnetwork is added after its sites, and it is selected together with them.
                var subnetwork = new NetworkConfigurationSubnetwork(Configuration, data) { IsSelected = true };
                Configuration.Subnetworks.Add(subnetwork);

                foreach (var networkSite in data.SortedNetworkSites)
                {
                    // Only non-null connections found through each leg's NetworkLegConnection1s
                    // are turned into links.
                    foreach (var link in networkSite.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s).Where(c => c != null))
                    {
                        // A link counts as a duplicate only when Leg1 and Leg2 match in the same
                        // order, so a connection already reachable from another site is not added
                        // twice.
                        if (Configuration.Links.Any(l => l.Leg1 == link.NetworkLeg1.Leg && l.Leg2 == link.NetworkLeg2.Leg))
                            continue;

                        var configurationLink = new NetworkConfigurationLink(Configuration, link.NetworkLeg1.Leg, link.NetworkLeg2.Leg);
                        // A link that fails validation is still added, but it marks the whole
                        // configuration as having connection errors.
                        if (configurationLink.ValidateConnection() != enumSINetworkLegConnectionValidationState.Valid)
                            Configuration.HasConnectionErrors = true;

                        // Links created by a merge are marked as not removable on their own.
                        configurationLink.CanBeRemoved = false;
                        Configuration.Links.Add(configurationLink);
                    }
                }

                refreshSelection(false, false);
            }

            _ = AssignScheme;
            // Reached when merge mode is off or after a merge completes; the validation exits
            // above return before this call.
            OnDragEnded();
        }
    }
}
