using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using System.Collections.ObjectModel;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkMovementFlowsDialog.xaml
    /// </summary>
    public partial class NetworkMovementFlowsDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        /// <summary>
        /// Set by any edit and cleared by load, Apply, accept or reject. It gates Apply and the
        /// accept or reject work.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool),
            typeof(NetworkMovementFlowsDialog));
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// Setting this rebuilds MovementClassSource through NetworksPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty =
                   DependencyProperty.Register("Networks",
                   typeof(IEnumerable<Network>), typeof(NetworkMovementFlowsDialog),
                   new UIPropertyMetadata(null, (s, e) => ((NetworkMovementFlowsDialog)s).NetworksPropertyChanged(e)));
        public IEnumerable<Network> Networks
        {
            get { return (IEnumerable<Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
        DependencyProperty.Register("MovementClassSource",
        typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkMovementFlowsDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        #endregion

        #region Fields

        List<Options_StandardReport> _DisplayOptionSource;
        List<Options_StandardReport> _NetworkDisplaySource;
        string _tempXMLFilePath;

        #endregion

        #region Constructor

        public NetworkMovementFlowsDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region [ Event handlers ]

        /// <summary>
        /// Recreate the movement class source according the selected networks.
        /// </summary>
        private void CreateMCSource()
        {
            // Not materialised, so this query runs again for each candidate class tested by
            // Contains below. Networks must be non-null here.
            IEnumerable<int> includedNetworkMovementClasses =
                Networks.SelectMany(s => s.IncludedMCClassesWithAllMC)
                .Distinct()
                .OrderBy(i => i);
            // Keeps only report 207 entries whose MC_class appears in at least one network, in
            // settings order. A new collection replaces the old one, so the list box rebinds.
            MovementClassSource =
                new ObservableCollection<Options_StandardReportMC>(
                    UserSettingsManager.Options_StandardReportMCs
                    .Where(mc => mc.ReportID == 207)
                    .Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class))
                    );
        }

        /// <summary>
        /// Collection of options for display with us defaults and sorted.
        /// </summary>
        public List<Options_StandardReport> DisplayOptionSource
        {
            get
            {
                // Built once on first read, then the same list instance is reused for binding and
                // validation.
                if (_DisplayOptionSource == null)
                    _DisplayOptionSource = UserSettingsManager.SortedNetworkMovementFlowDisplayOptions.ToList();

                return _DisplayOptionSource;
            }
        }

        /// <summary>
        /// Collection of network display options for options and sorted.
        /// </summary>
        public List<Options_StandardReport> NetworkDisplaySource
        {
            get
            {
                // Built once on first read, then the same list instance is reused for binding and
                // validation.
                if (_NetworkDisplaySource == null)
                    _NetworkDisplaySource = UserSettingsManager.SortedNetworkMovementFlowDisplayTypeOptions.ToList();

                return _NetworkDisplaySource;
            }
        }

        /// <summary>
        /// Recreate the movement class source according the selected networks.
        /// (Linked to Network property)
        /// Will also recreate the the mc collection source.
        /// </summary>
        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Networks leaves the previous movement class source in place.
            if (Networks == null) return;
            CreateMCSource();
        }

        /// <summary>
        /// On dialog loaded.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot of the settings taken when the dialog opens. RejectChanges reloads it, so
            // it must exist before any edit.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshDisplayOptionSelection();
            RefreshNetworkDisplaySelection();
            RefreshMovementClassesSelection();

            // Reset last so the Apply button starts disabled.
            DialogEdited = false;
        }

        /// <summary>
        /// Accept or discard the changes according to the dialog result.
        /// </summary>
        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // Only an OK that passed validation sets true. Cancel, the close box or any other
            // close path reaches RejectChanges.
            bool? dialogResult = DialogResult;

            if (dialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                // 1 - Cancelled from the dialog
                // 2 - Clicked on X
                // 3 - Disposed by GC (i.e. closed SI)
                RejectChanges();
            }

            // Deleted only after RejectChanges, which may still read the snapshot.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }       

        /// <summary>
        /// Validate and accept changes and close the window.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Cancel skips this check, so only OK and a true result are blocked by an empty list.
            if (ValidateChanges())
            {
                DialogResult = true;
            }
        }

        /// <summary>
        /// Cancel changes and close the window without any checks.
        /// </summary>
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Accept changes without close the window.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshot after applying, so a later Cancel restores the applied state rather than
            // the state at opening.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// CanExecuteRoutedEvent for the commandApply (Apply button).
        /// The Apply button should only be enabled when DialogEdited is true.
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Re-queried by WPF's command manager, so Apply enables as soon as DialogEdited turns
            // true.
            e.CanExecute = DialogEdited;
        }

        #endregion [ Event handlers ]

        #region Functions

        /// <summary>
        /// Accept the changes from the GUI and store them in UserSetting.
        /// </summary>
        private void AcceptChanges()
        {
            // The do/while(false) is a breakable block: with no edits nothing is flagged or
            // notified, but DialogEdited is still reset below.
            do
            {
                if (!DialogEdited) break;
                // Changes already sit in the shared settings objects through the bindings. This
                // only flags them as modified and raises the change notice.
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }
            while (false);

            DialogEdited = false;
        }

        /// <summary>
        /// Discard changes made in the GUI and restore them from the user settings.
        /// </summary>
        private void RejectChanges()
        {
            do
            {
                // With no edits since load or the last Apply, the snapshot matches the live
                // settings and no reload is needed.
                if (!DialogEdited) break;
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            while (false);

            DialogEdited = false;
        }

        /// <summary>
        /// Mark the dialog as edited when a bound value is updated from the GUI.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised only by bindings marked NotifyOnSourceUpdated, the item checkboxes.
            // Select-all handlers write IsSelected in code, so they set DialogEdited themselves.
            DialogEdited = true;
        }

        /// <summary>
        /// Prevent user to apply empty options.
        /// </summary>
        private bool ValidateChanges()
        {
            // Prevent user of selecting nothing on:
            if (MovementClassSource.All(mc => !mc.IsSelected) ||             // Any movement class is used.
                NetworkDisplaySource.All(n => !n.IsSelected) ||                  // The network display options
                DisplayOptionSource.All(d => !d.IsSelected))                  // The display options
            {
                // Resource lookups may return null, and the box then shows empty text.
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Change the IsChecked status of the selectAll checkbox:
        /// an undetermined state becomes unchecked and an unchecked state becomes checked.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Null is mapped to false, so the caller's cast to bool never sees null.
            if (selectAllChkbox.IsChecked == null)
                selectAllChkbox.IsChecked = false;
            else if (selectAllChkbox.IsChecked == false)
                selectAllChkbox.IsChecked = true;
        }

        #endregion

        #region [ Network display ]

        private void RefreshNetworkDisplaySelection()
        {
            // All() is true on an empty list, so an empty source shows select-all as checked.
            // ValidateChanges still rejects it, since All(!IsSelected) is also true.
            if (NetworkDisplaySource.All(o => o.IsSelected))
                checkboxSelectAllNetworkDisplay.IsChecked = true;

            else if (NetworkDisplaySource.All(o => !o.IsSelected)){
                // Null is the indeterminate state for a partial selection.
                checkboxSelectAllNetworkDisplay.IsChecked = false;
            }
            else
                checkboxSelectAllNetworkDisplay.IsChecked = null;
        }

        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Each item click recomputes the select-all state from the whole list.
            RefreshNetworkDisplaySelection();
        }

        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllNetworkDisplay;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Cannot be null, since the helper above has resolved the indeterminate state.
            bool isChecked = (bool)selectAllChkbox.IsChecked;

            // Direct writes bypass the bindings, so no SourceUpdated fires. Hence the explicit
            // flag below.
            foreach (var option in NetworkDisplaySource)
                option.IsSelected = isChecked;

            DialogEdited = true;
        }
        #endregion [ Network display ]

        #region [ Display Option ]

        private void RefreshDisplayOptionSelection()
        {
            // Same three-state rule as the network display list: all, none or mixed.
            if (DisplayOptionSource.All(o => o.IsSelected))
                checkboxSelectAllDisplayOption.IsChecked = true;

            else if (DisplayOptionSource.All(o => !o.IsSelected))
                checkboxSelectAllDisplayOption.IsChecked = false;
            else
                checkboxSelectAllDisplayOption.IsChecked = null;
        }

        private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshDisplayOptionSelection();
        }

        private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllDisplayOption;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Not null after ChangeSelectAllCheckBoxIsChecked.
            bool isChecked = (bool)selectAllChkbox.IsChecked;

            // Direct writes bypass the bindings, so DialogEdited is set by hand below.
            foreach (var option in DisplayOptionSource)
                option.IsSelected = isChecked;

            DialogEdited = true;
        }
        #endregion [ Display Option ]

        #region [ Vehicle Classes ]
        private void RefreshMovementClassesSelection()
        {
            // Needs MovementClassSource set, which happens only once Networks is assigned.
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

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // Not null after ChangeSelectAllCheckBoxIsChecked.
            bool isChecked = (bool)selectAllChkbox.IsChecked;

            // Direct writes bypass the bindings, so DialogEdited is set by hand below.
            foreach (var option in MovementClassSource)
                option.IsSelected = isChecked;

            DialogEdited = true;
        }
        #endregion [ Vehicle Classes ]
    }
}
