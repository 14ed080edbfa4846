namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_lane_platoon
    {
    }
}
