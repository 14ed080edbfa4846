/*
 * Shows a dialog where the user picks movement classes and display options for the per-site
 * network movement flow report, editing the shared user settings objects in place. When the dialog
 * loads, it saves the current user settings to a transitory temp file as a snapshot. OK and Apply
 * mark the settings modified and send a change notification. Cancel, or closing without a true
 * result, reloads the snapshot if anything was edited. Apply also takes a new snapshot, so a later
 * cancel rolls back only to the last applied state. Each select-all checkbox is kept in
 * three-state sync with its list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System.Windows.Data;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkSiteMovementFlowsDialog : GeneralPurposeModelDialog
    {
        #region Properties
        /// <summary>
        /// Set by binding source updates and select-all clicks, and cleared after accept or reject.
        /// It enables Apply and decides whether AcceptChanges and RejectChanges do anything.
        /// </summary>
        public bool DialogEdited { 
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(NetworkSiteMovementFlowsDialog), null);

        public IEnumerable<Site> Sites { 
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }
        /// <summary>
        /// The change callback rebuilds MovementClassSource only when Sites is non-null.
        /// dialog_Loaded and ValidateChanges enumerate that collection, so Sites is expected to be
        /// assigned before the dialog loads.
        /// </summary>
        public static readonly DependencyProperty SitesProperty =
            DependencyProperty.Register("Sites", typeof(IEnumerable<Site>), typeof(NetworkSiteMovementFlowsDialog), new UIPropertyMetadata(null, (s, e) => ((NetworkSiteMovementFlowsDialog) s).SitesPropertyChanged(e)));

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>) GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }
        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(NetworkSiteMovementFlowsDialog), null);
        
        private List<Options_StandardReport> _DisplayOptionSource;
        public List<Options_StandardReport> DisplayOptionSource
        {
            // Built on first read and cached. The list is new, but it holds the same option
            // objects as UserSettingsManager, so checking an option changes the live settings
            // directly. That is why cancelling has to reload from the snapshot file.
            get { return _DisplayOptionSource ?? (_DisplayOptionSource = UserSettingsManager.SortedNetworkSiteMovementFlowDisplayOptions.ToList()); }
        }
        #endregion
        
        #region Events
        public NetworkSiteMovementFlowsDialog()
        {
            InitializeComponent();
        }
        private void CreateMCSource() 
        {
            // Gathers every MC_class used by any site, removes duplicates and sorts them. For
            // example, sites with classes {2,1} and {1,3} give 1,2,3. The options are then limited
            // to this report type and to those classes. They stay in the order of the settings
            // list, not this sorted set.
            var includedSiteMovementClasses = Sites.SelectMany(s => s.IncludedMovementClassesWithAllMC.Select(mc => mc.MC_class)).Distinct().OrderBy(i => i);
            MovementClassSource =
                new ObservableCollection<Options_StandardReportMC>(
                    UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == (int)Options_StandardReportTypes.NETWORKMOVEMENTBYSITE)
                    .Where(mc => includedSiteMovementClasses.Contains(mc.MC_class)));
        }
        private void SitesPropertyChanged(DependencyPropertyChangedEventArgs e) 
        {
            if (Sites is not null)
                CreateMCSource();
        }
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken before any edits are possible, so RejectChanges can restore
            // exactly this state.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshDisplayOptionSelection();
            RefreshMovementClassesSelection();
            // Reset after the refresh calls, so the dialog starts with no edits recorded and Apply
            // disabled.
            DialogEdited = false;
        }
        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // DialogResult is nullable. Closing the window without OK or Cancel leaves it null,
            // which falls to the default branch and rejects.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            // Deleted only after RejectChanges, because RejectChanges may still need to read this
            // file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // If validation fails, DialogResult stays unset and the dialog remains open for
            // correction.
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
            // Replaces the snapshot so a later Cancel keeps the changes already applied.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }
        private void AcceptChanges()
        {
            // The data has already been changed through the bindings. This only flags the settings
            // as modified and notifies listeners, and it does so only when something was edited.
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
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            DialogEdited = false;
        }
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }
        private bool ValidateChanges()
        {
            // At least one item in each list must be selected. All returns true on an empty list,
            // so if the sites share no movement classes, validation always fails here.
            if (MovementClassSource.All(mc => !mc.IsSelected)) 
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            if (DisplayOptionSource.All(d => !d.IsSelected)) 
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox) 
        {
            // Turns false into true and an indeterminate null into false, and leaves true
            // unchanged. Callers then treat only true as checked.
            switch (selectAllChkbox.IsChecked)
            {
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
                default:
                    break;
            }
        }
        #region Display option selection events
        private void RefreshDisplayOptionSelection()
        {
            // The loop body runs once, because every branch breaks. If all items are selected the
            // box becomes true, if none it becomes false, and a mix gives null. An empty list
            // counts as all selected.
            while(true)
            {
                if (DisplayOptionSource.All(o => o.IsSelected))
                {
                    checkboxSelectAllDisplayOption.IsChecked = true;
                    break;
                }
                else if (DisplayOptionSource.All(o => !o.IsSelected))
                {
                    checkboxSelectAllDisplayOption.IsChecked = false;
                    break;
                }
                else 
                {
                    checkboxSelectAllDisplayOption.IsChecked = null;
                    break;
                }
            }
        }
        private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshDisplayOptionSelection();
        }
        private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllDisplayOption);
            var isChecked = checkboxSelectAllDisplayOption.IsChecked == true;
            // Applies the resolved state to every option. The dialog is then marked edited
            // directly, since Apply and the accept/reject logic depend on that flag.
            foreach (var i in DisplayOptionSource) i.IsSelected = isChecked;
            DialogEdited = true;
        }
        #endregion
        #region Movement classes selection events
        private void RefreshMovementClassesSelection()
        {
            while (true)
            {
                if (MovementClassSource.All(o => o.IsSelected))
                {
                    checkboxSelectAllMovementClasses.IsChecked = true;
                    break;
                }
                else if (MovementClassSource.All(o => !o.IsSelected))
                {
                    checkboxSelectAllMovementClasses.IsChecked = false;
                    break;
                }
                else
                {
                    checkboxSelectAllMovementClasses.IsChecked = null;
                    break;
                }
            }
        }
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }
        /// <summary>
        /// Works like the display-option select-all, but for the movement classes built from Sites.
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(checkboxSelectAllMovementClasses);
            var isChecked = checkboxSelectAllMovementClasses.IsChecked == true;
            foreach (var mc in MovementClassSource) mc.IsSelected = isChecked;
            DialogEdited = true;
        }
        #endregion
        #endregion

        /// <summary>
        /// Set in dialog_Loaded. Apply rewrites it, RejectChanges reads it, and dialog_Closed
        /// deletes it.
        /// </summary>
        string _tempXMLFilePath;
    }
}
