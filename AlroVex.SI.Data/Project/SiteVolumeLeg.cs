using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A leg of a volume bin: its orientation and geometry, and its pedestrian crossings.
    /// </summary>
    public partial class SiteVolumeLeg : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeLeg>
    {
        public SiteVolumeLeg()
            : this(null)
        {
        }

        public SiteVolumeLeg(AlroVex.SI.Entities.ProjectDB.SiteVolumeLeg entity)
            : base(entity)
        {
        }

        public enumSILegOrientations Orientation { get => (enumSILegOrientations)Entity.Orientation; set => Set(Entity.Orientation, (int)value, v => Entity.Orientation = v, nameof(Orientation)); }
        public string Name { get => Entity.Name; set => Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        public int LegGeometry { get => Entity.LegGeometry; set => Set(Entity.LegGeometry, value, v => Entity.LegGeometry = v, nameof(LegGeometry)); }

        internal SiteVolumeBin _VolumeBin;

        public SiteVolumeBin VolumeBin
        {
            get { return _VolumeBin; }
        }

        /// <summary>
        /// The direction from the leg into the centre of the site, as a leg's angle counts.
        /// </summary>
        public double Angle
        {
            get { return Leg.InwardAngle(Orientation); }
        }

        public string OrientationName
        {
            get { return Leg.OrientationFullName(Orientation); }
        }

        public int LegNo
        {
            get { return VolumeBin == null ? 0 : VolumeBin.SortedVolumeLegs.ToList().IndexOf(this) + 1; }
        }

        public int LegObjID
        {
            get { return (int)Orientation; }
        }

        public int LegLanesNum
        {
            get { return LegGeometry; }
        }

        /// <summary>
        /// Not a leg but the diagonal crossing of the site, shown like a leg in the pedestrian grid.
        /// </summary>
        public bool IsForOverallCrossingLeg
        {
            get { return false; }
        }

        private SiteVolumeMovPed FindPed(int type, int stageNo)
        {
            return VolumeBin?.VolumeMovPeds.FirstOrDefault(m => m.Origin == Orientation && m.Type == type && (stageNo < 0 || m.StageNo == stageNo));
        }

        public SiteVolumeMovPed MovementPedFullCrossing => FindPed(Movement_ped.TypeFullCrossing, -1);

        public SiteVolumeMovPed MovementPedStage1 => FindPed(Movement_ped.TypeStaged, 0);

        public SiteVolumeMovPed MovementPedStage2 => FindPed(Movement_ped.TypeStaged, 1);

        public SiteVolumeMovPed MovementPedSlipLane => FindPed(Movement_ped.TypeSlipLane, -1);

        public IEnumerable<SiteVolumeMovPed> SortedPossibleVolPeds
        {
            get { return VolumeBin == null ? Enumerable.Empty<SiteVolumeMovPed>() : VolumeBin.CurrentVersionVolumeMovPeds.Where(m => m.Origin == Orientation && m.Type != Movement_ped.TypeDiagonal).ToList(); }
        }

        public IEnumerable<SiteVolumeMovPed> SortedPossibleExistingVolPeds
        {
            get { return SortedPossibleVolPeds.Where(m => m.Exists).ToList(); }
        }

        public IEnumerable<SiteVolumeMovVehOD> SortedPossibleVolVehODs
        {
            get { return VolumeBin == null ? Enumerable.Empty<SiteVolumeMovVehOD>() : VolumeBin.SortedPossibleMovVehODs.Where(m => m.Origin == Orientation).ToList(); }
        }

        public IEnumerable<SiteVolumeMovVehOD> SortedVisibleVolVehODs
        {
            get { return SortedPossibleVolVehODs.Where(m => m.Exists).ToList(); }
        }

        private SiteVolumeMovPed MainCrossing
        {
            get { return new[] { MovementPedFullCrossing, MovementPedStage1, MovementPedStage2 }.FirstOrDefault(m => m != null && m.Exists) ?? MovementPedFullCrossing; }
        }

        private IEnumerable<SiteVolumeMovPed> MainCrossings
        {
            get { return new[] { MovementPedFullCrossing, MovementPedStage1, MovementPedStage2 }.Where(m => m != null && m.Exists).DefaultIfEmpty(MovementPedFullCrossing).Where(m => m != null); }
        }

        public float PedMainCrossingVolume
        {
            get { return MainCrossing?.Volume ?? 0; }
            set { foreach (SiteVolumeMovPed m in MainCrossings) m.Volume = value; SendPropertyChanged(nameof(PedMainCrossingVolume)); }
        }

        public float PedMainCrossingPeakFlowFactor
        {
            get { return MainCrossing?.PeakFlowFactor ?? 0; }
            set { foreach (SiteVolumeMovPed m in MainCrossings) m.PeakFlowFactor = value; SendPropertyChanged(nameof(PedMainCrossingPeakFlowFactor)); }
        }

        public float PedMainCrossingFlowScale
        {
            get { return MainCrossing?.FlowScale ?? 0; }
            set { foreach (SiteVolumeMovPed m in MainCrossings) m.FlowScale = value; SendPropertyChanged(nameof(PedMainCrossingFlowScale)); }
        }

        public float PedMainCrossingGrowthRate
        {
            get { return MainCrossing?.GrowthRate ?? 0; }
            set { foreach (SiteVolumeMovPed m in MainCrossings) m.GrowthRate = value; SendPropertyChanged(nameof(PedMainCrossingGrowthRate)); }
        }

        public enumSIPedMovMainCrossingVolumeOptions PedMainCrossingVolumeOption { get => (enumSIPedMovMainCrossingVolumeOptions)Entity.PedMainCrossingVolumeOption; set => Set(Entity.PedMainCrossingVolumeOption, (int)value, v => Entity.PedMainCrossingVolumeOption = v, nameof(PedMainCrossingVolumeOption)); }

        /// <summary>
        /// The place of the leg in the volume grids (by its orientation).
        /// </summary>
        public int EditRow
        {
            get { return (int)Orientation; }
        }

        public int EditCol
        {
            get { return 0; }
        }
    }
}
