/*
 * Lets the user pick which parts of the editable site, network and route reports are output, by
 * editing the shared StandardReportSetting objects from UserSettingsManager in place. On load the
 * whole user settings are saved to a temporary file as a snapshot. OK and Apply first check that
 * every listed report still has a visible element. Apply commits the edits and takes a new
 * snapshot, while any close without a true DialogResult reloads the snapshot if edits were
 * flagged. DialogEdited records edits from binding updates, header checkboxes and select-all
 * buttons, and enables the Apply command. Header and element checkboxes keep each report's
 * three-state Visible in step with its fragments.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for CustomiseOutputDialog.xaml
    /// </summary>
    public partial class CustomiseOutputDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// A dependency property, so bindings and the Apply command's CanExecute can observe it; a
        /// bool dependency property starts as false, meaning no edits yet.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(CustomiseOutputDialog));

        /// <summary>
        /// Path of the snapshot file; set in dialog_Loaded, overwritten in content by Apply, and
        /// released in dialog_Closed.
        /// </summary>
        private string _tempXMLFilePath;

        public CustomiseOutputDialog()
        {            
            InitializeComponent();
        }

        /// <summary>
        /// Only list the editable Site reports. This is to prevent the non-editable
        /// reports from showing up in the customise output dialog, they should always be visible
        /// </summary>
        public System.Collections.Generic.IEnumerable<StandardReportSetting> SiteOutputReportSource => UserSettingsManager.StandardReportSettings.Where(s => 
            s.Editable == true && s.ReportID >= 100 && s.ReportID < 200 &&
            // Exclude Misc. Results, People with disabilities report type
            s.ReportID != 122);

        /// <summary>
        /// Only list the editable Network reports. This is to prevent the non-editable
        /// reports from showing up in the customise output dialog, they should always be visible
        /// </summary>
        public System.Collections.Generic.IEnumerable<StandardReportSetting> NetworkOutputReportSource => UserSettingsManager.StandardReportSettings.Where(s => 
            s.Editable == true && s.ReportID >= 200 && s.ReportID < 300 &&
            // Exclude Misc. Results report type
            s.ReportID != 211 && s.ReportID != 201);

        /// <summary>
        /// Only list the editable Route reports. This is to prevent the non-editable
        /// reports from showing up in the customise output dialog, they should always be visible
        /// </summary>
        public System.Collections.Generic.IEnumerable<StandardReportSetting> RouteOutputReportSource => UserSettingsManager.StandardReportSettings.Where(s => 
            s.Editable == true && s.ReportID >= 300 && s.ReportID < 400 &&
            // Exclude Delay by Approach report type
            s.ReportID != 301);

        /// <summary>
        /// Indicates whether any edits have been made in the dialog
        /// </summary>
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// When the dialog is loaded, the current profile settings are saved to a temporary
        /// XML file in case the user cancels the dialog and wants the original profile to be
        /// restored
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must exist before any edit, because RejectChanges reloads exactly this
            // file.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// The dialog is closed. If the DialogResult is true the edits are accepted,
        /// otherwise the original settings are restored. The temporary file is then removed.
        /// </summary>
        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // A null DialogResult (closing the window without OK or Cancel) is not true, so it
            // takes the reject path just as Cancel does.
            if (DialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            // Deleted only after Accept/Reject, since RejectChanges still needs to read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failure the dialog stays open with the edits intact, so the user can correct
            // them.
            if (!ValidateChanges())
            {
                return;
            }

            // Setting DialogResult closes the dialog, and dialog_Closed then performs
            // AcceptChanges.
            DialogResult = true;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
            {
                return;
            }

            AcceptChanges();

            // Re-snapshotting makes the applied state the new baseline: a later Cancel restores to
            // what was applied, not to the state at load.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are unapplied edits; AcceptChanges clears the
            // flag, so Apply greys out after use.
            e.CanExecute = DialogEdited;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // No validation on cancel; the edits are discarded in dialog_Closed.
            DialogResult = false;
        }

        /// <summary>
        /// Ensures that all visible reports have visible elements.
        /// </summary>
        /// <returns></returns>
        private bool ValidateChanges()
        {
            // Stops at the first failing report and shows one message per call; site reports are
            // checked first, then network, then route.
            foreach (var reportSetting in SiteOutputReportSource)
            {
                // All returns true on an empty sequence, so a report with no fragments at all also
                // fails this check.
                if (reportSetting.StandardReportFragmentSettings.All(f => !f.Visible))
                {
                    MessageBox.Show("Please ensure all Site reports have at least 1 visible element",
                        "Invalid Data", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            foreach (var reportSetting in NetworkOutputReportSource)
            {
                if (reportSetting.StandardReportFragmentSettings.All(f => !f.Visible))
                {
                    MessageBox.Show("Please ensure all Network reports have at least 1 visible element",
                        "Invalid Data", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            foreach (var reportSetting in RouteOutputReportSource)
            {
                if (reportSetting.StandardReportFragmentSettings.All(f => !f.Visible))
                {
                    MessageBox.Show("Please ensure all Route reports have at least 1 visible element",
                        "Invalid Data", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
            }

            return true;
        }

        private void AcceptChanges()
        {
            // The profile is marked modified only when something was edited, but listeners are
            // notified regardless.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }

            UserSettingsManager.NotifyStandardReportSettingsChanged();

            // Cleared so that Apply is disabled again and a later cancel does not reload the
            // snapshot unless new edits are made.
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reloads the whole user settings file, not just report settings, restoring the
                // state from load or from the last Apply.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Raised for binding transfers into the source that opt into source-update
            // notifications, so each such checkbox edit marks the dialog as edited.
            DialogEdited = true;
        }
        
        private void ChangeAllFragmentsVisibility(System.Collections.Generic.IEnumerable<StandardReportFragmentSetting> fragmentSettings,
            CheckBox selectAllChk)
        {
            // An indeterminate header is cleared and an unchecked header is checked again
            switch (selectAllChk.IsChecked)
            {
                case null:
                    selectAllChk.IsChecked = false;
                    break;
                case false:
                    selectAllChk.IsChecked = true;
                    break;
            }

            // Trace: an indeterminate header becomes false and hides everything; an unchecked
            // header becomes true and shows everything; a header already true stays true and shows
            // everything.
            var visible = selectAllChk.IsChecked == true;

            foreach (var fragmentSetting in fragmentSettings)
            {
                // Sets element, footnote and legend visibility together and does not check
                // HasFootnotes or HasLegend; summary visibility is left untouched.
                fragmentSetting.Visible = fragmentSetting.FootnotesVisible = fragmentSetting.LegendVisible = visible;
            }
        }

        private void ChangeAllReportsVisibility(System.Collections.Generic.IEnumerable<StandardReportSetting> reportSettings, bool visible)
        {
            foreach (var reportSetting in reportSettings)
            {
                // DialogEdited is raised only when a value actually changes, so selecting all when
                // everything is already visible leaves Apply disabled.
                if (reportSetting.Visible != visible)
                {
                    reportSetting.Visible = visible;
                    DialogEdited = true;
                }

                foreach (var fragmentSetting in reportSetting.StandardReportFragmentSettings)
                {
                    if (fragmentSetting.Visible != visible)
                    {
                        fragmentSetting.Visible = visible;
                        DialogEdited = true;
                    }

                    if (fragmentSetting.FootnotesVisible != visible)
                    {
                        // Footnote, legend and summary flags are changed only for fragments that
                        // have them, so they stay as they were where the part does not exist.
                        if (fragmentSetting.HasFootnotes)
                        {
                            fragmentSetting.FootnotesVisible = visible;
                            DialogEdited = true;
                        }
                    }

                    if (fragmentSetting.LegendVisible != visible)
                    {
                        if (fragmentSetting.HasLegend)
                        {
                            fragmentSetting.LegendVisible = visible;
                            DialogEdited = true;
                        }
                    }

                    if (fragmentSetting.SummaryVisible != visible)
                    {
                        if (fragmentSetting.HasSummary)
                        {
                            fragmentSetting.SummaryVisible = visible;
                            DialogEdited = true;
                        }
                    }
                }
            }
        }

        private void RefreshSiteOutputSelection()
        {
            // Derives each report's tri-state Visible from its fragments: all visible gives true,
            // none visible gives false, a mix gives null. For example, 2 of 3 visible gives null.
            // With no fragments the first All check is true, so Visible becomes true.
            foreach (var reportSetting in SiteOutputReportSource)
            {
                // If there are only visible elements, enable report 
                if (reportSetting.StandardReportFragmentSettings.All(o => o.Visible))
                {
                    reportSetting.Visible = true;
                    continue;
                }

                // If there are no visible elements, disable report
                if (reportSetting.StandardReportFragmentSettings.All(o => !o.Visible))
                {
                    reportSetting.Visible = false;
                    continue;
                }

                // Some elements are visible, the report is partially selected
                reportSetting.Visible = null;
            }
        }

        /// <summary>
        /// Only recomputes the header states; marking the dialog as edited comes from the binding's
        /// SourceUpdated path.
        /// </summary>
        private void SiteElementCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshSiteOutputSelection();
        }

        private void SiteHeaderCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // The header checkbox carries its ReportID in Tag, boxed as an int, which the cast
            // relies on.
            var reportID = (int)checkbox.Tag;
            // Looks the report up in the filtered site source, so only site report IDs from 100 to
            // 199, excluding 122, are matched.
            var reportSetting = SiteOutputReportSource.FirstOrDefault(r => r.ReportID == reportID);
            
            ChangeAllFragmentsVisibility(reportSetting.StandardReportFragmentSettings, checkbox);

            // Flags an edit on every header click, even when the visibility values end up the
            // same.
            DialogEdited = true;
        }

        private void btnSiteCollapse_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            
            // A Tag of "collapse" collapses every top-level report node; any other Tag expands
            // them.
            foreach (object item in treeSiteOutput.Items)
            {
                (treeSiteOutput.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem).IsExpanded = !(button.Tag.ToString() == "collapse");
            }
        }

        private void btnSiteSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // A Tag of "selectAll" shows everything; any other Tag hides everything.
            bool visible = (sender as Button).Tag.ToString() == "selectAll" ? true : false;
            ChangeAllReportsVisibility(SiteOutputReportSource, visible);
        }

        /// <summary>
        /// Same derivation as RefreshSiteOutputSelection, applied to the network reports.
        /// </summary>
        private void RefreshNetworkOutputSelection()
        {
            foreach (var reportSetting in NetworkOutputReportSource)
            {
                // If there are only visible elements, enable report 
                if (reportSetting.StandardReportFragmentSettings.All(o => o.Visible))
                {
                    reportSetting.Visible = true;
                    continue;
                }

                // If there are no visible elements, disable report
                if (reportSetting.StandardReportFragmentSettings.All(o => !o.Visible))
                {
                    reportSetting.Visible = false;
                    continue;
                }

                // Some elements are visible, the report is partially selected
                reportSetting.Visible = null;
            }
        }

        private void NetworkElementCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshNetworkOutputSelection();
        }

        private void NetworkHeaderCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var reportID = (int)checkbox.Tag;
            // Only network IDs from 200 to 299, excluding 201 and 211, can be matched here.
            var reportSetting = NetworkOutputReportSource.FirstOrDefault(r => r.ReportID == reportID);

            ChangeAllFragmentsVisibility(reportSetting.StandardReportFragmentSettings, checkbox);

            DialogEdited = true;
        }

        private void btnNetworkCollapse_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            // Same collapse/expand rule as the site tree, keyed on the button's Tag.
            foreach (object item in treeNetworkOutput.Items)
            {
                (treeNetworkOutput.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem).IsExpanded = !(button.Tag.ToString() == "collapse");
            }
        }

        private void btnNetworkSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Same Tag rule as the site select-all button.
            bool visible = (sender as Button).Tag.ToString() == "selectAll" ? true : false;
            ChangeAllReportsVisibility(NetworkOutputReportSource, visible);
        }

        /// <summary>
        /// Same derivation as RefreshSiteOutputSelection, applied to the route reports.
        /// </summary>
        private void RefreshRouteOutputSelection()
        {
            foreach (var reportSetting in RouteOutputReportSource)
            {
                // If there are only visible elements, enable report 
                if (reportSetting.StandardReportFragmentSettings.All(o => o.Visible))
                {
                    reportSetting.Visible = true;
                    continue;
                }

                // If there are no visible elements, disable report
                if (reportSetting.StandardReportFragmentSettings.All(o => !o.Visible))
                {
                    reportSetting.Visible = false;
                    continue;
                }

                // Some elements are visible, the report is partially selected
                reportSetting.Visible = null;
            }
        }

        private void RouteElementCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshRouteOutputSelection();
        }

        private void RouteHeaderCheckbox_Click(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            var reportID = (int)checkbox.Tag;
            // Only route IDs from 300 to 399, excluding 301, can be matched here.
            var reportSetting = RouteOutputReportSource.FirstOrDefault(r => r.ReportID == reportID);

            ChangeAllFragmentsVisibility(reportSetting.StandardReportFragmentSettings, checkbox);

            // As with the site and network headers, any header click counts as an edit.
            DialogEdited = true;
        }

        private void btnRouteCollapse_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            // Same collapse/expand rule as the site tree, keyed on the button's Tag.
            foreach (object item in treeRouteOutput.Items)
            {
                (treeRouteOutput.ItemContainerGenerator.ContainerFromItem(item) as TreeViewItem).IsExpanded = !(button.Tag.ToString() == "collapse");
            }
        }

        private void btnRouteSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Same Tag rule as the site select-all button, applied to the route reports.
            bool visible = (sender as Button).Tag.ToString() == "selectAll" ? true : false;
            ChangeAllReportsVisibility(RouteOutputReportSource, visible);
        }
    }
}
