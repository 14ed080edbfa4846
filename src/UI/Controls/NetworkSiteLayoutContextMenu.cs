/*
 * Builds the right-click menu for one network site: a title naming the site, two selection items,
 * a submenu for volume bin setup and volumes, and a list of site input dialog items whose
 * visibility depends on the site's type. The constructor registers the class-wide command
 * bindings, stores the site, then fills the menu. Each time the menu opens, the Opened handler
 * reads the main window's network and site selection and uses it to enable, relabel or disable the
 * two selection items, which it finds by the positions recorded while filling. Most items send
 * their command to the main window with a tuple parameter. The two bin items use this class's own
 * routed commands, whose handlers open a modal dialog on the site's selected volume bin.
 */
using CommunityToolkit.Mvvm.Messaging;
using GongSolutions.Wpf.DragDrop;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Windows.SiteVolumeStoreWindows;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Each instance serves the one NetworkSite given to its constructor.
    /// </summary>
    public class NetworkSiteLayoutContextMenu : TitledContextMenu
    {
        private NetworkSite _networkSite;

        /// <summary>
        /// These are the positions in Items of the two selection items. Each is recorded just
        /// before its item is added and read back by the Opened handler, so they stay valid only
        /// while no item is inserted ahead of them.
        /// </summary>
        private int _selectSingleIndex = 0;
        private int _selectDeselectIndex = 0;

        /// <summary>
        /// This flag is static, so the first menu built sets it and every later constructor skips
        /// the registration.
        /// </summary>
        private static bool _classBindingsRegistered = false;

        /// <summary>
        /// These are public static routed commands handled by this class's own bindings. The bin
        /// menu items set the NetworkSite as CommandParameter, and the CanExecute and Executed
        /// handlers read it from there.
        /// </summary>
        public static RoutedCommand SiteBinSetupCommand = new RoutedCommand("SiteBinSetup", typeof(NetworkSiteLayoutContextMenu));
        public static RoutedCommand SiteBinVolumesCommand = new RoutedCommand("SiteBinVolumes", typeof(NetworkSiteLayoutContextMenu));


        /// <summary>
        /// Bindings are registered before the site is stored and the items are built. A null site
        /// leaves the menu with no items and no title, because AddInputDialogsContextMenuItems does
        /// nothing on null.
        /// </summary>
        public NetworkSiteLayoutContextMenu(NetworkSite nwSite)
        {
            CreateCommandBindings();

            NetworkSite = nwSite;

            AddInputDialogsContextMenuItems(NetworkSite, this);

        }

        /// <summary>
        /// The setter is private, so the site is assigned only by the constructor. The Opened
        /// handler reads it from the sender to find the site and its network.
        /// </summary>
        public NetworkSite NetworkSite
        {
            get
            {
                return _networkSite;
            }
            private set
            {
                _networkSite = value;
            }
        }

        private void CreateCommandBindings()
        {
            // Class-level bindings apply to every instance of this menu type. Each handler finds
            // its site in the command parameter, not in this instance. They are registered once per type.
            if (_classBindingsRegistered)
                return;
            _classBindingsRegistered = true;
            // The handlers are instance methods, so these bindings keep the first menu built for
            // as long as the class is in use. Any instance state a handler read would come from
            // that first menu, not from the one that was clicked.
            CommandManager.RegisterClassCommandBinding(typeof(NetworkSiteLayoutContextMenu), new CommandBinding(SiteBinSetupCommand, commandSiteBinSetup_Executed, commandSiteBinSetup_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(NetworkSiteLayoutContextMenu), new CommandBinding(SiteBinVolumesCommand, commandSiteBinVolumes_Executed, commandSiteBinVolumes_CanExecute));
        }


        /// <summary>
        /// Fills contextMenu with items for nwSite and hooks its Opened event. The constructor
        /// calls it with this as the menu. The Opened handler casts its sender to
        /// NetworkSiteLayoutContextMenu, so the menu passed here is expected to be of that type.
        /// </summary>
        public void AddInputDialogsContextMenuItems(NetworkSite nwSite, ContextMenu contextMenu)
        {
            if (nwSite != null)
            {
                Site site = nwSite.Site;

                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
                // When called from the constructor, contextMenu is this, so this line assigns the
                // menu's DataContext to itself.
                contextMenu.DataContext = this.DataContext;

                // Hooking Opened means the selection items are refreshed from the current
                // selection every time the menu opens, not only once when it is built.
                contextMenu.Opened += NetworkSiteLayout_ContextMenuOpening;

                var mi = new MenuItem();
                Image image = new Image();
                TextBlock tb = new TextBlock();


                // Long names are cut to a head, an ellipsis and the last five characters. A site
                // name over 30 characters keeps its first 22, giving 22 + 3 + 5 = 30 characters; a
                // folder name over 25 keeps its first 17, giving 25. For example, a 40-character
                // site name shows characters 1 to 22, then "...", then characters 36 to 40. Names
                // at or under the limit are shown whole.
                Title = string.Format("Site: {0}\nID: {1}, Folder: {2}",
                    site.Name.Length > 30 ? site.Name.Substring(0, 22) + "..." + site.Name.Substring(site.Name.Length - 5) : site.Name,
                    site.Intersectionid,
                    site.SiteFolder.Name.Length > 25 ? site.SiteFolder.Name.Substring(0, 17) + "..." + site.SiteFolder.Name.Substring(site.SiteFolder.Name.Length - 5) : site.SiteFolder.Name);


                // Select Single
                mi = new MenuItem();
                // If the resource key is not found, TryFindResource returns null and the header is
                // left empty instead of throwing.
                mi.Header = (TryFindResource("contextMenuSelectOnly") as string);
                mi.Command = MainWindow.NetworkSiteContextMenusCommand;
                // The parameter is a (NetworkSite, selection type) tuple. The dialog items further
                // down use the opposite order, putting the enum first, and they pass the Site
                // instead of the NetworkSite.
                mi.CommandParameter = (nwSite, enumSISelectionType.SelectOnly);
                // This lets the explanatory tooltip set by the Opened handler show while the item
                // is disabled.
                ToolTipService.SetShowOnDisabled(mi, true);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Select Site 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                // The index is recorded before Add, so it equals the new item's position whatever
                // items the menu already held.
                _selectSingleIndex = contextMenu.Items.Count;

                contextMenu.Items.Add(mi);

                // Select Add to the Selection
                mi = new MenuItem();
                mi.Header = (TryFindResource("contextMenuAddToSelection") as string);
                mi.Command = MainWindow.NetworkSiteContextMenusCommand;
                mi.CommandParameter = (nwSite, enumSISelectionType.AddToSelection);
                ToolTipService.SetShowOnDisabled(mi, true);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Common/Right Click_Add to Selected Site 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                // The same pattern applies here. This item's header is switched between add and
                // deselect each time the menu opens.
                _selectDeselectIndex = contextMenu.Items.Count;

                contextMenu.Items.Add(mi);


                // Separator
                contextMenu.Items.Add(new Separator());


                // This is the parent of a submenu. It has no command of its own and only opens the
                // two bin items added below.
                var volbinmi = new MenuItem();
                volbinmi.Header = (TryFindResource("command_site_volumebin_text") as string);



                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Volumes 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                volbinmi.Icon = image;

                // Bin setup
                mi = new MenuItem();
                mi.Header = (TryFindResource("command_site_volumebin_setup_text") as string);
                mi.Command = SiteBinSetupCommand;
                // The parameter is the NetworkSite itself. The class binding's CanExecute disables
                // both bin items while the site's local volumes are selected.
                mi.CommandParameter = NetworkSite;

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Bin Data 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                volbinmi.Items.Add(mi);


                // Volume scenarios
                mi = new MenuItem();
                mi.Header = (TryFindResource("command_site_volumebin_volumes_text") as string);
                mi.Command = SiteBinVolumesCommand;
                mi.CommandParameter = NetworkSite;

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Volumes Input Dialogs/PANE_Volumes 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                volbinmi.Items.Add(mi);



                contextMenu.Items.Add(volbinmi);
                contextMenu.Items.Add(new Separator());


                // Heading display only

                mi = new MenuItem();
                image = new Image();
                mi.Header = (TryFindResource("nodeSiteInput") as string);
                mi.FontWeight = FontWeights.Bold;
                // A bold heading that cannot be clicked. With hit testing off it cannot be hovered
                // or invoked, and it has no command.
                mi.IsHitTestVisible = false;

                contextMenu.Items.Add(mi);




                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleIntersection") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                // Each dialog item passes an (enumInputDialogs, Site) tuple to the main window's
                // shared command. The enum value is what tells these items apart.
                mi.CommandParameter = (enumInputDialogs.IntersectionDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Intersection 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);


                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleMovementDefinitions") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.MovementDefinitionsDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Movement Definitions 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleGeometry") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.GeometryDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Geometry 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleLaneMovements") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.LaneMovementsDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Lane Movements 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);


                // Roundabout Data menu item - Show for Roundabouts only
                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleRoundaboutData") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.RoundaboutsDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Roundabout 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // Visibility is decided once, from the site type when the menu is built. The
                // Opened handler never revisits it, so these items reflect the site as it was at
                // creation.
                mi.Visibility = site.IsRoundabout ? Visibility.Visible : Visibility.Collapsed;


                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitlePedestrianMovements") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.PedestrianMovementsDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Pedestrians 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // This item is hidden for AWS, segment and freeway sites and shown for every other
                // type.
                mi.Visibility = (site.IsAWS || site.IsSegment || site.IsFreeway) ? Visibility.Collapsed : Visibility.Visible;


                contextMenu.Items.Add(new Separator());
                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleVolumes") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.VolumesDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Volumes 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleSiteScenarios") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.SiteScenariosDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Scenarios 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitlePriorities") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.PrioritiesDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Priorities 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // This item is hidden when any of IsAWS, IsRoundabout, IsPedCrossing,
                // IsZebraCrossing or IsFreeway is true.
                mi.Visibility = (site.IsAWS || site.IsRoundabout || site.IsPedCrossing || site.IsZebraCrossing || site.IsFreeway) ? Visibility.Collapsed : Visibility.Visible;


                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleGapAcceptanceData") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.GapAcceptanceDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Gap Acceptance 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // This item is hidden for AWS and pedestrian crossing sites only.
                mi.Visibility = (site.IsAWS || site.IsPedCrossing) ? Visibility.Collapsed : Visibility.Visible;


                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleVehicleMovements") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.VehicleMovementDataDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Vehicle Movement Data 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitlePhasingTiming") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.PhasingTimingDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Phasing & Timing 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // This item is shown only when site.IsSignals is true.
                mi.Visibility = site.IsSignals ? Visibility.Visible : Visibility.Collapsed;


                contextMenu.Items.Add(new Separator());
                mi = new MenuItem();
                mi.Header = (TryFindResource("dialogTitleDemandAndSensitivityAnalysis") as string);
                mi.Command = MainWindow.SiteInputDialogsCommand;
                mi.CommandParameter = (enumInputDialogs.DemandAndSensitivityAnalysisDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Site Demand & Sensitivity 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                mi.Icon = image;

                contextMenu.Items.Add(mi);

                // The last item has its own variable name but is built and added like the other
                // dialog items.
                var hci_viewmi = new MenuItem();
                hci_viewmi.Header = (TryFindResource("dialogTitleSiteModelSettings") as string);
                hci_viewmi.Command = MainWindow.SiteInputDialogsCommand;
                hci_viewmi.CommandParameter = (enumInputDialogs.AdvancedModelSettingsDialog, site);

                image = new Image();
                image.Source = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Input Dialogs/SITE INPUT_Parameter Settings 16.svg");
                image.Style = TryFindResource("styleMenuItemImage_16px") as Style;
                hci_viewmi.Icon = image;

                contextMenu.Items.Add(hci_viewmi);


            }
        }

        /// <summary>
        /// Runs on every Opened event. Placement and both offsets are reset each time so the menu
        /// appears at the pointer. The item positions come from this instance's fields, which match
        /// the sender when the constructor built the menu.
        /// </summary>
        public void NetworkSiteLayout_ContextMenuOpening(object sender, RoutedEventArgs e)
        {
            (sender as NetworkSiteLayoutContextMenu).Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            (sender as NetworkSiteLayoutContextMenu).HorizontalOffset = 0;
            (sender as NetworkSiteLayoutContextMenu).VerticalOffset = 0;

            NetworkSiteLayoutContextMenu cm = sender as NetworkSiteLayoutContextMenu;
            NetworkSite networkSite = cm.NetworkSite;

            // The items at the recorded positions were added as MenuItems, so these casts return
            // them.
            MenuItem miSelectSingleItem = (cm.Items.GetItemAt(_selectSingleIndex) as MenuItem);
            MenuItem miSelectDeselectItem = (cm.Items.GetItemAt(_selectDeselectIndex) as MenuItem);

            MainWindow window = Application.Current.MainWindow as MainWindow;

            // Step one: both selection items are enabled only when exactly one network is selected
            // in the project pane and that network is this site's. For example, with two networks
            // selected, both items are disabled and show the not-selected tooltip, even if one of
            // those networks holds the site.
            if (window.networkProjectPane.SelectedNetworks.Count() == 1 && window.networkProjectPane.SelectedNetworks.Contains(networkSite.Network))
            {
                miSelectDeselectItem.IsEnabled = true;
                miSelectDeselectItem.ToolTip = null;
                miSelectSingleItem.IsEnabled = true;
                miSelectSingleItem.ToolTip = null;
            }
            else
            {
                miSelectDeselectItem.IsEnabled = false;
                miSelectDeselectItem.ToolTip = (TryFindResource("tooltipNetworkSiteSelectNetworkNotSelected") as string);
                miSelectSingleItem.IsEnabled = false;
                miSelectSingleItem.ToolTip = (TryFindResource("tooltipNetworkSiteSelectNetworkNotSelected") as string);
            }

            // Step two: with no NetworkSite among the tree's selected items, such as when only a
            // folder is selected, the add/deselect item gets its add header back and is disabled.
            // The method then returns early, leaving the select-only item as step one set it.
            if (!window.networkProjectPane.treeNetworkSites.SelectedItems.OfType<NetworkSite>().Any())
            {
                miSelectDeselectItem.Header = (TryFindResource("contextMenuAddToSelection") as string);
                miSelectDeselectItem.IsEnabled = false;
                miSelectDeselectItem.ToolTip = (TryFindResource("tooltipNetworkSiteSelectFolderSelected") as string);
                return;
            }

            // Step three: the header is set explicitly on every path because a header persists
            // between openings. A site that is already selected gets the deselect label.
            if (window.networkProjectPane.SelectedNetworkSites.Contains(networkSite))
            {
                miSelectDeselectItem.Header = (TryFindResource("contextMenuDeselect") as string);

                // The only selected site cannot be deselected, so the item is disabled with an
                // explaining tooltip. With more than one site selected, the item keeps the enabled
                // state and tooltip from step one.
                if (window.networkProjectPane.SelectedNetworkSites.Count() == 1)
                {
                    miSelectDeselectItem.IsEnabled = false;
                    miSelectDeselectItem.ToolTip = (TryFindResource("tooltipNetworkSiteSelectCantDeselectLastNetworkSite") as string);
                }
            }
            else
            {
                // For a site not yet selected, the add label is restored in case an earlier
                // opening switched it to deselect.
                miSelectDeselectItem.Header = (TryFindResource("contextMenuAddToSelection") as string);
            }
        }


        /// <summary>
        /// Disables the volumes item while the site's local volumes are selected. The parameter is
        /// expected to be the NetworkSite that the bin items pass.
        /// </summary>
        private void commandSiteBinVolumes_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            NetworkSite networkSite = e.Parameter as NetworkSite;
            e.CanExecute = !networkSite.Site.AreLocalVolumesSelected;
        }

        private void commandSiteBinVolumes_Executed(object sender, ExecutedRoutedEventArgs e) => CreateVolumeBinDialog<SiteVolumeBinVolumesDialog>(e.Parameter as NetworkSite);

        /// <summary>
        /// This applies the same rule as the volumes command, so both submenu items enable and
        /// disable together.
        /// </summary>
        private void commandSiteBinSetup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            NetworkSite networkSite = e.Parameter as NetworkSite;
            e.CanExecute = !networkSite.Site.AreLocalVolumesSelected;
        }

        private void commandSiteBinSetup_Executed(object sender, ExecutedRoutedEventArgs e) => CreateVolumeBinDialog<SiteVolumeBinDataDialog>(e.Parameter as NetworkSite);

        /// <summary>
        /// Shared by both bin commands. T selects the dialog type, and the new() constraint lets it
        /// be created without arguments. The bin is read from the site's selected scenario when the
        /// item is clicked, so the dialog works on whichever bin is current at that moment.
        /// </summary>
        private void CreateVolumeBinDialog<T>(NetworkSite nwSite) where T : MasterVolumeStoreBasedDialog, new()
        {
            SiteVolumeBin vb = nwSite.Site.SelectedSiteScenario.SelectedVolumeBin;

            var dialog = new T();
            // The process button is hidden for dialogs opened from this menu.
            dialog.ShowProcessButton = false;
            dialog.SiteVolumeBin = vb;
            // The dialog is owned by the main window, and ShowDialog blocks until it closes, which
            // makes it modal.
            dialog.Owner = Application.Current.MainWindow;

            dialog.ShowDialog();
        }
    }

}
