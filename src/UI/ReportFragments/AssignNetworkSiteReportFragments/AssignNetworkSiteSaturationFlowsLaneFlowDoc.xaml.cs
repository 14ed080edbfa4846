/*
 * Builds a report table of per-lane saturation flow figures for one network site, grouped by leg,
 * with a footnote table below it. CreateDocumentContent walks the legs in the user's chosen order
 * and adds a header row for each leg. It then adds one row per green period for each lane,
 * collecting footnote keys into a sorted dictionary as it goes. addFootnote decides each
 * footnote's text, while getShortLaneFootnoteKey and hasTurnVehEffect decide which lane-level keys
 * apply. The table is rebuilt whenever the scheme's settings events fire or the report template
 * fragment changes, and the rebuild must follow the scheme being set because it returns early
 * without SiteOutput and AssignScheme.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using AlroVex.SI.Resources;
using System.Collections.Generic;
using System;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    ///     Interaction logic for AssignNetworkSiteSaturationFlowsLaneFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteSaturationFlowsLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent loads the XAML that defines the named tables, row groups, row and
        /// paragraph used below, so it has to run before any handler or CreateDocumentContent
        /// touches them.
        /// </summary>
        public AssignNetworkSiteSaturationFlowsLaneFlowDoc() : base()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region EventHandlers

        /// <summary>
        /// Keeps the static settings subscriptions tied to the current scheme: handlers are
        /// detached for the old scheme and attached for the new one, so each settings change
        /// triggers one rebuild rather than one per scheme ever assigned. Both events share one
        /// handler, so a leg-order change rebuilds the table just as a timing-output change does.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            // The base call sits between detaching and attaching, so the handlers are only
            // attached when the new value is non-null.
            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// After the base class handles the new option, the section's title row background and
        /// paragraph style are taken from the base helpers so they follow the option.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trSatFlows.Background = GetSiteOutputOptionBrush();
            paraSatFlows.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Footnote visibility is read from the template fragment when one is set, so the table is
        /// rebuilt whenever that fragment changes.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Handles both the signal-timing output event and the leg order event with a full rebuild,
        /// since leg order changes the row order and output options change the content.
        /// </summary>
        void UserSettingsManager_Options_Signal_Timing_Output_Changed(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion EventHandlers

        #region Methods

        /// <summary>
        /// Does nothing unless both SiteOutput and AssignScheme are set. Rows are cleared first, so
        /// repeated calls replace the table instead of appending to it. The footnote dictionary is
        /// local to one call, so footnotes reflect only the current build. Because SortedDictionary
        /// orders string keys as text, "10", "11" and "12" sort between "1" and "2" rather than
        /// after "9".
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (SiteOutput != null && AssignScheme != null)
            {
                // Create footnote dictionary for document
                var fnDict = new SortedDictionary<string, string>();

                // Empty previous tables
                tablerowgroupLaneSaturationFlowRates.Rows.Clear();

                //Sorted outputs by user setting
                foreach (var outputleg in SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes is skipped entirely, so it gets no header row.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                    {
                        continue;
                    }

                    // Leg header row
                    var tr2 = new TableRow();

                    // TryFindResource with an `as Brush` cast leaves the background null if the
                    // resource is missing or is not a brush.
                    tr2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The header text is the orientation resource looked up by the leg's
                    // Orientation, followed by the leg name. The cell spans every column of the
                    // table, so the header crosses the full width.
                    tr2.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name))))
                    {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tableLaneSaturationFlowRates.Columns.Count
                    });

                    tablerowgroupLaneSaturationFlowRates.Rows.Add(tr2);

                    // A one-based counter is compared with the lane count to detect the leg's last
                    // lane. For example, with three lanes the third lane has lanecounter 3, which
                    // equals Count().
                    int lanecounter = 1;
                    foreach (var laneapproachoutput in outputleg.SortedOutputApproachLanes)
                    {
                        // Passed as the row-background flag on the lane label cell. It is false
                        // here for every lane.
                        var entireRowInBackgroundColor = false;

                        var tr3 = new TableRow();

                        // Lane header 
                        var physLane = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, System.Convert.ToString(laneapproachoutput.Laneno + 1));

                        // The label above shows Laneno plus one, so a zero-based Laneno of 0
                        // prints as lane 1.
                        var lane = laneapproachoutput.Lane;

                        // Add segment ids to the lane header
                        if (lane.Configuration == 4)
                        {
                            // With Configuration 4, both segment ids are shown as a range, and
                            // ".." fills in for a missing end. For example, ids A and B give
                            // "(A-B)", while only A gives "(A-..)". With Configuration 1 only
                            // Segment0 is shown, and any other configuration shows Segment1. If an
                            // id is empty, nothing is appended.
                            if (!string.IsNullOrEmpty(lane.Segment1.Display_id) && !string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                physLane = physLane + " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            {
                                physLane = physLane + " (" + lane.Segment1.Display_id + "-..)";
                            }
                            else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
                            {
                                physLane = physLane + " (..-" + lane.Segment2.Display_id + ")";
                            }
                        }
                        else if (lane.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            {
                                physLane = physLane + " (" + lane.Segment0.Display_id + ")";
                            }
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                        {
                            physLane = physLane + " (" + lane.Segment1.Display_id + ")";
                        }

                        // A lane's final green-period row uses divider cells, except for the leg's
                        // last lane, where value cells are used throughout. For example, a middle
                        // lane with 3 green periods gets value rows for periods 1 and 2 and a
                        // divider row for period 3.
                        var isLastLane = lanecounter == outputleg.SortedOutputApproachLanes.Count();

                        // When estimation is applied, the row shows each adjustment factor and can
                        // carry footnote marks. The else branch keeps the same column layout but
                        // replaces the factors with a message and adds no footnotes.
                        if (lane.LaneApproach.Is_satn_flow_estimation_applied)
                        {
                            // One table row is added per green period, numbered from 1. The
                            // matching green period output is found by its Greenperiod number, not
                            // by its position in the list.
                            for (int counter = 1; counter <= laneapproachoutput.Green_periods; counter++)
                            {
                                var ogpOutput = laneapproachoutput.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter);

                                var footerKey = "";
                                // footerKey is reset for every green period. It is set when that
                                // period shows a short-lane effect or the lane's short-lane
                                // capacity option is 1, so option 1 marks every period of the
                                // lane. The key is also registered in fnDict so the footnote text
                                // appears below the table.
                                if (ogpOutput.Shortlane_effect || laneapproachoutput.Lane.LaneApproach.Shortlane_capacity_option == 1)
                                {
                                    footerKey = getShortLaneFootnoteKey(laneapproachoutput);
                                    addFootnote(fnDict, footerKey, laneapproachoutput);
                                }

                                // Only the first period row carries the lane label, basic flow and
                                // factors. Later periods leave those columns blank, so each lane's
                                // data appears once.
                                if (counter == 1)
                                {
                                    var trafficFlowKey = "";
                                    // Footnote key "7" marks the traffic-flow factor cell only
                                    // when some movement through the lane has a turning-vehicle
                                    // effect option of 2.
                                    if (hasTurnVehEffect(laneapproachoutput))
                                    {
                                        trafficFlowKey = "7";
                                        addFootnote(fnDict, trafficFlowKey);
                                    }

                                    // With a single green period, the first row is also the lane's
                                    // final row, so it takes the divider form unless this is the
                                    // leg's last lane.
                                    if (laneapproachoutput.Green_periods == 1 && !isLastLane)
                                    {
                                        tr3.Cells.Add(createDividerCell(physLane, TextAlignment.Left, entireRowInBackgroundColor));
                                        tr3.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        // Each empty cell keeps its position in a fixed 21-cell
                                        // layout, so values stay under the same columns in every
                                        // row. Position 15 holds the green period number and
                                        // position 21 holds the short-lane footnote mark.
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        // The traffic-flow factor cell is built with the optional
                                        // footnote mark ("7" or empty) as a superscript.
                                        tr3.Cells.Add(createValueAndSuperscriptWithDividerCell(laneapproachoutput.Adjfactor_trafficflow.ToString("F3"), trafficFlowKey, TextAlignment.Center));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        // The final cell shows only the short-lane footnote mark,
                                        // which is empty when no short-lane condition applied to
                                        // this period.
                                        tr3.Cells.Add(createSuperscriptWithDividerCell(footerKey, TextAlignment.Left));
                                    }
                                    else
                                    {
                                        tr3.Cells.Add(createValueCell(physLane, TextAlignment.Left, entireRowInBackgroundColor));
                                        tr3.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCellWithSuperScript(laneapproachoutput.Adjfactor_trafficflow.ToString("F3"), trafficFlowKey, TextAlignment.Center));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createSuperscriptCell(footerKey, TextAlignment.Left));
                                    }
                                }
                                else if (counter == laneapproachoutput.Green_periods && !isLastLane)
                                {
                                    // 14 empty cells fill positions 1 to 14, the lane label
                                    // through the blank after the adjusted basic flow. The
                                    // period-specific values then line up with the first row's
                                    // columns 15 to 21.
                                    for (int i = 0; i < 14; i++)
                                    {
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tr3.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createSuperscriptWithDividerCell(footerKey, TextAlignment.Left));
                                }
                                else
                                {
                                    for (int i = 0; i < 14; i++)
                                    {
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tr3.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_reduced.ToString("F0"), false));
                                    tr3.Cells.Add(createSuperscriptCell(footerKey, TextAlignment.Left));
                                }

                                // The finished row is added and a fresh row is started, so each
                                // green period gets its own TableRow.
                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tr3);
                                tr3 = new TableRow();
                            }
                        }
                        else
                        {
                            // Without saturation flow estimation, the green period loop mirrors
                            // the estimated branch row for row, but no footnote keys are collected
                            // and the traffic-flow cell is blank.
                            for (int counter2 = 1; counter2 <= laneapproachoutput.Green_periods; counter2++)
                            {
                                var ogpOutput = laneapproachoutput.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter2);

                                if (counter2 == 1)
                                {
                                    if (laneapproachoutput.Green_periods == 1 && !isLastLane)
                                    {
                                        tr3.Cells.Add(createDividerCell(physLane, TextAlignment.Left, entireRowInBackgroundColor));
                                        tr3.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        // The message stands in for the six factor cells: area
                                        // type, lane width, grade, parking, buses and flow scale.
                                        // With 16 cells whose message cell carries 6, the row
                                        // still matches the 21-column layout of the estimated
                                        // rows.
                                        tr3.Cells.Add(createDividerCell("User Specified No Saturation Flow Estimation", 6));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueAndSuperscriptWithDividerCell("", "", TextAlignment.Center));
                                        tr3.Cells.Add(createDividerCell(laneapproachoutput.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    }
                                    else
                                    {
                                        tr3.Cells.Add(createValueCell(physLane, TextAlignment.Left, entireRowInBackgroundColor));
                                        tr3.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("User Specified No Saturation Flow Estimation", 6));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCellWithSuperScript("", "", TextAlignment.Center));
                                        tr3.Cells.Add(createValueCell(laneapproachoutput.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createValueCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr3.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    }
                                }
                                else if (counter2 == laneapproachoutput.Green_periods && !isLastLane)
                                {
                                    for (int i = 0; i < 14; i++)
                                    {
                                        tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tr3.Cells.Add(createDividerCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createDividerCell(ogpOutput.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                }
                                else
                                {
                                    for (int i = 0; i < 14; i++)
                                    {
                                        tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tr3.Cells.Add(createValueCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr3.Cells.Add(createValueCell(ogpOutput.Satflow_reduced.ToString("F0"), false));
                                    tr3.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                }

                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tr3);
                                tr3 = new TableRow();
                            }
                        }

                        lanecounter++;
                    }
                }

                // Padding is applied once all rows exist, so it covers the leg header rows and
                // every lane row.
                applyRowLeftRightPadding(tablerowgroupLaneSaturationFlowRates);

                bool footnotesVisible;
                // A template fragment's own footnote setting takes precedence. Otherwise the value
                // comes from the standard report settings entry with report ID 114 and fragment ID
                // 11401.
                if (UserRepTemplateReportFragment != null)
                {
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                }
                else
                {
                    footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11401).FootnotesVisible;
                }

                // Footnote rows are cleared even when footnotes are hidden, so turning them off
                // removes footnotes left from an earlier build.
                tablerowgroupFootnote.Rows.Clear();

                if (footnotesVisible)
                {
                    // Keys 1 to 6 are added whenever footnotes are visible, on top of any
                    // lane-driven keys from 7 to 12 collected during the row loop.
                    for (int footnoteCount = 1; footnoteCount <= 6; footnoteCount++)
                    {
                        addFootnote(fnDict, footnoteCount.ToString());
                    }

                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
            }
        }
        #endregion Methods

        #region Helper functions

        /// <summary>
        /// Keys "3" and "5" are recomputed on every call: any existing entry is removed and its
        /// text is chosen from site-wide data. Every other key keeps the text from its first
        /// addition, so repeat calls are harmless. For "12", the text includes the short-lane
        /// capacity factor of the lane passed in. Because later "12" calls are ignored, the first
        /// lane to trigger it supplies the factor shown.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, Output_lane? outputlane = null)
        {
            switch (key)
            {
                case "3":
                    if (fnDict.ContainsKey(key))
                    {
                        fnDict.Remove(key);
                    }

                    // Variant 3a is used if any existing movement vehicle OD has any MC with a
                    // turning-vehicle effect option of 2. Otherwise variant 3b is used.
                    if (NetworkSite.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))
                    {
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3a") as string);
                    }
                    else
                    {
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3b") as string);
                    }
                    break;
                case "5":
                    if (fnDict.ContainsKey(key))
                    {
                        fnDict.Remove(key);
                    }

                    // Variant 5b is used if any lane in any of the site's output legs has a
                    // capacity adjustment flag of 2. This includes legs skipped in the table for
                    // having no approach lanes.
                    if (SiteOutput.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)))
                    {
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5b") as string);
                    }
                    else
                    {
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5a") as string);
                    }
                    break;
                default:
                    if (fnDict.ContainsKey(key)) break;

                    // Without a lane, key "12" falls through to the plain resource lookup below,
                    // without the formatted factor.
                    if (key.Equals("12") && outputlane != null)
                    {
                        var footnotetext = string.Format(TryFindResource("reportLaneSaturationFlowRatesFootnote_12") as string, outputlane.Lane.LaneApproach.Shortlane_capacity_factor);
                        fnDict.Add(key, footnotetext);
                    }
                    else
                    {
                        // The resource name is built from the key. For example, key "8" looks up
                        // "reportLaneSaturationFlowRatesFootnote_8". A missing resource stores a
                        // null text because of the `as string` cast.
                        fnDict.Add(key, TryFindResource($"reportLaneSaturationFlowRatesFootnote_{key}") as string);
                    }
                    break;
            }
        }

        /// <summary>
        /// Conditions are checked in priority order: a lane approach option of 2, then 1, then the
        /// lane's capacity adjustment flag. For example, option 1 with flag 2 returns "11" because
        /// the option is checked first. Option 0 with flag 3 returns "9", and option 0 with flag 0
        /// returns "8".
        /// </summary>
        private string getShortLaneFootnoteKey(Output_lane outputlane)
        {
            if (outputlane.Lane.LaneApproach.Shortlane_capacity_option == 2)
            {
                return "12";
            }
            if (outputlane.Lane.LaneApproach.Shortlane_capacity_option == 1)
            {
                return "11";
            }
            if (outputlane.Capacity_adj_flag == 2)
            {
                return "10";
            }
            if (outputlane.Capacity_adj_flag == 1 || outputlane.Capacity_adj_flag == 3)
            {
                return "9";
            }
            return "8";
        }

        /// <summary>
        /// Looks at every approach of the lane, every movement on each approach, and every MC of
        /// each movement's vehicle OD. It is true if any MC is both possible and existing and has a
        /// turning-vehicle effect option of 2.
        /// </summary>
        private bool hasTurnVehEffect(Output_lane outputlane)
        {
            return outputlane.Lane.Lane_approaches.Any(i => i.SortedExistingLaneApproachMovements.Any(m => m.MovementVehOD.ExistingMovVehODMCs.Any(n => n.IsPossibleAndExisting && n.Turn_veh_effect_option == 2)));
        }
        #endregion Helper functions
    }
}
