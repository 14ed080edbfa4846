namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach.
    /// </summary>
    public partial class Lane_approach
    {
    }
}
