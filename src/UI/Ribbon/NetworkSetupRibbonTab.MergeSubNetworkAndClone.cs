/*
 * Command handlers on the network setup ribbon tab for merging, subnetwork creation, cloning with
 * sites, rotation and plain cloning. Most Executed handlers pick a network and open a modal dialog
 * owned by the main window. After that dialog closes they clear its bindings, detach the network
 * and return focus to the active tab. CanExecute handlers combine CheckNetworkInputCanExecute with
 * checks specific to each command. Clone instead works on the tree view selection: it clones
 * folders first, then the networks outside them, using the naming and placement options from user
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Experiment

        private void commandMergeNetworksConfigure_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            // A network passed as the parameter is used only if it is input-data compatible;
            // otherwise net becomes null and nothing opens. With no parameter, the first network
            // from GetSelectedNetworksForInput is used.
            Network net = e.Parameter as Network;

			if (net == null)
				net = GetSelectedNetworksForInput(false).FirstOrDefault();
			else if (!net.IsInputDataCompatible)
				net = null;
			
			if (net != null)
			{
				Boolean dialogreturn = false;

                // The dialog is held as its base type, so only base members are set here; Apply is
                // shown and Process hidden.
                MasterNetworkBasedDialog dialog = new AddSubnetworkToNetworkConfigurationDialog();

                dialog.Network = net;
                dialog.Owner = MainWindow;
                dialog.ShowApplyButton = true;
                dialog.ShowProcessButton = false;
                // ShowDialog blocks until the window closes, so the cleanup below runs only
                // afterwards.
                dialog.ShowDialog();
                dialogreturn = true;

				// Cleanup runs after the dialog has closed, and any exception from it is caught
				// and discarded so it never leaves the command handler.
				try
				{
					// The active tab is read after the dialog closes, so focus returns to whatever
					// tab is current at that point.
					TabItemBase nextTab = MainWindow.TabControlManager.SelectedTabManager.ActiveTab;

                    if (dialogreturn == false)
                        dialog.Close();

                    // Removing command and data bindings and nulling Network detaches the closed
                    // window from the network it was editing.
                    dialog.CommandBindings.Clear();
                    System.Windows.Data.BindingOperations.ClearAllBindings(dialog);

                    dialog.Network = null;

                    if (nextTab != null) nextTab.FocusOnContent();
				}
				catch (Exception) { }
			}
        }

        private void commandMergeNetworksConfigure_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            Network n = e.Parameter as Network;

            // With no parameter the selection check applies, and the project must hold at least
            // two compatible networks. With one compatible network the count is 1, which is not
            // greater than 1, so the command is disabled.
            if (n == null)
                e.CanExecute = CheckNetworkInputCanExecute(true, false) 
                    && Project.AllNetworks.Count(n => n.IsInputDataCompatible == true) > 1;
            else
                e.CanExecute = CheckLicence() && Project !=null 
                    && n.IsInputDataCompatible && n.NetworkSites.Count > 0 
                    && Project.AllNetworks.Count(n => n.IsInputDataCompatible == true) > 1;
        }

        #endregion

        #region Subnetwork

        private void commandSubNetworkConfigure_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            Network net = null;

			// Only a missing parameter leads to a selection lookup; a non-null parameter leaves
			// net null, so the handler does nothing.
			if (e.Parameter == null)
				net = GetSelectedNetworksForInput(false).FirstOrDefault();
			
			if (net != null)
			{
				Boolean dialogreturn = false;

				SubNetworkConfigurationDialog winSubNetwork = new SubNetworkConfigurationDialog();

				winSubNetwork.Owner = MainWindow;
				winSubNetwork.Network = net;
                winSubNetwork.ShowApplyButton = false;
                winSubNetwork.ShowProcessButton = false;
                winSubNetwork.ShowDialog();
				dialogreturn = true;

				try
				{
                    TabItemBase nextTab = MainWindow.TabControlManager.SelectedTabManager.ActiveTab;

					if (dialogreturn == false)
						winSubNetwork.Close();

					winSubNetwork.CommandBindings.Clear();
					System.Windows.Data.BindingOperations.ClearAllBindings(winSubNetwork);
					winSubNetwork.Network = null;

                    if (nextTab != null) nextTab.FocusOnContent();
				}
				catch (Exception) { }
			}
		}

        private void commandSubNetworkConfigure_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled as soon as any selected network has an AssignScheme set.
            e.CanExecute = CheckNetworkInputCanExecute(true, false)
                && !MainWindow.NetworkProjectPane.SelectedNetworks.Any(n => n.AssignScheme != null);
        }

		#endregion

		#region Cloning

        private void commandSubNetworkWithSitesConfigure_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            Network net = null;

            if (e.Parameter == null)
                net = GetSelectedNetworksForInput(false).FirstOrDefault();

            if (net != null)
            {
                Boolean dialogreturn = false;

                SubNetworkConfigurationDialog winSubNetwork = new SubNetworkConfigurationDialog();

                winSubNetwork.Owner = MainWindow;
                winSubNetwork.Network = net;
                winSubNetwork.ShowApplyButton = false;
                winSubNetwork.ShowProcessButton = false;
                // Same dialog and cleanup as the subnetwork command, but switched into
                // clone-with-sites mode before it is shown.
                winSubNetwork.IsCloneNetworkWithSites = true;
                winSubNetwork.ShowDialog();
                dialogreturn = true;

                try
                {
                    TabItemBase nextTab = MainWindow.TabControlManager.SelectedTabManager.ActiveTab;

                    if (dialogreturn == false)
                        winSubNetwork.Close();

                    winSubNetwork.CommandBindings.Clear();
                    System.Windows.Data.BindingOperations.ClearAllBindings(winSubNetwork);
                    winSubNetwork.Network = null;

                    if (nextTab != null) nextTab.FocusOnContent();
                }
                catch (Exception) { }
            }
        }

        private void commandSubNetworkWithSitesConfigure_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckNetworkInputCanExecute(true, false)
                && !MainWindow.NetworkProjectPane.SelectedNetworks.Any(n => n.AssignScheme != null);
        }

        #endregion

        #region Rotation

        private void commandNetworkRotate_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the other dialogs, this one gets no binding cleanup or focus restore after it
            // closes.
            Network net = GetSelectedNetworksForInput(false).FirstOrDefault();

            if (net == null)
                return;

            RotateNetworkDialog dialog = new RotateNetworkDialog() { Owner = MainWindow, Network = net };

            dialog.ShowDialog();
        }

        private void commandNetworkRotate_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // The conditions short-circuit, so the corridor check on the first selected network
            // runs only after the selection check passes and no selected network has a site with
            // non-local scenarios.
            e.CanExecute = CheckNetworkInputCanExecute(true, false)
                && !MainWindow.NetworkProjectPane.SelectedNetworks.Any(n => n.NetworkSites.Any(m => m.Site.HasNonLocalScenarios))
                && MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault().NetworkType != enumSINetworkTypes.Corridor;
        }
        #endregion

        #region Clone

        private void commandNetworkClone_Executed(Object sender, ExecutedRoutedEventArgs e)
        {
            // Convert the folders selected to a list
            List<NetworkFolder> selectedFolders
                = MainWindow.TreeViewNetworks.SelectedItems.OfType<NetworkFolder>().ToList();

            // Convert the network selected to a list (before the folder pass, whose copies the
            // window selects as they are made)
            List<Network> selectedNetworks
                = MainWindow.TreeViewNetworks.SelectedItems.OfType<Network>().Where(n => !selectedFolders.Contains(n.NetworkFolder)).ToList();

            // Folders in list
            if (selectedFolders.Count > 0)
            {
                // Options are read from user settings on every run, so a changed suffix or
                // placement applies to the next clone.
                Project.CloneNetworkFolders(selectedFolders, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, false, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
            }

            // Networks in list
            if (selectedNetworks.Count > 0)
            {
                Project.CloneNetworks(selectedNetworks ,null, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
            }
        }

        private void commandNetworkClone_CanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is disabled whenever a Route is part of the tree selection.
            e.CanExecute = CheckNetworkInputCanExecute(false, true)
                && MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>().Any() == false;
            // The button's enabled state and text colour are set here by hand to match CanExecute:
            // black when it can run, gray when it cannot.
            ribbonButtonNetworkClone.IsEnabled = e.CanExecute;
            if (e.CanExecute)
                ribbonButtonNetworkClone.Foreground = Brushes.Black;
            else
                ribbonButtonNetworkClone.Foreground = Brushes.Gray;
        }
        #endregion
    }
}
