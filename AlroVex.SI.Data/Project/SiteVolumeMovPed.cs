using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A pedestrian movement of a volume bin with its volume and volume factors.
    /// </summary>
    public partial class SiteVolumeMovPed : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeMovPed>
    {
        public SiteVolumeMovPed()
            : this(null)
        {
        }

        public SiteVolumeMovPed(AlroVex.SI.Entities.ProjectDB.SiteVolumeMovPed entity)
            : base(entity)
        {
        }

        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public int Type { get => Entity.Type; set => Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
        public int StageNo { get => Entity.StageNo; set => Set(Entity.StageNo, value, v => Entity.StageNo = v, nameof(StageNo)); }
        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public float Volume { get => Entity.Volume; set => Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        public float PeakFlowFactor { get => Entity.PeakFlowFactor; set => Set(Entity.PeakFlowFactor, value, v => Entity.PeakFlowFactor = v, nameof(PeakFlowFactor)); }
        public float FlowScale { get => Entity.FlowScale; set => Set(Entity.FlowScale, value, v => Entity.FlowScale = v, nameof(FlowScale)); }
        public float GrowthRate { get => Entity.GrowthRate; set => Set(Entity.GrowthRate, value, v => Entity.GrowthRate = v, nameof(GrowthRate)); }

        /// <summary>
        /// True for the diagonal crossing.
        /// </summary>
        public bool IsDiagonal
        {
            get { return Type == Movement_ped.TypeDiagonal; }
        }

        internal SiteVolumeBin _VolumeBin;

        public SiteVolumeBin VolumeBin
        {
            get { return _VolumeBin; }
        }

        /// <summary>
        /// The diagonal crossing as the set's pedestrian dialog's grid lists a leg's crossings (its
        /// SortedPossibleVolPeds), for when the diagonal is the one shown (CurrentLegForPed).
        /// </summary>
        public IEnumerable<SiteVolumeMovPed> SortedPossibleVolPeds
        {
            get { return new List<SiteVolumeMovPed> { this }; }
        }

        public SiteVolumeLeg SiteVolumeLeg
        {
            get { return VolumeBin?.VolumeLegs.FirstOrDefault(l => l.Orientation == Origin); }
        }

        public float Peak_flow_factor => PeakFlowFactor;

        public float Flow_scale => FlowScale;

        public float Growth_rate => GrowthRate;
    }
}
