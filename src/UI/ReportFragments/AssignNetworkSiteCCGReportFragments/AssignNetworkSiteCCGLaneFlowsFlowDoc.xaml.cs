/*
 * Rebuilds a flow-document table of per-lane arrival flows, with one block per network site taken
 * from NetworkCCG.SortedNetworkSites. CreateDocumentContent clears the table and then, for each
 * site, adds a site name row and three kinds of rows for each approach leg that has lanes: two
 * header rows, one row per lane and an approach total row. It then adds a two-row site summary.
 * While it builds the rows it collects footnote keys in a sorted dictionary, and renders them at
 * the end if footnotes are enabled. The whole table is rebuilt when the user report template
 * fragment changes, and also when either of two UserSettingsManager events fires while a scheme is
 * assigned.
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
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGLaneFlowsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGLaneFlowsFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGLaneFlowsFlowDoc()
        {
            // Loads the XAML markup. This must run before CreateDocumentContent touches the table,
            // the row groups or the footnote run.
            InitializeComponent();
        }

        /// <inheritdoc cref="BaseScheme.AssignSchemePropertyChanged"/>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaches from the previous scheme's subscriptions first, so that repeated scheme
            // changes do not stack handlers and rebuild the table several times per event.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // The base call runs between the detach and the attach, so any base handling of the
            // new scheme is done before the handlers here are attached again.
            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                // Both settings events go to the same handler, which rebuilds the whole table. A
                // change to the highlight option or the leg order therefore redraws every row.
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <inheritdoc cref="BaseReportFragment.UserReportTemplateReportFragmentPropertyChanged"/>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Rebuilds after the base handling, so the footnote visibility read near the end of
            // CreateDocumentContent comes from the new fragment.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        #region Event handlers and overrides

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole table from scratch; nothing is updated in place.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the content from scratch, in the same way as the other handler.
            CreateDocumentContent();
        }

        #endregion

        #region Content creation

        /// <inheritdoc />
        protected override void CreateDocumentContent()
        {
            // Returns before the rows are cleared, so whatever the table last showed stays in
            // place while there is no scheme or network output.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null)
            {
                return;
            }

            // Footnote element pull-throughs.
            SortedDictionary<string, string?> fnDict = new();

            // Clearing first lets this method be called any number of times without rows being
            // appended twice.
            tablerowgroupLaneArrivalFlowsOutput.Rows.Clear();

            // Each site starts with a name row whose single cell spans every column of the table.
            foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
            {
                TableRow trNetworkSiteName = new();

                TableCell siteNameTableCell = createSiteNameCell(ns.Site);
                siteNameTableCell.ColumnSpan = tableLaneArrivalFlows.Columns.Count;
                siteNameTableCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

                trNetworkSiteName.Cells.Add(siteNameTableCell);

                tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNetworkSiteName);

                Site site = ns.Site;
                Outputset? siteOutput = AssignScheme.GetNetworkSiteOutputset(ns);
                // Holds the resource text shown in cells that do not apply to a lane. It is
                // fetched once per site.
                string? footnoteNA = TryFindResource("reportValueNAText") as string;

                if (siteOutput == null)
                {
                    // A site without an output set keeps only its name row, with no approach
                    // blocks and no summary.
                    continue;
                }

                // Largest number of destination legs over all approaches of the site.
                int maxlegs = 0;

                // Uses the same leg order settings as the loop that builds the rows, although the
                // maximum found does not depend on the order.
                foreach (Output_leg outputLeg in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Select does not drop duplicates, so this is simply the number of movements
                    // on the leg. For example, legs with 2, 3 and 3 movements give a maxlegs of 3.
                    int legCount = outputLeg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();

                    if (legCount > maxlegs)
                    {
                        maxlegs = legCount;
                    }
                }

                #region Turn movements

                foreach (Output_leg outputApproach in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // An approach with no lanes gets no rows at all, not even its caption.
                    if (outputApproach.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    TableRow trNLegOutputCaption = new(); // data leg summary: caption
                    trNLegOutputCaption.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The caption reads "orientation: leg name". The orientation text is the
                    // resource whose key is made from the approach orientation.
                    Paragraph legP = new(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputApproach.Orientation), outputApproach.Leg.Name)));
                    legP.Padding = new Thickness(0, 2, 0, 2);
                    TableCell tcLegCaption = new(legP);
                    tcLegCaption.ColumnSpan = tableLaneArrivalFlows.Columns.Count;
                    trNLegOutputCaption.Cells.Add(tcLegCaption);

                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNLegOutputCaption);

                    TableRow trNTurnMovementCaption = new(); // data turn movement summary: caption
                    trNTurnMovementCaption.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    trNTurnMovementCaption.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    trNTurnMovementCaption.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTurnMov") as string)) { Padding = new Thickness(0, 2, 0, 2) }));

                    // The second header row holds only the "from leg" cell, one destination cell
                    // per movement and two blanks under Total and %HV. The rest of its width is
                    // taken by the cells in the first header row that span two rows.
                    TableRow trNLegOutput = new(); // data leg summary: traffic flow output

                    trNLegOutput.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    trNLegOutput.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    Paragraph fromLegP = new(new Run(string.Format(TryFindResource("reportLaneFlowsFromLegToLeg") as string, TryFindResource("enumLegOrientationsShort_" + outputApproach.Orientation))));
                    fromLegP.Padding = new Thickness(0, 2, 0, 2);
                    fromLegP.TextAlignment = TextAlignment.Left;
                    trNLegOutput.Cells.Add(new TableCell(fromLegP));

                    // Each movement adds a column in both header rows: its name in the first row,
                    // and its short destination orientation in the second row, pushed down by a
                    // line break.
                    foreach (Movement_vehicle_od movVehOD in outputApproach.Leg.SortedExistingMovVehODs)
                    {
                        trNTurnMovementCaption.Cells.Add(new TableCell(new Paragraph(new Run(movVehOD.ODMovName)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));

                        Paragraph destP = new();
                        destP.Inlines.Add(new LineBreak());
                        destP.Inlines.Add(new Run(TryFindResource("enumLegOrientationsShort_" + movVehOD.Destination) as string));
                        destP.Padding = new Thickness(0, 2, 0, 2);
                        destP.TextAlignment = TextAlignment.Center;
                        trNLegOutput.Cells.Add(new TableCell(destP));
                    }

                    trNTurnMovementCaption.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));
                    trNTurnMovementCaption.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));
                    trNLegOutput.Cells.Add(new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));
                    trNLegOutput.Cells.Add(new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));

                    // Pads approaches that have fewer movements than the widest approach, so the
                    // columns after it line up across the site. For example, with maxlegs 3 and 2
                    // movements it spans 3 - 2 + 1 = 2 columns, and it always spans at least 1.
                    TableCell tcSpan = new(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                    tcSpan.RowSpan = 2;
                    tcSpan.ColumnSpan = maxlegs - outputApproach.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count() + 1;
                    tcSpan.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tcSpan.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tcSpan);

                    // The larger top padding moves the caption lower inside its two-row cell.
                    TableCell tcCap = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsCap") as string)) { Padding = new Thickness(0, 14, 0, 2), TextAlignment = TextAlignment.Center });
                    tcCap.RowSpan = 2;
                    tcCap.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tcCap.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tcCap);

                    // The capacity, degree of saturation, lane utilisation, probability and
                    // overflow lane captions each span both header rows, matching the five value
                    // cells at the end of every lane row.
                    TableCell tcs = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsDegSatn") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                    tcs.RowSpan = 2;
                    tcs.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tcs.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tcs);

                    TableCell tcsu = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsLaneUtil") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                    tcsu.RowSpan = 2;
                    tcsu.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tcsu.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tcsu);

                    TableCell tcp = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsProbSL") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                    tcp.RowSpan = 2;
                    tcp.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tcp.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tcp);

                    // link lane number
                    TableCell tct = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsOverflowLaneNo") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                    tct.RowSpan = 2;
                    tct.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tct.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    trNTurnMovementCaption.Cells.Add(tct);

                    // A lane row fills 1 + movements + 2 + (maxlegs - movements + 1) + 5 = maxlegs
                    // + 9 columns, and whatever the table has beyond that is spare. For example, a
                    // 14-column table with maxlegs 3 leaves 2 spare columns.
                    int spareColumns = tableLaneArrivalFlows.Columns.Count - maxlegs - 9;

                    if (spareColumns > 0)
                    {
                        TableCell tcLegTextInput = new(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                        tcLegTextInput.RowSpan = 2;
                        tcLegTextInput.ColumnSpan = spareColumns;
                        tcLegTextInput.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                        tcLegTextInput.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                        trNTurnMovementCaption.Cells.Add(tcLegTextInput);
                    }

                    // The row order matters: the cells spanning two rows in the first header row
                    // cover the leg row added right after it.
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNTurnMovementCaption);
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNLegOutput);

                    foreach (Output_lane lane in outputApproach.SortedOutputApproachLanes)
                    {
                        // Set only when X1_flag is 1 and T2_reduced is true. It feeds the
                        // highlighting of the capacity and degree of saturation cells.
                        bool strp2 = lane.X1_flag == 1 && lane.T2_reduced;

                        TableRow trNLaneOutput = new(); // data lane summary: traffic flow output
                        // The label shows the stored lane number plus one, so a Laneno of 0 is
                        // shown as lane 1 through the format resource.
                        trNLaneOutput.Cells.Add(createValueCell(String.Format(TryFindResource("reportOutputLaneFlowsLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        foreach (Output_lane_od od in lane.Output_lane_ods)
                        {
                            // The zero test uses Flow, but the value shown is the
                            // capacity-constrained flow rounded to a whole number. The layout
                            // lines up when each lane has one OD entry per movement of its leg.
                            trNLaneOutput.Cells.Add(createValueCell(od.Flow != 0 ? od.Flow_capconstr.ToString("F0") : "-", enumSITableCellSuperscript.Superscript));
                        }

                        trNLaneOutput.Cells.Add(createValueCell(lane.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        trNLaneOutput.Cells.Add(createValueCell(lane.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        TableCell tcLaneSpan = new(new Paragraph(new Run("")));
                        // Uses the same span formula as the header spacer, so the lane values stay
                        // under their captions.
                        tcLaneSpan.ColumnSpan = maxlegs - outputApproach.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count() + 1;
                        trNLaneOutput.Cells.Add(tcLaneSpan);

                        // Read once per lane. It gates the highlighting of the capacity, degree of
                        // saturation and probability cells.
                        bool specialFlag = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        string footnotePC1 = "";

                        // Short-lane capacity takes precedence over the minimum-capacity note, so
                        // a lane gets superscript 1 or 2 but never both.
                        if (lane.Capacity_shortlane_affected)
                        {
                            footnotePC1 = "1";
                            // The site's model setting picks the "1" or "1x" footnote text. Both
                            // are stored under key "1", so the lane superscript is "1" either way.
                            addFootnote(fnDict, site.ModelSetting.Shortlane_upstream_delay_stops_included ? "1" : "1x");
                        }
                        else if (Math.Abs(lane.Capacity - lane.Capacity_min) < 0.001)
                        {
                            footnotePC1 = "2";
                            addFootnote(fnDict, footnotePC1);
                        }

                        // Highlighted only when the short-lane capacity applies, strp2 holds and
                        // special results highlighting is on.
                        trNLaneOutput.Cells.Add(createValueCellWithSuperScript(lane.Capacity.ToString("F0"), footnotePC1, TextAlignment.Center, lane.Capacity_shortlane_affected & strp2 & specialFlag));

                        string footnotePC2 = "";

                        // X1_flag 1 and 2 map to footnotes 3 and 4. Any other value shows no
                        // superscript.
                        switch (lane.X1_flag)
                        {
                            case 1:
                                footnotePC2 = "3";
                                addFootnote(fnDict, footnotePC2);
                                break;
                            case 2:
                                footnotePC2 = "4";
                                addFootnote(fnDict, footnotePC2);
                                break;
                            default:
                                break;
                        }

                        trNLaneOutput.Cells.Add(createValueCellWithSuperScript(lane.Deg_satn.ToString("F3"), footnotePC2, TextAlignment.Center, strp2 & specialFlag));

                        string footnoteTR = "";

                        // Underutil_flag values 1, 2 and 3 map to footnotes 5, 6 and 7. Other
                        // values add no footnote.
                        switch (lane.Underutil_flag)
                        {
                            case 1:
                                footnoteTR = "5";
                                addFootnote(fnDict, footnoteTR);
                                break;
                            case 2:
                                footnoteTR = "6";
                                addFootnote(fnDict, footnoteTR);
                                break;
                            case 3:
                                footnoteTR = "7";
                                addFootnote(fnDict, footnoteTR);
                                break;
                            default:
                                break;
                        }

                        // The factor is shown as a whole percentage, so 0.85 becomes "85". This
                        // cell is never highlighted.
                        trNLaneOutput.Cells.Add(createValueCellWithSuperScript((lane.Util_factor * 100).ToString("F0"), footnoteTR, TextAlignment.Center, false));

                        // Configuration 4, when the short-lane flow was not moved, shows the
                        // overflow probability. Any other configuration except 1 shows the
                        // blockage probability. Configuration 1 shows the NA text.
                        if (lane.Lane.Configuration == 4 && !lane.Shortlane_flow_moved)
                        {
                            // Highlighted only when the percentage is above 0.001 and special
                            // results highlighting is on.
                            trNLaneOutput.Cells.Add(createValueCell((lane.Prob_shortlane_overflow * 100).ToString("F1"), Math.Abs(lane.Prob_shortlane_overflow * 100) > 0.001 & specialFlag));
                        }
                        else if (lane.Lane.Configuration != 1)
                        {
                            trNLaneOutput.Cells.Add(createValueCell((lane.Prob_blockage * 100).ToString("F1"), Math.Abs(lane.Prob_blockage * 100) > 0.001 & specialFlag));
                        }
                        else
                        {
                            trNLaneOutput.Cells.Add(createValueCell(footnoteNA, enumSITableCellSuperscript.Superscript));
                        }

                        if (lane.Lane.Configuration != 1)
                        {
                            // Shows the stored overflow merge lane number plus one, in the same
                            // way as the lane label.
                            trNLaneOutput.Cells.Add(createValueCell(String.Format("{0}", lane.Lane.Segment1.Overflow_merge_lane_num_1 + 1), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            trNLaneOutput.Cells.Add(createValueCell(footnoteNA, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }

                        tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNLaneOutput);
                    }

                    // The approach total row repeats the lane row layout, with per-destination
                    // sums in place of per-lane values.
                    TableRow trArrivals = new();

                    TableCell tectheadleg = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    tectheadleg.ColumnSpan = 1;
                    trArrivals.Cells.Add(tectheadleg);

                    // For each destination, sums the capacity-constrained OD flows of every lane
                    // heading there, matched on orientation. For example, 120 and 80 give "200",
                    // and a total of zero is shown as "-".
                    foreach (Leg destleg in outputApproach.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg))
                    {
                        float totalX2 = 0;

                        foreach (Output_lane approachLane in outputApproach.SortedOutputApproachLanes)
                        {
                            foreach (Output_lane_od laneOD in approachLane.Output_lane_ods.Where(o => o.Destination == destleg.Orientation))
                            {
                                totalX2 += laneOD.Flow_capconstr;
                            }
                        }

                        TableCell tecApproach = createApproachCell(totalX2 == 0 ? "-" : totalX2.ToString("F0"));
                        trArrivals.Cells.Add(tecApproach);
                    }

                    TableCell tectotal = createApproachCell(outputApproach.Flow_total_capconstr != 0 ? outputApproach.Flow_total_capconstr.ToString("F0") : "-");
                    trArrivals.Cells.Add(tectotal);

                    // Percent heavy vehicles is shown as "-" whenever the approach's total flow is
                    // zero, whatever its stored percentage.
                    TableCell tectleg = createApproachCell(outputApproach.Flow_total_capconstr != 0 ? outputApproach.Flow_HV_pct_capconstr.ToString("F1") : "-");
                    trArrivals.Cells.Add(tectleg);

                    TableCell ectspan = new(new Paragraph(new Run("")));
                    ectspan.ColumnSpan = maxlegs - outputApproach.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count() + 1;
                    ectspan.Style = TryFindResource("outputReportStyleTableCellApproach") as Style;
                    trArrivals.Cells.Add(ectspan);

                    // Blanks under capacity, then the approach degree of saturation, then blanks
                    // under lane utilisation and probability, keeping the five trailing columns
                    // aligned.
                    trArrivals.Cells.Add(createApproachCell(""));
                    trArrivals.Cells.Add(createApproachCell(outputApproach.Deg_satn.ToString("F3")));
                    trArrivals.Cells.Add(createApproachCell(""));
                    trArrivals.Cells.Add(createApproachCell(""));

                    TableCell ecFF = createApproachCell("");

                    // The right padding on the last value cell is applied only when spare columns
                    // follow it.
                    if (spareColumns > 0)
                    {
                        ecFF.Padding = new Thickness(0, 0, 5, 0);
                    }

                    trArrivals.Cells.Add(ecFF);

                    if (spareColumns > 0)
                    {
                        TableCell ecSpare = createApproachCell("");
                        ecSpare.ColumnSpan = spareColumns;
                        trArrivals.Cells.Add(ecSpare);
                    }

                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trArrivals);
                }

                #endregion

                #region Site summary

                // Only the first site vehicle output is used. Without one, the site has no summary
                // rows.
                Output_site_vehicle? outputSiteVehicle = siteOutput.Output_site_vehicles.FirstOrDefault();

                if (outputSiteVehicle == null)
                {
                    continue;
                }

                TableRow trNSiteOutputCaption = new(); // data site summary: caption
                trNSiteOutputCaption.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                trNSiteOutputCaption.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                trNSiteOutputCaption.Cells.Add(new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2) }));

                TableRow trNSiteOutput = new(); // data site summary: traffic flow output
                trNSiteOutput.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The summary uses a caption row and a value row. Both must add up to 5 +
                // intColumns cells so that they fill the table.
                TableCell tcAllVehicles = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
                tcAllVehicles.ColumnSpan = 1;
                trNSiteOutput.Cells.Add(tcAllVehicles);

                // The summary uses 5 columns: label, total, %HV, and a two-column degree of
                // saturation. For example, a 14-column table leaves 9 spare columns.
                int intColumns = tableLaneArrivalFlows.Columns.Count - 5;

                trNSiteOutputCaption.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));
                trNSiteOutputCaption.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center }));

                // The degree of saturation caption spans two columns, over the blank cell and the
                // value in the row below.
                TableCell tcSiteDegSatn = new(new Paragraph(new Run(TryFindResource("reportLaneFlowsIntersectionDegSatn") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Center });
                tcSiteDegSatn.ColumnSpan = 2;
                trNSiteOutputCaption.Cells.Add(tcSiteDegSatn);

                if (intColumns > 0)
                {
                    TableCell tcCaptionSpare = createIntersectionCell("");
                    tcCaptionSpare.ColumnSpan = intColumns;
                    trNSiteOutputCaption.Cells.Add(tcCaptionSpare);
                }

                tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNSiteOutputCaption);

                trNSiteOutput.Cells.Add(createIntersectionCell(outputSiteVehicle.Flow_total_capconstr.ToString("F0")));

                TableCell tcHV = createIntersectionCell(outputSiteVehicle.Flow_HV_pct_capconstr.ToString("F1"));

                if (intColumns > 0)
                {
                    // Right padding applies only when a spare cell follows, in the same way as the
                    // approach row.
                    tcHV.Padding = new Thickness(0, 3, 5, 0);
                }

                trNSiteOutput.Cells.Add(tcHV);
                trNSiteOutput.Cells.Add(createIntersectionCell(""));
                trNSiteOutput.Cells.Add(createIntersectionCell(outputSiteVehicle.Deg_satn.ToString("F3")));

                if (intColumns > 0)
                {
                    TableCell tcSiteSpare = createIntersectionCell("");
                    tcSiteSpare.ColumnSpan = intColumns;
                    trNSiteOutput.Cells.Add(tcSiteSpare);
                }

                tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trNSiteOutput);

                #endregion
            }

            // Padding is applied once, after every site's rows exist, so rows added in any branch
            // above get it.
            applyRowLeftRightPadding(tablerowgroupLaneArrivalFlowsOutput);

            bool footnotesVisible;

            // A user report template fragment, when set, decides whether footnotes are shown.
            // Otherwise the standard report settings are searched by report and fragment ID.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10901).FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // The diagnostic notes are regenerated, the footnote rows cleared, and then filled
                // from the keys collected during this rebuild, which arrive in sorted key order.
                generateReportDescription();
                tablerowgroupFootnote.Rows.Clear();
                runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                // Hiding footnotes also clears the general note and the diagnostic messages, so
                // none of the previous output is left behind.
                runLaneFlowsGeneralFootnote.Text = "";
                rowgroupDiagnosticMessages.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote text at most once per key. Keys "1" and "1x" both go under "1", and
        /// whichever arrives first supplies the text; a later one of the pair is ignored. Text is
        /// looked up from the resource named after the key, so "1x" reads the "_1x" resource but is
        /// still shown as footnote 1.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string?> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            if (key == "1x" || key == "1")
            {
                // Also needed when the key is "1x": that key is never stored, so the earlier check
                // cannot catch it.
                if (!fnDict.ContainsKey("1"))
                {
                    fnDict.Add("1", TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                }

                return;
            }

            fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }

        private void generateReportDescription()
        {
            // Cleared before the note is added, so repeated rebuilds do not pile up messages. The
            // note is built for the first sorted network site only.
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkCCG.SortedNetworkSites.FirstOrDefault(), rowgroupDiagnosticMessages, AssignScheme);
        }
        #endregion
    }
}
