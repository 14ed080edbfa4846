namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_movement_mc.
    /// </summary>
    public partial class Lane_movement_mc
    {
    }
}
