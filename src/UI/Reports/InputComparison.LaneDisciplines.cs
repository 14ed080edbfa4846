/*
 * Builds the lane discipline part of a report comparing two sites. For each leg orientation and
 * each approach lane it pairs the lane movements of both sites and writes two rows per movement,
 * site 1 then site 2, keeping only pairs where something differs. A lane name row is added before
 * its movements are checked and removed again if none of them differed. For a one-way case, only a
 * leg header and the row from CheckOneWayDirection are written. In underlying model mode, the site
 * 2 class list is rebuilt from site 1's movements rather than read from site 2.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : UI.Controls.BaseSite2FlowDocument
    {
        #region Private Methods

        #region Arms
        #region Lane Disciplines

        /// <summary>
        /// Fills rowGroupApproachLaneDisciplines from _site1 and _site2 and sets the footer, so it
        /// relies on the named table elements already existing in the document.
        /// </summary>
        private void populateApproachLaneDisciplines()
        {
            // Set by any added row in any leg, and it decides at the end whether the footer says
            // "No Difference".
            bool legContainsDifferences = false;
            (FindName("runFreeQueueDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_free_queue_distance");
            TableRowGroup rowGroupApproachLaneDisciplines = FindName("rowGroupApproachLaneDisciplines") as TableRowGroup;
            // Old rows are cleared first so calling this again rebuilds the section instead of
            // appending a second copy.
            rowGroupApproachLaneDisciplines.Rows.Clear();
            // Header rows and separator lines span this many columns so they cross the whole
            // table.
            int columnsNumberInApproachDisciplinesTable = (FindName("tableApproachLaneDisciplines") as Table).Columns.Count;

            // Legs are matched by orientation value 0 to 7, not by position, so the two sites line
            // up even when one lacks a leg.
            for (int orientation = 0; orientation < 8; orientation++)
            {
                SI.Data.Leg leg1 = _site1.SortedLegs.FirstOrDefault(x => x.Orientation == (enumSILegOrientations)orientation);
                SI.Data.Leg leg2 = _site2.SortedLegs.FirstOrDefault(x => x.Orientation == (enumSILegOrientations)orientation);
                if (leg1 == null && leg2 == null)
                    continue;

                // A non-null row marks the one-way case handled below and is added in place of
                // lane detail.
                TableRow oneWayDirection = CheckOneWayDirection(orientation, true);

                // create lane approach table rows for two sites
                for (int lane = 0; lane < 20; lane++)
                {
                    bool laneIsEmpty = true; // true until lane movements are added into new rows
                    // SortedLaneNumber starts at 1, so lane number 1 matches loop index 0; lanes
                    // numbered above 20 are never reached.
                    SI.Data.Lane lane1 = leg1?.SortedApproachLanes.FirstOrDefault(x => x.SortedLaneNumber - 1 == lane);
                    SI.Data.Lane lane2 = leg2?.SortedApproachLanes.FirstOrDefault(x => x.SortedLaneNumber - 1 == lane);

                    if (lane1 == null && lane2 == null)
                        continue;
                    // In underlying model mode the site 2 text comes from site 1's movements, so a
                    // lane found only in site 2 has nothing to compare.
                    if (_compareUnderlyingModel && lane1 == null)
                        continue;

                    // The break at the end leaves the lane loop after the first lane found, so the
                    // header and direction rows appear once per leg and always count as a
                    // difference.
                    if (oneWayDirection != null) // if oneway, only the leg name and its direction are shown
                    {
                        TableRow newLegRow = new TableRow();
                        TableCell newLegCell = new TableCell(createLegFromOrientNameTable(leg1 ?? leg2));
                        newLegCell.ColumnSpan = columnsNumberInApproachDisciplinesTable;
                        newLegCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        newLegRow.Cells.Add(newLegCell);

                        // add leg name row
                        rowGroupApproachLaneDisciplines.Rows.Add(newLegRow);
                        rowGroupApproachLaneDisciplines.Rows.Add(oneWayDirection);
                        legContainsDifferences = true;
                        break;
                    }

                    TableRow laneRow = new TableRow();
                    // The lane name is taken from site 2 when it has the lane and from site 1
                    // otherwise.
                    TableCell newLaneCell = new TableCell(createApproachLaneNameWithFromOriginTable(lane2 == null ? lane1 : lane2));
                    newLaneCell.ColumnSpan = columnsNumberInApproachDisciplinesTable;
                    newLaneCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    laneRow.Cells.Add(newLaneCell);

                    // add lane name row
                    rowGroupApproachLaneDisciplines.Rows.Add(laneRow);

                    IEnumerable<SI.Data.Lane_approach_movement> lamovs1 = lane1?.LaneApproach.SortedPossibleLaneApproachMovements_AllMC;
                    IEnumerable<SI.Data.Lane_approach_movement> lamovs2 = lane2?.LaneApproach.SortedPossibleLaneApproachMovements_AllMC;
                    // create lane movement rows for two sites
                    for (int localTurn = 0; localTurn < 8; localTurn++)
                    {
                        bool rowDiffers = false;

                        // Movements are matched by LocalDestination against 0 to 7, so a turn
                        // present in only one site still produces a pair with one null side.
                        SI.Data.Lane_approach_movement lamov1 = lamovs1?.FirstOrDefault(i => i.LocalDestination == localTurn);
                        SI.Data.Lane_approach_movement lamov2 = lamovs2?.FirstOrDefault(i => i.LocalDestination == localTurn);
                        if (lamov1 == null && lamov2 == null)
                            continue;

                        TableRow newRow1 = new TableRow();
                        TableRow newRow2 = new TableRow();

                        newRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        newRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        // These property names are handed to CreateRowWithProperties together with
                        // both movements; its true result marks the pair as differing.
                        List<string> properties = new List<string>(new string[] {
                            "Destination|enumLegOrientation",
                            "ODMovName"
                        });

                        if (CreateRowWithProperties(lamov1, lamov2, newRow1, newRow2, properties.ToArray()))
                            rowDiffers = true;

                        // Free queue is compared only for a movement in a signalised site that has
                        // movement classes on a shared lane; otherwise that side passes null.
                        if (CreateRowWithProperties(
                            lamov1 is { } && _site1.IsSignals && lamov1.HasMovMC && lamov1.Lane_approach.IsShared ? lamov1 : null,
                            lamov2 is { } && _site2.IsSignals && lamov2.HasMovMC && lamov2.Lane_approach.IsShared ? lamov2 : null,
                            newRow1, newRow2, new string[] { "Free_queue" }))
                            rowDiffers = true;

                        // Each string becomes a comma-separated list of the Display_id values of
                        // existing, included movement classes ordered by MC_class, for example "A,
                        // B".
                        string turn1 = "", turn2 = "";

                        if (lamov1 != null)
                        {
                            // only displayed and existing attributes are considered
                            foreach (var mov in lamov1.CurrentVersionLaneApproachMovementMCs
                                .Where(i => i.Exists && i.Movement_class.Is_included)
                                .OrderBy(i => i.MC_class))
                            {
                                if (!turn1.Equals(""))
                                    turn1 += ", " + mov.Movement_class.Display_id;
                                else
                                    turn1 = mov.Movement_class.Display_id;

                                // Here turn2 is built from the same site 1 movements, but a user
                                // class is written as "U" plus MC_class minus 6, so MC_class 8
                                // gives "U2".
                                if (_compareUnderlyingModel)
                                {
                                    if (!turn2.Equals(""))
                                    {
                                        if (mov.Movement_class.Is_userclass)
                                            turn2 += ", U" + (mov.MC_class - 6);
                                        else
                                            turn2 += ", " + mov.Movement_class.Display_id;
                                    }
                                    else
                                    {
                                        if (mov.Movement_class.Is_userclass)
                                            turn2 = "U" + (mov.MC_class - 6);
                                        else
                                            turn2 = mov.Movement_class.Display_id;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A turn missing from site 1 shows the not-available text, and in
                            // underlying model mode so does the other side.
                            turn1 = _valueNAStr;
                            if (_compareUnderlyingModel)
                                turn2 = _valueNAStr;
                        }

                        // Only in normal mode is turn2 read from site 2's own movement classes.
                        if (!_compareUnderlyingModel)
                        {
                            if (lamov2 != null)
                            {
                                // only displayed and existing attributes are considered
                                foreach (var mov in lamov2.CurrentVersionLaneApproachMovementMCs
                                    .Where(i => i.Exists && i.Movement_class.Is_included)
                                    .OrderBy(i => i.MC_class))
                                {
                                    if (!turn2.Equals(""))
                                        turn2 += ", " + mov.Movement_class.Display_id;
                                    else
                                        turn2 = mov.Movement_class.Display_id;
                                }
                            }
                            else
                                turn2 = _valueNAStr;
                        }

                        // Matching lists are written as plain values; a mismatch is written in red
                        // for site 1 and blue for site 2 and marks the pair as differing.
                        if (turn1.CompareTo(turn2) == 0)
                        {
                            newRow1.Cells.Add(createValueCell(turn1, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            newRow2.Cells.Add(createValueCell(turn2, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            rowDiffers = true;
                            newRow1.Cells.Add(createHighLightedCell(turn1, TextAlignment.Left, Brushes.Red, true));
                            newRow2.Cells.Add(createHighLightedCell(turn2, TextAlignment.Left, Brushes.Blue, true));
                        }

                        // Pairs with no difference are dropped, so the report lists only changed
                        // movements, each pair followed by a separator line.
                        if (rowDiffers)
                        {
                            legContainsDifferences = true;
                            laneIsEmpty = false;

                            // add lane movement row
                            rowGroupApproachLaneDisciplines.Rows.Add(newRow1);
                            rowGroupApproachLaneDisciplines.Rows.Add(newRow2);

                            TableRow lineRow = new TableRow();
                            lineRow.Cells.Add(createLineCell(columnsNumberInApproachDisciplinesTable));
                            rowGroupApproachLaneDisciplines.Rows.Add(lineRow);
                        }
                    }

                    // The lane name row was added up front; it is taken out again when none of its
                    // movements added rows, so empty lane headers never appear.
                    if (laneIsEmpty) // lane name row is not needed when no movement row has been added
                        rowGroupApproachLaneDisciplines.Rows.Remove(laneRow);
                }
            }

            (FindName("runLaneDisciplinesFooter") as Run).Text = legContainsDifferences ? "" : "No Difference";
            // Padding is applied once, after every row has been added, so it covers rows from all
            // legs.
            applyRowLeftRightPadding(rowGroupApproachLaneDisciplines);
        }

        #endregion
        #endregion

        #endregion
    }
}
