/*
 * A WPF tab item base for output views that builds header text from the site's most recent
 * outputset and keeps itself subscribed to that site's outputset changes. getHeaderSiteTypeStr is
 * the main entry point. It combines the site type label, the signal control type, the cycle time,
 * the cycle time option from getCycleTimeOptionStr and a variable-sequence note.
 * getAnalysisMessage separately describes the flow scale, design life or sensitivity result.
 * Display text comes from resources whose keys are built from integer enum values. A missing
 * resource makes TryFindResource return null rather than throwing.
 */
namespace AlroVex.SI.UI.Controls
{
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Base tab item class for SiTE's output views
    /// </summary>
    public class OutputsetBasedTabItem : SiteBasedTabItem, IOutputBasedTabItem
    {
        /// <summary>
        /// The outputset corresponding to this tab item
        /// </summary>
        public SI.Data.Outputset Outputset
        {
            get
            {
                // Outputset is null when Site is null or the site has no most recent outputset, so
                // every method below checks both conditions before dereferencing Outputset.
                if (Site != null)
                    return Site.Outputset_Mostrecent;

                return null;
            }
        }


        /// <summary>
        /// The site model type label string
        /// </summary>
        protected override string getHeaderSiteTypeStr()
        {
            string str;

            if (Site == null)
                return string.Empty;

            if (Site.Outputset_Mostrecent == null)
                return string.Empty;

            str = string.Empty;

            // The key is built from the integer value of the site type, so a Sitetype of 3 looks
            // up "enumIntersectionType_3". A missing key leaves siteTypeStr null.
            string siteTypeStr = base.TryFindResource(string.Concat("enumIntersectionType_", (int)Site.Sitetype)) as string;

            // HCM signalised roundabouts replace the plain label with the resource whose key
            // carries the "_HCM" suffix.
            if (Site.Sitetype == SI.Resources.enumSIIntersectionTypes.Signalised_roundabout && Site.Hcm)
                siteTypeStr = base.TryFindResource("enumIntersectionType_" + (int)Site.Sitetype + "_HCM") as string;

            // Non-signalised sites return just the type label. The control type, cycle time and
            // sequence details below only apply to signals.
            if (!Site.IsSignals)
                return siteTypeStr;

            string numberformat = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            // This gives six outcomes. The Isolated analysis method uses
            // enumTextSignalControlType_1. Other methods pick the HCM or non-HCM header resource
            // by Site.Hcm. Each gets " Coordinated" or " Isolated" from IsEffectiveCoordinated, so
            // an Isolated-method site that is effectively coordinated reads "... Coordinated".
            string signalControlTypeStr = Site.Signal_analysis_method == AlroVex.SI.Resources.enumSISignalAnalysisMethods.Isolated ?
                                            (Site.IsEffectiveCoordinated ? 
                                                    string.Concat(base.TryFindResource("enumTextSignalControlType_1")?.ToString(), " Coordinated") : 
                                                    string.Concat(base.TryFindResource("enumTextSignalControlType_1")?.ToString(), " Isolated")) :
                                                (Site.Hcm ? 
                                                    (Site.IsEffectiveCoordinated ? 
                                                        string.Concat(base.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString(), " Coordinated") : 
                                                        string.Concat(base.TryFindResource("reportHeaderSignalControlEquisatHCM")?.ToString(), " Isolated")) : 
                                                    (Site.IsEffectiveCoordinated ? 
                                                        string.Concat(base.TryFindResource("reportHeaderSignalControlEquisat")?.ToString(), " Coordinated") : 
                                                        string.Concat(base.TryFindResource("reportHeaderSignalControlEquisat")?.ToString(), " Isolated")));

            // The format resource receives three arguments: the type label, the control type and
            // the cycle time in the user's report number format.
            str = string.Format(base.TryFindResource("reportHeaderOutputSignalisedSite") as string, siteTypeStr, signalControlTypeStr, Outputset.CurrentOutputSequence.Cycle_time.ToString(numberformat));

            // The option text is appended with no separator, so any line break must come from its
            // own format resource.
            str += getCycleTimeOptionStr();

            // One variable phase anywhere in the current sequence is enough to add the
            // variable-sequence analysis line.
            if (Outputset.CurrentOutputSequence.Sequence.Phases.Any(p => p.Is_variable))
                str += Environment.NewLine + base.TryFindResource("reportHeaderOutputVariableSequenceAnalysis")?.ToString();

            return str;
        }


