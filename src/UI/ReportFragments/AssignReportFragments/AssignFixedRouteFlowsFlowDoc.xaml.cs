/*
 * Builds a report section that draws the network layout for an assignment scheme's fixed
 * origin-destination routes. The base class's network-output, scheme-output and AssignScheme
 * change hooks all rebuild the content through CreateDocumentContent, which hands off to
 * PopulateLayoutDisplay. That method disposes the previous NetworkLayout and clears
 * sectionContainer. When a network, a scheme and at least one fixed route exist, it builds a new
 * layout, attaches context menus, shows or hides the break-symbol note, and adds the layout as a
 * block scaled four times. The _networkLayout field is the shared state between rebuilds and
 * disposal, and the remaining helpers build bordered table cells and legend images rendered to
 * bitmaps.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Zone;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using System.Data;
using System.Windows.Markup;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Handles output for the Assignment with Fixed Route Set functionality
    /// </summary>
    public partial class AssignFixedRouteFlowsFlowDoc : Controls.BaseNetworkOutputFlowDocument
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        #region Constructor
        public AssignFixedRouteFlowsFlowDoc() : base()
        {
            InitializeComponent();
        }
        #endregion

        /* **************   NETWORK LAYOUT    *****************/

        #region NetworkLayout Property
        private NetworkLayout _networkLayout;
        /// <summary>
        /// Gives read access to the layout from the last rebuild. It is null before the first
        /// build, after DisposeNetworkLayout, and after any rebuild where the scheme had no
        /// network, no scheme or no fixed routes.
        /// </summary>
        public NetworkLayout NetworkLayout
        {
            get
            {
                return _networkLayout;
            }
        }
        #endregion

        #region MCClass Dependency Property
        /// <summary>
        /// Registered with no metadata, so it has no change callback and defaults to 0. A new value
        /// reaches the layout only when the next rebuild copies it across.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(Int32), typeof(AssignFixedRouteFlowsFlowDoc), null);
        public Int32 MCClass { get { return (Int32)GetValue(MCClassProperty); } set { SetValue(MCClassProperty, value); } }
        #endregion

        #region TripPerformanceID Dependency Property
        /// <summary>
        /// Like MCClass, this has no change callback, so setting it alone does not redraw the
        /// layout. The value is read only during PopulateLayoutDisplay.
        /// </summary>
        public static DependencyProperty TripPerformanceIDProperty = DependencyProperty.Register("TripPerformanceID", typeof(Int32), typeof(AssignFixedRouteFlowsFlowDoc), null);
        public Int32 TripPerformanceID { get { return (Int32)GetValue(TripPerformanceIDProperty); } set { SetValue(TripPerformanceIDProperty, value); } }        
        #endregion

        #region EventHandlers

        /// <summary>
        /// The base handler runs first, then the rebuild is marshalled onto this element's
        /// dispatcher. Invoke blocks the caller until CreateDocumentContent finishes. Any exception
        /// from the rebuild is caught and not passed back to the raiser of the event.
        /// </summary>
        protected override void NetworkOutputChanged( object sender, EventArgs e )
        {
            base.NetworkOutputChanged( sender, e );

            try
            {
                this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new System.Action( () => CreateDocumentContent() ) );
            }
            catch
            {
            }
        }

        protected override void AssignSchemeOutputChanged( object sender, EventArgs e )
        {
            base.AssignSchemeOutputChanged( sender, e );

            try
            {
                this.Dispatcher.Invoke( System.Windows.Threading.DispatcherPriority.Normal, new Action( () =>
                {
                    CreateDocumentContent();
                } ) );
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called directly on a property change, without going through the dispatcher. A rebuild
        /// happens only when the new scheme is non-null. Setting the scheme to null leaves the
        /// existing content in place.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (this.AssignScheme != null)
            {
                CreateDocumentContent();
            }            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes the Network Layout object
        /// </summary>
        public void DisposeNetworkLayout()
        {
            // The finally block clears the field even if Dispose throws. A later rebuild therefore
            // never sees a half-disposed layout.
            if (_networkLayout != null)
            {
                try
                {
                    _networkLayout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    _networkLayout = null;
                }
            }
        }
        #endregion

        #region Flow Document Generation

        // We need to do the document creation out of the UI thread in case the user changes tabs while we are still creating the Flow Document
        // Re-entrant Flow Document generation causes "Objects does not match target type" exceptions.
        private void CreateDocumentContentInBackground()
        {
            // The new thread does no document work itself. It only queues the whole rebuild onto
            // the application dispatcher at Render priority and blocks until that finishes, so
            // CreateDocumentContent still runs on the UI thread. The finally block restores the
            // cursor even when the rebuild throws.
            Thread contentCreationThread = new Thread(new ThreadStart(() =>
            {
                // first thing on the new thread - invoke onto ui thread and set busy cursor
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                    }
                }));
            }));

            contentCreationThread.Priority = ThreadPriority.Normal;
            contentCreationThread.Start();
        }

        /// <summary>
        /// Clears the Flow Document and recreates the content with the current layout and scaling values
        /// It is very important for performance not to do anything else that creates a layout pass in this method
        /// because this method is called in a loop
        /// </summary>
        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            // The old layout is released and the container emptied before any checks run. If the
            // guard below fails, the section ends up empty and _networkLayout stays null.
            this.DisposeNetworkLayout();

            this.sectionContainer.Blocks.Clear();

            // Both a non-null route collection and at least one route are required. An empty route
            // set produces no layout at all.
            if (this.Network != null && this.AssignScheme != null && this.AssignSchemeODFixedRoutes != null && this.AssignSchemeODFixedRoutes.Any())
            {
                // create controls
                _networkLayout = new NetworkLayout(NetworkLayoutStyle.AssignFixedRoutes, true, true, false) { AssignScheme = this.AssignScheme };
                _networkLayout.Background = Brushes.Transparent;
                _networkLayout.HorizontalAlignment = HorizontalAlignment.Left;
                _networkLayout.IsAssignDisplay = true;
                // These two display options are bound rather than copied. Later changes to the
                // user settings update the live layout without a rebuild.
                _networkLayout.SetBinding(NetworkLayout.ShowRouteArrowsProperty, new Binding("Show_route_movements") { Source = UserSettingsManager.UserOptions });
                _networkLayout.SetBinding(NetworkLayout.ShowRouteAsPartOfNetworkProperty, new Binding("IsRouteShownAsPartOfNetwork") { Source = UserSettingsManager.Options_RouteOutput });
                // MCClass and TripPerformanceID are snapshots taken at build time. The route
                // sequence is materialised into a list, and the drawn network comes from the
                // scheme, not from this.Network.
                _networkLayout.MCClass = this.MCClass;
                _networkLayout.TripPerformanceID = this.TripPerformanceID;
                _networkLayout.Routes = AssignSchemeODFixedRoutes.ToList();
                _networkLayout.Network = this.AssignScheme.Network;

                // context menu
                foreach (UIElement child in _networkLayout.Children)
                {
                    // Each child is tried first as a site control and otherwise as a zone control,
                    // and children of any other type are skipped. Menus go on the inner Layout
                    // object, and only when a site or zone is actually attached.
                    FullNetworkLayoutControl netLayoutControl = child as Graphics.Layout.Network.FullNetworkLayoutControl;
                    Graphics.Layout.Site.SiteLayout siteLayout;
                    NetworkSite site;
                    FullZoneLayoutControl zoneLayoutControl;
                    ZoneLayout zoneLayout;
                    AssignSchemeZone zone;

                    if (netLayoutControl != null)
                    {
                        siteLayout = netLayoutControl.Layout;
                        site = netLayoutControl.NetworkSite;

                        if (site != null)
                        {
                            siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(site);
                        }
                    }
                    else
                    {
                        zoneLayoutControl = child as FullZoneLayoutControl;
                        if (zoneLayoutControl != null)
                        {
                            zoneLayout = zoneLayoutControl.Layout;
                            zone = zoneLayout.Zone;
                            if (zone != null)
                            {
                                zoneLayout.ContextMenu = new ZoneLayoutContextMenu(zone);
                            }
                        }
                    }
                }

                // Collects every leg connection marked with a break symbol across all legs of all
                // sites in the scheme's network. The query is lazy and is only evaluated by the
                // Any call below.
                var links = this.AssignScheme.Network.NetworkSites
                    .SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s))
                    .Where(i=>i.HasBreakSymbol);                    
                    
                // The break-symbol note is always removed first and put back only when needed.
                // This keeps at most one copy of it, always placed straight after
                // paragraphBlueText.
                if (this.sectionBlueText.Blocks.Contains(this.paraBreakSymbolText))
                    this.sectionBlueText.Blocks.Remove(this.paraBreakSymbolText);

                if (links.Any())
                {
                    if (!this.sectionBlueText.Blocks.Contains(this.paraBreakSymbolText))
                        this.sectionBlueText.Blocks.InsertAfter(this.paragraphBlueText, this.paraBreakSymbolText);
                }

                // Make copies and scale for display
                BitmappableBlockUIContainer blockContainer = new BitmappableBlockUIContainer(_networkLayout);
                // Both the source and the copy sizes are four times the layout size. For example,
                // a 500 by 300 layout yields 2000 by 1200 copies.
                blockContainer.PreferredCopySourceWidth = _networkLayout.Width * 4;
                blockContainer.PreferredCopySourceHeight = _networkLayout.Height * 4;
                blockContainer.PreferredCopyWidth = _networkLayout.Width * 4;
                blockContainer.PreferredCopyHeight = _networkLayout.Height * 4;

                // Clearing again just before the add leaves the container holding only this block.
                this.sectionContainer.Blocks.Clear();
                this.sectionContainer.Blocks.Add(blockContainer);

                // The minimum page width only grows, staying 50 units wider than the layout. From
                // NaN, an 800-wide layout gives 850. With an existing 900, an 800-wide layout
                // leaves it at 900, while a 1000-wide one raises it to 1050.
                if (double.IsNaN(this.MinPageWidth))
                    this.MinPageWidth = _networkLayout.Width + 50;
                else if (!double.IsNaN(_networkLayout.Width))
                    this.MinPageWidth = Math.Max(this.MinPageWidth, _networkLayout.Width + 50);
            }

        }

        /// <summary>
        /// Wraps centred text in a bordered cell. The text colour comes from the
        /// footnote-foreground resource, looked up with TryFindResource.
        /// </summary>
        protected System.Windows.Documents.TableCell createSpecialValueCell(string text)
        {
            var para = new Paragraph(new Run(text));
            para.TextAlignment = TextAlignment.Center;
            para.Foreground = this.TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            return createCell(para);
        }

        /// <summary>
        /// Returns the specified paragraph encased in a bordered table cell
        /// </summary>
        /// <param name="parag">The paragraph to be placed in the cell</param>
        protected System.Windows.Documents.TableCell createCell(Paragraph parag)
        {

            // Every cell gets a 0.5 border whose brush comes from the dialog group-box border
            // resource.
            var tableCell = new System.Windows.Documents.TableCell();

            tableCell.BorderThickness = new Thickness(0.5d);
            tableCell.BorderBrush = this.TryFindResource("brushDialogGroupBoxBorder") as Brush;
            tableCell.Blocks.Add(parag);

            return tableCell;
        }

        /// <summary>
        /// The rectangle is styled and filled, then handed to PopulateLegendCell. That method turns
        /// it into a bitmap image instead of placing the live shape in the cell.
        /// </summary>
        protected void PopulateLegendCellWithRectangle(System.Windows.Documents.TableCell cell, System.Windows.Media.Brush brushFill)
        {
            var rectangle = new System.Windows.Shapes.Rectangle();

            rectangle.Style = this.TryFindResource("stylePhasingSummaryLegendColourRectangle") as Style;
            rectangle.Fill = brushFill;

            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// When styles and images need to be exported as deisgn images the following method should help.
        /// </summary>
        protected Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            // The element becomes the Viewbox's child, so it must not already have a parent. It
            // also needs explicit Width and Height, because those sizes drive the measure and
            // arrange pass. That forced layout pass lets the element be rendered while it is not
            // in any visual tree. The resulting image is shown at imageSize but rendered from
            // imageSourceSize.
            var elementParent = new Viewbox();
            elementParent.Width = element.Width;
            elementParent.Height = element.Height;
            elementParent.Child = element;
            elementParent.Measure(new Size(elementParent.Width, elementParent.Height));
            elementParent.Arrange(new Rect(0, 0, elementParent.Width, elementParent.Height));
            elementParent.UpdateLayout();

            Image renderedImage = new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };

            return renderedImage;
        }

        /// <summary>
        /// Populates a table cell with a phasing summary legend element
        /// </summary>
        /// <param name="cell">The cell to be populated</param>
        /// <param name="element">The legend element.</param>
        protected void PopulateLegendCell(System.Windows.Documents.TableCell cell, FrameworkElement element)
        {
            // The cell is emptied first, so calling this again replaces its content rather than
            // adding to it.
            cell.Blocks.Clear();

            //Attach a border around the legend element so that the legend element is not cropped.
            Border borderForLegendElement = new Border();
            // The border adds one unit of padding on every side. A 20 by 10 element gives a 22 by
            // 12 border, shown at 22 by 12 and rendered from a 44 by 24 source for sharper output.
            borderForLegendElement.Width = element.Width + 2;
            borderForLegendElement.Height = element.Height + 2;
            borderForLegendElement.Padding = new Thickness(1);
            borderForLegendElement.Background = Brushes.Transparent;
            borderForLegendElement.Child = element;

            var elementAsImage = new InlineUIContainer(GenerateLegendImage(borderForLegendElement, new Size(borderForLegendElement.Width, borderForLegendElement.Height), new Size(borderForLegendElement.Width * 2, borderForLegendElement.Height * 2)));
            // Centring on the baseline lines the image up with the text of the paragraph that
            // holds it.
            elementAsImage.BaselineAlignment = BaselineAlignment.Center;
            var containerParagraph = new Paragraph(elementAsImage);

            containerParagraph.TextAlignment = TextAlignment.Center;
            containerParagraph.Inlines.Add(new Run(""));
            containerParagraph.Padding = new Thickness(7, 0, 0, 0);

            cell.Blocks.Add(containerParagraph);
        }
        #endregion
    }
}
