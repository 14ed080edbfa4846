using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A site that a route passes: the route enters it by the leg of Origin and leaves it by
    /// the leg of Destination.
    /// </summary>
    public partial class RouteNwSite
    {
        internal NetworkSite _NetworkSite;

        public NetworkSite NetworkSite
        {
            get
            {
                if (_NetworkSite == null && Entity.NetworkSite != null)
                    _NetworkSite = Route?.Network?.NetworkSites.FirstOrDefault(s => s.Entity == Entity.NetworkSite);
                return _NetworkSite;
            }
            set
            {
                if (_NetworkSite == value)
                    return;
                SendPropertyChanging();
                if (_NetworkSite != null)
                {
                    _NetworkSite.RouteNwSites.Remove(this);
                    _NetworkSite.Entity.RouteNwSites.Remove(Entity);
                }
                _NetworkSite = value;
                Entity.NetworkSite = value?.Entity;
                if (value != null)
                {
                    value.RouteNwSites.Add(this);
                    if (!value.Entity.RouteNwSites.Contains(Entity))
                        value.Entity.RouteNwSites.Add(Entity);
                }
                SendPropertyChanged(nameof(NetworkSite));
            }
        }

        public int Network_siteid
        {
            get { return NetworkSite == null ? 0 : NetworkSite.Network_siteid; }
        }

        /// <summary>
        /// The place of the site along the route.
        /// </summary>
        public int Rank
        {
            get { return Position; }
        }

        /// <summary>
        /// The leg by which the route enters the site.
        /// </summary>
        public NetworkLeg Approach
        {
            get { return NetworkSite?.NetworkLegs.FirstOrDefault(l => l.Leg != null && (int)l.Orientation == Entity.Origin); }
        }

        /// <summary>
        /// The leg by which the route leaves the site.
        /// </summary>
        public NetworkLeg Exit
        {
            get { return NetworkSite?.NetworkLegs.FirstOrDefault(l => l.Leg != null && (int)l.Orientation == Entity.Destination); }
        }

        /// <summary>
        /// The movement of the site that the route makes.
        /// </summary>
        private Movement_vehicle_od Movement
        {
            get
            {
                return NetworkSite?.Site?.Movement_vehicle_ods.FirstOrDefault(m => (int)m.Origin == Entity.Origin && (int)m.Destination == Entity.Destination);
            }
        }

        /// <summary>
        /// The turn the route makes at the site (seen from its approach).
        /// </summary>
        public enumSILocalTurns LocalDestination
        {
            get
            {
                Movement_vehicle_od movement = Movement;
                return movement == null ? enumSILocalTurns.NotDefined : movement.LocalDestination;
            }
        }

        public string TurnName
        {
            get { return Movement == null ? string.Empty : Movement.ODMovName; }
        }

        /// <summary>
        /// True when the route's movement of the class exists at the site (with onlyWithVolume,
        /// also carries a volume).
        /// </summary>
        internal bool MovementClassExists(int mcClass, bool onlyWithVolume)
        {
            Movement_vehicle_od movement = Movement;
            if (movement == null)
                return false;
            return movement.Movement_vehicle_od_mcs.Any(m => m.Movement_class != null && m.Movement_class.MC_class == mcClass && m.Exists && (!onlyWithVolume || m.Volume > 0));
        }

        /// <summary>
        /// True when the route's movement of the class runs uncontrolled (continuous) through the
        /// site, by the site's latest outputs.
        /// </summary>
        public bool IsRouteSiteODMCContinuous(int MCClass)
        {
            return IsRouteSiteODMCContinuous(MCClass, null);
        }

        /// <summary>
        /// As IsRouteSiteODMCContinuous(MCClass), by the given outputs of the site (an assignment
        /// scheme's); null takes the site's latest outputs.
        /// </summary>
        public bool IsRouteSiteODMCContinuous(int MCClass, Outputset outputset)
        {
            Output_movement_vehicle_od output = (outputset ?? NetworkSite?.SiteOutputset)?.Output_movement_vehicle_ods
                .FirstOrDefault(o => o.Entity.Origin == Entity.Origin && o.Entity.Destination == Entity.Destination);
            Output_movement_vehicle_od_mc outputMC = output?.Output_movement_vehicle_od_mcs.FirstOrDefault(m => m.MC_class == MCClass);
            return outputMC != null && outputMC.Has_continuous_control;
        }

        public Site site
        {
            get { return NetworkSite?.Site; }
        }
    }
}
