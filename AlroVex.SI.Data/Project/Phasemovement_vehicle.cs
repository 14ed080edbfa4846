using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Whether one class of a vehicle movement runs (and terminates, is detected) in a phase, with
    /// its early cut-off, late start and red arrow drop-off.
    /// </summary>
    public partial class Phasemovement_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle>, IPhaseMovement_Vehicle
    {
        public Phasemovement_vehicle()
            : this(null)
        {
        }

        public Phasemovement_vehicle(AlroVex.SI.Entities.ProjectDB.Phasemovement_vehicle entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new phase movement of the class of the movement, with the model's defaults.
        /// </summary>
        public Phasemovement_vehicle(int mcClass, Movement_vehicle_od movement, Model_phasemovement_vehicle model)
            : this(null)
        {
            if (model != null)
                ObjectReflector.CopySIDataClassToClass(model, this, false, new string[] { "Phasemovement_vehicle_id", "Phase_id", "MC_class", "Movement_vehicle_origin", "Movement_vehicle_destination" });
            Entity.MC_class = mcClass;
            Entity.Movement_vehicle_origin = (int)movement.Origin;
            Entity.Movement_vehicle_destination = (int)movement.Destination;
        }

        public bool Running { get => Entity.Running; set => Set(Entity.Running, value, v => Entity.Running = v, nameof(Running)); }
        public bool Terminates { get => Entity.Terminates; set => Set(Entity.Terminates, value, v => Entity.Terminates = v, nameof(Terminates)); }
        public bool Undetected { get => Entity.Undetected; set => Set(Entity.Undetected, value, v => Entity.Undetected = v, nameof(Undetected)); }

        /// <summary>
        /// True when the movement runs in the phase and does not terminate at its end: its green
        /// carries on through the change to the next phase.
        /// </summary>
        public bool Phase_transition => Running && !Terminates;

        public bool Is_red_arrow_drop_off_enabled { get => Entity.Is_red_arrow_drop_off_enabled; set => Set(Entity.Is_red_arrow_drop_off_enabled, value, v => Entity.Is_red_arrow_drop_off_enabled = v, nameof(Is_red_arrow_drop_off_enabled)); }
        public float Red_arrow_drop_off { get => Entity.Red_arrow_drop_off; set => Set(Entity.Red_arrow_drop_off, (int)value, v => Entity.Red_arrow_drop_off = v, nameof(Red_arrow_drop_off)); }
        public bool Is_early_cutoff { get => Entity.Is_early_cutoff; set => Set(Entity.Is_early_cutoff, value, v => Entity.Is_early_cutoff = v, nameof(Is_early_cutoff)); }
        public float Early_cutoff { get => Entity.Early_cutoff; set => Set(Entity.Early_cutoff, value, v => Entity.Early_cutoff = v, nameof(Early_cutoff)); }
        public bool Is_late_start { get => Entity.Is_late_start; set => Set(Entity.Is_late_start, value, v => Entity.Is_late_start = v, nameof(Is_late_start)); }
        public float Late_start { get => Entity.Late_start; set => Set(Entity.Late_start, value, v => Entity.Late_start = v, nameof(Late_start)); }

        public int MC_class
        {
            get { return Entity.MC_class; }
        }

        public enumSILegOrientations Movement_vehicle_origin
        {
            get { return (enumSILegOrientations)Entity.Movement_vehicle_origin; }
        }

        public enumSILegOrientations Movement_vehicle_destination
        {
            get { return (enumSILegOrientations)Entity.Movement_vehicle_destination; }
        }

        internal Phase _Phase;

        public Phase Phase
        {
            get { return _Phase; }
        }

        private Site Site
        {
            get { return _Phase?.Sequence?.Site; }
        }

        public Movement_vehicle_od MovementVehOD
        {
            get { return Site?.Movement_vehicle_ods.FirstOrDefault(m => m.Origin == Movement_vehicle_origin && m.Destination == Movement_vehicle_destination); }
        }

        public Movement_vehicle_od_mc MovementVehOD_MC
        {
            get { return MovementVehOD?.Movement_vehicle_od_mcs.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        public Movement_class Movement_class
        {
            get { return Site?.Movement_classes.FirstOrDefault(m => m.MC_class == MC_class); }
        }

        public Leg OriginLeg
        {
            get { return MovementVehOD?.OriginLeg; }
        }

        /// <summary>
        /// True when the class makes the movement and the movement is possible.
        /// </summary>
        public bool IsMovODMCExisting
        {
            get { Movement_vehicle_od_mc mc = MovementVehOD_MC; return mc != null && mc.IsPossibleAndExisting && mc.Movement_class != null && mc.Movement_class.Is_included; }
        }

        public bool IsMovODPossibleAndExisting
        {
            get { return MovementVehOD != null && MovementVehOD.IsPossibleAndExisting; }
        }

        /// <summary>
        /// The origin leg's place among the eight orientations, for ordering.
        /// </summary>
        public int LocalOriginForSorting
        {
            get { return (int)Movement_vehicle_origin; }
        }

        public int LocalDestinationForSorting
        {
            get { return MovementVehOD?.LocalDestinationForSorting ?? 0; }
        }

        public bool ExistsAndRunning
        {
            get { return IsMovODMCExisting && Running; }
        }

        /// <summary>
        /// A movement served by a slip lane that the signals do not control.
        /// </summary>
        public bool IsMovODMC_NonSignalsSlip
        {
            get { Movement_vehicle_od od = MovementVehOD; return od != null && (od.HasLowAngleSlip || od.HasHighAngleSlip) && od.HasContinuousControl; }
        }

        /// <summary>
        /// A running movement is opposed when a movement opposing it runs in the same phase.
        /// </summary>
        public bool IsOpposed
        {
            get
            {
                Movement_vehicle_od od = MovementVehOD;
                if (od == null || Phase == null || !Running)
                    return false;
                return od.OpposingMovementVehs.Where(o => o.Opposing).Select(o => o.OpposingMovementVehOD)
                    .Any(opposing => Phase.Phasemovement_vehicles.Any(p => p.Running && p.MovementVehOD == opposing));
            }
        }

        public void InvalidateIsOpposed()
        {
            SendPropertyChanged(nameof(IsOpposed));
        }

        /// <summary>
        /// The phase and the movement code that identify the same phase movement in another site.
        /// </summary>
        public string Phasemovement_veh
        {
            get { return Phase?.Name; }
        }

        public string PhaseMovement_VehCode
        {
            get { return string.Format("{0}-{1}-{2}", Entity.Movement_vehicle_origin, Entity.Movement_vehicle_destination, MC_class); }
        }
    }
}
