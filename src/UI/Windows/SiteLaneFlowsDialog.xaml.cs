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

namespace AlroVex.SI.UI.Windows
{
    /// <remarks>
    /// This dialog box handles edition of the dialog box's settings, if they are found inside
    /// the "UserSettings.Options_StandardReportMC" class (hence the suffix "MC" within the names
    /// of the class's properties; "MC" is the abbreviation for "movement class").
    /// </remarks>
    public partial class SiteLaneFlowsDialog : GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register(nameof(DialogEdited), typeof(bool), typeof(SiteLaneFlowsDialog), null);
        public static readonly DependencyProperty SitesProperty = DependencyProperty.Register(nameof(Sites), typeof(IEnumerable<Site>), typeof(SiteLaneFlowsDialog), new UIPropertyMetadata(null, (s, e) => { ((SiteLaneFlowsDialog)s).SitesPropertyChanged(e); }));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register(nameof(MovementClassSource), typeof(ObservableCollection<Options_StandardReportMC>), typeof(SiteLaneFlowsDialog), null);

        private string _tempXMLFilePath;

        #region [Public properties]

        /// <remarks>
        /// The naming convention here uses "DialogEdited" as opposed to "DialogChanged" so as to avoid
        /// confusion with the corresponding Changed event, and because the "Edited" suffix better suggests
        /// that the value is Y/N.
        /// </remarks>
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

        #endregion [Public properties]

        public SiteLaneFlowsDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Collects the distinct movement classes found across all the sites.
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);

            // Keeps only the settings entries with ReportID 128 whose class appears in at least
            // one site. The list follows the order of
            // UserSettingsManager.Options_StandardReportMCs, not the sorted class list.
            var movementClassSource = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 128).Where(mc => includedSiteMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(movementClassSource);
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The source is rebuilt for each non-null assignment. A null value keeps the previous
            // list.
            if (Sites is not null)
                CreateMCSource();
        }

        #region [Control events (logic attached to controls such as batons and grid items)]

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Create and save temporary backup of current settings:

            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The backup is taken before any edit so that Cancel can return to these values.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // MovementClassSource must already exist at this point, which means Sites has to be
            // assigned before the dialog loads.
            RefreshMovementClassesSelection();
            DialogEdited = false;
        }

        /// <summary>
        /// This event keeps track of whether DialogResult has been set to true or false.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is null when the window is closed with the X. That falls into the
            // default branch, so the settings are restored exactly as on Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                default:
                    RejectChanges();
                    break;
            }
            // Runs after RejectChanges because the restore reads this file.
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
            // Overwrites the backup with the applied state. A later Cancel then reverts only the
            // edits made after this Apply, not the ones already applied.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        /// <summary>
        /// This function is called when the "Ok" or "Apply" buttons are pressed.
        /// </summary>
        private void AcceptChanges()
        {
            // Raises the change notification only when something was edited. Pressing OK without
            // edits leaves IsModified untouched.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }
            DialogEdited = false;
        }

        /// <summary>
        /// This function is called when the "Cancel" button or the Dialog's "X" is pressed.
        /// </summary>
        private void RejectChanges()
        {
            // Without edits the settings still match the backup, so the reload is skipped.
            if (DialogEdited)
            {
                // Restore previous settings (by reloading backup file):
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        #endregion [Control events (logic attached to controls such as batons and grid items)]

        /// <summary>
        /// Check user input and report issues as needed
        /// </summary>
        /// <returns>TRUE if data is valid, FALSE otherwise</returns>
        private bool ValidateChanges()
        {
            // An empty list also makes All return true, so OK stays blocked when no movement class
            // is shown at all.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the post-click state: false becomes true and null becomes false, while true is left
        /// alone. The box therefore never stays indeterminate after a user click.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            var currentValue = selectAllChkbox.IsChecked;

            switch (currentValue)
            {
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;

                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
            }
            
        }

        /// <summary>
        /// Sets the select-all box to checked when every class is selected, unchecked when none is,
        /// and indeterminate otherwise.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource.All(o => o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = true;
            else if (MovementClassSource.All(o => !o.IsSelected)) 
                checkboxSelectAllMovementClasses.IsChecked = false;
            else
                checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        /// <summary>
        /// On click, WPF has already advanced the three-state box (unchecked to checked, checked to
        /// indeterminate, indeterminate to unchecked) before this handler runs. The following call
        /// remaps that state, so a click from checked clears every class and a click from
        /// indeterminate selects every class.
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            bool newValue = selectAllChkbox.IsChecked == true;

            foreach (var o in MovementClassSource)
                o.IsSelected = newValue;
            // Setting IsSelected from code does not raise SourceUpdated, which fires only when the
            // binding pushes a value from the checkbox. DialogEdited has to be set here, or Apply
            // would stay disabled and Cancel would skip the restore.
            DialogEdited = true;
        }
    }
}
