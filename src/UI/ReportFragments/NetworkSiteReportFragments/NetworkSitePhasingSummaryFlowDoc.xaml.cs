/*
 * Builds a printable report section for one network site: a framed picture for every phase in the
 * site's current output sequence, optional footnotes and diagnostic messages, and an optional
 * legend of the arrow and marker symbols the pictures use. CreateDocumentContent is the single
 * rebuild path. It runs when the template fragment changes (only once Network is set) or when the
 * standard fragment settings change, and it quits early if the site, its output set or the current
 * output sequence is missing. It rebuilds the phase tiles first, then takes footnote and legend
 * visibility from the template fragment or, without one, from the standard user settings. The
 * PhaseDisplay controls made on each rebuild are kept in a shared list and disposed before the
 * next rebuild replaces them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSitePhasingSummaryFlowDoc.xaml
    /// </summary>
    public partial class NetworkSitePhasingSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Private properties

        /// <summary>
        /// Styles looked up once in the constructor; a resource that cannot be found leaves the
        /// field null.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        /// <summary>
        /// The constructor overwrites both defaults with the results of resource lookups, so these
        /// literals only remain until construction finishes.
        /// </summary>
        private string _valueTrueStr = "Yes";
        private string _valueFalseStr = "No";

        /// <summary>
        /// Holds every PhaseDisplay created by the most recent populatePhasePicTable call, so
        /// DisposePhaseDisplays can release them before new ones are made; PhaseDisplayList hands
        /// out this same list instance.
        /// </summary>
        private List<PhaseDisplay> _phaseDisplayList = new List<PhaseDisplay>();

        #endregion

        #region Public properties

        public List<PhaseDisplay> PhaseDisplayList
        {
            get { return _phaseDisplayList; }
        }

        /// <summary>
        /// Registered without metadata, so a change raises no callback here; the value is only
        /// copied into each PhaseDisplay when the tiles are rebuilt.
        /// </summary>
        public static readonly DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(NetworkSitePhasingSummaryFlowDoc));
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }


        #endregion

        #region Constructors

        public NetworkSitePhasingSummaryFlowDoc()
        {
            // Runs before the lookups so resources declared in this document's XAML are already
            // loaded when TryFindResource searches for them.
            InitializeComponent();
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
        }

        #endregion

        #region Protected methods

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            Site oldSite = args.OldValue as Site;
            // The base handler runs between the two casts; either cast yields null when the value
            // is not a Site.
            base.NetworkPropertyChanged(args);
            Site newSite = args.NewValue as Site;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Content depends on the network site, so nothing is built until a network is
            // assigned.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        #endregion

        #region Event handlers

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Protected methods

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Reapplies the phase paragraph style after the base class has handled the new site
            // output option.
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            if (NetworkSite == null || NetworkSite.Site == null)
                return;

            // Sets up the site's movement control data only when it has not been started, and does
            // so before the phase pictures are built.
            if (!NetworkSite.Site.IsMovControlDataInitiated)
                NetworkSite.Site.ResetMovControlData();

            Outputset outputSet = NetworkSite.SiteOutputset;
            if (outputSet == null)
                return;

            // Each of these three checks leaves the previous content in place rather than clearing
            // it.
            Output_sequence outputSequence = outputSet.CurrentOutputSequence;
            if (outputSequence == null)
                return;

            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            //Populate the report elements:
            ///////////////////////////////////////////////////////////////////////////////////////////////////////////
            populatePhasePicTable(outputSequence);

            // A template fragment, when present, takes priority; otherwise the standard report
            // settings decide both flags.
            bool footnotesVisible;
            bool legendVisible;

            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                legendVisible = UserRepTemplateReportFragment.LegendVisible.Value;
            }
            else
            {
                //Standard output mode, not template - the user settings apply 
                StandardReportFragmentSetting fragmentSetting = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 104)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10402);
                // If no report with ID 104 or no fragment with ID 10402 exists, the FirstOrDefault
                // chain above yields null and the member access throws a NullReferenceException.
                footnotesVisible = fragmentSetting.FootnotesVisible;
                legendVisible = fragmentSetting.LegendVisible;
            }

            /////////////////////////////////////////////////////////////////////////////////////////////////////////////
            // Diagnostic Messages:
            /////////////////////////////////////////////////////////////////////////////////////////////////////////////
            if (footnotesVisible)
            {
                // Footnotes are written before the diagnostic messages are regenerated; both are
                // replaced on each call rather than appended to.
                populateFootnotes();
                generateReportDescription();
            }
            else    //Don't show diagnostic messages
            {
                // Clears both areas so that content from an earlier rebuild with footnotes on does
                // not linger after they are turned off.
                footnoteParagraph.Inlines.Clear();
                rowgroupDiagnosticMessages.Rows.Clear();
            }

            //Remove or display the legend section in the FlowDocument:
            if (legendVisible)
            {
                // The legend section is detached from and re-attached to its parent FlowDocument
                // rather than collapsed. The document is the one holding sectionFootnotes1, since
                // a removed legend has no parent.
                FlowDocument flowDoc = (FlowDocument)(this.FindName("sectionFootnotes1") as Block).Parent;

                // Inserts only when the legend is absent, so repeated rebuilds never try to add
                // the same block to the collection twice.
                if (flowDoc != null && !flowDoc.Blocks.Contains(sectionLegend))
                    flowDoc.Blocks.InsertAfter(this.FindName("sectionFootnotes1") as Block, sectionLegend);

                // Legend cells are refilled on every visible rebuild; each helper clears its cell
                // first, so content does not build up.
                populateLegendImages();
            }
            else    //Not visible - remove:
            {
                // A legend that was already removed has no parent, so this is null and hiding it
                // again does nothing.
                FlowDocument flowDoc = (FlowDocument)sectionLegend.Parent;

                if (flowDoc != null && flowDoc.Blocks.Contains(sectionLegend))
                    flowDoc.Blocks.Remove(sectionLegend);
            }
        }

        private void DisposePhaseDisplays()
        {
            // Disposes each display before the list is emptied; after this the list is always
            // empty.
            foreach (PhaseDisplay pd in _phaseDisplayList)
            {
                pd.Dispose();
            }

            _phaseDisplayList.Clear();
        }

        private void populatePhasePicTable(Output_sequence outputSequence)
        {
            String resourceStfPhaseName = TryFindResource("reportPhasingSummaryPhaseNameStringFormat") as String;

            // The old displays are disposed before their containers are cleared and new ones are
            // created, so none are left undisposed across rebuilds.
            DisposePhaseDisplays();
            paragraphContainer.Inlines.Clear();

            // Caps the scaled phase picture at 200 by 200 device-independent units inside each
            // tile.
            double phaseImageEllipseMaxSize = 200;

            // One converter serves every VAR and REF binding: true gives Visible, false gives
            // Collapsed.
            BooleanToVisibilityConverter converter = new BooleanToVisibilityConverter();
            // Tiles are added in SortedOutputPhases order; an empty sequence leaves the paragraph
            // with no tiles.
            foreach (var outputPhase in outputSequence.SortedOutputPhases)
            {
                PhaseDisplay phasePic = new PhaseDisplay
                {
                    Phase = outputPhase.Phase,
                    Site = NetworkSite.Site,
                    MovementClass = MovementClass
                };
                _phaseDisplayList.Add(phasePic);

                // The header format comes from a resource; if that lookup returns null,
                // string.Format throws an ArgumentNullException.
                TextBlock tb = new TextBlock
                {
                    Text = string.Format(TryFindResource("reportPhaseNameForSequenceDisplayStringFormat") as string, outputPhase.Phase.Name),
                    FontFamily = new System.Windows.Media.FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = System.Windows.Media.Brushes.Black,
                    FontWeight = FontWeights.Bold,
                };

                TextBlock tbVar = new TextBlock
                {
                    Text = "VAR",
                    FontFamily = new System.Windows.Media.FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = System.Windows.Media.Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0),
                };

                // Binds to the phase object itself, so the VAR tag shows or hides as Is_variable
                // changes after the report is built.
                tbVar.SetBinding(TextBlock.VisibilityProperty, new System.Windows.Data.Binding("Is_variable")
                {
                    Source = outputPhase.Phase,
                    Converter = converter
                });

                TextBlock tbRef = new TextBlock
                {
                    Text = "REF",
                    FontFamily = new System.Windows.Media.FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = System.Windows.Media.Brushes.Black,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0),
                };

                // REF visibility follows IsReferencePhase on the same phase, using the shared
                // converter.
                tbRef.SetBinding(TextBlock.VisibilityProperty, new System.Windows.Data.Binding("IsReferencePhase")
                {
                    Source = outputPhase.Phase,
                    Converter = converter
                });

                // The Viewbox scales the PhaseDisplay up or down to fit the space it gets, never
                // beyond the 200 cap.
                Viewbox viewbox = new Viewbox()
                {
                    MaxHeight = phaseImageEllipseMaxSize,
                    MaxWidth = phaseImageEllipseMaxSize,
                    Child = phasePic
                };

                // Row 0 sizes to the 12-unit labels; row 1 takes every remaining unit of height
                // for the picture.
                Grid grid = new Grid() { Margin = new Thickness(5, 5, 5, 5) };
                grid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(tb, 0);
                // The name label and both tags share row 0, with the tags pushed right and kept 10
                // units from the edge.
                Grid.SetRow(tbVar, 0);
                Grid.SetRow(tbRef, 0);
                Grid.SetRow(viewbox, 1);

                grid.Children.Add(tb);
                grid.Children.Add(tbVar);
                grid.Children.Add(tbRef);
                grid.Children.Add(viewbox);

                // The width is 211 = 200 picture cap + 10 grid margin + 1 border, so the picture
                // can reach full width. The height of 221 leaves 221 - 1 - 10 - 12 = 198 for the
                // picture row, so tall pictures are limited by height first.
                Border border = new Border
                {
                    BorderThickness = new Thickness(0.5),
                    BorderBrush = System.Windows.Media.Brushes.DimGray,
                    Child = grid,
                    Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xF5, 0xF6, 0xFB)),
                    Width = 211,
                    Height = 221
                };

             
                // The copy sizes match the tile (211 by 221), and the source sizes are twice that
                // (422 by 442).
                BitmappableInlineUIContainer uiContainer = new BitmappableInlineUIContainer(border)
                {
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height
                };

                // Each tile is an inline in one paragraph, so the tiles flow and wrap across the
                // page like words.
                paragraphContainer.Inlines.Add(uiContainer);

            }
           
        }

        /// <summary>
        /// Footnotes that appear below the phase pictures
        /// </summary>
        private void populateFootnotes()
        {
            /////////////////////////////////////////////////////////////////////////////////////////////////////////
            //Populate the footnote section:
            /////////////////////////////////////////////////////////////////////////////////////////////////////////
            Paragraph par = (Paragraph)FindName("footnoteParagraph");

            // Cleared first so repeated rebuilds do not duplicate the two key lines.
            par.Inlines.Clear();

            
            // These abbreviation notes are fixed English text, not resource lookups like the rest
            // of the labels.
            par.Inlines.Add(new Run("REF: Reference Phase"));
            par.Inlines.Add(new LineBreak());
            par.Inlines.Add(new Run("VAR: Variable Phase"));
            
        }

        /// <summary>
        /// Public and callable on its own, but it needs the legend cells from the XAML; every brush
        /// comes from a resource lookup that yields null when the resource is missing.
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
            // This is the only legend cell built through PopulateLegendCellWithArrow, which
            // returns the arrow so the fake drop shadow can be applied after it is placed.
            PopulateLegendCellWithArrow((TableCell)FindName("cellLegendImageUndetectedMov"), Brushes.White, true).ApplyFakeDropShadow();

            // A 10 by 10 marker; PopulateLegendCell places it in a 12 by 12 border and renders
            // that at 24 by 24 for a sharper image.
            Ellipse ellipse = new Ellipse
            {
                Stroke = TryFindResource("brushUnSelectedElement") as Brush,
                Fill = Brushes.Red,
                Width = 10,
                Height = 10
            };

            // Unlike the arrow cells, this cell holds a rendered bitmap of the marker rather than
            // the live element.
            PopulateLegendCell((TableCell)FindName("cellLegendImagePhaseTransApplied"), ellipse);
        }

        /// <summary>
        /// Uses the same orientation, turn and scale as the running and stopped helpers, but takes
        /// the running state as a parameter and returns the arrow to the caller.
        /// </summary>
        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {

            Arrow arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;

            arrow.Orientation = enumSILegOrientations.East;
            arrow.LocalDestination = enumSILocalTurns.Left;
            arrow.IsSelectable = false;
            arrow.IsRunning = running;
            arrow.Scale = 0.85;
            PopulateLegendArrowCell1(cell, arrow);

            return arrow;

        } 

        /// <summary>
        /// Clears the cell and puts the arrow in a border two units larger than its length and head
        /// width, which leaves room for the 1-unit padding on each side.
        /// </summary>
        private void PopulateLegendArrowCell1(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();

            var border = new Border
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            // The copy source size is twice the border size, and the other copy values equal it.
            var par = new Paragraph(new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2
            });

            // Right alignment places the symbol against the cell edge nearest its description.
            par.TextAlignment = TextAlignment.Right;

            par.Inlines.Add(new Run(""));
            cell.Blocks.Add(par);
        }

        /// <summary>
        /// Builds an east-facing, left-turn arrow at 0.85 scale that is shown as running; it cannot
        /// be selected.
        /// </summary>
        private void PopulateLegendCellWithRunningArrow(TableCell cell, Brush brushFill)
        {
            

            Arrow arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;

            arrow.Orientation = enumSILegOrientations.East;
            arrow.LocalDestination = enumSILocalTurns.Left;
            arrow.IsSelectable = false;
            arrow.IsRunning = true;
            arrow.Scale = 0.85;

            PopulateLegendArrowCell(cell, arrow);
        }

        /// <summary>
        /// The same arrow as the running helper but with IsRunning false, so only the state and
        /// brush differ between the two.
        /// </summary>
        private void PopulateLegendCellWithStoppedArrow(TableCell cell, Brush brushFill)
        {


            Arrow arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;

            arrow.Orientation = enumSILegOrientations.East;
            arrow.LocalDestination = enumSILocalTurns.Left;
            arrow.IsSelectable = false;
            arrow.IsRunning = false;
            arrow.Scale = 0.85;

            PopulateLegendArrowCell(cell, arrow);
        } 
        

        /// <summary>
        /// Replaces whatever the cell held with a single right-aligned paragraph that hosts the
        /// bordered arrow.
        /// </summary>
        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();

            var border = new Border
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            var par = new Paragraph(new BitmappableInlineUIContainer(border)
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyWidth = border.Width,
                PreferredCopyHeight = border.Height,
                PreferredCopySourceWidth = border.Width * 2,
                PreferredCopySourceHeight = border.Height * 2
            });

            par.TextAlignment = TextAlignment.Right;

            par.Inlines.Add(new Run(""));
            cell.Blocks.Add(par);
        }

        /// <summary>
        /// Uses the element's own Width and Height, so the element must have both set explicitly;
        /// an unset size is NaN and spreads into the border and image sizes.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            var border = new Border
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            // The display size equals the border size, and the bitmap source is rendered at twice
            // that size.
            var imgHalfEllipse = new InlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center

            };
            var par = new Paragraph(imgHalfEllipse);
            // Centred, unlike the right-aligned arrow cells.
            par.TextAlignment = TextAlignment.Center;
            par.Inlines.Add(new Run(""));
            cell.Blocks.Add(par);
        }
        /// <summary>
        /// Turns an element that is not in any visual tree into a static Image. The element is
        /// wrapped in a Viewbox of its own size, laid out by hand, rendered at imageSourceSize,
        /// then shown at imageSize with uniform stretch.
        /// </summary>
        private System.Windows.Controls.Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            var renderSize_w = (int)Math.Ceiling(imageSourceSize.Width);
            var renderSize_h = (int)Math.Ceiling(imageSourceSize.Height);

            var viewbox = new Viewbox();
            viewbox.Width = element.Width;
            viewbox.Height = element.Height;
            viewbox.Child = element;
            // Measure, Arrange and UpdateLayout give the detached element a real layout; without
            // them it would render with no size.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            // For the legend marker this gives a 12 by 12 image backed by a 24 by 24 bitmap, so
            // the copy stays sharp when enlarged.
            return new System.Windows.Controls.Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)

            };
           
        }

        /// <summary>
        /// Rebuilds the diagnostic rows from scratch, so any rows from a previous call are
        /// discarded.
        /// </summary>
        private void generateReportDescription()
        {
            // Get the diagnostic messages TableRowGroup in this document:
            var rowgroupDiagnosticMessages = this.FindName("rowgroupDiagnosticMessages") as TableRowGroup;

            // Ensure that the RowGroup is empty 
            rowgroupDiagnosticMessages.Rows.Clear();
            // All message rows are added by the shared ReportCommon helper for this network site,
            // with null passed as the third argument.
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, null);

        }

        #endregion

    }
}
