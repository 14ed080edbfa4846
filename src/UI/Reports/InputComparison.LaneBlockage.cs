/*
 * Builds the lane blockage section of a report that compares two sites, listing only the places
 * where the lane blockage calibration factor differs. Origin legs, then approach lanes, then exit
 * lane numbers are walked in turn, and each destination orientation becomes one column. For each
 * exit lane, two rows are built, one per site. They are kept only when some destination column
 * differs, and a lane's title row is dropped again if none of its exit lanes differ. The footer
 * text and the row padding are set only after every row is final.
 */
using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills rowGroupLaneBlockageData from _site1 and _site2, and also rebuilds the leg header
        /// row and the footer text, so the method can be run again without leaving old rows behind.
        /// </summary>
        private void populateLaneBlockageDataTable()
        {
            // Becomes false once any row is kept, and that decides whether the footer reads "No
            // Difference".
            bool isRowGroupEmpty = true;

            TableRowGroup row = FindName("rowGroupLaneBlockageData") as TableRowGroup;

            row.Rows.Clear();

            //Find the number of columns of LaneBlockageData table
            int colNum = (this.FindName("tableLaneBlockageData") as Table).Columns.Count;

            // First Row
            TableRow headerRow = FindName("RowLaneBlockageDataHeaderLeg") as TableRow;
            // Delete any contents from the header
            headerRow.Cells.Clear();
            // These two empty header cells come before the destination titles, so each destination
            // title sits over its own column of per-destination cells.
            headerRow.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            headerRow.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            //Orientations of the legs of both sites
            IOrderedEnumerable<enumSILegOrientations> orientations = _site1.SortedLegs.Select(l => l.Orientation)
                .Union(_site2.SortedLegs.Select(l => l.Orientation))
                .OrderBy(o => o);

            //Add destination column header titles
            foreach (enumSILegOrientations orientation in orientations)
            {
                // Orientations come from the union of both sites, so one site may lack this leg;
                // the leg is then taken from the other site and is never null.
                Leg leg = _site1.SortedLegs.FirstOrDefault(l => l.Orientation == orientation);
                if (leg == null)
                    leg = _site2.SortedLegs.FirstOrDefault(l => l.Orientation == orientation);

                headerRow.Cells.Add(createValueCell(leg.OrientationName, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            }

            // Origin orientations are tried by their integer values 0 to 7, so legs are processed
            // in that order and legs whose value is outside that range get no rows.
            for (int originLegNumber = 0; originLegNumber < 8; originLegNumber++)
            {
                Leg originLeg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == originLegNumber);
                Leg originLeg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == originLegNumber);

                if (originLeg1 == null && originLeg2 == null)
                    continue;

                // A non-null result replaces the lane-by-lane detail for this origin leg, as the
                // break further down shows.
                TableRow oneWayRow = CheckOneWayDirection(originLegNumber, true);

                // Lane numbers 0 to 19 are tried, and a lane is reported if either site has it.
                for (int laneNumber = 0; laneNumber < 20; laneNumber++)
                {
                    bool isLaneEmpty = true;

                    Lane lane1 = originLeg1?.SortedApproachLanes.FirstOrDefault(l => l.Laneno == laneNumber);
                    Lane lane2 = originLeg2?.SortedApproachLanes.FirstOrDefault(l => l.Laneno == laneNumber);

                    if (lane1 == null && lane2 == null)
                        continue;

                    // When comparing the underlying model, only lanes that exist in site 1 are
                    // compared.
                    if (_compareUnderlyingModel && lane1 == null)
                        continue;

                    int numExitLanes = 0;
                    Lane_approach approach1 = lane1?.LaneApproach;
                    Lane_approach approach2 = lane2?.LaneApproach;

                    // The exit lane loop runs up to the largest exit lane count of any reachable
                    // destination leg across both sites. For example, destinations with 2 and 3
                    // exit lanes give exit lanes 0 to 2.
                    if (approach1 != null)
                        foreach (var lam in approach1.SortedPossibleLaneApproachMovements_AllMC)
                            if (lam.DestinationLeg.NumExitLanes > numExitLanes)
                                numExitLanes = lam.DestinationLeg.NumExitLanes;

                    if (approach2 != null)
                        foreach (var lam in approach2.SortedPossibleLaneApproachMovements_AllMC)
                            if (lam.DestinationLeg.NumExitLanes > numExitLanes)
                                numExitLanes = lam.DestinationLeg.NumExitLanes;

                    // Lanes with no movement to a leg that has exit lanes produce nothing.
                    if (numExitLanes <= 0)
                        continue;

                    // For a one-way origin, the first lane that has exit lanes adds the leg title
                    // and the one-way row once, and the break then skips the remaining lanes.
                    if (oneWayRow != null)
                    {
                        TableRow legRow = new TableRow();
                        TableCell legCell = new TableCell(createLegFromOrientNameTable(originLeg1 ?? originLeg2));
                        legCell.ColumnSpan = colNum;
                        legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        legRow.Cells.Add(legCell);
                        row.Rows.Add(legRow);
                        row.Rows.Add(oneWayRow);
                        isRowGroupEmpty = false;
                        break;
                    }

                    TableRow laneRow = new TableRow();
                    // The site 2 lane is preferred for the lane title and site 1 is used only when
                    // site 2 lacks the lane.
                    TableCell laneCell = new TableCell(createApproachLaneNameWithFromOriginTable(lane2 ?? lane1));
                    laneCell.ColumnSpan = colNum;
                    laneCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    laneRow.Cells.Add(laneCell);
                    // Added for now and removed again after the exit lane loop if none of its rows
                    // differ.
                    row.Rows.Add(laneRow);

                    for (int exitLaneNumber = 0; exitLaneNumber < numExitLanes; exitLaneNumber++)
                    {
                        bool isDifferent = false;
                        TableRow row1 = new TableRow();
                        TableRow row2 = new TableRow();
                        row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        // The exit lane label comes only from the first possible movement's
                        // destination leg, so it can be null even when other destinations have
                        // this exit lane number.
                        Lane destLane1 = approach1 == null ? null : approach1.SortedPossibleLaneApproachMovements_AllMC.FirstOrDefault()
                            ?.DestinationLeg.ExitLanes.FirstOrDefault(l => l.Laneno == exitLaneNumber);
                        Lane destLane2 = approach2 == null ? null : approach2.SortedPossibleLaneApproachMovements_AllMC.FirstOrDefault()
                            ?.DestinationLeg.ExitLanes.FirstOrDefault(l => l.Laneno == exitLaneNumber);

                        // When comparing the underlying model, exit lanes that site 1's first
                        // destination lacks are skipped.
                        if (_compareUnderlyingModel && destLane1 == null)
                            continue;

                        CreateRowWithProperties(destLane1, destLane2, row1, row2, new[] { "Laneno_ForDisplay|Exit Lane {0}" });

                        //Put the value of the parameter in the cells, according to the destination
                        foreach (enumSILegOrientations destOrientation in orientations)
                        {
                            Lane_movement laneMovement1 = null;
                            Lane_movement laneMovement2 = null;

                            if (approach1 != null)
                            {
                                // If several movements lead to legs with this orientation, the
                                // last one wins, because each match overwrites destLane1 and
                                // laneMovement1.
                                foreach (Lane_approach_movement movement in approach1.SortedPossibleLaneApproachMovements_AllMC)
                                {
                                    Leg destLeg = movement.DestinationLeg;
                                    if (destLeg.Orientation != destOrientation)
                                        continue;

                                    destLane1 = destLeg.ExitLanes.FirstOrDefault(l => l.Laneno == exitLaneNumber);
                                    // The lane movement from this approach lane to the exit lane
                                    // with the same number, or null when the destination leg lacks
                                    // that exit lane.
                                    laneMovement1 = destLane1 != null
                                        ? lane1.Lane_movements_as_SourceLane.FirstOrDefault(m => m.DestinationLane == destLane1)
                                        : null;
                                }
                            }

                            if (approach2 != null)
                            {
                                foreach (Lane_approach_movement movement in approach2.SortedPossibleLaneApproachMovements_AllMC)
                                {
                                    Leg destLeg = movement.DestinationLeg;
                                    if (destLeg.Orientation != destOrientation)
                                        continue;

                                    destLane2 = destLeg.ExitLanes.FirstOrDefault(l => l.Laneno == exitLaneNumber);
                                    laneMovement2 = destLane2 != null
                                        ? lane2.Lane_movements_as_SourceLane.FirstOrDefault(m => m.DestinationLane == destLane2)
                                        : null;
                                }
                            }

                            // A true result marks this exit lane's row pair as differing. One
                            // differing destination is enough to keep both rows.
                            if (CreateRowWithProperties(laneMovement1, laneMovement2, row1, row2, new[] { "Lane_blockage_calib_factor" }))
                                isDifferent = true;
                        }

                        // Only differing pairs are written, each followed by a separator line that
                        // spans all columns.
                        if (isDifferent)
                        {
                            isRowGroupEmpty = false;
                            isLaneEmpty = false;
                            row.Rows.Add(row1);
                            row.Rows.Add(row2);
                            TableRow lineRow = new TableRow();
                            lineRow.Cells.Add(createLineCell(colNum));
                            row.Rows.Add(lineRow);
                        }
                    }

                    // Removes the lane title added earlier when none of its exit lanes produced a
                    // differing row pair.
                    if (isLaneEmpty)
                        row.Rows.Remove(laneRow);
                }
            }

            (FindName("runLaneBloackageFooter") as Run).Text = isRowGroupEmpty ? "No Difference" : "";

            // Padding is applied after all rows are added and removed, so it reaches exactly the
            // rows that are shown.
            applyRowLeftRightPadding(row);
        }
    }
}
