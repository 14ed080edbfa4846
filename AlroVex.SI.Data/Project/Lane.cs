namespace AlroVex.SI.Data
{
    public partial class Lane : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane>
    {
        public Lane()
            : this(null)
        {
        }

        public Lane(AlroVex.SI.Entities.ProjectDB.Lane entity)
            : base(entity)
        {
        }
    }
}
