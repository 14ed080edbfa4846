namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_network_vehicle_mc
    {
    }
}
