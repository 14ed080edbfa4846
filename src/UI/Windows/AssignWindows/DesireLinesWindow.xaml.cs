/*
 * A modal dialog for choosing which movement classes, and which display options, desire lines are
 * drawn with. When it loads, it saves every user setting to a temporary file. Edits then set
 * DialogEdited, and that flag enables Apply. On close, OK keeps the edits and marks the user
 * settings modified, while Cancel reloads the saved file to undo them. The list of movement
 * classes is rebuilt whenever AssignScheme is given a non-null scheme. A three-state select-all
 * checkbox is kept in step with the per-class selections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using System;
using AlroVex.SI.UI;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class DesireLinesWindow : GeneralPurposeModelDialog
    {
        #region DependencyProperties
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(DesireLinesWindow), null);

        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(DesireLinesWindow),
                                        new UIPropertyMetadata(null, (s, e) => ((DesireLinesWindow)s).SitesPropertyChanged(e)));

        public static readonly DependencyProperty AssignSchemeProperty =
        DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(DesireLinesWindow),
        new FrameworkPropertyMetadata((s, e) => ((DesireLinesWindow)s).SelectedAssignSchemePropertyChanged(e)));

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(DesireLinesWindow), null);
        public static DependencyProperty VaryDesireLinesByVolumeProperty =
            DependencyProperty.Register("VaryDesireLinesByVolume", typeof(bool), typeof(DesireLinesWindow), null);
        public static DependencyProperty DesireLineDirectionSettingProperty =
           DependencyProperty.Register("DesireLineDirectionSetting", typeof(int), typeof(DesireLinesWindow), null);
        #endregion
        #region DependencyProperties - accessors
        public IEnumerable<Site> Sites
        {
            get => (IEnumerable<Site>)GetValue(SitesProperty);
            set => SetValue(SitesProperty, value);
        }

        public AssignScheme AssignScheme
        {
            get => (AssignScheme)GetValue(AssignSchemeProperty);
            set => SetValue(AssignSchemeProperty, value);
        }

        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }
        public bool VaryDesireLinesByVolume
        {
            get => (bool)GetValue(VaryDesireLinesByVolumeProperty);
            set => SetValue(VaryDesireLinesByVolumeProperty, value);
        }
        internal int DesireLineDirectionSetting
        {
            get => (int)GetValue(DesireLineDirectionSettingProperty);
            set => SetValue(DesireLineDirectionSettingProperty, value);
        }
        #endregion

        private string _tempXMLFilePath;

        /// <summary>
        /// Only a non-null scheme triggers a rebuild, so setting AssignScheme to null leaves the
        /// previous MovementClassSource in place.
        /// </summary>
        private void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is AssignScheme)
                CreateMCSource();
        }
        private void UpdateDialogTitle()
        {
            string str = (string)FindResource("dialogtextDesireLinesTitle");

            // Names longer than 30 characters are cut to their first 30, so a 45-character name
            // shows only its first 30 after the dash.
            if (AssignScheme != null && Title != str)
                Title = str + " - " + (AssignScheme.Name.Length > 30 ? AssignScheme.Name.Remove(30) : AssignScheme.Name);
        }

        public DesireLinesWindow()
        {
            InitializeComponent();
        }
        private void CreateMCSource()
        {
            if (AssignScheme == null)
                return;

            // Keeps only the report options whose ReportID equals 403, sorted by MC_class, so the
            // checklist order is stable.
            var mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 403).OrderBy(mc => mc.MC_class);

            var includedSchemeMovementClasses = AssignScheme.Network.IncludedMCClassesIntersectBinPlusAllMC.ToList();
            // The result is the intersection with the network's included classes, and the options'
            // sort order is kept. For example, options 1, 2 and 5 against included classes 2, 5
            // and 7 give 2 and 5.
            var mcSource = mcs.Where(x => includedSchemeMovementClasses.Contains(x.MC_class)).ToList();

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcSource);
        }

        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
           
        }

        private void dialog_loaded(object sender, RoutedEventArgs e)
        {

            // Snapshots all user settings before any edit, so that RejectChanges can restore them
            // from this file.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementClassesSelection();
            // Edit tracking starts clean once the snapshot is taken and the select-all box is
            // synced.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null DialogResult, as when the window is closed without OK or Cancel, counts as
            // false, so the edits are rolled back.
            if (DialogResult.GetValueOrDefault())
                AcceptChanges();
            else
                RejectChanges();

            // The snapshot is deleted only after AcceptChanges or RejectChanges has run, because
            // RejectChanges may still read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
                return;
            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // AcceptChanges clears DialogEdited, which disables Apply again. The snapshot is then
            // overwritten so that a later Cancel rolls back only to this applied state, not to the
            // state at load.
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            // IsModified is only raised here and never cleared, so applied or accepted edits stay
            // marked even after DialogEdited is reset.
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            // Reloading happens only when something changed since the last snapshot, which avoids
            // a needless file read.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding that writes a value back to its source marks the dialog as edited.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // OK is refused unless at least one movement class is selected.
            if (MovementClassSource.All(o => !o.IsSelected))
            {
                MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // OK is also refused unless at least one of assigned or fixed volumes is included.
            if (!UserSettingsManager.Options_DesireLinesDisplay.Include_Assign_Volumes
                && !UserSettingsManager.Options_DesireLinesDisplay.Include_Fixed_Volumes)
            {
                MessageBox.Show(
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // The box has already changed state when Click is handled. A null state becomes false,
            // false becomes true, and true is left alone, so the value applied to the classes is
            // never indeterminate.
            var isChecked = selectAllChkbox.IsChecked;

            if (isChecked == null)
                selectAllChkbox.IsChecked = false;
            else if (isChecked == false)
                selectAllChkbox.IsChecked = true;
        }

        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource == null)
                return;

            // An empty collection satisfies the first All, so the select-all box shows as checked
            // when no classes are listed.
            if (MovementClassSource.All(o => o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = true;
            else if (MovementClassSource.All(o => !o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = false;
            else
                checkboxSelectAllMovementClasses.IsChecked = null;
        }
        
        /// <summary>
        /// Each per-class click recomputes the aggregate state: all selected, none selected, or
        /// mixed (null).
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {

            var checkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(checkbox);

            bool select = checkbox.IsChecked == true;

            // Every listed class takes the select-all state: true selects all and false clears
            // all.
            foreach (var mc in MovementClassSource)
                mc.IsSelected = select;

            // Direct IsSelected changes here are flagged explicitly as an edit, instead of waiting
            // for a SourceUpdated event.
            DialogEdited = true;
        }
    }
}
