/*
 * A dialog for choosing network display types, movement classes and approach displays, bound to
 * shared user settings. On load it saves the current settings to a temporary file, so Cancel can
 * restore them. Binding updates and select-all clicks raise DialogEdited. On close, an accepted
 * dialog marks the settings modified, while a rejected one reloads the saved file if anything was
 * edited, and the file is then deleted. Setting Networks rebuilds the movement class list, and OK
 * is refused unless each of the three lists has a selection.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;


namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkApproachDisplaysDialog : GeneralPurposeModelDialog
    {

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkApproachDisplaysDialog), null);

        /// <summary>
        /// The change callback rebuilds MovementClassSource from the new network set.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Sites", typeof(IEnumerable<Network>), typeof(NetworkApproachDisplaysDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkApproachDisplaysDialog)s).NetworksPropertyChanged(e)));        
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkApproachDisplaysDialog), null);

        public bool DialogEdited { get => (bool)GetValue(DialogEditedProperty); set => SetValue(DialogEditedProperty, value); }
        public IEnumerable<Network> Networks { get => (IEnumerable<Network>)GetValue(NetworksProperty); set => SetValue(NetworksProperty, value); }        
        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); set => SetValue(MovementClassSourceProperty, value); }
        /// <summary>
        /// This reads the settings manager on every access and is not cached, unlike
        /// NetworkDisplaySource.
        /// </summary>
        public IEnumerable<Options_ApproachDisplay> ApproachDisplaySource { get => UserSettingsManager.SortedOptions_ApproachDisplays_visible; }
        private List<Options_StandardReport> _NetworkDisplaySource = null;
        /// <summary>
        /// The list is built once on first use, so select-all, refresh and validation all work on
        /// the same list instance.
        /// </summary>
        public List<Options_StandardReport> NetworkDisplaySource { get { if (_NetworkDisplaySource == null) { _NetworkDisplaySource = UserSettingsManager.SortedNetworkApproachDisplayTypeOptions.ToList(); } return _NetworkDisplaySource; } }
        /// <summary>
        /// The snapshot path is allocated in Loaded, rewritten by Apply, read by RejectChanges and
        /// deleted in Closed.
        /// </summary>
        private string _tempXMLFilePath;

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null assignment leaves the previous MovementClassSource in place.
            if (Networks != null) CreateMCSource();
        }

        /// <summary>
        /// Keeps report-203 entries whose MC_class occurs in at least one network, and the group-by
        /// makes the class set distinct. For example, networks holding {A,B} and {B,C} give
        /// {A,B,C}, so an entry of class D is dropped. The inner query is deferred, so it is
        /// re-evaluated for each candidate entry.
        /// </summary>
        private void CreateMCSource()
        {
            // Force displayed MCs to be those included in networks
            var ff = from mc
                     in UserSettingsManager.Options_StandardReportMCs
                     where mc.ReportID == 203
                     let includedNetworkMovementClasses = from s in Networks
                                                          from m in s.IncludedMCClassesWithAllMC
                                                          select m into i
                                                          group i by i into g
                                                          select g.Key
                     where includedNetworkMovementClasses.Contains(mc.MC_class)
                     select mc;
            // The result is a new collection that replaces the old one, but its items are the same
            // objects taken from Options_StandardReportMCs.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(ff);
        }


        public NetworkApproachDisplaysDialog()
        {
            InitializeComponent();
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // XML file for Cancel
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The snapshot is taken before any edit, so Cancel can return to this state.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets the tri-state headers from the loaded selections.
            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshApproachDisplaySelection();

            // The dialog starts clean, so Apply stays disabled until something is edited.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // DialogResult is null when the window is closed by its close button, and that case is
            // treated like Cancel.
            if (DialogResult != true)
            {
                RejectChanges();
            }
            else
            {
                AcceptChanges();
            }

            // This runs after RejectChanges, which may still need the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If validation fails, the dialog stays open.
            if (ValidateChanges()) DialogResult = true;
        }
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshotting moves the Cancel baseline forward. For example, after edit, Apply,
            // edit and Cancel, only the second edit is reverted.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are unapplied edits.
            e.CanExecute = DialogEdited;
        }



        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // IsModified is only ever raised here, never cleared.
                UserSettingsManager.UserSetting.IsModified = true;
            }
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // The file is reloaded only when edited, because an unedited dialog already
                // matches the snapshot.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }



        /// <summary>
        /// Any binding that writes a value back to its source counts as an edit.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        /// <summary>
        /// All three checks show the same message. All() returns true on an empty sequence, so an
        /// empty list also fails. For example, networks with no matching report-203 classes leave
        /// MovementClassSource empty and block OK.
        /// </summary>
        private bool ValidateChanges()
        {
            if (NetworkDisplaySource.All(n => !n.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            if (ApproachDisplaySource.All(md => !md.IsSelected_Network))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the value present at call time: null becomes false, false becomes true, and
            // true stays true.
            switch (selectAllChkbox.IsChecked)
            {
                case null: selectAllChkbox.IsChecked = false; break;
                case false: selectAllChkbox.IsChecked = true; break;
            }
        }




        // NETWORK DISPLAY
        // ======================================================================================================

        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            // The header is true when every item is selected, false when none are, and null when
            // they are mixed. An empty list counts as all selected.
            switch (NetworkDisplaySource.All(o => o.IsSelected))
            {
                case false: checkboxSelectAllNetworkDisplay.IsChecked = NetworkDisplaySource.All(o => !o.IsSelected) ? false : default(bool?); break;
                case true: checkboxSelectAllNetworkDisplay.IsChecked = true; break;
            }
        }
        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // This handler only refreshes the header and does not set DialogEdited itself.
            RefreshCheckboxSelectAllNetworkDisplay();
        }
        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkbox = checkboxSelectAllNetworkDisplay;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            // The null fallback cannot occur after the switch above, which never leaves null.
            var selected = chkbox.IsChecked ?? false;
            foreach (var o in NetworkDisplaySource)
            {
                o.IsSelected = selected;
            }
            // Items are changed directly here rather than through a binding, so SourceUpdated does
            // not fire and the edit flag must be set by hand.
            DialogEdited = true;
        }



        // APPROACH DISPLAY
        // ======================================================================================================

        private void RefreshApproachDisplaySelection()
        {
            // Uses the same true/false/null rule as the network header, applied to
            // IsSelected_Network.
            switch (ApproachDisplaySource.All(o => o.IsSelected_Network))
            {
                case false: checkboxSelectAllApproachDisplays.IsChecked = ApproachDisplaySource.All(o => !o.IsSelected_Network) ? false : default(bool?); break;
                case true: checkboxSelectAllApproachDisplays.IsChecked = true; break;

            }
        }

        private void ApproachDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Like the network item handler, this only refreshes the header.
            RefreshApproachDisplaySelection();
        }

        private void checkboxSelectAllApproachDisplays_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkbox = checkboxSelectAllApproachDisplays;
            ChangeSelectAllCheckBoxIsChecked(chkbox);
            var selected = chkbox.IsChecked ?? false;
            foreach (var o in ApproachDisplaySource)
            {
                // Each approach display's network flag is overwritten with the header's new state.
                o.IsSelected_Network = selected;
            }
            // The edit flag is set explicitly because the loop bypasses the bindings.
            DialogEdited = true;
        }


    }
}
