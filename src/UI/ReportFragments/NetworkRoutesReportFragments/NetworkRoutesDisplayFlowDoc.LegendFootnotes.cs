/*
 * Builds the legend footnote paragraph for the network routes report and keeps its footnote
 * section in, or out of, the hosting FlowDocument. For display id 3 it first checks the included
 * routes for a sign-controlled intersection or flared approach, and that result feeds the LOS
 * comment text. Footnote lines are gathered in a StringBuilder from MovementDisplayHelper and a
 * resource string, then split back into lines, each becoming a Run in paragLegendComment. The
 * section goes after the legend, diagnostic notes or container section, checked in that order, and
 * is removed when no non-empty line remains.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
        private void populateLegendFootnotes()
        {
            // Stays false unless the display id is 3 and at least one included route passes a
            // sign-controlled site of a matching type.
            bool signControlledIntersection = false;
            if (MovementDisplayInfo.Movementdisplay_id == 3)
            {
                foreach (Route route in from r in display.Network.Routes
                                        where r.IsIncludedInMultiRoutesSummary
                                        select r)
                {
                    // The break below stops at the first matching site, and the outer check then
                    // ends the route loop, so the scan stops at the first match.
                    foreach (RouteNwSite rns in from rns in route.RouteNwSites
                                                where rns.NetworkSite.Site.IsSignControlled
                                                    && (rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Intersection
                                                        || rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.FlaredApproach)
                                                select rns)
                    {
                        signControlledIntersection = true;
                        break;
                    }

                    if (signControlledIntersection)
                        break;
                }
            }

            // Cleared first so that repeated calls rebuild the runs instead of adding to those
            // from earlier passes.
            paragLegendComment.Inlines.Clear();

            StringBuilder text = new StringBuilder();
            var movementDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            if (IsMovementDisplay)
            {
                text.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }

            // lineText stays empty unless case 3 or case 28 sets it; a non-empty value gives even
            // the first footnote a leading LineBreak below.
            string lineText = "";
            bool AddedSignMessage = false;
            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                case 3:
                    lineText = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Network.Site_los_method, Network.isLOSMethodDelayBased, movementDisplay, signControlledIntersection);
                    text.AppendLine(lineText);
                    break;
                case 28:
                    // TryFindResource returns null for a missing key; AppendLine(null) then adds
                    // only a newline, and the split loop skips that blank line.
                    lineText = (string)Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignMessage");
                    text.AppendLine(lineText);
                    AddedSignMessage = true;
                    break;
                default:
                    break;
            }

            text.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Network, movementDisplay));
            text.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Network, movementDisplay));

            if (text.Length > 0)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    // The section is inserted only when absent, so repeated calls do not add it
                    // twice; its anchor is sectionLegend, else sectionDiagnosticNotes, else
                    // sectionContainer.
                    if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (document.Blocks.Contains(sectionLegend))
                        {
                            document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                        }
                        else if (document.Blocks.Contains(sectionDiagnosticNotes))
                        {
                            document.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                        }
                        else
                        {
                            document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                        }
                    }
                }

                // Trim drops the trailing newline left by the last AppendLine; splitting on '\n'
                // can leave '\r' from "\r\n" endings, which the Replace calls strip.
                string[] lines1 = text.ToString().Trim().Split('\n');
                bool hasContent = false;
                for (int j = 0; j < lines1.Length; j++)
                {
                    string footnote = lines1[j].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                    if (string.IsNullOrEmpty(footnote))
                        continue;

                    // Example: with lineText set and footnotes A and B, the inlines become
                    // LineBreak, A, LineBreak, B.
                    if (paragLegendComment.Inlines.Count > 0 || lineText.Length > 0)
                        paragLegendComment.Inlines.Add(new LineBreak());

                    paragLegendComment.Inlines.Add(new Run(footnote));
                    hasContent = true;
                }

                // If every line was blank, the section inserted above is taken out again.
                if (!hasContent && sectionContainer.Parent != null)
                {
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument document = (FlowDocument)sectionContainer.Parent;
                    if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
                return;
            }

            // For display id 28 a trailing LineBreak follows the last footnote.
            if (AddedSignMessage)
                paragLegendComment.Inlines.Add(new LineBreak());

            // Unlike TryFindResource, FindResource throws when the key is missing.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }
    }
}
