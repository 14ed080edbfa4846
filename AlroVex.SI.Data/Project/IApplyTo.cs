using System.Collections.Generic;

namespace AlroVex.SI.Data
{
    // The "apply to" scopes of an input value: the input windows' apply-to buttons, check boxes,
    // combo boxes and radio buttons give the bound record's property (by its binding path) to every
    // record of the chosen scope through the interface the record implements.

    public interface IApplyToIntersection
    {
        void ApplyToIntersection(string parameterName);
    }

    public interface IApplyToLeg
    {
        void ApplyToLeg(string parameterName);
    }

    public interface IApplyToDirection
    {
        void ApplyToDirection(string parameterName);
    }

    public interface IApplyToBothDirection
    {
        void ApplyToBothDirection(string parameterName);
    }

    public interface IApplyToFreeway
    {
        void ApplyToFreeway(string parameterName);
    }

    public interface IApplyToSequence
    {
        void ApplyToSequence(string parameterName);
    }

    public interface IApplyToPhase
    {
        void ApplyToPhase(string parameterName);
    }

    /// <summary>
    /// A sequence record whose value can go to the sequences of all sites (applied through
    /// IApplyToSequence).
    /// </summary>
    public interface IAllSequencesAllSites
    {
        void ApplyToAllSequencesAllSites(string parameterName);
    }

    /// <summary>
    /// A movement timing record whose value can go to the same movement in all sequences of its site.
    /// </summary>
    public interface IAllMovementsAllSequences
    {
        void AllMovementsAllSequences(string parameterName);
    }

    public interface IAllSites
    {
        void ApplyToAllSites(string parameterName);
    }

    public interface IAllSitesModelParameter
    {
        void ApplyToAllSitesModelParameter(string parameterName);
    }

    public interface IAllSitesAnalysi
    {
        void ApplyToAllSitesAnalysi(string parameterName);
    }

    public interface IAllSitesAllLegsAllNetworks
    {
        void ApplyToAllSitesAllLegsAllNetworks(string parameterName);
    }

    public interface IAllSitesAllMCs
    {
        void ApplyToAllSitesAllMCs(string parameterName);
    }

    public interface IAllSitesAllNetworks
    {
        void ApplyToAllSitesAllNetworks(string parameterName);
    }

    public interface IAllSitesAllNetworksAllMCs
    {
        void ApplyToAllSitesAllNetworksAllMCs(string parameterName);
    }

    public interface IAllSitesAllNetworksAnalysis
    {
        void ApplyToAllSitesAllNetworksAnalysis(string parameterName);
    }

    public interface IAllSitesAllNetworksCurrentMC
    {
        void ApplyToAllSitesAllNetworksCurrentMC(string parameterName);
    }

    public interface IAllSitesAllNetworksModelParameter
    {
        void ApplyToAllSitesAllNetworksModelParameter(string parameterName);
    }

    public interface IAllSitesAllSelectedNetworks
    {
        void ApplyToAllSitesAllSelectedNetworks(string parameterName);
    }

    public interface IAllSitesAllSelectedNetworksAllMCs
    {
        void ApplyToAllSitesAllSelectedNetworksAllMCs(string parameterName);
    }

    public interface IAllSitesAllSelectedNetworksAnalysis
    {
        void ApplyToAllSitesAllSelectedNetworksAnalysis(string parameterName);
    }

    public interface IAllSitesAllSelectedNetworksCurrentMC
    {
        void ApplyToAllSitesAllSelectedNetworksCurrentMC(string parameterName);
    }

    public interface IAllSitesAllSelectedNetworksModelParameter
    {
        void ApplyToAllSitesAllSelectedNetworksModelParameter(string parameterName);
    }

    public interface IAllSitesCost
    {
        void ApplyToAllSitesCost(string parameterName);
    }

    public interface IAllSitesCurrentFolder
    {
        void ApplyToAllSitesCurrentFolder(string parameterName);
    }

