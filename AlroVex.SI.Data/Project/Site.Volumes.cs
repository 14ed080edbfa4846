using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Scenarios

        private HashSet<SiteScenario> _Scenarios;

        public HashSet<SiteScenario> Scenarios
        {
            get { return LoadChildren(ref _Scenarios, Entity.SiteScenarios, e => new SiteScenario(e) { _Site = this }); }
        }

        internal void AddScenario(SiteScenario scenario)
        {
            scenario._Site = this;
            AddChild(Scenarios, Entity.SiteScenarios, scenario, scenario.Entity);
        }

        internal void RemoveScenario(SiteScenario scenario)
        {
            RemoveChild(Scenarios, Entity.SiteScenarios, scenario, scenario.Entity);
            scenario._Site = null;
        }

        public IEnumerable<SiteScenario> SortedSiteScenarios
        {
            get { return Scenarios.OrderBy(s => s.Position).ToList(); }
        }

        /// <summary>
        /// The scenarios that use volume bins (all but the scenario of the site's own volumes).
        /// </summary>
        public IEnumerable<SiteScenario> SortedCustomSiteScenarios
        {
            get { return SortedSiteScenarios.Where(s => !s.IsLocal).ToList(); }
        }

        /// <summary>
        /// The custom scenarios as the site scenarios window lists them, which it reorders in
        /// place (by drag and by Move Up and Move Down) before it renumbers them.
        /// </summary>
        public ObservableCollection<SiteScenario> SortedCustomSiteScenariosCollection
        {
            get { return new ObservableCollection<SiteScenario>(SortedCustomSiteScenarios); }
        }

        /// <summary>
        /// The scenario the site is analysed with (the one marked to analyse).
        /// </summary>
        public SiteScenario SelectedSiteScenario
        {
            get { return SortedSiteScenarios.FirstOrDefault(s => s.Analyse) ?? SortedSiteScenarios.FirstOrDefault(); }
        }

        public bool AreLocalVolumesSelected
        {
            get { SiteScenario selected = SelectedSiteScenario; return selected == null || selected.IsLocal; }
        }

        public bool HasNonLocalScenarios
        {
            get { return SortedCustomSiteScenarios.Any(); }
        }

        public void NotifySelectedSiteScenarioChanged()
        {
            SendPropertyChanged(nameof(SelectedSiteScenario));
            SendPropertyChanged(nameof(AreLocalVolumesSelected));
        }

        public void NotifySortedSiteScenariosChanged()
        {
            SendPropertyChanged(nameof(SortedSiteScenarios));
            SendPropertyChanged(nameof(SortedCustomSiteScenarios));
            SendPropertyChanged(nameof(SortedCustomSiteScenariosCollection));
        }

        /// <summary>
        /// The scenario of the site's own volumes, analysed until another is chosen.
        /// </summary>
        public void CreateDefaultScenario()
        {
            if (Scenarios.Any(s => s.IsLocal))
                return;
            AddScenario(new SiteScenario
            {
                ID = "Default",
                Name = SIResourceManager.GetStringResource("stringSiteScenarioDefaultName") ?? "Site Volumes",
                Position = 0,
                Analyse = !Scenarios.Any(s => s.Analyse),
                VolumeType = enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes
            });
        }

        /// <summary>
        /// A new scenario of the volume type at the end, with an ID unique among the site's
        /// scenarios.
        /// </summary>
        public SiteScenario CreateSiteScenario(enumSISiteScenarioVolumeTypes volumeType, enumSIIDSuffixOptions idSuffixOption)
        {
            IEnumerable<string> ids = Scenarios.Select(s => s.ID);
            string id = idSuffixOption == enumSIIDSuffixOptions.Letter ? Project.GetClonedUniqueNameWithLetterSuffix("S", ids, enumSIIDSeparatorOptions.None) : Project.GetNewUniqueName("S1", ids);
            var scenario = new SiteScenario
            {
                ID = id,
                Name = Project.GetNewUniqueName("Scenario 1", Scenarios.Select(s => s.Name)),
                Position = Scenarios.Count,
                VolumeType = volumeType
            };
            AddScenario(scenario);
            NotifySortedSiteScenariosChanged();
            return scenario;
        }

        /// <summary>
        /// A copy of the scenario (with its links to volume bins), after the scenario when the
        /// placement follows the template, else after the scenarios.
        /// </summary>
        public SiteScenario CloneSiteScenario(SiteScenario scenario, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption, enumSINewItemPlacementOptions placementOption)
        {
            List<SiteScenario> sorted = SortedSiteScenarios.ToList();
            var clone = new SiteScenario(RecordCloner.Clone(scenario.Entity))
            {
                Name = Project.GetCopyName(scenario.Name, Scenarios.Select(s => s.Name), System.Math.Max(1, (int)namingSuffixOption)),
                ID = Project.GetCopyID(scenario.ID, Scenarios.Select(s => s.ID), (int)idSuffixOption, enumSIIDSeparatorOptions.None),
                Position = Scenarios.Count,
                Analyse = false
            };
            if (clone.VolumeType == enumSISiteScenarioVolumeTypes.ConnectedFromLocalVolumes)
                clone.VolumeType = enumSISiteScenarioVolumeTypes.NominatedLocations;
            AddScenario(clone);
            sorted.Insert(placementOption == enumSINewItemPlacementOptions.FollowClonedTemplate && sorted.Contains(scenario) ? sorted.IndexOf(scenario) + 1 : sorted.Count, clone);
            int position = 0;
            foreach (SiteScenario item in sorted)
                item.Position = position++;
            NotifySortedSiteScenariosChanged();
            return clone;
        }

        /// <summary>
        /// Deletes the scenarios; the site's own-volume scenario cannot be deleted. When the
        /// analysed scenario goes, the own-volume scenario is analysed.
        /// </summary>
        public void DeleteSiteScenarios(List<SiteScenario> scenarios)
        {
            foreach (SiteScenario scenario in scenarios.Where(s => !s.IsLocal))
                RemoveScenario(scenario);
            int position = 0;
            foreach (SiteScenario scenario in SortedSiteScenarios)
                scenario.Position = position++;
            if (!Scenarios.Any(s => s.Analyse) && Scenarios.FirstOrDefault(s => s.IsLocal) is SiteScenario local)
                local.Analyse = true;
            NotifySortedSiteScenariosChanged();
            NotifySelectedSiteScenarioChanged();
        }

        #endregion

        #region Volumes from volume bins

        /// <summary>
        /// Gives the site the volumes and volume factors of the bin: each movement class volume of
        /// each movement with the same origin and destination (with the bin's movement total where
        /// the bin gives totals), the pedestrian volumes, and the bin's unit time, peak flow period
        /// and volume method.
        /// </summary>
        public static void UpdateInternalSiteVolumesAndFactorsFromVolumeBin(Site site, SiteVolumeBin bin)
        {
            if (site == null || bin == null)
                return;
            site.Unittimeforvolumes = bin.UnitTimeForVolumes;
            site.Peakflowperiod = bin.PeakFlowPeriod;
            site.Volume_data_method = bin.VolumeDataMethod;
            foreach (Movement_vehicle_od od in site.Movement_vehicle_ods)
            {
                SiteVolumeMovVehOD binOD = bin.VolumeMovVehODs.FirstOrDefault(v => v.Origin == od.Origin && v.Destination == od.Destination);
                foreach (Movement_vehicle_od_mc mc in od.Movement_vehicle_od_mcs)
                {
                    SiteVolumeMovVehODMC binMC = binOD?.SiteVolumeMovVehODMCs.FirstOrDefault(m => m.MCClass == mc.MC_class);
                    mc.Volume = binMC?.Volume ?? 0;
                    if (binMC != null)
                    {
                        mc.Peak_flow_factor = binMC.PeakFlowFactor;
                        mc.Flow_scale = binMC.FlowScale;
                        mc.Growth_rate = binMC.GrowthRate;
                        mc.Occupancy = binMC.Occupancy;
                    }
                }
                if (bin.VolumeDataMethod == default(enumSIVolumeDataMethods))
                    od.CalculateTotalVolume();
                else
                    od.Total_volume = binOD?.Total_volume ?? 0;
            }
            foreach (Movement_ped ped in site.Movement_peds)
            {
                SiteVolumeMovPed binPed = bin.VolumeMovPeds.FirstOrDefault(p => p.Type == ped.Type && p.StageNo == ped.Stage_no && (ped.Type == Movement_ped.TypeDiagonal || p.Origin == ped.Origin));
                ped.Volume = binPed?.Volume ?? 0;
                if (binPed != null)
                {
                    ped.Peak_flow_factor = binPed.PeakFlowFactor;
                    ped.Flow_scale = binPed.FlowScale;
                    ped.Growth_rate = binPed.GrowthRate;
                }
            }
        }

        /// <summary>
        /// Gives a site made to show a bin in the volume dialogs the bin's pedestrian movements:
        /// the crossings of each leg and the diagonal crossing, with their volumes.
        /// </summary>
        public void AddPedestrianDataForVolumeDialogs(SiteVolumeBin bin)
        {
            foreach (SiteVolumeMovPed binPed in bin.CurrentVersionVolumeMovPeds)
            {
                Movement_ped ped = Movement_peds.FirstOrDefault(p => p.Type == binPed.Type && p.Stage_no == binPed.StageNo && (binPed.Type == Movement_ped.TypeDiagonal || p.Origin == binPed.Origin));
                if (ped == null)
                {
                    ped = new Movement_ped(Model, binPed.Type, binPed.Origin, binPed.StageNo, binPed.Exists, 0, false);
                    AddMovement_ped(ped);
                }
                ped.Exists = binPed.Exists;
                ped.Volume = binPed.Volume;
                ped.Peak_flow_factor = binPed.PeakFlowFactor;
                ped.Flow_scale = binPed.FlowScale;
                ped.Growth_rate = binPed.GrowthRate;
            }
        }

        #endregion
    }
}
