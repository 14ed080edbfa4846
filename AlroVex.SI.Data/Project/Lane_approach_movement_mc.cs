namespace AlroVex.SI.Data
{
    public partial class Lane_approach_movement_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc>
    {
        public Lane_approach_movement_mc()
            : this(null)
        {
        }

        public Lane_approach_movement_mc(AlroVex.SI.Entities.ProjectDB.Lane_approach_movement_mc entity)
            : base(entity)
        {
        }
    }
}
