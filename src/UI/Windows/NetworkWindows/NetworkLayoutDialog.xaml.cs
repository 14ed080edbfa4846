/*
 * Lets the user choose which network layout display options are selected, and can roll those
 * settings back. On load, the current user settings are saved to a transitory temp file as a
 * snapshot. Each bound edit or select-all click sets DialogEdited. Apply commits the edits and
 * takes a new snapshot. On close, OK accepts the changes; any other result reloads the snapshot if
 * there were edits. The temp file is deleted afterwards.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkLayoutDialog : GeneralPurposeModelDialog
    {
        #region Variables

        /// <summary>
        /// Filled from the sorted option set on first read and then reused, so the select-all logic
        /// and validation work on one list for the dialog's lifetime.
        /// </summary>
        private List<Options_StandardReport> _NetworkDisplaySource;

        /// <summary>
        /// Snapshot path: written on load and after each Apply, read by RejectChanges, and deleted
        /// when the dialog closes.
        /// </summary>
        private string _tempXMLFilePath;

        #endregion Variables

        #region Constructor

        public NetworkLayoutDialog()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Dependency properties

        /// <summary>
        /// True when there are edits since load or the last Apply. It enables Apply and decides
        /// whether accepting or rejecting has any effect.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(Boolean), typeof(NetworkLayoutDialog));

        public bool DialogEdited
        {
            get
            {
                return (bool)GetValue(DialogEditedProperty);
            }
            set
            {
                SetValue(DialogEditedProperty, value);
            }
        }

        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<Network>), typeof(NetworkLayoutDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkLayoutDialog)s).NetworksPropertyChanged(e)));

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public IEnumerable<Network> Networks
        {
            get
            {
                return (IEnumerable<Network>)GetValue(NetworksProperty);
            }
            set
            {
                SetValue(NetworksProperty, value);
            }
        }

        public List<Options_StandardReport> NetworkDisplaySource
        {
            get
            {
                return _NetworkDisplaySource
                    ?? (_NetworkDisplaySource = UserSettingsManager.SortedNetworkLayoutDisplayTypeOptions.ToList());
            }
        }

        #endregion Dependency properties

        #region Events

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must exist before any edit is possible, or a later cancel would have
            // nothing to restore.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshCheckboxSelectAllNetworkDisplay();

            // Cleared last, so the dialog opens with no pending edits.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is a nullable bool, so closing without OK or Cancel (null) falls to
            // default and rejects.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                default:
                    RejectChanges();
                    break;
            }

            // Deleted only after RejectChanges, which may still need to read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If validation fails, DialogResult stays unset and the dialog remains open.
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
            // Re-snapshots after applying, so a later Cancel reverts only to the applied state.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion Events

        #region Methods

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // Skipped when nothing was edited, so opening and confirming the dialog does not
                // mark settings as modified.
                UserSettingsManager.UserSetting.IsModified = true;

                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloads the whole snapshot over the in-memory settings; an unedited dialog skips
                // the reload.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        #endregion Methods

        #region selections

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding write counts as an edit, even one that sets a value back to what it was.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // An empty list also fails here, because Any returns false, so OK cannot be confirmed
            // with no options.
            if (!(NetworkDisplaySource.Any(n => n.IsSelected)))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            return true;
        }

        #endregion selections

        #region Selections

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // A click from checked leaves the three-state box at null, which becomes unchecked; a
            // click that leaves it unchecked (from the mixed state) is turned to checked.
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
            // The order matters: for an empty list both All checks are true, so the box becomes
            // checked rather than unchecked.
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
            CheckBox checkbox = checkboxSelectAllNetworkDisplay;
            ChangeSelectAllCheckBoxIsChecked(checkbox);
            {
                bool? defaultValue = false;
                // After ChangeSelectAllCheckBoxIsChecked the box is true or false, so the fallback
                // is not reached. For example, a box that ends unchecked deselects every option.
                bool? isChecked = checkbox.IsChecked ?? defaultValue;

                foreach (var network in NetworkDisplaySource)
                {
                    network.IsSelected = (bool)isChecked;
                }
            }

            // Set directly because this handler changes the items in code. It enables Apply even
            // if no binding update follows.
            DialogEdited = true;
        }

        #endregion Selections
    }
}
