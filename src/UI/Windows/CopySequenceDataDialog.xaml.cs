/*
 * Lets the user pick sequences from a signals site and import them into Site. The sites can come
 * from Site's own project or from another project file. Setting Site chooses the source: with more
 * than one site in the project it uses the current project (option 0), otherwise option 1. Option
 * 1 copies a chosen project file to a transitory temp file and opens that copy, which is disposed
 * and deleted when another file replaces it or the dialog closes. Each SourceProject change
 * refilters SourceSites, and OK imports the selected sequences in Position order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.IO;

namespace AlroVex.SI.UI.Windows {

    /// <summary>
    /// CopySequenceDataDialog
    /// </summary>
    public partial class CopySequenceDataDialog : GeneralPurposeModelDialog {

        /// <summary>
        /// Its change callback decides the project source, so setting Site drives
        /// ProjectSourceOptions and SourceProject.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(CopySequenceDataDialog), new PropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => ((CopySequenceDataDialog)s).SitePropertyChanged(e)));

        /// <summary>
        /// 0 means Site's own project; any other value means a project opened from another file.
        /// Defaults to 0.
        /// </summary>
        public static DependencyProperty ProjectSourceOptionsProperty = DependencyProperty.Register("ProjectSourceOptions", typeof(int), typeof(CopySequenceDataDialog), new PropertyMetadata(0, (DependencyObject s, DependencyPropertyChangedEventArgs e) => ((CopySequenceDataDialog)s).ProjectSourceOptionsPropertyChanged(e)));

        public static DependencyProperty SourceProjectProperty = DependencyProperty.Register("SourceProject", typeof(Project), typeof(CopySequenceDataDialog), new PropertyMetadata(null, (DependencyObject s, DependencyPropertyChangedEventArgs e) => ((CopySequenceDataDialog)s).SourceProjectPropertyChanged(e)));

        public static DependencyProperty SourceSitesProperty = DependencyProperty.Register("SourceSites", typeof(IEnumerable<Site>), typeof(CopySequenceDataDialog), new PropertyMetadata(null));

        private List<Sequence> _ImportedSequences;

        private SIProjectDB _otherSIProjectDB;

        private string _otherProjectFile, _tempFileName;

        /// <summary>
        /// True only while SitePropertyChanged runs, so switching to option 1 there does not pop up
        /// a file dialog.
        /// </summary>
        private bool _isInitialisingProjectSource;

        public CopySequenceDataDialog() {
            InitializeComponent();
        }

        public Site Site {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        public int ProjectSourceOptions {
            get { return (int)GetValue(ProjectSourceOptionsProperty); }
            set { SetValue(ProjectSourceOptionsProperty, value); }
        }

        public Project SourceProject {
            get { return (Project)GetValue(SourceProjectProperty); }
            set { SetValue(SourceProjectProperty, value); }
        }

        public IEnumerable<Site> SourceSites {
            get { return (IEnumerable<Site>)GetValue(SourceSitesProperty); }
            set { SetValue(SourceSitesProperty, value); }
        }

        public List<Sequence> ImportedSequences {
            get {
                // Created on first read; commandOk_Executed replaces it with the imported
                // sequences.
                if (_ImportedSequences == null) _ImportedSequences = [];
                return _ImportedSequences;
            }
        }

        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e) {
            if (Site != null) {
                try {
                    _isInitialisingProjectSource = true;
                    if (Site.Project.AllSites.Count() > 1) {
                        // If the option is already 0, assigning 0 raises no change callback, so
                        // SourceProject is set directly instead.
                        if (ProjectSourceOptions != 0) ProjectSourceOptions = 0;
                        else SourceProject = Site.Project;
                    }
                    else ProjectSourceOptions = 1;
                }
                finally { _isInitialisingProjectSource = false; }
            }
        }

        protected virtual void ProjectSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e) {
            if (ProjectSourceOptions == 0) SourceProject = Site?.Project;
            else {
                // Prompts only when the user switches the option, the dialog has no result yet,
                // and no other file is open; an already open file is reused.
                if (!_isInitialisingProjectSource && !DialogResult.HasValue && _otherSIProjectDB == null) OpenOtherProjectDB();
                SourceProject = _otherSIProjectDB?.CurrentProject;
            }
        }

        protected virtual void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e) {
            // Cleared first so a null SourceProject leaves no stale site list.
            SourceSites = null;
            if (SourceProject == null) return;
            // Within the same project, Site itself is excluded; in both cases only signals sites
            // whose Driveonleft matches Site's are offered.
            if (Site.Project == SourceProject) SourceSites = from s in Site.Project.SortedInputCompatibleSites where (s != Site) && s.IsSignals && s.Driveonleft == Site.Driveonleft select s;
            else SourceSites = from s in SourceProject.SortedInputCompatibleSites where s.IsSignals && s.Driveonleft == Site.Driveonleft select s;
            bool sitesExist = SourceSites.Any();
            if (sitesExist) {
                // Preselects the first site; with none, the no-signals-site message is shown.
                comboboxSites.SelectedIndex = 0;
                textBlockNoSignalsSite.Visibility = Visibility.Collapsed;
            } else {
                textBlockNoSignalsSite.Visibility = Visibility.Visible;
            }
        }

        private void OpenOtherProjectDB() {
            OpenFileDialog openFileDialog = new() {
                Multiselect = false,
                Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string
            };
            if (openFileDialog.ShowDialog() == true) {
                // The previous file is closed only after the user confirms a new one, so
                // cancelling the picker keeps it open.
                CloseOtherProjectDB();
                _otherProjectFile = openFileDialog.FileName;
                _tempFileName = TempFilesManager.AllocateTransitoryTempFile();
                try {
                    // Works on a copy rather than the chosen file. The copy's read-only attribute
                    // is cleared before opening.
                    System.IO.File.Copy(_otherProjectFile, _tempFileName, true);
                    FileInfo fileInfo = new(_tempFileName);
                    if (fileInfo.IsReadOnly) fileInfo.IsReadOnly = false;
                    _otherSIProjectDB = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
                }
                catch (Exception ex) {
                    // CloseOtherProjectDB already set the field to null, so after a failure no
                    // other project stays open.
                    TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                    MessageBox.Show(this, ex.Message);
                    return;
                }
                // Stores the user's path on the project, since it was loaded from the temp copy.
                if (_otherSIProjectDB.CurrentProject != null) _otherSIProjectDB.CurrentProject.OriginalProjectFileFullPath = _otherProjectFile;
            }
        }

        private void CloseOtherProjectDB() {
            if (_otherSIProjectDB != null) {
                // Dispose errors are swallowed so the temp file is still deleted and the field
                // reset.
                try { _otherSIProjectDB.Dispose(); } catch { }
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);
                _otherSIProjectDB = null;
            }
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e) {
            OpenOtherProjectDB();
            // If the picker was cancelled, this reassigns the project of whichever file is still
            // open, or null.
            SourceProject = _otherSIProjectDB?.CurrentProject;
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e) {
            // Ordering by Position keeps the source order no matter what order the items were
            // selected in.
            var sequences = listBoxSequences.SelectedItems.OfType<Sequence>().OrderBy(s => s.Position).ToList();
            if (sequences.Any()) _ImportedSequences = [.. Site.ImportSequences(sequences, UserSettingsManager.UserOptions.Naming_suffix_option)];
            DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) {
            DialogResult = false;
            Close();
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
            // Releases the other project and its temp file on both OK and cancel.
            CloseOtherProjectDB();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e) {
            // Takes the owner's icon only when the owner is a MasterDialog.
            if (Owner is MasterDialog masterDialog) Icon = masterDialog.Icon;
        }
    }
}
