/*
 * Prepares the scheme dialog when it loads and keeps its zone list in step with the scheme's zone
 * group. On load, the network and project are taken from the scheme when they were not supplied. A
 * fresh merge-mode configuration is built and handed to the configuration control, and the ID box
 * is filled with the project's network IDs. If a network is known, its configuration is loaded and
 * its name, ID and title are copied. Scheme zones are then turned into list items ordered by
 * position and reconciled with the scheme's volume bin through UpdateZonesAndConnections, which
 * deletes dropped zones from the configuration and appends new ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Collections;
using System.Linq.Expressions;
using AlroVex.SI.Resources;
using AlroVex.SI.Graphics;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Controls;
using WPF = System.Windows;
using WPFC = System.Windows.Controls;
using WPFD = System.Windows.Data;
using WPFM = System.Windows.Media;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>Interaction logic for AssignSchemeDialog.xaml</summary>
	public partial class AssignSchemeDialog : MasterAssignBasedDialog
	{
    private void dialog_Loaded(object sender, WPF.RoutedEventArgs e)
    {
        // Opened from the network's input tree, the dialog is given the scheme alone.
        SelectedNetwork ??= AssignScheme?.Network;
        // Project is resolved after SelectedNetwork so the network just taken from the scheme can
        // supply it.
        Project ??= SelectedNetwork?.Project;

        Configuration = new NetworkConfiguration(AssignScheme, null, null);
        Configuration.IsMergeNetworksMode = true;

        if (configurationControl != null)
        {
            // New empty lists replace any left by an earlier load before the control receives the
            // new configuration.
            configurationControl.NewAddedSites = new List<NetworkConfigurationSite>();
            configurationControl.NewAddedLinks = new List<NetworkConfigurationLink>();

            configurationControl.NewAddedZones = new List<AssignConfigurationZone>();
            configurationControl.NewAddedZoneConnections = new List<AssignConfigurationZoneConnection>();

            configurationControl.Configuration = Configuration;
		
            configurationControl.IsNetworkSelectionMode = true;

            // IsMergeNetworksMode was set to true just above, so this refresh always runs.
            if (Configuration.IsMergeNetworksMode)
            {
                configurationControl.refreshSelection(false, false);
            }

            if (scrollViewerConfigControl != null)
            {
                scrollViewerConfigControl.ScrollToVerticalOffset(0d);
            }
        }

        // The collection is emptied or created so it holds only this project's network IDs once
        // the loop below has run.
        if (ValidatedIDBox.AssignNetworkIDsCollection != null)
        {
            ValidatedIDBox.AssignNetworkIDsCollection.Clear();
        }
        else
        {
            ValidatedIDBox.AssignNetworkIDsCollection = new List<string>();
        }

        ValidatedIDBox.ClearPreviousText();

        if (Project is not null)
        {
            if (Project.AllNetworks.Any())
            {
                foreach (Network network in Project.AllNetworks)
                {
                    ValidatedIDBox.AssignNetworkIDsCollection.Add(network.NetworkID);
                }
            }
        }

        if (SelectedNetwork != null)
        {
            Configuration.Network = SelectedNetwork;

            Configuration.Load(null, false);
            // Connector coordinates are refreshed only after Load has filled the configuration for
            // the selected network.
            configurationControl.ManualRefreshZoneConnectorCoordinates();
                
            AssignNetworkName = SelectedNetwork.Name;
            AssignNetworkID = SelectedNetwork.NetworkID;
            AssignNetworkTitle = SelectedNetwork.Title;
        }

        // Zones are listed only when the scheme has a volume bin, because that bin becomes
        // SelectedZoneGroup, which UpdateZonesAndConnections reads.
        if (AssignScheme is not null && AssignScheme.VolumeBin is not null)
        {
            if (AssignScheme.SchemeZones.Any())
            {
                ZoneListItems = AssignScheme.SchemeZones
                    .OrderBy(s => s!.Zone.Position)
                    .Select(s => s!)
                    .Select(s => new AssignConfigurationListItem(Configuration, s))
                    .ToArray();

                foreach (AssignConfigurationListItem z in ZoneListItems)
                {
                    if (z.Zone.IsInAssignNetwork)
                    {
                        z.IsInNetwork = true;
                    }
                }

                SelectedZoneGroup = AssignScheme.VolumeBin;
                UpdateZonesAndConnections();
            }
        }

        LoadZoneGroupFolders();
    }

    private void UpdateSchemeAndSaveChanges(IEnumerable<AssignConfigurationListItem> temp, bool saveChanges = false)
    {
        DialogEdited = true;
    }

    private IEnumerable<AssignConfigurationListItem> UpdateZonesAndConnections()
    {
        // For example, if the list holds zones A and B and the group holds B and C, A's scheme
        // zone is removed here and C is collected below as new.
        var zonesToRemove = ZoneListItems
            .Select(zl => zl.Zone)
            .Where(s => !SelectedZoneGroup.Zones.Any(z => z.Id == s.Zone.Id))
            .ToList();

        List<AssignZone> zones = SelectedZoneGroup.Zones
            .Where(z => !ZoneListItems.Any(s => s.Zone.Zone.Id == z.Id))
            .ToList();

        // Removal matches on the scheme-zone object itself, and the zones that remain are
        // re-sorted by position.
        ZoneListItems = ZoneListItems
            .Where(s => !zonesToRemove.Contains(s.Zone))
            .OrderBy(s => s.Zone.Zone.Position)
            .ToArray();

        foreach (var zoneToRemove in zonesToRemove)
            Configuration.DeleteZone(zoneToRemove.Zone);

        IEnumerable<AssignSchemeZone> temp = ZoneListItems.Select(z => z.Zone);

        // Each remaining scheme zone is pointed at the group's own zone object with the same Id;
        // the filter above guarantees a match exists.
        foreach (AssignSchemeZone schemeZone in temp)
            schemeZone.Zone = SelectedZoneGroup.Zones.FirstOrDefault(z => z.Id == schemeZone.Zone.Id);

        List<AssignConfigurationListItem> zoneListItems = new List<AssignConfigurationListItem>();

        foreach (var zone in zones)
        {
            var temp1 = new AssignSchemeZone();

            temp1.Zone = zone;

            temp1.AssignScheme = AssignScheme;

            // Zones new to the group start outside the network.
            zoneListItems.Add(new AssignConfigurationListItem(Configuration, temp1) { IsInNetwork = false });
        }

        // Existing items keep their order, and items for the new zones follow them.
        ZoneListItems = ZoneListItems.ToArray().Union(zoneListItems).ToArray();

        return ZoneListItems;
    }
}
}
