namespace AlroVex.SI.Data
{
    public partial class Site_modelsetting : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Site_modelsetting>
    {
        public Site_modelsetting()
            : this(null)
        {
        }

        public Site_modelsetting(AlroVex.SI.Entities.ProjectDB.Site_modelsetting entity)
            : base(entity)
        {
        }
    }
}
