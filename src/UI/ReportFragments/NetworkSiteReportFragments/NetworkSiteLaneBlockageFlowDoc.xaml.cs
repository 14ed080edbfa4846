/*
 * Builds a flow-document table of lane blockage and capacity results for one network site, with
 * one header row and one row per output lane for each leg, an approach summary row under each leg,
 * and a closing intersection row. CreateDocumentContent clears and rebuilds the whole table each
 * time the network, the report template fragment or the highlight and leg-order settings change.
 * While it builds, it collects footnote keys in a sorted dictionary and sets
 * hasUserSpecifiedValue. The method-description rows it adds afterwards read that flag, so the
 * scan must run before them.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteLaneBlockageFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteLaneBlockageFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Set to true once any lane movement has a blockage calibration factor other than 1. It is
        /// reset to false at the start of each rebuild and reported through
        /// AddLaneBlockageFactorMessage.
        /// </summary>
        private bool hasUserSpecifiedValue;

        public NetworkSiteLaneBlockageFlowDoc()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the two settings subscriptions from the old network to the new one. Unsubscribing
        /// first means that replacing one network with another leaves one handler attached, not
        /// two, and clearing the network detaches it.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds only when a network is set, because CreateDocumentContent reads NetworkSite and
        /// the site's output set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Both subscribed settings events come here, so a change to result highlighting or to leg
        /// order rebuilds the whole table.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Restyles the header row and paragraph from the current site output option. Table content
        /// is left alone.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trLaneBlock.Background = GetSiteOutputOptionBrush();
            paraLaneBlock.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;
            Outputset outputSet = NetworkSite.SiteOutputset;
            string _NA = TryFindResource("reportValueNAText") as string;
            string yes = TryFindResource("boolTextYesNo_yes") as string;
            string no = TryFindResource("boolTextYesNo_no") as string;

            // Returns before any rows are cleared, so a site with no output set keeps whatever
            // table was built last.
            if (outputSet == null)
                return;

            SortedDictionary<string, string> footnotesIntersection = new SortedDictionary<string, string>();
            // Rows are cleared because this method runs again on every trigger and would otherwise
            // append a second copy of the table.
            tablerowgroupLaneOutput.Rows.Clear();

            // Scans every lane movement in the site model for a blockage calibration factor other
            // than 1. The first match stops all four nested loops, and generateReportDescription
            // later uses the flag to choose its message.
            hasUserSpecifiedValue = false;
            foreach (var leg in site.SortedExistingLegs)
            {
                foreach (var lane in leg.SortedApproachLanes)
                {
                    var movements = lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC;
                    int numberOfExitLanes = 0;

                    // Takes the largest exit-lane count among the movement destinations, so every
                    // exit-lane index is tried. With destinations of 2 and 3 exit lanes it tries
                    // indexes 0 to 2.
                    foreach (var oplm in movements)
                    {
                        int count2 = oplm.DestinationLeg != null ? oplm.DestinationLeg.NumExitLanes : 0;
                        if (count2 > numberOfExitLanes)
                            numberOfExitLanes = count2;
                    }

                    for (int count = 0; count < numberOfExitLanes; count++)
                    {
                        foreach (var oplm in movements)
                        {
                            Leg destinationLeg = oplm.DestinationLeg;
                            // No exit lane may have the number being tried on a narrower
                            // destination leg. FirstOrDefault then gives null and that movement is
                            // skipped for this index.
                            Lane destLane = destinationLeg == null ? null : destinationLeg.ExitLanes
                                .FirstOrDefault(l => l.Laneno == count);

                            Lane_movement lm = destLane == null ? null : lane.Lane_movements_as_SourceLane
                                .FirstOrDefault(m => m.DestinationLane == destLane);

                            if (lm != null && lm.Lane_blockage_calib_factor != 1)
                            {
                                hasUserSpecifiedValue = true;
                                break;
                            }
                        }

                        if (hasUserSpecifiedValue)
                            break;
                    }

                    if (hasUserSpecifiedValue)
                        break;
                }

                if (hasUserSpecifiedValue)
                    break;
            }

            // Legs are ordered by the user's report settings for leg order, starting leg and
            // pairing, so changing these settings changes row order. That is why the leg-order
            // event triggers a rebuild.
            var outputLegs = outputSet.SortedOutput_Legs_User_Settings(
                UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports,
                UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

            foreach (var ap in outputLegs)
            {
                // A leg with no output approach lanes gets no header row and no approach summary
                // row.
                if (ap.SortedOutputApproachLanes.Count() < 1)
                    continue;

                // The upstream site ID is placed in the approach summary row, in the column after
                // the flow note.
                string approach = ap.Leg.GetUpstreamSiteID(NetworkSite);

                TableRow legRow = new TableRow();
                legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                TableCell Approach = new TableCell((new Paragraph(new Run(
                    string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + ap.Orientation), ap.Leg.Name)))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tableLane.Columns.Count
                };

                legRow.Cells.Add(Approach);

                tablerowgroupLaneOutput.Rows.Add(legRow);

                bool isRoundabout = site.IsSPUI;

                foreach (var oplane in ap.SortedOutputApproachLanes)
                {
                    TableRow laneRow = new TableRow();

                    // Marks lanes whose X1 flag is 1 and whose T2 is reduced. The capacity and
                    // degree-of-saturation cells highlight only for these lanes, and only when
                    // special-result highlighting is turned on.
                    bool highlightRange = oplane.X1_flag == 1 && oplane.T2_reduced;
                    bool laneTextHighlighted = false;
                    string laneNote = "";
                    // Laneno is zero-based, so the lane numbered 0 is shown as lane 1.
                    string laneText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, oplane.Laneno + 1);
                    Lane legLane = oplane.Lane;

                    // The segment label depends on Configuration. Configuration 4 shows a range
                    // from Segment1 to Segment2 and uses "..", as in "(A-..)", for a missing end.
                    // Configuration 1 shows Segment0, and any other configuration shows Segment1.
                    // An empty display id adds nothing.
                    if (legLane.Configuration == 4)
                    {
                        bool hasSegment1 = !string.IsNullOrEmpty(legLane.Segment1.Display_id);
                        bool hasSegment2 = !string.IsNullOrEmpty(legLane.Segment2.Display_id);

                        if (hasSegment1 && !hasSegment2)
                            laneText += " (" + legLane.Segment1.Display_id + "-..)";
                        else if (!hasSegment1 && hasSegment2)
                            laneText += "(..-" + legLane.Segment2.Display_id + ")";
                        else if (hasSegment1 && hasSegment2)
                            laneText += " (" + legLane.Segment1.Display_id + "-" + legLane.Segment2.Display_id + ")";
                    }
                    else if (legLane.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(legLane.Segment0.Display_id))
                            laneText += " (" + legLane.Segment0.Display_id + ")";
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(legLane.Segment1.Display_id))
                            laneText += " (" + legLane.Segment1.Display_id + ")";
                    }

                    // Only dominant lanes at a roundabout get the "d" note.
                    if (site.IsRoundabout && oplane.Is_dominant)
                    {
                        laneNote = "d";
                        addFootnote(footnotesIntersection, laneNote);
                    }

                    laneRow.Cells.Add(createValueCellWithSuperScript(laneText, laneNote, TextAlignment.Left, laneTextHighlighted));
                    laneRow.Cells.Add(createValueCell(oplane.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    string flowNote = "";
                    laneRow.Cells.Add(createSuperscriptCell(flowNote, TextAlignment.Left));

                    string capacityNote = "";
                    // Both branches put note "1" on the cell. They differ only in which footnote
                    // text they register, "1" or "1x". addFootnote stores either one under key
                    // "1", and the text of whichever arrives first is kept.
                    if (oplane.Capacity_shortlane_affected)
                    {
                        if (site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            capacityNote = "1";
                            addFootnote(footnotesIntersection, capacityNote);
                        }
                        else
                        {
                            capacityNote = "1";
                            addFootnote(footnotesIntersection, "1x");
                        }
                    }
                    else if (Math.Abs(oplane.Capacity - oplane.Capacity_min) < 0.001)
                    {
                        capacityNote = "2";
                        addFootnote(footnotesIntersection, capacityNote);
                    }

                    laneRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                    // The capacity cell highlights only when the lane is short-lane affected,
                    // highlightRange holds and highlighting is enabled.
                    laneRow.Cells.Add(createValueCell(oplane.Capacity.ToString("F0"),
                        oplane.Capacity_shortlane_affected & highlightRange && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                    laneRow.Cells.Add(createSuperscriptCell(capacityNote, TextAlignment.Left));

                    string degSatnNote = "";
                    laneRow.Cells.Add(createValueCell(oplane.Deg_satn.ToString("F3"),
                        highlightRange && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                    // An X1 flag of 1 gives note 3, a flag of 2 gives note 4, and any other value
                    // gives no note.
                    int x1Flag = oplane.X1_flag;
                    if (x1Flag == 1)
                    {
                        degSatnNote = "3";
                        addFootnote(footnotesIntersection, degSatnNote);
                    }
                    else if (x1Flag == 2)
                    {
                        degSatnNote = "4";
                        addFootnote(footnotesIntersection, degSatnNote);
                    }
                    else
                        degSatnNote = "";

                    laneRow.Cells.Add(createSuperscriptCell(degSatnNote, TextAlignment.Left));

                    string t2Note = "";
                    // Registers footnote 8 when T2 is reduced on a lane that is not a short lane.
                    if (oplane.T2_reduced && !legLane.IsShortLane)
                    {
                        t2Note = "8";
                        addFootnote(footnotesIntersection, t2Note);
                    }

                    string laneConfig = TryFindResource("enumLaneConfigInShortText_" + legLane.Configuration.ToString()) as string;
                    string laneConfigNote = "";
                    // Moved short-lane flow (note 9) takes precedence over the Configuration 4
                    // note (note 10), so a lane shows at most one of them.
                    if (oplane.Shortlane_flow_moved)
                    {
                        laneConfigNote = "9";
                        addFootnote(footnotesIntersection, laneConfigNote);
                    }
                    else if (legLane.Configuration == 4)
                    {
                        laneConfigNote = "10";
                        addFootnote(footnotesIntersection, laneConfigNote);
                    }

                    // Computed once because both the capacity-adjustment cell and the factor
                    // column depend on it.
                    bool isFactorDefault = oplane.IsBlockageCalibrationFactorDefault(NetworkSite);
                    string capacityAdjNote = "";
                    bool highlight = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // Checked in order: an adjustment flag of 2 gives N2, otherwise a non-default
                    // factor gives 14, otherwise a flag of 1 gives N3. Only when none applies is
                    // the value written with no note.
                    if (oplane.Capacity_adj_flag == 2)
                    {
                        capacityAdjNote = "N2";
                        addFootnote(footnotesIntersection, capacityAdjNote);
                        laneRow.Cells.Add(createValueCell(oplane.Capacity_adj.ToString("F1"), highlight));
                    }
                    else if (!isFactorDefault)
                    {
                        capacityAdjNote = "14";
                        addFootnote(footnotesIntersection, capacityAdjNote);
                        laneRow.Cells.Add(createValueCell(oplane.Capacity_adj.ToString("F1"), highlight));
                    }
                    else if (oplane.Capacity_adj_flag == 1)
                    {
                        capacityAdjNote = "N3";
                        addFootnote(footnotesIntersection, capacityAdjNote);
                        laneRow.Cells.Add(createValueCell(oplane.Capacity_adj.ToString("F1"), highlight));
                    }
                    else
                        laneRow.Cells.Add(createValueCell(oplane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));

                    laneRow.Cells.Add(createSuperscriptCell(capacityAdjNote, TextAlignment.Left));

                    string blockingNote = "";
                    if (oplane.IsBlockingByDownstreamShortlane(NetworkSite))
                    {
                        blockingNote = "13";
                        addFootnote(footnotesIntersection, blockingNote);
                    }

                    laneRow.Cells.Add(createValueCellWithSuperScript(oplane.GetBlockingDownstreamLanes(NetworkSite), blockingNote, TextAlignment.Center, false));

                    // Uses the same condition as the capacity-adjustment note 14, so both cells
                    // mark the same lanes. addFootnote's duplicate check keeps the footnote list
                    // to one entry.
                    string factorNote = "";
                    if (!isFactorDefault && oplane.Capacity_adj_flag != 2)
                    {
                        factorNote = "14";
                        addFootnote(footnotesIntersection, factorNote);
                    }

                    // Shows "-" for an adjustment flag of 2, and otherwise the localized no or yes
                    // according to whether the factor is at its default.
                    laneRow.Cells.Add(createValueCellWithSuperScript(oplane.Capacity_adj_flag == 2 ? "-" : isFactorDefault ? no : yes,
                        factorNote, TextAlignment.Center, false));
                    laneRow.Cells.Add(createValueCellWithSuperScript(laneConfig, laneConfigNote, TextAlignment.Center, false));
                    tablerowgroupLaneOutput.Rows.Add(laneRow);
                }

                // Cells are added in the same column order as lane rows, so flow and degree of
                // saturation line up under their lane columns.
                TableRow approachRow = new TableRow();
                TableCell approachCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as
                    string, TextAlignment.Left);
                approachCell.ColumnSpan = 1;
                approachRow.Cells.Add(approachCell);

                string noteText2 = "";
                bool highlightApproach = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // Highlights only when demand exceeds constrained flow by at least 0.1 and the two
                // round to different whole numbers. For example, 1000.6 against 1000.4 gives 1001
                // and 1000 and is highlighted, while 1000.4 against 1000.2 rounds to 1000 for both
                // and is not.
                if (ap.Flow_total - ap.Flow_total_capconstr >= 0.1
                    && Math.Round(ap.Flow_total, 0) != Math.Round(ap.Flow_total_capconstr, 0))
                    approachRow.Cells.Add(createApproachCell(ap.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, highlightApproach));
                else
                    approachRow.Cells.Add(createApproachCell(ap.Flow_total_capconstr.ToString("F0")));

                approachRow.Cells.Add(createApproachSuperscriptCell(noteText2));
                approachRow.Cells.Add(createApproachCell(approach));
                approachRow.Cells.Add(createApproachSuperscriptCell(noteText2));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(ap.Deg_satn.ToString("F3")));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachSuperscriptCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                approachRow.Cells.Add(createApproachCell(""));
                tablerowgroupLaneOutput.Rows.Add(approachRow);
            }

            // Intersection totals come from the first vehicle output record of the output set.
            AlroVex.SI.Data.Output_site_vehicle outputVeh = outputSet.Output_site_vehicles.FirstOrDefault();

            TableRow Row = new TableRow();
            Row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            TableCell intersectionCellLeft = createIntersectionCell(TryFindResource("reportLaneSummaryIntersection") as string, TextAlignment.Left);
            intersectionCellLeft.ColumnSpan = 1;
            Row.Cells.Add(intersectionCellLeft);

            string noteText = "";
            bool _highlight_special_results = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

            // Uses the same highlight test as the approach rows, applied to the whole-site flows.
            if (outputVeh.Flow_total - outputVeh.Flow_total_capconstr >= 0.1
                && Math.Round(outputVeh.Flow_total, 0) != Math.Round(outputVeh.Flow_total_capconstr, 0))
                Row.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, _highlight_special_results));
            else
                Row.Cells.Add(createIntersectionCell(outputVeh.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));

            Row.Cells.Add(createIntersectionSuperscriptCell(noteText));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionSuperscriptCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionSuperscriptCell(""));
            Row.Cells.Add(createIntersectionCell(outputVeh.Deg_satn.ToString("F3")));
            Row.Cells.Add(createIntersectionSuperscriptCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionSuperscriptCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            Row.Cells.Add(createIntersectionCell(""));
            tablerowgroupLaneOutput.Rows.Add(Row);

            // Padding runs once, after the last row, so it covers leg, lane, approach and
            // intersection rows together.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            // A user report template fragment, when one is set, decides footnote visibility.
            // Otherwise the standard report settings decide it.
            bool footnoteVisible;
            if (UserRepTemplateReportFragment != null)
                footnoteVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnoteVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 119).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11901).FootnotesVisible;

            // Hidden footnotes also remove the method-description rows, and the method stops
            // before either is rebuilt.
            if (!footnoteVisible)
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            // Must run after the calibration-factor scan, because it passes hasUserSpecifiedValue
            // to the blockage factor message.
            generateReportDescription(outputVeh);

            tablerowgroupFootnote.Rows.Clear();
            // The SortedDictionary orders keys as strings, so "10" comes before "2" and the N keys
            // come after the digit keys.
            PopulateFootnotes(tablerowgroupFootnote, footnotesIntersection);
        }

        /// <summary>
        /// Adds the localized footnote text for a key, unless that key is already present. Keys "1"
        /// and "1x" share the single key "1", and only the first of them to arrive has its text
        /// stored. Later calls for either one do nothing.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            if (key == "1x" || key == "1")
            {
                if (!fnDict.ContainsKey("1"))
                {
                    fnDict.Add("1", TryFindResource
                        (string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }
                return;
            }

            fnDict.Add(key, TryFindResource
                (string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Clears and then refills the description rows, so repeated rebuilds do not pile them up.
        /// Each ReportCommon helper appends its own rows in the order called, which sets their
        /// order in the report.
        /// </summary>
        private void generateReportDescription(Output_site_vehicle outputVeh)
        {
            rowgroupLOSMethodDescrip.Rows.Clear();

            ReportCommon.AddBlockageTolerance(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddLaneBlockageFactorMessage(hasUserSpecifiedValue, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValues(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneLOSFMessage(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValuesNA(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupLOSMethodDescrip, null);
            ReportCommon.AddArrivalFlowsNote3(rowgroupLOSMethodDescrip);
        }
    }
}
