using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Reports.Builder
{
    /// <summary>
    /// Defines a report
    /// </summary>
    public class ReportDefinition
    {
        /// <summary>
        /// Initialise report
        /// </summary>
        /// <param name="name">Report name</param>
        /// <param name="tabItemType">Report tab</param>
        /// <param name="printAllOption">Relevant output</param>
        public ReportDefinition(string name, Type tabItemType, enumSIPrintAllOption printAllOption)
        {
            Name = name;
            TabItemType = tabItemType;
            PrintAllOption = printAllOption;
            // Every new definition applies to all site types; callers clear the flags for types it
            // does not suit.
            ValidForSignals = true;
            ValidForSignControlled = true;
            ValidForRoundabout = true;
            ValidForMeteringRoundabout = true;
            ValidForAWSC = true;
        }

        /// <summary>
        /// Initialise report
        /// </summary>
        /// <param name="name">Report name</param>
        /// <param name="tabItemType">Report tab</param>
        /// <param name="printAllOption">Relevant output</param>
        /// <param name="movementDisplayOptions">Movement display options</param>
        public ReportDefinition(string name, Type tabItemType, enumSIPrintAllOption printAllOption, Options_MovementDisplay movementDisplayOptions) : this(name, tabItemType, printAllOption)
        {
            MovementDisplayOptions = movementDisplayOptions;
        }

        /// <summary>
        /// Initialise report
        /// </summary>
        /// <param name="name">Report name</param>
        /// <param name="tabItemType">Report tab</param>
        /// <param name="printAllOption">Relevant output</param>
        /// <param name="approachDisplayOptions">Approach display options</param>
        public ReportDefinition(string name, Type tabItemType, enumSIPrintAllOption printAllOption, Options_ApproachDisplay approachDisplayOptions) : this(name, tabItemType, printAllOption)
        {
            ApproachDisplayOptions = approachDisplayOptions;
        }

        /// <summary>
        /// Initialise report
        /// </summary>
        /// <param name="name">Report name</param>
        /// <param name="tabItemType">Report tab</param>
        /// <param name="printAllOption">Relevant output</param>
        /// <param name="laneDisplayOptions">Lane display options</param>
        public ReportDefinition(string name, Type tabItemType, enumSIPrintAllOption printAllOption, Options_LaneDisplay laneDisplayOptions) : this(name, tabItemType, printAllOption)
        {
            LaneDisplayOptions = laneDisplayOptions;
        }

        /// <summary>
        /// The name of the report
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Type of tab item
        /// </summary>
        public Type TabItemType { get; private set; }

        /// <summary>
        /// Whether the report is for sites, networks, routes, etc
        /// </summary>
        public enumSIPrintAllOption PrintAllOption { get; private set; }

        /// <summary>
        /// Options for movement report
        /// </summary>
        public Options_MovementDisplay MovementDisplayOptions { get; private set; }

        /// <summary>
        /// Options for approach report
        /// </summary>
        public Options_ApproachDisplay ApproachDisplayOptions { get; private set; }

        /// <summary>
        /// Options for lane report
        /// </summary>
        public Options_LaneDisplay LaneDisplayOptions { get; private set; }

        /// <summary>
        /// Whether report applies to signalised sites
        /// </summary>
        public bool ValidForSignals { get; set; }

        /// <summary>
        /// Whether report applies to sign controlled sites
        /// </summary>
        public bool ValidForSignControlled { get; set; }

        /// <summary>
        /// Whether report applies to roundabout sites
        /// </summary>
        public bool ValidForRoundabout { get; set; }

        /// <summary>
        /// Whether report applies to metering roundabout sites
        /// </summary>
        public bool ValidForMeteringRoundabout { get; set; }

        /// <summary>
        /// Whether report applies to AWSC sites
        /// </summary>
        public bool ValidForAWSC { get; set; }

        /// <summary>
        /// Whether report requires display above background colour
        /// </summary>
        public bool RequiresDisplayForBackgroundUse { get; set; }

        /// <summary>
        /// Whether or not this report will be listed
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // Approach options take precedence, then movement, then lane, matching the order
                // used when the tab is created. A definition with no display options is always
                // listed.
                if (ApproachDisplayOptions != null) return ApproachDisplayOptions.Visible;
                if (MovementDisplayOptions != null) return MovementDisplayOptions.Visible;
                if (LaneDisplayOptions != null)
                {
                    // Network and route lane reports are always listed, whatever the lane
                    // visibility setting.
                    switch (PrintAllOption)
                    {
                        case enumSIPrintAllOption.Networks:
                        case enumSIPrintAllOption.Routes:
                            return true;
                    }
                    return LaneDisplayOptions.Visible;
                }
                return true;
            }
        }

        /// <summary>
        /// Create a tab item
        /// </summary>
        /// <param name="item">Site/network to create tab for</param>
        /// <param name="debug">Whether to debug</param>
        /// <param name="keepOpen">Whether to keep open</param>
        /// <param name="isForCCG">Whether for a signal CCG</param>
        /// <returns>New tab item</returns>
        public TabItemBase CreateTabItem(object item, bool debug = false, bool keepOpen = false, bool isForCCG = false)
        {
            // itemType is assigned on every path that reaches the checks below; unknown item types
            // return null straight away.
            enumSIPrintAllOption itemType;
            Site site = null;
            Network network;
            NetworkSite networkSite;
            NetworkSite networkSiteForCCG;
            Route route;

            // Work out what kind of item this is
            if (item is Site)
            {
                itemType = enumSIPrintAllOption.Sites;
                site = (Site) item;
            }
            else if (item is Network)
            {
                itemType = enumSIPrintAllOption.Networks;
            }
            else if (item is NetworkSite)
            {
                // CCG is chosen only when the caller asks for it and the network site has a
                // NetworkCCG; otherwise the item is treated as an ordinary network site. The
                // single & evaluates both operands, which are side-effect-free property reads
                // here.
                if ((((NetworkSite) item).NetworkCCG != null) & isForCCG)
                {
                    itemType = enumSIPrintAllOption.CCG;
                }
                else
                {
                    itemType = enumSIPrintAllOption.NetworkSites;
                }
                // Both CCG and NetworkSites items carry a site, so the site-type checks below
                // apply to them as well.
                site = ((NetworkSite) item).Site;
            }
            else if (item is Route)
            {
                itemType = enumSIPrintAllOption.Routes;
            }
            else
            {
                // Objects that are not a site, network, network site or route get no tab.
                return null;
            }

            // Check the report applies to this type of site
            if (site != null)
            {
                // Each site-type flag is checked on its own, so a site matching several kinds is
                // rejected if any matching flag is false.
                if (ValidForSignals == false && site.IsSignals) return null;
                if (ValidForSignControlled == false && site.IsSignControlled) return null;
                if (ValidForRoundabout == false && site.IsRoundaboutVariant) return null;
                if (ValidForMeteringRoundabout == false && site.IsRoundaboutMetered) return null;
                if (ValidForAWSC == false && site.IsAWS) return null;
            }

            // Only output-based tabs need results; other tab types are built even for items with
            // no output. CCG items are not checked here.
            if (typeof(IOutputBasedTabItem).IsAssignableFrom(TabItemType))
            {
                // Check there is output to report
                switch (itemType)
                {
                    case enumSIPrintAllOption.Sites:
                        if (((Site) item).HasOutputset == false) return null;
                        break;
                    case enumSIPrintAllOption.Networks:
                        if (!((Network) item).HasNetworkOutput) return null;
                        break;
                    case enumSIPrintAllOption.NetworkSites:
                        if (((NetworkSite) item).SiteOutputset == null) return null;
                        break;
                    case enumSIPrintAllOption.Routes:
                        if (((Route) item).HasRouteOutput == false) return null;
                        break;
                }
            }

            // Create the tab
            var tabItem = (TabItemBase) Activator.CreateInstance(TabItemType);

            // Movement-class tabs always start at Movement_class.All.
            if (tabItem is IMovementClassBasedTabItem)
            {
                ((IMovementClassBasedTabItem) tabItem).MovementClass = Movement_class.All;
            }

            // The display options chosen here follow the same precedence as IsVisible, and each
            // source supplies its own tab name (approach, movement or lane). With no options set,
            // the tab keeps its default name.
            if (tabItem is IMovementDisplayTabItem)
            {
                if (ApproachDisplayOptions != null)
                {
                    ((IMovementDisplayTabItem) tabItem).MovementDisplayInfo = ApproachDisplayOptions.ResMovDisplay;
                    tabItem.TabName = ApproachDisplayOptions.ResMovDisplay.Name_Approach;
                }
                else if (MovementDisplayOptions != null)
                {
                    ((IMovementDisplayTabItem) tabItem).MovementDisplayInfo = MovementDisplayOptions.ResMovDisplay;
                    tabItem.TabName = MovementDisplayOptions.ResMovDisplay.Name;
                }
                else if (LaneDisplayOptions != null)
                {
                    ((IMovementDisplayTabItem) tabItem).MovementDisplayInfo = LaneDisplayOptions.ResMovDisplay;
                    tabItem.TabName = LaneDisplayOptions.ResMovDisplay.Name_Lane;
                }
            }

            // The viewer's Tag holds the title "<item name> - <tab name>"; network-site and CCG
            // titles carry "(N)", e.g. a network site "A" with tab "Lanes" gives "A (N) - Lanes".
            var docviewer = tabItem.DocumentViewer;

            // Apply relevant settings
            switch (itemType)
            {
                case enumSIPrintAllOption.Sites:
                    ((SiteBasedTabItem) tabItem).Site = site;
                    // For a Site item, TabItemType is cast to SiteBasedTabItem, so a definition
                    // used for sites needs a tab type of that kind.
                    docviewer.Tag = site.Name + @" - " + tabItem.TabName;
                    break;
                case enumSIPrintAllOption.Networks:
                    network = (Network) item;
                    ((NetworkBasedTabItem) tabItem).Network = network;
                    docviewer.Tag = network.Name + @" - " + tabItem.TabName;
                    break;
                case enumSIPrintAllOption.NetworkSites:
                    networkSite = (NetworkSite) item;
                    // A network-site tab is given the network site when it is output-based on it,
                    // and falls back to the underlying site when it is site-based.
                    if (tabItem is NetworkSiteOutputBasedTabItem)
                    {
                        ((NetworkSiteOutputBasedTabItem) tabItem).NetworkSite = networkSite;
                    }
                    else if (tabItem is SiteBasedTabItem)
                    {
                        ((SiteBasedTabItem) tabItem).Site = networkSite.Site;
                    }
                    docviewer.Tag = networkSite.Name + @" (N) - " + tabItem.TabName;
                    break;
                case enumSIPrintAllOption.Routes:
                    route = (Route) item;
                    ((RouteBasedTabItem) tabItem).Route = route;
                    docviewer.Tag = route.Name + @" - " + tabItem.TabName;
                    break;
                case enumSIPrintAllOption.CCG:
                    networkSiteForCCG = (NetworkSite) item;
                    // Only NetworkCCG-based tabs receive the CCG and its network; the title still
                    // uses the CCG name, which is non-null because CCG was only chosen when
                    // NetworkCCG was set.
                    if (tabItem is NetworkCCGBasedTabItem)
                    {
                        ((NetworkCCGBasedTabItem) tabItem).NetworkCCG = networkSiteForCCG.NetworkCCG;
                        ((NetworkCCGBasedTabItem) tabItem).Network = networkSiteForCCG.Network;
                    }
                    docviewer.Tag = networkSiteForCCG.NetworkCCG.Name + @" (N) - " + tabItem.TabName;
                    break;
            }

            // The fixed 1920 width gives the report layout a known width, since the hidden host
            // window is zero-sized.
            var tabControl = new TabControl {ItemsSource = new[] {tabItem}, Width = 1920};

            // In debug mode the tab is shown in a visible modal window for inspection, and the
            // margin calculation is not run.
            if (debug)
            {
                new Window {Content = tabControl}.ShowDialog();
            }
            else
            {
                // A zero-size, borderless window kept out of the taskbar and not activated lays
                // out the tab without the user seeing it or losing focus.
                var dummywindow = new Window
                {
                    Content = tabControl,
                    Width = 0,
                    Height = 0,
                    WindowStyle = WindowStyle.None,
                    ShowInTaskbar = false,
                    ShowActivated = false,
                    ResizeMode = ResizeMode.NoResize
                };

                if (keepOpen)
                {
                    // The Loaded handler runs the reserved-margin calculation once the visual tree
                    // exists; the window is left open so the document viewer stays live for the
                    // caller.
                    dummywindow.Loaded += (s, e) => { ((TabControl) ((Window) s).Content).ItemsSource.Cast<TabItemBase>().Single().DocumentViewer.CalculatePrintPageReservedMargin(); /* Require this to make the calc */ };

                    // Show the window (will never be visible!)
                    dummywindow.Show();

                    // Wait for the tab item to finish loading
                    while (dummywindow.IsLoaded == false)
                    {
                        Thread.Sleep(50); // To ensure cpu is not swamped at this point
                    }
                }
                else
                {
                    dummywindow.Loaded += (s, e) =>
                    {
                        ((TabControl) ((Window) s).Content).ItemsSource.Cast<TabItemBase>().Single().DocumentViewer.CalculatePrintPageReservedMargin();
                        ((Window) s).Close();
                    };

                    // ShowDialog blocks until the Loaded handler closes the window, so the margin
                    // calculation is always done before the binding below is set and the tab
                    // returned.
                    dummywindow.ShowDialog();
                }
            }

            // The binding is made after layout, so the report's project file name follows the main
            // window's ProjectFileName.
            tabItem.projectFileNameBindableRun.SetBinding(UI.Classes.BindableRun.BoundTextProperty, new System.Windows.Data.Binding("ProjectFileName") {Source = Application.Current.MainWindow});

            return tabItem;
        }
    }
}
