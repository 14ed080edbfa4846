using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Site.Interfaces
{
    /// <summary>
    /// A drawn lane that leads into the site.
    /// </summary>
    public interface IApproachLane
    {
    }

    /// <summary>
    /// A drawn lane that leads out of the site.
    /// </summary>
    public interface IExitLane
    {
    }
}

namespace AlroVex.SI.Graphics.Layout.Site
{
    using AlroVex.SI.Graphics.Layout.Site.Interfaces;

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

        /// <summary>
        /// The middle of the item across its width.
        /// </summary>
        public Point CentrePoint => Geometric.MidPoint(InnerPoint, OuterPoint);

        public double X => CentrePoint.X;

        public double Y => CentrePoint.Y;
    }

    /// <summary>
    /// A drawn lane or island of a leg, with the ends of its segments from the stop line out; as a
    /// SiteElement its element is the leg item.
    /// </summary>
    public class SiteLegItem : SiteElement
    {
        public SiteLegItem(object legItem, enumSILegItemTypes legItemType)
            : base(legItem)
        {
            LegItem = legItem;
            LegItemType = legItemType;
        }

        /// <summary>
        /// The leg item of the site this was drawn from.
        /// </summary>
        public object LegItem { get; }

        public enumSILegItemTypes LegItemType { get; }

        /// <summary>
        /// The leg the item is drawn in.
        /// </summary>
        public SiteLeg Parent { get; internal set; }

        /// <summary>
        /// Ends of the item's segments from the stop line out, along its length.
        /// </summary>
        public SegmentEnd[] SegmentEnds { get; internal set; } = new SegmentEnd[0];

        /// <summary>
        /// The colour to draw the item in instead of its own.
        /// </summary>
        public Color? OverrideColour { get; set; }
    }

    /// <summary>
    /// A drawn lane, approach or exit.
    /// </summary>
    public abstract class SiteLane : SiteLegItem
    {
        protected SiteLane(object legItem, enumSILegItemTypes legItemType)
            : base(legItem, legItemType)
        {
        }

        /// <summary>
        /// The lane of the site, where the drawing is of a project site.
        /// </summary>
        public Lane Lane => (LegItem as Leg_item)?.Lane;

        /// <summary>
        /// The lane's results, where the drawing shows an output set.
        /// </summary>
        public Output_lane LaneOutput { get; internal set; }

        /// <summary>
        /// The lane is shorter than the leg.
        /// </summary>
        public bool IsShort => Lane != null && Lane.LaneConfiguration != enumSILaneConfigurations.SingleSegment;

        /// <summary>
        /// The legs the lane's movements go to.
        /// </summary>
        public List<enumSILegOrientations> Destinations
        {
            get
            {
                if (LegItem is Test.Mock.Leg_item mockItem)
                    return mockItem.Lane?.LaneApproach?.Lane_approach_movements.Select(m => m.Destination).ToList() ?? new List<enumSILegOrientations>();
                return Lane?.LaneApproach?.Lane_approach_movements.Select(m => m.Destination).ToList() ?? new List<enumSILegOrientations>();
            }
        }

        /// <summary>
        /// The lane before this one across the leg, of the same direction.
        /// </summary>
        public SiteLane PreviousLane => Neighbour(-1);

        /// <summary>
        /// The lane after this one across the leg, of the same direction.
        /// </summary>
        public SiteLane NextLane => Neighbour(1);

        private SiteLane Neighbour(int step)
        {
            List<SiteLane> lanes = Parent?.LegItems.OfType<SiteLane>().Where(l => l.GetType() == GetType()).ToList();
            int index = lanes?.IndexOf(this) ?? -1;
            return index < 0 || index + step < 0 || index + step >= lanes.Count ? null : lanes[index + step];
        }
    }

    public class SiteApproachLane : SiteLane, IApproachLane
    {
        public SiteApproachLane(object legItem, enumSILegItemTypes legItemType)
            : base(legItem, legItemType)
        {
        }
    }

    public class SiteExitLane : SiteLane, IExitLane
    {
        public SiteExitLane(object legItem, enumSILegItemTypes legItemType)
            : base(legItem, legItemType)
        {
        }
    }

    /// <summary>
    /// A drawn leg: its orientation, unit vectors and items from the centre of the road out. A leg
    /// runs out at its layout angle (as AngleVector takes it, as the Intersection dialog's rotate
    /// sets it to the leg angle plus 180); a leg whose layout angle is 0, not set, runs out at its
    /// orientation.
    /// </summary>
    public class SiteLeg
    {
        public SiteLeg(object leg, enumSILegOrientations orientation, bool driveOnLeft, double layoutAngle = 0.0)
        {
            Leg = leg;
            Orientation = orientation;
            UnitVectors = new UnitVectorSet(layoutAngle == 0.0 ? orientation.Angle() : layoutAngle, driveOnLeft);
        }

        public object Leg { get; }

        public enumSILegOrientations Orientation { get; }

        public UnitVectorSet UnitVectors { get; }

        public List<SiteLegItem> LegItems { get; } = new List<SiteLegItem>();

        public List<SiteLegItem> ApproachLegItems => LegItems.Where(i => i is IApproachLane).ToList();

        public List<SiteLegItem> ExitLegItems => LegItems.Where(i => i is IExitLane).ToList();

        /// <summary>
        /// The colour to draw the approach lanes in instead of their own.
        /// </summary>
        public Color? OverrideColourApproach { get; set; }

        /// <summary>
        /// The colour to draw the exit lanes in instead of their own.
        /// </summary>
        public Color? OverrideColourExit { get; set; }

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
