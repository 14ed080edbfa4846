namespace AlroVex.SI.Data
{
    public partial class Designlife : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Designlife>
    {
        public Designlife()
            : this(null)
        {
        }

        public Designlife(AlroVex.SI.Entities.ProjectDB.Designlife entity)
            : base(entity)
        {
        }
    }
}
