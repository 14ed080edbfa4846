namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a IslandConnection.
    /// </summary>
    public partial class IslandConnection
    {
    }
}
