namespace AlroVex.SI.Data
{
    public partial class Sitemodelparameter_roundabout : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_roundabout>
    {
        public Sitemodelparameter_roundabout()
            : this(null)
        {
        }

        public Sitemodelparameter_roundabout(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_roundabout entity)
            : base(entity)
        {
        }
    }
}
