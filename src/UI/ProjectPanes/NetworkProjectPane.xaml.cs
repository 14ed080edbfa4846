/*
 * Code-behind for a WPF pane that shows a project's network folders, networks and routes in a
 * multi-selection tree, with a second tree of network sites. Selection changes on the network tree
 * arrive through its PropertyChanged event. The handler turns the raw SelectedItems into derived
 * sets (networks, folders, routes for input or output reports), raises change notifications for
 * them, copies the network lists onto the Project, and recomputes compatibility flags and messages
 * held in dependency properties. Routed commands registered on the main window collapse or expand
 * folders and networks, and open modal volume-bin dialogs for a single selected assign network or
 * network site. Arrow keys on the network tree move the selection or reorder items, and a
 * SiteListChanged subscription on the selected route keeps the network-site view refreshed.
 */
using AlroVex.GUIResources.Controls;
using AlroVex.SI.Classes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows.AssignWindows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ProjectPanes
{

    public partial class NetworkProjectPane : BaseSIProjectPane
    {
        /// <summary>
        /// The route whose SiteListChanged event this pane is subscribed to. It is swapped in
        /// SubscribeToSelectedRouteSiteListChanged, which detaches the previous route first, so at
        /// most one route carries the handler at a time.
        /// </summary>
        private Route _currentSelectedRouteForSites;

        /// <summary>
        /// Wires up the XAML, registers the command bindings on the main window type, and enables
        /// drag and drop on the multi-selection network tree.
        /// </summary>
        public NetworkProjectPane()
        {
            // Must run before anything else here, because TreeviewNetworkList and the resource
            // lookup below depend on the elements and resources it creates.
            InitializeComponent();

            // Registers the bindings after the XAML is loaded. The handlers are instance methods
            // of this pane, so each binding acts on this pane's selection and Project.
            CreateCommandBindings();

            //Tree view multi selection needs to being specifically subscribe to drag drop events.
            DragDropHelper.SetIsDragSource(TreeviewNetworkList, true);
            DragDropHelper.SetIsDropTarget(TreeviewNetworkList, true);
            // The drag visual comes from the resource "datatemplateTreeItemRoute". FindResource
            // throws if that key cannot be found, so the resource has to be reachable from this
            // pane.
            DragDropHelper.SetDragDropTemplate(this.TreeviewNetworkList, (DataTemplate)this.FindResource("datatemplateTreeItemRoute"));
        }

        /// <summary>
        /// Bindings are registered on the MainWindow class rather than on this pane. The commands
        /// are therefore handled whenever they route through the main window, even when keyboard
        /// focus is outside this pane. Each CanExecute handler decides whether the ribbon button is
        /// enabled.
        /// </summary>
        private void CreateCommandBindings()
        {
            // Folder-level collapse and expand: these act on every network folder in the project.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(CollapseAllCommand, commandCollapseAll_Executed, commandCollapseAll_CanExecute)); ;
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(ExpandAllCommand, commandExpandAll_Executed, commandExpandAll_CanExecute)); ;
            // Network-level collapse and expand: these act on every network, not on individual
            // routes.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(CollapseAllRouteCommand, commandCollapseAllRoute_Executed, commandCollapseAllRoute_CanExecute)); ;
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(ExpandAllRouteCommand, commandExpandAllRoute_Executed, commandExpandAllRoute_CanExecute));
            // The two assign commands share NetworkVolumeBinCommandsCanExecute, and the two site
            // commands share SiteVolumeBinCommandsCanExecute.
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(NetworkAssignBinSetupCommand, commandNetworkAssignBinSetup_Executed, commandNetworkAssignBinSetup_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(NetworkAssignODVolumesCommand, commandNetworkAssignODVolumes_Executed, commandNetworkAssignODVolumes_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(NetworkSiteBinSetupCommand, commandNetworkSiteBinSetup_Executed, commandNetworkSiteBinSetup_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow),
                new CommandBinding(NetworkSiteBinVolumesCommand, commandNetworkSiteBinVolumes_Executed, commandNetworkSiteBinVolumes_CanExecute));
        }

        /// <summary>
        /// Static routed commands owned by this pane type. Ribbon controls can bind to them, and
        /// they execute through the class bindings registered above.
        /// </summary>
        public static RoutedCommand CollapseAllCommand = new RoutedCommand("CollapseAll", typeof(NetworkProjectPane));
        public static RoutedCommand ExpandAllCommand = new RoutedCommand("ExpandAll", typeof(NetworkProjectPane));

        public static RoutedCommand CollapseAllRouteCommand = new RoutedCommand("CollapseAllRoute", typeof(NetworkProjectPane));
        public static RoutedCommand ExpandAllRouteCommand = new RoutedCommand("ExpandAllRoute", typeof(NetworkProjectPane));

        public static RoutedCommand NetworkAssignBinSetupCommand = new RoutedCommand("NetworkAssignBinSetup", typeof(NetworkProjectPane));
        public static RoutedCommand NetworkAssignODVolumesCommand = new RoutedCommand("NetworkAssignODVolumes", typeof(NetworkProjectPane));
        public static RoutedCommand NetworkSiteBinSetupCommand = new RoutedCommand("NetworkSiteBinSetup", typeof(NetworkProjectPane));
        public static RoutedCommand NetworkSiteBinVolumesCommand = new RoutedCommand("NetworkSiteBinVolumes", typeof(NetworkProjectPane));

        /// <summary>
        /// Exposes the XAML-generated multi-selection tree. Every selection-derived property below
        /// reads its SelectedItems.
        /// </summary>
        public TreeViewMultiSelection TreeviewNetworkList
        {
            get { return treeviewNetworkList; }
        }

        #region Compatible Dependency Property

        /// <summary>
        /// Defaults to true, with an empty message, so nothing is flagged as incompatible until
        /// UpdateSelectedNetworksDataCompatible runs on the first selection change.
        /// </summary>
        public static DependencyProperty IsSelectedNetworksInputDataCompatibleProperty = DependencyProperty.Register("IsSelectedNetworksInputDataCompatible", typeof(bool), typeof(NetworkProjectPane), new PropertyMetadata(true));
        public bool IsSelectedNetworksInputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedNetworksInputDataCompatibleProperty); }
            set { SetValue(IsSelectedNetworksInputDataCompatibleProperty, value); }
        }
        /// <summary>
        /// Text shown when IsSelectedNetworksInputDataCompatible is false. It is built from a
        /// format resource and the highest minimum version among the incompatible networks.
        /// </summary>
        public static DependencyProperty SelectedNetworksInputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedNetworksInputDataIncompatibleMessage", typeof(string), typeof(NetworkProjectPane), new PropertyMetadata(string.Empty));
        public string SelectedNetworksInputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedNetworksInputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedNetworksInputDataIncompatibleMessageProperty, value); }
        }

        /// <summary>
        /// Output-side counterpart of the input flag. It is computed from IsOutputDataCompatible
        /// and the L3 minimum version.
        /// </summary>
        public static DependencyProperty IsSelectedNetworksOutputDataCompatibleProperty = DependencyProperty.Register("IsSelectedNetworksOutputDataCompatible", typeof(bool), typeof(NetworkProjectPane), new PropertyMetadata(true));
        public bool IsSelectedNetworksOutputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedNetworksOutputDataCompatibleProperty); }
            set { SetValue(IsSelectedNetworksOutputDataCompatibleProperty, value); }
        }
        public static DependencyProperty SelectedNetworksOutputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedNetworksOutputDataIncompatibleMessage", typeof(string), typeof(NetworkProjectPane), new PropertyMetadata(string.Empty));
        public string SelectedNetworksOutputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedNetworksOutputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedNetworksOutputDataIncompatibleMessageProperty, value); }
        }

        /// <summary>
        /// Route-based flags. They are computed from the networks of SelectedRoutesForInputReports
        /// and SelectedRoutesForOutputReports rather than from SelectedNetworks, so a folder's
        /// routes count even if the folder's networks are not selected directly.
        /// </summary>
        public static DependencyProperty IsSelectedRoutesInputDataCompatibleProperty = DependencyProperty.Register("IsSelectedRoutesInputDataCompatible", typeof(bool), typeof(NetworkProjectPane), new PropertyMetadata(true));
        public bool IsSelectedRoutesInputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedRoutesInputDataCompatibleProperty); }
            set { SetValue(IsSelectedRoutesInputDataCompatibleProperty, value); }
        }
        public static DependencyProperty SelectedRoutesInputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedRoutesInputDataIncompatibleMessage", typeof(string), typeof(NetworkProjectPane), new PropertyMetadata(string.Empty));
        public string SelectedRoutesInputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedRoutesInputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedRoutesInputDataIncompatibleMessageProperty, value); }
        }

        public static DependencyProperty IsSelectedRoutesOutputDataCompatibleProperty = DependencyProperty.Register("IsSelectedRoutesOutputDataCompatible", typeof(bool), typeof(NetworkProjectPane), new PropertyMetadata(true));
        public bool IsSelectedRoutesOutputDataCompatible
        {
            get { return (bool)GetValue(IsSelectedRoutesOutputDataCompatibleProperty); }
            set { SetValue(IsSelectedRoutesOutputDataCompatibleProperty, value); }
        }
        public static DependencyProperty SelectedRoutesOutputDataIncompatibleMessageProperty = DependencyProperty.Register("SelectedRoutesOutputDataIncompatibleMessage", typeof(string), typeof(NetworkProjectPane), new PropertyMetadata(string.Empty));
        public string SelectedRoutesOutputDataIncompatibleMessage
        {
            get { return (string)GetValue(SelectedRoutesOutputDataIncompatibleMessageProperty); }
            set { SetValue(SelectedRoutesOutputDataIncompatibleMessageProperty, value); }
        }
        #endregion

        /// <summary>
        /// Builds a de-duplicated network list from every kind of selected tree item. Networks of
        /// selected folders come first, then directly selected networks, then the parent network of
        /// each selected route. Example: folder F holding [A, B], network B and a route of C
        /// selected gives [A, B, C]. A new list is built on every read.
        /// </summary>
        public IEnumerable<Network> SelectedNetworks
        {
            get
            {
                // A null SelectedItems yields an empty sequence rather than an exception.
                if (TreeviewNetworkList.SelectedItems != null)
                {
                    var networksSelected = TreeviewNetworkList.SelectedItems.OfType<Network>().ToList();

                    var routesSelectedNetworks = TreeviewNetworkList.SelectedItems.OfType<Route>().ToList();

                    List<Network> networks = new();

                    foreach (var folder in TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().ToList())
                    {
                        foreach (var network in folder.SortedNetworks)
                        {
                            // List.Contains keeps the first occurrence only, so the order of the
                            // three loops decides the result order.
                            if (networks.Contains(network)) continue;
                            networks.Add(network);
                        }
                    }
                    foreach (var network in networksSelected)
                    {
                        if (networks.Contains(network)) continue;
                        networks.Add(network);
                    }
                    // A selected route contributes its parent network, so selecting only a route
                    // still makes its network count as selected.
                    foreach (var route in routesSelectedNetworks)
                    {
                        if (networks.Contains(route.Network)) continue;
                        networks.Add(route.Network);
                    }

                    return networks;
                }
                return Enumerable.Empty<Network>();
            }
        }

        /// <summary>
        /// Filters SelectedNetworks down to assign-type networks. The volume-bin commands compare
        /// its count with SelectedNetworks to require a single assign network.
        /// </summary>
        public IEnumerable<Network> SelectedAssignNetworks
        {
            get { return SelectedNetworks.Where(network => network.NetworkType == enumSINetworkTypes.Assign); }
        }

        /// <summary>
        /// Used for ODinput release.
        /// This IEnumerable does NOT include routes in its result set.
        /// The purpose of the above behaviour is due to the project containing a routeItem collection.
        /// </summary>
        public IEnumerable<Network> SelectedNetworksExcludeFolders
        {
            get
            {
                // Only Network items picked directly are returned. Networks reached through a
                // selected folder are not included here, unlike SelectedNetworks.
                var networksSelected = TreeviewNetworkList.SelectedItems.OfType<Network>().ToList();
                return networksSelected;
            }
        }

        /// <summary>
        /// Returns only the folders picked directly. It checks both the tree and SelectedItems for
        /// null, and falls back to an empty list.
        /// </summary>
        public IEnumerable<NetworkFolder> SelectedNetworkFolders
        {
            get
            {
                if (TreeviewNetworkList != null &&
                    TreeviewNetworkList.SelectedItems != null)
                {
                    return TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().ToList();
                }

                return new List<NetworkFolder>();
            }
        }

        /// <summary>
        /// Collects the directly selected routes without duplicates. When exactly one network is
        /// selected, it also adds that network's first sorted route. Example: network N with routes
        /// [r1, r2] plus route r2 selected gives [r2, r1]. With two networks selected, none of
        /// their routes are added.
        /// </summary>
        public IEnumerable<Route> SelectedRoutes
        {
            get
            {

                var routesSelected = TreeviewNetworkList.SelectedItems.OfType<Route>().ToList();

                var networksSelected = TreeviewNetworkList.SelectedItems.OfType<Network>().ToList();

                List<Route> routes = new();

                foreach (var route in routesSelected)
                {
                    if (routes.Contains(route)) continue;
                    routes.Add(route);
                }

                if (networksSelected.Count == 1)
                {
                    var firstRoute = networksSelected[0].SortedRoutes.FirstOrDefault();
                    if (firstRoute != null && !routes.Contains(firstRoute))
                    {
                        routes.Add(firstRoute);
                    }
                }

                return routes;
            }
        }

        /// <summary>
        /// Gathers routes for output reports in this order: all routes of directly selected
        /// networks, then routes of networks inside selected folders, then directly selected
        /// routes, skipping duplicates. Only the folder-derived routes are filtered on
        /// HasRouteOutput. Example: N with r1 (no output) and r2, folder F with a network holding
        /// r3 (no output) and r4, and r3 picked directly gives [r1, r2, r4, r3].
        /// </summary>
        public IEnumerable<Route> SelectedRoutesForOutputReports
        {
            get
            {
                var routesSelected = TreeviewNetworkList.SelectedItems.OfType<Route>().ToList();
                var networksSelected = TreeviewNetworkList.SelectedItems.OfType<Network>().ToList();
                var networkFolders = TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().ToList();

                List<Route> routes = new();

                if (networksSelected.Count > 0)
                {
                    foreach (var route in networksSelected.SelectMany(network => network.SortedRoutes))
                    {
                        if (routes.Contains(route)) continue;
                        routes.Add(route);
                    }
                }

                if (networkFolders.Count > 0)
                {
                    foreach (var networkSite in networkFolders.SelectMany(network => network.SortedNetworks))
                    {
                        // A folder contributes a route only if it is not already listed and the
                        // route has output. Routes of selected networks and directly selected
                        // routes skip the HasRouteOutput check.
                        foreach (var route in networkSite.SortedRoutes)
                        {
                            if (routes.Contains(route)) continue;
                            if (!route.HasRouteOutput) continue;
                            routes.Add(route);
                        }
                    }
                }

                foreach (var route in routesSelected)
                {
                    if (routes.Contains(route)) continue;
                    routes.Add(route);
                }

                return routes;
            }   
        }

        /// <summary>
        /// Same gathering order as SelectedRoutesForOutputReports but with no HasRouteOutput
        /// filter, so every route of a selected network or folder is included.
        /// </summary>
        public IEnumerable<Route> SelectedRoutesForInputReports
        {
            get
            {
                var routesSelected = TreeviewNetworkList.SelectedItems.OfType<Route>().ToList();
                var networksSelected = TreeviewNetworkList.SelectedItems.OfType<Network>().ToList();
                var networkFolders = TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().ToList();

                List<Route> routes = new();

                if (networksSelected.Count > 0)
                {
                    foreach (var route in networksSelected.SelectMany(network => network.SortedRoutes))
                    {
                        if (routes.Contains(route)) continue;
                        routes.Add(route);
                    }
                }

                if (networkFolders.Count > 0)
                {
                    foreach (var network in networkFolders.SelectMany(network => network.SortedNetworks))
                    {
                        foreach (var route in network.SortedRoutes)
                        {
                            if (routes.Contains(route)) continue;
                            routes.Add(route);
                        }
                    }
                }

                foreach (var route in routesSelected)
                {
                    if (routes.Contains(route)) continue;
                    routes.Add(route);
                }

                return routes;
            }
        }

        /// <summary>
        /// True only when the enhanced selected item's runtime type is exactly Route. A null item
        /// gives false, and a subclass of Route would also give false because the types are
        /// compared directly.
        /// </summary>
        public bool IsRouteSelected
        {
            get
            {
                return TreeviewNetworkList.SelectedItemEnhanced?.GetType() == typeof(Route);
            }   
        }

        /// <summary>
        /// Returns the currently selected folder in the tree view. If a network or route is selected then the parent folder of that network will be returned.
        /// </summary>
        public NetworkFolder CurrentFolder
        {
            // Looks only at the last entry of SelectedItems. The item is tested against each type
            // in turn, and any other item type yields null.
            get
            {
                if (TreeviewNetworkList.SelectedItems.Count > 0)
                {
                    // The item is declared dynamic but every branch narrows it with is/as, so the
                    // result is typed by the casts.
                    dynamic item = TreeviewNetworkList.SelectedItems[TreeviewNetworkList.SelectedItems.Count - 1];
                    return
                        (item is Network) ?
                            (item as Network).NetworkFolder :
                        (item is NetworkFolder) ?
                            item as NetworkFolder :
                        (item is Route) ?
                            (item as Route).Network.NetworkFolder :
                            null;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the network sites selected in the sites tree, or an empty list when that tree is
        /// hidden. Directly selected NetworkSite items are kept only if both Network and Site are
        /// set. Every NetworkSite inside a selected group is added without that check, skipping
        /// duplicates.
        /// </summary>
        public IEnumerable<NetworkSite> SelectedNetworkSites
        {
            get
            {
                if (treeNetworkSites.Visibility != Visibility.Visible) return new List<NetworkSite>();
                var networkNetworkSites =  treeNetworkSites.SelectedItems.OfType<NetworkSite>().Where(ns => ns.Network != null && ns.Site != null).ToList();
                //This is the same if TreenetworkSites is shown as a flat list.
                foreach (CollectionViewGroup group in treeNetworkSites.SelectedItems.OfType<CollectionViewGroup>().ToList())
                {
                    foreach (object item in group.Items)
                    {
                        if (item is NetworkSite site && !networkNetworkSites.Contains(site))
                        {
                            networkNetworkSites.Add(site);
                        }
                    }
                }
                return networkNetworkSites;
            }
        }

        /// <summary>
        /// Selected group headers of the sites tree, or an empty list when the tree is not visible.
        /// </summary>
        public IEnumerable<CollectionViewGroup> SelectedNetworkSitesFolders
        {
            get
            {
                if (treeNetworkSites.Visibility == Visibility.Visible)
                {
                    return treeNetworkSites.SelectedItems.OfType<CollectionViewGroup>().ToList();
                }
                else return new List<CollectionViewGroup>();
            }
        }

        /// <summary>
        /// Returns the single network a route analysis can use. It returns null when any folder is
        /// selected or when the selected items resolve to zero or several networks. Example: two
        /// routes of the same network resolve to one network, so that network is returned.
        /// SelectedNetworks is rebuilt on each of its two reads.
        /// </summary>
        public Network SelectedNetworkForRouteAnalysis
        {
            get 
            {
                if (TreeviewNetworkList.SelectedItems.OfType<NetworkFolder>().Any()) return null;

                Network network = SelectedNetworks.FirstOrDefault();

                if (SelectedNetworks.Count() != 1) return null;

                return network;
            }
        }

        /// <summary>
        /// Recomputes the network compatibility flags and messages from SelectedNetworks. Each flag
        /// is true when nothing is selected or when at least one selected network is compatible.
        /// Otherwise the message is formatted with the minimum version taken from the network with
        /// the largest MinViableVersionL2_Version (input) or MinViableVersionL3_Version (output).
        /// </summary>
        private void UpdateSelectedNetworksDataCompatible()
        {
            // The property is read once into a local, and every later query enumerates that same
            // list.
            var selectedNetworks = SelectedNetworks;

            //Checking input tab:
            IsSelectedNetworksInputDataCompatible = !selectedNetworks.Any() || selectedNetworks.Any(n => n.IsInputDataCompatible);

            //If all selected networks are input data compatible then display nothing:
            if (IsSelectedNetworksInputDataCompatible)
            {
                SelectedNetworksInputDataIncompatibleMessage = string.Empty;
            }
            else
            {
                IEnumerable<Network> notInputDataCompatibleSelectedNetworks = selectedNetworks.Where(n => !n.IsInputDataCompatible);
                if (notInputDataCompatibleSelectedNetworks.Any())
                {
                    // MaxBy picks the network by the comparable _Version value, and the display
                    // value MinViableVersionL2 of that network fills the format string.
                    SelectedNetworksInputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringNetworkCompatibleLevel3Error"), notInputDataCompatibleSelectedNetworks.MaxBy(n => n.MinViableVersionL2_Version).MinViableVersionL2);
                }
                else
                {
                    SelectedNetworksInputDataIncompatibleMessage = string.Empty;
                }
            }

            //Checking output tab:
            IsSelectedNetworksOutputDataCompatible = !selectedNetworks.Any() || selectedNetworks.Any(n => n.IsOutputDataCompatible);

            if (IsSelectedNetworksOutputDataCompatible)
            {
                SelectedNetworksOutputDataIncompatibleMessage = string.Empty;
            }
            else
            {
                IEnumerable<Network> notOutputDataCompatibleSelectedNetworks = selectedNetworks.Where(n => !n.IsOutputDataCompatible);
                if (notOutputDataCompatibleSelectedNetworks.Any())
                {
                    SelectedNetworksOutputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringNetworkCompatibleLevel4Error"), notOutputDataCompatibleSelectedNetworks.MaxBy(n => n.MinViableVersionL3_Version).MinViableVersionL3);
                }
                else
                {
                    SelectedNetworksOutputDataIncompatibleMessage = string.Empty;
                }
            }
        }
        /// <summary>
        /// Route counterpart of UpdateSelectedNetworksDataCompatible. The input check uses
        /// SelectedRoutesForInputReports and the output check uses SelectedRoutesForOutputReports.
        /// A route with a null Network counts as incompatible for the flag but is left out of the
        /// message. So if every selected route lacks a network, the flag is false and the message
        /// is empty.
        /// </summary>
        private void UpdateSelectedRoutesDataCompatible()
        {
            var selectedRoutes = SelectedRoutesForInputReports;

            //Checking input tab:
            IsSelectedRoutesInputDataCompatible = !selectedRoutes.Any() || selectedRoutes.Any(r => r.Network?.IsInputDataCompatible ?? false);

            //If all selected routes are input data compatible then display nothing:
            if (IsSelectedRoutesInputDataCompatible)
            {
                SelectedRoutesInputDataIncompatibleMessage = string.Empty;
            }
            else
            {
                var notInputDataCompatibleNetworks = selectedRoutes.Select(r => r.Network).Where(n => n != null && !n.IsInputDataCompatible);
                if (notInputDataCompatibleNetworks.Any())
                {
                    SelectedRoutesInputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringNetworkCompatibleLevel3Error"), notInputDataCompatibleNetworks.MaxBy(n => n.MinViableVersionL2_Version).MinViableVersionL2);
                }
                else
                {
                    SelectedRoutesInputDataIncompatibleMessage = string.Empty;
                }
            }

            // The output check reads a separately built route list, because output reports add
            // folder routes only when they have route output.
            var selectedRoutestp2o = SelectedRoutesForOutputReports;

            //Checking output tab:
            IsSelectedRoutesOutputDataCompatible = !selectedRoutestp2o.Any() || selectedRoutestp2o.Any(r => r.Network?.IsOutputDataCompatible ?? false);

            if (IsSelectedRoutesOutputDataCompatible)
            {
                SelectedRoutesOutputDataIncompatibleMessage = string.Empty;
            }
            else
            {
                var notOutputDataCompatibleNetworks = selectedRoutestp2o.Select(r => r.Network).Where(n => n != null && !n.IsOutputDataCompatible);
                if (notOutputDataCompatibleNetworks.Any())
                {
                    SelectedRoutesOutputDataIncompatibleMessage = string.Format(SIResourceManager.GetStringResource("stringNetworkCompatibleLevel4Error"), notOutputDataCompatibleNetworks.MaxBy(n => n.MinViableVersionL3_Version).MinViableVersionL3);
                }
                else
                {
                    SelectedRoutesOutputDataIncompatibleMessage = string.Empty;
                }
            }
        }

        /// <summary>
        /// Selects the network after (or before) the one selected, in the order of the list.
        /// </summary>
        public void ChangeSelectedNetworkInList(bool toNext)
        {
            // Moves selection one step along the project's sorted network list, starting from the
            // last network in SelectedNetworks. With nothing selected, IndexOf gives -1, so moving
            // next selects index 0 and moving previous gives -2, which is ignored. Example:
            // networks [A, B, C] with B last selected and toNext gives index 2, which selects C.
            // Past either end nothing changes.
            if (Project is null) return;
            List<Network> networks = Project.SortedNetworks.ToList();
            int index = networks.IndexOf(SelectedNetworks.LastOrDefault()) + (toNext ? 1 : -1);
            if (index >= 0 && index < networks.Count)
                TreeviewNetworkList.SetSelectedItem(networks[index]);
        }

        #region Commands

        #region Collapse/Expand Networks and Routes

        #region Networks
        /// <summary>
        /// Enabled only when a project is loaded and at least one folder is expanded, so Executed
        /// can use Project without a null check.
        /// </summary>
        private void commandCollapseAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project?.SortedNetworkFolders.Any(f => f.IsExpanded) ?? false;
        }

        private void commandCollapseAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedNetworkFolders)
            {
                folder.IsExpanded = false;
            }
            // Returns keyboard focus to the network tree so that the arrow-key handling in
            // TreeviewNetworkList_KeyDown keeps working after a ribbon click.
            Keyboard.Focus(TreeviewNetworkList);
        }

        private void commandExpandAll_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project?.SortedNetworkFolders.Any(f => !f.IsExpanded) ?? false;
        }

        private void commandExpandAll_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var folder in Project.SortedNetworkFolders)
            {
                folder.IsExpanded = true;
            }
            Keyboard.Focus(TreeviewNetworkList);
        }
        #endregion

        #region Routes

        /// <summary>
        /// Acts on networks rather than folders. It is enabled when any network in the project is
        /// expanded.
        /// </summary>
        private void commandCollapseAllRoute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project?.SortedNetworks.Any(f => f.IsExpanded) ?? false;
        }

        private void commandCollapseAllRoute_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The loop variable is named route but holds each network of the project. Every
            // network's IsExpanded is cleared.
            foreach (var route in Project.SortedNetworks)
            {
                route.IsExpanded = false;
            }
            Keyboard.Focus(TreeviewNetworkList);
        }

        private void commandExpandAllRoute_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Project?.SortedNetworks.Any(f => !f.IsExpanded) ?? false;
        }

        private void commandExpandAllRoute_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (var route in Project.SortedNetworks)
                route.IsExpanded = true;
            Keyboard.Focus(TreeviewNetworkList);
        }
        #endregion

        #endregion

        #region Network Volumes

        /// <summary>
        /// Both assign commands require exactly one selected network, and that network must be of
        /// assign type.
        /// </summary>
        private void commandNetworkAssignBinSetup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = NetworkVolumeBinCommandsCanExecute();
        }

        private void commandNetworkAssignBinSetup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateAssignVolumeBinDialog<AssignBinDataDialog>();
        }

        private void commandNetworkAssignODVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = NetworkVolumeBinCommandsCanExecute();
        }

        private void commandNetworkAssignODVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateAssignVolumeBinDialog<AssignODVolumeBinTripMatrixDialog2>();
        }

        /// <summary>
        /// Opens a modal volume dialog of type T for the assign scheme's volume bin of the selected
        /// assign network. First() relies on NetworkVolumeBinCommandsCanExecute having ensured one
        /// such network exists. The process button is hidden, and the main window owns the dialog.
        /// </summary>
        private void CreateAssignVolumeBinDialog<T>() where T : MasterVolumeStoreBasedDialog, new()
        {
            Network selectedNetwork = SelectedAssignNetworks.First();
            AssignVolumeBin assignVolumeBin = selectedNetwork.AssignScheme.VolumeBin;

            T tVolumeDialog = new()
            {
                ShowProcessButton = false,
                AssignVolumeBin = assignVolumeBin,
                Owner = Application.Current.MainWindow
            };
            // Only the OD trip-matrix dialog also receives the volume set of the first scheme
            // volume set in the scheme's selected demand scenario.
            if (tVolumeDialog is AssignODVolumeBinTripMatrixDialog2)
            {
                (tVolumeDialog as AssignODVolumeBinTripMatrixDialog2).SelectedODVolume = selectedNetwork.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet;
            }

            // ShowDialog blocks until the dialog closes.
            tVolumeDialog.ShowDialog();
        }

        /// <summary>
        /// Both counts must be 1. Example: selecting a route of an assign network gives one network
        /// and one assign network, so the result is true. Selecting a folder with two networks
        /// gives a count of 2, so the result is false, and so does a single non-assign network.
        /// </summary>
        private bool NetworkVolumeBinCommandsCanExecute()
        {
            if (SelectedAssignNetworks.Count() == 1 && SelectedNetworks.Count() == 1)
            {
                return true;
            }
            return false;
        }


        private void commandNetworkSiteBinSetup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SiteVolumeBinCommandsCanExecute();
        }

        private void commandNetworkSiteBinSetup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateVolumeBinDialog<SiteVolumeBinDataDialog>();
        }

        private void commandNetworkSiteBinVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SiteVolumeBinCommandsCanExecute();
        }

        private void commandNetworkSiteBinVolumes_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            CreateVolumeBinDialog<SiteVolumeBinVolumesDialog>();
        }

        /// <summary>
        /// Opens a modal site volume dialog for the selected volume bin of the selected site
        /// scenario of the first selected network site. It depends on
        /// SiteVolumeBinCommandsCanExecute having ensured exactly one network site is selected.
        /// </summary>
        private void CreateVolumeBinDialog<T>() where T : MasterVolumeStoreBasedDialog, new()
        {
            SiteVolumeBin siteVolumeBin = SelectedNetworkSites.First().Site.SelectedSiteScenario.SelectedVolumeBin;

            T tVolumeDialog = new()
            {
                ShowProcessButton = false,
                SiteVolumeBin = siteVolumeBin,
                Owner = Application.Current.MainWindow
            };
            tVolumeDialog.ShowDialog();
        }

        /// <summary>
        /// True only when exactly one network site is selected and its Site has
        /// AreLocalVolumesSelected set to false. The second condition short-circuits, so First() is
        /// never called on an empty selection.
        /// </summary>
        private bool SiteVolumeBinCommandsCanExecute()
        {
            bool oneNetworkSiteSelected = (SelectedNetworkSites.Count() == 1);
            bool cannotUseAssignedSite = oneNetworkSiteSelected && !SelectedNetworkSites.First().Site.AreLocalVolumesSelected;

            return oneNetworkSiteSelected && cannotUseAssignedSite;
        }
        #endregion

        #endregion

        #region Handle keyboard shortcuts
        /// <summary>
        /// Keyboard shortcuts:
        /// 
        /// Control+Up moves the selected site or network up the list.
        /// Control+Down moves the selected site or network down the list.
        /// 
        /// Up and Down without Control change the selected network.
        /// </summary>
        private void TreeviewNetworkList_KeyDown(object sender, KeyEventArgs e)
        {
            // Both arrow keys are always marked handled, so the tree's own arrow navigation never
            // runs and selection moves only through this handler.
            switch (e.Key)
            {
                case Key.Up:
                    // Modifiers must equal Control exactly. Ctrl+Shift+Up therefore falls into the
                    // else branch and changes the selected network instead of moving an item.
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        // The move command targets whichever tree the main window reports as
                        // active. For any other active tree, Ctrl+Up does nothing but is still
                        // handled.
                        if (MainWindow.ActiveTreeView == enumTreeViews.Site)
                        {
                            SiteSetupRibbonTab.ProjectMoveSiteUpCommand.Execute(null, Application.Current.MainWindow);
                        }
                        else if (MainWindow.ActiveTreeView == enumTreeViews.Network)
                        {
                            NetworkSetupRibbonTab.NetworkMoveUpCommand.Execute(null, Application.Current.MainWindow);
                        }
                    }
                    else
                    {
                        // Moves to the previous network in the project's sorted list.
                        ChangeSelectedNetworkInList(false);
                    }
                    e.Handled = true;
                    break;
                case Key.Down:
                    if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                    {
                        if (MainWindow.ActiveTreeView == enumTreeViews.Site)
                        {
                            SiteSetupRibbonTab.ProjectMoveSiteDownCommand.Execute(null, Application.Current.MainWindow);
                        }
                        else if (MainWindow.ActiveTreeView == enumTreeViews.Network)
                        {
                            NetworkSetupRibbonTab.NetworkMoveDownCommand.Execute(null, Application.Current.MainWindow);
                        }
                    }
                    else
                    {
                        // Moves to the next network in the project's sorted list.
                        ChangeSelectedNetworkInList(true);
                    }
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }
        #endregion



        private void TreeviewNetworkList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Hooks value-changed notifications for ItemsSource on both trees, because their sources
        /// can be set after InitializeComponent. It also subscribes to the network tree's
        /// PropertyChanged, which drives all selection-derived state.
        /// </summary>
        private void thisProjectPane_Loaded(object sender, RoutedEventArgs e)
        {
            //Items source can be loaded after initialize component has finished.
            DependencyPropertyDescriptor dependencyPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(TreeView.ItemsSourceProperty, typeof(TreeView));
            // FromProperty can return null, and in that case neither ItemsSource hook is added.
            if (dependencyPropertyDescriptor != null)
            {
                dependencyPropertyDescriptor.AddValueChanged(this.TreeviewNetworkList, this.ItemsSourceChanged);
                dependencyPropertyDescriptor.AddValueChanged(this.treeNetworkSites, this.NetworkSitesItemsSourceChanged);
            }
            TreeviewNetworkList.PropertyChanged += TreeviewNetworkList_PropertyChanged;
        }

        private void TreeviewNetworkList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of SelectedItems matters. Every other property change of the tree is
            // ignored.
            if (e.PropertyName != "SelectedItems") return;

            SendPropertyChanged("SelectedNetworks");
            SendPropertyChanged("SelectedNetworksExcludeFolders");
            SendPropertyChanged("SelectedNetworkForRouteAnalysis");
            SendPropertyChanged("SelectedAssignNetworks");

            if (Project != null)
            {
                // ToList stores a snapshot on the Project. Later tree selection changes reach the
                // Project only through this handler.
                Project.CurrentSelectedNetworks = SelectedNetworks.ToList();
                Project.CurrentSelectedNetworksExcludeFolders = SelectedNetworksExcludeFolders.ToList();
            }

            SendPropertyChanged("SelectedNetworkFolders");
            SendPropertyChanged("SelectedRoutesForInputReports");
            SendPropertyChanged("SelectedRoutesForOutputReports");
            // The compatibility properties are recomputed only here, so they reflect the selection
            // as of the last SelectedItems change.
            UpdateSelectedNetworksDataCompatible();
            UpdateSelectedRoutesDataCompatible();
            // Moves the SiteListChanged subscription to the route now selected, or drops it when
            // the selected item is not a route.
            SubscribeToSelectedRouteSiteListChanged();

            // The input items open the dialogs of the network selected (or of the selected
            // route's network) and of the route selected.
            TreeItemNetworkInput.Network = SelectedNetworkForRouteAnalysis;
            // The as cast leaves Route null when the enhanced selected item is a network or
            // folder.
            TreeItemRouteInput.Route = TreeviewNetworkList.SelectedItemEnhanced as Route;
        }

        /// <summary>
        /// Detaches the handler from the previously tracked route before tracking the new one, so
        /// routes that are no longer selected stop refreshing this pane. Any exception is
        /// swallowed, leaving the field as it was at that point.
        /// </summary>
        private void SubscribeToSelectedRouteSiteListChanged()
        {
            try
            {
                if (_currentSelectedRouteForSites != null)
                    _currentSelectedRouteForSites.SiteListChanged -= SelectedRoute_SiteListChanged;

                _currentSelectedRouteForSites = TreeviewNetworkList.SelectedItemEnhanced as Route;

                if (_currentSelectedRouteForSites != null)
                    _currentSelectedRouteForSites.SiteListChanged += SelectedRoute_SiteListChanged;
            }
            catch { }

        }

        /// <summary>
        /// Invoke runs the body on the pane's dispatcher thread and blocks the raiser until it
        /// finishes. It refreshes the enhanced-selection binding and then the cvsNetworkSites view,
        /// so the sites list re-applies its view settings after the route's sites change.
        /// </summary>
        private void SelectedRoute_SiteListChanged(object sender, EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                //When a site is removed the Route.CurrentSite gets updated.
                TreeviewNetworkList.NotifySelectedItemEnhancedChanged();

                // Each lookup is guarded, so a missing resource, a non-CollectionViewSource value
                // or a null view simply skips the refresh.
                if (Resources.Contains("cvsNetworkSites"))
                {
                    CollectionViewSource cvs = Resources["cvsNetworkSites"] as CollectionViewSource;
                    if (cvs != null)
                    {
                        System.ComponentModel.ICollectionView cv = cvs.View;
                        if (cv != null)
                        {
                            cv.Refresh();
                        }
                    }
                }
            });
        }


        /// <summary>
        /// When the network tree's source changes, the first sorted network is selected
        /// automatically. This happens only when there is a project with networks and nothing is
        /// selected yet, so an existing selection is never overridden.
        /// </summary>
        private void ItemsSourceChanged(object sender, EventArgs e)
        {
            if (Project is null) return;
            if (!Project.HasNetworks) return;
            if (TreeviewNetworkList.SelectedItems.Count != 0) return;

            // The call depends on the generator state. Before containers are generated the item is
            // added to the selection, and afterwards it is selected through SetSelectedItem.
            if (TreeviewNetworkList.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.NotStarted)
            {
                TreeviewNetworkList.AddToSelection(Project.SortedNetworks.FirstOrDefault());
            }
            else
            {
                TreeviewNetworkList.SetSelectedItem(Project.SortedNetworks.FirstOrDefault());
            }
        }

        /// <summary>
        /// When the sites tree gets a new source, it selects the first network site of the selected
        /// network, or the first distinct site of the selected route. For a folder or no selection
        /// it leaves the sites tree alone.
        /// </summary>
        private void NetworkSitesItemsSourceChanged(object sender, EventArgs e)
        {
            if (Project is null) return;
            if (!Project.HasNetworks) return;
            if (TreeviewNetworkList.SelectedItemEnhanced is Network)
            {
                Network network = TreeviewNetworkList.SelectedItemEnhanced as Network;
                treeNetworkSites.SetSelectedItem(network.SortedNetworkSites.FirstOrDefault());
            }
            else if (TreeviewNetworkList.SelectedItemEnhanced is Route)
            {
                Route route = TreeviewNetworkList.SelectedItemEnhanced as Route;
                treeNetworkSites.SetSelectedItem(route.SortedNwSites_Distinct.FirstOrDefault());
            }
        }

        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base handling runs before the selection is cleared.
            base.ProjectPropertyChanged(e);

            //Clear all selected items:
            // DeselectAll clears the item picked last too (the route input item reads it) and sends
            // both notifications, so that bindings and the PropertyChanged handler see the empty
            // selection.
            TreeviewNetworkList.DeselectAll();
        }
    }
}
