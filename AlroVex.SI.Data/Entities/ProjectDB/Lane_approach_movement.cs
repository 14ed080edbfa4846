namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach_movement.
    /// </summary>
    public partial class Lane_approach_movement
    {
    }
}
