namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_decel_param.
    /// </summary>
    public partial class Mc_decel_param
    {
    }
}
