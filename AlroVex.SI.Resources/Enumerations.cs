namespace AlroVex.SI.Data
{
    public enum enumAssignInputDialogs
    {
        Unknown,
        AssignParametersDialog,
        AssignScenariosDialog
    }

    public enum enumAssignVolumeTypes
    {
        Assign,
        Fixed
    }

    public enum enumDemandSensitivityGroups
    {
        generalParameters,
        roundaboutParameters
    }

    public enum enumImportOptions
    {
        NewFolders,
        CurrentFolder,
        ExistingFolders
    }

    public enum enumInputDialogs
    {
        Unknown,
        PedestrianMovementsDialog,
        GapAcceptanceDialog,
        PhasingTimingDialog,
        PrioritiesDialog,
        RoundaboutsDialog,
        AdvancedModelSettingsDialog,
        DemandAndSensitivityAnalysisDialog,
        GeometryDialog,
        IntersectionDialog,
        LaneMovementsDialog,
        MovementDefinitionsDialog,
        SiteScenariosDialog,
        VehicleMovementDataDialog,
        VolumesDialog
    }

    public enum enumLaneConfig
    {
        Normal,
        TwoSegment
    }

    /// <summary>
    /// Lane configurations as Lane.Configuration holds them: 0 absent, 1 normal, 2 two-segment.
    /// </summary>
    public enum enumLaneConfiguration
    {
        kAbsent,
        kTwoSegment = 2,
        Extended = kTwoSegment,
        Normal = 1
    }

    /// <summary>
    /// The Control_type of a lane that flows on without stopping (4, as Lane holds it).
    /// </summary>
    public enum enumLaneControlType
    {
        Continuous = 4
    }

    public enum enumLegFlowDirection
    {
        DefinedCount,
        Right
    }

    /// <summary>
    /// Whether a licence expires, numbered as the licence clients' expiration mode (ab): 0 time-limited,
    /// 1 not time-limited.
    /// </summary>
    public enum enumLicenseExpiryType
    {
        TimeLimited = 0,
        NotTimeLimited = 1,
        Licensed,
        TrialLicense
    }

    /// <summary>
    /// The licence level, numbered as the licence clients' release type (ac) and the
    /// "enumLicenseLevel_N" texts: 0 free (unlicensed), 1 one PC, 2 floating, 3 enterprise, 4 one PC
    /// without binding. Levels up to OnePC are checked against this computer.
    /// </summary>
    public enum enumLicenseLevel
    {
        Free = 0,
        OnePC = 1,
        Floating = 2,
        Enterprise = 3,
        OnePC_NoBinding = 4,
        Special = 5,
        GOLD
    }

    public enum enumLicensingMethod
    {
        FLOATING,
        Fixed,
        SOLO,
        External = SOLO, // the Custom choice, as the licensing tab's custom licence file command names it
        HASP = 4,
        Floating = FLOATING
    }

    public enum enumLocalTrafficAllMovementDirection
    {
        DefinedCount
    }

    public enum enumMapViewMode
    {
        EvMode,
        EvmeVikLayout,
        SelectedNetworkSites,
        SelectedSites
    }

    /// <summary>
    /// Movement classes by MC_class and Base_class (as Movement_class numbers them: 3 buses, 6 trams); the other classes follow the user classes.
    /// </summary>
    public enum enumMovementClass
    {
        Bus = 3,
        Trams = 6,
        RideShare = 8,
        Taxi = 9,
        Waterbuses = 10,
        Ped = 11
    }

    /// <summary>
    /// Pedestrian movement types as Movement_ped.Type holds them: 2 the slip lane crossing.
    /// </summary>
    public enum enumMovementPedTypes
    {
        Road = 2,
        Walking = 1
    }

    /// <summary>
    /// The diagonal crossing's pedestrian movement type (4, as Movement_ped.Type holds it).
    /// </summary>
    public enum enumMovementType
    {
        Restricted = 4
    }

    public enum enumNetworkInputDialogs
    {
        Unknown,
        DefineCCGsDialog,
        NetworkDataDialog,
        NetworkDemandAndSensitivityAnalysisDialog,
        NetworkScenariosDialog,
        NetworkTimingDialog,
        PhasingTimingCCGDialog,
        NetworkConfigurationDialog,
        NetworkRouteOutputOptionsDialog
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 11104 the timing
    /// analysis phase information.
    /// </summary>
    public enum enumNetworkSiteReportFragmentId
    {
        TimingAnalysisPhaseInfo = 11104
    }

    public enum enumPeddemandOrigin_Destination
    {
        destination,
        origin
    }

    /// <summary>
    /// Pedestrian movement types as Movement_ped.Type holds them: 1 full, 2 slip lane, 3 staged,
    /// 4 diagonal crossing.
    /// </summary>
    public enum enumPedestrianCrossingType
    {
        Diagonal = 4,
        Full = 1,
        Slip = 2,
        Staged = 3
    }

    /// <summary>
    /// The performance measure of a site or network (Performance_measure) as the multi-sequence
    /// analysis pages number it: 0 average delay, 1 queue percentile, 2 stop rate, ... 14 travel
    /// speed.
    /// </summary>
    public enum enumPerformanceMeasure
    {
        CAPACITY = 5,
        CARBON_DIOXIDE = 9,
        CARBON_MONOXIDE = 11,
        DEGREE_OF_SATURATION = 4,
        DELAY_AVERAGE = 0,
        FUEL_CONSUMPTION = 8,
        HYDROCARBONS = 10,
        NITROGEN_OXIDES = 12,
        OPERATING_COST = 7,
        PERFORMANCE_INDEX = 3,
        PRACTICAL_SPARE_CAPACITY = 6,
        QUEUE_PERCENTILE = 1,
        SPEED_EFFICIENCY = 13,
        STOP_RATE = 2,
        TRAVEL_SPEED = 14
    }

    public enum enumProjectLoadState
    {
        Loaded
    }

    public enum enumResultMessageBox
    {
        Yes
    }

    public enum enumRouteInputDialogs
    {
        Unknown,
        RouteDataDialog,
        RouteInteractiveOffsetsDialog
    }

    public enum enumSIAssignPerformanceIDs
    {
        DualityGap,
        MinAssignmentCost
    }

    public enum enumSIDataUnits
    {
        USCustomary = 1
    }

    public enum enumSIFixedRouteIDMCDisplayContent
    {

    }

    /// <summary>
    /// What a movement class cell of a fixed route table shows: the flow scale, the volume, the
    /// growth rate or the movement class number.
    /// </summary>
    public enum enumSIFixedRouteMCDisplayContent
    {
        FlowScale,
        Volume,
        GrowthRate,
        MCNumber
    }

    public enum enumSINetworkConvergenceMethods
    {
        Basic,
        Hard,
        IterateToStabilityMSAapproach,
        LoopDilation,
        OnePass,
        Standard,
        OneDynamicLoop,
        SingleLoop,
        OneLoopMethod
    }

    public enum enumSINetworkLegConnectionValidationState
    {
        Valid,
        Leg1AndLeg2MovementNotAllowed,
        Leg1MovementNotAllowed,
        Leg2MovementNotAllowed,
        BothConnectionsDistanceWarning,
        BothConnectionsInvalid,
        ConflictingValuesError,
        ContraFlowConnectionInvalid,
        InboundApproachDistanceGreaterThanOutBoundExitDistance,
        LaneConnectionError,
        LaneConnectionErrorApproachOnly,
        LaneConnectionErrorExitOnly,
        LeftConnectionDistanceWarning,
        LeftConnectionInvalid,
        Leg1AlreadyConnected,
        Leg1AndLeg2AlreadyConnected,
        Leg2AlreadyConnected,
        MismatchNumInandOut,
        OutBoundApproachDistanceGreaterThanInBoundExitDistance,
        RightConnectionDistanceWarning,
        RightConnectionInvalid
    }

    public enum enumSIODSelectorDisplayMode
    {
        Layout,
        Matrix,
        Table
    }

    public enum enumSIPrintAllOption
    {
        Networks,
        Routes,
        NetworkSites,
        Sites,
        CCG
    }

    public enum enumSIReportDataType
    {
        Unknown,
        Output,
        Input
    }

    public enum enumSISelectionType
    {
        Unknown,
        Select,
        AddToSelection,
        // The Select Only items of the report and layout menus: the selection handlers select
        // the item alone on Select.
        SelectOnly = Select
    }

    public enum enumSISiteQuickInputMethodSetting
    {
        VehicleMovementIDs
    }

    public enum enumSITableCellSuperscript
    {
        None,
        Superscript
    }

    public enum enumSITripMatrixDataGridType
    {
        DataGridTripMatrixSquare,
        DataGridTripMatrixColumn,
        DataGridFixedRoute
    }

    /// <summary>
    /// User report template types, numbered as UserReportTemplate.TemplateType holds them (1 site,
    /// 2 network, 3 route).
    /// </summary>
    public enum enumSIUserReportTemplateTypes
    {
        SiteUserReportTemplate = 1,
        NetworkUserReportTemplate = 2,
        RouteUserReportTemplate = 3
    }

    /// <summary>
    /// The coordinated option of a network site or CCG: 1 coordinated (the network cycle time).
    /// </summary>
    public enum enumSignalCoordination
    {
        MSignal = 1
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 111 the timing analysis.
    /// </summary>
    public enum enumStandardReportNames
    {
        SignalTiming = 111
    }

    public enum enumUnits
    {
        Metric = 0,
        US = 1,
        SI = Metric,
        US_Ft = US
    }
}

namespace AlroVex.SI.Graphics.Layout.Site
{
    public enum enumSILayoutDisplayMode
    {
        MIMEVIASeriesIIProgram,
        Display,
        DisplayOutput,
        FullSite,
        Independent,
        LandscapeFit,
        Standard
    }
}

namespace AlroVex.SI.Resources
{
    public enum enumAppStatus
    {
        Processing
    }

    /// <summary>
    /// The main window's application status (MainWindow.ApplicationStatus): 0 idle, 128 busy with
    /// the window still enabled (processing runs in the background), any other value busy with the
    /// window disabled.
    /// </summary>
    public enum enumApplicationStatus
    {
        Ready = 0,
        Importing = 1,
        Busy,
        Working,
        ConvertOldProjects,
        Generating,
        Licensing,
        Processing = 128
    }

    public enum enumBaseSubcategories
    {
        Assign = 13
    }

    /// <summary>
    /// Cycle time options of an output sequence as the timing pages test them: 3 user-given phase
    /// times (the footnote worded for it).
    /// </summary>
    public enum enumCCGCalculationMethod
    {
        MaxGreenPhaseGMinPriority = 3
    }

    public enum enumCapacityModel
    {
        AAMU,
        Hcm2010,
        Hcm2015
    }

    /// <summary>
    /// Cycle time options of an output sequence as the phase timing pages test them: 3 user-given
    /// phase times (the phase time and frequency are printed).
    /// </summary>
    public enum enumCycleTimeOption
    {
        CycleTimeIsOutput_LostTimeIsInput = 3
    }

    public enum enumDistanceUnits
    {
        Feet = 1
    }

    public enum enumEditLegGeometry
    {
        EditNoLeg,
        EditTwoWayLeg,
        EditOneWayApproachLeg,
        EditOneWayExitLeg
    }

    public enum enumFloatingConsumptionMethod
    {
        Offline,
        Online,
        SeatsInConsumption
    }

    public enum enumInputLaneType
    {
        EXIT
    }

    /// <summary>
    /// The Control_type of an output lane with no signal control (4, as the sibling signal
    /// coordination lane pages test it).
    /// </summary>
    public enum enumLaneControl
    {
        NotSpecified = 4
    }

    /// <summary>
    /// Lane output types of a roundabout entry lane as the outputs hold them (Lane_output_type): 1
    /// slip, 3 merge (the sibling gap acceptance page skips 3).
    /// </summary>
    public enum enumLaneOutputType
    {
        Merge = 3,
        Slip = 1
    }

    /// <summary>
    /// The lane type (Lane.Type) that the roundabout gap acceptance lane pages leave out: 3.
    /// </summary>
    public enum enumLaneType
    {
        BUS = 3
    }

    /// <summary>
    /// Lane types numbered as Lane.Type holds them (0 normal approach lane, 2 slip lane; 1 bypass and
    /// 3 low-angle slip lane); the leg item categories follow after them.
    /// </summary>
    public enum enumLaneTypes
    {
        Approach = 0,
        Slip = 2,
        enumLast_lane = 4,
        enumMax_lane
    }

    /// <summary>
    /// The level of service of a continuing movement (0), for which the display pages add the
    /// continuing movement footnote.
    /// </summary>
    public enum enumLevelOfService
    {
        F = 0
    }

    public enum enumLicensingMode
    {
        Floating
    }

    public enum enumLicensingSource
    {
        DISCONNECTED,
        TENDUKE
    }

    public enum enumMCClassOptions
    {
        MCClassAll
    }

    /// <summary>
    /// The analysis an output was processed with (Analysis_method), numbered as the site's or
    /// network's analysis option it follows: 0 standard, 1 sensitivity, 2 design life, 3 flow scale.
    /// </summary>
    public enum enumMIMEVIAAnalysisMethod
    {
        Standard = 0,
        SensitivityAnalysis = 1,
        DesignLifeAnalysis = 2,
        FlowScaleAnalysis = 3
    }

    /// <summary>
    /// Standard report IDs as the report settings and their movement classes number them
    /// (ReportID): 103 the movement summary, 114 the saturation flows.
    /// </summary>
    public enum enumMIMEVIAStandardReports
    {
        SiteMovementSummaryVehFlow = 103,
        AssignNetworkSiteCCGSaturationFlowRatesLaneFlowInputSummary = 114
    }

    public enum enumMinorLaneType
    {
        Continuous = 4
    }

    public enum enumModelUnits
    {
        USCustomary = 1
    }

    public enum enumMovementAnalysisType
    {
        MovementOD
    }

    public enum enumMovementClassFlowRegime
    {
        Intersection
    }

    /// <summary>
    /// Pedestrian movement types numbered as Movement_ped.Type (4 diagonal).
    /// </summary>
    public enum enumMovementPedType
    {
        Diagonal = 4
    }

    public enum enumOrientationDegrees
    {

    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 11401 the
    /// saturation flows of the lanes.
    /// </summary>
    public enum enumOutputReportFragments
    {
        AssignNetworkSiteCCGSaturationFlowRatesLaneFlowsFootnotes = 11401
    }

    public enum enumPedOrientations
    {
        BottomToTop,
        LeftToRight,
        RightToLeft,
        TopToBottom
    }

    /// <summary>
    /// The platoon mode of a network site output (NwSite_SignalPlatoonMode): 1 platoon dispersion.
    /// </summary>
    public enum enumPlatoonDisp
    {
        Yes = 1
    }

    public enum enumProjectTabs
    {
        RESULTS
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 11106 the
    /// timing analysis movement data.
    /// </summary>
    public enum enumReportFragmentType
    {
        TIMING_FOOTNOTE_MOVEMENT = 11106
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 10301 the
    /// vehicle movement performance of the movement summary.
    /// </summary>
    public enum enumReportFragments
    {
        CCG_MovementSummaryVehicleFlow = 10301
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 111 the timing analysis.
    /// </summary>
    public enum enumReportType
    {
        TIMING_ANALYSIS = 111
    }

    public enum enumRouCapacityModel
    {
        EmpiricalModel
    }

    /// <summary>
    /// The roundabout capacity model as the Roundabouts dialog's radios store it: 0 standard,
    /// 1 HCM 2010, 2 HCM 2015.
    /// </summary>
    public enum enumRouUnifiedOrCanadianModel
    {
        HCM2015 = 2,
        HCM2010 = 1,
        Standard = 0
    }

    public enum enumRouteReportSummaryOptions
    {
        ReportCompositePerSite,
        ReportProportionalSumPerSite
    }

    /// <summary>
    /// Slip lane control types as Lane_approach.Slip_control_type holds them: 4 priority merge.
    /// </summary>
    public enum enumSASlipControlType
    {
        PriorityMerge = 4
    }

    /// <summary>
    /// Analysis methods of an output set (Analysis_method): 0 standard, 1 sensitivity analysis.
    /// </summary>
    public enum enumSIAnalysisMethod
    {
        SensitivityAnalysis = 1
    }

    /// <summary>
    /// Demand and sensitivity analysis options (Analysis_option), numbered as the Demand and
    /// Sensitivity dialog and old files number them: 0 none, 1 sensitivity, 2 design life, 3 flow
    /// scale. The other names are the readers' names for the same options.
    /// </summary>
    public enum enumSIAnalysisOptions
    {
        None = 0,
        Sensitivity = 1,
        DesignLife = 2,
        FlowScale = 3,
        NoAnalysis = None,
        SensitivityAnalysis = Sensitivity,
        Cycle_time = Sensitivity,
        ADJUST_FLOWS = Sensitivity,
        DesignLifeAnalysis = DesignLife,
        TimetoFailure = DesignLife,
        Design_life = DesignLife,
        DESIGN_LIFE = DesignLife,
        FlowScaleAnalysis = FlowScale,
        Flow_scale = FlowScale,
        FlowscaleAnalysis = FlowScale,
        FLOW_SCALE = FlowScale
    }

    public enum enumSIAnalysisResultOptions
    {
        busway = 1,
        exclusiveturns = 2,
        railway = 3,
        lane = 4,
        movement = 5,
        pedestrian = 6,
        leg = 7
    }

    /// <summary>
    /// A leg's approach control (Leg.Approach_control), numbered as the reports and site drawings
    /// read it: 0 none, 1 major road (continuous), 2 give-way (yield under HCM), 3 stop, 4 freeway,
    /// 5 on-ramp (merge), 6 off-ramp, 7 signals (a metered roundabout leg). The drawings give 2, 5
    /// and 6 a give-way line, 3 and 7 a stop line and other numbers (Roundabout) the site's own.
    /// </summary>
    public enum enumSIApproachControl
    {
        Uncontrolled = 1,
        GiveWay = 2,
        Stop = 3,
        Merge = 5,
        Yield = 6,
        Signals = 7,
        Roundabout = 8,
        Continuous = Uncontrolled
    }

    public enum enumSIAssignParamMethod
    {
        Incremental,
        UserEquilibrium,
        StochasticUserEquilibrium,
        AllOrNothing,
        incremental = Incremental,
        Incremental_with_Lane_Blocking = Incremental,
        DynamicUE = UserEquilibrium,
        traditional = UserEquilibrium,
        Deterministic_User_Optimum = UserEquilibrium,
        DynamicSUE = StochasticUserEquilibrium,
        stochastic = StochasticUserEquilibrium,
        Stochastic_User_Optimum = StochasticUserEquilibrium,
        pathBased = AllOrNothing,
        Proportional_with_Lane_Blocking = AllOrNothing
    }

    public enum enumSIAssignScenarioVolumeTypes
    {
        Default,
        AssignmentPeriod,
        EqualToPeak,
        InitialDemand,
        ODVolumes
    }

    public enum enumSIAssignTripTypes
    {
        Assigned,
        Fixed,
        Fixed_Routes,
        OD_Paths
    }

    public enum enumSIAssignZoneODSelectionType
    {
        UserDefined
    }

    public enum enumSICirculatingArrowStyle
    {

    }

    public enum enumSICirculatingLaneStyle
    {

    }

    public enum enumSIConfig
    {
        Full
    }

    public enum enumSIControlType
    {
        P
    }

    /// <summary>
    /// Coordination types of a movement class: 1 coordinated by arrival type, 2 coordinated by
    /// the percentage arriving during green.
    /// </summary>
    public enum enumSICoordinationType
    {
        Super = 2,
        Off = 1
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 108 the lane summary,
    /// which holds the variable demand analysis.
    /// </summary>
    public enum enumSICrossSectionReportType
    {
        VariableDemandAnalysis = 108
    }

    public enum enumSICyclePhaseActuationOption
    {
        None,
        Program
    }

    /// <summary>
    /// Cycle time options of a sequence, a metered roundabout and a network (Cycle_time_option),
    /// numbered as the phasing, metering and network timing dialogs number them: 0 practical,
    /// 1 optimum, 2 user-given (network) cycle time, 3 user-given phase times, 4 optimum maximum
    /// green settings. The other names are the readers' names for the same options, each grouped
    /// by what its case means there (the plain option text for 0, 2 and 3, the optimum text with its
    /// objective for 1 and 4, the maximum green line for 4).
    /// </summary>
    public enum enumSICycleTimeOptions
    {
        Practical = 0,
        Optimum = 1,
        User = 2,
        CCGTimingData = 3,
        OptimumMaxGreen = 4,
        MANUAL_CYCLE_TIME = Practical,
        NotOptimised = Practical,
        USERRANGE = Practical,
        US_HCM_2010 = Practical,
        NOMINIMUMCYCLETIME = Practical,
        SPECIFIED_FOR_NETWORK = Practical,
        OPTIMUM_CYCLE_TIME = Optimum,
        OptimalCycleTime = Optimum,
        SiteOptimum = Optimum,
        COMPUTECYCLETIME = Optimum,
        CALCULATED = Optimum,
        OPTIMUM = Optimum,
        NEW_CYCLE_TIMES = User,
        StageOffsetGiven = User,
        UserChosen = User,
        USERFIXED = User,
        US_HCM_Queue_Storage = User,
        USERSPECIFIEDCYCLETIME = User,
        SPECIFIED_FOR_SITE = User,
        USER_CYCLE_TIME = CCGTimingData,
        UserCycleTime = CCGTimingData,
        MinGMRCT = CCGTimingData,
        TDMPLAN = CCGTimingData,
        Australian_Guide_to_Traffic_Management = CCGTimingData,
        BUILDOPTIMUMCYCLETIME = CCGTimingData,
        SPECIFIED_FOR_PHASES = CCGTimingData,
        MAX_GREEN = OptimumMaxGreen,
        MaxMinGreenTimes = OptimumMaxGreen,
        ApproachOptimum = OptimumMaxGreen,
        Optimum_with_Split_Constraints = OptimumMaxGreen,
        PRACTICAL = OptimumMaxGreen
    }

    public enum enumSIDataItemDataType
    {
        Real,
        Integer,
        numeric
    }

    public enum enumSIDataItemFormattingModes
    {
        Report,
        FixedDecimalPlaces,
        MediumDistNumbersShortCaption,
        NoRoundingFormatting,
        RoundedToMinimumNumberIfNecessaryNoFormatting,
        input,
        numericDataItemFormattingMode_Decimal,
        numericDataItemFormattingMode_Field,
        numericDataItemFormattingMode_Fixed
    }

    public enum enumSIDesiredSpeedMethod
    {
        UserInput
    }

    public enum enumSIDiagnosticStatus
    {
        Warning,
        Processed,
        Advice,
        Error,
        Information,
        SETUP
    }

    public enum enumSIDirections
    {
        From,
        To
    }

    public enum enumSIDistanceUnits
    {
        Feet = 1
    }

    public enum enumSIDocumentReportType
    {

    }

    public enum enumSIDuplicateIDSuffix
    {

    }

    public enum enumSIFillStyles
    {
        Solid
    }

    /// <summary>
    /// Emission classes of a movement class's fuel and emission records (Emission_class), as the
    /// input report and input comparison read them: 1 fuel, 2 CO, 3 HC, 4 NOx.
    /// </summary>
    public enum enumSIFuelEmissionClasses
    {
        subscriptCO = 2,
        subscriptFC = 1,
        subscriptHC = 3,
        subscriptNOx = 4
    }

    public enum enumSIIDSeparatorOptions
    {
        None,
        Dash,
        Space,
        Space_No_Brackets,
        Dot_,
        underscore
    }

    /// <summary>
    /// The ID suffix of a copy as the Interface Options radios store it: 0 a number, 1 a letter;
    /// None (a copy keeps its ID) is stored by no radio.
    /// </summary>
    public enum enumSIIDSuffixOptions
    {
        None = 2,
        Enabled = Number,
        Increment = Number,
        Number = 0,
        From_Name_Copy_of__2 = Number,
        IDNumeric = Number,
        IDTextboxOnly = Number,
        Letter = 1,
        ParentheticalIncrement = Number,
        _1 = Number
    }

    /// <summary>
    /// The slip control type of a slip lane under slip lane control (4, Slip_control_type).
    /// </summary>
    public enum enumSIIntTypesSlip
    {
        Slip_lane = 4
    }

    public enum enumSIIntersectionSubTypes
    {
        Unknown,
        ARTERIALFACILITY,
        Arterial,
        FREEWAYSEGMENT,
        GiveWayYield,
        Motorway,
        stGivewayArterial,
        stGivewayExpressway,
        stGivewayStandard
    }

    /// <summary>
    /// Site types 0 to 13 in the order the site icons are picked (the three detailed output tabs name them three ways); 9 to 12 are the freeway segment types.
    /// </summary>
    public enum enumSIIntersectionTypes
    {
        Signalised = 0,
        Roundabout = 1,
        GivewayYield = 2,
        TwoWayStop = 3,
        AllWayStop = 4,
        SinglePointInterchange = 5,
        PedestrianCrossingSignalised = 6,
        MeteredRoundabout = 7,
        PedestrianCrossingUnsignalised = 8,
        FreewayOnRamp = 9,
        FreewayOffRamp = 10,
        FreewayLaneDrop = 11,
        FreewayLaneAdd = 12,
        SINGLELANEROUNDABOUT = 13,
        AWSC = AllWayStop, // the all-way stop, as the site tab's Convert names it
        DoubleRoundabout = 15,
        R2X2 = 16,
        TurboDoubleRoundabout = 17,
        CompactTurbo = 18,
        Intersection = 19,
        Midblock = 20,
        MultipleRoundabouts = 21,
        MultipleRoundaboutsWithOC = 22,
        SingleRoundabout = 23,
        Unsignalised = GivewayYield, // the give-way / yield site (major road), as Convert names it
        CR2L = 25,
        CircularIntersection = 26,
        MCUD = 27,
        TCT = 28,
        TwoWayGiveWay = GivewayYield, // the give-way site, as the after-conversion message names it
        CFI = 30,
        CUSTOM = 31,
        Interchange = 32,
        MCUDC = 33,
        Pedestrian = 34,
        RCUT = 35,
        SPUI = 36,
        SSDI = 37,
        SignalisedRoundabout = 38,
        Signals = Signalised, // the signalised site, as the network site output tab names it
        TWSC3L = TwoWayStop, // the two-way stop site, as the lane summary's LOS rows name it
        TWSC4L = 41,
        T_Intersection = 42,
        TwoWaySign = TwoWayStop, // the two-way stop site, as the pedestrian crossing and default lane readers name it
        Uncontrolled = TwoWayStop, // the two-way stop site (major road), as Convert names it
        AUS = 45,
        BusConnectorOnly = 46,
        CR4L = 47,
        CTChannelisedLeft = 48,
        CTFL = 49,
        CyclicRoundabout = 50,
        DDI = 51,
        Diamond = 52,
        DoubleTrumpet = 53,
        FlaredApproach = 54,
        GSD = 55,
        Giratory = MeteredRoundabout, // the roundabout with metering signals, as Convert names it
        GiveWay = GivewayYield, // the give-way site, as the network site pedestrian crossing page names it
        GiveWaySign = GivewayYield, // the give-way site, as the CCG pedestrian crossing page names it
        Give_Way_control = GivewayYield, // the give-way site, as the route display names it
        HCM = 60,
        HCMDiverge = 61,
        HCMMerge = 62,
        HCMWeave = 63,
        HOTSPUI = 64,
        HamiltonInterchange = 65,
        LittersTrumpet = 66,
        MINI_ROUNDABOUT = 67,
        ModerateSpeedMultilane = 68,
        MultiLaneRoundabout = 69,
        Multilane = 70,
        NONE = 71,
        NoLane = 72,
        Null = 73,
        OneLane = 74,
        OneWayFreeway = 75,
        Optimised = 76,
        OptimisedSingle = 77,
        PB = 78,
        PedCrossing = PedestrianCrossingSignalised, // as the network site output tab names it
        PedCrossingUnsig = PedestrianCrossingUnsignalised, // as the network site output tab names it
        QR = 81,
        RestrictedZone = 82,
        RoundaboutConventional = 83,
        RoundaboutMetered = MeteredRoundabout, // the metered roundabout, as the input report names it
        RoundaboutMetering = 85,
        RoundaboutMulti = 86,
        RoundaboutSignalised = 87,
        RoundaboutSingle = 88,
        SEG3L = 89,
        SEG4L = 90,
        SI_PLANNED_OR_DESIGN = 91,
        SignControlled = TwoWayStop, // the two-way stop site, as the lane summary's intersection LOS names it
        SignControlledJunctionRAB = 93,
        SignalRoundabout = 94,
        SignalisedCrossing = 95,
        SingleRoadUTurnTrumpet = 96,
        StopSign = TwoWayStop, // the two-way stop site, as the CCG pedestrian crossing page names it
        Stop_control = TwoWayStop, // the two-way stop site, as the route display names it
        TDI = 99,
        TUDI = 100,
        TWSC = TwoWayStop, // the two-way stop site, as the sign control reports name it
        Traffic_signals = Signalised, // the signalised site, as Convert names it
        TurboRoundabout = 103,
        TurboRoundaboutIntersection = 104,
        TwoWayGive = GivewayYield, // the give-way site, as the site pedestrian crossing page names it
        TwoWayStopControl = TwoWayStop, // the two-way stop site, as the route display names it
        UN = 107,
        Unknown = 108,
        Urban = 109,
        enumMeteredRoundabout = 110,
        enumOneLaneRoundabout = 111,
        enumRoundabout = 112,
        enumSIIntersectionTypes_Roundabout = 113,
        enumSignalisedRoundabout = 114,
        siDOUBLEROUNDABOUT = 115,
        siGIVEWAY = GivewayYield, // the give-way site, as the movement display names it
        tARM = 117,
        tSignals = 118,
        x100FreewayRamp = 119,
        x100Split3way = 120,
        x100split4way = 121,
        x100split4waySkewed = 122,
        x100split4waystring = 123,
        SIGNAL = Signalised,
        ISLT = Signalised,
        stSignal = Signalised,
        RBOUT = Roundabout,
        ISRO = Roundabout,
        stRoundabout = Roundabout,
        GIVEWAY = GivewayYield,
        ISGW = GivewayYield,
        stGiveway = GivewayYield,
        STOPSIGN = TwoWayStop,
        ISTWSC = TwoWayStop,
        stTwoWayStop = TwoWayStop,
        ALLWAYSTOP = AllWayStop,
        ISAWSC = AllWayStop,
        stAllWayStop = AllWayStop,
        SINGLEPOINTINTERCHANGE = SinglePointInterchange,
        ISSPI = SinglePointInterchange,
        stSinglePointInterchange = SinglePointInterchange,
        PEDXING = PedestrianCrossingSignalised,
        ISPED = PedestrianCrossingSignalised,
        stPedCrossing = PedestrianCrossingSignalised,
        METERINGTRAFFICSIGNALS = MeteredRoundabout,
        ISROUNDABOUTMETERED = MeteredRoundabout,
        stRoundaboutMetered = MeteredRoundabout,
        PEDXING_TIMINGPLAN = PedestrianCrossingUnsignalised,
        ISPEDUNSIG = PedestrianCrossingUnsignalised,
        stUnsigPedCrossing = PedestrianCrossingUnsignalised,
        ISFREEWAYONRAMP = FreewayOnRamp,
        stTrafSignalHighway = FreewayOnRamp,
        ISFREEWAYOFFRAMP = FreewayOffRamp,
        stPriorityIntersectionHighway = FreewayOffRamp,
        ISFREEWAYLANEDROP = FreewayLaneDrop,
        stStopOrGivewaySignHighway = FreewayLaneDrop,
        ISFREEWAYLANEADD = FreewayLaneAdd,
        stDoNotStopAtSignalHighway = FreewayLaneAdd,
        ISPBS = SINGLELANEROUNDABOUT,
        stUnsignalisedRoundabouts = SINGLELANEROUNDABOUT,
        ROUNDABOUT = Roundabout,
        signalised = Signalised,
        AllWaySTOP = AllWayStop,
        TwoWaySTOP = TwoWayStop,
        roundabout = Roundabout,
        AllwaySTOP = AllWayStop,
        Signalised_roundabout = SignalisedRoundabout,
        Turbo_roundabout = TurboRoundabout
    }

    public enum enumSIIslandTypes
    {
        Seagull,
        Strip,
        Triangular
    }

    /// <summary>
    /// Levels of service as stored (0 not applicable, 1 to 6 A to F); the reports show the member name.
    /// </summary>
    public enum enumSILOS
    {
        NA = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6
    }

    public enum enumSILOSMethods
    {
        MIMEVIA,
        NZ_Austroads,
        UK_TRL,
        US_HCM_2000,
        DegreeOfSaturation,
        Delay_average,
        Delay_degreeOfSaturation_critical_lane,
        Delay_degreeOfSaturation_exponential,
        Delay_degreeOfSaturation_linear,
        US_HCM_2010,
        US_HCM_6,
        Webster,
        Delay_average_conflicting_flows,
        Delay_degreeOfSaturation_linearAlternate
    }

    public enum enumSILOS_Site
    {
        NA = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6
    }

    public enum enumSILaneBlockageCapacityReductionDisplayRatings
    {
        None = 0,
        Low = 1,
        High = 2,
        VeryHigh = 3,
        AtOrAbove24_5 = 4,
        Between12_5And24_5 = 5,
        LowerThan12_5 = 6,
        PC0 = 7,
        NoReduction = 8,
        None_Full = 9,
        short_between_certain_uncertain = 10,
        short_between_uncertain_likely = 11,
        short_greater_than_likely = 12,
        short_less_than_certain = 13,
        none = None,
        NONE = None,
        enumSILaneBlockageCapacityReductionDisplay_none = None,
        LaneBlockageCapacityReductionDisplayRating_Zero = None,
        LCR_None = None,
        low = Low,
        LOW = Low,
        enumSILaneBlockageCapacityReductionDisplay_low = Low,
        LaneBlockageCapacityReductionDisplayRating_Low = Low,
        LCR_Low = Low,
        high = High,
        HIGH = High,
        enumSILaneBlockageCapacityReductionDisplay_high = High,
        LaneBlockageCapacityReductionDisplayRating_High = High,
        LCR_High = High,
        veryhigh = VeryHigh,
        enumSILaneBlockageCapacityReductionDisplay_veryHigh = VeryHigh,
        LaneBlockageCapacityReductionDisplayRating_VeryHigh = VeryHigh,
        LCR_VeryHigh = VeryHigh,
        VERY_HIGH = VeryHigh,
        Very_High = VeryHigh
    }

    public enum enumSILaneConfiguration
    {
        ContinuousLane,
        MergeLane
    }

    /// <summary>
    /// Lane configurations as Lane.Configuration holds them (the Geometry dialog's combo): 1
    /// normal, 2 two-segment, 3 two-segment continuous, 4 short; Slip is what LaneConfiguration
    /// gives a slip lane of none of these.
    /// </summary>
    public enum enumSILaneConfigurations
    {
        None,
        TwoSegment = 2,
        Normal = 1,
        Short = 4,
        Slip = 5,
        TwoSegmentContinuous = 3,
        General = 6,
        PapCycle = 7,
        LANE_DISPLAY_ONLY = TwoSegment, // the segment lane, as the lane change pages name it
        LeftTurnShareThrough = TwoSegment, // the segment lane, as the lane change pages name it
        Merge = TwoSegment, // the segment lane, as the lane change pages name it
        NoExit = 11,
        SingleSegment = Normal, // the full length lane, as the intersection dialog's preview names it
        full = Normal, // the full length lane, as the lane change popup names it
        NA = 14,
        R = TwoSegment // the lane of two segments, as the Geometry dialog's colours name it
    }

    public enum enumSILaneControlTypes
    {
        None,
        Stop,
        Uncontrolled,
        NoPriority,
        PriorityByTrafficControlDevice
    }

    /// <summary>
    /// Lane output types of a roundabout entry lane as the outputs hold them (Lane_output_type): 1
    /// one lane, 3 unclassifiable, 5 one extended lane.
    /// </summary>
    public enum enumSILaneOutputTypes
    {
        OneExtendedLane = 5,
        OneLane = 1,
        Unclassifiable = 3
    }

    public enum enumSILaneSlipControlType
    {
        Signals
    }

    /// <summary>
    /// Lane types as Lane.Type holds them (the Geometry dialog's lane type combo): 0 normal, 1
    /// bypass, 2 slip, 3 low-angle slip lane.
    /// </summary>
    public enum enumSILaneTypes
    {
        Shared = Approach, // a normal lane, as the layout previews name it
        Slip = 2,
        Approach = 0,
        SharableLeftTurnOnly = Approach,
        ThroughOnly = Approach,
        Bypass = 1,
        LowAngleSlip = 3
    }

    public enum enumSILanesConfiguration
    {
        aMrD,
        aRd
    }

    /// <summary>
    /// Coordination types of a movement class as the input pages read them: 1 coordinated by
    /// arrival type, 2 coordinated by the percentage arriving during green.
    /// </summary>
    public enum enumSILegCoordinationType
    {
        Coordinated = 1,
        CoordinatedArrivalPercentage = 2
    }

    public enum enumSILegGeometries
    {
        None
    }

    /// <summary>
    /// A leg's geometry as Leg.LegGeometry holds it (as enumEditLegGeometry numbers it): 1 a
    /// normal two-way leg, 2 a merge leg (approach lanes only), 3 an off-ramp (exit lanes only).
    /// </summary>
    public enum enumSILegGeometry
    {
        normalLeg = 1,
        mergeLeg = 2,
        offRamp = 3,
        OneWayExit = 3,
        TwoWay = 1
    }

    public enum enumSILegItemDisplayTypes
    {
        Single,
        DoubleEntry,
        DoubleExit,
        Island,
        DoubleBoth,
        DuckIn,
        FinalDuckIn,
        Ambivalent,
        FinalDuckOut,
        LaneTerminatedEntry,
        DuckOut,
        HeldWithinStopline,
        HeldWithinStoplineFD,
        IslandStripSlipRight,
        PancakedOff,
        Roundabout,
        UTurn,
        ASlip,
        IslandStripSlipLeft,
        LaneExclusiveSlipRight,
        LaneFreeLeftShortExclusiveSlipRight,
        LaneFreeLeftShortSharedSlipRight,
        LaneSharedSlipRight,
        Lane_Exclusive_Hatched_SlipRight,
        Lane_Exclusive_NotHatched_SlipRight,
        Lane_Shared_Hatched_SlipRight,
        Lane_Shared_NotHatched_SlipRight,
        LaneExclusiveSlipLeft,
        LaneFreeLeftShortExclusiveSlipLeft,
        LaneFreeLeftShortSharedSlipLeft,
        LaneSharedSlipLeft,
        Lane_Exclusive_Hatched_SlipLeft,
        Lane_Exclusive_NotHatched_SlipLeft,
        Lane_Shared_Hatched_SlipLeft,
        Lane_Shared_NotHatched_SlipLeft,
        LaneTerminatedExit,
        APPROACH,
        EXIT,
        Island_Normal,
        Lane_Continuous,
        Lane_Normal,
        Lane_Short,
        Lane_Slip,
        Line_Normal,
        Line_Thick,
        Runway,
        SEGMENT_LEFT,
        SEGMENT_RIGHT,
        SHORT_LEFT,
        SHORT_RIGHT,
        SLIP_APPROACH_LEFT,
        SLIP_APPROACH_RIGHT,
        SLIP_EXIT_LEFT,
        SLIP_EXIT_RIGHT,
        Island_StripSlipRight = IslandStripSlipRight,
        Island_StripSlipLeft = IslandStripSlipLeft,
        ISLAND = Island
    }

    public enum enumSILegItemTypes
    {
        Lane,
        Island,
        IslandStrip,
        ApproachLane,
        ExitLane,
        LANE_TYPE,
        LEG_TYPE,
        StripIsland,
        APPROACH,
        Exit,
        FullLengthApproach,
        FullLengthExit,
        HardShoulder,
        SeagullIsland,
        TriangularIsland,
        WalkingLane,
        vehicular,
        Approach = APPROACH,
        LANE = Lane
    }

    /// <summary>
    /// Leg orientations, clockwise from North in 45-degree steps: 0 to 7, so (o + 4) % 8 is the opposite leg and even values are the four main directions.
    /// </summary>
    public enum enumSILegOrientations
    {
        North = 0,
        NorthEast = 1,
        East = 2,
        SouthEast = 3,
        South = 4,
        SouthWest = 5,
        West = 6,
        NorthWest = 7,
        Left = 8,
        EW_D = 9,
        NE_D = 10,
        NS_D = 11,
        NW_D = 12,
        Right = 13,
        SE_D = 14,
        SW_D = 15,
        User = 16,
        Bottom = 17,
        Top = 18,
        WestBound = 19,
        LegOrientationEastOblique = 20,
        LegOrientationSouthSouthEast = 21,
        Away = 22,
        BottomLeft = 23,
        BottomOfForm = 24,
        BottomRight = 25,
        Column = 26,
        Down = 27,
        EB = 28,
        EW_East = 29,
        EW_North = 30,
        EW_South = 31,
        EW_West = 32,
        LeftDown = 33,
        LeftUp = 34,
        LegOrientationNorthNorthWest = 35,
        LegOrientationWestOblique = 36,
        NS_East = 37,
        NS_North = 38,
        NS_South = 39,
        NS_West = 40,
        None = 41,
        RightDown = 42,
        RightUp = 43,
        Rows = 44,
        TopLeft = 45,
        TopRight = 46,
        Up = 47
    }

    public enum enumSILegStyleOfControl
    {
        GiveWay = 2 // the give-way approach control (enumSIApproachControl.GiveWay)
    }

    /// <summary>
    /// Local turns, (origin - destination) % 8 as Movement_vehicle_od.CovertODToLocalTurn counts them with the orientations clockwise: 0 U-turn, 2 right, 4 through, 6 left.
    /// </summary>
    public enum enumSILocalTurns
    {
        NotDefined = -1,
        U_Turn = 0,
        R3 = 1,
        R2 = 2,
        R1 = 3,
        T = 4,
        L1 = 5,
        L2 = 6,
        L3 = 7,
        Arm = 8,
        UTurn = U_Turn,
        Turn_Back = U_Turn,
        RightHard = R3,
        Right = R2,
        RightSoft = R1,
        Through = T,
        Straight = T,
        StraightAhead = T,
        STRAIGHT = T,
        Through_turn = T,
        S = T,
        Thru = T,
        LeftSoft = L1,
        Left = L2,
        LeftHard = L3
    }

    /// <summary>
    /// Local turns as enumSILocalTurns, with 8 for the U-turn where traffic drives on the left.
    /// </summary>
    public enum enumSILocalTurnsWithDriveRule
    {
        U = 0,
        R3 = 1,
        R2 = 2,
        R1 = 3,
        T = 4,
        L1 = 5,
        L2 = 6,
        L3 = 7,
        UL = 8
    }

    public enum enumSIModelMovVehODMovTypes
    {
        Primary,
        Secondary
    }

    /// <summary>
    /// The movement classes by MC_class, as Movement_class numbers them (0 stands for all classes
    /// together and is no class of its own).
    /// </summary>
    public enum enumSIMovementClasses
    {
        LightVehicles = 1,
        HeavyVehicles = 2,
        Buses = 3,
        Bicycles = 4,
        LargeTrucks = 5,
        Trams = 6,
        UserClass1 = 7,
        UserClass2 = 8,
        UserClass3 = 9,
        UserClass4 = 10,
        UserClass5 = 11,
        UserClass6 = 12
    }

    /// <summary>
    /// Movement control types, numbered as the outputs' Effective_control holds them: 0 and 1 the
    /// signal-controlled movements (permitted, opposed), 2 and 3 the slip lane controls (give way,
    /// stop), 4 no signal control (no timing: green for the whole cycle). The other names are the
    /// callers' names for the same controls.
    /// </summary>
    public enum enumSIMovementControlTypes
    {
        Permitted = 0,
        Opposed = 1,
        GiveWay = 2,
        Stop = 3,
        Continuous = 4,
        Protected,
        Inherited,
        EXTENSION = Permitted,
        Running = Permitted,
        Signalised = Permitted,
        Signals = Permitted,
        SignalisedOpposed = Opposed,
        Signalised_Low_Ratio_Fl = Opposed,
        SignalizedExceptProtectedFRT = Opposed,
        GIVE_WAY = GiveWay,
        enumGiveWay = GiveWay,
        STOP = Stop,
        enumStop = Stop,
        CONTINUOUS = Continuous,
        enumNoControl = Continuous,
        LkGrLtExIntergreen = Continuous,
        NotSignalled = Continuous,
        Unsignalised = Continuous
    }

    public enum enumSIMovementDisplayColumnOrder
    {
        Flip,
        NoFlip
    }

    public enum enumSIMovementDisplayRatings
    {
        Excellent = 0,
        VeryGood = 1,
        Good = 2,
        Fair = 3,
        Poor = 4,
        VeryPoor = 5,
        NA = 6,
        Other = 7,
        CapacityAdjustment = 8,
        ExcellentLOS_1_0_HCM = 9,
        FairLOS_35_0_HCM = 10,
        GoodLOS_20_0_HCM = 11,
        NA_N9 = 12,
        None = 13,
        PoorLOS_55_0_HCM = 14,
        VeryGoodLOS_10_0_HCM = 15,
        VeryPoorLOS_80_0_HCM = 16,
        excellent = Excellent,
        enumSIMovementDisplay_excellent = Excellent,
        SIMovementDisplay_Excellent = Excellent,
        MovementDisplayRating_Excellent = Excellent,
        Excellent_A = Excellent,
        EXCELLENT = Excellent,
        verygood = VeryGood,
        enumSIMovementDisplay_veryGood = VeryGood,
        SIMovementDisplay_VeryGood = VeryGood,
        MovementDisplayRating_VeryGood = VeryGood,
        VeryGood_B = VeryGood,
        VERY_GOOD = VeryGood,
        Very_Good = VeryGood,
        good = Good,
        enumSIMovementDisplay_good = Good,
        SIMovementDisplay_Good = Good,
        MovementDisplayRating_Good = Good,
        Good_C = Good,
        GOOD = Good,
        fair = Fair,
        enumSIMovementDisplay_fair = Fair,
        SIMovementDisplay_Fair = Fair,
        MovementDisplayRating_Fair = Fair,
        Fair_D = Fair,
        FAIR = Fair,
        poor = Poor,
        enumSIMovementDisplay_poor = Poor,
        SIMovementDisplay_Poor = Poor,
        MovementDisplayRating_Poor = Poor,
        Poor_E = Poor,
        POOR = Poor,
        verypoor = VeryPoor,
        enumSIMovementDisplay_veryPoor = VeryPoor,
        SIMovementDisplay_VeryPoor = VeryPoor,
        MovementDisplayRating_VeryPoor = VeryPoor,
        VeryPoor_F = VeryPoor,
        VERY_POOR = VeryPoor,
        Very_Poor = VeryPoor,
        none = None
    }

    public enum enumSIMovementPedestrianMovementTypeClassification
    {
        Diagonal = 4,
        FullCrossing = 1,
        Slip = 2,
        Staged = 3
    }

    /// <summary>
    /// Pedestrian movement types of a phase movement (Movement_ped_type, the movement's Type):
    /// 1 the full crossing, 3 the staged crossing (its stages by stage number), 4 diagonal.
    /// </summary>
    public enum enumSIMovementType
    {
        Left = 3,
        Straight = 1,
        Diagonal = 4
    }

    public enum enumSIMovement_ped_type
    {
        Diagonal = 4
    }

    public enum enumSIMultiRouteSummaryOptions
    {
        Bubble,
        ShowOnlyMaximumFlowRoute
    }

    /// <summary>
    /// Cycle time options as the network graph pages test them (Cycle_time_option): 1 optimum cycle
    /// time, 4 optimum maximum green settings.
    /// </summary>
    public enum enumSINACCalculationMode
    {
        NACalculationModeOptimumCycleTime = 1,
        NACalculationModeOptimumMaximumGreenSettings = 4
    }

    /// <summary>
    /// The analysis an output was processed with (Analysis_method), numbered as the analysis option
    /// it follows: 0 standard (degree of saturation), 1 sensitivity, 2 design life, 3 flow scale.
    /// </summary>
    public enum enumSINARAnalysisMethod
    {
        DegreeOfSaturation = 0,
        Sensitivity = 1,
        DesignLife = 2,
        FlowScale = 3
    }

    public enum enumSINamingSuffixOptions
    {
        Default,
        NoSuffix,
        AddCopySuffix,
        Copy_of_,
        ParentheticalIncrement
    }

    /// <summary>
    /// Result targets of a network's demand and sensitivity analysis (NetworkResultTarget.Option), as
    /// old files hold them and the variable run pages read them: 1 vehicles, 2 pedestrians, 3
    /// persons. Demand and Sensitivity name no target.
    /// </summary>
    public enum enumSINetworkAnalysisResultOptions
    {
        Vehicles = 1,
        Pedestrians = 2,
        Persons = 3,
        Demand,
        Sensitivity,
        Vehicle = Vehicles,
        Pedestrian = Pedestrians,
        Person = Persons
    }

    public enum enumSINetworkFlowsDisplayType
    {
        Arrival,
        Demand,
        Input
    }

    public enum enumSINetworkScenarioVolumeTypes
    {
        Custom,
        Calculated
    }

    public enum enumSINetworkTemplateGroups
    {
        MimeviaMainNetworksTemplates,
        All_Templates,
        ExampleNetworkTemplates,
        UserNetworksTemplates,
        UserSiteTemplates
    }

    /// <summary>
    /// Network types: 0 a network of sites, 1 an assignment network.
    /// </summary>
    public enum enumSINetworkTypes
    {
        Basic = 0,
        Assign = 1,
        Acyclic = 2,
        Intersection = 3,
        Route = 4,
        SIGNALISED = 5,
        Corridor = 6,
        Donut = 7,
        NETWORK_TYPE_TRADITIONAL = Basic,
        Simple = Basic,
        Normal = Basic,
        NETWORK = Basic,
        // The networks a command-line batch processes.
        TRANSYT = Basic,
        Assignment = Assign,
        ASSIGN_NETWORK = Assign,
        NETWORK_ASSIGNMENT = Assign,
        // The networks New Assign Scheme makes an assignment network from (its wizard copies one).
        NETWORKTYPE_ASSIGN = Basic
    }

    public enum enumSINetworkUserSettingsUnitsOptions
    {
        English = 1
    }

    public enum enumSINewItemPlacementOptions
    {
        FollowClonedTemplate,
        End,
        EndOfList,
        AfterSelectedItemKeepPosition,
        At_end_of_list,
        Last
    }

    public enum enumSINodePedMovTypes
    {
        DiagonalCrossing = 4
    }

    public enum enumSIODTurns
    {

    }

    /// <summary>
    /// Short names of the leg orientations, in their order (see enumSILegOrientations).
    /// </summary>
    public enum enumSIOrientationShort
    {
        N = 0,
        NE = 1,
        E = 2,
        SE = 3,
        S = 4,
        SW = 5,
        W = 6,
        NW = 7
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 117 the roundabout
    /// analysis.
    /// </summary>
    public enum enumSIOutputPrintReport
    {
        SiteRoundaboutCirculatingAndExitingFlowSummaryReport = 117
    }

    public enum enumSIOverflowDirections
    {
        Both,
        Left,
        Right
    }

    public enum enumSIPedMainCrossingTypes
    {
        None,
        Signal
    }

    /// <summary>
    /// Main crossing of a leg (PedMainCrossingType), as the leg and the old file's leg give it and
    /// the pedestrian dialog picks it: 0 none, 1 full crossing, 2 staged crossing (the SPARE and
    /// SHORT stages together). The other names are the readers' names for the same types.
    /// </summary>
    public enum enumSIPedMovMainCrossingTypes
    {
        None = 0,
        FullCrossing = 1,
        Staged = 2,
        FULL = FullCrossing,
        Full = FullCrossing,
        ZebraCrossing = FullCrossing,
        SPARE = Staged,
        SHORT = Staged,
        Stage = Staged,
        FullCrossingPlusTypeChange = Staged
    }

    /// <summary>
    /// How a leg gives its main crossing volume (PedMainCrossingVolumeOption), as the volume set's
    /// pedestrian dialog picks it and old files are converted: 0 overall (one volume for the main
    /// crossing, the leg's own), 1 separate (each crossing movement and stage its own volume). The
    /// other names are the readers' names for the same options.
    /// </summary>
    public enum enumSIPedMovMainCrossingVolumeOptions
    {
        Overall = 0,
        Separate = 1,
        Exclude = Overall,
        SingleMainCrossing = Overall,
        SingleStage = Overall,
        Same = Overall,
        Always = Overall,
        Use_from_sidewalk_movement = Overall,
        PedMainCrossingVolumeOption2016 = Overall,
        ShowCombinedDemandVolume = Overall,
        selectFractionOfMainCrossingVolume = Overall,
        Road1 = Overall,
        Never = Separate,
        IncludedInTotals = Separate,
        Road2 = Separate
    }

    /// <summary>
    /// Pedestrian movement types numbered as Movement_ped.Type holds them: 1 full crossing, 2 slip
    /// lane crossing, 3 staged crossing (both stages; Stage_no 0 is the first), 4 diagonal crossing.
    /// The other names are the callers' names for the same types; signalizedStage2 is no stored type.
    /// </summary>
    public enum enumSIPedMovTypes
    {
        Full = 1,
        SlipLane = 2,
        Staged = 3,
        Diagonal = 4,
        signalizedStage2,
        Crossing = Full,
        CrossingFull = Full,
        CrossLegFull = Full,
        MainCrossing = Full,
        MainCrossingVolumeMovementFull = Full,
        Pedestrian = Full,
        Pedestrian_Crossing_Full = Full,
        Separated = Full,
        signalizedCrossing = Full,
        Bicycle = SlipLane,
        CrossLegSlipLane = SlipLane,
        PedMovTypeSL = SlipLane,
        signalizedCrossingNextToSlipLane = SlipLane,
        Slip = SlipLane,
        SlipLaneCrossingSignalised = SlipLane,
        Slip_Lane = SlipLane,
        CrossingStage = Staged,
        MicroMobility = Staged,
        RunningCrossing = Staged,
        signalizedStage1 = Staged,
        Total = Staged,
        CrossLegDiagonal = Diagonal,
        DiagonalCrossing = Diagonal,
        RunningDiagonal = Diagonal
    }

    /// <summary>
    /// Pedestrian movement types as Movement_ped.Type holds them: 1 full, 2 slip lane, 3 staged,
    /// 4 diagonal crossing.
    /// </summary>
    public enum enumSIPedestrianAtSignalsMovementType
    {
        DIAGONAL = 4,
        FULL = 1,
        SLIP = 2,
        STAGED = 3
    }

    public enum enumSIPedestrianCrossingFillStyle
    {

    }

    public enum enumSIPedestrianCrossingLineStyle
    {

    }

    public enum enumSIProcessVariableIndex
    {
        Flow_proportion
    }

    public enum enumSIProjectEventType
    {
        Undefined,
        NetworkDeleted,
        SiteConvert,
        SiteNameChange,
        AddAssignNetwork,
        ModifyAssignNetwork,
        NetworkNameChange,
        RouteNameChange,
        SiteAdd,
        SiteCopy,
        SiteDataChange,
        SiteDelete,
        SiteFolderAdd,
        AssignSchemeAdd,
        AssignSchemeCopy,
        AssignSchemeDelete,
        AssignSchemeFolderAdd,
        AssignSchemeFolderDelete,
        AssignSchemeFolderNameChange,
        AssignSchemeImport,
        AssignSchemeMove,
        AssignSchemeNameChange,
        CurrentNetworkChanged,
        LegGeometryChangeStart,
        NetworkAdd,
        NetworkCopy,
        NetworkCopyStart,
        NetworkCreate,
        NetworkCreateStart,
        NetworkDataChange,
        NetworkDelete,
        NetworkFolderAdd,
        NetworkFolderDelete,
        NetworkFolderMove,
        NetworkFolderNameChange,
        NetworkRemoved,
        ProgressUpdate,
        RouteAdd,
        RouteConvert,
        RouteConvertStart,
        RouteCopy,
        RouteDataChange,
        RouteDelete,
        RouteReverse,
        SiteAddStart,
        SiteConvertStart,
        SiteCopyStart,
        SiteDeleteStart,
        SiteFolderDelete,
        SiteFolderMove,
        SiteFolderNameChange,
        VolumeBinAdd,
        VolumeBinAddStart,
        VolumeBinCopy,
        VolumeBinDataChange,
        VolumeBinDelete,
        VolumeBinFolderAdd,
        VolumeBinFolderDelete,
        VolumeBinFolderNameChange,
        VolumeBinNameChange,
        VolumeBinSelect,
        autoLensEnd,
        curveStatusUpdated,
        flowsheetLinkWasChanged,
        flowsheetLinkWasCreated,
        flowsheetWasChanged,
        flowsheetWasCleared,
        flowsheetWasReloaded,
        networkAssigned,
        nodeNameWasChanged,
        nodeWasDeleted,
        onlineExportEnded,
        onlineExportStarted,
        onlineMessage,
        outputsWasCleared,
        outputsWasUpdated,
        possibleChangedInSchema,
        projectRenamed,
        saDataWasReset,
        schemaChanged,
        sensitivityMetricsWasUpdated,
        // The assignment wizard announces the network it makes under this name.
        AddNewNetwork = NetworkCreate
    }

    public enum enumSIProjectSummaryOptions
    {
        Network_Sites_Summary,
        Networks_Summary,
        Routes_Summary,
        Sites_Summary
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 10803 the
    /// variable demand analysis, 11702 the roundabout entry and circulating/exiting streams.
    /// </summary>
    public enum enumSIReportFragment
    {
        NetworkSiteLaneSummaryVariableDemandAnalysisFlowDoc = 10803,
        SiteRoundaboutCirculatingAndExitingFlowSummaryReport02 = 11702
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 11105 the
    /// timing analysis phase data (yellow and all-red times).
    /// </summary>
    public enum enumSIReportFragments
    {
        PhaseTimes_YAR = 11105
    }

    /// <summary>
    /// Standard report IDs as the report settings and their movement classes number them
    /// (ReportID): 103 the movement summary.
    /// </summary>
    public enum enumSIReportTemplates
    {
        CCG_NetworkSiteMovementSummaryVehicles = 103
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 116 the sign control
    /// analysis, 111 the timing analysis.
    /// </summary>
    public enum enumSIReports
    {
        AssignNetworkSiteSignControlAnalysis = 116,
        PhaseTimes = 111
    }

    /// <summary>
    /// Movement display kinds, valued by the display ids of the stored movement displays (Movementdisplay_id).
    /// </summary>
    public enum enumSIResourcesMovementDisplays
    {
        ControlDelay = 1,
        AverageDelay = 2,
        LevelOfService = 3,
        DegreeOfSaturation = 4,
        Queue = 7,
        QueueDistance = 8,
        QueueStorageRatio = 9,
        ProportionQueued = 10,
        StopRate = 11,
        TotalStops = 12,
        TravelSpeed = 13,
        TravelTime = 16,
        OperatingCost = 17,
        FuelConsumption = 18,
        CarbonDioxide = 19,
        CarbonMonoxide = 20,
        Hydrocarbons = 21,
        NitrogenOxides = 22,
        QueuePercentile = 24,
        QueueDistancePercentile = 25,
        QueueStorageRatioPercentile = 26,
        LaneBlockage = 27,
        LaneBlockageCapacityReduction = 28,
        mMovementDisplayFlow29_Approaches_ApproachResults_CapacityConstrained = 29,
        mMovementDisplayFlow31_LaneChanges_CapacityConstrained = 31,
        SignalCoordination = 32,
        mMovementDisplayFlow33_ApproachFlows_MovementResults_CapacityConstrained = 33,
        mMovementDisplayFlow34_ApproachFlows_LaneResults_CapacityConstrained = 34,
        mMovementDisplayFlow51_ApproachFlow_ArrivalCapacityConstrained = 51,
        HCMPublishedLOS = 100,
        HCMPublishedLOSComparison = 101,
        HCMPublishedLOSComparisonWithOnRampCoordination = 102,
        HCMPublishedLOSWithOnRampCoordination = 103,
        BaseCapacity = 104,
        CapacityContinuityDisplay = 105,
        CapacityReduction = 28,
        CongestionCostDisplay = 107,
        Delay = 108,
        FixedCycleTimes = 109,
        FixedCycleTimesWithFlowRates = 110,
        HCMPublishedLOSDifferentSpeedPriority = 111,
        HCMPublishedLOSFlowRateBased = 112,
        HCMPublishedLOSFlowRateBasedDifferentSpeedPriority = 113,
        HealthBasedDelayDisplay = 114,
        HeavyVehicleTravelTimeCongestionCostDisplay = 115,
        LaneBlockageCapacityReductionDisplay = 116,
        RoundaboutCapacity = 117,
        SignalisedIntersection = 118,
        SignalisedIntersectionPhaseTiming = 119,
        ArrivalStopRate = 120,
        BlockageProb = 27,
        CO2Total = 19,
        COTotal = 20,
        Capacity = 6,
        CapacityAdjustment = 125,
        CapacityReductionDisplay = 126,
        CarbonCost = 127,
        CostTotal = 17,
        CruiseSpeed = 15,
        DegreeOfPlatooning = 130,
        DegreeOfSaturationGreen = 131,
        DelayAver = 1,
        DelayGeom = 2,
        DelayStopAver = 134,
        DelayStopTotal = 23,
        EntryFlowRates = 136,
        EquivalentOverlapRate = 137,
        ExitCruiseSpeed = 53,
        FlowsExits = 139,
        FuelTotal = 18,
        HCTotal = 21,
        LOS = 3,
        Mimevia1L = 143,
        Mimevia2L = 144,
        Mimevia3L = 145,
        Mimevia4L = 146,
        Movdispperform_capadj = 147,
        Movement = 148,
        MovementDescription = 149,
        MovementID = 150,
        NOxTotal = 22,
        NodeDescription = 152,
        OpexAndCarbonCost = 153,
        OpexCost = 154,
        PowerConsumption = 155,
        PracSpareCap = 5,
        PropnQueued = 10,
        QueueDist = 8,
        QueueDistPercent = 25,
        QueueProbNonZero = 160,
        QueueProbPer50 = 161,
        QueueProbPer95 = 162,
        QueueSpaceRatio = 163,
        QueueStorageRatioPercent = 26,
        QueueUpstreamStopLine = 165,
        QueueUpstreamStopLineRate = 166,
        QueueVeh = 7,
        QueueVehPercent = 24,
        RunningSpeed = 14,
        SatnDegr = 4,
        SecondaryEffects = 171,
        SflowPerLane = 172,
        SignalCoord = 32,
        SpeedAccelerationDecelerationDouble = 174,
        SpeedAccelerationDecelerationSingle = 175,
        SpeedEfficiency = 35,
        TotalIntersectionDelayCost = 177,
        TotalStop = 12,
        TravelDistAver = 36,
        TravelDistTotal = 37,
        TravelTimeAver = 38,
        TravelTimeTotal = 16,
        UserCapAdj = 183,
        VehicleExitFlowRates = 184,
        VolPropn = 185,
        Volume = 186,
        A_1U_2U = 187,
        A_1U_2U_C = 188,
        A_2U_3U = 189,
        A_2U_3U_C = 190,
        A_3U_4U = 191,
        A_3U_4U_C = 192,
        A_4U_1U = 193,
        A_4U_1U_C = 194,
        CS_2U_PHASE_RED_MARK_SIGNAL = 195,
        CarbonMonoxideTotal = 196,
        DelayControlAverage = 197,
        EntryFlowAntonisContours = 198,
        EstimatedAverageUpstreamSpeed = 199,
        EstimatedExpectedScopeForCrashes = 200,
        HydrocarbonsTotal = 201,
        InputApproachNegotiationSpeed = 42,
        InputApproachSpeed = 40,
        InputExitNegotiationSpeed = 43,
        InputExitSpeed = 41,
        InputGapAcceptanceFactor = 48,
        InputMaxQueueLength = 44,
        InputMovementIDs = 39,
        InputOpposingVehicleFactor = 49,
        InputPracDegOfSaturation = 50,
        InputPriority = 30,
        InputTargetDegOfSaturation = 52,
        InputTurningVehicleFactor = 47,
        InputVehicleLength = 45,
        InputVehicleOccupancy = 46,
        KerbTubesAssignedRelease = 216,
        KerbTubesLocations = 217,
        LOSWithSignalCoordination = 218,
        LaneQueue = 219,
        LaneTypes = 220,
        LevelOfServiceAverageDelay = 221,
        LevelOfServiceDisplay = 222,
        Movdisplaygen_arrowcolor = 223,
        Movdispoverview_approach = 224,
        Movdispperform_lanebloc = 225,
        Movementdisplay_queuestorageratio = 226,
        P_1U4U_2U = 227,
        P_1U4U_2U_C = 228,
        P_2U1U_3U = 229,
        P_2U1U_3U_C = 230,
        P_3U2U_4U = 231,
        P_3U2U_4U_C = 232,
        P_4U3U_1U = 233,
        P_4U3U_1U_C = 234,
        ProbabilityOfTheQueueBlocking = 235,
        Queue95 = 236,
        R_1U = 237,
        R_2U = 238,
        R_3U = 239,
        R_4U = 240,
        R_5U = 241,
        R_7U = 242,
        SSAM = 243,
        Safety = 244,
        T1_1U2 = 245,
        T1_1U2U = 246,
        T2_1U2U = 247,
        T2_2U3 = 248,
        T3_2U3U = 249,
        T3_3U4 = 250,
        T4_3U4U = 251,
        T4_4U1 = 252,
        T5_4U5U = 253,
        T5_5U6 = 254,
        T7_6U7U = 255,
        T7_7U8 = 256,
        T_1U_2 = 257,
        T_1U_2_SIGNAL = 258,
        T_2U_3 = 259,
        T_2U_3_SIGNAL = 260,
        T_3U_4 = 261,
        T_4U_1 = 262,
        T_5U_6 = 263,
        T_7U_8 = 264,
        T_8U_1 = 265,
        Total_Flow = 266,
        Total_Flow_Diagonal = 267,
        Total_Flow_Paired = 268,
        Total_Flow_Perpendicular = 269,
        Travel = 270,
        _LastDisplayedMovement = 271,
        movement_display_9_QueueStorageRatio = QueueStorageRatio,
        movement_display_26_QueueStorageRatioPercentile = QueueStorageRatioPercentile,
        movement_display_1_ControlDelay = ControlDelay,
        movement_display_3_LevelOfService = LevelOfService,
        movement_display_4_DegreeOfSaturation = DegreeOfSaturation,
        movement_display_7_Queue = Queue,
        movement_display_8_QueueDistance = QueueDistance,
        movement_display_10_ProportionQueued = ProportionQueued,
        movement_display_11_StopRate = StopRate,
        movement_display_12_TotalStops = TotalStops,
        movement_display_13_TravelSpeed = TravelSpeed,
        movement_display_16_TravelTime = TravelTime,
        movement_display_17_OperatingCost = OperatingCost,
        movement_display_18_FuelConsumption = FuelConsumption,
        movement_display_19_CarbonDioxide = CarbonDioxide,
        movement_display_20_CarbonMonoxide = CarbonMonoxide,
        movement_display_21_Hydrocarbons = Hydrocarbons,
        movement_display_22_NitrogenOxides = NitrogenOxides,
        movement_display_24_QueuePercentile = QueuePercentile,
        movement_display_25_QueueDistancePercentile = QueueDistancePercentile,
        movement_display_32_SignalCoordination = SignalCoordination,
        movement_display_27_LaneBlockage = LaneBlockage,
        movement_display_28_LaneBlockageCapacityReduction = LaneBlockageCapacityReduction,
        movement_display_2_AverageDelay = AverageDelay,
        movementDisplayControlDelay = ControlDelay,
        movementDisplayDegreeOfSaturation = DegreeOfSaturation,
        movementDisplayQueue = Queue,
        movementDisplayQueueStorageRatio = QueueStorageRatio,
        movementDisplayQueueDistance = QueueDistance,
        movementDisplayProportionQueued = ProportionQueued,
        movementDisplayStopRate = StopRate,
        movementDisplayTotalStops = TotalStops,
        movementDisplayTravelSpeed = TravelSpeed,
        movementDisplayTravelTime = TravelTime,
        movementDisplayOperatingCost = OperatingCost,
        movementDisplayFuelConsumption = FuelConsumption,
        movementDisplayCarbonDioxide = CarbonDioxide,
        movementDisplayCarbonMonoxide = CarbonMonoxide,
        movementDisplayHydrocarbons = Hydrocarbons,
        movementDisplayNitrogenOxides = NitrogenOxides,
        movementDisplayQueuePercent = QueuePercentile,
        movementDisplayQueueStorageRatioPercent = QueueStorageRatioPercentile,
        movementDisplayQueueDistancePercent = QueueDistancePercentile,
        movementDisplayLOSShort = LevelOfService,
        NoxTotal = NOxTotal
    }

    public enum enumSIResourcesMovementLOS
    {
        NA
    }

    public enum enumSIResourcesSIDRUNCompletionClass
    {
        ERROR
    }

    public enum enumSIRoadOrientation
    {

    }

    public enum enumSIRouteOuputOptions
    {
        APPROACHES,
        LANES,
        approaches_used_by_route,
        lanes_used_by_route
    }

    public enum enumSIRouteSignalOffsetCalcCode
    {
        AllInCCG,
        Calculate,
        Interrupted,
        InvalidFirstLast,
        NA,
        SIRouteSignalOffsetCalcCode_ValidInputs,
        SuccessFixCycleConstraints,
        TfirstQfirst,
        Uncoord,
        Valid,
        sicOK
    }

    public enum enumSIRouteSummaryOptions
    {
        SeeLastSiteInParticularRoute
    }

    public enum enumSIRouteTypes
    {
        G,
        AssignG
    }

    /// <summary>
    /// Signal analysis methods of a site or a common control group (Signal_analysis_method), as the
    /// phasing dialogs and old files number them: 0 fixed-time, 1 actuated. The readers test one of
    /// the two against the other under the other names: the fixed-time names head a site fixed-time
    /// or pretimed and print EQ for its non-actuated movements, the actuated names head it actuated.
    /// </summary>
    public enum enumSISignalAnalysisMethods
    {
        FixedTime = 0,
        Actuated = 1,
        None = FixedTime,
        Timed = FixedTime,
        EQ = FixedTime,
        Egan = FixedTime,
        Equilibrium = FixedTime,
        Equisaturation = FixedTime,
        SIGPAR20 = FixedTime,
        Cycle_Stage_Based_Analysis_Methodology = FixedTime,
        ISOLATEDSITE = Actuated,
        Isolated = Actuated,
        ISOLATED = Actuated,
        Conventional_isolated = Actuated,
        Metering = Actuated,
        SiteSpecifiedPhases = Actuated,
        dtSadSActuatedDiagramWithUserSpecifiedMaximumGreenTimes = Actuated,
        All_Red = Actuated,
        ControlParameters = Actuated,
        Pedal_Cycles = Actuated,
        PermittedMovementsMethod = Actuated,
        RBT = Actuated,
        SIGCALC = Actuated
    }

    /// <summary>
    /// The units of a site that a fixed-time signal heading calls pretimed (Units 1, US customary).
    /// </summary>
    public enum enumSISignalControlType
    {
        Pretimed = 1
    }

    /// <summary>
    /// The units of a site that a fixed-time signal heading calls pretimed (Units 1, US customary).
    /// </summary>
    public enum enumSISignalUnitTypes
    {
        PENNI = 1
    }

    /// <summary>
    /// The units of a site that a fixed-time signal heading calls pretimed (Units 1, US customary).
    /// </summary>
    public enum enumSISignalUnitsType
    {
        PRETIMED = 1
    }

    /// <summary>
    /// Site control types as the sites and the models' rows by control type hold them, and as an
    /// old project's sites, the V9 importer and the route displays number them: 0 signalised, 1
    /// roundabout, 10 sign-controlled (give-way and stop sites), 11 all-way stop; -1 none, as the
    /// numeric boxes pass a missing control type.
    /// </summary>
    public enum enumSISiteControlTypes
    {
        Undefined = -1,
        Signalised = 0,
        NoControls = Signalised, // the signalised site, as the assign network display names it
        SISITECONTROLTYPES_USERGIVEN = Signalised, // the signalised site, as the network display names it
        SignControl = 10,
        Roundabout = 1,
        TWSC = SignControl,
        combined_sign = SignControl,
        SMSA = 8,
        SignalisedOperating,
        signcontrolled = SignControl,
        AWSC = 11,
        DeadZone,
        SMSB,
        Signalized = Signalised,
        TWSC_with_TWSC_MergeAnalyis = SignControl,
        TwoWay = SignControl,
        enumSISiteControlTypes_GiveWay = SignControl,
        roundabout = Roundabout,
        signalised = Signalised,
        SignControlled = signcontrolled
    }

    public enum enumSISiteOutputOptions
    {
        Network
    }

    public enum enumSISiteScenarioVolumeTypes
    {
        // The scenario of the site's own volumes, linked to no volume bin: the default value, and
        // the code names it in each of these ways.
        None,
        Standard = None,
        LocalVolumes = None,
        Volume = None,
        ConnectedFromLocalVolumes = None,
        Local = None,
        NoODM = None,
        // A scenario whose volumes come from a linked volume bin, under each of its names.
        NominatedLocations = 2,
        Bin = NominatedLocations,
        ProjectVolumeBins = NominatedLocations,
        VolumeBins = NominatedLocations,
        EntrySimple = 9,
        EvenlySplitToPeak,
        HourlyProfile,
        Maximum,
        VirtualTopology,
        CellVolumesInPCUs,
        Intervals
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 127 the queue analysis.
    /// </summary>
    public enum enumSIStandardReport
    {
        UninterruptedFlowStats = 127
    }

    public enum enumSITemplateDisplayMode
    {
        LargeTiles,
        List,
        ListCompact,
        MediumTiles,
        SmallTiles
    }

    /// <summary>
    /// Site template kinds (Repository_site.Type). The main window's repository lists name the
    /// blank (sign control), signalled and roundabout templates by their own names.
    /// </summary>
    public enum enumSITemplateTypes
    {
        SITE_BLANK,
        CONNECTOR_ONLY,
        ROUNDABOUT,
        SITE_SIGNALLED,
        Site,
        TURBO,
        Merge,
        Freeway,
        Pedestrians,
        SignControl = SITE_BLANK,
        Signals = SITE_SIGNALLED,
        Roundabout = ROUNDABOUT
    }

    /// <summary>
    /// Cycle time options as the network graph pages test them (Cycle_time_option): 1 optimum cycle
    /// time, 4 optimum maximum green settings.
    /// </summary>
    public enum enumSITrafficSignalDataCycleTimeOptions
    {
        OptimiseCyclingTimes = 1,
        OptimiseMaximumGreen = 4
    }

    public enum enumSITripMatrixDialogTypes
    {
        Default,
        ColumnMatrix,
        ODMatrix,
        eGenerateODRates,
        ColumnMatrixDO,
        ColumnMatrixOD,
        DOColumns,
        DOMatrix,
        FullMatrix,
        ODColumns,
        RowMatrix,
        SquareMatrix,
        TotalOnly
    }

    /// <summary>
    /// Which trip ends a flow scale or growth rate applies to; a flag combination (the Lock names are the options as the trip factor check boxes set them).
    /// </summary>
    [System.Flags]
    public enum enumSITripMatrixFlowScaleGrowthRateApplyOption
    {
        None = 0,
        ApplyToGeneration = 1,
        ApplyToAttraction = 2,
        ApplyOnGeneration = ApplyToGeneration,
        LockGeneration = ApplyToGeneration,
        ApplyOnAttraction = ApplyToAttraction,
        LockAttraction = ApplyToAttraction,
        ApplyOnGenerationAndAttraction = ApplyToGeneration | ApplyToAttraction,
        Lockall = ApplyToGeneration | ApplyToAttraction
    }

    public enum enumSIUIDataComparisonSiteCompareOptions
    {
        DirectComparePerSite,
        CompareWithCoreModelDefaults,
        CompareWithExternalModelDefaults
    }

    public enum enumSIUIProcessingModes
    {
        Network,
        AllNetworks,
        AllRoutes,
        AllSites,
        Route,
        Site
    }

    /// <summary>
    /// Unit systems of a site or network (Units): 0 metric, 1 US customary. The other unit enums below keep the same values.
    /// </summary>
    public enum enumSIUnits
    {
        Metric = 0,
        US = 1,
        enumSIUnits_Metres = Metric,
        SIAustralian = US
    }

    public enum enumSIVolumeDataMethods
    {
        Volume,
        Percentage,
        TotalVeh,
        ByApproachLane = Volume,
        Units = Volume,
        ValuesInVehicleUnits = Volume,
        Percent = Percentage,
        MovementClassAsPercentage = Percentage,
        PERCENTAGES = Percentage,
        ProportionOfTotal = Percentage,
        VolumeDataAsPercent = Percentage,
        vmPCU = Percentage,
        Percentages = Percentage
    }

    /// <summary>
    /// Cycle time options of a sequence as the phasing dialogs number them (Cycle_time_option):
    /// 0 practical, 1 optimum, 2 user-given cycle time, 4 optimum maximum green settings
    /// (3, user-given phase times, has no name here).
    /// </summary>
    public enum enumSequenceCycleTimeOption
    {
        FixedTime = 0,
        CalculateIntervalOptimum = 1,
        UserGiven = 2,
        CalculateMinimum = 4
    }

    public enum enumSiLicensingMethod
    {
        Keys,
        License,
        Subscription
    }

    public enum enumSignalMovementTimingDisplayOption
    {
        Effective,
        Realistic
    }

    /// <summary>
    /// The network's signal offset option (Network.SignalOffsetOption): 0 the program calculates
    /// the offsets from the reference phase and the routes.
    /// </summary>
    public enum enumSignalOffsetCalculationOption
    {
        SignalOffsetReferenceAndRoutes = 0
    }

    /// <summary>
    /// The network's signal offset option: 0 by the offset routes, 1 by the network
    /// specification (the option a network without valid offset routes takes).
    /// </summary>
    public enum enumSignalOffsetOption
    {
        NetworkSpecification = 1
    }

    /// <summary>
    /// Cycle time options of an output sequence as the timing pages test them: 3 a cycle time
    /// given by other means (the footnote worded for it).
    /// </summary>
    public enum enumSignalTimingOptions
    {
        OTHER = 3
    }

    /// <summary>
    /// Standard report IDs as the report settings number them (ReportID): 110 the LOS summary,
    /// 115 the signal coordination.
    /// </summary>
    public enum enumStandardReport
    {
        LevelOfServiceSummaryReport = 110,
        NetworkSiteSignalCoordAssignReport = 115
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 11502 the
    /// signal coordination of the lanes.
    /// </summary>
    public enum enumStandardReportFragment
    {
        NetworkSiteSignalCoordinationLaneFlowOption = 11502
    }

    /// <summary>
    /// Report fragment IDs as the report settings number them (ReportFragmentID): 10301 the
    /// vehicle movement performance of the movement summary.
    /// </summary>
    public enum enumStandardReportFragmentIDs
    {
        SiteMovementSummaryVehFlowDoc = 10301
    }

    /// <summary>
    /// Report fragments; UninterruptedFlowStatsDetails numbered as the report settings number it
    /// (ReportFragmentID): 12703 the continuous lane performance of the queue analysis.
    /// </summary>
    public enum enumStandardReportFragments
    {
        AssignNetworkCCGFootnote,
        UninterruptedFlowStatsDetails = 12703
    }

    public enum enumStandardReportOptions
    {
        NotDefined
    }

    /// <summary>
    /// Sensitivity parameters as the analysis selects them (SelectedSensitivityParameter): 1 the
    /// demand flow scale.
    /// </summary>
    public enum enumTreeCollectionDataItem
    {
        Sensitivity_Demand_flow_scale = 1
    }

    public enum enumUnitsMode
    {
        US = 1
    }

    public enum enumVolumeInputType
    {

    }

    public enum enumVolumeType
    {
        Local
    }

    public enum enumWindowStates
    {
        SaveChanges,
        Idle
    }
}

namespace AlroVex.SI.UI.Classes
{
    public enum enumRibbonTabGroups
    {
        Undefined,
        Site,
        Assign,
        Network,
        Route,
        VolumeStore
    }
}
