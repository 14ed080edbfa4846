namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Twoway_signcontrol_adj_geometry_control.
    /// </summary>
    public partial class Twoway_signcontrol_adj_geometry_control
    {
    }
}
