/*
 * Builds a report flow document that shows an assignment scheme's network as a diagram with trip
 * bar charts, a colour legend and an optional break-symbol note. When the AssignScheme change
 * handler runs with a non-null scheme, CreateDocumentContent rebuilds everything. The rebuild
 * disposes any previous NetworkLayout, creates a new one configured from MCClass, AssignVolumeType
 * and user display options, attaches context menus to site and zone controls, widens the page to
 * fit, and places the layout in a bitmappable container. Legend swatches are rendered to bitmaps
 * through a Viewbox and placed in table cells.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using System.Threading;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignGATripsFlowDoc.xaml
    /// </summary>
    public partial class AssignGATripsFlowDoc : BaseAssignFlowDocument
    {
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// The layout currently shown in the document, owned by this instance; each rebuild
        /// disposes it and replaces it.
        /// </summary>
        private NetworkLayout _networkLayout;

        public AssignGATripsFlowDoc()
        {
            InitializeComponent();
        }

        public NetworkLayout NetworkLayout
        {
            get => _networkLayout;
        }

        /// <summary>
        /// Registered without a change callback, so changing MCClass later does not rebuild; the
        /// value is only copied into the layout when content is created.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignGATripsFlowDoc));

        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);
            set => SetValue(MCClassProperty, value);
        }

        /// <summary>
        /// Like MCClass, this is read only at build time and has no callback, so changing it alone
        /// does not refresh the diagram.
        /// </summary>
        public static DependencyProperty AssignVolumeTypeProperty = DependencyProperty.Register("AssignVolumeType", typeof(enumAssignVolumeTypes), typeof(AssignGATripsFlowDoc));

        public enumAssignVolumeTypes AssignVolumeType
        {
            get { return (enumAssignVolumeTypes)GetValue(AssignVolumeTypeProperty); }
            set { SetValue(AssignVolumeTypeProperty, value); }
        }

        /// <summary>
        /// A null scheme skips the rebuild and leaves the existing content in place.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (AssignScheme != null)
            {
                CreateDocumentContent();
            }

        }

        /// <summary>
        /// Any exception from Dispose is swallowed, and the finally block always clears the field,
        /// so a failing dispose never stops a later rebuild from creating a fresh layout.
        /// </summary>
        public void DisposeNetworkLayout()
        {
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

        /// <summary>
        /// The worker thread does no building itself; Dispatcher.Invoke runs the whole build
        /// synchronously on the UI thread at Render priority, and the thread only waits for it to
        /// finish.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            var t = new Thread(() =>
            {
                //
                // Switch to the GUI thread before accessing properties or anything else
                // UI-related
                //
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, () =>
                {
                    try
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Reset in finally so the wait cursor is cleared even when building
                        // throws.
                        Mouse.OverrideCursor = null;
                    }
                });
            })
            {
                Priority = ThreadPriority.Normal
            };
            t.Start();
        }

        protected override void CreateDocumentContent()
        {
            PopulateLayoutDisplay();            
        }

        private void PopulateLayoutDisplay()
        {
            // Clean up
            DisposeNetworkLayout();

            //
            //
            // Main layout
            //
            //

            _networkLayout = new NetworkLayout(NetworkLayoutStyle.PHFDisplay, true, true, false) { AssignScheme = AssignScheme };
            _networkLayout.Background = Brushes.Transparent;                

            _networkLayout.HorizontalAlignment = HorizontalAlignment.Left;
            _networkLayout.AssignVolumeType = AssignVolumeType;
            _networkLayout.MCClass = MCClass;
            _networkLayout.ShowIntrazonalTrips = UserSettingsManager.Options_GATripsDisplay.Include_Intrazonal_Trips;
            _networkLayout.GATripBarChartWidth = UserSettingsManager.Options_GATripsDisplay.GA_Trip_Bar_Width;
            _networkLayout.GATripBarChartHeight = UserSettingsManager.Options_GATripsDisplay.Max_GA_Trip_Bar_Height;
            _networkLayout.IsAssignDisplay = true;
            // The legend swatches are filled while the layout is being configured, before the
            // network is assigned.
            PopulateGATripLegend();
            _networkLayout.ShowGATripGraphs = true;
            // The network is assigned after every display option is set, and the context-menu loop
            // below runs afterwards, over whatever children the layout holds at that point.
            _networkLayout.Network = AssignScheme.Network;

            foreach (var ctrl in _networkLayout.Children)
            {
                // Only full site and full zone controls get menus; other children are ignored, and
                // a control with a null site or zone gets none.
                if (ctrl is FullNetworkLayoutControl)
                {
                    var fullLayoutControl = (FullNetworkLayoutControl)ctrl;
                    var siteLayout = fullLayoutControl.Layout;
                    var networkSite = fullLayoutControl.NetworkSite;

                    if (networkSite != null)
                        siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
                }
                else if (ctrl is FullZoneLayoutControl)
                {
                    var fullLayoutControl = (FullZoneLayoutControl)ctrl;
                    var zoneLayout = fullLayoutControl.Layout;
                    var zone = zoneLayout.Zone;

                    if (zone != null)
                        zoneLayout.ContextMenu = new ZoneLayoutContextMenu(zone);
                }
            }

            //
            // Width wrangling
            //
            if (double.IsNaN(MinPageWidth))
            {
                // The first build sets the minimum page width to the layout width plus a 50-unit
                // margin, and later builds can only grow it. For example, a current minimum of 600
                // with a 700-wide layout becomes 750, while a 500-wide layout leaves it at 600.
                MinPageWidth = _networkLayout.Width + 50;
            }
            else if (!double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
            }

            //
            // Containers
            //
            sectionContainer.Blocks.Clear();

            // The preferred copy sizes are four times the layout size, so a 300 by 200 layout
            // gives a 1200 by 800 copy.
            var imageContainer = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width*4,
                PreferredCopySourceHeight = _networkLayout.Height*4,
                PreferredCopyWidth = _networkLayout.Width*4,
                PreferredCopyHeight = _networkLayout.Height*4
            };
            sectionContainer.Blocks.Add(imageContainer);

            // The break-symbol paragraph is removed first and re-added only when needed, so
            // repeated rebuilds never duplicate it and it disappears once no leg connection
            // carries a break symbol.
            if (sectionBlueText.Blocks.Contains(paraBreakSymbolText))
                sectionBlueText.Blocks.Remove(paraBreakSymbolText);

            if (AssignScheme.Network.NetworkSites
                .SelectMany(s => s.NetworkLegs.SelectMany(l => l.NetworkLegConnection1s))
                .Any(i => i.HasBreakSymbol))
            {
                // When present, the paragraph always sits directly after paragraphBlueText.
                if (!sectionBlueText.Blocks.Contains(paraBreakSymbolText))
                    sectionBlueText.Blocks.InsertAfter(paragraphBlueText, paraBreakSymbolText);
            }

            //
            // Legend
            //
            sectionLegend.Blocks.Clear();

            // The null-conditional chain yields null when the report entry or its fragment entry
            // is missing. GetValueOrDefault treats that as false, so the legend is shown only when
            // the setting exists and is true.
            var genTripsVisibleSetReport = UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 404)?
                .StandardReportFragmentSettings.FirstOrDefault(f => f.ReportFragmentID == 40401)?.LegendVisible;

            if (genTripsVisibleSetReport.GetValueOrDefault())
            {
                sectionLegend.Blocks.Add(paraLegend);
            }
        }

        /// <summary>
        /// Builds a centred paragraph coloured with the footnote brush from resources, then wraps
        /// it in a bordered cell.
        /// </summary>
        protected TableCell createSpecialValueCell(string text)
        {
            Paragraph p = new Paragraph(new Run(text));

            p.TextAlignment = TextAlignment.Center;

            Brush footnoteMarkerBrush = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            p.Foreground = footnoteMarkerBrush;

            return createCell(p);
        }

        /// <summary>
        /// Each cell gets a 0.5 border using the dialog group-box brush resource.
        /// </summary>
        protected TableCell createCell(Paragraph parag)
        {
            TableCell cell = new TableCell
            {
                BorderThickness = new Thickness(0.5),

                BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush
            };

            cell.Blocks.Add(parag);

            return cell;
        }

        /// <summary>
        /// The rectangle's size comes from the looked-up style, and it is handed to
        /// PopulateLegendCell to be rendered to a bitmap.
        /// </summary>
        protected void PopulateLegendCellWithRectangle(TableCell cell, Brush brushFill)
        {
            Rectangle rect = new Rectangle();
            rect.Style = TryFindResource("stylePhasingSummaryLegendColourRectangle") as Style;
            rect.Fill = brushFill;

            PopulateLegendCell(cell, rect);
        }

        protected Image GenerateLegendImage(System.Windows.FrameworkElement element, System.Windows.Size imageSize, System.Windows.Size imageSourceSize)
        {
            Viewbox vbx = new Viewbox();

            // The Viewbox takes the element's explicit Width and Height, so the element needs
            // these set for measuring to give a usable size.
            vbx.Width = element.Width;
            vbx.Height = element.Height;

            vbx.Child = element;

            // Measure, Arrange and UpdateLayout force a layout pass on the detached tree, so the
            // element has a rendered size before it is captured.
            vbx.Measure(new Size(vbx.Width, vbx.Height));
            vbx.Arrange(new Rect(0, 0, vbx.Width, vbx.Height));
            vbx.UpdateLayout();

            // The image is displayed at imageSize while its bitmap is rendered at imageSourceSize,
            // and Uniform stretch scales the bitmap to fit.
            var image = new System.Windows.Controls.Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = AlroVex.SI.UI.Classes.GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize)    // finally the render target bitmap is set to the image source
            };
            return image;
        }


        protected void PopulateLegendCell(TableCell cell, System.Windows.FrameworkElement element)
        {
            // The cell is cleared first, so calling this again replaces the swatch instead of
            // adding another.
            cell.Blocks.Clear();

            var innerBorder = new Border();
            // The border is 2 units larger than the element in each dimension to hold its 1-unit
            // padding on every side. For example, a 16 by 10 swatch gives an 18 by 12 border,
            // shown at 18 by 12 from a 36 by 24 bitmap.
            innerBorder.Width = element.Width + 2;
            innerBorder.Height = element.Height + 2;
            innerBorder.Padding = new System.Windows.Thickness(1);
            innerBorder.Background = Brushes.Transparent;
            innerBorder.Child = element;



            InlineUIContainer inlineImageContainer = new InlineUIContainer(GenerateLegendImage(innerBorder, new Size(innerBorder.Width, innerBorder.Height), new Size(innerBorder.Width * 2, innerBorder.Height * 2)));
            inlineImageContainer.BaselineAlignment = BaselineAlignment.Center;

            Paragraph paragraph = new Paragraph(inlineImageContainer)
            {
                TextAlignment = TextAlignment.Center
            };

            paragraph.Inlines.Add(new Run(""));

            // A 7-unit left padding shifts the centred swatch slightly right within the cell.
            paragraph.Padding = new Thickness(7, 0, 0, 0);
            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Blue marks generated trips and orange marks attracted trips.
        /// </summary>
        public void PopulateGATripLegend()
        {
            // Populate table cells
            PopulateLegendCellWithRectangle(cellLegendGeneratedTripsImage, Brushes.Blue);
            PopulateLegendCellWithRectangle(cellLegendAttractedTripsImage, Brushes.Orange);
        }
    }
}
