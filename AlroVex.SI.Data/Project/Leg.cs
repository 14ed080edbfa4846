using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A leg of a site: the road arm at one orientation, with its leg items (lanes and islands) laid
    /// out across it by position.
    /// </summary>
    public partial class Leg : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg>
    {
        public Leg()
            : this(null)
        {
        }

        public Leg(AlroVex.SI.Entities.ProjectDB.Leg entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new leg with the model's leg defaults for a site of the given control type.
        /// </summary>
        public Leg(Model_leg modelLeg, enumSISiteControlTypes sitecontroltype)
            : this(null)
        {
            if (modelLeg != null)
                ObjectReflector.CopySIDataClassToClass(modelLeg, this, false, new string[] { "Leg_id", "Site_id", "Name", "Orientation" });
            Approach_control = sitecontroltype == enumSISiteControlTypes.Signalised ? 0 : Approach_control;
        }

        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public enumSILegOrientations Orientation { get => (enumSILegOrientations)Entity.Orientation; set => Set(Entity.Orientation, (int)value, v => Entity.Orientation = v, nameof(Orientation)); }
        public int Approach_control { get => Entity.Approach_control; set => Set(Entity.Approach_control, value, v => Entity.Approach_control = v, nameof(Approach_control)); }
        public float Approach_distance { get => Entity.Approach_distance; set => Set(Entity.Approach_distance, value, v => Entity.Approach_distance = v, nameof(Approach_distance)); }
        public float Area_type_factor { get => Entity.Area_type_factor; set => Set(Entity.Area_type_factor, value, v => Entity.Area_type_factor = v, nameof(Area_type_factor)); }
        public float Exit_distance { get => Entity.Exit_distance; set => Set(Entity.Exit_distance, value, v => Entity.Exit_distance = v, nameof(Exit_distance)); }
        public bool Exit_distance_user { get => Entity.Exit_distance_user; set => Set(Entity.Exit_distance_user, value, v => Entity.Exit_distance_user = v, nameof(Exit_distance_user)); }
        public float Extra_bunching { get => Entity.Extra_bunching; set => Set(Entity.Extra_bunching, value, v => Entity.Extra_bunching = v, nameof(Extra_bunching)); }
        public bool Extra_bunching_user { get => Entity.Extra_bunching_user; set => Set(Entity.Extra_bunching_user, value, v => Entity.Extra_bunching_user = v, nameof(Extra_bunching_user)); }
        public float Extra_bunching_nw { get => Entity.Extra_bunching_nw; set => Set(Entity.Extra_bunching_nw, value, v => Entity.Extra_bunching_nw = v, nameof(Extra_bunching_nw)); }
        public bool Extra_bunching_nw_user { get => Entity.Extra_bunching_nw_user; set => Set(Entity.Extra_bunching_nw_user, value, v => Entity.Extra_bunching_nw_user = v, nameof(Extra_bunching_nw_user)); }
        public bool Is_uturn_before_intersection { get => Entity.Is_uturn_before_intersection; set => Set(Entity.Is_uturn_before_intersection, value, v => Entity.Is_uturn_before_intersection = v, nameof(Is_uturn_before_intersection)); }
        public int LegGeometry { get => Entity.LegGeometry; set => Set(Entity.LegGeometry, value, v => Entity.LegGeometry = v, nameof(LegGeometry)); }
        /// <summary>
        /// The direction the leg is laid out in from the centre of the site in degrees, as Angle
        /// counts (the Intersection dialog's rotate sets it to Angle plus 180); 0 is not set (the
        /// leg is drawn at its orientation). It is stored as before, from the leg to the centre,
        /// east 0 and north 90 (90 more), so saved projects and templates open as they showed.
        /// </summary>
        public double LayoutAngle
        {
            get { return Entity.LayoutAngle == 0.0 ? 0.0 : Entity.LayoutAngle > 90.0 ? Entity.LayoutAngle - 90.0 : Entity.LayoutAngle + 270.0; }
            set { Set(Entity.LayoutAngle, value == 0.0 ? 0.0 : value > 270.0 ? value - 270.0 : value + 90.0, v => Entity.LayoutAngle = v, nameof(LayoutAngle)); }
        }
        public bool Exit_start_point_user { get => Entity.Exit_start_point_user; set => Set(Entity.Exit_start_point_user, value, v => Entity.Exit_start_point_user = v, nameof(Exit_start_point_user)); }
        public bool Exit_end_point_user { get => Entity.Exit_end_point_user; set => Set(Entity.Exit_end_point_user, value, v => Entity.Exit_end_point_user = v, nameof(Exit_end_point_user)); }

        internal Site _Site;

        /// <summary>
        /// The site of the leg; setting it moves the leg to that site, null takes it off its site.
        /// </summary>
        public Site Site
        {
            get { return _Site; }
            set
            {
                if (value == _Site)
                    return;
                _Site?.DetachLeg(this);
                value?.AddLeg(this);
            }
        }

        /// <summary>
        /// The stored ID of the leg.
        /// </summary>
        public int Id
        {
            get { return Entity.Leg_id; }
        }

        public string Leg_UUID
        {
            get { return string.Format("{0}:{1}", Site?.Site_id ?? 0, (int)Orientation); }
        }

        public int LegObjID
        {
            get { return (int)Orientation; }
        }

        public int LegLanesNum
        {
            get { return LegGeometry; }
        }

        #region Map points

        /// <summary>
        /// A point of the leg; a leg without it gets an empty point (not defined) the first time it
        /// is asked for.
        /// </summary>
        private static MapCoordinate GetPoint(AlroVex.SI.Entities.ProjectDB.MapCoordinate entity, ref MapCoordinate point)
        {
            if (point == null || point.Entity != entity)
                point = new MapCoordinate(entity);
            return point;
        }

        private MapCoordinate _Approach_start_point, _Approach_end_point, _Exit_start_point, _Exit_end_point;

        public MapCoordinate Approach_start_point
        {
            get { return GetPoint(Entity.Approach_start_point ??= new AlroVex.SI.Entities.ProjectDB.MapCoordinate(), ref _Approach_start_point); }
            set { Set(Entity.Approach_start_point, value?.Entity, v => { Entity.Approach_start_point = v; _Approach_start_point = value; }, nameof(Approach_start_point)); }
        }

        public MapCoordinate Approach_end_point
        {
            get { return GetPoint(Entity.Approach_end_point ??= new AlroVex.SI.Entities.ProjectDB.MapCoordinate(), ref _Approach_end_point); }
            set { Set(Entity.Approach_end_point, value?.Entity, v => { Entity.Approach_end_point = v; _Approach_end_point = value; }, nameof(Approach_end_point)); }
        }

        public MapCoordinate Exit_start_point
        {
            get { return GetPoint(Entity.Exit_start_point ??= new AlroVex.SI.Entities.ProjectDB.MapCoordinate(), ref _Exit_start_point); }
            set { Set(Entity.Exit_start_point, value?.Entity, v => { Entity.Exit_start_point = v; _Exit_start_point = value; }, nameof(Exit_start_point)); }
        }

        public MapCoordinate Exit_end_point
        {
            get { return GetPoint(Entity.Exit_end_point ??= new AlroVex.SI.Entities.ProjectDB.MapCoordinate(), ref _Exit_end_point); }
            set { Set(Entity.Exit_end_point, value?.Entity, v => { Entity.Exit_end_point = v; _Exit_end_point = value; }, nameof(Exit_end_point)); }
        }

        #endregion

        #region Orientation

        /// <summary>
        /// The direction from the leg into the centre of the site in degrees, as AngleVector takes
        /// it (0 down the screen, 90 east, 180 north): north leg 0, east -90, south 180, west 90.
        /// The network layouts' links leave and enter a leg at this angle plus 180.
        /// </summary>
        public double Angle
        {
            get { return InwardAngle(Orientation); }
        }

        internal static double InwardAngle(enumSILegOrientations orientation)
        {
            return 180.0 - 45.0 * (((int)orientation + 4) % 8);
        }

        internal static double OrientationAngle(enumSILegOrientations orientation)
        {
            switch (orientation)
            {
                case enumSILegOrientations.East: return 0;
                case enumSILegOrientations.NorthEast: return 45;
                case enumSILegOrientations.North: return 90;
                case enumSILegOrientations.NorthWest: return 135;
                case enumSILegOrientations.West: return 180;
                case enumSILegOrientations.SouthWest: return -135;
                case enumSILegOrientations.South: return -90;
                case enumSILegOrientations.SouthEast: return -45;
                default: return 0;
            }
        }

        /// <summary>
        /// The orientation nearest to the angle (in degrees, east 0, counter-clockwise).
        /// </summary>
        internal static enumSILegOrientations OrientationAt(double angle)
        {
            int step = (int)Math.Round(angle / 45.0);
            step = ((step % 8) + 8) % 8;
            enumSILegOrientations[] byStep =
            {
                enumSILegOrientations.East, enumSILegOrientations.NorthEast, enumSILegOrientations.North, enumSILegOrientations.NorthWest,
                enumSILegOrientations.West, enumSILegOrientations.SouthWest, enumSILegOrientations.South, enumSILegOrientations.SouthEast
            };
            return byStep[step];
        }

        /// <summary>
        /// The full name of the orientation ("North", "South East").
        /// </summary>
        public string OrientationName
        {
            get { return OrientationFullName(Orientation); }
        }

        internal static string OrientationFullName(enumSILegOrientations orientation)
        {
            switch (orientation)
            {
                case enumSILegOrientations.NorthEast: return "North East";
                case enumSILegOrientations.NorthWest: return "North West";
                case enumSILegOrientations.SouthEast: return "South East";
                case enumSILegOrientations.SouthWest: return "South West";
                default: return orientation.ToString();
            }
        }

        /// <summary>
        /// The short name of the orientation ("N", "SE").
        /// </summary>
        public string OrientationShortName
        {
            get { return new string(OrientationName.Split(' ').Select(w => w[0]).ToArray()); }
        }

        /// <summary>
        /// The next existing leg clockwise round the site.
        /// </summary>
        public Leg NextLeg
        {
            get { return Neighbour(-1); }
        }

        /// <summary>
        /// The next existing leg anti-clockwise round the site.
        /// </summary>
        public Leg PreviousLeg
        {
            get { return Neighbour(1); }
        }

        private Leg Neighbour(int direction)
        {
            if (Site == null)
                return null;
            return Site.Legs.Where(l => l != this)
                .OrderBy(l => ((direction * (l.Angle - Angle)) % 360 + 360) % 360)
                .FirstOrDefault();
        }

        public bool IsFreewayAlignedLeg
        {
            get { return Site != null && Site.CheckFreewayAligned(Orientation); }
        }

        #endregion

        #region Leg items

        private HashSet<Leg_item> _Leg_items;

        public HashSet<Leg_item> Leg_items
        {
            get { return LoadChildren(ref _Leg_items, Entity.Leg_items, e => new Leg_item(e) { _Leg = this }); }
        }

        public void AddLeg_item(Leg_item item)
        {
            item._Leg?.RemoveLeg_item(item);
            item._Leg = this;
            AddChild(Leg_items, Entity.Leg_items, item, item.Entity);
            UpdateLegGeometry();
        }

        internal void RemoveLeg_item(Leg_item item)
        {
            RemoveChild(Leg_items, Entity.Leg_items, item, item.Entity);
            item._Leg = null;
        }

        public IEnumerable<Leg_item> SortedLegItems
        {
            get { return Leg_items.OrderBy(i => i.Position).ToList(); }
        }

        /// <summary>
        /// The leg item selected in the geometry dialog.
        /// </summary>
        public Leg_item CurrentLegItem
        {
            get { return _CurrentLegItem; }
            set
            {
                if (_CurrentLegItem == value)
                    return;
                _CurrentLegItem = value;
                SendPropertyChanged(nameof(CurrentLegItem));
            }
        }

        private Leg_item _CurrentLegItem;

        /// <summary>
        /// Moves the selection from an island to the nearest lane of the leg.
        /// </summary>
        public void ChangeCurrentLegItemToLane()
        {
            if (CurrentLegItem != null && CurrentLegItem.IsLane)
                return;
            int position = CurrentLegItem?.Position ?? 0;
            CurrentLegItem = SortedLegItems.Where(i => i.IsLane).OrderBy(i => Math.Abs(i.Position - position)).FirstOrDefault();
        }

        public IEnumerable<Island> Islands
        {
            get { return Leg_items.Where(i => i.Island != null).Select(i => i.Island).ToList(); }
        }

        public IEnumerable<Island> SortedIslands
        {
            get { return Islands.OrderBy(i => i.Island_no).ToList(); }
        }

        public IEnumerable<Lane> Lanes
        {
            get { return Leg_items.Where(i => i.Lane != null).Select(i => i.Lane).ToList(); }
        }

        public IEnumerable<Lane> ApproachLanes
        {
            get { return Leg_items.Where(i => i.ApproachLane != null).Select(i => i.ApproachLane).ToList(); }
        }

        public IEnumerable<Lane> ExitLanes
        {
            get { return Leg_items.Where(i => i.ExitLane != null).Select(i => i.ExitLane).ToList(); }
        }

        public IEnumerable<Lane> SortedApproachLanes
        {
            get { return ApproachLanes.OrderBy(l => l.Laneno).ToList(); }
        }

        public IEnumerable<Lane> SortedExitLanes
        {
            get { return ExitLanes.OrderBy(l => l.Laneno).ToList(); }
        }

        public int NumApproachLanes
        {
            get { return ApproachLanes.Count(); }
        }

        public int NumExitLanes
        {
            get { return ExitLanes.Count(); }
        }

        public bool HasApproachLane
        {
            get { return Leg_items.Any(i => i.ApproachLane != null); }
        }

        public bool HasExitLane
        {
            get { return Leg_items.Any(i => i.ExitLane != null); }
        }

        /// <summary>
        /// True when the leg is modelled at the site, i.e. it has lanes (one of the site's
        /// SortedExistingLegs).
        /// </summary>
        public bool Modelled
        {
            get { return LegGeometry != (int)enumEditLegGeometry.EditNoLeg || Lanes.Any(); }
        }

        public bool IsTwoWay
        {
            get { return HasApproachLane && HasExitLane; }
        }

        public bool IsOneWayApproach
        {
            get { return HasApproachLane && !HasExitLane; }
        }

        public bool IsOneWayExit
        {
            get { return !HasApproachLane && HasExitLane; }
        }

        /// <summary>
        /// Keeps LegGeometry (0 none, 1 two-way, 2 approach only, 3 exit only) in step with the
        /// lanes of the leg.
        /// </summary>
        internal void UpdateLegGeometry()
        {
            LegGeometry = IsTwoWay ? (int)enumEditLegGeometry.EditTwoWayLeg
                : IsOneWayApproach ? (int)enumEditLegGeometry.EditOneWayApproachLeg
                : IsOneWayExit ? (int)enumEditLegGeometry.EditOneWayExitLeg
                : (int)enumEditLegGeometry.EditNoLeg;
        }

        public bool AllLanesAreSlip
        {
            get { return ApproachLanes.Any() && ApproachLanes.All(l => l.IsSlipLane); }
        }

        public bool hasExitShortLane
        {
            get { return ExitLanes.Any(l => l.IsShortLane); }
        }

        /// <summary>
        /// True when an approach lane other than an exclusive slip lane is continuous (not stopped
        /// by the control).
        /// </summary>
        public bool HasNonSlipContinuous
        {
            get { return ApproachLanes.Where(l => l.LaneApproach == null || !l.LaneApproach.IsExclusiveSlipLane).Any(l => l.Control_type == Lane.ContinuousControlType); }
        }

        public bool HasSlipLane_Signals
        {
            get { return ApproachLanes.Any(l => l.IsSlipLane && l.LaneApproach != null && l.LaneApproach.Slip_control_type == (int)enumSILaneControlTypes.None); }
        }

        public bool HasSlipLane_NotSignalled
        {
            get { return ApproachLanes.Any(l => l.IsSlipLane && l.LaneApproach != null && l.LaneApproach.Slip_control_type != (int)enumSILaneControlTypes.None); }
        }

        /// <summary>
        /// The model default new lanes take their width from.
        /// </summary>
        private float DefaultLaneWidth
        {
            get { return Lanes.Select(l => l.Width).DefaultIfEmpty(Lane.DefaultWidth).First(); }
        }

        /// <summary>
        /// Inserts a leg item at the position, moving the items at and after it one place on.
        /// </summary>
        private Leg_item InsertLegItem(Leg_item item, int position)
        {
            foreach (Leg_item other in Leg_items.Where(i => i.Position >= position))
                other.Position++;
            item.Position = position;
            AddLeg_item(item);
            RenumberLanes(item.Lane);
            return item;
        }

        /// <summary>
        /// Numbers the approach lanes, the exit lanes and the islands each from 0, in the order of
        /// their items. A short (or two-segment) lane keeps the lane it merges into, found by its
        /// number before this among the lanes other than the one just added, and takes its new
        /// number; when that lane is gone, it takes the first of its MergeLanes.
        /// </summary>
        internal void RenumberLanes(Lane added = null)
        {
            Dictionary<Lane, Lane> mergeLanes = Lanes.Where(l => l.isShortOrSegmented)
                .ToDictionary(l => l, l => l.MergeLanes.FirstOrDefault(m => m != added && m.Laneno == l.Segment1.Overflow_merge_lane_num_1));
            int approach = 0, exit = 0, island = 0;
            foreach (Leg_item item in SortedLegItems)
            {
                if (item.ApproachLane != null)
                    item.ApproachLane.Laneno = approach++;
                else if (item.ExitLane != null)
                    item.ExitLane.Laneno = exit++;
                else if (item.Island != null)
                    item.Island.Island_no = island++;
            }
            foreach (KeyValuePair<Lane, Lane> shortLane in mergeLanes)
            {
                Lane mergeLane = shortLane.Value ?? shortLane.Key.MergeLanes.FirstOrDefault();
                if (mergeLane != null)
                    shortLane.Key.Segment1.Overflow_merge_lane_num_1 = mergeLane.Laneno;
            }
        }

        public Leg_item AddApproachLane(int position)
        {
            var item = new Leg_item();
            item.AddLane(Lane.NewApproachLane(DefaultLaneWidth, Site?.Model));
            InsertLegItem(item, position);
            Site?.CreateLaneApproachMovements(item.Lane);
            return item;
        }

        public Leg_item AddExitLane(int position)
        {
            var item = new Leg_item();
            item.AddLane(Lane.NewExitLane(DefaultLaneWidth, Site?.Model));
            return InsertLegItem(item, position);
        }

        /// <summary>
        /// Inserts a copy of the lane (with its approach or exit data) at the position.
        /// </summary>
        public Leg_item InsertCloneLane(Lane lane, int position)
        {
            var item = new Leg_item();
            item.AddLane(lane.CloneLane());
            InsertLegItem(item, position);
            return item;
        }

        /// <summary>
        /// One approach lane to every destination of the given orientations (the other legs of the
        /// site), after the existing items.
        /// </summary>
        public void AddDefaultApproachLanes(IEnumerable<enumSILegOrientations> destinations)
        {
            Leg_item item = AddApproachLane(HasExitLane && Site != null && Site.Driveonleft ? Leg_items.Count : 0);
            foreach (Lane_approach_movement movement in item.Lane.LaneApproach.Lane_approach_movements)
                movement.SetExistsForAllMC(destinations.Contains(movement.Destination));
            UpdateLegGeometry();
        }

        public void AddDefaultExitLanes()
        {
            AddExitLane(HasApproachLane && Site != null && !Site.Driveonleft ? Leg_items.Count : 0);
            UpdateLegGeometry();
        }

        public void RemoveApproachLanes()
        {
            DeleteLegItems(Leg_items.Where(i => i.ApproachLane != null).ToList());
        }

        /// <summary>
        /// Removes the exit lanes; the vehicle movements that ended at this leg are listed in
        /// effectedODs and their lane movements dropped.
        /// </summary>
        public void RemoveExitLanes(HashSet<EffectedOD> effectedODs)
        {
            if (Site != null && effectedODs != null)
            {
                foreach (Movement_vehicle_od od in Site.Movement_vehicle_ods.Where(m => m.Destination == Orientation && m.Exists))
                    effectedODs.Add(new EffectedOD { Origin = od.Origin, Destination = od.Destination });
            }
            DeleteLegItems(Leg_items.Where(i => i.ExitLane != null).ToList());
        }

        /// <summary>
        /// Deletes the leg items with their lanes (and the lane movements to and from them) and
        /// islands, and closes the gaps in the positions.
        /// </summary>
        public void DeleteLegItems(List<Leg_item> items)
        {
            foreach (Leg_item item in items)
            {
                if (item.Lane != null)
                    Site?.RemoveLaneMovementsOf(item.Lane);
                if (item.Island != null)
                    item.Island.RemoveConnections();
                if (CurrentLegItem == item)
                    CurrentLegItem = null;
                RemoveLeg_item(item);
            }
            int position = 0;
            foreach (Leg_item item in SortedLegItems)
                item.Position = position++;
            RenumberLanes();
            UpdateLegGeometry();
        }

        /// <summary>
        /// Takes the item off the leg while a dialog edits the leg; DeleteLegItems removes it for
        /// good when the dialog's changes are accepted, and cancelling puts it back.
        /// </summary>
        public void DeleteLegItemTemporary(Leg_item item)
        {
            if (CurrentLegItem == item)
                CurrentLegItem = null;
            RemoveChild(Leg_items, Entity.Leg_items, item, item.Entity);
            RenumberLanes();
        }

        /// <summary>
        /// Numbers the items from 0 in their order, and their lanes and islands.
        /// </summary>
        public void ResetPositions()
        {
            int position = 0;
            foreach (Leg_item item in SortedLegItems)
                item.Position = position++;
            RenumberLanes();
        }

        /// <summary>
        /// Inserts a strip island with the model's island values at the position.
        /// </summary>
        public Leg_item AddStripIsland(int position, bool isForFreeway)
        {
            var island = new Island();
            ParameterCopier.Copy(Site?.Model?.ModelIsland, island, nameof(Island.Width), nameof(Island.Width_back), nameof(Island.Length), nameof(Island.Fill_style), nameof(Island.Is_short));
            island.Type = (int)enumSIIslandTypes.Strip;
            island.Is_for_freeway = isForFreeway;
            var item = new Leg_item();
            item.AddIsland(island);
            return InsertLegItem(item, position);
        }

        public int NumIslands
        {
            get { return Islands.Count(); }
        }

        /// <summary>
        /// The lanes of the leg in the order of their items.
        /// </summary>
        public IEnumerable<Lane> SortedLanes
        {
            get { return SortedLegItems.Where(i => i.Lane != null).Select(i => i.Lane).ToList(); }
        }

        #endregion

        #region Roundabout

        private HashSet<Leg_roundabout> _Leg_roundabouts;

        public HashSet<Leg_roundabout> Leg_roundabouts
        {
            get { return LoadChildren(ref _Leg_roundabouts, Entity.Leg_roundabouts, e => new Leg_roundabout(e) { _Leg = this }); }
        }

        /// <summary>
        /// The roundabout data of the leg; a leg of a roundabout gets it the first time it is asked.
        /// </summary>
        public Leg_roundabout LegRoundabout
        {
            get
            {
                Leg_roundabout data = Leg_roundabouts.FirstOrDefault();
                if (data == null)
                {
                    data = new Leg_roundabout { _Leg = this };
                    AddChild(Leg_roundabouts, Entity.Leg_roundabouts, data, data.Entity);
                }
                return data;
            }
        }

        #endregion

        #region Vehicle movements

        public List<Movement_vehicle_od> MovementVehicleODsByOriginLeg
        {
            get { return Site == null ? new List<Movement_vehicle_od>() : Site.Movement_vehicle_ods.Where(m => m.Origin == Orientation).OrderBy(m => m.LocalDestinationForSorting).ToList(); }
        }

        /// <summary>
        /// The class records of one class for the possible movements from this leg.
        /// </summary>
        private IEnumerable<Movement_vehicle_od_mc> PossibleMovVehODMCs(int mcClass)
        {
            return MovementVehicleODsByOriginLeg.Where(m => m.IsPossible).SelectMany(m => m.Movement_vehicle_od_mcs).Where(mc => mc.MC_class == mcClass).ToList();
        }

        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_LV => PossibleMovVehODMCs(Movement_class.LV);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_HV => PossibleMovVehODMCs(Movement_class.HV);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_B => PossibleMovVehODMCs(Movement_class.B);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_C => PossibleMovVehODMCs(Movement_class.C);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_T => PossibleMovVehODMCs(Movement_class.T);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_TR => PossibleMovVehODMCs(Movement_class.TR);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_U1 => PossibleMovVehODMCs(Movement_class.U1);
        public IEnumerable<Movement_vehicle_od_mc> SortedPossibleMovVehODs_U2 => PossibleMovVehODMCs(Movement_class.U1 + 1);

        public IEnumerable<Movement_vehicle_od> SortedExistingMovVehODs
        {
            get { return MovementVehicleODsByOriginLeg.Where(m => m.Exists).ToList(); }
        }

        /// <summary>
        /// The class records of the movements from this leg for the class selected in the site's
        /// dialogs, where the class uses the movement.
        /// </summary>
        public IEnumerable<Movement_vehicle_od_mc> SortedExistingMovVehODs_CurrentMC_Exists
        {
            get
            {
                Movement_class current = Site?.CurrentMC;
                return SortedExistingMovVehODs.SelectMany(m => m.ExistingMovVehODMCs).Where(mc => current != null && mc.Movement_class == current).ToList();
            }
        }

        public IEnumerable<Movement_vehicle_od_mc> SortedExistingMovVehODs_LV
        {
            get { return SortedExistingMovVehODs.SelectMany(m => m.ExistingMovVehODMCs).Where(mc => mc.MC_class == Movement_class.LV).ToList(); }
        }

        public IEnumerable<Movement_vehicle_od> SortedExistingMovVehODs_HasMovMC
        {
            get { return SortedExistingMovVehODs.Where(m => m.HasMovMC).ToList(); }
        }

        public bool HasCurrentMCMov
        {
            get { return SortedExistingMovVehODs_CurrentMC_Exists.Any(); }
        }

        public bool HasVehOrPedMov
        {
            get { return SortedExistingMovVehODs.Any() || HasPedMov; }
        }

        /// <summary>
        /// The legs the existing movements from this leg go to.
        /// </summary>
        public IEnumerable<Leg> SortedExistingDestinationLegs
        {
            get { return SortedExistingMovVehODs.Select(m => m.DestinationLeg).Where(l => l != null).Distinct().ToList(); }
        }

        /// <summary>
        /// The leg across the site from this one.
        /// </summary>
        public Leg OppositeLeg
        {
            get { return Site?.Legs.FirstOrDefault(l => (int)l.Orientation == ((int)Orientation + 4) % 8 && (int)Orientation < 8); }
        }

        /// <summary>
        /// The number of the leg (from 1) in the site's order of legs.
        /// </summary>
        public int LegNumber
        {
            get { return Site == null ? 0 : Site.SortedLegs.ToList().IndexOf(this) + 1; }
        }

        /// <summary>
        /// The id of the leg within its site, as the movement records name their legs (the
        /// orientation).
        /// </summary>
        public int Local_leg_id
        {
            get { return (int)Orientation; }
        }

        /// <summary>
        /// True when the U-turn movement of the leg exists.
        /// </summary>
        public bool HasUTurn
        {
            get { return SortedExistingMovVehODs.Any(m => m.Destination == Orientation); }
        }

        /// <summary>
        /// The U-turn before the intersection is a choice only where the leg has a U-turn.
        /// </summary>
        public bool IsUTurnBeforeIntersectionEnabled
        {
            get { return HasUTurn; }
        }

        /// <summary>
        /// Leaving the U-turn out of the signal analysis is a choice only for a U-turn before the
        /// intersection of a signalised site.
        /// </summary>
        public bool IsExcludeUTurnFromSignalAnalysisEnabled
        {
            get { return IsUTurnBeforeIntersectionEnabled && Is_uturn_before_intersection && Site != null && Site.IsSignals; }
        }

        public void NotifyUTurnChanged()
        {
            SendPropertyChanged(nameof(HasUTurn));
            SendPropertyChanged(nameof(IsUTurnBeforeIntersectionEnabled));
            SendPropertyChanged(nameof(IsExcludeUTurnFromSignalAnalysisEnabled));
        }

        /// <summary>
        /// The existing movements from this leg that cross its slip lane zebra crossing (those that
        /// use a slip lane of the leg).
        /// </summary>
        public IEnumerable<Movement_vehicle_od> ExistingMovementVehODs_ForPedZebraCrossing
        {
            get
            {
                if (MovementPedSlipLaneZebraCrossing_Existing == null)
                    return Enumerable.Empty<Movement_vehicle_od>();
                return SortedExistingMovVehODs.Where(od => ApproachLanes.Any(l => l.IsSlipLane && l.LaneApproach != null
                    && l.LaneApproach.Lane_approach_movements.Any(m => m.Destination == od.Destination && m.AnyMCExists))).ToList();
            }
        }

        public bool HasExistingMovementVehODs_ForPedZebraCrossing
        {
            get { return ExistingMovementVehODs_ForPedZebraCrossing.Any(); }
        }

        /// <summary>
        /// Clears the user gap-acceptance values of the movements from this leg, so they take the
        /// model values again.
        /// </summary>
        public void ResetGapAcceptanceData()
        {
            foreach (Movement_vehicle_od od in MovementVehicleODsByOriginLeg)
                od.ResetGapAcceptanceData();
        }

        #endregion

        #region Pedestrian movements

        private Movement_ped FindPed(int type, int stageNo)
        {
            return Site?.Movement_peds.FirstOrDefault(m => m.Origin == Orientation && m.Type == type && (stageNo < 0 || m.Stage_no == stageNo));
        }

        public Movement_ped MovementPedFullCrossing
        {
            get { return FindPed(Movement_ped.TypeFullCrossing, -1); }
        }

        public Movement_ped MovementPedStage1
        {
            get { return FindPed(Movement_ped.TypeStaged, 0); }
        }

        public Movement_ped MovementPedStage2
        {
            get { return FindPed(Movement_ped.TypeStaged, 1); }
        }

        public Movement_ped MovementPedSlipLane
        {
            get { return FindPed(Movement_ped.TypeSlipLane, -1); }
        }

        public Movement_ped MovementPedSlipLane_Existing
        {
            get { Movement_ped m = MovementPedSlipLane; return m != null && m.Exists ? m : null; }
        }

        public Movement_ped MovementPedSlipLaneSignalCrossing_Existing
        {
            get { Movement_ped m = MovementPedSlipLane_Existing; return m != null && m.SlipLaneSignalCrossingExists ? m : null; }
        }

        public Movement_ped MovementPedSlipLaneZebraCrossing_Existing
        {
            get { Movement_ped m = MovementPedSlipLane_Existing; return m != null && m.SlipLaneZebraCrossingExists ? m : null; }
        }

        /// <summary>
        /// The pedestrian movements of the leg that are possible for its geometry, and those that
        /// exist although no longer possible, in type and stage order.
        /// </summary>
        public IEnumerable<Movement_ped> SortedPossibleAndExistingMovementPeds
        {
            get
            {
                return Site == null ? Enumerable.Empty<Movement_ped>()
                    : Site.Movement_peds.Where(m => m.Origin == Orientation && m.Type != Movement_ped.TypeDiagonal && (m.IsPossible || m.Exists))
                        .OrderBy(m => m.Type).ThenBy(m => m.Stage_no).ToList();
            }
        }

        /// <summary>
        /// As above, without the slip lane crossings that the signals do not control.
        /// </summary>
        public IEnumerable<Movement_ped> SortedPossibleAndExistingMovementPeds_ForSignalised
        {
            get { return SortedPossibleAndExistingMovementPeds.Where(m => m.Type != Movement_ped.TypeSlipLane || m.SlipLaneSignalCrossingExists).ToList(); }
        }

        /// <summary>
        /// The pedestrian movements of the leg (possible or not).
        /// </summary>
        public IEnumerable<Movement_ped> SortedPedMovs
        {
            get { return Site == null ? Enumerable.Empty<Movement_ped>() : Site.SortedMovementPeds.Where(m => m.Origin == Orientation && m.Type != Movement_ped.TypeDiagonal).ToList(); }
        }

        public IEnumerable<Movement_ped> SortedExistingMovementPeds
        {
            get { return SortedPossibleAndExistingMovementPeds.Where(m => m.Exists && m.IsPossible).ToList(); }
        }

        /// <summary>
        /// The existing crossings of the leg that the volume dialogs show (the slip lane crossing
        /// has its own place there).
        /// </summary>
        public IEnumerable<Movement_ped> SortedExistingMovementPeds_ForDialog
        {
            get { return SortedExistingMovementPeds.Where(m => m.Type != Movement_ped.TypeSlipLane).ToList(); }
        }

        public bool HasPedMov
        {
            get { return SortedPossibleAndExistingMovementPeds.Any(m => m.Exists); }
        }

        public bool HasPedMov_Slip
        {
            get { return MovementPedSlipLane_Existing != null; }
        }

        public bool HasSignalisedPedMov
        {
            get { return SortedPossibleAndExistingMovementPeds_ForSignalised.Any(m => m.Exists); }
        }

        public Island PedStageSeparatorIsland
        {
            get { return Islands.FirstOrDefault(i => i.Is_pedstage_separator); }
        }

        public bool IsPedStagingPossible
        {
            get { return IsFreewayAlignedLeg || PedStageSeparatorIsland != null; }
        }

        /// <summary>
        /// How the main crossing of the leg is made: none, a full crossing or a crossing in two
        /// stages (at a roundabout the stages are the crossings of the approach and the exit).
        /// </summary>
        public int PedMainCrossingType
        {
            get
            {
                Movement_ped full = MovementPedFullCrossing, stage1 = MovementPedStage1, stage2 = MovementPedStage2;
                if (Site != null && Site.IsRoundabout)
                {
                    if (HasApproachLane && stage1 != null && stage1.Exists)
                        return (int)enumSIPedMovMainCrossingTypes.Staged;
                    if (HasExitLane && stage2 != null && stage2.Exists)
                        return (int)enumSIPedMovMainCrossingTypes.Staged;
                    return (int)enumSIPedMovMainCrossingTypes.None;
                }
                if (full != null && full.Exists)
                    return (int)enumSIPedMovMainCrossingTypes.FullCrossing;
                if (IsPedStagingPossible && ((stage1 != null && stage1.Exists) || (stage2 != null && stage2.Exists)))
                    return (int)enumSIPedMovMainCrossingTypes.Staged;
                return (int)enumSIPedMovMainCrossingTypes.None;
            }
            set
            {
                if (PedMainCrossingType == value)
                    return;
                SendPropertyChanging();
                Movement_ped full = MovementPedFullCrossing, stage1 = MovementPedStage1, stage2 = MovementPedStage2;
                var type = (enumSIPedMovMainCrossingTypes)value;
                if (full != null)
                    full.Exists = type == enumSIPedMovMainCrossingTypes.FullCrossing;
                if (stage1 != null)
                    stage1.Exists = type == enumSIPedMovMainCrossingTypes.Staged && !HasNonSlipContinuous;
                if (stage2 != null)
                    stage2.Exists = type == enumSIPedMovMainCrossingTypes.Staged;
                SendPropertyChanged(nameof(PedMainCrossingType));
            }
        }

        /// <summary>
        /// The existing crossings of the main road of the leg (the full crossing, or both stages).
        /// </summary>
        private IEnumerable<Movement_ped> MainCrossings
        {
            get { return new[] { MovementPedFullCrossing, MovementPedStage1, MovementPedStage2 }.Where(m => m != null && m.Exists); }
        }

        private Movement_ped MainCrossing
        {
            get { return MainCrossings.FirstOrDefault() ?? MovementPedFullCrossing; }
        }

        /// <summary>
        /// The volume of the main crossing; setting it sets every existing crossing of the leg.
        /// </summary>
        public float PedMainCrossingVolume
        {
            get { return MainCrossing?.Volume ?? 0; }
            set { foreach (Movement_ped m in MainCrossings.DefaultIfEmpty(MovementPedFullCrossing).Where(m => m != null)) m.Volume = value; SendPropertyChanged(nameof(PedMainCrossingVolume)); }
        }

        public float PedMainCrossingPeakFlowFactor
        {
            get { return MainCrossing?.Peak_flow_factor ?? 0; }
            set { foreach (Movement_ped m in MainCrossings.DefaultIfEmpty(MovementPedFullCrossing).Where(m => m != null)) m.Peak_flow_factor = value; SendPropertyChanged(nameof(PedMainCrossingPeakFlowFactor)); }
        }

        public float PedMainCrossingFlowScale
        {
            get { return MainCrossing?.Flow_scale ?? 0; }
            set { foreach (Movement_ped m in MainCrossings.DefaultIfEmpty(MovementPedFullCrossing).Where(m => m != null)) m.Flow_scale = value; SendPropertyChanged(nameof(PedMainCrossingFlowScale)); }
        }

        public float PedMainCrossingGrowthRate
        {
            get { return MainCrossing?.Growth_rate ?? 0; }
            set { foreach (Movement_ped m in MainCrossings.DefaultIfEmpty(MovementPedFullCrossing).Where(m => m != null)) m.Growth_rate = value; SendPropertyChanged(nameof(PedMainCrossingGrowthRate)); }
        }

        public void NotifyPedMainCrossingTypeChanged()
        {
            SendPropertyChanged(nameof(PedMainCrossingType));
            SendPropertyChanged(nameof(SortedPossibleAndExistingMovementPeds));
        }

        public void NotifyDisplayIDForGridChanged()
        {
            SendPropertyChanged(nameof(SortedPossibleAndExistingMovementPeds));
        }

        #endregion

        /// <summary>
        /// The distance used for the exit: the user's exit distance, or else the approach distance.
        /// </summary>
        public float ExitDistanceApplied
        {
            get { return Exit_distance_user ? Exit_distance : Approach_distance; }
        }
        public bool Is_departure_headway_awsc_applied { get => Entity.Is_departure_headway_awsc_applied; set => Set(Entity.Is_departure_headway_awsc_applied, value, v => Entity.Is_departure_headway_awsc_applied = v, nameof(Is_departure_headway_awsc_applied)); }
        public bool Is_uturn_before_intersection_excluded_from_signal_analysis { get => Entity.Is_uturn_before_intersection_excluded_from_signal_analysis; set => Set(Entity.Is_uturn_before_intersection_excluded_from_signal_analysis, value, v => Entity.Is_uturn_before_intersection_excluded_from_signal_analysis = v, nameof(Is_uturn_before_intersection_excluded_from_signal_analysis)); }
        public enumSIPedMovMainCrossingVolumeOptions PedMainCrossingVolumeOption { get => (enumSIPedMovMainCrossingVolumeOptions)Entity.PedMainCrossingVolumeOption; set => Set(Entity.PedMainCrossingVolumeOption, (int)value, v => Entity.PedMainCrossingVolumeOption = v, nameof(PedMainCrossingVolumeOption)); }

        /// <summary>
        /// The place of the leg in the volume grids (by its orientation).
        /// </summary>
        public int EditRow
        {
            get { return (int)Orientation; }
        }

        public int EditCol
        {
            get { return 0; }
        }

        /// <summary>
        /// The ID of the site whose exit traffic enters this leg's approach in the network of the
        /// network site; empty when the leg is not joined to another site there.
        /// </summary>
        public string GetUpstreamSiteID(NetworkSite networkSite)
        {
            NetworkLeg upstream = networkSite?.NetworkLegs.FirstOrDefault(l => l.Leg == this)?.ApproachConnectedLeg;
            return upstream?.NetworkSite?.Site?.Intersectionid ?? string.Empty;
        }
    }
}
