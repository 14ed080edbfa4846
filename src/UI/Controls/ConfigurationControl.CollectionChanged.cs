/*
 * Keeps the drawing canvas in step with the configuration's link, zone-connection, site and zone
 * collections by building WPF controls when an item is added and removing them when it is removed.
 * Only the first changed item is examined, and the switch dispatches on its runtime type. Z-order
 * comes from stored values or position rank while Configuration.Initializing is set. Otherwise a
 * new item is stacked above every existing site and leg connection, offset by the sizes of the
 * NewAdded* lists, which this handler also fills and prunes. A link is only drawn when
 * SiteControls for both of its end sites are already on the canvas, so sites have to arrive before
 * the links that use them.
 */
#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;

#endregion

namespace AlroVex.SI.UI.Controls
{
    ///<summary>
    /// The Configuration control shows the network configurations in the Configuration window
    ///</summary>
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>, IAcceptsDropData<Network>, IAcceptsDropData<AssignSchemeZone>
    {
        /// <summary>
        /// Changes made to the configuration site and link collection
        /// </summary>
        /// <param name="sender">Caller</param>
        /// <param name="e">NotifyCollectionChanged Event Arguments</param>
        private void Configuration_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems is filled for Add and Replace, and OldItems for Remove. Whichever one is
            // present becomes the single source examined below.
            IList? sourceCollection = e.NewItems ?? e.OldItems;

            // A Reset notification carries neither list, so nothing is done for it and the canvas
            // is left as it is.
            if (sourceCollection == null)
            {
                return;
            }

            // An empty list would make the indexer below throw, so the handler stops before
            // reading it.
            if (sourceCollection.Count == 0)
            {
                return;
            }

            // Only element 0 is inspected. In a notification that carries several items, the
            // remaining items get no controls and are not removed.
            switch (sourceCollection[0])
            {
                // For a link, the Add and Remove branches are handled separately. Any other
                // action, such as Replace, falls through to break with no change.
                case NetworkConfigurationLink configurationLink:
                {
                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        // Both ends are located by comparing each SiteControl's model Site with
                        // the Site of the link's two legs. The first match is used.
                        SiteControl? startSite = canvas.Children.OfType<SiteControl>().FirstOrDefault(control => control.ConfigurationSite.Site == configurationLink.Leg1.Site);
                        SiteControl? endSite = canvas.Children.OfType<SiteControl>().FirstOrDefault(control => control.ConfigurationSite.Site == configurationLink.Leg2.Site);

                        // When either site is not on the canvas, the link is skipped entirely.
                        // Nothing is drawn and nothing is recorded in NewAddedLinks.
                        if (startSite == null || endSite == null)
                        {
                            return;
                        }

                        // The leg's stored orientation is remapped by the configuration rotation
                        // before indexing the SiteControl. For example, Rotation 2 passes 90 to
                        // LegRemap, so the leg control picked matches the rotated drawing.
                        SimpleNetworkLayoutLinkControl_Smaller approachLeg = startSite[AlroVex.SI.Data.Site.LegRemap(configurationLink.Leg1.Orientation, Configuration.Rotation * 45)];
                        SimpleNetworkLayoutLinkControl_Smaller exitLeg = endSite[AlroVex.SI.Data.Site.LegRemap(configurationLink.Leg2.Orientation, Configuration.Rotation * 45)];

                        // Each end marker binds to the Centre of its leg control, so the marker
                        // follows that leg as it changes.
                        NetworkLinkPoint1 linkPoint1 = new();
                        NetworkLinkPoint2 linkPoint2 = new();

                        linkPoint1.SetBinding(NetworkLinkPoint1.StartProperty, new Binding(path: "Centre") { Source = approachLeg });
                        linkPoint2.SetBinding(NetworkLinkPoint2.EndProperty, new Binding(path: "Centre") { Source = exitLeg });

                        linkPoint1.ConfigurationLink = configurationLink;
                        linkPoint2.ConfigurationLink = configurationLink;

                        NetworkLink newLink = new()
                        {
                            NetworkLinkPoint1 = linkPoint1,
                            NetworkLinkPoint2 = linkPoint2,
                            ConfigurationLink = configurationLink
                        };

                        // Menus are only created here for removable links. Every later step that
                        // fills or subscribes to these menus is guarded by the same CanBeRemoved
                        // test.
                        if (configurationLink.CanBeRemoved)
                        {
                            linkPoint1.ContextMenu = new() { Placement = PlacementMode.Right };
                            linkPoint2.ContextMenu = new() { Placement = PlacementMode.Right };
                            newLink.ContextMenu = new() { Placement = PlacementMode.Right };
                        }

                        // The resource menu is a template only. Its items are copied into fresh
                        // MenuItems below, because a WPF element can belong to only one parent.
                        ContextMenu contextMenu = (ContextMenu)TryFindResource(IsNetworkSelectionMode ? "contextmenuMergeNetworkConfigLink" : "contextmenuNetworkConfigLink");

                        // Collects every leg connection in the link's network. It is used both to
                        // find the stored connection for this link and to find the current highest
                        // connection z-order.
                        List<NetworkLegConnection> allCnx = configurationLink.Configuration.Network.NetworkSites.SelectMany(s => s.NetworkLegs)
                                                                                                      .SelectMany(l => l.NetworkLegConnection1s).ToList();
                        // Sites are ordered by Site.Position. Here the list is only used to test
                        // whether every site still has ZIndex 0 and to find the maximum site
                        // z-order.
                        List<NetworkSite> sortedSites = Configuration.Network.SortedNetworkSites.OrderBy(s => s.Site.Position).ToList();

                        if (Configuration.Initializing)
                        {
                            // The stored connection must match in direction: its first leg must
                            // equal Leg1 and its second must equal Leg2. A reversed pair is not
                            // found.
                            NetworkLegConnection? legConnection = allCnx.FirstOrDefault(cnx => cnx.NetworkLeg1.Leg == newLink.ConfigurationLink.Leg1 && cnx.NetworkLeg2.Leg == newLink.ConfigurationLink.Leg2);

                            // When no site has a stored z-order yet, every link is drawn at 0,
                            // beneath the sites. When no connection matches, the link keeps its
                            // default ZIndex and short-section flag.
                            if (sortedSites.Count != 0 && sortedSites.All(n => n.ZIndex == 0) && legConnection != null)
                            {
                                newLink.ZIndex = 0;
                                configurationLink.ZIndex = newLink.ZIndex;
                                newLink.IsShortNetworkSection = legConnection.IsShortNetworkSection;
                                configurationLink.IsShortNetworkSection = newLink.IsShortNetworkSection;
                            }
                            else if (legConnection != null)
                            {
                                // The connection takes the lower of its two sites' z-orders. For
                                // example, sites at 3 and 5 give 3. That value is written back to
                                // the connection model and to both link objects.
                                legConnection.ZIndex = Math.Min(startSite.ZIndexSiteControl, endSite.ZIndexSiteControl);
                                newLink.ZIndex = legConnection.ZIndex;
                                configurationLink.ZIndex = newLink.ZIndex;
                                newLink.IsShortNetworkSection = legConnection.IsShortNetworkSection;
                                configurationLink.IsShortNetworkSection = newLink.IsShortNetworkSection;
                            }
                        }
                        else
                        {
                            // Outside initialisation the link is stacked above everything present.
                            // For example, max site 4, max connection 6, one new site and no new
                            // links gives 6+1+1+0 = 8.
                            int maxSiteZIndex = sortedSites.Any() ? sortedSites.Max(c => c.ZIndex) : 0;
                            int maxCnxZIndex = allCnx.Any() ? allCnx.Max(c => c.ZIndex) : 0;

                            configurationLink.ZIndex = Math.Max(maxSiteZIndex, maxCnxZIndex) + 1 + NewAddedSites.Count + NewAddedLinks.Count;
                            // Both end sites are lifted just above the new link, with the end site
                            // one step above the start site. Following the example, the start site
                            // gets 9 and the end site gets 10, on both the control and its
                            // ConfigurationSite.
                            startSite.ZIndexSiteControl = configurationLink.ZIndex + 1;

                            if (startSite.ConfigurationSite != null)
                            {
                                startSite.ConfigurationSite.ZIndex = configurationLink.ZIndex + 1;
                            }

                            endSite.ZIndexSiteControl = configurationLink.ZIndex + 2;

                            if (endSite.ConfigurationSite != null)
                            {
                                endSite.ConfigurationSite.ZIndex = configurationLink.ZIndex + 2;
                            }

                            newLink.ZIndex = configurationLink.ZIndex;
                            newLink.IsShortNetworkSection = configurationLink.IsShortNetworkSection;

                            // Recording the link enlarges the offset applied to every later site,
                            // link and zone added in this session. The Contains test stops a
                            // duplicate from counting twice.
                            if (!NewAddedLinks.Contains(configurationLink))
                            {
                                NewAddedLinks.Add(configurationLink);
                            }
                        }

                        if (configurationLink.CanBeRemoved)
                        {
                            foreach (object? item in contextMenu.Items)
                            {
                                switch (item)
                                {
                                    case MenuItem menuItem:
                                    {
                                        // A new Image is built from the template icon's Source so
                                        // the copied menu item has its own icon element.
                                        Image itemSrc = new()
                                        {
                                            Source = menuItem.Icon != null ? ((Image)menuItem.Icon).Source : null
                                        };

                                        // The item whose header equals this text uses the checkbox
                                        // template. Its tick shows the link's
                                        // IsShortNetworkSection value.
                                        bool showCheckImage = menuItem.Header.Equals("Apply Short Leg Length in Network Layout");

                                        itemSrc.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                                        // Each call to this local function builds a separate
                                        // MenuItem, so the link and both end markers receive their
                                        // own items. Commands target and receive the NetworkLink.
                                        // The item whose header equals the "nodeSiteInput"
                                        // resource string is made non-interactive.
                                        MenuItem CreateMenuItem() => new()
                                        {
                                            Template = showCheckImage ? TryFindResource("MenuItemCustomCheckbox") as ControlTemplate : menuItem.Template,
                                            Header = menuItem.Header,
                                            FontWeight = menuItem.FontWeight,
                                            Command = menuItem.Command,
                                            CommandParameter = newLink,
                                            Icon = itemSrc,
                                            CommandTarget = newLink,
                                            IsHitTestVisible = !menuItem.Header.Equals(TryFindResource("nodeSiteInput") as string),
                                            IsChecked = showCheckImage ? newLink.IsShortNetworkSection : false
                                        };

                                        newLink.ContextMenu.Items.Add(CreateMenuItem());
                                        linkPoint1.ContextMenu.Items.Add(CreateMenuItem());
                                        linkPoint2.ContextMenu.Items.Add(CreateMenuItem());
                                        break;
                                    }
                                    // Separators are only copied into the link's own menu. The
                                    // end-marker menus receive the MenuItems without separators.
                                    case Separator:
                                        newLink.ContextMenu.Items.Add(new Separator());
                                        break;
                                }
                            }
                        }

                        // The end markers share the link as DataContext, so their bindings resolve
                        // against the same NetworkLink object.
                        newLink.DataContext = newLink;
                        linkPoint1.DataContext = newLink;
                        linkPoint2.DataContext = newLink;

                        if (configurationLink.CanBeRemoved)
                        {
                            // These subscriptions are removed in the Remove branch below before
                            // the controls leave the canvas.
                            newLink.ContextMenu.Opened += NetworkConfigLinkContextMenu_Opened;
                            newLink.ContextMenu.Closed += NetworkConfigLinkContextMenu_Closed;
                            linkPoint1.ContextMenu.Opened += NetworkConfigLinkContextMenu_Opened;
                            linkPoint1.ContextMenu.Closed += NetworkConfigLinkContextMenu_Closed;
                            linkPoint2.ContextMenu.Opened += NetworkConfigLinkContextMenu_Opened;
                            linkPoint2.ContextMenu.Closed += NetworkConfigLinkContextMenu_Closed;
                        }

                        // Start values come from the approach leg and End values from the exit
                        // leg. The approach and exit centres of both legs are bound as well, so
                        // all six points follow the two legs.
                        BindingOperations.SetBinding(newLink, NetworkLink.StartApproachProperty, new Binding("ApproachCentre") { Source = approachLeg });
                        BindingOperations.SetBinding(newLink, NetworkLink.EndExitProperty, new Binding("ExitCentre") { Source = exitLeg });
                        BindingOperations.SetBinding(newLink, NetworkLink.StartExitProperty, new Binding("ExitCentre") { Source = approachLeg });
                        BindingOperations.SetBinding(newLink, NetworkLink.EndApproachProperty, new Binding("ApproachCentre") { Source = exitLeg });
                        BindingOperations.SetBinding(newLink, NetworkLink.StartProperty, new Binding("Centre") { Source = approachLeg });
                        BindingOperations.SetBinding(newLink, NetworkLink.EndProperty, new Binding("Centre") { Source = exitLeg });

                        // In selection-only mode, or for a temporary link, the link is made inert
                        // and loses its menu. The menu handlers are detached only when a menu
                        // was created by the CanBeRemoved test.
                        if (IsSelectionOnlyMode || newLink.ConfigurationLink.IsTemporary)
                        {
                            newLink.AllowSelection = false;
                            newLink.AllowDragOver = false;
                            newLink.AllowDrop = false;
                            if (newLink.ContextMenu != null)
                            {
                                newLink.ContextMenu.Opened -= NetworkConfigLinkContextMenu_Opened;
                                newLink.ContextMenu.Closed -= NetworkConfigLinkContextMenu_Closed;
                            }
                            // The menu is dropped even when it was never created. Delete buttons
                            // are then disabled, so an inert link cannot be deleted from the
                            // canvas.
                            newLink.ContextMenu = null;
                            newLink.DisableDeleteButtons();
                        }
                        else if (!configurationLink.CanBeRemoved)
                        {
                            // A link that cannot be removed keeps selection and drag behaviour,
                            // but its delete buttons are disabled.
                            newLink.DisableDeleteButtons();
                        }

                        // For a temporary link, the tooltip on the first marker's inner element is
                        // opened if it exists. Otherwise the second marker's tooltip is tried. All
                        // three parts then stop taking mouse input.
                        if (newLink.ConfigurationLink.IsTemporary)
                        {
                            ToolTip? startToolTip = linkPoint1.linkPoint1.ToolTip as ToolTip;

                            if (startToolTip != null)
                            {
                                startToolTip.IsOpen = true;
                            }
                            else
                            {
                                ToolTip? endToolTip = linkPoint2.linkPoint2.ToolTip as ToolTip;

                                if (endToolTip != null)
                                {
                                    endToolTip.IsOpen = true;
                                }
                            }

                            newLink.IsHitTestVisible = false;
                            linkPoint1.IsHitTestVisible = false;
                            linkPoint2.IsHitTestVisible = false;
                        }

                        // Each end marker takes the Panel z-order its site control holds at this
                        // point. It is set both on its own ZIndex property and on the attached
                        // Panel.ZIndex used by the canvas.
                        linkPoint1.ZIndex = Panel.GetZIndex(startSite);
                        Panel.SetZIndex(linkPoint1, Panel.GetZIndex(startSite));
                        canvas.Children.Add(linkPoint1);

                        linkPoint2.ZIndex = Panel.GetZIndex(endSite);
                        Panel.SetZIndex(linkPoint2, Panel.GetZIndex(endSite));
                        canvas.Children.Add(linkPoint2);

                        // The link uses its computed ZIndex: 0, the lower site's value, the new
                        // stacking value, or its default when no stored connection matched.
                        Panel.SetZIndex(newLink, newLink.ZIndex);
                        canvas.Children.Add(newLink);
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Remove)
                    {
                        // Controls are found by reference equality with the removed model link.
                        // Each lookup may come back null, and every later step checks for that.
                        NetworkLink? configLink = canvas.Children.OfType<NetworkLink>().FirstOrDefault(link => link.ConfigurationLink == configurationLink);

                        // The menu handlers are detached before removal so the event subscriptions
                        // end along with the controls.
                        if (configLink?.ContextMenu != null)
                        {
                            configLink.ContextMenu.Opened -= NetworkConfigLinkContextMenu_Opened;
                            configLink.ContextMenu.Closed -= NetworkConfigLinkContextMenu_Closed;
                        }

                        NetworkLinkPoint1? linkPoint1 = canvas.Children.OfType<NetworkLinkPoint1>().Where(network => network.ConfigurationLink == configurationLink).FirstOrDefault();

                        if (linkPoint1?.ContextMenu != null)
                        {
                            linkPoint1.ContextMenu.Opened -= NetworkConfigLinkContextMenu_Opened;
                            linkPoint1.ContextMenu.Closed -= NetworkConfigLinkContextMenu_Closed;
                        }

                        NetworkLinkPoint2? linkPoint2 = canvas.Children.OfType<NetworkLinkPoint2>().Where(network => network.ConfigurationLink == configurationLink).FirstOrDefault();

                        if (linkPoint2?.ContextMenu != null)
                        {
                            linkPoint2.ContextMenu.Opened -= NetworkConfigLinkContextMenu_Opened;
                            linkPoint2.ContextMenu.Closed -= NetworkConfigLinkContextMenu_Closed;
                        }

                        // A temporary link may have opened its first marker's tooltip when it was
                        // added, so that tooltip is closed here. A tooltip opened on the second
                        // marker is not closed here.
                        if (linkPoint1 != null && linkPoint1.ConfigurationLink.IsTemporary && linkPoint1.linkPoint1 != null)
                        {
                            ToolTip? toolTip = linkPoint1.linkPoint1.ToolTip as ToolTip;

                            if (toolTip != null)
                            {
                                toolTip.IsOpen = false;
                            }
                        }

                        if (configLink != null)
                        {
                            canvas.Children.Remove(configLink);
                        }

                        if (linkPoint1 != null)
                        {
                            canvas.Children.Remove(linkPoint1);
                        }

                        if (linkPoint2 != null)
                        {
                            canvas.Children.Remove(linkPoint2);
                        }

                        // Removing the entry lowers the offset that later additions receive.
                        if (NewAddedLinks.Contains(configurationLink))
                        {
                            NewAddedLinks.Remove(configurationLink);
                        }
                    }
                    break;
                }
                // For a zone connection, the zone control is looked up before the action test
                // because it is refreshed at the end for every action that gets that far.
                case AssignConfigurationZoneConnection zoneConnection:
                {
                    ZoneControl? zoneControl = canvas.Children.OfType<ZoneControl>().FirstOrDefault(control => control.ConfigurationZone.Zone == zoneConnection.Zone);

                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        SiteControl? siteControl = canvas.Children.OfType<SiteControl>().FirstOrDefault(control => control.ConfigurationSite.Site == zoneConnection.Leg.Site);

                        // When the site is not on the canvas, the handler returns before building
                        // the connector, so the zone control is not refreshed either.
                        if (siteControl == null)
                        {
                            return;
                        }

                        // The zone control is told about the connection before the connector
                        // control exists. When no zone control is found, this step is skipped.
                        zoneControl?.UpdateAssignConfigZoneConnections(zoneConnection);

                        SimpleNetworkLayoutLinkControl_Smaller leg = siteControl[AlroVex.SI.Data.Site.LegRemap(zoneConnection.Leg.Orientation, Configuration.Rotation * 45)];
                        AssignNetworkZoneConnection connectionControl = new()
                        {
                            ConfigurationZoneConnection = zoneConnection
                        };

                        if (!zoneConnection.CanBeRemoved)
                        {
                            connectionControl.DisableDeleteButtons();
                        }

                        // This query stays lazy and is only enumerated in the non-initialising
                        // branch, by Any and then Max.
                        IEnumerable<NetworkLegConnection> allCnx = zoneConnection.Configuration.Network.NetworkSites.SelectMany(s => s.NetworkLegs)
                                                                                                 .SelectMany(l => l.NetworkLegConnection1s);

                        if (Configuration.Initializing)
                        {
                            // The connector's draw order comes from the shared ZIndexHelper
                            // instance in both branches. The model's ZIndex is only recalculated
                            // outside initialisation.
                            connectionControl.ZIndex = ZIndexHelper.Instance.ZIndex;
                        }
                        else
                        {
                            int maxCnxZIndex = allCnx.Any() ? allCnx.Max(c => c.ZIndex) : 0;

                            // For example, max connection 6, two new links and one new zone
                            // connection give 6+1+2+1 = 10 for the model value.
                            zoneConnection.ZIndex = maxCnxZIndex + 1 + NewAddedLinks.Count + NewAddedZoneConnections.Count;
                            connectionControl.ZIndex = ZIndexHelper.Instance.ZIndex;

                            if (!NewAddedZoneConnections.Contains(zoneConnection))
                            {
                                NewAddedZoneConnections.Add(zoneConnection);
                            }
                        }

                        // When exactly one of approach and exit is connected, the start points
                        // come from the leg and the end points from the zone's coordinates. When
                        // both or neither are connected, the direction is reversed.
                        if (zoneConnection.ApproachConnected && !zoneConnection.ExitConnected || !zoneConnection.ApproachConnected && zoneConnection.ExitConnected)
                        {
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.StartApproachProperty, new Binding("ApproachCentre") { Source = leg });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.EndExitProperty, new Binding("ExitCoordinates") { Source = zoneConnection });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.StartExitProperty, new Binding("ExitCentre") { Source = leg });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.EndApproachProperty, new Binding("ApproachCoordinates") { Source = zoneConnection });
                        }
                        else
                        {
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.StartApproachProperty, new Binding("ApproachCoordinates") { Source = zoneConnection });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.EndExitProperty, new Binding("ExitCentre") { Source = leg });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.StartExitProperty, new Binding("ExitCoordinates") { Source = zoneConnection });
                            BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.EndApproachProperty, new Binding("ApproachCentre") { Source = leg });
                        }

                        // Start and End both follow the leg Centre in either direction. Only the
                        // approach and exit points differ between the two cases.
                        BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.EndProperty, new Binding("Centre") { Source = leg });
                        BindingOperations.SetBinding(connectionControl, AssignNetworkZoneConnection.StartProperty, new Binding("Centre") { Source = leg });

                        Panel.SetZIndex(connectionControl, connectionControl.ZIndex);
                        canvas.Children.Add(connectionControl);
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Remove)
                    {
                        // The connector is found by reference to the removed model connection and
                        // removed only if it is present.
                        AssignNetworkZoneConnection? connectionControl = canvas.Children.OfType<AssignNetworkZoneConnection>().FirstOrDefault(control => control.ConfigurationZoneConnection == zoneConnection);

                        if (connectionControl != null)
                        {
                            canvas.Children.Remove(connectionControl);
                        }

                        // Pruning lowers the offset used for later zone connections and for their
                        // model ZIndex.
                        if (NewAddedZoneConnections.Contains(zoneConnection))
                        {
                            NewAddedZoneConnections.Remove(zoneConnection);
                        }
                    }

                    // The refresh runs after Add, after Remove, and for any other action with new
                    // items, such as Replace, unless the Add branch returned early.
                    zoneControl?.Refresh();
                    break;
                }
                // For a site, Add builds a SiteControl with its menu, colour binding and z-order.
                // Remove takes the control off the canvas.
                case NetworkConfigurationSite configurationSite:
                {
                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        // A site whose ConfigurationSite is already shown is ignored, so a
                        // repeated Add does not draw it twice.
                        if (canvas.Children.OfType<SiteControl>().FirstOrDefault(control => control.ConfigurationSite == configurationSite) != null)
                        {
                            return;
                        }

                        // The mode flags are passed to the constructor. The empty menu is filled
                        // from the template below and may be discarded later.
                        SiteControl siteControl = new(configurationSite, IsSelectionOnlyMode, IsNetworkSelectionMode, IsDisableNewZoneLinks)
                        {
                            ContextMenu = new()
                            {
                                Placement = PlacementMode.Right
                            }
                        };

                        // The road brush is driven by three inputs: the site's IsSelected flag,
                        // plus the selected and unselected brushes of this control, all passed
                        // through BooleanToObjectConverter.
                        MultiBinding siteColorMultiBinder = new();

                        siteColorMultiBinder.Bindings.Add(new Binding("IsSelected") { Source = configurationSite });
                        siteColorMultiBinder.Bindings.Add(new Binding("SelectedBrush") { Source = this });
                        siteColorMultiBinder.Bindings.Add(new Binding("UnSelectedBrush") { Source = this });

                        siteColorMultiBinder.Converter = new BooleanToObjectConverter();

                        BindingOperations.SetBinding(siteControl.siteImage, SimpleSite_Smaller.RoadBrushProperty, siteColorMultiBinder);

                        // The template menu depends on the mode. Its items are copied one by one,
                        // since elements cannot be shared between menus.
                        ContextMenu siteMenu = (ContextMenu)TryFindResource(IsNetworkSelectionMode ? "contextmenuMergeNetworkDialog" : "contextmenuNetworkConfigLayoutSiteInputDialogs");

                        foreach (object? item in siteMenu.Items)
                        {
                            switch (item)
                            {
                                case MenuItem menuItem:
                                {
                                    AlroVex.SI.Data.Site site = configurationSite.Site;

                                    // Dialog items are dropped when the site lacks the matching
                                    // feature. For example, the roundabout dialog item only
                                    // appears when site.IsRoundabout is true.
                                    if (menuItem.CommandParameter is enumInputDialogs inputDialog)
                                    {
                                        if (inputDialog == enumInputDialogs.RoundaboutsDialog && !site.IsRoundabout)
                                        {
                                            continue;
                                        }

                                        if (inputDialog == enumInputDialogs.PedestrianMovementsDialog && !site.IsPedDataEnabled)
                                        {
                                            continue;
                                        }

                                        if (inputDialog == enumInputDialogs.PrioritiesDialog && !site.IsPriorityDataEnabled)
                                        {
                                            continue;
                                        }

                                        if (inputDialog == enumInputDialogs.GapAcceptanceDialog && !site.IsGapAcceptanceDataEnabled)
                                        {
                                            continue;
                                        }

                                        if (inputDialog == enumInputDialogs.PhasingTimingDialog && !site.IsSignals)
                                        {
                                            continue;
                                        }
                                    }

                                    // In network selection mode, a site already in the network
                                    // loses the item tagged RemoveNetwork. A site outside it loses
                                    // the item tagged SelectedNetworkName.
                                    if (IsNetworkSelectionMode)
                                    {
                                        bool siteInNetwork = Configuration.Network.NetworkSites.Select(n => n.Site).Contains(site);

                                        if (siteInNetwork ? menuItem.Tag.Equals("RemoveNetwork") : menuItem.Tag.Equals("SelectedNetworkName"))
                                        {
                                            continue;
                                        }
                                    }

                                    Image itemSrc = new()
                                    {
                                        Source = menuItem.Icon != null ? ((Image)menuItem.Icon).Source : null
                                    };

                                    itemSrc.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                                    // The SiteName item shows the site id and name. A name longer
                                    // than 30 characters is cut to its first 30 followed by "...",
                                    // so a 35-character name displays 30 characters and the dots.
                                    bool isSiteName = menuItem.Tag != null && menuItem.Tag.Equals("SiteName");
                                    // Removing a site that still has zone connections is blocked:
                                    // the item is shown disabled and does not respond to the
                                    // mouse.
                                    bool isRemoveBlocked = menuItem.Header.Equals(TryFindResource("command_network_remove_site_text") as string) && configurationSite.HasZoneConnections;

                                    // The bring-to-front and send-to-back items receive the
                                    // SiteControl as their parameter. Other items keep the
                                    // template's parameter, such as a dialog value.
                                    MenuItem menuItemToAdd = new()
                                    {
                                        Header = isSiteName ? string.Format("Site: {0} [{1}]", site.Intersectionid, site.Name.Length > 30 ? site.Name.Remove(30) + "..." : site.Name) : menuItem.Header,
                                        FontWeight = menuItem.FontWeight,
                                        Command = menuItem.Command,
                                        CommandParameter = menuItem.Header.Equals("Bring Site to Front") || menuItem.Header.Equals("Send Site to Back") ? siteControl : menuItem.CommandParameter,
                                        Icon = itemSrc,
                                        CommandTarget = siteControl,
                                        IsEnabled = !isRemoveBlocked,
                                        IsHitTestVisible = !(isRemoveBlocked
                                                             || menuItem.Header.Equals(TryFindResource("nodeSiteInput") as string)
                                                             || isSiteName
                                                             || menuItem.Tag != null && menuItem.Tag.Equals("SelectedNetworkName"))
                                    };

                                    siteControl.ContextMenu.Items.Add(menuItemToAdd);
                                    break;
                                }
                                case Separator:
                                    siteControl.ContextMenu.Items.Add(new Separator());
                                    break;
                            }
                        }

                        // In selection-only mode, or when an assign scheme is set, the menu built
                        // above is discarded and the site has no context menu.
                        if (IsSelectionOnlyMode || AssignScheme != null)
                        {
                            siteControl.ContextMenu = null;
                        }

                        // The stored position sets both the control's Location and its canvas
                        // offsets.
                        siteControl.Location = new Point(configurationSite.Position.X, configurationSite.Position.Y);
                        Canvas.SetLeft(siteControl, configurationSite.Position.X);
                        Canvas.SetTop(siteControl, configurationSite.Position.Y);

                        List<NetworkSite> sortedSites = Configuration.Network.SortedNetworkSites.OrderBy(s => s.Site.Position).ToList();
                        List<NetworkLegConnection> allCnx = Configuration.Network.NetworkSites.SelectMany(s => s.NetworkLegs)
                                                                                     .SelectMany(l => l.NetworkLegConnection1s).ToList();

                        // When no site has a stored z-order, the z-order becomes the site's rank
                        // by position plus one, so the third site gets 3. A site missing from the
                        // list gets 0. Otherwise the stored value is kept.
                        if (Configuration.Initializing)
                        {
                            if (sortedSites.Count != 0 && sortedSites.All(n => n.ZIndex == 0))
                            {
                                List<AlroVex.SI.Data.Site> siteOrder = sortedSites.Select(s => s.Site).ToList();

                                configurationSite.ZIndex = siteOrder.IndexOf(configurationSite.Site) + 1;
                            }

                            siteControl.ZIndexSiteControl = configurationSite.ZIndex;
                        }
                        else
                        {
                            int maxSiteZIndex = sortedSites.Any() ? sortedSites.Max(c => c.ZIndex) : 0;
                            int maxCnxZIndex = allCnx.Any() ? allCnx.Max(c => c.ZIndex) : 0;

                            // Uses the same stacking formula as links. For example, max site 4,
                            // max connection 6, two new sites and one new link give 6+1+2+1 = 10.
                            configurationSite.ZIndex = Math.Max(maxSiteZIndex, maxCnxZIndex) + 1 + NewAddedSites.Count + NewAddedLinks.Count;
                            siteControl.ZIndexSiteControl = configurationSite.ZIndex;

                            // Recording the site raises the offset for every later addition in
                            // this session.
                            if (!NewAddedSites.Contains(configurationSite))
                            {
                                NewAddedSites.Add(configurationSite);
                            }
                        }

                        // The attached Panel.ZIndex decides the canvas draw order. It is copied
                        // from ZIndexSiteControl just before the control is added.
                        Panel.SetZIndex(siteControl, siteControl.ZIndexSiteControl);
                        canvas.Children.Add(siteControl);
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Remove)
                    {
                        // Only the site control is removed here. Link controls for this site are
                        // only removed by their own Remove notifications through this handler.
                        SiteControl? siteControl = canvas.Children.OfType<SiteControl>().FirstOrDefault(control => control.ConfigurationSite == configurationSite);

                        if (siteControl != null)
                        {
                            canvas.Children.Remove(siteControl);
                        }

                        if (NewAddedSites.Contains(configurationSite))
                        {
                            NewAddedSites.Remove(configurationSite);
                        }
                    }
                    break;
                }
                // For a zone, Add builds a ZoneControl with its menu, fill binding and z-order.
                // Remove only takes the control off the canvas.
                case AssignConfigurationZone configurationZone:
                {
                    if (e.Action == NotifyCollectionChangedAction.Add)
                    {
                        // A zone that is already shown is ignored, which prevents a second control
                        // for the same ConfigurationZone.
                        if (canvas.Children.OfType<ZoneControl>().FirstOrDefault(control => control.ConfigurationZone == configurationZone) != null)
                        {
                            return;
                        }

                        ZoneControl zoneControl = new(configurationZone, IsDisableNewZoneLinks, false);

                        // The connector fill follows the zone's IsSelected flag, the selected
                        // brush and the zone-specific unselected brush, through the same converter
                        // used for sites.
                        MultiBinding zoneColorMultiBinder = new();

                        zoneColorMultiBinder.Bindings.Add(new Binding("IsSelected") { Source = configurationZone });
                        zoneColorMultiBinder.Bindings.Add(new Binding("SelectedBrush") { Source = this });
                        zoneColorMultiBinder.Bindings.Add(new Binding("UnSelectedZoneBrush") { Source = this });

                        zoneColorMultiBinder.Converter = new BooleanToObjectConverter();

                        BindingOperations.SetBinding(zoneControl.zoneConnectorControl, SimpleAssignNetworkLayoutZoneConnectorControl_Smaller.FillProperty, zoneColorMultiBinder);

                        zoneControl.ContextMenu = new()
                        {
                            Placement = PlacementMode.Right
                        };

                        // Zone menus use a single template regardless of mode. Unlike site menus,
                        // this menu is kept in selection-only mode.
                        ContextMenu zoneMenu = (ContextMenu)TryFindResource("contextmenuSchemeConfigZoneInputDialogs");

                        foreach (object? item in zoneMenu.Items)
                        {
                            switch (item)
                            {
                                case MenuItem menuItem:
                                {
                                    AssignSchemeZone schemeZone = configurationZone.Zone;

                                    Image itemSrc = new()
                                    {
                                        Source = menuItem.Icon != null ? ((Image)menuItem.Icon).Source : null
                                    };

                                    itemSrc.Style = TryFindResource("styleMenuItemImage_16px") as Style;

                                    // The ZoneName item shows the zone id and name, truncated
                                    // after 30 characters with "..." appended, in the same way as
                                    // site names.
                                    bool isZoneName = menuItem.Tag != null && menuItem.Tag.Equals("ZoneName");

                                    // The remove, bring-to-front and send-to-back items receive
                                    // the ZoneControl as their parameter. Title-like items are
                                    // made non-interactive.
                                    MenuItem menuItemToAdd = new()
                                    {
                                        Header = isZoneName ? string.Format("Zone: {0} [{1}]", schemeZone.Zone.ID, schemeZone.Zone.Name.Length > 30 ? schemeZone.Zone.Name.Remove(30) + "..." : schemeZone.Zone.Name) : menuItem.Header,
                                        FontWeight = menuItem.FontWeight,
                                        Command = menuItem.Command,
                                        CommandParameter = menuItem.Header.Equals("Remove Zone") || menuItem.Header.Equals("Bring Zone to Front") || menuItem.Header.Equals("Send Zone to Back") ? zoneControl : menuItem.CommandParameter,
                                        Icon = itemSrc,
                                        CommandTarget = zoneControl,
                                        IsHitTestVisible = !(menuItem.Header.Equals(TryFindResource("nodeZoneInput") as string) || isZoneName)
                                    };

                                    zoneControl.ContextMenu.Items.Add(menuItemToAdd);
                                    break;
                                }
                                case Separator:
                                    zoneControl.ContextMenu.Items.Add(new Separator());
                                    break;
                            }
                        }

                        zoneControl.Location = new Point(configurationZone.Position.X, configurationZone.Position.Y);
                        Canvas.SetLeft(zoneControl, configurationZone.Position.X);
                        Canvas.SetTop(zoneControl, configurationZone.Position.Y);

                        List<NetworkSite> sortedSites = Configuration.Network.SortedNetworkSites.OrderBy(s => s.Site.Position).ToList();
                        List<NetworkLegConnection> allCnx = Configuration.Network.NetworkSites.SelectMany(s => s.NetworkLegs)
                                                                                     .SelectMany(l => l.NetworkLegConnection1s).ToList();
                        // Zones are ordered by position. Their rank is used during initialisation,
                        // and their maximum is used otherwise.
                        List<AssignSchemeZone> sortedZones = Configuration.AssignScheme.SortedSchemeZones.OrderBy(s => s.Zone.Position).ToList();

                        if (Configuration.Initializing)
                        {
                            // When no zone has a stored z-order, zones are stacked above all sites
                            // and connections by rank. For example, max site 4, max connection 6
                            // and zone index 1 give 6+1+1 = 8.
                            if (sortedZones.Count != 0 && sortedZones.All(n => n.ZIndex == 0))
                            {
                                int maxSiteZIndex = sortedSites.Any() ? sortedSites.Max(c => c.ZIndex) : 0;
                                int maxCnxZIndex = allCnx.Any() ? allCnx.Max(c => c.ZIndex) : 0;

                                configurationZone.ZIndex = Math.Max(maxCnxZIndex, maxSiteZIndex) + sortedZones.IndexOf(configurationZone.Zone) + 1;
                            }

                            zoneControl.ZIndex = configurationZone.ZIndex;
                        }
                        else
                        {
                            int maxSiteZIndex = sortedSites.Any() ? sortedSites.Max(c => c.ZIndex) : 0;
                            int maxCnxZIndex = allCnx.Any() ? allCnx.Max(c => c.ZIndex) : 0;
                            int maxZoneZIndex = sortedZones.Any() ? sortedZones.Max(c => c.ZIndex) : 0;

                            // Outside initialisation the zone goes above every zone, site and
                            // connection, plus all three counts. For example, max zone 9, max site
                            // 4, max connection 6, one new site, no new links and two new zones
                            // give 9+1+1+0+2 = 13.
                            configurationZone.ZIndex = Math.Max(maxZoneZIndex, Math.Max(maxSiteZIndex, maxCnxZIndex)) + 1 + NewAddedSites.Count + NewAddedLinks.Count + NewAddedZones.Count;
                            zoneControl.ZIndex = configurationZone.ZIndex;

                            // Recording the zone raises the offset for later zones added in this
                            // session.
                            if (!NewAddedZones.Contains(configurationZone))
                            {
                                NewAddedZones.Add(configurationZone);
                            }
                        }

                        // The attached Panel.ZIndex is set from the computed value just before the
                        // control joins the canvas.
                        Panel.SetZIndex(zoneControl, zoneControl.ZIndex);
                        canvas.Children.Add(zoneControl);
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Remove)
                    {
                        // The zone control is found by reference to the removed ConfigurationZone
                        // and removed only if it is present.
                        ZoneControl? zoneControl = canvas.Children.OfType<ZoneControl>().FirstOrDefault(control => control.ConfigurationZone == configurationZone);

                        if (zoneControl != null)
                        {
                            canvas.Children.Remove(zoneControl);
                        }
                    }
                    break;
                }
            }
        }
    }
}
