namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Designlife.
    /// </summary>
    public partial class Designlife
    {
    }
}
