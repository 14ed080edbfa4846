/*
 * Builds the localised header text that reports show for a site and for a NetworkCCG group, with
 * every phrase fetched from WPF application resources by key. The site and CCG builders pick the
 * control-type phrase the same way: an isolated-site analysis method gives one label, otherwise an
 * HCM or non-HCM label is used, and a coordinated or isolated suffix is appended. Input reports
 * stop at the type and control text. Output reports add the cycle time, formatted with the user's
 * signal timing number format, and then cycle-time option text. The site option helper reads the
 * current sequence of the site's most recent output set.
 */
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        /// <summary>
        /// Returns the site type name, then control and cycle-time text for signalised sites, and
        /// finally a NetworkCCG line when the site belongs to one.
        /// </summary>
        private static string getHeaderSiteTypeStr(NetworkSite nsite, bool isInputReport)
        {
            Site site = nsite.Site;
            Outputset outputset = nsite.SiteOutputset;

            // Without both a site and an output set, the header gets no type line at all, even for
            // an unsignalised site.
            if (site == null || outputset == null)
            {
                return string.Empty;
            }

            // The resource key is built from the enum's integer value, so a Sitetype of 3 looks up
            // "enumIntersectionType_3". TryFindResource returns null for a missing key, and the
            // "as string" cast gives null for a non-string resource, so siteType can be null.
            string htmlSiteType = string.Empty, siteType = Application.Current.TryFindResource("enumIntersectionType_" + (int)site.Sitetype) as string;

            // HCM roundabouts replace the name with the resource whose key is the same integer key
            // followed by "_HCM".
            if (site.Sitetype == enumSIIntersectionTypes.ROUNDABOUT && site.Hcm)
            {
                siteType = Application.Current.TryFindResource("enumIntersectionType_" + (int)site.Sitetype + "_HCM") as string;
            }

            // Unsignalised sites get only the type name, with no control or cycle-time text. The
            // CCG line below can still be appended.
            if (!site.IsSignals)
            {
                htmlSiteType = siteType;
            }
            else if (isInputReport)
            {
                // The control phrase comes from the site itself when it has no NetworkCCG, or from
                // the group when it has one. In either case an ISOLATEDSITE analysis method gives
                // "enumTextSignalControlType_1". Otherwise the HCM flag chooses the EquisatHCM or
                // Equisat label, taken from the site, or from the group's first sorted site when
                // there is a group. The suffix is "_Coord" if coordination is effective and "_Iso"
                // if not; without a group, either the network site or the site being coordinated
                // counts.
                htmlSiteType = string.Format(Application.Current.TryFindResource("reportHeaderInputSignalisedSite") as string, siteType, nsite.NetworkCCG == null ? site.Signal_analysis_method == enumSISignalAnalysisMethods.ISOLATEDSITE ? nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : site.Hcm ? nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.ISOLATEDSITE ? nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.SortedNetworkSites.First().Site.Hcm ? nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso"));
            }
            else
            {
                // This is a .NET numeric format string taken from user options. With "F0", for
                // example, a cycle time of 90 prints as "90".
                string opt_displayCycleTimeStr = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

                // The control phrase is chosen exactly as in the input branch. The current output
                // sequence's cycle time is passed as the third format argument.
                string siteCycleTimeHtmlText = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSite") as string, siteType, nsite.NetworkCCG == null ? site.Signal_analysis_method == enumSISignalAnalysisMethods.ISOLATEDSITE ? nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : site.Hcm ? nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.IsEffectiveCoordinated || site.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.ISOLATEDSITE ? nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.SortedNetworkSites.First().Site.Hcm ? nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : nsite.NetworkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso"), outputset.CurrentOutputSequence.Cycle_time.ToString(opt_displayCycleTimeStr));
                // The option text is appended directly after the cycle-time sentence, with no
                // separator added here.
                siteCycleTimeHtmlText += getCycleTimeOptionStr(nsite);
                htmlSiteType = siteCycleTimeHtmlText;
            }

            string ccgHtmlText = string.Empty;

            // Group membership adds a new line with the NetworkCCG ID and name for every site kind
            // that reached this point.
            if (nsite.NetworkCCG != null)
            {
                ccgHtmlText = Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderSiteNetworkCCG") as string, nsite.NetworkCCG.NetworkCCGID, nsite.NetworkCCG.Name);
                htmlSiteType += ccgHtmlText;
            }

            return htmlSiteType;
        }

        /// <summary>
        /// Returns the group's control phrase for input reports. For output reports it also adds
        /// the group cycle time and the group-level option text.
        /// </summary>
        private static string getCCGHeaderTypeStr(NetworkCCG ccg, bool isInputReport)
        {
            if (ccg == null)
            {
                return string.Empty;
            }

            // A missing network output returns empty even for input reports, although those never
            // read cycle times.
            if (ccg.Network.NetworkOutput == null)
            {
                return string.Empty;
            }

            // Unlike the site header, the HCM choice here comes from the network model's ModelSite
            // rather than from a member site. The "{0}" format only turns the concatenated phrase
            // into the result.
            string htmlCycleTime = string.Format("{0}", ccg.Signal_analysis_method == enumSISignalAnalysisMethods.ISOLATEDSITE ? ccg.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : ccg.Network.Model.ModelSite.Hcm ? ccg.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") : ccg.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") : (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso"));

            // Input reports show only the control phrase.
            if (isInputReport)
            {
                return htmlCycleTime;
            }

            string opt_displayCycleTimeStr = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            string cycleTime = string.Empty;

            // MSignal coordination reports the network-wide cycle time. Any other option reports
            // the cycle time of the first sorted site's current output sequence.
            if (ccg.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                cycleTime = ccg.Network.NetworkOutput.NetworkCycleTime.ToString(opt_displayCycleTimeStr);
            else
                cycleTime = ccg.SortedNetworkSites.FirstOrDefault().SiteOutputset.CurrentOutputSequence.Cycle_time.ToString(opt_displayCycleTimeStr);

            // The control phrase and the cycle time fill the CCG cycle-time template as arguments
            // 0 and 1.
            string ccgCycleTimeHtmlText = string.Format(Application.Current.TryFindResource("reportHeaderOutputCCGCycleTime") as string, htmlCycleTime, cycleTime);
            // The group option text comes from the network, not from one site.
            ccgCycleTimeHtmlText += getCycleTimeOptionStrCCG(ccg.Network, true);

            return ccgCycleTimeHtmlText;
        }

        /// <summary>
        /// Describes how the site's cycle time was chosen, using the current sequence of its most
        /// recent output set. A null site, a site without an output set, or an option outside the
        /// switch gives an empty result.
        /// </summary>
        private static string getCycleTimeOptionStr(Site site)
        {
            string ccgCycleTimeHtmlText = string.Empty;

            if (site == null)
            {
                return string.Empty;
            }

            if (!site.HasOutputset)
            {
                return ccgCycleTimeHtmlText;
            }

            // A nonzero minimum flag takes precedence over the stored option. Returning here also
            // skips the maximum green line below.
            if (site.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                ccgCycleTimeHtmlText = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
                return ccgCycleTimeHtmlText;
            }

            int opt_cycleTime = site.Outputset_Mostrecent.CurrentOutputSequence.Cycle_time_option;
            // The raw integer is cast without checking it. Values not named in the switch fall to
            // the default case and leave the text empty.
            enumSICycleTimeOptions cycleOption = (enumSICycleTimeOptions)opt_cycleTime;

            switch (cycleOption)
            {
                case enumSICycleTimeOptions.USERFIXED:
                case enumSICycleTimeOptions.USERRANGE:
                case enumSICycleTimeOptions.TDMPLAN:
                    // The literal "Site " prefixes the option name. The name comes from the
                    // resource key ending in the raw option number, so option 2 reads
                    // "dialogtextSequenceDataCycleTimeOption_2".
                    ccgCycleTimeHtmlText = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + opt_cycleTime));
                    break;
                case enumSICycleTimeOptions.PRACTICAL:
                case enumSICycleTimeOptions.OPTIMUM:
                    // The optimum options (optimum cycle time and optimum maximum green settings)
                    // also name the optimisation objective, chosen by the site's performance
                    // measure setting.
                    ccgCycleTimeHtmlText = string.Format(Application.Current.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "Site " + Application.Current.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + opt_cycleTime), Application.Current.TryFindResource("reportOptimumCycleTimeObjective_" + site.ModelSetting.Performance_measure));
                    break;
                default:
                    break;
            }

            // Option value 4 also appends the maximum green percentage on a new line. This happens
            // after, and in addition to, whatever the switch produced.
            if (opt_cycleTime == 4)
            {
                string maxGreenSetting = "NULL";
                float maxPercentGreen = site.Outputset_Mostrecent.CurrentOutputSequence.Max_green_percent;
                // "F1" keeps exactly one decimal place, so 45 prints as "45.0" and 37.5 as "37.5".
                maxGreenSetting = maxPercentGreen.ToString("F1");
                ccgCycleTimeHtmlText += Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, maxGreenSetting);
            }

            return ccgCycleTimeHtmlText;
        }
    }
}
