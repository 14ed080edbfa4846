using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A volume bin of the site volume store: vehicle movement volumes by movement class and
    /// pedestrian volumes of a site's legs, with the volume settings, that site scenarios can use
    /// instead of a site's own volumes.
    /// </summary>
    public partial class SiteVolumeBin : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeBin>
    {
        public SiteVolumeBin()
            : this(null)
        {
        }

        public SiteVolumeBin(AlroVex.SI.Entities.ProjectDB.SiteVolumeBin entity)
            : base(entity)
        {
        }

        public int SiteVolumeBin_id { get => Entity.SiteVolumeBin_id; set => Set(Entity.SiteVolumeBin_id, value, v => Entity.SiteVolumeBin_id = v, nameof(SiteVolumeBin_id)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public string ID { get => Entity.ID; set => Set(Entity.ID, value, v => Entity.ID = v, nameof(ID)); }
        public string Title { get => Entity.Title; set => Set(Entity.Title, value, v => Entity.Title = v, nameof(Title)); }
        public string Description { get => Entity.Description; set => Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        public int Position { get => Entity.Position; set => Set(Entity.Position, value, v => Entity.Position = v, nameof(Position)); }
        public bool DriveOnLeft { get => Entity.DriveOnLeft; set => Set(Entity.DriveOnLeft, value, v => Entity.DriveOnLeft = v, nameof(DriveOnLeft)); }
        public int Units { get => Entity.Units; set => Set(Entity.Units, value, v => Entity.Units = v, nameof(Units)); }
        public int HoursPerYear { get => Entity.HoursPerYear; set => Set(Entity.HoursPerYear, value, v => Entity.HoursPerYear = v, nameof(HoursPerYear)); }

        public int UnitTimeForVolumes
        {
            get { return Entity.UnitTimeForVolumes; }
            set { Set(Entity.UnitTimeForVolumes, value, v => Entity.UnitTimeForVolumes = v, nameof(UnitTimeForVolumes)); UnitTimeChangedEvent?.Invoke(this, EventArgs.Empty); }
        }

        public int PeakFlowPeriod
        {
            get { return Entity.PeakFlowPeriod; }
            set { Set(Entity.PeakFlowPeriod, value, v => Entity.PeakFlowPeriod = v, nameof(PeakFlowPeriod)); PeakFlowPeriodChangedEvent?.Invoke(this, EventArgs.Empty); }
        }

        public enumSIVolumeDataMethods VolumeDataMethod
        {
            get { return (enumSIVolumeDataMethods)Entity.VolumeDataMethod; }
            set { Set(Entity.VolumeDataMethod, (int)value, v => Entity.VolumeDataMethod = v, nameof(VolumeDataMethod)); VolumeMethodChangedEvent?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler UnitTimeChangedEvent;

        public event EventHandler PeakFlowPeriodChangedEvent;

        public event EventHandler VolumeMethodChangedEvent;

        public event EventHandler ChangesSubmitted;

        public void NotifyChangesSubmitted(bool updateModifiedInfo)
        {
            if (updateModifiedInfo)
                UpdateModifiedInfo();
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        internal SiteVolumeBinFolder _VolumeBinFolder;

        public SiteVolumeBinFolder VolumeBinFolder
        {
            get { return _VolumeBinFolder; }
        }

        /// <summary>
        /// What the bin holds: volumes of a site.
        /// </summary>
        public string BinType
        {
            get { return "Site"; }
        }

        public bool IsVolUnitTimeEqualPFP
        {
            get { return UnitTimeForVolumes == PeakFlowPeriod; }
        }

        #region Versions

        private static string ProgramVersionString
        {
            get { return typeof(SiteVolumeBin).Assembly.GetName().Version.ToString(); }
        }

        public void UpdateModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            if (string.IsNullOrEmpty(Entity.Created_date_string))
            {
                Entity.Created_date_string = now;
                Entity.Created_version = ProgramVersionString;
            }
            Entity.Modified_date_string = now;
            Entity.Modified_version = ProgramVersionString;
        }

        /// <summary>
        /// The lowest program version that reads the bin: the version that last modified it.
        /// </summary>
        public string MinViableVersionL2
        {
            get { return Entity.Modified_version; }
        }

        public Version MinViableVersionL2_Version
        {
            get { return Version.TryParse(Entity.Modified_version, out Version version) ? version : new Version(0, 0); }
        }

        public bool IsInputDataCompatible
        {
            get { return MinViableVersionL2_Version <= typeof(SiteVolumeBin).Assembly.GetName().Version; }
        }

        public void CheckVersionCompatibilityForInput()
        {
            SendPropertyChanged(nameof(IsInputDataCompatible));
        }

        #endregion

        #region Legs

        private HashSet<SiteVolumeLeg> _VolumeLegs;

        public HashSet<SiteVolumeLeg> VolumeLegs
        {
            get { return LoadChildren(ref _VolumeLegs, Entity.SiteVolumeLegs, e => new SiteVolumeLeg(e) { _VolumeBin = this }); }
        }

        internal void AddVolumeLeg(SiteVolumeLeg leg)
        {
            leg._VolumeBin = this;
            AddChild(VolumeLegs, Entity.SiteVolumeLegs, leg, leg.Entity);
        }

        public IEnumerable<SiteVolumeLeg> SortedVolumeLegs
        {
            get { return VolumeLegs.OrderBy(l => l.Orientation).ToList(); }
        }

        public IEnumerable<SiteVolumeLeg> ExistingVolumeLegs
        {
            get { return VolumeLegs.Where(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg).ToList(); }
        }

        public IEnumerable<SiteVolumeLeg> SortedExistingVolumeLegs
        {
            get { return ExistingVolumeLegs.OrderBy(l => l.Orientation).ToList(); }
        }

        public IEnumerable<SiteVolumeLeg> SortedLegsWithExistingPeds
        {
            get { return SortedExistingVolumeLegs.Where(l => l.SortedPossibleExistingVolPeds.Any()).ToList(); }
        }

        public IEnumerable<SiteVolumeLeg> SortedLegsWithExistingPedsExcludeDiagonalCrossing
        {
            get { return SortedLegsWithExistingPeds.Where(l => !l.IsForOverallCrossingLeg).ToList(); }
        }

        /// <summary>
        /// The legs for the pedestrian dialog, the diagonal crossing (an overall crossing leg)
        /// included.
        /// </summary>
        public IEnumerable<object> SortedLegsForPedWithDiagonalCrossing
        {
            get
            {
                var legs = SortedExistingVolumeLegs.Cast<object>().ToList();
                if (MovementPedDiagonalCrossing != null)
                    legs.Add(MovementPedDiagonalCrossing);
                return legs;
            }
        }

        public void NotifySortedLegsWithExistingPedsChanged()
        {
            SendPropertyChanged(nameof(SortedLegsWithExistingPeds));
        }

        /// <summary>
        /// Also redraws the set's diagrams, which list its existing legs with their crossings.
        /// </summary>
        public void NotifySortedLegsWithExistingPedsExcludeDiagonalCrossingChanged()
        {
            SendPropertyChanged(nameof(SortedLegsWithExistingPedsExcludeDiagonalCrossing));
            SendPropertyChanged(nameof(SortedExistingVolumeLegs));
        }

        private SiteVolumeLeg _CurrentLeg;

        public SiteVolumeLeg CurrentLeg
        {
            get { return _CurrentLeg ?? (_CurrentLeg = SortedExistingVolumeLegs.FirstOrDefault()); }
            set { _CurrentLeg = value; SendPropertyChanged(nameof(CurrentLeg)); }
        }

        private object _CurrentLegForPed;

        public object CurrentLegForPed
        {
            get { return _CurrentLegForPed ?? CurrentLeg; }
            set { _CurrentLegForPed = value; SendPropertyChanged(nameof(CurrentLegForPed)); SendPropertyChanged(nameof(IsCurrentLegForPedDiagonal)); }
        }

        public bool IsCurrentLegForPedDiagonal
        {
            get { return CurrentLegForPed is SiteVolumeMovPed; }
        }

        #endregion

        #region Vehicle movements

        private HashSet<SiteVolumeMovVehOD> _VolumeMovVehODs;

        public HashSet<SiteVolumeMovVehOD> VolumeMovVehODs
        {
            get { return LoadChildren(ref _VolumeMovVehODs, Entity.SiteVolumeMovVehODs, e => new SiteVolumeMovVehOD(e) { _VolumeBin = this }); }
        }

        internal void AddVolumeMovVehOD(SiteVolumeMovVehOD od)
        {
            od._VolumeBin = this;
            AddChild(VolumeMovVehODs, Entity.SiteVolumeMovVehODs, od, od.Entity);
        }

        /// <summary>
        /// The bin's record of the site's vehicle movement (same origin and destination).
        /// </summary>
        public SiteVolumeMovVehOD GetSiteVolumeMovVehOD(Movement_vehicle_od movement)
        {
            return VolumeMovVehODs.FirstOrDefault(v => v.Origin == movement.Origin && v.Destination == movement.Destination);
        }

        /// <summary>
        /// The bin's record of a class of the site's vehicle movement.
        /// </summary>
        public SiteVolumeMovVehODMC GetSiteVolumeMovVehODMC(Movement_vehicle_od_mc movementMC)
        {
            return movementMC.RetrieveSiteVolumeMovVehODMCFromVolumeBin(this);
        }

        public IEnumerable<SiteVolumeMovVehOD> SortedMovVehODs
        {
            get { return VolumeMovVehODs.OrderBy(m => m.Origin).ThenBy(m => m.LocalDestinationForSorting).ToList(); }
        }

        /// <summary>
        /// The movements between existing legs (an approach at the origin, an exit at the
        /// destination).
        /// </summary>
        public IEnumerable<SiteVolumeMovVehOD> SortedPossibleMovVehODs
        {
            get { return SortedMovVehODs.Where(m => m.IsPossible).ToList(); }
        }

        public IEnumerable<SiteVolumeMovVehOD> SortedExistingMovVehODs
        {
            get { return SortedPossibleMovVehODs.Where(m => m.Exists).ToList(); }
        }

        #endregion

        #region Pedestrian movements

        private HashSet<SiteVolumeMovPed> _VolumeMovPeds;

        internal HashSet<SiteVolumeMovPed> VolumeMovPeds
        {
            get { return LoadChildren(ref _VolumeMovPeds, Entity.SiteVolumeMovPeds, e => new SiteVolumeMovPed(e) { _VolumeBin = this }); }
        }

        internal void AddVolumeMovPed(SiteVolumeMovPed ped)
        {
            ped._VolumeBin = this;
            AddChild(VolumeMovPeds, Entity.SiteVolumeMovPeds, ped, ped.Entity);
        }

        public IEnumerable<SiteVolumeMovPed> CurrentVersionVolumeMovPeds
        {
            get { return VolumeMovPeds.Where(m => m.Type != Movement_ped.TypeStaged || m.StageNo <= 1).OrderBy(m => m.Origin).ThenBy(m => m.Type).ThenBy(m => m.StageNo).ToList(); }
        }

        public IEnumerable<SiteVolumeMovPed> ExistingMovPeds
        {
            get { return CurrentVersionVolumeMovPeds.Where(m => m.Exists).ToList(); }
        }

        public SiteVolumeMovPed MovementPedDiagonalCrossing
        {
            get { return VolumeMovPeds.FirstOrDefault(m => m.Type == Movement_ped.TypeDiagonal); }
        }

        /// <summary>
        /// How the main crossings of the current leg are made (as Leg.PedMainCrossingType).
        /// </summary>
        public int PedMainCrossingType
        {
            get
            {
                SiteVolumeLeg leg = CurrentLeg;
                if (leg == null)
                    return (int)enumSIPedMovMainCrossingTypes.None;
                if (leg.MovementPedFullCrossing != null && leg.MovementPedFullCrossing.Exists)
                    return (int)enumSIPedMovMainCrossingTypes.FullCrossing;
                if ((leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists) || (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists))
                    return (int)enumSIPedMovMainCrossingTypes.Staged;
                return (int)enumSIPedMovMainCrossingTypes.None;
            }
        }

        public bool SlipLaneSignalCrossingExists
        {
            get { return CurrentLeg?.MovementPedSlipLane is SiteVolumeMovPed ped && ped.Exists; }
        }

        public bool SlipLaneZebraCrossingExists
        {
            get { return SlipLaneSignalCrossingExists; }
        }

        #endregion

        #region Movement classes

        private HashSet<SiteVolumeMC> _VolumeMCs;

        public HashSet<SiteVolumeMC> VolumeMCs
        {
            get { return LoadChildren(ref _VolumeMCs, Entity.SiteVolumeMCs, e => new SiteVolumeMC(e) { _VolumeBin = this }); }
        }

        internal void AddVolumeMC(SiteVolumeMC mc)
        {
            mc._VolumeBin = this;
            AddChild(VolumeMCs, Entity.SiteVolumeMCs, mc, mc.Entity);
        }

        public IEnumerable<SiteVolumeMC> SortedVolumeMCs
        {
            get { return VolumeMCs.OrderBy(m => m.MCClass).ToList(); }
        }

        public IEnumerable<SiteVolumeMC> CurrentVersionVolumeMCs
        {
            get { return SortedVolumeMCs.Where(m => SIProjectDB.IsCurrentVersionMC(m.MCClass)).ToList(); }
        }

        public IEnumerable<SiteVolumeMC> IncludedMovementClasses
        {
            get { return CurrentVersionVolumeMCs.Where(m => m.IsIncluded).ToList(); }
        }

        #endregion

        #region Links

        /// <summary>
        /// The site scenarios that use the bin.
        /// </summary>
        public IEnumerable<SiteScenario> LinkedSiteScenarios
        {
            get
            {
                if (VolumeBinFolder?.Project == null)
                    return Enumerable.Empty<SiteScenario>();
                return VolumeBinFolder.Project.AllSites.SelectMany(s => s.Scenarios).Where(sc => sc.ScenarioVolumeBins.Any(b => b.VolumeBin == this)).ToList();
            }
        }

        public IEnumerable<SiteScenario> SortedLinkedSiteScenarios
        {
            get { return LinkedSiteScenarios.OrderBy(s => s.Site?.Name).ThenBy(s => s.Position).ToList(); }
        }

        public IEnumerable<Site> SortedLinkedSites
        {
            get { return LinkedSiteScenarios.Select(s => s.Site).Where(s => s != null).Distinct().OrderBy(s => s.Name).ToList(); }
        }

        public int LinkedSiteScenariosCount
        {
            get { return LinkedSiteScenarios.Count(); }
        }

        public int LinkedSitesCount
        {
            get { return SortedLinkedSites.Count(); }
        }

        #endregion

        #region Making bins

        /// <summary>
        /// A new bin with four two-way legs (south, east, north, west), a movement between every
        /// two legs, the pedestrian crossings and the movement classes of the model.
        /// </summary>
        internal static SiteVolumeBin NewVolumeBin(Model model)
        {
            var bin = new SiteVolumeBin { UnitTimeForVolumes = 60, PeakFlowPeriod = 15, HoursPerYear = 8760 };
            enumSILegOrientations[] orientations = { enumSILegOrientations.South, enumSILegOrientations.East, enumSILegOrientations.North, enumSILegOrientations.West };
            foreach (enumSILegOrientations orientation in orientations)
                bin.AddVolumeLeg(new SiteVolumeLeg { Orientation = orientation, Name = Leg.OrientationFullName(orientation), LegGeometry = (int)enumEditLegGeometry.EditTwoWayLeg });
            IEnumerable<Model_movement_class> modelClasses = model?.Model_movement_classes ?? Enumerable.Empty<Model_movement_class>();
            foreach (Model_movement_class mc in modelClasses.OrderBy(m => m.MC_class))
                bin.AddVolumeMC(new SiteVolumeMC { MCClass = mc.MC_class, Name = mc.Name, Display_id = mc.Display_id, IsIncluded = mc.Is_included, IsUserClass = mc.Is_userclass });
            if (!bin.VolumeMCs.Any())
            {
                bin.AddVolumeMC(new SiteVolumeMC { MCClass = Movement_class.LV, Name = "Light Vehicles", Display_id = "LV", IsIncluded = true });
                bin.AddVolumeMC(new SiteVolumeMC { MCClass = Movement_class.HV, Name = "Heavy Vehicles", Display_id = "HV", IsIncluded = true });
            }
            foreach (enumSILegOrientations origin in orientations)
            {
                foreach (enumSILegOrientations destination in orientations)
                {
                    var od = new SiteVolumeMovVehOD { Origin = origin, Destination = destination, Exists = origin != destination };
                    bin.AddVolumeMovVehOD(od);
                    foreach (SiteVolumeMC mc in bin.VolumeMCs)
                        od.AddVolumeMovVehODMC(new SiteVolumeMovVehODMC { MCClass = mc.MCClass, PeakFlowFactor = 100, FlowScale = 100 });
                }
                bin.AddVolumeMovPed(new SiteVolumeMovPed { Origin = origin, Type = Movement_ped.TypeFullCrossing, PeakFlowFactor = 100, FlowScale = 100 });
                bin.AddVolumeMovPed(new SiteVolumeMovPed { Origin = origin, Type = Movement_ped.TypeSlipLane, PeakFlowFactor = 100, FlowScale = 100 });
                for (int stage = 0; stage <= 1; stage++)
                    bin.AddVolumeMovPed(new SiteVolumeMovPed { Origin = origin, Type = Movement_ped.TypeStaged, StageNo = stage, PeakFlowFactor = 100, FlowScale = 100 });
            }
            bin.AddVolumeMovPed(new SiteVolumeMovPed { Type = Movement_ped.TypeDiagonal, PeakFlowFactor = 100, FlowScale = 100 });
            bin.UpdateModifiedInfo();
            return bin;
        }

        #endregion
    }
}
