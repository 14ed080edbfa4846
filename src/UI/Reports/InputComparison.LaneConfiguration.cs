/*
 * Builds the lane-configuration section of a report that compares two sites. For each of eight
 * orientations it pairs the leg of _site1 with the leg of _site2 and writes a heading row for that
 * leg. It then adds a pair of rows, followed by a separator row, only for lanes or islands whose
 * properties differ. A different one-way direction, or a layout that cannot be matched item by
 * item, is reported with a single row instead. Pairing follows one of two schemes chosen by
 * _compareUnderlyingModel: each item of the first leg is matched either with one chosen item of
 * the second leg or with the item at the same position once the lane and island counts agree.
 * CreateRowWithProperties both fills the two rows and reports whether anything differs, and that
 * result decides which rows are kept. A heading whose leg showed no difference is removed, and the
 * footer reads "No Difference" only when no leg differed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    /// <summary>
    /// Rebuilds the table from scratch on every call; anyDifference collects results across all
    /// orientations and sets the footer text at the end.
    /// </summary>
    private void populateLaneConfigurationTable()
    {
        bool anyDifference = false;

        // Units shown in the table headings
        (FindName("runFullLaneLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_length");
        (FindName("runFullLaneWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
        (FindName("runFullLaneGradeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_grade");
        (FindName("runIslandFrontWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");
        (FindName("runIslandBackWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_width");

        // Clear table
        TableRowGroup rowGroup = FindName("rowGroupLaneConfig") as TableRowGroup;
        // Clearing first means a second call replaces the rows rather than appending another copy
        // of every leg.
        rowGroup.Rows.Clear();

        // Get number of table columns
        int tableColumnCount = (FindName("tableLaneConfig") as Table).Columns.Count;

        // Orientations are tried as the integers 0 to 7 and compared with the cast value of
        // Leg.Orientation, so a leg whose orientation casts outside that range never appears in
        // the table.
        for (int orientation = 0; orientation < 8; orientation++)
        {
            // Starts true and is cleared only when a difference pair or a mismatch message is
            // added for this leg; it decides whether the heading row is removed at the bottom of
            // the loop.
            bool thisLegIsIdentical = true;

            // Look for the two legs we're comparing
            Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
            // FirstOrDefault gives null when a site has no leg at this orientation, so either leg
            // may be null from here on.
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

            // No fun to do?
            if (leg1 == null && leg2 == null) continue;

            // Computed before the heading is built so that, when a row comes back, it can be
            // placed directly under the heading.
            TableRow oneWayRow = CheckOneWayDirection(orientation, true);

            // Create the leg highlight row
            TableRow legHeaderRow = new();

            // The heading describes whichever leg exists, and the first site's leg is preferred
            // when both do.
            TableCell legHeaderCell = new(createLegOrientNameTable(leg1 == null ? leg2 : leg1));

            // span across the empty cells in the rows
            legHeaderCell.ColumnSpan = tableColumnCount;
            // TryFindResource returns null when the key is not found, which leaves the cell with
            // its default style rather than throwing.
            legHeaderCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

            legHeaderRow.Cells.Add(legHeaderCell);
            // The heading is added before it is known whether the leg differs; if nothing is
            // reported, it is taken out again at the end of the iteration.
            rowGroup.Rows.Add(legHeaderRow);

            // Legs of different one-way direction are reported as such
            if (oneWayRow != null)
            {
                rowGroup.Rows.Add(oneWayRow);
                anyDifference = true;
                // This continue skips the item comparison and also the heading removal at the
                // bottom of the loop, so the heading stays above the one-way row.
                continue;
            }

            // Get ordered list of lane / island items for each of the legs being compared
            IEnumerable<Leg_item> leg1LegItems = leg1.SortedLegItems;
            IEnumerable<Leg_item> leg2LegItems = leg2.SortedLegItems;

            if (leg1LegItems == null && leg2LegItems == null) continue;

            // In this mode each item of the first leg is compared with one chosen item of the
            // second leg, not with the item at the same position, so the legs need not have equal
            // numbers of lanes and islands.
            if (_compareUnderlyingModel)
            {
                // Replaced before it is read whenever the current item is an approach lane; island
                // and exit-lane items never read it.
                Leg_item leg2ApproachItem = new Leg_item();
                // Every exit lane of the first leg is compared with this single lane, the first
                // non-approach lane in the second leg's sorted order. When the second leg has
                // none, null goes in its place.
                Leg_item leg2ExitItem = leg2LegItems.FirstOrDefault(l => l.IsLane && !l.Lane.IsApproachLane);
                // Likewise, every strip island of the first leg is compared with the second leg's
                // first island.
                Leg_item leg2IslandItem = leg2LegItems.FirstOrDefault(l => l.Island != null);

                foreach (Leg_item leg1LegItem in leg1LegItems)
                {
                    bool rowDiffers = false;
                    List<string> columns = null;

                    TableRow leg1TableRow = new();
                    TableRow leg2TableRow = new();

                    // Each row of a pair starts with its site name in bold, so the pair reads as
                    // the first site over the second.
                    leg1TableRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    leg2TableRow.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // Any item that is not a lane is treated as an island and read through its
                    // Island property.
                    if (!leg1LegItem.IsLane)
                    {
                        // Each entry names a property, optionally followed by a bar and either a
                        // format string such as "Strip Island {0}" or a text key. The island
                        // number plus seven empty entries fill eight positions, so the island's
                        // width falls in ninth place, after the eight positions that lane rows
                        // use.
                        columns =
                        [
                            "Island_no|Strip Island {0}",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "",
                            "Width",
                            "Width_back",
                            "Fill_style|dialogtextGeometryFillStyle",
                            "ConnectedIsland_ShortName_ForDisplay_Str",
                            "Is_pedstage_separator",
                            "Is_short"
                        ];

                        // CreateRowWithProperties returns true when a listed property differs.
                        // rowDiffers only ever moves from false to true, so a single differing
                        // call is enough to keep the pair.
                        if (CreateRowWithProperties(leg1LegItem.Island, leg2IslandItem?.Island, leg1TableRow,
                                leg2TableRow, columns.ToArray()))
                            rowDiffers = true;
                    }
                    else if (leg1LegItem.ApproachLane == null)
                    {
                        // Exit lanes have no type, control type or slip control, so three empty
                        // entries take those places. Lane number, configuration, three empties,
                        // length, width and grade make eight positions, the same count an
                        // approach-lane row fills.
                        columns =
                        [
                            "Laneno_ForDisplay|Exit Lane {0}",
                            "Configuration|enumLaneConfig",
                            "",
                            "",
                            ""
                        ];

                        if (CreateRowWithProperties(leg1LegItem.Lane, leg2ExitItem?.Lane, leg1TableRow,
                                leg2TableRow, columns.ToArray()))
                            rowDiffers = true;

                        // Length is compared only for a lane whose Configuration equals 1.
                        // Otherwise null is passed for that side, including when just one of the
                        // two lanes has Configuration 1.
                        if (CreateRowWithProperties(
                                leg1LegItem.Lane.Configuration == 1 ? leg1LegItem.Lane : null,
                                leg2ExitItem?.Lane.Configuration == 1 ? leg2ExitItem.Lane : null,
                                leg1TableRow, leg2TableRow, "Length"))
                            rowDiffers = true;

                        columns = ["Width", "Grade"];

                        if (CreateRowWithProperties(leg1LegItem.Lane, leg2ExitItem?.Lane, leg1TableRow,
                                leg2TableRow, columns.ToArray()))
                            rowDiffers = true;
                    }
                    else
                    {
                        // Choose the lane of the other leg to compare with, based on whether site is driven on left or not
                        if (_site1.Driveonleft)
                        {
                            // Driving on the left, a non-contraflow lane whose Laneno is
                            // leg1.NumApproachLanes - 1, at a site where _site1.IsSignals is true,
                            // pairs with the second leg's lane numbered leg2.NumApproachLanes - 1.
                            // For example, with three approach lanes against four, lane 2 pairs
                            // with lane 3. Every other approach lane pairs with the second leg's
                            // first approach lane in sorted order.
                            if (!leg1LegItem.Lane.IsContraflowLane &&
                                leg1LegItem.Lane.Laneno == leg1.NumApproachLanes - 1 && _site1.IsSignals)
                                leg2ApproachItem = leg2LegItems.FirstOrDefault(l =>
                                    l.IsLane && l.Lane.IsApproachLane && l.Lane.Laneno == leg2.NumApproachLanes - 1);
                            else
                                leg2ApproachItem = leg2LegItems.FirstOrDefault(l =>
                                {
                                    // Non-lane items are rejected before Lane is read.
                                    if (!l.IsLane) return false;
                                    return l.Lane.IsApproachLane;
                                });
                        }
                        else
                        {
                            // Driving on the right, the same test uses lane 0 on both legs. Every
                            // other approach lane pairs with the second leg's last approach lane,
                            // found with LastOrDefault instead of FirstOrDefault.
                            if (!leg1LegItem.Lane.IsContraflowLane && leg1LegItem.Lane.Laneno == 0 &&
                                _site1.IsSignals)
                                leg2ApproachItem = leg2LegItems.FirstOrDefault(l =>
                                    l.IsLane && l.Lane.IsApproachLane && l.Lane.Laneno == 0);
                            else
                                leg2ApproachItem = leg2LegItems.LastOrDefault(l =>
                                {
                                    if (!l.IsLane) return false;
                                    return l.Lane.IsApproachLane;
                                });
                        }

                        // An approach row starts with number, configuration, type and control
                        // type. Slip control, length, width and grade follow from the calls below,
                        // giving eight positions in all.
                        columns =
                        [
                            "Laneno_ForDisplay|App. Lane {0}",
                            "Configuration|enumLaneConfig",
                            "Type|dialogtextGeometryLaneType",
                            "Control_type|dialogtextGeometryLaneCtrl"
                        ];

                        // leg2ApproachItem is null when the second leg has no matching approach
                        // lane, and the ?. then passes null as the second object.
                        if (CreateRowWithProperties(leg1LegItem.Lane, leg2ApproachItem?.Lane, leg1TableRow,
                                leg2TableRow, columns.ToArray()))
                            rowDiffers = true;

                        // Slip control type is read from LaneApproach, and only for slip lanes.
                        // The == true turns the nullable result of ?. into false when no second
                        // lane was found.
                        if (CreateRowWithProperties(
                                leg1LegItem.Lane.IsSlipLane ? leg1LegItem.Lane.LaneApproach : null,
                                leg2ApproachItem?.Lane.IsSlipLane == true ? leg2ApproachItem.Lane.LaneApproach : null,
                                leg1TableRow, leg2TableRow,
                                "Slip_control_type|dialogtextGeometrySlipLaneCtrl"))
                            rowDiffers = true;

                        // Length follows the same Configuration == 1 rule as on exit lanes.
                        if (CreateRowWithProperties(
                                leg1LegItem.Lane.Configuration == 1 ? leg1LegItem.Lane : null,
                                leg2ApproachItem?.Lane.Configuration == 1 ? leg2ApproachItem.Lane : null,
                                leg1TableRow, leg2TableRow, "Length"))
                            rowDiffers = true;

                        columns = ["Width", "Grade"];

                        if (CreateRowWithProperties(leg1LegItem.Lane, leg2ApproachItem?.Lane, leg1TableRow,
                                leg2TableRow, columns.ToArray()))
                            rowDiffers = true;
                    }

                    // A pair with no differences is dropped here and never reaches the row group.
                    if (!rowDiffers) continue;

                    anyDifference = true;
                    thisLegIsIdentical = false;

                    // And the differences in this row
                    rowGroup.Rows.Add(leg1TableRow);
                    // The first site's row always comes before the second site's row.
                    rowGroup.Rows.Add(leg2TableRow);

                    TableRow lineRow = new();

                    // createLineCell receives the full column count so the separator can cover the
                    // whole table width.
                    lineRow.Cells.Add(createLineCell(tableColumnCount));
                    rowGroup.Rows.Add(lineRow);
                }
            }
            else
            {
                // Cleared by any structural mismatch, after which one message row reports the leg
                // instead of a full item-by-item account.
                bool legsMatch = true;

                // A different number of items rules out positional matching straight away.
                if (leg1LegItems.Count() != leg2LegItems.Count())
                {
                    legsMatch = false;
                }
                else if (leg1 != null && leg2 != null)
                {
                    // Need to check for different number of lanes and islands beforehand
                    // because differences interfere with the item by item comparison
                    if (leg1.SortedApproachLanes.Count() != leg2.SortedApproachLanes.Count() ||
                        leg1.SortedExitLanes.Count() != leg2.SortedExitLanes.Count() ||
                        leg1.SortedIslands.Count() != leg2.SortedIslands.Count())
                    {
                        legsMatch = false;
                    }
                    else
                    {
                        // Positions run from 0 to at most 49. The loop usually stops earlier, at
                        // the first position where neither leg has a lane or island with that
                        // number.
                        for (int position = 0; position < 50; position++)
                        {
                            // An item matches a position when its lane number or its island number
                            // equals it. FirstOrDefault takes the first such item in sorted order.
                            Leg_item leg1LegItem = leg1.SortedLegItems.FirstOrDefault(l => (l.IsLane && l.Lane.Laneno == position) || (l.IsIsland && l.Island.Island_no == position));
                            Leg_item leg2LegItem = leg2.SortedLegItems.FirstOrDefault(l => (l.IsLane && l.Lane.Laneno == position) || (l.IsIsland && l.Island.Island_no == position));

                            // Stopping at the first empty position means items numbered beyond a
                            // gap are not visited.
                            if (leg1LegItem == null && leg2LegItem == null) break;

                            bool rowDiffers = false;
                            List<string> columns = null;

                            TableRow leg1TableRow = new();
                            TableRow leg2TableRow = new();

                            leg1TableRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            leg2TableRow.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            // Lane against island?
                            if (leg1LegItem.IsLane != leg2LegItem.IsLane)
                            {
                                // A lane facing an island makes the later positions unmatched, so
                                // the loop stops. Pairs already added for earlier positions stay
                                // above the message row.
                                legsMatch = false;
                                break;
                            }

                            if (leg1LegItem.IsLane)
                            {
                                // Approach lane against exit lane?
                                if ((leg1LegItem.ApproachLane == null) != (leg2LegItem.ApproachLane == null))
                                {
                                    legsMatch = false;
                                    break;
                                }

                                if (leg1LegItem.ApproachLane != null)
                                {
                                    columns =
                                    [
                                        "Laneno_ForDisplay|App. Lane {0}",
                                        "Configuration|enumLaneConfig",
                                        "Type|dialogtextGeometryLaneType",
                                        "Control_type|dialogtextGeometryLaneCtrl"
                                    ];

                                    // Both items come from the same position here, so lane n of
                                    // one leg is compared with lane n of the other.
                                    if (CreateRowWithProperties(leg1LegItem.Lane, leg2LegItem.Lane, leg1TableRow,
                                            leg2TableRow, columns.ToArray()))
                                        rowDiffers = true;

                                    if (CreateRowWithProperties(
                                            leg1LegItem.Lane.IsSlipLane ? leg1LegItem.Lane.LaneApproach : null,
                                            leg2LegItem.Lane.IsSlipLane ? leg2LegItem.Lane.LaneApproach : null,
                                            leg1TableRow, leg2TableRow,
                                            "Slip_control_type|dialogtextGeometrySlipLaneCtrl"))
                                        rowDiffers = true;

                                    if (CreateRowWithProperties(
                                            leg1LegItem.Lane.Configuration == 1 ? leg1LegItem.Lane : null,
                                            leg2LegItem.Lane.Configuration == 1 ? leg2LegItem.Lane : null,
                                            leg1TableRow, leg2TableRow, "Length"))
                                        rowDiffers = true;

                                    columns = ["Width", "Grade"];

                                    if (CreateRowWithProperties(leg1LegItem.Lane, leg2LegItem.Lane, leg1TableRow,
                                            leg2TableRow, columns.ToArray()))
                                        rowDiffers = true;
                                }
                                else
                                {
                                    columns =
                                    [
                                        "Laneno_ForDisplay|Exit Lane {0}",
                                        "Configuration|enumLaneConfig",
                                        "",
                                        "",
                                        ""
                                    ];

                                    if (CreateRowWithProperties(leg1LegItem.Lane, leg2LegItem.Lane, leg1TableRow,
                                            leg2TableRow, columns.ToArray()))
                                        rowDiffers = true;

                                    if (CreateRowWithProperties(
                                            leg1LegItem.Lane.Configuration == 1 ? leg1LegItem.Lane : null,
                                            leg2LegItem.Lane.Configuration == 1 ? leg2LegItem.Lane : null,
                                            leg1TableRow, leg2TableRow, "Length"))
                                        rowDiffers = true;

                                    columns = ["Width", "Grade"];

                                    if (CreateRowWithProperties(leg1LegItem.Lane, leg2LegItem.Lane, leg1TableRow,
                                            leg2TableRow, columns.ToArray()))
                                        rowDiffers = true;
                                }
                            }
                            else
                            {
                                // Front width is not compared for roundabout splitter islands
                                if (leg1LegItem.Island.Is_rou_splitter && leg2LegItem.Island.Is_rou_splitter)
                                    columns =
                                    [
                                        "Island_no|Strip Island {0}",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "Width_back",
                                        "Fill_style|dialogtextGeometryFillStyle",
                                        "ConnectedIsland_ShortName_ForDisplay_Str",
                                        "Is_pedstage_separator",
                                        "Is_short"
                                    ];
                                else
                                    columns =
                                    [
                                        "Island_no|Strip Island {0}",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "",
                                        "Width",
                                        "Width_back",
                                        "Fill_style|dialogtextGeometryFillStyle",
                                        "ConnectedIsland_ShortName_ForDisplay_Str",
                                        "Is_pedstage_separator",
                                        "Is_short"
                                    ];

                                // Both island lists have fourteen entries and differ only in the
                                // ninth, which is empty when both islands are roundabout
                                // splitters. Front width is therefore left out only when both
                                // sides are splitters.
                                if (CreateRowWithProperties(leg1LegItem.Island, leg2LegItem.Island, leg1TableRow,
                                        leg2TableRow, columns.ToArray()))
                                    rowDiffers = true;
                            }

                            // As in the other mode, a pair without differences is discarded.
                            if (!rowDiffers) continue;

                            anyDifference = true;
                            thisLegIsIdentical = false;

                            // And the differences in this row
                            rowGroup.Rows.Add(leg1TableRow);
                            rowGroup.Rows.Add(leg2TableRow);

                            TableRow lineRow = new();

                            lineRow.Cells.Add(createLineCell(tableColumnCount));
                            rowGroup.Rows.Add(lineRow);
                        }
                    }
                }

                // Legs could not be matched item by item
                if (!legsMatch)
                {
                    // Marking the difference keeps the leg heading and stops the footer from
                    // reading "No Difference".
                    anyDifference = true;
                    thisLegIsIdentical = false;

                    // The orientation name comes from the first site's leg when it exists,
                    // otherwise from the second site's leg.
                    string message = string.Format(
                        "There are differences in the configuration of the approach lanes, exit lanes or strip islands in the {0} leg of the two Sites.",
                        leg1 != null ? leg1.OrientationName : leg2 != null ? leg2.OrientationName : "");

                    TableRow messageRow = new();
                    messageRow.Cells.Add(createHighLightedCell(message, TextAlignment.Left, Brushes.Blue, false));
                    messageRow.Cells[0].ColumnSpan = 5;

                    rowGroup.Rows.Add(messageRow);
                }
            }

            // This leg was consistent? Then drop its heading
            if (thisLegIsIdentical)
                rowGroup.Rows.Remove(legHeaderRow);
        }

        (FindName("runLaneConfigFooter") as Run).Text = anyDifference ? "" : "No Difference";

        // Padding is applied once, after every row exists, so it also reaches the one-way rows and
        // the message rows.
        applyRowLeftRightPadding(rowGroup);
    }
}
