/*
 * A WPF slide panel that draws a site layout graphic and hosts it in a zoom-and-pan control,
 * rebuilding it when the site or the discipline class changes. Refresh disposes the current layout
 * and picks the inherited Site, falling back to the ISite property. It then creates a new
 * SiteLayout using DisciplineMCClass, subscribes to the layout's leg-click and context-menu events
 * and sets it as the zoom control's content. Those events are re-raised through the panel's own
 * events, so subscribers attach once to the panel rather than to each replaced layout.
 */
using System.Windows.Controls;
using System.IO;
using System.Windows.Markup;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Data.LayoutModel.Interfaces;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.SlidePanels.Site
    {
    /// <summary>
    /// Interaction logic for SiteLayoutSlidePanel.xaml
    /// </summary>

    public partial class SiteLayoutSlidePanel: SiteBasedSlidePanel
        {
        public SiteLayoutSlidePanel()
            {
            InitializeComponent();
            }

        //
        // POINTERS
        //

        public static DependencyProperty ISiteProperty = DependencyProperty.Register("ISite",
            typeof(ISite), typeof(SiteLayoutSlidePanel), new PropertyMetadata((s, e) => ((SiteLayoutSlidePanel)s).OnSiteChanged(e)));

        /// <summary>
        /// A change to this property runs OnSiteChanged through the registered callback, which
        /// rebuilds the layout. Refresh reads it only when the inherited Site is null.
        /// </summary>
        public ISite ISite
            {
            get
                {
                return (ISite)GetValue(ISiteProperty);
                }
            set
                {
                SetValue(ISiteProperty, value);
                }
            }

        //
        // SHOW HIDE SITE ICON SELECTION
        //

        public static DependencyProperty ShowSiteIconProperty =
            DependencyProperty.Register("ShowSiteIcon", typeof(bool), typeof(SiteLayoutSlidePanel),
            new PropertyMetadata(true));

        public bool ShowSiteIcon
            {
            get 
                {
                return (bool)GetValue(ShowSiteIconProperty);
                }
            set 
                { 
                SetValue(ShowSiteIconProperty, value); 
                }
            }

        //
        // SITE
        //

        private SiteLayout _layout;

        /// <summary>
        /// Holds the layout currently shown. It is null after DisposeLayout, or when the last
        /// Refresh found no site or failed to create one.
        /// </summary>
        public SiteLayout Layout
            {
            get
                {
                return _layout;
                }
            private set
                {
                _layout = value;
                }
            }

        /// <summary>
        /// Set to true to enable a context menu when right clicking on the Layout
        /// </summary>

        public static DependencyProperty ShowContextMenuProperty =
            DependencyProperty.Register("ShowContextMenu", typeof(bool), typeof(SiteLayoutSlidePanel), null);

        /// <summary>
        /// Registered without metadata, so it defaults to false and context menus on the layout are
        /// suppressed until it is set.
        /// </summary>
        public bool ShowContextMenu
            {
            get
                {
                return (bool)GetValue(ShowContextMenuProperty);
                }
            set
                {
                SetValue(ShowContextMenuProperty, value);
                }
            }

        //
        // DisciplineMCClass
        //

        public static DependencyProperty DisciplineMCClassProperty = DependencyProperty.Register("DisciplineMCClass",
          typeof(int), typeof(SiteLayoutSlidePanel), new PropertyMetadata((s, e) => ((SiteLayoutSlidePanel)s).OnDisciplineMCClassChanged(e)));

        public int DisciplineMCClass
            {
            get
                {
                return (int)GetValue(DisciplineMCClassProperty);
                }
            set
                {
                SetValue(DisciplineMCClassProperty, value);
                }
            }

        /// <summary>
        /// The class is passed into SiteLayout.Create, so any change rebuilds the whole layout
        /// rather than updating it.
        /// </summary>
        private void OnDisciplineMCClassChanged(DependencyPropertyChangedEventArgs e)
            {
            Refresh();
            }

        /// <summary>
        /// The base handling runs first, and the layout is rebuilt afterwards.
        /// </summary>
        protected override void OnSiteChanged(DependencyPropertyChangedEventArgs e)
            {
            base.OnSiteChanged(e);
            Refresh();
            }

        //
        // METHODS
        //

        private void DisposeLayout()
            {
            if (Layout != null)
                {
                // Handlers are removed before disposal so the old layout keeps no reference to
                // this panel.
                Layout.LegItemClicked -= Layout_LegItemClicked;

                Layout.ContextMenuOpening -= Layout_ContextMenuOpening;

                // Detaches the layout from the visual tree before it is disposed.
                zoomAndPanControl.Content = null;

                // Exceptions from Dispose are swallowed. The finally block still clears Layout, so
                // the next Refresh starts from null.
                try
                    {
                    Layout.Dispose();
                    }
                catch
                    { }
                finally
                    {
                    Layout = null;
                    }
                }
            }

        public override void Refresh()
            {
            DisposeLayout();

            // The inherited Site takes precedence, and ISite is only the fallback.
            ISite site = Site ?? ISite;

            if (site != null)
                {
                // Any failure while building is swallowed. If Create throws, Layout stays null and
                // the zoom control is left empty.
                try
                    {
                    Layout = SiteLayout.Create(
                        site,
                        enumSILayoutDisplayMode.DisplayOutput,
                        null,
                        6,
                        true,
                        true,
                        true,
                        false, 
                        1, 
                        null, 
                        null,
                        DisciplineMCClass,
                        0,
                        0,
                        true,
                        true,
                        null,
                        false);

                    Layout.LegItemClicked += Layout_LegItemClicked;

                    Layout.ContextMenuOpening += Layout_ContextMenuOpening;

                    zoomAndPanControl.Content = Layout;

                    // Highlighting is applied only after the layout has been placed in the zoom
                    // control.
                    Layout.UpdateHighlighting();
                    }
                catch
                    { }
                }
            }

        private void Layout_ContextMenuOpening(object sender, ContextMenuEventArgs e)
            {
            // Clearing the layout's ContextMenu while disabled stops any menu from showing.
            if (ShowContextMenu == false)
                Layout.ContextMenu = null;

            else if (e.OriginalSource is FrameworkElement)
                {
                // The SiteElement is carried in the Tag of the element that was right-clicked.
                // Clicks on untagged elements raise nothing.
                SiteElement siteLayoutElement = (e.OriginalSource as FrameworkElement).Tag as SiteElement;

                // The event is raised with the SiteElement as its sender, not the panel.
                if (LayoutContextMenuOpening != null && siteLayoutElement != null)
                    LayoutContextMenuOpening(siteLayoutElement, e);
                }
            }

        public event LegItemClickedEventHandler LegItemClicked;

        /// <summary>
        /// Forwards the layout's event unchanged, keeping the layout as the sender.
        /// </summary>
        private void Layout_LegItemClicked(object sender, LegItemClickedEventArgs e)
            {
            if (LegItemClicked != null)
                LegItemClicked(sender, e);
            }

        public event ContextMenuEventHandler LayoutContextMenuOpening;
  
        //
        // EVENT HANDLERS
        //

        private void panel_Loaded(object sender, RoutedEventArgs e)
            {
            // Fits the content to the viewport when the panel loads.
            zoomAndPanControl.ScaleToFit();
            }
        }
    }
