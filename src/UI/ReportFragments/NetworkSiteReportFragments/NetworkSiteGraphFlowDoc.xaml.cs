/*
 * Builds a line chart of a network site's graph output inside a flow document, with one series per
 * visible output-graph option and at most two value axes. When a site is assigned, handlers on the
 * previous site are detached and the settings-change and output-set-change events are subscribed.
 * The chart is then reset by CleanChart, titled by CreateChartTitle and filled by RefreshGraph;
 * both events rerun the reset and the fill, and the output-set event also redoes the titles.
 * RefreshGraph picks the graphs and their data fields from the analysis method and result target,
 * and passes each to CreateLineChart, which puts the first series on the left axis and later ones
 * on the right. The fields _maxDelay and _maxFlow carry a shared axis maximum into
 * CreateLineChart, and the left axis title doubles as the marker that the left axis is taken, so
 * CleanChart must run before every rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteGraphFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteGraphFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Property path on each output graph tuple that every series reads for its independent (X)
        /// values.
        /// </summary>
        private string _xPropertyName;
        /// <summary>
        /// Shared upper bound for the value axes when exactly two graphs with ids below 3 are
        /// visible; otherwise 0. It is zeroed by CleanChart and recomputed in RefreshGraph.
        /// </summary>
        private double _maxDelay;
        /// <summary>
        /// Shared upper bound for the value axes when graphs 10 and 19 are both visible; otherwise
        /// 0. RefreshGraph always sets it before any series is created.
        /// </summary>
        private double _maxFlow;

        /// <summary>
        /// Descriptions of the plotted series joined with " and ", followed by a line break and the
        /// results-for text. Rebuilt from empty on every RefreshGraph.
        /// </summary>
        public string GraphSubtitle;
        /// <summary>
        /// Heading text for the kind of analysis shown, set by CreateChartTitle; it stays empty
        /// when the analysis method matches none of its branches.
        /// </summary>
        public string GraphsTitle;

        public NetworkSiteGraphFlowDoc()
        {
            // Fields are set before InitializeComponent so they already hold defined values while
            // the XAML-built elements are being created.
            _xPropertyName = "X_value";
            GraphSubtitle = "";
            GraphsTitle = "";
            InitializeComponent();
        }

        /// <summary>
        /// Adds nothing of its own; the chart is rebuilt only when the site changes or one of the
        /// subscribed events fires.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        /// <summary>
        /// Moves the event subscriptions from the previous site to the new one and builds the chart
        /// for it.
        /// </summary>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            // Both handlers are subscribed again below each time a site is set, so removing them
            // here keeps one subscription per event when the site is swapped. The settings handler
            // is removed only when there was a previous site.
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
                (args.OldValue as SI.Data.NetworkSite).OutputsetChanged -= NwSite_OutputsetChanged;
            }

            // A null new site leaves the chart as it was, with no handlers attached.
            if (NetworkSite is not null)
            {
                // Must come first: it clears the series and the axis titles that CreateLineChart
                // checks to decide left versus right axis.
                CleanChart();
                UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
                NetworkSite.OutputsetChanged += NwSite_OutputsetChanged;
                // The base hook runs before the titles and the series, so the title and refresh
                // steps see the document in its built state.
                CreateDocumentContent();
                CreateChartTitle();
                RefreshGraph();
            }
        }

        /// <summary>
        /// A change to which graphs are displayed only needs new series; the X axis and the chart
        /// titles depend on the output set, not on this setting, so CreateChartTitle is not rerun.
        /// </summary>
        private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
        {
            CleanChart();
            RefreshGraph();
        }

        /// <summary>
        /// Output-set changes can be raised off the UI thread, so the rebuild is marshalled onto
        /// this element's dispatcher.
        /// </summary>
        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke blocks the raising thread until the rebuild finishes on the UI thread, so
                // the chart is current when the event returns.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                {
                    // Same reset, title and refresh order as when a site is first assigned.
                    CleanChart();
                    CreateChartTitle();
                    RefreshGraph();
                }));
            }
            catch
            {
            }
        }

        protected override void CreateDocumentContent()
        {
            var NetworkOutput = Network.NetworkOutput;
        }

        /// <summary>
        /// Rebuilds every series for the current site from its output set and the user's visible
        /// graph options; it expects CleanChart to have run just before.
        /// </summary>
        private void RefreshGraph()
        {
            Site s;
            Outputset directOut;

            IEnumerable<Options_OutputGraph> selectedGraphs;

            Output_graph_tuple directLastTuple;
            Output_graph_tuple dateLastTuple;

            // With no site there is nothing to draw; the chart keeps whatever CleanChart left.
            if (NetworkSite is null)
            {
                return;
            }

            s = NetworkSite.Site;
            // Runs before the output-set check, so the diagnostics table is rebuilt even when the
            // site has no output yet.
            generateReportDescription();

            // No output set: the method stops with the chart neither hidden nor shown and no
            // series added.
            if (NetworkSite.SiteOutputset is null)
            {
                return;
            }

            directOut = NetworkSite.SiteOutputset;

            // Without graph output the chart is collapsed; it is shown again once there is
            // graph output.
            if (directOut is null || !directOut.HasGraphOutput)
            {
                lineChart.Visibility = Visibility.Collapsed;
                return;
            }

            lineChart.Visibility = Visibility.Visible;

            // A deferred query, so each Count, the foreach and Any below read
            // UserSettingsManager.Options_OutputGraphs again rather than a saved snapshot.
            selectedGraphs = from g in UserSettingsManager.Options_OutputGraphs where g.Visible select g;

            // When exactly two visible graphs have ids below 3, both are given one maximum so they
            // share a scale. Example: largest worst-movement delay 40 and largest average delay 55
            // give _maxDelay = 55, set on both axes.
            if (selectedGraphs.Count(g => g.Graphid < 3) == 2)
            {
                // Sorting ascending and taking the last tuple yields the row with the largest
                // worst-movement delay; an empty list gives null and leaves _maxDelay at the 0 set
                // by CleanChart.
                dateLastTuple = (from g in directOut.Output_graph_tuples orderby g.Delay_control_average_worstmov select g).LastOrDefault();

                if (dateLastTuple is not null)
                {
                    _maxDelay = dateLastTuple.Delay_control_average_worstmov;
                }

                // The average delay only replaces the bound when it is larger, so _maxDelay ends
                // as the maximum over both fields.
                dateLastTuple = (from g in directOut.Output_graph_tuples orderby g.Delay_control_average select g).LastOrDefault();

                if (dateLastTuple is not null && dateLastTuple.Delay_control_average > _maxDelay)
                {
                    _maxDelay = dateLastTuple.Delay_control_average;
                }
            }
            else
            {
                _maxDelay = 0;
            }

            // Same idea for flow: the shared bound applies only when graphs 10 and 19 are both
            // visible, and it is the largest Demand_flow_total of any tuple.
            if (selectedGraphs.Count(g => g.Graphid == 10 || g.Graphid == 19) == 2)
            {
                directLastTuple = (from g in directOut.Output_graph_tuples orderby g.Demand_flow_total select g).LastOrDefault();

                _maxFlow = directLastTuple.Demand_flow_total;
            }
            else
            {
                _maxFlow = 0;
            }

            // Cleared here because CreateGraphSubtitle appends to whatever text it is handed.
            GraphSubtitle = "";

            // Each visible graph becomes one series unless a rule below skips it; a continue
            // inside the nested switches moves on to the next graph in this loop.
            foreach (var graph in selectedGraphs)
            {
                // Auto-scaling is on unless one of the shared maxima was computed above.
                var autoScale = true;
                // The data field name is looked up from resources by graph id and may get a suffix
                // below before it becomes the series' dependent value path.
                var dataField = TryFindResource("graph_datafieldname_" + graph.Graphid) as string;

                // Graph 17 is drawn only for sites whose IsSignals flag is set.
                if (graph.Graphid == 17 && !s.IsSignals)
                {
                    continue;
                }

                // Standard analysis: only graphs 22 to 25 change, taking the "_person" suffix;
                // other graphs use the resource name as is.
                if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                {
                    if (graph.Graphid is 22 or 23 or 24 or 25)
                    {
                        dataField += "_person";
                    }
                }
                else
                {
                    // Other analysis methods: the result-target option decides both which graphs
                    // are allowed and which suffix their field gets.
                    var valueResultsTarget = Network.NetworkResultTarget_DemandSensitivity.Option;

                    switch (graph.Graphid)
                    {
                        case 3:
                        case 8:
                        case 9:
                        case 12:
                        case 13:
                        case 14:
                        case 15:
                        case 16:
                        case 18:
                            // These graphs are skipped for result targets 2 and 3 and drawn
                            // unchanged for any other option.
                            if (valueResultsTarget is 2 or 3)
                            {
                                continue;
                            }
                            break;

                        case 7:
                        case 20:
                            // Graphs 7 and 20 are drawn only for result target 1, and then read
                            // the "_veh" field.
                            if (valueResultsTarget != 1)
                            {
                                continue;
                            }

                            dataField += "_veh";
                            break;

                        case 22:
                        case 23:
                        case 24:
                        case 25:
                            // Graphs 22 to 25 pick their field by target: 2 gives "_ped", 3 gives
                            // "_person", 1 gives "_veh". Any other option skips the graph, since
                            // the inner continue applies to the enclosing loop. Example: graph 23
                            // with target 2 reads the resource name plus "_ped".
                            switch (valueResultsTarget)
                            {
                                case 2:
                                    dataField += "_ped";
                                    break;

                                case 3:
                                    dataField += "_person";
                                    break;

                                case 1:
                                    dataField += "_veh";
                                    break;

                                default:
                                    continue;
                            }
                            break;
                    }
                }

                // If either shared maximum is set, every series in this pass gets a fixed axis
                // maximum, not only the graphs it was computed from.
                if (_maxDelay > 0 || _maxFlow > 0)
                {
                    autoScale = false;
                }

                // Added only for graphs that survived every skip rule, so the subtitle lists
                // exactly the drawn series.
                GraphSubtitle = CreateGraphSubtitle(graph.Graphid, GraphSubtitle);

                var axisHeader = GetAxisHeader(graph.Graphid);
                // The series colour comes from a resource keyed by graph id; GetAxisMinimum
                // returns -1 when the axis minimum should be left automatic.
                CreateLineChart(axisHeader, dataField, TryFindResource("brush_graph_" + graph.Graphid) as SolidColorBrush, GetAxisMinimum(graph.Graphid), autoScale);
            }

            // Appended even when no graph was drawn, in which case the subtitle is the line break
            // plus the results-for text, which may be empty.
            GraphSubtitle += "\r\n" + GetResultsForStr();

            // The no-options message is cleared on each refresh and shown again only while no
            // graph option is visible.
            paraNoOptions.Inlines.Clear();

            if (!selectedGraphs.Any())
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
            }
        }

        /// <summary>
        /// Returns the value-axis caption for a graph id, choosing units from the analysis method,
        /// the result target and the unit system; ids with no special case use the
        /// "graph_YAxisHeader_" resource.
        /// </summary>
        private string GetAxisHeader(int graphID)
        {
            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    // Pedestrian wording applies only outside standard analysis with a pedestrian
                    // result target; every other combination uses the percentile back-of-queue
                    // text.
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Average Back of Queue (ped)";
                    }
                    else
                    {
                        return string.Format(Network.stringPercentBackOfQueue + " (veh)", Array.Empty<object>());
                    }

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Average Back of Queue (" + Network.stringDistanceUnitWord + ")";
                    }
                    else
                    {
                        return string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ")", Array.Empty<object>());
                    }

                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    // Speed, cost and fuel captions are resource format strings filled with the
                    // unit text from the site or network.
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, NetworkSite.Site.stringSpeedUnit);

                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);

                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, NetworkSite.Site.stringFuelPerHourUnit);

                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    // Standard analysis always labels flows in persons; otherwise pedestrian and
                    // person targets get their own units, and other targets fall back to the
                    // resource caption.
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Demand Flow (Total) (ped/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }

                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Arrival Flow (Total) (ped/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }

                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Delay Control (Total) (ped-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }

                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Effective Stop (Total) (ped/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }

                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Three tiers: pedestrian units for non-standard pedestrian targets, person
                    // units for standard analysis or person targets, vehicle units for the rest;
                    // each tier picks the mile or kilometre unit string from Network.Units.
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string);
                        }
                        else
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string);
                        }
                    }

                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string);
                        }
                        else
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string);
                        }
                    }

                    if (Network.Units == (int)enumUnits.US)
                    {
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string);
                    }
                    else
                    {
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);
                    }

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Travel Time (Total) (ped-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }

                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                default:
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;
            }
        }

        /// <summary>
        /// Returns 0 to pin the axis at zero for these graphs and for ids 22 to 25; -1 tells
        /// CreateLineChart to leave the minimum automatic.
        /// </summary>
        private double GetAxisMinimum(int graphID)
        {
            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                case enumSIUserSettingsGraphSeriesProperites.StopRate:
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return 0.0;

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                case enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                    return -1.0;
            }

            if (graphID >= 22 && graphID <= 25)
            {
                return 0.0;
            }

            return -1.0;
        }

        /// <summary>
        /// Adds one line series bound to the site's graph tuples; the first call after CleanChart
        /// claims the left axis and each later call uses the right axis.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale)
        {
            // Binding by property path means the chart reads the yValue and X_value properties of
            // each tuple; a mistyped field name yields a series without plotted values rather than
            // a compile error.
            var series1 = new LineSeries
            {
                ItemsSource = NetworkSite.SiteOutputset.Output_graph_tuples,
                DependentValuePath = yValue,
                IndependentValuePath = _xPropertyName
            };

            // The markers get new brushes built from the colour rather than sharing the passed
            // brush object.
            var style = new Style(typeof(DataPoint))
            {
                Setters = {
                    new Setter(Control.BackgroundProperty, new SolidColorBrush(brush.Color)),
                    new Setter(Control.BorderBrushProperty, new SolidColorBrush(brush.Color))
                }
            };

            // An empty left title means no series has been placed yet in this rebuild, which is
            // why CleanChart must clear it first.
            if (leftAxisTitle.Text == string.Empty)
            {
                leftAxisTitle.Text = axisHeader;

                // A negative minimum, as GetAxisMinimum returns for most graphs, keeps the axis
                // minimum automatic.
                if (minAxis >= 0)
                {
                    leftAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    // The delay bound wins over the flow bound; the flow bound is used only when
                    // no delay bound was found. Example: _maxDelay 0 and _maxFlow 1800 give a
                    // maximum of 1800.
                    leftAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;
                series1.DependentRangeAxis = leftAxis;

                // Left-axis series draw circle markers and right-axis series triangle markers,
                // both templates taken from this element's resources.
                var axisStyle1 = new Setter(Control.TemplateProperty, Resources["circle"]);

                style.Setters.Add(axisStyle1);
            }
            else
            {
                // Every series after the first lands here, so with three or more graphs the right
                // axis title and colour belong to the last one added.
                rightAxisTitle.Text = axisHeader;

                if (minAxis >= 0)
                {
                    rightAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    rightAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                rightAxisTitle.Foreground = brush;

                rightAxisTitle.Margin = new Thickness(10);

                // CleanChart hides the right axis, so it becomes visible only once a second series
                // exists.
                rightAxis.Visibility = System.Windows.Visibility.Visible;

                rightAxis.Foreground = brush;

                series1.DependentRangeAxis = rightAxis;

                var axisStyle2 = new Setter(Control.TemplateProperty, Resources["triangle"]);
                style.Setters.Add(axisStyle2);
            }

            series1.DataPointStyle = style;

            lineChart.Series.Add(series1);
        }

        /// <summary>
        /// Appends one graph's description to the text built so far, adding " and " when that text
        /// is not empty. Example: "A" followed by a graph described as "B" gives "A and B".
        /// </summary>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle)
        {
            var runFor = "";

            if (graphSubtitle != string.Empty)
            {
                graphSubtitle += " and ";
            }

            // The " worst lane" tail is used only by the queue descriptions, and only for standard
            // analysis or a vehicle result target.
            if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
            {
                runFor = " worst lane";
            }

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    // Pedestrian wording needs both a non-standard method and a pedestrian target;
                    // otherwise the resource description is used.
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    }
                    else
                    {
                        return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
                    }

                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    }
                    else
                    {
                        return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
                    }

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + runFor;
                    }
                    else
                    {
                        return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (vehicles) for", Array.Empty<object>()) + runFor;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average Back of Queue (" + NetworkSite.Site.stringDistanceUnitWord + ") for" + runFor;
                    }
                    else
                    {
                        return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ") for", Array.Empty<object>()) + runFor;
                    }

                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    // Under standard analysis this graph always uses the resource description,
                    // unlike the delay, stop and travel-time totals below, which switch to person
                    // wording.
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            return graphSubtitle + "Total demand flow (pedestrians/h)";
                        }

                        if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            return graphSubtitle + "Total demand flow (persons/h)";
                        }
                    }

                    return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();

                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }

                    return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }

                    return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();

                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Same three-tier choice of pedestrian, person or vehicle distance units as
                    // GetAxisHeader, filled into the resource description.
                    if (Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard && Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + (Network.Units == (int)enumUnits.US
                            ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string)
                            : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string));
                    }

                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + (Network.Units == (int)enumUnits.US
                            ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string)
                            : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string));
                    }

                    return graphSubtitle + (Network.Units == (int)enumUnits.US
                        ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string)
                        : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string));

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                    }

                    if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }

                    return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();

                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, NetworkSite.Site.stringSpeedUnit);

                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    // These two descriptions are fixed text, independent of method and target.
                    return graphSubtitle + "Highest degree of saturation in any lane";

                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";

                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.CostUnit);

                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, NetworkSite.Site.stringFuelPerHourUnit);

                default:
                    return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
            }
        }

        /// <summary>
        /// Returns "Results for " plus the resource text for result targets 1 to 3 outside standard
        /// analysis; in every other case it returns an empty string.
        /// </summary>
        private string GetResultsForStr()
        {
            var resultsTitle = string.Empty;

            if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
            {
                return resultsTitle;
            }

            var valueResultsTarget = Network.NetworkResultTarget_DemandSensitivity.Option;

            switch (valueResultsTarget)
            {
                case 1:
                case 2:
                case 3:
                    // The resource key is built from the option number, so each of the three
                    // targets has its own text.
                    return resultsTitle = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisFor_{0}", valueResultsTarget))?.ToString();

                default:
                    return resultsTitle;
            }
        }

        /// <summary>
        /// Sets the X axis title and interval, GraphsTitle and the chart title from the analysis
        /// method; with no network, site or network output it changes nothing.
        /// </summary>
        private void CreateChartTitle()
        {
            NetworkOutput netOutput = null;
            var axisTitle = "";
            Sequence seqOutput;

            if (Network is null)
            {
                return;
            }

            netOutput = Network.NetworkOutput;

            if (NetworkSite is null || netOutput is null)
            {
                return;
            }

            // Both titles start empty so a method or option that matches no branch leaves them
            // empty instead of carrying over old text.
            axisTitle = "";
            GraphsTitle = "";

            // Method 0 titles from the cycle-time option, read from the site's current output
            // sequence when CoordinatedOption is 2 and from the network otherwise.
            if (netOutput.Analysis_method == 0)
            {
                if (NetworkSite.CoordinatedOption == 2)
                {
                    // The null-conditional only guards a missing output set; seqOutput is null
                    // when there is none, and neither option branch then runs.
                    seqOutput = NetworkSite.SiteOutputset?.CurrentOutputSequence.Sequence;

                    if (seqOutput?.Cycle_time_option == 1)
                    {
                        axisTitle = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                        xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                        // The interval never drops below 5. Example: an increment of 2 gives 5, an
                        // increment of 10 gives 10.
                        if (seqOutput.Optimum_cycle_time_increment <= 5)
                        {
                            xAxis.Interval = 5;
                        }
                        else
                        {
                            xAxis.Interval = seqOutput.Optimum_cycle_time_increment;
                        }

                        GraphsTitle = "Optimum Cycle Time";
                    }
                    else if (seqOutput?.Cycle_time_option == 4)
                    {
                        // Option 4 sets titles only and leaves the X axis interval as it was.
                        axisTitle = "Optimum Maximum Green Settings";
                        xAxis.Title = "Maximum Green Settings (percent)";
                        GraphsTitle = "Optimum Maximum Green Settings";
                    }
                }
                else if (!Network.HasNoCoordinatedSiteorCCG && netOutput.Cycle_time_option == 1)
                {
                    axisTitle = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                    if (Network.Optimum_cycle_time_increment <= 5)
                    {
                        xAxis.Interval = 5;
                    }
                    else
                    {
                        xAxis.Interval = Network.Optimum_cycle_time_increment;
                    }

                    GraphsTitle = "Optimum Cycle Time";
                }

                // Method 0 always ends here with " Results" appended, so a case matching no branch
                // shows just " Results".
                lineChart.Title = axisTitle + " Results";
                return;
            }

            switch (netOutput.Analysis_method)
            {
                case 1:
                    axisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
                    // The sensitivity parameter name fills the resource format string, and the
                    // interval starts at the group's increment.
                    xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName);
                    xAxis.Interval = Network.AnalysisData.SelectedSensitivityGroup.Increment;
                    GraphsTitle = "Sensitivity Analysis";

                    // A wide range floors the interval at 10, a narrow one at 5. Example: lower 0,
                    // upper 200 and increment 4 give 10; lower 0, upper 50 and increment 2 give 5.
                    if (Network.AnalysisData.SelectedSensitivityGroup.Upper - Network.AnalysisData.SelectedSensitivityGroup.Lower > 100)
                    {
                        if (xAxis.Interval < 10)
                        {
                            xAxis.Interval = 10;
                        }
                    }
                    else if (xAxis.Interval < 5)
                    {
                        xAxis.Interval = 5;
                    }
                    break;

                case 2:
                    axisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;

                    // Design lives longer than 25 years step the axis by 5, shorter ones by 1.
                    if (Network.AnalysisData.DesignLife.Years > 25)
                    {
                        xAxis.Interval = 5;
                    }
                    else
                    {
                        xAxis.Interval = 1;
                    }

                    GraphsTitle = "Design Life Analysis";
                    break;

                case 3:
                    axisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
                    GraphsTitle = "Flow Scale Analysis";

                    // Flow scale never sets the interval from its own increment; it only raises
                    // whatever interval the axis already has to 10 for ranges over 100 or to 5
                    // otherwise.
                    if (Network.AnalysisData.Flowscale.Upper - Network.AnalysisData.Flowscale.Lower > 100)
                    {
                        if (xAxis.Interval < 10)
                        {
                            xAxis.Interval = 10;
                        }
                    }
                    else if (xAxis.Interval < 5)
                    {
                        xAxis.Interval = 5;
                    }
                    break;
            }

            // Other methods end with the method's title, a space and the results-for text.
            lineChart.Title = axisTitle + " " + GetResultsForStr();
        }

        /// <summary>
        /// Returns the chart to an empty state so RefreshGraph and CreateLineChart can rebuild it
        /// from scratch.
        /// </summary>
        private void CleanChart()
        {
            lineChart.Width = 650;
            lineChart.Series.Clear();
            // Emptying the left title is what lets the next CreateLineChart claim the left axis.
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;
            // Null minimum and maximum put both axes back on automatic scaling until a series sets
            // them again.
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;
            leftAxis.Maximum = null;
            rightAxis.Maximum = null;
            leftAxis.Foreground = Brushes.Black;
            // The right axis stays hidden until CreateLineChart adds a second series.
            rightAxis.Visibility = Visibility.Hidden;
            // Only _maxDelay is reset here; RefreshGraph assigns _maxFlow on every path, but sets
            // _maxDelay only when a matching tuple exists, so this zero is its fallback.
            _maxDelay = 0;
        }

        /// <summary>
        /// Rebuilds the diagnostic message rows for the current site; RefreshGraph calls it before
        /// checking whether the site has output.
        /// </summary>
        private void generateReportDescription()
        {
            // Clear table of existing content.
            rowgroupDiagnosticMessages.Rows.Clear();

            // Add all diagnostics column rows for sites' iterations that have any.
            ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, null);
        }
    }
}
