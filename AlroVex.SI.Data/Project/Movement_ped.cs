using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A pedestrian movement of a site: a crossing of a leg (in full, in stages, of a slip lane) or a
    /// diagonal crossing, with its volume and signal timing data.
    /// </summary>
    public partial class Movement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_ped>
    {
        /// <summary>
        /// The values of Type.
        /// </summary>
        internal const int TypeFullCrossing = 1, TypeSlipLane = 2, TypeStaged = 3, TypeDiagonal = 4;

        public Movement_ped()
            : this(null)
        {
        }

        public Movement_ped(AlroVex.SI.Entities.ProjectDB.Movement_ped entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new pedestrian movement with the model's defaults.
        /// </summary>
        public Movement_ped(Model model, int type, enumSILegOrientations origin, int stageNo, bool exists, int controlType, bool isWalkTimeExtended)
            : this(null)
        {
            if (model?.ModelMovementPed != null)
                ObjectReflector.CopySIDataClassToClass(model.ModelMovementPed, this, false, new string[] { "Movement_ped_id", "Site_id", "Type", "Origin", "Stage_no", "Exists", "Control_type", "Is_walk_time_extended" });
            Type = type;
            Origin = origin;
            Stage_no = stageNo;
            Exists = exists;
            Control_type = controlType;
            Is_walk_time_extended = isWalkTimeExtended;
        }

        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public int Stage_no { get => Entity.Stage_no; set => Set(Entity.Stage_no, value, v => Entity.Stage_no = v, nameof(Stage_no)); }
        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public string Display_id { get => Entity.Display_id; set => Set(Entity.Display_id, value, v => Entity.Display_id = v, nameof(Display_id)); }
        public int Control_type { get => Entity.Control_type; set => Set(Entity.Control_type, value, v => Entity.Control_type = v, nameof(Control_type)); }
        public float Volume { get => Entity.Volume; set => Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        public float Peak_flow_factor { get => Entity.Peak_flow_factor; set => Set(Entity.Peak_flow_factor, value, v => Entity.Peak_flow_factor = v, nameof(Peak_flow_factor)); }
        public float Flow_scale { get => Entity.Flow_scale; set => Set(Entity.Flow_scale, value, v => Entity.Flow_scale = v, nameof(Flow_scale)); }
        public float Growth_rate { get => Entity.Growth_rate; set => Set(Entity.Growth_rate, value, v => Entity.Growth_rate = v, nameof(Growth_rate)); }
        public int Actuation_option { get => Entity.Actuation_option; set => Set(Entity.Actuation_option, value, v => Entity.Actuation_option = v, nameof(Actuation_option)); }
        public float Actuation_percent { get => Entity.Actuation_percent; set => Set(Entity.Actuation_percent, value, v => Entity.Actuation_percent = v, nameof(Actuation_percent)); }
        public float Approach_distance { get => Entity.Approach_distance; set => Set(Entity.Approach_distance, value, v => Entity.Approach_distance = v, nameof(Approach_distance)); }
        public int Clearance1_time { get => Entity.Clearance1_time; set => Set(Entity.Clearance1_time, value, v => Entity.Clearance1_time = v, nameof(Clearance1_time)); }
        public bool Clearance1_time_user { get => Entity.Clearance1_time_user; set => Set(Entity.Clearance1_time_user, value, v => Entity.Clearance1_time_user = v, nameof(Clearance1_time_user)); }
        public int Clearance2_time { get => Entity.Clearance2_time; set => Set(Entity.Clearance2_time, value, v => Entity.Clearance2_time = v, nameof(Clearance2_time)); }
        public int Clearance2_time_option { get => Entity.Clearance2_time_option; set => Set(Entity.Clearance2_time_option, value, v => Entity.Clearance2_time_option = v, nameof(Clearance2_time_option)); }
        public float Conflict_zone_length { get => Entity.Conflict_zone_length; set => Set(Entity.Conflict_zone_length, value, v => Entity.Conflict_zone_length = v, nameof(Conflict_zone_length)); }
        public bool Conflict_zone_length_user { get => Entity.Conflict_zone_length_user; set => Set(Entity.Conflict_zone_length_user, value, v => Entity.Conflict_zone_length_user = v, nameof(Conflict_zone_length_user)); }
        public float Crossing_distance { get => Entity.Crossing_distance; set => Set(Entity.Crossing_distance, value, v => Entity.Crossing_distance = v, nameof(Crossing_distance)); }
        public bool Crossing_distance_user { get => Entity.Crossing_distance_user; set => Set(Entity.Crossing_distance_user, value, v => Entity.Crossing_distance_user = v, nameof(Crossing_distance_user)); }
        public float Crossing_speed { get => Entity.Crossing_speed; set => Set(Entity.Crossing_speed, value, v => Entity.Crossing_speed = v, nameof(Crossing_speed)); }
        public int End_gain { get => Entity.End_gain; set => Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        public float Exit_distance { get => Entity.Exit_distance; set => Set(Entity.Exit_distance, value, v => Entity.Exit_distance = v, nameof(Exit_distance)); }
        public bool Is_high_priority { get => Entity.Is_high_priority; set => Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
        public bool Is_walk_time_extended { get => Entity.Is_walk_time_extended; set => Set(Entity.Is_walk_time_extended, value, v => Entity.Is_walk_time_extended = v, nameof(Is_walk_time_extended)); }
        public int Maximum_green_time { get => Entity.Maximum_green_time; set => Set(Entity.Maximum_green_time, value, v => Entity.Maximum_green_time = v, nameof(Maximum_green_time)); }
        public bool Maximum_green_time_user { get => Entity.Maximum_green_time_user; set => Set(Entity.Maximum_green_time_user, value, v => Entity.Maximum_green_time_user = v, nameof(Maximum_green_time_user)); }
        public int Minimum_clearance_time { get => Entity.Minimum_clearance_time; set => Set(Entity.Minimum_clearance_time, value, v => Entity.Minimum_clearance_time = v, nameof(Minimum_clearance_time)); }
        public int Minimum_green_time { get => Entity.Minimum_green_time; set => Set(Entity.Minimum_green_time, value, v => Entity.Minimum_green_time = v, nameof(Minimum_green_time)); }
        public bool Minimum_green_time_user { get => Entity.Minimum_green_time_user; set => Set(Entity.Minimum_green_time_user, value, v => Entity.Minimum_green_time_user = v, nameof(Minimum_green_time_user)); }
        public int Minimum_walk_time { get => Entity.Minimum_walk_time; set => Set(Entity.Minimum_walk_time, value, v => Entity.Minimum_walk_time = v, nameof(Minimum_walk_time)); }
        public float Opposing_ped_factor { get => Entity.Opposing_ped_factor; set => Set(Entity.Opposing_ped_factor, value, v => Entity.Opposing_ped_factor = v, nameof(Opposing_ped_factor)); }
        public float Practical_degree_of_saturation { get => Entity.Practical_degree_of_saturation; set => Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        public bool Practical_degree_of_saturation_user { get => Entity.Practical_degree_of_saturation_user; set => Set(Entity.Practical_degree_of_saturation_user, value, v => Entity.Practical_degree_of_saturation_user = v, nameof(Practical_degree_of_saturation_user)); }
        public float Queue_space { get => Entity.Queue_space; set => Set(Entity.Queue_space, value, v => Entity.Queue_space = v, nameof(Queue_space)); }
        public int Saturation_flow_rate { get => Entity.Saturation_flow_rate; set => Set(Entity.Saturation_flow_rate, value, v => Entity.Saturation_flow_rate = v, nameof(Saturation_flow_rate)); }
        public int Start_loss { get => Entity.Start_loss; set => Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        public float Walking_speed { get => Entity.Walking_speed; set => Set(Entity.Walking_speed, value, v => Entity.Walking_speed = v, nameof(Walking_speed)); }

        internal Site _Site;

        public Site Site
        {
            get { return _Site; }
        }

        /// <summary>
        /// The phase movements of the site's phases for this movement.
        /// </summary>
        /// <summary>
        /// The movement's ID as the volume grids head their columns: its display ID, or the name of
        /// the crossing where it has none.
        /// </summary>
        public string DisplayPedIDForGridDisplay
        {
            get { return string.IsNullOrEmpty(Display_id) ? TypeString : Display_id; }
        }

        /// <summary>
        /// The ID the program gives the crossing on the leg of the number: P and the number, then S
        /// for a slip lane crossing, A and B for the stages of a staged crossing (P1, P1S, P1A, P1B).
        /// </summary>
        internal string CrossingID(int legNumber)
        {
            return "P" + legNumber.ToString(System.Globalization.CultureInfo.InvariantCulture) + (Type == TypeSlipLane ? "S" : Type == TypeStaged ? ((char)('A' + Stage_no)).ToString() : "");
        }

        /// <summary>
        /// The name of the kind of crossing (a staged crossing by its stage).
        /// </summary>
        public string TypeString
        {
            get
            {
                string key;
                switch (Type)
                {
                    case TypeFullCrossing: key = "dialogtextPedMovFullCrossing"; break;
                    case TypeSlipLane: key = "dialogtextPedMovSlipLaneCrossing"; break;
                    case TypeStaged: key = Stage_no == 0 ? "dialogtextPedMovStage1" : "dialogtextPedMovStage2"; break;
                    case TypeDiagonal: key = "dialogtextPedMovDiagonalCrossing"; break;
                    default: return string.Empty;
                }
                return SIResourceManager.GetStringResource(key) ?? string.Empty;
            }
        }

        /// <summary>
        /// The phase movements of the site's phases for this movement.
        /// </summary>
        public IEnumerable<Phasemovement_ped> GetExistingPhasemovement_peds()
        {
            if (Site == null)
                return Enumerable.Empty<Phasemovement_ped>();
            return Site.Sequences.SelectMany(s => s.Phases).SelectMany(p => p.Phasemovement_peds).Where(m => m.MovementPed == this).ToList();
        }

        /// <summary>
        /// The diagonal crossing as the pedestrian dialog's grids list a leg's crossings (its
        /// SortedPedMovs), for when the diagonal is the one shown (Site.CurrentLegForPed).
        /// </summary>
        public IEnumerable<Movement_ped> SortedPedMovs
        {
            get { return new List<Movement_ped> { this }; }
        }

        public Leg OriginLeg
        {
            get { return Site?.Legs.FirstOrDefault(l => l.Orientation == Origin); }
        }

        /// <summary>
        /// The number of the crossing among the stages of a staged crossing (from 1).
        /// </summary>
        public int Crossing_no
        {
            get { return Stage_no + 1; }
        }

        public bool IsStagedCrossing
        {
            get { return Type == TypeStaged; }
        }

        /// <summary>
        /// Whether the geometry allows the movement: a crossing needs its leg (a slip lane crossing a
        /// slip lane, a staged crossing a staging island), a diagonal crossing a signalised site.
        /// </summary>
        public bool IsPossible
        {
            get
            {
                if (Type == TypeDiagonal)
                    return Site != null && Site.IsSignals;
                Leg leg = OriginLeg;
                if (leg == null || leg.LegGeometry == (int)enumEditLegGeometry.EditNoLeg)
                    return false;
                switch (Type)
                {
                    case TypeSlipLane: return leg.ApproachLanes.Any(l => l.IsSlipLane);
                    case TypeStaged: return Stage_no <= 1 && (leg.IsPedStagingPossible || (Site != null && Site.IsRoundabout));
                    default: return true;
                }
            }
        }

        /// <summary>
        /// The crossing of a slip lane with signals (Control_type bit 1) and as a zebra crossing
        /// (bit 2).
        /// </summary>
        public bool SlipLaneSignalCrossingExists
        {
            get { return Type == TypeSlipLane && Exists && (Control_type & 1) != 0; }
            set { SetSlipLaneCrossing(1, value); }
        }

        public bool SlipLaneZebraCrossingExists
        {
            get { return Type == TypeSlipLane && Exists && (Control_type & 2) != 0; }
            set { SetSlipLaneCrossing(2, value); }
        }

        private void SetSlipLaneCrossing(int bit, bool value)
        {
            Control_type = value ? Control_type | bit : Control_type & ~bit;
            Exists = Control_type != 0;
            SendPropertyChanged(nameof(SlipLaneSignalCrossingExists));
            SendPropertyChanged(nameof(SlipLaneZebraCrossingExists));
        }

        public bool IsSlipLaneSignalCrossingPossible
        {
            get { return Type == TypeSlipLane && OriginLeg != null && OriginLeg.HasSlipLane_Signals; }
        }

        public bool IsSlipLaneZebraCrossingPossible
        {
            get { return Type == TypeSlipLane && OriginLeg != null && OriginLeg.HasSlipLane_NotSignalled; }
        }

        public bool IsSlipLanePed
        {
            get { return Type == TypeSlipLane; }
        }

        /// <summary>
        /// The crossing of the other side of the main road (the other stage, or the full crossing of
        /// a stage).
        /// </summary>
        public Movement_ped SiblingMovement
        {
            get
            {
                Leg leg = OriginLeg;
                if (leg == null)
                    return null;
                switch (Type)
                {
                    case TypeFullCrossing: return leg.MovementPedStage1;
                    case TypeStaged: return Stage_no == 0 ? leg.MovementPedStage2 : leg.MovementPedStage1;
                    default: return null;
                }
            }
        }

        /// <summary>
        /// The other stage of a staged crossing.
        /// </summary>
        public Movement_ped SiblingMovementStaged
        {
            get { return Type == TypeStaged ? SiblingMovement : null; }
        }
    }
}
