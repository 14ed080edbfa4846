/*
 * Copies assign volume bins into a project on a BackgroundWorker thread. If TargetProject is unset
 * when a run starts, the bins are imported into the main window's open project; otherwise they are
 * exported into the project the caller set. Bins are grouped by source folder, and folders are
 * taken in Position order. Each folder gets a target folder, then its bins are cloned in Position
 * order, with every model and UI access sent to the UI thread through Dispatcher.Invoke. Progress
 * goes to the main window's status bar; on completion status returns to Ready and any error is
 * shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Classes {
    /// <summary>
    /// Derives from FrameworkElement so that TryFindResource is available for the error caption
    /// lookup.
    /// </summary>
    internal class AssignVolumeBinImporter : FrameworkElement {
        public AssignVolumeBinImporter() {
            InitialiseBackgroundWorker();
        }

        /// <summary>
        /// WorkerReportsProgress must be true, or the ReportProgress calls in DoWork would throw
        /// InvalidOperationException.
        /// </summary>
        void InitialiseBackgroundWorker() {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
            _backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _backgroundWorker.ProgressChanged += _backgroundWorker_ProgressChanged;
        }

        void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e) {
            var win = Application.Current.MainWindow as MainWindow;

            win.ApplicationStatusText = e.UserState as string;
            win.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }

        /// <summary>
        /// Status and progress are reset before any error is shown, so a failed run still leaves
        /// the window in the Ready state.
        /// </summary>
        void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            var win = Application.Current.MainWindow as MainWindow;

            win.ApplicationStatus = (int)enumApplicationStatus.Ready;
            win.ApplicationOperationProgressPercentage = 0;

            if (e.Error != null)
                MessageBox.Show(win, e.Error.Message,
                                TryFindResource("msgboxtextErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);
        }

        void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e) {
            var worker = sender as BackgroundWorker;

            MainWindow win = default;

            // The argument is the tuple passed to ImportAssignVolumeBinsInBackground: Item1 holds
            // the bins and Item2 the import option.
            var options = ((IEnumerable<AssignVolumeBin>, enumImportOptions)) e.Argument;
            var volumeBins = options.Item1;

            // processed is 1-based because it is shown to the user as "item n of total" and used
            // in the progress formula.
            int totalVolumeBins = volumeBins.Count(), processed = 1;
            string progressTemplate = "";
            var isImport = false;
            // Invoke blocks until the delegate has run on the UI thread, so win, isImport and
            // progressTemplate are set before the loop reads them.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => {
                                                      win = Application.Current.MainWindow as MainWindow;

                                                      if (TargetProject == null) {
                                                          TargetProject = win.Project;
                                                          isImport = true;
                                                      }

                                                      win.ApplicationStatus = (int)enumApplicationStatus.Working;

                                                      progressTemplate = isImport
                                                                             ? win.FindResource("stringImportProgressTemplate") as string
                                                                             : win.FindResource("stringExportProgressTemplate") as string;
                                                  }));

            // Distinct source folders ordered by Position, so target folders are created in the
            // same order as the source.
            var assignVolumeBinFolders =
                    (from s in volumeBins
                     select s.VolumeBinFolder).Distinct().OrderBy(f => f.Position).ToList();

            var namingSuffixOption = (enumSINamingSuffixOptions) UserSettingsManager.UserOptions.Naming_suffix_option;
            var idSuffixOption = (enumSIIDSuffixOptions) UserSettingsManager.UserOptions.ID_suffix_option;
            var idSeparatorOption = UserSettingsManager.UserOptions.ID_separator_option;

            // An export always creates a fresh folder of the same name in TargetProject; only
            // imports look at the option.
            foreach (var oriAssignVolumeBinFolder in assignVolumeBinFolders) {
                AssignVolumeBinFolder targetFolder = null;
                if (!isImport)
                    targetFolder = TargetProject.AddNewAssignVolumeBinFolder(
                        oriAssignVolumeBinFolder.Name);
                else {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => {
                        switch (options.Item2) {
                            // An unknown option leaves targetFolder null, and the fallback below
                            // then creates a new folder.
                            default:
                                break;
                            case enumImportOptions.CurrentFolder:
                                // For CurrentFolder every source folder maps to the same folder:
                                // the pane's current folder, else the project's first folder.
                                targetFolder = win != null
                                                   ? win.volumeStoreProjectPane.CurrentAssignVolumeBinFolder ??
                                                     TargetProject.AssignVolumeBinFolders.FirstOrDefault()
                                                   : null;
                                break;
                            case enumImportOptions.ExistingFolders:
                                targetFolder = TargetProject.SortedAssignVolumeBinFolders.FirstOrDefault(
                                    f => f.Name == oriAssignVolumeBinFolder.Name);
                                if (targetFolder == null) {
                                    targetFolder = TargetProject.AddNewAssignVolumeBinFolder(
                                        oriAssignVolumeBinFolder.Name);
                                    win.ApplicationStatus = (int)enumApplicationStatus.Working;
                                }
                                break;
                            case enumImportOptions.NewFolders:
                                targetFolder = TargetProject.AddNewAssignVolumeBinFolder(
                                    oriAssignVolumeBinFolder.Name);
                                win.ApplicationStatus = (int)enumApplicationStatus.Working;
                                break;
                        }
                        // Fallback for any case that found nothing, for example a project with no
                        // folders under CurrentFolder.
                        if (targetFolder == null) {
                            targetFolder =
                                    TargetProject.AddNewAssignVolumeBinFolder(
                                        oriAssignVolumeBinFolder.Name);
                        }
                    }));
                }

                foreach (var AssignVolumeBin in volumeBins.Where(s => s.VolumeBinFolder == oriAssignVolumeBinFolder)
                                                        .OrderBy(s => s.Position)) {
                    // Example: with 5 bins, the first reports (1 - 0.8) / 5 * 100 = 4% and the
                    // last 84%. The completion handler then resets the bar to 0.
                    worker.ReportProgress((int) ((processed - 0.8) / totalVolumeBins * 100),
                                          string.Format(progressTemplate, AssignVolumeBin.Name, processed,
                                                        totalVolumeBins));
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() => {
                                                              // Each clone is appended at the end of the target
                                                              // folder's list using the user's naming and ID
                                                              // suffix settings, then marked as modified.
                                                              targetFolder.CloneVolumeBin(AssignVolumeBin, namingSuffixOption, idSuffixOption,
                                                                                          enumSINewItemPlacementOptions.EndOfList,
                                                                                          idSeparatorOption, false).UpdateModifiedInfo();
                                                              targetFolder.NotifySortedVolumeBinsChanged();

                                                              // An import into the open project only flags the
                                                              // window as Working. Other projects with a database
                                                              // are saved after every single bin.
                                                              if (TargetProject == win.Project)
                                                                  win.ApplicationStatus =
                                                                          (int)enumApplicationStatus.Working;
                                                              else if (TargetProject.SIProjectDB != null)
                                                                  TargetProject.SIProjectDB.SaveChanges();
                                                          }));

                    processed++;
                }
            }

            // Reached only if the loop finishes without throwing. The next run then treats a null
            // TargetProject as an import again.
            TargetProject = null;
        }

        /// <summary>
        /// Extra handlers run after the internal completion handler, because that one was
        /// subscribed first in the constructor.
        /// </summary>
        public void AddOnAssignVolumeBinImportedCompleted(RunWorkerCompletedEventHandler handler) {
            _backgroundWorker.RunWorkerCompleted += handler;
        }

        /// <summary>
        /// RunWorkerAsync throws InvalidOperationException if the worker is still busy, so runs
        /// cannot overlap.
        /// </summary>
        public void ImportAssignVolumeBinsInBackground(
                (IEnumerable<AssignVolumeBin> volumesbins, enumImportOptions
                        importOption) options) {
            _backgroundWorker.RunWorkerAsync(options);
        }

        /// <summary>
        /// Set this before a run to export into another project; leave it null to import into the
        /// main window's project.
        /// </summary>
        public Project TargetProject { get; set; }

        BackgroundWorker _backgroundWorker;
    }
}
