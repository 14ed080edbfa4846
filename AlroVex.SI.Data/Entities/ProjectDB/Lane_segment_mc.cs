namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_segment_mc.
    /// </summary>
    public partial class Lane_segment_mc
    {
    }
}
