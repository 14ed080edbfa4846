namespace AlroVex.SI.Data
{
    public partial class Phase : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Phase>
    {
        public Phase()
            : this(null)
        {
        }

        public Phase(AlroVex.SI.Entities.ProjectDB.Phase entity)
            : base(entity)
        {
        }
    }
}
