/*
 * Declares twelve target scopes for quick input, each pairing current or all sequences with a
 * site, CCG, folder or network range. None is listed first, so it is the zero default.
 */
namespace AlroVex.SI.UI.Windows
{
    public enum enumSIQuickInputTargetSequenceOptions
    {
        None, CurrentSequenceCurrentSite, AllSequencesCurrentSite, AllSequencesAllSites,
        AllSequencesAllSitesCurrentFolder, CurrentSequenceCurrentCCG, AllSequencesCurrentCCG,
        AllSequencesAllCCGs, AllSequencesAllSitesAllSelectedNetworks, AllSequencesAllSitesAllNetworks,
        AllSequencesAllCCGSAllNetworksCurrentFolder, AllSequencesAllCCGSAllNetworks
    }
}
