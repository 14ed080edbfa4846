/*
 * Fills the input report's vehicle movement signal data table with one block for each included
 * movement class. Within each class, the sorted legs each get a header row, followed by one row
 * for each movement of that class that starts at the leg, ordered by destination. The unit labels
 * in the column headings are set first. The row group is then cleared and rebuilt, and padding is
 * applied once every row exists. Columns that don't apply to a movement show the shared
 * not-applicable text held in the fields below.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Collections.Generic;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Text written into any cell whose value doesn't apply to the movement, for example
        /// arrival type on an uncoordinated movement.
        /// </summary>
        private string _valueNAStr;
        /// <summary>
        /// Text written for a true flag in the yes/no columns (non-actuated, turn on red, high
        /// priority).
        /// </summary>
        private string _valueTrueStr;
        /// <summary>
        /// Text written for a false flag in the same yes/no columns.
        /// </summary>
        private string _valueFalseStr;

        /// <summary>
        /// Sets the heading units, then builds every body row in the order class, leg,
        /// origin-destination movement, movement class entry.
        /// </summary>
        private void populateVehMovSignalDataTableWithNonActuated(){
            (FindName("runArrivalDuringGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_arrivals_during_green");
            (FindName("runStartLossUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_vehicles");
            (FindName("runEndGainUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_vehicles");
            (FindName("runMinGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_vehicles");
            (FindName("runMaxGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_vehicles");
            (FindName("runPhaseActuationUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("") + "%";

            TableRowGroup group = FindName("rowGroupVehMovSignalData") as TableRowGroup;
            // Clearing first means a second call rebuilds the table rather than appending a
            // duplicate set of rows.
            group.Rows.Clear();

            // The table's column count becomes the ColumnSpan of the class and leg header cells,
            // so each header stretches across the whole table width.
            int columnCount = ((Table)(FindName("tableVehMovSignalData"))).Columns.Count;
            foreach (Movement_class classMC in Site.IncludedMovementClasses)
            {
                // The class header row is added unconditionally, so it appears even when no leg
                // has a movement of this class.
                TableRow headerRowLeg = new TableRow();
                TableCell headerLeg = new TableCell(createMovementClassLongNameTable(classMC))
                {
                    ColumnSpan = columnCount,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                headerRowLeg.Cells.Add(headerLeg);
                group.Rows.Add(headerRowLeg);

                foreach (Leg leg in Site.SortedLegs)
                {
                    //only show Legs that have at least one Movement although Cyclical Flow Profile may not have Results.  
                    IEnumerable<Movement_vehicle_od> movement_vehicle_ods = Site.SortedPossibleMovement_vehicle_ods.Where(o => o.Origin == leg.Orientation);
                    // Legs with no possible movement from their orientation get no header at all.
                    if (movement_vehicle_ods.Count() > 0)
                    {
                        // Records whether any movement of this class was written under the leg
                        // header, which is added before that is known.
                        Boolean BlnLegHasMovements = false;
                        TableRow headerRow = new TableRow();
                        TableCell header = new TableCell(createLegFromOrientNameTable(leg))
                        {
                            ColumnSpan = columnCount,
                            Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                        };
                        headerRow.Cells.Add(header);
                        group.Rows.Add(headerRow);

                        foreach (Movement_vehicle_od movement_vehicle_od in movement_vehicle_ods)
                        {
                            // Keeps only the current version's entries for the class being
                            // rendered, ordered by destination so rows read in a stable order.
                            IEnumerable<Movement_vehicle_od_mc> movement_vehicle_od_mcs = from mm in movement_vehicle_od.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class == classMC)
                                                                                          orderby mm.Movement_vehicle_od.Destination
                                                                                          select mm;
                            if (movement_vehicle_od_mcs != null && movement_vehicle_od_mcs.Count() > 0)
                            {
                                BlnLegHasMovements = true;
                                foreach (Movement_vehicle_od_mc movement_vehicle_od_mc in movement_vehicle_od_mcs)
                                {
                                    TableRow row = new TableRow();

                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Movement_vehicle_od.ODMovName, TextAlignment.Left,
                                            enumSITableCellSuperscript.Superscript));

                                    // The arrival type is shown only for the plain Coordinated
                                    // type. A movement using CoordinatedArrivalPercentage shows
                                    // the not-applicable text here and its percentage in the next
                                    // column instead.
                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Coordination_type != (int)enumSILegCoordinationType.Coordinated ? _valueNAStr : movement_vehicle_od_mc.Arrival_type.ToString(),
                                            TextAlignment.Center,
                                            enumSITableCellSuperscript.Superscript));

                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Coordination_type != (int)enumSILegCoordinationType.CoordinatedArrivalPercentage ? _valueNAStr : movement_vehicle_od_mc.Arrival_percentage.ToString(),
                                            TextAlignment.Center,
                                            enumSITableCellSuperscript.Superscript));

                                    // A travel time is shown only when the user flag is set;
                                    // otherwise the column shows the not-applicable text.
                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Stopline_travel_time_user ? movement_vehicle_od_mc.Stopline_travel_time.ToString() : _valueNAStr,
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Non_actuated ? _valueTrueStr : _valueFalseStr,
                                            TextAlignment.Right,
                                            enumSITableCellSuperscript.Superscript));

                                    // Three outcomes: not applicable when a turn on red is
                                    // impossible for the movement, otherwise the true or false
                                    // text for the Turn_on_red flag.
                                    row.Cells.Add(createValueCell(!movement_vehicle_od_mc.Movement_vehicle_od.IsTurnOnRedPossible ? _valueNAStr : movement_vehicle_od_mc.Turn_on_red ? _valueTrueStr : _valueFalseStr,
                                            TextAlignment.Right,
                                            enumSITableCellSuperscript.Superscript));

                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Is_high_priority ? _valueTrueStr : _valueFalseStr,
                                            TextAlignment.Right,
                                            enumSITableCellSuperscript.Superscript));

                                    // Start loss and end gain go through the numeric cell helper
                                    // with their data item keys, unlike the text cells around
                                    // them.
                                    row.Cells.Add(createNumericValueCell(movement_vehicle_od_mc.Start_loss, "numericdataitem_start_loss_vehicles"));
                                    row.Cells.Add(createNumericValueCell(movement_vehicle_od_mc.End_gain, "numericdataitem_end_gain_vehicles"));

                                    // Minimum and maximum green appear only when their user flags
                                    // are set, matching the travel time column.
                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Minimum_green_time_user ? movement_vehicle_od_mc.Minimum_green_time.ToString() : _valueNAStr,
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Maximum_green_time_user ? movement_vehicle_od_mc.Maximum_green_time.ToString() : _valueNAStr,
                                        TextAlignment.Center,
                                        enumSITableCellSuperscript.Superscript));

                                    // Program and None print as words; any other option prints
                                    // Phase_actuation_percent, which the heading marks with a
                                    // percent unit.
                                    row.Cells.Add(createValueCell(movement_vehicle_od_mc.Phase_actuation_option == (int)AlroVex.SI.Resources.enumSICyclePhaseActuationOption.Program ? "Program" : movement_vehicle_od_mc.Phase_actuation_option == (int)AlroVex.SI.Resources.enumSICyclePhaseActuationOption.None ? "None" : movement_vehicle_od_mc.Phase_actuation_percent.ToString(),
                                            TextAlignment.Center,
                                            enumSITableCellSuperscript.Superscript));

                                    group.Rows.Add(row);
                                }
                            }
                        }
                        // Drops the leg header again when the leg had movements but none of them
                        // belonged to this movement class, so no empty leg sections remain.
                        if (!BlnLegHasMovements) group.Rows.Remove(headerRow);
                    }
                }
            }
            // Runs after every row has been added, so the padding reaches all header and value
            // rows built above.
            applyRowLeftRightPadding(group);
        }
    }
}
