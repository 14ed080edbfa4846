// Stand-in for the map renderer's drawing of intersections, sites and network legs (the
// program's renderer is not rebuilt): plain rectangles, markers, labels and lines.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.NetworkGraph;
using Microsoft.Sample.Controls;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping.Features
{
    /// <summary>
    /// An intersection found on the map, drawn as a rectangle over its nodes. A click on it hands
    /// on its Tag, what a site is made from: the nodes of a junction (List of NetworkNode) or the
    /// ways of a roundabout (List of CompleteWay).
    /// </summary>
    public class VirtualIntersectionRegion : IVirtualChild
    {
        /// <summary>
        /// Margin round the nodes, in metres.
        /// </summary>
        private const double Margin = 10;

        private readonly Map _map;
        private readonly object _tag;
        private readonly List<Node> _nodes;
        private readonly string _description;
        private Rectangle _visual;

        public VirtualIntersectionRegion(Map map, List<NetworkNode> nodes, HashSet<(string, string)> roads, MimeviaMapView mapView)
        {
            _map = map;
            _tag = nodes.ToList();
            _nodes = nodes.Select(n => n.Node).ToList();
            _description = string.Join("\n", roads.Select(r => r.Item1 + " (" + r.Item2 + ")"));
        }

        public VirtualIntersectionRegion(Map map, IEnumerable<CompleteWay> ways, NetworkNode fromNode, MimeviaMapView mapView)
        {
            _map = map;
            List<CompleteWay> roundabout = ways.ToList();
            _tag = roundabout;
            _nodes = roundabout.SelectMany(w => w.Nodes).Distinct().ToList();
            _description = string.Join("\n", roundabout.Select(w => w.Tags != null && w.Tags.TryGetValue("name", out string name) ? name : null).Where(n => n != null).Distinct());
        }

        public Rect Bounds
        {
            get
            {
                Rect bounds = MapShapes.BoundsOf(_map, _nodes);
                if (!bounds.IsEmpty)
                    bounds.Inflate(Margin, Margin);
                return bounds;
            }
        }

        public UIElement CreateVisual(VirtualCanvas parent)
        {
            if (_visual != null)
                return _visual;
            Rect bounds = Bounds;
            if (bounds.IsEmpty)
                return null;
            _visual = new Rectangle
            {
                Width = bounds.Width,
                Height = bounds.Height,
                Fill = new SolidColorBrush(Color.FromArgb(96, 0xFF, 0x00, 0x00)),
                Tag = _tag,
                ToolTip = string.IsNullOrEmpty(_description) ? null : _description,
            };
            Canvas.SetLeft(_visual, bounds.Left);
            Canvas.SetTop(_visual, bounds.Top);
            return _visual;
        }

        public void DisposeVisual()
        {
            _visual = null;
        }
    }

    /// <summary>
    /// A marker of a site at its map location, with its name.
    /// </summary>
    public class VirtualIntersectionIcon : IVirtualChild
    {
        private readonly VirtualIntersectionGroup _group;

        public VirtualIntersectionIcon(Map map, Site site, MimeviaMapView mapView)
        {
            _group = new VirtualIntersectionGroup(map, new List<Site> { site }, mapView);
        }

        public Rect Bounds => _group.Bounds;

        public UIElement CreateVisual(VirtualCanvas parent) => _group.CreateVisual(parent);

        public void DisposeVisual() => _group.DisposeVisual();
    }

    /// <summary>
    /// A marker of sites that lie close together: a shelf of one box per site, and their names.
    /// </summary>
    public class VirtualIntersectionGroup : IVirtualChild
    {
        /// <summary>
        /// Size of the marker, in metres of the drawing.
        /// </summary>
        private const double Size = 24;

        private readonly Map _map;
        private readonly List<Site> _sites;
        private StackPanel _visual;
        private StackPanel _iconShelf;
        private TextBlock _names;
        private Visibility _iconShelfVisibility;
        private Visibility _siteNameVisibility;

        public VirtualIntersectionGroup(Map map, List<Site> sites, MimeviaMapView mapView)
        {
            _map = map;
            _sites = sites;
            _iconShelfVisibility = mapView.ShowSiteIconsLayer ? Visibility.Visible : Visibility.Hidden;
            _siteNameVisibility = mapView.ShowSiteNamesLayer ? Visibility.Visible : Visibility.Collapsed;
        }

        private Point Location
        {
            get
            {
                MapCoordinate coordinate = _sites[0].MapCoordinate;
                return _map.PointFromCoordinate(_map.ViewTransform(coordinate.ToMimeviaMapsCoordinate(_map.DataProjection)));
            }
        }

        public Rect Bounds
        {
            get
            {
                Point location = Location;
                return new Rect(location.X - Size / 2, location.Y - Size / 2, Size * _sites.Count, Size * 2);
            }
        }

        public void SetIconShelfVisibility(Visibility visibility)
        {
            _iconShelfVisibility = visibility;
            if (_iconShelf != null)
                _iconShelf.Visibility = visibility;
        }

        public void SetSiteNameVisibility(Visibility visibility)
        {
            _siteNameVisibility = visibility;
            if (_names != null)
                _names.Visibility = visibility;
        }

        public UIElement CreateVisual(VirtualCanvas parent)
        {
            if (_visual != null)
                return _visual;
            _iconShelf = new StackPanel { Orientation = Orientation.Horizontal, Visibility = _iconShelfVisibility };
            foreach (Site site in _sites)
            {
                _iconShelf.Children.Add(new Border
                {
                    Width = Size,
                    Height = Size,
                    CornerRadius = new CornerRadius(Size / 2),
                    Background = Brushes.SteelBlue,
                    BorderBrush = Brushes.White,
                    BorderThickness = new Thickness(2),
                    ToolTip = site.Name,
                });
            }
            _names = new TextBlock
            {
                Text = string.Join(", ", _sites.Select(s => s.Name)),
                FontSize = 10,
                Visibility = _siteNameVisibility,
            };
            _visual = new StackPanel { Children = { _iconShelf, _names } };
            Rect bounds = Bounds;
            Canvas.SetLeft(_visual, bounds.Left);
            Canvas.SetTop(_visual, bounds.Top);
            return _visual;
        }

        public void DisposeVisual()
        {
            _visual = null;
            _iconShelf = null;
            _names = null;
        }
    }

    /// <summary>
    /// A leg of a network drawn on the map: a line between two connected sites, or from a leg's
    /// start to its end point.
    /// </summary>
    public class VirtualNetworkConnection : IVirtualChild
    {
        private readonly Map _map;
        private readonly MapCoordinate _from;
        private readonly MapCoordinate _to;
        private readonly Brush _brush;
        private Path _visual;

        /// <summary>
        /// The connection of two legs of a network, from the first leg's site to the second's.
        /// </summary>
        public VirtualNetworkConnection(Map map, Network network, NetworkLegConnection connection, MimeviaMapView mapView)
        {
            _map = map;
            _from = connection.NetworkLeg1.NetworkSite.Site.MapCoordinate;
            _to = connection.NetworkLeg2.NetworkSite.Site.MapCoordinate;
            _brush = Brushes.MediumPurple;
        }

        /// <summary>
        /// A leg with no connection: from its start (the site, where the start is not given) to
        /// its end. A two-way leg is drawn as one line; otherwise the approach and the exit each
        /// have theirs. The stand-in draws the leg straight, so the layout angle is not needed.
        /// </summary>
        public VirtualNetworkConnection(Map map, Network network, MapCoordinate siteCoordinate, MapCoordinate start, double layoutAngle, MapCoordinate end, bool isTwoWay, bool isApproach, MimeviaMapView mapView)
        {
            _map = map;
            _from = start != null && start.HasLatLonValues ? start : siteCoordinate;
            _to = end;
            _brush = isTwoWay ? Brushes.MediumPurple : (isApproach ? Brushes.RoyalBlue : Brushes.IndianRed);
        }

        private Point PointOf(MapCoordinate coordinate) => _map.PointFromCoordinate(_map.ViewTransform(coordinate.ToMimeviaMapsCoordinate(_map.DataProjection)));

        public Rect Bounds => new Rect(PointOf(_from), PointOf(_to));

        public UIElement CreateVisual(VirtualCanvas parent)
        {
            if (_visual != null)
                return _visual;
            Point from = PointOf(_from);
            Point to = PointOf(_to);
            // A path, not a Line: the map view clears its Line shapes when it redraws.
            return _visual = new Path { Data = new LineGeometry(from, to), Stroke = _brush, StrokeThickness = 4, IsHitTestVisible = false };
        }

        public void DisposeVisual()
        {
            _visual = null;
        }
    }
}
