namespace AlroVex.SI.Data
{
    public partial class Sitemodelparameter_signalised : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised>
    {
        public Sitemodelparameter_signalised()
            : this(null)
        {
        }

        public Sitemodelparameter_signalised(AlroVex.SI.Entities.ProjectDB.Sitemodelparameter_signalised entity)
            : base(entity)
        {
        }
    }
}
