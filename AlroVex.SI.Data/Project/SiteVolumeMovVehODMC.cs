using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The volume and volume factors of one movement class for a vehicle movement of a volume bin.
    /// </summary>
    public partial class SiteVolumeMovVehODMC : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeMovVehODMC>
    {
        public SiteVolumeMovVehODMC()
            : this(null)
        {
        }

        public SiteVolumeMovVehODMC(AlroVex.SI.Entities.ProjectDB.SiteVolumeMovVehODMC entity)
            : base(entity)
        {
        }

        public int MCClass { get => Entity.MCClass; set => Set(Entity.MCClass, value, v => Entity.MCClass = v, nameof(MCClass)); }
        public double Volume { get => Entity.Volume; set => Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        public float PeakFlowFactor { get => Entity.PeakFlowFactor; set => Set(Entity.PeakFlowFactor, value, v => Entity.PeakFlowFactor = v, nameof(PeakFlowFactor)); }
        public float FlowScale { get => Entity.FlowScale; set => Set(Entity.FlowScale, value, v => Entity.FlowScale = v, nameof(FlowScale)); }
        public float GrowthRate { get => Entity.GrowthRate; set => Set(Entity.GrowthRate, value, v => Entity.GrowthRate = v, nameof(GrowthRate)); }
        public float Occupancy { get => Entity.Occupancy; set => Set(Entity.Occupancy, value, v => Entity.Occupancy = v, nameof(Occupancy)); }

        internal SiteVolumeMovVehOD _VolumeMovVehOD;

        public SiteVolumeMovVehOD VolumeMovVehOD
        {
            get { return _VolumeMovVehOD; }
        }

        public int Mcid => MCClass;

        public int OriginLegNumber
        {
            get { return VolumeMovVehOD?.OriginLegNumber ?? 0; }
        }

        /// <summary>
        /// The class's volume in vehicles under every volume data method, as the separate form
        /// enters it (and the calculator works it out); under the separate form the movement's
        /// total is the sum of its classes again, under a total form the light vehicles are the
        /// remainder.
        /// </summary>
        public double VolumeForSeparate
        {
            get { return Volume; }
            set
            {
                Volume = value;
                if (VolumeMovVehOD?.VolumeBin?.VolumeDataMethod == enumSIVolumeDataMethods.Volume)
                    VolumeMovVehOD.CalculateTotalVolume();
                else
                    VolumeMovVehOD?.CalculateLightVehicles();
            }
        }

        /// <summary>
        /// The class volume in vehicles as the total and vehicles form enters it: the light
        /// vehicles take the remainder of the movement's total (a set in the separate form, given
        /// it by Quick Input, takes it as the separate form does).
        /// </summary>
        public double VolumeForTotalVeh
        {
            get { return Volume; }
            set { VolumeForSeparate = value; }
        }

        /// <summary>
        /// The class's share (%) of the movement's total, as the percentage form enters it: the
        /// class gets that share of the total in vehicles, and the light vehicles the remainder.
        /// </summary>
        public double VolumeForPercentage
        {
            get
            {
                double total = VolumeMovVehOD?.Total_volume ?? 0;
                return total == 0 ? 0 : 100.0 * Volume / total;
            }
            set
            {
                VolumeForSeparate = (VolumeMovVehOD?.Total_volume ?? 0) * value / 100.0;
            }
        }

        /// <summary>
        /// The name of the record's class in the bin.
        /// </summary>
        public string MovementClassName
        {
            get { return VolumeMovVehOD?.VolumeBin?.VolumeMCs.FirstOrDefault(m => m.MCClass == MCClass)?.Name; }
        }

        /// <summary>
        /// The cell of the volume grids: the row of the origin leg and the column of the
        /// destination.
        /// </summary>
        public int EditRow
        {
            get { return (int)VolumeMovVehOD.Origin; }
        }

        public int EditCol
        {
            get { return (int)VolumeMovVehOD.Destination; }
        }
    }
}
