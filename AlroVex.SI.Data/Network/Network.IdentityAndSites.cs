using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A network of sites: its sites and the connections between their legs, its common control
    /// groups, routes, movement class settings, scenarios, assignment schemes and outputs.
    /// </summary>
    public partial class Network
    {
        private Project _Project;
        private Model _Model;
        private HashSet<AssignSchemeFolder> _AssignSchemeFolders;
        private readonly Dictionary<AlroVex.SI.Entities.ProjectDB.NetworkLegConnection, NetworkLegConnection> _legConnections =
            new Dictionary<AlroVex.SI.Entities.ProjectDB.NetworkLegConnection, NetworkLegConnection>();

        public static string FilenameExtension
        {
            get { return ".sin"; }
        }

        public event EventHandler NameChanged;
        public event EventHandler ChangesSubmitted;
        public event EventHandler ChangesRejected;
        public event EventHandler QuickInputChangesSubmitted;
        public event EventHandler NetworkLayoutChanged;
        public event EventHandler NetworkOutputChanged;
        public event EventHandler NetworkMultiRoutesOutputChanged;
        public event EventHandler NetworkOutputSignalOffsetDataChanged;

        #region Project, model and identity

        /// <summary>
        /// The project of the network: the one it was put in, else the project of its folder.
        /// </summary>
        public Project Project
        {
            get { return _Project ?? NetworkFolder?.Project; }
            set
            {
                if (_Project == value)
                    return;
                SendPropertyChanging();
                _Project = value;
                Entity.Project = value?.Entity;
                foreach (AlroVex.SI.Entities.ProjectDB.Analysis analysis in Entity.Analyses)
                    analysis.Project = value?.Entity;
                SendPropertyChanged(nameof(Project));
            }
        }

        /// <summary>
        /// The software setup (model) the network was made with: a built-in model by its
        /// signature, or else the user model kept with the project.
        /// </summary>
        public Model Model
        {
            get
            {
                if (_Model == null || _Model.Signature != ModelSignature)
                    _Model = SIResourceManager.GetModel(ModelSignature) ?? Project?.Repository_model_customs.FirstOrDefault(r => r.Modelsignature == ModelSignature)?.Model;
                return _Model;
            }
            set
            {
                _Model = value;
                ModelSignature = value?.Signature;
                SendPropertyChanged(nameof(Model));
            }
        }

        public int Id
        {
            get { return Network_id; }
        }

        public int NetworkFolderPosition
        {
            get { return NetworkFolder == null ? 0 : NetworkFolder.Position; }
        }

        public string Category_ForDisplay
        {
            get { return string.IsNullOrWhiteSpace(Category) ? "NA" : Category; }
        }

        /// <summary>
        /// True when no other network of the project has the same network ID.
        /// </summary>
        public bool IsIDUnique
        {
            get
            {
                if (Project == null)
                    return true;
                return !Project.AllNetworks.Any(n => n != this && string.Equals(n.NetworkID, NetworkID, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// Gives the network an ID of its own when another network of the project has the same.
        /// </summary>
        public void ValidateNetworkid()
        {
            if (!IsIDUnique || string.IsNullOrWhiteSpace(NetworkID))
            {
                IEnumerable<string> others = Project == null ? Enumerable.Empty<string>() : Project.AllNetworks.Where(n => n != this).Select(n => n.NetworkID);
                NetworkID = Project.GetNewUniqueName(string.IsNullOrWhiteSpace(NetworkID) ? "NW" : NetworkID, others);
            }
        }

        public bool IsModified { get; set; }

        public bool IsNewCreated { get; set; }

        public bool IsSelectedInMapView { get; set; }

        /// <summary>
        /// True when every site of the network has a map location.
        /// </summary>
        public bool AllSitesHaveLocationData
        {
            get { return NetworkSites.Any() && NetworkSites.All(ns => ns.Site != null && ns.Site.MapCoordinate != null && ns.Site.MapCoordinate.IsDefined); }
        }

        public DateTime Created_date_localtime
        {
            get { return ParseDate(Created_date_string); }
        }

        public DateTime Modified_date_localtime
        {
            get { return ParseDate(Modified_date_string); }
        }

        private static DateTime ParseDate(string value)
        {
            DateTime date;
            if (DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out date))
                return date.ToLocalTime();
            return DateTime.MinValue;
        }

        /// <summary>
        /// Starts the created and modified information: now, by this program version.
        /// </summary>
        public void InitialiseCreatedModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            string version = typeof(Network).Assembly.GetName().Version.ToString();
            Created_date_string = now;
            Created_version = version;
            Modified_date_string = now;
            Modified_version = version;
        }

        public void UpdateModifiedInfo()
        {
            Modified_date_string = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Modified_version = typeof(Network).Assembly.GetName().Version.ToString();
        }

        /// <summary>
        /// The lowest program version that reads the network's input: the version that last
        /// modified it.
        /// </summary>
        public Version MinViableVersionL2_Version
        {
            get { return ParseVersion(Modified_version); }
        }

        /// <summary>
        /// The lowest program version that reads the network's outputs: the version that made them.
        /// </summary>
        public Version MinViableVersionL3_Version
        {
            get { return NetworkOutput == null ? ParseVersion(Modified_version) : ParseVersion(NetworkOutput.GeneratedByVersion); }
        }

        private static Version ParseVersion(string value)
        {
            Version version;
            return Version.TryParse(value, out version) ? version : new Version(0, 0);
        }

        /// <summary>
        /// True when this program version can read the network's input.
        /// </summary>
        public bool IsInputDataCompatible
        {
            get { return MinViableVersionL2_Version <= typeof(Network).Assembly.GetName().Version; }
        }

        /// <summary>
        /// True when this program version can read the network's outputs.
        /// </summary>
        public bool IsOutputDataCompatible
        {
            get { return MinViableVersionL3_Version <= typeof(Network).Assembly.GetName().Version; }
        }

        public void CheckVersionCompatibilityForInput()
        {
            SendPropertyChanged(nameof(IsInputDataCompatible));
            SendPropertyChanged(nameof(IsOutputDataCompatible));
        }

        /// <summary>
        /// Takes the network settings of the network's model; the network gets its analysis and
        /// the result target of its demand and sensitivity analysis (analysis level 1).
        /// </summary>
        public void SetDefaultValuesFromModel()
        {
            _ = AnalysisData;
            if (NetworkResultTarget_DemandSensitivity == null)
                new NetworkResultTarget { Analysis_level = 1 }.Network = this;
            Model_Network modelNetwork = Model?.ModelNetwork;
            if (modelNetwork == null)
                return;
            ObjectReflector.CopySIDataClassToClass(modelNetwork, this, false, new string[] { "Network_id", "Project_id", "NetworkFolder_id", "Name", "NetworkID", "Title", "ModelSignature", "Position" });
        }

        #endregion

        #region Sites and legs

        /// <summary>
        /// Adds the site to the network and to each of its scenarios with its site's selected
        /// scenario.
        /// </summary>
        public void AddNetworkSite(NetworkSite networkSite)
        {
            networkSite.Network = this;
            foreach (NetworkScenario scenario in Scenarios)
                scenario.AddNetworkSiteScenario(new NetworkSiteScenario { NetworkSite = networkSite, SiteScenario = networkSite.Site?.SelectedSiteScenario });
        }

        public IEnumerable<NetworkSite> SortedNetworkSites
        {
            get { return NetworkSites.OrderBy(ns => ns.Site == null ? string.Empty : ns.Site.Name, StringComparer.CurrentCultureIgnoreCase).ThenBy(ns => ns.NetworkSite_id).ToList(); }
        }

        public IEnumerable<NetworkSite> SortedSignalNetworkSites
        {
            get { return SortedNetworkSites.Where(ns => ns.IsSignalised).ToList(); }
        }

        public IEnumerable<NetworkSite> SortedSignalNetworkSites_NotInCCG
        {
            get { return SortedSignalNetworkSites.Where(ns => ns.NetworkCCG == null).ToList(); }
        }

        /// <summary>
        /// The signalised sites, those of each common control group together (groups in their
        /// order), then those in no group.
        /// </summary>
        public IEnumerable<NetworkSite> SortedSignalNetworkSitesByCCGs
        {
            get
            {
                List<NetworkSite> sites = SortedNetworkCCGs.SelectMany(c => c.SortedNetworkSites).Where(ns => ns.IsSignalised).ToList();
                sites.AddRange(SortedSignalNetworkSites_NotInCCG);
                return sites;
            }
        }

        /// <summary>
        /// The signalised sites whose offsets the outputs show: those that run coordinated.
        /// </summary>
        public IEnumerable<NetworkSite> SortedSignalNetworkSitesForSignalOffsetOutput
        {
            get { return SortedSignalNetworkSitesByCCGs.Where(ns => ns.IsEffectiveCoordinated).ToList(); }
        }

        internal NetworkLegConnection FindLegConnection(AlroVex.SI.Entities.ProjectDB.NetworkLegConnection entity)
        {
            NetworkLegConnection connection;
            return _legConnections.TryGetValue(entity, out connection) ? connection : null;
        }

        internal void RegisterLegConnection(NetworkLegConnection connection)
        {
            _legConnections[connection.Entity] = connection;
        }

        /// <summary>
        /// All connections between the legs of the network's sites.
        /// </summary>
        internal IEnumerable<NetworkLegConnection> NetworkLegConnections
        {
            get { return NetworkSites.SelectMany(s => s.NetworkLegs).SelectMany(l => l.NetworkLegConnection1s).Distinct().ToList(); }
        }

        /// <summary>
        /// Turns the layout of the network by the angle (degrees, clockwise) about its centre.
        /// </summary>
        public void Rotate(int angle)
        {
            if (!NetworkSites.Any())
                return;
            double cx = NetworkSites.Average(s => s.LayoutX);
            double cy = NetworkSites.Average(s => s.LayoutY);
            double radians = angle * Math.PI / 180.0;
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            foreach (NetworkSite ns in NetworkSites)
            {
                double dx = ns.LayoutX - cx, dy = ns.LayoutY - cy;
                ns.LayoutX = (float)(cx + dx * cos - dy * sin);
                ns.LayoutY = (float)(cy + dx * sin + dy * cos);
            }
            NotifyNetworkLayoutChanged();
        }

        public void NotifyNetworkLayoutChanged()
        {
            NetworkLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Notifications

        public void NotifyChangesSubmitted(bool isModified)
        {
            if (isModified)
                UpdateModifiedInfo();
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyChangesRejected()
        {
            ChangesRejected?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyAssignSchemeChanged()
        {
            SendPropertyChanged(nameof(AssignScheme));
            SendPropertyChanged(nameof(AssignSchemeFolders));
        }

        public void NotifySortedNetworkCCGsChanged()
        {
            SendPropertyChanged(nameof(SortedNetworkCCGs));
            SendPropertyChanged(nameof(SortedValidNetworkCCGs));
        }

        public void NotifySortedNetworkScenariosChanged()
        {
            SendPropertyChanged(nameof(SortedNetworkScenarios));
            SendPropertyChanged(nameof(SortedCustomNetworkScenariosCollection));
            SendPropertyChanged(nameof(SelectedNetworkScenario));
        }

        public void NotifySortedSignalOffsetRoutesChanged()
        {
            SendPropertyChanged(nameof(SortedSignalOffsetRoutes));
        }

        public void NotifyHasSignalOffsetRoutesChanged()
        {
            SendPropertyChanged(nameof(HasSignalOffsetRoutes));
        }

        public void NotifyHasValidSignalOffsetRoutesChanged()
        {
            SendPropertyChanged(nameof(HasValidSignalOffsetRoutes));
        }

        public void NotifyNetworkOutputChanged()
        {
            SendPropertyChanged(nameof(NetworkOutput));
            SendPropertyChanged(nameof(HasNetworkOutput));
            NetworkOutputChanged?.Invoke(this, EventArgs.Empty);
            foreach (NetworkSite networkSite in NetworkSites)
                networkSite.NotifyOutputsetChanged();
        }

        public void NotifyNetworkMultiRoutesOutputChanged()
        {
            SendPropertyChanged(nameof(NetworkMultiRoutesOutput));
            SendPropertyChanged(nameof(HasNetworkMultiRoutesOutput));
            NetworkMultiRoutesOutputChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyNetworkOutputSignalOffsetDataChanged()
        {
            NetworkOutputSignalOffsetDataChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
