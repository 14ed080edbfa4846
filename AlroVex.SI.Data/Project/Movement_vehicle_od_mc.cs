namespace AlroVex.SI.Data
{
    public partial class Movement_vehicle_od_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc>
    {
        public Movement_vehicle_od_mc()
            : this(null)
        {
        }

        public Movement_vehicle_od_mc(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od_mc entity)
            : base(entity)
        {
        }
    }
}
