/*
 * Builds the vehicle movement calibration table of the input report from the site's movement data.
 * It first fills the unit labels in the column headers, then empties the table's row group and
 * rebuilds it. Rows are grouped first by included movement class and then by origin leg, with one
 * data row for each origin-destination movement in that class. Leg header rows are added before
 * their data is known and removed again when no movement under that leg has data for the class.
 * Padding is applied once, after all rows exist.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using AlroVex.SI.Data;
using System;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Data;
using Microsoft.Extensions.Logging;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Reports {
    public partial class InputReport : BaseSiteFlowDocument {

        /// <summary>
        /// Each element looked up by FindName must exist in the document with the expected type,
        /// because the result of the as cast is used directly and a missing element throws a
        /// NullReferenceException.
        /// </summary>
        private void populateVehMovCalibrationDataTable() {
            (FindName("runQueueSpaceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space");
            (FindName("runVehicleLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_vehicle_length");
            (FindName("runTurnVehFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runTurnVehRadiusUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_turn_radius");
            (FindName("runGapAccpFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runOpngVehFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runPracDegOfSatUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
            
            var rowGroupVehMovCalibrationData = FindName("rowGroupVehMovCalibrationData") as TableRowGroup;
            // Clearing first lets the method run again without doubling the rows.
            rowGroupVehMovCalibrationData.Rows.Clear();

            // The column count lets the class and leg header cells span the full table width.
            int columnCount = (FindName("tableVehMovCalibrationData") as Table).Columns.Count;

            // Each movement class header row stays in the table even if no leg below it adds any
            // rows.
            foreach (var mc in Site.IncludedMovementClasses) {
                TableRow rowMC = new TableRow();
                TableCell cellMC = new TableCell(createMovementClassLongNameTable(mc));
                cellMC.ColumnSpan = columnCount;
                cellMC.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowMC.Cells.Add(cellMC);
                rowGroupVehMovCalibrationData.Rows.Add(rowMC);

                foreach (var leg in Site.SortedLegs) {
                    // A movement is listed under its origin approach only.
                    IEnumerable<Movement_vehicle_od> odMovs = Site.SortedPossibleMovement_vehicle_ods.Where(odMov => { return odMov.OriginLeg == leg; });
                    // Legs with no movement starting from them get no header row at all.
                    if (odMovs.Count() > 0) {
                        // The leg header is added before its rows are known; this flag records
                        // whether any data row followed it, so the header can be taken out at the
                        // end.
                        bool addedOD = false;
                        TableRow rowLeg = new TableRow();
                        TableCell cellLeg = new TableCell(createLegFromOrientNameTable(leg));
                        cellLeg.ColumnSpan = columnCount;
                        cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        rowLeg.Cells.Add(cellLeg);
                        rowGroupVehMovCalibrationData.Rows.Add(rowLeg);
                    
                        foreach (Movement_vehicle_od odMov in odMovs) {
                            // Only entries for the current movement class are kept, and they are
                            // ordered by destination so rows under a leg follow destination order.
                            IEnumerable<Movement_vehicle_od_mc> odMovMCs = odMov.CurrentVersionMovementVehicleODMCs.Where(o => { return o.Movement_class == mc; }).OrderBy(o => { return o.Movement_vehicle_od.Destination; });
                        
                            if (odMovMCs.Count() > 0) {
                                addedOD = true;

                                foreach (Movement_vehicle_od_mc odMovMC in odMovMCs) {
                                    TableRow rowMovMC1 = new TableRow();
                                    rowMovMC1.Cells.Add(createValueCell(odMovMC.Movement_vehicle_od.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    rowMovMC1.Cells.Add(createNumericValueCell(odMovMC.Queue_space, "numericdataitem_queue_space"));
                                    rowMovMC1.Cells.Add(createNumericValueCell(odMovMC.Vehicle_length, "numericdataitem_vehicle_length"));
                                    // Extra midblock delay is shown with one decimal, for example
                                    // 2.25 becomes 2.3; when the flag is off the false text is
                                    // shown.
                                    rowMovMC1.Cells.Add(createValueCell((odMovMC.Has_extra_midblock_delay ? odMovMC.Extra_midblock_delay.ToString("F1") : _valueFalseStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    // The turning vehicle option decides which of the next two
                                    // columns holds a value: option 1 shows the factor here and
                                    // not applicable for radius, option 2 does the reverse, and
                                    // any other value leaves both not applicable.
                                    rowMovMC1.Cells.Add(createValueCell((odMovMC.Turn_veh_effect_option == 1 ? odMovMC.Turning_veh_factor.ToString() : _valueNAStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovMC1.Cells.Add(createValueCell((odMovMC.Turn_veh_effect_option == 2 ? odMovMC.Turn_radius.ToString() : _valueNAStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovMC1.Cells.Add(createValueCell(odMovMC.Gap_acceptance_factor.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowMovMC1.Cells.Add(createValueCell(odMovMC.Opposing_veh_factor.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    // Practical degree of saturation is shown only when the user
                                    // flag is set.
                                    rowMovMC1.Cells.Add(createValueCell((odMovMC.Practical_degree_of_saturation_user ? odMovMC.Practical_degree_of_saturation.ToString() : _valueNAStr), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                    rowGroupVehMovCalibrationData.Rows.Add(rowMovMC1);
                                }
                            }
                        }

                        if (!addedOD) {
                            // The header is removed so a leg with no data for this movement class
                            // leaves no empty heading.
                            rowGroupVehMovCalibrationData.Rows.Remove(rowLeg);
                        }
                    }
                }
            }
            // Run last so the padding reaches every row added above.
            applyRowLeftRightPadding(rowGroupVehMovCalibrationData);
        }
    }
}
