/*
 * Ribbon handlers for the site setup tab that work out which selected sites and site folders are
 * input-data compatible, export the project to a new database for evaluation, and open input and
 * results-comparison report tabs. The selection comes from ViewModel or Project. It then flows
 * through GetSelectedSitesForInput and, for comparison reports, SelectMovementClassesForReport.
 * Report tabs are opened later through Dispatcher.BeginInvoke, in the tab group that was active
 * when the handler ran. Export runs on a BackgroundWorker and passes the new database to
 * OnSiteExportCompleted when it finishes.
 */
using System;

using System.Collections.Generic;

using System.ComponentModel;

using System.Linq;

using System.Windows;


using AlroVex.SI.Data;

using AlroVex.SI.Graphics.Layout;

using AlroVex.SI.Resources;

using AlroVex.SI.UI.Controls;



using AlroVex.SI.UI.TabItems;




namespace AlroVex.SI.UI.Ribbon;


public partial class SiteSetupRibbonTab
{
    /// <summary>When a site folder is selected, enable the option to display all of its input sites only
    /// if all of its sites can be analysed using isolated sites;
    /// despite the name of the method this applies also to roundabout sites</summary>
    private bool HasInputDataCompatibleSiteFolders()
    {
        // True when at least one selected folder has no site that is incompatible or used in a
        // network. A folder with no sites also qualifies, because Any over no sites is false. A
        // null folder selection gives false.
        return ViewModel.SelectedSiteFolders?.Any(f => !f.Sites.Any(s => (!s.IsInputDataCompatible || s.IsUsedInNetwork))) ?? false;
    }

    /// <summary>
    /// True when any selected folder holds an incompatible site. A null selection falls back to
    /// true inside, which the negation turns into false.
    /// </summary>
    private bool AreNotInputDataCompatibleSiteFolders()
    {
        return !(ViewModel.SelectedSiteFolders?.All(f => !f.Sites.Any(s => !s.IsInputDataCompatible)) ?? true);
    }

    /// <summary>
    /// This checks the individually selected sites rather than folders. A null selection gives
    /// false.
    /// </summary>
    private bool AreUsedInNetworkSiteFolders()
    {
        return ViewModel.SelectedSites?.Any(s => s.IsUsedInNetwork) ?? false;
    }

    /// <summary>return the input-data-compatible sites in the selected site folders,
    /// followed by the other selected sites that are input-data compatible</summary>
    protected IEnumerable<Site> GetSelectedSitesForInput(List<SiteFolder> selectedFolders)
    {
        // A null argument falls back to the project's current folder selection. ToList fixes it,
        // so the Contains check below works against a stable list.
        selectedFolders ??= Project.SelectedSiteFolders.ToList();
        // Folder sites come first. A directly selected site is added only if it is compatible and
        // its folder is not already selected, so it is not listed twice. Example: folder A (sites
        // 1, 2) selected, plus site 2 and site 3 of folder B, gives 1, 2, 3.
        return selectedFolders.SelectMany(f => f.Sites).Where(s => s.IsInputDataCompatible)
                              .Concat(Project.SelectedSites.Where(s => s.IsInputDataCompatible && !selectedFolders.Contains(s.SiteFolder)));
    }

    private void OnExportEvaluationSites()
    {
        var projectName = Project.BriefDescription;

        // Open dialog
        var dlg = new ExportSitesDialog
        {
            WhatToExport = ExportWhat.ResultsDataOneNetwork,
            ProjectName = projectName,
            IncludeFlowRates = Settings.Default.ExportIncludeFlowRates,
            IncludeControlViewCancellation = Settings.Default.CanOutputControlResultsForCancellation
        };
        // A cancelled or closed dialog (false or null) returns before any setting is changed.
        if (dlg.ShowDialog() != true)
        {
            return;
        }
        // Only the flow-rate choice is saved back to settings. The control-view cancellation
        // choice is passed on for this export but not stored.
        Settings.Default.ExportIncludeFlowRates = dlg.IncludeFlowRates;
        ExportSitesForEvaluation(projectName, dlg.WhatToExport, dlg.IncludeControlViewCancellation, dlg.IncludeFlowRates);
    }

