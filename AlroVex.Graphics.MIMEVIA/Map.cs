using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Threading;
using AlroVex.SI.Mapping.Geo;
using AlroVex.SI.Mapping.OSMStreamFilterProgress;
using AlroVex.SI.Mapping.TrieSearch;
using OsmSharp;
using OsmSharp.Complete;
using OsmSharp.Streams;
using OsmSharp.Tags;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// A loaded OpenStreetMap map: its nodes and ways, kept in geographic coordinates and drawn
    /// in Mercator metres. A point of the drawing is the view coordinate with Y turned down:
    /// (x, y) in the view projection is point (x, -y).
    /// </summary>
    public partial class Map
    {
        /// <summary>
        /// How many objects are read between two progress reports.
        /// </summary>
        private const int ProgressInterval = 10000;

        /// <summary>
        /// The thread the map was made on (its context), which gets LoadComplete.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        /// <summary>
        /// Raised on the thread that made the map when a load has ended, well or not (LoadError).
        /// </summary>
        public event EventHandler<MapLoadCompleteEventArgs> LoadComplete;

        /// <summary>
        /// Raised on the loading thread while the file is read.
        /// </summary>
        public event FilterProgressChangedEventHandler ProgressChanged;

        /// <summary>
        /// The projection the map's data is in.
        /// </summary>
        public Projection DataProjection => Projection.Geographic;

        /// <summary>
        /// The projection the map is drawn in.
        /// </summary>
        public Projection ViewProjection => Projection.Mercator;

        public Dictionary<long, Node> Nodes { get; } = new Dictionary<long, Node>();

        public Dictionary<long, CompleteWay> Ways { get; } = new Dictionary<long, CompleteWay>();

        /// <summary>
        /// The named places of the map (nodes tagged place and name).
        /// </summary>
        public List<Node> Places { get; } = new List<Node>();

        /// <summary>
        /// The land shapes (coastlines and islands), drawn together under everything else.
        /// </summary>
        public List<CompleteWay> StaticChildren { get; } = new List<CompleteWay>();

        /// <summary>
        /// The names of the map's ways and places, for the search box.
        /// </summary>
        public Trie TrieSearch { get; private set; }

        public TrieNode RootNode => TrieSearch?.Root;

        /// <summary>
        /// The last load failed.
        /// </summary>
        public bool LoadError { get; private set; }

        /// <summary>
        /// Reads an .osm (XML) or .pbf file in the background, then raises LoadComplete with the
        /// centre (view projection) and zoom to show it at.
        /// </summary>
        public void Load(string path, Coordinate centre, double? zoom)
        {
            CloseMap();
            Task.Run(() =>
            {
                try
                {
                    Read(path);
                    LoadError = false;
                }
                catch (Exception)
                {
                    CloseMap();
                    LoadError = true;
                }
                var args = new MapLoadCompleteEventArgs(path, centre, zoom.HasValue && zoom.Value > 0 ? zoom.Value : 1.0);
                if (_context != null)
                    _context.Post(_ => LoadComplete?.Invoke(this, args), null);
                else
                    LoadComplete?.Invoke(this, args);
            });
        }

        private void Read(string path)
        {
            var nodes = new Dictionary<long, Node>();
            var ways = new Dictionary<long, CompleteWay>();
            var places = new List<Node>();
            long read = 0;
            using (FileStream stream = File.OpenRead(path))
            {
                OsmStreamSource source = path.EndsWith(".pbf", StringComparison.OrdinalIgnoreCase)
                    ? new PBFOsmStreamSource(stream)
                    : new XmlOsmStreamSource(stream);
                foreach (ICompleteOsmGeo geo in source.ToComplete())
                {
                    if (geo is Node node && node.Id.HasValue)
                    {
                        nodes[node.Id.Value] = node;
                        if (node.Tags != null && node.Tags.ContainsKey("place") && node.Tags.ContainsKey("name"))
                            places.Add(node);
                    }
                    else if (geo is CompleteWay way && way.Nodes != null && way.Nodes.Length > 1)
                    {
                        // An untagged way gets an empty tag list, as the map view reads every way's tags.
                        way.Tags ??= new TagsCollection();
                        ways[way.Id] = way;
                    }
                    if (++read % ProgressInterval == 0)
                        ProgressChanged?.Invoke(this, new FilterProgressChangedEventArgs(read));
                }
            }

            foreach (KeyValuePair<long, Node> node in nodes)
                Nodes.Add(node.Key, node.Value);
            foreach (KeyValuePair<long, CompleteWay> way in ways)
                Ways.Add(way.Key, way.Value);
            Places.AddRange(places);
            StaticChildren.AddRange(Ways.Values.Where(IsLand));
            CreateVirtualChildren();

            TrieSearch = new Trie(this);
            foreach (CompleteWay way in Ways.Values.Where(w => w.Tags != null && w.Tags.ContainsKey("name")))
                TrieSearch.Insert(new TrieResult(way.Tags["name"], null, way));
            foreach (Node place in Places)
                TrieSearch.Insert(new TrieResult(place.Tags["name"], place, null));
        }

        /// <summary>
        /// Drops the map's data.
        /// </summary>
        public void CloseMap()
        {
            Nodes.Clear();
            Ways.Clear();
            Places.Clear();
            StaticChildren.Clear();
            ClearVirtualChildren();
            TrieSearch = null;
        }

        /// <summary>
        /// Makes the drawing's children of the ways read (in the view part of the map).
        /// </summary>
        partial void CreateVirtualChildren();

        partial void ClearVirtualChildren();

        /// <summary>
        /// A way that outlines land: a coastline or an island.
        /// </summary>
        internal static bool IsLand(CompleteWay way)
        {
            return way.Tags != null
                && ((way.Tags.TryGetValue("natural", out string natural) && natural == "coastline")
                    || (way.Tags.TryGetValue("place", out string place) && (place == "island" || place == "islet")));
        }

        /// <summary>
        /// A coordinate in the drawing's projection.
        /// </summary>
        public Coordinate ViewTransform(Coordinate coordinate)
        {
            return coordinate.To(ViewProjection);
        }

        /// <summary>
        /// The data coordinate of a view coordinate.
        /// </summary>
        public Coordinate DataTransform(double x, double y)
        {
            return new Coordinate(x, y, ViewProjection).To(DataProjection);
        }

        public Coordinate ViewCoordinateFromNode(Node node)
        {
            return ViewTransform(new Coordinate(node.Longitude.Value, node.Latitude.Value, DataProjection));
        }

        /// <summary>
        /// The point of the drawing of a view coordinate.
        /// </summary>
        public Point PointFromCoordinate(Coordinate coordinate)
        {
            Coordinate view = ViewTransform(coordinate);
            return new Point(view.X, -view.Y);
        }

        /// <summary>
        /// The view coordinate of a point of the drawing.
        /// </summary>
        public Coordinate CoordinateFromPoint(Point point)
        {
            return new Coordinate(point.X, -point.Y, ViewProjection);
        }

        public Point ViewPointFromNode(Node node)
        {
            return PointFromCoordinate(ViewCoordinateFromNode(node));
        }

        /// <summary>
        /// Distance in metres.
        /// </summary>
        public double DistanceBetween(Coordinate a, Coordinate b)
        {
            return Coordinate.DistanceBetween(a, b);
        }

        public double DistanceBetween(Node a, Node b)
        {
            return Coordinate.DistanceBetween(new Coordinate(a.Longitude.Value, a.Latitude.Value, DataProjection), new Coordinate(b.Longitude.Value, b.Latitude.Value, DataProjection));
        }
    }

    public class MapLoadCompleteEventArgs : EventArgs
    {
        public MapLoadCompleteEventArgs(string mapPath, Coordinate coordinate, double zoom)
        {
            MapPath = mapPath;
            Coordinate = coordinate;
            Zoom = zoom;
        }

        public string MapPath { get; }

        /// <summary>
        /// The centre to show, in the view projection, or null for the map's own.
        /// </summary>
        public Coordinate Coordinate { get; }

        public double Zoom { get; }
    }
}
