/*
 * Runs project file operations off the UI thread and reports them back to the WPF application. New
 * and open requests each get their own thread, which raises OperationStarted and then
 * OperationCompleted through the application dispatcher, attaching the exception if the work
 * throws. Batch conversion runs on a BackgroundWorker that feeds each file to one shared
 * SIPImporter. The importer's progress and error events are marshalled to the main window's status
 * text, progress percentage and error message boxes. The batch counters and the keep-defaults flag
 * are fields shared between the worker and those handlers, and the BackgroundWorker throws if a
 * second batch is started while one is still running.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;

using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using EVMEVIK;


namespace AlroVex.SI.UI.Classes
{
    public class BackgroundProjectFileOperationEngine
    {
        /// <summary>
        /// Signature shared by OperationStarted and OperationCompleted; both are invoked on the
        /// dispatcher thread, so handlers may touch UI objects directly.
        /// </summary>
        public delegate void ProjectFileOperationHandler(object sender, BackgroundProjectFileOperationEventArgs e);

        private int _templateTypeSelected = 6;
        private BackgroundWorker _convertOldProjectWorker;

        private SIPImporter _sipImporter;
        private int _sipImporterCurrentProjectNum;
        private int _sipImporterTotalProjectCount;

        public ProjectFileOperationHandler OperationStarted;        // public event for when a background worker operation starts
        public ProjectFileOperationHandler OperationCompleted;      // public event for when a background worker operation completes

        /// <summary>
        /// Kept in a field because RunWorkerAsync carries only the file name array, yet DoWork must
        /// pass this flag to StartConversionV9.
        /// </summary>
        private bool _keepNewDefaults;

        public BackgroundProjectFileOperationEngine()
        {
            #region Convert Old Project Background Worker

            // BackgroundWorker raises ProgressChanged and RunWorkerCompleted through the
            // synchronization context captured when RunWorkerAsync is called, so those handlers
            // use the main window without going through the dispatcher.
            _convertOldProjectWorker = new BackgroundWorker();
            _convertOldProjectWorker.WorkerReportsProgress = true;
            _convertOldProjectWorker.DoWork += ConvertOldProjects_DoWork;
            _convertOldProjectWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
            _convertOldProjectWorker.ProgressChanged += _backgroundWorker_ProgressChanged;

            // One importer is reused for every file in a batch; its handlers go through the
            // dispatcher so they can update the window from whatever thread raises them.
            _sipImporter = new SIPImporter();
            _sipImporter.ConversionError += _sipImporter_ConversionError;
            _sipImporter.ConversionProgress += _sipImporter_ConversionProgress;

            #endregion
        }

        // Create a new mimevia document
        public void DoBackgroundNewProject(string projectname, string tempFileName)
        {
            // Use a thread because we want to show busy animations and this blocks the UI main thread
            Thread bgthread =
                new Thread(
                    () =>
                    {
                        try
                        {
                            OnOperationStarted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.New, projectname, null));

                            // On success the completed event carries the temp file name, not the
                            // project name given to the started event.
                            OnOperationCompleted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.New, tempFileName, null));
                        }
                        catch (Exception ex)
                        {
                            // On failure the project name is reported together with the exception,
                            // so listeners can tell success from failure by whether exception is
                            // null.
                            OnOperationCompleted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.New, projectname, ex));

                        }
                    }
                );

            bgthread.Name = "New Project";
            bgthread.Priority = System.Threading.ThreadPriority.AboveNormal;
            bgthread.Start();
        }

        // Open a mimevia document
        public void DoBackgroundOpenProject(string filename, string tempFileName)
        {
            Thread bgthread =
                new Thread(
                    () =>
                    {
                        // Raised before the try block, so only the copy and attribute steps below
                        // are reported through the failure path.
                        OnOperationStarted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.Open, filename, null));

                        try
                        {
                            // Overwrite is true, so a leftover temp file is replaced; all later
                            // work uses the copy and leaves the source file untouched.
                            File.Copy( filename, tempFileName, true);

                            // Bitmask test: true whenever ReadOnly is among the copy's attributes,
                            // whatever other flags are set.
                            if ((File.GetAttributes(tempFileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                // Some MIMEVIA Projects who'se files have ...8.sip need to be fixed from that
                                File.SetAttributes(tempFileName, FileAttributes.Archive);
                            }

                            OnOperationCompleted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.Open, tempFileName, null));
                        }
                        catch (Exception ex)
                        {
                            // A failure reports the source file name rather than the temp name.
                            OnOperationCompleted(new BackgroundProjectFileOperationEventArgs(enumSIBackgroundProjectFileOperations.Open, filename, ex));
                        }
                    }
                );

            bgthread.Name = "Open Project";
            bgthread.Priority = System.Threading.ThreadPriority.AboveNormal;
            bgthread.Start();
        }



        /// <summary>
        /// Convert old projects ( problems ) background worker
        /// </summary>
        public void ConvertOldProjects(string[] filenames, bool keepNewDefaults)
        {
            // Set before RunWorkerAsync so the worker thread reads the value for this batch.
            _keepNewDefaults = keepNewDefaults;

            ((MainWindow)App.Current.MainWindow).ApplicationStatus = (int)enumApplicationStatus.ConvertOldProjects;
            // RunWorkerAsync throws InvalidOperationException if the worker is still busy with an
            // earlier batch.
            _convertOldProjectWorker.RunWorkerAsync(filenames);
        }

        protected virtual void OnOperationStarted(BackgroundProjectFileOperationEventArgs e)
        {
            if (OperationStarted != null)
            {
                // Invoke is synchronous, so the background thread waits until every started
                // handler has returned on the UI thread before it continues.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    OperationStarted(this, e);
                },System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        protected virtual void OnOperationCompleted(BackgroundProjectFileOperationEventArgs e)
        {
            // Also synchronous, so the operation's thread ends only after the completed handler
            // has run.
            Application.Current.Dispatcher.Invoke(() =>
            {
                OperationCompleted(this, e);
            },System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            MainWindow mw = (MainWindow)App.Current.MainWindow;
            // The as cast yields null when UserState is not a string, which blanks the status
            // text.
            mw.ApplicationStatusText = e.UserState as string;
            mw.ApplicationOperationProgressPercentage = e.ProgressPercentage;
        }

        private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            MainWindow mw = (MainWindow)App.Current.MainWindow;
            // Runs after every batch, whether it succeeded or failed, returning the window to
            // Ready with the progress bar cleared.
            mw.ApplicationStatus = (int)enumApplicationStatus.Ready;
            mw.ApplicationOperationProgressPercentage = 0;

            // Error is set when an exception escapes DoWork; such an exception ends the batch, so
            // later files are not converted.
            if (e.Error != null)
            {
                ShowErrorMessage(e.Error.Message);
            }
        }


        private void ConvertOldProjects_DoWork(object sender, DoWorkEventArgs e)
        {
            string? sourceProjectFilename;
            string? convertedProjectFilename;

            // The array handed to RunWorkerAsync by ConvertOldProjects.
            var filenames = e.Argument as string[];

            string? stringAAPFileExtension = Application.Current.TryFindResource("stringAAPFileExtension") as string;
            string? stringSIPFileExtension = Application.Current.TryFindResource("stringSIPFileExtension") as string;
            string? stringSIP6FileExtension = Application.Current.TryFindResource("stringSIP6FileExtension") as string;
            string? stringSIP7FileExtension = Application.Current.TryFindResource("stringSIP7FileExtension") as string;
            string? stringSIP8FileExtension = Application.Current.TryFindResource("stringSIP8FileExtension") as string;
            string? stringSIP9FileExtension = Application.Current.TryFindResource("stringSIP9FileExtension") as string;
            string? stringTemplateFileExtension = Application.Current.TryFindResource("stringTemplateFileExtension") as string;
            string? stringProjectFileExtension = Application.Current.TryFindResource("stringProjectFileExtension") as string;

            // The progress handlers read these counters to show the batch position; with three
            // files they report 1 of 3, 2 of 3, then 3 of 3.
            _sipImporterTotalProjectCount = filenames.Length;
            _sipImporterCurrentProjectNum = 1;
            _sipImporter.ConvertMode = SipConversionMode.Multiple;

            foreach (string filename in filenames)
            {
                sourceProjectFilename = filename;
                string? sourceProjectFilenameShort = Path.GetFileName(sourceProjectFilename);
                string? sourceProjectExtension = Path.GetExtension(sourceProjectFilename);
                // Worked out for every file; see GetNewProjectFilename for how a name clash is
                // resolved.
                convertedProjectFilename = GetNewProjectFilename(sourceProjectFilename, stringProjectFileExtension);
                string? localConvertedProjectFilename = Path.GetFileName(convertedProjectFilename);

                // Only files whose extension matches the SIP9 resource, ignoring case, are
                // converted; any other file is skipped.
                if (sourceProjectExtension.Equals(stringSIP9FileExtension, StringComparison.OrdinalIgnoreCase))
                {
                    _sipImporter.SourceFilename = sourceProjectFilename;
                    _sipImporter.ConvertedFilename = convertedProjectFilename;
                    _sipImporter.StartConversionV9(_keepNewDefaults);
                }
                // Incremented for skipped files as well, so the number always matches the file's
                // position in the list.
                _sipImporterCurrentProjectNum++;
            }
        }

        private void _sipImporter_ConversionError(object sender, AsyncCompletedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Each conversion error raises its own modal message box on the UI thread.
                ShowErrorMessage(e.Error.Message);
            },System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void _sipImporter_ConversionProgress(object sender, SipConversionProgressEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                
                MainWindow mw = (MainWindow)App.Current.MainWindow;

                string? msg;

                // Site messages lead with the site name, number and total and then give the file
                // names and batch position; every other message type uses the network format,
                // which shows only the file names and batch position.
                if (e.msgType != SipConversionProgressMsgTypes.Site)
                {
                    var sourceProjectFilenameShort = Path.GetFileName(_sipImporter.SourceFilename);
                    var convertedProjectFilenameShort = Path.GetFileName(_sipImporter.ConvertedFilename);

                    msg = string.Format(
                        Application.Current.TryFindResource("stringFormatConvertOldProjectBatchProgress_network") as string,
                        sourceProjectFilenameShort, convertedProjectFilenameShort, _sipImporterCurrentProjectNum, _sipImporterTotalProjectCount);
                }
                else
                {
                    msg = string.Format(
                        Application.Current.TryFindResource("stringFormatConvertOldProjectBatchProgress_site") as string,
                            e.nameCurrentSite, e.numCurrentSite, e.numTotalSites, Path.GetFileName(_sipImporter.SourceFilename), Path.GetFileName(_sipImporter.ConvertedFilename), _sipImporterCurrentProjectNum, _sipImporterTotalProjectCount);
                }

                mw.ApplicationStatusText = msg;
                mw.ApplicationOperationProgressPercentage = e.progressPercent;
            }, System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Builds the destination path from the old file's folder and base name plus the new
        /// extension, and never returns a path that exists at the time of the check.
        /// </summary>
        private string GetNewProjectFilename(string oldProjectFileFullPath, string newProjectFileExtension)
        {
            string formatString;
            string newPath;
            string dir = Path.GetDirectoryName(oldProjectFileFullPath);
            string filename = Path.GetFileNameWithoutExtension(oldProjectFileFullPath);
            // The extension is joined straight onto the name, so it must include its leading dot;
            // for example, Plant with .ext becomes Plant.ext.
            string destFileName = Path.Combine(dir, string.Format("{0}{1}", filename, newProjectFileExtension));

            if (File.Exists(destFileName))
            {
                // When Plant.ext is taken, the loop tries Plant (1).ext, Plant (2).ext and so on,
                // returning the first free name.
                formatString = "{0} ({1}){2}";
                int copyNum = 1;
                while (true)
                {
                    // After 999 taken numbers, a random name from GetRandomFileName goes inside
                    // the parentheses instead, and that name is not checked for existence.
                    if (copyNum >= 1000)
                        return Path.Combine(dir, string.Format(formatString, filename, Path.GetRandomFileName(), newProjectFileExtension)); // random file name

                    newPath = Path.Combine(dir, string.Format(formatString, filename, copyNum, newProjectFileExtension));
                    if (!File.Exists(newPath))
                        return newPath;

                    // retry file name
                    copyNum++;
                }
            }
            else
                return destFileName;
        }

        private void ShowErrorMessage(string msg)
        {
            // The main window owns the box, so it stays modal over that window; the caption comes
            // from the application resources.
            MessageBox.Show(Application.Current.MainWindow
                , msg
                , Application.Current.TryFindResource("msgboxtextErrorCaption") as string
                , MessageBoxButton.OK
                , MessageBoxImage.Error);
        }
    }
}
