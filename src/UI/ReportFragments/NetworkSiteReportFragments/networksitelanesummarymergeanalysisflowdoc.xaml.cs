/*
 * Builds the merge analysis table of a network site output report as flow document rows.
 * CreateDocumentContent clears the row group and sets the length unit labels from the site's
 * units. It then walks the sorted legs that have an exit short lane. For each one it adds a leg
 * heading row, and for each exit lane it adds a merge type row, a short lane row and a merge lane
 * row, filled from the matching Output_lane_exit record. If no leg qualifies, one message row is
 * added, and row padding is applied last. The two settings handlers rebuild everything, while a
 * site output option change only restyles the merge heading row and paragraph.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    ///              Interaction logic for networksitelanesummarymergeanalysisflowdoc.xaml
    ///       </summary>

    /// <summary>Network Site Output Report Fragment for Lane Summary (Merge Analysis)</summary>
    public partial class NetworkSiteLaneSummaryMergeAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="NetworkSiteLaneSummaryMergeAnalysisFlowDoc" /> class.</summary>
        public NetworkSiteLaneSummaryMergeAnalysisFlowDoc()
        {
            // Creates the XAML-declared elements this class writes to (the table, its row group,
            // the unit runs, trMerge and paraMerge). They are null until this call, so no other
            // member can run first.
            InitializeComponent();
        }

        #endregion

        #region Public Methods

        /// <summary>Handles the <see cref="E:NetworkPropertyChanged" /> event.</summary>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Network change handling is left to the base class. This override reads the old and
            // new values but builds no rows itself.
            base.NetworkPropertyChanged(args);

            var oldValue = args.OldValue;
            var newValue = args.NewValue;
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // Rebuilds the whole table from the current network site instead of patching rows. The
            // earlier rows are dropped by the Clear at the start of CreateDocumentContent.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            // Same full rebuild as the road-name handler, so any setting that affects the standard
            // fragments is reflected in the table.
            CreateDocumentContent();
        }

        /// <summary>Handles the  SiteOutputOption property change</summary>
        /// <param name="args">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base runs first, and then only the merge heading row and paragraph are restyled
            // with the brush and style it supplies. Body rows keep their own backgrounds.
            base.SiteOutputOptionPropertyChanged(args);

            trMerge.Background = GetSiteOutputOptionBrush();
            paraMerge.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>Creates the document content.</summary>
        protected override void CreateDocumentContent()
        {
            // Site and outputset are read fresh on each call, so NetworkSite must already be set.
            // The outputset must hold results for the legs iterated below.
            var site = NetworkSite.Site;

            Outputset output = NetworkSite.SiteOutputset;

            // Clearing first lets repeated calls from the settings handlers replace rows instead
            // of appending a second copy.
            tablerowgroupMergeAnalysisOutput.Rows.Clear();

            // Becomes true as soon as any leg has an exit short lane. If it stays false, the
            // single "no exit short lanes" row is added after the loop.
            bool mergeAnalysisDataAvailable = false;

            // Units is compared with the US enum value cast to int, and every other value falls to
            // the metric labels. Both header runs get the same resource. TryFindResource yields
            // null for a missing key, and the "as string" cast then leaves the text null.
            if (site.Units == (int)enumSIUnits.US)
            {
                runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_Ft") as string;
                runMergeAnalysisExitQueueLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_M") as string;
                runMergeAnalysisExitQueueLengthUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // Legs are visited in their sorted order. A leg without an exit short lane adds no
            // rows at all, not even a heading.
            foreach (Leg leg in site.SortedExistingLegs)
            {
                // Uses the same filter as exitLanes below, so its Count() equals the number of
                // inner iterations and marks the last lane. For example, with three exit lanes of
                // which one is NoExit, two lanes are visited at count 0 and 1, and count 1 is
                // treated as last. Count() re-evaluates the query each time it is called.
                var shortLanes = leg.SortedExitLanes.Where((e) => e.LaneConfiguration != enumSILaneConfigurations.NoExit);

                if (leg.hasExitShortLane)
                {
                    mergeAnalysisDataAvailable = true;

                    var exitLanes = leg.SortedExitLanes.Where(e => e.LaneConfiguration != enumSILaneConfigurations.NoExit);

                    TableRow trLegHeading = new TableRow();
                    trLegHeading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    // The heading reads "<orientation resource> Exit: <leg name>". For example, if
                    // the orientation resource resolves to "North" and the leg is named "Main",
                    // the row shows "North Exit: Main". A missing resource formats as an empty
                    // string.
                    TableCell tcLegName = new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), "Exit", leg.Name))));
                    tcLegName.ColumnSpan = tableMergeAnalysis.Columns.Count;
                    tcLegName.Padding = new Thickness(0, 3, 0, 0);
                    trLegHeading.Cells.Add(tcLegName);
                    tablerowgroupMergeAnalysisOutput.Rows.Add(trLegHeading);

                    // The lane's position within exitLanes. It decides whether the leg heading is
                    // repeated and whether a lane takes the last-lane layout.
                    int count = 0;

                    foreach (Lane lane in exitLanes)
                    {
                        // Finds the leg's output with the == operator and then the lane's exit
                        // record by Laneno. The outputset must contain both. If either lookup
                        // finds nothing, FirstOrDefault returns null and the member access or the
                        // later reads throw.
                        Output_lane_exit output_lane_exit = output.Output_legs.FirstOrDefault(o => o.Leg == leg).Output_lane_exits.FirstOrDefault(l => l.Laneno == lane.Laneno);

                        // From the second lane on, the leg heading is repeated so each lane block
                        // starts with its leg name. Unlike the first heading, this copy gets no
                        // top padding.
                        if (count > 0)
                        {
                            TableRow trLegContinued = new TableRow();
                            trLegContinued.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                            TableCell tcLegContinuedName = new TableCell(new Paragraph(new Run(string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), "Exit", leg.Name))));
                            tcLegContinuedName.ColumnSpan = tableMergeAnalysis.Columns.Count;
                            trLegContinued.Cells.Add(tcLegContinuedName);
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trLegContinued);
                        }

                        if (output_lane_exit.Merge_analysis_applied == false)
                        {
                            TableRow trMergeType = new TableRow();
                            trMergeType.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                            // Produces "Merge Type: Not Applied", with the value in bold, through
                            // createMergeTypeCell.
                            trMergeType.Cells.Add(createMergeTypeCell("Not Applied"));
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

                            TableRow trNlea0 = new TableRow();
                            trNlea0.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trNlea0.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                            TableCell tcInfo = createValueCell("Merge Analysis not applied.", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                            // The info cell spans every column after the label and lane number
                            // cells. For example, a 15-column table gives a span of 13.
                            tcInfo.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                            tcInfo.Padding = new Thickness(15, 0, 0, 0);
                            trNlea0.Cells.Add(tcInfo);
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trNlea0);

                            // The last lane of a leg builds its merge lane row with
                            // createValueCellWithPadding, and earlier lanes use the superscript
                            // cells. With two lanes, count 0 takes the else branch and count 1
                            // takes this one.
                            if (count == shortLanes.Count() - 1)
                            {
                                TableRow trLaneNumber1 = new TableRow();
                                trLaneNumber1.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                                // The merge lane is the exit lane whose Laneno equals the short
                                // lane's Segment1.Overflow_merge_lane_num_1. The search covers all
                                // of SortedExitLanes, NoExit lanes included. When nothing matches,
                                // the result is null and reading Laneno_ForDisplay_Str throws.
                                trLaneNumber1.Cells.Add(createValueCellWithPadding(leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str));
                                TableCell tcMergeInfo = createValueCellWithPadding("Merge Analysis not applied.", TextAlignment.Left);
                                tcMergeInfo.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                                tcMergeInfo.Padding = new Thickness(15, 0, 0, 0);
                                trLaneNumber1.Cells.Add(tcMergeInfo);
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trLaneNumber1);
                            }
                            else
                            {
                                TableRow trLaneNumber2 = new TableRow();
                                trLaneNumber2.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                trLaneNumber2.Cells.Add(createValueCell(leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                                TableCell tcMergeInfo = createValueCell("Merge Analysis not applied.", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                                tcMergeInfo.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
                                tcMergeInfo.Padding = new Thickness(15, 0, 0, 0);
                                trLaneNumber2.Cells.Add(tcMergeInfo);
                                tablerowgroupMergeAnalysisOutput.Rows.Add(trLaneNumber2);
                            }
                        }
                        else
                        {
                            TableRow trMergeType = new TableRow();
                            trMergeType.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                            // Merge_type 1 is shown as Priority, and any other value as Zipper.
                            trMergeType.Cells.Add(createMergeTypeCell(lane.LaneExit.Merge_type == 1 ? "Priority" : "Zipper"));
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

                            TableRow trData1 = new TableRow();
                            trData1.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
                            // Cell order must follow the table's column order: label, lane,
                            // length, percent opposing, then output values. Flows and capacity use
                            // F0, gap and headway F2, degree of saturation F3, and delays and
                            // queues F1.
                            trData1.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));
                            // The percent comes from the merge params entry whose Merge_type
                            // equals the lane's current merge type; for example, type 2 picks the
                            // type 2 entry. With no matching entry the value is null and the read
                            // throws.
                            trData1.Cells.Add(createValueCell(string.Format("{0:F1}", lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_shortlane), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_veh_sl), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_pcu_sl), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F2}", output_lane_exit.Critical_gap_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F2}", output_lane_exit.Followup_headway_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Lane_flow_rate_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Capacity_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F3}", output_lane_exit.Deg_satn_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Min_delay_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Merge_delay_sl), enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Queue_maxback_mean_sl), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            trData1.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Queue_dist_maxback_mean_sl), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tablerowgroupMergeAnalysisOutput.Rows.Add(trData1);

                            if (count == shortLanes.Count() - 1)
                            {
                                // Same overflow merge lane lookup as in the not-applied branch,
                                // with the same null outcome if no lane number matches.
                                Lane mergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);

                                TableRow trData = new TableRow();
                                trData.Cells.Add(createValueCellWithPadding("Merge Lane", TextAlignment.Left));
                                trData.Cells.Add(createValueCellWithPadding(mergeLane.Laneno_ForDisplay_Str));

                                // A short or segmented merge lane shows lane.Segment1.Length, the
                                // length of the short lane's first segment. Any other merge lane
                                // shows a dash.
                                if (mergeLane.isShortOrSegmented)
                                {
                                    trData.Cells.Add(createValueCellWithPadding(lane.Segment1.Length.ToString()));
                                }
                                else
                                {
                                    trData.Cells.Add(createValueCellWithPadding("-"));
                                }

                                // Reads the merge-lane percent from the same params entry that
                                // supplied the short-lane percent above.
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F1}", lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane)));

                                // For Priority (type 1), a single cell spanning 4 columns replaces
                                // the opposing vehicle flow, opposing pcu flow, critical gap and
                                // follow-up headway cells. This keeps the later columns aligned
                                // with the Zipper layout, which fills those four separately.
                                if (lane.LaneExit.Merge_type == 1)
                                {
                                    TableCell tcInfo = createValueCellWithPadding("Merge Lane is not Opposed", TextAlignment.Center);
                                    tcInfo.ColumnSpan = 4;
                                    trData.Cells.Add(tcInfo);
                                }
                                else
                                {
                                    trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_veh_ml), TextAlignment.Center));
                                    trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_pcu_ml), TextAlignment.Center));
                                    trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F2}", output_lane_exit.Critical_gap_ml)));
                                    trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F2}", output_lane_exit.Followup_headway_ml)));
                                }

                                // The remaining cells are the merge-lane (_ml) counterparts of the
                                // short-lane values, in the same order and formats.
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F0}", output_lane_exit.Lane_flow_rate_ml)));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F0}", output_lane_exit.Capacity_ml)));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F3}", output_lane_exit.Deg_satn_ml)));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F1}", output_lane_exit.Min_delay_ml)));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F1}", output_lane_exit.Merge_delay_ml)));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F1}", output_lane_exit.Queue_maxback_mean_ml), TextAlignment.Center));
                                trData.Cells.Add(createValueCellWithPadding(string.Format("{0:F1}", output_lane_exit.Queue_dist_maxback_mean_ml), TextAlignment.Center));

                                tablerowgroupMergeAnalysisOutput.Rows.Add(trData);
                            }
                            else
                            {
                                // Same lookup and layout as the last-lane branch but built with
                                // superscript cells. Despite its name, this variable holds the
                                // merge lane.
                                Lane shortLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);

                                TableRow trData = new TableRow();
                                trData.Cells.Add(createValueCell("Merge Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(shortLane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));

                                if (shortLane.isShortOrSegmented)
                                {
                                    trData.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    trData.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                                }

                                trData.Cells.Add(createValueCell(string.Format("{0:F1}", lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane), enumSITableCellSuperscript.Superscript));

                                // Same Priority rule as above: one 4-column cell stands in for the
                                // four opposing-flow and gap cells.
                                if (lane.LaneExit.Merge_type == 1)
                                {
                                    TableCell tcInfo = createValueCell("Merge Lane is not Opposed", TextAlignment.Center, enumSITableCellSuperscript.Superscript);
                                    tcInfo.ColumnSpan = 4;
                                    trData.Cells.Add(tcInfo);
                                }
                                else
                                {
                                    trData.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_veh_ml), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    trData.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Opposing_flow_rate_pcu_ml), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    trData.Cells.Add(createValueCell(string.Format("{0:F2}", output_lane_exit.Critical_gap_ml), enumSITableCellSuperscript.Superscript));
                                    trData.Cells.Add(createValueCell(string.Format("{0:F2}", output_lane_exit.Followup_headway_ml), enumSITableCellSuperscript.Superscript));
                                }

                                // Merge-lane results continue in the column order of the
                                // short-lane row.
                                trData.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Lane_flow_rate_ml), enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F0}", output_lane_exit.Capacity_ml), enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F3}", output_lane_exit.Deg_satn_ml), enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Min_delay_ml), enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Merge_delay_ml), enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Queue_maxback_mean_ml), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                trData.Cells.Add(createValueCell(string.Format("{0:F1}", output_lane_exit.Queue_dist_maxback_mean_ml), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                tablerowgroupMergeAnalysisOutput.Rows.Add(trData);
                            }
                        }

                        count++;
                    }

                }
            }

            // Reached only when no leg had an exit short lane. One dark blue row spanning every
            // column carries the message.
            if (mergeAnalysisDataAvailable == false)
            {
                TableRow tr = new TableRow();
                TableCell tc = new TableCell(new Paragraph(new Run("There are no Exit Short Lanes for Merge Analysis at this Site.")));
                tc.Padding = new Thickness(0, 3, 0, 3);
                tc.ColumnSpan = tableMergeAnalysis.Columns.Count;
                tr.Foreground = System.Windows.Media.Brushes.DarkBlue;
                tr.Cells.Add(tc);
                tablerowgroupMergeAnalysisOutput.Rows.Add(tr);
            }

            // Runs after every row has been added, the message row included, so padding reaches
            // the whole group. Rows added after this call would not get it.
            applyRowLeftRightPadding(tablerowgroupMergeAnalysisOutput);
        }

        #endregion

        /// <summary>
        /// Builds a cell that spans all columns and reads "Merge Type: " followed by the given text
        /// in bold, with 3 units of bottom padding. Both the not-applied and the applied branches
        /// use it for their merge type rows.
        /// </summary>
        private TableCell createMergeTypeCell(string text)
        {
            Run runMergeTypeText = new Run("Merge Type: ");
            Run runMergeType = new Run(text);
            runMergeType.FontWeight = FontWeights.Bold;
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(runMergeTypeText);
            paragraph.Inlines.Add(runMergeType);
            TableCell tc = new TableCell(paragraph);
            tc.ColumnSpan = this.tableMergeAnalysis.Columns.Count;
            tc.Padding = new Thickness(0, 0, 0, 3);

            return tc;
        }
    }
}
