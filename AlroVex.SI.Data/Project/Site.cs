namespace AlroVex.SI.Data
{
    public partial class Site : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Site>
    {
        public Site()
            : this(null)
        {
        }

        public Site(AlroVex.SI.Entities.ProjectDB.Site entity)
            : base(entity)
        {
        }
    }
}
