/*
 * Builds the general pedestrian section of a two-site comparison report. It walks leg orientations
 * 0 to 7, and within each the pedestrian movement types 1 to 3. For each movement it builds a pair
 * of rows, one per site, by calling CreateRowWithProperties once per property group with the two
 * movements, or with null for a side where that property should not be shown. A true result from
 * any of those calls is what commits the pair and a divider line to the table. A leg title row is
 * added first and removed again if none of its movements commit anything. The footer Run is set to
 * not applicable, no difference, or cleared.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputComparison.xaml
    /// </summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Create the general pedestrian movement data table, listing only values that differ between the two sites
        /// </summary>
        private void populatePedestrianMovDataGeneralTable() {

            // Both sites must have pedestrian data enabled; otherwise only the footer is set and
            // the row group is returned without being cleared or rebuilt.
            if (!_site1.IsPedDataEnabled || !_site2.IsPedDataEnabled) {
                (FindName("runPedGeneralFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // Shared across every orientation, type and pass, so a single committed row pair
            // anywhere clears the "No Difference" footer.
            bool hasContent = false; //To determine whether any data to output that differs
            TableRowGroup tableRowGroupPedestriansGeneral = FindName("rowGroupPedestriansGeneral") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of every row.
            tableRowGroupPedestriansGeneral.Rows.Clear();
            // The column count sets the span of each leg title cell and each divider line.
            int columnCount = (FindName("tablePedestriansGeneral") as Table).Columns.Count;

            //Update units in headings
            (FindName("runPedRou_CrossingDistanceUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
            (FindName("runPedRou_ConflictZoneLengthUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
            (FindName("runPedRou_OppngPedFacUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runPedRou_DegSatnUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
            (FindName("runPedRou_WalkingSpeedUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
            (FindName("runPedRou_AppTravDistanceUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
            (FindName("runPedRou_DownstrDistanceUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
            (FindName("runPedRou_QueueSpaceUnitGeneral") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");


            //First loop through orientations
            for (int orientation = 0; orientation < 8; orientation++) {
                // Reset for each orientation; it decides whether that orientation's title row
                // survives.
                bool legHasNoContent = true;

                //Find legs at each orientation from each site
                Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                // Only the first leg at an orientation is used. Either lookup may be null when one
                // site has no leg there.
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                // An orientation is skipped outright only when neither site has a leg at it.
                if (leg1 == null && leg2 == null) continue;

                //Leg title row spanning all columns
                TableRow rowLeg = new TableRow();
                // The title comes from the first site's leg when it exists, otherwise from the
                // second site's leg.
                TableCell cellLeg = new TableCell(createLegOrientNameTable(leg1 ?? leg2));
                cellLeg.ColumnSpan = columnCount;
                cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLeg.Cells.Add(cellLeg);
                // The title is added before it is known whether any movement differs, and is
                // removed further down if nothing follows it.
                tableRowGroupPedestriansGeneral.Rows.Add(rowLeg);

                //Then loop through pedestrian movement types
                for (int type = 1; type < 4; type++) {
                    // A missing leg yields a null movement, so that side is passed as null to
                    // every comparison below.
                    Movement_ped mov1 = leg1?.SortedPedMovs.FirstOrDefault(m => m.Type == type);
                    Movement_ped mov2 = leg2?.SortedPedMovs.FirstOrDefault(m => m.Type == type);

                    if (mov1 == null && mov2 == null) continue;

                    //Staged crossings are output twice, the second time for the sibling stage
                    int passCount = 1;
                    // A second pass is needed for a type 3 movement that has a staged sibling,
                    // unless its leg uses the single main crossing option. Either site alone can
                    // trigger it.
                    if (mov1 != null && mov1.Type == 3 && mov1.SiblingMovementStaged != null
                        && mov1.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleMainCrossing) {
                        passCount = 2;
                    }
                    else if (mov2 != null && mov2.Type == 3 && mov2.SiblingMovementStaged != null
                        && mov2.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleMainCrossing) {
                        passCount = 2;
                    }

                    for (int pass = 1; pass <= passCount; pass++) {
                        if (pass == 2) {
                            // On pass 2 each side switches to its sibling stage. A side that was
                            // null, or whose leg uses a single main crossing, becomes null, and a
                            // sibling can itself be null on the side that did not trigger the
                            // pass.
                            mov1 = mov1 != null && mov1.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleMainCrossing ? mov1.SiblingMovementStaged : null;
                            mov2 = mov2 != null && mov2.OriginLeg.PedMainCrossingVolumeOption != enumSIPedMovMainCrossingVolumeOptions.SingleMainCrossing ? mov2.SiblingMovementStaged : null;
                        }

                        // Scoped to one pass, so each stage of a staged crossing is committed or
                        // dropped on its own.
                        bool rowsAdded = false;

                        //Data Columns
                        TableRow rowSite1 = new TableRow();
                        TableRow rowSite2 = new TableRow();
                        // Each site row starts with the bold site name, followed by whatever cells
                        // the comparisons append.
                        rowSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        if (CreateRowWithProperties(mov1, mov2, rowSite1, rowSite2, new[] { "TypeString", "Display_id" })) rowsAdded = true;

                        // Crossing distance is compared only for movements without a slip lane
                        // zebra crossing whose user flag is set. For example, if site 1 has a
                        // zebra crossing and site 2 has the flag set, only site 2's movement is
                        // passed and site 1 is passed as null.
                        if (CreateRowWithProperties(mov1 == null || mov1.SlipLaneZebraCrossingExists ? null : (mov1.Crossing_distance_user ? mov1 : null),
                                                    mov2 == null || mov2.SlipLaneZebraCrossingExists ? null : (mov2.Crossing_distance_user ? mov2 : null),
                                                    rowSite1, rowSite2, new[] { "Crossing_distance" })) rowsAdded = true;

                        // This is the reverse condition: conflict zone length applies only when a
                        // slip lane zebra crossing exists, and then only if its user flag is set.
                        if (CreateRowWithProperties(mov1 == null || !mov1.SlipLaneZebraCrossingExists ? null : (mov1.Conflict_zone_length_user ? mov1 : null),
                                                    mov2 == null || !mov2.SlipLaneZebraCrossingExists ? null : (mov2.Conflict_zone_length_user ? mov2 : null),
                                                    rowSite1, rowSite2, new[] { "Conflict_zone_length" })) rowsAdded = true;

                        // Opposing pedestrian factor is compared whenever the movement exists,
                        // with no zebra crossing or user flag condition.
                        if (CreateRowWithProperties(mov1, mov2, rowSite1, rowSite2, new[] { "Opposing_ped_factor" })) rowsAdded = true;

                        // Practical degree of saturation follows the same rule as crossing
                        // distance: no zebra crossing, and the user flag must be set.
                        if (CreateRowWithProperties(mov1 == null || mov1.SlipLaneZebraCrossingExists ? null : (mov1.Practical_degree_of_saturation_user ? mov1 : null),
                                                    mov2 == null || mov2.SlipLaneZebraCrossingExists ? null : (mov2.Practical_degree_of_saturation_user ? mov2 : null),
                                                    rowSite1, rowSite2, new[] { "Practical_degree_of_saturation" })) rowsAdded = true;

                        if (CreateRowWithProperties(mov1, mov2, rowSite1, rowSite2, new[] { "Walking_speed" })) rowsAdded = true;

                        // Approach distance, exit distance and queue space need only the absence
                        // of a zebra crossing; no user flag is checked.
                        if (CreateRowWithProperties(mov1 == null || mov1.SlipLaneZebraCrossingExists ? null : mov1,
                                                    mov2 == null || mov2.SlipLaneZebraCrossingExists ? null : mov2,
                                                    rowSite1, rowSite2, new[] { "Approach_distance" })) rowsAdded = true;

                        if (CreateRowWithProperties(mov1 == null || mov1.SlipLaneZebraCrossingExists ? null : mov1,
                                                    mov2 == null || mov2.SlipLaneZebraCrossingExists ? null : mov2,
                                                    rowSite1, rowSite2, new[] { "Exit_distance" })) rowsAdded = true;

                        if (CreateRowWithProperties(mov1 == null || mov1.SlipLaneZebraCrossingExists ? null : mov1,
                                                    mov2 == null || mov2.SlipLaneZebraCrossingExists ? null : mov2,
                                                    rowSite1, rowSite2, new[] { "Queue_space" })) rowsAdded = true;

                        // When nothing was added, both site rows are dropped and never reach the
                        // table.
                        if (rowsAdded) {
                            hasContent = true;
                            legHasNoContent = false;

                            tableRowGroupPedestriansGeneral.Rows.Add(rowSite1);
                            tableRowGroupPedestriansGeneral.Rows.Add(rowSite2);

                            // The divider line separates this movement's pair of rows from the
                            // next.
                            TableRow rowLine = new TableRow();
                            rowLine.Cells.Add(createLineCell(columnCount));
                            tableRowGroupPedestriansGeneral.Rows.Add(rowLine);
                        }
                    }
                }

                // No movement under this orientation committed rows, so the title row added
                // earlier is taken back out.
                if (legHasNoContent) {
                    tableRowGroupPedestriansGeneral.Rows.Remove(rowLeg);
                }
            }

            // Reaching here with nothing committed means every compared value matched, or was
            // suppressed, across both sites.
            if (!hasContent) {

                (FindName("runPedGeneralFooter") as Run).Text = "No Difference";
            }
            else {
                (FindName("runPedGeneralFooter") as Run).Text = "";
            }
            // Padding is applied once, after every row is in place, so it covers all rows that
            // were added.
            applyRowLeftRightPadding(tableRowGroupPedestriansGeneral);

        }

    }
}
