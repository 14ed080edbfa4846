/*
 * Edits which movement classes a per-site movement timing report includes, working directly on the
 * shared user settings and undoing edits on cancel. When Sites is set, the selectable classes
 * become the report-112 option rows whose class occurs in any site's included classes. On load the
 * whole user settings state is saved to a temporary file. Apply marks settings modified if edited
 * and re-saves that file, while any close without a true result reloads it if anything was edited.
 * DialogEdited gates Apply and decides whether either path acts.
 */
namespace AlroVex.SI.UI.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;

    public partial class SiteMovementTimingDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        /// <summary>
        /// Set by any binding source update or select-all click and cleared after each load, accept
        /// or reject; it enables Apply and tells AcceptChanges and RejectChanges whether to act.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(SiteMovementTimingDialog));
        /// <summary>
        /// Assigning a non-null sequence rebuilds MovementClassSource; assigning null leaves the
        /// previous list in place.
        /// </summary>
        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(SiteMovementTimingDialog), new UIPropertyMetadata(null, (s, e) => { ((SiteMovementTimingDialog)s).SitesPropertyChanged(e); }));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(SiteMovementTimingDialog));

        #endregion // Dependency properties

        #region Public properties

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        #endregion // Public properties

        #region Fields

        /// <summary>
        /// Settings snapshot taken on load and refreshed on Apply; a rejecting close restores from
        /// it, and every close deletes it.
        /// </summary>
        private string _tempXMLFilePath;

        #endregion // Fields

        #region Constructor

        public SiteMovementTimingDialog()
        {
            InitializeComponent();
        }

        #endregion // Constructor

        #region Movement Classes

        private void CreateMCSource()
        {
            // Classes from all sites with duplicates removed, e.g. sites with classes {1,2} and
            // {2,5} give 1, 2, 5.
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);

            var migs =
                UserSettingsManager.Options_StandardReportMCs
                    .Where(mc => mc.ReportID == 112);

            migs = migs.Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));

            // The list holds the settings objects themselves, so toggling IsSelected changes user
            // settings at once, which is why rejecting needs the file snapshot.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(migs);
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Sites != null)
                CreateMCSource();
        }

        #endregion // Movement Classes

        #region Event handling

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must exist before any edit so RejectChanges can restore it; Loaded also
            // needs Sites set beforehand, since the refresh below reads MovementClassSource.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshMovementClassesSelection();
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool; null falls to the default branch and is treated
            // like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                default:
                case false:
                    RejectChanges();
                    break;
            }
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())
                DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshotting makes a later Cancel revert only edits made after this Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            // Reloading is skipped when nothing was edited, so an unchanged dialog leaves settings
            // untouched.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // At least one class must be selected; an empty MovementClassSource also fails,
            // because All is true on an empty sequence.
            if (MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the state the click left: false becomes true, indeterminate becomes false and
            // true is kept, so the caller clears every class only when the box was indeterminate
            // and selects all otherwise.
            switch (selectAllChkbox.IsChecked)
            {
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;

                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
            }
        }

        private void RefreshMovementClassesSelection()
        {
            // Checked when every class is selected, including an empty list; unchecked when none
            // are; indeterminate (null) for a mix, e.g. 2 of 5 selected.
            checkboxSelectAllMovementClasses.IsChecked = true;
            if (MovementClassSource.All(o => o.IsSelected))
                return;

            if (MovementClassSource.All(o => o.IsSelected == false))
                checkboxSelectAllMovementClasses.IsChecked = false;
            else
                checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            // After the mapping IsChecked is never null, so every class receives the same true or
            // false value.
            var selected = (chkbox.IsChecked == true);
            foreach (var mc in MovementClassSource)
                mc.IsSelected = selected;
            DialogEdited = true;
        }

        #endregion // Event handling
    }
}
