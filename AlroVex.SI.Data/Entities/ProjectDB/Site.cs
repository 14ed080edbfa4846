namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Site.
    /// </summary>
    public partial class Site
    {
    }
}
