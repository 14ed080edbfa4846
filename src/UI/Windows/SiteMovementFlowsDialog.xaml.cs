/*
 * A dialog where the user chooses which display options and movement classes apply to site
 * movement flows, and where Cancel undoes any edits. On load it saves the current user settings to
 * a transitory temp file. Apply commits the edits and saves a new snapshot. Closing either
 * commits, when DialogResult is true, or reloads the snapshot if anything was edited, and then
 * deletes the file. DialogEdited is the shared flag: dialog_SourceUpdated and the select-all
 * handlers set it, while load, accept and reject clear it, and it controls Apply and the change
 * notification.
 */
using System;
using System.Collections;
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
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for the site movement flows Dialog
    /// </summary>
    public partial class SiteMovementFlowsDialog : GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register(nameof(DialogEdited), typeof(bool), typeof(SiteMovementFlowsDialog), null);

        /// <summary>
        /// Assigning a non-null Sites rebuilds MovementClassSource. Sites must be set before the
        /// dialog loads, because until then MovementClassSource is null and the load refresh and
        /// validation both enumerate it.
        /// </summary>
        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register(nameof(Sites), typeof(IEnumerable<Site>), typeof(SiteMovementFlowsDialog),
                                        new UIPropertyMetadata(null, (s, e) => ((SiteMovementFlowsDialog)s).SitesPropertyChanged(e)));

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

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register(nameof(MovementClassSource), typeof(ObservableCollection<Options_StandardReportMC>), typeof(SiteMovementFlowsDialog), null);

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        List<Options_StandardReport> _DisplayOptionSource;
        /// <summary>
        /// Built on first access and cached for the dialog's lifetime, so later changes to the
        /// settings' sorted options are not picked up.
        /// </summary>
        public List<Options_StandardReport> DisplayOptionSource => _DisplayOptionSource ??= UserSettingsManager.SortedSiteMovementFlowDisplayOptions.ToList();

        string _tempXMLFilePath;

        public SiteMovementFlowsDialog()
        {
            InitializeComponent();
        }

        void CreateMCSource()
        {
            IEnumerable<Options_StandardReportMC> movementClassSource = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 129);

            // Only movement classes that are present on at least one site are added to the source
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);
            // The distinct, ordered query is deferred, so it is re-evaluated for each option, and
            // the ordering does not change the result. For example, sites with classes {A,B} and
            // {B,C} keep the options for A, B and C and drop an option for D.
            movementClassSource = movementClassSource.Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));

            // Replaces any earlier collection, so the selection states shown are those already
            // held by the option objects.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(movementClassSource);
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Sites is not null)
                CreateMCSource();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            //Store the actual settings in a transitory XML file
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets each three-state select-all box to match the loaded selections.
            RefreshDisplayOptionSelection();
            RefreshMovementClassesSelection();

            // Cleared last so the dialog opens unedited, which keeps Apply disabled until
            // something changes.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is null when the window is closed without OK or Cancel, and that case
            // is handled like Cancel.
            if (DialogResult != true)
                RejectChanges();
            else
                AcceptChanges();

            // Deleted only after RejectChanges may have read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())  // If there's been an error, we should not close the window
                DialogResult = true; // This would call the "dialog_Closed" method
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Taking a new snapshot after Apply means a later Cancel rolls back only to the
            // applied state, not to the state at load.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is available only while there are unapplied edits.
            e.CanExecute = DialogEdited;
        }

        void AcceptChanges()
        {
            // Marks the settings modified and raises the notification only for real edits;
            // otherwise it just clears the flag.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            DialogEdited = false;
        }

        void RejectChanges()
        {
            // Settings are reloaded only when something was edited, so an unedited cancel leaves
            // them untouched.
            if (DialogEdited)
            {
                //Restore user settings from the transitory XML file
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        bool ValidateChanges()
        {
            // Both validation failures show the same message and caption resources.
            void ShowMessageBox()
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // if no output options were checked, tell the user
            if (DisplayOptionSource.All(d => !d.IsSelected))
            {
                ShowMessageBox();
                return false;
            }

            // if no movement classes were checked, tell the user
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                ShowMessageBox();
                return false;
            }

            return true;
        }

        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the state after a click: indeterminate becomes false, false becomes true, and
            // true stays true. The caller then applies only a true result as "select all".
            if (selectAllChkbox.IsChecked is null)
                selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked is false)
                selectAllChkbox.IsChecked = true;
        }

        private void RefreshDisplayOptionSelection()
        {
            // An empty list counts as all selected and shows a checked box.
            if (DisplayOptionSource.All(o => o.IsSelected))
                checkboxSelectAllDisplayOption.IsChecked = true;
            else
                if (DisplayOptionSource.All(o => !o.IsSelected))
                checkboxSelectAllDisplayOption.IsChecked = false;
            else checkboxSelectAllDisplayOption.IsChecked = null;
        }

        private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Only updates the select-all box; this handler does not set DialogEdited.
            RefreshDisplayOptionSelection();
        }

        private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllDisplayOption);
            // Any state other than true clears every option.
            bool isSelected = checkboxSelectAllDisplayOption.IsChecked == true;
            foreach (Options_StandardReport o in DisplayOptionSource)
                o.IsSelected = isSelected;
            // Set explicitly because changing IsSelected in code is not a target-to-source binding
            // transfer, so SourceUpdated does not fire for it.
            DialogEdited = true;
        }

        private void RefreshMovementClassesSelection()
        {
            // Same tri-state rule as for display options: checked when all are selected, unchecked
            // when none are, and indeterminate for a mix.
            if (MovementClassSource.All(o => o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = true;
            else
                if (MovementClassSource.All(o => !o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = false;
            else checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);
            // Only true selects all movement classes; false clears them.
            bool isSelected = checkboxSelectAllMovementClasses.IsChecked == true;
            //check or clear all movement classes
            foreach (Options_StandardReportMC mc in MovementClassSource)
                mc.IsSelected = isSelected;
            // Set here because changing the items in code does not raise SourceUpdated.
            DialogEdited = true;
        }
    }


}
