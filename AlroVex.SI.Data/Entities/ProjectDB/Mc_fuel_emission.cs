namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_fuel_emission.
    /// </summary>
    public partial class Mc_fuel_emission
    {
    }
}
