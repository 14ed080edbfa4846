using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Graphics.Layout.Test.Mock
{
    // A site described only for its drawing, made by a dialog (or a test) before any site of the
    // project holds it. The layout stand-in draws the legs and their lanes and islands; the other
    // details handed in (names, units, markings, islands' shapes, roundabout data) are taken and
    // not kept, as the stand-in does not draw them.

    public class Site : ISite
    {
        public Site(string name, string intersectionId, bool driveOnLeft, enumSIUnits units, enumSIIntersectionTypes siteType, enumSISiteControlTypes siteControlType, IEnumerable<Leg> legs, SiteFolder siteFolder, bool hasRunningPedDiagonal, int option)
        {
            DriveOnLeft = driveOnLeft;
            Legs = legs.ToList();
        }

        public bool DriveOnLeft { get; }

        public List<Leg> Legs { get; }
    }

    public class Leg
    {
        public Leg(string name, enumSILegOrientations orientation, enumSIPedMovMainCrossingTypes pedMainCrossingType, IEnumerable<Leg_item> legItems, bool hasPedSlip, bool isFreewayAligned)
        {
            Name = name;
            Orientation = orientation;
            LegItems = legItems.ToList();
        }

        /// <summary>
        /// A leg of a roundabout.
        /// </summary>
        public Leg(string name, enumSILegOrientations orientation, enumSIPedMovMainCrossingTypes pedMainCrossingType, Leg_roundabout legRoundabout, IEnumerable<Leg_item> legItems, bool hasPedSlip, bool isMetered, bool isControlling)
            : this(name, orientation, pedMainCrossingType, legItems, hasPedSlip, false)
        {
            IsRoundaboutLeg = true;
        }

        internal bool IsRoundaboutLeg { get; }

        public string Name { get; }

        public enumSILegOrientations Orientation { get; }

        /// <summary>
        /// The lanes and islands across the leg, in order.
        /// </summary>
        public List<Leg_item> LegItems { get; }

        /// <summary>
        /// The layout angle of the leg in degrees, from the leg towards the centre (see SiteLeg).
        /// </summary>
        public double LayoutAngle { get; set; }
    }

    public class Leg_roundabout
    {
        public Leg_roundabout(int numCirculatingLanes, int? numDownstreamCirculatingLanes, float islandDiameter, bool circulatingTransitionLine, bool isTurboIsland)
        {
        }
    }

    /// <summary>
    /// A lane or an island across a leg.
    /// </summary>
    public class Leg_item
    {
        public Leg_item(Brush stroke, double strokeThickness, IEnumerable lanedisciplines, Lane lane, float position)
        {
            Lane = lane;
            Position = position;
        }

        private Leg_item(Lane lane)
        {
            Lane = lane;
        }

        /// <summary>
        /// The lane, or null for an island.
        /// </summary>
        public Lane Lane { get; }

        public float Position { get; set; }

        public static Leg_item FullLengthApproachLane(int laneNo, enumSILaneTypes type, enumSILaneControlTypes controlType, float width, Lane_approach laneApproach)
        {
            return new Leg_item(new Lane(width, laneNo, laneApproach));
        }

        /// <summary>
        /// An approach lane of two segments, the second short (continuous: it runs on as a lane).
        /// </summary>
        public static Leg_item ShortApproachLane(int laneNo, enumSILaneTypes type, enumSILaneControlTypes controlType, float width, bool isContinuous, int overflowMergeLane, Lane_approach laneApproach)
        {
            return new Leg_item(new Lane(width, laneNo, laneApproach));
        }

        public static Leg_item TwoSegmentApproachLane(int laneNo, enumSILaneTypes type, enumSILaneControlTypes controlType, float width, int overflowMergeLane1, int overflowMergeLane2, Lane_approach laneApproach)
        {
            return new Leg_item(new Lane(width, laneNo, laneApproach));
        }

        public static Leg_item FullLengthExitLane(int laneNo, float width)
        {
            return new Leg_item(new Lane(width, laneNo, null));
        }

        public static Leg_item ShortExitLane(int laneNo, float width, bool isContinuous, int overflowMergeLane)
        {
            return new Leg_item(new Lane(width, laneNo, null));
        }

        public static Leg_item TwoSegmentExitLane(int laneNo, float width, int overflowMergeLane1, int overflowMergeLane2)
        {
            return new Leg_item(new Lane(width, laneNo, null));
        }

        /// <summary>
        /// The island between the approach and the exit of a leg.
        /// </summary>
        public static Leg_item SplitterIsland(float widthBack, Brush color = null, enumSIFillStyles fillStyle = default)
        {
            return new Leg_item(null);
        }

        public static Leg_item StripIsland(float length, float widthFront, float widthBack, bool dashedStyle, Brush color, enumSIFillStyles fillStyle)
        {
            return new Leg_item(null);
        }
    }

    public class Lane
    {
        public Lane(float width, float offset, int laneno, bool drawlinemarking, int arrows, bool islocked, float lockpos)
        {
            Width = width;
            Laneno = laneno;
            // Lane 1 is an approach lane, 2 an exit lane.
            IsApproachLane = laneno == 1;
        }

        internal Lane(float width, int laneno, Lane_approach laneApproach)
        {
            Width = width;
            Laneno = laneno;
            LaneApproach = laneApproach;
            IsApproachLane = laneApproach != null;
        }

        public float Width { get; }

        /// <summary>
        /// Number of the lane among the approach (or exit) lanes of its leg.
        /// </summary>
        public int Laneno { get; set; }

        public bool IsApproachLane { get; }

        public Lane_approach LaneApproach { get; }
    }

    /// <summary>
    /// The movements an approach lane leads to.
    /// </summary>
    public class Lane_approach
    {
        public Lane_approach(bool isLeftSlip, bool isRightSlip, bool isSharedSlipLane, enumSILaneControlTypes slipControlType, enumSILegOrientations[] destinations)
        {
            Lane_approach_movements = destinations.Select(d => new Lane_approach_movement(d)).ToArray();
        }

        public Lane_approach_movement[] Lane_approach_movements { get; set; }
    }

    public class Lane_approach_movement
    {
        public Lane_approach_movement(enumSILegOrientations destination)
        {
            Destination = destination;
        }

        public enumSILegOrientations Destination { get; }
    }
}
