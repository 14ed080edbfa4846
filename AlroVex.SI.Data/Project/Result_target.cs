namespace AlroVex.SI.Data
{
    public partial class Result_target : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Result_target>
    {
        public Result_target()
            : this(null)
        {
        }

        public Result_target(AlroVex.SI.Entities.ProjectDB.Result_target entity)
            : base(entity)
        {
        }
    }
}
