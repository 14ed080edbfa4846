using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignRouteConfigurationWindow : Controls.MasterRouteBasedDialog
    {
        #region Variables

        #region --------------- Backer variables for Dependency Properties / INotifyPropertyChanged properties ---------------

        #endregion

        #region --------------- Dependency Properties, for binding from XAML (animation, etc) / INotifyPropertyChanged properties ---------------

        // NOTE. Dependency Property Registration in .xaml.cs is allowed, but ideally this should be done in the ViewModel,
        // so the ViewModel can conceivably control the View through these properties (aka Styles in WPF).

        public static DependencyProperty AssignSchemeProperty = DependencyProperty.Register("AssignScheme", typeof(AssignScheme), typeof(AssignRouteConfigurationWindow));

        public static DependencyProperty RouteNameProperty = DependencyProperty.Register("RouteName", typeof(string), typeof(AssignRouteConfigurationWindow));

        public static DependencyProperty RouteIDProperty = DependencyProperty.Register("RouteID", typeof(string), typeof(AssignRouteConfigurationWindow));

        public static DependencyProperty ZoneOriginProperty = DependencyProperty.Register("ZoneOrigin", typeof(AssignZone), typeof(AssignRouteConfigurationWindow));

        public static DependencyProperty ZoneDestinationProperty = DependencyProperty.Register("ZoneDestination", typeof(AssignZone), typeof(AssignRouteConfigurationWindow));

        public static DependencyProperty RouteSitesProperty = DependencyProperty.Register("RouteSites", typeof(System.Collections.ObjectModel.ObservableCollection<RouteConfigurationListItem>), typeof(AssignRouteConfigurationWindow));

        #endregion

        #region --------------- Private variables ---------------

        /// <summary>
        /// Shared by all instances because it is static.
        /// </summary>
        private static Brush routeBrush;

        /// <summary>
        /// Each entry is a snapshot of the route site list, kept for undo.
        /// </summary>
        private LinkedList<List<RouteConfigurationListItem>> undoStack;
        /// <summary>
        /// Snapshots for redo, kept separate from the undo snapshots.
        /// </summary>
        private LinkedList<List<RouteConfigurationListItem>> redoStack;

        /// <summary>
        /// The external leg chosen as the route start. It is null when no start is pending.
        /// </summary>
        private NetworkLeg firstLeg;

        #endregion

        #endregion

        #region Constructors

        public AssignRouteConfigurationWindow()
        {
            Logger.TraceEnter();

            #region Initialize local variables

            undoStack = new LinkedList<List<RouteConfigurationListItem>>();
            redoStack = new LinkedList<List<RouteConfigurationListItem>>();
            #endregion

            #region Setup DataContext/Bindings, and configure event-handlers

            InitializeComponent();
            // Binds the window to itself, so the XAML binds straight to the dependency properties
            // declared here.
            SetBinding(DataContextProperty, new System.Windows.Data.Binding(".") { Source = this });

            // Handled at window level, so selections from any network link inside the layout reach
            // this dialog.
            AddHandler(Controls.NetworkLink.SelectedEvent, new RoutedEventHandler(NetworkLink_Selected));
            AddHandler(Controls.SimpleNetworkLayoutLinkControl_Smaller.ClickEvent, new RoutedEventHandler(ExternalNetworkLinkPoint_Clicked));

            #endregion

            #region Fit window to monitor

            WindowState = WindowState.Normal;

            #endregion

            Logger.TraceExit();
        }

        private void NetworkLink_Selected(object sender, RoutedEventArgs e)
        {
            Leg selectedLeg = ((Controls.NetworkLink)e.Source).SelectedEnd.Leg;
            NetworkLeg selectedNetworkLeg = Route.Network.NetworkSites.SelectMany(ns => ns.NetworkLegs).Single(nl => nl.Leg == selectedLeg);

            // Finds the leg whose exit feeds the clicked leg. Where none does, the click is ignored.
            NetworkLeg exitConnectedLeg = selectedNetworkLeg.ApproachConnectedLeg;

            layout.ClearSelection();

            if (exitConnectedLeg == null || exitConnectedLeg.ExitConnectedLeg != selectedNetworkLeg)
            {
                return;
            }

            // LastOrDefault gives null while the route is still empty.
            RouteConfigurationListItem lastRoute = RouteSites.LastOrDefault();

            if (lastRoute == null)
            {
                // With an empty route, an internal connection is only accepted once an external
                // start leg has been picked.
                if (firstLeg == null)
                {
                    return;
                }
            }

            else
            {
                // The leg the route last left by leads into the site it has reached.
                NetworkLeg lastExitLeg = lastRoute.NetworkSite.NetworkLegs.Single(
                    nla => (int)nla.Orientation == lastRoute.Destination).ExitConnectedLeg;

                if (lastExitLeg == null)
                {
                    return;
                }

                // An internal connection must continue from the site the route last reached (the
                // clicked arrow leaves it). Otherwise the click only refreshes the colours and is ignored.
                if (exitConnectedLeg.NetworkSite != lastExitLeg.NetworkSite)
                {
                    UpdateColours();
                    return;
                }
            }

            AddRouteSite(selectedNetworkLeg);
        }

        private void ExternalNetworkLinkPoint_Clicked(object sender, RoutedEventArgs e)
        {
            Controls.SimpleNetworkLayoutLinkControl_Smaller link = (Controls.SimpleNetworkLayoutLinkControl_Smaller)e.Source;
            NetworkLeg leg = Route.Network.NetworkSites.SelectMany(ns => ns.NetworkLegs).Single(nl => nl.Leg == link.DragData);

            NetworkSite selectedNetworkSite = Route.Network.NetworkSites.Single(ns => ns == leg.NetworkSite);
            NetworkLeg nl = selectedNetworkSite.NetworkLegs.FirstOrDefault(nla => nla.Leg.Orientation == leg.Leg.Orientation);

            HashSet<AssignSchemeZone> schemeZones = AssignScheme?.SchemeZones;

            // A leg with no connection on either side is ignored unless it is a zone connection of
            // the current scheme.
            if (nl != null
                && schemeZones != null
                && nl.ExitConnectedLeg == null
                && nl.ApproachConnectedLeg == null
                && !schemeZones.SelectMany(z => z.ZoneConnections).Select(a => a.NetworkLeg).Contains(nl))
            {
                return;
            }

            if (!selectedNetworkSite.HasNwLegConnection)
            {
                return;
            }

            // If we have here multiple legs with the same
            // external link ID in them, we cannot just take
            // the first one found. (The legs of a site are told apart by orientation: the leg
            // of this site on the clicked link, connected or not, so an external leg can start
            // or end the route.)
            NetworkLeg selectedNetworkLeg = selectedNetworkSite.NetworkLegs.Single(
                                     l =>
                                         l.Leg.Orientation
                                         == selectedNetworkSite.NetworkLegs.Single(nla
                                            => nla.Leg.Orientation == leg.Leg.Orientation)
                                                   .Leg.Orientation);

            // A start leg is already chosen. Clicking the same leg again clears it instead of
            // extending the route.
            if (firstLeg != null)
            {
                if (firstLeg == selectedNetworkLeg)
                {
                    firstLeg = null;
                    UpdateColours();
                    return;
                }

                // If the click ends the route at the start site, the leg must have connections and
                // must not be a one-way approach.
                if (firstLeg.NetworkSite == selectedNetworkLeg.NetworkSite)
                {
                    if (!selectedNetworkLeg.ConnectedLegs.Any())
                    {
                        return;
                    }

                    if (selectedNetworkLeg.Leg.IsOneWayApproach)
                    {
                        return;
                    }
                }

                else if (selectedNetworkLeg.ExitConnectedLeg == null)
                {
                    return;
                }

                else if (selectedNetworkLeg.ExitConnectedLeg.Leg.IsOneWayApproach)
                {
                    return;
                }
            }

            if (RouteSites.Any())
            {
                RouteConfigurationListItem lastPath = RouteSites.Last();
                // Destination holds the orientation as an int, so the last exit leg is found by
                // matching the cast orientation.
                NetworkLeg lastExitLeg = lastPath.NetworkSite.NetworkLegs.Single(nla => (int)nla.Orientation == lastPath.Destination);

                if (!lastExitLeg.ConnectedLegs.Any())
                {
                    return;
                }

                // The clicked leg must belong to the site that the last exit leads into.
                if (lastExitLeg.ExitConnectedLeg.Leg.Site != selectedNetworkLeg.Leg.Site)
                {
                    return;
                }

                // Origin is the orientation of the leg the route enters by at the new site.
                // Destination is the orientation of the clicked leg.
                int origin = (int)lastExitLeg.ExitConnectedLeg.Orientation;
                int destination = (int)selectedNetworkLeg.Orientation;

                // Single throws unless exactly one vehicle movement row matches this origin and
                // destination. The movement must also be marked as existing.
                if (!selectedNetworkLeg.Leg.Site.Movement_vehicle_ods.Single(
                            mvod =>
                                (int)mvod.Origin == origin &&
                                (int)mvod.Destination == destination).IsPossibleAndExisting)
                {
                    return;
                }

                RouteSites.Add(new RouteConfigurationListItem(
                    selectedNetworkLeg.NetworkSite, origin, destination,
                    lastPath == null ? 0 : lastPath.Position + 1));

                // create new variable for updating the colour of the route (because it needs to check if route has finished)
                RouteConfigurationListItem tempLastPath = RouteSites.Last();

                // If the new exit leg has no connections, the route leaves the network here. With a
                // scheme, the destination zone becomes the zone that owns this leg as a connection.
                if (AssignScheme != null && !tempLastPath.NetworkSite.NetworkLegs.Single(nla => (int)nla.Orientation == tempLastPath.Destination).ConnectedLegs.Any())
                {
                    ZoneDestination = schemeZones.FirstOrDefault(aszjl =>
                        aszjl.ZoneConnections.Select(a => a.NetworkLeg).Contains(selectedNetworkLeg))?.Zone;
                }
            }

            else if (firstLeg != null)
            {
                if (firstLeg.NetworkSite != selectedNetworkLeg.NetworkSite)
                {
                    return;
                }

                int origin = (int)firstLeg.Orientation;
                int destination = (int)selectedNetworkLeg.Orientation;

                // set first leg to null (because thats where we will finish off the route)
                firstLeg = null;

                if (!selectedNetworkLeg.Leg.Site.Movement_vehicle_ods.Single(
                            mvod =>
                                (int)mvod.Origin == origin &&
                                (int)mvod.Destination == destination).IsPossibleAndExisting)
                {
                    return;
                }

                // The first site of a route always takes position 0.
                RouteSites.Add(new RouteConfigurationListItem(
                    selectedNetworkLeg.NetworkSite, origin, destination, 0));
            }

            else
            {
                // Check if this is the link that's the start of an external route
                if (selectedNetworkLeg.Leg.SortedExistingDestinationLegs
                        .Select(destinationLeg => selectedNetworkSite.NetworkLegs.Single(n => n.Leg == destinationLeg))
                        .Any(networkLeg => networkLeg.ExitConnectedLeg != null))
                {
                    firstLeg = selectedNetworkLeg;
                    // Green marks the chosen start leg until the route is begun or the leg is
                    // deselected.
                    link.Brush = Brushes.Green;

                    if (AssignScheme != null && schemeZones.Any())
                    {
                        // The origin zone is the zone that owns the start leg as a connection, as
                        // the destination zone is found for the end leg.
                        ZoneOrigin = schemeZones.FirstOrDefault(aszjl =>
                            aszjl.ZoneConnections.Select(a => a.NetworkLeg).Contains(selectedNetworkLeg))?.Zone;
                    }
                }
            }

            // Recolours after every accepted change, so the route and selection shown match the
            // current state.
            UpdateColours();
        }
        #endregion
    }
}
