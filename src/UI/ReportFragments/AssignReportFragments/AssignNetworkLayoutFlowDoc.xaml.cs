#pragma warning disable CS1591
#pragma warning disable IDE0079
#pragma warning disable IDE1006
#pragma warning disable IDE0051
#pragma warning disable IDE0060
#pragma warning disable CA1050
#pragma warning disable CA1002
#pragma warning disable CA1822
#pragma warning disable CA1062
#pragma warning disable CA1303
#pragma warning disable IDE0160
#pragma warning disable IDE1006
#pragma warning disable IDE0079
#pragma warning disable IDE0060
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Graphics.Layout.Zone;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Becomes part of the report document for assign schemes
    /// </summary>
    public partial class AssignNetworkLayoutFlowDoc : BaseAssignFlowDocument
    {

        #region Constructors

        public AssignNetworkLayoutFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region properties

        static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        private NetworkLayout _networkLayout = null;
        /// <summary>
        /// Network layout control to decorate with contextual menu
        /// </summary>
        public NetworkLayout NetworkLayout
        {
            get => _networkLayout;
        }

        /// <summary>
        /// Registered without metadata, so the default is 0 and no change callback runs.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignNetworkLayoutFlowDoc));

        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        #endregion

        #region Regeneration stuff

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // A null scheme leaves the existing document content unchanged.
            if (this.AssignScheme is not null)
            {
                this.CreateDocumentContent();
            };
        }

        /// <summary>
        /// Dispose the current network layout control, and set the reference to null
        /// </summary>
        public void DisposeNetworkLayout()
        {
            // Any exception from Dispose is ignored, and the reference is always cleared, so a
            // later call will not dispose the same control twice.
            if (_networkLayout is not null)
                try
                {
                    _networkLayout.Dispose();
                }
                catch { }
                finally
                {
                    _networkLayout = null;
                }
        }

        private void CreateDocumentContentInBackground()
        {
            new Thread(new ThreadStart(() =>
            {
                // The new thread only hands the work back to the UI dispatcher at Render priority,
                // so CreateDocumentContent still runs on the UI thread. The wait cursor is cleared
                // in finally even if content creation throws.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        Mouse.OverrideCursor = null;
                    }
                }));
            }))
            { Priority = ThreadPriority.Normal }.Start();
        }


        /// <summary>
        /// This where all the work gets done, populating layouts and child elements as required
        /// </summary>
        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();
        }

        private void PopulateLayoutDisplay()
        {
            // The previous layout control is disposed before a new one is built, because every
            // scheme change regenerates the whole display.
            DisposeNetworkLayout();

            _networkLayout = new NetworkLayout(NetworkLayoutStyle.header_no | NetworkLayoutStyle.assign | NetworkLayoutStyle.layout_no, true, true, false)
            {
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left,
                IsAssignDisplay = true,
                AssignScheme = this.AssignScheme
            };

            // Children are enumerated after Network is assigned.
            _networkLayout.Network = this.AssignScheme.Network;
            

            // The legend section is emptied on every regeneration and is not refilled here.
            this.sectionLegend.Blocks.Clear();

            // Only site and zone layout children get context menus; all other children are left as
            // they are. A site without a NetworkSite or a zone without a view model gets no menu.
            foreach (object? o in _networkLayout.Children)
            {
                if (o is FullNetworkLayoutControl fullNetworkLayoutControl)
                {
                    SiteLayout siteLayout = fullNetworkLayoutControl.Layout;
                    NetworkSite networkSite = fullNetworkLayoutControl.NetworkSite;
                    if (networkSite is not null)
                    {
                        siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
                    }
                }
                else
                {
                    if (o is FullZoneLayoutControl fullZoneLayoutControl)
                    {
                        ZoneLayout zoneLayout = fullZoneLayoutControl.Layout;
                        AssignSchemeZone zoneViewModel = zoneLayout.Zone;
                        if (zoneViewModel is not null)
                        {
                            zoneLayout.ContextMenu = new ZoneLayoutContextMenu(zoneViewModel);
                        }
                    }
                }
            }

            // The page width is the layout width plus a 50 unit margin, so a layout 800 wide gives
            // 850. After the first time it only grows and never shrinks across regenerations. If
            // both the page width and the layout width are NaN, the page width stays NaN.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = this._networkLayout.Width + 50;
            }
            else if (!double.IsNaN(this._networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, this._networkLayout.Width + 50);
            }

            // set up the network layout control and add it to the document
            sectionContainer.Blocks.Clear();
            // The copy source and copy sizes are four times the layout size, so a 300 by 200
            // layout is copied at 1200 by 800.
            BitmappableBlockUIContainer container =
                new(this._networkLayout)
                {
                    PreferredCopySourceWidth = this._networkLayout.Width * 4,
                    PreferredCopySourceHeight = this._networkLayout.Height * 4,
                    PreferredCopyWidth = this._networkLayout.Width * 4,
                    PreferredCopyHeight = this._networkLayout.Height * 4
                };

            sectionContainer.Blocks.Add(container);

            //if we don't have a break symbol, remove the paragraph referring to it
            if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
            {
                sectionBlueText.Blocks.Remove(paraBreakSymbolText);
            }
            // The break-symbol paragraph is first taken out and then put back only when some leg
            // connection in the network has a break symbol. This keeps regeneration correct when
            // the scheme switches to a network without break symbols. When it is put back, it
            // always goes directly after paragraphBlueText.
            if (AssignScheme.Network.NetworkSites.SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s)).Any(i => i.HasBreakSymbol)
                && !sectionBlueText.Blocks.Contains(paraBreakSymbolText))
            {
                sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
            }
        }

        #endregion

        /// <summary>
        /// creates a cell that can be centred in both directions
        /// </summary>
        /// <param name="text"></param>
        protected TableCell createSpecialValueCell(string text)
        {
            // If the brush resource is not found, Foreground is set to null.
            Paragraph par = new(new Run(text)) { TextAlignment = TextAlignment.Center, Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush };
            return createCell(par);
        }

        /// <summary>
        /// creates a standard Table Cell for the Legend
        /// </summary>
        /// <param name="parag"></param>
        /// <returns></returns>
        protected TableCell createCell(Paragraph parag)
        {
            TableCell cell = new()
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush
            };
            cell.Blocks.Add(parag);
            return cell;
        }

        /// <summary>
        /// populates a legend cell with a plain rectangle of the given color
        /// </summary>
        protected void PopulateLegendCellWithRectangle(TableCell cell, Brush brushFill)
        {
            Rectangle rectangle = new()
            {
                Style = TryFindResource("stylePhasingSummaryLegendColourRectangle") as Style,
                Fill = brushFill
            };


            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// Generates an image from a given framework element. This method ensures that the 
        /// image returned is of an appropriate size and uses a viewbox so it retains its 
        /// scale after its been converted to an image.
        /// </summary>
        /// <param name="element">The element you want to render as an image.</param>
        /// <param name="imageSize">The size of the image you want to return</param>
        /// <param name="imageSourceSize">The size of the image you want to resize the element to (size of the image source)</param>
        /// <returns>Returns an image of the element</returns>
        protected Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            _ = Math.Ceiling(imageSourceSize.Width);
            _ = Math.Ceiling(imageSourceSize.Height);

            Viewbox viewBox = new()
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // The viewbox is measured and arranged at its own size so the element has a finished
            // layout before it is rendered to a bitmap.
            viewBox.Measure(new Size(viewBox.Width, viewBox.Height));
            viewBox.Arrange(new Rect(0, 0, viewBox.Width, viewBox.Height));
            viewBox.UpdateLayout();
            //make the image the same size as the viewbox, so as to maintain any scaling, so that the data can use the whole space.
            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        /// <summary>
        /// Populate a table cell with a given element - this will be turned into an image. Also sets alignment and text alignment to center.
        /// </summary>
        /// <param name="cell">The cell to populate</param>
        /// <param name="element">The framework element to make into a table cell</param>
        protected void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Existing blocks are cleared, so the cell holds only this image paragraph.
            cell.Blocks.Clear();
            Border border = new()
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            // The border adds 1 unit of padding on each side, so it is 2 larger than the element.
            // The bitmap is rendered at twice the border size and shown at the border size. For
            // example, a 20 by 10 element gives a 22 by 12 border, rendered to a 44 by 24 bitmap.
            InlineUIContainer inlineImage = new(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2))) { BaselineAlignment = BaselineAlignment.Center };
            Paragraph par = new(inlineImage) { TextAlignment = TextAlignment.Center };
            par.Inlines.Add(new Run());
            par.Padding = new(7, 0, 0, 0);
            cell.Blocks.Add(par);
        }
    }
}
