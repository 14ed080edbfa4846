namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_movement.
    /// </summary>
    public partial class Lane_movement
    {
    }
}
