/*
 * Builds the legend and title text for a network route diagram held in a WPF flow document, using
 * the selected movement display settings and the network's multi-route summary option. The title
 * and subtitle getters and AddTitleAndType turn those settings into strings, mostly through
 * MovementDisplayHelper or resource lookups. CreateLegend decides whether a legend applies and
 * places the legend section in the parent FlowDocument. It then either takes that section out
 * again or fills each legend cell with a coloured square and rating text. Each square passes
 * through PopulateLegendCellWithRectangle, then PopulateLegendCell, then GenerateLegendImage,
 * which lays out the shape in a Viewbox and renders it into a bitmap-backed Image.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkRoutesDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
        #region CLR Wrappers

        /// <summary>
        /// A resource holding user data about the display.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            // Stored in the MovementDisplayInfoProperty dependency property; CreateLegend and the
            // title getters read its Movementdisplay_id and arrow colour settings.
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        /// <summary>
        /// The movement classification being used to make the display.
        /// </summary>
        public int MCClass
        {
            // The direct cast requires the value held in MCClassProperty to be a boxed int.
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        /// <summary>
        /// Flag identifying whether arrival numbers are to be shown.
        /// </summary>
        public bool ShowArrivalValues
        {
            // Read back from ShowArrivalValuesProperty; the direct cast requires a boxed bool.
            get { return (bool)GetValue(ShowArrivalValuesProperty); }
            set { SetValue(ShowArrivalValuesProperty, value); }
        }

        /// <summary>
        /// Flag identifying whether input values are to be shown.
        /// </summary>
        public bool ShowInputValues
        {
            // Read back from ShowInputValuesProperty; like ShowArrivalValues, it must hold a boxed
            // bool.
            get { return (bool)GetValue(ShowInputValuesProperty); }
            set { SetValue(ShowInputValuesProperty, value); }
        }

        #endregion

        #region Read-only getters

        /// <summary>
        /// The main title for the reportable output;
        /// </summary>
        public string ReportTitle
        {
            // Network.MultiRoutesSummaryOption is read without a null check, so Network must be
            // set before this getter runs.
            get
            {
                // Network Route Diagram
                // Network Move Diagram

                // The above titles are already defined and assigned to the document.
                // For this route diagram, we'll just return a dynamic string that
                // indicates the type of geometry.

                // Make the title
                return MovementDisplayHelper.GetRouteDisplayTitle(Network.MultiRoutesSummaryOption, MovementDisplayInfo, false);
            }
        }

        /// <summary>
        /// The main sub-title for the reportable output;
        /// </summary>
        public string ReportSubtitle
        {
            get
            {
                // Both the display info and the network are needed for the subtitle; if either is
                // null the subtitle is an empty string rather than an exception.
                if (MovementDisplayInfo != null)
                {
                    if (Network != null)
                    {
                        // Make the title
                        return MovementDisplayHelper.GetRouteDisplayFormattedSubtitle(Network.MultiRoutesSummaryOption, Network, MovementDisplayInfo);
                    }
                }
                return String.Empty;
            }
        }

        #endregion

        #region Standard Parameters for Dialogs Designer

        /// <summary>
        /// Flag identifying whether this flowdoc is serving up a movement display report.
        /// </summary>
        public bool IsMovementDisplay
        {
            // A plain field rather than a dependency property; CreateLegend reads it to decide
            // whether to add the zero-volume legend cell.
            get { return isMovementDisplay; }
            set { isMovementDisplay = value; }
        }

        #endregion

        #region Legend

        /// <summary>
        /// Create the legend
        /// </summary>
        private void CreateLegend()
        {
            // Prepare the dynamic legend
            #region Add dynamic legend

            // Decide whether the selected display has a legend
            bool removeLegend;
            // The legend is dropped when no arrow colour coding is set (null or "NoColorCode"). A
            // level-of-service display keeps it only when the LOS method is delay based, and every
            // other display keeps it.
            if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null
                || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode")
            {
                removeLegend = true;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.LevelOfServiceDisplay)
            {
                // Example: a LevelOfServiceDisplay with isLOSMethodDelayBased false sets
                // removeLegend to true, so the section is taken out later.
                removeLegend = !Network.isLOSMethodDelayBased;
            }
            else
            {
                removeLegend = false;
            }

            // Create the legend
            #region Populate legend strings

            // Position the legend in the document
            if (sectionContainer.Parent != null)
            {
                // The direct cast requires sectionContainer to sit directly in a FlowDocument's
                // Blocks.
                FlowDocument originatingDocument = (FlowDocument)sectionContainer.Parent;
                if (originatingDocument != null)
                {
                    // Insertion happens before the removeLegend check, so the section is always
                    // placed first and then removed if not needed. The Contains check stops
                    // repeated calls from inserting it twice.
                    if (!originatingDocument.Blocks.Contains(sectionLegend))
                    {
                        // The legend goes directly after the diagnostic notes when that section is
                        // present, otherwise directly after the main container.
                        if (originatingDocument.Blocks.Contains(sectionDiagnosticNotes))
                        {
                            originatingDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegend);
                        }
                        else
                        {
                            originatingDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
                        }
                    }
                }
            }

            // Arrow color strings
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(
                Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            #endregion

            // Remove the legend if no display is selected
            if (removeLegend)
            {
                // Removal returns before any cell is filled, so cells keep whatever earlier calls
                // put in them.
                if (sectionContainer.Parent != null)
                {
                    FlowDocument parentDocument = (FlowDocument)sectionContainer.Parent;
                    if (parentDocument != null)
                    {
                        if (parentDocument.Blocks.Contains(sectionLegend))
                        {
                            parentDocument.Blocks.Remove(sectionLegend);
                        }
                    }
                }
                return;
            }

            #region Create legend squares

            // Movement color legend squares
            #region Handle different Movement Displays

            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                // Both capacity-reduction displays share the first four cells: none, low, high and
                // very high. The VeryPoor and continuous cells are not touched in this branch.
                case (int)enumSIResourcesMovementDisplays.LaneBlockageCapacityReductionDisplay:
                case (int)enumSIResourcesMovementDisplays.CapacityReductionDisplay:
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    #region Ratings

                    // Each rating text is looked up by display id and rating, so the two displays
                    // can word the same level differently.
                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.none);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.low);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.high);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.veryhigh);

                    #endregion

                    // Only CapacityReductionDisplay adds a fifth cell, which holds the user
                    // capacity adjustment colour and text.
                    if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.CapacityReductionDisplay)
                    {
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                        RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                    }
                    break;

                // Every other display uses the six-step rating scale from Excellent to VeryPoor,
                // with one brush resource and one helper text per step.
                default:

                    #region Main Display

                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                    #region Ratings

                    RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.excellent);
                    RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.verygood);
                    RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.good);
                    RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.fair);
                    RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.poor);
                    RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                        (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.verypoor);

                    #endregion

                    // Continuous movement color legend
                    // Movements with zero volumes are shown in their own color.
                    if (this.IsMovementDisplay)
                    {
                        // Only movement displays get the extra cell, which shows the colour used
                        // for movements with zero volume.
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                        RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                    }
                    break;

                    #endregion

            }

            #endregion

            #endregion

            #endregion
        }

        /// <summary>
        /// Populates the legend cell with a rectangle of a specific brush.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="brushResKey"></param>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            // Clearing first replaces any square from an earlier call instead of stacking a second
            // one.
            cell.Blocks.Clear();
            Rectangle rect = new Rectangle();
            // The rectangle's size comes only from this style. PopulateLegendCell reads its Width
            // and Height to size the border and image, so the style must set both.
            rect.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            // The fill brush is looked up by key from the resources reachable from this document.
            rect.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, rect);
        }

        /// <summary>
        /// Populate the legend cell with a UIElement object.
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="element"></param>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Clearing again here keeps the method correct when it is called directly with any
            // element, not only from PopulateLegendCellWithRectangle.
            cell.Blocks.Clear();
            Border border = new Border();
            // The border adds a one-unit padding on each side. Example: a 12 by 12 rectangle gives
            // a 14 by 14 border and a 14 by 14 displayed image, rendered from a 28 by 28 bitmap.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = Brushes.Transparent;
            border.Child = element;

            // The cell holds a rasterised image rather than the live shape. The bitmap is rendered
            // at double the displayed size, while PreferredCopyMaxWidth and PreferredCopyMaxHeight
            // are set to the border's size.
            Paragraph rectangleLegend = new Paragraph(new global::AlroVex.SI.UI.Controls.BitmappableInlineUIContainer(
                GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height
            });

            // Centres the square horizontally in the cell, while BaselineAlignment.Center centres
            // it vertically against the text line.
            rectangleLegend.TextAlignment = TextAlignment.Center;
            rectangleLegend.Inlines.Add(new Run(""));
            cell.Blocks.Add(rectangleLegend);
        }

        /// <summary>
        /// Generate a legend
        /// </summary>
        /// <param name="element"></param>
        /// <param name="imageSize"></param>
        /// <param name="imageSourceSize"></param>
        /// <returns></returns>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            // Create a view box to house the original element.
            // Put it inside of a viewbox to scale:
            Viewbox viewbox = new Viewbox() { Width = element.Width, Height = element.Height, Child = element };

            // Then make the viewbox wear all of the heavy armor in the form
            // of forcing the existing element to fit its bounds.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            // The element is not in any visual tree, so it has no layout until measured and
            // arranged by hand. Rendering it before this step would capture no sized content.
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            // UpdateLayout finishes the layout pass right away, so the size is in place when the
            // element is rendered below.
            viewbox.UpdateLayout();

            // The Viewbox is now the element's parent. The Image shows the rendered bitmap at
            // imageSize, and Stretch.Uniform scales the larger source down into it.
            Image legendImage = new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };

            return legendImage;
        }

        #endregion


        #region Diagram Title

        /// <summary>
        /// Create a proper sentence-case
        /// title depending on how much data
        /// is being rendered.
        /// </summary>
        /// <param name="paragraph"></param>
        protected virtual void AddTitleAndType(Paragraph paragraph)
        {
            // Make the title
            string desc = string.Empty;

            // Clearing first lets repeated calls replace the text instead of appending to it.
            paragraph.Inlines.Clear();

            // When Network is null the paragraph is left empty.
            if (Network != null)
            {
                // Summary option 1 gives the movements text, 2 the approaches text and 3 the sites
                // text. Any other value leaves an empty string.
                switch (Network.MultiRoutesSummaryOption)
                {
                    case 2:
                        // TryFindResource returns null when the key is missing, and the "as
                        // string" cast also gives null when the resource is not a string.
                        desc = TryFindResource("routedisplay_subtitle2_approaches") as string;
                        break;
                    case 1:
                        desc = TryFindResource("routedisplay_subtitle2_movements") as string;
                        break;
                    case 3:
                        desc = TryFindResource("routedisplay_subtitle2_sites") as string;
                        break;
                    default:
                        desc = "";
                        break;
                }

                paragraph.Inlines.Add(desc);
            }
        }
        #endregion
    }

}
