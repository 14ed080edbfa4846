/*
 * Builds the vehicle movement path part of a report that compares the input data of two sites,
 * showing only the path values that differ. Data goes from movement class to approach leg to turn
 * to the movement class entries of each origin-destination, and one pair of rows is written for
 * each differing entry. Header rows for classes and legs are added first and removed again when
 * nothing under them is written. The flags modified, first and legEmpty carry this state across
 * the nested loops. When _compareUnderlyingModel is set, only data present in the first site is
 * reported, and some values on the second side come from the second site's model.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports {
    public partial class InputComparison : BaseSite2FlowDocument {
        /// <summary>
        /// Rebuilds the rowGroupVehMovPathData rows and the unit labels each time it runs, so it
        /// can be called again after either site changes.
        /// </summary>
        private void populateVehMovPathDataTable() {
            Movement_class movementClass = null, movementClass_exist = null;
            bool first = false;
            bool modified;
            TableRow groupRow;
            TableRowGroup rowGroupLeg;
            int colspan;
            int index;

            (FindName("runApprCruiseSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_cruise_speed");
            (FindName("runExitCruiseSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exit_cruise_speed");
            (FindName("runNegoSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_speed");
            (FindName("runNegoDistUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_distance");
            (FindName("runExitDistUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_veh");
            (FindName("runNegoRadiusUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_radius");

            // Becomes true once any differing row or one-way row is written, and it decides the
            // footer text at the end.
            modified = false;

            rowGroupLeg = FindName("rowGroupVehMovPathData") as TableRowGroup;
            // Old rows are cleared first, so a second run replaces the table instead of adding to
            // it.
            rowGroupLeg.Rows.Clear();

            // Taken from the table's column count so that header, leg and separator cells span the
            // full width.
            colspan = (FindName("tableVehMovPathData") as Table).Columns.Count;


            // Movement class IDs 1 through 12 are scanned in order, and a class with an ID outside
            // that range is never reported.
            for (index = 1; index <= 12; index++) {
                movementClass = _site1.IncludedMovementClasses.FirstOrDefault(mc => mc.ID == index);
                // In underlying model mode the second side is looked up among the current version
                // classes rather than the included ones.
                if (_compareUnderlyingModel)
                    movementClass_exist = _site2.CurrentVersionMovementClasses.FirstOrDefault(mc => mc.ID == index);
                else
                    movementClass_exist = _site2.IncludedMovementClasses.FirstOrDefault(mc => mc.ID == index);

                if (movementClass == null && movementClass_exist == null)
                    continue;
                // In underlying model mode a class missing from the first site is skipped even
                // when the second site has it.
                if (_compareUnderlyingModel && movementClass == null)
                    continue;

                // MovementClass title
                first = true;
                // The header row is added before any path is known to differ. The first flag stays
                // true until a differing path row or a one-way row is written, and only then is the
                // header kept.
                groupRow = new TableRow();
                // The class name comes from the second site's class when it exists, else from the
                // first site's.
                var groupCell = new TableCell(createMovementClassLongNameTable(movementClass_exist ?? movementClass)) { ColumnSpan = colspan };
                groupCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                groupRow.Cells.Add(groupCell);
                rowGroupLeg.Rows.Add(groupRow);

                var orientation_max = 8;
                // Orientations 0 to 7 are cast to enumSILegOrientations, and each site's leg with
                // that orientation is found.
                for (var orientation = 0; orientation < orientation_max; orientation++) {
                    var leg1 = _site1.SortedLegs.FirstOrDefault(leg => leg.Orientation == (enumSILegOrientations)orientation);
                    var leg2 = _site2.SortedLegs.FirstOrDefault(leg => leg.Orientation == (enumSILegOrientations)orientation);
                    if (leg1 == null && leg2 == null)
                        continue;

                    // Called before any path is examined, and a non-null result replaces all path
                    // detail for this leg.
                    TableRow groupRow_OneWay = CheckOneWayDirection(orientation, true);
                    bool legEmpty = true;

                    var modelMvODs_Exist = _site1.SortedExistingMovVehODs.Where(od => od.Origin == (enumSILegOrientations)orientation);
                    var modelMvODs_Exist_Latest = _site2.SortedExistingMovVehODs.Where(od => od.Origin == (enumSILegOrientations)orientation);
                    if (modelMvODs_Exist == null && modelMvODs_Exist_Latest == null)
                        continue;
                    // In underlying model mode a leg is reported only if the first site has
                    // origin-destinations starting there, and Count runs the query to find out.
                    if (_compareUnderlyingModel && (modelMvODs_Exist == null || modelMvODs_Exist.Count() <= 0))
                        continue;

                    // Leg title
                    var legRow = new TableRow();
                    // The leg title uses the second site's leg when present, else the first
                    // site's.
                    var cell = new TableCell(createLegFromOrientNameTable(leg2 ?? leg1)) { ColumnSpan = colspan };
                    cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    legRow.Cells.Add(cell);
                    rowGroupLeg.Rows.Add(legRow);

                    if (groupRow_OneWay != null) {
                        rowGroupLeg.Rows.Add(groupRow_OneWay);
                        modified = true;
                        first = false;
                        // Going straight to the next orientation skips the legEmpty removal below,
                        // so the leg title stays above the one-way row, and the one-way row counts
                        // as a difference.
                        continue;
                    }

                    var localTurn_max = 8;
                    for (var localTurn = 0; localTurn < localTurn_max; localTurn++) {
                        // LocalDestination is matched as an int against turns 0 to 7, taking the
                        // first match on each site.
                        var modelMvOD_Exist = modelMvODs_Exist == null ? null : modelMvODs_Exist.FirstOrDefault(od => (int)od.LocalDestination == localTurn);
                        var modelMvOD_Exist_Latest = modelMvODs_Exist_Latest == null ? null : modelMvODs_Exist_Latest.FirstOrDefault(od => (int)od.LocalDestination == localTurn);
                        if (modelMvOD_Exist == null && modelMvOD_Exist_Latest == null)
                            continue;
                        if (_compareUnderlyingModel && modelMvOD_Exist == null)
                            continue;

                        // Entries are narrowed to the current class ID and ordered by destination,
                        // and the sequence is null only when that side has no origin-destination
                        // for this turn.
                        IOrderedEnumerable<Movement_vehicle_od_mc> ODMCs = modelMvOD_Exist == null ? null :
                            modelMvOD_Exist.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.ID == index).OrderBy(o => o.Movement_vehicle_od.Destination);
                        IOrderedEnumerable<Movement_vehicle_od_mc> ODMCs_Latest = modelMvOD_Exist_Latest == null ? null :
                            modelMvOD_Exist_Latest.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.ID == index).OrderBy(o => o.Movement_vehicle_od.Destination);
                        if (ODMCs == null && ODMCs_Latest == null)
                            continue;
                        if (_compareUnderlyingModel && (ODMCs == null || ODMCs.Count() <= 0))
                            continue;

                        // Because the entries are already filtered to ID equal to index, only the
                        // pass where mcid equals index can find entries, and the other passes end
                        // at the null checks; for example, with index 3 only mcid 3 can produce
                        // rows.
                        for (var mcid = 1; mcid <= 12; mcid++) {
                            var mvODMC = ODMCs == null ? null : ODMCs.FirstOrDefault(o => o.Movement_class.ID == mcid);
                            Movement_vehicle_od_mc mvODMC_Latest = null;
                            if (ODMCs_Latest != null) {
                                // The comparison value is the second site's ODMC of the same class at
                                // this turn, also in underlying model mode.
                                mvODMC_Latest = ODMCs_Latest.FirstOrDefault(o => o.Movement_class.ID == mcid);
                            }
                            if (mvODMC == null && mvODMC_Latest == null)
                                continue;
                            if (_compareUnderlyingModel && mvODMC == null)
                                continue;

                            // Leg column
                            Boolean rowModified = false;
                            // Both rows are filled completely before anyone knows whether they
                            // will be kept: row1 holds the first site and row2 the second.
                            var row1 = new TableRow();
                            var row2 = new TableRow();
                            row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            // The return value is ignored, so the path name alone never marks a
                            // row as modified; in underlying model mode the first site's
                            // origin-destination is passed for both sides.
                            CreateRowWithProperties(modelMvOD_Exist, _compareUnderlyingModel ? modelMvOD_Exist : modelMvOD_Exist_Latest, row1, row2, new String[] { "ODMovName" });

                            // Variable ODMC level attributes
                            if (CreateRowWithProperties(mvODMC, mvODMC_Latest, row1, row2, (new List<String>(new String[] { "Approach_speed", "Exit_speed" })).ToArray())) {
                                // Approach and exit speed are always compared for the pair.
                                rowModified = true;
                            }

                            // ODMC level attributes
                            if (CreateRowWithProperties(
                                mvODMC == null ? null : mvODMC.Negotiation_speed_user ? mvODMC : null,
                                mvODMC_Latest == null ? null : mvODMC_Latest.Negotiation_speed_user ? mvODMC_Latest : null,
                                row1, row2, new String[] { "Negotiation_speed" })) {
                                // Negotiation speed is compared only on a side whose user flag is
                                // set, and a side without the flag is passed as null; the two
                                // checks below follow the same rule for negotiation distance and
                                // exit distance.
                                rowModified = true;
                            }

                            if (CreateRowWithProperties(
                                mvODMC == null ? null : mvODMC.Negotiation_distance_user ? mvODMC : null,
                                mvODMC_Latest == null ? null : mvODMC_Latest.Negotiation_distance_user ? mvODMC_Latest : null,
                                row1, row2, new String[] { "Negotiation_distance" })) {
                                rowModified = true;
                            }

                            if (CreateRowWithProperties(
                                mvODMC == null ? null : mvODMC.Exit_distance_user ? mvODMC : null,
                                mvODMC_Latest == null ? null : mvODMC_Latest.Exit_distance_user ? mvODMC_Latest : null,
                                row1, row2,
                                new String[] { "Exit_distance" })) {
                                rowModified = true;
                            }

                            // Negotiation radius
                            String radiusText = _valueNAStr;
                            // A UserDefined option gives the numeric radius, Straight gives the
                            // literal text, and any other option leaves _valueNAStr.
                            if (mvODMC != null) {
                                if (mvODMC.Negotiation_radius_option == Negotiation_relation_type.UserDefined)
                                    radiusText = mvODMC.Negotiation_radius.ToString();
                                else if (mvODMC.Negotiation_radius_option == Negotiation_relation_type.Straight)
                                    radiusText = "Straight";
                            }

                            String radiusText_Latest = _valueNAStr;
                            if (mvODMC_Latest != null) {
                                if (mvODMC_Latest.Negotiation_radius_option == Negotiation_relation_type.UserDefined)
                                    radiusText_Latest = mvODMC_Latest.Negotiation_radius.ToString();
                                else if (mvODMC_Latest.Negotiation_radius_option == Negotiation_relation_type.Straight)
                                    radiusText_Latest = "Straight";
                            }

                            // In underlying model mode, an N/A or Straight value on the first site
                            // is copied to the second so they never differ; otherwise the first
                            // site's radius is checked against the negotiation radius of the
                            // second site model's ModelMovementVehicleOD, for example "25" against
                            // "30".
                            if (_compareUnderlyingModel) {
                                if (radiusText == _valueNAStr || radiusText == "Straight")
                                    radiusText_Latest = radiusText;
                                else
                                    radiusText_Latest = _site2.Model.ModelMovementVehicleOD.Negotiation_radius.ToString();
                            }

                            // The check is on the text, so "25" against "Straight" differs and is
                            // drawn in red for the first site and blue for the second.
                            if (radiusText.CompareTo(radiusText_Latest) != 0) {
                                rowModified = true;
                                row1.Cells.Add(createHighLightedCell(radiusText, TextAlignment.Center, Brushes.Red, true));
                                row2.Cells.Add(createHighLightedCell(radiusText_Latest, TextAlignment.Center, Brushes.Blue, true));
                            }
                            else {
                                row1.Cells.Add(createValueCell(radiusText, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row2.Cells.Add(createValueCell(radiusText_Latest, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }

                            // A pair with no difference is dropped, along with the name cells
                            // already added to it.
                            if (!rowModified)
                                continue;

                            // Writing a pair marks the report as changed, keeps the class header
                            // and keeps the leg title.
                            modified = true;
                            first = false;
                            legEmpty = false;
                            rowGroupLeg.Rows.Add(row1);
                            rowGroupLeg.Rows.Add(row2);

                            // A separator line follows each written pair.
                            var lineRow = new TableRow();
                            lineRow.Cells.Add(createLineCell(colspan));
                            rowGroupLeg.Rows.Add(lineRow);
                        }
                    }
                    // The leg title is removed when no path row was written under it.
                    if (legEmpty)
                        rowGroupLeg.Rows.Remove(legRow);
                }
                if (first)
                    rowGroupLeg.Rows.Remove(groupRow);
            }

            (FindName("runVehMovPathFooter") as Run).Text = modified ? "" : "No Difference";
            // Padding is applied only after every header, leg, value and separator row has been
            // added, so it covers all of them.
            applyRowLeftRightPadding(rowGroupLeg);
        }
    }
}
