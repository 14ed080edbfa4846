namespace AlroVex.SI.Data
{
    public partial class Mc_merge_param : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Mc_merge_param>
    {
        public Mc_merge_param()
            : this(null)
        {
        }

        public Mc_merge_param(AlroVex.SI.Entities.ProjectDB.Mc_merge_param entity)
            : base(entity)
        {
        }
    }
}
