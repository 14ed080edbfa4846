/*
 * Fills a flow-document table that compares, between two networks, the assigned route volume
 * factor of each movement class on routes that share an origin-destination pair. The table is
 * cleared first. It stops early with empty tables when both networks are traditional. It writes a
 * single message row when only one of them is traditional, or when their assign schemes use
 * different volume bins. Otherwise it walks the first network's distinct O-D pairs in sorted order
 * and pairs each of its routes with an equal route in the second network. It then writes an O-D
 * heading row, a row per movement class and a row per matched route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        private void populateAssignFixedTripTable()
        {
            // Rows are cleared up front so that calling this again rebuilds the table instead of
            // adding to earlier rows.
            TableRowGroup trowsgrp = FindName("tableAssignFixedTripRowGroup") as TableRowGroup;
            trowsgrp.Rows.Clear();
            // The column count lets the O-D heading cell span the full width of the table.
            int numCols = (FindName("tableAssignFixedTrip") as Table).Columns.Count;

            // When both networks are traditional, every row group of the container table is
            // emptied, and the method returns before the network name runs are set.
            if (_Network1.NetworkType == enumSINetworkTypes.NETWORK_TYPE_TRADITIONAL &&
                _Network2.NetworkType == enumSINetworkTypes.NETWORK_TYPE_TRADITIONAL)
            {
                var tableRowGroups =
                (FindName("tableAssignFixedTripContainer") as Table).RowGroups;
                foreach (TableRowGroup rg in tableRowGroups) { rg.Rows.Clear(); }
                return;
            }

            (FindName("runAssignFixedNetwork1") as Run).Text = _Network1.Name;
            (FindName("runAssignFixedNetwork2") as Run).Text = _Network2.Name;

            TableRow trows = new TableRow();

            // Only one of the two networks can be traditional here, because the case where both
            // are returned above.
            if (_Network1.NetworkType == enumSINetworkTypes.NETWORK_TYPE_TRADITIONAL ||
                _Network2.NetworkType == enumSINetworkTypes.NETWORK_TYPE_TRADITIONAL)
            {
                trows.Cells.Add(createDividerCell("One of the comparison Networks has no Assign Data.", 3));
                trowsgrp.Rows.Add(trows);
                return;
            }

            // If a network has no assign scheme, the null-conditional yields null. Two schemeless
            // networks therefore pass this check, while a schemeless network compared with one
            // that has a scheme does not.
            AssignVolumeBin avb = _Network1.AssignScheme?.VolumeBin;
            if (avb != _Network2.AssignScheme?.VolumeBin)
            {
                trows.Cells.Add(createDividerCell("Networks do not use the same Volume Bin.", 3));
                trowsgrp.Rows.Add(trows);
                return;
            }

            // Both start as null, so the first pair with matched routes always gets a heading.
            AssignZone prevOriginZone = null, prevDestinationZone = null;

            // One entry per O-D pair that has a fixed route; the zone check before the heading
            // keeps it to one heading per run of pairs that share zones.
            using var fixedRoutesOrderedByODpair = _Network1.Routes
            .Where(r => r.IsPossbleFixedRoute)
            .Select(r => new Tuple<AssignSchemeZone, AssignSchemeZone>(r.OriginSchemeZone, r.DestinationSchemeZone))
            .Distinct()
            .OrderBy(p => p.Item1).ThenBy(p => p.Item2).GetEnumerator();

            while (fixedRoutesOrderedByODpair.MoveNext())
            {
                var current_pair = fixedRoutesOrderedByODpair.Current;

                // Maps each route in the first network to its equal route in the second. This loop
                // takes every route on the O-D pair, not only the fixed-route candidates.
                var routesMatchingFixedRoute = new Dictionary<Route, Route>();
                foreach (var fixedRoute in _Network1.Routes.Where(r =>
                    r.OriginSchemeZone == current_pair.Item1 && r.DestinationSchemeZone == current_pair.Item2))
                {
                    // Equality is decided by Route.Equals, and only the first equal route in the
                    // second network is used.
                    var otherRoute = _Network2.Routes.FirstOrDefault(r => r.Equals(fixedRoute));
                    // TryAdd keeps the first pairing, so a first-network route that shows up twice
                    // is only listed once.
                    if (otherRoute != null) routesMatchingFixedRoute.TryAdd(fixedRoute, otherRoute);
                }

                // A pair with no matched routes gets no heading and, since the class check below
                // then fails, no rows either.
                if (routesMatchingFixedRoute.Count > 0 &&
                    (prevOriginZone != current_pair.Item1.Zone || prevDestinationZone != current_pair.Item2.Zone))
                {
                    prevOriginZone = current_pair.Item1.Zone;
                    prevDestinationZone = current_pair.Item2.Zone;
                    trows = new TableRow();
                    TableCell tableCell = createNetworkCell(String.Format("O-D: {0} - {1}", prevOriginZone.ID,
                                                                         prevDestinationZone.ID),
                       TextAlignment.Left, FontWeights.Bold);
                    tableCell.ColumnSpan = numCols;
                    tableCell.Background = TryFindResource("outputReportBrushTableFooterBackground") as
                                           SolidColorBrush;
                    trows.Cells.Add(tableCell);
                    trowsgrp.Rows.Add(trows);
                }

                // Union removes duplicate classes while keeping first-seen order. For example,
                // classes {1,2} in the first network and {2,3} in the second give 1, 2, 3.
                foreach (int current_mc in _Network1.IncludedNetworkMCs.Select(m => m.MC_class)
                         .Union(_Network2.IncludedNetworkMCs.Select(m => m.MC_class)))
                {
                    // A class is listed only when at least one matched route in either network
                    // uses the assigned volume factor for it. A route with no entry for the class
                    // counts as not using it.
                    if (!routesMatchingFixedRoute.Keys.Any(
                            k => k.CurrentVersionRouteMCs.FirstOrDefault(_rmc =>
                            _rmc.MC_class == current_mc)?.UseAssignRouteVolumeFactor == true) &&
                        !routesMatchingFixedRoute.Values.Any(
                            v => v.CurrentVersionRouteMCs.FirstOrDefault(_rmc =>
                            _rmc.MC_class == current_mc)?.UseAssignRouteVolumeFactor == true))
                        continue;

                    // The label is the current class as the first network's sites hold it, or the
                    // second's when the first has none.
                    Movement_class mov1 = _Network1.SortedNetworkSites.SelectMany(_sn => _sn.Site.Movement_classes.Where(m => m.MC_class == current_mc)).Distinct().FirstOrDefault()
                        ?? _Network2.SortedNetworkSites.SelectMany(_sn => _sn.Site.Movement_classes.Where(m => m.MC_class == current_mc)).Distinct().FirstOrDefault();

                    // The class row comes before that class's route rows, so each class heads its
                    // own block under the O-D heading.
                    trows = new TableRow();
                    trows.Cells.Add(createValueCell(String.Format("Mov Class: {0}", mov1.Name_ForDisplay),
                                                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    trowsgrp.Rows.Add(trows);

                    foreach (KeyValuePair<Route, Route> routePair in routesMatchingFixedRoute)
                    {
                        trows = new TableRow();
                        trows.Cells.Add(createValueCell(String.Format("Route ID: {0}|{1}", routePair.Key.RouteID, routePair.Key.Name),
                                                        TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // rmc2 is null when the route has no entry for the class or does not use
                        // the assigned volume factor, so only factor-using entries are passed on.
                        Route_mc rmc2 = routePair.Key.CurrentVersionRouteMCs.FirstOrDefault(_rmc => _rmc.MC_class == current_mc)?.UseAssignRouteVolumeFactor == true
                            ? routePair.Key.CurrentVersionRouteMCs.FirstOrDefault(_rmc => _rmc.MC_class == current_mc)
                            : null;
                        // rmc4 follows the same rule for the matched route in the second network.
                        Route_mc rmc4 = routePair.Value.CurrentVersionRouteMCs.FirstOrDefault(_rmc => _rmc.MC_class == current_mc)?.UseAssignRouteVolumeFactor == true
                            ? routePair.Value.CurrentVersionRouteMCs.FirstOrDefault(_rmc => _rmc.MC_class == current_mc)
                            : null;

                        // The same row is passed for both row arguments. The one-element array
                        // names the AssignRouteVolumeFactor entry that is compared between rmc2
                        // and rmc4.
                        CreateRowWithProperties(rmc2, rmc4, trows, trows, new string[] { "AssignRouteVolumeFactor|{0}%" });
                        trowsgrp.Rows.Add(trows);
                    }
                }
            }
        }
    }
}
