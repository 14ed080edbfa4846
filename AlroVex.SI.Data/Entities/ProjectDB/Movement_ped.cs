namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_ped.
    /// </summary>
    public partial class Movement_ped
    {
    }
}
