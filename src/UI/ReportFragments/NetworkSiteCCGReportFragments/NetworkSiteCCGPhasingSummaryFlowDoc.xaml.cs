/*
 * Builds a read-only flow-document report that lays out one tile per site for each phase position
 * of a network CCG, with optional footnotes and a legend. CreateDocumentContent is the single
 * rebuild entry point, called on template or settings changes: it always regenerates the phase
 * diagrams, then shows or hides footnotes and the legend. The diagrams group sites into up to
 * three horizontal lines by clustering their LayoutY positions. Each rebuild clears the
 * PhaseDisplay controls and bindings kept from the previous build before creating new ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Non editable report fragment that shows the phasing summary for the sites of a network CCG.
    /// </summary>
    public partial class NetworkSiteCCGPhasingSummaryFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// PhaseDisplay controls created by the last diagram build, kept so their bindings can be
        /// cleared before the next rebuild replaces them.
        /// </summary>
        private List<PhaseDisplay> currentPhaseDisplays;

        /// <summary>
        /// Creates a new non-editable report fragment that shows the phasing summary for the sites of a network CCG.
        /// </summary>
        public NetworkSiteCCGPhasingSummaryFlowDoc()
        {
            currentPhaseDisplays = new List<PhaseDisplay>();
            InitializeComponent();
        }

        #region Network Property Changed

        /// <summary>
        /// Defers entirely to the base class and does not rebuild content itself.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        /// <summary>
        /// Recreates the document content when the report fragment template changes.
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds only once a network is set; CreateDocumentContent also returns early while
            // NetworkCCG is null.
            if (Network != null) CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole document, diagrams included, not just the footnote and legend
            // visibility.
            CreateDocumentContent();
        }

        #endregion

        #region Document Creation

        protected override void CreateDocumentContent()
        {
            // Without a CCG there is nothing to draw, so previous content is left untouched.
            if (NetworkCCG == null)
                return;

            // Diagrams are regenerated on every call, whatever the footnote and legend settings
            // are.
            populatePhaseDiagramParagraph();

            // A report template's fragment settings take precedence; otherwise the standard report
            // settings for this fragment decide visibility.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                    populateFootnotes();
                else
                    footnoteParagraph.Inlines.Clear();

                if (UserRepTemplateReportFragment.LegendVisible.Value)
                {
                    // The legend section is re-inserted directly after the footnotes section in
                    // the same FlowDocument; the Contains check stops repeated rebuilds from
                    // inserting it twice.
                    var legendDocument = (FlowDocument)(FindName("sectionFootnotes1") as Block).Parent;
                    if (legendDocument != null && !legendDocument.Blocks.Contains(sectionLegend))
                        legendDocument.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);
                    populateLegendImages();
                }
                else if (sectionLegend.Parent != null)
                {
                    // Removing the section, rather than hiding it, means it takes no space; the
                    // same sectionLegend object is re-inserted if the legend is turned back on.
                    var legendDocument = (FlowDocument)sectionLegend.Parent;
                    if (legendDocument != null && legendDocument.Blocks.Contains(sectionLegend))
                        legendDocument.Blocks.Remove(sectionLegend);
                }
            }
            else
            {
                // Same visibility logic as above, driven by the user's stored standard settings
                // instead of a template.
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 104).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10402).FootnotesVisible)
                    populateFootnotes();
                else
                    footnoteParagraph.Inlines.Clear();

                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 104).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10402).LegendVisible)
                {
                    var legendDocument = (FlowDocument)(FindName("sectionFootnotes1") as Block).Parent;
                    if (legendDocument != null && !legendDocument.Blocks.Contains(sectionLegend))
                        legendDocument.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);
                    populateLegendImages();
                }
                else if (sectionLegend.Parent != null)
                {
                    var legendDocument = (FlowDocument)sectionLegend.Parent;
                    if (legendDocument != null && legendDocument.Blocks.Contains(sectionLegend))
                        legendDocument.Blocks.Remove(sectionLegend);
                }
            }
        }

        #endregion

        #region Populate Paragraph

        private void populatePhaseDiagramParagraph()
        {
            _ = (string)TryFindResource("reportPhasingSummaryPhaseNameStringFormat");

            // Clearing the old displays' bindings detaches them from the site objects before the
            // list and the paragraph are emptied.
            foreach (var phase in currentPhaseDisplays)
            {
                BindingOperations.ClearAllBindings(phase);
            }

            currentPhaseDisplays.Clear();

            phaseDiagramParagraph.Inlines.Clear();

            double size = 200;

            var converter = new System.Windows.Controls.BooleanToVisibilityConverter();

            // Each outer row is one phase position, counted from currentOutputSequence; every site
            // contributes its phase at that same position.
            for (int row = 0; row < currentOutputSequence.SortedOutputPhases.Count(); row++)
            {
                var phasesToDisplay = new Dictionary<int, List<PhaseDisplay>>();
                var phasesAltToDisplay = new Dictionary<int, List<PhaseDisplay>>();
                phaseDiagramParagraph.Inlines.Add(createRun(""));
                phaseDiagramParagraph.Inlines.Add(new LineBreak());

                // j counts cluster lines within the current phase row and i counts tiles across
                // the whole row, so only the very first tile has both at zero.
                int j = 0;
                int i = 0;

                // With fewer than two sites the clustering yields nothing, so a phase row adds
                // only its leading blank run and line break.
                foreach (var sitesRow in ClusterSitesHorizontally(NetworkCCG.SortedNetworkSites, 3))
                {
                    phasesToDisplay.Add(j, new List<PhaseDisplay>());
                    foreach (NetworkSite site in sitesRow)
                    {
                        // ElementAt requires each site's own sequence to have at least row + 1
                        // phases.
                        var phase = site.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.ElementAt(row);

                        PhaseDisplay phaseDisplay = new PhaseDisplay
                        {
                            Phase = phase.Phase,
                            MovementClass = Movement_class.All,
                            Site = site.Site,
                            ShowIntersectionID = true
                        };

                        phasesToDisplay[j].Add(phaseDisplay);

                        if (!phasesAltToDisplay.ContainsKey(i)) phasesAltToDisplay.Add(i, new List<PhaseDisplay>());

                        phasesAltToDisplay[i].Add(phaseDisplay);
                        // Binding Site to the NetworkSite keeps the display in step if that site's
                        // Site value changes.
                        phaseDisplay.SetBinding(PhaseDisplay.SiteProperty, new Binding("Site") { Source = site });
                        phaseDisplay.SetBinding(PhaseDisplay.MovementClassProperty, new Binding { Source = Movement_class.All });
                        currentPhaseDisplays.Add(phaseDisplay);

                        var phaseName = new TextBlock
                        {
                            Text = string.Format((string)TryFindResource("reportPhaseNameForSequenceDisplayStringFormat"), phase.Phase.Name),
                            FontFamily = new FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = Brushes.Black,
                            FontWeight = FontWeights.Bold
                        };

                        var phaseVar = new TextBlock
                        {
                            Text = "VAR",
                            FontFamily = new FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = Brushes.Black,
                            FontWeight = FontWeights.Bold,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Margin = new Thickness(0, 0, 10, 0)
                        };

                        // BooleanToVisibilityConverter shows VAR only when the phase's Is_variable
                        // is true; REF below works the same way with IsReferencePhase.
                        phaseVar.SetBinding(TextBlock.VisibilityProperty, new Binding("Is_variable") { Source = phase.Phase, Converter = converter });

                        var phaseRef = new TextBlock
                        {
                            Text = "REF",
                            FontFamily = new FontFamily("Arial"),
                            FontSize = 10,
                            Height = 12,
                            Foreground = Brushes.Black,
                            FontWeight = FontWeights.Bold,
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Margin = new Thickness(0, 0, 10, 0)
                        };

                        phaseRef.SetBinding(TextBlock.VisibilityProperty, new Binding("IsReferencePhase") { Source = phase.Phase, Converter = converter });

                        // Assigning a local value replaces the visibility bindings set above, so
                        // later tiles never show the labels. Hidden rather than Collapsed keeps
                        // their header row the same height as the first tile's.
                        if (j > 0 || i > 0)
                        {
                            phaseName.Visibility = Visibility.Hidden;
                            phaseVar.Visibility = Visibility.Hidden;
                            phaseRef.Visibility = Visibility.Hidden;
                        }

                        // The Viewbox scales the phase display to fit within 200 by 200.
                        Viewbox viewbox = new Viewbox { MaxHeight = size, MaxWidth = size, Child = phaseDisplay };

                        var grid = new Grid { Margin = new Thickness(5, 5, 5, 5) };

                        grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                        grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                        Grid.SetRow(phaseName, 0);
                        Grid.SetRow(phaseVar, 0);
                        Grid.SetRow(phaseRef, 0);
                        Grid.SetRow(viewbox, 1);

                        grid.Children.Add(phaseName);
                        grid.Children.Add(phaseVar);
                        grid.Children.Add(phaseRef);
                        grid.Children.Add(viewbox);

                        var border = new Border { BorderThickness = new Thickness(0.5), BorderBrush = Brushes.DimGray, Child = grid, Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)), Width = size + 11, Height = size + 21 };

                        // With size 200 the border is 211 by 221, and copies render from a source
                        // at twice that, 422 by 442, for sharper bitmaps.
                        var borderBitmappableContainer = new BitmappableInlineUIContainer(border) { PreferredCopyMaxWidth = border.Width, PreferredCopyMaxHeight = border.Height, PreferredCopySourceWidth = border.Width * 2, PreferredCopySourceHeight = border.Height * 2, PreferredCopyWidth = border.Width, PreferredCopyHeight = border.Height };

                        phaseDiagramParagraph.Inlines.Add(borderBitmappableContainer);
                        i++;
                    }

                    // A line break after each cluster puts every cluster on its own line.
                    phaseDiagramParagraph.Inlines.Add(new LineBreak());
                    j++;
                }
            }
        }

        private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally(IEnumerable<NetworkSite> networkSites, int maxClusters)
        {
            // Fewer than two sites give no gaps to split on, so no clusters are returned at all.
            if (networkSites.Count() < 2)
                yield break;
            else
            {
                // Sites are ordered top to bottom; gaps[k] is the vertical distance between site k
                // and site k + 1.
                var networkSiteArray = networkSites.OrderBy(ns => ns.LayoutY).ToArray();
                var gaps = new double[networkSiteArray.Length - 1];
                for (var i = 0; i < networkSiteArray.Length - 1; i++)
                {
                    gaps[i] = networkSiteArray[i + 1].LayoutY - networkSiteArray[i].LayoutY;
                }

                // Only gaps over 240 can split clusters, and at most maxClusters - 1 of the widest
                // are kept.
                var largestGaps = gaps.Where(g => g > 240).OrderByDescending(g => g).Take(maxClusters - 1).ToArray();
                // Breakpoint indices are matched by gap value, in ascending order, so any gap
                // equal to a kept value also splits, even beyond the maxClusters - 1 limit.
                var breakpoints = gaps
                    .Select((g, i) => new { g, i })
                    .Where(gi => largestGaps.Contains(gi.g))
                    .Select(gi => gi.i)
                    .ToArray();

                // Example: LayoutY 0, 100, 500, 600, 1000 gives gaps 100, 400, 100, 400 and
                // breakpoints 1 and 3. That yields sites 0–1 (skip 0, take 2), then 2–3 (skip 2,
                // take 2), then site 4 from the final yield.
                var previousBreakpoint = 0;
                for (var i = 0; i < breakpoints.Count(); i++)
                {
                    // Each cluster is re-sorted left to right by LayoutX for display.
                    yield return networkSiteArray
                        .Skip(previousBreakpoint)
                        .Take(breakpoints[i] - previousBreakpoint + 1)
                        .OrderBy(c => c.LayoutX);
                    previousBreakpoint = breakpoints[i] + 1;
                }

                // The remainder after the last breakpoint, or every site when there are no
                // breakpoints, forms the final cluster.
                yield return networkSiteArray.Skip(previousBreakpoint).OrderBy(c => c.LayoutX);
            }
        }

        #endregion

        #region Legend Images

        public void populateLegendImages()
        {
            // The running flag is true for running movement brushes and false for stopped or
            // not-enabled ones; it is passed through to Arrow.IsRunning.
            PopulateLegendCellWithArrow(cellLegendImageNormalMov, (Brush)TryFindResource("brushPhaseRunning"), true);
            PopulateLegendCellWithArrow(cellLegendImageOpposed, (Brush)TryFindResource("brushPhaseRunningOpposed"), true);
            PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, (Brush)TryFindResource("brushMovementVehicleSlip"), true);
            PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, (Brush)TryFindResource("brushMovementVehicleSlipOpposed"), true);
            PopulateLegendCellWithArrow(cellLegendImageStoppedMov, (Brush)TryFindResource("brushPhaseNotRunning"), false);
            PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, (Brush)TryFindResource("brushPhaseNotRunningTurnOnRed"), false);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, (Brush)TryFindResource("brushPhaseOtherMCRunning"), true);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, (Brush)TryFindResource("brushPhaseNotEnabled"), false);
            PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, (Brush)TryFindResource("brushPhaseNotAllRunning"), true);
            PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, (Brush)TryFindResource("brushMovementVehicleContinuous"), true);
            // The undetected-movement arrow is white and gets a drop shadow so it stays visible
            // against the background.
            PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true).ApplyFakeDropShadow();

            var phaseApplied = new System.Windows.Shapes.Ellipse
            {
                Stroke = TryFindResource("brushUnSelectedElement") as Brush,
                Fill = Brushes.Red,
                Width = 10,
                Height = 10,
            };

            // The phase-transition marker is a 10 by 10 red circle, so its cell border becomes 12
            // by 12.
            PopulateLegendCell(cellLegendImagePhaseTransApplied, phaseApplied);
        }

        /// <summary>
        /// Every legend arrow uses the same south-facing through shape at scale 0.85, so only the
        /// fill and the running state differ.
        /// </summary>
        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            var arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;
            arrow.Orientation = enumSILegOrientations.South;
            arrow.LocalDestination = enumSILocalTurns.Through;
            arrow.IsSelectable = false;
            arrow.IsRunning = running;
            arrow.Scale = 0.85;
            PopulateLegendArrowCell(cell, arrow);
            return arrow;
        }

        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();

            // The border is sized from the arrow's length and head width plus 2, leaving room for
            // the 1-unit padding on each side.
            var border = new Border()
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            var bic = new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2,
            };

            var paragraph = new Paragraph(bic);
            paragraph.TextAlignment = TextAlignment.Right;
            paragraph.Inlines.Add(new Run(""));

            // The cell's blocks were cleared first, so repeated legend builds replace the arrow
            // instead of stacking them.
            cell.Blocks.Add(paragraph);
        }

        #endregion

        #region Populate Footnotes

        private void populateFootnotes()
        {
            // Clearing first keeps repeated rebuilds from duplicating the footnote text.
            footnoteParagraph.Inlines.Clear();
            footnoteParagraph.Inlines.Add(new Run("REF: Reference Phase"));
            footnoteParagraph.Inlines.Add(new LineBreak());
            footnoteParagraph.Inlines.Add(new Run("VAR: Variable Phase"));
        }

        #endregion

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            // Sizing relies on the element having explicit Width and Height, as the ellipse does;
            // the border adds 2 to each.
            Border border = new Border
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            Paragraph p = new Paragraph(new BitmappableInlineUIContainer(border)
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
            cell.Blocks.Add(p);
        }

        private Run createRun(string text)
        {
            return new Run(text);
        }
    }
}
