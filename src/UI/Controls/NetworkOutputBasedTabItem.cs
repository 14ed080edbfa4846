/*
 * Builds the report header for a WPF tab from a network's output, or from an assign scheme's
 * output when a scheme is set, and rebuilds the report when that output changes. When the Network
 * or AssignScheme dependency property changes, the tab moves its subscription to the new object's
 * output-changed event. Those event handlers hop onto the dispatcher and call PopulateReport,
 * which derived tabs fill in. AddTitleAndType composes header lines into a FlowDocument paragraph
 * using three helpers: cycle time option, CCG summary and analysis message. It then adds a warning
 * when some or all sites lack leg connections.
 */
using System;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls;

public class NetworkOutputBasedTabItem : NetworkBasedTabItem, IOutputBasedTabItem
{
    #region Properties

    /// <summary>
    /// A set AssignScheme takes precedence, so a scheme's output hides the network's own output
    /// even when the network has one.
    /// </summary>
    public NetworkOutput Output => AssignScheme != null ? AssignScheme.NetworkOutput : Network.NetworkOutput;

    #endregion

    #region Events handling

    /// <summary>
    /// Runs after the base handling and moves the NetworkOutputChanged subscription from the old
    /// network to the new one, so only the current network can trigger a refresh. If the new
    /// network already has output, the report is built at once rather than waiting for the next
    /// change event.
    /// </summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.NetworkPropertyChanged(args);

        // Instances of NetworkRouteOutputBasedTabItem skip the subscription wiring and the
        // immediate populate in this method.
        if (this is NetworkRouteOutputBasedTabItem) return;

        if (args.OldValue != null) (args.OldValue as Network).NetworkOutputChanged -= Network_NetworkOutputChanged;

