using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for RouteLaneDisplaysDialog.xaml
    /// </summary>
    public partial class RouteLaneDisplaysDialog : GeneralPurposeModelDialog, IComponentConnector
    {
        private string _tempXMLFilePath;

        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register(
                "DialogEdited", typeof(bool), typeof(RouteLaneDisplaysDialog));
        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        //Create Source property for source data
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Sites",
            typeof(IEnumerable<SI.Data.Route>), typeof(RouteLaneDisplaysDialog),
            new UIPropertyMetadata(null,
            new PropertyChangedCallback((s, e) => ((RouteLaneDisplaysDialog)s).RoutesPropertyChanged(e))));

        public IEnumerable<SI.Data.Route> Routes
        {
            get => (IEnumerable<SI.Data.Route>)GetValue(RoutesProperty);
            set => SetValue(RoutesProperty, value);
        }

        public IEnumerable<Options_LaneDisplay> LaneDisplaySource => UserSettingsManager.SortedOptions_LaneDisplays_visible;

        /// <summary>
        /// Constructor: Initialize GUI.
        /// </summary>
        public RouteLaneDisplaysDialog()
        {
            InitializeComponent();
        }

        //Called when the routes are changed
        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            var routes = Routes;
        }

        // When dialog is loaded:
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be written before any checkbox can change, because Cancel restores
            // from this file.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // Save user settings to file
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Brings "Select all" in line with the stored selections before the user sees it.
            RefreshLaneDisplaySelection();

            // Setting IsChecked on "Select all" above is not a bound change, so the dialog starts
            // unedited with Apply disabled.
            DialogEdited = false;
        }

        /// <summary>
        /// Dialog closed. If user cancelled the changes, reject them, otherwise accept them. 
        /// Then delete the temporary file.
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is null when the window is closed without a button, which counts as
            // cancel.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // Deleted after Accept or Reject, since RejectChanges still reads the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Executing dialog's OK button
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog stays open until at least one lane display is selected.
            if (!ValidateChanges())
                return;
            else 
                DialogResult = true;
        }

        /// <summary>
        /// Executing dialog's Cancel button.
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) 
            => DialogResult = false;

        /// <summary>
        /// Applying selected changes
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        { 
            AcceptChanges();
            // The snapshot is retaken after Apply, so a later Cancel reverts only to the applied
            // state, not to the state when the dialog opened.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }


        /// <summary>
        /// Determine whether APPLY button is enabled
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e) 
            => e.CanExecute = DialogEdited;

        /// <summary>
        /// Accept changes: mark the user settings as modified if the dialog was edited.
        /// </summary>
        /// Returns nothing.
        private void AcceptChanges()
        {
            // IsModified is only ever set here, never cleared, so a later edit-free Apply leaves
            // an earlier mark in place.
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;

            // Clearing the flag disables Apply until the next edit and stops RejectChanges from
            // reloading the snapshot.
            DialogEdited = false;
        }

        /// <summary>
        /// Restore the global data based on the content of the file saved at the beginning of editing - this methods acts as "cancel"
        /// </summary>
        /// Returns nothing.
        private void RejectChanges()
        {
            // Get global data saved in temporary file, if anything was edited:
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        /// <summary>
        /// Determine wether source data has changed and hence apply button can be enabled - common for all edited tables, because
        /// changing the globla data affects data on all tabs.
        /// </summary>
        /// <param name="sender">Reference to the control/object that raised this event.</param>
        /// <param name="e">Information about the event.</param> // Returns nothing.
        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) 
            => DialogEdited = true;

        /// <summary>
        /// Check validity of changes.
        /// </summary>
        /// Returns TRUE if all changes are valid; FALSE otherwise.
        //Validate data in Lane Display tab.
        private bool ValidateChanges() {
            
            // User must select at least one lane displays:
            if (LaneDisplaySource.All(a => !a.IsSelected_Route)) {
                // With an empty source this error also shows, because All returns true, so OK can
                // never close the dialog.
                MessageBox.Show(this.TryFindResource("dialogOutputNoSelectionErrorText") as string, 
                    this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string, 
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        //Change the "Select all" checkbox state after it has been clicked
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox) {

            // WPF has already advanced a three-state box on click (unchecked, then checked, then
            // indeterminate). This maps the result so a click never leaves it indeterminate. From
            // unchecked it lands on checked and is left alone. From indeterminate it lands on
            // unchecked and is turned to checked here.
            if (selectAllChkbox.IsChecked == false) {
                selectAllChkbox.IsChecked = true;
                return;
            }
            // From checked it lands on indeterminate, so it becomes unchecked. Clicking "Select
            // all" therefore selects everything from a partial state and clears everything from a
            // full state.
            if (!selectAllChkbox.IsChecked.HasValue) {
                selectAllChkbox.IsChecked = false;
            }
        }

        //Refresh the "Select all" lane displays checkbox that auto select lane displays
        private void RefreshLaneDisplaySelection() {
            // With an empty source, All is true, so the box shows checked.
            if (LaneDisplaySource.All(o => o.IsSelected_Route)) {
                checkboxSelectAllLaneDisplays.IsChecked = true;
                return;
            }

            if (LaneDisplaySource.All(o => !o.IsSelected_Route)) {
                checkboxSelectAllLaneDisplays.IsChecked = false;
                return;
            }

            // A mix of selected and unselected lane displays shows the indeterminate state.
            checkboxSelectAllLaneDisplays.IsChecked = null;
        }

        //When each checkbox in the lane displays table is clicked, refresh the <Route selectAllLaneDisplays> check box
        private void LaneDisplayCheckbox_Click(object sender, RoutedEventArgs e) 
            => RefreshLaneDisplaySelection();



        //When the <Route selectAllLaneDisplays> check box is clicked, refresh each lane displays checkbox
        private void checkboxSelectAllLaneDisplays_Click(object sender, RoutedEventArgs e) {

            var selectAllChkbox = checkboxSelectAllLaneDisplays;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool isSelectedCore = false;

            // Only a checked state selects all; unchecked clears all, since indeterminate was
            // already resolved above.
            if (selectAllChkbox.IsChecked == true)
                isSelectedCore = true;

            foreach (Options_LaneDisplay laneDisplay in LaneDisplaySource)
                laneDisplay.IsSelected_Route = isSelectedCore;

            // Setting IsSelected_Route from code is not a target-to-source binding transfer, so
            // SourceUpdated does not fire and the edit flag must be set by hand. Without it Apply
            // stays disabled and Cancel would skip the restore.
            DialogEdited = true;
        }
    }
}