    private void OnExportEvaluationSelectedSites()
    {
        // Projects that fail this check get a message instead of the export dialog.
        if (!Project.CanBeExportedAsEvaluationSitesOnly)
        {
            Utilities.ShowMessageBox("", StringResources.EvaluationSiteExportRejectedDueToNondistancebasedGeometry);
            return;
        }

        var projectName = Project.BriefDescription;
        var dlg = new ExportSitesDialog
        {
            WhatToExport = ExportWhat.ResultsDataOneNetwork,
            ProjectName = projectName,
            IncludeFlowRates = Settings.Default.ExportIncludeFlowRates,
            IncludeControlViewCancellation = Settings.Default.CanOutputControlResultsForCancellation
        };
        if (dlg.ShowDialog() != true)
        {
            return;
        }
        Settings.Default.ExportIncludeFlowRates = dlg.IncludeFlowRates;
        ExportSitesForEvaluation(projectName, dlg.WhatToExport, dlg.IncludeControlViewCancellation, dlg.IncludeFlowRates);
    }

    private void ExportSitesForEvaluation(string projectName, ExportWhat whatToExport, bool isIncludeControlViewCancellation, bool includeFlowRates)
    {
        // Export the project for evaluation
        var outputFile = Utilities.GetFilename(filters: Utilities.OpenDBFileFilters);
        // A null filename means the file picker was cancelled, so no database is created.
        if (outputFile == null)
        {
            return;
        }
        // The database object is created here on the calling thread. Both lambdas capture it, so
        // the completion handler gets the same instance the export wrote to.
        var newProjectDatabase = new SIProjectDB(outputFile);
        var ret = new BackgroundWorker();
        // The export itself runs on a worker thread, off the UI thread.
        ret.DoWork += (_sender, _e) => Project.ExportForEvaluation(newProjectDatabase, projectName, whatToExport, isIncludeControlViewCancellation, includeFlowRates);
        // When started from the UI thread, RunWorkerCompleted is raised back on it, so
        // OnSiteExportCompleted can touch the UI.
        ret.RunWorkerCompleted += (_sender, _e) => OnSiteExportCompleted(newProjectDatabase);
        ret.RunWorkerAsync();
    }

