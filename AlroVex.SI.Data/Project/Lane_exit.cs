namespace AlroVex.SI.Data
{
    public partial class Lane_exit : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_exit>
    {
        public Lane_exit()
            : this(null)
        {
        }

        public Lane_exit(AlroVex.SI.Entities.ProjectDB.Lane_exit entity)
            : base(entity)
        {
        }
    }
}
