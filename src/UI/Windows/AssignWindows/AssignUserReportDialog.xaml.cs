/*
 * Lets the user choose which network user report templates are selected, with a rollback point for
 * the user settings. On Loaded, the current settings are saved to a transitory temp file. Binding
 * updates and select-all clicks set DialogEdited. Apply marks the settings as modified and saves a
 * fresh snapshot. On close, OK keeps the changes, while any other close reloads the snapshot if
 * something was edited, and the temp file is then deleted. A select-all checkbox is kept in step
 * with the templates' selection states.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignUserReportDialog : GeneralPurposeModelDialog
    {
        #region Dependency Properties

        /// <summary>
        /// Tracks whether anything changed since the last snapshot; it enables Apply and decides
        /// whether closing without OK reloads the snapshot.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register(nameof(DialogEdited), typeof(bool), typeof(AssignUserReportDialog), null);

        /// <summary>
        /// When Networks gets a new value, including null, TemplateSource is reloaded from the
        /// template manager; the callback makes no other use of the networks.
        /// </summary>
        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register(nameof(Networks), typeof(System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Network>), typeof(AssignUserReportDialog), new UIPropertyMetadata(null, (s, e) => ((AssignUserReportDialog)s).NetworksPropertyChanged(e)));

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Network> Networks
        {
            get { return (System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }
        #endregion

        public static readonly DependencyProperty TemplateSourceProperty =
    DependencyProperty.Register(nameof(TemplateSource), typeof(ObservableCollection<UserReportTemplate>), typeof(AssignUserReportDialog), null);

        public ObservableCollection<UserReportTemplate> TemplateSource
        {
            get { return (ObservableCollection<UserReportTemplate>)GetValue(TemplateSourceProperty); }
            set { SetValue(TemplateSourceProperty, value); }
        }

        /// <summary>
        /// Snapshot path, allocated in dialog_Loaded and deleted in dialog_Closed.
        /// </summary>
        private string _tempXMLFilePath;

        public AssignUserReportDialog()
        {
            InitializeComponent();
        }

        private void CreateTemplateSource()
        {
            // The manager's collection is assigned by reference, so selection changes made in this
            // dialog change the manager's own items.
            TemplateSource = UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection;
        }

        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateTemplateSource();
            if (Networks == null) return;
        }

        /// <summary>
        /// Expects TemplateSource to be filled, through Networks, before loading, because
        /// RefreshTemplatesSelection enumerates it.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Create a temporary file, temporary name and store it.

            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // Save the data to this new temporary file.

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshTemplatesSelection();

            // Resetting all the flags.

            DialogEdited = false;
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // True comes only from OK; false comes from Cancel; null covers any other close. Both
            // non-true cases roll back.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                case false:
                case null:
                    RejectChanges();
                    break;
            }
            // Deleted only after RejectChanges, which may still read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // OK closes the dialog only if at least one template is selected; otherwise the dialog
            // stays open after the error message.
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

            // Temporarily save the data to the user file.

            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is available only while there are unsaved edits.
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // Only flags the settings as modified; nothing is written here.
                UserSettingsManager.UserSetting.IsModified = true;
            }
            DialogEdited = false;
        }
        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloading the data from the user file.

                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }
            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised by bindings that notify on source updates, so any edit made through them
            // counts as a change.
            DialogEdited = true;
        }
        private bool ValidateChanges()
        {
            // For an empty TemplateSource, All returns true, so validation fails and the error box
            // is shown.
            var templateSourceIsEmpty = TemplateSource.All(t => !t.IsSelected);

            if (templateSourceIsEmpty)
            {
                MessageBox.Show
                (
                    TryFindResource("dialogOutputNoSelectionErrorText") as string,
                    TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error
                );
            }

            var valid = !templateSourceIsEmpty;

            return valid;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Gives a two-state result: false becomes true, null becomes false, and true is left
            // alone, so the value is never null afterwards.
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

        private void RefreshTemplatesSelection()
        {
            // An empty collection satisfies the first All, so the checkbox shows as checked; a mix
            // of selected and unselected templates gives the null state.
            if (TemplateSource.All(o => o.IsSelected))
            {
                checkboxSelectAllTemplates.IsChecked = true;
            }
            else if (TemplateSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllTemplates.IsChecked = false;
            }
            else
            {
                checkboxSelectAllTemplates.IsChecked = null;
            }
        }

        private void TemplateCheckbox_Click(object sender, RoutedEventArgs e)
        {
            // Each click on a single template recomputes the header checkbox state.
            RefreshTemplatesSelection();
        }

        private void checkboxSelectAllTemplates_Click(object sender, RoutedEventArgs e)
        {
            var selectAllCheckBox = checkboxSelectAllTemplates;

            ChangeSelectAllCheckBoxIsChecked(selectAllCheckBox);

            // IsChecked can no longer be null here, so this is simply true or false.
            var newCheckValue = selectAllCheckBox.IsChecked == true;

            foreach (var template in TemplateSource)
            {
                template.IsSelected = newCheckValue;
            }

            // Bulk selection changes do not go through the bindings' SourceUpdated, so the edit
            // flag is set here directly.
            DialogEdited = true;
        }
    }
}
