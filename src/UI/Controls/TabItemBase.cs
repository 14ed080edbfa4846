/*
 * An abstract WPF tab item that gives every tab in the grouped tab system its shared commands,
 * focus handling, header state and active-tab highlighting. The static constructor creates six
 * routed commands and binds them at class level. Split and close requests then reach the instance
 * handlers, which pass them on to the parent GroupedTabControl. Hover and selection changes are
 * copied onto the tab to the left through TabItemExtension attached properties. Loading, focus and
 * mouse clicks all lead to FocusOnContent, which moves focus into the tab's content and then calls
 * TabItemUpdated. TabItemUpdated clears the highlight on other tabs, highlights this tab and its
 * group, and makes this tab the ActiveTab of the selected TabManager.
 */
using Microsoft.Extensions.DependencyInjection;
using AlroVex.Licensing;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.TreeItems;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Subclasses must implement UpdateHeader and may override the focus, licence, selection and
    /// disposal hooks; an override of Dispose should call the base so bindings are still cleared.
    /// </summary>
    public abstract class TabItemBase : TabItem, IDisposable
    {
        #region Commands - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - 

        /// <summary>
        /// Each command field is assigned once in the static constructor and exposed only through a
        /// getter, so every instance shares the same RoutedCommand objects.
        /// </summary>
        private static RoutedCommand _NewVerticalTabGroupCommand;
        public static RoutedCommand NewVerticalTabGroupCommand => _NewVerticalTabGroupCommand;

        private static RoutedCommand _NewHorizontalTabGroupCommand;
        public static RoutedCommand NewHorizontalTabGroupCommand => _NewHorizontalTabGroupCommand;

        private static RoutedCommand _CloseAllTabsCommand;
        public static RoutedCommand CloseAllTabsCommand => _CloseAllTabsCommand;

        private static RoutedCommand _CloseAllButThisCommand;
        public static RoutedCommand CloseAllButThisCommand => _CloseAllButThisCommand;

        private static RoutedCommand _CloseOthersInThisGroupCommand;
        public static RoutedCommand CloseOthersInThisGroupCommand => _CloseOthersInThisGroupCommand;

        private static RoutedCommand _CloseThisGroupCommand;
        public static RoutedCommand CloseThisGroupCommand => _CloseThisGroupCommand;

        #endregion  - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - - -

        /// <summary>
        /// The commands must be created before the class command bindings below, because each
        /// binding captures the command object. Binding at class level to TabItemBase makes the
        /// handlers apply to every subclass, and each lambda casts the sender back to TabItemBase
        /// to reach the instance handler.
        /// </summary>
        static TabItemBase()
        {
            #region > With commands, the TabItemBase is the owner 

            _NewVerticalTabGroupCommand = new RoutedCommand("NewVerticalTabGroupCommand", typeof(TabItemBase));
            _NewHorizontalTabGroupCommand = new RoutedCommand("NewHorizontalTabGroupCommand", typeof(TabItemBase));
            _CloseAllTabsCommand = new RoutedCommand("CloseAllTabsCommand", typeof(TabItemBase));
            _CloseAllButThisCommand = new RoutedCommand("CloseAllButThisCommand", typeof(TabItemBase));
            _CloseOthersInThisGroupCommand = new RoutedCommand("CloseOthersInThisGroupCommand", typeof(TabItemBase));
            _CloseThisGroupCommand = new RoutedCommand("CloseThisGroupCommand", typeof(TabItemBase));

            // The three string properties default to an empty string rather than null, and
            // TabHighlighted defaults to false until TabItemUpdated sets it.
            TabNameProperty = DependencyProperty.Register("TabName", typeof(string), typeof(TabItemBase),
                new UIPropertyMetadata(string.Empty));
            FullTabNameProperty = DependencyProperty.Register("FullTabName", typeof(string), typeof(TabItemBase),
                new UIPropertyMetadata(string.Empty));
            TabTypeProperty = DependencyProperty.Register("TabType", typeof(string), typeof(TabItemBase),
                new UIPropertyMetadata(string.Empty));
            TabHighlightedProperty = DependencyProperty.Register("TabHighlighted", typeof(bool), typeof(TabItemBase),
                new UIPropertyMetadata(false));

            // Icon is registered as an attached property, so GetIcon and SetIcon can read and
            // write it on any UIElement, not only on tabs.
            IconProperty = DependencyProperty.RegisterAttached("Icon", typeof(System.Windows.Media.ImageSource), typeof(TabItemBase),
                new FrameworkPropertyMetadata(null));

            // Both split commands share SplitTabGroupCommand_CanExecute, while the four close
            // commands share CloseAllTabsCommand_CanExecute, which always enables them.
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_NewVerticalTabGroupCommand, (s, e) => ((TabItemBase)s).NewVerticalTabGroupCommand_Executed(e), (s, e) => ((TabItemBase)s).SplitTabGroupCommand_CanExecute(e)));
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_NewHorizontalTabGroupCommand, (s, e) => ((TabItemBase)s).NewHorizontalTabGroupCommand_Executed(e), (s, e) => ((TabItemBase)s).SplitTabGroupCommand_CanExecute(e)));
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_CloseAllTabsCommand, (s, e) => ((TabItemBase)s).CloseAllTabsCommand_Executed(e), (s, e) => ((TabItemBase)s).CloseAllTabsCommand_CanExecute(e)));
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_CloseAllButThisCommand, (s, e) => ((TabItemBase)s).CloseAllButThisCommand_Executed(e), (s, e) => ((TabItemBase)s).CloseAllTabsCommand_CanExecute(e)));
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_CloseOthersInThisGroupCommand, (s, e) => ((TabItemBase)s).CloseOthersInThisGroupCommand_Executed(e), (s, e) => ((TabItemBase)s).CloseAllTabsCommand_CanExecute(e)));
            CommandManager.RegisterClassCommandBinding(typeof(TabItemBase), new CommandBinding(_CloseThisGroupCommand, (s, e) => ((TabItemBase)s).CloseThisGroupCommand_Executed(e), (s, e) => ((TabItemBase)s).CloseAllTabsCommand_CanExecute(e)));

            #endregion
        }

        public TabItemBase()
        {
            // Both templates are looked up by key while the tab is being constructed, and
            // TryFindResource returns null when a key is not found.
            Template = (ControlTemplate)TryFindResource("controltemplateTabItemHeader");
            HeaderTemplate = (DataTemplate)TryFindResource("datatemplateTabItemHeader");

            // Loading runs FocusOnContent, so a newly shown tab takes focus and becomes the
            // highlighted active tab.
            Loaded += new RoutedEventHandler(TabItemBase_Loaded);
            // A right-click gives the tab focus, which then goes through OnGotFocus to
            // FocusOnContent and marks this tab as active.
            this.MouseRightButtonDown += new MouseButtonEventHandler(TabItemBase_MouseRightButtonDown);
        }

        internal abstract void UpdateHeader();

        /// <summary>
        /// FindName searches the tab's namescope, so the result is null when no element has that
        /// name.
        /// </summary>
        public BindableRun projectFileNameBindableRun => (BindableRun)FindName("ProjectFileNameBindableRun");

        /// <summary>
        /// Mouse enter and leave, and selection changes below, all refresh the left neighbour's
        /// view of this tab.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateNextTabProperties();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateNextTabProperties();
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            UpdateNextTabProperties();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            UpdateNextTabProperties();
        }

        /// <summary>
        /// Copies this tab's hover and selection state onto the tab just before it in the
        /// TabControl's Items, so that tab can react to the one after it. For example, with tabs A,
        /// B and C, hovering C (index 2) sets B's NextTabIsMouseOver to true. The first tab has no
        /// left neighbour, and an item that is not a TabItem is skipped.
        /// </summary>
        private void UpdateNextTabProperties()
        {
            TabControl tabControl = this.FindAncestor<TabControl>();

            if (tabControl == null) {
                return;
            }

            int index = tabControl.Items.IndexOf(this);

            if (index == 0) {
                return;
            }

            if (tabControl.Items.GetItemAt(index - 1) is TabItem previousTabItem) {
                TabItemExtension.SetNextTabIsMouseOver(previousTabItem, this.IsMouseOver);
                TabItemExtension.SetNextTabIsSelected(previousTabItem, this.IsSelected);
            }
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            FocusOnContent();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            CheckAndFocus();
        }

        /// <summary>
        /// Checks what control is active and set the appropriate focus if needed.
        /// </summary>
        protected void CheckAndFocus()
        {
            // The document viewer is searched for depth-first inside the content, and the focused
            // element is compared within the main window's focus scope.
            IInputElement focusableElement = this.FindVisualChild<FlowDocumentScrollViewer>((DependencyObject)this.Content);
            var content = this.Content as IInputElement;

            // If a viewer exists and does not yet have focus, focus is moved to it and the content
            // check is skipped.
            if (focusableElement != null
                && FocusManager.GetFocusedElement(Application.Current.MainWindow) != focusableElement)
            {
                FocusOnContent();
                return;
            }

            if (content != null
                && FocusManager.GetFocusedElement(Application.Current.MainWindow) != content)
            {
                FocusOnContent();
            }
        }

        private void TabItemBase_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Splitting is allowed only when the parent is a GroupedTabControl with more than one
        /// item. For example, a group holding one tab disables both split commands, and so does any
        /// other kind of parent.
        /// </summary>
        private void SplitTabGroupCommand_CanExecute(CanExecuteRoutedEventArgs e)
        {
            switch (Parent)
            {
                case GroupedTabControl tabGroup:
                    e.CanExecute = tabGroup.Items.Count > 1;
                    break;
                default:
                    e.CanExecute = false;
                    break;
            }
        }

        /// <summary>
        /// These handlers cast Parent to GroupedTabControl directly; setting Handled stops the
        /// routed command from being handled again further up the tree.
        /// </summary>
        private void NewVerticalTabGroupCommand_Executed(ExecutedRoutedEventArgs e)
        {
            ((GroupedTabControl)Parent).SplitVertically();
            e.Handled = true;
        }

        private void NewHorizontalTabGroupCommand_Executed(ExecutedRoutedEventArgs e)
        {
            ((GroupedTabControl)Parent).SplitHorizontally();
            e.Handled = true;
        }

        private void CloseAllTabsCommand_Executed(ExecutedRoutedEventArgs e)
        {
            ((GroupedTabControl)Parent).OnCloseAllTabs();
            e.Handled = true;
        }

        private void CloseAllButThisCommand_Executed(ExecutedRoutedEventArgs e)
        {
            ((GroupedTabControl)Parent).OnCloseAllTabsButThis(this);
            e.Handled = true;
        }

        private void CloseOthersInThisGroupCommand_Executed(ExecutedRoutedEventArgs e)
        {
            ((GroupedTabControl)Parent).OnCloseOthersInThisGroup(this);
            e.Handled = true;
        }

        /// <summary>
        /// The group passes itself as the group to be closed.
        /// </summary>
        private void CloseThisGroupCommand_Executed(ExecutedRoutedEventArgs e)
        {
            GroupedTabControl groupControl = (GroupedTabControl)Parent;
            groupControl.OnCloseThisGroup(groupControl);
            e.Handled = true;
        }

        /// <summary>
        /// Every close command is enabled regardless of the parent or the number of tabs.
        /// </summary>
        private void CloseAllTabsCommand_CanExecute(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Focuses on the embedded document viewer, or on the content if there is no document viewer.
        /// </summary>
        public virtual void FocusOnContent()
        {
            // A hidden tab or a missing main window ends the call early, so background tabs do not
            // take focus and TabItemUpdated does not change the highlight.
            if (!IsVisible || Application.Current.MainWindow == null) {
                return;
            }

            // The first FlowDocumentScrollViewer found depth-first takes priority over the content
            // itself.
            var focusableElement = this.FindVisualChild<FlowDocumentScrollViewer>((DependencyObject)this.Content);

            if (focusableElement != null) {
                FocusManager.SetFocusedElement(Application.Current.MainWindow, focusableElement);
            }
            else {
                var content = this.Content as IInputElement;

                if (content != null) {
                    FocusManager.SetFocusedElement(Application.Current.MainWindow, content);
                }
            }

            // Highlighting and the active-tab update run even when neither a viewer nor focusable
            // content was found.
            TabItemUpdated();
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of the requested type, or null when
        /// there is none. For a Grid holding [StackPanel[viewerA], viewerB], it returns viewerA,
        /// because the StackPanel is searched fully before the next sibling. This instance method
        /// takes precedence over an extension method with the same name.
        /// </summary>
        private childItem FindVisualChild<childItem>(DependencyObject obj)
                  where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);

                var innerChild = (child is childItem item)
                    ? item
                    : this.FindVisualChild<childItem>(child);

                if (innerChild != null)
                {
                    return innerChild;
                }
            }

            return null;
        }

        #region Dependency properties

        public string TabName
        {
            get => (string)GetValue(TabNameProperty);
            set => SetValue(TabNameProperty, value);
        }

        public string FullTabName
        {
            get => (string)GetValue(FullTabNameProperty);
            set => SetValue(FullTabNameProperty, value);
        }

        public string TabType
        {
            get => (string)GetValue(TabTypeProperty);
            set => SetValue(TabTypeProperty, value);
        }

        public bool TabHighlighted
        {
            get => (bool)GetValue(TabHighlightedProperty);
            set => SetValue(TabHighlightedProperty, value);
        }

        public static readonly DependencyProperty TabNameProperty;

        public static readonly DependencyProperty FullTabNameProperty;

        public static readonly DependencyProperty TabTypeProperty;

        public static readonly DependencyProperty TabHighlightedProperty;

        // With attached properties, the control is the owner

        public static readonly DependencyProperty IconProperty;

        public static ImageSource GetIcon(UIElement element) => (ImageSource)element.GetValue(IconProperty);

        public static void SetIcon(UIElement element, ImageSource value) => element.SetValue(IconProperty, value);

        #endregion

        #region Properties

        public TreeItemBase TreeItem { get; set; }

        /// <summary>
        /// Tries the name "documentViewer" first and falls back to "scrollviewerFlowDocument"; the
        /// result is null when neither name exists.
        /// </summary>
        public FlowDocumentScrollViewerEnhanced DocumentViewer => (FlowDocumentScrollViewerEnhanced)FindName("documentViewer") ?? (FlowDocumentScrollViewerEnhanced)FindName("scrollviewerFlowDocument");

        #endregion

        #region Methods

        /// <summary>
        /// Handles the Loaded event of the TabItemBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void TabItemBase_Loaded(object sender, RoutedEventArgs e)
        {
            FocusOnContent();
        }

        /// <summary>
        /// Only Hyperlink senders are handled. UseShellExecute opens the absolute URI with its
        /// default handler, and disposing the Process object only releases the handle without
        /// closing what was started.
        /// </summary>
        protected virtual void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            switch (sender)
            {
                case Hyperlink _:
                    using (Process appProcess = new Process())
                    {
                        appProcess.StartInfo.FileName = ((Hyperlink)sender).NavigateUri.AbsoluteUri;
                        appProcess.StartInfo.UseShellExecute = true;
                        appProcess.Start();
                    }

                    break;
            }
        }

        protected void ShowWarningMessage(string msg)
        {
            // The caption comes from a resource and is null if that key is not found.
            MessageBox.Show(Application.Current.MainWindow,
                            msg,
                            TryFindResource("msgboxtextWarningCaption") as string,
                            MessageBoxButton.OK,
                            MessageBoxImage.Warning);
        }

        public virtual void Dispose()
        {
            // Removes every binding set on this element.
            BindingOperations.ClearAllBindings(this);
        }

        /// <summary>
        /// Adds the licence category title.
        /// </summary>
        /// <param name="txtBlockLicense">The tab block license.</param>
        protected virtual void AddLicenceCategoryTitle(TextBlock txtBlockLicense)
        {
            // The inlines are cleared before the style and text are set, so earlier runs do not
            // remain next to the new text.
            txtBlockLicense.Inlines.Clear();
            txtBlockLicense.Style = TryFindResource("styleSIReportUnregisteredTrialText") as Style;
            LicenseManagerSingleton licenseManager = LicenseManagerSingleton.Instance;

            //Add License title if not registered
            switch ((enumSSLicenseCategory)licenseManager.GetValue(LicenseManagerSingleton.LicenseCategoryProperty))
            {
                case enumSSLicenseCategory.Trial:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedTrialVersion") as string;
                    break;
                case enumSSLicenseCategory.Preview:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedPreviewVersion") as string;
                    break;
                case enumSSLicenseCategory.Beta:
                    txtBlockLicense.Visibility = Visibility.Visible;
                    txtBlockLicense.Text = TryFindResource("reportUnlicensedBetaVersion") as string;
                    break;
                default:
                    txtBlockLicense.Visibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the licence category title.
        /// </summary>
        public virtual void updateLicenceCategoryTitle()
        {
        }

        /// <summary>
        /// Called when the tab item is selected.
        /// </summary>
        internal virtual void TabItemSelected()
        {
        }

        /// <summary>
        /// Called when the tab item gets updated.
        /// </summary>
        internal virtual void TabItemUpdated()
        {
            //Get main tab control
            TabManager tabManager = AlroVex.SI.UI.Extension.ExtensionMethods.FindChildren<TabControlManager>(Application.Current.MainWindow)[0].SelectedTabManager;

            // The always-true predicate returns every TabItemBase that the selected TabManager
            // holds, across all of its groups.
            IEnumerable<TabItemBase> tabs = tabManager.TryGetTabs<TabItemBase>(t => true);
            GroupedTabControl tabGroup = Parent as GroupedTabControl;

            //Clear highlighting of the other tabs and their groups
            foreach (TabItemBase tab in tabs)
            {
                // Only other tabs that are currently highlighted need clearing, and their group
                // loses its highlight as well.
                if (tab == this || !tab.TabHighlighted)
                    continue;

                tab.TabHighlighted = false;

                if (tab.Parent is GroupedTabControl otherGroup && otherGroup.IsHighlighted)
                    otherGroup.IsHighlighted = false;
            }

            // If this tab was already highlighted, the method stops after clearing the others, so
            // ActiveTab is not set again and no change notification is raised.
            if (TabHighlighted)
                return;

            TabHighlighted = true;

            //Set tab group if exists
            if (tabGroup != null)
                tabGroup.IsHighlighted = true;

            //Change active tab
            tabManager.ActiveTab = this;
            // The ActiveTab change is announced explicitly so that anything bound to it picks up
            // the new tab.
            tabManager.OnPropertyChanged("ActiveTab");
        }

        #endregion
    }
}
