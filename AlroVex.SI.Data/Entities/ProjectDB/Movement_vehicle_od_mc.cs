namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Movement_vehicle_od_mc.
    /// </summary>
    public partial class Movement_vehicle_od_mc
    {
    }
}
