namespace AlroVex.SI.Data
{
    public partial class Movement_ped : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_ped>
    {
        public Movement_ped()
            : this(null)
        {
        }

        public Movement_ped(AlroVex.SI.Entities.ProjectDB.Movement_ped entity)
            : base(entity)
        {
        }
    }
}
