using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZone
    {
        private AssignZone _Zone;

        public AssignZone Zone
        {
            get
            {
                if (_Zone == null && Entity.Zone != null)
                    _Zone = TripMatrix?.VolumeSet?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.Zone);
                return _Zone;
            }
            set
            {
                if (_Zone == value)
                    return;
                SendPropertyChanging();
                _Zone = value;
                Entity.Zone = value?.Entity;
                SendPropertyChanged(nameof(Zone));
            }
        }

        public System.Collections.Generic.IEnumerable<AssignTripMatrixZoneMC> CurrentVersionMatrixZoneMCs
        {
            get { return ZoneMCs.OrderBy(m => m.MCClass).ToList(); }
        }

        public System.Collections.Generic.IEnumerable<AssignTripMatrixZoneMC> SortedMatrixZoneMCs
        {
            get { return CurrentVersionMatrixZoneMCs; }
        }
    }
}
