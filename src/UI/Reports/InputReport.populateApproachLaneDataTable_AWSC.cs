/*
 * Fills the approach-lane and exit-lane tables of an input-echo flow document for the AWSC case,
 * from the lanes of the current Site. Both tables are found by name in the document and their row
 * groups are emptied first, so each call rebuilds them from scratch. Unit labels in the approach
 * table header are set before any rows are built. Each leg gets one header row spanning every
 * column, followed by one row per lane. Left and right padding is applied to both row groups only
 * after all rows exist.
 */
using AlroVex.SI.Data;
using System;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;
using System.Windows;
using System.Linq;
namespace AlroVex.SI.UI.Reports {
    public partial class InputReport : BaseSiteFlowDocument {
        // Purpose: Code tp populate report document for user input echo

        void populateApproachLaneDataTable_AWSC() {
            // FindName resolves elements declared in the document's markup, and the "as" cast
            // yields null if a name is absent or of another type. In that case the Clear call
            // below throws.
            TableRowGroup rowGroupApproachLaneData = FindName("rowGroupApproachLaneDataAWSC") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of every row.
            rowGroupApproachLaneData.Rows.Clear();
            // The column count is read from the table itself, so the leg header cell below always
            // spans the full table width.
            int tableColumnCount = (FindName("tableApproachLaneDataAWSC") as Table).Columns.Count;

            (FindName("runBasicSatFlowUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (FindName("runUtilisationRatioUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (FindName("runSatSpeedUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (FindName("runCapacityAdjUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (FindName("runDepartureHeadwayAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_departure_headway_awsc");
            (FindName("runInitialDemandUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            // Legs marked as one-way exits are skipped because they have no approach lanes to
            // list. Rows follow the order of SortedLegs.
            foreach (Leg leg in Site.SortedLegs.Where(l => !l.IsOneWayExit)) {
                TableRow rowLeg = new TableRow();
                // The leg header is a single cell holding a nested orientation/name table, widened
                // to cover every column.
                TableCell cell = new TableCell(createLegOrientNameTable(leg));
                cell.ColumnSpan = tableColumnCount;
                cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLeg.Cells.Add(cell);
                rowGroupApproachLaneData.Rows.Add(rowLeg);
                // Each approach lane becomes one row directly under its leg's header row.
                foreach (Lane lane in leg.SortedApproachLanes) {
                    // Under signals the saturation-flow columns always apply. Under a roundabout
                    // or sign control they apply only to the listed Type/Control_type
                    // combinations. For example, a Type 2 lane on an approach that is not shared
                    // gives false, so its basic saturation flow and estimation cells show the NA
                    // text. With none of the three site flags set, the result is false.
                    bool isLaneDataApplicable = Site.IsSignals
                        || ((Site.IsRoundabout || Site.IsSignControlled)
                            && ((lane.Type == 1 && lane.Control_type == 4)
                                || lane.Type == 3
                                || (lane.Type == 2 && lane.LaneApproach.IsShared && lane.Control_type == 4)));

                    TableRow rowApproach = new TableRow();
                    // Laneno is zero-based and shown one-based, so lane 0 is formatted as 1 into
                    // the resource string.
                    rowApproach.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputApproachLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Every branch below adds exactly one cell, so each row ends with eleven cells
                    // in the header's column order. Adding or dropping a cell in one branch would
                    // shift every later value into the wrong column.
                    if (isLaneDataApplicable)
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Basic_saturation_flow, "numericdataitem_basic_saturation_flow"));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Utilisation is shown only when it was entered by the user. Otherwise the
                    // cell shows the NA text.
                    if (lane.LaneApproach.Utilisation_user)
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Utilisation, "numericdataitem_utilisation_ratio"));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Saturation speed follows the same rule, gated by its own user flag.
                    if (lane.LaneApproach.Saturation_speed_user)
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Saturation_speed, "numericdataitem_saturation_speed"));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Capacity adjustment and the network flag are always reported, whatever the
                    // control type.
                    rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Capacity_adjustment, "numericdataitem_capacity_adjustment"));
                    rowApproach.Cells.Add(createValueCell(lane.LaneApproach.Is_capacity_adj_for_network ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // The departure headway gate is a per-leg flag, so every lane of a leg shows
                    // either a value or the NA text.
                    if (lane.Leg.Is_departure_headway_awsc_applied)
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Departure_headway_awsc, "numericdataitem_departure_headway_awsc"));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Initial demand is always shown, centred unlike the earlier numeric cells.
                    rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Initial_demand_vol, "numericdataitem_initial_demand", TextAlignment.Center));
                    // This reuses the applicability test from the basic saturation flow column.
                    if (isLaneDataApplicable)
                        rowApproach.Cells.Add(createValueCell(lane.LaneApproach.Is_satn_flow_estimation_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // The short-lane cell has three outcomes. Configuration 1 or capacity option 0
                    // gives NA. Option 1 gives the localized "do not apply" text. Any other
                    // option, for example 2, gives the capacity factor.
                    if (lane.Configuration == 1 || lane.LaneApproach.Shortlane_capacity_option == 0)
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else if (lane.LaneApproach.Shortlane_capacity_option == 1)
                        rowApproach.Cells.Add(createValueCell(TryFindResource("stringComboBoxItemDoNotApply") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Shortlane_capacity_factor, "numericdataitem_shortlane_capacity", TextAlignment.Center));
                    // The delay model parameter needs both Control_type 4 and the user flag.
                    // Either one alone gives NA.
                    if (lane.Control_type == 4 && lane.LaneApproach.Delay_model_param_user)
                        rowApproach.Cells.Add(createNumericValueCell(lane.LaneApproach.Delay_model_param, "numericdataitem_delay_model_parameter", TextAlignment.Center));
                    else
                        rowApproach.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // The row is added only after all its cells exist, keeping it directly under
                    // its leg header.
                    rowGroupApproachLaneData.Rows.Add(rowApproach);
                }
            }

