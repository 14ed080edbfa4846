namespace AlroVex.SI.Data
{
    public partial class SiteFolder : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteFolder>
    {
        public SiteFolder()
            : this(null)
        {
        }

        public SiteFolder(AlroVex.SI.Entities.ProjectDB.SiteFolder entity)
            : base(entity)
        {
        }
    }
}
