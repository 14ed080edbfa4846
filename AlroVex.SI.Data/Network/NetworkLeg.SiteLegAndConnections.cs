using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class NetworkLeg
    {
        private Leg _Leg;
        private HashSet<NetworkLegConnection> _NetworkLegConnection1s;
        private HashSet<NetworkLegConnection> _NetworkLegConnection2s;

        /// <summary>
        /// The leg of the site that this network leg stands for.
        /// </summary>
        public Leg Leg
        {
            get
            {
                if (_Leg == null && Entity.Leg != null)
                    _Leg = NetworkSite?.Site?.Legs.FirstOrDefault(l => l.Entity == Entity.Leg);
                return _Leg;
            }
            set
            {
                if (_Leg == value)
                    return;
                SendPropertyChanging();
                _Leg = value;
                Entity.Leg = value?.Entity;
                SendPropertyChanged(nameof(Leg));
            }
        }

        public enumSILegOrientations Orientation
        {
            get { return Leg == null ? default(enumSILegOrientations) : Leg.Orientation; }
        }

        /// <summary>
        /// The connections of which this leg is the first leg.
        /// </summary>
        public HashSet<NetworkLegConnection> NetworkLegConnection1s
        {
            get
            {
                if (_NetworkLegConnection1s == null)
                    _NetworkLegConnection1s = new HashSet<NetworkLegConnection>(Entity.NetworkLegConnection1s.ToList().Select(e => NetworkLegConnection.Wrap(e, this, null)));
                return _NetworkLegConnection1s;
            }
        }

        /// <summary>
        /// The connections of which this leg is the second leg.
        /// </summary>
        public HashSet<NetworkLegConnection> NetworkLegConnection2s
        {
            get
            {
                if (_NetworkLegConnection2s == null)
                    _NetworkLegConnection2s = new HashSet<NetworkLegConnection>(Entity.NetworkLegConnection2s.ToList().Select(e => NetworkLegConnection.Wrap(e, null, this)));
                return _NetworkLegConnection2s;
            }
        }

        /// <summary>
        /// All connections of this leg, whichever end it is.
        /// </summary>
        public IEnumerable<NetworkLegConnection> NetworkLegConnections
        {
            get { return NetworkLegConnection1s.Union(NetworkLegConnection2s).ToList(); }
        }

        /// <summary>
        /// The legs of other network sites that this leg is joined to.
        /// </summary>
        public IEnumerable<NetworkLeg> ConnectedLegs
        {
            get
            {
                return NetworkLegConnection1s.Select(c => c.NetworkLeg2)
                    .Concat(NetworkLegConnection2s.Select(c => c.NetworkLeg1))
                    .Where(l => l != null && l != this)
                    .Distinct()
                    .ToList();
            }
        }

        /// <summary>
        /// The leg whose exit traffic enters the approach of this leg: of a leg joined to two
        /// (a one-way exit and a one-way approach), the one with exit lanes; else the first.
        /// </summary>
        public NetworkLeg ApproachConnectedLeg
        {
            get { return ConnectedLegs.FirstOrDefault(l => l.Leg != null && l.Leg.HasExitLane) ?? ConnectedLegs.FirstOrDefault(); }
        }

        /// <summary>
        /// The leg whose approach takes the traffic that leaves the site by this leg: of a leg
        /// joined to two, the one with approach lanes; else the first.
        /// </summary>
        public NetworkLeg ExitConnectedLeg
        {
            get { return ConnectedLegs.FirstOrDefault(l => l.Leg != null && l.Leg.HasApproachLane) ?? ConnectedLegs.FirstOrDefault(); }
        }

        public int NetworkLegID
        {
            get { return NetworkLeg_id; }
        }
    }
}
