/*
 * Draws a line chart of the per-run output tuples of the first sorted site of the current network
 * CCG, with one series for each visible graph option in the user settings. CreateDocumentContent
 * runs three steps in order: CleanChart resets the axes, CreateChartTitle sets the x axis and
 * titles from the analysis method, and RefreshGraph adds the series. The first series added goes
 * on the left axis and every later one on the right, so the order of calls matters. RefreshGraph
 * computes _maxDelay and _maxFlow, and CreateLineChart reads them to fix axis maxima. A
 * settings-change event redraws only the series.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGGraphFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGGraphFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Name of the tuple property used as the independent (x) value path of every series; it is
        /// set once in the constructor.
        /// </summary>
        private string _xPropertyName;
        /// <summary>
        /// Shared axis maximum used when exactly two visible graphs have ids below 3; 0 means no
        /// shared delay maximum. Only RefreshGraph writes it, and CreateLineChart reads it.
        /// </summary>
        private double _maxDelay;
        /// <summary>
        /// Shared axis maximum used when graphs 10 and 19 are both visible; 0 means no shared flow
        /// maximum. CreateLineChart uses it only when _maxDelay is 0.
        /// </summary>
        private double _maxFlow;

        /// <summary>
        /// Rebuilt on every RefreshGraph: each plotted graph's description is joined with " and ",
        /// then a line break and the results-for text are appended.
        /// </summary>
        public string GraphSubtitle;
        /// <summary>
        /// Set by CreateChartTitle to a short name of the analysis kind; it stays empty when no
        /// branch there matches.
        /// </summary>
        public string GraphsTitle;
        public NetworkSiteCCGGraphFlowDoc() : base()
        {
            _xPropertyName = "X_value";
            GraphSubtitle = "";
            GraphsTitle = "";
            InitializeComponent();
        }

        /// <summary>
        /// Creates FlowDocument from NetworkSite structure, which is called
        /// after SiteData loaded in '[BaseNetworkCCGOutputFlowDocument]' class.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The order matters. CleanChart empties leftAxisTitle, which CreateLineChart treats as
            // the sign that no left series exists yet. CreateChartTitle sets the x axis before
            // RefreshGraph adds series.
            CleanChart();
            CreateChartTitle();
            RefreshGraph();
        }

        /// <summary>
        /// Called when the NetworkCCG dependency property changes. The handler is removed for the
        /// old value before it is added for the new one, so replacing one CCG with another leaves a
        /// single subscription. Setting the property to null only unsubscribes.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.NetworkCCGPropertyChanged(e);

            if (e.OldValue != null)
            {
                UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
            }

            if (NetworkCCG != null)
            {
                UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
            }
        }

        /// <summary>
        /// Redraws the series after the graph display options change, without rebuilding the chart
        /// title. CleanChart must run first, or new series would pile onto the old ones and all of
        /// them would go on the right axis.
        /// </summary>
        private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, System.EventArgs e)
        {
            // Redraw graph
            CleanChart();
            RefreshGraph();
        }

        /// <summary>
        /// Puts the chart back to its default state: width 650, no series, empty axis titles,
        /// unbounded y axes, black left axis and hidden right axis.
        /// </summary>
        public void CleanChart()
        {
            lineChart.Width = 650;
            lineChart.Series.Clear();
            // An empty left title tells CreateLineChart to put the next series on the left axis.
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;
            leftAxis.Maximum = null;
            rightAxis.Maximum = null;
            leftAxis.Foreground = Brushes.Black;
            // The right axis is shown again only when CreateLineChart adds a second series.
            rightAxis.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Adds one series per visible, applicable graph option. It returns without drawing when
        /// there is no CCG or the first site has no output set.
        /// </summary>
        public void RefreshGraph()
        {
            Outputset outputset;

            if (NetworkCCG == null)
            {
                return;
            }

            // Reads the same first-site output set that CreateLineChart binds as ItemsSource.
            // First() expects at least one sorted site.
            outputset = NetworkCCG.SortedNetworkSites.First().SiteOutputset;

            if (outputset == null)
            {
                return;
            }

            // Clear the diagnostic messages at the end of the Report Fragment.
            generateReportDescription();

            // The query is deferred, so each Count, foreach and Any below enumerates
            // Options_OutputGraphs again and filters it for Visible.
            var userSettingsGraphs = UserSettingsManager.Options_OutputGraphs
                .Where(table =>
                 {
                     return table.Visible;
                 }
              );

            // When exactly two visible graphs have ids below 3, both axes share the largest delay.
            // For example, a highest worst-movement delay of 42.5 and a highest average delay of
            // 30.1 give _maxDelay = 42.5.
            if (userSettingsGraphs.Count(g => g.Graphid < 3) == 2)
            {
                // Sorting ascending and taking LastOrDefault gives the tuple with the highest
                // value, or null when there are no tuples.
                Output_graph_tuple worstMovementTuple = outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average_worstmov).LastOrDefault();

                if (worstMovementTuple != null)
                {
                    _maxDelay = worstMovementTuple.Delay_control_average_worstmov;
                }

                Output_graph_tuple averageDelayTuple = outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average).LastOrDefault();

                if (averageDelayTuple != null && averageDelayTuple.Delay_control_average > _maxDelay)
                {
                    _maxDelay = averageDelayTuple.Delay_control_average;
                }
            }
            else
            {
                _maxDelay = 0;
            }

            // When graphs 10 and 19 are both visible, the shared maximum is the highest total
            // demand flow among the tuples, or 0 when there are none.
            if (userSettingsGraphs.Count(g => g.Graphid == 10 || g.Graphid == 19) == 2)
            {
                Output_graph_tuple maxFlowTuple = outputset.Output_graph_tuples.OrderBy(g => g.Demand_flow_total).LastOrDefault();
                _maxFlow = maxFlowTuple != null ? maxFlowTuple.Demand_flow_total : 0;
            }
            else
            {
                _maxFlow = 0;
            }

            // Starting empty means CreateGraphSubtitle adds no leading " and " for the first
            // graph.
            GraphSubtitle = "";

            foreach (Options_OutputGraph g in userSettingsGraphs)
            {
                bool autoScale = true;
                // The data field name comes from the resource "graph_datafieldname_<id>". For ids
                // 22 to 25 a suffix is appended below to choose the tuple property.
                var dataFieldname = TryFindResource("graph_datafieldname_" + g.Graphid) as string;

                // Ids 8 and 9 are never plotted here, but they still count as visible for the
                // no-options message at the end.
                if (g.Graphid == 8 || g.Graphid == 9)
                {
                    continue;
                }

                // For non-standard analyses, the demand-sensitivity result option filters graphs.
                // Options 2 and 3 drop ids 3, 18, 20 and 12 to 16. Option 3 also drops id 7.
                if (NetworkCCG.Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard)
                {
                    var resultOption = Network.NetworkResultTarget_DemandSensitivity.Option;

                    // Ids 12 to 16 are matched as a range, so this rule covers any id added inside
                    // it.
                    if (g.Graphid == 3 || g.Graphid == 18 || g.Graphid == 20 || (g.Graphid >= 12 && g.Graphid <= 16))
                    {
                        if (resultOption == 2 || resultOption == 3)
                        {
                            continue;
                        }
                    }
                    else if (g.Graphid == 7)
                    {
                        if (resultOption == 3)
                        {
                            continue;
                        }
                    }
                    else if (g.Graphid >= 22 && g.Graphid <= 25)
                    {
                        // For ids 22 to 25 the field suffix follows the option: 1 gives "_veh", 2
                        // gives "_ped", 3 gives "_person". Any other option skips the graph.
                        if (resultOption == 2)
                        {
                            dataFieldname += "_ped";
                        }
                        else if (resultOption == 3)
                        {
                            dataFieldname += "_person";
                        }
                        else if (resultOption == 1)
                        {
                            dataFieldname += "_veh";
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                else if (g.Graphid >= 22 && g.Graphid <= 25)
                {
                    // Under the standard analysis, ids 22 to 25 always plot the "_person" field.
                    dataFieldname += "_person";
                }

                // If either shared maximum is positive, every series in this pass gets a fixed
                // maximum, not only the delay or flow series.
                if (_maxDelay > 0 || _maxFlow > 0)
                {
                    autoScale = false;
                }

                // The subtitle is extended only for graphs that reach this point, so skipped
                // graphs add no text.
                GraphSubtitle = CreateGraphSubtitle(g.Graphid, GraphSubtitle);

                // The brush comes from the resource "brush_graph_<id>". CreateLineChart reads its
                // Color, so that resource has to resolve to a SolidColorBrush.
                CreateLineChart(GetAxisHeader(g.Graphid), dataFieldname, TryFindResource("brush_graph_" + g.Graphid) as SolidColorBrush, GetAxisMinimum(g.Graphid), autoScale);
            }

            // The results-for text is empty under the standard analysis, so the subtitle then ends
            // with a bare line break.
            GraphSubtitle = string.Concat(GraphSubtitle, "\r\n", GetResultsForStr());
            // The paragraph is cleared on every refresh. The message appears only when no graph is
            // visible at all, not when every visible graph was skipped.
            paraNoOptions.Inlines.Clear();

            // if Graph display count == 0 -> show display message
            if (!userSettingsGraphs.Any())
            {
                paraNoOptions.Inlines.Add((TryFindResource("outputGraphsNoOptionsSelected") as string));
            }
        }

        /// <summary>
        /// Chooses the y-axis title for a graph id. Several cases switch to pedestrian ("ped") or
        /// person ("pers") units by analysis method and result option. Cases that break, such as
        /// DemandFlow_Total with method 1 and option 1, fall through to the resource
        /// "graph_YAxisHeader_&lt;id&gt;".
        /// </summary>
        private string GetAxisHeader(int graphID)
        {
            var analysisMethod = Network.NetworkOutput.Analysis_method;
            var resultOption = Network.NetworkResultTarget_DemandSensitivity.Option;

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return "Average Back of Queue (ped)";
                    }
                    // string.Format is called with no arguments, so the percentile text must
                    // contain no {n} placeholders or unescaped braces, or a FormatException is
                    // thrown.
                    return string.Format(Network.stringPercentBackOfQueue + " (veh)", new object[] { });
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (analysisMethod == 0)
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }
                    if (resultOption == 2)
                    {
                        return "Demand Flow (Total) (ped/h)";
                    }
                    if (resultOption == 3)
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    // The header resources for speed, cost and fuel hold a {0} slot that is filled
                    // with the network's unit text.
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringSpeedUnit);
                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);
                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringFuelUnitWord);
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                case enumSIUserSettingsGraphSeriesProperites.Capacity_TotalEffective:
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return "Average Back of Queue (" + Network.stringDistanceUnitWord + ")";
                    }
                    return string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ")", new object[] { });
                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (analysisMethod == 0)
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }
                    if (resultOption == 2)
                    {
                        return "Arrival Flow (Total) (ped/h)";
                    }
                    if (resultOption == 3)
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (analysisMethod == 0)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }
                    if (resultOption == 2)
                    {
                        return "Delay Control (Total) (ped-h/h)";
                    }
                    if (resultOption == 3)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (analysisMethod == 0)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }
                    if (resultOption == 2)
                    {
                        return "Effective Stop (Total) (ped/h)";
                    }
                    if (resultOption == 3)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Travel distance uses three unit families: pedestrian units for a non-zero
                    // method with option 2, person units for method 0 or option 3, and vehicle
                    // units otherwise. Each family has a US miles form and a kilometre form.
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string);
                        }
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string);
                    }
                    if (analysisMethod == 0 || resultOption == 3)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string);
                        }
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string);
                    }
                    if (Network.Units == (int)enumUnits.US)
                    {
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string);
                    }
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);
                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (analysisMethod == 0)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }
                    if (resultOption == 2)
                    {
                        return "Travel Time (Total) (ped-h/h)";
                    }
                    if (resultOption == 3)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.SpeedEfficiency:
                case enumSIUserSettingsGraphSeriesProperites.LevelOfService:
                    break;
            }
            // The fallback for every id not handled above, and for cases that broke out of the
            // switch.
            return TryFindResource("graph_YAxisHeader_" + graphID) as string;
        }

        /// <summary>
        /// Returns 0 to pin the axis at zero, or -1 to leave the minimum unset, because
        /// CreateLineChart applies minAxis only when it is 0 or more. Queue_Percentile_Veh and
        /// PerformanceIndex return -1 explicitly, the same as ids outside 22 to 25 with no case.
        /// Ids 22 to 25 get 0.
        /// </summary>
        private double GetAxisMinimum(int graphID)
        {
            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {

                case enumSIUserSettingsGraphSeriesProperites.StopRate:
                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return 0;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                case enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                    return -1;
            }

            if (graphID >= 22 && graphID <= 25)
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Builds a line series bound to the first site's output tuples, with yValue as the
        /// dependent path. The first call after CleanChart uses the left axis with circle markers.
        /// Each later call uses the right axis with triangle markers and overwrites the right title
        /// and colour, so with three series the right axis shows the last header.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale)
        {
            // Check WPF Tool Kit: https://wpftoolkit.codeplex.com/releases

            Style pointStyle;
            LineSeries newSeries = new LineSeries();

            newSeries.ItemsSource = NetworkCCG.SortedNetworkSites.First().SiteOutputset.Output_graph_tuples;
            newSeries.DependentValuePath = yValue;
            newSeries.IndependentValuePath = _xPropertyName;

            pointStyle = new Style(typeof(DataPoint));
            // Fresh brushes are made from the colour, so the data points get their own brush
            // objects with the same colour as the resource brush.
            pointStyle.Setters.Add(new Setter(Control.BackgroundProperty, new SolidColorBrush(brush.Color)));
            pointStyle.Setters.Add(new Setter(Control.BorderBrushProperty, new SolidColorBrush(brush.Color)));

            // An empty left title means no series has claimed the left axis since the last
            // CleanChart.
            if (leftAxisTitle.Text == string.Empty)
            {
                leftAxisTitle.Text = axisHeader;

                if (minAxis >= 0)
                {
                    leftAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    // Force maximum delay/flow to be the same for left and right
                    leftAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;

                newSeries.DependentRangeAxis = leftAxis;

                // The marker template is taken from this control's own resource dictionary under
                // the key "circle". Right-axis series use "triangle".
                Setter templateSetter = new Setter(Control.TemplateProperty, Resources["circle"]);

                pointStyle.Setters.Add(templateSetter);
            }
            else
            {
                rightAxisTitle.Text = axisHeader;

                if (minAxis >= 0)
                {
                    rightAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    // Force maximum delay/flow to be the same for left and right
                    rightAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                rightAxisTitle.Foreground = brush;
                rightAxisTitle.Margin = new Thickness(10);
                // This shows the right axis that CleanChart hid, so it appears only when a second
                // series exists.
                rightAxis.Visibility = Visibility.Visible;
                rightAxis.Foreground = brush;

                newSeries.DependentRangeAxis = rightAxis;

                Setter templateSetter = new Setter(Control.TemplateProperty, Resources["triangle"]);

                pointStyle.Setters.Add(templateSetter);
            }

            newSeries.DataPointStyle = pointStyle;
            lineChart.Series.Add(newSeries);
        }

        /// <summary>
        /// Creates a descriptive summary of the selection (graphs) of the analysis
        /// </summary>
        /// <param name="graphID"></param>
        /// <param name="graphSubtitle"></param>
        /// <returns></returns>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle)
        {
            string webString;
            var analysisMethod = Network.NetworkOutput.Analysis_method;
            var resultOption = Network.NetworkResultTarget_DemandSensitivity.Option;

            // A separator is added only after an earlier description, so the first graph starts
            // without one.
            if (graphSubtitle != string.Empty)
            {
                graphSubtitle += " and ";
            }

            webString = "";
            // The " worst lane" tail is used only by the queue descriptions, and only for method 0
            // or result option 1.
            if (analysisMethod == 0 || resultOption == 1)
            {
                webString = " worst lane";
            }

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + webString;
                    }
                    return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (vehicles) for", new object[] { }) +
                        webString;
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (analysisMethod != 0)
                    {
                        if (resultOption == 2)
                        {
                            return graphSubtitle + "Total demand flow (pedestrians/h)";
                        }
                        if (resultOption == 3)
                        {
                            return graphSubtitle + "Total demand flow (persons/h)";
                        }
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        return graphSubtitle + "Average Back of Queue (" + Network.stringDistanceUnitWord + ") for" + webString;
                    }
                    // Like the axis header, this percentile format call has no arguments, so the
                    // text must not contain format placeholders.
                    return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ") for", new object[] { }) + webString;
                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (analysisMethod == 0)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }
                    if (resultOption == 2)
                    {
                        return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                    }
                    if (resultOption == 3)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (analysisMethod == 0)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }
                    if (resultOption == 2)
                    {
                        return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                    }
                    if (resultOption == 3)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    if (analysisMethod != 0 && resultOption == 2)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return graphSubtitle +
                                string.Format(TryFindResource("graph_description_" + graphID) as string,
                                    TryFindResource("unitstring_PedMile_H") as string);
                        }

                        return graphSubtitle +
                            string.Format(TryFindResource("graph_description_" + graphID) as string,
                                TryFindResource("unitstring_PedKm_H") as string);
                    }

                    if (analysisMethod == 0 || resultOption == 3)
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return graphSubtitle +
                                string.Format(TryFindResource("graph_description_" + graphID) as string,
                                    TryFindResource("unitstring_PersMile_H") as string);
                        }

                        return graphSubtitle +
                            string.Format(TryFindResource("graph_description_" + graphID) as string,
                                TryFindResource("unitstring_PersKm_H") as string);
                    }

                    if (Network.Units == (int)enumUnits.US)
                    {
                        return graphSubtitle +
                            string.Format(TryFindResource("graph_description_" + graphID) as string,
                                TryFindResource("unitstring_VehMile_H") as string);
                    }

                    return graphSubtitle +
                        string.Format(TryFindResource("graph_description_" + graphID) as string,
                            TryFindResource("unitstring_VehKm_H") as string);
                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (analysisMethod == 0)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }
                    if (resultOption == 2)
                    {
                        return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                    }
                    if (resultOption == 3)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }
                    break;
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string,
                               Network.stringSpeedUnit);
                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle +
                           string.Format(TryFindResource("graph_description_" + graphID) as string,
                               Network.CostUnit);
                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return graphSubtitle +
                           string.Format(TryFindResource("graph_description_" + graphID) as string,
                               Network.stringFuelPerHourUnit);
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return graphSubtitle + "Highest degree of saturation in any lane";
                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";
            }

            // Default
            return graphSubtitle + (TryFindResource("graph_description_" + graphID))?.ToString();
        }

        /// <summary>
        /// Gives "Results for " plus the dialog text for result options 1 to 3. It gives an empty
        /// string for the standard analysis method or any other option.
        /// </summary>
        private string GetResultsForStr()
        {
            string returnStr;

            returnStr = string.Empty;

            if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
            {
                return returnStr;
            }

            switch (Network.NetworkResultTarget_DemandSensitivity.Option)
            {
                case 1:
                    returnStr = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 1)))?.ToString();
                    break;
                case 2:
                    returnStr = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 2)))?.ToString();
                    break;
                case 3:
                    returnStr = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 3)))?.ToString();
                    break;
            }

            return returnStr;
        }

        /// <summary>
        /// Sets the x-axis title and interval, GraphsTitle and lineChart.Title from the analysis
        /// method. It returns early under the same conditions as RefreshGraph. Method 0 either uses
        /// the network-level cycle time option or, for a single CCG, the first site's current
        /// output sequence.
        /// </summary>
        public void CreateChartTitle()
        {
            string webString;
            NetworkOutput networkOutput = null;
            Output_sequence outputSequence = null;
            double? intervalValue;
            double interval;

            if (NetworkCCG == null)
            {
                return;
            }

            if (NetworkCCG.SortedNetworkSites.First().SiteOutputset == null)
            {
                return;
            }

            webString = "";
            GraphsTitle = "";

            networkOutput = Network.NetworkOutput;

            if (networkOutput.Analysis_method == 0)
            {
                if (!Network.HasNoCoordinatedSiteorCCG && networkOutput.Cycle_time_option == 1)
                {
                    webString = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                    // The interval is never below 5: an increment of 10 gives 10, and an increment
                    // of 3 gives 5.
                    if (Network.Optimum_cycle_time_increment > 5)
                    {
                        xAxis.Interval = Network.Optimum_cycle_time_increment;
                    }
                    else
                    {
                        xAxis.Interval = 5;
                    }

                    GraphsTitle = "Optimum Cycle Time";
                    lineChart.Title = webString + " Results";
                }
                else if (networkOutput.Single_ccg == 1)
                {
                    // For a single CCG, the cycle time option comes from the current output
                    // sequence. Options other than 1 and 4 leave webString empty.
                    outputSequence = NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

                    if (outputSequence != null)
                    {
                        if (outputSequence.Cycle_time_option == 1)
                        {
                            webString = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                            xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                            if (outputSequence.Sequence.Optimum_cycle_time_increment > 5)
                            {
                                xAxis.Interval = outputSequence.Sequence.Optimum_cycle_time_increment;
                            }
                            else
                            {
                                xAxis.Interval = 5;
                            }

                            GraphsTitle = "Optimum Cycle Time";
                        }
                        else if (outputSequence.Cycle_time_option == 4)
                        {
                            webString = "Optimum Maximum Green Settings";
                            xAxis.Title = "Maximum Green Settings (percent)";
                            GraphsTitle = "Optimum Maximum Green Settings";
                        }
                    }

                    lineChart.Title = webString + " Results";
                }
            }

            // This switch runs after the method-0 block above. Method 0 matches none of its cases,
            // so only the final assignment of lineChart.Title still applies to it.
            switch (networkOutput.Analysis_method)
            {
                case 2:

                    webString = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;

                    // Design lives longer than 25 years get an interval of 5, so the axis labels
                    // stay readable. Shorter ones get one label per year.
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

                case 1:

                    webString = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
                    xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName);
                    // The interval starts at the group's increment and is raised to at least 10
                    // when the range is wider than 100, or at least 5 otherwise. For example,
                    // range 0 to 200 with increment 4 gives 10, and range 0 to 50 with increment 8
                    // stays 8.
                    xAxis.Interval = Network.AnalysisData.SelectedSensitivityGroup.Increment;
                    GraphsTitle = "Sensitivity Analysis";

                    if (Network.AnalysisData.SelectedSensitivityGroup.Upper - Network.AnalysisData.SelectedSensitivityGroup.Lower > 100)
                    {
                        intervalValue = xAxis.Interval;
                        interval = 10;

                        // Interval is a nullable double. If it is null, the lifted comparison is
                        // false and the interval stays null.
                        if (intervalValue < interval)
                        {
                            xAxis.Interval = 10;
                        }
                    }
                    else
                    {
                        intervalValue = xAxis.Interval;
                        interval = 5;

                        if (intervalValue < interval)
                        {
                            xAxis.Interval = 5;
                        }
                    }
                    break;

                case 3:

                    webString = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
                    GraphsTitle = "Flow Scale Analysis";

                    // This case never sets the interval first, so the minimum of 10 or 5 is
                    // applied to whatever value the axis already holds.
                    if (Network.AnalysisData.Flowscale.Upper - Network.AnalysisData.Flowscale.Lower > 100)
                    {
                        intervalValue = xAxis.Interval;
                        interval = 10;

                        if (intervalValue < interval)
                        {
                            xAxis.Interval = 10;
                        }
                    }
                    else
                    {
                        intervalValue = xAxis.Interval;
                        interval = 5;

                        if (intervalValue < interval)
                        {
                            xAxis.Interval = 5;
                        }
                    }
                    break;
            }

            // Assigned for every analysis method, so this is the title that remains: webString, a
            // space, then the results-for text.
            lineChart.Title = webString + " " + GetResultsForStr();
        }

        /// <summary>
        /// Clears the diagnostic messages of the report.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();
        }
    }
}
