namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sensitivity_group.
    /// </summary>
    public partial class Sensitivity_group
    {
    }
}
