namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Island.
    /// </summary>
    public partial class Island
    {
    }
}
