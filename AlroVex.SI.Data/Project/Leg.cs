namespace AlroVex.SI.Data
{
    public partial class Leg : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg>
    {
        public Leg()
            : this(null)
        {
        }

        public Leg(AlroVex.SI.Entities.ProjectDB.Leg entity)
            : base(entity)
        {
        }
    }
}
