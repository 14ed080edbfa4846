/*
 * A modal dialog that lets the user show or hide the summary, footnotes and legend of report
 * fragments, and apply, accept or cancel those edits. On load it saves the current user settings
 * to a temporary file as a snapshot. Apply and OK keep the edits and notify listeners, while
 * Cancel or closing the window reloads the snapshot if anything was edited. Apply also overwrites
 * the snapshot, so a later Cancel returns to the last applied state rather than to the state at
 * opening. Checkbox and button handlers change the settings objects directly, and edits to a shown
 * report are copied to the linked reports that share its display choices.
 */
namespace AlroVex.SI.UI.Windows
{
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for CustomiseDisplaysDialog.xaml
    /// </summary>
    public partial class CustomiseDisplaysDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Registered with no metadata, so it defaults to false. It tracks whether anything has
        /// changed since the last snapshot, and it enables Apply through commandApply_CanExecute.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(CustomiseDisplaysDialog), null);

        /// <summary>
        /// Holds the path of the temporary snapshot. It is set on load, rewritten by Apply, read by
        /// RejectChanges and deleted on close.
        /// </summary>
        private string _tempXMLFilePath;

        public CustomiseDisplaysDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Filters the shared settings to a fixed list of ten report IDs. The query is lazy, so
        /// each read filters the current UserSettingsManager collection again.
        /// </summary>
        public IEnumerable<StandardReportSetting> ReportSource
        {
            get
            {
                return UserSettingsManager.StandardReportSettings
                                            .Where(s => s.ReportID == 208
                                                        || s.ReportID == 105 || s.ReportID == 205
                                                        || s.ReportID == 106 || s.ReportID == 206
                                                        || s.ReportID == 130
                                                        || s.ReportID == 207 || s.ReportID == 306
                                                        || s.ReportID == 102
                                                        || s.ReportID == 110);
            }
        }

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be taken before any edit so that RejectChanges can restore the
            // settings as they were when the dialog opened.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // A null result, as when the window is closed without OK or Cancel, is treated like
            // Cancel, so unconfirmed edits are rolled back.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                case false:
                case null:
                    RejectChanges();
                    break;
                default:
                    break;
            }

            // The temporary file is removed after either branch, because the snapshot is no longer
            // needed once the dialog is closed.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
            {
                return;
            }

            // Setting DialogResult closes the dialog, and dialog_Closed then calls AcceptChanges.
            DialogResult = true;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
            {
                return;
            }

            // AcceptChanges clears DialogEdited before the new snapshot is written. For example,
            // if the user edits, applies and then cancels with no further edits, RejectChanges
            // sees false and skips the reload, which is correct because the settings already match
            // the snapshot.
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply stays disabled until an edit sets DialogEdited, and it is disabled again after
            // each accept.
            e.CanExecute = DialogEdited;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private bool ValidateChanges()
        {
            return true;
        }

        private void AcceptChanges()
        {
            // The user settings are only marked as modified when there was an edit. Listeners are
            // notified either way.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }

            UserSettingsManager.NotifyStandardReportSettingsChanged();
            // Clearing the flag disables Apply and stops a later reject from reloading a snapshot
            // that matches the current settings.
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloading from the snapshot replaces the in-memory settings. It is skipped when
                // nothing was edited, so unchanged settings are not read back from disk.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised by bindings that report source updates, so an edit made through a bound
            // control marks the dialog as edited.
            DialogEdited = true;
        }

        /// <summary>
        /// Steps the header checkbox by hand: indeterminate becomes unchecked, unchecked becomes
        /// checked, and checked stays checked. Every fragment's Visible is then set to the result.
        /// For example, null becomes false and hides all fragments. The method does not set
        /// DialogEdited itself; the caller does.
        /// </summary>
        private void ChangeAllFragmentsVisibility(IEnumerable<StandardReportFragmentSetting> fragmentSettings, CheckBox selectAllChk)
        {
            if (!selectAllChk.IsChecked.HasValue)
            {
                selectAllChk.IsChecked = false;
            }
            else if (selectAllChk.IsChecked == false)
            {
                selectAllChk.IsChecked = true;
            }

            bool visible = false;
            if (selectAllChk.IsChecked == true)
            {
                visible = true;
            }

            foreach (StandardReportFragmentSetting setting in fragmentSettings)
            {
                setting.Visible = visible;
            }
        }

        /// <summary>
        /// Sets summary, footnotes and legend on every fragment of the given reports, but only for
        /// the parts a fragment has. DialogEdited is set only when a flag actually changes, so
        /// selecting all when everything is already visible leaves Apply disabled.
        /// </summary>
        private void ChangeAllReportsVisibility(IEnumerable<StandardReportSetting> reportSettings, bool visible)
        {
            foreach (StandardReportSetting reportSetting in reportSettings)
            {
                foreach (StandardReportFragmentSetting fragmentSetting in reportSetting.StandardReportFragmentSettings)
                {
                    if (fragmentSetting.HasSummary && fragmentSetting.SummaryVisible != visible)
                    {
                        fragmentSetting.SummaryVisible = visible;
                        DialogEdited = true;
                    }
                    if (fragmentSetting.HasFootnotes && fragmentSetting.FootnotesVisible != visible)
                    {
                        fragmentSetting.FootnotesVisible = visible;
                        DialogEdited = true;
                    }
                    if (fragmentSetting.HasLegend && fragmentSetting.LegendVisible != visible)
                    {
                        fragmentSetting.LegendVisible = visible;
                        DialogEdited = true;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the clicked fragment's flags to every fragment of its group of linked report IDs,
        /// including the clicked report itself. The 105, 106 and 130 groups copy footnotes and
        /// legend, and the 106 group also copies summary. The other groups copy footnotes only. Any
        /// other ReportID does nothing. The method does not set DialogEdited.
        /// </summary>
        private void RefreshOutputDisplaysSelection(StandardReportFragmentSetting dataContext)
        {
            if (dataContext.ReportID == 105)
            {
                IEnumerable<StandardReportSetting> rpts105 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 105 || s.ReportID == 213 || s.ReportID == 309);
                bool visFootnotes105 = dataContext.FootnotesVisible;
                bool visLegend105 = dataContext.LegendVisible;
                foreach (StandardReportSetting rpt105 in rpts105)
                {
                    foreach (StandardReportFragmentSetting fragment105 in rpt105.StandardReportFragmentSettings)
                    {
                        fragment105.FootnotesVisible = visFootnotes105;
                        fragment105.LegendVisible = visLegend105;
                    }
                }
            }
            else if (dataContext.ReportID == 106)
            {
                IEnumerable<StandardReportSetting> rpts106 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 106 || s.ReportID == 204 || s.ReportID == 305);
                bool visSummary = dataContext.SummaryVisible;
                bool visFootnotes = dataContext.FootnotesVisible;
                bool visLegend = dataContext.LegendVisible;
                foreach (StandardReportSetting rpt106 in rpts106)
                {
                    foreach (StandardReportFragmentSetting fragment106 in rpt106.StandardReportFragmentSettings)
                    {
                        fragment106.SummaryVisible = visSummary;
                        fragment106.FootnotesVisible = visFootnotes;
                        fragment106.LegendVisible = visLegend;
                    }
                }
            }
            else if (dataContext.ReportID == 130)
            {
                IEnumerable<StandardReportSetting> rpts130 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 130 || s.ReportID == 203 || s.ReportID == 304);
                bool visFootnotes130 = dataContext.FootnotesVisible;
                bool visLegend130 = dataContext.LegendVisible;
                foreach (StandardReportSetting rpt130 in rpts130)
                {
                    foreach (StandardReportFragmentSetting fragment130 in rpt130.StandardReportFragmentSettings)
                    {
                        fragment130.FootnotesVisible = visFootnotes130;
                        fragment130.LegendVisible = visLegend130;
                    }
                }
            }
            else if (dataContext.ReportID == 205)
            {
                IEnumerable<StandardReportSetting> rpts205 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 205 || s.ReportID == 310);
                // Example: clicking footnotes on a 205 fragment so that FootnotesVisible is true
                // sets FootnotesVisible to true on every fragment of reports 205 and 310.
                bool visFootnotes205 = dataContext.FootnotesVisible;
                foreach (StandardReportSetting rpt205 in rpts205)
                {
                    foreach (StandardReportFragmentSetting fragment205 in rpt205.StandardReportFragmentSettings)
                    {
                        fragment205.FootnotesVisible = visFootnotes205;
                    }
                }
            }
            else if (dataContext.ReportID == 206)
            {
                // Unlike the groups above, this group and the 207 group include a report ID other
                // than the clicked one's own ID plus a 3xx ID.
                IEnumerable<StandardReportSetting> rpts206 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 128 || s.ReportID == 206 || s.ReportID == 311);
                bool visFootnotes206 = dataContext.FootnotesVisible;
                foreach (StandardReportSetting rpt206 in rpts206)
                {
                    foreach (StandardReportFragmentSetting fragment206 in rpt206.StandardReportFragmentSettings)
                    {
                        fragment206.FootnotesVisible = visFootnotes206;
                    }
                }
            }
            else if (dataContext.ReportID == 207)
            {
                IEnumerable<StandardReportSetting> rpts207 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 129 || s.ReportID == 207 || s.ReportID == 307);
                bool visFootnotes207 = dataContext.FootnotesVisible;
                foreach (StandardReportSetting rpt207 in rpts207)
                {
                    foreach (StandardReportFragmentSetting fragment207 in rpt207.StandardReportFragmentSettings)
                    {
                        fragment207.FootnotesVisible = visFootnotes207;
                    }
                }
            }
            else if (dataContext.ReportID == 208)
            {
                IEnumerable<StandardReportSetting> rpts208 = UserSettingsManager.StandardReportSettings
                                        .Where(s => s.ReportID == 208 || s.ReportID == 308);
                bool visFootnotes208 = dataContext.FootnotesVisible;
                foreach (StandardReportSetting rpt208 in rpts208)
                {
                    foreach (StandardReportFragmentSetting fragment208 in rpt208.StandardReportFragmentSettings)
                    {
                        fragment208.FootnotesVisible = visFootnotes208;
                    }
                }
            }
        }

        private void SummaryCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            // The checkbox binding has already changed the clicked fragment by the time Click
            // runs, so the new value is what gets copied to the linked reports.
            RefreshOutputDisplaysSelection(checkbox.DataContext as StandardReportFragmentSetting);
        }

        private void FootnotesCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            RefreshOutputDisplaysSelection(checkbox.DataContext as StandardReportFragmentSetting);
        }

        private void LegendCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            RefreshOutputDisplaysSelection(checkbox.DataContext as StandardReportFragmentSetting);
        }

        private void SiteHeaderCheckbox_Click(object sender, RoutedEventArgs e)
        {
            CheckBox checkbox = sender as CheckBox;
            // Tag carries the report ID as a boxed int, and the unboxing cast requires exactly
            // that type.
            int reportID = (int)checkbox.Tag;
            StandardReportSetting rpt = ReportSource.FirstOrDefault(r => r.ReportID == reportID);
            ChangeAllFragmentsVisibility(rpt.StandardReportFragmentSettings, checkbox);
            // Always marks the dialog as edited, even if no fragment's Visible changed.
            DialogEdited = true;
        }

        private void btnSiteCollapse_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            foreach (object item in treeSiteOutput.Items)
            {
                TreeViewItem treeViewItem = treeSiteOutput.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem;
                // A Tag of "collapse" collapses each top-level item. Any other Tag expands them.
                // Only the root items of treeSiteOutput are affected.
                treeViewItem.IsExpanded = (btn.Tag.ToString() != "collapse");
            }
        }

        private void btnSiteSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Only a Tag of "selectAll" shows the parts. Any other Tag hides them.
            bool visible = ((sender as Button).Tag.ToString() == "selectAll") ? true : false;
            ChangeAllReportsVisibility(ReportSource, visible);

            // Carries the new flags to the linked reports that are not shown in the tree. A
            // fragment without summary, footnotes or legend keeps its old flags, so it is skipped,
            // or it would copy them over the linked fragments.
            foreach (StandardReportSetting report in ReportSource.ToList())
                foreach (StandardReportFragmentSetting frag in report.StandardReportFragmentSettings.Where(f => f.HasSummary || f.HasFootnotes || f.HasLegend))
                    RefreshOutputDisplaysSelection(frag);
        }
    }
}
