namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a SIDiagnostic.
    /// </summary>
    public partial class SIDiagnostic
    {
    }
}
