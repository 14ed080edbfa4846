/*
 * Fills a WPF flow-document report for a metered roundabout site from the site's computed output
 * set. CreateDocumentContent runs the steps in order: diagnostic notes, metered approach header
 * fields, metered lane table, controlling approach header fields, controlling lane table, then
 * footnote rows. Each lane table is cleared and rebuilt with one row per output lane plus an
 * approach total row, laid out to the same column count. Network.Percentile_queue_option picks the
 * queue columns: 2 shows mean back-of-queue values, any other value shows percentile ones.
 * Output-option changes restyle only the metered row, and the road-name handler reruns the whole
 * build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments {
    
    
    /// <summary>
    /// NetworkSiteMeteredApproachFlowDoc
    /// </summary>
    public partial class NetworkSiteMeteredApproachFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument {
        
        /// <summary>
        /// Number format used for every timing value below. It is assigned only in the constructor,
        /// so a later change to the user setting does not reach an existing instance.
        /// </summary>
        private string _formatTimingResults;
        
        public NetworkSiteMeteredApproachFlowDoc() {
            // The format is read before InitializeComponent, so the field already holds it when
            // the markup-defined elements are created.
            _formatTimingResults = AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
            
            InitializeComponent();
        }
        
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args) {
            base.NetworkPropertyChanged(args);
            
            object oldNetwork = args.OldValue;
            object newNetwork = args.NewValue;
        }
        
        /// <summary>
        /// Rebuilds the whole document rather than patching text, so every name-dependent run and
        /// row is regenerated from current data.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e) {
            CreateDocumentContent();
        }
        
        /// <summary>
        /// The base handling runs first; after it, only the metered approach row and its paragraph
        /// take the output-option brush and style.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args) {
            base.SiteOutputOptionPropertyChanged(args);
            this.trRouMetered.Background = this.GetSiteOutputOptionBrush();
            this.paraRouMetered.Style = this.GetSiteOutputOptionParaStyle();
        }
        
        /// <summary>
        /// With no output set the method returns before touching any element, so content from an
        /// earlier build stays on screen.
        /// </summary>
        protected override void CreateDocumentContent() {
            AlroVex.SI.Data.Site site = this.NetworkSite.Site;
            AlroVex.SI.Data.Outputset thruSolution = this.NetworkSite.SiteOutputset;
            if (thruSolution == null) {
                return;
            }
            string strNALabel = this.TryFindResource("reportValueNAText") as string;
            // A SortedDictionary gives footnotes in key order under the default string comparer,
            // so a key "10" would come before "2".
            SortedDictionary<string, string> siteFootnoteDictionary = new SortedDictionary<string, string>();
            
            // Diagnostic notes are cleared and refilled first, ahead of the tables.
            this.generateReportDescription();
            
            // Metered Approach table
            AlroVex.SI.Data.Output_site_meteredroundabout outputMeteredRoundabout;
            outputMeteredRoundabout = thruSolution.OutputMeteredRoundabout;
            AlroVex.SI.Data.Leg meteredLeg;
            // First() throws InvalidOperationException when the site has no metered legs; only the
            // first leg in the sorted order is reported.
            meteredLeg = site.SortedRou_MeteredLegs.First();
            this.runMeteredApproachName.Text = meteredLeg.Name;
            // The orientation label is a resource looked up by the key "enumLegOrientation_" plus
            // the enum member name, so a member named X reads "enumLegOrientation_X". A missing
            // resource leaves the run text null.
            this.runMeteredApproachLocaiton.Text = (this.TryFindResource(("enumLegOrientation_" + meteredLeg.Orientation.ToString())) as string);
            // Displayed and effective red and blank times come from the output set and use the
            // user timing format.
            this.runMeteredRedTimeDisplayed.Text = outputMeteredRoundabout.Metered_displayed_red.ToString(this._formatTimingResults);
            this.runMeteredBlankTimeDisplayed.Text = outputMeteredRoundabout.Metered_displayed_blank.ToString(this._formatTimingResults);
            // Yellow time is read from the site's blank phase input, not from the computed output.
            this.runMeteredYellowTime.Text = site.Rou_MeteredBlankPhase.Yellow_time.ToString(this._formatTimingResults);
            this.runMeteredRedTimeEffective.Text = outputMeteredRoundabout.Metered_effective_red.ToString(this._formatTimingResults);
            this.runMeteredBlankTimeEffective.Text = outputMeteredRoundabout.Metered_effective_blank.ToString(this._formatTimingResults);
            // The ratio uses fixed two decimals regardless of the timing format, e.g. 0.456 shows
            // as "0.46".
            this.runMeteredBlankTimeRatio.Text = outputMeteredRoundabout.Blank_time_ratio.ToString("F2");
            
            string stringPercentBackOfQueue;
            stringPercentBackOfQueue = Network.stringPercentBackOfQueue;
            // The resource is a composite format whose {0} takes the percentile text. If the
            // resource is missing, string.Format receives a null format and throws
            // ArgumentNullException.
            this.runMeteredPercentileBackQueue.Text = string.Format((this.TryFindResource("reportRouMeterAnalysisPercentileBackQueue") as string), stringPercentBackOfQueue);
            
            this.populateMeteredLaneSummary(meteredLeg);
            
            // Controlling Approach table
            AlroVex.SI.Data.Leg controllingLeg;
            // The controlling leg is used without a null check, so a site without one fails at the
            // Name access.
            controllingLeg = site.Rou_ControllingLeg;
            this.runControllingApproachName.Text = controllingLeg.Name;
            this.runControllingApproachLocation.Text = (this.TryFindResource(("enumLegOrientation_" + controllingLeg.Orientation.ToString())) as string);
            // F0 rounds to a whole number, e.g. 24.6 shows as "25".
            this.runDetectorSetbackDistance.Text = site.Rou_controlling_detector_setback_dist.ToString("F0");
            this.runQueueDetectionProbability.Text = outputMeteredRoundabout.Controlling_queue_detection_probability.ToString("F1");
            this.runControllingPercentileBackQueue.Text = string.Format((this.TryFindResource("reportRouMeterAnalysisControllingPercentileBackQueue") as string), stringPercentBackOfQueue);
            
            this.populateControllingLaneSummary(controllingLeg);
            
            // Footnote
            this.tablerowgroupFootNote.Rows.Clear();

            foreach (KeyValuePair<string, string> kvp in siteFootnoteDictionary) {
                TableRow trFootnote = new TableRow();
                trFootnote.Cells.Add(this.createFootNoteNumCell(kvp.Key));
                Paragraph paraFootnote = new Paragraph(new Run(kvp.Value));
                paraFootnote.TextAlignment = System.Windows.TextAlignment.Left;
                trFootnote.Cells.Add(new TableCell(paraFootnote));
                this.tablerowgroupFootNote.Rows.Add(trFootnote);
            }
        }
        
        /// <summary>
        /// Rebuilds the metered lane table. Each lane row has ten cells: label, blank-period
        /// saturation flow, spacer, capacity, volume/capacity, delay, queue, spacer, queue
        /// distance, spacer. The approach row below fills the same ten positions.
        /// </summary>
        private void populateMeteredLaneSummary(AlroVex.SI.Data.Leg meteredLeg) {
            string strNALabel = TryFindResource("reportValueNAText") as string;
            AlroVex.SI.Data.Outputset thruSolution = this.NetworkSite.SiteOutputset;
            // Clearing happens before the lookup, so when no output leg matches, the table is left
            // empty rather than stale.
            this.rowgroupMeteredLaneSummary.Rows.Clear();

            // Output legs are matched to the input leg by orientation alone; if several share an
            // orientation, the first in Output_legs wins.
            AlroVex.SI.Data.Output_leg outputApproachTemp = thruSolution.Output_legs.FirstOrDefault(l => l.Orientation == meteredLeg.Orientation);
            if (outputApproachTemp == null) {
                return;
            }
            
            foreach (AlroVex.SI.Data.Output_lane outputLane in outputApproachTemp.SortedOutputApproachLanes) {
                TableRow trLane = new TableRow();
                // Lane numbers are stored zero-based and shown one-based through the resource
                // format, so Laneno 0 appears as lane 1.
                trLane.Cells.Add(this.createValueCell(string.Format((TryFindResource("reportRouMeterAnalysisLaneAndNum") as string), outputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                AlroVex.SI.Data.Output_lane_greenperiod greenPeriodBlank = outputLane.OutputLaneGreenperiodForBlank;
                // A lane without a blank green period gets an empty cell, not the N/A text, so the
                // column positions still line up.
                trLane.Cells.Add(this.createValueCell((greenPeriodBlank != null ? greenPeriodBlank.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                trLane.Cells.Add(this.createValueCell(outputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));
                // The volume/capacity ratio is computed here from lane flow and capacity, e.g.
                // flow 540 and capacity 900 give "0.600".
                trLane.Cells.Add(this.createValueCell((outputLane.Flow_total / outputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createValueCell(outputLane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                // Option 2 reports mean back of queue; every other option value reports the
                // percentile queue. The distance is the queue in vehicles times Queue_space, e.g.
                // 3.2 × 7.5 gives "24.0".
                if ((Network.Percentile_queue_option == 2)) {
                    trLane.Cells.Add(this.createValueCell(outputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                    trLane.Cells.Add(this.createValueCell((outputLane.Queue_maxback_mean * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                }
                else {
                    trLane.Cells.Add(this.createValueCell(outputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                    trLane.Cells.Add(this.createValueCell((outputLane.Queue_maxback_percentile * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                }
                this.rowgroupMeteredLaneSummary.Rows.Add(trLane);
            }
            
            // The approach row pads the saturation-flow and capacity positions with empty cells so
            // its values sit under degree of saturation, delay and queue.
            TableRow trControllingApproach;
            trControllingApproach = new TableRow();
            trControllingApproach.Cells.Add(this.createApproachCell((TryFindResource("reportRouMeterAnalysisApproach") as string), TextAlignment.Left));
            trControllingApproach.Cells.Add(this.createApproachCell(""));
            trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            trControllingApproach.Cells.Add(this.createApproachCell(""));
            // The approach degree of saturation, delay and queue distances come straight from the
            // output leg rather than being summed from the lane rows.
            trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Deg_satn.ToString("F3")));
            trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Delay_control_average.ToString("F1")));
            if ((Network.Percentile_queue_option == 2)) {
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_maxback_mean.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_dist_maxback_mean.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            }
            else {
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_maxback_percentile.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_dist_maxback_percentile.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            }
            
            this.rowgroupMeteredLaneSummary.Rows.Add(trControllingApproach);
            // Padding is applied after the approach row is added, so it covers every row in the
            // group.
            this.applyRowLeftRightPadding(this.rowgroupMeteredLaneSummary);
        }
        
        /// <summary>
        /// Same layout as the metered table plus a red-period saturation flow pair, giving twelve
        /// cells per row. It uses its own row group and the controlling leg's orientation for the
        /// lookup.
        /// </summary>
        private void populateControllingLaneSummary(AlroVex.SI.Data.Leg controllingLeg) {
            string strNALabel = TryFindResource("reportValueNAText") as string;
            AlroVex.SI.Data.Outputset thruSolution = this.NetworkSite.SiteOutputset;
            this.rowgroupControllingLaneSummary.Rows.Clear();

            AlroVex.SI.Data.Output_leg outputApproachTemp = thruSolution.Output_legs.FirstOrDefault(l => l.Orientation == controllingLeg.Orientation);
            if (outputApproachTemp == null) {
                return;
            }
            
            foreach (AlroVex.SI.Data.Output_lane outputLane in outputApproachTemp.SortedOutputApproachLanes) {
                TableRow trLane = new TableRow();
                trLane.Cells.Add(this.createValueCell(string.Format((TryFindResource("reportRouMeterAnalysisLaneAndNum") as string), outputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                AlroVex.SI.Data.Output_lane_greenperiod greenPeriodBlank = outputLane.OutputLaneGreenperiodForBlank;
                // The controlling approach reports saturation flow for both the blank and the red
                // green periods; either may be absent and then shows empty.
                AlroVex.SI.Data.Output_lane_greenperiod greenPeriodRed = outputLane.OutputLaneGreenperiodForRed;
                trLane.Cells.Add(this.createValueCell((greenPeriodBlank != null ? greenPeriodBlank.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                trLane.Cells.Add(this.createValueCell((greenPeriodRed != null ? greenPeriodRed.Satflow_reduced.ToString("F0") : ""), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                trLane.Cells.Add(this.createValueCell(outputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createValueCell((outputLane.Flow_total / outputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));
                trLane.Cells.Add(this.createValueCell(outputLane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                if ((Network.Percentile_queue_option == 2)) {
                    trLane.Cells.Add(this.createValueCell(outputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                    trLane.Cells.Add(this.createValueCell((outputLane.Queue_maxback_mean * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                }
                else {
                    trLane.Cells.Add(this.createValueCell(outputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                    trLane.Cells.Add(this.createValueCell((outputLane.Queue_maxback_percentile * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                    trLane.Cells.Add(this.createSuperscriptCell("", TextAlignment.Left));
                }
                this.rowgroupControllingLaneSummary.Rows.Add(trLane);
            }
            
            TableRow trControllingApproach;
            trControllingApproach = new TableRow();
            // Two empty value-and-superscript pairs cover the two saturation-flow columns, then
            // one empty cell covers capacity, keeping this row at twelve cells.
            trControllingApproach.Cells.Add(this.createApproachCell((TryFindResource("reportRouMeterAnalysisApproach") as string), TextAlignment.Left));
            trControllingApproach.Cells.Add(this.createApproachCell(""));
            trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            trControllingApproach.Cells.Add(this.createApproachCell(""));
            trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            trControllingApproach.Cells.Add(this.createApproachCell(""));
            // Degree of saturation here again comes from the output leg, while lane rows compute
            // flow over capacity themselves.
            trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Deg_satn.ToString("F3")));
            trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Delay_control_average.ToString("F1")));
            if ((Network.Percentile_queue_option == 2)) {
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_maxback_mean.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_dist_maxback_mean.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            }
            else {
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_maxback_percentile.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
                trControllingApproach.Cells.Add(this.createApproachCell(outputApproachTemp.Queue_dist_maxback_percentile.ToString("F1")));
                trControllingApproach.Cells.Add(this.createApproachSuperscriptCell(""));
            }
            
            // The approach row is added last so it ends the table, and padding then applies to all
            // rows.
            this.rowgroupControllingLaneSummary.Rows.Add(trControllingApproach);
            this.applyRowLeftRightPadding(this.rowgroupControllingLaneSummary);
        }
        
        /// <summary>
        /// Diagnostic rows are cleared before ReportCommon adds its notes, so repeated builds don't
        /// stack duplicate messages.
        /// </summary>
        private void generateReportDescription() {
            this.rowgroupDiagnosticMessages.Rows.Clear();
            AlroVex.SI.UI.Reports.ReportCommon.AddAWSCAndUnsettledResultNote(this.NetworkSite, this.rowgroupDiagnosticMessages);
        }
    }
}
