/*
 * A WPF dialog that lets the user choose which movement input displays and which movement classes
 * to show for a set of networks. It edits the user settings objects in place and keeps a snapshot
 * file so that it can roll them back. On load it saves the current settings to a temporary file
 * and syncs three tri-state "select all" checkboxes to their item lists. Item clicks, select-all
 * clicks and binding source updates drive the DialogEdited flag. On close, OK commits (marks
 * settings modified and notifies), anything else reloads the snapshot if edited, and Apply commits
 * and re-snapshots.
 */
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkMovementInputDialog : GeneralPurposeModelDialog
    {
        #region Control variables

        /// <summary>
        /// Cache filled on first read of NetworkDisplaySource and kept for the dialog's lifetime,
        /// so later changes to the settings' sorted options are not picked up.
        /// </summary>
        private List<Options_StandardReport> _NetworkDisplaySource;

        /// <summary>
        /// Snapshot path allocated in dialog_Loaded, rewritten by Apply, read by RejectChanges and
        /// deleted in dialog_Closed.
        /// </summary>
        private string _tempXMLFilePath;

        #endregion
        #region Dialog Properties

        /// <summary>
        /// True once something was changed since load or the last commit; it enables Apply and
        /// decides whether commit notifies and whether reject reloads.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited",
            typeof(bool), typeof(NetworkMovementInputDialog));

        /// <summary>
        /// The change callback rebuilds MovementClassSource every time a non-null Networks is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty =
            DependencyProperty.Register("Networks",
            typeof(IEnumerable<Network>), typeof(NetworkMovementInputDialog),
            new UIPropertyMetadata(null, (s, e) => ((NetworkMovementInputDialog)s).NetworksPropertyChanged(e)));

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public IEnumerable<Network> Networks
        {
            get { return (IEnumerable<Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        /// <summary>
        /// Stays null until Networks is set; dialog_Loaded calls RefreshMovementClassesSelection,
        /// whose All call throws on a null source, so Networks must be assigned before the dialog
        /// loads.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource",
            typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkMovementInputDialog));

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        public List<Options_StandardReport> NetworkDisplaySource
        {
            get
            {
                if (_NetworkDisplaySource == null)
                {
                    _NetworkDisplaySource = UserSettingsManager.SortedNetworkMovementInputsDisplayTypeOptions.ToList();
                }

                return _NetworkDisplaySource;
            }
        }

        /// <summary>
        /// No copy is made here: the checkboxes edit the objects the settings manager returns,
        /// which is why undoing edits depends on reloading the snapshot file.
        /// </summary>
        public IEnumerable<Options_MovementDisplay> MovementInputsSourceAllMC
        {
            get
            {
                return UserSettingsManager.SortedOptions_MovementInputsAllMC;
            }
        }

        public IEnumerable<Options_MovementDisplay> MovementInputsSourceByMC
        {
            get
            {
                return UserSettingsManager.SortedOptions_MovementInputsByMC;
            }
        }

        #endregion
        #region Constructor and Destructor

        public NetworkMovementInputDialog()
        {
            InitializeComponent();
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Takes the distinct class values from all networks' IncludedMCClasses, then keeps the
        /// report-216 MC options whose MC_class is among them. Example: networks with classes {1,3}
        /// and {3,4} give {1,3,4}, so an option with MC_class 2 is dropped. The result keeps the
        /// order of Options_StandardReportMCs; the OrderBy does not change it.
        /// </summary>
        private void CreateMCSource()
        {
            var includedNetworkMovementClasses = Networks
                .SelectMany(s => s.IncludedMCClasses)
                .Distinct()
                .OrderBy(i => i);

            // Replaces any earlier collection, and its items are the settings objects themselves,
            // so IsSelected changes land directly in the settings.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 216)
                .Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class)));
        }

        #endregion
        #region Dependency Properties Event Handlers

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Assigning null leaves the previous MovementClassSource in place.
            if (Networks != null)
            {
                CreateMCSource();
            }
        }

        #endregion

        #region Events Handlers

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken before any edit can happen, so RejectChanges restores the
            // state as it was when the dialog opened.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementInputsSelectionByMC();

            RefreshMovementInputsSelectionAllMC();

            RefreshMovementClassesSelection();

            // Cleared last, so the dialog starts out unedited however the initial sync went.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null DialogResult, for example when the window is closed from its title bar, is
            // handled like Cancel.
            if (DialogResult != true)
            {
                RejectChanges();
            }
            else
            {
                AcceptChanges();
            }
            // Deleted only after commit or reject, because RejectChanges still reads this file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On a failed check the dialog stays open; ValidateChanges has already shown the
            // error.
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
            // Commits, then overwrites the snapshot, so a later Cancel reverts only to the state
            // at this Apply.
            AcceptChanges();

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is available only while there are uncommitted edits.
            e.CanExecute = DialogEdited;
        }

        #endregion

        private void AcceptChanges()
        {
            // Without edits nothing is notified and the settings are not marked modified.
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
                // Restores all settings data saved at load or at the last Apply, including
                // selections the dialog changed in place.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Any binding source update routed to this handler counts as an edit.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // First rule: at least one display must be selected across the by-class and all-class
            // lists.
            if (MovementInputsSourceByMC.All(d => !d.IsSelected_Network) && MovementInputsSourceAllMC.All(d => !d.IsSelected_Network))
            {
                MessageBox.Show(this.TryFindResource("dialogNetworkMovementInputDataHeaderNoDisplayErrorText") as string,
                        this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                        MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            // Second rule: if any per-class display is selected, at least one movement class must
            // be too. Example: only all-class displays selected and no classes passes.
            if (MovementClassSource.All(mc => !mc.IsSelected) && MovementInputsSourceByMC.Any(mc => mc.IsSelected_Network))
            {
                MessageBox.Show(this.TryFindResource("dialogNetworkMovementInputDataHeaderNoClassErrorText") as string,
                    this.TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps null to false and false to true and leaves true unchanged, so afterwards
            // IsChecked is never null.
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

        #region MovementClassInputs

        private void RefreshMovementClassesSelection()
        {
            // All selected gives true, none gives false, and a mix gives null (indeterminate). An
            // empty collection satisfies All and so shows checked.
            switch (MovementClassSource.All(o => o.IsSelected))
            {
                case true:
                    checkboxSelectAllMovementClasses.IsChecked = true;
                    break;

                case false when MovementClassSource.All(o => !o.IsSelected):
                    checkboxSelectAllMovementClasses.IsChecked = false;
                    break;

                default:
                    checkboxSelectAllMovementClasses.IsChecked = null;
                    break;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            // ChangeSelectAllCheckBoxIsChecked never leaves null, so the switch always picks true
            // or false; the initial false is only a fallback.
            bool newValue = false;

            switch (chkbox.IsChecked)
            {
                case true:
                    newValue = true;
                    break;

                case false:
                    newValue = false;
                    break;
            }

            foreach (Options_StandardReportMC item in MovementClassSource)
            {
                // Pushes the header's value to every class item, overwriting any mixed state.
                item.IsSelected = newValue;
            }

            // Setting item properties from code is not a target-to-source binding transfer, so the
            // edited flag is set here explicitly.
            DialogEdited = true;
        }

        #endregion

        #region MovementInputs ByMC

        private void RefreshMovementInputsSelectionByMC()
        {
            // Same tri-state sync as for movement classes, but based on IsSelected_Network of the
            // by-class displays.
            switch (MovementInputsSourceByMC.All(o => o.IsSelected_Network))
            {
                case true:
                    checkboxSelectAllMovementDisplaysByMC.IsChecked = true;
                    break;

                case false when MovementInputsSourceByMC.All(o => !o.IsSelected_Network):
                    checkboxSelectAllMovementDisplaysByMC.IsChecked = false;
                    break;

                default:
                    checkboxSelectAllMovementDisplaysByMC.IsChecked = null;
                    break;
            }
        }

        /// <summary>
        /// Only resyncs the header and does not set DialogEdited itself.
        /// </summary>
        private void MovementDisplayCheckboxByMC_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementInputsSelectionByMC();
        }

        #endregion

        #region MovementInputs AllMC

        private void RefreshMovementInputsSelectionAllMC()
        {
            // Same tri-state sync for the all-class display list.
            switch (MovementInputsSourceAllMC.All(o => o.IsSelected_Network))
            {
                case true:
                    checkboxSelectAllMovementDisplaysAllMC.IsChecked = true;
                    break;

                case false when MovementInputsSourceAllMC.All(o => !o.IsSelected_Network):
                    checkboxSelectAllMovementDisplaysAllMC.IsChecked = false;
                    break;

                default:
                    checkboxSelectAllMovementDisplaysAllMC.IsChecked = null;
                    break;
            }
        }

        private void MovementDisplayCheckboxAllMC_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementInputsSelectionAllMC();
        }
        #endregion

        /// <summary>
        /// Same pattern as the movement-class select-all: normalize the header, then copy its value
        /// into IsSelected_Network of every by-class display.
        /// </summary>
        private void checkboxSelectAllMovementDisplaysByMC_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllMovementDisplaysByMC;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            bool newValue = false;

            switch (chkbox.IsChecked)
            {
                case true:
                    newValue = true;
                    break;

                case false:
                    newValue = false;
                    break;
            }

            foreach (Options_MovementDisplay item in MovementInputsSourceByMC)
            {
                item.IsSelected_Network = newValue;
            }

            DialogEdited = true;
        }

        /// <summary>
        /// Same pattern for the all-class displays; both lists hold the same option type, but each
        /// header writes only to its own list.
        /// </summary>
        private void checkboxSelectAllMovementDisplaysAllMC_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllMovementDisplaysAllMC;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            bool newValue = false;

            switch (chkbox.IsChecked)
            {
                case true:
                    newValue = true;
                    break;

                case false:
                    newValue = false;
                    break;
            }

            foreach (Options_MovementDisplay item in MovementInputsSourceAllMC)
            {
                item.IsSelected_Network = newValue;
            }

            DialogEdited = true;
        }
    }
}
