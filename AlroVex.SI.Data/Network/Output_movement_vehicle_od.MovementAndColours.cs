using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_vehicle_od
    {
        private Movement_vehicle_od _MovVehOD;

        /// <summary>
        /// The movement of the site whose outputs these are (by origin and destination).
        /// </summary>
        public Movement_vehicle_od MovVehOD
        {
            get
            {
                if (_MovVehOD == null)
                    _MovVehOD = Outputset?.Site?.Movement_vehicle_ods.FirstOrDefault(m => (int)m.Origin == Entity.Origin && (int)m.Destination == Entity.Destination);
                return _MovVehOD;
            }
        }

        /// <summary>
        /// True when the calculation gave outputs for the movement: a class of it exists in the
        /// calculation.
        /// </summary>
        public bool Calc_exists
        {
            get { return Output_movement_vehicle_od_mcs.Any(m => m.Calc_exists); }
        }

        /// <summary>
        /// Whether the site's movement this output belongs to is possible and exists.
        /// </summary>
        public bool IsPossibleAndExisting
        {
            get { return MovVehOD != null && MovVehOD.IsPossibleAndExisting; }
        }

        /// <summary>
        /// The movement of the site whose outputs these are.
        /// </summary>
        public Movement_vehicle_od Movement
        {
            get { return MovVehOD; }
        }

        /// <summary>
        /// The leg the movement enters the site by.
        /// </summary>
        public Leg Leg1
        {
            get { return Outputset?.Site?.Legs.FirstOrDefault(l => (int)l.Orientation == Entity.Origin); }
        }

        /// <summary>
        /// The leg the movement leaves the site by.
        /// </summary>
        public Leg Leg2
        {
            get { return Outputset?.Site?.Legs.FirstOrDefault(l => (int)l.Orientation == Entity.Destination); }
        }

        public Leg Origin_leg
        {
            get { return Leg1; }
        }

        public Output_leg Output_leg1
        {
            get { return Outputset?.Output_legs.FirstOrDefault(l => l.Entity.Orientation == Entity.Origin); }
        }

        public Output_leg Output_leg2
        {
            get { return Outputset?.Output_legs.FirstOrDefault(l => l.Entity.Orientation == Entity.Destination); }
        }

        public enumSILocalTurns LocalDestination
        {
            get { return MovVehOD == null ? enumSILocalTurns.NotDefined : MovVehOD.LocalDestination; }
        }

        public IEnumerable<Output_movement_vehicle_od_mc> CurrentVersionOutputMovementVehicleODMCs
        {
            get { return Output_movement_vehicle_od_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The class outputs of the classes whose movement exists at the site.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od_mc> ExistingOutputMovVehODMCs
        {
            get { return Output_movement_vehicle_od_mcs.Where(m => m.MovVehODMC == null || m.MovVehODMC.Exists).ToList(); }
        }

        public IEnumerable<Output_movement_vehicle_od_mc> SortedExistingOutputMovVehODMCs
        {
            get { return ExistingOutputMovVehODMCs.OrderBy(m => m.MC_class).ToList(); }
        }

        public IEnumerable<Output_lane> SortedOutputApproachLanes
        {
            get { return Output_leg1 == null ? Enumerable.Empty<Output_lane>() : Output_leg1.SortedOutputApproachLanes; }
        }

        public bool IsQueueFromDownstream
        {
            get { return SortedOutputApproachLanes.Any(l => l.IsQueueFromDownstream); }
        }

        public bool QueueConstraintApplied
        {
            get { return SortedOutputApproachLanes.Any(l => l.QueueConstraintApplied); }
        }

        /// <summary>
        /// The blockage probability of the movement's approach, its leg's (0 without the leg's output).
        /// </summary>
        public float Prob_blockage
        {
            get { return Output_leg1 == null ? 0f : Output_leg1.Prob_blockage; }
        }

        public float Queue_storage_ratio_max_back
        {
            get { return Queue_storage_ratio_avg; }
        }

        public float Queue_storage_ratio_max_back_percentile
        {
            get { return Queue_storage_ratio_percentile; }
        }

        /// <summary>
        /// The green periods of all classes of the movement.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od_mc_gp> Output_movement_vehicle_od_mc_gps
        {
            get { return Output_movement_vehicle_od_mcs.SelectMany(m => m.Output_movement_vehicle_od_mc_gps).ToList(); }
        }

        /// <summary>
        /// The phases in which the movement has green (from the start to the end phase of each of
        /// its green periods).
        /// </summary>
        public List<Output_phase> RunningOnOutputPhases
        {
            get { return OutputMovement.RunningPhases(Outputset, Output_movement_vehicle_od_mc_gps); }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        /// <summary>
        /// The site's class of the movement's first (primary) class output.
        /// </summary>
        public Movement_class Movement_class
        {
            get { return CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault()?.MovementClass; }
        }

        /// <summary>
        /// The measure the level of service is taken from, with its unit: the average control
        /// delay in seconds where the network's (or site's) LOS method is delay based, else the
        /// degree of saturation (no unit).
        /// </summary>
        public string LOS_Area_with_unit_str
        {
            get
            {
                Network network = Outputset?.Network;
                bool delayBased = network != null ? network.isLOSMethodDelayBased : (Outputset?.Site?.ModelSetting?.isLOSMethodDelayBased ?? true);
                if (!delayBased)
                    return Deg_satn.ToString("F3");
                return string.Format("{0} {1}", Delay_control_average.ToString("F1"), SIResourceManager.GetStringResource("unitstring_Sec"));
            }
        }

        /// <summary>
        /// The downstream links of the movement: the approach lanes, at the next network site, of
        /// the leg connected to the leg the movement leaves by, in lane order. None where the exit
        /// leg is not connected to another site.
        /// </summary>
        public IEnumerable<OutputMovementVehicleLink> SortedMovementVehicleLinks
        {
            get
            {
                Site site = Outputset?.Site;
                NetworkSite networkSite = Outputset?.Network?.NetworkSites.FirstOrDefault(s => s.Site == site);
                NetworkLeg exitLeg = networkSite?.NetworkLegs.FirstOrDefault(l => (int)l.Orientation == Entity.Destination);
                if (exitLeg == null)
                    return Enumerable.Empty<OutputMovementVehicleLink>();
                return exitLeg.ConnectedLegs
                    .Select(l => l.NetworkSite?.SiteOutputset?.Output_legs.FirstOrDefault(o => o.Entity.Orientation == (int)l.Orientation))
                    .Where(o => o != null)
                    .SelectMany(o => o.SortedOutputApproachLanes)
                    .Select(l => new OutputMovementVehicleLink(l)).ToList();
            }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }

        /// <summary>
        /// The ratio of the movement's speed to its desired speed (in the site or network).
        /// </summary>
        public float SpeedEfficiencyRatioSiteOrNetwork
        {
            get { return SpeedEfficiency; }
        }

        /// <summary>
        /// As SpeedEfficiencyRatioSiteOrNetwork; the route (first value, if any) does not change
        /// the movement's ratio.
        /// </summary>
        public float SpeedEfficiencyRatioRoute(params object[] values)
        {
            return SpeedEfficiency;
        }

        /// <summary>
        /// The turn of the movement for sorting (as the site movement sorts it).
        /// </summary>
        public int LocalDestinationForSorting
        {
            get { return MovVehOD == null ? 0 : MovVehOD.LocalDestinationForSorting; }
        }

        /// <summary>
        /// The origin leg of the movement for sorting, as the leg's Local_leg_id (its orientation).
        /// </summary>
        public int LocalSourceLegForSorting
        {
            get { return Entity.Origin; }
        }

        /// <summary>
        /// True when the movement is shown in the reports: the site's movement exists.
        /// </summary>
        public bool Display_mov
        {
            get { return MovVehOD != null && MovVehOD.Exists; }
        }

        public Leg From_Leg
        {
            get { return Leg1; }
        }

        #region Colours

        public Brush NoColorCode
        {
            get { return OutputColours.None; }
        }

        public Brush LOSColorCode
        {
            get { return OutputColours.ByLevelOfService(Level_of_service); }
        }

        public Brush DegSatnColorCode
        {
            get { return OutputColours.ByBands(Deg_satn, OutputColours.BandLimits.DegSatn); }
        }

        public Brush DelayControlAverageColorCode
        {
            get { return OutputColours.ByBands(Delay_control_average, OutputColours.BandLimits.Delay); }
        }

        public Brush ProportionQueuedColorCode
        {
            get { return OutputColours.ByBands(Proportion_queued, OutputColours.BandLimits.Proportion); }
        }

        public Brush StopRateColorCode
        {
            get { return OutputColours.ByBands(Stop_rate, OutputColours.BandLimits.Proportion); }
        }

        public Brush Platoon_ratioColorCode
        {
            get { return OutputColours.ByBandsDescending(Platoon_ratio, OutputColours.BandLimits.PlatoonRatio); }
        }

        public Brush QueueStorageratioMaxbackAvgColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_avg, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush QueueStorageratioMaxbackPercentileColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_percentile, OutputColours.BandLimits.QueueStorage); }
        }

        /// <summary>
        /// The colour of the movement's speed efficiency.
        /// </summary>
        public Brush TravelSpeedColorCodeSiteOrNetwork(params object[] values)
        {
            return OutputColours.ByBandsDescending(SpeedEfficiency, OutputColours.BandLimits.SpeedEfficiency);
        }

        public Brush TravelSpeedColorCodeRoute(params object[] values)
        {
            return TravelSpeedColorCodeSiteOrNetwork(values);
        }

        /// <summary>
        /// The line thickness of the arrows drawn in each colour code: the band of the colour.
        /// </summary>
        public int LOSLineThickness
        {
            get { return OutputColours.LevelOfServiceBand(Level_of_service); }
        }

        public int DegSatnLineThickness
        {
            get { return OutputColours.Band(Deg_satn, OutputColours.BandLimits.DegSatn); }
        }

        public int DelayControlAverageLineThickness
        {
            get { return OutputColours.Band(Delay_control_average, OutputColours.BandLimits.Delay); }
        }

        public int ProportionQueuedLineThickness
        {
            get { return OutputColours.Band(Proportion_queued, OutputColours.BandLimits.Proportion); }
        }

        public int StopRateLineThickness
        {
            get { return OutputColours.Band(Stop_rate, OutputColours.BandLimits.Proportion); }
        }

        public int QueueStorageratioMaxbackAvgLineThickness
        {
            get { return OutputColours.Band(Queue_storage_ratio_avg, OutputColours.BandLimits.QueueStorage); }
        }

        public int QueueStorageratioMaxbackPercentileLineThickness
        {
            get { return OutputColours.Band(Queue_storage_ratio_percentile, OutputColours.BandLimits.QueueStorage); }
        }

        public int TravelSpeedLineThicknessSiteOrNetwork(params object[] values)
        {
            return OutputColours.BandDescending(SpeedEfficiency, OutputColours.BandLimits.SpeedEfficiency);
        }

        public int TravelSpeedLineThicknessRoute(params object[] values)
        {
            return TravelSpeedLineThicknessSiteOrNetwork(values);
        }

        #endregion
    }

    /// <summary>
    /// A downstream link (approach lane of the next site) of a movement.
    /// </summary>
    public class OutputMovementVehicleLink
    {
        public OutputMovementVehicleLink(Output_lane outputLane)
        {
            Output_lane = outputLane;
        }

        public Output_lane Output_lane { get; }

        /// <summary>
        /// The link's queue storage for the movement's vehicles.
        /// </summary>
        public OutputMovementVehicleLinkVeh GetLinkVeh(Movement_vehicle_od movVehOD)
        {
            return new OutputMovementVehicleLinkVeh(Output_lane);
        }
    }

    /// <summary>
    /// The queue storage of a link for a movement's vehicles.
    /// </summary>
    public class OutputMovementVehicleLinkVeh
    {
        private readonly Output_lane _outputLane;

        public OutputMovementVehicleLinkVeh(Output_lane outputLane)
        {
            _outputLane = outputLane;
        }

        /// <summary>
        /// The spare queue storage space of the lane: its queue storage space less its percentile
        /// back-of-queue distance (the two the queue storage ratio is taken from), in the
        /// distance unit of the outputs. Negative when the queue overflows the storage.
        /// </summary>
        public float Spare_space_remaining
        {
            get { return _outputLane.Queue_space - _outputLane.Queue_dist_maxback_percentile; }
        }
    }

    /// <summary>
    /// What the movement outputs of vehicles and pedestrians share.
    /// </summary>
    internal static class OutputMovement
    {
        /// <summary>
        /// The phases of the sequence in use that lie between the start and end phases of the
        /// green periods.
        /// </summary>
        internal static List<Output_phase> RunningPhases(Outputset outputset, IEnumerable<IOutput_movement_gp> greenPeriods)
        {
            List<Output_phase> phases = outputset?.CurrentOutputSequence?.SortedOutputPhases.ToList() ?? new List<Output_phase>();
            List<Output_phase> running = new List<Output_phase>();
            foreach (IOutput_movement_gp greenPeriod in greenPeriods)
            {
                int start = phases.FindIndex(p => p.Position == greenPeriod.Start_phase);
                int end = phases.FindIndex(p => p.Position == greenPeriod.End_phase);
                if (start < 0 || end < 0)
                    continue;
                for (int i = start; ; i = (i + 1) % phases.Count)
                {
                    if (!running.Contains(phases[i]))
                        running.Add(phases[i]);
                    if (i == end)
                        break;
                }
            }
            return running.OrderBy(p => p.Position).ToList();
        }
    }
}
