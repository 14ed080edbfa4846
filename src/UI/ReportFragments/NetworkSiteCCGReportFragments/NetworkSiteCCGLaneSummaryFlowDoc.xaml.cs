/*
 * Builds the lane summary table of a flow document for every site in a network, with a footnote
 * list collected while the cells are filled. CreateDocumentContent clears the lane row group and
 * walks the sites in sorted order. For each site it adds a title row, then a header row, one row
 * per lane and a totals row for each approach leg that has lanes, and finally an all-vehicles row.
 * Whenever a value earns a footnote, its key goes into one SortedDictionary shared across all
 * sites through addFootnote, and the same key is shown as the cell's superscript marker. After the
 * table is built, footnote visibility decides whether the description rows, the special footnote
 * and the footnote table are written or cleared. The whole document is rebuilt when the network,
 * the report template fragment, or the highlight and leg-order user settings change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Description for NetworkSiteCCGLaneSummaryFlowDoc.
    /// </summary>
    public partial class NetworkSiteCCGLaneSummaryFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Local copies of properties to minimise unecessary invocation of UpdateDocument()

        /// <summary>
        /// Read only by generateSpecialFootnotes; when true, the continuous-lane special footnote
        /// text is written into paragSpecialFootnote, and when false that paragraph is left holding
        /// whatever it already had.
        /// </summary>
        private bool _showFootnoteX;

        #endregion

        #region Constructor

        public NetworkSiteCCGLaneSummaryFlowDoc()
        {
            // Creates the XAML-defined elements (tableLane, tablerowgroupLaneOutput, the header
            // runs and the footnote row groups) that CreateDocumentContent later fills, so they
            // exist before any property change can trigger a rebuild.
            InitializeComponent();
        }

        #endregion

        #region Events

        #region Reflect the changes to the properties in the local copies and update doc if required

        /// <summary>
        /// Moves the settings-change subscriptions from the old network to the new one around the
        /// base handling, so this document keeps at most one subscription per event for itself
        /// however often the network is swapped.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // Detaching before the base call matters: without the -= each network change would
                // add another copy of the handler, and one settings change would then rebuild the
                // document several times.
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                // The handler is attached to both the highlight-special-results event and the
                // leg-order event, so toggling either one rebuilds the table with the new
                // highlighting or leg order.
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// A new template fragment can change FootnotesVisible, so the document is rebuilt, but
        /// only when a network is already set, because building reads the network's sites and
        /// output.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        #region User settings changed

        /// <summary>
        /// Shared handler for the highlight and leg-order settings events; both need a full rebuild
        /// because the highlight flag and the leg order are read only inside CreateDocumentContent.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Also rebuilds the whole document, in the same way as the other settings handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        #endregion

        #endregion

        #endregion

        #region Methods

        #region Populate the Flow document with the appropriate content

        /// <summary>
        /// Rebuilds the lane table from scratch each time it is called. Rows are added in this
        /// order for each site: a site name row, then for each leg a header row, the lane rows and
        /// an approach row, then one all-vehicles row. Footnote keys collected along the way are
        /// written out at the end, unless footnotes are hidden.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no network output there is nothing to show, and the existing rows and footnotes
            // are left unchanged because the clearing below has not run yet.
            if (NetworkCCG.Network.NetworkOutput is null)
            {
                return;
            }

            // One dictionary serves every site, so a footnote raised by several lanes or sites is
            // listed only once. Keys sort as strings, not as numbers, so "10" comes before "2",
            // and "N3" follows the numeric keys.
            var footnoteDict = new SortedDictionary<string, string>();

            // Clearing first keeps a rebuild from appending a second copy of every row.
            tablerowgroupLaneOutput.Rows.Clear();

            foreach (var iThisNetworkSiteCCG in NetworkCCG.SortedNetworkSites)
            {
                // site name row
                var siteRow = new TableRow();
                var siteCell = createSiteNameCell(iThisNetworkSiteCCG.Site);
                // Spanning all table columns makes the site name fill the full width of its row,
                // whatever the column count defined in XAML.
                siteCell.ColumnSpan = tableLane.Columns.Count;
                siteCell.Padding = new Thickness(0, 3, 0, 3);
                siteRow.Cells.Add(siteCell);
                tablerowgroupLaneOutput.Rows.Add(siteRow);

                var thisSite = iThisNetworkSiteCCG.Site;
                var thisOutputMoveset = iThisNetworkSiteCCG.SiteOutputset;
                // Looked up once per site and used for the probability-of-blockage cell of lanes
                // whose configuration is neither 1 nor 4.
                var notApplicableText = TryFindResource("reportValueNAText") as string;

                // A site without an output set keeps its name row but gets no leg, lane or
                // all-vehicles rows.
                if (thisOutputMoveset is null)
                {
                    continue;
                }

                // These header runs are shared by the whole table, so each site overwrites them.
                // The final text comes from the last site that has an output set. With option 2
                // the mean-queue heading is used; otherwise Network.Percentile_queue is placed
                // into the percentile heading's format string.
                runPercentileBackQueue.Text = Network.Percentile_queue_option == 2
                    ? TryFindResource("reportPercentileBackQueue_AvgUpperCase") as string
                    : string.Format(TryFindResource("reportPercentileBackQueueUpperCase") as string, Network.Percentile_queue);

                // Both the queue distance and lane length headings switch together: feet when the
                // site uses US units, metres for any other units value.
                if (thisSite.Units == (int)enumUnits.US)
                {
                    runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
                    runLaneLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
                }
                else
                {
                    runPercentileBackQueueDistanceUnit.Text = TryFindResource("unitstring_M") as string;
                    runLaneLengthUnit.Text = TryFindResource("unitstring_M") as string;
                }

                // Read once per site and combined with each value's own condition, so turning
                // highlighting off removes every special-result highlight while the footnotes
                // stay.
                var isHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // each approach leg
                var movementsets = thisOutputMoveset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                     UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                     UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                // The legs come back ordered by the user's leg order, starting leg and pairing
                // options, which is why the leg-order setting event triggers a rebuild.
                foreach (var thisMovementset in movementsets)
                {
                    // A leg with no approach lanes is skipped entirely, with no header row and no
                    // approach totals row.
                    if (thisMovementset.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    // leg header row
                    var movementLane = new TableRow();
                    movementLane.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The orientation is turned into a resource key such as "enumLegOrientation_"
                    // plus the enum name, and then shown as "orientation: leg name".
                    var leg_header = new TableCell(new Paragraph(new Run(String.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + thisMovementset.Orientation.ToString()), thisMovementset.Leg.Name))));
                    leg_header.Padding = new Thickness(0, 3, 0, 3);
                    leg_header.ColumnSpan = tableLane.Columns.Count;
                    movementLane.Cells.Add(leg_header);
                    tablerowgroupLaneOutput.Rows.Add(movementLane);

                    // Lane rows
                    foreach (var iOutput_lane in thisMovementset.SortedOutputApproachLanes)
                    {
                        var rowCells = new TableRow();

                        // Both conditions must hold; the result drives highlighting of the
                        // capacity cell (together with a short-lane capacity effect) and of the
                        // degree of saturation cell.
                        var isX1Reduced = iOutput_lane.X1_flag == 1 && iOutput_lane.T2_reduced;
                        var isWithinTimeSchedule = false;
                        var runSuperscriptReference = "";

                        /// Lane Name
                        var ldd = String.Format((TryFindResource("reportLaneSummaryLaneAndNum") as String), iOutput_lane.Laneno + 1);

                        // The lane label starts from the resource format with the zero-based
                        // Laneno shown one-based, so Laneno 0 becomes lane 1. Segment display ids
                        // are then appended according to the lane configuration.
                        var laneConfig = iOutput_lane.Lane;
                        // Configuration 4 shows both segment ids when present: Segment1 "A" and
                        // Segment2 "B" give " (A-B)", only "A" gives " (A-..)", and only "B" gives
                        // "(..-B)". Configuration 1 uses Segment0, and any other configuration
                        // uses Segment1.
                        if (laneConfig.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(laneConfig.Segment1.Display_id) && !string.IsNullOrEmpty(laneConfig.Segment2.Display_id))
                            {
                                ldd += string.Format(" ({0}-{1})", laneConfig.Segment1.Display_id, laneConfig.Segment2.Display_id);
                            }
                            else if (!string.IsNullOrEmpty(laneConfig.Segment1.Display_id))
                            {
                                ldd += string.Format(" ({0}-..)", laneConfig.Segment1.Display_id);
                            }
                            else if (!string.IsNullOrEmpty(laneConfig.Segment2.Display_id))
                            {
                                ldd += string.Format("(..-{0})", laneConfig.Segment2.Display_id);
                            }
                        }
                        else if (laneConfig.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(laneConfig.Segment0.Display_id))
                            {
                                ldd += string.Format(" ({0})", laneConfig.Segment0.Display_id);
                            }
                        }
                        else if (!string.IsNullOrEmpty(laneConfig.Segment1.Display_id))
                        {
                            ldd += string.Format(" ({0})", laneConfig.Segment1.Display_id);
                        }

                        // Only dominant lanes at roundabout sites get the "d" marker next to the
                        // lane name; at other sites the marker stays empty.
                        if (thisSite.IsRoundabout && iOutput_lane.Is_dominant)
                        {
                            runSuperscriptReference = "d";
                            addFootnote(footnoteDict, runSuperscriptReference);
                        }

                        rowCells.Cells.Add(createValueCellWithSuperScript(ldd, runSuperscriptReference, TextAlignment.Left, isWithinTimeSchedule));

                        // Cells use either a separate superscript column or an embedded
                        // superscript through createValueCellWithSuperScript, and the order of
                        // Cells.Add calls must follow the column order of tableLane.
                        rowCells.Cells.Add(createValueCell(iOutput_lane.Flow_total.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        rowCells.Cells.Add(createValueCell(iOutput_lane.Flow_HV_pct.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        /// ARRIVAL FLOWS
                        if (Math.Abs(iOutput_lane.Flow_total - iOutput_lane.Flow_total_capconstr) >= 0.1 &&
                            Math.Round(iOutput_lane.Flow_total, 0) != Math.Round(iOutput_lane.Flow_total_capconstr, 0))
                        {
                            // The capacity-constrained flow is highlighted only when it differs
                            // from the demand flow by at least 0.1 and the two also round to
                            // different whole numbers. For example, 100.6 and 99.4 round to 101
                            // and 99, so the cell is highlighted, while 100.4 and 99.6 both show
                            // as 100 and are not.
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isHighlighted));
                        }
                        else
                        {
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
                        }

                        rowCells.Cells.Add(createValueCell(iOutput_lane.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        /// CAPACITY
                        var capacityFootnote = "";
                        // Only one capacity footnote is chosen, in this order of precedence: 15
                        // when Contlane_affect_by_adjshortlane is zero or more, then 1 for a
                        // short-lane effect, then 2 when capacity equals the minimum capacity
                        // within 0.001, then 18 for all-way stop sites whose leg has departure
                        // headway applied.
                        if (iOutput_lane.Contlane_affect_by_adjshortlane >= 0)
                        {
                            capacityFootnote = "15";
                            addFootnote(footnoteDict, capacityFootnote);
                        }
                        else if (iOutput_lane.Capacity_shortlane_affected)
                        {
                            // The superscript shown is always "1", but the footnote text depends
                            // on the model setting. The "1x" key stores the alternative wording
                            // under key "1", so both variants share one marker.
                            capacityFootnote = "1";
                            if (thisSite.ModelSetting.Shortlane_upstream_delay_stops_included)
                            {
                                addFootnote(footnoteDict, capacityFootnote);
                            }
                            else
                            {
                                addFootnote(footnoteDict, "1x");
                            }
                        }
                        else if (Math.Abs(iOutput_lane.Capacity - iOutput_lane.Capacity_min) < 0.001)
                        {
                            // Comparing with a tolerance of 0.001 instead of using == avoids
                            // floating point rounding, so a capacity of 299.9995 against a minimum
                            // of 300 still counts as the minimum.
                            capacityFootnote = "2";
                            addFootnote(footnoteDict, capacityFootnote);
                        }
                        else if (thisSite.IsAWS && iOutput_lane.Lane.Leg.Is_departure_headway_awsc_applied)
                        {
                            capacityFootnote = "18";
                            addFootnote(footnoteDict, capacityFootnote);
                        }

                        // Highlighted only when the short-lane effect, the reduction condition
                        // above and the user's highlight setting all hold.
                        rowCells.Cells.Add(createValueCell(iOutput_lane.Capacity.ToString("F0"), iOutput_lane.Capacity_shortlane_affected && isX1Reduced && isHighlighted));
                        rowCells.Cells.Add(createSuperscriptCell(capacityFootnote, TextAlignment.Left));

                        /// DEGREE OF SATURATION
                        rowCells.Cells.Add(createValueCell(iOutput_lane.Deg_satn.ToString("F3"), isX1Reduced && isHighlighted));

                        var degSatnFootnote = "";
                        // An X1_flag of 1 maps to footnote 3 and 2 maps to footnote 4; any other
                        // value leaves the degree of saturation without a marker.
                        if (iOutput_lane.X1_flag == 1)
                        {
                            degSatnFootnote = "3";
                            addFootnote(footnoteDict, degSatnFootnote);
                        }
                        else if (iOutput_lane.X1_flag == 2)
                        {
                            degSatnFootnote = "4";
                            addFootnote(footnoteDict, degSatnFootnote);
                        }

                        rowCells.Cells.Add(createSuperscriptCell(degSatnFootnote, TextAlignment.Left));

                        ///UTILISED LANE FRACTION
                        var utilisationFootnote = "";
                        // Underutil_flag values 1, 2 and 3 map to footnotes 5, 6 and 7; any other
                        // value adds no footnote.
                        switch (iOutput_lane.Underutil_flag)
                        {
                            case 1:
                                utilisationFootnote = "5";
                                addFootnote(footnoteDict, utilisationFootnote);
                                break;
                            case 2:
                                utilisationFootnote = "6";
                                addFootnote(footnoteDict, utilisationFootnote);
                                break;
                            case 3:
                                utilisationFootnote = "7";
                                addFootnote(footnoteDict, utilisationFootnote);
                                break;
                        }

                        // Util_factor is a fraction shown as a whole percentage, so 0.857 becomes
                        // 85.7 and displays as "86".
                        rowCells.Cells.Add(createValueCell((iOutput_lane.Util_factor * 100f).ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowCells.Cells.Add(createSuperscriptCell(utilisationFootnote, TextAlignment.Left));

                        /// DELAY
                        var probBlockageFootnote = "";
                        // Footnote 8 is decided here, but its marker is placed in the probability
                        // of blockage column further on, not next to the delay value.
                        if (iOutput_lane.T2_reduced && !laneConfig.IsShortLane)
                        {
                            probBlockageFootnote = "8";
                            addFootnote(footnoteDict, probBlockageFootnote);
                        }

                        rowCells.Cells.Add(createValueCell(iOutput_lane.Delay_ctrl.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        // The delay superscript column is always left empty so that the following
                        // cells stay aligned with their headers.
                        rowCells.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                        /// LOS
                        rowCells.Cells.Add(createValueCell(LOStoStr_Lane(iOutput_lane.Level_of_service), iOutput_lane.Is_LOS_highlighted && isHighlighted));

                        var losFootnote = "";
                        if (iOutput_lane.Is_LOS_highlighted)
                        {
                            losFootnote = "11";
                            addFootnote(footnoteDict, losFootnote);
                        }

                        rowCells.Cells.Add(createSuperscriptCell(losFootnote, TextAlignment.Left));

                        // lane configuration text and its footnote
                        var laneConfigText = TryFindResource("enumLaneConfigInShortText_" + laneConfig.Configuration.ToString()) as string;
                        var laneConfigFootnote = "";
                        // The configuration text is looked up now but added after the queue cells,
                        // to match the column order. A moved short-lane flow (footnote 9) takes
                        // precedence over the configuration 4 footnote 10.
                        if (iOutput_lane.Shortlane_flow_moved)
                        {
                            laneConfigFootnote = "9";
                            addFootnote(footnoteDict, laneConfigFootnote);
                        }
                        else if (laneConfig.Configuration == 4)
                        {
                            laneConfigFootnote = "10";
                            addFootnote(footnoteDict, laneConfigFootnote);
                        }

                        /// MAX BACK QUEUE
                        var queueFootnote = "";
                        // The combined case is tested first, so a lane with both flags gets N6 and
                        // not N4 or N5. The chosen marker is attached to both the vehicle count
                        // cell and the distance cell.
                        if (iOutput_lane.Queue_constraint_flag == 1 && iOutput_lane.Queue_maxback_percentile_flag == 1)
                        {
                            queueFootnote = "N6";
                            addFootnote(footnoteDict, queueFootnote);
                        }
                        else if (iOutput_lane.Queue_constraint_flag == 1)
                        {
                            queueFootnote = "N4";
                            addFootnote(footnoteDict, queueFootnote);
                        }
                        else if (iOutput_lane.Queue_maxback_percentile_flag == 1)
                        {
                            queueFootnote = "N5";
                            addFootnote(footnoteDict, queueFootnote);
                        }

                        // The queue distance is the vehicle queue multiplied by Queue_space; for
                        // example, 4.2 vehicles times 7.0 gives "29.4" in the site's length unit.
                        // The mean is used under option 2 and the percentile otherwise, matching
                        // the heading set earlier.
                        if (Network.Percentile_queue_option == 2)
                        {
                            rowCells.Cells.Add(createValueCellWithSuperScript(iOutput_lane.Queue_maxback_mean.ToString("F1"), queueFootnote, TextAlignment.Center, false));
                            rowCells.Cells.Add(createValueCellWithSuperScript((iOutput_lane.Queue_maxback_mean * iOutput_lane.Queue_space).ToString("F1"), queueFootnote, TextAlignment.Center, false));
                        }
                        else
                        {
                            rowCells.Cells.Add(createValueCellWithSuperScript(iOutput_lane.Queue_maxback_percentile.ToString("F1"), queueFootnote, TextAlignment.Center, false));
                            rowCells.Cells.Add(createValueCellWithSuperScript((iOutput_lane.Queue_maxback_percentile * iOutput_lane.Queue_space).ToString("F1"), queueFootnote, TextAlignment.Center, false));
                        }

                        /// LANE CONFIGURATION
                        rowCells.Cells.Add(createValueCellWithSuperScript(laneConfigText, laneConfigFootnote, TextAlignment.Center, false));

                        /// LANE LENGTH
                        var laneLengthFootnote = "";
                        // The short-lane capacity option is read from the lane's approach, so all
                        // lanes of one approach carry the same length footnote: option 1 gives 16,
                        // option 2 gives 17, and any other value gives none.
                        if (iOutput_lane.Lane.LaneApproach.Shortlane_capacity_option == 1)
                        {
                            laneLengthFootnote = "16";
                            addFootnote(footnoteDict, laneLengthFootnote);
                        }
                        else if (iOutput_lane.Lane.LaneApproach.Shortlane_capacity_option == 2)
                        {
                            laneLengthFootnote = "17";
                            addFootnote(footnoteDict, laneLengthFootnote);
                        }

                        rowCells.Cells.Add(createValueCell(laneConfig.Length.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        rowCells.Cells.Add(createSuperscriptCell(laneLengthFootnote, TextAlignment.Left));

                        /// CAPACITY ADJUSTMENT
                        var capacityAdjFootnote = "";
                        // Flags 1, 2 and 3 map to N3, N2 and N7, and each of them makes the value
                        // eligible for highlighting. Any other flag shows the plain value with no
                        // footnote.
                        if (iOutput_lane.Capacity_adj_flag == 1)
                        {
                            capacityAdjFootnote = "N3";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Capacity_adj.ToString("F1"), isHighlighted));
                        }
                        else if (iOutput_lane.Capacity_adj_flag == 2)
                        {
                            capacityAdjFootnote = "N2";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Capacity_adj.ToString("F1"), isHighlighted));
                        }
                        else if (iOutput_lane.Capacity_adj_flag == 3)
                        {
                            capacityAdjFootnote = "N7";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Capacity_adj.ToString("F1"), isHighlighted));
                        }
                        else
                        {
                            rowCells.Cells.Add(createValueCell(iOutput_lane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }

                        rowCells.Cells.Add(createSuperscriptCell(capacityAdjFootnote, TextAlignment.Left));

                        /// PROBABILITY OF BLOCKAGE
                        if (laneConfig.Configuration == 1 || laneConfig.Configuration == 4)
                        {
                            // Starts from footnote 8 found in the delay step. An excess blockage
                            // probability replaces it with N6 when a queue constraint also
                            // applies, or with N5 otherwise.
                            var blockageFootnote = probBlockageFootnote;
                            if (iOutput_lane.Queue_constraint_flag == 1 && iOutput_lane.HasExcessProbBlockage)
                            {
                                blockageFootnote = "N6";
                                addFootnote(footnoteDict, blockageFootnote);
                            }
                            else if (iOutput_lane.HasExcessProbBlockage)
                            {
                                blockageFootnote = "N5";
                                addFootnote(footnoteDict, blockageFootnote);
                            }

                            // Prob_blockage is a fraction shown as a percentage, so 0.0123
                            // displays as "1.2". Any value above 0.001 percent is highlighted when
                            // highlighting is on.
                            rowCells.Cells.Add(createValueCell((iOutput_lane.Prob_blockage * 100f).ToString("F1"), Math.Abs(iOutput_lane.Prob_blockage * 100f) > 0.001 && isHighlighted));
                            rowCells.Cells.Add(createSuperscriptCell(blockageFootnote, TextAlignment.Left));
                        }
                        else
                        {
                            // For other configurations the column shows the not-applicable text,
                            // but footnote 8 can still be shown beside it.
                            rowCells.Cells.Add(createValueCell(notApplicableText, enumSITableCellSuperscript.Superscript));
                            rowCells.Cells.Add(createSuperscriptCell(probBlockageFootnote, TextAlignment.Left));
                        }

                        tablerowgroupLaneOutput.Rows.Add(rowCells);
                    }

                    // approach row
                    var movementRow = new TableRow();

                    // The approach row repeats the lane columns with leg totals where an
                    // approach-level value exists, and with empty cells for capacity, utilisation,
                    // configuration, length, capacity adjustment and blockage.
                    var moveCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    moveCell.ColumnSpan = 1;
                    movementRow.Cells.Add(moveCell);
                    movementRow.Cells.Add(createApproachCell(thisMovementset.Flow_total.ToString("F0"), TextAlignment.Center));
                    movementRow.Cells.Add(createApproachCell(thisMovementset.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

                    // Uses the same 0.1 difference and rounded-value test as the lane rows,
                    // applied to the leg totals.
                    if (Math.Abs(thisMovementset.Flow_total - thisMovementset.Flow_total_capconstr) >= 0.1 &&
                        Math.Round(thisMovementset.Flow_total, 0) != Math.Round(thisMovementset.Flow_total_capconstr, 0))
                    {
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isHighlighted));
                    }
                    else
                    {
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
                    }

                    movementRow.Cells.Add(createApproachCell(thisMovementset.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));
                    movementRow.Cells.Add(createApproachCell(thisMovementset.Deg_satn.ToString("F3")));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));
                    movementRow.Cells.Add(createApproachCell(thisMovementset.Delay_control_average.ToString("F1")));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));

                    // The approach level of service uses the site formatter and raises the same
                    // footnote 11 as the lanes.
                    movementRow.Cells.Add(createApproachCell(LOStoStr_Site(thisMovementset.Level_of_service), thisMovementset.Is_LOS_highlighted && isHighlighted));

                    var footNoteReference = "";
                    if (thisMovementset.Is_LOS_highlighted)
                    {
                        footNoteReference = "11";
                        addFootnote(footnoteDict, footNoteReference);
                    }

                    movementRow.Cells.Add(createApproachSuperscriptCell(footNoteReference));

                    // The approach row reads precomputed queue distances, where the lane rows
                    // multiply by Queue_space.
                    if (Network.Percentile_queue_option == 2)
                    {
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
                    }
                    else
                    {
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
                        movementRow.Cells.Add(createApproachCell(thisMovementset.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
                    }

                    // Empty cells fill the approach row's remaining columns with no values.
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));
                    movementRow.Cells.Add(createApproachCell(""));
                    movementRow.Cells.Add(createApproachSuperscriptCell(""));
                    tablerowgroupLaneOutput.Rows.Add(movementRow);
                }

                // Site Vehicle class (intersection row)
                Output_site_vehicle ieachTimePeriodVehicleClass = thisOutputMoveset.Output_site_vehicles.FirstOrDefault();

                // The all-vehicles row takes its values from the first entry of
                // Output_site_vehicles only, and uses the alternate background like the leg header
                // rows.
                var intersectionRow = new TableRow();
                intersectionRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                var intersectionCell = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
                intersectionCell.ColumnSpan = 1;
                intersectionRow.Cells.Add(intersectionCell);
                intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Flow_total.ToString("F0"), TextAlignment.Center));
                intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Flow_HV_pct.ToString("F1"), TextAlignment.Center));

                // Uses the same two-part difference test for highlighting as the lane and approach
                // rows, this time on site totals.
                if (Math.Abs(ieachTimePeriodVehicleClass.Flow_total - ieachTimePeriodVehicleClass.Flow_total_capconstr) >= 0.1 &&
                    Math.Round(ieachTimePeriodVehicleClass.Flow_total, 0) != Math.Round(ieachTimePeriodVehicleClass.Flow_total_capconstr, 0))
                {
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, isHighlighted));
                }
                else
                {
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Flow_total_capconstr.ToString("F0"), TextAlignment.Center, false));
                }

                intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Flow_HV_pct_capconstr.ToString("F1"), TextAlignment.Center));
                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Deg_satn.ToString("F3")));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Delay_control_average.ToString("F1")));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));

                // A highlighted site-level level of service adds footnote 11, which is listed once
                // even if lanes or approaches also raised it.
                intersectionRow.Cells.Add(createIntersectionCell(LOStoStr_Site(ieachTimePeriodVehicleClass.Level_of_service), ieachTimePeriodVehicleClass.Is_LOS_highlighted && isHighlighted));

                var intersectionFootnote = "";
                if (ieachTimePeriodVehicleClass.Is_LOS_highlighted)
                {
                    intersectionFootnote = "11";
                    addFootnote(footnoteDict, intersectionFootnote);
                }

                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(intersectionFootnote));

                if (Network.Percentile_queue_option == 2)
                {
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Queue_maxback_mean.ToString("F1"), TextAlignment.Center));
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Queue_dist_maxback_mean.ToString("F1"), TextAlignment.Center));
                }
                else
                {
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Queue_maxback_percentile.ToString("F1"), TextAlignment.Center));
                    intersectionRow.Cells.Add(createIntersectionCell(ieachTimePeriodVehicleClass.Queue_dist_maxback_percentile.ToString("F1"), TextAlignment.Center));
                }

                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
                intersectionRow.Cells.Add(createIntersectionCell(""));
                intersectionRow.Cells.Add(createIntersectionSuperscriptCell(""));
                tablerowgroupLaneOutput.Rows.Add(intersectionRow);
            }

            // Padding is applied after all sites are added, and before the footnote check, so the
            // table rows are padded even when footnotes are hidden.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            // A template fragment, when present, decides footnote visibility; otherwise the
            // standard settings entry with report id 108 and fragment id 10801 decides it. When
            // hidden, the three footnote areas are cleared and the collected keys are discarded.
            if (UserRepTemplateReportFragment != null)
            {
                bool? showFootnotes = UserRepTemplateReportFragment.FootnotesVisible;
                if (!showFootnotes.Value)
                {
                    paragSpecialFootnote.Inlines.Clear();
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }
            }
            else
            {
                // Chooses the first matching standard report entry and then its first matching
                // fragment entry.
                var fragmentSetting = UserSettingsManager.StandardReportSettings.
                                                            FirstOrDefault(s => s.ReportID == 108).
                                                            StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10801);

                if (!fragmentSetting.FootnotesVisible)
                {
                    paragSpecialFootnote.Inlines.Clear();
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }
            }

            // Description rows, the special footnote and the footnote table are written only after
            // the lane loop, because only then does footnoteDict hold every key raised by any
            // site.
            generateReportDescription(rowgroupLOSMethodDescrip);

            generateSpecialFootnotes();

            // clear and refill the footnotes
            tablerowgroupFootnote.Rows.Clear();

            // Receives the string-sorted dictionary, so the footnote list follows key order and
            // not the order in which footnotes were raised.
            PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
        }

        /// <summary>
        /// Adds each footnote key at most once, with its text from the resource
        /// "reportLaneSummaryFootnote_" plus the key. The keys "1" and "1x" compete for dictionary
        /// key "1", and whichever comes first wins. For example, if one lane adds "1x" the entry
        /// "1" gets the "1x" text, and a later "1" from another lane is ignored.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // "1x" is never stored under its own name. It fills key "1" with the alternative text
            // so that it matches the "1" superscript shown in the cell.
            if (key == "1x")
            {
                if (!fnDict.ContainsKey("1"))
                {
                    fnDict.Add("1", TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }
            }
            else if (key != "1x" && !fnDict.ContainsKey(key))
            {
                // After the checks above this branch adds the key as given, whether it is "1" or
                // any other key not yet present.
                if (key == "1" && !fnDict.ContainsKey("1"))
                {
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }
                else if (key != "1")
                {
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }
            }
        }

        #endregion

        #region For special footnotes (lane)

        /// <summary>
        /// Writes the special footnote for continuous lanes when it is to be shown.
        /// </summary>
        private void generateSpecialFootnotes()
        {
            // Clears and refills the paragraph only when the flag is set, so the continuous-lane
            // note is not doubled on rebuilds.
            if (_showFootnoteX)
            {
                paragSpecialFootnote.Inlines.Clear();
                paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportFootnote_X_ContLane") as string));
            }
        }
        
        #endregion

        #region Methods that generate portions of the Title, Introduction and Report Details at the front of the report

        /// <summary>
        /// This function adds rows to the given row group of the report table in order to form part of the introduction 
        /// to the report and for describing relevant options
        /// </summary>
        /// <param name="trg"></param>       
        private void generateReportDescription(TableRowGroup trg)
        {
            // Clearing first lets each rebuild replace the description rows instead of appending
            // to them; the ReportCommon helpers then add their rows in call order.
            trg.Rows.Clear();
            ReportCommon.AddRowLOSMethod(NetworkCCG, trg);
            ReportCommon.AddRowLaneSummaryLOSValues(NetworkCCG, trg);
            ReportCommon.AddRowLaneLOSFMessage(NetworkCCG, trg);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkCCG, trg);
            // Takes its site from the first sorted network site, which requires the network to
            // have at least one site, because First throws on an empty sequence.
            ReportCommon.AddRowTWSCCapacityModel(NetworkCCG.SortedNetworkSites.First().Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(NetworkCCG, trg);
            ReportCommon.AddRowQueueEquationUsed(NetworkCCG, trg);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkCCG, trg);
            ReportCommon.AddRowHVPercentNote(trg);
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG, trg, null);
            ReportCommon.AddArrivalFlowsNote2(rowgroupLOSMethodDescrip);
        }

        #endregion

        #endregion

    }
}
