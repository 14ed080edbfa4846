namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Opposingmovement_ped.
    /// </summary>
    public partial class Opposingmovement_ped
    {
    }
}
