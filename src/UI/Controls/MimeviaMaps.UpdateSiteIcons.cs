/*
 * Rebuilds the map canvas's virtual children for a project's sites, site groups and network
 * connections. UpdateSiteIcons first removes every existing child of those three kinds. If a
 * project is set and the map is loaded, it takes groups and sites from RefreshSiteIcons and adds
 * one child for each. Only in the EvmeVikLayout view mode does it go on to draw lines between
 * connected legs of selected networks, and separate approach and exit lines for legs that have no
 * connections. When ensureVisual is true, each new child is also passed to the canvas's
 * EnsureVisual.
 */
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Sample.Controls;
using Microsoft.Win32;
using Serilog;
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping.Features;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using Point = System.Windows.Point;
using MessageBox = System.Windows.MessageBox;
using AlroVex.SI.UI.Windows;
using System.Net.Http;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Controls
{
    public partial class MimeviaMaps : UserControl
    {
        /// <summary>
        /// Removal runs before the Project and IsMapLoaded checks, so a call with no project or an
        /// unloaded map still clears these children from the canvas.
        /// </summary>
        internal void UpdateSiteIcons(bool ensureVisual = true)
        {
            // Remove existing site icons, site-groups and network connections

            var siteIcons = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualIntersectionIcon>().ToArray();
            foreach (var icon in siteIcons)
            {
                MimeviaMapView.MapCanvas.RemoveVirtualChild(icon, false);
            }

            var subnetworkIcons = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualIntersectionGroup>().ToArray();
            foreach (var icon in subnetworkIcons)
            {
                MimeviaMapView.MapCanvas.RemoveVirtualChild(icon, false);
            }

            var networkIcons = MimeviaMapView.MapCanvas.VirtualChildren.OfType<VirtualNetworkConnection>().ToArray();
            foreach (var icon in networkIcons)
            {
                MimeviaMapView.MapCanvas.RemoveVirtualChild(icon, false);
            }

            if (Project is null)
                return;

            if (!IsMapLoaded)
                return;

            // The mode is read once here; in any other mode only group and site icons are drawn,
            // because the method returns at the mode check further down.
            bool isMIMEVIAMapMode = MimeviaMapView.SelectedMapViewMode == enumMapViewMode.EvmeVikLayout;

            // RefreshSiteIcons returns a pair: Item1 holds the site groups and Item2 the
            // individual sites, and each element becomes one canvas child.
            var ret = RefreshSiteIcons();

            // Create site-groups

            foreach (var subnetwork in ret.Item1)
            {
                var subnetworkIcon = new VirtualIntersectionGroup(Map, subnetwork, MimeviaMapView);
                MimeviaMapView.MapCanvas.AddVirtualChild(subnetworkIcon);
                if (ensureVisual)
                    MimeviaMapView.MapCanvas.EnsureVisual(subnetworkIcon);
            }

            // Create individual site icons

            foreach (var s in ret.Item2)
            {
                var icon = new VirtualIntersectionIcon(Map, s, MimeviaMapView);
                MimeviaMapView.MapCanvas.AddVirtualChild(icon);
                if (ensureVisual)
                    MimeviaMapView.MapCanvas.EnsureVisual(icon);
            }

            // Everything below draws network geometry, which only the layout mode shows.
            if (!isMIMEVIAMapMode)
                return;

            // Create network connections

            var connections = Project.AllNetworks
                .Where(n => n.IsSelectedInMapView)
                .SelectMany(n => n.NetworkSites
                    .SelectMany(s => s.NetworkLegs
                        .SelectMany(l => l.NetworkLegConnections)))
                .Distinct();

            // Distinct lets a connection that is reached through more than one selected leg be
            // drawn only once.
            foreach (var leg in connections)
            {
                var site1 = leg.NetworkLeg1.NetworkSite.Site;
                var site2 = leg.NetworkLeg2.NetworkSite.Site;

                MapCoordinate coord1 = site1.MapCoordinate;
                MapCoordinate coord2 = site2.MapCoordinate;

                // A connection is drawn only when both end sites have a non-null, defined
                // coordinate; otherwise it is silently skipped.
                if (coord1 is null)
                    continue;
                if (!coord1.IsDefined)
                    continue;
                if (coord2 is null)
                    continue;
                if (!coord2.IsDefined)
                    continue;

                // The line is tied to the network of the first leg's site.
                var connectingLeg = new VirtualNetworkConnection(Map, leg.NetworkLeg1.NetworkSite.Network, leg, MimeviaMapView);
                MimeviaMapView.MapCanvas.AddVirtualChild(connectingLeg);

                if (ensureVisual)
                    MimeviaMapView.MapCanvas.EnsureVisual(connectingLeg);
            }

            // Create individual legs for legs without network connections

            var unconnectedLegs = Project.AllNetworks
                .Where(n => n.IsSelectedInMapView)
                .SelectMany(n => n.NetworkSites
                    .SelectMany(s => s.NetworkLegs
                        .Where(l => !l.NetworkLegConnections.Any())));

            // Only legs whose connection list is empty are drawn here. A leg that has any
            // connection is left out, so it is never drawn both ways.
            foreach (var leg in unconnectedLegs)
            {
                MapCoordinate siteCoordinate = leg.NetworkSite.Site.MapCoordinate;
                double layoutAngle = leg.Leg.LayoutAngle;
                var approachStart = leg.Leg.Approach_start_point;
                var approachEnd = leg.Leg.Approach_end_point;
                var network = leg.NetworkSite.Network;

                VirtualNetworkConnection connectingLeg;

                // A two-way leg without a user-defined exit end point is drawn as a single approach leg

                if (!leg.Leg.Exit_end_point_user && leg.Leg.IsTwoWay && approachEnd.HasLatLonValues)
                {
                    // The flag pair (true, false) marks this combined two-way line. The separate
                    // approach and exit lines below use (false, true) and (false, false).
                    connectingLeg = new VirtualNetworkConnection(Map, network, siteCoordinate, approachStart, layoutAngle, approachEnd, true, false, MimeviaMapView);
                    MimeviaMapView.MapCanvas.AddVirtualChild(connectingLeg);
                    if (ensureVisual)
                        MimeviaMapView.MapCanvas.EnsureVisual(connectingLeg);
                    // Skipping to the next leg stops a second, exit line from being drawn for the
                    // same two-way leg.
                    continue;
                }

                // Otherwise draw the approach leg and the exit leg separately

                if (approachEnd.HasLatLonValues)
                {
                    // The approach line and the exit line are checked independently, so a leg
                    // yields zero, one or two lines. For example, a leg with approach end
                    // coordinates but no exit end coordinates gets only this approach line.
                    connectingLeg = new VirtualNetworkConnection(Map, network, siteCoordinate, approachStart, layoutAngle, approachEnd, false, true, MimeviaMapView);
                    MimeviaMapView.MapCanvas.AddVirtualChild(connectingLeg);
                    if (ensureVisual)
                        MimeviaMapView.MapCanvas.EnsureVisual(connectingLeg);
                }

                var coordEnd = leg.Leg.Exit_end_point;
                var coordStart = leg.Leg.Exit_start_point;
                // Only the exit end point is checked for lat/lon values; the exit start point is
                // used as it is.
                if (!coordEnd.HasLatLonValues)
                    continue;

                connectingLeg = new VirtualNetworkConnection(Map, network, siteCoordinate, coordStart, layoutAngle, coordEnd, false, false, MimeviaMapView);
                MimeviaMapView.MapCanvas.AddVirtualChild(connectingLeg);
                if (ensureVisual)
                    MimeviaMapView.MapCanvas.EnsureVisual(connectingLeg);
            }
        }
    }
}
