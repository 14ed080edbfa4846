/*
 * Draws a set of routes on a zoomable network diagram and lets the user right-click a site to open
 * that site's input dialogs. Assigning RouteList runs Refresh, which tears down the current
 * NetworkLayout through DisposeLayout and builds a new one from the routes. The new layout is
 * shown in zoomAndPanControl. The shared Layout property is replaced by Refresh, cleared by
 * DisposeLayout and read by the context-menu handler. The handler is attached to each new layout
 * and detached before disposal. On each right-click it finds the clicked site's drawing and gives
 * it a fresh menu built by UpdateContextMenu.
 */
namespace AlroVex.SI.UI.Windows.SlidePanels.Route
{
    using System;
    using AlroVex.SI.UI.Windows.SlidePanels.Site;
    using System.Windows;
    using System.Windows.Controls;
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using System.Linq;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Extension;
    using Route = SI.Data.Route;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.Graphics.Layout.Network;
    using AlroVex.SI.Graphics.Layout.Site;

    public partial class FixedRoutesLayoutSlidePanel : AssignBasedSlidePanel
    {
        #region Public Properties

        /// <summary>
        /// Registered with a change callback and no default value, so the default is null. Any
        /// assignment of a different collection instance, including the one in the constructor,
        /// runs OnRoutesChanged and therefore Refresh.
        /// </summary>
        public static readonly DependencyProperty RouteListProperty = DependencyProperty.Register(
                           "RouteList", typeof(ObservableCollection<Route>),
                           typeof(FixedRoutesLayoutSlidePanel), new PropertyMetadata((s, e) => ((FixedRoutesLayoutSlidePanel)s).OnRoutesChanged(e))
                       );

        /// <summary>
        /// Adding or removing items in the current collection does not count as a property change
        /// and does not redraw. To redraw, assign a new collection or call Refresh after editing
        /// the items.
        /// </summary>
        public ObservableCollection<Route> RouteList
        {
            get { return (ObservableCollection<Route>)GetValue(RouteListProperty); }
            set { SetValue(RouteListProperty, value); }
        }

        /// <summary>
        /// The current <see cref="NetworkLayout"/> displaying the <see cref="Network"/>
        /// </summary>
        public NetworkLayout Layout { get; private set; }

        /// <summary>
        /// Registered without metadata, so it defaults to false and has no change callback. The
        /// flag is only read inside Layout_ContextMenuOpening, so a change takes effect at the next
        /// right-click.
        /// </summary>
        public static readonly DependencyProperty ShowContextMenuProperty = DependencyProperty.Register(
            "ShowContextMenu", typeof(bool),
            typeof(FixedRoutesLayoutSlidePanel)
        );

        public bool ShowContextMenu
        {
            get { return (bool)GetValue(ShowContextMenuProperty); }
            set { SetValue(ShowContextMenuProperty, value); }
        }

        #endregion

        public FixedRoutesLayoutSlidePanel() : base()
        {
            InitializeComponent();

            // The collection is still empty at this point, so the resulting Refresh builds
            // nothing. The panel stays blank until a populated collection is assigned or Refresh
            // is called after items are added.
            RouteList = new ObservableCollection<Route>();
        }

        #region Layout Management

        /// <summary>
        /// Disposing first means a null or empty RouteList always leaves the panel empty rather
        /// than showing stale routes. The layout is built only when at least one route exists, and
        /// any exception raised while building or attaching it is discarded rather than passed to
        /// the caller.
        /// </summary>
        public override void Refresh()
        {
            DisposeLayout();

            if (RouteList != null && RouteList.Count > 0)
            {
                try
                {
                    // The layout takes its Network from the first route. All routes in the list
                    // are drawn as part of that one network, with route arrows and highlights.
                    // Layout is assigned only after the whole object initializer has completed.
                    this.Layout = new NetworkLayout(NetworkLayoutStyle.FullLayout)
                    {
                        Routes = RouteList.ToList(),
                        ShowRouteArrows = true,
                        ShowRouteAsPartOfNetwork = true,
                        Network = RouteList.FirstOrDefault().Network,
                        ShowHighlights = true,
                        Background = Brushes.Transparent,
                        HorizontalAlignment = HorizontalAlignment.Left
                    };

                    // This subscription is paired with the unsubscribe in DisposeLayout, so a
                    // replaced layout no longer calls back into this panel.
                    Layout.ContextMenuOpening += Layout_ContextMenuOpening;

                    zoomAndPanControl.Content = Layout;
                }
                catch { }
            }
        }

