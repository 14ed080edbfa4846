using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Site;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    /// <summary>
    /// The editable picture of a network (and of an assignment scheme's zones on it): the sites
    /// placed on the canvas, the links between their legs, the networks being merged in, and the
    /// zones with their connections. Nothing reaches the network until SaveChanges.
    /// </summary>
    public class NetworkConfiguration : INotifyCollectionChanged
    {
        private int rotation;

        public NetworkConfiguration()
            : this(null)
        {
        }

        public NetworkConfiguration(Network network)
            : this(network, null, null)
        {
        }

        public NetworkConfiguration(AssignScheme assignScheme, ObservableCollection<AssignConfigurationZone> zones, Network network)
            : this(network ?? assignScheme?.Network, assignScheme, zones)
        {
        }

        public NetworkConfiguration(Network network, AssignScheme assignScheme, ObservableCollection<AssignConfigurationZone> zones)
        {
            Network = network;
            AssignScheme = assignScheme;

            Sites = new ObservableCollection<NetworkConfigurationSite>();
            Links = new ObservableCollection<NetworkConfigurationLink>();
            Subnetworks = new ObservableCollection<NetworkConfigurationSubnetwork>();
            Zones = zones ?? new ObservableCollection<AssignConfigurationZone>();
            ZoneConnections = new ObservableCollection<AssignConfigurationZoneConnection>();

            foreach (AssignConfigurationZone zone in Zones)
                zone.PropertyChanged += Item_PropertyChanged;

            Watch(Sites);
            Watch(Links);
            Watch(Subnetworks);
            Watch(Zones);
            Watch(ZoneConnections);
        }

        /// <summary>
        /// Raised when an item is added to or removed from any of the collections; the sender is
        /// the collection.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raised when a property of an item in any of the collections changes; the sender is the
        /// item.
        /// </summary>
        public event PropertyChangedEventHandler CollectionItemChanged;

        public Network Network { get; set; }

        public AssignScheme AssignScheme { get; set; }

        /// <summary>
        /// The network an assignment scheme dialog started from, before networks were merged.
        /// </summary>
        public Network OriginalNetworkForAssignSchemeDialog { get; set; }

        public ObservableCollection<NetworkConfigurationSite> Sites { get; }

        public ObservableCollection<NetworkConfigurationLink> Links { get; }

        public ObservableCollection<NetworkConfigurationSubnetwork> Subnetworks { get; }

        public ObservableCollection<AssignConfigurationZone> Zones { get; }

        public ObservableCollection<AssignConfigurationZoneConnection> ZoneConnections { get; }

        /// <summary>
        /// Coordination groups to delete from the network when the changes are saved.
        /// </summary>
        public List<NetworkCCG> CCGsToDeleteOnSave { get; } = new List<NetworkCCG>();

        /// <summary>
        /// Routes to delete from the network when the changes are saved.
        /// </summary>
        public List<Route> RoutesToDeleteOnSave { get; } = new List<Route>();

        /// <summary>
        /// True while Load fills the collections, so listeners can tell loading from editing.
        /// </summary>
        public bool Initializing { get; set; }

        public bool IsMergeNetworksMode { get; set; }

        public bool HasConnectionErrors { get; set; }

        /// <summary>
        /// The rotation of the drawing in eighth turns.
        /// </summary>
        public int Rotation
        {
            get { return rotation; }
            set
            {
                if (rotation == value)
                    return;
                rotation = value;
                CollectionItemChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Rotation)));
            }
        }

        /// <summary>
        /// The folder of the network's first site, where the sites offered for the network live.
        /// </summary>
        public SiteFolder SiteFolder
        {
            get { return Network?.SortedNetworkSites.FirstOrDefault()?.Site.SiteFolder; }
        }

        /// <summary>
        /// True when one of several sites has no link to any other site.
        /// </summary>
        public bool HasUnconnectedSite
        {
            get
            {
                if (Sites.Count < 2)
                    return false;
                return Sites.Any(s => !Links.Any(l => l.Leg1.Site == s.Site || l.Leg2.Site == s.Site));
            }
        }

        public void Load()
        {
            Load(null, AssignScheme != null);
        }

        /// <summary>
        /// Fills the configuration from the network: its sites where they were laid out, the
        /// links of its leg connections, and the zones given or else the scheme's zones placed in
        /// the network with their connections (the scheme dialogs load them for a network that is
        /// not yet an assignment network too).
        /// </summary>
        /// <param name="isAssignNetwork">Whether the network is already an assignment network;
        /// the zones load either way.</param>
        public void Load(IEnumerable<AssignConfigurationZone> zones, bool isAssignNetwork = false)
        {
            Initializing = true;

            Empty(ZoneConnections);
            Empty(Links);
            Empty(Sites);
            Empty(Subnetworks);
            HasConnectionErrors = false;

            if (Network != null)
            {
                foreach (NetworkSite networkSite in Network.SortedNetworkSites)
                    AddSite(networkSite);

                foreach (NetworkSite networkSite in Network.SortedNetworkSites)
                    foreach (NetworkLeg networkLeg in networkSite.NetworkLegs)
                        foreach (NetworkLegConnection connection in networkLeg.NetworkLegConnection1s.Where(c => c?.NetworkLeg2 != null))
                            AddLink(connection);
            }

            if (zones != null)
            {
                List<AssignConfigurationZone> given = zones.ToList();
                Empty(Zones);
                foreach (AssignConfigurationZone zone in given)
                {
                    zone.Configuration = this;
                    Zones.Add(zone);
                }
            }
            else if (AssignScheme != null)
            {
                Empty(Zones);
                foreach (AssignSchemeZone schemeZone in AssignScheme.SortedSchemeZones.Where(z => z.IsInAssignNetwork))
                    AddZoneAndConnectionsForSelectedAssignODVolumeBin(schemeZone);
            }

            Initializing = false;
        }

        /// <summary>
        /// Places a scheme zone where it was laid out, with its connections to legs of the
        /// network.
        /// </summary>
        public void AddZoneAndConnectionsForSelectedAssignODVolumeBin(AssignSchemeZone schemeZone)
        {
            if (schemeZone == null)
                return;

            Zones.Add(new AssignConfigurationZone(this, schemeZone) { Position = new Point(schemeZone.LayoutX, schemeZone.LayoutY) });

            foreach (AssignSchemeZoneConnection connection in schemeZone.ZoneConnections.Where(c => c.NetworkLeg != null))
            {
                // The angle as drawn (which the zone's snapping reads) is the stored one turned as
                // the network layouts and the paste turn it.
                ZoneConnections.Add(new AssignConfigurationZoneConnection(this, schemeZone, connection.NetworkLeg.Leg, -(connection.Angle + 90f) % 360f, connection.Angle,
                    connection.ApproachCoordinates, connection.ExitCoordinates));
            }
        }

        /// <summary>
        /// Puts the scheme's zones of the volume bin on the canvas again, with their connections.
        /// </summary>
        public void RefreshZones(AssignVolumeBin volumeBin)
        {
            Empty(ZoneConnections);
            Empty(Zones);
            if (AssignScheme == null || volumeBin == null)
                return;
            foreach (AssignSchemeZone schemeZone in AssignScheme.SortedSchemeZones.Where(z => volumeBin.Zones.Contains(z.Zone)))
                AddZoneAndConnectionsForSelectedAssignODVolumeBin(schemeZone);
        }

        /// <summary>
        /// Connects each of the zones that has no connection yet to the open leg (one with no link
        /// and no zone) nearest to it.
        /// </summary>
        public void AutoConnectAssignZones(List<AssignSchemeZone> schemeZones)
        {
            foreach (AssignSchemeZone schemeZone in schemeZones)
            {
                AssignConfigurationZone zone = Zones.FirstOrDefault(z => z.Zone == schemeZone);
                if (zone == null || ZoneConnections.Any(c => c.Zone == schemeZone))
                    continue;

                var openLegs = Sites.SelectMany(s => s.Site.Legs.Select(l => new { Site = s, Leg = l }))
                    .Where(x => !Links.Any(k => k.Leg1 == x.Leg || k.Leg2 == x.Leg) && !ZoneConnections.Any(c => c.Leg == x.Leg));
                var nearest = openLegs.OrderBy(x => (x.Site.Position - zone.Position).Length).FirstOrDefault();
                if (nearest == null)
                    continue;

                // Zone connection angles count from east, north 90: AngleVector's angle less 90.
                double angle = nearest.Leg.Orientation.Angle() - 90.0;
                ZoneConnections.Add(new AssignConfigurationZoneConnection(this, schemeZone, nearest.Leg, angle, angle, zone.Position, zone.Position));
            }
        }

        /// <summary>
        /// The sites linked to the site, each with the site's own leg of the link and its leg (whose
        /// angle, into that site, is the direction from the site to it).
        /// </summary>
        public IEnumerable<Tuple<NetworkConfigurationSite, Leg, Leg>> GetConnectedLegs(NetworkConfigurationSite site)
        {
            foreach (NetworkConfigurationLink link in Links)
            {
                if (link.Leg1.Site == site.Site && link.Leg2.Site != site.Site)
                {
                    NetworkConfigurationSite other = Sites.FirstOrDefault(s => s.Site == link.Leg2.Site);
                    if (other != null)
                        yield return Tuple.Create(other, link.Leg1, link.Leg2);
                }
                else if (link.Leg2.Site == site.Site && link.Leg1.Site != site.Site)
                {
                    NetworkConfigurationSite other = Sites.FirstOrDefault(s => s.Site == link.Leg1.Site);
                    if (other != null)
                        yield return Tuple.Create(other, link.Leg2, link.Leg1);
                }
            }
        }

        /// <summary>
        /// Takes a zone off the canvas together with its connections.
        /// </summary>
        public void DeleteZone(AssignZone zone)
        {
            foreach (AssignConfigurationZoneConnection connection in ZoneConnections.Where(c => c.Zone?.Zone == zone).ToList())
                ZoneConnections.Remove(connection);

            foreach (AssignConfigurationZone configurationZone in Zones.Where(z => z.Zone?.Zone == zone).ToList())
                Zones.Remove(configurationZone);
        }

        /// <summary>
        /// Writes the configuration into the network: drops the queued routes and coordination
        /// groups and the sites taken off, adds the sites put on (with the sites of merged
        /// networks), stores the layout positions and stacking, and makes the leg connections match the
        /// links.
        /// </summary>
        public void SaveChanges()
        {
            if (Network == null)
                return;

            if (RoutesToDeleteOnSave.Any())
                Network.DeleteRoutes(RoutesToDeleteOnSave.Where(r => r.Network == Network).ToList(), true, true);
            RoutesToDeleteOnSave.Clear();

            foreach (NetworkCCG networkCCG in CCGsToDeleteOnSave)
                Network.DeleteNetworkCCG(networkCCG);
            CCGsToDeleteOnSave.Clear();

            foreach (NetworkSite networkSite in Network.NetworkSites.Where(ns => !Sites.Any(s => s.Site == ns.Site)).ToList())
            {
                foreach (NetworkSiteScenario siteScenario in Network.Scenarios.SelectMany(s => s.NetworkSiteScenarios).Where(s => s.NetworkSite == networkSite).ToList())
                    siteScenario.NetworkScenario = null;
                networkSite.Network = null;
            }

            foreach (NetworkConfigurationSite configurationSite in Sites)
            {
                NetworkSite networkSite = Network.NetworkSites.FirstOrDefault(ns => ns.Site == configurationSite.Site);
                if (networkSite == null)
                {
                    networkSite = new NetworkSite { Site = configurationSite.Site };
                    foreach (Leg leg in configurationSite.Site.Legs)
                        networkSite.AddNetworkLeg(new NetworkLeg { Leg = leg });
                    Network.AddNetworkSite(networkSite);
                }

                networkSite.LayoutX = (float)configurationSite.Position.X;
                networkSite.LayoutY = (float)configurationSite.Position.Y;
                networkSite.ZIndex = configurationSite.ZIndex;
            }

            // Stored connections with no link left, or to a site taken off at either end, are
            // removed; links with no stored connection become new ones.
            foreach (NetworkLeg networkLeg in Network.NetworkSites.SelectMany(ns => ns.NetworkLegs).ToList())
            {
                foreach (NetworkLegConnection connection in networkLeg.NetworkLegConnections.Where(c => c != null).ToList())
                {
                    if (!Links.Any(l => Joins(l, connection)) || !Sites.Any(s => s.Site == connection.NetworkLeg1?.Leg?.Site) || !Sites.Any(s => s.Site == connection.NetworkLeg2?.Leg?.Site))
                    {
                        connection.NetworkLeg1 = null;
                        connection.NetworkLeg2 = null;
                    }
                }
            }

            foreach (NetworkConfigurationLink link in Links.Where(l => !l.IsTemporary))
            {
                NetworkLeg networkLeg1 = FindNetworkLeg(link.Leg1);
                NetworkLeg networkLeg2 = FindNetworkLeg(link.Leg2);
                if (networkLeg1 == null || networkLeg2 == null)
                    continue;

                NetworkLegConnection connection = networkLeg1.NetworkLegConnection1s.FirstOrDefault(c => c != null && Joins(link, c));
                if (connection == null)
                {
                    // Setting the legs joins the connection to them.
                    connection = new NetworkLegConnection
                    {
                        NetworkLeg1 = networkLeg1,
                        NetworkLeg2 = networkLeg2,
                    };
                }

                connection.IsShortNetworkSection = link.IsShortNetworkSection;
                connection.ZIndex = link.ZIndex;
                link.Connection = connection;
            }

            // The scheme's zones keep where they were placed (Load puts them back there).
            foreach (AssignConfigurationZone zone in Zones)
            {
                zone.Zone.LayoutX = (float)zone.Position.X;
                zone.Zone.LayoutY = (float)zone.Position.Y;
                zone.Zone.ZIndex = zone.ZIndex;
            }

            Empty(Subnetworks);
        }

        /// <summary>
        /// Keeps one coordinated reference in the network: when no coordinated coordination
        /// group or lone signal site is the reference any more, the first coordinated group, else
        /// the first coordinated lone site, becomes it.
        /// </summary>
        public void ModifyCoordinationOption()
        {
            if (Network == null)
                return;

            if (Network.NetworkCCGs.Any(c => c.IsReference && IsCoordinated(c.CoordinatedOption))
                || Network.SortedSignalNetworkSites_NotInCCG.Any(s => s.IsReference && IsCoordinated(s.CoordinatedOption)))
                return;

            NetworkCCG referenceCCG = Network.SortedValidNetworkCCGs.FirstOrDefault(c => IsCoordinated(c.CoordinatedOption));
            if (referenceCCG != null)
            {
                referenceCCG.IsReference = true;
                return;
            }

            NetworkSite referenceSite = Network.SortedSignalNetworkSites_NotInCCG.FirstOrDefault(s => IsCoordinated(s.CoordinatedOption));
            if (referenceSite != null)
                referenceSite.IsReference = true;
        }

        /// <summary>
        /// The network leg of a leg among the network's sites, or among the sites of the
        /// networks being merged in.
        /// </summary>
        internal NetworkLeg FindNetworkLeg(Leg leg)
        {
            if (leg == null)
                return null;

            IEnumerable<NetworkSite> networkSites = (Network?.NetworkSites ?? Enumerable.Empty<NetworkSite>())
                .Concat(Subnetworks.SelectMany(s => s.Network.NetworkSites));
            return networkSites.Where(ns => ns.Site == leg.Site)
                .SelectMany(ns => ns.NetworkLegs)
                .FirstOrDefault(nl => nl.Leg == leg);
        }

        private void AddSite(NetworkSite networkSite)
        {
            Sites.Add(new NetworkConfigurationSite(this, networkSite.Site, false) { Position = new Point(networkSite.LayoutX, networkSite.LayoutY), ZIndex = networkSite.ZIndex });
        }

        private void AddLink(NetworkLegConnection connection)
        {
            var link = new NetworkConfigurationLink(this, connection.NetworkLeg1.Leg, connection.NetworkLeg2.Leg)
            {
                Connection = connection,
                IsShortNetworkSection = connection.IsShortNetworkSection,
                ZIndex = connection.ZIndex,
            };
            if (link.ValidateConnection() != enumSINetworkLegConnectionValidationState.Valid)
                HasConnectionErrors = true;
            Links.Add(link);
        }

        private static bool Joins(NetworkConfigurationLink link, NetworkLegConnection connection)
        {
            if (link.Connection == connection)
                return true;
            Leg leg1 = connection.NetworkLeg1?.Leg;
            Leg leg2 = connection.NetworkLeg2?.Leg;
            return (link.Leg1 == leg1 && link.Leg2 == leg2) || (link.Leg1 == leg2 && link.Leg2 == leg1);
        }

        /// <summary>
        /// Options 0 and 2 leave a site or group uncoordinated.
        /// </summary>
        private static bool IsCoordinated(int coordinatedOption)
        {
            return coordinatedOption != 0 && coordinatedOption != 2;
        }

        /// <summary>
        /// Removes the items one by one, so each is let go by the item-changed forwarding (a
        /// Clear would report no old items).
        /// </summary>
        private static void Empty<T>(ObservableCollection<T> collection)
        {
            for (int i = collection.Count - 1; i >= 0; i--)
                collection.RemoveAt(i);
        }

        private void Watch<T>(ObservableCollection<T> collection)
        {
            collection.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                    foreach (INotifyPropertyChanged item in e.OldItems.OfType<INotifyPropertyChanged>())
                        item.PropertyChanged -= Item_PropertyChanged;
                if (e.NewItems != null)
                    foreach (INotifyPropertyChanged item in e.NewItems.OfType<INotifyPropertyChanged>())
                        item.PropertyChanged += Item_PropertyChanged;
                CollectionChanged?.Invoke(sender, e);
            };
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CollectionItemChanged?.Invoke(sender, e);
        }
    }
}
