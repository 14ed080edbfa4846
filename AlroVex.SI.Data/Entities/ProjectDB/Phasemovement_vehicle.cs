namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phasemovement_vehicle.
    /// </summary>
    public partial class Phasemovement_vehicle
    {
    }
}
