/*
 * Handles the ribbon commands that delete the selected networks, routes or network folders and
 * that create a new network folder. On delete, a selection that holds any route goes to
 * DeleteRoutes and nothing else happens. Otherwise the selected networks and folders are narrowed
 * to input-data-compatible ones, and a confirmation message is picked from how many there are and
 * whether they have routes. After the user confirms, the folders' networks are added to the
 * selected networks, their tabs are closed, sites used by no other network are optionally removed,
 * and the networks, then the folders, are deleted before the site tree is refreshed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.Resources;



namespace AlroVex.SI.UI.Ribbon
{
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Delete Network and Network Folders

        private void commandNetworkDelete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Selected routes are deleted separately
            if (MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems
                .OfType<Route>().ToList().Any())
            {
                DeleteRoutes();
                return;
            }

            // Incompatible networks are dropped here without notice, so they are neither counted
            // for the message nor deleted.
            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems
                .OfType<Network>().Where(n => n.IsInputDataCompatible).ToList();
            // A folder is kept only if it is empty or every network in it is compatible; one
            // incompatible network excludes the whole folder.
            var selectedFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems
                .OfType<NetworkFolder>().Where(f => f.Networks.Count == 0 || f.Networks.All(n => n.IsInputDataCompatible)).ToList();
            List<Network> selectedCompatibleNetworks = null;
            string deleteMessage = "";
            string deleteWrnMessage = "";
            // Stays true when only folders are selected, so the dialog then offers deleting with
            // sites even if the folders' networks have none.
            bool canBeDeletedWithSites = true;

            #region Display warning asking the user to confirm the deletion of:
            // - More than one model
            // - Only one model
            // - More than one folder
            // - Only one folder
            if (selectedNetworks.Count > 1)
            {
                // True when at least one selected network has sites, not all of them.
                canBeDeletedWithSites = selectedNetworks.Any(n => n.NetworkSites.Any());
                if (selectedNetworks.Any(n => n.Routes.Any()))
                    deleteMessage = TryFindResource("msgboxtextDeleteNetworksWarningStrFormat_hasRoute") as string;
                else
                    deleteMessage = TryFindResource("msgboxtextDeleteNetworksWarningStrFormat") as string;
            }
            else if (selectedNetworks.Count == 1)
            {
                // The network checks run before the folder checks, so one network plus three
                // folders shows the single-network message.
                canBeDeletedWithSites = selectedNetworks.FirstOrDefault().NetworkSites.Any();
                if (selectedNetworks.FirstOrDefault().Routes.Any())
                    deleteMessage = TryFindResource("msgboxtextDeleteNetworkWarningStrFormat_hasRoute") as string;
                else
                    deleteMessage = TryFindResource("msgboxtextDeleteNetworkWarningStrFormat") as string;
            }
            else if (selectedFolders.Count > 1)
                deleteMessage = TryFindResource("msgboxtextDeleteNetworkFoldersWarningStrFormat") as string;
            else if (selectedFolders.Count == 1)
                deleteMessage = TryFindResource("msgboxtextDeleteNetworkFolderWarningStrFormat") as string;
            #endregion

            #region Show delete message window
            NetworkDeleteDialog dialog = new NetworkDeleteDialog(deleteMessage, deleteWrnMessage, canBeDeletedWithSites);
            dialog.Owner = MainWindow;
            bool? dialogResult = dialog.ShowDialog();
            #endregion

            #region Delete networks and network folders
            if (dialogResult == true)
            {
                // When both networks and folders are selected, the folder branch below adds the
                // folders' networks to the selected ones.
                if (selectedNetworks.Any())
                    selectedCompatibleNetworks = selectedNetworks;

                if (selectedFolders.Any())
                {
                    // Delete all compatible networks of the selected folders
                    selectedCompatibleNetworks = new List<Network>(selectedNetworks);
                    foreach (NetworkFolder networkFolder in selectedFolders)
                    {
                        var networks = networkFolder.SortedNetworks.Where(n => n.IsInputDataCompatible && !selectedCompatibleNetworks.Contains(n)).ToList();
                        selectedCompatibleNetworks.AddRange(networks);
                    }
                }

                // Delete networks
                if (selectedCompatibleNetworks != null)
                {
                    foreach (Network network in selectedCompatibleNetworks)
                    {
                        // The network's tabs are closed before the network is deleted from the
                        // project.
                        TabItemsManager.RemoveNetworkTabItems(network);
                        if (dialog.DeleteWithSites)
                        {
                            foreach (var networkSite in network.NetworkSites)
                            {
                                var site = networkSite.Site;
                                // Sites used by other networks are kept
                                if (site.NetworkSites.Count() <= 1)
                                {
                                    if (MainWindow.MimeviaMapsWindow.MimeviaMapsControl.IsSiteInOpenDialog(site))
                                        MainWindow.MimeviaMapsWindow.MimeviaMapsControl.GetOpenDialog(site).Close();
                                    TabItemsManager.RemoveSiteTabItems(site);
                                }
                            }
                            // Site tabs are closed in the loop above before this call.
                            Project.DeleteNetworkWithSites(network);
                        }
                        else
                            Project.DeleteNetwork(network,
                                                  enumSIProjectEventType.NetworkRemoved);
                    }
                }

                // Delete all selected folders in tree view
                foreach (NetworkFolder folder in selectedFolders)
                {
                    // Folders are deleted only after all networks collected from them have been
                    // deleted.
                    Project.DeleteNetworkFolder(folder);
                }

                // Refreshes the site tree, since deleting with sites can change which sites exist.
                MainWindow.refreshTreeViewSites();
            }
            #endregion
        }

        /// <summary>
        /// Reads the selection from MainWindow.TreeViewNetworks, while the Executed handler reads
        /// NetworkProjectPane.TreeviewNetworkList.
        /// </summary>
        private void commandNetworkDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // When the licence check fails, there is no project or nothing is selected,
            // e.CanExecute keeps its default value.
            if (CheckLicence() && Project != null && MainWindow.TreeViewNetworks.SelectedItems.Count > 0)
            {
                // Retrieve selected network folders
                IEnumerable<NetworkFolder> selectedFolders =
                    MainWindow.TreeViewNetworks.SelectedItems.OfType<NetworkFolder>();

                // If any folder is selected, only the folders decide; the selected networks are
                // not checked. One qualifying folder among several is enough to enable the
                // command.
                if (selectedFolders.Any())
                    // Any selected folder is empty or contains only input data compatible models
                    e.CanExecute = selectedFolders.Any(f => f.Networks.Count == 0 ||
                        f.Networks.All(n => n.IsInputDataCompatible));
                else
                    // Any selected model is input data compatible
                    e.CanExecute = MainWindow.NetworkProjectPane.SelectedNetworks.Any(n => n.IsInputDataCompatible);
            }
        }
        #endregion

        #region New Location Group
        private void commandNetworkFolderNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Project.AddNewNetworkFolder(null);
        }

        private void commandNetworkFolderNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // A new folder needs only a licence and an open project, not a selection.
            e.CanExecute = CheckLicence()
                && (Project != null);
        }
        #endregion
    }
}
