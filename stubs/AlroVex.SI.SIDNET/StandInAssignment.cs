// Stand-in for the trip assignment of the network analysis engine: a plain all-or-nothing
// assignment, not the program's. The trips of each O-D pair of the scheme's demand (the trip
// matrix of the analysed demand scenario) go whole onto the first valid route of the network from
// the origin zone to the destination zone; the sites are then worked out with the assigned flows.
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.SIDNET
{
    internal class StandInAssignment
    {
        private readonly NetworkEngine _engine;
        private readonly Network _network;
        private readonly AssignScheme _scheme;

        internal StandInAssignment(NetworkEngine engine, Network network, AssignScheme scheme)
        {
            _engine = engine;
            _network = network;
            _scheme = scheme;
        }

        internal void Run()
        {
            _network.RemoveSchemeOutputs(_scheme);
            AssignTripMatrix matrix = _scheme.SelectedSchemeDemandScenario?.FirstSchemeVolumeSet?.VolumeSet?.TripMatrix;
            OutputAssignScheme output = new OutputAssignScheme
            {
                GeneratedByVersion = NetworkEngine.Version,
                ProcessingTimestampString = NetworkEngine.Now,
                Number_iterations = 1,
                UE_iterations = 1,
            };
            output.AssignScheme = _scheme;

            Dictionary<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> assigned =
                new Dictionary<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>>();
            List<Route> routes = _network.SortedRoutes.Where(r => r.IsValidAssignRoute).ToList();
            if (matrix != null)
            {
                foreach (AssignTripMatrixZoneOD od in matrix.SortedZoneODs)
                {
                    List<AssignTripMatrixZoneODMC> volumes = od.CurrentVersionMatrixZoneODMCs.Where(m => m.Volume > 0).ToList();
                    if (!volumes.Any())
                        continue;
                    AssignSchemeZone origin = _scheme.SchemeZones.FirstOrDefault(z => z.Zone == od.OriginZone);
                    AssignSchemeZone destination = _scheme.SchemeZones.FirstOrDefault(z => z.Zone == od.DestinationZone);
                    if (origin == null || destination == null)
                        continue;
                    Route route = routes.FirstOrDefault(r => r.OriginSchemeZone == origin && r.DestinationSchemeZone == destination);
                    WriteOD(output, origin, destination, route, volumes);
                    if (route == null)
                    {
                        _engine.Warn(string.Format("No route from zone {0} to zone {1}.", od.OriginZone.ID, od.DestinationZone.ID));
                        continue;
                    }
                    foreach (RouteNwSite routeSite in route.SortedRouteNwSites.Where(r => r.NetworkSite?.Site != null))
                    {
                        Movement_vehicle_od movement = routeSite.NetworkSite.Site.Movement_vehicle_ods
                            .FirstOrDefault(m => m.Origin == routeSite.Origin && m.Destination == routeSite.Destination);
                        if (movement == null)
                            continue;
                        Dictionary<Movement_vehicle_od, Dictionary<int, double>> siteFlows;
                        if (!assigned.TryGetValue(routeSite.NetworkSite, out siteFlows))
                            assigned[routeSite.NetworkSite] = siteFlows = new Dictionary<Movement_vehicle_od, Dictionary<int, double>>();
                        Dictionary<int, double> classFlows;
                        if (!siteFlows.TryGetValue(movement, out classFlows))
                            siteFlows[movement] = classFlows = new Dictionary<int, double>();
                        foreach (AssignTripMatrixZoneODMC volume in volumes)
                        {
                            double current;
                            classFlows.TryGetValue(volume.MCClass, out current);
                            classFlows[volume.MCClass] = current + volume.Volume;
                        }
                    }
                }
            }

            Dictionary<NetworkSite, Outputset> outputsets = _engine.WriteSiteOutputs(_network, _scheme,
                ns => assigned.TryGetValue(ns, out var flows) ? flows : new Dictionary<Movement_vehicle_od, Dictionary<int, double>>());
            _engine.WriteNetworkOutput(_network, null, _scheme, false, outputsets);
            foreach (OutputAssignOD od in output.OutputAssignODs)
            {
                Route route = od.OutputAssignODRoutes.Select(r => r.Route).FirstOrDefault(r => r != null);
                if (route == null)
                    continue;
                NetworkOutput routeOutput = _engine.WriteRouteOutput(route, _scheme, outputsets);
                Output_route_movement_based_vehicle travel = routeOutput.OutputRouteMovementBasedVehicle;
                OutputAssignODPerformance performance = od.OutputAssignODPerformance;
                performance.Travel_time_average = travel.TravelTimeAverage;
                performance.Travel_distance_average = travel.TravelDistanceAverage;
                performance.Delay_control_average = travel.TravelDelayAverage;
                performance.Travel_speed = travel.TravelSpeed;
            }
        }

        private static void WriteOD(OutputAssignScheme output, AssignSchemeZone origin, AssignSchemeZone destination, Route route,
            List<AssignTripMatrixZoneODMC> volumes)
        {
            float flow = (float)volumes.Sum(v => v.Volume);
            OutputAssignOD od = new OutputAssignOD
            {
                Origin_Zone_Number = origin.Number,
                Destination_Zone_Number = destination.Number,
                Calc_exists = route != null,
            };
            od.OutputAssignScheme = output;
            OutputAssignODPerformance performance = new OutputAssignODPerformance
            {
                Flow_total = route == null ? 0 : flow,
                Flow_total_assigned = route == null ? 0 : flow,
                Number_routes = route == null ? 0 : 1,
            };
            performance.OutputAssignOD = od;
            foreach (AssignTripMatrixZoneODMC volume in volumes)
            {
                OutputAssignODPerformanceMC performanceMC = new OutputAssignODPerformanceMC
                {
                    MC_class = volume.MCClass,
                    Flow = route == null ? 0 : (float)volume.Volume,
                    Flow_assigned = route == null ? 0 : (float)volume.Volume,
                    Number_routes = route == null ? 0 : 1,
                };
                performanceMC.OutputAssignODPerformance = performance;
            }
            if (route != null)
            {
                OutputAssignODRoute path = new OutputAssignODRoute { Name = route.Name };
                path.Entity.Route = route.Entity;
                path.OutputAssignOD = od;
                new OutputAssignODRoutePerformance { Flow_total = flow, Flow_total_assigned = flow }.OutputAssignODRoute = path;
            }
        }
    }
}
