namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_exit_merge_param.
    /// </summary>
    public partial class Lane_exit_merge_param
    {
    }
}
