namespace AlroVex.SI.Data
{
    public partial class Lane_segment_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_segment_mc>
    {
        public Lane_segment_mc()
            : this(null)
        {
        }

        public Lane_segment_mc(AlroVex.SI.Entities.ProjectDB.Lane_segment_mc entity)
            : base(entity)
        {
        }
    }
}
