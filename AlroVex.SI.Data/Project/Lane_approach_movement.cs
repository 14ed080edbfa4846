namespace AlroVex.SI.Data
{
    public partial class Lane_approach_movement : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach_movement>
    {
        public Lane_approach_movement()
            : this(null)
        {
        }

        public Lane_approach_movement(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement entity)
            : base(entity)
        {
        }
    }
}
