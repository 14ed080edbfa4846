namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_segment.
    /// </summary>
    public partial class Lane_segment
    {
    }
}
