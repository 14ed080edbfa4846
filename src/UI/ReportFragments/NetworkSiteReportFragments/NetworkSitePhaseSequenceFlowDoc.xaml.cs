/*
 * Builds a report flow document that shows, for one movement class, a tile for each phase of the
 * network site's current output sequence, followed by a footnote and a legend of sample arrows and
 * a marker. Setting NetworkSite subscribes the document to the site's ChangesSubmitted event and
 * rebuilds it at once; Refresh and that event rebuild it through a worker thread that hands the
 * work back to the application dispatcher. CreateDocumentContent runs the steps in a fixed order:
 * movement class name, phase tiles, footnotes, then legend. Each phase tile is a PhaseDisplay
 * inside a Viewbox, Grid and Border, laid out at a fixed size and wrapped in a
 * BitmappableInlineUIContainer. The bindings on the previous PhaseDisplays are cleared before new
 * tiles are built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSitePhaseSequenceFlowDoc.xaml
    /// </summary>
    public partial class NetworkSitePhaseSequenceFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Fields (3)

        /// <summary>
        /// Holds the PhaseDisplay controls made by the last populatePhases run, so their bindings
        /// can be cleared before the tiles are rebuilt.
        /// </summary>
        private List<PhaseDisplay> _listPhaseDisplays = new();

        /// <summary>
        /// Serializes background rebuilds: each worker holds this lock while its dispatcher call
        /// runs, so rebuilds started close together run one after another.
        /// </summary>
        private readonly object createDocumentContent_Lock = new();

        /// <summary>
        /// The 'MovementClass' dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MovementClassProperty
            = System.Windows.DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(NetworkSitePhaseSequenceFlowDoc), null);

        #endregion
        #region Properties (1)

        /// <summary>
        /// Gets or sets the movement class.
        /// </summary>
        public Movement_class MovementClass
        {
            // The property is registered without metadata or a change callback, so setting it does
            // not rebuild the document; the value is read the next time CreateDocumentContent
            // runs.
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }
        #endregion
        #region Constructors (1)

        /// <summary>
        /// Instantiate object.
        /// </summary>
        public NetworkSitePhaseSequenceFlowDoc()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods (11)

        // Public Methods (1)

        /// <summary>
        /// Force to re-render document.
        /// </summary>
        public void Refresh()
        {
            // Returns at once; the rebuild happens later on the dispatcher thread.
            CreateDocumentContentInBackground();
        }

        // Protected Methods (1)

        /// <summary>
        /// Handles the network site changed event.
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);
            // Detaches from the previous site so that its submitted changes no longer rebuild this
            // document.
            if ((args.OldValue as NetworkSite)?.Site is Site site)
            {
                site.ChangesSubmitted -= Site_ChangesSubmitted;
            }
            // If NetworkSite or its Site is null, nothing is subscribed and the existing content
            // is left as it is.
            if (NetworkSite != null)
            {
                if (NetworkSite.Site != null)
                {
                    NetworkSite.Site.ChangesSubmitted += Site_ChangesSubmitted;
                    // Builds synchronously on the calling thread, without the wait cursor used by
                    // the background path.
                    CreateDocumentContent();
                }
            }
        }

        private void CreateDocumentContentInBackground()
        {
            // The worker does no document work itself; WPF objects belong to the dispatcher
            // thread, so all the building happens inside the Invoke delegate.
            new Thread(delegate ()
            {
                lock (createDocumentContent_Lock)
                {
                    // Invoke blocks the worker until the delegate finishes, so the lock stays held
                    // for the whole rebuild. Render priority orders it among other queued
                    // dispatcher work.
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Render, delegate ()
                    {
                        try
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                            CreateDocumentContent();
                        }
                        finally
                        {
                            // Runs in finally, so the wait cursor is cleared even when the rebuild
                            // throws.
                            Mouse.OverrideCursor = null;
                        }
                    });
                }
            })
            {
                Priority = ThreadPriority.Normal
            }.Start();
        }

        /// <summary>
        /// Rebuilds through the dispatcher path rather than on the thread that raised the event.
        /// </summary>
        private void Site_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Create the content of flow document.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Needs NetworkSite, its Site and MovementClass to be non-null. Movement control data
            // is reset only while it has not yet been initiated, so data that is already set up is
            // kept.
            if (!NetworkSite.Site.IsMovControlDataInitiated)
            {
                NetworkSite.Site.ResetMovControlData();
            }
            runMCName.Text = MovementClass.Name_ForDisplay;
            populatePhases();
            populateFootnotes();
            populateLegendImages();
        }

        /// <summary>
        /// populate cell with site phase info
        /// </summary>
        public void populatePhases()
        {
            // Detaches each old PhaseDisplay from its binding sources before the list is dropped.
            foreach (PhaseDisplay pd in _listPhaseDisplays)
            {
                System.Windows.Data.BindingOperations.ClearAllBindings(pd);
            }
            _listPhaseDisplays.Clear();
            // Each rebuild replaces the tiles rather than appending to them.
            paragraphContainer.Inlines.Clear();
            // The Viewbox scales the PhaseDisplay to fit within 200 by 200, which stays inside the
            // 211 by 221 border after the 5-unit grid margin.
            double maxHeightBitmapSize = 200;
            // One converter instance is shared by every VAR and REF binding in the loop.
            var btv = new System.Windows.Controls.BooleanToVisibilityConverter();
            // ToArray takes a snapshot, so the loop iterates over a copy of the sorted phases.
            foreach (Phase phase in NetworkSite.SiteOutputset.CurrentOutputSequence.Sequence.SortedPhases.ToArray())
            {
                PhaseDisplay pd = new()
                {
                    Phase = phase
                };
                pd.Site = NetworkSite.Site;
                pd.MovementClass = MovementClass;
                _listPhaseDisplays.Add(pd);

                var tb = new TextBlock
                {
                    Text = string.Format(TryFindResource("reportPhaseNameForSequenceDisplayStringFormat") as string, phase.Name),
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                };
                // The VAR and REF labels share row 0 with the phase name and are right-aligned.
                // Through the converter each label is Visible when its phase flag is true and
                // Collapsed when it is false.
                var tbVar = new TextBlock
                {
                    Text = "VAR",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                tbVar.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("Is_variable") { Source = phase, Converter = btv });
                var tbRef = new TextBlock
                {
                    Text = "REF",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                tbRef.SetBinding(UIElement.VisibilityProperty, new System.Windows.Data.Binding("IsReferencePhase") { Source = phase, Converter = btv });

                // The viewbox sits in row 1, below the labels.
                var viewbox = new Viewbox
                {
                    Child = pd,
                    MaxHeight = maxHeightBitmapSize,
                    MaxWidth = maxHeightBitmapSize
                };
                var g = new Grid
                {
                    Margin = new Thickness(5, 5, 5, 5)
                };
                // Row 0 sizes to the labels; row 1 gives all the remaining height to the viewbox.
                g.RowDefinitions.Add(new() { Height = GridLength.Auto });
                g.RowDefinitions.Add(new() { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(tb, 0);
                Grid.SetRow(tbVar, 0);
                Grid.SetRow(tbRef, 0);
                Grid.SetRow(viewbox, 1);
                g.Children.Add(tb);
                g.Children.Add(tbVar);
                g.Children.Add(tbRef);
                g.Children.Add(viewbox);
                // The background is a 90-degree gradient from a pale blue-grey to white.
                var border = new Border
                {
                    Child = g,
                    BorderThickness = new(0.5),
                    BorderBrush = Brushes.DimGray,
                    Background = new LinearGradientBrush(System.Windows.Media.Color.FromRgb(245, 246, 251), System.Windows.Media.Colors.White, 90)
                };
                border.Width = 211;
                border.Height = 221;
                // The tile is not part of a visual tree, so layout is forced here. With 1000 by
                // 1000 available, the explicit 211 by 221 size sets the desired size.
                border.Measure(new(1000, 1000));
                var rectangle = border as UIElement;
                double x = 0;
                double y = 0;
                // Arrange is given the border's fixed 211 by 221, the same size the copy uses
                // below.
                rectangle.Arrange(new Rect(x, y, border.Width, border.Height));
                // Brings child layout up to date before the tile is handed to the container.
                border.UpdateLayout();
                // For a tile of 211 by 221, the maximum and preferred copy sizes are 211 by 221
                // and the copy source size is 422 by 442, twice each dimension.
                var bruic = new BitmappableInlineUIContainer(border)
                {
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height,
                };
                paragraphContainer.Inlines.Add(bruic);

            }

        }

        /// <summary>
        /// Display footnote
        /// </summary>
        private void populateFootnotes()
        {
            // The paragraph is found by name in the XAML. Clearing it first keeps repeated
            // rebuilds from duplicating the two footnote lines.
            Paragraph fn = (Paragraph)FindName("footnoteParagraph");
            fn.Inlines.Clear();
            fn.Inlines.Add(new Run("REF: Reference Phase"));
            fn.Inlines.Add(new LineBreak());
            fn.Inlines.Add(new Run("VAR: Variable Phase"));
        }


        /// <summary>
        /// Populate display of legend images on the page
        /// </summary>
        public void populateLegendImages()
        {
            // Each legend cell gets a south-pointing arrow whose brush is looked up in resources;
            // the running flag chooses between the running and stopped arrow styles. A missing
            // resource gives a null brush, because TryFindResource returns null when nothing is
            // found.
            PopulateLegendCellWithArrow(cellLegendImageNormalMov, TryFindResource("brushPhaseRunning") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageOpposed, TryFindResource("brushPhaseRunningOpposed") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, TryFindResource("brushMovementVehicleSlip") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, TryFindResource("brushMovementVehicleSlipOpposed") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageStoppedMov, TryFindResource("brushPhaseNotRunning") as Brush, running: false);
            PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, TryFindResource("brushPhaseNotRunningTurnOnRed") as Brush, running: false);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, TryFindResource("brushPhaseOtherMCRunning") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, TryFindResource("brushPhaseNotEnabled") as Brush, running: false);
            PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, TryFindResource("brushPhaseNotAllRunning") as Brush, running: true);
            PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, TryFindResource("brushMovementVehicleContinuous") as Brush, running: true);
            // This is the only caller that uses the returned arrow: its white fill gets
            // ApplyFakeDropShadow after the arrow has been placed in its cell.
            var arrowUndetected = PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, running: true);
            arrowUndetected.ApplyFakeDropShadow();

            // The phase transition marker is a 10 by 10 red circle, outlined with the
            // unselected-element brush.
            var phaseTransApplied = new Ellipse()
            {
                Stroke = TryFindResource("brushUnSelectedElement") as Brush,
                Fill = Brushes.Red,
                Width = 10,
                Height = 10
            };
            PopulateLegendCell(cellLegendImagePhaseTransApplied, phaseTransApplied);
        }

        /// <summary>
        /// Insert arrow element to legend cell
        /// </summary>
        /// <param name="cell">table cell for insert brush</param>
        /// <param name="brushFill">fill brush</param>
        /// <param name="running">displayed as movement running</param>
        /// <returns>created legend</returns>
        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            // Every legend arrow has the same orientation, destination and 0.85 scale, is not
            // selectable and differs only in brush and running state.
            var arrow = new Arrow()
            {
                UnselectedBrush = brushFill,
                Orientation = enumSILegOrientations.South,
                LocalDestination = enumSILocalTurns.S,
                IsSelectable = false,
                IsRunning = running,
                Scale = 0.85
            };
            PopulateLegendArrowCell(cell, arrow);
            return arrow;
        }

        /// <summary>
        /// Insert arrow to a cell for legend
        /// </summary>
        /// <param name="cell">cell for insert</param>
        /// <param name="element">element to insert</param>
        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            // Clearing first means repeated legend rebuilds replace the cell content rather than
            // stacking it.
            cell.Blocks.Clear();
            // Adding 2 to each dimension leaves room for the 1-unit padding on each side. For
            // example, an ArrowLength of 30 gives a border 32 wide and a copy source 64 wide.
            var border = new Border
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new(1),
                Background = Brushes.Transparent,
                Child = element
            };

            var p = new Paragraph(
                new BitmappableInlineUIContainer(border)
                {
                    BaselineAlignment = BaselineAlignment.Center,
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2,
                })
            {
                // Arrow samples are right-aligned in their cells; the marker cell below is
                // centered instead.
                TextAlignment = TextAlignment.Right
            };

            p.Inlines.Add(new Run(""));
            cell.Blocks.Add(p);
        }

        /// <summary>
        /// Insert element to a cell for legend
        /// </summary>
        /// <param name="cell">cell for insert</param>
        /// <param name="element">element to insert</param>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            // Sizing depends on the element having an explicit Width and Height; with WPF's
            // default NaN the border size would also be NaN. For the 10 by 10 ellipse the border
            // is 12 by 12 and the copy source is 24 by 24.
            Border border = new Border
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new(1),
                Background = Brushes.Transparent,
                Child = element
            };
            Paragraph p = new(new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2,
            })
            {
                TextAlignment = TextAlignment.Center
            };
            p.Inlines.Add(new Run(""));
            // Adds a 7-unit left inset on top of the centered alignment.
            p.Padding = new Thickness(7, 0, 0, 0);
            cell.Blocks.Add(p);
        }
        #endregion
    }
}
