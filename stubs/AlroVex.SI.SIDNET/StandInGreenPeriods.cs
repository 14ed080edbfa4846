// Stand-in for the green periods of the network analysis engine: a plain model, not the program's.
// At signals each movement class and pedestrian movement gets one green period for each run of
// consecutive phases (round the cycle) of the sequence in use in which its phase movement runs,
// numbered from 1 in phase order: its displayed and effective green run from the green start of
// the run's first phase to the green end of its last. A class takes as its saturation flow its
// share (its part of the movement's flow, or an equal part if the movement has none) of that of the
// approach lanes that carry its movement, and
// the movement's flow ratio (its flow over that saturation flow); a pedestrian movement takes the
// fixed saturation flow of a lane, and its flow over that as its flow ratio.
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.SIDNET
{
    internal static partial class StandInSiteModel
    {
        /// <summary>
        /// Writes the green periods of the movement classes and pedestrian movements and their
        /// number, after the sequence and the lanes are written.
        /// </summary>
        private static void WriteGreenPeriods(NetworkSite networkSite, Outputset outputset)
        {
            Sequence sequence = SequenceInUse(networkSite);
            Output_sequence outputSequence = outputset.CurrentOutputSequence;
            if (sequence == null || outputSequence == null)
                return;
            List<Phase> phases = sequence.SortedPhases.ToList();
            List<Output_phase> outputPhases = outputSequence.SortedOutputPhases.ToList();
            foreach (Output_movement_vehicle_od movement in outputset.Output_movement_vehicle_ods)
            {
                float satnFlow = outputset.Output_legs.Where(l => l.Entity.Orientation == movement.Entity.Origin).SelectMany(l => l.Output_lanes)
                    .Where(l => l.Output_lane_ods.Any(o => o.Destination == movement.Destination && o.Calc_exists)).Sum(l => l.Satn_flow);
                foreach (Output_movement_vehicle_od_mc movementMC in movement.Output_movement_vehicle_od_mcs)
                {
                    float share = movement.Flow_total > 0 ? movementMC.Flow / movement.Flow_total : 1f / movement.Output_movement_vehicle_od_mcs.Count(c => c.Calc_exists);
                    List<(int Start, int End)> runs = Runs(phases.Select(p => p.CurrentVersionPhaseMovementVehicles.Any(m => m.Running && m.MC_class == movementMC.MC_class
                        && m.Movement_vehicle_origin == movement.Origin && m.Movement_vehicle_destination == movement.Destination)).ToList());
                    movementMC.Green_periods = runs.Count;
                    for (int i = 0; i < runs.Count; i++)
                    {
                        (int start, int end, int green) = Green(outputPhases, runs[i], outputSequence.Cycle_time);
                        new Output_movement_vehicle_od_mc_gp
                        {
                            Greenperiod = i + 1,
                            Start_phase = outputPhases[runs[i].Start].Position,
                            End_phase = outputPhases[runs[i].End].Position,
                            Displayed_start_time = start,
                            Displayed_end_time = end,
                            Displayed_green_time = green,
                            Eff_start_time = start,
                            Eff_end_time = end,
                            Eff_green = green,
                            Satn_flow = satnFlow * share,
                            Flow_ratio = satnFlow > 0 ? movement.Flow_total / satnFlow : 0,
                            Coord_mov_runs = i == 0,
                        }.Output_movement_vehicle_od_mc = movementMC;
                    }
                }
            }
            foreach (Output_movement_ped ped in outputset.Output_movement_peds)
            {
                List<(int Start, int End)> runs = Runs(phases.Select(p => p.CurrentVersionPhaseMovementPeds.Any(m => m.Running && (int)m.Movement_ped_origin == ped.Entity.Origin
                    && m.Movement_ped_type == ped.Entity.Type && m.Movement_ped_stage_no == ped.Stage_no)).ToList());
                ped.Green_periods = runs.Count;
                for (int i = 0; i < runs.Count; i++)
                {
                    (int start, int end, int green) = Green(outputPhases, runs[i], outputSequence.Cycle_time);
                    new Output_movement_ped_gp
                    {
                        Greenperiod = i + 1,
                        Start_phase = outputPhases[runs[i].Start].Position,
                        End_phase = outputPhases[runs[i].End].Position,
                        Displayed_start_time = start,
                        Displayed_end_time = end,
                        Total_walk_time = green,
                        Eff_start_time = start,
                        Eff_end_time = end,
                        Eff_green = green,
                        Satn_flow = SaturationFlow,
                        Flow_ratio = ped.Demand_flow_total / SaturationFlow,
                    }.Output_movement_ped = ped;
                }
            }
        }

        /// <summary>
        /// The runs of consecutive phases (round the cycle) in which a movement runs, by the index
        /// of their first and last phases, in phase order.
        /// </summary>
        private static List<(int Start, int End)> Runs(List<bool> running)
        {
            List<(int Start, int End)> runs = new List<(int Start, int End)>();
            bool all = running.All(r => r);
            for (int i = 0; i < running.Count; i++)
            {
                if (!running[i] || (all ? i > 0 : running[(i + running.Count - 1) % running.Count]))
                    continue;
                int end = i;
                while (running[(end + 1) % running.Count] && (end + 1) % running.Count != i)
                    end = (end + 1) % running.Count;
                runs.Add((i, end));
            }
            return runs;
        }

        /// <summary>
        /// The start, end and length of the green of a run: from the green start of its first phase
        /// to the green end of its last, round the cycle.
        /// </summary>
        private static (int Start, int End, int Green) Green(List<Output_phase> phases, (int Start, int End) run, int cycle)
        {
            int start = phases[run.Start].Green_start, end = phases[run.End].Green_end;
            return (start, end, end > start ? end - start : end - start + cycle);
        }
    }
}
