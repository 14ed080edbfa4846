namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_site_pedestrian
    {
    }
}