        /// <summary>
        /// The layout is taken down in a fixed order. The event handler is detached first, then the
        /// layout is removed from the zoom control, and only then is it disposed. This keeps a
        /// layout from being disposed while it is still on screen.
        /// </summary>
        private void DisposeLayout()
        {
            if (Layout != null)
            {
                Layout.ContextMenuOpening -= Layout_ContextMenuOpening;

                zoomAndPanControl.Content = null;

                try
                {
                    Layout.Dispose();
                }
                catch { }
                finally
                {
                    // This runs in finally, so Layout is cleared even if Dispose throws. Later
                    // Refresh calls then start from null and never touch the disposed instance
                    // again.
                    Layout = null;
                }
            }
        }

        /// <summary>
        /// The old and new values in e are ignored. Refresh reads RouteList directly, so it sees
        /// the value that was just set.
        /// </summary>
        private void OnRoutesChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }
        #endregion

        #region Context Menu

        public event ContextMenuEventHandler LayoutContextMenuOpening;

        /// <summary>
        /// This handler attaches a menu only when the right-click lands on a Path that is the
        /// direct child of a SiteLayout. That SiteLayout must also belong to one of the layout's
        /// FullNetworkLayoutControl descendants. Any other click leaves the site-level menus
        /// unchanged.
        /// </summary>
        private void Layout_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            SiteLayout selectedElement;
            FullNetworkLayoutControl site;
            DependencyObject polylineControlParent;

            if (!ShowContextMenu)
            {
                // Only the whole layout's menu is cleared here. The site lookup and the per-site
                // menu below still run whatever the flag's value.
                Layout.ContextMenu = null;
            }

            selectedElement = null;
            site = null;

            // Each FullNetworkLayoutControl links a drawn site Layout to its NetworkSite. The list
            // is used below to map the clicked SiteLayout back to its data.
            var network = Layout.FindChildren<FullNetworkLayoutControl>(8, 0);

            if (e.OriginalSource is System.Windows.Shapes.Path)
            {
                // Only the Path's direct logical Parent is checked. A path nested deeper inside a
                // SiteLayout leaves site null.
                polylineControlParent = (e.OriginalSource as System.Windows.Shapes.Path).Parent;

                if (polylineControlParent is SiteLayout)
                {
                    selectedElement = (SiteLayout)polylineControlParent;
                    // The match is by reference to the SiteLayout that was clicked. If no control
                    // owns it, site stays null and no menu is set.
                    site = network.FirstOrDefault(f => f.Layout == selectedElement);
                }
            }

