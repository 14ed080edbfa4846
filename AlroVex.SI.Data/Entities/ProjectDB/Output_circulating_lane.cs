namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_circulating_lane
    {
    }
}
