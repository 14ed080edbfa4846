namespace AlroVex.SI.Data
{
    public partial class Sequence : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sequence>
    {
        public Sequence()
            : this(null)
        {
        }

        public Sequence(AlroVex.SI.Entities.ProjectDB.Sequence entity)
            : base(entity)
        {
        }
    }
}
