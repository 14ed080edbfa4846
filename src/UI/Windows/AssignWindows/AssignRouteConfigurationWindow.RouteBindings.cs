/*
 * Rebuilds the window's editable list of route sites whenever the bound route changes, and exposes
 * the scheme, route name, ID, zones and site list as dependency properties. A route is loaded in
 * two steps: the old list is detached and emptied, then fresh items are built in position order.
 * While they are built, the first site's approach leg and the last site's exit leg are matched
 * against the scheme's zone connections to pick the origin and destination zones. Once the window
 * is loaded, edits to the list mark the dialog as edited, redraw shapes and recolour the network.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows;

/// <summary>
/// Window to configure an assign route from the parameters table.
/// </summary>
public partial class AssignRouteConfigurationWindow : MasterRouteBasedDialog
{
    #region Event handler to record changes within the table

    /// <summary>
    /// When the route changes:    update route name;    and re-create route sites.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // Clear existing data

        if (RouteSites != null)
        {

            // The handler is detached first, so the Clear below does not raise an event that would
            // mark the dialog edited or recolour the network.
            RouteSites.CollectionChanged -= RouteSites_CollectionChanged;

            foreach (var site in RouteSites)
            {
                site.NetworkSite = null;
            }

            RouteSites.Clear();

        }

        // The name is blanked before the null check, so a null route leaves an empty name and an
        // emptied site list.
        RouteName = "";

        if (Route == null) return;

        // Load new data

        RouteName = Route.Name;
        RouteID = Route.RouteID;

        // A new collection is assigned, and the handler is attached before it is filled. Each Add
        // below therefore reaches RouteSites_CollectionChanged, which returns at once while the
        // window is not loaded.
        RouteSites = [];
        RouteSites.CollectionChanged += RouteSites_CollectionChanged;

        var sz = AssignScheme?.SchemeZones;
        var nSites = Route.RouteNwSites.Count();
        // The counter starts at 1 so that the first and last sites can be found. With a single
        // site only the origin branch runs, so ZoneDestination is not set.
        int iSite = 1;

        // Walk all path segments of the route
        foreach (var path in Route.RouteNwSites.OrderBy(rp => rp.Position))
        {

            if (iSite == 1)
            {
                // sz is null when there is no scheme, so the AssignScheme test must come before
                // sz.Any(). If no zone matches, the previous zone value is kept.
                if (AssignScheme != null && sz.Any())
                {
                    var zo = sz.FirstOrDefault(z => z.ZoneConnections.Any(c => c.NetworkLeg == path.Approach));
                    if (zo != null) ZoneOrigin = zo.Zone;
                }
            }
            else if (iSite == nSites)
            {
                if (AssignScheme != null && sz.Any())
                {
                    var zd = sz.FirstOrDefault(z => z.ZoneConnections.Any(c => c.NetworkLeg == path.Exit));
                    if (zd != null) ZoneDestination = zd.Zone;
                }
            }

            RouteSites.Add(new RouteConfigurationListItem(path.NetworkSite, (int)path.Origin, (int)path.Destination, path.Position));
            iSite ++;

        }

        // Reset
        undoStack.Clear();
        // The undo and redo history belonged to the previous site list, so it is dropped.
        redoStack.Clear();

    }
    #endregion
    #region Bindings

    public AssignScheme AssignScheme
    {
        get => (AssignScheme) GetValue(AssignSchemeProperty);
        set => SetValue(AssignSchemeProperty, value);
    }
    public string RouteName
    {
        get => (string) GetValue(RouteNameProperty);
        set => SetValue(RouteNameProperty, value);
    }
    public string RouteID
    {
        get => (string) GetValue(RouteIDProperty);
        set => SetValue(RouteIDProperty, value);
    }
    public AssignZone ZoneOrigin
    {
        get => (AssignZone) GetValue(ZoneOriginProperty);
        set => SetValue(ZoneOriginProperty, value);
    }
    public AssignZone ZoneDestination
    {
        get => (AssignZone) GetValue(ZoneDestinationProperty);
        set => SetValue(ZoneDestinationProperty, value);
    }
    public ObservableCollection<RouteConfigurationListItem> RouteSites
    {
        get => (ObservableCollection<RouteConfigurationListItem>) GetValue(RouteSitesProperty);
        set => SetValue(RouteSitesProperty, value);
    }
    #endregion
    #region Event handlers for changes to binding properties

    private void OnRouteNameChanged(DependencyPropertyChangedEventArgs e)
    {
        UpdateDialogTitle();
    }

    private void OnRouteIDChanged(DependencyPropertyChangedEventArgs e)
    {
        UpdateDialogTitle();
    }

    private void OnAssignSchemeChanged(DependencyPropertyChangedEventArgs e)
    {
        // When the scheme is cleared, the title is not refreshed.
        if (AssignScheme == null)  return;
        UpdateDialogTitle();
    }
    #endregion

    ///<summary>
    /// Handles changes to the list of Route Sites
    /// </summary>
    private void RouteSites_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        // Changes made before the window is loaded are ignored, so loading a route does not count
        // as a user edit.
        if (!IsLoaded) return;
        DialogEdited = true;

        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            // Add new route site shapes
            foreach (var rp in e.NewItems.OfType<RouteConfigurationListItem>().OrderBy(rp => rp.Position))
            {
                AddRouteSiteShapes(rp);
            }
        }
        else if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            // Clear existing network link shapes that represent the existing route sites
            ArrowLine[] arrows = layout.Children.OfType<ArrowLine>().Where(static a => a.Name.StartsWith("path")).ToArray();

            // Every arrow whose name starts with "path" is removed, not only the removed site's
            // arrows. The ToArray snapshot lets Children be changed during the loop.
            foreach (var arrow in arrows)
            {
                layout.Children.Remove(arrow);
            }
        }

        // Update colours of network
        UpdateColours();

    }
}
