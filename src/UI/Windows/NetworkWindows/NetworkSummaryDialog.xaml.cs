/*
 * Edits network summary report options from a snapshot of user settings, letting the user commit
 * or roll back the edits as a unit. On load the settings are saved to a temporary file, and bound
 * edits set the DialogEdited flag. OK requires at least one movement class and one display option
 * to be selected. On close, a true DialogResult commits the edits by flagging the settings as
 * modified and raising a change notification; any other result reloads the snapshot if anything
 * changed. Apply commits and re-snapshots, so a later Cancel rolls back only to the applied state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Collections.ObjectModel;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System.Windows.Input;
using AlroVex.SI.Resources;
using System.ComponentModel.Design;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkSummaryDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        // Set DialogEdited dependency property
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register(
            "DialogEdited",
            typeof(bool),
            typeof(NetworkSummaryDialog));

        /// <summary>
        /// Dirty flag: set by any binding source update or a select-all click, and cleared on load,
        /// after Accept and after Reject. It also enables or disables Apply.
        /// </summary>
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        // Set Network dependency property
        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register(
            "Networks",
            typeof(IEnumerable<Network>),
            typeof(NetworkSummaryDialog),
            new UIPropertyMetadata(null, (s, e) => (s as NetworkSummaryDialog).NetworksPropertyChanged(e)));

        /// <summary>
        /// Assigning a non-null value rebuilds MovementClassSource through the change callback. It
        /// must be set before the dialog loads, because dialog_Loaded reads MovementClassSource.
        /// </summary>
        public IEnumerable<AlroVex.SI.Data.Network> Networks
        {
            get { return (IEnumerable<Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        // Set MovementClassSource dependency property
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register(
           "MovementClassSource",
           typeof(ObservableCollection<Options_StandardReportMC>),
           typeof(NetworkSummaryDialog));

        /// <summary>
        /// Movement class options for report ID 202, limited to classes that appear in at least one
        /// network in Networks.
        /// </summary>
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        private List<Options_StandardReport> _NetworkDisplaySource;
        /// <summary>
        /// Built on first access from the sorted display options and cached, so selections in this
        /// list persist for the dialog's lifetime.
        /// </summary>
        public List<Options_StandardReport> NetworkDisplaySource
        {
            get
            {
                if (_NetworkDisplaySource == null)
                {
                    _NetworkDisplaySource = UserSettingsManager.SortedNetworkSummaryDisplayTypeOptions.ToList();
                }
                return _NetworkDisplaySource;
            }
        }


        #endregion
        public NetworkSummaryDialog()
        {
            this.InitializeComponent();
        }
        void CreateMCSource()
        {
            // Union of the movement classes of every network, with duplicates removed.
            var includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);
            // Keeps the report-202 options whose class is in that union, then marks the class 0
            // entry as selected.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>
            (
                UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 202)
                .Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class)));
            (MovementClassSource.FirstOrDefault(m => m.MC_class == 0)).IsSelected = true;
        }

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Networks != null)
            {
                CreateMCSource();
            }
        }
        /// <summary>
        /// Snapshot file that holds the settings as they were at load, or at the last Apply.
        /// </summary>
        string _tempXMLFilePath;

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            //Make temporary DB copy
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The snapshot must be taken before any edit, because RejectChanges restores from it.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshMovementClassesSelection();
            // Resets the dirty flag so the snapshot counts as the unedited baseline.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            //Restore temporary DB copy
            switch (this.DialogResult)
            {
                // DialogResult is a nullable bool, so only an explicit true commits. Both false
                // and null, as when the window is closed without OK, fall through to
                // RejectChanges.
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            // Runs after Accept or Reject because RejectChanges may still read the snapshot.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog stays open when validation fails, because DialogResult is left unset.
            if (ValidateChanges())
            {
                this.DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshots after committing, so a later Cancel keeps the applied edits.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        /// <summary>
        /// Commits in place: the edits are already in the shared settings through binding, so this
        /// only flags them as modified and notifies listeners.
        /// </summary>
        void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }
            DialogEdited = false;
        }

        void RejectChanges()
        {
            // If nothing changed since the last snapshot, the reload is skipped. For example,
            // after an Apply with no further edits, the applied state is kept.
            if (DialogEdited)
            {
                //Restore DB
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            }
            DialogEdited = false;
        }
        /// <summary>
        /// Any bound value written back to its source counts as an edit.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        bool ValidateChanges()
        {
            // Both checks show the same message. The movement class check runs first, so only one
            // box appears.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show
                    (
                    this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                    );
                return false;
            }
            if (NetworkDisplaySource.All(n => !n.IsSelected))
            {
                MessageBox.Show
                    (
                    this.TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                    );
                return false;
            }
            return true;

        }

        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Turns a false state left by the click into true and keeps true or null. Traced
            // through the caller: false becomes true and selects all items, and null gives false
            // through GetValueOrDefault and clears them.
            selectAllChkbox.IsChecked = selectAllChkbox.IsChecked == false ? true : selectAllChkbox.IsChecked;
        }

        /// <summary>
        /// Reflects the items in the three-state box: all selected gives true, none gives false and
        /// a mix gives null. An empty list gives true, because the first All check succeeds.
        /// </summary>
        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            if (NetworkDisplaySource.All(o => o.IsSelected))
            {
                checkboxSelectAllNetworkDisplay.IsChecked = true;
                return;
            }

            if (NetworkDisplaySource.All(o => !o.IsSelected))
            {
                checkboxSelectAllNetworkDisplay.IsChecked = false;
                return;
            }

            checkboxSelectAllNetworkDisplay.IsChecked = null;
        }

        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshCheckboxSelectAllNetworkDisplay();
        }

        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectAllChkbox = checkboxSelectAllNetworkDisplay;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool check = selectAllChkbox.IsChecked.GetValueOrDefault();
            // Applies the same value to every display option. Bindings do not raise SourceUpdated
            // for these code-side writes, so DialogEdited is set explicitly below.
            foreach (var reportMC in NetworkDisplaySource)
            {
                reportMC.IsSelected = check;
            }

            DialogEdited = true;
        }
        /// <summary>
        /// Uses the same all, none or mixed mapping as RefreshCheckboxSelectAllNetworkDisplay,
        /// applied to the movement class list.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
                return;
            }

            if (MovementClassSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
                return;
            }

            checkboxSelectAllMovementClasses.IsChecked = null;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            CheckBox selectAllChkbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool check = selectAllChkbox.IsChecked.GetValueOrDefault();
            foreach (var reportMC in MovementClassSource)
            {
                // Class 0 is skipped and keeps its current selection. Since CreateMCSource selects
                // it, select-all alone cannot leave every movement class cleared.
                if (reportMC.MC_class != 0)
                    reportMC.IsSelected = check;
            }

            DialogEdited = true;

        }
    }
}
