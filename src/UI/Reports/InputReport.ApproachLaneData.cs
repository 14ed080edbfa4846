/*
 * Fills two report tables with per-lane input data for the current site: one for approach lanes
 * and one for exit lanes. For each table it finds the named row group in the document, clears it,
 * and walks the site's sorted legs. Each leg gets a full-width header row, then one row per lane
 * built with the shared value-cell helpers. Legs flagged as one-way exits are left out of the
 * approach table, and legs flagged as one-way approaches are left out of the exit table.
 * Inapplicable values are shown with the not-applicable string, so every branch adds the same
 * number of cells to a row, and both groups are padded once all rows exist.
 */
using System;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Xps;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Reports {
public partial class InputReport : BaseSiteFlowDocument {

        /// <summary>
        /// Unit labels are written into the column headings first, then the row groups are rebuilt.
        /// The method relies on FindName resolving each named Run, Table and TableRowGroup in this
        /// document; the results are cast with "as" and used directly.
        /// </summary>
        private void populateApproachLaneDataTable() {

            // Units.
            (FindName("runBasicSatFlowUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (FindName("runUtilisationRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (FindName("runSatSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (FindName("runCapacityAdjUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (FindName("runInitialDemandUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            // Clear the table.

            TableRowGroup rowgroup = FindName("rowGroupApproachLaneData") as TableRowGroup;

            // Clearing first makes a repeated call rebuild the table instead of appending a second
            // copy of every row.
            rowgroup.Rows.Clear();

            // The column count is read from the table so the leg header cell below can span the
            // whole width, however many columns the table defines.
            int columncount = (FindName("tableApproachLaneData") as Table).Columns.Count;

            // A leg flagged IsOneWayExit gets neither a header row nor lane rows in the approach
            // table.
            foreach (Leg leg in Site.SortedLegs.Where((l) => (!(l.IsOneWayExit)))) {
                TableRow rowLegOrientName = new TableRow();
                // The header cell holds a nested table built by createLegOrientNameTable rather
                // than plain text.
                TableCell cellLegOrientName = new TableCell(createLegOrientNameTable(leg));
                cellLegOrientName.ColumnSpan = columncount;
                cellLegOrientName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLegOrientName.Cells.Add(cellLegOrientName);
                rowgroup.Rows.Add(rowLegOrientName);

                foreach (Lane lane in leg.SortedApproachLanes) {

                    TableRow row = new TableRow();
                    // Laneno is zero-based, so lane 0 is passed to the resource format string as
                    // 1.
                    row.Cells.Add(createValueCell(String.Format(TryFindResource("reportInputApproachLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // At a signalised site every lane qualifies. At a roundabout or
                    // sign-controlled site only these lanes qualify: Type 1 with Control_type 4,
                    // any Type 3, or Type 2 on a shared approach with Control_type 4. For example,
                    // a Type 2 lane on a shared approach with Control_type 3 at a roundabout gives
                    // false. The result decides both the basic saturation flow cell and the
                    // saturation flow estimation cell.
                    bool isSatFlowApplicable = Site.IsSignals
                        || ((Site.IsRoundabout || Site.IsSignControlled)
                            && ((lane.Type == 1 && lane.Control_type == 4)
                                || lane.Type == 3
                                || (lane.Type == 2 && lane.LaneApproach.IsShared && lane.Control_type == 4)));

                    // Basic saturation flow.
                    if (isSatFlowApplicable)
                        row.Cells.Add(createNumericValueCell(lane.LaneApproach.Basic_saturation_flow, "numericdataitem_basic_saturation_flow"));
                    else
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Utilisation ratio.
                    if (lane.LaneApproach.Utilisation_user)
                        row.Cells.Add(createNumericValueCell(lane.LaneApproach.Utilisation, "numericdataitem_utilisation_ratio"));
                    else
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Sat speed.
                    if (lane.LaneApproach.Saturation_speed_user)
                        row.Cells.Add(createNumericValueCell(lane.LaneApproach.Saturation_speed, "numericdataitem_saturation_speed"));
                    else
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Capacity adjustment.
                    row.Cells.Add(createNumericValueCell(lane.LaneApproach.Capacity_adjustment, "numericdataitem_capacity_adjustment"));

                    // Is capacity adjusted.
                    row.Cells.Add(createValueCell(lane.LaneApproach.Is_capacity_adj_for_network ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Initial demand volume.
                    row.Cells.Add(createNumericValueCell(lane.LaneApproach.Initial_demand_vol, "numericdataitem_initial_demand", TextAlignment.Center));

                    // Saturation flow estimation.
                    if (isSatFlowApplicable)
                        row.Cells.Add(createValueCell(lane.LaneApproach.Is_satn_flow_estimation_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Short lane capacity.
                    if (lane.Configuration == 1)
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    else {
                        // A lane with Configuration 1 never reaches this switch. Option 0 shows
                        // the not-applicable string, option 1 shows the "do not apply" text, and
                        // any other value shows the numeric short lane capacity factor.
                        switch (lane.LaneApproach.Shortlane_capacity_option) {
                        case 0:
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            break;
                        case 1:
                            row.Cells.Add(createValueCell(TryFindResource("stringComboBoxItemDoNotApply") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            break;
                        default:
                            row.Cells.Add(createNumericValueCell(lane.LaneApproach.Shortlane_capacity_factor, "numericdataitem_shortlane_capacity", TextAlignment.Center));
                            break;
                        }
                    }

                    // Delay model parameter.
                    if (lane.Control_type == 4 && lane.LaneApproach.Delay_model_param_user)
                        row.Cells.Add(createNumericValueCell(lane.LaneApproach.Delay_model_param, "numericdataitem_delay_model_parameter", TextAlignment.Center));
                    else
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // The row is added only once all ten of its cells exist: lane number plus nine
                    // data columns.
                    rowgroup.Rows.Add(row);

                }

            }



            // Clear the table.

            rowgroup = FindName("rowGroupExitLaneData") as TableRowGroup;

            // As with the approach table, clearing keeps a second call from duplicating the exit
            // rows.
            rowgroup.Rows.Clear();

            // The exit table's own column count is used, because it can differ from the approach
            // table's.
            columncount = (FindName("tableExitLaneData") as Table).Columns.Count;

            // The filter mirrors the approach table: a leg flagged IsOneWayApproach is left out,
            // header row included.
            foreach (Leg leg in Site.SortedLegs.Where((l) => (!(l.IsOneWayApproach)))) {
                TableRow rowLegOrientName = new TableRow();
                TableCell cellLegOrientName = new TableCell(createLegOrientNameTable(leg));
                cellLegOrientName.ColumnSpan = columncount;
                cellLegOrientName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLegOrientName.Cells.Add(cellLegOrientName);
                rowgroup.Rows.Add(rowLegOrientName);

                // Header rows and lane rows share one row group, so each leg's exit lanes follow
                // directly after that leg's header.
                foreach (Lane lane in leg.SortedExitLanes) {

                    TableRow row = new TableRow();

                    // The same zero-based-to-one-based shift as for approach lanes, with the exit
                    // lane format string.
                    row.Cells.Add(createValueCell(String.Format(TryFindResource("reportInputExitLaneNumber") as string, lane.Laneno + 1), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Only short or segmented lanes carry merge data. Every branch below adds
                    // eight cells after the lane number, so all rows line up with the same
                    // columns.
                    if (lane.isShortOrSegmented) {
                        // The overflow merge lane number comes from the lane's first segment and
                        // is printed one-based, so a stored 0 appears as 1.
                        row.Cells.Add(createValueCell((lane.Segment1.Overflow_merge_lane_num_1 + 1).ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(lane.LaneExit.Is_merge_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        if (lane.LaneExit.Is_merge_applied) {
                            // Merge_type 1 is labelled as a priority merge, and any other value as
                            // a zipper merge.
                            row.Cells.Add(createValueCell((lane.LaneExit.Merge_type == 1) ? TryFindResource("dialogtextGeometryMergeAnalysisPriorityMerge") as string : TryFindResource("dialogtextGeometryMergeAnalysisZipperMerge") as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            // Only the merge parameter set of the exit's merge type is
                            // reported. Any other sets in the list do not appear in the table.
                            var laneExitMergeParams = lane.LaneExit.Lane_exit_merge_params.FirstOrDefault((lem) => lem.Merge_type == lane.LaneExit.Merge_type);
                            row.Cells.Add(createNumericValueCell(laneExitMergeParams.Percent_opposing_shortlane, "numericdataitem_percent_opposing_in_short_lane"));
                            row.Cells.Add(createNumericValueCell(laneExitMergeParams.Percent_opposing_mergelane, "numericdataitem_percent_opposing_in_merge_lane"));
                            row.Cells.Add(createNumericValueCell(laneExitMergeParams.Critical_gap, "numericdataitem_exit_lane_critical_gap"));
                            row.Cells.Add(createNumericValueCell(laneExitMergeParams.Followup_headway, "numericdataitem_exit_lane_followup_headway"));
                            row.Cells.Add(createNumericValueCell(laneExitMergeParams.Minimum_departures, "numericdataitem_exit_lane_minimum_departures"));
                        } else {
                            // With no merge applied, six not-applicable cells take the place of
                            // the merge type label and the five merge parameter values.
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                    } else {
                        // A lane that is neither short nor segmented gets not-applicable cells for
                        // all eight merge columns, including the overflow lane and merge-applied
                        // flag.
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    // Each exit row is added only once its nine cells exist.
                    rowgroup.Rows.Add(row);

                }

            }


            // So that columns get the required widths
            applyRowLeftRightPadding(FindName("rowGroupApproachLaneData") as TableRowGroup);
            // Padding runs only after both groups are fully built, so it reaches every row. The
            // approach group is looked up again by name because rowgroup now refers to the exit
            // group.
            applyRowLeftRightPadding(FindName("rowGroupExitLaneData") as TableRowGroup);

        }



    }

}
