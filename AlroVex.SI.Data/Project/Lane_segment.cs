namespace AlroVex.SI.Data
{
    public partial class Lane_segment : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_segment>
    {
        public Lane_segment()
            : this(null)
        {
        }

        public Lane_segment(AlroVex.SI.Entities.ProjectDB.Lane_segment entity)
            : base(entity)
        {
        }
    }
}
