/*
 * Rebuilds every child of this canvas from the current Network, the optional AssignScheme zones,
 * the Route or Routes filters and the Style. It detaches and clears the old children, then takes
 * the smallest and largest layout coordinates of the sites and shown zones. It adds site controls,
 * zone controls, leg-to-leg links bound to the site controls' link points, and zone connectors,
 * then a north arrow, green route arrows for FullWithRoute, and optionally a selected default
 * link. The running minX/minY are subtracted from every layout coordinate to place children, and
 * the extents become Width and Height. The order matters: links and zone connectors look up site
 * and zone controls that must already be in Children, and the zone connection coordinates need the
 * final minX/minY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Site.Interfaces;
using SiteExtension = AlroVex.SI.Graphics.Layout.Site.Extension;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Displays a group of canvas controls based on the layout instructions in a network configuration - plus routes
    /// </summary>
    public partial class NetworkConfigurationLayout : Canvas
    {
        /// <summary>
        /// Updates the contents of the network configuration layout based on the current network configuration (the properties of this control)
        /// </summary>
        internal void Refresh()
        {
            // Sets Source explicitly, so the path resolves against the given object rather than
            // the target's DataContext.
            void Bind(DependencyObject target, DependencyProperty property, string path, object source)
            {
                BindingOperations.SetBinding(target, property, new Binding(path) { Source = source });
            }

            // Ties the link's start values to the start control and its end values to the end
            // control: centre, approach and exit points, plus rotation from DragData.Angle. The
            // selection, drag-over and lane-change flags follow this canvas's own properties, so
            // changing them later reaches every link without another Refresh.
            void BindNetworkLink(NetworkLink networkLink, INetworkLayoutLinkControl start, INetworkLayoutLinkControl end)
            {
                Bind(networkLink, NetworkLink.StartApproachProperty, "ApproachCentre", start);
                Bind(networkLink, NetworkLink.EndExitProperty, "ExitCentre", end);
                Bind(networkLink, NetworkLink.StartExitProperty, "ExitCentre", start);
                Bind(networkLink, NetworkLink.EndApproachProperty, "ApproachCentre", end);
                Bind(networkLink, NetworkLink.StartProperty, "Centre", start);
                Bind(networkLink, NetworkLink.EndProperty, "Centre", end);
                Bind(networkLink, NetworkLink.StartRotationProperty, "DragData.Angle", start);
                Bind(networkLink, NetworkLink.EndRotationProperty, "DragData.Angle", end);
                Bind(networkLink, NetworkLink.AllowSelectionProperty, "AllowSelection", this);
                Bind(networkLink, NetworkLink.AllowDragOverProperty, "AllowDragOver", this);
                Bind(networkLink, NetworkLink.IsUsedForLaneChangesSelectionProperty, "IsUsedForLaneChangesSelection", this);
            }

            // Detaches each old site control from its site before the controls are removed; an
            // exception from one control is swallowed so the rest of the refresh still runs.
            foreach (INetworkLayoutControl ct in Children.OfType<INetworkLayoutControl>())
            {
                try
                {
                    ct.NetworkSite = null;
                }
                catch
                {
                }
            }

            try
            {
                // Unsubscribes the old links before Children.Clear, so removed links stop calling
                // this control's handler; the handler is subscribed again on the new links near
                // the end of Refresh.
                foreach (NetworkLink existingLink in Children.OfType<NetworkLink>())
                    existingLink.PropertyChanged -= NetworkLink_PropertyChanged;
            }
            catch
            {
            }

            Children.Clear();

            // With no sites the canvas stays empty: no north arrow is added and Width and Height
            // keep their previous values.
            if (Network == null || !Network.NetworkSites.Any())
                return;

            // Get the site controls minimum and maximum locations
            double minNSX = Network.NetworkSites.Min(ns => ns.LayoutX);
            double minNSY = Network.NetworkSites.Min(ns => ns.LayoutY);
            double maxNSX = Network.NetworkSites.Max(ns => ns.LayoutX);
            double maxNSY = Network.NetworkSites.Max(ns => ns.LayoutY);

            List<AssignSchemeZone> SchemeZonesToShow = null;

            if (AssignScheme != null)
            {
                // Only zones with at least one zone connection or flagged as in the assign network
                // are shown, ordered by the zone's Position.
                SchemeZonesToShow = AssignScheme.SchemeZones.Where(s => s.ZoneConnections.Any() || s.IsInAssignNetwork).OrderBy(z => z.Zone.Position).ToList();
            }

            double minZoneX = 0, minZoneY = 0, maxZoneX = 0, maxZoneY = 0;
            // Fixed at 1, so zone sizes add to the extents unscaled.
            double zoneScalingFactor = 1;

            // False both when there is no AssignScheme and when the filter leaves no zones.
            bool zonesExist = SchemeZonesToShow != null && SchemeZonesToShow.Any();

            if (zonesExist)
            {
                minZoneX = SchemeZonesToShow.Min(z => z.LayoutX);
                minZoneY = SchemeZonesToShow.Min(z => z.LayoutY);
                maxZoneX = SchemeZonesToShow.Max(z => z.LayoutX);
                maxZoneY = SchemeZonesToShow.Max(z => z.LayoutY);
            }

            // Combines the site and zone extents; for example, sites spanning X 100 to 400 and
            // zones spanning X 50 to 300 give minX 50 and maxX 400.
            double minX = zonesExist ? Math.Min(minNSX, minZoneX) : minNSX;
            double minY = zonesExist ? Math.Min(minNSY, minZoneY) : minNSY;
            double maxX = zonesExist ? Math.Max(maxNSX, maxZoneX) : maxNSX;
            double maxY1 = zonesExist ? Math.Max(maxNSY, maxZoneY) : maxNSY;

            if (SchemeZonesToShow != null)
            {
                foreach (AssignSchemeZone zone in SchemeZonesToShow)
                {
                    // Each shown zone is wrapped in a configuration zone placed at its layout
                    // position, with null as the first constructor argument.
                    AssignConfigurationZone scheme1 = new AssignConfigurationZone(null, zone) { Position = new Point(zone.LayoutX, zone.LayoutY) };

                    ZoneControl element = new ZoneControl(scheme1, false, true);
                    Point p = new Point(zone.LayoutX, zone.LayoutY);

                    Children.Add(element);

                    // Widens the extents to cover the control's size plus a 5 unit margin; a zone
                    // at X 300 with width 80 makes maxX at least 385.
                    maxX = Math.Max(maxX, p.X + element.Width * zoneScalingFactor + 5);
                    maxY1 = Math.Max(maxY1, p.Y + element.Height * zoneScalingFactor + 5);
                }
            }

            // Paint the networksites
            foreach (NetworkSite site in Network.NetworkSites)
            {
                // With a single Route, sites not on it get no control; with Routes, sites on none
                // of them get no control. Both filters apply when both are set.
                if (Route != null && !Route.RouteNwSites.Any(rns => rns.NetworkSite.Id == site.Id))
                    continue;

                if (Routes != null && !Routes.Any(r => r.RouteNwSites.Any(rns => rns.NetworkSite.Id == site.Id)))
                    continue;

                double scale = 1;
                INetworkLayoutControl siteControl;

                // Classic and DetachedConnectionControls use the simple control, which differ only
                // in SplitConnectionControls; every other style uses the full control.
                if (Style == NetworkLayoutStyle.Classic || Style == NetworkLayoutStyle.DetachedConnectionControls)
                {
                    siteControl = new SimpleNetworkLayoutControl(site)
                    {
                        NetworkMinimumLocation = new Point(minX, minY),
                        SplitConnectionControls = Style == NetworkLayoutStyle.DetachedConnectionControls
                    };
                }
                else
                {
                    FullNetworkLayoutControl fullControl = new FullNetworkLayoutControl(site, ShowHighlights, null, true, false, null);
                    siteControl = fullControl;

                    // Reads the full control's render scale so its extent can be scaled below. The
                    // cast requires RenderTransform to be a TransformGroup, and SingleOrDefault
                    // requires at most one ScaleTransform in it.
                    ScaleTransform UCScale = ((TransformGroup)fullControl.RenderTransform).Children.OfType<ScaleTransform>().SingleOrDefault();

                    if (UCScale != null)
                        scale = UCScale.ScaleX;
                }

                Point location = new Point(siteControl.NetworkSite.LayoutX, siteControl.NetworkSite.LayoutY);

                // Grows the extents by the control's size around its Origin, scaled. For example,
                // location X 200, Origin.X 50, Width 150 and scale 0.5 give minX at most 175 and
                // maxX at least 200 + 100 × 0.5 + 5 = 255.
                minX = Math.Min(minX, location.X - siteControl.Origin.X * scale);
                minY = Math.Min(minY, location.Y - siteControl.Origin.Y * scale);
                maxX = Math.Max(maxX, location.X + (siteControl.Width - siteControl.Origin.X) * scale + 5);
                maxY1 = Math.Max(maxY1, location.Y + (siteControl.Height - siteControl.Origin.Y) * scale + 5);

                FrameworkElement siteElement = (FrameworkElement)siteControl;
                // Measuring first gives DesiredSize a value, 400 by 400 being the size offered,
                // and the offset of the transform set next is computed from it.
                siteElement.Measure(new Size(400, 400));
                siteElement.LayoutTransform = new TranslateTransform(-siteElement.DesiredSize.Width / 2, -siteElement.DesiredSize.Height / 2);
                Children.Add(siteElement);
            }

            if (Style == NetworkLayoutStyle.Classic || Style == NetworkLayoutStyle.DetachedConnectionControls)
            {
                // this will allow space for the north arrow in the top left.
                minX -= 20;
                // Same 20 unit padding on each side, so the extents grow by 40 in total in each
                // direction.
                minY -= 20;
                maxX += 20;
                maxY1 += 20;
            }
            else
            {
                // In the full styles, all site controls are brought to one common scale, the
                // smallest found. For scales 0.8, 0.6 and 1.0, all three become 0.6. Single
                // requires each TransformGroup to hold exactly one ScaleTransform.
                List<ScaleTransform> ScaleTransform1 = Children.OfType<FullNetworkLayoutControl>()
                    .Where(l => l.RenderTransform is TransformGroup)
                    .Select(l => (ScaleTransform)((TransformGroup)l.RenderTransform).Children.Single(t => t is ScaleTransform))
                    .ToList();

                if (ScaleTransform1.Any())
                {
                    double minScale = ScaleTransform1.Min(st => st.ScaleX);

                    ScaleTransform1.ForEach(st => st.ScaleX = minScale);
                    ScaleTransform1.ForEach(st => st.ScaleY = minScale);
                }
            }

            // Gives every site control the final minimum and places it relative to it; with minX
            // 50, a site at LayoutX 200 gets Canvas.Left 150.
            foreach (INetworkLayoutControl ct in Children.OfType<INetworkLayoutControl>())
            {
                ct.NetworkMinimumLocation = new Point(minX, minY);

                SetLeft((UIElement)ct, ct.NetworkSite.LayoutX - minX);
                SetTop((UIElement)ct, ct.NetworkSite.LayoutY - minY);
            }

            if (SchemeZonesToShow != null)
            {
                // Zones get the same offset as the sites, and both Location and ScreenLocation are
                // set to that canvas point; the X-then-Y ordering only sets the order of the
                // assignments.
                foreach (ZoneControl zoneControl in Children.OfType<ZoneControl>().OrderBy(i => i.ConfigurationZone.Zone.LayoutX).ThenBy(i => i.ConfigurationZone.Zone.LayoutY))
                {
                    SetLeft(zoneControl, zoneControl.ConfigurationZone.Zone.LayoutX - minX);
                    SetTop(zoneControl, zoneControl.ConfigurationZone.Zone.LayoutY - minY);

                    Point zoneLocation = new Point(zoneControl.ConfigurationZone.Zone.LayoutX - minX, zoneControl.ConfigurationZone.Zone.LayoutY - minY);
                    zoneControl.Location = zoneLocation;
                    zoneControl.ScreenLocation = zoneLocation;
                }
            }

            // Links between the legs of the network sites
            foreach (NetworkSite site in Network.NetworkSites)
            {
                // Enumerates each leg connection reached through the NetworkLegConnection1s of
                // this site's legs.
                foreach (NetworkLegConnection connection in site.NetworkLegs.SelectMany(nl => nl.NetworkLegConnection1s))
                {
                    bool leg1OnRoute = true;
                    bool leg2OnRoute = true;

                    if (Route != null)
                    {
                        leg1OnRoute = Route.RouteNwSites.Any(rns => rns.NetworkSite.Id == connection.NetworkLeg1.NetworkSite.Id);
                        leg2OnRoute = Route.RouteNwSites.Any(rns => rns.NetworkSite.Id == connection.NetworkLeg2.NetworkSite.Id);
                    }

                    // Keeps a connection when either end's site is on Route; with no Route both
                    // flags stay true. Routes is not checked here, but ends whose site was
                    // filtered out earlier have no control and are dropped below.
                    if (!(leg1OnRoute | leg2OnRoute))
                        continue;

                    // Controls are matched to sites by reference; SingleOrDefault requires at most
                    // one control per site.
                    INetworkLayoutControl control1 = Children.OfType<INetworkLayoutControl>().SingleOrDefault(c => c.NetworkSite == connection.NetworkLeg1.NetworkSite);
                    INetworkLayoutControl control2 = Children.OfType<INetworkLayoutControl>().SingleOrDefault(c => c.NetworkSite == connection.NetworkLeg2.NetworkSite);

                    if (control1 == null || control2 == null)
                        continue;

                    // Fetches the primary (true) and secondary (false) link controls for each
                    // leg's orientation. The forward link runs from leg1 primary to leg2
                    // secondary, and the reverse link runs from leg2 primary to leg1 secondary.
                    INetworkLayoutLinkControl leg1Primary = control1[connection.NetworkLeg1.Orientation, true];
                    INetworkLayoutLinkControl leg1Secondary = control1[connection.NetworkLeg1.Orientation, false];
                    INetworkLayoutLinkControl leg2Primary = control2[connection.NetworkLeg2.Orientation, true];
                    INetworkLayoutLinkControl leg2Secondary = control2[connection.NetworkLeg2.Orientation, false];

                    NetworkLink link = null;

                    // The first argument is passed as null; this configuration link is shared by
                    // the two link points and the forward link.
                    NetworkConfigurationLink configurationLink = new NetworkConfigurationLink(null, connection.NetworkLeg1.Leg, connection.NetworkLeg2.Leg);

                    NetworkLinkPoint1 linkPoint1 = new NetworkLinkPoint1();
                    NetworkLinkPoint2 linkPoint2 = new NetworkLinkPoint2();

                    // Each link point sits on the centre of the same end as the forward link.
                    Bind(linkPoint1, NetworkLinkPoint1.StartProperty, "Centre", leg1Primary);
                    Bind(linkPoint2, NetworkLinkPoint2.EndProperty, "Centre", leg2Secondary);

                    linkPoint1.ConfigurationLink = configurationLink;
                    linkPoint2.ConfigurationLink = configurationLink;

                    // Classic draws one link per connection. DetachedConnectionControls draws a
                    // separate approach-only and exit-only link, depending on the legs' one-way
                    // flags. The full styles draw no link controls.
                    switch (Style)
                    {
                        case NetworkLayoutStyle.Classic:
                            link = new NetworkLink();
                            BindNetworkLink(link, leg1Primary, leg2Secondary);
                            break;

                        case NetworkLayoutStyle.DetachedConnectionControls:
                            // The approach link is skipped when leg1 is a one-way exit or leg2 is
                            // a one-way approach; link then stays null and the block after the
                            // switch is skipped.
                            if (!connection.NetworkLeg1.Leg.IsOneWayExit && !connection.NetworkLeg2.Leg.IsOneWayApproach)
                            {
                                link = new NetworkLink { ApproachOnly = true };
                                BindNetworkLink(link, leg1Primary, leg2Secondary);
                            }

                            // The exit link runs the other way, from leg2 to leg1, with its own
                            // configuration link. It is added right here because it does not pass
                            // through the shared block after the switch.
                            if (!connection.NetworkLeg1.Leg.IsOneWayApproach && !connection.NetworkLeg2.Leg.IsOneWayExit)
                            {
                                NetworkLink exitLink = new NetworkLink { ExitOnly = true };
                                NetworkLinkPoint1 exitLinkPoint1 = new NetworkLinkPoint1();
                                NetworkLinkPoint2 exitLinkPoint2 = new NetworkLinkPoint2();

                                Bind(exitLinkPoint1, NetworkLinkPoint1.StartProperty, "Centre", leg2Primary);
                                Bind(exitLinkPoint2, NetworkLinkPoint2.EndProperty, "Centre", leg1Secondary);

                                exitLinkPoint1.ConfigurationLink = new NetworkConfigurationLink(null, connection.NetworkLeg2.Leg, connection.NetworkLeg1.Leg);
                                exitLinkPoint2.ConfigurationLink = exitLinkPoint1.ConfigurationLink;

                                BindNetworkLink(exitLink, leg2Primary, leg1Secondary);

                                exitLink.NetworkLinkPoint1 = exitLinkPoint1;
                                exitLink.NetworkLinkPoint2 = exitLinkPoint2;
                                ((INetworkLayoutLinkControl)exitLink).ConfigurationLink = exitLinkPoint2.ConfigurationLink;

                                // A negative z-index puts the link points beneath children left at
                                // the default 0.
                                Panel.SetZIndex(exitLinkPoint2, -1);
                                Panel.SetZIndex(exitLinkPoint1, -1);

                                Children.Add(exitLinkPoint1);
                                Children.Add(exitLinkPoint2);
                                Children.Add(exitLink);
                            }
                            break;

                        case NetworkLayoutStyle.FullOnly:
                        case NetworkLayoutStyle.FullWithRoute:
                            // Skips to the next connection; the link points built above are
                            // discarded without being added.
                            continue;
                    }

                    // Null for the full styles' skipped case and for a detached connection whose
                    // approach link was not created.
                    if (link == null)
                        continue;

                    // The forward link, its points and the shared configuration link are tied
                    // together before being added.
                    link.NetworkLinkPoint1 = linkPoint1;
                    link.NetworkLinkPoint2 = linkPoint2;

                    ((INetworkLayoutLinkControl)link).ConfigurationLink = configurationLink;

                    // Same layering as for the exit link points.
                    Panel.SetZIndex(linkPoint1, -1);
                    Panel.SetZIndex(linkPoint2, -1);

                    Children.Add(linkPoint1);
                    Children.Add(linkPoint2);
                    Children.Add(link);
                }
            }

            // Loops over all SchemeZones, not only the shown ones; connections whose zone has no
            // ZoneControl are dropped below.
            if (zonesExist)
            {
                foreach (AssignSchemeZone schemeZone in AssignScheme.SchemeZones)
                {
                    foreach (AssignSchemeZoneConnection connection in schemeZone.ZoneConnections)
                    {
                        // Sites are matched by Id here, unlike the leg links, which compare site
                        // references.
                        INetworkLayoutControl networkLayoutControl = Children.OfType<INetworkLayoutControl>().SingleOrDefault(z => z.NetworkSite.Id == connection.NwSite.Id);

                        if (networkLayoutControl == null)
                            continue;

                        INetworkLayoutLinkControl control1 = networkLayoutControl[connection.NetworkLeg.Leg.Orientation, true];
                        INetworkLayoutLinkControl control2 = networkLayoutControl[connection.NetworkLeg.Leg.Orientation, false];

                        ZoneControl control = Children.OfType<ZoneControl>().SingleOrDefault(z => z.ConfigurationZone.Zone == connection.Zone);

                        // A connection needs at least one leg link control and a zone control to
                        // be drawn.
                        if ((control1 == null && control2 == null) || control == null)
                            continue;

                        AssignNetworkZoneConnection zoneConnection = null;

                        // Converts the connection angle; C# % keeps the sign of the dividend, so
                        // the result lies in (-360, 0]. An angle of 30 gives -(120) % 360 = -120,
                        // and 300 gives -(390 % 360) = -30.
                        float equivalentAngle = -(connection.Angle + 90f) % 360f;

                        // The approach and exit coordinates are shifted by the final minimum into
                        // canvas space, the same way the zones were placed.
                        AssignConfigurationZoneConnection configurationZoneConnection =
                            new AssignConfigurationZoneConnection(null, schemeZone, connection.NetworkLeg.Leg, equivalentAngle, connection.Angle,
                                new Point(connection.ApproachCoordinates.X - minX, connection.ApproachCoordinates.Y - minY),
                                new Point(connection.ExitCoordinates.X - minX, connection.ExitCoordinates.Y - minY));
                        // CanBeRemoved is set to false for connections built here.
                        configurationZoneConnection.CanBeRemoved = false;

                        // The zone control receives the connection in every style; a visual
                        // connector is only created for DetachedConnectionControls.
                        control.UpdateAssignConfigZoneConnections(configurationZoneConnection);

                        if (Style == NetworkLayoutStyle.DetachedConnectionControls)
                        {
                            zoneConnection = new AssignNetworkZoneConnection() { ApproachBrush = Brushes.Transparent, ExitBrush = Brushes.Transparent, ConfigurationZoneConnection = configurationZoneConnection };

                            // When exactly one of approach and exit is connected, the connector
                            // uses the connected side's control: control1 for approach and
                            // control2 for exit. It binds start and end centre to that control and
                            // the opposite points to the configuration coordinates. Otherwise
                            // start comes from the zone coordinates and end from control1.
                            if (configurationZoneConnection.ApproachConnected != configurationZoneConnection.ExitConnected)
                            {
                                INetworkLayoutLinkControl linkControl = configurationZoneConnection.ApproachConnected ? control1 : control2;

                                Bind(zoneConnection, AssignNetworkZoneConnection.StartApproachProperty, "ApproachCentre", linkControl);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndExitProperty, "ExitCoordinates", configurationZoneConnection);
                                Bind(zoneConnection, AssignNetworkZoneConnection.StartExitProperty, "ExitCentre", linkControl);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndApproachProperty, "ApproachCoordinates", configurationZoneConnection);
                                Bind(zoneConnection, AssignNetworkZoneConnection.StartProperty, "Centre", linkControl);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndProperty, "Centre", linkControl);
                            }
                            else
                            {
                                Bind(zoneConnection, AssignNetworkZoneConnection.StartApproachProperty, "ApproachCoordinates", configurationZoneConnection);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndExitProperty, "ExitCentre", control1);
                                Bind(zoneConnection, AssignNetworkZoneConnection.StartExitProperty, "ExitCoordinates", configurationZoneConnection);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndApproachProperty, "ApproachCentre", control1);
                                Bind(zoneConnection, AssignNetworkZoneConnection.StartProperty, "Centre", control1);
                                Bind(zoneConnection, AssignNetworkZoneConnection.EndProperty, "Centre", control1);
                            }
                        }

                        if (zoneConnection != null)
                        {
                            // Every created connector takes its start rotation from the leg angle
                            // and its end rotation from the converted angle, plus the same canvas
                            // flags as the leg links.
                            Bind(zoneConnection, AssignNetworkZoneConnection.StartRotationProperty, "Leg.Angle", configurationZoneConnection);
                            Bind(zoneConnection, AssignNetworkZoneConnection.EndRotationProperty, "EquivalentZoneConnectionAngleInConfiguration", configurationZoneConnection);
                            Bind(zoneConnection, AssignNetworkZoneConnection.AllowSelectionProperty, "AllowSelection", this);
                            Bind(zoneConnection, AssignNetworkZoneConnection.AllowDragOverProperty, "AllowDragOver", this);
                            Bind(zoneConnection, AssignNetworkZoneConnection.IsUsedForLaneChangesSelectionProperty, "IsUsedForLaneChangesSelection", this);

                            // Delete buttons are disabled on every connector created here.
                            zoneConnection.DisableDeleteButtons();

                            Children.Add(zoneConnection);
                        }
                    }
                }

                // Called once, after every zone connector has been added.
                ManualRefreshZoneConnectorCoordinates();
            }

            #region ADD NORTH ARROW

            // The north arrow is placed at the canvas origin; only the classic styles reserved 20
            // units of padding for it. Only its Height is set.
            NorthArrow NorthArrow = new NorthArrow()
            {
                Height = 40
            };

            SetLeft(NorthArrow, 0);
            SetTop(NorthArrow, 0);
            Children.Add(NorthArrow);
            #endregion

            // Size comes from the extents; for example, minX 30 and maxX 430 give Width 400.
            Width = maxX - minX;
            Height = maxY1 - minY;

            List<NetworkLink> networkLinks = Children.OfType<NetworkLink>().ToList();

            // The counterpart of the unsubscription at the start of Refresh.
            networkLinks.ForEach(nl => nl.PropertyChanged += NetworkLink_PropertyChanged);

            // UpdateBounds is called here only when there are no network links.
            if (!networkLinks.Any())
                UpdateBounds();

            // Routes takes precedence over Route; when Routes is null the single Route is wrapped.
            // Only the FullWithRoute style draws anything.
            if (ShowRouteArrows)
            {
                IEnumerable<Route> routesToDraw = Routes;

                if (routesToDraw == null)
                    routesToDraw = new Route[] { Route };

                foreach (Route route in routesToDraw)
                {
                    if (route == null || Style != NetworkLayoutStyle.FullWithRoute)
                        continue;

                    // One shape per route, continued from site to site so the route line is a
                    // single path.
                    ShapeBuilder routeShape = null;

                    foreach (RouteNwSite routeSite in route.SortedRouteNwSites)
                    {
                        // If a site on the route has no full control, the whole of Refresh
                        // returns. This skips any remaining routes and the default-link selection.
                        FullNetworkLayoutControl siteControl = Children.OfType<FullNetworkLayoutControl>().SingleOrDefault(c => c.NetworkSite == routeSite.NetworkSite);

                        if (siteControl == null)
                            return;

                        Vector offset = new Vector(GetLeft(siteControl), GetTop(siteControl));
                        SiteLayout layout = siteControl.Layout;

                        // Maps a point in the site layout to container coordinates through the
                        // layout, applies the control's RenderTransform (the scale), then adds the
                        // control's Canvas.Left and Canvas.Top.
                        Point ToCanvas(Point point) => siteControl.RenderTransform.Transform(layout.TranslateToContainer(this, point)) + offset;

                        // Single requires exactly one site leg per orientation for the route's
                        // approach and exit.
                        SiteLeg originLeg = layout.SiteLegs.Single(l => l.Orientation == routeSite.Approach.Orientation);
                        SiteLeg destinationLeg = layout.SiteLegs.Single(l => l.Orientation == routeSite.Exit.Orientation);

                        // A movement belongs to the route when its destination lane lies on the
                        // route's exit leg.
                        Func<Lane_movement, bool> isRouteMovement = m => m.DestinationLane.Leg == routeSite.Exit.Leg;

                        IEnumerable<SiteLane> originLanes = originLeg.LegItems.OfType<IApproachLane>()
                            .Where(l => ((SiteLane)l).Lane.Lane_movements_as_SourceLane.Any(isRouteMovement))
                            .Cast<SiteLane>();
                        // First requires at least one approach lane with a route movement.
                        SiteLane originLane = originLanes.First();

                        // The first distinct destination lane reachable from those approach lanes;
                        // the last exit lane item wrapping it is then taken.
                        Lane destinationSiteLane = originLanes
                            .SelectMany(l => l.Lane.Lane_movements_as_SourceLane.Where(isRouteMovement))
                            .Select(l => l.DestinationLane)
                            .Distinct()
                            .First();

                        IEnumerable<SiteLane> destinationLanes = destinationLeg.LegItems.OfType<IExitLane>()
                            .Where(l => ((SiteLane)l).Lane == destinationSiteLane)
                            .Cast<SiteLane>();
                        SiteLane destinationLane = destinationLanes.Last();

                        if (originLane.IsShort)
                        {
                            var originLaneSegment1 = originLane.Lane.Segment1;
                            originLeg.LegItems.OfType<SiteLane>().Single(l => Equals(l.Lane.Segment1, originLaneSegment1));
                        }

                        // Reassigned to every approach and exit lane of the two legs, so the path
                        // follows the average of all lanes. originLane and destinationLane only
                        // supply the segment counts, so every lane needs at least that many
                        // SegmentEnds.
                        originLanes = originLeg.LegItems.OfType<IApproachLane>().Cast<SiteLane>();
                        destinationLanes = destinationLeg.LegItems.OfType<IExitLane>().Cast<SiteLane>();

                        // Averages segment end i across the lanes; ends at (10,0) and (20,0) give
                        // (15,0).
                        Point[] originPoints = Enumerable.Range(0, originLane.SegmentEnds.Length)
                            .Select(i => new Point(originLanes.Average(l => l.SegmentEnds[i].X), originLanes.Average(l => l.SegmentEnds[i].Y)))
                            .ToArray();
                        Point[] destinationPoints = Enumerable.Range(0, destinationLane.SegmentEnds.Length)
                            .Select(i => new Point(destinationLanes.Average(l => l.SegmentEnds[i].X), destinationLanes.Average(l => l.SegmentEnds[i].Y)))
                            .ToArray();

                        SolidColorBrush routeBrush = new SolidColorBrush(Color.FromRgb(0, 128, 0));

                        // Angles are taken for the opposite of each leg's orientation.
                        double originAngle = SiteExtension.Angle(SiteExtension.Opposite(originLeg.Orientation));
                        double destinationAngle = SiteExtension.Angle(SiteExtension.Opposite(destinationLeg.Orientation));

                        // The first site starts the shape at the last origin point; later sites
                        // join to it with a bezier segment.
                        if (routeShape == null)
                        {
                            routeShape = new ShapeBuilder(this, ToCanvas(originPoints.Last()), Brushes.Transparent, new LineStyle("RouteLine", routeBrush, 3), "Route Line");
                            routeShape.CurrentAngle = originAngle;
                        }
                        else
                        {
                            routeShape.AddBezierSegment(ToCanvas(originPoints.Last()), originAngle, true, true, null);
                        }

                        // Walks the origin points backwards from the second-to-last to index 1;
                        // index 0 is never used. With 5 ends this visits 3, 2 and 1.
                        for (int segment = originLane.SegmentEnds.Length - 2; segment >= 1; segment--)
                            routeShape.AddBezierSegment(ToCanvas(originPoints[segment]), originAngle, true, true, null);

                        // The arrow line1 crosses the site from the shape's current point to
                        // destination point 1, angled from the origin to the destination
                        // direction.
                        Point currentPoint = routeShape.CurrentPoint;
                        Point firstExitPoint = ToCanvas(destinationPoints[1]);

                        Children.Add(new ArrowLine
                        {
                            Name = "line1",
                            X1 = currentPoint.X,
                            Y1 = currentPoint.Y,
                            X2 = firstExitPoint.X,
                            Y2 = firstExitPoint.Y,
                            StartAngle = originAngle,
                            EndAngle = destinationAngle,
                            Stroke = routeBrush,
                            Fill = routeBrush,
                            StrokeThickness = 3,
                            HeadHeight = 3,
                            HeadWidth = 5,
                            FillHead = true
                        });

                        // Only the route's first site gets the entry arrow between origin points 4
                        // and 3, which requires at least 5 segment ends.
                        if (routeSite == route.SortedRouteNwSites.First())
                        {
                            Point startArrowFrom = ToCanvas(originPoints[4]);
                            Point startArrowTo = ToCanvas(originPoints[3]);

                            Children.Add(new ArrowLine
                            {
                                Name = "line2",
                                X1 = startArrowFrom.X,
                                Y1 = startArrowFrom.Y,
                                X2 = startArrowTo.X,
                                Y2 = startArrowTo.Y,
                                StartAngle = SiteExtension.Angle(originLeg.Orientation),
                                EndAngle = SiteExtension.Angle(originLeg.Orientation),
                                Stroke = routeBrush,
                                Fill = routeBrush,
                                StrokeThickness = 3,
                                HeadHeight = 3,
                                HeadWidth = 5,
                                FillHead = true
                            });
                        }

                        int destinationSegmentCount = destinationLane.SegmentEnds.Length;

                        // Adds destination points 1 to n-1; the third argument is true only for
                        // interior segments. With n = 5 it is true for 2 and 3 and false for 1 and
                        // 4.
                        for (int segment = 1; segment < destinationSegmentCount; segment++)
                            routeShape.AddBezierSegment(ToCanvas(destinationPoints[segment]), SiteExtension.Angle(destinationLeg.Orientation), segment > 1 && segment < destinationSegmentCount - 1, true, null);

                        // The exit arrow runs along the last destination segment.
                        Point endArrowFrom = ToCanvas(destinationPoints[destinationSegmentCount - 2]);
                        Point endArrowTo = ToCanvas(destinationPoints[destinationSegmentCount - 1]);

                        Children.Add(new ArrowLine
                        {
                            Name = "line3",
                            X1 = endArrowFrom.X,
                            Y1 = endArrowFrom.Y,
                            X2 = endArrowTo.X,
                            Y2 = endArrowTo.Y,
                            StartAngle = destinationAngle,
                            EndAngle = destinationAngle,
                            Stroke = routeBrush,
                            Fill = routeBrush,
                            StrokeThickness = 3,
                            HeadHeight = 3,
                            HeadWidth = 5,
                            FillHead = true
                        });
                    }

                    // Single requires the shape to have produced exactly one line; it is added
                    // after all the route's sites.
                    Children.Add(routeShape.Lines.Single());
                }
            }

            // Default selection only happens when bSelectDefaultLeg is set.
            if (!bSelectDefaultLeg)
                return;

            // Select the link end closest to the top left corner
            NetworkLink closestLink = null;
            double closestDistance = -1;

            // Picks the link end nearest the canvas origin by squared distance; no square root is
            // needed for the comparison, so (3,4) at 25 beats (6,0) at 36. Only approach-only and
            // exit-only links are candidates, so in Classic nothing is selected.
            // Network.DriveOnLeft picks the End points instead of the Start ones.
            foreach (NetworkLink networkLink in Children.OfType<NetworkLink>())
            {
                if (networkLink.ApproachOnly)
                {
                    Point approach = Network.DriveOnLeft ? networkLink.EndApproach : networkLink.StartApproach;
                    double distance = approach.X * approach.X + approach.Y * approach.Y;

                    if (closestLink == null || distance < closestDistance)
                    {
                        closestLink = networkLink;
                        closestDistance = distance;
                    }
                }

                if (networkLink.ExitOnly)
                {
                    Point exit = Network.DriveOnLeft ? networkLink.EndExit : networkLink.StartExit;
                    double distance = exit.X * exit.X + exit.Y * exit.Y;

                    if (closestLink == null || distance < closestDistance)
                    {
                        closestLink = networkLink;
                        closestDistance = distance;
                    }
                }
            }

            if (closestLink == null)
                return;

            // The selected end is set to the link's linkPoint1 field before the link is marked
            // selected.
            closestLink.SelectedEnd = closestLink.linkPoint1;
            closestLink.IsSelected = true;
        }
    }
}
