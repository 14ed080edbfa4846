namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane.
    /// </summary>
    public partial class Lane
    {
    }
}
