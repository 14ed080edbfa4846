/*
 * Keeps a WPF tab layout as a binary tree of groups. A group in Single mode is a leaf that shows
 * one GroupedTabControl. A split group lays out two child groups side by side or stacked, with a
 * draggable splitter between them. Split requests bubble up from a tab control and turn its leaf
 * into a split node whose second child takes the selected tab. When a leaf runs out of tabs, its
 * Emptied event bubbles to the parent, which replaces itself with the remaining sibling's content.
 * Focus events record at each level which child was used last, and new tabs follow that path down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls;
/// <summary>
/// Represents a group of tabs
/// </summary>
public class TabGroup : Grid
{
    private TabGroup _parentGroup;
    /// <summary>
    /// Single means this group holds TabControl directly. Horizontal or Vertical means Group1 and
    /// Group2 are in use and TabControl has been set to null.
    /// </summary>
    private TabGroup.TabGroupMode mode;
    /// <summary>
    /// Inner grid that holds either the tab control or the two child groups and the splitter. Its
    /// row and column definitions are rebuilt whenever the mode changes.
    /// </summary>
    private Grid grid;
    private GridSplitter splitter;
    private bool _isRoot;
    private TabGroup _group1;
    private TabGroup _group2;
    /// <summary>
    /// Points to the child on the path to the last focused leaf. A leaf points to itself.
    /// </summary>
    private TabGroup _lastFocusedGroup;
    private GroupedTabControl _tabControl;

    public static readonly RoutedEvent LayoutChangedEvent;

    public static readonly RoutedEvent EmptiedEvent;

    public TabGroup(TabGroup parentGroup)
    {
        ParentGroup = parentGroup;

        mode = TabGroupMode.Single;

        Initialize();

        // A group made without a parent is the root, so its tab control is flagged for both top
        // corners.
        TabControl = new GroupedTabControl() { IsTopRight = parentGroup == null, IsTopLeft = parentGroup == null };

        grid.Children.Add(TabControl);

        AddHandlers();
    }

    /// <summary>
    /// NewGroup uses this to move an existing tab control, with its remaining tabs, into the first
    /// child.
    /// </summary>
    public TabGroup(TabGroup parentGroup, GroupedTabControl tabControl)
    {
        ParentGroup = parentGroup;

        mode = TabGroupMode.Single;

        Initialize();

        TabControl = tabControl;

        grid.Children.Add(TabControl);

        AddHandlers();
    }

    public TabGroup(TabGroup parentGroup, TabItemBase tabItem)
    {
        ParentGroup = parentGroup;

        mode = TabGroupMode.Single;

        Initialize();

        TabControl = new GroupedTabControl(tabItem);

        grid.Children.Add(TabControl);

        AddHandlers();
    }

    /// <summary>
    /// NewGroup uses this for the second child, so the moved tab keeps its existing content
    /// presenter.
    /// </summary>
    public TabGroup(TabGroup parentGroup, TabItemBase tabItem, ContentPresenter cp)
    {
        ParentGroup = parentGroup;

        mode = TabGroupMode.Single;

        Initialize();

        TabControl = new GroupedTabControl(tabItem, cp);

        grid.Children.Add(TabControl);

        AddHandlers();
    }

    private void AddHandlers()
    {
        AddHandler(GroupedTabControl.SplitVerticalEvent, new RoutedEventHandler(TabControl_SplitVertical));

        AddHandler(GroupedTabControl.SplitHorizontalEvent, new RoutedEventHandler(TabControl_SplitHorizontal));

        AddHandler(GroupedTabControl.EmptiedEvent, new RoutedEventHandler(TabControl_Emptied));

        AddHandler(GroupedTabControl.GroupGotFocusEvent, new RoutedEventHandler(TabGroup_GotFocus));

        // The group listens for its own Emptied event as well as its children's, since both bubble
        // through it. TabGroup_Emptied tells them apart by the original source.
        AddHandler(EmptiedEvent, new RoutedEventHandler(TabGroup_Emptied));
    }

    private void Initialize()
    {
        grid = new Grid();
        Children.Add(grid);
        UseLayoutRounding = false;
        SetupSingleGrid();
    }

    public void AddTab(TabItemBase item, TabManager tabManager)
    {
        // In a split group the tab goes to the child focused last, or to Group1 when that is not
        // Group2, and the call recurses down to a leaf.
        if (mode == TabGroupMode.Single)
        {
            // TabControl is null after the control was handed to a child or to the parent group,
            // so a fresh control is built around the item.
            if (TabControl == null)
            {
                TabControl = new GroupedTabControl(item) { IsTopRight = true, IsTopLeft = true };

                grid.Children.Add(TabControl);

                return;
            }

            // TabControl_Emptied clears the grid but keeps the control, so the control must be put
            // back before new tabs can show.
            if (!grid.Children.Contains(TabControl))
                grid.Children.Add(TabControl);

            TabControl.Items.Add(item);
            TabControl.SelectedItem = item;
        }
        else
            if (LastFocusedGroup == Group2)
            Group2.AddTab(item, tabManager);
        else
            Group1.AddTab(item, tabManager);
    }

    public bool Any<T>(Func<T, bool> clause) where T : TabItemBase
    {
        if (mode == TabGroupMode.Single)
        {
            if (TabControl == null)
                return false;

            return TabControl.Items.OfType<T>().Any(clause);
        }

        if (Group1.Any(clause))
            return true;

        return Group2.Any(clause);
    }

    public IEnumerable<T> TryGetTabs<T>(Func<T, bool> clause) where T : TabItemBase
    {
        if (mode == TabGroupMode.Single)
        {
            if (TabControl == null)
                return new T[0];

            // Where is deferred, so the result reflects the control's items at the time it is
            // enumerated, not at the time of the call.
            return TabControl.Items.OfType<T>().Where(clause);
        }

        // Union drops tabs found in both halves and lists Group1's matches first.
        IEnumerable<T> tabs = Group1.TryGetTabs(clause);

        if (tabs != null)
            tabs = tabs.Union(Group2.TryGetTabs(clause) ?? new T[0]);
        else
            tabs = Group2.TryGetTabs(clause);

        return tabs;
    }

    public void Activate(TabItem item)
    {
        if (mode == TabGroupMode.Single)
        {
            if (TabControl != null && TabControl.Items.Contains(item))
            {
                TabControl.SelectedItem = item;

                TabControl.BringTabHeaderIntoView();
            }

            return;
        }

        // The item is sent to both halves. Only the leaf whose control holds it selects it; every
        // other leaf ignores it.
        Group1.Activate(item);

        Group2.Activate(item);
    }

    internal void RemoveTab(object item)
    {
        if (mode == TabGroupMode.Single)
        {
            if (TabControl != null)
                if (TabControl.Items.Contains(item))
                    TabControl.RemoveTab(item);

            return;
        }

        Group1.RemoveTab(item);

        Group2.RemoveTab(item);
    }

    internal void RemoveTabs<T>(Func<T, bool> clause) where T : TabItemBase
    {
        if (mode == TabGroupMode.Single)
        {
            if (TabControl == null)
                return;

            // Walking backward keeps the indices of tabs not yet visited valid while tabs are
            // removed.
            for (int i = TabControl.Items.Count - 1; i >= 0; i--)
            {
                var tab = TabControl.Items[i];

                if (tab is T typedTab && clause(typedTab))
                    TabControl.RemoveTab(tab);
            }

            return;
        }

        // Removing tabs can empty leaves, and each emptied leaf makes its parent collapse and
        // adopt the sibling, which reshapes the tree mid-pass. The loop repeats at most Depth
        // times, measured before it starts, and stops early once neither half holds a match. For
        // example, a tree of depth 3 gets up to three passes.
        var depth = Depth;

        for (int c = 0; c < depth; c++)
        {
            if (!Group1.Any(clause) && !Group2.Any(clause))
                break;

            Group1.RemoveTabs(clause);
            Group2.RemoveTabs(clause);
        }

        // If the removals collapsed this group back to a single tab control, the Single branch
        // filters its own tabs.
        if (mode == TabGroupMode.Single)
            this.RemoveTabs(clause);
    }

    private void TabControl_SplitVertical(object sender, RoutedEventArgs e)
    {
        NewGroup(TabGroupOrientation.Vertical);

        // Marking the event handled stops it at the nearest group, the leaf holding the control,
        // so only that leaf splits.
        e.Handled = true;
    }

    private void TabControl_SplitHorizontal(object sender, RoutedEventArgs e)
    {
        NewGroup(TabGroupOrientation.Horizontal);

        e.Handled = true;
    }

    private void TabGroup_GotFocus(object sender, RoutedEventArgs e)
    {
        // The handler runs on each group the event bubbles through. The innermost group marks it
        // handled, so only the leaf records itself, and the LastFocusedGroup setter then points
        // every ancestor toward it.
        if (e.Handled)
            return;

        LastFocusedGroup = sender as TabGroup;

        e.Handled = true;
    }

    private void TabControl_Emptied(object sender, RoutedEventArgs e)
    {
        e.Handled = true;

        // Clearing the grid detaches the control. The Emptied event raised next is seen first by
        // this group's own handler and then, still unhandled, by the parent, which collapses the
        // split.
        grid.Children.Clear();

        // Only a group placed directly in a TabManager moves the main window's focused element to
        // that manager.
        var tabManager = Parent as TabManager;

        if (tabManager != null)
            FocusManager.SetFocusedElement(Application.Current.MainWindow, tabManager);

        OnEmptied();
    }

    private void TabGroup_Emptied(object sender, RoutedEventArgs e)
    {
        TabGroup group;

        // The event raised by this group itself is left unhandled so it bubbles on to the parent
        // group.
        if (e.OriginalSource == this)
        {
            grid.Children.Clear();

            return;
        }

        // Marked handled so only the direct parent collapses, and groups further up keep their
        // layout.
        e.Handled = true;

        // Resets the grid to one star row and one star column before the sibling's content moves
        // in. The old children are cleared just below.
        SetupSingleGrid();

        if (e.OriginalSource == Group1)
            group = Group2;
        else
            if (e.OriginalSource == Group2)
            group = Group1;
        else
            throw new Exception();

        grid.Children.Clear();

        // The sibling's grid must release its children first, because a WPF element can sit in
        // only one panel at a time.
        group.grid.Children.Clear();

        // A single sibling gives its tab control to this group, which becomes a leaf. The
        // sibling's reference is cleared so it no longer holds the control.
        if (group.mode == TabGroupMode.Single)
        {
            grid.Children.Add(group.TabControl);

            TabControl = group.TabControl;

            group.TabControl = null;

            LastFocusedGroup = this;
        }
        else
        {
            Group1 = group.Group1;
            Group2 = group.Group2;

            // The adopted children are re-parented so their LastFocusedGroup setter climbs through
            // this group.
            Group1.ParentGroup = this;
            Group2.ParentGroup = this;

            // The focus chain moves to the adopted child the sibling last focused, or to Group1.
            LastFocusedGroup = group.LastFocusedGroup == Group2 ? Group2 : Group1;

            group.Group1 = null;
            group.Group2 = null;

            // The sibling's split direction is rebuilt on top of the single layout. For a vertical
            // split the columns become star, 4 pixels, star.
            SetupGroupsGrid(group.mode == TabGroupMode.Horizontal ? TabGroupOrientation.Horizontal : TabGroupOrientation.Vertical);

            SetGroupLayout();
        }

        // Raised in both cases so listeners can react to the new shape.
        RaiseEvent(new RoutedEventArgs(LayoutChangedEvent));
    }

    public void NewGroup(TabGroupOrientation orientation)
    {
        // The finally block clears the wait cursor even if building the children fails.
        Mouse.OverrideCursor = Cursors.Wait;

        try
        {
            grid.Children.Remove(TabControl);

            // The selected tab and its content presenter move to Group2, and the control with all
            // the other tabs becomes Group1.
            var item = TabControl.SelectedItem as TabItemBase;

            var contentPresenter = TabControl.FindChildContentPresenter(item);

            TabControl.Items.Remove(item);

            Group1 = new TabGroup(this, TabControl);
            Group2 = new TabGroup(this, item, contentPresenter);

            TabControl = null;

            // SetupGroupsGrid sets the mode that SetGroupLayout reads, so the two must run in this
            // order.
            SetupGroupsGrid(orientation);

            SetGroupLayout();

            RaiseEvent(new RoutedEventArgs(LayoutChangedEvent));
        }
        finally
        {
            Mouse.OverrideCursor = null;
        }
    }

    public void SetGroupLayout()
    {
        // With definitions star, 4 pixels, star, Group1 takes the first cell. Group2 spans the
        // splitter cell and the last one, and the splitter is drawn above it by its z-index.
        switch (mode)
        {
            case TabGroupMode.Horizontal:
                Grid.SetRow(Group1, 0);
                Grid.SetRow(Group2, 1);
                Grid.SetRowSpan(Group2, 2);
                break;
            case TabGroupMode.Vertical:
                Grid.SetColumn(Group1, 0);
                Grid.SetColumn(Group2, 1);
                Grid.SetColumnSpan(Group2, 2);
                break;
        }

        grid.Children.Add(Group1);
        grid.Children.Add(Group2);
    }

    /// <summary>
    /// Adds to the existing definitions rather than replacing them, so it expects the single star
    /// row and column from SetupSingleGrid to be in place. Vertical places the children side by
    /// side in columns; horizontal stacks them in rows.
    /// </summary>
    public void SetupGroupsGrid(TabGroupOrientation orientation)
    {
        switch (orientation)
        {
            case TabGroupOrientation.Vertical:
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(4, GridUnitType.Pixel) });
                grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });

                splitter = new GridSplitter()
                {
                    VerticalAlignment = VerticalAlignment.Stretch,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Background = Brushes.Transparent,
                    Width = 4
                };

                Grid.SetColumn(splitter, 1);

                mode = TabGroupMode.Vertical;
                break;

            case TabGroupOrientation.Horizontal:
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(4, GridUnitType.Pixel) });
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });

                splitter = new GridSplitter()
                {
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Background = Brushes.Transparent,
                    Height = 4
                };

                Grid.SetRow(splitter, 1);

                mode = TabGroupMode.Horizontal;
                break;
        }

        // Keeps the splitter above Group2, which also covers the splitter's cell.
        Panel.SetZIndex(splitter, 2);

        grid.Children.Add(splitter);
    }

    public void SetupSingleGrid()
    {
        mode = TabGroupMode.Single;

        grid.RowDefinitions.Clear();
        grid.ColumnDefinitions.Clear();

        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
        grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
    }

    /// <summary>
    /// TabControl is left unset here, so a later AddTab builds a new control.
    /// </summary>
    public void RemoveGroups()
    {
        grid.Children.Remove(Group1);
        grid.Children.Remove(Group2);
        grid.Children.Remove(splitter);
        Group1 = null;
        Group2 = null;
        splitter = null;

        SetupSingleGrid();
    }

    public TabGroup ParentGroup
    {
        get =>
            _parentGroup;
        private set =>
            _parentGroup = value;
    }

    internal TabGroup.TabGroupMode Mode =>
        mode;

    public bool IsRoot
    {
        get =>
            _isRoot;
        set =>
            _isRoot = value;
    }

    /// <summary>
    /// A leaf counts 1, and a split adds 1 to its deeper half. For example, a root split once with
    /// its second half split again has depth 3.
    /// </summary>
    public int Depth
    {
        get
        {
            if (mode != TabGroupMode.Single)
                return 1 + Math.Max(Group1.Depth, Group2.Depth);

            return 1;
        }
    }

    public TabGroup Group1
    {
        get =>
            _group1;
        private set =>
            _group1 = value;
    }

    public TabGroup Group2
    {
        get =>
            _group2;
        private set =>
            _group2 = value;
    }

    internal TabGroup LastFocusedGroup
    {
        get =>
            _lastFocusedGroup;
        set
        {
            _lastFocusedGroup = value;

            // Each assignment climbs the tree and sets every ancestor's field to the child on the
            // way, so the chain from the root leads down to this group.
            if (ParentGroup != null)
                ParentGroup.LastFocusedGroup = this;
        }
    }

    /// <summary>
    /// In a split group this returns the direct child focused last, which is a leaf only when that
    /// child is not split itself.
    /// </summary>
    internal TabGroup LastFocusedLeaf =>
        mode == TabGroupMode.Single ? this : LastFocusedGroup;

    /// <summary>
    /// The tab shown by the group (in a split group, by its last focused part); setting it shows
    /// that tab in the part that holds it.
    /// </summary>
    public TabItemBase SelectedTabItem
    {
        get =>
            LastFocusedLeaf?.TabControl?.SelectedItem as TabItemBase;
        set =>
            Activate(value);
    }

    internal TabGroup LastFocusedGroupHasHighlightedTabItem
    {
        get
        {
            // Follows the focus chain down until it reaches a group that points to itself, which
            // marks the leaf where the chain ends, or a group with no record. Returns this group
            // if nothing was ever focused.
            var group = LastFocusedGroup;

            if (group == null)
                return this;

            while (group.LastFocusedGroup != null)
            {
                if (group == group.LastFocusedGroup)
                    return group;

                group = group.LastFocusedGroup;
            }

            return group;
        }
    }

    internal GroupedTabControl TabControl
    {
        get =>
            _tabControl;
        set =>
            _tabControl = value;
    }

    internal IEnumerable<TabItem> VisibleTabs
    {
        get
        {
            // Each leaf yields its selected tab, with Group1's subtree before Group2's. A leaf
            // with no selection yields null.
            if (mode == TabGroupMode.Single)
            {
                if (TabControl != null)
                    yield return (TabItem)TabControl.SelectedItem;
            }
            else
            {
                foreach (var tabItem in Group1.VisibleTabs)
                    yield return tabItem;

                foreach (var tabItem in Group2.VisibleTabs)
                    yield return tabItem;
            }
        }
    }

    public event RoutedEventHandler LayoutChanged
    {
        add { AddHandler(LayoutChangedEvent, value); }
        remove { RemoveHandler(LayoutChangedEvent, value); }
    }

    public event RoutedEventHandler Emptied
    {
        add { AddHandler(EmptiedEvent, value); }
        remove { RemoveHandler(EmptiedEvent, value); }
    }

    public void OnEmptied() =>
        RaiseEvent(new RoutedEventArgs(EmptiedEvent));

    static TabGroup()
    {
        // Both events bubble, so parent groups and outer containers receive what their children
        // raise.
        LayoutChangedEvent = EventManager.RegisterRoutedEvent("LayoutChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabGroup));
        EmptiedEvent = EventManager.RegisterRoutedEvent("Emptied", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabGroup));
    }

    internal enum TabGroupMode
    {
        Single,
        Horizontal,
        Vertical
    }

    public enum TabGroupOrientation
    {
        Vertical,
        Horizontal
    }
}
