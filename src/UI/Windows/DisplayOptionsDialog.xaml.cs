/*
 * A modal dialog in which the user edits which displays, tables, summaries, footnotes and legends
 * are visible, working directly on the objects held by UserSettingsManager. On load it writes the
 * current settings to a temporary file as a snapshot. Apply and OK accept the edits; Cancel, or
 * closing without OK, reloads the snapshot if anything was edited. Select-all checkboxes are kept
 * three-state against their item lists. Clicking a fragment checkbox copies its flags to linked
 * reports through RefreshOutputDisplaysSelection, which then recomputes each shown report's state.
 */
namespace AlroVex.SI.UI.Windows
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;

    public partial class DisplayOptionsDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Backing store for DialogEdited, registered without metadata, so its default is false and
        /// no change callback runs.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DialogEditedProperty =
            System.Windows.DependencyProperty.Register(
                "DialogEdited", typeof(bool), typeof(DisplayOptionsDialog), null);

        /// <summary>
        /// Snapshot path. It is written on load and again after each Apply, read back by
        /// RejectChanges, and deleted in dialog_Closed.
        /// </summary>
        private string
            _tempXMLFilePath;

        public DisplayOptionsDialog()
        {
            InitializeComponent();
        }

        public IEnumerable<StandardReportSetting>
            DisplaySource
        {
            get
            {
                // Maps each shown report ID to its position in the list. For example, 201 sorts
                // first at 0 and 122 sorts last at 20. Every ID the Where below keeps must have an
                // entry here, or the OrderBy throws KeyNotFoundException when the query is
                // enumerated.
                Dictionary<int,int> fragmentOrderDict = new Dictionary<int, int>()
                {
                    { 201, 0},
                    { 301, 1},
                    { 402, 2},
                    { 130, 3},
                    { 409, 4},
                    { 403, 5},
                    { 410, 6},
                    { 412, 7},
                    { 404, 8},
                    { 205, 9},
                    { 106, 10},
                    { 206, 11},
                    { 110, 12},
                    { 133, 13},
                    { 208, 14},
                    { 105, 15},
                    { 207, 16},
                    { 102, 17},
                    { 306, 18},
                    { 411, 19},
                    { 122, 20}
                };


                // The query is deferred and a new one is built on each get, so every enumeration
                // re-reads the current settings. The filter and the dictionary each list the same
                // 21 IDs.
                return UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 306 || s.ReportID == 207 || s.ReportID == 411 || s.ReportID == 122 || s.ReportID == 130 || s.ReportID == 105 || s.ReportID == 206 || s.ReportID == 110 || s.ReportID == 133 || s.ReportID == 205 || s.ReportID == 208 || s.ReportID == 404 || s.ReportID == 201 || s.ReportID == 403 || s.ReportID == 409 || s.ReportID == 410 || s.ReportID == 412 || s.ReportID == 402 || s.ReportID == 301 || s.ReportID == 102 || s.ReportID == 106).OrderBy(s => fragmentOrderDict[s.ReportID]);
            }
        }

        public IEnumerable<Options_ApproachDisplay>
            ApproachDisplaySource
        {
            get
            {
                // Returned as is, so toggling Visible on these items changes the user settings
                // directly.
                return UserSettingsManager.SortedOptions_ApproachDisplays;
            }
        }

        public IEnumerable<Options_MovementDisplay>
            MovementDisplaySource
        {
            get
            {
                // Entries whose resource name is null are dropped, so the refresh, select-all and
                // validation code neither counts nor changes them.
                return UserSettingsManager.SortedOptions_MovementDisplays.Where(md => md.ResMovDisplay.Resource_name != null);
            }
        }

        public IEnumerable<Options_LaneDisplay>
            LaneDisplaySource
        {
            get
            {
                return UserSettingsManager.SortedOptions_LaneDisplays;
            }
        }

        public IEnumerable<Options_AssignODTripDisplay>
            TripDisplaySource
        {
            get
            {
                return UserSettingsManager.SortedOptions_AssignODTripDisplay;
            }
        }

        /// <summary>
        /// Set true by binding source updates and by the bulk visibility actions. It enables Apply
        /// and decides whether AcceptChanges marks the settings modified and whether RejectChanges
        /// reloads the snapshot.
        /// </summary>
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        #region " Dialog events "

        private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The snapshot must be written before any edit so that RejectChanges can bring back
            // the state the dialog opened with.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Sets each select-all checkbox to checked, unchecked or indeterminate from the items
            // as loaded.
            RefreshApproachDisplaySelection();
            RefreshMovementDisplaySelection();
            RefreshLaneDisplaySelection();
            RefreshTripDisplaySelection();

            ApplyListboxGroupings();

            // Cleared last, so the dialog opens in the unedited state.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // OK sets DialogResult to true; Cancel sets it to false, and closing by other means
            // leaves it unset, which also goes to RejectChanges.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // Runs after RejectChanges, which may still need to read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Groups the movement-display list by MovementDisplayGroup_id in the default view of its
        /// items source. It is called once, from Loaded, since each call adds another grouping
        /// level.
        /// </summary>
        private void ApplyListboxGroupings()
        {
            System.Windows.Data.CollectionView view = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(lbMovDisplay.ItemsSource);
            System.Windows.Data.PropertyGroupDescription groupDescription = new System.Windows.Data.PropertyGroupDescription("MovementDisplayGroup_id");
            view.GroupDescriptions.Add(groupDescription);
        }

        #endregion

        #region " Command events "

        // OK
        private void commandOk_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            // ValidateSelection can also switch on fallback entries before it returns true.
            if (!ValidateSelection())
                return;

            // In WPF, setting DialogResult on a window shown as a dialog closes it, so
            // dialog_Closed then calls AcceptChanges.
            DialogResult = true;
        }

        // Apply

        private void commandApply_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (!ValidateSelection())
                return;

            AcceptChanges();
            // Taking a fresh snapshot after accepting means a later Cancel reverts only edits made
            // after this Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            // Apply stays disabled until an edit is recorded and is disabled again when
            // AcceptChanges clears the flag.
            e.CanExecute = DialogEdited;
        }

        // Cancel

        private void commandCancel_Executed(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        #endregion

        #region " Implementation "

        private void AcceptChanges()
        {
            // The settings are marked modified only when something was edited, but listeners are
            // notified on every accept.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }

            UserSettingsManager.NotifyStandardReportSettingsChanged();
            // Clearing the flag keeps a later close without new edits from reloading the snapshot.
            DialogEdited = false;
        }

        private bool ValidateSelection()
        {
            // Instead of rejecting an empty selection, each option list falls back to one fixed
            // entry: ID 4 for approach, movement and lane displays. These automatic changes do not
            // set DialogEdited.
            if (!ApproachDisplaySource.Any(d => d.Visible))
                ApproachDisplaySource.FirstOrDefault(s => s.ApproachDisplay_id == 4).Visible = true;

            if (!MovementDisplaySource.Any(d => d.Visible))
                MovementDisplaySource.FirstOrDefault(s => s.MovementDisplay_id == 4).Visible = true;

            if (!LaneDisplaySource.Any(d => d.Visible))
                LaneDisplaySource.FirstOrDefault(s => s.LaneDisplay_id == 4).Visible = true;

            // Trip displays fall back to the entry with ODPerformance_id 1.
            if (!TripDisplaySource.Any(d => d.Visible))
                TripDisplaySource.FirstOrDefault(s => s.ODPerformance_id == 1).Visible = true;

            // Reports 122, 201, 301 and 402 are checked in turn. Visible is nullable, and only an
            // exact false fails; null, meaning some fragments are shown, passes. For example, if
            // report 201 has two of its three fragments hidden, it is null and OK proceeds; if all
            // three are hidden, it is false and this message stops OK and Apply.
            if (DisplaySource.FirstOrDefault(d => d.ReportID == 122) != null && DisplaySource.FirstOrDefault(d => d.ReportID == 122).Visible == false)
            {
                System.Windows.MessageBox.Show("Please ensure all Displays have at least 1 visible Table", "Invalid Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            if (DisplaySource.FirstOrDefault(d => d.ReportID == 201) != null && DisplaySource.FirstOrDefault(d => d.ReportID == 201).Visible == false)
            {
                System.Windows.MessageBox.Show("Please ensure all Displays have at least 1 visible Table", "Invalid Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            if (DisplaySource.FirstOrDefault(d => d.ReportID == 301) != null && DisplaySource.FirstOrDefault(d => d.ReportID == 301).Visible == false)
            {
                System.Windows.MessageBox.Show("Please ensure all Displays have at least 1 visible Table", "Invalid Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            if (DisplaySource.FirstOrDefault(d => d.ReportID == 402) != null && DisplaySource.FirstOrDefault(d => d.ReportID == 402).Visible == false)
            {
                System.Windows.MessageBox.Show("Please ensure all Displays have at least 1 visible Table", "Invalid Data", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void RejectChanges()
        {
            // Reloads only when something was edited. The file holds the state from load or from
            // the last Apply.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        /// <summary>
        /// Raised by bindings that notify on source update, so any edit made through those bindings
        /// marks the dialog as edited.
        /// </summary>
        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        // Indeterminate becomes unchecked, unchecked becomes checked, checked stays checked.
        private void
            ChangeSelectAllCheckBoxIsChecked
            (
            CheckBox selectAllChkbox
            )
        {
            // Because null becomes false and false becomes true, callers reading IsChecked
            // afterwards always get true or false.
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        /// <summary>
        /// Uses the same null to false and false to true step as the helper above, then gives every
        /// passed fragment the resulting value. For example, a header box at null ends unchecked
        /// and hides all fragments. It does not set DialogEdited; the caller does.
        /// </summary>
        private void
            ChangeAllFragmentsVisibility
            (
            IEnumerable<StandardReportFragmentSetting> fragmentSettings,
            CheckBox selectAllChk
            )
        {
            bool
                visible;

            switch (selectAllChk.IsChecked)
            {
                case null:
                    selectAllChk.IsChecked = false;
                    break;
                case false:
                    selectAllChk.IsChecked = true;
                    break;
            }

            // After the switch, IsChecked can only be true or false.
            visible = selectAllChk.IsChecked == true;

            foreach (StandardReportFragmentSetting frag in fragmentSettings)
                frag.Visible = visible;
        }

        /// <summary>
        /// Visible is changed only on reports and fragments whose ReportID is 122, 201, 301 or 402.
        /// Summary, footnotes and legend flags are set on every fragment of every passed report
        /// that has them. DialogEdited is set only when a value actually changes.
        /// </summary>
        private void
            ChangeAllReportsVisibility
            (
            IEnumerable<StandardReportSetting> reportSettings,
            bool visible
            )
        {
            foreach (StandardReportSetting report in reportSettings)
            {
                if (report.ReportID == 122 || report.ReportID == 201 || report.ReportID == 301 || report.ReportID == 402)
                {
                    if (report.Visible != visible)
                    {
                        report.Visible = visible;
                        DialogEdited = true;
                    }
                }

                foreach (var frag in report.StandardReportFragmentSettings)
                {
                    if (frag.ReportID == 122 || frag.ReportID == 201 || frag.ReportID == 301 || frag.ReportID == 402)
                    {
                        if (frag.Visible != visible)
                        {
                            frag.Visible = visible;
                            DialogEdited = true;
                        }
                    }

                    // A fragment without a summary, footnotes or legend keeps those flags
                    // untouched.
                    if (frag.HasSummary && frag.SummaryVisible != visible)
                    {
                        frag.SummaryVisible = visible;
                        DialogEdited = true;
                    }

                    if (frag.HasFootnotes && frag.FootnotesVisible != visible)
                    {
                        frag.FootnotesVisible = visible;
                        DialogEdited = true;
                    }

                    if (frag.HasLegend && frag.LegendVisible != visible)
                    {
                        frag.LegendVisible = visible;
                        DialogEdited = true;
                    }
                }
            }

        }

        /// <summary>
        /// All returns true on an empty sequence, so an empty approach list shows the select-all
        /// box as checked.
        /// </summary>
        private void
            RefreshApproachDisplaySelection()
        {
            if (ApproachDisplaySource.All(o => o.Visible))
            {
                checkboxSelectAllApproachDisplays.IsChecked = true;
                return;
            }

            if (ApproachDisplaySource.All(o => !o.Visible))
            {
                checkboxSelectAllApproachDisplays.IsChecked = false;
                return;
            }

            // Reached only when the list holds both visible and hidden entries.
            checkboxSelectAllApproachDisplays.IsChecked = null;
        }

        private void
            checkboxApproachDisplay_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            RefreshApproachDisplaySelection();
        }

        private void
            checkboxSelectAllApproachDisplays_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            CheckBox
                selectAllChkbox = (CheckBox)sender;

            // Whatever state the click left the box in, the helper moves null to false and false
            // to true. Every item then gets the resulting value, and DialogEdited is set even if
            // no item changed.
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            bool
                state = selectAllChkbox.IsChecked == true;

            foreach (var o in ApproachDisplaySource)
                o.Visible = state;

            DialogEdited = true;
        }

        private void
            RefreshMovementDisplaySelection()
        {
            // Holds the query, not a list, so each All below filters the settings again.
            var source = MovementDisplaySource;

            if (source.All(o => o.Visible))
            {
                checkboxSelectAllMovementDisplays.IsChecked = true;
                return;
            }

            if (source.All(o => !o.Visible))
            {
                checkboxSelectAllMovementDisplays.IsChecked = false;
                return;
            }

            checkboxSelectAllMovementDisplays.IsChecked = null;
        }

        private void
            MovementDisplayCheckbox_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            RefreshMovementDisplaySelection();
        }

        private void
            checkboxSelectAllMovementDisplays_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            CheckBox
                selectAllChkbox = (CheckBox)sender;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool
                state = selectAllChkbox.IsChecked == true;

            // Only the filtered entries with a resource name are changed.
            foreach (var o in MovementDisplaySource)
                o.Visible = state;

            DialogEdited = true;
        }

        /// <summary>
        /// Same three-state rule as the approach list: all visible is checked, none visible is
        /// unchecked, and a mix is indeterminate.
        /// </summary>
        private void
            RefreshLaneDisplaySelection()
        {
            if (LaneDisplaySource.All(o => o.Visible))
            {
                checkboxSelectAllLaneDisplays.IsChecked = true;
                return;
            }

            if (LaneDisplaySource.All(o => !o.Visible))
            {
                checkboxSelectAllLaneDisplays.IsChecked = false;
                return;
            }

            checkboxSelectAllLaneDisplays.IsChecked = null;
        }

        private void
            LaneDisplayCheckbox_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            RefreshLaneDisplaySelection();
        }

        private void
            checkboxSelectAllLaneDisplays_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            CheckBox
                selectAllChkbox = (CheckBox)sender;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool
                state = selectAllChkbox.IsChecked == true;

            foreach (var o in LaneDisplaySource)
                o.Visible = state;

            DialogEdited = true;
        }

        /// <summary>
        /// Same three-state rule, applied to the trip displays and their select-all box.
        /// </summary>
        private void
            RefreshTripDisplaySelection()
        {
            if (TripDisplaySource.All(o => o.Visible))
            {
                checkboxSelectAllTripDisplays.IsChecked = true;
                return;
            }

            if (TripDisplaySource.All(o => !o.Visible))
            {
                checkboxSelectAllTripDisplays.IsChecked = false;
                return;
            }

            checkboxSelectAllTripDisplays.IsChecked = null;
        }

        private void
            TripDisplayCheckbox_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            RefreshTripDisplaySelection();
        }

        private void
            checkboxSelectAllTripDisplays_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            CheckBox
                selectAllChkbox = (CheckBox)sender;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool
                state = selectAllChkbox.IsChecked == true;

            foreach (var o in TripDisplaySource)
                o.Visible = state;

            DialogEdited = true;
        }

        /// <summary>
        /// Copies the clicked fragment's flags to fragments of linked reports, many of which are
        /// not in DisplaySource. For example, a fragment of report 206 sends its FootnotesVisible
        /// to every fragment of reports 128, 206 and 311. Then it recomputes the state of every
        /// shown report. It does not set DialogEdited itself.
        /// </summary>
        private void
            RefreshOutputDisplaysSelection
            (
            StandardReportFragmentSetting dataContext
            )
        {
            // The two fragment-ID blocks and the report 102 block are separate ifs, so they run
            // independently of the else-if chain that starts at report 105.
            if (dataContext.ReportFragmentID == 12201)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 122 || s.ReportID == 211))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        if (fragment.ReportFragmentID == 12201 || fragment.ReportFragmentID == 21101)
                        {
                            fragment.Visible = dataContext.Visible;
                            fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        }
            }

            if (dataContext.ReportFragmentID == 12202)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 122 || s.ReportID == 211))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        if (fragment.ReportFragmentID == 12202 || fragment.ReportFragmentID == 21102)
                        {
                            fragment.Visible = dataContext.Visible;
                            fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        }
            }

            // Report 102 shares its footnotes and summary flags across all of its own fragments.
            if (dataContext.ReportID == 102)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 102))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                    {
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        fragment.SummaryVisible = dataContext.SummaryVisible;
                    }
            }

            // Only one branch of this chain runs, chosen by the clicked fragment's ReportID.
            if (dataContext.ReportID == 105)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 105 || s.ReportID == 213 || s.ReportID == 309 || s.ReportID == 409))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                    {
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        fragment.LegendVisible = dataContext.LegendVisible;
                    }
            }
            else if (dataContext.ReportID == 106)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 106 || s.ReportID == 204 || s.ReportID == 305 || s.ReportID == 408))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                    {
                        fragment.SummaryVisible = dataContext.SummaryVisible;
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        fragment.LegendVisible = dataContext.LegendVisible;
                    }
            }
            else if (dataContext.ReportID == 130)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 130 || s.ReportID == 203 || s.ReportID == 304 || s.ReportID == 407))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                    {
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
                        fragment.LegendVisible = dataContext.LegendVisible;
                    }
            }
            else if (dataContext.ReportID == 133)
            {
                // For report 133, only reports 217 and 312 are written; report 133's own fragments
                // are not.
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 217 || s.ReportID == 312))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
            }
            else if (dataContext.ReportID == 205)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 205 || s.ReportID == 310))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
            }
            else if (dataContext.ReportID == 206)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 128 || s.ReportID == 206 || s.ReportID == 311))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
            }
            else if (dataContext.ReportID == 207)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 129 || s.ReportID == 207 || s.ReportID == 307))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
            }
            else if (dataContext.ReportID == 208)
            {
                foreach (StandardReportSetting report in UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 208 || s.ReportID == 308))
                    foreach (StandardReportFragmentSetting fragment in report.StandardReportFragmentSettings)
                        fragment.FootnotesVisible = dataContext.FootnotesVisible;
            }
            else if (dataContext.ReportID == 409)
            {
                // Only the first report with ID 409 is changed, and its summary flag is copied
                // from the clicked fragment.
                foreach (StandardReportFragmentSetting fragment in UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 409).StandardReportFragmentSettings)
                    fragment.SummaryVisible = dataContext.SummaryVisible;
            }

            // For reports 122, 201, 301 and 402, Visible becomes true when all fragments are
            // visible, false when none are, and null for a mix. Every other shown report is set to
            // null.
            foreach (StandardReportSetting report in DisplaySource)
            {
                bool
                    isRequiredReport = report.ReportID == 122 || report.ReportID == 201 || report.ReportID == 301 || report.ReportID == 402;

                if (isRequiredReport && report.StandardReportFragmentSettings.All(o => o.Visible))
                    report.Visible = true;
                else if (isRequiredReport && report.StandardReportFragmentSettings.All(o => !o.Visible))
                    report.Visible = false;
                else
                    report.Visible = null;
            }
        }

        /// <summary>
        /// Each of the four click handlers requires the checkbox's DataContext to be a
        /// StandardReportFragmentSetting and passes it on unchanged.
        /// </summary>
        private void TableElementCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StandardReportFragmentSetting dataContext = (sender as CheckBox).DataContext as StandardReportFragmentSetting;

            RefreshOutputDisplaysSelection(dataContext);
        }

        private void SummaryCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StandardReportFragmentSetting dataContext = (sender as CheckBox).DataContext as StandardReportFragmentSetting;

            RefreshOutputDisplaysSelection(dataContext);
        }

        private void FootnotesCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StandardReportFragmentSetting dataContext = (sender as CheckBox).DataContext as StandardReportFragmentSetting;

            RefreshOutputDisplaysSelection(dataContext);
        }

        private void LegendCheckbox_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            StandardReportFragmentSetting dataContext = (sender as CheckBox).DataContext as StandardReportFragmentSetting;

            RefreshOutputDisplaysSelection(dataContext);
        }

        private void
            SiteHeaderCheckbox_Click
            (
            object sender,
            System.Windows.RoutedEventArgs e
            )
        {
            CheckBox
                selectAllChkbox = sender as CheckBox;

            // Tag must hold a boxed int, and DisplaySource must contain a report with that ID.
            int reportID = (int)selectAllChkbox.Tag;
            var reportSetting = DisplaySource.FirstOrDefault(r => r.ReportID == reportID);
            // Steps the header box from null to false or from false to true, and then applies the
            // result to all of that report's fragments.
            ChangeAllFragmentsVisibility(reportSetting.StandardReportFragmentSettings, selectAllChkbox);

            DialogEdited = true;
        }

        #endregion

        private void btnSiteCollapse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Button collapseButton = sender as Button;
            // A Tag of "collapse" collapses every top-level node and any other Tag expands them.
            // Each item needs a generated container for this to work.
            foreach (var item in treeSiteOutput.Items)
                ((treeSiteOutput.ItemContainerGenerator.ContainerFromItem(item) as System.Windows.Controls.TreeViewItem)).IsExpanded = !(collapseButton.Tag.ToString() == "collapse");
        }

        private void btnSiteSelectAll_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A Tag of "selectAll" shows everything; any other Tag hides everything.
            bool visible = (sender as Button).Tag.ToString() == "selectAll" ? true : false;

            // Changes Visible only on the four required reports and their fragments, along with
            // every fragment's summary, footnotes and legend flags, and records an edit only if
            // something changed.
            ChangeAllReportsVisibility(DisplaySource, visible);

            // Carries the new flags to the linked reports that are not shown in the tree. A
            // fragment without summary, footnotes or legend keeps its old flags, so it is skipped,
            // or it would copy them over the linked fragments.
            foreach (StandardReportSetting report in DisplaySource.ToList())
                foreach (StandardReportFragmentSetting frag in report.StandardReportFragmentSettings.Where(f => f.HasSummary || f.HasFootnotes || f.HasLegend))
                    RefreshOutputDisplaysSelection(frag);
        }
    }
}
