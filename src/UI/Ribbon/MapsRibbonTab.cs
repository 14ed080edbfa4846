/*
 * Provides the map ribbon tab: seven routed commands for setting a site's coordinates, showing
 * sites or a network on the map, and panning or zooming to them. Each command is bound to a
 * can-execute handler and an execute handler. Both read the main window's active tree view and its
 * project pane selection through the selection helpers. Showing calls methods on the selected
 * sites or network and then refreshes the map's site icons. Pan, zoom and set-coordinates pass the
 * selection as the parameter of the map control's matching command. The commands must be assigned
 * before the component is initialised.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// The Maps tab of the MIMEVIA Intersection ribbon.
    /// </summary>
    public partial class MapsRibbonTab : BaseSIRibbonTab
    {

        #region Commands

        /// <summary>
        /// Command to set the coordinates of the selected item.
        /// </summary>
        public static RoutedCommand SetCoordinatesCommand { get; set; }
        /// <summary>
        /// Command to show sites on the map.
        /// </summary>
        public static RoutedCommand ShowSitesCommand { get; set; }
        /// <summary>
        /// Command to show the network on the map.
        /// </summary>
        public static RoutedCommand ShowNetworkCommand { get; set; }
        /// <summary>
        /// Command to pan the map to the selected site.
        /// </summary>
        public static RoutedCommand PanToSiteCommand { get; set; }
        /// <summary>
        /// Command to zoom the map to the selected site.
        /// </summary>
        public static RoutedCommand ZoomToSiteCommand { get; set; }
        /// <summary>
        /// Command to pan the map to the network.
        /// </summary>
        public static RoutedCommand PanToNetworkCommand { get; set; }
        /// <summary>
        /// Command to zoom the map to the network.
        /// </summary>
        public static RoutedCommand ZoomToNetworkCommand { get; set; }

        #endregion

        #region Constructor and initialisation

        /// <summary>
        /// Constructor.
        /// </summary>
        public MapsRibbonTab()
        {
            // Runs first so the static command properties already hold instances when
            // InitializeComponent builds the tab's content; every new tab assigns fresh instances
            // to these shared static properties.
            InitializeCommands();
            InitializeComponent();
        }

        private void InitializeCommands()
        {
            // Assign commands ----------------------------
            SetCoordinatesCommand = new RoutedCommand("SetCoordinatesCommand", typeof(MapsRibbonTab));
            ShowSitesCommand = new RoutedCommand("ShowSitesCommand", typeof(MapsRibbonTab));
            ShowNetworkCommand = new RoutedCommand("ShowNetworkCommand", typeof(MapsRibbonTab));
            PanToSiteCommand = new RoutedCommand("PanToSiteCommand", typeof(MapsRibbonTab));
            ZoomToSiteCommand = new RoutedCommand("ZoomToSiteCommand", typeof(MapsRibbonTab));
            PanToNetworkCommand = new RoutedCommand("PanToNetworkCommand", typeof(MapsRibbonTab));
            ZoomToNetworkCommand = new RoutedCommand("ZoomToNetworkCommand", typeof(MapsRibbonTab));

            // Bind commands ------------------------------
            CommandBindings.Add(new CommandBinding(SetCoordinatesCommand, SetCoordinates, SetCoordinatesCommandCanExecute));
            // Each binding pairs a command with its execute and can-execute handlers on this tab,
            // so the tab handles the command when it is routed through this element.
            CommandBindings.Add(new CommandBinding(ShowSitesCommand, ShowSites, ShowSitesCommandCanExecute));
            CommandBindings.Add(new CommandBinding(ShowNetworkCommand, ShowNetwork, ShowNetworkCommandCanExecute));
            CommandBindings.Add(new CommandBinding(PanToSiteCommand, PanToSite, PanToSiteCommandCanExecute));
            CommandBindings.Add(new CommandBinding(ZoomToSiteCommand, ZoomToSite, ZoomToSiteCommandCanExecute));
            CommandBindings.Add(new CommandBinding(PanToNetworkCommand, PanToNetwork, PanToNetworkCommandCanExecute));
            CommandBindings.Add(new CommandBinding(ZoomToNetworkCommand, ZoomToNetwork, ZoomToNetworkCommandCanExecute));
        }

        #endregion

        #region Functions ------------------------------------

        /// <summary>
        /// Returns a site only when the site tree view is the active one and exactly one site is
        /// selected. With no main window, another active tree, no pane, or a selection of zero or
        /// two sites, the result is null.
        /// </summary>
        private Site SingleSiteSelected()
        {
            IEnumerable<Site> selectedSites = null;
            if (MainWindow != null && MainWindow.ActiveTreeView == enumTreeViews.Site)
                selectedSites = MainWindow?.SiteProjectPane?.SelectedSites;
            // Count walks the whole sequence; for a selection of three sites it gives 3 and the
            // method returns null.
            if (selectedSites is not null && Enumerable.Count(selectedSites) == 1)
                return Enumerable.FirstOrDefault(selectedSites);

            return null;
        }

        /// <summary>
        /// Narrows SingleSiteSelected to a site whose map coordinate has latitude and longitude
        /// values, giving null otherwise.
        /// </summary>
        private Site SingleSiteWithCoordinatesSelected()
        {
            var selectedSite = SingleSiteSelected();
            if (selectedSite != null && selectedSite.MapCoordinate.HasLatLonValues) 
                return selectedSite;
            else
                return null;
        }

        /// <summary>
        /// Mirrors SingleSiteSelected for the network tree: a network is returned only when the
        /// network tree view is active and exactly one network is selected.
        /// </summary>
        private Network SingleNetworkSelected()
        {
            IEnumerable<Network> selectedNWs = null;
            if (MainWindow != null && MainWindow.ActiveTreeView == enumTreeViews.Network)
                selectedNWs = MainWindow?.NetworkProjectPane?.SelectedNetworks;
            if (selectedNWs is not null && Enumerable.Count(selectedNWs) == 1)
                return Enumerable.FirstOrDefault(selectedNWs);

            return null;
        }

        /// <summary>
        /// Accepts the single selected network only when AllSitesHaveLocationData reports location
        /// data for all of its sites.
        /// </summary>
        private Network SingleNetworkWithCoordinatesSelected()
        {
            Network selectedNW = SingleNetworkSelected();
            if (selectedNW != null && selectedNW.AllSitesHaveLocationData)
                return selectedNW;
            else
                return null;
        }

        #endregion

        #region Command Can Execute Handlers ------------------

        private void SetCoordinatesCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Setting coordinates needs a single selected site but, unlike pan and zoom, not
            // existing coordinates.
            e.CanExecute = SingleSiteSelected() != null;
        }

        private void ShowNetworkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (SingleNetworkWithCoordinatesSelected() is not null);
        }

        private void ShowSitesCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the other checks, this one ignores which tree view is active and accepts any
            // number of selected sites, as long as at least one has latitude and longitude. The
            // comparison with true turns a null from a missing window or pane into false.
            e.CanExecute = MainWindow?.SiteProjectPane?.SelectedSites.Any(s => s.MapCoordinate.HasLatLonValues) == true;
        }

        private void ZoomToNetworkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SingleNetworkWithCoordinatesSelected() != null;
        }

        private void PanToNetworkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SingleNetworkWithCoordinatesSelected() != null;
        }

        private void ZoomToSiteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Pan and zoom to a site both need the single selected site to have coordinates
            // already.
            e.CanExecute = SingleSiteWithCoordinatesSelected() != null;
        }

        private void PanToSiteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SingleSiteWithCoordinatesSelected() != null;
        }

        #endregion

        #region Command Execution Handlers --------------------

        private void ShowNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            // Uses the plain selection helper; the can-execute check for this command already
            // requires the single network to have location data for all its sites. After the
            // network is shown, the map control refreshes its site icons.
            SingleNetworkSelected().ShowNetworkOnMap();
            MainWindow.MimeviaMapsWindow.MimeviaMapsControl.UpdateSiteIcons();
        }

        private void ShowSites(object sender, ExecutedRoutedEventArgs e)
        {
            // Every selected site is passed to ShowSiteOnMap, including any without coordinates,
            // while the can-execute check only asks that at least one have them.
            foreach (Site site in MainWindow.SiteProjectPane.SelectedSites)
            {
                site.ShowSiteOnMap();
            }
            // The map draws the sites it shows again.
            MainWindow.MimeviaMapsWindow.MimeviaMapsControl.UpdateSiteIcons();
        }

        private void ZoomToNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            // The selected network is handed to the map control's zoom command as its parameter;
            // the pan handler below does the same with the pan command.
            var nw = SingleNetworkSelected();
            AlroVex.SI.UI.Controls.MimeviaMaps.ZoomToNetworkCommand.Execute(nw);
        }

        private void PanToNetwork(object sender, ExecutedRoutedEventArgs e)
        {
            var nw = SingleNetworkSelected();
            AlroVex.SI.UI.Controls.MimeviaMaps.PanToNetworkCommand.Execute(nw);
        }

        private void ZoomToSite(object sender, ExecutedRoutedEventArgs e)
        {
            // Site pan and zoom pass the single selected site as the parameter of the map
            // control's matching command.
            Site site = SingleSiteSelected();
            AlroVex.SI.UI.Controls.MimeviaMaps.ZoomToSiteCommand.Execute(site);
        }

        private void PanToSite(object sender, ExecutedRoutedEventArgs e)
        {
            Site site = SingleSiteSelected();
            AlroVex.SI.UI.Controls.MimeviaMaps.PanToSiteCommand.Execute(site);
        }

        private void SetCoordinates(object sender, ExecutedRoutedEventArgs e)
        {
            // The site may have no coordinates yet; it is passed to the map control's
            // set-coordinates command as the parameter.
            Site site = SingleSiteSelected();
            AlroVex.SI.UI.Controls.MimeviaMaps.SetCoordinatesCommand.Execute(site);
        }

        /// <summary>
        /// The map control's file commands are made by the map control, after this tab is built,
        /// so they are read when the button is clicked.
        /// </summary>
        private void LoadMapFile_Click(object sender, RoutedEventArgs e)
        {
            AlroVex.SI.UI.Controls.MimeviaMaps.LoadMapFileCommand.Execute(null);
        }

        private void CloseMapFile_Click(object sender, RoutedEventArgs e)
        {
            // As with loading, the map control's command is read at click time and is run with no
            // parameter.
            AlroVex.SI.UI.Controls.MimeviaMaps.CloseMapFileCommand.Execute(null);
        }

        #endregion
    }
}
