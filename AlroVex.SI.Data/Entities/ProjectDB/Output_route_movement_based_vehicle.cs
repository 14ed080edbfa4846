namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_route_movement_based_vehicle
    {
    }
}
