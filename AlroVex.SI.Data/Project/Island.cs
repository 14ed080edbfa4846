namespace AlroVex.SI.Data
{
    public partial class Island : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Island>
    {
        public Island()
            : this(null)
        {
        }

        public Island(AlroVex.SI.Entities.ProjectDB.Island entity)
            : base(entity)
        {
        }
    }
}
