// Stand-in for the network layout renderer: it draws each site of the network as its site
// layout (with the site's outputs of the network, or of the assignment scheme when one is given)
// at the site's layout position, each leg connection as a line between the legs, each
// zone of the assignment scheme as a labelled box joined to its legs, and the given routes as
// lines through their sites. It does not reproduce the real drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Zone;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    [Flags]
    public enum NetworkLayoutStyle
    {
        Classic = 0,
        Full = 1,
        FullOnly = 2,
        FullWithRoute = 3,
        DetachedConnectionControls = 4,
        Data = 5,
        Routes = 6,
        LaneDisplay = 7,
        LceDisplay = 8,
        MovementDisplay_BackgroundIncl = 9,
        PHFDisplay = 10,
        RouteLaneDisplayHighContrast = 11,
        Hierarchical = 12,
        InteractiveNetwork = 13,
        FullLayout = 14,
        Assign = 15,
        AssignRoute = 16,
        AssignFixedRoutes = 17,
        ASSIGN_ROUTE_LANE_DISPLAY = 18,
        sketch = 19,
        header_no = 32,
        assign = 64,
        layout_no = 128,
    }

    public class NetworkLayout : Canvas, IDisposable
    {
        /// <summary>
        /// Distance between drawn sites for one unit of layout position.
        /// </summary>
        protected const double LayoutUnit = 4.0;

        public static readonly DependencyProperty ShowRouteArrowsProperty = DependencyProperty.Register(nameof(ShowRouteArrows), typeof(bool), typeof(NetworkLayout),
            new PropertyMetadata(true, (s, e) => ((NetworkLayout)s).Refresh()));

        public static readonly DependencyProperty ShowRouteAsPartOfNetworkProperty = DependencyProperty.Register(nameof(ShowRouteAsPartOfNetwork), typeof(bool), typeof(NetworkLayout),
            new PropertyMetadata(false, (s, e) => ((NetworkLayout)s).Refresh()));

        private Network network;
        private AssignScheme assignScheme;
        private Route route;
        private List<Route> routes;

        public NetworkLayout(NetworkLayoutStyle style, bool isEditable = false, bool isInteractive = true, bool isEditMode = false,
            bool showLaneMarkings = true, bool displayLegDistances = false, bool displayJunctionNames = true)
        {
            IsEditable = isEditable;
            IsInteractive = isInteractive;
            ShowLaneMarkings = showLaneMarkings;
            DisplayJunctionNames = displayJunctionNames;
        }

        public NetworkLayout(NetworkLayoutStyle style, bool addArrows, bool addControls)
            : this(style, false, addControls, false)
        {
            ShowRouteArrows = addArrows;
        }

        public class RouteAddedEventArgs : EventArgs
        {
            public RouteAddedEventArgs(Route route)
            {
                newRoute = route;
            }

            public Route newRoute { get; }
        }

        /// <summary>
        /// Raised when a route is made by clicking through sites of the drawing.
        /// </summary>
        public event EventHandler<RouteAddedEventArgs> RouteAdded;

        public bool IsEditable { get; }

        public bool IsInteractive { get; }

        public bool ShowLaneMarkings { get; }

        /// <summary>
        /// Whether each site is labelled with its name.
        /// </summary>
        public bool DisplayJunctionNames { get; }

        public bool ShowRouteArrows
        {
            get { return (bool)GetValue(ShowRouteArrowsProperty); }
            set { SetValue(ShowRouteArrowsProperty, value); }
        }

        public bool ShowRouteAsPartOfNetwork
        {
            get { return (bool)GetValue(ShowRouteAsPartOfNetworkProperty); }
            set { SetValue(ShowRouteAsPartOfNetworkProperty, value); }
        }

        public Network Network
        {
            get { return network; }
            set { network = value; Refresh(); }
        }

        public AssignScheme AssignScheme
        {
            get { return assignScheme; }
            set { assignScheme = value; Refresh(); }
        }

        public Route Route
        {
            set { route = value; Refresh(); }
        }

        public List<Route> Routes
        {
            set { routes = value; Refresh(); }
        }

        public List<OutputAssignODRoute> AssignedRoutes { get; set; }

        public NetworkSite SelectedNetworkSite { get; set; }

        /// <summary>
        /// Whether the selected parts are highlighted (this drawing highlights none).
        /// </summary>
        public bool ShowHighlights { get; set; }

        public bool IsAssignDisplay { get; set; }

        public enumAssignVolumeTypes AssignVolumeType { get; set; }

        public int MCClass { get; set; }

        public int TripPerformanceID { get; set; }

        public bool ShowDesireLines { get; set; }

        public int ShowSeparateDesireLines { get; set; }

        public bool DesireLinesVaryVolumeWidth { get; set; }

        public double MaxDesireLineWidth { get; set; }

        public int DesireLinesMinVolumeDisplay { get; set; }

        public bool ShowIntrazonalTrips { get; set; }

        public bool ShowGATripGraphs { get; set; }

        public double GATripBarChartWidth { get; set; }

        public double GATripBarChartHeight { get; set; }

        /// <summary>
        /// The button that shows and hides the drawing's popups; its Tag tells whether they are
        /// shown.
        /// </summary>
        public Button BtnTogglePopups { get; private set; }

        public static NetworkLayout Create(Network network, Route route, bool showRouteArrows, bool isInteractive, bool isThumbnail)
        {
            var layout = new NetworkLayout(NetworkLayoutStyle.Classic, false, isInteractive, false) { ShowRouteArrows = showRouteArrows };
            layout.route = route;
            layout.Network = network;
            return layout;
        }

        public void TogglePopups(bool show)
        {
            if (BtnTogglePopups != null)
                BtnTogglePopups.Tag = show;
        }

        /// <summary>
        /// The descendants of the drawing of type T, down to maxDepth levels below it, skipping
        /// the first minDepth levels.
        /// </summary>
        public IEnumerable<T> FindChildren<T>(int maxDepth = int.MaxValue, int minDepth = 0) where T : DependencyObject
        {
            var found = new List<T>();
            Collect(this, 1, maxDepth, minDepth, found);
            return found;
        }

        private static void Collect<T>(DependencyObject parent, int depth, int maxDepth, int minDepth, List<T> found) where T : DependencyObject
        {
            if (depth > maxDepth)
                return;
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                if (child is DependencyObject element)
                {
                    if (depth > minDepth && element is T match)
                        found.Add(match);
                    Collect(element, depth + 1, maxDepth, minDepth, found);
                }
            }
        }

        /// <summary>
        /// Draws the network anew.
        /// </summary>
        public virtual void Refresh()
        {
            ClearDrawing();
            if (network == null)
                return;

            var siteControls = new Dictionary<Data.Site, FullNetworkLayoutControl>();
            foreach (NetworkSite networkSite in network.SortedNetworkSites)
            {
                var control = new FullNetworkLayoutControl(networkSite, false, assignScheme != null ? assignScheme.GetNetworkSiteOutputset(networkSite) : networkSite.SiteOutputset, IsInteractive, false, null, ShowLaneMarkings, DisplayJunctionNames);
                SetLeft(control, networkSite.LayoutX * LayoutUnit);
                SetTop(control, networkSite.LayoutY * LayoutUnit);
                Children.Add(control);
                siteControls[networkSite.Site] = control;
            }

            foreach (NetworkLeg networkLeg in network.NetworkSites.SelectMany(ns => ns.NetworkLegs))
            {
                foreach (NetworkLegConnection connection in networkLeg.NetworkLegConnection1s.Where(c => c?.NetworkLeg2 != null))
                {
                    Point from = LegEnd(networkLeg);
                    Point to = LegEnd(connection.NetworkLeg2);
                    Children.Add(new FullNetworkLayoutLaneLinkControl(connection, from, to));
                }
            }

            if (assignScheme != null)
            {
                foreach (AssignSchemeZone schemeZone in assignScheme.SortedSchemeZones)
                {
                    var zoneControl = new FullZoneLayoutControl(schemeZone);
                    var position = new Point(schemeZone.LayoutX * LayoutUnit, schemeZone.LayoutY * LayoutUnit);
                    SetLeft(zoneControl, position.X);
                    SetTop(zoneControl, position.Y);
                    Children.Add(zoneControl);

                    foreach (AssignSchemeZoneConnection connection in schemeZone.ZoneConnections.Where(c => c.NetworkLeg != null))
                        Children.Add(new Line { X1 = position.X, Y1 = position.Y, X2 = LegEnd(connection.NetworkLeg).X, Y2 = LegEnd(connection.NetworkLeg).Y, Stroke = Brushes.SteelBlue, StrokeThickness = 1.0 });
                }
            }

            var drawnRoutes = new List<Route>();
            if (route != null)
                drawnRoutes.Add(route);
            if (routes != null)
                drawnRoutes.AddRange(routes);
            foreach (Route r in drawnRoutes)
            {
                var line = new Polyline { Stroke = Brushes.DarkOrange, StrokeThickness = 2.0 };
                foreach (RouteNwSite routeSite in r.SortedRouteNwSites)
                    line.Points.Add(new Point(routeSite.NetworkSite.LayoutX * LayoutUnit, routeSite.NetworkSite.LayoutY * LayoutUnit));
                Children.Add(line);
            }

            if (IsInteractive)
            {
                BtnTogglePopups = new Button { Content = "i", Tag = false };
                BtnTogglePopups.Click += (s, e) => TogglePopups(!(bool)BtnTogglePopups.Tag);
                Children.Add(BtnTogglePopups);
            }
        }

        /// <summary>
        /// Where a leg of a drawn site ends, in the coordinates of this drawing.
        /// </summary>
        private static Point LegEnd(NetworkLeg networkLeg)
        {
            NetworkSite networkSite = networkLeg.NetworkSite;
            var centre = new Point(networkSite.LayoutX * LayoutUnit, networkSite.LayoutY * LayoutUnit);
            return centre + 40.0 * new Coordinates.UnitVectorSet(networkLeg.Leg.Orientation.Angle(), networkSite.Site.Driveonleft).Outwards;
        }

        protected void OnRouteAdded(Route newRoute)
        {
            RouteAdded?.Invoke(this, new RouteAddedEventArgs(newRoute));
        }

        private void ClearDrawing()
        {
            foreach (IDisposable child in Children.OfType<IDisposable>())
                child.Dispose();
            Children.Clear();
            BtnTogglePopups = null;
        }

        public void Dispose()
        {
            ClearDrawing();
            RouteAdded = null;
        }
    }

    /// <summary>
    /// The stand-in network drawing for choosing origins and destinations: the network layout
    /// with the zone of the current choice marked.
    /// </summary>
    public class NetworkLayoutODSelector : NetworkLayout
    {
        public NetworkLayoutODSelector()
            : base(NetworkLayoutStyle.Assign, false, true, false)
        {
        }

        public AssignZoneODSelection ODSelection { get; set; }

        public bool ShowZeroVolumes { get; set; }

        public bool ReadOnlyShowEntireNetwork { get; set; }

        public FullZoneLayoutControl CurrentZoneControl { get; set; }

        public void UpdateSelections()
        {
            RefreshODSelectionOverlay();
        }

        /// <summary>
        /// Marks the current zone.
        /// </summary>
        public void RefreshODSelectionOverlay()
        {
            foreach (FullZoneLayoutControl zone in FindChildren<FullZoneLayoutControl>(1))
                zone.Layout.Background = zone == CurrentZoneControl ? Brushes.LightSkyBlue : Brushes.White;
        }

        public void ShowGeneration()
        {
            RefreshODSelectionOverlay();
        }
    }

    /// <summary>
    /// The stand-in drawing of one site in a network drawing.
    /// </summary>
    public class FullNetworkLayoutControl : Canvas, IDisposable, INetworkLayoutControl
    {
        public FullNetworkLayoutControl(NetworkSite networkSite, bool showHighlights, Outputset outputset, bool isInteractive, bool showMovements, LayoutOptions options,
            bool showLaneMarkings = true, bool showName = true)
        {
            NetworkSite = networkSite;
            Layout = SiteLayout.Create(networkSite.Site, enumSILayoutDisplayMode.Display, outputset, showLaneMarkings: showLaneMarkings, options: options);
            RenderTransform = new TransformGroup();
            Children.Add(Layout);
            if (showName)
                Children.Add(new TextBlock { Text = networkSite.Site.Name, FontWeight = FontWeights.Bold });
        }

        public NetworkSite NetworkSite { get; set; }

        public SiteLayout Layout { get; }

        /// <summary>
        /// The stand-in drawing stands with its top left corner at the site's layout position.
        /// </summary>
        public Point Origin => new Point(0, 0);

        double INetworkLayoutControl.Width => double.IsNaN(Width) ? 0 : Width;

        double INetworkLayoutControl.Height => double.IsNaN(Height) ? 0 : Height;

        public Point NetworkMinimumLocation { get; set; }

        /// <summary>
        /// The stand-in drawing has no link controls on its legs.
        /// </summary>
        public INetworkLayoutLinkControl this[enumSILegOrientations orientation, bool approach] => null;

        public void Dispose()
        {
            Layout.Dispose();
            Children.Clear();
        }
    }

    /// <summary>
    /// The stand-in drawing of a leg connection between two sites: a line.
    /// </summary>
    public class FullNetworkLayoutLaneLinkControl : Canvas
    {
        private readonly Line line;

        public FullNetworkLayoutLaneLinkControl(NetworkLegConnection connection, Point from, Point to)
        {
            Connection = connection;
            line = new Line { Stroke = Brushes.Gray, StrokeThickness = 3.0 };
            Children.Add(line);
            From = from;
            To = to;
            Refresh();
        }

        public NetworkLegConnection Connection { get; }

        public Point From { get; set; }

        public Point To { get; set; }

        public void Refresh()
        {
            line.X1 = From.X;
            line.Y1 = From.Y;
            line.X2 = To.X;
            line.Y2 = To.Y;
        }
    }

    /// <summary>
    /// The stand-in drawing of a zone in a network drawing.
    /// </summary>
    public class FullZoneLayoutControl : Canvas
    {
        public FullZoneLayoutControl(AssignSchemeZone zoneStructure)
        {
            ZoneStructure = zoneStructure;
            Layout = new ZoneLayout(zoneStructure);
            Children.Add(Layout);
        }

        public AssignSchemeZone ZoneStructure { get; }

        public ZoneLayout Layout { get; }
    }
}
