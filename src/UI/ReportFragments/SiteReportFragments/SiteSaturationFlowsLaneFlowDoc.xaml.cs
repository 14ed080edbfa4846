/*
 * Builds a WPF flow-document table of lane saturation flow rates for the current site output,
 * along with its footnotes. Legs are taken in the user's configured report order, and each leg
 * with lanes gets a full-width header row. Each of that leg's lanes then gets one row per green
 * period. Every rebuild goes through GenerateOrUpdateReport, which clears the table rows and the
 * shared footnote dictionary fnDict and regenerates everything. That rebuild runs when the content
 * is created, when the template fragment properties change, and when the signal timing output or
 * leg order options change. While rows are built, footnote keys are collected in fnDict; the
 * standard keys 1 to 6 are added afterwards, and the whole set is handed to PopulateFootnotes.
 */
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;
using System.Windows;
using System;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Collections.Generic;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSaturationFlowsLaneFlowDoc.xaml
    /// </summary>
    public partial class SiteSaturationFlowsLaneFlowDoc : BaseSiteOutputFlowDocument
    {
        //Define a dictionary of footnotes
        SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

        public SiteSaturationFlowsLaneFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the options-changed subscriptions along with the site. Handlers are removed while
        /// the old site is still set and re-added once a new one is set, so swapping one site for
        /// another leaves one subscription per event instead of stacking duplicates. Both the
        /// signal timing and the leg order events are routed to the same handler because either one
        /// can change the table.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            //Unregister old OutputSite's User Settings Changed event handlers
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            // The base handling runs between the unsubscribe and the subscribe, so no handler of
            // this class is attached while the base class takes in the new site.
            base.SitePropertyChanged(args);

            //Register new OutputSite's User Settings Changed event handlers
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild reads Outputset and the site's legs and lanes, so it is skipped until a
            // site is present.
            if (Site != null)
            {
                //Something in the UserReportTemplateReportFragmentProperties has changed, recreate the report
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Leg order and signal timing output options both lead to a full rebuild, because leg
        /// ordering and row content are decided only inside GenerateOrUpdateReport.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            GenerateOrUpdateReport();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            GenerateOrUpdateReport();
        }

        /// <summary>
        /// Content creation from the base class uses the same full rebuild as the change handlers,
        /// so the first render and any refresh produce identical tables.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            GenerateOrUpdateReport();
        }

        /// <summary>
        /// Rebuilds the whole report rather than patching it. Each row has 21 cells: 14 lane
        /// columns, then 5 green-period columns, then the reduced flow value and its superscript
        /// cell. Only the first row of a lane fills the lane columns; later green periods leave
        /// them blank. The last row of a lane uses divider cells unless it belongs to the last lane
        /// of the leg.
        /// </summary>
        private void GenerateOrUpdateReport()
        {
            // Starting each build with an empty dictionary matters because addFootnote ignores
            // keys that are already present. Without clearing, footnotes collected for a previous
            // site or earlier settings would stay listed.
            fnDict.Clear();

            //Empty the table - delete any rows (note: we could delete bindings first if there were any)
            tablerowgroupLaneSaturationFlowRates.Rows.Clear();

            // The leg order, starting leg and pairing options from the user's interface settings
            // decide the sequence of the leg sections.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg without approach lanes produces neither a header row nor lane rows.
                if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                // If the brush resource is missing, TryFindResource returns null and the header
                // row keeps the default background.
                TableRow tRow = new TableRow() { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };

                // The header text is the localized orientation label, looked up by prefixing the
                // orientation enum name, then a colon and the leg name. ColumnSpan is the table's
                // column count, so a single cell covers the whole row.
                TableCell cell = new TableCell(new Paragraph(new Run(
                    string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name)))) 
                    { Padding = new Thickness(0, 3, 0, 3), ColumnSpan=tableLaneSaturationFlowRates.Columns.Count};

                tRow.Cells.Add(cell);

                tablerowgroupLaneSaturationFlowRates.Rows.Add(tRow);

                // One-based position of the current lane within the leg. It is compared against
                // the lane count to find the last lane, which gets no divider.
                int laneRow = 1;

                foreach (Output_lane outputlane in outputleg.SortedOutputApproachLanes)
                {
                    var lane = outputlane.Lane;

                    bool hasShortlaneasLaneorSharedLane_Concurrent = false;

                    // Laneno is zero-based and is shown one-based: Laneno 0 fills the format
                    // placeholder with 1.
                    string displayLaneandNum = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, outputlane.Laneno+1);

                    //Add the segment ids to the lane label
                    if (lane.Configuration == 4)
                    {
                        // For configuration 4, the two segment ids are shown as a range, and a
                        // missing end is written as "..". For example, Segment1 "A" with Segment2
                        // "B" gives " (A-B)", and with Segment2 empty it gives " (A-..)". No
                        // suffix is added when both ids are empty.
                        if (!string.IsNullOrEmpty(lane.Segment1.Display_id) || !string.IsNullOrEmpty(lane.Segment2.Display_id))
                        {
                            if (string.IsNullOrEmpty(lane.Segment2.Display_id))
                                displayLaneandNum = string.Concat(displayLaneandNum, " (", lane.Segment1.Display_id, "-..)");
                            else if (string.IsNullOrEmpty(lane.Segment1.Display_id))
                                displayLaneandNum = string.Concat(displayLaneandNum, "(..-", lane.Segment2.Display_id, ")");
                            else
                                displayLaneandNum = string.Concat(displayLaneandNum, " (", lane.Segment1.Display_id, "-", lane.Segment2.Display_id, ")");
                        }
                    }
                    else if (lane.Configuration == 1)
                    {
                        // Configuration 1 labels the lane with Segment0's id. All other
                        // configurations use Segment1's id.
                        if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            displayLaneandNum = string.Concat(displayLaneandNum, " (", lane.Segment0.Display_id, ")");
                    }
                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                    {
                        displayLaneandNum = string.Concat(displayLaneandNum, " (", lane.Segment1.Display_id, ")");
                    }

                    // Decides whether the first row of the lane lists the individual adjustment
                    // factors or a single message in their place.
                    bool estimationApplied = lane.LaneApproach.Is_satn_flow_estimation_applied;

                    // Count() is evaluated again for each lane. It must match the final laneRow
                    // value, so laneRow has to be incremented exactly once per lane.
                    bool isLastLane = laneRow == outputleg.SortedOutputApproachLanes.Count();

                    // Each green period from 1 to Green_periods gets its own row. A lane with zero
                    // green periods adds no rows, but laneRow still advances for it.
                    for (int counter = 1; counter <= outputlane.Green_periods; counter++)
                    {
                        TableRow tRow2 = new TableRow();

                        //The last row of a lane gets a divider, except for the last lane of the leg
                        bool useDivider = counter == outputlane.Green_periods && !isLastLane;

                        // This branch adds exactly 14 cells: the label, the basic flow, the six
                        // factors from area type through flow scale, the basic and adjusted flows,
                        // the traffic flow factor, and blank spacer cells. The blank-row loop
                        // below depends on this count of 14.
                        if (counter == 1 && estimationApplied)
                        {
                            string trafficFlowSuperscript = "";
                            // Footnote 7 is attached to the traffic flow factor when any existing,
                            // possible vehicle movement class on any of the lane's approaches has
                            // turn vehicle effect option 2. Otherwise the superscript stays empty.
                            if (hasTurnVehicleEffect(lane))
                            {
                                trafficFlowSuperscript = "7";
                                addFootnote(fnDict, trafficFlowSuperscript);
                            }

                            // The divider and plain branches add the same values in the same
                            // order. Only the cell factory differs, so any column change has to be
                            // made in both branches.
                            if (useDivider)
                            {
                                tRow2.Cells.Add(createDividerCell(displayLaneandNum, TextAlignment.Left, hasShortlaneasLaneorSharedLane_Concurrent));
                                tRow2.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueAndSuperscriptWithDividerCell(outputlane.Adjfactor_trafficflow.ToString("F3"), trafficFlowSuperscript, TextAlignment.Center));
                                tRow2.Cells.Add(createDividerCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tRow2.Cells.Add(createValueCell(displayLaneandNum, TextAlignment.Left, hasShortlaneasLaneorSharedLane_Concurrent));
                                tRow2.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputleg.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCellWithSuperScript(outputlane.Adjfactor_trafficflow.ToString("F3"), trafficFlowSuperscript, TextAlignment.Center));
                                tRow2.Cells.Add(createValueCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else if (counter == 1)
                        {
                            // Without estimation, one message cell takes the place of the six
                            // factor cells of the estimated branch. The basic, basic and adjusted
                            // flow values are still shown, and the traffic flow cell is left
                            // blank.
                            if (useDivider)
                            {
                                tRow2.Cells.Add(createDividerCell(displayLaneandNum, TextAlignment.Left, hasShortlaneasLaneorSharedLane_Concurrent));
                                tRow2.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                // This message is a literal string, unlike the other labels, which
                                // come from resources.
                                tRow2.Cells.Add(createDividerCell("User Specified No Saturation Flow Estimation", 6));
                                tRow2.Cells.Add(createDividerCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueAndSuperscriptWithDividerCell("", "", TextAlignment.Center));
                                tRow2.Cells.Add(createDividerCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tRow2.Cells.Add(createValueCell(displayLaneandNum, TextAlignment.Left, hasShortlaneasLaneorSharedLane_Concurrent));
                                tRow2.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("User Specified No Saturation Flow Estimation", 6));
                                tRow2.Cells.Add(createValueCell(outputlane.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCellWithSuperScript("", "", TextAlignment.Center));
                                tRow2.Cells.Add(createValueCell(outputlane.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else
                        {
                            //Following green periods leave the lane columns empty
                            for (int i = 0; i < 14; i++)
                            {
                                // Later green periods repeat none of the lane-level values. The 14
                                // blank cells keep the green-period columns aligned with the first
                                // row.
                                if (useDivider)
                                    tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                else
                                    tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                        }

                        //Need to get the one which has a greenperiodnumber==counter
                        var olgp = outputlane.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter);

                        // This assumes that each green period from 1 to Green_periods has a
                        // matching entry. If none matches, olgp is null and the property reads
                        // below throw a NullReferenceException.
                        if (useDivider)
                        {
                            tRow2.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createDividerCell(olgp.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createDividerCell(olgp.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            tRow2.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createValueCell(olgp.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createValueCell(olgp.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        }

                        // Holds the short lane footnote key for this green period. An empty string
                        // means the superscript cell stays blank.
                        string sSuperscript83 = "";

                        // A short lane footnote is given only when estimation is applied and
                        // either this green period has a short lane effect or the approach's short
                        // lane capacity option is 1. The lane is passed along so that footnote 12
                        // can include its capacity factor.
                        if (estimationApplied && (olgp.Shortlane_effect || lane.LaneApproach.Shortlane_capacity_option == 1))
                        {
                            sSuperscript83 = getShortLaneFootnoteKey(outputlane);
                            addFootnote(fnDict, sSuperscript83, outputlane);
                        }

                        //Create the reduced saturation flow cell
                        if (useDivider)
                        {
                            // The reduced flow cell is built three ways: with a divider on a
                            // lane's last row, with the superscript-style overload on its first
                            // row, and with the boolean overload on any other row.
                            tRow2.Cells.Add(createDividerCell(olgp.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createSuperscriptWithDividerCell(sSuperscript83, TextAlignment.Left));
                        }
                        else if (counter == 1)
                        {
                            tRow2.Cells.Add(createValueCell(olgp.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tRow2.Cells.Add(createSuperscriptCell(sSuperscript83, TextAlignment.Left));
                        }
                        else
                        {
                            tRow2.Cells.Add(createValueCell(olgp.Satflow_reduced.ToString("F0"), false));
                            tRow2.Cells.Add(createSuperscriptCell(sSuperscript83, TextAlignment.Left));
                        }

                        tablerowgroupLaneSaturationFlowRates.Rows.Add(tRow2);
                    }

                    // Incremented after all of the lane's rows are added, so the next lane's
                    // isLastLane check uses the correct one-based position.
                    laneRow++;
                }
            }

            //Force the section to reapply required padding
            applyRowLeftRightPadding(tablerowgroupLaneSaturationFlowRates);

            bool footnotesVisible;
            // A template fragment, when attached, decides footnote visibility, and its nullable
            // flag must have a value. Otherwise the standard report settings are searched by
            // report id and then fragment id, and both lookups must find an entry.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11401).FootnotesVisible;

            // Footnote rows are cleared before the visibility check, so hiding footnotes also
            // removes any shown by an earlier build.
            tablerowgroupFootnote.Rows.Clear();

            // When footnotes are hidden, the keys collected during row building stay in fnDict but
            // are not rendered.
            if (!footnotesVisible) return;

            //The standard footnotes are always listed
            for (int footnoteNo = 1; footnoteNo < 7; footnoteNo++)
            {
                // Adds the standard footnotes 1 to 6. Keys 3 and 5 pick their wording from
                // site-wide conditions inside addFootnote.
                addFootnote(fnDict, footnoteNo.ToString());
            }

            // fnDict enumerates in string order, not numeric order, so a build holding keys 1 to
            // 12 lists "1", "10", "11", "12", "2", and so on.
            PopulateFootnotes(tablerowgroupFootnote, fnDict);
        }

        private static bool hasTurnVehicleEffect(Lane lane)
        {
            // Returns true when any of the lane's approaches has an existing movement with a
            // vehicle movement class that is both possible and existing and uses turn vehicle
            // effect option 2.
            return lane.Lane_approaches.Any(i => i.SortedExistingLaneApproachMovements.Any(m => m.MovementVehOD.ExistingMovVehODMCs.Any(n => n.IsPossibleAndExisting && n.Turn_veh_effect_option == 2)));
        }

        /// <summary>
        /// Maps a lane to one short lane footnote key. The approach's short lane capacity option is
        /// checked first (2 gives "12", 1 gives "11"), then the lane's capacity adjustment flag (2
        /// gives "10", 1 or 3 gives "9"), and anything else gives "8". For example, option 0 with
        /// flag 3 returns "9", while option 1 returns "11" whatever the flag.
        /// </summary>
        private static string getShortLaneFootnoteKey(Output_lane outputlane)
        {
            if (outputlane.Lane.LaneApproach.Shortlane_capacity_option == 2) return "12";
            if (outputlane.Lane.LaneApproach.Shortlane_capacity_option == 1) return "11";
            if (outputlane.Capacity_adj_flag == 2) return "10";
            if (outputlane.Capacity_adj_flag == 1 || outputlane.Capacity_adj_flag == 3) return "9";
            return "8";
        }

        /// <summary>
        /// Stores footnote text under its key, at most once per key. Most keys take their text from
        /// the resource named by the key. Keys 3 and 5 choose between two resource variants, and
        /// key 12 formats the lane's short lane capacity factor into its text. A missing resource
        /// stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, Output_lane outputlane = null)
        {
            //Footnotes 3 and 5 are always rebuilt
            if (key == "3" || key == "5")
            {
                // Any existing entry for 3 or 5 is removed first, so their variant is chosen again
                // from the current site and output state instead of being kept.
                if (fnDict.ContainsKey(key)) fnDict.Remove(key);
            }

            // Later requests for a key already present are ignored. For key 12, the capacity
            // factor of the first lane that needs it is the one shown in the text.
            if (fnDict.ContainsKey(key)) return;

            switch (key)
            {
                case "3":
                    // Variant a is used when any existing movement vehicle OD on the site has a
                    // movement class with turn vehicle effect option 2, otherwise variant b.
                    // Unlike hasTurnVehicleEffect, this check does not require the class to be
                    // possible and existing.
                    if (Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3a", key)) as string);

                    else fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3b", key)) as string);
                    return;

                case "5":
                    // Variant b is used when any output lane in any output leg has capacity
                    // adjustment flag 2, otherwise variant a.
                    if (Outputset.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5b", key)) as string);

                    else fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5a", key)) as string);
                    return;
                    
                case "12":
                    if(outputlane != null)
                    {
                        string footnoteText = string.Format(TryFindResource("reportLaneSaturationFlowRatesFootnote_12") as string, outputlane.Lane.LaneApproach.Shortlane_capacity_factor);
                        fnDict.Add(key, footnoteText);
                        return;
                    }
                    // Without a lane there is no factor to format, so key 12 falls through to the
                    // plain resource lookup below.
                    break;
            }

            // Generic case: the key is appended to the shared resource prefix, so key "8" looks up
            // reportLaneSaturationFlowRatesFootnote_8.
            fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
        }
    }
}
