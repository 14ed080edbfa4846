namespace AlroVex.SI.Data
{
    public partial class Mc_accel_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_accel_param>
    {
        public Mc_accel_param()
            : this(null)
        {
        }

        public Mc_accel_param(AlroVex.SI.Entities.ProjectDB.Mc_accel_param entity)
            : base(entity)
        {
        }
    }
}
