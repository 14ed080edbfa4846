/*
 * A WPF dialog for choosing which movement classes and volume sets of an AssignVolumeBin go into
 * an O-D volumes report, and for setting the report's matrix and route options. Setting
 * AssignVolumeBin builds the two checkbox lists. On load, all user settings are saved to a
 * temporary file, and that file is the rollback point. Edits raise DialogEdited, through binding
 * source updates or the select-all handlers. On close, the dialog either marks the settings as
 * modified or reloads them from the file. Apply moves the rollback point forward to the current
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignVolumeBinODVolumesDialog
    {
        /// <summary>
        /// Temporary settings snapshot: created on load, rewritten by Apply, read by RejectChanges,
        /// and deleted on close.
        /// </summary>
        private string _tempXMLFilePath;

        /// <summary>
        /// True while there are changes since load or the last Apply; it enables Apply and decides
        /// whether closing reloads the snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(AssignVolumeBinODVolumesDialog), null);

        /// <summary>
        /// Each new bin rebuilds both selection lists through the change callback.
        /// </summary>
        public static readonly DependencyProperty AssignVolumeBinProperty =
            DependencyProperty.Register("AssignVolumeBin", typeof(AssignVolumeBin), typeof(AssignVolumeBinODVolumesDialog),
                                        new FrameworkPropertyMetadata((s, e) => ((AssignVolumeBinODVolumesDialog) s).SelectedAssignVolumeBinPropertyChanged(e)));

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.UI.UserSettings.Options_StandardReportMC>), typeof(AssignVolumeBinODVolumesDialog));
        public static DependencyProperty VolumesSetSourceProperty = DependencyProperty.Register("VolumesSetSource", typeof(IList<AssignVolumeSet>), typeof(AssignVolumeBinODVolumesDialog), null);

        public AssignVolumeBin AssignVolumeBin
        {
            get { return (AssignVolumeBin) GetValue(AssignVolumeBinProperty); }
            set { SetValue(AssignVolumeBinProperty, value); }
        }

        public bool DialogEdited
        {
            get { return (bool) GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.UI.UserSettings.Options_StandardReportMC> MovementClassSource
        {
            get { return (System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.UI.UserSettings.Options_StandardReportMC>) GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public IList<AssignVolumeSet> VolumesSetSource
        {
            get { return (IList<AssignVolumeSet>) GetValue(VolumesSetSourceProperty); }
            set { SetValue(VolumesSetSourceProperty, value); }
        }

        private void SelectedAssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The type pattern matches only a non-null bin, so setting the property to null leaves
            // the current lists as they are.
            switch (e.NewValue)
            {
                case AlroVex.SI.Data.AssignVolumeBin: 
                    CreateMCSource();
                    CreateVolumeSetSource();
                    break;
            }
        }

        /// <summary>
        /// Prefixes the localized title to the bin name, cut to its first 30 characters, so a
        /// 45-character name shows only characters 0 to 29.
        /// </summary>
        private void UpdateDialogTitle()
        {
            if (AssignVolumeBin != null)
            {
                string title = (string) FindResource("dialogtextDesireLinesTitle");

                if (Title != title)
                    Title = title + " - " + (AssignVolumeBin.Name.Length > 30 ? AssignVolumeBin.Name.Remove(30) : AssignVolumeBin.Name);
            }
        }

        public AssignVolumeBinODVolumesDialog()
        {
            InitializeComponent();
        }

        private void CreateVolumeSetSource()
        {
            switch (AssignVolumeBin)
            {
                case null:
                    return;
                default:
                    // When no set is marked for the report, the first sorted set is marked, so the
                    // dialog opens with at least one volume set selected.
                    if (AssignVolumeBin.SortedVolumeSets.Any((vs) => vs.IsSelectedForODReport) == false)
                        AssignVolumeBin.SortedVolumeSets.FirstOrDefault().IsSelectedForODReport = true;

                    // The collection is new but holds the bin's own set objects, so checkbox
                    // changes write straight onto the bin's volume sets.
                    VolumesSetSource = new System.Collections.ObjectModel.ObservableCollection<AssignVolumeSet>(AssignVolumeBin.SortedVolumeSets);
                    // Brings the select-all checkbox in line with the marks just made.
                    RefreshVolumeSetsSelection();
                    break;
            }
        }

        private void CreateMCSource()
        {
            switch (AssignVolumeBin)
            {
                
                case null:
                    break;
                default:
                    // Only standard-report movement-class options with ReportID 601 are offered,
                    // ordered by MC_class.
                    var orderedMovementClassSourceItems = AlroVex.SI.UI.Classes.UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID.Equals(601))
                                                                                                                                   .OrderBy(mc => mc.MC_class);

                    var includedSchemeMovementClasses = AssignVolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).ToList();
                    // Class 0 is always added to the bin's classes: included classes {3, 5} become
                    // {0, 3, 5}, so the option entries for classes 0, 3 and 5 are kept, in
                    // MC_class order.
                    includedSchemeMovementClasses.Insert(0, 0);

                    var selectedSchemeMovementClasses = orderedMovementClassSourceItems.Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class))
                                                                                       .ToList();

                    // The target-typed new builds the ObservableCollection declared by the
                    // property from the filtered list.
                    MovementClassSource = new(selectedSchemeMovementClasses);
                    break;
            }
        }

        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken before any edit can happen, so Cancel can restore the state
            // the dialog opened with.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            
            RefreshMovementClassesSelection();
            // Clears any edit flag raised while the lists and checkboxes were being filled.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // Closed runs for every way of closing, including the window's close button, and any
            // result other than true is treated as cancel.
            if (DialogResult != true)
                RejectChanges();
            else
                AcceptChanges();

            // Deleted only after RejectChanges, which may still need to read the snapshot.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // When validation fails, DialogResult stays unset and the dialog stays open.
            if (ValidateChanges())
                DialogResult = true;
        }

        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // AcceptChanges runs first so the new snapshot records the accepted state; a later
            // Cancel then undoes only the edits made after this Apply.
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        
        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        /// <summary>
        /// When edits exist, this flags the user settings as modified and clears DialogEdited. The
        /// loop then takes the default branch and returns. It never writes settings itself.
        /// </summary>
        private void AcceptChanges()
        {
            while (true)
                switch (DialogEdited)
                {
                    case true:
                        UserSettingsManager.UserSetting.IsModified = true;
                        DialogEdited = false;
                        break;

                    default:
                        DialogEdited = false;
                        return;
                }
        }

        private void RejectChanges()
        {
            // Reloads only after an edit; otherwise the current settings still match the snapshot.
            switch (DialogEdited)
            {
                case true:
                    UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
                    break;
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding in the dialog that pushes a value back to its source counts as an edit.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // Rejects the choice when no movement class is selected, when no volume set is
            // selected, or when neither assign-routes nor fixed-routes output is on.
            if (MovementClassSource.All(mc => !mc.IsSelected) || VolumesSetSource.All(vs => !vs.IsSelectedForODReport)
                || (!UserSettingsManager.Options_AssignBinODVolumes.IsSelected_AssignRoutes && !UserSettingsManager.Options_AssignBinODVolumes.IsSelected_FixedRoutes))
            {
                System.Windows.MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs after the click has already toggled the box: unchecked becomes checked,
        /// indeterminate becomes unchecked, and checked stays checked. Select-all therefore only
        /// ever ends up fully on or fully off.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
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
            if (MovementClassSource == null)
                return;

            // All selected gives checked, none selected gives unchecked, and a mix gives the
            // indeterminate state. An empty list counts as all selected.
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

        private void checkboxSelectAllVolumeSets_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllVolumeSets);
            // After the normalization above, the box is never indeterminate, so this is simply its
            // checked state.
            var allChecked = checkboxSelectAllVolumeSets.IsChecked is true;

            foreach (var set in VolumesSetSource)
                set.IsSelectedForODReport = allChecked;

            // These writes go straight to the model and not through a binding, so the edit flag is
            // set here.
            DialogEdited = true;
        }

        private void VolumeSetCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshVolumeSetsSelection();
        }

        private void RefreshVolumeSetsSelection()
        {

            // The same three-state rule as for movement classes, applied to the volume sets'
            // report marks.
            if (VolumesSetSource.All(s => s.IsSelectedForODReport))
                checkboxSelectAllVolumeSets.IsChecked = true;
            else if (VolumesSetSource.All(s => s.IsSelectedForODReport is false))
                checkboxSelectAllVolumeSets.IsChecked = false;
            else
                checkboxSelectAllVolumeSets.IsChecked = null;
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);
            var allChecked = checkboxSelectAllMovementClasses.IsChecked is true;

            // Every listed class takes the select-all state, and the change is flagged by hand for
            // the same reason as the volume sets.
            foreach (var orderedMovementClassSourceItem in MovementClassSource)
                orderedMovementClassSourceItem.IsSelected = allChecked;

            DialogEdited = true;
        }

        private void RadioButton_Checked(Object sender, RoutedEventArgs e)
        {
            // Each case clears two of the three matrix-layout flags, depending on which radio
            // button was checked.
            switch (sender)
            {
                case { } b when b.Equals(radioButtonColumnmatrixOD):
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_ColumnMatrixDO = false;
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_SquareMatrix = false;
                    break;
                case { } b when b.Equals(radioButtonSquareMatrix):
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_ColumnMatrixOD = false;
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_ColumnMatrixDO = false;
                    break;
                case { } b when b.Equals(radioButtonColumnmatrixDO):
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_ColumnMatrixOD = false;
                    UserSettingsManager.Options_AssignBinODVolumes.IsSelected_SquareMatrix = false;
                    break;
            }

            RadioButton rb = sender as RadioButton;
            // Pushes this button's IsChecked to its bound setting at once, so its own flag is set
            // after the others were cleared.
            System.Windows.Data.BindingExpression be = rb.GetBindingExpression(RadioButton.IsCheckedProperty);
            be.UpdateSource();

        }
    }
}
