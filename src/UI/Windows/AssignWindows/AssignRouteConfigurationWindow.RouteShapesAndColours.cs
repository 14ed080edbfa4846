using System.Linq;
using System.Windows;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignRouteConfigurationWindow
    {
        static AssignRouteConfigurationWindow()
        {
            routeBrush = new SolidColorBrush(Color.FromRgb(0, 128, 0));
        }

        /// <summary>
        /// Adds the arrow shapes of a route site and of its link to the next site; they are named
        /// "path..." so that a removal of route sites clears them.
        /// </summary>
        private void AddRouteSiteShapes(RouteConfigurationListItem routeSite)
        {
            var ctrl = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(lc => lc.NetworkSite == routeSite.NetworkSite);

            if (ctrl == null) return;

            var unitVectorSet = new UnitVectorSet(((enumSILegOrientations)routeSite.Destination).Angle(), Route.Network.DriveOnLeft);

            var originCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Origin, true]).ApproachCentre;
            var endCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Destination, false]).ExitCentre + unitVectorSet.Inwards * 10;

            layout.Children.Add(new ArrowLine()
            {
                Name = "path" + routeSite.Position,
                X1 = originCentre.X,
                Y1 = originCentre.Y,
                X2 = endCentre.X,
                Y2 = endCentre.Y,
                StartAngle = -45 * routeSite.Origin,
                EndAngle = -45 * routeSite.Destination,
                Stroke = routeBrush,
                Fill = routeBrush,
                StrokeThickness = 3,
                HeadHeight = 5,
                HeadWidth = 5,
                FillHead = true,
                Tag = routeSite
            });

            var nextSiteOriginLeg = ctrl.NetworkSite.NetworkLegs.Single(nl => (int)nl.Orientation == routeSite.Destination).ExitConnectedLeg;

            // A next leg with no approach lanes has no approach connector: nothing enters there,
            // so no arrow is drawn into it.
            if (nextSiteOriginLeg != null && nextSiteOriginLeg.Leg.HasApproachLane)
            {
                var nextSiteCtrl = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(l => l.NetworkSite == nextSiteOriginLeg.NetworkSite);

                var nextOriginCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Destination, false]).ExitCentre;
                var nextEndCentre = ((SimpleNetworkLayoutLinkControl_Smaller)nextSiteCtrl[nextSiteOriginLeg.Orientation, true]).ApproachCentre;

                layout.Children.Add(new ArrowLine()
                {
                    Name = "path" + routeSite.Position + "next",
                    X1 = nextOriginCentre.X,
                    Y1 = nextOriginCentre.Y,
                    X2 = nextEndCentre.X,
                    Y2 = nextEndCentre.Y,
                    StartAngle = 180 - 45 * routeSite.Destination,
                    EndAngle = 180 - 45 * (int)nextSiteOriginLeg.Orientation,
                    Stroke = routeBrush,
                    Fill = routeBrush,
                    StrokeThickness = 3,
                    HeadHeight = 5,
                    HeadWidth = 5,
                    FillHead = true,
                    Tag = routeSite
                });
            }
        }

        /// <summary>
        /// Draws the sites the route holds when the window opens (their loading draws nothing)
        /// and colours the layout.
        /// </summary>
        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var rp in RouteSites)
                AddRouteSiteShapes(rp);

            UpdateColours();
        }

        private void UpdateColours()
        {
            ClearColours();
            ColourRoute();
            ColourValidChoices();
        }

        private void ClearColours()
        {
            foreach (var link in layout.Children.OfType<SimpleNetworkLayoutControl>().SelectMany(lc => lc.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>()))
                link.Brush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));

            foreach (var link in layout.Children.OfType<NetworkLink>())
            {
                link.ApproachBrush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));
                link.ExitBrush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));
            }
        }

        /// <summary>
        /// The route so far is green, and so is the approach where it enters its next site.
        /// </summary>
        private void ColourRoute()
        {
            if (!RouteSites.Any() && firstLeg != null)
            {
                ColourLinkControls(firstLeg.NetworkSite, (int)firstLeg.Orientation, -1);
            }

            foreach (var path in RouteSites)
            {
                ColourLinkControls(path.NetworkSite, path.Origin, path.Destination);
            }

            var lastPath = RouteSites.LastOrDefault();

            if (lastPath is not null)
            {
                var connectedLeg = lastPath.NetworkSite.NetworkLegs.Single(nl => (int)nl.Orientation == lastPath.Destination).ExitConnectedLeg;

                // A leg with no approach lanes has no approach link to mark.
                if (connectedLeg is not null && connectedLeg.Leg.HasApproachLane)
                    ((SimpleNetworkLayoutLinkControl_Smaller)layout.Children.OfType<SimpleNetworkLayoutControl>().Single(
                        nl => nl.NetworkSite == connectedLeg.NetworkSite)[connectedLeg.Orientation, true]).Brush = Brushes.Green;
            }
        }
    }
}
