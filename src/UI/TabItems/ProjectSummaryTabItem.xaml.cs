/*
 * Builds and refreshes a project summary report inside a project-based tab. ProjectPropertyChanged
 * is the main entry: it rebuilds the report through CreateReport and keeps one subscription to the
 * run-options change event. The three inclusion flags also route their changes into
 * ProjectPropertyChanged. The four output-changed handlers run CreateReport on the UI thread
 * through the Dispatcher and discard any exception it throws. Dispose clears the four report
 * collections and detaches the mouse handler that the constructor attached.
 */
#region Using directives

using System;
using System.Collections;
using System.Windows;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Threading;
using CommandBinding = System.Windows.Input.CommandBinding;

#endregion

namespace AlroVex.SI.UI.TabItems
{
    public partial class ProjectSummaryTabItem : ProjectBasedTabItem
    {
        #region Constructors

        public ProjectSummaryTabItem()
        {

            // Holds one sort state per report table, keyed by table name. All eight keys, the
            // plain and "Annual" forms of Site, Route, Network and NetworkSite, start with
            // sortingField -2 and ascending order.
            sortingSettings = new Dictionary<string, SortingSetting>()
            { 
                { "Site", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "SiteAnnual", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "Route", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "RouteAnnual", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "Network", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "NetworkAnnual", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "NetworkSite", new SortingSetting() { sortingField = -2, isAscending = true } },
                { "NetworkSiteAnnual", new SortingSetting() { sortingField = -2, isAscending = true } },
            };

            // The currency symbol is read once, here, from the settings when the tab is built.
            _currentCostUnits = Settings.Default.CURRENCY_SYMBOL;

            // InitializeComponent creates the XAML-named elements, so it has to run before the
            // document field is used on the next lines.
            InitializeComponent();
            UseLayoutRounding    = true;
            SnapsToDevicePixels  = true;
            // Dispose removes this handler, so the constructor and Dispose must keep attaching and
            // detaching it as a pair.
            document.MouseDown  += Document_MouseButtonDown;


        }

        #endregion

        #region Event handlers

        /// <summary>
        /// ProjectPropertyChanged attaches this handler only while Project is non-null, so a change
        /// to the run options rebuilds the report only for a loaded project.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// The default is 0, and every change is forwarded to ProjectSummaryOptionPropertyChanged
        /// on the owning instance.
        /// </summary>
        public static readonly DependencyProperty ProjectSummaryOptionProperty = DependencyProperty.Register(nameof(ProjectSummaryOption), typeof(int), typeof(ProjectSummaryTabItem), new PropertyMetadata(0, (d, e) => ((ProjectSummaryTabItem)d).ProjectSummaryOptionPropertyChanged(e)));

        public int ProjectSummaryOption
        {
            get { return (int)GetValue(ProjectSummaryOptionProperty); }
            set { SetValue(ProjectSummaryOptionProperty, value); }
        }

        /// <summary>
        /// The default is false. The callback passes this flag's own change args into
        /// ProjectPropertyChanged, so toggling the flag rebuilds the report whenever a project is
        /// set.
        /// </summary>
        public static readonly DependencyProperty IncludeHourlyValuesProperty = DependencyProperty.Register(nameof(IncludeHourlyValues), typeof(bool), typeof(ProjectSummaryTabItem), new PropertyMetadata(false, (d, e) => ((ProjectSummaryTabItem)d).ProjectPropertyChanged(e)));

        public bool IncludeHourlyValues
        {
            get { return (bool)GetValue(IncludeHourlyValuesProperty); }
            set { SetValue(IncludeHourlyValuesProperty, value); }
        }

        public static readonly DependencyProperty IncludeAnnualValuesProperty = DependencyProperty.Register(nameof(IncludeAnnualValues), typeof(bool), typeof(ProjectSummaryTabItem), new PropertyMetadata(false, (d, e) => ((ProjectSummaryTabItem)d).ProjectPropertyChanged(e)));

        public bool IncludeAnnualValues
        {
            get { return (bool)GetValue(IncludeAnnualValuesProperty); }
            set { SetValue(IncludeAnnualValuesProperty, value); }
        }

