/*
 * Handles the main window's routed commands for sites, volume bins, networks and network sites.
 * WPF polls each CanExecute handler to enable its command and calls the paired Executed handler to
 * do the work. Properties commands open a modal dialog, owned by this window, for the one selected
 * item, once a licence check passes and a project is open. Context-menu and input-dialog commands
 * unpack a tuple parameter, either strongly typed or as (object, object), then select or toggle
 * tree-view items or open a site input dialog through ShowSiteInputDialog.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Windows
{
    public partial class MainWindow : Window
    {
        #region Command Event Handlers

        /// <summary>
        /// Uses First without a guard because the paired CanExecute enables the command only when
        /// exactly one site is selected.
        /// </summary>
        private void commandSiteProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new SitePropertiesDialog
            {
                Owner = this,
                Site = siteProjectPane.SelectedSites.First()
            }.ShowDialog();
        }

        /// <summary>
        /// Count() == 1 is what makes First in the Executed handler find an element; the dialog
        /// stays disabled when no site or several sites are selected.
        /// </summary>
        private void commandSiteProperties_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckLicence()
                                                                                                                && Project!= null
                                                                                                                && siteProjectPane.SelectedSites.Count() == 1;

        private void commandSiteVolumeBinProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new SiteVolumeBinPropertiesDialog
            {
                ShowProcessButton = false,
                Owner = this,
                SiteVolumeBin = volumeStoreProjectPane.SelectedSiteVolumeBins.First()
            }.ShowDialog();
        }

        /// <summary>
        /// Enabled only for exactly one selected site volume bin, so First in the Executed handler
        /// always finds one.
        /// </summary>
        private void commandSiteVolumeBinProperties_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckLicence()
                                                                                                                && Project != null
                                                                                                                && volumeStoreProjectPane.SelectedSiteVolumeBins.Count() == 1;

        private void commandAssignVolumeBinProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new AssignVolumeBinPropertiesDialog
            {
                ShowProcessButton = false,
                Owner = this,
                AssignVolumeBin = volumeStoreProjectPane.SelectedAssignVolumeBins.First()
            }.ShowDialog();
        }

        /// <summary>
        /// Same gate as the site volume bin command, but counts selected assign volume bins.
        /// </summary>
        private void commandAssignVolumeBinProperties_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckLicence()
                                                                                                                && Project != null
                                                                                                                && volumeStoreProjectPane.SelectedAssignVolumeBins.Count() == 1;


        /// <summary>
        /// Accepts a typed (Site, enumSISelectionType) tuple or an untyped (object, object) pair.
        /// Select replaces the tree selection. Every other selection value toggles the site in the
        /// multi-selection.
        /// </summary>
        private void commandSiteContextMenus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is ValueTuple<Site, enumSISelectionType> parameterData)
            {
                try
                {
                    var site = parameterData.Item1;
                    if (parameterData.Item2 == enumSISelectionType.Select)
                        TreeViewSites.SetSelectedItem(site);
                    else
                        TreeViewSites.ToggleMultiSelectItem(site);
                }
                catch (Exception)
                {
                    // Any exception from the tree view in the typed branch is swallowed and the
                    // command simply ends.
                    return;
                }
            }
            else if (e.Parameter is ValueTuple<object, object> objectParameterData)
            {
                var site = objectParameterData.Item1 as Site;
                // After this cast, a number that names no member, such as (enumSISelectionType)99,
                // is rejected by the IsDefined check below rather than falling into the toggle
                // branch.
                var selectionType = (enumSISelectionType)objectParameterData.Item2;

                if (site == null || !Enum.IsDefined(typeof(enumSISelectionType), selectionType))
                    return;

                if (selectionType == enumSISelectionType.Select)
                    TreeViewSites.SetSelectedItem(site);
                else
                    TreeViewSites.ToggleMultiSelectItem(site);
            }
        }

        /// <summary>
        /// Always enabled; Executed ignores parameters it cannot use.
        /// </summary>
        private void commandSiteContextMenus_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Copies the selected site's volume data method into the display option only when the user
        /// has tied the display method to the entry method and a project is open; otherwise the
        /// option is left as it is.
        /// </summary>
        private void commandVolumeDisplayMethodUpdate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (TreeViewSites.SelectedItem is Site selectedSite &&
                UserSettingsManager.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod &&
                TreeViewSites.SelectedItem != null &&
                Project != null)
            {
                UserSettingsManager.Options_VolumeDisplay.Volume_display_method = selectedSite.Volume_data_method;
            }
        }

        /// <summary>
        /// FirstOrDefault returns the single selected network, since CanExecute requires exactly
        /// one.
        /// </summary>
        private void commandNetworkProperties_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            new NetworkPropertiesDialog
            {
                Owner = this,
                Network = NetworkProjectPane.SelectedNetworks.FirstOrDefault()
            }.ShowDialog();
        }

        /// <summary>
        /// The network must also pass TestNumberOfSites on its site count. FirstOrDefault cannot be
        /// null here because &amp;&amp; short-circuits after Count() == 1.
        /// </summary>
        private void commandNetworkProperties_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = CheckLicence()
                                                                                                                      && Project != null
                                                                                                                      && NetworkProjectPane.SelectedNetworks.Count() == 1
                                                                                                                      && EVMEVIK.SIApp.TestNumberOfSites(NetworkProjectPane.SelectedNetworks.FirstOrDefault().NetworkSites.Count, true);


        #region Inputs - Sites
        /// <summary>
        /// Starts from Unknown and null so that a parameter of any other shape falls through to the
        /// null check below and opens nothing.
        /// </summary>
        private void commandSiteInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Find which type of SI window to open and for which site
            var (inputDialogType, site) = (enumInputDialogs.Unknown, (Site)null);

            if (e.Parameter is ValueTuple<enumInputDialogs, Site> typedParameterData)
            {
                inputDialogType = typedParameterData.Item1;
                site = typedParameterData.Item2;
            }
            else if (e.Parameter is ValueTuple<object, object> parameterData)
            {
                // An undefined dialog number, for example (enumInputDialogs)42, or a non-Site
                // second item makes the command return without opening anything.
                inputDialogType = (enumInputDialogs)parameterData.Item1;
                site = parameterData.Item2 as Site;

                if (!Enum.IsDefined(typeof(enumInputDialogs), inputDialogType) || site == null)
                    return;
            }

            // Also covers a typed tuple that carries a null site.
            if (site == null)
                return;

            // Incompatible sites open nothing, matching the CanExecute condition.
            if (site.IsInputDataCompatible)
                ShowSiteInputDialog(site, inputDialogType);
        }

        /// <summary>
        /// Unpacks only the site, using the same two tuple shapes as Executed; the dialog type is
        /// not checked here.
        /// </summary>
        private void commandSiteInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Find which SI site to open up

            Site site;
            if (e.Parameter is ValueTuple<enumInputDialogs, Site> typedParameterData)
                site = typedParameterData.Item2;
            else if (e.Parameter is ValueTuple<object, object> parameterData)
                site = parameterData.Item2 as Site;
            else
                site = null;

            // The null test comes first so that IsInputDataCompatible is never read on a null
            // site.
            e.CanExecute = site != null
                           && CheckLicence()
                           && site.IsInputDataCompatible;
        }

        #endregion

        #region Inputs - Network Sites

        /// <summary>
        /// Network-pane version of the site input command; it resolves the parameter the same way
        /// but can ask for confirmation before opening.
        /// </summary>
        private void commandNetworkSiteInputDialogs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Find which type of SI window to open and for which site
            bool showWarningAgainCheckBox;
            var (inputDialogType, site) = (enumInputDialogs.Unknown, (Site)null);

            if (e.Parameter is ValueTuple<enumInputDialogs, Site> typedParameterData)
            {
                inputDialogType = typedParameterData.Item1;
                site = typedParameterData.Item2;
            }
            else if (e.Parameter is ValueTuple<object, object> parameterData)
            {
                inputDialogType = (enumInputDialogs)parameterData.Item1;
                site = parameterData.Item2 as Site;
            }

            if (site == null || !site.IsInputDataCompatible)
                return;

            // Ask confirmation before opening the input dialog from the network pane
            if (UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation)
            {
                // The dialog opens only when showConfirmMessage returns the default value of its
                // result type.
                if (showConfirmMessage("msgboxtextOpenInputDialogFromNetworkPaneConfirmMessage", out showWarningAgainCheckBox) == default)
                {
                    ShowSiteInputDialog(site, inputDialogType);
                }

                // The checkbox result is written back whether or not the dialog opened, so the
                // user's choice about further prompts is kept even when they decline.
                UserSettingsManager.UserOptions.Show_do_you_want_to_save_confirmation = showWarningAgainCheckBox;
            }
            else
            {
                // With the confirmation option off, the dialog opens straight away.
                ShowSiteInputDialog(site, inputDialogType);
            }
        }

        private void commandNetworkSiteInputDialogs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Find which SI site to open up
            Site site;
            if (e.Parameter is ValueTuple<enumInputDialogs, Site> typedParameterData) site = typedParameterData.Item2;
            else if (e.Parameter is ValueTuple<object, object> parameterData) site = parameterData.Item2 as Site;
            else site = null;

            // Same enabling rule as the site-pane input command: a non-null, input-compatible site
            // and a passing licence check.
            e.CanExecute = site != null && CheckLicence() && site.IsInputDataCompatible;
        }
        #endregion


        /// <summary>
        /// Takes only a strongly typed (NetworkSite, enumSISelectionType) tuple. The unboxing cast
        /// throws for any other parameter, including null, and the catch turns that into a silent
        /// return.
        /// </summary>
        private void commandNetworkSiteContextMenus_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Set defaults from parameters
            var (site, selectionType) = ((NetworkSite) null, enumSISelectionType.Unknown);

            try
            {
                var parameterData = ((NetworkSite, enumSISelectionType)) e.Parameter;
                site = parameterData.Item1;
                selectionType = parameterData.Item2;

                // Select replaces the network-site selection; any other value, including Unknown,
                // toggles the item.
                if (selectionType == enumSISelectionType.Select)
                    TreeViewNetworkSites.SetSelectedItem(site);
                else
                    TreeViewNetworkSites.ToggleMultiSelectItem(site);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Always enabled; bad parameters are dropped inside Executed.
        /// </summary>
        private void commandNetworkSiteContextMenus_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        #endregion
    }

}
