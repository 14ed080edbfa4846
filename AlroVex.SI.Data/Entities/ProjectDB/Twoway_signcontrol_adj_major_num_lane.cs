namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Twoway_signcontrol_adj_major_num_lane.
    /// </summary>
    public partial class Twoway_signcontrol_adj_major_num_lane
    {
    }
}
