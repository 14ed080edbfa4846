namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Result_target.
    /// </summary>
    public partial class Result_target
    {
    }
}
