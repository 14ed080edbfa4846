/*
 * Builds a report section that shows a route's time-distance diagram with an optional legend, an
 * interactive offsets button, and note paragraphs that explain why the diagram is missing or
 * incomplete. CreateDocumentContent creates the button, diagram and legend containers once, the
 * first time a Route is present. On every call it then shows or hides the legend paragraph and
 * passes the current Route and MCClass to the diagram. It continues to Refresh only when a
 * movement class is chosen and both route and network have output. Refresh clears the old drawing
 * and notes, then either inserts a blocking note or redraws the diagram and builds the legend
 * canvas. Changes to MCClass or to the template fragment run CreateDocumentContent again.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    /// <summary>
    /// Interaction logic for RouteTimeDistanceDiagramFlowDoc.xaml
    /// </summary>
    public partial class RouteTimeDistanceDiagramFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// No default value is given, so MCClass starts at 0, which makes CreateDocumentContent
        /// stop before any refresh. Every change re-runs CreateDocumentContent through the
        /// callback.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int),
            typeof(RouteTimeDistanceDiagramFlowDoc), new PropertyMetadata((s, e) => ((RouteTimeDistanceDiagramFlowDoc)s).OnMCClassChanged(e)));

        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        private void OnMCClassChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// These four fields are created together in CreateDocumentContent the first time a Route
        /// is set, and are reused by every later call and by Refresh, CleanCanvas and CreateLegend.
        /// </summary>
        private TimeDistanceDisplay tdDisplay;
        private BitmappableInlineUIContainer container;
        private Canvas legendCanvas;
        private BitmappableInlineUIContainer legend;

        public RouteTimeDistanceDiagramFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds only when a route is set; without one, CreateDocumentContent would build no
        /// controls anyway.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Route != null)
            {
                CreateDocumentContent();
            }
        }

        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.RoutePropertyChanged(e);
        }

        /// <summary>
        /// Checks version compatibility first, then the route's signal offset inputs. Only when the
        /// calculation code reports valid inputs does the modal dialog open, with the main window
        /// as owner.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            Route.Network.CheckVersionCompatibilityForInput();

            var signalOffsetCalcCode = Route.GetSignalOffsetCalcCode();

            if (signalOffsetCalcCode != enumSIRouteSignalOffsetCalcCode.SIRouteSignalOffsetCalcCode_ValidInputs)
            {
                string errorMessage = Route.SignalOffsetCalcCodeToString(signalOffsetCalcCode);

                // A route with an empty name is shown as "NA"; the second placeholder holds the
                // text for the failing calculation code.
                MessageBox.Show(string.Format((Application.Current.TryFindResource("msgboxtextInteractiveOffsetsInvalidRoute") as string), (Route.Name == "" ? "NA" : Route.Name), errorMessage), (Application.Current.TryFindResource("dialogTitleInteractiveOffsets") as string),
                    MessageBoxButton.OK, MessageBoxImage.Warning);

                return;
            }

            //Has valid input data
            var dlg = new Windows.NetworkWindows.RouteInteractiveOffsetsDialog
            {
                Route = Route,
                Owner = Application.Current.MainWindow
            };

            // Blocks until the dialog closes; this method refreshes nothing afterwards.
            dlg.ShowDialog();

        }

        protected override void CreateDocumentContent()
        {
            // Used only as the fallback when no user template fragment is attached: the
            // LegendVisible flag of the first fragment setting of standard report 306.
            bool showAllSignalTimingData = UserSettingsManager.StandardReportSettings
                .Where(s => s.ReportID == 306)
                .FirstOrDefault().StandardReportFragmentSettings
                .FirstOrDefault().LegendVisible;

            bool legendVisible = UserRepTemplateReportFragment?.LegendVisible ?? false;

            // A template fragment takes precedence, even when its LegendVisible is false.
            bool showLegend = UserRepTemplateReportFragment != null ? legendVisible : showAllSignalTimingData;

            // The controls are built only once. If Route is still null here, nothing is built,
            // legend stays null, and the legend block below is skipped.
            if (tdDisplay == null && Route != null)
            {
                #region Interactive Offsets Button

                var btn = new Button
                {
                    Style = (this.TryFindResource("styleSIButtonInDialog") as Style),
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = new Run(this.TryFindResource("dialogtextInteractiveOffsetsButton") as string),
                    MinWidth = 100,
                    Margin = new Thickness(0)
                };

                btn.Click += ButtonViewDisplays_Click;

                // Inserted before the current first block, so the button sits at the top of the
                // section. Notes added later by Refresh go above it.
                sectionContainer.Blocks.InsertBefore(sectionContainer.Blocks.FirstBlock, new BlockUIContainer(btn) { LineHeight = 1 });

                // Appends a hidden button that cannot be clicked, in a block one line high. It
                // takes up layout space at the end of the section but is never seen.
                sectionContainer.Blocks.Add(new BlockUIContainer(new Button
                {
                    IsHitTestVisible = false,
                    Visibility = Visibility.Hidden
                })
                { LineHeight = 1 });

                #endregion

                #region Time-Distance Diagram

                tdDisplay = new TimeDistanceDisplay()
                {
                    Width = 620,
                    Background = Brushes.White
                };

                tdDisplay.IsAssignRouteDisplay = false;	// Optimise
                tdDisplay.Route = Route;
                tdDisplay.MCClass = MCClass;

                legendCanvas = new Canvas()
                {
                    Width = 400
                };

                // The copy source is twice the on-screen size and the copy is the on-screen size.
                // For example, Width 620 gives a source width of 1240 and a copy width of 620.
                // These values are recomputed after each Refresh.
                container = new BitmappableInlineUIContainer(tdDisplay)
                {
                    PreferredCopySourceHeight = tdDisplay.Height * 2.0,
                    PreferredCopySourceWidth = tdDisplay.Width * 2.0,
                    PreferredCopyHeight = tdDisplay.Height,
                    PreferredCopyWidth = tdDisplay.Width
                };

                paraDisplay.Inlines.Add(container);

                #endregion

                #region Legend

                legend = new BitmappableInlineUIContainer(legendCanvas)
                {
                    PreferredCopySourceHeight = legendCanvas.Height * 2.0,
                    PreferredCopySourceWidth = legendCanvas.Width * 2.0,
                    PreferredCopyHeight = legendCanvas.Height,
                    PreferredCopyWidth = legendCanvas.Width,
                    PreferredCopyMaxHeight = legendCanvas.Height,
                    PreferredCopyMaxWidth = legendCanvas.Width
                };

            }

            if (legend != null)
            {
                if (showLegend)
                {
                    // The Contains checks keep repeated calls from adding paraLegend or the legend
                    // inline twice. The legend paragraph always goes directly after the display
                    // paragraph.
                    if (sectionContainer != null && !sectionContainer.Blocks.Contains(paraLegend))
                        sectionContainer.Blocks.InsertAfter(FindName("paraDisplay") as Block, paraLegend);

                    if (!paraLegend1.Inlines.Contains(legend))
                        paraLegend1.Inlines.Add(legend);
                }
                else if (sectionContainer != null && sectionContainer.Blocks.Contains(paraLegend))
                {
                    sectionContainer.Blocks.Remove(paraLegend);
                }

                #endregion
            }

            // Runs on every call, so a new Route or MCClass reaches an existing diagram even when
            // the refresh below is skipped.
            if (tdDisplay != null && Route != null)
            {
                tdDisplay.Route = Route;
                tdDisplay.MCClass = MCClass;
            }

            // Refresh only happens with a chosen movement class, a route attached to a network,
            // and output for both route and network. Otherwise the method stops here.
            if (MCClass == 0)
                return;

            if (Route == null)
                return;

            if (Route.Network == null)
                return;

            if (!Route.HasRouteOutput)
                return;

            if (!Route.Network.HasNetworkOutput)
                return;

            try
            {
                Refresh();

                // For horizontal directions, height and width are swapped. For example, a
                // horizontal diagram 620 wide and 400 high gets a source height of 1240, a source
                // width of 800, a copy height of 620 and a copy width of 400.
                container.PreferredCopySourceHeight = IsVertical()
                    ? tdDisplay.Height * 2.0
                    : tdDisplay.Width * 2.0;

                container.PreferredCopySourceWidth = IsVertical()
                    ? tdDisplay.Width * 2.0
                    : tdDisplay.Height * 2.0;

                container.PreferredCopyHeight = IsVertical()
                    ? tdDisplay.Height
                    : tdDisplay.Width;

                container.PreferredCopyWidth = IsVertical()
                    ? tdDisplay.Width
                    : tdDisplay.Height;

                // CreateLegend has just set legendCanvas.Height during Refresh, so the legend copy
                // sizes are recomputed from the current canvas.
                legend.PreferredCopySourceHeight = legendCanvas.Height * 2.0;
                legend.PreferredCopySourceWidth = legendCanvas.Width * 2.0;
                legend.PreferredCopyHeight = legendCanvas.Height;
                legend.PreferredCopyWidth = legendCanvas.Width;
                legend.PreferredCopyMaxHeight = legendCanvas.Height;
                legend.PreferredCopyMaxWidth = legendCanvas.Width;

                if (showLegend)
                {
                    // The first flag is true only when the user's movement signal timing display
                    // option is Realistic.
                    Reports.ReportCommon.CreateSignalTimingLegend(tableLegend2,
                        UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true);
                }
            }
            catch (Exception) { }
        }

        public bool CreateDocumentContentSucceeded { get; private set; } = false;

        /// <summary>
        /// Needs Route and the controls built by CreateDocumentContent, because CleanCanvas and the
        /// loops below dereference them.
        /// </summary>
        public void Refresh()
        {
            CleanCanvas();

            // Removes every paragraph tagged "Note" so that repeated refreshes do not stack notes.
            // ToList copies the matches first, so the block collection is not changed while it is
            // being enumerated.
            sectionContainer.Blocks.OfType<Paragraph>()
                .Where(p => p.Tag is string && (string)p.Tag == "Note")
                .ToList()
                .ForEach(p => sectionContainer.Blocks.Remove(p));

            Run noteRun = new Run();
            bool hasNote = false;

            int numCoordinatedNotInCCG = Route.SortedSignalNetworkSites_NotInCCG.Count(nws => nws.IsEffectiveCoordinated);
            int numCoordinatedMainRoute = Route.SortedCCG_Distinct.Count(c => c.IsEffectiveCoordinated);

            // The selected movement class has no flow along the route
            if (Route.MCClasses_ExistWithVolumeInAllPath.FirstOrDefault(m => m == MCClass) == 0)
            {
                hasNote = true;
                // The movement class name comes from a resource key built from the number; for
                // example, class 3 looks up "mc_name_3".
                noteRun.Text = string.Format(this.TryFindResource("reportTimeDistanceNoteZeroFlow") as string,
                    this.TryFindResource("mc_name_" + MCClass) as string);
            }

            // True for exactly one distinct CCG with more than one site, no coordinated sites
            // outside any CCG, and no zero-flow note already set.
            bool singleCCGWithSeveralSites = Route.SortedCCG_Distinct.Count() == 1
                && Route.SortedCCG_Distinct.FirstOrDefault().SortedNetworkSites.Count() > 1
                && numCoordinatedNotInCCG == 0
                && !hasNote;

            // Not enough coordinated signals to draw the diagram
            if (!singleCCGWithSeveralSites
                && numCoordinatedNotInCCG + numCoordinatedMainRoute < 2
                && (numCoordinatedMainRoute != 1 || Route.SortedCCG_Distinct.FirstOrDefault().SortedNetworkSites.Count() <= 1))
            {
                // This note applies when fewer than two coordinated CCGs and sites exist, unless
                // exactly one CCG is coordinated and has more than one site. For example, one
                // coordinated site outside any CCG and no CCG gives a total of 1, so the note is
                // shown. The || short-circuits, so the first CCG is read only when exactly one is
                // coordinated. When both notes apply, this text replaces the zero-flow text.
                hasNote = true;
                noteRun.Text = this.TryFindResource("reportTimeDistanceNoteNotEnoughSignals") as string;
            }

            // A blocking note ends the refresh after the canvases have been cleaned, so neither
            // the diagram nor the legend is drawn.
            if (hasNote)
            {
                InsertNoteParagraph(noteRun);
                return;
            }

            // The loop stops at the first site that needs the uncoordinated note. A site in an
            // uncoordinated CCG triggers the note only if another site on its route belongs to a
            // different CCG; it never reaches the checks below. A site without a CCG triggers the
            // note when it is neither coordinated nor continuous for the selected movement class.
            foreach (var routeSite in Route.RouteNwSites)
            {
                if (routeSite.NetworkSite.NetworkCCG != null)
                {
                    if (routeSite.NetworkSite.NetworkCCG.IsEffectiveCoordinated)
                        continue;

                    // Only sites that share the route with sites of a different CCG
                    if (!routeSite.Route.SortedRouteNwSites.Any(
                        rs => (rs != routeSite) && (rs.NetworkSite.NetworkCCG != routeSite.NetworkSite.NetworkCCG)))
                        continue;

                    noteRun.Text = this.TryFindResource("reportTimeDistanceNoteUncoordinated") as string;
                    break;
                }

                if (routeSite.NetworkSite.IsEffectiveCoordinated)
                    continue;

                if (routeSite.IsRouteSiteODMCContinuous(MCClass))
                    continue;

                noteRun.Text = this.TryFindResource("reportTimeDistanceNoteUncoordinated") as string;
                break;
            }

            try
            {
                // A note paragraph is inserted even when the loop set no text, giving an empty
                // run. Because it is tagged "Note", the next Refresh removes it.
                InsertNoteParagraph(noteRun);

                tdDisplay.Refresh();
                CreateLegend();
            }
            catch (Exception) { }
        }

        private void InsertNoteParagraph(Run noteRun)
        {
            // First() requires at least one block. Because each note goes before the current first
            // block, notes appear above the interactive offsets button.
            sectionContainer.Blocks.InsertBefore(sectionContainer.Blocks.First(), new Paragraph(noteRun)
            {
                FontFamily = new FontFamily("Arial"),
                FontSize = 11,
                Foreground = (Brush)this.TryFindResource("brushTextBlockNote"),
                Tag = "Note"
            });
        }

        private void CleanCanvas()
        {
            tdDisplay.CleanCanvas();
            legendCanvas.Children.Clear();
        }
        
        /// <summary>
        /// The 180×180 preview image sits at the canvas origin. The direction text, arrows and
        /// labels use a left edge of 130 for horizontal diagrams or 200 for vertical ones, with
        /// labels 45 further right. The canvas height is 180 for horizontal diagrams and 108 (180 ×
        /// 0.6) for vertical ones, so with clipping the preview image is cut off at 108 in the
        /// vertical case.
        /// </summary>
        private void CreateLegend()
        {
            double legendHeight = 180;
            double horizontalLegendLeft = 130;
            double verticalLegendLeft = 200;
            double col2MarginLeft = 45; 
            double directionTextTop = 30;
            double mainRouteTop = 50;
            double reverseRouteTop = 70;

            Image legendPreviewImage = GetPreviewImage();
            legendCanvas.Children.Add(legendPreviewImage);

            double legendImageLeft = IsVertical() ? verticalLegendLeft : horizontalLegendLeft;

            TextBlock legendMainRouteDirection = new TextBlock()
            {
                FontSize = 12,
                Text = GetLegendDirectionText()
            };

            legendCanvas.Children.Add(legendMainRouteDirection);
            Canvas.SetLeft(legendMainRouteDirection, legendImageLeft);
            Canvas.SetTop(legendMainRouteDirection, directionTextTop);

            Image mainRouteImage = new Image()
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/TD_main_arrow.png")),
                Width = 30,
                Height = 13
            };
            legendCanvas.Children.Add(mainRouteImage);
            Canvas.SetLeft(mainRouteImage, legendImageLeft);
            Canvas.SetTop(mainRouteImage, mainRouteTop);

            var mainRoutetxt = new TextBlock()
            {
                FontSize = 12,
                Text = "Main Route"
            };

            legendCanvas.Children.Add(mainRoutetxt);
            Canvas.SetLeft(mainRoutetxt, legendImageLeft + col2MarginLeft);
            Canvas.SetTop(mainRoutetxt, mainRouteTop);

            // The reverse-route row is added only when the diagram shows the reverse route.
            if (tdDisplay.ShowReverseRoute)
            {
                Image reverseRouteImage = new Image()
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Images/TD_reverse_arrow.png")),
                    Width = 30,
                    Height = 9
                };

                legendCanvas.Children.Add(reverseRouteImage);
                Canvas.SetLeft(reverseRouteImage, legendImageLeft);
                Canvas.SetTop(reverseRouteImage, reverseRouteTop);

                var txt = new TextBlock()
                {
                    FontSize = 12,
                    Text = "Reverse Route"
                };

                legendCanvas.Children.Add(txt);
                Canvas.SetLeft(txt, legendImageLeft + col2MarginLeft);
                Canvas.SetTop(txt, reverseRouteTop);
            }

            legendCanvas.Height = IsVertical() ? legendHeight * 0.6 : legendHeight;
            legendCanvas.ClipToBounds = true;

            // Two transparent 1×1 rectangles are placed at (0,0) and at (Width, Height), for
            // example (400, 180) for a horizontal diagram. The far one starts exactly at the clip
            // edge.
            var rect1 = new System.Windows.Shapes.Rectangle()
            {
                Height = 1,
                Width = 1,
                Fill = System.Windows.Media.Brushes.Transparent,
            };
            Canvas.SetLeft(rect1, legendCanvas.Width);
            Canvas.SetTop(rect1, legendCanvas.Height);
            legendCanvas.Children.Add(rect1);

            var rect2 = new System.Windows.Shapes.Rectangle()
            {
                Height = 1,
                Width = 1,
                Fill = System.Windows.Media.Brushes.Transparent,
            };
            Canvas.SetLeft(rect2, 0);
            Canvas.SetTop(rect2, 0);
            legendCanvas.Children.Add(rect2);
        }

        private Image GetPreviewImage()
        {
            // Builds the image path from the direction and the reverse flag. For example,
            // LeftToRight with the reverse route shown gives TD_Left_reverse.png. RightToLeft maps
            // to "Right", and any other value gives TD_.png or TD__reverse.png.
            TimeDistanceDiagramDirection tdDirection = tdDisplay.Direction;
            string directionName, suffix;

            switch (tdDirection)
            {
                case TimeDistanceDiagramDirection.Up: directionName = "Up"; break;
                case TimeDistanceDiagramDirection.Down: directionName = "Down"; break;
                case TimeDistanceDiagramDirection.LeftToRight: directionName = "Left"; break;
                case TimeDistanceDiagramDirection.RightToLeft: directionName = "Right"; break;
                // other circumstances not valid here
                default: directionName = ""; break;
            }

            suffix = tdDisplay.ShowReverseRoute ? "_reverse" : "";

            string legendPreviewImageUrl = string.Format("pack://application:,,,/Images/TD_{0}{1}.png", directionName, suffix);

            return new Image()
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(legendPreviewImageUrl)),
                Width = 180,
                Height = 180
            };
        }

        /// <summary>
        /// Any direction not listed yields an empty string, which leaves the direction line blank.
        /// </summary>
        private string GetLegendDirectionText()
        {
            TimeDistanceDiagramDirection tdDirection = tdDisplay.Direction;

            switch (tdDirection)
            {
                case TimeDistanceDiagramDirection.Up: return "Main Route Direction: Up (Vertical)";
                case TimeDistanceDiagramDirection.Down: return "Main Route Direction: Down (Vertical)";
                case TimeDistanceDiagramDirection.LeftToRight: return "Main Route Direction: Left to Right (Horizontal)";
                case TimeDistanceDiagramDirection.RightToLeft: return "Main Route Direction: Right to left (Horizontal)";

                // other circumstances not valid here
                default: return "";
            }
        }

        /// <summary>
        /// Only Up and Down count as vertical; every other direction value is treated as horizontal
        /// by the sizing code.
        /// </summary>
        private bool IsVertical()
        {
            if (tdDisplay.Direction == TimeDistanceDiagramDirection.Up || tdDisplay.Direction == TimeDistanceDiagramDirection.Down)
                return true;
            else
                return false;
        }
        
    }
}
