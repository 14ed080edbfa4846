namespace AlroVex.SI.Data
{
    public partial class Period : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Period>
    {
        public Period()
            : this(null)
        {
        }

        public Period(AlroVex.SI.Entities.ProjectDB.Period entity)
            : base(entity)
        {
        }
    }
}
