namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Site_modelsetting.
    /// </summary>
    public partial class Site_modelsetting
    {
    }
}
