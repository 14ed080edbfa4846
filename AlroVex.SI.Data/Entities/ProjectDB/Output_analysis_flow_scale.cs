namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_analysis_flow_scale
    {
    }
}
