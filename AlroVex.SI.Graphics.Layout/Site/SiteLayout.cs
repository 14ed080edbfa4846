// Stand-in for the site layout renderer: it draws each leg of a site (at its layout angle, see
// SiteLeg) as plain lines, one per lane or island side by side, with the leg's name, tags each
// line with its SiteLegItem and raises LegItemClicked when a lane is clicked. It does not
// reproduce the real drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site
{
    using AlroVex.SI.Data;
    using AlroVex.SI.Data.LayoutModel.Interfaces;
    using AlroVex.SI.Graphics.Layout.Site.Interfaces;

    public class LegItemClickedEventArgs : EventArgs
    {
        public LegItemClickedEventArgs(Leg_item legItem)
        {
            LegItem = legItem;
        }

        public Leg_item LegItem { get; }
    }

    public delegate void LegItemClickedEventHandler(object sender, LegItemClickedEventArgs e);

    /// <summary>
    /// What a click on the drawing hit: the leg or leg item of the site.
    /// </summary>
    public class SiteElement
    {
        public SiteElement(object element)
        {
            Element = element;
        }

        public object Element { get; }
    }

    public class SiteLayout : Canvas, IDisposable
    {
        /// <summary>
        /// Length of a drawn leg in metres from the centre of the site.
        /// </summary>
        protected const double LegLength = 40.0;

        /// <summary>
        /// How many segment ends each drawn item has along its length.
        /// </summary>
        protected const int SegmentEndCount = 6;

        /// <summary>
        /// The line drawn for each item.
        /// </summary>
        private readonly Dictionary<Line, SiteLegItem> _itemLines = new Dictionary<Line, SiteLegItem>();

        protected SiteLayout(ISite site, double laneWidth, double displayScale)
        {
            Site = site;
            LaneWidth = laneWidth;
            Scale = displayScale;
            ClipToBounds = false;
        }

        public event LegItemClickedEventHandler LegItemClicked;

        public ISite Site { get; }

        public double LaneWidth { get; }

        public double Scale { get; }

        public bool DriveOnLeft { get; protected set; }

        public List<SiteLeg> SiteLegs { get; } = new List<SiteLeg>();

        /// <summary>
        /// The area the drawing covers, in its own coordinates.
        /// </summary>
        public Rect Bounds { get; set; }

        public static SiteLayout Create(ISite site)
        {
            return Create(site, default(enumSILayoutDisplayMode));
        }

        public static SiteLayout Create(ISite site, enumSILayoutDisplayMode displayMode, Outputset outputset = null, double laneWidth = 6.0,
            bool showLaneMarkings = true, bool showIslands = true, bool showLegNames = true, bool showMovements = false, double displayScale = 1.0,
            object highlightedLeg = null, object highlightedLegItem = null, int mcClass = 0, double offsetAngle = 0.0, double islandRadius = 0.0,
            bool showBackground = true, bool showNorthArrow = true, LayoutOptions options = null, bool isThumbnail = false)
        {
            bool isRoundabout = site is Data.Site dataSite ? dataSite.IsRoundabout : site is Test.Mock.Site mockSite && mockSite.Legs.Any(l => l.IsRoundaboutLeg);
            SiteLayout layout = isRoundabout ? new Roundabout.RoundaboutLayout(site, laneWidth, displayScale) : new SiteLayout(site, laneWidth, displayScale);
            layout.Build(showLegNames, outputset);
            return layout;
        }

        /// <summary>
        /// Maps a point of the drawing into the coordinates of an element that contains it.
        /// </summary>
        public Point TranslateToContainer(Visual container, Point point)
        {
            return TransformToAncestor(container).Transform(point);
        }

        /// <summary>
        /// Draws the items again in their override colours.
        /// </summary>
        public void UpdateHighlighting()
        {
            foreach (KeyValuePair<Line, SiteLegItem> drawn in _itemLines)
            {
                Line line = drawn.Key;
                SiteLegItem item = drawn.Value;
                Color? colour = item.OverrideColour
                    ?? (item is IApproachLane ? item.Parent?.OverrideColourApproach : null)
                    ?? (item is IExitLane ? item.Parent?.OverrideColourExit : null);
                line.Stroke = colour.HasValue ? new SolidColorBrush(colour.Value) : (item is SiteLane ? Brushes.DimGray : Brushes.Silver);
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            UpdateHighlighting();
            return base.MeasureOverride(constraint);
        }

        public void Dispose()
        {
            Children.Clear();
            _itemLines.Clear();
            SiteLegs.Clear();
            LegItemClicked = null;
        }

        private static SiteLegItem CreateItem(object legItem, enumSILegItemTypes type, bool isLane, bool isApproach)
        {
            if (!isLane)
                return new SiteLegItem(legItem, type);
            return isApproach ? new SiteApproachLane(legItem, type) : new SiteExitLane(legItem, type);
        }

        private void Build(bool showLegNames, Outputset outputset)
        {
            if (Site is Data.Site dataSite)
            {
                DriveOnLeft = dataSite.Driveonleft;
                foreach (Leg leg in dataSite.SortedLegs)
                {
                    var siteLeg = new SiteLeg(leg, leg.Orientation, DriveOnLeft, leg.LayoutAngle);
                    foreach (Leg_item legItem in leg.SortedLegItems)
                    {
                        // An approach lane is drawn as a Lane, the lanes the lane displays colour
                        // from their outputs; an exit lane (no lane output) keeps its own type.
                        bool isApproach = legItem.Lane != null && legItem.Lane.IsApproachLane;
                        SiteLegItem item = CreateItem(legItem, isApproach ? enumSILegItemTypes.Lane : legItem.Type, legItem.Lane != null, isApproach);
                        if (item is SiteLane lane && outputset != null)
                            lane.LaneOutput = outputset.Output_legs.SelectMany(l => l.Output_lanes).FirstOrDefault(ol => ol.Lane == legItem.Lane);
                        siteLeg.LegItems.Add(item);
                    }
                    SiteLegs.Add(siteLeg);
                }
            }
            else if (Site is Test.Mock.Site mockSite)
            {
                DriveOnLeft = mockSite.DriveOnLeft;
                foreach (Test.Mock.Leg leg in mockSite.Legs.OrderBy(l => l.Orientation))
                {
                    var siteLeg = new SiteLeg(leg, leg.Orientation, DriveOnLeft, leg.LayoutAngle);
                    foreach (Test.Mock.Leg_item legItem in leg.LegItems.OrderBy(i => i.Position))
                        siteLeg.LegItems.Add(CreateItem(legItem, legItem.Lane == null ? enumSILegItemTypes.Island : legItem.Lane.IsApproachLane ? enumSILegItemTypes.FullLengthApproach : enumSILegItemTypes.FullLengthExit, legItem.Lane != null, legItem.Lane != null && legItem.Lane.IsApproachLane));
                    SiteLegs.Add(siteLeg);
                }
            }

            double width = LaneWidth * Scale;
            double length = LegLength * Scale;
            var centre = new Point(0, 0);
            foreach (SiteLeg siteLeg in SiteLegs)
            {
                // Items run across the leg from its approach side to its exit side, centred on the
                // leg's axis.
                Vector across = siteLeg.UnitVectors.TowardsExit;
                double first = -(siteLeg.LegItems.Count - 1) / 2.0;
                for (int i = 0; i < siteLeg.LegItems.Count; i++)
                {
                    SiteLegItem item = siteLeg.LegItems[i];
                    Point axis = centre + (first + i) * width * across;
                    Point inner = axis + width * siteLeg.UnitVectors.Outwards;
                    Point outer = axis + length * siteLeg.UnitVectors.Outwards;
                    item.Parent = siteLeg;
                    // Segment ends evenly along the item from the stop line out.
                    item.SegmentEnds = Enumerable.Range(0, SegmentEndCount)
                        .Select(k => inner + (outer - inner) * k / (SegmentEndCount - 1))
                        .Select(p => new SegmentEnd(p, p + width * across))
                        .ToArray();
                    AddItemLine(item, inner, outer, width);
                }

                if (showLegNames)
                {
                    var label = new TextBlock { Text = siteLeg.Orientation.ToString(), FontSize = Math.Max(6.0, width) };
                    Point at = centre + (length + width) * siteLeg.UnitVectors.Outwards;
                    SetLeft(label, at.X);
                    SetTop(label, at.Y);
                    Children.Add(label);
                }
            }

            IEnumerable<Point> points = SiteLegs.SelectMany(l => l.LegItems).SelectMany(i => i.SegmentEnds).SelectMany(s => new[] { s.InnerPoint, s.OuterPoint });
            Rect bounds = points.Any() ? new Rect(points.First(), points.First()) : new Rect(0, 0, 0, 0);
            foreach (Point p in points)
                bounds.Union(p);
            bounds.Inflate(width, width);
            Bounds = bounds;

            // Shift the drawing so its bounds start at the origin of the canvas.
            RenderTransform = new TransformGroup { Children = { new TranslateTransform(-bounds.Left, -bounds.Top) } };
            Width = bounds.Width;
            Height = bounds.Height;
        }

        private void AddItemLine(SiteLegItem item, Point inner, Point outer, double width)
        {
            var line = new Line
            {
                X1 = inner.X,
                Y1 = inner.Y,
                X2 = outer.X,
                Y2 = outer.Y,
                Stroke = item is SiteLane ? Brushes.DimGray : Brushes.Silver,
                StrokeThickness = Math.Max(1.0, width * 0.8),
                Tag = item,
            };
            if (item.LegItem is Leg_item legItem)
                line.MouseLeftButtonDown += (s, e) => LegItemClicked?.Invoke(this, new LegItemClickedEventArgs(legItem));
            _itemLines.Add(line, item);
            Children.Add(line);
        }
    }
}
