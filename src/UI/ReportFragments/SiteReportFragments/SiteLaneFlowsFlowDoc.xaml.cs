/*
 * Builds the lane flows section of a site output report as a flow document table, and rebuilds it
 * when the report template fragment changes or the subscribed special-results highlighting or leg
 * order settings change. CreateDocumentContent makes two passes over the output legs in the user's
 * report order. The first pass finds the largest number of destination movements on any leg. The
 * second pass writes each leg's name row, two heading rows, one row per approach lane and an
 * approach totals row, using a spacer cell to widen narrower legs so the later columns line up. An
 * intersection summary row follows when site vehicle results exist. Footnote keys gathered through
 * addFootnote are shown, with diagnostic messages, only when footnotes are visible.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteLaneFlowsFlowDoc.xaml
    /// </summary>
    public partial class SiteLaneFlowsFlowDoc : BaseSiteOutputFlowDocument
    {
        //**** Constructor ****

        public SiteLaneFlowsFlowDoc()
        {
            // Builds the named elements from the XAML, such as the lane flows table, its row
            // groups and the footnote section, which CreateDocumentContent fills in.
            InitializeComponent();
        }

        //**** Event handlers ****

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, and the settings subscriptions below are then moved
            // from the old site to the new one.
            base.SitePropertyChanged(args);

            // Detaching from the old site before attaching keeps one subscription per event when
            // the site is replaced, so a settings change does not rebuild the document twice. When
            // the new site is null, the handlers stay detached.
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue is not null)
            {
                // Both the highlighting and the leg order settings go to the same handler, because
                // both change the cells this report writes: highlight flags and the order of legs.
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The document is rebuilt only when a site is set, because CreateDocumentContent reads
            // Site.ModelSetting and the site's outputs.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
                CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // Rebuilds the whole table on every settings change, not just the affected cells.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Like the handler above, this rebuilds the whole document on each call.
            CreateDocumentContent();
        }

        //**** Support methods ****

        protected override void CreateDocumentContent()
        {
            //**** Generate report text strings used in multiple places in report

            string unsettledResultText = TryFindResource("reportValueNAText") as string;

            // Create footnote dictionary
            SortedDictionary<string, string> fnDict = new();

            //**** Update the contents of the report

            tablerowgroupLaneFlowsOutput.Rows.Clear();

            // The output rows are already cleared at this point, so without an output set the
            // table is left empty and the footnote area is not touched.
            if (Outputset == null)
                return;

            // Find the largest number of destinations over all legs
            int maxLegNo = 0;
            // First pass. Each leg's column count is the number of entries in its
            // SortedExistingMovVehODs list, and the maximum is kept. For example, legs with 3, 2
            // and 3 movements give maxLegNo 3. Every leg counts here, including legs with no
            // approach lanes.
            IEnumerator<Output_leg> ieOutputlegs =
                Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator();
            // The enumerator is walked by hand, so the finally block disposes it even if reading a
            // leg throws.
            try
            {
                while (ieOutputlegs.MoveNext())
                {
                    int legCount = ieOutputlegs.Current.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();
                    if (legCount > maxLegNo)
                        maxLegNo = legCount;
                }
            }
            finally
            {
                ieOutputlegs.Dispose();
            }

            // Second pass, re-sorted with the same three settings so the legs come in the same
            // order as in the first pass.
            ieOutputlegs =
                Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator();
            Output_leg Outputleg;
            try
            {
                while (ieOutputlegs.MoveNext())
                {
                    Outputleg = ieOutputlegs.Current;

                    // Legs without approach lanes get no section at all, but they still counted
                    // towards maxLegNo above.
                    if (Outputleg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    // Destination columns this leg uses. maxLegNo - legNo + 1 is the width of the
                    // spacer cell that pads this leg's rows to the widest leg.
                    int legNo = Outputleg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();

                    TableCell c;

                    // Leg name
                    TableRow approachRow = new TableRow();
                    // The leg name row spans every table column and shows the orientation label
                    // from the enumLegOrientation_ resource for the leg's orientation, then the
                    // leg name. A missing resource formats as empty text.
                    approachRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    c = new TableCell(new Paragraph(new Run(
                        string.Format("{0}: {1}",
                        TryFindResource("enumLegOrientation_" + Outputleg.Orientation.ToString()),
                        Outputleg.Leg.Name)))
                    {
                        Padding = new Thickness(0, 2, 0, 2)
                    });
                    c.ColumnSpan = tableLaneFlows.Columns.Count;
                    approachRow.Cells.Add(c);
                    tablerowgroupLaneFlowsOutput.Rows.Add(approachRow);

                    // Heading rows
                    TableRow ValueRow = new TableRow();
                    // ValueRow is the first heading row, holding the movement names and column
                    // titles. ODIdentifierRow below it holds the from/to labels. Cells spanning
                    // two rows fill both.
                    ValueRow.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    ValueRow.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTurnMov") as string)) { Padding = new Thickness(0, 2, 0, 2) });
                    ValueRow.Cells.Add(c);

                    TableRow ODIdentifierRow = new TableRow();
                    ODIdentifierRow.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    ODIdentifierRow.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    // The resource string is a format whose placeholder receives the short
                    // orientation label of this approach leg.
                    c = new TableCell(new Paragraph(new Run(string.Format(TryFindResource("reportLaneFlowsFromLegToLeg") as string, TryFindResource("enumLegOrientationsShort_" + Outputleg.Orientation.ToString()))))
                    {
                        Padding = new Thickness(0, 2, 0, 2),
                        TextAlignment = TextAlignment.Left,
                    });
                    ODIdentifierRow.Cells.Add(c);
                    // One column per movement, in the leg's sorted movement order. The lane rows
                    // and the approach totals row rely on this same order to line up.
                    foreach (Movement_vehicle_od i in Outputleg.Leg.SortedExistingMovVehODs)
                    {
                        c = new TableCell(new Paragraph(new Run(i.ODMovName)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                        ValueRow.Cells.Add(c);

                        Paragraph odParagraph = new Paragraph();
                        // The leading line break puts the short destination label on a second line
                        // within its cell.
                        odParagraph.Inlines.Add(new LineBreak());
                        odParagraph.Inlines.Add(new Run(TryFindResource("enumLegOrientationsShort_" + i.Destination.ToString()) as string));
                        odParagraph.Padding = new Thickness(0, 2, 0, 2);
                        odParagraph.TextAlignment = TextAlignment.Right;
                        c = new TableCell(odParagraph);
                        ODIdentifierRow.Cells.Add(c);
                    }

                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                    ValueRow.Cells.Add(c);

                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                    ValueRow.Cells.Add(c);

                    // These two blank cells sit under the Total and %HV titles, so both heading
                    // rows have equal widths before the row-spanning cells start.
                    c = new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                    ODIdentifierRow.Cells.Add(c);

                    c = new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                    ODIdentifierRow.Cells.Add(c);

                    // Spans both heading rows and the unused destination columns
                    c = new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right })
                    {
                        // This spacer covers both heading rows. Example: maxLegNo 4 and legNo 3
                        // give a span of 2. Because maxLegNo is the maximum over the same legs,
                        // the span is never less than 1.
                        RowSpan = 2,
                        ColumnSpan = maxLegNo - legNo + 1,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);

                    // Capacity
                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsCap") as string)) { Padding = new Thickness(0, 14, 0, 2), TextAlignment = TextAlignment.Right })
                    {
                        // Spanning two rows, the capacity title also fills the ODIdentifierRow
                        // slot. Its larger top padding of 14 pushes its text further down than the
                        // other titles.
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);

                    // Deg satn
                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsDegSatn") as string))
                    {
                        Padding = new Thickness(0, 2, 0, 2),
                        TextAlignment = TextAlignment.Right,
                    })
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);
                    // Lane utilisation
                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsLaneUtil") as string))
                    {
                        Padding = new Thickness(0, 2, 0, 2),
                        TextAlignment = TextAlignment.Right,
                    })
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);

                    // Prob of shortlane flow assigned to lane
                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsProbSL") as string))
                    {
                        Padding = new Thickness(0, 2, 0, 2),
                        TextAlignment = TextAlignment.Right,
                    })
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);
                    // Overflow lane number
                    c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsOverflowLaneNo") as string))
                    {
                        Padding = new Thickness(0, 2, 0, 2),
                        TextAlignment = TextAlignment.Right,
                    })
                    {
                        RowSpan = 2,
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                    };
                    ValueRow.Cells.Add(c);
                    // Columns used so far are 1 label + legNo movements + total + %HV + spacer
                    // (maxLegNo - legNo + 1) + 5 lane result columns = maxLegNo + 9. With 14 table
                    // columns and maxLegNo 3, ncols is 2. The approach totals row reuses ncols.
                    int ncols = ((Table)FindName("tableLaneFlows")).Columns.Count - maxLegNo - 9;

                    // When the table has no spare columns, ncols is zero or negative and no filler
                    // cell is added.
                    if (ncols > 0)
                    {
                        // Fill space to end of table
                        c = new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right })
                        {
                            RowSpan = 2,
                            ColumnSpan = ncols,
                            Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                            Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush,
                        };
                        ValueRow.Cells.Add(c);
                    }
                    // The two heading rows are added together after all their cells exist,
                    // ValueRow first because its cells span down into ODIdentifierRow.
                    tablerowgroupLaneFlowsOutput.Rows.Add(ValueRow);
                    tablerowgroupLaneFlowsOutput.Rows.Add(ODIdentifierRow);

                    //**** Output to table -- LOOP OVER LANES HERE

                    IEnumerator<Output_lane> oIeOutput_lanes = Outputleg.SortedOutputApproachLanes.GetEnumerator();
                    // Loops over this leg's approach lanes in sorted order, and the finally block
                    // disposes the lane enumerator.
                    try
                    {
                        while (oIeOutput_lanes.MoveNext())
                        {
                            Output_lane laneResults = oIeOutput_lanes.Current;

                            // True only for a lane whose X1_flag is 1 and whose T2_reduced is set.
                            // It feeds the capacity and degree of saturation flags below.
                            bool isT2Reduced = laneResults.X1_flag == 1 && laneResults.T2_reduced;

                            TableRow lanerow = new TableRow();
                            // Laneno is shown plus one, so lane 0 is labelled as lane 1 through
                            // the format resource.
                            lanerow.Cells.Add(createValueCell(string.Format(TryFindResource("reportOutputLaneFlowsLaneNumber") as string, laneResults.Laneno + 1),
                                TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // One cell per lane OD result. Nothing here checks that their count
                            // matches the movement headings.
                            foreach (Output_lane_od outputlaneod in laneResults.Output_lane_ods)
                            {
                                // A zero flow shows as "-". Other flows are rounded to whole
                                // numbers, so 123.6 shows as "124".
                                c = createValueCell(outputlaneod.Flow != 0f ? outputlaneod.Flow.ToString("F0") : "-", enumSITableCellSuperscript.Superscript);
                                lanerow.Cells.Add(c);
                            }

                            // The lane total is rounded to a whole number and the heavy vehicle
                            // percentage to one decimal place.
                            lanerow.Cells.Add(createValueCell(laneResults.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            lanerow.Cells.Add(createValueCell(laneResults.Flow_HV_pct.ToString("F1"), enumSITableCellSuperscript.Superscript));

                            // Unused destination columns
                            c = new TableCell(new Paragraph(new Run("")));
                            // Same spacer width as in the heading rows, so the capacity column
                            // lines up under its title for every leg.
                            c.ColumnSpan = maxLegNo - legNo + 1;
                            lanerow.Cells.Add(c);

                            // Read for each lane. It is combined with lane conditions to give the
                            // last argument of the capacity, degree of saturation and probability
                            // cells.
                            bool AlternateRow = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                            // Capacity
                            string laneFootnoteKey = string.Empty;
                            // A capacity affected by the short lane takes footnote key "1",
                            // whatever the model setting. The setting only picks which text is
                            // stored under that key.
                            if (laneResults.Capacity_shortlane_affected)
                            {
                                laneFootnoteKey = "1";
                                // Gives "1x" when short lane upstream delay and stops are not
                                // included. addFootnote stores either form under key "1".
                                addFootnote(fnDict, Site.ModelSetting.Shortlane_upstream_delay_stops_included ? "1" : "1x");
                            }
                            else if (Math.Abs(laneResults.Capacity - laneResults.Capacity_min) < 0.001)
                            {
                                // The capacity equals Capacity_min, compared with a 0.001
                                // tolerance because these are floating values. This only applies
                                // when the short lane did not affect capacity.
                                laneFootnoteKey = "2";
                                addFootnote(fnDict, laneFootnoteKey);
                            }
                            // The last argument is true only when the short lane affected
                            // capacity, the lane is T2-reduced and special results are
                            // highlighted.
                            lanerow.Cells.Add(createValueCellWithSuperScript(laneResults.Capacity.ToString("F0"), laneFootnoteKey, TextAlignment.Right,
                                laneResults.Capacity_shortlane_affected && isT2Reduced && AlternateRow));

                            // Deg satn
                            string degSatnFootnoteKey = string.Empty;
                            // An X1_flag of 1 gives footnote 3 and 2 gives footnote 4. Any other
                            // value leaves the superscript empty.
                            switch (laneResults.X1_flag)
                            {
                                case 1:
                                    degSatnFootnoteKey = "3";
                                    addFootnote(fnDict, degSatnFootnoteKey);
                                    break;
                                case 2:
                                    degSatnFootnoteKey = "4";
                                    addFootnote(fnDict, degSatnFootnoteKey);
                                    break;
                            }
                            // The degree of saturation is shown to three decimals. Its flag needs
                            // a T2-reduced lane and highlighting to be on.
                            lanerow.Cells.Add(createValueCellWithSuperScript(laneResults.Deg_satn.ToString("F3"), degSatnFootnoteKey, TextAlignment.Right, isT2Reduced && AlternateRow));

                            // Lane util
                            string utilFootnoteKey = string.Empty;
                            // An Underutil_flag of 1, 2 or 3 maps to footnotes 5, 6 or 7. Other
                            // values add no footnote.
                            switch (laneResults.Underutil_flag)
                            {
                                case 1:
                                    utilFootnoteKey = "5";
                                    addFootnote(fnDict, utilFootnoteKey);
                                    break;
                                case 2:
                                    utilFootnoteKey = "6";
                                    addFootnote(fnDict, utilFootnoteKey);
                                    break;
                                case 3:
                                    utilFootnoteKey = "7";
                                    addFootnote(fnDict, utilFootnoteKey);
                                    break;
                            }
                            // The factor is shown as a whole percentage, so 0.85 shows as "85".
                            // This cell's last argument is always false.
                            lanerow.Cells.Add(createValueCellWithSuperScript((laneResults.Util_factor * 100f).ToString("F0"), utilFootnoteKey, TextAlignment.Right, false));

                            // Prob shortlane overflow or prob blockage
                            if (laneResults.Lane.Configuration == 4 && !laneResults.Shortlane_flow_moved)
                                lanerow.Cells.Add(createValueCell((laneResults.Prob_shortlane_overflow * 100f).ToString("F1"),
                                    Math.Abs(laneResults.Prob_shortlane_overflow * 100f) > 0.001 && AlternateRow));
                            else if (laneResults.Lane.Configuration != 1)
                                lanerow.Cells.Add(createValueCell((laneResults.Prob_blockage * 100f).ToString("F1"),
                                    Math.Abs(laneResults.Prob_blockage * 100f) > 0.001 && AlternateRow));
                            else
                                lanerow.Cells.Add(createValueCell(unsettledResultText, enumSITableCellSuperscript.Superscript));

                            // Overflow lane number
                            if (laneResults.Lane.Configuration != 1)
                                lanerow.Cells.Add(createValueCell(string.Format("{0}", laneResults.Lane.Segment1.Overflow_merge_lane_num_1 + 1), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            else
                                lanerow.Cells.Add(createValueCell(unsettledResultText, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            // In the two cells added above, configuration 4 lanes without moved
                            // short lane flow show overflow probability. Other lanes not of
                            // configuration 1 show blockage probability, flagged when it is above
                            // 0.001 percent and highlighting is on, for example 0.0123 shows as
                            // "1.2". Configuration 1 shows the not-applicable text. The overflow
                            // lane number is shown plus one, so 0 shows as "1".
                            tablerowgroupLaneFlowsOutput.Rows.Add(lanerow);
                        }
                    }
                    finally
                    {
                        // Releases the lane enumerator even when building a lane row throws,
                        // before the approach totals row is written.
                        oIeOutput_lanes.Dispose();
                    }

                    // Leg flows entering
                    approachRow = new TableRow();
                    // The approach totals row repeats the lane row layout, with a label cell of
                    // span 1 in the first column.
                    TableCell ApproachCellCombined = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
                    ApproachCellCombined.ColumnSpan = 1;
                    approachRow.Cells.Add(ApproachCellCombined);

                    // Add cell for every leg
                    foreach (Leg destleg in Outputleg.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg))
                    {
                        float allLanesFlow = 0f;
                        // Sums, over all approach lanes of the leg, the OD flows whose destination
                        // equals this movement's destination leg orientation. The columns follow
                        // the same movement order as the headings, and a zero sum shows as "-".
                        foreach (Output_lane laneResults in Outputleg.SortedOutputApproachLanes)
                        {
                            foreach (Output_lane_od outputlaneod in laneResults.Output_lane_ods.Where(o => o.Destination == destleg.Orientation))
                            {
                                allLanesFlow += outputlaneod.Flow;
                            }
                        }
                        c = createApproachCell(allLanesFlow == 0f ? "-" : allLanesFlow.ToString("F0"));
                        approachRow.Cells.Add(c);
                    }

                    // When the leg's total flow is zero, both the total and the heavy vehicle
                    // percentage show as "-". This avoids showing a percentage of no flow.
                    approachRow.Cells.Add(createApproachCell(Outputleg.Flow_total != 0f ? Outputleg.Flow_total.ToString("F0") : "-"));
                    approachRow.Cells.Add(createApproachCell(Outputleg.Flow_total != 0f ? Outputleg.Flow_HV_pct.ToString("F1") : "-"));

                    c = new TableCell(new Paragraph(new Run("")));
                    // The spacer takes the approach cell style directly, because it is built as a
                    // plain cell rather than through createApproachCell.
                    c.ColumnSpan = maxLegNo - legNo + 1;
                    c.Style = TryFindResource("outputReportStyleTableCellApproach") as Style;
                    approachRow.Cells.Add(c);

                    approachRow.Cells.Add(createApproachCell(""));
                    // Only the leg's degree of saturation has a value on this row. The capacity,
                    // utilisation, probability and overflow lane columns are left blank.
                    approachRow.Cells.Add(createApproachCell(Outputleg.Deg_satn.ToString("F3")));
                    approachRow.Cells.Add(createApproachCell(""));
                    approachRow.Cells.Add(createApproachCell(""));
                    c = createApproachCell("");
                    // The right padding of 5 on the last result cell is applied only when a filler
                    // cell follows it.
                    if (ncols > 0)
                        c.Padding = new Thickness(0, 0, 5, 0);
                    approachRow.Cells.Add(c);

                    if (ncols > 0)
                    {
                        // Fill space to end of table
                        c = createApproachCell("");
                        c.ColumnSpan = ncols;
                        approachRow.Cells.Add(c);
                    }

                    tablerowgroupLaneFlowsOutput.Rows.Add(approachRow);
                }
            }
            finally
            {
                ieOutputlegs.Dispose();
            }

            // Intersection summary table
            Output_site_vehicle siteresults = Outputset.Output_site_vehicles.FirstOrDefault();

            // Only the first site vehicle result is used. Without one, the intersection rows are
            // not added.
            if (siteresults != null)
            {
                TableCell c;

                // Tablerow for header
                TableRow intersectionHeaderRow = new TableRow();
                intersectionHeaderRow.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                intersectionHeaderRow.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                c = new TableCell(new Paragraph(new Run("")) { Padding = new Thickness(0, 2, 0, 2) });
                intersectionHeaderRow.Cells.Add(c);

                // Tablerow for data
                TableRow intersectionDataRow = new TableRow();
                intersectionDataRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                c = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, TextAlignment.Left);
                c.ColumnSpan = 1;
                intersectionDataRow.Cells.Add(c);

                // Both intersection rows use 5 columns: a label, total, %HV and a degree of
                // saturation title spanning 2. With 14 columns, ncolSum is 9.
                int ncolSum = tableLaneFlows.Columns.Count - 5;

                c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                intersectionHeaderRow.Cells.Add(c);

                c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                intersectionHeaderRow.Cells.Add(c);

                c = new TableCell(new Paragraph(new Run(TryFindResource("reportLaneFlowsIntersectionDegSatn") as string)) { Padding = new Thickness(0, 2, 0, 2), TextAlignment = TextAlignment.Right });
                // Spanning 2 columns, this title sits over both the blank data cell and the degree
                // of saturation value.
                c.ColumnSpan = 2;
                intersectionHeaderRow.Cells.Add(c);

                if (ncolSum > 0)
                {
                    c = createIntersectionCell("");
                    c.ColumnSpan = ncolSum;
                    intersectionHeaderRow.Cells.Add(c);
                }
                tablerowgroupLaneFlowsOutput.Rows.Add(intersectionHeaderRow);

                intersectionDataRow.Cells.Add(createIntersectionCell(siteresults.Flow_total.ToString("F0")));
                c = createIntersectionCell(siteresults.Flow_HV_pct.ToString("F1"));
                // Like the approach totals row, the %HV cell gets right padding of 5 only when
                // filler cells follow.
                if (ncolSum > 0)
                    c.Padding = new Thickness(0, 3, 5, 0);
                intersectionDataRow.Cells.Add(c);
                intersectionDataRow.Cells.Add(createIntersectionCell(""));
                // Appears under the two-column degree of saturation title, after the blank cell.
                intersectionDataRow.Cells.Add(createIntersectionCell(siteresults.Deg_satn.ToString("F3")));

                if (ncolSum > 0)
                {
                    c = createIntersectionCell("");
                    c.ColumnSpan = ncolSum;
                    intersectionDataRow.Cells.Add(c);
                }
                tablerowgroupLaneFlowsOutput.Rows.Add(intersectionDataRow);
            }

            // Called once after every row, including the intersection rows, has been added, so the
            // whole row group receives the padding.
            applyRowLeftRightPadding(tablerowgroupLaneFlowsOutput);

            // Footnotes
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10901).FootnotesVisible;

            // Taken from the report template fragment when there is one, otherwise from the
            // standard report settings entry picked by its report and fragment IDs.
            if (footnotesVisible)
            {
                // The lane flows paragraph is inserted first in the footnote section only when it
                // is not already there, so rebuilding does not add it twice.
                if (sectionFootnotes != null && !sectionFootnotes.Blocks.Contains(paraLaneFlows))
                    sectionFootnotes.Blocks.InsertBefore(sectionFootnotes.Blocks.FirstBlock, paraLaneFlows);

                // The note text is reset and the diagnostic messages regenerated on each rebuild
                // before the footnote rows are filled.
                runLaneFlows.Text = TryFindResource("reportArrivalFlowsNote") as string;
                generateReportDescription();

                // The footnote rows are cleared first because fnDict holds only the keys collected
                // during this rebuild.
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                // Hiding footnotes removes the paragraph and empties both the diagnostic and
                // footnote row groups, so no old entries stay after a rebuild.
                if (sectionFootnotes != null && sectionFootnotes.Blocks.Contains(paraLaneFlows))
                    sectionFootnotes.Blocks.Remove(paraLaneFlows);

                rowgroupDiagnosticMessages.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds each footnote key to fnDict once, with its text from the reportLaneSummaryFootnote_
        /// resource named by the key. The sorted dictionary orders the footnotes by key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            // "1" and "1x" share dictionary key "1". Example: "1x" is not found in the dictionary,
            // so the entry "1" is added with the "1x" text. Later calls with "1" or "1x" see "1"
            // present and add nothing, so the first call's text is kept.
            switch (key)
            {
                case "1":
                case "1x":
                    if (!fnDict.ContainsKey("1"))
                        fnDict.Add("1", TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;

                default:
                    // Keys "2" to "7" are stored under their own names.
                    fnDict.Add(key, TryFindResource($"reportLaneSummaryFootnote_{key}") as string);
                    break;
            }
        }

        private void generateReportDescription()
        {
            // The diagnostic rows are cleared before the note is added, so repeated rebuilds do
            // not stack messages.
            rowgroupDiagnosticMessages.Rows.Clear();
            Reports.ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
        }
    }
}
