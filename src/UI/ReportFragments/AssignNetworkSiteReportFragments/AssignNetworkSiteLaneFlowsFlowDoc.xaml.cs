/*
 * Builds the lane flows table of a WPF flow document from a network site's output and rebuilds it
 * when the assign scheme, report template fragment, highlight setting or leg order changes.
 * CreateDocumentContent clears the output row group and then, for each leg that has approach
 * lanes, adds a title row, two header rows, one row per approach lane and an approach summary row.
 * After the legs it adds a site-wide header and an all-vehicles row taken from the first site
 * vehicle output. Footnote keys are gathered in a sorted dictionary while lane rows are built, and
 * they are written out at the end only if footnotes are visible. Column spans come from the
 * table's column count and the largest movement count of any leg, so every leg's cells line up
 * under one shared grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneFlowsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneFlowsFlowDoc
    {
        public AssignNetworkSiteLaneFlowsFlowDoc()
        {
            // Loads the XAML that defines the named table, row groups, paragraph and run elements
            // that the other methods fill.
            InitializeComponent();
        }

        ///<inheritdoc/>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Detaching from the old scheme before attaching for the new one leaves each handler
            // attached only once when one scheme replaces another. Without it, every switch would
            // add another subscription and another full rebuild per settings change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                // Both setting events go to the same handler, because either one changes the
                // output: highlighting changes which cells are marked and leg order changes the
                // order of legs.
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        ///<inheritdoc/>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Footnote visibility is read from the template fragment, so the whole document is
            // rebuilt whenever the fragment changes.
            CreateDocumentContent();

        }

        /// <summary>
        /// Attached in AssignSchemePropertyChanged to the highlight and leg-order events, whatever
        /// its name says. Both need a full rebuild, not a restyle.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        ///<inheritdoc />
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Only the row background and paragraph style follow the output option, so the table
            // is restyled here without being rebuilt.
            trFlows.Background = GetSiteOutputOptionBrush();                            
            paraFlows.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Create flow document
        /// </summary>
        protected override void CreateDocumentContent()
        {
            var site = NetworkSite.Site;
            var siteOutput = SiteOutput;
            SortedDictionary<string, string> footnotesDict;
            // This not-applicable text fills cells that have no meaning for a lane, such as
            // probability or overflow lane for configuration 1 lanes.
            string none = TryFindResource("reportValueNAText") as string;

            // With no scheme or no site output the method returns before the rows are cleared, so
            // the content from the last build stays on screen.
            if (AssignScheme != null)
            {
                if (siteOutput == null) return;

                TableRow tr;
                TableCell td;

                // Keys are compared as strings, so footnotes come out ordered "1", "2", … "7"
                // whatever order the lanes added them in.
                footnotesDict = new SortedDictionary<string, string>();

                // Clearing first stops each rebuild from adding its rows after the old ones.
                tablerowgroupLaneArrivalFlowsOutput.Rows.Clear();
                // maxLegs is the largest number of movement entries on any leg, counted with no
                // Distinct. Legs with 3, 2 and 4 movements give 4. It sets how many movement
                // columns every leg must reserve.
                int maxLegs = 0;
                foreach (Output_leg each_leg in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, 
                                                                                            UserSettingsManager.Options_Interface.StartingLegInReports, 
                                                                                            UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    int n = each_leg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();
                    if (n > maxLegs) maxLegs = n;
                }

                // Uses the same three ordering settings as the first pass, so the legs are visited
                // in the same order.
                foreach (Output_leg output_leg in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                        UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                        UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes produces no rows at all, not even its title
                    // row. It still counted toward maxLegs above.
                    if (output_leg.SortedOutputApproachLanes.Count() < 1) continue;

                    // Title row: one cell spanning every table column that shows the orientation
                    // text, a colon and the leg name.
                    tr = new TableRow
                    {
                        Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                    };

                    Paragraph para = null;
                    para = new Paragraph(new Run(string.Format("{0}: {1}",
                                                               TryFindResource("enumLegOrientation_" + output_leg.Orientation.ToString()),
                                                               output_leg.Leg.Name)))
                           {
                                Padding = new Thickness(0, 2, 0, 2),
                           };
                   td = new TableCell(para)
                        {
                            ColumnSpan = tableLaneArrivalFlows.Columns.Count,
                        };
                   tr.Cells.Add(td);
                   tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr);


                    #region Turn Mov logic

                    // Leg title row: turn movements of the leg are shown in columns.
                    tr = new TableRow();
                    // This first header row gets a label cell, then one heading per movement, then
                    // Total, %HV, a spacer, Cap, DegSatn, Util, Prob, Overflow and any filler.
                    // Cells with RowSpan 2 also cover the second header row.
                    tr.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tr.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    para = new Paragraph(new Run(TryFindResource("reportLaneFlowsTurnMov") as string));
                    para.Padding = new Thickness(0, 2, 0, 2);
                    td = new TableCell(para);
                    tr.Cells.Add(td);

                    //Origin leg row
                    TableRow tr_FromLegToLeg = new TableRow
                    {
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };

                    // Second header row: the label holds the origin leg's short orientation, and
                    // each movement column holds the destination's short orientation beneath the
                    // movement name above it.
                    para = new Paragraph(new Run(String.Format(TryFindResource("reportLaneFlowsFromLegToLeg") as string,
                                                        TryFindResource("enumLegOrientationsShort_" + output_leg.Orientation.ToString()))));
                    para.Padding = new Thickness(0,2,0,2);
                    para.TextAlignment = TextAlignment.Left;
                    td = new TableCell(para);
                    tr_FromLegToLeg.Cells.Add(td);

                    // Column headings are the destination legs.
                    foreach (Movement_vehicle_od mvod in output_leg.Leg.SortedExistingMovVehODs)
                    {
                        //Columns are always turn movements.
                        para = new Paragraph(new Run(mvod.ODMovName));
                        para.Padding = new Thickness(0, 2, 0, 2);
                        para.TextAlignment = TextAlignment.Center;
                        td = new TableCell(para);
                        tr.Cells.Add(td);

                        //Destination leg
                        var paraFromLegToLegNames = new Paragraph();
                        // The leading line break puts the destination name on a second line inside
                        // its cell.
                        paraFromLegToLegNames.Inlines.Add(new LineBreak());
                        paraFromLegToLegNames.Inlines.Add(new Run(TryFindResource("enumLegOrientationsShort_" + mvod.Destination.ToString()) as string));
                        paraFromLegToLegNames.Padding = new Thickness(0, 2, 0, 2);
                        paraFromLegToLegNames.TextAlignment = TextAlignment.Center;

                        td = new TableCell(paraFromLegToLegNames);
                        tr_FromLegToLeg.Cells.Add(td);
                    }
                    #endregion 

                    // s holds the probability text for each lane; k is the leg's approach lanes,
                    // one data row each.
                    string s;
                    var k = output_leg.SortedOutputApproachLanes;
                    var paraTotal = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string));
                    paraTotal.Padding = new Thickness(0, 2, 0, 2);
                    paraTotal.TextAlignment = TextAlignment.Center;
                    td = new TableCell(paraTotal);
                    tr.Cells.Add(td);

                    var paraFlowsHvTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     }; 
                    td = new TableCell(paraFlowsHvTitle);
                    tr.Cells.Add(td);

                    // This blank cell and the next one sit in the second header row under the
                    // Total and %HV headings, which have RowSpan 1.
                    var paraDegSatnTitle
                    = new Paragraph(new Run(""))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     }; 
                    td = new TableCell(paraDegSatnTitle);
                    tr_FromLegToLeg.Cells.Add(td);

                    var paraUtilTitle
                    = new Paragraph(new Run(""))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     }; 
                    td = new TableCell(paraUtilTitle);
                    tr_FromLegToLeg.Cells.Add(td);

                    // Spacer that fills the columns of turn movements this leg does not have
                    int spacerColumns = maxLegs - output_leg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count() + 1;

                    // spacerColumns is maxLegs minus this leg's movement count plus one. With
                    // maxLegs 4, a leg with 3 movements gets a spacer 2 wide and a leg with 4 gets
                    // 1, so Cap and the headings after it start in the same column for every leg.
                    // It is never below 1.
                    var paraLaneNoTitle
                    = new Paragraph(new Run(""))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     }; 
                    td = new TableCell(paraLaneNoTitle);
                    // Spanning both header rows means the second header row needs no cell here.
                    td.RowSpan = 2;
                    td.ColumnSpan = spacerColumns;
                    td.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    td.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    tr.Cells.Add(td);

                    var paraCapTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsCap") as string))
                     {
                         // The larger top padding lowers the Cap heading within its two-row cell.
                         Padding = new Thickness(0, 14, 0, 2),
                         TextAlignment = TextAlignment.Center
                     };
                    td = new TableCell(paraCapTitle)
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                    tr.Cells.Add(td);

                    var paraLaneDegSatnTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsDegSatn") as string))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     };
                    td = new TableCell(paraLaneDegSatnTitle)
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                    tr.Cells.Add(td);

                    var paraLaneUtilTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsLaneUtil") as string))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     };
                    td = new TableCell(paraLaneUtilTitle)
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                    tr.Cells.Add(td);

                    var paraProbSLTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsProbSL") as string))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     };
                    td = new TableCell(paraProbSLTitle)
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                    tr.Cells.Add(td);

                    var paraOverflowLaneNoTitle
                    = new Paragraph(new Run(TryFindResource("reportLaneFlowsOverflowLaneNo") as string))
                     {
                         Padding = new Thickness(0, 2, 0, 2),
                         TextAlignment = TextAlignment.Center
                     };
                    td = new TableCell(paraOverflowLaneNoTitle)
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                    tr.Cells.Add(td);

                    // Each leg uses 1 label column + n movement columns + Total + %HV + a spacer
                    // of maxLegs−n+1 + five result columns, which is maxLegs+9. The rest become
                    // filler. For example, 20 columns with maxLegs 4 leave lanes = 7.
                    int lanes = tableLaneArrivalFlows.Columns.Count - maxLegs - 9;
                    // When there are no columns left over, no filler cell is added.
                    if (lanes > 0)
                    {
                        var td2
                        = new TableCell(new Paragraph(new Run(""))
                                        {
                                            Padding = new Thickness(0, 2, 0, 2),
                                            TextAlignment = TextAlignment.Center
                                        })
                        {
                            RowSpan = 2,
                            ColumnSpan = lanes,
                            Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                            Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                        };
                        tr.Cells.Add(td2);
                    }

                    // The first header row must be added before the second, because the RowSpan 2
                    // cells of the first extend down into the second.
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr);
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr_FromLegToLeg);

                    foreach (Output_lane each_approach_lane in k)
                    {
                        // T2_reduced counts only when X1_flag is 1; for any other flag it is
                        // treated as false.
                        bool isT2Reduced = each_approach_lane.X1_flag == 1 ? each_approach_lane.T2_reduced : false;

                        TableRow tr_FlowVehicles = new TableRow();
                        // Laneno is printed plus one, so lane index 0 shows as lane 1.
                        tr_FlowVehicles.Cells.Add(createValueCell(string.Format(TryFindResource("reportOutputLaneFlowsLaneNumber") as string, each_approach_lane.Laneno + 1),
                                                                  TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        //Flow volumes... 
                        foreach (Output_lane_od lane_od in each_approach_lane.Output_lane_ods)
                        {
                            // Zero-ness is tested on Flow but Flow_capconstr is printed; a lane OD
                            // whose Flow is zero shows "-".
                            tr_FlowVehicles.Cells.Add(createValueCell(lane_od.Flow != 0 ? lane_od.Flow_capconstr.ToString("F0") : "-", enumSITableCellSuperscript.Superscript));
                        }

                        tr_FlowVehicles.Cells.Add(createValueCell(each_approach_lane.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        tr_FlowVehicles.Cells.Add(createValueCell(each_approach_lane.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));

                        // Same width as the header spacer, so the cells after it fall under Cap,
                        // DegSatn, Util, Prob and Overflow.
                        td = new TableCell(new Paragraph(new Run("")));
                        td.ColumnSpan = spacerColumns;
                        tr_FlowVehicles.Cells.Add(td);

                        bool highlight = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                        // Capacity
                        string capacityNote = "";
                        // A lane hit by the short-lane effect shows superscript "1", but the
                        // footnote key is "1" or "1x" depending on whether the model includes
                        // upstream short-lane delay and stops. Otherwise, a capacity within 0.001
                        // of its minimum shows "2".
                        if (each_approach_lane.Capacity_shortlane_affected)
                        {
                            capacityNote = "1";
                            if (site.ModelSetting.Shortlane_upstream_delay_stops_included)
                                addFootnote(footnotesDict, capacityNote);
                            else
                                addFootnote(footnotesDict, "1x");
                        }
                        else if (System.Math.Abs(each_approach_lane.Capacity - each_approach_lane.Capacity_min) < 0.001)
                        {
                            capacityNote = "2";
                            addFootnote(footnotesDict, capacityNote);
                        }
                        // The capacity cell is highlighted only when the short-lane effect, a
                        // reduced T2 and the user's highlight option all hold.
                        tr_FlowVehicles.Cells.Add(createValueCellWithSuperScript(each_approach_lane.Capacity.ToString("F0"), capacityNote, TextAlignment.Center,
                                                                                 each_approach_lane.Capacity_shortlane_affected && isT2Reduced && highlight));

                        // Degree of saturation
                        string degSatnNote = "";
                        // X1_flag 1 gives note "3", 2 gives "4", and any other value gives no
                        // note.
                        if (each_approach_lane.X1_flag == 1)
                        {
                            degSatnNote = "3";
                            addFootnote(footnotesDict, degSatnNote);
                        }
                        else if (each_approach_lane.X1_flag == 2)
                        {
                            degSatnNote = "4";
                            addFootnote(footnotesDict, degSatnNote);
                        }
                        tr_FlowVehicles.Cells.Add(createValueCellWithSuperScript(each_approach_lane.Deg_satn.ToString("F3"), degSatnNote, TextAlignment.Center,
                                                                                 isT2Reduced && highlight));

                        // Lane utilisation
                        string utilNote = "";
                        // Underutil_flag values 1, 2 and 3 map to notes 5, 6 and 7. Any other
                        // value leaves the cell without a note.
                        switch (each_approach_lane.Underutil_flag)
                        {
                            case 1:
                                utilNote = "5";
                                addFootnote(footnotesDict, utilNote);
                                break;
                            case 2:
                                utilNote = "6";
                                addFootnote(footnotesDict, utilNote);
                                break;
                            case 3:
                                utilNote = "7";
                                addFootnote(footnotesDict, utilNote);
                                break;
                        }
                        // Util_factor is shown as a percentage with no decimals (0.85 gives "85"),
                        // and this cell is never highlighted.
                        tr_FlowVehicles.Cells.Add(createValueCellWithSuperScript((each_approach_lane.Util_factor * 100f).ToString("F0"), utilNote, TextAlignment.Center, false));

                        // Configuration 4 lanes whose short-lane flow was not moved show
                        // short-lane overflow probability. Configuration 1 lanes show the
                        // not-applicable text. All others show blockage probability.
                        if (each_approach_lane.Lane.Configuration == 4 && !each_approach_lane.Shortlane_flow_moved)
                        {
                            // Probability of short lane overflow
                            s = (each_approach_lane.Prob_shortlane_overflow * 100f).ToString("F1");
                            // The 0.001 threshold applies to the percentage, so 0.0123 shows "1.2"
                            // and is highlighted when highlighting is on.
                            tr_FlowVehicles.Cells.Add(createValueCell(s, System.Math.Abs(each_approach_lane.Prob_shortlane_overflow * 100f) > .001 && highlight));
                        }
                        else if (each_approach_lane.Lane.Configuration == 1)
                        {
                            tr_FlowVehicles.Cells.Add(createValueCell(none, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            // Probability of blockage
                            s = (each_approach_lane.Prob_blockage * 100f).ToString("F1");
                            tr_FlowVehicles.Cells.Add(createValueCell(s, System.Math.Abs(each_approach_lane.Prob_blockage * 100f) > .001 && highlight));
                        }

                        if (each_approach_lane.Lane.Configuration != 1)
                        {
                            // The merge lane number is printed plus one, matching the 1-based lane
                            // numbers in the first column.
                            tr_FlowVehicles.Cells.Add(createValueCell(string.Format("{0}", each_approach_lane.Lane.Segment1.Overflow_merge_lane_num_1 + 1),
                                                                      TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            tr_FlowVehicles.Cells.Add(createValueCell(none, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }

                        // Lane rows follow the two header rows in the order of
                        // SortedOutputApproachLanes.
                        tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr_FlowVehicles);
                    }

                    // Approach row
                    tr = new TableRow();
                    // The approach summary row uses the same column layout as the lane rows, with
                    // totals in place of lane values.
                    td = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    td.ColumnSpan = 1;
                    tr.Cells.Add(td);

                    // Each destination's total adds Flow_capconstr over every lane OD of every
                    // approach lane whose Destination matches that leg's orientation. Lanes with
                    // 120 and 80 to the same leg give "200", and a total of 0 shows "-".
                    IEnumerable<Leg> destLegs = output_leg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg);
                    foreach (Leg destleg in destLegs)
                    {
                        float sum = 0;
                        foreach (Output_lane each_approach_lane in output_leg.SortedOutputApproachLanes)
                        {
                            foreach (Output_lane_od lane_od in each_approach_lane.Output_lane_ods.Where(o => o.Destination == destleg.Orientation))
                            {
                                sum += lane_od.Flow_capconstr;
                            }
                        }
                        tr.Cells.Add(createApproachCell(sum == 0 ? "-" : sum.ToString("F0")));
                    }

                    // When the leg total is zero, both the total and %HV show "-", not 0 and a
                    // percentage.
                    tr.Cells.Add(createApproachCell(output_leg.Flow_total_capconstr != 0 ? output_leg.Flow_total_capconstr.ToString("F0") : "-"));
                    tr.Cells.Add(createApproachCell(output_leg.Flow_total_capconstr != 0 ? output_leg.Flow_HV_pct_capconstr.ToString("F1") : "-"));

                    // After the spacer come five cells under Cap, DegSatn, Util, Prob and
                    // Overflow. Only DegSatn is filled, with the leg's degree of saturation.
                    td = new TableCell(new Paragraph(new Run("")));
                    td.ColumnSpan = spacerColumns;
                    td.Style = TryFindResource("outputReportStyleTableCellApproach") as Style;
                    tr.Cells.Add(td);
                    tr.Cells.Add(createApproachCell(""));
                    tr.Cells.Add(createApproachCell(output_leg.Deg_satn.ToString("F3")));
                    tr.Cells.Add(createApproachCell(""));
                    tr.Cells.Add(createApproachCell(""));
                    td = createApproachCell("");
                    // Extra right padding goes on the Overflow cell only when a filler cell
                    // follows it.
                    if (lanes > 0) td.Padding = new Thickness(0, 0, 5, 0);
                    tr.Cells.Add(td);

                    if (lanes > 0)
                    {
                        td = createApproachCell("");
                        td.ColumnSpan = lanes;
                        tr.Cells.Add(td);
                    }

                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr);
                }

                // Only the first site vehicle output is reported. With none, the site-wide header
                // and the all-vehicles row are both left out.
                Output_site_vehicle each_output_site_vehicle = siteOutput.Output_site_vehicles.FirstOrDefault();
                if (each_output_site_vehicle != null)
                {
                    // Site header row: an empty label cell, Total, %HV, then an intersection
                    // DegSatn heading two columns wide.
                    tr
                        = new TableRow
                        {
                            Background
                                = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                            Foreground
                                = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                        };
                    
                    var paraRow   
                        = new Paragraph(new Run(""))
                        {
                            Padding = new Thickness(0, 2, 0, 2)
                        };
                    td      
                        = new TableCell(paraRow);

                    tr.Cells.Add(td);

                    TableRow trAllVehicles = new TableRow
                         {
                             Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                         };

                    td = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
                    td.ColumnSpan = 1;
                    trAllVehicles.Cells.Add(td);

                    // The header and data rows each fill 5 columns, so the rest becomes filler.
                    // For example, 20 columns leave cols = 15.
                    int cols = tableLaneArrivalFlows.Columns.Count - 5;
                    var paraFlowsTitle
                        = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string))
                         {
                            Padding = new Thickness(0, 2, 0, 2),
                            TextAlignment = TextAlignment.Center
                         };
                    td = new TableCell(paraFlowsTitle);
                    tr.Cells.Add(td);

                    var paraFlowsHvTitle
                        = new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string))
                        {
                            Padding = new Thickness(0, 2, 0, 2),
                            TextAlignment = TextAlignment.Center
                        };
                    td = new TableCell(paraFlowsHvTitle);
                    tr.Cells.Add(td);

                    var paraIntersectionDegSatn
                        = new Paragraph(new Run(TryFindResource("reportLaneFlowsIntersectionDegSatn") as string))
                        {
                            Padding = new Thickness(0, 2, 0, 2),
                            TextAlignment = TextAlignment.Center
                        };
                    td = new TableCell(paraIntersectionDegSatn);
                    td.ColumnSpan = 2;
                    tr.Cells.Add(td);

                    if (cols > 0)
                    {
                        td = createIntersectionCell("");
                        td.ColumnSpan = cols;
                        tr.Cells.Add(td);
                    }
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tr);

                    #region Siteflow Table
                    // The blank cell and the degree of saturation together take the two columns
                    // under the two-column intersection heading.
                    trAllVehicles.Cells.Add(createIntersectionCell(each_output_site_vehicle.Flow_total_capconstr.ToString("F0")));
                    td = createIntersectionCell(each_output_site_vehicle.Flow_HV_pct_capconstr.ToString("F1"));
                    if (cols > 0) td.Padding = new Thickness(0, 3, 5, 0);
                    trAllVehicles.Cells.Add(td);

                    trAllVehicles.Cells.Add(createIntersectionCell(""));
                    trAllVehicles.Cells.Add(createIntersectionCell(each_output_site_vehicle.Deg_satn.ToString("F3")));
                    if (cols > 0)
                    {
                        td = createIntersectionCell("");
                        td.ColumnSpan = cols;
                        trAllVehicles.Cells.Add(td);
                    }
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trAllVehicles);
                    #endregion
                }

                // Called once after every row is in place, so it works on the finished row group.
                applyRowLeftRightPadding(tablerowgroupLaneArrivalFlowsOutput);

                // Footnote visibility comes from the user template fragment when there is one,
                // otherwise from the standard report settings for this report and fragment ID.
                if (UserRepTemplateReportFragment != null)
                {
                    if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                    {
                        // Diagnostic notes and footnote rows are cleared before they are refilled,
                        // so a rebuild shows each note once.
                        generateReportDescription();

                        tablerowgroupFootnote.Rows.Clear();
                        runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
                        PopulateFootnotes(tablerowgroupFootnote, footnotesDict);
                    }
                    else
                    {
                        // With footnotes hidden, the general note text is blanked and both the
                        // diagnostic and footnote row groups are emptied, removing what an earlier
                        // build showed.
                        runLaneFlowsGeneralFootnote.Text = "";
                        rowgroupDiagnosticMessages.Rows.Clear();
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
                else
                {
                    // The lookup runs on every rebuild, so changes to the standard settings take
                    // effect the next time content is created.
                    var fragmentSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(r => r.ReportID == 108)
                                                             .StandardReportFragmentSettings.FirstOrDefault(f => f.ReportFragmentID == 10901);
                    if (fragmentSetting.FootnotesVisible)
                    {
                        // Same steps as the template branch; only where the visibility flag comes
                        // from differs.
                        generateReportDescription();

                        runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, footnotesDict);
                    }
                    else
                    {
                        runLaneFlowsGeneralFootnote.Text = "";
                        rowgroupDiagnosticMessages.Rows.Clear();
                        tablerowgroupFootnote.Rows.Clear();
                    }
                }
            }
        }

        ///<summary>Add a footnote to the dictionary of numbered footnotes, so that each footnote appears only once.</summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {            
            // Repeated keys are ignored, so a note shared by many lanes is listed once. "1" and
            // "1x" are both stored under key "1", and the text comes from whichever arrives first.
            // If "1x" comes first, its resource text is kept and a later "1" is skipped.
            if (fnDict.ContainsKey(key) == true) { return; }
            else if (key == "1x" || key == "1")
            {
                if (fnDict.ContainsKey("1") == false) fnDict.Add("1", (TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string));
            }
            else fnDict.Add(key, (TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string));
        }

        private void generateReportDescription()
        {
            // Clearing before adding stops rebuilds from stacking repeated AWSC or
            // unsettled-result notes.
            rowgroupDiagnosticMessages.Rows.Clear();
            //Append AWSC and unsettled result notes if applicable
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, AssignScheme);
        }

    }
}
