using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AssignConfigurationZone = AlroVex.SI.Graphics.Layout.AssignNetwork.AssignConfigurationZone;
using NetworkConfigurationLink = AlroVex.SI.Graphics.Layout.Network.NetworkConfigurationLink;
using NetworkConfigurationSite = AlroVex.SI.Graphics.Layout.Network.NetworkConfigurationSite;
using NetworkConfiguration = AlroVex.SI.Graphics.Layout.Network.NetworkConfiguration;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

#if !DEBUGINT //Debugging intercepts

namespace AlroVex.SI.UI.Windows.AssignWindows.AddAssignWizard
{
    public partial class AddAssignWizardViewModel : BaseWizardViewModel
    {
        public enum AssignNetworkEvents
        {
            ChangeSelectedNetwork,
            ChangeAssignVolumeBin,
            CreateNewAssignVolumeBin,
            ChangeToSelectNetworkPage,
            ChangeToSetupAssignVolumeBinPage,
            ChangeToConnectZonesPage,
            ValidateInput,
            FinishWizard
        }
        
        public AddAssignWizardViewModel(Project project)
        {
            _NumberZones = 4;
            _ID = "";
            _Name = "";

            // Initialise project context
            ProjectContext = project;
            
            // Setup up pages
            Pages.Add(new AddAssignSelectNetworkPageVM(this, "Select Network", 1));
            Pages.Add(new AddAssignSetupVolumeBinPageVM(this, "Setup Assign Volume Bin", 2));
            Pages.Add(new AddAssignConnectZonesPageVM(this, "Connect Zones", 3));
            Pages.Add(new AddAssignFinaliseNetworkPageVM(this, "Finalise Network", 4));

            //Set up network collections
            SelectedNetworks = new ObservableCollection<Network>();

            InitialiseConfiguration();

            // Set current page
            CurrentPage = Pages.FirstOrDefault();
            PreviousPage = CurrentPage;
        }

