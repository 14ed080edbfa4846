/*
 * Fills two gap-acceptance comparison tables in a report that compares two sites: one table for
 * signalised sites and one for sign-controlled sites. Each method first checks that both sites
 * qualify, writes the unit labels, clears its row group, then walks eight leg orientations and
 * eight local turns. Legs and movements of the two sites are paired by orientation and local
 * destination. CreateRowWithProperties fills one row per site, and a pair is added to the table
 * only when its result is true. Each leg heading is added ahead of its movements and removed again
 * if no movement under it was added, and the footer reads "No Difference" when nothing was added
 * at all.
 */
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Builds the signalised table, comparing critical gap, follow-up headway, end departures,
        /// exit flow effect, percent opposed by nearest lane and an opposing-pedestrian item for
        /// every movement found at either site.
        /// </summary>
        private void populateGapAcceptanceTableSignals()
        {
            // Both sites must be signalised and neither may be a pedestrian crossing; if either
            // fails, only the footer is set.
            if ( !_site1.IsSignals || _site1.IsPedCrossing || !_site2.IsSignals || _site2.IsPedCrossing )
            {
                ( FindName("runGapAcceptSignalsFooter") as Run ).Text = "Data Not Applicable To Both Sites";
                return;
            }

            ( FindName("runGapAccpCriticalGapUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
            ( FindName("runGapAccpFollowupHeadwayUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
            ( FindName("runGapAccpEndDepartureUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_departures");
            ( FindName("runGapAccpExitingFlowEffectUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
            ( FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSignals") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

            // Tracks differences across all legs and decides the footer text at the end.
            bool hasDifference = false;
            TableRowGroup theGroup = FindName("rowGroupGapAcceptanceSignals") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of the rows.
            theGroup.Rows.Clear();
            // The table's column count lets the leg heading and the separator line span the full
            // width.
            int numMergeColumns = ( FindName("tableGapAcceptanceSignals") as Table ).Columns.Count;

            // Orientation values 0 to 7 are cast to enumSILegOrientations, and an orientation that
            // neither site has is skipped.
            for ( int orientation = 0 ; orientation < 8 ; orientation++ )
            {
                // Stays true while no movement of this leg has been added, so the heading can be
                // removed at the end.
                bool hasApplicableData = true;
                Leg site1Orient = _site1.SortedLegs.FirstOrDefault(( t ) => t.Orientation == ( enumSILegOrientations ) orientation);
                Leg site2Orient = _site2.SortedLegs.FirstOrDefault(( t ) => t.Orientation == ( enumSILegOrientations ) orientation);
                if ( site1Orient == null && site2Orient == null ) continue;

                TableRow RowBetweenLegs = new TableRow();
                // The heading uses site 2's leg when it exists, otherwise site 1's.
                TableCell orientationRowIndicatorCell = new TableCell(createLegOrientNameTable(( site2Orient == null ) ? site1Orient : site2Orient))
                {
                    ColumnSpan = numMergeColumns,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                RowBetweenLegs.Cells.Add(orientationRowIndicatorCell);
                // The heading is added before its movements so it sits above them, and it is taken
                // out again at the end of the leg if it goes unused.
                theGroup.Rows.Add(RowBetweenLegs);

                for ( int localTurn = 0 ; localTurn < 8 ; localTurn++ )
                {
                    // With the null-conditional, a missing leg gives a null movement, so a
                    // movement present at only one site is still compared.
                    var site1Movement = site1Orient?.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    var site2Movement = site2Orient?.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    if ( site1Movement == null && site2Movement == null ) continue;

                    // In this mode only movements that exist at site 1 are compared, and site 2's
                    // match is looked up by the same destination.
                    if ( _compareUnderlyingModel )
                    {
                        if ( site1Movement == null ) continue;
                        if ( site2Orient != null )
                            site2Movement = site2Orient.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    }

                    // In the property list, the start-loss value is compared only when both
                    // movements have Opposing_ped_effect_option_signals equal to 6. For example, 6
                    // and 6 compares start loss, while 6 and 2 compares the option itself, which
                    // carries an enum name after the bar.
                    TableRow site1Row = new TableRow();
                    TableRow site2Row = new TableRow();

                    site1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    site2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // Create a dummy local/movname row and don't set its 'hasDifference' property.
                    CreateRowWithProperties(site1Movement, site2Movement, site1Row, site2Row, new[] { "ODMovName" });

                    // Properties common to all data items
                    var properties = new List<string>
                    {
                        "Critical_gap",
                        "Followup_headway",
                        "End_departures",
                        "Exit_flow_effect",
                        "Percent_opposed_by_nearest",
                        ( site1Movement != null && site2Movement != null && site1Movement.Opposing_ped_effect_option_signals == 6 && site1Movement.Opposing_ped_effect_option_signals == site2Movement.Opposing_ped_effect_option_signals ) ? "Opposing_ped_effect_start_loss" : "Opposing_ped_effect_option_signals|enumOpposingPeds"
                    };

                    // The overall comparison is based on the gap acceptance properties.
                    if ( CreateRowWithProperties(site1Movement, site2Movement, site1Row, site2Row, properties.ToArray()) )
                    {
                        // Marks the leg as having content so its heading is kept.
                        hasDifference = true;
                        hasApplicableData = false;

                        // The rows for site 1 and site 2 go in together, followed by a separator
                        // line across all columns.
                        theGroup.Rows.Add(site1Row);
                        theGroup.Rows.Add(site2Row);

                        TableRow lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(numMergeColumns));
                        theGroup.Rows.Add(lineRow);
                    }
                }
                // Drops the heading when no movement in this leg was added.
                if ( hasApplicableData ) theGroup.Rows.Remove(RowBetweenLegs);
            }

            ( FindName("runGapAcceptSignalsFooter") as Run ).Text = hasDifference ? "" : "No Difference";
            // Padding is applied once the rows are final, so it reaches every row that was added.
            applyRowLeftRightPadding(theGroup);
        }

        /// <summary>
        /// Sign-controlled version of the same walk. It applies when both sites are
        /// sign-controlled, compares the TWSC adjustment flag, minimum departures, staged crossing
        /// type and the opposing-pedestrian option without the start-loss case, and shows a
        /// "veh/min" label when the minimum-departures units string is empty.
        /// </summary>
        private void populateGapAcceptanceTableSignControl()
        {
            // A pedestrian-crossing check is not part of this condition, unlike the signalised
            // table.
            if ( !_site1.IsSignControlled || !_site2.IsSignControlled )
            {
                ( FindName("runGapAcceptSignCtrlFooter") as Run ).Text = "Data Not Applicable To Both Sites";
                return;
            }

            ( FindName("runGapAccpCriticalGapUnitSignControl") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap");
            ( FindName("runGapAccpFollowupHeadwayUnitSignControl") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway");
            ( FindName("runGapAccpMinDepartureUnitSignControl") as Run).Text = string.IsNullOrEmpty(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures")) ? "veh/min" : Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_departures");
            ( FindName("runGapAccpExitingFlowEffectUnitSignControl") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exiting_flow_effect");
            ( FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSignControl") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_percent_opposed_by_nearest_lane_only");

            bool hasDifference = false;
            TableRowGroup theGroup = FindName("rowGroupGapAcceptanceSignControl") as TableRowGroup;

            // Removes rows from any earlier fill before rebuilding.
            theGroup.Rows.Clear();
            int numMergeColumns = ( FindName("tableGapAcceptanceSignControl") as Table ).Columns.Count;

            // Same orientation walk as the signalised table: orientations 0 to 7, skipping any
            // that neither site has.
            for ( int orientation = 0 ; orientation < 8 ; orientation++ )
            {
                bool hasApplicableData = true;
                Leg site1Orient = _site1.SortedLegs.FirstOrDefault(( t ) => t.Orientation == ( enumSILegOrientations ) orientation);
                Leg site2Orient = _site2.SortedLegs.FirstOrDefault(( t ) => t.Orientation == ( enumSILegOrientations ) orientation);
                if ( site1Orient == null && site2Orient == null ) continue;

                TableRow RowBetweenLegs = new TableRow();
                // Site 2's leg supplies the heading when present, otherwise site 1's.
                TableCell orientationRowIndicatorCell = new TableCell(createLegOrientNameTable(( site2Orient == null ) ? site1Orient : site2Orient))
                {
                    ColumnSpan = numMergeColumns,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                RowBetweenLegs.Cells.Add(orientationRowIndicatorCell);
                theGroup.Rows.Add(RowBetweenLegs);

                for ( int localTurn = 0 ; localTurn < 8 ; localTurn++ )
                {
                    var site1Movement = site1Orient?.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    var site2Movement = site2Orient?.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    if ( site1Movement == null && site2Movement == null ) continue;

                    // Skips movements absent at site 1 and matches site 2 by the same destination.
                    if ( _compareUnderlyingModel )
                    {
                        if ( site1Movement == null ) continue;
                        if ( site2Orient != null )
                            site2Movement = site2Orient.SortedExistingMovVehODs.FirstOrDefault(( t ) => t.LocalDestination == ( enumSILocalTurns ) localTurn);
                    }

                    TableRow site1Row = new TableRow();
                    TableRow site2Row = new TableRow();

                    site1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    site2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // Create a dummy local/movname row and don't set its 'hasDifference' property.
                    CreateRowWithProperties(site1Movement, site2Movement, site1Row, site2Row, new[] { "ODMovName" });

                    // Properties common to all data items
                    var properties = new List<string>
                    {
                        "Is_TWSC_adj_applied",
                        "Critical_gap",
                        "Followup_headway",
                        "Minimum_departures",
                        "Exit_flow_effect",
                        "Percent_opposed_by_nearest", "Opposing_ped_effect_option|enumOpposingPeds","Staged_crossing_type|enumSIMovVehStagedCrossingTypes"
                    };

                    // The overall comparison is based on the gap acceptance properties.
                    if ( CreateRowWithProperties(site1Movement, site2Movement, site1Row, site2Row, properties.ToArray()) )
                    {
                        // Keeps this leg's heading and switches the footer away from "No
                        // Difference".
                        hasDifference = true;
                        hasApplicableData = false;

                        theGroup.Rows.Add(site1Row);
                        theGroup.Rows.Add(site2Row);

                        TableRow lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(numMergeColumns));
                        theGroup.Rows.Add(lineRow);
                    }
                }
                // Removes the leg heading when none of its movements produced rows.
                if ( hasApplicableData ) theGroup.Rows.Remove(RowBetweenLegs);
            }

            ( FindName("runGapAcceptSignCtrlFooter") as Run ).Text = hasDifference ? "" : "No Difference";
            // Padding is applied after all rows are in place.
            applyRowLeftRightPadding(theGroup);
        }
    }
}
