/*
 * Builds the main window and holds its state: the constructor prepares the tab controls, the
 * background file engine, the SIP importer and the processing engine, and hooks each one's events
 * to handlers on this window. Choosing a ribbon tab sets the active tab group, and that group
 * picks which project tree view is active. A dictionary keyed by group remembers the last ordinary
 * tab chosen in each group, so choosing a header-only tab moves the selection on to that tab. When
 * the model signature changes, six template collection views are refreshed. Most properties wrap
 * dependency properties, and two expose the engines built here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Markup;

using System.Windows.Data;

using AlroVex.SI.Convert.SIP;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ProjectPanes;
using AlroVex.SI.UI.Ribbon;
using AlroVex.SI.UI.TabItems;




using TabItem = System.Windows.Controls.TabItem;
using SIProjectDB = AlroVex.SI.Data.SIProjectDB;
using Xceed.Wpf.Toolkit;
using WindowsI = System.Windows.Input;
using ProjectDB = AlroVex.SI.Data.SIProjectDB;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Main Window Interaction Code
    /// </summary>
    public partial class MainWindow : Window
    {

        #region Constructors and Destructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MainWindow" /> class.
        /// </summary>
        public MainWindow()
        {
            // The window starts out treating its project as new.
            _isNewProject = true;
            // SelectedRibbonTabChanged reads and writes this dictionary, so it has to exist before
            // any ribbon selection is handled.
            _ActiveRibbonTabGroupTab = new Dictionary<enumRibbonTabGroups, BaseSIRibbonTab>();

            InitializeComponent();
            // The handler is only attached here and runs later, once the native window handle has
            // been created.
            SourceInitialized += FixMaximize_RibbonWindow_SourceInitialized;

            // This runs after InitializeComponent because the tab controls it prepares are defined
            // in the markup. It reads the window it is in, so that is given first.
            TabControlManager.MainWindow = this;
            TabControlManager.InitialiseTabControls();

            // Each engine's handlers are attached right after the engine is created, so no
            // started, progress, error or completed event can be raised before the window is
            // listening.
            _backgroundEngine = new BackgroundProjectFileOperationEngine();
            _backgroundEngine.OperationStarted += _backgroundEngine_OperationStarted;
            _backgroundEngine.OperationCompleted += _backgroundEngine_OperationCompleted;

            _sipImporter = new SIPImporter();
            _sipImporter.ConversionError += _sipImporter_ConversionError;
            _sipImporter.ConversionComplete += _sipImporter_ConversionComplete;
            _sipImporter.ConversionProgress += _sipImporter_ConversionProgress;

            _processingEngine = new ProcessingEngine();

            _processingEngine.ProcessingEngineStarted += _processingEngine_ProcessingStarted;
            _processingEngine.ProcessingError += _processingEngine_ProcessingError;
            _processingEngine.ProcessingEngineComplete += _processingEngine_ProcessingComplete;
            _processingEngine.ProcessingEngineProgress += _processingEngine_ProcessingProgress;

            // ResourceContext has only a getter, so this call is what gives it its value.
            this.SetValue(MainWindow.ResourceContextProperty, SIResourceManager.Context);
            
            
            
            // This is a static event, so it keeps a reference to this window for as long as the
            // handler stays attached.
            AlroVex.SI.UI.Classes.UserSettingsManager.ModelSignatureChanged += UserSettingsManagerNew_ModelSignatureChanged;

            // Each window gets its own TabItemsManager, stored in a dependency property so markup
            // can bind to it.
            this.SetValue(TabItemsManagerProperty, new TabItemsManager());

            // The named panes from the markup are copied into dependency properties so bindings
            // and other code can reach them through the window's properties.
            SiteProjectPane = this.siteProjectPane;
            NetworkProjectPane = this.networkProjectPane;
            VolumeStoreProjectPane = this.volumeStoreProjectPane;

            //Register MainWindow command Bindings here
            CommandManager.RegisterClassCommandBinding(typeof(MainWindow), new CommandBinding(AssignInputDialogsCommand, commandAssignInputDialogs_Executed, commandAssignInputDialogs_CanExecute));

            // These bindings are registered on MimeviaMapsWindow and not on MainWindow, so they
            // apply to every instance of that window type. They are class bindings, which means
            // registering them again each time a MainWindow is built adds them more than once.
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(SiteContextMenusCommand, commandSiteContextMenus_Executed, commandSiteContextMenus_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(SiteInputDialogsCommand, commandSiteInputDialogs_Executed, commandSiteInputDialogs_CanExecute));
            CommandManager.RegisterClassCommandBinding(typeof(MimeviaMapsWindow), new CommandBinding(NetworkInputDialogsCommand, commandNetworkInputDialogs_Executed, commandNetworkInputDialogs_CanExecute));
        }
        /// <summary>
        /// Takes e but ignores it and reads the current ActiveRibbonTabGroup instead. Network,
        /// Assign and Route share the network tree. Any other group leaves ActiveTreeView
        /// unchanged.
        /// </summary>
        private void ActiveRibbonTabGroupChanged(DependencyPropertyChangedEventArgs e)
        {
            switch (this.ActiveRibbonTabGroup)
            {
                case enumRibbonTabGroups.VolumeStore:
                    this.ActiveTreeView = enumTreeViews.VolumeStore;
                    break;
                case enumRibbonTabGroups.Site:
                    this.ActiveTreeView = enumTreeViews.Site;
                    break;
                case enumRibbonTabGroups.Network:
                case enumRibbonTabGroups.Assign:
                case enumRibbonTabGroups.Route:
                    this.ActiveTreeView = enumTreeViews.Network;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any change of model signature leads to a refresh of the repository template views.
        /// </summary>
        private void UserSettingsManagerNew_ModelSignatureChanged(object sender, EventArgs e)
        {
            RefreshTemplateCollectionViewSources();
        }

        /// <summary>
        /// Refresh re-runs each view's filtering and sorting over its source, so the lists shown
        /// follow the current model signature.
        /// </summary>
        public void RefreshTemplateCollectionViewSources()
        {

            // When no model signature is set, nothing is refreshed and the views keep their last
            // contents.
            if (AlroVex.SI.UI.Classes.UserSettingsManager.UserOptions.Model_signature != null)
            {
                    (FindResource("cvsRepositorySitesSignals") as CollectionViewSource).View.Refresh();
                    (FindResource("cvsRepositorySitesRoundabout") as CollectionViewSource).View.Refresh();
                    (FindResource("cvsRepositorySitesSignControl") as CollectionViewSource).View.Refresh();
                    (FindResource("cvsRepositorySitesMerging") as CollectionViewSource).View.Refresh();
                    (FindResource("cvsRepositorySitesFreeway") as CollectionViewSource).View.Refresh();
                    (FindResource("cvsRepositorySitesPedestrians") as CollectionViewSource).View.Refresh();
            }
        }
        /// <summary>
        /// Example: the user is on an ordinary Site tab and clicks a header-only Network tab. The
        /// previous group becomes Site and the active group becomes Network. If no Network tab is
        /// remembered yet, the first ordinary Network tab in the ribbon is looked up, stored and
        /// then selected. Selecting it runs this method again with an ordinary tab, which stores it
        /// as the remembered Network tab.
        /// </summary>
        private void SelectedRibbonTabChanged(DependencyPropertyChangedEventArgs e)
        {
            var newSelection = e.NewValue as BaseSIRibbonTab;
            // A null value, or one that is not a BaseSIRibbonTab, changes nothing.
            if (newSelection == null)
                return;

            // The previous group is recorded only when the group actually changes, so moving
            // between tabs of the same group keeps it.
            if (newSelection.RibbonTabGroup != this.ActiveRibbonTabGroup)
            {
                this._previousRibbonTabGroup = this.ActiveRibbonTabGroup;
                this.ActiveRibbonTabGroup = newSelection.RibbonTabGroup;
            }

            if (newSelection.IsTabGroupHeaderOnly)
            {
                BaseSIRibbonTab groupTab;
                if (_ActiveRibbonTabGroupTab.ContainsKey(ActiveRibbonTabGroup))
                    groupTab = _ActiveRibbonTabGroupTab[ActiveRibbonTabGroup];
                else
                {
                    // Items are searched in ribbon order, and the first ordinary tab of the active
                    // group wins. Header-only tabs are skipped so the redirect cannot land on
                    // another header.
                    groupTab = this.ribbonMain.Items.OfType<BaseSIRibbonTab>().FirstOrDefault(tab => { if (tab.IsTabGroupHeaderOnly)
                                                                                                        return false;
                                                                                                    return tab.RibbonTabGroup == this.ActiveRibbonTabGroup;  
                                                                                                    });
                    // The result is stored even when it is null, so a group with no ordinary tab
                    // is not searched again later.
                    _ActiveRibbonTabGroupTab.Add(ActiveRibbonTabGroup, groupTab);
                }

                if (groupTab != null)
                {
                    // The remembered tab is selected through the dispatcher, after the current
                    // selection change has finished.
                    this.Dispatcher.BeginInvoke(new Action(() => this.SelectedRibbonTab = groupTab));
                }
            }
            else if (_ActiveRibbonTabGroupTab.ContainsKey(ActiveRibbonTabGroup))
            {
                // Only ordinary tabs are remembered. A header-only tab never replaces the stored
                // entry.
                _ActiveRibbonTabGroupTab[ActiveRibbonTabGroup] = newSelection;
            }
            else
            {
                _ActiveRibbonTabGroupTab.Add(ActiveRibbonTabGroup, newSelection);
            }

            // Only these two tab types set the assign volume mode: the site tab turns it off and
            // the assign tab turns it on. Any other tab leaves the setting as it was.
            if (newSelection is VolumeStoreSiteRibbonTab)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode = false;
            }
            else if (newSelection is VolumeStoreAssignRibbonTab)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.UserSetting.Option.Is_Assign_Volume_Mode = true;
            }
        }

        private void Instance_LicensingError(object sender,RoutedEventArgs e)
        {

        }

        private void Instance_LicensingMessage(object sender, RoutedEventArgs e)
        {

        }

        #endregion
        /// <summary>
        /// Gets or sets the project context.
        /// </summary>
        public SIProjectDB ProjectContext
        {
            // Stored in a dependency property, so bindings on ProjectContextProperty see each new
            // value that is set.
            get { return (SIProjectDB)this.GetValue(MainWindow.ProjectContextProperty); }
            set { this.SetValue(MainWindow.ProjectContextProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is project open.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is project open; otherwise, <c>false</c>.
        /// </value>
        public bool IsProjectOpen
        {
            // Read-only from outside; the cast assumes the dependency property always holds a
            // bool.
            get { return (bool)this.GetValue(IsProjectOpenProperty); }
        }

        /// <summary>
        /// Gets the resource context.
        /// </summary>
        public SIResourcesDB ResourceContext
        {
            get { return (SIResourcesDB)this.GetValue(MainWindow.ResourceContextProperty); }
        }

        /// <summary>
        /// Gets the project.
        /// </summary>
        public Project Project
        {
            // Read-only here, like ResourceContext and IsProjectOpen.
            get { return (Project)this.GetValue(MainWindow.ProjectProperty); }
        }

        /// <summary>
        /// The site 
        /// project pane property
        /// </summary>
        public SiteProjectPane SiteProjectPane
        {
            get { return (SiteProjectPane)GetValue(SiteProjectPaneProperty); }
            set { SetValue(SiteProjectPaneProperty, value); }
        }

        /// <summary>
        /// The network 
        /// project pane property
        /// </summary>
        public NetworkProjectPane NetworkProjectPane
        {
            get { return (NetworkProjectPane)GetValue(NetworkProjectPaneProperty); }
            set { SetValue(NetworkProjectPaneProperty, value); }
        }

        /// <summary>
        /// The VolumeStore
        /// project pane property
        /// </summary>
        public VolumeStoreProjectPane VolumeStoreProjectPane
        {
            get { return (VolumeStoreProjectPane)GetValue(VolumeStoreProjectPaneProperty); }
            set { SetValue(VolumeStoreProjectPaneProperty, value); }
        }

        /// <summary>
        /// The current input report tab item property
        /// </summary>
        public InputReportTabItem CurrentInputReportTabItem
        {
            get { return (InputReportTabItem)GetValue(CurrentInputReportTabItemProperty); }
            set { SetValue(CurrentInputReportTabItemProperty, value); }
        }

        /// <summary>
        /// The application status property
        /// </summary>
        public int ApplicationStatus
        {
            // A plain int with no range check here; what each value means is up to the code that
            // reads it.
            get { return (int)GetValue(ApplicationStatusProperty); }
            set { SetValue(ApplicationStatusProperty, value); }
        }

        /// <summary>
        /// The application status text property
        /// </summary>
        public string ApplicationStatusText
        {
            get { return (string)GetValue(ApplicationStatusTextProperty); }
            set { SetValue(ApplicationStatusTextProperty, value); }
        }

        /// <summary>
        /// The application operation progress percentage.
        /// </summary>
        public double ApplicationOperationProgressPercentage
        {
            // Any double is accepted; nothing here keeps the value within 0 to 100.
            get { return (double)GetValue(ApplicationOperationProgressPercentageProperty); }
            set { SetValue(ApplicationOperationProgressPercentageProperty, value); }
        }

        /// <summary>
        /// Gets the processing engine.
        /// </summary>
        public ProcessingEngine ProcessingEngine
        {
            // Set once in the constructor and not replaced in the code shown, so callers all share
            // the same engine for this window.
            get { return _processingEngine; }
        }

        /// <summary>
        /// Gets the background Engine
        /// </summary>
        public BackgroundProjectFileOperationEngine BackgroundEngine
        {
            // Like ProcessingEngine, this engine is created in the constructor and handed out as
            // is.
            get { return _backgroundEngine; }
        }

        /// <summary>
        /// The project file name property
        /// </summary>
        public string ProjectFileName
        {
            get { return (string)GetValue(ProjectFileNameProperty); }
            // The setter is private, so only MainWindow can change the file name, while bindings
            // can still read it.
            private set { SetValue(ProjectFileNameProperty, value); }
        }

        /// <summary>
        /// The active tree view property
        /// </summary>
        public enumTreeViews ActiveTreeView
        {
            get { return (enumTreeViews)GetValue(ActiveTreeViewProperty); }
            // ActiveRibbonTabGroupChanged writes this value when the group maps to a tree, and
            // callers may also set it directly.
            set { SetValue(ActiveTreeViewProperty, value); }
        }

        /// <summary>
        /// The active ribbon tab group property
        /// </summary>
        public enumRibbonTabGroups ActiveRibbonTabGroup
        {
            get { return (enumRibbonTabGroups)GetValue(ActiveRibbonTabGroupProperty); }
            // SelectedRibbonTabChanged sets this only when the chosen tab belongs to a different
            // group than the current one.
            set { SetValue(ActiveRibbonTabGroupProperty, value); }
        }



    }
}
