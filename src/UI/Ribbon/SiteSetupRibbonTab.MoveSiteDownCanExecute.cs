using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Data;

using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class SiteSetupRibbonTab : BaseSIRibbonTab
    {
        /// <summary>
        /// Deterimines whether the user can execute one of the 'Button'. Uses logic to determine what they can
        /// and can't do.
        /// </summary>
        private void commandProjectMoveSiteDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CheckLicence() || Project == null)
            {
                e.CanExecute = false;
                return;
            }

            // SelectedItems is re-enumerated on each Any, Contains or Count below, so these
            // queries always reflect the current tree selection.
            IEnumerable<Site> sites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();
            IEnumerable<SiteFolder> siteFolders = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<SiteFolder>();

            // Folders and sites cannot be moved together: a mixed selection is refused before any
            // folder position is checked.
            if (siteFolders.Any())
            {
                if (sites.Any())
                {
                    e.CanExecute = false;
                    return;
                }

                // The last entry of SortedSiteFolders is the folder already at the bottom, so any
                // selection that includes it cannot move down at all.
                if (siteFolders.Contains(Project.SortedSiteFolders.Last()))
                {
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = true;
                return;
            }

            // Nothing selected, or only items that are neither Site nor SiteFolder, leaves nothing
            // to move.
            if (!sites.Any())
            {
                e.CanExecute = false;
                return;
            }

            // A site move is only allowed within one folder; sites selected from two or more
            // folders give a count above one and disable the command.
            if (sites.Select(s => s.SiteFolder).Distinct().Count() != 1)
            {
                e.CanExecute = false;
                return;
            }

            e.CanExecute = true;
            foreach (Site s in sites)
            {
                // Sorted sites are in the reverse order
                if (s == s.SiteFolder.SortedSites.Last())
                    e.CanExecute = false;
            }
        }

        /// <summary>
        /// "Refreshes" the Network Site list with an updated list of Networks and Sites. Meant for calling from commands
        /// that require a Network Site list refresh due to folders not being persistable using a "Tag" element.
        ///
        /// Have to do this as a refresh in order to preserve the select item details - otherwise it will just reset
        /// both lists.
        /// 
        /// </summary>
        private void refreshNetworkSitesList()
        {
            // Make note of the current network selected, clicking on another network will reset the selection ofcourse
            var selectedNetworks = MainWindow.networkProjectPane.treeviewNetworkList.SelectedItems.OfType<Network>();

            // If there was a selected Network before calling this method
            if (selectedNetworks.Count() == 1)
            {
                // Get the selected Network object
                var selectedNetwork = selectedNetworks.FirstOrDefault();

                // If there's an assigned object selected the select it again.
                if (selectedNetwork != null)
                {
                    // The refresh clears the tree's selection, so the single Network noted above
                    // is selected again straight afterwards; with zero or several selected,
                    // nothing is refreshed.
                    MainWindow.networkProjectPane.treeviewNetworkList.Items.Refresh();
                    MainWindow.networkProjectPane.treeviewNetworkList.SetSelectedItem(selectedNetwork);
                }
            }
        }
    }
}
