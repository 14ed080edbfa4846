/*
 * Builds the localized cycle-time option text for a signalised site's report header from the
 * site's output sequence, its coordination group and the network-wide output settings. The checks
 * run in a fixed order. A missing site or output set gives an empty string, and a set minimum
 * cycle-time flag wins outright. After that, a coordination group, if present, drives the text
 * from its first sorted site; otherwise the site's own sequence does. Every template and label is
 * looked up with TryFindResource, so a running WPF Application must supply them.
 */
using System;
using System.Windows;
using System.Linq;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Xps.Serialization;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.GUIResources;


namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Helper class :ReportCommon
    /// 进行报告通用数据处理相关操作
    /// </summary>
    internal static partial class ReportCommon
    {

        /// <summary>
        /// 获取信号配时方案的配时优化选项字符串
        /// </summary>
        /// <param name="nsite">
        /// 路网数据集对象
        /// </param>
        /// <returns></returns>
        private static string getCycleTimeOptionStr(NetworkSite nsite)
        {
            Site? site = nsite.Site;
            NetworkCCG? networkCCG = nsite.NetworkCCG;
            Outputset? outputset = nsite.SiteOutputset;
            // nsite.Network is dereferenced here, before the null guard below, so callers must
            // pass a site whose Network is set; only Site and SiteOutputset are allowed to be
            // null.
            NetworkOutput networkOutput = nsite.Network.NetworkOutput;
            string cycleTimeOptionStr = string.Empty;

            // A site without site data or outputs yields an empty string, so the header line stays
            // blank instead of failing.
            if (site is null || outputset is null)
                return cycleTimeOptionStr;

            // A non-zero minimum cycle-time flag takes precedence over every coordination setting
            // and returns at once.
            if (outputset.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                // string.Format throws if a template resource is missing or not a string, because
                // the as-cast then yields null; this holds for every template lookup in this
                // method.
                cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
                return cycleTimeOptionStr;
            }

            if (networkCCG is not null)
            {
                // Inside a group, the text follows the first site in SortedNetworkSites rather
                // than nsite's own outputs, so all members report the same option; First() throws
                // on an empty group.
                Output_sequence currentOutputSequence = networkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

                // Coordination option 2 reports the sequence's own cycle-time choice, while the
                // MSignal branch follows the network-wide option; any other coordination value
                // leaves the string empty.
                if (networkCCG.CoordinatedOption == 2)
                {
                    int currentOutputSequenceCycleTimeOption = currentOutputSequence.Cycle_time_option;

                    // Sequence options other than 0 to 4 match no case and leave the string empty.
                    switch (currentOutputSequenceCycleTimeOption)
                    {
                        case 0:
                        case 2:
                        case 3:
                            // The label key is built from the option number, so option 3 gives
                            // "dialogtextSequenceDataCycleTimeOption_3"; if that label is missing,
                            // the text is just "CCG ".
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequenceCycleTimeOption.ToString())?.ToString());
                            break;
                        case 1:
                        case 4:
                            // Optimised options 1 and 4 use the two-placeholder template, which
                            // adds the objective looked up from the network's performance measure;
                            // that resource is passed as an object and formatted through ToString.
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequenceCycleTimeOption.ToString())?.ToString(),
                                Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                            break;
                    }

                    // Option 4 appends a second line with the max green percentage formatted to
                    // one decimal, so 45 becomes "45.0".
                    if (currentOutputSequenceCycleTimeOption == 4)
                    {
                        string optMaxGreenSettings = "NULL";
                        optMaxGreenSettings = ((float)currentOutputSequence.Max_green_percent).ToString("F1");
                        cycleTimeOptionStr += Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, optMaxGreenSettings);
                    }
                }
                else if (networkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                {
                    // The wording here depends on the network output's cycle-time option, not on
                    // the sequence; values other than program-calculated, 1 or 2 leave the string
                    // empty.
                    if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    {
                        // The += appends to the still-empty string, so it behaves as a plain
                        // assignment.
                        cycleTimeOptionStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                                         Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                    }
                    else if (networkOutput.Cycle_time_option == 1)
                    {
                        cycleTimeOptionStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                                           Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                                                           Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                    }
                    else if (networkOutput.Cycle_time_option == 2)
                    {
                        // Even under a user-set network cycle time, a first-site sequence with
                        // option 3 is reported with its own CCG label instead of the generic user
                        // text.
                        if (currentOutputSequence.Cycle_time_option == 3)
                        {
                            cycleTimeOptionStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                "CCG " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequence.Cycle_time_option.ToString())?.ToString());
                        }
                        else
                        {
                            cycleTimeOptionStr += string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                                      Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                        }
                    }
                }
            }
            else
            {
                // Without a coordination group, the site's own current output sequence is used,
                // and labels carry a "Site " prefix instead of "CCG ".
                Output_sequence currentOutputSequence = outputset.CurrentOutputSequence;

                if (nsite.CoordinatedOption == 2)
                {
                    int currentOutputSequenceCycleTimeOption = currentOutputSequence.Cycle_time_option;

                    switch (currentOutputSequenceCycleTimeOption)
                    {
                        case 0:
                        case 2:
                        case 3:
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                                                                    "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequenceCycleTimeOption.ToString())?.ToString());
                            break;
                        case 1:
                        case 4:
                            // Unlike the group path, the optimisation objective here comes from
                            // the site's model setting, not from the network's performance
                            // measure.
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                                               "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequenceCycleTimeOption.ToString())?.ToString(),
                                                               Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure));
                            break;
                    }

                    if (currentOutputSequenceCycleTimeOption == 4)
                    {
                        string? optMaxGreenSettings = "NULL";
                        optMaxGreenSettings = ((float)currentOutputSequence.Max_green_percent).ToString("F1");
                        cycleTimeOptionStr += Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, optMaxGreenSettings);
                    }
                }
                else if (nsite.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                {
                    // This branch mirrors the group's network-wide branch and still reads
                    // networkOutput, but it assigns rather than appends.
                    if (networkOutput.Cycle_time_option == (int)Statics.NetworkCCGData.NetworkCcgCycleTimeOption.Program_calculated)
                    {
                        cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                                         Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                    }
                    else if (networkOutput.Cycle_time_option == 1)
                    {
                        cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                                           Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                                                           Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + nsite.Network.Performance_measure.ToString()));
                    }
                    else if (networkOutput.Cycle_time_option == 2)
                    {
                        if (currentOutputSequence.Cycle_time_option == 3)
                        {
                            // Option 3 maps to a dedicated user-phases resource here, whereas the
                            // group path shows the sequence's own CCG label.
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUserPhases") as string);
                        }
                        else
                        {
                            cycleTimeOptionStr = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                                  Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                        }
                    }
                }
            }

            // The result is empty when no branch matched and has two lines when the max-green line
            // was appended.
            return cycleTimeOptionStr;

        }
    }
}
