using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// An intersection (or crossing, roundabout, freeway segment) of the project: its legs and lanes,
    /// movement classes, vehicle and pedestrian movements, signal sequences, scenarios and outputs.
    /// </summary>
    public partial class Site : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Site>, LayoutModel.Interfaces.ISite
    {
        public Site()
            : this(null)
        {
        }

        public Site(AlroVex.SI.Entities.ProjectDB.Site entity)
            : base(entity)
        {
        }

        public int Site_id { get => Entity.Site_id; set => Set(Entity.Site_id, value, v => Entity.Site_id = v, nameof(Site_id)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Description { get => Entity.Description; set => Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        public string Intersectionid { get => Entity.Intersectionid; set => Set(Entity.Intersectionid, value, v => Entity.Intersectionid = v, nameof(Intersectionid)); }
        public string Category { get => Entity.Category; set => Set(Entity.Category, value, v => Entity.Category = v, nameof(Category)); }
        public string Costunit { get => Entity.Costunit; set => Set(Entity.Costunit, value, v => Entity.Costunit = v, nameof(Costunit)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public enumSIIntersectionTypes Sitetype { get => (enumSIIntersectionTypes)Entity.Sitetype; set => Set(Entity.Sitetype, (int)value, v => Entity.Sitetype = v, nameof(Sitetype)); }
        public enumSISiteControlTypes Sitecontroltype { get => (enumSISiteControlTypes)Entity.Sitecontroltype; set => Set(Entity.Sitecontroltype, (int)value, v => Entity.Sitecontroltype = v, nameof(Sitecontroltype)); }
        public int Sitesubtype { get => Entity.Sitesubtype; set => Set(Entity.Sitesubtype, value, v => Entity.Sitesubtype = v, nameof(Sitesubtype)); }
        public int Units { get => Entity.Units; set => Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        public bool Driveonleft { get => Entity.Driveonleft; set => Set(Entity.Driveonleft, value, v => Entity.Driveonleft = v, nameof(Driveonleft)); }
        public bool Hcm { get => Entity.Hcm; set => Set(Entity.Hcm, value, v => Entity.Hcm = v, nameof(Hcm)); }
        public bool Isusermodel { get => Entity.Isusermodel; set => Set(Entity.Isusermodel, value, v => Entity.Isusermodel = v, nameof(Isusermodel)); }
        public string Modelsignature { get => Entity.Modelsignature; set => Set(Entity.Modelsignature, value, v => Entity.Modelsignature = v, nameof(Modelsignature)); }
        public int Unittimeforvolumes { get => Entity.Unittimeforvolumes; set => Set(Entity.Unittimeforvolumes, value, v => Entity.Unittimeforvolumes = v, nameof(Unittimeforvolumes)); }
        public int Peakflowperiod { get => Entity.Peakflowperiod; set => Set(Entity.Peakflowperiod, value, v => Entity.Peakflowperiod = v, nameof(Peakflowperiod)); }
        public enumSIVolumeDataMethods Volume_data_method { get => (enumSIVolumeDataMethods)Entity.Volume_data_method; set => Set(Entity.Volume_data_method, (int)value, v => Entity.Volume_data_method = v, nameof(Volume_data_method)); }
        public enumSISignalAnalysisMethods Signal_analysis_method { get => (enumSISignalAnalysisMethods)Entity.Signal_analysis_method; set => Set(Entity.Signal_analysis_method, (int)value, v => Entity.Signal_analysis_method = v, nameof(Signal_analysis_method)); }
        public enumSIDiagnosticStatus DiagnosticStatus { get => (enumSIDiagnosticStatus)Entity.DiagnosticStatus; set => Set(Entity.DiagnosticStatus, (int)value, v => Entity.DiagnosticStatus = v, nameof(DiagnosticStatus)); }
        public enumSILegOrientations Freeway_orientation { get => (enumSILegOrientations)Entity.Freeway_orientation; set => Set(Entity.Freeway_orientation, (int)value, v => Entity.Freeway_orientation = v, nameof(Freeway_orientation)); }
        public bool Is_multi_sequence_enabled { get => Entity.Is_multi_sequence_enabled; set => Set(Entity.Is_multi_sequence_enabled, value, v => Entity.Is_multi_sequence_enabled = v, nameof(Is_multi_sequence_enabled)); }
        public bool IsIncludedInProjectSummary { get => Entity.IsIncludedInProjectSummary; set => Set(Entity.IsIncludedInProjectSummary, value, v => Entity.IsIncludedInProjectSummary = v, nameof(IsIncludedInProjectSummary)); }
        public float Rou_controlling_detector_setback_dist { get => Entity.Rou_controlling_detector_setback_dist; set => Set(Entity.Rou_controlling_detector_setback_dist, value, v => Entity.Rou_controlling_detector_setback_dist = v, nameof(Rou_controlling_detector_setback_dist)); }
        public int Rou_metered_end_gain { get => Entity.Rou_metered_end_gain; set => Set(Entity.Rou_metered_end_gain, value, v => Entity.Rou_metered_end_gain = v, nameof(Rou_metered_end_gain)); }
        public int Rou_metered_start_loss { get => Entity.Rou_metered_start_loss; set => Set(Entity.Rou_metered_start_loss, value, v => Entity.Rou_metered_start_loss = v, nameof(Rou_metered_start_loss)); }
        public float Rou_stopline_setback_dist { get => Entity.Rou_stopline_setback_dist; set => Set(Entity.Rou_stopline_setback_dist, value, v => Entity.Rou_stopline_setback_dist = v, nameof(Rou_stopline_setback_dist)); }
        public int Variable_seq_perf_measure_1 { get => Entity.Variable_seq_perf_measure_1; set => Set(Entity.Variable_seq_perf_measure_1, value, v => Entity.Variable_seq_perf_measure_1 = v, nameof(Variable_seq_perf_measure_1)); }
        public int Variable_seq_perf_measure_2 { get => Entity.Variable_seq_perf_measure_2; set => Set(Entity.Variable_seq_perf_measure_2, value, v => Entity.Variable_seq_perf_measure_2 = v, nameof(Variable_seq_perf_measure_2)); }
        public int Variable_seq_perf_measure_3 { get => Entity.Variable_seq_perf_measure_3; set => Set(Entity.Variable_seq_perf_measure_3, value, v => Entity.Variable_seq_perf_measure_3 = v, nameof(Variable_seq_perf_measure_3)); }
        public int Variable_seq_perf_measure_4 { get => Entity.Variable_seq_perf_measure_4; set => Set(Entity.Variable_seq_perf_measure_4, value, v => Entity.Variable_seq_perf_measure_4 = v, nameof(Variable_seq_perf_measure_4)); }
        public int Variable_seq_perf_measure_5 { get => Entity.Variable_seq_perf_measure_5; set => Set(Entity.Variable_seq_perf_measure_5, value, v => Entity.Variable_seq_perf_measure_5 = v, nameof(Variable_seq_perf_measure_5)); }
        public string Created_by { get => Entity.Created_by; set => Set(Entity.Created_by, value, v => Entity.Created_by = v, nameof(Created_by)); }
        public string Created_by_company { get => Entity.Created_by_company; set => Set(Entity.Created_by_company, value, v => Entity.Created_by_company = v, nameof(Created_by_company)); }
        public string Created_version { get => Entity.Created_version; set => Set(Entity.Created_version, value, v => Entity.Created_version = v, nameof(Created_version)); }
        public string Modified_by { get => Entity.Modified_by; set => Set(Entity.Modified_by, value, v => Entity.Modified_by = v, nameof(Modified_by)); }
        public string Modified_by_company { get => Entity.Modified_by_company; set => Set(Entity.Modified_by_company, value, v => Entity.Modified_by_company = v, nameof(Modified_by_company)); }
        public string Modified_version { get => Entity.Modified_version; set => Set(Entity.Modified_version, value, v => Entity.Modified_version = v, nameof(Modified_version)); }

        #region Project and folder

        internal Project _Project;

        internal SiteFolder _SiteFolder;

        public Project Project
        {
            get { return _Project ?? _SiteFolder?.Project; }
        }

        public SiteFolder SiteFolder
        {
            get { return _SiteFolder; }
        }

        internal void AttachToProject(Project project)
        {
            _Project = project;
            Entity.Project = project.Entity;
            if (!project.Entity.Sites.Contains(Entity))
                project.Entity.Sites.Add(Entity);
            foreach (AlroVex.SI.Entities.ProjectDB.Analysis analysis in Entity.Analyses)
                analysis.Project = project.Entity;
        }

        internal void DetachFromProject(Project project)
        {
            project.Entity.Sites.Remove(Entity);
            Entity.Project = null;
            _Project = null;
        }

        /// <summary>
        /// The number of the site in the outputs of its network: its stored ID.
        /// </summary>
        public int Site_no
        {
            get { return Site_id; }
        }

        /// <summary>
        /// The category, or "NA" when the site has none.
        /// </summary>
        /// <summary>
        /// The position of the site's folder, -1 for a site outside the folders.
        /// </summary>
        public int SiteFolderPosition
        {
            get { return SiteFolder?.Position ?? -1; }
        }

        /// <summary>
        /// The category, or "NA" when the site has none.
        /// </summary>
        public string Category_ForDisplay
        {
            get { return string.IsNullOrWhiteSpace(Category) ? "NA" : Category; }
        }

        /// <summary>
        /// The site ID with the name in brackets where the site has a name of its own.
        /// </summary>
        public string LongName_ForDisplay
        {
            get { return string.IsNullOrEmpty(Name) || Name == Intersectionid ? Intersectionid : string.Format("{0} ({1})", Intersectionid, Name); }
        }

        /// <summary>
        /// Set on a site just created or imported, until it is first saved.
        /// </summary>
        public bool IsNewCreated { get; set; }

        /// <summary>
        /// Set while an input dialog holds edits of the site that are not yet submitted.
        /// </summary>
        public bool IsModified { get; set; }

        public bool IsSelectedInMapView { get; set; }

        #endregion

        #region Created and modified info

        public DateTime Created_date_localtime
        {
            get { return ParseDate(Entity.Created_date_string); }
        }

        public DateTime Modified_date_localtime
        {
            get { return ParseDate(Entity.Modified_date_string); }
        }

        private static DateTime ParseDate(string value)
        {
            return DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime date) ? date.ToLocalTime() : DateTime.MinValue;
        }

        private static string ProgramVersionString
        {
            get { return typeof(Site).Assembly.GetName().Version.ToString(); }
        }

        public void InitialiseCreatedModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Entity.Created_date_string = now;
            Entity.Created_version = ProgramVersionString;
            Entity.Created_by_company = SIResourceManager.COMPANYNAME;
            Entity.Created_by_license_category = SIResourceManager.LicenseCategory;
            Entity.Created_by_license_type = SIResourceManager.LicenseType;
            Entity.Created_by_license_expiry_type = SIResourceManager.LicenseExpiryType;
            Entity.Created_by_license_level = SIResourceManager.LicenseLevel;
            UpdateModifiedInfo();
        }

        public void UpdateModifiedInfo()
        {
            Entity.Modified_date_string = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Entity.Modified_by_company = SIResourceManager.COMPANYNAME;
            Entity.Modified_by_license_category = SIResourceManager.LicenseCategory;
            Entity.Modified_by_license_type = SIResourceManager.LicenseType;
            Entity.Modified_by_license_expiry_type = SIResourceManager.LicenseExpiryType;
            Entity.Modified_by_license_level = SIResourceManager.LicenseLevel;
            Modified_version = ProgramVersionString;
        }

        /// <summary>
        /// The lowest program version that reads the site's input: the version that last modified it.
        /// </summary>
        public string MinViableVersionL2
        {
            get { return Modified_version; }
        }

        /// <summary>
        /// The lowest program version that reads the site's outputs: the version that made them.
        /// </summary>
        public string MinViableVersionL3
        {
            get { return Outputset_Mostrecent?.GeneratedByVersion ?? Modified_version; }
        }

        public Version MinViableVersionL2_Version
        {
            get { return ParseVersion(MinViableVersionL2); }
        }

        public Version MinViableVersionL3_Version
        {
            get { return ParseVersion(MinViableVersionL3); }
        }

        private static Version ParseVersion(string value)
        {
            return Version.TryParse(value, out Version version) ? version : new Version(0, 0);
        }

        public bool IsInputDataCompatible
        {
            get { return ParseVersion(MinViableVersionL2) <= typeof(Site).Assembly.GetName().Version; }
        }

        public bool IsOutputDataCompatible
        {
            get { return ParseVersion(MinViableVersionL3) <= typeof(Site).Assembly.GetName().Version; }
        }

        public void CheckVersionCompatibilityForInput()
        {
            SendPropertyChanged(nameof(IsInputDataCompatible));
            SendPropertyChanged(nameof(IsOutputDataCompatible));
        }

        #endregion

        #region Events

        public event EventHandler NameChanged;

        public event EventHandler ChangesSubmitted;

        public event EventHandler ChangesRejected;

        public event EventHandler QuickInputChangesSubmitted;

        public event EventHandler GeometryChanged;

        public event EventHandler OutputsetChanged;

        /// <summary>
        /// Raised when an input dialog submits its edits; the site is stamped as modified unless the
        /// edits were only to the display.
        /// </summary>
        public void NotifyChangesSubmitted(bool updateModifiedInfo)
        {
            if (updateModifiedInfo)
                UpdateModifiedInfo();
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyChangesRejected()
        {
            ChangesRejected?.Invoke(this, EventArgs.Empty);
        }

        public void InvalidateSiteGeometry()
        {
            GeometryChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyOutputset_MostrecentChanged()
        {
            SendPropertyChanged(nameof(Outputset_Mostrecent));
            SendPropertyChanged(nameof(HasOutputset));
            OutputsetChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
