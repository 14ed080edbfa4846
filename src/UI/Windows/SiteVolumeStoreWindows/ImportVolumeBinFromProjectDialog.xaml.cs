/*
 * Lets the user pick volume bins from another project file and pass them to a background importer.
 * Setting ProjectFilename copies that file to a temporary path, opens the copy as a project
 * database, and fills the list with compatible bins while flagging whether any incompatible ones
 * exist. OK hands the selected bins and the chosen folder option to SiteVolumeBinImporter, whose
 * completion callback resets ProjectFilename to null and so releases the copy. Cancel restores the
 * import option saved at construction and also clears the filename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    public partial class ImportVolumeBinFromProjectDialog : GeneralPurposeModelDialog, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Every change runs ProjectFilenameChanged, so assigning null is how the open copy is
        /// released and the list emptied.
        /// </summary>
        public static readonly DependencyProperty ProjectFilenameProperty = DependencyProperty.Register("ProjectFilename", typeof(string), typeof(ImportVolumeBinFromProjectDialog), new UIPropertyMetadata(null, ProjectFilenameChanged));
        public static readonly DependencyProperty SiteVolumeBinsToImportProperty = DependencyProperty.Register("SiteVolumeBinsToImport", typeof(IEnumerable<SiteVolumeBin>), typeof(ImportVolumeBinFromProjectDialog), new UIPropertyMetadata(null));
        public static readonly DependencyProperty CurrentSiteVolumeBinFolderProperty = DependencyProperty.Register("CurrentSiteVolumeBinFolder", typeof(string), typeof(ImportVolumeBinFromProjectDialog), new UIPropertyMetadata(null));
        /// <summary>
        /// Registered without metadata, so it defaults to false until a project is loaded.
        /// </summary>
        public static readonly DependencyProperty HasIncompatibleVolumeBinsProperty = DependencyProperty.Register("HasIncompatibleVolumeBins", typeof(bool), typeof(ImportVolumeBinFromProjectDialog));

        // ReSharper disable once InconsistentNaming
        private SiteVolumeBinImporter _siteVolumeBinImporter;

        /// <summary>
        /// Opened on the temporary copy named by _tempFileName; the two are released together
        /// whenever the filename changes.
        /// </summary>
        SIProjectDB _context;
        string _tempFileName;
        /// <summary>
        /// Snapshot of the user's import option taken when the dialog is built, written back only
        /// on Cancel.
        /// </summary>
        int _oldImport_option;

        /// <summary>
        /// Dependency property metadata needs a static callback, so this forwards to the instance
        /// handler of the same name.
        /// </summary>
        private static void ProjectFilenameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ImportVolumeBinFromProjectDialog)!.ProjectFilenameChanged(args);
        }

        public ImportVolumeBinFromProjectDialog()
        {
            InitializeComponent();
            _oldImport_option = UserSettingsManager.UserOptions.Import_site_option;
            _siteVolumeBinImporter = new SiteVolumeBinImporter();
            // Clearing the filename after the import completes runs the change handler, which
            // disposes the database and deletes the temporary copy.
            _siteVolumeBinImporter.AddOnSiteVolumeBinImportedCompleted((sender, e)=> { ProjectFilename = null; });
        }

        // ReSharper disable once InconsistentNaming
        public string ProjectFilename
        {
            get { return (string)GetValue(ProjectFilenameProperty); }
            set { SetValue(ProjectFilenameProperty, value); }
        }

        public IEnumerable<SiteVolumeBin> SiteVolumeBinsToImport
        {
            get { return (IEnumerable<SiteVolumeBin>)GetValue(SiteVolumeBinsToImportProperty); }
            set { SetValue(SiteVolumeBinsToImportProperty, value); }
        }

        public bool HasIncompatibleVolumeBins
        {
            get { return (bool)GetValue(HasIncompatibleVolumeBinsProperty); }
            set { SetValue(HasIncompatibleVolumeBinsProperty, value); }
        }

        public string CurrentSiteVolumeBinFolder
        {
            get { return (string)GetValue(CurrentSiteVolumeBinFolderProperty); }
            set { SetValue(CurrentSiteVolumeBinFolderProperty, value); }
        }

        private void ProjectFilenameChanged(DependencyPropertyChangedEventArgs args)
        {
            FileInfo fileInfo = null;
            SiteVolumeBinsToImport = null;

            // The previous copy is closed and deleted first, so switching files or clearing never
            // leaves a database open on a temp file.
            if (_context != null)
            {
                _context.Dispose();
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
            }

            if (ProjectFilename == null)
                return;

            _tempFileName = TempFilesManager.AllocateTransitoryTempFile();
            try
            {
                // The database is opened on a copy, so the chosen project file is left untouched;
                // overwrite lets the copy replace anything already at the allocated path.
                File.Copy(ProjectFilename, _tempFileName, true);
                fileInfo = new FileInfo(_tempFileName);

                // A read-only source yields a read-only copy, so the flag is cleared before the
                // database is opened on it.
                if (fileInfo.IsReadOnly)
                    fileInfo.IsReadOnly = false;

                fileInfo = null;
                _context = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
            }
            catch (Exception ex)
            {
                // On failure the list stays empty, because SiteVolumeBinsToImport was set to null
                // at the start.
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                ShowErrorMessage(ex.Message);
                return;
            }
            // Only compatible bins are offered; the incompatible check below looks at all bins,
            // not the sorted set. The Where query is lazy and is re-run each time it is
            // enumerated.
            SiteVolumeBinsToImport = _context.CurrentProject.SortedSiteVolumeBins.Where(b => b.IsInputDataCompatible);
            HasIncompatibleVolumeBins = _context.CurrentProject.AllSiteVolumeBins.Any(b => !b.IsInputDataCompatible);
            // Preselecting the first bin lets OK work right away.
            if (SiteVolumeBinsToImport.Any())
                listBoxSiteVolumeBins.SelectedIndex = 0;

            listBoxSiteVolumeBins.Focus();
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // ReSharper disable once TooWideLocalVariableScope
                enumImportOptions importOptions = enumImportOptions.NewFolders;

                if (listBoxSiteVolumeBins.SelectedItems.Count == 0)
                {
                    // An empty selection goes through the same catch as other errors, so the
                    // message shows and the dialog stays open.
                    throw new Exception(TryFindResource("dialogtextSiteVolumeImportNoSiteSelected") as string);
                }
                else
                {
                    Close();
                    var importToCurrentFolder = radioCurrentFolder.IsChecked;
                    // IsChecked is nullable; only true selects CurrentFolder, while false or null
                    // fall to NewFolders.
                    if (importToCurrentFolder == true)
                        importOptions = enumImportOptions.CurrentFolder;
                    else
                        importOptions = enumImportOptions.NewFolders;

                    (IEnumerable<SiteVolumeBin>, enumImportOptions) toImport = (listBoxSiteVolumeBins.SelectedItems.OfType<SiteVolumeBin>().ToList(), importOptions);
                    // ToList has already taken a snapshot of the selection, so the background
                    // import does not depend on the list box after the dialog has closed.
                    _siteVolumeBinImporter.ImportSiteVolumeBinsInBackground(toImport);
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex.Message);
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            UserSettingsManager.UserOptions.Import_site_option = _oldImport_option;
            Close();
            // Clearing the filename after closing disposes the opened copy and deletes its
            // temporary file.
            ProjectFilename = null;
        }

        private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        private void ShowErrorMessage(string msg)
        {
            // TryFindResource yields null when the key is missing, so the box then shows no
            // caption.
            MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }
}
