/*
 * Hosts a tree of TabGroup panels inside a Grid and keeps a flat ObservableCollection of every tab
 * that has been added, so callers and a ManageTabsDialog can see all tabs without walking the
 * tree. The root TabGroup is created lazily, either on Loaded or on the first read of
 * ActiveTabGroup. Close, select and layout events bubble up from nested GroupedTabControls and
 * TabGroups to routed-event handlers registered in the constructor. Those handlers remove tabs
 * from the tree, prune the flat list, refresh which tab controls are flagged top-left and
 * top-right, and raise VisibleTabs change notifications. Adding, removing, finding and activating
 * tabs all go through the root group.
 */
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    public partial class TabManager : Grid, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on every Loaded; until the first Loaded it is null, so OpenManageTabsDialog
        /// cannot be used before then.
        /// </summary>
        private ManageTabsDialog manageTabsDialog;

        /// <summary>
        /// Flat list of tabs added through AddTab, kept separately from the TabGroup tree and
        /// pruned by the close handlers.
        /// </summary>
        private ObservableCollection<TabItemBase> allTabItems;

        /// <summary>
        /// Null until TabManager_Loaded or ActiveTabGroup creates it; most members dereference it
        /// without a check.
        /// </summary>
        private TabGroup rootTabGroup;

        public TabManager()
        {
            AllTabItems = new ObservableCollection<TabItemBase>();

            AllTabItems.CollectionChanged += AllTabItems_CollectionChanged;

            Loaded += TabManager_Loaded;

            // Handlers are registered on the manager itself, so events raised by any descendant
            // reach it as they bubble up. Any Selector inside the manager, not only the tab
            // controls, therefore triggers a VisibleTabs notification.
            AddHandler(System.Windows.Controls.Primitives.Selector.SelectionChangedEvent, new RoutedEventHandler(TabControl_SelectionChanged));
            AddHandler(TabGroup.LayoutChangedEvent, new RoutedEventHandler(TabGroup_LayoutChanged));
            AddHandler(GroupedTabControl.CloseAllTabsEvent, new RoutedEventHandler(GroupedTabControl_CloseAllTabs));
            AddHandler(GroupedTabControl.CloseAllTabsButThisEvent, new RoutedEventHandler(GroupedTabControl_CloseAllTabsButThis));
            AddHandler(GroupedTabControl.CloseOthersInThisGroupEvent, new RoutedEventHandler(GroupedTabControl_CloseOthersInThisGroup));
            AddHandler(GroupedTabControl.CloseThisGroupEvent, new RoutedEventHandler(GroupedTabControl_CloseThisGroup));
            // Preview and final close both go to the same handler. Removing an item that is
            // already gone from an ObservableCollection just returns false, so the second call has
            // no effect.
            AddHandler(GroupedTabControl.PreviewTabClosedEvent, new RoutedEventHandler(GroupedTabControl_TabClosed));
            AddHandler(GroupedTabControl.TabClosedEvent, new RoutedEventHandler(GroupedTabControl_TabClosed));
        }


        private void AllTabItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // AllTabControls dereferences the root group, so a change made before the root exists
            // would throw. Exceptions from either update are swallowed here.
            try
            {
                UpdateTopRightTabControl();
                UpdateTopLeftTabControl();
            }
            catch { }
        }

        /// <summary>Updates which TabControl is designated as the Top-Right TabControl</summary>
        internal void UpdateTopRightTabControl()
        {
            TabGroup root = rootTabGroup;
            List<GroupedTabControl> allGroupedTabControls = AllTabControls().ToList();

            if (!allGroupedTabControls.Any()) return;

            // Clears the flag on every control first, so that exactly one control ends up marked
            // after the walk.
            allGroupedTabControls.ForEach(tc => tc.IsTopRight = false);

            // get the Top-Right TabGroup
            while (root.Mode != TabGroup.TabGroupMode.Single)
            {
                // In a Vertical split, Group2 is taken as the right-hand side; otherwise Group1 is
                // taken as the top. For example, a Vertical root whose Group2 is a Horizontal
                // group ends at that group's Group1.
                if (root.Mode == TabGroup.TabGroupMode.Vertical)
                {
                    root = root.Group2;
                }
                else
                {
                    root = root.Group1;
                }
            }
            root.TabControl.IsTopRight = true;
        }

        /// <summary>Updates which TabControl is designated as the Top-Left TabControl</summary>
        internal void UpdateTopLeftTabControl()
        {
            TabGroup root = rootTabGroup;
            List<GroupedTabControl> allGroupedTabControls = AllTabControls().ToList();

            if (!allGroupedTabControls.Any()) return;

            allGroupedTabControls.ForEach(tc => tc.IsTopLeft = false);

            // get the Top-Left TabGroup
            while (root.Mode != TabGroup.TabGroupMode.Single)
            {
                // Group1 is the left or top child in either split direction, so following it
                // always reaches the top-left leaf.
                root = root.Group1;
            }
            root.TabControl.IsTopLeft = true;
        }

        /// <summary>
        /// Provides an enumeration of all TabControls owned by this TabManager
        /// </summary>
        public IEnumerable<GroupedTabControl> AllTabControls(TabGroup current = null)
        {
            // When called with no argument, the walk starts from the root group. Because this is
            // an iterator, that assignment and any null dereference happen only when the result is
            // enumerated.
            if (current is null)
            {
                current = rootTabGroup;
            }

            switch (current.Mode)
            {
                case TabGroup.TabGroupMode.Single:
                    // A Single group without a tab control contributes nothing.
                    if (current.TabControl is not null)
                    {
                        yield return current.TabControl;
                    }
                    break;
                case TabGroup.TabGroupMode.Horizontal:
                case TabGroup.TabGroupMode.Vertical:

                    // Depth-first traversal, Group1 subtree before Group2, so controls are yielded
                    // in tree order.
                    foreach(GroupedTabControl tc in AllTabControls(current.Group1))
                    {
                        yield return tc;
                    }

                    foreach (GroupedTabControl tc in AllTabControls(current.Group2))
                    {
                        yield return tc;
                    }

                    break;
            }
        }

        public ObservableCollection<TabItemBase> AllTabItems 
        { 
            get
            {
                return allTabItems; 
            }
            private set
            {
                allTabItems = value;
            }
        }

        private void TabManager_Loaded(object sender, RoutedEventArgs e)
        {
            // Keeps a root that ActiveTabGroup may already have created before Loaded.
            if (rootTabGroup is null)
            {
                InitialiseRootTabGroup();
            }
            InitialiseManageTabsDialog();
        }

        private void InitialiseRootTabGroup()
        {
            // Passing null marks it as having no parent group. The group is added as a child of
            // this Grid so it fills the manager.
            rootTabGroup = new TabGroup(null) { IsRoot = true };
            Children.Add(rootTabGroup);
            OnPropertyChanged("VisibleTabs");
        }

        private void TabGroup_LayoutChanged(object sender, RoutedEventArgs e)
        {

            OnPropertyChanged("VisibleTabs");

            UpdateTopRightTabControl();
            UpdateTopLeftTabControl();
        }

        private void TabControl_SelectionChanged(object sender, RoutedEventArgs e)
        {
            OnPropertyChanged("VisibleTabs");
        }

        private void GroupedTabControl_CloseAllTabs(object sender, RoutedEventArgs e)
        {
            // Removal is repeated until the tree reports no matching tabs. The flat list is then
            // cleared as well, in case it holds entries the tree no longer has.
            while (TryGetTabs<TabItemBase>(t => true).Any())
            {
                RemoveTabs<TabItemBase>(t => true);
            }

            AllTabItems.Clear();
        }

        private void GroupedTabControl_CloseAllTabsButThis(object sender, RoutedEventArgs e)
        {
            // Here e.OriginalSource is the tab that raised the command. Every other tab in every
            // group is removed, first from the tree and then from the flat list.
            while (TryGetTabs<TabItemBase>(t => t != e.OriginalSource).Any())
            {
                RemoveTabs<TabItemBase>(t => t != e.OriginalSource);
            }

            List<TabItemBase> inDoubleRemove = AllTabItems
                                               .Where(t => t != e.OriginalSource)
                                               .ToList(); //must be ToList() to avoid collection changed exception
            inDoubleRemove.ForEach(t => AllTabItems.Remove(t));
        }

        private void GroupedTabControl_CloseOthersInThisGroup(object sender, RoutedEventArgs e)
        {
            // Limits removal to tabs that share the source tab's parent control, leaving other
            // groups untouched.
            while (TryGetTabs<TabItemBase>(t => t != e.OriginalSource
                                             && t.Parent == ((TabItemBase)e.OriginalSource).Parent).Any())
            {
                RemoveTabs<TabItemBase>(t => t != e.OriginalSource && t.Parent == ((TabItemBase)e.OriginalSource).Parent);
            }

            List<TabItemBase> inDoubleRemove = AllTabItems
                                               .Where(t => t != e.OriginalSource && t.Parent == ((TabItemBase)e.OriginalSource).Parent)
                                               .ToList(); //must be ToList() to avoid collection changed exception
            inDoubleRemove.ForEach(t => AllTabItems.Remove(t));
        }

        private void GroupedTabControl_CloseThisGroup(object sender, RoutedEventArgs e)
        {
            // For this command the original source is the tab control itself, so a tab's Parent is
            // compared with it directly.
            while (TryGetTabs<TabItemBase>(t => t.Parent == e.OriginalSource).Any())
            {
                RemoveTabs<TabItemBase>(t => t.Parent == e.OriginalSource);
            }

            List<TabItemBase> inDoubleRemove = AllTabItems
                                               .Where(t => t.Parent == e.OriginalSource)
                                               .ToList(); //must be ToList() to avoid collection changed exception
            inDoubleRemove.ForEach(t => AllTabItems.Remove(t));
        }

        private void GroupedTabControl_TabClosed(object sender, RoutedEventArgs e)
        {
            AllTabItems.Remove((TabItemBase)e.OriginalSource);
        }

        public void AddTab(TabItemBase tabItem, TabGroup tabGroup)
        {
            // The tab is placed in the tree before the flat list changes. The CollectionChanged
            // handler that follows can then find its tab control when it recomputes the corner
            // flags.
            tabGroup.AddTab(tabItem, this);

            try
            {
                // A null entry in the flat list is removed before the new tab is added.
                if (AllTabItems.Contains(null))
                {
                    AllTabItems.Remove(null);
                }

                AllTabItems.Add(tabItem);
            }
            catch(Exception)
            {
                // could not add the item more than once - not an issue
            }


            OnPropertyChanged("VisibleTabs");
        }

        public void AddTab(TabItemBase item)
        {
            // Same as the overload above, except that the root group decides where the tab goes.
            rootTabGroup.AddTab(item, this);

            try
            {
                if (AllTabItems.Contains(null))
                {
                    AllTabItems.Remove(null);
                }

                AllTabItems.Add(item);
            }
            catch (Exception)
            {
                // could not add the item more than once - not an issue
            }

            OnPropertyChanged("VisibleTabs");
        }

        public void RemoveTab(TabItem item)
        {
            rootTabGroup.RemoveTab(item);
        }

        public void RemoveTabs<T>(Func<T, bool> clause) where T : TabItemBase
        {
            rootTabGroup.RemoveTabs<T>(clause);
        }

        public void Activate(TabItem item)
        {
            // Content is focused before selection so that non-TabItemBase items still reach the
            // selection step.
            if(item is TabItemBase tabItemBase)
            {
                tabItemBase.FocusOnContent();
            }

            // When the item already sits in a GroupedTabControl, it is selected there directly and
            // its header is scrolled into view. Only otherwise is the search delegated to the root
            // group.
            if (item.Parent is GroupedTabControl parent)
            {
                parent.SelectedItem = item;
                parent.BringTabHeaderIntoView();
                return;
            }

            rootTabGroup.Activate(item);
        }

        public IEnumerable<T> TryGetTabs<T>(Func<T, bool> clause) where T : TabItemBase
        {
            return rootTabGroup.TryGetTabs(clause);
        }

        public TabGroup ActiveTabGroup
        {
            get
            {
                // Reading this before Loaded creates the root early. TabManager_Loaded then
                // keeps that root instead of creating another.
                if (rootTabGroup is null)
                {
                    InitialiseRootTabGroup();
                }

                return rootTabGroup.LastFocusedGroupHasHighlightedTabItem;
            }
        }


        public TabItemBase ActiveTab
        {
            get
            {
                // Yields null if the focused group has no tab control or its selected item is not
                // a TabItemBase. This getter does not create the root, unlike ActiveTabGroup.
                return rootTabGroup.LastFocusedGroupHasHighlightedTabItem.TabControl?.SelectedItem as TabItemBase;
            }
            set
            {
                // The dialog's TwoWay binding can push null when its selection clears; that is
                // ignored.
                if (value is null)
                {
                    return;
                }

                // get the parent of the tab
                if (value.Parent is GroupedTabControl parent)
                {
                    // Assigns only on a real change, so a redundant SelectionChanged is not raised
                    // back through the handler above.
                    if ((parent.SelectedItem != value))
                    {
                        parent.SelectedItem = value;
                    }
                }

                value.FocusOnContent();
                value.BringIntoView();
            }
        }

        public IEnumerable<TabItem> VisibleTabs
        {
            get
            {
                if (rootTabGroup != null)
                {  
                    return rootTabGroup.VisibleTabs;
                }

                // Null, not an empty sequence, before the root exists; bindings must tolerate
                // that.
                return null;
            }
        }

        internal void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void InitialiseManageTabsDialog()
        {
            // The dialog is owned by the application's main window, so it stays above that window.
            manageTabsDialog = new ManageTabsDialog() { Owner = Application.Current.MainWindow };

            // bind only to allTabsItems to avoid handling events at this level for TabGroup-added and TabGroup-removed, instead we'll rely on
            // the AllTabItems_CollectionChanged event to propagate to the ManageTabsDialog TabList            
            Binding bindingTabItems = new Binding("AllTabItems");
            // AllTabItems is assigned once in the constructor. The dialog therefore keeps the same
            // collection instance and sees later changes through the collection's own
            // notifications.
            bindingTabItems.Mode = BindingMode.OneWay;
            bindingTabItems.Source = this;
            BindingOperations.SetBinding(manageTabsDialog, ManageTabsDialog.TabListProperty, bindingTabItems);

            Binding bindingActiveTab = new Binding("ActiveTab");
            // TwoWay, so picking a tab in the dialog runs the ActiveTab setter and selects and
            // focuses that tab here.
            bindingActiveTab.Mode = BindingMode.TwoWay;
            bindingActiveTab.Source = this;
            BindingOperations.SetBinding(manageTabsDialog, ManageTabsDialog.SelectedTabProperty, bindingActiveTab);
        }

        /// <summary>
        /// The toolkit's source generator creates an OpenManageTabsDialogCommand property from this
        /// method, which is why the class is partial.
        /// </summary>
        [RelayCommand]
        public void OpenManageTabsDialog()
        {
            // A minimized window is restored first, since Show and Activate alone would leave it
            // minimized.
            if (manageTabsDialog.WindowState == WindowState.Minimized)
            {
                manageTabsDialog.WindowState = WindowState.Normal;
            }

            manageTabsDialog.Show();
            manageTabsDialog.Activate();
        }
    }
}
