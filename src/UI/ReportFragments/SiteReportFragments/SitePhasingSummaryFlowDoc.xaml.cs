/*
 * Builds a report fragment that shows one framed phase diagram for each phase of the output set's
 * current output sequence, with optional footnotes, diagnostic messages and a legend of arrow
 * styles. CreateDocumentContent does all the building. It runs again when MovementClass changes,
 * when the user report template fragment changes while a site is set, and through Refresh. Each
 * run disposes and recreates the PhaseDisplay controls kept in a shared list, refills the
 * XAML-named paragraphs, row group and legend cells, and removes or reinserts the legend section
 * in place. Footnote and legend visibility come from the user template fragment if one is set,
 * otherwise from standard report settings (report 104, fragment 10402).
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SitePhasingSummaryFlowDoc.xaml
    /// </summary>
    public partial class SitePhasingSummaryFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Private fields
        /// <summary>
        /// Starts as "Yes" and "No", then is replaced on every content build by the resource string
        /// lookups, which give null when a resource is absent.
        /// </summary>
        private string _valueTrueStr = "Yes";
        private string _valueFalseStr = "No";
        /// <summary>
        /// Holds the PhaseDisplay controls of the latest build; each rebuild disposes all of them
        /// and clears the list before adding new ones.
        /// </summary>
        private List<PhaseDisplay> _phaseDisplayList = [];
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns the live list itself, so its contents change whenever the document is rebuilt.
        /// </summary>
        public List<PhaseDisplay> PhaseDisplayList
        {
            get { return _phaseDisplayList; }
        }

        /// <summary>
        /// The change callback casts the sender and rebuilds the whole document, because each
        /// PhaseDisplay takes a copy of MovementClass only when it is created.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(SitePhasingSummaryFlowDoc), new PropertyMetadata((s, e) => ((SitePhasingSummaryFlowDoc)s).OnMovementClassChanged(e)));
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }
        #endregion

        #region Event & Delegates
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
        }

        /// <summary>
        /// Rebuilds after the base handler runs, but only when a site is set, because visibility
        /// flags may now come from the new template fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds so that the standard report settings' footnote and legend flags are read again.
        /// </summary>
        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            Refresh();
        }
        #endregion

        #region Construction and initiation

        public SitePhasingSummaryFlowDoc() : base()
        {
            InitializeComponent();
        }
        #endregion

        #region CreateDocumentContent
        /// <summary>
        /// Does nothing without a site and an output set. If the current output sequence is null,
        /// it returns after the control data step and leaves the previous content in place.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (Site == null || Outputset == null)
            {
                return;
            }

            // Initialises the site's movement control data once, before any phase content is
            // built.
            if (!Site.IsMovControlDataInitiated)
            {
                Site.ResetMovControlData();
            }

            Output_sequence outputSequence = Outputset.CurrentOutputSequence;
            if (outputSequence == null)
            {
                return;
            }

            // Read again on every build, so a change in resources shows up at the next refresh.
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
            populatePhasePicTable(outputSequence);

            // The user template fragment takes precedence; the standard settings entry is looked
            // up only when no template fragment is set.
            bool? footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 104).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10402).FootnotesVisible;

            // When hidden, both the footnote text and the diagnostic rows are cleared, so content
            // from an earlier build does not stay visible.
            if (footnotesVisible.Value)
            {
                populateFootnotes();
                generateReportDescription();
            }
            else
            {
                footnoteParagraph.Inlines.Clear();
                rowgroupDiagnosticMessages.Rows.Clear();
            }

            bool? legendVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.LegendVisible
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 104).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10402).LegendVisible;

            if (legendVisible.Value)
            {
                // The legend is reinserted directly after the first footnotes section when the
                // document holding that section no longer holds it; a removed legend has no
                // parent. Together with the removal branch below, this toggles the section in
                // place rather than rebuilding the document.
                var flowDocument = (FlowDocument)(FindName("sectionFootnotes1") as Block).Parent;
                if (flowDocument != null && !flowDocument.Blocks.Contains(sectionLegend))
                {
                    flowDocument.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);
                }
                // Legend cells are refilled on every build while the legend is visible, replacing
                // any earlier images.
                populateLegendImages();
            }
            else if (sectionLegend.Parent != null)
            {
                // Runs only when the legend is still attached to a document, so a legend that is
                // already detached is left alone.
                var flowDocument = (FlowDocument)sectionLegend.Parent;
                if (flowDocument.Blocks.Contains(sectionLegend))
                {
                    flowDocument.Blocks.Remove(sectionLegend);
                }
            }
        }
        #endregion

        #region Report Description
        private void generateReportDescription()
        {
            // Clears the rows first so that repeated builds do not add the note twice.
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
        }
        #endregion

        #region Rebuild Flow Document Methods

        /// <summary>
        /// Disposes each display before clearing the list, so dropped displays are not left
        /// undisposed.
        /// </summary>
        private void DisposePhaseDisplays()
        {
            foreach (var phaseDisplay in _phaseDisplayList)
            {
                phaseDisplay.Dispose();
            }
            _phaseDisplayList.Clear();
        }

        /// <summary>
        /// Replaces all phase frames with new ones built in SortedOutputPhases order. Each frame is
        /// a two-row grid: the name and the VAR and REF markers share the auto-height top row, and
        /// the diagram fills the star row below. The frame is wrapped in a bitmappable inline
        /// container and added to the shared paragraph.
        /// </summary>
        private void populatePhasePicTable(Output_sequence outputSequence)
        {
            var fontFormat = TryFindResource("reportPhasingSummaryPhaseNameStringFormat");

            // Old displays must be disposed before new ones are created, because the list is
            // reused for the new build.
            DisposePhaseDisplays();

            paragraphContainer.Inlines.Clear();
            // Caps the diagram size. The frame width follows from it: 200 plus 5 + 5 grid margin
            // plus 0.5 + 0.5 border gives 211.
            double phasePicHeightAndWidthMax = 200;
            // One converter instance serves both marker bindings for every phase. True maps to
            // Visible and false to Collapsed.
            var booleanToVisibilityConverter = new BooleanToVisibilityConverter();
            foreach (var phase in outputSequence.SortedOutputPhases)
            {
                // Each display gets the phase, the site and the MovementClass value that is
                // current at build time.
                var phaseDisplay = new PhaseDisplay()
                {
                    Phase = phase.Phase,
                    Site = Site,
                    MovementClass = MovementClass
                };
                _phaseDisplayList.Add(phaseDisplay);

                // Phase name
                var txtPhaseName = new TextBlock
                {
                    Text = string.Format(TryFindResource("reportPhaseNameForSequenceDisplayStringFormat") as string, phase.Phase.Name),
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold,
                };
                // VAR marker
                var varMarker = new TextBlock
                {
                    Text = "VAR",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                // The binding source is the phase object itself, so the VAR marker shows only when
                // that phase's Is_variable is true.
                varMarker.SetBinding(TextBlock.VisibilityProperty, new Binding("Is_variable") { Source = phase.Phase, Converter = booleanToVisibilityConverter });
                // REF marker
                var refMarker = new TextBlock
                {
                    Text = "REF",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                // The REF marker follows the phase's IsReferencePhase flag in the same way and
                // sits in the same cell as the VAR marker, with the same alignment and margin.
                refMarker.SetBinding(TextBlock.VisibilityProperty, new Binding("IsReferencePhase") { Source = phase.Phase, Converter = booleanToVisibilityConverter });

                // Phase diagram
                var viewboxPhaseDisplay = new Viewbox
                {
                    MaxHeight = phasePicHeightAndWidthMax,
                    MaxWidth = phasePicHeightAndWidthMax,
                    Child = phaseDisplay,
                    VerticalAlignment = VerticalAlignment.Center
                };

                // Phase name & diagram panel
                var gridPhaseName = new Grid
                {
                    Margin = new Thickness(5, 5, 5, 5)
                };
                gridPhaseName.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                gridPhaseName.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(txtPhaseName, 0);
                Grid.SetRow(varMarker, 0);
                Grid.SetRow(refMarker, 0);
                Grid.SetRow(viewboxPhaseDisplay, 1);
                gridPhaseName.Children.Add(txtPhaseName);
                gridPhaseName.Children.Add(varMarker);
                gridPhaseName.Children.Add(refMarker);
                gridPhaseName.Children.Add(viewboxPhaseDisplay);

                // Frame
                var borderPhase = new Border()
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = Brushes.DimGray,
                    Child = gridPhaseName,
                    Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                    Width = 211,
                    Height = 221
                };
                // The copy size equals the frame size, 211 by 221, and the copy source size is
                // doubled to 422 by 442.
                var b = new BitmappableInlineUIContainer(borderPhase)
                {
                    PreferredCopyMaxWidth = borderPhase.Width,
                    PreferredCopyMaxHeight = borderPhase.Height,
                    PreferredCopySourceWidth = borderPhase.Width * 2,
                    PreferredCopySourceHeight = borderPhase.Height * 2,
                    PreferredCopyWidth = borderPhase.Width,
                    PreferredCopyHeight = borderPhase.Height
                };
                paragraphContainer.Inlines.Add(b);
            }
        }

        /// <summary>
        /// Replaces the footnote text with fixed English lines that explain the two marker labels
        /// used on the frames.
        /// </summary>
        private void populateFootnotes()
        {
            footnoteParagraph.Inlines.Clear();
            footnoteParagraph.Inlines.Add(new Run("REF: Reference Phase"));
            footnoteParagraph.Inlines.Add(new LineBreak());
            footnoteParagraph.Inlines.Add(new Run("VAR: Variable Phase"));
        }

        /// <summary>
        /// Refills each named legend cell. Every arrow uses the same orientation and turn; they
        /// differ in fill brush and running state. The undetected-movement arrow is white with a
        /// drop shadow, and the phase-transition entry is a red 10 by 10 circle instead of an
        /// arrow. A brush resource that is missing comes through as null.
        /// </summary>
        public void populateLegendImages()
        {
            PopulateLegendCellWithArrow(cellLegendImageNormalMov, TryFindResource("brushPhaseRunning") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOpposed, TryFindResource("brushPhaseRunningOpposed") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageSlipLaneMovement, TryFindResource("brushMovementVehicleSlip") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOpposedSlipLane, TryFindResource("brushMovementVehicleSlipOpposed") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageStoppedMov, TryFindResource("brushPhaseNotRunning") as Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageTurnOnRed, TryFindResource("brushPhaseNotRunningTurnOnRed") as Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovRunning, TryFindResource("brushPhaseOtherMCRunning") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageOtherMovStopped, TryFindResource("brushPhaseNotEnabled") as Brush, false);
            PopulateLegendCellWithArrow(cellLegendImageNotAllMCRunning, TryFindResource("brushPhaseNotAllRunning") as Brush, true);
            PopulateLegendCellWithArrow(cellLegendImageContinuousMovement, TryFindResource("brushMovementVehicleContinuous") as Brush, true);
            // The arrow is returned after its cell is filled, so the drop shadow is applied to the
            // instance already placed in the cell.
            PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true).ApplyFakeDropShadow();
            PopulateLegendCell(cellLegendImagePhaseTransApplied, new Ellipse { Stroke = TryFindResource("brushUnSelectedElement") as Brush, Fill = Brushes.Red, Width = 10, Height = 10 });
        }

        /// <summary>
        /// Builds a non-selectable legend arrow at scale 0.85 and places it in the cell. The arrow
        /// is returned so callers can adjust it further.
        /// </summary>
        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            var arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;
            arrow.Orientation = enumSILegOrientations.Away;
            arrow.LocalDestination = enumSILocalTurns.Left;
            arrow.IsSelectable = false;
            arrow.IsRunning = running;
            arrow.Scale = 0.85;
            PopulateLegendArrowCell(cell, arrow);

            return arrow;
        }

        /// <summary>
        /// Sizes the border from the arrow length and head width plus 2, which leaves room for the
        /// 1-unit padding on each side. The content is right-aligned in the cell.
        /// </summary>
        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            // Clearing first means repeated legend builds replace the cell content rather than
            // stack it.
            cell.Blocks.Clear();
            var borderArrow = new Border()
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            var paragraph = new Paragraph(new BitmappableInlineUIContainer(borderArrow)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = borderArrow.Width,
                PreferredCopyMaxHeight = borderArrow.Height,
                PreferredCopyWidth = borderArrow.Width,
                PreferredCopyHeight = borderArrow.Height,
                PreferredCopySourceWidth = borderArrow.Width * 2,
                PreferredCopySourceHeight = borderArrow.Height * 2
            })
            {
                TextAlignment = TextAlignment.Right
            };
            paragraph.Inlines.Add(new Run(""));
            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Works like the arrow version, but sizes the border from the element's own Width and
        /// Height and centres it. For example, a 10 by 10 ellipse gives a 12 by 12 border and a 24
        /// by 24 copy source.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            var border = new Border()
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
            var paragraph = new Paragraph(new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2
            })
            {
                TextAlignment = TextAlignment.Center
            };
            paragraph.Inlines.Add(new Run(""));
            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Rebuilds the whole document on demand, using the same path as the property change
        /// handlers.
        /// </summary>
        internal void Refresh()
        {
            CreateDocumentContent();
        }
        #endregion
    }
}
