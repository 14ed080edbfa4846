/*
 * Builds a lane summary report for a network: one table section per network site, listing each
 * approach lane's flows, capacity, degree of saturation, utilisation, delay, level of service,
 * queue, configuration, length, capacity adjustment and blockage probability, followed by an
 * approach subtotal row per leg and an all-vehicles total row per site. CreateDocumentContent does
 * all the building. It is rerun whenever the assigned scheme, the user report template fragment,
 * or the highlight and leg-order options change, and it clears and refills the table row groups
 * each time. While it builds the rows, it collects each footnote marker it uses in a sorted
 * dictionary through addFootnote. If footnotes are turned on, the dictionary then fills the
 * footnote table, and the method-description rows and the special footnote paragraph are
 * regenerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Lane summary report fragment as a FlowDocument object.
    /// </summary>
    public partial class AssignNetworkSiteCCGLaneSummaryFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Flag read by generateSpecialFootnotes to decide whether the special footnote paragraph
        /// gets its text.
        /// </summary>
        private bool _showFootnoteX;

        /// <summary>
        /// The XAML named elements used below, such as tableLane and the row groups, exist only
        /// after InitializeComponent has run.
        /// </summary>
        public AssignNetworkSiteCCGLaneSummaryFlowDoc()
        {
            InitializeComponent();
        }

        #region Event Handlers

        /// <summary>
        /// Moves the settings-change subscriptions from the old scheme to the new one. Both events
        /// are wired to the same handler, which rebuilds the whole document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribing first keeps a later resubscribe from attaching the handler twice,
            // which would rebuild the document twice per change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // The base handler runs between the unsubscribe and the subscribe.
            base.AssignSchemePropertyChanged(args);

            // A null new value means no scheme is assigned, so the document stays unsubscribed and
            // no settings change rebuilds it.
            if (args.NewValue == null)
            {
                return;
            }

            // The handler is named for road names but is attached to the highlight and leg-order
            // events; it only calls CreateDocumentContent.
            UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// The base handler runs first so the new template fragment is in place before the content,
        /// including footnote visibility, is rebuilt from it.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Every attached settings event leads here, and each one triggers a full rebuild of the
        /// document content.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion
        #region Content

        /// <summary>
        /// Rebuilds every row of the lane table from AssignScheme and NetworkCCG. Footnote markers
        /// are gathered as rows are written, so the footnote section must be built after all site
        /// loops have finished.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without a scheme or network output there is nothing to show; the existing rows are
            // left untouched in that case.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
            {
                return;
            }

            // Keyed by footnote marker such as "3" or "N5", valued with the footnote text. The
            // keys are sorted as strings, so "10" sorts before "2".
            SortedDictionary<string, string> footnotesDic = new();
            // Rows from the previous build are cleared, so the table always reflects only the
            // current output.
            tablerowgroupLaneOutput.Rows.Clear();

            // Create tables grouped by site

            foreach (NetworkSite netSite in NetworkCCG.SortedNetworkSites)
            {
                // Site heading row; its single cell spans every column of tableLane.
                TableRow trSiteName = new();

                // Site Names

                TableCell siteCell = createSiteNameCell(netSite.Site);
                // The span is taken from the table's actual column count, so the heading stays
                // full width if columns change in the XAML.
                siteCell.ColumnSpan = tableLane.Columns.Count;
                siteCell.Padding = new Thickness(0, 3, 0, 3);
                trSiteName.Cells.Add(siteCell);

                tablerowgroupLaneOutput.Rows.Add(trSiteName);

                Site site = netSite.Site;

                // The site heading is added before this lookup. A site with no output set
                // therefore still shows its name but no lane, approach or total rows.
                var output_set = AssignScheme.GetNetworkSiteOutputset(netSite);
                // Text shown in the blockage column for lanes whose configuration has no blockage
                // probability.
                var N_a_text = TryFindResource("reportValueNAText") as string;

                if (output_set == null)
                {
                    continue;
                }

                // The column header runs are shared by all sites and are overwritten on each pass.
                // After the loop they hold the values of the last site that had an output set.
                // Option 2 selects the average back-of-queue heading; any other value formats the
                // percentile into the heading.
                runPercentileBackQueue.Text = Network.Percentile_queue_option == 2
                    ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string
                    : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Network.Percentile_queue);

                // Units value 1 selects feet for both the queue distance and lane length headers;
                // every other value selects metres.
                if (site.Units == 1)
                {
                    runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                    runLaneLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
                }
                else
                {
                    runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                    runLaneLengthUnit.Text = TryFindResource("unitstring_M") as string;
                }

                // Populate one table with all lane data

                foreach (Output_leg output_leg in output_set.SortedOutput_Legs_User_Settings(
                    UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets no header, lane rows or subtotal row at
                    // all.
                    if (output_leg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    // Leg header row uses the alternate background brush and spans all columns.
                    // Its text is the localised orientation name, a colon and the leg name.
                    TableRow rowLeg1 = new();
                    rowLeg1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell legNameCell = new(
                        new Paragraph(new Run(
                            $"{TryFindResource($"enumLegOrientation_{output_leg.Orientation}")}: {output_leg.Leg.Name}")));
                    legNameCell.Padding = new Thickness(0, 3, 0, 3);
                    legNameCell.ColumnSpan = tableLane.Columns.Count;

                    rowLeg1.Cells.Add(legNameCell);

                    tablerowgroupLaneOutput.Rows.Add(rowLeg1);

                    // One row per approach lane, in the order given by SortedOutputApproachLanes.
                    // Each value cell is followed by a narrow superscript cell that holds that
                    // value's footnote marker.
                    foreach (Output_lane output_lane in output_leg.SortedOutputApproachLanes)
                    {
                        TableRow row = new();
                        string str;
                        bool highlight, changeSuperscriptColour;

                        string laneNoSuperscript;
                        string capacitySuperscript;
                        string degSatnSuperscript;
                        string utilSuperscript;
                        string delaySuperscript;
                        string t2Superscript;
                        string laneLOSSuperscript;
                        string laneConfigStr;
                        string laneConfigSuperscript;
                        string queueSuperscript;
                        string laneLengthSuperscript;
                        string capAdjSuperscript;
                        string probBlockageSuperscript;

                        // A lane counts as highlighted only when both conditions hold. This
                        // affects the capacity and degree of saturation cells, and only when
                        // special-result highlighting is enabled.
                        highlight = output_lane.X1_flag == 1 && output_lane.T2_reduced;
                        changeSuperscriptColour = false;
                        laneNoSuperscript = "";
                        // Laneno is zero-based, so internal lane 0 is shown as lane 1.
                        str = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, output_lane.Laneno + 1);   // accommodate 0-base counting
                        var lane2 = output_lane.Lane;

                        // Configuration 4 lanes are labelled with the range of Segment1 and
                        // Segment2 ids. For example, ids "A" and "B" append " (A-B)", and only "A"
                        // appends " (A-..)". Configuration 1 uses Segment0, and every other
                        // configuration uses Segment1.
                        if (lane2.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(lane2.Segment1.Display_id) && !string.IsNullOrEmpty(lane2.Segment2.Display_id))
                            {
                                str += " (" + lane2.Segment1.Display_id + "-" + lane2.Segment2.Display_id + ")";
                            }
                            else if (!string.IsNullOrEmpty(lane2.Segment1.Display_id))
                            {
                                str += " (" + lane2.Segment1.Display_id + "-..)";
                            }
                            else if (!string.IsNullOrEmpty(lane2.Segment2.Display_id))
                            {
                                str += "(..-" + lane2.Segment2.Display_id + ")";
                            }
                        }
                        else if (lane2.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(lane2.Segment0.Display_id))
                            {
                                str += " (" + lane2.Segment0.Display_id + ")";
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane2.Segment1.Display_id))
                        {
                            str += " (" + lane2.Segment1.Display_id + ")";
                        }

                        // The "d" marker is added only for dominant lanes at roundabout sites.
                        if (site.IsRoundabout && output_lane.Is_dominant)
                        {
                            laneNoSuperscript = "d";
                            addFootnote(footnotesDic, laneNoSuperscript);
                        }

                        row.Cells.Add(createValueCellWithSuperScript(str, laneNoSuperscript, TextAlignment.Left, changeSuperscriptColour));

                        // Demand flow is shown with no decimals and the heavy-vehicle percentage
                        // with one.
                        row.Cells.Add(createValueCell(output_lane.Flow_total.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(output_lane.Flow_HV_pct.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // The capacity-constrained flow is highlighted only when it differs from
                        // demand by at least 0.1 and the rounded values also differ. This means
                        // the two shown numbers differ: 100.4 and 100.6 round to 100 and 101 and
                        // are highlighted, but 100.2 and 100.4 both round to 100 and are not.
                        if (Math.Abs(output_lane.Flow_total - output_lane.Flow_total_capconstr) >= 0.1
                            && Math.Round((double)output_lane.Flow_total, 0) != Math.Round((double)output_lane.Flow_total_capconstr, 0))
                        {
                            row.Cells.Add(createValueCell(output_lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(output_lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                        }
                        row.Cells.Add(createValueCell(output_lane.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // The capacity footnote is picked by the first condition that holds, in
                        // the order 15, 1, 1, 2, 18. A lane therefore gets at most one capacity
                        // marker even if several conditions apply.
                        capacitySuperscript = "";
                        // Values of zero or more in Contlane_affect_by_adjshortlane select marker
                        // 15, ahead of any short-lane marker.
                        if (output_lane.Contlane_affect_by_adjshortlane >= 0)
                        {
                            capacitySuperscript = "15";
                            addFootnote(footnotesDic, capacitySuperscript);
                        }
                        else if (output_lane.Capacity_shortlane_affected && site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            // Short-lane-affected capacity is shown with marker "1" whether or not
                            // upstream delay and stops are included.
                            capacitySuperscript = "1";
                            addFootnote(footnotesDic, capacitySuperscript);
                        }
                        else if (output_lane.Capacity_shortlane_affected)
                        {
                            // This case also shows "1" but asks for the "1x" text. addFootnote
                            // files "1x" under key "1", so the lane marker and the footnote entry
                            // match.
                            capacitySuperscript = "1";
                            addFootnote(footnotesDic, "1x");
                        }
                        else if (Math.Abs(output_lane.Capacity - output_lane.Capacity_min) < 0.001)
                        {
                            // Marker 2 applies when capacity equals the minimum capacity within
                            // 0.001.
                            capacitySuperscript = "2";
                            addFootnote(footnotesDic, capacitySuperscript);
                        }
                        else if (site.IsAWS && output_lane.Lane.Leg.Is_departure_headway_awsc_applied)
                        {
                            // Marker 18 applies only at all-way-stop sites whose leg has departure
                            // headway applied.
                            capacitySuperscript = "18";
                            addFootnote(footnotesDic, capacitySuperscript);
                        }

                        // The capacity cell is highlighted only for a short-lane-affected lane
                        // that is also flagged by highlight, and only when highlighting is
                        // enabled.
                        row.Cells.Add(createValueCell(output_lane.Capacity.ToString("F0"), output_lane.Capacity_shortlane_affected & highlight && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        row.Cells.Add(createSuperscriptCell(capacitySuperscript, TextAlignment.Left));

                        // X1_flag values 1 and 2 map to markers 3 and 4; any other value leaves
                        // the cell without a marker.
                        degSatnSuperscript = "";
                        row.Cells.Add(createValueCell(output_lane.Deg_satn.ToString("F3"), highlight && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        if (output_lane.X1_flag == 1)
                        {
                            degSatnSuperscript = "3";
                            addFootnote(footnotesDic, degSatnSuperscript);
                        }
                        else if (output_lane.X1_flag == 2)
                        {
                            degSatnSuperscript = "4";
                            addFootnote(footnotesDic, degSatnSuperscript);
                        }
                        row.Cells.Add(createSuperscriptCell(degSatnSuperscript, TextAlignment.Left));

                        utilSuperscript = "";
                        // Underutilisation flag values 1 to 3 map to markers 5 to 7. Any other
                        // value adds no footnote.
                        switch (output_lane.Underutil_flag)
                        {
                            case 1:
                                utilSuperscript = "5";
                                addFootnote(footnotesDic, utilSuperscript);
                                break;
                            case 2:
                                utilSuperscript = "6";
                                addFootnote(footnotesDic, utilSuperscript);
                                break;
                            case 3:
                                utilSuperscript = "7";
                                addFootnote(footnotesDic, utilSuperscript);
                                break;
                        }

                        // The utilisation factor is shown as a whole percentage: 0.853 becomes
                        // "85".
                        row.Cells.Add(createValueCell((output_lane.Util_factor * 100).ToString("F0"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createSuperscriptCell(utilSuperscript, TextAlignment.Left));

                        delaySuperscript = "";
                        t2Superscript = "";
                        // Marker 8 is computed here but is not shown beside the delay, whose
                        // superscript stays empty. It appears in the last superscript column of
                        // the row, beside the blockage value or the N/A text.
                        if (output_lane.T2_reduced && !lane2.IsShortLane)
                        {
                            t2Superscript = "8";
                            addFootnote(footnotesDic, t2Superscript);
                        }

                        // Control delay is shown with one decimal and never has a marker.
                        row.Cells.Add(createValueCell(output_lane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createSuperscriptCell(delaySuperscript, TextAlignment.Left));

                        // The lane LOS cell uses the lane conversion, while the approach and site
                        // rows use LOStoStr_Site.
                        row.Cells.Add(createValueCell(LOStoStr_Lane(output_lane.Level_of_service), output_lane.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                        laneLOSSuperscript = "";
                        if (output_lane.Is_LOS_highlighted)
                        {
                            laneLOSSuperscript = "11";
                            addFootnote(footnotesDic, laneLOSSuperscript);
                        }
                        row.Cells.Add(createSuperscriptCell(laneLOSSuperscript, TextAlignment.Left));

                        // The short configuration text comes from a resource named with the
                        // configuration number.
                        laneConfigStr = TryFindResource("enumLaneConfigInShortText_" + lane2.Configuration) as string;
                        laneConfigSuperscript = "";
                        // A flow-moved short lane takes marker 9 ahead of the configuration-4
                        // marker 10.
                        if (output_lane.Shortlane_flow_moved)
                        {
                            laneConfigSuperscript = "9";
                            addFootnote(footnotesDic, laneConfigSuperscript);
                        }
                        else if (lane2.Configuration == 4)
                        {
                            laneConfigSuperscript = "10";
                            addFootnote(footnotesDic, laneConfigSuperscript);
                        }

                        queueSuperscript = "";
                        // Both queue flags give N6, the constraint flag alone gives N4, and the
                        // percentile flag alone gives N5. The same marker is attached to both the
                        // vehicle and distance queue cells.
                        if (output_lane.Queue_constraint_flag == 1 && output_lane.Queue_maxback_percentile_flag == 1)
                        {
                            queueSuperscript = "N6";
                            addFootnote(footnotesDic, queueSuperscript);
                        }
                        else if (output_lane.Queue_constraint_flag == 1)
                        {
                            queueSuperscript = "N4";
                            addFootnote(footnotesDic, queueSuperscript);
                        }
                        else if (output_lane.Queue_maxback_percentile_flag == 1)
                        {
                            queueSuperscript = "N5";
                            addFootnote(footnotesDic, queueSuperscript);
                        }

                        // Option 2 shows the mean back of queue and any other value shows the
                        // percentile, matching the header text set earlier for the site.
                        if (Network.Percentile_queue_option == 2)
                        {
                            row.Cells.Add(createValueCellWithSuperScript(output_lane.Queue_maxback_mean.ToString("F1"), queueSuperscript, TextAlignment.Right, false));
                            // Queue distance is the queue in vehicles times the queue space per
                            // vehicle. For example, 3.2 × 7.0 shows "22.4".
                            row.Cells.Add(createValueCellWithSuperScript((output_lane.Queue_maxback_mean * output_lane.Queue_space).ToString("F1"), queueSuperscript, TextAlignment.Right, false));
                        }
                        else
                        {
                            row.Cells.Add(createValueCellWithSuperScript(output_lane.Queue_maxback_percentile.ToString("F1"), queueSuperscript, TextAlignment.Right, false));
                            row.Cells.Add(createValueCellWithSuperScript((output_lane.Queue_maxback_percentile * output_lane.Queue_space).ToString("F1"), queueSuperscript, TextAlignment.Right, false));
                        }

                        // Lane configuration is written after the queue cells, so its marker uses
                        // the combined value-with-superscript cell instead of a separate
                        // superscript cell.
                        row.Cells.Add(createValueCellWithSuperScript(laneConfigStr, laneConfigSuperscript, TextAlignment.Right, false));

                        laneLengthSuperscript = "";
                        // Shortlane capacity option values 1 and 2 on the lane's approach select
                        // markers 16 and 17.
                        if (output_lane.Lane.LaneApproach.Shortlane_capacity_option == 1)
                        {
                            laneLengthSuperscript = "16";
                            addFootnote(footnotesDic, laneLengthSuperscript);
                        }
                        else if (output_lane.Lane.LaneApproach.Shortlane_capacity_option == 2)
                        {
                            laneLengthSuperscript = "17";
                            addFootnote(footnotesDic, laneLengthSuperscript);
                        }

                        row.Cells.Add(createValueCell(lane2.Length.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createSuperscriptCell(laneLengthSuperscript, TextAlignment.Left));

                        capAdjSuperscript = "";
                        // Capacity adjustment flags 1, 2 and 3 map to N3, N2 and N7, and make the
                        // adjustment cell eligible for highlighting. Any other flag value shows
                        // the value without a marker or highlight.
                        if (output_lane.Capacity_adj_flag == 1)
                        {
                            capAdjSuperscript = "N3";
                            addFootnote(footnotesDic, capAdjSuperscript);
                            row.Cells.Add(createValueCell(output_lane.Capacity_adj.ToString("F1"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        }
                        else if (output_lane.Capacity_adj_flag == 2)
                        {
                            capAdjSuperscript = "N2";
                            addFootnote(footnotesDic, capAdjSuperscript);
                            row.Cells.Add(createValueCell(output_lane.Capacity_adj.ToString("F1"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        }
                        else if (output_lane.Capacity_adj_flag == 3)
                        {
                            capAdjSuperscript = "N7";
                            addFootnote(footnotesDic, capAdjSuperscript);
                            row.Cells.Add(createValueCell(output_lane.Capacity_adj.ToString("F1"), UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(output_lane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        row.Cells.Add(createSuperscriptCell(capAdjSuperscript, TextAlignment.Left));

                        // Blockage probability is shown only for configurations 1 and 4. Other
                        // lanes show the N/A text, with marker 8, if set, beside it.
                        if (lane2.Configuration == 1 || lane2.Configuration == 4)
                        {
                            // These reuse the queue keys N6 and N5, so a lane and a queue footnote
                            // with the same key share one footnote entry.
                            if (output_lane.Queue_constraint_flag == 1 && output_lane.HasExcessProbBlockage)
                            {
                                probBlockageSuperscript = "N6";
                                addFootnote(footnotesDic, probBlockageSuperscript);
                            }
                            else if (output_lane.HasExcessProbBlockage)
                            {
                                probBlockageSuperscript = "N5";
                                addFootnote(footnotesDic, probBlockageSuperscript);
                            }
                            else
                            {
                                // Without a blockage footnote, the column carries marker 8 when it
                                // applies, or stays blank.
                                probBlockageSuperscript = t2Superscript;
                            }

                            // The probability is shown as a percentage with one decimal and is
                            // highlighted whenever it is above 0.001 percent.
                            row.Cells.Add(createValueCell((output_lane.Prob_blockage * 100).ToString("F1"), Math.Abs(output_lane.Prob_blockage * 100) > 0.001 && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                            row.Cells.Add(createSuperscriptCell(probBlockageSuperscript, TextAlignment.Left));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(N_a_text, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createSuperscriptCell(t2Superscript, TextAlignment.Left));
                        }

                        tablerowgroupLaneOutput.Rows.Add(row);
                    }

                    // Approach subtotal

                    TableRow rowApproach = new();
                    // Approach subtotal row for the leg, written after all its lane rows. Only the
                    // label cell is given an explicit span of one.
                    TableCell approachCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    approachCell.ColumnSpan = 1;
                    rowApproach.Cells.Add(approachCell);

                    rowApproach.Cells.Add(createApproachCell(output_leg.Flow_total.ToString("F0"), TextAlignment.Right));
                    rowApproach.Cells.Add(createApproachCell(output_leg.Flow_HV_pct.ToString("F1"), TextAlignment.Right));

                    // Uses the same two-part test as the lane rows, so the approach flow is
                    // highlighted only when the shown rounded values differ.
                    if (Math.Abs(output_leg.Flow_total - output_leg.Flow_total_capconstr) >= 0.1
                        && Math.Round((double)output_leg.Flow_total, 0) != Math.Round((double)output_leg.Flow_total_capconstr, 0))
                    {
                        rowApproach.Cells.Add(createApproachCell(output_leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    }
                    else
                    {
                        rowApproach.Cells.Add(createApproachCell(output_leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                    }

                    rowApproach.Cells.Add(createApproachCell(output_leg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
                    // Empty cells stand in for columns such as capacity and utilisation that have
                    // no approach-level value.
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(output_leg.Deg_satn.ToString("F3")));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(output_leg.Delay_control_average.ToString("F1")));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));

                    // The approach LOS can add footnote 11, the same key used by lanes, so it
                    // produces at most one entry.
                    rowApproach.Cells.Add(createApproachCell(LOStoStr_Site(output_leg.Level_of_service), output_leg.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                    string approachLOSSuperscript = "";
                    if (output_leg.Is_LOS_highlighted)
                    {
                        approachLOSSuperscript = "11";
                        addFootnote(footnotesDic, approachLOSSuperscript);
                    }
                    rowApproach.Cells.Add(createApproachSuperscriptCell(approachLOSSuperscript));

                    // Approach queue distance comes from the leg's own distance fields rather than
                    // vehicles times space, as in the lane rows.
                    if (Network.Percentile_queue_option == 2)
                    {
                        rowApproach.Cells.Add(createApproachCell(output_leg.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                        rowApproach.Cells.Add(createApproachCell(output_leg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                    }
                    else
                    {
                        rowApproach.Cells.Add(createApproachCell(output_leg.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                        rowApproach.Cells.Add(createApproachCell(output_leg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                    }

                    // Lane configuration, length, adjustment and blockage columns are left blank
                    // at approach level.
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));

                    tablerowgroupLaneOutput.Rows.Add(rowApproach);
                }

                // Site total

                Output_site_vehicle siteOutput = output_set.Output_site_vehicles.FirstOrDefault();

                TableRow rowLeg = new();
                // Site total row, taken from the first vehicle output record of the site's output
                // set and drawn with the alternate background like the leg headers.
                rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell cell_n_tot = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
                cell_n_tot.ColumnSpan = 1;

                rowLeg.Cells.Add(cell_n_tot);

                rowLeg.Cells.Add(createIntersectionCell(siteOutput.Flow_total.ToString("F0"), TextAlignment.Right));
                rowLeg.Cells.Add(createIntersectionCell(siteOutput.Flow_HV_pct.ToString("F1"), TextAlignment.Right));

                // Same two-part flow-difference test as the lane and approach rows.
                if (Math.Abs(siteOutput.Flow_total - siteOutput.Flow_total_capconstr) >= 0.1
                    && Math.Round((double)siteOutput.Flow_total, 0) != Math.Round((double)siteOutput.Flow_total_capconstr, 0))
                {
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                }
                else
                {
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, false));
                }

                rowLeg.Cells.Add(createIntersectionCell(siteOutput.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Right));
                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));
                rowLeg.Cells.Add(createIntersectionCell(siteOutput.Deg_satn.ToString("F3")));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));
                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));
                rowLeg.Cells.Add(createIntersectionCell(siteOutput.Delay_control_average.ToString("F1")));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));

                rowLeg.Cells.Add(createIntersectionCell(LOStoStr_Site(siteOutput.Level_of_service), siteOutput.Is_LOS_highlighted && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                string siteLOSSuperscript = "";
                if (siteOutput.Is_LOS_highlighted)
                {
                    siteLOSSuperscript = "11";
                    addFootnote(footnotesDic, siteLOSSuperscript);
                }
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(siteLOSSuperscript));

                // The queue option picks mean or percentile here as well, so all three row levels
                // show the same kind of queue statistic.
                if (Network.Percentile_queue_option == 2)
                {
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Queue_maxback_mean.ToString("F1"), TextAlignment.Right));
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Right));
                }
                else
                {
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Queue_maxback_percentile.ToString("F1"), TextAlignment.Right));
                    rowLeg.Cells.Add(createIntersectionCell(siteOutput.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Right));
                }

                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));
                rowLeg.Cells.Add(createIntersectionCell(""));
                rowLeg.Cells.Add(createIntersectionSuperscriptCell(""));

                tablerowgroupLaneOutput.Rows.Add(rowLeg);
            }

            // Left and right padding is applied once, after every site's rows are in the group, so
            // it reaches all rows built above.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            // Footnotes

            bool footnotesVisible;
            // A user template fragment, when present, decides footnote visibility. Otherwise it
            // comes from the standard report settings entry looked up by its report and fragment
            // IDs.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108).
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10801).FootnotesVisible;
            }

            // When footnotes are shown, the method description, special footnote and footnote
            // table are all rebuilt. When they are hidden, all three are emptied so no stale
            // footnotes from an earlier build remain.
            if (footnotesVisible)
            {
                generateReportDescription(rowgroupLOSMethodDescrip);
                generateSpecialFootnotes();
                tablerowgroupFootnote.Rows.Clear();
                // The dictionary is passed only after every site's rows are built, so every marker
                // used in the table has its entry.
                PopulateFootnotes(tablerowgroupFootnote, footnotesDic);
            }
            else
            {
                paragSpecialFootnote.Inlines.Clear();
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote to the dictionary of footnotes already written,
        /// ensuring that footnotes are not duplicated.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Each key is stored once, so markers that repeat across lanes, approaches and sites
            // give a single footnote.
            if (fnDict.ContainsKey(key)) return;

            // "1" and "1x" share the key "1". Whichever reaches the dictionary first supplies the
            // text, and the other is then ignored.
            if (key == "1" || key == "1x")
            {
                if (!fnDict.ContainsKey("1"))
                {
                    fnDict.Add("1", TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                }
                return;
            }
            // Footnote text is looked up from the resource named with the key, for example
            // reportLaneSummaryFootnote_N5 for "N5".
            fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }

        #endregion
        #region Report

        /// <summary>
        /// When _showFootnoteX is set, the special footnote paragraph is replaced with the
        /// continuous-lane footnote text.
        /// </summary>
        private void generateSpecialFootnotes()
        {
            if (_showFootnoteX)
            {
                paragSpecialFootnote.Inlines.Clear();
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContLane") as string));
            }
        }

        /// <summary>
        /// Clears the given row group and adds the method and note rows in order; the order of the
        /// calls is the order the rows appear in the report.
        /// </summary>
        private void generateReportDescription(TableRowGroup trg)
        {
            // LOS Model description sections

            trg.Rows.Clear();

            ReportCommon.AddRowLOSMethod(NetworkCCG, trg);
            ReportCommon.AddRowLaneSummaryLOSValues(NetworkCCG, trg);
            ReportCommon.AddRowLaneLOSFMessage(NetworkCCG, trg);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkCCG, trg);

            // The capacity model row is built from the first sorted network site only. It is
            // written to rowgroupLOSMethodDescrip directly, which is the group
            // CreateDocumentContent passes as trg.
            ReportCommon.AddRowTWSCCapacityModel(NetworkCCG.SortedNetworkSites.First().Site, rowgroupLOSMethodDescrip);

            // Delay and queue equation rows follow the capacity model row.
            ReportCommon.AddRowDelayEquationUsed(NetworkCCG, trg);
            ReportCommon.AddRowQueueEquationUsed(NetworkCCG, trg);
            
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkCCG, trg);
            ReportCommon.AddRowHVPercentNote(trg);
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG, trg, null);
            // The arrival flows note is also added to rowgroupLOSMethodDescrip directly and is the
            // last row of the description.
            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        #endregion
    }
}
