namespace AlroVex.SI.Data
{
    public partial class IslandConnection : EntityWrapper<AlroVex.SI.Entities.ProjectDB.IslandConnection>
    {
        public IslandConnection()
            : this(null)
        {
        }

        public IslandConnection(AlroVex.SI.Entities.ProjectDB.IslandConnection entity)
            : base(entity)
        {
        }
    }
}
