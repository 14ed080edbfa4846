/*
 * Fills two named tables in a WPF flow-document report: signal data for vehicle movements, and
 * freeway lane data. Each method first writes unit text into named Run elements, then clears and
 * rebuilds or pads a named TableRowGroup. The signal table is built in three nested levels:
 * movement class, then leg, then movement entity. Each level adds a header row spanning the full
 * table width, followed by data rows. Elements are looked up by name with "as" casts, so a missing
 * or mistyped name gives a null and throws when it is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Mapping;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Header rows for movement classes are always kept, even when none of their legs gets
        /// data. Leg header rows are kept only when at least one data row follows them.
        /// </summary>
        private void populateVehMovSignalDataTableWithoutNonActuated()
        {
            (this.FindName("runArrivalDuringGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_arrivals_during_green");
            (this.FindName("runStartLossUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_vehicles");
            (this.FindName("runEndGainUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_vehicles");
            (this.FindName("runMinGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_vehicles");
            (this.FindName("runMaxGreenUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_vehicles");
            (this.FindName("runPhaseActuationUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("") + "%";

            // Clearing first means calling this again replaces the rows rather than adding more
            // below them.
            TableRowGroup rg = this.FindName("rowGroupVehMovSignalData2") as TableRowGroup;
            rg.Rows.Clear();
            // Header cells span this count so they cover every column of the table.
            int rowColumnCount = (this.FindName("tableVehMovSignalData2") as Table).Columns.Count;

            //outer loop over classes
            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                //table row containing the movement class name
                TableRow r0 = new TableRow();
                // Marks the start of each movement class block. All of this class's leg rows
                // follow it before the next class begins.
                TableCell tc = new TableCell(createMovementClassLongNameTable(mc));
                tc.ColumnSpan = rowColumnCount;
                tc.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                r0.Cells.Add(tc);
                rg.Rows.Add(r0);

                //inner loops over legs and movements
                foreach (Leg leg in Site.SortedLegs)
                {
                    // This query is lazy. The Count below and the foreach each run the filter
                    // again over SortedPossibleMovement_vehicle_ods.
                    IEnumerable<Movement_vehicle_od> movementsInLeg = Site.SortedPossibleMovement_vehicle_ods.Where(od => od.Origin == leg.Orientation);

                    // A leg with no movements starting from it gets no header row at all.
                    if (Enumerable.Count(movementsInLeg) > 0)
                    {
                        // Starts true and stays true only if no movement in this leg has an entity
                        // that matches the class and flow-regime filter.
                        bool generatingMovementClassLegRow_asAllMovementsInLegAreQueueJumpers = true;

                        //table row containing leg information
                        TableRow r1 = new TableRow();
                        // The leg header is added before we know whether data will follow, so it
                        // may be removed again further down.
                        TableCell tl = new TableCell(createLegFromOrientNameTable(leg));
                        tl.ColumnSpan = rowColumnCount;
                        tl.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        r1.Cells.Add(tl);
                        rg.Rows.Add(r1);

                        //loop over each relative (for this pair abs and rel the same as destination leg is within a movement class)
                        //all movements in a leg are the same class, so this is unnecessary but included for clarity
                        //and in case we have movements with queue jump lanes
                        foreach (Movement_vehicle_od movement in movementsInLeg)
                        {
                            // Only entities of the current movement class, when it uses the
                            // intersection flow regime, are listed, ordered by destination so rows
                            // within a movement come out in a stable order.
                            IEnumerable<Movement_vehicle_od_mc> movementEntities = movement.CurrentVersionMovementVehicleODMCs
                                                                                        .Where(t => t.Movement_class == mc && t.Movement_class.FlowRegime == ((int)enumMovementClassFlowRegime.Intersection))
                                                                                        .OrderBy(o => o.Movement_vehicle_od.Destination);

                            // A movement whose class uses a different flow regime gives no
                            // entities here, so it adds no rows.
                            if (Enumerable.Count(movementEntities) > 0)
                            {
                                generatingMovementClassLegRow_asAllMovementsInLegAreQueueJumpers = false;

                                foreach (Movement_vehicle_od_mc movementEntity in movementEntities)
                                {
                                    //main data row
                                    TableRow r2 = new TableRow();
                                    // Cells are added in the same order as the table's columns, so
                                    // any column change must be made in both places.
                                    r2.Cells.Add(createValueCell(movementEntity.Movement_vehicle_od.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Arrival type is shown only when Coordination_type is 1, and
                                    // arrival percentage (next cell) only when it is 2. Any other
                                    // value shows the N/A text in both cells.
                                    r2.Cells.Add(createValueCell((movementEntity.Coordination_type == 1) ? movementEntity.Arrival_type.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    r2.Cells.Add(createValueCell((movementEntity.Coordination_type == 2) ? movementEntity.Arrival_percentage.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    // Travel time, minimum green and maximum green show a value
                                    // only when their matching *_user flag is set. Otherwise they
                                    // show N/A.
                                    r2.Cells.Add(createValueCell((movementEntity.Stopline_travel_time_user) ? movementEntity.Stopline_travel_time.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    // Has three outcomes: N/A when turn on red is not possible for
                                    // the movement, and true/false from Turn_on_red otherwise.
                                    r2.Cells.Add(createValueCell((movementEntity.Movement_vehicle_od.IsTurnOnRedPossible) ? ((movementEntity.Turn_on_red) ? _valueTrueStr : _valueFalseStr) : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    r2.Cells.Add(createValueCell((movementEntity.Is_high_priority) ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    r2.Cells.Add(createNumericValueCell(movementEntity.Start_loss, "numericdataitem_start_loss_vehicles"));
                                    r2.Cells.Add(createNumericValueCell(movementEntity.End_gain, "numericdataitem_end_gain_vehicles"));
                                    r2.Cells.Add(createValueCell((movementEntity.Minimum_green_time_user) ? movementEntity.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    r2.Cells.Add(createValueCell((movementEntity.Maximum_green_time_user) ? movementEntity.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    // Shows "Program" or "None" for those two actuation options.
                                    // Any other option shows Phase_actuation_percent, which takes
                                    // the "%" unit in the column header.
                                    r2.Cells.Add(createValueCell((movementEntity.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.Program) ? "Program" : ((movementEntity.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.None) ? "None" : movementEntity.Phase_actuation_percent.ToString()), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rg.Rows.Add(r2);
                                }
                            }
                        }

                        // Example: a leg has two movements, but neither has entities for this
                        // class under the intersection regime. Only r1 was added for that leg, so
                        // removing it leaves no trace of the leg.
                        if (generatingMovementClassLegRow_asAllMovementsInLegAreQueueJumpers)
                        {
                            //undo the row above.
                            rg.Rows.Remove(r1);
                        }
                    }
                }
            }
            // Called after all rows exist, so the padding reaches every row added above.
            applyRowLeftRightPadding(rg);
        }
        /// <summary>
        /// Sets the unit labels for the freeway lane columns and clears the lane data row group. No
        /// rows are added here, so the group is left empty before the padding step.
        /// </summary>
        private void populateFreewayLaneDataTable()
        {
            (this.FindName("runFreewayBasicSatnFlowUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (this.FindName("runFreewayUtilRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (this.FindName("runFreewayLaneWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
            (this.FindName("runFreewayGradeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_grade");
            _ = (this.FindName("tableFreewayLaneData") as Table).Columns.Count;

            TableRowGroup rg = this.FindName("rowGroupFreewayLaneData") as TableRowGroup;
            // Clearing keeps repeated calls from leaving rows from an earlier call.
            rg.Rows.Clear();
            applyRowLeftRightPadding(rg);
        }
    }
}
