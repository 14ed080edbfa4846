/*
 * Builds the legend table and the footnote section of a route report flow document, inserting or
 * removing both sections in the FlowDocument that holds sectionContainer. CreateLegend decides
 * whether the legend is shown and fills its colour swatches and rating texts, either for the
 * capacity-reduction displays or for the six delay/LOS classes. populateLegendFootnotes collects
 * footnote lines from MovementDisplayHelper in a StringBuilder, then writes them into
 * paragLegendComment as Runs separated by LineBreaks. Footnotes go after sectionLegend when that
 * section is in the document, otherwise after sectionContainer. Swatches pass from
 * PopulateLegendCellWithRectangle to PopulateLegendCell, which wraps the rectangle in a bordered
 * image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using System.Text;
using System.Windows.Markup;
using AlroVex.SI.UI.Controls;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{

    /// <summary>
    /// A vehicle path display for report content.
    /// </summary>
    public partial class RouteDisplayFlowDoc : BaseRouteOutputFlowDocument, IComponentConnector
    {
        /// <summary>
        /// Movementdisplay_id values this class branches on: 1 applies the delay-based rule for
        /// hiding the legend, 3 turns on the stability check in the footnotes, and 27 and 28 select
        /// the capacity-reduction legend, where 28 also adds the user-adjustment swatch.
        /// </summary>
        private const int MovementDisplayIdLevelOfService = 1;
        private const int MovementDisplayIdSiteStability = 3;
        private const int MovementDisplayIdCapacityReduction = 27;
        private const int MovementDisplayIdCapacityReductionUserAdjusted = 28;

        /// <summary>
        /// Populates the legend footnotes.
        /// </summary>
        private void populateLegendFootnotes()
        {
            // Becomes true only when the display id is 3, the route summary option is 2 or 3, and
            // at least one distinct route site is sign-controlled and is a two-way stop or
            // roundabout. The flag is passed to the LOS comment helper.
            bool statisticallyStable = false;

            if (MovementDisplayInfo.Movementdisplay_id == MovementDisplayIdSiteStability)
            {
                if (display.Route.RouteSummaryOption == 2 || display.Route.RouteSummaryOption == 3)
                {
                    foreach (RouteNwSite rteSite in display.Route.SortedRouteNwSites_Distinct)
                    {
                        // Sites that are not sign-controlled cannot set the flag; the loop stops
                        // at the first qualifying site.
                        if (rteSite.NetworkSite.Site.IsSignControlled == false)
                        {
                            continue;
                        }

                        if (rteSite.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.TwoWayStopControl
                            || rteSite.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Roundabout)
                        {
                            statisticallyStable = true;
                            break;
                        }
                    }
                }
            }

            // Clearing first keeps a repeated call from appending a second copy of the footnotes.
            paragLegendComment.Inlines.Clear();

            // Computes the legend footnote.
            StringBuilder s = new StringBuilder();

            // The enum form of the display id is what the MovementDisplayHelper calls below take.
            enumSIResourcesMovementDisplays movDisplayId = (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id;

            // The N/A description is the first footnote, and it appears only for movement
            // displays.
            if (this.IsMovementDisplay == true)
            {
                s.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }

            string commentLine = "";

            // commentLine is kept in a variable because it is checked again when line breaks are
            // placed between the footnote runs.
            commentLine = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Route.Network.Site_los_method, Route.Network.isLOSMethodDelayBased, movDisplayId, statisticallyStable);
            s.AppendLine(commentLine);

            // Populates HCM formula used
            s.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Route.Network, movDisplayId));
            s.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Route.Network, movDisplayId));

            if (s.Length <= 0)
            {
                // No footnotes; removes the footnotes section
                if (sectionContainer.Parent != null)
                {
                    FlowDocument fd = (FlowDocument)sectionContainer.Parent;
                    if (fd != null)
                    {
                        if (fd.Blocks.Contains(sectionLegendFootnotes))
                        {
                            fd.Blocks.Remove(sectionLegendFootnotes);
                        }
                    }
                }
                return;
            }

            // Ensures the footnote section is in the document before filling it: after
            // sectionLegend if the legend is present, otherwise directly after sectionContainer.
            if (sectionContainer.Parent != null)
            {
                FlowDocument fd = (FlowDocument)sectionContainer.Parent;
                if (fd != null)
                {
                    if (!fd.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (fd.Blocks.Contains(sectionLegend))
                        {
                            fd.Blocks.InsertAfter(this.FindName("sectionLegend") as Block, this.sectionLegendFootnotes);
                        }
                        else
                        {
                            fd.Blocks.InsertAfter(this.FindName("sectionContainer") as Block, this.sectionLegendFootnotes);
                        }
                    }
                }
            }

            // Copies the resulting comment lines.
            string[] resultComments = s.ToString().Trim().Split('\n');
            // The trimmed text is split on '\n', so each piece may still end in '\r'; the loop
            // strips it. Example: "A\r\n\r\nB\r\n" trims to "A\r\n\r\nB", splits into "A\r", "\r",
            // "B", and becomes Run "A", LineBreak, Run "B", with the empty middle line skipped.
            int i = 0;
            string legendComment;
            // Set once any non-empty line is written; when it stays false, the footnote section is
            // taken out of the document below.
            bool firstLegendComment = false;

            while (i < resultComments.Length)
            {
                legendComment = resultComments[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                if (!string.IsNullOrEmpty(legendComment))
                {
                    // A LineBreak goes before every run after the first one. Because the test also
                    // passes when commentLine is non-empty, the first run gets a leading LineBreak
                    // whenever the LOS comment had text.
                    if (paragLegendComment.Inlines.Count > 0 || commentLine.Length > 0)
                    {
                        paragLegendComment.Inlines.Add(new LineBreak());
                    }
                    paragLegendComment.Inlines.Add(new Run(legendComment));
                    firstLegendComment = true;
                }

                i++;
            }

            if (sectionContainer.Parent != null)
            {
                FlowDocument fd = (FlowDocument)sectionContainer.Parent;
                if (fd != null)
                {
                    // Covers the case where every line from the helpers was empty after trimming,
                    // leaving an inserted but blank section.
                    if (fd.Blocks.Contains(sectionLegendFootnotes) == true && firstLegendComment == false)
                    {
                        // We have empty display footnotes; remove the Section
                        fd.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
            }

            // FindResource throws if the key is missing, unlike the TryFindResource calls used for
            // the legend swatches.
            paragLegendComment.FontSize = (double)this.FindResource("outputReportFontSizeTableContent");
        }

        /// <summary>
        /// Creates the legend.
        /// </summary>
        private void CreateLegend()
        {
            // The legend is hidden when the vehicle arrow colour is unset or "NoColorCode". For
            // display id 1, it is hidden when the network's LOS method is not delay-based. In
            // every other case it is shown.
            bool hideLegend;

            if (display.MovementDisplayInfo.Property_arrowcolor_vehicle == null || display.MovementDisplayInfo.Property_arrowcolor_vehicle == "NoColorCode")
            {
                hideLegend = true;
            }
            else if (MovementDisplayInfo.Movementdisplay_id == MovementDisplayIdLevelOfService)
            {
                hideLegend = !Route.Network.isLOSMethodDelayBased;
            }
            else
            {
                hideLegend = false;
            }

            // The section is looked up by name and inserted after sectionDiagnosticNotes if
            // present, otherwise after sectionContainer. This happens even when it is about to be
            // removed because hideLegend is true.
            Section sectionLegend = this.FindName("sectionLegend") as Section;
            if (sectionContainer.Parent != null)
            {
                FlowDocument fd = (FlowDocument)sectionContainer.Parent;

                if (fd != null)
                {
                    if (!fd.Blocks.Contains(sectionLegend))
                    {
                        if (fd.Blocks.Contains(sectionDiagnosticNotes))
                        {
                            fd.Blocks.InsertAfter(this.FindName("sectionDiagnosticNotes") as Block, sectionLegend);
                        }
                        else
                        {
                            fd.Blocks.InsertAfter(this.FindName("sectionContainer") as Block, sectionLegend);
                        }
                    }
                }
            }

            // The arrow-colour description is updated before the hide check, so its text changes
            // even when the legend section is then removed.
            Run runMovDisplayArrowColorDescription = this.FindName("runMovDisplayArrowColorDescription") as Run;
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Route.Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // Returning here leaves the swatch cells and rating texts as they were from any
            // earlier fill.
            if (hideLegend)
            {
                // Removes the Legend Frame
                if (sectionContainer.Parent != null)
                {
                    FlowDocument fd = (FlowDocument)sectionContainer.Parent;
                    if (fd != null)
                    {
                        if (fd.Blocks.Contains(sectionLegend))
                        {
                            fd.Blocks.Remove(sectionLegend);
                        }
                    }
                }
                return;
            }

            // Capacity-reduction displays reuse the Excellent to Fair cells for the None, Low,
            // High and VeryHigh classes. They return before the LOS fill, so the VeryPoor and
            // Continuous cells are not repopulated on this path.
            if (MovementDisplayInfo.Movementdisplay_id == MovementDisplayIdCapacityReduction || MovementDisplayInfo.Movementdisplay_id == MovementDisplayIdCapacityReductionUserAdjusted)
            {
                // Lane blockage capacity reduction legend cells
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                // Lane blockage capacity reduction legend strings
                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                // Only display 28 uses the Poor cell, for the user capacity adjustment; display 27
                // leaves that cell untouched.
                if (MovementDisplayInfo.Movementdisplay_id == MovementDisplayIdCapacityReductionUserAdjusted)
                {
                    // User capacity adjustment legend cell
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    // TryFindResource returns null for a missing key, so the text would then be
                    // null rather than throwing.
                    RunLegendRatingText_Poor.Text = this.TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }
                return;
            }

            // Movement-based (delay) legend cells
            // Excellent LOS
            PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");

            // Very good LOS
            PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");

            // Good LOS
            PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");

            // Fair LOS
            PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");

            // Poor LOS
            PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");

            // Very poor LOS
            PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

            // Movement-based legend strings
            RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.ExcellentLOS_1_0_HCM);
            RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGoodLOS_10_0_HCM);
            RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.GoodLOS_20_0_HCM);
            RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.FairLOS_35_0_HCM);
            RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.PoorLOS_55_0_HCM);
            RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoorLOS_80_0_HCM);

            // Movement displays get a seventh swatch for zero-volume movements, using the N/A
            // brush.
            if (isMovementDisplay)
            {
                PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                RunLegendRatingText_ContinuousMov.Text = this.TryFindResource("movementDisplayRatingText_Zero_Volume") as string;
            }
        }

        /// <summary>
        /// Each swatch shares one rectangle style and differs only by the fill brush looked up
        /// under brushResKey. A missing style or brush key yields null through TryFindResource.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            // A new rectangle is created for every call, so a cell never shares a visual with
            // another cell.
            Rectangle r = new Rectangle();
            r.Style = this.TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            r.Fill = this.TryFindResource(brushResKey) as Brush;

            PopulateLegendCell(cell, r);
        }

        /// <summary>
        /// Replaces the cell's content with a single centred paragraph holding the element,
        /// rendered through GenerateLegendImage.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            Border b = new Border();
            // The border is 2 units larger than the element in each direction, with 1 unit of
            // padding on every side. Example: a 12×8 rectangle gives a 14×10 border.
            b.Width = element.Width + 2;
            b.Height = element.Height + 2;
            b.Padding = new Thickness(1);
            b.Background = Brushes.Transparent; // to add some padding around the element
            b.Child = element;

            // GenerateLegendImage receives the border size and double that size; for the 14×10
            // example, these are 14×10 and 28×20. The preferred copy maximums are set to the
            // border size.
            Paragraph p = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(b, new Size(b.Width, b.Height), new Size(b.Width * 2, b.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = b.Width,
                PreferredCopyMaxHeight = b.Height
            });
            p.TextAlignment = TextAlignment.Center;
            p.Inlines.Add(new Run(""));
            cell.Blocks.Add(p);
        }
    }
}
