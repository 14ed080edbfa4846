/*
 * Builds the vehicle movement path table of the input report. It first writes the unit labels for
 * the speed, distance and radius columns from the site's numeric data item settings. It then
 * clears and refills one table row group. For each included movement class it adds a heading row.
 * Under that, each origin leg gets a heading row, followed by one row per movement record of that
 * class. The method needs the named runs, table and row group to exist in the document.
 */
namespace AlroVex.SI.UI.Reports
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;

    public partial class InputReport : BaseSiteFlowDocument
    {
        //
        // VEHICLE TURNING MOVEMENT PATH DATA TABLE
        //

        private void populateVehMovPathDataTable()
        {
            (FindName("runApprCruiseSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_cruise_speed");

            (FindName("runExitCruiseSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exit_cruise_speed");

            (FindName("runNegoSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_speed");

            (FindName("runNegoDistUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_distance");

            (FindName("runExitDistUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_veh");

            (FindName("runNegoRadiusUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_negotiation_radius");

            // Clearing first means a second call rebuilds the rows instead of appending
            // duplicates.
            var rowGroup = FindName("rowGroupVehMovPathData") as TableRowGroup;
            rowGroup.Rows.Clear();
            // The column count lets each heading cell span the whole table width.
            var ncolumns = (FindName("tableVehMovPathData") as Table).Columns.Count;

            // A class heading row is kept even when no leg below it produces data rows, because
            // only leg headings are removed afterwards.
            foreach (var mc in Site.IncludedMovementClasses)
            {
                var rowMC = new TableRow();
                var txtMovementClassName = new TableCell(createMovementClassLongNameTable(mc))
                {
                    ColumnSpan = ncolumns,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                rowMC.Cells.Add(txtMovementClassName);
                rowGroup.Rows.Add(rowMC);

                foreach (var leg in Site.SortedLegs)
                {
                    // The vehicle origin-destination movements are selected by their origin leg. A
                    // leg with none of them is skipped before any heading is added.
                    var odmovs = Site.SortedPossibleMovement_vehicle_ods.Where(o => o.OriginLeg == leg);                    
                    if (odmovs == null || odmovs.Count() <=0)
                        continue;

                    // The leg heading is added before it is known whether any data rows follow.
                    // The flag hasEntries records this so the heading can be taken out later.
                    var rowLeg = new TableRow();
                    var legName = new TableCell(createLegFromOrientNameTable(leg))
                    {
                        ColumnSpan = ncolumns,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    rowLeg.Cells.Add(legName);
                    rowGroup.Rows.Add(rowLeg);

                    bool hasEntries = false;
                    foreach (var odmov in odmovs)
                    {
                        // The movement records are narrowed to the current movement class by ID
                        // and ordered by the destination of their origin-destination movement.
                        IOrderedEnumerable<Movement_vehicle_od_mc> odmovmcs = odmov.CurrentVersionMovementVehicleODMCs.Where(o => o.MC_class == mc.ID).OrderBy(o => o.Movement_vehicle_od.Destination);

                        if (odmovmcs.Count() > 0)
                        {
                            hasEntries = true;
                            foreach (var odmov_mc in odmovmcs)
                            {
                                // Cells are added in column order. Speeds go through the
                                // numeric-cell helper with their data item key. Negotiation speed,
                                // negotiation distance and exit distance show their value only
                                // when the matching _user flag is set, and otherwise show
                                // _valueNAStr. The radius shows its value for UserDefined, the
                                // text Straight for Straight, and _valueNAStr for any other
                                // option.
                                var row = new TableRow();

                                // 1 MOVEMENT NAME
                                row.Cells.Add(createValueCell(odmov_mc.Movement_vehicle_od.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // 2 APPROACH CRUISE SPEED
                                row.Cells.Add(createNumericValueCell(odmov_mc.Approach_speed, "numericdataitem_approach_cruise_speed"));

                                // 3 EXIT CRUISE SPEED
                                row.Cells.Add(createNumericValueCell(odmov_mc.Exit_speed, "numericdataitem_exit_cruise_speed"));

                                // 4 NEGOTIATION SPEED
                                row.Cells.Add(createValueCell((odmov_mc.Negotiation_speed_user ? odmov_mc.Negotiation_speed.ToString() : _valueNAStr), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                // 5 NEGOTIATION DISTANCE
                                row.Cells.Add(createValueCell((odmov_mc.Negotiation_distance_user ? odmov_mc.Negotiation_distance.ToString() : _valueNAStr), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                // 6 EXIT DISTANCE
                                row.Cells.Add(createValueCell((odmov_mc.Exit_distance_user ? odmov_mc.Exit_distance.ToString() : _valueNAStr), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                // 7 NEGOTIATION RADIUS
                                row.Cells.Add(createValueCell(odmov_mc.Negotiation_radius_option == Negotiation_relation_type.UserDefined ? odmov_mc.Negotiation_radius.ToString() : odmov_mc.Negotiation_radius_option == Negotiation_relation_type.Straight ? "Straight" : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                rowGroup.Rows.Add(row);

                            }
                        }
                    }
                    // For example, a leg that has two possible movements but no records for this
                    // class would leave an empty heading, so that heading row is removed.
                    if(hasEntries == false)
                    {
                        rowGroup.Rows.Remove(rowLeg);
                    }
                }
            }

            // Padding is applied once after all rows exist, so it reaches every heading and data
            // row.
            applyRowLeftRightPadding(rowGroup);
        }


    }
}
