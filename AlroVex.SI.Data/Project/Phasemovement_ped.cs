using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// Whether a pedestrian movement runs (and terminates, is detected) in a phase.
    /// </summary>
    public partial class Phasemovement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phasemovement_ped>
    {
        public Phasemovement_ped()
            : this((AlroVex.SI.Entities.ProjectDB.Phasemovement_ped)null)
        {
        }

        public Phasemovement_ped(AlroVex.SI.Entities.ProjectDB.Phasemovement_ped entity)
            : base(entity)
        {
        }

        internal Phasemovement_ped(Movement_ped movement)
            : this((AlroVex.SI.Entities.ProjectDB.Phasemovement_ped)null)
        {
            Entity.Movement_ped_origin = (int)movement.Origin;
            Entity.Movement_ped_type = movement.Type;
            Entity.Movement_ped_stage_no = movement.Stage_no;
        }

        public bool Running { get => Entity.Running; set => Set(Entity.Running, value, v => Entity.Running = v, nameof(Running)); }
        public bool Terminates { get => Entity.Terminates; set => Set(Entity.Terminates, value, v => Entity.Terminates = v, nameof(Terminates)); }
        public bool Undetected { get => Entity.Undetected; set => Set(Entity.Undetected, value, v => Entity.Undetected = v, nameof(Undetected)); }

        /// <summary>
        /// True when the movement runs in the phase and does not terminate at its end: its green
        /// carries on through the change to the next phase.
        /// </summary>
        public bool Phase_transition => Running && !Terminates;

        public enumSILegOrientations Movement_ped_origin
        {
            get { return (enumSILegOrientations)Entity.Movement_ped_origin; }
        }

        /// <summary>
        /// Where the crossing leads: the leg opposite the origin for a diagonal crossing, else the
        /// origin leg itself (a crossing goes across its leg).
        /// </summary>
        public enumSILegOrientations Movement_ped_destination
        {
            get { return Movement_ped_type == Movement_ped.TypeDiagonal ? Site.LegRemap(Movement_ped_origin, 180) : Movement_ped_origin; }
        }

        public int Movement_ped_type
        {
            get { return Entity.Movement_ped_type; }
        }

        public int Movement_ped_stage_no
        {
            get { return Entity.Movement_ped_stage_no; }
        }

        internal Phase _Phase;

        public Phase Phase
        {
            get { return _Phase; }
        }

        public Movement_ped MovementPed
        {
            get { return _Phase?.Sequence?.Site?.Movement_peds.FirstOrDefault(m => m.Origin == Movement_ped_origin && m.Type == Movement_ped_type && m.Stage_no == Movement_ped_stage_no); }
        }

        public bool IsMovementPedExisting
        {
            get { Movement_ped ped = MovementPed; return ped != null && ped.Exists; }
        }

        public string PhaseMovement_Ped_Code
        {
            get { return string.Format("{0}-{1}-{2}", Entity.Movement_ped_origin, Movement_ped_type, Movement_ped_stage_no); }
        }
    }
}
