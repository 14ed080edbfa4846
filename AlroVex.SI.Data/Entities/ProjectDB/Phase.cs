namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phase.
    /// </summary>
    public partial class Phase
    {
    }
}
