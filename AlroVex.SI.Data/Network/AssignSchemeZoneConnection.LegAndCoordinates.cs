using System.Linq;
using System.Windows;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The link of a scheme zone to a leg of a network site, with its drawing on the layout.
    /// </summary>
    public partial class AssignSchemeZoneConnection
    {
        private NetworkLeg _NetworkLeg;

        public NetworkLeg NetworkLeg
        {
            get
            {
                if (_NetworkLeg == null && Entity.NetworkLeg != null)
                    _NetworkLeg = SchemeZone?.AssignScheme?.Network?.NetworkSites.SelectMany(s => s.NetworkLegs).FirstOrDefault(l => l.Entity == Entity.NetworkLeg);
                return _NetworkLeg;
            }
            set
            {
                if (_NetworkLeg == value)
                    return;
                SendPropertyChanging();
                _NetworkLeg = value;
                Entity.NetworkLeg = value?.Entity;
                SendPropertyChanged(nameof(NetworkLeg));
            }
        }

        public AssignSchemeZone AssignSchemeZone
        {
            get { return SchemeZone; }
        }

        public AssignSchemeZone Zone
        {
            get { return SchemeZone; }
        }

        public NetworkSite NetworkSite
        {
            get { return NetworkLeg?.NetworkSite; }
        }

        public NetworkSite NwSite
        {
            get { return NetworkSite; }
        }

        /// <summary>
        /// Where the connection meets the approach of the leg on the layout.
        /// </summary>
        public Point ApproachCoordinates
        {
            get { return new Point(Entity.ApproachX, Entity.ApproachY); }
            set
            {
                SendPropertyChanging();
                Entity.ApproachX = (float)value.X;
                Entity.ApproachY = (float)value.Y;
                SendPropertyChanged(nameof(ApproachCoordinates));
            }
        }

        /// <summary>
        /// Where the connection meets the exit of the leg on the layout.
        /// </summary>
        public Point ExitCoordinates
        {
            get { return new Point(Entity.ExitX, Entity.ExitY); }
            set
            {
                SendPropertyChanging();
                Entity.ExitX = (float)value.X;
                Entity.ExitY = (float)value.Y;
                SendPropertyChanged(nameof(ExitCoordinates));
            }
        }
    }
}
