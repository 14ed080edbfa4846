using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Layout must match the Win32 MONITORINFO structure field for field, because it is
        /// marshalled to native monitor queries used to place the window.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public MONITORINFO()
            {
                // Win32 reads cbSize to know which structure version it was given, so it must hold
                // the managed size before the object is passed to native code.
                cbSize = (int)Marshal.SizeOf(typeof(MONITORINFO));
            }
            public int cbSize;
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        #region Layout ---------------------------------------------------------

        internal MainWindow mainwindow;

        internal CommandBinding commandCustomProjectOpen;
        internal CommandBinding commandProjectOpen;
        internal CommandBinding commandProjectNew;
        internal CommandBinding commandProjectSave;
        internal CommandBinding commandProjectSaveAs;
        internal CommandBinding commandApplicationClose;
        internal CommandBinding commandApplicationDelete;
        internal CommandBinding commandApplicationProjectSummary;
        internal CommandBinding commandApplicationMIMEVIAMaps_Popout;
        internal CommandBinding commandApplicationMIMEVIAMaps_Show;
        internal CommandBinding commandExportDisplaysCommand;
        internal CommandBinding commandApplicationManageTemplates;
        internal CommandBinding commandApplicationObjectMoveUp;
        internal CommandBinding commandApplicationObjectMoveDown;
        internal CommandBinding commandProjectItemRename;
        internal CommandBinding commandSiteProperties;
        internal CommandBinding commandSiteVolumeBinProperties;
        internal CommandBinding commandAssignVolumeBinProperties;
        internal CommandBinding commandProjectCollapseAllSites;
        internal CommandBinding commandProjectImportFromDAT;
        internal CommandBinding commandProjectAddToSystemTemplates;
        internal CommandBinding commandProjectProperties;
        internal CommandBinding commandNetworkProperties;
        internal CommandBinding commandVolumeDisplayMethodUpdate;
        internal CommandBinding commandApplicationRefreshListboxSites;
        internal CommandBinding commandNetworkInputDialogs;
        internal CommandBinding commandRouteInputDialogs;
        internal CommandBinding commandRouteSiteInputDialogs;
        internal CommandBinding commandNetworkSiteInputDialogs;
        internal CommandBinding commandSiteInputDialogs;
        internal CommandBinding commandSiteContextMenus;
        internal CommandBinding commandNetworkSiteContextMenus;
        internal CommandBinding commandVolumeBinInputDialogs;

        internal Grid OuterGrid;
        internal RowDefinition rowMainContent;
        internal RowDefinition rowMapView;
        internal TabControlManager TabControlManager;
        internal SiteProjectPane siteProjectPane;
        internal NetworkProjectPane networkProjectPane;
        internal VolumeStoreProjectPane volumeStoreProjectPane;

        internal System.Windows.Controls.Ribbon.Ribbon ribbonMain;
        internal ApplicationMenu applicationMenu;
        internal MapsRibbonTab ribbonTabMaps;
        internal ToolsRibbonTab ribbonTabTools;
        internal ManageRibbonTab ribbonTabManage;
        internal LicensingRibbonTab ribbonTabLicensing;
        internal SiteSetupRibbonTab ribbonTabSite;
        internal SiteOutputReportsRibbonTab ribbonTabSiteOutputReports;
        internal SiteOutputDisplaysRibbonTab ribbonTabSiteOutputDisplays;
        internal NetworkSetupRibbonTab ribbonTabNetwork;
        internal NetworkOutputRibbonTab ribbonTabNetworkOutput;
        internal NetworkSiteOutputReportsRibbonTab ribbonTabNetworkSiteOutputReports;
        internal NetworkSiteOutputDisplaysRibbonTab ribbonTabNetworkSiteOutputDisplays;
        internal RouteOutputRibbonTab ribbonTabRouteOutput;
        internal AssignSetupRibbonTab ribbonTabAssign;
        internal AssignOutputRibbonTab ribbonTabAssignOutput;
        internal VolumeStoreSiteRibbonTab SiteVolumeStoreTab;
        internal VolumeStoreAssignRibbonTab AssignVolumeStoreTab;

        /// <summary>
        /// Builds the window in code. Filters are attached before the site lists show data, and the
        /// context-menu style sits in the ribbon's resources so every ContextMenu under the ribbon
        /// raises RibbonMenu_Opened. The ribbon is docked to the top, and OuterGrid, as the
        /// DockPanel's last child, fills the rest.
        /// </summary>
        public void InitializeComponent()
        {
            mainwindow = this;
            Closing += mainwindow_Closing;
            ContentRendered += mainwindow_ContentRendered;
            KeyDown += mainwindow_KeyDown;
            Loaded += mainwindow_Loaded;

            // Site repository filters
            AddFilter("cvsRepositorySitesSignals", cvsRepositorySitesSignals_Filter);
            AddFilter("cvsRepositorySitesRoundabout", cvsRepositorySitesRoundabout_Filter);
            AddFilter("cvsRepositorySitesSignControl", cvsRepositorySitesSignControl_Filter);
            AddFilter("cvsRepositorySitesMerging", cvsRepositorySitesMerging_Filter);
            AddFilter("cvsRepositorySitesFreeway", cvsRepositorySitesFreeway_Filter);
            AddFilter("cvsRepositorySitesPedestrians", cvsRepositorySitesPedestrians_Filter);

            // Command bindings
            commandCustomProjectOpen = AddCommandBinding(commandProjectOpen_Executed, commandProjectOpen_CanExecute);
            commandProjectOpen = AddCommandBinding(commandProjectOpen_Executed, commandProjectOpen_CanExecute);
            commandProjectNew = AddCommandBinding(commandProjectNew_Executed, commandProjectNew_CanExecute);
            commandProjectSave = AddCommandBinding(commandProjectSave_Executed, commandProjectSave_CanExecute);
            commandProjectSave.PreviewCanExecute += commandProjectSave_PreviewCanExecute;
            commandProjectSave.PreviewExecuted += commandProjectSave_PreviewExecuted;
            commandProjectSaveAs = AddCommandBinding(commandProjectSaveAs_Executed, commandProjectSaveAs_CanExecute);
            commandApplicationClose = AddCommandBinding(commandApplicationClose_Executed);
            commandApplicationDelete = AddCommandBinding(commandApplicationDelete_Executed, commandApplicationDelete_CanExecute);
            commandApplicationProjectSummary = AddCommandBinding(commandApplicationProjectSummary_Executed, commandApplicationProjectSummary_CanExecute);
            commandApplicationMIMEVIAMaps_Popout = AddCommandBinding(commandApplicationMIMEVIAMaps_Popout_Executed, commandApplicationMIMEVIAMaps_Popout_CanExecute);
            commandApplicationMIMEVIAMaps_Show = AddCommandBinding(commandApplicationMIMEVIAMaps_Show_Executed, commandApplicationMIMEVIAMaps_Show_CanExecute);
            commandExportDisplaysCommand = AddCommandBinding(commandExportDisplaysCommand_Executed, commandExportDisplaysCommand_CanExecute);
            commandApplicationManageTemplates = AddCommandBinding(commandApplicationManageTemplates_Executed, commandApplicationManageTemplates_CanExecute);
            commandApplicationObjectMoveUp = AddCommandBinding(commandApplicationObjectMoveUp_Executed, commandApplicationObjectMoveUp_CanExecute);
            commandApplicationObjectMoveDown = AddCommandBinding(commandApplicationObjectMoveDown_Executed, commandApplicationObjectMoveDown_CanExecute);
            commandProjectItemRename = AddCommandBinding(commandProjectItemRename_Executed, commandProjectItemRename_CanExecute);
            commandSiteProperties = AddCommandBinding(commandSiteProperties_Executed, commandSiteProperties_CanExecute);
            commandSiteVolumeBinProperties = AddCommandBinding(commandSiteVolumeBinProperties_Executed, commandSiteVolumeBinProperties_CanExecute);
            commandAssignVolumeBinProperties = AddCommandBinding(commandAssignVolumeBinProperties_Executed, commandAssignVolumeBinProperties_CanExecute);
            commandProjectCollapseAllSites = AddCommandBinding(commandProjectCollapseAllSites_Executed, commandProjectCollapseAllSites_CanExecute);
            commandProjectImportFromDAT = AddCommandBinding(commandProjectImportFromDAT_Executed, commandProjectImportFromDAT_CanExecute);
            commandProjectAddToSystemTemplates = AddCommandBinding(commandProjectAddToSystemTemplates_Executed);
            commandProjectProperties = AddCommandBinding(commandProjectProperties_Executed, commandProjectProperties_CanExecute);
            commandNetworkProperties = AddCommandBinding(commandNetworkProperties_Executed, commandNetworkProperties_CanExecute);
            commandVolumeDisplayMethodUpdate = AddCommandBinding(commandVolumeDisplayMethodUpdate_Executed);
            commandApplicationRefreshListboxSites = AddCommandBinding(commandApplicationRefreshListboxSites_Executed, commandApplicationRefreshListboxSites_CanExecute);
            commandNetworkInputDialogs = AddCommandBinding(commandNetworkInputDialogs_Executed, commandNetworkInputDialogs_CanExecute);
            commandRouteInputDialogs = AddCommandBinding(commandRouteInputDialogs_Executed, commandRouteInputDialogs_CanExecute);
            commandRouteSiteInputDialogs = AddCommandBinding(commandRouteSiteInputDialogs_Executed, commandRouteSiteInputDialogs_CanExecute);
            commandNetworkSiteInputDialogs = AddCommandBinding(commandNetworkSiteInputDialogs_Executed, commandNetworkSiteInputDialogs_CanExecute);
            commandSiteInputDialogs = AddCommandBinding(commandSiteInputDialogs_Executed, commandSiteInputDialogs_CanExecute);
            commandSiteContextMenus = AddCommandBinding(commandSiteContextMenus_Executed, commandSiteContextMenus_CanExecute);
            commandNetworkSiteContextMenus = AddCommandBinding(commandNetworkSiteContextMenus_Executed, commandNetworkSiteContextMenus_CanExecute);
            commandVolumeBinInputDialogs = AddCommandBinding(commandVolumeBinInputDialogs_Executed, commandVolumeBinInputDialogs_CanExecute);

            // Main grid with content and map rows
            OuterGrid = new Grid();
            rowMainContent = new RowDefinition();
            rowMapView = new RowDefinition();
            OuterGrid.RowDefinitions.Add(rowMainContent);
            OuterGrid.RowDefinitions.Add(rowMapView);

            TabControlManager = new TabControlManager();
            Grid.SetRow(TabControlManager, 0);
            OuterGrid.Children.Add(TabControlManager);

            siteProjectPane = new SiteProjectPane();
            networkProjectPane = new NetworkProjectPane();
            volumeStoreProjectPane = new VolumeStoreProjectPane();

            // Ribbon
            ribbonMain = new System.Windows.Controls.Ribbon.Ribbon();

            var ribbonMenuStyle = new Style(typeof(ContextMenu));
            ribbonMenuStyle.Setters.Add(new EventSetter(ContextMenu.OpenedEvent, new RoutedEventHandler(RibbonMenu_Opened)));
            ribbonMain.Resources.Add(typeof(ContextMenu), ribbonMenuStyle);

            applicationMenu = new ApplicationMenu();
            ribbonMain.ApplicationMenu = applicationMenu;

            ribbonMain.Items.Add(ribbonTabMaps = new MapsRibbonTab());
            ribbonMain.Items.Add(ribbonTabTools = new ToolsRibbonTab());
            ribbonMain.Items.Add(ribbonTabManage = new ManageRibbonTab());
            ribbonMain.Items.Add(ribbonTabLicensing = new LicensingRibbonTab());
            ribbonMain.Items.Add(ribbonTabSite = new SiteSetupRibbonTab());
            ribbonMain.Items.Add(ribbonTabSiteOutputReports = new SiteOutputReportsRibbonTab());
            ribbonMain.Items.Add(ribbonTabSiteOutputDisplays = new SiteOutputDisplaysRibbonTab());
            ribbonMain.Items.Add(ribbonTabNetwork = new NetworkSetupRibbonTab());
            ribbonMain.Items.Add(ribbonTabNetworkOutput = new NetworkOutputRibbonTab());
            ribbonMain.Items.Add(ribbonTabNetworkSiteOutputReports = new NetworkSiteOutputReportsRibbonTab());
            ribbonMain.Items.Add(ribbonTabNetworkSiteOutputDisplays = new NetworkSiteOutputDisplaysRibbonTab());
            ribbonMain.Items.Add(ribbonTabRouteOutput = new RouteOutputRibbonTab());
            ribbonMain.Items.Add(ribbonTabAssign = new AssignSetupRibbonTab());
            ribbonMain.Items.Add(ribbonTabAssignOutput = new AssignOutputRibbonTab());
            ribbonMain.Items.Add(SiteVolumeStoreTab = new VolumeStoreSiteRibbonTab());
            ribbonMain.Items.Add(AssignVolumeStoreTab = new VolumeStoreAssignRibbonTab());

            var mainPanel = new DockPanel();
            DockPanel.SetDock(ribbonMain, Dock.Top);
            mainPanel.Children.Add(ribbonMain);
            mainPanel.Children.Add(OuterGrid);
            Content = mainPanel;
        }

        /// <summary>
        /// Hooks a filter onto a CollectionViewSource found in the resource tree.
        /// </summary>
        private void AddFilter(string resourceKey, FilterEventHandler filter)
        {
            // A missing key, or a resource of another type, is skipped without error, so that list
            // stays unfiltered.
            if (TryFindResource(resourceKey) is CollectionViewSource source)
                source.Filter += filter;
        }

        /// <summary>
        /// The binding is returned so the caller can attach more handlers, as the save binding does
        /// with its preview events. Omit canExecute to leave CanExecute unhandled by this binding.
        /// </summary>
        private CommandBinding AddCommandBinding(ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute = null)
        {
            var binding = new CommandBinding();
            binding.Executed += executed;
            if (canExecute != null)
                binding.CanExecute += canExecute;
            // The binding is registered on the window, so it handles routed commands raised by any
            // element inside the window.
            CommandBindings.Add(binding);
            return binding;
        }

        #endregion Layout ------------------------------------------------------
    }

}
