namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_accel_param.
    /// </summary>
    public partial class Mc_accel_param
    {
    }
}
