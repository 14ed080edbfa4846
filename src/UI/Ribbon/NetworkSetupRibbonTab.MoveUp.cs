/*
 * Moves the selected items of the network tree one place up, handling one kind of item per call:
 * folders first, otherwise networks, otherwise routes. The CanExecute handler needs a passed
 * licence check and an open project. It enables the command when the selection holds folders,
 * networks from one folder or routes from one network, none of which is already first in its
 * container. The Execute handler sorts the chosen items by Position, has the project or the owning
 * network move each one, then restores the tree selection.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using Route = AlroVex.SI.Data.Route;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {

        private void commandNetworkMoveUp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // These OfType queries are deferred, so each Any or ToList call re-reads SelectedItems
            // as it stands at that moment.
            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Network>();
            var selectedNetworkFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>();
            var selectedRoutes = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Route>();

            // Folders take priority over networks, and networks over routes, so a mixed selection
            // moves only the first kind present.
            if (selectedNetworkFolders.Any())
            {
                // Sorting by Position ascending moves the upper items first; for example, folders
                // selected at positions 3 and 2 are moved as 2, then 3.
                var selectedNetworkFoldersArray =
                    (from n in selectedNetworkFolders orderby n.Position select n).ToArray();

                for (var i = 0; i < selectedNetworkFoldersArray.Length; i++)
                {
                    var selectedNetworkFolder = selectedNetworkFoldersArray[i];

                    // The first folder is looked up again on each pass, so a folder that is now at
                    // the top is skipped instead of being moved.
                    if (selectedNetworkFolder == Project.SortedNetworkFolders.FirstOrDefault())
                        continue;

                    Project.MoveNetworkFolder(selectedNetworkFolder, true);
                }

                // The deferred query is evaluated here, against the selection as it stands after
                // the moves.
                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedNetworkFolders.ToList<object>());
            }
            else if (selectedNetworks.Any())
            {
                var selectedNetworksArray = (from n in selectedNetworks orderby n.Position select n).ToArray();

                for (var i = 0; i < selectedNetworksArray.Length; i++)
                {
                    var selectedNetwork = selectedNetworksArray[i];

                    // A network counts as first only within its own folder's sorted list, not
                    // across the whole project.
                    if (selectedNetwork == selectedNetwork.NetworkFolder.SortedNetworks.FirstOrDefault())
                        continue;

                    Project.MoveNetwork(selectedNetwork, true);
                }

                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedNetworks.ToList<object>());
            }
            else if (selectedRoutes.Any())
            {
                var selectedRoutesArray = (from n in selectedRoutes orderby n.Position select n).ToArray();

                for (var i = 0; i < selectedRoutesArray.Length; i++)
                {
                    var selectedRoute = selectedRoutesArray[i];

                    if (selectedRoute == selectedRoute.Network.SortedRoutes.FirstOrDefault())
                        continue;

                    // Routes are moved by their owning network rather than by the project.
                    selectedRoute.Network.MoveRoute(selectedRoute, true);
                }

                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedRoutes.ToList<object>());
            }
        }

        private void commandNetworkMoveUp_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CheckLicence())
            {
                e.CanExecute = false;
                return;
            }

            if (Project == null)
            {
                e.CanExecute = false;
                return;
            }

            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Network>();
            var selectedNetworkFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>();
            var selectedRoutes = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Route>();

            // A selection that mixes networks and folders is refused, since Execute would move
            // only the folders.
            if (selectedNetworks.Any() && selectedNetworkFolders.Any())
            {
                e.CanExecute = false;
                return;
            }

            // Networks spread over several folders skip this block and fall through to the route
            // checks, which disable the command when no routes are selected.
            if (selectedNetworks.Any() && selectedNetworks.Select(s => s.NetworkFolder).Distinct().Count() == 1)
            {
                e.CanExecute = true;

                foreach (var network in selectedNetworks)
                {
                    // One network already at the top of its folder disables the command for the
                    // whole selection.
                    if (network == network.NetworkFolder.SortedNetworks.FirstOrDefault())
                    {
                        e.CanExecute = false;
                        return;
                    }
                }

                return;
            }

            if (selectedNetworkFolders.Any())
            {
                // When the project's first folder is selected, this block does not return, and the
                // route checks decide the result.
                if (!selectedNetworkFolders.Contains(Project.SortedNetworkFolders.FirstOrDefault()))
                {
                    e.CanExecute = true;
                    return;
                }
            }

            if (selectedRoutes.Any())
            {
                // Routes drawn from more than one network disable the command.
                if (selectedRoutes.Select(s => s.Network).Distinct().Count() != 1)
                {
                    e.CanExecute = false;
                    return;
                }

                e.CanExecute = true;

                foreach (var route in selectedRoutes)
                {
                    if (route == route.Network.SortedRoutes.FirstOrDefault())
                    {
                        e.CanExecute = false;
                        return;
                    }
                }
            }
            else
                e.CanExecute = false;
        }

    }
}
