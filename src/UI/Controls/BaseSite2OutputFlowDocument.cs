/*
 * Binds up to two output sets to a flow document and builds report header text from the first.
 * Each output set is a dependency property. When a site is attached and no output set has been
 * given, the site's most recent output set is adopted, and a flag records that it came from the
 * site. While that flag is set, later OutputsetChanged events from the site keep replacing the
 * output set. Setting an output set directly clears the flag, fills in a missing site from the
 * output set, and asks for document content on the dispatcher thread. The protected string
 * builders read Site and Outputset together and take all wording from resources.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Each Site/Site2 pair keeps its own output set and its own follow-the-site flag, and neither
    /// pair's handlers read or write the other pair's state.
    /// </summary>
    public class BaseSite2OutputFlowDocument : BaseSite2FlowDocument
    {
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public static DependencyProperty OutputsetProperty = DependencyProperty.Register(
           "Outputset", typeof(Outputset), typeof(BaseSite2OutputFlowDocument),
           new PropertyMetadata(new PropertyChangedCallback(
               (s, e) =>
               {
                   ((BaseSite2OutputFlowDocument)s).OnOutputsetChanged(e);
               }
           ))
        );
        [System.ComponentModel.DesignerSerializationVisibility( System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public Outputset? Outputset
        {
            get { return (Outputset?)GetValue(OutputsetProperty); }
            set { SetValue(OutputsetProperty, value); }
        }


        /// <summary>
        /// Same pattern as OutputsetProperty for the second site; changes go to
        /// OnOutputset2Changed.
        /// </summary>
        public static DependencyProperty Outputset2Property = DependencyProperty.Register(
      "Outputset2", typeof(Outputset), typeof(BaseSite2OutputFlowDocument),
      new PropertyMetadata(new PropertyChangedCallback(
          (s, e) =>
          {
              ((BaseSite2OutputFlowDocument)s).OnOutputset2Changed(e);
          }
      ))
   );

        public Outputset? Outputset2
        {
            get { return (Outputset?)GetValue(Outputset2Property); }
            set { SetValue(Outputset2Property, value); }
        }



        /// <summary>
        /// True only while Outputset holds a value copied from Site rather than set from outside;
        /// it decides whether Site_OutputsetChanged may overwrite Outputset.
        /// </summary>
        private bool outputsetFromSite = false;
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooking the old site first stops a site that is no longer attached from pushing
            // its output sets into this document.
            if (args.OldValue != null) ((Site)args.OldValue).OutputsetChanged -= Site_OutputsetChanged;
            if (Site != null)
            {
                if (Outputset == null)
                {
                    Outputset = Site.Outputset_Mostrecent;
                    // The flag is set after the assignment because the assignment runs
                    // OnOutputsetChanged, which clears it; in the other order the document would
                    // stop following the site.
                    outputsetFromSite = true;
                }
            }
            // Subscribing happens whether or not an output set was adopted; the handler itself
            // checks the flag.
            if (Site != null) Site.OutputsetChanged += new EventHandler(Site_OutputsetChanged);
        }

        private bool outputsetFromSite2 = false;
        protected override void Site2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old Site2 value is cast to Site, the same type as the first site, and unhooked
            // from the Site2 handler.
            if (args.OldValue != null) ((Site)args.OldValue).OutputsetChanged -= Site2_Outputset2Changed;

            if (Site2 != null)
            {
                if (Outputset2 == null)
                {
                    Outputset2 = Site2.Outputset_Mostrecent;
                    // As for the first site, the flag must follow the assignment, which clears it
                    // through OnOutputset2Changed.
                    outputsetFromSite2 = true;
                }
            }
            if (Site2 != null) Site2.OutputsetChanged += new EventHandler(Site2_Outputset2Changed);
        }

        #region "Site Event Handlers"

        // Catch cases where site outputset_mostrecent may change.
        private void Site_OutputsetChanged(object? sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the update on the document's thread and waits for it, so
                // the dependency property is set from that thread whatever thread raised the
                // event; any exception is swallowed and the previous output set stays.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      // Re-setting the flag after the assignment undoes the clear done by
                      // OnOutputsetChanged, so the next site event is followed too. If Outputset
                      // was set directly, the flag is false and the event changes nothing.
                      if (Site != null && outputsetFromSite) { Outputset = Site.Outputset_Mostrecent; outputsetFromSite = true; }
                  }));
            }
            catch
            {

            }
        }
        private void Site2_Outputset2Changed(object? sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      // Same rule as the first site: only an output set that came from Site2 is
                      // replaced.
                      if (Site2 != null && outputsetFromSite2)
                      {
                          Outputset2 = Site2.Outputset_Mostrecent;
                          outputsetFromSite2 = true;
                      }
                  }));
            }
            catch
            {
            }
        }

        #endregion

        private void OnOutputsetChanged(DependencyPropertyChangedEventArgs e)
        {
            // Any assignment counts as leaving the site's feed, so the flag is cleared here, and
            // callers copying from the site set it back afterwards. A null value clears the flag
            // without rebuilding content.
            outputsetFromSite = false;
            if (Outputset != null)
            {
                // A site is taken from the output set only when none is attached, so an explicit
                // Site is never overridden.
                if (Site == null) Site = Outputset.Site;
                CreateDocumentContent_Thread();
            }
        }

        private void OnOutputset2Changed(DependencyPropertyChangedEventArgs e)
        {
            outputsetFromSite2 = false;
            if (Outputset2 != null)
            {
                // Same rule for Site2: it is filled from Outputset2 only when empty.
                if (Site2 == null) Site2 = Outputset2.Site;
                CreateDocumentContent2_Thread();
            }
        }

        private void CreateDocumentContent_Thread()
        {
            try
            {
                // Invoke runs the rebuild synchronously on the dispatcher thread. The null check
                // inside covers Outputset having been cleared before the delegate runs, and
                // exceptions from content building are swallowed.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      if (Outputset != null) CreateDocumentContent();
                  }));
            }
            catch
            {

            }
        }

        private void CreateDocumentContent2_Thread()
        {
            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      // The second output set triggers the same CreateDocumentContent as the
                      // first; there is no separate builder for it.
                      if (Outputset2 != null) CreateDocumentContent();
                  }));
            }
            catch
            {
            }
        }


        /// <summary>
        /// Empty at this level, so both content paths produce nothing unless a derived class
        /// overrides it.
        /// </summary>
        protected override void CreateDocumentContent()
        {
        }


        protected override string getHeaderSiteTypeStr()
        {
            // Empty text is returned when Site or Outputset is null.
            string headerSiteTypeStr = "";

            if (Site != null && Outputset != null)
            {
                // The site type name is keyed by the enum's integer value, e.g. a Sitetype of 3
                // looks up enumIntersectionType_3; a missing key gives null, which String.Format
                // renders as empty text.
                string siteTypeStr = TryFindResource("enumIntersectionType_" + ((int)Site.Sitetype).ToString()) as string;

                if (Site.IsSignals)
                {
                    string signalControlStr;
                    // Actuated analysis takes precedence over units; otherwise US units choose the
                    // pretimed wording and any other units the fixed-time wording.
                    if (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated)
                    {
                        signalControlStr = TryFindResource("enumTextSignalControlType_1") as string;
                    }
                    else if (Site.Units == (int)enumUnits.US)
                    {
                        signalControlStr = TryFindResource("reportHeaderSignalControlPretimed") as string;
                    }
                    else
                    {
                        signalControlStr = TryFindResource("reportHeaderSignalControlFixedTime") as string;
                    }

                    // The format receives the site type, the control type and the cycle time of
                    // the bound output set's current sequence, in that order; the cycle-time
                    // option text follows on the same line.
                    headerSiteTypeStr = String.Format(((String)TryFindResource("reportHeaderOutputSignalisedSite")),
                        siteTypeStr, signalControlStr, Outputset.CurrentOutputSequence.Cycle_time);
                    headerSiteTypeStr += getCycleTimeOptionStr();

                    // This check reads the site's most recent output set, not the bound Outputset;
                    // a single variable phase is enough to add the variable-sequence line.
                    if (Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.Any(p => p.Is_variable))
                    {
                        headerSiteTypeStr = headerSiteTypeStr + Environment.NewLine + ((String)TryFindResource("reportHeaderOutputVariableSequenceAnalysis"));
                    }
                }
                else
                {
                    // Unsignalised sites get only the type name, with no cycle time or option
                    // text.
                    headerSiteTypeStr = siteTypeStr;
                }
            }

            return headerSiteTypeStr;
        }


        /// <summary>
        /// Called from getHeaderSiteTypeStr; returns empty text when Site or Outputset is null.
        /// </summary>
        protected virtual string getCycleTimeOptionStr()
        {
            string cycleTimeOptionStr = "";

            int cycleTimeOption;
            enumSICycleTimeOptions cycleTimeOptionType;

            if (Site != null && Outputset != null)
            {
                // The option comes from the bound output set's current sequence, not from the
                // site.
                cycleTimeOption = Outputset.CurrentOutputSequence.Cycle_time_option;
                cycleTimeOptionType = ((enumSICycleTimeOptions)cycleTimeOption);

                // The option name is looked up by the option's integer value. Each of the five
                // options produces text; any other value returns an empty string.
                string optionName = TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption.ToString())?.ToString();

                switch (cycleTimeOptionType)
                {
                    case enumSICycleTimeOptions.US_HCM_2010:
                    case enumSICycleTimeOptions.US_HCM_Queue_Storage:
                    case enumSICycleTimeOptions.Australian_Guide_to_Traffic_Management:
                        // For these three options the text names the option only, prefixed with
                        // Site; if the name resource is missing, optionName is null and the
                        // argument is just the prefix.
                        cycleTimeOptionStr = String.Format(((String)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr")),
                            "Site " + optionName);
                        break;

                    case enumSICycleTimeOptions.Optimum:
                    case enumSICycleTimeOptions.Optimum_with_Split_Constraints:

                        // The objective wording is keyed by the site's performance measure
                        // setting, read from the site rather than the output set.
                        string objective = TryFindResource("reportOptimumCycleTimeObjective_" + Site.ModelSetting.Performance_measure.ToString())?.ToString();

                        cycleTimeOptionStr = String.Format(((String)TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr")),
                            "Site " + optionName, objective);

                        if (cycleTimeOptionType == enumSICycleTimeOptions.Optimum_with_Split_Constraints)
                        {
                            String strMaxGreenSpaceSetting = "NULL";
                            // F1 keeps one decimal, so a Max_green_percent of 42.37 is shown as
                            // 42.4, placed on a new line after the optimum text.
                            float MaxGreenSpaceSetting = Outputset.CurrentOutputSequence.Max_green_percent;
                            strMaxGreenSpaceSetting = MaxGreenSpaceSetting.ToString("F1");

                            cycleTimeOptionStr = cycleTimeOptionStr
                                + Environment.NewLine + String.Format(((String)TryFindResource("reportHeaderOutputOptMaxGreenSettings")), strMaxGreenSpaceSetting);
                        }
                        break;

                    default:
                        break;
                }
            }

            return cycleTimeOptionStr;
        }

        /// <summary>
        /// Builds the sentence describing the site's analysis option and its chosen value from
        /// Site.AnalysisData and the matching output analysis in Outputset.
        /// </summary>
        protected virtual string getAnalysisMessage()
        {
            string analysisMessage = "";
            // NULL is the literal text shown when the matching output analysis is missing; it is
            // replaced only when that analysis exists.
            string analysisParameter = "NULL";
            string designLifeStr = "NULL";

            enumSIAnalysisOptions AnalysisOption;

            if (Site != null && Outputset != null)
            {
                // The case is chosen by the site's current analysis option; any other option
                // leaves the message empty.
                AnalysisOption = (enumSIAnalysisOptions)Site.AnalysisData.Analysis_option;

                switch (AnalysisOption)
                {
                    case enumSIAnalysisOptions.FlowScaleAnalysis:

                        if (Outputset.OutputAnalysisFlowScale != null)
                        {
                            analysisParameter = Outputset.OutputAnalysisFlowScale.Largest_movement_flow_scale.ToString("F1");
                        }

                        // When the site's option equals the method the output set was produced
                        // with, the message names the target objective from resources; otherwise a
                        // format taking only the value is used. Example: a largest movement flow
                        // scale of 1.234 is shown as 1.2.
                        if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportFlowScaleAnalysisMsgFormat")),
                            ((String)TryFindResource("reportFlowScaleAnalysisObjective_" + Site.AnalysisData.Flowscale.Target)),
                                            analysisParameter);
                        }
                        else
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat")),
                                            analysisParameter);
                        }

                        break;

                    case enumSIAnalysisOptions.DesignLifeAnalysis:

                        if (Outputset.OutputAnalysisDesignLife != null)
                        {
                            // F0 rounds to a whole number, e.g. 12.7 gives 13.
                            designLifeStr = Outputset.OutputAnalysisDesignLife.Selected_future_year.ToString("F0");
                        }

                        if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportDesignLifeAnalysisMsgFormat")),
                                          ((String)TryFindResource(String.Format("reportDesignLifeAnalysisObjective_{0}", Site.AnalysisData.DesignLife.Target))),
                                          designLifeStr);
                        }
                        else
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat")),
                                            designLifeStr);
                        }

                        break;

                    case enumSIAnalysisOptions.SensitivityAnalysis:

                        if (Outputset.OutputAnalysisSensitivity != null)
                        {
                            analysisParameter = Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1");
                        }

                        // Both branches show the selected sensitivity group's parameter name; only
                        // the format differs, by whether the output came from this analysis
                        // method.
                        if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportSensitivityAnalysisMsgFormat")),
                                            Site.AnalysisData.SelectedSensitivityGroup.ParameterName,
                                            analysisParameter);
                        }
                        else
                        {
                            analysisMessage = String.Format(((String)TryFindResource("reportSensitivityAnalysisConstFactMsgFormat")),
                                            Site.AnalysisData.SelectedSensitivityGroup.ParameterName,
                                            analysisParameter);
                        }

                        break;

                    default:
                        break;
                }

            }

            return analysisMessage;
        }


        protected virtual string getAnalysisStatusMessage()
        {
            // Returns empty text unless the analysis matching the site's option exists and has a
            // positive status.
            string analysisStatusMessage = "";

            enumSIAnalysisOptions AnalysisOption;

            if (Site != null && Outputset != null)
            {
                AnalysisOption = (enumSIAnalysisOptions)Site.AnalysisData.Analysis_option;

                switch (AnalysisOption)
                {
                    case enumSIAnalysisOptions.FlowScaleAnalysis:
                        if (Outputset.OutputAnalysisFlowScale != null && Outputset.OutputAnalysisFlowScale.Analysis_status > 0)
                        {
                            // The status number selects the description, e.g. status 2 looks up
                            // reportFlowScaleAnalysisDescrip_2; a missing key makes the cast yield
                            // null, which is then returned.
                            analysisStatusMessage = ((String)TryFindResource(String.Format("reportFlowScaleAnalysisDescrip_{0}", Outputset.OutputAnalysisFlowScale.Analysis_status)));
                        }

                        break;

                    case enumSIAnalysisOptions.DesignLifeAnalysis:
                        if (Outputset.OutputAnalysisDesignLife != null && Outputset.OutputAnalysisDesignLife.Analysis_status > 0)
                        {
                            analysisStatusMessage = ((String)TryFindResource(String.Format("reportDesignLifeAnalysisDescrip_{0}", Outputset.OutputAnalysisDesignLife.Analysis_status)));
                        }

                        break;

                    case enumSIAnalysisOptions.SensitivityAnalysis:
                        if (Outputset.OutputAnalysisSensitivity != null && Outputset.OutputAnalysisSensitivity.Analysis_status > 0)
                        {
                            analysisStatusMessage = ((string)TryFindResource(String.Format("reportSensitivityAnalysisDescrip_{0}", Outputset.OutputAnalysisSensitivity.Analysis_status)));
                        }

                        break;

                    default:
                        break;
                }

            }

            return analysisStatusMessage;
        }
    }
}
