/*
 * Defines option sets for quick input and tab grouping: which legs, sites, networks, routes, MCs
 * or phases an entry reaches, and how defaults and detection are set. Values follow declaration
 * order from zero, so inserting a member renumbers those after it.
 */
using System.ComponentModel;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    #region ENUMERATIONS

    /// <summary>
    /// The converter type is applied to the whole enum; only SitesFirst and NetworksFirst carry
    /// Description text, and None has none.
    /// </summary>
    [TypeConverter(typeof(EnumDescriptionTypeConverter))]
    public enum ManageTabsGroupingOptions
    {
        None,
        [Description("Network Sites By Sites")]
        SitesFirst,
        [Description("Network Sites By Networks")]
        NetworksFirst
    }

    public enum enumSIQuickInputGradeOptions
    {
        CurrentLegBothDirections,
        CurrentLegCurrentDirection,
        CurrentSiteAllLegs,
        AllSitesAllLegsCurrentFolder,
        AllSitesAllLegs,
        AllSitesAllLegsAllSelectedNetworks,
        AllSitesAllLegsAllNetworks
    }

    public enum enumSIQuickInputDefaultSettingModes
    {
        Defaults,
        EqualValues
    }

    public enum enumSIQuickInputDetectedSettingModes
    {
        Undetected,
        Detected
    }

    public enum enumSIQuickInputTargetOptions
    {
        /// <summary>
        /// None is zero, so an unset target reads as no target; the members are not ordered by
        /// scope (CurrentLeg is 3, AllSites is 2), so comparing them numerically says nothing about
        /// breadth.
        /// </summary>
        None,
        AllSitesCurrentFolder,
        AllSites,
        CurrentLeg,
        CurrentSiteAllLegs,
        AllSitesAllLegs,
        AllSitesAllLegsCurrentFolder,
        AllNetworksCurrentFolder,
        AllNetworks,
        AllRoutes,
        AllNetworksAllRoutes,
        AllNetworksAllRoutesCurrentFolder,
        AllCCGs,
        CurrentApproachLane,
        AllNetworkSitesAllLegs,
        AllSitesAllSelectedNetworks,
        AllSitesAllNetworks,
        CurrentSite,
        AllSitesAllLegsAllSelectedNetworks,
        AllSitesAllLegsAllNetworks,
        AllSelectedNetworksAllRoutes,
        AllCCGsAllNetworksCurrentFolder,
        AllCCGsAllNetworks,
        AllSiteScenarioIDsCurrentNetworkScenario,
        CurrentODVolume,
        AllODVolumes,
        AllODVolumesCurrentFolder,
        AllODVolumesAllFolders
    }

    public enum enumSIQuickInputTargetMCOptions
    {
        None,
        CurrentMC,
        AllMCs
    }


    public enum enumSIQuickInputODGrowthRateSettingOptions
    {
        Current,
        Both
    }

    public enum enumSIQuickInputTargetPhaseOptions
    {
        /// <summary>
        /// None is zero here as well; CCG and site options alternate in blocks, so breadth cannot
        /// be read from the number.
        /// </summary>
        None,
        AllPhasesCurrentSequence,
        AllPhasesAllSequences,
        AllSitesAllPhasesAllSequencesCurrentFolder,
        AllSitesAllPhasesAllSequences,
        AllPhasesCurrentCCGSequence,
        AllPhasesAllCCGSequences,
        AllCCGsAllPhasesAllSequences,
        AllSitesAllSelectedNetworksAllPhasesAllSequences,
        AllSitesAllNetworksAllPhasesAllSequences,
        AllCCGsAllNetworksAllPhasesAllSequencesCurrentFolder,
        AllCCGsAllNetworksAllPhasesAllSequences
    }

    #endregion
}
