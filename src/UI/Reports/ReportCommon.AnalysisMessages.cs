/*
 * Builds the localised analysis summary text shown in report headers for a site, for a network
 * (optionally through an assignment scheme's output) and for a signal coordination group. Each
 * message is assembled by looking up format strings with Application.Current.TryFindResource and
 * filling them with values from the analysis settings and the stored output. For input reports,
 * the site and network versions return an empty string, while the group version still returns its
 * control-type and identity lines. In each analysis case, a mismatch between the selected option
 * and the method recorded on the output picks a "Const" format variant instead of the normal one.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Windows;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {

        /// <summary>
        /// Returns the result line for a site's most recent output set. It returns an empty string
        /// for input reports, a null site or a site without an output set, and this guard runs
        /// before any member of the site is read.
        /// </summary>
        private static string getAnalysisMessage(Site site, bool isInputReport)
        {
            string cycleTimeStr;
            string designLifeStr;
            string flowScaleStr;

            enumSIAnalysisOptions analysisOption;

            if (isInputReport || site is null || !site.HasOutputset)
            {
                return string.Empty;
            }

            // Analysis_option is stored as a number and cast to the enum. A value other than the
            // three handled options falls to the default case and yields an empty string.
            analysisOption = (enumSIAnalysisOptions)site.AnalysisData.Analysis_option;

            switch (analysisOption)
            {

                case enumSIAnalysisOptions.Cycle_time:

                    // The literal "NULL" is shown when the output set has no sensitivity result.
                    // Otherwise the selected parameter scale is printed with one decimal place, so
                    // 1.234 becomes "1.2".
                    cycleTimeStr = "NULL";

                    if (site.Outputset_Mostrecent.OutputAnalysisSensitivity is not null)
                    {
                        cycleTimeStr = site.Outputset_Mostrecent.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1");
                    }

                    // When the option chosen now differs from the method that produced the stored
                    // output, the ConstFact format is used. Both formats take the sensitivity
                    // group's parameter name as {0} and the scale text as {1}.
                    if (site.AnalysisData.Analysis_option != site.Outputset_Mostrecent.Analysis_method)
                    {
                        return string.Format(Application.Current.TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, site.AnalysisData.SelectedSensitivityGroup.ParameterName, cycleTimeStr);
                    }

                    return string.Format(Application.Current.TryFindResource("reportSensitivityAnalysisMsgFormat") as string, site.AnalysisData.SelectedSensitivityGroup.ParameterName, cycleTimeStr);

                case enumSIAnalysisOptions.Design_life:

                    // Uses the same fallback pattern as the cycle-time case, but the future year
                    // is printed with no decimals, so 12.0 becomes "12".
                    designLifeStr = "NULL";

                    if (site.Outputset_Mostrecent.OutputAnalysisDesignLife is not null)
                    {
                        designLifeStr = site.Outputset_Mostrecent.OutputAnalysisDesignLife.Selected_future_year.ToString("F0");
                    }

                    if (site.AnalysisData.Analysis_option != site.Outputset_Mostrecent.Analysis_method)
                    {
                        // The mismatch variant takes only the year text, so no objective resource
                        // is looked up on this path.
                        return string.Format(Application.Current.TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, designLifeStr);
                    }

                    // The objective wording comes from a second lookup whose key is built from the
                    // design-life target; a target that formats as 2 gives
                    // reportDesignLifeAnalysisObjective_2. That resource fills {0} and the year
                    // text fills {1}.
                    return string.Format(Application.Current.TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, Application.Current.TryFindResource(string.Format("reportDesignLifeAnalysisObjective_{0}", site.AnalysisData.DesignLife.Target)), designLifeStr);

                case enumSIAnalysisOptions.Flow_scale:

                    flowScaleStr = "NULL";

                    if (site.Outputset_Mostrecent.OutputAnalysisFlowScale is not null)
                    {
                        // The largest movement flow scale is printed with one decimal place, or
                        // "NULL" when the output set has no flow-scale result.
                        flowScaleStr = site.Outputset_Mostrecent.OutputAnalysisFlowScale.Largest_movement_flow_scale.ToString("F1");
                    }

                    if (site.AnalysisData.Analysis_option != site.Outputset_Mostrecent.Analysis_method)
                    {
                        return string.Format(Application.Current.TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, flowScaleStr);
                    }

                    // Mirrors the design-life case: the flow-scale target selects the objective
                    // resource, which is placed before the scale text.
                    return string.Format(Application.Current.TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, Application.Current.TryFindResource(string.Format("reportFlowScaleAnalysisObjective_{0}", site.AnalysisData.Flowscale.Target)), flowScaleStr);

                default:

                    return string.Empty;
            }
        }

        /// <summary>
        /// Network-level counterpart of the site version. When a scheme is passed, its
        /// NetworkOutput replaces the network's own, so the same message can describe a scheme's
        /// results.
        /// </summary>
        private static string getAnalysisMessage(Network network, bool isInputReport, AssignScheme scheme = null)
        {
            string cycleTimeStr;

            enumSIAnalysisOptions analysisOption;
            NetworkOutput networkOutput;

            // The output is chosen before the guard, so a scheme or network whose output is null
            // also yields an empty string.
            networkOutput = scheme is null ? network.NetworkOutput : scheme.NetworkOutput;

            if (network is null || networkOutput is null || isInputReport)
            {
                return string.Empty;
            }

            analysisOption = (enumSIAnalysisOptions)network.AnalysisData.Analysis_option;

            // The first switch computes the value text and the second switch picks the format that
            // uses it. For an unhandled option the text stays empty, and the second switch returns
            // empty as well.
            cycleTimeStr = string.Empty;

            switch (analysisOption)
            {
                case enumSIAnalysisOptions.Cycle_time:

                    cycleTimeStr = "NULL";
                    // Values are read straight from the chosen NetworkOutput rather than from
                    // separate per-analysis result objects as in the site version.
                    cycleTimeStr = networkOutput.Selected_parameter_scale.ToString("F1");
                    break;

                case enumSIAnalysisOptions.Design_life:

                    cycleTimeStr = "NULL";
                    cycleTimeStr = networkOutput.Selected_future_year.ToString("F0");
                    break;

                case enumSIAnalysisOptions.Flow_scale:

                    cycleTimeStr = "NULL";
                    cycleTimeStr = networkOutput.Largest_movement_flow_scale.ToString("F1");
                    break;

                default:

                    break;

            }

            switch (analysisOption)
            {

                case enumSIAnalysisOptions.Cycle_time:

                    // The same mismatch test as for sites, comparing the network's selected option
                    // with the method stored on the chosen output.
                    if (network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        return string.Format(Application.Current.TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, network.AnalysisData.SelectedSensitivityGroup.ParameterName, cycleTimeStr);
                    }

                    return string.Format(Application.Current.TryFindResource("reportSensitivityAnalysisMsgFormat") as string, network.AnalysisData.SelectedSensitivityGroup.ParameterName, cycleTimeStr);

                case enumSIAnalysisOptions.Design_life:

                    if (network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        return string.Format(Application.Current.TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, cycleTimeStr);
                    }

                    // Network objectives use their own reportNetwork... resource keys, so the same
                    // target can be worded differently from the site report.
                    return string.Format(Application.Current.TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, Application.Current.TryFindResource(string.Format("reportNetworkDesignLifeAnalysisObjective_{0}", network.AnalysisData.DesignLife.Target)), cycleTimeStr);

                case enumSIAnalysisOptions.Flow_scale:

                    if (network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        return string.Format(Application.Current.TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, cycleTimeStr);
                    }

                    // The flow-scale target forms the suffix of the
                    // reportNetworkFlowScaleAnalysisObjective_ key, and the scale text fills the
                    // second placeholder.
                    return string.Format(Application.Current.TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, Application.Current.TryFindResource(string.Format("reportNetworkFlowScaleAnalysisObjective_{0}", network.AnalysisData.Flowscale.Target)), cycleTimeStr);

                default:

                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the header text for a signal coordination group. A null group, or a network
        /// without output, returns empty even for input reports, because these checks come before
        /// the isInputReport branch.
        /// </summary>
        private static string getCCGAnalysisMessage(NetworkCCG networkCCG, bool isInputReport)
        {

            if (networkCCG is null) return string.Empty;

            if (networkCCG.Network.NetworkOutput is null)
            {
                return string.Empty;
            }

            // Picks the control-type label. The conventional isolated method uses
            // enumTextSignalControlType_1; otherwise the model site's Hcm flag chooses between the
            // EquisatHCM and Equisat headers. Each label gets the Coord or Iso suffix from
            // IsEffectiveCoordinated, giving six possible labels.
            string analysisParamValue = string.Format("{0}",
                    (networkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Conventional_isolated) ?
                        (networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") :
                            (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso")) :
                        (networkCCG.Network.Model.ModelSite.Hcm ? (networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") :
                            (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso")) :
                        networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") :
                        (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso")));

            // The second line fills the group's ID and name into reportHeaderSiteNetworkCCG; input
            // reports stop after this two-line text.
            analysisParamValue += Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderSiteNetworkCCG") as string, networkCCG.NetworkCCGID, networkCCG.Name);
            if (isInputReport)
            {
                return analysisParamValue;
            }
            // Output reports discard the text built above and rebuild it. The same label becomes
            // {0} of the cycle-time format, and the network cycle time becomes {1}, formatted with
            // the user's signal timing number format string.
            string decimalPlacesStr = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            analysisParamValue = string.Format(Application.Current.TryFindResource("reportHeaderOutputCCGCycleTime") as string,
               (networkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Conventional_isolated) ?
                   (networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") as string) :
                       (Application.Current.TryFindResource("enumTextSignalControlType_1") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") as string)) :
               (networkCCG.Network.Model.ModelSite.Hcm ? (networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") as string) :
                       (Application.Current.TryFindResource("reportHeaderSignalControlEquisatHCM") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") as string)) :
               networkCCG.IsEffectiveCoordinated ? (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Coord") as string) :
               (Application.Current.TryFindResource("reportHeaderSignalControlEquisat") as string) + (Application.Current.TryFindResource("reportHeaderOutputSignalisedSite_Iso") as string)),
               networkCCG.Network.NetworkOutput.NetworkCycleTime.ToString(decimalPlacesStr));

            // The cycle-time option text is appended to the first line before the ID and name line
            // is added again, so output reports keep the same two-line shape with extra detail.
            analysisParamValue += getCycleTimeOptionStrCCG(networkCCG.Network, true);
            analysisParamValue += Environment.NewLine + string.Format(Application.Current.TryFindResource("reportHeaderSiteNetworkCCG") as string, networkCCG.NetworkCCGID, networkCCG.Name);
            return analysisParamValue;
        }
    }
}
