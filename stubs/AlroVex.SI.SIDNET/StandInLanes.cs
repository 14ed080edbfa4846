// Stand-in for the lane model of the network analysis engine: a plain model, not the program's.
// Each approach lane gets an equal share of each class flow of each movement of its leg among the
// approach lanes that let the class make the movement (all the leg's approach lanes when none does).
// Its capacity is the fixed saturation flow (1800 veh/h) times the green share (0.45 at signals, 0.6
// elsewhere); its degree of saturation, delay, level of service and queue grow as a movement's, and
// its utilisation is its degree of saturation over the highest of its leg. A signalised lane has one
// green period of that share of the cycle. Each roundabout exit with a staged crossing on its exit
// side (the second stage) has vehicles give way to its pedestrians: the conflict zone is the crossing
// distance (else the width of the exit lanes), the critical gap the time to walk it, the follow-up
// headway that of the saturation flow, and each exit lane's capacity
// 3600 / headway x exp(-pedestrian flow x (gap - headway / 2) / 3600 s).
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

            float maxDegSatn = lanes.Max(l => laneFlows[l].Values.Sum(c => c.Values.Sum())) / capacity;
            int cycle = outputset.Output_sequences.FirstOrDefault()?.Cycle_time ?? 0;
            int greenStart = outputset.Output_sequences.FirstOrDefault()?.Output_phases.OrderBy(p => p.Position).FirstOrDefault()?.Green_start ?? 0;
            foreach (Lane lane in lanes)
            {
                float flow = laneFlows[lane].Values.Sum(c => c.Values.Sum());
                float heavy = laneFlows[lane].Values.Sum(c => c.TryGetValue(Movement_class.HV, out float f) ? f : 0);
                float x = flow / capacity;
                float delay = Math.Min(300f, baseDelay / (1f - Math.Min(x, 0.95f)));
                float queue = flow * delay / 3600f;
                float served = Math.Min(flow, capacity);
                float constrained = flow > 0 ? served / flow : 1f;
                Output_lane output = new Output_lane
                {
                    Laneno = lane.Laneno,
                    Control_type = lane.Control_type,
                    Is_nw_connected = connected,
                    Flow_total = flow,
                    Flow_total_capconstr = served,
                    Flow_LV = flow - heavy,
                    Flow_LV_capconstr = (flow - heavy) * constrained,
                    Flow_HV = heavy,
                    Flow_HV_capconstr = heavy * constrained,
                    Flow_HV_pct = flow > 0 ? heavy / flow * 100f : 0,
                    Flow_HV_pct_capconstr = flow > 0 ? heavy / flow * 100f : 0,
                    Capacity = capacity,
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
                    Prop_queued = Math.Min(1f, x),
                    Stop_rate = Math.Min(1f, 0.5f + 0.5f * x),
                    Headway = flow > 0 ? 3600f / flow : 0,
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
                    new Output_lane_mc
                    {
                        MC_class = mcClass,
                        Calc_exists = classFlow > 0 || movements.Any(m => Allows(lane, m, mcClass)),
                        Flow_total = classFlow,
                        Flow_total_capconstr = classFlow * constrained,
                        Upstr_flow_after_exit_sl = connected ? classFlow * constrained : 0,
                    }.Output_lane = output;
                }

                // One record a movement of the leg, in the order of the leg's movements (the
                // destination columns of the lane flows tables).
                foreach (Movement_vehicle_od movement in movements)
                {
                    float movementFlow = laneFlows[lane][movement].Values.Sum();
                    new Output_lane_od
                    {
                        Destination = movement.Destination,
                        Calc_exists = movementFlow > 0 || lane.HasDestinationInMovement(movement),
                        Flow = movementFlow,
                        Flow_capconstr = movementFlow * constrained,
                        Capacity = flow > 0 ? capacity * movementFlow / flow : 0,
                        Minimum_delay = baseDelay,
                    }.Output_lane = output;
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
