// Stand-in for further outputs of the network analysis engine: a plain model, not the program's.
// A metered roundabout's metering signals run their sequence (its blank phase, then its red one) at
// the cycle the site's signals would get, its phases sharing it as a sequence's do, written as its
// output sequence and phases; each shows its phase time less its intergreen, and the effective
// blank time is the displayed one less the start loss plus the end gain. At signals the critical
// path holds, for each phase in order, the movement class running in it of the largest flow ratio
// (its flow over the saturation flow of its approach's lanes) over the run of consecutive phases it
// runs in (each run once): its green from the green start of the run's first phase to the green
// end of its last, and as its required time the green it needs at a degree of saturation of 0.9
// plus its intergreen, which its green period takes, marked critical. Under Use multiple sequences
// (the site's, or its common control group's) each sequence of the signals is run by the plain
// model in its own run and gets a record of its cycle and of the vehicles' figures of the run (its
// performance index, cost and emissions those of the run's site record). A route's
// persons travel as its vehicles do, each class by the occupancy of the class of the movement it
// enters the route on.
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.SIDNET
{
    internal static partial class StandInSiteModel
    {
        /// <summary>
        /// The sequence run in place of the sequence in use (in a run of each sequence); null in
        /// the site's run.
        /// </summary>
        [ThreadStatic]
        private static Sequence _sequenceOfRun;

        /// <summary>
        /// Writes the metering of a metered roundabout, the critical path at signals and, under
        /// Use multiple sequences, a record of each sequence's run, after the movements, the
        /// sequence and the green periods are written.
        /// </summary>
        private static void WriteOutputs(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, float capacityScale, int networkCycle)
        {
            Site site = networkSite.Site;
            if (site.IsRoundaboutMetered && site.Rou_MeteredRedPhase != null)
                WriteMetering(networkSite, outputset, flows);
            if (site.Sitecontroltype != enumSISiteControlTypes.Signalised || outputset.CurrentOutputSequence == null)
                return;
            WriteCriticalPath(networkSite, outputset);
            if (_sequenceOfRun != null || !(networkSite.NetworkCCG?.Is_multi_sequence_enabled ?? site.Is_multi_sequence_enabled))
                return;
            List<Sequence> sequences = networkSite.SortedSequences.ToList();
            for (int i = 0; i < sequences.Count; i++)
            {
                Outputset run = new Outputset();
                _sequenceOfRun = sequences[i];
                try
                {
                    Write(networkSite, run, flows, capacityScale, networkCycle);
                }
                finally
                {
                    _sequenceOfRun = null;
                }
                Output_graph_tuple figures = StandInDemandAnalysis.WriteTuple(new Result_target { Option = 1 }, run, 0);
                new Output_multisequence_analysis
                {
                    Seq_position = i,
                    Cycle_time = figures.Cycle_time,
                    Capacity_effective = figures.Capacity_effective,
                    Deg_satn = figures.Deg_satn,
                    Practical_spare_capacity = figures.Practical_spare_capacity,
                    Delay_control_average = figures.Delay_control_average,
                    Queue_maxback_percentile = figures.Queue_maxback_percentile,
                    Queue_dist_maxback_percentile = figures.Queue_dist_maxback_percentile,
                    Stop_rate = figures.Stop_rate,
                    Travel_speed = figures.Travel_speed,
                    SpeedEfficiency = figures.SpeedEfficiency,
                    Fuel_consumption_total = figures.Fuel_consumption_total,
                    Carbon_dioxide_total = figures.Carbon_dioxide_total,
                    Carbon_monoxide_total = run.OutputSiteVehicle.Carbon_monoxide_total,
                    Hydrocarbons_total = run.OutputSiteVehicle.Hydrocarbons_total,
                    Nox_total = run.OutputSiteVehicle.Nox_total,
                    Operating_cost_total = run.OutputSiteVehicle.Operating_cost_total,
                    Performance_index = run.OutputSiteVehicle.Performance_index,
                }.Outputset = outputset;
            }
        }

        private static void WriteMetering(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows)
        {
            Site site = networkSite.Site;
            WriteSequence(networkSite, outputset, flows, 0);
            foreach (Output_sequence metering in outputset.Output_sequences)
                metering.Entity.RoundaboutMeteringRedPhase = 1;
            Phase blank = site.Rou_MeteredBlankPhase, red = site.Rou_MeteredRedPhase;
            Sequence sequence = site.Rou_MeteredSequence;
            int cycle = Cycle(site, sequence, new List<Phase> { blank, red }, flows, out _);
            int blankTime = sequence.Cycle_time_option == 3 && (int)blank.Phase_time + (int)red.Phase_time == cycle ? (int)blank.Phase_time : cycle - cycle / 2;
            int displayedBlank = Math.Max(0, blankTime - (int)(blank.Yellow_time + blank.All_red_time));
            int effectiveBlank = displayedBlank - site.Rou_metered_start_loss + site.Rou_metered_end_gain;
            new Output_site_meteredroundabout
            {
                Metered_displayed_blank = displayedBlank,
                Metered_displayed_red = Math.Max(0, cycle - blankTime - (int)(red.Yellow_time + red.All_red_time)),
                Metered_effective_blank = effectiveBlank,
                Metered_effective_red = cycle - effectiveBlank,
                Blank_time_ratio = (float)effectiveBlank / cycle,
            }.Outputset = outputset;
        }

        private static void WriteCriticalPath(NetworkSite networkSite, Outputset outputset)
        {
            List<Phase> phases = SequenceInUse(networkSite).SortedPhases.ToList();
            Output_sequence outputSequence = outputset.CurrentOutputSequence;
            List<Output_phase> outputPhases = outputSequence.SortedOutputPhases.ToList();
            int n = phases.Count;
            Output_phase_mov_timing_path path = new Output_phase_mov_timing_path { Position = 0 };
            path.Outputset = outputset;
            List<(Output_movement_vehicle_od_mc, int)> taken = new List<(Output_movement_vehicle_od_mc, int)>();
            bool RunsIn(Phase phase, Output_movement_vehicle_od_mc c) => phase.CurrentVersionPhaseMovementVehicles.Any(m => m.Running && m.MC_class == c.MC_class
                && m.Movement_vehicle_origin == c.Output_movement_vehicle_od.Origin && m.Movement_vehicle_destination == c.Output_movement_vehicle_od.Destination);
            float FlowRatio(Output_movement_vehicle_od_mc c) => c.Flow / (SaturationFlow * Math.Max(1, networkSite.Site.Legs.FirstOrDefault(l => l.Orientation == c.Output_movement_vehicle_od.Origin)?.NumApproachLanes ?? 1));
            for (int i = 0; i < n; i++)
            {
                Output_movement_vehicle_od_mc critical = outputset.Output_movement_vehicle_ods.SelectMany(m => m.Output_movement_vehicle_od_mcs)
                    .Where(c => RunsIn(phases[i], c)).OrderByDescending(FlowRatio).FirstOrDefault();
                if (critical == null)
                    continue;
                // Its green period is the run of phases (as the green periods number them) that holds this phase.
                List<(int Start, int End)> runs = Runs(phases.Select(p => RunsIn(p, critical)).ToList());
                int period = runs.FindIndex(r => r.Start <= r.End ? r.Start <= i && i <= r.End : i >= r.Start || i <= r.End);
                (int start, int end) = runs[period];
                if (taken.Contains((critical, start)))
                    continue;
                taken.Add((critical, start));
                int green = Green(outputPhases, runs[period], outputSequence.Cycle_time).Green;
                Output_phase_mov_timing_path_mov movement = new Output_phase_mov_timing_path_mov
                {
                    Position = taken.Count - 1,
                    Mov_type = 1,
                    Origin = critical.Output_movement_vehicle_od.Entity.Origin,
                    Destination = critical.Output_movement_vehicle_od.Entity.Destination,
                    MC_class = critical.MC_class,
                    Start_phase = outputPhases[start].Position,
                    End_phase = outputPhases[end].Position,
                    Greenperiod = period + 1,
                    MaxGreenPeriod = runs.Count,
                    Critical_mov = true,
                    Green_time = green,
                    Eff_green = green,
                    Reqd_time = FlowRatio(critical) * outputSequence.Cycle_time / 0.9f + outputPhases[start].Start_intergreen,
                };
                movement.Output_phase_mov_timing_path = path;
                (movement.OutputMovVehODMCGP.Critical_mov, movement.OutputMovVehODMCGP.Reqd_time) = (true, movement.Reqd_time);
            }
        }

        /// <summary>
        /// Writes the persons' travel along the route beside its vehicles' travel (from the
        /// outputs of the movements it makes).
        /// </summary>
        internal static void WriteRoutePerson(Output_route_movement_based_vehicle travel, List<Output_movement_vehicle_od> movements)
        {
            float Occupancy(int mcClass) => movements.SelectMany(m => m.Output_movement_vehicle_od_mcs).FirstOrDefault(c => c.MC_class == mcClass && c.Flow > 0)?.MovVehODMC?.Occupancy ?? 0;
            new Output_route_movement_based_person
            {
                TravelDistanceAverage = travel.TravelDistanceAverage,
                TravelTimeAverage = travel.TravelTimeAverage,
                TravelDelayAverage = travel.TravelDelayAverage,
                RouteStopRate = travel.RouteStopRate,
                TravelSpeed = travel.TravelSpeed,
                TravelDistanceTotal = travel.Output_route_movement_based_vehicle_mcs.Sum(c => c.TravelDistanceTotal * Occupancy(c.MC_class)),
                TravelTimeTotal = travel.Output_route_movement_based_vehicle_mcs.Sum(c => c.TravelTimeTotal * Occupancy(c.MC_class)),
            }.NetworkOutput = travel.NetworkOutput;
        }
    }
}
