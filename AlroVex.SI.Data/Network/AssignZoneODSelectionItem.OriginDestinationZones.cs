using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignZoneODSelectionItem
    {
        private AssignZone _OriginZone;
        private AssignZone _DestinationZone;

        public AssignZone OriginZone
        {
            get
            {
                if (_OriginZone == null && Entity.OriginZone != null)
                    _OriginZone = AssignZoneODSelection?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.OriginZone);
                return _OriginZone;
            }
            set
            {
                _OriginZone = value;
                Entity.OriginZone = value?.Entity;
            }
        }

        public AssignZone DestinationZone
        {
            get
            {
                if (_DestinationZone == null && Entity.DestinationZone != null)
                    _DestinationZone = AssignZoneODSelection?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.DestinationZone);
                return _DestinationZone;
            }
            set
            {
                _DestinationZone = value;
                Entity.DestinationZone = value?.Entity;
            }
        }
    }
}
