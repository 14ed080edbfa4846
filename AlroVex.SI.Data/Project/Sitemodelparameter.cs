namespace AlroVex.SI.Data
{
    public partial class Sitemodelparameter : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter>
    {
        public Sitemodelparameter()
            : this(null)
        {
        }

        public Sitemodelparameter(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter entity)
            : base(entity)
        {
        }
    }
}
