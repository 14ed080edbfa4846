/*
 * Draws a WPF line chart of a network site's graph outputs for the current assign scheme, with a
 * subtitle and a chart title that describe the analysis. When the assign scheme changes, the
 * document subscribes to user graph-display changes and to the site's output-set changes. Each of
 * these events runs CleanChart, which resets axes and series, and then RefreshGraph, which adds
 * one LineSeries per visible graph option. CreateChartTitle picks the chart title, x-axis title
 * and interval from the analysis method. GetAxisHeader, GetAxisMinimum and CreateGraphSubtitle
 * turn a graph id into axis text, an axis floor and subtitle text. The first series added after a
 * clean goes on the left axis and each later one on the right, so CleanChart must run before every
 * refresh.
 */
using Microsoft.Win32;
using AlroVex.SI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteGraphFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteGraphFlowDoc : UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region private fields

        /// <summary>
        /// Name of the property on each output graph tuple that supplies the x value; every series
        /// built in CreateLineChart binds its independent values to it.
        /// </summary>
        private string _xPropertyName;

        /// <summary>
        /// Shared upper bound for the y axes when exactly two visible graphs have ids below 3: the
        /// largest worst-movement or average control delay across the output tuples, otherwise 0.
        /// CleanChart resets it to 0 before each rebuild.
        /// </summary>
        private double _maxDelay;
        /// <summary>
        /// Largest total demand flow across the output tuples when two visible graphs have id 10 or
        /// 19, otherwise 0; it only caps the axes when _maxDelay is 0.
        /// </summary>
        private double _maxFlow;

        #endregion

        #region Public fields
        /// <summary>
        /// Built up in RefreshGraph by joining one description per plotted graph with " and ",
        /// followed by a line break and the results-for text; emptied at the start of each refresh.
        /// </summary>
        public string GraphSubtitle = "";
        /// <summary>
        /// Short name of the analysis shown, set by CreateChartTitle; it stays empty when no branch
        /// there matches, for example analysis method 0 with neither an optimum cycle time nor a
        /// maximum green setting.
        /// </summary>
        public string GraphsTitle = "";
        #endregion

        #region Constructor
        public AssignNetworkSiteGraphFlowDoc()
        {
            _xPropertyName = "X_value";
            InitializeComponent();           
        }
        #endregion

        #region Events

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        /// <summary>
        /// Rewires the document when the assign scheme changes. Handlers from the previous scheme
        /// are removed first. Then, only if both a scheme and a network site are present, the chart
        /// is cleared, the handlers are added, and the content, title and graph are built in that
        /// order.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
            {
                // Removing the handler before adding it again keeps the static settings event from
                // calling this document's handler twice after a second scheme change; removing a
                // handler that was never added has no effect.
                UI.Classes.UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
                if (NetworkSite != null)
                {
                    NetworkSite.OutputsetChanged -= NwSite_OutputsetChanged;
                }
            }

            // With no scheme or no site, nothing is resubscribed and the chart keeps its previous
            // content.
            if ((AssignScheme != null) && (NetworkSite != null))
            {
                // Clearing first empties the axis titles, and RefreshGraph relies on an empty left
                // title to put the first series on the left axis.
                CleanChart();
                UI.Classes.UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
                NetworkSite.OutputsetChanged += NwSite_OutputsetChanged;
                CreateDocumentContent();
                CreateChartTitle(AssignScheme.NetworkOutput);
                RefreshGraph();
            }
        }

        /// <summary>
        /// Runs when the user changes which graphs are visible; the chart is rebuilt from scratch,
        /// so hidden series disappear and the left/right axis assignment starts again.
        /// </summary>
        private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
        {
            CleanChart();
            RefreshGraph();
        }

        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            // Any exception from the dispatch or the rebuild is caught and dropped, which leaves
            // the chart as far as the rebuild got.
            try
            {
                // Invoke runs the rebuild synchronously on the dispatcher's thread, so the chart
                // controls are only touched on the thread that owns them, whichever thread raised
                // the event.
                Dispatcher.Invoke(
                System.Windows.Threading.DispatcherPriority.Normal,
                () =>
                {
                    CleanChart();
                    CreateChartTitle(AssignScheme.NetworkOutput);
                    RefreshGraph();
                });
            }
            catch { }
        }

        #endregion

        #region Methods

        protected override void CreateDocumentContent()
        {
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;
        }

        /// <summary>
        /// Fills the chart from the site's output set. It hides the chart when there is no graph
        /// output and works out the shared axis maxima. Then, for each visible graph option, it
        /// finds the tuple property to plot, skips graphs that do not apply to the analysis, adds
        /// the graph's subtitle text and creates its series. It only adds series, so CleanChart
        /// must run before it.
        /// </summary>
        private void RefreshGraph()
        {
            Output_graph_tuple output;
            IEnumerable<UserSettings.Options_OutputGraph> graphs;
            NetworkOutput networkOutput;
            Outputset outputset;

            // Without a scheme or a site, nothing is redrawn and the existing series stay on the
            // chart.
            if (AssignScheme == null) { return; }

            if (NetworkSite == null) { return; }

            Site site = NetworkSite.Site;
            // The diagnostic notes are rebuilt even when there is no site output, because this
            // call comes before the SiteOutput check.
            generateReportDescription();

            if (SiteOutput == null) { return; }

            outputset = SiteOutput;

            // When the output set has no graph output, the chart is collapsed and the subtitle and
            // the no-options paragraph stay as they were.
            if ((outputset == null) || (!outputset.HasGraphOutput))
            {
                lineChart.Visibility = Visibility.Collapsed;
                return;
            }

            lineChart.Visibility = Visibility.Visible;

            // This is a deferred query, so every Count, foreach and Any below evaluates it again
            // against the current settings.
            graphs = UI.Classes.UserSettingsManager.Options_OutputGraphs.Where(table => table.Visible == true);

            // A shared delay maximum applies only when exactly two visible graphs have ids below
            // 3. Example: worst-movement delays that peak at 42.5 and average delays that peak at
            // 30 give _maxDelay 42.5, so both axes are capped at 42.5 and the two delay lines
            // share one scale.
            if (graphs.Count(g => g.Graphid < 3) == 2)
            {
                // Sorting in ascending order and taking the last item gives the tuple with the
                // highest value. With no tuples the result is null, and _maxDelay keeps its value,
                // which is 0 after CleanChart.
                output = outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average_worstmov).LastOrDefault();

                if (output != null)
                {
                    _maxDelay = output.Delay_control_average_worstmov;
                }

                output = outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average).LastOrDefault();

                // The average delay replaces the maximum only when it is larger.
                if ((output != null) && (output.Delay_control_average > _maxDelay))
                {
                    _maxDelay = output.Delay_control_average;
                }
            }
            else
            {
                _maxDelay = 0;
            }

            // The same idea applies to graphs 10 and 19: both axes get the largest total demand
            // flow as their maximum, unless a delay maximum is already set.
            if (graphs.Count(g => g.Graphid == 10 || g.Graphid == 19) == 2)
            {
                output = outputset.Output_graph_tuples.OrderBy(g => g.Demand_flow_total).LastOrDefault();
                _maxFlow = output.Demand_flow_total;
            }
            else
            {
                _maxFlow = 0;
            }

            GraphSubtitle = "";

            networkOutput = AssignScheme.NetworkOutput;

            foreach (UserSettings.Options_OutputGraph graph in graphs)
            {
                bool autoScale = true;
                // The resource maps the graph id to the tuple property name plotted on the y axis;
                // it is null when no resource exists for that id.
                string yValue = TryFindResource("graph_datafieldname_" + graph.Graphid) as string;

                // Graph 17 is plotted only for sites where IsSignals is true.
                if ((graph.Graphid == 17) && (!site.IsSignals))
                {
                    continue;
                }

                // Analysis method 0 plots the person-based variant of graphs 22 to 25 by adding a
                // suffix to the property name; other ids keep the plain name.
                if (networkOutput.Analysis_method == 0)
                {
                    switch (graph.Graphid)
                    {
                        case 22:
                        case 23:
                        case 24:
                        case 25:
                            yValue += "_person";
                            break;
                    }
                }
                else
                {
                    // For other analysis methods, the network's demand-sensitivity result target
                    // decides. Several graphs are dropped for pedestrian or person targets, and
                    // graph 7 is dropped only for persons. Graphs 22 to 25 get a _ped, _person or
                    // _veh suffix, or are dropped for any other target.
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
                        case 20:
                            if ((Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons))
                            {
                                // This continue applies to the enclosing foreach, so the graph
                                // gets neither subtitle text nor a series.
                                continue;
                            }
                            break;

                        case 7:
                            if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                            {
                                continue;
                            }
                            break;

                        case 22:
                        case 23:
                        case 24:
                        case 25:
                            if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                            {
                                yValue += "_ped";
                            }
                            else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                            {
                                yValue += "_person";
                            }
                            else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                            {
                                yValue += "_veh";
                            }
                            else
                            {
                                continue;
                            }
                            break;
                    }
                }

                // The flag is the same for every graph in this refresh, because both maxima are
                // fixed before the loop; when either maximum is set, each series' axis gets a
                // fixed maximum in CreateLineChart.
                if ((_maxDelay > 0) || (_maxFlow > 0))
                {
                    autoScale = false;
                }

                // Subtitle text is added only for graphs that reach this point, so skipped graphs
                // leave no trace in it.
                GraphSubtitle = CreateGraphSubtitle(graph.Graphid, GraphSubtitle, networkOutput);

                // The color resource keyed by graph id colors both the points and the axis, and
                // the order of the visible graphs decides which one ends up on the left axis.
                CreateLineChart(GetAxisHeader(graph.Graphid, networkOutput), yValue, TryFindResource("brush_graph_" + graph.Graphid) as SolidColorBrush, GetAxisMinimum(graph.Graphid), autoScale);
            }

            // For analysis method 0 the results-for text is empty, so the subtitle ends with a
            // bare line break.
            GraphSubtitle = GraphSubtitle + "\r\n" + GetResultsForStr(networkOutput);
            // The no-options message is cleared on every refresh that gets this far and added back
            // only when no graph is visible.
            paraNoOptions.Inlines.Clear();

            if (!graphs.Any())
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
            }
        }

        /// <summary>
        /// Returns the y-axis title for a graph id. Most cases either format the graph_YAxisHeader_
        /// resource for that id with a unit, or choose fixed text from the analysis method and
        /// result target. Method 0 uses person units, pedestrian and person targets use their own
        /// units, and anything else falls back to the plain resource, which may be null.
        /// </summary>
        private string GetAxisHeader(int graphID, NetworkOutput networkOutput)
        {
            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, NetworkSite.Site.stringSpeedUnit);
                
                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);
                
                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, NetworkSite.Site.stringFuelPerHourUnit);

                // Pedestrian wording is used only for a non-zero method with a pedestrian target;
                // every other case reports vehicles with the network's percentile back-of-queue
                // text.
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return "Average Back of Queue (ped)";
                    }
                    else
                    {
                        return string.Format(Network.stringPercentBackOfQueue + " (veh)");
                    }

                // Demand flow uses pers/h for method 0 and for the person target, ped/h for the
                // pedestrian target, and the resource header for any other target; arrival flow
                // below follows the same pattern.
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (networkOutput.Analysis_method == 0) 
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Demand Flow (Total) (ped/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Demand Flow (Total) (pers/h)";
                    }
                    else
                    {
                        return TryFindResource("graph_YAxisHeader_" + graphID) as string;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return "Average Back of Queue (" + Network.stringDistanceUnitWord + ")";
                    }
                    else
                    {
                        return string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ")");
                    }

                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (networkOutput.Analysis_method == 0) 
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Arrival Flow (Total) (ped/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Arrival Flow (Total) (pers/h)";
                    }
                    else
                    {
                        return TryFindResource("graph_YAxisHeader_" + graphID) as string;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return "Delay Control (Total) (ped-h/h)";
                    }
                    else if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }
                    else if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons))
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }
                    else
                    {
                        return TryFindResource("graph_YAxisHeader_" + graphID) as string;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return "Effective Stop (Total) (ped/h)";
                    }
                    else if (networkOutput.Analysis_method == 0)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }
                    else
                    {
                        return TryFindResource("graph_YAxisHeader_" + graphID) as string;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    // Travel distance picks one of six unit resources: pedestrian, vehicle or
                    // person distance per hour, each in miles when Network.Units is US and in
                    // kilometres otherwise. Method 0 and the person target both reach the person
                    // branch.
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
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
                    else if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                    {
                        if (Network.Units == (int)enumUnits.US)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string);
                        }
                        else
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);
                        }
                    }
                    else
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

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return "Travel Time (Total) (ped-h/h)";
                    }
                    else if (networkOutput.Analysis_method == 0)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }
                    else
                    {
                        return TryFindResource("graph_YAxisHeader_" + graphID) as string;
                    }

                default:
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;
            }
        }

        /// <summary>
        /// Returns the floor for a graph's axis. It is 0 for delay, stop rate, travel speed and
        /// degree of saturation. An id that matches none of the named cases gets 0 if it lies
        /// between 22 and 25 and -1 otherwise. CreateLineChart treats -1 as "leave the minimum
        /// unset", so the axis scales freely.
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
                    return 0;

                // These two return -1 explicitly, the same result the fallthrough below gives.
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                case enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                    return -1;
            }

            if ((graphID >= 22) && (graphID <= 25))
            {
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Adds one LineSeries bound to the site's output tuples, taking y values from yValue and x
        /// values from _xPropertyName. Whether the left axis title is empty decides the axis. The
        /// first series after CleanChart takes the left axis and a circle point template. Each
        /// later series takes the right axis and a triangle template and overwrites that axis's
        /// title, color and limits, so with three or more graphs the right axis reflects only the
        /// last one.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale)
        {
            LineSeries series = new LineSeries();
            series.ItemsSource = AssignScheme.GetNetworkSiteOutputset(NetworkSite).Output_graph_tuples;
            series.DependentValuePath = yValue;
            series.IndependentValuePath = _xPropertyName;
            Style pointStyle = new Style(typeof(DataPoint));

            // New brushes in the graph color are used for point fill and border; brush must not be
            // null, because its Color is read here.
            Setter setter1 = new Setter(
                Control.BackgroundProperty,
                new SolidColorBrush(brush.Color));

            Setter setter2 = new Setter(
                Control.BorderBrushProperty,
                new SolidColorBrush(brush.Color));

            pointStyle.Setters.Add(setter1);
            pointStyle.Setters.Add(setter2);


            if (leftAxisTitle.Text == string.Empty)
            {
                leftAxisTitle.Text = axisHeader;

                // A negative minimum, which GetAxisMinimum returns for most graphs, leaves the
                // axis minimum unset.
                if (minAxis >= 0)
                {
                    leftAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    // The delay maximum takes priority over the flow maximum. With _maxDelay 0 and
                    // _maxFlow 1800, the axis tops out at 1800; with _maxDelay 42.5, it tops out
                    // at 42.5 whatever the flow is.
                    leftAxis.Maximum = (_maxDelay == 0) ? _maxFlow : _maxDelay;
                }

                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;
                series.DependentRangeAxis = leftAxis;
                // The left-axis series takes its point shape from the circle entry in this
                // document's own resource dictionary.
                Setter setter = new Setter(Control.TemplateProperty, Resources["circle"]);
                pointStyle.Setters.Add(setter);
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
                    rightAxis.Maximum = (_maxDelay == 0) ? _maxFlow : _maxDelay;
                }

                rightAxisTitle.Foreground = brush;
                rightAxisTitle.Margin = new Thickness(10,10,10,10);
                // CleanChart hides the right axis, and it is shown again only once a second series
                // needs it.
                rightAxis.Visibility = Visibility.Visible;
                rightAxis.Foreground = brush;
                series.DependentRangeAxis = rightAxis;
                Setter setter = new Setter(Control.TemplateProperty, Resources["triangle"]);
                pointStyle.Setters.Add(setter);
            }

            series.DataPointStyle = pointStyle;
            lineChart.Series.Add(series);
        }


        /// <summary>
        /// Adds the description for one graph to the running subtitle, inserting " and " when text
        /// is already there. Fixed wording is returned for the pedestrian, person and vehicle
        /// cases. Cases that break out of the switch fall back to the graph_description_ resource
        /// for the id. Example: with "Average pedestrian delay (seconds)" already present and a
        /// pedestrian target, demand flow adds " and Total demand flow (pedestrians/h)".
        /// </summary>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle, NetworkOutput networkOutput)
        {
            string laneStr = string.Empty;

            if (graphSubtitle != string.Empty)
            {
                graphSubtitle = graphSubtitle + " and ";
            }

            // laneStr adds the words worst lane to queue descriptions for analysis method 0 or a
            // vehicle target; for other targets it stays empty, so the text ends in "for".
            if ((networkOutput.Analysis_method == 0) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles))
            {
                laneStr = " worst lane";
            }

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    }
                    break;

                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    }
                    break;

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + laneStr;
                    }
                    else
                    {
                        return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (vehicles) for") + laneStr;
                    }

                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (networkOutput.Analysis_method != 0)
                    {
                        if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            return graphSubtitle + "Total demand flow (pedestrians/h)";
                        }
                        else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            return graphSubtitle + "Total demand flow (persons/h)";
                        }
                    }
                    break;

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Average Back of Queue (" + NetworkSite.Site.stringDistanceUnitWord + ") for" + laneStr;
                    }
                    else
                    {
                        return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ") for") + laneStr;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                    }
                    else if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }
                    break;

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                    }
                    else if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }
                    else if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons))
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }
                    break;

                // The unit choice follows GetAxisHeader: the method-0 and person case is checked
                // before the vehicle fallback.
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + (Network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string));
                    }
                    else if ((networkOutput.Analysis_method == 0) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons))
                    {
                        return graphSubtitle + (Network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string));
                    }
                    else
                    {
                        return graphSubtitle + (Network.Units == (int)enumUnits.US ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string));
                    }

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if ((networkOutput.Analysis_method != 0) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians))
                    {
                        return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                    }
                    else if (networkOutput.Analysis_method == 0)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }
                    break;

                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, NetworkSite.Site.stringSpeedUnit);

                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return graphSubtitle + "Highest degree of saturation in any lane";

                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";

                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.CostUnit);

                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, NetworkSite.Site.stringFuelPerHourUnit);
            }

            // The null-conditional ToString turns a missing resource into null, which string
            // concatenation treats as empty, so the subtitle is returned unchanged.
            return graphSubtitle + (TryFindResource("graph_description_" + graphID))?.ToString();
        }

        /// <summary>
        /// Returns the text label for analysis results
        /// </summary>
        /// <param name="networkOutput"></param>
        /// <returns></returns>
        private string GetResultsForStr(NetworkOutput networkOutput)
        {
            string resultsFor = string.Empty;

            // Analysis method 0 always yields the empty string.
            if (networkOutput.Analysis_method == 0)
            {
                return resultsFor;
            }

            // Targets 1 to 3 give "Results for " followed by the matching dialog resource, and any
            // other option returns empty; a missing resource leaves only the "Results for "
            // prefix.
            switch (Network.NetworkResultTarget_DemandSensitivity.Option)
            {
                case 1:
                    return resultsFor = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisFor_{0}", 1)));

                case 2:
                    return resultsFor = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisFor_{0}", 2)));

                case 3:
                    return resultsFor = "Results for " + (TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisFor_{0}", 3)));
            }

            return resultsFor;
        }

        /// <summary>
        /// Sets the chart title, the x-axis title and interval, and GraphsTitle from the analysis
        /// method of the given output. Method 0 covers optimum cycle time or maximum green settings
        /// and ends with " Results". Methods 1, 2 and 3 are sensitivity, design life and flow
        /// scale, and end with the results-for label. Any null guard returns with the previous
        /// titles kept.
        /// </summary>
        private void CreateChartTitle(NetworkOutput networkOutput)
        {
            string chartTitle;

            #region Determine chart title and axis title

            if (Network == null) { return; }

            NetworkOutput networkSetup = networkOutput;

            if (AssignScheme == null) { return; }

            if (this.NetworkSite == null) { return; }

            if (networkSetup == null) { return; }

            chartTitle = "";
            GraphsTitle = "";

            if (networkSetup.Analysis_method == 0)
            {
                if (NetworkSite.CoordinatedOption == 2)
                {
                    // With coordinated option 2, the settings come from the site's current output
                    // sequence. A null SiteOutput makes outputSequence null, and then the
                    // null-conditional tests below match neither branch.
                    Sequence outputSequence = SiteOutput?.CurrentOutputSequence.Sequence;

                    if (outputSequence?.Cycle_time_option == 1)
                    {
                        chartTitle = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                        xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                        // The interval is the optimum cycle time increment, but never below 5: an
                        // increment of 10 gives 10, and an increment of 2 gives 5.
                        if (outputSequence.Optimum_cycle_time_increment > 5)
                        {
                            xAxis.Interval = outputSequence.Optimum_cycle_time_increment;
                        }
                        else
                        {
                            xAxis.Interval = 5;
                        }

                        GraphsTitle = "Optimum Cycle Time";
                    }
                    else if (outputSequence?.Cycle_time_option == 4)
                    {
                        chartTitle = "Optimum Maximum Green Settings";
                        xAxis.Title = "Maximum Green Settings (percent)";
                        GraphsTitle = "Optimum Maximum Green Settings";
                    }
                }
                else if ((!Network.HasNoCoordinatedSiteorCCG) && (networkSetup.Cycle_time_option == 1))
                {
                    // Outside coordinated option 2, the network-level setting applies, but only
                    // when HasNoCoordinatedSiteorCCG is false and the output's cycle time option
                    // is 1; the same floor of 5 then applies to the network's increment.
                    chartTitle = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                    if (Network.Optimum_cycle_time_increment > 5)
                    {
                        xAxis.Interval = Network.Optimum_cycle_time_increment;
                    }
                    else
                    {
                        xAxis.Interval = 5;
                    }

                    GraphsTitle = "Optimum Cycle Time";
                }

                // Method 0 returns here without the results-for text. If no branch matched, the
                // title is just " Results" and the x-axis keeps its previous title and interval.
                lineChart.Title = chartTitle + " Results";
                return;
            }

            if (networkSetup.Analysis_method == 2)
            {
                chartTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;

                // Design lives of up to 25 years get a tick every year; longer ones get a tick
                // every 5 years.
                if (Network.AnalysisData.DesignLife.Years <= 25)
                {
                    xAxis.Interval = 1;
                }
                else
                {
                    xAxis.Interval = 5;
                }

                GraphsTitle = "Design Life Analysis";
            }
            else if (networkSetup.Analysis_method == 1)
            {
                chartTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
                xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName);
                // The sensitivity increment is the starting interval, then it is raised to at
                // least 10 for ranges wider than 100, or to at least 5 otherwise. Example: lower
                // 50, upper 200 and increment 5 give a range of 150 and an interval of 10; lower
                // 0, upper 50 and increment 2 give 5.
                xAxis.Interval = Network.AnalysisData.SelectedSensitivityGroup.Increment;
                GraphsTitle = "Sensitivity Analysis";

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
            }
            else if (networkSetup.Analysis_method == 3)
            {
                chartTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
                xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
                GraphsTitle = "Flow Scale Analysis";

                // Flow scale does not set its own interval; the same floors are applied to
                // whatever interval the axis already has.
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
            }

            #endregion

            // Methods 1 to 3 end with the results-for label; any other non-zero method leaves the
            // title as a single space followed by that label.
            lineChart.Title = chartTitle + " " + GetResultsForStr(networkOutput);
        }

        /// <summary>
        /// Resets the chart for a full rebuild: fixed width, no series, empty axis titles so the
        /// next series goes left, automatic axis limits, a black left axis, a hidden right axis and
        /// no delay maximum. _maxFlow is not reset here, because RefreshGraph assigns it on every
        /// pass that reaches the graph-output check.
        /// </summary>
        private void CleanChart()
        {
            lineChart.Width = 650;
            lineChart.Series.Clear();
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;
            leftAxis.Maximum = null;
            rightAxis.Maximum = null;
            leftAxis.Foreground = Brushes.Black;
            rightAxis.Visibility = Visibility.Hidden;
            _maxDelay = 0;
        }

        /// <summary>
        /// Clears the diagnostic message rows and refills them through ReportCommon, so notes do
        /// not pile up across refreshes.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();

            UI.Reports.ReportCommon.AddAWSCAndUnsettledResultNote(NetworkSite, rowgroupDiagnosticMessages, AssignScheme);
        }
        #endregion
    }
}
