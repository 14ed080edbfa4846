/*
 * Builds two comparison tables in a flow document for the sites held in _site1 and _site2: one for
 * roundabout gap-acceptance inputs and one for zebra-crossing pedestrian gap-acceptance inputs.
 * Each method clears its row group and walks leg orientations 0 to 7 and, inside each leg, local
 * destinations 0 to 7. For each orientation present at either site it adds a leg heading row, then
 * builds a pair of rows (one per site) for each matching movement through CreateRowWithProperties,
 * keeping the pair only when some property call returned true. Headings left with no kept
 * movements are removed again. A footer run shows "No Difference" when nothing was kept, and
 * _compareUnderlyingModel narrows which movements take part.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports;

/// <summary>
/// Interaction logic
/// </summary>
/// <seealso cref="BaseSite2FlowDocument" />
public partial class InputComparison : BaseSite2FlowDocument
{
    /// <summary>
    /// Fills the roundabout gap-acceptance table and its unit labels; the minimum-departures unit
    /// falls back to "veh/min" when the site returns a null or empty units string.
    /// </summary>
    private void populateGapAcceptanceTableRou()
    {
        // Needs both sites to be roundabouts; otherwise only the footer text is set and the method
        // returns before the row group is cleared or filled.
        if (!_site1.IsRoundabout || !_site2.IsRoundabout)
        {
            (this.FindName("runGapAcceptRouFooter") as System.Windows.Documents.Run).Text =
                "Data Not Applicable To Both Sites";
            return;
        }

        (this.FindName("runGapAccpCriticalGapUnitRou") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
        (this.FindName("runGapAccpFollowupHeadwayUnitRou") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
        (this.FindName("runGapAccpMinDepartureUnitRou") as System.Windows.Documents.Run).Text = string.IsNullOrEmpty(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures")) ? "veh/min" :Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
        (this.FindName("runGapAccpExitingFlowEffectUnitRou") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
        (this.FindName("runGapAccpPercentOppByNearestLaneOnlyUnitRou") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

        // Set once any movement pair is kept; it decides the footer text at the end.
        bool hasContent = false;
        TableRowGroup rowGroup = this.FindName("rowGroupGapAcceptanceRou") as TableRowGroup;
        rowGroup.Rows.Clear();
        // The table's column count is used so leg headings and separator lines span the full
        // width.
        int columnSpan = (FindName("tableGapAcceptanceRou") as Table).Columns.Count;
        // Orientations are compared as the int value of the Orientation enum, so only legs whose
        // value falls in 0..7 are ever listed.
        int orientation = 0;
        while (orientation < 8)
        {
            bool legIsEmpty = true;
            // FirstOrDefault takes only the first leg with this orientation at each site; either
            // leg can be null.
            Leg leg1 = _site1.SortedLegs.FirstOrDefault(givenLeg => (int)givenLeg.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(givenLeg => (int)givenLeg.Orientation == orientation);
            if (leg1 != null || leg2 != null)
            {
                TableRow legRow = new();
                // The heading is built from the site 2 leg when it exists, else from the site 1
                // leg.
                TableCell legCell = new(createLegOrientNameTable(leg2 ?? leg1));
                legCell.ColumnSpan = columnSpan;
                legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                legRow.Cells.Add(legCell);
                // The heading goes in before its movements are known, so it sits above them; it is
                // taken out again below if none are kept.
                rowGroup.Rows.Add(legRow);
                int localTurn = 0;
                while (localTurn < 8)
                {
                    bool dataFound = false;
                    // The +1 on both sides cancels, so this matches LocalDestination's int value
                    // to localTurn; for localTurn 2 it picks the movement whose destination value
                    // is 2.
                    Movement_vehicle_od modelLegLocalMovement = leg1?.SortedExistingMovVehODs.
                                                                  FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                                     .LocalDestination + 1 ==
                                                                                                     localTurn + 1);
                    Movement_vehicle_od dataSetLegLocalMovement = leg2?.SortedExistingMovVehODs.
                                                                   FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                                      .LocalDestination + 1 ==
                                                                                                      localTurn + 1);
                    // Needs a movement at one site at least; when comparing the underlying model,
                    // the site 1 movement must exist, so a movement found only at site 2 is
                    // skipped.
                    if ((modelLegLocalMovement != null || dataSetLegLocalMovement != null) &&
                        (!_compareUnderlyingModel || modelLegLocalMovement != null))
                    {
                        if (_compareUnderlyingModel && leg2 != null)
                        {
                            dataSetLegLocalMovement = leg2.SortedExistingMovVehODs.
                                                      FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                         .LocalDestination + 1 ==
                                                                                         localTurn + 1);
                        }

                        TableRow dataSet1MovRow = new();
                        TableRow dataSet2MovRow = new();
                        // Each row of the pair starts with a bold, left-aligned cell holding that
                        // site's name.
                        dataSet1MovRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        dataSet2MovRow.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        // The name row's return value is ignored, so the movement name alone never
                        // causes the pair to be kept.
                        CreateRowWithProperties(modelLegLocalMovement, dataSetLegLocalMovement, dataSet1MovRow, dataSet2MovRow,
                            ["ODMovName"]);
                        List<string> listPropIds = ["Critical_gap", "Followup_headway"];
                        // Critical gap and follow-up headway are compared only for movements whose
                        // Is_gap_acceptance_usergiven is true; for any other movement null is
                        // passed for that site's side.
                        if (CreateRowWithProperties(modelLegLocalMovement?.Is_gap_acceptance_usergiven == true ? modelLegLocalMovement : null,
                                                    dataSetLegLocalMovement?.Is_gap_acceptance_usergiven == true
                                                    ? dataSetLegLocalMovement
                                                    : null, dataSet1MovRow, dataSet2MovRow, listPropIds.ToArray()))
                        {
                            dataFound = true;
                        }

                        // These properties are compared for every matched movement, whatever the
                        // user-given flag holds; the id containing a pipe is passed on as written.
                        listPropIds = ["Minimum_departures", "Exit_flow_effect",
                                          "Percent_opposed_by_nearest", "Opposing_ped_effect_option|enumOpposingPeds"];
                        if (CreateRowWithProperties(modelLegLocalMovement, dataSetLegLocalMovement, dataSet1MovRow, dataSet2MovRow,
                            listPropIds.ToArray()))
                        {
                            dataFound = true;
                        }

                        // Only kept pairs are added to the table, each followed by a full-width
                        // separator line row.
                        if (dataFound)
                        {
                            hasContent = true;
                            legIsEmpty = false;
                            rowGroup.Rows.Add(dataSet1MovRow);
                            rowGroup.Rows.Add(dataSet2MovRow);
                            TableRow lineRow = new();
                            lineRow.Cells.Add(createLineCell(columnSpan));
                            rowGroup.Rows.Add(lineRow);
                        }
                    }

                    localTurn++;
                }

                // No movement in this leg was kept, so its heading row is taken back out.
                if (legIsEmpty)
                {
                    rowGroup.Rows.Remove(legRow);
                }
            }

            orientation++;
        }

        (this.FindName("runGapAcceptRouFooter") as System.Windows.Documents.Run).Text = hasContent ? "" : "No Difference";
        // Padding is applied after all rows are in place so it reaches every row added above.
        applyRowLeftRightPadding(rowGroup);
    }

    /// <summary>
    /// Fills the zebra-crossing pedestrian gap-acceptance table with the same leg and destination
    /// walk as the roundabout table, but with no site-type check, so it always clears and rebuilds
    /// its rows.
    /// </summary>
    private void populateGapAcceptanceZebraCrossingTable()
    {
        (this.FindName("runGapAccpZebraCrossingCriticalGapUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
        (this.FindName("runGapAccpZebraCrossingFollowupHeadwayUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
        bool hasContent = false;
        TableRowGroup rowGroup = this.FindName("rowGroupGapAcceptanceZebraCrossing") as TableRowGroup;
        rowGroup.Rows.Clear();
        int columnSpan = (FindName("tableGapAcceptanceZebraCrossing") as Table).Columns.Count;
        int orientation = 0;
        while (orientation < 8)
        {
            bool legIsEmpty = true;
            // As in the roundabout table, only the first leg per orientation at each site is used.
            Leg leg1 = _site1.SortedLegs.FirstOrDefault(givenLeg => (int)givenLeg.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(givenLeg => (int)givenLeg.Orientation == orientation);
            if (leg1 != null || leg2 != null)
            {
                TableRow legRow = new();
                TableCell legCell = new(createLegOrientNameTable(leg2 ?? leg1));
                legCell.ColumnSpan = columnSpan;
                legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                legRow.Cells.Add(legCell);
                rowGroup.Rows.Add(legRow);
                int localTurn = 0;
                while (localTurn < 8)
                {
                    bool dataFound = false;
                    // Movements are looked up in each leg's
                    // ExistingMovementVehODs_ForPedZebraCrossing list, not in
                    // SortedExistingMovVehODs.
                    Movement_vehicle_od modelLegLocalMovement = leg1?.ExistingMovementVehODs_ForPedZebraCrossing.
                                                                  FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                                     .LocalDestination + 1 ==
                                                                                                     localTurn + 1);
                    Movement_vehicle_od dataSetLegLocalMovement = leg2?.ExistingMovementVehODs_ForPedZebraCrossing.
                                                                   FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                                      .LocalDestination + 1 ==
                                                                                                      localTurn + 1);
                    // Same rule as the roundabout table: when comparing the underlying model, a
                    // site 1 movement is required.
                    if ((modelLegLocalMovement != null || dataSetLegLocalMovement != null) &&
                        (!_compareUnderlyingModel || modelLegLocalMovement != null))
                    {
                        // When comparing the underlying model, the site 2 movement is looked up
                        // again in SortedExistingMovVehODs, so it can be found even when site 2's
                        // zebra-crossing list has no match for this destination.
                        if (_compareUnderlyingModel && leg2 != null)
                        {
                            dataSetLegLocalMovement = leg2.SortedExistingMovVehODs.
                                                      FirstOrDefault(existingMovVehOD => (int)existingMovVehOD
                                                                                         .LocalDestination + 1 ==
                                                                                         localTurn + 1);
                        }

                        TableRow dataSet1MovRow = new();
                        TableRow dataSet2MovRow = new();
                        dataSet1MovRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        dataSet2MovRow.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        // Compare Name first
                        CreateRowWithProperties(modelLegLocalMovement, dataSetLegLocalMovement, dataSet1MovRow, dataSet2MovRow,
                            ["ODMovName"]);
                        // When a movement's Zebra_ped_gap_acceptance_option equals 1, null is
                        // passed for that site, so its critical gap takes no part in this
                        // comparison.
                        if (CreateRowWithProperties(
                            modelLegLocalMovement?.Zebra_ped_gap_acceptance_option == 1 ? null : modelLegLocalMovement,
                            dataSetLegLocalMovement?.Zebra_ped_gap_acceptance_option == 1 ? null : dataSetLegLocalMovement, dataSet1MovRow,
                            dataSet2MovRow, ["Zebra_ped_critical_gap"]))
                        {
                            dataFound = true;
                        }

                        // The same option check gates the follow-up headway comparison.
                        if (CreateRowWithProperties(
                            modelLegLocalMovement?.Zebra_ped_gap_acceptance_option == 1 ? null : modelLegLocalMovement,
                            dataSetLegLocalMovement?.Zebra_ped_gap_acceptance_option == 1 ? null : dataSetLegLocalMovement, dataSet1MovRow,
                            dataSet2MovRow, ["Zebra_ped_followup_headway"]))
                        {
                            dataFound = true;
                        }

                        // Minimum departures are compared for every matched movement, whatever the
                        // gap-acceptance option holds.
                        if (CreateRowWithProperties(modelLegLocalMovement, dataSetLegLocalMovement, dataSet1MovRow, dataSet2MovRow,
                                                    ["Zebra_ped_minimum_departures"]))
                        {
                            dataFound = true;
                        }

                        // As before, a pair is kept only when some property call returned true,
                        // and a separator line row follows it.
                        if (dataFound)
                        {
                            hasContent = true;
                            legIsEmpty = false;
                            rowGroup.Rows.Add(dataSet1MovRow);
                            rowGroup.Rows.Add(dataSet2MovRow);
                            TableRow lineRow = new();
                            lineRow.Cells.Add(createLineCell(columnSpan));
                            rowGroup.Rows.Add(lineRow);
                        }
                    }

                    localTurn++;
                }

                // A leg with no kept zebra-crossing movements loses its heading row.
                if (legIsEmpty)
                {
                    rowGroup.Rows.Remove(legRow);
                }
            }

            orientation++;
        }

        (this.FindName("runGapAcceptanceZebraCrossingFooter") as System.Windows.Documents.Run).Text = hasContent ? "" : "No Difference";
        // Padding runs last so it covers every row left in the group.
        applyRowLeftRightPadding(rowGroup);
    }
}
