namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_signcontrolled.
    /// </summary>
    public partial class Sitemodelparameter_signcontrolled
    {
    }
}
