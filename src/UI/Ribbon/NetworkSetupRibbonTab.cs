/*
 * Moves the selected folders, networks or routes in the network tree one step through their sorted
 * order, then restores the tree selection. The command handler acts on only one kind of item,
 * checking folders first, then networks, then routes. The CanExecute handler enables the command
 * only when no selected item is already last in its sorted list.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Methods

        #region Command event handlers

        private void commandNetworkMoveDown_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // These are deferred queries over the tree's current selection, so every use below
            // enumerates SelectedItems again.
            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Network>();
            var selectedNetworkFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>();
            var selectedRoutes = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Route>();

            if (selectedNetworkFolders.Any())
            {
                // Items are processed in ascending Position order. For example, if folders at
                // positions 2 and 0 are selected, the folder at 0 is moved first.
                var selectedNetworkFolderArray = selectedNetworkFolders.OrderBy(n => n.Position).ToArray();
                for (int index = 0; index < selectedNetworkFolderArray.Length; ++index)
                {
                    var networkFolder = selectedNetworkFolderArray[index];
                    // A folder that is last in the project's sorted folders is skipped, so it is
                    // never passed to MoveNetworkFolder.
                    if (networkFolder == Project.SortedNetworkFolders.LastOrDefault()) continue;
                    Project.MoveNetworkFolder(networkFolder, moveDown: false);
                }
                // The selection is captured into a list here and reapplied, so the moved items
                // stay selected after the tree is reordered.
                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedNetworkFolders.ToList<object>());
            }
            else if (selectedNetworks.Any())
            {
                var selectedNetworkArray = selectedNetworks.OrderBy(n => n.Position).ToArray();
                for (int index = 0; index < selectedNetworkArray.Length; ++index)
                {
                    var network = selectedNetworkArray[index];
                    // A network is skipped when it is last in its own folder's sorted networks.
                    if (network == network.NetworkFolder.SortedNetworks.LastOrDefault()) continue;
                    Project.MoveNetwork(network, moveDown: false);
                }
                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedNetworks.ToList<object>());
            }
            else if (selectedRoutes.Any())
            {
                var selectedRouteArray = selectedRoutes.OrderBy(n => n.Position).ToArray();
                for (int index = 0; index < selectedRouteArray.Length; ++index)
                {
                    var route = selectedRouteArray[index];
                    // Routes are reordered through their own network rather than through the
                    // project.
                    if (route == route.Network.SortedRoutes.LastOrDefault()) continue;
                    route.Network.MoveRoute(route, moveDown: false);
                }
                MainWindow.NetworkProjectPane.TreeviewNetworkList.ReapplySelections(selectedRoutes.ToList<object>());
            }
            else return;
        }

        private void commandNetworkMoveDown_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Without a valid licence or an open project, the command is disabled before the
            // selection is even read.
            if (!CheckLicence() || Project == null)
            {
                e.CanExecute = false;
                return;
            }

            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Network>();
            var selectedNetworkFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>();
            var selectedRoutes = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Route>();

            // Folders and networks cannot be moved together.
            if (selectedNetworkFolders.Any() && selectedNetworks.Any())
            {
                e.CanExecute = false;
            }
            else if (selectedNetworks.Any() && selectedNetworks.Select(s => s.NetworkFolder).Distinct().Count() == 1)
            {
                e.CanExecute = true;

                foreach (var nw in selectedNetworks)
                {
                    if (nw == nw.NetworkFolder.SortedNetworks.LastOrDefault()) { e.CanExecute = false; break; }
                }
            }
            else if (selectedNetworkFolders.Any() && !selectedNetworkFolders.Contains(Project.SortedNetworkFolders.LastOrDefault()))
            {
                e.CanExecute = true;
            }
            else if (selectedRoutes.Any() && selectedRoutes.Select(s => s.Network).Distinct().Count() == 1)
            {
                e.CanExecute = true;

                foreach (var nw in selectedRoutes)
                {
                    if (nw == nw.Network.SortedRoutes.LastOrDefault()) { e.CanExecute = false; break; }
                }
            }
            else e.CanExecute = false;
        }

        #endregion

        #endregion
    }
}