            // 🟩 EXIT SIDE:

            TableRowGroup rowsExitSide = FindName("rowGroupExitLaneData4") as TableRowGroup;
            // The exit table is cleared for the same reason as the approach table.
            rowsExitSide.Rows.Clear();
            // The count variable is reused, so exit leg headers span the exit table's own width.
            tableColumnCount = (FindName("tableExitLaneData4") as Table).Columns.Count;

            // Legs marked as one-way approaches have no exit lanes and are skipped.
            foreach (Leg leg in Site.SortedLegs.Where(l => !l.IsOneWayApproach)) {
                TableRow rowLeg = new TableRow();
                TableCell cell = new TableCell(createLegOrientNameTable(leg));
                cell.ColumnSpan = tableColumnCount;
                cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLeg.Cells.Add(cell);
                rowsExitSide.Rows.Add(rowLeg);

                foreach (Lane lane in leg.SortedExitLanes) {
                    TableRow rowExit = new TableRow();
                    // The exit lane number is shown one-based, like the approach lanes.
                    rowExit.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputExitLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Exits that are neither short nor segmented have no merge data. They get
                    // eight NA cells, giving the same nine cells per row as the other paths. The
                    // continue skips every merge field read below.
                    if (!lane.isShortOrSegmented) {
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowsExitSide.Rows.Add(rowExit);
                        continue;
                    }

                    // The overflow merge lane number is stored zero-based, so a stored 0 prints as
                    // 1.
                    rowExit.Cells.Add(createValueCell((lane.Segment1.Overflow_merge_lane_num_1 + 1).ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // The merge-applied flag is shown even when false, because it explains the NA
                    // cells that follow.
                    rowExit.Cells.Add(createValueCell(lane.LaneExit.Is_merge_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Without a merge, six NA cells stand in for the merge type and the five
                    // parameters. Together with the lane number and the two cells above, the row
                    // again has nine cells.
                    if (!lane.LaneExit.Is_merge_applied) {
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowExit.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowsExitSide.Rows.Add(rowExit);
                        continue;
                    }

                    // Merge_type 1 shows the priority-merge text, and any other value shows the
                    // zipper-merge text.
                    rowExit.Cells.Add(createValueCell(lane.LaneExit.Merge_type == 1
                                                                                    ? TryFindResource("dialogtextGeometryMergeAnalysisPriorityMerge") as string
                                                                                    : TryFindResource("dialogtextGeometryMergeAnalysisZipperMerge") as string,
                                                        TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Only the parameter set of the exit's merge type is reported. If no set is
                    // of that type, FirstOrDefault returns null and the reads below throw a
                    // NullReferenceException.
                    Lane_exit_merge_param param = lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(_ => _.Merge_type == lane.LaneExit.Merge_type);
                    // The five parameters come from the matched set and fill the last five columns
                    // in header order.
                    rowExit.Cells.Add(createNumericValueCell(param.Percent_opposing_shortlane,
                                                                                "numericdataitem_percent_opposing_in_short_lane"));
                    rowExit.Cells.Add(createNumericValueCell(param.Percent_opposing_mergelane,
                                                                                "numericdataitem_percent_opposing_in_merge_lane"));
                    rowExit.Cells.Add(createNumericValueCell(param.Critical_gap,
                                                                                "numericdataitem_exit_lane_critical_gap"));
                    rowExit.Cells.Add(createNumericValueCell(param.Followup_headway,
                                                                                "numericdataitem_exit_lane_followup_headway"));
                    rowExit.Cells.Add(createNumericValueCell(param.Minimum_departures,
                                                                                "numericdataitem_exit_lane_minimum_departures"));
                    // The row is added after all nine cells are built.
                    rowsExitSide.Rows.Add(rowExit);
                }
            }

            // Padding is applied last so it reaches every row created above in both groups.
            applyRowLeftRightPadding(rowGroupApproachLaneData);
            applyRowLeftRightPadding(rowsExitSide);
        }
    }
}
