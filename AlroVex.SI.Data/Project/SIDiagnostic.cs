namespace AlroVex.SI.Data
{
    public partial class SIDiagnostic : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SIDiagnostic>
    {
        public SIDiagnostic()
            : this(null)
        {
        }

        public SIDiagnostic(AlroVex.SI.Entities.ProjectDB.SIDiagnostic entity)
            : base(entity)
        {
        }
    }
}
