/*
 * Ribbon command handlers for network work: selecting every network in a folder, cloning networks
 * with their sites, importing from another project file or from a template, and exporting the
 * selected networks to a new project file. Each command pairs an Executed handler with a
 * CanExecute handler, and most of these require a licence check and an open project. Export
 * creates a project database in a transitory temp file and fills it through a background
 * NetworkImporter. Its completion callback then saves the database to the path the user chose and
 * can show a completion message.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.Resources;
using System.ComponentModel;
using Microsoft.Win32;
using System.Windows.Media;
using System.Linq;
using GongSolutions.Wpf.DragDrop.Utilities;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for NetworkSetupRibbonTab.xaml
    /// </summary>
    public partial class NetworkSetupRibbonTab : BaseSIRibbonTab
    {
        #region Networks        
        /// <summary>
        /// Builds the new tree selection from the folder's networks, merged with the networks
        /// already selected unless folders were part of the selection.
        /// </summary>
        private void commandSelectAllNetworksInFolder_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is NetworkFolder nf)
            {
                // When any folder is selected the whole selection is cleared first, so the
                // networks read next come from the cleared selection and the folder's networks
                // become the result.
                if (MainWindow.networkProjectPane.SelectedNetworkFolders.Any())
                {
                    MainWindow.networkProjectPane.treeviewNetworkList.DeselectAll();
                }

                var selectedNetworks = MainWindow.networkProjectPane.treeviewNetworkList.SelectedItems.OfType<Network>().ToList();
                var folderNetworks = nf.Networks.ToList();

                // Union drops duplicates and keeps first-seen order, e.g. selected A,B and folder
                // B,C gives A,B,C.
                var newSelection = selectedNetworks.Union(folderNetworks);
                // ReapplySelections takes a list of objects, hence the Cast after materialising
                // the union.
                MainWindow.networkProjectPane.treeviewNetworkList.ReapplySelections(newSelection.ToList().Cast<object>().ToList());

            }
        }

        private void commandSelectAllNetworksInFolder_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is NetworkFolder nf)
            {                
                // A folder with no networks disables the command even when the project has
                // networks elsewhere.
                e.CanExecute = CheckLicence() && Project != null && 
                    Project.HasNetworks &&
                    nf.Networks.Any();
            }
            else
            {
                e.CanExecute = false;
            }
        }
        
        private void commandNetworkCloneWithSites_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var selectedFolders = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().ToList();

            // Networks in a selected folder are skipped, so the second pass does not clone them
            // again; the selection is read before the folder pass, whose copies the window selects.
            var selectedNetworks = MainWindow.NetworkProjectPane.TreeviewNetworkList.SelectedItems.OfType<Network> ().Where(x => !selectedFolders.Contains(x.NetworkFolder)).ToList();

            // Folders are cloned first, using the selection captured above, so the folder pass
            // cannot change which networks the second pass clones.
            if (selectedFolders.Count > 0)
            {
                Project.CloneNetworkFolders(selectedFolders, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, true, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
            }

            if (selectedNetworks.Any())
            {
                Project.CloneNetworksWithSites(selectedNetworks, null, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option, true);
            }
        }

        private void commandNetworkCloneWithSites_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Any selected Route in the network tree disables cloning, whatever else is selected.
            e.CanExecute = CheckNetworkInputCanExecute(false, true) && !MainWindow.TreeViewNetworks.SelectedItems.OfType<Route>().Any();
        }

        private void commandNetworkImport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A single project file is picked, using the same application-resource filter as the
            // export save dialog.
            var d = new OpenFileDialog();
            d.Multiselect = false;
            d.Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string;

            bool? result = d.ShowDialog();

            if (result == true)
            {
                // The dialog gets the current network and site folder names, or "None" when a pane
                // has no current folder.
                var importDialog = new ImportNetworkFromProjectDialog
                {
                    CurrentNetworkFolder = MainWindow.NetworkProjectPane.CurrentFolder is null ? "None" : MainWindow.NetworkProjectPane.CurrentFolder.Name,
                    CurrentSiteFolder = MainWindow.siteProjectPane.CurrentFolder is null ? "None" : MainWindow.siteProjectPane.CurrentFolder.Name,
                    IsImportNetworkTemplate = false,
                    Owner = MainWindow,
                    ProjectFilename = d.FileName
                };
                importDialog.ShowDialog();
            }
        }

        private void commandNetworkImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && Project != null;
        }
        #endregion

        #region Templates
        /// <summary>
        /// Opens the network template dialog for the template group given as the command parameter.
        /// </summary>
        /// <param name="sender">Standard parameter required for event handlers, but not used</param>
        /// <param name="e">Carries the template group as its parameter</param>
        private void commandNetworkImportTemplate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A null parameter falls back to the enum's default value, while a non-null parameter
            // that is not this enum throws on the unboxing cast.
            enumSINetworkTemplateGroups group = e.Parameter is null ? default : (enumSINetworkTemplateGroups)e.Parameter;

            var d = new SelectNetworkTemplateDialog(group);
            // The site folder comes from the last selected network's first network site that has a
            // Site, and any null along the chain leaves it null.
            d.CurrentSiteFolder = MainWindow.networkProjectPane.SelectedNetworks.LastOrDefault()?.NetworkSites?.FirstOrDefault(ns => ns.Site is not null)?.
                Site?.SiteFolder;
            d.CurrentNetworkFolder = MainWindow.networkProjectPane.CurrentFolder;
            d.Owner = Application.Current.MainWindow;
            d.ShowDialog();
        }

        private void commandNetworkImportTemplate_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && Project != null;
        }

        #endregion

        #region Export
        private void commandNetworkExport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // An empty selection ends the export silently, before any dialog is shown.
            var networks = GetSelectedNetworksForInput(false).ToList();

            if (networks.Count == 0)
            {
                return;
            }
            else
            {
                // Only when some network's selected scenario has a non-default volume type does
                // the warning appear, and any answer other than Yes cancels the export.
                if (networks.Any(n => n.SelectedNetworkScenario.VolumeType != default(enumSINetworkScenarioVolumeTypes)) &&
                    MessageBox.Show(MainWindow, TryFindResource("msgboxtextExportNetworkWarningScenarioOtherThanLocal") as string, TryFindResource("msgboxtextExportNetworkWarningCaption") as string, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                {
                    return;
                }
            }
            //  Ask for name of the export project
            SaveFileDialog d = new SaveFileDialog();
            d.OverwritePrompt = true;
            d.Filter = this.TryFindResource("stringSaveFileDialogFilter") as string;
            d.Title = this.TryFindResource("stringExportNetworksDialogTitle") as string;

            // The suggested file name is "New Project" plus the extension from resources, or no
            // extension if that resource is missing.
            d.FileName = "New Project" + this.TryFindResource("stringProjectFileExtension")?.ToString();

            var result = d.ShowDialog();
            if (result != true)
            {
                return;
            }

            var name = d.FileName;

            //  Export
            var tempFile = TempFilesManager.AllocateTransitoryTempFile();

            var ni = new NetworkImporter();
            var newProjectDatabase = SIProjectDB.CreateAndOpenSIProjectDB(tempFile);
            // The project is named after the chosen file without its extension, e.g. a chosen file
            // named Roads with the project extension gives "Roads".
            newProjectDatabase.CreateSIProject(System.IO.Path.GetFileNameWithoutExtension(name));
            // The completion callback reads this path back as its save destination.
            newProjectDatabase.CurrentProject.OriginalProjectFileFullPath = name;

            // The callback is registered before the import starts at the end of this method, so
            // completion cannot be missed.
            ni.AddOnNetworkImportedCompleted((object sender, RunWorkerCompletedEventArgs e) =>
            {
                var projectOriginalFile = newProjectDatabase.DatabaseFileName;
                var userNetworkFile = newProjectDatabase.CurrentProject.OriginalProjectFileFullPath;
                newProjectDatabase.CurrentProject.UpdateModifiedInfo();

                // The loop runs once because it ends with an unconditional break.
                while (true)
                {

                    //  Delete the temp database
                    try
                    {
                        // Failures while deleting the temp file are swallowed, so they never stop
                        // the save.
                        TempFilesManager.DeleteTransitoryTempFile(projectOriginalFile);
                    }
                    catch { }

                    //  Save the export database
                    try
                    {
                        newProjectDatabase.Save(userNetworkFile);
                    }
                    catch
                    {
                        // Any save failure becomes a new exception whose message is the read-only
                        // file message formatted with the target path, and the original exception
                        // is not kept.
                        throw (new Exception(string.Format(this.TryFindResource("stringFormatProjectFileReadonlyMsg") as string, userNetworkFile)));
                    }

                    //  Dispose of the database object
                    newProjectDatabase.Dispose();

                    // When the user has turned the completion message off, the export finishes
                    // without any notice.
                    if (UserSettingsManager.UserOptions.Show_network_export_message)
                    {
                        var popup = new DoNotShowAgainMsgDialog(this.TryFindResource("msgboxtextExportNetworksCompleted") as string + Environment.NewLine + userNetworkFile)
                        {
                            Owner = MainWindow,
                            ShowCancelButton = false,
                            ShowApplyButton = false,
                            ShowOKButton = true,
                            ShowYesButton = false,
                            ShowNoButton = false,
                            Title = this.TryFindResource("msgboxtitleExportNetworksCompleted") as string,
                            iconConfirm = {Source = AlroVex.GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg")                   }
                        };
                        popup.ShowDialog();
                        // The dialog's confirmation flag is stored, so a "do not show again"
                        // choice suppresses later completion messages.
                        UserSettingsManager.UserOptions.Show_network_export_message = popup.ShowConfirmationMsg;
                    }

                    break;
                }
            });

            // The importer writes into the new project, not the open one, so it must be set before
            // the import starts.
            ni.TargetProject = newProjectDatabase.CurrentProject;
            // The networks and the NewFolders option are passed as one tuple.
            ni.ImportNetworksInBackground((networks, enumImportOptions.NewFolders));
        }

        /// <summary>
        /// Completes an export for a given database with the same steps as the callback above,
        /// except that the database is disposed before its temp file is deleted.
        /// </summary>
        private void OnNetworkExportCompleted(SIProjectDB database)
        {
            var networkFile = database.DatabaseFileName;
            var userNetworkFile = database.CurrentProject.OriginalProjectFileFullPath;
            database.CurrentProject.UpdateModifiedInfo();

            // As above, the loop body runs once and break is its single exit.
            while (true)
            {

                //  Save the export database
                try
                {
                    database.Save(userNetworkFile);
                }
                catch
                {
                    // A save failure surfaces as the formatted read-only file message and skips
                    // disposal, temp file cleanup and the popup.
                    throw (new Exception(string.Format(this.TryFindResource("stringFormatProjectFileReadonlyMsg") as string, userNetworkFile)));
                }

                //  Dispose of the database object
                database.Dispose();

                //  Delete the temp database
                try
                {
                    // Deletion runs after Dispose here, and any failure is ignored.
                    TempFilesManager.DeleteTransitoryTempFile(networkFile);
                }
                catch { }

                if (UserSettingsManager.UserOptions.Show_network_export_message)
                {
                    var popup = new DoNotShowAgainMsgDialog(this.TryFindResource("msgboxtextExportNetworksCompleted") as string + Environment.NewLine + userNetworkFile)
                    {
                        Owner = MainWindow,
                        ShowCancelButton = false,
                        ShowApplyButton = false,
                        ShowOKButton = true,
                        ShowYesButton = false,
                        ShowNoButton = false,
                        Title = this.TryFindResource("msgboxtitleExportNetworksCompleted") as string,
                        iconConfirm = { Source = AlroVex.GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/COMMON_Info 32.svg") }
                    };
                    popup.ShowDialog();
                    // The user's "do not show again" choice is saved back to the user options.
                    UserSettingsManager.UserOptions.Show_network_export_message = popup.ShowConfirmationMsg;
                }

                break;
            }

        }

        private void commandNetworkExport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Export is enabled by the same shared network input check used for cloning, but here
            // without the Route restriction.
            e.CanExecute = CheckNetworkInputCanExecute(false, false);
        }
        #endregion
    }
}
