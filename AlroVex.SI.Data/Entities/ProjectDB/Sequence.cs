namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sequence.
    /// </summary>
    public partial class Sequence
    {
    }
}
