/*
 * Loads a network and an optional assign scheme into the configuration being edited. It clears
 * site selection, then computes one offset that moves the top-left-most site or assign-network
 * zone to 25,25. With that offset it adds the sites, leg links, scheme zones and zone connections
 * that the configuration does not already hold. Initializing stays true for the whole load and is
 * reset on both exit paths. In merge mode the selection is refreshed once the load has finished.
 */
using System;
using System.Linq;
using System.Windows;

using AlroVex.SI.Data;

using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Controls
{
    partial class ConfigurationControl
    {
        #region Methods

        public void SetAssignWizardSelectedNetwork(Network data, AssignScheme scheme = null)
        {
            // Stays true while sites, links and zones are cleared and added; both the early return
            // and the normal end set it back to false.
            Configuration.Initializing = true;

            foreach (var site in Configuration.Sites)
            {
                site.IsSelected = false;
            }

            SelectedZones.Clear();

            // A null network only clears the selection; the current network, scheme and existing
            // items are left untouched.
            if (data == null)
            {
                Configuration.Initializing = false;
                return;
            }

            Configuration.Network = data;

            double left = 0;
            double top = 0;

            double addX;
            double addY;

            var sortedNetworkSites = data.NetworkSites;
            var schemeZones = scheme?.SchemeZones;
            // The origin is the smallest layout coordinate over all network sites and over the
            // zones flagged IsInAssignNetwork; other zones do not count. If neither has entries,
            // left and top stay 0 and the offset is just 25.
            if (sortedNetworkSites.Any() && schemeZones != null && schemeZones.Any() && schemeZones.Any(a => a.IsInAssignNetwork))
            {
                left = Math.Min(sortedNetworkSites.Min(ncs => ncs.LayoutX), schemeZones.Where(a => a.IsInAssignNetwork).Min(z => z.LayoutX));
                top = Math.Min(sortedNetworkSites.Min(ncs => ncs.LayoutY), schemeZones.Where(a => a.IsInAssignNetwork).Min(z => z.LayoutY));
            }
            else if (sortedNetworkSites.Any())
            {
                left = sortedNetworkSites.Min(ncs => ncs.LayoutX);
                top = sortedNetworkSites.Min(ncs => ncs.LayoutY);
            }
            else if (schemeZones != null && schemeZones.Any(a => a.IsInAssignNetwork))
            {
                left = schemeZones.Where(a => a.IsInAssignNetwork).Min(z => z.LayoutX);
                top = schemeZones.Where(a => a.IsInAssignNetwork).Min(z => z.LayoutY);
            }

            // Example: a smallest LayoutX of -40 gives addX = 65, so that item is drawn at X = 25.
            addX = -left + 25;
            addY = -top + 25;

            {
                // Sites are added in Site.Position order. Each is marked selected and passed to
                // performGroupSelection, so SelectedSite ends as the last one added.
                foreach (var networkSite in sortedNetworkSites.OrderBy(s => s.Site.Position))
                {
                    if (Configuration.Sites.Any(ncs => ncs.Site == networkSite.Site))
                    {
                        continue;
                    }

                    var newSite = new NetworkConfigurationSite(Configuration, networkSite.Site, false)
                    {
                        Position = new Point(networkSite.LayoutX + addX, networkSite.LayoutY + addY),
                        ZIndex = networkSite.ZIndex
                    };

                    Configuration.Sites.Add(newSite);
                    SelectedSite = newSite;
                    newSite.IsSelected = true;

                    performGroupSelection(newSite);
                }
            }

            // Links are read from SortedNetworkSites, not NetworkSites as above. Null connections
            // are skipped.
            foreach (var networkLeg in data.SortedNetworkSites.SelectMany(s => s.NetworkLegs))
            {
                foreach (var link in networkLeg.NetworkLegConnection1s
                    .Where(c => c != null))
                {
                    if (Configuration.Links.Any(c => c.Connection == link))
                    {
                        continue;
                    }

                    var link2 = new NetworkConfigurationLink(Configuration, link.NetworkLeg1.Leg, link.NetworkLeg2.Leg);

                    // A link that fails validation is still added; it only sets
                    // HasConnectionErrors, which is never cleared here.
                    if (link2.ValidateConnection() != enumSINetworkLegConnectionValidationState.Valid)
                    {
                        Configuration.HasConnectionErrors = true;
                    }

                    // Links taken from the network cannot be removed, whereas zone connections
                    // added below can.
                    link2.CanBeRemoved = false;
                    Configuration.Links.Add(link2);
                }
            }

            if (scheme != null)
            {
                Configuration.AssignScheme = scheme;
                AssignScheme = scheme;

                {
                    foreach (var zone in AssignScheme.SchemeZones.OrderBy(z => z.Zone.Position))
                    {
                        // Zones with no connections that are outside the assign network are not
                        // placed.
                        if (!zone.ZoneConnections.Any() && !zone.IsInAssignNetwork)
                        {
                            continue;
                        }

                        if (Configuration.Zones.Any(a => a.Zone == zone))
                        {
                            continue;
                        }

                        var assignConfigurationZone = new AssignConfigurationZone(Configuration, zone)
                        {
                            Position = new Point(zone.LayoutX + addX, zone.LayoutY + addY)
                        };

                        Configuration.Zones.Add(assignConfigurationZone);
                    }
                }

                {
                    foreach (var zone in AssignScheme.SchemeZones)
                    {
                        foreach (var zoneConnection in zone.ZoneConnections)
                        {
                            // A connection counts as already present when both its zone and its
                            // leg match.
                            if (Configuration.ZoneConnections.Any(a => a.Zone == zoneConnection.Zone && a.NetworkLeg.Leg == zoneConnection.NetworkLeg.Leg))
                            {
                                continue;
                            }

                            // The remainder keeps the sign of the dividend, so Angle 30 gives
                            // -120, Angle 300 gives -30, and Angle 270 gives 0. The computed angle
                            // and the raw Angle are both passed on.
                            var angle = -(zoneConnection.Angle + 90) % 360;
                            var assignConfigurationZoneConnection = new AssignConfigurationZoneConnection(Configuration, zone, zoneConnection.NetworkLeg.Leg, angle,
                                zoneConnection.Angle,
                                new Point(zoneConnection.ApproachCoordinates.X + addX, zoneConnection.ApproachCoordinates.Y + addY),
                                new Point(zoneConnection.ExitCoordinates.X + addX, zoneConnection.ExitCoordinates.Y + addY))
                            {
                                CanBeRemoved = true
                            };

                            Configuration.ZoneConnections.Add(assignConfigurationZoneConnection);
                        }
                    }
                }
            }

            Configuration.Initializing = false;

            // Runs only after Initializing is false, so the refresh sees the fully loaded
            // configuration.
            if (Configuration.IsMergeNetworksMode)
            {
                refreshSelection(false, false);
            }
        }
        #endregion
    }
}
