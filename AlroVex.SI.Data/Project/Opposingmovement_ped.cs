using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A pedestrian movement that opposes (or not) the vehicle movement it belongs to.
    /// </summary>
    public partial class Opposingmovement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped>
    {
        public Opposingmovement_ped()
            : this(null)
        {
        }

        public Opposingmovement_ped(AlroVex.SI.Entities.ProjectDB.Opposingmovement_ped entity)
            : base(entity)
        {
        }

        public bool Opposing { get => Entity.Opposing; set => Set(Entity.Opposing, value, v => Entity.Opposing = v, nameof(Opposing)); }
        public float Proportionopposing { get => Entity.Proportionopposing; set => Set(Entity.Proportionopposing, value, v => Entity.Proportionopposing = v, nameof(Proportionopposing)); }
        public enumSILegOrientations Opposingmovement_ped_origin { get => (enumSILegOrientations)Entity.Opposingmovement_ped_origin; set => Set(Entity.Opposingmovement_ped_origin, (int)value, v => Entity.Opposingmovement_ped_origin = v, nameof(Opposingmovement_ped_origin)); }
        public int Opposingmovement_ped_type { get => Entity.Opposingmovement_ped_type; set => Set(Entity.Opposingmovement_ped_type, value, v => Entity.Opposingmovement_ped_type = v, nameof(Opposingmovement_ped_type)); }
        public int Opposingmovement_ped_stage_no { get => Entity.Opposingmovement_ped_stage_no; set => Set(Entity.Opposingmovement_ped_stage_no, value, v => Entity.Opposingmovement_ped_stage_no = v, nameof(Opposingmovement_ped_stage_no)); }

        internal Movement_vehicle_od _Movement_vehicle_od;

        /// <summary>
        /// The opposing pedestrian movement.
        /// </summary>
        public Movement_ped OpposingMovementPed
        {
            get { return _Movement_vehicle_od?.Site?.Movement_peds.FirstOrDefault(m => m.Origin == Opposingmovement_ped_origin && m.Type == Opposingmovement_ped_type && m.Stage_no == Opposingmovement_ped_stage_no); }
        }

        public bool IsOpposingMovPedExisting
        {
            get { Movement_ped ped = OpposingMovementPed; return ped != null && ped.Exists; }
        }
    }
}
