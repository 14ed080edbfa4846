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
        /// The flow of each movement class (by class code) assigned to this path; 0 for a class
        /// the path carries none of.
        /// </summary>
        public FlowsByClass VMCTotalAllRoutes
        {
            get
            {
                var flows = new Dictionary<int, float>();
                OutputAssignODRoutePerformance performance = OutputAssignODRoutePerformance;
                if (performance != null)
                {
                    foreach (OutputAssignODRoutePerformanceMC mc in performance.OutputAssignODRoutePerformanceMCs)
                        flows[mc.MC_class] = (flows.TryGetValue(mc.MC_class, out float f) ? f : 0f) + mc.Flow;
                }
                return new FlowsByClass(flows);
            }
        }

        /// <summary>
        /// Flows looked up by movement class code; a class with no entry reads 0.
        /// </summary>
        public sealed class FlowsByClass
        {
            private readonly IReadOnlyDictionary<int, float> _flows;

            internal FlowsByClass(IReadOnlyDictionary<int, float> flows)
            {
                _flows = flows;
            }

            public float this[int mcClass]
            {
                get { return _flows.TryGetValue(mcClass, out float f) ? f : 0f; }
            }
        }

        /// <summary>
        /// The path as a route: the network's route of a fixed path; for a path of its own, a
        /// route kept out of the network whose sites are the path's sites in order.
        /// </summary>
        public Route GetRoutePath()
        {
            if (Route != null)
                return Route;
            Network network = OutputAssignOD?.OutputAssignScheme?.AssignScheme?.Network;
            Route path = new Route { Name = Name, _Network = network };
            if (network == null || string.IsNullOrEmpty(Path))
                return path;
            int position = 0;
            foreach (string id in Path.Split(','))
            {
                NetworkSite site = network.NetworkSites.FirstOrDefault(s => s.NetworkSite_id.ToString() == id.Trim());
                if (site == null)
                    continue;
                RouteNwSite routeNwSite = new RouteNwSite { Position = position++, _NetworkSite = site };
                path.AddRouteNwSite(routeNwSite);
            }
            return path;
        }

        public string RouteID_ForReports
        {
            get { return Route != null ? Route.RouteID : Name; }
        }
    }
}
