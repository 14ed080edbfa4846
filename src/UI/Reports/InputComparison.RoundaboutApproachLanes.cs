/*
 * Builds the roundabout approach-lane part of a two-site input comparison report, then the merge
 * analysis part. When both sites are roundabouts, it walks leg orientations 0 to 7 and lane
 * numbers 0 to 19 and pairs each site 1 lane with a site 2 lane. For each pair it builds one row
 * per site, but adds the rows only when CreateRowWithProperties reports a difference for some
 * property. A leg heading row is added first and removed again if none of that leg's lanes
 * differed. In underlying-model mode, site 2's first lane briefly takes site 1's lane number, type
 * and control type, and these are put back after each comparison.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Documents;


namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    /// <summary>
    /// Populate approach lane table.
    /// </summary>
    private void populateApproachLaneDataTable_Rou()
    {
        TableRowGroup rowgroup;
        int ncols1;
        bool rowhasvalues;
        TableRowGroup rowgroup3;
        TableRow row = null, row2 = null, rowoneway, rowline;
        bool sitedifference, legUnchanged;
        int columns;
        Lane_approach la, la2;
        TableRow rowlegname;
        TableCell rowlegcell;
        Lane lane, lane2;
        bool laneDiffs;
        int laneno, lanetype, lanectrl;
        List<string> labelList;

        // The lane table is filled only when both sites are roundabouts; the merge analysis
        // section below runs in either case.
        if (_site1.IsRoundabout && _site2.IsRoundabout)
        {
            // Set when any one-way row or differing lane row is emitted; it decides whether the
            // footer says "No Difference".
            sitedifference = false;

            (FindName("runBasicSatFlowUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (FindName("runUtilisationRatioUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (FindName("runSatSpeedUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (FindName("runCapacityAdjUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (FindName("runInitialDemandUnitRou") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            // Create new row group
            rowgroup = FindName("rowGroupApproachLaneDataRou") as TableRowGroup;
            // Cleared first, so each call rebuilds the table rather than appending to rows from an
            // earlier call.
            rowgroup.Rows.Clear();

            // Get number of columns
            columns = (FindName("tableApproachLaneDataRou") as Table).Columns.Count;

            // Iterate through legs
            for (int i = 0; i < 8; i++)
            {
                // Stays true unless some lane of this leg shows a difference, in which case the
                // leg heading is kept.
                legUnchanged = true;

                // Get leg
                Leg leg = _site1.SortedLegs.FirstOrDefault(x => (int)x.Orientation == i);
                // A leg missing from one site gives null here, and the lane lookups below then
                // give null for that side through the null-conditional operator.
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(x => (int)x.Orientation == i);

                // Skip if empty
                if (leg == null && leg2 == null)
                    continue;

                rowoneway = CheckOneWayDirection(i, true);

                // Create 1 new row for leg names/orientations
                rowlegname = new TableRow();

                // Create the cell and add the leg name to it
                rowlegcell = new TableCell(createLegOrientNameTable(leg ?? leg2));
                // Spanning all columns makes the leg heading run across the full table width.
                rowlegcell.ColumnSpan = columns;

                // Style the cell
                rowlegcell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

                // Add the leg name to the row
                rowlegname.Cells.Add(rowlegcell);
                rowgroup.Rows.Add(rowlegname);

                // When CheckOneWayDirection returns a row, it follows the heading, counts as a
                // difference and replaces all lane rows for this leg; the heading is never removed
                // in this case.
                if (rowoneway != null)
                {
                    rowgroup.Rows.Add(rowoneway);
                    sitedifference = true;
                    continue;
                }

                // These hold site 2's original lane number, type and control type, so they can be
                // restored after the temporary override below.
                laneno = 0;
                lanetype = 0;
                lanectrl = 0;

                // Iterate through approach lanes
                for (int j = 0; j < 20; j++)
                {
                    // Get lane
                    lane = leg?.SortedApproachLanes.FirstOrDefault(x => x.Laneno == j);
                    // In underlying-model mode the site 2 lane is always the first sorted approach
                    // lane of leg2, whatever j is, so every site 1 lane is compared against that
                    // one lane.
                    if (_compareUnderlyingModel)
                        lane2 = leg2?.SortedApproachLanes.FirstOrDefault();
                    else
                        lane2 = leg2?.SortedApproachLanes.FirstOrDefault(x => x.Laneno == j);

                    // In underlying-model mode a site 1 lane is required; otherwise either side
                    // suffices. Example: site 1 has no lane 3 but site 2 does, so normal mode
                    // still builds rows with an empty site 1 side.
                    if (lane == null && (lane2 == null || _compareUnderlyingModel))
                        continue;

                    if (lane2 != null)
                    {
                        // These values are saved before the override so they can be restored at
                        // the end of this iteration.
                        laneno = lane2.Laneno;
                        lanetype = lane2.Type;
                        lanectrl = lane2.Control_type;
                    }

                    if (_compareUnderlyingModel && lane2 != null)
                    {
                        // Here lane is never null, because the skip above drops null lanes in this
                        // mode. The copy makes the label row and the type and control checks below
                        // read site 1's values from lane2.
                        lane2.Laneno = lane.Laneno;
                        lane2.Type = lane.Type;
                        lane2.Control_type = lane.Control_type;
                    }

                    // Get lane approach
                    la = lane?.LaneApproach;
                    la2 = lane2?.LaneApproach;

                    laneDiffs = false;

                    // Rows are built only when at least one side has approach data; otherwise
                    // laneDiffs stays false and nothing is added.
                    if (la != null || la2 != null)
                    {
                        row = new TableRow();
                        row2 = new TableRow();
                        row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        // The result is ignored, so a differing lane number alone never causes the
                        // lane to be output; the row only labels the pair.
                        CreateRowWithProperties(lane, lane2, row, row2, new string[]
                        {
                            "Laneno_ForDisplay|App. Lane {0}",
                        });

                        // Saturation flow is compared only for lanes that GetSatFlowApproach
                        // accepts. In underlying-model mode, site 1's approach is passed as the
                        // shared source for site 2.
                        if (CreateRowWithProperties(GetSatFlowApproach(_site1, la, la),
                                                    GetSatFlowApproach(_site2, la2, _compareUnderlyingModel ? la : la2),
                                                    row, row2, new string[] { "Basic_saturation_flow" }))
                            laneDiffs = true;

                        // A side whose Utilisation_user flag is false is passed as null, the same
                        // as a missing lane; the next calls gated on user flags work the same way.
                        if (CreateRowWithProperties(la == null ? null : la.Utilisation_user ? la : null,
                                                    la2 == null ? null : la2.Utilisation_user ? la2 : null,
                                                    row, row2, new string[] { "Utilisation" }))
                            laneDiffs = true;

                        if (CreateRowWithProperties(la == null ? null : la.Saturation_speed_user ? la : null,
                                                    la2 == null ? null : la2.Saturation_speed_user ? la2 : null,
                                                    row, row2, new string[] { "Saturation_speed" }))
                            laneDiffs = true;

                        labelList = new List<string>(new string[]
                        {
                            "Capacity_adjustment",
                            "Is_capacity_adj_for_network",
                            "Is_dominant_lane",
                        });

                        // These three properties are compared in one call and share one difference
                        // result.
                        if (CreateRowWithProperties(la, la2, row, row2, labelList.ToArray()))
                            laneDiffs = true;

                        // Compared only for lanes that are slip lanes but not shared slip lanes.
                        if (CreateRowWithProperties(la == null ? null : !la.IsSlipLane || la.IsSharedSlipLane ? null : la,
                                                    la2 == null ? null : !la2.IsSlipLane || la2.IsSharedSlipLane ? null : la2,
                                                    row, row2, new string[] { "Is_sliplane_included_in_entry_lane_count" }))
                            laneDiffs = true;

                        if (CreateRowWithProperties(la, la2, row, row2, new string[] { "Initial_demand_vol" }))
                            laneDiffs = true;

                        if (CreateRowWithProperties(GetSatFlowApproach(_site1, la, la),
                                                    GetSatFlowApproach(_site2, la2, _compareUnderlyingModel ? la : la2),
                                                    row, row2, new string[] { "Is_satn_flow_estimation_applied" }))
                            laneDiffs = true;

                        // Skipped for a side whose Shortlane_capacity_option is 1 or whose lane
                        // configuration is APPR.
                        if (CreateRowWithProperties(la == null ? null : la.Shortlane_capacity_option == 1 || la.Lane.Configuration == Lane.Lane_configuration.APPR ? null : la,
                                                    la2 == null ? null : la2.Shortlane_capacity_option == 1 || la2.Lane.Configuration == Lane.Lane_configuration.APPR ? null : la2,
                                                    row, row2, new string[] { "Shortlane_capacity_option" }))
                            laneDiffs = true;

                        if (CreateRowWithProperties(la == null ? null : la.Delay_model_param_user ? la : null,
                                                    la2 == null ? null : la2.Delay_model_param_user ? la2 : null,
                                                    row, row2, new string[] { "Delay_model_param" }))
                            laneDiffs = true;
                    }

                    // Restoring here matters because the same first site 2 lane is fetched again
                    // on the next j and would otherwise carry site 1's values.
                    if (_compareUnderlyingModel && lane2 != null)
                    {
                        lane2.Laneno = laneno;
                        lane2.Type = lanetype;
                        lane2.Control_type = lanectrl;
                    }

                    // Each differing lane adds its two site rows followed by a separator line
                    // spanning all columns.
                    if (laneDiffs)
                    {
                        sitedifference = true;
                        legUnchanged = false;

                        // Add rows to row group
                        rowgroup.Rows.Add(row);
                        rowgroup.Rows.Add(row2);

                        rowline = new TableRow();
                        rowline.Cells.Add(createLineCell(columns));
                        rowgroup.Rows.Add(rowline);
                    }
                }

                // A leg with no differing lanes keeps none of its rows, so its heading is removed
                // too.
                if (legUnchanged)
                    rowgroup.Rows.Remove(rowlegname);
            }

            (FindName("runApproachLaneRouFooter") as Run).Text = sitedifference ? "" : "No Difference";

            // Add padding for first and last columns
            applyRowLeftRightPadding(rowgroup);
        }
        else
        {
            (FindName("runApproachLaneRouFooter") as Run).Text = "Data Not Applicable To Both Sites";
        }

        // Create new row group
        rowgroup3 = FindName("rowGroupExitLaneData3") as TableRowGroup;
        rowgroup3.Rows.Clear();

        // Get number of columns
        ncols1 = (FindName("tableExitLaneData3") as Table).Columns.Count;

        // The return value tells whether any rows were added, and it sets this section's "No
        // Difference" banner.
        rowhasvalues = populateMergeAnalysisDataTable(rowgroup3, ncols1, false);

        // Output banner for exit lane data 3
        (FindName("runExitLaneFooter3") as Run).Text = rowhasvalues ? "" : "No Difference";

        // Add padding for first and last columns
        applyRowLeftRightPadding(rowgroup3);

        // Returns the approach when the site and lane qualify, and null otherwise. Because &&
        // binds tighter than ||, each line of the condition is a separate alternative. Example: on
        // a roundabout, a Type 3 lane is returned; a Type 2 lane with Control_type 4 is returned
        // only if sharedSource.IsShared is true.
        Lane_approach GetSatFlowApproach(Site site, Lane_approach approach, Lane_approach sharedSource)
        {
            if (approach == null)
                return null;

            // Signals always qualify; roundabouts and sign-controlled sites qualify for give-way
            // Rounder lanes (type 1, control type 4), Signalled lanes (type 3), or give-way
            // Disaggregated lanes (type 2) whose shared source is shared.
            if (site.IsSignals
                || (site.IsRoundabout || site.IsSignControlled) && approach.Lane.Type == 1 && approach.Lane.Control_type == 4
                || (site.IsRoundabout || site.IsSignControlled) && approach.Lane.Type == 3
                || (site.IsRoundabout || site.IsSignControlled) && approach.Lane.Type == 2 && sharedSource.IsShared && approach.Lane.Control_type == 4)
                return approach;

            // This covers any other combination, such as a roundabout lane of Type 1 whose
            // Control_type is not 4.
            return null;
        }
    }
}
