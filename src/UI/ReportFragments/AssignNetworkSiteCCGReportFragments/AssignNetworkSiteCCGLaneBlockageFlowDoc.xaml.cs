/*
 * Builds a flow-document lane table for every network site of the CCG. Each site gets a full-width
 * name row and, per leg, a full-width leg row, one row per approach lane, and an approach totals
 * row, followed by an intersection totals row. Superscript markers are placed in cells as rows are
 * built, and the footnote text for each marker is collected in one sorted dictionary that is
 * rendered under the table once all sites are done, if footnotes are visible. Handlers for two
 * user-setting events are attached while a scheme is assigned, and each event rebuilds the whole
 * table through CreateDocumentContent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls.Primitives;
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.DocumentStructures;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGLaneBlockageFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGLaneBlockageFlowDoc 
        : BaseNetworkCCGOutputFlowDocument
    {
        private bool _showFootnoteX;

        public AssignNetworkSiteCCGLaneBlockageFlowDoc()
        {
            // Creates the XAML-declared elements this class fills in, such as tableLane,
            // tablerowgroupLaneOutput, tablerowgroupFootnote and rowgroupLOSMethodDescrip.
            InitializeComponent();
        }

        #region Overrides

        /// <summary>
        /// Detaches the handlers for the old scheme before the base class handles the change, then
        /// attaches them for the new one. Moving from scheme A to scheme B therefore leaves exactly
        /// one subscription per event, and setting the scheme to null leaves none, so one settings
        /// change never triggers more than one rebuild.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Attached to both the special-results highlight event and the leg-order event.
        /// Highlighting and leg order are read only while rows are built, so the whole table has to
        /// be regenerated to show the new setting.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Regenerate the report contents when a relevant user setting is changed.
            CreateDocumentContent();
        }

        #endregion

        #region Document
        /// <summary>
        /// Handles the creation of the document's content.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without a scheme or network output there is nothing to show, and the rows from the
            // last build are left in place.
            if (this.AssignScheme == null || this.AssignScheme.NetworkOutput == null)
                return;

            // Maps each footnote key to its text. Keys sort as strings, so "10", "13" and "14"
            // come before "2", and "N2" and "N3" come after the digits. addFootnote fills it.
            var footnotePosition = new SortedDictionary<string, string>();

            // Rows are removed first because each settings change calls this method again;
            // otherwise every rebuild would append a second copy of the table.
            tablerowgroupLaneOutput.Rows.Clear();

            foreach (var networkSite in this.NetworkCCG.SortedNetworkSites)
            {
                // Site name row
                var rowSite = new TableRow();
                var cell = createSiteNameCell(networkSite.Site);
                // A span of tableLane.Columns.Count lets the site name cover the full width of the
                // table whatever number of columns the XAML defines.
                cell.ColumnSpan = tableLane.Columns.Count;
                cell.Padding = new Thickness(0, 3, 0, 3);
                rowSite.Cells.Add(cell);
                tablerowgroupLaneOutput.Rows.Add(rowSite);

                var site = networkSite.Site;
                var output = AssignScheme.GetNetworkSiteOutputset(networkSite);
                var reportValueNAText = TryFindResource("reportValueNAText") as string;
                // Texts for the calibration-factor column (ulap below). If a resource is missing,
                // the as-cast yields null and the cell shows no text.
                var trueString = TryFindResource("boolTextYesNo_yes") as string;
                var falseString = TryFindResource("boolTextYesNo_no") as string;

                // The site name row has already been added, so a site with no output set still
                // appears, as a name row with nothing under it.
                if (output == null)
                    continue;

                // The user's options give the leg order, the starting leg and whether legs are
                // paired. Changing them raises Options_LegOrder_Changed, which rebuilds the table
                // in the new order.
                foreach (var leg in output.SortedOutput_Legs_User_Settings(AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports, AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports, AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets no leg row, lane rows or approach row.
                    if (leg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    // Move approach site ID measured at the upstream boundary of the shortlane. 
                    var upstreamSiteID = leg.Leg.GetUpstreamSiteID(networkSite);

                    // Leg row: `Leg`
                    var rowLeg = new TableRow();

                    // Only the leg rows and the intersection row use the alternate background,
                    // which sets them apart from the lane rows.
                    rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The first part of the heading is the orientation text, looked up by the
                    // resource key "enumLegOrientation_" plus the enum name. The second part is
                    // the leg name.
                    var legCell = new TableCell(new Paragraph(new Run(
                        string.Format("{0}: {1}",
                            TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                            leg.Leg.Name))));
                    legCell.ColumnSpan = tableLane.Columns.Count;
                    legCell.Padding = new Thickness(0, 3, 0, 3);
                    rowLeg.Cells.Add(legCell);
                    tablerowgroupLaneOutput.Rows.Add(rowLeg);

                    bool useShortLaneHighlighting = site.IsSPUI;

                    foreach (var laneOutput in leg.SortedOutputApproachLanes)
                    {
                        // Lane row
                        var rowLane = new TableRow();

                        // True only when X1_flag is 1 and the lane's T2 value is reduced. It
                        // controls highlighting of the capacity and lane utilisation values.
                        var t2Reduced = laneOutput.X1_flag == 1 && laneOutput.T2_reduced;
                        var highlightLaneHeading = false;
                        var laneHeadingSuperscript = "";

                        // Laneno starts at zero, so Laneno 0 is passed to the format resource as
                        // 1.
                        var laneHeading = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, laneOutput.Laneno + 1);

                        var lane = laneOutput.Lane;

                        // In configuration 4 the heading names two segments. With Segment1 "A" and
                        // Segment2 "B" the result is " (A-B)". With only "A" it is " (A-..)", and
                        // with only "B" it is "(..-B)". With neither, nothing is appended.
                        if (lane.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && string.IsNullOrEmpty(lane.Segment2.Display_id))
                                laneHeading += " (" + lane.Segment1.Display_id + "-..)";
                            else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                                laneHeading += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                            else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                                laneHeading += "(..-" + lane.Segment2.Display_id + ")";
                        }
                        else if (lane.Configuration == 1)
                        {
                            // Configuration 1 takes its label from Segment0. Every other
                            // configuration except 4 uses Segment1.
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                laneHeading += " (" + lane.Segment0.Display_id + ")";
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            laneHeading += " (" + lane.Segment1.Display_id + ")";

                        // Only dominant lanes at roundabouts get the "d" marker.
                        if (site.IsRoundabout && laneOutput.Is_dominant)
                        {
                            laneHeadingSuperscript = "d";
                            addFootnote(footnotePosition, laneHeadingSuperscript);
                        }

                        rowLane.Cells.Add(createValueCellWithSuperScript(laneHeading, laneHeadingSuperscript, TextAlignment.Left, highlightLaneHeading));

                        // `Arrival Flow (veh/h)`
                        rowLane.Cells.Add(createValueCell(laneOutput.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));

                        // This empty superscript cell and the empty value and superscript cells
                        // below keep the lane row at one cell per column. That way capacity,
                        // utilisation and later values line up with the approach and intersection
                        // rows.
                        var upstreamSiteSuperscript = "";
                        rowLane.Cells.Add(createSuperscriptCell(upstreamSiteSuperscript, TextAlignment.Left));

                        var capacitySuperscript = "";

                        // The first matching case wins. A lane affected by a short lane shows "1"
                        // in both branches. Its footnote text comes from key "1" when upstream
                        // delay and stops are included, and from "1x" otherwise. Only if the lane
                        // is not affected is capacity compared with Capacity_min. For example,
                        // 600.0004 against 600 differs by 0.0004, which is under 0.001, so the
                        // lane is marked "2".
                        if (laneOutput.Capacity_shortlane_affected && site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            capacitySuperscript = "1";
                            addFootnote(footnotePosition, capacitySuperscript);
                        }
                        else if (laneOutput.Capacity_shortlane_affected)
                        {
                            capacitySuperscript = "1";
                            addFootnote(footnotePosition, "1x");
                        }
                        else if (Math.Abs(laneOutput.Capacity - laneOutput.Capacity_min) < .001)
                        {
                            capacitySuperscript = "2";
                            addFootnote(footnotePosition, capacitySuperscript);
                        }

                        rowLane.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowLane.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                        // `Capacity (veh/h)`
                        rowLane.Cells.Add(createValueCell(laneOutput.Capacity.ToString("F0"),
                            laneOutput.Capacity_shortlane_affected & t2Reduced &&
                            UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));
                        // The capacity value above is highlighted only when the lane is short-lane
                        // affected, t2Reduced is true and special-results highlighting is on.
                        rowLane.Cells.Add(createSuperscriptCell(capacitySuperscript, TextAlignment.Left));

                        // `Lane Utilisation (v/c)`
                        rowLane.Cells.Add(createValueCell(laneOutput.Deg_satn.ToString("F3"), t2Reduced && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));

                        var superscript = "";

                        // The utilisation value has one marker: "3" for X1_flag 1, "4" for X1_flag
                        // 2, and no marker for any other value.
                        if (laneOutput.X1_flag == 1)
                        {
                            superscript = "3";
                            addFootnote(footnotePosition, superscript);
                        }
                        else if (laneOutput.X1_flag == 2)
                        {
                            superscript = "4";
                            addFootnote(footnotePosition, superscript);
                        }

                        rowLane.Cells.Add(createSuperscriptCell(superscript, TextAlignment.Left));

                        // Footnote "8" is added to the footnote list, but no cell in this row
                        // shows an "8" marker.
                        if (laneOutput.T2_reduced && !lane.IsShortLane)
                            addFootnote(footnotePosition, "8");

                        // Short configuration text, looked up by configuration number. It goes in
                        // the last cell of the row.
                        var laneConfig = TryFindResource("enumLaneConfigInShortText_" + lane.Configuration) as string;
                        var laneConfigSuperscript = "";

                        // A lane whose short-lane flow was moved is marked "9" even when its
                        // configuration is 4. Only if no flow was moved does configuration 4 get
                        // "10".
                        if (laneOutput.Shortlane_flow_moved)
                        {
                            laneConfigSuperscript = "9";
                            addFootnote(footnotePosition, laneConfigSuperscript);
                        }
                        else if (lane.Configuration == 4)
                        {
                            laneConfigSuperscript = "10";
                            addFootnote(footnotePosition, laneConfigSuperscript);
                        }

                        // Computed once per lane because both the capacity adjustment cell and the
                        // calibration-factor column use it.
                        bool isDefaultCalibrationFactor = laneOutput.IsBlockageCalibrationFactorDefault(networkSite);
                        var capacityAdjSuperscript = "";
                        var highlightSpecialResults = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        // Precedence is Capacity_adj_flag 2 ("N2"), then a non-default calibration
                        // factor ("14"), then flag 1 ("N3"). A lane with flag 1 and a non-default
                        // factor is therefore marked "14", not "N3". Each marked case may be
                        // highlighted. An unmarked value never is, and every case shows
                        // Capacity_adj to one decimal.
                        if (laneOutput.Capacity_adj_flag == 2)
                        {
                            capacityAdjSuperscript = "N2";
                            addFootnote(footnotePosition, capacityAdjSuperscript);
                            rowLane.Cells.Add(createValueCell(laneOutput.Capacity_adj.ToString("F1"), highlightSpecialResults));
                        }
                        else if (!isDefaultCalibrationFactor)
                        {
                            capacityAdjSuperscript = "14";
                            addFootnote(footnotePosition, capacityAdjSuperscript);
                            rowLane.Cells.Add(createValueCell(laneOutput.Capacity_adj.ToString("F1"), highlightSpecialResults));
                        }
                        else if (laneOutput.Capacity_adj_flag == 1)
                        {
                            capacityAdjSuperscript = "N3";
                            addFootnote(footnotePosition, capacityAdjSuperscript);
                            rowLane.Cells.Add(createValueCell(laneOutput.Capacity_adj.ToString("F1"), highlightSpecialResults));
                        }
                        else
                            rowLane.Cells.Add(createValueCell(laneOutput.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        rowLane.Cells.Add(createSuperscriptCell(capacityAdjSuperscript, TextAlignment.Left));

                        // `Downstream blocking lanes`
                        var blockingSuperscript = "";

                        // The blocking lanes text comes from GetBlockingDownstreamLanes. Marker
                        // "13" is added only when a downstream short lane blocks this lane.
                        if (laneOutput.IsBlockingByDownstreamShortlane(networkSite))
                        {
                            blockingSuperscript = "13";
                            addFootnote(footnotePosition, blockingSuperscript);
                        }

                        rowLane.Cells.Add(createValueCellWithSuperScript(laneOutput.GetBlockingDownstreamLanes(networkSite), blockingSuperscript, TextAlignment.Center, false));

                        var factorSuperScript = "";

                        // This repeats the "14" rule used for the capacity adjustment. Because
                        // addFootnote skips keys it already holds, the footnote text appears once
                        // even though two cells show the marker.
                        if (!isDefaultCalibrationFactor && laneOutput.Capacity_adj_flag != 2)
                        {
                            factorSuperScript = "14";
                            addFootnote(footnotePosition, factorSuperScript);
                        }

                        // Shows "-" when Capacity_adj_flag is 2 whatever the factor is. Otherwise
                        // it shows the "no" text for a default calibration factor and the "yes"
                        // text for any other.
                        string ulap = laneOutput.Capacity_adj_flag == 2 ? "-" : isDefaultCalibrationFactor ? falseString : trueString;

                        rowLane.Cells.Add(createValueCellWithSuperScript(ulap, factorSuperScript, TextAlignment.Center, false));
                        rowLane.Cells.Add(createValueCellWithSuperScript(laneConfig, laneConfigSuperscript, TextAlignment.Center, false));

                        tablerowgroupLaneOutput.Rows.Add(rowLane);
                    }

                    // Approach row: `Approach`
                    var rowApproach = new TableRow();
                    // The approach row has 14 cells, the same as a lane row: label, flow,
                    // superscript, then pairs and single cells matching the lane columns.
                    var approachCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    approachCell.ColumnSpan = 1;
                    rowApproach.Cells.Add(approachCell);
                    var approachSuperscript = "";
                    var highlightApproachFlow = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // Flow is highlighted only if arrivals exceed the capacity-constrained flow by
                    // at least 0.1 and the two values still differ after rounding. For example,
                    // 1000.4 against 1000.2 differs by 0.2, but both round to 1000, so there is no
                    // highlight. 1000.6 against 1000.4 rounds to 1001 and 1000, so the flow is
                    // highlighted.
                    if (leg.Flow_total - leg.Flow_total_capconstr >= 0.1 && Math.Round(leg.Flow_total, 0) != Math.Round(leg.Flow_total_capconstr, 0))
                        rowApproach.Cells.Add(createApproachCell(leg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, highlightApproachFlow));
                    else
                        rowApproach.Cells.Add(createApproachCell(leg.Flow_total_capconstr.ToString("F0")));

                    // approachSuperscript is empty in both of its cells, so they only keep the
                    // column positions.
                    rowApproach.Cells.Add(createApproachSuperscriptCell(approachSuperscript));
                    // The upstream site ID goes in the fourth column, which lane rows leave empty.
                    rowApproach.Cells.Add(createApproachCell(upstreamSiteID));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(approachSuperscript));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    // Leg utilisation sits in the eighth cell, under the lanes' Deg_satn values.
                    rowApproach.Cells.Add(createApproachCell(leg.Deg_satn.ToString("F3")));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachSuperscriptCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));
                    rowApproach.Cells.Add(createApproachCell(""));

                    tablerowgroupLaneOutput.Rows.Add(rowApproach);
                }

                // Heading: `Intersection`
                var siteVehicle = output.Output_site_vehicles.FirstOrDefault();
                // siteVehicle is the first of the output's site vehicle entries. Its flows and
                // utilisation fill the intersection row.
                var heading = new TableRow();

                heading.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                cell = createIntersectionCell(TryFindResource("reportLaneSummaryIntersection") as string, TextAlignment.Left);
                cell.ColumnSpan = 1;
                heading.Cells.Add(cell);
                var up_amended = "";
                var highlightFlowChanges = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // Same highlight test as the approach row, applied to the site-wide flows.
                if (siteVehicle.Flow_total - siteVehicle.Flow_total_capconstr >= 0.1 && Math.Round(siteVehicle.Flow_total, 0) != Math.Round(siteVehicle.Flow_total_capconstr, 0))
                    heading.Cells.Add(createIntersectionCell(siteVehicle.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, highlightFlowChanges));
                else
                    heading.Cells.Add(createIntersectionCell(siteVehicle.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));

                // The intersection row also has 14 cells, so its flow and utilisation line up with
                // the lane and approach values above.
                heading.Cells.Add(createIntersectionSuperscriptCell(up_amended));
                heading.Cells.Add(createIntersectionCell(""));
                heading.Cells.Add(createIntersectionSuperscriptCell(""));
                heading.Cells.Add(createIntersectionCell(""));
                heading.Cells.Add(createIntersectionSuperscriptCell(""));
                heading.Cells.Add(createIntersectionCell(siteVehicle.Deg_satn.ToString("F3")));
                heading.Cells.Add(createIntersectionSuperscriptCell(""));
                heading.Cells.Add(createIntersectionCell(""));
                heading.Cells.Add(createIntersectionSuperscriptCell(""));
                heading.Cells.Add(createIntersectionCell(""));
                heading.Cells.Add(createIntersectionCell(""));
                heading.Cells.Add(createIntersectionCell(""));

                tablerowgroupLaneOutput.Rows.Add(heading);
            }

            // Padding is applied only after every row exists, so it reaches the rows of all sites.
            applyRowLeftRightPadding(this.tablerowgroupLaneOutput);

            bool footnotesVisible;

            // A user report template decides visibility when present. Otherwise the standard
            // report settings are searched by report ID and then by fragment ID.
            if (this.UserRepTemplateReportFragment != null)
                footnotesVisible = this.UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 119)
                    .StandardReportFragmentSettings.FirstOrDefault(sf => sf.ReportFragmentID == 11901).FootnotesVisible;

            if (footnotesVisible)
            {
                // The method description is built from the first sorted site only, not once per
                // site.
                generateReportDescription(this.NetworkCCG.SortedNetworkSites.FirstOrDefault());
                // Old footnote rows are removed so that only the keys collected in this build are
                // listed.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnotePosition);
            }
            else
            {
                // Both sections are cleared so that turning footnotes off removes rows left by an
                // earlier build.
                this.rowgroupLOSMethodDescrip.Rows.Clear();
                this.tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// The first call for a key stores the text, and later calls with that key do nothing. The
        /// text comes from the resource "reportLaneSummaryFootnote_" plus the key, so "1x" reads
        /// that resource's _1x entry but stores the text under "1". A missing resource stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> footnotes, string key)
        {
            if (footnotes.ContainsKey(key))
                return;

            if (key == "1" || key == "1x")
            {
                // Footnotes "1" and "1x" share the superscript "1"; the first one added is kept.
                if (!footnotes.ContainsKey("1"))
                    footnotes.Add("1", TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
            }
            else
                footnotes.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
        }

        /// <summary>
        /// Rebuilds the notes block under the table by appending rows from ReportCommon in the
        /// order listed. Most rows are built from the given site, and some need only its Site or no
        /// site at all.
        /// </summary>
        private void generateReportDescription(NetworkSite networkSite)
        {
            // Clear table rows and regenerate
            this.rowgroupLOSMethodDescrip.Rows.Clear();
            // Rows appear in the order of these calls, so moving a call moves its note within the
            // report.
            ReportCommon.AddRowLOSMethod(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValues(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneLOSFMessage(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValuesNA(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutCapacityModel(networkSite.Site, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(networkSite, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(networkSite.Site, this.rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);
            ReportCommon.AddAWSCAndUnsettledResultNote(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddArrivalFlowsNote3(rowgroupLOSMethodDescrip);
        }
        #endregion
    }
}
