/*
 * Names the scopes a change may apply to, from a single leg, direction or phase up to all sites,
 * and whether movement display data comes from input or output.
 */
namespace AlroVex.SI.UI.Controls
{
    internal enum enumSIApplyToModes
    {
        Intersection,
        Leg,
        ApproachLanes,
        ExitLanes,
        Direction,
        BothDirections,
        Freeway,
        Sequence,
        Phase,
        AllSitesAllLegs,
        AllSitesAllLanes,
        AllPhasesAllSequences,
        AllMovementsAllSequences,
        AllSitesAllFreeways,
        AllSequencesAllSites,
        SitesOnly
    }

    public enum enumSIMovementDisplayDataSource
    {
        Input,
        Output
    }
}
