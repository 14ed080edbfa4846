/*
 * Copies HCM roundabout capacity calibration parameters into the legs of the bound Site from
 * another roundabout site. The source site comes either from the Site's own project or from
 * another project file the user opens. Setting Site picks the initial value of
 * ProjectSourceOptions. That value decides whether SourceProject is the Site's project or the
 * project of a database opened from a temp copy of the chosen file. Each change of SourceProject
 * refills SourceRoundabouts and resets the combo box selection. On OK, the model given to the
 * constructor picks which parameter family is copied, matching legs by orientation; the other
 * database and its temp copy are released when a new file replaces them and when the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class ImportHCMParamsDialog : GeneralPurposeModelDialog
    {
        #region dependency property - Site

        /// <summary>
        /// Change callback forwards to SitePropertyChanged, so every assignment of a different Site
        /// re-runs the source-project setup.
        /// </summary>
        public static DependencyProperty SiteProperty = DependencyProperty.Register(
                                                                name: "Site",
                                                                propertyType: typeof(Site),
                                                                ownerType: typeof(ImportHCMParamsDialog),
                                                                typeMetadata: new PropertyMetadata
                                                                {
                                                                    PropertyChangedCallback = (s, e) => ((ImportHCMParamsDialog)s).SitePropertyChanged(e)
                                                                });

        public Site Site
        {
            get
            {
                return (Site)GetValue(ImportHCMParamsDialog.SiteProperty);
            }
            set
            {
                SetValue(ImportHCMParamsDialog.SiteProperty, value);
            }
        }

        /// <summary>
        /// With a Site set, picks option 0 (own project) when the project has more than one site,
        /// otherwise option 1 (other file). A project whose only site is the target itself has
        /// nothing else to copy from. A null Site leaves every other property as it is.
        /// </summary>
        protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Site is not null)
            {

                try
                {
                    // Raised before ProjectSourceOptions changes so
                    // ProjectSourceOptionsPropertyChanged sees it and does not pop up a file
                    // dialog while the Site is still being set up.
                    _isInitialisingProjectSource = true;

                    if (Site.Project.AllSites.Count() > 1)
                    {

                        // Assigning 0 when the value is already 0 raises no change callback, so in
                        // that case the else branch has to set SourceProject itself.
                        if (ProjectSourceOptions is not 0)
                        {

                            ProjectSourceOptions = 0;

                        }
                        else
                        {

                            SourceProject = Site.Project;

                        }

                    }
                    else
                    {

                        ProjectSourceOptions = 1;

                    }
                }
                finally
                {

                    // Cleared in finally so an exception in the setup cannot leave later option
                    // changes unable to prompt for a file.
                    _isInitialisingProjectSource = false;

                }
            }
        }

        #endregion

        #region dependency property - ProjectSourceOptions

        /// <summary>
        /// Value 0 takes the source from the Site's own project; any other value takes it from the
        /// separately opened project database. Defaults to 0.
        /// </summary>
        public static DependencyProperty ProjectSourceOptionsProperty = DependencyProperty.Register(
                                                                            name: "ProjectSourceOptions",
                                                                            propertyType: typeof(int),
                                                                            ownerType: typeof(ImportHCMParamsDialog),
                                                                            typeMetadata: new PropertyMetadata
                                                                            {
                                                                                DefaultValue = 0,
                                                                                PropertyChangedCallback = (s, e) => ((ImportHCMParamsDialog)s).ProjectSourceOptionsPropertyChanged(e)
                                                                            });

        public int ProjectSourceOptions
        {
            get
            {
                return (int)GetValue(ImportHCMParamsDialog.ProjectSourceOptionsProperty);
            }
            set
            {
                SetValue(ImportHCMParamsDialog.ProjectSourceOptionsProperty, value);
            }
        }

        /// <summary>
        /// Database opened from the temp copy of another project file; null while none is open or
        /// after CloseOtherProjectDB.
        /// </summary>
        private SIProjectDB _otherSIProjectDB = null;
        /// <summary>
        /// Path of the file the user picked, as opposed to the temp copy that is actually opened.
        /// </summary>
        private string _otherProjectFile = null;
        /// <summary>
        /// Temp copy of _otherProjectFile, deleted again by CloseOtherProjectDB or when opening
        /// fails.
        /// </summary>
        private string _tempFileName = null;

        /// <summary>
        /// Option 0 simply points SourceProject at the Site's project, or at null when no Site is
        /// set. Any other value prompts for a file only when no other database is open yet. After
        /// that, SourceProject becomes that database's current project, or null if the prompt was
        /// cancelled or opening failed.
        /// </summary>
        protected virtual void ProjectSourceOptionsPropertyChanged(DependencyPropertyChangedEventArgs e)
        {

            if (ProjectSourceOptions is 0)
            {

                SourceProject = Site is null ? null : Site.Project;

                return;

            }

            // No prompt during Site setup, after the dialog already has a result, or when a
            // database is already open. Switching back to option 1 therefore reuses the file
            // opened earlier.
            if (!_isInitialisingProjectSource && DialogResult is null && _otherSIProjectDB is null)
            {

                OpenOtherProjectDB();

            }

            SourceProject = _otherSIProjectDB is null ? null : _otherSIProjectDB.CurrentProject;
        }

        #endregion  // dependency property - ProjectSourceOptions

        #region dependency property - SourceProject

        /// <summary>
        /// Each change clears and refills SourceRoundabouts through SourceProjectPropertyChanged.
        /// </summary>
        public static DependencyProperty SourceProjectProperty = DependencyProperty.Register(
                                                                    name: "SourceProject",
                                                                    propertyType: typeof(Project),
                                                                    ownerType: typeof(ImportHCMParamsDialog),
                                                                    typeMetadata: new PropertyMetadata
                                                                    {
                                                                        PropertyChangedCallback = (s, e) => ((ImportHCMParamsDialog)s).SourceProjectPropertyChanged(e)
                                                                    });

        public Project SourceProject
        {
            get
            {
                return (Project)GetValue(ImportHCMParamsDialog.SourceProjectProperty);
            }
            set
            {
                SetValue(ImportHCMParamsDialog.SourceProjectProperty, value);
            }
        }

        /// <summary>
        /// Rebuilds the list of roundabout sites to offer and selects the first one, or nothing
        /// when the list is empty.
        /// </summary>
        protected virtual void SourceProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {

            // Cleared first so a null SourceProject leaves an empty list rather than sites from
            // the previous source.
            SourceRoundabouts = null;

            if (SourceProject is null)
            {

                return;
            }


            Project remodelProject = Site?.Project;

            // When copying within the same project the target Site is left out, so it can never be
            // its own source.
            if (remodelProject == SourceProject)
            {

                SourceRoundabouts = from s in Site.Project.SortedInputCompatibleSites
                                    where s.IsRoundabout && s != Site
                                    select s;

            }
            else
            {

                SourceRoundabouts = from s in SourceProject.SortedInputCompatibleSites
                                    where s.IsRoundabout
                                    select s;

            }

            // Index -1 leaves the combo box empty, so OK then copies nothing.
            comboboxSites.SelectedIndex = SourceRoundabouts.Any() ? 0 : -1;
        }

        #endregion  // dependency property - SourceProject

        #region dependency property - SourceRoundabouts

        /// <summary>
        /// No change callback; SourceProjectPropertyChanged reassigns it whenever the source
        /// changes.
        /// </summary>
        public static DependencyProperty SourceRoundaboutsProperty = DependencyProperty.Register(
                                                                        name: "SourceRoundabouts",
                                                                        propertyType: typeof(IEnumerable<Site>),
                                                                        ownerType: typeof(ImportHCMParamsDialog));

        public IEnumerable<Site> SourceRoundabouts
        {
            get
            {
                return (IEnumerable<Site>)GetValue(ImportHCMParamsDialog.SourceRoundaboutsProperty);
            }
            set
            {
                SetValue(ImportHCMParamsDialog.SourceRoundaboutsProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// True only while SitePropertyChanged is running, to suppress the file prompt in
        /// ProjectSourceOptionsPropertyChanged.
        /// </summary>
        private bool _isInitialisingProjectSource = false;

        /// <summary>
        /// Selects both the note text shown by the constructor and which Copy method
        /// commandOk_Executed runs.
        /// </summary>
        public enum EnumHCMModel
        {
            HCM2010,
            HCM6,
            HCM6x
        }

        /// <summary>
        /// Fixed by the constructor for the dialog's whole lifetime.
        /// </summary>
        private EnumHCMModel _HCMModel;

        /// <summary>
        /// InitializeComponent must run before the switch because it creates textblockNote. A model
        /// value outside the three cases leaves the note text unchanged.
        /// </summary>
        public ImportHCMParamsDialog(EnumHCMModel model)
        {
            _HCMModel = model;

            InitializeComponent();

            switch (_HCMModel)
            {
                case EnumHCMModel.HCM2010:

                    textblockNote.Text = Application.Current.TryFindResource("dialogtextImportHCMParams_HCM2010Note") as string;
                    break;

                case EnumHCMModel.HCM6:

                    textblockNote.Text = Application.Current.TryFindResource("dialogtextImportHCMParams_HCM6Note") as string;
                    break;

                case EnumHCMModel.HCM6x:

                    textblockNote.Text = Application.Current.TryFindResource("dialogtextImportHCMParams_HCM6xNote") as string;
                    break;
            }
        }

        /// <summary>
        /// Prompts for a project file and opens a temp copy of it rather than the file itself. A
        /// cancelled prompt returns early and keeps any database already open. Once a file is
        /// chosen, the previous database and temp file are released first. If copying or opening
        /// throws, the temp file is deleted, the error is shown and _otherSIProjectDB stays null,
        /// because CloseOtherProjectDB already cleared it.
        /// </summary>
        private void OpenOtherProjectDB()
        {
            Nullable<bool> result = default;

            OpenFileDialog dlg = default;

            FileInfo tempFileInfo = default;

            dlg = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = Application.Current.TryFindResource("stringSaveFileDialogFilter") as string
            };

            result = dlg.ShowDialog();

            // ShowDialog returns null or false on cancel; both are treated as cancel.
            switch (result ?? false)
            {
                case false:

                    return;
            }

            // Runs only after a file is chosen, so cancelling never discards the project opened
            // earlier.
            CloseOtherProjectDB();

            _otherProjectFile = dlg.FileName;

            _tempFileName = TempFilesManager.AllocateTransitoryTempFile();

            try
            {
                // Overwrite is true because the allocated temp file name may already exist.
                File.Copy(_otherProjectFile, _tempFileName, true);

                tempFileInfo = new FileInfo(_tempFileName);

                // File.Copy carries over the source's read-only attribute, so it is cleared on the
                // copy only; the user's own file keeps its attributes.
                if (tempFileInfo.IsReadOnly)
                    tempFileInfo.IsReadOnly = false;

                _otherSIProjectDB = SIProjectDB.OpenSIProjectDB(_tempFileName, false);
            }
            catch (Exception ex)
            {
                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);

                ShowErrorMessage(ex.Message);

                return;
            }

            // A database without a current project stays open, but callers then set SourceProject
            // to null and no roundabouts are listed.
            if (_otherSIProjectDB.CurrentProject is null)
                return;

            // Records the user's real file path on the project, since the loaded file is the temp
            // copy.
            _otherSIProjectDB.CurrentProject.OriginalProjectFileFullPath = _otherProjectFile;
        }

        /// <summary>
        /// Releases the other database and its temp file, and does nothing when none is open, so it
        /// can be called repeatedly. Errors from Dispose are swallowed so the temp file is still
        /// deleted and the field still cleared.
        /// </summary>
        private void CloseOtherProjectDB()
        {

            if (_otherSIProjectDB is not null)
            {

                try
                {

                    _otherSIProjectDB.Dispose();

                }
                catch
                {

                }

                TempFilesManager.DeleteTransitoryTempFile(_tempFileName);

                _otherSIProjectDB = null;

            }
        }

        /// <summary>
        /// Unlike the option change, Browse always prompts, even with a database already open. On
        /// cancel, SourceProject is set to the same project again, which raises no change callback
        /// and keeps the current list.
        /// </summary>
        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            OpenOtherProjectDB();

            SourceProject = _otherSIProjectDB is null ? null : _otherSIProjectDB.CurrentProject;
        }

        /// <summary>
        /// Copies from the selected site, if any, using the parameter family chosen at
        /// construction. The dialog then always closes with a true result, including when no site
        /// is selected or a Copy method has shown an error and returned without copying.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            Site sourceSite = comboboxSites.SelectedItem as Site;

            switch (_HCMModel)
            {
                case EnumHCMModel.HCM2010:

                    if (sourceSite is null)
                        break;

                    CopyHCM2010Params(sourceSite);

                    break;

                case EnumHCMModel.HCM6:

                    if (sourceSite is null)
                        break;

                    CopyHCM6Params(sourceSite);

                    break;

                case EnumHCMModel.HCM6x:

                    if (sourceSite is null)
                        break;

                    CopyHCM6xParams(sourceSite);

                    break;
            }

            // DialogResult is set before Close, so any option change during closing finds it
            // non-null and does not prompt.
            DialogResult = true;
            Close();
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Runs for OK, Cancel and the window's close box alike, so the other database and temp
        /// file are always released.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            CloseOtherProjectDB();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Requires both sites to use the same Rou_capacity_model; otherwise it shows an error and
        /// copies nothing. Each target leg takes 8 HCM2010 values from the first source leg with
        /// the same Orientation. Target legs with no match keep their values. Example: target legs
        /// N, E, S, W and source legs N, E, S give a count mismatch, so N, E and S are copied, W is
        /// unchanged and the geometry warning is shown.
        /// </summary>
        private void CopyHCM2010Params(Site sourceSite)
        {

            bool isSingleRoundaboutSite;

            if (sourceSite.ModelSetting.Rou_capacity_model != Site.ModelSetting.Rou_capacity_model)
            {

                ShowErrorMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_RoundaboutCapacityModelMismatchMessage") as string);

                return;

            }

            IEnumerable<Leg> sourceLegs = sourceSite.SortedLegs;

            // Starts true only when the leg counts are equal. Example: a 3-leg target and a 4-leg
            // source start false, so the warning appears even if all 3 target legs find a match.
            isSingleRoundaboutSite = Site.SortedLegs.Count() == sourceLegs.Count();

            try
            {

                foreach (Leg leg in Site.SortedLegs)
                {

                    // Only the first source leg with a given orientation is used; a later leg with
                    // the same orientation is never read.
                    Leg legToCopy = sourceLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                    if (legToCopy is not null)
                    {

                        leg.LegRoundabout.Hcm2010_entry_circ_adj = legToCopy.LegRoundabout.Hcm2010_entry_circ_adj;

                        leg.LegRoundabout.Hcm2010_model_calib_factor = legToCopy.LegRoundabout.Hcm2010_model_calib_factor;

                        leg.LegRoundabout.Hcm2010_multilane_dominant_param_a = legToCopy.LegRoundabout.Hcm2010_multilane_dominant_param_a;

                        leg.LegRoundabout.Hcm2010_multilane_dominant_param_b = legToCopy.LegRoundabout.Hcm2010_multilane_dominant_param_b;

                        leg.LegRoundabout.Hcm2010_multilane_subdominant_param_a = legToCopy.LegRoundabout.Hcm2010_multilane_subdominant_param_a;

                        leg.LegRoundabout.Hcm2010_multilane_subdominant_param_b = legToCopy.LegRoundabout.Hcm2010_multilane_subdominant_param_b;

                        leg.LegRoundabout.Hcm2010_singlelane_param_a = legToCopy.LegRoundabout.Hcm2010_singlelane_param_a;

                        leg.LegRoundabout.Hcm2010_singlelane_param_b = legToCopy.LegRoundabout.Hcm2010_singlelane_param_b;
                    }
                    else
                    {

                        // Equal counts with any unmatched orientation still end in the warning.
                        isSingleRoundaboutSite = false;

                    }
                }
            }
            finally
            {

            }

            if (isSingleRoundaboutSite is false)
            {

                ShowWarningMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_GeometryWarningMessage") as string);

            }
        }

        /// <summary>
        /// Same flow as CopyHCM2010Params, copying 12 Hcm2015 values per matched leg. It also
        /// requires Is_hcm6_extended_applied to agree on both sites, and a mismatch there shows the
        /// same capacity model error.
        /// </summary>
        private void CopyHCM6Params(Site sourceSite)
        {
            bool isSingleRoundaboutSite;

            if (sourceSite.ModelSetting.Rou_capacity_model != Site.ModelSetting.Rou_capacity_model)
            {

                ShowErrorMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_RoundaboutCapacityModelMismatchMessage") as string);

                return;

            }

            if (sourceSite.ModelSetting.Is_hcm6_extended_applied != Site.ModelSetting.Is_hcm6_extended_applied)
            {

                ShowErrorMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_RoundaboutCapacityModelMismatchMessage") as string);

                return;

            }

            IEnumerable<Leg> sourceLegs = sourceSite.SortedLegs;

            isSingleRoundaboutSite = Site.SortedLegs.Count() == sourceLegs.Count();

            try
            {

                foreach (Leg leg in Site.SortedLegs)
                {

                    Leg legToCopy = sourceLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                    if (legToCopy is not null)
                    {

                        leg.LegRoundabout.Hcm2015_model_calib_factor = legToCopy.LegRoundabout.Hcm2015_model_calib_factor;

                        leg.LegRoundabout.Hcm2015_entry_circ_adj = legToCopy.LegRoundabout.Hcm2015_entry_circ_adj;

                        leg.LegRoundabout.Hcm2015_single_circ_single_entry_param_a = legToCopy.LegRoundabout.Hcm2015_single_circ_single_entry_param_a;

                        leg.LegRoundabout.Hcm2015_single_circ_single_entry_param_b = legToCopy.LegRoundabout.Hcm2015_single_circ_single_entry_param_b;

                        leg.LegRoundabout.Hcm2015_single_circ_multi_entry_param_a = legToCopy.LegRoundabout.Hcm2015_single_circ_multi_entry_param_a;

                        leg.LegRoundabout.Hcm2015_single_circ_multi_entry_param_b = legToCopy.LegRoundabout.Hcm2015_single_circ_multi_entry_param_b;

                        leg.LegRoundabout.Hcm2015_multi_circ_single_entry_param_a = legToCopy.LegRoundabout.Hcm2015_multi_circ_single_entry_param_a;

                        leg.LegRoundabout.Hcm2015_multi_circ_single_entry_param_b = legToCopy.LegRoundabout.Hcm2015_multi_circ_single_entry_param_b;

                        leg.LegRoundabout.Hcm2015_multi_circ_multi_entry_dominant_param_a = legToCopy.LegRoundabout.Hcm2015_multi_circ_multi_entry_dominant_param_a;

                        leg.LegRoundabout.Hcm2015_multi_circ_multi_entry_dominant_param_b = legToCopy.LegRoundabout.Hcm2015_multi_circ_multi_entry_dominant_param_b;

                        leg.LegRoundabout.Hcm2015_multi_circ_multi_entry_subdominant_param_a = legToCopy.LegRoundabout.Hcm2015_multi_circ_multi_entry_subdominant_param_a;

                        leg.LegRoundabout.Hcm2015_multi_circ_multi_entry_subdominant_param_b = legToCopy.LegRoundabout.Hcm2015_multi_circ_multi_entry_subdominant_param_b;

                    }
                    else
                    {

                        isSingleRoundaboutSite = false;

                    }
                }
            }
            finally
            {

            }

            if (isSingleRoundaboutSite is false)
            {

                ShowWarningMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_GeometryWarningMessage") as string);

            }
        }

        /// <summary>
        /// Same flow as CopyHCM6Params, copying 22 Hcm6x values per matched leg. It first requires
        /// the source site to have been modified in version 9.1 or later; older sites get a warning
        /// and nothing is copied.
        /// </summary>
        private void CopyHCM6xParams(Site sourceSite)
        {

            bool isSingleRoundaboutSite;

            // Version comparison goes component by component, and a missing build counts as lower
            // than any build. So "9.0.5" is below "9.1" and is rejected, while "9.1.0" and "10.0"
            // pass. The Version constructor throws if Modified_version is null or not in
            // major.minor form.
            if (new Version(sourceSite.Modified_version) < new Version("9.1"))
            {

                ShowWarningMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_VersionWarningMessage") as string);

                return;
            }

            if (sourceSite.ModelSetting.Rou_capacity_model != Site.ModelSetting.Rou_capacity_model)
            {

                ShowErrorMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_RoundaboutCapacityModelMismatchMessage") as string);

                return;

            }


            if (sourceSite.ModelSetting.Is_hcm6_extended_applied != Site.ModelSetting.Is_hcm6_extended_applied)
            {

                ShowErrorMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_RoundaboutCapacityModelMismatchMessage") as string);

                return;

            }

            IEnumerable<Leg> sourceLegs = sourceSite.SortedLegs;

            isSingleRoundaboutSite = Site.SortedLegs.Count() == sourceLegs.Count();

            try
            {

                foreach (Leg leg in Site.SortedLegs)
                {

                    Leg legToCopy = sourceLegs.FirstOrDefault(l => l.Orientation == leg.Orientation);

                    if (legToCopy is not null)
                    {

                        leg.LegRoundabout.Hcm6x_model_calib_factor = legToCopy.LegRoundabout.Hcm6x_model_calib_factor;

                        leg.LegRoundabout.Hcm6x_entry_circ_adj = legToCopy.LegRoundabout.Hcm6x_entry_circ_adj;

                        leg.LegRoundabout.Hcm6x_single_circ_single_entry_param_a = legToCopy.LegRoundabout.Hcm6x_single_circ_single_entry_param_a;

                        leg.LegRoundabout.Hcm6x_single_circ_single_entry_param_b = legToCopy.LegRoundabout.Hcm6x_single_circ_single_entry_param_b;

                        leg.LegRoundabout.Hcm6x_single_circ_multi_entry_dominant_param_a = legToCopy.LegRoundabout.Hcm6x_single_circ_multi_entry_dominant_param_a;

                        leg.LegRoundabout.Hcm6x_single_circ_multi_entry_dominant_param_b = legToCopy.LegRoundabout.Hcm6x_single_circ_multi_entry_dominant_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_single_entry_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_single_entry_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_single_entry_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_single_entry_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_two_entry_dominant_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_two_entry_dominant_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_two_entry_dominant_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_two_entry_dominant_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_two_entry_subdominant_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_two_entry_subdominant_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_two_entry_subdominant_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_two_entry_subdominant_param_b;

                        leg.LegRoundabout.Hcm6x_single_circ_multi_entry_subdominant_param_a = legToCopy.LegRoundabout.Hcm6x_single_circ_multi_entry_subdominant_param_a;

                        leg.LegRoundabout.Hcm6x_single_circ_multi_entry_subdominant_param_b = legToCopy.LegRoundabout.Hcm6x_single_circ_multi_entry_subdominant_param_b;

                        leg.LegRoundabout.Hcm6x_single_circ_slip_entry_param_a = legToCopy.LegRoundabout.Hcm6x_single_circ_slip_entry_param_a;

                        leg.LegRoundabout.Hcm6x_single_circ_slip_entry_param_b = legToCopy.LegRoundabout.Hcm6x_single_circ_slip_entry_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_slip_entry_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_slip_entry_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_slip_entry_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_slip_entry_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_three_entry_dominant_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_three_entry_dominant_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_three_entry_dominant_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_three_entry_dominant_param_b;

                        leg.LegRoundabout.Hcm6x_multi_circ_three_entry_subdominant_param_a = legToCopy.LegRoundabout.Hcm6x_multi_circ_three_entry_subdominant_param_a;

                        leg.LegRoundabout.Hcm6x_multi_circ_three_entry_subdominant_param_b = legToCopy.LegRoundabout.Hcm6x_multi_circ_three_entry_subdominant_param_b;

                    }
                    else
                    {

                        isSingleRoundaboutSite = false;

                    }
                }
            }
            finally
            {

            }

            if (isSingleRoundaboutSite is false)
            {

                ShowWarningMessage(Application.Current.TryFindResource("dialogtextImportHCMParams_GeometryWarningMessage") as string);

            }
        }


        /// <summary>
        /// Modal box that blocks until dismissed, with a warning icon; the title comes from the
        /// same resource as ShowErrorMessage.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            MessageBox.Show(msg,
                            Application.Current.TryFindResource("dialogtextImportHCMParams_WarningTitle") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
        }

        /// <summary>
        /// Same as ShowWarningMessage except for the error icon; both share one title resource.
        /// </summary>
        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(msg,
                            Application.Current.TryFindResource("dialogtextImportHCMParams_WarningTitle") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
        }
    }
}
