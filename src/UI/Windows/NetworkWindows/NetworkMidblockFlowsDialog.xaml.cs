/*
 * A WPF dialog for editing midblock flow report options in the shared user settings, with OK,
 * Cancel and Apply. On load it saves the settings to a temporary file. On close it either marks
 * the settings modified and raises a notification, or reloads that file to undo the edits.
 * DialogEdited records whether anything changed; binding source updates and the select-all
 * checkboxes set it. The movement class list is rebuilt each time Networks is assigned, and each
 * list has a tri-state select-all checkbox kept in step with its items.
 */
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkMidblockFlowsDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties definition

        /// <summary>
        /// True once the user has changed a bound value or used a select-all box. It decides
        /// whether changes are committed or rolled back, and whether Apply is enabled.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkMidblockFlowsDialog));
        public bool DialogEdited { get => (bool)GetValue(DialogEditedProperty); set => SetValue(DialogEditedProperty, value); }

        /// <summary>
        /// A non-null assignment rebuilds MovementClassSource, so the movement class list follows
        /// the networks shown.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<Network>), typeof(NetworkMidblockFlowsDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkMidblockFlowsDialog)s).NetworksPropertyChanged(e)));
        public IEnumerable<Network> Networks { get => (IEnumerable<Network>)GetValue(NetworksProperty); set => SetValue(NetworksProperty, value); }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkMidblockFlowsDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); set => SetValue(MovementClassSourceProperty, value); }

        private List<Options_StandardReport> _DisplayOptionSource;
        /// <summary>
        /// Built on first read and then kept for the dialog's lifetime, so validation and the
        /// select-all logic work on the same list the view binds to.
        /// </summary>
        public List<Options_StandardReport> DisplayOptionSource => _DisplayOptionSource ??= UserSettingsManager.SortedNetworkMidblockFlowDisplayOptions.ToList();

        private List<Options_StandardReport> _NetworkDisplaySource;
        public List<Options_StandardReport> NetworkDisplaySource => _NetworkDisplaySource ??= UserSettingsManager.SortedNetworkMidblockFlowDisplayTypeOptions.ToList();

        #endregion Dependency properties definition

        public NetworkMidblockFlowsDialog() : base()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Collects the distinct movement classes included by any network. For example,
            // networks with classes {1,2} and {2,3} give {1,2,3}.
            var includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);
            // Keeps only settings entries of report 208 whose class is in that set. The result
            // follows the order of the settings collection.
            var mcs = from mc in UserSettingsManager.Options_StandardReportMCs where mc.ReportID == 208 where includedNetworkMovementClasses.Contains(mc.MC_class) select mc;
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(mcs);
        }

        /// <summary>
        /// Holds the settings snapshot taken on load and updated by Apply. Cancel restores from it,
        /// and it is deleted when the dialog closes.
        /// </summary>
        private string _tempXMLFilePath;

        #region Event handling

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Networks != null)
            {
                CreateMCSource();
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be written before any edit, so that a rollback returns to the
            // state at opening.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshCheckboxSelectAllMovementClasses();
            // Starts the dialog unedited, so Apply is disabled until a change is made.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            if (DialogResult == true)
            {
                // Only OK sets DialogResult to true. Cancel and closing the window any other way
                // both roll back.
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        #region Command bindings

        /// <summary>
        /// The dialog stays open when validation fails, because DialogResult is then left unset.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())
            {
                DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-saves the snapshot after committing, so a later Cancel rolls back only to the
            // applied state, not to the state at opening.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion Command bindings

        private void AcceptChanges()
        {
            // Without edits, nothing is flagged or notified, which avoids marking the settings
            // modified when nothing changed.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloads every user setting from the snapshot, not just the options shown in this
                // dialog.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        /// <summary>
        /// Raised by bindings that notify on source update, so any edit through the view marks the
        /// dialog edited.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        #endregion Event handling

        /// <summary>
        /// Checks the network display list, then the movement classes, then the display options.
        /// Only the first group with nothing selected is reported. An empty list counts as having
        /// nothing selected, because All returns true on an empty sequence.
        /// </summary>
        private bool ValidateChanges()
        {
            if (NetworkDisplaySource.All(n => !n.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else if (DisplayOptionSource.All(d => !d.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            else
            {
                return true;
            }

            return false;
        }

        #region SelectAll checkbox management

        /// <summary>
        /// Maps an indeterminate state to unchecked and an unchecked state to checked, and leaves a
        /// checked state alone. The callers then copy the result to every item.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            switch (selectAllChkbox.IsChecked)
            {
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;

                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
            }
        }

        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            // Example: with three items and two selected, neither test holds, so the box becomes
            // indeterminate. With an empty list, both tests hold and the box shows checked.
            bool allChecked = NetworkDisplaySource.All(o => o.IsSelected);
            bool noneChecked = NetworkDisplaySource.All(o => !o.IsSelected);

            if (allChecked)
            {
                checkboxSelectAllNetworkDisplay.IsChecked = true;
            }
            else if (noneChecked)
            {
                checkboxSelectAllNetworkDisplay.IsChecked = false;
            }
            else
            {
                checkboxSelectAllNetworkDisplay.IsChecked = null;
            }
        }

        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshCheckboxSelectAllNetworkDisplay();
        }

        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllNetworkDisplay);
            // An indeterminate state was already resolved above, so items are set only to true or
            // false.
            bool isChecked = checkboxSelectAllNetworkDisplay.IsChecked == true;
            foreach (var movementClass in NetworkDisplaySource)
            {
                movementClass.IsSelected = isChecked;
            }

            // Setting items in code may not raise SourceUpdated, so the edit is recorded here
            // directly.
            DialogEdited = true;
        }

        private void RefreshCheckboxSelectAllMovementClasses()
        {
            // This reads MovementClassSource, which exists only after Networks has been assigned a
            // non-null value.
            bool allChecked = MovementClassSource.All(o => o.IsSelected);
            bool noneChecked = MovementClassSource.All(o => !o.IsSelected);

            if (allChecked)
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (noneChecked)
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshCheckboxSelectAllMovementClasses();
        }

        /// <summary>
        /// Works the same way as the network display select-all, but over the movement class list.
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);
            bool isChecked = checkboxSelectAllMovementClasses.IsChecked == true;
            foreach (var movementClass in MovementClassSource)
            {
                movementClass.IsSelected = isChecked;
            }
            DialogEdited = true;
        }


        #endregion SelectAll checkbox management
    }
}
