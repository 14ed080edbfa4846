namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_approach_mc.
    /// </summary>
    public partial class Lane_approach_mc
    {
    }
}
