namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Gapacceptance_specific_app.
    /// </summary>
    public partial class Gapacceptance_specific_app
    {
    }
}
