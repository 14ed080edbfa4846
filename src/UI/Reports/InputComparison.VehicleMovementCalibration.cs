/*
 * Builds the vehicle movement calibration section of a two-site input comparison report as a flow
 * document table. It fills the heading unit labels and clears the row group. It then walks
 * movement classes, leg orientations and destination turns, and for each movement class entry
 * builds a site 1 row and a site 2 row, filled by CreateRowWithProperties and an extra midblock
 * delay comparison. A pair of rows, followed by a line row, is kept only when some value differs,
 * and class and leg headings added up front are removed again if nothing under them was kept. The
 * footer reads No Difference when no row was kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    #region Movement Vehicle Calibration data
    /// <summary>
    /// Rebuilds the whole section on each call, and the Runs and tables it looks up by name must be
    /// present in the document.
    /// </summary>
    void populateVehMovCalibrationDataTable()
    {
        //Set heading units
        var q = this.FindName("runQueueSpaceUnit") as Run;
        q.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space");

        var l = this.FindName("runVehicleLengthUnit") as Run;
        l.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_vehicle_length");
        var v = this.FindName("runVehOccupancyUnit") as Run;
        // The occupancy label is the fixed text pers/veh followed by whatever unit string the site
        // returns for occupancy.
        v.Text = "pers/veh" + Site.GetNumericDataItemsUnitsString("numericdataitem_vehicle_occupancy");
        var tf = this.FindName("runTurnVehFactorUnit") as Run;
        tf.Text = Site.GetNumericDataItemsUnitsString("");
        var tr = this.FindName("runTurnVehRadiusUnit") as Run;
        tr.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_turn_radius");
        var gaf = this.FindName("runGapAccpFactorUnit") as Run;
        gaf.Text = Site.GetNumericDataItemsUnitsString("");
        var ovf = this.FindName("runOpngVehFactorUnit") as Run;
        ovf.Text = Site.GetNumericDataItemsUnitsString("");
        var pdofs = this.FindName("runPracDegOfSatUnit") as Run;
        pdofs.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");

        //Start of function
        var foundOne = false;
        var rowGroupVehMovCalibrationData = this.FindName("rowGroupVehMovCalibrationData") as TableRowGroup;
        // Clearing first means a repeated call replaces the rows rather than appending a second
        // copy.
        rowGroupVehMovCalibrationData.Rows.Clear();

        // Headings and separator lines span this many columns so they cross the full table width.
        var numberOfColumns = (this.FindName("tableVehMovCalibrationData") as Table).Columns.Count;

        #region Movement classes
        // Class IDs 1 to 12 are tried in order and each is looked up by ID in both sites, so the
        // report order follows the ID, not the order of the class lists.
        for (int id = 1; id <= 12; id++)
        {
            var mc1 = _site1.IncludedMovementClasses.FirstOrDefault(o => o.ID == id);
            // When _compareUnderlyingModel is set, site 2 is read from its current version classes
            // instead of its included ones.
            var mc2 = _compareUnderlyingModel
                ? _site2.CurrentVersionMovementClasses.FirstOrDefault(o => o.ID == id)
                : _site2.IncludedMovementClasses.FirstOrDefault(o => o.ID == id);

            if (mc1 == null && mc2 == null)
                continue; //next class

            // In underlying-model mode only classes present in site 1 are reported, so a class
            // found only in site 2 is skipped.
            if (_compareUnderlyingModel && mc1 == null)
                continue; //next class

            var noClassData = true;
            var rowClassHeading = new TableRow();
            // The heading prefers site 2's class object and falls back to site 1's when site 2
            // lacks the class.
            var classCell = new TableCell(createMovementClassLongNameTable(mc2 ?? mc1));
            classCell.ColumnSpan = numberOfColumns;
            classCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
            rowClassHeading.Cells.Add(classCell);
            // The heading is added before its content is known, and noClassData decides after the
            // orientation loop whether it is taken out again.
            rowGroupVehMovCalibrationData.Rows.Add(rowClassHeading);

            #region Orientations
            // Orientations 0 to 7 are matched against each leg's Orientation cast to int, and an
            // orientation with no leg in either site is skipped.
            for (int orientation = 0; orientation < 8; orientation++)
            {
                var leg1Orient = _site1.SortedLegs.FirstOrDefault(o => (int)o.Orientation == orientation);
                var leg2Orient = _site2.SortedLegs.FirstOrDefault(o => (int)o.Orientation == orientation);

                if (leg1Orient == null && leg2Orient == null)
                    continue; //next orientation

                // A non-null row here stands in for all movement rows of this orientation: it is
                // added under the leg heading, marks the class as having data, and the turn loop
                // is skipped.
                var tableRow = CheckOneWayDirection(orientation, true);
                var noLegData = true;

                //Movements (within orientations)
                var SortedExistingMovVehODs1 = from m in _site1.SortedExistingMovVehODs
                                               where (int)m.Origin == orientation
                                               select m;
                var SortedExistingMovVehODs2 = from m in _site2.SortedExistingMovVehODs
                                               where (int)m.Origin == orientation
                                               select m;

                if (SortedExistingMovVehODs1 == null && SortedExistingMovVehODs2 == null)
                    continue; //next orientation

                // In underlying-model mode an orientation with no site 1 origin movements gets no
                // heading.
                if (_compareUnderlyingModel && (SortedExistingMovVehODs1 == null || SortedExistingMovVehODs1.Count() <= 0))
                    continue; //next orientation

                var rowLegHeading = new TableRow();
                var legCell = new TableCell(createLegFromOrientNameTable(leg2Orient ?? leg1Orient));
                legCell.ColumnSpan = numberOfColumns;
                legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLegHeading.Cells.Add(legCell);
                rowGroupVehMovCalibrationData.Rows.Add(rowLegHeading);

                if (tableRow != null)
                {
                    rowGroupVehMovCalibrationData.Rows.Add(tableRow);
                    foundOne = true;
                    noClassData = false;
                    continue; //next orientation
                }

                // Each destination 0 to 7 is matched against the Destination of the movements
                // leaving this origin.
                for (int localTurn = 0; localTurn < 8; localTurn++)
                {
                    var mov1od = SortedExistingMovVehODs1 == null ? null : SortedExistingMovVehODs1.FirstOrDefault(o => (int)o.Destination == localTurn);
                    var mov2od = SortedExistingMovVehODs2 == null ? null : SortedExistingMovVehODs2.FirstOrDefault(o => (int)o.Destination == localTurn);

                    if (mov1od == null && mov2od == null)
                        continue; //next turn

                    if (_compareUnderlyingModel && mov1od == null)
                        continue; //next turn

                    // Only this movement's entries for the current class id are kept.
                    var movMCs1 = mov1od == null ? null : from m in mov1od.CurrentVersionMovementVehicleODMCs
                                                          where m.MC_class == id
                                                          orderby m.Movement_vehicle_od.Destination
                                                          select m;
                    var movMCs2 = mov2od == null ? null : from m in mov2od.CurrentVersionMovementVehicleODMCs
                                                          where m.MC_class == id
                                                          orderby m.Movement_vehicle_od.Destination
                                                          select m;

                    if (movMCs1 == null && movMCs2 == null)
                        continue; //next turn

                    if (_compareUnderlyingModel && (movMCs1 == null || movMCs1.Count() <= 0))
                        continue; //next turn

                    // Because movMCs1 and movMCs2 hold only entries of class id, a match can be
                    // found only on the pass where mcid equals id, and every other pass skips.
                    for (int mcid = 1; mcid <= 12; mcid++)
                    {
                        var localMovVehODMC1 = movMCs1 == null ? null : movMCs1.FirstOrDefault(o => o.MC_class == mcid);
                        var localMovVehODMC2 = movMCs2 == null ? null : movMCs2.FirstOrDefault(o => o.MC_class == mcid);

                        if (localMovVehODMC1 == null && localMovVehODMC2 == null)
                            continue; //next class

                        if (_compareUnderlyingModel && localMovVehODMC1 == null)
                            continue; //next class

                        var movementDataChanged = false;

                        var rowMovement1 = new TableRow();
                        var rowMovement2 = new TableRow();
                        rowMovement1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowMovement2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        // The movement name cells come first, and in underlying-model mode site
                        // 1's movement is passed for both sides. The return value is not used, so
                        // a name difference alone does not keep the rows.
                        CreateRowWithProperties(mov1od, _compareUnderlyingModel ? mov1od : mov2od, rowMovement1, rowMovement2, "ODMovName");

                        var propertyList = new List<String> { "Queue_space", "Vehicle_length" };
                        // A true return from CreateRowWithProperties is taken as a difference and
                        // keeps this pair of rows.
                        if (CreateRowWithProperties(localMovVehODMC1, localMovVehODMC2, rowMovement1, rowMovement2, propertyList.ToArray()))
                            movementDataChanged = true;

                        // The delay shows as _valueNAStr when the site has no entry, as the delay
                        // value when Has_extra_midblock_delay is set, and otherwise as
                        // _valueFalseStr. For example, a site 1 delay of 4 against a site 2 entry
                        // without the flag gives 4 against _valueFalseStr, which differ.
                        var extraDelay1 = (localMovVehODMC1 == null) ? _valueNAStr : localMovVehODMC1.Has_extra_midblock_delay ? localMovVehODMC1.Extra_midblock_delay.ToString() : _valueFalseStr;
                        var extraDelay2 = (localMovVehODMC2 == null) ? _valueNAStr : localMovVehODMC2.Has_extra_midblock_delay ? localMovVehODMC2.Extra_midblock_delay.ToString() : _valueFalseStr;

                        // Equal text gives plain centred cells, while differing text marks the
                        // movement changed and highlights site 1 in red and site 2 in blue.
                        if (extraDelay1.CompareTo(extraDelay2) == 0)
                        {
                            rowMovement1.Cells.Add(createValueCell(extraDelay1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            rowMovement2.Cells.Add(createValueCell(extraDelay2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            movementDataChanged = true;
                            rowMovement1.Cells.Add(createHighLightedCell(extraDelay1, TextAlignment.Center, Brushes.Red, true));
                            rowMovement2.Cells.Add(createHighLightedCell(extraDelay2, TextAlignment.Center, Brushes.Blue, true));
                        }

                        // The turning vehicle factor is compared only for entries whose
                        // Turn_veh_effect_option is 1, and any other entry, or a missing one, is
                        // passed as null.
                        if (CreateRowWithProperties((localMovVehODMC1 == null) ? null : (localMovVehODMC1.Turn_veh_effect_option == 1) ? localMovVehODMC1 : null,
                            (localMovVehODMC2 == null) ? null : (localMovVehODMC2.Turn_veh_effect_option == 1) ? localMovVehODMC2 : null,
                            rowMovement1, rowMovement2, "Turning_veh_factor"))
                            movementDataChanged = true;

                        // The turn radius is compared only where the option is 2, so each entry
                        // shows either the factor or the radius, not both.
                        if (CreateRowWithProperties((localMovVehODMC1 == null) ? null : (localMovVehODMC1.Turn_veh_effect_option == 2) ? localMovVehODMC1 : null,
                            (localMovVehODMC2 == null) ? null : (localMovVehODMC2.Turn_veh_effect_option == 2) ? localMovVehODMC2 : null,
                            rowMovement1, rowMovement2, "Turn_radius"))
                            movementDataChanged = true;

                        propertyList = new List<String> { "Gap_acceptance_factor", "Opposing_veh_factor" };
                        if (CreateRowWithProperties(localMovVehODMC1, localMovVehODMC2, rowMovement1, rowMovement2, propertyList.ToArray()))
                            movementDataChanged = true;

                        // Practical degree of saturation is compared only where the user-specified
                        // flag is set, and otherwise null is passed for that side.
                        if (CreateRowWithProperties((localMovVehODMC1 == null) ? null : localMovVehODMC1.Practical_degree_of_saturation_user ? localMovVehODMC1 : null,
                            (localMovVehODMC2 == null) ? null : localMovVehODMC2.Practical_degree_of_saturation_user ? localMovVehODMC2 : null,
                            rowMovement1, rowMovement2, "Practical_degree_of_saturation"))
                            movementDataChanged = true;

                        // Only add the rows to the page if changes are present
                        if (movementDataChanged == false)
                            continue;

                        // A kept pair clears all three empty flags, so the footer text and both
                        // enclosing headings stay.
                        foundOne = true;
                        noClassData = false;
                        noLegData = false;

                        rowGroupVehMovCalibrationData.Rows.Add(rowMovement1);
                        rowGroupVehMovCalibrationData.Rows.Add(rowMovement2);

                        // A line row across all columns separates each kept pair from the next.
                        var tableRow1 = new TableRow();
                        tableRow1.Cells.Add(createLineCell(numberOfColumns));
                        rowGroupVehMovCalibrationData.Rows.Add(tableRow1);
                    }
                }

                // Removing the leg heading here undoes the early add when no pair under it was
                // kept.
                if (noLegData)
                    rowGroupVehMovCalibrationData.Rows.Remove(rowLegHeading);
            }
            #endregion

            // A class heading stays if any orientation kept rows, including a row from
            // CheckOneWayDirection.
            if (noClassData)
                rowGroupVehMovCalibrationData.Rows.Remove(rowClassHeading);
        }
        #endregion

        (this.FindName("runVehMovCalibFooter") as Run).Text = foundOne ? "" : "No Difference";

        // Padding is applied last so it reaches every row added above, headings included.
        applyRowLeftRightPadding(rowGroupVehMovCalibrationData);
    }
    #endregion
}
