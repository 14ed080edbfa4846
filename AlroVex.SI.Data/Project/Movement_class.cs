namespace AlroVex.SI.Data
{
    public partial class Movement_class : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_class>
    {
        public Movement_class()
            : this(null)
        {
        }

        public Movement_class(AlroVex.SI.Entities.ProjectDB.Movement_class entity)
            : base(entity)
        {
        }
    }
}
