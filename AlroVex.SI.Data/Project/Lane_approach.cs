namespace AlroVex.SI.Data
{
    public partial class Lane_approach : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach>
    {
        public Lane_approach()
            : this(null)
        {
        }

        public Lane_approach(AlroVex.SI.Entities.ProjectDB.Lane_approach entity)
            : base(entity)
        {
        }
    }
}
