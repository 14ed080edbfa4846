using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        /// <summary>
        /// The control of a site of each type: signals, a roundabout, or signs (give way / stop).
        /// </summary>
        internal static enumSISiteControlTypes ControlTypeOf(enumSIIntersectionTypes sitetype)
        {
            if (IsRoundaboutType(sitetype))
                return enumSISiteControlTypes.Roundabout;
            switch (sitetype)
            {
                case enumSIIntersectionTypes.Signalised:
                case enumSIIntersectionTypes.SinglePointInterchange:
                case enumSIIntersectionTypes.PedestrianCrossingSignalised:
                case enumSIIntersectionTypes.Interchange:
                    return enumSISiteControlTypes.Signalised;
                default:
                    return enumSISiteControlTypes.SignControl;
            }
        }

        internal static bool IsRoundaboutType(enumSIIntersectionTypes sitetype)
        {
            switch (sitetype)
            {
                case enumSIIntersectionTypes.Roundabout:
                case enumSIIntersectionTypes.MeteredRoundabout:
                case enumSIIntersectionTypes.SINGLELANEROUNDABOUT:
                case enumSIIntersectionTypes.DoubleRoundabout:
                case enumSIIntersectionTypes.TurboDoubleRoundabout:
                case enumSIIntersectionTypes.CompactTurbo:
                case enumSIIntersectionTypes.SingleRoundabout:
                case enumSIIntersectionTypes.MultipleRoundabouts:
                case enumSIIntersectionTypes.MultipleRoundaboutsWithOC:
                case enumSIIntersectionTypes.TurboRoundabout:
                case enumSIIntersectionTypes.TurboRoundaboutIntersection:
                case enumSIIntersectionTypes.R2X2:
                    return true;
                default:
                    return false;
            }
        }

        public bool IsSignals
        {
            get { return Sitecontroltype == enumSISiteControlTypes.Signalised; }
        }

        public bool IsRoundabout
        {
            get { return Sitecontroltype == enumSISiteControlTypes.Roundabout; }
        }

        public bool IsSignControlled
        {
            get { return Sitecontroltype == enumSISiteControlTypes.SignControl; }
        }

        public bool IsRoundaboutMetered
        {
            get { return Sitetype == enumSIIntersectionTypes.MeteredRoundabout; }
        }

        /// <summary>
        /// A roundabout of any of its kinds (single, metered, double, turbo, ...).
        /// </summary>
        public bool IsRoundaboutVariant
        {
            get { return IsRoundaboutType(Sitetype); }
        }

        public bool IsTurboRoundabout
        {
            get
            {
                return Sitetype == enumSIIntersectionTypes.TurboRoundabout || Sitetype == enumSIIntersectionTypes.TurboRoundaboutIntersection
                    || Sitetype == enumSIIntersectionTypes.CompactTurbo || Sitetype == enumSIIntersectionTypes.TurboDoubleRoundabout;
            }
        }

        public bool HasTurboIslands
        {
            get { return Legs.Any(l => l.Leg_roundabouts.Any(r => r.Is_turbo_island)); }
        }

        public bool IsSPUI
        {
            get { return Sitetype == enumSIIntersectionTypes.SinglePointInterchange; }
        }

        public bool IsAWS
        {
            get { return Sitetype == enumSIIntersectionTypes.AllWayStop; }
        }

        public bool isTwoWayStop
        {
            get { return Sitetype == enumSIIntersectionTypes.TwoWayStop; }
        }

        public bool isGivewayYield
        {
            get { return Sitetype == enumSIIntersectionTypes.GivewayYield; }
        }

        public bool IsPedCrossing
        {
            get { return Sitetype == enumSIIntersectionTypes.PedestrianCrossingSignalised; }
        }

        public bool IsZebraCrossing
        {
            get { return Sitetype == enumSIIntersectionTypes.PedestrianCrossingUnsignalised; }
        }

        /// <summary>
        /// A site that is only a pedestrian crossing of a road.
        /// </summary>
        public bool IsPedDiagonalCrossing
        {
            get { return HasRunningPedDiagonal; }
        }

        public bool IsFreewayWithRamps
        {
            get { return Sitetype == enumSIIntersectionTypes.FreewayOnRamp || Sitetype == enumSIIntersectionTypes.FreewayOffRamp; }
        }

        public bool IsFreeway
        {
            get { return IsFreewayWithRamps || Sitetype == enumSIIntersectionTypes.FreewayLaneDrop || Sitetype == enumSIIntersectionTypes.FreewayLaneAdd; }
        }

        public bool HasFreeway
        {
            get { return IsFreeway || IsSPUI; }
        }

        /// <summary>
        /// A road segment between intersections (midblock).
        /// </summary>
        public bool IsSegment
        {
            get { return Sitetype == enumSIIntersectionTypes.Midblock; }
        }

        public bool IsPedDataEnabled
        {
            get { return !IsAWS && !IsFreeway && !IsSegment; }
        }

        public bool IsGapAcceptanceDataEnabled
        {
            get { return IsRoundabout || IsSignControlled || IsFreewayWithRamps; }
        }

        public bool IsPriorityDataEnabled
        {
            get { return !IsSegment && !IsFreeway; }
        }

        public bool IsUsedInNetwork
        {
            get { return NetworkSites.Any(); }
        }

        /// <summary>
        /// A signalised site in a network coordinated by its common control group.
        /// </summary>
        public bool IsEffectiveCoordinated
        {
            get { return IsSignals && NetworkSites.Any(ns => ns.NetworkCCG != null); }
        }

        /// <summary>
        /// True when the unit time for volumes equals the peak flow period, so the peak flow factor
        /// applies.
        /// </summary>
        public bool IsVolUnitTimeEqualPFP
        {
            get { return Unittimeforvolumes == Peakflowperiod; }
        }
    }
}
