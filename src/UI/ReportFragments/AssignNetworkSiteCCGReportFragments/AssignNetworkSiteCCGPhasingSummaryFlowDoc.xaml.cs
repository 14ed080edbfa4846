/*
 * Builds a printable phasing summary as a flow document. For every phase position in the current
 * output sequence it lays out one bordered phase diagram per network site, with the sites grouped
 * into rows by their vertical layout position. Footnotes and a legend section are then shown or
 * removed. That choice comes from the user report template fragment when one is set, and from the
 * standard report settings otherwise. Property-change overrides and a settings-changed handler all
 * funnel into CreateDocumentContent, which rebuilds the diagrams from scratch each time.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments {
    public partial class AssignNetworkSiteCCGPhasingSummaryFlowDoc : Controls.BaseNetworkCCGOutputFlowDocument {
        /// <summary>
        /// Phase displays from the latest build. They are kept so the next rebuild can clear their
        /// bindings before the list and the paragraph are emptied.
        /// </summary>
        private List<PhaseDisplay> currentPhaseDisplays = new();

        public AssignNetworkSiteCCGPhasingSummaryFlowDoc() {
            InitializeComponent();
        }

        /// <summary>
        /// Only the base handler runs here, so a new assign scheme does not by itself rebuild the
        /// document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// The base handler runs first, and then the whole document is regenerated so the new
        /// template's footnote and legend flags take effect.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds everything when standard fragment settings change. This matters only while no
        /// user template fragment is set, since CreateDocumentContent reads those settings only in
        /// that case.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Both NetworkCCG and AssignScheme are required: the diagrams walk NetworkCCG's sites and
        /// ask AssignScheme for each site's output set. If either is null, the existing content is
        /// left untouched.
        /// </summary>
        protected override void CreateDocumentContent() {
            if (NetworkCCG == null) return;
            if (AssignScheme == null) return;

            populatePhaseDiagramParagraph();

            // A user template fragment takes priority; its nullable FootnotesVisible and
            // LegendVisible flags are read with .Value.
            if (UserRepTemplateReportFragment != null) {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value) {
                    populateFootnotes();
                } else {
                    footnoteParagraph.Inlines.Clear();
                }

                if (UserRepTemplateReportFragment.LegendVisible.Value) {
                    // The legend section is detached from the document while hidden. Showing it
                    // again means inserting it back right after the block named sectionFootnotes1.
                    // The Contains check keeps it from being inserted twice, which would fail
                    // because a block can belong to only one collection.
                    var parentSection = (FlowDocument)(FindName("sectionFootnotes1") as Block).Parent;
                    if (parentSection != null && !parentSection.Blocks.Contains(sectionLegend)) {
                        parentSection.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);
                    }
                    populateLegendImages();
                } else if (sectionLegend.Parent != null) {
                    // The removal is guarded by the parent check, so hiding an already-detached
                    // legend does nothing.
                    var parentSection = (FlowDocument)sectionLegend.Parent;
                    if (parentSection != null && parentSection.Blocks.Contains(sectionLegend)) {
                        parentSection.Blocks.Remove(sectionLegend);
                    }
                }
            } else {
                // With no template fragment, both the footnote flag and the legend flag come from
                // the AssignNetworkCCGFootnote fragment settings of the
                // AssignNetworkCCGPhasingSummary standard report.
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == ReportListDataWindowsViewModel.enumStandardReports.AssignNetworkCCGPhasingSummary).
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == ReportListDataWindowsViewModel.enumStandardReportFragments.AssignNetworkCCGFootnote).FootnotesVisible) {
                    populateFootnotes();
                } else {
                    footnoteParagraph.Inlines.Clear();
                }

                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == ReportListDataWindowsViewModel.enumStandardReports.AssignNetworkCCGPhasingSummary).
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == ReportListDataWindowsViewModel.enumStandardReportFragments.AssignNetworkCCGFootnote).LegendVisible) {
                    var parentSection2 = (FlowDocument)(FindName("sectionFootnotes1") as Block).Parent;
                    if (parentSection2 != null && !parentSection2.Blocks.Contains(sectionLegend)) {
                        parentSection2.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);
                    }
                    populateLegendImages();
                } else if (sectionLegend.Parent != null) {
                    var parentSection2 = (FlowDocument)sectionLegend.Parent;
                    if (parentSection2 != null && parentSection2.Blocks.Contains(sectionLegend)) {
                        parentSection2.Blocks.Remove(sectionLegend);
                    }
                }
            }
        }

        /// <summary>
        /// Produces rows of diagrams for each phase position. The outer loop walks phase indices,
        /// the middle loop walks the site groups from ClusterSitesHorizontally, and the inner loop
        /// adds one bordered diagram per site. Every group ends with a line break, so each group
        /// forms its own row.
        /// </summary>
        private void populatePhaseDiagramParagraph() {
            // Old displays are unbound before they are dropped, so nothing in the previous build
            // stays tied to its binding sources.
            foreach (var phaseDisplay in currentPhaseDisplays)
                BindingOperations.ClearAllBindings(phaseDisplay);

            Double phaseDiagramSize = 200;
            var contr = new BooleanToVisibilityConverter();
            currentPhaseDisplays.Clear();
            phaseDiagramParagraph.Inlines.Clear();

            const int maxClusters = 3;

            // The number of columns comes from currentOutputSequence. Each site is then indexed
            // into its own output sequence at the same position.
            for (int colInd = 0; colInd < currentOutputSequence.SortedOutputPhases.Count(); ++colInd) {
                Dictionary<int, List<PhaseDisplay>> pds = new();
                Dictionary<int, List<PhaseDisplay>> pds2 = new();

                // An empty run and a line break open each phase position's block of rows.
                phaseDiagramParagraph.Inlines.Add(createRun(""));
                phaseDiagramParagraph.Inlines.Add(new LineBreak());

                int clusterInd = 0;
                // siteInd restarts for each phase position but keeps counting across groups. The
                // value zero therefore marks only the first diagram of each phase position.
                int siteInd = 0;

                // The group count is capped at three when ClusterSitesHorizontally finds distinct
                // large gaps.
                foreach (var networkSites in ClusterSitesHorizontally(NetworkCCG.SortedNetworkSites, maxClusters)) {
                    pds.Add(clusterInd, new List<PhaseDisplay>());

                    foreach (var networkSite in networkSites) {
                        var scheme = AssignScheme.GetNetworkSiteOutputset(networkSite);
                        // ElementAt throws if this site's sequence has fewer phases than colInd +
                        // 1. Every site is therefore expected to have at least as many phases as
                        // currentOutputSequence.
                        var outputPhase = scheme.CurrentOutputSequence.SortedOutputPhases.ElementAt(colInd);

                        var phaseDisplay = new PhaseDisplay() { Phase = outputPhase.Phase, MovementClass = Movement_class.All, Site = networkSite.Site };
                        pds[clusterInd].Add(phaseDisplay);

                        var phaseNameDisplay = new TextBlock() {
                            Text = string.Format((string)TryFindResource("reportPhaseNameForSequenceDisplayStringFormat"), outputPhase.Phase.Name),
                            FontFamily = new System.Windows.Media.FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = System.Windows.Media.Brushes.Black,
                            FontWeight = FontWeights.Bold,
                        };

                        TextBlock variabilityDisplay = new TextBlock() {
                            Text = "VAR",
                            FontFamily = new System.Windows.Media.FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = System.Windows.Media.Brushes.Black,
                            FontWeight = FontWeights.Bold,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Margin = new(0, 0, 10, 0),
                        };

                        // The VAR and REF labels are bound through a BooleanToVisibilityConverter,
                        // so each shows only while the phase's Is_variable or IsReferencePhase is
                        // true.
                        variabilityDisplay.SetBinding(TextBlock.VisibilityProperty, new Binding() {
                            Source = outputPhase.Phase,
                            Path = new("Is_variable"),
                            Converter = contr,
                        });

                        TextBlock referenceDisplay = new TextBlock() {
                            Text = "REF",
                            FontFamily = new System.Windows.Media.FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = System.Windows.Media.Brushes.Black,
                            FontWeight = FontWeights.Bold,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Margin = new(0, 0, 10, 0),
                        };

                        referenceDisplay.SetBinding(TextBlock.VisibilityProperty, new Binding() {
                            Source = outputPhase.Phase,
                            Path = new("IsReferencePhase"),
                            Converter = contr,
                        });

                        Grid grid = new Grid() {
                            Margin = new(5, 5, 5, 5),
                        };
                        grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });


                        Grid.SetRow(phaseNameDisplay, 0);
                        Grid.SetRow(variabilityDisplay, 0);
                        Grid.SetRow(referenceDisplay, 0);

                        if (!pds2.ContainsKey(siteInd))
                            pds2.Add(siteInd, new List<PhaseDisplay>());
                        pds2[siteInd].Add(phaseDisplay);
                        phaseDisplay.SetBinding(PhaseDisplay.SiteProperty, new Binding("Site") { Source = networkSite });
                        phaseDisplay.SetBinding(PhaseDisplay.MovementClassProperty, new Binding() { Source = Movement_class.All });
                        currentPhaseDisplays.Add(phaseDisplay);

                        // Only the first diagram of each phase position keeps its labels. On every
                        // other diagram, assigning Visibility directly replaces the binding set
                        // above, so those labels stay hidden while still keeping their row height.
                        if (clusterInd > 0 || siteInd > 0) {
                            phaseNameDisplay.Visibility = Visibility.Hidden;
                            variabilityDisplay.Visibility = Visibility.Hidden;
                            referenceDisplay.Visibility = Visibility.Hidden;
                        }

                        // The Viewbox scales the phase display to at most 200 by 200 while keeping
                        // its aspect ratio.
                        var viewbox = new Viewbox() { MaxHeight = phaseDiagramSize, MaxWidth = phaseDiagramSize, Child = phaseDisplay };
                        Grid.SetRow(viewbox, 1);

                        grid.Children.Add(phaseNameDisplay);
                        grid.Children.Add(variabilityDisplay);
                        grid.Children.Add(referenceDisplay);
                        grid.Children.Add(viewbox);

                        // The width of 211 equals the 200 Viewbox maximum, plus 5 + 5 grid margin,
                        // plus 0.5 + 0.5 border.
                        var border = new Border() {
                            BorderThickness = new(0.5),
                            BorderBrush = System.Windows.Media.Brushes.DimGray,
                            Child = grid,
                            Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(245, 246, 251)),
                            Width = 211,
                            Height = 221,
                        };

                        // The copy source size is twice the border size, 422 by 442. The max and
                        // preferred sizes match the border itself.
                        var elem = new BitmappableInlineUIContainer(border) {
                            PreferredCopyMaxWidth = border.Width,
                            PreferredCopyMaxHeight = border.Height,
                            PreferredCopySourceWidth = border.Width * 2,
                            PreferredCopySourceHeight = border.Height * 2,
                            PreferredCopyWidth = border.Width,
                            PreferredCopyHeight = border.Height
                        };


                        phaseDiagramParagraph.Inlines.Add(elem);

                        ++siteInd;
                    }

                    // Ends the row for the current group.
                    phaseDiagramParagraph.Inlines.Add(new LineBreak());

                    ++clusterInd;
                }
            }
        }

        /// <summary>
        /// Splits sites into groups by vertical position. Sites are sorted by LayoutY, the gaps
        /// between neighbours are measured, and a split happens after each qualifying gap. Each
        /// group is then ordered by LayoutX for left-to-right display. Example: LayoutY 0, 100,
        /// 500, 600, 1000 gives gaps 100, 400, 100, 400. Both 400s exceed 240, so there are splits
        /// at indices 1 and 3, and the groups are sites {0,1}, {2,3} and {4}.
        /// </summary>
        private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally(IEnumerable<NetworkSite> networkSites, int maxClusters) {
            // With zero or one site no group is yielded, and the caller then adds no diagrams.
            if (networkSites.Count() < 2)
                yield break;

            var g = networkSites.OrderBy(ns => ns.LayoutY).ToArray();
            var dists = new double[g.Length - 1];

            for (int k = 0; k < g.Length - 1; k++)
                dists[k] = g[k+1].LayoutY - g[k].LayoutY;

            // Only gaps larger than 240 count. The largest maxClusters − 1 of them are kept, which
            // is at most two for the caller's value of three.
            var largestGaps = dists
                .Where(g => g > 240)
                .OrderByDescending(g => g)
                .Take(maxClusters - 1)
                .ToArray();

            // Gap positions are matched by value, in ascending order as Skip and Take need. If
            // several gaps share a kept value, all of them match. For example, gaps 300, 300, 300
            // give three split points and four groups.
            var indsOfLargestGaps = dists
                .Select((g, i) => (g, i))
                .Where(gi => largestGaps.Contains(gi.g))
                .Select(gi => gi.i)
                .ToArray();

            int startInd = 0;
            int kk = 0;
            // Each group runs from startInd through the split index inclusive. For split index 3
            // with startInd 2, Take(3 − 2 + 1) yields sites 2 and 3.
            while (kk < indsOfLargestGaps.Count()) {
                yield return g.Skip(startInd).Take(indsOfLargestGaps[kk] - startInd + 1).OrderBy(c => c.LayoutX);
                startInd = indsOfLargestGaps[kk] + 1;
                ++kk;
            }
            // Whatever follows the last split forms the final group. When there are no qualifying
            // gaps, this is all the sites.
            yield return g.Skip(startInd).OrderBy(c => c.LayoutX);
        }

        /// <summary>
        /// Fills each legend cell with a sample arrow drawn in the brush the diagrams use for that
        /// movement state. The running flag is passed per state.
        /// </summary>
        public void populateLegendImages() {
            PopulateLegendCellWithArrow(cellLegendImageNormalMov, TryFindResource("brushPhaseRunning") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOpposed, TryFindResource("brushPhaseRunningOpposed") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, TryFindResource("brushMovementVehicleSlip") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, TryFindResource("brushMovementVehicleSlipOpposed") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageStoppedMov, TryFindResource("brushPhaseNotRunning") as System.Windows.Media.Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, TryFindResource("brushPhaseNotRunningTurnOnRed") as System.Windows.Media.Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, TryFindResource("brushPhaseOtherMCRunning") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, TryFindResource("brushPhaseNotEnabled") as System.Windows.Media.Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, TryFindResource("brushPhaseNotAllRunning") as System.Windows.Media.Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, TryFindResource("brushMovementVehicleContinuous") as System.Windows.Media.Brush, true);

            // The undetected-movement sample uses a white fill, and the returned arrow is further
            // styled with ApplyFakeDropShadow.
            PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, System.Windows.Media.Brushes.White, true).ApplyFakeDropShadow();

            // A 10 by 10 red circle stands for the phase-transition-applied marker.
            // PopulateLegendCell wraps it in a 12 by 12 border.
            var elem = new System.Windows.Shapes.Ellipse();
            elem.Stroke = TryFindResource("brushUnSelectedElement") as System.Windows.Media.Brush;
            elem.Fill = System.Windows.Media.Brushes.Red;
            elem.Width = 10;
            elem.Height = 10;
            PopulateLegendCell(cellLegendImagePhaseTransApplied, elem);
        }

        /// <summary>
        /// Every legend arrow points west and goes straight, is not selectable and is drawn at 0.85
        /// scale, so only the fill and running state differ between cells.
        /// </summary>
        private AlroVex.SI.UI.Controls.Arrow PopulateLegendCellWithArrow(System.Windows.Documents.TableCell cell, System.Windows.Media.Brush brushFill, bool running) {
            var arrow = new AlroVex.SI.UI.Controls.Arrow();
            arrow.UnselectedBrush = brushFill;
            arrow.Orientation = AlroVex.SI.Resources.enumSILegOrientations.West;
            arrow.LocalDestination = AlroVex.SI.Resources.enumSILocalTurns.Straight;
            arrow.IsSelectable = false;
            arrow.IsRunning = running;
            arrow.Scale = 0.85d;

            PopulateLegendArrowCell(cell, arrow);
            return arrow;
        }

        /// <summary>
        /// The cell is cleared first, so repeated legend builds replace the sample instead of
        /// stacking copies.
        /// </summary>
        private void PopulateLegendArrowCell(System.Windows.Documents.TableCell cell, AlroVex.SI.UI.Controls.Arrow element) {
            cell.Blocks.Clear();
            var border = new System.Windows.Controls.Border();
            // The border is sized from the arrow's length and head width plus 2, which fits the
            // 1-unit padding on each side. The sample is right-aligned in its cell.
            border.Width = element.ArrowLength + 2d;
            border.Height = element.ArrowHeadWidth + 2d;
            border.Padding = new Thickness(1d);
            border.Background = System.Windows.Media.Brushes.Transparent;
            border.Child = element;

            var paragraph = new Paragraph(
                new AlroVex.SI.UI.Controls.BitmappableInlineUIContainer(border)
                {
                    BaselineAlignment = BaselineAlignment.Center,
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2
                }
                );

            paragraph.TextAlignment = TextAlignment.Right;

            paragraph.Inlines.Add(new Run(""));
            cell.Blocks.Add(paragraph);
        }


        /// <summary>
        /// Cleared before adding, so rebuilding with footnotes on never duplicates the explanations
        /// of the REF and VAR labels drawn on the diagrams.
        /// </summary>
        private void populateFootnotes() {
            footnoteParagraph.Inlines.Clear();

            footnoteParagraph.Inlines.Add(new Run($"REF: Reference Phase"));
            footnoteParagraph.Inlines.Add(new LineBreak());
            footnoteParagraph.Inlines.Add(new Run($"VAR: Variable Phase"));
        }

        /// <summary>
        /// Works like PopulateLegendArrowCell, but takes the element's own Width and Height and
        /// centres the sample. The element therefore needs explicit sizes.
        /// </summary>
        private void PopulateLegendCell(System.Windows.Documents.TableCell cell, FrameworkElement element) {
            cell.Blocks.Clear();
            // The border is 2 larger than the element, which fits the padding of 1 on each side.
            var border = new System.Windows.Controls.Border();
            border.Width = element.Width + 2d;
            border.Height = element.Height + 2d;
            border.Padding = new Thickness(1d);
            border.Background = System.Windows.Media.Brushes.Transparent;
            border.Child = element;

            var paragraph = new Paragraph(
                new AlroVex.SI.UI.Controls.BitmappableInlineUIContainer(border)
                {
                    BaselineAlignment = BaselineAlignment.Center,
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2
                }
                );

            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run(""));
            cell.Blocks.Add(paragraph);
        }

        private Run createRun(string text) {
            return new Run(text);
        }
    }
}
