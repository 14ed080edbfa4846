namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_roundabout.
    /// </summary>
    public partial class Sitemodelparameter_roundabout
    {
    }
}
