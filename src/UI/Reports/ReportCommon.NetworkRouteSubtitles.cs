/*
 * Builds the subtitle and header text for reports as part of the ReportCommon class. Bold scenario
 * lines and a route-summary line are appended to a WPF flow-document Paragraph, and a site-type
 * header string is returned. All wording comes from application resources looked up with
 * TryFindResource. Both AddNetworkRouteSubtitleInfo overloads first pass the paragraph through
 * AddNetworkSubtitleInfo and keep working on the paragraph it returns. getHeaderSiteTypeStr builds
 * a plain string instead of inlines.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Documents;
using Serilog;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {

        /// <summary>
        /// Appends a line break and a bold "Network Scenario: ID | Name" run. It returns early with
        /// nothing added when the paragraph, the network or its selected scenario is null, so
        /// callers can call it unconditionally without leaving a stray empty line.
        /// </summary>
        static void AddNetworkScenarioInfo(Paragraph parag, Network network)
        {
            NetworkScenario scenario = null;

            if (parag == null) return;
            if (network == null) return;

            scenario = network.SelectedNetworkScenario;

            if (scenario == null) return;

            string networkScenarioInfo = "Network Scenario: " + scenario.ID + " | " + scenario.Name;
            parag.Inlines.Add(new LineBreak());

            // Add network info data
            parag.Inlines.Add(new Run(networkScenarioInfo) { FontWeight = FontWeights.Bold });
        }
        /// <summary>
        /// Same pattern for the scheme's selected demand scenario: a scenario with ID 3 and Name
        /// "AM" yields the bold line "Assign Scenario: 3 | AM".
        /// </summary>
        static void AddAssignScenarioInfo(Paragraph parag, AssignScheme scheme)
        {
            AssignSchemeDemandScenario scenario = null;

            if (parag == null) return;
            if (scheme == null) return;

            scenario = scheme.SelectedSchemeDemandScenario;

            if (scenario == null) return;

            string schemeScenarioInfo = "Assign Scenario: " + scenario.ID + " | " + scenario.Name;
            parag.Inlines.Add(new LineBreak());

            // Add network info data
            parag.Inlines.Add(new Run(schemeScenarioInfo) { FontWeight = FontWeights.Bold });
        }

        /// <summary>
        /// The scheme is passed on to AddNetworkSubtitleInfo, which always receives false for its
        /// display flag; isDisplay here only chooses which summary wording is added below.
        /// </summary>
        public static Paragraph AddNetworkRouteSubtitleInfo(AssignScheme scheme, Network network, Paragraph parag, bool isDisplay = false, bool isInputReport = false)
        {
            // Inlines is used on whatever AddNetworkSubtitleInfo returns, so that return value
            // must not be null.
            parag = AddNetworkSubtitleInfo(scheme, network, parag, false, isInputReport);
            parag.Inlines.Add(new LineBreak());

            // A null network still gets the line break above but no summary line.
            if (network == null) return parag;

            string alg = "";
            // Display mode maps summary options 1, 2 and 3 to movements, approaches and sites.
            // Output reports (neither display nor input) map only 2 and 3. Input reports, and any
            // other option, leave alg empty.
            if (isDisplay)
            {
                switch (network.MultiRoutesSummaryOption)
                {
                    case 1: alg = Application.Current.TryFindResource("routedisplay_subtitle2_movements") as string; break;
                    case 2: alg = Application.Current.TryFindResource("routedisplay_subtitle2_approaches") as string; break;
                    case 3: alg = Application.Current.TryFindResource("routedisplay_subtitle2_sites") as string; break;
                }
            }
            else if (!isInputReport)
            {
                switch (network.MultiRoutesSummaryOption)
                {
                    case 2: alg = Application.Current.TryFindResource("networkroute_outputreport_subtitle_approaches") as string; break;
                    case 3: alg = Application.Current.TryFindResource("networkroute_outputreport_subtitle_sites") as string; break;
                }
            }

            // The second break and alg are added even when alg is empty, so the paragraph ends
            // with a blank line in that case.
            parag.Inlines.Add(new LineBreak());
            parag.Inlines.Add(alg);

            return parag;
        }

        /// <summary>
        /// Overload without a scheme; its option-to-resource mapping repeats the one above, so a
        /// change to either mapping has to be copied to the other.
        /// </summary>
        public static Paragraph AddNetworkRouteSubtitleInfo(Network network, Paragraph parag, bool isDisplay = false, bool isInputReport = false)
        {
            parag = AddNetworkSubtitleInfo(network, parag, false, isInputReport);
            parag.Inlines.Add(new LineBreak());

            if (network == null) return parag;

            string alg = "";
            if (isDisplay)
            {
                switch (network.MultiRoutesSummaryOption)
                {
                    case 1: alg = Application.Current.TryFindResource("routedisplay_subtitle2_movements") as string; break;
                    case 2: alg = Application.Current.TryFindResource("routedisplay_subtitle2_approaches") as string; break;
                    case 3: alg = Application.Current.TryFindResource("routedisplay_subtitle2_sites") as string; break;
                }
            }
            else if (!isInputReport)
            {
                switch (network.MultiRoutesSummaryOption)
                {
                    case 2: alg = Application.Current.TryFindResource("networkroute_outputreport_subtitle_approaches") as string; break;
                    case 3: alg = Application.Current.TryFindResource("networkroute_outputreport_subtitle_sites") as string; break;
                }
            }

            parag.Inlines.Add(new LineBreak());
            parag.Inlines.Add(alg);
         
            return parag;
        }

        /// <summary>
        /// Returns an empty string for a null site. Non-signalised sites get only the type
        /// description; signalised sites get a formatted header with control type, plus cycle time
        /// when output is shown.
        /// </summary>
        static string getHeaderSiteTypeStr(Site site, bool isInputReport)
        {
            if (site == null) return string.Empty;

            string result = string.Empty;
            // The resource key is built from the enum's integer value. Roundabouts analysed under
            // HCM replace it with the same key plus the "_HCM" suffix.
            string siteTypeDesc = Application.Current.TryFindResource("enumIntersectionType_" + (int)site.Sitetype) as string;

            if (site.Sitetype == enumSIIntersectionTypes.ROUNDABOUT && site.Hcm)
            {
                siteTypeDesc = Application.Current.TryFindResource("enumIntersectionType_" + (int)site.Sitetype + "_HCM") as string;
            }

            if (!site.IsSignals)
            {
                result = siteTypeDesc;
                return result;
            }

            // The output format is used only for output reports on sites that have an output set;
            // every other signalised case falls through to the input format, which has no
            // cycle-time argument.
            if (!isInputReport && site.HasOutputset)
            {
                string cycleTimeDecimalPrecision = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

                // The control text is the Metering resource when the analysis method is Metering,
                // otherwise the HCM or non-HCM EQUISAT resource. Each gets " Coordinated" or "
                // Isolated" appended according to IsEffectiveCoordinated. Cycle time uses the
                // user's signal-timing number format string.
                result = string.Format(
                    Application.Current.TryFindResource("reportHeaderOutputSignalisedSite") as string,
                    siteTypeDesc,
                    site.Signal_analysis_method == enumSISignalAnalysisMethods.Metering 
                        ? site.IsEffectiveCoordinated ? Application.Current.TryFindResource("enumTextSignalControlType_1")?.ToString() +" Coordinated" : Application.Current.TryFindResource("enumTextSignalControlType_1")?.ToString()+ " Isolated"
                        : site.Hcm ? site.IsEffectiveCoordinated ? Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString()+ " Coordinated" : Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString()+ " Isolated"  : site.IsEffectiveCoordinated? Application.Current.TryFindResource("reportHeaderSignalControlEquisat")?.ToString()+ " Coordinated" : Application.Current.TryFindResource("reportHeaderSignalControlEquisat")?.ToString()+ " Isolated",
                    site.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time.ToString(cycleTimeDecimalPrecision)
                    );
                // The cycle-time option text is appended directly after the formatted header.
                result += getCycleTimeOptionStr(site);

                // The variable-sequence note is added at most once: the loop stops at the first
                // phase marked variable, and nothing is added if no phase is variable.
                foreach (Phase p in site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases)
                {
                    if (p.Is_variable)
                    {
                        result += System.Environment.NewLine + Application.Current.TryFindResource("reportHeaderOutputVariableSequenceAnalysis")?.ToString();
                        break;
                    }
                }
            }
            else
            {
                // The input header takes only the site type and control text, since input reports
                // show no results.
                result = string.Format(
                    Application.Current.TryFindResource("reportHeaderInputSignalisedSite") as string,
                    siteTypeDesc,
                    site.Signal_analysis_method == enumSISignalAnalysisMethods.Metering 
                        ? site.IsEffectiveCoordinated ? Application.Current.TryFindResource("enumTextSignalControlType_1")?.ToString()+ " Coordinated" : Application.Current.TryFindResource("enumTextSignalControlType_1")?.ToString()+ " Isolated"
                        : site.Hcm ? site.IsEffectiveCoordinated ? Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString()+ " Coordinated" : Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString()+ " Isolated" : site.IsEffectiveCoordinated? Application.Current.TryFindResource("reportHeaderSignalControlEquisat")?.ToString()+ " Coordinated" : Application.Current.TryFindResource("reportHeaderSignalControlEquisat")?.ToString()+ " Isolated");
            }
            return result;
        }
    }
}
