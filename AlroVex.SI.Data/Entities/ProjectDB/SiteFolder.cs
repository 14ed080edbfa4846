namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a SiteFolder.
    /// </summary>
    public partial class SiteFolder
    {
    }
}
