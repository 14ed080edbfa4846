/*
 * Builds a network site report section as a WPF flow document: a table of lane saturation flows
 * followed by a footnote table. CreateDocumentContent walks the site's output legs in the user's
 * chosen leg order, writing one header row per leg and one row per green period of each approach
 * lane. While the rows are built, footnote keys are collected in one sorted dictionary shared with
 * addTurningVehicleFootnote, addShortLaneFootnote and addFootnote; that dictionary is rendered at
 * the end. The content is rebuilt when the network is set or replaced, when the user report
 * template fragment is evaluated, and when leg order or signal timing output settings change.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Network Site Saturation flows (lane flows) report
    /// </summary>
    public partial class NetworkSiteSaturationFlowsLaneFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteSaturationFlowsLaneFlowDoc()
        {
            InitializeComponent();                                              // Initialise component
        }

        #region Event handler overrides
        /// <summary>
        /// Moves the settings subscriptions from the old network to the new one. Removing the
        /// handlers before the base call and adding them after means a switch from one non-null
        /// network to another leaves exactly one subscription per event instead of stacking
        /// duplicates. Both events go to the same handler, so any change to leg order or signal
        /// timing output options rebuilds the whole table.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
        }

        /// <summary>
        /// The base class processes the new option first; this override then copies the option's
        /// brush and paragraph style from the base helpers onto the section's title row and
        /// paragraph.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);                         // Use base method

            trSatFlows.Background = GetSiteOutputOptionBrush();                 // Get brush
            paraSatFlows.Style = GetSiteOutputOptionParaStyle();                // Get paragraph style
        }

        /// <summary>
        /// The content is built only once a network is present, because CreateDocumentContent reads
        /// NetworkSite and its output set straight away.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);         // Use base method

            // The following must only be evaluated after the UserRepTemplateReportFragment property has been evaluated
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Shared handler for both settings events; it rebuilds the table from scratch, so the new
        /// leg order or output options are fully applied.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();                                            // Create document content
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();                                            // Create document content
        }

        /// <summary>
        /// Content builder for networksite report
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without an output set the method returns before clearing anything, so rows from an
            // earlier build remain on screen.
            Outputset Outputset = NetworkSite.SiteOutputset;                    // Output set for site
            if (Outputset == null) return;                                      // Return if output set not found
            // Collects footnote texts by key while rows are built; keys compare as strings, so in
            // this dictionary "10", "11" and "12" sort before "2".
            SortedDictionary<string, string> FootnoteDictionary = new SortedDictionary<string, string>();
            // The row group is cleared before rebuilding because every trigger calls this method
            // again on the same table.
            tablerowgroupLaneSaturationFlowRates.Rows.Clear();                  // Clear content

            // Legs come in the order chosen in the user's interface options: leg order, starting
            // leg and whether legs are paired.
            foreach (Output_leg or in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor lane rows.
                if (or.SortedOutputApproachLanes.Count() < 1) continue;        // No approach lanes to report for this leg

                // Leg header row: it spans every column of the table and shows the localized
                // orientation, looked up as "enumLegOrientation_" plus the orientation name, then
                // the leg name.
                TableRow SaturationFlowsLegRow = new TableRow();
                SaturationFlowsLegRow.Background = (TryFindResource("outputReportBrushTableRowAlternBackground") as Brush);
                SaturationFlowsLegRow.Cells.Add(
                    new TableCell(
                        new Paragraph(
                            new Run(
                                string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + or.Orientation.ToString()), or.Leg.Name)
                                )
                            )
                        ) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableLaneSaturationFlowRates.Columns.Count });
                tablerowgroupLaneSaturationFlowRates.Rows.Add(SaturationFlowsLegRow);

                // One-based position of the lane within the leg, used only to find the leg's last
                // lane for the divider rule; it is separate from the lane number shown in the
                // label.
                int LaneNo = 1;
                foreach (Output_lane ol in or.SortedOutputApproachLanes)
                {
                    bool ShortLaneEffectInLane = false;
                    TableRow SaturationFlowsLaneRow = new TableRow();
                    // The label comes from a resource format with the zero-based Laneno plus one,
                    // so Laneno 0 is shown as lane 1.
                    string laneNoWithSegDispIDs = String.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, ol.Laneno + 1);
                    Lane lane = ol.Lane;

                    #region Segment display IDs
                    // Segment display IDs are appended to the label. Configuration 4 shows both
                    // Segment1 and Segment2 and writes ".." for a missing one: Segment1 "3" with
                    // an empty Segment2 gives " (3-..)". Configuration 1 uses Segment0, and every
                    // other configuration uses Segment1. Nothing is appended when the IDs that
                    // apply are empty.
                    if (lane.Configuration == 4)
                    {
                        bool hasSegment1ID = !string.IsNullOrEmpty(lane.Segment1.Display_id);
                        bool hasSegment2ID = !string.IsNullOrEmpty(lane.Segment2.Display_id);
                        if (hasSegment1ID && hasSegment2ID)
                            laneNoWithSegDispIDs += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
                        else if (hasSegment1ID)
                            laneNoWithSegDispIDs += " (" + lane.Segment1.Display_id + "-..)";
                        else if (hasSegment2ID)
                            laneNoWithSegDispIDs += " (..-" + lane.Segment2.Display_id + ")";
                    }
                    else if (lane.Configuration == 1)
                    {
                        if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
                            laneNoWithSegDispIDs += " (" + lane.Segment0.Display_id + ")";
                    }
                    else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
                    {
                        laneNoWithSegDispIDs += " (" + lane.Segment1.Display_id + ")";
                    }
                    #endregion

                    // This flag decides two things: whether the six adjustment factor cells or a
                    // single message cell are written, and whether short lane footnotes are
                    // collected for the green periods.
                    bool satnFlowEstimationApplied = lane.LaneApproach.Is_satn_flow_estimation_applied;

                    // Each green period of the lane gets its own row, numbered from 1; a lane with
                    // zero green periods produces no rows at all.
                    int counter = 1;
                    while (counter <= ol.Green_periods)
                    {
                        // A divider line is drawn below the last green period of a lane, except for the last lane of the leg
                        bool withDivider = counter == ol.Green_periods && LaneNo != or.SortedOutputApproachLanes.Count();

                        #region Lane satn and sat flow
                        // Only the first green period row carries the lane-level columns. For a
                        // lane with 3 green periods that is the second of four lanes, row 1 holds
                        // the lane values, rows 2 and 3 hold blanks, and only row 3 uses divider
                        // cells.
                        if (counter == 1)
                        {
                            // The divider branch and the value branch write the same sequence of
                            // lane-level cells, 14 columns in all, and differ only in the cell
                            // builders. A change to one branch must be made in the other and in
                            // the 14-cell blank loop below, or the columns will shift.
                            if (withDivider)
                            {
                                SaturationFlowsLaneRow.Cells.Add(createDividerCell(laneNoWithSegDispIDs, TextAlignment.Left, ShortLaneEffectInLane));
                                SaturationFlowsLaneRow.Cells.Add(createDividerCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                if (satnFlowEstimationApplied)
                                {
                                    // The six factor cells, from area type through flow scale,
                                    // fill columns 4 to 9. The area type factor belongs to the leg
                                    // and the others to the output lane.
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(or.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    // Returns "7" when a turning vehicle effect applies to this
                                    // lane, otherwise an empty string; the result becomes the
                                    // superscript on the traffic flow factor.
                                    string tempSuperSTrafficFlow = addTurningVehicleFootnote(FootnoteDictionary, ol);
                                    SaturationFlowsLaneRow.Cells.Add(createValueAndSuperscriptWithDividerCell(ol.Adjfactor_trafficflow.ToString("F3"), tempSuperSTrafficFlow, TextAlignment.Center));
                                }
                                else
                                {
                                    // With estimation off, a single message cell is created with 6
                                    // passed, taking the place of the six factor cells so the
                                    // later columns stay aligned.
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell("User Specified No Saturation Flow Estimation", 6));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    // An empty value and an empty superscript keep this cell in
                                    // the same column as the traffic flow factor in the estimation
                                    // branch.
                                    SaturationFlowsLaneRow.Cells.Add(createValueAndSuperscriptWithDividerCell("", "", TextAlignment.Center));
                                }
                                // Adjusted basic saturation flow followed by a blank spacer cell;
                                // these are the last two of the 14 lane-level columns.
                                SaturationFlowsLaneRow.Cells.Add(createDividerCell(ol.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                // Same cells as the divider branch above, using value cells for
                                // rows that are not the last green period of a non-final lane.
                                SaturationFlowsLaneRow.Cells.Add(createValueCell(laneNoWithSegDispIDs, TextAlignment.Left, ShortLaneEffectInLane));
                                SaturationFlowsLaneRow.Cells.Add(createValueCell(lane.LaneApproach.Basic_saturation_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                if (satnFlowEstimationApplied)
                                {
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(or.Leg.Area_type_factor.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Adjfactor_lanewidth.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Adjfactor_grade.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Adjfactor_parking.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Adjfactor_buses.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Adjfactor_flowscale.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    // The footnote key is added to the shared dictionary here as
                                    // well, so footnote 7 appears whichever branch the lane takes.
                                    string tempSuperSTrafficFlow = addTurningVehicleFootnote(FootnoteDictionary, ol);
                                    SaturationFlowsLaneRow.Cells.Add(createValueCellWithSuperScript(ol.Adjfactor_trafficflow.ToString("F3"), tempSuperSTrafficFlow, TextAlignment.Center));
                                }
                                else
                                {
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell("User Specified No Saturation Flow Estimation", 6));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Satflow_basic.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    SaturationFlowsLaneRow.Cells.Add(createValueCellWithSuperScript("", "", TextAlignment.Center));
                                }
                                SaturationFlowsLaneRow.Cells.Add(createValueCell(ol.Satflow_basic_adj.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                        }
                        else
                        {
                            // Lane columns stay empty for the following green periods
                            for (int i = 0; i < 14; i++)
                            {
                                if (withDivider)
                                    SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                else
                                    SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            }
                        }
                        #endregion

                        #region Green period sat flow
                        // Looks up the green period whose number matches the row counter, which
                        // runs from 1 to Green_periods.
                        Output_lane_greenperiod olgp = ol.Output_lane_greenperiods.FirstOrDefault(g => g.Greenperiod == counter);
                        // Short lane footnotes are collected only when saturation flow estimation
                        // is applied to the lane's approach; otherwise the superscript is blank.
                        string tempSuperSShortLane = satnFlowEstimationApplied ? addShortLaneFootnote(FootnoteDictionary, ol, olgp) : "";
                        // Seven green period cells follow: period number, full flow, spacer, lane
                        // blocking adjusted flow, spacer, reduced flow and a short lane footnote
                        // superscript.
                        if (withDivider)
                        {
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell(olgp.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell(olgp.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createDividerCell(olgp.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createSuperscriptWithDividerCell(tempSuperSShortLane, TextAlignment.Left));
                        }
                        else
                        {
                            SaturationFlowsLaneRow.Cells.Add(createValueCell(counter.ToString(), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createValueCell(olgp.Satflow_full.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createValueCell(olgp.Satflow_laneblock_adj.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            SaturationFlowsLaneRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            if (counter == 1)
                                SaturationFlowsLaneRow.Cells.Add(createValueCell(olgp.Satflow_reduced.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            else
                                SaturationFlowsLaneRow.Cells.Add(createValueCell(olgp.Satflow_reduced.ToString("F0"), false));
                            SaturationFlowsLaneRow.Cells.Add(createSuperscriptCell(tempSuperSShortLane, TextAlignment.Left));
                        }
                        #endregion

                        // The finished row is added and a new row is started, because the next
                        // green period of the lane needs its own row object.
                        tablerowgroupLaneSaturationFlowRates.Rows.Add(SaturationFlowsLaneRow);
                        SaturationFlowsLaneRow = new TableRow();
                        counter++;
                    }
                    LaneNo++;
                }
            }
            // Left and right padding is applied only after every leg and lane row exists, so it
            // reaches all of them.
            applyRowLeftRightPadding(tablerowgroupLaneSaturationFlowRates);

            // Footnote visibility comes from the user's report template fragment when there is
            // one. Otherwise it is read from the standard report settings entry with ReportID 114
            // and fragment 11401.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 114)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11401)
                    .FootnotesVisible;
            if (footnotesVisible)
            {
                tablerowgroupFootnote.Rows.Clear();
                // Footnotes 1 to 6 are added every time; keys 7 to 12 are present only if some
                // lane or green period added them while rows were built.
                for (int FootnoteNumber = 1; FootnoteNumber < 7; FootnoteNumber++)
                {
                    addFootnote(FootnoteDictionary, FootnoteNumber.ToString());
                }
                // The footnote table is rebuilt from the dictionary, whose keys were collected
                // across all legs.
                PopulateFootnotes(tablerowgroupFootnote, FootnoteDictionary);
            }
            else
            {
                // When footnotes are hidden, the dictionary is still filled during row building,
                // but none of it is rendered.
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds footnote 7 when a turning vehicle effect applies to a movement using the lane
        /// </summary>
        private string addTurningVehicleFootnote(SortedDictionary<string, string> fnDict, Output_lane outputlane)
        {
            // Returns an empty key unless some lane approach of the lane has an existing movement
            // with a vehicle class that is possible and existing and has turning vehicle effect
            // option 2. addFootnote ignores a repeated key, so many matching lanes still produce
            // one footnote 7.
            if (!outputlane.Lane.Lane_approaches.Any(i => i.SortedExistingLaneApproachMovements.Any(m => m.MovementVehOD.ExistingMovVehODMCs.Any(n => n.IsPossibleAndExisting && n.Turn_veh_effect_option == 2))))
                return "";
            addFootnote(fnDict, "7");
            return "7";
        }

        /// <summary>
        /// Adds the short lane / capacity adjustment footnote for a green period and returns its key
        /// </summary>
        private string addShortLaneFootnote(SortedDictionary<string, string> fnDict, Output_lane outputlane, Output_lane_greenperiod greenperiod)
        {
            // A footnote is added when the green period has a short lane effect, or when the
            // approach's short lane capacity option is 1; option 1 gives a footnote even without
            // the effect.
            var shortlaneCapacityOption = outputlane.Lane.LaneApproach.Shortlane_capacity_option;
            if (!greenperiod.Shortlane_effect && shortlaneCapacityOption != 1) return "";

            string key;
            // The first matching rule picks the key: option 2 gives "12" and option 1 gives "11".
            // Otherwise capacity adjustment flag 2 gives "10", flag 1 or 3 gives "9", and anything
            // else gives "8". For example, option 0 with a short lane effect and flag 3 gives "9".
            if (shortlaneCapacityOption == 2) key = "12";
            else if (shortlaneCapacityOption == 1) key = "11";
            else if (outputlane.Capacity_adj_flag == 2) key = "10";
            else if (outputlane.Capacity_adj_flag == 1 || outputlane.Capacity_adj_flag == 3) key = "9";
            else key = "8";
            // The lane is passed on so footnote 12 can put the lane approach's short lane capacity
            // factor into its text.
            addFootnote(fnDict, key, outputlane);
            return key;
        }

        /// <summary>
        /// Adds the footnote text for a key unless that key is already present, so the first lane
        /// to add a key sets its text. Keys 3 and 5 are the exception.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, Output_lane outputlane = null)
        {
            // The texts of footnotes 3 and 5 depend on data from the whole site rather than one
            // lane, so they are rebuilt from current site state each time they are requested.
            if (key.Equals("3") || key.Equals("5"))
            {
                if (fnDict.ContainsKey(key)) fnDict.Remove(key);                // Footnotes 3 and 5 are always re-evaluated
            }
            if (fnDict.ContainsKey(key)) return;                                // Footnote already added

            switch (key)
            {
                case "3":
                    // Footnote 3 uses variant "a" when any existing movement class at the site has
                    // turning vehicle effect option 2, and variant "b" otherwise.
                    if (NetworkSite.Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))
                        fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_3a", key)) as string);
                    else
                        fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_3b", key)) as string);
                    break;
                case "5":
                    // Footnote 5 uses variant "b" when any output lane in any leg of the site's
                    // output set has capacity adjustment flag 2, and variant "a" otherwise.
                    if (NetworkSite.SiteOutputset.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)))
                        fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_5b", key)) as string);
                    else
                        fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_5a", key)) as string);
                    break;
                case "12":
                    // Without a lane, footnote 12 uses the resource text unchanged. With a lane,
                    // the lane approach's short lane capacity factor fills the resource's format
                    // placeholder. Because the first key added is kept, the factor shown is that
                    // of the first lane that triggered footnote 12.
                    if (outputlane is null)
                    {
                        fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
                    }
                    else
                    {
                        string temp = String.Format(TryFindResource("reportLaneSaturationFlowRatesFootnote_12") as string, outputlane.Lane.LaneApproach.Shortlane_capacity_factor);
                        fnDict.Add(key, temp);
                    }
                    break;
                default:
                    // All other keys map straight to the resource
                    // "reportLaneSaturationFlowRatesFootnote_" plus the key, so key "8" reads
                    // "reportLaneSaturationFlowRatesFootnote_8".
                    fnDict.Add(key, TryFindResource(String.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
                    break;
            }
        }
        #endregion
    }
}
