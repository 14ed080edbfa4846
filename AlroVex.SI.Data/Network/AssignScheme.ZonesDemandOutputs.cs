using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A trip assignment on a network: the zones of a zone group placed at the network's sites and
    /// legs, the demand scenarios (O-D volume sets to assign), the parameters of the assignment
    /// and its outputs.
    /// </summary>
    public partial class AssignScheme
    {
        internal AssignSchemeFolder _AssignSchemeFolder;
        internal AssignVolumeBin _VolumeBin;

        public AssignScheme(string name, string id, string title)
            : this(null)
        {
            Name = name;
            ID = id;
            Title = title;
            InitialiseCreatedModifiedInfo();
            SchemeParameter.AssignmentMethod = enumSIAssignParamMethod.Incremental;
        }

        public static string FilenameExtension
        {
            get { return ".sia"; }
        }

        public event EventHandler ChangesSubmitted;
        public event EventHandler AssignSchemeLayoutChanged;
        public event EventHandler OutputAssignSchemeChanged;

        public bool IsModified { get; set; }

        #region Place in the project

        /// <summary>
        /// The folder of the network that holds the scheme.
        /// </summary>
        public AssignSchemeFolder SchemeFolder
        {
            get => _AssignSchemeFolder;
            set
            {
                if (_AssignSchemeFolder == value)
                    return;
                SendPropertyChanging();
                if (_AssignSchemeFolder != null)
                {
                    _AssignSchemeFolder.Entity.AssignSchemes.Remove(Entity);
                    _AssignSchemeFolder.AssignSchemes.Remove(this);
                }
                _AssignSchemeFolder = value;
                Entity.AssignSchemeFolder = value?.Entity;
                if (value != null)
                {
                    value.AssignSchemes.Add(this);
                    if (!value.Entity.AssignSchemes.Contains(Entity))
                        value.Entity.AssignSchemes.Add(Entity);
                }
                SendPropertyChanged(nameof(SchemeFolder));
                SendPropertyChanged(nameof(Network));
                value?.Network?.NotifyAssignSchemeChanged();
            }
        }

        /// <summary>
        /// The network the scheme assigns on (that of its folder).
        /// </summary>
        public Network Network
        {
            get { return SchemeFolder?.Network; }
        }

        /// <summary>
        /// The zone group whose zones and O-D volumes the scheme assigns.
        /// </summary>
        public AssignVolumeBin VolumeBin
        {
            get
            {
                if (_VolumeBin == null && Entity.VolumeBin != null)
                    _VolumeBin = Network?.Project?.AssignVolumeBinFolders.SelectMany(f => f.VolumeBins).FirstOrDefault(b => b.Entity == Entity.VolumeBin);
                return _VolumeBin;
            }
            set
            {
                if (_VolumeBin == value)
                    return;
                SendPropertyChanging();
                if (_VolumeBin != null)
                {
                    _VolumeBin.AssignSchemes.Remove(this);
                    _VolumeBin.Entity.AssignSchemes.Remove(Entity);
                }
                _VolumeBin = value;
                Entity.VolumeBin = value?.Entity;
                if (value != null)
                {
                    value.AssignSchemes.Add(this);
                    if (!value.Entity.AssignSchemes.Contains(Entity))
                        value.Entity.AssignSchemes.Add(Entity);
                }
                SendPropertyChanged(nameof(VolumeBin));
            }
        }

        public void InitialiseCreatedModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            string version = typeof(AssignScheme).Assembly.GetName().Version.ToString();
            Created_date_string = now;
            Created_version = version;
            Modified_date_string = now;
            Modified_version = version;
        }

        public void UpdateModifiedInfo()
        {
            Modified_date_string = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Modified_version = typeof(AssignScheme).Assembly.GetName().Version.ToString();
        }

        #endregion

        #region Parameters

        /// <summary>
        /// The parameters of the assignment (made when missing).
        /// </summary>
        public AssignSchemeParameter SchemeParameter
        {
            get
            {
                AssignSchemeParameter parameter = AssignSchemeParameters.FirstOrDefault();
                if (parameter == null)
                {
                    parameter = new AssignSchemeParameter();
                    parameter.AssignScheme = this;
                }
                return parameter;
            }
        }

        #endregion

        #region Zones

        public IEnumerable<AssignSchemeZone> SortedSchemeZones
        {
            get { return SchemeZones.OrderBy(z => z.Number).ToList(); }
        }

        /// <summary>
        /// Gives the scheme a zone for each zone of its zone group (numbered in the group's order)
        /// and drops the scheme zones whose zone left the group.
        /// </summary>
        public void PopulateSchemeZones()
        {
            List<AssignZone> zones = VolumeBin == null ? new List<AssignZone>() : VolumeBin.SortedZones.ToList();
            foreach (AssignSchemeZone schemeZone in SchemeZones.Where(z => !zones.Contains(z.Zone)).ToList())
                schemeZone.AssignScheme = null;
            int number = 1;
            foreach (AssignZone zone in zones)
            {
                AssignSchemeZone schemeZone = SchemeZones.FirstOrDefault(z => z.Zone == zone);
                if (schemeZone == null)
                {
                    schemeZone = new AssignSchemeZone { Zone = zone };
                    schemeZone.AssignScheme = this;
                }
                schemeZone.Number = number++;
            }
        }

        public void NotifyAssignSchemeLayoutChanged()
        {
            AssignSchemeLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Demand scenarios

        /// <summary>
        /// The demand scenarios in their order, in a collection the demand dialog's grid reorders
        /// when a scenario is dropped on it.
        /// </summary>
        public IEnumerable<AssignSchemeDemandScenario> SortedSchemeDemandScenarios
        {
            get { return new ObservableCollection<AssignSchemeDemandScenario>(SchemeDemandScenarios.OrderBy(s => s.Position)); }
        }

        /// <summary>
        /// The demand scenario that is analysed (the first marked, else the first).
        /// </summary>
        public AssignSchemeDemandScenario SelectedSchemeDemandScenario
        {
            get { return SortedSchemeDemandScenarios.FirstOrDefault(s => s.Analyse) ?? SortedSchemeDemandScenarios.FirstOrDefault(); }
        }

        /// <summary>
        /// A new demand scenario at the end, assigning the volume set given; its first scheme volume
        /// set has no volume set when none is given (a group with no set).
        /// </summary>
        public AssignSchemeDemandScenario AddNewSchemeDemandScenario(enumSIAssignScenarioVolumeTypes volumeType, enumSIIDSuffixOptions idSuffixOption, AssignVolumeSet volumeSet)
        {
            AssignSchemeDemandScenario scenario = new AssignSchemeDemandScenario();
            scenario.Position = SchemeDemandScenarios.Count;
            scenario.ID = Project.GetNewUniqueName((SchemeDemandScenarios.Count + 1).ToString(CultureInfo.InvariantCulture), SchemeDemandScenarios.Select(s => s.ID));
            scenario.Name = Project.GetNewUniqueName("Demand " + scenario.ID, SchemeDemandScenarios.Select(s => s.Name));
            scenario.AssignScheme = this;
            AssignSchemeVolumeSet schemeVolumeSet = new AssignSchemeVolumeSet { VolumeSet = volumeSet };
            schemeVolumeSet.DemandScenario = scenario;
            NotifyAssignSchemeDemandScenariosChanged();
            return scenario;
        }

        public AssignSchemeDemandScenario CloneAssignSchemeDemandScenario(AssignSchemeDemandScenario source, enumSINamingSuffixOptions namingSuffixOption,
            enumSIIDSuffixOptions idSuffixOption, enumSINewItemPlacementOptions placementOption, object idSeparatorOption)
        {
            AssignSchemeDemandScenario scenario = new AssignSchemeDemandScenario();
            scenario.Position = SchemeDemandScenarios.Count;
            scenario.ID = Project.GetNewUniqueName(source.ID, SchemeDemandScenarios.Select(s => s.ID));
            scenario.Name = Project.GetNewUniqueName(source.Name, SchemeDemandScenarios.Select(s => s.Name));
            scenario.AssignScheme = this;
            foreach (AssignSchemeVolumeSet schemeVolumeSet in source.SchemeVolumeSets)
                new AssignSchemeVolumeSet { VolumeSet = schemeVolumeSet.VolumeSet, Position = schemeVolumeSet.Position }.DemandScenario = scenario;
            NotifyAssignSchemeDemandScenariosChanged();
            return scenario;
        }

        public void DeleteSchemeDemandScenarios(List<AssignSchemeDemandScenario> scenarios)
        {
            foreach (AssignSchemeDemandScenario scenario in scenarios)
                scenario.AssignScheme = null;
            int position = 0;
            foreach (AssignSchemeDemandScenario scenario in SortedSchemeDemandScenarios)
                scenario.Position = position++;
            NotifyAssignSchemeDemandScenariosChanged();
        }

        public void MoveSchemeDemandScenario(AssignSchemeDemandScenario scenario, bool down)
        {
            AlroVex.SI.Data.Network.MoveInOrder(SortedSchemeDemandScenarios.ToList(), scenario, !down, s => s.Position, (s, p) => s.Position = p);
            NotifyAssignSchemeDemandScenariosChanged();
        }

        /// <summary>
        /// Removes the demand of the scheme: its demand scenarios.
        /// </summary>
        public void DeleteSchemeVolumeData()
        {
            foreach (AssignSchemeDemandScenario scenario in SchemeDemandScenarios.ToList())
                scenario.AssignScheme = null;
            NotifyAssignSchemeDemandScenariosChanged();
        }

        public void NotifyAssignSchemeDemandScenariosChanged()
        {
            SendPropertyChanged(nameof(SortedSchemeDemandScenarios));
        }

        public void NotifySelectedSchemeDemandScenarioChanged()
        {
            SendPropertyChanged(nameof(SelectedSchemeDemandScenario));
        }

        #endregion

        #region Outputs

        /// <summary>
        /// The network output of the scheme's last processing.
        /// </summary>
        public NetworkOutput NetworkOutput
        {
            get { return SchemeNetworkOutputs.FirstOrDefault(o => o.Entity.DBRoute == null && !o.IsMultiRoutes); }
        }

        public NetworkOutput NetworkMultiRoutesOutput
        {
            get { return SchemeNetworkOutputs.FirstOrDefault(o => o.Entity.DBRoute == null && o.IsMultiRoutes); }
        }

        public bool HasNetworkOutput
        {
            get { return NetworkOutput != null; }
        }

        public bool HasNetworkMultiRoutesOutput
        {
            get { return NetworkMultiRoutesOutput != null; }
        }

        private IEnumerable<NetworkOutput> SchemeNetworkOutputs
        {
            get
            {
                if (Network == null)
                    return Enumerable.Empty<NetworkOutput>();
                return Network.NetworkOutputs.Where(o => o.Entity.AssignScheme == Entity);
            }
        }

        /// <summary>
        /// The output of the route from the scheme's last processing.
        /// </summary>
        public NetworkOutput GetRouteOutput(Route route)
        {
            return SchemeNetworkOutputs.FirstOrDefault(o => route != null && o.Entity.DBRoute == route.Entity);
        }

        /// <summary>
        /// The outputs of the network site from the scheme's last processing.
        /// </summary>
        public Outputset GetNetworkSiteOutputset(NetworkSite networkSite)
        {
            if (Network == null || networkSite?.Site == null)
                return null;
            return Network.Outputsets.Where(o => o.Entity.AssignScheme == Entity && o.Entity.DBSite == networkSite.Site.Entity)
                .OrderByDescending(o => o.Outputset_id).FirstOrDefault();
        }

        /// <summary>
        /// The assignment outputs of the scheme (trips between zones and their paths).
        /// </summary>
        public OutputAssignScheme OutputAssignScheme
        {
            get { return OutputAssignSchemes.FirstOrDefault(); }
        }

        public bool HasOutputAssignScheme
        {
            get { return OutputAssignScheme != null; }
        }

        public void NotifyOutputAssignSchemeChanged()
        {
            SendPropertyChanged(nameof(OutputAssignScheme));
            SendPropertyChanged(nameof(NetworkOutput));
            SendPropertyChanged(nameof(HasNetworkOutput));
            OutputAssignSchemeChanged?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyChangesSubmitted(bool isModified)
        {
            if (isModified)
                UpdateModifiedInfo();
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Cloning

        /// <summary>
        /// A copy of the scheme (not in a folder yet): on the zones of volumeBin when given, else
        /// of its own zone group; outputs are not copied.
        /// </summary>
        public AssignScheme Clone(Dictionary<NetworkSite, NetworkSite> siteMap, Dictionary<NetworkLeg, NetworkLeg> legMap, bool keepName, bool keepID, AssignVolumeBin volumeBin)
        {
            AssignScheme clone = new AssignScheme(RecordCopier.CloneAssignScheme(Entity,
                siteMap?.ToDictionary(p => p.Key.Entity, p => p.Value.Entity),
                legMap?.ToDictionary(p => p.Key.Entity, p => p.Value.Entity),
                (volumeBin ?? VolumeBin)?.Entity));
            clone._VolumeBin = volumeBin ?? VolumeBin;
            clone._VolumeBin?.AssignSchemes.Add(clone);
            IEnumerable<AssignScheme> others = Network == null ? Enumerable.Empty<AssignScheme>() : Network.AssignSchemeFolders.SelectMany(f => f.AssignSchemes);
            if (!keepName)
                clone.Name = Project.GetNewUniqueName(Name, others.Select(s => s.Name));
            if (!keepID)
                clone.ID = Project.GetNewUniqueName(ID, others.Select(s => s.ID));
            return clone;
        }

        #endregion
    }
}
