/*
 * Builds the heading paragraph of a network report or an assignment-scheme report in a WPF flow
 * document. The heading shows the title, the category, cycle-time or analysis messages, scenario
 * details and connection warnings. Both methods clear the caller's paragraph and restyle it from
 * application resources, then append inlines and return the same instance, so one paragraph can be
 * refilled each time a report is rebuilt. Both follow the same title rule: at most the first three
 * lines of a multi-line title are shown, and an empty title is written as "NA". Scenario text is
 * added by AddAssignScenarioInfo or AddNetworkScenarioInfo.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports {
    internal static partial class ReportCommon {
        public static Paragraph AddNetworkSubtitleInfo(SI.Data.Network network, Paragraph parag, bool isHighlighted, bool isInputReport) {
            String statusString;
            String[] titleStr;
            NetworkSite nwSite;
            Int32 count;

            parag.Inlines.Clear();
            parag.Style = System.Windows.Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = System.Windows.Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

            if (network != null && network.Title != null) {
                // Splitting on both "\r\n" and "\n" handles either line-ending style.
                // StringSplitOptions.None keeps blank lines, so "A\n\nB" gives three entries, one
                // of them empty.
                titleStr = network.Title.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                // An empty title splits into the single entry "", which is shown as "NA". The loop
                // below still adds that empty run and a line break after it.
                if (titleStr.Length == 1 && titleStr[0] == "")
                    parag.Inlines.Add(new Run("NA"));

                count = 0;
                // Each shown line is followed by a line break. A five-line title shows only
                // entries 0 to 2.
                while (count < titleStr.Length) {
                    if (count >= 3) break;

                    parag.Inlines.Add(new Run(titleStr[count]));
                    parag.Inlines.Add(new LineBreak());
                    count++;
                }

                if (network.Category_ForDisplay != "NA")
                    parag.Inlines.Add(String.Format(System.Windows.Application.Current.TryFindResource("reporttextNetworkCategoryColon") as string, network.Category_ForDisplay));
            }

            // A null network, or one without network output, gets only the styling plus any title
            // and category. Nothing later in the method runs for it.
            if (network == null || !network.HasNetworkOutput)
                return parag;

            if (network.Category_ForDisplay != "NA")
                parag.Inlines.Add(new LineBreak());

            // Cycle-time text appears only in output reports and only when there is at least one
            // signal site for offset output. Otherwise, a network with exactly one CCG and no
            // signal sites outside it gets that CCG's analysis message instead.
            if (network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1 && !isInputReport) {
                parag.Inlines.Add(new Run(getCycleTimeOptionStrCCG(network, false)));
                if (network.NetworkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated) {
                    // For a program-calculated cycle time, the first sorted site flagged as
                    // critical is named. Its CCG id and name are used when it has a CCG; otherwise
                    // the site's intersection id and site name are used.
                    nwSite = network.SortedSignalNetworkSites.Where(s => s.SiteOutputset.CurrentOutputSequence.Critical_in_network == 1).FirstOrDefault();
                    if (nwSite != null) {
                        var nwccg = nwSite.NetworkCCG;

                        parag.Inlines.Add(new LineBreak());
                        parag.Inlines.Add(string.Format((System.Windows.Application.Current.TryFindResource("reportHeaderOutputNetworkCycleTimeProgramCalc") as string), nwccg != null ? nwccg.NetworkCCGID : nwSite.Site.Intersectionid, nwccg != null ? nwccg.Name : (nwSite.Name)));
                    }
                }
            }
            else if (network.NetworkCCGs.Count == 1 && network.SortedSignalNetworkSites_NotInCCG.Count() == 0) {
                parag.Inlines.Add(new Run(getCCGAnalysisMessage(network.NetworkCCGs.FirstOrDefault(), isInputReport)));
            }

            statusString = getAnalysisMessage(network, isInputReport);
            if (!string.IsNullOrEmpty(statusString)) {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run(statusString));
            }

            // Scenario details come from the assignment scheme when one is set, and from the
            // network itself otherwise.
            if (network.AssignScheme != null)
                AddAssignScenarioInfo(parag, network.AssignScheme);
            else
                AddNetworkScenarioInfo(parag, network);

            if (network.NetworkOutput == null || network.NetworkOutput.OutputNetworkVehicle == null)
                return parag;

            // Counts the sites with a leg connection. Zero connected sites gives the
            // all-unconnected message, which has a yellow background when highlighted. For
            // example, 2 connected out of 4 gives the some-unconnected message, and 4 out of 4
            // adds nothing.
            count = network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection);
            if (count <= 0) {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new LineBreak());
                if (isHighlighted) {
                    var run = new Run((System.Windows.Application.Current.TryFindResource("reportNetwork_AllSitesUnconnected") as string));
                    run.Background = Brushes.Yellow;
                    parag.Inlines.Add(run);
                }
                else {
                    parag.Inlines.Add(new Run((System.Windows.Application.Current.TryFindResource("reportNetwork_AllSitesUnconnected") as string)));
                }
            }
            else if (count < network.NetworkSites.Count) {
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new LineBreak());
                parag.Inlines.Add(new Run((System.Windows.Application.Current.TryFindResource("reportNetwork_SomeUnconnectedSites") as string)));
            }
            return parag;
        }

        /// <summary>
        /// Fills the paragraph for an assignment scheme. Each item after the first is preceded by a
        /// line break only when the paragraph already holds something, so the text has no leading
        /// break.
        /// </summary>
        public static Paragraph AddSchemeSubtitleInfo(SI.Data.AssignScheme scheme, Paragraph parag, bool isHighlighted, bool isInputReport) {
            String[] titleStr;
            Int32 count;

            parag.Inlines.Clear();
            parag.Style = System.Windows.Application.Current.TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            parag.BorderBrush = System.Windows.Application.Current.TryFindResource("outputReportBrushTableHeaderLine") as Brush;
            parag.BorderThickness = new Thickness(0, 0.5, 0, 0);

            if (scheme == null)
                return parag;

            // The title and category are skipped when the scheme has no network. The scenario info
            // and the assignment method are still added.
            if (scheme.Network != null) {
                if (scheme.Network.Title != null) {
                    titleStr = scheme.Network.Title.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                    if (titleStr.Length == 1 && titleStr[0] == "") {
                        parag.Inlines.Add(new Run("NA"));
                    }
                    else {
                        count = 0;
                        while (count < titleStr.Length) {
                            if (count >= 3) break;

                            if (parag.Inlines.Count != 0)
                                parag.Inlines.Add(new LineBreak());
                            parag.Inlines.Add(new Run(titleStr[count]));
                            count++;
                        }
                    }
                }

                if (scheme.Network.Category_ForDisplay != "NA") {
                    if (parag.Inlines.Count != 0)
                        parag.Inlines.Add(new LineBreak());
                    parag.Inlines.Add(String.Format(System.Windows.Application.Current.TryFindResource("reporttextNetworkCategoryColon") as string, scheme.Network.Category_ForDisplay));
                }
            }

            AddAssignScenarioInfo(parag, scheme);

            if (parag.Inlines.Count != 0)
                parag.Inlines.Add(new LineBreak());
            // The label text comes from a resource key ending in the method's numeric enum value.
            // For example, method value 2 looks up "dialogtextAssignParamMethod_2".
            parag.Inlines.Add(new Run("Assignment Method:" + TryFindStringResource("dialogtextAssignParamMethod_" + (int)scheme.SchemeParameter.AssignmentMethod)));
            return parag;
        }
    }
}
