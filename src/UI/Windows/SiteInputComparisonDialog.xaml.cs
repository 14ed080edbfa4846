/*
 * A dialog for choosing two sites to compare, and a compare mode, returning its choices through
 * DialogResult and the SiteA, SiteB and CompareOption properties. For each side, a source option
 * either points the project at the current Project or opens a project file chosen on disk.
 * Changing a side's project selects a site that differs from the other side and recomputes
 * HasIncompatibleSites. Project files are opened from a temporary copy, and each copy is released
 * when the dialog closes unless the dialog was accepted with that project still selected. In the
 * two defaults modes, SiteB is replaced by a generated site built from SiteA's model.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class SiteInputComparisonDialog
    {
        #region Dependency properties

        /// <summary>
        /// Holds an enumSIUIDataComparisonSiteCompareOptions value as an int. RadioButton_Checked
        /// sets it from a radio's Tag, and commandOk_Executed may downgrade it before accepting.
        /// </summary>
        public static readonly DependencyProperty CompareOptionProperty =
          DependencyProperty.Register("CompareOption", typeof(int), typeof(SiteInputComparisonDialog),
          new UIPropertyMetadata(0));

        public int CompareOption
        {
            get { return (int)GetValue(CompareOptionProperty); }
            set { SetValue(CompareOptionProperty, value); }
        }

        /// <summary>
        /// Side A's source, as an enumSIUIDataComparisonProjectSourceOptions value. Its change
        /// callback either aims ProjectA at Project or opens or reuses another project database.
        /// </summary>
        public static DependencyProperty ProjectASourceOptionsProperty = DependencyProperty.Register("ProjectASourceOptions", typeof(int), typeof(SiteInputComparisonDialog),
            new PropertyMetadata(0, (s, e) => ((SiteInputComparisonDialog)s).ProjectASourceOptionsPropertyChanged(e)));

        public int ProjectASourceOptions
        {
            get { return (int)GetValue(ProjectASourceOptionsProperty); }
            set { SetValue(ProjectASourceOptionsProperty, value); }
        }

        public static DependencyProperty ProjectBSourceOptionsProperty = DependencyProperty.Register("ProjectBSourceOptions", typeof(int), typeof(SiteInputComparisonDialog),
            new PropertyMetadata(0, (s, e) => ((SiteInputComparisonDialog)s).ProjectBSourceOptionsPropertyChanged(e)));

        public int ProjectBSourceOptions
        {
            get { return (int)GetValue(ProjectBSourceOptionsProperty); }
            set { SetValue(ProjectBSourceOptionsProperty, value); }
        }

        /// <summary>
        /// The current project. Its change callback acts only on the first assignment, when the old
        /// value is null.
        /// </summary>
        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register("Project", typeof(Project), typeof(SiteInputComparisonDialog),
            new UIPropertyMetadata(null, (s, e) => ((SiteInputComparisonDialog)s).ProjectPropertyChanged(e)));

        public Project Project
        {
            get { return (Project)GetValue(ProjectProperty); }
            set { SetValue(ProjectProperty, value); }
        }

        /// <summary>
        /// Side A's other-project state: the open database, the user's original file path and the
        /// temporary copy the database actually reads. It stays with this dialog until OnClosed or
        /// the next browse for side A.
        /// </summary>
        private SIProjectDB _otherProjectDB_A;
        private string _otherProjectFile_A;
        private string _tempFileName_A;
        public static readonly DependencyProperty ProjectAProperty = DependencyProperty.Register("ProjectA", typeof(Project), typeof(SiteInputComparisonDialog),
            new UIPropertyMetadata(null, (s, e) => ((SiteInputComparisonDialog)s).ProjectAPropertyChanged(e)));

        public Project ProjectA
        {
            get { return (Project)GetValue(ProjectAProperty); }
            set { SetValue(ProjectAProperty, value); }
        }

        private SIProjectDB _otherProjectDB_B;
        private string _otherProjectFile_B;
        private string _tempFileName_B;
        public static readonly DependencyProperty ProjectBProperty = DependencyProperty.Register("ProjectB", typeof(Project), typeof(SiteInputComparisonDialog),
            new UIPropertyMetadata(null, (s, e) => ((SiteInputComparisonDialog)s).ProjectBPropertyChanged(e)));

        public Project ProjectB
        {
            get { return (Project)GetValue(ProjectBProperty); }
            set { SetValue(ProjectBProperty, value); }
        }

        public static readonly DependencyProperty SiteAProperty = DependencyProperty.Register("SiteA", typeof(Site), typeof(SiteInputComparisonDialog),
            new UIPropertyMetadata(null));

        public Site SiteA
        {
            get { return (Site)GetValue(SiteAProperty); }
            set { SetValue(SiteAProperty, value); }
        }

        public static readonly DependencyProperty SiteBProperty = DependencyProperty.Register("SiteB", typeof(Site), typeof(SiteInputComparisonDialog),
            new UIPropertyMetadata(null));

        public Site SiteB
        {
            get { return (Site)GetValue(SiteBProperty); }
            set { SetValue(SiteBProperty, value); }
        }


        /// <summary>
        /// True when either project has any site whose input data is incompatible, checked over
        /// AllSites rather than the compatible list.
        /// </summary>
        public static readonly DependencyProperty HasIncompatibleSitesProperty = DependencyProperty.Register("HasIncompatibleSites", typeof(bool), typeof(SiteInputComparisonDialog));

        public bool HasIncompatibleSites
        {
            get { return (bool)GetValue(HasIncompatibleSitesProperty); }
            set { SetValue(HasIncompatibleSitesProperty, value); }
        }

        /// <summary>
        /// Only the first non-null assignment of a project with at least one site enables the
        /// current-project radios and sets both source options to 0; later reassignments leave the
        /// user's choices alone.
        /// </summary>
        private void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (null != Project && Project.AllSites.Any() && e.OldValue is null)
            {
                radioBtnProjectACurrentProject.IsEnabled = true;
                ProjectASourceOptions = 0;
                radioBtnProjectBCurrentProject.IsEnabled = true;
                ProjectBSourceOptions = 0;
            }
        }

        private void ProjectASourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (ProjectASourceOptions)
            {
                case (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                    ProjectA = Project;
                    break;

                case (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                    // The file dialog is shown only while the dialog is still open, a current
                    // Project exists and no database is open for this side; otherwise an already
                    // opened database is reused. If the user cancels, the field stays null and
                    // ProjectA becomes null.
                    if (null != Project && DialogResult is null && null == _otherProjectDB_A)
                        OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
                    ProjectA = null == _otherProjectDB_A ? null : _otherProjectDB_A.CurrentProject;
                    break;
            }
        }

        private void ProjectBSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (ProjectBSourceOptions)
            {
                case (int)enumSIUIDataComparisonProjectSourceOptions.CurrentProject:
                    ProjectB = Project;
                    break;

                case (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject:
                    if (null != Project && DialogResult is null && null == _otherProjectDB_B)
                        OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
                    ProjectB = null == _otherProjectDB_B ? null : _otherProjectDB_B.CurrentProject;
                    break;
            }
        }

        /// <summary>
        /// A null project clears SiteA and returns without recomputing HasIncompatibleSites, so
        /// that flag keeps its last value.
        /// </summary>
        private void ProjectAPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (null == ProjectA)
            {
                SiteA = null;
                return;
            }

            // Skipping SiteB keeps the two sides apart when both use the same project: with
            // compatible sites [S1, S2] and SiteB = S1, SiteA becomes S2. An empty list gives
            // null.
            SiteA = ProjectA.SortedInputCompatibleSites.FirstOrDefault(s => s != SiteB);
            UpdateHasIncompatibleSites();
        }

        private void ProjectBPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (ProjectB is null)
            {
                SiteB = null;
                return;
            }

            SiteB = ProjectB.SortedInputCompatibleSites.FirstOrDefault(s => s != SiteA);
            UpdateHasIncompatibleSites();
        }

        private void UpdateHasIncompatibleSites()
        {
            // Nothing is recomputed until both projects are set.
            if (ProjectA != null && ProjectB != null)
                HasIncompatibleSites = ProjectA.AllSites.Any(s => !s.IsInputDataCompatible) ||
                    ProjectB.AllSites.Any(s => !s.IsInputDataCompatible);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Both sides start in OtherProject mode. Project is still null here, so the callbacks open
        /// no file dialog and leave ProjectA and ProjectB null.
        /// </summary>
        public SiteInputComparisonDialog()
        {
            InitializeComponent();

            // Initialize project compare options
            ProjectASourceOptions = ProjectBSourceOptions = (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject;
        }

        #endregion

        /// <summary>
        /// A cancelled file dialog returns before anything changes, so the side keeps its current
        /// database, path and copy. Otherwise the old database and its copy are released, and the
        /// chosen file is copied over a fresh temporary file with its read-only flag cleared. The
        /// database is opened from that copy, and its CurrentProject is stamped with the user's
        /// original path. On any failure the new copy is deleted and a warning is shown, leaving
        /// the side with no database open.
        /// </summary>
        private void OpenOtherProjectDB(ref SIProjectDB otherProjectDB, ref string otherProjectFile, ref string tempFileName)
        {
            // Show file dialog to open other project
            var fileDialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = false,
                Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string
            };
            if (fileDialog.ShowDialog() is not true)
                return;

            // Close current project
            if (otherProjectDB is not null)
                CloseOtherProjectDB(ref otherProjectDB, tempFileName);

            otherProjectFile = fileDialog.FileName;
            tempFileName = TempFilesManager.AllocateTransitoryTempFile();
            try
            {
                File.Copy(otherProjectFile, tempFileName, true);
                var tempFileInfo = new FileInfo(tempFileName);
                if (tempFileInfo.IsReadOnly)
                    tempFileInfo.IsReadOnly = false;

                otherProjectDB = SIProjectDB.OpenSIProjectDB(tempFileName, false);
            }
            catch (Exception ex)
            {
                TempFilesManager.DeleteTransitoryTempFile(tempFileName);
                ShowWarningMessage(ex.Message);
                return;
            }

            // Update properties
            if (otherProjectDB.CurrentProject is not null)
                otherProjectDB.CurrentProject.OriginalProjectFileFullPath = otherProjectFile;
        }

        /// <summary>
        /// Exceptions from Dispose are swallowed, so deleting the temporary file and nulling the
        /// caller's field still happen.
        /// </summary>
        private void CloseOtherProjectDB(ref SIProjectDB otherProjectDB, string tempFileName)
        {
            try { otherProjectDB.Dispose(); } catch { }
            TempFilesManager.DeleteTransitoryTempFile(tempFileName);
            otherProjectDB = null;
        }

        #region UI Controls event handlers

        /// <summary>
        /// Unlike the source option, the browse button always prompts, even when a database is
        /// already open. On cancel the previous database remains, and ProjectA is set back to its
        /// project.
        /// </summary>
        private void btnBrowseA_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_A, ref _otherProjectFile_A, ref _tempFileName_A);
            ProjectA = null == _otherProjectDB_A ? null : _otherProjectDB_A.CurrentProject;
        }

        private void btnBrowseB_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB(ref _otherProjectDB_B, ref _otherProjectFile_B, ref _tempFileName_B);
            // Unchecking "same as A" runs checkBoxProjectBSameAsA_Unchecked, which assigns
            // ProjectB itself, so it is assigned here only when the box was already clear.
            if (checkBoxProjectBSameAsA.IsChecked == true)
                checkBoxProjectBSameAsA.IsChecked = false;
            else
                ProjectB = null == _otherProjectDB_B ? null : _otherProjectDB_B.CurrentProject;
        }

        /// <summary>
        /// Any earlier binding is removed first. ProjectB is then bound to this window's ProjectA,
        /// so it follows later changes to ProjectA and its change callback picks SiteB.
        /// </summary>
        private void checkBoxProjectBSameAsA_Checked(object sender, RoutedEventArgs e)
        {
            BindingOperations.ClearBinding(this, ProjectBProperty);

            var binding = new Binding("ProjectA");
            binding.Source = this;
            BindingOperations.SetBinding(this, ProjectBProperty, binding);
        }

        private void checkBoxProjectBSameAsA_Unchecked(object sender, RoutedEventArgs e)
        {
            // The binding to ProjectA is cleared, and ProjectB returns to the source chosen in
            // ProjectBSourceOptions.
            BindingOperations.ClearBinding(this, ProjectBProperty);
            if (ProjectBSourceOptions == (int)enumSIUIDataComparisonProjectSourceOptions.OtherProject)
                ProjectB = null == _otherProjectDB_B ? null : _otherProjectDB_B.CurrentProject;
            else
                ProjectB = Project;
        }


        /// <summary>
        /// Checks run in order: both sites chosen, distinct sites, same drive rule. The first
        /// failure shows a warning and keeps the dialog open. The missing-site wording depends on
        /// whether the mode is direct per-site comparison.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == SiteA || null == SiteB)
            {
                if (CompareOption != (int)enumSIUIDataComparisonSiteCompareOptions.DirectComparePerSite)
                    ShowWarningMessage((string)TryFindResource("reportSiteInputComparisonSiteSelectionMESSAGE_aSite"));
                else
                    ShowWarningMessage((string)TryFindResource("reportSiteInputComparisonSiteSelectionMESSAGE"));
            }

            else if (SiteA == SiteB)
                ShowWarningMessage((string)TryFindResource("reportSiteInputComparisonSameSiteMESSAGE"));

            else if (SiteA.Driveonleft != SiteB.Driveonleft)
                ShowWarningMessage((string)TryFindResource("reportSiteInputComparisonDriveRuleMESSAGE"));
            else
            {
                // External-model defaults apply only to sites on a user model. For any other site,
                // the user is told the name of the main model with that signature, and the mode
                // falls back to core-model defaults while the dialog is still accepted.
                if (CompareOption == (int)enumSIUIDataComparisonSiteCompareOptions.CompareWithExternalModelDefaults && !SiteA.Isusermodel)
                {
                    var mainModel = SIResourceManager.Context.Models.FirstOrDefault(i => i.Signature == SiteA.Modelsignature);
                    ShowWarningMessage(string.Format((string)TryFindResource("reportSiteInputComparisonSiteSelectionMESSAGE_MainModelBasedSite"), TryFindResource(mainModel.Resource_name) as string));
                    CompareOption = (int)enumSIUIDataComparisonSiteCompareOptions.CompareWithCoreModelDefaults;
                }

                // DialogResult must be true before Close, because OnClosed reads it to decide
                // which opened databases to keep.
                DialogResult = true;
                Close();
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #endregion

        /// <summary>
        /// A side's database and temporary copy are released unless the dialog was accepted and
        /// that side's project is still the database's CurrentProject. A kept database is not
        /// disposed here.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Close other project if this isn't the project being used in a dataset
            if (null != _otherProjectDB_A && (DialogResult is not true || ProjectA is null || ProjectA != _otherProjectDB_A.CurrentProject))
                CloseOtherProjectDB(ref _otherProjectDB_A, _tempFileName_A);
            if (null != _otherProjectDB_B && (DialogResult is not true || ProjectB is null || ProjectB != _otherProjectDB_B.CurrentProject))
                CloseOtherProjectDB(ref _otherProjectDB_B, _tempFileName_B);

            base.OnClosed(e);
        }

        /// <summary>
        /// Shows a modal warning owned by this window, with its caption taken from the
        /// msgboxtextWarningCaption resource.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(this, msg, TryFindResource("msgboxtextWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// In direct mode, SiteB is cleared only when there is no ProjectB; otherwise the user's
        /// pick is kept. The defaults modes need SiteA. Core defaults use, for a user-model site,
        /// the first context model sharing its Base_model_id, and otherwise SiteA's own model.
        /// External defaults use SiteA's model directly. Unknown modes leave SiteB unchanged.
        /// </summary>
        private void RefreshSelection()
        {
            Model modelSource;
            switch (CompareOption)
            {
                case (int)enumSIUIDataComparisonSiteCompareOptions.DirectComparePerSite:
                    if (ProjectB is null)
                        SiteB = null;
                    return;
                case (int)enumSIUIDataComparisonSiteCompareOptions.CompareWithCoreModelDefaults:
                    if (SiteA is null)
                        return;
                    modelSource = SiteA.Isusermodel
                        ? SIResourceManager.Context.Models.FirstOrDefault(i => i.Base_model_id == (SiteA.Model).Base_model_id)
                        : SiteA.Model;
                    break;
                case (int)enumSIUIDataComparisonSiteCompareOptions.CompareWithExternalModelDefaults:
                    if (SiteA is null)
                        return;
                    modelSource = SiteA.Model;
                    break;
                default:
                    return;
            }

            // SiteB is replaced with a generated site named after the model, for example "Defaults
            // - " followed by its display name. It is built from SiteA's site type, the chosen
            // model and SiteA itself.
            SiteB = new Site("Defaults - " + modelSource.DisplayName, SiteA.Sitetype, modelSource, SiteA);
        }

        /// <summary>
        /// Brings SiteB in line with the starting CompareOption once the controls exist.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            RefreshSelection();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Each compare radio's Tag is its option (enumSIUIDataComparisonSiteCompareOptions, in
            // the radios' order). SiteB is cleared first, so a defaults site left over from another
            // mode is not carried into the new one.
            CompareOption = System.Convert.ToInt32(((FrameworkElement)sender).Tag);
            SiteB = null;
            RefreshSelection();
        }

        /// <summary>
        /// Changing SiteA regenerates the defaults site in the defaults modes. In direct mode,
        /// SiteB is left as it is unless ProjectB is null.
        /// </summary>
        private void listBoxSiteA_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            RefreshSelection();
        }
    }
}
