using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A path between an O-D pair of zones found by the assignment: a route of the network (a
    /// fixed path) or a path of its own, kept as the list of its site IDs.
    /// </summary>
    public partial class OutputAssignODRoute
    {
        public Route Route
        {
            get
            {
                if (Entity.Route == null)
                    return null;
                return OutputAssignOD?.OutputAssignScheme?.AssignScheme?.Network?.Routes.FirstOrDefault(r => r.Entity == Entity.Route);
            }
        }

        public OutputAssignODRoutePerformance OutputAssignODRoutePerformance
        {
            get { return OutputAssignODRoutePerformances.FirstOrDefault(); }
        }

        /// <summary>
        /// The network sites of the path in order.
        /// </summary>
        public List<NetworkSite> GetRoutePath()
        {
            if (Route != null)
                return Route.SortedRouteNwSites.Select(r => r.NetworkSite).ToList();
            Network network = OutputAssignOD?.OutputAssignScheme?.AssignScheme?.Network;
            if (network == null || string.IsNullOrEmpty(Path))
                return new List<NetworkSite>();
            return Path.Split(',').Select(id => network.NetworkSites.FirstOrDefault(s => s.NetworkSite_id.ToString() == id.Trim()))
                .Where(s => s != null).ToList();
        }

        public string RouteID_ForReports
        {
            get { return Route != null ? Route.RouteID : Name; }
        }
    }
}
