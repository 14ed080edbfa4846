/*
 * Opens project files for the main window and reacts to the events of its background file engine.
 * ProjectOpenViaDialog asks the user for a path and passes it to ProjectOpen, which acts on the
 * file extension. A project extension is handed to the background engine, one import extension is
 * converted on a separate thread, and another only records a name. When the engine reports
 * progress, the handlers set ApplicationStatus, build ProjectContext from the file the event
 * names, trim custom models, reload the map and return the status to Ready. _openedFileName
 * carries the chosen path from ProjectOpen to the completion handler.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Win32;
using AlroVex;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using static AlroVex.SI.Resources.SIResourceManager;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /***********************************************************************************************
        MENU EVENT HANDLERS
        ***********************************************************************************************/

        private void ProjectOpenViaDialog()
        {
            OpenFileDialog dlg = new();
            // Only one file can be chosen, so dlg.FileName is the single path that ProjectOpen
            // receives.
            dlg.Multiselect = false;
            dlg.Filter = Application.Current.TryFindResource("stringOpenFileDialogFilter") as string;

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                try
                {
                    // Moves the process working directory to the folder of the chosen file. Any
                    // failure here is swallowed, so the file is still opened.
                    string directory = Path.GetDirectoryName(dlg.FileName);

                    if (!Directory.GetCurrentDirectory().Equals(directory)) { Directory.SetCurrentDirectory(directory); }
                }
                catch { }

                ProjectOpen(dlg.FileName);
            }
        }

        private void ProjectOpen(string filename)
        {
            try
            {
                // Extensions are compared without regard to case against strings from the
                // resources. An extension that matches no case does nothing except clear the
                // ribbon tab state below.
                switch (Path.GetExtension(filename))
                {
                    case string a when a.Equals(TryFindResource("stringProjectFileExtension") as string, StringComparison.OrdinalIgnoreCase):

                        // Kept until the completion handler copies it into ProjectFileName and
                        // then clears it. The engine itself is given a separate temporary file to
                        // work on.
                        _openedFileName = filename;

                        string openfile = TempFilesManager.AllocateTransitoryTempFile();

                        // Returns at once; the rest happens in _backgroundEngine_OperationStarted
                        // and _backgroundEngine_OperationCompleted.
                        _backgroundEngine.DoBackgroundOpenProject(_openedFileName, openfile);

                        break;

                    case string a when a.Equals(TryFindResource("stringSIP9FileExtension") as string, StringComparison.OrdinalIgnoreCase):

                        //Open & convert SIP file to MIMEVIA 9

                        _newProjectName = Path.GetFileNameWithoutExtension(filename);

                        ApplicationStatus = 4;

                        //Configure and start the SIP converter:

                        _sipImporter.SourceFilename = filename;
                        _sipImporter.ConvertedFilename = TempFilesManager.AllocateTransitoryTempFile();

                        // The conversion runs off the UI thread at highest priority, so
                        // ProjectOpen returns before it ends. The catch below covers only this
                        // setup, not the conversion running on the thread.
                        Thread sipthread = new Thread(() =>
                        {
                            _sipImporter.StartConversionV9(false);
                        })
                        {
                            Priority = ThreadPriority.Highest
                        };

                        sipthread.Start();

                        break;

                    case string a when a.Equals(TryFindResource("stringSIP8FileExtension") as string, StringComparison.OrdinalIgnoreCase):

                        // This branch only records the name; no conversion or engine call is made
                        // here.
                        _newProjectName = Path.GetFileNameWithoutExtension(filename);

                        break;
                }

                // Runs after any branch, including an unmatched extension. Any exception in this
                // method is shown to the user, and the status is put back to Ready.
                _ActiveRibbonTabGroupTab.Clear();
            }

            catch (Exception error) { ShowErrorMessage(error.Message); ApplicationStatus = (int)enumApplicationStatus.Ready; /* Application Ready */ }
        }



        /***********************************************************************************************
        BACKGROUND ENGINE EVENT HANDLERS
        ***********************************************************************************************/

        private void _backgroundEngine_OperationStarted(object sender, BackgroundProjectFileOperationEventArgs e)
        {
            // Only the two open operations update the status bar; other operations leave it
            // unchanged. The text template is filled with the file name carried by the event.
            switch (e.operation)
            {
                case enumSIBackgroundProjectFileOperations.Open:
                case enumSIBackgroundProjectFileOperations.OpenAddToSystemTemplates:
                    ApplicationStatus = 2; // Opening project
                    ApplicationStatusText = string.Format(Application.Current.TryFindResource("stringOpenProjectTemplate") as string, e.filename);
                    break;
            }
        }

        private void _backgroundEngine_OperationCompleted(object sender, BackgroundProjectFileOperationEventArgs e)
        {
            // When the engine reports an exception, none of the project state is touched; only its
            // message is shown.
            if (e.exception == null)
            {
                try
                {
                    switch (e.operation)
                    {
                        case enumSIBackgroundProjectFileOperations.New:

                            // A new project has no file name yet, so a not-saved caption is shown.
                            // The database is created at the event's path, and a project named
                            // _newProjectName is created in it.
                            _isNewProject = true;
                            ProjectFileName = TryFindResource("stringProjectNotSaved") as string;

                            SIProjectDB db = SIProjectDB.CreateAndOpenSIProjectDB(e.filename);

                            db.CreateSIProject(_newProjectName);

                            ProjectContext = db;

                            break;

                        case enumSIBackgroundProjectFileOperations.Open:

                            _isNewProject = false;
                            ProjectFileName = _openedFileName;
                            _openedFileName = null;

                            // An SIIncompatibleException is rethrown unchanged. Any other failure
                            // is rewrapped with the project file name in its message. Both reach
                            // the outer catch, which shows the message.
                            try
                            {
                                ProjectContext = SIProjectDB.OpenSIProjectDB(e.filename, false);
                            }
                            catch (SIIncompatibleException)
                            {
                                throw;
                            }
                            catch (Exception openError)
                            {
                                throw new Exception(string.Format(TryFindResource("stringOpeningProjectFailedMsgFormat") as string, ProjectFileName, openError.Message));
                            }

                            if (ProjectContext != null)
                            {
                                // The backup path comes from a template filled with
                                // ProjectFileName. A failed backup is only reported; the opened
                                // project stays loaded.
                                if (!SIProjectDB.BackupSIProjectDB(string.Format(Application.Current.TryFindResource("stringBackupOpenFileTemplate") as string, ProjectFileName), ProjectContext))
                                {
                                    showErrorMessage(Application.Current.TryFindResource("stringBackupFileWriteFailedTemplate") as string);
                                }
                            }

                            if (Project != null)
                            {
                                CheckProjectForDuplicateIDs();
                            }

                            break;

                        case enumSIBackgroundProjectFileOperations.OpenAddToSystemTemplates:

                            _isNewProject = false;
                            ProjectFileName = _openedFileName;
                            _openedFileName = null;

                            // Unlike Open, no backup or ID check is made here, and open errors go
                            // straight to the outer catch.
                            ProjectContext = SIProjectDB.OpenSIProjectDB(e.filename, false);

                            break;
                    }

                    // New is skipped here, but the finally block below still sets Ready for every
                    // operation.
                    if (e.operation != enumSIBackgroundProjectFileOperations.New)
                    {
                        ApplicationStatus = (int)enumApplicationStatus.Ready; // Application ready...
                    }

                    if (e.operation == enumSIBackgroundProjectFileOperations.Open)
                    {
                        if (Project != null && Project.Repository_model_customs.Count() > 0)
                        {
                            try
                            {
                                // The list called duplicates collects custom models whose name is
                                // used by no site model and no network model. For example, model
                                // "A" used by one site is kept, while "B", used by nothing, is
                                // removed. Changes are saved and the context is then flagged as
                                // modified. Any error skips the trim silently.
                                var duplicates = new List<Repository_model_custom>();

                                foreach (var model in Project.Repository_model_customs)
                                {
                                    if (!ProjectContext.CurrentProject.AllSites.Any(y => y.Model.Name == model.Name))
                                    {
                                        if (!ProjectContext.CurrentProject.AllNetworks.Any(x => x.Model.Name == model.Name))
                                        {
                                            duplicates.Add(model);
                                        }
                                    }
                                }

                                if (duplicates.Count > 0)
                                {
                                    Project.RemoveRepositoryModelCustoms(duplicates);

                                    ProjectContext.SaveChanges();
                                    ProjectContext.IsModified = true;
                                }
                            }
                            catch { }
                        }

                        try
                        {
                            // Focus errors are ignored so they cannot abort the completion.
                            mainwindow.Focus();
                        }
                        catch { }
                    }

                    if (Project != null)
                    {
                        // If the project's map cannot be loaded, the current map is unloaded
                        // rather than left showing.
                        if (!MimeviaMapsWindow.MimeviaMapsControl.Load(Project.CurrentSIMap))
                        {
                            MimeviaMapsWindow.MimeviaMapsControl.UnloadMap();
                        }
                    }

                    try
                    {
                        if (Project != null)
                        {
                            // A new project gets an empty debug folder. An opened one gets the
                            // folder of its file, and errors here are ignored.
                            Project.DebugFolderPath = _isNewProject ? string.Empty : Path.GetDirectoryName(ProjectFileName);
                        }
                    }
                    catch { }
                }
                catch (Exception error)
                {
                    // Shows errors from every branch, including the rewrapped open failures.
                    showErrorMessage(error.Message);
                }
                finally
                {
                    // Runs whether the operation succeeded or failed, so the status always returns
                    // to Ready after a completed event without an engine exception.
                    ApplicationStatus = (int)enumApplicationStatus.Ready; // Application ready...
                }
            }
            else
            {
                // The engine failed, so only its message is shown before the status is reset.
                showErrorMessage(e.exception.Message);
                ApplicationStatus = (int)enumApplicationStatus.Ready; // Application ready...
            }
        }

        private void _processingEngine_ProcessingStarted(object sender, ProgressChangedEventArgs e)
        {
            ApplicationStatus = 1; //Processing...
        }

        /***********************************************************************************************
        REPOSITORY MODEL FILTERING
        ***********************************************************************************************/

        private void cvsRepositorySitesSignals_Filter(object sender, FilterEventArgs e)
        {
            // Accepts a site only if its Type is Signals and its model signature shares an
            // ancestor with the user's model signature. The other site filters below follow the
            // same rule with a different type.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.Signals &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }
        private void cvsRepositorySitesRoundabout_Filter(object sender, FilterEventArgs e)
        {
            // Same test as the Signals filter, for the Roundabout type.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.Roundabout &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }
        private void cvsRepositorySitesSignControl_Filter(object sender, FilterEventArgs e)
        {
            // Same test, for SignControl.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.SignControl &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }

        private void cvsRepositorySitesMerging_Filter(object sender, FilterEventArgs e)
        {
            // Same test, for Merge.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.Merge &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }

        private void cvsRepositorySitesFreeway_Filter(object sender, FilterEventArgs e)
        {
            // Same test, for Freeway.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.Freeway &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }

        private void cvsRepositorySitesPedestrians_Filter(object sender, FilterEventArgs e)
        {
            // Same test, for Pedestrians.
            Repository_site x = e.Item as Repository_site;
            e.Accepted = x.Type == (int)enumSITemplateTypes.Pedestrians &&
                SIResourceManager.HasCommonAncestorModel(x.Model_signature, UserSettingsManager.UserOptions.Model_signature);
        }

        internal void showErrorMessage(string msg)
        {
                // Modal error box with a single OK button. Its caption is read from the window's
                // resources.
                MessageBox.Show(msg,
                    this.TryFindResource("msgboxtextErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
        }

        private void showLicensingWarningMessage(string msg)
        {
                // Same kind of modal box, but with a warning icon and a licensing caption from the
                // resources.
                MessageBox.Show(msg,
                    this.TryFindResource("msgboxtextLicensingWarningCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
        }
    }
}
