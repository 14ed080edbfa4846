namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_item.
    /// </summary>
    public partial class Leg_item
    {
    }
}
