/*
 * Removes zones from an assignment configuration, either every zone selected in the scheme list
 * box or a single ZoneControl passed through a routed command. Both paths delete each connection
 * whose origin or target is the zone before removing the zone itself. Only the button path also
 * clears the zone's network flag and selection and marks the dialog edited.
 */
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.AssignWindows {

    public partial class AssignSchemeDialog : MasterAssignBasedDialog {
        #region Other

        private void ZoneDeleteButton_Click(object sender, RoutedEventArgs e) {
            var zones = new List<AssignConfigurationZone>();

            foreach (AssignConfigurationZone zone in listboxSchemeZones.SelectedItems) {
                // List items are matched by their ToString text against the zone name; a zone with
                // no match is still removed.
                var zoneListItem = ZoneListItems.FirstOrDefault(x => x.ToString() == zone.Name);

                if (zoneListItem != null)
                    zoneListItem.IsInNetwork = false;

                zones.Add(zone);
            }

            // Remove connections
            foreach (var zone in zones) {
                // ToList takes a snapshot so the removal loop does not change the collection the
                // query is still reading.
                var connections = Configuration.ZoneConnections.Where(x => Equals(x.Origin, zone) || Equals(x.Target, zone)).ToList();
                foreach (AssignConfigurationZoneConnection connection in connections)
                    Configuration.ZoneConnections.Remove(connection);
                configurationControl.SelectedZones.Remove(zone);
                Configuration.Zones.Remove(zone);
            }

            DialogEdited = true;
        }

        private void commandRemoveZone_Executed(object sender, ExecutedRoutedEventArgs e) {

            var zoneToRemove = e.Parameter as ZoneControl;
            if (zoneToRemove != null) {
                // Works on the configuration that owns the zone, not on the dialog's Configuration
                // property.
                var configuration = zoneToRemove.ConfigurationZone.Configuration;

                var connections = configuration.ZoneConnections.Where(x => Equals(x.Origin, zoneToRemove.ConfigurationZone)
                    || Equals(x.Target, zoneToRemove.ConfigurationZone)).ToList();
                foreach (AssignConfigurationZoneConnection connection in connections)
                    configuration.ZoneConnections.Remove(connection);

                configuration.Zones.Remove(zoneToRemove.ConfigurationZone);
            }
        }

        private void commandRemoveZone_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Any other parameter leaves CanExecute at its default of false.
            if (e.Parameter is ZoneControl)
                e.CanExecute = true;
        }

        #endregion

    }
}
