/*
 * A WPF dialog that opens another project file and lets the user import some of its sites into the
 * current project. Setting ProjectFilename runs the change callback, which releases any previously
 * opened database and temp copy. It then copies the chosen file to a transitory temp file, opens
 * that copy and publishes its compatible sites. OK hands the selected sites and the folder choice
 * to a SiteImporter that runs in the background. Import completion and Cancel both reset
 * ProjectFilename to null, which disposes the context and deletes the temp copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.IO;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for ImportFromProjectDialog.xaml
    /// </summary>
    public partial class ImportFromProjectDialog : GeneralPurposeModelDialog
    {

        /// <summary>
        /// Created once per dialog; its completion handler is registered in the constructor.
        /// </summary>
        private SiteImporter _siteImporter;
        /// <summary>
        /// Database opened on the temp copy; it stays open while SitesToImport is read from it.
        /// </summary>
        private SIProjectDB _context;
        /// <summary>
        /// Temp path of the current copy, deleted whenever the context is released.
        /// </summary>
        private string _tempFileName;
        private int _oldImport_option;

        #region Dependency properties

        public static readonly DependencyProperty ProjectFilenameProperty =
            DependencyProperty.Register(nameof(ProjectFilename), typeof(string), typeof(ImportFromProjectDialog),
                                        new UIPropertyMetadata(null, ProjectFilenameChanged));

        private static void ProjectFilenameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as ImportFromProjectDialog).ProjectFilenameChanged(args);
        }

        public static readonly DependencyProperty SitesToImportProperty =
            DependencyProperty.Register(nameof(SitesToImport), typeof(IEnumerable<Site>), typeof(ImportFromProjectDialog),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty CurrentSiteFolderProperty =
            DependencyProperty.Register(nameof(CurrentSiteFolder), typeof(string), typeof(ImportFromProjectDialog),
                                        new UIPropertyMetadata(null));

        public static readonly DependencyProperty HasIncompatibleSitesProperty =
            DependencyProperty.Register(nameof(HasIncompatibleSites), typeof(bool), typeof(ImportFromProjectDialog));

        #endregion

        #region Public properties

        public string ProjectFilename
        {
            get => (string)GetValue(ProjectFilenameProperty);
            set => SetValue(ProjectFilenameProperty, value);
        }

        public IEnumerable<Site> SitesToImport
        {
            get => (IEnumerable<Site>)GetValue(SitesToImportProperty);
            set => SetValue(SitesToImportProperty, value);
        }

        public string CurrentSiteFolder
        {
            get => (string)GetValue(CurrentSiteFolderProperty);
            set => SetValue(CurrentSiteFolderProperty, value);
        }

        public bool HasIncompatibleSites
        {
            get => (bool)GetValue(HasIncompatibleSitesProperty);
            set => SetValue(HasIncompatibleSitesProperty, value);
        }

        #endregion

        #region Constructor

        public ImportFromProjectDialog()
        {
            InitializeComponent();

            // Saved so Cancel can put back the import option that was in effect when the dialog
            // opened.
            _oldImport_option = UserSettingsManager.UserOptions.Import_site_option;

            _siteImporter = new SiteImporter();
            _siteImporter.AddOnSiteImportedCompleted(SiteImporter_SiteImportedCompleted);
        }

        #endregion

        #region Project loading

        private void SiteImporter_SiteImportedCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Setting null runs ProjectFilenameChanged, which disposes the context and deletes the
            // temp copy once the background import has finished.
            ProjectFilename = null;
        }

        private void ProjectFilenameChanged(DependencyPropertyChangedEventArgs args)
        {
            FileInfo ProjectFileInfo = null;

            // Cleared first so the list never shows sites from a context that is about to be
            // disposed.
            SitesToImport = null;

            if (_context != null)
            {
                _context.Dispose();

                // Deleted only after Dispose, so the database no longer has the file open.
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
            }

            if (ProjectFilename == null)
            {
                return;
            }

            _tempFileName = TempFilesManager.AllocateTransitoryTempFile();

            try
            {
                // Works on a copy, so the chosen file itself is never opened; overwrite is allowed
                // because the allocated temp path may already exist.
                File.Copy(ProjectFilename, _tempFileName, true);

                ProjectFileInfo = new FileInfo(_tempFileName);

                // File.Copy keeps the source's read-only attribute, so the copy could otherwise
                // not be written.
                if (ProjectFileInfo.IsReadOnly)
                {
                    ProjectFileInfo.IsReadOnly = false;
                }

                _context = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
            }
            catch (Exception ex)
            {
                // On failure the temp copy is removed and SitesToImport stays null, so the list is
                // empty.
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                ShowErrorMessage(ex.Message);
                return;
            }

            // Deferred query that keeps SortedSites order; it is evaluated against _context each
            // time the list enumerates it.
            SitesToImport = _context.CurrentProject.SortedSites.Where(s => s.IsInputDataCompatible);

            // True when at least one site was filtered out above as incompatible.
            HasIncompatibleSites = _context.CurrentProject.AllSites.Any(s => s.IsInputDataCompatible == false);

            if (SitesToImport.Any())
            {
                listBoxSites.SelectedIndex = 0;
            }

            listBoxSites.Focus();
        }

        #endregion

        #region Event handling

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (listBoxSites.SelectedItems.Count == 0)
                {
                    // Thrown into this method's own catch, so the message is shown and the dialog
                    // stays open.
                    throw new Exception(TryFindResource("dialogtextSiteImportNoSiteSelected") as string);
                }

                Close();

                // The 'as' cast plus the null check drops any selected item that is not a Site.
                var selectedSites = from object site in listBoxSites.SelectedItems
                                    select site as Site into aux
                                    where aux != null
                                    select aux;

                enumImportOptions import_option;

                // IsChecked is a nullable bool, so both false and null select NewFolders.
                if (radioCurrentFolder.IsChecked == true)
                {
                    import_option = enumImportOptions.CurrentFolder;
                } else
                {
                    import_option = enumImportOptions.NewFolders;
                }

                // ToList materialises the selection before the tuple is handed to the background
                // import.
                _siteImporter.ImportSitesInBackground((selectedSites.ToList(), import_option));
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

            // Releases the context and the temp copy, because no import will run to reset it.
            ProjectFilename = null;
        }

        private void commandHelp_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// The message box is owned by this dialog, and its caption comes from a resource.
        /// </summary>
        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string,
                            MessageBoxButton.OK, MessageBoxImage.Error);
        }

    }
}
