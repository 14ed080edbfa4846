/*
 * Builds a report table of lane saturation flows, plus a footnote table, for each site in a
 * network group that has output under the current assignment scheme. CreateDocumentContent walks
 * sites, then legs in the user's report leg order, then approach lanes, then each lane's green
 * periods, and adds one row per green period to the lane row group. Footnote keys found while
 * building rows, plus keys 1 to 6, go through addFootnote into one SortedDictionary for the whole
 * build. PopulateFootnotes turns that dictionary into footnote rows unless footnotes are switched
 * off. The build reruns when the scheme, the report template fragment, or the signal timing output
 * or leg order options change.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSaturationFlowsLaneFlowDoc.xaml.
    /// </summary>
    public partial class AssignNetworkSiteCCGSaturationFlowsLaneFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructors

        /// <summary>
        /// Initializes an object of type <c>AssignNetworkSiteCCGSaturationFlowsLaneFlowDoc</c>.
        /// </summary>
        public AssignNetworkSiteCCGSaturationFlowsLaneFlowDoc()
            : base()
        {
            // InitializeComponent loads the XAML that creates the named table and row groups
            // CreateDocumentContent fills, so no content can be built before it has run.
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Handlers for the two static option events are removed for the old scheme before the base
        /// call and added for the new one after it. Without the removal, replacing one scheme with
        /// another would stack a second subscription to the same handler and rebuild the document
        /// twice per change.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // The leg order event shares the signal timing handler because leg order changes
                // the order in which SortedOutput_Legs_User_Settings returns legs, so the rows
                // must be rebuilt.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Rebuilds after the base has taken the new template fragment, because that fragment's
        /// FootnotesVisible decides whether the footnote table is filled or cleared.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Any change to these options triggers a full rebuild of both tables; there is no partial
        /// update of single rows.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Implementations of abstract methods

        /// <summary>
        /// Rebuilds the lane table from scratch, then fills or clears the footnote table. Footnote
        /// text is keyed by footnote number in dict, which row building and the final loop both
        /// feed through addFootnote.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Both guards return before the row groups are cleared, so rows left by an earlier
            // build stay in place.
            if (AssignScheme == null)
                return;

            if (AssignScheme.NetworkOutput == null)
                return;

            // Keys are footnote numbers as strings, so the dictionary orders them as text. For
            // example, "12" sorts before "2", and PopulateFootnotes receives them in that order.
            var dict = new SortedDictionary<string, string>();
            // Clearing first keeps repeated rebuilds from the option and property handlers from
            // appending a second copy of every row.
            tablerowgroupLaneSaturationFlowRates.Rows.Clear();

            // Sites whose outputset is null get no rows at all, not even the site name row.
            foreach (NetworkSite item in NetworkCCG.SortedNetworkSites)
            {
                Outputset outputset = AssignScheme.GetNetworkSiteOutputset(item);

                if (outputset == null)
                    continue;

                // The site name row has a single cell spanning every table column, so it works as
                // a section heading above that site's legs.
                var siteNameRow = new TableRow();
                var siteNameCell = createSiteNameCell(item.Site);

                siteNameCell.ColumnSpan = tableLaneSaturationFlowRates.Columns.Count;
                siteNameCell.Padding = new Thickness(0, 3, 0, 3);

                siteNameRow.Cells.Add(siteNameCell);
                tablerowgroupLaneSaturationFlowRates.Rows.Add(siteNameRow);

                // Legs come back ordered by the three report options: leg order, starting leg and
                // pairing. Changing these options changes the row order of the whole table.
                foreach (Output_leg outputleg in outputset.SortedOutput_Legs_User_Settings(
                       UserSettingsManager.Options_Interface.LegOrderInReports,
                       UserSettingsManager.Options_Interface.StartingLegInReports,
                       UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes is skipped before its header row is added, so
                    // empty legs leave no heading.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    //  Print header row
                    TableRow headerRow = new TableRow();
                    headerRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The heading reads as the localized orientation name, a colon, then the leg
                    // name. The orientation text is found under the resource key
                    // enumLegOrientation_ followed by the enum value's name.
                    TableCell headerCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (outputleg.Orientation.ToString())), outputleg.Leg.Name))));

                    headerCell.ColumnSpan = tableLaneSaturationFlowRates.Columns.Count;
                    headerCell.Padding = new Thickness(0, 3, 0, 3);
                    headerRow.Cells.Add(headerCell);
                    tablerowgroupLaneSaturationFlowRates.Rows.Add(headerRow);

                    // One-based position of the current lane within this leg. withDivider compares
                    // it with the lane count to tell whether this is the leg's last lane.
                    int LaneCount = 1;

                    foreach (Output_lane outputlane in outputleg.SortedOutputApproachLanes)
                    {
                        bool bold = false;
                        TableRow tr = new TableRow();

                        // Laneno is shown plus one, so lane number 0 in the data prints as 1 in
                        // the resource's format string.
                        string firstCell = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, outputlane.Laneno + 1);

                        Lane lane = outputlane.Lane;

                        // Configuration 4 shows two segment ids. For example, Segment1 "A" and
                        // Segment2 "B" append " (A-B)". Only "A" appends " (A-..)", and only "B"
                        // appends "(..-B)". Configuration 1 shows Segment0, and every other value
                        // shows Segment1. An empty id adds nothing.
                        if (lane.Configuration == 4)
                        {
                            if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                                if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                    firstCell += "";
                                else
                                    firstCell += "(..-" + lane.Segment2.Display_id + ")";
                            else
                                if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                firstCell += " (" + lane.Segment1.Display_id + "-..)";
                            else
                                firstCell += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                        }
                        else if (lane.Configuration == 1)
                        {
                            if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                                firstCell += " (" + lane.Segment0.Display_id + ")";
                        }
                        else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                            firstCell += " (" + lane.Segment1.Display_id + ")";

                        // Lanes without saturation flow estimation show a message in place of the
                        // adjustment factors and never add footnotes. Lanes with estimation show
                        // every factor and may add footnotes 7 to 12.
                        if (!lane.LaneApproach.Is_satn_flow_estimation_applied)
                        {
                            // No estimation applied
                            for (int counter = 1; counter <= outputlane.Green_periods; counter++)
                            {
                                // The divider goes on the last green-period row of every lane
                                // except the leg's last lane. For a leg of 3 lanes with 2 green
                                // periods each, lanes 1 and 2 get a divider on their second row,
                                // and lane 3 gets none.
                                bool withDivider = counter == outputlane.Green_periods && LaneCount != outputleg.SortedOutputApproachLanes.Count();
                                // Takes the lane's green-period record whose Greenperiod equals
                                // the counter, whose three flow values fill the lane block cells
                                // of this row.
                                Output_lane_greenperiod g = outputlane.Output_lane_greenperiods.FirstOrDefault(p => p.Greenperiod == counter);
                                // fn stays empty in this branch, so the superscript cells for the
                                // traffic flow and short lane effect are always blank here.
                                string fn = "";

                                // Only the first green period of a lane carries the lane label and
                                // lane-level flows. Later periods get 14 blank cells in their
                                // place, so the lane block columns stay aligned.
                                if (counter == 1)
                                {
                                    if (withDivider)
                                    {
                                        tr.Cells.Add(createDividerCell(firstCell, TextAlignment.Left, bold));
                                        tr.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        // The message sits where the estimated branch emits its
                                        // six factor cells, area type through flow scale. The 6
                                        // passed with it matches those six cells.
                                        tr.Cells.Add(createDividerCell("User Specified No Saturation Flow Estimation", 6));
                                        tr.Cells.Add(createDividerCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueAndSuperscriptWithDividerCell("", fn, TextAlignment.Center));  // saturation flow 
                                        tr.Cells.Add(createDividerCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); //saturation flow adj
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                        //   lane block
                                        tr.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                        tr.Cells.Add(createSuperscriptWithDividerCell(fn, TextAlignment.Left));    // short lane effect
                                    }
                                    else
                                    {
                                        tr.Cells.Add(createValueCell(firstCell, TextAlignment.Left, bold));
                                        tr.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("User Specified No Saturation Flow Estimation", 6));
                                        tr.Cells.Add(createValueCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCellWithSuperScript("", fn, TextAlignment.Center));  // saturation flow 
                                        tr.Cells.Add(createValueCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); //saturation flow adj
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                        //   lane block
                                        tr.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                        tr.Cells.Add(createSuperscriptCell(fn, TextAlignment.Left));    // short lane effect
                                    }
                                }
                                else if (withDivider)
                                {
                                    // Fourteen blank cells match the cells the first row emits
                                    // before the lane block: label, basic flow, blank, six
                                    // factors, basic saturation flow, blank, traffic flow factor,
                                    // adjusted flow and blank.
                                    for (int column = 0; column < 14; column++)
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                    tr.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                    tr.Cells.Add(createSuperscriptWithDividerCell(fn, TextAlignment.Left));    // short lane effect
                                }
                                else
                                {
                                    for (int column = 0; column < 14; column++)
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                    tr.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_reduced.ToString("F0"), false)); // red actual capacity in lane
                                    tr.Cells.Add(createSuperscriptCell(fn, TextAlignment.Left));    // short lane effect
                                }

                                // Each green period produces its own row. A fresh TableRow is made
                                // after adding, so the next period does not append cells to a row
                                // already in the table.
                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tr);
                                tr = new TableRow();
                            }
                        }
                        else
                        {
                            // Same row layout as the unestimated branch, but with the six factor
                            // cells and the traffic flow factor filled in, plus footnote
                            // superscripts.
                            for (int counter = 1; counter <= outputlane.Green_periods; counter++)
                            {
                                bool withDivider = counter == outputlane.Green_periods && LaneCount != outputleg.SortedOutputApproachLanes.Count();
                                Output_lane_greenperiod g = outputlane.Output_lane_greenperiods.FirstOrDefault(p => p.Greenperiod == counter);

                                string fn = "";
                                // A short-lane footnote is chosen when this green period shows the
                                // short lane effect or the capacity option is 1. Option 2 gives
                                // "12", option 1 gives "11", and otherwise Capacity_adj_flag picks
                                // it: 2 gives "10", 1 or 3 gives "9", and anything else gives "8".
                                // For example, option 0 with flag 3 gives "9".
                                if (g.Shortlane_effect || lane.LaneApproach.Shortlane_capacity_option == 1)
                                {
                                    if (lane.LaneApproach.Shortlane_capacity_option == 2)
                                        fn = "12";
                                    else if (lane.LaneApproach.Shortlane_capacity_option == 1)
                                        fn = "11";
                                    else if (outputlane.Capacity_adj_flag == 2)
                                        fn = "10";
                                    else if (outputlane.Capacity_adj_flag == 1 || outputlane.Capacity_adj_flag == 3)
                                        fn = "9";
                                    else
                                        fn = "8";

                                    // The lane is passed along so that footnote 12 can format this
                                    // lane's short lane capacity factor into its text. Other keys
                                    // ignore it.
                                    addFootnote(dict, fn, outputlane);
                                }

                                if (counter == 1)
                                {
                                    string trafficFlowFn = "";
                                    // Footnote 7 marks the traffic flow factor when any approach
                                    // of this lane has an existing, possible movement class with
                                    // Turn_veh_effect_option 2. It is checked only on the first
                                    // green period, because only that row shows the traffic flow
                                    // factor.
                                    if (outputlane.Lane.Lane_approaches.Any(a => a.SortedExistingLaneApproachMovements.Any(m => m.MovementVehOD.ExistingMovVehODMCs.Any(n => n.IsPossibleAndExisting && n.Turn_veh_effect_option == 2))))
                                    {
                                        trafficFlowFn = "7";
                                        addFootnote(dict, trafficFlowFn);
                                    }

                                    if (withDivider)
                                    {
                                        tr.Cells.Add(createDividerCell(firstCell, TextAlignment.Left, bold));
                                        tr.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                        //Area type ---------------------------------------------------------------------------
                                        tr.Cells.Add(createDividerCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));

                                        // Adjustment factors are printed with three decimals,
                                        // while flows use whole numbers through "F0".
                                        tr.Cells.Add(createDividerCell(outputlane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputlane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputlane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputlane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputlane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        // The traffic flow factor carries footnote 7 as a
                                        // superscript when it applies, and an empty superscript
                                        // otherwise.
                                        tr.Cells.Add(createValueAndSuperscriptWithDividerCell(outputlane.Adjfactor_trafficflow.ToString("F3"), trafficFlowFn, TextAlignment.Center));
                                        tr.Cells.Add(createDividerCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); //saturation flow adj
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                        //   lane block
                                        tr.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                        // The last cell holds the short-lane footnote number
                                        // chosen above, repeated on every green-period row where
                                        // the effect applies.
                                        tr.Cells.Add(createSuperscriptWithDividerCell(fn, TextAlignment.Left));    // short lane effect
                                    }
                                    else
                                    {
                                        tr.Cells.Add(createValueCell(firstCell, TextAlignment.Left, bold));
                                        tr.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                        //Area type ---------------------------------------------------------------------------
                                        tr.Cells.Add(createValueCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));

                                        tr.Cells.Add(createValueCell(outputlane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCellWithSuperScript(outputlane.Adjfactor_trafficflow.ToString("F3"), trafficFlowFn, TextAlignment.Center));
                                        tr.Cells.Add(createValueCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript)); //saturation flow adj
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                        //   lane block
                                        tr.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                        tr.Cells.Add(createSuperscriptCell(fn, TextAlignment.Left));    // short lane effect
                                    }
                                }
                                else if (withDivider)
                                {
                                    // Rows after the first green period differ only in the divider
                                    // style and in the cells of the lane block.
                                    for (int column = 0; column < 14; column++)
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));

                                    tr.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(g.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript)); // red actual capacity in lane
                                    tr.Cells.Add(createSuperscriptWithDividerCell(fn, TextAlignment.Left));    // short lane effect
                                }
                                else
                                {
                                    for (int column = 0; column < 14; column++)
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                                    tr.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow 1pd
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript)); // sas fl adj
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(g.Satflow_reduced.ToString("F0"), false)); // red actual capacity in lane
                                    tr.Cells.Add(createSuperscriptCell(fn, TextAlignment.Left));    // short lane effect
                                }

                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tr);
                                tr = new TableRow();
                            }
                        }

                        // Counted once per lane, after all of that lane's green-period rows, so
                        // the next lane's withDivider check sees its own position.
                        LaneCount++;
                    }
                }
            }
            // Padding is applied once, after every site, leg and lane row exists, so it reaches
            // all rows of the group.
            applyRowLeftRightPadding(tablerowgroupLaneSaturationFlowRates);

            // A template fragment, when present, decides footnote visibility. Without one, the
            // standard report settings for this report and its footnote fragment decide it.
            if (UserRepTemplateReportFragment != null)
            {
                // When footnotes are hidden, the lane rows stay built, but the footnote rows are
                // cleared and the keys gathered in dict go unused.
                bool? bFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                if (!bFootnotesVisible.Value)
                {
                    tablerowgroupFootnote.Rows.Clear();
                    return;
                }
            }
            else if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == (int)enumMIMEVIAStandardReports.AssignNetworkSiteCCGSaturationFlowRatesLaneFlowInputSummary).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumOutputReportFragments.AssignNetworkSiteCCGSaturationFlowRatesLaneFlowsFootnotes).FootnotesVisible)
            {
                // Same outcome as a hidden template fragment: an empty footnote table and an early
                // return.
                tablerowgroupFootnote.Rows.Clear();
                return;
            }

            // Cleared before repopulating, so each rebuild replaces the footnotes instead of
            // adding to them.
            tablerowgroupFootnote.Rows.Clear();

            // Footnotes 1 to 6 are added on every build where footnotes are shown, whether or not
            // any row refers to them. Keys 7 to 12 appear only when a lane added them above.
            for (int i = 1; i < 7; i++)
            {
                addFootnote(dict, i.ToString());
            }

            // Hands the collected number-to-text pairs to the base helper, which writes them into
            // the footnote row group.
            PopulateFootnotes(tablerowgroupFootnote, dict);
        }

        /// <summary>
        /// Adds the text for one footnote key to fnDict. For most keys the first call wins, and
        /// later calls with the same key do nothing.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, Output_lane outputlane = null)
        {
            // Keys 3 and 5 are removed and re-added each time, so their wording is worked out
            // again from the current network, not kept from an earlier call.
            if ((key.Equals("3") || key.Equals("5")) && fnDict.ContainsKey(key))
                fnDict.Remove(key);

            // For every other key, a repeat is ignored. With key 12 this means the first lane to
            // add it fixes the capacity factor shown in the footnote.
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "3":
                    // Chooses the 3a wording when any site has an existing movement class with
                    // Turn_veh_effect_option 2, and 3b otherwise. The test covers every site in
                    // the network group, not just the current lane.
                    if (NetworkCCG.SortedNetworkSites.Any(n => n.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2))))
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3a") as string);
                    else
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3b") as string);
                    break;
                case "5":
                    // Picks the 5b wording if any output lane at any site has Capacity_adj_flag 2,
                    // otherwise 5a. This calls GetNetworkSiteOutputset for every site and, like
                    // CreateDocumentContent, skips sites whose outputset
                    // is null.
                    if (NetworkCCG.SortedNetworkSites.Any(n => AssignScheme.GetNetworkSiteOutputset(n)?.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)) == true))
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5b") as string);
                    else
                        fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5a") as string);
                    break;
                // The lane-specific format applies only when a lane is supplied. A call for "12"
                // without a lane falls through to the default, unformatted resource text.
                case "12" when outputlane != null:
                    string Get;
                    Get = string.Format(TryFindResource("reportLaneSaturationFlowRatesFootnote_12") as string, outputlane.Lane.LaneApproach.Shortlane_capacity_factor);
                    fnDict.Add(key, Get);
                    break;
                default:
                    // Every other key maps straight to the resource named
                    // reportLaneSaturationFlowRatesFootnote_ followed by the key, for example
                    // reportLaneSaturationFlowRatesFootnote_7 for key "7".
                    fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
                    break;
            }
        }
        #endregion
    }
}
