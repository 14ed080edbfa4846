using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A vehicle movement that opposes (or not) the vehicle movement it belongs to, with the share
    /// of it that opposes.
    /// </summary>
    public partial class Opposingmovement_vehicle : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle>
    {
        public Opposingmovement_vehicle()
            : this(null)
        {
        }

        public Opposingmovement_vehicle(AlroVex.SI.Entities.ProjectDB.Opposingmovement_vehicle entity)
            : base(entity)
        {
        }

        public bool Opposing { get => Entity.Opposing; set => Set(Entity.Opposing, value, v => Entity.Opposing = v, nameof(Opposing)); }
        public float Proportionopposing { get => Entity.Proportionopposing; set => Set(Entity.Proportionopposing, value, v => Entity.Proportionopposing = v, nameof(Proportionopposing)); }
        public enumSILegOrientations Opposingmovement_vehicle_origin { get => (enumSILegOrientations)Entity.Opposingmovement_vehicle_origin; set => Set(Entity.Opposingmovement_vehicle_origin, (int)value, v => Entity.Opposingmovement_vehicle_origin = v, nameof(Opposingmovement_vehicle_origin)); }
        public enumSILegOrientations Opposingmovement_vehicle_destination { get => (enumSILegOrientations)Entity.Opposingmovement_vehicle_destination; set => Set(Entity.Opposingmovement_vehicle_destination, (int)value, v => Entity.Opposingmovement_vehicle_destination = v, nameof(Opposingmovement_vehicle_destination)); }

        internal Movement_vehicle_od _Movement_vehicle_od;

        /// <summary>
        /// The opposing vehicle movement.
        /// </summary>
        public Movement_vehicle_od OpposingMovementVehOD
        {
            get { return _Movement_vehicle_od?.Site?.Movement_vehicle_ods.FirstOrDefault(m => m.Origin == Opposingmovement_vehicle_origin && m.Destination == Opposingmovement_vehicle_destination); }
        }
    }
}
