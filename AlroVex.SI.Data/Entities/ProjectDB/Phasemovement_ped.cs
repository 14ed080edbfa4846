namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phasemovement_ped.
    /// </summary>
    public partial class Phasemovement_ped
    {
    }
}
