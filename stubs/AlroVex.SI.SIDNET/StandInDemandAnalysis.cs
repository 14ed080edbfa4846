// Stand-in for the demand and sensitivity analysis of the site analysis engine: it does not run
// the program's analysis. Under a sensitivity, design life or flow scale analysis (the site's
// analysis option, 1, 2 or 3) it runs the plain model of StandInSiteModel once for each step of
// the analysis and writes a graph tuple of each run (the variable runs the Graphs and Variable Run
// pages read), then the site's outputs at the selected step and the analysis record the report
// headers read. The steps: a sensitivity its group's parameter scale (per cent) from its lower to
// its upper value by its increment, scaling the movement flows for the demand flow scale
// (parameter 1) and the saturation flow for any other parameter; a design life the years from 0
// to its number of years, each class flow growing by its growth rate a year (growth model 0
// linear, any other compound); a flow scale analysis the flow scale (per cent) in ten equal steps
// from its lower to its upper value. A constant factor or number of years applied is the one step.
// The selected step is the last whose degree of saturation stays within the practical degree of
// saturation of 0.9 (the one of the movements' spare capacity), else the first. Pedestrian volumes
// are not scaled. A network under its own analysis option runs each step for all its sites as the
// network engine runs them, and writes each site a graph tuple for the network's results target
// (vehicles, pedestrians or persons), the network a graph tuple of their totals (the worst of
// their degrees of saturation, queues and worst delays, averages weighted by their flows), the
// selected step (whose test takes the highest degree of saturation of its sites) in the network
// output, and the sites' and network's outputs at that step.
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.SIDNET
{
    internal static class StandInDemandAnalysis
    {
        private const float PracticalDegreeOfSaturation = 0.9f;

        /// <summary>
        /// Writes the outputs of the site into the outputset (whose analysis method is the site's
        /// analysis option) from the flows of its movements, with the runs of its analysis; false
        /// when no movement has a flow.
        /// </summary>
        internal static bool Write(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows)
        {
            Site site = networkSite.Site;
            Analysis analysis = site.AnalysisData;
            List<float> steps = Steps(analysis, outputset.Analysis_method);
            if (steps == null)
                return StandInSiteModel.Write(networkSite, outputset, flows);

            float selected = steps[0];
            foreach (float step in steps)
            {
                // Each step runs on an output set of its own, which no site holds.
                Outputset run = new Outputset();
                StandInSiteModel.Write(networkSite, run, FlowsAt(site, analysis, outputset.Analysis_method, step, flows), CapacityScale(analysis, outputset.Analysis_method, step));
                WriteTuple(site.ResultTarget_DemandSensitivity, run, step).Outputset = outputset;
                if (step == steps[0] || (run.OutputSiteVehicle?.Deg_satn ?? 0) <= PracticalDegreeOfSaturation)
                    selected = step;
            }

            switch (outputset.Analysis_method)
            {
                case (int)enumSIAnalysisOptions.Sensitivity:
                    new Output_analysis_sensitivity { Selected_parameter_scale = selected }.Outputset = outputset;
                    break;
                case (int)enumSIAnalysisOptions.DesignLife:
                    new Output_analysis_design_life { Selected_future_year = (int)selected }.Outputset = outputset;
                    break;
                case (int)enumSIAnalysisOptions.FlowScale:
                    new Output_analysis_flow_scale { Largest_movement_flow_scale = selected }.Outputset = outputset;
                    break;
            }
            return StandInSiteModel.Write(networkSite, outputset, FlowsAt(site, analysis, outputset.Analysis_method, selected, flows), CapacityScale(analysis, outputset.Analysis_method, selected));
        }

        /// <summary>
        /// Writes the outputs of the network's sites and the network output, whose analysis method
        /// is the network's analysis option, with the runs of its analysis; the outputs are those
        /// of the selected step. Returns the sites' output sets.
        /// </summary>
        internal static Dictionary<NetworkSite, Outputset> WriteNetwork(NetworkEngine engine, Network network)
        {
            Analysis analysis = network.AnalysisData;
            int method = analysis.Analysis_option;
            List<float> steps = Steps(analysis, method);
            if (steps == null)
            {
                Dictionary<NetworkSite, Outputset> standard = engine.WriteSiteOutputs(network, null, StandInSiteModel.InputFlows);
                engine.WriteNetworkOutput(network, null, null, false, standard);
                return standard;
            }

            // The network's results are for its vehicles (1), pedestrians (2) or persons (3), as a
            // site's are.
            Result_target target = new Result_target { Option = network.NetworkResultTarget_DemandSensitivity?.Option ?? 1 };
            List<NetworkSite> sites = network.SortedNetworkSites.Where(ns => ns.Site != null).ToList();
            Dictionary<NetworkSite, Dictionary<Movement_vehicle_od, Dictionary<int, double>>> flows = sites.ToDictionary(ns => ns, StandInSiteModel.InputFlows);
            List<(NetworkSite Site, Output_graph_tuple Tuple)> siteTuples = new List<(NetworkSite, Output_graph_tuple)>();
            List<Output_network_graph_tuple> networkTuples = new List<Output_network_graph_tuple>();
            float selected = steps[0];
            foreach (float step in steps)
            {
                // Each step runs on output sets of their own, which no network holds.
                List<Outputset> runs = new List<Outputset>();
                List<Output_graph_tuple> tuples = new List<Output_graph_tuple>();
                foreach (NetworkSite networkSite in sites)
                {
                    Outputset run = new Outputset();
                    NetworkEngine.WriteSite(network, networkSite, run, ns => FlowsAt(ns.Site, analysis, method, step, flows[ns]), CapacityScale(analysis, method, step));
                    runs.Add(run);
                    tuples.Add(WriteTuple(target, run, step));
                    siteTuples.Add((networkSite, tuples.Last()));
                }
                networkTuples.Add(WriteNetworkTuple(runs, tuples, step));
                if (step == steps[0] || runs.Select(r => r.OutputSiteVehicle?.Deg_satn ?? 0).DefaultIfEmpty(0).Max() <= PracticalDegreeOfSaturation)
                    selected = step;
            }

            Dictionary<NetworkSite, Outputset> outputsets = engine.WriteSiteOutputs(network, null, ns => FlowsAt(ns.Site, analysis, method, selected, flows[ns]), CapacityScale(analysis, method, selected));
            NetworkOutput output = engine.WriteNetworkOutput(network, null, null, false, outputsets);
            output.Analysis_method = method;
            switch (method)
            {
                case (int)enumSIAnalysisOptions.Sensitivity:
                    output.Selected_parameter_scale = selected;
                    break;
                case (int)enumSIAnalysisOptions.DesignLife:
                    output.Selected_future_year = (int)selected;
                    break;
                case (int)enumSIAnalysisOptions.FlowScale:
                    output.Largest_movement_flow_scale = selected;
                    break;
            }
            foreach (Output_network_graph_tuple tuple in networkTuples)
                tuple.NetworkOutput = output;
            foreach (Outputset outputset in outputsets.Values)
                outputset.Analysis_method = method;
            foreach ((NetworkSite networkSite, Output_graph_tuple tuple) in siteTuples)
                tuple.Outputset = outputsets[networkSite];
            return outputsets;
        }

        /// <summary>
        /// The steps of the analysis (parameter scales, years or flow scales); null for none.
        /// </summary>
        private static List<float> Steps(Analysis analysis, int method)
        {
            float lower, upper, increment;
            switch (method)
            {
                case (int)enumSIAnalysisOptions.Sensitivity:
                    Sensitivity_group group = analysis.SelectedSensitivityGroup;
                    if (group.Is_constant_factor_applied)
                        return new List<float> { group.Constant_factor };
                    (lower, upper, increment) = (group.Lower, group.Upper, group.Increment);
                    break;
                case (int)enumSIAnalysisOptions.DesignLife:
                    Designlife designLife = analysis.DesignLife;
                    if (designLife.Is_constant_num_years_applied)
                        return new List<float> { (float)Math.Round(designLife.Constant_num_years) };
                    (lower, upper, increment) = (0, (float)Math.Round(designLife.Years), 1);
                    break;
                case (int)enumSIAnalysisOptions.FlowScale:
                    Flowscale flowScale = analysis.Flowscale;
                    if (flowScale.Is_constant_factor_applied)
                        return new List<float> { flowScale.Constant_factor };
                    (lower, upper, increment) = (flowScale.Lower, flowScale.Upper, (flowScale.Upper - flowScale.Lower) / 10f);
                    break;
                default:
                    return null;
            }
            List<float> steps = new List<float> { lower };
            for (int i = 1; increment > 0 && lower + i * increment <= upper + increment / 1000f; i++)
                steps.Add(lower + i * increment);
            return steps;
        }

        /// <summary>
        /// The flows of the movements at the step of the analysis (the site's or its network's):
        /// scaled by a flow scale or the demand flow scale of a sensitivity, grown over the years
        /// of a design life by each class's growth rate (that of the analysed volume set when the
        /// site has one).
        /// </summary>
        private static Dictionary<Movement_vehicle_od, Dictionary<int, double>> FlowsAt(Site site, Analysis analysis, int method, float step, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows)
        {
            if (method == (int)enumSIAnalysisOptions.FlowScale || (method == (int)enumSIAnalysisOptions.Sensitivity && analysis.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale))
                return flows.ToDictionary(f => f.Key, f => f.Value.ToDictionary(c => c.Key, c => c.Value * step / 100.0));
            if (method != (int)enumSIAnalysisOptions.DesignLife)
                return flows;

            bool linear = analysis.DesignLife.Growth_model == 0;
            SiteVolumeBin bin = site.SelectedSiteScenario?.SelectedVolumeBin;
            return flows.ToDictionary(f => f.Key, f => f.Value.ToDictionary(c => c.Key, c =>
            {
                double rate = f.Key.ExistingMovVehODMCs.Where(mc => mc.MC_class == c.Key)
                    .Select(mc => (double)(bin == null ? mc.Growth_rate : mc.RetrieveSiteVolumeMovVehODMCFromVolumeBin(bin)?.GrowthRate ?? 0))
                    .DefaultIfEmpty(0).Average() / 100.0;
                return c.Value * (linear ? 1 + rate * step : Math.Pow(1 + rate, step));
            }));
        }

        /// <summary>
        /// The scale of the saturation flow at the step: that of a sensitivity of any parameter
        /// other than the demand flow scale.
        /// </summary>
        private static float CapacityScale(Analysis analysis, int method, float step)
        {
            return method == (int)enumSIAnalysisOptions.Sensitivity && analysis.SelectedSensitivityParameter != (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale ? step / 100f : 1f;
        }

        /// <summary>
        /// The graph tuple of a run at the step: the totals of the site's vehicles, persons and
        /// pedestrians, and the figures of what the results are for (the result target:
        /// 1 vehicles, 2 pedestrians, 3 persons, 4 the lane's approach, 5 a movement, 6 a
        /// pedestrian movement, 7 an approach).
        /// </summary>
        internal static Output_graph_tuple WriteTuple(Result_target target, Outputset run, float step)
        {
            Output_site_vehicle vehicles = run.OutputSiteVehicle;
            Output_site_person persons = run.OutputSitePerson;
            List<Output_movement_vehicle_od> movements = run.Output_movement_vehicle_ods.ToList();
            List<Output_movement_ped> peds = run.Output_movement_peds.ToList();
            float occupancy = vehicles.Flow_total > 0 ? persons.Demand_flow_total / vehicles.Flow_total : 0;
            float vehicleStops = movements.Sum(m => m.Flow_total * m.Stop_rate);
            float pedFlow = peds.Sum(p => p.Demand_flow_total);
            float pedDelay = peds.Sum(p => p.Demand_flow_total * p.Delay_control_average) / 3600f;
            float pedStops = peds.Sum(p => p.Demand_flow_total * p.Stop_rate);
            float pedDistance = peds.Sum(p => p.Demand_flow_total * p.Travel_distance_average) / 1000f;
            float pedTime = peds.Sum(p => p.Demand_flow_total * p.Travel_time_average) / 3600f;

            Output_graph_tuple tuple = new Output_graph_tuple
            {
                X_value = step,
                Cycle_time = run.Output_sequences.FirstOrDefault()?.Cycle_time ?? 0,
                Demand_flow_total_person = persons.Demand_flow_total,
                Arrival_flow_total_person = persons.Arrival_flow_total,
                Demand_flow_total_ped = pedFlow,
                Delay_control_average_veh = vehicles.Delay_control_average,
                Delay_control_average_ped = pedFlow > 0 ? pedDelay * 3600f / pedFlow : 0,
                Delay_control_average_worstmov_ped = peds.Select(p => p.Delay_control_average).DefaultIfEmpty(0).Max(),
                Delay_control_average_worstmov_person = movements.Select(m => m.Delay_control_average).DefaultIfEmpty(0).Max(),
                Level_of_service_veh = vehicles.Level_of_service,
                Delay_control_total_veh = vehicles.Delay_control_total,
                Delay_control_total_person = persons.Delay_control_total,
                Delay_control_total_ped = pedDelay,
                Total_stops_veh = vehicleStops,
                Total_stops_person = vehicleStops * occupancy,
                Total_stops_ped = pedStops,
                Travel_dist_total_veh = vehicles.Travel_distance_total,
                Travel_dist_total_person = persons.Travel_distance_total,
                Travel_dist_total_ped = pedDistance,
                Travel_time_total_veh = vehicles.Travel_time_total,
                Travel_time_total_person = persons.Travel_time_total,
                Travel_time_total_ped = pedTime,
                Stop_rate_veh = vehicles.Flow_total > 0 ? vehicleStops / vehicles.Flow_total : 0,
                Stop_rate_ped = pedFlow > 0 ? pedStops / pedFlow : 0,
                Travel_speed_person = persons.Travel_time_total > 0 ? persons.Travel_distance_total / persons.Travel_time_total : 0,
                Travel_speed_ped = pedTime > 0 ? pedDistance / pedTime : 0,
                Fuel_consumption_total = vehicles.Fuel_consumption_total,
                Carbon_dioxide_total = vehicles.Carbon_dioxide_total,
            };
            tuple.Level_of_service_ped = StandInSiteModel.LevelOfService(tuple.Delay_control_average_ped);

            if (target.Option == 2 || target.Option == 6)
            {
                // Pedestrians: all of them, or the pedestrian movement the results are for.
                List<Output_movement_ped> of = target.Option == 2 ? peds : peds.Where(p => (int)p.Origin == target.Pedmov_origin && (int)p.Type == target.Pedmov_type && p.Stage_no == target.Pedmov_stage_no).ToList();
                float flow = of.Sum(p => p.Demand_flow_total), time = of.Sum(p => p.Demand_flow_total * p.Travel_time_average);
                tuple.Demand_flow_total = tuple.Arrival_flow_total = flow;
                tuple.Delay_control_average = flow > 0 ? of.Sum(p => p.Demand_flow_total * p.Delay_control_average) / flow : 0;
                tuple.Delay_control_average_worstmov = of.Select(p => p.Delay_control_average).DefaultIfEmpty(0).Max();
                tuple.Queue_maxback_percentile = of.Select(p => p.Queue_maxback_mean).DefaultIfEmpty(0).Max();
                tuple.Stop_rate = flow > 0 ? of.Sum(p => p.Demand_flow_total * p.Stop_rate) / flow : 0;
                tuple.Travel_speed = time > 0 ? of.Sum(p => p.Demand_flow_total * p.Travel_distance_average) / time * 3.6f : 0;
                tuple.Level_of_service = StandInSiteModel.LevelOfService(tuple.Delay_control_average);
                return tuple;
            }

            // Vehicles and persons: all movements, those of an approach (that of the lane for a
            // lane) or the movement the results are for (of its class when one is chosen).
            List<Output_movement_vehicle_od> ofTarget;
            switch (target.Option)
            {
                case 4:
                case 7:
                    int origin = target.Option == 4 ? target.Lane_origin : target.Leg_origin;
                    ofTarget = movements.Where(m => m.Entity.Origin == origin).ToList();
                    break;
                case 5:
                    ofTarget = movements.Where(m => m.Entity.Origin == target.Vehmov_origin && m.Entity.Destination == target.Vehmov_dest).ToList();
                    break;
                default:
                    ofTarget = movements;
                    break;
            }
            float Flow(Output_movement_vehicle_od m) => target.Option == 5 && target.MC_class != 0 ? m.Output_movement_vehicle_od_mcs.Where(c => c.MC_class == target.MC_class).Sum(c => c.Flow) : m.Flow_total;
            float vehicleFlow = ofTarget.Sum(Flow);
            float Weighted(Func<Output_movement_vehicle_od, float> value) => vehicleFlow > 0 ? ofTarget.Sum(m => Flow(m) * value(m)) / vehicleFlow : 0;
            float travelTime = ofTarget.Sum(m => Flow(m) * m.Travel_time_average);

            tuple.Demand_flow_total = tuple.Arrival_flow_total = target.Option == 3 ? persons.Demand_flow_total : vehicleFlow;
            tuple.Capacity_effective = ofTarget.Sum(m => m.Capacity_mov);
            tuple.Deg_satn = ofTarget.Select(m => m.Deg_satn).DefaultIfEmpty(0).Max();
            tuple.Practical_spare_capacity = ofTarget.Select(m => m.Practical_spare_capacity).DefaultIfEmpty(0).Min();
            tuple.Delay_control_average = Weighted(m => m.Delay_control_average);
            tuple.Delay_stopline_average = Weighted(m => m.Delay_stopline_average);
            tuple.Delay_control_average_worstmov = ofTarget.Select(m => m.Delay_control_average).DefaultIfEmpty(0).Max();
            tuple.Delay_control_average_worstlane = tuple.Delay_control_average_worstmov;
            tuple.Queue_maxback_percentile = ofTarget.Select(m => m.Queue_maxback_percentile).DefaultIfEmpty(0).Max();
            tuple.Queue_dist_maxback_percentile = ofTarget.Select(m => m.Queue_dist_maxback_percentile).DefaultIfEmpty(0).Max();
            tuple.Stop_rate = Weighted(m => m.Stop_rate);
            tuple.Prop_queued_veh = tuple.Prop_queued_person = Weighted(m => m.Proportion_queued);
            tuple.SpeedEfficiency = Weighted(m => m.SpeedEfficiency);
            tuple.Travel_speed = travelTime > 0 ? ofTarget.Sum(m => Flow(m) * m.Travel_distance_average) / travelTime * 3.6f : 0;
            tuple.Level_of_service = StandInSiteModel.LevelOfService(tuple.Delay_control_average);
            return tuple;
        }

        /// <summary>
        /// The network's graph tuple of a step from its sites' runs and their tuples: flows and
        /// totals summed, the worst of the degrees of saturation, queues and worst delays, the
        /// average delay, stop rate, speed and speed efficiency weighted by the sites' flows, and
        /// the vehicles' and pedestrians' average delays from their totals.
        /// </summary>
        private static Output_network_graph_tuple WriteNetworkTuple(List<Outputset> runs, List<Output_graph_tuple> sites, float step)
        {
            float flow = sites.Sum(t => t.Demand_flow_total);
            float Weighted(Func<Output_graph_tuple, float> value) => flow > 0 ? sites.Sum(t => t.Demand_flow_total * value(t)) / flow : 0;
            float Worst(Func<Output_graph_tuple, float> value) => sites.Select(value).DefaultIfEmpty(0).Max();
            float vehicleFlow = runs.Sum(r => r.OutputSiteVehicle?.Flow_total ?? 0);
            float pedFlow = sites.Sum(t => t.Demand_flow_total_ped);

            Output_network_graph_tuple tuple = new Output_network_graph_tuple
            {
                X_value = step,
                Cycle_time = Worst(t => t.Cycle_time),
                Demand_flow_total = flow,
                Arrival_flow_total = sites.Sum(t => t.Arrival_flow_total),
                Demand_flow_total_person = sites.Sum(t => t.Demand_flow_total_person),
                Arrival_flow_total_person = sites.Sum(t => t.Arrival_flow_total_person),
                Demand_flow_total_ped = pedFlow,
                Capacity_effective = sites.Sum(t => t.Capacity_effective),
                Deg_satn = Worst(t => t.Deg_satn),
                Practical_spare_capacity = sites.Select(t => t.Practical_spare_capacity).DefaultIfEmpty(0).Min(),
                Delay_control_average = Weighted(t => t.Delay_control_average),
                Delay_stopline_average = Weighted(t => t.Delay_stopline_average),
                Delay_control_average_worstmov = Worst(t => t.Delay_control_average_worstmov),
                Delay_control_average_worstlane = Worst(t => t.Delay_control_average_worstlane),
                Delay_control_average_worstmov_ped = Worst(t => t.Delay_control_average_worstmov_ped),
                Delay_control_average_worstmov_person = Worst(t => t.Delay_control_average_worstmov_person),
                Queue_maxback_percentile = Worst(t => t.Queue_maxback_percentile),
                Queue_dist_maxback_percentile = Worst(t => t.Queue_dist_maxback_percentile),
                Stop_rate = Weighted(t => t.Stop_rate),
                Prop_queued_veh = Weighted(t => t.Prop_queued_veh),
                Prop_queued_person = Weighted(t => t.Prop_queued_person),
                SpeedEfficiency = Weighted(t => t.SpeedEfficiency),
                Travel_speed = Weighted(t => t.Travel_speed),
                Delay_control_total_veh = sites.Sum(t => t.Delay_control_total_veh),
                Delay_control_total_person = sites.Sum(t => t.Delay_control_total_person),
                Delay_control_total_ped = sites.Sum(t => t.Delay_control_total_ped),
                Total_stops_veh = sites.Sum(t => t.Total_stops_veh),
                Total_stops_person = sites.Sum(t => t.Total_stops_person),
                Total_stops_ped = sites.Sum(t => t.Total_stops_ped),
                Travel_dist_total_veh = sites.Sum(t => t.Travel_dist_total_veh),
                Travel_dist_total_person = sites.Sum(t => t.Travel_dist_total_person),
                Travel_dist_total_ped = sites.Sum(t => t.Travel_dist_total_ped),
                Travel_time_total_veh = sites.Sum(t => t.Travel_time_total_veh),
                Travel_time_total_person = sites.Sum(t => t.Travel_time_total_person),
                Travel_time_total_ped = sites.Sum(t => t.Travel_time_total_ped),
                Fuel_consumption_total = sites.Sum(t => t.Fuel_consumption_total),
                Carbon_dioxide_total = sites.Sum(t => t.Carbon_dioxide_total),
            };
            tuple.Delay_control_average_veh = vehicleFlow > 0 ? tuple.Delay_control_total_veh * 3600f / vehicleFlow : 0;
            tuple.Delay_control_average_ped = pedFlow > 0 ? tuple.Delay_control_total_ped * 3600f / pedFlow : 0;
            tuple.Level_of_service = StandInSiteModel.LevelOfService(tuple.Delay_control_average);
            tuple.Level_of_service_veh = StandInSiteModel.LevelOfService(tuple.Delay_control_average_veh);
            tuple.Level_of_service_ped = StandInSiteModel.LevelOfService(tuple.Delay_control_average_ped);
            return tuple;
        }
    }
}
