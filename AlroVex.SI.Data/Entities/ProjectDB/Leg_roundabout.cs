namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_roundabout.
    /// </summary>
    public partial class Leg_roundabout
    {
    }
}
