using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A lane of a leg: an approach lane (with its approach data and the movements it serves) or an
    /// exit lane, made of one to three segments along its length.
    /// </summary>
    public partial class Lane : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane>
    {
        public Lane()
            : this(null)
        {
        }

        public Lane(AlroVex.SI.Entities.ProjectDB.Lane entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The values of Configuration: a full length lane, a lane of two segments (continuous or
        /// not) and a short lane.
        /// </summary>
        public static class Lane_configuration
        {
            public const int DEFAULT = 0;
            public const int APPR = 1;
            public const int TWO_SEGMENT = 2;
            public const int TWO_SEGMENT_CONTINUOUS = 3;
            public const int SHORT = 4;
        }

        /// <summary>
        /// The values of Lane_approach.Shortlane_capacity_option.
        /// </summary>
        public static class Shortlane_capacity_option_number
        {
            public const int NOT_APPLICABLE = 0;
            public const int PROGRAM = 1;
            public const int USER = 2;
        }

        /// <summary>
        /// The values of Type: a normal lane, a bypass (continuous) lane, a slip lane and a
        /// low-angle slip lane.
        /// </summary>
        internal const int TypeNormal = 0, TypeBypass = 1, TypeSlip = 2, TypeLowAngleSlip = 3;

        /// <summary>
        /// The Control_type of a lane that flows on without stopping.
        /// </summary>
        internal const int ContinuousControlType = 4;

        internal const float DefaultWidth = 3.5f;

        public int Laneno { get => Entity.Laneno; set => Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        public int Configuration { get => Entity.Configuration; set => Set(Entity.Configuration, value, v => Entity.Configuration = v, nameof(Configuration)); }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public int Control_type { get => Entity.Control_type; set => Set(Entity.Control_type, value, v => Entity.Control_type = v, nameof(Control_type)); }
        public float Width { get => Entity.Width; set => Set(Entity.Width, value, v => Entity.Width = v, nameof(Width)); }
        public float Grade { get => Entity.Grade; set => Set(Entity.Grade, value, v => Entity.Grade = v, nameof(Grade)); }

        internal Leg_item _Leg_item;

        public Leg_item Leg_item
        {
            get { return _Leg_item; }
        }

        public Leg Leg
        {
            get { return _Leg_item?.Leg; }
        }

        #region Children

        private HashSet<Lane_approach> _Lane_approaches;

        public HashSet<Lane_approach> Lane_approaches
        {
            get { return LoadChildren(ref _Lane_approaches, Entity.Lane_approaches, e => new Lane_approach(e) { _Lane = this }); }
        }

        private HashSet<Lane_exit> _Lane_exits;

        internal HashSet<Lane_exit> Lane_exits
        {
            get { return LoadChildren(ref _Lane_exits, Entity.Lane_exits, e => new Lane_exit(e) { _Lane = this }); }
        }

        private HashSet<Lane_segment> _Lane_segments;

        public HashSet<Lane_segment> Lane_segments
        {
            get { return LoadChildren(ref _Lane_segments, Entity.Lane_segments, e => new Lane_segment(e) { _Lane = this }); }
        }

        private HashSet<Lane_movement> _Lane_movements_as_SourceLane;

        public HashSet<Lane_movement> Lane_movements_as_SourceLane
        {
            get { return LoadChildren(ref _Lane_movements_as_SourceLane, Entity.Lane_movements_as_SourceLane, e => new Lane_movement(e) { _SourceLane = this }); }
        }

        internal void AddLane_approach(Lane_approach approach)
        {
            approach._Lane = this;
            AddChild(Lane_approaches, Entity.Lane_approaches, approach, approach.Entity);
        }

        internal void AddLane_exit(Lane_exit exit)
        {
            exit._Lane = this;
            AddChild(Lane_exits, Entity.Lane_exits, exit, exit.Entity);
        }

        internal void AddLane_segment(Lane_segment segment)
        {
            segment._Lane = this;
            AddChild(Lane_segments, Entity.Lane_segments, segment, segment.Entity);
        }

        public void AddLane_movement(Lane_movement movement)
        {
            movement._SourceLane = this;
            AddChild(Lane_movements_as_SourceLane, Entity.Lane_movements_as_SourceLane, movement, movement.Entity);
        }

        internal void RemoveLane_movement(Lane_movement movement)
        {
            RemoveChild(Lane_movements_as_SourceLane, Entity.Lane_movements_as_SourceLane, movement, movement.Entity);
        }

        /// <summary>
        /// True while the lane is on its leg (a dialog may take it off for a time).
        /// </summary>
        public bool Exists
        {
            get { return Leg != null && Leg.Leg_items.Contains(Leg_item); }
        }

        /// <summary>
        /// True when the approach lane serves the movement's destination.
        /// </summary>
        public bool HasDestinationInMovement(Movement_vehicle_od movement)
        {
            return LaneApproach != null && LaneApproach.Lane_approach_movements.Any(m => m.Destination == movement.Destination && m.AnyMCExists);
        }

        /// <summary>
        /// The approach lanes of the leg to the left (lower positions) and to the right of this lane.
        /// </summary>
        public IEnumerable<Lane> ApproachLanesOnLeft
        {
            get { return Leg == null ? Enumerable.Empty<Lane>() : Leg.SortedApproachLanes.Where(l => l.Leg_item.Position < Leg_item.Position).ToList(); }
        }

        public IEnumerable<Lane> ApproachLanesOnRight
        {
            get { return Leg == null ? Enumerable.Empty<Lane>() : Leg.SortedApproachLanes.Where(l => l.Leg_item.Position > Leg_item.Position).ToList(); }
        }

        /// <summary>
        /// The other lanes on the lane's side of the leg (approach lanes of an approach lane, exit
        /// lanes of an exit lane): the lanes its short segment can overflow or merge into.
        /// </summary>
        public IEnumerable<Lane> MergeLanes
        {
            get { return Leg == null ? Enumerable.Empty<Lane>() : (IsApproachLane ? Leg.SortedApproachLanes : Leg.SortedExitLanes).Where(l => l != this).ToList(); }
        }

        public Lane_approach LaneApproach
        {
            get { return Lane_approaches.FirstOrDefault(); }
        }

        public Lane_exit LaneExit
        {
            get { return Lane_exits.FirstOrDefault(); }
        }

        private Lane_segment Segment(int number)
        {
            Lane_segment segment = Lane_segments.FirstOrDefault(s => s.Segment_no == number);
            if (segment == null)
            {
                segment = new Lane_segment { Segment_no = number };
                AddLane_segment(segment);
            }
            return segment;
        }

        /// <summary>
        /// The segment of a full length lane.
        /// </summary>
        public Lane_segment Segment0
        {
            get { return Segment(0); }
        }

        /// <summary>
        /// The first (downstream) segment of a lane of two segments or of a short lane.
        /// </summary>
        public Lane_segment Segment1
        {
            get { return Segment(1); }
        }

        /// <summary>
        /// The second (upstream) segment.
        /// </summary>
        public Lane_segment Segment2
        {
            get { return Segment(2); }
        }

        #endregion

        #region Kind of lane

        public bool IsApproachLane
        {
            get { return Lane_approaches.Any(); }
        }

        public bool IsExitLane
        {
            get { return !IsApproachLane; }
        }

        public bool IsSlipLane
        {
            get { return Type == TypeSlip || Type == TypeLowAngleSlip; }
        }

        public bool IsShortLane
        {
            get { return Configuration == Lane_configuration.SHORT; }
        }

        public bool isShortOrSegmented
        {
            get { return Configuration != Lane_configuration.APPR && Configuration != Lane_configuration.DEFAULT; }
        }

        /// <summary>
        /// True for an approach lane that a short lane (or a lane of two segments) of the approach
        /// overflows into: the lane whose display number is one past the other lane's
        /// Overflow_merge_lane_num_1.
        /// </summary>
        public bool IsOverflowLane
        {
            get { return IsApproachLane && Leg != null && IsOverflowLaneOf(Leg.ApproachLanes); }
        }

        /// <summary>
        /// True for an exit lane that a short exit lane of the leg overflows into.
        /// </summary>
        public bool IsExitOverflowLane
        {
            get { return IsExitLane && Leg != null && IsOverflowLaneOf(Leg.ExitLanes); }
        }

        private bool IsOverflowLaneOf(IEnumerable<Lane> lanes)
        {
            return lanes.Any(l => l != this && l.isShortOrSegmented && l.Segment1 != null && l.Segment1.Overflow_merge_lane_num_1 + 1 == Laneno_ForDisplay);
        }

        /// <summary>
        /// True for a low angle slip lane whose destination leg has a short exit lane.
        /// </summary>
        public bool LowAngleSlipLaneHasExitShortLane
        {
            get
            {
                enumSILegOrientations? destination = LaneApproach?.LowAngleSlipDestination;
                return destination != null && Leg?.Site != null && Leg.Site.Legs.Any(l => l.Orientation == destination && l.hasExitShortLane);
            }
        }

        /// <summary>
        /// An exit lane that approach traffic uses against the flow (a contraflow bus lane): an exit
        /// lane of the bypass type.
        /// </summary>
        public bool IsContraflowLane
        {
            get { return IsExitLane && Type == TypeBypass; }
        }

        public enumSILaneConfigurations LaneConfiguration
        {
            get
            {
                switch (Configuration)
                {
                    case Lane_configuration.TWO_SEGMENT: return enumSILaneConfigurations.TwoSegment;
                    case Lane_configuration.TWO_SEGMENT_CONTINUOUS: return enumSILaneConfigurations.TwoSegmentContinuous;
                    case Lane_configuration.SHORT: return enumSILaneConfigurations.Short;
                    default: return IsSlipLane ? enumSILaneConfigurations.Slip : enumSILaneConfigurations.Normal;
                }
            }
        }

        /// <summary>
        /// The length of the lane: the sum of its segments for a segmented lane, else the length of
        /// its single segment.
        /// </summary>
        public float Length
        {
            get { return isShortOrSegmented ? Lane_segments.Where(s => s.Segment_no > 0).Sum(s => s.Length) : Segment0.Length; }
        }

        /// <summary>
        /// The lane number as the displays count lanes (from 1).
        /// </summary>
        public int Laneno_ForDisplay
        {
            get { return Laneno + 1; }
        }

        public string Laneno_ForDisplay_Str
        {
            get { return Laneno_ForDisplay.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public int LaneNumber
        {
            get { return Laneno + 1; }
        }

        /// <summary>
        /// The place of the lane (from 1) among the approach or the exit lanes of its leg.
        /// </summary>
        public int SortedLaneNumber
        {
            get
            {
                if (Leg == null)
                    return Laneno + 1;
                return (IsApproachLane ? Leg.SortedApproachLanes : Leg.SortedExitLanes).ToList().IndexOf(this) + 1;
            }
        }

        #endregion

        #region Making lanes

        private static Lane NewLane(float width, int configuration)
        {
            var lane = new Lane { Width = width, Configuration = configuration, Type = TypeNormal };
            for (int number = 0; number <= 2; number++)
                lane.AddLane_segment(new Lane_segment { Segment_no = number, Length = number == 0 ? 500 : 0 });
            return lane;
        }

        /// <summary>
        /// A lane of the leg made from the model's lane (grade, curved lane type) as the old project
        /// conversion makes it, leg by leg: an approach lane (the approach given, else the model's,
        /// with a movement to each orientation a leg of the site can have, the legs not made yet
        /// among them) or an exit lane (the model's exit data), numbered laneno. This model keeps one width a lane: the width given; the midblock width is not kept.
        /// </summary>
        public Lane(Model_lane modelLane, float width, float midblockWidth, Lane_approach approach, bool isApproachLane, int laneno, Leg leg)
            : this()
        {
            Width = width;
            Configuration = Lane_configuration.APPR;
            Type = TypeNormal;
            Laneno = laneno;
            if (modelLane != null)
            {
                Grade = modelLane.Grade;
                Entity.Curved_lane_type = modelLane.Curved_lane_type;
            }
            for (int number = 0; number <= 2; number++)
                AddLane_segment(new Lane_segment { Segment_no = number, Length = number == 0 ? 500 : 0 });
            Model model = modelLane?.Model ?? leg?.Site?.Model;
            if (!isApproachLane)
            {
                AddLane_exit(Lane_exit.FromModel(model));
                return;
            }
            approach ??= Lane_approach.FromModel(model);
            AddLane_approach(approach);
            for (var destination = enumSILegOrientations.North; destination <= enumSILegOrientations.NorthWest; destination++)
            {
                if (approach.Lane_approach_movements.Any(m => m.Destination == destination))
                    continue;
                var movement = new Lane_approach_movement { Destination = destination };
                approach.AddLane_approach_movement(movement);
                foreach (Movement_class mc in leg?.Site?.Movement_classes ?? Enumerable.Empty<Movement_class>())
                    movement.AddLane_approach_movement_mc(new Lane_approach_movement_mc { Movement_class = mc, Exists = false });
            }
        }

        /// <summary>
        /// Whether the overflow and merge data of the lane's exit are set from the lane's other
        /// values as they change; the old project conversion switches it off while it copies a
        /// lane's own values in.
        /// </summary>
        public bool IsAutoSetOverflowMergeDataEnabled { get; set; } = true;

        internal static Lane NewApproachLane(float width, Model model)
        {
            Lane lane = NewLane(width, Lane_configuration.APPR);
            lane.AddLane_approach(Lane_approach.FromModel(model));
            return lane;
        }

        internal static Lane NewExitLane(float width, Model model)
        {
            Lane lane = NewLane(width, Lane_configuration.APPR);
            lane.AddLane_exit(Lane_exit.FromModel(model));
            return lane;
        }

        /// <summary>
        /// A copy of the lane with its segments and its approach or exit data; the lane movements
        /// are not copied.
        /// </summary>
        internal Lane CloneLane()
        {
            return new Lane(RecordCloner.Clone(Entity, new[] { nameof(Entity.Lane_movements_as_SourceLane), nameof(Entity.Lane_movements_as_DestinationLane), nameof(Entity.Islands) }));
        }

        #endregion
    }
}
