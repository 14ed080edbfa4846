/*
 * Builds the legend footnotes paragraph of a network-by-routes report as a WPF flow document.
 * Footnote lines are gathered into a StringBuilder from movement display helpers and application
 * resources, chosen by the movement display id (3 and 28 add extra notes). The footnotes section
 * is then placed in the parent FlowDocument if absent. The text is split into lines, and each
 * non-empty line becomes a Run separated by LineBreaks; the section is removed again if no line
 * was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkRoutesDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
        /// <summary>
        /// Populates the LegendFootnotes section
        /// </summary>
        private void populateLegendFootnotes()
        {
            // Becomes true, only for display id 3, as soon as one route included in the
            // multi-route summary has a sign-controlled, roundabout or signalised site. The first
            // match ends both loops, and the flag is passed to the LOS comment helper.
            bool addblankline = false;
            if (MovementDisplayInfo.Movementdisplay_id == 3)
            {
                var rs = display.Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary == true);
                foreach (Route route in rs) {
                    foreach (var routesite in route.RouteNwSites.Where(rns => rns.NetworkSite.Site.IsSignControlled
                                                                  || rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Roundabout
                                                                  || rns.NetworkSite.Site.Sitetype == enumSIIntersectionTypes.Signalised)) {
                    addblankline = true;
                    break;
                    }
                    if (addblankline)
                    {
                        break;
                    }
                }
            }

            // Clearing first keeps repeated calls from stacking duplicate footnotes in the same
            // paragraph.
            paragLegendComment.Inlines.Clear();

            // Prepare description of notes and generate footnote symbol 
            StringBuilder s = new StringBuilder();
            // The enum form of the id is what the helper calls below take to pick their texts.
            enumSIResourcesMovementDisplays mdid = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // Special footnotes according to configuration and settings
            if (IsMovementDisplay)
            {
                s.AppendLine(MovementDisplayHelper.GetLegendNADescription());
            }

            string movefootnoteLOS = "";
            bool addSignLineBreak = false;
            if (this.MovementDisplayInfo.Movementdisplay_id == 3)
            {
                movefootnoteLOS = MovementDisplayHelper.GetNetworkMovementDisplayLOSComments(Network.Site_los_method,
                                           Network.isLOSMethodDelayBased, mdid, addblankline);
                s.AppendLine(movefootnoteLOS);
            }
            else if (this.MovementDisplayInfo.Movementdisplay_id == 28)
            {
                // Display 28 uses a fixed resource message, and it also asks for a trailing line
                // break after all footnotes.
                movefootnoteLOS = (string)Application.Current.TryFindResource("reportMovementSummaryCapacityReduction_SignMessage");
                s.AppendLine(movefootnoteLOS);
                addSignLineBreak = true;
            }

            s.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(Network, mdid));
            s.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(Network, mdid));

            if (s.Length == 0)
            {
                if (sectionContainer.Parent != null &&
                    ((FlowDocument)sectionContainer.Parent).Blocks.Contains(sectionLegendFootnotes))
                {
                    ((FlowDocument)sectionContainer.Parent).Blocks.Remove(sectionLegendFootnotes);
                }
                return;
            }

            // The section is inserted after the legend if that is in the document, otherwise after
            // the diagnostic notes, otherwise after the container, so that it follows whichever of
            // these blocks is present.
            if (sectionContainer.Parent != null &&
                !((FlowDocument)sectionContainer.Parent).Blocks.Contains(sectionLegendFootnotes))
            {
                if (((FlowDocument)sectionContainer.Parent).Blocks.Contains(sectionLegend))
                {
                    ((FlowDocument)sectionContainer.Parent).Blocks.InsertAfter(
                        FindName("sectionLegend") as Block, sectionLegendFootnotes);
                }
                else if (((FlowDocument)sectionContainer.Parent).Blocks.Contains(sectionDiagnosticNotes))
                {
                    ((FlowDocument)sectionContainer.Parent).Blocks.InsertAfter(
                        FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
                }
                else
                {
                    ((FlowDocument)sectionContainer.Parent).Blocks.InsertAfter(
                        FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }
            }

            string[] footnotes = s.ToString().Trim().Split('\n');
            bool firstFootnote = false;
            for (int i = 0; i < footnotes.Length; i++)
            {
                string allFootnotes = footnotes[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(allFootnotes))
                {
                    // Once an LOS or sign note was set, even the first run gets a preceding
                    // LineBreak; otherwise breaks go only between runs.
                    if (paragLegendComment.Inlines.Count > 0 || movefootnoteLOS.Length > 0)
                    {
                        paragLegendComment.Inlines.Add(new LineBreak());
                    }
                    paragLegendComment.Inlines.Add(new Run(allFootnotes));
                    firstFootnote = true;
                }
            }

            // If every split line was empty, no run was added and the section just inserted is
            // taken out again.
            if (sectionContainer.Parent != null &&
                ((FlowDocument)sectionContainer.Parent).Blocks.Contains(sectionLegendFootnotes) &&
                !firstFootnote)
            {
                ((FlowDocument)sectionContainer.Parent).Blocks.Remove(sectionLegendFootnotes);
            }

            if (addSignLineBreak)
            {
                paragLegendComment.Inlines.Add(new LineBreak());
            }

            // FindResource throws if the font size key is missing, unlike the TryFindResource call
            // used for the sign message.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");            
        }
    }
}
