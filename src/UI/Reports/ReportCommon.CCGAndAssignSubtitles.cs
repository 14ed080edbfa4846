/*
 * Builds the subtitle paragraph at the head of a CCG or network report section. Each method clears
 * the supplied WPF paragraph, applies the title style and a top border from application resources,
 * then appends runs and line breaks. The CCG variant writes a header type string and an analysis
 * message, then hands the scenario text to the assign-scheme helper or the network helper. The
 * network variant writes title lines and the category, and stops there unless a network, a scheme
 * and network output all exist. Otherwise it adds cycle-time text, the analysis message, scenario
 * info and connection warnings, and returns the same paragraph it was given.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// This is the interface between input and output data structures, and the report structure within MIMEVIA.
    /// </summary>
    static partial class ReportCommon
    {
        #region Adding CCG type

        /// <summary>
        /// Any existing content of parag is discarded. When ccg is null, the paragraph comes back
        /// styled and bordered but empty.
        /// </summary>
        public static Paragraph AddCCGSubtitleInfo(NetworkCCG ccg, Paragraph parag, bool isInputReport)
        {
            parag.Inlines.Clear();
            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            // Thickness takes left, top, right and bottom, so only a half-unit top border is drawn
            // as a separator.
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

            if (ccg != null)
            {
                string scenarioStr = getCCGHeaderTypeStr(ccg, isInputReport);

                if (!string.IsNullOrEmpty(scenarioStr))
                {
                    parag.Inlines.Add(new Run(scenarioStr));
                }

                string message = getAnalysisMessage(ccg.Network, isInputReport, null);

                if (!string.IsNullOrEmpty(message))
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(message));
                }

                // Scenario text comes from the network's assign scheme when it has one, and from
                // the network itself otherwise.
                if (ccg.Network.AssignScheme != null)
                {
                    AddAssignScenarioInfo(parag, ccg.Network.AssignScheme);
                }
                else
                {
                    AddNetworkScenarioInfo(parag, ccg.Network);
                }
            }

            return parag;
        }
        #endregion

        #region Add network type

        // This function is overloaded: it's also used for summary reports, in which case optional parameters aren't used -->
        public static Paragraph AddNetworkSubtitleInfo(AssignScheme scheme, Network network, Paragraph parag, bool isHighlighted = false, bool isInputReport = true)
        {
            NetworkOutput outputNW = null;
            string message = "";
            string[] splitIntoLines = { "" };
            int lcntr;
            NetworkSite sigNetSite;
            NetworkCCG ccg;
            int countConnected;

            // --> end

            #region Header

            parag.Inlines.Clear();
            parag.Style = Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);
            #endregion

            #region Network title lines and category
            if (network != null && network.Title != null)
            {
                // StringSplitOptions.None keeps empty entries. "A\r\nB" yields two lines, while an
                // empty title yields one empty entry, which the next check turns into "NA".
                splitIntoLines = network.Title.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

                if (splitIntoLines.Length == 1 && splitIntoLines[0] == "")
                {
                    parag.Inlines.Add(new Run("NA"));
                }

                // At most three title lines are shown
                for (lcntr = 0; lcntr < splitIntoLines.Length; ++lcntr)
                {
                    // Lines beyond the third are dropped. A five-line title shows only its first
                    // three lines, and each shown line is followed by a line break.
                    if (lcntr >= 3)
                    {
                        break;
                    }

                    parag.Inlines.Add(new Run(splitIntoLines[lcntr]));
                    parag.Inlines.Add(new LineBreak());
                }

                if (network.Category_ForDisplay != "NA")
                {
                    // InlineCollection.Add(string) wraps the formatted category text in a Run.
                    parag.Inlines.Add(string.Format((Application.Current.TryFindResource("reporttextNetworkCategoryColon") as string), network.Category_ForDisplay));
                }
            }

            #endregion

            // Without a network, a scheme or network output, only the title and category are
            // shown.
            if (network == null || scheme == null || !scheme.HasNetworkOutput)
            {
                return parag;
            }

            #region Header: Cycle time

            // The category has no trailing break, so one is added here to separate it from the
            // cycle-time text. The title lines already end with breaks.
            if (network.Category_ForDisplay != "NA")
            {
                parag.Inlines.Add(new LineBreak());
            }

            outputNW = scheme.NetworkOutput;

            // Cycle-time text appears only in output reports with at least one signal site in
            // offset order. Otherwise the single-CCG message is used, but only when the network
            // has exactly one CCG and no sorted signal site lies outside a CCG.
            if (network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 && isInputReport == false)
            {
                parag.Inlines.Add(new Run(getCycleTimeOptionStrCCGForAssignScheme(scheme, network, false)));

                if (outputNW.Cycle_time_option == 0)
                {
                    // isInputReport is always false in this branch, so the filter reduces to sites
                    // with Cycle_time_option 2. The first such site names the source of the
                    // program-calculated cycle time.
                    sigNetSite = network.SortedSignalNetworkSites.Where(xpt => isInputReport == true || xpt.Cycle_time_option == 2).FirstOrDefault();

                    if (sigNetSite != null)
                    {
                        ccg = sigNetSite.NetworkCCG;
                        parag.Inlines.Add(new LineBreak());
                        // A site that belongs to a CCG is identified by the CCG's id and name.
                        // Otherwise the intersection id and the site name are used.
                        parag.Inlines.Add(new Run(string.Format(Application.Current.TryFindResource(
                                                                         "reportHeaderOutputNetworkCycleTimeProgramCalc") as string,
                                                                         ccg == null ? sigNetSite.Site.Intersectionid : ccg.NetworkCCGID,
                                                                         ccg == null ? sigNetSite.Name : ccg.Name)));
                    }
                }
            }
            else if (network.NetworkCCGs.Count == 1 && network.SortedSignalNetworkSites_NotInCCG.Count() == 0)
            {
                parag.Inlines.Add(new Run(getCCGAnalysisMessage(network.NetworkCCGs.FirstOrDefault(), isInputReport)));
            }
            #endregion

            #region Analysis message and scenario

            message = getAnalysisMessage(network, isInputReport, scheme);

            if (!string.IsNullOrEmpty(message))
            {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run(message));
            }

            AddAssignScenarioInfo(parag, scheme);
            #endregion

            #region Warning messages (for network level data)

            // Connection warnings need vehicle-level network output, so without it the paragraph
            // ends after the scenario text.
            if (outputNW == null || outputNW.OutputNetworkVehicle == null)
            {
                return parag;
            }

            // With 4 sites and 2 connected, the "some unconnected" note is added. With 0
            // connected, including a network with no sites, the "all unconnected" note is added
            // instead.
            countConnected = network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection == true);

            if (countConnected > 0)
            {
                if (countConnected < network.NetworkSites.Count)
                {
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetwork_SomeUnconnectedSites") as string));
                }
            }
            else
            {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new LineBreak());

                // In highlighted reports, the all-unconnected warning is given a yellow background
                // so it stands out.
                if (isHighlighted)
                {
                    parag.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetwork_AllSitesUnconnected") as string) { Background = Brushes.Yellow });
                }
                else
                {
                    parag.Inlines.Add(new Run(Application.Current.TryFindResource("reportNetwork_AllSitesUnconnected") as string));
                }
            }
            #endregion

            return parag;
        }
        #endregion
    }
}
