// Stand-in for the site model of the network analysis engine: a plain model, not the program's.
// Each movement gets a capacity from its share of the approach (a fixed saturation flow of
// 1800 veh/h times a green share of 0.45 at signals, 0.6 elsewhere); its degree of saturation,
// delay (15 s at signals, 8 s elsewhere, as its geometric delay, growing as 1/(1-x) up to x = 0.95;
// the growth its stop-line delay), queue, stops (flow x stop rate), travel time over the approach
// distance of its leg at 50 km/h (its cruise, running and exit speed) and fuel follow from it, the
// fuel's emissions by fixed rates a litre and its operating cost from the fuel and the travel time
// at fixed prices; the legs and the site sum their movements (each included class its class rows
// of them, the movements' totals and queues by the class's part of their flow; the site's queues
// and its classes' those of the worst approach, its performance index the total delay with each
// stop counted as a minute; the site's persons by the occupancy of the movements; each class row
// of a movement the movement's capacity, queues and totals by the class's part of its flow and its
// averages). A movement's stop-line travel is its travel over its approach. At signals the
// sequence in use gets its cycle (a site in a network runs at the one the network gives it; else
// the user-given cycle time, the sum of the user-given phase times, or the cycle the
// flows need by the practical, optimum or optimum maximum green option within its limits and
// rounding; else 90 s) shared equally among its phases (as their user-given phase times when
// these make it up), each starting with its intergreen (its
// yellow and all-red times). Each exit lane gets an equal share of its leg's exiting flow; a short
// exit lane with merge analysis merges into its merge lane by gap acceptance: each of the two is
// opposed by the other's flow times its percentage opposing (none for the merge lane at a priority
// merge; a vehicle is one pcu), its capacity is 3600 / follow-up headway x exp(-opposing flow x
// (critical gap - headway / 2) / 3600 s), at least the minimum departures a minute, and its delay
// (from 3600 / capacity) and queue grow as a movement's. Each existing pedestrian movement gets
// a demand flow rate from its volume (volume x 60 / unit time x 100 / peak flow factor x flow
// scale / 100; the volume set's figures under a set), that flow times its opposing pedestrian
// factor as its adjusted flow, and crosses its crossing distance at its walking speed (else
// 1.2 m/s) after waiting half the cycle at signals (each pedestrian queuing and stopping once
// there, a metre of queue each), at once elsewhere; the site's pedestrian record sums them.
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.SIDNET
{
    internal static partial class StandInSiteModel
    {
        private const float SaturationFlow = 1800f;
        private const float DefaultDistance = 100f;
        private const float FreeSpeed = 50f / 3.6f;
        private const float FuelPerKm = 0.1f;
        private const float Co2PerLitre = 2.3f;
        private const float CoPerLitre = 0.03f;
        private const float HcPerLitre = 0.004f;
        private const float NoxPerLitre = 0.008f;
        private const float FuelPrice = 1.5f;
        private const float TimeValue = 20f;
        private const int DefaultCycleTime = 90;
        private const float WalkingSpeed = 1.2f;
        private const float PedestrianSpace = 1f;

        /// <summary>
        /// The hourly flow rate of each class of each existing movement of the site, from its input
        /// as the site alone gets it.
        /// </summary>
        internal static Dictionary<Movement_vehicle_od, Dictionary<int, double>> InputFlows(NetworkSite networkSite)
        {
            return SiteEngine.Flows(networkSite.Site);
        }

        /// <summary>
        /// Levels of service A to F (1 to 6) by average delay: up to 10, 20, 35, 55, 80 s, more.
        /// </summary>
        internal static int LevelOfService(float delay)
        {
            float[] limits = { 10f, 20f, 35f, 55f, 80f };
            int level = 1;
            foreach (float limit in limits)
            {
                if (delay <= limit)
                    return level;
                level++;
            }
            return level;
        }

        /// <summary>
        /// Writes the movement, leg and site outputs of the network site into the outputset, from
        /// the flows of its movements (with the saturation flow scaled by capacityScale; its signals
        /// run at the network's cycle when one is given; networkFlows gives the other sites' flows,
        /// else their input's); false when no movement has a flow.
        /// </summary>
        internal static bool Write(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, float capacityScale = 1f, int networkCycle = 0,
            Func<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> networkFlows = null)
        {
            Site site = networkSite.Site;
            bool signals = site.Sitecontroltype == enumSISiteControlTypes.Signalised;
            float greenShare = signals ? 0.45f : 0.6f;
            float baseDelay = signals ? 15f : 8f;

            List<Output_movement_vehicle_od> movements = new List<Output_movement_vehicle_od>();
            foreach (KeyValuePair<Movement_vehicle_od, Dictionary<int, double>> movementFlows in flows)
            {
                Movement_vehicle_od movement = movementFlows.Key;
                float flow = (float)movementFlows.Value.Values.Sum();
                Leg approach = site.Legs.FirstOrDefault(l => l.Orientation == movement.Origin);
                float distance = approach != null && approach.Approach_distance > 0 ? approach.Approach_distance : DefaultDistance;
                int movementsFromLeg = Math.Max(1, flows.Keys.Count(m => m.Origin == movement.Origin));
                float capacity = SaturationFlow * capacityScale * greenShare / movementsFromLeg * Math.Max(1, approach == null ? 1 : approach.SortedApproachLanes.Count());

                Output_movement_vehicle_od output = new Output_movement_vehicle_od
                {
                    Origin = movement.Origin,
                    Destination = movement.Destination,
                    Has_signals_control = signals,
                    Has_giveway_control = !signals,
                };
                Fill(output, flow, capacity, distance, baseDelay);
                output.Outputset = outputset;

                foreach (KeyValuePair<int, double> classFlow in movementFlows.Value)
                {
                    float share = flow > 0 ? (float)classFlow.Value / flow : 0;
                    Output_movement_vehicle_od_mc outputMC = new Output_movement_vehicle_od_mc
                    {
                        MC_class = classFlow.Key,
                        Calc_exists = true,
                        Has_signals_control = signals,
                        Has_giveway_control = !signals,
                        Flow = (float)classFlow.Value,
                        Flow_capconstr = (float)classFlow.Value,
                        Capacity_mov = output.Capacity_mov * share,
                        Deg_satn = output.Deg_satn,
                        Practical_degree_of_saturation = 0.9f,
                        Practical_spare_capacity = output.Practical_spare_capacity,
                        Delay_control_average = output.Delay_control_average,
                        Delay_geometric = output.Delay_geometric,
                        Delay_stopline_average = output.Delay_stopline_average,
                        Level_of_service = output.Level_of_service,
                        Queue_maxback_mean = output.Queue_maxback_mean * share,
                        Queue_maxback_percentile = output.Queue_maxback_percentile * share,
                        Queue_dist_maxback_mean = output.Queue_dist_maxback_mean * share,
                        Queue_dist_maxback_percentile = output.Queue_dist_maxback_percentile * share,
                        Proportion_queued = output.Proportion_queued,
                        Stop_rate = output.Stop_rate,
                        Stops_total = output.Stops_total * share,
                        Travel_speed = output.Travel_speed,
                        Running_speed = output.Running_speed,
                        Cruise_speed = output.Cruise_speed,
                        Exit_cruise_speed = output.Exit_cruise_speed,
                        Platoon_ratio = output.Platoon_ratio,
                        SpeedEfficiency = output.SpeedEfficiency,
                        Travel_distance_stopline_total = output.Travel_distance_average,
                        Travel_time_stopline_total = output.Travel_time_average,
                        Travel_distance_average = output.Travel_distance_average,
                        Travel_time_average = output.Travel_time_average,
                        Travel_distance_total = output.Travel_distance_total * share,
                        Travel_time_total = output.Travel_time_total * share,
                        Fuel_consumption_total = output.Fuel_consumption_total * share,
                        Carbon_dioxide_total = output.Carbon_dioxide_total * share,
                        Carbon_monoxide_total = output.Carbon_monoxide_total * share,
                        Hydrocarbons_total = output.Hydrocarbons_total * share,
                        Nox_total = output.Nox_total * share,
                        Operating_cost_total = output.Operating_cost_total * share,
                    };
                    outputMC.Output_movement_vehicle_od = output;
                }
                movements.Add(output);
            }

            // The heavy vehicles' share of the class flows of the movements chosen, in per cent.
            float HeavyPercent(Func<Movement_vehicle_od, bool> chosen)
            {
                double all = flows.Where(f => chosen(f.Key)).Sum(f => f.Value.Values.Sum());
                double heavy = flows.Where(f => chosen(f.Key)).Sum(f => f.Value.TryGetValue(Movement_class.HV, out double h) ? h : 0);
                return all > 0 ? (float)(heavy / all * 100) : 0;
            }

            foreach (Leg leg in site.Legs)
            {
                List<Output_movement_vehicle_od> fromLeg = movements.Where(m => m.Entity.Origin == (int)leg.Orientation).ToList();
                List<Output_movement_vehicle_od> toLeg = movements.Where(m => m.Entity.Destination == (int)leg.Orientation).ToList();
                float flow = fromLeg.Sum(m => m.Flow_total);
                Output_leg outputLeg = new Output_leg
                {
                    Orientation = leg.Orientation,
                    Flow_total = flow,
                    Flow_total_capconstr = flow,
                    Exiting_flow = toLeg.Sum(m => m.Flow_total),
                    Exiting_flow_capconstr = toLeg.Sum(m => m.Flow_total),
                    Deg_satn = fromLeg.Any() ? fromLeg.Max(m => m.Deg_satn) : 0,
                    Delay_control_average = Weighted(fromLeg, m => m.Delay_control_average),
                    Delay_geometric = Weighted(fromLeg, m => m.Delay_geometric),
                    Delay_stopline_average = Weighted(fromLeg, m => m.Delay_stopline_average),
                    Queue_maxback_mean = fromLeg.Sum(m => m.Queue_maxback_mean),
                    Queue_maxback_percentile = fromLeg.Sum(m => m.Queue_maxback_percentile),
                    Queue_dist_maxback_mean = fromLeg.Sum(m => m.Queue_dist_maxback_mean),
                    Queue_dist_maxback_percentile = fromLeg.Sum(m => m.Queue_dist_maxback_percentile),
                    Proportion_queued = Weighted(fromLeg, m => m.Proportion_queued),
                    Stop_rate = Weighted(fromLeg, m => m.Stop_rate),
                    Stops_total = fromLeg.Sum(m => m.Stops_total),
                    Travel_speed = Weighted(fromLeg, m => m.Travel_speed),
                    SpeedEfficiency = Weighted(fromLeg, m => m.SpeedEfficiency),
                    Travel_distance_average = Weighted(fromLeg, m => m.Travel_distance_average),
                    Travel_time_average = Weighted(fromLeg, m => m.Travel_time_average),
                    Travel_distance_total = fromLeg.Sum(m => m.Travel_distance_total),
                    Travel_time_total = fromLeg.Sum(m => m.Travel_time_total),
                    Fuel_consumption_total = fromLeg.Sum(m => m.Fuel_consumption_total),
                    Carbon_dioxide_total = fromLeg.Sum(m => m.Carbon_dioxide_total),
                    Carbon_monoxide_total = fromLeg.Sum(m => m.Carbon_monoxide_total),
                    Hydrocarbons_total = fromLeg.Sum(m => m.Hydrocarbons_total),
                    Nox_total = fromLeg.Sum(m => m.Nox_total),
                    Operating_cost_total = fromLeg.Sum(m => m.Operating_cost_total),
                    Num_entry_lanes = leg.SortedApproachLanes.Count(),
                };
                outputLeg.Level_of_service = LevelOfService(outputLeg.Delay_control_average);
                outputLeg.Flow_HV_pct = outputLeg.Flow_HV_pct_capconstr = HeavyPercent(m => m.Origin == leg.Orientation);
                NetworkLeg networkLeg = networkSite.NetworkLegs.FirstOrDefault(l => l.Leg == leg);
                bool connected = networkLeg != null && networkLeg.ConnectedLegs.Any();
                // The class flows of the connected sites' movements that exit into the link.
                List<KeyValuePair<int, double>> upstream = connected ? networkLeg.ConnectedLegs.SelectMany(l => (networkFlows ?? InputFlows)(l.NetworkSite)
                    .Where(f => f.Key.Destination == l.Leg.Orientation).SelectMany(f => f.Value)).ToList() : null;
                if (connected)
                {
                    outputLeg.Net_inflow = outputLeg.Net_inflow_capconstr = flow - (float)upstream.Sum(c => c.Value);
                    outputLeg.Net_outflow = flow;
                }
                outputLeg.Outputset = outputset;
                foreach (int mcClass in site.IncludedMovementClasses.Select(c => c.MC_class))
                {
                    List<Output_movement_vehicle_od_mc> ofClass = fromLeg.SelectMany(m => m.Output_movement_vehicle_od_mcs).Where(c => c.MC_class == mcClass).ToList();
                    float classFlow = ofClass.Sum(c => c.Flow), classDelay = ClassWeighted(ofClass, c => c.Delay_control_average);
                    float classExiting = toLeg.SelectMany(m => m.Output_movement_vehicle_od_mcs).Where(c => c.MC_class == mcClass).Sum(c => c.Flow);
                    float classInflow = connected ? classFlow - (float)upstream.Where(c => c.Key == mcClass).Sum(c => c.Value) : 0;
                    new Output_leg_mc
                    {
                        MC_class = mcClass,
                        Calc_exists = true,
                        Flow = classFlow,
                        Flow_capconstr = ofClass.Sum(c => c.Flow_capconstr),
                        Exiting_flow = classExiting,
                        Exiting_flow_capconstr = classExiting,
                        Net_inflow = classInflow,
                        Net_inflow_capconstr = classInflow,
                        Net_outflow = outputLeg.Net_outflow > 0 ? classFlow : 0,
                        Net_outflow_capconstr = outputLeg.Net_outflow > 0 ? classFlow : 0,
                        Deg_satn = ofClass.Any() ? ofClass.Max(c => c.Deg_satn) : 0,
                        Delay_control_average = classDelay,
                        Level_of_service = LevelOfService(classDelay),
                        Queue_maxback_mean = ClassShare(ofClass, m => m.Queue_maxback_mean),
                        Queue_maxback_percentile = ClassShare(ofClass, m => m.Queue_maxback_percentile),
                        Queue_dist_maxback_mean = ClassShare(ofClass, m => m.Queue_dist_maxback_mean),
                        Queue_dist_maxback_percentile = ClassShare(ofClass, m => m.Queue_dist_maxback_percentile),
                        Proportion_queued = ClassWeighted(ofClass, c => c.Proportion_queued),
                        Stop_rate = ClassWeighted(ofClass, c => c.Stop_rate),
                        Travel_speed = ClassWeighted(ofClass, c => c.Travel_speed),
                        SpeedEfficiency = ClassWeighted(ofClass, c => c.SpeedEfficiency),
                    }.Output_leg = outputLeg;
                }
                List<Lane> exitLanes = leg.SortedExitLanes.ToList();
                foreach (Lane lane in exitLanes)
                    WriteExitLane(lane, outputLeg, outputLeg.Exiting_flow / exitLanes.Count);
            }

            // The site's and its classes' queues are those of the worst approach.
            float total = movements.Sum(m => m.Flow_total);
            List<Output_leg> legs = outputset.Output_legs.ToList();
            float Worst<T>(IEnumerable<T> rows, Func<T, float> value) => rows.Select(value).DefaultIfEmpty(0).Max();
            Output_site_vehicle siteOutput = new Output_site_vehicle
            {
                Flow_total = total,
                Flow_total_capconstr = total,
                Deg_satn = movements.Any() ? movements.Max(m => m.Deg_satn) : 0,
                Delay_control_average = Weighted(movements, m => m.Delay_control_average),
                Delay_control_total = movements.Sum(m => m.Delay_control_total_veh),
                Delay_geometric_average = Weighted(movements, m => m.Delay_geometric),
                Delay_stopline_average = Weighted(movements, m => m.Delay_stopline_average),
                Queue_maxback_mean = Worst(legs, l => l.Queue_maxback_mean),
                Queue_maxback_percentile = Worst(legs, l => l.Queue_maxback_percentile),
                Queue_dist_maxback_mean = Worst(legs, l => l.Queue_dist_maxback_mean),
                Queue_dist_maxback_percentile = Worst(legs, l => l.Queue_dist_maxback_percentile),
                Proportion_queued = Weighted(movements, m => m.Proportion_queued),
                Stop_rate = Weighted(movements, m => m.Stop_rate),
                Stops_total = movements.Sum(m => m.Stops_total),
                Travel_speed = Weighted(movements, m => m.Travel_speed),
                SpeedEfficiency = Weighted(movements, m => m.SpeedEfficiency),
                Travel_distance_average = Weighted(movements, m => m.Travel_distance_average),
                Travel_time_average = Weighted(movements, m => m.Travel_time_average),
                Travel_distance_total = movements.Sum(m => m.Travel_distance_total),
                Travel_time_total = movements.Sum(m => m.Travel_time_total),
                Fuel_consumption_total = movements.Sum(m => m.Fuel_consumption_total),
                Carbon_dioxide_total = movements.Sum(m => m.Carbon_dioxide_total),
                Carbon_monoxide_total = movements.Sum(m => m.Carbon_monoxide_total),
                Hydrocarbons_total = movements.Sum(m => m.Hydrocarbons_total),
                Nox_total = movements.Sum(m => m.Nox_total),
                Operating_cost_total = movements.Sum(m => m.Operating_cost_total),
            };
            siteOutput.Performance_index = PerformanceIndex(siteOutput.Delay_control_total, siteOutput.Stops_total);
            siteOutput.Level_of_service = LevelOfService(siteOutput.Delay_control_average);
            siteOutput.Flow_HV_pct = siteOutput.Flow_HV_pct_capconstr = HeavyPercent(m => true);
            siteOutput.Outputset = outputset;
            foreach (int mcClass in site.IncludedMovementClasses.Select(c => c.MC_class))
            {
                List<Output_movement_vehicle_od_mc> ofClass = movements.SelectMany(m => m.Output_movement_vehicle_od_mcs).Where(c => c.MC_class == mcClass).ToList();
                List<Output_leg_mc> legRows = legs.SelectMany(l => l.Output_leg_mcs).Where(c => c.MC_class == mcClass).ToList();
                float classFlow = ofClass.Sum(c => c.Flow), classDelay = ClassWeighted(ofClass, c => c.Delay_control_average);
                new Output_site_vehicle_mc
                {
                    MC_class = mcClass,
                    Flow_total = classFlow,
                    Flow_total_capconstr = ofClass.Sum(c => c.Flow_capconstr),
                    Deg_satn = ofClass.Any() ? ofClass.Max(c => c.Deg_satn) : 0,
                    Delay_control_average = classDelay,
                    Level_of_service = LevelOfService(classDelay),
                    Delay_control_total = ClassShare(ofClass, m => m.Delay_control_total_veh),
                    Delay_geometric_average = ClassWeighted(ofClass, c => c.Delay_geometric),
                    Delay_stopline_average = ClassWeighted(ofClass, c => c.Delay_stopline_average),
                    Queue_maxback_mean = Worst(legRows, c => c.Queue_maxback_mean),
                    Queue_maxback_percentile = Worst(legRows, c => c.Queue_maxback_percentile),
                    Queue_dist_maxback_mean = Worst(legRows, c => c.Queue_dist_maxback_mean),
                    Queue_dist_maxback_percentile = Worst(legRows, c => c.Queue_dist_maxback_percentile),
                    Proportion_queued = ClassWeighted(ofClass, c => c.Proportion_queued),
                    Stop_rate = ClassWeighted(ofClass, c => c.Stop_rate),
                    Stops_total = ClassShare(ofClass, m => m.Stops_total),
                    Travel_speed = ClassWeighted(ofClass, c => c.Travel_speed),
                    SpeedEfficiency = ClassWeighted(ofClass, c => c.SpeedEfficiency),
                    Travel_distance_total = ClassShare(ofClass, m => m.Travel_distance_total),
                    Travel_time_total = ClassShare(ofClass, m => m.Travel_time_total),
                    Fuel_consumption_total = ClassShare(ofClass, m => m.Fuel_consumption_total),
                    Carbon_dioxide_total = ClassShare(ofClass, m => m.Carbon_dioxide_total),
                    Carbon_monoxide_total = ClassShare(ofClass, m => m.Carbon_monoxide_total),
                    Hydrocarbons_total = ClassShare(ofClass, m => m.Hydrocarbons_total),
                    Nox_total = ClassShare(ofClass, m => m.Nox_total),
                    Operating_cost_total = ClassShare(ofClass, m => m.Operating_cost_total),
                    Performance_index = PerformanceIndex(ClassShare(ofClass, m => m.Delay_control_total_veh), ClassShare(ofClass, m => m.Stops_total)),
                }.Output_site_vehicle = siteOutput;
            }

            // Persons are the vehicles times their occupancy; the site record of pedestrians sums
            // their movements' outputs (written below).
            float persons = (float)flows.Sum(f => f.Value.Values.Sum() * f.Key.Occupancy);
            float occupancy = total > 0 ? persons / total : 0;
            Output_site_person person = new Output_site_person
            {
                Demand_flow_total = persons,
                Arrival_flow_total = persons,
                Delay_control_average = siteOutput.Delay_control_average,
                Delay_control_total = siteOutput.Delay_control_total * occupancy,
                Travel_distance_total = siteOutput.Travel_distance_total * occupancy,
                Travel_time_total = siteOutput.Travel_time_total * occupancy,
            };
            person.Outputset = outputset;
            if (signals)
                WriteSequence(networkSite, outputset, flows, networkCycle);
            WritePedestrians(site, outputset, signals);
            List<Output_movement_ped> peds = outputset.Output_movement_peds.ToList();
            float pedestrians = peds.Sum(p => p.Demand_flow_total);
            float PedAverage(Func<Output_movement_ped, float> value) => pedestrians > 0 ? peds.Sum(p => value(p) * p.Demand_flow_total) / pedestrians : 0;
            Output_site_pedestrian sitePedestrian = new Output_site_pedestrian
            {
                Demand_flow_total = pedestrians,
                Delay_control_average = PedAverage(p => p.Delay_control_average),
                Delay_control_total = peds.Sum(p => p.Demand_flow_total * p.Delay_control_average / 3600f),
                Queue_maxback_mean = peds.Sum(p => p.Queue_maxback_mean),
                Queue_dist_maxback_mean = peds.Sum(p => p.Queue_dist_maxback_mean),
                Proportion_queued = PedAverage(p => p.Proportion_queued),
                Stop_rate = PedAverage(p => p.Stop_rate),
                Travel_distance_average = PedAverage(p => p.Travel_distance_average),
                Travel_distance_total = peds.Sum(p => p.Demand_flow_total * p.Travel_distance_average / 1000f),
                Travel_time_average = PedAverage(p => p.Travel_time_average),
                Travel_time_total = peds.Sum(p => p.Demand_flow_total * p.Travel_time_average / 3600f),
            };
            sitePedestrian.Level_of_service = LevelOfService(sitePedestrian.Delay_control_average);
            sitePedestrian.Travel_speed = sitePedestrian.Travel_time_average > 0 ? sitePedestrian.Travel_distance_average / sitePedestrian.Travel_time_average * 3.6f : 0;
            sitePedestrian.Outputset = outputset;
            WriteLanes(networkSite, outputset, flows);
            siteOutput.Queue_storage_ratio_avg = Worst(legs, l => l.Queue_storage_ratio_avg);
            siteOutput.Queue_storage_ratio_percentile = Worst(legs, l => l.Queue_storage_ratio_percentile);
            foreach (Output_site_vehicle_mc siteMC in siteOutput.Output_site_vehicle_mcs)
                (siteMC.Queue_storage_ratio_avg, siteMC.Queue_storage_ratio_percentile) = (siteOutput.Queue_storage_ratio_avg, siteOutput.Queue_storage_ratio_percentile);
            if (signals)
                WriteGreenPeriods(networkSite, outputset);
            WriteOutputs(networkSite, outputset, flows, capacityScale, networkCycle);
            return total > 0;
        }

        /// <summary>
        /// Writes the output of each existing pedestrian movement of the site (after the sequence,
        /// whose cycle the pedestrians wait half of at signals). With a volume set the volume,
        /// factors and unit time are those of the set's crossing (none where the set lacks it).
        /// </summary>
        private static void WritePedestrians(Site site, Outputset outputset, bool signals)
        {
            float wait = signals ? (outputset.Output_sequences.FirstOrDefault()?.Cycle_time ?? 0) / 2f : 0;
            SiteVolumeBin bin = site.SelectedSiteScenario?.SelectedVolumeBin;
            foreach (Movement_ped movement in site.SortedExistingMovementPeds)
            {
                SiteVolumeMovPed set = bin?.CurrentVersionVolumeMovPeds.FirstOrDefault(p => p.Type == movement.Type && p.StageNo == movement.Stage_no && (movement.Type == Movement_ped.TypeDiagonal || p.Origin == movement.Origin));
                float peakFactor = set?.PeakFlowFactor ?? movement.Peak_flow_factor, flowScale = set?.FlowScale ?? movement.Flow_scale;
                float flow = (bin == null ? movement.Volume : set?.Volume ?? 0) * 60f / Math.Max(1, bin?.UnitTimeForVolumes ?? site.Unittimeforvolumes)
                    * (peakFactor > 0 ? 100f / peakFactor : 1f) * (flowScale > 0 ? flowScale / 100f : 1f);
                float time = movement.Crossing_distance / (movement.Walking_speed > 0 ? movement.Walking_speed : WalkingSpeed) + wait;
                new Output_movement_ped
                {
                    Origin = movement.Origin,
                    Type = (enumSIMovementPedestrianMovementTypeClassification)movement.Type,
                    Stage_no = movement.Stage_no,
                    Demand_flow_total = flow,
                    Demand_flow_total_adj = movement.Opposing_ped_factor > 0 ? flow * movement.Opposing_ped_factor : flow,
                    Crossing_dist = movement.Crossing_distance,
                    Delay_control_average = wait,
                    Level_of_service = LevelOfService(wait),
                    Queue_maxback_mean = flow * wait / 3600f,
                    Queue_dist_maxback_mean = flow * wait / 3600f * PedestrianSpace,
                    Proportion_queued = signals ? 1 : 0,
                    Stop_rate = signals ? 1 : 0,
                    Travel_distance_average = movement.Crossing_distance,
                    Travel_time_average = time,
                    Travel_time_total = flow * time / 3600f,
                    Travel_speed = time > 0 ? movement.Crossing_distance / time * 3.6f : 0,
                }.Outputset = outputset;
            }
        }

        /// <summary>
        /// The sequence the signals of the network site run: the selected one of its sequences
        /// (those of its common control group, or the site's own), else the first; null when none.
        /// </summary>
        internal static Sequence SequenceInUse(NetworkSite networkSite)
        {
            List<Sequence> sequences = networkSite.SortedSequences.ToList();
            return _sequenceOfRun ?? sequences.FirstOrDefault(s => s.Is_selected) ?? sequences.FirstOrDefault();
        }

        /// <summary>
        /// Writes the output sequence of the sequence in use and an output phase for each of its
        /// phases (by position among the network site's sequences and the sequence's phases, as
        /// the outputs find their sequence and phases).
        /// </summary>
        private static void WriteSequence(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, int networkCycle)
        {
            Sequence sequence = SequenceInUse(networkSite);
            if (sequence == null)
                return;
            List<Phase> phases = sequence.SortedPhases.ToList();
            // The site's own cycle and maximum green percent are those it has alone; it runs at the
            // network's cycle when one is given.
            int own = Cycle(networkSite.Site, sequence, phases, flows, out float maxGreenPercent);
            int cycle = networkCycle > 0 ? networkCycle : own;
            bool phaseTimesGiven = sequence.Cycle_time_option == 3 && phases.Sum(p => (int)p.Phase_time) == cycle;

            Output_sequence outputSequence = new Output_sequence
            {
                Position = networkSite.SortedSequences.ToList().IndexOf(sequence),
                Cycle_time = cycle,
                Cycle_time_option = sequence.Cycle_time_option,
                Cycle_time_practical = cycle,
                Cycle_time_minimum = cycle,
                Cycle_time_maximum = cycle,
                Max_green_percent = maxGreenPercent,
            };
            outputSequence.Outputset = outputset;

            int start = 0;
            for (int i = 0; i < phases.Count; i++)
            {
                int time = phaseTimesGiven ? (int)phases[i].Phase_time : cycle / phases.Count + (i < cycle % phases.Count ? 1 : 0);
                int intergreen = (int)(phases[i].Yellow_time + phases[i].All_red_time);
                Phase next = phases[(i + 1) % phases.Count];
                Output_phase outputPhase = new Output_phase
                {
                    Position = i,
                    IsReferencePhase = phases[i].IsReferencePhase,
                    Change_time = start,
                    Start_intergreen = intergreen,
                    Yellow_time = (int)phases[i].Yellow_time,
                    All_red_time = (int)phases[i].All_red_time,
                    Green_start = start + intergreen,
                    Green_end = start + time,
                    Displayed_green_time = Math.Max(0, time - intergreen),
                    Terminating_intergreen = (int)(next.Yellow_time + next.All_red_time),
                    Phase_time = time,
                    Phase_split_percent = 100f * time / cycle,
                    Phase_frequency = 100f,
                };
                outputPhase.Output_sequence = outputSequence;
                start += time;
            }
        }

        /// <summary>
        /// The cycle the signals of the network site need on their own for the flows, as their
        /// output sequence gets it when the network gives none; 0 when the site has no sequence.
        /// </summary>
        internal static int Cycle(NetworkSite networkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows)
        {
            Sequence sequence = SequenceInUse(networkSite);
            return sequence == null ? 0 : Cycle(networkSite.Site, sequence, sequence.SortedPhases.ToList(), flows, out _);
        }

        private static int Cycle(Site site, Sequence sequence, List<Phase> phases, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, out float maxGreenPercent)
        {
            maxGreenPercent = 0;
            int cycle = sequence.Cycle_time_option == 2 ? (int)sequence.Usergiven_cycle_time : sequence.Cycle_time_option == 3 ? phases.Sum(p => (int)p.Phase_time) : 0;
            if (sequence.Cycle_time_option is 0 or 1 or 4)
                cycle = CycleTime(site, sequence, phases, flows, out maxGreenPercent);
            return cycle > 0 ? cycle : DefaultCycleTime;
        }

        /// <summary>
        /// The cycle of the sequence's practical (0), optimum (1) or optimum maximum green (4) option
        /// for the flows. Each phase runs the approach of the largest flow ratio (its flow over the
        /// saturation flow of its lanes; Y sums them) and loses its intergreen and 2 s: the practical
        /// cycle is lost time / (1 - Y / 0.9), the optimum (1.5 x lost time + 5) / (1 - Y), the upper
        /// limit once Y reaches 0.9 or 1. It is rounded up to the practical rounding or the optimum
        /// increment and kept within the option's limits (option 4 those of the optimum): the lower
        /// one given by the user, else the lost time and 10 s of green a phase, and the upper one,
        /// else 150 s. Option 4's maximum green percent is the green the flows need at a degree of
        /// saturation of 0.9 in per cent of the green they get, rounded up to its increment and
        /// kept within its limits (its upper one when given).
        /// </summary>
        private static int CycleTime(Site site, Sequence sequence, List<Phase> phases, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, out float maxGreenPercent)
        {
            bool practical = sequence.Cycle_time_option == 0;
            float y = phases.Count * site.Legs.Select(l => (float)flows.Where(f => f.Key.Origin == l.Orientation).Sum(f => f.Value.Values.Sum())
                / (SaturationFlow * Math.Max(1, l.NumApproachLanes))).DefaultIfEmpty(0).Max();
            float lostTime = phases.Sum(p => p.Yellow_time + p.All_red_time + 2f);
            int upper = (int)(practical ? sequence.Practical_max_cycle_time : sequence.Optimum_cycle_time_upper);
            if (upper <= 0)
                upper = 150;
            int lower = practical && sequence.Practical_min_cycle_time_user ? (int)sequence.Practical_min_cycle_time
                : !practical && sequence.Optimum_cycle_time_lower_user ? sequence.Optimum_cycle_time_lower : (int)Math.Ceiling(lostTime) + 10 * phases.Count;
            float needed = practical ? (y < 0.9f ? lostTime / (1f - y / 0.9f) : upper) : (y < 1f ? (1.5f * lostTime + 5f) / (1f - y) : upper);
            int cycle = Math.Min(upper, Math.Max(lower, RoundUp(needed, practical ? sequence.Practical_cycle_rounding : sequence.Optimum_cycle_time_increment)));

            maxGreenPercent = 0;
            if (sequence.Cycle_time_option == 4)
            {
                int percent = RoundUp(100f * y * cycle / (0.9f * Math.Max(1f, cycle - lostTime)), sequence.Optimum_max_green_percent_increment);
                if (sequence.Optimum_max_green_percent_upper > 0)
                    percent = Math.Min(sequence.Optimum_max_green_percent_upper, percent);
                maxGreenPercent = Math.Max(sequence.Optimum_max_green_percent_lower, percent);
            }
            return cycle;
        }

        internal static int RoundUp(float value, int step)
        {
            return step > 0 ? (int)Math.Ceiling(value / step) * step : (int)Math.Ceiling(value);
        }

        /// <summary>
        /// Writes the output of the exit lane, which takes its share of the exiting flow of its leg.
        /// A short lane with merge analysis, whose merge type has its merge parameters and whose
        /// merge lane is another exit lane of the leg, merges into that lane by gap acceptance.
        /// </summary>
        private static void WriteExitLane(Lane lane, Output_leg outputLeg, float flow)
        {
            Output_lane_exit output = new Output_lane_exit { Laneno = lane.Laneno, Flow = flow, Flow_capconstr = flow };
            Lane_exit_merge_param merge = lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(p => p.Merge_type == lane.LaneExit.Merge_type);
            Lane mergeLane = lane.Leg.SortedExitLanes.FirstOrDefault(e => e != lane && e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
            output.Merge_analysis_applied = lane.IsShortLane && lane.LaneExit.Is_merge_applied && merge != null && mergeLane != null;
            if (output.Merge_analysis_applied)
            {
                // A headway not given is that of the saturation flow; the gap is no less than it.
                float followup = merge.Followup_headway > 0 ? merge.Followup_headway : 3600f / SaturationFlow;
                float gap = Math.Max(merge.Critical_gap, followup);
                float opposingShort = flow * merge.Percent_opposing_mergelane / 100f;
                float opposingMerge = lane.LaneExit.Merge_type == 1 ? 0 : flow * merge.Percent_opposing_shortlane / 100f;
                (float Capacity, float DegSatn, float MinDelay, float Delay, float Queue) Merge(float opposing)
                {
                    float capacity = Math.Max(merge.Minimum_departures * 60f, 3600f / followup * (float)Math.Exp(-opposing * (gap - followup / 2f) / 3600f));
                    float x = flow / capacity;
                    float delay = 3600f / capacity / (1f - Math.Min(x, 0.95f));
                    return (capacity, x, 3600f / capacity, delay, flow * delay / 3600f);
                }
                var shortLane = Merge(opposingShort);
                var ofMergeLane = Merge(opposingMerge);
                output.Lane_flow_rate_sl = output.Lane_flow_rate_ml = flow;
                output.Opposing_flow_rate_veh_sl = output.Opposing_flow_rate_pcu_sl = opposingShort;
                output.Opposing_flow_rate_veh_ml = output.Opposing_flow_rate_pcu_ml = opposingMerge;
                output.Critical_gap_sl = output.Critical_gap_ml = gap;
                output.Followup_headway_sl = output.Followup_headway_ml = followup;
                (output.Capacity_sl, output.Deg_satn_sl, output.Min_delay_sl, output.Merge_delay_sl, output.Queue_maxback_mean_sl) = shortLane;
                (output.Capacity_ml, output.Deg_satn_ml, output.Min_delay_ml, output.Merge_delay_ml, output.Queue_maxback_mean_ml) = ofMergeLane;
                output.Queue_dist_maxback_mean_sl = shortLane.Queue * 7f;
                output.Queue_dist_maxback_mean_ml = ofMergeLane.Queue * 7f;
            }
            output.Output_leg = outputLeg;
        }

        private static void Fill(Output_movement_vehicle_od output, float flow, float capacity, float distance, float baseDelay)
        {
            float x = capacity > 0 ? flow / capacity : 0;
            float delay = Math.Min(300f, baseDelay / (1f - Math.Min(x, 0.95f)));
            float queue = flow * delay / 3600f;
            float travelTime = distance / FreeSpeed + delay;
            output.Flow_total = flow;
            output.Flow_total_capconstr = Math.Min(flow, capacity);
            output.Capacity_mov = capacity;
            output.Deg_satn = x;
            output.Practical_spare_capacity = x > 0 ? (0.9f / x - 1f) * 100f : 0;
            output.Delay_control_average = delay;
            output.Delay_geometric = baseDelay;
            output.Delay_stopline_average = delay - baseDelay;
            output.Delay_control_total_veh = flow * delay / 3600f;
            output.Level_of_service = LevelOfService(delay);
            output.Queue_maxback_mean = queue;
            output.Queue_maxback_percentile = queue * 1.5f;
            output.Queue_dist_maxback_mean = queue * 7f;
            output.Queue_dist_maxback_percentile = queue * 1.5f * 7f;
            output.Proportion_queued = Math.Min(1f, x);
            output.Stop_rate = Math.Min(1f, 0.5f + 0.5f * x);
            output.Stops_total = flow * output.Stop_rate;
            output.Travel_distance_average = distance;
            output.Travel_distance_total = flow * distance / 1000f;
            output.Travel_time_average = travelTime;
            output.Travel_time_total = flow * travelTime / 3600f;
            output.Travel_speed = travelTime > 0 ? distance / travelTime * 3.6f : 0;
            output.SpeedEfficiency = travelTime > 0 ? (distance / FreeSpeed) / travelTime : 1f;
            output.Running_speed = output.Cruise_speed = output.Exit_cruise_speed = FreeSpeed * 3.6f;
            output.Platoon_ratio = 1f;
            output.Fuel_consumption_total = output.Travel_distance_total * FuelPerKm;
            output.Carbon_dioxide_total = output.Fuel_consumption_total * Co2PerLitre;
            output.Carbon_monoxide_total = output.Fuel_consumption_total * CoPerLitre;
            output.Hydrocarbons_total = output.Fuel_consumption_total * HcPerLitre;
            output.Nox_total = output.Fuel_consumption_total * NoxPerLitre;
            output.Operating_cost_total = output.Fuel_consumption_total * FuelPrice + output.Travel_time_total * TimeValue;
        }

        /// <summary>
        /// The performance index of a total delay (veh-h/h) and stops (veh/h): the delay with each
        /// stop counted as a minute of it.
        /// </summary>
        private static float PerformanceIndex(float delay, float stops)
        {
            return delay + stops / 60f;
        }

        private static float Weighted(IEnumerable<Output_movement_vehicle_od> movements, Func<Output_movement_vehicle_od, float> value)
        {
            float flow = movements.Sum(m => m.Flow_total);
            return flow > 0 ? movements.Sum(m => value(m) * m.Flow_total) / flow : 0;
        }

        private static float ClassWeighted(List<Output_movement_vehicle_od_mc> classes, Func<Output_movement_vehicle_od_mc, float> value)
        {
            float flow = classes.Sum(c => c.Flow);
            return flow > 0 ? classes.Sum(c => value(c) * c.Flow) / flow : 0;
        }

        /// <summary>
        /// The classes' share of a figure of their movements, each by its part of its movement's flow.
        /// </summary>
        private static float ClassShare(List<Output_movement_vehicle_od_mc> classes, Func<Output_movement_vehicle_od, float> value)
        {
            return classes.Sum(c => c.Output_movement_vehicle_od.Flow_total > 0 ? value(c.Output_movement_vehicle_od) * c.Flow / c.Output_movement_vehicle_od.Flow_total : 0);
        }
    }
}
