/*
 * Builds a report table of lane saturation flow rates for every site in a network, followed by
 * footnotes, as WPF flow-document rows. The content is rebuilt from scratch when the network, the
 * user report template fragment, the signal timing output options or the leg order options change.
 * CreateDocumentContent walks sites, then legs in the user's chosen order, then lanes, then green
 * periods. It writes a header row for each site and each leg, and one row for each green period,
 * with the lane columns filled only on a lane's first row. Footnote keys are collected into a
 * sorted dictionary through addFootnote during the walk. If footnotes are visible, the fixed notes
 * 1 to 6 are added and the set goes to PopulateFootnotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {

    public partial class NetworkSiteCCGSaturationFlowsLaneFlowDoc : Controls.BaseNetworkCCGOutputFlowDocument {

        public NetworkSiteCCGSaturationFlowsLaneFlowDoc() {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers on the static settings events are removed before the base call and added again
        /// only for a non-null new network. Replacing one network with another therefore leaves
        /// exactly one subscription instead of stacking handlers that would rebuild the table
        /// several times per event.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {

            if (args.OldValue != null) {
                Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue == null) {
                return;
            }

            // Both settings events share one handler, because either change needs the whole table
            // rebuilt. A leg order change alters the leg sequence read inside
            // CreateDocumentContent.
            Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        /// <summary>
        /// A change of template fragment can change footnote visibility, so the content is rebuilt.
        /// This happens only once a network is set, because the build reads network data.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {

            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network == null) {
                return;
            }

            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole table. Leg order and reporting options are read fresh inside
        /// CreateDocumentContent, so nothing has to be passed in.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }


        protected override void CreateDocumentContent() {

            if (NetworkCCG.Network.NetworkOutput == null) {

                // Network not yet calculated, probably because of network errors
                return;
            }

            // Collects footnote keys for this build only. The string keys sort as text, so "12"
            // sorts before "2" in the dictionary itself.
            SortedDictionary<string, string> footnoteDict = new SortedDictionary<string, string>();


            // Calculate and populate table

            tablerowgroupLaneSaturationFlowRates.Rows.Clear();

            // A site without an output set is skipped completely, so it gets no header row either.
            foreach (SI.Data.NetworkSite site in NetworkCCG.SortedNetworkSites) {

                SI.Data.Outputset set = site.SiteOutputset;

                if (set == null) {
                    continue;
                }

                // Row for site name
                TableRow tempTable = new TableRow();
                // The site header cell spans every table column, so it stays correct if columns
                // are added in markup.
                TableCell tempTableCell = createSiteNameCell(site.Site);
                tempTableCell.ColumnSpan = tableLaneSaturationFlowRates.Columns.Count;
                tempTableCell.Padding = new Thickness(0, 3, 0, 3);
                tempTable.Cells.Add(tempTableCell);
                tablerowgroupLaneSaturationFlowRates.Rows.Add(tempTable);



                // Results per leg

                IEnumerable<SI.Data.Output_leg> sortedResults = set.SortedOutput_Legs_User_Settings(Classes.UserSettingsManager.Options_Interface.LegOrderInReports, Classes.UserSettingsManager.Options_Interface.StartingLegInReports, Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports);
                // The leg sequence comes from the user's leg order, starting leg and pairing
                // options, so the same network can list legs differently between builds.
                foreach (SI.Data.Output_leg leg in sortedResults) {

                    // A leg with no approach lanes gets no header row, which keeps empty legs out
                    // of the report.
                    if (leg.SortedOutputApproachLanes.Count() < 1) {
                        continue;
                    }

                    tempTable = new TableRow();
                    tempTable.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The leg label combines a resource looked up by the orientation's enum name
                    // with the leg's own name, giving "orientation: name".
                    tempTableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Leg.Name))));
                    tempTableCell.ColumnSpan = tableLaneSaturationFlowRates.Columns.Count;
                    tempTableCell.Padding = new Thickness(0, 3, 0, 3);
                    tempTable.Cells.Add(tempTableCell);
                    tablerowgroupLaneSaturationFlowRates.Rows.Add(tempTable);

                    // A 1-based lane position is compared with the lane count to find the leg's
                    // last lane, which must not get a divider.
                    int tempLaneno = 1;


                    // Lane detail rows
                    foreach (SI.Data.Output_lane lane in leg.SortedOutputApproachLanes) {

                        tempTable = new TableRow();

                        // Laneno is shown one higher, so an output lane with Laneno 0 appears as
                        // lane 1 through the resource format string.
                        string tempLane = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, lane.Laneno + 1);
                        SI.Data.Lane laneProps = lane.Lane;

                        // Add lane configuration to lane label
                        switch (laneProps.Configuration) {
                            // Configuration 1 labels the lane with Segment0's id. Configuration 4
                            // shows a Segment1 to Segment2 range, using ".." for whichever end is
                            // empty. For example, Segment1 "A" with an empty Segment2 gives "
                            // (A-..)". Any other configuration uses Segment1's id. An empty id
                            // adds nothing.
                            case 1:
                                if (!string.IsNullOrEmpty(laneProps.Segment0.Display_id)) {
                                    tempLane += " (" + laneProps.Segment0.Display_id + ")";
                                }
                                break;
                            case 4:
                                if (!string.IsNullOrEmpty(laneProps.Segment1.Display_id) && !string.IsNullOrEmpty(laneProps.Segment2.Display_id)) {
                                    tempLane += " (" + laneProps.Segment1.Display_id + "-" + laneProps.Segment2.Display_id + ")";
                                } else if (!string.IsNullOrEmpty(laneProps.Segment1.Display_id)) {
                                    tempLane += " (" + laneProps.Segment1.Display_id + "-..)";
                                } else if (!string.IsNullOrEmpty(laneProps.Segment2.Display_id)) {
                                    tempLane += "(..-" + laneProps.Segment2.Display_id + ")";
                                }
                                break;
                            default:
                                if (!string.IsNullOrEmpty(laneProps.Segment1.Display_id)) {
                                    tempLane += " (" + laneProps.Segment1.Display_id + ")";
                                }
                                break;
                        }

                        // The last row of a lane gets a divider, except for the last lane of the leg
                        bool tempLastLane = tempLaneno == leg.SortedOutputApproachLanes.Count();

                        // Two row layouts follow. When saturation flow estimation is not applied,
                        // a fixed message replaces the adjustment factor columns. Otherwise each
                        // factor is printed. Both layouts end with the same per-green-period
                        // columns.
                        if (!laneProps.LaneApproach.Is_satn_flow_estimation_applied) {

                            // Rows for lane with saturation flow not estimated, one per green period
                            for (int counter2 = 1; counter2 <= lane.Green_periods; counter2++) {

                                // The divider goes only on a lane's final green-period row. For a
                                // lane with 2 green periods that is not the leg's last lane, row 1
                                // is plain and row 2 has a divider. For the leg's last lane, no
                                // row gets one. A lane with 0 green periods adds no rows.
                                bool tempDivider = counter2 == lane.Green_periods && !tempLastLane;

                                // Only the first green-period row carries the lane label and
                                // lane-level values. The divider and plain branches add the same
                                // cell sequence so the columns line up.
                                if (counter2 == 1) {
                                    if (tempDivider) {
                                        tempTable.Cells.Add(createDividerCell(tempLane, TextAlignment.Left, false));
                                        tempTable.Cells.Add(createDividerCell(laneProps.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("User Specified No Saturation Flow Estimation", 6));
                                        tempTable.Cells.Add(createDividerCell(lane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueAndSuperscriptWithDividerCell("", "", TextAlignment.Center));
                                        tempTable.Cells.Add(createDividerCell(lane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    } else {
                                        tempTable.Cells.Add(createValueCell(tempLane, TextAlignment.Left, false));
                                        tempTable.Cells.Add(createValueCell(laneProps.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("User Specified No Saturation Flow Estimation", 6));
                                        tempTable.Cells.Add(createValueCell(lane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCellWithSuperScript("", "", TextAlignment.Center));
                                        tempTable.Cells.Add(createValueCell(lane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                } else {
                                    // Subsequent green periods leave the lane columns blank
                                    for (int b = 0; b < 14; b++) {
                                        // Blank cells keep the per-period values under their own
                                        // headers. The count of 14 matches the lane-level cells
                                        // the estimated branch writes on its first row: 11 before
                                        // the footnote check and 3 after it.
                                        tempTable.Cells.Add(tempDivider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                }

                                // The green period record is matched by its period number rather
                                // than by list position, so the order of Output_lane_greenperiods
                                // does not matter.
                                SI.Data.Output_lane_greenperiod og = lane.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter2);

                                if (tempDivider) {
                                    tempTable.Cells.Add(createDividerCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                } else {
                                    tempTable.Cells.Add(createValueCell(counter2.ToString(), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell(og.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell(og.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    // The first period's reduced flow uses the superscript-style
                                    // overload. Later periods use the bool overload, per the
                                    // existing note, so only the lane's first value keeps the
                                    // default weight. Divider rows always use the
                                    // superscript-style overload.
                                    if (counter2 == 1) {
                                        tempTable.Cells.Add(createValueCell(og.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    } else {
                                        tempTable.Cells.Add(createValueCell(og.Satflow_reduced.ToString("F0"), false)); // not bold, so special bool indicator
                                    }
                                    tempTable.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                }

                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tempTable);
                                tempTable = new TableRow();
                            }

                        } else {

                            // Input saturation flows are estimated, one row per green period
                            for (int counter = 1; counter <= lane.Green_periods; counter++) {

                                // Same divider rule as the other layout: only the final
                                // green-period row of a lane that is not the leg's last lane.
                                bool tempDivider = counter == lane.Green_periods && !tempLastLane;

                                if (counter == 1) {

                                    if (tempDivider) {
                                        tempTable.Cells.Add(createDividerCell(tempLane, TextAlignment.Left, false));
                                        tempTable.Cells.Add(createDividerCell(laneProps.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        // The area type factor comes from the leg, not the lane,
                                        // so every lane of a leg shows the same value. Factors
                                        // print with three decimals and flows with none.
                                        tempTable.Cells.Add(createDividerCell(leg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell(lane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    } else {
                                        tempTable.Cells.Add(createValueCell(tempLane, TextAlignment.Left, false));
                                        tempTable.Cells.Add(createValueCell(laneProps.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(leg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell(lane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    // Footnote 7 for traffic flow when turning vehicle effects are applied
                                    string tempFn2 = "";

                                    // Footnote 7 applies when any approach of this lane has an
                                    // existing movement with a possible and existing class whose
                                    // turn vehicle effect option is 2. It is checked only on the
                                    // lane's first row, where the traffic flow factor appears.
                                    if (laneProps.Lane_approaches.Any(a => a.SortedExistingLaneApproachMovements.Any(m => m.MovementVehOD.ExistingMovVehODMCs.Any(n => n.IsPossibleAndExisting && n.Turn_veh_effect_option == 2)))) {
                                        tempFn2 = "7";
                                        addFootnote(footnoteDict, tempFn2);
                                    }

                                    if (tempDivider) {
                                        tempTable.Cells.Add(createValueAndSuperscriptWithDividerCell(lane.Adjfactor_trafficflow.ToString("F3"), tempFn2, TextAlignment.Center));
                                        tempTable.Cells.Add(createDividerCell(lane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    } else {
                                        tempTable.Cells.Add(createValueCellWithSuperScript(lane.Adjfactor_trafficflow.ToString("F3"), tempFn2, TextAlignment.Center));
                                        tempTable.Cells.Add(createValueCell(lane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                        tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                } else {
                                    // Subsequent green periods leave the lane columns blank
                                    for (int b = 0; b < 14; b++) {
                                        tempTable.Cells.Add(tempDivider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                }

                                // Looked up by period number, as in the other layout.
                                SI.Data.Output_lane_greenperiod og = lane.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter);

                                if (tempDivider) {
                                    tempTable.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                } else {
                                    tempTable.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell(og.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell(og.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // apply short lane factor adjustment
                                string tempFn = "";

                                // The short lane footnote is chosen per green period. It is
                                // entered when this period has a short lane effect, or the
                                // approach's short lane capacity option is 1. Precedence runs as
                                // follows: option 2 gives "12", option 1 gives "11", capacity flag
                                // 2 gives "10", flag 1 or 3 gives "9", and anything else gives
                                // "8". For example, a short lane effect with option 0 and flag 3
                                // gives "9". Option 2 is reached only through Shortlane_effect.
                                if (og.Shortlane_effect || laneProps.LaneApproach.Shortlane_capacity_option == 1) {
                                    if (laneProps.LaneApproach.Shortlane_capacity_option == 2) {
                                        tempFn = "12";
                                    } else if (laneProps.LaneApproach.Shortlane_capacity_option == 1) {
                                        tempFn = "11";
                                    } else if (lane.Capacity_adj_flag == 2) {
                                        tempFn = "10";
                                    } else if (lane.Capacity_adj_flag == 1 || lane.Capacity_adj_flag == 3) {
                                        tempFn = "9";
                                    } else {
                                        tempFn = "8";
                                    }
                                    // The lane is passed so that footnote 12 can include its
                                    // approach's short lane capacity factor.
                                    addFootnote(footnoteDict, tempFn, lane);
                                }

                                if (tempDivider) {
                                    tempTable.Cells.Add(createDividerCell(og.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tempTable.Cells.Add(createSuperscriptWithDividerCell(tempFn, TextAlignment.Left));
                                } else {
                                    if (counter == 1) {
                                        tempTable.Cells.Add(createValueCell(og.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    } else {
                                        tempTable.Cells.Add(createValueCell(og.Satflow_reduced.ToString("F0"), false)); // not bold, so special bool indicator
                                    }
                                    tempTable.Cells.Add(createSuperscriptCell(tempFn, TextAlignment.Left));
                                }

                                tablerowgroupLaneSaturationFlowRates.Rows.Add(tempTable);
                                tempTable = new TableRow();
                            }
                        }

                        tempLaneno = tempLaneno + 1;
                    }

                }
            }

            // Padding is applied once, after every row exists, so it reaches the header, leg and
            // lane rows alike.
            applyRowLeftRightPadding(tablerowgroupLaneSaturationFlowRates);


            // POPULATE FOOTNOTES
            bool tempFootnotesVisible;

            // A user report template's setting takes precedence. Without one, visibility comes
            // from the standard report settings, found by report and fragment IDs.
            if (UserRepTemplateReportFragment != null) {
                tempFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            } else {
                tempFootnotesVisible = Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11401).FootnotesVisible;
            }

            // The old footnote rows are cleared before the visibility check, so hiding footnotes
            // also removes those left by an earlier build.
            tablerowgroupFootnote.Rows.Clear();

            if (!tempFootnotesVisible) {
                return;
            }

            // Notes 1 to 6 are added on every visible build. Notes 7 to 12 appear only when a lane
            // triggered them during the walk.
            for (int i = 1; i < 7; i++) {
                addFootnote(footnoteDict, i.ToString());
            }

            PopulateFootnotes(tablerowgroupFootnote, footnoteDict);
        }


        /// <summary>
        /// Adds a footnote text under a key, unless the key is already present, so the first text
        /// stored for a key is kept. Keys 3 and 5 are the exception: they are removed first, so
        /// their network-wide text is always recomputed. For key 12, the factor text therefore
        /// comes from the first lane that triggered it.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, SI.Data.Output_lane outputlane = null) {

            // Footnotes 3 and 5 depend on the network and are always refreshed
            if (key.Equals("3") || key.Equals("5")) {
                if (fnDict.ContainsKey(key)) {
                    fnDict.Remove(key);
                }
            }

            if (fnDict.ContainsKey(key)) {
                return;
            }

            // Note 3's wording depends on whether any movement class at any site has turn vehicle
            // effect option 2. Unlike footnote 7, this check does not filter on
            // IsPossibleAndExisting.
            if (key.Equals("3")) {
                if (NetworkCCG.SortedNetworkSites.Any(n => n.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))) {
                    fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3a") as string);
                } else {
                    fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_3b") as string);
                }
            } else if (key.Equals("5")) {
                // Note 5's wording depends on whether any output lane in any site has capacity
                // adjustment flag 2. The null-conditional together with "== true" counts a site
                // without an output set as false.
                if (NetworkCCG.SortedNetworkSites.Any(n => n.SiteOutputset?.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)) == true)) {
                    fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5b") as string);
                } else {
                    fnDict.Add(key, TryFindResource("reportLaneSaturationFlowRatesFootnote_5a") as string);
                }
            } else if (key.Equals("12") && outputlane != null) {
                // The lane's short lane capacity factor is placed into the resource's format
                // string.
                string tempFnDict = string.Format(TryFindResource("reportLaneSaturationFlowRatesFootnote_12") as string, outputlane.Lane.LaneApproach.Shortlane_capacity_factor);
                fnDict.Add(key, tempFnDict);
            } else {
                // Every other key maps straight to a resource name. For example, "8" reads
                // reportLaneSaturationFlowRatesFootnote_8. Key 12 without a lane also lands here.
                fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
            }
        }
    }

}