            if (site != null)
            {
                // The menu is rebuilt on every opening, so the visibility of each entry reflects
                // the site's current type flags. MousePoint placement opens the menu at the
                // cursor.
                site.Layout.ContextMenu = UpdateContextMenu(site.NetworkSite.Site);
                site.Layout.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            }
        }

        #region Site Layout Context Menu

        /// <summary>
        /// Builds a new menu whose DataContext is the site. It holds a bold header that cannot be
        /// clicked, then groups of dialog entries separated by Separators. Each entry's
        /// CommandParameter is a tuple of the dialog kind and the site, and its CommandTarget is
        /// the application's main window cast to MainWindow. Entries that do not apply to the site
        /// are added but collapsed. This keeps the item list and its order the same for every site.
        /// </summary>
        public ContextMenu UpdateContextMenu(Site site)
        {
            TitledContextMenu contextMenu = new TitledContextMenu() { DataContext = site };
            MenuItem menuItem;
            Image imageIcon;
            Style style;

            // Long names are shortened to a fixed width by keeping the head and the last five
            // characters. A site name over 30 characters becomes its first 22 characters, then
            // "...", then its last 5, for 30 in all; a 40-character name also comes out at 30. A
            // folder name over 25 characters becomes 17 + 3 + 5 = 25 characters. Names at or under
            // the limit are shown unchanged.
            contextMenu.Title = String.Format("Site: {0}\nID: {1}, Folder: {2}",
                    site.Name.Length > 30 ? site.Name.Substring(0, 22) + "..." + site.Name.Substring(site.Name.Length - 5) : site.Name, site.Intersectionid,
                    site.SiteFolder.Name.Length > 25 ? site.SiteFolder.Name.Substring(0, 17) + "..." + site.SiteFolder.Name.Substring(site.SiteFolder.Name.Length - 5) : site.SiteFolder.Name
                );

            contextMenu.Items.Add(new Separator());

            menuItem = new MenuItem();
            imageIcon = new Image();

            // TryFindResource returns null when the key is missing, and the as-cast then gives a
            // null header. Setting IsHitTestVisible to false turns this entry into a label that
            // cannot be clicked.
            menuItem.Header = TryFindResource("nodeSiteInput") as string;
            menuItem.FontWeight = FontWeights.Bold;
            menuItem.IsHitTestVisible = false;

            contextMenu.Items.Add(menuItem);

            #region Site Inputs

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleIntersection") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.IntersectionDialog, site);

            imageIcon = new Image();
            // The icon is loaded from a pack URI that points to an image resource in the
            // application assembly.
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_Intersection_16.png"));
            // The style is optional. If the resource is not found, the image keeps its default
            // style.
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Movement Definitions

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleMovementDefinitions") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_MovementDef_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Geometry

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleGeometry") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.GeometryDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_LaneGeometry_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Lane Movements

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleLaneMovements") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.LaneMovementsDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_LaneMovement_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Roundabouts

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleRoundaboutData") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.RoundaboutsDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_Roundabouts_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            // The roundabout data entry is shown only for roundabout sites.
            if (site.IsRoundabout)
            {
                menuItem.Visibility = Visibility.Visible;
            }
            else
            {
                menuItem.Visibility = Visibility.Collapsed;
            }

            #endregion

            #region Pedestrian Movements

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitlePedestrianMovements") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_Peds_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            // The pedestrian movements entry is hidden for AWS sites and shown for every other
            // site.
            if (site.IsAWS)
            {
                menuItem.Visibility = Visibility.Collapsed;
            }
            else
            {
                menuItem.Visibility = Visibility.Visible;
            }

            #endregion

            contextMenu.Items.Add(new Separator());

            #region Volumes

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleVolumes") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.VolumesDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_Volumes_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Scenarios

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleSiteScenarios") as string;
            // Unlike the other entries, this one uses MainWindow.SiteInputDialogsCommand rather
            // than RouteSiteInputDialogsCommand.
            menuItem.Command = MainWindow.SiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.SiteScenariosDialog, site);

            imageIcon = new Image();
            // Unlike the other icons, this one is an SVG. SvgHelper loads it from the GUIResources
            // assembly instead of a bitmap in the application.
            imageIcon.Source = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg");
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Priorities

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitlePriorities") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.PrioritiesDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_Priorities_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            // The priorities entry is shown only when the site is none of AWS, roundabout,
            // pedestrian crossing or zebra crossing. Any one of those flags hides it.
            if (!site.IsAWS && !site.IsRoundabout && !site.IsPedCrossing && !site.IsZebraCrossing)
            {
                menuItem.Visibility = Visibility.Visible;
            }
            else
            {
                menuItem.Visibility = Visibility.Collapsed;
            }

            #endregion

            #region Gap Acceptance

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleGapAcceptanceData") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.GapAcceptanceDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_GapAcceptance_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            // The gap acceptance entry is hidden when the site is AWS or a pedestrian crossing.
            // Roundabouts and zebra crossings still show it.
            if (!site.IsAWS && !site.IsPedCrossing)
            {
                menuItem.Visibility = Visibility.Visible;
            }
            else
            {
                menuItem.Visibility = Visibility.Collapsed;
            }

            #endregion

            #region Vehicle Movements

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleVehicleMovements") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_VehicleMovement_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Phasing and Timings

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitlePhasingTiming") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.PhasingTimingDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_PhasingTiming_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            // The phasing and timing entry is shown only for signalised sites.
            if (site.IsSignals)
            {
                menuItem.Visibility = Visibility.Visible;
            }
            else
            {
                menuItem.Visibility = Visibility.Collapsed;
            }

            #endregion

            contextMenu.Items.Add(new Separator());

            #region Demand and Sensitivity Analysis

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_DemandSensitivity_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            #region Site Settings

            menuItem = new MenuItem();
            menuItem.Header = TryFindResource("dialogTitleSiteModelSettings") as string;
            menuItem.Command = MainWindow.RouteSiteInputDialogsCommand;
            menuItem.CommandTarget = System.Windows.Application.Current.MainWindow as MainWindow;
            menuItem.CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, site);

            imageIcon = new Image();
            imageIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/images/SiteInput_ModelSettings_16.png"));
            style = TryFindResource("styleMenuItemImage_16px") as Style;
            if (style != null) imageIcon.Style = style;
            menuItem.Icon = imageIcon;

            contextMenu.Items.Add(menuItem);

            #endregion

            // The caller assigns the returned menu to the clicked site's Layout.ContextMenu. Each
            // right-click builds a separate instance.
            return contextMenu;
        }

        #endregion
        #endregion

        #region User Control Events

        private void panel_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion
    }
}
