using System.Windows;

namespace AlroVex.SI.UI.Controls {
    /// <summary>
    /// A selector element that specifices a roundabout metering signal.
    /// </summary>
    public class RoundaboutMeteringSignal : SelectorElement {

        #region Constructors

        /// <summary>Static constructor for class RoundaboutMeteringSignal.</summary>
        static RoundaboutMeteringSignal() => DefaultStyleKeyProperty.OverrideMetadata(typeof(RoundaboutMeteringSignal), new FrameworkPropertyMetadata(typeof(RoundaboutMeteringSignal)));

        /// <summary>No-op constructor for class RoundaboutMeteringSignal.</summary>
        public RoundaboutMeteringSignal() : base() { }

        #endregion

    }
}
