// Stand-in for the map renderer's drawing of map features (the program's renderer is not
// rebuilt): each way is a plain line or filled outline.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Sample.Controls;
using OsmSharp;
using OsmSharp.Complete;

namespace AlroVex.SI.Mapping.Features
{
    /// <summary>
    /// A way of the map drawn as a path, tagged with the way: a road as a line as wide as the
    /// road, a closed area (building, land use) filled.
    /// </summary>
    public class VirtualWay : IVirtualChild
    {
        private readonly Map _map;
        private Rect? _bounds;

        public VirtualWay(Map map, CompleteWay way)
        {
            _map = map;
            Way = way;
        }

        public CompleteWay Way { get; }

        public bool IsBuilding => Way.Tags != null && Way.Tags.ContainsKey("building");

        internal bool IsArea => Way.Nodes.Length > 2 && Way.Nodes.First() == Way.Nodes.Last() && Way.Tags != null && !Way.Tags.ContainsKey("highway");

        internal Path Visual { get; private set; }

        public Rect Bounds => _bounds ??= MapShapes.BoundsOf(_map, Way.Nodes);

        public UIElement CreateVisual(VirtualCanvas parent)
        {
            if (Visual != null)
                return Visual;
            if (IsBuilding && !_map.MapView.ShowBuildingLayer)
                return null;

            Visual = new Path { Data = MapShapes.GeometryOf(_map, new[] { Way.Nodes }, IsArea), Tag = Way };
            if (IsArea)
            {
                Visual.Fill = IsBuilding ? MapParameters.BuildingBrush : MapParameters.AreaBrush;
            }
            else
            {
                string highway = Way.Tags != null && Way.Tags.TryGetValue("highway", out string h) ? h : null;
                Visual.Stroke = highway != null && MapParameters.RoadBrushes.TryGetValue(highway, out Brush brush) ? brush : MapParameters.DefaultRoadBrush;
                Visual.StrokeThickness = highway != null && MapParameters.RoadWidths.TryGetValue(highway, out double width) ? width : (highway != null ? MapParameters.DefaultRoadWidth : 1);
                Visual.StrokeStartLineCap = Visual.StrokeEndLineCap = PenLineCap.Round;
                Visual.StrokeLineJoin = PenLineJoin.Round;
            }
            return Visual;
        }

        public void DisposeVisual()
        {
            Visual = null;
        }
    }

    /// <summary>
    /// The land shapes of the map drawn together as one filled path.
    /// </summary>
    public class VirtualLandmass : IVirtualChild
    {
        private readonly List<CompleteWay> _ways;
        private Path _visual;

        public VirtualLandmass(List<CompleteWay> ways)
        {
            _ways = ways.ToList();
        }

        public Rect Bounds
        {
            get
            {
                Rect bounds = Rect.Empty;
                foreach (CompleteWay way in _ways)
                    bounds.Union(MapShapes.BoundsOf(null, way.Nodes));
                return bounds;
            }
        }

        public UIElement CreateVisual(VirtualCanvas parent)
        {
            return _visual ??= new Path
            {
                Data = MapShapes.GeometryOf(null, _ways.Select(w => w.Nodes), true),
                Fill = MapParameters.LandBrush,
                IsHitTestVisible = false,
            };
        }

        public void DisposeVisual()
        {
            _visual = null;
        }
    }

    /// <summary>
    /// The drawing's geometry of map nodes.
    /// </summary>
    internal static class MapShapes
    {
        private static readonly Geo.Projection Data = Geo.Projection.Geographic;

        internal static Point PointOf(Map map, Node node)
        {
            if (map != null)
                return map.ViewPointFromNode(node);
            Geo.Coordinate view = new Geo.Coordinate(node.Longitude.Value, node.Latitude.Value, Data).To(Geo.Projection.Mercator);
            return new Point(view.X, -view.Y);
        }

        internal static Rect BoundsOf(Map map, IEnumerable<Node> nodes)
        {
            Rect bounds = Rect.Empty;
            foreach (Node node in nodes.Where(n => n?.Latitude != null && n.Longitude != null))
                bounds.Union(PointOf(map, node));
            return bounds;
        }

        internal static Geometry GeometryOf(Map map, IEnumerable<Node[]> lines, bool closed)
        {
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                foreach (Node[] line in lines)
                {
                    List<Point> points = line.Where(n => n?.Latitude != null && n.Longitude != null).Select(n => PointOf(map, n)).ToList();
                    if (points.Count < 2)
                        continue;
                    context.BeginFigure(points[0], closed, closed);
                    context.PolyLineTo(points.Skip(1).ToList(), true, true);
                }
            }
            geometry.Freeze();
            return geometry;
        }
    }
}
