/*
 * Removes sites from the dialog's network configuration and, when a subnetwork is added, selects
 * its sites and puts the dialog into merge-networks mode. The delete handler passes each selected
 * site to a removal routine. That routine finds the matching network site, collects the CCG and
 * routes that depend on it and asks for confirmation. It then queues them for deletion on save
 * before dropping the site. The refresh method marks matching sites as selected unless
 * DisableRefreshSelection is set. It then keeps the merge-mode flags on the dialog, the
 * configuration control and the configuration in step.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for AddSubnetworkToNetworkConfigurationDialog.xaml
    /// </summary>
    public partial class AddSubnetworkToNetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        #region Action Handlers

        #region Edit Commands

        #region Delete

        /// <summary>
        ///     Handles deletion of selected Site(s)/objects.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Network_RemoveSiteExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            List<NetworkConfigurationSite> selectedSites = configurationControl.SelectedSites;

            // A null selection means there is nothing to remove; an empty list simply runs no
            // iterations.
            if (selectedSites == null)
            {
                return;
            }

            foreach (NetworkConfigurationSite networkConfigurationSite in selectedSites)
            {
                // Default arguments are used, so each site is removed from the dialog's own
                // Configuration and Network and may raise its own confirmation.
                RemoveSiteFromNetwork(networkConfigurationSite);
            }
        }

        /// <summary>
        /// When defaultConfiguration is true, any configuration passed in is replaced by the
        /// dialog's Configuration, so pass false to target another one. Dependent CCGs and routes
        /// are not deleted here but added to the configuration's to-delete-on-save collections.
        /// </summary>
        private void RemoveSiteFromNetwork(NetworkConfigurationSite configurationSite, bool displayMessage = true,
                                           bool defaultConfiguration = true,
                                           NetworkConfiguration configuration = null, SI.Data.Network network = null)
        {
            NetworkSite networkSite = null;
            NetworkCCG ccgToDelete = null;
            string message = "";

            Route[] selectedRouteGroup;
            Route[] routesToKeep;

            // From commandline or API (=> network object available)?
            network ??= Network;

            // Null when the site is not yet part of the network.
            networkSite =
                network.NetworkSites.FirstOrDefault(n => n.Site == configurationSite.Site);

            if (defaultConfiguration)
            {
                configuration = Configuration;
            }

            if (configuration == null)
            {
                return;
            }

            if (networkSite == null)
            {
                // A site outside the network has no CCG or routes to clean up, so it is removed
                // without a prompt.
                configuration.Sites.Remove(configurationSite);
                return;
            }

            // A CCG already queued for deletion is skipped, so it is neither warned about again
            // nor added twice.
            if (networkSite.NetworkCCG != null &&
                configuration.CCGsToDeleteOnSave.Contains(networkSite.NetworkCCG) == false)
            {
                ccgToDelete = networkSite.NetworkCCG;
                message =
                    $"This Site is used in the CCG \"{ccgToDelete.LongName_ForDisplay}\".  If you remove this Site from the Network, the CCG will be deleted.";
            }

            // Distinct collapses a route that reaches the site through several RouteNwSites, and
            // ordering by Position fixes the order routes are listed in.
            selectedRouteGroup = networkSite.RouteNwSites.Select(rs => rs.Route).Distinct().OrderBy(r => r.Position).ToArray();
            // Routes already queued are excluded: if routes A, B and C use the site and B is
            // queued, routesToKeep is A and C.
            routesToKeep = selectedRouteGroup.Except(configuration.RoutesToDeleteOnSave).ToArray();

            if (routesToKeep.Any())
            {
                // A blank-line separator is added only when CCG text already precedes the route
                // text.
                message += message == "" ? "" : "\n\n";

                // The wording and the listed names come from selectedRouteGroup, so queued routes
                // still appear in the message.
                if (selectedRouteGroup.Length == 1)
                {
                    message +=
                        $"This Site is used in the Route \"{selectedRouteGroup.Single().Name}\".  If you remove this Site from the Network, the Route will be deleted.";
                }
                else
                {
                    message +=
                        $"This Site is used in the following Routes: \n    {string.Join("\n    ", selectedRouteGroup.Select(r => r.Name).ToArray())}\nIf you remove this Site from the Network, the Routes will be deleted.";
                }
            }

            // If not, check that we want to do this
            if (string.IsNullOrEmpty(message) == false)
            {
                // The prompt is shown only when displayMessage is true; otherwise removal
                // continues as if Yes had been chosen.
                message += "\n\nRemove Site?";

                // If yes, we continue; if not, we stop right here.
                if (displayMessage &&
                    MessageBox.Show(message, "Remove Site?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    return;
                }
            }

            if (ccgToDelete != null)
            {
                // Queuing happens only after confirmation, so answering No leaves the
                // configuration untouched.
                configuration.CCGsToDeleteOnSave.Add(ccgToDelete);
            }

            // Remove all the selected routes, 
            // but don't save them so that they will continue to appear if we cancel out of the dialog
            foreach (Route r in routesToKeep)
            {
                configuration.RoutesToDeleteOnSave.Add(r);
            }

            // The site itself is removed last, after its dependents are queued.
            configuration.Sites.Remove(configurationSite);
        }

        #endregion

        #region Selection

        /// <summary>
        /// Handles clicking of the checkbox for List Box sub-networks.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listboxSubnetworks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }


        /// <summary>
        /// Method to refresh sub-network lists.
        /// Selects the sites of an added sub-network and switches the merge networks mode.
        /// </summary>
        public void refreshSubNetworksList(NetworkConfigurationSubnetwork subnetwork,
                                           bool isAdded)
        {
            // Holds at most the added subnetwork; when isAdded is false it stays empty, which
            // leads to leaving merge mode below.
            List<NetworkConfigurationSubnetwork> sortedSubnetworks = [];

            if (isAdded)
            {
                sortedSubnetworks.Add(subnetwork);
            }

            if (Configuration == null) 
                return;

            if (configurationControl == null)
                return;

            if (DisableRefreshSelection == false)
            {
                foreach (NetworkConfigurationSubnetwork targetSubnetwork in sortedSubnetworks)
                {
                    if (targetSubnetwork == null)
                    {
                        continue;
                    }

                    ObservableCollection<NetworkConfigurationSite>
                        allSites = Configuration.Sites;
                    int length = allSites.Count();
                    for (int i = 0; i < length; i++)
                    {
                        // A configuration site is selected when its Site appears among the
                        // subnetwork network's sorted sites.
                        if (targetSubnetwork.Network.SortedNetworkSites.Select(n => n.Site)
                                            .ToList().Contains(allSites[i].Site) == false)
                        {
                            continue;
                        }

                        // Sites already in the control's selection are left as they are.
                        if (configurationControl.SelectedSites.Contains(allSites[i]))
                        {
                            continue;
                        }

                        allSites[i].IsSelected = true;
                    }
                }
            }

            if (sortedSubnetworks.Any())
            {
                // Constraints are updated only on the switch into merge mode, not when already in
                // it.
                if (HasNetworksMergedMode && IsMergeNetworksMode == false)
                {
                    UpdateNetworkConstraints(false);
                }

                IsMergeNetworksMode = true;

                configurationControl.IsNetworkSelectionMode = true;

                Configuration.IsMergeNetworksMode = true;

                return;
            }

            // Leaving merge mode updates constraints with true and clears the flag in all three
            // places.
            if (HasNetworksMergedMode && IsMergeNetworksMode)
            {
                UpdateNetworkConstraints(true);

                IsMergeNetworksMode = false;

                configurationControl.IsNetworkSelectionMode = false;

                Configuration.IsMergeNetworksMode = false;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
