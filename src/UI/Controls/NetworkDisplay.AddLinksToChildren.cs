/*
 * Builds the link children of the network map. When an assignment display has a scheme, it first
 * adds curved zone-to-site links for every visible zone, then visits each visible site. For each
 * site it adds straight links for each linkable leg connection, then open-ended links for legs
 * that are not drawn as connections. For every link, either the single Route or the Routes
 * collection decides whether it counts as in a route, and which route entry and output record give
 * its colour, thickness and text. Node lookups use Single, so each visible site and zone needs
 * exactly one node in Children before this runs.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
	/// <summary>
	/// SI Network Map Output
	/// </summary>

	public partial class NetworkDisplay : SimpleDisplay, IDisposable
	{
		/// <summary>
		/// Links are appended to Children in a fixed order: zone links first, then each site's
		/// connection links, then that site's leg links.
		/// </summary>
		protected override void AddLinksToChildren()
		{
			IEnumerable<AssignSchemeZone> visibleZones;
			HashSet<AssignSchemeZoneConnection> zoneConnections;

			bool isSpecifiedRoute = false;
			bool isRouteEnd = false;
			// The colour and text property names come from the display info. Display id 1 replaces
			// only the colour property, with "LOSColorCode".
			string connectionColorType = MovementDisplayInfo.Property_arrowcolor_vehicle;
			string connectionTextType = MovementDisplayInfo.Property_arrowtext_vehicle;
			if (MovementDisplayInfo.Movementdisplay_id == 1)
			{
				connectionColorType = "LOSColorCode";
			}

			var visibleSites = FindVisibleNetworkSites();
			// Starts empty, so the zone loop adds nothing and the later visibleZones.Any check is
			// false unless this is an assignment display with a scheme.
			visibleZones = new List<AssignSchemeZone>();
			if (IsAssignDisplay && AssignScheme != null)
			{
				visibleZones = FindVisibleZones();
			}

			foreach (AssignSchemeZone zone in visibleZones)
			{
				zoneConnections = zone.ZoneConnections;
				foreach (AssignSchemeZoneConnection connection in zoneConnections)
				{
					isSpecifiedRoute = false;
					isRouteEnd = false;
					// All of this zone's connections that reach the same site. The position of the
					// current connection among them sets its offset below.
					var siteConnections = zoneConnections.Where(c => c.NetworkSite == connection.NetworkSite).ToArray();
					// A site is a route origin when some route has an entry there with an exit
					// leg, and a route destination when some entry there has an approach leg.
					bool isOrigin = Routes.Any(r => r.RouteNwSites.Any(rn => IsExitAtSite(rn, connection.NetworkSite)));
					bool isDestination = Routes.Any(r => r.RouteNwSites.Any(rn => IsApproachAtSite(rn, connection.NetworkSite)));
					// Single throws unless exactly one zone node and one site node match.
					NetworkDisplayZoneNode zoneNode = Children.OfType<NetworkDisplayZoneNode>().Where(zn => zn.SchemeZone == connection.AssignSchemeZone).Single();
					NetworkDisplayNode siteNode = Children.OfType<NetworkDisplayNode>().Where(ndn => ndn.NetworkSite == connection.NetworkSite).Single();
					double centre_offset = 0;
					// Fans parallel zone links across a 40-unit span. With 3 connections the step
					// is 40/2 = 20, giving offsets -20, 0 and 20. With 2 connections the offsets
					// are -20 and 20. A lone connection stays at 0.
					if (siteConnections.Length > 1)
					{
						centre_offset = -20 + (Array.IndexOf(siteConnections, connection) * (40.0 / (siteConnections.Length - 1)));
					}

					RouteNwSite routeSite = null;
					// Counts the routes that touch this site at all.
					var zoneRoutes = Routes.Where(r => r.RouteNwSites.Any(rn => IsAtSite(rn, connection.NetworkSite)));
					int routeCount = zoneRoutes.Count();
					var localDestinations = new List<enumSILocalTurns>();
					foreach (var route in zoneRoutes)
					{
						RouteNwSite rwsite = route.RouteNwSites.FirstOrDefault(rn => IsAtSite(rn, connection.NetworkSite));
						localDestinations.Add(rwsite.LocalDestination);
					}
					// Routes that all share one local destination at the site count as 1. For
					// example, two routes with the same LocalDestination give 1. An empty list
					// also gives 1, because All is true on no elements.
					if (localDestinations.All(l => l == localDestinations.First()))
					{
						routeCount = 1;
					}
					// The first route leaving the site gives the entry whose origin and
					// destination pick the exit line's colour. isOrigin guarantees that both
					// FirstOrDefault calls find a match.
					if (isOrigin)
					{
						routeSite = Routes.Where(r => r.RouteNwSites.Any(rn => IsExitAtSite(rn, connection.NetworkSite))).FirstOrDefault().RouteNwSites.FirstOrDefault(rn => IsExitAtSite(rn, connection.NetworkSite));
					}
					AddConnectionLinesBetweenZoneAndSite(connectionColorType, connectionTextType, connection, zoneNode, siteNode, isOrigin, isDestination, centre_offset, isSpecifiedRoute, isRouteEnd, routeSite, routeCount);
				}
			}

			bool drawLinks;
			foreach (var netsite in visibleSites)
			{
				// Outgoing candidates are the connections listed under this site's legs as
				// NetworkLegConnection1s, kept only when both ends are linkable. NetworkLeg1
				// supplies the origin site and NetworkLeg2 the destination site.
				var connections = netsite.NetworkLegs.SelectMany(nl => nl.NetworkLegConnection1s).Where(nc => IsLinkableNwLegConnection(nc)).ToArray();
				for (int connectionCount = 0; connectionCount < connections.Length; connectionCount++)
				{
					var connection = connections[connectionCount];
					isSpecifiedRoute = false;
					isRouteEnd = false;
					NetworkSite originSite = connection.NetworkLeg1.NetworkSite;
					NetworkSite destinationSite = connection.NetworkLeg2.NetworkSite;
					// Connections from this site to the same destination site, fanned apart at the
					// end exactly as the zone links are.
					var parallelConnections = connections.Where(nc => nc.NetworkLeg2.NetworkSite == destinationSite).ToArray();
					// Both flags start true and stay true unless Route or Routes settings below
					// replace them.
					bool unlink_exit = true;
					bool unlink_approach = true;
					RouteNwSite exitRouteSite = null;
					RouteNwSite approachRouteSite = null;

					if (Route != null)
					{
						int routeSummaryOption = Route.RouteSummaryOption;
						int displayId = MovementDisplayInfo.Movementdisplay_id;
						// For display ids 29, 34 and 51, summary option 1 is handled as option 2,
						// so only the flags are set and no route entries are chosen.
						if ((displayId == 29 || displayId == 34 || displayId == 51) && routeSummaryOption == 1)
						{
							routeSummaryOption = 2;
						}
						switch (routeSummaryOption)
						{
							case 1:
								// Option 1 sets each flag when the route has an entry at that site
								// with an exit or approach leg, respectively, and then picks those
								// entries.
								unlink_exit = Route.RouteNwSites.Any(rn => IsAtSite(rn, originSite)) && Route.RouteNwSites.Any(rn => IsExitAtSite(rn, originSite));
								unlink_approach = Route.RouteNwSites.Any(rn => IsAtSite(rn, destinationSite)) && Route.RouteNwSites.Any(rn => IsApproachAtSite(rn, destinationSite));
								exitRouteSite = Route.RouteNwSites.FirstOrDefault(rn => IsExitAtSite(rn, originSite));
								approachRouteSite = Route.RouteNwSites.FirstOrDefault(rn => IsApproachAtSite(rn, destinationSite));
								// When the route touches a site without the needed leg, the first
								// entry at that site is used instead. Since an approach or exit
								// entry is also an entry at the site, any entry there qualifies.
								if (!unlink_exit && (Route.RouteNwSites.Any(rn => IsApproachAtSite(rn, originSite)) || Route.RouteNwSites.Any(rn => IsAtSite(rn, originSite))))
								{
									exitRouteSite = Route.RouteNwSites.FirstOrDefault(rn => IsAtSite(rn, originSite));
								}
								if (!unlink_approach && (Route.RouteNwSites.Any(rn => IsExitAtSite(rn, destinationSite)) || Route.RouteNwSites.Any(rn => IsAtSite(rn, destinationSite))))
								{
									approachRouteSite = Route.RouteNwSites.FirstOrDefault(rn => IsAtSite(rn, destinationSite));
								}
								break;
							case 2:
								unlink_exit = Route.RouteNwSites.Any(rn => IsAtSite(rn, originSite)) && Route.RouteNwSites.Any(rn => IsExitAtSite(rn, originSite));
								unlink_approach = Route.RouteNwSites.Any(rn => IsAtSite(rn, destinationSite)) && Route.RouteNwSites.Any(rn => IsApproachAtSite(rn, destinationSite));
								break;
							// Option 3 checks only for exit or approach entries. Any option value
							// other than 1, 2 or 3 leaves both flags true.
							case 3:
								unlink_exit = Route.RouteNwSites.Any(rn => IsExitAtSite(rn, originSite));
								unlink_approach = Route.RouteNwSites.Any(rn => IsApproachAtSite(rn, destinationSite));
								break;
						}
					}

					if (Routes != null)
					{
						// On an assignment display, the Routes collection replaces whatever Route
						// set. A flag holds when any route leaves the origin site or arrives at
						// the destination site.
						if (AssignScheme != null && IsAssignDisplay)
						{
							unlink_exit = Routes.Any(r => r.RouteNwSites.Any(rn => IsExitAtSite(rn, originSite)));
							unlink_approach = Routes.Any(r => r.RouteNwSites.Any(rn => IsApproachAtSite(rn, destinationSite)));
							if (isMovementDisplay)
							{
								// The lookups cross over: a set exit flag fetches the approach
								// entry at the destination, and a set approach flag fetches the
								// exit entry at the origin. Each falls back to any entry at that
								// site.
								if (unlink_exit)
								{
									approachRouteSite = Routes.SelectMany(r => r.RouteNwSites).FirstOrDefault(rn => IsApproachAtSite(rn, destinationSite));
									if (approachRouteSite == null)
									{
										approachRouteSite = Routes.SelectMany(r => r.RouteNwSites).FirstOrDefault(rn => IsAtSite(rn, destinationSite));
									}
								}
								if (unlink_approach)
								{
									exitRouteSite = Routes.SelectMany(r => r.RouteNwSites).FirstOrDefault(rn => IsExitAtSite(rn, originSite));
									if (exitRouteSite == null)
									{
										exitRouteSite = Routes.SelectMany(r => r.RouteNwSites).FirstOrDefault(rn => IsAtSite(rn, originSite));
									}
								}
							}
						}
						else
						{
							// Outside assignment displays, option 2 tests for exit or approach
							// entries and option 3 only for presence at the site. Other values
							// keep the earlier flags.
							if (Network.MultiRoutesSummaryOption == 2)
							{
								unlink_exit = Routes.Any(r => r.RouteNwSites.Any(rn => IsExitAtSite(rn, originSite)));
								unlink_approach = Routes.Any(r => r.RouteNwSites.Any(rn => IsApproachAtSite(rn, destinationSite)));
							}
							else if (Network.MultiRoutesSummaryOption == 3)
							{
								unlink_exit = Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, originSite)));
								unlink_approach = Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, destinationSite)));
							}
						}
					}

					// Each site must have exactly one node. Otherwise Single throws.
					NetworkDisplayNode originNode = Children.OfType<NetworkDisplayNode>().Where(ndn => ndn.NetworkSite == originSite).Single();
					// Same as the origin lookup: the destination site needs exactly one node.
					NetworkDisplayNode destinationNode = Children.OfType<NetworkDisplayNode>().Where(ndn => ndn.NetworkSite == destinationSite).Single();
					double centre_width_diff = 0;
					if (parallelConnections.Length > 1)
					{
						// Same fan as the zone links. For example, with 2 parallel connections the
						// offsets are -20 and 20.
						centre_width_diff = -20 + (Array.IndexOf(parallelConnections, connection) * (40.0 / (parallelConnections.Length - 1)));
					}
					AddConnectionLines(connectionColorType, connectionTextType, connection, originNode, destinationNode, unlink_exit, unlink_approach, exitRouteSite, approachRouteSite, centre_width_diff, isSpecifiedRoute, isRouteEnd);
				}

				// Reset once per site. After a leg turns it off below, it stays off for the rest
				// of this site's legs.
				drawLinks = true;
				foreach (var networkLeg in netsite.NetworkLegs.Where(nl => nl.Leg != null))
				{
					// A leg is connected when any of its connections, on either side, is linkable.
					bool isConnected = networkLeg.NetworkLegConnection1s.Any(nc => IsLinkableNwLegConnection(nc)) || networkLeg.NetworkLegConnection2s.Any(nc => IsLinkableNwLegConnection(nc));
					// A connected leg with an unlinkable outgoing connection, or with no linkable
					// incoming one, is skipped only on an assignment display where a visible zone
					// sits at this site.
					if (isConnected && (networkLeg.NetworkLegConnection1s.Any(nc => !IsLinkableNwLegConnection(nc)) || !networkLeg.NetworkLegConnection2s.Any(nc => IsLinkableNwLegConnection(nc))))
					{
						if (AssignScheme != null && IsAssignDisplay && visibleZones.Any(z => z.NetworkSite == networkLeg.NetworkSite))
							continue;
					}
					else
					{
						// In every other case the leg is skipped when both connected legs exist,
						// or when its only connected side is one-way.
						if (networkLeg.ApproachConnectedLeg != null && networkLeg.ExitConnectedLeg != null)
							continue;
						if (networkLeg.ApproachConnectedLeg != null && networkLeg.Leg.IsOneWayApproach)
							continue;
						if (networkLeg.ExitConnectedLeg != null && networkLeg.Leg.IsOneWayExit)
							continue;
					}

					bool bShowMovement = false;
					bool inRoute = true;
					bool approachInRoute = true;
					object movement2Output = null;
					// The default output is the output leg with the same leg number. It comes from
					// the scheme's outputset for the site, or from the site's own outputset, and
					// is null when there is none.
					if (AssignScheme != null)
					{
						movement2Output = AssignScheme.GetNetworkSiteOutputset(networkLeg.NetworkSite) != null ? AssignScheme.GetNetworkSiteOutputset(networkLeg.NetworkSite).Output_legs.SingleOrDefault(ol => ol.LegNumber == networkLeg.Leg.LegNumber) : null;
					}
					else
					{
						movement2Output = networkLeg.NetworkSite.SiteOutputset != null ? networkLeg.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(ol => ol.LegNumber == networkLeg.Leg.LegNumber) : null;
					}
					object movementODMCOutput = null;
					if (movement2Output != null)
					{
						// The row for the current movement class, with class 0 treated as class 1.
						movementODMCOutput = ((Output_leg)movement2Output).CurrentVersionOutputLegMCs.FirstOrDefault(mc => mc.MC_class == (MCClass == 0 ? 1 : MCClass));
					}

					// A single Route refines the defaults, except on display id 30 or for input
					// data. Options 1 and 2 use the route's exit and approach entries at this
					// leg's site.
					if (Route != null && MovementDisplayInfo != null && MovementDisplayInfo.Movementdisplay_id != 30 && !_IsInputData)
					{
						int routeSummaryOption = Route.RouteSummaryOption;
						if (routeSummaryOption == 1 || routeSummaryOption == 2)
						{
							RouteNwSite routeSiteAsOrigin = Route.RouteNwSites.FirstOrDefault(rn => IsExitAtSite(rn, networkLeg.NetworkSite));
							RouteNwSite routeSiteAsDestination = Route.RouteNwSites.FirstOrDefault(rn => IsApproachAtSite(rn, networkLeg.NetworkSite));
							inRoute = routeSiteAsOrigin != null;
							int displayId = MovementDisplayInfo.Movementdisplay_id;
							// Only under option 1, and not for display ids 29, 33, 34 or 51, the
							// output switches from the leg record to the origin-destination
							// movement of the route's exit entry, together with that movement's
							// class row.
							if (displayId != 29 && displayId != 34 && displayId != 33 && displayId != 51 && Route.RouteSummaryOption == 1 && routeSiteAsOrigin != null)
							{
								if (AssignScheme != null)
								{
									movement2Output = AssignScheme.GetNetworkSiteOutputset(networkLeg.NetworkSite).Output_movement_vehicle_ods.SingleOrDefault(od => od.Origin == routeSiteAsOrigin.Origin && od.Destination == routeSiteAsOrigin.Destination);
								}
								else
								{
									movement2Output = networkLeg.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.SingleOrDefault(od => od.Origin == routeSiteAsOrigin.Origin && od.Destination == routeSiteAsOrigin.Destination);
								}
								if (movement2Output != null)
								{
									movementODMCOutput = ((Output_movement_vehicle_od)movement2Output).ExistingOutputMovVehODMCs.FirstOrDefault(mc => mc.MC_class == (MCClass == 0 ? 1 : MCClass));
								}
							}
							// The approach stub counts as in the route only under option 1, and
							// only when the route has an approach entry at the site.
							approachInRoute = false;
							if (Route.RouteSummaryOption == 1)
							{
								approachInRoute = routeSiteAsDestination != null;
							}
						}
						else if (routeSummaryOption == 3)
						{
							// Option 3 tests only whether the route touches the site. The approach
							// stub is then never in the route.
							inRoute = Route.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite));
							approachInRoute = false;
						}
					}

					if (Routes != null)
					{
						// On an assignment movement display, the leg is in a route when any route
						// touches its site, and the first such route supplies the entry used to
						// narrow outputs.
						if (AssignScheme != null && IsAssignDisplay && isMovementDisplay)
						{
							RouteNwSite routeNwSite = null;
							inRoute = Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite)));
							if (inRoute)
							{
								var firstRoute = Routes.FirstOrDefault(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite)));
								routeNwSite = firstRoute.RouteNwSites.FirstOrDefault(rn => IsAtSite(rn, networkLeg.NetworkSite));
							}
							approachInRoute = false;
							if (movement2Output != null && inRoute)
							{
								int mcClass = MCClass == 0 ? 1 : MCClass;
								// Collects the class rows of existing origin-destination movements
								// at the site that match any route's origin and destination there.
								// While this enumerable stays assigned, the typed casts further
								// down all yield null.
								var mcOutputs = ((Output_leg)movement2Output).Outputset.Output_movement_vehicle_ods_exists.Where(od => Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite) && rn.Origin == od.Origin && rn.Destination == od.Destination))).SelectMany(o => o.Output_movement_vehicle_od_mcs).Where(mc => mc.MC_class == mcClass);
								movementODMCOutput = mcOutputs;
								// A single route narrows both outputs to its own
								// origin-destination movement.
								if (Routes.Count() == 1)
								{
									movementODMCOutput = mcOutputs.FirstOrDefault(mc => mc.Output_movement_vehicle_od.Origin == routeNwSite.Origin && mc.Output_movement_vehicle_od.Destination == routeNwSite.Destination);
									movement2Output = ((Output_leg)movement2Output).Outputset.Output_movement_vehicle_ods_exists.FirstOrDefault(od => od.Origin == routeNwSite.Origin && od.Destination == routeNwSite.Destination);
								}
								else
								{
									var localDestinations = new List<enumSILocalTurns>();
									foreach (var route in Routes.Where(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite))))
									{
										RouteNwSite rwsite = route.RouteNwSites.FirstOrDefault(rn => IsAtSite(rn, networkLeg.NetworkSite));
										localDestinations.Add(rwsite.LocalDestination);
									}
									// Several routes are narrowed to the first route's movement
									// only when all of them share a local destination. Otherwise
									// links are left undrawn for the rest of this site, and both
									// outputs are cleared.
									if (localDestinations.All(l => l == localDestinations.First()))
									{
										movementODMCOutput = mcOutputs.FirstOrDefault(mc => mc.Output_movement_vehicle_od.Origin == routeNwSite.Origin && mc.Output_movement_vehicle_od.Destination == routeNwSite.Destination);
										movement2Output = ((Output_leg)movement2Output).Outputset.Output_movement_vehicle_ods_exists.FirstOrDefault(od => od.Origin == routeNwSite.Origin && od.Destination == routeNwSite.Destination);
									}
									else
									{
										drawLinks = false;
										movementODMCOutput = null;
										movement2Output = null;
									}
								}
							}
						}
						else
						{
							// Options 2 and 3 both test only for presence at the site here. The
							// approach stub is never in a route.
							if (Network.MultiRoutesSummaryOption == 2)
							{
								inRoute = Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite)));
								approachInRoute = false;
							}
							else if (Network.MultiRoutesSummaryOption == 3)
							{
								inRoute = Routes.Any(r => r.RouteNwSites.Any(rn => IsAtSite(rn, networkLeg.NetworkSite)));
								approachInRoute = false;
							}
						}
					}

					var arrowColorConverter = new MovementDisplayArrowColorConverter();
					var speedColorConverter = new SpeedEfficiencyArrowColorConverter();
					// The leg's own site node anchors both the leg link and the approach stub.
					NetworkDisplayNode originNode = Children.OfType<NetworkDisplayNode>().Where(ndn => ndn.NetworkSite == networkLeg.NetworkSite).Single();
					if (AssignScheme != null)
					{
						if (AssignScheme.GetNetworkSiteOutputset(networkLeg.NetworkSite) != null)
							AssignScheme.GetNetworkSiteOutputset(networkLeg.NetworkSite).Output_legs.SingleOrDefault(ol => ol.LegNumber == networkLeg.Leg.LegNumber);
					}
					else if (networkLeg.NetworkSite.SiteOutputset != null)
					{
						networkLeg.NetworkSite.SiteOutputset.Output_legs.SingleOrDefault(ol => ol.LegNumber == networkLeg.Leg.LegNumber);
					}

					// Legs that are not one-way exits get a link with the site node as its second
					// node. It is marked out of route when inRoute is false.
					if (!networkLeg.Leg.IsOneWayExit)
					{
						var nodeLink = new SimpleDisplayNodeLink(null, enumSILegOrientations.Left, originNode, networkLeg.Orientation, this) { Orientation = networkLeg.Orientation, NotInRoute = !inRoute };
						Brush linkBrush = Brushes.Transparent;
						// Colour applies only with highlights and a colour property other than
						// "NoColorCode". Travel speed uses the speed converter, in route or
						// site/network mode. Other properties use the arrow converter.
						if (HighlightsEnabled() && connectionColorType != null && connectionColorType != "NoColorCode")
						{
							if (Route != null && connectionColorType == "TravelSpeedColorCode")
							{
								linkBrush = (SolidColorBrush)speedColorConverter.Convert(new object[] { movement2Output, "TravelSpeedColorCodeRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture);
							}
							else if (Network != null && connectionColorType == "TravelSpeedColorCode")
							{
								linkBrush = (SolidColorBrush)speedColorConverter.Convert(new object[] { movement2Output, "TravelSpeedColorCodeSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture);
							}
							else if (drawLinks)
							{
								linkBrush = (Brush)arrowColorConverter.Convert(new object[] { movement2Output, connectionColorType }, typeof(float), null, CultureInfo.CurrentCulture);
							}
							else
							{
								linkBrush = Brushes.Black;
							}
						}
						// The chosen brush is applied only while drawLinks holds.
						if (drawLinks)
						{
							nodeLink.Stroke = linkBrush;
						}
						// The width is 2 plus twice the converter's integer result. For example, a
						// result of 3 gives 8. With "NoColorCode" it stays 2.
						if (HighlightsEnabled() && connectionColorType != null)
						{
							if (Route != null && connectionColorType == "TravelSpeedColorCode")
							{
								nodeLink.StrokeThickness = 2 + (connectionColorType != "NoColorCode" ? (int)speedColorConverter.Convert(new object[] { movement2Output, "TravelSpeedLineThicknessRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture) * 2 : 0);
							}
							else if (Network != null && connectionColorType == "TravelSpeedColorCode")
							{
								nodeLink.StrokeThickness = 2 + (connectionColorType != "NoColorCode" ? (int)speedColorConverter.Convert(new object[] { movement2Output, "TravelSpeedLineThicknessSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture) * 2 : 0);
							}
							else if (drawLinks)
							{
								// The thickness property name is derived from the colour name. For
								// example, "LOSColorCode" becomes "LOSLineThickness".
								nodeLink.StrokeThickness = 2 + (connectionColorType != "NoColorCode" ? (int)arrowColorConverter.Convert(new object[] { movement2Output, connectionColorType.Replace("ColorCode", "LineThickness") }, typeof(float), null, CultureInfo.CurrentCulture) * 2 : 0);
							}
							else
							{
								nodeLink.StrokeThickness = 2;
							}
						}

						// The base text is set here. The display-specific rules below may then
						// replace it or change how it is shown.
						SetExternalLinkControlText(networkLeg, movement2Output, nodeLink, movementODMCOutput);
						// Typed views of the two outputs. Any view that does not match the actual
						// record type is null.
						var outputLeg = movement2Output as Output_leg;
						var movVehOD2Output = movement2Output as Output_movement_vehicle_od;
						var outputLegMC = movementODMCOutput as Output_leg_mc;
						var movVehODMCOutput = movementODMCOutput as Output_movement_vehicle_od_mc;
						IEnumerable<Output_movement_vehicle_od_mc> legODMCs = null;
						// Collects the class rows of every existing movement of the output leg's
						// leg. They serve as a whole-leg zero-volume test when no single movement
						// row is known.
						if (outputLegMC != null)
						{
							var movODs = outputLegMC.Output_leg.Leg.SortedExistingMovVehODs;
							legODMCs = outputLegMC.Output_leg.Outputset.Output_movement_vehicle_ods_exists.SelectMany(o => o.ExistingOutputMovVehODMCs).Where(o => movODs.Contains(o.MovVehOD));
						}

						// Only in-route links get their text and button state adjusted.
						if (!nodeLink.NotInRoute)
						{
							// Volumes are read through the site's selected volume bin when there
							// is one. Otherwise they come straight from the movement class rows.
							var volumeBin = networkLeg.NetworkSite.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(networkLeg.NetworkSite).SelectedVolumeBin;
							if (!drawLinks)
							{
								nodeLink.IsTextButton = false;
							}
							else if (!_IsInputData)
							{
								int displayId = MovementDisplayInfo.Movementdisplay_id;
								if (displayId == 3)
								{
									// Display id 3 uses availability. A result of 3 shows "NA"
									// with a footnote. A result of 1 with non-empty text may be
									// changed to "-" or "NA (TWSC)".
									int availability = AreLegByMCMovementsAvailable(movementODMCOutput, outputLeg, movVehOD2Output);
									if (availability == 3)
									{
										AddPopupMovClassNAFootnote();
										nodeLink.Text = "NA";
										nodeLink.IsTextButton = true;
									}
									else if (availability == 1 && nodeLink.Text != null && nodeLink.Text != "")
									{
										bool zeroVolume = false;
										if (MCClass != 0)
										{
											if (IsAssignDisplay && isMovementDisplay)
											{
												// The comparison with false means a null Network or
												// AssignScheme yields null, and zeroVolume stays
												// false.
												if (Network?.AssignScheme?.SchemeParameter.IsMinimumSiteMovementDemandApplied == false)
												{
													zeroVolume = movVehODMCOutput != null && (volumeBin != null ? movVehODMCOutput.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0 : movVehODMCOutput.MovVehODMC.Volume == 0);
												}
											}
											else
											{
												bool noVolume = movVehODMCOutput != null && (volumeBin != null ? movVehODMCOutput.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0 : movVehODMCOutput.MovVehODMC.Volume == 0);
												if (noVolume)
												{
													zeroVolume = true;
												}
												else if (legODMCs != null)
												{
													zeroVolume = volumeBin != null ? legODMCs.All(o => o.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0) : legODMCs.All(o => o.MovVehODMC.Volume == 0);
												}
											}
										}
										// Capacity counts as zero only with a scheme and a
										// movement row whose Flow_capconstr is 0.
										bool zeroCapacity = AssignScheme != null && movVehODMCOutput != null && movVehODMCOutput.Flow_capconstr == 0;

										bool showDash = false;
										// A dash needs a movement class, zero volume, a scheme and
										// zero capacity. It also needs the site not to be
										// sign-controlled with Approach_control 1 on this leg.
										if (MCClass != 0 && movVehODMCOutput != null && zeroVolume && AssignScheme != null && zeroCapacity)
										{
											showDash = (movVehODMCOutput != null && !(movVehODMCOutput.MovVehOD.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && movVehODMCOutput.MovVehOD.Site.SortedExistingLegs.FirstOrDefault(l => l.LegNumber == networkLeg.Leg.LegNumber).Approach_control == 1))
												|| (outputLegMC != null && !(outputLegMC.Output_leg.Leg.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && outputLegMC.Output_leg.Leg.Approach_control == 1));
										}
										if (showDash)
										{
											nodeLink.Text = "-";
										}
										else if (nodeLink.Text == "NA")
										{
											// Existing "NA" text gains the "(TWSC)" suffix when
											// any available output shows this leg's site as
											// sign-controlled with Approach_control 1. Outputs for
											// the whole leg are checked only for class 0.
											bool isTwoWaySignControl = (movVehODMCOutput != null && movVehODMCOutput.MovVehOD.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && movVehODMCOutput.MovVehOD.Site.SortedExistingLegs.FirstOrDefault(l => l.LegNumber == networkLeg.Leg.LegNumber).Approach_control == 1)
												|| (outputLegMC != null && outputLegMC.Output_leg.Leg.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && outputLegMC.Output_leg.Leg.Approach_control == 1)
												|| (MCClass == 0 && ((outputLeg != null && outputLeg.Leg.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && outputLeg.Leg.Approach_control == 1)
													|| (movVehOD2Output != null && movVehOD2Output.MovVehOD.Site.Sitecontroltype == enumSISiteControlTypes.SignControl && movVehOD2Output.MovVehOD.Site.SortedExistingLegs.FirstOrDefault(l => l.LegNumber == networkLeg.Leg.LegNumber).Approach_control == 1)));
											if (isTwoWaySignControl)
											{
												nodeLink.Text = "NA (TWSC)";
											}
										}
										nodeLink.IsTextButton = true;
									}
								}
								else if (displayId == 32 && ((MCClass == 0 && outputLeg != null && outputLeg.Leg.Site.Sitecontroltype != enumSISiteControlTypes.Signalised)
									|| (MCClass == 0 && movVehOD2Output != null && movVehOD2Output.MovVehOD.Site.Sitecontroltype != enumSISiteControlTypes.Signalised)
									|| (movVehODMCOutput != null && movVehODMCOutput.MovVehOD.Site.Sitecontroltype != enumSISiteControlTypes.Signalised)
									|| (outputLegMC != null && outputLegMC.Output_leg.Leg.Site.Sitecontroltype != enumSISiteControlTypes.Signalised)))
								{
									nodeLink.DisplayButton = false;
								}
								else if (displayId == 51)
								{
									nodeLink.IsTextButton = false;
									nodeLink.Text = "N/A";
								}
								else if (displayId == 29 || displayId == 31)
								{
								}
								else if (displayId != 33 && displayId != 34 && AreLegByMCMovementsAvailable(movementODMCOutput, outputLeg, movVehOD2Output) == 1)
								{
									// With button icons, the text is not a button. Without icons,
									// ids 10 and 11 show "NA" for a specific class. Other classes
									// show "-" when volume is zero and minimum site demand is not
									// applied.
									if (nodeLink.parentDisplay.UseButtonIcons)
									{
										nodeLink.IsTextButton = false;
									}
									else
									{
										if (MCClass != 0 && (displayId == 11 || displayId == 10))
										{
											AddPopupMovClassNAFootnote();
											nodeLink.Text = "NA";
										}
										else if (MCClass != 0)
										{
											bool noVolume = movVehODMCOutput != null && (volumeBin != null ? movVehODMCOutput.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0 : movVehODMCOutput.MovVehODMC.Volume == 0);
											if (!noVolume && legODMCs != null)
											{
												noVolume = volumeBin != null ? legODMCs.All(o => o.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0) : legODMCs.All(o => o.MovVehODMC.Volume == 0);
											}
											if (noVolume && (Network.AssignScheme == null || !Network.AssignScheme.SchemeParameter.IsMinimumSiteMovementDemandApplied))
											{
												nodeLink.Text = "-";
											}
										}
										nodeLink.IsTextButton = true;
									}
								}
								else if ((displayId == 33 || displayId == 34) && AreLegByMCMovementsAvailable(movementODMCOutput, outputLeg, movVehOD2Output) == 1)
								{
									// Ids 33 and 34 show a text button only when icons are off.
									nodeLink.IsTextButton = !nodeLink.parentDisplay.UseButtonIcons;
								}
								else
								{
									int parentDisplayId;
									// Fallback: shows "NA" when icons are off and the arrow is
									// real, or when the parent display id is in the listed set.
									// Because of short-circuiting, parentDisplayId is assigned
									// only when the first test fails.
									if ((!nodeLink.parentDisplay.UseButtonIcons && !nodeLink.IsDummyArrow)
										|| ((parentDisplayId = nodeLink.parentDisplay.MovementDisplayInfo.Movementdisplay_id) == 15 || parentDisplayId == 53 || parentDisplayId == 14 || parentDisplayId == 6
										|| parentDisplayId == 2 || parentDisplayId == 23 || parentDisplayId == 5 || parentDisplayId == 32))
									{
										AddPopupMovClassNAFootnote();
										nodeLink.Text = "NA";
										nodeLink.IsTextButton = true;
									}
								}
							}
						}
						// The link is added even when it is out of route. Its NotInRoute flag
						// carries that state.
						Children.Add(nodeLink);
					}
					else if (approachInRoute && ShowPedMovements && networkLeg.Leg.HasPedMov && MCClass == 0)
					{
						var pedLink = new SimpleDisplayNodeLink(null, enumSILegOrientations.Left, originNode, networkLeg.Orientation, this) { Orientation = networkLeg.Orientation, NotInRoute = !inRoute };
						pedLink.Text = "N.A.";
						pedLink.ArrowLine.Stroke = Brushes.Transparent;
						pedLink.ArrowLine.Fill = Brushes.Transparent;
						pedLink.IsDummyArrow = true;
						pedLink.IsTextButton = false;
						Children.Add(pedLink);
					}

					// One-way approach legs get no approach stub. Neither do legs linked on
					// exactly one side that have an exit-connected leg.
					if (networkLeg.Leg.IsOneWayApproach)
						continue;
					bool linkedOnOneSideOnly = (networkLeg.NetworkLegConnection1s.Any(nc => IsLinkableNwLegConnection(nc)) && !networkLeg.NetworkLegConnection2s.Any(nc => IsLinkableNwLegConnection(nc)))
						|| (!networkLeg.NetworkLegConnection1s.Any(nc => IsLinkableNwLegConnection(nc)) && networkLeg.NetworkLegConnection2s.Any(nc => IsLinkableNwLegConnection(nc)));
					if (linkedOnOneSideOnly && networkLeg.ExitConnectedLeg != null)
						continue;

					// The approach stub starts at the site node on the leg's side. It is marked in
					// or out of route by approachInRoute.
					var approachLink = new SimpleDisplayNodeLink(originNode, networkLeg.Orientation, null, enumSILegOrientations.Left, this) { Orientation = networkLeg.Orientation, NotInRoute = !approachInRoute, bShowMovement = bShowMovement };
					if (connectionTextType == "Approach_distance")
					{
						// Shows ExitDistanceApplied with no decimals in the current culture. For
						// example, 152.6 becomes "153".
						approachLink.Text = string.Format("{0:F0}", networkLeg.Leg.ExitDistanceApplied);
						approachLink.IsTextButton = true;
					}
					Children.Add(approachLink);
				}
			}//End of FindVisibleNetworkSite

			// Route entries are matched to sites by id, not by reference. An exit or approach
			// match also needs the entry's exit or approach leg to be one of the site's legs.
			static bool IsAtSite(RouteNwSite rn, NetworkSite site) => rn.Network_siteid == site.Network_siteid;
			// These tests only require an entry at the site with a non-null Exit or Approach. The
			// entry's leg is not compared with the site's legs.
			static bool IsExitAtSite(RouteNwSite rn, NetworkSite site) => IsAtSite(rn, site) && rn.Exit != null;
			static bool IsApproachAtSite(RouteNwSite rn, NetworkSite site) => IsAtSite(rn, site) && rn.Approach != null;
		}

		/// <summary>
		/// A connection is drawn as a link between two site nodes only when it joins two legs and
		/// the sites of both are shown.
		/// </summary>
		private bool IsLinkableNwLegConnection(NetworkLegConnection connection)
		{
			// A connection missing either leg is never linkable, and visibility is not checked for
			// it.
			if (connection.NetworkLeg1 == null || connection.NetworkLeg2 == null)
				return false;
			// The visible sites are found again on each call, so the result follows the current
			// visible set.
			var visibleSites = FindVisibleNetworkSites();
			return visibleSites.Contains(connection.NetworkLeg1.NetworkSite) && visibleSites.Contains(connection.NetworkLeg2.NetworkSite);
		}

		/// <summary>
		/// Draws the two lines between a zone and the site it is connected to: into the site at the
		/// connected leg and out of it back to the zone. Parallel connections of one zone and site
		/// are bowed apart by the centre offset. The line into the site belongs to the routes when
		/// a route approaches the site there, the line out of it when a route leaves; with
		/// highlights, the line out takes the colour of the route's output at the site.
		/// </summary>
		private void AddConnectionLinesBetweenZoneAndSite(string colourPropertyName, string textPropertyName, AssignSchemeZoneConnection connection,
			NetworkDisplayZoneNode zoneNode, NetworkDisplayNode siteNode, bool isOrigin, bool isDestination, double centreOffset,
			bool isSpecifiedRoute, bool isRouteEnd, RouteNwSite routeSite, int routeCount)
		{
			// A zone connection without a leg anchors at the Left side of the site node.
			enumSILegOrientations legOrientation = connection.NetworkLeg?.Orientation ?? enumSILegOrientations.Left;

			// The two lines get mirrored bends shifted by the offset. For example, an offset of 20
			// gives 50 for the approach line and -50 for the exit line, so parallel pairs do not
			// overlap.
			var approachLink = new SimpleDisplayNodeCurvedLink(zoneNode, enumSILegOrientations.Left, siteNode, legOrientation, this, 30 + centreOffset)
			{
				NotInRoute = !isDestination
			};
			var exitLink = new SimpleDisplayNodeCurvedLink(siteNode, legOrientation, zoneNode, enumSILegOrientations.Left, this, -30 - centreOffset)
			{
				NotInRoute = !isOrigin
			};

			// Only the exit line is coloured. It needs highlights, a colour property other than
			// "NoColorCode", a scheme and a route entry. The entry is set only for route origins.
			if (HighlightsEnabled() && colourPropertyName != null && colourPropertyName != "NoColorCode" && routeSite != null && AssignScheme != null)
			{
				// The route's movement at the site is found by the entry's origin and destination.
				// A missing outputset or movement leaves the default stroke.
				Output_movement_vehicle_od routeOutput = AssignScheme.GetNetworkSiteOutputset(connection.NetworkSite)?.Output_movement_vehicle_ods.SingleOrDefault(od => od.Origin == routeSite.Origin && od.Destination == routeSite.Destination);
				if (routeOutput != null)
					exitLink.Stroke = (Brush)MovementArrowColorConverter.Convert(new object[] { routeOutput, colourPropertyName, MCClass }, typeof(float), null, CultureInfo.CurrentCulture);
			}

			// The approach line is added before the exit line.
			Children.Add(approachLink);
			Children.Add(exitLink);
		}
	}
}
