/*
 * Lets the user choose network report display options and report templates, with a tri-state
 * select-all box over each list. When the dialog loads it saves the current user settings to a
 * temporary file. Bindings that write back, and clicks on a select-all box, set DialogEdited. On
 * close, an OK result marks the settings modified; any other result reloads the saved file if
 * something was edited. The temporary file is deleted after either path. Apply marks the settings
 * modified and saves the file again, so a later cancel rolls back only to the applied state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkUserReportDialog : SI.UI.Controls.GeneralPurposeModelDialog
    {
        #region - Dependency properties

        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkUserReportDialog));
        public bool DialogEdited { get { return ((bool)GetValue(DialogEditedProperty)); } set { SetValue(DialogEditedProperty, value); } }

        public static readonly DependencyProperty NetworksProperty = DependencyProperty.Register("Networks", typeof(IEnumerable<SI.Data.Network>), typeof(NetworkUserReportDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkUserReportDialog)s).NetworksPropertyChanged(e)));
        public IEnumerable<SI.Data.Network> Networks { get { return ((IEnumerable<SI.Data.Network>)GetValue(NetworksProperty)); } set { SetValue(NetworksProperty, value); } }


        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_UserReportMC>), typeof(NetworkUserReportDialog));
        public ObservableCollection<Options_UserReportMC> MovementClassSource { get { return ((ObservableCollection<Options_UserReportMC>)GetValue(MovementClassSourceProperty)); } set { SetValue(MovementClassSourceProperty, value); } }

        public static readonly DependencyProperty TemplateSourceProperty = DependencyProperty.Register("TemplateSource", typeof(ObservableCollection<Data.UserReportTemplate>), typeof(NetworkUserReportDialog));
        public ObservableCollection<Data.UserReportTemplate> TemplateSource { get { return ((ObservableCollection<Data.UserReportTemplate>)GetValue(TemplateSourceProperty)); } set { SetValue(TemplateSourceProperty, value); } }

        private List<Options_UserReport>? _NetworkDisplaySource;
        /// <summary>
        /// Built once, on first access, as a new list copied from the manager's sorted options, so
        /// the select-all logic and validation all work on the same list.
        /// </summary>
        public List<Options_UserReport> NetworkDisplaySource
            => _NetworkDisplaySource ??= [.. Classes.UserSettingsManager.SortedNetworkUserReportDisplayTypeOptions];

        #endregion
        private string? _tempXMLFilePath;
        public NetworkUserReportDialog()
        {
            InitializeComponent();
        }

        private void CreateMCSource()
        {
            // Gathers the movement classes of every network, without duplicates, and keeps only
            // the report movement-class options whose option ID equals 2 and whose class is in
            // that set.
            var includedNetworkMovementClasses = Networks.SelectMany(s => s.IncludedMCClassesWithAllMC).Distinct().OrderBy(i => i);
            var source = Classes.UserSettingsManager.Options_UserReportMCs.Where(mc => mc.UserReportOptionID == 2).Where(mc => includedNetworkMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_UserReportMC>(source);
        }

        private void CreateTemplateSource()
        {
            TemplateSource = Classes.UserReportTemplateManager.Instance.DataContainer.NetworkUserReportTemplateObservableCollection;
        }
        private void NetworksPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Networks value leaves TemplateSource as it was.
            if (Networks == null) return;
            CreateTemplateSource();

        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be written before anything can be edited, because RejectChanges
            // restores from this file and Apply overwrites it.
            _tempXMLFilePath = Classes.TempFilesManager.AllocateTransitoryTempFile();
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshCheckboxSelectAllNetworkDisplay();
            RefreshTemplatesSelection();

            #region Unmark changes made in the dialog when it is opened

            /// This indicator is used by <see cref=" ValidateChanges()"/> and <see cref=" AcceptChanges()"/>, so we need to initialise it here.
            DialogEdited = false;

            #endregion
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null DialogResult, as when the window is closed without OK or Cancel, takes the
            // default branch and rolls back like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            // Deleted only after the accept or reject step, since RejectChanges still reads the
            // file.
            Classes.TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath!);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Failed validation leaves DialogResult unset, so the dialog stays open.
            if (!ValidateChanges()) return;
            DialogResult = true;
        }
        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-saving moves the rollback point: a later Cancel restores the settings as applied
            // here, not as they were when the dialog opened.
            Classes.UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath!);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while unapplied edits exist; AcceptChanges clears the flag,
            // which disables it again.
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            // This only raises IsModified and never clears it, so an OK without edits leaves the
            // global flag as it was.
            if (DialogEdited) Classes.UserSettingsManager.UserSetting.IsModified = true;
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited) // Reload settings from file only if they have changed
                Classes.UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath!);

            #region Unmark changes made in the dialog

            DialogEdited = false;

            #endregion
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            #region Mark that changes made in the dialog

            // WPF raises SourceUpdated only for bindings that notify on source update, so this
            // handler catches edits made through those bindings. The select-all handlers set the
            // flag themselves.
            DialogEdited = true;

            #endregion
        }

        private bool ValidateChanges()
        {
            // Requires at least one selected display option and one selected template. An empty
            // list also fails, because All returns true for an empty sequence.
            if ((NetworkDisplaySource.All(n => !n.IsSelected)) || (TemplateSource.All(t => !t.IsSelected)))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps null to false and false to true and leaves true alone. Afterwards the box is
            // true or false in every case, so the caller's switch always applies the value. For
            // example, a box reaching here as null ends as false, which deselects every item.
            switch (selectAllChkbox.IsChecked)
            {
                case null: selectAllChkbox.IsChecked = false; break;
                case false: selectAllChkbox.IsChecked = true; break;
            }
        }

        private void RefreshCheckboxSelectAllNetworkDisplay()
        {
            // Checked when every option is selected, unchecked when none is, indeterminate for a
            // mix. For example, 2 of 5 selected gives null. An empty list counts as all selected
            // and gives true.
            checkboxSelectAllNetworkDisplay.IsChecked = NetworkDisplaySource.All(o => o.IsSelected) ? true
                : NetworkDisplaySource.All(o => !o.IsSelected) ? false
                : null;

        }
        private void NetworkDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshCheckboxSelectAllNetworkDisplay();
        }

        private void checkboxSelectAllNetworkDisplay_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllNetworkDisplay;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            var isChecked = selectAllChkbox.IsChecked;

            switch (isChecked)
            {
                case true:
                case false:
                    // The cast is safe because the switch admits only true and false. Editing the
                    // items directly bypasses the bindings, so DialogEdited is set here by hand.
                    foreach (var report in NetworkDisplaySource) report.IsSelected = (bool)isChecked;
                    DialogEdited = true;
                    break;
            }
        }

        private void RefreshTemplatesSelection()
        {
            // Uses the same tri-state rule as the display options box, applied to the template
            // list.
            checkboxSelectAllTemplates.IsChecked = TemplateSource.All(o => o.IsSelected) ? true
                : TemplateSource.All(o => !o.IsSelected) ? false
                : null;
        }
        private void TemplateCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshTemplatesSelection();
        }

        private void checkboxSelectAllTemplates_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllTemplates;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            var isChecked = selectAllChkbox.IsChecked;

            switch (isChecked)
            {
                case true:
                case false:
                    // Sets IsSelected on every template, and then marks the dialog edited by hand,
                    // as in the display options handler.
                    foreach (var report in TemplateSource) report.IsSelected = (bool)isChecked;
                    DialogEdited = true;
                    break;
            }
        }
    }
}
