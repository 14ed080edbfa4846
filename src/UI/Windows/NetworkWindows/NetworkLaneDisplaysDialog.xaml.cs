/*
 * Lets the user pick which network display types and lane displays are selected, editing the
 * user-settings option objects in place and undoing them on cancel. On load all user settings are
 * saved to a temporary file as a snapshot, and any binding that writes back marks the dialog
 * edited, which enables Apply. OK first checks that both lists have at least one selection. On
 * close, a true dialog result flags the settings as modified, and any other result reloads the
 * snapshot if something was edited; the temporary file is deleted afterwards. Two tri-state
 * "select all" checkboxes mirror and drive their lists.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkLaneDisplaysDialog : GeneralPurposeModelDialog
    {
        #region Constructor

            public NetworkLaneDisplaysDialog()
            {
                InitializeComponent();
            }

        #endregion

        #region Dependency properties

        // DialogEdited 

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkLaneDisplaysDialog), new PropertyMetadata(default(bool)));

        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        // Networks

        public IEnumerable<Network> Networks
        {
            get => (IEnumerable<Network>)GetValue(NetworksProperty);
            set => SetValue(NetworksProperty, value);
        }

        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Network>), typeof(NetworkLaneDisplaysDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkLaneDisplaysDialog)s).NetworksPropertyChanged(e)));

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            var networks = Networks;
        }

        #endregion
        #region Private properties

        /// <summary>
        /// Re-read from the settings manager on every access, unlike NetworkDisplaySource below.
        /// </summary>
        public IEnumerable<Options_LaneDisplay> LaneDisplaySource =>
            UserSettingsManager.SortedOptions_LaneDisplays_visible;

        /// <summary>
        /// Cached on first access, so binding, validation and select-all all work on the same list
        /// instance.
        /// </summary>
        public List<Options_StandardReport> NetworkDisplaySource =>
            _NetworkDisplaySource ??= UserSettingsManager.SortedNetworkLaneDisplayTypeOptions.ToList();

        private List<Options_StandardReport> _NetworkDisplaySource;

        private string _tempXMLFilePath;

        #endregion
        #region Window operations

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be taken before any edit, because RejectChanges restores from it.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshLaneDisplaySelection();

            // Resets the flag after the refresh steps so the dialog opens unedited and Apply
            // starts disabled.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // DialogResult is true only after OK has passed ValidateChanges.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // Deleted only after Accept or Reject has run, since RejectChanges reads this file.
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
            AcceptChanges();
            // Saves a new snapshot so a later Cancel only reverts edits made after this Apply.
            // AcceptChanges has already cleared DialogEdited, which disables Apply again.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion
        #region Private methods

        private void AcceptChanges()
        {
            // Only flags the settings as modified; nothing is written to a file here.
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;

            DialogEdited = false;
        }
        
        private void RejectChanges()
        {
            // An unedited dialog skips the reload, leaving the settings as they are.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        /// <summary>
        /// Raised by bindings on the dialog when they write a value back to their source object.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // All returns true on an empty list, so an empty source also fails validation. Both
            // checks show the same message.
            if (NetworkDisplaySource.All(n => !n.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if(LaneDisplaySource.All(l => !l.IsSelected_Network))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the value the click left on the box to the next value: true stays true, false
        /// becomes true, and null becomes false. For example, a box left at null after a click ends
        /// up false, and its caller then deselects every item.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            switch (selectAllChkbox.IsChecked)
            {
                case true:
                    break;
                case false: selectAllChkbox.IsChecked = true;
                    break;
                default: selectAllChkbox.IsChecked = false;
                    break;
            }
        }

        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            // Three states: all selected gives true, none gives false, and a mix gives null. An
            // empty list gives true.
            if(NetworkDisplaySource.All(o => o.IsSelected))
            {
                checkboxSelectAllNetworkDisplay.IsChecked = true;
                return;
            }

            if(NetworkDisplaySource.All(o => !o.IsSelected))
            {
                checkboxSelectAllNetworkDisplay.IsChecked = false;
                return;
            }

            checkboxSelectAllNetworkDisplay.IsChecked = null;
        }

        /// <summary>
        /// A single item toggle only re-derives the header box state.
        /// </summary>
        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e) =>
            RefreshCheckboxSelectAllNetworkDisplay();

        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllNetworkDisplay;

            ChangeSelectAllCheckBoxIsChecked(chkbox);
            // A null state counts as not selected.
            var setSelectedTo = chkbox.IsChecked == true;

            foreach (var item in NetworkDisplaySource)
                item.IsSelected = setSelectedTo;

            // Marks the dialog as edited in code so that Apply becomes available.
            DialogEdited = true;
        }

        private void RefreshLaneDisplaySelection()
        {
            // Same three-state rule as RefreshCheckboxSelectAllNetworkDisplay, but applied to
            // IsSelected_Network.
            if(LaneDisplaySource.All(o => o.IsSelected_Network))
            {
                checkboxSelectAllLaneDisplays.IsChecked = true;
                return;
            }

            if(LaneDisplaySource.All(o => !o.IsSelected_Network))
            {
                checkboxSelectAllLaneDisplays.IsChecked = false;
                return;
            }

            checkboxSelectAllLaneDisplays.IsChecked = null;
        }

        private void LaneDisplayCheckbox_Click(object sender, RoutedEventArgs e) =>
            RefreshLaneDisplaySelection();

        private void checkboxSelectAllLaneDisplays_Click(object sender, RoutedEventArgs e)
        {
            var chkbox = checkboxSelectAllLaneDisplays;

            ChangeSelectAllCheckBoxIsChecked(chkbox);
            var setSelectedTo = chkbox.IsChecked == true;

            // Every lane display option returned by the settings manager gets the same value.
            foreach (var item in LaneDisplaySource)
                item.IsSelected_Network = setSelectedTo;

            DialogEdited = true;
        }

        #endregion
    }
}
