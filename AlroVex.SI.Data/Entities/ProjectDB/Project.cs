namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Project.
    /// </summary>
    public partial class Project
    {
    }
}
