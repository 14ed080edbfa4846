/*
 * Holds the main window's bindable state and the routed commands that its ribbon, panes and menus
 * raise. Dependency properties carry the open project and its database, the resource database, the
 * project panes, the status code, text and progress, and the active tree view and ribbon group.
 * Where a property has a change callback, a static bridge or lambda casts the sender to MainWindow
 * and hands the change to an instance handler. Static initialisers create the commands, and the
 * static constructor then attaches keyboard shortcuts to some of them, so those keys work before
 * any window exists. A registry read, cached after the first call, decides whether updates are
 * enabled, and Win32 imports give access to connectivity, monitor and window-placement calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.TextFormatting;
using System.Xml.Serialization;
using Microsoft.Win32;

using AlroVex.SI;
using AlroVex.SI.Data;
using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Resources;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems;
using System.Windows.Threading;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Holds the open project database and defaults to null. Its change callback goes through
        /// the static ProjectContextPropertyChanged bridge, which forwards to the instance
        /// overload. WPF runs the callback only when the new value differs from the old one, so
        /// assigning the same database again does nothing.
        /// </summary>
        public static readonly DependencyProperty ProjectContextProperty = DependencyProperty.Register
            (
                "ProjectContext",
                typeof(SIProjectDB),
                typeof(MainWindow),
                new UIPropertyMetadata
                (
                    null,
                    ProjectContextPropertyChanged
                )
            );

        /// <summary>
        /// The resource database is exposed for binding only. It has no change callback, so setting
        /// it notifies bindings but runs no window logic.
        /// </summary>
        public static readonly DependencyProperty ResourceContextProperty = DependencyProperty.Register
            (
                "ResourceContext",
                typeof(SIResourcesDB),
                typeof(MainWindow),
                new UIPropertyMetadata
                (
                    null
                )
            );

        #region Properties

        /// <summary>
        /// The current Project defaults to null. Its changes reach the instance
        /// ProjectPropertyChanged through the static bridge. Per-project setup therefore belongs in
        /// that handler rather than in a CLR setter, because bindings and SetValue never call a
        /// setter.
        /// </summary>
        public static readonly DependencyProperty ProjectProperty = DependencyProperty.Register
            (
                "Project",
                typeof(Project),
                typeof(MainWindow),
                new UIPropertyMetadata
                (
                    null,
                    ProjectPropertyChanged
                )
            );

        #region SiteProjectPane

        /// <summary>
        /// Pane instances are stored as dependency properties so that bindings can reach them. None
        /// of the three pane properties has a change callback, so replacing a pane only updates
        /// whatever is bound to it.
        /// </summary>
        public static readonly DependencyProperty SiteProjectPaneProperty =
                DependencyProperty.Register
                (
                    "SiteProjectPane",
                    typeof (SiteProjectPane),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        null
                    )
                );

        #endregion

        #region NetworkProjectPane

        public static readonly DependencyProperty NetworkProjectPaneProperty =
                DependencyProperty.Register
                (
                    "NetworkProjectPane",
                    typeof (NetworkProjectPane),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        null
                    )
                );

        #endregion

        #region VolumeStoreProjectPane

        public static readonly DependencyProperty VolumeStoreProjectPaneProperty =
                DependencyProperty.Register
                (
                    "VolumeStoreProjectPane",
                    typeof(VolumeStoreProjectPane),
                    typeof(MainWindow),
                    new UIPropertyMetadata
                    (
                        null
                    )
                );

        #endregion

        #region CurrentInputReportTabItem

        /// <summary>
        /// Changes to the current input report tab pass through the static bridge to the instance
        /// CurrentInputReportTabItemPropertyChanged. The old and new tabs are both available there
        /// in the change arguments.
        /// </summary>
        public static readonly DependencyProperty CurrentInputReportTabItemProperty =
                DependencyProperty.Register
                (
                    "CurrentInputReportTabItem",
                    typeof (InputReportTabItem),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        null,
                        CurrentInputReportTabItemPropertyChanged
                    )
                );

        #endregion

        #region ApplicationStatus

        /// <summary>
        /// A numeric status code that starts at 0. Every change to a different value runs
        /// ApplicationStatusPropertyChanged through its static bridge.
        /// </summary>
        public static readonly DependencyProperty ApplicationStatusProperty =
                DependencyProperty.Register
                (
                    "ApplicationStatus",
                    typeof (int),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        0,
                        ApplicationStatusPropertyChanged
                    )
                );

        #endregion

        #region ApplicationStatusText

        /// <summary>
        /// The default text is looked up once, when the class's static fields are initialised, so
        /// it reflects the application resources present at that moment. TryFindResource returns
        /// null for a missing key, and the as cast yields null for a resource that is not a string;
        /// either way the default becomes null.
        /// </summary>
        public static readonly DependencyProperty ApplicationStatusTextProperty =
                DependencyProperty.Register
                (
                    "ApplicationStatusText",
                    typeof (string),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        Application.Current.TryFindResource("stringApplicationReady") as string
                    )
                );

        #endregion

        #region ApplicationOperationProgressPercentage

        /// <summary>
        /// The default is written as 0.0 because WPF requires a dependency property's default to
        /// match the registered type exactly. An int 0 here would make Register throw when the
        /// class is first initialised.
        /// </summary>
        public static readonly DependencyProperty ApplicationOperationProgressPercentageProperty =
                DependencyProperty.Register
                (
                    "ApplicationOperationProgressPercentage",
                    typeof (double),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        0.0
                    )
                );

        #endregion

        #region IsProjectOpen

        /// <summary>
        /// Starts false, so anything bound to it sees no open project until code sets it.
        /// </summary>
        public static readonly DependencyProperty IsProjectOpenProperty =
                DependencyProperty.Register
                (
                    "IsProjectOpen",
                    typeof (bool),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        false
                    )
                );

        #endregion

        #region ProjectFileName

        public static readonly DependencyProperty ProjectFileNameProperty =
                DependencyProperty.Register
                (
                    "ProjectFileName",
                    typeof (string),
                    typeof (MainWindow),
                    new UIPropertyMetadata
                    (
                        null
                    )
                );

        #endregion

        #region ActiveTreeView

        /// <summary>
        /// Defaults to the Site tree view. It has no callback, so only bindings react when it
        /// changes.
        /// </summary>
        public static readonly DependencyProperty ActiveTreeViewProperty =
                DependencyProperty.Register
                (
                    "ActiveTreeView",
                    typeof(enumTreeViews),
                    typeof(MainWindow),
                    new UIPropertyMetadata
                    (
                        enumTreeViews.Site
                    )
                );

        #endregion

        #region ActiveRibbonTabGroup

        /// <summary>
        /// Defaults to the Site group, matching the ActiveTreeView default. The lambda casts the
        /// sender with as and passes the change arguments to ActiveRibbonTabGroupChanged.
        /// </summary>
        public static readonly DependencyProperty ActiveRibbonTabGroupProperty =
                DependencyProperty.Register
                (
                    "ActiveRibbonTabGroup",
                    typeof(enumRibbonTabGroups),
                    typeof(MainWindow),
                    new UIPropertyMetadata
                    (
                        enumRibbonTabGroups.Site,
                        (s, e) => (s as MainWindow).ActiveRibbonTabGroupChanged(e)
                    )
                );

        #endregion

        #region SelectedRibbonTab

        /// <summary>
        /// Typed as object so that any tab instance can be held. It uses plain PropertyMetadata,
        /// and each change to a different value goes through the lambda to
        /// SelectedRibbonTabChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedRibbonTabProperty =
                DependencyProperty.Register
                (
                    "SelectedRibbonTab",
                    typeof(object),
                    typeof (MainWindow),
                    new PropertyMetadata
                    (
                        null,
                        (s, e) => (s as MainWindow).SelectedRibbonTabChanged(e)
                    )
                );

        /// <summary>
        /// This wrapper only forwards to GetValue and SetValue. Bindings and styles set the value
        /// without calling it, so any change logic must live in the callback, not here.
        /// </summary>
        public object SelectedRibbonTab
        {
            get { return GetValue(SelectedRibbonTabProperty); }
            set { SetValue(SelectedRibbonTabProperty, value); }
        }

        #endregion

        #region Commands

        // Custom processes

        public static RoutedCommand ApplicationManageTemplatesCommand =
            new RoutedCommand("ManageTemplates", typeof(MainWindow));

        /// <summary>
        /// A RoutedCommand is identified only by its name and owner type and carries no handler. It
        /// runs wherever a CommandBinding for it is found along the routed path. Keyboard shortcuts
        /// exist only for the commands that InitialiseCommands adds gestures to.
        /// </summary>
        public static RoutedCommand ApplicationVolumeDisplaysCommand =
            new RoutedCommand("VolumeDisplays", typeof(MainWindow));
        
        public static RoutedCommand ApplicationRouteOutputOptionsCommand =
            new RoutedCommand("ApplicationRouteOutputOptions", typeof(MainWindow));

        public static RoutedCommand ApplicationRefreshListboxSitesCommand =
            new RoutedCommand("ApplicationRefreshListboxSites", typeof(MainWindow));

        /// <summary>
        /// Ctrl+Up and Ctrl+Down are bound to this pair of commands in InitialiseCommands.
        /// </summary>
        public static RoutedCommand ApplicationObjectMoveUpCommand =
                new RoutedCommand("ApplicationObjectMoveUp", typeof(MainWindow));
        public static RoutedCommand ApplicationObjectMoveDownCommand =
                new RoutedCommand("ApplicationObjectMoveDown", typeof(MainWindow));

        public static RoutedCommand ApplicationProjectSummaryCommand =
               new RoutedCommand("ProjectSummary", typeof(MainWindow));

        public static RoutedCommand ApplicationMIMEVIAMaps_PopoutCommand =
                new RoutedCommand("MIMEVIAMaps_Popout", typeof(MainWindow));

        public static RoutedCommand ApplicationMIMEVIAMaps_ShowCommand =
                new RoutedCommand("MIMEVIAMaps_Show", typeof(MainWindow));


        /// <summary>
        /// The chained assignment stores this same command instance in
        /// DisplayExporter.ExportDisplaysCommand. Raising or binding the command through either
        /// reference therefore refers to one command.
        /// </summary>
        public static RoutedCommand ExportDisplaysCommand = Graphics.Layout.ExportableDisplay.DisplayExporter.ExportDisplaysCommand =
                new RoutedCommand("ExportDisplays", typeof(MainWindow));

        public static RoutedCommand SiteExportDATFileCommand =
            new RoutedCommand("SiteExportDATFile", typeof(MainWindow));

        public static RoutedCommand SitePropertiesCommand =
            new RoutedCommand("SiteProperties", typeof(MainWindow));
        
        public static RoutedCommand SiteVolumeBinPropertiesCommand =
            new RoutedCommand("SiteVolumeBinProperties", typeof(MainWindow));

        public static RoutedCommand AssignVolumeBinPropertiesCommand =
            new RoutedCommand("AssignVolumeBinProperties", typeof(MainWindow));

        public static RoutedCommand VolumeDisplayMethodUpdateCommand =
            new RoutedCommand("VolumeDisplayMethodUpdate", typeof(MainWindow));

        // Use generic dialog to get input

        public static RoutedCommand SiteInputDialogsCommand =
            new RoutedCommand("SiteInputDialogs", typeof(MainWindow));

        // Sites

        /// <summary>
        /// Used to aggregate all commands for Site pane context menu.
        /// </summary>
        public static readonly RoutedUICommand SiteContextMenusCommand =
            new RoutedUICommand
            (
                "Site Context Menu Commands",
                "Site Context Menu Commands",
                typeof (MainWindow)
            );

        // Projects

        /// <summary>
        /// Collapses all expanded tree nodes in uhh, a treeview... all of them?
        /// </summary>
        public static RoutedCommand ProjectCollapseAllSitesCommand =
            new RoutedCommand("ProjectCollapseAllSites", typeof(MainWindow));
        
        public static RoutedCommand ProjectImportFromDATCommand =
            new RoutedCommand("ProjectImportFromDAT", typeof(MainWindow));

        public static RoutedCommand ProjectAddToSystemTemplatesCommand =
                new RoutedCommand("ProjectAddToSystemTemplates", typeof(MainWindow));

        public static RoutedCommand ProjectPropertiesCommand =
            new RoutedCommand("ProjectProperties", typeof(MainWindow));

        /// <summary>
        /// F2 is attached to this command in InitialiseCommands.
        /// </summary>
        public static RoutedCommand ProjectItemRenameCommand =
                new RoutedCommand("ProjectItemRename", typeof(MainWindow));
        
        public static RoutedCommand ProjectOpenCommand =
            new RoutedCommand("ProjectOpen", typeof(MainWindow));
        
        // Network Commands

        public static readonly RoutedUICommand NetworkPropertiesCommand =
            new RoutedUICommand
            (
                "Network Properties",
                "NetworkProperties",
                typeof (MainWindow)
            );

        /// <summary>
        /// For RoutedUICommand, the first argument is the display text and the second is the
        /// command name. Some of these commands give a spaced name and others a compact one.
        /// </summary>
        public static readonly RoutedUICommand NetworkSiteInputDialogsCommand =
            new RoutedUICommand
            (
                "Network Site Input Dialogs",
                "NetworkSiteInputDialogs",
                typeof (MainWindow)
            );

        public static readonly RoutedUICommand NetworkInputDialogsCommand =
            new RoutedUICommand
            (
                "Network Input Dialogs",
                "NetworkInputDialogs",
                typeof (MainWindow)
            );

        public static readonly RoutedUICommand NetworkSiteContextMenusCommand =
            new RoutedUICommand
            (
                "Network Site Context Menu Commands",
                "Network Site Context Menu Commands",
                typeof (MainWindow)
            );

        public static readonly RoutedUICommand RouteSiteInputDialogsCommand =
            new RoutedUICommand
            (
                "Route Site Input Dialogs",
                "RouteSiteInputDialogs",
                typeof (MainWindow)
            );

        public static readonly RoutedUICommand RouteInputDialogsCommand =
            new RoutedUICommand
            (
                "Route Input Dialogs",
                "RouteInputDialogs",
                typeof (MainWindow)
            );

        // Assign
        public static readonly RoutedUICommand AssignInputDialogsCommand =
            new RoutedUICommand
            (
                "Assign Input Dialogs",
                "AssignInputDialogs",
                typeof (MainWindow)
            );

        // Volume Store
        public static readonly RoutedUICommand VolumeBinInputDialogsCommand =
            new RoutedUICommand
            (
                "Volume Bin Input Dialogs",
                "VolumeBinInputDialogs",
                typeof (MainWindow)
            );

        /// <summary>
        /// Cache for IsUpdateEnabled. Null means the registry has not been read yet; after the
        /// first read it keeps the result for the rest of the process.
        /// </summary>
        static private bool? _IsUpdateEnabled = null;
        /// <summary>
        /// Reads the registry value once and caches the outcome. Worked cases: the string "0" gives
        /// false; "1", any other string, or a missing value gives true; a non-string value such as
        /// a DWORD makes the as cast null and also gives true.
        /// </summary>
        static public bool IsUpdateEnabled
        {
            get
            {
                if (_IsUpdateEnabled == null)
                {
                    try
                    {
                        // If the key does not exist, OpenSubKey returns null, and the GetValue
                        // call on it then throws; the catch below turns that into true. A read
                        // that is denied ends the same way.
                        using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI")))
                        {
                            string newValue = rk.GetValue(SIResourceManager.GetStringResource("stringRegKeySIUpdateEnabled")) as string;

                            if (newValue == null)
                                _IsUpdateEnabled = true;
                            else if (newValue.Equals("0"))
                                _IsUpdateEnabled = false;
                            else
                                _IsUpdateEnabled = true;
                        }
                    }
                    catch
                    {
                        // Any failure while reading the registry falls back to enabled. That
                        // result is cached, so the registry is not tried again.
                        _IsUpdateEnabled = true;
                    }
                }

                return _IsUpdateEnabled.Value;
            }
        }

        #endregion Commands
        #endregion Properties


        #region Constructors

        /// <summary>
        /// Static field initialisers run before this body, so the command objects already exist
        /// when gestures are added. The body runs once per process, before the first MainWindow is
        /// created or any static member is used.
        /// </summary>
        static MainWindow()
        {
            InitialiseCommands();
        }

        /// <summary>
        /// Adding a KeyGesture lets that key fire the command wherever the command is bound. F11
        /// and F12 go to commands declared on NetworkSetupRibbonTab. Running this method a second
        /// time would add duplicate gestures.
        /// </summary>
        private static void InitialiseCommands()
        {
            ProjectItemRenameCommand.InputGestures.Add(new KeyGesture(Key.F2));
            NetworkSetupRibbonTab.NetworkProcessCommand.InputGestures.Add(new KeyGesture(Key.F11));
            NetworkSetupRibbonTab.ProjectProcessAllNetworksCommand.InputGestures.Add(new KeyGesture(Key.F12));
            ApplicationObjectMoveUpCommand.InputGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Control));
            ApplicationObjectMoveDownCommand.InputGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Control));
        }

        #endregion


        protected SIPImporter _sipImporter;

        /// <summary>
        /// Static callbacks cannot reach instance state. Each bridge therefore casts the sender to
        /// MainWindow and forwards the change arguments to the instance overload of the same name.
        /// </summary>
        private static void ProjectContextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MainWindow).ProjectContextPropertyChanged(args);
        }

        private static void ProjectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MainWindow).ProjectPropertyChanged(args);
        }

        private static void CurrentInputReportTabItemPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MainWindow).CurrentInputReportTabItemPropertyChanged(args);
        }

        private static void ApplicationStatusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MainWindow).ApplicationStatusPropertyChanged(args);
        }

        protected ProcessingEngine _processingEngine;
        protected BackgroundProjectFileOperationEngine _backgroundEngine;

        private MimeviaMapsWindow _MimeviaMapsWindow;

        private int _unNamedProjectCount;
        private bool _isNewProject = false;
        private string _newProjectName;
        private string _openedFileName;

        // Ribbon
        private Dictionary<enumRibbonTabGroups, BaseSIRibbonTab> _ActiveRibbonTabGroupTab;

        private enumTreeViews _previousTreeView;
        private enumRibbonTabGroups _previousRibbonTabGroup;


        /// <summary>
        /// A plain public field, not a dependency property. Changing it raises no notification, so
        /// bindings cannot observe it.
        /// </summary>
        public bool IsDockingmanagerActiveWindowChangingCancelled;

        /// <summary>
        /// Registered with null metadata, so WPF supplies default metadata and the value starts as
        /// null.
        /// </summary>
        public static DependencyProperty TabItemsManagerProperty =
                DependencyProperty.Register
                (
                    "TabItemsManager",
                    typeof (TabItemsManager),
                    typeof (MainWindow),
                    // this property has no default value defined
                    null
                );

        /// <summary>
        /// A get-only wrapper. The property can still be set by calling SetValue with the public
        /// TabItemsManagerProperty field.
        /// </summary>
        public TabItemsManager TabItemsManager
        {
            get{ return (TabItemsManager) GetValue(TabItemsManagerProperty); }
        }


        #region Map View Properties

        /// <summary>
        /// A wrapper over IsMapViewRestoredProperty, whose default is true and which has no
        /// callback.
        /// </summary>
        public bool IsMapViewRestored
        {
            get { return (bool)GetValue(IsMapViewRestoredProperty); }
            set { SetValue(IsMapViewRestoredProperty, value); }
        }

        /// <summary>
        /// Defaults to false. Setting it through this wrapper or through SetValue runs
        /// IsMapViewMaximisedChanged whenever the value actually changes.
        /// </summary>
        public bool IsMapViewMaximised
        {
            get { return (bool)GetValue(IsMapViewMaximisedProperty); }
            set { SetValue(IsMapViewMaximisedProperty, value); }
        }

        #endregion Map View Properties


        public static readonly DependencyProperty IsMapViewRestoredProperty =
                DependencyProperty.Register
                (
                    "IsMapViewRestored",
                    typeof(bool),
                    typeof(MainWindow),
                    new PropertyMetadata
                    (
                        true
                    )
                );

        public static readonly DependencyProperty IsMapViewMaximisedProperty =
                DependencyProperty.Register
                (
                    "IsMapViewMaximised",
                    typeof(bool),
                    typeof(MainWindow),
                    new PropertyMetadata
                    (
                        false,
                        IsMapViewMaximisedChanged
                    )
                );

        /// <summary>
        /// Returns true when the system reports an internet connection. Description receives the
        /// connection flags, and ReservedValue must be 0.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int Description, int ReservedValue);

        /// <summary>
        /// Fills lpmi with the monitor's full and work-area rectangles. The structure's size field
        /// must be set before the call.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// The flags argument chooses what is returned when the window lies on no monitor: 0
        /// returns null, 1 the primary monitor, and 2 the nearest one.
        /// </summary>
        [DllImport("user32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        /// <summary>
        /// Returns an HRESULT, which is 0 on success, rather than a bool. cbAttribute must equal
        /// the size of RECT, for example Marshal.SizeOf(typeof(RECT)).
        /// </summary>
        [DllImport("dwmapi.dll")]
        static extern int DwmGetWindowAttribute(IntPtr hwnd, int dwAttribute, out RECT pvAttribute, int cbAttribute);

        /// <summary>
        /// Moves, resizes or reorders a window. Flags in uFlags can tell it to ignore the position,
        /// size or z-order arguments.
        /// </summary>
        [DllImport("user32.dll")]
        static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Gives the window's rectangle in screen coordinates, including its frame.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hwnd, out RECT lpRect);

        /// <summary>
        /// WINDOWPLACEMENT's length field must be set to the structure size before the call. Its
        /// positions use workspace coordinates, which differ from screen coordinates when a taskbar
        /// sits at the top or left.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        /// <summary>
        /// Reads the normal, minimised and maximised placement, so the restored position is
        /// available even while the window is maximised.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);
    }
}
