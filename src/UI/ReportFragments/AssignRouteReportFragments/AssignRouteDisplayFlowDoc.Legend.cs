/*
 * Builds the colour legend and the explanatory footnotes of a route report flow document.
 * CreateLegend decides whether a colour legend applies, adds or removes sectionLegend in the
 * FlowDocument that holds sectionContainer, and fills each legend row with a colour swatch and
 * rating text. populateLegendFootnotes collects note lines into paragLegendComment and places
 * sectionLegendFootnotes after sectionLegend when the legend is in the document, otherwise right
 * after sectionContainer. It removes the footnotes section again when no non-empty line is left.
 * Because of that placement check, running CreateLegend first puts the footnotes below the legend.
 * Each swatch is a styled Rectangle wrapped in a Border and rendered to an image by
 * PopulateLegendCell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{

    /// <summary>
    /// Interaction logic for AssignRouteDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignRouteDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// Gathers the note text, adds sectionLegendFootnotes to the document when it is missing,
        /// and writes one Run per non-empty line. It removes the section again when no non-empty
        /// line results.
        /// </summary>
        private void populateLegendFootnotes()
        {
            StringBuilder sb = new();

            // The numeric display id is cast once to the enum so it can be passed to the helper
            // calls below.
            enumSIResourcesMovementDisplays movDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            // This flag becomes true only for the approach overview display with a per-site
            // composite or proportional-sum summary, and only when a sign-controlled give-way or
            // stop site is on the route. It selects the LOS note text.
            bool isLOSHCM = false;

            if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Movdispoverview_approach
                && (display.Route.RouteSummaryOption == (int)enumRouteReportSummaryOptions.ReportCompositePerSite
                    || display.Route.RouteSummaryOption == (int)enumRouteReportSummaryOptions.ReportProportionalSumPerSite))
            {
                // Walks the distinct route sites in sorted order. The using block disposes the
                // enumerator even when the loop breaks early.
                using (IEnumerator<RouteNwSite> itr = display.Route.SortedRouteNwSites_Distinct.GetEnumerator())
                {
                    RouteNwSite rns;

                    while (itr.MoveNext())
                    {
                        rns = itr.Current;
                        // if the Route Network Site is sign controlled,
                        // set the los to hcm flag true, and break,
                        if (rns.NetworkSite.Site.IsSignControlled
                            && (rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Give_Way_control
                                || rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Stop_control))
                        {
                            // One matching site is enough, so the scan stops at the first.
                            isLOSHCM = true;
                            break;
                        }
                    }
                }
            }

            // Clearing first keeps repeated calls from piling up runs from earlier passes.
            paragLegendComment.Inlines.Clear();
            sb = new StringBuilder();

            // The "not applicable" legend description is added only for movement displays.
            if (IsMovementDisplay)
            {
                sb.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }

            // The LOS note depends on the network's site LOS method, on whether that method is
            // delay based, on the display and on the HCM flag found above.
            var losMethodNote = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Route.Network.Site_los_method, Route.Network.isLOSMethodDelayBased, movDisplay, isLOSHCM);

            string LOSComment = "";
            LOSComment = losMethodNote;
            sb.AppendLine(LOSComment);

            // The HCM delay and queue formula notes follow the LOS note. Any of them may be empty;
            // blank lines are filtered out further down.
            sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Route.Network, movDisplay));
            sb.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Route.Network, movDisplay));


            // The footnotes section is inserted only when it is not already a block of the
            // document. It goes after sectionLegend if the legend is present, otherwise directly
            // after sectionContainer.
            if (sb.Length > 0)
            {
                if (sectionContainer.Parent != null)
                {
                    // The explicit cast requires sectionContainer to sit directly in the
                    // FlowDocument's block list; any other parent type makes the cast throw.
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc != null && !doc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (doc.Blocks.Contains(sectionLegend))
                        {
                            doc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                        }
                        else
                        {
                            doc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                        }
                    }
                }
            }
            else
            {
                // set the legend footnotes info to hidden
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc != null && doc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        doc.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
                // The paragraph was already cleared above, so returning here leaves it empty.
                return;
            }

            // hasComment records whether at least one visible line was written. That decides
            // whether the section stays.
            bool hasComment = false;
            // Trim drops trailing blank lines, and splitting on '\n' leaves a '\r' on each line.
            // For example, "A\r\nB\r\n\r\n" becomes ["A\r", "B"].
            string[] lines = sb.ToString().Trim().Split('\n');

            for (int i = 0; i < lines.Length; i++)
            {
                // Strips any remaining line terminators, so each Run holds only the note text.
                var currentLine = lines[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                if (!string.IsNullOrEmpty(currentLine))
                {
                    // A LineBreak goes before every line after the first. When LOSComment is
                    // non-empty, one is also placed before the first line, so "A" alone renders as
                    // a break followed by A.
                    if (paragLegendComment.Inlines.Count > 0 || LOSComment.Length > 0)
                    {
                        paragLegendComment.Inlines.Add(new LineBreak());
                    }
                    paragLegendComment.Inlines.Add(new Run(currentLine));
                    hasComment = true;
                }
            }

            // Handles the case where the section was inserted above but every line was blank, so
            // nothing visible would show.
            if (sectionContainer.Parent != null)
            {
                FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                if (doc != null && doc.Blocks.Contains(sectionLegendFootnotes) && !hasComment)
                {
                    // set the legend footnotes info to hidden
                    doc.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            //Restore font size for case where legend notes removed but added back.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }

        /// <summary>
        /// Shows or hides sectionLegend and fills its rows with swatches and rating text for the
        /// current display. Lane blockage and capacity adjustment displays use capacity reduction
        /// classes; all other displays use the six rating bands.
        /// </summary>
        private void CreateLegend()
        {
            bool isNoLegend;

            // A missing vehicle arrow colour property, or the "NoColorCode" value, means no
            // legend. For the general arrow-colour display, the legend shows only when the
            // network's LOS method is delay based.
            if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null
                || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode")
            {
                isNoLegend = true;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Movdisplaygen_arrowcolor)
            {
                isNoLegend = !Route.Network.isLOSMethodDelayBased;
            }
            else
            {
                isNoLegend = false;
            }

            // The legend is looked up by its XAML name so it can be moved in and out of the
            // document's block list.
            Section legend = FindName("sectionLegend") as Section;

            if (sectionContainer.Parent != null)
            {
                FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                // The legend is inserted before the isNoLegend check and removed just after it
                // when not wanted. The net result is that the legend is in the document only when
                // a legend applies.
                if (doc != null && !doc.Blocks.Contains(legend))
                {
                    if (doc.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        // When diagnostic notes are present, the legend follows them; otherwise it
                        // follows sectionContainer.
                        doc.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, legend);
                    }
                    else
                    {
                        doc.Blocks.InsertAfter(FindName("sectionContainer") as Block, legend);
                    }
                }
            }

            (FindName("runMovDisplayArrowColorDescription") as Run).Text =
                MovementDisplayHelper.GetMovementDisplayArrowColorDescription(
                    Route.Network.isLOSMethodDelayBased, 
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // The arrow colour description is set above even when the legend is then removed.
            if (isNoLegend)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc != null && doc.Blocks.Contains(legend))
                    {
                        doc.Blocks.Remove(legend);
                    }
                }
                return;
            }

            // These two displays fill four rows, from the none class up to very high. Only
            // capacity adjustment also fills the fifth row with the user adjustment class. Cells
            // not set here keep whatever content they already had.
            if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Movdispperform_lanebloc
                || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Movdispperform_capadj)
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");
                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.Movdispperform_capadj)
                {
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    // The rating text comes straight from a string resource. A missing key yields
                    // null text rather than an exception.
                    RunLegendRatingText_Poor.Text = (TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string);
                }
            }
            else
            {
                // The six legend rows map in order to rating bands A through F, from excellent
                // down to very poor.
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent_A);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood_B);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good_C);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair_D);
                RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor_E);
                RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor_F);

                // Movement displays get an extra row for the zero-volume colour class.
                if (isMovementDisplay)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
                }
            }
        }

        /// <summary>
        /// Builds a Rectangle whose size comes from the legend rectangle style and whose fill is
        /// the named brush. TryFindResource returns null for a missing key, which leaves the style
        /// or fill unset instead of throwing.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            // rectangle
            Rectangle rectangle = new Rectangle();
            rectangle.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            rectangle.Fill = TryFindResource(brushResKey) as Brush;
            // populate legend cell
            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// Populates the specified report legend table cell with the supplied element.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // border
            Border border = new Border();
            // The border is two units larger than the element to fit the 1-unit padding on each
            // side. A 12x8 rectangle gives a 14x10 border.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = Brushes.Transparent;
            border.Child = element;
            // paragraph
            Paragraph paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2 ))) { BaselineAlignment = BaselineAlignment.Center, PreferredCopyMaxWidth = border.Width, PreferredCopyMaxHeight = border.Height });
            paragraph.TextAlignment = TextAlignment.Center;
            paragraph.Inlines.Add(new Run(""));  // empty paragraph with centered alignment causes error on printing (probably floating point arithmetic issue)
            // populate legend cell
            cell.Blocks.Clear();
            // The cell is cleared again because this method can be called directly, not only
            // through PopulateLegendCellWithRectangle.
            cell.Blocks.Add(paragraph);
        }
    }
}
