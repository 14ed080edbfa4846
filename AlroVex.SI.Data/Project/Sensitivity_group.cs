namespace AlroVex.SI.Data
{
    public partial class Sensitivity_group : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sensitivity_group>
    {
        public Sensitivity_group()
            : this(null)
        {
        }

        public Sensitivity_group(AlroVex.SI.Entities.ProjectDB.Sensitivity_group entity)
            : base(entity)
        {
        }
    }
}
