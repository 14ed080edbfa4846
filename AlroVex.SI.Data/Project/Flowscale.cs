namespace AlroVex.SI.Data
{
    public partial class Flowscale : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Flowscale>
    {
        public Flowscale()
            : this(null)
        {
        }

        public Flowscale(AlroVex.SI.Entities.ProjectDB.Flowscale entity)
            : base(entity)
        {
        }
    }
}
