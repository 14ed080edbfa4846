namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_awsc.
    /// </summary>
    public partial class Sitemodelparameter_awsc
    {
    }
}
