namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_merge_param.
    /// </summary>
    public partial class Mc_merge_param
    {
    }
}
