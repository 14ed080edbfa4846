/*
 * Ribbon command handlers for assignment networks: editing a network's assign scheme, showing
 * input routes, laying out networks, exporting assigned flows as new networks, cloning assignment
 * networks and folders, and opening the trip matrix forecast window. Most handlers read the
 * current selection from the main window's network pane or tree view rather than from command
 * arguments. Every dialog is modal and owned by the main window, and follow-up work runs only when
 * its DialogResult is true. Export and clone calls pass the same naming, placement and ID options
 * from UserSettingsManager, so new items follow the user's settings.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Ribbon;

namespace AlroVex.SI.UI.Ribbon
{
    public partial class AssignSetupRibbonTab : BaseSIRibbonTab
    {
        #region Assign Scheme Command Handlers

        /// <summary>
        /// Uses the command parameter when it is a Network, otherwise the first selected network;
        /// with neither, or with no assign scheme on the network, nothing is shown.
        /// </summary>
        private void commandModifyAssignScheme_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Network network = e.Parameter is Network
                ? (Network)e.Parameter
                : MainWindow.NetworkProjectPane.SelectedNetworks.FirstOrDefault();

            if (null != network && null != network.AssignScheme)
            {
                AssignSchemeDialog as_dialog = new AssignSchemeDialog();
                as_dialog.Owner = MainWindow;
                as_dialog.IsSaved = false;
                as_dialog.AssignScheme = network.AssignScheme;
                as_dialog.Project = Project;
                as_dialog.SelectedNetwork = network;
                as_dialog.IsAssignNetworkModifyMode = true;
                as_dialog.ShowDialog();
                as_dialog.SelectedNetwork = null;

                // Listeners are told of the scheme change only when the user confirms; a cancelled
                // dialog leaves them unnotified.
                if (as_dialog.DialogResult == true)
                {
                    network.NotifyAssignSchemeChanged();
                }
            }
        }

        private void commandModifyAssignScheme_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // A parameter that is not a Network reaches the check as null.
            e.CanExecute = CheckAssignNetworkCanExecute(true, false, e.Parameter as Network);
        }

        /// <summary>
        /// Makes sure an empty input file sits beside the saved project, e.g. project
        /// "C:\p\City.proj" and network "AM" give "C:\p\City_AM.assigninput.txt". While the project
        /// name is "Not Saved" it returns without touching the disk.
        /// </summary>
        private void CreateAssignInputFile(Network network)
        {
            string fileName = "";

            if (MainWindow.ProjectFileName != "Not Saved")
            {
                fileName = System.IO.Path.ChangeExtension(MainWindow.ProjectFileName, null) + "_" +
                    network.Name + ".assigninput.txt";
            }
            else
            {
                return;
            }

            // An existing file is left as it is; only a missing one is created. Dispose closes the
            // handle that File.Create returns.
            if (!System.IO.File.Exists(fileName))
            {
                System.IO.File.Create(fileName).Dispose();
            }
        }

        #endregion

        #region Assign Route methods

        /// <summary>
        /// Closes the drop-down at once so the split button acts as a dialog launcher. It uses only
        /// the first selected assignment network, and the dialog opens only when that network has
        /// an assign scheme with a VolumeBin.
        /// </summary>
        private void On_AssignRoutesDropDownOpen(object sender, System.EventArgs e)
        {
            (sender as RibbonSplitButtonEx).IsDropDownOpen = false;
            Network selectedNetwork = MainWindow.NetworkProjectPane.SelectedAssignNetworks.FirstOrDefault();

            if (null != selectedNetwork)
            {
                AssignScheme assignScheme = selectedNetwork.AssignScheme;

                if (null != assignScheme)
                {
                    if (null != assignScheme.VolumeBin)
                    {
                        // Show input routes
                        AssignInputRoutesDialog dlg = new AssignInputRoutesDialog();
                        dlg.AssignSchemes = new List<AssignScheme>() { assignScheme };
                        dlg.Owner = MainWindow;
                        dlg.ShowDialog();

                        // On confirmation the route tabs are reloaded and the fixed-paths display
                        // handler is run with null event arguments, so it must not rely on them.
                        if (dlg.DialogResult == true)
                        {
                            // Refresh Windows
                            TabItemsManager.ReloadAssignRoutesDisplays();
                            this.commandFixedPathsDisplay_Executed(sender, null);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the drop-down opening event for the network layout button in the ribbon toolbar.
        /// </summary>
        /// <param name="sender">The sender object, expected to be a RibbonSplitButton.</param>
        /// <param name="e">The EventArgs object.</param>
        /// <remarks>
        /// This method closes the drop-down menu immediately upon it being opened and
        /// shows the NetworkLayoutDialog for the selected networks. If the user confirms,
        /// it triggers the NetworkLayoutCommand with the sender as its parameter.
        /// </remarks>
        private void On_NetworkLayoutDropDownOpen(object sender, EventArgs e)
        {
            // Close the menu, open the Network Layout window if selected
            (sender as RibbonSplitButton).IsDropDownOpen = false;

            // The selection comes from the tree view here, not from the network pane used
            // elsewhere, and non-network items such as folders are filtered out.
            var selectedNetworks = MainWindow.TreeViewNetworks.SelectedItems.OfType<Network>().ToList();

            NetworkLayoutDialog dlg = new()
            {
                Networks = selectedNetworks,
                Owner = MainWindow
            };

            dlg.ShowDialog();

            if (dlg.DialogResult == true)
            {
                (NetworkSetupRibbonTab.NetworkLayoutCommand).Execute(sender, null);
            }
        }

        #endregion

        #region Assign Export Command Handlers

        /// <summary>
        /// Only selected assignment networks whose scheme has output are exported; the rest are
        /// skipped without a message. Each export places its new network in the source network's
        /// folder and shows one message box.
        /// </summary>
        private void commandAssignExportNetworkFlows_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Export Routes
            foreach (Network network in MainWindow.NetworkProjectPane.SelectedAssignNetworks.Where(n => n.AssignScheme != null && n.AssignScheme.HasOutputAssignScheme))
            {
                Network exportedAssignNetwork = Project.ExportAssignNetworkFlows(network, network.AssignScheme,
                    network.NetworkFolder, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option,
                    UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);

                // A null result means no network was produced, so no message is shown for that
                // source.
                if (null != exportedAssignNetwork)
                {
                    MessageBox.Show(string.Format(Application.Current.TryFindResource("msgboxtextAssignFlowExported") as string, exportedAssignNetwork.Name), Application.Current.TryFindResource("msgboxtextAssignFlowExportedHeader") as string, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                }
            }

            // The pane is refreshed once after the loop, even when nothing was exported.
            MainWindow.NetworkProjectPane.Refresh();
        }

        private void commandAssignExportNetworkFlows_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Export is enabled only when an assignment network with output is selected.
            e.CanExecute = CheckAssignNetworkHasOutputAndCanExecute(false, false);
        }

        #endregion

        #region Clone Without Flows/Routes Command

        private void commandCloneWithoutAssignData_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // Only selected networks of assignment type are kept; ToList fixes the set before any
            // cloning changes the selection.
            IEnumerable<Network> networksToClone = MainWindow.NetworkProjectPane.TreeviewNetworkList
                .SelectedItems
                .OfType<Network>()
                .Where(n => n.NetworkType == enumSINetworkTypes.NETWORK_ASSIGNMENT).ToList();

            // A folder qualifies only when all its networks are assignment networks; All returns
            // true for an empty folder, so a selected empty folder is cloned as well.
            var selectedFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems
                .OfType<NetworkFolder>()
                .Where(f => f.Networks.All(n => n.NetworkType == enumSINetworkTypes.NETWORK_ASSIGNMENT)).ToList();

            if (selectedFolders.Any())
            {
                foreach (NetworkFolder selectedFolder in selectedFolders)
                {
                    Project.CloneNetworkFolder(selectedFolder, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, true,
                    UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
                }
            }

            // Collects the loose networks left over after the folder pass.
            List<Network> Networks = new List<Network>();

            // Networks inside a folder cloned above are skipped so the same network is not cloned
            // twice. Both lists were read before the folder pass, whose copies the window selects.
            foreach (Network network in networksToClone.Where(n => !selectedFolders.Contains(n.NetworkFolder)))
            {
                Networks.Add(network);
            }

            // CloneNetworks is called only when at least one loose network remains, with null as
            // its second argument.
            if (Networks.Any())
            {
                Project.CloneNetworks(Networks, null, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option,
                            UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
            }
        }

        private void commandCloneWithoutAssignData_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckAssignNetworkCanExecute(false, false, null);
        }

        #endregion

        #region Trip Matrix Forecast Command Handlers

        private void commandTripMatrixForecast_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // The forecast window is shown modally and its result is not checked.
            GAAnalysisWindow window = new()
            {
                Owner = MainWindow
            };
            window.ShowDialog();
        }

        private void commandTripMatrixForecast_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Uses the same check as the clone command, with no parameter.
            e.CanExecute = CheckAssignNetworkCanExecute(false, false, null);
        }

        #endregion
    }
}
