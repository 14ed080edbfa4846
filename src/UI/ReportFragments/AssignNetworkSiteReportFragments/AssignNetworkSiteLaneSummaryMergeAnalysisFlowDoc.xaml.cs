/*
 * Builds the rows of a WPF flow-document table that reports merge analysis results for the exit
 * short lanes of a site. CreateDocumentContent clears the table's row group and walks every
 * existing leg that has an exit short lane. For each configured exit lane it adds a merge type
 * row, an exit short lane row and a merge lane row, with figures taken from that lane's exit
 * output in the site's output set. When that output says merge analysis was not applied, the three
 * rows carry a note instead of figures. Template and settings changes rebuild the whole table,
 * while a site output option change only restyles one row and paragraph.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MIMEVIA = AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneSummaryMergeAnalysisFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneSummaryMergeAnalysisFlowDoc : UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteLaneSummaryMergeAnalysisFlowDoc()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Only defers to the base class; a scheme change does not rebuild the table here.
        /// </summary>
        override protected void AssignSchemePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            var oldValue = args.OldValue;
            var newValue = args.NewValue;
        }

        /// <summary>
        /// Rows are built in code rather than declared in XAML, so a new report fragment template
        /// needs a full rebuild to show up.
        /// </summary>
        override protected void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilding is safe to repeat because CreateDocumentContent clears the row group before
        /// adding rows.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {

            CreateDocumentContent();

        }

        /// <summary>
        /// Same full rebuild as above; no state beyond the row group is kept between builds.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();

        }


        /// <summary>
        /// Restyles the existing trMerge row and paraMerge paragraph from the current option
        /// without regenerating the table rows.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trMerge.Background = GetSiteOutputOptionBrush();
            paraMerge.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Reads the site and output set from the base class, then appends rows to
        /// tablerowgroupMergeAnalysisOutput in leg order and exit-lane order, ending with shared
        /// left and right padding.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            var NetworkSite = this.NetworkSite;
            Site site = NetworkSite.Site;
            Outputset SiteOutput = this.SiteOutput;

            // Without this clear, each rebuild triggered by a property or settings change would
            // append a second copy of every row.
            tablerowgroupMergeAnalysisOutput.Rows.Clear();
            
            // Becomes true as soon as any leg has an exit short lane; if it stays false, a single
            // explanatory row is added at the end.
            var isOpposedMergeAnalysisApplied = false;
            
            // Sets the length unit label: US sites get the feet resource, and every other units
            // value falls through to metres. If the resource is missing, the cast gives null.
            if (site.Units == (int)enumUnits.US) // US
                runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_Ft") as string;
            else // Metric
                runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_M") as string;


            foreach (Leg leg in site.SortedExistingLegs)
            {
                if (leg.hasExitShortLane)
                {
                    isOpposedMergeAnalysisApplied = true;

                    // The leg header spans all table columns and reads as orientation text, "Exit"
                    // and leg name. The orientation text comes from a resource key built from the
                    // orientation value, and it formats as empty if that key is not found.
                    TableRow trLeg = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                    trLeg.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}",
                                                                       TryFindResource("enumLegOrientation_" + leg.Orientation), 
                                                                            "Exit", 
                                                                            leg.Name)))) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 3, 0, 0) });
                    tablerowgroupMergeAnalysisOutput.Rows.Add(trLeg);
                  
                    // Counts the exit lanes already written for this leg. The first lane reuses
                    // the header above; each later lane gets its own repeated header.
                    var exitCount = 0;

                    // Lanes whose configuration is None are skipped here, and the same filter is
                    // used when counting lanes for isLastExitLane, so the index and the count
                    // agree.
                    foreach (Lane lane in leg.SortedExitLanes.Where(e => e.LaneConfiguration !=
                        AlroVex.SI.Resources.enumSILaneConfigurations.None))
                    {
                        // Finds the output leg whose Leg equals this leg, then the lane exit
                        // output with the same lane number; this result feeds every figure in both
                        // lane rows.
                        var laneExitOutput = SiteOutput.Output_legs.FirstOrDefault(o => o.Leg == leg).Output_lane_exits.FirstOrDefault(l => l.Laneno == lane.Laneno);

                        // Repeated headers for the second and later lanes have no top padding,
                        // unlike the first header of the leg.
                        if (exitCount >= 1)
                        {
                            trLeg = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                            trLeg.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}",
                                                                               TryFindResource("enumLegOrientation_" + leg.Orientation),
                                                                                    "Exit",
                                                                                    leg.Name)))) { ColumnSpan = tableMergeAnalysis.Columns.Count });
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trLeg);
                        }

                        // True only for the final configured lane. For example, with three
                        // configured exit lanes, exitCount 2 equals 3 - 1. On that lane the merge
                        // lane row uses padded cells instead of superscript cells.
                        var isLastExitLane = exitCount == leg.SortedExitLanes.Where(e => e.LaneConfiguration !=
                            AlroVex.SI.Resources.enumSILaneConfigurations.None).Count() - 1;

                        // When analysis was not applied, the lane still gets its three rows: a
                        // "Not Applied" merge type row, then exit short lane and merge lane rows
                        // whose figures are replaced by a note.
                        if (!laneExitOutput.Merge_analysis_applied)
                        {
                            var ma_trLeg = new TableRow();
                            ma_trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            ma_trLeg.Cells.Add(createMergeTypeCell("Not Applied"));
                            tablerowgroupMergeAnalysisOutput.Rows.Add(ma_trLeg);

                            var ma_trLaneExit = new TableRow();
                            ma_trLaneExit.Cells.Add(createValueCell("Exit Short Lane", 
                                                                    TextAlignment.Left,
                                                                    enumSITableCellSuperscript.Superscript));
                            ma_trLaneExit.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str,
                                                                    enumSITableCellSuperscript.Superscript));
                            var ma_tableCell = createValueCell("Merge Analysis not applied.", TextAlignment.Left,
                                                                enumSITableCellSuperscript.Superscript);
                            // The note fills every column after the label and lane number cells;
                            // for instance, a 13-column table gives a span of 11.
                            ma_tableCell.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                            ma_tableCell.Padding = new Thickness(15, 0, 0, 0);
                            ma_trLaneExit.Cells.Add(ma_tableCell);

                            tablerowgroupMergeAnalysisOutput.Rows.Add(ma_trLaneExit);

                            // The merge lane is the exit lane whose number matches the short
                            // lane's Segment1 overflow merge lane number.
                            var ma_exitMergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
                            var ma_trMergeLane = new TableRow();
                            TableCell ma_mergeLaneCell;
                            // The last lane uses createValueCellWithPadding, matching the merge
                            // lane row of the applied branch.
                            if (isLastExitLane)
                            {
                                ma_trMergeLane.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                                ma_trMergeLane.Cells.Add(createValueCellWithPadding(ma_exitMergeLane.Laneno_ForDisplay_Str));
                                ma_mergeLaneCell = createValueCellWithPadding("Merge Analysis not applied.", TextAlignment.Left);
                            }
                            else
                            {
                                ma_trMergeLane.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left,
                                                                    enumSITableCellSuperscript.Superscript));
                                ma_trMergeLane.Cells.Add(createValueCell(ma_exitMergeLane.Laneno_ForDisplay_Str,
                                                                    enumSITableCellSuperscript.Superscript));
                                ma_mergeLaneCell = createValueCell("Merge Analysis not applied.", TextAlignment.Left,
                                                                    enumSITableCellSuperscript.Superscript);
                            }
                            ma_mergeLaneCell.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                            ma_mergeLaneCell.Padding = new Thickness(15, 0, 0, 0);
                            ma_trMergeLane.Cells.Add(ma_mergeLaneCell);

                            tablerowgroupMergeAnalysisOutput.Rows.Add(ma_trMergeLane);

                            // Incremented before continue so that repeated headers and the
                            // isLastExitLane test stay correct for the lanes that follow.
                            exitCount++;

                            continue;
                        }

                        var trMergeType = new TableRow();
                        trMergeType.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // A merge type of 1 is labelled "Priority"; any other value is labelled
                        // "Zipper".
                        trMergeType.Cells.Add(createMergeTypeCell(lane.LaneExit.Merge_type == 1 ? "Priority" : "Zipper"));
                        tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

                        TableRow trLaneExit = new TableRow();
                        trLaneExit.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                        // The short lane length is written with the default ToString, without
                        // fixed decimals.
                        trLaneExit.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));

                        // Uses the merge parameter set whose Merge_type matches the lane's current
                        // merge type, so the percentage shown belongs to the merge type in the row
                        // above.
                        trLaneExit.Cells.Add(createValueCell(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_shortlane.ToString("F1"),
                                                             enumSITableCellSuperscript.Superscript));

                        // Formats follow a fixed scheme: flows and capacity use F0, gap and
                        // headway F2, degree of saturation F3, delays F1. For example, 0.8567
                        // prints as "0.857".
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Opposing_flow_rate_veh_sl.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Opposing_flow_rate_pcu_sl.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Critical_gap_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Followup_headway_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Lane_flow_rate_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Capacity_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Deg_satn_sl.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Min_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        trLaneExit.Cells.Add(createValueCell(laneExitOutput.Merge_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        tablerowgroupMergeAnalysisOutput.Rows.Add(trLaneExit);

                        // Uses the same lookup as the not-applied branch; the _ml fields of the
                        // lane exit output fill this row.
                        var exitMergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
                        // Computed once because both the last-lane and the other-lane layouts show
                        // this value.
                        var percentOpposingMergeLane = lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane.ToString("F1");

                        TableRow trMergeLane = new TableRow();

                        if (isLastExitLane)
                        {
                            trMergeLane.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                            trMergeLane.Cells.Add(createValueCellWithPadding(exitMergeLane.Laneno_ForDisplay_Str));

                            // The length column shows "-" unless the merge lane is short or
                            // segmented, in which case it shows the exit short lane's Segment1
                            // length.
                            if (!exitMergeLane.isShortOrSegmented)
                                trMergeLane.Cells.Add(createValueCellWithPadding("-"));
                            else
                                trMergeLane.Cells.Add(createValueCellWithPadding(lane.Segment1.Length.ToString()));

                            trMergeLane.Cells.Add(createValueCellWithPadding(percentOpposingMergeLane));

                            // For priority merges, one cell spanning 4 columns replaces the
                            // opposing flow, gap and headway cells, so the row keeps the same
                            // column count as the zipper layout.
                            if (lane.LaneExit.Merge_type == 1)
                            {
                                var tableCell = createValueCellWithPadding("Merge Lane is not Opposed", TextAlignment.Right);
                                tableCell.ColumnSpan = 4;
                                trMergeLane.Cells.Add(tableCell);
                            }
                            else
                            {
                                trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Opposing_flow_rate_veh_ml.ToString("F0"), TextAlignment.Right));
                                trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Opposing_flow_rate_pcu_ml.ToString("F0"), TextAlignment.Right));
                                trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Critical_gap_ml.ToString("F2")));
                                trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Followup_headway_ml.ToString("F2")));
                            }

                            trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Lane_flow_rate_ml.ToString("F0")));
                            trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Capacity_ml.ToString("F0")));
                            trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Deg_satn_ml.ToString("F3")));
                            trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Min_delay_ml.ToString("F1")));
                            trMergeLane.Cells.Add(createValueCellWithPadding(laneExitOutput.Merge_delay_ml.ToString("F1")));
                        }
                        else
                        {
                            // Same cells as the last-lane layout, but built with superscript value
                            // cells instead of padded ones.
                            trMergeLane.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trMergeLane.Cells.Add(createValueCell(exitMergeLane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));

                            if (!exitMergeLane.isShortOrSegmented)
                                trMergeLane.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                            else
                                trMergeLane.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));

                            trMergeLane.Cells.Add(createValueCell(percentOpposingMergeLane, enumSITableCellSuperscript.Superscript));

                            // Same priority rule as above: one 4-column note in place of four
                            // figures.
                            if (lane.LaneExit.Merge_type == 1)
                            {
                                var tableCell = createValueCell("Merge Lane is not Opposed", TextAlignment.Right, enumSITableCellSuperscript.Superscript);
                                tableCell.ColumnSpan = 4;
                                trMergeLane.Cells.Add(tableCell);
                            }
                            else
                            {
                                trMergeLane.Cells.Add(createValueCell(laneExitOutput.Opposing_flow_rate_veh_ml.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                trMergeLane.Cells.Add(createValueCell(laneExitOutput.Opposing_flow_rate_pcu_ml.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                trMergeLane.Cells.Add(createValueCell(laneExitOutput.Critical_gap_ml.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                trMergeLane.Cells.Add(createValueCell(laneExitOutput.Followup_headway_ml.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            }

                            trMergeLane.Cells.Add(createValueCell(laneExitOutput.Lane_flow_rate_ml.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            trMergeLane.Cells.Add(createValueCell(laneExitOutput.Capacity_ml.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            trMergeLane.Cells.Add(createValueCell(laneExitOutput.Deg_satn_ml.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            trMergeLane.Cells.Add(createValueCell(laneExitOutput.Min_delay_ml.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            trMergeLane.Cells.Add(createValueCell(laneExitOutput.Merge_delay_ml.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }

                        tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeLane);

                        // Only reached for lanes where analysis was applied; the not-applied
                        // branch counts its lane before continuing.
                        exitCount++;
                    }
                }
            }

            // Reached when no existing leg reported an exit short lane, so the table shows one
            // full-width message instead of staying empty.
            if (!isOpposedMergeAnalysisApplied)
            {
                TableRow tr = new TableRow();
                var tc = new TableCell(new Paragraph(new Run("There are no Exit Short Lanes for Merge Analysis at this Site.")));
                tc.Padding = new Thickness(0, 3, 0, 3);
                tc.ColumnSpan = tableMergeAnalysis.Columns.Count;
                // The foreground is set on the row, and the cell text inherits it.
                tr.Foreground = System.Windows.Media.Brushes.DarkBlue;
                tr.Cells.Add(tc);
                tablerowgroupMergeAnalysisOutput.Rows.Add(tr);
            }
            //Sets Left and Right padding for all the rows
            applyRowLeftRightPadding(tablerowgroupMergeAnalysisOutput);
        }
        /// <summary>
        /// Makes a full-width cell reading "Merge Type: " followed by the given text in bold, with
        /// 3 units of bottom padding. The not-applied branch and the applied branch both use it.
        /// </summary>
        private TableCell createMergeTypeCell(string text)
        {
            Run _run = new Run("Merge Type: ");
            Run _subrun = new Run(text) { FontWeight = FontWeights.Bold };

            Paragraph _paragraph = new Paragraph();
            _paragraph.Inlines.Add(_run);
            _paragraph.Inlines.Add(_subrun);

            return new TableCell(_paragraph) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 0, 0, 3) };

        }
    }
}
