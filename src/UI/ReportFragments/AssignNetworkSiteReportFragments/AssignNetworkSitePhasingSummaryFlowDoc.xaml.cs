/*
 * Builds a report fragment that shows each phase of a site's current output sequence as a boxed
 * picture, followed by footnotes, report notes and a legend of arrow symbols. The property-change
 * overrides and the settings-change handler call CreateDocumentContent. It checks that the site,
 * scheme, output set and sequence exist and rebuilds the phase pictures. It then shows or clears
 * the footnotes and inserts or removes the legend section, using either the attached user report
 * template fragment or, when none is attached, the standard settings for report 104, fragment
 * 10402. The PhaseDisplay controls behind the pictures are kept in a list so that each rebuild
 * disposes the previous ones before creating new ones.
 */
#pragma warning disable 618

using System;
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
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSitePhasingSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Styles and yes/no strings cached from resources by the constructor; the "Yes"/"No"
        /// initial values are replaced there, and a missing resource key leaves the field null
        /// because the lookup result is cast with as.
        /// </summary>
        Style _styleOutputReportParagraphHeader;
        Style _styleBlockValue;
        Style _styleBlockUnit;
        string _valueTrueStr = "Yes";
        string _valueFalseStr = "No";

        /// <summary>
        /// Holds the PhaseDisplay controls shown in the current picture table;
        /// populatePhasePicTable disposes and clears them before adding new ones, and
        /// PhaseDisplayList hands out this same list instance.
        /// </summary>
        List<PhaseDisplay> _phaseDisplayList = new List<PhaseDisplay>();
        public List<PhaseDisplay> PhaseDisplayList
        {
            get { return _phaseDisplayList; }
        }

        /// <summary>
        /// Registered without property metadata, so changing MovementClass starts no rebuild; its
        /// value is read only when populatePhasePicTable creates each PhaseDisplay.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(AssignNetworkSitePhasingSummaryFlowDoc));

        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }


        public AssignNetworkSitePhasingSummaryFlowDoc()
            : base()
        {
            // Must run before the resource lookups below so that the XAML resources and named
            // elements exist when TryFindResource is called.
            InitializeComponent();

            // Store certain styles in private variables
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;

            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
        }

        /// <summary>
        /// Only forwards to the base class; this override starts no rebuild of the content.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            AssignScheme oldAssignScheme = args.OldValue as AssignScheme;
            base.AssignSchemePropertyChanged(args);
            AssignScheme newAssignScheme = args.NewValue as AssignScheme;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            Data.UserReportTemplateReportFragment oldUserRepTemplateReportFragment = args.OldValue as Data.UserReportTemplateReportFragment;
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            Data.UserReportTemplateReportFragment newUserRepTemplateReportFragment = args.NewValue as Data.UserReportTemplateReportFragment;

            // Rebuilds because the footnote and legend visibility flags are read from the template
            // fragment when one is attached.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds so that changed standard fragment settings, which decide footnote and
            // legend visibility when no template is attached, take effect.
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            enumSISiteOutputOptions? oldSiteOutputOption = args.OldValue as enumSISiteOutputOptions?;
            base.SiteOutputOptionPropertyChanged(args);
            enumSISiteOutputOptions? newSiteOutputOption = args.NewValue as enumSISiteOutputOptions?;

            // Only restyles the phase paragraph with the style the base class chooses for the new
            // option; the pictures are not rebuilt.
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Order matters: pictures first, then footnotes and report notes, then the legend, each
        /// step reading its visibility from the same source (template or standard settings).
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no site, no site data or no scheme, the method returns and whatever content was
            // built before stays in place.
            if (NetworkSite == null || NetworkSite.Site == null || AssignScheme == null)
                return;

            // Movement control data is set up on the site before any PhaseDisplay is given that
            // site.
            if (!NetworkSite.Site.IsMovControlDataInitiated)
                NetworkSite.Site.ResetMovControlData();

            // Output set supplied by the base class; without it, or without a current sequence
            // below, nothing is rebuilt.
            Outputset agSiteOutputSets = SiteOutput;

            if (agSiteOutputSets == null)
                return;

            Output_sequence ogOutputSequence = agSiteOutputSets.CurrentOutputSequence;

            if (ogOutputSequence == null)
                return;

            populatePhasePicTable(ogOutputSequence);

            if (UserRepTemplateReportFragment != null)
            {
                // FootnotesVisible and LegendVisible are nullable and read through Value, so a
                // template fragment needs both flags set.
                bool showFootnotes = UserRepTemplateReportFragment.FootnotesVisible.Value;

                // Hiding clears both the footnote text and the report-note rows, so turning
                // footnotes off empties them rather than leaving earlier content.
                if (showFootnotes == false)
                {
                    footnoteParagraph.Inlines.Clear();
                    rowgroupDiagnosticMessages.Rows.Clear(); // the table used for report notes
                }
                else
                {
                    populateFootnotes();
                    generateReportDescription();
                }

                // The legend is hidden by removing its section from the parent document's blocks;
                // the cast requires that parent to be a FlowDocument.
                if (UserRepTemplateReportFragment.LegendVisible.Value == false)
                {
                    FlowDocument parent = (FlowDocument)sectionLegend.Parent;
                    if (parent != null && parent.Blocks.Contains(sectionLegend))
                        parent.Blocks.Remove(sectionLegend);
                }
                else
                {
                    // After a removal the section's Parent is null, so the fallback is this
                    // document and the section goes back in after the block named
                    // sectionFootnotes1; e.g. hidden on one call and shown on the next puts it
                    // back in the same place.
                    FlowDocument parent = (FlowDocument)sectionLegend.Parent ?? this;
                    if (parent != null && !parent.Blocks.Contains(sectionLegend))
                        parent.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);

                    // Legend cells are refilled every time the legend is shown.
                    populateLegendImages();
                }
            }
            else
            {
                // Without a template, both flags come from the standard settings entry with
                // ReportID 104 and fragment ID 10402, with the same branches as the template case.
                if (UserSettingsManager.StandardReportSettings.
                    FirstOrDefault(s => s.ReportID == 104).
                    StandardReportFragmentSettings.
                    FirstOrDefault(s => s.ReportFragmentID == 10402).
                    FootnotesVisible == false)
                {
                    footnoteParagraph.Inlines.Clear();
                    rowgroupDiagnosticMessages.Rows.Clear();
                }
                else
                {
                    populateFootnotes();
                    generateReportDescription();
                }

                if (UserSettingsManager.StandardReportSettings.
                    FirstOrDefault(s => s.ReportID == 104).
                    StandardReportFragmentSettings.
                    FirstOrDefault(s => s.ReportFragmentID == 10402).
                    LegendVisible == false)
                {
                    FlowDocument parent = (FlowDocument)sectionLegend.Parent;
                    if (parent != null && parent.Blocks.Contains(sectionLegend))
                        parent.Blocks.Remove(sectionLegend);
                }
                else
                {
                    FlowDocument parent = (FlowDocument)sectionLegend.Parent ?? this;
                    if (parent != null && !parent.Blocks.Contains(sectionLegend))
                        parent.Blocks.InsertAfter(FindName("sectionFootnotes1") as Block, sectionLegend);

                    populateLegendImages();
                }
            }
        }

        /// <summary>
        /// Disposes every tracked PhaseDisplay, then empties the list so the next build starts with
        /// no leftover controls.
        /// </summary>
        void DisposePhaseDisplays()
        {
            foreach (PhaseDisplay phaseDisplay in _phaseDisplayList)
                phaseDisplay.Dispose();

            _phaseDisplayList.Clear();
        }

        /// <summary>
        /// For each phase, in the order of SortedOutputPhases, builds a 211 by 221 bordered panel
        /// with a bold name header, VAR and REF labels and the phase picture, and appends it as an
        /// inline to paragraphContainer.
        /// </summary>
        private void populatePhasePicTable(Output_sequence outputSequence)
        {
            Style styleOutputReportStringFormat = TryFindResource("reportPhasingSummaryPhaseNameStringFormat") as Style;

            // Old controls are disposed and the old inlines are cleared before any new panel is
            // added, so a rebuild replaces the table rather than extending it.
            DisposePhaseDisplays();
            this.paragraphContainer.Inlines.Clear();

            // Caps the picture's Viewbox; the panel's space leaves 211 - 1 border - 10 margin =
            // 200 wide and 221 - 1 - 10 - 12 header = 198 high, so in practice height limits to
            // 198.
            double pictureMaxSize = 200;

            // One converter instance serves every VAR and REF binding in the loop; it maps true to
            // Visible and false to Collapsed.
            var booleanTovisibilityConverter = new BooleanToVisibilityConverter();

            foreach (var outputPhase in outputSequence.SortedOutputPhases)
            {
                // Each display takes the MovementClass value current at build time; a later change
                // to the property does not reach existing displays.
                PhaseDisplay phaseDisplay = new PhaseDisplay()
                {
                    Phase = outputPhase.Phase,
                    Site = NetworkSite.Site,
                    MovementClass = MovementClass
                };

                // Tracked so that DisposePhaseDisplays can release it on the next rebuild.
                _phaseDisplayList.Add(phaseDisplay);

                // The header text comes from a resource format string filled with the phase name.
                var phaseName = new TextBlock
                {
                    Text = string.Format(TryFindResource("reportPhaseNameForSequenceDisplayStringFormat") as String, outputPhase.Phase.Name),
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = FontWeights.Bold
                };

                var varText = new TextBlock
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
                // VAR is visible only while the phase's Is_variable is true; binding to the phase
                // itself lets the label follow the value if the phase raises change notifications.
                varText.SetBinding(
                    TextBlock.VisibilityProperty,
                    new Binding(path: nameof(Phase.Is_variable))
                    {
                        Source = outputPhase.Phase,
                        Converter = booleanTovisibilityConverter
                    });

                // REF follows IsReferencePhase in the same way and shares the header row with the
                // name and VAR, right aligned.
                var refText = new TextBlock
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
                refText.SetBinding(
                    TextBlock.VisibilityProperty,
                    new Binding(path: nameof(Phase.IsReferencePhase))
                    {
                        Source = outputPhase.Phase,
                        Converter = booleanTovisibilityConverter
                    });

                var viewBox = new Viewbox
                {
                    MaxHeight = pictureMaxSize,
                    MaxWidth = pictureMaxSize,
                    Child = phaseDisplay
                };

                var grid = new Grid
                {
                    Margin = new Thickness(5, 5, 5, 5)
                };

                // The first row sizes to the 12-high labels; the second row gives the rest of the
                // panel to the picture.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                Grid.SetRow(phaseName, 0);
                Grid.SetRow(varText, 0);
                Grid.SetRow(refText, 0);
                Grid.SetRow(viewBox, 1);

                grid.Children.Add(phaseName);
                grid.Children.Add(varText);
                grid.Children.Add(refText);
                grid.Children.Add(viewBox);

                // Fixed outer size of each phase tile on a pale grey-blue background; the copy
                // sizes below are derived from it.
                var phasedPanel = new Border
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = Brushes.DimGray,
                    Child = grid,
                    Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                    Width = 211,
                    Height = 221
                };

                // Copy sizes follow the panel: 211 by 221 displayed and as maximum, with a source
                // size of twice that, 422 by 442.
                var bitmappablePanel = new BitmappableInlineUIContainer(phasedPanel)
                {
                    PreferredCopyMaxWidth = phasedPanel.Width,
                    PreferredCopyMaxHeight = phasedPanel.Height,
                    PreferredCopySourceWidth = phasedPanel.Width * 2,
                    PreferredCopySourceHeight = phasedPanel.Height * 2,
                    PreferredCopyWidth = phasedPanel.Width,
                    PreferredCopyHeight = phasedPanel.Height
                };

                // Panels are inline content, so they flow and wrap across the paragraph in phase
                // order.
                paragraphContainer.Inlines.Add(bitmappablePanel);
            }
        }

        /// <summary>
        /// Fixed text spelling out the REF and VAR labels shown on the phase tiles.
        /// </summary>
        private void populateFootnotes()
        {
            Paragraph paragraphFootnote = (Paragraph)FindName("footnoteParagraph");
            paragraphFootnote.Inlines.Clear();
            paragraphFootnote.Inlines.Add(new Run { Text = "REF: Reference Phase" });
            paragraphFootnote.Inlines.Add(new LineBreak());
            paragraphFootnote.Inlines.Add(new Run { Text = "VAR: Variable Phase" });

        }

        /// <summary>
        /// Fills the named legend cells: running and stopped westbound through arrows in the state
        /// brushes from resources, a white running arrow with a drop shadow for the undetected
        /// movement, and a red dot for the phase transition entry.
        /// </summary>
        public void populateLegendImages()
        {
            PopulateLegendCellWithRunningArrow(cellLegendImageNormalMov, TryFindResource("brushPhaseRunning") as Brush);
            PopulateLegendCellWithRunningArrow(cellLegendImageOpposed, TryFindResource("brushPhaseRunningOpposed") as Brush);
            PopulateLegendCellWithRunningArrow(cellLegendImageSlipLaneMovement, TryFindResource("brushMovementVehicleSlip") as Brush);
            PopulateLegendCellWithRunningArrow(cellLegendImageOpposedSlipLane, TryFindResource("brushMovementVehicleSlipOpposed") as Brush);

            PopulateLegendCellWithStoppedArrow(cellLegendImageStoppedMov, TryFindResource("brushPhaseNotRunning") as Brush);
            PopulateLegendCellWithStoppedArrow(cellLegendImageTurnOnRed, TryFindResource("brushPhaseNotRunningTurnOnRed") as Brush);
            PopulateLegendCellWithRunningArrow(cellLegendImageOtherMovRunning, TryFindResource("brushPhaseOtherMCRunning") as Brush);
            PopulateLegendCellWithStoppedArrow(cellLegendImageOtherMovStopped, TryFindResource("brushPhaseNotEnabled") as Brush);

            PopulateLegendCellWithRunningArrow(cellLegendImageNotAllMCRunning, TryFindResource("brushPhaseNotAllRunning") as Brush);
            PopulateLegendCellWithRunningArrow(cellLegendImageContinuousMovement, TryFindResource("brushMovementVehicleContinuous") as Brush);
            // This cell is looked up by name at run time instead of through a generated field.
            TableCell cellLegendImageUndetectedMov = (TableCell)FindName("cellLegendImageUndetectedMov");
            Arrow arrowUndetectedMov = PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true);
            // Possible only because PopulateLegendCellWithArrow returns the arrow it placed in the
            // cell.
            arrowUndetectedMov.ApplyFakeDropShadow();

            // A 10 by 10 dot becomes a 12 by 12 border in PopulateLegendCell, shown as a 12 by 12
            // image rendered at 24 by 24.
            Ellipse ellipseTransApplied = new Ellipse();
            ellipseTransApplied.Stroke = TryFindResource("brushUnSelectedElement") as Brush;
            ellipseTransApplied.Fill = Brushes.Red;
            ellipseTransApplied.Width = 10;
            ellipseTransApplied.Height = 10;

            PopulateLegendCell((TableCell)FindName("cellLegendImagePhaseTransApplied"), ellipseTransApplied);
        }

        /// <summary>
        /// Same arrow settings as the running and stopped helpers, but the running state comes from
        /// the caller and the arrow is returned so the caller can change it further.
        /// </summary>
        Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            Arrow arrowToReturn = new Arrow();

            arrowToReturn.UnselectedBrush = brushFill;
            arrowToReturn.Orientation = enumSILegOrientations.WestBound;
            arrowToReturn.LocalDestination = enumSILocalTurns.Through;
            arrowToReturn.IsSelectable = false;
            arrowToReturn.IsRunning = running;
            arrowToReturn.Scale = 0.85;

            PopulateLegendArrowCell1(cell, arrowToReturn);

            return arrowToReturn;
        }

        /// <summary>
        /// Lays the arrow out exactly as PopulateLegendArrowCell does: a border two units larger
        /// than the arrow inside a right-aligned paragraph.
        /// </summary>
        void PopulateLegendArrowCell1(TableCell cell, Arrow element)
        {
            // Clearing first makes each legend rebuild replace the cell's content instead of
            // adding to it.
            cell.Blocks.Clear();

            var bfCell = new Border();
            // The 2 extra units match the padding of 1 on each side, so an arrow 30 long gets a
            // 32-wide border and a copy source width of 64.
            bfCell.Width = element.ArrowLength + 2; // separated so tolerance not added to image dimensions
            bfCell.Height = element.ArrowHeadWidth + 2;
            bfCell.Padding = new Thickness(1);
            bfCell.Background = Brushes.Transparent;
            bfCell.Child = element;

            Paragraph paragraphImage = new Paragraph(new BitmappableInlineUIContainer(bfCell)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = bfCell.Width,
                PreferredCopyMaxHeight = bfCell.Height,
                PreferredCopyWidth = bfCell.Width,
                PreferredCopyHeight = bfCell.Height,
                PreferredCopySourceWidth = bfCell.Width * 2,
                PreferredCopySourceHeight = bfCell.Height * 2
            });

            paragraphImage.TextAlignment = TextAlignment.Right;
            paragraphImage.Inlines.Add(new Run { Text = "" });
            cell.Blocks.Add(paragraphImage);
        }

        /// <summary>
        /// Builds a running, non-selectable westbound through arrow at scale 0.85 in the given
        /// brush and places it in the cell.
        /// </summary>
        void PopulateLegendCellWithRunningArrow(TableCell cell, Brush brushFill)
        {
            Arrow arrowToReturn = new Arrow();

            arrowToReturn.UnselectedBrush = brushFill;
            arrowToReturn.Orientation = enumSILegOrientations.WestBound;
            arrowToReturn.LocalDestination = enumSILocalTurns.Through;
            arrowToReturn.IsSelectable = false;
            arrowToReturn.IsRunning = true;
            arrowToReturn.Scale = 0.85;

            PopulateLegendArrowCell(cell, arrowToReturn);
        }

        /// <summary>
        /// Same as the running helper except IsRunning is false.
        /// </summary>
        void PopulateLegendCellWithStoppedArrow(TableCell cell, Brush brushFill)
        {
            Arrow arrowToReturn = new Arrow();

            arrowToReturn.UnselectedBrush = brushFill;
            arrowToReturn.Orientation = enumSILegOrientations.WestBound;
            arrowToReturn.LocalDestination = enumSILocalTurns.Through;
            arrowToReturn.IsSelectable = false;
            arrowToReturn.IsRunning = false;
            arrowToReturn.Scale = 0.85;

            PopulateLegendArrowCell(cell, arrowToReturn);
        }

        /// <summary>
        /// Wraps the arrow in a transparent border two units larger than it and places it, as a
        /// copyable container with copy sizes equal to the border and a source of twice that, in a
        /// right-aligned paragraph that replaces the cell's blocks.
        /// </summary>
        void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();

            var bfCell = new Border();
            bfCell.Width = element.ArrowLength + 2; // separated so tolerance not added to image dimensions
            bfCell.Height = element.ArrowHeadWidth + 2;
            bfCell.Padding = new Thickness(1);
            bfCell.Background = Brushes.Transparent;
            bfCell.Child = element;

            Paragraph paragraphImage = new Paragraph(new BitmappableInlineUIContainer(bfCell)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = bfCell.Width,
                PreferredCopyMaxHeight = bfCell.Height,
                PreferredCopyWidth = bfCell.Width,
                PreferredCopyHeight = bfCell.Height,
                PreferredCopySourceWidth = bfCell.Width * 2,
                PreferredCopySourceHeight = bfCell.Height * 2
            });

            paragraphImage.TextAlignment = TextAlignment.Right;
            paragraphImage.Inlines.Add(new Run { Text = "" });
            cell.Blocks.Add(paragraphImage);
        }

        /// <summary>
        /// Unlike the arrow helpers, places a static rendered image of the element rather than the
        /// live element, centred; the element needs explicit Width and Height because the border
        /// size is derived from them.
        /// </summary>
        void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            var bfCell = new Border();
            bfCell.Width = element.Width + 2; // separated so tolerance not added to image dimensions
            bfCell.Height = element.Height + 2;
            bfCell.Padding = new Thickness(1);
            bfCell.Background = Brushes.Transparent;
            bfCell.Child = element;

            // The image is shown at the border's size but rendered from a bitmap twice as large in
            // each direction.
            Paragraph paragraphImage = new Paragraph(new InlineUIContainer(GenerateLegendImage(bfCell, new Size(bfCell.Width, bfCell.Height), new Size(bfCell.Width * 2, bfCell.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center
            });

            paragraphImage.TextAlignment = TextAlignment.Center;
            paragraphImage.Inlines.Add(new Run { Text = "" });
            cell.Blocks.Add(paragraphImage);
        }

        /// <summary>
        /// Wraps the element in a Viewbox of the same size and measures, arranges and updates it so
        /// the element has a layout before it is rendered, since it sits in no visual tree; the
        /// element becomes the Viewbox's child, so it must not already have a parent.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            int width = (int)Math.Ceiling(imageSourceSize.Width);
            int height = (int)Math.Ceiling(imageSourceSize.Height);

            var viewbox = new Viewbox();
            viewbox.Width = element.Width;
            viewbox.Height = element.Height;
            viewbox.Child = element;
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            // Without rendering the image at double sized resolution, the lines would be pixelated:
            return new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        /// <summary>
        /// Clears the report-note rows, then lets ReportCommon.AddAWSCAndUnsettledResultNote add
        /// rows for the current site and scheme, so repeated calls do not stack notes.
        /// </summary>
        private void generateReportDescription() // generating actual report notes
        {
            TableRowGroup tableRowGroupDescription = FindName("rowgroupDiagnosticMessages") as TableRowGroup;
            tableRowGroupDescription.Rows.Clear();

            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, tableRowGroupDescription, AssignScheme);
        }
    }
}
