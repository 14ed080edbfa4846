/*
 * Pushes selection and zone-connection state from the dialog's configuration back onto the model
 * objects. refreshNetworkSitesList mirrors the sites list box's current selection into each
 * configuration site's IsSelected flag. SaveZoneConnections works in two passes over
 * AssignScheme.SchemeZones: it first detaches every connection that has a leg, then re-creates
 * connections from a snapshot of Configuration.ZoneConnections. Those re-created connections are
 * bound to the leg objects held by Configuration.Network.
 */
namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    using Microsoft.Win32;
    using AlroVex.SI.Data;
    using AlroVex.SI.Graphics.Layout;
    using AlroVex.SI.Graphics.Layout.AssignNetwork;
    using AlroVex.SI.Graphics.Layout.Network;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for NetworkConfigurationDialog.xaml
    /// </summary>
    public partial class NetworkConfigurationDialog : MasterNetworkBasedDialog
    {
        #region Public methods

        public void refreshNetworkSitesList()
        {
            // Every site is cleared first, so a site the user has deselected loses its flag even
            // though the loop below only touches selected items.
            foreach (var site in configurationControl.Configuration.Sites)
            {
                site.IsSelected = false;
            }
            if (listboxNetworkSites.SelectedItems.Count > 0)
            {
                foreach (var site in listboxNetworkSites.SelectedItems)
                {
                    // Selected items that are not NetworkConfigurationSite instances are skipped
                    // rather than causing an error.
                    NetworkConfigurationSite? networkConfigurationSite = site as NetworkConfigurationSite;
                    if (networkConfigurationSite != null)
                        networkConfigurationSite.IsSelected = true;
                }
            }
        }
        private void SaveZoneConnections()
        {
            // With no network, no zone connection is detached or added.
            if (Configuration.Network != null)
            {
                //Build list of zone connections from configuration
                List<AssignConfigurationZoneConnection> zoneConnections = Configuration.ZoneConnections.ToList();
                // First pass: for each zone, collects the connections whose NetworkLeg
                // DbUtilities.DbNull does not flag.
                foreach (var schemeZone in AssignScheme.SchemeZones)
                {
                    var inConfigZoneConnections = schemeZone.ZoneConnections.Where(zc => DbUtilities.DbNull(zc.NetworkLeg) == false).ToList();
                    int i = 0;
                    // The loop walks the copied list and only changes fields, so iteration is
                    // unaffected. The connections themselves stay in the zone's ZoneConnections
                    // collection.
                    while (i < inConfigZoneConnections.Count())
                    {
                        var zoneConnection = inConfigZoneConnections[i];

                        // Both references are cleared, so the connection no longer points at a leg
                        // or back at its zone.
                        zoneConnection.NetworkLeg = null;
                        zoneConnection.SchemeZone = null;
                        i++;
                    }
                }

                // A connection to a leg of a site taken off has no network leg, and is dropped.
                foreach (var zoneConnectionToAdd in zoneConnections.Where(c => c.NetworkLeg != null))
                {
                    var schemeZoneInConfig = zoneConnectionToAdd.Zone;
                    var schemeZone = AssignScheme.SchemeZones.FirstOrDefault(z => z.Equals(schemeZoneInConfig));
                    // The leg is found by matching its site, then the leg itself, inside
                    // Configuration.Network. The new connection therefore holds the network's own
                    // leg instance rather than the one carried by the configuration connection.
                    var networkLeg = Configuration.Network.NetworkSites.FirstOrDefault(s => s.Equals(zoneConnectionToAdd.NetworkLeg.NetworkSite)).NetworkLegs.FirstOrDefault(l => l.Equals(zoneConnectionToAdd.NetworkLeg));

                    // The block runs only when none of the zone's connections has a null
                    // NetworkLeg. A zone holding any such connection gets nothing added for this
                    // configuration connection.
                    if (schemeZone.ZoneConnections.FirstOrDefault(zc => zc.NetworkLeg == null) == null)
                    {
                        // The zone has no connection on this leg, so a new one is built entirely
                        // from the configuration connection, including its angle.
                        if (schemeZone.ZoneConnections.FirstOrDefault(zc => zc.NetworkLeg == networkLeg) == null)
                        {
                            // The configuration angle is a wider numeric value, narrowed to float
                            // here.
                            schemeZone.ZoneConnections.Add(new AssignSchemeZoneConnection
                            {
                                SchemeZone = schemeZone,
                                Angle = (float)zoneConnectionToAdd.ActualZoneConnectionAngle,
                                ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                                ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                                NetworkLeg = networkLeg
                            });
                        }
                        else //Some zone connection on this network leg
                        {

                            // The zone already has a connection on this leg. It is replaced, and
                            // its angle is carried over instead of the configuration angle.
                            var defaultZoneConnection = schemeZone.ZoneConnections.FirstOrDefault(zc => zc.NetworkLeg == networkLeg);

                            // Only the angle comes from the existing connection. The approach and
                            // exit coordinates still come from the configuration.
                            var newZoneConnection =
                                new AssignSchemeZoneConnection
                                {
                                    SchemeZone = schemeZone,
                                    Angle = defaultZoneConnection.Angle,
                                    ApproachCoordinates = zoneConnectionToAdd.ApproachCoordinates,
                                    ExitCoordinates = zoneConnectionToAdd.ExitCoordinates,
                                    NetworkLeg = networkLeg
                                };
                            // The old connection is detached the same way as in the first pass and
                            // kept in the collection. The replacement is then appended after it.
                            defaultZoneConnection.NetworkLeg = null;
                            defaultZoneConnection.SchemeZone = null;
                            schemeZone.ZoneConnections.Add(newZoneConnection);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