    /// <summary>Show the input report of the sites in the selected site folders, of the selected network sites
    /// or of each selected site</summary>
    private void OnSelectedSiteSetupReport()
    {
        // The group is captured now, so reports open where the user was when they clicked, even if
        // the active group changes before the queued action runs.
        var activeTabGroup = TabItemsManager.ActiveTabGroup;
        // A folder selection takes precedence over selected network sites, which take precedence
        // over plain selected sites.
        if (ViewModel.SelectedSiteFolders?.Any() ?? false)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The sites are resolved inside the queued action, so they reflect the selection
                // at the time it runs.
                foreach (var site in GetSelectedSitesForInput(null))
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(ReportCategory.Site, ReportType.InputSummary, site, Project, ReportFormat.Default, -3, activeTabGroup);
                }
            }));
        }
        else if (ViewModel.SelectedNetworkSites?.Any() ?? false)
        {
            // The network sites are copied before queuing, so later selection changes do not alter
            // which reports open.
            List<NetworkSite> selectedNSites = ViewModel.SelectedNetworkSites.ToList();
            Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var nsite in selectedNSites)
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(ReportCategory.Site, ReportType.InputSummary, nsite.Site, Project, ReportFormat.Default, -3, activeTabGroup);
                }
            }));
        }
        else
        {
            // Here each site gets its own queued action, rather than one action looping over all
            // of them.
            foreach (var site in Project.SelectedSites)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(ReportCategory.Site, ReportType.InputSummary, site, Project, ReportFormat.Default, -3, activeTabGroup)));
            }
        }
    }

    /// <summary>
    /// Create and display a Results Comparison Overview.
    /// </summary>
    private void OnResultsComparisonOverview()
    {
        // This is a lazy query. It is enumerated once in SelectMovementClassesForReport and again
        // in the queued loop, each time against the project's selection as it stands then.
        IEnumerable<Site> SelectedSites = GetSelectedSitesForInput(null);
        IEnumerable<int> selectedMovementClasses = SelectMovementClassesForReport(SelectedSites);
        if (selectedMovementClasses == null)
        {
            return;
        }
        var activeTabGroup = TabItemsManager.ActiveTabGroup;
        Dispatcher.BeginInvoke(new Action(() =>
        {
            foreach (var site in SelectedSites)
            {
                // Intersect skips classes the current site does not include. Example: picked {1,
                // 3} and a site with {1, 2} opens a report only for class 1.
                foreach (var movementClass in selectedMovementClasses.Intersect(site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)))
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(ReportCategory.Site, ReportType.ResultsComparisonOverview, site, Project, ReportFormat.Default, movementClass, activeTabGroup);
                }
            }
        }));
    }

    /// <summary>
    /// Create and display a Results Comparison report for each selected movement class.
    /// </summary>
    private void OnResultsComparisonDetail()
    {
        IEnumerable<Site> SelectedSites = GetSelectedSitesForInput(null);
        IEnumerable<int> selectedMovementClasses = SelectMovementClassesForReport(SelectedSites);
        if (selectedMovementClasses == null)
        {
            return;
        }
        var activeTabGroup = TabItemsManager.ActiveTabGroup;
        Dispatcher.BeginInvoke(new Action(() =>
        {
            foreach (var site in SelectedSites)
            {
                // Same per-site filtering as the overview report, but it opens the detail report
                // type.
                foreach (var movementClass in selectedMovementClasses.Intersect(site.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)))
                {
                    TabItemsManager.ShowOrCreate<StandardReportTabItem>(ReportCategory.Site, ReportType.ResultsComparisonDetail, site, Project, ReportFormat.Default, movementClass, activeTabGroup);
                }
            }
        }));
    }

    /// <summary>The movement classes of the sites; when there is more than one, those picked by the user,
    /// or null when the user cancels</summary>
    private List<int> SelectMovementClassesForReport(IEnumerable<Site> SelectedSites)
    {
        // Get all available Movement classes
        var availableMovementClasses = SelectedSites
                                       .SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().ToList();
        // Sorted so the dialog lists the classes in ascending order.
        availableMovementClasses.Sort();

        // Show MCs dialog if more than 1 MC in this site
        if (availableMovementClasses.Count > 1)
        {
            var dialog = new SelectMovementClasses(availableMovementClasses);
            if (dialog.ShowDialog() != true)
            {
                return null;
            }
            var selectedMovementClasses = dialog.SelectedMovementClasses.ToList();
            // An empty pick is treated like a cancel, so the caller stops.
            if (selectedMovementClasses.Count == 0)
            {
                return null;
            }
            return selectedMovementClasses;
        }
        return availableMovementClasses;
    }

    private void OnResultsComparisonSelectedSites()
    {
        // Unlike the other handlers, this uses only Project.SelectedSites, ignoring folders and
        // network sites, and warns when nothing is selected.
        var SelectedSites = Project.SelectedSites;
        // Ensure that at least 1 site is selected
        if (SelectedSites.Any() == false)
        {
            Utilities.ShowMessageBox(StringResources.WarningPickSite, MessageBoxImage.Warning);
            return;
        }

        var activeTabGroup = TabItemsManager.ActiveTabGroup;
        Dispatcher.BeginInvoke(new Action(() =>
        {
            foreach (var s in SelectedSites)
            {
                // It opens an input report tab for each selected site, without filtering by
                // input-data compatibility.
                TabItemsManager.ShowOrCreate<InputReportTabItem>(s, activeTabGroup);
            }
        }));
    }
}
