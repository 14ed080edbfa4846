/*
 * Handles the main window's routed commands that open per-site and per-volume-bin input dialogs,
 * and the project commands: new, open, save, save as, site refresh and template file selection.
 * Each Executed handler unpacks e.Parameter and checks a precondition, such as a compatible data
 * object, a licence or a save prompt. It then hands off to a helper such as ShowSiteInputDialog,
 * ProjectOpen, ProjectSave or the background engine. CanExecute handlers enable their commands
 * from CheckLicence, from a non-null ProjectContext or Project, or unconditionally. The New
 * command and ProjectNew both increment _unNamedProjectCount, so default project names form one
 * shared sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Management;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using Newtonsoft.Json;
using Serilog;
using AlroVex.GUIResources;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Windows;

/// <summary>
/// Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow
{
    // Ribbon
    #region Ribbon

    #region Site Input dialogs commands

    private void showDeleteRouteWarningMessage(string msg)
    {
        // The caption is an application resource; the as cast makes a missing key yield null
        // rather than throw.
        System.Windows.MessageBox.Show(msg, System.Windows.Application.Current.TryFindResource("dialogtextRouteConfigurationDeleteRoute") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    /// <summary>
    /// Accepts two parameter shapes: a typed (enumInputDialogs, Site) tuple, or an (object, object)
    /// tuple from a binary command. Any other parameter leaves site null, and the handler returns
    /// without doing anything.
    /// </summary>
    private void commandRouteSiteInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        var dialogID = enumInputDialogs.Unknown;
        Site site = null;

        // Get the parameters sent by the command
        var param = e.Parameter;

        switch (param)
        {
            // Pattern matching on ValueTuple needs the exact generic arguments, so a tuple typed
            // (enumInputDialogs, Site) matches only this case and never the (object, object) case
            // below.
            case ValueTuple<enumInputDialogs, Site> dlgSite:
                dialogID = dlgSite.Item1;
                site = dlgSite.Item2;

                break;

            case ValueTuple<object, object> binaryParam:                                         // invoked by binary command
                dialogID = (enumInputDialogs)binaryParam.Item1;
                site = binaryParam.Item2 as Site;

                // From the network tree, Item2 can be a RouteNwSite instead of a Site, and its
                // site is then reached through NetworkSite.Site. This fallback is tried only when
                // the original source is a TreeViewMultiSelection or a TreeViewItem.
                if (site is null && (e.OriginalSource is TreeViewMultiSelection || e.OriginalSource is TreeViewItem) && binaryParam.Item2 is RouteNwSite rns)
                {
                    site = rns.NetworkSite.Site;
                }

                break;
        }

        if (site is null)
        {
            return;
        }

        // A site whose input data is not compatible is skipped silently, and no message is shown.
        if (!site.IsInputDataCompatible)
        {
            return;
        }

        // When the save confirmation is on, the dialog opens only if the prompt returns Yes.
        // Whatever the user chose for the warning checkbox is written back to the setting, even if
        // the dialog did not open.
        if (UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation)
        {
            if (showConfirmMessage("msgboxtextOpenInputDialogFromNetworkPaneConfirmMessage", out var isSaveDlgWarning) == default)
            {
                ShowSiteInputDialog(site, dialogID);
            }

            UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = isSaveDlgWarning;

            return;
        }

        ShowSiteInputDialog(site, dialogID);
    }

    private void commandRouteSiteInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        // WPF re-queries this handler, so the command's enabled state follows whatever
        // CheckLicence currently returns.
        e.CanExecute = CheckLicence();
    }

    #endregion

    #region Volume Bin Input dialogs commands

    /// <summary>
    /// Only the typed (enumVolumeInputDialogs, AssignVolumeBin) tuple is accepted. Unlike the site
    /// command, there is no (object, object) form and no save confirmation before the dialog opens.
    /// </summary>
    private void commandVolumeBinInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        var dialogID = enumVolumeInputDialogs.Unknown;
        AssignVolumeBin bin = null;

        // Get the parameters sent by the command
        var param = e.Parameter;

        switch (param)
        {
            case ValueTuple<enumVolumeInputDialogs, AssignVolumeBin> selVol:
                dialogID = selVol.Item1;
                bin = selVol.Item2;

                break;
        }

        if (bin is null)
        {
            return;
        }

        if (!bin.IsInputDataCompatible)
        {
            return;
        }

        ShowAssignVolumeBinInputDialog(bin, dialogID);
    }

    private void commandVolumeBinInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = CheckLicence();
    }

    /// <summary>
    /// Show AssignVolumehBin dialog
    /// </summary>
    private void ShowAssignVolumeBinInputDialog(AssignVolumeBin bin, enumVolumeInputDialogs dialogID)
    {
        MasterVolumeStoreBasedDialog dlgBin = null;
        try
        {
            // The licence is checked again here, so a call that does not go through the command
            // still shows the warning and opens nothing.
            if (!CheckLicence())
            {
                ShowWarningMessage(TryFindResource("msgboxtextUnlicensedCannotInputOutputDataWarning") as string);

                return;
            }

            dlgBin = CreateVolumeBinInputDialog(dialogID);
            dlgBin.AssignVolumeBin = bin;
            dlgBin.Owner = Application.Current.MainWindow;

            // With the process button hidden and processing disabled, the dialog is used for input
            // only.
            dlgBin.ShowProcessButton = false;

            dlgBin.IsDialogProcessEnabled = false;
            // ShowDialog is modal and blocks, so the cleanup below runs only after the user closes
            // the dialog.
            dlgBin.ShowDialog();

            // Release resources
            try
            {
                // Remove local bindings
                dlgBin.CommandBindings.Clear();
                // Once the dialog has closed, it is detached from its command bindings, its data
                // bindings and the bin. Exceptions here are swallowed by the inner catch, so they
                // never reach the outer error message.
                BindingOperations.ClearAllBindings(dlgBin);
                dlgBin.AssignVolumeBin = null;
                var activeTab = TabControlManager.SelectedTabManager.ActiveTab;

                // Focus goes back to the active tab's content only when a tab is selected.
                if (activeTab is not null)
                {
                    activeTab.FocusOnContent();
                }
            }
            catch (Exception)
            {
                // Can not process binding
            }
        }
        catch (Exception ex)
        {
            // Failures while creating or showing the dialog are shown in an error box instead of
            // propagating out of the method.
            ShowErrorMessage(ex.Message);
        }
    }

    #endregion

    #region Project commands

    private async void commandProjectNew_Executed(object target, ExecutedRoutedEventArgs e)
    {
        // When ProjectSavePrompt returns false, the handler stops before the counter or the
        // current project changes.
        if (!await ProjectSavePrompt())
        {
            return;
        }

        // The counter only grows. Starting from 0, the first new project is formatted with 1 and
        // the next with 2, even if the first was never saved.
        _unNamedProjectCount++;
        _newProjectName = string.Format(TryFindResource("stringFormatNewProjectName") as string, _unNamedProjectCount);

        // The new project is backed by a freshly allocated transitory temp file, not a path the
        // user chose.
        var projectFilePath = TempFilesManager.AllocateTransitoryTempFile();

        _backgroundEngine.DoBackgroundNewProject(_newProjectName, projectFilePath);

        _ActiveRibbonTabGroupTab.Clear();
    }

    private void commandProjectNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }


    private async void commandProjectOpen_Executed(object target, ExecutedRoutedEventArgs e)
    {
        if (!await ProjectSavePrompt())
        {
            return;
        }

        // A recent files row passes the path of its file; otherwise the file is chosen here.
        string fileName = e.Parameter as string;

        OpenFileDialog openFileDlg = new()
        {
            Multiselect = false,
            Filter = TryFindResource("stringOpenFileDialogFilter") as string
        };

        // When a path is passed in, the file dialog is skipped and the result is forced to true.
        var dialogResult = string.IsNullOrEmpty(fileName) ? openFileDlg.ShowDialog() : true;

        // ShowDialog returns a nullable bool, and GetValueOrDefault turns both false and null into
        // a stop.
        if (!dialogResult.GetValueOrDefault())
        {
            return;
        }

        if (string.IsNullOrEmpty(fileName))
            fileName = openFileDlg.FileName;

        // The extension is compared ignoring case against the resource value. Any other file is
        // handed to ProjectOpen, which converts an old project and opens the result.
        if (Path.GetExtension(fileName).Equals(TryFindResource("stringProjectFileExtension") as string, StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                FileInfo fileInfoPF = new(fileName);

                // Read-only files are refused with a warning before the project is opened.
                if (fileInfoPF.IsReadOnly)
                {
                    MessageBox.Show(string.Format(TryFindResource("msgboxtextReadonlyProject") as string, fileName), TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);

                    return;
                }

                ProjectOpen(fileName);
            }
            catch (Exception)
            {
                throw;
            }
        }
        else
        {
            ProjectOpen(fileName);
        }
    }

    private void commandProjectOpen_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = true;
    }

    private async void commandProjectSave_PreviewExecuted(object target, ExecutedRoutedEventArgs e)
    {
        // This only acts when the selected tab manager is a split. It makes the pane the command
        // came from the active one before Save runs: SplitViewHorz selects index 0 and
        // SplitViewVert selects index 1. Any other source leaves the index unchanged.
        if (!(TabControlManager.SelectedTabManager is SplitTabManager split))
        {
            return;
        }

        var item = e.OriginalSource;

        if (item is SplitViewHorz)
        {
            split.ActiveTabManagerIndex = 0;
        }
        else if (item is SplitViewVert)
        {
            split.ActiveTabManagerIndex = 1;
        }
    }
    private void commandProjectSave_PreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        // The save preview, Save and Save As all require a non-null ProjectContext.
        e.CanExecute = ProjectContext is not null;
    }

    private async void commandProjectSave_Executed(object target, ExecutedRoutedEventArgs e)
    {
        // The two commands differ only in the flag they pass: Save awaits ProjectSave(false) and
        // Save As awaits ProjectSave(true).
        await ProjectSave(false);
    }

    private void commandProjectSave_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = ProjectContext is not null;
    }

    private async void commandProjectSaveAs_Executed(object target, ExecutedRoutedEventArgs e)
    {
        await ProjectSave(true);
    }

    private void commandProjectSaveAs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = ProjectContext is not null;
    }

    private void commandProjectCollapseAllSites_Executed(object sender, ExecutedRoutedEventArgs e) { }

    private void commandProjectCollapseAllSites_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        // Enabled only when a project exists and has at least one site folder.
        e.CanExecute = Project is not null && Project.SiteFolders.Any();
    }

    private void commandProjectImportFromDAT_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        throw new NotImplementedException("Importing Old Data (DAT) will become available in a future update.");
    }

    private void commandProjectImportFromDAT_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = CheckLicence();
    }

    /// <summary>
    /// Lets the user pick a file using the save-dialog filter. A writable file with the project
    /// extension has its path stored in _openedFileName. A read-only one gets the same warning as
    /// in Open, and any other extension throws NotSupportedException.
    /// </summary>
    private void commandProjectAddToSystemTemplates_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Select file
        OpenFileDialog openFileDlg = new()
        {
            Multiselect = false,
            Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string
        };

        if (!openFileDlg.ShowDialog().GetValueOrDefault())
        {
            return;
        }

        // This is the same case-insensitive extension test as in commandProjectOpen_Executed.
        if (Path.GetExtension(openFileDlg.FileName).Equals(TryFindResource("stringProjectFileExtension") as string, StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                FileInfo fileInfoPF = new(openFileDlg.FileName);

                if (fileInfoPF.IsReadOnly)
                {
                    MessageBox.Show(string.Format(TryFindResource("msgboxtextReadonlyProject") as string, openFileDlg.FileName), TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);

                    return;
                }

                _openedFileName = openFileDlg.FileName;
            }
            catch (Exception)
            {
                throw;
            }
        }
        else
        {
            throw new NotSupportedException();
        }
    }

    private void commandApplicationRefreshListboxSites_Executed(object target, ExecutedRoutedEventArgs e)
    {
        if (Project is not null)
        {
            // When the project has no sites, refreshTreeViewSites is not called and the tree is
            // left as it is.
            if (!Project.AllSites.Any())
            {
                return;
            }

            refreshTreeViewSites();
        }
    }

    private void commandApplicationRefreshListboxSites_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        e.CanExecute = Project is not null;
    }

    /// <summary>
    /// Create project.
    /// </summary>
    public void ProjectNew()
    {
        // Performs the same steps as the New command but without the save prompt. Because it
        // shares _unNamedProjectCount, names continue the same numbering as projects created
        // through the command.
        _unNamedProjectCount++;
        _newProjectName = string.Format(TryFindResource("stringFormatNewProjectName") as string, _unNamedProjectCount);
        _backgroundEngine.DoBackgroundNewProject(_newProjectName, TempFilesManager.AllocateTransitoryTempFile());

        _ActiveRibbonTabGroupTab.Clear();
    }

    #endregion

    #endregion
}
