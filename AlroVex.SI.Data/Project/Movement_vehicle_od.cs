namespace AlroVex.SI.Data
{
    public partial class Movement_vehicle_od : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od>
    {
        public Movement_vehicle_od()
            : this(null)
        {
        }

        public Movement_vehicle_od(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od entity)
            : base(entity)
        {
        }
    }
}
