/*
 * Rebuilds the lane movement section of the input report from the current site data. It clears the
 * table body and both header rows, then writes a leg header row and a matching "%" unit row. For
 * each included movement class it adds a spanning class header. Under that header, each approach
 * lane of each sorted leg gets a lane header and one row per exit lane number, with the flow
 * proportion to each destination leg. Row padding is applied once all rows exist.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports;

public partial class InputReport : BaseSiteFlowDocument
{
    private void populateLaneMovementDataTable()
    {
        var tableRowGroup = FindName("rowGroupLaneMovementData") as TableRowGroup;

        // Clearing first lets the method be called again without duplicating rows.
        tableRowGroup.Rows.Clear();

        // The table's column count, not the leg count, is used below as the span for the section
        // header cells.
        int numLegs = (FindName("tableLaneMovementData") as Table).Columns.Count;

        var headerRowLeg = FindName("RowHeaderLeg") as TableRow;
        var headerRowUnit = FindName("RowHeaderUnit") as TableRow;

        // Header cells are also cleared so a rerun replaces the leg names instead of adding to
        // them.
        headerRowLeg.Cells.Clear();
        headerRowUnit.Cells.Clear();
        // The blank first cell sits above the column that holds the exit lane labels.
        headerRowLeg.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
        headerRowUnit.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
        foreach (var leg in Site.SortedLegs)
        {
            headerRowLeg.Cells.Add(createValueCell(leg.OrientationName, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            headerRowUnit.Cells.Add(createValueCell("%", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
        }

        foreach (var mc in Site.IncludedMovementClasses)
        {
                var mcHeaderRow = new TableRow();
                var mcHeaderCell = new TableCell(createMovementClassLongNameTable(mc));
                mcHeaderCell.ColumnSpan = numLegs;
                mcHeaderCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
            
                mcHeaderRow.Cells.Add(mcHeaderCell);
                tableRowGroup.Rows.Add(mcHeaderRow);

            foreach (var leg in Site.SortedLegs)
            foreach (var laneApproach in leg.SortedApproachLanes)
            {
                //determine number of rows needed: the largest number of exit lanes among the destination legs
                int numRowsToAddToMCSection = 0;
                // Keeps the largest exit lane count among this class's destination legs. For
                // example, destination legs with 2 and 3 exit lanes give 3 rows.
                foreach (var laneMovement in laneApproach.LaneApproach.GetSortedLaneApproachMovbyMC(mc))
                    numRowsToAddToMCSection = numRowsToAddToMCSection >= laneMovement.DestinationLeg.NumExitLanes ? numRowsToAddToMCSection : laneMovement.DestinationLeg.NumExitLanes;

                // A lane with no movements in this class gets no lane header and no rows.
                if (numRowsToAddToMCSection <= 0)
                    continue;

                //add rows
                var approachLaneHeaderRow = new TableRow();
                var headerLaneName = new TableCell(createApproachLaneNameWithFromOriginTable(laneApproach));
                headerLaneName.ColumnSpan = numLegs;
                headerLaneName.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                approachLaneHeaderRow.Cells.Add(headerLaneName);
                tableRowGroup.Rows.Add(approachLaneHeaderRow);

                //lane movement rows
                for (int row = 1; row < numRowsToAddToMCSection+1; row++)
                {
                    var tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(TryFindResource("reportInputExitLaneNum") as string + " " + row, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    foreach (var destLeg in Site.SortedLegs)
                    {
                        bool movementMCFound = false;
                        foreach (var laneApproachMvmt in laneApproach.LaneApproach.GetSortedLaneApproachMovbyMC(mc))
                        {
                            var destinationLeg = laneApproachMvmt?.DestinationLeg;
                            if (destinationLeg != destLeg)
                                continue;

                            movementMCFound = true;

                            // Row numbers start at 1 and are matched against SortedLaneNumber. If
                            // a leg has 2 exit lanes, row 3 finds no lane and its cell shows the
                            // NA string.
                            var destLane = destinationLeg?.ExitLanes.FirstOrDefault(l=>l.SortedLaneNumber == row);
                            var laneMovement = destLane != null
                                ? laneApproach.Lane_movements_as_SourceLane.FirstOrDefault(m=>m.DestinationLane == destLane)
                                : null;

                            // Only the movement entry for the current movement class supplies the
                            // proportion.
                            var movement = laneMovement?.CurrentVersionLaneMovementMCs.FirstOrDefault(l => l.Movement_class == mc);

                            // One cell is added for each movement whose destination is this leg.
                            tableRow.Cells.Add(createValueCell(movement != null 
                                ? movement.Flow_proportion.ToString()
                                : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }

                        // A destination leg with no movement of this class still gets one NA cell,
                        // which keeps the row aligned under the leg headers.
                        if (!movementMCFound)
                        {
                            tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                    }
                    tableRowGroup.Rows.Add(tableRow);
                }
            }
        }                
        applyRowLeftRightPadding(tableRowGroup);
    }
}
