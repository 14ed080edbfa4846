/*
 * Builds the queue-analysis table of a site report, with one header row per leg, a row per
 * approach lane, an approach summary row per leg and a final intersection row, and can end with a
 * method description and footnotes. Changes to the site, the report template or the leg-order
 * option each rebuild the whole table through CreateDocumentContent. While rows are added, lane
 * and summary values that cannot be shown become "-" with a superscript key. Each key used is
 * stored once in a sorted dictionary, and after the rows are built the dictionary is rendered as
 * footnote rows if the footnote setting is on.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteQueueAnalysisFlowDoc.xaml
    /// </summary>
    public partial class SiteQueueAnalysisFlowDoc
    {
        public SiteQueueAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription from the old site to the new one. Removing the handler
        /// from the old value before adding it for the new one leaves a single subscription, so one
        /// option change does not rebuild the content twice.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Call the base method to clear out the LayoutProperties (only takes effect if the Report Type has been change ie: UserRepTemplateReportFragment = null)
            base.SitePropertyChanged(args);

            if (args.OldValue != null)  // Prevent Warning
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)  // Prevent Warning
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Rebuilds the content after the template changes, but only when a site is set, because
        /// CreateDocumentContent reads Site right away (units, signals flag, model settings).
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Invoke the needed common code
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
                CreateDocumentContent();
        }

        // Create Content event handlers
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) { CreateDocumentContent(); }                  // Invoke the private method to create the content
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }    // Invoke the private method to create the content

        /// <summary>
        /// Rebuilds every generated row from scratch. It sets the unit and percentile header
        /// labels, then for each leg adds a header row, the lane rows and an approach row. It then
        /// adds the intersection row, and last the method description and footnotes unless
        /// footnotes are hidden. The trailing numbers on cell lines are column positions 0 to 15,
        /// so each branch must add exactly one cell per position or later values shift into the
        /// wrong columns.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            #region declare local variables

            // Gathers each footnote key used by any row; keys already present are skipped, so a
            // footnote appears once however many cells cite it.
            var footnotes = new SortedDictionary<string, string>();
            // Set when any leg has a lane with excess queue from a downstream merge; the
            // intersection row then shows dashes in columns 7 to 10.
            bool excessQueueFromDownstreamMerge = false;

            #endregion

            #region Column Headers

            // Picks the unit suffix for the distance headers; with US units a label becomes the
            // resource text followed directly by "(" plus the feet unit string plus ")", with no
            // space before the bracket.
            if (Site.Units == (int)enumUnits.US)
            {
                runDistanceBackofQueue.Text = $"{TryFindResource("reportQueueAnalysisBackofQueueDistance") as string}({TryFindResource("unitstring_Ft")})";                 // 5, 6

                // The green-start and gap-start labels share the same column pair; which one is
                // used depends only on the signals flag.
                if (Site.IsSignals)
                    runDistanceQueueStartGreen.Text = $"{TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string}({TryFindResource("unitstring_Ft")})";   // 7, 8
                else
                    runDistanceQueueStartGreen.Text = $"{TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string}({TryFindResource("unitstring_Ft")})";     // 7, 8

                runDistanceCycleAverageQueue.Text = $"{TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string}({TryFindResource("unitstring_Ft")})";  // 9, 10
                runDistanceOverflowQueue.Text = $"{TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string}({TryFindResource("unitstring_Ft")})";          // 4
            }
            else
            {
                runDistanceBackofQueue.Text = $"{TryFindResource("reportQueueAnalysisBackofQueueDistance") as string}({TryFindResource("unitstring_M")})";                  // 5, 6

                if (Site.IsSignals)
                    runDistanceQueueStartGreen.Text = $"{TryFindResource("reportQueueAnalysisQueueStartGreenDistance") as string}({TryFindResource("unitstring_M")})";    // 7, 8
                else
                    runDistanceQueueStartGreen.Text = $"{TryFindResource("reportQueueAnalysisQueueStartGapDistance") as string}({TryFindResource("unitstring_M")})";      // 7, 8

                runDistanceCycleAverageQueue.Text = $"{TryFindResource("reportQueueAnalysisCycleAverageQueueDistance") as string}({TryFindResource("unitstring_M")})";   // 9, 10
                runDistanceOverflowQueue.Text = $"{TryFindResource("reportQueueAnalysisOverflowQueueDistance") as string}({TryFindResource("unitstring_M")})";           // 4
            }

            // All four percentile headers show the same model percentile, e.g. a Percentile_queue
            // of 95 gives "95" followed by the percentage unit string.
            runPercentileBackofQueue.Text = $"{Site.ModelSetting.Percentile_queue}{TryFindResource("unitstring_Percentage")}";
            runPercentileQueueStartGreen.Text = $"{Site.ModelSetting.Percentile_queue}{TryFindResource("unitstring_Percentage")}";
            runPercentileCycleAverageQueue.Text = $"{Site.ModelSetting.Percentile_queue}{TryFindResource("unitstring_Percentage")}";
            runPercentileQueueStorageRatio.Text = $"{Site.ModelSetting.Percentile_queue}{TryFindResource("unitstring_Percentage")}";

            #endregion

            // Filler text for lane cells whose lane configuration has no value for that column.
            string notApplicable = TryFindResource("reportValueNAText") as string;
            // Holds the footnote key of the latest dashed summary cell; each branch assigns it
            // before use, so a stale value never reaches a cell.
            string skippedStr = "";

            // Clearing first keeps a rebuild from appending a second copy of every row.
            tablerowgroupQueueOutput.Rows.Clear();

            #region Legs

            // Legs come in the order, starting leg and pairing chosen in the interface options;
            // legs with no approach lanes add no rows at all, not even a header.
            foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                UserSettingsManager.Options_Interface.StartingLegInReports,
                                UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Skip legs without approach lanes
                if (leg.SortedOutputApproachLanes.Count() < 1)
                    continue;

                // Leg header row: one cell spanning every column of the table, on the alternate
                // background, showing the localized orientation and the leg name.
                var createRow = new TableRow();
                createRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Leg
                var tableCell = new TableCell(new Paragraph(new Run($"{TryFindResource(string.Concat("enumLegOrientation_", leg.Orientation))}: {leg.Leg.Name}")) { Margin = new Thickness(5, 0, 0, 0) }) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableLaneQueueDistance.Columns.Count };
                createRow.Cells.Add(tableCell);

                tablerowgroupQueueOutput.Rows.Add(createRow);

                #region Lanes

                foreach (var lane in leg.SortedOutputApproachLanes)
                {
                    var laneCreateRow = new TableRow();
                    // Laneno is zero-based, so lane number 0 is shown as "Lane 1".
                    var laneId = $"Lane {lane.Laneno + 1}";
                    var laneDetails = lane.Lane;
                    string distanceColumnOut, distanceColumnQend;

                    #region Lane Id
                    // The segment ids added to the label depend on the lane configuration. With
                    // configuration 4 both Segment1 and Segment2 are used, e.g. ids "A" and "B"
                    // give "Lane 2 (A-B)", and only "A" gives "Lane 2 (A-..)". Configuration 1
                    // uses Segment0, and any other configuration uses Segment1. Empty ids add
                    // nothing.
                    if (laneDetails.Configuration == 4)
                    {
                        if (!string.IsNullOrEmpty(laneDetails.Segment1.Display_id) && !string.IsNullOrEmpty(laneDetails.Segment2.Display_id))
                        {
                            laneId += $" ({laneDetails.Segment1.Display_id}-{laneDetails.Segment2.Display_id})";
                        }
                        else if (!string.IsNullOrEmpty(laneDetails.Segment1.Display_id))
                        {
                            laneId += $" ({laneDetails.Segment1.Display_id}-..)";
                        }
                        else if (!string.IsNullOrEmpty(laneDetails.Segment2.Display_id))
                        {
                            laneId += $"(..-{laneDetails.Segment2.Display_id})";
                        }
                    }
                    else if (laneDetails.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(laneDetails.Segment0.Display_id))
                        {
                            laneId += $" ({laneDetails.Segment0.Display_id})";
                        }
                    }
                    else if (!string.IsNullOrEmpty(laneDetails.Segment1.Display_id))
                    {
                        laneId += $" ({laneDetails.Segment1.Display_id})";
                    }
                    #endregion

                    laneCreateRow.Cells.Add(createValueCell(laneId, TextAlignment.Left, false, new Thickness(5, 0, 0, 0))); // 0

                    #region Continuous Lane Column
                    // A lane with Control_type 4 gets "Y" in the continuous-lane column; other
                    // lanes still get an empty cell so the column positions stay aligned.
                    if (lane.Control_type == 4)
                    {
                        laneCreateRow.Cells.Add(createValueCell("Y", TextAlignment.Center, false, new Thickness(0)));     // 1
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));              // 1
                    }
                    #endregion

                    #region Degree of Saturation, Program Factor & Overflow Queue
                    // F3 rounds to three decimals, e.g. a degree of saturation of 0.8567 shows as
                    // "0.857"; the queue distance uses one decimal.
                    laneCreateRow.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));                    // 2
                    laneCreateRow.Cells.Add(createValueCell(lane.Progression_factor_queue.ToString("F3"), enumSITableCellSuperscript.Superscript));    // 3
                    laneCreateRow.Cells.Add(createValueCell(lane.Queue_dist_overflow.ToString("F1"), enumSITableCellSuperscript.Superscript));         // 4
                    #endregion

                    #region Queue Distances

                    #region Backof Queue
                    // Both superscript holders are reset for each lane. distanceColumnOut stays
                    // empty, so the back-of-queue cells never carry a footnote mark.
                    distanceColumnOut = "";
                    distanceColumnQend = "";

                    laneCreateRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_dist_maxback_mean.ToString("F1"), distanceColumnOut, TextAlignment.Center, false));  // 5
                    laneCreateRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_dist_maxback_percentile.ToString("F1"), distanceColumnOut, TextAlignment.Center, false));  // 6
                    #endregion

                    #region Queue Start Green
                    // When the lane has excess queue from a downstream merge, both green-start
                    // cells become "-" marked with footnote 2 instead of showing distances.
                    if (lane.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        distanceColumnQend = "2";
                        addFootnote(footnotes, distanceColumnQend);
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", distanceColumnQend, TextAlignment.Center, false));    // 7
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", distanceColumnQend, TextAlignment.Center, false));    // 8
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCell(lane.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));         // 7
                        laneCreateRow.Cells.Add(createValueCell(lane.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0)));   // 8
                    }
                    #endregion

                    #region Cycle Average Queue
                    // Over-saturated lanes whose cycle-average queue exceeds the back-of-queue
                    // value are dashed with footnote 1, e.g. Deg_satn 1.05, cycle average 120.0
                    // and back of queue 110.0. This test comes before the downstream-merge test,
                    // so footnote 1 wins when both hold.
                    if (lane.Deg_satn > 1 && lane.Queue_dist_cycav_mean > lane.Queue_dist_maxback_mean)
                    {
                        skippedStr = "1";
                        addFootnote(footnotes, skippedStr);
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", skippedStr, TextAlignment.Center, false));  // 9
                    }
                    else if (lane.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        distanceColumnQend = "2";
                        addFootnote(footnotes, distanceColumnQend);
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", distanceColumnQend, TextAlignment.Center, false));  // 9
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center, false));  // 9
                    }

                    // The percentile cell is tested on its own, so the mean and percentile cells
                    // of one lane can carry different footnotes or none.
                    if (lane.Deg_satn > 1 && lane.Queue_dist_cycav_percentile > lane.Queue_dist_maxback_percentile)
                    {
                        skippedStr = "1";
                        addFootnote(footnotes, skippedStr);
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", skippedStr, TextAlignment.Center, false));  // 10
                    }
                    else if (lane.Excess_queue_from_downstream_merge_mean > 0)
                    {
                        distanceColumnQend = "2";
                        addFootnote(footnotes, distanceColumnQend);
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript("-", distanceColumnQend, TextAlignment.Center, false));  // 10
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center, false));  // 10
                    }
                    #endregion

                    // Storage ratios use two decimals, e.g. 0.876 shows as "0.88".
                    laneCreateRow.Cells.Add(createValueCell(lane.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 11
                    laneCreateRow.Cells.Add(createValueCell(lane.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 12

                    #endregion

                    #region Probability of Blockage
                    // Blockage probability is stored as a fraction and shown as a percentage, e.g.
                    // 0.123 gives "12.3". Lanes of configurations other than 1 and 4 show the N/A
                    // text.
                    if (laneDetails.Configuration == 1 || laneDetails.Configuration == 4)
                    {
                        laneCreateRow.Cells.Add(createValueCell((lane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));    // 13
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));                            // 13
                    }
                    #endregion

                    #region Probability of Short lane Overflow
                    // Column 14 has three cases. Configuration 4 whose short-lane flow was not
                    // moved shows the short-lane overflow probability. Other configurations except
                    // 1 show the blockage probability. Configuration 1 shows N/A. All values are
                    // scaled by 100 as in column 13.
                    if (lane.Lane.Configuration == 4 && !lane.Shortlane_flow_moved)
                    {
                        laneCreateRow.Cells.Add(createValueCell((lane.Prob_shortlane_overflow * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));    // 14
                    }
                    else if (lane.Lane.Configuration != 1)
                    {
                        laneCreateRow.Cells.Add(createValueCell((lane.Prob_blockage * 100).ToString("F1"), enumSITableCellSuperscript.Superscript));              // 14
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCell(notApplicable, enumSITableCellSuperscript.Superscript));                                         // 14
                    }
                    #endregion

                    #region Overflow Lane
                    // The overflow merge lane number is zero-based and shown one-based, e.g. 2
                    // shows as "3"; the wider right margin applies to both branches.
                    if (lane.Lane.Configuration != 1)
                    {
                        laneCreateRow.Cells.Add(createValueCell($"{(lane.Lane.Segment1.Overflow_merge_lane_num_1 + 1)}", new Thickness(0, 0, 15, 0)));   // 15
                    }
                    else
                    {
                        laneCreateRow.Cells.Add(createValueCell(notApplicable, new Thickness(0, 0, 15, 0)));   // 15
                    }
                    #endregion

                    tablerowgroupQueueOutput.Rows.Add(laneCreateRow);
                }

                #endregion

                #region Legs Approach Summary

                {
                    // The approach row repeats the leg totals under the lane rows; columns that
                    // have no leg-level value (1, 3, 4, 13 to 15) get empty cells to keep
                    // positions aligned.
                    var approachCreateRow = new TableRow();

                    // Approach
                    approachCreateRow.Cells.Add(createApproachCell(TryFindResource("reportQueueAnalysisApproach") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0))); // 0
                    approachCreateRow.Cells.Add(createApproachCell(""));  // 1

                    approachCreateRow.Cells.Add(createApproachCell(leg.Deg_satn.ToString("F3")));  // 2
                    approachCreateRow.Cells.Add(createApproachCell(""));  // 3
                    approachCreateRow.Cells.Add(createApproachCell(""));  // 4

                    approachCreateRow.Cells.Add(createApproachCell(leg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 5
                    approachCreateRow.Cells.Add(createApproachCell(leg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 6

                    // One lane with downstream-merge excess queue dashes all four green-start and
                    // cycle-average cells of the approach with footnote 2. It also sets the flag
                    // that does the same on the intersection row.
                    if (leg.Output_lanes.Any(lane => lane.Excess_queue_from_downstream_merge_mean > 0))
                    {
                        excessQueueFromDownstreamMerge = true;
                        skippedStr = "2";
                        addFootnote(footnotes, skippedStr);
                        approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 7
                        approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 8
                        approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 9
                        approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 10
                    }
                    else
                    {
                        approachCreateRow.Cells.Add(createApproachCell(leg.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 7
                        approachCreateRow.Cells.Add(createApproachCell(leg.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 8

                        // Uses the same over-saturation rule as the lane rows, applied to leg
                        // totals: the cycle-average mean is dashed with footnote 1 when saturation
                        // exceeds 1 and it exceeds the back-of-queue mean.
                        if (leg.Deg_satn > 1 && leg.Queue_dist_cycav_mean > leg.Queue_dist_maxback_mean)
                        {
                            skippedStr = "1";
                            addFootnote(footnotes, skippedStr);
                            approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 9
                        }
                        else
                        {
                            approachCreateRow.Cells.Add(createApproachCellWithSuperScript(leg.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center)); // 9
                        }

                        if (leg.Deg_satn > 1 && leg.Queue_dist_cycav_percentile > leg.Queue_dist_maxback_percentile)
                        {
                            skippedStr = "1";
                            addFootnote(footnotes, skippedStr);
                            approachCreateRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 10
                        }
                        else
                        {
                            approachCreateRow.Cells.Add(createApproachCellWithSuperScript(leg.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center)); // 10
                        }
                    }

                    approachCreateRow.Cells.Add(createApproachCell(leg.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 11
                    approachCreateRow.Cells.Add(createApproachCell(leg.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 12

                    approachCreateRow.Cells.Add(createApproachCell("")); // 13
                    approachCreateRow.Cells.Add(createApproachCell("")); // 14
                    approachCreateRow.Cells.Add(createApproachCell("")); // 15

                    tablerowgroupQueueOutput.Rows.Add(approachCreateRow);
                }
                #endregion
            }

            #endregion

            #region Intersection Summary

            // The intersection totals come from the first entry of the site vehicle output.
            var intersectionOutputLanes = Outputset.Output_site_vehicles.FirstOrDefault();
            {
                var createRow = new TableRow();
                createRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Intersection Name
                createRow.Cells.Add(createIntersectionCell(TryFindResource("reportQueueAnalysisIntersection") as string, TextAlignment.Left, false, new Thickness(5, 0, 0, 0))); // 0
                createRow.Cells.Add(createIntersectionCell(""));  // 1

                createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Deg_satn.ToString("F3"))); // 2
                createRow.Cells.Add(createIntersectionCell(""));  // 3
                createRow.Cells.Add(createIntersectionCell(""));  // 4
                createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 5
                createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 6

                // The flag was set during the leg loop, so any leg with merge excess queue turns
                // columns 7 to 10 of the intersection row into footnote-2 dashes.
                if (excessQueueFromDownstreamMerge)
                {
                    skippedStr = "2";
                    addFootnote(footnotes, skippedStr);
                    createRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 7
                    createRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 8
                    createRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 9
                    createRow.Cells.Add(createApproachCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 10
                }
                else
                {
                    createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_dist_greenstart_mean.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 7
                    createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_dist_greenstart_percentile.ToString("F1"), TextAlignment.Center, false, new Thickness(0))); // 8

                    // Uses the over-saturation rule of the lane and approach rows, applied to the
                    // intersection totals.
                    if (intersectionOutputLanes.Deg_satn > 1 && intersectionOutputLanes.Queue_dist_cycav_mean > intersectionOutputLanes.Queue_dist_maxback_mean)
                    {
                        skippedStr = "1";
                        addFootnote(footnotes, skippedStr);
                        createRow.Cells.Add(createIntersectionCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 9
                    }
                    else
                    {
                        createRow.Cells.Add(createIntersectionCellWithSuperScript(intersectionOutputLanes.Queue_dist_cycav_mean.ToString("F1"), "", TextAlignment.Center)); // 9
                    }

                    if (intersectionOutputLanes.Deg_satn > 1 && intersectionOutputLanes.Queue_dist_cycav_percentile > intersectionOutputLanes.Queue_dist_maxback_percentile)
                    {
                        skippedStr = "1";
                        addFootnote(footnotes, skippedStr);
                        createRow.Cells.Add(createIntersectionCellWithSuperScript("-", skippedStr, TextAlignment.Center)); // 10
                    }
                    else
                    {
                        createRow.Cells.Add(createIntersectionCellWithSuperScript(intersectionOutputLanes.Queue_dist_cycav_percentile.ToString("F1"), "", TextAlignment.Center)); // 10
                    }
                }

                createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_storage_ratio_avg.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 11
                createRow.Cells.Add(createIntersectionCell(intersectionOutputLanes.Queue_storage_ratio_percentile.ToString("F2"), TextAlignment.Center, false, new Thickness(0))); // 12
                createRow.Cells.Add(createIntersectionCell(""));  // 13
                createRow.Cells.Add(createIntersectionCell(""));  // 14
                createRow.Cells.Add(createIntersectionCell(""));  // 15

                tablerowgroupQueueOutput.Rows.Add(createRow);
            }

            #endregion

            bool footnotesVisible;

            // A user template's own footnote setting comes first; without one, the standard
            // setting for report 127, fragment 12701 decides.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127)
                                       .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12701).FootnotesVisible;

            // When footnotes are hidden, both the method description and the footnote rows are
            // cleared and the method returns early, so text from an earlier build does not remain.
            if (!footnotesVisible)
            {
                rowgroupQueueMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            #region QUEUE ANALYSIS FOOTNOTES
            // The description rebuilds itself, and the footnote group is cleared before it is
            // filled from the keys gathered during this build.
            generateReportDescription();
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, footnotes);

            #endregion
        }


        #region FOOTNOTES

        /// <summary>
        /// Adds a footnote to the SortedDictionary using given key
        /// </summary>
        /// <param name="fnDict">The SortedDictionary with Footnotes</param>
        /// <param name="key">The key for the footnote</param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Keys "1" and "2" read their text from the queue-analysis footnote resources; any
            // other key reads from the lane-summary footnote resources. A key already in the
            // dictionary is left unchanged, whichever branch applies.
            if (key == "1" | key == "2")
            {
                if (fnDict.ContainsKey(key))
                    return;

                fnDict.Add(key, TryFindResource(string.Format("reportQueueAnalysisFootnote_{0}", key)) as string);
            }
            else
            {
                if (fnDict.ContainsKey(key))
                    return;

                fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// Populates the footnotes for the Lane Queue Analysis
        /// </summary>
        /// <param name="rowgroup"></param>
        /// <param name="fnDict">The SortedDictionary with Footnotes</param>
        protected void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // Only numeric Key characters were added - we want those first
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // The second OrderBy is stable, so keys are ordered by length and then by key,
                // e.g. "10", "2" and "9" come out as "2", "9", "10". Keys made only of digits come
                // first, and the second loop adds the rest in the same order.
                if (kvp.Key.All(char.IsDigit))
                    AddNewFootNoteRow(kvp, rowgroup);
            }

            // Add non-numeric footnotes 
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (!kvp.Key.All(char.IsDigit))
                    AddNewFootNoteRow(kvp, rowgroup);
            }
        }

        /// <summary>
        /// Each footnote row has two cells: the key in the superscript footnote brush, then the
        /// footnote text, both left-aligned.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            var createTableRow = new TableRow();

            #region FOOTNOTE KEY CELL # 126
            var tablecellSuperScript = new Paragraph(new Run(kvp.Key))
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush,
                TextAlignment = TextAlignment.Left
            };
            createTableRow.Cells.Add(new TableCell(tablecellSuperScript));
            #endregion

            #region FOOTNOTE VALUE CELL
            var tablecell = new Paragraph(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left
            };
            createTableRow.Cells.Add(new TableCell(tablecell));
            #endregion

            rowgroup.Rows.Add(createTableRow);
        }



        /// <summary>
        /// Generates the Method Description
        /// </summary>
        private void generateReportDescription()
        {
            // Clears the group so a rebuild does not stack descriptions; each ReportCommon helper
            // then gets the site and the row group.
            rowgroupQueueMethodDescrip.Rows.Clear();

            ReportCommon.AddRowRoundaboutCapacityModel(Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupQueueMethodDescrip);
            ReportCommon.AddRowShortLaneQueueStorageRatio(Site, rowgroupQueueMethodDescrip);
        }


        #endregion

    }
}
