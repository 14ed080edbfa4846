/*
 * Fills two tables in the input report, one for approach lanes and one for exit lanes, from the
 * current Site's legs. It first writes unit strings into the approach table's header runs, then
 * clears each table's row group and rebuilds it. Each included leg gets one full-width title row,
 * followed by one row per lane. Cells that do not apply to a lane show the shared N/A string
 * rather than a value. Left and right padding is applied to both row groups at the end, once every
 * row exists.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports {
    /// <summary>
    /// Interaction logic for InputReport.xaml
    /// </summary>
    public partial class InputReport : BaseSiteFlowDocument {

        #region Lane Het Data  

        private void populateApproachLaneDataTable_Signals() {
            (this.FindName("runBasicSatFlowUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (this.FindName("runUtilisationRatioUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (this.FindName("runSatSpeedUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (this.FindName("runCapacityAdjUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (this.FindName("runBusStoppingUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_buses_stopping");
            (this.FindName("runParkingManUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_parking_manoeuvres");
            (this.FindName("runInitialDemandUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            TableRowGroup rowGroup = FindName("rowGroupApproachLaneDataSignals") as TableRowGroup;
            // Clearing first means a repeated call rebuilds the table rather than appending a
            // second copy of every leg.
            rowGroup.Rows.Clear();

            // The leg title cell spans this many columns so that it covers the whole table width.
            int columnCount = (FindName("tableApproachLaneDataSignals") as Table).Columns.Count;

            // one-way exit legs have no approach lanes
            var legsWithApproachLanes = Site.SortedLegs.Where(l => l.IsOneWayExit != true);

            // Legs are visited in Site.SortedLegs order, and lanes in each leg's sorted order, so
            // report rows follow that ordering.
            foreach (var leg in legsWithApproachLanes) {

                TableRow legTitle = new TableRow();
                TableCell legCell = new TableCell(this.createLegOrientNameTable(leg));
                legCell.ColumnSpan = columnCount;
                legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                legTitle.Cells.Add(legCell);
                rowGroup.Rows.Add(legTitle);

                foreach (var refLane in leg.SortedApproachLanes) {
                    TableRow mainRow = new TableRow();
                    // Laneno is shown plus one, so lane 0 is displayed as lane 1 through the
                    // resource format string.
                    mainRow.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputApproachLaneNumber") as string, refLane.Laneno + 1), TextAlignment.Left));

                    // Signals sites always show saturation flow. On roundabout or sign-controlled
                    // sites a lane qualifies only as Type 3, as Type 1 with Control_type 4, or as
                    // a shared Type 2 with Control_type 4. For example, an unshared Type 2 lane on
                    // a roundabout gets N/A here and in the estimation column.
                    bool isSatnFlowApplicable = Site.IsSignals ||
                        ((Site.IsRoundabout || Site.IsSignControlled) &&
                         ((refLane.Type == 1 && refLane.Control_type == 4) ||
                          refLane.Type == 3 ||
                          (refLane.Type == 2 && refLane.LaneApproach.IsShared && refLane.Control_type == 4)));

                    mainRow.Cells.Add(isSatnFlowApplicable ? createNumericValueCell(refLane.LaneApproach.Basic_saturation_flow, "numericdataitem_basic_saturation_flow") : createValueCell(_valueNAStr, TextAlignment.Right));
                    // The user flags decide whether each value is printed or replaced by N/A, so
                    // an unset value is never shown.
                    mainRow.Cells.Add(refLane.LaneApproach.Utilisation_user ? createNumericValueCell(refLane.LaneApproach.Utilisation, "numericdataitem_utilisation_ratio") : createValueCell(_valueNAStr, TextAlignment.Right));
                    mainRow.Cells.Add(refLane.LaneApproach.Saturation_speed_user ? createNumericValueCell(refLane.LaneApproach.Saturation_speed, "numericdataitem_saturation_speed") : createValueCell(_valueNAStr, TextAlignment.Right));
                    mainRow.Cells.Add(createNumericValueCell(refLane.LaneApproach.Capacity_adjustment, "numericdataitem_capacity_adjustment"));
                    mainRow.Cells.Add(createValueCell(refLane.LaneApproach.Is_capacity_adj_for_network ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));
                    mainRow.Cells.Add(refLane.LaneApproach.Buses_stopping_user ? createNumericValueCell(refLane.LaneApproach.Buses_stopping, "numericdataitem_buses_stopping") : createValueCell(_valueNAStr, TextAlignment.Right));
                    mainRow.Cells.Add(refLane.LaneApproach.Parking_manoeuvres_user ? createNumericValueCell(refLane.LaneApproach.Parking_manoeuvres, "numericdataitem_parking_manoeuvres") : createValueCell(_valueNAStr, TextAlignment.Right));
                    // A Type 1 lane always shows N/A for slip-lane exclusion, whatever its flag
                    // holds.
                    mainRow.Cells.Add(createValueCell(refLane.Type == 1 ? _valueNAStr : refLane.LaneApproach.Is_sliplane_excluded_from_signal_analysis ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));
                    mainRow.Cells.Add(createNumericValueCell(refLane.LaneApproach.Initial_demand_vol, "numericdataitem_initial_demand", TextAlignment.Center));
                    // This column follows the same applicability test as basic saturation flow, so
                    // the two stay consistent.
                    mainRow.Cells.Add(isSatnFlowApplicable ? createValueCell(refLane.LaneApproach.Is_satn_flow_estimation_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Center) : createValueCell(_valueNAStr, TextAlignment.Center));

                    // Configuration 1 or option 0 gives N/A, and option 1 gives the "do not apply"
                    // text. Any other option prints the factor, so option 2, for example, shows
                    // Shortlane_capacity_factor.
                    if (refLane.Configuration == 1 || refLane.LaneApproach.Shortlane_capacity_option == 0) {
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                    } else if (refLane.LaneApproach.Shortlane_capacity_option == 1) {
                        mainRow.Cells.Add(createValueCell(TryFindResource("stringComboBoxItemDoNotApply") as string, TextAlignment.Center));
                    } else {
                        mainRow.Cells.Add(createNumericValueCell(refLane.LaneApproach.Shortlane_capacity_factor, "numericdataitem_shortlane_capacity", TextAlignment.Center));
                    }

                    // The delay model parameter appears only when Control_type is 4 and the user
                    // flag is set. Either condition failing gives N/A.
                    mainRow.Cells.Add(refLane.Control_type == 4 && refLane.LaneApproach.Delay_model_param_user ? createNumericValueCell(refLane.LaneApproach.Delay_model_param, "numericdataitem_delay_model_parameter", TextAlignment.Center) : createValueCell(_valueNAStr, TextAlignment.Center));
                    // Every lane row holds thirteen cells: the lane number plus twelve data
                    // columns.
                    rowGroup.Rows.Add(mainRow);
                }
            }

            TableRowGroup exitRowGroup = FindName("rowGroupExitLaneData2") as TableRowGroup;
            // The exit table is cleared and rebuilt in the same way as the approach table, and its
            // column count is read from its own table.
            exitRowGroup.Rows.Clear();

            columnCount = (FindName("tableExitLaneData2") as Table).Columns.Count;

            // one-way approach legs have no exit lanes
            var legsWithExitLanes = Site.SortedLegs.Where(l => l.IsOneWayApproach != true);

            foreach (var leg in legsWithExitLanes) {

                TableRow legTitle = new TableRow();
                TableCell legCell = new TableCell(this.createLegOrientNameTable(leg));
                legCell.ColumnSpan = columnCount;
                legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                legTitle.Cells.Add(legCell);
                exitRowGroup.Rows.Add(legTitle);

                foreach (var refLane in leg.SortedExitLanes) {
                    TableRow mainRow = new TableRow();
                    // Exit lane numbers are shown one-based, in the same way as approach lanes.
                    mainRow.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputExitLaneNumber") as string, refLane.Laneno + 1), TextAlignment.Left));

                    // Only short or segmented exit lanes report merge data. Every other exit lane
                    // gets eight N/A cells.
                    if (refLane.isShortOrSegmented == true) {
                        // The overflow merge lane number is also stored zero-based, so it is shown
                        // plus one.
                        mainRow.Cells.Add(createValueCell((refLane.Segment1.Overflow_merge_lane_num_1 + 1).ToString(), TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(refLane.LaneExit.Is_merge_applied ? _valueTrueStr : _valueFalseStr, TextAlignment.Right));

                        // Switching on the bool splits the two merge cases. Each branch adds six
                        // cells, so every short or segmented row has the same width.
                        switch (refLane.LaneExit.Is_merge_applied == true) {
                            case true:
                                // Merge_type 1 displays as a priority merge, and any other value
                                // displays as a zipper merge.
                                mainRow.Cells.Add(createValueCell(refLane.LaneExit.Merge_type == 1 ? TryFindResource("dialogtextGeometryMergeAnalysisPriorityMerge") as string : TryFindResource("dialogtextGeometryMergeAnalysisZipperMerge") as string, TextAlignment.Right));

                                // The matching parameter set is the one of the exit's merge type.
                                Lane_exit_merge_param merge_param = refLane.LaneExit.Lane_exit_merge_params.FirstOrDefault(matchesOverflowMergeLane);

                                // These five values come from the parameter set selected above,
                                // using the predicate declared further down.
                                mainRow.Cells.Add(createNumericValueCell(merge_param.Percent_opposing_shortlane, "numericdataitem_percent_opposing_in_short_lane"));
                                mainRow.Cells.Add(createNumericValueCell(merge_param.Percent_opposing_mergelane, "numericdataitem_percent_opposing_in_merge_lane"));
                                mainRow.Cells.Add(createNumericValueCell(merge_param.Critical_gap, "numericdataitem_exit_lane_critical_gap"));
                                mainRow.Cells.Add(createNumericValueCell(merge_param.Followup_headway, "numericdataitem_exit_lane_followup_headway"));
                                mainRow.Cells.Add(createNumericValueCell(merge_param.Minimum_departures, "numericdataitem_exit_lane_minimum_departures"));

                                break;
                            case false:
                                // Without an applied merge, the merge type and all five parameters
                                // show N/A.
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                                mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));

                                break;
                        }

                    } else {
                        // Merge is N/A
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        // These eight cells match the eight columns the short or segmented branch
                        // adds after the lane number.
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                        mainRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right));
                    }

                    // This local function captures the current refLane, so each lane's lookup
                    // compares against that lane's own merge type.
                    bool matchesOverflowMergeLane(Lane_exit_merge_param p) { return p.Merge_type == refLane.LaneExit.Merge_type; }

                    // Each exit row ends with nine cells: the lane number plus eight data columns,
                    // whichever branch ran.
                    exitRowGroup.Rows.Add(mainRow);
                }
            }

            // Padding runs after both tables are fully built, so leg title rows and lane rows are
            // padded alike.
            applyRowLeftRightPadding(rowGroup);
            applyRowLeftRightPadding(exitRowGroup);
        }


        #endregion

    }
}
