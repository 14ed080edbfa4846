namespace AlroVex.SI.Data
{
    public partial class Repository_model_custom : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Repository_model_custom>
    {
        public Repository_model_custom()
            : this(null)
        {
        }

        public Repository_model_custom(AlroVex.SI.Entities.ProjectDB.Repository_model_custom entity)
            : base(entity)
        {
        }
    }
}
