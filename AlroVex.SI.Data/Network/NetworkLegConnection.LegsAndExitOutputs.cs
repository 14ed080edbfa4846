using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class NetworkLegConnection
    {
        private NetworkLeg _NetworkLeg1;
        private NetworkLeg _NetworkLeg2;

        /// <summary>
        /// The one wrapper of the stored connection: the network keeps it, so both legs of the
        /// connection see the same object.
        /// </summary>
        internal static NetworkLegConnection Wrap(AlroVex.SI.Entities.ProjectDB.NetworkLegConnection entity, NetworkLeg leg1, NetworkLeg leg2)
        {
            Network network = (leg1 ?? leg2)?.NetworkSite?.Network;
            NetworkLegConnection connection = network?.FindLegConnection(entity);
            if (connection == null)
            {
                connection = new NetworkLegConnection(entity);
                network?.RegisterLegConnection(connection);
            }
            if (leg1 != null)
                connection._NetworkLeg1 = leg1;
            if (leg2 != null)
                connection._NetworkLeg2 = leg2;
            return connection;
        }

        private NetworkLeg FindLeg(AlroVex.SI.Entities.ProjectDB.NetworkLeg legEntity, NetworkLeg knownLeg)
        {
            if (legEntity == null)
                return null;
            Network network = knownLeg?.NetworkSite?.Network;
            return network?.NetworkSites.SelectMany(s => s.NetworkLegs).FirstOrDefault(l => l.Entity == legEntity);
        }

        /// <summary>
        /// The first leg of the connection. Setting it joins the connection to that leg.
        /// </summary>
        public NetworkLeg NetworkLeg1
        {
            get
            {
                if (_NetworkLeg1 == null)
                    _NetworkLeg1 = FindLeg(Entity.NetworkLeg1, _NetworkLeg2);
                return _NetworkLeg1;
            }
            set
            {
                if (_NetworkLeg1 == value)
                    return;
                SendPropertyChanging();
                if (_NetworkLeg1 != null)
                {
                    _NetworkLeg1.NetworkLegConnection1s.Remove(this);
                    _NetworkLeg1.Entity.NetworkLegConnection1s.Remove(Entity);
                }
                _NetworkLeg1 = value;
                Entity.NetworkLeg1 = value?.Entity;
                if (value != null)
                {
                    value.NetworkLegConnection1s.Add(this);
                    if (!value.Entity.NetworkLegConnection1s.Contains(Entity))
                        value.Entity.NetworkLegConnection1s.Add(Entity);
                    value.NetworkSite?.Network?.RegisterLegConnection(this);
                    Leg1Orientation = (int)value.Orientation;
                }
                SendPropertyChanged(nameof(NetworkLeg1));
            }
        }

        /// <summary>
        /// The second leg of the connection. Setting it joins the connection to that leg.
        /// </summary>
        public NetworkLeg NetworkLeg2
        {
            get
            {
                if (_NetworkLeg2 == null)
                    _NetworkLeg2 = FindLeg(Entity.NetworkLeg2, _NetworkLeg1);
                return _NetworkLeg2;
            }
            set
            {
                if (_NetworkLeg2 == value)
                    return;
                SendPropertyChanging();
                if (_NetworkLeg2 != null)
                {
                    _NetworkLeg2.NetworkLegConnection2s.Remove(this);
                    _NetworkLeg2.Entity.NetworkLegConnection2s.Remove(Entity);
                }
                _NetworkLeg2 = value;
                Entity.NetworkLeg2 = value?.Entity;
                if (value != null)
                {
                    value.NetworkLegConnection2s.Add(this);
                    if (!value.Entity.NetworkLegConnection2s.Contains(Entity))
                        value.Entity.NetworkLegConnection2s.Add(Entity);
                    value.NetworkSite?.Network?.RegisterLegConnection(this);
                    Leg2Orientation = (int)value.Orientation;
                }
                SendPropertyChanged(nameof(NetworkLeg2));
            }
        }

        /// <summary>
        /// True when both legs are set, belong to two different sites of the same network, and
        /// neither leg has another connection.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (NetworkLeg1 == null || NetworkLeg2 == null)
                    return false;
                NetworkSite site1 = NetworkLeg1.NetworkSite;
                NetworkSite site2 = NetworkLeg2.NetworkSite;
                if (site1 == null || site2 == null || site1 == site2 || site1.Network != site2.Network)
                    return false;
                return NetworkLeg1.NetworkLegConnections.All(c => c == this) && NetworkLeg2.NetworkLegConnections.All(c => c == this);
            }
        }

        /// <summary>
        /// The movement output, in the outputs of the first leg's site, of the traffic that leaves
        /// that site by the first leg into this connection.
        /// </summary>
        public object MovVehOD1Output
        {
            get { return ExitMovementOutput(NetworkLeg1); }
        }

        /// <summary>
        /// The movement output, in the outputs of the second leg's site, of the traffic that leaves
        /// that site by the second leg into this connection.
        /// </summary>
        public object MovVehOD2Output
        {
            get { return ExitMovementOutput(NetworkLeg2); }
        }

        private static Output_movement_vehicle_od ExitMovementOutput(NetworkLeg leg)
        {
            Outputset outputset = leg?.NetworkSite?.SiteOutputset;
            if (outputset == null || leg.Leg == null)
                return null;
            return outputset.Output_movement_vehicle_ods_exists.FirstOrDefault(o => o.Leg2 == leg.Leg);
        }
    }
}
