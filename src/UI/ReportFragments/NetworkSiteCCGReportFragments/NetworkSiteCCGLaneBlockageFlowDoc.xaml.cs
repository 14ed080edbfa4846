/*
 * Builds a WPF flow-document report that lists, for each network site, the lane flows, capacities,
 * degree of saturation, capacity adjustments, downstream blocking and lane configuration, with
 * footnotes. CreateDocumentContent clears the lane table and adds rows for each site in order: a
 * site name row, then for each leg with approach lanes a heading row, one row per lane and an
 * approach total row, and finally an intersection total row. While the rows are built, addFootnote
 * gathers the footnote texts into one sorted dictionary shared by all sites, which fills the
 * footnote table at the end. Changes to the highlight and leg order user settings call the same
 * rebuild through NetworkPropertyChanged's subscriptions.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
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
    /// Interaction logic for NetworkSiteCCGLaneBlockageFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGLaneBlockageFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Member variables

        private bool _showFootnoteX;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// InitializeComponent loads the XAML part of this partial class, which supplies the named
        /// tables and row groups (tableLane, tablerowgroupLaneOutput, tablerowgroupFootnote,
        /// rowgroupLOSMethodDescrip) that the rebuild fills.
        /// </summary>
        public NetworkSiteCCGLaneBlockageFlowDoc()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Settings changed events

        /// <summary>
        /// If the "Special results highlighted" setting or the leg order setting of the program changes,
        /// such changes need to be reflected in the report.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // Handlers are removed while the old network is still set and added only after the
            // base class has taken the new one, so each assigned network adds one subscription and
            // removes it when it is replaced.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed
                    -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed
                    -= new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed
                    += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
                UserSettingsManager.Options_LegOrder_Changed
                    += new EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Any of the subscribed settings changes calls a full rebuild, because highlighting
            // and leg order affect every row.
            CreateDocumentContent();
        }

        #endregion Settings changed events

        #region Create document content

        /// <summary>
        /// Create the document which will then be displayed in the FlowDocumentScrollViewer.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // One dictionary collects footnotes for all sites, and each key is kept once.
            // SortedDictionary orders keys as strings, so "10" comes before "2" and the "N" keys
            // come after the digit keys.
            SortedDictionary<string, string> footnoteDict = new SortedDictionary<string, string>();

            if (NetworkCCG.Network.NetworkOutput == null)
            {
                // Without network output the method returns before any rows are cleared, so the
                // tables stay as they were.
                return;
            }

            // This is the flow document's body section in which its tables will be shown.
            tablerowgroupLaneOutput.Rows.Clear();

            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Create and add the site name row ...

                TableRow reportRow = new TableRow();
                // The site name cell spans every column of tableLane so that it reads as a section
                // heading above that site's rows.
                TableCell siteCell = createSiteNameCell(networkSite.Site);
                siteCell.ColumnSpan = tableLane.Columns.Count;
                siteCell.Padding = new Thickness(0, 3, 0, 3);
                reportRow.Cells.Add(siteCell);
                tablerowgroupLaneOutput.Rows.Add(reportRow);

                // Collect data

                Site site = networkSite.Site;
                Outputset outputSet = networkSite.SiteOutputset;

                // The yes and no texts are read once per site and are used only in the calibration
                // factor column.
                string yes = TryFindResource("boolTextYesNo_yes") as string;
                string no = TryFindResource("boolTextYesNo_no") as string;

                if (outputSet == null)
                {
                    // A site with no output set still keeps the name row added above, but gets no
                    // leg, lane or intersection rows.
                    continue;
                }

                // Legs come in the order set by the user's report settings for leg order, starting
                // leg and leg pairing, so changing those settings reorders the report.
                IEnumerable<Output_leg> sortedOPLeg =
                    outputSet.SortedOutput_Legs_User_Settings(
                        UserSettingsManager.Options_Interface.LegOrderInReports,
                        UserSettingsManager.Options_Interface.StartingLegInReports,
                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                foreach (Output_leg outputLeg in sortedOPLeg)
                {
                    if (outputLeg.SortedOutputApproachLanes.Count() < 1)
                    {
                        // A leg with no approach lanes is skipped entirely, with no heading row
                        // and no approach total row.
                        continue;
                    }

                    // The upstream site ID is found through the current network site and is shown
                    // only in the approach row's asset description column.
                    string upstrSiteID = outputLeg.Leg.GetUpstreamSiteID(networkSite);

                    // Create and add the leg data row ...

                    TableRow legRow = new TableRow();
                    legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The heading joins the localized orientation resource with the leg name; if
                    // the resource is missing, TryFindResource gives null and the interpolation
                    // leaves that part blank.
                    TableCell cell0 = new TableCell(new Paragraph(new Run(
                        $"{TryFindResource($"enumLegOrientation_{outputLeg.Orientation}")}: {outputLeg.Leg.Name}")));
                    cell0.ColumnSpan = tableLane.Columns.Count;
                    cell0.Padding = new Thickness(0, 3, 0, 3);
                    legRow.Cells.Add(cell0);
                    tablerowgroupLaneOutput.Rows.Add(legRow);

                    foreach (Output_lane outputLane in outputLeg.SortedOutputApproachLanes)
                    {
                        // Create and add the lane data row ...

                        TableRow laneRow = new TableRow();

                        // A lane is special only when X1_flag is 1 and T2 is reduced. This flag,
                        // together with the user setting, decides the highlighting of the capacity
                        // and degree-of-saturation cells.
                        bool isSpecial = outputLane.X1_flag == 1 && outputLane.T2_reduced;
                        string laneSuperscript = "";
                        // Laneno starts at zero, so the format resource gets Laneno + 1; lane
                        // index 0 is displayed as lane 1.
                        string laneName = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, outputLane.Laneno + 1);
                        Lane lane = outputLane.Lane;

                        // In configuration 4 the lane label shows the range of segment 1 to
                        // segment 2. With IDs S1 and S2 this appends " (S1-S2)", with only S1 "
                        // (S1-..)", with only S2 "(..-S2)", and with neither nothing.
                        if (lane.Configuration == 4)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                laneName = string.Concat(laneName, " (", lane.Segment1.Display_id, "-..)");
                            }
                            else if (string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                laneName = string.Concat(laneName, "(..-", lane.Segment2.Display_id, ")");
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                laneName = string.Concat(laneName, " (", lane.Segment1.Display_id, "-", lane.Segment2.Display_id, ")");
                            }
                        }
                        else if (lane.Configuration == 1)
                        {
                            // Configuration 1 takes its label from segment 0, while every other
                            // configuration apart from 4 uses segment 1.
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            {
                                laneName = string.Concat(laneName, " (", lane.Segment0.Display_id, ")");
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            laneName = string.Concat(laneName, " (", lane.Segment1.Display_id, ")");
                        }

                        if (site.IsRoundabout && outputLane.Is_dominant)
                        {
                            // Only dominant lanes at a roundabout get the "d" superscript and its
                            // footnote.
                            laneSuperscript = "d";
                            addFootnote(footnoteDict, laneSuperscript);
                        }

                        laneRow.Cells.Add(createValueCellWithSuperScript(laneName, laneSuperscript, TextAlignment.Left, false));
                        // The flow column shows the capacity-constrained total flow rounded to a
                        // whole number.
                        laneRow.Cells.Add(createValueCell(outputLane.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));

                        // Footnote precedence for capacity: a lane affected by a short lane always
                        // shows superscript "1", but the footnote text depends on whether upstream
                        // delay and stops are included ("1" or "1x"). Only when neither applies, a
                        // capacity within 0.001 of its minimum gets "2".
                        string capacityFootnote = "";
                        if (outputLane.Capacity_shortlane_affected && site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            capacityFootnote = "1";
                            addFootnote(footnoteDict, capacityFootnote);
                        }
                        else if (outputLane.Capacity_shortlane_affected && !site.ModelSetting.Shortlane_upstream_delay_stops_included)
                        {
                            capacityFootnote = "1";
                            addFootnote(footnoteDict, "1x");
                        }
                        else if (Math.Abs(outputLane.Capacity - outputLane.Capacity_min) < 0.001)
                        {
                            capacityFootnote = "2";
                            addFootnote(footnoteDict, capacityFootnote);
                        }

                        // At lane level the asset description column stays blank; the approach row
                        // uses it for the upstream site ID.
                        laneRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));       //asset descr
                        laneRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                        // Capacity is highlighted only when the lane is affected by a short lane,
                        // is special, and the user has special-result highlighting turned on.
                        laneRow.Cells.Add(createValueCell(outputLane.Capacity.ToString("F0"),
                            outputLane.Capacity_shortlane_affected && isSpecial && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));       //capacity
                        laneRow.Cells.Add(createSuperscriptCell(capacityFootnote, TextAlignment.Left));

                        // Degree of saturation is shown to three decimals and is highlighted on
                        // the same condition as special lanes.
                        laneRow.Cells.Add(createValueCell(outputLane.Deg_satn.ToString("F3"),
                            isSpecial && UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted));        //DOS

                        string dosFootnote;
                        // X1_flag 1 gives footnote "3" and 2 gives "4"; any other value leaves the
                        // superscript cell empty.
                        switch (outputLane.X1_flag)
                        {
                            case 1:
                                dosFootnote = "3";
                                addFootnote(footnoteDict, dosFootnote);
                                break;
                            case 2:
                                dosFootnote = "4";
                                addFootnote(footnoteDict, dosFootnote);
                                break;
                            default:
                                dosFootnote = "";
                                break;
                        }
                        laneRow.Cells.Add(createSuperscriptCell(dosFootnote, TextAlignment.Left));

                        if (outputLane.T2_reduced && !lane.IsShortLane)
                        {
                            // Footnote "8" goes into the footnote list for reduced T2 on a lane
                            // that is not short, but no superscript marks any cell in this row.
                            addFootnote(footnoteDict, "8");
                        }

                        // The short configuration text is looked up by the configuration number. A
                        // lane whose short-lane flow was moved gets "9", and only otherwise does
                        // configuration 4 get "10".
                        string laneConfig = TryFindResource("enumLaneConfigInShortText_" + lane.Configuration.ToString()) as string;
                        string laneConfigFootnote = "";
                        if (outputLane.Shortlane_flow_moved)
                        {
                            laneConfigFootnote = "9";
                            addFootnote(footnoteDict, laneConfigFootnote);
                        }
                        else if (lane.Configuration == 4)
                        {
                            laneConfigFootnote = "10";
                            addFootnote(footnoteDict, laneConfigFootnote);
                        }

                        // Whether the blockage calibration factor is default drives both the
                        // capacity adjustment footnote and the yes/no calibration column below.
                        bool isFactorDefault = outputLane.IsBlockageCalibrationFactorDefault(networkSite);
                        string capacityAdjFootnote = "";
                        bool specialResultsHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        //capacity adjustment
                        if (outputLane.Capacity_adj_flag == 2)
                        {
                            // Precedence for the capacity adjustment: flag 2 gives "N2", then a
                            // non-default calibration factor gives "14", then flag 1 gives "N3".
                            // In those three cases the value cell follows the highlight setting,
                            // and otherwise it is plain.
                            capacityAdjFootnote = "N2";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            laneRow.Cells.Add(createValueCell(outputLane.Capacity_adj.ToString("F1"), specialResultsHighlighted));
                        }
                        else if (!isFactorDefault)
                        {
                            capacityAdjFootnote = "14";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            laneRow.Cells.Add(createValueCell(outputLane.Capacity_adj.ToString("F1"), specialResultsHighlighted));
                        }
                        else if (outputLane.Capacity_adj_flag == 1)
                        {
                            capacityAdjFootnote = "N3";
                            addFootnote(footnoteDict, capacityAdjFootnote);
                            laneRow.Cells.Add(createValueCell(outputLane.Capacity_adj.ToString("F1"), specialResultsHighlighted));
                        }
                        else
                        {
                            laneRow.Cells.Add(createValueCell(outputLane.Capacity_adj.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        laneRow.Cells.Add(createSuperscriptCell(capacityAdjFootnote, TextAlignment.Left));

                        //downstream blocking effect
                        string blockingFootnote = "";
                        // Lanes blocked by a downstream short lane get footnote "13", while the
                        // cell itself lists the blocking downstream lanes.
                        if (outputLane.IsBlockingByDownstreamShortlane(networkSite))
                        {
                            blockingFootnote = "13";
                            addFootnote(footnoteDict, blockingFootnote);
                        }
                        laneRow.Cells.Add(createValueCellWithSuperScript(outputLane.GetBlockingDownstreamLanes(networkSite),
                            blockingFootnote, TextAlignment.Center, false));

                        // calibration factor
                        string factorFootnote = "";
                        // Footnote "14" is repeated here only when flag 2 did not take priority
                        // above. The dictionary stores it once, even though both columns may show
                        // it.
                        if (!isFactorDefault && outputLane.Capacity_adj_flag != 2)
                        {
                            factorFootnote = "14";
                            addFootnote(footnoteDict, factorFootnote);
                        }
                        // For example, flag 2 shows "-", a default factor shows the "no" text, and
                        // a non-default factor shows "yes" with superscript "14".
                        laneRow.Cells.Add(createValueCellWithSuperScript(
                            outputLane.Capacity_adj_flag == 2 ? "-" : isFactorDefault ? no : yes,
                            factorFootnote, TextAlignment.Center, false));

                        //lane config
                        laneRow.Cells.Add(createValueCellWithSuperScript(laneConfig, laneConfigFootnote, TextAlignment.Center, false));

                        // Each lane row has fourteen cells in column order; the approach and
                        // intersection rows below add the same fourteen so that the columns line
                        // up.
                        tablerowgroupLaneOutput.Rows.Add(laneRow);
                    }

                    // Create and add the approach row ...

                    TableRow approachRow = new TableRow();
                    // The approach label occupies only the first column, unlike the leg heading,
                    // which spans the whole table.
                    TableCell approachCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    approachCell.ColumnSpan = 1;
                    approachRow.Cells.Add(approachCell);

                    string specialChars = "";
                    bool approachHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                    // Display wholly blocked by downstream effect on the approach row
                    if ((outputLeg.Flow_total - outputLeg.Flow_total_capconstr) >= 0.1
                        && Math.Round(outputLeg.Flow_total, 0) != Math.Round(outputLeg.Flow_total_capconstr, 0))
                    {
                        // The approach flow is highlighted when unserved flow is at least 0.1 and
                        // the rounded totals differ. For example, totals 500.4 and 500.2 differ by
                        // 0.2 but both round to 500, so the cell is not highlighted.
                        approachRow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0"),
                            TextAlignment.Right, approachHighlighted));
                    }
                    else
                    {
                        approachRow.Cells.Add(createApproachCell(outputLeg.Flow_total_capconstr.ToString("F0")));
                    }

                    approachRow.Cells.Add(createApproachSuperscriptCell(specialChars));
                    approachRow.Cells.Add(createApproachCell(upstrSiteID));       //asset descr
                    approachRow.Cells.Add(createApproachSuperscriptCell(specialChars));
                    approachRow.Cells.Add(createApproachCell(""));       //capacity
                    approachRow.Cells.Add(createApproachSuperscriptCell(""));
                    // At approach level only the constrained flow, the upstream site ID and the
                    // leg's degree of saturation are filled; the other columns stay blank.
                    approachRow.Cells.Add(createApproachCell(outputLeg.Deg_satn.ToString("F3")));        //DOS
                    approachRow.Cells.Add(createApproachSuperscriptCell(""));
                    approachRow.Cells.Add(createApproachCell(""));          //capacity adjustment
                    approachRow.Cells.Add(createApproachSuperscriptCell(""));
                    approachRow.Cells.Add(createApproachCell(""));       //downstream blocking effect
                    approachRow.Cells.Add(createApproachCell(""));       // calibration factor 
                    approachRow.Cells.Add(createApproachCell(""));       //lane config

                    tablerowgroupLaneOutput.Rows.Add(approachRow);
                }

                // The first site vehicle output supplies the flow and degree-of-saturation totals
                // for the intersection row.
                Output_site_vehicle output_sideveh = outputSet.Output_site_vehicles.FirstOrDefault();

                reportRow = new TableRow();
                reportRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // this is where the intersection row is created using the createIntersectionCell method
                TableCell cell = createIntersectionCell(TryFindResource("reportLaneSummaryIntersection") as string, TextAlignment.Left);
                cell.ColumnSpan = 1;
                reportRow.Cells.Add(cell);

                string intersectionSpecialChars = ""; //this sits between the name and the row of values / cells
                bool intersectionHighlighted = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                // Display wholly blocked by downstream effect on the site row
                if ((output_sideveh.Flow_total - output_sideveh.Flow_total_capconstr) >= 0.1
                    && Math.Round(output_sideveh.Flow_total, 0) != Math.Round(output_sideveh.Flow_total_capconstr, 0))
                {
                    // The same unserved-flow test as for approaches decides whether the
                    // intersection flow cell is highlighted.
                    reportRow.Cells.Add(createIntersectionCell(output_sideveh.Flow_total_capconstr.ToString("F0"),
                        TextAlignment.Right, intersectionHighlighted));
                }
                else
                {
                    reportRow.Cells.Add(createIntersectionCell(output_sideveh.Flow_total_capconstr.ToString("F0"),
                        TextAlignment.Right));
                }

                reportRow.Cells.Add(createIntersectionSuperscriptCell(intersectionSpecialChars));
                reportRow.Cells.Add(createIntersectionCell(""));
                reportRow.Cells.Add(createIntersectionSuperscriptCell(""));
                reportRow.Cells.Add(createIntersectionCell(""));
                reportRow.Cells.Add(createIntersectionSuperscriptCell(""));
                // The intersection degree of saturation sits in the same column as the lane and
                // approach values, three decimals.
                reportRow.Cells.Add(createIntersectionCell(output_sideveh.Deg_satn.ToString("F3")));
                reportRow.Cells.Add(createIntersectionSuperscriptCell(""));
                reportRow.Cells.Add(createIntersectionCell(""));
                reportRow.Cells.Add(createIntersectionSuperscriptCell(""));
                reportRow.Cells.Add(createIntersectionCell(""));
                reportRow.Cells.Add(createIntersectionCell(""));
                reportRow.Cells.Add(createIntersectionCell(""));

                tablerowgroupLaneOutput.Rows.Add(reportRow);
            } //next site in net

            // Left and right padding is applied once, after rows for every site have been added.
            applyRowLeftRightPadding(tablerowgroupLaneOutput);

            bool showFootnotes;
            // A user report template, if present, controls footnote visibility; otherwise the
            // standard report settings entry with report ID 119 and fragment ID 11901 is used.
            if (UserRepTemplateReportFragment != null)
            {
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 119).StandardReportFragmentSettings.FirstOrDefault(
                    s => s.ReportFragmentID == 11901).FootnotesVisible;
            }

            if (showFootnotes)
            {
                // The method description is built from the first site in sorted order only, while
                // the footnotes cover every site collected above.
                generateReportDescription(NetworkCCG.SortedNetworkSites.FirstOrDefault());
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
            }
            else
            {
                // With footnotes hidden, both the description and footnote groups are emptied so
                // that no rows from an earlier rebuild remain.
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>Get footnote, but only if it hasn't already been added to the footnote collection.</summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // "1" and "1x" share dictionary key "1", so whichever comes first fixes the text. For
            // example, a first lane reporting "1x" stores the "1x" resource text under "1", and a
            // later "1" is ignored. The superscript "1" in the rows then points to one entry.
            switch (key)
            {
                case "1x":
                case "1":
                    if (fnDict.ContainsKey("1")) { break; }
                    // The resource key still uses the original key, so "1x" reads its own text
                    // even though it is stored under "1".
                    fnDict.Add("1", TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;

                default:
                    if (fnDict.ContainsKey(key)) { break; }
                    fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;
            }
        }

        /// <summary>
        /// Displays a description of the LOS method used in this report with reference to the flags
        /// in the individual or network Sites selected.
        /// </summary>
        private void generateReportDescription(NetworkSite networkSite)
        {
            // Clearing first lets repeated rebuilds replace the description rows instead of adding
            // to them. The order of the calls below is the order of the rows in the report.
            rowgroupLOSMethodDescrip.Rows.Clear();

            ReportCommon.AddRowLOSMethod(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowRoundaboutLOSMethod(networkSite, rowgroupLOSMethodDescrip);

            ReportCommon.AddRowLaneSummaryLOSValues(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneLOSFMessage(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryMinorRoadIntersectionLOS(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowLaneSummaryLOSValuesNA(networkSite, rowgroupLOSMethodDescrip);

            // The roundabout capacity model and gap acceptance notes take the Site, while the
            // other rows take the NetworkSite.
            ReportCommon.AddRowRoundaboutCapacityModel(networkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowDelayEquationUsed(networkSite, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(networkSite.Site, rowgroupLOSMethodDescrip);
            ReportCommon.AddRowHVPercentNote(rowgroupLOSMethodDescrip);

            // Add the "unsettled states" note as/when required
            ReportCommon.AddAWSCAndUnsettledResultNote(networkSite, rowgroupLOSMethodDescrip);

            // The arrival flows note is added last and takes no site, so it appears whatever site
            // was passed.
            ReportCommon.AddArrivalFlowsNote3(rowgroupLOSMethodDescrip);
        }

        #endregion Create document content
    }
}
