/*
 * Lets the user build a route as an ordered list of movements through a network by clicking
 * network links and leg link points on a layout. Each movement is a RouteConfigurationListItem
 * holding a network site, origin and destination orientations, and a Position. While the list is
 * empty, firstLeg holds the chosen start leg until a second click completes the first movement.
 * RouteSites is the dialog's working list; its CollectionChanged handler draws or removes arrow
 * shapes and recolours the layout. DoAcceptChanges merges the list into Route.RouteNwSites, then
 * recalculates and refreshes network output. A change of Route reloads the list from scratch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteConfigurationWindow : MasterRouteBasedDialog
    {
        #region Static Properties

        /// <summary>
        /// Shared by all instances; used as both stroke and fill of every ArrowLine that
        /// AddRouteSiteShapes draws.
        /// </summary>
        private static Brush routeBrush = new SolidColorBrush(Color.FromRgb(0, 128, 0));

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Every change of RouteName runs OnRouteNameChanged, which refreshes the window title.
        /// </summary>
        public static DependencyProperty RouteNameProperty = DependencyProperty.Register("RouteName", typeof(string), typeof(RouteConfigurationWindow), new PropertyMetadata((s, e) => ((RouteConfigurationWindow)s).OnRouteNameChanged(e)));

        /// <summary>
        /// Holds the dialog's working list; Route.RouteNwSites is only changed from it in
        /// DoAcceptChanges.
        /// </summary>
        public static DependencyProperty RouteSitesProperty = DependencyProperty.Register("RouteSites", typeof(ObservableCollection<RouteConfigurationListItem>), typeof(RouteConfigurationWindow));

        #endregion

        #region Private Fields

        /// <summary>
        /// Both lists are cleared each time a new Route is loaded in RoutePropertyChanged.
        /// </summary>
        private LinkedList<List<RouteConfigurationListItem>> undoStack = new();
        private LinkedList<List<RouteConfigurationListItem>> redoStack = new();
        /// <summary>
        /// The leg picked as origin of the first movement while RouteSites is empty; it is cleared
        /// when that movement is built, or when the same leg is clicked again.
        /// </summary>
        private NetworkLeg firstLeg;

        #endregion

        #region Constructors

        public RouteConfigurationWindow()
        {
            InitializeComponent();

            // Makes the window its own DataContext so XAML bindings resolve against RouteName and
            // RouteSites.
            SetBinding(DataContextProperty, new System.Windows.Data.Binding(".") { Source = this });

            // Handlers are attached to the window so routed events from any child of the layout
            // reach them; both link point classes share one handler.
            AddHandler(NetworkLink.SelectedEvent, new RoutedEventHandler(NetworkLink_Selected));
            AddHandler(NetworkLinkPoint1.LinkPointClickedEvent, new RoutedEventHandler(NetworkLinkPoint_Clicked));
            AddHandler(NetworkLinkPoint2.LinkPointClickedEvent, new RoutedEventHandler(NetworkLinkPoint_Clicked));
            AddHandler(SimpleNetworkLayoutLinkControl_Smaller.ClickEvent, new RoutedEventHandler(ExternalNetworkLinkPoint_Clicked));
            WindowState = WindowState.Normal;
        }

        #endregion

        #region Event Handlers

        private void NetworkLink_Selected(object sender, RoutedEventArgs e)
        {
            // The clicked end's layout leg is mapped to the NetworkLeg of Route.Network by
            // matching site and orientation; Single throws unless exactly one site and one leg
            // match.
            var selectedLeg = ((NetworkLink)e.Source).SelectedEnd.Leg;
            var selectedNetworkLeg = Route.Network.NetworkSites.Single(ns => ns.Site == selectedLeg.Site).NetworkLegs.Single(
                nl => nl.Orientation == selectedLeg.Orientation);
            layout.ClearSelection();

            var lastRoute = RouteSites.LastOrDefault();

            // no route yet: complete the first movement
            if (lastRoute == null)
            {
                // With an empty route a link can only complete a movement when a start leg is
                // pending; AddRouteSite builds that movement from firstLeg.
                if (firstLeg != null)
                    AddRouteSite(selectedNetworkLeg);
                return;
            }

            // Finds the leg at the destination of the last movement and follows its exit
            // connection to the leg through which the route enters its next site.
            var nextSiteOriginLeg =
                lastRoute.NetworkSite.NetworkLegs.Single(
                    nl => (int)nl.Orientation == lastRoute.Destination).ExitConnectedLeg;

            // The route ends at a leg with no onward connection, so nothing can be appended.
            if (nextSiteOriginLeg == null) return;

            // link continues from the end of the route
            if (selectedNetworkLeg.ApproachConnectedLeg.NetworkSite == nextSiteOriginLeg.NetworkSite)
            {
                AddRouteSite(selectedNetworkLeg);
                return;
            }

            // A link that does not continue the route only triggers a recolour.
            UpdateColours();
        }

        private void NetworkLinkPoint_Clicked(object sender, RoutedEventArgs e)
        {
            // Only clicks that originate on a NetworkLegLinkPoint are handled.
            if (!(e.OriginalSource is NetworkLegLinkPoint)) return;

            var linkPoint = (NetworkLegLinkPoint)e.OriginalSource;
            var selectedNetworkLeg = Route.Network.NetworkSites.Single(
                ns => ns.Site == linkPoint.Leg.Site).NetworkLegs.Single(
                nl => nl.Orientation == linkPoint.Leg.Orientation);

            // removing first leg
            if (firstLeg == selectedNetworkLeg)
            {
                firstLeg = null;
                UpdateColours();
                return;
            }

            // The leg where the route currently ends, or null for an empty route.
            var lastRouteLeg = RouteSites.Any()
                ? RouteSites.Last().NetworkSite.NetworkLegs.Single(
                    nl => (int)nl.Orientation == RouteSites.Last().Destination)
                : null;

            // ignore the end of the route and its T-connection
            if (RouteSites.Any())
            {
                // Clicking the route's end leg, or the leg connected to it on the approach side,
                // leaves the route unchanged.
                if (selectedNetworkLeg == lastRouteLeg) return;
                if (selectedNetworkLeg.ApproachConnectedLeg == lastRouteLeg) return;
            }

            // When a route or a pending start leg exists the click extends the route; otherwise it
            // becomes the start leg.
            if (RouteSites.Any() || firstLeg != null)
            {
                AddRouteSite(selectedNetworkLeg);
                return;
            }

            // adding first leg
            firstLeg = selectedNetworkLeg;

            UpdateColours();
        }

        private void ExternalNetworkLinkPoint_Clicked(object sender, RoutedEventArgs e)
        {
            var clickedControl = (SimpleNetworkLayoutLinkControl_Smaller)e.Source;
            // Localised name of the local U-turn movement, compared with ODMovName to tell whether
            // a leg allows a U-turn.
            string UTurnName = TryFindResource("enumSILocalTurnName_0") as string;
            var leg = clickedControl.DragData;
            var nextNwLeg = Route.Network.NetworkSites.Single(
                ns => ns.Site == leg.Site).NetworkLegs.Single(
                nl => nl.Orientation == leg.Orientation);

            int origin, destination;

            // Checks that only apply while a start leg is pending; a failing check returns with no
            // change.
            if (firstLeg != null)
            {
                // removing first leg unless it allows a local U-turn
                if (firstLeg == nextNwLeg && !nextNwLeg.Leg.SortedExistingMovVehODs.Any(m => m.ODMovName == UTurnName))
                {
                    firstLeg = null;
                    UpdateColours();
                    return;
                }

                // A second click on the same site is the destination of the first movement and is
                // refused on a one-way approach leg; a click on another site needs an exit
                // connection whose leg is not a one-way approach.
                if (firstLeg.NetworkSite == nextNwLeg.NetworkSite)
                {
                    if (nextNwLeg.Leg.IsOneWayApproach) return;
                }
                else if (nextNwLeg.ExitConnectedLeg == null || nextNwLeg.ExitConnectedLeg.Leg.IsOneWayApproach)
                {
                    return;
                }
            }

            // With an empty route, the first click stores the start leg and paints the clicked
            // control green; a second click on the same site completes the movement.
            if (!RouteSites.Any())
            {
                // start a movement
                if (firstLeg is null)
                {
                    firstLeg = nextNwLeg;
                    clickedControl.Brush = Brushes.Green;
                    UpdateColours();
                    return;
                }

                // completing a movement
                if (firstLeg.NetworkSite != nextNwLeg.NetworkSite) return;

                origin = (int)firstLeg.Orientation;
                destination = (int)nextNwLeg.Orientation;

                // The start leg is cleared before the movement check, so an impossible movement
                // also drops it. Example: start orientation 2 and clicked orientation 4 give
                // origin 2, destination 4; the site needs exactly one 2→4 entry (Single throws
                // otherwise), and only if it is IsPossibleAndExisting is the movement added at
                // Position 0.
                firstLeg = null;

                if (!nextNwLeg.Leg.Site.Movement_vehicle_ods.Single(
                    mvod => (int)mvod.Origin == origin && (int)mvod.Destination == destination).IsPossibleAndExisting) return;

                RouteSites.Add(new RouteConfigurationListItem(nextNwLeg.NetworkSite, origin, destination, 0));
                UpdateColours();
                return;
            }

            // continue the route from its last site
            var lastPath = RouteSites.Last();
            var lastPathLeg = lastPath.NetworkSite.NetworkLegs.Single(
                nl => (int)nl.Orientation == lastPath.Destination);
            var nextSiteOriginLeg = lastPathLeg.ExitConnectedLeg;
            var nextSite = nextSiteOriginLeg?.NetworkSite;
            // The layout control of the site the route enters next; Single throws unless exactly
            // one control shows that site.
            var lc = nextSite == null ? null : layout.Children.OfType<SimpleNetworkLayoutControl>().Single(
                l => l.NetworkSite == nextSite);

            if (lc != null && nextSiteOriginLeg != null)
            {
                // The exit-only link control of that site for the leg the route enters through.
                var lcLink = lc.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().FirstOrDefault(
                    l => l.DragData == nextSiteOriginLeg.Leg && l.IsExitOnly);

                // the exit-only link of the next site was clicked
                if (lcLink != null && clickedControl.Leg == lcLink.Leg)
                {
                    bool hasLocalUTurn = nextSiteOriginLeg.Leg.SortedExistingMovVehODs.Any(m => m.ODMovName == UTurnName);
                    if (!hasLocalUTurn || lcLink.Brush == Brushes.Green) return;
                }
            }

            // The route's end must have a connection, and the clicked leg must be on the site that
            // connection leads to.
            if (!lastPathLeg.ConnectedLegs.Any()) return;
            if (lastPathLeg.ExitConnectedLeg.Leg.Site != nextNwLeg.Leg.Site) return;

            // Example: the last movement ends at orientation 2, whose exit connects to orientation
            // 6 of the next site; clicking orientation 0 there gives a 6→0 movement at that site.
            origin = (int)lastPathLeg.ExitConnectedLeg.Orientation;
            destination = (int)nextNwLeg.Orientation;

            if (!nextNwLeg.Leg.Site.Movement_vehicle_ods.Single(
                mvod => (int)mvod.Origin == origin && (int)mvod.Destination == destination).IsPossibleAndExisting) return;

            // RouteSites is not empty on this path, so lastPath is set and the new Position is
            // always one more than the last.
            RouteSites.Add(new RouteConfigurationListItem(
                nextNwLeg.NetworkSite,
                origin, destination,
                lastPath == null ? 0 : lastPath.Position + 1));
            // Recolours directly; once the window is loaded the collection handler recolours as
            // well.
            UpdateColours();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends one movement built from the selected leg, either continuing from the last
        /// movement or completing the pending firstLeg, and returns with no change when the leg
        /// does not fit. The movement belongs to the site of the selected leg's
        /// ApproachConnectedLeg, and its destination is that leg's orientation. Recolouring happens
        /// through RouteSites_CollectionChanged.
        /// </summary>
        private void AddRouteSite(NetworkLeg selectedNetworkLeg)
        {
            RouteConfigurationListItem lastPath = null;
            int origin;

            if (RouteSites.Any())
            {
                lastPath = RouteSites.Last();
                var lastPathLeg = lastPath.NetworkSite.NetworkLegs.Single(
                    l => (int)l.Orientation == lastPath.Destination);
                string UTurnName = TryFindResource("enumSILocalTurnName_0") as string;
                var nextSiteOriginLeg = lastPathLeg.ExitConnectedLeg;
                var nextSite = nextSiteOriginLeg?.NetworkSite;
                var lc = nextSite == null ? null : layout.Children.OfType<SimpleNetworkLayoutControl>().Single(
                    l => l.NetworkSite == nextSite);

                if (lc != null && nextSiteOriginLeg != null)
                {
                    var lcLink = lc.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>().FirstOrDefault(
                        l => l.DragData == nextSiteOriginLeg.Leg && l.IsExitOnly);

                    // Turning back onto the entry leg of the next site is allowed only as a local
                    // U-turn and only while its exit-only link is not already green.
                    if (lcLink != null && nextSiteOriginLeg == selectedNetworkLeg)
                    {
                        bool hasLocalUTurn = nextSiteOriginLeg.Leg.SortedExistingMovVehODs.Any(m => m.ODMovName == UTurnName);
                        if (!hasLocalUTurn || lcLink.Brush == Brushes.Green) return;
                    }
                }

                if (!lastPathLeg.ConnectedLegs.Any()) return;

                // When the selected leg lies on the site the route enters, the leg across its exit
                // connection is used instead, so the checks below look at the approach connection
                // on the far side.
                if (lastPathLeg.ExitConnectedLeg.NetworkSite == selectedNetworkLeg.NetworkSite)
                    selectedNetworkLeg = selectedNetworkLeg.ExitConnectedLeg;

                // The null-conditional covers a swap to a missing exit connection.
                if (selectedNetworkLeg?.ApproachConnectedLeg == null) return;

                // The movement must be at the same site as the route's entry leg, whose
                // orientation becomes the origin.
                if (lastPathLeg.ExitConnectedLeg.Leg.Site != selectedNetworkLeg.ApproachConnectedLeg.Leg.Site) return;

                origin = (int)lastPathLeg.ExitConnectedLeg.Orientation;
            }
            else
            {
                if (firstLeg == null) return;

                // Same swap as above for the first movement, done only when an exit connection
                // exists.
                if (firstLeg.NetworkSite == selectedNetworkLeg.NetworkSite && selectedNetworkLeg.ExitConnectedLeg != null)
                    selectedNetworkLeg = selectedNetworkLeg.ExitConnectedLeg;

                if (selectedNetworkLeg.ApproachConnectedLeg == null) return;
                if (selectedNetworkLeg.ApproachConnectedLeg.Leg.Site != firstLeg.Leg.Site) return;

                origin = (int)firstLeg.Orientation;
                // The start leg is cleared before the movement check below, so a refused movement
                // also drops it.
                firstLeg = null;
            }

            int destination = (int)selectedNetworkLeg.ApproachConnectedLeg.Orientation;
            // SingleOrDefault lets a movement with no matching entry be added; only an existing
            // entry that is not IsPossibleAndExisting blocks it.
            var movement = selectedNetworkLeg.ApproachConnectedLeg.Leg.Site.Movement_vehicle_ods.SingleOrDefault(
                mvod => (int)mvod.Origin == origin && (int)mvod.Destination == destination);

            if (movement != null && !movement.IsPossibleAndExisting) return;

            // Position 0 for the first movement, otherwise one more than the last one.
            RouteSites.Add(new RouteConfigurationListItem(
                selectedNetworkLeg.ApproachConnectedLeg.NetworkSite,
                origin, destination,
                lastPath == null ? 0 : lastPath.Position + 1));
        }

        #region Form Related

        /// <summary>
        /// An empty route fails validation with a warning.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            if (RouteSites.Count < 1)
            {
                MessageBox.Show("A Route must include at least one movement.",
                    "Route Configuration Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        protected override void DoAcceptChanges()
        {
            // Read before the route sites are edited; it later decides whether existing network
            // output is removed.
            bool isValidAssignRoute = Route.IsValidAssignRoute;

            if (RouteSites.Count < 1)
            {
                MessageBox.Show("A Route must include at least one movement.",
                    "Route Configuration Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                _isSubmitChangeOK = false;
                return;
            }

            // remove deleted sites
            var deletedSites = Route.RouteNwSites.Where(rns => !RouteSites.Any(
                rp => rp.NetworkSite == rns.NetworkSite
                && rp.Origin == (int)rns.Origin
                && rp.Destination == (int)rns.Destination)).ToList();
            Route.RemoveRouteNwSites(deletedSites);

            // update edited sites
            var existingSites = Route.RouteNwSites.ToList();
            // Items are matched by site, origin and destination; SingleOrDefault throws if the
            // route holds two identical entries.
            foreach (var dialogCopy in RouteSites)
            {
                // try find match
                var rns = existingSites.SingleOrDefault(
                    site => site.NetworkSite == dialogCopy.NetworkSite
                    && (int)site.Origin == dialogCopy.Origin
                    && (int)site.Destination == dialogCopy.Destination
                    );
                // if match is found, assign the Route.Position value as the RouteConfigurationListItem.Position value
                if (rns != null)
                {
                    rns.Position = dialogCopy.Position;
                }
                // else if no match is found, add a new RouteNwSite to the Route object
                else
                {
                    Route.AddRouteNwSite(new RouteNwSite()
                    {
                        NetworkSite = dialogCopy.NetworkSite,
                        Origin = (enumSILegOrientations)dialogCopy.Origin,
                        Destination = (enumSILegOrientations)dialogCopy.Destination,
                        Position = dialogCopy.Position
                    });
                }
            }
            // check Network and Route SO calibration
            bool signalOffsetOptionIsHigherPriority = false;
            Route.CheckSignalOffsetCalMCClass(ref signalOffsetOptionIsHigherPriority);
            Route.CheckIsValidForSignalOffsetCalc();

            // include the route in signal offset calculation when no other route is
            if (Route.SignalOffsetCalcCode == default
                && !Route.Network.SortedSignalOffsetRoutes.Any(r => r.IsIncludedInSignalOffsetCal))
            {
                Route.IsIncludedInSignalOffsetCal = true;
            }

            // Output data is recalculated only after the site list has been fully merged.
            Route.CalculateCoordinatedMovOutputData();
            Route.Name = RouteName;
            DialogEdited = true;

            // The base accept runs after the route is updated; the site list notification and main
            // window refresh follow so listeners see the new sites.
            base.DoAcceptChanges();

            Route.NotifySiteListChanged();

            MainWindow.ApplicationRefreshListboxSitesCommand.Execute(null,
                Application.Current.MainWindow);

            // With existing output, the output is removed (after asking the user) when the route
            // feeds signal offset calculation under the default option, or when it was a valid
            // assignment route before the edit; otherwise only this route is reprocessed, via the
            // network if it is in the multi-route summary.
            if (Route.Network.HasNetworkOutput)
            {
                if (Route.Network.SignalOffsetOption == default && Route.IsIncludedInSignalOffsetCal)
                {
                    Route.Network.RemoveOutput(includeRoutes: true, verifyWithUser: true);
                }
                else if (Route.Network.AssignScheme != null && isValidAssignRoute)
                {
                    Route.Network.RemoveOutput(includeRoutes: true, verifyWithUser: true);
                }
                else if (Route.IsIncludedInMultiRoutesSummary)
                {
                    ((MainWindow)Application.Current.MainWindow).ProcessingEngine.ProcessNetworkByRoutes((MainWindow)Application.Current.MainWindow, Route.Network, new Route[] { Route }, Route.Network.AssignScheme);
                }
                else
                {
                    ((MainWindow)Application.Current.MainWindow).ProcessingEngine.ProcessRoute((MainWindow)Application.Current.MainWindow, Route, Route.Network.AssignScheme);
                }
            }

            // The reference site check returns on failure, so at most one of the two timing
            // warnings is shown.
            if (!Route.Network.ValidateSignalOffsetPrimaryRouteRefSite())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyRouteNoReferenceSite") as string,
                    TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (!Route.Network.ValidateSignalOffsetRoutePriorityOrder())
            {
                MessageBox.Show(TryFindResource("msgboxtextModifyRouteRoutePriorityOrder") as string,
                    TryFindResource("msgboxtextNetworkTimingWarningCaption") as string, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        /// <summary>
        /// The list items are separate objects built in RoutePropertyChanged, so clearing them
        /// leaves Route.RouteNwSites unchanged.
        /// </summary>
        protected override void DoRejectChanges()
        {
            // collapse deleted route sites that might have been added
            foreach (var rp in RouteSites)
                rp.NetworkSite = null;
            base.DoRejectChanges();
        }

        /// <summary>
        /// Rebuilds the working list whenever Route changes.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // delete all route sites
            if (RouteSites != null)
            {
                // The handler is detached before the items are cleared, so clearing does not mark
                // the dialog edited or redraw.
                RouteSites.CollectionChanged -= RouteSites_CollectionChanged;
                foreach (var rp in RouteSites)
                    rp.NetworkSite = null;
                RouteSites.Clear();
            }

            RouteName = "";

            // no route, end
            if (Route == null) return;

            RouteName = Route.Name;
            // The new collection is assigned before the handler is attached; each item added below
            // fires the handler, which does nothing until the window is loaded.
            RouteSites = new ObservableCollection<RouteConfigurationListItem>();

            RouteSites.CollectionChanged += RouteSites_CollectionChanged;

            // add new route sites
            foreach (var rp in Route.RouteNwSites.OrderBy(rp => rp.Position))
                RouteSites.Add(new RouteConfigurationListItem(rp.NetworkSite, (int)rp.Origin, (int)rp.Destination, rp.Position));

            // Undo and redo history does not survive a change of route.
            undoStack.Clear();
            redoStack.Clear();
        }

        #endregion

        #region Route Selection

        public string RouteName
        {
            get => (string)GetValue(RouteNameProperty);
            set => SetValue(RouteNameProperty, value);
        }

        private void OnRouteNameChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateDialogTitle();
        }

        public ObservableCollection<RouteConfigurationListItem> RouteSites
        {
            get => (ObservableCollection<RouteConfigurationListItem>)GetValue(RouteSitesProperty);
            set => SetValue(RouteSitesProperty, value);
        }

        #endregion

        private void RouteSites_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Before loading, shapes are drawn once by Dialog_Loaded; this stops the items being
            // drawn twice.
            if (!IsLoaded) return;

            DialogEdited = true;

            // add shapes
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var rp in e.NewItems.OfType<RouteConfigurationListItem>().OrderBy(rp => rp.Position))
                    AddRouteSiteShapes(rp);
            }
            // remove visual components
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Both arrows of a movement carry it as Tag, so each removed item takes both of
                // its arrows.
                foreach (var i in layout.Children.OfType<ArrowLine>().Where(i => e.OldItems.Contains(i.Tag)).ToArray())
                    layout.Children.Remove(i);
            }

            UpdateColours();
        }

        private void Dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Draws the arrows for items added before the window was loaded.
            foreach (var rp in RouteSites)
                AddRouteSiteShapes(rp);

            UpdateColours();

            // resize dialog front
            var rootGrid = (Grid)Template.FindName("rootGrid", this);
            rootGrid.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
            rootGrid.ColumnDefinitions[1].Width = new GridLength(5, GridUnitType.Pixel);
            layout.HorizontalAlignment = HorizontalAlignment.Left;
            layout.VerticalAlignment = VerticalAlignment.Top;
        }

        private void remove_Click(object sender, RoutedEventArgs e)
        {
            var item = (RouteConfigurationListItem)((System.Windows.Controls.Button)e.OriginalSource).Tag;

            // Removes the clicked movement and every movement listed after it, truncating the
            // route; ToList takes a copy because items are removed inside the loop. Example:
            // positions 0,1,2,3 and a click on 2 remove 2 and 3.
            foreach (var i in RouteSites.SkipWhile(i => i.Position < item.Position).ToList())
            {
                i.NetworkSite = null;
                RouteSites.Remove(i);
            }
        }

        /// <summary>
        /// Adds the arrow shapes of a route site and of its link to the next site
        /// </summary>
        private void AddRouteSiteShapes(RouteConfigurationListItem routeSite)
        {
            // origin link control
            var ctrl = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(
                lc => lc.NetworkSite == routeSite.NetworkSite);

            // A site with no control on the layout gets no arrows.
            if (ctrl == null) return;

            // The end point is moved 10 units along the Inwards vector from the destination exit
            // centre.
            var unitVectorSet = new UnitVectorSet(((enumSILegOrientations)routeSite.Destination).Angle(), Route.Network.DriveOnLeft);

            var originCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Origin, true]).ApproachCentre;
            var endCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Destination, false]).ExitCentre + unitVectorSet.Inwards * 10;

            // add line
            var line = new ArrowLine()
            {
                X1 = originCentre.X,
                Y1 = originCentre.Y,
                X2 = endCentre.X,
                Y2 = endCentre.Y,
                StartAngle = -45 * routeSite.Origin,
                EndAngle = -45 * routeSite.Destination,
                StraightLength = 36,
                Stroke = routeBrush,
                Fill = routeBrush,
                StrokeThickness = 3,
                HeadHeight = 5,
                HeadWidth = 5,
                FillHead = true,
                Tag = routeSite
            };
            layout.Children.Add(line);

            // Single throws unless exactly one leg has the destination orientation.
            var nextSiteOriginLeg = ctrl.NetworkSite.NetworkLegs.Single(nl => (int)nl.Orientation == routeSite.Destination).ExitConnectedLeg;

            // A next leg with no approach lanes has no approach connector: nothing enters there,
            // so no arrow is drawn into it.
            if (nextSiteOriginLeg != null && nextSiteOriginLeg.Leg.HasApproachLane)
            {
                // get next site
                var nextSite = nextSiteOriginLeg.NetworkSite;

                // get next site control
                var nextSiteCtrl = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(
                    l => l.NetworkSite == nextSite);

                // The link arrow starts at the same exit centre, without the inward offset.
                var nextOriginCentre = ((SimpleNetworkLayoutLinkControl_Smaller)ctrl[(enumSILegOrientations)routeSite.Destination, false]).ExitCentre;
                var nextEndCentre = ((SimpleNetworkLayoutLinkControl_Smaller)nextSiteCtrl[nextSiteOriginLeg.Orientation, true]).ApproachCentre;

                var line2 = new ArrowLine()
                {
                    X1 = nextOriginCentre.X,
                    Y1 = nextOriginCentre.Y,
                    X2 = nextEndCentre.X,
                    Y2 = nextEndCentre.Y,
                    StartAngle = 180 - 45 * routeSite.Destination,
                    EndAngle = 180 - 45 * (int)nextSiteOriginLeg.Orientation,
                    Stroke = routeBrush,
                    Fill = routeBrush,
                    StrokeThickness = 3,
                    HeadHeight = 5,
                    HeadWidth = 5,
                    FillHead = true,
                    Tag = routeSite
                };
                layout.Children.Add(line2);

            }
        }

        /// <summary>
        /// Order matters: everything is reset, the route is painted green, and valid next choices
        /// are painted light green afterwards.
        /// </summary>
        private void UpdateColours()
        {
            // reset
            ClearColours();

            // colour selected route
            ColourRoute();

            ColourValidChoices();
        }

        private void ClearColours()
        {
            // Every leg link control and both sides of every network link return to the same
            // neutral colour.
            foreach (var link in layout.Children.OfType<SimpleNetworkLayoutControl>().SelectMany(
                lc => lc.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>()))
                link.Brush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));

            foreach (var link in layout.Children.OfType<NetworkLink>())
            {
                link.ApproachBrush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));
                link.ExitBrush = new SolidColorBrush(Color.FromArgb(192, 157, 157, 157));
            }
        }

        private void ColourRoute()
        {
            // current colours for selected
            if (!RouteSites.Any() && firstLeg != null)
            {
                // Only the pending start leg's approach link is meant here; −1 is passed as the
                // destination.
                ColourLinkControls(firstLeg.NetworkSite, (int)firstLeg.Orientation, -1);
            }

            foreach (var path in RouteSites)
            {
                ColourLinkControls(path.NetworkSite, path.Origin, path.Destination);
            }

            var lastPath = RouteSites.LastOrDefault();

            if (lastPath is not null)
            {
                var connectedLeg = lastPath.NetworkSite.NetworkLegs.Single(
                    nl => (int)nl.Orientation == lastPath.Destination).ExitConnectedLeg;

                // The approach link where the route enters its next site is shown green as the
                // current position; a leg with no approach lanes has no approach link.
                if (connectedLeg is not null && connectedLeg.Leg.HasApproachLane)
                    ((SimpleNetworkLayoutLinkControl_Smaller)layout.Children.OfType<SimpleNetworkLayoutControl>().Single(
                                nl => nl.NetworkSite == connectedLeg.NetworkSite)[
                                connectedLeg.Orientation, true]
                    ).Brush = Brushes.Green;
            }
        }

        /// <summary>
        /// The origin link is looked up on the approach side (true) and the destination link on the
        /// exit side (false); a missing control or link is skipped.
        /// </summary>
        private void ColourLinkControls(NetworkSite networkSite, int origin, int destination)
        {
            var lc = layout.Children.OfType<SimpleNetworkLayoutControl>().SingleOrDefault(
                l => l.NetworkSite == networkSite);

            if (lc == null) return;

            var originLink = (SimpleNetworkLayoutLinkControl_Smaller)lc[(enumSILegOrientations)origin, true];
            if (originLink != null)
            {
                originLink.Brush = Brushes.Green;
            }

            var endLink = (SimpleNetworkLayoutLinkControl_Smaller)lc[(enumSILegOrientations)destination, false];
            if (endLink != null)
            {
                endLink.Brush = Brushes.Green;
            }
        }

        /// <summary>
        /// Paints light green the choices that extend the route from where it enters its next site,
        /// or from the pending start leg.
        /// </summary>
        private void ColourValidChoices()
        {
            // nothing selected yet
            if (!RouteSites.Any() && firstLeg == null)
            {
                ColourValidFirstLegs();
                return;
            }

            string UTurnName = TryFindResource("enumSILocalTurnName_0") as string;
            var lastPath = RouteSites.LastOrDefault();
            NetworkLeg lastPathLeg = null;
            NetworkLeg nextSiteOriginLeg;

            if (lastPath == null)
            {
                // With only a start leg, the next site is that leg's own site and the leg itself
                // is the origin.
                nextSiteOriginLeg = firstLeg;
            }
            else
            {
                lastPathLeg = lastPath.NetworkSite.NetworkLegs.Single(
                    nl => (int)nl.Orientation == lastPath.Destination);
                nextSiteOriginLeg = lastPathLeg.ExitConnectedLeg;
            }

            if (nextSiteOriginLeg == null) return;

            var nextSite = nextSiteOriginLeg.NetworkSite;

            // exit links of the next site
            foreach (var approachlinkSnLC in layout.Children.OfType<SimpleNetworkLayoutControl>().Single(
                   l => l.NetworkSite == nextSite).Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
            {
                // Approach-only links and legs without exit lanes cannot be destinations.
                if (approachlinkSnLC.IsApproachOnly) continue;
                if (!approachlinkSnLC.DragData.HasExitLane) continue;

                // origin leg only as a local U-turn
                if (approachlinkSnLC.DragData == nextSiteOriginLeg.Leg)
                {
                    if (!nextSiteOriginLeg.Leg.SortedExistingMovVehODs.Any(m => m.ODMovName == UTurnName)) continue;
                    if (approachlinkSnLC.Brush == Brushes.Green) continue;
                }

                var nextSiteDestination = approachlinkSnLC.DragData.Orientation;

                // Single throws unless the site has exactly one entry for this origin and
                // destination.
                if (nextSite.Site.Movement_vehicle_ods.Single(
                    mvod => mvod.Origin == nextSiteOriginLeg.Orientation && mvod.Destination == nextSiteDestination).IsPossibleAndExisting)
                {
                    approachlinkSnLC.Brush = Brushes.LightGreen;
                }
            }

            var nextSiteMVods = nextSite.Site.SortedExistingMovVehODs.ToList();

            // network links leaving the next site
            foreach (var nextSiteDestLeg in nextSite.NetworkLegs)
            {
                // After arriving over a two-way leg, turning straight back onto the same two-way
                // leg is not offered.
                if (lastPathLeg != null && lastPathLeg.Leg.IsTwoWay
                    && nextSiteDestLeg == nextSiteOriginLeg && nextSiteDestLeg.Leg.IsTwoWay) continue;

                // Only legs that have an existing movement from the entry leg are offered.
                if (!nextSiteMVods.Any(o => o.Origin == nextSiteOriginLeg.Leg.Orientation
                    && o.Destination == nextSiteDestLeg.Leg.Orientation)) continue;

                var nextNextNwLeg = nextSiteDestLeg.ExitConnectedLeg;

                if (nextNextNwLeg == null) continue;

                // Paints the side of each network link that touches the leg beyond the next site.
                foreach (var nl in layout.Children.OfType<NetworkLink>().Where(
                    nl => nl.ApproachLeg == nextNextNwLeg.Leg || nl.ExitLeg == nextNextNwLeg.Leg))
                {
                    if (nl.ApproachLeg == nextNextNwLeg.Leg)
                    {
                        nl.ApproachBrush = Brushes.LightGreen;
                    }
                    else
                    {
                        nl.ExitBrush = Brushes.LightGreen;
                    }
                }
            }
        }

        /// <summary>
        /// Before anything is chosen, every link control that is not exit-only and whose leg has
        /// approach lanes is offered as a start.
        /// </summary>
        private void ColourValidFirstLegs()
        {
            foreach (var lc in layout.Children.OfType<SimpleNetworkLayoutControl>())
            {
                foreach (var linkControl in lc.Children.OfType<SimpleNetworkLayoutLinkControl_Smaller>())
                {
                    // Single throws unless exactly one leg of the site matches the control's leg.
                    var networkLeg = lc.NetworkSite.NetworkLegs.Single(x => x.Leg == linkControl.DragData);

                    if (linkControl.IsExitOnly) continue;

                    if (networkLeg.Leg.HasApproachLane)
                        linkControl.Brush = Brushes.LightGreen;
                }
            }
        }

        /// <summary>
        /// True only when the route has more than one movement.
        /// </summary>
        internal override bool OverrideProcessCheck()
        {
            return RouteSites.Count > 1;
        }

        private void UpdateDialogTitle()
        {
            string baseTitle = (string)FindResource("dialogtextRouteConfigurationDialogTitle");
            if (Route is null) return;
            if (Title == baseTitle) return;
            // Names longer than 30 characters are cut: a 40-character name shows its first 30.
            Title = baseTitle + " - " + ((RouteName.Length > 30) ? RouteName.Remove(30) : RouteName);
        }

        #endregion
    }
}
