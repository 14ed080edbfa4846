/*
 * Builds the legend footnote paragraph of a movement display flow document and keeps the footnote
 * section in the document only when it has text to show. For display id 3 it first checks whether
 * any route passes a sign-controlled give-way or double-roundabout site. It then gathers the NA
 * description, a LOS or capacity-reduction message and the HCM delay and queue formula notes into
 * one buffer. Finally it places the footnote section after the legend, the diagnostic notes or the
 * container, and adds each non-empty buffer line as a run.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    using AlroVex.SI.Resources;
    using AlroVex.SI.Data;
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Documents;

    /// <summary>
    /// Interaction logic for AssignMovementDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignMovementDisplayFlowDoc : UI.Controls.BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Populates legend with data from xml files
        /// </summary>
        private void populateLegendFootnotes()
        {
            // The flag is only set for display id 3, and it goes to the LOS comment lookup to mark
            // lane-level analysis.
            var isLaneLevelAnalysis = false;

            if (MovementDisplayInfo.Movementdisplay_id == 3)
            {
                foreach (var route in display.Routes)
                {
                    foreach (SI.Data.RouteNwSite rns in route.RouteNwSites.Where(rns =>
                        rns.NetworkSite.Site.IsSignControlled &&
                        (rns.NetworkSite.Site.Sitetype == SI.Resources.enumSIIntersectionTypes.siDOUBLEROUNDABOUT ||
                         rns.NetworkSite.Site.Sitetype == SI.Resources.enumSIIntersectionTypes.siGIVEWAY)))
                    {
                        // One matching site is enough, so this break and the check below stop both
                        // loops at the first match.
                        isLaneLevelAnalysis = true;
                        break;
                    }

                    if (isLaneLevelAnalysis)
                        break;
                }
            }

            // Clearing first keeps repeated calls from adding runs to those of an earlier pass.
            paragLegendComment.Inlines.Clear();

            StringBuilder legendCommentsStringBuilder = new StringBuilder();

            var movementDisplayId = (AlroVex.SI.Resources.enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            if (IsMovementDisplay)
            {
                legendCommentsStringBuilder.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }

            // The message stays empty unless the display id is 3 or 28, and its length later
            // decides whether the first run starts on a new line.
            var signMessage = "";
            var useSignMessage = false;

            if (MovementDisplayInfo.Movementdisplay_id == 3)
            {
                signMessage = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Network.Site_los_method, Network.isLOSMethodDelayBased, movementDisplayId, isLaneLevelAnalysis);
                legendCommentsStringBuilder.AppendLine(signMessage);
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 28)
            {
                signMessage = (string)Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignMessage");
                legendCommentsStringBuilder.AppendLine(signMessage);
                useSignMessage = true;
            }

            legendCommentsStringBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Network, movementDisplayId));
            legendCommentsStringBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Network, movementDisplayId));

            if (legendCommentsStringBuilder.Length > 0)
            {
                // The section is inserted only if it is absent, so repeated calls do not add it
                // twice. The legend is the preferred anchor, then the diagnostic notes, then the
                // container, and FindName resolves the same anchor block by its name.
                if (sectionContainer.Parent is FlowDocument flowDocument && !flowDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (flowDocument.Blocks.Contains(sectionLegend))
                    {
                        flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else if (flowDocument.Blocks.Contains(sectionDiagnosticNotes))
                    {
                        flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }
            }
            else
            {
                //no text to add, remove the footnotes
                if (sectionContainer.Parent is FlowDocument emptyDocument && emptyDocument.Blocks.Contains(sectionLegendFootnotes))
                    emptyDocument.Blocks.Remove(sectionLegendFootnotes);

                return;
            }

            // Trim drops the outer line terminators, and splitting on '\n' leaves '\r' at line
            // ends for the Replace calls to strip. For example, "A\r\nB\r\n" trims to "A\r\nB" and
            // splits into "A\r" and "B", which give the runs "A" and "B".
            string[] lines = legendCommentsStringBuilder.ToString().Trim().Split('\n');

            bool indexFooter = false;

            for (int index = 0; index < lines.Length; index++)
            {
                string paragraph = lines[index].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(paragraph))
                {
                    // A break goes before every run but the first, and before the first too when
                    // there is a sign message.
                    if (paragLegendComment.Inlines.Count > 0 || signMessage.Length > 0)
                        paragLegendComment.Inlines.Add(new LineBreak());

                    paragLegendComment.Inlines.Add(new Run(paragraph));
                    indexFooter = true;
                }
            }

            // If every line was blank, the section inserted above is taken out again.
            if (!indexFooter && sectionContainer.Parent is FlowDocument parentDocument && parentDocument.Blocks.Contains(sectionLegendFootnotes))
                parentDocument.Blocks.Remove(sectionLegendFootnotes);

            // Only display id 28 gets this trailing break after the last run.
            if (useSignMessage)
                paragLegendComment.Inlines.Add(new LineBreak());

            // Unlike TryFindResource above, FindResource throws when the key is not found.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }
    }
}
