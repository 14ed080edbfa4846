/*
 * Builds the signals section of a two-site input comparison report, in which a leg header, then a
 * pair of rows (one per site) per approach lane, are added for each of eight leg orientations. It
 * adds a lane pair only when at least one property call reports something to show. For each
 * orientation it pairs the legs of the two sites, then pairs their lanes either by lane number or,
 * in underlying-model mode, with site 2's first lane. In that mode site 2's lane number, type and
 * control type are overwritten with site 1's for the length of the comparison and then written
 * back. It ends by filling the exit lane merge table through populateMergeAnalysisDataTable.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : Controls.BaseSite2FlowDocument
    {
        /// <summary>
        /// Clears and refills the approach lane table and the exit lane table, setting each footer
        /// to "No Difference" when nothing was added, or to a not-applicable message when the sites
        /// are not both signals.
        /// </summary>
        private void populateApproachLaneDataTable_Signals()
        {

            TableRowGroup rowGroup;
            // Set once any leg adds rows, whether a one-way row or a lane pair, and read at the
            // end to choose the approach footer text.
            bool isshowrows = false;
            // Reset to true for each orientation and cleared when a lane pair is added, so a leg
            // header with no lanes under it can be removed afterwards.
            bool isfirstshowrows = false;
            TableRowGroup rowGroupApproach;
            int numcols;

            // Both sites must be signals; otherwise the approach table is left as is and only its
            // footer message is set.
            if (_site1.IsSignals && _site2.IsSignals)
            {
                (FindName("runBasicSatFlowUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_basic_saturation_flow");
                (FindName("runUtilisationRatioUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_utilisation_ratio");
                (FindName("runSatSpeedUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_speed");
                (FindName("runCapacityAdjUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_adjustment");
                (FindName("runBusStoppingUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_buses_stopping");
                (FindName("runParkingManUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_parking_manoeuvres");
                (FindName("runInitialDemandUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_initial_demand");

                rowGroupApproach = FindName("rowGroupApproachLaneDataSignals") as TableRowGroup;
                // Rows are cleared first so a repeated call rebuilds the table rather than
                // appending to it.
                rowGroupApproach.Rows.Clear();
                // Column count of the approach table, used so the leg header and separator cells
                // span the full width.
                int numCol = (FindName("tableApproachLaneDataSignals") as Table).Columns.Count;

                // Orientations 0 to 7 are compared with the integer value of each leg's
                // Orientation.
                int orientation = 0;
                while (orientation < 8)
                {
                    isfirstshowrows = true;

                    Leg Leg1, Leg2;
                    // If no leg in a site has this orientation the result is null, and if several
                    // do, only the first in SortedLegs is used.
                    Leg1 = Enumerable.FirstOrDefault(_site1.SortedLegs, (x) => { return (int)x.Orientation == orientation; });
                    Leg2 = Enumerable.FirstOrDefault(_site2.SortedLegs, (x) => { return (int)x.Orientation == orientation; });

                    // A leg present in either site is enough; the other side may be null and is
                    // handled as null in the comparisons below.
                    if (Leg1 != null || Leg2 != null)
                    {
                        // A non-null row from CheckOneWayDirection replaces the whole lane
                        // comparison for this leg.
                        TableRow oneWayRow = CheckOneWayDirection(orientation, true);
                        TableRow legRow = new TableRow();

                        // The header names site 1's leg when it exists, otherwise site 2's.
                        TableCell headerCell = new TableCell(createLegOrientNameTable(Leg1 ?? Leg2));
                        headerCell.ColumnSpan = numCol;
                        headerCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        legRow.Cells.Add(headerCell);
                        // The header is added before any lanes are known, and is taken out again
                        // at the end if no lane pair follows it.
                        rowGroupApproach.Rows.Add(legRow);

                        if (oneWayRow != null)
                        {
                            rowGroupApproach.Rows.Add(oneWayRow);
                            isshowrows = true;
                        }
                        else
                        {
                            // Saved copies of site 2's lane number, type and control type,
                            // declared outside the lane loop so they can be written back after the
                            // rows are built.
                            int laneno1, lanetype1, controltype1;
                            laneno1 = 0; lanetype1 = 0; controltype1 = 0;

                            int lanenum = 0;
                            // Up to twenty lane slots per leg. Laneno counts from 0, as the
                            // slots do.
                            while (lanenum < 20)
                            {
                                Lane Lane1, Lane2;
                                TableRow row1, row2;
                                // Becomes true when any property comparison for this lane pair
                                // returns true, and decides whether the pair is added.
                                bool isshowlane = false;

                                //////-------------------------------------------
                                //////--- INITIALISE SITE 1 LANE ------------------
                                //////-------------------------------------------

                                Lane1 = Leg1 == null ? null : Enumerable.FirstOrDefault(Leg1.SortedApproachLanes, (x) => { return lanenum == x.Laneno; });

                                //////-------------------------------------------
                                //////--- INITIALISE SITE 2 LANE ------------------
                                //////-------------------------------------------

                                if (_compareUnderlyingModel)
                                {
                                    // No lane number is matched here, so every site 1 lane in this
                                    // leg is compared with the same first approach lane of site
                                    // 2's leg.
                                    Lane2 = Leg2 == null ? null : Enumerable.FirstOrDefault(Leg2.SortedApproachLanes);
                                }
                                else
                                {
                                    Lane2 = Leg2 == null ? null : Enumerable.FirstOrDefault(Leg2.SortedApproachLanes, (x) => { return lanenum == x.Laneno; });
                                }

                                // Either lane is enough, except in underlying-model mode, where
                                // site 1's lane must exist because its values are copied onto
                                // Lane2. Example: lanenum 3, Leg1 holding lanes 0 to 2 only, mode
                                // on: Lane1 is null, so the slot is skipped even though Lane2 is
                                // not.
                                if ((Lane1 != null || Lane2 != null) && (Lane1 != null || !_compareUnderlyingModel))
                                {
                                    if (Lane2 != null)
                                    {
                                        // The values are saved before they are overwritten. They
                                        // are written back only when Lane2 is non-null, which is
                                        // the same case in which they are saved here, so stale
                                        // values from an earlier slot are never restored.
                                        laneno1 = Lane2.Laneno;
                                        lanetype1 = Lane2.Type;
                                        controltype1 = Lane2.Control_type;
                                    }

                                    // Lane2 takes site 1's number, type and control type, so the
                                    // lane label and any type-based checks below read the same
                                    // values on both sides. Because the same Lane2 object is
                                    // reused for every slot, these values must be restored after
                                    // each comparison.
                                    if (_compareUnderlyingModel && Lane2 != null)
                                    {
                                        Lane2.Laneno = Lane1.Laneno;
                                        Lane2.Type = Lane1.Type;
                                        Lane2.Control_type = Lane1.Control_type;
                                    }

                                    Lane_approach LaneApproach1, LaneApproach2;
                                    LaneApproach1 = Lane1 == null ? null : Lane1.LaneApproach;
                                    LaneApproach2 = Lane2 == null ? null : Lane2.LaneApproach;

                                    // A lane without an approach record on either side produces no
                                    // rows, but Lane2 must still be restored.
                                    if (LaneApproach1 != null || LaneApproach2 != null)
                                    {
                                        isshowlane = false;
                                        row1 = new TableRow();
                                        row2 = new TableRow();

                                        //////////////////////////////////////////////
                                        //////--- CREATE THE ANALYSIS ROWS -------------
                                        //////////////////////////////////////////////
                                        row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                                        // Each pair of rows starts with the site name;
                                        // CreateRowWithProperties fills both rows and returns true
                                        // when it reports something to show.
                                        row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                                        // The result is not checked, so the lane number alone
                                        // never makes a lane pair visible.
                                        CreateRowWithProperties(
                                            Lane1, Lane2,
                                            row1, row2,
                                            [
                                            "Laneno_ForDisplay|App. Lane {0}"
                                            ]);

                                        //////-------------------------------------------
                                        //////--- RUN COMPARISON FUNCTIONS ----------------
                                        //////-------------------------------------------

                                        Lane_approach filteredApproach1, filteredApproach2;
                                        // Keeps an approach when the site is signals, or when it
                                        // is a roundabout or sign-controlled site and the lane's
                                        // Type and Control_type match one of the listed
                                        // combinations; otherwise it is replaced by null. Both
                                        // sites are signals in this branch, so here the test comes
                                        // down to a null check.
                                        filteredApproach1 = LaneApproach1 != null
                                            && (_site1.IsSignals || (_site1.IsRoundabout || _site1.IsSignControlled)
                                                && (LaneApproach1.Lane.Type == 1 && LaneApproach1.Lane.Control_type == 4
                                                    || LaneApproach1.Lane.Type == 3
                                                    || LaneApproach1.Lane.Type == 2 && LaneApproach1.IsShared && LaneApproach1.Lane.Control_type == 4))
                                            ? LaneApproach1 : null;
                                        // In underlying-model mode the shared flag for a Type 2
                                        // lane is read from site 1's approach, in line with Lane2
                                        // carrying site 1's type.
                                        filteredApproach2 = LaneApproach2 != null
                                            && (_site2.IsSignals || (_site2.IsRoundabout || _site2.IsSignControlled)
                                                && (LaneApproach2.Lane.Type == 1 && LaneApproach2.Lane.Control_type == 4
                                                    || LaneApproach2.Lane.Type == 3
                                                    || LaneApproach2.Lane.Type == 2 && (_compareUnderlyingModel ? LaneApproach1.IsShared : LaneApproach2.IsShared) && LaneApproach2.Lane.Control_type == 4))
                                            ? LaneApproach2 : null;
                                        if (CreateRowWithProperties(
                                            filteredApproach1,
                                            filteredApproach2,
                                            row1, row2,
                                            [
                                            "Basic_saturation_flow"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        // A site's approach is passed only when its
                                        // Utilisation_user flag is set, and as null otherwise; the
                                        // same pattern is used for saturation speed, buses
                                        // stopping, parking manoeuvres and the delay model
                                        // parameter.
                                        if (CreateRowWithProperties(
                                            LaneApproach1 == null ? null : LaneApproach1.Utilisation_user ? LaneApproach1 : null,
                                            LaneApproach2 == null ? null : LaneApproach2.Utilisation_user ? LaneApproach2 : null,
                                            row1, row2,
                                            [
                                            "Utilisation"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        if (CreateRowWithProperties(
                                            LaneApproach1 == null ? null : LaneApproach1.Saturation_speed_user ? LaneApproach1 : null,
                                            LaneApproach2 == null ? null : LaneApproach2.Saturation_speed_user ? LaneApproach2 : null,
                                            row1, row2,
                                            [
                                            "Saturation_speed"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }

                                        // The capacity adjustment and its network flag are passed
                                        // to one call, so a single true result covers both.
                                        var varProps = new List<string>{
                                            "Capacity_adjustment",
                                            "Is_capacity_adj_for_network"
                                            };

                                        if (CreateRowWithProperties(
                                            LaneApproach1, LaneApproach2, row1, row2,
                                            varProps.ToArray()))
                                        {
                                            isshowlane = true;
                                        }
                                        if (CreateRowWithProperties(
                                            LaneApproach1 == null ? null : LaneApproach1.Buses_stopping_user ? LaneApproach1 : null,
                                            LaneApproach2 == null ? null : LaneApproach2.Buses_stopping_user ? LaneApproach2 : null,
                                            row1, row2,
                                            [
                                            "Buses_stopping"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        if (CreateRowWithProperties(
                                            LaneApproach1 == null ? null : LaneApproach1.Parking_manoeuvres_user ? LaneApproach1 : null,
                                            LaneApproach2 == null ? null : LaneApproach2.Parking_manoeuvres_user ? LaneApproach2 : null,
                                            row1, row2,
                                            [
                                            "Parking_manoeuvres"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        // The slip lane exclusion and initial demand are compared
                                        // for every approach, with no user flag or type filter.
                                        if (CreateRowWithProperties(
                                            LaneApproach1, LaneApproach2,
                                            row1, row2,
                                            [
                                            "Is_sliplane_excluded_from_signal_analysis"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        if (CreateRowWithProperties(
                                            LaneApproach1, LaneApproach2, row1, row2,
                                            [
                                            "Initial_demand_vol"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }

                                        // Same filter as above, recomputed for the
                                        // estimation-applied row.
                                        filteredApproach1 = LaneApproach1 != null
                                            && (_site1.IsSignals || (_site1.IsRoundabout || _site1.IsSignControlled)
                                                && (LaneApproach1.Lane.Type == 1 && LaneApproach1.Lane.Control_type == 4
                                                    || LaneApproach1.Lane.Type == 3
                                                    || LaneApproach1.Lane.Type == 2 && LaneApproach1.IsShared && LaneApproach1.Lane.Control_type == 4))
                                            ? LaneApproach1 : null;
                                        filteredApproach2 = LaneApproach2 != null
                                            && (_site2.IsSignals || (_site2.IsRoundabout || _site2.IsSignControlled)
                                                && (LaneApproach2.Lane.Type == 1 && LaneApproach2.Lane.Control_type == 4
                                                    || LaneApproach2.Lane.Type == 3
                                                    || LaneApproach2.Lane.Type == 2 && (_compareUnderlyingModel ? LaneApproach1.IsShared : LaneApproach2.IsShared) && LaneApproach2.Lane.Control_type == 4))
                                            ? LaneApproach2 : null;
                                        if (CreateRowWithProperties(
                                            filteredApproach1,
                                            filteredApproach2,
                                            row1, row2,
                                            [
                                            "Is_satn_flow_estimation_applied"
                                            ]))
                                        {
                                            isshowlane = true;
                                        }
                                        // A side is passed as null when its
                                        // Shortlane_capacity_option is 0 or its lane's
                                        // Configuration is 0. Example: option 2 with configuration
                                        // 0 still gives null.
                                        if (CreateRowWithProperties(
                                           LaneApproach1 == null ? null : LaneApproach1.Shortlane_capacity_option == 0 || LaneApproach1.Lane.Configuration == 0 ? null : LaneApproach1,
                                           LaneApproach2 == null ? null : LaneApproach2.Shortlane_capacity_option == 0 || LaneApproach2.Lane.Configuration == 0 ? null : LaneApproach2,
                                           row1, row2,
                                           [
                                           "Shortlane_capacity_option"
                                           ]))
                                        {
                                            isshowlane = true;
                                        }
                                        if (CreateRowWithProperties(
                                            LaneApproach1 == null ? null : LaneApproach1.Delay_model_param_user ? LaneApproach1 : null,
                                            LaneApproach2 == null ? null : LaneApproach2.Delay_model_param_user ? LaneApproach2 : null,
                                            row1, row2,
                                            [
                                            "Delay_model_param",
                                            ]))
                                        {
                                            isshowlane = true;
                                        }

                                        // Restores site 2's lane after every comparison above has
                                        // read the borrowed values; it must come after the last
                                        // CreateRowWithProperties call.
                                        if (_compareUnderlyingModel && Lane2 != null)
                                        {
                                            Lane2.Laneno = laneno1;
                                            Lane2.Type = lanetype1;
                                            Lane2.Control_type = controltype1;
                                        }

                                        // The two site rows and a full-width separator are added
                                        // only when something was found, and this also keeps the
                                        // leg header.
                                        if (isshowlane)
                                        {
                                            isshowrows = true;
                                            isfirstshowrows = false;
                                            rowGroupApproach.Rows.Add(row1);
                                            rowGroupApproach.Rows.Add(row2);

                                            TableRow row = new TableRow();
                                            row.Cells.Add(createLineCell(numCol));
                                            rowGroupApproach.Rows.Add(row);
                                        }
                                    }
                                    else if (_compareUnderlyingModel && Lane2 != null)
                                    {
                                        // Restores site 2's lane in the case where neither side
                                        // had an approach record.
                                        Lane2.Laneno = laneno1;
                                        Lane2.Type = lanetype1;
                                        Lane2.Control_type = controltype1;
                                    }
                                }

                                // The slot number increases whether or not a lane was found, so
                                // gaps in lane numbering are skipped.
                                lanenum++;
                            }

                            // No lane pair was added for this leg, so its header is removed.
                            // One-way legs never reach this check, so their header and one-way row
                            // stay.
                            if (isfirstshowrows)
                            {
                                rowGroupApproach.Rows.Remove(legRow);
                            }
                        }
                    }

                    orientation++;
                }

                // The footer text and row padding are applied only when the footer run exists in
                // the document.
                if ((FindName("runApproachLaneSignalFooter") as Run) != null)
                {
                    (FindName("runApproachLaneSignalFooter") as Run).Text = isshowrows ? "" : "No Difference";
                    applyRowLeftRightPadding(rowGroupApproach);
                }
            }
            else
            {
                (FindName("runApproachLaneSignalFooter") as Run).Text = "Data Not Applicable To Both Sites";
            }

            // The exit lane table is filled whatever the site types, after the approach table.
            rowGroup = FindName("rowGroupExitLaneData2") as TableRowGroup;
            rowGroup.Rows.Clear();
            numcols = (FindName("tableExitLaneData2") as Table).Columns.Count;

            bool shownValue = false;
            // The returned value decides the exit footer in the same way isshowrows decides the
            // approach footer.
            shownValue = populateMergeAnalysisDataTable(rowGroup, numcols, false);

            // As above, the padding is applied only when the exit footer run is found.
            if ((FindName("runExitLaneFooter2") as Run) != null)
            {
                (FindName("runExitLaneFooter2") as Run).Text = shownValue ? "" : "No Difference";
                applyRowLeftRightPadding(rowGroup);
            }
        }
    }
}
