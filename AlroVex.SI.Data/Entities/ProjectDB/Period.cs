namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Period.
    /// </summary>
    public partial class Period
    {
    }
}
