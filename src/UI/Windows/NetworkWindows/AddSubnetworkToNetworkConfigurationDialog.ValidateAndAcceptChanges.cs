/*
 * Removes a subnetwork's sites from the configuration, checks the configuration before it is
 * accepted, and then either builds a merged network or saves. Validation fails when no subnetwork
 * is present outside merged mode, or when a CCG's sites are not all reachable through links. It
 * only warns when one movement class has several base classes. It asks the user before accepting a
 * configuration with unconnected sites.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        public void RemoveSubnetworkFromNetwork(NetworkConfigurationSubnetwork configurationSubNetwork)
        {
            HashSet<SI.Data.NetworkSite> subnetNetworkSites = configurationSubNetwork.Network.NetworkSites;

            List<NetworkConfigurationSite> tempSites = new List<NetworkConfigurationSite>();
            // Gathers the configuration sites of every site control on the canvas whose Site
            // belongs to the subnetwork's network, then removes them from Configuration.Sites in a
            // separate pass.
            foreach (object obj in configurationControl.canvas.Children)
            {
                if (obj is SiteControl && subnetNetworkSites.Select(n => n.Site).Contains((obj as SiteControl).ConfigurationSite.Site))
                {
                    tempSites.Add((obj as SiteControl).ConfigurationSite);
                }

            }

            for (int i = 0; i < tempSites.Count; i++)
            {
                Configuration.Sites.Remove(tempSites[i]);
            }

            Configuration.Subnetworks.Remove(configurationSubNetwork);
        }

        protected override bool DoValidateChanges()
        {
            // A null Subnetworks collection skips this check entirely.
            if (Configuration.Subnetworks != null && Configuration.Subnetworks.Count() == 0)
            {
                if (HasNetworksMergedMode == false)
                {
                    var message = "There must be at least one Subnetwork added to this Network";
                    ShowErrorMessage(message);
                    return false;
                }
            }

            // Flattens the movement classes of all sites and groups them by MC_class. For example,
            // two entries with the same MC_class but base classes A and B produce a warning, and
            // validation continues.
            foreach (var sitesByMcc in Configuration.Sites.SelectMany(s => s.Site.IncludedUserMovementClasses).GroupBy(g => g.MC_class))
            {
                if (sitesByMcc.Select(s => s.Base_class).Distinct().Count() > 1)
                {
                    ShowWarningMessage(string.Format(SIResourceManager.GetStringResource("stringFormatDifferentUCBaseClassWarning"), sitesByMcc.FirstOrDefault().LongName_ForDisplay));
                }
            }

            foreach (var configNetwork in Network.SortedNetworkCCGs)
            {
                List<Site> sitesInCCG = configNetwork.SortedNetworkSites.Select(ns => ns.Site).ToList();
                Site seed = sitesInCCG.First();
                List<Site> foundSites = new List<Site>();
                foundSites.Add(seed);
                // Search starts at depth 0 with a limit of 8. Sites farther than nine hops from
                // the seed are never reached. A chain of 11 sites therefore fails, while a chain
                // of 10 passes.
                SearchConnectedCCGSites(seed, sitesInCCG, foundSites, 0, 8);
                // foundSites holds the seed plus each reached site once, because a site is added
                // only if it is not already there.
                if (configNetwork.SortedNetworkSites.Count() != foundSites.Count)
                {
                    ShowErrorMessage(string.Format(SIResourceManager.GetStringResource("stringFormatCCGSiteNotConnectedError"), configNetwork.NetworkCCGID));
                    return false;
                }
            }

            if (Configuration.HasUnconnectedSite == true)
            {
                if (UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation == true)
                {
                    bool show = true;
                    // The out value is written back to the user options so the user can turn this
                    // prompt off. Any answer other than YES rejects the changes.
                    var r = showConfirmMessage("msgboxtextUnconnectedSiteWarningConfirmMessage", out show);
                    UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = show;

                    if (r != GeneralPurposeModelDialog.DlgResults.YES)
                        return false;
                }
            }

            return true;
        }


        private void SearchConnectedCCGSites(Site site, List<Site> sitesInCCG, List<Site> foundSites, int currentDepth, int maxDepth)
        {
            List<Site> nextSites = new List<Site>();
            foreach (var link in Configuration.Links)
            {
                Site nextSite = null;
                // Links are treated as undirected, so the current site may be on either leg.
                if (sitesInCCG.Contains(link.Leg2.Site) && link.Leg1.Site == site && !foundSites.Contains(link.Leg2.Site))
                {
                    nextSite = link.Leg2.Site;
                }
                if (sitesInCCG.Contains(link.Leg1.Site) && link.Leg2.Site == site && !foundSites.Contains(link.Leg1.Site))
                {
                    nextSite = link.Leg1.Site;
                }
                if (nextSite != null)
                {
                    foundSites.Add(nextSite);
                    nextSites.Add(nextSite);
                }

            }
            // Neighbours found at the depth limit are still recorded but are not searched further.
            if (currentDepth < maxDepth)
            {
                foreach (var nextSite in nextSites)
                {
                    SearchConnectedCCGSites(nextSite, sitesInCCG, foundSites, currentDepth + 1, maxDepth);
                }
            }
        }

        protected override void DoAcceptChanges()
        {
            // This is true when any list item is in the network or when merge mode is on. An empty
            // list falls through to SaveChanges unless merge mode is on.
            if (!SubNetworkListItems.All(m => !m.IsInNetwork) || IsMergeNetworksMode)
            {
                AddNewMergedNetwork(); return;
            }

            SaveChanges(false);
        }
    }
}
