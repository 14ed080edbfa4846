/*
 * Exposes the report's settings through GetValue/SetValue-backed properties and builds the colour
 * legend of a movement display flow document. CreateLegend decides from MovementDisplayInfo and
 * the network's LOS method whether a legend applies. It makes sure the legend section sits in the
 * FlowDocument after the diagnostic notes or the container section, then removes it again, hands
 * it to the lane-change builder, or fills its cells with rating or lane blockage classes. Each
 * colour cell is filled by PopulateLegendCellWithRectangle, then PopulateLegendCell, then
 * GenerateLegendImage, which renders a styled rectangle to a bitmap at double size and shows it as
 * an inline image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments {

    public partial class AssignNetworkDisplayFlowDoc {

        // ~~~~~~~~~ PROPERTIES ~~~~~~~~~ //

        #region Properties

        public Res_movementdisplay MovementDisplayInfo {
            // The unboxing cast needs the stored value to be a Res_movementdisplay or null;
            // ReportTitle and CreateLegend read members of it without a null check, so it must be
            // set before either runs.
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        public int MCClass {
            // The unboxing cast to int fails if the property holds a boxed value of another type.
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        public Boolean ShowArrivalValues {
            get { return (Boolean)GetValue(ShowArrivalValuesProperty); }
            set { SetValue(ShowArrivalValuesProperty, value); }
        }

        public Boolean ShowInputValues {
            get { return (Boolean)GetValue(ShowInputValuesProperty); }
            set { SetValue(ShowInputValuesProperty, value); }
        }

        /// <summary>
        /// Unlike the properties above, this is a plain field, so changing it raises no property
        /// change; CreateLegend reads it to choose whether the zero-volume legend cell is shown or
        /// its column collapsed.
        /// </summary>
        public bool IsMovementDisplay
        {
            get { return isMovementDisplay; }
            set { isMovementDisplay = value; }
        }

        public string ReportTitle {
            get { return MovementDisplayInfo.Name_Approach; }
        }

        public string ReportSubtitle {
            get {
                // Both the network and the movement info are needed for the formatted subtitle; if
                // either is null the subtitle is an empty string, not an exception.
                return (AssignScheme.Network == null || MovementDisplayInfo == null)
                    ? string.Empty
                    : MovementDisplayHelper.GetMovementDisplayFormattedSubtitle(AssignScheme.Network, MovementDisplayInfo);
            }
        }

        /// <summary>
        /// Plain field-backed property with no change notification.
        /// </summary>
        public NetworkSite SelectedNetworkSite
        {
            get { return _selectedNetworkSite; }
            set { _selectedNetworkSite = value; }
        }

        #endregion

        // ~~~~~~~~~ LEGEND STUFF ~~~~~~~~~ //

        #region PopulateLegend

        private void CreateLegend()
        {
            Network network = AssignScheme.Network;

            // Without colour coding the legend is not shown
            bool hideLegend;
            // With no vehicle arrow colour code the legend is hidden. For display id 1 it is
            // hidden unless the network uses delay-based LOS; for example id 1 with
            // isLOSMethodDelayBased true gives hideLegend false.
            if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null
                || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode") {
                hideLegend = true;
            } else if (MovementDisplayInfo.Movementdisplay_id == 1) {
                hideLegend = !network.isLOSMethodDelayBased;
            } else {
                hideLegend = false;
            }

            // FindName with an as-cast yields null if no element of that name and type exists.
            Section displayLegend = FindName("sectionLegend") as Section;

            // Add the legend after the diagnostic notes, or after the container table if there are none
            if (sectionContainer.Parent != null) {
                FlowDocument document = (FlowDocument)sectionContainer.Parent;
                // The Contains check keeps repeated calls from inserting a second copy of the
                // legend section.
                if (document != null && !document.Blocks.Contains(displayLegend)) {
                    if (document.Blocks.Contains(sectionDiagnosticNotes)) {
                        document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, displayLegend);
                    } else {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, displayLegend);
                    }
                }
            }

            // Lane Changes
            if (MovementDisplayInfo.Movementdisplay_id == 31) {
                // Lane changes return here, before hideLegend is applied, so this display keeps
                // its legend even without a colour code.
                CreateLegendLaneChanges(displayLegend);
                return;
            }

            // The arrow colour description is set before the hide check, so it is updated even
            // when the legend is then removed.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(network.isLOSMethodDelayBased,
                    (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id);

            // Remove the legend from the document
            if (hideLegend) {
                // Undoes the insertion made above, so a hidden legend ends up absent from the
                // document whether or not it was there before the call.
                if (sectionContainer.Parent != null) {
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && document.Blocks.Contains(displayLegend)) {
                        document.Blocks.Remove(displayLegend);
                    }
                }
                return;
            }

            // Every id other than 27 and 28 uses the six quality ratings; 27 and 28 fall through
            // to the lane blockage classes below.
            if (MovementDisplayInfo.Movementdisplay_id != 27 && MovementDisplayInfo.Movementdisplay_id != 28) {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                // Only a movement display gets the grey not-applicable cell, labelled with the
                // zero volume text; otherwise its column is collapsed to zero width.
                if (isMovementDisplay) {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                } else {
                    tableColumnLegendContinuous.Width = new GridLength(0);
                }
                // In this branch the zero-volume column is always collapsed, whatever
                // isMovementDisplay is.
                tableColumnLegendZeroVolume.Width = new GridLength(0);

                if (MovementDisplayInfo.Movementdisplay_id == 24
                    || MovementDisplayInfo.Movementdisplay_id == 25
                    || MovementDisplayInfo.Movementdisplay_id == 26) {
                    // For ids 24, 25 and 26 the extra Other cell is added only when display.fnDict
                    // has an "N9" entry.
                    if (display.fnDict.ContainsKey("N9")) {
                        PopulateLegendCellWithRectangle(cellLegendNA_N9, "brushMovementDisplayColorClass_Other");
                        RunLegendRatingText_NA_N9.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Other);
                    }
                }
                return;
            }

            // Lane blockage capacity reduction
            PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
            PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
            PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
            PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

            // Lane blockage uses four classes on the first four cells, so the Poor and VeryPoor
            // cells are left as they were unless id 28 fills Poor below.
            RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                    enumSILaneBlockageCapacityReductionDisplayRatings.None);
            RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                    enumSILaneBlockageCapacityReductionDisplayRatings.Low);
            RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                    enumSILaneBlockageCapacityReductionDisplayRatings.High);
            RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                    enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

            // User capacity adjustment
            if (MovementDisplayInfo.Movementdisplay_id == 28) {
                // Only id 28 gets the fifth class for user capacity adjustment, placed in the Poor
                // cell with its text from resources.
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
            }
        }

        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            // Clearing first means a repeated CreateLegend replaces the cell's swatch rather than
            // appending another.
            cell.Blocks.Clear();

            // PopulateLegendCell reads this rectangle's Width and Height, so the style must give
            // explicit sizes; an unset size is NaN and carries into the border and bitmap.
            Rectangle rectangle = new Rectangle();

            rectangle.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            // TryFindResource returns null for a missing key, and the as-cast gives null for a
            // non-Brush, leaving the rectangle unfilled.
            rectangle.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, rectangle);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            Border border = new Border();
            // The border is 2 larger in each direction to hold the 1-unit padding on every side; a
            // 12 by 12 rectangle gives a 14 by 14 border.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = Brushes.Transparent;
            border.Child = element;

            // The image is displayed at the border size but rendered at double it, so the 14 by 14
            // border becomes a 28 by 28 bitmap scaled down to 14 by 14.
            Paragraph paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxHeight = border.Height,
                PreferredCopyMaxWidth = border.Width
            }) {
                TextAlignment = System.Windows.TextAlignment.Center
            };
            paragraph.Inlines.Add(new Run(""));
            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Renders the element as a bitmap of imageSourceSize and returns it as an image displayed at imageSize,
        /// so a bitmap rendered at twice the size gives smoothed edges when shown at the normal size.
        /// </summary>
        /// <param name="element">Element to render</param>
        /// <param name="imageSize">Displayed size of the image</param>
        /// <param name="imageSourceSize">Size of the rendered bitmap</param>
        /// <returns>The rendered image</returns>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            // The Viewbox is given the element's own size, and the element becomes its child so it
            // can be laid out outside any window.
            Viewbox controllableContent = new Viewbox { Width = element.Width, Height = element.Height };
            controllableContent.Child = element;

            // Measure, Arrange and UpdateLayout run a layout pass by hand, because an element that
            // is not in a displayed visual tree has no layout and would render with no size.
            controllableContent.Measure(new Size(controllableContent.Width, controllableContent.Height));
            controllableContent.Arrange(new Rect(0, 0, controllableContent.Width, controllableContent.Height));
            controllableContent.UpdateLayout();

            // Stretch.Uniform fits the double-size bitmap into the smaller display size while
            // keeping its aspect ratio.
            return new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        #endregion
    }
}
