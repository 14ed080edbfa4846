using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using ResSI = AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignMovementDisplayFlowDoc.xaml.
    /// </summary>
    public partial class AssignMovementDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Create the legend for movement displays
        /// </summary>
        private void CreateLegend()
        {
            bool hideLegend;

            // A null or "NoColorCode" vehicle arrow colour means the arrows carry no colour
            // coding, so the legend is always hidden, whatever the display type.
            if ((display.MovementDisplayInfo.Property_arrowcolor_vehicle == null) || (display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode"))
            {
                hideLegend = true;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 1)
            {
                // Display 1 shows colour classes only when the LOS method is delay based; with any
                // other method its legend is hidden.
                hideLegend = !Network.isLOSMethodDelayBased;
            }
            else
            {
                hideLegend = false;
            }

            // The legend section is put back into the document before the hide decision is
            // applied, so a legend removed on an earlier call is restored once the display needs
            // it again.
            if (sectionContainer.Parent != null)
            {
                // The document object (FlowDocument), containing display and legend
                FlowDocument document = (FlowDocument)sectionContainer.Parent;

                if ((document != null) && (!document.Blocks.Contains(sectionLegend)))
                {
                    // The legend goes after the diagnostic notes when they are present, otherwise
                    // directly after the display container, so it always follows the content it
                    // explains.
                    if (document.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        document.Blocks.InsertAfter(
                                FindName("sectionDiagnosticNotes") as Section,
                                sectionLegend);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(
                                FindName("sectionContainer") as Section,
                                sectionLegend);
                    }
                }
            }
            // The arrow colour description is set even when the legend is about to be hidden, so
            // the run never keeps text from an earlier display type.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // Hiding removes the whole section rather than blanking it, so no empty legend table
            // shows in the printed document.
            if (hideLegend)
            {
                if (sectionContainer.Parent != null)
                {
                    // The document object (FlowDocument), containing display and legend
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;

                    if ((document != null) && document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.Remove(sectionLegend);
                    }
                }
                return;
            }

            // Displays 27 and 28 are lane blockage capacity reduction displays; they use four
            // capacity reduction classes in the first four cells instead of the six standard
            // rating classes.
            if ((MovementDisplayInfo.Movementdisplay_id == 27) || (MovementDisplayInfo.Movementdisplay_id == 28))
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSILaneBlockageCapacityReductionDisplayRatings.LaneBlockageCapacityReductionDisplayRating_Zero);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSILaneBlockageCapacityReductionDisplayRatings.LaneBlockageCapacityReductionDisplayRating_Low);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSILaneBlockageCapacityReductionDisplayRatings.LaneBlockageCapacityReductionDisplayRating_High);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSILaneBlockageCapacityReductionDisplayRatings.LaneBlockageCapacityReductionDisplayRating_VeryHigh);

                // Only display 28 fills a fifth cell with the user adjusted capacity class; for
                // display 27 the cells from Poor onwards are not written by this method.
                if (MovementDisplayInfo.Movementdisplay_id == 28)  // Display type Cap. reduction - user adjusted
                {
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }
            }
            else // and all other displays that use 'standard' colour codes and labels
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_Excellent);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_VeryGood);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_Good);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_Fair);
                RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_Poor);
                RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (ResSI.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, ResSI.enumSIMovementDisplayRatings.MovementDisplayRating_VeryPoor);

                // The zero volume swatch is added only for movement displays; other display types
                // leave the continuous movement cell as it is.
                if (isMovementDisplay)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
            }
        }

        /// <summary>
        /// Populates cell with colour swatch, represented by a rectangle with fill set to a brush 'identified' by its resource key.
        /// </summary>
        /// <param name="cell">Table cell</param>
        /// <param name="brushResKey">Resource key identifyng the movement display brush</param>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            //clear():For colours, we're replacing everthing, e.g. ZeroVol may have something, hence we need to clear the cell first.
            cell.Blocks.Clear();

            //create rectangle
            Rectangle rectangle = new Rectangle();

            //set the style
            rectangle.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;

            //set the fill to the brush resource
            rectangle.Fill = TryFindResource(brushResKey) as Brush;

            //and hand oveer to the basic method to finish off.
            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// Populates cell with given FrameworkElement. GenerateLegendImage() is called to render
        /// the given element into an image.
        /// 
        /// Method required for more standard legend items - where the WPF element is rendered into an image.
        /// </summary>
        /// <param name="cell">Table cell</param>
        /// <param name="element">input element</param>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            //clear
            cell.Blocks.Clear();

            //prep a border and set the size of the border using the element size.
            Border border = new Border();

            // The border is two units larger than the swatch in each direction, one on each side,
            // to hold the one-unit padding; a 20 x 10 rectangle gives a 22 x 12 border.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;

            //padding gives the image margins
            border.Padding = new Thickness(1);

            //background must be set to transparent (because this is a system colour)
            border.Background = Brushes.Transparent;
            border.Child = element;

            // The bitmap is rendered at twice the border size but displayed at the border size, so
            // a 22 x 12 border becomes a 44 x 24 pixel source shown in a 22 x 12 image, which
            // keeps the swatch sharp when printed or zoomed.
            Paragraph para = new Paragraph(new BitmappableInlineUIContainer(
                GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2.0, border.Height * 2.0)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height
            });

            para.TextAlignment = TextAlignment.Center;
            // The empty run follows the image inline in the same paragraph, so the centred
            // paragraph also holds a text run alongside the image.
            para.Inlines.Add(new Run(""));
            cell.Blocks.Add(para);
        }

        /// <summary>
        /// Generates an image from input element (which is probably a very small element, e.g. a small legend swatch).
        /// Create an image from an element - 1. create a view box container, 2. measure and arrange the content (the view), 3. generate image from results (view).
        /// THE ELEMENT MUST BE WITHIN A BORDER TO BE RENDERED CORRECTLY.
        /// </summary>
        /// <param name="element">element to render; must be Border object (FrameworkElement)</param>
        /// <param name="imageSize">display size of produced image</param>
        /// <param name="imageSourceSize">size of the rendered image source</param>
        /// <returns>image representation of source element</returns>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            // The viewbox takes the element's own width and height, so the element must already
            // have explicit sizes; a NaN width or height would leave the layout and the bitmap
            // without a defined size.
            Viewbox imageViewBox = new Viewbox()
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // The viewbox is detached from any visual tree, so it is measured, arranged and
            // updated by hand; without these steps the element has no layout size and the captured
            // bitmap would come out empty.
            imageViewBox.Measure(new Size(imageViewBox.Width, imageViewBox.Height));
            imageViewBox.Arrange(new Rect(0, 0, imageViewBox.Width, imageViewBox.Height));
            imageViewBox.UpdateLayout();

            return new Image()
            {
                //image display size is set hard-coded here.
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize),
            };
        }

        /// <summary>
        /// Data holder for movement display type, source resource.
        /// </summary>
        public ResSI.Res_movementdisplay MovementDisplayInfo
        {
            get { return (ResSI.Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }
        public static readonly DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register
            ("MovementDisplayInfo", typeof(ResSI.Res_movementdisplay), typeof(AssignMovementDisplayFlowDoc));

        /// <summary>
        /// Data holder for movement class, for display.
        /// </summary>
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        public static readonly DependencyProperty MCClassProperty = DependencyProperty.Register
            ("MCClass", typeof(int), typeof(AssignMovementDisplayFlowDoc));

        /// <summary>
        /// Data holder for whether arrival values shown / made visisble.
        /// </summary>
        public bool ShowArrivalValues
        {
            get { return (bool)GetValue(ShowArrivalValuesProperty); }
            set { SetValue(ShowArrivalValuesProperty, value); }
        }
        public static readonly DependencyProperty ShowArrivalValuesProperty = DependencyProperty.Register
            ("ShowArrivalValues", typeof(bool), typeof(AssignMovementDisplayFlowDoc));

        /// <summary>
        /// Data holder for whether input values are shown / made visible.
        /// </summary>
        public bool ShowInputValues
        {
            get { return (bool)GetValue(ShowInputValuesProperty); }
            set { SetValue(ShowInputValuesProperty, value); }
        }
        public static readonly DependencyProperty ShowInputValuesProperty = DependencyProperty.Register
            ("ShowInputValues", typeof(bool), typeof(AssignMovementDisplayFlowDoc));

        /// <summary>
        /// This is a plain field wrapper and not a dependency property, so bindings and change
        /// notifications do not reach it; CreateLegend reads the field directly.
        /// </summary>
        public bool IsMovementDisplay
        {
            get { return isMovementDisplay; }
            set { isMovementDisplay = value; }
        }
    }
}
