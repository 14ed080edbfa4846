using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePhaseSequenceFlowDoc : BaseSiteFlowDocument
    {
        List<PhaseDisplay> _listPhaseDisplays = new List<PhaseDisplay>();
      
        // Predefined dependency properties.
        public static DependencyProperty MovementClassProperty;


        // Implement Variables for Thread-locking
        private object createDocumentContent_Lock = new object();


        static SitePhaseSequenceFlowDoc()
        {
            MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(SitePhaseSequenceFlowDoc),
                new PropertyMetadata((s, e) => { ((SitePhaseSequenceFlowDoc)s).OnMovementClassChanged(e); }));
        }


        public SitePhaseSequenceFlowDoc() : base()
        {
            InitializeComponent();
        }


        // ----------------------------------------------------------------
        // -- Public properties - binding


        // Movement class to be used for display
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }
        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
        }


        public void Refresh()
        {
            CreateDocumentContentInBackground();
        }
       
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Unsubscribe from the previous site first; otherwise a replaced site would keep this
            // document alive and trigger rebuilds for data no longer shown.
            if (args.OldValue is AlroVex.SI.Data.Site oldSite)
            {
                oldSite.ChangesSubmitted -= Site_ChangesSubmitted;
            }

            if (Site != null)
            {
                Site.ChangesSubmitted += Site_ChangesSubmitted;

                // A newly assigned site is built synchronously on the calling thread, while later
                // submitted changes go through the background path.
                CreateDocumentContent();
            }
        }


        private void CreateDocumentContentInBackground()
        {
            // Method to call CreateDocumentContent() using background rather than UI thread, to
            // prevent temporary hanging of user interface

            // Create a new thread
            (new Thread(new ThreadStart(() =>
            {
                // Wait until the lock is released (makes sure that this method can only be running on one thread at the same time)
                lock (createDocumentContent_Lock)
                {
                    // Because it could take a long time to generate the document, the work is done in a 
                    // background thread to prevent the user interface hanging.  The dispatcher is called to create a 
                    // dialog and to update the user interface from the results of the background thread. 
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, (Action)delegate 
                    { 
                        // The wait cursor is set and cleared inside the same dispatcher call, so
                        // the finally block restores the cursor even if building the content
                        // throws.
                        try
                        {
                            Mouse.OverrideCursor = Cursors.Wait;
                            CreateDocumentContent();
                        }
                        finally
                        {
                            Mouse.OverrideCursor = null;
                        }
                    });
                }
            }))
            { Priority = ThreadPriority.Normal }).Start();
        }
       

        private void Site_ChangesSubmitted(System.Object sender, System.EventArgs e)
        {
            CreateDocumentContentInBackground();
        }


        protected override void CreateDocumentContent()
        {
            // Movement control data must exist before any PhaseDisplay is created below, so it is
            // reset here when not yet initiated.
            if (!Site.IsMovControlDataInitiated)
            {
                Site.ResetMovControlData();
            }

            // The section is cleared before the loop so that every rebuild replaces the earlier
            // sequences rather than appending to them. If no sequence is selected, the section
            // stays empty while the footnotes and legend are still filled.
            sectionContainer.Blocks.Clear();

            // Create a table with phase timing data for each input sequence
            foreach (Sequence sequence in Site.SortedSequences.Where(s => s.Is_selected))
            {
                // Add label for input sequence
                Paragraph messageParagraph = new Paragraph();
                ReportCommon.AddInputSequenceMessageParagraph(sequence, messageParagraph);
                sectionContainer.Blocks.Add(messageParagraph);

                // Add diagram of phases in this sequence
                Paragraph phasingParagraph = new Paragraph();
                AddPhasesParagraph(sequence, phasingParagraph);
                phasingParagraph.Inlines.Add(new LineBreak());
                sectionContainer.Blocks.Add(phasingParagraph);
            }

            // Footnotes and legend do not depend on the sequences and are rebuilt on every call.
            populateFootnotes();
            populateLegendImages();
        }


        private void AddPhasesParagraph(Sequence seq, Paragraph para)
        {
  
            double phaseImageMaxWidthHeight = 200;

            BooleanToVisibilityConverter converter = new BooleanToVisibilityConverter();

            // Bindings on the displays from the previous call are dropped before the list is
            // cleared, so the old displays stop following site data. The list is shared by all
            // sequences, so each call to this method releases the displays created for the
            // sequence before it, not just those of an earlier rebuild.
            foreach (PhaseDisplay phaseDisplay in _listPhaseDisplays)
            {
                BindingOperations.ClearAllBindings(phaseDisplay);
            }

            _listPhaseDisplays.Clear();
            // Clearing is a no-op for the fresh paragraph passed in by CreateDocumentContent, but
            // keeps the method safe if a paragraph is reused.
            para.Inlines.Clear();

            // Add each phase in turn
            Phase[] phasesForImages = seq.SortedPhases.ToArray();
            for (int i = 0; i < phasesForImages.Length; i++)
            {
                Phase currentPhase = phasesForImages[i];

                // Create PhaseDisplay for this phase
                PhaseDisplay phase = new PhaseDisplay();
                phase.Phase = currentPhase;
                phase.Site = Site;
                phase.MovementClass = MovementClass;
                _listPhaseDisplays.Add(phase);

                // Create PhaseDisplay visual elements:
                TextBlock phaseName = new TextBlock
                {
                    Text = string.Format(TryFindResource("reportPhaseNameForSequenceDisplayStringFormat") as string, currentPhase.Name),
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold
                };

                TextBlock phaseVarLabel = new TextBlock
                {
                    Text = "VAR",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                // The VAR and REF labels share row 0 and right alignment, so a phase that is both
                // variable and reference shows the two labels on top of each other. Visibility
                // follows the phase through the binding, so a change updates the label without a
                // rebuild.
                phaseVarLabel.SetBinding(TextBlock.VisibilityProperty, new Binding("Is_variable") { Source = currentPhase, Converter = converter });

                TextBlock phaseRefLabel = new TextBlock
                {
                    Text = "REF",
                    FontFamily = new FontFamily("Arial"),
                    FontSize = 10,
                    Height = 12,
                    Foreground = Brushes.Black,
                    FontWeight = System.Windows.FontWeights.Bold,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                    Margin = new Thickness(0, 0, 10, 0)
                };
                phaseRefLabel.SetBinding(TextBlock.VisibilityProperty, new Binding("IsReferencePhase") { Source = currentPhase, Converter = converter });

                // The Viewbox scales the phase drawing to fit within 200 by 200, leaving room for
                // the caption row inside the 211 by 221 border.
                Viewbox phaseViewbox = new Viewbox
                {
                    MaxHeight = phaseImageMaxWidthHeight,
                    MaxWidth = phaseImageMaxWidthHeight,
                    Child = phase
                };

                Grid container = new Grid()
                {
                    Margin = new Thickness(5, 5, 5, 5)
                };
                container.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                container.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
                Grid.SetRow(phaseName, 0);
                Grid.SetRow(phaseVarLabel, 0);
                Grid.SetRow(phaseRefLabel, 0);
                Grid.SetRow(phaseViewbox, 1);
                container.Children.Add(phaseName);
                container.Children.Add(phaseVarLabel);
                container.Children.Add(phaseRefLabel);
                container.Children.Add(phaseViewbox);

                Border border = new Border()
                {
                    BorderThickness = new Thickness(.5),
                    BorderBrush = Brushes.DimGray,
                    Child = container,
                    Background = new LinearGradientBrush (Color.FromRgb(245, 246, 251), Colors.White, 90),
                    Width = 211,
                    Height = 221
                };

                // Add longhand UI layout code to ensure correct layout regardless of platform or control environment
                border.Measure(new Size(1000, 1000));   // The desired size must be less than some value, but can be very large
                // Layout is forced by hand because the border is never placed in a visual tree
                // before it is copied to a bitmap. The arrange rectangle uses the border's fixed
                // 211 by 221.
                border.Arrange(new Rect(0, 0, border.Width, border.Height));
                border.UpdateLayout();

                // Create an InlineUIContainer with the phase display elements and a preferred copy size
                // The preferred copy size is ignored when layout is SwatComponent but appears to be required for rendering the image when layout is SwatFlow. The copy size is scaled by
                // two so that images are double-size and not blurry. The height is a bit too big for the table to fit on a page - but this is fixed in the XPS to MS word conversion by 
                // reducing the font size in the caption tables
                BitmappableInlineUIContainer phaseImageContainer = new BitmappableInlineUIContainer(border)
                {
                    PreferredCopyMaxWidth = border.Width,
                    PreferredCopyMaxHeight = border.Height,
                    PreferredCopySourceWidth = border.Width * 2,
                    PreferredCopySourceHeight = border.Height * 2,
                    PreferredCopyWidth = border.Width,
                    PreferredCopyHeight = border.Height
                };
                
                // Add the phase display to the paragraph
                para.Inlines.Add(phaseImageContainer);
            }
        }

        private void populateFootnotes()
        {
            Paragraph footnoteParagraph = (Paragraph)FindName("footnoteParagraph");

            footnoteParagraph.Inlines.Clear();

            footnoteParagraph.Inlines.Add(new Run("REF: Reference Phase"));

            footnoteParagraph.Inlines.Add(new LineBreak());

            footnoteParagraph.Inlines.Add(new Run("VAR: Variable Phase"));
        }

        public void populateLegendImages()
        {
            // Each arrow's running flag matches the meaning of its legend row; the stopped,
            // turn-on-red and not-enabled entries pass false.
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

            // The undetected movement is shown as a white arrow with a drop shadow, which depends
            // on the arrow being returned by the helper.
            PopulateLegendCellWithArrow(cellLegendImageUndetectedMov, Brushes.White, true).ApplyFakeDropShadow();

            // Phase transition 
            Ellipse elliBlackCross = new Ellipse()
            {
                Stroke = TryFindResource("brushUnSelectedElement") as Brush,
                Fill = Brushes.Red,
                Width = 10,
                Height = 10
            };

            PopulateLegendCell(cellLegendImagePhaseTransApplied, elliBlackCross);
        }

        private Arrow PopulateLegendCellWithArrow(TableCell cell, Brush brushFill, bool running)
        {
            Arrow arrow = new Arrow();
            arrow.UnselectedBrush = brushFill;
            arrow.Orientation = AlroVex.SI.Resources.enumSILegOrientations.North;
            arrow.LocalDestination = AlroVex.SI.Resources.enumSILocalTurns.Through;
            arrow.IsSelectable = false;
            arrow.IsRunning = running;
            // At a scale of 0.85 the arrow is smaller than its nominal length and head width,
            // which is why the wrapping border below adds padding.
            arrow.Scale = 0.85; // prevent blurry images
            PopulateLegendArrowCell(cell, arrow);

            return arrow;
        }

        private void PopulateLegendArrowCell(TableCell cell, Arrow element)
        {
            cell.Blocks.Clear();            

            // Add some padding to fit arrow after it is shrinked to 85% and to compensate not syncing in width/lenght
            Border arrowPadding = new Border
            {
                Width = element.ArrowLength + 2,
                Height = element.ArrowHeadWidth + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
   
            Paragraph para = new Paragraph(
                   new BitmappableInlineUIContainer(arrowPadding)
                   {
                       BaselineAlignment = BaselineAlignment.Center,
                       PreferredCopyMaxWidth = arrowPadding.Width,
                       PreferredCopyMaxHeight = arrowPadding.Height,
                       PreferredCopyWidth = arrowPadding.Width,
                       PreferredCopyHeight = arrowPadding.Height,
                       PreferredCopySourceWidth = arrowPadding.Width * 2,
                       PreferredCopySourceHeight = arrowPadding.Height * 2
                   })
            {
                TextAlignment = TextAlignment.Right
            };
            // The empty run after the picture gives the paragraph a text line, which the
            // BaselineAlignment of the inline container is measured against.
            para.Inlines.Add(new Run(""));

            cell.Blocks.Add(para);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();            

            // Wrap element in a border, to add some padding to it b/c width and height are not synced up
            Border border = new Border
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };
   
            Paragraph para = new Paragraph(
                   new BitmappableInlineUIContainer(border)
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
            para.Inlines.Add(new Run(""));
            // The left padding of 7 moves the centred dot slightly right, lining it up with the
            // right-aligned arrows in the other legend rows.
            para.Padding = new Thickness(7, 0, 0, 0);

            cell.Blocks.Add(para);
        }

    }
}
