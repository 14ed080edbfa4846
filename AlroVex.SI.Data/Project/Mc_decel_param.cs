namespace AlroVex.SI.Data
{
    public partial class Mc_decel_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_decel_param>
    {
        public Mc_decel_param()
            : this(null)
        {
        }

        public Mc_decel_param(AlroVex.SI.Entities.ProjectDB.Mc_decel_param entity)
            : base(entity)
        {
        }
    }
}
