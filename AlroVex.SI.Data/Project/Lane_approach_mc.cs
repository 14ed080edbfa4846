namespace AlroVex.SI.Data
{
    public partial class Lane_approach_mc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach_mc>
    {
        public Lane_approach_mc()
            : this(null)
        {
        }

        public Lane_approach_mc(AlroVex.SI.Entities.ProjectDB.Lane_approach_mc entity)
            : base(entity)
        {
        }
    }
}
