using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A zone of the zone group placed in the scheme's network: at a site (an internal zone) or
    /// joined to legs of the network's sites by its connections.
    /// </summary>
    public partial class AssignSchemeZone
    {
        private AssignZone _Zone;
        private NetworkSite _NetworkSite;

        public AssignZone Zone
        {
            get
            {
                if (_Zone == null && Entity.Zone != null)
                    _Zone = AssignScheme?.VolumeBin?.Zones.FirstOrDefault(z => z.Entity == Entity.Zone);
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

        /// <summary>
        /// The site where the zone lies, for a zone inside a site.
        /// </summary>
        public NetworkSite NetworkSite
        {
            get
            {
                if (_NetworkSite == null && Entity.NetworkSite != null)
                    _NetworkSite = AssignScheme?.Network?.NetworkSites.FirstOrDefault(s => s.Entity == Entity.NetworkSite);
                return _NetworkSite;
            }
            set
            {
                if (_NetworkSite == value)
                    return;
                SendPropertyChanging();
                _NetworkSite = value;
                Entity.NetworkSite = value?.Entity;
                SendPropertyChanged(nameof(NetworkSite));
            }
        }

        /// <summary>
        /// True when the zone takes part in the assignment: it lies at a site or is joined to a
        /// leg of the network.
        /// </summary>
        public bool IsInAssignNetwork
        {
            get { return NetworkSite != null || ZoneConnections.Any(); }
        }

        /// <summary>
        /// The ID of the zone as the movements of the network name it.
        /// </summary>
        public string MovementZoneId
        {
            get { return Zone?.ID; }
        }
    }
}
