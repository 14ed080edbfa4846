using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.Data
{
    public partial class Output_leg
    {
        private Leg _Leg;

        /// <summary>
        /// The leg of the site whose outputs these are (by orientation).
        /// </summary>
        public Leg Leg
        {
            get
            {
                if (_Leg == null)
                    _Leg = Outputset?.Site?.Legs.FirstOrDefault(l => (int)l.Orientation == Entity.Orientation);
                return _Leg;
            }
        }

        /// <summary>
        /// The number of the leg these outputs are for (0 when the site no longer has the leg).
        /// </summary>
        public int LegNumber
        {
            get { return Leg == null ? 0 : Leg.LegNumber; }
        }

        public string Leg_UUID
        {
            get { return Leg?.Leg_UUID; }
        }

        public string LOS
        {
            get { return OutputColours.LevelOfServiceText(Level_of_service); }
        }

        /// <summary>
        /// True when the level of service is worse than the target of the network.
        /// </summary>
        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }

        public IEnumerable<Output_leg_mc> CurrentVersionOutputLegMCs
        {
            get { return Output_leg_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The approach lanes of the leg, in lane order.
        /// </summary>
        public IEnumerable<Output_lane> SortedOutputApproachLanes
        {
            get { return Output_lanes.OrderBy(l => l.Laneno).ToList(); }
        }

        /// <summary>
        /// The exit lanes of the leg, in lane order.
        /// </summary>
        public IEnumerable<Output_lane_exit> SortedOutputExitLanes
        {
            get { return Output_lane_exits.OrderBy(l => l.Output_lane_exit_id).ToList(); }
        }

        /// <summary>
        /// True when a queue of a lane of the leg is held back by the downstream queue.
        /// </summary>
        public bool IsQueueFromDownstream
        {
            get { return Output_lanes.Any(l => l.IsQueueFromDownstream); }
        }

        /// <summary>
        /// True when the storage of a lane of the leg limited its queue.
        /// </summary>
        public bool QueueConstraintApplied
        {
            get { return Output_lanes.Any(l => l.QueueConstraintApplied); }
        }

        /// <summary>
        /// The outputs of the movements that enter the site by this leg.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od> Output_movement_vehicle_ods_exists
        {
            get { return Outputset == null ? Enumerable.Empty<Output_movement_vehicle_od>() : Outputset.Output_movement_vehicle_ods_exists.Where(o => o.Entity.Origin == Entity.Orientation).ToList(); }
        }

        /// <summary>
        /// The ratio of the leg's speed to its desired speed (in the site or network), as its
        /// movements give theirs; the route (first value, if any) does not change the leg's ratio.
        /// </summary>
        public float SpeedEfficiencyRatioSiteOrNetwork
        {
            get { return SpeedEfficiency; }
        }

        public float SpeedEfficiencyRatioRoute(params object[] values)
        {
            return SpeedEfficiency;
        }

        #region Colours

        /// <summary>
        /// The colours of the leg's approach arrow, by the leg's results, as the movements' colours.
        /// </summary>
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

        public Brush QueueStorageratioMaxbackAvgColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_avg, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush QueueStorageratioMaxbackPercentileColorCode
        {
            get { return OutputColours.ByBands(Queue_storage_ratio_percentile, OutputColours.BandLimits.QueueStorage); }
        }

        public Brush TravelSpeedColorCode
        {
            get { return OutputColours.ByBandsDescending(SpeedEfficiency, OutputColours.BandLimits.SpeedEfficiency); }
        }

        public Brush TravelSpeedColorCodeSiteOrNetwork(params object[] values)
        {
            return TravelSpeedColorCode;
        }

        public Brush TravelSpeedColorCodeRoute(params object[] values)
        {
            return TravelSpeedColorCode;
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

        public int TravelSpeedLineThickness
        {
            get { return OutputColours.BandDescending(SpeedEfficiency, OutputColours.BandLimits.SpeedEfficiency); }
        }

        public int TravelSpeedLineThicknessSiteOrNetwork(params object[] values)
        {
            return TravelSpeedLineThickness;
        }

        public int TravelSpeedLineThicknessRoute(params object[] values)
        {
            return TravelSpeedLineThickness;
        }

        #endregion
    }
}
