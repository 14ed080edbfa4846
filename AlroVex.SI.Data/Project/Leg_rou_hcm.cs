namespace AlroVex.SI.Data
{
    public partial class Leg_rou_hcm : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm>
    {
        public Leg_rou_hcm()
            : this(null)
        {
        }

        public Leg_rou_hcm(AlroVex.SI.Entities.ProjectDB.Leg_rou_hcm entity)
            : base(entity)
        {
        }
    }
}
