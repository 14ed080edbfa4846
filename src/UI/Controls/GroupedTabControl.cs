/*
 * A WPF tab control that keeps one ContentPresenter per tab in the template panel
 * PART_SelectedContentHost. The base TabControl swaps a single presenter; here unselected
 * presenters stay in the panel, and only their Visibility changes. Item changes add or remove
 * presenters, and UpdateSelectedItem creates the selected tab's presenter if it is missing and
 * shows only that one. Tabs are removed by middle-click, RemoveTabCommand or RemoveTab, which pick
 * the next selection, raise PreviewTabClosed and TabClosed, and dispose the tab. Emptied is raised
 * when the group runs out of tabs. Split and close requests only raise bubbling routed events for
 * ancestors to handle, and header width changes drive IsTabAreaFull.
 */
#region Declarations

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Classes;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;

#endregion

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The template must supply a Panel with this name. OnApplyTemplate looks it up, and while
    /// ItemsHolderPanel is null most of the presenter bookkeeping returns early.
    /// </summary>
    [TemplatePart(Name = "PART_SelectedContentHost", Type = typeof(Panel))]
    public class GroupedTabControl : TabControl
    {
        #region Fields

        /// <summary>
        /// Handled for every instance by the class command binding in the static constructor. The
        /// command's source may be a tab or any element inside one.
        /// </summary>
        public static RoutedCommand RemoveTabCommand = new RoutedCommand("RemoveTab", typeof(GroupedTabControl));
        /// <summary>
        /// Set in OnApplyTemplate. Each child is a ContentPresenter whose Tag is its TabItem, and
        /// UpdateSelectedItem relies on that Tag.
        /// </summary>
        Panel ItemsHolderPanel = null;

        public static DependencyProperty IsTopRightProperty = DependencyProperty.Register("IsTopRight", typeof(Boolean), typeof(GroupedTabControl), null);
        public static DependencyProperty IsTopLeftProperty = DependencyProperty.Register("IsTopLeft", typeof(Boolean), typeof(GroupedTabControl), null);
        /// <summary>
        /// Defaults to false. IsTopRight and IsTopLeft above register no metadata, so they take the
        /// bool default.
        /// </summary>
        public static readonly DependencyProperty IsHighlightedProperty = DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(GroupedTabControl), new PropertyMetadata(false));

        /// <summary>
        /// Presenter handed in by the split constructor. It is held until the template panel
        /// exists, then cleared once it has been added or when the group empties.
        /// </summary>
        ContentPresenter cpSplitGroup = null;
        /// <summary>
        /// A presenter that OnItemsChanged adopts for the next added tab whose Content is the same
        /// object, so that content is not wrapped a second time.
        /// </summary>
        private ContentPresenter contentPresenterToAdd = null;
		/// <summary>
		/// True only while RemoveTab removes its item. This stops OnItemsChanged from raising
		/// Emptied, because RemoveTab decides about emptying itself and may keep a root group
		/// alive.
		/// </summary>
		private bool suppressEmptied;

        #endregion

        static GroupedTabControl()
        {
            // A class-level binding means no instance needs its own CommandBinding. The lambda
            // casts the sender back to the control that received the command.
            CommandManager.RegisterClassCommandBinding(typeof(GroupedTabControl), new CommandBinding(RemoveTabCommand, (s, e) => ((GroupedTabControl)s).RemoveTabCommand_Executed(e)));
        }

        #region Initialization

        public GroupedTabControl()
        {
            // TryFindResource returns null when the key is not found, so a missing resource leaves
            // the Template unset instead of throwing.
            Template = (ControlTemplate)TryFindResource("SizeToFitTabControlTemplate");

            // BorderThickness follows HasItems through the converter, so the border changes as the
            // first tab arrives or the last one leaves.
            Binding b = new Binding("HasItems");
            b.Mode = BindingMode.OneWay;
            b.Source = this;
            b.Converter = new BooleanToBorderThicknessConverter();
            BindingOperations.SetBinding(this, Control.BorderThicknessProperty, b);

            // Drag and drop start enabled. OnEmptied turns them off, and the first tab added
            // afterwards turns them back on.
            DragDropHelper.SetIsDragSource(this, true);
            DragDropHelper.SetIsDropTarget(this, true);
            // Unlike the template lookup above, FindResource throws if either resource key is
            // missing.
            DragDropHelper.SetDragDropTemplate(this, (DataTemplate)FindResource("TabItemDragTemplate"));
            this.ItemContainerStyle = (Style)FindResource("TabItemDragStyle");

            // Attached with AddHandler without handledEventsToo, so mouse-ups already marked
            // handled never reach header_MouseUp.
            AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(header_MouseUp));
            GotKeyboardFocus += new KeyboardFocusChangedEventHandler(GroupedTabControl_GotKeyboardFocus);

            this.GotFocus += new RoutedEventHandler(GroupedTabControl_GotFocus);
            // The handler unsubscribes itself once containers exist, so it runs at most once per
            // instance.
            ItemContainerGenerator.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
            // Loaded and Unloaded attach and detach the header panel's SizeChanged handler that
            // drives IsTabAreaFull.
            this.Loaded += GroupedTabControl_Loaded;
            this.Unloaded += GroupedTabControl_Unloaded;
        }

        /// <summary>
        /// The tab is added before any template is applied, so OnItemsChanged returns early. Its
        /// presenter is created later, when OnApplyTemplate calls UpdateSelectedItem.
        /// </summary>
        public GroupedTabControl(TabItemBase tabItem)
            : this()
        {
            Items.Add(tabItem);
            SelectedItem = tabItem;
        }

        /// <summary>
        /// Used when a group is split off. cp already holds the tab's content and is put into the
        /// panel in OnApplyTemplate; after that, FindChildContentPresenter finds it by Content
        /// instead of building a new one.
        /// </summary>
        public GroupedTabControl(TabItemBase tabItem, ContentPresenter cp)
            : this()
        {
            cpSplitGroup = cp;

            Items.Add(tabItem);
            SelectedItem = tabItem;
        }

        #endregion

        #region Selection

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            // The base handling runs first; focus is then passed into the selected tab's content.
            base.OnGotFocus(e);

            if (this.SelectedItem is TabItemBase)
            {
                ((TabItemBase)(this.SelectedItem)).FocusOnContent();
            }
        }
        
        /// <summary>
        /// Get or set the tab that is selected
        /// </summary>
        public TabItem SelectedTab
        {
            get
            {
                return (TabItem)this.SelectedItem;
            }
            // A null value is ignored, and a tab held by this control is selected here. A tab
            // whose Parent is another GroupedTabControl is selected in that group instead; any
            // other tab is ignored.
            set
            {
                GroupedTabControl gtc;

                if (value == null)
                {
                    return;
                }
                else if (Items.Contains(value))
                {
                    this.SelectedItem = value;
                }
                else if ((gtc = value.Parent as GroupedTabControl) != null)
                {
                    gtc.SelectedItem = value;
                }
            }
        }

        #endregion

        public ContentPresenter ContentPresenterToAdd
        {
            get
            {
                return contentPresenterToAdd;
            }
            set
            {
                contentPresenterToAdd = value;
            }
        }

        #region Items and content presenters

        /// <summary>
        /// This method is triggered as items are added and removed from the GroupedTabControl
        /// </summary>
        /// <param name="e"></param>
        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base runs first so Items and selection already reflect the change before the
            // presenters are synced.
            base.OnItemsChanged(e);

            // Before the template is applied there is no panel to sync. OnApplyTemplate catches up
            // later for the selected tab.
            if (ItemsHolderPanel == null)
            {
                return;
            }
            
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:

                    // Only the first new item is considered. The prepared presenter is adopted
                    // only if the new TabItem's Content is the same object; tagging it with the
                    // tab lets UpdateSelectedItem show or hide it.
                    if (ContentPresenterToAdd != null)
                    {
                        TabItem newTab = e.NewItems[0] as TabItem;

                        if (newTab != null && newTab.Content == ContentPresenterToAdd.Content)
                        {
                            ContentPresenterToAdd.Tag = newTab;
                            ItemsHolderPanel.Children.Add(ContentPresenterToAdd);
                        }
                    }

                    // Adding a tab always selects and focuses it. Every new item is cast to
                    // TabItemBase here.
                    base.SelectedItem = e.NewItems[0];
                    ((TabItemBase)e.NewItems[0]).FocusOnContent();

                    // Count 1 means the group was empty before this add, and OnEmptied may have
                    // disabled drag and drop.
                    if (Items.Count == 1)
                    {
                        DragDropHelper.SetIsDragSource(this, true);
                        DragDropHelper.SetIsDropTarget(this, true);
                    }

                    // Update the selected item when an item or group is added
                    TabManager trackTab = Application.Current.MainWindow.FindChildren<TabControlManager>()[0].SelectedTabManager;
                    // PropertyChanged for ActiveTab is raised explicitly after the assignment, so
                    // listeners on the tracking TabManager are notified.
                    trackTab.ActiveTab = e.NewItems[0] as TabItemBase;
                    trackTab.OnPropertyChanged("ActiveTab");
                    break;
                
                // The presenters of the removed tabs leave the panel. UpdateSelectedItem then
                // makes sure the new selection has a visible presenter.
                case NotifyCollectionChangedAction.Remove:
                    
                    foreach (object item in e.OldItems)
                    {
                        ContentPresenter presenter = FindChildContentPresenter(item);

                        if (presenter != null)
                        {
                            ItemsHolderPanel.Children.Remove(presenter);
                        }
                    }
                    
                    UpdateSelectedItem();
                    break;
                
                case NotifyCollectionChangedAction.Replace:
                    throw new NotImplementedException("Replace not implemented yet");
                
                // Every presenter is dropped. New ones are made lazily by UpdateSelectedItem on
                // the next selection or template change.
                case NotifyCollectionChangedAction.Reset:
                    ItemsHolderPanel.Children.Clear();
                    break;
            }

            // Covers every way of emptying the items except RemoveTab, which sets suppressEmptied
            // and handles emptying itself.
            if (Items.IsEmpty && !suppressEmptied)
            {
                OnEmptied();
            }

			// Runs after every kind of change, because the total header width depends on the tab
			// count.
			CheckTabAreaFull();
        }

        /// <summary>
        /// The selected tab is notified before the base raises SelectionChanged; then the matching
        /// presenter is shown.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (SelectedItem != null)
            {
                ((TabItemBase)(this.SelectedItem)).TabItemSelected();
            }

            base.OnSelectionChanged(e);
            UpdateSelectedItem();
        }

        public void BringTabHeaderIntoView()
        {
        }

        /// <summary>
        /// Used to update child items when bindings haven't finished
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Needed when SelectedItem is a data object. Its TabItem only exists once containers
            // are generated, and GetSelectedTabItem uses ContainerFromIndex to get it.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                ItemContainerGenerator.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
                UpdateSelectedItem();
            }
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Get a handle to our swappable content presenter
            ItemsHolderPanel = GetTemplateChild("PART_SelectedContentHost") as Panel;

            // Adds the split presenter only into an empty panel, so it is never added on top of
            // presenters that are already there.
            if (this.cpSplitGroup != null && ItemsHolderPanel.Children.Count == 0)
            {
				// Just after a split tab group is created
				// It needs time to be added from the stored unparented variable to the ItemsHolderPanel
                ItemsHolderPanel.Children.Add(this.cpSplitGroup);

                // Once added to the holder the variable is no longer needed for storage
                cpSplitGroup = null;
            }

            UpdateSelectedItem();
        }

        /// <summary>
        /// This method transfers content presenters to our swappable content host
        /// </summary>
        private void UpdateSelectedItem()
        {
            // Until OnApplyTemplate has found the panel, there is nothing to create or show.
            if (ItemsHolderPanel == null)
            {
                return;
            }
            
            // Presenters are created lazily, only for the tab that is selected now. Other tabs get
            // theirs the first time they are selected.
            TabItem selectedTabItem = GetSelectedTabItem();
            
            if (selectedTabItem != null)
            {
                // Create new child content presenters
                CreateChildContentPresenter(selectedTabItem);
            }

            // Show the right child
            foreach (ContentPresenter child in ItemsHolderPanel.Children)
            {
                // Each child's Tag is treated as a TabItem, and its presenter is visible exactly
                // when that tab IsSelected. For example, with presenters for tabs A, B and C and B
                // selected, only B's is Visible and the other two are Collapsed.
                child.Visibility = (child.Tag as TabItem).IsSelected ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// This method creates a child content presenters as needed
        /// </summary>
        private ContentPresenter CreateChildContentPresenter(object item)
        {
            // Returns null for no item. Otherwise it returns the existing presenter for the item's
            // content, or a new one added to the panel.
            if (item == null)
            {
                return null;
            }

            ContentPresenter cp = FindChildContentPresenter(item);

            if (cp != null)
            {
                return cp;
            }

            cp = new ContentPresenter();

            // For a TabItem the presenter shows the tab's Content; a plain data item is shown as
            // itself.
            cp.Content = (item is TabItem) ? ((TabItem)item).Content : item;

            // The Selected* template settings are copied once at creation. Existing presenters do
            // not follow later changes to them.
            cp.ContentTemplate = this.SelectedContentTemplate;
            cp.ContentTemplateSelector = this.SelectedContentTemplateSelector;
            cp.ContentStringFormat = this.SelectedContentStringFormat;
            // The new presenter starts Collapsed. UpdateSelectedItem sets its real visibility
            // right after creating it.
            cp.Visibility = Visibility.Collapsed;

            // The Tag always ends up as the tab container, either the item itself or the container
            // generated for it, because visibility is decided from the Tag's IsSelected.
            cp.Tag = (item is TabItem) ? item : this.ItemContainerGenerator.ContainerFromItem(item);
            ItemsHolderPanel.Children.Add(cp);
            
            return cp;
        }

        /// <summary>
        /// Find the CP for the corresponding TabItem data object
        /// </summary>
        public ContentPresenter FindChildContentPresenter(object data)
        {
            // Matches on the tab's Content rather than on the tab, so an adopted or split
            // presenter with the same content is found. The panel is scanned linearly, and == on
            // object compares references. Null content or no panel gives null.
            if (data is TabItem)
            {
                data = ((TabItem)data).Content;
            }
            
            if (data == null)
            {
                return null;
            }
            
            if (ItemsHolderPanel == null)
            {
                return null;
            }
            
            foreach (ContentPresenter cp in ItemsHolderPanel.Children)
            {
                if (cp.Content == data)
                {
                    return cp;
                }
            }

            return null;
        }
        
        /// <summary>
        /// Return the TabItem that is selected
        /// </summary>
        protected TabItem GetSelectedTabItem()
        {
            // When SelectedItem is a data object, its generated container is fetched by
            // SelectedIndex. That gives null until containers exist, which is why
            // ItemContainerGenerator_StatusChanged retries.
            object selectedItem = this.SelectedItem;
            TabItem item;

            if (selectedItem == null)
            {
                return null;
            }

            item = selectedItem as TabItem;
            
            if (item == null)
            {
                item = this.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as TabItem;
            }

            if (item != null)
            {
                return item;
            }

            return null;

        }
        #endregion

        #region Properties

        /// <summary>
        /// Whether this group is at the top right
        /// </summary>
        public Boolean IsTopRight
        {
            get
            {
                return (Boolean)GetValue(IsTopRightProperty);
            }
            set
            {
                SetValue(IsTopRightProperty, value);
            }
        }

        /// <summary>
        /// Whether this group is at the top left
        /// </summary>
        public Boolean IsTopLeft
        {
            get
            {
                return (Boolean)GetValue(IsTopLeftProperty);
            }
            set
            {
                SetValue(IsTopLeftProperty, value);
            }
        }

        /// <summary>
        /// Whether this group is highlighted (for eg during drag)
        /// </summary>
        public bool IsHighlighted
        {
            get
            {
                return (bool)GetValue(IsHighlightedProperty);
            }
            set
            {
                SetValue(IsHighlightedProperty, value);
            }
        }

        #endregion

        #region Events

        private void GroupedTabControl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Either kind of focus raises GroupGotFocus, which bubbles so an ancestor can tell
            // which group became active.
            RaiseEvent(new RoutedEventArgs(GroupGotFocusEvent));
        }

        private void GroupedTabControl_GotFocus(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(GroupGotFocusEvent));
        }

        #endregion
        
        #region Passing events up
        /// <summary>
        /// The split and close requests do no work here. They only raise bubbling events that an
        /// ancestor container handles.
        /// </summary>
        public void SplitHorizontally()
        {
            RaiseEvent(new RoutedEventArgs(SplitHorizontalEvent));
        }
        
        public void SplitVertically()
        {
            RaiseEvent(new RoutedEventArgs(SplitVerticalEvent));
        }

        public void OnCloseAllTabs()
        {
            RaiseEvent(new RoutedEventArgs(CloseAllTabsEvent));
        }

        public void OnCloseAllTabsButThis(TabItemBase tabItem)
        {
            // The tab, or the group in OnCloseThisGroup, is passed as the event's source for
            // handlers to read.
            RaiseEvent(new RoutedEventArgs(CloseAllTabsButThisEvent, tabItem));
        }

        public void OnCloseThisGroup(GroupedTabControl groupedTabControl)
        {
            RaiseEvent(new RoutedEventArgs(CloseThisGroupEvent, groupedTabControl));
        }

        public void OnCloseOthersInThisGroup(TabItemBase tabItem)
        {
            RaiseEvent(new RoutedEventArgs(CloseOthersInThisGroupEvent, tabItem));
        }
        
        // Tab events passed up
        #region Middle mouse up fires close tab command in tabcontrol ExecutedRoutedEventHandler

        void header_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only mouse-ups whose Source is a TabItemBase count, meaning a click on a tab header
            // rather than inside the content. Only the middle button closes the tab.
            if (!(e.Source is TabItemBase))
            {
                return;
            }
            
            if (e.ChangedButton == MouseButton.Middle)
            {
                RemoveTab(e.Source);
            }
        }

        /// <summary>
        /// The tab is taken either as the command source itself or found by walking up the Parent
        /// chain from the source element. No tab means nothing happens.
        /// </summary>
        private void RemoveTabCommand_Executed(ExecutedRoutedEventArgs e)
        {
            TabItemBase item;
            
            if (e.Source is TabItemBase)
            {
                item = (TabItemBase)e.Source;
            }
            else if (e.Source is FrameworkElement)
            {
                item = GetParentTabItem(e.Source as FrameworkElement);
            }
            else
            {
                item = null;
            }

            if (item != null)
            {
                RemoveTab(item);
            }
        }

        /// <summary>
        /// The selection index is remembered only if the removed tab was selected. For tabs A, B, C
        /// with B selected at index 1, removing B leaves A, C and selects index 1, which is C.
        /// Removing a selected C at index 2 gives 2 &gt;= Count 2, so the last tab, B, is selected.
        /// </summary>
        public void RemoveTab(object tabItem)
        {
            int removedIndex = (base.SelectedItem == tabItem) ? Items.IndexOf(tabItem) : -1;
            
            // Wrapped so that OnItemsChanged does not raise Emptied during this removal. The flag
            // must be reset right after, or later emptying would never raise Emptied.
            suppressEmptied = true;
            base.Items.Remove(tabItem);
            suppressEmptied = false;

            TabManager tabManager = this.FindAncestor<TabManager>();
            IEnumerable<TabItem> visibleTabs = tabManager.VisibleTabs;

            tabManager.TryGetTabs<TabItemBase>(t => visibleTabs.Contains(t)).LastOrDefault();

            // Both events run after the tab is already out of Items. PreviewTabClosed tunnels down
            // from the root, then TabClosed bubbles up.
            RaiseEvent(new RoutedEventArgs(PreviewTabClosedEvent, tabItem));
            RaiseEvent(new RoutedEventArgs(TabClosedEvent, tabItem));

            if (Items.IsEmpty)
            {
                // Remove this group...
                TabGroup parentTabGroup = this.FindAncestor<TabGroup>();

                // A group with no TabGroup ancestor, or inside a non-root TabGroup, raises
                // Emptied. An empty group inside the root TabGroup stays as it is.
                if (parentTabGroup == null || !parentTabGroup.IsRoot)
                {
                    OnEmptied();
                }
            }
            else
            {
                if (removedIndex >= 0)
                {
                    if (removedIndex >= Items.Count)
                    {
                        base.SelectedItem = Items[Items.Count - 1];
                    }
                    else
                    {
                        base.SelectedItem = Items[removedIndex];
                    }
                }

                if (base.SelectedItem != null)
                {
                    ((TabItemBase)(this.SelectedItem)).FocusOnContent();
                }
            }

            // Disposal comes last, after the close events, so their handlers still see the tab
            // before it is disposed.
            var item = tabItem as IDisposable;

            if (item != null)
            {
                item.Dispose();
            }
		}

        /// <summary>
        /// Called when the last tab item is removed from this Group.
        /// </summary>
        public void OnEmptied()
        {
            // Turns the empty group into a passive element: no drag and drop, Emptied raised for
            // ancestors, all presenters and any pending presenters dropped.
            DragDropHelper.SetIsDragSource(this, false);
            DragDropHelper.SetIsDropTarget(this, false);

            RaiseEvent(new RoutedEventArgs(EmptiedEvent));

            if (ItemsHolderPanel != null)
            {
                ItemsHolderPanel.Children.Clear();
            }

            cpSplitGroup = null;
            ContentPresenterToAdd = null;
        }
        #endregion

        #endregion

        #region Declare Public Events

        /// <summary>
        /// These CLR events wrap the routed events declared below, so handlers can be attached in
        /// code or via AddHandler on ancestors.
        /// </summary>
        public event RoutedEventHandler Emptied
        {
            add
            {
                AddHandler(EmptiedEvent, value);
            }

            remove
            {
                RemoveHandler(EmptiedEvent, value);
            }
        }

        public event RoutedEventHandler SplitVertical
        {
            add
            {
                AddHandler(SplitVerticalEvent, value);
            }
            remove
            {
                RemoveHandler(SplitVerticalEvent, value);
            }
        }
        
        public event RoutedEventHandler SplitHorizontal
        {
            add
            {
                AddHandler(SplitHorizontalEvent, value);
            }
            remove
            {
                RemoveHandler(SplitHorizontalEvent, value);
            }
        }

        public event RoutedEventHandler CloseAllTabs
        {
            add
            {
                AddHandler(CloseAllTabsEvent, value);
            }
            remove
            {
                RemoveHandler(CloseAllTabsEvent, value);
            }
        }

        public event RoutedEventHandler CloseAllTabsButThis
        {
            add
            {
                AddHandler(CloseAllTabsButThisEvent, value);
            }
            remove
            {
                RemoveHandler(CloseAllTabsButThisEvent, value);
            }
        }

        public event RoutedEventHandler CloseThisGroup
        {
            add
            {
                AddHandler(CloseThisGroupEvent, value);
            }
            remove
            {
                RemoveHandler(CloseThisGroupEvent, value);
            }
        }

        public event RoutedEventHandler CloseOthersInThisGroup
        {
            add
            {
                AddHandler(CloseOthersInThisGroupEvent, value);
            }
            remove
            {
                RemoveHandler(CloseOthersInThisGroupEvent, value);
            }
        }

        public event RoutedEventHandler TabClosed
        {
            add
            {
                AddHandler(TabClosedEvent, value);
            }
            remove
            {
                RemoveHandler(TabClosedEvent, value);
            }
        }

        #endregion Declare Public Events

        #region Events declaration
        
        /// <summary>
        /// Every event bubbles except PreviewTabClosed, which tunnels. PreviewTabClosed has no CLR
        /// event wrapper here.
        /// </summary>
        public static readonly RoutedEvent EmptiedEvent = EventManager.RegisterRoutedEvent("Emptied", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent GroupGotFocusEvent = EventManager.RegisterRoutedEvent("GroupGotFocus", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));

        public static readonly RoutedEvent SplitVerticalEvent = EventManager.RegisterRoutedEvent("SplitVertical", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent SplitHorizontalEvent = EventManager.RegisterRoutedEvent("SplitHorizontal", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent CloseAllTabsEvent = EventManager.RegisterRoutedEvent("CloseAllTabs", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent CloseAllTabsButThisEvent = EventManager.RegisterRoutedEvent("CloseAllTabsButThis", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent CloseThisGroupEvent = EventManager.RegisterRoutedEvent("CloseThisGroup", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent CloseOthersInThisGroupEvent = EventManager.RegisterRoutedEvent("CloseOthersInThisGroup", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent PreviewTabClosedEvent = EventManager.RegisterRoutedEvent("PreviewTabClosed", RoutingStrategy.Tunnel, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        public static readonly RoutedEvent TabClosedEvent = EventManager.RegisterRoutedEvent("TabClosed", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(GroupedTabControl));
        
        #endregion

        /// <summary>
        /// Walks up the logical Parent chain from the element to the first TabItemBase, including
        /// the element itself. It returns null when the chain ends or a parent is not a
        /// FrameworkElement.
        /// </summary>
        public static TabItemBase GetParentTabItem(FrameworkElement visual)
        {
            FrameworkElement element = visual;
            
            while (!(element is TabItemBase))
            {
                if (visual is TabItemBase)
                {
                    return visual as TabItemBase;
                }
                
                if (element == null)
                {
                    break;
                }
                
                element = element.Parent as FrameworkElement;
            }
            
            return element as TabItemBase;
        }

		/// <summary>
		/// Set only by CheckTabAreaFull, which runs after item changes and when the header panel
		/// resizes.
		/// </summary>
		public bool IsTabAreaFull
		{
			get { return (bool)GetValue(IsTabAreaFullProperty); }
			set { SetValue(IsTabAreaFullProperty, value); }
		}

		// Using a DependencyProperty as the backing store for IsTabAreaFull.  This enables animation, styling, binding, etc...
		public static readonly DependencyProperty IsTabAreaFullProperty =
			DependencyProperty.Register("IsTabAreaFull", typeof(bool), typeof(GroupedTabControl), new PropertyMetadata(false));

		/// <summary>
		/// Found by name in the template on Loaded. It stays null unless the template has a
		/// UniformGrid named HeaderPanel, and then IsTabAreaFull is never updated.
		/// </summary>
		private UniformGrid headerPanel;
		private void GroupedTabControl_Loaded(object sender, RoutedEventArgs e)
		{
			this.headerPanel = this.Template.FindName("HeaderPanel", this) as UniformGrid;
			if (this.headerPanel != null)
			{
				this.headerPanel.SizeChanged += HeaderPanel_SizeChanged;
			}
		}

		/// <summary>
		/// Detaches from the header panel on unload and clears the reference. Loaded finds it again
		/// if the control is shown later.
		/// </summary>
		private void GroupedTabControl_Unloaded(object sender, RoutedEventArgs e)
		{
			if (this.headerPanel != null)
			{
				this.headerPanel.SizeChanged -= HeaderPanel_SizeChanged;
				this.headerPanel = null;
			}
		}

		void HeaderPanel_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			CheckTabAreaFull();
		}

		/// <summary>
		/// Each tab's ActualWidth is capped at 235 and summed, and the area counts as full when the
		/// sum reaches ActualWidth minus 45. For example, tabs 300, 120 and 200 wide give 235 + 120
		/// + 200 = 555; a 600-wide control gives 600 - 45 = 555, so it is full. Every item is cast
		/// to TabItem in the loop.
		/// </summary>
		private void CheckTabAreaFull()
		{
			if (this.headerPanel != null)
			{
				double width = 0;
				double tabWidth = 235;

				foreach (TabItem tabHeader in Items)
				{
					width += Math.Min(tabWidth, tabHeader.ActualWidth);
				}

				this.IsTabAreaFull = width >= ActualWidth - 45;
			}
		}
	}
}
