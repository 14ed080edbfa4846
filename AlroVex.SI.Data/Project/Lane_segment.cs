using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A segment along a lane: its length, display ID and colour, and where short lane traffic
    /// overflows to.
    /// </summary>
    public partial class Lane_segment : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_segment>
    {
        public Lane_segment()
            : this(null)
        {
        }

        public Lane_segment(AlroVex.SI.Entities.ProjectDB.Lane_segment entity)
            : base(entity)
        {
        }

        public int Segment_no { get => Entity.Segment_no; set => Set(Entity.Segment_no, value, v => Entity.Segment_no = v, nameof(Segment_no)); }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public float Length { get => Entity.Length; set => Set(Entity.Length, value, v => Entity.Length = v, nameof(Length)); }
        public string Display_id { get => Entity.Display_id; set => Set(Entity.Display_id, value, v => Entity.Display_id = v, nameof(Display_id)); }
        public int Colour { get => Entity.Colour; set => Set(Entity.Colour, value, v => Entity.Colour = v, nameof(Colour)); }
        public int Fill_style { get => Entity.Fill_style; set => Set(Entity.Fill_style, value, v => Entity.Fill_style = v, nameof(Fill_style)); }
        public int Overflow_merge_lane_num_1 { get => Entity.Overflow_merge_lane_num_1; set => Set(Entity.Overflow_merge_lane_num_1, value, v => Entity.Overflow_merge_lane_num_1 = v, nameof(Overflow_merge_lane_num_1)); }

        /// <summary>
        /// The merge lane number as shown, from 1 (the input comparison compares it).
        /// </summary>
        public string String_Overflow_merge_lane_num_1
        {
            get { return (Overflow_merge_lane_num_1 + 1).ToString(); }
        }

        internal Lane _Lane;

        public Lane Lane
        {
            get { return _Lane; }
        }

        private HashSet<Lane_segment_mc> _Lane_segment_mcs;

        internal HashSet<Lane_segment_mc> Lane_segment_mcs
        {
            get { return LoadChildren(ref _Lane_segment_mcs, Entity.Lane_segment_mcs, e => new Lane_segment_mc(e) { _Lane_segment = this }); }
        }

        public IEnumerable<Lane_segment_mc> CurrentVersionLaneSegmentMCs
        {
            get { return Lane_segment_mcs.Where(m => SIProjectDB.IsCurrentVersionMC(m.MC_class)).ToList(); }
        }

        public IEnumerable<Lane_segment_mc> SortedLaneSegmentMCs
        {
            get { return CurrentVersionLaneSegmentMCs.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The class records of the classes the site includes.
        /// </summary>
        public IEnumerable<Lane_segment_mc> SortedIncludedLaneSegmentMCs
        {
            get { return SortedLaneSegmentMCs.Where(m => m.Movement_class != null && m.Movement_class.Is_included).ToList(); }
        }

        /// <summary>
        /// True when the lane's configuration has this segment: segment 0 for a full length lane,
        /// segments 1 and 2 for a lane of two segments, segment 1 for a short lane.
        /// </summary>
        public bool Exists
        {
            get
            {
                if (Lane == null)
                    return true;
                if (Segment_no == 0)
                    return !Lane.isShortOrSegmented;
                if (Segment_no == 1)
                    return Lane.isShortOrSegmented;
                return Lane.Configuration == Lane.Lane_configuration.TWO_SEGMENT || Lane.Configuration == Lane.Lane_configuration.TWO_SEGMENT_CONTINUOUS;
            }
        }

        /// <summary>
        /// The side to which the segment's traffic merges or diverges.
        /// </summary>
        public enumSIOverflowDirections MergeDivergeDirection
        {
            get { return (enumSIOverflowDirections)Entity.Diverge_direction; }
            set { Set(Entity.Diverge_direction, (int)value, v => Entity.Diverge_direction = v, nameof(MergeDivergeDirection)); }
        }
    }
}
