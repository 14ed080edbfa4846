using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.Data
{
    public partial class Output_lane
    {
        private Lane _Lane;

        /// <summary>
        /// The approach lane of the leg whose outputs these are (by lane number; exit lanes are
        /// numbered apart).
        /// </summary>
        public Lane Lane
        {
            get
            {
                if (_Lane == null)
                    _Lane = Output_leg?.Leg?.ApproachLanes.FirstOrDefault(l => l.Laneno == Laneno);
                return _Lane;
            }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Output_leg?.Outputset, Level_of_service); }
        }

        public IEnumerable<Output_lane_mc> CurrentVersionOutputLaneMCs
        {
            get { return Output_lane_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// True when the storage of the lane limited its queue (queue constraint 1).
        /// </summary>
        public bool QueueConstraintApplied
        {
            get { return Queue_constraint_flag == 1; }
        }

        /// <summary>
        /// True when the queue of the lane is held back by a downstream queue (queue constraint 2,
        /// or an excess queue from a downstream merge).
        /// </summary>
        public bool IsQueueFromDownstream
        {
            get { return Queue_constraint_flag == 2 || Excess_queue_from_downstream_merge_mean > 0; }
        }

        /// <summary>
        /// True when the probability of blockage of the lane exceeds one half.
        /// </summary>
        public bool HasExcessProbBlockage
        {
            get { return Prob_blockage > 0.5f; }
        }

        /// <summary>
        /// The green period in which metering signals show blank (the first).
        /// </summary>
        public Output_lane_greenperiod OutputLaneGreenperiodForBlank
        {
            get { return Output_lane_greenperiods.OrderBy(g => g.Green_start_time).FirstOrDefault(); }
        }

        /// <summary>
        /// The green period after the metering red (the second).
        /// </summary>
        public Output_lane_greenperiod OutputLaneGreenperiodForRed
        {
            get { return Output_lane_greenperiods.OrderBy(g => g.Green_start_time).Skip(1).FirstOrDefault(); }
        }

        /// <summary>
        /// The outputs of the unsignalised pedestrian crossing of the lane, if any.
        /// </summary>
        public Output_lane_od OutputLaneUnsignalPed
        {
            get { return Output_lane_ods.FirstOrDefault(o => o.Opng_pedvol > 0); }
        }

        private IEnumerable<Output_lane> DownstreamLanes(NetworkSite networkSite)
        {
            NetworkLeg networkLeg = networkSite?.NetworkLegs.FirstOrDefault(l => l.Leg != null && l.Leg == Output_leg?.Leg);
            NetworkLeg upstream = networkLeg?.ApproachConnectedLeg;
            Outputset upstreamOutputs = upstream?.NetworkSite?.SiteOutputset;
            Output_leg upstreamLeg = upstreamOutputs?.Output_legs.FirstOrDefault(l => l.Leg == upstream.Leg);
            return upstreamLeg == null ? Enumerable.Empty<Output_lane>() : upstreamLeg.Output_lanes;
        }

        /// <summary>
        /// The lanes (of the site upstream in the network) that the queue of this lane blocks, as
        /// "leg lane" numbers; "-" for none.
        /// </summary>
        public string GetBlockingDownstreamLanes(NetworkSite networkSite)
        {
            if (Prob_blockage <= 0)
                return "-";
            List<string> lanes = DownstreamLanes(networkSite).Where(l => l.Lane_block_adj > 0).Select(l => (l.Laneno + 1).ToString()).ToList();
            return lanes.Any() ? string.Join(", ", lanes) : "-";
        }

        /// <summary>
        /// True when the lane blockage calibration factor of the lane is the default (1).
        /// </summary>
        public bool IsBlockageCalibrationFactorDefault(NetworkSite networkSite)
        {
            return Lane_block_adj == 0 || Lane_block_adj == 1;
        }

        /// <summary>
        /// True when the lane is blocked by a short lane downstream overflowing.
        /// </summary>
        public bool IsBlockingByDownstreamShortlane(NetworkSite networkSite)
        {
            return DownstreamLanes(networkSite).Any(l => l.Prob_shortlane_overflow > 0);
        }

        #region Colours

        /// <summary>
        /// The colours of the lane on the lane displays, by the lane's results, as the movements'
        /// colours; a display without colours leaves the lane white, as the other lane items.
        /// </summary>
        public Brush NoColorCode
        {
            get { return Brushes.White; }
        }

        public Brush LOSColorCode
        {
            get { return OutputColours.ByLevelOfService(Level_of_service); }
        }

        public Brush DegSatnColorCode
        {
            get { return OutputColours.ByBands(Deg_satn, OutputColours.BandLimits.DegSatn); }
        }

        public Brush ProportionQueuedColorCode
        {
            get { return OutputColours.ByBands(Prop_queued, OutputColours.BandLimits.Proportion); }
        }

        public Brush StopRateColorCode
        {
            get { return OutputColours.ByBands(Stop_rate, OutputColours.BandLimits.Proportion); }
        }

        public Brush QueueStorageratioMaxbackAvgColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_avg, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush QueueStorageratioMaxbackPercentileColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_percentile, OutputColours.BandLimits.QueueStorage); }
        }

        #endregion
    }
}
