namespace AlroVex.SI.Data
{
    public partial class Leg_roundabout : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_roundabout>
    {
        public Leg_roundabout()
            : this(null)
        {
        }

        public Leg_roundabout(AlroVex.SI.Entities.ProjectDB.Leg_roundabout entity)
            : base(entity)
        {
        }
    }
}
