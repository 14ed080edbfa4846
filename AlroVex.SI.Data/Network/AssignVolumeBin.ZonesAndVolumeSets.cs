using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A zone group of the volume store: the zones of an assignment, its O-D volume sets (each
    /// with a trip matrix), its movement classes and its O-D selections.
    /// </summary>
    public partial class AssignVolumeBin
    {
        public event EventHandler ChangesSubmitted;

        /// <summary>
        /// For each zone or volume set that DeleteZones or DeleteVolumeSetTemp took out, the steps
        /// that put back what went with it (its rows, columns and cells of the trip matrices and its
        /// O-D selection items, or its places in the schemes' demand); AddZones and AddVolumeSets
        /// take them when a dialog's Cancel adds the zone or set again, so its data is as it was.
        /// </summary>
        private readonly Dictionary<object, Action> _putBackSteps = new Dictionary<object, Action>();

        private void TakenOut(object owner, Action putBack)
        {
            _putBackSteps.TryGetValue(owner, out Action steps);
            _putBackSteps[owner] = steps + putBack;
        }

        private void PutBack(object owner)
        {
            if (_putBackSteps.Remove(owner, out Action steps))
                steps();
        }

        #region Movement classes

        /// <summary>
        /// Adds a volume class for each movement class of the model (not yet there).
        /// </summary>
        internal void InitialiseVolumeMCs(Model model)
        {
            if (model == null)
                return;
            foreach (var modelClass in model.Model_movement_classes.OrderBy(m => m.MC_class))
            {
                if (VolumeMCs.Any(m => m.MCClass == modelClass.MC_class))
                    continue;
                AssignVolumeMC volumeMC = new AssignVolumeMC { MCClass = modelClass.MC_class, IsIncluded = modelClass.Is_included };
                volumeMC.VolumeBin = this;
            }
        }

        public IEnumerable<AssignVolumeMC> SortedVolumeMCs
        {
            get { return VolumeMCs.OrderBy(m => m.MCClass).ToList(); }
        }

        /// <summary>
        /// The classes this program version knows (all stored ones), in class order.
        /// </summary>
        public IEnumerable<AssignVolumeMC> CurrentVersionVolumeMCs
        {
            get { return SortedVolumeMCs; }
        }

        public IEnumerable<AssignVolumeMC> IncludedVolumeMCs
        {
            get { return VolumeMCs.Where(m => m.IsIncluded).ToList(); }
        }

        public IEnumerable<AssignVolumeMC> SortedIncludedVolumeMCs
        {
            get { return IncludedVolumeMCs.OrderBy(m => m.MCClass).ToList(); }
        }

        #endregion

        #region Zones

        public IEnumerable<AssignZone> SortedZones
        {
            get { return Zones.OrderBy(z => z.Position).ToList(); }
        }

        public int ZonesCount
        {
            get { return Zones.Count; }
        }

        /// <summary>
        /// A new zone at the end, with a name and an ID of its own in the group.
        /// </summary>
        public AssignZone AddNewZoneWithIDOption(enumSIIDSuffixOptions idSuffixOption)
        {
            AssignZone zone = new AssignZone();
            zone.Position = Zones.Count;
            zone.ID = Project.GetNewUniqueName((Zones.Count + 1).ToString(CultureInfo.InvariantCulture), Zones.Select(z => z.ID));
            zone.Name = Project.GetNewUniqueName("Zone " + zone.ID, Zones.Select(z => z.Name));
            zone.CanGenerateDesireLines = true;
            zone.CanAttractDesireLines = true;
            zone.VolumeBin = this;
            UpdateTripMatrixZones();
            NotifyZonesCountUpdated();
            return zone;
        }

        public void AddZones(List<AssignZone> zones)
        {
            foreach (AssignZone zone in zones)
            {
                zone.Position = Zones.Count;
                zone.VolumeBin = this;
                PutBack(zone);
            }
            UpdateTripMatrixZones();
            NotifyZonesCountUpdated();
        }

        public AssignZone CloneZone(AssignZone source, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption,
            enumSINewItemPlacementOptions placementOption, object idSeparatorOption)
        {
            AssignZone zone = new AssignZone
            {
                Name = Project.GetNewUniqueName(source.Name, Zones.Select(z => z.Name)),
                ID = Project.GetNewUniqueName(source.ID, Zones.Select(z => z.ID)),
                Title = source.Title,
                Type = source.Type,
                CanGenerateDesireLines = source.CanGenerateDesireLines,
                CanAttractDesireLines = source.CanAttractDesireLines,
                Position = Zones.Count,
            };
            zone.VolumeBin = this;
            UpdateTripMatrixZones();
            NotifyZonesCountUpdated();
            return zone;
        }

        /// <summary>
        /// Removes the zones, with their rows and columns of every trip matrix and the scheme
        /// zones that stand for them.
        /// </summary>
        public void DeleteZones(List<AssignZone> zones)
        {
            foreach (AssignZone zone in zones)
            {
                foreach (AssignVolumeSet volumeSet in VolumeSets)
                {
                    AssignTripMatrix matrix = volumeSet.TripMatrix;
                    foreach (AssignTripMatrixZoneOD od in matrix.MatrixZoneODs.Where(o => o.OriginZone == zone || o.DestinationZone == zone).ToList())
                    {
                        matrix.DeleteZoneOD(od);
                        TakenOut(zone, () => od.TripMatrix = matrix);
                    }
                    foreach (AssignTripMatrixZone matrixZone in matrix.MatrixZones.Where(z => z.Zone == zone).ToList())
                    {
                        matrix.DeleteMatrixZone(matrixZone);
                        TakenOut(zone, () => matrixZone.TripMatrix = matrix);
                    }
                }
                foreach (AssignScheme scheme in LinkedAssignSchemes)
                    foreach (AssignSchemeZone schemeZone in scheme.SchemeZones.Where(z => z.Zone == zone).ToList())
                        schemeZone.AssignScheme = null;
                foreach (AssignZoneODSelection selection in ODSelections)
                    foreach (AssignZoneODSelectionItem item in selection.AssignZoneODSelectionItems.Where(i => i.OriginZone == zone || i.DestinationZone == zone).ToList())
                    {
                        item.AssignZoneODSelection = null;
                        TakenOut(zone, () => item.AssignZoneODSelection = selection);
                    }
                zone.VolumeBin = null;
            }
            int position = 0;
            foreach (AssignZone zone in SortedZones)
                zone.Position = position++;
            NotifyZonesCountUpdated();
        }

        public void MoveZoneUp(AssignZone zone)
        {
            Network.MoveInOrder(SortedZones.ToList(), zone, false, z => z.Position, (z, p) => z.Position = p);
            SendPropertyChanged(nameof(SortedZones));
        }

        public void MoveZoneDown(AssignZone zone)
        {
            Network.MoveInOrder(SortedZones.ToList(), zone, true, z => z.Position, (z, p) => z.Position = p);
            SendPropertyChanged(nameof(SortedZones));
        }

        /// <summary>
        /// Gives every trip matrix of the group a row and column for each zone, and an O-D cell
        /// (with a volume for each class) for each pair of zones.
        /// </summary>
        public void UpdateTripMatrixZones()
        {
            foreach (AssignVolumeSet volumeSet in VolumeSets)
                volumeSet.TripMatrix.UpdateZones(SortedZones.ToList(), SortedVolumeMCs.Select(m => m.MCClass).ToList());
        }

        public void NotifyZonesCountUpdated()
        {
            SendPropertyChanged(nameof(ZonesCount));
            SendPropertyChanged(nameof(SortedZones));
        }

        #endregion

        #region Volume sets

        public IEnumerable<AssignVolumeSet> SortedVolumeSets
        {
            get { return VolumeSets.OrderBy(v => v.Position).ToList(); }
        }

        public IEnumerable<AssignVolumeSet> SortedVolumeSetsCollection
        {
            get { return SortedVolumeSets; }
        }

        public int VolumeSetsCount
        {
            get { return VolumeSets.Count; }
        }

        /// <summary>
        /// A new O-D volume set after the last one (a Delete in the window leaves the others'
        /// positions), with an empty trip matrix over the group's zones and the unit time, peak flow
        /// period and hours per year of a new site volume bin.
        /// </summary>
        public AssignVolumeSet AddNewVolumeSetWithIDOption(enumSIIDSuffixOptions idSuffixOption)
        {
            AssignVolumeSet volumeSet = new AssignVolumeSet { UnitTimeForVolumes = 60, PeakFlowPeriod = 15, HoursPerYear = 8760 };
            volumeSet.Position = VolumeSets.Any() ? VolumeSets.Max(v => v.Position) + 1 : 0;
            volumeSet.ID = Project.GetNewUniqueName((VolumeSets.Count + 1).ToString(CultureInfo.InvariantCulture), VolumeSets.Select(v => v.ID));
            volumeSet.Name = Project.GetNewUniqueName("O-D Volumes " + volumeSet.ID, VolumeSets.Select(v => v.Name));
            volumeSet.VolumeBin = this;
            volumeSet.TripMatrix.UpdateZones(SortedZones.ToList(), SortedVolumeMCs.Select(m => m.MCClass).ToList());
            NotifyVolumeSetsCountUpdated();
            return volumeSet;
        }

        public void AddVolumeSets(List<AssignVolumeSet> volumeSets)
        {
            foreach (AssignVolumeSet volumeSet in volumeSets)
            {
                volumeSet.Position = VolumeSets.Count;
                volumeSet.VolumeBin = this;
                PutBack(volumeSet);
                volumeSet.TripMatrix.UpdateZones(SortedZones.ToList(), SortedVolumeMCs.Select(m => m.MCClass).ToList());
            }
            NotifyVolumeSetsCountUpdated();
        }

        /// <summary>
        /// A copy of the volume set with its trip matrix, after the last set.
        /// </summary>
        public AssignVolumeSet CloneVolumeSet(AssignVolumeSet source, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption,
            enumSINewItemPlacementOptions placementOption, object idSeparatorOption)
        {
            AssignVolumeSet volumeSet = new AssignVolumeSet(RecordCopier.CloneVolumeSet(source.Entity, z => z));
            volumeSet.Name = Project.GetNewUniqueName(source.Name, VolumeSets.Select(v => v.Name));
            volumeSet.ID = Project.GetNewUniqueName(source.ID, VolumeSets.Select(v => v.ID));
            volumeSet.Position = VolumeSets.Any() ? VolumeSets.Max(v => v.Position) + 1 : 0;
            volumeSet.VolumeBin = this;
            NotifyVolumeSetsCountUpdated();
            return volumeSet;
        }

        /// <summary>
        /// Removes the volume sets; the demand scenarios of the schemes drop them.
        /// </summary>
        public void DeleteVolumeSets(List<AssignVolumeSet> volumeSets)
        {
            foreach (AssignVolumeSet volumeSet in volumeSets)
                DeleteVolumeSetTemp(volumeSet);
            int position = 0;
            foreach (AssignVolumeSet volumeSet in SortedVolumeSets)
                volumeSet.Position = position++;
            NotifyVolumeSetsCountUpdated();
            NotifyVolumeSetsUpdated();
        }

        /// <summary>
        /// Takes the volume set out of the group (and of the schemes' demand scenarios), leaving
        /// the positions of the others as they are.
        /// </summary>
        public void DeleteVolumeSetTemp(AssignVolumeSet volumeSet)
        {
            foreach (AssignScheme scheme in LinkedAssignSchemes)
                foreach (AssignSchemeDemandScenario scenario in scheme.SchemeDemandScenarios)
                    foreach (AssignSchemeVolumeSet schemeVolumeSet in scenario.SchemeVolumeSets.Where(s => s.VolumeSet == volumeSet).ToList())
                    {
                        schemeVolumeSet.DemandScenario = null;
                        TakenOut(volumeSet, () => schemeVolumeSet.DemandScenario = scenario);
                    }
            volumeSet.VolumeBin = null;
        }

        public void NotifyVolumeSetsCountUpdated()
        {
            SendPropertyChanged(nameof(VolumeSetsCount));
        }

        public void NotifyVolumeSetsUpdated()
        {
            SendPropertyChanged(nameof(SortedVolumeSets));
            SendPropertyChanged(nameof(SortedVolumeSetsCollection));
        }

        #endregion

        #region O-D selections

        /// <summary>
        /// The selection of every O-D pair of the group (made when missing).
        /// </summary>
        public AssignZoneODSelection AllZoneODSelection
        {
            get { return ODSelections.FirstOrDefault(s => s.IsDefaultAllZonesOD); }
        }

        public IEnumerable<AssignZoneODSelection> SortedODSelectionsWithAllZones
        {
            get { return ODSelections.OrderBy(s => s.IsDefaultAllZonesOD ? 0 : 1).ThenBy(s => s.Position).ToList(); }
        }

        public AssignZoneODSelection CreateDefaultAllODsSelection()
        {
            if (AllZoneODSelection != null)
                return AllZoneODSelection;
            AssignZoneODSelection selection = new AssignZoneODSelection { Name = "All O-D pairs", IsDefaultAllZonesOD = true, Position = 0 };
            selection.VolumeBin = this;
            SelectAllODs(selection);
            return selection;
        }

        /// <summary>
        /// Marks every O-D pair of the group's zones as selected in the selection.
        /// </summary>
        public void SelectAllODs(AssignZoneODSelection selection)
        {
            foreach (AssignZone origin in SortedZones)
                foreach (AssignZone destination in SortedZones)
                    selection.SetODIsSelected(origin, destination, true);
        }

        public void AddODSelection(IEnumerable<AssignZoneODSelection> selections)
        {
            foreach (AssignZoneODSelection selection in selections)
            {
                selection.Position = ODSelections.Count;
                selection.VolumeBin = this;
            }
            SendPropertyChanged(nameof(SortedODSelectionsWithAllZones));
        }

        public void DeleteODSelections(IEnumerable<AssignZoneODSelection> selections)
        {
            foreach (AssignZoneODSelection selection in selections.ToList())
                selection.VolumeBin = null;
            int position = 0;
            foreach (AssignZoneODSelection selection in SortedODSelectionsWithAllZones.Where(s => !s.IsDefaultAllZonesOD))
                selection.Position = ++position;
            SendPropertyChanged(nameof(SortedODSelectionsWithAllZones));
        }

        public void MoveODSelectionUp(AssignZoneODSelection selection)
        {
            Network.MoveInOrder(SortedODSelectionsWithAllZones.Where(s => !s.IsDefaultAllZonesOD).ToList(), selection, false, s => s.Position, (s, p) => s.Position = p + 1);
            SendPropertyChanged(nameof(SortedODSelectionsWithAllZones));
        }

        public void MoveODSelectionDown(AssignZoneODSelection selection)
        {
            Network.MoveInOrder(SortedODSelectionsWithAllZones.Where(s => !s.IsDefaultAllZonesOD).ToList(), selection, true, s => s.Position, (s, p) => s.Position = p + 1);
            SendPropertyChanged(nameof(SortedODSelectionsWithAllZones));
        }

        #endregion

        #region Schemes, versions and notifications

        /// <summary>
        /// The assignment schemes whose demand comes from this group: those of the project's
        /// networks linked to it, so the schemes of network copies (linked by their records) are
        /// among them and each is the one its network holds, with its network.
        /// </summary>
        public IEnumerable<AssignScheme> LinkedAssignSchemes
        {
            get
            {
                return VolumeBinFolder?.Project?.AllNetworks.SelectMany(n => n.AssignSchemeFolders).SelectMany(f => f.AssignSchemes)
                    .Where(s => s.VolumeBin == this).ToList() ?? AssignSchemes.ToList();
            }
        }

        public IEnumerable<AssignScheme> SortedLinkedAssignSchemes
        {
            get { return LinkedAssignSchemes.OrderBy(s => s.Name, StringComparer.CurrentCultureIgnoreCase).ToList(); }
        }

        public Version MinViableVersionL2_Version
        {
            get
            {
                Version version;
                return Version.TryParse(Modified_version, out version) ? version : new Version(0, 0);
            }
        }

        public bool IsInputDataCompatible
        {
            get { return MinViableVersionL2_Version <= typeof(AssignVolumeBin).Assembly.GetName().Version; }
        }

        public void CheckVersionCompatibilityForInput()
        {
            SendPropertyChanged(nameof(IsInputDataCompatible));
        }

        internal void InitialiseCreatedModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            string version = typeof(AssignVolumeBin).Assembly.GetName().Version.ToString();
            Created_date_string = now;
            Created_version = version;
            Modified_date_string = now;
            Modified_version = version;
        }

        public void UpdateModifiedInfo()
        {
            Modified_date_string = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            Modified_version = typeof(AssignVolumeBin).Assembly.GetName().Version.ToString();
        }

        public void NotifyChangesSubmitted(bool isModified)
        {
            if (isModified)
                UpdateModifiedInfo();
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        public string MinViableVersionL2
        {
            get { return MinViableVersionL2_Version.ToString(); }
        }
    }
}
