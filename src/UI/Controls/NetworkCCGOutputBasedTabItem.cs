using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using AlroVex.SI.Data;             // For classes created to support a GUI

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Class defining the properties and methods of a control hosting GUI content which is dependent on input and output data (e.g. graphs)
    /// </summary>
    public abstract class NetworkCCGOutputBasedTabItem : NetworkCCGBasedTabItem
    {
        // Declares a custom dependency property so this class can be bound to, and notified by, an object of type NetworkOutput
        // This allows objects of this class and type to be updated whenever an object containing output data is updated
        #region -- Output bound dependency property ------------

        /// <summary>
        /// Static property to provide a common reference that can allow the 'NetworkOutput' property to be the target of data binding and receive change notifications.
        /// </summary>
        /// <remarks>
        /// Every DependencyProperty must have a corresponding static registry in your custom DependencyObject.
        /// Call the Register method to establish the backing store for your DependencyProperty by declaring a DependencyProperty field of the static type,
        ///  this extends the property system.
        /// Register does not create a CLR ‘wrapper’. The callers must use GetValue and SetValue.
        /// </remarks>
        public static DependencyProperty NetworkOutputProperty = DependencyProperty.Register("NetworkOutput",
            // Specifies the type of property that is being created
            typeof(NetworkOutput),
            // Specifies the owner of the dependency property
            typeof(NetworkCCGOutputBasedTabItem),
            // For changes to be processed, specify an event handler that will be called when the dependent value changes
            // In this case it will execute a method that performs various actions if the value of this property changes
            new PropertyMetadata((s, e) =>
            {
                // Call the overridedable method
                ((NetworkCCGOutputBasedTabItem)s).OnNetworkOutputChanged(e);
            })); // No validation callback defined
        #endregion

        #region -- Network changes ----
        /// <summary>
        /// Binds the 'NetworkOutput' property to the output of the network whenever the network changes.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base handler runs first so that Network is current before it is tested. The
            // binding path goes through this control's own Network property, so NetworkOutput
            // follows later output replacements on the same network.
            base.NetworkPropertyChanged(e);

            // Bind to the network's output if a network is present, otherwise remove the binding
            if (Network != null)
                BindingOperations.SetBinding(this, NetworkOutputProperty, new Binding("Network.NetworkOutput") { Source = this });
            else
                BindingOperations.ClearBinding(this, NetworkOutputProperty);
        }
        #endregion

        #region -- Network Output property definition and method overrideable for changes ----
        // This property contains an output containing calculated results from the analysis of the network/model and site(s)
        // This is the main tool for getting analysis output across to GUI-based controls / UI elements
        /// <summary>
        /// Network output object containing input and output data.
        /// </summary>
        public NetworkOutput NetworkOutput
        {
            // Retrieve the property from the dependency property system
            get { return (NetworkOutput)GetValue(NetworkOutputProperty); }
            // Set the property within the dependency property system - call the static property defined above
            set { SetValue(NetworkOutputProperty, value); }
        }

        /// <summary>
        /// Method that performs various actions if the value of the 'NetworkOutput' property of this object changes.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected virtual void OnNetworkOutputChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        #endregion

        #region Add CCG-related descriptive text
        /// <summary>
        /// Adds a descriptive paragraph about the CCG.
        /// </summary>
        /// <param name="ccgDetailsParagraph"></param>
        protected virtual void AddCCGDetails(Paragraph ccgDetailsParagraph)
        {
            // Clear paragraph of generic text
            ccgDetailsParagraph.Inlines.Clear();

            // Check for valid network and, if present, add analysis details
            if (NetworkCCG != null)
                ccgDetailsParagraph.Inlines.Add(new Run(getCCGAnalysisMessage()));
        }

        /// <summary>
        /// Returns strings describing the CCG analysis options.
        /// </summary>
        /// <returns></returns>
        protected virtual string getCCGAnalysisMessage()
        {
            // This is returned unchanged when the CCG or its output is missing, so callers get ""
            // rather than null.
            string ccgAnalysisMessage = string.Empty;

            // Describe the analysis only if both the CCG and its output are present
            if (NetworkCCG != null && NetworkOutput != null)
            {
                // The control-type text depends on the analysis method first: ISOLATED always uses
                // the type 1 label, and otherwise only the first sorted site's Units picks
                // pretimed or fixed time. Each label is followed by the coordinated or isolated
                // suffix from IsEffectiveCoordinated. The cycle-time option text is appended after
                // the format, so it sits outside the resource template.
                return string.Format(TryFindResource("reportHeaderOutputCCGCycleTime") as string,

                    // String describing node's cycle time determination method and coordination status
                    NetworkCCG.Signal_analysis_method == SI.Resources.enumSISignalAnalysisMethods.ISOLATED ?
                        NetworkCCG.IsEffectiveCoordinated ?
                        (TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() :
                        (TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString()
                    : NetworkCCG.SortedNetworkSites.First().Site.Units == (int)SI.Resources.enumSISignalUnitsType.PRETIMED ?
                        NetworkCCG.IsEffectiveCoordinated ?
                            (TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() :
                            (TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString()
                        :
                        NetworkCCG.IsEffectiveCoordinated ?
                            (TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() :
                            (TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString(),
                    // Cycle time (s) used to assign to all traffic controlled nodes
                    NetworkOutput.NetworkCycleTime) + getCycleTimeOptionStr();
            }

            // This is reached only when the CCG or its output is absent.
            return ccgAnalysisMessage;
        }

        /// <summary>
        /// Returns a string describing how the CCG cycle time was determined.
        /// </summary>
        /// <returns></returns>
        protected virtual string getCycleTimeOptionStr()
        {
            string htmlStr = default;
            // This is replaced before any use, because the early return comes before the output
            // sequence is read.
            var outputSequence = default(Output_sequence);

            // This keeps 0 outside the CoordinatedOption 2 branch, and the option 4 check after
            // the switch uses it only inside that branch.
            int cycle_time_option = 0;

            // Both the CCG and the output must be present, since the text mixes CCG settings with
            // output values. If either is missing, an empty suffix is returned so the caller's
            // concatenation still works.
            if (NetworkCCG == null || NetworkOutput == null)
                return string.Empty;

            // Starting from an empty string rather than null means a CoordinatedOption other than
            // 1 or 2 returns "". The same holds for an unmatched NetworkOutput option.
            htmlStr = string.Empty;

            // Get output sequence
            var outputSet = NetworkCCG.SortedNetworkSites.First().SiteOutputset;
            // Only the first sorted site's current output sequence is read, and First() throws if
            // SortedNetworkSites is empty. The minimum-cycle flag and the sequence option below
            // both come from this one site.
            outputSequence = outputSet.CurrentOutputSequence;

            // Determine cycletime either based on min value of sequence, or on the CCG coordination option
            if (outputSequence.Cycle_time_minimum_flag != 0)
            {
                // A non-zero minimum-cycle flag takes priority over the coordination option, so
                // the CoordinatedOption branches are not reached.
                htmlStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                    TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
            }
            else if (NetworkCCG.CoordinatedOption == 2)
            {
                // When CoordinatedOption is 2, the sequence's own Cycle_time_option picks the
                // wording. The value is kept in a variable because the maximum-green line after
                // the switch tests it again.
                cycle_time_option = outputSequence.Cycle_time_option;

                switch (cycle_time_option)
                {
                    // Options 0, 2 and 3 share the plain template, which names only the option.
                    // The resource key is built from the number, so option 3 reads
                    // "dialogtextSequenceDataCycleTimeOption_3".
                    case 0:
                    case 2:
                    case 3:
                        htmlStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                            "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycle_time_option)?.ToString());
                        break;

                    // Options 1 and 4 are optimised cycle times. Their template takes a second
                    // argument, the objective text looked up from Network.Performance_measure. Any
                    // other option value matches no case and leaves htmlStr empty.
                    case 1:
                    case 4:
                        // The maximum-green line for option 4 is appended after the switch, on a
                        // new line.
                        htmlStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                            "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycle_time_option)?.ToString(),
                            TryFindResource("reportOptimumCycleTimeObjective_" + NetworkCCG.Network.Performance_measure));
                        break;
                }

                // Add the maximum green settings used for the optimisation
                if (cycle_time_option == 4)
                    htmlStr = string.Concat(htmlStr, Environment.NewLine,
                        string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, outputSequence.Max_green_percent.ToString("F1")));
            }
            else if (NetworkCCG.CoordinatedOption == 1)
            {
                // If network cycle time controlled by CCG then could be user selected or min/max
                if (NetworkOutput.Cycle_time_option == 0)
                {
                    // The += works like = here, because htmlStr is still empty when the
                    // CoordinatedOption 1 branch is reached.
                    htmlStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                        TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                }
                else if (NetworkOutput.Cycle_time_option == 1)
                {
                    // No "CCG " prefix is added here because the cycle time comes from the network
                    // rather than the CCG. The objective is read through Network rather than
                    // NetworkCCG.Network.
                    htmlStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string,
                        TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"),
                        TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
                }
                else if (NetworkOutput.Cycle_time_option == 2)
                {
                    // Under network control with option 2, a site sequence on option 3 is still
                    // reported as a CCG option. Every other sequence option is reported as the
                    // network's user cycle time.
                    if (outputSequence.Cycle_time_option == 3)
                    {
                        htmlStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                            "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + outputSequence.Cycle_time_option)?.ToString());
                    }
                    else
                    {
                        htmlStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string,
                            TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                    }
                }
            }

            // The result is "" when no option matched, or is formatted text that may span two
            // lines when option 4 adds the maximum-green line.
            return htmlStr;
        }
        #endregion
    }
}
