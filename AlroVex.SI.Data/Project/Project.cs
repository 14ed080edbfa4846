namespace AlroVex.SI.Data
{
    public partial class Project : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Project>
    {
        public Project()
            : this(null)
        {
        }

        public Project(AlroVex.SI.Entities.ProjectDB.Project entity)
            : base(entity)
        {
        }
    }
}
