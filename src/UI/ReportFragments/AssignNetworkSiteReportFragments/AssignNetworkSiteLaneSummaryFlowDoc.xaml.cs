/*
 * Builds a lane summary table in a flow document from the current site output. It writes one
 * sub-header row per leg, one row per approach lane, a total row per leg and a closing row for all
 * vehicles, followed by optional method notes and footnotes. CreateDocumentContent does the whole
 * rebuild. It reruns when the highlight or leg-order settings events fire while a scheme is
 * assigned, or when the report template fragment changes; a change to the site output option only
 * restyles existing elements. Each superscript marker placed beside a value is also recorded
 * through addFootnote in a sorted dictionary, so the footnote list at the end holds only the
 * markers actually used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneSummaryFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private bool _showFootnoteX = false;
        /// <summary>
        /// InitializeComponent loads the markup that creates the named table, row groups and runs
        /// that CreateDocumentContent fills in.
        /// </summary>
        public AssignNetworkSiteLaneSummaryFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the two settings subscriptions as the scheme changes. Handlers are removed when a
        /// previous scheme existed and added when a new one arrives, so replacing one scheme with
        /// another leaves a single subscription. Both events route to the same handler, which
        /// rebuilds the whole document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            if (args.OldValue != null)
            {
                // Removing with a freshly created delegate still detaches the earlier one, because
                // delegates compare equal when their target and method match.
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        /// <summary>
        /// A changed template fragment can change footnote visibility, so the content is rebuilt
        /// after the base handling.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for the highlight and leg-order events. One changes which cells get
        /// highlighted and the other changes row order, so both need a full rebuild.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the lane header row background and paragraph style using the base class
        /// helpers; the table body is not rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trLane.Background = GetSiteOutputOptionBrush();

            paraLane.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds the lane table body, the method description and the footnotes from scratch.
        /// Nothing is cleared before the guards below, so when the scheme or the output is missing
        /// the method returns with any rows from an earlier build still in place.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Default values
            Site site = NetworkSite.Site;
            Outputset output = SiteOutput;
            // Text shown in the blockage column for lanes whose configuration carries no blockage
            // value.
            string strNA = TryFindResource("reportValueNAText") as string;

            if (AssignScheme == null) return;
            if (output == null) return;

            // Maps each footnote key to its text as markers are placed. Keys sort with the default
            // string comparer, so the dictionary yields "10" before "2" and puts the "N" keys
            // after the digit keys.
            SortedDictionary<string, string> footnotesDict = new SortedDictionary<string, string>();
            bool isSpecialHighlighted;

            // Option 2 switches the queue header, and later every queue cell, from the percentile
            // value to the mean. Otherwise the header text is formatted with the network's
            // percentile.
            runPercentileBackQueue.Text = Network.Percentile_queue_option == 2
                ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string
                : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Network.Percentile_queue);

            // Both length headers switch together between feet and metres. The row values
            // themselves are printed without any conversion here.
            if (site.Units == (int)enumUnits.US)
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                runLaneLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
            }
            else
            {
                runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                runLaneLengthUnit.Text = TryFindResource("unitstring_M") as string;
            }

            // Only this row group is cleared, so elements outside it, such as the header runs set
            // above, survive the rebuild.
            tablerowgroupLaneOutput.Rows.Clear();

            // Legs come in the order, starting leg and pairing chosen in the interface options,
            // which is why a leg-order change triggers a rebuild.
            foreach (Output_leg outputLeg in output.SortedOutput_Legs_User_Settings(
                UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs without approach lanes get no sub-header, no lane rows and no approach
                // total row.
                if (outputLeg.SortedOutputApproachLanes.Count() < 1) continue;

                // Sub header row with leg orientation and name
                string laneGroupDescription =
                    $"{TryFindResource(string.Format("enumLegOrientation_{0}", outputLeg.Orientation))}: {outputLeg.Leg.Name}";
                var pairedApproachesSubHeaer = new TableRow();
                pairedApproachesSubHeaer.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Spanning all table columns makes the leg title a full-width band. The count is
                // read from the table, so it follows any column change in the markup.
                TableCell pairedSubHeaderCell = new TableCell(new Paragraph(new Run(laneGroupDescription)));
                pairedSubHeaderCell.ColumnSpan = tableLane.Columns.Count;
                pairedSubHeaderCell.Padding = new Thickness(0, 3, 0, 3);
                pairedApproachesSubHeaer.Cells.Add(pairedSubHeaderCell);
                tablerowgroupLaneOutput.Rows.Add(pairedApproachesSubHeaer);

                foreach (Output_lane lane in outputLeg.SortedOutputApproachLanes)
                {
                    TableRow laneRow = new TableRow();
                    // Read for each lane so every row reflects the setting at build time. It only
                    // gates highlighting; markers and footnotes are added whether or not it is on.
                    isSpecialHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
                    // Combined flag used to decide highlighting for both the capacity cell and the
                    // degree of saturation cell.
                    bool isX1Reduced = lane.X1_flag == 1 && lane.T2_reduced;

                    // Lane name with segment ids
                    bool usedIsHighlight = false;
                    string usedLaneSuperscriptStr = "";
                    // Laneno is shifted by one for display, so Laneno 0 appears as lane 1 in the
                    // formatted name.
                    string usedLaneName = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
                    Lane laneTemp = lane.Lane;
                    // Configuration 4 appends a range of two segment ids and uses ".." for a
                    // missing end. For example, ids A and B give " (A-B)", and only A gives "
                    // (A-..)". Configuration 1 appends Segment0, any other configuration appends
                    // Segment1, and an empty id leaves the plain name.
                    if (laneTemp.Configuration == 4)
                    {
                        if (!string.IsNullOrEmpty(laneTemp.Segment1.Display_id) && !string.IsNullOrEmpty(laneTemp.Segment2.Display_id))
                            usedLaneName = usedLaneName + " (" + laneTemp.Segment1.Display_id + "-" + laneTemp.Segment2.Display_id + ")";
                        else if (!string.IsNullOrEmpty(laneTemp.Segment1.Display_id))
                            usedLaneName = usedLaneName + " (" + laneTemp.Segment1.Display_id + "-..)";
                        else if (!string.IsNullOrEmpty(laneTemp.Segment2.Display_id))
                            usedLaneName = usedLaneName + "(..-" + laneTemp.Segment2.Display_id + ")";
                    }
                    else if (laneTemp.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(laneTemp.Segment0.Display_id))
                            usedLaneName = usedLaneName + " (" + laneTemp.Segment0.Display_id + ")";
                    }
                    else if (!string.IsNullOrEmpty(laneTemp.Segment1.Display_id))
                    {
                        usedLaneName = usedLaneName + " (" + laneTemp.Segment1.Display_id + ")";
                    }

                    // Only dominant lanes at roundabouts get the "d" marker on their name.
                    // usedIsHighlight stays false, so the name cell is not highlighted.
                    if (site.IsRoundabout && lane.Is_dominant)
                    {
                        usedLaneSuperscriptStr = "d";
                        addFootnote(footnotesDict, usedLaneSuperscriptStr);
                    }

                    laneRow.Cells.Add(createValueCellWithSuperScript(usedLaneName, usedLaneSuperscriptStr, TextAlignment.Left, usedIsHighlight));
                    laneRow.Cells.Add(createValueCell(lane.Flow_total.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createValueCell(lane.Flow_HV_pct.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Arrival flows
                    if (Math.Abs(lane.Flow_total - lane.Flow_total_capconstr) >= 0.1
                        && Math.Round(lane.Flow_total, 0) != Math.Round(lane.Flow_total_capconstr, 0))
                    {
                        // Highlighted only when the capacity-constrained flow differs from the
                        // demand flow by at least 0.1 and the two values still differ after
                        // rounding to whole numbers. For example, 100.6 and 100.4 round to 101 and
                        // 100 and are highlighted, while 100.2 and 99.9 both round to 100 and are
                        // not.
                        laneRow.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isSpecialHighlighted));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
                    }
                    laneRow.Cells.Add(createValueCell(lane.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Capacity
                    string usedCapacityStr = "";
                    // Capacity markers are checked in priority order, so a lane gets at most one.
                    // For example, a lane that is both short-lane affected and at minimum capacity
                    // shows marker "1", never "2". Contlane_affect_by_adjshortlane takes this
                    // branch for any value from zero upward; negative values fall through.
                    if (lane.Contlane_affect_by_adjshortlane >= 0)
                    {
                        usedCapacityStr = "15";
                        addFootnote(footnotesDict, usedCapacityStr);
                    }
                    else if (lane.Capacity_shortlane_affected && site.ModelSetting.Shortlane_upstream_delay_stops_included)
                    {
                        usedCapacityStr = "1";
                        addFootnote(footnotesDict, usedCapacityStr);
                    }
                    else if (lane.Capacity_shortlane_affected)
                    {
                        // Shows the same cell marker "1" but stores the text from the "1x"
                        // resource. The choice between the two depends on a site-wide model
                        // setting, so one report uses only one of the two texts under key "1".
                        usedCapacityStr = "1";
                        addFootnote(footnotesDict, "1x");
                    }
                    else if (Math.Abs(lane.Capacity - lane.Capacity_min) < 0.001)
                    {
                        usedCapacityStr = "2";
                        addFootnote(footnotesDict, usedCapacityStr);
                    }
                    else if (site.IsAWS && lane.Lane.Leg.Is_departure_headway_awsc_applied)
                    {
                        usedCapacityStr = "18";
                        addFootnote(footnotesDict, usedCapacityStr);
                    }
                    // Capacity is highlighted only when the lane is short-lane affected, has
                    // X1_flag 1 together with T2_reduced, and highlighting is turned on.
                    laneRow.Cells.Add(createValueCell(lane.Capacity.ToString("F0"), lane.Capacity_shortlane_affected && isX1Reduced && isSpecialHighlighted));
                    laneRow.Cells.Add(createSuperscriptCell(usedCapacityStr, TextAlignment.Left));

                    // Degree of saturation
                    laneRow.Cells.Add(createValueCell(lane.Deg_satn.ToString("F3"), isX1Reduced && isSpecialHighlighted));
                    string usedDegSatnStr = "";
                    // X1_flag values 1 and 2 map to markers "3" and "4"; any other value leaves
                    // the superscript cell empty.
                    if (lane.X1_flag == 1)
                    {
                        usedDegSatnStr = "3";
                        addFootnote(footnotesDict, usedDegSatnStr);
                    }
                    else if (lane.X1_flag == 2)
                    {
                        usedDegSatnStr = "4";
                        addFootnote(footnotesDict, usedDegSatnStr);
                    }
                    laneRow.Cells.Add(createSuperscriptCell(usedDegSatnStr, TextAlignment.Left));

                    // Lane utilisation
                    string usedUtilStr = "";
                    // Underutil_flag values 1, 2 and 3 map to markers "5", "6" and "7"; any other
                    // value adds no marker.
                    switch (lane.Underutil_flag)
                    {
                        case 1:
                            usedUtilStr = "5";
                            addFootnote(footnotesDict, usedUtilStr);
                            break;
                        case 2:
                            usedUtilStr = "6";
                            addFootnote(footnotesDict, usedUtilStr);
                            break;
                        case 3:
                            usedUtilStr = "7";
                            addFootnote(footnotesDict, usedUtilStr);
                            break;
                    }
                    // Util_factor is a fraction printed as a whole percentage, so 0.85 shows as
                    // 85.
                    laneRow.Cells.Add(createValueCell((lane.Util_factor * 100f).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell(usedUtilStr, TextAlignment.Left));

                    // Average delay
                    string usedDelayStr = "";
                    string usedT2ReducedStr = "";
                    // The "8" marker is not placed in the delay column. It is held for the last
                    // superscript column and appears there when the blockage logic does not choose
                    // a marker of its own. Short lanes never get it.
                    if (lane.T2_reduced && !laneTemp.IsShortLane)
                    {
                        usedT2ReducedStr = "8";
                        addFootnote(footnotesDict, usedT2ReducedStr);
                    }
                    laneRow.Cells.Add(createValueCell(lane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell(usedDelayStr, TextAlignment.Left));

                    // Level of service
                    laneRow.Cells.Add(createValueCell(LOStoStr_Lane(lane.Level_of_service), lane.Is_LOS_highlighted && isSpecialHighlighted));
                    string usedAsteriskStr = "";
                    if (lane.Is_LOS_highlighted)
                    {
                        usedAsteriskStr = "11";
                        addFootnote(footnotesDict, usedAsteriskStr);
                    }
                    laneRow.Cells.Add(createSuperscriptCell(usedAsteriskStr, TextAlignment.Left));

                    // Lane configuration
                    string usedLaneConfigStr = TryFindResource("enumLaneConfigInShortText_" + laneTemp.Configuration.ToString()) as string;
                    string usedLaneConfigSuperscriptStr = "";
                    // Moved short-lane flow ("9") takes precedence over configuration 4 ("10") for
                    // the lane configuration marker.
                    if (lane.Shortlane_flow_moved)
                    {
                        usedLaneConfigSuperscriptStr = "9";
                        addFootnote(footnotesDict, usedLaneConfigSuperscriptStr);
                    }
                    else if (laneTemp.Configuration == 4)
                    {
                        usedLaneConfigSuperscriptStr = "10";
                        addFootnote(footnotesDict, usedLaneConfigSuperscriptStr);
                    }

                    // Back of queue
                    //N4 => Mean maximum queue adjusted for blockage
                    //N5 => Mean maximum queue from lane blockage
                    //N6 => Mean maximum queue from lane shutdown
                    string usedQueueSuperscriptFlagStr = "";
                    // Queue flags combine into one marker: both flags give N6, the constraint flag
                    // alone gives N4, and the percentile flag alone gives N5. The footnote for
                    // that marker is recorded before the display choice below, which may relabel
                    // the cell marker.
                    if (lane.Queue_constraint_flag == 1 && lane.Queue_maxback_percentile_flag == 1)
                        usedQueueSuperscriptFlagStr = "N6";
                    else if (lane.Queue_constraint_flag == 1)
                        usedQueueSuperscriptFlagStr = "N4";
                    else if (lane.Queue_maxback_percentile_flag == 1)
                        usedQueueSuperscriptFlagStr = "N5";
                    if (usedQueueSuperscriptFlagStr != "")
                        addFootnote(footnotesDict, usedQueueSuperscriptFlagStr);

                    // With mean queues, the values are shown with the marker chosen above.
                    // Otherwise N5 and N6 replace both cells with a dash and marker N9, while N4
                    // keeps the percentile values under marker N8.
                    if (Network.Percentile_queue_option == 2)
                    {
                        laneRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_maxback_mean.ToString("F1"), usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                        // Queue distance is the queue in vehicles times Queue_space, for example
                        // 4.5 × 7.0 = 31.5.
                        laneRow.Cells.Add(createValueCellWithSuperScript((lane.Queue_maxback_mean * lane.Queue_space).ToString("F1"), usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                    }
                    else if (usedQueueSuperscriptFlagStr == "N6" || usedQueueSuperscriptFlagStr == "N5")
                    {
                        usedQueueSuperscriptFlagStr = "N9";
                        addFootnote(footnotesDict, usedQueueSuperscriptFlagStr);
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript("-", usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                    }
                    else
                    {
                        if (usedQueueSuperscriptFlagStr == "N4")
                        {
                            usedQueueSuperscriptFlagStr = "N8";
                            addFootnote(footnotesDict, usedQueueSuperscriptFlagStr);
                        }
                        laneRow.Cells.Add(createValueCellWithSuperScript(lane.Queue_maxback_percentile.ToString("F1"), usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                        laneRow.Cells.Add(createValueCellWithSuperScript((lane.Queue_maxback_percentile * lane.Queue_space).ToString("F1"), usedQueueSuperscriptFlagStr, TextAlignment.Center, false));
                    }

                    // Added after the queue cells to follow the table's column order, although its
                    // text and marker were worked out earlier.
                    laneRow.Cells.Add(createValueCellWithSuperScript(usedLaneConfigStr, usedLaneConfigSuperscriptStr, TextAlignment.Center, false));

                    // Lane length
                    string usedLengthStr = "";
                    // Shortlane_capacity_option 1 and 2 on the lane's approach map to markers "16"
                    // and "17"; other values add no marker.
                    if (lane.Lane.LaneApproach.Shortlane_capacity_option == 1)
                    {
                        usedLengthStr = "16";
                        addFootnote(footnotesDict, usedLengthStr);
                    }
                    else if (lane.Lane.LaneApproach.Shortlane_capacity_option == 2)
                    {
                        usedLengthStr = "17";
                        addFootnote(footnotesDict, usedLengthStr);
                    }
                    laneRow.Cells.Add(createValueCell(laneTemp.Length.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell(usedLengthStr, TextAlignment.Left));

                    // Capacity adjustment
                    string usedMsg1Str = string.Empty;
                    // Capacity_adj_flag values 1, 2 and 3 map to N3, N2 and N7, and the value is
                    // highlighted when highlighting is on. Any other flag prints the plain value
                    // with an empty marker cell.
                    if (lane.Capacity_adj_flag == 1)
                    {
                        usedMsg1Str = "N3";
                        addFootnote(footnotesDict, usedMsg1Str);
                        laneRow.Cells.Add(createValueCell(lane.Capacity_adj.ToString("F1"), isSpecialHighlighted));
                    }
                    else if (lane.Capacity_adj_flag == 2)
                    {
                        usedMsg1Str = "N2";
                        addFootnote(footnotesDict, usedMsg1Str);
                        laneRow.Cells.Add(createValueCell(lane.Capacity_adj.ToString("F1"), isSpecialHighlighted));
                    }
                    else if (lane.Capacity_adj_flag == 3)
                    {
                        usedMsg1Str = "N7";
                        addFootnote(footnotesDict, usedMsg1Str);
                        laneRow.Cells.Add(createValueCell(lane.Capacity_adj.ToString("F1"), isSpecialHighlighted));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCell(lane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }
                    laneRow.Cells.Add(createSuperscriptCell(usedMsg1Str, TextAlignment.Left));

                    // Probability of blockage
                    if (laneTemp.Configuration == 1 || laneTemp.Configuration == 4)
                    {
                        // Blockage values exist only for configurations 1 and 4; other lanes print
                        // the NA text. Excess blockage gives N6 when the queue constraint flag is
                        // 1 and N5 otherwise. Without excess blockage, the cell carries the T2
                        // reduced marker, which may be empty.
                        string usedBlockageStr;
                        if (lane.Queue_constraint_flag == 1 && lane.HasExcessProbBlockage)
                        {
                            usedBlockageStr = "N6";
                            addFootnote(footnotesDict, usedBlockageStr);
                        }
                        else if (lane.HasExcessProbBlockage)
                        {
                            usedBlockageStr = "N5";
                            addFootnote(footnotesDict, usedBlockageStr);
                        }
                        else
                        {
                            usedBlockageStr = usedT2ReducedStr;
                        }
                        // Probability is a fraction printed as a percentage with one decimal, so
                        // 0.0032 shows as 0.3. Any value above 0.001 percent is highlighted when
                        // highlighting is on.
                        laneRow.Cells.Add(createValueCell((lane.Prob_blockage * 100f).ToString("F1"),
                            Math.Abs(lane.Prob_blockage * 100f) > 0.001 && isSpecialHighlighted));
                        laneRow.Cells.Add(createSuperscriptCell(usedBlockageStr, TextAlignment.Left));
                    }
                    else
                    {
                        laneRow.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell(usedT2ReducedStr, TextAlignment.Left));
                    }

                    tablerowgroupLaneOutput.Rows.Add(laneRow);
                }

                // Approach row
                isSpecialHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
                // Leg totals row. Columns that only have per-lane values get blank value cells and
                // empty superscript cells, so the leg flow, saturation, delay, LOS and queue sit
                // beside them in sequence.
                TableRow approachRow = new TableRow();
                TableCell approachCell0 = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                approachCell0.ColumnSpan = 1;
                approachRow.Cells.Add(approachCell0);
                approachRow.Cells.Add(createApproachCell(outputLeg.Flow_total.ToString("F0"), TextAlignment.Center));
                approachRow.Cells.Add(createApproachCell(outputLeg.Flow_HV_pct.ToString("F1"), TextAlignment.Center));
                if (Math.Abs(outputLeg.Flow_total - outputLeg.Flow_total_capconstr) >= 0.1
                    && Math.Round(outputLeg.Flow_total, 0) != Math.Round(outputLeg.Flow_total_capconstr, 0))
                {
                    // Applies the same whole-number difference test as for lanes, here to the leg
                    // flows.
                    approachRow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isSpecialHighlighted));
                }
                else
                {
                    approachRow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
                }
                approachRow.Cells.Add(createApproachCell(outputLeg.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(outputLeg.Delay_control_average.ToString("F1")));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));

                // Legs convert LOS with LOStoStr_Site, while lanes use LOStoStr_Lane.
                approachRow.Cells.Add(createApproachCell(LOStoStr_Site(outputLeg.Level_of_service), outputLeg.Is_LOS_highlighted && isSpecialHighlighted));
                string approachLOSSuperscriptStr = "";
                if (outputLeg.Is_LOS_highlighted)
                {
                    approachLOSSuperscriptStr = "11";
                    addFootnote(footnotesDict, approachLOSSuperscriptStr);
                }
                approachRow.Cells.Add(createApproachSuperscriptCell(approachLOSSuperscriptStr));

                // At leg level, the only queue marker is N9, shown as dashes when the leg's queue
                // comes from downstream. Distances are read directly from the leg output rather
                // than multiplied by a spacing.
                if (Network.Percentile_queue_option == 2)
                {
                    approachRow.Cells.Add(createApproachCell(outputLeg.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                    approachRow.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
                }
                else if (outputLeg.IsQueueFromDownstream)
                {
                    string approachQueueStr = "N9";
                    addFootnote(footnotesDict, approachQueueStr);
                    approachRow.Cells.Add(createApproachCellWithSuperScript("-", approachQueueStr, TextAlignment.Center, false));
                    approachRow.Cells.Add(createApproachCellWithSuperScript("-", approachQueueStr, TextAlignment.Center, false));
                }
                else
                {
                    approachRow.Cells.Add(createApproachCell(outputLeg.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
                    approachRow.Cells.Add(createApproachCell(outputLeg.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
                }

                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                tablerowgroupLaneOutput.Rows.Add(approachRow);

            }//foreach approach

            // Intersection row
            isSpecialHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;
            // Site totals are taken from the first vehicle output entry only.
            Output_site_vehicle outputVeh = output.Output_site_vehicles.FirstOrDefault();
            TableRow interRow = new TableRow();
            // Uses the same alternate background as the leg sub-headers to set the closing total
            // apart.
            interRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            TableCell interCell0 = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
            interCell0.ColumnSpan = 1;
            interRow.Cells.Add(interCell0);
            interRow.Cells.Add(createIntersectionCell(outputVeh.Flow_total.ToString("F0"), TextAlignment.Center));
            interRow.Cells.Add(createIntersectionCell(outputVeh.Flow_HV_pct.ToString("F1"), TextAlignment.Center));
            if (Math.Abs(outputVeh.Flow_total - outputVeh.Flow_total_capconstr) >= 0.1
                && Math.Round(outputVeh.Flow_total, 0) != Math.Round(outputVeh.Flow_total_capconstr, 0))
            {
                interRow.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isSpecialHighlighted));
            }
            else
            {
                interRow.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
            }
            interRow.Cells.Add(createIntersectionCell(outputVeh.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));
            interRow.Cells.Add(createIntersectionCell(outputVeh.Deg_satn.ToString("F3")));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));
            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));
            interRow.Cells.Add(createIntersectionCell(outputVeh.Delay_control_average.ToString("F1")));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));

            interRow.Cells.Add(createIntersectionCell(LOStoStr_Site(outputVeh.Level_of_service), outputVeh.Is_LOS_highlighted && isSpecialHighlighted));
            string interLOSSuperscriptStr = "";
            if (outputVeh.Is_LOS_highlighted)
            {
                interLOSSuperscriptStr = "11";
                addFootnote(footnotesDict, interLOSSuperscriptStr);
            }
            interRow.Cells.Add(createIntersectionSuperscriptCell(interLOSSuperscriptStr));

            // With percentile queues, any single leg whose queue comes from downstream turns both
            // site queue cells into N9 dashes.
            if (Network.Percentile_queue_option == 2)
            {
                interRow.Cells.Add(createIntersectionCell(outputVeh.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                interRow.Cells.Add(createIntersectionCell(outputVeh.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
            }
            else if (output.Output_legs.Any(l => l.IsQueueFromDownstream))
            {
                string interQueueStr = "N9";
                addFootnote(footnotesDict, interQueueStr);
                interRow.Cells.Add(createIntersectionCellWithSuperScript("-", interQueueStr, TextAlignment.Center, false));
                interRow.Cells.Add(createIntersectionCellWithSuperScript("-", interQueueStr, TextAlignment.Center, false));
            }
            else
            {
                interRow.Cells.Add(createIntersectionCell(outputVeh.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
                interRow.Cells.Add(createIntersectionCell(outputVeh.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
            }

            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));
            interRow.Cells.Add(createIntersectionCell(""));
            interRow.Cells.Add(createIntersectionSuperscriptCell(""));
            tablerowgroupLaneOutput.Rows.Add(interRow);
            // Runs once after the last row is added, so the padding call sees every row in the
            // group, including the intersection row.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            // Veh LOS Method Description and footnotes
            bool showFootnotes;
            // A user report template fragment decides footnote visibility when one is set.
            // Otherwise the standard report settings entry with report ID 108 and fragment ID
            // 10801 is used.
            if (UserRepTemplateReportFragment != null)
            {
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                showFootnotes = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 108)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10801)
                    .FootnotesVisible;
            }

            // The footnote dictionary is filled whether or not footnotes are shown. When they are
            // hidden, both the method description rows and the footnote rows are cleared, so
            // nothing from an earlier build remains.
            if (showFootnotes)
            {
                generateReportDescription(outputVeh);

                tablerowgroupFootnote.Rows.Clear();
                // Footnote rows are cleared before populating, so repeated rebuilds do not stack
                // entries.
                PopulateFootnotes(tablerowgroupFootnote, footnotesDict);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote text once per key, taken from a resource named after the key. "1" and
        /// "1x" share the dictionary key "1", so they sort and print as one marker, yet each pulls
        /// its own resource text; whichever arrives first is kept.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            switch (key)
            {
                case "1":
                case "1x":
                    if (!fnDict.ContainsKey("1"))
                    {
                        fnDict.Add("1", TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    }
                    break;

                default:
                    if (!fnDict.ContainsKey(key))
                    {
                        fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    }
                    break;
            }
        }

        /* ================================================= */
        // Method for ouputting model description details
        // data which includes LOS method and Lane LOS
        private void generateReportDescription(Output_site_vehicle outputVeh)
        {
            #region Description

            // Clearing first stops the description from repeating across rebuilds. Each helper
            // receives the same row group in this fixed sequence, which sets the order of the
            // notes; some take the network site and others only its Site.
            rowgroupLOSMethodDescrip.Rows.Clear();

            ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowQueueEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip, AssignScheme);

            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);

            #endregion
        }
    }
}
