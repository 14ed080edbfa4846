/*
 * Removes a site from a network configuration after optional confirmation, queuing any CCG and
 * routes that use it for deletion. It also validates the configuration before saving. Validation
 * warns when sites include movement classes that share an MC_class but differ in base class. It
 * fails when a CCG's sites are not all reachable from its first site through configuration links.
 * It asks for confirmation when an unconnected site exists. Reachability comes from
 * SearchConnectedCCGSites, which recurses over Configuration.Links and fills a found list shared
 * with its caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkConfigurationDialog.xaml
    /// </summary>
	public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
	{

		#region Util methods

        /// <summary>
        /// When defaultConfiguration is true, the configuration argument is ignored and the
        /// dialog's Configuration is used; a null network falls back to the dialog's Network. A
        /// site with no matching network site is removed at once. Otherwise a message is built from
        /// a CCG not yet queued and the routes using the site. An empty message means immediate
        /// removal; else removal follows a Yes answer, after queuing the CCG and routes.
        /// </summary>
        private void RemoveSiteFromNetwork( NetworkConfigurationSite configurationSite, bool displayMessage = true , bool defaultConfiguration = true , NetworkConfiguration configuration = null , Network network = null)
        {
            string message = "";
            NetworkCCG our_CCG = null;
			Route[] conflictRoutes;
			Route[] routesToRemove;

            if (network == null)
            {
                network = Network;
            }

            NetworkSite networkSite = network.NetworkSites.FirstOrDefault(ns => ns.Site == configurationSite.Site);

            if (defaultConfiguration)
            {
                configuration = Configuration;
            }

            if (configuration == null)
            {
                // With no configuration there is nothing to remove from, so nothing changes.
                return;
            }

            if (networkSite == null)
            {
                configuration.Sites.Remove(configurationSite);
                return;
            }

            if (networkSite.NetworkCCG != null && !configuration.CCGsToDeleteOnSave.Contains(networkSite.NetworkCCG))
            {
                our_CCG = networkSite.NetworkCCG;
                message = string.Format("This Site is used in the CCG \"{0}\".  If you remove this Site from the Network, the CCG will be deleted.",
                    our_CCG.LongName_ForDisplay);
            }

            // Distinct collapses a route reached through several RouteNwSites entries, and
            // ordering by Position fixes the order of names in the message.
            conflictRoutes = networkSite.RouteNwSites
                                        .Select(rs => rs.Route)
                                        .Distinct()
                                        .OrderBy(r => r.Position)
                                        .ToArray();

            // Routes already queued for deletion are left out so they are not added twice; the
            // message text still names every route in conflictRoutes.
            routesToRemove = (conflictRoutes.Except(configuration.RoutesToDeleteOnSave)).ToArray();

            if (routesToRemove.Any())
            {
                if (!string.IsNullOrEmpty(message))
                {
                    message += "\n\n";
                }

                // One route gets a sentence; several are listed one per indented line, e.g. "\n
                // A\n    B".
                if (conflictRoutes.Length == 1)
                {
                    message += string.Format("This Site is used in the Route \"{0}\".  If you remove this Site from the Network, the Route will be deleted.",
                                conflictRoutes.Single().Name);
                }
                else
                {
                    message += string.Format("This Site is used in the following Routes: \n    {0}\nIf you remove this Site from the Network, the Routes will be deleted.",
                                string.Join("\n    ", conflictRoutes.Select(r => r.Name).ToArray()));
                }
            }

            // An empty message means no unqueued CCG and no unqueued route depend on the site, so
            // no confirmation is needed.
            if (string.IsNullOrEmpty(message))
            {
                configuration.Sites.Remove(configurationSite);
                return;
            }

            message += "\n\nRemove Site?";

            // With displayMessage false the question is skipped and removal proceeds as if
            // confirmed.
            if (displayMessage && MessageBox.Show(message, "Remove Site?", MessageBoxButton.YesNo) == MessageBoxResult.No)
            {
                return;
            }

            if (our_CCG != null)
            {
                configuration.CCGsToDeleteOnSave.Add(our_CCG);
            }

            foreach (Route route in routesToRemove)
            {
                configuration.RoutesToDeleteOnSave.Add(route);
            }

            configuration.Sites.Remove(configurationSite);
		}
        #endregion

        #region Validation methods
        /// <summary>
        /// Returns false to stop the save; the base-class check only warns and never fails
        /// validation.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            // Groups every included user movement class across all configured sites by MC_class;
            // one warning is shown per group holding more than one distinct Base_class.
            var groupedMovementClasses = Configuration.Sites
                                                         .SelectMany(s => s.Site.IncludedUserMovementClasses)
                                                         .GroupBy(g => g.MC_class);
            foreach (var g in groupedMovementClasses)
            {
                if (g.Select(s => s.Base_class).Distinct().Count() > 1)
                {
                    ShowWarningMessage(string.Format(
                        SIResourceManager.GetStringResource("stringFormatDifferentUCBaseClassWarning"),
                        g.FirstOrDefault().LongName_ForDisplay));
                }
            }

            var networkCCG = Network.SortedNetworkCCGs.GetEnumerator();

            try
            {
                while (networkCCG.MoveNext())
                {
                    NetworkCCG currentNetworkCCG = networkCCG.Current;
                    List<Site> connectedSites = new List<Site>() { };
                    List<Site> sitesInCCG = currentNetworkCCG.SortedNetworkSites.Select(ns => ns.Site).ToList();

                    // Each CCG must have at least one site, since First throws on an empty list.
                    Site site = sitesInCCG.First();
                    connectedSites.Add(site);
                    // Depth runs from 0 to 8. Depth 0 finds sites 1 link away and depth 8 finds
                    // sites 9 links away. A CCG site reachable only by a longer chain is reported
                    // as not connected.
                    SearchConnectedCCGSites(site, sitesInCCG, connectedSites, 0, 8);

                    // The found list has no duplicates because the search checks it before adding,
                    // so equal counts mean every CCG site was reached.
                    if (currentNetworkCCG.SortedNetworkSites.Count() != connectedSites.Count)
                    {
                        ShowErrorMessage(string.Format(
                            SIResourceManager.GetStringResource("stringFormatCCGSiteNotConnectedError"), currentNetworkCCG.NetworkCCGID));
                        return false;
                    }
                }
            }
            finally
            {
                if (networkCCG != null)
                {
                    networkCCG.Dispose();
                }
            }

            // The prompt appears only while the user option is on, and the user's "show again"
            // choice is written back to it.
            if (Configuration.HasUnconnectedSite && UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation)
            {
                GeneralPurposeModelDialog.DlgResults result = showConfirmMessage("msgboxtextUnconnectedSiteWarningConfirmMessage",
                    out bool show_again);

                UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = show_again;

                // Any answer other than YES cancels the save.
                if (result != GeneralPurposeModelDialog.DlgResults.YES)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds to foundSites each site in sitesInCCG that is directly linked to site and not yet
        /// found. It then recurses from just those new sites. Because foundSites is shared and
        /// checked first, a site is never added twice.
        /// </summary>
        private void SearchConnectedCCGSites(Site site, List<Site> sitesInCCG, List<Site> foundSites, int currentDepth , int maxDepth)
        {
            List<Site> connectedSites = new List<Site>() { };
            NetworkConfigurationLink configurationLink;
            Site networkNode;

            IEnumerator<NetworkConfigurationLink> Configurationlinks = Configuration.Links.GetEnumerator();

            try
            {
                while (Configurationlinks.MoveNext())
                {
                    configurationLink = Configurationlinks.Current;
                    networkNode = null;

                    // A link may attach site on either leg, so both legs are checked to find the
                    // other end.
                    if (configurationLink.Leg1.Site == site)
                    {
                        networkNode = configurationLink.Leg2.Site;
                    }

                    if (configurationLink.Leg2.Site == site)
                    {
                        networkNode = configurationLink.Leg1.Site;
                    }

                    if (networkNode == null || foundSites.Contains(networkNode))
                    {
                        continue;
                    }

                    if (networkNode == site)
                    {
                        continue;
                    }

                    // Only sites inside the CCG count, so a path that passes through an outside
                    // site does not connect two CCG sites.
                    if (!sitesInCCG.Contains(networkNode))
                    {
                        continue;
                    }
                    foundSites.Add(networkNode);
                    connectedSites.Add(networkNode);
                }
            }
            finally
            {
                if (Configurationlinks != null)
                {
                    Configurationlinks.Dispose();
                }               
            }

            // Sites found at maxDepth are counted, but they are not searched further.
            if (currentDepth < maxDepth)
            {
                foreach (Site connectedSite in connectedSites)
                {
                    SearchConnectedCCGSites(connectedSite, sitesInCCG, foundSites, currentDepth + 1, maxDepth);
                }
            }
        }
        #endregion
    }
}
