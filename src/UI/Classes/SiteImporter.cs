/*
 * Copies a set of sites into a project on a background thread: into the project open in the main
 * window when no target is set (import), or into a preset TargetProject (export).
 * ImportSitesInBackground passes the sites and an import option to a BackgroundWorker. DoWork
 * walks the sites folder by folder and clones each one. When the site's selected scenario uses
 * interval volumes, it copies volume data from that scenario's first volume bin. Folder choice and
 * site insertion run through the UI dispatcher, progress goes to the main window's status text and
 * percentage, and completion resets the window and reports any error. TargetProject is shared
 * state that callers set before starting an export, and it is cleared at the end of each run.
 */
using CommunityToolkit.Mvvm.Collections;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Deriving from FrameworkElement provides the TryFindResource call used for the error caption
    /// on completion.
    /// </summary>
    internal class SiteImporter : FrameworkElement
    {
        /// <summary>
        /// Holds the destination of the current run. Null at start means import into the main
        /// window's project. It is read and written both on the worker thread and inside dispatcher
        /// invocations.
        /// </summary>
        private Project? _targetProject;
        /// <summary>
        /// Created once in the constructor, so every run shares this worker; BackgroundWorker
        /// rejects a second RunWorkerAsync while a run is still busy.
        /// </summary>
        private BackgroundWorker? _backgroundWorker;

        public SiteImporter()
        {
            InitialiseBackgroundWorker();
        }
        /// <summary>
        /// WorkerReportsProgress must be true, otherwise the ReportProgress calls in DoWork throw.
        /// When the worker is started from the UI thread, ProgressChanged and RunWorkerCompleted
        /// are raised back on that thread.
        /// </summary>
        private void InitialiseBackgroundWorker()
        {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork);
            _backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_backgroundWorker_RunWorkerCompleted);
            _backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);
        }

        /// <summary>
        /// UserState carries the text DoWork formatted from the import or export progress template.
        /// </summary>
        private void _backgroundWorker_ProgressChanged(
            object sender, ProgressChangedEventArgs e)
        {
            var win = (Application.Current.MainWindow as MainWindow)!;
            win.ApplicationStatusText = e.UserState as string;
            win.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }
        private void _backgroundWorker_RunWorkerCompleted(
            object? sender, RunWorkerCompletedEventArgs e)
        {
            // Reset also when DoWork ended early, so the next run without a target project is an
            // import into the current project.
            TargetProject = null;
            // The do/while(false) block lets the error branch leave with break.
            do
            {
                var win = (Application.Current.MainWindow as MainWindow)!;
                win.ApplicationStatus = (int)enumApplicationStatus.Ready;
                win.ApplicationOperationProgressPercentage = 0;

                // Error is set when DoWork threw; the status and progress reset above happens
                // either way.
                if (e.Error != null)
                {
                    MessageBox.Show(
                        win,
                        e.Error.Message,
                        TryFindResource("msgboxtextErrorCaption") as string,
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                    break;
                }

            } while (false);

        }
        private void _backgroundWorker_DoWork(object? sender, DoWorkEventArgs e)
        {
            do
            {
                var backgroundWorker = sender as BackgroundWorker;

                var win = null as MainWindow;
                // The argument must be the tuple passed by ImportSitesInBackground; any other type
                // makes this cast throw.
                var options = ((IEnumerable<Site>, enumImportOptions))e.Argument!;
                var sites = options.Item1;
                // Total is the divisor for the progress percentage. With no sites there are no
                // folders, so the loop never divides.
                var total = sites.Count();

                /*
                 *  begin
                 *  initialize variables
                 */
                var progressTemplate = "";
                // Becomes true only when TargetProject was null at start, and it selects import
                // behaviour for the rest of the run.
                var isImport = false;

                /*  invoke main ui change */
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    // Invoke is synchronous, so win, TargetProject, isImport and progressTemplate
                    // are set before the worker continues.
                    win = (Application.Current.MainWindow! as MainWindow)!;

                    /*  no target project given: import into the current project  */
                    if (TargetProject == null)
                    {
                        TargetProject = win.Project;
                        isImport = true;
                    }

                    win.ApplicationStatus = (int)enumApplicationStatus.Importing;

                    progressTemplate = isImport
                        ? win.FindResource("stringImportProgressTemplate") as string
                        : win.FindResource("stringExportProgressTemplate") as string;
                }));

                // Sites are processed grouped by their folder, with folders in Position order and
                // sites in Position order within each folder.
                var folders = sites.Select(s => s.SiteFolder!)
                    .Distinct()
                    .OrderBy(f => f.Position)
                    .ToList();

                // A 1-based index of the site being processed. With total 4, the first site
                // reports (1 - 0.8) / 4 * 100 = 5 and the last reports 80, so the bar stays below
                // 100 until completion resets it to 0.
                var currProgress = 1;

                // The naming and ID options are read once per run and passed to every
                // AddExternalSite call.
                var namingSuffixOption = UserSettingsManager.UserOptions.Naming_suffix_option;
                var idSuffixOption = UserSettingsManager.UserOptions.ID_suffix_option;
                var idSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;
                foreach (var oriSiteFolder in folders)
                {
                    var sls = sites.Where(s => s.SiteFolder == oriSiteFolder)
                        .OrderBy(s => s.Position);
                    // Stays null when the import option matches no case, or when CurrentFolder is
                    // chosen without a main window.
                    SiteFolder? targetFolder = null;
                    do
                    {
                        /*  export mode adds a folder of the same name to the target project   */
                        if (isImport == false)
                        {
                            // In export mode every source folder becomes a new folder in the
                            // target project; this call is made on the worker thread, not through
                            // the dispatcher.
                            targetFolder = TargetProject!.AddNewSiteFolder(oriSiteFolder.Name);
                            break;
                        }

                        /*  import mode will change site structure  */
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                        {
                            switch (options.Item2)
                            {
                                default:
                                    break;

                                /*  use the folder currently selected  */
                                case enumImportOptions.CurrentFolder:
                                    // Every source folder maps to the same selected folder, so all
                                    // imported sites land there.
                                    targetFolder = (win == null) ? null : win.siteProjectPane.CurrentFolder;
                                    break;

                                /*  use the folder of the same name, add it when missing   */
                                case enumImportOptions.ExistingFolders:
                                    // Matches by name only, taking the first folder of that name
                                    // in sorted order.
                                    targetFolder = TargetProject!
                                        .SortedSiteFolders
                                        .FirstOrDefault(f => f.Name == oriSiteFolder.Name);
                                    if (targetFolder == null)
                                    {
                                        targetFolder = TargetProject.AddNewSiteFolder(oriSiteFolder.Name);
                                        win!.ApplicationStatus = (int)enumApplicationStatus.Importing;
                                    }
                                    break;

                                /*  add all new folders  */
                                case enumImportOptions.NewFolders:
                                    targetFolder = TargetProject!.AddNewSiteFolder(oriSiteFolder.Name);
                                    win!.ApplicationStatus = (int)enumApplicationStatus.Importing;
                                    break;
                            }
                        }));

                    } while (false);

                    // Progress is reported before the work on each site, so the message names the
                    // site being copied.
                    foreach (var site in sls)
                    {
                        /*  update progress  */
                        backgroundWorker!.ReportProgress(
                        (int)((currProgress - 0.8) / total * 100)
                        , string.Format(progressTemplate, site.Name, currProgress, total));

                        // Only the clone is changed below; the source site and its scenario data
                        // are only read.
                        var siteCloned = site.Clone()!;

                        do
                        {
                            /*  volume data is only copied from interval volumes  */
                            if (site.SelectedSiteScenario!.VolumeType != enumSISiteScenarioVolumeTypes.Intervals)
                                break;

                            /*  vol data  */
                            var svb = site.SelectedSiteScenario!
                                .SortedSiteScenarioVolumeBins.FirstOrDefault()!.VolumeBin!;

                            siteCloned.Unittimeforvolumes = svb.UnitTimeForVolumes;
                            siteCloned.Peakflowperiod = svb.PeakFlowPeriod;
                            siteCloned.Volume_data_method = svb.VolumeDataMethod;
                            siteCloned.ModelSetting.Hours_per_year = svb.HoursPerYear;

                            /*  vehicle movements  */
                            var svmvods = svb.SortedExistingMovVehODs.ToList();
                            foreach (var targetMovOD in siteCloned.SortedExistingMovVehODs)
                            {
                                // Movements are paired by origin and destination; target movements
                                // without a source match keep their cloned values.
                                var movsvmvod = svmvods.FirstOrDefault(i => i.Origin == targetMovOD.Origin &&
                                    i.Destination == targetMovOD.Destination);

                                if (movsvmvod == null) continue;

                                // Only movement classes that exist and are included receive
                                // values, paired with source classes by class.
                                foreach (var targetMovODMC in targetMovOD.CurrentVersionMovementVehicleODMCs
                                    .Where(i => i.Exists && i.Movement_class.Is_included))
                                {
                                    var svmvodmc = movsvmvod.ExistingMovVehODMCs
                                        .FirstOrDefault(i => i.MCClass == targetMovODMC.MC_class);

                                    if (svmvodmc == null) continue;

                                    targetMovODMC.Volume = svmvodmc!.Volume;
                                    targetMovODMC.Peak_flow_factor = svmvodmc.PeakFlowFactor;
                                    targetMovODMC.Occupancy = svmvodmc.Occupancy;
                                    targetMovODMC.Flow_scale = svmvodmc.FlowScale;
                                    targetMovODMC.Growth_rate = svmvodmc.GrowthRate;
                                }
                                // Recomputes the movement's total after its class volumes were
                                // overwritten.
                                targetMovOD.CalculateTotalVolume();
                            }

                            /*  ped movements    */
                            var svlegs = svb.SortedLegsWithExistingPedsExcludeDiagonalCrossing.ToList();
                            foreach (var targetLeg in siteCloned.SortedLegsWithPedMovs)
                            {
                                /*
                                 *  Legs are equal by default
                                 *  Just find the corresponding leg and update ped vol
                                 */
                                var svleg = svlegs.FirstOrDefault(i => i.Orientation == targetLeg.Orientation);

                                if (svleg == null) continue;

                                var fcTarget = targetLeg.MovementPedFullCrossing;
                                targetLeg.PedMainCrossingVolume = svleg.PedMainCrossingVolume;
                                var fcSource = svleg.MovementPedFullCrossing!;
                                fcTarget.Volume = fcSource.Volume;
                                fcTarget.Peak_flow_factor = fcSource.Peak_flow_factor;
                                fcTarget.Flow_scale = fcSource.Flow_scale;
                                fcTarget.Growth_rate = fcSource.Growth_rate;

                                var s1ds = targetLeg.MovementPedStage1;
                                var s2ds = targetLeg.MovementPedStage2;

                                /*  a single stage on the source side serves both stages  */
                                var s1svs = svleg.MovementPedStage1 ?? svleg.MovementPedStage2;
                                var s2svs = svleg.MovementPedStage2 ?? svleg.MovementPedStage1;

                                if (s1ds != null && s1svs != null)
                                {
                                    s1ds.Volume = s1svs.Volume;
                                    s1ds.Peak_flow_factor = s1svs.Peak_flow_factor;
                                    s1ds.Flow_scale = s1svs.Flow_scale;
                                    s1ds.Growth_rate = s1svs.Growth_rate;
                                }

                                if (s2ds != null && s2svs != null)
                                {
                                    s2ds.Volume = s2svs.Volume;
                                    s2ds.Peak_flow_factor = s2svs.Peak_flow_factor;
                                    s2ds.Flow_scale = s2svs.Flow_scale;
                                    s2ds.Growth_rate = s2svs.Growth_rate;
                                }

                                /*  slip lane  */
                                var ds = targetLeg.MovementPedSlipLane_Existing;
                                // Because the slip lane is the last step of the leg loop, these
                                // continues skip only the slip lane copy.
                                if (ds == null) continue;

                                var src = svleg.MovementPedSlipLane;
                                if (src == null) continue;

                                ds.Volume = src.Volume;
                                ds.Peak_flow_factor = src.Peak_flow_factor;
                                ds.Flow_scale = src.Flow_scale;
                                ds.Growth_rate = src.Growth_rate;
                            }

                            var mdc = siteCloned.MovementPedDiagonalCrossing;
                            var smdc = svb.MovementPedDiagonalCrossing;
                            // These breaks end the volume block; the diagonal crossing is copied
                            // only when both sides have one.
                            if (mdc == null) break;
                            if (smdc == null) break;
                            mdc.Volume = smdc.Volume;
                            mdc.Peak_flow_factor = smdc.Peak_flow_factor;
                            mdc.Flow_scale = smdc.Flow_scale;
                            mdc.Growth_rate = smdc.Growth_rate;

                        } while (false);

                        /*  add site to target folder, then save  */
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                        {
                            // Runs on the UI thread and marks the clone as modified and newly
                            // created before it is added.
                            siteCloned.UpdateModifiedInfo();
                            siteCloned.IsNewCreated = true;
                            // Passes the source site's Model and the run's naming and ID options;
                            // targetFolder is the folder chosen for the current source folder.
                            TargetProject!.AddExternalSite(siteCloned, site.Model, namingSuffixOption, targetFolder!, idSuffixOption, idSeparatorOption);

                            do
                            {
                                /**
                                 * target project is current project,
                                 * changes are left for the user to save  */
                                if (TargetProject == win!.Project)
                                {
                                    win.ApplicationStatus = (int)enumApplicationStatus.Importing;
                                    break;
                                }

                                /**
                                 *  Another target project is saved after each site
                                 */
                                TargetProject.SIProjectDB?.SaveChanges();

                            } while (false);
                        }));


                        /*  next  */
                        currProgress++;
                    }
                }

                // Clearing here makes the next run default to import. The completed handler clears
                // it again when DoWork ends by throwing.
                TargetProject = null;

            } while (false);
        }

        /// <summary>
        /// Use this routine when on site imported operation complete
        /// </summary>
        public void AddOnSiteImportedCompleted(RunWorkerCompletedEventHandler handler)
        {
            // Added handlers accumulate and run after the internal completed handler, because it
            // was subscribed first in the constructor. Adding the same handler twice makes it run
            // twice.
            _backgroundWorker!.RunWorkerCompleted += handler;
        }

        /// <summary>
        /// This function to start all the site import in background
        /// </summary>
        /// <param name="options">Sites to be imported with additional import options required
        /// </param>
        public void ImportSitesInBackground((IEnumerable<Site>, enumImportOptions) options)
        {
            // The tuple becomes DoWork's Argument. Set TargetProject before calling this to export
            // instead of importing into the open project.
            _backgroundWorker!.RunWorkerAsync(options);
        }
        /// <summary>
        /// Set this before ImportSitesInBackground to export into another project; it is reset to
        /// null when each run ends.
        /// </summary>
        public Project? TargetProject { get => _targetProject; set => _targetProject = value; }
    }
}
