/*
 * Gates and launches site dialogs for the Site Setup ribbon tab. The move command is enabled only
 * while the site tree selection contains at least one Site. Opening either split button's
 * drop-down closes it and shows a modal dialog owned by the main window, and on OK the matching
 * command handler runs with null arguments. Two helpers ask for confirmation when folders are
 * selected and the user option is on, otherwise returning true.
 */
using System;
using System.Linq;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Ribbon;

/// <summary>
/// Class for the Site Setup ribbon 
/// </summary>
public partial class SiteSetupRibbonTab : BaseSIRibbonTab
{
    #region Command handlers and commands

    void commandSiteMoveTo_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        var selectedSites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();

        // As for networks, any selected site can be moved to another site folder.
        if (selectedSites.Any())
        {
            e.CanExecute = true;
            return;
        }
        e.CanExecute = false;
    }

    void On_MovementIDDropDownOpen(object sender, EventArgs e)
    {
        (sender as RibbonSplitButtonEx).IsDropDownOpen = false;

        var dlg = new SiteMovementIDDialog
        {
            Sites = GetSelectedSitesForInput(null),
            Owner = MainWindow
        };

        dlg.ShowDialog();

        // A null or false result means the dialog was cancelled, so the command does not run.
        if (dlg.DialogResult != true)
            return;

        commandSiteMovementIDs_Executed(sender, null);
    }

    void On_PhaseSequenceDropDownOpen(object sender, EventArgs e)
    {
        (sender as RibbonSplitButtonEx).IsDropDownOpen = false;

        // Only signal sites are passed here, whereas the movement ID dialog gets the selection
        // with a null filter.
        var dlg = new SitePhaseSequenceDialog
        {
            Sites = GetSelectedSitesForInput(s => s.IsSignals),
            Owner = MainWindow
        };

        dlg.ShowDialog();

        if (dlg.DialogResult != true)
            return;

        commandSitePhaseSequence_Executed(sender, null);
    }

    /// <summary>
    /// Returns the prompt's answer only when the option is on and site folders are selected;
    /// otherwise true lets the caller proceed.
    /// </summary>
    bool CheckAndConfirmFolderSelection()
    {
        if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message &&
            MainWindow.SiteProjectPane.SelectedSiteFolders.Any())
            return PromptFolderSelectedConfirmationMessage();

        return true;
    }

    bool CheckAndConfirmNetworkSiteFolderSelection()
    {
        // Same check, but for folders selected in the network pane.
        if (UserSettingsManager.UserOptions.Show_all_output_reports_opening_message &&
            MainWindow.NetworkProjectPane.SelectedNetworkSitesFolders.Any())
            return PromptFolderSelectedConfirmationMessage();

        return true;
    }

    #endregion
}
