namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Marks a stored record of a project database whose changes the database context tracks.
    /// </summary>
    public interface IEntityWithChangeTracker
    {
    }
}
