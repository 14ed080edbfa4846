/*
 * Builds the legend, lane-change legend table and footnote parts of a network assignment report
 * held in a WPF flow document. PopulateFootnoteTable rebuilds a footnote table from the entries of
 * display.fnDict. populateLegendFootnotes gathers legend comment lines for each relevant network
 * site and the selected movement display into one string, then turns them into runs and line
 * breaks in paragLegendComment. For four flow displays it also rebuilds the lane-change legend
 * table through CreateLegendLaneChanges, which adds rows with CreateLegendLaneChangesAddArrow.
 * Finally it inserts, keeps or removes sectionLegendFootnotes in the parent FlowDocument.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Rebuilds the footnote rows: one two-cell row per dictionary entry, in enumeration order,
        /// with a number cell made by createFootNoteNumCell from the key and a left-aligned text
        /// cell holding the value.
        /// </summary>
        public void PopulateFootnoteTable()
        {
            // Clearing comes before the empty check, so an empty dictionary leaves no rows rather
            // than the rows from an earlier call.
            tablerowgroupFootNote.Rows.Clear();
            // populates fn table
            if (display.fnDict.Count == 0)
            {
                return;
            }
            foreach (var kvp in display.fnDict)
            {
                var row = new TableRow();
                // create number cell
                row.Cells.Add(createFootNoteNumCell(kvp.Key));

                // create footnote cell
                var p = new Paragraph(new Run(kvp.Value));
                p.TextAlignment = TextAlignment.Left;
                // TryFindResource with an as cast gives null for a missing or non-Brush resource
                // instead of throwing, unlike the FindResource calls used elsewhere in this class.
                p.Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as Brush;
                row.Cells.Add(new TableCell(p)); // put in a Paragraph to get proper layout

                // add a row to the footnote table
                tablerowgroupFootNote.Rows.Add(row);
            }

        }

        /// <summary>
        /// Appends one row to the first row group of legendTable: an arrow cell and its label, then
        /// a second arrow cell when arrowBrush2 is set and a second label when arrowText2 is set.
        /// The two checks are independent, so a second text without a second brush lands in the
        /// third cell. A null scaleY becomes 1.0, while scaleY2 is not nullable; for example, the
        /// second legend row uses 0.3 for its first arrow and 1.0 for its second.
        /// </summary>
        private void CreateLegendLaneChangesAddArrow(Table legendTable, Brush arrowBrush, string arrowText, double? scaleY = 1.0, Brush arrowBrush2 = null, string arrowText2 = null, double scaleY2 = 1.0)
        {
            Thickness cellArrowPadding = new Thickness(2.0);
            // Text cells get 4.0 top padding against 2.0 on every other side and on the arrow
            // cells.
            Thickness cellTextPadding = new Thickness(2.0, 4.0, 2.0, 2.0);

            var row = new TableRow();

            TableCell cellArrow = new TableCell();
            cellArrow.Padding = cellArrowPadding;
            ReportCommon.PopulateLegendCellWithArrow(cellArrow, arrowBrush, true, scaleY.GetValueOrDefault(1.0));

            TableCell cellArrowText = new TableCell();
            cellArrowText.Padding = cellTextPadding;
            Paragraph arrowParagraph = new Paragraph(new Run(arrowText));
            cellArrowText.Blocks.Add(arrowParagraph);

            row.Cells.Add(cellArrow);
            row.Cells.Add(cellArrowText);

            // Add the second arrow if specified
            if (arrowBrush2 != null)
            {
                TableCell cellArrow2 = new TableCell();
                cellArrow2.Padding = cellArrowPadding;
                ReportCommon.PopulateLegendCellWithArrow(cellArrow2, arrowBrush2, true, scaleY2);
                row.Cells.Add(cellArrow2);
            }

            if (arrowText2 != null)
            {
                TableCell cellArrowText2 = new TableCell();
                cellArrowText2.Padding = cellTextPadding;
                Paragraph arrowParagraph2 = new Paragraph(new Run(arrowText2));
                cellArrowText2.Blocks.Add(arrowParagraph2);
                row.Cells.Add(cellArrowText2);
            }

            // Needs legendTable to have at least one row group, or the index throws.
            legendTable.RowGroups[0].Rows.Add(row);
        }

        /// <summary>
        /// Finds the first block in sectionLegend whose exact type is Table, styles it, sets its
        /// four column widths and replaces its rows with two arrow rows and a footer row. When no
        /// Table is found, the method returns without changing anything.
        /// </summary>
        private void CreateLegendLaneChanges(Section sectionLegend)
        {
            // Create Legend table to be placed in legend section
            Table t = null;
            // Find legend table by searching blocks
            foreach (Block b in sectionLegend.Blocks)
            {
                // An exact type comparison, so a block of a class derived from Table is not
                // matched.
                if (b.GetType() == typeof(Table))
                {
                    t = (Table)b;
                    break;
                }
            }
            if (t == null)
            {
                return;
            }

            t.BorderBrush = Brushes.LightGray;
            t.BorderThickness = new Thickness(1.0);

            // Both the row group index here and the column indexes below need at least one row
            // group and four columns.
            TableRowCollection rows = t.RowGroups[0].Rows;
            TableColumnCollection columns = t.Columns;

            // these can only be set in the code, not in XAML
            // setting GridLengthUnitType.Pixel makes the assigned width work best
            columns[0].Width = new GridLength(70.0, GridUnitType.Pixel);
            // The widths add up to 70 + 200 + 70 + 250 = 590 pixels, in the arrow, text, arrow,
            // text order of the cells each legend row gets.
            columns[1].Width = new GridLength(200.0, GridUnitType.Pixel);
            columns[2].Width = new GridLength(70.0, GridUnitType.Pixel);
            columns[3].Width = new GridLength(250.0, GridUnitType.Pixel);

            // Clearing first keeps repeated calls from stacking legend rows.
            rows.Clear();
            // FindResource throws when a brush key is missing.
            CreateLegendLaneChangesAddArrow(t, (Brush)FindResource("AdjUpstreamFlowArrowLaneChange"), "Adjusted upstream lane flow rates", arrowBrush2: (Brush)FindResource("ToFullLengthFlowArrowLaneChange"), arrowText2: "Lane change to a full length lane");
            CreateLegendLaneChangesAddArrow(t, (Brush)FindResource("ApproachFlowArrowLaneChange"), "Approach (stop line) lane flow rates", scaleY: 0.3, arrowBrush2: (Brush)FindResource("ToShortLaneFlowArrowLaneChange"), arrowText2: "Lane change to a short lane / two-segment lane");

            // Footnote text at the bottom of the legend the legend table
            TableCell cellFooter = new TableCell
            {
                ColumnSpan = 4
            };
            // The footer cell spans all four columns, so the note runs under both arrow pairs.
            Paragraph paraFooter = new Paragraph(new Run("Adjusted upstream lane flow rates include upstream exit short lane flows and midblock inflows/outflows"));
            cellFooter.Blocks.Add(paraFooter);
            cellFooter.Padding = new Thickness(2.0);

            TableRow rowFooter = new TableRow();
            rowFooter.Cells.Add(cellFooter);
            rows.Add(rowFooter);
        }

        private void populateLegendFootnotes()
        {
            // Old inlines are cleared so that each call rebuilds the legend comment from scratch.
            paragLegendComment.Inlines.Clear();

            // move Legend footnote after Legend in main flow document
            StringBuilder sbComment = new StringBuilder();

            // Data from display info
            var nm_id = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            // Set when a considered site is a sign-controlled signalised site and the display is
            // TotalIntersectionDelayCost. The loop stops at the first such site, so the sign
            // message is added once. The flag is later passed to the LOS comments and also adds
            // the sign definition message.
            bool hasCapacityReduction = false;
            // Only the selected site is considered when one is set; otherwise every site of
            // AssignScheme.Network is, and the loop below uses the same choice.
            foreach (NetworkSite ns in (SelectedNetworkSite != null ? (IEnumerable<NetworkSite>)new NetworkSite[] { SelectedNetworkSite } : AssignScheme.Network.NetworkSites))
            {
                if (ns.Site.IsSignControlled && ns.Site.Sitetype == enumSIIntersectionTypes.Signalised && IsMovementDisplay && MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.TotalIntersectionDelayCost)
                {
                    hasCapacityReduction = true;
                    string capReductionSign = (string)System.Windows.Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignMessage");
                    sbComment.AppendLine(capReductionSign);
                    break;
                }
            }

            string ses = "";
            // Each site adds one LOS comment for the flow displays or one definition for the other
            // listed displays, so N sites give N lines that may differ by each site's LOS method.
            // The two switches list different ids, so each id adds at most one line per site, and
            // ids in neither list add nothing.
            foreach (NetworkSite ns in (SelectedNetworkSite != null ? (IEnumerable<NetworkSite>)new NetworkSite[] { SelectedNetworkSite } : AssignScheme.Network.NetworkSites))
            {
                switch (nm_id)
                {
                    case enumSIResourcesMovementDisplays.VehicleExitFlowRates:
                    case enumSIResourcesMovementDisplays.DegreeOfPlatooning:
                    case enumSIResourcesMovementDisplays.EntryFlowRates:
                    case enumSIResourcesMovementDisplays.EntryFlowAntonisContours:
                    case enumSIResourcesMovementDisplays.FlowsExits:
                    case enumSIResourcesMovementDisplays.LaneTypes:
                        // ses holds only the most recent comment; every comment has already been
                        // appended.
                        ses = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(ns.Site_los_method, ns.isLOSMethodDelayBased, nm_id, hasCapacityReduction);
                        sbComment.AppendLine(ses);
                        break;

                }

                switch (nm_id)
                {
                    case enumSIResourcesMovementDisplays.TotalIntersectionDelayCost:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayTotalIntersectionDelayCostDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.DegreeOfSaturation:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayDegreeOfSaturationDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.AverageDelay:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayAverageDelayDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.LevelOfServiceAverageDelay:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayLevelOfServiceAverageDelayDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.Queue95:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayQueue95Definition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.Safety:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplaySafetyDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.ProbabilityOfTheQueueBlocking:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayProbabilityOfTheQueueBlockingDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.EstimatedAverageUpstreamSpeed:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayEstimatedAverageUpstreamSpeedDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.EstimatedExpectedScopeForCrashes:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayEstimatedExpectedScopeForCrashesDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.Movement:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayMovementDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.SpeedAccelerationDecelerationSingle:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplaySpeedAccelerationDecelerationDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    // The double speed display uses the same definition helper as the single one.
                    case enumSIResourcesMovementDisplays.SpeedAccelerationDecelerationDouble:
                        sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplaySpeedAccelerationDecelerationDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        break;
                    case enumSIResourcesMovementDisplays.KerbTubesLocations:
                    case enumSIResourcesMovementDisplays.KerbTubesAssignedRelease:
                        // Kerb tube definitions are added only for sign-controlled signalised
                        // sites.
                        if (ns.Site.IsSignControlled && ns.Site.Sitetype == enumSIIntersectionTypes.Signalised)
                        {
                            sbComment.AppendLine(MovementDisplayHelper.GetNetworkMovementDisplayKerbTubesDefinition(ns.Site_los_method, ns.isLOSMethodDelayBased, display, nm_id));
                        }
                        break;
                }
            }
            // Speed displays get no movement description, capacity reduction definition or N/A
            // description.
            if (MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.SpeedAccelerationDecelerationSingle || MovementDisplayInfo.Movementdisplay_id == (int)enumSIResourcesMovementDisplays.SpeedAccelerationDecelerationDouble)
            {
                // No movement identification in speed movement display
            }
            else if (IsMovementDisplay)
            {
                // The Movement display leaves out the generic movement description.
                if (MovementDisplayInfo.Movementdisplay_id != (int)enumSIResourcesMovementDisplays.Movement)
                {
                    sbComment.AppendLine(MovementDisplayHelper.GetLegendMovementDescription());
                }

                if (hasCapacityReduction)
                {
                    string capReductionSignDefinition = (string)System.Windows.Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignDefinitionMessage");
                    sbComment.AppendLine(capReductionSignDefinition);
                }
                sbComment.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }
            // The red/gray dual circle line is added for every display.
            sbComment.AppendLine(MovementDisplayHelper.GetLegendRedGrayDualCircle());

            // Not used for contours display
            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                // Only these four displays rebuild the lane-change legend;
                // EntryFlowAntonisContours and LaneTypes get LOS comments above but no lane-change
                // table.
                case (int)enumSIResourcesMovementDisplays.VehicleExitFlowRates:
                case (int)enumSIResourcesMovementDisplays.DegreeOfPlatooning:
                case (int)enumSIResourcesMovementDisplays.EntryFlowRates:
                case (int)enumSIResourcesMovementDisplays.FlowsExits:
                    sbComment.AppendLine();
                    CreateLegendLaneChanges((Section)FindName("sectionLegend"));
                    break;
                default:
                    sbComment.AppendLine();
                    break;
            }

            // Populate legend footnote section with comments
            string[] commentLines = sbComment.ToString().Trim().Split('\n');
            for (int i = 0; i < commentLines.Length; i++)
            {
                string comment = commentLines[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(comment))
                {
                    paragLegendComment.Inlines.Add(new Run(comment));
                    // The same font size is set again for each non-empty line and applies to the
                    // whole paragraph.
                    paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
                }

                // The last line gets no trailing break, but an empty line in the middle still gets
                // a break and shows as a blank line.
                if (i + 1 == commentLines.Length)
                    continue;
                paragLegendComment.Inlines.Add(new LineBreak());
            }

            // where are we?
            var flowDocument = (FlowDocument)sectionContainer.Parent;
            if (flowDocument != null)
            {
                // Diagess Footnote included?
                if (!flowDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    // Diagess Footnote not included
                    if (!flowDocument.Blocks.Contains(sectionLegend))
                    {
                        // Diagess Footnote not included, flowDocument does not continain Legend
                        if (IsMovementDisplay)
                        {
                            flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                        }
                    }
                    else
                    {
                        // DiagessFootnote not included, flowDocument contains Legend        
                        flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                }
                else
                {
                    // Diagess Footnote is included in document
                    if (IsMovementDisplay)
                    {
                        // nothing to do, all is well
                    }
                    else
                    {
                        // Remove Legend Footnote from flow document
                        flowDocument.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
            }
        }
    }

}
