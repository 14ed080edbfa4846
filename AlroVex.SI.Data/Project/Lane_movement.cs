namespace AlroVex.SI.Data
{
    public partial class Lane_movement : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_movement>
    {
        public Lane_movement()
            : this(null)
        {
        }

        public Lane_movement(AlroVex.SI.Entities.ProjectDB.Lane_movement entity)
            : base(entity)
        {
        }
    }
}
