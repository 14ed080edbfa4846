// Stand-in for the lane model of the network analysis engine: a plain model, not the program's.
// Each approach lane gets an equal share of each class flow of each movement of its leg among the
// approach lanes that let the class make the movement (all the leg's approach lanes when none does).
// Its capacity is the fixed saturation flow (1800 veh/h) times the green share (0.45 at signals, 0.6
// elsewhere), but away from signals an opposed movement (at a roundabout every movement) gives way by
// gap acceptance (OpposingOf) and the lane's capacity serves each of its movements' flows at that
// movement's capacity; its degree of saturation, delay, level of service and queue grow as a movement's, and
// its utilisation is its degree of saturation over the highest of its leg; its queue storage ratios
// are its queues' lengths over its length (else its approach distance), its probability of
// blockage exp(-1 / average ratio), the chance a queue spread exponentially about its average
// passes the lane's length, and its approach (with its classes and movements) takes those of its
// worst lane. A signalised lane has one green period of that share of the cycle. An opposed
// movement's gap acceptance cycle is exp(q x gap) / q s for its opposing flow q (pcu/s, with its
// opposing pedestrians away from a roundabout), the mean time from one gap of at least the
// critical gap to the next; its unblocked time ratio is its capacity x headway / 3600 s, its
// unblocked time that share of the cycle and its blocked time the rest (all 0 but the ratio with
// no opposing flow); a lane takes those of the
// opposed movement it serves with the least unblocked time ratio. Each roundabout exit with a
// staged crossing on its exit
// side (the second stage) has vehicles give way to its pedestrians: the conflict zone is the crossing
// distance (else the width of the exit lanes), the critical gap the time to walk it, the follow-up
// headway that of the saturation flow, and each exit lane's capacity
// 3600 / headway x exp(-pedestrian flow x (gap - headway / 2) / 3600 s). A slip lane's movements
// give way to the pedestrians of its zebra crossing likewise (WriteZebraCrossing).
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.SIDNET
{
    internal static partial class StandInSiteModel
    {
        private const float QueueSpace = 7f;

        /// <summary>
        /// Writes the output of each approach lane of each leg (with its class, movement and green
        /// period records) and the exit pedestrian effects of a roundabout, after the legs, the
        /// sequence and the pedestrian movements are written.
        /// </summary>
        private static void WriteLanes(NetworkSite networkSite, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows)
        {
            Site site = networkSite.Site;
            foreach (Output_leg outputLeg in outputset.Output_legs.ToList())
            {
                Leg leg = site.Legs.FirstOrDefault(l => (int)l.Orientation == outputLeg.Entity.Orientation);
                if (leg == null)
                    continue;
                NetworkLeg networkLeg = networkSite.NetworkLegs.FirstOrDefault(l => l.Leg == leg);
                WriteApproachLanes(leg, outputLeg, outputset, flows, networkLeg != null && networkLeg.ConnectedLegs.Any());
                if (site.IsRoundabout)
                    WriteExitPedestrianEffects(leg, outputLeg, outputset);
            }
        }

        private static void WriteApproachLanes(Leg leg, Output_leg outputLeg, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, bool connected)
        {
            List<Lane> lanes = leg.SortedApproachLanes.ToList();
            if (!lanes.Any())
                return;
            bool signals = leg.Site.Sitecontroltype == enumSISiteControlTypes.Signalised;
            float greenShare = signals ? 0.45f : 0.6f;
            float baseDelay = signals ? 15f : 8f;
            float capacity = SaturationFlow * greenShare;

            // The flow of each class of each movement of the leg on each lane.
            List<Movement_vehicle_od> movements = leg.SortedExistingMovVehODs.ToList();
            Dictionary<Lane, Dictionary<Movement_vehicle_od, Dictionary<int, float>>> laneFlows = lanes.ToDictionary(l => l, l => movements.ToDictionary(m => m, m => new Dictionary<int, float>()));
            List<int> classes = new List<int>();
            foreach (Movement_vehicle_od movement in movements)
            {
                Dictionary<int, double> classFlows;
                if (!flows.TryGetValue(movement, out classFlows))
                    continue;
                foreach (KeyValuePair<int, double> classFlow in classFlows)
                {
                    if (!classes.Contains(classFlow.Key))
                        classes.Add(classFlow.Key);
                    List<Lane> allowing = lanes.Where(l => Allows(l, movement, classFlow.Key)).ToList();
                    if (!allowing.Any())
                        allowing = lanes;
                    foreach (Lane lane in allowing)
                        laneFlows[lane][movement][classFlow.Key] = (float)classFlow.Value / allowing.Count;
                }
            }
            classes.Sort();

            // Away from signals each opposed movement's lanes give way by gap acceptance, and a lane's
            // capacity serves its movements' flows at their capacities (the fixed one unopposed).
            Dictionary<Movement_vehicle_od, GapAcceptance> gaps = signals ? new Dictionary<Movement_vehicle_od, GapAcceptance>() : movements.ToDictionary(m => m, m => OpposingOf(m, leg, outputset, flows, capacity));
            float MovementCapacity(Movement_vehicle_od m) => gaps.TryGetValue(m, out GapAcceptance g) && g.Opposed ? g.Capacity : capacity;
            Dictionary<Lane, float> laneCapacities = lanes.ToDictionary(l => l, l =>
            {
                float laneFlow = laneFlows[l].Values.Sum(c => c.Values.Sum());
                return laneFlow > 0 ? laneFlow / movements.Sum(m => laneFlows[l][m].Values.Sum() / MovementCapacity(m)) : capacity;
            });
            float maxDegSatn = lanes.Max(l => laneFlows[l].Values.Sum(c => c.Values.Sum()) / laneCapacities[l]);
            int cycle = outputset.Output_sequences.FirstOrDefault()?.Cycle_time ?? 0;
            int greenStart = outputset.Output_sequences.FirstOrDefault()?.Output_phases.OrderBy(p => p.Position).FirstOrDefault()?.Green_start ?? 0;
            Movement_ped zebra = leg.MovementPedSlipLaneZebraCrossing_Existing;
            List<Movement_vehicle_od> zebraMovements = leg.ExistingMovementVehODs_ForPedZebraCrossing.ToList();
            foreach (Lane lane in lanes)
            {
                float laneCapacity = laneCapacities[lane];
                float flow = laneFlows[lane].Values.Sum(c => c.Values.Sum());
                float heavy = laneFlows[lane].Values.Sum(c => c.TryGetValue(Movement_class.HV, out float f) ? f : 0);
                float x = flow / laneCapacity;
                float delay = Math.Min(300f, baseDelay / (1f - Math.Min(x, 0.95f)));
                float queue = flow * delay / 3600f;
                float storage = lane.Length > 0 ? lane.Length : leg.Approach_distance > 0 ? leg.Approach_distance : DefaultDistance;
                float served = Math.Min(flow, laneCapacity);
                float constrained = flow > 0 ? served / flow : 1f;
                GapAcceptance laneGap = movements.Where(m => gaps.TryGetValue(m, out GapAcceptance g) && g.Opposed && (lane.HasDestinationInMovement(m) || laneFlows[lane][m].Values.Sum() > 0))
                    .Select(m => gaps[m]).OrderBy(g => g.UnblockedRatio).FirstOrDefault() ?? new GapAcceptance();
                // A connected lane's share of its approach's net inflow (by its flow; equal shares
                // when the approach has none), and upstream the rest of its stop-line flow.
                float inflow = !connected ? 0 : outputLeg.Flow_total > 0 ? outputLeg.Net_inflow_capconstr * flow / outputLeg.Flow_total : outputLeg.Net_inflow_capconstr / lanes.Count;
                Output_lane output = new Output_lane
                {
                    Laneno = lane.Laneno,
                    Control_type = lane.Control_type,
                    Is_nw_connected = connected,
                    Net_inflow = inflow,
                    Net_inflow_capconstr = inflow,
                    Upstr_flow_after_exit_sl = connected ? served - inflow : 0,
                    Flow_total = flow,
                    Flow_total_capconstr = served,
                    Flow_LV = flow - heavy,
                    Flow_LV_capconstr = (flow - heavy) * constrained,
                    Flow_HV = heavy,
                    Flow_HV_capconstr = heavy * constrained,
                    Flow_HV_pct = flow > 0 ? heavy / flow * 100f : 0,
                    Flow_HV_pct_capconstr = flow > 0 ? heavy / flow * 100f : 0,
                    Capacity = laneCapacity,
                    Contlane_affect_by_adjshortlane = -1,
                    Deg_satn = x,
                    Util_factor = maxDegSatn > 0 ? x / maxDegSatn : 1f,
                    Delay_ctrl = delay,
                    Minimum_delay = baseDelay,
                    Level_of_service = LevelOfService(delay),
                    Queue_maxback_mean = queue,
                    Queue_maxback_percentile = queue * 1.5f,
                    Queue_dist_maxback_mean = queue * QueueSpace,
                    Queue_dist_maxback_percentile = queue * 1.5f * QueueSpace,
                    Queue_space = QueueSpace,
                    Queue_storage_ratio_avg = queue * QueueSpace / storage,
                    Queue_storage_ratio_percentile = queue * 1.5f * QueueSpace / storage,
                    Prob_blockage = queue > 0 ? (float)Math.Exp(-storage / (queue * QueueSpace)) : 0,
                    Prop_queued = Math.Min(1f, x),
                    Stop_rate = Math.Min(1f, 0.5f + 0.5f * x),
                    Headway = flow > 0 ? 3600f / flow : 0,
                    Gap_accept_cycle_time = laneGap.Cycle,
                    Gap_accept_blocked_time = laneGap.Blocked,
                    Gap_accept_unblocked_time = laneGap.Unblocked,
                    Unblocked_time_ratio = laneGap.UnblockedRatio,
                    Opposing_ped_factor = movements.Where(m => gaps.ContainsKey(m) && gaps[m].Pedestrians > 0 && laneFlows[lane][m].Values.Sum() > 0).Select(m => gaps[m].PedestrianFactor).DefaultIfEmpty(1f).First(),
                    Satn_flow = SaturationFlow,
                    Satn_headway = 3600f / SaturationFlow,
                    Satflow_basic = SaturationFlow,
                    Satflow_basic_adj = SaturationFlow,
                    Adjfactor_lanewidth = 1f,
                    Adjfactor_grade = 1f,
                    Adjfactor_parking = 1f,
                    Adjfactor_buses = 1f,
                    Adjfactor_flowscale = 1f,
                    Adjfactor_trafficflow = 1f,
                    Green_periods = signals ? 1 : 0,
                    Perc_arriving_during_green = signals ? greenShare * 100f : 0,
                    Platoon_ratio = 1f,
                    Progression_factor_delay = 1f,
                    Progression_factor_queue = 1f,
                };
                output.Output_leg = outputLeg;

                foreach (int mcClass in classes)
                {
                    float classFlow = laneFlows[lane].Values.Sum(c => c.TryGetValue(mcClass, out float f) ? f : 0);
                    Output_leg_mc legMC = outputLeg.Output_leg_mcs.FirstOrDefault(c => c.MC_class == mcClass);
                    float classInflow = !connected || legMC == null ? 0 : legMC.Flow > 0 ? legMC.Net_inflow_capconstr * classFlow / legMC.Flow : legMC.Net_inflow_capconstr / lanes.Count;
                    new Output_lane_mc
                    {
                        MC_class = mcClass,
                        Calc_exists = classFlow > 0 || movements.Any(m => Allows(lane, m, mcClass)),
                        Flow_total = classFlow,
                        Flow_total_capconstr = classFlow * constrained,
                        Net_inflow = classInflow,
                        Net_inflow_capconstr = classInflow,
                        Upstr_flow_after_exit_sl = connected ? classFlow * constrained - classInflow : 0,
                    }.Output_lane = output;
                }

                // One record a movement of the leg, in the order of the leg's movements (the
                // destination columns of the lane flows tables).
                foreach (Movement_vehicle_od movement in movements)
                {
                    float movementFlow = laneFlows[lane][movement].Values.Sum();
                    Output_lane_od outputOD = new Output_lane_od
                    {
                        Destination = movement.Destination,
                        Calc_exists = movementFlow > 0 || lane.HasDestinationInMovement(movement),
                        Flow = movementFlow,
                        Flow_capconstr = movementFlow * constrained,
                        Capacity = flow > 0 ? laneCapacity * movementFlow / flow : 0,
                        Minimum_delay = baseDelay,
                    };
                    outputOD.Output_lane = output;
                    if (gaps.TryGetValue(movement, out GapAcceptance gap) && gap.Opposed)
                    {
                        float pcu = movementFlow > 0 ? laneFlows[lane][movement].Sum(c => c.Value * PcuEquivalent(leg.Site, c.Key)) / movementFlow : 1f;
                        outputOD.Lane_output_type = leg.Site.IsRoundabout ? lane.IsShortLane ? 5 : 1 : 0;
                        outputOD.Opposing_flow = gap.Opposing;
                        outputOD.Opposing_flow_pcu = gap.OpposingPcu;
                        outputOD.Opposing_flow_ped = gap.Pedestrians;
                        outputOD.Rou_ped_entry_adj_factor = gap.PedestrianEntryFactor;
                        outputOD.HVE_for_entry = outputOD.HVE_pcu = pcu;
                        outputOD.Crit_gap = gap.CriticalGap;
                        outputOD.Foll_up_hdwy = gap.Followup;
                        outputOD.Critical_spacing = gap.CriticalGap * (movement.Approach_speed > 0 ? movement.Approach_speed / 3.6f : FreeSpeed);
                        outputOD.Gap_accept_cycle_time = gap.Cycle;
                        outputOD.Gap_accept_blocked_time = gap.Blocked;
                        outputOD.Gap_accept_unblocked_time = gap.Unblocked;
                        outputOD.Unblocked_time_ratio = gap.UnblockedRatio;
                    }
                    if (zebra != null && lane.IsSlipLane && zebraMovements.Contains(movement) && lane.HasDestinationInMovement(movement))
                        WriteZebraCrossing(outputOD, lane, movement, zebra, outputset);
                }

                if (signals)
                {
                    int green = (int)Math.Round(cycle * greenShare);
                    new Output_lane_greenperiod
                    {
                        Greenperiod = 1,
                        Subcycle = 1,
                        Green_start_time = greenStart,
                        Green_end_time = greenStart + green,
                        Eff_green_start = greenStart,
                        Eff_green_end = greenStart + green,
                        Green_ratio = greenShare,
                        Satflow_full = SaturationFlow,
                        Satflow_laneblock_adj = SaturationFlow,
                        Satflow_reduced = SaturationFlow,
                        Queue_discharge_rate = SaturationFlow,
                        Capacity = capacity,
                        Flow_ratio = flow / SaturationFlow,
                        Green_satn_time = cycle * flow / SaturationFlow,
                    }.Output_lane = output;
                }
            }

            // The approach, its classes and its movements (as a movement's blockage, its
            // approach's) take the storage ratios and blockage of its worst lane.
            outputLeg.Queue_storage_ratio_avg = outputLeg.Output_lanes.Max(l => l.Queue_storage_ratio_avg);
            outputLeg.Queue_storage_ratio_percentile = outputLeg.Output_lanes.Max(l => l.Queue_storage_ratio_percentile);
            outputLeg.Prob_blockage = outputLeg.Output_lanes.Max(l => l.Prob_blockage);
            foreach (Output_leg_mc legMC in outputLeg.Output_leg_mcs)
                (legMC.Queue_storage_ratio_avg, legMC.Queue_storage_ratio_percentile, legMC.Prob_blockage) = (outputLeg.Queue_storage_ratio_avg, outputLeg.Queue_storage_ratio_percentile, outputLeg.Prob_blockage);
            foreach (Output_movement_vehicle_od movement in outputset.Output_movement_vehicle_ods.Where(m => m.Entity.Origin == (int)leg.Orientation))
            {
                (movement.Queue_storage_ratio_avg, movement.Queue_storage_ratio_percentile) = (outputLeg.Queue_storage_ratio_avg, outputLeg.Queue_storage_ratio_percentile);
                foreach (Output_movement_vehicle_od_mc movementMC in movement.Output_movement_vehicle_od_mcs)
                    (movementMC.Queue_storage_ratio_avg, movementMC.Queue_storage_ratio_percentile) = (outputLeg.Queue_storage_ratio_avg, outputLeg.Queue_storage_ratio_percentile);
            }
        }

        /// <summary>
        /// The gap acceptance of a movement at an unsignalised site: the flows (in vehicles and in
        /// pcu) and the pedestrians that oppose it, its critical gap and follow-up headway, the
        /// capacity of a lane for it and its gap acceptance cycle, blocked and unblocked time and
        /// unblocked time ratio.
        /// </summary>
        private sealed class GapAcceptance
        {
            public bool Opposed;
            public float Opposing, OpposingPcu, Pedestrians, PedestrianFactor = 1f, PedestrianEntryFactor = 1f, CriticalGap, Followup, Capacity, Cycle, Blocked, Unblocked, UnblockedRatio;
        }

        /// <summary>
        /// The movement's gap acceptance. At a roundabout the circulating flow opposes it (the
        /// movements from the other legs that pass its leg's entry on their way round) and the
        /// entry's crossing (the staged crossing's first stage) cuts its capacity by its entry
        /// factor exp(-pedestrian flow x time to walk the crossing / 3600 s); elsewhere the
        /// movements and pedestrians that the priorities give as opposing it, each by its
        /// proportion opposing (the pedestrians at their adjusted flow). The follow-up headway and
        /// critical gap are the movement's (at a roundabout while they are user-given) (a headway not given that of
        /// the saturation flow, the gap no less than it); a lane's capacity for it is, as for a
        /// merge, at least its minimum departures a minute, 3600 / headway x exp(-opposing flow x
        /// (gap - headway / 2) / 3600 s) (the opposing flow in pcu, with the opposing pedestrians
        /// away from a roundabout), times the entry factor at a roundabout, times the share of the
        /// saturation flow its capacity unopposed is, and no more than that capacity. Its gap acceptance
        /// cycle is exp(q x gap) / q s for that opposing flow q a second; the unblocked time ratio
        /// capacity x headway / 3600 s gives the unblocked share of the cycle, the rest is blocked.
        /// </summary>
        private static GapAcceptance OpposingOf(Movement_vehicle_od movement, Leg leg, Outputset outputset, Dictionary<Movement_vehicle_od, Dictionary<int, double>> flows, float unopposed)
        {
            Site site = leg.Site;
            // A roundabout's values count while ticked as user-given; elsewhere, as the sign-control input
            // report prints them, the typed values stand.
            bool given = movement.Is_gap_acceptance_usergiven || !site.IsRoundabout;
            GapAcceptance gap = new GapAcceptance { Followup = given && movement.Followup_headway > 0 ? movement.Followup_headway : 3600f / SaturationFlow };
            gap.CriticalGap = Math.Max(given ? movement.Critical_gap : 0, gap.Followup);
            List<(Dictionary<int, double> Flows, float Share)> opposing = site.IsRoundabout
                ? flows.Where(f => f.Key.Origin != leg.Orientation && PassesEntry(f.Key, leg.Orientation, site.Driveonleft)).Select(f => (f.Value, 1f)).ToList()
                : movement.OpposingMovementVehs.Where(o => o.Opposing)
                    .SelectMany(o => flows.Where(f => f.Key.Origin == o.Opposingmovement_vehicle_origin && f.Key.Destination == o.Opposingmovement_vehicle_destination).Select(f => (f.Value, o.Proportionopposing / 100f))).ToList();
            gap.Opposing = opposing.Sum(o => (float)o.Flows.Values.Sum() * o.Share);
            gap.OpposingPcu = opposing.Sum(o => (float)o.Flows.Sum(c => c.Value * PcuEquivalent(site, c.Key)) * o.Share);
            float pedestrians = 0;
            if (site.IsRoundabout)
            {
                gap.Opposed = true;
                Movement_ped crossing = leg.MovementPedStage1;
                Output_movement_ped entry = PedestrianOutput(outputset, crossing);
                if (entry != null)
                {
                    float zone = crossing.Crossing_distance > 0 ? crossing.Crossing_distance : leg.SortedApproachLanes.Sum(l => l.Width);
                    gap.Pedestrians = entry.Demand_flow_total_adj;
                    pedestrians = entry.Demand_flow_total;
                    gap.PedestrianEntryFactor = (float)Math.Exp(-gap.Pedestrians * zone / (crossing.Walking_speed > 0 ? crossing.Walking_speed : WalkingSpeed) / 3600f);
                }
            }
            else
            {
                gap.Opposed = movement.IsOpposed;
                foreach (Opposingmovement_ped o in movement.CurrentVersionOpposingMovementPeds.Where(o => o.Opposing && o.IsOpposingMovPedExisting))
                {
                    Output_movement_ped crossing = PedestrianOutput(outputset, o.OpposingMovementPed);
                    gap.Pedestrians += (crossing?.Demand_flow_total_adj ?? 0) * o.Proportionopposing / 100f;
                    pedestrians += (crossing?.Demand_flow_total ?? 0) * o.Proportionopposing / 100f;
                }
            }
            if (pedestrians > 0)
                gap.PedestrianFactor = gap.Pedestrians / pedestrians;
            float opposed = gap.OpposingPcu + (site.IsRoundabout ? 0 : gap.Pedestrians);
            gap.Capacity = Math.Max(movement.Minimum_departures * 60f, 3600f / gap.Followup * (float)Math.Exp(-opposed * (gap.CriticalGap - gap.Followup / 2f) / 3600f) * gap.PedestrianEntryFactor);
            float rate = opposed / 3600f;
            gap.UnblockedRatio = gap.Capacity * gap.Followup / 3600f;
            // It gets the share of that an unopposed movement gets of the saturation flow, and no
            // more than its capacity unopposed.
            gap.Capacity = Math.Max(movement.Minimum_departures * 60f, Math.Min(unopposed, gap.Capacity * unopposed / SaturationFlow));
            gap.Cycle = rate > 0 ? (float)Math.Exp(rate * gap.CriticalGap) / rate : 0;
            gap.Unblocked = gap.Cycle * gap.UnblockedRatio;
            gap.Blocked = gap.Cycle - gap.Unblocked;
            return gap;
        }

        /// <summary>
        /// True when the movement passes the entry of the leg on its way round a roundabout (legs
        /// are numbered clockwise; vehicles go round clockwise under the drive-on-left rule, else
        /// anticlockwise; a U-turn passes every other leg).
        /// </summary>
        private static bool PassesEntry(Movement_vehicle_od movement, enumSILegOrientations leg, bool driveOnLeft)
        {
            int sign = driveOnLeft ? 1 : -1;
            int steps = (((int)movement.Destination - (int)movement.Origin) * sign % 8 + 8) % 8;
            int toLeg = (((int)leg - (int)movement.Origin) * sign % 8 + 8) % 8;
            return toLeg > 0 && toLeg < (steps == 0 ? 8 : steps);
        }

        /// <summary>
        /// The pcu equivalent of the class (1 when not given).
        /// </summary>
        private static float PcuEquivalent(Site site, int mcClass)
        {
            float pcu = site.IncludedMovementClasses.FirstOrDefault(c => c.MC_class == mcClass)?.Pc_equivalent ?? 0;
            return pcu > 0 ? pcu : 1f;
        }

        private static Output_movement_ped PedestrianOutput(Outputset outputset, Movement_ped crossing)
        {
            return crossing == null || !crossing.Exists ? null
                : outputset.Output_movement_peds.FirstOrDefault(o => o.Entity.Origin == (int)crossing.Origin && o.Entity.Type == crossing.Type && o.Stage_no == crossing.Stage_no);
        }

        /// <summary>
        /// Writes how a slip lane's movement gives way to the pedestrians of the slip lane's zebra
        /// crossing: their adjusted flow opposes it; the conflict zone is the crossing distance
        /// (else the lane width); the critical gap and follow-up headway are the movement's zebra
        /// crossing ones unless the option computes them (or none is given): the time to walk the
        /// zone and the headway of the saturation flow, the gap no less than the headway. The gap
        /// acceptance factor is exp(-pedestrian flow x (gap - headway / 2) / 3600 s) and the
        /// capacity 3600 / headway times it, at least the minimum departures a minute.
        /// </summary>
        private static void WriteZebraCrossing(Output_lane_od output, Lane lane, Movement_vehicle_od movement, Movement_ped zebra, Outputset outputset)
        {
            bool computed = movement.Zebra_ped_gap_acceptance_option == 1;
            float pedestrians = PedestrianOutput(outputset, zebra)?.Demand_flow_total_adj ?? 0;
            output.Opng_pedvol = pedestrians;
            output.Conflict_zone_length = zebra.Crossing_distance > 0 ? zebra.Crossing_distance : lane.Width;
            output.Walking_speed = zebra.Walking_speed > 0 ? zebra.Walking_speed : WalkingSpeed;
            output.Followup_headway = !computed && movement.Zebra_ped_followup_headway > 0 ? movement.Zebra_ped_followup_headway : 3600f / SaturationFlow;
            output.Critical_gap = Math.Max(output.Followup_headway, !computed && movement.Zebra_ped_critical_gap > 0 ? movement.Zebra_ped_critical_gap : output.Conflict_zone_length / output.Walking_speed);
            output.Gap_acc_factor = (float)Math.Exp(-pedestrians * (output.Critical_gap - output.Followup_headway / 2f) / 3600f);
            output.Capacity = Math.Max(movement.Zebra_ped_minimum_departures * 60f, 3600f / output.Followup_headway * output.Gap_acc_factor);
        }

        /// <summary>
        /// True when the lane lets the class make the movement.
        /// </summary>
        private static bool Allows(Lane lane, Movement_vehicle_od movement, int mcClass)
        {
            return lane.LaneApproach != null && lane.LaneApproach.Lane_approach_movements
                .Any(m => m.Destination == movement.Destination && m.Lane_approach_movement_mcs.Any(mc => mc.Exists && mc.MC_class == mcClass));
        }

        /// <summary>
        /// Writes the effect of the pedestrians crossing the exit of a roundabout leg (its staged
        /// crossing's second stage) on the vehicles leaving by its exit lanes.
        /// </summary>
        private static void WriteExitPedestrianEffects(Leg leg, Output_leg outputLeg, Outputset outputset)
        {
            Movement_ped crossing = leg.MovementPedStage2;
            if (crossing == null || !crossing.Exists)
                return;
            List<Lane> exitLanes = leg.SortedExitLanes.ToList();
            Output_movement_ped pedestrians = outputset.Output_movement_peds.FirstOrDefault(o => o.Entity.Origin == (int)leg.Orientation && o.Entity.Type == crossing.Type && o.Stage_no == crossing.Stage_no);
            float zone = crossing.Crossing_distance > 0 ? crossing.Crossing_distance : exitLanes.Sum(l => l.Width);
            float followup = 3600f / SaturationFlow;
            float gap = Math.Max(followup, zone / (crossing.Walking_speed > 0 ? crossing.Walking_speed : WalkingSpeed));
            float flow = pedestrians?.Demand_flow_total_adj ?? 0;
            outputLeg.Rou_exit_peds_conflict_zone_len = zone;
            outputLeg.Rou_exit_peds_crit_gap = gap;
            outputLeg.Rou_exit_peds_followup_hdwy = followup;
            outputLeg.Rou_exit_peds_lane_capacity = 3600f / followup * (float)Math.Exp(-flow * (gap - followup / 2f) / 3600f);
        }
    }
}
