/*
 * Copies a set of site volume bins into a project on a BackgroundWorker, grouping them by source
 * folder and cloning each into a target folder. The worker thread only loops and reports progress,
 * while every touch of the main window, project and folders is sent to the UI dispatcher with
 * Invoke. If TargetProject is unset when a run starts, the main window's project is used and the
 * run counts as an import, where the options pick the target folder. Otherwise each source folder
 * gets a new folder in the given project. TargetProject is cleared at the end of each run.
 */
using System;
using System.Collections.Generic;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Data;
using System.Windows;
using AlroVex.SI.Resources;
using System.ComponentModel;
using System.Windows.Threading;
using System.Linq;


namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Deriving from FrameworkElement supplies the TryFindResource used by the completion handler.
    /// </summary>
    class SiteVolumeBinImporter : FrameworkElement
    {
        /// <summary>
        /// Null between runs; a caller sets it to copy into another project, or DoWork fills it
        /// with the window's project.
        /// </summary>
        private Project _targetProject;
        BackgroundWorker _backgroundWorker;

        public SiteVolumeBinImporter()
        {
            InitialiseBackgroundWorker();
        }

        private void InitialiseBackgroundWorker()
        {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
        }


        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, so the window can be updated
        /// directly.
        /// </summary>
        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            MainWindow win = Application.Current.MainWindow as MainWindow;
            win.ApplicationStatusText = e.UserState as string;
            win.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }


        /// <summary>
        /// Status and progress are reset even when DoWork threw; that exception arrives here in
        /// e.Error and is shown to the user.
        /// </summary>
        private void _backgroundWorker_RunWorkerCompleted(object s, RunWorkerCompletedEventArgs e)
        {
            MainWindow win = Application.Current.MainWindow as MainWindow;

            win.ApplicationStatus = (int)enumApplicationStatus.Ready;
            win.ApplicationOperationProgressPercentage = 0.0d;

            if (e.Error != null)
                MessageBox.Show(win, e.Error.Message, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }


        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            MainWindow win = null;

            // The argument must be exactly this tuple type, or the cast throws and the run ends
            // through e.Error.
            var (_orisiteVolumeBins, options) = ((IEnumerable<SiteVolumeBin>, enumImportOptions))e.Argument;

            //Prepare progress reporting.
            int totalStep = _orisiteVolumeBins.Count();
            // Both locals are filled inside the dispatcher delegate below and read by the loop.
            string progressTemplate = "";
            bool isImport = false;

            // Invoke blocks until the delegate finishes, so isImport and progressTemplate are set
            // before the loop starts.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (Action)delegate () {
                win = Application.Current.MainWindow as MainWindow;
                if (TargetProject == null)
                {
                    TargetProject = win.Project;
                    isImport = true;
                }
                win.ApplicationStatus = (int)enumApplicationStatus.Busy;
                progressTemplate = isImport == true ? win.FindResource("stringImportProgressTemplate") as string : win.FindResource("stringExportProgressTemplate") as string;
            });

            //Convert to a list.
            List<SiteVolumeBinFolder> orisiteVolumeBinFolders = _orisiteVolumeBins.Select(s => s.VolumeBinFolder).Distinct().OrderBy(f => f.Position).ToList();

            //Start step
            int step = 1;

            //System arrangements.
            enumSINamingSuffixOptions namingSuffixOption = (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option;
            // The user settings are read once, so every bin in a run is cloned with the same
            // suffix and separator choices.
            enumSIIDSuffixOptions IDSuffixOption = (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option;
            enumSIIDSeparatorOptions IDSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;
            // Each distinct source folder is visited once, in Position order.
            foreach (var oriSiteVolumeBinFolder in orisiteVolumeBinFolders)
            {
                SiteVolumeBinFolder targetFolder = null;
                if (isImport)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (Action)delegate
                    {
                        switch (options)
                        {
                            case enumImportOptions.CurrentFolder:
                                // If the pane has no current folder and the project has no
                                // folders, targetFolder stays null and a new folder is created
                                // below.
                                targetFolder = win != null ? (win.volumeStoreProjectPane.CurrentSiteVolumeBinFolder ?? TargetProject.SiteVolumeBinFolders.FirstOrDefault()) : null;
                                break;
                            case enumImportOptions.ExistingFolders:
                                // The first folder with the same name, in sorted order, is reused;
                                // a new folder is added only when none matches.
                                targetFolder = TargetProject.SortedSiteVolumeBinFolders.FirstOrDefault(f => f.Name == oriSiteVolumeBinFolder.Name);
                                if (targetFolder != null)
                                    break;
                                targetFolder = TargetProject.AddNewSiteVolumeBinFolder(oriSiteVolumeBinFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Busy;
                                break;
                            case enumImportOptions.NewFolders:
                                targetFolder = TargetProject.AddNewSiteVolumeBinFolder(oriSiteVolumeBinFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Busy;
                                break;
                            default:
                                break;
                        }
                        // This catches the default case and any option that left no folder.
                        if (targetFolder == null)
                            targetFolder = TargetProject.AddNewSiteVolumeBinFolder(oriSiteVolumeBinFolder.Name);
                    });
                }
                else
                    targetFolder = TargetProject.AddNewSiteVolumeBinFolder(oriSiteVolumeBinFolder.Name);

                // Bins are matched to their folder by equality and copied in Position order.
                foreach (var s in _orisiteVolumeBins.Where(s => s.VolumeBinFolder == oriSiteVolumeBinFolder).OrderBy(s => s.Position))
                {
                    // The percentage marks the start of each step; for example, step 1 of 5 gives
                    // (1 - 0.8) / 5 * 100 = 4 and step 5 gives 84, so it never reaches 100.
                    worker.ReportProgress((int)(((double)step - 0.8d) / totalStep * 100.0d), string.Format(progressTemplate, s.Name, step, totalStep));
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, (Action)delegate
                    {
                        //Clone volume bin
                        SiteVolumeBin volumeBin = targetFolder.CloneVolumeBin(s, namingSuffixOption, IDSuffixOption, enumSINewItemPlacementOptions.EndOfList, IDSeparatorOption);
                        volumeBin.UpdateModifiedInfo();
                        targetFolder.NotifySortedVolumeBinsChanged();
                        TargetProject.NotifySiteVolumeBinImported(volumeBin);

                        // For the window's project, the status stays Busy; for another project,
                        // changes are saved after each bin.
                        if (TargetProject == win.Project)
                            win.ApplicationStatus = (int)enumApplicationStatus.Busy;
                        else if (TargetProject.SIProjectDB != null)
                            TargetProject.SIProjectDB.SaveChanges();
                    });

                    //Update step
                    step++;
                }
            }
            // Loaded priority is lower than Render, so this runs after the queued clone work and
            // restores Ready only for the window's project.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Loaded, (Action)(()
                => {
                    if (TargetProject == win.Project)
                    {
                        win.ApplicationStatus = (int)enumApplicationStatus.Ready;
                        win.Focus();
                    }
                }
            ));
            
            // Clearing it lets the next run without a preset target fall back to the window's
            // project as an import.
            TargetProject = null;
        }


        /// <summary>
        /// Handlers added here run after the internal completion handler, which was attached in the
        /// constructor.
        /// </summary>
        public void AddOnSiteVolumeBinImportedCompleted(RunWorkerCompletedEventHandler handler)
        {
            _backgroundWorker.RunWorkerCompleted += handler;
        }

        /// <summary>
        /// RunWorkerAsync throws if the worker is still busy, so runs cannot overlap.
        /// </summary>
        public void ImportSiteVolumeBinsInBackground((IEnumerable<SiteVolumeBin>, enumImportOptions) options)
        {
            _backgroundWorker.RunWorkerAsync(options);
        }

        /// <summary>
        /// Set this before starting a run to copy into a project other than the main window's.
        /// </summary>
        public Project TargetProject
        {
            get => _targetProject;
            set => _targetProject = value;
        }
    }
}
