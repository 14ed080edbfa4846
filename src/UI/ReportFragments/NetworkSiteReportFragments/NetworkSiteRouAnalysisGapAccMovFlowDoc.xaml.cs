/*
 * Builds the gap-acceptance part of a network-site report as a WPF flow document: a table of
 * timing figures for each opposed movement on each approach lane, plus footnote text about the
 * capacity model. CreateDocumentContent reads the site, its output set and the network output from
 * NetworkSite. It sets the footnote runs from either the report template fragment or the standard
 * report settings, then calls PopulateGapAccMovTable, which walks legs in the user's chosen leg
 * order, then lanes, then lane origin-destination outputs. A change of Network attaches or
 * detaches a handler that rebuilds the document whenever the leg order option changes.
 */
using AlroVex.SI.Resources;
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;
    
    
    /// <summary>
    /// Interaction logic for NetworkSiteRouAnalysisGapAccMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteRouAnalysisGapAccMovFlowDoc : BaseNetworkSiteOutputFlowDocument {
        
        public NetworkSiteRouAnalysisGapAccMovFlowDoc() {
            // Creates the XAML-named elements (trRou, paraRou, the runs and the table row groups)
            // that every other method writes to, so it has to run first.
            this.InitializeComponent();
        }
        
        /// <summary>
        /// Responds to change in value of Network
        /// </summary>
        /// <param name="args">Change event arguments</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.NetworkPropertyChanged(args);
            // The handler comes off for the old network before it goes on for the new one, so
            // replacing the network never leaves it attached twice and never runs two rebuilds per
            // event.
            if ((null != args.OldValue)) {
                UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(this.UserSettingsManager_Show_Road_Names_Changed);
            }
            if ((null != args.NewValue)) {
                // The handler's name mentions road names, but it is attached to the leg order
                // event, because PopulateGapAccMovTable orders its rows by the leg order options.
                UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(this.UserSettingsManager_Show_Road_Names_Changed);
            }
        }
        
        /// <summary>
        /// Responds to change in value of UserReportTemplateReportFragment
        /// </summary>
        /// <param name="args">Change event data</param>
        /// <remarks>Ensures that the document is rebuilt when the fragment changes - e.g. switching between &quot;Display contents and format&quot; and &quot;Edit content and format&quot;</remarks>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds only once a network is set, because CreateDocumentContent reads
            // NetworkSite.Network.NetworkOutput.
            if ((null != this.Network)) {
                this.CreateDocumentContent();
            }
        }
        
        /// <summary>
        /// Responds to change in value of UserSettings
        /// </summary>
        /// <param name="sender">Evemt sender</param>
        /// <param name="e">Change data</param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e) {
            // Rebuilds the whole document rather than just reordering rows, so footnotes and table
            // stay consistent with the current settings.
            this.CreateDocumentContent();
        }
        
        /// <summary>
        /// Responds to change in value of UserSettings
        /// </summary>
        /// <param name="sender">Evemt sender</param>
        /// <param name="e">Change data</param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e) {
            // Same full rebuild as the leg order handler.
            this.CreateDocumentContent();
        }
        
        /// <summary>
        /// Responds to change in value of Site Output Option
        /// </summary>
        /// <param name="args">Change event arguments</param>
        /// <remarks>Ensures that the document is rebuilt when this option changes</remarks>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.SiteOutputOptionPropertyChanged(args);
            // Only restyles the header row and its paragraph for the new option; the table
            // contents are left as they are.
            this.trRou.Background = this.GetSiteOutputOptionBrush();
            this.paraRou.Style = this.GetSiteOutputOptionParaStyle();
        }
        
        /// <summary>
        /// Creates the document contents
        /// </summary>
        /// <remarks>Called when the document is generated</remarks>
        protected override void CreateDocumentContent() {
            Site Site = this.NetworkSite.Site;
            Outputset Outputset = this.NetworkSite.SiteOutputset;
            NetworkOutput NetworkOutput = this.NetworkSite.Network.NetworkOutput;
            // With no output set or no network output, it returns early, and the content from the
            // previous build stays on screen.
            if ((Outputset == null) || (NetworkOutput == null)) {
                return;
            }
            this.TryFindResource("reportValueNAText");
            // The default string comparer sorts keys as text, so a key "10" would come before "2".
            SortedDictionary<string, string> FootNotesToReport = new SortedDictionary<string, string>();
            // A fragment from a user report template takes priority; only without one does the
            // code fall back to the standard report settings.
            if ((this.UserRepTemplateReportFragment != null)) {
                if ((bool)this.UserRepTemplateReportFragment.FootnotesVisible) {
                    this.runCapacityModel.Text = (this.TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string);
                    this.runRouCapacityModel3.Text = Site.ModelSetting.stringRouCapacityModel;
                    // Cleared first so that the gap-acceptance line appears only when
                    // Rou_capacity_model is 0.
                    this.runGapAccCapacityModel.Text = "";
                    if ((Site.ModelSetting.Rou_capacity_model == 0)) {
                        // The leading line break puts this text on its own line under the capacity
                        // model. The resource key is built from the capacity setting: a value of 1
                        // looks up "dialogtextAMSComboGapAcceptCapacity_1". If that resource is
                        // missing, the cast yields null and the placeholder becomes empty.
                        this.runGapAccCapacityModel.Text = string.Format("\r\n" + this.TryFindResource("reportGapAcceptanceCapacity")?.ToString(), (this.TryFindResource(("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity.ToString())) as string));
                    }
                }
                else {
                    // Hidden footnotes are blanked so that text from an earlier build with
                    // footnotes on does not remain.
                    this.runCapacityModel.Text = "";
                    this.runRouCapacityModel3.Text = "";
                    this.runGapAccCapacityModel.Text = "";
                }
            }
            else if ((UserSettingsManager.StandardReportSettings.FirstOrDefault(s => (s.ReportID == 117)).StandardReportFragmentSettings.FirstOrDefault(s => (s.ReportFragmentID == 11704)).FootnotesVisible == true)) {
                this.runCapacityModel.Text = (this.TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string);
                this.runRouCapacityModel3.Text = Site.ModelSetting.stringRouCapacityModel;
                this.runGapAccCapacityModel.Text = "";
                if ((Site.ModelSetting.Rou_capacity_model == 0)) {
                    this.runGapAccCapacityModel.Text = string.Format("\r\n" + this.TryFindResource("reportGapAcceptanceCapacity")?.ToString(), (this.TryFindResource(("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity.ToString())) as string));
                }
            }
            else {
                this.runCapacityModel.Text = "";
                this.runRouCapacityModel3.Text = "";
                this.runGapAccCapacityModel.Text = "";
            }
            // The table is filled after the footnote runs; it takes only the output set, not the
            // settings chosen above.
            this.PopulateGapAccMovTable(Outputset);
            // Cleared before adding, so repeated rebuilds replace the footnote rows rather than
            // adding to them.
            this.tablerowgroupFootNote3.Rows.Clear();
            // Start of Loop to create a table of parameters
            foreach (KeyValuePair<string, string> Footnote in FootNotesToReport) {
                // Start of Loop for all the Value pairs in the List FootNoteToReport
                TableRow newRow = new TableRow();
                // Each row has a numbered cell from the key, then the left-aligned footnote text.
                newRow.Cells.Add(this.createFootNoteNumCell(Footnote.Key));
                Paragraph FootNotePara = new Paragraph(new Run(Footnote.Value));
                FootNotePara.TextAlignment = System.Windows.TextAlignment.Left;
                newRow.Cells.Add(new TableCell(FootNotePara));
                this.tablerowgroupFootNote3.Rows.Add(newRow);
            }
            // End of Loop through the action-list
        }
        
        // Populates the Gap Acceptance and Movement Ratio table
        private void PopulateGapAccMovTable(Outputset Outputset) {
            // Clearing first makes each rebuild replace the rows instead of adding to them.
            this.tablerowgroupGapAccMov.Rows.Clear();
            // Legs come in the order set by three user options: leg order, starting leg and
            // pairing legs together.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)) {
                // Legs with no approach lanes get no banner row and no data rows.
                if (outputleg.SortedOutputApproachLanes.Count() >= 1) {
                    #region Leg row and banner row
                    TableRow row = new TableRow();
                    row.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    // The banner spans every column of the table and reads as the orientation
                    // resource text, a colon, then the leg name.
                    row.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", this.TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))) { Padding = new Thickness(0,2,0,2) }) { ColumnSpan = tableGapAccMov.Columns.Count });
                    this.tablerowgroupGapAccMov.Rows.Add(row);
                    #endregion
                    foreach (Output_lane lane in outputleg.SortedOutputApproachLanes) {
                        // Keeps only outputs whose calculation exists and whose lane has an
                        // existing movement to a lane on a leg with the output's destination
                        // orientation.
                        foreach (Output_lane_od lane_od in lane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination))) {
                            // consecutive checks for whether to skip this one
                            if (!outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed)) continue;
                            // Outputs of lane output type 3 get no row.
                            if (lane_od.Lane_output_type == 3) continue;
                            // A type 1 output on an approach with slip control type 4 is kept only
                            // when its matching movement's local destination is Arm.
                            if (lane_od.Lane_output_type == 1 && lane.Lane.LaneApproach.Slip_control_type == 4 && outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination).LocalDestination != enumSILocalTurns.Arm) continue;
                            // row for a particular lane
                            TableRow newRow = new TableRow();
                            newRow.Cells.Add(this.createValueCell(string.Format(this.TryFindResource("enumLegOrientation_" + lane_od.Destination.ToString()) as string)));
                            // The movement name comes from the first of the leg's movements with
                            // this destination, without checking its origin.
                            newRow.Cells.Add(this.createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Destination == lane_od.Destination).ODMovName));
                            // Lane numbers are zero-based in the data, so lane 0 is shown as "1".
                            newRow.Cells.Add(this.createValueCell((lane_od.Output_lane.Laneno + 1).ToString()));
                            // The three times are shown with two decimals, the ratio with three
                            // (0.4567 becomes "0.457") and the minimum delay with one, all
                            // right-aligned.
                            newRow.Cells.Add(this.createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), System.Windows.TextAlignment.Right));
                            newRow.Cells.Add(this.createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), System.Windows.TextAlignment.Right));
                            newRow.Cells.Add(this.createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), System.Windows.TextAlignment.Right));
                            newRow.Cells.Add(this.createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), System.Windows.TextAlignment.Right));
                            newRow.Cells.Add(this.createValueCell(lane_od.Minimum_delay.ToString("F1"), System.Windows.TextAlignment.Right));
                            this.tablerowgroupGapAccMov.Rows.Add(newRow);
                        }
                    }
                }
            }
            // Applies cell padding to the rows
            this.applyRowLeftRightPadding(this.tablerowgroupGapAccMov);
        }
    }
}
