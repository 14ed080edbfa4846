/*
 * Builds a flow-document report fragment that shows a route's time-distance diagram, a note
 * paragraph, an optional legend and a button that opens the interactive offsets dialog.
 * CreateDocumentContent runs when the MCClass or template fragment changes; it creates the diagram
 * controls once, shows or hides the legend paragraph, then calls Refresh when the route, scheme
 * and outputs are all present. Refresh clears the diagram and legend canvas and removes earlier
 * "Note" paragraphs. It then either adds a blocking note and stops, or adds a note paragraph
 * (possibly empty) and redraws the diagram and legend. The tdDisplay, container, legend and
 * legendCanvas fields are shared across these calls and stay null until the first build.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    public partial class AssignRouteTimeDistanceDiagramFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// Each change of MCClass runs OnMCClassChanged on the owning instance, which copies the
        /// value to the diagram and rebuilds the content.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty
            .Register("MCClass", typeof (int), typeof (AssignRouteTimeDistanceDiagramFlowDoc),
                      new PropertyMetadata((s, e) => ((AssignRouteTimeDistanceDiagramFlowDoc) s).OnMCClassChanged(e)));

        /// <summary>
        /// Created together with container, legendCanvas and legend on the first
        /// CreateDocumentContent call that has both a Route and an AssignScheme. The rest of the
        /// class treats a non-null tdDisplay as meaning all four exist.
        /// </summary>
        private TimeDistanceDisplay tdDisplay;
        private BitmappableInlineUIContainer container;
        private Canvas legendCanvas;
        private BitmappableInlineUIContainer legend;

        public AssignRouteTimeDistanceDiagramFlowDoc() {
            InitializeComponent();
        }

        /// <summary>
        /// Selects which class's flow the diagram and notes use. A value of 0 makes
        /// CreateDocumentContent return before Refresh.
        /// </summary>
        public int MCClass {
            get { return (int) GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        /// <summary>
        /// tdDisplay is still null before the first build, so only later changes reach the diagram
        /// directly. The first build copies MCClass itself.
        /// </summary>
        private void OnMCClassChanged(DependencyPropertyChangedEventArgs e) {
            if (tdDisplay != null) tdDisplay.MCClass = MCClass;
            CreateDocumentContent();
        }

        /// <summary>
        /// The template decides whether the legend is shown, so the content is rebuilt after the
        /// base class handles the change.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Unlike the other change handlers, this one only defers to the base class and does not
        /// rebuild the content here.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e) {
            base.AssignSchemePropertyChanged(e);
        }

        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e) {
            // The dialog opens only for routes whose offset calculation code is
            // SuccessFixCycleConstraints. Any other code shows a warning instead.
            switch (Route.GetSignalOffsetCalcCode()) {
                case SI.Resources.enumSIRouteSignalOffsetCalcCode.SuccessFixCycleConstraints:
                    new RouteInteractiveOffsetsDialog {Route = Route, Owner = Application.Current.MainWindow}.
                        ShowDialog();
                    break;
                default:
                    // The warning text is a resource format string filled with the route name, or
                    // "NA" when the name is empty, and the readable form of the offset code.
                    var offsetCodeStr = SI.Data.Route.SignalOffsetCalcCodeToString(Route.GetSignalOffsetCalcCode());
                    MessageBox.Show(
                        string.Format(
                            Application.Current.TryFindResource("msgboxtextInteractiveOffsetsInvalidRoute") as string,
                            Route.Name == "" ? "NA" : Route.Name,
                            offsetCodeStr),
                        Application.Current.TryFindResource("dialogTitleInteractiveOffsets") as string,
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                    break;
            }
        }

        /// <summary>
        /// Builds the controls only once, on the first call that has a Route and an AssignScheme,
        /// because tdDisplay stays null until then. Later calls only refresh the diagram, the notes
        /// and the legend.
        /// </summary>
        protected override void CreateDocumentContent() {
            // Reads the legend flag from the first fragment setting of the standard report
            // settings entry whose ReportID is 306.
            var showStandardLegend =
                UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 306).
                    StandardReportFragmentSettings.FirstOrDefault().LegendVisible;

            var showTemplateLegend = UserRepTemplateReportFragment != null &&
                                     UserRepTemplateReportFragment.LegendVisible.Value;

            // When a template fragment is attached, its LegendVisible value replaces the standard
            // setting.
            var showLegend = UserRepTemplateReportFragment != null ? showTemplateLegend : showStandardLegend;

            // tdDisplay is the marker for a finished build, so this block runs only once per
            // instance.
            if (tdDisplay == null && Route != null && AssignScheme != null) {
                var configButton = new Button {
                    Style = TryFindResource("styleSIButtonInDialog") as Style,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Content = new Run(TryFindResource("dialogtextInteractiveOffsetsButton") as string),
                    MinWidth = 100
                };

                configButton.Click += ButtonViewDisplays_Click;
                configButton.Margin = new Thickness(0);

                // The offsets button goes in a one-line block ahead of the first existing block.
                // Notes that Refresh inserts later at the top therefore appear above it.
                sectionContainer.Blocks.InsertBefore(
                    sectionContainer.Blocks.FirstBlock,
                    new BlockUIContainer(configButton) {
                        LineHeight = 1
                    });

                // Appends a hidden button that cannot be hit-tested, in a one-line block at the
                // end of the section.
                sectionContainer.Blocks.Add(new BlockUIContainer(
                    new Button() {
                        IsHitTestVisible = false,
                        Visibility = Visibility.Hidden
                    }) { LineHeight = 1 });

                // The diagram is 620 wide on a white background. Its Height is not set here, so
                // the sizes below copy whatever height the control reports.
                tdDisplay = new TimeDistanceDisplay {
                    Width = 620,
                    Background = Brushes.White
                };

                tdDisplay.IsAssignRouteDisplay = true;
                tdDisplay.Route = Route;
                tdDisplay.MCClass = MCClass;
                tdDisplay.AssignScheme = AssignScheme;

                legendCanvas = new Canvas {Width = 400};

                // The copy source sizes are set to twice the displayed sizes. They are recomputed
                // after each Refresh to follow the diagram's orientation.
                container = new BitmappableInlineUIContainer(tdDisplay) {
                    PreferredCopySourceHeight = tdDisplay.Height * 2,
                    PreferredCopySourceWidth = tdDisplay.Width * 2,
                    PreferredCopyHeight = tdDisplay.Height,
                    PreferredCopyWidth = tdDisplay.Width,
                };
                paraDisplay.Inlines.Add(container);

                // At this point legendCanvas has no height yet, so the height-based values are set
                // again after Refresh, once CreateLegend has sized the canvas.
                legend = new BitmappableInlineUIContainer(legendCanvas) {
                    PreferredCopySourceHeight = legendCanvas.Height * 2,
                    PreferredCopySourceWidth = legendCanvas.Width * 2,
                    PreferredCopyHeight = legendCanvas.Height,
                    PreferredCopyWidth = legendCanvas.Width,
                    PreferredCopyMaxHeight = legendCanvas.Height,
                    PreferredCopyMaxWidth = legendCanvas.Width
                };
            }

            // legend exists only after the first build, so legend visibility is not touched before
            // then.
            if (legend != null) {
                if (showLegend) {
                    // The Contains checks keep repeated calls from inserting paraLegend or the
                    // legend inline twice. paraLegend is placed directly after paraDisplay.
                    if (sectionContainer != null && !sectionContainer.Blocks.Contains(paraLegend)) {
                        sectionContainer.Blocks.InsertAfter(FindName("paraDisplay") as Block, paraLegend);
                    }

                    if (!paraLegend1.Inlines.Contains(legend))
                        paraLegend1.Inlines.Add(legend);
                }
                else if (sectionContainer != null && sectionContainer.Blocks.Contains(paraLegend)) {
                    // When hidden, the whole legend paragraph leaves the section. The legend
                    // inline stays in paraLegend1, so showing it again only reinserts the
                    // paragraph.
                    sectionContainer.Blocks.Remove(paraLegend);
                }
            }

            // Keeps the diagram bound to the current Route, even when the checks below stop before
            // a refresh.
            if (tdDisplay != null && Route != null) {
                tdDisplay.Route = Route;
            }

            // Refresh needs a non-zero class, a route with a network, and a scheme with network
            // output that has output for this route. Without all of these, the previous content is
            // left as it was.
            if (MCClass == 0 || Route == null || Route.Network == null || AssignScheme == null ||
                !AssignScheme.HasNetworkOutput || AssignScheme.GetRouteOutput(Route) == null) {
                return;
            }

            // Any exception while refreshing or sizing is caught and discarded, leaving the
            // document as far as it got.
            try {
                Refresh();

                // Horizontal directions swap the diagram's dimensions. With Width 620 and Height
                // H, a horizontal diagram gets copy height 620 and copy width H, and source sizes
                // 1240 and 2H.
                container.PreferredCopySourceHeight =
                    IsVertical()
                        ? tdDisplay.Height * 2
                        : tdDisplay.Width * 2;
                container.PreferredCopySourceWidth =
                    IsVertical()
                        ? tdDisplay.Width * 2
                        : tdDisplay.Height * 2;
                container.PreferredCopyHeight =
                    IsVertical() ? tdDisplay.Height : tdDisplay.Width;
                container.PreferredCopyWidth =
                    IsVertical() ? tdDisplay.Width : tdDisplay.Height;
                // legendCanvas now has the height CreateLegend gave it (108 or 180), so the legend
                // copy sizes are refreshed from it.
                legend.PreferredCopySourceHeight =
                    legendCanvas.Height * 2;
                legend.PreferredCopySourceWidth =
                    legendCanvas.Width * 2;
                legend.PreferredCopyHeight = legendCanvas.Height;
                legend.PreferredCopyWidth = legendCanvas.Width;
                legend.PreferredCopyMaxHeight =
                    legendCanvas.Height;
                legend.PreferredCopyMaxWidth =
                    legendCanvas.Width;

                // The signal timing legend table is built only when the legend is shown. Its first
                // flag is true when the user's movement signal timing display option equals 1.
                if (showLegend) {
                    ReportCommon.CreateSignalTimingLegend(tableLegend2,
                                                          UserSettingsManager.
                                                              UserOptions.
                                                              Movement_signal_timing_display_option == 1,
                                                          true,
                                                          true,
                                                          false);
                }
            }
            catch (Exception) {}
        }

        public bool CreateDocumentContentSucceeded { get; private set; }

        /// <summary>
        /// Assumes the first build has run, because it uses tdDisplay, legendCanvas and Route
        /// without null checks.
        /// </summary>
        public void Refresh() {
            CleanCanvas();

            // Every paragraph Refresh adds carries the "Note" tag, so old notes are removed here.
            // ToList takes a copy first because blocks are removed during the loop.
            sectionContainer.Blocks
                .OfType<Paragraph>().Where(p => p.Tag is string && (string) p.Tag == "Note")
                .ToList().ForEach((p) => { sectionContainer.Blocks.Remove(p); });

            var run = new Run();
            var hasNote = false;

            // Counts coordinated signal sites outside any group, and coordinated distinct groups.
            // Together these decide whether there are enough signals to draw.
            var numNws = Route.SortedSignalNetworkSites_NotInCCG.Count(nws => nws.IsEffectiveCoordinated);

            var numCCG = Route.SortedCCG_Distinct.Count(c => c.IsEffectiveCoordinated);

            // FirstOrDefault returns 0 when MCClass is not among the classes with volume on the
            // whole path, so that case triggers the zero-flow note.
            if (Route.MCClasses_ExistWithVolumeInAllPath.Where(m => m == MCClass).FirstOrDefault() == 0) {
                hasNote = true;
                run.Text =
                    string.Format(
                    TryFindResource("reportTimeDistanceNoteZeroFlow") as
                                   string, TryFindResource("mc_name_" + MCClass) as string);
            }

            // True when the route has exactly one distinct group, that group holds more than one
            // site, and no standalone site is coordinated.
            var isSingleGroupRoute = Route.SortedCCG_Distinct.Count() == 1 &&
                                     Route.SortedCCG_Distinct.FirstOrDefault().SortedNetworkSites.Count() > 1 &&
                                     numNws == 0;

            if (!isSingleGroupRoute || hasNote) {
                // For example, one coordinated standalone site and no groups gives 1 < 2 with
                // numCCG != 1, so the note is set. No standalone sites plus one coordinated group
                // of three sites fails the second test, so no note. This text replaces a zero-flow
                // note.
                if (numNws + numCCG < 2 &&
                    (numCCG != 1 || Route.SortedCCG_Distinct.FirstOrDefault().SortedNetworkSites.Count() <= 1)) {
                    hasNote = true;
                    run.Text = TryFindResource("reportTimeDistanceNoteNotEnoughSignals") as string;
                }
            }

            // The uncoordinated note sets only the text, not hasNote, so the diagram is still
            // drawn with the note above it. The loop stops at the first matching site.
            if (!hasNote) {
                foreach (var routeSite in Route.RouteNwSites) {
                    if (routeSite.NetworkSite.NetworkCCG != null) {
                        // A grouped site counts when its group is not coordinated and some other
                        // site on its route lies outside that group.
                        if (!routeSite.NetworkSite.NetworkCCG.IsEffectiveCoordinated &&
                            routeSite.Route.SortedRouteNwSites.Any(rs => (rs != routeSite) && (rs.NetworkSite.NetworkCCG != routeSite.NetworkSite.NetworkCCG))) {
                            run.Text =
                                TryFindResource("reportTimeDistanceNoteUncoordinated") as string;
                            break;
                        }
                    }
                    else if (!routeSite.NetworkSite.IsEffectiveCoordinated &&
                             !routeSite.IsRouteSiteODMCContinuous(MCClass, null)) {
                        // A standalone site counts when it is not coordinated and is not
                        // OD-continuous for the current class.
                        run.Text =
                            TryFindResource("reportTimeDistanceNoteUncoordinated") as string;
                        break;
                    }
                }
            }

            // A blocking note goes at the very top of the section.
            if (hasNote) {
                sectionContainer.Blocks.InsertBefore(sectionContainer.Blocks.First(),
                    new Paragraph(run) {
                        FontFamily = new FontFamily("Arial"),
                        FontSize = 11,
                        Foreground = (Brush) (TryFindResource("brushTextBlockNote")),
                        Tag = "Note"
                    });
                // Returning here leaves the diagram and legend canvas empty, since CleanCanvas
                // already cleared them.
                return;
            }

            // The paragraph is added even when run.Text is empty, so each Refresh adds exactly one
            // tagged paragraph and the next one removes it.
            try {
                sectionContainer.Blocks.InsertBefore(sectionContainer.Blocks.First(),
                    new Paragraph(run) {
                        FontFamily = new FontFamily("Arial"),
                        FontSize = 11,
                        Foreground = (Brush) (TryFindResource("brushTextBlockNote")),
                        Tag = "Note"
                    });
                // The legend is drawn after the diagram because it reads the diagram's Direction
                // and ShowReverseRoute.
                tdDisplay.Refresh();
                CreateLegend();
            }
            catch (Exception) {}
        }

        /// <summary>
        /// Clears both drawing surfaces, so each refresh draws from scratch rather than adding to
        /// earlier output.
        /// </summary>
        private void CleanCanvas() {
            tdDisplay.CleanCanvas();
            legendCanvas.Children.Clear();
        }

        /// <summary>
        /// Lays out the legend in canvas coordinates. The preview image sits at the origin, and the
        /// text and arrows start at x 200 for vertical diagrams or 130 for horizontal ones. Rows
        /// are at y 30, 50 and 70, with labels 45 to the right of the arrows.
        /// </summary>
        private void CreateLegend() {
            var height = 180.0;
            var horizontalLeftX = 130.0;
            var verticalLeftX = 200.0;
            var shiftForText = 45.0;
            var directionTextTop = 30.0;
            var shiftDown = 50.0;
            var shiftDown_reverse = 70.0;

            // The 180 by 180 preview image has no explicit position, so it occupies the top-left
            // corner.
            legendCanvas.Children.Add(GetPreviewImage());

            var leftX = IsVertical() ? verticalLeftX : horizontalLeftX;

            var previewText = new TextBlock {
                FontSize = 12,
                Text = GetLegendDirectionText()
            };

            legendCanvas.Children.Add(previewText);
            Canvas.SetLeft(previewText, leftX);
            Canvas.SetTop(previewText, directionTextTop);

            var arrowImage = new Image {
                Source =
                    new BitmapImage(
                    new Uri("pack://application:,,,/Images/TD_main_arrow.png")),
                Width = 30,
                Height = 13
            };

            legendCanvas.Children.Add(arrowImage);
            Canvas.SetLeft(arrowImage, leftX);
            Canvas.SetTop(arrowImage, shiftDown);

            var previewText2 = new TextBlock {
                FontSize = 12,
                Text = "Main Route"
            };

            legendCanvas.Children.Add(previewText2);
            Canvas.SetLeft(previewText2, leftX + shiftForText);
            Canvas.SetTop(previewText2, shiftDown);

            // The reverse arrow row is added only when the diagram shows the reverse route,
            // matching the "_reverse" preview image.
            if (tdDisplay.ShowReverseRoute) {
                var arrowImage_reverse = new Image {
                    Source =
                        new BitmapImage(
                        new Uri(
                        "pack://application:,,,/Images/TD_reverse_arrow.png")),
                    Width = 30,
                    Height = 9
                };

                legendCanvas.Children.Add(arrowImage_reverse);
                Canvas.SetLeft(arrowImage_reverse, leftX);
                Canvas.SetTop(arrowImage_reverse, shiftDown_reverse);

                var previewText2_reverse = new TextBlock {
                    FontSize = 12,
                    Text = "Reverse Route"
                };

                legendCanvas.Children.Add(previewText2_reverse);
                Canvas.SetLeft(previewText2_reverse, leftX + shiftForText);
                Canvas.SetTop(previewText2_reverse, shiftDown_reverse);
            }

            // Vertical diagrams get height 180 × 0.6 = 108. With clipping on, the 180-tall preview
            // image then shows only its top 108 units.
            legendCanvas.Height = IsVertical() ? height*0.6 : height;
            legendCanvas.ClipToBounds = true;

            // Two transparent 1×1 rectangles are placed at (400, height) and (0, 0), marking both
            // corners of the canvas area.
            var boundingBox1 = new Rectangle();
            boundingBox1.Height = 1;
            boundingBox1.Width = 1;
            boundingBox1.Fill = Brushes.Transparent;
            Canvas.SetLeft(boundingBox1, legendCanvas.Width);
            Canvas.SetTop(boundingBox1, legendCanvas.Height);
            legendCanvas.Children.Add(boundingBox1);

            var boundingBox2 = new Rectangle();
            boundingBox2.Height = 1;
            boundingBox2.Width = 1;
            boundingBox2.Fill = Brushes.Transparent;
            Canvas.SetLeft(boundingBox2, 0);
            Canvas.SetTop(boundingBox2, 0);
            legendCanvas.Children.Add(boundingBox2);
        }

        /// <summary>
        /// Chooses the preview picture by joining a word for the diagram direction with an optional
        /// "_reverse" suffix. For example, Up with the reverse route shown gives TD_Up_reverse.png.
        /// </summary>
        private Image GetPreviewImage() {
            string directionText;

            switch (tdDisplay.Direction) {
                case TimeDistanceDiagramDirection.RightToLeft:
                    directionText = "Right";
                    break;
                case TimeDistanceDiagramDirection.LeftToRight:
                    directionText = "Left";
                    break;
                case TimeDistanceDiagramDirection.Up:
                    directionText = "Up";
                    break;
                case TimeDistanceDiagramDirection.Down:
                    directionText = "Down";
                    break;
                default:
                    directionText = "";
                    break;
            }

            var reverse = tdDisplay.ShowReverseRoute ? "_reverse" : "";

            var uriPath =
                string.Format("pack://application:,,,/Images/TD_{0}{1}.png", directionText, reverse);
            var image = new Image {
                Source = new BitmapImage(new Uri(uriPath)),
                Width = 180,
                Height = 180
            };
            return image;
        }

        /// <summary>
        /// Returns the fixed English caption for the current direction, or an empty string for any
        /// other value.
        /// </summary>
        private string GetLegendDirectionText() {
            switch (tdDisplay.Direction) {
                case TimeDistanceDiagramDirection.Up:
                    return "Main Route Direction: Up (Vertical)";
                case TimeDistanceDiagramDirection.Down:
                    return "Main Route Direction: Down (Vertical)";
                case TimeDistanceDiagramDirection.LeftToRight:
                    return "Main Route Direction: Left to Right (Horizontal)";
                case TimeDistanceDiagramDirection.RightToLeft:
                    return "Main Route Direction: Right to left (Horizontal)";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Up and Down count as vertical. Every other direction is handled as horizontal by the
        /// sizing and legend layout.
        /// </summary>
        private bool IsVertical() {
            return tdDisplay.Direction == TimeDistanceDiagramDirection.Up ||
                   tdDisplay.Direction == TimeDistanceDiagramDirection.Down;
        }
    }
}
