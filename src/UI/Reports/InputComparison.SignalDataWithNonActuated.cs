/*
 * Builds the vehicular-movement signal data section of a two-site comparison report as rows of a
 * WPF flow-document table, nested by movement class, approach leg, turn and per-class record. Each
 * movement class and leg gets a header row that is added first and removed again if nothing under
 * it differed, so mostly differing records stay visible. Each record becomes a pair of rows, one
 * per site, filled by CreateRowWithProperties and by phase actuation strings built here, with
 * mismatches drawn in red and blue. When _compareUnderlyingModel is set, the first site decides
 * which records appear. A footer run reports no difference, or that the sites are not both
 * signalised.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for Comparison.xaml
    /// </summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        #region Vehicular movement signal data parameters

        /// <summary>
        /// Populates input data for signalised sites: vehicular movements: 
        /// Traffic data and Timing data.
        /// Non-actuated signals.
        /// </summary>
        private void populateVehMovSignalDataTableWithNonActuated()
        {
            // Both sites must be signalised; otherwise only the footer is set and the method
            // returns before the row group is cleared, so any earlier rows stay in place.
            if (!_site1.IsSignals || !_site2.IsSignals)
            {
                (FindName("runVehMovSignalFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            #region Reset

            (FindName("runArrivalDuringGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_arrivals_during_green");
            (FindName("runStartLossUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_vehicles");
            (FindName("runEndGainUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_vehicles");
            (FindName("runMinGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_vehicles");
            (FindName("runMaxGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_vehicles");
            (FindName("runPhaseActuationUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("") + "%";

            #endregion

            // Set once any differing record or one-way row is added; it decides whether the footer
            // shows "No Difference".
            bool datafound = false;

            TableRowGroup rowGroup = FindName("rowGroupVehMovSignalData") as TableRowGroup;
            // Clearing first lets the method rebuild the table from scratch on every call without
            // duplicating rows.
            rowGroup.Rows.Clear();
            // The table's column count is used as the span of header cells and of the separator
            // line, so headers stretch across the whole table.
            int columns = (FindName("tableVehMovSignalData") as Table).Columns.Count;

            // Movement class IDs are walked from 1 to 12, producing one header section per class
            // that either site has.
            for (int id = 1; id <= 12; id++)
            {
                Movement_class movClass1 = _site1.IncludedMovementClasses.FirstOrDefault(o => o.MCID == id);

                Movement_class movClass2;
                // In underlying-model mode the second site's class is looked up among its
                // current-version classes rather than its included ones.
                if (_compareUnderlyingModel)
                    movClass2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(o => o.MCID == id);
                else
                    movClass2 = _site2.IncludedMovementClasses.FirstOrDefault(o => o.MCID == id);

                // A class missing from both sites is skipped; in underlying-model mode a class
                // missing from the first site is skipped even if the second has it.
                if (movClass1 == null && movClass2 == null)
                    continue;
                if (_compareUnderlyingModel && movClass1 == null)
                    continue;

                // Stays true until some record under this class is shown, in which case the class
                // header is kept.
                bool movClassEmpty = true;
                TableRow tableLocation = new TableRow();

                // The header is taken from the second site's class when it exists, otherwise from
                // the first site's.
                TableCell cell = new TableCell(createMovementClassLongNameTable(movClass2 == null ? movClass1 : movClass2));
                cell.ColumnSpan = columns;
                cell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
                tableLocation.Cells.Add(cell);
                rowGroup.Rows.Add(tableLocation);

                // Orientations 0 to 7 are cast to enumSILegOrientations to find each site's leg in
                // that direction.
                for (int orientation = 0; orientation < 8; orientation++)
                {
                    var leg1 = _site1.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);
                    var leg2 = _site2.SortedLegs.FirstOrDefault(o => o.Orientation == (enumSILegOrientations)orientation);

                    if (leg1 == null && leg2 == null)
                        continue;

                    // Computed before the leg header is built; a non-null result replaces all
                    // per-turn rows for this leg.
                    TableRow oneWayRow = CheckOneWayDirection(orientation, true);
                    bool legEmpty = true;

                    var mts1 = _site1.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);
                    var mts2 = _site2.SortedExistingMovVehODs.Where(o => o.Origin == (enumSILegOrientations)orientation);

                    if (mts1 == null && mts2 == null)
                        continue;
                    if (_compareUnderlyingModel && mts1 == null)
                        continue;
                    // A leg is skipped when neither site has existing vehicle OD movements on it,
                    // or, in underlying-model mode, when the first site has none.
                    if (mts1.Count() <= 0 && (_compareUnderlyingModel || mts2.Count() <= 0))
                        continue;

                    TableRow legRow = new TableRow();
                    cell = new TableCell(createLegFromOrientNameTable(leg2 == null ? leg1 : leg2));
                    cell.ColumnSpan = columns;
                    cell.Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style;
                    legRow.Cells.Add(cell);
                    rowGroup.Rows.Add(legRow);

                    // A one-way leg shows its single row and moves to the next orientation, which
                    // skips the legEmpty check below, so the leg header is kept.
                    if (oneWayRow != null)
                    {
                        rowGroup.Rows.Add(oneWayRow);
                        datafound = true;
                        movClassEmpty = false;
                        continue;
                    }

                    // Local destinations 0 to 7 are matched against each movement's
                    // LocalDestination cast to int.
                    for (int localTurn = 0; localTurn < 8; localTurn++)
                    {
                        Movement_vehicle_od mt1 = (mts1 != null) ? mts1.FirstOrDefault(o => (int)o.LocalDestination == localTurn) : null;
                        Movement_vehicle_od mt2 = (mts2 != null) ? mts2.FirstOrDefault(o => (int)o.LocalDestination == localTurn) : null;

                        if (mt1 == null && mt2 == null)
                            continue;
                        if (_compareUnderlyingModel && mt1 == null)
                            continue;

                        // Only OD classes of the current movement class that are included in the
                        // analysis are compared. They are ordered by destination before being
                        // matched by MCID, which picks the first match.
                        IEnumerable<Movement_vehicle_od_mc> mcs1 = (mt1 == null) ? null : mt1.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.Is_included == true && o.MCID == id)
                            .OrderBy(o => o.Movement_vehicle_od.Destination);
                        IEnumerable<Movement_vehicle_od_mc> mcs2 = (mt2 == null) ? null : mt2.CurrentVersionMovementVehicleODMCs.Where(o => o.Movement_class.Is_included == true && o.MCID == id)
                            .OrderBy(o => o.Movement_vehicle_od.Destination);

                        // The OD classes above are already filtered to MCID == id, so only the
                        // pass where mcid equals id finds records; every other pass has both sides
                        // null and continues.
                        for (int mcid = 1; mcid <= 12; mcid++)
                        {
                            Movement_vehicle_od_mc mc1 = (mcs1 == null) ? null : mcs1.FirstOrDefault(o => o.MCID == mcid);
                            Movement_vehicle_od_mc mc2 = (mcs2 == null) ? null : mcs2.FirstOrDefault(o => o.MCID == mcid);

                            if (mc1 == null && mc2 == null)
                                continue;
                            if (_compareUnderlyingModel && mc1 == null)
                                continue;

                            // Set when any compared value differs; only then are the two site rows
                            // added to the table.
                            bool rowDataFound = false;

                            TableRow row1 = new TableRow();
                            TableRow row2 = new TableRow();
                            row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            // Writes the movement name into both rows; its result is ignored, so a
                            // name alone never makes the pair visible. In underlying-model mode
                            // the first site's movement is used on both sides.
                            CreateRowWithProperties(mt1, _compareUnderlyingModel == true ? mt1 : mt2, row1, row2, "ODMovName");

                            // Arrival type is compared only for records whose coordination type is
                            // 1; a side with another type is passed as null. A true result counts
                            // as a difference, as for every call below.
                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Coordination_type == 1 ? mc1 : null,
                                mc2 != null && mc2.Coordination_type == 1 ? mc2 : null,
                                row1, row2, "Arrival_type"))
                                rowDataFound = true;

                            // Arrival percentage is compared only for records whose coordination
                            // type is 2.
                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Coordination_type == 2 ? mc1 : null,
                                mc2 != null && mc2.Coordination_type == 2 ? mc2 : null,
                                row1, row2, "Arrival_percentage"))
                                rowDataFound = true;

                            // Stop-line travel time is compared only where it is user-given on
                            // that side.
                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Stopline_travel_time_user == true ? mc1 : null,
                                mc2 != null && mc2.Stopline_travel_time_user == true ? mc2 : null,
                                row1, row2, "Stopline_travel_time"))
                                rowDataFound = true;

                            if (CreateRowWithProperties(
                                _site1.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated ? mc1 : null,
                                _site2.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated ? mc2 : null,
                                row1, row2, "Non_actuated"))
                                rowDataFound = true;

                            // Turn-on-red data is compared only when the record's movement allows
                            // turning on red.
                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Movement_vehicle_od.IsTurnOnRedPossible ? mc1 : null,
                                mc2 != null && mc2.Movement_vehicle_od.IsTurnOnRedPossible ? mc2 : null,
                                row1, row2, "Turn_on_red"))
                                rowDataFound = true;

                            // These three properties are compared for every record, without any
                            // condition.
                            IList<string> properties = new List<string>() { "Is_high_priority", "Start_loss", "End_gain" };
                            if (CreateRowWithProperties(mc1, mc2, row1, row2, properties.ToArray()))
                                rowDataFound = true;

                            // Minimum and maximum green times are compared only where the user
                            // supplied them on that side.
                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Minimum_green_time_user == true ? mc1 : null,
                                mc2 != null && mc2.Minimum_green_time_user == true ? mc2 : null,
                                row1, row2, "Minimum_green_time"))
                                rowDataFound = true;

                            if (CreateRowWithProperties(
                                mc1 != null && mc1.Maximum_green_time_user == true ? mc1 : null,
                                mc2 != null && mc2.Maximum_green_time_user == true ? mc2 : null,
                                row1, row2, "Maximum_green_time"))
                                rowDataFound = true;

                            // Phase actuation text for the first site: option 2 shows the
                            // percentage (30 gives "30"), the None and Program options show their
                            // labels, and a missing record or any other option shows N/A.
                            string valueStr1;
                            if (mc1 == null)
                                valueStr1 = _valueNAStr;
                            else if (mc1.Phase_actuation_option == 2)
                                valueStr1 = mc1.Phase_actuation_percent.ToString();
                            else if (mc1.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.None)
                                valueStr1 = _valueNone;
                            else if (mc1.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.Program)
                                valueStr1 = "Program";
                            else
                                valueStr1 = _valueNAStr;

                            // Same mapping for the second site's record.
                            string valueStr2;
                            if (mc2 == null)
                                valueStr2 = _valueNAStr;
                            else if (mc2.Phase_actuation_option == 2)
                                valueStr2 = mc2.Phase_actuation_percent.ToString();
                            else if (mc2.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.None)
                                valueStr2 = _valueNone;
                            else if (mc2.Phase_actuation_option == (int)enumSICyclePhaseActuationOption.Program)
                                valueStr2 = "Program";
                            else
                                valueStr2 = _valueNAStr;

                            // When comparing against the underlying model, the second site's phase
                            // actuation value comes from its model movement class of the row's class,
                            // not from mc2, and is N/A when the model has no such class. When the
                            // first site shows N/A or None, that text is copied across so the pair
                            // compares as equal.
                            if (_compareUnderlyingModel)
                            {
                                if (valueStr1 == _valueNAStr || valueStr1 == _valueNone)
                                    valueStr2 = valueStr1;
                                else
                                    valueStr2 = _site2.Model.Model_movement_classes.FirstOrDefault(o => o.MC_class == mc1.MCID)?.Phase_actuation_percent.ToString() ?? _valueNAStr;
                            }

                            // Equal strings give plain superscript cells; different ones give
                            // highlighted cells, red for the first site and blue for the second,
                            // and mark the pair as differing.
                            if (valueStr1.CompareTo(valueStr2) == 0)
                            {
                                row1.Cells.Add(createValueCell(valueStr1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row2.Cells.Add(createValueCell(valueStr2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                rowDataFound = true;
                                row1.Cells.Add(createHighLightedCell(valueStr1, TextAlignment.Center, Brushes.Red, true));
                                row2.Cells.Add(createHighLightedCell(valueStr2, TextAlignment.Center, Brushes.Blue, true));
                            }

                            // The next two columns are filled with N/A for both sites; because the
                            // two strings are equal, the plain-cell branch is taken.
                            valueStr1 = _valueNAStr;
                            valueStr2 = _valueNAStr;

                            if (valueStr1.CompareTo(valueStr2) == 0)
                            {
                                row1.Cells.Add(createValueCell(valueStr1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row2.Cells.Add(createValueCell(valueStr2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                rowDataFound = true;
                                row1.Cells.Add(createHighLightedCell(valueStr1, TextAlignment.Center, Brushes.Red, true));
                                row2.Cells.Add(createHighLightedCell(valueStr2, TextAlignment.Center, Brushes.Blue, true));
                            }

                            valueStr1 = _valueNAStr;
                            valueStr2 = _valueNAStr;

                            if (valueStr1.CompareTo(valueStr2) == 0)
                            {
                                row1.Cells.Add(createValueCell(valueStr1, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                row2.Cells.Add(createValueCell(valueStr2, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                rowDataFound = true;
                                row1.Cells.Add(createHighLightedCell(valueStr1, TextAlignment.Center, Brushes.Red, true));
                                row2.Cells.Add(createHighLightedCell(valueStr2, TextAlignment.Center, Brushes.Blue, true));
                            }

                            // A differing pair is added along with a separator line, and the flags
                            // are set so the leg and class headers above it are kept.
                            if (rowDataFound)
                            {
                                datafound = true;
                                movClassEmpty = false;
                                legEmpty = false;

                                rowGroup.Rows.Add(row1);
                                rowGroup.Rows.Add(row2);

                                TableRow row = new TableRow();
                                row.Cells.Add(createLineCell(columns));
                                rowGroup.Rows.Add(row);
                            }
                        }
                    }

                    // The leg header was added before its turns were known; it is removed if no
                    // record under it differed.
                    if (legEmpty)
                    {
                        rowGroup.Rows.Remove(legRow);
                    }
                }

                // Likewise, the movement class header is removed when neither a differing record
                // nor a one-way row was added under it.
                if (movClassEmpty)
                {
                    rowGroup.Rows.Remove(tableLocation);
                }
            }

            (FindName("runVehMovSignalFooter") as Run).Text = datafound ? "" : "No Difference";
            // Padding is applied once all rows exist, so it reaches the headers, site rows and
            // separators added above.
            applyRowLeftRightPadding(rowGroup);
        }

        #endregion
    }
}
