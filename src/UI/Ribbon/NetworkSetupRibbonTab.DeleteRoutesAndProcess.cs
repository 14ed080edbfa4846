/*
 * Removes the routes selected in the network tree, opens the configuration dialog for a single
 * selected network, and starts processing for the selected networks. Route deletion sorts the
 * selection into blocked and deletable routes, warns about the blocked ones, and asks for
 * confirmation. It then works network by network: it closes route tabs, deletes the routes,
 * reprocesses or drops outputs, and finally checks the signal-offset settings. Every action runs
 * through MainWindow's project pane, TabItemsManager and MainWindow.ProcessingEngine.
 */
using GongSolutions.Wpf.DragDrop;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class NetworkSetupRibbonTab : Controls.BaseSIRibbonTab
    {
        private void DeleteRoutes()
        {
            // Routes whose network is not IsInputDataCompatible are dropped here, so they are
            // neither deleted nor reported.
            List<Route> selectedRoutes = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Route>().Where(r => r.Network.IsInputDataCompatible).ToList();
            List<Route> routesToDelete = new List<Route>();
            List<Route> routesCant = new List<Route>();
            List<Route> fixedRoutesCant = new List<Route>();
            List<Network> networksChanged = new List<Network>();

            // The first matching test decides a route's list. A route with IsValidAssignRoute true
            // goes to fixedRoutesCant even if it would also meet the signal-offset condition.
            foreach (Route route in selectedRoutes)
            {
                if (route.IsValidAssignRoute)
                {
                    fixedRoutesCant.Add(route);
                }
                else if (route.Network.HasNetworkOutput && route.IsIncludedInSignalOffsetCal && route.Network.SignalOffsetOption == (int)enumSignalOffsetCalculationOption.SignalOffsetReferenceAndRoutes)
                {
                    // A route is blocked only when three things hold together: its network has
                    // output, the route is part of the signal offset calculation, and the option
                    // is SignalOffsetReferenceAndRoutes.
                    routesCant.Add(route);
                }
                else
                {
                    routesToDelete.Add(route);
                }
            }

            // Plural and singular messages use separate resources. Names are joined with a newline
            // plus indentation, so each name sits on its own line. These warnings come before the
            // confirmation, and deletable routes still proceed.
            if (fixedRoutesCant.Count > 1)
            {
                ShowWarningMessage(String.Format(TryFindResource("dialogtextFixedRouteConfiguration_CantDeleteMessage") as string, String.Join("\n       ", fixedRoutesCant.Select(r => r.Name).ToArray())));
            }
            else if (fixedRoutesCant.Count == 1)
            {
                ShowWarningMessage(String.Format(TryFindResource("dialogtextFixedRouteConfiguration_CantDeleteMessage_Single") as string, String.Join("\n       ", fixedRoutesCant.Select(r => r.Name).ToArray())));
            }

            if (routesCant.Count > 1)
            {
                ShowWarningMessage(String.Format(TryFindResource("dialogtextRouteConfiguration_CantDeleteMessage") as string, String.Join("\n       ", routesCant.Select(r => r.Name).ToArray())));
            }
            else if (routesCant.Count == 1)
            {
                ShowWarningMessage(String.Format(TryFindResource("dialogtextRouteConfiguration_CantDeleteMessage_Single") as string, String.Join("\n       ", routesCant.Select(r => r.Name).ToArray())));
            }

            // If every selected route was blocked, the method stops after the warnings without
            // asking for confirmation.
            if (routesToDelete.Count == 0)
            {
                return;
            }

            string tabNames;
            // The plural message is used unformatted, while the singular one has the route name
            // inserted.
            if (routesToDelete.Count > 1)
            {
                tabNames = TryFindResource("msgboxtextDeleteRoutesWarningStrFormat") as string;
            }
            else
            {
                tabNames = String.Format(TryFindResource("msgboxtextDeleteRouteWarningStrFormat") as string, routesToDelete[0].Name);
            }

            // Yes is the default button, and everything below runs only on Yes.
            if (MessageBox.Show(tabNames, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes)
            {
                MainWindow.NetworkProjectPane.TreeviewNetworkList.DeselectAll();

                // Grouping by network lets DeleteRoutes run once per network with all of that
                // network's routes.
                foreach (IGrouping<Network, Route> item in routesToDelete.GroupBy(r => r.Network))
                {
                    Network network = item.Key;
                    IEnumerable<Route> routes = item.Where(r => r.Network.Equals(network));
                    bool assignRoute_remaining = false;
                    // Any runs immediately, so the summary flag is read before DeleteRoutes
                    // removes the routes.
                    bool inMultiRoutesSummary = routes.Any(r => r.IsIncludedInMultiRoutesSummary);

                    foreach (Route route in routes)
                    {
                        TabItemsManager.RemoveRouteTabItems(route);
                        assignRoute_remaining |= route.IsValidAssignRoute;
                    }

                    network.DeleteRoutes(routes, true, true);

                    // The network is reprocessed by routes only if it still has output and at
                    // least one deleted route was in the multi-routes summary.
                    if (network.HasNetworkOutput && inMultiRoutesSummary)
                    {
                        MainWindow.ProcessingEngine.ProcessNetworkByRoutes(MainWindow, network, null, network.AssignScheme);
                    }

                    if (network.AssignScheme != null && assignRoute_remaining)
                    {
                        network.RemoveOutput(true, true);
                    }

                    // The by-routes output tabs close once the network has no output or no routes
                    // remain.
                    if (!network.HasNetworkOutput || !network.Routes.Any())
                    {
                        TabItemsManager.RemoveNetworkOutputByRoutesTabItems(network);
                    }

                    // Groups have distinct keys, so each changed network is recorded once.
                    if (!networksChanged.Contains(network))
                    {
                        networksChanged.Add(network);
                    }
                }
            }

            // A single warning is raised if any changed network lacks a valid primary reference
            // site. When the user declines, networksChanged stays empty, Any is false, and no
            // warning appears.
            if (networksChanged.Any(nw => !nw.ValidateSignalOffsetPrimaryRouteRefSite()))
            {
                MessageBox.Show(TryFindResource("msgboxtextDeleteRoutesNoReferenceSite") as string, TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // This check runs only when every network passed the reference-site check, so at most
            // one of the two warnings is shown.
            if (networksChanged.Any(nw => !nw.ValidateSignalOffsetRoutePriorityOrder()))
            {
                MessageBox.Show(TryFindResource("msgboxtextDeleteRoutesRoutePriorityOrder") as string, TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private Nullable<bool> OpenNetworkConfigurationDialog()
        {
            // Null means the dialog was not shown, either because no project is open or because
            // the selection does not hold exactly one network. This lets callers tell it apart
            // from a cancelled dialog.
            if (Project == null)
            {
                return null;
            }

            if (MainWindow.NetworkProjectPane.SelectedNetworks.Count() != 1)
            {
                return null;
            }

            NetworkConfigurationDialog networkConfigDialog = new NetworkConfigurationDialog();
            Network network = MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault();
            // The dialog is given the network, its AssignScheme and whether it is an Assign
            // network before it opens.
            networkConfigDialog.IsAssignNetwork = network.NetworkType == enumSINetworkTypes.Assign;
            networkConfigDialog.Network = network;
            networkConfigDialog.AssignScheme = network.AssignScheme;
            networkConfigDialog.Owner = MainWindow;
            networkConfigDialog.ShowDialog();

            try
            {
                // After the modal dialog closes, its command bindings, data bindings and Network
                // reference are cleared. Exceptions from this cleanup are ignored, so DialogResult
                // is still returned.
                networkConfigDialog.CommandBindings.Clear();
                BindingOperations.ClearAllBindings(networkConfigDialog);
                networkConfigDialog.Network = null;
            }
            catch (Exception)
            {
            }

            return networkConfigDialog.DialogResult;
        }

        private void commandNetworkProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            List<Network> selectedNetworks = GetSelectedNetworksForInput(false, null).ToList();

            // If the selection includes any Assign network, the user must accept the assign
            // warning. Declining processes nothing at all.
            if (selectedNetworks.Any(n => n.NetworkType == enumSINetworkTypes.Assign) && !ShowAssignProcessWarning())
            {
                return;
            }

            // ApplicationStatus is set to Processing before the single or batch call. With no
            // networks selected, neither branch runs and the status is left as it was.
            if (selectedNetworks.Count == 1)
            {
                MainWindow.ApplicationStatus = (int)enumApplicationStatus.Processing;
                MainWindow.ProcessingEngine.ProcessNetwork(MainWindow, selectedNetworks[0]);
            }
            else if (selectedNetworks.Count > 1)
            {
                MainWindow.ApplicationStatus = (int)enumApplicationStatus.Processing;
                MainWindow.ProcessingEngine.ProcessAllNetworks(MainWindow, selectedNetworks);
            }
        }
    }
}
