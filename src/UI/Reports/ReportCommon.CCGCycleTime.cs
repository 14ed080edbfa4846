/*
 * Builds the cycle-time lines of a report header as text. It looks up format strings and labels in
 * the WPF application resources and fills them with option codes and values read from the model.
 * Both methods take the same three-way path. With no coordinated group, the network cycle time is
 * followed by the network option text. When the group's CoordinatedOption is 2, only the first
 * sorted site's sequence option is shown. When it is MSignal, the network option is mixed with
 * that site's option. One method reads results from an assign scheme, the other from the network
 * itself, and neither keeps state between calls.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {

        /// <summary>
        /// Unlike getCycleTimeOptionStrCCG, this reads the network output from scheme.NetworkOutput
        /// and the site output through scheme.GetNetworkSiteOutputset. It also passes the cycle
        /// time to its format string without a number format.
        /// </summary>
        private static string getCycleTimeOptionStrCCGForAssignScheme(
            AssignScheme scheme,
            Network network,
            bool isCCG = false)
        {
            // This gets the output details on cycle time option
            //  for a specific assign scheme.

            string strTemp = string.Empty;
            // When isCCG is false, the group is treated as absent even if the network has a
            // current one, so the plain network text is produced.
            NetworkCCG networkCCG = isCCG ? network.CurrentNetworkCCG : null;
            NetworkOutput networkOutput = scheme.NetworkOutput;
            int no = 0;
            Output_sequence outputsequence;

            if (networkCCG == null)
            {
                // The cycle time line comes first, and the option text below is appended to it, so
                // both end up in one string.
                strTemp = string.Format((string)Application.Current.TryFindResource("reportHeaderOutputNetworkCycleTime"), networkOutput.NetworkCycleTime);

                // Program_calculated, 1, 2 and 3 each pick a label; only 1 uses the optimum format
                // with a third argument, the objective named by network.Performance_measure. A
                // value matching none of these leaves just the cycle time line.
                if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                else
                if (networkOutput.Cycle_time_option == 1)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{network.Performance_measure}"));
                else
                if (networkOutput.Cycle_time_option == 2)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                else
                if (networkOutput.Cycle_time_option == 3)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);

                return strTemp;
            }

            // Only the first site in SortedNetworkSites is read; First throws
            // InvalidOperationException if the group has no sites.
            outputsequence = scheme.GetNetworkSiteOutputset(networkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

            // In this branch the text is assigned rather than appended, and no network cycle time
            // line is written.
            if (networkCCG.CoordinatedOption == 2)
            {
                no = outputsequence.Cycle_time_option;
                // The resource key is built from the option number, so option 4 looks up
                // dialogtextSequenceDataCycleTimeOption_4 and gets the "CCG " prefix. Options 1
                // and 4 also add the objective of the group's own network; any other value leaves
                // strTemp empty.
                switch (no)
                {
                    // Write out appropriate message based on cycle time setting
                    case 0:
                    case 2:
                    case 3:
                        strTemp = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{no}"));
                        break;
                    case 1:
                    case 4:
                        strTemp = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{no}"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{networkCCG.Network.Performance_measure}"));
                        break;
                }
                // The placeholder is replaced only for option 4, which adds a second line with the
                // maximum green percent at one decimal, so 40 prints as "40.0".
                string maxGreenString = "NULL";
                if (no == 4)
                {
                    maxGreenString = outputsequence.Max_green_percent.ToString("F1");
                    strTemp = strTemp + Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, maxGreenString);
                }
            }
            else
            if (networkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
            {
                // Here the network option decides first. Only when it is 2 does the site's
                // sequence option matter: site option 3 gets a "CCG " label, and anything else
                // falls back to the generic user label.
                if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                else
                if (networkOutput.Cycle_time_option == 1)
                    strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{network.Performance_measure}"));
                else
                if (networkOutput.Cycle_time_option == 2)
                {
                    if (outputsequence.Cycle_time_option == 3)
                        strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{outputsequence.Cycle_time_option}"));
                    else
                        strTemp += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                }
            }

            // If CoordinatedOption matches neither branch, or no option value is matched inside
            // one, the result is an empty string.
            return strTemp;
        }

        /// <summary>
        /// Same branching as getCycleTimeOptionStrCCGForAssignScheme, but it reports the network's
        /// current results: network.NetworkOutput and each site's own SiteOutputset rather than a
        /// scheme's.
        /// </summary>
        private static string getCycleTimeOptionStrCCG(Network network, bool isCCG = false)
        {
            // This gets the output details on cycle time option

            string retStr = string.Empty;
            string csTemp;
            NetworkCCG networkCCG = null;
            NetworkOutput networkOutput;
            int no = 0;
            string tmp;
            Output_sequence outputsequence;

            // The number format chosen in user settings is applied only to the cycle time in the
            // no-group path.
            tmp = AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            networkCCG = isCCG ? network.CurrentNetworkCCG : null;
            networkOutput = network.NetworkOutput;

            if (networkCCG == null)
            {
                // Formatting with tmp before the resource format string means the shown precision
                // follows the user setting, not the resource text.
                retStr = string.Format((string)Application.Current.TryFindResource("reportHeaderOutputNetworkCycleTime"), network.NetworkOutput.NetworkCycleTime.ToString(tmp));

                if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                else
                if (networkOutput.Cycle_time_option == 1)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{network.Performance_measure}"));
                else
                if (networkOutput.Cycle_time_option == 2)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                else
                if (networkOutput.Cycle_time_option == 3)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);

                return retStr;
            }

            // Reads the first sorted site's own SiteOutputset, and throws if the group has no
            // sites.
            outputsequence = networkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

            // The site sequence option alone decides the text here; the network option and cycle
            // time are not shown.
            if (networkCCG.CoordinatedOption == 2)
            {
                no = outputsequence.Cycle_time_option;
                switch (no)
                {
                    // Write out appropriate message based on cycle time setting
                    case 0:
                    case 2:
                    case 3:
                        // Options 0, 2 and 3 share the plain format; the label key is built from
                        // the number, with "CCG " prefixed.
                        retStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{no}"));
                        break;
                    case 1:
                    case 4:
                        // Options 1 and 4 use the optimum format, taking the objective from the
                        // group's network rather than the network parameter.
                        retStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{no}"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{networkCCG.Network.Performance_measure}"));
                        break;
                }
                // Stays "NULL" unless option 4 replaces it with the max green percent at one
                // decimal, as a second line.
                csTemp = "NULL";
                if (no == 4)
                {
                    csTemp = outputsequence.Max_green_percent.ToString("F1");
                    retStr = retStr + Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, csTemp);
                }
            }
            else
            if (networkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
            {
                // With MSignal coordination the network option is checked first, falling through
                // to the site's sequence option only when the network option is 2.
                if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                else
                if (networkOutput.Cycle_time_option == 1)
                    retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), Application.Current.TryFindResource($"reportOptimumCycleTimeObjective_{network.Performance_measure}"));
                else
                if (networkOutput.Cycle_time_option == 2)
                {
                    // Site option 3 shows the site's own label with the "CCG " prefix; any other
                    // site option gets the generic user-chosen label.
                    if (outputsequence.Cycle_time_option == 3)
                        retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + Application.Current.TryFindResource($"dialogtextSequenceDataCycleTimeOption_{outputsequence.Cycle_time_option}"));
                    else
                        retStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                }
            }

            // Empty when the group's CoordinatedOption is neither 2 nor MSignal, or when no option
            // value matched.
            return retStr;
        }

    }
}
