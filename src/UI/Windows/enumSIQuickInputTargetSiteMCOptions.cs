/*
 * Declares four site and MC target scopes for quick input, with None as the zero default.
 */
namespace AlroVex.SI.UI.Windows
{
    public enum enumSIQuickInputTargetSiteMCOptions
    {
        None, AllSitesCurrentMC, SiteAllMCs, AllSitesAllMCs
    }
}
