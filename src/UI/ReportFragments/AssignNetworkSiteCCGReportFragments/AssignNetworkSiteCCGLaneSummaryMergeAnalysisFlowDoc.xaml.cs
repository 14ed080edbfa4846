/*
 * Builds a WPF flow-document table of merge analysis results for the exit short lanes of every
 * network site. A rebuild clears the row group, then walks sites in sorted order and, for each
 * site with an output set, each existing leg that has an exit short lane. Each such leg gets
 * header rows, and each of its non-general exit lanes gets a merge-type row, an exit-short-lane
 * row and a merge-lane row, filled from the matching lane-exit output. If no leg at any site has
 * an exit short lane, a single message row is written instead. The template-fragment change and
 * both settings handlers all go through the same rebuild method.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// InitializeComponent loads the XAML, which supplies the named table, row group and run
        /// elements that the rebuild fills.
        /// </summary>
        public AssignNetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc()
        {
            InitializeComponent();
        }

        // Methods

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldValue = args.OldValue;
            base.AssignSchemePropertyChanged(args);
            var newValue = args.NewValue;
        }

        /// <summary>
        /// Base handling runs first, then the whole table is rebuilt from scratch.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Both settings handlers only trigger a full rebuild; they carry no state of their own.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) { CreateDocumentContent(); }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }

        protected override void CreateDocumentContent()
        {
            // The whole rebuild is guarded, so with no scheme or no network output nothing is
            // cleared and any earlier rows stay in place.
            if (AssignScheme?.NetworkOutput != null)
            {
                // Clearing first keeps repeated rebuilds from stacking duplicate rows.
                tablerowgroupMergeAnalysisOutput.Rows.Clear();

                // Tracked across all sites, so the "no exit short lanes" message appears only when
                // not a single leg anywhere qualified.
                var anyExitShortLane = false;
                foreach (var networkSite in NetworkCCG.SortedNetworkSites)
                {
                    // The site header row is built up front but added lazily, on the first
                    // qualifying leg, so sites without exit short lanes get no header. It is also
                    // built for sites that the output-set check then skips.
                    var siteNameAdded = false;
                    var trSiteName = new TableRow();
                    var siteNameCell = createSiteNameCell(networkSite.Site);
                    siteNameCell.ColumnSpan = tableMergeAnalysis.Columns.Count;
                    siteNameCell.Padding = new Thickness(0, 3, 0, 3);
                    trSiteName.Cells.Add(siteNameCell);

                    var site = networkSite.Site;
                    var outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

                    // Sites without an output set are skipped entirely, including their header
                    // row.
                    if (outputset == null)
                        continue;

                    // The unit label is a single run shared by the whole table and is overwritten
                    // per site. After the loop, it shows the units of the last site that had an
                    // output set.
                    if (site.Units == (int)enumUnits.US)
                        runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_Ft") as string;
                    else
                        runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_M") as string;

                    foreach (var leg in site.SortedExistingLegs)
                    {
                        if (!leg.hasExitShortLane)
                            continue;

                        anyExitShortLane = true;

                        // The flag makes sure the site header is added only once, however many
                        // legs of this site qualify.
                        if (!siteNameAdded)
                        {
                            siteNameAdded = true;
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trSiteName);
                        }

                        var trLeg = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        // The header reads "<orientation> Exit: <leg name>", with the orientation
                        // text looked up by resource key. If that resource is missing,
                        // TryFindResource returns null and string.Format renders it as empty text.
                        trLeg.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation), "Exit", leg.Name)))) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 3, 0, 3) });
                        tablerowgroupMergeAnalysisOutput.Rows.Add(trLeg);

                        // Counts the non-general exit lanes handled so far on this leg. It drives
                        // both the repeated leg header and the detection of the last lane.
                        var laneIndex = 0;

                        // General lanes are excluded here and in the last-lane count below, so
                        // both lists index the same set of lanes.
                        foreach (var lane in leg.SortedExitLanes.Where(e => e.LaneConfiguration != enumSILaneConfigurations.General))
                        {
                            // Matches this leg's output entry, then the lane exit with the same
                            // lane number. Both FirstOrDefault results are dereferenced directly,
                            // so each processed lane needs a matching output entry.
                            var laneExit = outputset.Output_legs.FirstOrDefault(o => o.Leg == leg).Output_lane_exits.FirstOrDefault(l => l.Laneno == lane.Laneno);

                            // From the second lane on, the leg header is repeated so that every
                            // lane block is labelled. The first lane reuses the header added
                            // above.
                            if (laneIndex >= 1)
                            {
                                var trLegRepeat = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                                trLegRepeat.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation), "Exit", leg.Name)))) { ColumnSpan = tableMergeAnalysis.Columns.Count });
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trLegRepeat);
                            }

                            // The output flag picks between full result rows and "not applied"
                            // rows. Either way, three rows are added per lane.
                            if (laneExit.Merge_analysis_applied)
                            {
                                var trMergeType = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                                // The merge type comes from the lane's input, not from the output
                                // set: a value of 1 prints "Priority" and any other value prints
                                // "Zipper".
                                trMergeType.Cells.Add(createMergeTypeCell(lane.LaneExit.Merge_type == 1 ? "Priority" : "Zipper"));
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

                                // The short-lane ("_sl") results row has 13 cells. Flows and
                                // capacity use F0, gap and headway use F2, degree of saturation
                                // uses F3 (0.8456 prints "0.846"), and delays use F1.
                                var row = new TableRow();
                                row.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));
                                // The percent-opposing figure comes from the merge-parameter entry
                                // whose merge type equals the lane's current merge type.
                                row.Cells.Add(createValueCell(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_shortlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Opposing_flow_rate_veh_sl.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Opposing_flow_rate_pcu_sl.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Critical_gap_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Followup_headway_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Lane_flow_rate_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Capacity_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Deg_satn_sl.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Min_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(laneExit.Merge_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                tablerowgroupMergeAnalysisOutput.Rows.Add(row);

                                // This tests whether the lane is the last non-general exit lane of
                                // the leg. For example, with three such lanes, laneIndex 2 equals
                                // 3 - 1. The last lane's merge row uses the padded cell variant,
                                // and the others use the superscript variant. The count is
                                // recomputed for every lane.
                                if (laneIndex == leg.SortedExitLanes.Where(e => e.LaneConfiguration != enumSILaneConfigurations.General).Count() - 1)
                                {
                                    // The merge lane is looked up by the overflow merge lane
                                    // number of the short lane's first segment, searching all exit
                                    // lanes including general ones.
                                    var laneMerge = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);

                                    row = new TableRow();
                                    row.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                                    row.Cells.Add(createValueCellWithPadding(laneMerge.Laneno_ForDisplay_Str));

                                    // The length column shows "-" when the merge lane is neither
                                    // short nor segmented. Otherwise it shows the exit short
                                    // lane's first-segment length.
                                    if (!laneMerge.isShortOrSegmented)
                                        row.Cells.Add(createValueCellWithPadding("-"));
                                    else
                                        row.Cells.Add(createValueCellWithPadding(lane.Segment1.Length.ToString()));

                                    row.Cells.Add(createValueCellWithPadding(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane.ToString("F1")));

                                    // For Priority (type 1) the merge lane is unopposed, so a
                                    // single cell spanning 4 columns replaces the four
                                    // opposing-flow, gap and headway cells. This keeps the row at
                                    // 13 columns, so the trailing cells stay aligned with the
                                    // short-lane row.
                                    if (lane.LaneExit.Merge_type != 1)
                                    {
                                        row.Cells.Add(createValueCellWithPadding(laneExit.Opposing_flow_rate_veh_ml.ToString("F0"), TextAlignment.Center));
                                        row.Cells.Add(createValueCellWithPadding(laneExit.Opposing_flow_rate_pcu_ml.ToString("F0"), TextAlignment.Center));
                                        row.Cells.Add(createValueCellWithPadding(laneExit.Critical_gap_ml.ToString("F2")));
                                        row.Cells.Add(createValueCellWithPadding(laneExit.Followup_headway_ml.ToString("F2")));
                                    }
                                    else
                                    {
                                        var notOpposed = createValueCellWithPadding("Merge Lane is not Opposed", TextAlignment.Center);
                                        notOpposed.ColumnSpan = 4;
                                        row.Cells.Add(notOpposed);
                                    }

                                    row.Cells.Add(createValueCellWithPadding(laneExit.Lane_flow_rate_ml.ToString("F0")));
                                    row.Cells.Add(createValueCellWithPadding(laneExit.Capacity_ml.ToString("F0")));
                                    row.Cells.Add(createValueCellWithPadding(laneExit.Deg_satn_ml.ToString("F3")));
                                    row.Cells.Add(createValueCellWithPadding(laneExit.Min_delay_ml.ToString("F1")));
                                    row.Cells.Add(createValueCellWithPadding(laneExit.Merge_delay_ml.ToString("F1")));
                                    tablerowgroupMergeAnalysisOutput.Rows.Add(row);
                                }
                                else
                                {
                                    // Same merge-lane row as the last-lane branch, but built with
                                    // the superscript cell variant for lanes that are not last.
                                    var laneMerge = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);

                                    row = new TableRow();
                                    row.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(laneMerge.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));

                                    if (!laneMerge.isShortOrSegmented)
                                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                                    else
                                        row.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));

                                    row.Cells.Add(createValueCell(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane.ToString("F1"), enumSITableCellSuperscript.Superscript));

                                    if (lane.LaneExit.Merge_type != 1)
                                    {
                                        row.Cells.Add(createValueCell(laneExit.Opposing_flow_rate_veh_ml.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(laneExit.Opposing_flow_rate_pcu_ml.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(laneExit.Critical_gap_ml.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(laneExit.Followup_headway_ml.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        var notOpposed = createValueCell("Merge Lane is not Opposed", TextAlignment.Center, enumSITableCellSuperscript.Superscript);
                                        notOpposed.ColumnSpan = 4;
                                        row.Cells.Add(notOpposed);
                                    }

                                    row.Cells.Add(createValueCell(laneExit.Lane_flow_rate_ml.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(laneExit.Capacity_ml.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(laneExit.Deg_satn_ml.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(laneExit.Min_delay_ml.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(laneExit.Merge_delay_ml.ToString("F1"), enumSITableCellSuperscript.Superscript));
                                    tablerowgroupMergeAnalysisOutput.Rows.Add(row);
                                }
                            }
                            else
                            {
                                // Without merge analysis, the lane still gets a merge-type row,
                                // now reading "Not Applied", followed by short-lane and merge-lane
                                // rows that carry only a message.
                                var trMergeType = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                                trMergeType.Cells.Add(createMergeTypeCell("Not Applied"));
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

                                var trExit = new TableRow();
                                trExit.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                trExit.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                                var mergeAnalysis2 = createValueCell("Merge Analysis not applied.", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                                // The message spans every column except the label and lane-number
                                // cells, so the row still fills the table width.
                                mergeAnalysis2.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                                mergeAnalysis2.Padding = new Thickness(15, 0, 0, 0);
                                trExit.Cells.Add(mergeAnalysis2);
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trExit);

                                var trMergeLane = new TableRow();
                                TableCell mergeAnalysis3;
                                // The same last-lane test as in the applied branch chooses padded
                                // or superscript cells for the merge-lane row.
                                if (laneIndex == leg.SortedExitLanes.Where(e => e.LaneConfiguration != enumSILaneConfigurations.General).Count() - 1)
                                {
                                    trMergeLane.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                                    trMergeLane.Cells.Add(createValueCellWithPadding(leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str));
                                    mergeAnalysis3 = createValueCellWithPadding("Merge Analysis not applied.", TextAlignment.Left);
                                }
                                else
                                {
                                    trMergeLane.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    trMergeLane.Cells.Add(createValueCell(leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                                    mergeAnalysis3 = createValueCell("Merge Analysis not applied.", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                                }
                                // Span and indent are applied after the branch, because either
                                // cell variant needs them.
                                mergeAnalysis3.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                                mergeAnalysis3.Padding = new Thickness(15, 0, 0, 0);
                                trMergeLane.Cells.Add(mergeAnalysis3);
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeLane);
                            }

                            // The index is advanced only after the lane's rows are written, so the
                            // header-repeat and last-lane tests see zero-based positions.
                            laneIndex++;
                        }
                    }
                }

                // Written once for the whole table, and only when no site had a leg with an exit
                // short lane.
                if (!anyExitShortLane)
                {
                    var trNoExitShortLanes = new TableRow { Foreground = Brushes.DarkBlue };
                    var noExitShortLanesCell = new TableCell(new Paragraph(new Run("There are no Exit Short Lanes for Merge Analysis at these Sites.")));
                    noExitShortLanesCell.Padding = new Thickness(0, 3, 0, 3);
                    noExitShortLanesCell.ColumnSpan = tableMergeAnalysis.Columns.Count;
                    trNoExitShortLanes.Cells.Add(noExitShortLanesCell);
                    tablerowgroupMergeAnalysisOutput.Rows.Add(trNoExitShortLanes);
                }

                // Row padding is applied once, after every row exists, so it covers headers,
                // result rows and the message row alike.
                applyRowLeftRightPadding(tablerowgroupMergeAnalysisOutput);
            }
        }

        /// <summary>
        /// Builds a full-width cell that reads "Merge Type: " followed by the given text in bold,
        /// with 3 units of bottom padding.
        /// </summary>
        private TableCell createMergeTypeCell(string text) { return new TableCell(new Paragraph(new Run("Merge Type: ")) { Inlines = { new Run(text) { FontWeight = FontWeights.Bold } } }) { ColumnSpan = tableMergeAnalysis.Columns.Count, Padding = new Thickness(0, 0, 0, 3) }; }
    }
}
