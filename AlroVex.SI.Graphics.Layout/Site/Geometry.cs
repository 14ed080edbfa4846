using System.Collections.Generic;
using System.Windows;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site
{
    /// <summary>
    /// Where a drawn leg item begins or ends a segment: the point on its side nearer the centre
    /// line of the leg and the point on its far side.
    /// </summary>
    public struct SegmentEnd
    {
        public SegmentEnd(Point innerPoint, Point outerPoint)
        {
            InnerPoint = innerPoint;
            OuterPoint = outerPoint;
        }

        public Point InnerPoint { get; set; }

        public Point OuterPoint { get; set; }
    }

    /// <summary>
    /// A drawn lane or island of a leg, with the ends of its segments from the stop line out.
    /// </summary>
    public class SiteLegItem
    {
        public SiteLegItem(object legItem, enumSILegItemTypes legItemType)
        {
            LegItem = legItem;
            LegItemType = legItemType;
        }

        /// <summary>
        /// The leg item of the site this was drawn from.
        /// </summary>
        public object LegItem { get; }

        public enumSILegItemTypes LegItemType { get; }

        public List<SegmentEnd> SegmentEnds { get; } = new List<SegmentEnd>();
    }

    public class SiteLane : SiteLegItem
    {
        public SiteLane(object legItem, enumSILegItemTypes legItemType)
            : base(legItem, legItemType)
        {
        }
    }

    /// <summary>
    /// A drawn leg: its orientation, unit vectors and items from the centre of the road out.
    /// </summary>
    public class SiteLeg
    {
        public SiteLeg(object leg, enumSILegOrientations orientation, bool driveOnLeft)
        {
            Leg = leg;
            Orientation = orientation;
            UnitVectors = new UnitVectorSet(orientation.Angle(), driveOnLeft);
        }

        public object Leg { get; }

        public enumSILegOrientations Orientation { get; }

        public UnitVectorSet UnitVectors { get; }

        public List<SiteLegItem> LegItems { get; } = new List<SiteLegItem>();

        /// <summary>
        /// The item in the middle of the leg's items.
        /// </summary>
        public SiteLegItem CentreLegItem => LegItems.Count == 0 ? null : LegItems[LegItems.Count / 2];

        /// <summary>
        /// A leg can be drawn when it has at least one item.
        /// </summary>
        public bool IsValid(ref string reason)
        {
            if (LegItems.Count > 0)
                return true;
            reason = string.Format("The {0} leg has no lanes.", Orientation);
            return false;
        }
    }

    /// <summary>
    /// Plane geometry used in drawing layouts.
    /// </summary>
    public static class Geometric
    {
        public static Point MidPoint(Point p1, Point p2)
        {
            return new Point((p1.X + p2.X) / 2.0, (p1.Y + p2.Y) / 2.0);
        }

        /// <summary>
        /// The point where the line through a1 and a2 meets the line through b1 and b2; for
        /// parallel lines, a2.
        /// </summary>
        public static Point LinesIntersect(Point a1, Point a2, Point b1, Point b2)
        {
            Vector da = a2 - a1;
            Vector db = b2 - b1;
            double denominator = Vector.CrossProduct(da, db);
            if (System.Math.Abs(denominator) < 1e-12)
                return a2;
            double t = Vector.CrossProduct(b1 - a1, db) / denominator;
            return a1 + t * da;
        }
    }
}
