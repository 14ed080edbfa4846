/*
 * Runs the network ribbon tab's commands for processing one or all networks, laying out, creating
 * and configuring networks. Each CanExecute handler gates its command on licence, an open project,
 * input compatibility, site count and network type. The process handler also greys out and
 * disables the ribbon split button. Layout requests go through TabItemsManager.OpenReports with a
 * callback into LayoutNetwork. Processing all networks passes the filtered list to the processing
 * engine, after an optional unsaved-changes warning when an assign network is included. Creating a
 * network opens the configuration dialog and, unless it returns true, deletes the first selected
 * network if it has no sites.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Methods

        /// <summary>
        /// Returns false only when the user presses Cancel in the warning dialog. It returns true
        /// when the option is off, when the project is unmodified, or when the user confirms.
        /// </summary>
        private bool ShowAssignProcessWarning()
        {
            if (UserSettingsManager.UserOptions.Show_save_before_process_assign_network_warning)
            {
                bool? isModified = MainWindow?.ProjectContext?.IsModified;
                // A missing MainWindow or ProjectContext yields null, which GetValueOrDefault
                // treats as unmodified, so no warning is shown.
                if (isModified.GetValueOrDefault())
                {
                    var dialog = new DoNotShowAgainMsgDialog(Application.Current.TryFindResource("msgWarningAssignProcess") as string);
                    dialog.Owner = MainWindow;
                    dialog.ShowCancelButton = true;
                    dialog.ShowApplyButton = false;
                    dialog.ShowOKButton = true;
                    dialog.ShowYesButton = false;
                    dialog.ShowNoButton = false;
                    dialog.Title = TryFindResource("msgWarningAssignProcessHeader") as string;
                    dialog.iconConfirm.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg");
                    dialog.ShowDialog();

                    // The dialog's ShowConfirmationMsg becomes the stored option, so once it comes
                    // back false, later calls skip the dialog entirely.
                    UserSettingsManager.UserOptions.Show_save_before_process_assign_network_warning = dialog.ShowConfirmationMsg;

                    // Only Cancel aborts; OK or any other way of closing lets processing continue.
                    if (dialog.ButtonClicked == GeneralPurposeModelDialog.DlgResults.CANCEL) return false;
                }
            }

            return true;
        }

        #endregion

        #region Methods - Command Processing

        #region Process Network Command

        private void commandNetworkProcess_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The same result sets both the command state and the button's look below, so this
            // handler also refreshes the visual enable state.
            e.CanExecute = CheckNetworkInputCanExecute(false, false);

            var tab = MainWindow.SelectedRibbonTab as BaseSIRibbonTab;

            if (e.CanExecute)
            {
                ribbonButtonProcessNetwork.Foreground = Brushes.Black;

                // The split button is looked up by name in the currently selected ribbon tab; if
                // no match is found there, only the foreground brush changes.
                if (tab?.FindChild<RibbonSplitButtonEx>("ribbonButtonProcessNetwork", 20, 0) is RibbonSplitButtonEx split)
                    split.IsEnabled = true;
            }
            else
            {
                ribbonButtonProcessNetwork.Foreground = Brushes.Gray;

                if (tab?.FindChild<RibbonSplitButtonEx>("ribbonButtonProcessNetwork", 20, 0) is RibbonSplitButtonEx split)
                    split.IsEnabled = false;
            }
        }

        #endregion

        #region Process All Networks Command 

        /// <summary>
        /// Whether a network of this type can be processed or laid out on its own: as for the
        /// network input commands, any type but a vehicle network.
        /// </summary>
        private static bool StandAloneModeEnabledCanExecute(bool singleNetwork, enumSINetworkTypes networkType)
        {
            return networkType.NotVehicle();
        }

        private void commandProjectProcessAllNetworks_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only networks with compatible input data, sites and an enabled network type are processed
            var networksToProcess = Project.SortedNetworks.Where(n => n.IsInputDataCompatible && n.NetworkSites.Count > 0 && StandAloneModeEnabledCanExecute(false, n.NetworkType)).ToList();

            // Warn before processing when an assign network is included
            if (networksToProcess.Any(n => n.NetworkType == enumSINetworkTypes.ASSIGN_NETWORK) && !ShowAssignProcessWarning()) return;

            // The status is set before the engine is called; this handler never sets it back.
            MainWindow.ApplicationStatus = (int)enumApplicationStatus.Processing;
            MainWindow.ProcessingEngine.ProcessAllNetworks(MainWindow, networksToProcess);
        }

        private void commandProjectProcessAllNetworks_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Applies the same filter as the Executed handler, but over AllNetworks, so the
            // command is enabled as soon as one network qualifies.
            e.CanExecute = CheckLicence() && Project != null && Project.AllNetworks.Any(n => n.IsInputDataCompatible && n.NetworkSites.Count > 0 && StandAloneModeEnabledCanExecute(false, n.NetworkType));

        }

        #endregion

        #region Layout Of Network Command

        private void commandNetworkLayout_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Captured before the deferred callback runs, so focus later goes to the tab group
            // that was active at the time of the click.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            AlroVex.SI.Data.Network network;

            // A null argument comes from a direct call in code; it lays out the selection after
            // folder confirmation but does not move focus.
            if (e == null)
            {
                if (CheckAndConfirmFolderSelection())
                {
                    TabItemsManager.OpenReports(() => { LayoutNetwork(); });
                }
                return;
            }

            if (e.Parameter == null)
            {
                if (!CheckAndConfirmFolderSelection()) return;

                // A multi-selection tree as the source lays out the selection without moving
                // focus, so focus stays in the tree.
                if (e.Source is TreeViewMultiSelection)
                {
                    TabItemsManager.OpenReports(() => { LayoutNetwork(); });
                    return;
                }

                TabItemsManager.OpenReports(() =>
                {
                    LayoutNetwork();
                    // Other sources without a parameter move the focus to the layout report so
                    // the user sees it.
                    activeTabGroup.SelectedTabItem.FocusOnContent();
                });
                return;
            }

            network = e.Parameter as AlroVex.SI.Data.Network;

            // Missing or incompatible networks are ignored silently, with no message.
            if (network == null || !network.IsInputDataCompatible) return;

            // With a parameter, only plain and assign networks are laid out; any other type falls
            // through and nothing happens.
            if (network.NetworkType == enumSINetworkTypes.NETWORK)
            {
                TabItemsManager.OpenReports(() => { LayoutNetwork(network); });
                return;
            }

            if (network.NetworkType == enumSINetworkTypes.ASSIGN_NETWORK)
            {
                TabItemsManager.OpenReports(() => { LayoutNetwork(network); });
            }
        }

        private void commandNetworkLayout_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var network = e.Parameter as AlroVex.SI.Data.Network;

            // Without a parameter the request comes from the ribbon, so the layout split button is
            // kept in step with the result.
            if (network == null)
            {
                e.CanExecute = CheckNetworkInputCanExecute(false, true);
                ribbonSplitNetworkLayoutButton.IsEnabled = e.CanExecute;
                return;
            }

            // Check for StandAloneMode disabled network
            e.CanExecute = CheckLicence() && Project != null && network.IsInputDataCompatible && network.NetworkSites.Count > 0 && StandAloneModeEnabledCanExecute(true, network.NetworkType);
        }

        /// <summary>
        /// Opens the layout report of the network, or of each network selected for input: the
        /// assignment layout (402) of an assignment network's scheme, else the network layout
        /// (201), in the active tab group.
        /// </summary>
        private void LayoutNetwork(AlroVex.SI.Data.Network network = null)
        {
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;
            // An explicit network is laid out alone; otherwise each network selected for input
            // gets its own report, and an existing tab is reused where ShowOrCreate finds one. For
            // example, a selection of an assign network with a scheme and a plain network opens
            // report 402 for the scheme and report 201 for the plain network.
            IEnumerable<AlroVex.SI.Data.Network> networks = network != null ? new[] { network } : GetSelectedNetworksForInput();
            foreach (var n in networks)
            {
                // An assign network with no scheme falls back to the ordinary network layout
                // (201).
                if (n.NetworkType == enumSINetworkTypes.ASSIGN_NETWORK && n.AssignScheme != null)
                    TabItemsManager.ShowOrCreate<TabItems.StandardReportTabItem>(7, 402, n.AssignScheme, Project, 0, -3, activeTabGroup);
                else
                    TabItemsManager.ShowOrCreate<TabItems.StandardReportTabItem>(2, 201, n, Project, 0, -3, activeTabGroup);
            }
        }

        #endregion Layout Of Network Command

        #region New Network Command

        private void commandNetworkNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AlroVex.SI.Data.Network network;

            // The network is added before the modal dialog opens, so the dialog works on the newly
            // selected network.
            AddNewNetwork();

            var dlgResult = OpenNetworkConfigurationDialog();

            // Only an explicit true result keeps the network; false or null falls through to the
            // cleanup below.
            if (dlgResult == true) return;

            // Cleanup removes the first selected network only while it still has no sites, so a
            // network that gained sites survives a cancelled dialog.
            if (MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault() is AlroVex.SI.Data.Network firstNetworkSelected && firstNetworkSelected.NetworkSites.Count == 0)
            {
                network = firstNetworkSelected;
                Project.DeleteNetwork(network, enumSIProjectEventType.CurrentNetworkChanged);
            }
        }

        private void commandNetworkNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Creating a network needs a licence, an open project and at least one site in the
            // project.
            e.CanExecute = CheckLicence() && Project != null && Project.HasSites;
        }

        #endregion

        #region Configure Network Command

        private void commandNetworkConfigure_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            bool open = false;
            NetworkConfigurationDialog networkConfigurationDialog = null;
            AlroVex.SI.Data.Network network = null;
            var selectedNetwork = e.Parameter as AlroVex.SI.Data.Network;

            // With no parameter, the first network selected for input is configured; a parameter
            // that is not input-compatible leaves network null and the command does nothing.
            if (selectedNetwork == null) network = System.Linq.Enumerable.FirstOrDefault(GetSelectedNetworksForInput(true));
            else if (selectedNetwork.IsInputDataCompatible) network = selectedNetwork;

            if (network == null) return;

            open = false;
            networkConfigurationDialog = new NetworkConfigurationDialog();
            // The dialog is configured before ShowDialog, which blocks until the user closes it.
            networkConfigurationDialog.IsAssignNetwork = network.NetworkType == enumSINetworkTypes.ASSIGN_NETWORK;
            networkConfigurationDialog.Network = network;
            networkConfigurationDialog.AssignScheme = network.AssignScheme;
            networkConfigurationDialog.Owner = MainWindow;
            networkConfigurationDialog.ShowDialog();

            open = true;

            try
            {
                if (networkConfigurationDialog != null)
                {
                    if (!open)
                    {
                        try
                        {
                            networkConfigurationDialog.Close();
                        }
                        catch { }
                    }

                    // After the dialog closes, its command and data bindings are cleared and its
                    // Network reference is dropped, so the dialog keeps no hold on the network.
                    networkConfigurationDialog.CommandBindings.Clear();
                    BindingOperations.ClearAllBindings(networkConfigurationDialog);
                    networkConfigurationDialog.Network = null;
                }

                // Focus returns to the active tab's content; any exception during this cleanup is
                // swallowed.
                var activeTab = MainWindow.TabControlManager.SelectedTabManager.ActiveTab;
                activeTab?.FocusOnContent();
            }
            catch (Exception)
            {
            }
        }


        private void commandNetworkConfigure_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var network = e.Parameter as AlroVex.SI.Data.Network;

            if (network == null)
            {
                e.CanExecute = CheckNetworkInputCanExecute(true, true);
                return;
            }

            // Unlike layout, there is no network-type check, so any compatible network with sites
            // can be configured.
            e.CanExecute = CheckLicence() && Project != null && network.IsInputDataCompatible && network.NetworkSites.Count > 0;
        }

        #endregion Configure Network Command

        #endregion Command processing
    }
}
