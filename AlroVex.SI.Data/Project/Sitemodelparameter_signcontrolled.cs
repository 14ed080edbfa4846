namespace AlroVex.SI.Data
{
    public partial class Sitemodelparameter_signcontrolled : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled>
    {
        public Sitemodelparameter_signcontrolled()
            : this(null)
        {
        }

        public Sitemodelparameter_signcontrolled(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signcontrolled entity)
            : base(entity)
        {
        }
    }
}
