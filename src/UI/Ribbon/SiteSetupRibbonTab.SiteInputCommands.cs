/*
 * Ribbon commands for the Site Setup tab, each split into a CanExecute handler that sets whether
 * the command is enabled and an Executed handler that does the work. The CanExecute handlers check
 * the licence, that a project is loaded, and the input-data compatibility of the selected sites or
 * of a site passed as the command parameter. The report handlers confirm the folder selection,
 * collect the selected sites, and open one report tab per site inside a
 * TabItemsManager.OpenReports callback. The movement ID and phase sequence commands also accept a
 * single Site parameter, which opens that site's report directly.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Handles click events for the Site Setup tab on Ribbon Interface Class
    /// </summary>
    public partial class SiteSetupRibbonTab : BaseSIRibbonTab
    {
        #region Button Click Methods

        /// <summary>
        /// Returns early with the command disabled when there is no licence, no project, or nothing
        /// selected in TreeViewSites, so the checks below can assume a non-empty selection.
        /// </summary>
        private void commandSiteDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (!CheckLicence() || Project is null || MainWindow.TreeViewSites.SelectedItems.Count == 0)
            {
                e.CanExecute = false;
                return;
            }
            //A selected SiteFolder can only be deleted when all of its sites have compatible input data
            var sf = MainWindow.TreeViewSites.SelectedItems.OfType<SiteFolder>();

            // When folders are selected, the command is enabled if at least one folder has no
            // incompatible site; a folder with no sites passes. With no folder selected, it is
            // enabled if any site in siteProjectPane.SelectedSites is compatible.
            if (sf.Any())
                e.CanExecute = sf.Any(
                    f => !f.Sites.Any(
                        s => !s.IsInputDataCompatible));

            else e.CanExecute = MainWindow.siteProjectPane.SelectedSites.Any(
                s => s.IsInputDataCompatible);
        }

        private void commandSiteFolderNew_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Project.AddNewSiteFolder();
        }
        private void commandSiteFolderNew_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckLicence() && Project != null;
        }
        private void commandSiteInputReport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Stops without opening anything when CheckAndConfirmFolderSelection returns false.
            if (!CheckAndConfirmFolderSelection()) return;

            var selectedSites = GetSelectedSitesForInput();
            // Read once before OpenReports, so every tab the callback creates goes to the tab
            // group that was active when the command ran.
            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            //Additional functionality in relation to tab page layout
            TabItemsManager.OpenReports(() =>
            {
                //Display input report
                foreach (var site in selectedSites)
                    TabItemsManager.ShowOrCreate
                        <InputReportTabItem>
                    (site, activeTabGroup);
            });
        }
        private void commandSiteInputReport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteCanExecute();
        }
        private void commandSiteMovementIDs_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Movement classes the user ticked in the options for report 124. These are compared
            // below with the classes the selected sites include.
            var selectedMovementClasses = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 124 && mc.IsSelected)
                .Select(mc => mc.MC_class);

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            //Fires when command executed with a site as parameter
            if (e is not null && e.Parameter is not null)
            {
                // A parameter that is not a Site, or a site with incompatible input data, ends the
                // command without opening anything.
                var site = e.Parameter as Site;
                if (site is null || !site.IsInputDataCompatible) return;

                TabItemsManager.ShowOrCreate
                    <StandardReportTabItem>
                    (1, 124, site, Project, 0, 0, activeTabGroup);
                return;
            }

            if (!CheckAndConfirmFolderSelection()) return;
            var mainWindow = (MainWindow)Application.Current.MainWindow;

            var SelectedSites = GetSelectedSitesForInput();

            // Every distinct MC_class across the selected sites. For example, with ticked classes
            // {A, B} and site classes {B, C}, the intersection is {B}, so the reports open. With
            // only {A} ticked, nothing matches and the drop-down opens instead.
            var excludedMovementClasses =
                (from s in SelectedSites
                 from mc in s.IncludedMovementClassesWithAllMC
                 select mc.MC_class).Distinct();

            if (selectedMovementClasses.Intersect(excludedMovementClasses).Any())
            {
                //Additional functionality in relation to tab page layout
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var selectedSite in SelectedSites)
                        TabItemsManager.ShowOrCreate
                            <StandardReportTabItem>
                            (1, 124, selectedSite, Project, 0, 0, activeTabGroup);
                });
            }
            else
            {
                // When no ticked class applies to any selected site, the drop-down is shown so the
                // movement classes can be chosen.
                On_MovementIDDropDownOpen(ButtonSiteMovementIDs, null);
            }
        }
        private void commandSiteMovementIDs_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // With no parameter, the command comes from the ribbon button. The result is copied
            // into ButtonSiteMovementIDs.IsEnabled so the button's state matches the command.
            if (e is null || e.Parameter is null)
            {
                e.CanExecute = CheckSiteCanExecute();
                ButtonSiteMovementIDs.IsEnabled = e.CanExecute;
                return;
            }

            var site = e.Parameter as Site;
            // A non-Site parameter leaves CanExecute unchanged.
            if (site is null)
                return;

            e.CanExecute = CheckLicence()
                && site.IsInputDataCompatible;
        }
        private void commandSitePhaseSequence_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Same selection as for movement IDs, but taken from report 123's options.
            var selectedMovementClasses =
            UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 123)
                    .Where(mc => mc.IsSelected)
                    .Select(mc => mc.MC_class);

            var activeTabGroup = TabItemsManager.Tabmanager.ActiveTabGroup;

            //Fires when command executed with a site as parameter
            if (e is not null && e.Parameter is not null)
            {
                var site = e.Parameter as Site;
                // The phase sequence report for a single site also requires IsSignals, so the
                // parameter path matches the s => s.IsSignals filter used for multiple sites.
                if (site is null || !site.IsSignals || !site.IsInputDataCompatible) return;

                TabItemsManager.ShowOrCreate<StandardReportTabItem>
                    (1, 123, site, Project, 0, 0, activeTabGroup);
                return;
            }

            if (!CheckAndConfirmFolderSelection()) return;

            var mainWindow = (MainWindow)Application.Current.MainWindow;

            // The IsSignals predicate is passed so that only sites with IsSignals are collected
            // and compared.
            var SelectedSites = GetSelectedSitesForInput(s=>s.IsSignals);

            var excludedMovementClasses =
                        (from s in SelectedSites
                         from mc in s.IncludedMovementClassesWithAllMC
                         select mc.MC_class).Distinct();

            if (selectedMovementClasses.Intersect(excludedMovementClasses).Any())
            {
                //Additional functionality in relation to tab page layout
                TabItemsManager.OpenReports(() =>
                {
                    foreach (var selectedSite in SelectedSites)
                        TabItemsManager.ShowOrCreate<StandardReportTabItem>
                            (1, 123, selectedSite, Project, 0, 0, activeTabGroup);
                });
            }
            else
            {
                On_PhaseSequenceDropDownOpen(ButtonSitePhaseSequence, null);
            }
        }
        private void commandSitePhaseSequence_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e is null || e.Parameter is null)
            {
                // The same IsSignals predicate is used here, so the button is enabled only for the
                // sites the Executed handler would use.
                e.CanExecute = CheckSiteCanExecute(s => s.IsSignals);
                ButtonSitePhaseSequence.IsEnabled = e.CanExecute;
                return;
            }

            Site? site = e.Parameter as Site;
            if (site is null)
                return;

            e.CanExecute = CheckLicence()
                && site.IsSignals
                && site.IsInputDataCompatible;
        }
        private void commandSiteInputVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!CheckAndConfirmFolderSelection()) return;

            var SelectedSites = GetSelectedSitesForInput();

            //Additional functionality in relation to tab page layout
            TabItemsManager.OpenReports(() =>
            {
                // Unlike the other reports, no tab group is passed here, and 10203 is given as the
                // extra argument.
                foreach (var site in SelectedSites)
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>
                    (1, 102, site, Project, 10203);
            });
        }
        private void commandSiteInputVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CheckSiteCanExecute();
        }

        private void commandSiteMoveTo_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Only Site items are taken from the list selection; any selected folders are not
            // moved.
            var sites = MainWindow.siteProjectPane.treeviewSiteList.SelectedItems.OfType<Site>();
            var folder = e.Parameter as SiteFolder;//New parent folder for the moved sites

            // The target folder comes from the command parameter. The current selection is
            // reapplied afterwards, because folder expansion after the move would otherwise lose
            // it.
            Project.MoveSitesToFolder(sites, folder);

            //Retains the selections on the list and scroll position, but both lost on folder expanding
            MainWindow.siteProjectPane.treeviewSiteList.ReapplySelections(sites.ToList<object>());
        }
        #endregion
    }
}
