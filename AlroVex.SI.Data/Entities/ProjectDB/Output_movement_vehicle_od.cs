namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_vehicle_od
    {
    }
}
