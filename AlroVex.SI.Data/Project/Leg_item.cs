namespace AlroVex.SI.Data
{
    public partial class Leg_item : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_item>
    {
        public Leg_item()
            : this(null)
        {
        }

        public Leg_item(AlroVex.SI.Entities.ProjectDB.Leg_item entity)
            : base(entity)
        {
        }
    }
}
