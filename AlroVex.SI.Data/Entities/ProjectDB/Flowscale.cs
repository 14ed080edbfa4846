namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Flowscale.
    /// </summary>
    public partial class Flowscale
    {
    }
}
