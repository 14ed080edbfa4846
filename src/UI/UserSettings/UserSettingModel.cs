/*
 * Holds a user's settings as one serializable object graph: single option objects plus sets of
 * option entries. The constructor and the pre-deserialization callback both run Initialize, so the
 * object starts with default instances whether it is built in code or read back from a stream.
 * Values read from the stream then replace those defaults, and members missing from the stream
 * keep them. Single option objects have public setters and can be swapped whole, while the sets
 * have getters only, so they are changed by adding to or removing from the instances Initialize
 * created.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    [DataContract]
    public partial class UserSettingModel
    {
        /// <summary>
        /// Backing fields for single option objects, exposed through get/set properties. The
        /// setters store whatever they are given, null included, so a non-null value is guaranteed
        /// only until something assigns over it.
        /// </summary>
        private FileVersion _FileVersion;
        private Option _Option;

        /// <summary>
        /// Set-valued settings are HashSets, so adding an entry equal to one already present is
        /// ignored. Equality comes from each element type's own Equals and GetHashCode.
        /// </summary>
        private HashSet<Mrulist> _Mrulists;
        private Options_SignalTimingOutput _Options_SignalTimingOutput;
        private Options_Interface _Options_Interface;

        private Options_RouteOutput _Options_RouteOutput;
        private Options_Report _Options_Report;
        private Options_VolumeDisplay _Options_VolumeDisplay;
        private Options_DesireLinesDisplay _Options_DesireLinesDisplay;

        private Options_TripMatrix _Options_TripMatrix;

        private Options_AssignBinODVolumes _Options_AssignBinODVolumes;
        private Options_GATripsDisplay _Options_GATripsDisplay;
        private Options_AssignODDisplays _Options_AssignODDisplays;
        private Options_ProjectSummary _Options_ProjectSummary;


        /// <summary>
        /// These set fields have no property setters, so each HashSet instance made in Initialize
        /// lasts for the life of the object. Only its contents change.
        /// </summary>
        private HashSet<Options_DetailedTableGroup> _Options_DetailedTableGroups;
        private HashSet<Options_ApproachDisplay> _Options_ApproachDisplays ;
        private HashSet<Options_AssignDisplayRouteOptions> _Options_AssignDisplayRouteOptions;
        private HashSet<Options_MovementDisplayGroup> _Options_MovementDisplayGroups;
        private HashSet<Options_LaneDisplay> _Options_LaneDisplays;
        private HashSet<Options_OutputGraph> _Options_OutputGraphs;
       
        private HashSet<Options_VariableRun> _Options_VariableRuns;
        private HashSet<Options_AssignODsPerformance> _Options_AssignODsPerformance;
        private HashSet<Options_AssignODPresetReports> _Options_AssignODPresetReports;

        private HashSet<Options_AssignODTripDisplay> _Options_AssignODTripDisplay;

        private HashSet<Options_StandardReport> _Options_StandardReports;
        private HashSet<Options_StandardReportMC> _Options_StandardReportMCs;
        private HashSet<Options_UserReport> _Options_UserReports;
        private HashSet<Options_UserReportMC> _Options_UserReportMCs;

        private HashSet<StandardReportSetting> _StandardReportSettings;
        private HashSet<Category> _Categories;
        private HashSet<Options_OutputPDFNaming> _Options_OutputPDFNaming;

        private UserWorkspace _UserWorkspace;
        private UserWindowPlacement _UserWindowPlacement;

        private bool _IsModified;

        /// <summary>
        /// Building in code and deserializing share Initialize, so both paths start from the same
        /// default object graph.
        /// </summary>
        public UserSettingModel()
        {
            Initialize();
        }

        /// <summary>
        /// Creates default option objects and empty sets. Reassigning the sets replaces any earlier
        /// contents, so calling this on a populated object discards its collections.
        /// </summary>
        private void Initialize()
        {
            // Default single option objects. They are overwritten later by a setter or by a value
            // read from the stream.
            _FileVersion = new();
            _Option = new();
            _Options_SignalTimingOutput = new();
            _Options_Interface = new();
            _Options_RouteOutput = new();
            _Options_Report = new();
            _Options_VolumeDisplay = new();

            // Every set starts empty rather than null, so callers can enumerate or add to it
            // without a null check.
            _Mrulists = [];
            _Options_DetailedTableGroups = [];
            _Options_ApproachDisplays = [];
            _Options_AssignDisplayRouteOptions = [];
            _Options_MovementDisplayGroups = [];
            _Options_LaneDisplays = [];
            _Options_OutputGraphs = [];
            _Options_VariableRuns =  [];
            _Options_AssignODsPerformance =  [];
            _Options_AssignODPresetReports = [];
            _Options_AssignODTripDisplay =  [];
            _Options_StandardReports =  [];
            _Options_StandardReportMCs =  [];
            _Options_UserReports =  [];
            _Options_UserReportMCs =  [];
            _StandardReportSettings =  [];
            _Categories =  [];
            _Options_OutputPDFNaming = [];

            // Created after the sets. Nothing in this method reads another field, so the order of
            // these assignments has no effect on the result.
            _Options_DesireLinesDisplay = new();
       
            _Options_TripMatrix = new();
            _Options_GATripsDisplay = new();
            _Options_AssignODDisplays = new();
            _Options_ProjectSummary = new();

            _UserWorkspace = new();
            _UserWindowPlacement = new();
        }

        /// <summary>
        /// Hidden from IntelliSense because the serializer calls it, not application code.
        /// Data-contract deserialization creates the object without running the constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            // Runs before any member is read from the stream. This gives the get-only sets an
            // existing instance to be filled, and gives members absent from the stream a default
            // instead of null.
            Initialize();
        }

        /// <summary>
        /// Plain pass-through properties follow. Each one is read when serializing and assigned
        /// when deserializing, replacing the default object Initialize created.
        /// </summary>
        [DataMember]
        public FileVersion FileVersion
        {
            get { return _FileVersion; }
            set { _FileVersion = value; }
        }

        [DataMember]
        public Option Option
        {
            get { return _Option; }
            set { _Option = value; }
        }

        [DataMember]
        public Options_SignalTimingOutput Options_SignalTimingOutput
        {
            get { return _Options_SignalTimingOutput; }
            set { _Options_SignalTimingOutput = value; }
        }

        [DataMember]
        public Options_Interface Options_Interface
        {
            get { return _Options_Interface; }
            set { _Options_Interface = value; }
        }

        [DataMember]
        public Options_RouteOutput Options_RouteOutput
        {
            get { return _Options_RouteOutput; }
            set { _Options_RouteOutput = value; }
        }

        [DataMember]
        public Options_Report Options_Report
        {
            get { return _Options_Report; }
            set { _Options_Report = value; }
        }

        [DataMember]
        public Options_VolumeDisplay Options_VolumeDisplay
        {
            get { return _Options_VolumeDisplay; }
            set { _Options_VolumeDisplay = value; }
        }

        [DataMember]
        public Options_DesireLinesDisplay Options_DesireLinesDisplay
        {
            get { return _Options_DesireLinesDisplay; }
            set { _Options_DesireLinesDisplay = value; }
        }

        [DataMember]
        public Options_TripMatrix Options_TripMatrix
        {
            get { return _Options_TripMatrix; }
            set { _Options_TripMatrix = value; }
        }

        /// <summary>
        /// Unlike its neighbours, this property's backing field is not assigned in Initialize, so
        /// it holds null until something sets it.
        /// </summary>
        [DataMember]
        public Options_AssignBinODVolumes Options_AssignBinODVolumes
        {
            get { return _Options_AssignBinODVolumes; }
            set { _Options_AssignBinODVolumes = value; }
        }

        [DataMember]
        public Options_GATripsDisplay Options_GATripsDisplay
        {
            get { return _Options_GATripsDisplay; }
            set { _Options_GATripsDisplay = value; }
        }

        [DataMember]
        public Options_AssignODDisplays Options_AssignODDisplays
        {
            get { return _Options_AssignODDisplays; }
            set { _Options_AssignODDisplays = value; }
        }

        [DataMember]
        public Options_ProjectSummary Options_ProjectSummary
        {
            get { return _Options_ProjectSummary; }
            set { _Options_ProjectSummary = value; }
        }

        /// <summary>
        /// With EmitDefaultValue false, the member is left out of the output only when its value is
        /// null. Because Initialize creates an empty set, an empty set is still written.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Mrulist> Mrulists
        {
            get { return _Mrulists; }
        }

        /// <summary>
        /// Get-only like the other sets. A deserializer has to add items into the instance returned
        /// here, which is why it must already exist before members are read.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_DetailedTableGroup> Options_DetailedTableGroups
        {
            get { return _Options_DetailedTableGroups; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_ApproachDisplay> Options_ApproachDisplays
        {
            get { return _Options_ApproachDisplays ; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_AssignDisplayRouteOptions> Options_AssignDisplayRouteOptions
        {
            get { return _Options_AssignDisplayRouteOptions; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_MovementDisplayGroup> Options_MovementDisplayGroups
        {
            get { return _Options_MovementDisplayGroups; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_LaneDisplay> Options_LaneDisplays
        {
            get { return _Options_LaneDisplays; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_OutputGraph> Options_OutputGraphs
        {
            get { return _Options_OutputGraphs; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_AssignODsPerformance> Options_AssignODsPerformance
        {
            get { return _Options_AssignODsPerformance; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_AssignODPresetReports> Options_AssignODPresetReports
        {
            get { return _Options_AssignODPresetReports; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_AssignODTripDisplay> Options_AssignODTripDisplay
        {
            get { return _Options_AssignODTripDisplay; }
        }

        /// <summary>
        /// Declared later in the field list than the preceding sets, but exposed here. The
        /// property's position in the class is what matters for anything that walks members in
        /// declaration order.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_VariableRun> Options_VariableRuns
        {
            get { return _Options_VariableRuns; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_StandardReport> Options_StandardReports
        {
            get { return _Options_StandardReports; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_StandardReportMC> Options_StandardReportMCs
        {
            get { return _Options_StandardReportMCs; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_UserReport> Options_UserReports
        {
            get { return _Options_UserReports; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_UserReportMC> Options_UserReportMCs
        {
            get { return _Options_UserReportMCs; }
        }

        /// <summary>
        /// Same get-only pattern as the option sets. To replace the contents, clear the returned
        /// set and add to it, because it cannot be assigned.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<StandardReportSetting> StandardReportSettings
        {
            get { return _StandardReportSettings; }
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Category> Categories
        {
            get { return _Categories; }
        }

        /// <summary>
        /// The last set member. It follows the same rules: emitted unless null, filled in place on
        /// load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Options_OutputPDFNaming> Options_OutputPDFNaming
        {
            get { return _Options_OutputPDFNaming; }
        }

        /// <summary>
        /// Workspace state is a whole object, not a set, so a loaded value replaces the default
        /// instance from Initialize.
        /// </summary>
        [DataMember]
        public UserWorkspace UserWorkspace
        {
            get { return _UserWorkspace; }
            set { _UserWorkspace = value; }
        }



        /// <summary>
        /// Window placement follows the same replace-on-load rule. If the stream omits this member,
        /// the default instance from Initialize stays in place.
        /// </summary>
        [DataMember]
        public UserWindowPlacement UserWindowPlacement
        {
            get { return _UserWindowPlacement; }
            set { _UserWindowPlacement = value; }
        }

    }
}
