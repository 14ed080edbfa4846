/*
 * Builds the header and footer blocks of a network output report and keeps the NetworkOutput
 * dependency property in step with either the assigned scheme or the network itself. Changing
 * Network or AssignScheme moves the output and layout event subscriptions to the new source and
 * re-reads its NetworkOutput. Each NetworkOutput change recomputes currentOutputSequence from the
 * first sorted site, and the cycle time option text later reads that field. Output events are
 * marshalled onto the application dispatcher. Layout events, Route changes and RefreshCCGReport
 * rebuild content only when the runtime type derives directly from this class.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    public abstract class BaseNetworkCCGOutputFlowDocument : BaseNetworkCCGFlowDocument
    {
        #region Private Fields
        /// <summary>
        /// Set only in NetworkOutputPropertyChanged: null when NetworkCCG or NetworkOutput is null,
        /// otherwise the first sorted site's current sequence, taken from the scheme's outputset
        /// when a scheme is assigned.
        /// </summary>
        protected Output_sequence currentOutputSequence;
        #endregion

        #region Constructors
        public BaseNetworkCCGOutputFlowDocument()
        {
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// The callback casts the sender and forwards to the virtual NetworkOutputPropertyChanged,
        /// so subclasses can take over the reaction. WPF calls it only when the effective value
        /// actually changes.
        /// </summary>
        public static DependencyProperty NetworkOutputProperty = DependencyProperty.Register("NetworkOutput", typeof(NetworkOutput), typeof(BaseNetworkCCGOutputFlowDocument), new PropertyMetadata((s, e) => { ((BaseNetworkCCGOutputFlowDocument)s).NetworkOutputPropertyChanged(e); }));

        #region Network changed
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base runs first, so the new Network value is already in place when the
            // subscriptions below are attached.
            base.NetworkPropertyChanged(e);

            if (e.OldValue is Network oldNetwork)
            {
                // Detaching from the old network stops it from still pushing output or layout
                // updates into this document after it has been replaced.
                oldNetwork.NetworkOutputChanged -= Network_NetworkOutputChanged;
                oldNetwork.NetworkLayoutChanged -= Network_NetworkLayoutChanged;
            }

            if (Network != null)
            {
                Network.NetworkOutputChanged += Network_NetworkOutputChanged;
                Network.NetworkLayoutChanged += Network_NetworkLayoutChanged;
                // Reading the output straight away builds the report for the new network without
                // waiting for its next change event.
                NetworkOutput = Network.NetworkOutput;
            }
        }
        /// <summary>
        /// Shared by the network's and the scheme's output events, so one handler serves whichever
        /// source is currently attached.
        /// </summary>
        private void Network_NetworkOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke blocks the raising thread until the delegate has run on the UI thread,
                // where the dependency property has to be set. An exception thrown inside the
                // delegate comes back through Invoke and is swallowed by the catch below.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Network is tested inside the delegate because it may have been cleared
                    // before the dispatcher runs it. When a scheme is assigned, its output wins
                    // over the network's.
                    if (Network != null)
                        NetworkOutput = AssignScheme != null ? AssignScheme.NetworkOutput : Network.NetworkOutput;
                }));
            }
            catch
            {
                // Processing the event here is not important,
                // If for some reason this fails as result of the event,
                // Just don't update.
            }
        }
        /// <summary>
        /// The type test lets only direct subclasses rebuild here. For example, class A deriving
        /// from this class passes, but class B deriving from A does not, because B's BaseType is A.
        /// </summary>
        protected virtual void Network_NetworkLayoutChanged(object sender, EventArgs e)
        {
            if (this.GetType().BaseType == typeof(BaseNetworkCCGOutputFlowDocument))
            {
                CreateDocumentContent();
            }
        }

        #endregion
        public NetworkOutput NetworkOutput
        {
            get => (NetworkOutput)GetValue(NetworkOutputProperty);
            set => SetValue(NetworkOutputProperty, value);
        }
        protected virtual void NetworkOutputPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // With either value missing there is nothing to read, so the cached sequence is
            // dropped and no rebuild is started.
            if (NetworkCCG == null || NetworkOutput == null)
            {
                currentOutputSequence = null;
                return;
            }

            // First() requires at least one sorted site and throws on an empty list. The scheme
            // path asks the scheme for that site's outputset instead of using the site's own.
            currentOutputSequence = AssignScheme == null ? NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence : AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

            if (this.GetType().BaseType == typeof(BaseNetworkCCGOutputFlowDocument))
                CreateDocumentContent_Thread();
        }
        #endregion

        #region AssignScheme

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The same two handlers used for the network are moved from the old scheme to the new
            // one.
            if (args.OldValue is AssignScheme oldAssignScheme)
            {
                oldAssignScheme.OutputAssignSchemeChanged -= Network_NetworkOutputChanged;
                oldAssignScheme.AssignSchemeLayoutChanged -= Network_NetworkLayoutChanged;
            }

            if (AssignScheme != null)
            {
                AssignScheme.OutputAssignSchemeChanged += Network_NetworkOutputChanged;
                AssignScheme.AssignSchemeLayoutChanged += Network_NetworkLayoutChanged;
                NetworkOutput = AssignScheme.NetworkOutput;
            }

            // While a scheme is assigned, the network's change events are dropped so that only the
            // scheme's events drive updates. Clearing the scheme reattaches them and goes back to
            // the network's own output.
            if (Network != null)
            {
                Network.NetworkOutputChanged -= Network_NetworkOutputChanged;
                Network.NetworkLayoutChanged -= Network_NetworkLayoutChanged;
                if (AssignScheme == null)
                {
                    Network.NetworkOutputChanged += Network_NetworkOutputChanged;
                    Network.NetworkLayoutChanged += Network_NetworkLayoutChanged;
                    NetworkOutput = Network.NetworkOutput;
                }
            }
            // The base handler runs last, after the subscriptions and NetworkOutput already
            // reflect the new scheme.
            base.AssignSchemePropertyChanged(args);
        }

        #endregion
        /// <summary>
        /// Public entry point for rebuilding the report on demand. It applies the same
        /// direct-subclass rule as the layout handler.
        /// </summary>
        public void RefreshCCGReport()
        {
            if (this.GetType().BaseType == typeof(BaseNetworkCCGOutputFlowDocument))
            {
                CreateDocumentContent();
            }
        }
        #region Dependency Property Route
        public static DependencyProperty RouteProperty = DependencyProperty.Register("Route", typeof(Route), typeof(BaseNetworkCCGOutputFlowDocument),
           new PropertyMetadata((s, e) => { ((BaseNetworkCCGOutputFlowDocument)s).OnRouteChanged(e); }));

        public Route Route
        {
            get => (Route)GetValue(RouteProperty);
            set => SetValue(RouteProperty, value);
        }

        /// <summary>
        /// A Route change also switches the title table that AddReportHeaderTable looks up, so the
        /// content is rebuilt with it.
        /// </summary>
        private void OnRouteChanged(DependencyPropertyChangedEventArgs e)
        {
            if (this.GetType().BaseType == typeof(BaseNetworkCCGOutputFlowDocument))
                CreateDocumentContent_Thread();
        }
        #endregion Dependency Property Route

        internal void AddReportHeaderTable(Section section)
        {
            // The route-based or network-based title table is chosen by whether a Route is set. If
            // the resource is missing, nothing is added to the section.
            Table table = (Table)TryFindResource((Route != null) ? "RouteCCGBasedTabItem_reportTitleTable" : "NetworkCCGBasedTabItem_reportTitleTable");
            if (table == null)
                return;

            section.Blocks.Add(table);
            TableRow tableRow = new TableRow();
            Paragraph titleParagraph = new Paragraph();
            // FindResource throws when the key is missing, unlike TryFindResource above, so these
            // style and brush resources must exist once the table has been found.
            titleParagraph.Style = (Style)FindResource("outputReportStyleParagraphSite_Title_Type");
            TableCell tableCell = new TableCell(titleParagraph);
            // Spanning two columns makes the title fill the row, and the 0.5 top border draws a
            // rule above it.
            tableCell.ColumnSpan = 2;
            tableCell.BorderBrush = (Brush)FindResource("outputReportBrushTableHeaderLine");
            tableCell.BorderThickness = new Thickness(0.0, 0.5, 0.0, 0.0);
            tableRow.Cells.Add(tableCell);
            TableRowGroup tableRowGroup = table.RowGroups.First();
            int headerRowCount = 2;
            // Rows past the first two are removed before the title row is appended. For example, a
            // group holding 4 rows loses 2 and ends with 3, so repeated builds on the same table
            // object do not stack title rows.
            if (tableRowGroup.Rows.Count > headerRowCount)
                tableRowGroup.Rows.RemoveRange(headerRowCount, tableRowGroup.Rows.Count - headerRowCount);
            tableRowGroup.Rows.Add(tableRow);
            // The paragraph is filled after its row is already in the table, and AddCCGDetails
            // clears it first.
            AddCCGDetails(titleParagraph);
        }
        internal void AddReportFooterTable(Section section)
        {
            // When the footer table resource is missing, neither the line paragraph nor the table
            // is added.
            Table table = (Table)TryFindResource("NetworkCCGOutputBasedTabItem_reportFooterTable");
            if (table != null)
            {
                Paragraph footerLineParagraph = new Paragraph();
                footerLineParagraph.Style = (Style)FindResource("outputReportStyleParagraphFooterLine");
                section.Blocks.Add(footerLineParagraph);
                section.Blocks.Add(table);
            }
        }
        protected override void AddCCGDetails(Paragraph ccgDetailsParagraph)
        {
            // Clearing first lets the same paragraph be refilled on every rebuild without
            // duplicating text.
            ccgDetailsParagraph.Inlines.Clear();
            if (NetworkCCG == null)
                return;

            string headerMessage = getCCGHeaderTypeMsg();
            if (!string.IsNullOrEmpty(headerMessage))
            {
                ccgDetailsParagraph.Inlines.Add(new Run(headerMessage));
            }
            string analysisMessage = getAnalysisMessage();
            if (!string.IsNullOrEmpty(analysisMessage))
            {
                // The line break is added only when there is an analysis message, so a header-only
                // report has no trailing break.
                ccgDetailsParagraph.Inlines.Add(new LineBreak());
                ccgDetailsParagraph.Inlines.Add(new Run(analysisMessage));
            }
        }
        protected virtual string getCCGHeaderTypeMsg()
        {
            if (NetworkCCG == null)
            {
                return string.Empty;
            }
            if (NetworkOutput == null)
            {
                return string.Empty;
            }
            // The format gets two arguments: a control type label and a cycle time. With All_Red
            // the label is signal control type 1; otherwise US units give the pretimed text and
            // other units give the fixed time text. Each is followed by the Coord or Iso suffix
            // according to IsEffectiveCoordinated. The cycle time is the network's under MSignal,
            // otherwise the first site's. The option string is appended after formatting.
            return string.Format(TryFindResource("reportHeaderOutputCCGCycleTime") as string, ((NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.All_Red) ? (NetworkCCG.IsEffectiveCoordinated ? ((TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString()) : ((TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString())) : ((NetworkCCG.SortedNetworkSites.First().Site.Units == (int)enumUnits.US) ? (NetworkCCG.IsEffectiveCoordinated ? ((TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString()) : ((TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString())) : (NetworkCCG.IsEffectiveCoordinated ? ((TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString()) : ((TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString())))), (NetworkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal) ? NetworkOutput.NetworkCycleTime : NetworkCCG.SortedNetworkSites.FirstOrDefault().SiteOutputset.CurrentOutputSequence.Cycle_time) + getCycleTimeOptionStr();
        }
        protected virtual string getCycleTimeOptionStr()
        {
            if (NetworkCCG == null || NetworkOutput == null)
            {
                return string.Empty;
            }

            string optionStr = string.Empty;
            // A nonzero minimum flag takes precedence over every coordination branch and yields
            // the minimum cycle time wording.
            if (currentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                optionStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string);
            }
            else if (NetworkCCG.CoordinatedOption == 2)
            {
                int cycleTimeOption = currentOutputSequence.Cycle_time_option;
                // Options 0, 2 and 3 use the plain format. Options 1 and 4 use the optimum format,
                // which also names the objective from Network.Performance_measure. Any other value
                // leaves the string empty.
                switch (cycleTimeOption)
                {
                    case 0:
                    case 2:
                    case 3:
                        optionStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption)?.ToString());
                        break;
                    case 1:
                    case 4:
                        optionStr = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + cycleTimeOption)?.ToString(), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
                        break;
                }
                if (cycleTimeOption == 4)
                {
                    // For example, a percentage of 37.54 is written as "37.5" on a second line.
                    string maxGreenPercent = currentOutputSequence.Max_green_percent.ToString("F1");
                    optionStr = optionStr + Environment.NewLine + string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, maxGreenPercent);
                }
            }
            else if (NetworkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal)
            {
                // Under MSignal the network-level option decides the text, not the site sequence's
                // option.
                switch (NetworkOutput.Cycle_time_option)
                {
                    case 0:
                        optionStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                        break;
                    case 1:
                        optionStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure));
                        break;
                    case 2:
                        // Network option 2 reports the site's own option text only when the site
                        // sequence uses option 3; otherwise it reports the user-set network cycle
                        // time.
                        if (currentOutputSequence.Cycle_time_option == 3)
                        {
                            optionStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + currentOutputSequence.Cycle_time_option)?.ToString());
                        }
                        else
                        {
                            optionStr += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                        }
                        break;
                }
            }
            return optionStr;
        }
        protected virtual string getAnalysisMessage()
        {
            // Read before the null test; a null Network gives a null output here, which the check
            // below then returns on.
            NetworkOutput networkOutput = this.Network?.NetworkOutput;
            string text = string.Empty;
            if (this.Network == null || networkOutput == null)
            {
                return text;
            }

            // Only the sensitivity, flow scale and design life options produce text; any other
            // option returns the empty string.
            enumSIAnalysisOptions analysis_option = (enumSIAnalysisOptions)this.Network.AnalysisData.Analysis_option;
            switch (analysis_option)
            {
                case enumSIAnalysisOptions.Sensitivity:
                {
                    // For example, a scale of 1.5 is shown as "1.5".
                    string parameterScale = networkOutput.Selected_parameter_scale.ToString("F1");
                    // When the requested option differs from the method the output was actually
                    // produced with, the ConstFact/ConstYear wording is used in place of the
                    // objective wording.
                    if (this.Network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        text = string.Format(TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, this.Network.AnalysisData.SelectedSensitivityGroup.ParameterName, parameterScale);
                        break;
                    }
                    text = string.Format(TryFindResource("reportSensitivityAnalysisMsgFormat") as string, this.Network.AnalysisData.SelectedSensitivityGroup.ParameterName, parameterScale);
                    break;
                }
                case enumSIAnalysisOptions.FlowScale:
                {
                    string flowScale = networkOutput.Largest_movement_flow_scale.ToString("F1");
                    if (this.Network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        text = string.Format(TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, flowScale);
                        break;
                    }
                    text = string.Format(TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, TryFindResource($"reportNetworkFlowScaleAnalysisObjective_{this.Network.AnalysisData.Flowscale.Target}"), flowScale);
                    break;
                }
                case enumSIAnalysisOptions.DesignLife:
                {
                    // F0 drops the fraction, so 15.0 is shown as "15".
                    string futureYear = networkOutput.Selected_future_year.ToString("F0");
                    if (this.Network.AnalysisData.Analysis_option != networkOutput.Analysis_method)
                    {
                        text = string.Format(TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, futureYear);
                        break;
                    }
                    text = string.Format(TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, TryFindResource($"reportNetworkDesignLifeAnalysisObjective_{this.Network.AnalysisData.DesignLife.Target}"), futureYear);
                    break;
                }
            }
            return text;
        }
        protected virtual TableCell createSiteNameCell(Site Site)
        {
            // The cell shows the intersection id and the site name, with "NA" for an empty name,
            // on the dark alternate-row background with no right padding.
            return new TableCell(new Paragraph(new Run(string.Format((string)TryFindResource("reportHeaderSiteLongNamePrefix"), Site.Intersectionid, (Site.Name == "") ? "NA" : Site.Name))))
            {
                Background = (Brush)TryFindResource("outputReportBrushTableRowAlternDarkBackground"),
                Padding = new Thickness(1.0, 1.0, 0.0, 1.0)
            };
        }
    }
}
