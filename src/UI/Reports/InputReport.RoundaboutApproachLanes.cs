/*
 * Fills the approach-lane and exit-lane tables of a roundabout input report from the current Site.
 * The method first writes unit labels into the header runs. It then clears each table's row group
 * and rebuilds it leg by leg: a heading row spanning the full table width, then one row per lane.
 * Each lane row's cells come from createValueCell or createNumericValueCell, in column order.
 * Left/right padding is applied to both row groups last.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport: BaseSiteFlowDocument
    {
        #region Roundabout tables
        /// <summary>
        /// Looks up named elements in the report template with FindName and an `as` cast, then uses
        /// the result directly, so each named element must exist and have the expected type.
        /// </summary>
        void populateApproachLaneDataTable_Rou()
        {
            TableRowGroup rowGroupApproachLaneData;
            // The same row variable is reused for leg heading rows and lane rows in both tables.
            // Each row is added to its group before the variable is reassigned.
            TableRow rowApproachLaneData;

            // Set separately from each table's own column collection, so the two tables' leg
            // headings can span different widths.
            int columnCount;

            // Units
            (FindName("runBasicSatFlowUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (FindName("runUtilisationRatioUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (FindName("runSatSpeedUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (FindName("runCapacityAdjUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (FindName("runInitialDemandUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            // Approach lane data
            rowGroupApproachLaneData = FindName("rowGroupApproachLaneDataRou") as TableRowGroup;
            // Clearing first means a repeated call replaces the rows instead of appending a second
            // copy.
            rowGroupApproachLaneData.Rows.Clear();

            // Read from the table so the leg heading cell's ColumnSpan matches however many
            // columns the template defines.
            columnCount = (FindName("tableApproachLaneDataRou") as Table).Columns.Count;
            // Legs flagged as one-way exits are left out of the approach table.
            foreach (Leg leg in Site.SortedLegs.Where(l => !l.IsOneWayExit))
            {
                rowApproachLaneData = new TableRow();
                var externalLegName = new TableCell(createLegOrientNameTable(leg)) { ColumnSpan = columnCount, Style = TryFindResource("outputReportStyleTableCellLeg") as Style };
                rowApproachLaneData.Cells.Add(externalLegName);
                rowGroupApproachLaneData.Rows.Add(rowApproachLaneData);

                foreach (Lane lane in leg.SortedApproachLanes)
                {
                    // The lane label shows Laneno + 1, so the lane stored as 0 appears as lane 1.
                    rowApproachLaneData = new TableRow();

                    // Headings

                    rowApproachLaneData.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputApproachLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // On a signals site this is true for every lane. On a roundabout or
                    // sign-controlled site it is true only for three cases: Type 1 with
                    // Control_type 4, any Type 3 lane, or a Type 2 lane on a shared approach with
                    // Control_type 4. For example, a roundabout lane of Type 2 that is not shared
                    // yields false, and its saturation flow cell shows N/A.
                    bool isSatFlowApplicable = Site.IsSignals
                        || ((Site.IsRoundabout || Site.IsSignControlled)
                            && ((lane.Type == 1 && lane.Control_type == 4)
                                || lane.Type == 3
                                || (lane.Type == 2 && lane.LaneApproach.IsShared && lane.Control_type == 4)));

                    // Cells must be added in the table's column order. The saturation-speed and
                    // utilisation cells show a value only when the matching user flag is set, and
                    // N/A otherwise.
                    rowApproachLaneData.Cells.Add(isSatFlowApplicable ? createNumericValueCell(lane.LaneApproach.Basic_saturation_flow, "numericdataitem_basic_saturation_flow") : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    rowApproachLaneData.Cells.Add(lane.LaneApproach.Utilisation_user ? createNumericValueCell(lane.LaneApproach.Utilisation, "numericdataitem_utilisation_ratio") : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    rowApproachLaneData.Cells.Add(lane.LaneApproach.Saturation_speed_user ? createNumericValueCell(lane.LaneApproach.Saturation_speed, "numericdataitem_saturation_speed") : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Capacity adjustment is shown for every lane, with no N/A case.
                    rowApproachLaneData.Cells.Add(createNumericValueCell(lane.LaneApproach.Capacity_adjustment, "numericdataitem_capacity_adjustment"));
                    rowApproachLaneData.Cells.Add(createValueCell(lane.LaneApproach.Is_capacity_adj_for_network ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // This column shows either true or N/A, never false.
                    rowApproachLaneData.Cells.Add(createValueCell(lane.LaneApproach.Is_dominant_lane ? _valueTrueStr : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // Shows N/A for lanes that are not slip lanes and for shared slip lanes. Only
                    // an unshared slip lane shows true or false, depending on whether it is
                    // counted in the entry lanes.
                    rowApproachLaneData.Cells.Add(createValueCell(!lane.LaneApproach.IsSlipLane || lane.LaneApproach.IsSharedSlipLane ? _valueNAStr : lane.LaneApproach.Is_sliplane_included_in_entry_lane_count ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    rowApproachLaneData.Cells.Add(createNumericValueCell(lane.LaneApproach.Initial_demand_vol, "numericdataitem_initial_demand", TextAlignment.Center));
                    // Uses the same applicability test as the saturation flow cell, so the two
                    // columns show N/A together.
                    rowApproachLaneData.Cells.Add(isSatFlowApplicable ? createValueCell(lane.LaneApproach.Is_satn_flow_estimation_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript) : createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Shows N/A when Configuration is 1 or the option is 0. An option of 1 shows
                    // the "do not apply" text from resources. Any other option, such as 2, shows
                    // the factor value.
                    if (lane.Configuration == 1 || lane.LaneApproach.Shortlane_capacity_option == 0)
                        rowApproachLaneData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else if (lane.LaneApproach.Shortlane_capacity_option == 1)
                        rowApproachLaneData.Cells.Add(createValueCell(TryFindResource("stringComboBoxItemDoNotApply") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else
                        rowApproachLaneData.Cells.Add(createNumericValueCell(lane.LaneApproach.Shortlane_capacity_factor, "numericdataitem_shortlane_capacity", TextAlignment.Center));

                    // The delay model parameter appears only when Control_type is 4 and the user
                    // flag is set. Every other combination shows N/A.
                    rowApproachLaneData.Cells.Add(lane.Control_type == 4 && lane.LaneApproach.Delay_model_param_user ? createNumericValueCell(lane.LaneApproach.Delay_model_param, "numericdataitem_delay_model_parameter", TextAlignment.Center) : createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Add row
                    rowGroupApproachLaneData.Rows.Add(rowApproachLaneData);
                }
            }

            // Exit lane data
            TableRowGroup rowGroupExitLaneData;

            // The exit table is rebuilt in the same way, into its own row group, which is cleared
            // first.
            rowGroupExitLaneData = FindName("rowGroupExitLaneData3") as TableRowGroup;
            rowGroupExitLaneData.Rows.Clear();

            columnCount = (FindName("tableExitLaneData3") as Table).Columns.Count;
            // Legs flagged as one-way approaches are left out, mirroring the exclusion in the
            // approach table.
            foreach (Leg leg in Site.SortedLegs.Where(l => !l.IsOneWayApproach))
            {
                // Despite its name, the row variable holds exit-table rows from here on.
                rowApproachLaneData = new TableRow();
                var externalLegName = new TableCell(createLegOrientNameTable(leg)) { ColumnSpan = columnCount, Style = TryFindResource("outputReportStyleTableCellLeg") as Style };
                rowApproachLaneData.Cells.Add(externalLegName);
                rowGroupExitLaneData.Rows.Add(rowApproachLaneData);

                foreach (Lane lane in leg.SortedExitLanes)
                {
                    rowApproachLaneData = new TableRow();

                    // Headings

                    rowApproachLaneData.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputExitLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Every exit row has the lane label plus eight more cells. A short or
                    // segmented lane gets two cells here and then six from either branch below.
                    // Any other lane gets eight N/A cells.
                    if (lane.isShortOrSegmented)
                    {
                        // The stored merge lane number is shown plus one, so a stored 0 displays
                        // as 1.
                        int laneInSegment = lane.Segment1.Overflow_merge_lane_num_1 + 1;
                        rowApproachLaneData.Cells.Add(createValueCell(laneInSegment.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowApproachLaneData.Cells.Add(createValueCell(lane.LaneExit.Is_merge_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        // The merge type plus five parameters give six cells, matching the six N/A
                        // cells of the else branch.
                        if (lane.LaneExit.Is_merge_applied)
                        {
                            // Merge_type 1 shows the priority-merge text. Any other value shows
                            // the zipper-merge text.
                            rowApproachLaneData.Cells.Add(createValueCell(lane.LaneExit.Merge_type == 1 ? TryFindResource("dialogtextGeometryMergeAnalysisPriorityMerge") as string : TryFindResource("dialogtextGeometryMergeAnalysisZipperMerge") as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            // The merge parameters read are those of the merge type the exit lane
                            // applies.
                            var eventLaneParam = lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type);

                            // These five values come from the parameter entry whose Merge_type
                            // equals the lane's chosen Merge_type.
                            rowApproachLaneData.Cells.Add(createNumericValueCell(eventLaneParam.Percent_opposing_shortlane, "numericdataitem_percent_opposing_in_short_lane"));
                            rowApproachLaneData.Cells.Add(createNumericValueCell(eventLaneParam.Percent_opposing_mergelane, "numericdataitem_percent_opposing_in_merge_lane"));
                            rowApproachLaneData.Cells.Add(createNumericValueCell(eventLaneParam.Critical_gap, "numericdataitem_exit_lane_critical_gap"));
                            rowApproachLaneData.Cells.Add(createNumericValueCell(eventLaneParam.Followup_headway, "numericdataitem_exit_lane_followup_headway"));
                            rowApproachLaneData.Cells.Add(createNumericValueCell(eventLaneParam.Minimum_departures, "numericdataitem_exit_lane_minimum_departures"));
                        }
                        else
                        {
                            // Six N/A placeholders keep this row's cells aligned with the table's
                            // columns.
                            for (int i = 0; i < 6; i++)
                                rowApproachLaneData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    else
                    {
                        // Eight N/A placeholders fill every exit column after the lane label.
                        for (int i = 0; i < 8; i++)
                            rowApproachLaneData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    // Add row
                    rowGroupExitLaneData.Rows.Add(rowApproachLaneData);
                }
            }

            // Called after both loops finish, so every row added to each group, leg headings
            // included, is in the group when padding is applied.
            applyRowLeftRightPadding(rowGroupApproachLaneData);
            applyRowLeftRightPadding(rowGroupExitLaneData);
        }
        #endregion Roundabout tables
    }
}
