/*
 * Builds the two difference tables of the input comparison report, one for origin-destination
 * vehicle movements and one for U-turn settings, by walking each leg orientation of the two sites
 * side by side. For every orientation, a spanning leg header row is added first and removed later
 * if nothing below it differs. CreateRowWithProperties does the per-item comparison and cell
 * filling, and its true result decides whether the site rows are kept. The hasData flag is shared
 * across one table pass, sets that table's footer text and is reset before the next table.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Both row groups are cleared first, so each call rebuilds them from scratch. The named
        /// row groups, tables and footer runs must exist in the document.
        /// </summary>
        private void populateODMovsTable()
        {
            var hasData = false;

            // Each string selects the branch below. With "rowGroup" replaced by "table" it also
            // names the matching Table, so "rowGroupUTurns" becomes "tableUTurns".
            foreach (var table in new[] {"rowGroupODMovs", "rowGroupUTurns"})
            {
                var tables = FindName(table) as TableRowGroup;
                tables.Rows.Clear();

                // Header and separator cells use this column count to span the whole table width.
                var columnCount = (FindName(table.Replace("rowGroup", "table")) as Table).Columns.Count;

                if (table == "rowGroupODMovs")
                {
                    // Orientations are visited in enum order from North up to, but not including,
                    // Left, so a leg with orientation Left or later is never listed.
                    for (var fromOrientation = enumSILegOrientations.North;
                         fromOrientation < enumSILegOrientations.Left;
                         fromOrientation++)
                    {
                        var noDifference = true;
                        var leg1 = _site1.SortedLegs.FirstOrDefault(i => i.Orientation == fromOrientation);
                        var leg2 = _site2.SortedLegs.FirstOrDefault(i => i.Orientation == fromOrientation);

                        // An orientation is shown only when at least one site has a leg there. The
                        // header below uses site 1's leg when present and site 2's otherwise.
                        if (leg1 is null && leg2 is null) continue;

                        // When this returns a row, that row appears under the leg header instead
                        // of the movement comparison. The header is then kept without the
                        // noDifference check.
                        var tableRow = CheckOneWayDirection((int)fromOrientation, true);

                        var legRow = new TableRow();
                        var legCell = new TableCell(createLegFromOrientNameTable(leg1 ?? leg2))
                        {
                            ColumnSpan = columnCount,
                            Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                        };
                        legRow.Cells.Add(legCell);
                        tables.Rows.Add(legRow);

                        if (tableRow is not null)
                        {
                            tables.Rows.Add(tableRow);
                            hasData = true;
                            continue;
                        }

                        // Movements are matched first by origin orientation and then, below, by
                        // local destination, so each compared pair shares the same origin and the
                        // same turn.
                        var ODMovs1 = _site1.SortedPossibleMovement_vehicle_ods.Where(i => i.Origin == fromOrientation);
                        var ODMovs2 = _site2.SortedPossibleMovement_vehicle_ods.Where(i => i.Origin == fromOrientation);

                        if (ODMovs1 is null && ODMovs2 is null) continue;

                        var localTurn = 0;

                        // localTurn steps through the integer values of local destinations from 0
                        // up to, but not including, Arm. Each value yields at most one pair, taken
                        // from the first match in each site's sorted list.
                        while (localTurn < (int) enumSILocalTurns.Arm)
                        {
                            var odMov1 = ODMovs1?.FirstOrDefault(i => (int)i.LocalDestination == localTurn);
                            var odMov2 = ODMovs2?.FirstOrDefault(i => (int)i.LocalDestination == localTurn);

                            // A pair is compared when either site has the movement. When comparing
                            // against the underlying model, movements that exist only in site 2
                            // are skipped.
                            if ((odMov1 is not null || odMov2 is not null) &&
                                (!_compareUnderlyingModel || odMov1 is not null))
                            {
                                // The "|enumLegOrientation" suffix on the first entry is passed
                                // unchanged to CreateRowWithProperties along with the property
                                // names.
                                var columnNames = new List<string>
                                {
                                    nameof(Movement_vehicle_od.Destination) + "|enumLegOrientation",
                                    nameof(Movement_vehicle_od.ODMovName),
                                    nameof(Movement_vehicle_od.Display_od_id)
                                };

                                var legRow1 = new TableRow();
                                var legRow2 = new TableRow();

                                legRow1.Cells.Add(createSiteCell(_site1.Name,
                                    TextAlignment.Left,
                                    FontWeights.Bold));
                                legRow2.Cells.Add(createSiteCell(_site2.Name,
                                    TextAlignment.Left,
                                    FontWeights.Bold));

                                // Both site rows start with a bold site-name cell. They and a
                                // separator line are added only when CreateRowWithProperties
                                // reports a difference; otherwise they are discarded.
                                if (CreateRowWithProperties(odMov1, odMov2, legRow1, legRow2, columnNames.ToArray()))
                                {
                                    hasData = true;
                                    noDifference = false;

                                    tables.Rows.Add(legRow1);
                                    tables.Rows.Add(legRow2);
                                    var lineRow = new TableRow();
                                    lineRow.Cells.Add(createLineCell(columnCount));
                                    tables.Rows.Add(lineRow);
                                }
                            }

                            localTurn++;
                        }

                        // The leg header was added before any comparison, so it is removed again
                        // when none of its turns produced rows.
                        if (noDifference)
                        {
                            tables.Rows.Remove(legRow);
                        }
                    }
                }
                else // U-Turns
                {
                    for (var orientation = enumSILegOrientations.North;
                         orientation < enumSILegOrientations.Left;
                         orientation++)
                    {
                        var hasDifference = false;
                        var leg1 = _site1.SortedLegs.FirstOrDefault(i => i.Orientation == orientation);
                        var leg2 = _site2.SortedLegs.FirstOrDefault(i => i.Orientation == orientation);

                        if (leg1 is null && leg2 is null) continue;

                        var tableRow = CheckOneWayDirection((int)orientation, true);

                        var legRow = new TableRow();
                        var legCell = new TableCell(createLegOrientNameTable(leg1 ?? leg2))
                        {
                            ColumnSpan = columnCount,
                            Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                        };
                        legRow.Cells.Add(legCell);
                        tables.Rows.Add(legRow);

                        if (tableRow is not null)
                        {
                            // The second cell of the returned row is widened to span two columns
                            // in the U-turn table.
                            tableRow.Cells[1].ColumnSpan = 2;
                            tables.Rows.Add(tableRow);
                            hasData = true;
                            continue;
                        }

                        var legRow1 = new TableRow();
                        var legRow2 = new TableRow();

                        legRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        legRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        // A leg is passed only when its U-turn-before-intersection option is
                        // enabled, and null otherwise. A leg with the option disabled therefore
                        // compares the same as a missing leg.
                        if (CreateRowWithProperties(leg1 is not null && leg1.IsUTurnBeforeIntersectionEnabled ? leg1 : null,
                                leg2 is not null && leg2.IsUTurnBeforeIntersectionEnabled ? leg2 : null,
                                legRow1,
                                legRow2,
                                new[] {"Is_uturn_before_intersection"}))
                        {
                            hasDifference = true;
                        }

                        // The second property goes into the same two rows, so both settings for
                        // one leg share a single pair of site rows. A difference from either call
                        // keeps them.
                        if (CreateRowWithProperties(leg1 is not null && leg1.IsExcludeUTurnFromSignalAnalysisEnabled ? leg1 : null,
                                leg2 is not null && leg2.IsExcludeUTurnFromSignalAnalysisEnabled ? leg2 : null,
                                legRow1,
                                legRow2,
                                new[] {"Is_uturn_before_intersection_excluded_from_signal_analysis"}))
                        {
                            hasDifference = true;
                        }

                        // With no difference, the header is removed and the prepared site rows are
                        // never added.
                        if (!hasDifference)
                        {
                            tables.Rows.Remove(legRow);
                            continue;
                        }

                        hasData = true;

                        tables.Rows.Add(legRow1);
                        tables.Rows.Add(legRow2);
                        var lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(columnCount));
                        tables.Rows.Add(lineRow);
                    }
                }

                (FindName(table == "rowGroupODMovs" ? "runODMovFooter" : "runUTurnsFooter") as Run).Text =
                    hasData ? "" : "No Difference";
                // Padding is applied once all of this table's rows are in place.
                applyRowLeftRightPadding(tables);
                // The footer above shows "No Difference" only when this pass added no rows.
                // Resetting the flag makes the next table's footer depend on its own rows alone.
                hasData = false;
            }
        }
    }
}
