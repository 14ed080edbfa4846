using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// One item across a leg at a position: a lane (approach or exit) or an island.
    /// </summary>
    public partial class Leg_item : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_item>
    {
        public Leg_item()
            : this(null)
        {
        }

        public Leg_item(AlroVex.SI.Entities.ProjectDB.Leg_item entity)
            : base(entity)
        {
        }

        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }

        internal Leg _Leg;

        /// <summary>
        /// Setting it links or unlinks the item from its leg only (the leg's item list is not
        /// changed): the geometry dialog unsets it on the items it takes off before it restores
        /// the legs' initial item lists.
        /// </summary>
        public Leg Leg
        {
            get { return _Leg; }
            set { _Leg = value; }
        }

        private HashSet<Lane> _Lanes;

        internal HashSet<Lane> Lanes
        {
            get { return LoadChildren(ref _Lanes, Entity.Lanes, e => new Lane(e) { _Leg_item = this }); }
        }

        private HashSet<Island> _Islands;

        internal HashSet<Island> Islands
        {
            get { return LoadChildren(ref _Islands, Entity.Islands, e => new Island(e) { _Leg_item = this }); }
        }

        public void AddLane(Lane lane)
        {
            lane._Leg_item = this;
            AddChild(Lanes, Entity.Lanes, lane, lane.Entity);
        }

        public void AddIsland(Island island)
        {
            island._Leg_item = this;
            AddChild(Islands, Entity.Islands, island, island.Entity);
        }

        /// <summary>
        /// The lane of the item (an item holds one lane or one island).
        /// </summary>
        public Lane Lane
        {
            get { return Lanes.FirstOrDefault(); }
        }

        public Island Island
        {
            get { return Islands.FirstOrDefault(); }
        }

        public bool IsLane
        {
            get { return Lane != null; }
        }

        public bool IsIsland
        {
            get { return Island != null; }
        }

        public Lane ApproachLane
        {
            get { Lane lane = Lane; return lane != null && lane.IsApproachLane ? lane : null; }
        }

        public Lane ExitLane
        {
            get { Lane lane = Lane; return lane != null && !lane.IsApproachLane ? lane : null; }
        }

        public enumSILegItemTypes Type
        {
            get
            {
                if (Lane != null)
                    return Lane.IsApproachLane ? enumSILegItemTypes.ApproachLane : enumSILegItemTypes.ExitLane;
                switch (Island == null ? enumSIIslandTypes.Strip : (enumSIIslandTypes)Island.Type)
                {
                    case enumSIIslandTypes.Triangular: return enumSILegItemTypes.TriangularIsland;
                    case enumSIIslandTypes.Seagull: return enumSILegItemTypes.SeagullIsland;
                    default: return enumSILegItemTypes.StripIsland;
                }
            }
        }

        /// <summary>
        /// The item next to this one towards the lower positions.
        /// </summary>
        public Leg_item LeftAdjacentLegItem
        {
            get { return Leg?.SortedLegItems.LastOrDefault(i => i.Position < Position); }
        }

        public Leg_item RightAdjacentLegItem
        {
            get { return Leg?.SortedLegItems.FirstOrDefault(i => i.Position > Position); }
        }

        /// <summary>
        /// The nearest item towards the lower positions that holds a lane (islands passed over).
        /// </summary>
        public Leg_item LeftAdjacentLaneLegItem
        {
            get { return Leg?.SortedLegItems.LastOrDefault(i => i.Position < Position && i.Lane != null); }
        }

        public Leg_item RightAdjacentLaneLegItem
        {
            get { return Leg?.SortedLegItems.FirstOrDefault(i => i.Position > Position && i.Lane != null); }
        }

        /// <summary>
        /// The place of the item among the lane items of its leg: enumLast_lane for the last lane
        /// as the lanes are listed (the lowest position when driving on the left, where the exit
        /// lane at position 0 is shown last; the highest otherwise), enumMax_lane for the lane at
        /// the highest position when that is another item; null for an island or any other lane.
        /// </summary>
        public enumLaneTypes? LaneCategory
        {
            get
            {
                if (Leg == null || Lane == null)
                    return null;
                var laneItems = Leg.SortedLegItems.Where(i => i.Lane != null).ToList();
                var lastLane = Leg.Site != null && Leg.Site.Driveonleft ? laneItems.First() : laneItems.Last();
                if (lastLane == this)
                    return enumLaneTypes.enumLast_lane;
                if (laneItems.Last() == this)
                    return enumLaneTypes.enumMax_lane;
                return null;
            }
        }

        /// <summary>
        /// From for the items traffic comes in on, To for the exit lanes.
        /// </summary>
        public enumSIDirections Direction
        {
            get { return ExitLane != null ? enumSIDirections.To : enumSIDirections.From; }
        }

        /// <summary>
        /// How the item is drawn in the lane selector: slip lanes by side, exclusive or shared, with
        /// or without a hatched separator; the strip island beside a slip lane; any other item plain.
        /// </summary>
        public enumSILegItemDisplayTypes DisplayType
        {
            get
            {
                Lane lane = ApproachLane;
                if (lane != null && lane.LaneApproach != null && lane.IsSlipLane)
                {
                    Lane_approach approach = lane.LaneApproach;
                    bool hatched = (approach.IsLeftSlip ? LeftAdjacentLegItem : RightAdjacentLegItem) is Leg_item beside && beside.IsIsland;
                    if (approach.IsLeftSlip)
                        return approach.IsSharedSlipLane
                            ? (hatched ? enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipLeft : enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipLeft)
                            : (hatched ? enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipLeft : enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipLeft);
                    return approach.IsSharedSlipLane
                        ? (hatched ? enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipRight : enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipRight)
                        : (hatched ? enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipRight : enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipRight);
                }
                if (IsIsland)
                {
                    if (LeftAdjacentLegItem?.ApproachLane is Lane left && left.IsSlipLane)
                        return enumSILegItemDisplayTypes.Island_StripSlipLeft;
                    if (RightAdjacentLegItem?.ApproachLane is Lane right && right.IsSlipLane)
                        return enumSILegItemDisplayTypes.Island_StripSlipRight;
                    return enumSILegItemDisplayTypes.Island;
                }
                return enumSILegItemDisplayTypes.Single;
            }
        }

        /// <summary>
        /// Drops the links other objects of the site hold to this item: lane movements into its
        /// lane and connections of its island.
        /// </summary>
        public void RemoveSecondParentReferences(Site site)
        {
            site = site ?? Leg?.Site;
            if (Lane != null)
                site?.RemoveLaneMovementsOf(Lane);
            Island?.RemoveConnections();
        }
    }
}
