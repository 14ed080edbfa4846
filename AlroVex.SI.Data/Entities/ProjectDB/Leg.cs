namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg.
    /// </summary>
    public partial class Leg
    {
    }
}
