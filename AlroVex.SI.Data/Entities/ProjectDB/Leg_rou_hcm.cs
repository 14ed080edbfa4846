namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Leg_rou_hcm.
    /// </summary>
    public partial class Leg_rou_hcm
    {
    }
}
