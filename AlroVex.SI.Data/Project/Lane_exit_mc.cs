namespace AlroVex.SI.Data
{
    public partial class Lane_exit_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_exit_mc>
    {
        public Lane_exit_mc()
            : this(null)
        {
        }

        public Lane_exit_mc(AlroVex.SI.Entities.ProjectDB.Lane_exit_mc entity)
            : base(entity)
        {
        }
    }
}
