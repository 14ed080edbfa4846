using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A vehicle movement of a volume bin, with its volume by movement class.
    /// </summary>
    public partial class SiteVolumeMovVehOD : EntityWrapper<AlroVex.SI.Entities.ProjectDB.SiteVolumeMovVehOD>
    {
        public SiteVolumeMovVehOD()
            : this(null)
        {
        }

        public SiteVolumeMovVehOD(AlroVex.SI.Entities.ProjectDB.SiteVolumeMovVehOD entity)
            : base(entity)
        {
        }

        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public enumSILegOrientations Destination { get => (enumSILegOrientations)Entity.Destination; set => Set(Entity.Destination, (int)value, v => Entity.Destination = v, nameof(Destination)); }
        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public double Total_volume { get => Entity.Total_volume; set => Set(Entity.Total_volume, value, v => Entity.Total_volume = v, nameof(Total_volume)); }

        internal SiteVolumeBin _VolumeBin;

        public SiteVolumeBin VolumeBin
        {
            get { return _VolumeBin; }
        }

        private HashSet<SiteVolumeMovVehODMC> _SiteVolumeMovVehODMCs;

        public HashSet<SiteVolumeMovVehODMC> SiteVolumeMovVehODMCs
        {
            get { return LoadChildren(ref _SiteVolumeMovVehODMCs, Entity.SiteVolumeMovVehODMCs, e => new SiteVolumeMovVehODMC(e) { _VolumeMovVehOD = this }); }
        }

        internal void AddVolumeMovVehODMC(SiteVolumeMovVehODMC mc)
        {
            mc._VolumeMovVehOD = this;
            AddChild(SiteVolumeMovVehODMCs, Entity.SiteVolumeMovVehODMCs, mc, mc.Entity);
        }

        public IEnumerable<SiteVolumeMovVehODMC> SortedMovVehODMCs
        {
            get { return SiteVolumeMovVehODMCs.OrderBy(m => m.MCClass).ToList(); }
        }

        public IEnumerable<SiteVolumeMovVehODMC> CurrentVersionVolumeMovVehODMCs
        {
            get { return SiteVolumeMovVehODMCs.Where(m => SIProjectDB.IsCurrentVersionMC(m.MCClass)).OrderBy(m => m.MCClass).ToList(); }
        }

        /// <summary>
        /// The class records of the included classes of the bin.
        /// </summary>
        public IEnumerable<SiteVolumeMovVehODMC> ExistingMovVehODMCs
        {
            get
            {
                var included = new HashSet<int>(VolumeBin?.IncludedMovementClasses.Select(m => m.MCClass) ?? Enumerable.Empty<int>());
                return CurrentVersionVolumeMovVehODMCs.Where(m => included.Contains(m.MCClass)).ToList();
            }
        }

        public void CalculateTotalVolume()
        {
            Total_volume = ExistingMovVehODMCs.Sum(m => m.Volume);
        }

        /// <summary>
        /// The volume of the movement in the bin: the sum of its included classes' volumes (under
        /// every volume data method), as the site's movement gives its own. Given, the light
        /// vehicles take the remainder, as under the total and vehicles form.
        /// </summary>
        public double VolumeTotalForSeparate
        {
            get { return ExistingMovVehODMCs.Sum(m => m.Volume); }
            set { VolumeTotalForTotalVeh = value; }
        }

        /// <summary>
        /// The movement's total in vehicles as the total and vehicles form enters it: the light
        /// vehicles take the remainder after the other classes.
        /// </summary>
        public double VolumeTotalForTotalVeh
        {
            get { return Total_volume; }
            set { Total_volume = value; CalculateLightVehicles(); }
        }

        /// <summary>
        /// The movement's total in vehicles as the percentage form enters it: the other classes
        /// keep their shares of it, and the light vehicles take the remainder.
        /// </summary>
        public double VolumeTotalForPercentage
        {
            get { return Total_volume; }
            set
            {
                double previous = Total_volume;
                foreach (SiteVolumeMovVehODMC mc in ExistingMovVehODMCs.Where(m => m.MCClass != Movement_class.LV))
                    mc.Volume = previous == 0 ? 0 : mc.Volume * value / previous;
                VolumeTotalForTotalVeh = value;
            }
        }

        /// <summary>
        /// The light vehicles are the remainder of the total after the other classes (the
        /// percentage and total and vehicles forms).
        /// </summary>
        public void CalculateLightVehicles()
        {
            SiteVolumeMovVehODMC lightVehicles = ExistingMovVehODMCs.FirstOrDefault(m => m.MCClass == Movement_class.LV);
            if (lightVehicles != null)
                lightVehicles.Volume = Total_volume - ExistingMovVehODMCs.Where(m => m != lightVehicles).Sum(m => m.Volume);
        }

        public SiteVolumeLeg VolumeLeg
        {
            get { return VolumeBin?.VolumeLegs.FirstOrDefault(l => l.Orientation == Origin); }
        }

        private SiteVolumeLeg DestinationLeg
        {
            get { return VolumeBin?.VolumeLegs.FirstOrDefault(l => l.Orientation == Destination); }
        }

        public int OriginLegNumber
        {
            get { return VolumeLeg?.LegNo ?? 0; }
        }

        /// <summary>
        /// Possible when the origin leg has an approach and the destination leg an exit.
        /// </summary>
        public bool IsPossible
        {
            get
            {
                int origin = VolumeLeg?.LegGeometry ?? 0, destination = DestinationLeg?.LegGeometry ?? 0;
                return (origin == (int)enumEditLegGeometry.EditTwoWayLeg || origin == (int)enumEditLegGeometry.EditOneWayApproachLeg)
                    && (destination == (int)enumEditLegGeometry.EditTwoWayLeg || destination == (int)enumEditLegGeometry.EditOneWayExitLeg);
            }
        }

        public int LocalDestinationForSorting
        {
            get
            {
                int turn = Movement_vehicle_od.CovertODToLocalTurn((int)Origin, (int)Destination);
                return turn == 0 && VolumeBin != null && VolumeBin.DriveOnLeft ? 8 : turn;
            }
        }

        /// <summary>
        /// The cell of the volume grids: the row of the origin leg and the column of the
        /// destination.
        /// </summary>
        public int EditRow
        {
            get { return (int)Origin; }
        }

        public int EditCol
        {
            get { return (int)Destination; }
        }
    }
}
