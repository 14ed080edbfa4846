/*
 * A WPF dialog where the user picks lane-change display options and movement classes by editing
 * the shared user settings in place through bindings. On load it saves all user settings to a
 * temporary file, and on close without an OK result it reloads that file if anything was edited.
 * OK keeps the edits and marks the settings modified, while Apply does the same and then
 * overwrites the snapshot. Assigning Networks rebuilds the movement class list, and each
 * select-all checkbox mirrors its list as checked, unchecked or indeterminate.
 */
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

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for NetworkLaneChangesDialog.xaml
    /// </summary>
    public partial class NetworkLaneChangesDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// True while there are edits not yet accepted or rejected; it gates Apply and decides
        /// whether accept or reject do any work.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkLaneChangesDialog));
        public bool DialogEdited { get => (bool)GetValue(DialogEditedProperty); set => SetValue(DialogEditedProperty, value); }
        /// <summary>
        /// The change callback rebuilds MovementClassSource; a null value is ignored, so the
        /// previous list stays.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register(
            "Networks", typeof(IEnumerable<Network>), typeof(NetworkLaneChangesDialog),
    new UIPropertyMetadata(null, (s, e) => { ((NetworkLaneChangesDialog)s).NetworksPropertyChanged(e); }));
        public IEnumerable<Network> Networks { get => (IEnumerable<Network>)GetValue(NetworksProperty); set => SetValue(NetworksProperty, value); }
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkLaneChangesDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)(GetValue(MovementClassSourceProperty)); set => SetValue(MovementClassSourceProperty, value); }
        private List<Options_StandardReport> _NetworkDisplaySource;
        public List<Options_StandardReport> NetworkDisplaySource
        {
            get
            {
                // Built once on first read, so later changes to the sorted settings options are
                // not reflected in this list.
                if (_NetworkDisplaySource == null)
                {
                    _NetworkDisplaySource = UserSettingsManager.SortedNetworkLaneChangesDisplayTypeOptions.ToList();
                }

                return _NetworkDisplaySource;
            }
        }

        public NetworkLaneChangesDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Keeps only the entries whose ReportID is 205.
            IEnumerable<Options_StandardReportMC> filteredMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 205);

            // Union of the classes included by all networks, without duplicates; networks with
            // {1,3} and {3,5} give 1,3,5. This is a deferred query, so each Contains call below
            // evaluates it again.
            IEnumerable<int> includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);

            Func<Options_StandardReportMC, bool> includedMovementClassDelegate = delegate (Options_StandardReportMC mc)
            {
                return includedNetworkMovementClasses.Contains(mc.MC_class);
            };

            IEnumerable<Options_StandardReportMC> filteredIncludedMCs = filteredMCs.Where(includedMovementClassDelegate);

            // The ObservableCollection constructor enumerates the filtered query once and replaces
            // the whole source rather than changing it.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(filteredIncludedMCs);
        }

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Networks != null)
            {
                CreateMCSource();
            }
        }

        private string _tempXMLFilePath;

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Temporarily save user settings
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // This snapshot is what RejectChanges restores and what Apply overwrites.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            // Both refreshes read their source lists, so Networks must be set to a non-null value
            // before the dialog loads, otherwise MovementClassSource is null.
            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshMovementClassesSelection();

            // Starts the dialog unedited, which leaves Apply disabled.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool, so a window closed without a result (null) is
            // rejected in the same way as Cancel (false).
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                default:
                    RejectChanges();
                    break;
            }

            //Delete temp file
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failure the dialog stays open and DialogResult is left unset.
            if (!ValidateChanges())
            {
                return;
            }

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            //Save configuration immediately
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // The settings already hold the edits through bindings, so accepting only flags
                // them as modified and notifies listeners.
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // The file is reloaded only when something changed, so closing an untouched dialog
                // does no load.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding source update that reaches the dialog marks it as edited.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // At least one entry in each list must be selected. An empty list also fails, because
            // All returns true on an empty sequence.
            if (MovementClassSource.All(mc => !mc.IsSelected) || NetworkDisplaySource.All(n => !n.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps the state left by the click: indeterminate becomes unchecked and unchecked
            // becomes checked, while checked is left as it is.
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            // An empty list shows as checked, because the first All check succeeds on no items.
            if (NetworkDisplaySource.All(o => o.IsSelected))
            {
                checkboxSelectAllNetworkDisplay.IsChecked = true;
            }
            else if (NetworkDisplaySource.All(o => !o.IsSelected))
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
            CheckBox checkbox = (CheckBox)sender;
            ChangeSelectAllCheckBoxIsChecked(checkbox);

            bool? isChecked = checkbox.IsChecked;

            // This is true whenever IsChecked has a value, which the call above guarantees, so
            // both true and false are pushed to the items. For example, clicking an indeterminate
            // box leaves it unchecked and deselects every option.
            if (isChecked is bool currentCheckBoxCheckedValue == true)
            {
                foreach (Options_StandardReport item in NetworkDisplaySource)
                {
                    item.IsSelected = currentCheckBoxCheckedValue;
                }

                DialogEdited = true;
            }
        }

        private void RefreshMovementClassesSelection()
        {
            // The same three-state rule as the network display checkbox, applied to the movement
            // classes.
            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All(o => !o.IsSelected))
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
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = (CheckBox)sender;
            ChangeSelectAllCheckBoxIsChecked(checkbox);

            bool? isChecked = checkbox.IsChecked;

            // As with the network display checkbox, every movement class takes the checkbox value,
            // and the dialog is then marked edited.
            if (isChecked is bool currentCheckBoxCheckedValue == true)
            {
                foreach (Options_StandardReportMC item in MovementClassSource)
                {
                    item.IsSelected = currentCheckBoxCheckedValue;
                }

                DialogEdited = true;
            }
        }
    }
}
