namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter.
    /// </summary>
    public partial class Sitemodelparameter
    {
    }
}
