using System.Windows;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    /// <summary>
    /// A control drawing one site of a network configuration.
    /// </summary>
    public interface INetworkLayoutControl
    {
        NetworkSite NetworkSite { get; set; }

        /// <summary>
        /// The point of the control that stands at the site's layout position.
        /// </summary>
        Point Origin { get; }

        double Width { get; }

        double Height { get; }

        /// <summary>
        /// The top left corner of the whole drawn network, in layout coordinates.
        /// </summary>
        Point NetworkMinimumLocation { set; }

        /// <summary>
        /// The link control of the leg of the given orientation that takes its approach (true)
        /// or its exit (false); null when the control has none.
        /// </summary>
        INetworkLayoutLinkControl this[AlroVex.SI.Resources.enumSILegOrientations orientation, bool approach] { get; }
    }

    /// <summary>
    /// A control drawing a link of a network configuration or one of its ends.
    /// </summary>
    public interface INetworkLayoutLinkControl
    {
        NetworkConfigurationLink ConfigurationLink { get; set; }

        /// <summary>
        /// Widens the bounds to take in what the control draws.
        /// </summary>
        void UpdateBounds(ref Rect bounds);
    }
}

namespace AlroVex.SI.Graphics.Layout.AssignNetwork
{
    /// <summary>
    /// A control drawing a connection between a zone and a leg.
    /// </summary>
    public interface IAssignNetworkLayoutZoneConnectionControl
    {
    }
}
