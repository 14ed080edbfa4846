namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Opposingmovement_vehicle.
    /// </summary>
    public partial class Opposingmovement_vehicle
    {
    }
}
