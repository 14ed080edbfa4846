namespace AlroVex.SI.Data
{
    public partial class Analysis : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Analysis>
    {
        public Analysis()
            : this(null)
        {
        }

        public Analysis(AlroVex.SI.Entities.ProjectDB.Analysis entity)
            : base(entity)
        {
        }
    }
}
