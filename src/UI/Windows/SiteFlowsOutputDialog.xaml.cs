/*
 * Edits the site-flows display options held in the shared user settings, with OK, Cancel and
 * Apply. On load it saves the user settings to a temporary file, sets the tri-state select-all box
 * from the options and groups the list. Binding updates and the select-all handler raise
 * DialogEdited. Apply marks the settings modified and saves a new snapshot, so a later Cancel
 * rolls back only to the last Apply. On close, a true result keeps the changes; any other result
 * reloads the snapshot if there are edits, and then the temporary file is deleted.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Collections.Generic;

using Serilog;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SiteFlowsOutputDialog.xaml
    /// </summary>

    public partial class SiteFlowsOutputDialog : GeneralPurposeModelDialog
    {
        #region Properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(Boolean), typeof(SiteFlowsOutputDialog));
        /// <summary>
        /// Hides the base class member of the same name; being a dependency property lets Apply's
        /// CanExecute read it.
        /// </summary>
        public new bool DialogEdited
        {
            get { return (Boolean)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        private List<Options_StandardReport> _DisplayOptionSource;
        public List<Options_StandardReport> DisplayOptionSource
        {
            get
            {

                // Built on first access and then reused, so validation, the select-all box and the
                // select-all loop all work on the same list.
                if (_DisplayOptionSource == null)
                {
                    _DisplayOptionSource = UserSettingsManager.SortedSiteFlowsDisplayOptions.ToList();
                }
                return _DisplayOptionSource;
            }
        }

        #endregion Properties

        #region Private fields

        private string _tempXMLFilePath;
        #endregion Private fields

        #region Constructor

        public SiteFlowsOutputDialog()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Event-handling methods


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Save User Setting data in a temporary file
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            // The snapshot is taken before any edit so RejectChanges can restore it.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Stop dialog being marked as edited
            RefreshDisplayOptionSelection();
            ApplyListboxGroupings();
            // Cleared last so nothing done while setting up the controls counts as a user edit.
            DialogEdited = false;
        }


        private void dialog_Closed(object sender, EventArgs e)
        {
            // DialogResult is nullable; null, as when the window closes without OK or Cancel,
            // falls to default and rejects.
            switch (DialogResult)
            {
                case true: AcceptChanges(); break;
                case false:
                default: RejectChanges(); break;
            }

            // Deleted only after Accept or Reject, since RejectChanges may still read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }


        private void ApplyListboxGroupings()
        {
            var cv = System.Windows.Data.CollectionViewSource.GetDefaultView(lbDisplayOption.ItemsSource) as System.Windows.Data.CollectionView;
            // The converter turns each item's Option value into its group key.
            var groupDescription = new PropertyGroupDescription("Option", new NetworkSiteFlowsDisplayOptionGroupingConverter());
            cv.GroupDescriptions.Add(groupDescription);
         }


        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // On failure DialogResult stays unset, so the dialog stays open.
            if (!ValidateChanges())
            {
                return;
            }

            this.DialogResult = true;
        }


        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshotting makes the applied state the one a later Cancel returns to.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }


        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are edits that have not been applied.
            e.CanExecute = DialogEdited;
        }


        #endregion


        #region Private methods

        private void AcceptChanges()
        {
            // IsModified is raised only when something changed; the flag is then cleared so a
            // second accept does nothing.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }
            DialogEdited = false;
        }


        private void RejectChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }


        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding that writes a value back to its source marks the dialog edited.
            DialogEdited = true;
        }


        private bool ValidateChanges()
        {
            // Passes when at least one option is selected; an empty list fails and shows the
            // error.
            if (!DisplayOptionSource.All(mc => !mc.IsSelected))
            {
                return true;
            }

            MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                            TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                            MessageBoxButton.OK, MessageBoxImage.Error);

            return false;
        }



        #region Select-all methods


        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Unchecked becomes checked and indeterminate becomes unchecked, so the box ends
            // checked or unchecked and the value read next is never null.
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


        #endregion Select-all methods


        #region Option selection methods

        private void RefreshDisplayOptionSelection()
        {
            // With an empty list the first All is true, so the box shows checked.
            if (DisplayOptionSource.All(o => o.IsSelected))
            {
                checkboxSelectAllDisplayOption.IsChecked = true;
            }
            else if (DisplayOptionSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllDisplayOption.IsChecked = false;
            }
            else
            {
                checkboxSelectAllDisplayOption.IsChecked = null;
            }
        }


        private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Each option click recomputes the select-all box, e.g. one cleared option out of
            // three gives indeterminate.
            RefreshDisplayOptionSelection();
        }


        private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            ChangeSelectAllCheckBoxIsChecked(cb);

            // Checked selects every option; unchecked clears them all.
            var cbState = cb.IsChecked == true;
             
            foreach (var o in DisplayOptionSource)
            {
                o.IsSelected = cbState;
            }
            // Set here so Apply becomes available and Cancel restores the snapshot.
            DialogEdited = true;
        }


        #endregion Option selection methods



        #endregion Private methods
    }
}
