/*
 * Two canvas variants place the main route's site bars down the canvas from the route's model
 * results. The up variant draws sites in reverse sorted order and the down variant in sorted
 * order. Each maps every site to the current-version movement result for the canvas's MC class,
 * then scales stop-line travel distances so the shortest nonzero distance spans 105 pixels. Bar
 * offsets and open border sides mirror between the two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls;

public class InteractiveOffsetCanvasMainUp : InteractiveOffsetCanvas {
    public InteractiveOffsetCanvasMainUp(Route route)
        : base(route) {
    }

    protected override void FindMainBarYPositions() {
        this.MainBarYPositions = [];
        // Bars start at 25 pixels; the Max with zero changes nothing for this constant.
        double accumulatedY = Math.Max(0d, 25d);
        IEnumerable<RouteNwSite> drawOrderRouteSites = this.GetRouteSitesInDrawOrder(this.Route);
        // Single throws unless exactly one output OD matches the site's origin and destination.
        // SingleOrDefault yields null when the site has no result for this class. ToDictionary
        // throws if a site appears twice.
        Dictionary<RouteNwSite, Output_movement_vehicle_od_mc> routeSiteToModelODMC = drawOrderRouteSites.ToDictionary(rs => rs, rs => rs.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.Single(od_mc => od_mc.Origin == rs.Origin && od_mc.Destination == rs.Destination).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(o_od_mc => o_od_mc.MC_class == this.MCClass));
        // Min throws when no site has a nonzero distance, so the route needs at least one such
        // result.
        float minDistance = routeSiteToModelODMC.Select(o => o.Value).Where(o_odmc => o_odmc != null && o_odmc.Travel_distance_stopline_total != 0).Min(o_odmc => o_odmc.Travel_distance_stopline_total);
        // For example, a shortest distance of 42 m gives 2.5 px/m, so an 84 m site adds 210
        // pixels.
        double pixelsPerMetre = 105d / minDistance;
        foreach (RouteNwSite routeSite in drawOrderRouteSites) {
            // Recording before adding puts the first bar at 25, with each later bar one scaled
            // segment further.
            this.MainBarYPositions.Add(accumulatedY);
            Output_movement_vehicle_od_mc o_odmc = routeSiteToModelODMC[routeSite];
            // A site with no result for this class, or a zero distance, still gets a bar, and a
            // missing result adds no distance.
            accumulatedY += (o_odmc?.Travel_distance_stopline_total ?? 0) * pixelsPerMetre;
        }
    }

    protected override double GetBarOffset(bool isMainRoute) => isMainRoute ? 0 : -25d;

    protected override void SetBorderThickness(Button button, bool isMainRoute, RouteNwSite routeNwSite) {
        // The first true guard wins, so a non-main bar keeps its open bottom even when a reverse
        // route exists. Only a main bar on a continuous site, with no reverse route, gets the
        // disabled style.
        switch (true) {
            case true when !isMainRoute: button.BorderThickness = new Thickness(1, 1, 1, 0); break;
            case true when this.ReverseRoute is not null: button.BorderThickness = new Thickness(1, 0, 1, 1); break;
            case true when !routeNwSite.IsRouteSiteODMCContinuous(this.MCClass): button.BorderThickness = new Thickness(1); break;
            default: button.Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style; break;
        }
    }

    /// <summary>
    /// Reversing the sorted sites makes the last site of the route the first bar drawn.
    /// </summary>
    public override IEnumerable<RouteNwSite> GetRouteSitesInDrawOrder(Route route) => Enumerable.Reverse(route.SortedRouteNwSites.ToArray());
}



public class InteractiveOffsetCanvasMainDown : InteractiveOffsetCanvas {
    public InteractiveOffsetCanvasMainDown(Route route)
        : base(route) {
    }

    protected override void FindMainBarYPositions() {
        this.MainBarYPositions = [];
        double accumulatedY = Math.Max(0d, 25d);
        IEnumerable<RouteNwSite> drawOrderRouteSites = this.GetRouteSitesInDrawOrder(this.Route);
        Dictionary<RouteNwSite, Output_movement_vehicle_od_mc> routeSiteToModelODMC = drawOrderRouteSites.ToDictionary(rs => rs, rs => rs.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.Single(od_mc => od_mc.Origin == rs.Origin && od_mc.Destination == rs.Destination).CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(o_od_mc => o_od_mc.MC_class == this.MCClass));
        float minDistance = routeSiteToModelODMC.Select(o => o.Value).Where(o_odmc => o_odmc != null && o_odmc.Travel_distance_stopline_total != 0).Min(o_odmc => o_odmc.Travel_distance_stopline_total);
        double pixelsPerMetre = 105d / minDistance;
        foreach (RouteNwSite routeSite in drawOrderRouteSites) {
            Output_movement_vehicle_od_mc o_odmc = routeSiteToModelODMC[routeSite];
            // Adding before recording puts the first bar one scaled segment below 25.
            accumulatedY += (o_odmc?.Travel_distance_stopline_total ?? 0) * pixelsPerMetre;
            this.MainBarYPositions.Add(accumulatedY);
        }
    }

    /// <summary>
    /// Non-main bars sit 25 pixels below, mirroring the up canvas's offset above.
    /// </summary>
    protected override double GetBarOffset(bool isMainRoute) => isMainRoute ? 0 : 25d;

    protected override void SetBorderThickness(Button button, bool isMainRoute, RouteNwSite routeNwSite) {
        switch (true) {
            // These borders are the up canvas's, flipped top for bottom.
            case true when !isMainRoute: button.BorderThickness = new Thickness(1, 0, 1, 1); break;
            case true when this.ReverseRoute is not null: button.BorderThickness = new Thickness(1, 1, 1, 0); break;
            case true when !routeNwSite.IsRouteSiteODMCContinuous(this.MCClass): button.BorderThickness = new Thickness(1); break;
            default: button.Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style; break;
        }
    }

    public override IEnumerable<RouteNwSite> GetRouteSitesInDrawOrder(Route route) => route.SortedRouteNwSites.ToArray();
}
