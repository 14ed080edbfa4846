/*
 * Fills the report's approach-lane and exit-lane comparison tables for two sites. For each of
 * eight orientations it looks up the leg in each site and adds a leg heading row. It then adds
 * either the one-way row from CheckOneWayDirection, or a pair of site rows per lane built by
 * CreateRowWithProperties. The heading is kept only if at least one lane produced data. In
 * underlying-model mode, the second site's first approach lane stands in for every lane of the
 * first site, and its lane number, type and control type are overwritten for the comparison and
 * then restored. Exit-lane rows come from populateMergeAnalysisDataTable, and each footer shows
 * "No Difference" when its table got no data.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputComparison.xaml
    /// </summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Builds both tables from scratch on every call; it reads _site1, _site2 and
        /// _compareUnderlyingModel and writes only to named elements of the document.
        /// </summary>
        private void populateApproachLaneDataTable()
        {
            // Becomes true once any leg adds a one-way row or a lane pair, and so decides whether
            // the approach footer reads "No Difference".
            bool approachLaneDataExists = false;

            (this.FindName("runBasicSatFlowUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
            (this.FindName("runUtilisationRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
            (this.FindName("runSatSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
            (this.FindName("runCapacityAdjUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
            (this.FindName("runInitialDemandUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

            TableRowGroup tableRowGroup = this.FindName("rowGroupApproachLaneData") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of every row.
            tableRowGroup.Rows.Clear();
            // The column count is the ColumnSpan for the leg heading cell and for each divider
            // line, so both stretch across the whole table.
            int tableColumnCount = (this.FindName("tableApproachLaneData") as Table).Columns.Count;

            // -------- Output Approach Lane Data --------
            // Loop through the directions.
            for (int iOrient = 0; iOrient < 8; iOrient++)
            {
                // Set to false only when a lane of this leg adds rows, and checked after the lane
                // loop to drop the heading again.
                bool legHasNoDifference = true;
                // The enum Orientation is compared as an int against the loop index, and
                // FirstOrDefault gives null when a site has no leg facing this way.
                Leg approachLeg1 = (from leg in _site1.SortedLegs where (int)leg.Orientation == iOrient select leg).FirstOrDefault();
                Leg approachLeg2 = (from leg in _site2.SortedLegs where (int)leg.Orientation == iOrient select leg).FirstOrDefault();

                // An orientation missing from both sites gets no rows at all.
                if ((approachLeg1 == null) && (approachLeg2 == null))
                {
                    continue;
                }

                TableRow leg1OrientRow = CheckOneWayDirection(iOrient, true);
                TableRow leg1NameRow = new TableRow();

                // The heading describes the site 1 leg when it exists, and otherwise the site 2
                // leg.
                TableCell legNameTableCell = new(createLegOrientNameTable(approachLeg1 ?? approachLeg2));
                legNameTableCell.ColumnSpan = tableColumnCount;

                // The style is applied only if the resource is found, so the cell keeps its
                // default look when it is missing.
                if (TryFindResource("outputReportStyleTableCellLeg") is Style tableCellLegStyle)
                {
                    legNameTableCell.Style = tableCellLegStyle;
                }

                leg1NameRow.Cells.Add(legNameTableCell);
                tableRowGroup.Rows.Add(leg1NameRow);

                // A one-way row replaces the lane comparison for this leg, and the continue also
                // skips the heading removal, so the heading stays above it.
                if (leg1OrientRow != null)
                {
                    tableRowGroup.Rows.Add(leg1OrientRow);
                    approachLaneDataExists = true;
                    continue;
                }

                // These hold the site 2 lane's own number, type and control type so they can be
                // put back after the temporary overwrite below.
                int laneNo = 0;
                int lType = 0;
                int lCtrl = 0;

                // Only lane numbers 0 to 19 are looked up, so lanes numbered outside that range
                // never appear.
                for (int i = 0; i < 20; i++)
                {
                    Lane matchedLane1 = approachLeg1 == null ? null :
                        (from lane1 in approachLeg1.SortedApproachLanes where lane1.Laneno == i select lane1).FirstOrDefault();

                    Lane matchedLane2;
                    if (_compareUnderlyingModel)
                    {
                        // This ignores i and always takes the first sorted approach lane, so the
                        // same site 2 lane is paired with every site 1 lane.
                        matchedLane2 = approachLeg2?.SortedApproachLanes.FirstOrDefault();
                    }
                    else
                    {
                        matchedLane2 = approachLeg2 == null ? null :
                            (from lane2 in approachLeg2.SortedApproachLanes where lane2.Laneno == i select lane2).FirstOrDefault();
                    }

                    // In normal mode a lane is skipped only when both sites lack it; for example,
                    // if only site 2 has lane 3, it is still shown against an empty site 1 side.
                    // In underlying-model mode the site 1 lane is required.
                    if ((matchedLane1 == null) && ((matchedLane2 == null) || _compareUnderlyingModel))
                    {
                        continue;
                    }

                    // The values are saved before they are overwritten; in normal mode they are
                    // saved but never used to restore anything.
                    if (matchedLane2 != null)
                    {
                        laneNo = matchedLane2.Laneno;
                        lType = matchedLane2.Type;
                        lCtrl = matchedLane2.Control_type;
                    }

                    if (_compareUnderlyingModel)
                    {
                        // The site 2 lane takes on site 1's number, type and control type so the
                        // lane label and the type and control tests below treat both sides alike.
                        // Every later path must restore these values.
                        matchedLane2.Laneno = matchedLane1.Laneno;
                        matchedLane2.Type = matchedLane1.Type;
                        matchedLane2.Control_type = matchedLane1.Control_type;
                    }

                    Lane_approach la1 = matchedLane1?.LaneApproach;
                    Lane_approach la2 = matchedLane2?.LaneApproach;

                    // Lanes without approach data on either side are skipped, but the overwritten
                    // site 2 values are restored first.
                    if ((la1 == null) && (la2 == null))
                    {
                        if (_compareUnderlyingModel)
                        {
                            matchedLane2.Laneno = laneNo;
                            matchedLane2.Type = lType;
                            matchedLane2.Control_type = lCtrl;
                        }
                        continue;
                    }

                    bool compDataExists = false;
                    TableRow site1Row = new TableRow();
                    TableRow site2Row = new TableRow();

                    site1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    site2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // The lane-number row's return value is not counted in compDataExists, so a
                    // lane that differs only in number is still not shown.
                    CreateRowWithProperties(matchedLane1, matchedLane2,
                        site1Row, site2Row,
                        "Laneno_ForDisplay|App. Lane {0}");

                    // Saturation flow is compared for every signalised site, but at roundabout or
                    // sign-controlled sites only for particular Type and Control_type codes, with
                    // a shared check for Type 2. Otherwise this side passes null.
                    Lane_approach satFlowLa1 = (la1 != null) &&
                        ((_site1.IsSignals) ||
                        ((_site1.IsRoundabout || _site1.IsSignControlled) && (la1.Lane.Type == 1 && la1.Lane.Control_type == 4)) ||
                        ((_site1.IsRoundabout || _site1.IsSignControlled) && (la1.Lane.Type == 3)) ||
                        ((_site1.IsRoundabout || _site1.IsSignControlled) && (la1.Lane.Type == 2 && la1.IsShared && la1.Lane.Control_type == 4))) ? la1 : null;

                    Lane_approach satFlowLa2 = (la2 != null) &&
                        ((_site2.IsSignals) ||
                        ((_site2.IsRoundabout || _site2.IsSignControlled) && (la2.Lane.Type == 1 && la2.Lane.Control_type == 4)) ||
                        ((_site2.IsRoundabout || _site2.IsSignControlled) && (la2.Lane.Type == 3)) ||
                        ((_site2.IsRoundabout || _site2.IsSignControlled) && (la2.Lane.Type == 2 && (_compareUnderlyingModel ? la1.IsShared : la2.IsShared) && la2.Lane.Control_type == 4))) ? la2 : null;

                    if (CreateRowWithProperties(satFlowLa1, satFlowLa2,
                        site1Row, site2Row,
                        "Basic_saturation_flow"))
                    {
                        compDataExists = true;
                    }

                    // Utilisation and saturation speed are compared only on a side whose user flag
                    // is set; the other side passes null.
                    if (CreateRowWithProperties(la1 != null && la1.Utilisation_user ? la1 : null, la2 != null && la2.Utilisation_user ? la2 : null,
                        site1Row, site2Row,
                        "Utilisation"))
                    {
                        compDataExists = true;
                    }

                    if (CreateRowWithProperties(la1 != null && la1.Saturation_speed_user ? la1 : null, la2 != null && la2.Saturation_speed_user ? la2 : null,
                        site1Row, site2Row,
                        "Saturation_speed"))
                    {
                        compDataExists = true;
                    }

                    // A single call covers three properties, and its result counts once toward
                    // compDataExists.
                    if (CreateRowWithProperties(la1, la2,
                        site1Row, site2Row,
                        "Capacity_adjustment", "Is_capacity_adj_for_network", "Initial_demand_vol"))
                    {
                        compDataExists = true;
                    }

                    if (CreateRowWithProperties(satFlowLa1, satFlowLa2,
                        site1Row, site2Row,
                        "Is_satn_flow_estimation_applied"))
                    {
                        compDataExists = true;
                    }

                    // The short-lane option is compared only where saturation flow estimation is
                    // applied, the configuration is not 1 or the lane is an overflow lane, and the
                    // option is nonzero.
                    if (CreateRowWithProperties(
                        (la1 != null) && la1.Is_satn_flow_estimation_applied && (la1.Lane.Configuration != 1 || la1.Lane.IsOverflowLane) && la1.Shortlane_capacity_option != 0 ? la1 : null,
                        (la2 != null) && la2.Is_satn_flow_estimation_applied && (la2.Lane.Configuration != 1 || la2.Lane.IsOverflowLane) && la2.Shortlane_capacity_option != 0 ? la2 : null,
                        site1Row, site2Row,
                        "Shortlane_capacity_option"))
                    {
                        compDataExists = true;
                    }

                    // The delay model parameter is compared only for the listed combinations of
                    // lane type, control codes and slip-lane flags, tested separately for each
                    // site.
                    if (CreateRowWithProperties((la1 != null) &&
                        ((la1.Lane.Type == 1 && la1.Lane.Control_type == 5) ||
                        (la1.Lane.Type == 1 && la1.Lane.Control_type == 4) ||
                        (la1.Lane.Type == 3 && la1.Slip_control_type == 4 && !la1.Lane.LowAngleSlipLaneHasExitShortLane) ||
                        (la1.Lane.Type == 2 && la1.IsSharedSlipLane && la1.Lane.Control_type == 4) ||
                        (la1.Lane.Type == 2 && la1.IsSharedSlipLane && la1.Lane.Control_type == 5) ||
                        (la1.Lane.Type == 3 && la1.IsSharedSlipLane && la1.Lane.Control_type == 4) ||
                        (la1.Lane.Type == 3 && la1.IsSharedSlipLane && la1.Lane.Control_type == 5 && la1.Delay_model_param_user)) ? la1 : null,
                        (la2 != null) &&
                        ((la2.Lane.Type == 1 && la2.Lane.Control_type == 5) ||
                        (la2.Lane.Type == 1 && la2.Lane.Control_type == 4) ||
                        (la2.Lane.Type == 3 && la2.Slip_control_type == 4 && !la2.Lane.LowAngleSlipLaneHasExitShortLane) ||
                        (la2.Lane.Type == 2 && la2.IsSharedSlipLane && la2.Lane.Control_type == 4) ||
                        (la2.Lane.Type == 2 && la2.IsSharedSlipLane && la2.Lane.Control_type == 5) ||
                        (la2.Lane.Type == 3 && la2.IsSharedSlipLane && la2.Lane.Control_type == 4) ||
                        (la2.Lane.Type == 3 && la2.IsSharedSlipLane && la2.Lane.Control_type == 5 && la2.Delay_model_param_user)) ? la2 : null,
                        site1Row, site2Row,
                        "Delay_model_param"))
                    {
                        compDataExists = true;
                    }

                    // Restores the site 2 lane's own values saved before the overwrite.
                    if (_compareUnderlyingModel)
                    {
                        matchedLane2.Laneno = laneNo;
                        matchedLane2.Type = lType;
                        matchedLane2.Control_type = lCtrl;
                    }

                    // A lane's rows reach the table only if some property call reported data, and
                    // each lane pair is followed by a full-width divider line.
                    if (compDataExists)
                    {
                        approachLaneDataExists = true;
                        legHasNoDifference = false;

                        tableRowGroup.Rows.Add(site1Row);
                        tableRowGroup.Rows.Add(site2Row);

                        TableRow dividerRow = new()
                        {
                            Cells =
                            {
                                createLineCell(tableColumnCount)
                            }
                        };

                        tableRowGroup.Rows.Add(dividerRow);
                    }
                }

                //Do not display the leg name if there are no differences
                if (legHasNoDifference)
                {
                    // The heading was added before its lanes were known, so it is taken out again
                    // when none of them added rows.
                    tableRowGroup.Rows.Remove(leg1NameRow);
                }
            }   //End of Orientation Loop

            // -------- Output Exit Lane Data --------
            TableRowGroup tableRowGroup2 = this.FindName("rowGroupExitLaneData") as TableRowGroup;
            tableRowGroup2.Rows.Clear();
            // The exit table's column count is passed along to populateMergeAnalysisDataTable
            // together with its row group.
            int skipCols = (this.FindName("tableExitLaneData") as Table).Columns.Count;

            bool exitLaneDataExists = false;
            if (populateMergeAnalysisDataTable(tableRowGroup2, skipCols, false))
            {
                exitLaneDataExists = true;
            }

            (this.FindName("runExitLaneFooter") as Run).Text = exitLaneDataExists ? "" : "No Difference";

            (this.FindName("runApproachLaneFooter") as Run).Text = approachLaneDataExists ? "" : "No Difference";
            // Padding is applied after all rows exist, so it covers every row that was added.
            applyRowLeftRightPadding(tableRowGroup2);
            applyRowLeftRightPadding(tableRowGroup);
        }
    }
}
