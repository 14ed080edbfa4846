/*
 * Builds a report page that draws an assignment scheme's origin-destination paths and fixed routes
 * on an interactive network layout. Changes to network output, assignment output or the
 * AssignScheme property lead to CreateDocumentContent, which rebuilds the page through
 * PopulateLayoutDisplay. Each rebuild disposes the previous layout, clears the section and, if
 * there are routes, creates a new layout whose route sets depend on user display options. It then
 * attaches site and zone context menus, wraps the layout as a bitmappable block and shows or hides
 * the break-symbol note. The legend helpers at the end render elements into images placed in table
 * cells.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    public partial class AssignODPathsFlowDoc : BaseNetworkOutputFlowDocument
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Layout currently shown; each rebuild replaces it, and DisposeNetworkLayout must run
        /// first so the old one is unhooked and disposed.
        /// </summary>
        private NetworkLayout _networkLayout;

        /// <summary>
        /// Registered without a change callback, so setting it does not rebuild the page; the value
        /// is only copied into the layout at the next rebuild.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignODPathsFlowDoc));
        public NetworkLayout NetworkLayout { get { return _networkLayout; } }
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        /// <summary>
        /// Like MCClass, this is read only when the layout is rebuilt.
        /// </summary>
        public static DependencyProperty TripPerformanceIDProperty = DependencyProperty.Register("TripPerformanceID", typeof(int), typeof(AssignODPathsFlowDoc));
        public int TripPerformanceID
        {
            get { return (int)GetValue(TripPerformanceIDProperty); }
            set { SetValue(TripPerformanceIDProperty, value); }
        }


        public AssignODPathsFlowDoc() { InitializeComponent(); }

        protected override void NetworkOutputChanged(object sender, EventArgs e)
        {
            base.NetworkOutputChanged(sender, e);
            // Invoke runs the rebuild on the thread that owns the document and blocks the raising
            // thread until it finishes.
            try { Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CreateDocumentContent(); })); }
            catch { } // Exception when closing application
        }

        protected override void AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            base.AssignSchemeOutputChanged(sender, e);
            try { Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CreateDocumentContent(); })); }
            catch { } // Exception when closing application
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // When the scheme becomes null no rebuild runs, so the previously drawn content stays.
            if (AssignScheme != null) CreateDocumentContent();
        }

        /// <summary>
        /// Unhooks RouteAdded before disposing so a discarded layout no longer forwards routes; the
        /// field is nulled in finally even if Dispose throws, so repeat calls do nothing.
        /// </summary>
        public void DisposeNetworkLayout()
        {
            if (_networkLayout != null)
            {
                _networkLayout.RouteAdded -= _networkLayout_RouteAdded;
                try { _networkLayout.Dispose(); } catch { } finally { _networkLayout = null; }
            }
        }

        /// <summary>
        /// The new thread only posts the rebuild to the application dispatcher at Render priority
        /// and waits on it; the wait cursor is cleared in finally even if the rebuild throws.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            var thread = new System.Threading.Thread(() =>
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally { Mouse.OverrideCursor = null; }
                }));
            })
            {
                Priority = System.Threading.ThreadPriority.Normal
            };
            thread.Start();
        }

        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            DisposeNetworkLayout();
            sectionContainer.Blocks.Clear();
            // These early exits leave the section empty. For example, a scheme whose fixed and
            // assigned route collections are both empty shows nothing.
            if (Network == null || AssignScheme == null || AssignSchemeODFixedRoutes == null || AssignSchemeODAssignedRoutes == null) return;
            if (!AssignSchemeODFixedRoutes.Any() && !AssignSchemeODAssignedRoutes.Any()) return;

            // Network layout
            _networkLayout = new NetworkLayout(NetworkLayoutStyle.InteractiveNetwork, true, true, false)
            {
                AssignScheme = AssignScheme,
                Background = Brushes.Transparent,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
            };

            _networkLayout.IsAssignDisplay = true;


            // Bindings let arrow display and route-as-network display follow the user options
            // live, without a rebuild.
            _networkLayout.SetBinding(NetworkLayout.ShowRouteArrowsProperty, new System.Windows.Data.Binding("Show_route_movements") { Source = Classes.UserSettingsManager.UserOptions });
            _networkLayout.SetBinding(NetworkLayout.ShowRouteAsPartOfNetworkProperty, new System.Windows.Data.Binding("IsRouteShownAsPartOfNetwork") { Source = Classes.UserSettingsManager.Options_RouteOutput });

            _networkLayout.MCClass = MCClass;
            _networkLayout.TripPerformanceID = TripPerformanceID;

            _networkLayout.RouteAdded += _networkLayout_RouteAdded;

            // The options list must hold an entry for each route type, because the FirstOrDefault
            // result is dereferenced directly. If the flow option is off, that route set is left
            // unset and not drawn.
            if (Classes.UserSettingsManager.Options_AssignDisplayRouteOptions.FirstOrDefault(r => r.Type == AlroVex.SI.Resources.enumSIAssignTripTypes.OD_Paths).IsSelected_Flow)
                _networkLayout.AssignedRoutes = AssignSchemeODAssignedRoutes.ToList();

            if (Classes.UserSettingsManager.Options_AssignDisplayRouteOptions.FirstOrDefault(r => r.Type == AlroVex.SI.Resources.enumSIAssignTripTypes.Fixed_Routes).IsSelected_Flow)
                _networkLayout.Routes = AssignSchemeODFixedRoutes.ToList();

            _networkLayout.Network = AssignScheme.Network;

            // Add context menu item(s)
            foreach (var o in _networkLayout.Children)
            {
                FullZoneLayoutControl zoneControl;
                FullNetworkLayoutControl networkControl;

                SiteLayout nsControl;
                NetworkSite ns;

                // Site controls get the menu on their inner Layout and zone controls on theirs; a
                // control without a site or zone, or any other child, gets no menu.
                if ((networkControl = o as FullNetworkLayoutControl) != null)
                {
                    nsControl = networkControl.Layout;
                    ns = networkControl.NetworkSite;
                    if (ns != null) nsControl.ContextMenu = new NetworkSiteLayoutContextMenu(ns);
                }
                else if ((zoneControl = o as FullZoneLayoutControl) != null)
                {
                    var layout = zoneControl.Layout;
                    var zone = layout.Zone;
                    if (zone != null) layout.ContextMenu = new ZoneLayoutContextMenu(zone);
                }
            }

            // Keeps the page at least 50 units wider than the layout. For example, a 800-wide
            // layout sets 850 when unset, but leaves an existing 900 unchanged.
            if (double.IsNaN(base.MinPageWidth))
                base.MinPageWidth = _networkLayout.Width + 50d;
            else if (!double.IsNaN(_networkLayout.Width))
                base.MinPageWidth = Math.Max(base.MinPageWidth, _networkLayout.Width + 50d);

            // Copies render at four times the on-screen size, so an 800 by 600 layout copies as
            // 3200 by 2400.
            var imageContainer = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width * 4d,
                PreferredCopySourceHeight = _networkLayout.Height * 4d,
                PreferredCopyWidth = _networkLayout.Width * 4d,
                PreferredCopyHeight = _networkLayout.Height * 4d,
            };
            // Cleared again so the new container is the only block in the section.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(imageContainer);

            // Update summary text
            if (sectionBlueText.Blocks.Contains(paraBreakSymbolText)) sectionBlueText.Blocks.Remove(paraBreakSymbolText);
            // The note is removed first so repeated rebuilds never add it twice. It is put back
            // only if some connection on any leg of any site has a break symbol.
            if (AssignScheme.Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s)).Any(i => i.HasBreakSymbol))
            {
                sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
            }
        }

        #region--Additions to set route in matrices---------------------------------
        /// <summary>
        /// Forwards each added route to the main window's processing engine; the scheme passed is
        /// null if the route or its network is null. The main window must be a MainWindow or the
        /// cast throws.
        /// </summary>
        private static void _networkLayout_RouteAdded(object sender, NetworkLayout.RouteAddedEventArgs e)
        {
            ((MainWindow)Application.Current.MainWindow).ProcessingEngine.ProcessRoute((MainWindow)Application.Current.MainWindow, e.newRoute, e.newRoute?.Network?.AssignScheme);
        }
        #endregion

        #region Make output flow docs stronger

        /// <summary>
        /// Produces a centered, bordered text cell; if the resource is not found the foreground
        /// brush is null.
        /// </summary>
        protected TableCell createSpecialValueCell(string text)
        {
            var blockSubText = new Paragraph(new Run(text)) { TextAlignment = TextAlignment.Center, Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush };
            var cell = createCell(blockSubText);
            return cell;
        }

        protected TableCell createCell(Paragraph parag)
        {
            var cell = new TableCell() { BorderThickness = new Thickness(0.5), BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as System.Windows.Media.Brush, };
            cell.Blocks.Add(parag);
            return cell;
        }


        /// <summary>
        /// The rectangle takes its size from the named style, which PopulateLegendCell then uses to
        /// size the image.
        /// </summary>
        protected void PopulateLegendCellWithRectangle(TableCell cell, Brush brushFill)
        {
            var r = new System.Windows.Shapes.Rectangle();
            r.Style = TryFindResource("stylePhasingSummaryLegendColourRectangle") as Style;
            r.Fill = brushFill;
            PopulateLegendCell(cell, r);
        }

        /// <summary>
        /// The element becomes the Viewbox child, so it must not already have a parent. Measure and
        /// Arrange give it a layout before it is rendered to a bitmap of imageSourceSize, which is
        /// then shown at imageSize with uniform stretch.
        /// </summary>
        protected System.Windows.Controls.Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            var viewBox = new Viewbox();
            viewBox.Width = element.Width;
            viewBox.Height = element.Height;
            viewBox.Child = element;

            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();

            var image = new System.Windows.Controls.Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize)
            };
            return image;
        }


        protected void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Clearing first means repeated calls replace the cell's content rather than append to
            // it.
            cell.Blocks.Clear();

            var container = new Border();
            // The one-unit padding on each side adds two to each dimension. For example, a 20 by
            // 10 rectangle gives a 22 by 12 border, rendered as a 44 by 24 bitmap and shown at 22
            // by 12.
            container.Width = element.Width + 2;
            container.Height = element.Height + 2;
            container.Padding = new Thickness(1);
            container.Background = Brushes.Transparent;
            container.Child = element;

            var inlineContent = new InlineUIContainer(GenerateLegendImage(container, new Size(container.Width, container.Height), new Size(container.Width * 2, container.Height * 2)));
            inlineContent.BaselineAlignment = BaselineAlignment.Center;

            var p = new Paragraph(inlineContent);
            p.TextAlignment = TextAlignment.Center;
            p.Inlines.Add(new Run(""));

            p.Padding = new Thickness(7, 0, 0, 0);
            cell.Blocks.Add(p);
        }
        #endregion
    }
}
