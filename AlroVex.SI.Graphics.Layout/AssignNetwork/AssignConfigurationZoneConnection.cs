using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.Graphics.Layout.AssignNetwork
{
    using AlroVex.SI.Data;

    /// <summary>
    /// A connection drawn between a zone and a leg of a site on the configuration canvas. Traffic
    /// leaves the zone onto the leg's approach lanes and enters it from the leg's exit lanes.
    /// </summary>
    public class AssignConfigurationZoneConnection : INotifyPropertyChanged
    {
        /// <summary>
        /// Most connections a zone may have into it, and out of it: one for each of the eight
        /// leg orientations.
        /// </summary>
        public static readonly int ZONETOTALINBOUNDCONNECTIONS = 8;
        public static readonly int ZONETOTALOUTBOUNDCONNECTIONS = 8;

        private Point approachCoordinates;
        private Point exitCoordinates;
        private bool canBeRemoved = true;
        private int zIndex;

        /// <param name="angleInConfiguration">The angle of the connection as drawn on this canvas.</param>
        /// <param name="actualAngle">The angle stored with the connection.</param>
        public AssignConfigurationZoneConnection(NetworkConfiguration configuration, AssignSchemeZone zone, Leg leg, double angleInConfiguration, double actualAngle, Point approachCoordinates, Point exitCoordinates)
        {
            Configuration = configuration;
            Zone = zone;
            Leg = leg;
            EquivalentZoneConnectionAngleInConfiguration = angleInConfiguration;
            ActualZoneConnectionAngle = actualAngle;
            this.approachCoordinates = approachCoordinates;
            this.exitCoordinates = exitCoordinates;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NetworkConfiguration Configuration { get; internal set; }

        public AssignSchemeZone Zone { get; }

        public Leg Leg { get; }

        /// <summary>
        /// The network leg of Leg in the configuration's network, or null when the site is not
        /// (yet) in it.
        /// </summary>
        public NetworkLeg NetworkLeg
        {
            get { return Configuration?.FindNetworkLeg(Leg); }
        }

        /// <summary>
        /// The end of the connection at the zone: the zone on the canvas.
        /// </summary>
        public AssignConfigurationZone Origin => Configuration?.Zones.FirstOrDefault(z => z.Zone == Zone);

        /// <summary>
        /// The end of the connection at the leg: its site on the canvas.
        /// </summary>
        public NetworkConfigurationSite Target => Configuration?.Sites.FirstOrDefault(s => s.Site == Leg.Site);

        public double EquivalentZoneConnectionAngleInConfiguration { get; }

        public double ActualZoneConnectionAngle { get; }

        /// <summary>
        /// The zone feeds the leg's approach lanes unless the leg is one-way out of the site.
        /// </summary>
        public bool ApproachConnected => !Leg.IsOneWayExit;

        /// <summary>
        /// The leg's exit lanes feed the zone unless the leg is one-way into the site.
        /// </summary>
        public bool ExitConnected => !Leg.IsOneWayApproach;

        public Point ApproachCoordinates
        {
            get { return approachCoordinates; }
            set { Set(ref approachCoordinates, value, nameof(ApproachCoordinates)); }
        }

        public Point ExitCoordinates
        {
            get { return exitCoordinates; }
            set { Set(ref exitCoordinates, value, nameof(ExitCoordinates)); }
        }

        public bool CanBeRemoved
        {
            get { return canBeRemoved; }
            set { Set(ref canBeRemoved, value, nameof(CanBeRemoved)); }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set { Set(ref zIndex, value, nameof(ZIndex)); }
        }

        /// <summary>
        /// Connections into the zone that this one makes (from the leg's exit lanes).
        /// </summary>
        public int countInboundConnections()
        {
            return ExitConnected ? 1 : 0;
        }

        /// <summary>
        /// Connections out of the zone that this one makes (onto the leg's approach lanes).
        /// </summary>
        public int countOutboundConnections()
        {
            return ApproachConnected ? 1 : 0;
        }

        /// <summary>
        /// True when a stored connection joins the same zone to the same leg.
        /// </summary>
        public bool Matches(AssignSchemeZoneConnection connection)
        {
            return connection != null
                && connection.NetworkLeg != null && connection.NetworkLeg.Leg == Leg
                && connection.SchemeZone != null && Zone != null && connection.SchemeZone.Zone == Zone.Zone;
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
