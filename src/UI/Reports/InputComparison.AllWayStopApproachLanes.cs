/*
 * Builds the all-way-stop approach lane section of a two-site input comparison report, then fills
 * the merge analysis section below it. For each of eight orientations it pairs the legs of the two
 * sites and adds a leg header. It then pairs lanes by number and adds two site rows holding the
 * values returned by CreateRowWithProperties. A lane pair is kept only when at least one of those
 * calls returns true. In underlying model mode the second site's lane is temporarily given the
 * first site's lane number, type and control type, and these are restored before moving on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : UI.Controls.BaseSite2FlowDocument
    {

        /// <summary>
        /// Fills the AWSC approach lane table and then the merge table, and sets a footer text for
        /// each depending on whether any rows were added.
        /// </summary>
        private void populateApproachLaneDataTable_AWSC()
        {
            TableRowGroup Demand, Merge;
            int totalCols, lanenum;
            Boolean dataFound = false, anyData = false;

            // The AWSC table is cleared and filled only when both sites are all-way-stop;
            // otherwise only its footer is set, and its existing rows are left untouched.
            if (_site1.IsAWS && _site2.IsAWS)
            {
                // Set to true whenever a leg or lane adds rows; at the end it decides whether the
                // footer reads "No Difference".
                anyData = false;
                (base.FindName("runBasicSatFlowUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
                (base.FindName("runUtilisationRatioUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
                (base.FindName("runSatSpeedUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
                (base.FindName("runCapacityAdjUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
                (base.FindName("runDepartureHeadwayUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_departure_headway_awsc");
                (base.FindName("runInitialDemandUnitAWSC") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

                // The row group is cleared first so that repeated calls do not stack rows, and the
                // column count is used below to span the header and divider cells across the whole
                // table.
                Demand = base.FindName("rowGroupApproachLaneDataAWSC") as TableRowGroup;
                Demand.Rows.Clear();
                int cols = (base.FindName("tableApproachLaneDataAWSC") as System.Windows.Documents.Table).Columns.Count;

                // Orientation values 0 to 7 are compared against each leg's Orientation cast to
                // int; if a site has several legs with one orientation, only the first in
                // SortedLegs is used.
                for (int orientation = 0; orientation < 8; orientation++)
                {
                    Boolean legEmpty = true;
                    Leg tleg = _site1.SortedLegs.FirstOrDefault(x => (int)x.Orientation == orientation);
                    Leg mleg = _site2.SortedLegs.FirstOrDefault(x => (int)x.Orientation == orientation);

                    if (tleg == null && mleg == null)
                    {
                        // This orientation was not used by either site
                        continue;
                    }

                    // This orientation was used by at least one site
                    TableRow legHeader = CheckOneWayDirection(orientation, true);
                    TableRow Site1Header = new TableRow();

                    // The header names the first site's leg, or the second site's leg when the
                    // first site has none at that orientation.
                    Table header = createLegOrientNameTable(tleg == null ? mleg : tleg);
                    TableCell headerCell = new TableCell(header);
                    headerCell.ColumnSpan = cols;
                    headerCell.Style = base.TryFindResource("outputReportStyleTableCellLeg") as Style;
                    Site1Header.Cells.Add(headerCell);
                    Demand.Rows.Add(Site1Header);

                    // When CheckOneWayDirection returns a row, that row follows the header, counts
                    // as data, and the lane comparison for this leg is skipped, so the header is
                    // kept.
                    if (legHeader != null)
                    {
                        Demand.Rows.Add(legHeader);
                        anyData = true;
                        continue;
                    }

                    // These hold the second site's own lane number, type and control type so they
                    // can be restored after the temporary overwrite below.
                    int mlanenum = 0, mlanetype = 0, mlanectrltype = 0;
                    lanenum = 0;
                    Lane tlane = null, mlane = null;

                    // Lane numbers 0 to 19 are checked, so lanes numbered 20 or higher never
                    // appear in this table.
                    while (lanenum < 20)
                    {

                        tlane = tleg == null ? null : tleg.SortedApproachLanes.FirstOrDefault(x => x.Laneno == lanenum);

                        if (_compareUnderlyingModel == true)
                        {
                            // In underlying model mode the second site always contributes its
                            // first approach lane, whatever the value of lanenum, so every
                            // first-site lane is compared against that same lane.
                            mlane = mleg == null ? null : mleg.SortedApproachLanes.FirstOrDefault();
                        }
                        else
                        {
                            mlane = mleg == null ? null : mleg.SortedApproachLanes.FirstOrDefault(x => x.Laneno == lanenum);
                        }

                        // In underlying model mode a lane number is skipped whenever the first
                        // site has no lane with that number; otherwise it is skipped only when
                        // neither site has one. As a result, tlane is never null past this point
                        // in underlying model mode.
                        if (tlane == null && (mlane == null || _compareUnderlyingModel == true))
                        {
                            lanenum += 1;
                            continue;
                        }

                        if (mlane != null)
                        {
                            mlanenum = mlane.Laneno;
                            mlanetype = mlane.Type;
                            mlanectrltype = mlane.Control_type;
                        }

                        // The overwrite makes the second lane display and gate like the first
                        // site's lane. Every path that leaves the loop body after this point must
                        // restore the saved values, because the lane object belongs to the second
                        // site.
                        if (_compareUnderlyingModel == true && mlane != null)
                        {
                            // Compare the underlying model lane under this site's lane numbering
                            mlane.Laneno = tlane.Laneno;
                            mlane.Type = tlane.Type;
                            mlane.Control_type = tlane.Control_type;
                        }

                        Lane_approach tapp = tlane == null ? null : tlane.LaneApproach;
                        Lane_approach mapp = mlane == null ? null : mlane.LaneApproach;

                        // Restores the second lane before skipping a lane number where neither
                        // lane has approach data.
                        if (tapp == null && mapp == null)
                        {
                            if (_compareUnderlyingModel == true && mlane != null)
                            {
                                mlane.Laneno = mlanenum;
                                mlane.Type = mlanetype;
                                mlane.Control_type = mlanectrltype;
                            }
                            lanenum += 1;
                            continue;
                        }

                        // Reset for each lane so that one lane's differences do not cause another
                        // lane's rows to be kept.
                        dataFound = false;
                        TableRow Site1Lane = new TableRow();
                        TableRow Site2Lane = new TableRow();
                        Site1Lane.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        Site2Lane.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        // Each site row begins with the site name and the approach lane label; the
                        // property cells follow.
                        CreateRowWithProperties(tlane, mlane, Site1Lane, Site2Lane, "Laneno_ForDisplay|App. Lane {0}");

                        // Basic saturation flow is compared for a site only when that site is
                        // signalised, or is a roundabout or sign-controlled site with lane type 1
                        // and control type 4, lane type 3, or a shared lane type 2 with control
                        // type 4; otherwise that side gets null. In underlying model mode the
                        // second side's shared test reads the first site's approach.
                        if (CreateRowWithProperties(tapp == null ? null : _site1.IsSignals || ((_site1.IsRoundabout || _site1.IsSignControlled) && (tapp.Lane.Type == 1 && tapp.Lane.Control_type == 4) || (_site1.IsRoundabout || _site1.IsSignControlled) && tapp.Lane.Type == 3) || ((_site1.IsRoundabout || _site1.IsSignControlled) && tapp.Lane.Type == 2 && tapp.IsShared == true && tapp.Lane.Control_type == 4) ? tapp : null, mapp == null ? null : _site2.IsSignals || ((_site2.IsRoundabout || _site2.IsSignControlled) && (mapp.Lane.Type == 1 && mapp.Lane.Control_type == 4) || (_site2.IsRoundabout || _site2.IsSignControlled) && mapp.Lane.Type == 3) || ((_site2.IsRoundabout || _site2.IsSignControlled) && mapp.Lane.Type == 2 && (_compareUnderlyingModel ? tapp.IsShared : mapp.IsShared) == true && mapp.Lane.Control_type == 4) ? mapp : null, Site1Lane, Site2Lane, "Basic_saturation_flow"))
                        {
                            dataFound = true;
                        }

                        // Utilisation, and saturation speed below, are compared only on sides
                        // where the user flag for that value is set.
                        if (CreateRowWithProperties(tapp == null ? null : tapp.Utilisation_user ? tapp : null, mapp == null ? null : mapp.Utilisation_user ? mapp : null, Site1Lane, Site2Lane, "Utilisation"))
                        {
                            dataFound = true;
                        }

                        if (CreateRowWithProperties(tapp == null ? null : tapp.Saturation_speed_user ? tapp : null, mapp == null ? null : mapp.Saturation_speed_user ? mapp : null, Site1Lane, Site2Lane, "Saturation_speed"))
                        {
                            dataFound = true;
                        }

                        // Capacity adjustment and its network flag are passed together in one
                        // call.
                        List<String> LaneCapacityFunction = new List<String>(new string[]{"Capacity_adjustment", "Is_capacity_adj_for_network"});

                        if (CreateRowWithProperties(tapp, mapp, Site1Lane, Site2Lane, LaneCapacityFunction.ToArray()))
                        {
                            dataFound = true;
                        }

                        // Check departure headway values for differences
                        if (CreateRowWithProperties(tapp == null ? null : ((tapp.Lane.Leg.Is_departure_headway_awsc_applied) ? tapp : null), mapp == null ? null : ((mapp.Lane.Leg.Is_departure_headway_awsc_applied) ? mapp : null), Site1Lane, Site2Lane, "Departure_headway_awsc"))
                        {
                            // Departure headway is compared only on sides whose leg has AWSC
                            // departure headway applied.
                            dataFound = true;
                        }

                        // Initial demand volume is compared with no gating condition.
                        if (CreateRowWithProperties(tapp, mapp, Site1Lane, Site2Lane, "Initial_demand_vol"))
                        {
                            dataFound = true;
                        }

                        // Uses the same site and lane conditions as basic saturation flow, so the
                        // estimation flag is shown only where a saturation flow value can be
                        // shown.
                        if (CreateRowWithProperties(tapp == null ? null : _site1.IsSignals || ((_site1.IsRoundabout || _site1.IsSignControlled) && (tapp.Lane.Type == 1 && tapp.Lane.Control_type == 4) || (_site1.IsRoundabout || _site1.IsSignControlled) && tapp.Lane.Type == 3) || ((_site1.IsRoundabout || _site1.IsSignControlled) && tapp.Lane.Type == 2 && tapp.IsShared == true && tapp.Lane.Control_type == 4) ? tapp : null, mapp == null ? null : _site2.IsSignals || ((_site2.IsRoundabout || _site2.IsSignControlled) && (mapp.Lane.Type == 1 && mapp.Lane.Control_type == 4) || (_site2.IsRoundabout || _site2.IsSignControlled) && mapp.Lane.Type == 3) || ((_site2.IsRoundabout || _site2.IsSignControlled) && mapp.Lane.Type == 2 && (_compareUnderlyingModel ? tapp.IsShared : mapp.IsShared) == true && mapp.Lane.Control_type == 4) ? mapp : null, Site1Lane, Site2Lane, "Is_satn_flow_estimation_applied"))
                        {
                            dataFound = true;
                        }

                        // The short lane capacity option is compared only when it is not
                        // NOT_APPLICABLE and the lane configuration is not DEFAULT.
                        if (CreateRowWithProperties(tapp == null ? null : tapp.Shortlane_capacity_option != Lane.Shortlane_capacity_option_number.NOT_APPLICABLE && tapp.Lane.Configuration != Lane.Lane_configuration.DEFAULT ? tapp : null, mapp == null ? null : mapp.Shortlane_capacity_option != Lane.Shortlane_capacity_option_number.NOT_APPLICABLE && mapp.Lane.Configuration != Lane.Lane_configuration.DEFAULT ? mapp : null, Site1Lane, Site2Lane, "Shortlane_capacity_option"))
                        {
                            dataFound = true;
                        }

                        if (CreateRowWithProperties(tapp == null ? null : tapp.Delay_model_param_user ? tapp : null, mapp == null ? null : mapp.Delay_model_param_user ? mapp : null, Site1Lane, Site2Lane, "Delay_model_param"))
                        {
                            dataFound = true;
                        }

                        // Restores the second site's lane after all of its properties have been
                        // read.
                        if (_compareUnderlyingModel == true && mlane != null)
                        {
                            mlane.Laneno = mlanenum;
                            mlane.Type = mlanetype;
                            mlane.Control_type = mlanectrltype;
                        }

                        // The two site rows and a full-width divider are added only when a
                        // property call returned true; otherwise the built rows are discarded.
                        if (dataFound == true)
                        {
                            anyData = true;
                            legEmpty = false;
                            Demand.Rows.Add(Site1Lane);
                            Demand.Rows.Add(Site2Lane);

                            TableRow dvider = new TableRow();
                            dvider.Cells.Add(createLineCell(cols));
                            Demand.Rows.Add(dvider);
                        }

                        lanenum += 1;

                    }

                    // Removes the leg header when none of the leg's lanes added rows, so legs
                    // without differences leave no trace in the table.
                    if (legEmpty)
                    {
                        Demand.Rows.Remove(Site1Header);
                    }
                }

                applyRowLeftRightPadding(Demand);
                (base.FindName("runApproachLaneAWSCFooter") as Run).Text = anyData ? "" : "No Difference";
                applyRowLeftRightPadding(Demand);
            }
            else
            {
                (base.FindName("runApproachLaneAWSCFooter") as Run).Text = "Data Not Applicable To Both Sites";
            }

            // The merge section is filled whether or not both sites are all-way-stop.
            Merge = base.FindName("rowGroupExitLaneData4") as TableRowGroup;
            Merge.Rows.Clear();

            totalCols = (base.FindName("tableExitLaneData4") as System.Windows.Documents.Table).Columns.Count;
            dataFound = false;
            // The return value of the merge table builder alone decides whether its footer reads
            // "No Difference".
            dataFound = populateMergeAnalysisDataTable(Merge, totalCols, false);

            (base.FindName("runExitLaneFooter4") as Run).Text = dataFound ? "" : "No Difference";
            // Padding is applied after the merge rows are added, so it covers every row now in the
            // group.
            applyRowLeftRightPadding(Merge);
        }

    }

}
