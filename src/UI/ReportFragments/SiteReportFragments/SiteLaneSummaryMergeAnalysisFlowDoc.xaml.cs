/*
 * Builds the merge analysis table of a site report as WPF flow-document rows, with one block of
 * rows per exit lane on legs that have an exit short lane. CreateDocumentContent clears the row
 * group and sets the length unit labels from Site.Units. It then walks the site's sorted legs and,
 * for each non-PapCycle exit lane, finds that lane's Output_lane_exit in Outputset. From it, it
 * emits a leg header, a merge type row, an exit short lane row and a merge lane row. If no leg
 * qualifies, one message row is added instead, and row padding is applied once every row exists.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;

    public partial class SiteLaneSummaryMergeAnalysisFlowDoc : BaseSiteOutputFlowDocument
    {

        public SiteLaneSummaryMergeAnalysisFlowDoc()
        {
            // Creates the XAML-defined elements (tableMergeAnalysis,
            // tablerowgroupMergeAnalysisOutput and the unit runs) that CreateDocumentContent
            // writes into, so it must run before any content is built.
            InitializeComponent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            object oldvalue = args.OldValue;
            object newvalue = args.NewValue;
        }

        /// <summary>
        /// Rebuilds the table when the road-name setting changes; a full rebuild is safe because
        /// CreateDocumentContent clears all rows first.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        /// <summary>
        /// Same full rebuild, triggered by a change to the standard report fragment settings.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Regenerates every row of the merge analysis table from Site and Outputset. The column
        /// count of tableMergeAnalysis drives the spans, so header and message rows always stretch
        /// across the whole table.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Clearing first keeps repeated rebuilds from appending duplicate rows.
            tablerowgroupMergeAnalysisOutput.Rows.Clear();
            // Stays false only if no leg reports an exit short lane; it decides whether the
            // fallback message row is shown at the end.
            bool anyExitShortLanes = false;

            // Only a Units value of exactly 1 selects the feet unit string; any other value falls
            // through to metres. Both length column headers always get the same unit.
            if (Site.Units == 1)
            {
                this.runMergeAnalysisShortLaneLengthUnit.Text = this.TryFindResource("unitstring_Ft") as string;
                this.runMergeAnalysisExitQueueLengthUnit.Text = this.TryFindResource("unitstring_Ft") as string;
            }
            else
            {

                this.runMergeAnalysisShortLaneLengthUnit.Text = this.TryFindResource("unitstring_M") as string;
                this.runMergeAnalysisExitQueueLengthUnit.Text = this.TryFindResource("unitstring_M") as string;
            }

            // Legs are visited in SortedExistingLegs order, so the report order follows that sort.
            foreach (Leg leg in this.Site.SortedExistingLegs)
            {
                // Legs without an exit short lane add no rows at all, not even a header.
                if (!leg.hasExitShortLane)
                {
                    continue;
                }

                // Set once the leg's flag is true, even if all of its exit lanes turn out to be
                // PapCycle lanes and no lane rows follow. In that case the leg header is still
                // shown and the "no exit short lanes" message is suppressed.
                anyExitShortLanes = true;

                TableRow exitLegContent = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                // The orientation label comes from a resource keyed "enumLegOrientation_" plus the
                // orientation value. If the key is missing, TryFindResource gives null and the
                // interpolation leaves that part empty, so the header still reads "Exit: name".
                // The 3-unit top padding separates this first header from the previous leg's rows.
                exitLegContent.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation)} {"Exit"}: {leg.Name}"))) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 3, 0, 0) });
                tablerowgroupMergeAnalysisOutput.Rows.Add(exitLegContent);

                // Position of the current lane among the leg's non-PapCycle exit lanes. It picks
                // out the first lane (no repeated header) and the last lane (padded merge lane
                // row).
                int i = 0;

                // PapCycle lanes are skipped here and in both last-lane counts below, so i and
                // those counts use the same filtered sequence.
                foreach (var lane in leg.SortedExitLanes.Where(e => e.LaneConfiguration != SI.Resources.enumSILaneConfigurations.PapCycle))
                {
                    // Precondition: Outputset must hold an output leg for this leg and an exit
                    // entry with the same Laneno. Both FirstOrDefault results are used without a
                    // null check.
                    Output_lane_exit data = Outputset.Output_legs.FirstOrDefault(o => o.Leg == leg).Output_lane_exits.FirstOrDefault(l => l.Laneno == lane.Laneno);

                    // Every lane after the first gets its own copy of the leg header, so each lane
                    // block stands alone. Unlike the first header, the copy has no top padding.
                    if (i >= 1)
                    {
                        TableRow exitLegRepeatedContent = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        exitLegRepeatedContent.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation)} {"Exit"}: {leg.Name}"))) { ColumnSpan = tableMergeAnalysis.Columns.Count });
                        tablerowgroupMergeAnalysisOutput.Rows.Add(exitLegRepeatedContent);
                    }

                    // Applied lanes show full computed figures for the short lane and its merge
                    // lane. Otherwise both rows carry only a "not applied" note.
                    if (data.Merge_analysis_applied)
                    {
                        TableRow mergeTypeRow = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        // A Merge_type of 1 is shown as "Priority" and every other value as
                        // "Zipper". The same value also decides whether the merge lane is opposed
                        // below.
                        mergeTypeRow.Cells.Add(createMergeTypeCell(lane.LaneExit.Merge_type == 1 ? "Priority" : "Zipper"));
                        tablerowgroupMergeAnalysisOutput.Rows.Add(mergeTypeRow);

                        TableRow exitShortLaneRow = new TableRow();
                        // The applied short lane row writes one cell per column in the same order
                        // as the merge lane row, fixing decimals per quantity. Flows and
                        // capacities use F0, gaps and headways F2, degree of saturation F3, and
                        // delays and queues F1.
                        exitShortLaneRow.Cells.Add(createValueCell("Exit Short Lane", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), superscript: enumSITableCellSuperscript.Superscript));
                        // The opposing percentage comes from the merge parameter set whose
                        // Merge_type matches the lane's current merge type. Such a set must exist,
                        // since the lookup result is used directly.
                        exitShortLaneRow.Cells.Add(createValueCell((lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_shortlane).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Opposing_flow_rate_veh_sl).ToString("F0"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Opposing_flow_rate_pcu_sl).ToString("F0"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Critical_gap_sl).ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Followup_headway_sl).ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Lane_flow_rate_sl).ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Capacity_sl).ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Deg_satn_sl).ToString("F3"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Min_delay_sl).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Merge_delay_sl).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Queue_maxback_mean_sl).ToString("F1"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                        exitShortLaneRow.Cells.Add(createValueCell((data.Queue_dist_maxback_mean_sl).ToString("F1"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                        tablerowgroupMergeAnalysisOutput.Rows.Add(exitShortLaneRow);

                        // The merge lane is the exit lane whose Laneno equals the short lane's
                        // Overflow_merge_lane_num_1. It is searched in the unfiltered exit lane
                        // list, so a PapCycle lane could match.
                        var mergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
                        TableRow exitMergeLaneRow = new TableRow();

                        // True only for the leg's last non-PapCycle exit lane. With three such
                        // lanes, this holds when i is 2, and that final merge lane row is built
                        // with the padded cell helper instead of the superscript one.
                        if (i == leg.SortedExitLanes.Where(e => e.LaneConfiguration != SI.Resources.enumSILaneConfigurations.PapCycle).Count() - 1)
                        {
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding("Merge Lane", alignment: TextAlignment.Left));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding(mergeLane.Laneno_ForDisplay_Str));

                            // Only short or segmented merge lanes have a first-segment length to
                            // show; full lanes show a dash.
                            if (mergeLane.isShortOrSegmented)
                            {
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding(mergeLane.Segment1.Length.ToString()));
                            }
                            else
                            {
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding("-"));
                            }

                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane).ToString("F1")));

                            // A priority merge (type 1) has no opposing flow for the merge lane. A
                            // single cell spanning 4 replaces the two opposing flow, critical gap
                            // and follow-up headway cells, so the later columns stay aligned.
                            if (lane.LaneExit.Merge_type == 1)
                            {
                                TableCell notOpposedCell = createValueCellWithPadding("Merge Lane is not Opposed", alignment: TextAlignment.Right);
                                notOpposedCell.ColumnSpan = 4;
                                exitMergeLaneRow.Cells.Add(notOpposedCell);
                            }
                            else
                            {
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Opposing_flow_rate_veh_ml).ToString("F0"), alignment: TextAlignment.Right));
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Opposing_flow_rate_pcu_ml).ToString("F0"), alignment: TextAlignment.Right));
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Critical_gap_ml).ToString("F2")));
                                exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Followup_headway_ml).ToString("F2")));
                            }

                            // These columns are written in both merge types, after either the four
                            // opposing cells or the spanning note.
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Lane_flow_rate_ml).ToString("F0")));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Capacity_ml).ToString("F0")));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Deg_satn_ml).ToString("F3")));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Min_delay_ml).ToString("F1")));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Merge_delay_ml).ToString("F1")));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Queue_maxback_mean_ml).ToString("F1"), alignment: TextAlignment.Right));
                            exitMergeLaneRow.Cells.Add(createValueCellWithPadding((data.Queue_dist_maxback_mean_ml).ToString("F1"), alignment: TextAlignment.Right));
                        }
                        else
                        {
                            // Mirrors the padded branch cell for cell, but uses the superscript
                            // helper for merge lane rows that are not the leg's last.
                            exitMergeLaneRow.Cells.Add(createValueCell("Merge Lane", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell(mergeLane.Laneno_ForDisplay_Str, superscript: enumSITableCellSuperscript.Superscript));

                            if (mergeLane.isShortOrSegmented)
                            {
                                exitMergeLaneRow.Cells.Add(createValueCell(mergeLane.Segment1.Length.ToString(), superscript: enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                exitMergeLaneRow.Cells.Add(createValueCell("-", superscript: enumSITableCellSuperscript.Superscript));
                            }

                            exitMergeLaneRow.Cells.Add(createValueCell((lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));

                            if (lane.LaneExit.Merge_type == 1)
                            {
                                TableCell notOpposedCell = createValueCell("Merge Lane is not Opposed", align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript);
                                notOpposedCell.ColumnSpan = 4;
                                exitMergeLaneRow.Cells.Add(notOpposedCell);
                            }
                            else
                            {
                                exitMergeLaneRow.Cells.Add(createValueCell((data.Opposing_flow_rate_veh_ml).ToString("F0"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                                exitMergeLaneRow.Cells.Add(createValueCell((data.Opposing_flow_rate_pcu_ml).ToString("F0"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                                exitMergeLaneRow.Cells.Add(createValueCell((data.Critical_gap_ml).ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                                exitMergeLaneRow.Cells.Add(createValueCell((data.Followup_headway_ml).ToString("F2"), superscript: enumSITableCellSuperscript.Superscript));
                            }

                            exitMergeLaneRow.Cells.Add(createValueCell((data.Lane_flow_rate_ml).ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Capacity_ml).ToString("F0"), superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Deg_satn_ml).ToString("F3"), superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Min_delay_ml).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Merge_delay_ml).ToString("F1"), superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Queue_maxback_mean_ml).ToString("F1"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                            exitMergeLaneRow.Cells.Add(createValueCell((data.Queue_dist_maxback_mean_ml).ToString("F1"), align: TextAlignment.Right, superscript: enumSITableCellSuperscript.Superscript));
                        }

                        // Rows are added in the fixed order merge type, short lane, merge lane,
                        // which the table layout expects.
                        tablerowgroupMergeAnalysisOutput.Rows.Add(exitMergeLaneRow);
                    }
                    else
                    {
                        // A merge type row reading "Not Applied" keeps the same block shape as
                        // applied lanes.
                        TableRow analysisNotApplied = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        analysisNotApplied.Cells.Add(createMergeTypeCell("Not Applied"));
                        tablerowgroupMergeAnalysisOutput.Rows.Add(analysisNotApplied);

                        TableRow mergeLaneNonExistentHead = new TableRow();
                        mergeLaneNonExistentHead.Cells.Add(createValueCell("Exit Short Lane", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript));
                        mergeLaneNonExistentHead.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, superscript: enumSITableCellSuperscript.Superscript));
                        TableCell shortLaneNotAppliedCell = createValueCell("Merge Analysis not applied.", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript);
                        // The note fills every column after the label and lane number cells. With
                        // a 15-column table, for example, it spans 13.
                        shortLaneNotAppliedCell.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                        shortLaneNotAppliedCell.Padding = new Thickness(15, 0, 0, 0);
                        mergeLaneNonExistentHead.Cells.Add(shortLaneNotAppliedCell);
                        tablerowgroupMergeAnalysisOutput.Rows.Add(mergeLaneNonExistentHead);

                        // The merge lane row is still shown when analysis is not applied. The same
                        // Overflow_merge_lane_num_1 lookup must find a lane, since its display
                        // number is read directly.
                        var mergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
                        TableRow mergeLaneRow = new TableRow();
                        TableCell mergeLaneNotAppliedCell;

                        // Same last-lane test as the applied branch, so the last block of a leg is
                        // padded the same way whether or not analysis was applied.
                        if (i == leg.SortedExitLanes.Where(e => e.LaneConfiguration != SI.Resources.enumSILaneConfigurations.PapCycle).Count() - 1)
                        {
                            mergeLaneRow.Cells.Add(createValueCellWithPadding("Merge Lane", alignment: TextAlignment.Left));
                            mergeLaneRow.Cells.Add(createValueCellWithPadding(mergeLane.Laneno_ForDisplay_Str));
                            mergeLaneNotAppliedCell = createValueCellWithPadding("Merge Analysis not applied.", alignment: TextAlignment.Left);
                        }
                        else
                        {
                            mergeLaneRow.Cells.Add(createValueCell("Merge Lane", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript));
                            mergeLaneRow.Cells.Add(createValueCell(mergeLane.Laneno_ForDisplay_Str, superscript: enumSITableCellSuperscript.Superscript));
                            mergeLaneNotAppliedCell = createValueCell("Merge Analysis not applied.", align: TextAlignment.Left, superscript: enumSITableCellSuperscript.Superscript);
                        }

                        // The span and padding are set after either branch so both variants of the
                        // note line up with the short lane note above.
                        mergeLaneNotAppliedCell.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                        mergeLaneNotAppliedCell.Padding = new Thickness(15, 0, 0, 0);
                        mergeLaneRow.Cells.Add(mergeLaneNotAppliedCell);
                        tablerowgroupMergeAnalysisOutput.Rows.Add(mergeLaneRow);
                    }
                    // Counts every non-PapCycle lane, applied or not, keeping it in step with the
                    // filtered count used in the last-lane tests.
                    i++;
                }

            }


            // Reached only when no leg has an exit short lane, so the table never renders with
            // just its header.
            if (anyExitShortLanes == false)
            {
                //display text saying no Exit Short Lanes
                TableRow exitShortLaneRow = new TableRow();
                TableCell noExitShortLanesCell = new TableCell(new Paragraph(new Run("There are no Exit Short Lanes for Merge Analysis at this Site."))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableMergeAnalysis.Columns.Count };

                exitShortLaneRow.Foreground = System.Windows.Media.Brushes.DarkBlue;
                exitShortLaneRow.Cells.Add(noExitShortLanesCell);

                tablerowgroupMergeAnalysisOutput.Rows.Add(exitShortLaneRow);
            }

            // Runs once after every row, including the fallback row, has been added, so the
            // padding reaches all of them.
            applyRowLeftRightPadding(tablerowgroupMergeAnalysisOutput);
        }
        /// <summary>
        /// Builds a full-width cell reading "Merge Type: " followed by the given text in bold, for
        /// example "Merge Type: Zipper". The applied and not-applied branches both use it to open
        /// each lane block.
        /// </summary>
        private TableCell createMergeTypeCell(string text)
        {
            Run mergeTypeRun = new Run("Merge Type: ");
            Run mergeTypeRunBold = new Run(text) { FontWeight = FontWeights.Bold };

            Paragraph para = new Paragraph();
            para.Inlines.Add(mergeTypeRun);
            para.Inlines.Add(mergeTypeRunBold);

            // Spans all table columns like the leg headers, with 3 units of bottom padding above
            // the lane rows that follow.
            TableCell cell = new TableCell(para) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 0, 0, 3) };

            return cell;

        }
    }
}
