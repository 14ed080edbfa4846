namespace AlroVex.SI.Data
{
    public partial class Lane_exit_merge_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param>
    {
        public Lane_exit_merge_param()
            : this(null)
        {
        }

        public Lane_exit_merge_param(AlroVex.SI.Entities.ProjectDB.Lane_exit_merge_param entity)
            : base(entity)
        {
        }
    }
}
