namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Analysis.
    /// </summary>
    public partial class Analysis
    {
    }
}
