/*
 * Fills a flow-document report for a metered roundabout site from the assigned output set: it
 * writes timing values for one metered approach and one controlling approach into named runs, then
 * rebuilds two lane summary tables and a footnote table. CreateDocumentContent is the entry point;
 * it returns early when AssignScheme or SiteOutput is null, otherwise it runs
 * generateReportDescription, the metered summary and then the controlling summary. Each builder
 * clears its row group before adding rows, so a rebuild replaces content instead of appending.
 * Queue columns in both tables switch between percentile and mean values according to
 * Network.Percentile_queue_option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteMeteredApproachFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Numeric format string for timing values, read from user settings once in the
        /// constructor; later changes to that setting are not picked up by this instance.
        /// </summary>
        private string _formatTimingResults;

        #region Constructor

        public AssignNetworkSiteMeteredApproachFlowDoc() : base()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
            this.InitializeComponent();
        }

        #endregion

        #region IReportFragment members

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// Regenerates all report content; neither argument is used, so any sender triggers a full
        /// rebuild.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// After the base handling, the metered row and its paragraph are restyled with the brush
        /// and paragraph style the base class returns for the current site output option.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trRouMetered.Background = GetSiteOutputOptionBrush();
            paraRouMetered.Style = GetSiteOutputOptionParaStyle();
        }


        #endregion

        #region IReportFragmentCreator members

        protected override void CreateDocumentContent()
        {
            Site site;
            Outputset output;
            site = NetworkSite.Site;
            output = SiteOutput;
            // Both guards return without clearing any table, so content from an earlier build
            // stays in place when the scheme or output is missing.
            if (AssignScheme == null)
            {
                return;
            }
            else if (output == null)
            {
                return;
            }
            TryFindResource("reportValueNAText");
            SortedDictionary<string, string> footNoteContents = new SortedDictionary<string, string>();

            generateReportDescription();

            Output_site_meteredroundabout meteredRouData = output.OutputMeteredRoundabout;
            // First() throws InvalidOperationException when the site has no metered legs; when
            // there are several, only the first in SortedRou_MeteredLegs order is reported.
            Leg meteredLeg = (from l in site.SortedRou_MeteredLegs select l).First();
            runMeteredApproachName.Text = meteredLeg.Name;
            // The orientation label is a localized resource whose key is built from the enum name,
            // so orientation X is looked up as "enumLegOrientation_X"; TryFindResource returns
            // null for a missing key rather than throwing, and the as-cast also yields null for a
            // non-string resource.
            runMeteredApproachLocaiton.Text = TryFindResource("enumLegOrientation_" + meteredLeg.Orientation.ToString()) as string;
            runMeteredRedTimeDisplayed.Text = meteredRouData.Metered_displayed_red.ToString(_formatTimingResults);
            runMeteredBlankTimeDisplayed.Text = meteredRouData.Metered_displayed_blank.ToString(_formatTimingResults);
            // Yellow time is read from the site's input phase data, while the displayed and
            // effective red and blank times beside it come from the output set.
            runMeteredYellowTime.Text = site.Rou_MeteredBlankPhase.Yellow_time.ToString(_formatTimingResults);
            runMeteredRedTimeEffective.Text = meteredRouData.Metered_effective_red.ToString(_formatTimingResults);
            runMeteredBlankTimeEffective.Text = meteredRouData.Metered_effective_blank.ToString(_formatTimingResults);
            // The ratio always uses two decimals whatever the user's timing format, e.g. 0.456
            // becomes "0.46".
            runMeteredBlankTimeRatio.Text = meteredRouData.Blank_time_ratio.ToString("F2");

            // The same percentile text fills the metered heading here and the controlling heading
            // below.
            String strPercentileBackofQueue = Network.stringPercentBackOfQueue;
            // The resource string is a composite format whose {0} receives the percentile text; if
            // the resource is missing, String.Format receives a null format and throws
            // ArgumentNullException.
            runMeteredPercentileBackQueue.Text = String.Format(TryFindResource("reportRouMeterAnalysisPercentileBackQueue") as string, strPercentileBackofQueue);

            populateMeteredLaneSummary(meteredLeg);

            Leg controllingLeg = site.Rou_ControllingLeg;
            runControllingApproachName.Text = controllingLeg.Name;
            runControllingApproachLocation.Text = TryFindResource("enumLegOrientation_" + controllingLeg.Orientation.ToString()) as string;
            // Setback distance is shown rounded to whole units and detection probability to one
            // decimal.
            runDetectorSetbackDistance.Text = site.Rou_controlling_detector_setback_dist.ToString("F0");
            runQueueDetectionProbability.Text = meteredRouData.Controlling_queue_detection_probability.ToString("F1");
            runControllingPercentileBackQueue.Text = String.Format(TryFindResource("reportRouMeterAnalysisControllingPercentileBackQueue") as string, strPercentileBackofQueue);

            populateControllingLaneSummary(controllingLeg);

            // Clearing first keeps footnotes from piling up across rebuilds; rows then follow the
            // SortedDictionary's string key order, so a key "10" comes before "2".
            tablerowgroupFootNote.Rows.Clear();

            foreach (KeyValuePair<string, string> footnoteref in footNoteContents)
            {
                TableRow footNoteRow = new TableRow();
                footNoteRow.Cells.Add(createFootNoteNumCell(footnoteref.Key));

                Paragraph footNotepara = new Paragraph(new Run(footnoteref.Value));
                footNotepara.TextAlignment = TextAlignment.Left;
                footNoteRow.Cells.Add(new TableCell(footNotepara));
                tablerowgroupFootNote.Rows.Add(footNoteRow);
            }

        }

        /// <summary>
        /// Builds one row per approach lane of the output leg that matches the metered leg by
        /// orientation, then one approach subtotal row. Lane and subtotal rows each have 10 cells,
        /// so the two row kinds line up column for column.
        /// </summary>
        private void populateMeteredLaneSummary(Leg meteredLeg)
        {
            TableRow rowSubTotal;
            // An option value of exactly 2 selects the mean back-of-queue columns; any other value
            // selects the percentile columns.
            bool percentile2 = Network.Percentile_queue_option == 2;

            TryFindResource("reportValueNAText");
            Outputset output = SiteOutput;
            rowgroupMeteredLaneSummary.Rows.Clear();

            // Output legs are matched to the input leg by orientation only; when none matches, the
            // method returns with the table already cleared, leaving it empty.
            Output_leg outputmeteredLeg = output.Output_legs.FirstOrDefault(l => l.Orientation == meteredLeg.Orientation);

            if (outputmeteredLeg == null)
            {
                return;
            }
            else
            {
                foreach (Output_lane outputLane in outputmeteredLeg.SortedOutputApproachLanes)
                {
                    TableRow laneRow = new TableRow();
                    // Laneno is shown one-based, so lane 0 is labelled with 1.
                    laneRow.Cells.Add(createValueCell(String.Format(TryFindResource("reportRouMeterAnalysisLaneAndNum") as string, outputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    Output_lane_greenperiod outputMeteredLaneGreenForBlankPeriod = outputLane.OutputLaneGreenperiodForBlank;


                    // The saturation flow cell stays empty when the lane has no blank-period green
                    // record.
                    laneRow.Cells.Add(createValueCell((outputMeteredLaneGreenForBlankPeriod == null ? "" : outputMeteredLaneGreenForBlankPeriod.Satflow_reduced.ToString("F0")), enumSITableCellSuperscript.Superscript));
                    // Empty superscript cells are spacers that keep this row's cell count equal to
                    // the subtotal row's.
                    laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    laneRow.Cells.Add(createValueCell(outputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell((outputLane.Flow_total / outputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell((outputLane.Delay_ctrl).ToString("F1"), enumSITableCellSuperscript.Superscript));

                    if (!percentile2)
                    {
                        laneRow.Cells.Add(createValueCell(outputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        // Queue distance is the vehicle queue times the per-vehicle queue space,
                        // e.g. 4.2 × 7.0 gives "29.4".
                        laneRow.Cells.Add(createValueCell((outputLane.Queue_maxback_percentile * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCell(outputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        laneRow.Cells.Add(createValueCell((outputLane.Queue_maxback_mean * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    }

                    rowgroupMeteredLaneSummary.Rows.Add(laneRow);
                }

                // The subtotal row takes leg-level values (degree of saturation, average delay,
                // leg queue and queue distance) instead of adding up the lane rows, and leaves the
                // saturation flow and capacity columns blank.
                rowSubTotal = new TableRow();

                rowSubTotal.Cells.Add(createApproachCell(TryFindResource("reportRouMeterAnalysisApproach") as string, TextAlignment.Left));
                rowSubTotal.Cells.Add(createApproachCell(""));
                rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                rowSubTotal.Cells.Add(createApproachCell(""));
                rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Deg_satn.ToString("F3")));
                rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Delay_control_average.ToString("F1")));

                if (!percentile2)
                {
                    rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Queue_maxback_percentile.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                    rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Queue_dist_maxback_percentile.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                }
                else
                {
                    rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Queue_maxback_mean.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                    rowSubTotal.Cells.Add(createApproachCell(outputmeteredLeg.Queue_dist_maxback_mean.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                }

                rowgroupMeteredLaneSummary.Rows.Add(rowSubTotal);
                // Padding is applied after every row, the subtotal included, has been added, so
                // all rows get it.
                applyRowLeftRightPadding(rowgroupMeteredLaneSummary);
            }
        }

        /// <summary>
        /// Follows the same steps as the metered builder but adds a red-period saturation flow
        /// column with its spacer, so lane and subtotal rows here have 12 cells instead of 10.
        /// </summary>
        private void populateControllingLaneSummary(Leg controllingLeg)
        {
            TableRow rowSubTotal;
            bool percentile2 = Network.Percentile_queue_option == 2;

            TryFindResource("reportValueNAText");
            Outputset output = SiteOutput;
            rowgroupControllingLaneSummary.Rows.Clear();

            Output_leg outputControllingLeg = output.Output_legs.FirstOrDefault(l => l.Orientation == controllingLeg.Orientation);

            if (outputControllingLeg == null)
            {
                return;
            }
            else
            {
                foreach (Output_lane outputLane in outputControllingLeg.SortedOutputApproachLanes)
                {
                    TableRow laneRow = new TableRow();
                    laneRow.Cells.Add(createValueCell(String.Format(TryFindResource("reportRouMeterAnalysisLaneAndNum") as string, outputLane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    Output_lane_greenperiod outputControllingLaneGreenForBlankPeriod = outputLane.OutputLaneGreenperiodForBlank;
                    // The red-period record is read alongside the blank-period one; either may be
                    // null, and a null record gives an empty cell.
                    Output_lane_greenperiod outputControllingLaneGreenForRedPeriod = outputLane.OutputLaneGreenperiodForRed;

                    laneRow.Cells.Add(createValueCell((outputControllingLaneGreenForBlankPeriod == null ? "" : outputControllingLaneGreenForBlankPeriod.Satflow_reduced.ToString("F0")), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    laneRow.Cells.Add(createValueCell((outputControllingLaneGreenForRedPeriod == null ? "" : outputControllingLaneGreenForRedPeriod.Satflow_reduced.ToString("F0")), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    laneRow.Cells.Add(createValueCell(outputLane.Capacity.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell((outputLane.Flow_total / outputLane.Capacity).ToString("F3"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell((outputLane.Delay_ctrl).ToString("F1"), enumSITableCellSuperscript.Superscript));

                    if (!percentile2)
                    {
                        laneRow.Cells.Add(createValueCell(outputLane.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        laneRow.Cells.Add(createValueCell((outputLane.Queue_maxback_percentile * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCell(outputLane.Queue_maxback_mean.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        laneRow.Cells.Add(createValueCell((outputLane.Queue_maxback_mean * outputLane.Queue_space).ToString("F1"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                    }

                    rowgroupControllingLaneSummary.Rows.Add(laneRow);
                }

                rowSubTotal = new TableRow();

                rowSubTotal.Cells.Add(createApproachCell(TryFindResource("reportRouMeterAnalysisApproach") as string, TextAlignment.Left));
                rowSubTotal.Cells.Add(createApproachCell(""));
                rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                rowSubTotal.Cells.Add(createApproachCell(""));
                // These extra blank cells pad the subtotal row to cover the added red-period
                // columns.
                rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                rowSubTotal.Cells.Add(createApproachCell(""));
                rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Deg_satn.ToString("F3")));
                rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Delay_control_average.ToString("F1")));

                // The subtotal's queue columns follow the same option check as the lane rows, so
                // the lane and subtotal figures always come from the same statistic.
                if (!percentile2)
                {
                    rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Queue_maxback_percentile.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                    rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Queue_dist_maxback_percentile.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                }
                else
                {
                    rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Queue_maxback_mean.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                    rowSubTotal.Cells.Add(createApproachCell(outputControllingLeg.Queue_dist_maxback_mean.ToString("F1")));
                    rowSubTotal.Cells.Add(createApproachSuperscriptCell(""));
                }

                rowgroupControllingLaneSummary.Rows.Add(rowSubTotal);
                applyRowLeftRightPadding(rowgroupControllingLaneSummary);
            }
        }

        /// <summary>
        /// Clears the diagnostic rows before ReportCommon adds its notes for this site and scheme,
        /// so repeated rebuilds do not duplicate the notes.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, AssignScheme);
        }

        #endregion
    }
}