    public interface IAllSitesCurrentFolderAllMCs
    {
        void ApplyToAllSitesCurrentFolderAllMCs(string parameterName);
    }

    public interface IAllSitesCurrentFolderAnalysis
    {
        void ApplyToAllSitesCurrentFolderAnalysis(string parameterName);
    }

    public interface IAllSitesCurrentFolderCurrentMC
    {
        void ApplyToAllSitesCurrentFolderCurrentMC(string parameterName);
    }

    public interface IAllSitesCurrentFolderModelParameter
    {
        void ApplyToAllSitesCurrentFolderModelParameter(string parameterName);
    }

    public interface IAllSitesCurrentMC
    {
        void ApplyToAllSitesCurrentMC(string parameterName);
    }

    public interface IApplyToAllNetworkSitesAllLegs
    {
        void ApplyToAllNetworkSitesAllLegs(string parameterName);
    }

    public interface IApplyToAllNetworkSitesAllLegsAllMCs
    {
        void ApplyToAllNetworkSitesAllLegsAllMCs(string parameterName);
    }

    public interface IApplyToAllNetworkSitesAllLegsCurrentMC
    {
        void ApplyToAllNetworkSitesAllLegsCurrentMC(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegs
    {
        void ApplyToAllSiteVolumeBinsAllLegs(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegsAllMC
    {
        void ApplyToAllSiteVolumeBinsAllLegsAllMC(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegsCurrentFolder
    {
        void ApplyToAllSiteVolumeBinsAllLegsCurrentFolder(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC
    {
        void ApplyToAllSiteVolumeBinsAllLegsCurrentFolderAllMC(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC
    {
        void ApplyToAllSiteVolumeBinsAllLegsCurrentFolderCurrentMC(string parameterName);
    }

    public interface IApplyToAllSiteVolumeBinsAllLegsCurrentMC
    {
        void ApplyToAllSiteVolumeBinsAllLegsCurrentMC(string parameterName);
    }

    public interface IApplyToAllSitesAllLanes
    {
        void ApplyToAllSitesAllLanes(string parameterName);
    }

    public interface IApplyToAllSitesAllLegs
    {
        void ApplyToAllSitesAllLegs(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsAllMCs
    {
        void ApplyToAllSitesAllLegsAllMCs(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsAllNetworksAllMCs
    {
        void ApplyToAllSitesAllLegsAllNetworksAllMCs(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsAllNetworksCurrentMC
    {
        void ApplyToAllSitesAllLegsAllNetworksCurrentMC(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsCurrentFolder
    {
        void ApplyToAllSitesAllLegsCurrentFolder(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsCurrentFolderAllMCs
    {
        void ApplyToAllSitesAllLegsCurrentFolderAllMCs(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsCurrentFolderCurrentMC
    {
        void ApplyToAllSitesAllLegsCurrentFolderCurrentMC(string parameterName);
    }

    public interface IApplyToAllSitesAllLegsCurrentMC
    {
        void ApplyToAllSitesAllLegsCurrentMC(string parameterName);
    }

    public interface IApplyToAssignCurrentODVolume
    {
        void ApplyToAssignCurrentODVolume(string parameterName);
    }

    public interface IApplyToAssignCurrentODVolumeCurrentMC
    {
        void ApplyToAssignCurrentODVolumeCurrentMC(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumes
    {
        void ApplyToAssignVolumeBinODVolumes(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumesAllFolders
    {
        void ApplyToAssignVolumeBinODVolumesAllFolders(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC
    {
        void ApplyToAssignVolumeBinODVolumesAllFoldersCurrentMC(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumesCurrentFolder
    {
        void ApplyToAssignVolumeBinODVolumesCurrentFolder(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC
    {
        void ApplyToAssignVolumeBinODVolumesCurrentFolderCurrentMC(string parameterName);
    }

    public interface IApplyToAssignVolumeBinODVolumesCurrentMC
    {
        void ApplyToAssignVolumeBinODVolumesCurrentMC(string parameterName);
    }

    public interface IApplyToCurrentApproachLane
    {
        void ApplyToCurrentApproachLane(string parameterName);
    }

    public interface IApplyToIntersectionAllMCs
    {
        void ApplyToIntersectionAllMCs(string parameterName);
    }

    public interface IApplyToIntersectionCurrentMC
    {
        void ApplyToIntersectionCurrentMC(string parameterName);
    }

    public interface IApplyToLegAllMCs
    {
        void ApplyToLegAllMCs(string parameterName);
    }

    public interface IApplyToLegCurrentMC
    {
        void ApplyToLegCurrentMC(string parameterName);
    }

    public interface IApplyToSiteVolumeBinAllLegs
    {
        void ApplyToSiteVolumeBinAllLegs(string parameterName);
    }

    public interface IApplyToSiteVolumeBinLeg
    {
        void ApplyToSiteVolumeBinLeg(string parameterName);
    }

    public interface ISiteAllMCs
    {
        void ApplyToSiteAllMCs(string parameterName);
    }

    // The network and route scopes; the route scopes that reach other networks give back the
    // networks they changed.

    public interface IAllNetworks
    {
        void ApplyToAllNetworks(string parameterName);
    }

    public interface IAllNetworksAllMCs
    {
        void ApplyToAllNetworksAllMCs(string parameterName);
    }

    public interface IAllNetworksAllRoutes
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutes(string parameterName);
    }

    public interface IAllNetworksAllRoutesAllMCs
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutesAllMCs(string parameterName);
    }

    public interface IAllNetworksAllRoutesCurrentFolder
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolder(string parameterName);
    }

    public interface IAllNetworksAllRoutesCurrentFolderAllMCs
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolderAllMCs(string parameterName);
    }

    public interface IAllNetworksAllRoutesCurrentFolderCurrentMC
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentFolderCurrentMC(string parameterName);
    }

    public interface IAllNetworksAllRoutesCurrentMC
    {
        IEnumerable<Network> ApplyToAllNetworksAllRoutesCurrentMC(string parameterName);
    }

    public interface IAllNetworksAnalysi
    {
        void ApplyToAllNetworksAnalysi(string parameterName);
    }

    public interface IAllNetworksCurrentFolder
    {
        void ApplyToAllNetworksCurrentFolder(string parameterName);
    }

    public interface IAllNetworksCurrentFolderAllMCs
    {
        void ApplyToAllNetworksCurrentFolderAllMCs(string parameterName);
    }

    public interface IAllNetworksCurrentFolderAnalysi
    {
        void ApplyToAllNetworksCurrentFolderAnalysi(string parameterName);
    }

    public interface IAllNetworksCurrentFolderCurrentMC
    {
        void ApplyToAllNetworksCurrentFolderCurrentMC(string parameterName);
    }

    public interface IAllNetworksCurrentMC
    {
        void ApplyToAllNetworksCurrentMC(string parameterName);
    }

    public interface IAllRoutes
    {
        void ApplyToAllRoutes(string parameterName);
    }

    public interface IAllRoutesAllMCs
    {
        void ApplyToAllRoutesAllMCs(string parameterName);
    }

    public interface IAllRoutesCurrentMC
    {
        void ApplyToAllRoutesCurrentMC(string parameterName);
    }

    public interface IAllSelectedNetworksAllRoutes
    {
        IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutes(string parameterName);
    }

    public interface IAllSelectedNetworksAllRoutesAllMCs
    {
        IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutesAllMCs(string parameterName);
    }

    public interface IAllSelectedNetworksAllRoutesCurrentMC
    {
        IEnumerable<Network> ApplyToAllSelectedNetworksAllRoutesCurrentMC(string parameterName);
    }

    public interface IAllSiteVolumeBinsAllFolders
    {
        void ApplyToAllSiteVolumeBinsAllFolders(string parameterName);
    }

    public interface IAllSiteVolumeBinsCurrentFolder
    {
        void ApplyToAllSitevolumeBinsCurrentFolder(string parameterName);
    }
}