        protected override void FinishWizard()
        {
            SaveAssignNetwork();

            if (NewVolumeBin != null)
            {
                NewVolumeBin.AddNewVolumeSetWithIDOption((enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);
            }

            CreateNewDemandScenario();

            _IsCleanUp = true;
            //only close window and dispose of resouces when UI frame is doen refreshing
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                OnFinishWizardTriggered();
                Dispose();
            }));
        }

        public void CheckNumberZones(int value)
        {
            OnNumberZonesChanged(value);
        }


        private void SelectedNetworks_CollectionChanged(
            object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (_IsCleanUp)
                return;

            if (!(CurrentPage is AddAssignSelectNetworkPageVM))
                return;

            if (SelectedNetworks?.FirstOrDefault() == null)
                return;

            // Set selected network
            SelectedNetwork = SelectedNetworks?.FirstOrDefault();
        }

        private void UpdateNetworkConfiguration()
        {
            if (SelectedAssignScheme != null && SelectedAssignSchemeFolder != null && Configuration != null)
            {
                DeleteAssignSchemeAndUnlinkVolumeBin();
            }

            if (Configuration != null && Configuration.Network != null)
            {
                DeleteNetworkSitesAndConnections();
            }

            if (Configuration == null)
            {
                InitialiseConfiguration();
            }
        }
        private void DeleteAssignSchemeAndUnlinkVolumeBin()
        {
            foreach (AssignSchemeZone schemeZones in this.SelectedAssignScheme.SchemeZones)
            {
                Configuration.DeleteZone(schemeZones.Zone);
            }
            SelectedAssignScheme.VolumeBin = null;
            
            NewVolumeBin = null;
            SelectedVolumeBin = null;
            SelectedAssignScheme = null;
            SelectedAssignSchemeFolder = null;
        }
        private void DeleteNetworkSitesAndConnections()
        {
            ObservableCollection<NetworkConfigurationLink> siteLinks = Configuration.Links;
            List<NetworkConfigurationSite> siteSites = new List<NetworkConfigurationSite>();
            ObservableCollection<NetworkConfigurationSite> sites = Configuration.Sites;
            foreach (NetworkConfigurationSite site in sites)
            {
                siteSites.Add(site);
            }

            List<NetworkConfigurationLink> siteLinksCopy = new List<NetworkConfigurationLink>();
            foreach (NetworkConfigurationLink link in siteLinks)
            {
                siteLinksCopy.Add(link);
            }
            foreach (NetworkConfigurationLink link in siteLinksCopy)
            {
                Configuration.Links.Remove(link);
            }
            foreach (NetworkConfigurationSite site in siteSites)
            {
                Configuration.Sites.Remove(site);
            }
            Configuration.Network = null;
            Configuration = null;
        }

        private void InitialiseNetworkConfiguration()
        {
            NetworkConfiguration noNetworkConfiguration = new NetworkConfiguration();
            noNetworkConfiguration.IsMergeNetworksMode = true;
            Configuration = noNetworkConfiguration;
        }

        internal void InitialiseConfiguration()
        {
            NetworkConfiguration noNetworkConfiguration = new NetworkConfiguration();
            noNetworkConfiguration.IsMergeNetworksMode = true;
            Configuration = noNetworkConfiguration;

            ConfigurationNewAddedLinks = new List<NetworkConfigurationLink>();
            ConfigurationNewAddedSites = new List<NetworkConfigurationSite>();
            ConfigurationNewAddedZones = new List<AssignConfigurationZone>();
            ConfigurationNewAddedZoneConnections = new List<AssignConfigurationZoneConnection>();
            IsNetworkSelectionMode = true;


        }

        protected override bool CanMoveNext()
        {
            if (CurrentPage is AddAssignSelectNetworkPageVM && SelectedNetwork == null) return false;
            if (!(CurrentPage is AddAssignSetupVolumeBinPageVM)) return base.CanMoveNext();
            if (IsZoneCountValid == false) return false;
            if (SelectedVolumeBin != null) return true;
            if (((AddAssignSetupVolumeBinPageVM)CurrentPage).IsNewAssignVolumeBin == false) return false;

            return true;
        }
        protected override bool CanMoveBack()
        {
            if (CurrentPage is AddAssignSetupVolumeBinPageVM && IsZoneCountValid) return true;

            if (!(CurrentPage is AddAssignSetupVolumeBinPageVM)) return base.CanMoveBack();

            return false;
        }

        #region Events

        protected override void OnCurrentPageChangedOverride(
            BaseWizardPageViewModel oldValue, BaseWizardPageViewModel newValue)
        {
            if (_IsCleanUp)
                return;

            if (CurrentPage is AddAssignSelectNetworkPageVM)
            {
                if (PreviousPage == null)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        OnChangeToSelectNetworkPageTriggered();
                    }));
                }
            }
            else if (CurrentPage is AddAssignSetupVolumeBinPageVM)
            {
                if (PreviousPage is AddAssignConnectZonesPageVM)
                {
                    Configuration.SaveChanges();
                    SaveZoneConnections();
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        OnChangeToSetupAssignVolumeBinPageTriggered();
                    }));
                }
            }
            else if (CurrentPage is AddAssignConnectZonesPageVM)
            {
                HasBinChanged = false;

                if (SelectedAssignScheme == null)
                {
                    CreateAssignSchemeAndLinkVolumeBin();
                }
                else if (NewVolumeBin != null)
                {
                    UpdateNewAssignVolumeBin();
                    if (SelectedAssignScheme == null)
                        CreateAssignSchemeAndLinkVolumeBin();
                }

                if (NewVolumeBin != null)
                {
                    NewVolumeBin.UpdateTripMatrixZones();
                    IsNewBin = true;
                }
                else
                {
                    IsNewBin = false;
                }

                if (HasBinChanged)
                {
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        OnChangeToConnectZonesPageTriggered();
                        HasBinChanged = false;
                    }));
                }
            }
        }

        private void SaveAssignNetwork()
        {
            SelectedClonedNetwork.Name = AssignNetworkName;
            SelectedClonedNetwork.NetworkID = AssignNetworkID;
            SelectedClonedNetwork.NetworkType = enumSINetworkTypes.Assign;
            Configuration.SaveChanges();
            SaveZoneConnections();

            // Before clone is added, update position after selected network

            SelectedNetwork.NetworkFolder.Networks
                .Where(n => (n.Position > SelectedNetwork.Position))
                .OrderByDescending(n => n.Position)
                .ToList()
                .ForEach(n => { n.Position++; });

            SelectedClonedNetwork.Position = SelectedNetwork.Position + 1;

            SelectedNetwork.NetworkFolder.AddNetwork(SelectedClonedNetwork);

            SelectedNetwork.NetworkFolder.NotifySortedNetworksChanged();;
        }

        private void CreateNewDemandScenario()
        {
            if (SelectedAssignScheme.SchemeDemandScenarios != null && !SelectedAssignScheme.SchemeDemandScenarios.Any() && SelectedAssignScheme.VolumeBin.SortedVolumeSets.Any())
            {
                SelectedAssignScheme.AddNewSchemeDemandScenario(
                    enumSIAssignScenarioVolumeTypes.InitialDemand,
                    enumSIIDSuffixOptions.Enabled,
                    SelectedAssignScheme.VolumeBin.SortedVolumeSets.FirstOrDefault()).Analyse = true;
            }
        }

        private void Dispose()
        {
            foreach (BaseWizardPageViewModel page in Pages)
            {
                page.Dispose();
            }

            ProjectContext = null;
            Configuration = null;
            SelectedNetwork = null;
            AssignNetworkName = null;
            SelectedVolumeBin = null;
            NewVolumeBin = null;
            SelectedAssignScheme = null;
            SelectedAssignSchemeFolder = null;
           
            NewAssignVolumeBinFolder = null;
            PreviousPage = null;
        }
        private void SaveZoneConnections()
        {
            if (SelectedClonedNetwork == null) 
                return;
            List<AssignConfigurationZoneConnection> zoneConnections = Configuration.ZoneConnections.ToList();
            foreach (var c in SelectedAssignScheme.SchemeZones.ToList())
            {
                List<AssignSchemeZoneConnection> connectionsPerZone = c.ZoneConnections.Where(c => !zoneConnections.Any(zc => zc.Matches(c))).ToList();
                for (int i = 0; i < connectionsPerZone.Count(); i++)
                {
                    var connection = connectionsPerZone[i];
                    connection.NetworkLeg = null; connection.SchemeZone = null;
                }
            }
            foreach (AssignConfigurationZoneConnection zoneConnectionToAdd in zoneConnections)
            {
                var c = SelectedAssignScheme.SchemeZones.FirstOrDefault(zc => zc.Zone == zoneConnectionToAdd.Zone.Zone);

                if (c.ZoneConnections.Count == 0)
                {
                    AssignSchemeZoneConnection zoneConnection = new AssignSchemeZoneConnection()
                    {
                        SchemeZone = c,
                        Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                        ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                        ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                        NetworkLeg = Configuration.Network.NetworkSites.FirstOrDefault(s => s.Site.Legs.Any(l => l == zoneConnectionToAdd.Leg)).NetworkLegs.FirstOrDefault(n => n.Leg == zoneConnectionToAdd.Leg),
                    };
                    c.ZoneConnections.Add(zoneConnection);
                }
                else if (c.ZoneConnections.FirstOrDefault(z => zoneConnectionToAdd.Matches(z)) == null)
                {
                    AssignSchemeZoneConnection zoneConnection = new AssignSchemeZoneConnection()
                    {
                        SchemeZone = c,
                        Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                        ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                        ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                        NetworkLeg = Configuration.Network.NetworkSites.FirstOrDefault(s => s.Site.Legs.Any(l => l == zoneConnectionToAdd.Leg)).NetworkLegs.FirstOrDefault(n => n.Leg == zoneConnectionToAdd.Leg),
                    };
                    c.ZoneConnections.Add(zoneConnection);
                }
                else if (zoneConnectionToAdd.Zone.ZoneConnections.FirstOrDefault(z => zoneConnectionToAdd.Matches(z)) != null)
                {
                    var existingConnection = c.ZoneConnections.FirstOrDefault(z => zoneConnectionToAdd.Matches(z));
                    AssignSchemeZoneConnection zoneConnection = new AssignSchemeZoneConnection()
                    {
                        SchemeZone = c,
                        Angle = existingConnection.Angle,
                        ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                        ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                        NetworkLeg = Configuration.Network.NetworkSites.FirstOrDefault(s => s.Site.Legs.Any(l => l == zoneConnectionToAdd.Leg)).NetworkLegs.FirstOrDefault(n => n.Leg == zoneConnectionToAdd.Leg),
                    };
                    existingConnection.NetworkLeg = null; existingConnection.SchemeZone = null;
                    c.ZoneConnections.Add(zoneConnection);
                }

            }
        }
        private void CreateAssignSchemeAndLinkVolumeBin()
        {
            if (NewVolumeBin == null && SelectedVolumeBin == null)
            {
                CreateNewVolumeBin();
            }

            var network = SelectedClonedNetwork;
            string namePrefix = SIResourceManager.GetStringResource("stringNewAssignSchemeNamePrefix");

            int maxCountNumber = 0;
            foreach (var numberString in network.AssignSchemeFolders.SelectMany(o => o.AssignSchemes)
                .Where(n => n.Name.StartsWith(namePrefix, StringComparison.OrdinalIgnoreCase))
                .Select(n => n.Name.Substring(namePrefix.Length)))
            {
                var number = 0;
                int.TryParse(numberString, out number);
                if (number > maxCountNumber)
                    maxCountNumber = number;
            }
            var newSchemeNumber = maxCountNumber + 1; 

            var candidateName = namePrefix + newSchemeNumber.ToString();
            var candidateID = Project.GetNewUniqueName("", network.AssignSchemeFolders.SelectMany(o => o.AssignSchemes).Select(s => s.ID));

            var candidateScheme = new AssignScheme(candidateName, candidateID, "New Scheme");

            if (NewVolumeBin != null)
                candidateScheme.VolumeBin = NewVolumeBin;
            else if (SelectedVolumeBin != null)
                candidateScheme.VolumeBin = SelectedVolumeBin;

            candidateScheme.PopulateSchemeZones();

            var schemeFolder = new AssignSchemeFolder();
            if (SelectedClonedNetwork.HasAssignSchemesFolders)
                schemeFolder = SelectedClonedNetwork.AssignSchemeFolders.FirstOrDefault();
            else
                schemeFolder = SelectedClonedNetwork.AddNewAssignSchemeFolder();

            candidateScheme.SchemeFolder = schemeFolder;
            SelectedAssignScheme = candidateScheme;
            SelectedAssignSchemeFolder = schemeFolder;
            HasBinChanged = true;
        }

        private void CreateNewVolumeBin()
        {
           
            var binmodel = SelectedClonedNetwork.Model;
            var bin = NewAssignVolumeBinFolder.AddNewVolumeBin(binmodel);
            var numberZone = NumberZones;
            string namePrefix = SIResourceManager.GetStringResource("stringNewZoneNamePrefix");
            
            for (int i = 0; i < numberZone; i++)
            {
                bin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.Enabled);
            }

            NewVolumeBin = bin;
            NewVolumeBin.Name = Name;
            NewVolumeBin.ID = ID;

        }

        private void DeleteAssignSchemeAndFolder()
        {
            if (SelectedAssignScheme != null)
            {
                if (SelectedAssignSchemeFolder == null)
                    return;
                if (SelectedAssignSchemeFolder.AssignSchemes.Contains(SelectedAssignScheme))
                    SelectedAssignSchemeFolder.DeleteAssignSchemes(new List<AssignScheme>
                        { SelectedAssignScheme });

                SelectedAssignScheme = null;
                SelectedAssignSchemeFolder = null;
                HasBinChanged = true;
            }
            else return;
        }

        private void UpdateNewAssignVolumeBin()
        {
            if (NewVolumeBin == null)
                return;
            if (NewVolumeBin.Name != Name)
                NewVolumeBin.Name = Name;

            if (NewVolumeBin.VolumeBinFolder != NewAssignVolumeBinFolder)
                NewVolumeBin.VolumeBinFolder = NewAssignVolumeBinFolder;

            if (NewVolumeBin.ZonesCount != NumberZones)
            {
                DeleteAssignSchemeAndFolder();
                NewVolumeBin.DeleteZones(NewVolumeBin.Zones.ToList());
                for (int i = 0; i < NumberZones; i++)
                    NewVolumeBin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.Enabled);

                NewVolumeBin.UpdateTripMatrixZones();
            }
        }

        #endregion

        #region Property changed handlers

        partial void OnConfigurationChanged(NetworkConfiguration oldValue, NetworkConfiguration newValue)
        {
            if (newValue != null)
            {
                base.OnPropertyChanged(nameof(Configuration));
            }
        }

        partial void OnSelectedNetworkChanged(Network value)
        {
            if (_IsCleanUp)
                return;
            if (!(CurrentPage is AddAssignSelectNetworkPageVM))
                return;
            if (value == null)
                return;

            if (SelectedClonedNetwork != null)
            {
                // The window saves on the delete: the old copy's scheme is unlinked from the zone
                // group first, so the save does not take the copy in through it.
                if (SelectedAssignScheme != null)
                    SelectedAssignScheme.VolumeBin = null;
                ProjectContext.DeleteNetwork(SelectedClonedNetwork, enumSIProjectEventType.NetworkDeleted);
            }

            SelectedClonedNetwork = value.Clone();
            string nameTemplate = string.Format(SIResourceManager.GetStringResource("stringAssignExportTemplate"), SelectedNetwork.Name);

            AssignNetworkName = Project.GetNewUniqueName(nameTemplate,
                ProjectContext.AllNetworks.Select(s => s.Name).ToArray());
            AssignNetworkID = Project.GetClonedUniqueNameWithLetterSuffix(SelectedClonedNetwork.NetworkID,
                ProjectContext.AllNetworks.Select(n => n.NetworkID).ToArray(), 10, enumSIIDSeparatorOptions.None);

            OnChangeSelectedNetworkTriggered();
            UpdateNetworkConfiguration();
            MoveNextCommand.NotifyCanExecuteChanged();
        }

        partial void OnSelectedNetworksChanged(ObservableCollection<Network> oldValue, ObservableCollection<Network> newValue)
        {
            if (oldValue != null)
            {
                oldValue.CollectionChanged -= SelectedNetworks_CollectionChanged;
            }

            if (newValue != null)
            {
                newValue.CollectionChanged += SelectedNetworks_CollectionChanged;
            }
        }

        partial void OnSelectedClonedNetworkChanged(Network value)
        {
            if (_IsCleanUp)
                return;
            if (value == null)
                return;

            if (Configuration != null)
            {
                Configuration.Sites.Clear();
                Configuration.Links.Clear();
                Configuration.Zones.Clear();
                Configuration.ZoneConnections.Clear();
            }

            if (CurrentPage is AddAssignConnectZonesPageVM)
            {
                OnChangeToConnectZonesPageTriggered();
            }
            else
            {
                OnChangeSelectedNetworkTriggered();
            }
        }

        partial void OnSelectedVolumeBinChanged(AssignVolumeBin oldValue, AssignVolumeBin newValue)
        {
            if (!_IsCleanUp)
            {
                DeleteAssignSchemeAndFolder();
            }

            MoveNextCommand.NotifyCanExecuteChanged();
        }

        partial void OnNumberZonesChanged(int value)
        {
            if (!(CurrentPage is AddAssignSetupVolumeBinPageVM))
                return;

            OnValidateInputTriggered();
            MoveNextCommand.NotifyCanExecuteChanged();
            MoveBackCommand.NotifyCanExecuteChanged();
        }

        #endregion

        #region Notify property changed event triggers

        protected void OnChangeSelectedNetworkTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ChangeSelectedNetwork), 0));
        }

        public void OnChangeAssignVolumeBinTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ChangeAssignVolumeBin), 0));
        }

        protected void OnCreateNewAssignVolumeBinTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.CreateNewAssignVolumeBin), 0));
        }

        protected void OnChangeToSelectNetworkPageTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ChangeToSelectNetworkPage), 0));
        }

        protected void OnChangeToSetupAssignVolumeBinPageTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ChangeToSetupAssignVolumeBinPage), 0));
        }

        protected void OnChangeToConnectZonesPageTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ChangeToConnectZonesPage), 0));
        }

        public void OnValidateInputTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.ValidateInput), 0));
        }

        public void OnFinishWizardTriggered()
        {
            ActionTriggered?.Invoke(this,
                new CustomEventArgs(nameof(AssignNetworkEvents.FinishWizard), 0));
        }

        #endregion

        #region Observable Properties

        [ObservableProperty] private Project? _ProjectContext;

        [ObservableProperty]
        private NetworkConfiguration _Configuration;

        [ObservableProperty]
        private List<NetworkConfigurationLink> _ConfigurationNewAddedLinks;

        [ObservableProperty]
        private List<NetworkConfigurationSite> _ConfigurationNewAddedSites;
        [ObservableProperty]
        private List<AssignConfigurationZone> _ConfigurationNewAddedZones;
        [ObservableProperty]
        private List<AssignConfigurationZoneConnection> _ConfigurationNewAddedZoneConnections;
        [ObservableProperty]
        private NetworkConfigurationSite _ConfigurationSelectedSite;
        [ObservableProperty]
        private AssignScheme _ConfigurationAssignScheme;
        [ObservableProperty]
        private bool _IsNetworkSelectionMode;
        [ObservableProperty] private bool _Scale;
        [ObservableProperty]
        private bool _IsZoneCountValid;
        [ObservableProperty]
        private Network? _SelectedNetwork;

        [ObservableProperty] private ObservableCollection<Network> _SelectedNetworks;

        [ObservableProperty] private Network? _SelectedClonedNetwork;

        [ObservableProperty] private string? _AssignNetworkName;

        [ObservableProperty] private string? _AssignNetworkID;

        [ObservableProperty]
        private AssignVolumeBin? _SelectedVolumeBin;

        [ObservableProperty] private AssignVolumeBin? _NewVolumeBin;
        


        [ObservableProperty] private AssignScheme? _SelectedAssignScheme;

        [ObservableProperty] private AssignSchemeFolder? _SelectedAssignSchemeFolder;

        [ObservableProperty] private AssignVolumeBinFolder _NewAssignVolumeBinFolder;

         [ObservableProperty] private bool _HasBinChanged;
         [ObservableProperty] private bool _IsNewBin;

        private bool _IsCleanUp;
        
        [ObservableProperty]
        private int _NumberZones;
        
        [ObservableProperty] private string _ID;

        [ObservableProperty] private string _Name;




        #endregion

        #region Custom Event Triggers


        public event EventHandler ActionTriggered;


        #endregion
    }
}

#endif //End debugging intercepts 
