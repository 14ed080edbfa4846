using System.ComponentModel;
using System.Windows;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;

    /// <summary>
    /// A midblock connection drawn between a leg of one site and a leg of another: traffic leaves
    /// each site by the exit lanes of its leg and arrives on the approach lanes of the other.
    /// </summary>
    public class NetworkConfigurationLink : INotifyPropertyChanged
    {
        private bool canBeRemoved = true;
        private bool isShortNetworkSection;
        private bool isTemporary;
        private int zIndex;

        public NetworkConfigurationLink(NetworkConfiguration configuration, Leg leg1, Leg leg2)
        {
            Configuration = configuration;
            Leg1 = leg1;
            Leg2 = leg2;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NetworkConfiguration Configuration { get; internal set; }

        public Leg Leg1 { get; }

        public Leg Leg2 { get; }

        /// <summary>
        /// The stored connection this link was loaded from; null for a link drawn since.
        /// </summary>
        public NetworkLegConnection Connection { get; internal set; }

        /// <summary>
        /// The controls drawing the first and second link points of the item, set by the canvas
        /// that draws them.
        /// </summary>
        public FrameworkElement startPoint1 { get; set; }

        public FrameworkElement startPoint2 { get; set; }

        public bool CanBeRemoved
        {
            get { return canBeRemoved; }
            set { Set(ref canBeRemoved, value, nameof(CanBeRemoved)); }
        }

        public bool IsShortNetworkSection
        {
            get { return isShortNetworkSection; }
            set { Set(ref isShortNetworkSection, value, nameof(IsShortNetworkSection)); }
        }

        /// <summary>
        /// A link shown while a leg is dragged over another, not yet dropped.
        /// </summary>
        public bool IsTemporary
        {
            get { return isTemporary; }
            set { Set(ref isTemporary, value, nameof(IsTemporary)); }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set { Set(ref zIndex, value, nameof(ZIndex)); }
        }

        public int numLeg1Approaches => Leg1.NumApproachLanes;

        public int numLeg1Exits => Leg1.NumExitLanes;

        public int numLeg2Approaches => Leg2.NumApproachLanes;

        public int numLeg2Exits => Leg2.NumExitLanes;

        /// <summary>
        /// Checks the two directions of the link: the lanes leaving one site must match the lanes
        /// arriving at the other, and an approach distance may not exceed the exit distance of
        /// the leg it is fed from. Lane errors come before distance warnings.
        /// </summary>
        public enumSINetworkLegConnectionValidationState ValidateConnection()
        {
            // Into site 1: Leg2's exit lanes feed Leg1's approach lanes; into site 2 the reverse.
            bool intoLeg1Invalid = numLeg1Approaches != numLeg2Exits;
            bool intoLeg2Invalid = numLeg2Approaches != numLeg1Exits;

            if (intoLeg1Invalid && intoLeg2Invalid)
                return enumSINetworkLegConnectionValidationState.LaneConnectionError;
            if (intoLeg1Invalid)
                return enumSINetworkLegConnectionValidationState.LaneConnectionErrorExitOnly;
            if (intoLeg2Invalid)
                return enumSINetworkLegConnectionValidationState.LaneConnectionErrorApproachOnly;

            // Only directions that carry traffic have a distance to compare.
            bool inboundTooLong = numLeg1Approaches > 0 && Leg1.Approach_distance > ExitDistance(Leg2);
            bool outboundTooLong = numLeg2Approaches > 0 && Leg2.Approach_distance > ExitDistance(Leg1);

            if (inboundTooLong && outboundTooLong)
                return enumSINetworkLegConnectionValidationState.ConflictingValuesError;
            if (inboundTooLong)
                return enumSINetworkLegConnectionValidationState.InboundApproachDistanceGreaterThanOutBoundExitDistance;
            if (outboundTooLong)
                return enumSINetworkLegConnectionValidationState.OutBoundApproachDistanceGreaterThanInBoundExitDistance;

            return enumSINetworkLegConnectionValidationState.Valid;
        }

        /// <summary>
        /// The exit distance of a leg: the one the user gave, else its approach distance.
        /// </summary>
        private static float ExitDistance(Leg leg)
        {
            return leg.Exit_distance_user ? leg.Exit_distance : leg.Approach_distance;
        }

        private void Set<T>(ref T field, T value, string propertyName)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
