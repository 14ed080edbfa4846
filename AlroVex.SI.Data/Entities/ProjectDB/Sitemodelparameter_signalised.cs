namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_signalised.
    /// </summary>
    public partial class Sitemodelparameter_signalised
    {
    }
}
