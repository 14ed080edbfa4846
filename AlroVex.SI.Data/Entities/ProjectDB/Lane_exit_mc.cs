namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_exit_mc.
    /// </summary>
    public partial class Lane_exit_mc
    {
    }
}