        /// <summary>
        /// The signal-control cycle time option string
        /// </summary>
        protected virtual string getCycleTimeOptionStr()
        {
            string result;

            if (Site == null)
                return string.Empty;

            if (Site.Outputset_Mostrecent == null)
                return string.Empty;

            // Any nonzero minimum flag overrides the stored option and reports "Minimum Cycle
            // Time" without looking at Cycle_time_option.
            if (Outputset.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                result = string.Format(base.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "Minimum Cycle Time");
                return result;
            }

            int timingOption = Outputset.CurrentOutputSequence.Cycle_time_option;
            // The stored integer is cast without validation, so values outside the named cases
            // reach the default branch and give an empty string.
            SI.Resources.enumSICycleTimeOptions selectedCycleTimeOption = (SI.Resources.enumSICycleTimeOptions)timingOption;

            switch (selectedCycleTimeOption)
            {
                case SI.Resources.enumSICycleTimeOptions.UserChosen:
                case SI.Resources.enumSICycleTimeOptions.MinGMRCT:
                case SI.Resources.enumSICycleTimeOptions.Practical:
                    // The option label key uses the raw integer, so option 2 reads
                    // "dialogtextSequenceDataCycleTimeOption_2", prefixed with "Site ".
                    result = string.Format(base.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, 
                                                                    "Site " + base.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + timingOption)?.ToString());
                    break;
                case SI.Resources.enumSICycleTimeOptions.SiteOptimum:
                case SI.Resources.enumSICycleTimeOptions.ApproachOptimum:
                    // Optimum options use a second format argument, the objective label keyed by
                    // the site's performance measure value.
                    result = string.Format(base.TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                                                    "Site " + base.TryFindResource("dialogtextSequenceDataCycleTimeOption_" + timingOption)?.ToString(),
                                                                              base.TryFindResource("reportOptimumCycleTimeObjective_" + Site.ModelSetting.Performance_measure));
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            // Only ApproachOptimum appends the maximum green setting line. Every other option
            // returns the text built so far.
            if (selectedCycleTimeOption != SI.Resources.enumSICycleTimeOptions.ApproachOptimum)
                return result;

            string maxGreenPercentMaxStr = "NULL";
            // One decimal place is used, so a value of 30 prints as "30.0".
            maxGreenPercentMaxStr = Outputset.CurrentOutputSequence.Max_green_percent.ToString("F1");
            result += Environment.NewLine + string.Format(base.TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, maxGreenPercentMaxStr);

            return result;
        }


        /// <summary>
        /// Method to return a string of information relating to analysis (flow scale analysis, design life analysis
        /// or sensitivity analysis)
        /// </summary>
        protected virtual string getAnalysisMessage()
        {
            // These placeholders stay "NULL" when the matching analysis output object is absent,
            // so the message then shows "NULL" instead of a value.
            string flowscaleMax = "NULL", designLifeYear = "NULL", analysisParameterScale = "NULL";

            if (Site == null)
                return string.Empty;

            if (Site.Outputset_Mostrecent == null)
                return string.Empty;

            // The option comes from the site's current analysis data, not from the outputset, so
            // it can differ from the method that produced the output.
            var option = (SI.Resources.enumSIAnalysisOptions)Site.AnalysisData.Analysis_option;

            switch (option)
            {
                case SI.Resources.enumSIAnalysisOptions.FlowScale:
                    if (Outputset.OutputAnalysisFlowScale != null)
                        analysisParameterScale = Outputset.OutputAnalysisFlowScale.Largest_movement_flow_scale.ToString("F1");
                    break;

                case SI.Resources.enumSIAnalysisOptions.TimetoFailure:

                    if (Outputset.OutputAnalysisDesignLife != null)
                        designLifeYear = Outputset.OutputAnalysisDesignLife.Selected_future_year.ToString("F0");
                    break;

                case SI.Resources.enumSIAnalysisOptions.Sensitivity:

                    if (Outputset.OutputAnalysisSensitivity != null)
                        flowscaleMax = Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1");
                    break;
            }

            // When the site's option matches the outputset's Analysis_method, the message names
            // the target objective. Otherwise the constant-factor form shows only the value.
            if (option == SI.Resources.enumSIAnalysisOptions.FlowScale)
            {
                if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    return string.Format(base.TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, base.TryFindResource(string.Format("reportFlowScaleAnalysisObjective_{0}", Site.AnalysisData.Flowscale.Target)), analysisParameterScale);
                return string.Format(base.TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, analysisParameterScale);
            }
            // Same two forms for design life: the objective is keyed by DesignLife.Target,
            // otherwise the constant-year format is used.
            if (option == SI.Resources.enumSIAnalysisOptions.TimetoFailure)
            {
                if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    return string.Format(base.TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, base.TryFindResource(string.Format("reportDesignLifeAnalysisObjective_{0}", Site.AnalysisData.DesignLife.Target)), designLifeYear);
                return string.Format(base.TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, designLifeYear);
            }
            if (option == SI.Resources.enumSIAnalysisOptions.Sensitivity)
            {
                // Both sensitivity forms include the selected group's parameter name. They differ
                // only in the format resource.
                if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    return string.Format(base.TryFindResource("reportSensitivityAnalysisMsgFormat") as string, Site.AnalysisData.SelectedSensitivityGroup.ParameterName, flowscaleMax);
                return string.Format(base.TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, Site.AnalysisData.SelectedSensitivityGroup.ParameterName, flowscaleMax);
            }

            // Analysis options other than the three handled above produce no message.
            return string.Empty;
        }


        /// <summary>
        /// The handler is removed from the previous site, taken from args.OldValue, before base
        /// handling, and attached to the current Site afterwards. Each site change therefore moves
        /// the single subscription instead of leaving the old site able to call this tab.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is Site site)
            {
                site.OutputsetChanged -= Site_OutputsetChanged;
            }

            base.SitePropertyChanged(args);

            if (Site != null)
            {
                Site.OutputsetChanged += Site_OutputsetChanged;
            }
        }


        /// <summary>
        /// This is an empty hook that subclasses override to react when the current site's
        /// outputset changes.
        /// </summary>
        protected virtual void Site_OutputsetChanged(object sender, System.EventArgs e) { }
    }
}
