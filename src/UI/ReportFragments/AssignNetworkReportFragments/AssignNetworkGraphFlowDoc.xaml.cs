/*
 * Builds a flow-document chart of network analysis output, with one line series for each visible
 * output graph chosen in the user settings, each plotting a tuple field against a shared x value
 * on up to two value axes. Setting an assign scheme subscribes to its output changes and to the
 * graph-display setting, and rebuilds the chart with CleanChart, then CreateChartTitle, then
 * RefreshGraph. A change to the graph settings reruns only CleanChart and RefreshGraph. The first
 * series added takes the left axis and each later one the right axis, so the chart must be cleaned
 * before each rebuild. The _maxDelay and _maxFlow fields carry a shared axis maximum from
 * RefreshGraph into CreateLineChart.
 */
#pragma warning disable IDE1006 // Naming rule violations are widespread throughout the UI code
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkGraphFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkGraphFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Property path read from each graph tuple for the x axis; every series built in
        /// CreateLineChart uses it as its independent value path.
        /// </summary>
        string _xPropertyName = "X_value"; // the x property details for the charts.
        /// <summary>
        /// Largest delay found across the tuples, set only when two visible graphs have ids below
        /// 3. Zero means no fixed maximum, so the value axes autoscale unless _maxFlow is set.
        /// </summary>
        double _maxDelay = 0;
        /// <summary>
        /// Largest total demand flow, set only when graphs 10 and 19 are both visible.
        /// CreateLineChart uses it as the axis maximum only when _maxDelay is zero.
        /// </summary>
        double _maxFlow = 0;
        /// <summary>
        /// Rebuilt on every RefreshGraph from the descriptions of the plotted graphs joined by "
        /// and ", followed by a line break and the results-for text.
        /// </summary>
        public string GraphSubtitle = "";
        /// <summary>
        /// Set by CreateChartTitle to a short name for the analysis, and left empty when none of
        /// its branches matches.
        /// </summary>
        public string GraphsTitle = "";

        public AssignNetworkGraphFlowDoc()
        {
            // Must run before any other member touches lineChart, the axes or the named table
            // rows, because all of these come from the markup.
            InitializeComponent();
        }

        /// <summary>
        /// Moves the event subscriptions from the old scheme to the new one and then rebuilds the
        /// whole chart. Assigning null only unhooks, which leaves the last chart in place.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so the base-class state read below (Output, Network) is
            // already current when the chart is rebuilt.
            base.AssignSchemePropertyChanged(args);

            // Unhook the events
            if (args.OldValue != null)
            {
                // Each assignment removes the handlers added for the previous scheme before adding
                // new ones, so one document never holds two copies of a handler and never rebuilds
                // twice for one change.
                UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
                ((AssignScheme)args.OldValue).OutputAssignSchemeChanged -= Nw_OutputsetChanged;
            }

            if (AssignScheme != null)
            {
                // Clearing first removes the previous scheme's series and empties the left axis
                // title, which CreateLineChart checks to give the first new series the left axis.
                CleanChart();
                UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
                AssignScheme.OutputAssignSchemeChanged += Nw_OutputsetChanged;
                // CreateDocumentContent reads AssignScheme without a null check, so it is only
                // called inside this guard.
                CreateDocumentContent();
                CreateChartTitle();
                RefreshGraph();
            }
        }

        /// <summary>
        /// The chart title and x axis do not depend on the graph settings, so only the series, axes
        /// and subtitle are rebuilt here.
        /// </summary>
        private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
        {
            CleanChart();
            RefreshGraph();
        }

        private void Nw_OutputsetChanged(object sender, EventArgs e)
        {
            // Any exception from the rebuild or from the dispatcher call is discarded, and the
            // chart stays as far as the rebuild got.
            try
            {
                // Invoke runs the rebuild synchronously on the dispatcher thread that owns the
                // chart controls. It uses the same clean, title, graph order as a scheme
                // assignment.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                  new Action(() =>
                  {
                      CleanChart();
                      CreateChartTitle();
                      RefreshGraph();
                  }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing without network output. Otherwise it lets the base helper show or hide the
        /// unlicensed-text row inside the report title group.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (!AssignScheme.HasNetworkOutput)
                return;

            // FindName returns null when no element has that name, and each as-cast then passes
            // null to the helper.
            CheckUnlicensedTextVisibility(FindName("rowUnlicensed") as TableRow, FindName("rowgroupReportTitle") as TableRowGroup);
        }

        /// <summary>
        /// Recomputes the shared axis maxima, then walks the visible graphs in settings order. For
        /// each graph it picks the tuple field to plot, its subtitle text, axis header, colour and
        /// minimum, and adds a series. Both the scheme and its network output must exist, and the
        /// chart is hidden when the output has no graph data.
        /// </summary>
        private void RefreshGraph()
        {
            if (AssignScheme == null)
                return;
            if (!AssignScheme.HasNetworkOutput)
                return;

            // Clears the diagnostic rows on every refresh, including the one that then hides the
            // chart.
            generateReportDescription();

            // With no graph data the chart is collapsed and the subtitle and no-options paragraph
            // keep whatever the previous refresh left.
            if (Output == null || !Output.HasNetworkGraphOutput)
            {
                lineChart.Visibility = Visibility.Collapsed;
                return;
            }

            lineChart.Visibility = Visibility.Visible;
            var network = Output.Network;
            // only display visible graphs
            var graphs = UserSettingsManager.Options_OutputGraphs.Where(table => table.Visible);

            // graphs is a deferred LINQ query, so this Count, the loop and the Any below each
            // re-read the settings list. The shared delay maximum is used only when two visible
            // graphs have ids below 3.
            if (graphs.Count(g => g.Graphid < 3) == 2)
            {
                // Ordering ascending and taking the last item yields the tuple with the largest
                // value. LastOrDefault gives null when there are no tuples, and _maxDelay then
                // keeps its previous value.
                var lastTupleWorstDelay = Output.Output_network_graph_tuples.OrderBy(g => g.Delay_control_average_worstmov).LastOrDefault();
                if (lastTupleWorstDelay != null)
                    _maxDelay = lastTupleWorstDelay.Delay_control_average_worstmov;
                // The maximum is the larger of the two delay columns. For example, a
                // worst-movement peak of 40 and an average peak of 55 give _maxDelay 55, so both
                // delay series share a 0 to 55 scale.
                var lastTupleDelay = Output.Output_network_graph_tuples.OrderBy(g => g.Delay_control_average).LastOrDefault();
                if (lastTupleDelay != null && lastTupleDelay.Delay_control_average > _maxDelay)
                    _maxDelay = lastTupleDelay.Delay_control_average;
            }
            else
            {
                // Zero turns off the fixed delay maximum, so the flow maximum or autoscaling
                // decides the axis range.
                _maxDelay = 0;
            }

            // When graphs 10 and 19 are both visible, the largest total demand flow becomes the
            // fixed maximum for both axes, unless a delay maximum is also set.
            if (graphs.Count(g => g.Graphid == 10 || g.Graphid == 19) == 2)
            {
                var lastTupleFlow = Output.Output_network_graph_tuples.OrderBy(g => g.Demand_flow_total).LastOrDefault();
                _maxFlow = lastTupleFlow.Demand_flow_total;
            }
            else
            {
                _maxFlow = 0;
            }

            // Reset so that CreateGraphSubtitle starts without a leading " and ".
            GraphSubtitle = "";
            foreach (Options_OutputGraph g in graphs)
            {
                bool autoscale = true;
                // The resource named by the graph id holds the tuple property path to plot. Graphs
                // 22 to 25 get a unit suffix on it below.
                string yValueSeriesName = TryFindResource("graph_datafieldname_" + g.Graphid) as string;

                // Graph 17 is skipped when the network has no coordinated site or CCG and the
                // output is not the single-CCG case.
                if (network.HasNoCoordinatedSiteorCCG && Output.Single_ccg != 1 && g.Graphid == 17)
                    continue;
                // Graphs 8 and 9 are never plotted by this chart.
                if (g.Graphid == 8 || g.Graphid == 9)
                    continue;

                // For every analysis method other than 0, some graphs depend on the selected
                // result target option and are skipped or renamed according to it.
                if (Output.Analysis_method != 0)
                {
                    if (g.Graphid == 3 || g.Graphid == 12 || g.Graphid == 13 || g.Graphid == 14 || g.Graphid == 15 || g.Graphid == 16 || g.Graphid == 18 || g.Graphid == 20)
                    {
                        // These graphs are plotted only when the result option is neither 2 nor 3.
                        int resultOption = network.NetworkResultTarget_DemandSensitivity.Option;
                        if (resultOption == 2 || resultOption == 3)
                            continue;
                    }
                    else if (g.Graphid == 7)
                    {
                        // Graph 7 is skipped when the results target persons.
                        if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                            continue;
                    }
                    else if (g.Graphid >= 22 && g.Graphid <= 25)
                    {
                        // Chooses the field variant by result option: option 2 appends "_ped", 3
                        // appends "_person" and 1 appends "_veh". Any other option skips the
                        // graph. For example, graph 23 with option 1 plots the graph 23 field name
                        // plus "_veh".
                        int resultOption = network.NetworkResultTarget_DemandSensitivity.Option;
                        if (resultOption == 2)
                            yValueSeriesName += "_ped";
                        else if (resultOption == 3)
                            yValueSeriesName += "_person";
                        else if (resultOption == 1)
                            yValueSeriesName += "_veh";
                        else
                            continue;
                    }
                }
                else if (g.Graphid >= 22 && g.Graphid <= 25)
                {
                    // With analysis method 0, graphs 22 to 25 always plot the person variant of
                    // their field.
                    yValueSeriesName += "_person";
                }

                // When either maximum is set, every series in this refresh gets a fixed axis
                // maximum, not only the delay or flow series.
                if (_maxDelay > 0 || _maxFlow > 0)
                    autoscale = false;

                // Append the description before drawing, so that skipped graphs add nothing to the
                // subtitle.
                GraphSubtitle = CreateGraphSubtitle(g.Graphid, GraphSubtitle);
                string axisHeader = GetAxisHeader(g.Graphid);
                // The colour comes from the per-id brush resource and the minimum from
                // GetAxisMinimum, where a negative value means the axis minimum is left unset.
                CreateLineChart(axisHeader, yValueSeriesName, TryFindResource("brush_graph_" + g.Graphid) as SolidColorBrush, GetAxisMinimum(g.Graphid), autoscale);
            }

            // The results-for text goes on its own line after all descriptions. With analysis
            // method 0 it is empty, so the subtitle ends with a bare line break.
            GraphSubtitle = GraphSubtitle + "\r\n" + GetResultsForStr(); // got to tag it on to the end.
            paraNoOptions.Inlines.Clear();
            // The paragraph is cleared on every refresh and only shows the no-options message when
            // no graph is visible at all.
            if (!graphs.Any())
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
        }

        /// <summary>
        /// Returns the value-axis title for a graph. Graphs whose units depend on the analysis
        /// method and result option get a fixed or unit-formatted header, and every other case uses
        /// the graph's header resource.
        /// </summary>
        private string GetAxisHeader(int graphID)
        {
            var network = Output.Network;
            // The graph id is cast straight to the settings enum, so ids and enum values must stay
            // in step.
            enumSIUserSettingsGraphSeriesProperites graphSeriesProperty = (enumSIUserSettingsGraphSeriesProperites)graphID;

            switch (graphSeriesProperty)
            {
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    // Pedestrian results under a non-zero analysis method show the average back of
                    // queue. All other cases use the network's percentile back-of-queue text.
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Average Back of Queue (ped)";
                    return string.Format(network.stringPercentBackOfQueue + " (veh)", Array.Empty<object>());
                // Analysis method 0 always reports persons. A vehicle target, or any other option,
                // reaches the break and takes the generic header resource.
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (Output.Analysis_method == 0)
                        return "Demand Flow (Total) (pers/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Demand Flow (Total) (ped/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return "Demand Flow (Total) (pers/h)";
                    // Falling out of the switch uses the header resource for this id.
                    break;
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, network.stringSpeedUnit);
                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);
                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, network.stringFuelPerHourUnit);
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Average Back of Queue (" + network.stringDistanceUnitWord + ")";
                    return string.Format(network.stringPercentBackOfQueue + " (" + network.stringDistanceUnitWord + ")", Array.Empty<object>());
                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (Output.Analysis_method == 0)
                        return "Arrival Flow (Total) (pers/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Arrival Flow (Total) (ped/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return "Arrival Flow (Total) (pers/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (Output.Analysis_method == 0)
                        return "Delay Control (Total) (pers-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Delay Control (Total) (ped-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return "Delay Control (Total) (pers-h/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (Output.Analysis_method == 0)
                        return "Effective Stop (Total) (pers/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Effective Stop (Total) (ped/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return "Effective Stop (Total) (pers/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Units are chosen in three tiers: pedestrians under a non-zero method, then
                    // persons for method 0 or a persons target, then vehicles. US units pick the
                    // mile variant and all others the kilometre variant.
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        if (network.Units == (int)enumUnits.US)
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string);
                        else
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string);
                    }
                    // Method 0 counts persons whatever the selected option is.
                    if (Output.Analysis_method == 0 || network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        if (network.Units == (int)enumUnits.US)
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string);
                        else
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string);
                    }
                    // Only a non-zero method with a target other than pedestrians or persons
                    // reaches the vehicle units.
                    if (network.Units == (int)enumUnits.US)
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string);
                    else
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);
                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (Output.Analysis_method == 0)
                        return "Travel Time (Total) (pers-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return "Travel Time (Total) (ped-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return "Travel Time (Total) (pers-h/h)";
                    break;
            }
            // Generic header resource. It is null when no resource exists for the id.
            return TryFindResource("graph_YAxisHeader_" + graphID) as string;
        }

        /// <summary>
        /// Returns the value-axis minimum for a graph. Zero pins the axis at zero, and -1 tells
        /// CreateLineChart to leave the minimum unset so the axis autoscales.
        /// </summary>
        private double GetAxisMinimum(int graphID)
        {
            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    return 0;
                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    return 0;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    return -1; // negative means do not set the axis minimum
                case enumSIUserSettingsGraphSeriesProperites.StopRate:
                    return 0;
                case enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                    return -1;
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return 0;
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return 0;
                default:
                    // Graphs 22 to 25 start at zero, and every other unlisted id autoscales its
                    // minimum.
                    if (graphID >= 22 && graphID <= 25)
                        return 0;
                    else
                        return -1;
            }
        }

        /// <summary>
        /// Adds one line series bound to the output tuples. The first call after CleanChart claims
        /// the left axis with circle markers, and every later call uses the right axis with
        /// triangle markers. A third series therefore also shares the right axis and replaces its
        /// title.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale)
        {
            // Create the line series for displaying a graph.
            LineSeries lineSeries = new()
            {
                ItemsSource = Output.Output_network_graph_tuples,
                DependentValuePath = yValue,
                IndependentValuePath = _xPropertyName
            };
            // Create the data point styles
            Style apprStyle = new(typeof(DataPoint));
            // New brushes are built from the colour for the marker fill and border, so the
            // resource brush itself is not shared into the data-point style.
            apprStyle.Setters.Add(new Setter(Control.BackgroundProperty, new SolidColorBrush(brush.Color)));
            apprStyle.Setters.Add(new Setter(Control.BorderBrushProperty, new SolidColorBrush(brush.Color)));
            // Setup the axis 
            if (leftAxisTitle.Text == string.Empty)
            {
                // An empty left title marks the left axis as free. CleanChart empties it, which is
                // why the chart must be cleaned before the series are re-added.
                leftAxisTitle.Text = axisHeader;
                // set left axis min
                if (minAxis >= 0)
                    leftAxis.Minimum = minAxis;
                // set left axis max
                if (!autoScale)
                    leftAxis.Maximum = (_maxDelay == 0) ? _maxFlow : _maxDelay;
                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;
                lineSeries.DependentRangeAxis = leftAxis;
                // The marker template comes from the document's own resources.
                apprStyle.Setters.Add(new Setter(Control.TemplateProperty, Resources["circle"]));
            }
            else
            {
                // assume that we are using the right axis.
                rightAxisTitle.Text = axisHeader;
                // set the right axis min
                if (minAxis >= 0)
                    rightAxis.Minimum = minAxis;
                // set the right axis max
                if (!autoScale)
                    rightAxis.Maximum = (_maxDelay == 0) ? _maxFlow : _maxDelay;
                // The right axis takes the series colour so it can be matched to its line.
                rightAxisTitle.Foreground = brush;
                rightAxisTitle.Margin = new Thickness(10);
                // The right axis appears only once a second series uses it, and CleanChart hides
                // it again.
                rightAxis.Visibility = System.Windows.Visibility.Visible;
                rightAxis.Foreground = brush;
                lineSeries.DependentRangeAxis = rightAxis;
                // Triangle markers set the right-axis series apart from the circle markers on the
                // left.
                apprStyle.Setters.Add(new Setter(Control.TemplateProperty, Resources["triangle"]));
            }
            lineSeries.DataPointStyle = apprStyle;
            // The style is complete before the series is added to the chart.
            lineChart.Series.Add(lineSeries);
        }


        /// <summary>
        /// Returns the subtitle passed in plus this graph's description, with " and " inserted when
        /// the passed text is not empty. For example, "A" and graph text "B" give "A and B". Units
        /// follow the same method and option tiers as GetAxisHeader.
        /// </summary>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle)
        {
            if (graphSubtitle != string.Empty)
                graphSubtitle += " and ";

            string gothukMethod = "";
            // Queue descriptions end with " worst lane" for analysis method 0 or a vehicle target,
            // and with nothing otherwise.
            if (Output.Analysis_method == 0 || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                gothukMethod = " worst lane";

            var network = Output.Network;
            enumSIUserSettingsGraphSeriesProperites graphTypeSeriesProperty = (enumSIUserSettingsGraphSeriesProperites)graphID;

            switch (graphTypeSeriesProperty)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + gothukMethod;
                    return graphSubtitle + string.Format(network.stringPercentBackOfQueue + " (vehicles) for", Array.Empty<object>()) + gothukMethod;
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (Output.Analysis_method != 0)
                    {
                        if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                            return graphSubtitle + "Total demand flow (pedestrians/h)";
                        if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                            return graphSubtitle + "Total demand flow (persons/h)";
                    }
                    // A non-zero method with a vehicle target, and every method-0 case, fall
                    // through to the generic description resource.
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Average Back of Queue (" + network.stringDistanceUnitWord + ") for" + gothukMethod;
                    return graphSubtitle + string.Format(network.stringPercentBackOfQueue + " (" + network.stringDistanceUnitWord + ") for", Array.Empty<object>()) + gothukMethod;
                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (Output.Analysis_method == 0)
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (Output.Analysis_method == 0)
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Chooses pedestrian, person or vehicle distance units in the same order as
                    // the axis header, with mile or kilometre by the network's units.
                    if (Output.Analysis_method != 0 && network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + (network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string));
                    if (Output.Analysis_method == 0 || network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return graphSubtitle + (network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string));
                    return graphSubtitle + (network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string));
                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (Output.Analysis_method == 0)
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                    if (network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    break;
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, network.stringSpeedUnit);
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return graphSubtitle + "Highest degree of saturation in any lane";
                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";
                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, network.CostUnit);
                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, network.stringFuelPerHourUnit);
            }
            // The null-conditional call means a missing description resource appends no text
            // instead of throwing.
            return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
        }

        /// <summary>
        /// Returns an empty string for analysis method 0. Otherwise it returns "Results for " plus
        /// the resource named by the result option.
        /// </summary>
        private string GetResultsForStr()
        {
            string result = string.Empty;
            if (Output.Analysis_method == 0)
                return result;

            // For example, option 2 looks up the resource key ending "For_2". A missing resource
            // leaves just "Results for ".
            result = "Results for " + TryFindResource(string.Format("dialogtextNetworkDemandAndSensitivityAnalysisFor_{0}", Output.Network.NetworkResultTarget_DemandSensitivity.Option))?.ToString();
            return result;
        }

        /// <summary>
        /// Sets the chart title, x-axis title and x-axis interval, and GraphsTitle, from the
        /// analysis method. Method 0 has two cycle-time cases that return early, and methods 1 to 3
        /// are handled by the switch. It needs network output and reads Output without a null
        /// check.
        /// </summary>
        private void CreateChartTitle()
        {
            if (AssignScheme == null)
                return;
            if (!AssignScheme.HasNetworkOutput)
                return;

            var network = AssignScheme.Network;
            string titleMethodStr = "";
            GraphsTitle = "";

            // Method 0 with neither early case falls through to the switch, which has no case for
            // 0, so the title becomes a single space.
            if (Output.Analysis_method == 0)
            {
                // The network-wide optimum cycle time applies only when the network has a
                // coordinated site or CCG.
                if (!Network.HasNoCoordinatedSiteorCCG && Output.Cycle_time_option == 1)
                {
                    titleMethodStr = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;
                    // The interval is at least 5. An increment of 3 gives 5, while 10 gives 10.
                    if (network.Optimum_cycle_time_increment <= 5)
                        xAxis.Interval = 5;
                    else
                        xAxis.Interval = Network.Optimum_cycle_time_increment;
                    GraphsTitle = "Optimum Cycle Time";
                    lineChart.Title = titleMethodStr + " Results";
                    return;
                }

                // For the single-CCG case the title comes from the first site of the first CCG and
                // that site's current output sequence.
                if (Output.Single_ccg == 1)
                {
                    var defaultNetworkCCG = network.NetworkCCGs.FirstOrDefault();
                    if (defaultNetworkCCG != null)
                    {
                        // First() requires the CCG to have at least one sorted site.
                        var defaultNetworkSite = defaultNetworkCCG.SortedNetworkSites.First();
                        var siteOutputSet = AssignScheme.GetNetworkSiteOutputset(defaultNetworkSite);
                        var currentSequence = siteOutputSet.CurrentOutputSequence;

                        // Option 1 is an optimum cycle time sweep and option 4 an optimum
                        // maximum-green sweep. Any other option leaves the title text empty and
                        // the x axis unchanged.
                        if (currentSequence.Cycle_time_option == 1)
                        {
                            titleMethodStr = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                            xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;
                            xAxis.Interval = currentSequence.Sequence.Optimum_cycle_time_increment;
                            GraphsTitle = "Optimum Cycle Time";
                        }
                        else if (currentSequence.Cycle_time_option == 4)
                        {
                            titleMethodStr = "Optimum Maximum Green Settings";
                            xAxis.Title = "Maximum Green Settings (percent)";
                            GraphsTitle = "Optimum Maximum Green Settings";
                        }
                    }
                    // Returns even when the network has no CCG, so the single-CCG output gets only
                    // " Results" as its title.
                    lineChart.Title = titleMethodStr + " Results";
                    return;
                }
            }

            switch (Output.Analysis_method)
            {
                case 2:
                    {
                        titleMethodStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                        xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;
                        // Design lives over 25 years label every fifth year, and shorter ones
                        // label every year.
                        xAxis.Interval = network.AnalysisData.DesignLife.Years > 25 ? 5 : 1;
                        GraphsTitle = "Design Life Analysis";
                        break;
                    }
                case 1:
                    {
                        titleMethodStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
                        xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, network.AnalysisData.SelectedSensitivityGroup.ParameterName);
                        // The interval starts from the selected group's increment and is then
                        // raised to a floor. A range wider than 100 needs at least 10, and any
                        // other range needs at least 5. For example, lower 0, upper 200 and
                        // increment 5 give an interval of 10.
                        xAxis.Interval = network.AnalysisData.SelectedSensitivityGroup.Increment;
                        GraphsTitle = "Sensitivity Analysis";
                        if (network.AnalysisData.SelectedSensitivityGroup.Upper - network.AnalysisData.SelectedSensitivityGroup.Lower > 100)
                        {
                            if (xAxis.Interval < 10)
                                xAxis.Interval = 10;
                        }
                        else if (xAxis.Interval < 5)
                        {
                            xAxis.Interval = 5;
                        }
                        break;
                    }
                case 3:
                    {
                        titleMethodStr = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
                        xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
                        GraphsTitle = "Flow Scale Analysis";
                        // The flow-scale case never sets the interval from data. It only raises
                        // whatever the axis already holds to the same 10 or 5 floor.
                        if (network.AnalysisData.Flowscale.Upper - network.AnalysisData.Flowscale.Lower > 100)
                        {
                            if (xAxis.Interval < 10)
                                xAxis.Interval = 10;
                        }
                        else if (xAxis.Interval < 5)
                        {
                            xAxis.Interval = 5;
                        }
                        break;
                    }
            }
            // For methods 1 to 3 the title ends with the results-for text for the selected option.
            lineChart.Title = titleMethodStr + " " + GetResultsForStr();
        }

        /// <summary>
        /// Returns the chart to the state CreateLineChart expects: no series, both axis titles
        /// empty, limits unset and the right axis hidden. _maxFlow is not reset here, and
        /// RefreshGraph sets both maxima again before drawing.
        /// </summary>
        private void CleanChart()
        {
            // The width is fixed again on every clean.
            lineChart.Width = 650;
            lineChart.Series.Clear();
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;
            // Null limits let the chart autoscale both axes until CreateLineChart sets them.
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;
            leftAxis.Maximum = null;
            rightAxis.Maximum = null;
            leftAxis.Foreground = Brushes.Black;
            // Hidden rather than collapsed, so the right axis keeps its layout space while no
            // second series uses it.
            rightAxis.Visibility = Visibility.Hidden;
            // Zeroed so a settings change that drops the delay graphs cannot keep the old delay
            // scale.
            _maxDelay = 0;
        }

        /// <summary>
        /// Only clears the diagnostic message rows. RefreshGraph calls it before deciding whether
        /// the chart is shown.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();
        }
    }
}
#pragma warning restore IDE1006 // Naming Styles
