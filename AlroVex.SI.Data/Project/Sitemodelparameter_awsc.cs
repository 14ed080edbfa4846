namespace AlroVex.SI.Data
{
    public partial class Sitemodelparameter_awsc : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc>
    {
        public Sitemodelparameter_awsc()
            : this(null)
        {
        }

        public Sitemodelparameter_awsc(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_awsc entity)
            : base(entity)
        {
        }
    }
}
