using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneOD
    {
        private AssignZone _OriginZone;
        private AssignZone _DestinationZone;

        public AssignZone OriginZone
        {
            get
            {
                if (_OriginZone == null && Entity.OriginZone != null)
                    _OriginZone = TripMatrix?.VolumeSet?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.OriginZone);
                return _OriginZone;
            }
            set
            {
                if (_OriginZone == value)
                    return;
                SendPropertyChanging();
                _OriginZone = value;
                Entity.OriginZone = value?.Entity;
                SendPropertyChanged(nameof(OriginZone));
            }
        }

        public AssignZone DestinationZone
        {
            get
            {
                if (_DestinationZone == null && Entity.DestinationZone != null)
                    _DestinationZone = TripMatrix?.VolumeSet?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.DestinationZone);
                return _DestinationZone;
            }
            set
            {
                if (_DestinationZone == value)
                    return;
                SendPropertyChanging();
                _DestinationZone = value;
                Entity.DestinationZone = value?.Entity;
                SendPropertyChanged(nameof(DestinationZone));
            }
        }

        /// <summary>
        /// The class volumes of the cell, for the classes of the zone group.
        /// </summary>
        public IEnumerable<AssignTripMatrixZoneODMC> CurrentVersionMatrixZoneODMCs
        {
            get
            {
                AssignVolumeBin bin = TripMatrix?.VolumeSet?.VolumeBin;
                if (bin == null)
                    return MatrixZoneODMCs.OrderBy(m => m.MCClass).ToList();
                HashSet<int> classes = new HashSet<int>(bin.VolumeMCs.Select(m => m.MCClass));
                return MatrixZoneODMCs.Where(m => classes.Contains(m.MCClass)).OrderBy(m => m.MCClass).ToList();
            }
        }

        public IEnumerable<AssignTripMatrixZoneODMC> SortedMatrixZoneODMCs
        {
            get { return CurrentVersionMatrixZoneODMCs; }
        }
    }
}
