namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_class.
    /// </summary>
    public partial class Movement_class
    {
    }
}