        public static readonly DependencyProperty IncludeAnnualCategoryTotalsProperty = DependencyProperty.Register(nameof(IncludeAnnualCategoryTotals), typeof(bool), typeof(ProjectSummaryTabItem), new PropertyMetadata(false, (d, e) => ((ProjectSummaryTabItem)d).ProjectPropertyChanged(e)));

        public bool IncludeAnnualCategoryTotals
        {
            get { return (bool)GetValue(IncludeAnnualCategoryTotalsProperty); }
            set { SetValue(IncludeAnnualCategoryTotalsProperty, value); }
        }

        /// <summary>
        /// Collection of 'Site's used to create the report. 
        /// </summary>
        public static readonly DependencyProperty SitesProperty;

        public IEnumerable<Site> Sites
        {
            get { return (IEnumerable<Site>)GetValue(SitesProperty); }
            set { SetValue(SitesProperty, value); }
        }

        /// <summary>
        /// Collection of 'Network's used to create the report. 
        /// </summary>
        public static readonly DependencyProperty NetworksProperty;

        public IEnumerable<SI.Data.Network> Networks
        {
            get { return (IEnumerable<SI.Data.Network>)GetValue(NetworksProperty); }
            set { SetValue(NetworksProperty, value); }
        }

        /// <summary>
        /// Collection of 'Route's used to create the report. 
        /// </summary>
        public static readonly DependencyProperty RoutesProperty;

        public IEnumerable<SI.Data.Route> Routes
        {
            get { return (IEnumerable<SI.Data.Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        /// <summary>
        /// Collection of 'NetworkSite's used to create the report. 
        /// </summary>
        public static readonly DependencyProperty NetworkSitesProperty;

        public IEnumerable<NetworkSite> NetworkSites
        {
            get { return (IEnumerable<NetworkSite>)GetValue(NetworkSitesProperty); }
            set { SetValue(NetworkSitesProperty, value); }
        }

      
        /// <summary>
        /// The command is static, so every instance of this tab shares the same command object.
        /// </summary>
        public static RoutedCommand SortTableCommand = new RoutedCommand();
        private enumSIUnits _currentUnits;

        private Dictionary<string, SortingSetting> sortingSettings;
        private string _currentCostUnits;


        /// <summary>
        /// This is the Windows natural-order string comparison. It returns a negative, zero or
        /// positive value and compares runs of digits as numbers, so "Site2" sorts before "Site10".
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, EntryPoint = "StrCmpLogicalW")]
        public static extern int StrCmpLogicalW(string x, string y);

        /// <summary>
        /// Create new report when sites are changed
        /// </summary>

        private void ProjectSummary_SiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke is synchronous, so the thread that raised the event waits
                // until the report is rebuilt on the UI thread. Any exception from CreateReport
                // comes back through Invoke and is dropped by the empty catch.
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate { CreateReport(); });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Create new report when networks are changed
        /// </summary>

        private void ProjectSummary_NetworkOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate { CreateReport(); });
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Create new report when networkSites are changed
        /// </summary>

        private void ProjectSummary_NetworkSiteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate { CreateReport(); });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Create new report when routes are changed
        /// </summary>

        private void ProjectSummary_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, (Action)delegate { CreateReport(); });
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The base class is disposed first. The report collections are then cleared through their
        /// dependency properties, and the mouse handler from the constructor is detached.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            Sites = null;
            Networks = null;
            Routes = null;
            NetworkSites = null;
            document.MouseDown -= Document_MouseButtonDown;
        }


        /// <summary>
        /// Event handler: Handles changes made to 'Project' property.
        /// </summary>
        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class handles the change first, and only then is the report refreshed.
            base.ProjectPropertyChanged(args);

            // When this method is called for a flag change, OldValue holds that flag's old bool
            // value, which is boxed and never null, so the handler is always detached in that
            // case. When Project itself changes, the handler is detached only if a previous
            // project existed. Detaching before the re-attach below keeps the handler attached at
            // most once.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
            }

            // When Project becomes null, the method returns here with the handler already
            // detached, so changes to the run options no longer rebuild the report.
            if (Project == null)
            {
                return;
            }

            CreateReport();
            UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
        }

        private void ProjectSummaryOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
        }

        #endregion
    }
}
