namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Repository_model_custom.
    /// </summary>
    public partial class Repository_model_custom
    {
    }
}
