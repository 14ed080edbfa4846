// Stand-in for the network analysis engine: it does not run the program's network model. It
// writes the outputs of a network (each site's movements, legs and totals, and the network
// totals of all vehicles, of each class, of persons at one person a vehicle and of pedestrians
// crossing at 1.2 m/s), of its routes (each with a record of the route in the outputs of each
// site whose signals run its movement), of a network by its routes and of an assignment scheme,
// worked out by the plain site model of StandInSiteModel from the volumes of the network's own
// input (or, for a scheme, from the trips it assigns to the network's routes). The coordinated
// sites run at the network's user-given cycle (option 2), or under its practical, optimum and
// optimum maximum green options (0, 1, 4) at the longest any of them needs within the network's
// limits (the site that needs it the critical one); the other signalised sites of a group at the
// longest any of the group's needs. Under the network's demand and
// sensitivity analysis StandInDemandAnalysis writes its runs and the selected step, and the run
// sets each site's Analysis_method_flag to 3 (its runs are the network's), else to 0.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.SIDNET
{
    public class NetworkEngine
    {
        public event AsyncCompletedEventHandler NetworkProcessingWarning;
        public event AsyncCompletedEventHandler NetworkProcessingComplete;

        /// <summary>
        /// Processes the network: replaces its outputs (and those of its scheme, when it has one
        /// with demand) with new ones.
        /// </summary>
        public void Process(Network network)
        {
            Run(() =>
            {
                network.RemoveOutput(false, false);
                // Under its demand and sensitivity analysis the network's outputs are those of its selected step.
                Dictionary<NetworkSite, Outputset> outputsets = StandInDemandAnalysis.WriteNetwork(this, network);
                // The run is its sites' most recent analysis; under an analysis their runs are the network's (3).
                foreach (KeyValuePair<NetworkSite, Outputset> site in outputsets)
                    site.Key.Site.Analysis_method_flag = site.Value.Analysis_method != 0 ? 3 : 0;
                foreach (Route route in network.SortedRoutes)
                {
                    route.RemoveOutput();
                    WriteRouteOutput(route, null, outputsets);
                }
                AssignScheme scheme = network.AssignScheme;
                if (scheme != null && scheme.VolumeBin != null)
                    new StandInAssignment(this, network, scheme).Run();
            });
        }

        /// <summary>
        /// Processes the network by its routes (the multi-route summary).
        /// </summary>
        public void ProcessNetworkByRoutes(Network network, bool includeRoutes, AssignScheme scheme)
        {
            Run(() =>
            {
                if (scheme == null)
                    network.RemoveMultiRoutesOutput(false);
                Dictionary<NetworkSite, Outputset> outputsets = SiteOutputsOf(network, scheme);
                if (!outputsets.Any())
                    outputsets = WriteSiteOutputs(network, scheme, StandInSiteModel.InputFlows);
                WriteNetworkOutput(network, null, scheme, true, outputsets);
                if (includeRoutes)
                {
                    foreach (Route route in network.SortedRoutes.Where(r => r.IsIncludedInMultiRoutesSummary))
                        WriteRouteOutput(route, scheme, outputsets);
                }
            });
        }

        /// <summary>
        /// Processes the route: its travel along the sites it passes.
        /// </summary>
        public void Process(Route route, AssignScheme scheme)
        {
            Run(() =>
            {
                if (scheme == null)
                    route.RemoveOutput();
                Dictionary<NetworkSite, Outputset> outputsets = SiteOutputsOf(route.Network, scheme);
                if (!outputsets.Any())
                    outputsets = WriteSiteOutputs(route.Network, scheme, StandInSiteModel.InputFlows);
                WriteRouteOutput(route, scheme, outputsets);
            });
        }

        private void Run(Action work)
        {
            Exception error = null;
            try
            {
                work();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            NetworkProcessingComplete?.Invoke(this, new AsyncCompletedEventArgs(error, false, null));
        }

        internal void Warn(string message)
        {
            NetworkProcessingWarning?.Invoke(this, new AsyncCompletedEventArgs(null, false, message));
        }

        internal static string Now
        {
            get { return DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture); }
        }

        internal static string Version
        {
            get { return typeof(NetworkEngine).Assembly.GetName().Version.ToString(); }
        }

        private static Dictionary<NetworkSite, Outputset> SiteOutputsOf(Network network, AssignScheme scheme)
        {
            Dictionary<NetworkSite, Outputset> outputsets = new Dictionary<NetworkSite, Outputset>();
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                Outputset outputset = scheme == null ? networkSite.SiteOutputset : scheme.GetNetworkSiteOutputset(networkSite);
                if (outputset != null)
                    outputsets[networkSite] = outputset;
            }
            return outputsets;
        }

        /// <summary>
        /// Writes the outputs of each site of the network, from the flows given for its movements
        /// (with the saturation flow scaled by capacityScale).
        /// </summary>
        internal Dictionary<NetworkSite, Outputset> WriteSiteOutputs(Network network, AssignScheme scheme, Func<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> flows, float capacityScale = 1f)
        {
            Dictionary<NetworkSite, Outputset> outputsets = new Dictionary<NetworkSite, Outputset>();
            foreach (NetworkSite networkSite in network.SortedNetworkSites.Where(ns => ns.Site != null))
            {
                Outputset outputset = new Outputset
                {
                    GeneratedByVersion = Version,
                    GeneratedTime_string = Now,
                    Analysis_method = 0,
                };
                outputset.Site = networkSite.Site;
                outputset.Entity.AssignScheme = scheme?.Entity;
                network.AddOutputset(outputset);
                if (!WriteSite(network, networkSite, outputset, flows, capacityScale))
                    Warn(string.Format("Site {0}: no movement has a volume.", networkSite.Name));
                outputsets[networkSite] = outputset;
            }
            return outputsets;
        }

        /// <summary>
        /// Writes the outputs of a site of the network into the outputset from the flows of its
        /// movements (with the saturation flow scaled by capacityScale) at the cycle the network
        /// gives it; false when none has a flow.
        /// </summary>
        internal static bool WriteSite(Network network, NetworkSite networkSite, Outputset outputset, Func<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> flows, float capacityScale)
        {
            bool written = StandInSiteModel.Write(networkSite, outputset, flows(networkSite), capacityScale, Cycle(network, networkSite, flows, out NetworkSite critical), flows);
            // The coordinated site whose own need gives the common cycle is the network's critical
            // one; under option 4 a coordinated site's maximum green percent (under its sequence's
            // option 4) is kept within the network's range.
            Output_sequence sequence = outputset.CurrentOutputSequence;
            if (sequence != null && critical == networkSite)
                sequence.Critical_in_network = 1;
            if (sequence != null && networkSite.IsEffectiveCoordinated && network.Cycle_time_option == 4 && sequence.Cycle_time_option == 4)
                sequence.Max_green_percent = Within(sequence.Max_green_percent, network.Optimum_max_green_percent_lower, network.Optimum_max_green_percent_upper, network.Optimum_max_green_percent_increment);
            return written;
        }

        /// <summary>
        /// The cycle the network gives the site (0: its own). A coordinated site runs at the
        /// network's user-given cycle (option 2), or under the practical, optimum and optimum
        /// maximum green options (0, 1, 4) at the longest of the cycles the coordinated sites need
        /// each within its limits for the flows (the critical site's), rounded up to the network's
        /// practical rounding or optimum increment and kept within its practical or optimum limits
        /// (option 4 those of the optimum; the lower one when user-given, the upper one when
        /// given); else a site of a group at the longest of those its group's signalised sites need.
        /// </summary>
        private static int Cycle(Network network, NetworkSite networkSite, Func<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> flows, out NetworkSite critical)
        {
            critical = null;
            IEnumerable<NetworkSite> common = null;
            if (networkSite.IsEffectiveCoordinated && network.Cycle_time_option == 2)
                return network.NetworkCycleTime;
            if (networkSite.IsEffectiveCoordinated && network.Cycle_time_option is 0 or 1 or 4)
                common = network.SortedNetworkSites.Where(ns => ns.IsEffectiveCoordinated);
            else if (networkSite.IsSignalised && networkSite.NetworkCCG != null)
                common = networkSite.NetworkCCG.NetworkSites.Where(ns => ns.IsSignalised);
            if (common == null)
                return 0;
            int cycle = common.Max(ns => StandInSiteModel.Cycle(ns, flows(ns)));
            if (!networkSite.IsEffectiveCoordinated || network.Cycle_time_option is not (0 or 1 or 4))
                return cycle;
            critical = common.First(ns => StandInSiteModel.Cycle(ns, flows(ns)) == cycle);
            return network.Cycle_time_option == 0
                ? Within(cycle, network.Practical_min_cycle_time_user ? network.Practical_min_cycle_time : 0, network.Practical_max_cycle_time, network.Practical_cycle_rounding)
                : Within(cycle, network.Optimum_cycle_time_lower_user ? network.Optimum_cycle_time_lower : 0, network.Optimum_cycle_time_upper, network.Optimum_cycle_time_increment);
        }

        /// <summary>
        /// The value rounded up to the step and kept within the limits (the upper one when given).
        /// </summary>
        private static int Within(float value, int lower, int upper, int step)
        {
            int rounded = Math.Max(lower, StandInSiteModel.RoundUp(value, step));
            return upper > 0 ? Math.Min(upper, rounded) : rounded;
        }

        /// <summary>
        /// Writes the network totals of the site outputs, and as the network's cycle the one its
        /// coordinated sites ran (the longest), else the network's input.
        /// </summary>
        internal NetworkOutput WriteNetworkOutput(Network network, Route route, AssignScheme scheme, bool multiRoutes, Dictionary<NetworkSite, Outputset> outputsets)
        {
            NetworkOutput output = new NetworkOutput
            {
                GeneratedByVersion = Version,
                GeneratedTime_string = Now,
                IterationsCount = 1,
                NetworkCycleTime = outputsets.Where(p => p.Key.IsEffectiveCoordinated && p.Value.CurrentOutputSequence != null)
                    .Select(p => p.Value.CurrentOutputSequence.Cycle_time).DefaultIfEmpty(network.NetworkCycleTime).Max(),
                Cycle_time_option = network.Cycle_time_option,
                IsMultiRoutes = multiRoutes,
            };
            output.Entity.AssignScheme = scheme?.Entity;
            output.DBRoute = route;
            network.AddNetworkOutput(output);

            List<Output_site_vehicle> sites = outputsets.Values.Select(o => o.OutputSiteVehicle).Where(o => o != null).ToList();
            float demand = sites.Sum(s => s.Flow_total);
            float delayTotal = sites.Sum(s => s.Delay_control_total);
            Output_network_vehicle vehicle = new Output_network_vehicle
            {
                DemandFlowTotal = demand,
                ArrivalFlowTotal = demand,
                DelayControlTotal = delayTotal,
                DelayControlAverage = demand > 0 ? delayTotal * 3600f / demand : 0,
                DegreeSaturation = sites.Any() ? sites.Max(s => s.Deg_satn) : 0,
                TravelDistanceTotal = sites.Sum(s => s.Travel_distance_total),
                TravelTimeTotal = sites.Sum(s => s.Travel_time_total),
                FuelConsumptionTotal = sites.Sum(s => s.Fuel_consumption_total),
                CarbonDioxideTotal = sites.Sum(s => s.Carbon_dioxide_total),
            };
            vehicle.TravelSpeed = vehicle.TravelTimeTotal > 0 ? vehicle.TravelDistanceTotal / vehicle.TravelTimeTotal : 0;
            vehicle.LevelOfService = StandInSiteModel.LevelOfService(vehicle.DelayControlAverage);
            vehicle.NetworkOutput = output;

            // Each class gets its share of the movements it travels on, by its part of their flow.
            List<Output_movement_vehicle_od_mc> classMovements = outputsets.Values
                .SelectMany(o => o.Output_movement_vehicle_ods).SelectMany(m => m.Output_movement_vehicle_od_mcs).ToList();
            foreach (int mcClass in (route?.IncludedMCClassesWithAllMC ?? network.IncludedMCClassesWithAllMC).Where(c => c != 0))
            {
                List<Output_movement_vehicle_od_mc> ofClass = classMovements.Where(m => m.MC_class == mcClass && m.Flow > 0).ToList();
                float classFlow = ofClass.Sum(m => m.Flow);
                float classDelay = ofClass.Sum(m => m.Output_movement_vehicle_od.Delay_control_total_veh * Share(m));
                Output_network_vehicle_mc vehicleMC = new Output_network_vehicle_mc
                {
                    MC_class = mcClass,
                    DemandFlowTotal = classFlow,
                    ArrivalFlowTotal = classFlow,
                    DelayControlTotal = classDelay,
                    DelayControlAverage = classFlow > 0 ? classDelay * 3600f / classFlow : 0,
                    DegreeSaturation = ofClass.Any() ? ofClass.Max(m => m.Deg_satn) : 0,
                    TravelDistanceTotal = ofClass.Sum(m => m.Output_movement_vehicle_od.Travel_distance_total * Share(m)),
                    TravelTimeTotal = ofClass.Sum(m => m.Output_movement_vehicle_od.Travel_time_total * Share(m)),
                    FuelConsumptionTotal = ofClass.Sum(m => m.Output_movement_vehicle_od.Fuel_consumption_total * Share(m)),
                    CarbonDioxideTotal = ofClass.Sum(m => m.Output_movement_vehicle_od.Carbon_dioxide_total * Share(m)),
                };
                vehicleMC.TravelSpeed = vehicleMC.TravelTimeTotal > 0 ? vehicleMC.TravelDistanceTotal / vehicleMC.TravelTimeTotal : 0;
                vehicleMC.LevelOfService = StandInSiteModel.LevelOfService(vehicleMC.DelayControlAverage);
                vehicleMC.Output_network_vehicle = vehicle;
            }

            new Output_network_person
            {
                DemandFlowTotal = vehicle.DemandFlowTotal,
                ArrivalFlowTotal = vehicle.ArrivalFlowTotal,
                DelayControlTotal = vehicle.DelayControlTotal,
                DelayControlAverage = vehicle.DelayControlAverage,
                TravelDistanceTotal = vehicle.TravelDistanceTotal,
                TravelTimeTotal = vehicle.TravelTimeTotal,
                TravelSpeed = vehicle.TravelSpeed,
            }.NetworkOutput = output;

            // Pedestrians are the demand flows of the sites' pedestrian outputs, each crossing its
            // crossing at walking speed after its wait.
            float pedestrians = 0, pedestrianDelay = 0, pedestrianDistance = 0;
            foreach (Output_movement_ped crossing in outputsets.Values.SelectMany(o => o.Output_movement_peds))
            {
                pedestrians += crossing.Demand_flow_total;
                pedestrianDistance += crossing.Demand_flow_total * crossing.Crossing_dist / 1000f;
                pedestrianDelay += crossing.Demand_flow_total * crossing.Delay_control_average / 3600f;
            }
            Output_network_pedestrian pedestrian = new Output_network_pedestrian
            {
                DemandFlowTotal = pedestrians,
                ArrivalFlowTotal = pedestrians,
                DelayControlTotal = pedestrianDelay,
                DelayControlAverage = pedestrians > 0 ? pedestrianDelay * 3600f / pedestrians : 0,
                TravelDistanceTotal = pedestrianDistance,
            };
            pedestrian.TravelTimeTotal = pedestrian.TravelDistanceTotal / (WalkingSpeed * 3.6f) + pedestrianDelay;
            pedestrian.TravelSpeed = pedestrian.TravelTimeTotal > 0 ? pedestrian.TravelDistanceTotal / pedestrian.TravelTimeTotal : 0;
            pedestrian.NetworkOutput = output;
            return output;
        }

        private const float WalkingSpeed = 1.2f;

        private static float Share(Output_movement_vehicle_od_mc movementClass)
        {
            float flow = movementClass.Output_movement_vehicle_od.Flow_total;
            return flow > 0 ? movementClass.Flow / flow : 0;
        }

        /// <summary>
        /// Writes the travel along the route from the outputs of the movements it makes.
        /// </summary>
        internal NetworkOutput WriteRouteOutput(Route route, AssignScheme scheme, Dictionary<NetworkSite, Outputset> outputsets)
        {
            NetworkOutput output = WriteNetworkOutput(route.Network, route, scheme, false,
                outputsets.Where(p => route.SortedNwSites_Distinct.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value));
            List<Output_movement_vehicle_od> movements = new List<Output_movement_vehicle_od>();
            // Each site of the route whose signals run its movement there gets a record of it in its
            // outputs (in place of one an earlier run wrote); the readers skip the others as unsignalised.
            foreach (Output_site_route old in outputsets.Values.SelectMany(o => o.Output_site_routes).Where(r => r.Route_id == route.Route_id).ToList())
                old.Outputset = null;
            foreach (RouteNwSite routeSite in route.SortedRouteNwSites)
            {
                Outputset outputset;
                if (routeSite.NetworkSite == null || !outputsets.TryGetValue(routeSite.NetworkSite, out outputset))
                    continue;
                Output_movement_vehicle_od movement = outputset.Output_movement_vehicle_ods
                    .FirstOrDefault(o => o.Entity.Origin == (int)routeSite.Origin && o.Entity.Destination == (int)routeSite.Destination);
                if (movement?.Output_movement_vehicle_od_mcs.Any(c => c.Green_periods > 0) == true)
                    new Output_site_route { Route_id = route.Route_id }.Outputset = outputset;
                if (movement != null)
                    movements.Add(movement);
            }
            float distance = movements.Sum(m => m.Travel_distance_average), time = movements.Sum(m => m.Travel_time_average);
            float delay = movements.Sum(m => m.Delay_control_average), stops = movements.Sum(m => m.Stop_rate);
            Output_route_movement_based_vehicle travel = new Output_route_movement_based_vehicle
            {
                TravelDistanceAverage = distance,
                TravelTimeAverage = time,
                TravelDelayAverage = delay,
                RouteStopRate = stops,
                TravelSpeed = time > 0 ? distance / time * 3.6f : 0,
                LevelOfService = StandInSiteModel.LevelOfService(delay),
            };
            travel.NetworkOutput = output;

            // A class travels the movements of the route it has a flow on, entering with its flow
            // at the first of them.
            foreach (int mcClass in route.IncludedMCClassesWithAllMC.Where(c => c != 0))
            {
                List<Output_movement_vehicle_od> ofClass = movements
                    .Where(m => m.Output_movement_vehicle_od_mcs.Any(c => c.MC_class == mcClass && c.Flow > 0)).ToList();
                float classFlow = ofClass.FirstOrDefault()?.Output_movement_vehicle_od_mcs.First(c => c.MC_class == mcClass).Flow ?? 0;
                Output_route_movement_based_vehicle_mc travelMC = new Output_route_movement_based_vehicle_mc
                {
                    MC_class = mcClass,
                    TravelDistanceAverage = ofClass.Sum(m => m.Travel_distance_average),
                    TravelTimeAverage = ofClass.Sum(m => m.Travel_time_average),
                    TravelDelayAverage = ofClass.Sum(m => m.Delay_control_average),
                    RouteStopRate = ofClass.Sum(m => m.Stop_rate),
                };
                travelMC.TravelDistanceTotal = classFlow * travelMC.TravelDistanceAverage / 1000f;
                travelMC.TravelTimeTotal = classFlow * travelMC.TravelTimeAverage / 3600f;
                travelMC.TravelSpeed = travelMC.TravelTimeAverage > 0 ? travelMC.TravelDistanceAverage / travelMC.TravelTimeAverage * 3.6f : 0;
                travelMC.LevelOfService = StandInSiteModel.LevelOfService(travelMC.TravelDelayAverage);
                travelMC.Output_route_movement_based_vehicle = travel;
            }
            StandInSiteModel.WriteRoutePerson(travel, movements);
            return output;
        }
    }
}
