/*
 * Builds the roundabout pedestrian section of the two-site input comparison report by filling a
 * table row group with rows only where the two sites' pedestrian movement inputs differ. It first
 * fills the unit labels, then walks the eight orientations and three movement types and, for
 * staged crossings, a second stage. For each movement it builds one row per site through repeated
 * CreateRowWithProperties calls, and keeps those rows only if any call reports a difference. A leg
 * header row is added before its movements and removed again if none of them differed. Finally, a
 * footer text is set, and cell padding is applied to every row that was kept.
 */
using System;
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
        private void populatePedestrianMovDataRouTable()
        {
            // Becomes true once any movement on any leg differs; it decides the footer text at the
            // end.
            Boolean blnDifference = false;
            var _rowGrupPedRou = FindName("rowGroupPedestriansRou") as TableRowGroup;
            // The row group is cleared first so that calling this again rebuilds the table rather
            // than appending a second copy of the rows.
            _rowGrupPedRou.Rows.Clear();
            // The column count is used both for the leg header span and for the separator line, so
            // each one covers the full table width.
            var pedTableColumnCnt = (FindName("tablePedestriansRou") as Table).Columns.Count;

            //populating units
            (FindName("runPedRou_CrossingDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
            (FindName("runPedRou_ConflictZoneLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
            (FindName("runPedRou_OppngPedFacUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runPedRou_DegSatnUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
            (FindName("runPedRou_WalkingSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
            (FindName("runPedRou_AppTravDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
            (FindName("runPedRou_DownstrDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
            (FindName("runPedRou_QueueSpaceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");

            // The comparison only makes sense when both sites are roundabouts; otherwise the
            // method skips straight to the "not applicable" footer.
            if (_site1.IsRoundabout && _site2.IsRoundabout)
            {
                // Legs are matched across the two sites by orientation, using the integer value of
                // Orientation, so a leg is compared with the other site's leg facing the same way.
                // Orientations with no leg in either site produce no rows.
                for (int orientation = 0; orientation < 8; orientation++)
                {
                    // Starts true for each leg and is cleared as soon as one of its movements
                    // shows a difference; the header row is removed at the end if it is still
                    // true.
                    Boolean blnLegHasNoDiff = true;
                    var leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                    var leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                    if (leg1 != null || leg2 != null)
                    {
                        TableRow _rowLegRou = new TableRow();
                        // The header uses leg1 when it exists and falls back to leg2, so a leg
                        // present in only one site still gets a header.
                        TableCell _legCell = new TableCell(
                            createLegOrientNameTable(leg1 == null ? leg2 : leg1)
                        );
                        _legCell.ColumnSpan = pedTableColumnCnt;
                        _legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        _rowLegRou.Cells.Add(_legCell);
                        _rowGrupPedRou.Rows.Add(_rowLegRou);

                        // Movement types 1 to 3 are checked on each leg, taking the first movement
                        // of each type from each site.
                        for (int type = 1; type <= 3; type++)
                        {
                            Movement_ped movement_ped1 = leg1 == null ? null : leg1.SortedPedMovs.FirstOrDefault(m => m.Type == type);
                            Movement_ped movement_ped2 = leg2 == null ? null : leg2.SortedPedMovs.FirstOrDefault(m => m.Type == type);

                            // A type missing from both sites is skipped, while a type present in
                            // only one site is still compared against null.
                            if (movement_ped1 == null && movement_ped2 == null) continue;

                            int stageCnt = 1;
                            // A second stage is added when either site has a type 3 movement with
                            // a staged sibling and a main crossing volume option other than Same.
                            // For example, if only site 1 qualifies, stageCnt is 2 and site 2 is
                            // compared in the second pass using its own sibling, or null if it has
                            // none.
                            if ((movement_ped1 != null && movement_ped1.Type == 3 && movement_ped1.SiblingMovementStaged != null
                                    && movement_ped1.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.Same)
                                || (movement_ped2 != null && movement_ped2.Type == 3 && movement_ped2.SiblingMovementStaged != null
                                    && movement_ped2.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.Same))
                                stageCnt = 2;

                            for (int stage = 1; stage <= stageCnt; stage++)
                            {
                                if (stage == 2)
                                {
                                    // In the second pass each site switches to the staged sibling
                                    // of the movement used in the first pass.
                                    movement_ped1 = movement_ped1 == null ? null : movement_ped1.SiblingMovementStaged;
                                    movement_ped2 = movement_ped2 == null ? null : movement_ped2.SiblingMovementStaged;
                                }

                                // Each stage builds two candidate rows, one per site, both
                                // starting with the site name in bold. They are added to the table
                                // only if a difference is found.
                                Boolean blnHasDiff = false;
                                TableRow _rowValues1Rou = new TableRow();
                                TableRow _rowValues2Rou = new TableRow();
                                _rowValues1Rou.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                                _rowValues2Rou.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                                List<string> listOfChecks = null;
                                listOfChecks = new List<string>(new string[]{
                                    "TypeString", 
                                                    "Display_id"
                                                });

                                // Each CreateRowWithProperties call adds the listed properties to
                                // both rows and returns true when they differ, and any true result
                                // marks this stage as different.
                                if (CreateRowWithProperties(movement_ped1, movement_ped2, _rowValues1Rou, _rowValues2Rou, listOfChecks.ToArray()))
                                    blnHasDiff = true;

                                // Approach, queue space and exit distance are compared only for
                                // movements without a slip lane zebra crossing, since such
                                // movements are passed in as null.
                                if (CreateRowWithProperties(
                                    movement_ped1 == null ? null : movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1,
                                    movement_ped2 == null ? null : movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2,
                                    _rowValues1Rou, _rowValues2Rou, new[] { 
                                                    "Approach_distance",
                        }))
                                    blnHasDiff = true;

                                if (CreateRowWithProperties(

                                     movement_ped1 == null ? null : movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1,
                                     movement_ped2 == null ? null : movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2, _rowValues1Rou, _rowValues2Rou, new[] { 
                                        "Queue_space" }))
                                    blnHasDiff = true;

                                // Crossing distance is compared only when there is no slip lane
                                // zebra crossing and Crossing_distance_user is set for that
                                // movement.
                                if (CreateRowWithProperties(
                                    movement_ped1 == null ? null : movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1.Crossing_distance_user ? movement_ped1 : null,
                                    movement_ped2 == null ? null : movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2.Crossing_distance_user ? movement_ped2 : null,
                                    _rowValues1Rou, _rowValues2Rou, new[] { 
                            "Crossing_distance"
                                }))
                                    blnHasDiff = true;

                                // The condition is the reverse of the other checks: conflict zone
                                // length is compared only when a slip lane zebra crossing exists
                                // and Conflict_zone_length_user is set.
                                if (CreateRowWithProperties(
                                movement_ped1 == null ? null : !movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1.Conflict_zone_length_user ? movement_ped1 : null,
                                movement_ped2 == null ? null : !movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2.Conflict_zone_length_user ? movement_ped2 : null,
                                _rowValues1Rou, _rowValues2Rou, new[] { 
                                 "Conflict_zone_length"
                                }))
                                    blnHasDiff = true;

                                if (CreateRowWithProperties(
                                     movement_ped1 == null ? null : movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1,
                                     movement_ped2 == null ? null : movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2,
                                     _rowValues1Rou, _rowValues2Rou, new[] { 
                                        "Exit_distance" }))
                                    blnHasDiff = true;
                                // The opposing pedestrian factor is compared for every movement,
                                // whether or not a slip lane is present.
                                if (CreateRowWithProperties(movement_ped1, movement_ped2, _rowValues1Rou, _rowValues2Rou, new[] { 
                                        "Opposing_ped_factor" }))
                                    blnHasDiff = true;

                                // Practical degree of saturation is compared only when there is no
                                // slip lane zebra crossing and the user flag for it is set.
                                if (CreateRowWithProperties(
                                    movement_ped1 == null ? null : movement_ped1.SlipLaneZebraCrossingExists ? null : movement_ped1.Practical_degree_of_saturation_user ? movement_ped1: null,
                                    movement_ped2 == null ? null : movement_ped2.SlipLaneZebraCrossingExists ? null : movement_ped2.Practical_degree_of_saturation_user ? movement_ped2: null,
                                    _rowValues1Rou, _rowValues2Rou, new[] { 
                                    "Practical_degree_of_saturation"
                                    }))
                                    blnHasDiff = true;
                                // Walking speed is compared for every movement.
                                if (CreateRowWithProperties(movement_ped1, movement_ped2, _rowValues1Rou, _rowValues2Rou, new[] { 
                                    "Walking_speed"
                                }))
                                    blnHasDiff = true;

                                // Rows are kept as a pair, followed by a full-width line row that
                                // separates them from the next movement.
                                if (blnHasDiff)
                                {
                                    blnDifference = true;
                                    blnLegHasNoDiff = false;
                                    _rowGrupPedRou.Rows.Add(_rowValues1Rou);
                                    _rowGrupPedRou.Rows.Add(_rowValues2Rou);
                                    TableRow _emptyRow = new TableRow();
                                    _emptyRow.Cells.Add(createLineCell(pedTableColumnCnt));
                                    _rowGrupPedRou.Rows.Add(_emptyRow);
                                }
                            }
                        }
                        // The header row was added before any values were known, so it is removed
                        // here when the leg produced no difference rows.
                        if (blnLegHasNoDiff)
                            _rowGrupPedRou.Rows.Remove(_rowLegRou);
                    }
                }
                (FindName("runPedRouFooter") as Run).Text = blnDifference ? "" : "No Difference";
                // Padding is applied after all rows exist so that it also reaches rows added late
                // in the loop.
                applyRowLeftRightPadding(_rowGrupPedRou);
                return;
            }
            (FindName("runPedRouFooter") as Run).Text = "Data Not Applicable To Both Sites";
            return;
        }
    }
}