        if (Network != null)
        {
            Network.NetworkOutputChanged += Network_NetworkOutputChanged;

            if (Network.NetworkOutput != null) PopulateReport();
        }
    }

    /// <summary>
    /// The event may be raised from a thread other than the tab's. Dispatcher.Invoke runs the
    /// refresh synchronously on the UI thread, and Network and its output are checked again there
    /// because they may have changed before the callback ran.
    /// </summary>
    protected virtual void Network_NetworkOutputChanged(object sender, EventArgs e)
    {
        try
        {
            // Any exception from the invoke or from PopulateReport is caught here and not passed
            // back to whoever raised the event.
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                if (Network != null)
                    if (Network.NetworkOutput != null) PopulateReport();
            });
        }
        catch
        {
            // ignored
        }
    }

    /// <summary>
    /// Mirrors NetworkPropertyChanged for the assign scheme, moving the OutputAssignSchemeChanged
    /// subscription to the new scheme. It populates at once when that scheme already has network
    /// output.
    /// </summary>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.AssignSchemePropertyChanged(args);

        if (this is NetworkRouteOutputBasedTabItem) return;

        if (args.OldValue != null)
            (args.OldValue as AssignScheme).OutputAssignSchemeChanged -= AssignScheme_NetworkOutputChanged;
        if (AssignScheme != null)
        {
            AssignScheme.OutputAssignSchemeChanged += AssignScheme_NetworkOutputChanged;
            if (AssignScheme.HasNetworkOutput) PopulateReport();
        }
    }

    /// <summary>
    /// The same UI-thread refresh as Network_NetworkOutputChanged, gated on the scheme's
    /// HasNetworkOutput flag instead of a null output.
    /// </summary>
    protected virtual void AssignScheme_NetworkOutputChanged(object sender, EventArgs e)
    {
        try
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, () =>
            {
                if (AssignScheme != null)
                    if (AssignScheme.HasNetworkOutput)
                        PopulateReport();
            });
        }
        catch
        {
            // ignored
        }
    }

    #endregion

    #region Populate

    /// <summary>
    /// Empty here; derived tabs override it to build their report. Both change handlers and both
    /// property-change handlers funnel into it.
    /// </summary>
    protected virtual void PopulateReport()
    {
    }

    #endregion

    #region Common Title

    /// <summary>
    /// The base title goes first. Nothing more is added unless both a network and an output (scheme
    /// or network) are present.
    /// </summary>
    protected override void AddTitleAndType(Paragraph paragraph)
    {
        base.AddTitleAndType(paragraph);

        if (Network == null) return;
        if (Output == null) return;

        string analysisMessage;
        NetworkCCG nwccg;
        NetworkSite nwsite;
        int count;

        // When at least one site appears in the signal-offset list, a network-level cycle time
        // line is written, since a null CCG selects the network branch of getCycleTimeOptionStr.
        // Otherwise the CCG summary is written only for a network with exactly one CCG and no
        // signalised sites outside it.
        if (Network.SortedSignalNetworkSitesForSignalOffsetOutput.Count() >= 1)
        {
            paragraph.Inlines.Add(new Run(getCycleTimeOptionStr(null, AssignScheme)));

            if (Output.Cycle_time_option == (int)enumSICycleTimeOptions.Practical)
            {
                // Picks the first sorted signalised site whose current output sequence flags
                // Critical_in_network as 1. That site's CCG ID and name are reported, or the
                // site's intersection ID and name when it has no CCG.
                nwsite = Network.SortedSignalNetworkSites.Where(s => s.SiteOutputset.CurrentOutputSequence.Critical_in_network == 1).FirstOrDefault();
                if (nwsite != null)
                {
                    nwccg = nwsite.NetworkCCG;
                    paragraph.Inlines.Add(new LineBreak());
                    paragraph.Inlines.Add(new Run(string.Format(
                        TryFindResource("reportHeaderOutputNetworkCycleTimeProgramCalc") as string,
                        nwccg == null ? nwsite.Site.Intersectionid : nwccg.NetworkCCGID,
                        nwccg == null ? nwsite.Name : nwccg.Name)));
                }
            }
        }
        else if (Network.NetworkCCGs.Count == 1 && Network.SortedSignalNetworkSites_NotInCCG.Count() == 0)
        {
            // Called without a scheme, so the option text inside comes from the network's own
            // output and sites, while the cycle time figure comes from Output.
            paragraph.Inlines.Add(new Run(getCCGAnalysisMessage(Network.NetworkCCGs.FirstOrDefault())));
        }

        // No scheme is passed, so the message reflects Network.NetworkOutput even when Output is
        // the scheme's output; an empty result adds no line.
        analysisMessage = getAnalysisMessage();

        if (!string.IsNullOrEmpty(analysisMessage))
        {
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new Run(analysisMessage));
        }

        paragraph.Inlines.Add(new LineBreak());

        if (Output == null || Output.OutputNetworkVehicle == null) return;

        // Counts the sites that have a leg connection. For example, 5 sites with 3 connected gives
        // "some unconnected", 0 connected gives "all unconnected", and 5 connected adds nothing.
        count = Network.NetworkSites.Count(site => site.HasNwLegConnection);

        if (count == 0)
        {
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new Run(TryFindResource("reportNetwork_AllSitesUnconnected") as string));
            paragraph.Inlines.Add(new LineBreak());
        }
        else if (count < Network.NetworkSites.Count)
        {
            paragraph.Inlines.Add(new LineBreak());
            paragraph.Inlines.Add(new Run(TryFindResource("reportNetwork_SomeUnconnectedSites") as string));
            paragraph.Inlines.Add(new LineBreak());
        }
    }

    /// <summary>
    /// With a null CCG, this returns the network cycle time followed by the network option text.
    /// With a CCG, the text depends on the CCG's CoordinatedOption, and any other option value
    /// returns an empty string.
    /// </summary>
    protected virtual string getCycleTimeOptionStr(NetworkCCG NetworkCCG, AssignScheme scheme = null)
    {
        var cycleTimeOptionStr = string.Empty;
        NetworkOutput networkOutput;
        Output_sequence sequence;
        int cycleTimeOption;
        enumSICycleTimeOptions sequenceOption;
        string maxGreenStr;

        // A passed scheme supplies the output whose option is tested; otherwise the network's
        // output is used.
        if (scheme != null)
        {
            networkOutput = scheme.NetworkOutput;
        }
        else
        {
            networkOutput = Network.NetworkOutput;
        }

        if (NetworkCCG == null)
        {
            // The network cycle time figure is taken from the network output whenever it exists,
            // even when a scheme is passed.
            cycleTimeOptionStr = string.Format(
                                     (string)TryFindResource("reportHeaderOutputNetworkCycleTime"),
                                     (Network.NetworkOutput ?? networkOutput).NetworkCycleTime);

            // Practical and Optimum get their own wording. Every other option value falls to the
            // user-set wording in the final else. In the Optimum branch the objective text is
            // looked up by appending the network's Performance_measure to a resource key.
            if (networkOutput.Cycle_time_option == (int)enumSICycleTimeOptions.Practical)
                cycleTimeOptionStr = cycleTimeOptionStr + string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
            else if (networkOutput.Cycle_time_option == (int)enumSICycleTimeOptions.Optimum)
                cycleTimeOptionStr = cycleTimeOptionStr +
                                     string.Format(
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                                         TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
            else
                cycleTimeOptionStr = cycleTimeOptionStr + string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);

            return cycleTimeOptionStr;
        }

        if (NetworkCCG.CoordinatedOption == 2)
        {
            // The option is read from the current output sequence of the CCG's first sorted site.
            // With a scheme, that site's outputset is taken from the scheme, so scheme results
            // show the scheme's sequence.
            if (scheme == null)
                sequence = NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;
            else
                sequence = scheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

            cycleTimeOption = sequence.Cycle_time_option;
            sequenceOption = (enumSICycleTimeOptions)cycleTimeOption;

            // The resource key is built from the numeric option, so each option value needs a
            // matching dialogtextSequenceDataCycleTimeOption_ resource. Values not listed in the
            // switch leave the string empty.
            switch (sequenceOption)
            {
                case enumSICycleTimeOptions.Practical:
                case enumSICycleTimeOptions.User:
                case enumSICycleTimeOptions.CCGTimingData:
                    cycleTimeOptionStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                             "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption));
                    break;
                case enumSICycleTimeOptions.Optimum:
                case enumSICycleTimeOptions.OptimumMaxGreen:
                    cycleTimeOptionStr = string.Format(
                                             TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                             "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption),
                                             TryFindResource("reportOptimumCycleTimeObjective_" + NetworkCCG.Network.Performance_measure));
                    break;
            }

            if (sequenceOption == enumSICycleTimeOptions.OptimumMaxGreen)
            {
                // Formats with one decimal place, for example 40 gives "40.0", and is appended on
                // a new line after the optimum text.
                maxGreenStr = sequence.Max_green_percent.ToString("F1");
                cycleTimeOptionStr = cycleTimeOptionStr + Environment.NewLine +
                                     string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, maxGreenStr);
            }
        }
        else if (NetworkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
        {
            // Builds the same option wording as the network branch from the chosen network output,
            // but without the leading cycle time figure.
            if (networkOutput.Cycle_time_option == (int)enumSICycleTimeOptions.Practical)
                cycleTimeOptionStr = cycleTimeOptionStr + string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
            else if (networkOutput.Cycle_time_option == (int)enumSICycleTimeOptions.Optimum)
                cycleTimeOptionStr = cycleTimeOptionStr +
                                     string.Format(
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                                         TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
            else
                cycleTimeOptionStr = cycleTimeOptionStr + string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                                         TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
        }

        return cycleTimeOptionStr;
    }

    /// <summary>
    /// Returns an empty string when there is no network or output, or when the analysis option is
    /// none of Sensitivity, DesignLife or FlowScale.
    /// </summary>
    protected virtual string getAnalysisMessage(AssignScheme scheme = null)
    {
        string message = string.Empty;

        NetworkOutput networkOutput;
        string performanceStr = "NULL";
        string futurescaleStr = "NULL";
        string flowscaleStr = "NULL";
        float tempFloat;

        if (scheme != null)
        {
            networkOutput = scheme.NetworkOutput;
        }
        else
        {
            networkOutput = Network.NetworkOutput;
        }

        if (Network == null) return message;
        if (networkOutput == null) return message;

        // In each case the header wording depends on whether the network's configured
        // Analysis_option matches the Analysis_method recorded in the output. A match uses the
        // objective wording; otherwise a different resource format is used. For DesignLife and
        // FlowScale that other format takes only the formatted value.
        switch ((enumSIAnalysisOptions)Network.AnalysisData.Analysis_option)
        {
            case enumSIAnalysisOptions.Sensitivity:
                tempFloat = networkOutput.Selected_parameter_scale;
                performanceStr = tempFloat.ToString("F1");
                // Sensitivity shows the selected parameter scale to one decimal place, together
                // with the name of the selected sensitivity group's parameter.
                if (Network.AnalysisData.Analysis_option == networkOutput.Analysis_method)
                    message = string.Format(TryFindResource("reportSensitivityAnalysisMsgFormat") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName, performanceStr);
                else
                    message = string.Format(TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName, performanceStr);
                break;

            case enumSIAnalysisOptions.DesignLife:
                futurescaleStr = networkOutput.Selected_future_year.ToString("F0");
                // The objective resource key is the DesignLife target appended to a fixed prefix.
                // The selected future year is shown with no decimals.
                if (Network.AnalysisData.Analysis_option == networkOutput.Analysis_method)
                    message = string.Format(TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, TryFindResource("reportNetworkDesignLifeAnalysisObjective_" + Network.AnalysisData.DesignLife.Target), futurescaleStr);
                else
                    message = string.Format(TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, futurescaleStr);
                break;

            case enumSIAnalysisOptions.FlowScale:
                // Flow scale uses the largest movement flow scale, for example 1.48 shown as
                // "1.5".
                tempFloat = networkOutput.Largest_movement_flow_scale;
                flowscaleStr = tempFloat.ToString("F1");
                if (Network.AnalysisData.Analysis_option == networkOutput.Analysis_method)
                    message = string.Format(TryFindResource("reportFlowScaleAnalysisMsgFormat") as string,
                                            TryFindResource("reportNetworkFlowScaleAnalysisObjective_" + Network.AnalysisData.Flowscale.Target), flowscaleStr);
                else
                    message = string.Format(TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, flowscaleStr);
                break;

            default:
                break;
        }

        return message;
    }


    /// <summary>
    /// Returns an empty string when either the CCG or Output is missing.
    /// </summary>
    protected virtual string getCCGAnalysisMessage(NetworkCCG NetworkCCG, AssignScheme scheme = null)
    {
        if (NetworkCCG == null || Output == null)
        {
            return string.Empty;
        }
        else
        {
            // The control label is chosen in this order: the Isolated analysis method first, then
            // whether the first sorted site's Units equals Pretimed, then fixed time otherwise.
            // Each label gets a Coord or Iso suffix from IsEffectiveCoordinated. That label and
            // Output's cycle time fill the CCG format, followed by the CCG option text and a line
            // with the CCG ID and name.
            return string.Format(
                TryFindResource("reportHeaderOutputCCGCycleTime") as string,
                NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Isolated
                    ? NetworkCCG.IsEffectiveCoordinated
                        ? (TryFindResource("enumTextSignalControlType_1") as string) +
                          TryFindResource("reportHeaderOutputSignalisedSite_Coord")
                        : (TryFindResource("enumTextSignalControlType_1") as string) +
                          TryFindResource("reportHeaderOutputSignalisedSite_Iso")
                    : NetworkCCG.SortedNetworkSites.First().Site.Units == (int)enumSISignalControlType.Pretimed
                        ? NetworkCCG.IsEffectiveCoordinated
                            ? (TryFindResource("reportHeaderSignalControlPretimed") as string) +
                              TryFindResource("reportHeaderOutputSignalisedSite_Coord")
                            : (TryFindResource("reportHeaderSignalControlPretimed") as string) +
                              TryFindResource("reportHeaderOutputSignalisedSite_Iso")
                        : NetworkCCG.IsEffectiveCoordinated
                            ? (TryFindResource("reportHeaderSignalControlFixedTime") as string) +
                              TryFindResource("reportHeaderOutputSignalisedSite_Coord")
                            : (TryFindResource("reportHeaderSignalControlFixedTime") as string) +
                              TryFindResource("reportHeaderOutputSignalisedSite_Iso"),
                Output.NetworkCycleTime)
                   + getCycleTimeOptionStr(NetworkCCG, scheme) + Environment.NewLine
                   + string.Format(TryFindResource("reportHeaderSiteNetworkCCG") as string, NetworkCCG.NetworkCCGID, NetworkCCG.Name);
        }
    }

    #endregion
}
