/*
 * Defines the enumerations behind the main UI and user settings: tree views, tabbed content,
 * volume input dialogs, output reports and their IDs, variable-run and graph quantities, volume
 * entry and growth models, validated ID box kinds and zone settings. Several sets are paired by
 * number or by name, so a change to one often needs a matching change to its partner.
 */
using System.Windows;

namespace AlroVex.SI.UI
{
    #region ENUMERATIONS

    #region GENERAL ENUMERATIONS

    /// <summary>
    /// This is an enumerator that is used when the main form is defining the main tree-structure.
    /// </summary>
    public enum enumTreeViews
    {
        /// <summary>
        /// Null is zero, so an unset enumTreeViews reads as Null.
        /// </summary>
        Null,
        Site,
        Network,
        Assign,
        Route,
        Tools,
        VolumeStore
    }

    public enum enumTabbedContent
    {
        /// <summary>
        /// Starting at zero, the tabs count up to tabGraph at 9; inserting a tab renumbers every
        /// one after it.
        /// </summary>
        tabGeometryLayout = 0,
        tabVolumeSummary,
        tabInputReport, 
        tabDebugOutput,
        tabDetailedOutput,
        tabIntersectionSummary,
        tabMovementSummary,
        tabLaneSummary,
        tabPhasingSummary,
        tabGraph,
    }

    #endregion

    #region USER SETTINGS ENUMERATIONS

    public enum enumVolumeInputDialogs
    {
        AssignBinDialog,
        ODVolumesDialog,
        /// <summary>
        /// Unknown is set apart at 9999, so the two real dialogs keep the values 0 and 1.
        /// </summary>
        Unknown = 9999
    }

    public enum enumSIUserSettingsOutputReports
    {
        /// <summary>
        /// Numbering from 1 follows declaration order, ending with MovementTimingCCG at 25; these
        /// values are positions, not the report IDs of the next enum.
        /// </summary>
        DetailedOutput = 1,
        IntersectionSummary,
        MovementSummary,
        LaneSummary,
        LaneFlows,
        LOSSummary,
        PhasingSummary,
        TimingAnalysis,
        MovementTimingReport,
        RouAnalysisReport,
        RouMeteringReport,
        SignControlAnalysis,
        Graphs,
        LaneChanges,
        SignalCoordination,
        TimingAnalysisCCG,
        PhasingSummaryCCG,
        LaneBlockage,
        CriticalMovementsReport,
        VariableRun,
        GraphsCCG,
        VariableRunCCG,
        SaturationFlows,
        CriticalMovementsCCG,
        MovementTimingCCG
    }

    public enum enumSIUserSettingsOutputReportIDs
    {
        /// <summary>
        /// IDs are fixed by hand and differ from the positions above, e.g. MovementSummary is 3
        /// there but 103 here, so matching the two must go by name; only DetailedOutput is 1 in
        /// both.
        /// </summary>
        DetailedOutput = 1,
        MovementSummary = 103,
        PhasingSummary = 104,
        IntersectionSummary = 107,
        LaneSummary = 108,
        LaneFlows = 109,
        LOSSummary = 110,
        TimingAnalysis = 111,
        MovementTimingReport = 112,
        CriticalMovementsReport = 113,
        SaturationFlows = 114,
        SignalCoordination = 115,
        SignControlAnalysis = 116,
        RouAnalysisReport = 117,
        Graphs = 118,
        LaneBlockage = 119,
        LaneChanges = 120,
        RouMeteringReport = 121,
        VariableRun = 122,
        MultiSequenceAnalysis = 126,
        QueueAnalysis = 127,
    }

    public enum enumSIVariableRunIDs
    {
        /// <summary>
        /// Each quantity has the same number as its partner in
        /// enumSIUserSettingsGraphSeriesProperites, e.g. CycleTime is 17 in both, so a cast keeps
        /// the pairing only while both lists stay in step.
        /// </summary>
        DelayWorstMov = 1,
        DelayAvgPersons,
        BackOfQueueVeh,
        StopRate,
        PerfIndex,
        TravelSpeed,
        DegSatn,
        PracSpareCap,
        EffCap,
        DemandFlow,
        Cost,
        Fuel,
        CO2,
        CO,
        HC,
        NOx,
        CycleTime,
        BackOfQueueDist,
        ArrivalFlow,
        SpeedEfficiency,
        LOS,
        DelayTotal,
        EffectiveStops,
        TravelDistance,
        TravelTime,
    }

    public enum enumSIUserSettingsGraphSeriesProperites
    {
        Delay_WorstMovement = 1,
        Delay_Average,
        Queue_Percentile_Veh,
        StopRate,
        PerformanceIndex,
        TravelSpeed,
        DegreeOfSaturation,
        PracticalSpareCapacity,
        Capacity_TotalEffective,
        DemandFlow_Total,
        Cost_Total,
        Fuel_Total,
        CO2_Total,
        CO_Total,
        HC_Total,
        NOx_Total,
        CycleTime,
        Queue_Percentile_Dist,
        Arrivalflow_Total,
        SpeedEfficiency,
        LevelOfService,
        Delay_control_total,
        Stop_total,
        Travel_distance_total,
        Travel_time_total,
    }

    public enum enumSIVolumeEntryMethods
    {
        SeparateLVHV,
        TotalVehHVPercent,
        TotalVehHVVeh,
    }

    public enum enumVolumeCalculatorGrowthModel
    {
        Uniform,
        Compound
    }
    #endregion

    #region FOR ASSIGNMENT ASSIGN BIN AND/OR AVV

    public enum enumSIValidatedIDBoxType
    {
        VolumeBin,
        Zone,
        TripMatrix,
        FixedPaths,
        Path,
        VolumeSet,
        AssignScenario,
        SiteScenario,
        AssignNetwork,
        NetworkScenario,
        Route
    }

    #endregion

    #region ZONES

    public enum enumSIZonePairConfig
    {
        OneWay,
        TwoWay
    }
    public enum enumSIZoneConnectorSegments
    {
        /// <summary>
        /// Points run anticlockwise from East in eight steps, so North is 2, West is 4 and
        /// SouthEast is 7.
        /// </summary>
        East,
        NorthEast,
        North,
        NorthWest,
        West,
        SouthWest,
        South,
        SouthEast
    }
    #endregion

    #endregion
}

namespace AlroVex.SI.UI.Classes
{
    #region CLASSES IMPLEMENTED AT THE MIDDLE-SYSTEM SCOPE
    public enum MultiDataItemReportType
    {
        /// <summary>
        /// Normal is zero, the value an unset field of this type holds.
        /// </summary>
        Normal,
        MultiSite,
        MultiNetwork,
        MultiRoute
    }
    #endregion
}
