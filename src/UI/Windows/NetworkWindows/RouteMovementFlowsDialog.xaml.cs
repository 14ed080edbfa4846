/*
 * Lets the user choose which display options and movement classes the route-movement report
 * includes, and commits or rolls back those choices in the shared user settings. Setting Routes
 * builds the movement-class list from the classes that the given routes include. On load, the
 * current settings are saved to a temporary file as a backup. Cancel or a plain close reloads that
 * backup, and OK or Apply marks the settings modified and raises a change notification.
 * DialogEdited records whether anything changed since the last load or apply, and it gates Apply,
 * accept and reject.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteMovementFlowsDialog : AlroVex.SI.UI.Controls.GeneralPurposeModelDialog
    {
        public static readonly DependencyProperty DialogEditedProperty = System.Windows.DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteMovementFlowsDialog));
        /// <summary>
        /// The change callback rebuilds MovementClassSource each time Routes is assigned, so the
        /// class list always follows the latest set of routes.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(RouteMovementFlowsDialog), new UIPropertyMetadata(null, (s, e) => ((RouteMovementFlowsDialog)s).RoutesPropertyChanged(e)));
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>), typeof(RouteMovementFlowsDialog));

        public bool DialogEdited { get { return (bool)GetValue(DialogEditedProperty); } set { SetValue(DialogEditedProperty, value); } }
        public IEnumerable<Route> Routes { get => (IEnumerable<Route>)GetValue(RoutesProperty); set => SetValue(RoutesProperty, value); }
        public System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); set => SetValue(MovementClassSourceProperty, value); }

        /// <summary>
        /// Filled on first read of DisplayOptionSource and kept afterwards, so later changes to the
        /// settings list's membership are not picked up.
        /// </summary>
        List<Options_StandardReport> _DisplayOptionSource = null;
        /// <summary>
        /// Path of the settings backup. It is written on load and on Apply, read by RejectChanges,
        /// and deleted when the dialog closes.
        /// </summary>
        string _tempXMLFilePath;

        public List<Options_StandardReport> DisplayOptionSource
        {
            get
            {
                if (_DisplayOptionSource == null)
                    _DisplayOptionSource = new List<Options_StandardReport>(UserSettingsManager.SortedRouteMovementFlowDisplayOptions);


                return _DisplayOptionSource;
            }
        }

        /// <summary>Constructor</summary>
        public RouteMovementFlowsDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the movement-class rows from the route-movement report's class options, keeping
        /// only classes used by at least one route.
        /// </summary>
        void CreateMCSource()
        {
            var mcs = from mc in UserSettingsManager.Options_StandardReportMCs where mc.ReportID == ReportIDs.RouteMovements select mc;

            IEnumerable<int> includedRouteMovementClasses = null;
            foreach (Route route in Routes)
            {
                IEnumerable<int> rm_mcs = null;

                // Each route's summary option decides which of its included-class lists applies.
                switch (route.RouteSummaryOption)
                {
                    case SummaryOption.RouteMovementOnly:
                        rm_mcs = route.IncludedMCClassesWithAllMC;
                        break;
                    case SummaryOption.OutputOptions_SummarizeSiteResults:
                        rm_mcs = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                        break;
                    case SummaryOption.OutputOptions_SummarizeRouteMovements:
                        rm_mcs = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                        break;
                }

                // The first route seeds the set and later routes are unioned in. For example,
                // routes giving {1,3} and {3,5} produce {1,3,5}.
                if (includedRouteMovementClasses == null)
                    includedRouteMovementClasses = rm_mcs;
                else
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(rm_mcs);
            }

            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);

            // The rows keep the order of the settings options, not the sorted id order. The query
            // is only run when the ObservableCollection below copies it.
            var q = from mc in mcs
                    where includedRouteMovementClasses.Contains(mc.MC_class)
                    select mc;


            MovementClassSource = new System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>(q);
        }

        void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Routes leaves the existing class list unchanged.
            if (Routes != null) CreateMCSource();
        }

        /// <summary>Back up the user settings and refresh the select-all checkboxes</summary>
        private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // The backup is taken before any edit, so a cancel restores the settings exactly as
            // they were when the dialog opened.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            RefreshDisplayOptionSelection();
            RefreshMovementClassesSelection();
            // The dialog starts in the unedited state, so Apply is disabled and closing without
            // changes does nothing to the settings.
            DialogEdited = false;
        }

        /// <summary>Take appropriate action on window closing</summary>
        private void dialog_Closed(object sender, EventArgs e)
        {

            // A null DialogResult, such as a close from the title bar, falls to default and is
            // treated like Cancel.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }
            // The backup is deleted only here, after RejectChanges may have read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }
        #region Commands
        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // An invalid selection shows an error and keeps the dialog open.
            if (!ValidateChanges()) return;

            this.DialogResult = true;
        }
        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            
            // The backup is refreshed after applying, so a later Cancel rolls back only to the
            // applied state and not to the state at open.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are unapplied edits.
            e.CanExecute = DialogEdited;
        }
        void AcceptChanges()
        {
            // With no edits, the modified flag and notification are skipped.
            if (!DialogEdited) return;

            // The edits already live in the shared settings objects. Accepting only flags them as
            // modified and notifies listeners.
            UserSettingsManager.UserSetting.IsModified = true;
            UserSettingsManager.NotifyOptions_StandardReportMCsChanged(); 

            DialogEdited = false;
        }
        void RejectChanges()
        {
            // With no edits, the settings already match the backup, so no reload is needed.
            if (!DialogEdited) return;

            UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }
        /// <summary>Reacts to a change in the dialog's value fields</summary>
        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Any binding that writes a field back to its source counts as an edit.
            DialogEdited = true;
        }

        bool ValidateChanges()
        {
            // Enumerable.All returns true for an empty list, so an empty option or class list also
            // fails validation.
            switch (true)
            {
                case true when DisplayOptionSource.All(d => !d.IsSelected):
                case true when MovementClassSource.All(mc => !mc.IsSelected):
                    System.Windows.MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;

            }
            
            return true;

        }
        #endregion
        #region Selections

        /// <summary>
        /// Maps the select-all box's state after a click: indeterminate becomes unchecked and
        /// unchecked becomes checked, while checked is left as is.
        /// </summary>
        void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            switch (true)
            {
                case true when !selectAllChkbox.IsChecked.HasValue:
                    selectAllChkbox.IsChecked = false;
                    break;
                case true when selectAllChkbox.IsChecked == false:
                    selectAllChkbox.IsChecked = true;
                    break;
            }
        }
        void RefreshDisplayOptionSelection()
        {
            switch (true)
            {
                // With an empty list, the first case matches, so the select-all box shows as
                // checked.
                case true when DisplayOptionSource.All(o => o.IsSelected):
                    checkboxSelectAllDisplayOption.IsChecked = true;
                    break;
                case true when DisplayOptionSource.All(o => !o.IsSelected):
                    checkboxSelectAllDisplayOption.IsChecked = false;
                    break;
                default:
                    checkboxSelectAllDisplayOption.IsChecked = null;
                    break;
            }
        }
        void RefreshMovementClassesSelection()
        {
            switch (true)
            {
                // Same three-state rule as for display options: all selected is checked, none is
                // unchecked, and a mix is indeterminate.
                case true when MovementClassSource.All(o => o.IsSelected):
                    checkboxSelectAllMovementClasses.IsChecked = true;
                    break;
                case true when MovementClassSource.All(o => !o.IsSelected):
                    checkboxSelectAllMovementClasses.IsChecked = false;
                    break;
                default:
                    checkboxSelectAllMovementClasses.IsChecked = null;
                    break;
            }
        }
        /// <summary>
        /// A click on one item recomputes the select-all box from the whole list.
        /// </summary>
        private void DisplayOptionCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshDisplayOptionSelection();
        }
        private void checkboxSelectAllDisplayOption_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = (CheckBox)sender;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            //Now set all items to the new value of selectAllCheckbox
            bool newIsCheckValue = selectAllChkbox.IsChecked == true ? true : false;
            foreach (var o in DisplayOptionSource)
            {
                o.IsSelected = newIsCheckValue;
            }
            // Item changes made in code do not raise SourceUpdated, so the edit is flagged here.
            DialogEdited = true;
        }
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = (CheckBox)sender;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            //Now set all items to the new value of selectAllCheckbox
            bool newIsCheckValue = selectAllChkbox.IsChecked == true ? true : false;
            // Every listed movement class is set to the same value. Validation later rejects the
            // case where none are selected.
            foreach (var o in MovementClassSource)
            {
                o.IsSelected = newIsCheckValue;
            }
            DialogEdited = true;
        }
        #endregion
    }
}
