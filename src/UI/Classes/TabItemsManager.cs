using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.TabItems.Network;
using AlroVex.SI.UI.TreeItems;
using AlroVex.SI.UI.TreeItems.NetworkItems;
using AlroVex.SI.UI.TreeItems.SiteItems;
using AlroVex.SI.UI.Windows;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    ///     Handles construction of TabItems.
    /// </summary>
    public partial class TabItemsManager
    {
        #region Fields

        private Project _project;

        private TabManager _Tabmanager;

        private readonly HashSet<string> propertiesToUpdate;

        #endregion Fields

        /// <summary>
        ///     Constructor
        /// </summary>
        public TabItemsManager()
        {
            // These property names are kept as a fixed set and are not changed after construction.
            propertiesToUpdate = new HashSet<string>
            {
                "Site", "Site2", "Sites", "Network", "Network2", "Networks", "Routes", "Route", "Project"
            };
        }

        /// <summary>
        ///     A reference to the current Project.
        /// </summary>
        public Project Project
        {
            get
            {
                return _project;
            }
            set
            {
                // Assigning the same project again leaves the field unchanged.
                if (_project != value)
                {
                    _project = value;
                }
            }
        }

        /// <summary>
        ///     A reference to the current TabControl.
        /// </summary>
        public TabManager Tabmanager
        {
            get
            {
                // The tab manager is looked up afresh on every access from the main window's
                // selected tab manager, so each call acts on whichever tab group is selected at
                // that moment. The cast assumes the main window is a MainWindow.
                var tabmanager = (Application.Current.MainWindow as MainWindow).TabControlManager.SelectedTabManager;
                _Tabmanager = tabmanager;
                return tabmanager;
            }
        }

        #region Methods

        /// <summary>
        ///     Add a TabItem.
        /// </summary>
        /// <param name="tabItem">The TabItem to be added.</param>
        /// <param name="tabGroup">The TabGroup to which this TabItem will be added.</param>
        public void Add(TabItemBase tabItem, TabGroup tabGroup)
        {
            Tabmanager.AddTab(tabItem, tabGroup);
            Tabmanager.Activate(tabItem);
            // Invoking an empty action at Input priority blocks until the dispatcher has drained
            // work queued at higher priorities, such as layout and render, so the new tab is laid
            // out and visible before the caller continues.
            Tabmanager.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Input, null);
        }

        /// <summary>
        ///     Add a TabItem.
        /// </summary>
        /// <param name="tabItem">The TabItem to be added.</param>
        public void Add(TabItemBase tabItem)
        {
            Tabmanager.AddTab(tabItem);
            Tabmanager.Activate(tabItem);
            Tabmanager.Dispatcher.Invoke(new Action(() => { }), DispatcherPriority.Input, null);
        }

        public void Show(TabItemBase tabItem)
        {
            Tabmanager.Activate(tabItem);
        }


        /// <summary>
        ///     Show an already created Tab, specific to a TreeItem. If not created, create it.
        /// </summary>
        /// <param name="treeItem">The specific TreeItem.</param>
        public void ShowOrCreate(TreeItemBase treeItem)
        {
            // Tree items that cannot create a tab are ignored without opening anything.
            if (!(treeItem is ITreeItemTabBase treeItemSpecial))
            {
                return;
            }

            TabItemBase tab = null;
            if (treeItem is TreeItemSiteBase)
            {
                var site = (treeItem as TreeItemSiteBase).Site;
                tab = Tabmanager
                    .TryGetTabs<SiteBasedTabItem>(_ => _ is SiteBasedTabItem && _.Site == site)
                    .SingleOrDefault();
            }
            else if (treeItem is TreeItemNetworkBase)
            {
                var network = (treeItem as TreeItemNetworkBase).Network;
                tab = Tabmanager
                    .TryGetTabs<NetworkBasedTabItem>(_ => network != null && _ is NetworkBasedTabItem tabItem_ && tabItem_.Network == network)
                    .SingleOrDefault();
            }

            if (tab != null)
            {
                Show(tab);
                return;
            }

            // The tab's model object is set from the tree item after creation, so CreateTabItem
            // does not need to set it.
            tab = treeItemSpecial.CreateTabItem();
            tab.TreeItem = treeItem;

            if (tab is SiteBasedTabItem siteTab)
            {
                // The cast holds only if a tree item that creates a SiteBasedTabItem is a
                // TreeItemSiteBase. Otherwise it throws InvalidCastException.
                siteTab.Site = ((TreeItemSiteBase)treeItem).Site;
            }
            else if (tab is NetworkBasedTabItem networkTab)
            {
                networkTab.Network = ((TreeItemNetworkBase)treeItem).Network;
            }

            Add(tab);
        }

        /// <summary>
        /// Show an already created Tab, specific to a TreeItem. If not created, create it.
        /// </summary>
        /// <typeparam name="T"> A type of TabItem, LegBasedTabItem.</typeparam>
        /// <param name="leg">The specific Leg.</param>
        /// <returns>The created or shown Tab.</returns>
        public T ShowOrCreate<T>(Leg leg) where T : LegBasedTabItem, new()
        {
            T tab;
            // The loop body always ends in a break, so it runs exactly once.
            while (true)
            {
                // SingleOrDefault throws if more than one open tab of type T matches the leg, so
                // at most one tab per leg and type may be open.
                tab = Tabmanager.TryGetTabs<T>(_ => _.Leg == leg).SingleOrDefault();
                if (tab != null)
                {
                    Show(tab);
                    break;
                }
                tab = new T { Leg = leg };
                Add(tab);
                break;
            }

            return tab;
        }

        /// <summary>
        ///     Show an already created Tab, specific to a TreeItem. If not created, create it.
        /// </summary>
        /// <typeparam name="T">A type of TabItem, SiteBasedTabItem.</typeparam>
        /// <param name="site">The specific Site.</param>
        public T ShowOrCreate<T>(Site site, TabGroup tabGroup = null)
            where T : SiteBasedTabItem, new()
        {
            // Reuses an open tab of the same type for this site regardless of the tab group it is
            // in. The group only applies when a new tab is created.
            T tab = Tabmanager.TryGetTabs<T>(_ => _.Site == site).SingleOrDefault();
            if (tab != null)
            {
                Show(tab);
                return tab;
            }
            if (tabGroup != null)
            {
                tab = new T { Site = site };
                Add(tab, tabGroup);
                return tab;
            }
            tab = new T { Site = site };
            Add(tab);
            return tab;
        }

        public T ShowOrCreate<T>(Site site, params object[] ctorArgs)
            where T : SiteBasedTabItem
        {
            var tab = Tabmanager.TryGetTabs<T>(_ => _.Site == site).SingleOrDefault();
            if (tab != null)
            {
                Show(tab);
                return tab;
            }
            else
            {
                // ctorArgs must match a public constructor of T in count and type, or
                // CreateInstance throws. Site is set after construction, so the constructor cannot
                // rely on it.
                tab = (T)System.Activator.CreateInstance(typeof(T), ctorArgs);
                tab.Site = site;
                Add(tab);
            }
            return tab;
        }



        /// <summary>
        ///     Show an already created Tab, specific to a TreeItem. If not created, create it.
        /// </summary>
        /// <typeparam name="T">A type of TabItem, NetworkBasedTabItem.</typeparam>
        /// <param name="network">The specific Network.</param>
        public T ShowOrCreate<T>(Network network, TabGroup tabGroup = null)
            where T : NetworkBasedTabItem, new()
        {
            T tab = Tabmanager.TryGetTabs<T>(_ => _.Network == network).SingleOrDefault();
            if (tab != null)
            {
                Show(tab);
                return tab;
            }
            if (tabGroup != null)
            {
                tab = new T { Network = network };
                Add(tab, tabGroup);
                return tab;
            }
            tab = new T { Network = network };
            Add(tab);
            return tab;
        }

        public T ShowOrCreate<T>(Network network, bool isAssignNetwork, TabGroup tabGroup = null)
        where T : NetworkInputTabItem, new()
        {


            // The isAssignNetwork argument is not read. A new tab is always marked as an assign
            // input report and takes its scheme from the network.
            T tab = Tabmanager.TryGetTabs<T>(_ => _.Network == network).SingleOrDefault();
            if (tab != null)
            {
                Show(tab);
                return tab;
            }
            // network must not be null here because its AssignScheme is read. A null network is
            // only allowed when a matching tab is already open.
            tab = new T { IsAssignInputReport = true, AssignScheme = network.AssignScheme, Network = network };
            if (tabGroup != null)
            {
                Add(tab, tabGroup);
                return tab;
            }
            Add(tab);
            return tab;

        }

        /// <summary>
        ///     Show an already created Tab, specific to a TreeItem. If not created, create it.
        /// </summary>
        /// <typeparam name="T">A type of TabItem, NetworkSiteOutputBasedTabItem.</typeparam>
        /// <param name="networkSite">The specific NetworkSite.</param>
        public T ShowOrCreate<T>(NetworkSite networkSite, TabGroup tabGroup = null)
            where T : NetworkSiteOutputBasedTabItem, new()
        {
            T tab = Tabmanager.TryGetTabs<T>(_ => _.NetworkSite == networkSite).SingleOrDefault();
            if (tab != null)
            {
                Show(tab);
                return tab;
            }
            if (tabGroup != null)
            {
                tab = new T { NetworkSite = networkSite };
                Add(tab, tabGroup);
                return tab;
            }
            tab = new T { NetworkSite = networkSite };
            Add(tab);
            return tab;
        }

        public T ShowOrCreate<T>(NetworkSite networkSite, Route route) where T : NetworkSiteOutputBasedTabItem, new()
        {
            var tab = Tabmanager
                .TryGetTabs<T>(_ => _.NetworkSite == networkSite && (_ as NetworkBasedTabItem)?.Route == route).SingleOrDefault();
            if (tab == null)
            {
                tab = new T { Route = route, NetworkSite = networkSite };
                Add(tab);
            }
            else
            {
                Show(tab);
            }
            return tab;
        }

        /// <summary>
        /// Always adds a new tab without looking for an existing one, so repeated calls can open
        /// duplicate tabs for the same network site. A later ShowOrCreate for it would then throw
        /// on SingleOrDefault.
        /// </summary>
        public T Create<T>(NetworkSite networkSite) where T : NetworkSiteOutputBasedTabItem, new()
        {
            var tab = new T { NetworkSite = networkSite };
            Add(tab);
            return tab;
        }

        /// <summary>
        /// Show an already created Tab. If not created, create it.
        /// </summary>
        /// <typeparam name="T"> A type of TabItem, NetworkLegConnectionBasedTabItem.</typeparam>
        /// <param name="leg1">The first specific NetworkLeg.</param>
        /// <param name="leg2">The second specific NetworkLeg.</param>
        /// <returns>The created or shown Tab.</returns>
        public T ShowOrCreate<T>(NetworkLeg leg1, NetworkLeg leg2) where T : NetworkLegConnectionBasedTabItem, new()
        {
            T tab;
            while (true)
            {
                // Leg order matters: (a, b) and (b, a) are looked up and opened as separate tabs.
                tab = Tabmanager.TryGetTabs<T>(_ => _.Leg1 == leg1 && _.Leg2 == leg2).SingleOrDefault();
                if (tab != null)
                {
                    Show(tab);
                    break;
                }
                tab = new T { Leg1 = leg1, Leg2 = leg2 };
                Add(tab);
                break;
            }

            return tab;
        }

        /// <summary>
        /// Create a tab.
        /// </summary>
        /// <typeparam name="T">The type of tab which should be instantiated.</typeparam>
        /// <param name="site">The site to which it should correspond.</param>
        /// <returns>The newly instantiated tab.</returns>
        public T Create<T>(Site site) where T : SiteBasedTabItem, new()
        {
            // Always creates a new tab, even when one for this site is already open. A later
            // ShowOrCreate for the same site and type would then find two and throw.
            var tab = new T { Site = site };
            Add(tab);
            return tab;
        }
        #endregion Methods
    }
}
