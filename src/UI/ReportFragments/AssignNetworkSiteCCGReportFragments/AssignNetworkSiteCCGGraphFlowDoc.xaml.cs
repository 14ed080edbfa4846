/*
 * Draws a line chart of one output set's graph tuples, the set of the first sorted network site in
 * the assign scheme, and writes the chart title, subtitle and placeholder messages around it.
 * CreateDocumentContent runs CleanChart, then CreateChartTitle, then RefreshGraph, and a change to
 * the graph display settings repeats CleanChart and RefreshGraph. RefreshGraph draws series only
 * when exactly two visible graphs have ids other than 10 and 19. It resolves each graph's data
 * field, axis header, axis minimum and scaling, then hands them to CreateLineChart, which puts the
 * first series on the left axis and the second on the right. The fields _maxDelay and _maxFlow
 * carry the fixed axis maximum from RefreshGraph into CreateLineChart, and _maxDelay keeps its
 * value from one refresh to the next.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;


using AlroVex.SI.Data;
using AlroVex.GUIResources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGGraphFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Property of each graph tuple read as the X value of every series; the constructor sets
        /// it to "X_value".
        /// </summary>
        private string _xPropertyName;
        /// <summary>
        /// Largest Delay_control_average_worstmov seen so far. It only grows across refreshes,
        /// except that RefreshGraph sets it back to 0 when two visible graphs have ids below 3.
        /// When it is non-zero it becomes the fixed maximum of an axis that is not autoscaled.
        /// </summary>
        private double _maxDelay;
        /// <summary>
        /// Largest Demand_flow_total of the output set, or in the fallback path a value taken from
        /// the last tuple. It is used as the fixed axis maximum only while _maxDelay is 0.
        /// </summary>
        private double _maxFlow; 

        /// <summary>
        /// Built by RefreshGraph: the description of each drawn graph joined with " and ", then a
        /// line break and the "Results for" text.
        /// </summary>
        public string GraphSubtitle; 
        /// <summary>
        /// Short name of the analysis shown, set by CreateChartTitle; it stays empty when no branch
        /// there matches.
        /// </summary>
        public string GraphsTitle;

        public AssignNetworkSiteCCGGraphFlowDoc()
        {
            // Both series bind their X value to this property of each Output_graph_tuple through
            // IndependentValuePath.
            _xPropertyName = "X_value";

            GraphSubtitle = ""; 
            GraphsTitle = ""; 

            // Runs after the fields are set, so the XAML named elements such as lineChart and the
            // axes exist before any method below touches them.
            InitializeComponent();
        }

        protected override void CreateDocumentContent()
        {
            // Without a scheme or network output there is nothing to plot, and the chart keeps
            // whatever it showed before.
            if (AssignScheme == null ||
                !AssignScheme.HasNetworkOutput)
            {
                return; 
            }

            var nwOutput = AssignScheme.NetworkOutput; 

            // Must come before RefreshGraph, because CreateLineChart picks the left axis only
            // while leftAxisTitle is empty, and CleanChart is what empties it.
            CleanChart();

            // The title is built only here, so a later settings change that calls RefreshGraph
            // alone keeps the existing title and x-axis interval.
            CreateChartTitle(nwOutput);

            RefreshGraph();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.AssignSchemePropertyChanged(e); 

            // Moving from one scheme to another removes and then re-adds the same handler, so the
            // handler stays subscribed once. Setting the scheme to null leaves it unsubscribed.
            if(e.OldValue != null)
            {
                UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
            }

            if(e.NewValue != null)
            {
                UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
            }
        }

        /// <summary>
        /// Redraws the series when the user changes which graphs are shown; the chart title and x
        /// axis stay as CreateChartTitle left them.
        /// </summary>
        void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
        {
            CleanChart();

            RefreshGraph();
        }

     

        /// <summary>
        /// Returns the chart to its empty state: a width of 650, no series, empty axis titles, no
        /// fixed axis limits, a black left axis and a hidden right axis.
        /// </summary>
        public void CleanChart()
        {
            lineChart.Width = 650;
            lineChart.Series.Clear();

            // An empty left title is the signal CreateLineChart uses to put the next series on the
            // left axis, so both titles must be cleared before any series is added.
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;

            // Null limits let the chart choose its own range; CreateLineChart sets them again only
            // when a minimum or a fixed maximum applies.
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;

            leftAxis.Maximum = null;
            rightAxis.Maximum = null;

            leftAxis.Foreground = Brushes.Black;
            // The right axis is shown again only when a second series is added.
            rightAxis.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Draws one series for each of the two chosen visible graphs and rebuilds GraphSubtitle.
        /// When the chosen set is not exactly two graphs it draws nothing and only refreshes
        /// _maxFlow. It finishes by filling paraNoOptions with a message when no output set exists
        /// or no graph is visible.
        /// </summary>
        public void RefreshGraph()
        {
            Outputset outputSet = null;
            NetworkOutput nwOutput = null;

            // The query is deferred, so each Count, Where and Any below reads the settings list
            // again at the moment it runs.
            var graphs = from table in UserSettingsManager.Options_OutputGraphs where table.Visible == true select table;

            // Ids 10 and 19 are not counted. For example, visible ids {1, 5, 10} count as 2 and
            // are drawn, while {1} or {1, 5, 7} go to the else branch and show no series.
            if ((graphs.Count(g => g.Graphid != 10 && g.Graphid != 19) == 2)) 
            {
                // Reset before the loop because CreateGraphSubtitle appends to the current
                // subtitle with " and ".
                _maxFlow = 0; 
                GraphSubtitle = ""; 
                foreach (Options_OutputGraph graph in graphs.Where(g3 => g3.Graphid != 10 && g3.Graphid != 19))
                {
                    // Both passes read the same output set, the one for the first site in
                    // SortedNetworkSites.
                    outputSet = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()); 
                    nwOutput = AssignScheme.NetworkOutput; 

                    // Ordering ascending and taking the last element gives the tuple with the
                    // largest worst-movement delay; on an empty list the result is null and
                    // _maxDelay is left as it was.
                    Output_graph_tuple g = outputSet?.Output_graph_tuples.OrderBy(g1 => g1.Delay_control_average_worstmov).LastOrDefault();

                    if (g != null && g.Delay_control_average_worstmov > _maxDelay)
                    {
                        _maxDelay = g.Delay_control_average_worstmov;
                    }

                    // This counts all visible graphs, not only the two being drawn. With two
                    // visible ids below 3, the maximum collected above is dropped, so
                    // non-autoscaled axes fall back to _maxFlow.
                    if (graphs.Count(g2 => g2.Graphid < 3) == 2)
                    {
                        _maxDelay = 0;
                    }

                    if (outputSet != null)
                    {
                        // The tuple with the largest total demand flow; its value becomes the
                        // fixed maximum when _maxDelay is 0.
                        Output_graph_tuple output_graph_tuple_last = outputSet.Output_graph_tuples.OrderBy(g1 => g1.Demand_flow_total).LastOrDefault();

                        _maxFlow = output_graph_tuple_last.Demand_flow_total;

                        try
                        {
                            // Clears the diagnostic message rows; this runs again on each pass of
                            // the loop.
                            generateReportDescription();

                            // The resource gives the tuple property name for this graph id, and
                            // the switch below may add "_veh" or "_person" to pick the
                            // unit-specific property.
                            string yValue = TryFindResource("graph_datafieldname_" + graph.Graphid) as string;
                            // Autoscaled series leave the axis maximum to the chart. Series that
                            // are not autoscaled get a fixed maximum of _maxDelay, or _maxFlow
                            // when _maxDelay is 0.
                            bool autoscale = false;

                            switch (graph.Graphid)
                            {
                                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                                    autoscale = true;
                                    break;

                                // This queue series reads the vehicle-unit property of the same
                                // data field.
                                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                                    yValue += "_veh";
                                    autoscale = true;
                                    break;

                                // These ids use the resource field name unchanged and keep the
                                // fixed axis maximum.
                                case (int)enumSIUserSettingsGraphSeriesProperites.SpeedEfficiency:
                                case (int)enumSIUserSettingsGraphSeriesProperites.LevelOfService:
                                case (int)enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                                case (int)enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                                case (int)enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                                case (int)enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Capacity_TotalEffective:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.CO2_Total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.CO_Total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.HC_Total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.NOx_Total:
                                    break;
                                // Under the degree-of-saturation method the persons property is
                                // always used. Otherwise every result target except Persons,
                                // including Pedestrians, reads the "_veh" property.
                                case (int)enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation)
                                    {
                                        if (Network.NetworkResultTarget_DemandSensitivity.Option != (int)enumSINetworkAnalysisResultOptions.Persons)
                                        {
                                            yValue += "_veh";
                                        }
                                        else
                                        {
                                            yValue += "_person"; 
                                        }
                                    }
                                    else
                                    {
                                        yValue += "_person"; 
                                    }
                                    autoscale = true;
                                    break;
                                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Stop_total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                                case (int)enumSIUserSettingsGraphSeriesProperites.CycleTime:
                                    autoscale = true;
                                    break;

                                // Under the degree-of-saturation method the persons property is
                                // used. Otherwise Vehicles adds "_veh", Persons adds "_person",
                                // and any other target, such as Pedestrians, keeps the plain name.
                                // This id is not autoscaled, so its axis is capped at _maxFlow,
                                // the largest demand flow, while _maxDelay is 0.
                                case (int)enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation)
                                    {
                                        if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                                        {
                                            yValue += "_veh";
                                        }
                                        else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                                        {
                                            yValue += "_person";
                                        }
                                    }
                                    else
                                    {
                                        yValue += "_person";
                                    }
                                    break;
                            }

                            // Each pass appends one description, so after two passes the subtitle
                            // reads "<first> and <second>".
                            GraphSubtitle = CreateGraphSubtitle(graph.Graphid, GraphSubtitle, nwOutput);

                            double minAxis = 0;
                            // A result of -1 means that no minimum is set; CreateLineChart applies
                            // only values of 0 or more.
                            minAxis = GetAxisMinimum(graph.Graphid);

                            string yAxisHeader = GetAxisHeader(graph.Graphid, nwOutput);

                            // The brush comes from the resource "brush_graph_" plus the id and
                            // colours the series, its data points, its axis and the axis title.
                            CreateLineChart(yAxisHeader, yValue, TryFindResource("brush_graph_" + graph.Graphid) as SolidColorBrush, minAxis, autoscale, outputSet);
                        }
                        catch (Exception ex)
                        { ;}
                    }
                }
            }
            else
            {
                // Fallback when the visible selection is not exactly two plottable graphs: no
                // series is drawn, and only _maxFlow is refreshed from the output set.
                outputSet = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First());
                nwOutput = AssignScheme.NetworkOutput;
              
                // Clears any series left from an earlier two-graph refresh, so the chart shows no
                // lines in this branch.
                CleanChart(); 

                if (outputSet != null)
                {
                    generateReportDescription(); 

                    // With the optimum cycle time option, the last tuple is the one with the
                    // largest Cycle_time; otherwise it is the one with the largest X_value.
                    var lc_tuple = AssignScheme.NetworkOutput.Cycle_time_option == (int)enumSINACCalculationMode.NACalculationModeOptimumCycleTime ? 
                        outputSet.Output_graph_tuples.OrderBy(g1 => g1.Cycle_time).LastOrDefault() :
                        outputSet.Output_graph_tuples.OrderBy(g1 => g1.X_value).LastOrDefault();

                    // When _maxDelay is non-zero it replaces _maxFlow, so both candidates for the
                    // axis maximum hold the same value.
                    if (_maxDelay == 0)
                    {
                        _maxFlow = lc_tuple.Demand_flow_total; 
                    }
                    else
                    {
                        _maxFlow = _maxDelay;
                    }
                }
            }

            // GetResultsForStr returns an empty string under the degree-of-saturation method, so
            // the second line is then empty.
            GraphSubtitle = GraphSubtitle + "\r\n" + GetResultsForStr(nwOutput);


            // Cleared on every refresh so that only the message for the current state is shown.
            paraNoOptions.Inlines.Clear(); 
            // The return skips the no-options check, so with no output set only the no-output
            // message appears.
            if (outputSet == null)
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoPedestrianOutputAvailable") as string);
                return;
            }

            // Applies when no graph at all is marked visible. When some are visible but not
            // exactly two count, the chart is simply left empty with no message.
            if (!graphs.Any())
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
            }
            
        }

        /// <summary>
        /// Returns the y-axis title for a graph id. Fixed English text is used for the pedestrian
        /// and person variants, and the resource "graph_YAxisHeader_" plus the id is used
        /// otherwise, formatted with a unit where needed. The degree-of-saturation method is
        /// treated like the Persons target wherever the id has a persons variant.
        /// </summary>
        private string GetAxisHeader(int graphID, NetworkOutput nwOutput)
        {
            switch (graphID)
            {
                // The pedestrian header is used only when the method is not degree of saturation
                // and the target is Pedestrians; every other combination gets the percentile
                // back-of-queue text in vehicles.
                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Average Back of Queue (ped)";
                    }
                    return string.Format(Network.stringPercentBackOfQueue + " (veh)");

                case (int)enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    // The resource text holds a format placeholder that receives the network's
                    // speed unit; the cost and fuel cases below work the same way with their own
                    // units.
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringSpeedUnit);

                case (int)enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);

                case (int)enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringFuelUnitWord);

                case (int)enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    // Checked in this order: degree of saturation first, then Pedestrians, then
                    // Persons, with the resource header as the default, which covers the Vehicles
                    // target.
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation)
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

                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Average Back of Queue (" + Network.stringDistanceUnitWord + ")";
                    }
                    return string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ")");

                case (int)enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation)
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

                // For these totals, a non-DOS Pedestrians target gets the ped-h/h text, DOS or
                // Persons gets pers-h/h, and anything else gets the resource header.
                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Delay Control (Total) (ped-h/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Delay Control (Total) (pers-h/h)";
                    }
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                case (int)enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Effective Stop (Total) (ped/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Effective Stop (Total) (pers/h)";
                    }
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                // The unit is picked from two settings: the result target (pedestrian, person or
                // vehicle) and whether Network.Units is Feet, which gives mile units instead of
                // km. For example, the Vehicles target with Feet units gives the VehMile_H unit
                // string.
                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        if (Network.Units == (int)enumSIDistanceUnits.Feet)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string);
                        }
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string);
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        if (Network.Units == (int)enumSIDistanceUnits.Feet)
                        {
                            return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string);
                        }
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string);
                    }
                    if (Network.Units == (int)enumSIDistanceUnits.Feet)
                    {
                        return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string);
                    }
                    return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);

                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return "Travel Time (Total) (ped-h/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return "Travel Time (Total) (pers-h/h)";
                    }
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;

                default:
                    return TryFindResource("graph_YAxisHeader_" + graphID) as string;
            }
        }

        /// <summary>
        /// Gives 0 for graphs whose axis starts at zero, and -1 for every other id, which
        /// CreateLineChart reads as "no minimum".
        /// </summary>
        private double GetAxisMinimum(int graphID)
        {
            switch (graphID)
            {
                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                case (int)enumSIUserSettingsGraphSeriesProperites.StopRate:
                case (int)enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                case (int)enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                case (int)enumSIUserSettingsGraphSeriesProperites.Stop_total:
                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    return 0;
                // These ids return the same -1 as the default case.
                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                case (int)enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                case (int)enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.Capacity_TotalEffective:
                    return -1;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// Adds one line series bound to the output set's tuples, with Y read from yValue and X
        /// from _xPropertyName. The first series added after CleanChart takes the left axis with
        /// circle markers, and the next takes the right axis with triangle markers. If the first
        /// header is empty, the left title stays empty and the next series also goes to the left
        /// axis.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale, Outputset Outputset)
        {
            LineSeries cs = new LineSeries();
            cs.ItemsSource = Outputset.Output_graph_tuples;
            cs.DependentValuePath = yValue;
            cs.IndependentValuePath = _xPropertyName;


            // New brushes are made from the colour for the point background and border, so the
            // data points do not share the brush object passed in.
            Style s = new Style(typeof(DataPoint));
            Setter setter = new Setter(DataPoint.BackgroundProperty, new SolidColorBrush(brush.Color));
            Setter setter2 = new Setter(DataPoint.BorderBrushProperty, new SolidColorBrush(brush.Color));
            s.Setters.Add(setter);
            s.Setters.Add(setter2);

            Setter setter3;
            // An empty left title means no series has claimed the left axis since the last
            // CleanChart.
            if (leftAxisTitle.Text == string.Empty)
            {
                leftAxisTitle.Text = axisHeader;

                // A negative minAxis, such as -1 from GetAxisMinimum, leaves Minimum null so the
                // chart fits the data.
                if (minAxis >= 0)
                {
                    leftAxis.Minimum = minAxis;
                }

                if (!autoScale)
                {
                    // For example, with _maxDelay 0 and a largest demand flow of 1200 the axis is
                    // capped at 1200; with _maxDelay 45 it is capped at 45 whatever the flow.
                    leftAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;

                cs.DependentRangeAxis = leftAxis;
                // Marker templates come from this control's own Resources, keyed "circle" and
                // "triangle".
                setter3 = new Setter(LineDataPoint.TemplateProperty, Resources["circle"]);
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
                    rightAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
                }

                rightAxisTitle.Foreground = brush;
                rightAxisTitle.Margin = new Thickness(10);
                // The right axis is shown only here, which reverses the Hidden set by CleanChart.
                rightAxis.Visibility = Visibility.Visible;
                rightAxis.Foreground = brush;
                cs.DependentRangeAxis = rightAxis;

                setter3 = new Setter(LineDataPoint.TemplateProperty, Resources["triangle"]);
            }

            // The marker setter is added last, after the branch has chosen circle or triangle.
            s.Setters.Add(setter3);

            cs.DataPointStyle = s;
            lineChart.Series.Add(cs);
        }

        /// <summary>
        /// Appends the description of graphID to graphSubtitle and returns the result, putting "
        /// and " in front when some text is already there. Most ids take the resource
        /// "graph_description_" plus the id; pedestrian, person and unit variants are written
        /// inline or formatted in.
        /// </summary>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle, NetworkOutput nwOutput)
        {
            if (graphSubtitle != string.Empty)
            {
                graphSubtitle += " and ";
            }

            var cs = "";
            // The " worst lane" suffix applies under the degree-of-saturation method or for the
            // Vehicles target, and only the two queue cases below use it.
            if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
            {
                cs = " worst lane";
            }

            switch (graphID)
            {
                // For example, with the Vehicles target the result ends in "(<distance unit word>)
                // for worst lane", while the Pedestrians target (outside DOS) gives the "Average
                // Back of Queue" wording with no suffix.
                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average Back of Queue (" + Network.stringDistanceUnitWord + ") for" + cs;
                    }
                    return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ") for") + cs;

                case (int)enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + cs;
                    }
                    return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (vehicles) for") + cs;

                case (int)enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.stringSpeedUnit);

                case (int)enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    return graphSubtitle + "Highest degree of saturation in any lane";

                case (int)enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";

                case (int)enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.CostUnit);

                case (int)enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    // Fuel uses the per-hour fuel unit here, while GetAxisHeader formats the fuel
                    // axis with the unit word.
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.stringFuelPerHourUnit);

                case (int)enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total demand flow (pedestrians/h)";
                    }
                    // This check reads the analysis method from Network.NetworkOutput, not from
                    // the nwOutput argument used by the other checks.
                    if (Network.NetworkOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total demand flow (persons/h)";
                    }
                    // TryFindResource returns an object, so the concatenation turns it into text;
                    // a missing resource adds nothing.
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case (int)enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                // Uses the same choice of target and unit as the matching header case: pedestrian,
                // person or vehicle, and mile or km by Network.Units.
                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return Network.Units == (int)enumSIDistanceUnits.Feet ?
                                graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string) : 
                                graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string);
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return Network.Units == (int)enumSIDistanceUnits.Feet ?
                                graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string) :
                                graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string);
                    }
                    return Network.Units == (int)enumSIDistanceUnits.Feet ?
                            graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string) :
                            graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string);

                case (int)enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                    }
                    if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation ||
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case (int)enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    if (nwOutput.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                        Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case (int)enumSIUserSettingsGraphSeriesProperites.LevelOfService:
                case (int)enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                case (int)enumSIUserSettingsGraphSeriesProperites.StopRate:
                case (int)enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.Capacity_TotalEffective:
                case (int)enumSIUserSettingsGraphSeriesProperites.CycleTime:
                case (int)enumSIUserSettingsGraphSeriesProperites.CO2_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.CO_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.HC_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.NOx_Total:
                case (int)enumSIUserSettingsGraphSeriesProperites.SpeedEfficiency:
                default:
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);
            }
        }

        /// <summary>
        /// Gives the "Results for" text for the current result target, used in the subtitle and
        /// chart title. It is empty under the degree-of-saturation method or for any target other
        /// than Vehicles, Pedestrians or Persons.
        /// </summary>
        private string GetResultsForStr(NetworkOutput nwOutput)
        {
            var cs = string.Empty;

            if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation)
            {
                return cs;
            }

            switch (Network.NetworkResultTarget_DemandSensitivity.Option)
            {
                case (int)enumSINetworkAnalysisResultOptions.Vehicles:
                    // Vehicles, Pedestrians and Persons map to the resource suffixes 1, 2 and 3 in
                    // that order.
                    return cs = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 1));
                case (int)enumSINetworkAnalysisResultOptions.Pedestrians:
                    return cs = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 2));
                case (int)enumSINetworkAnalysisResultOptions.Persons:
                    return cs = "Results for " + TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisForCCG_{0}", 3));
            }

            return cs;
        }

        /// <summary>
        /// Sets the chart title, the x-axis title and the x-axis interval to match the analysis
        /// that produced the output. It returns early without changes when the network, scheme or
        /// first site output set is missing.
        /// </summary>
        public void CreateChartTitle(NetworkOutput nwOutput)
        {
            if (NetworkCCG == null || AssignScheme == null)
            {
                return;
            }

            // This needs NetworkCCG.SortedNetworkSites to have at least one site; First throws on
            // an empty sequence.
            if (AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()) == null)
            {
                return; 
            }

            var cs = ""; 
            GraphsTitle = "";

            // Covers the degree-of-saturation method with a coordinated site or CCG and the
            // optimum cycle time option. The x interval is the cycle time increment, but at least
            // 5; for example, an increment of 10 gives 10 and an increment of 2 gives 5.
            if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                !Network.HasNoCoordinatedSiteorCCG &&
                nwOutput.Cycle_time_option == (int)enumSINACCalculationMode.NACalculationModeOptimumCycleTime)
            {
                cs = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;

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

                lineChart.Title = cs + " Results";
            }
            else if (nwOutput.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation &&
                     nwOutput.Single_ccg == 1)
            {
                var output_sequence = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

                if (output_sequence != null)
                {
                    switch (output_sequence.Cycle_time_option)
                    {
                        case (int)enumSINACCalculationMode.NACalculationModeOptimumCycleTime:
                            cs = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;

                            xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;

                            if (output_sequence.Sequence.Optimum_cycle_time_increment > 5)
                            {
                                xAxis.Interval = output_sequence.Sequence.Optimum_cycle_time_increment;
                            }
                            else
                            {
                                xAxis.Interval = 5;
                            }

                            GraphsTitle = "Optimum Cycle Time";
                            break;

                        case (int)enumSINACCalculationMode.NACalculationModeOptimumMaximumGreenSettings:
                            cs = "Optimum Maximum Green Settings";
                            xAxis.Title = "Maximum Green Settings (percent)";
                            GraphsTitle = "Optimum Maximum Green Settings";
                            break;
                    }
                }

                lineChart.Title = cs + " Results";
            }

            // Runs after the branches above and can overwrite cs, the x-axis title and the
            // interval for the design life, sensitivity and flow scale methods.
            switch (nwOutput.Analysis_method)
            {
                case (int)enumSINARAnalysisMethod.DesignLife:
                    cs = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;
                    // Spans longer than 25 years get ticks every 5 years, and shorter spans get a
                    // tick every year.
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

                case (int)enumSINARAnalysisMethod.Sensitivity:
                    cs = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;

                    xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName);

                    // Starts from the group's increment and then raises it to a minimum of 10 for
                    // ranges wider than 100, or 5 otherwise. For example, Lower 0, Upper 200 and
                    // Increment 5 give 10; Lower 50, Upper 120 and Increment 2 give 5.
                    xAxis.Interval = (double)Network.AnalysisData.SelectedSensitivityGroup.Increment;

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
                    break;

                case (int)enumSINARAnalysisMethod.FlowScale:
                    cs = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;

                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;

                    GraphsTitle = "Flow Scale Analysis";

                    // This case does not set the interval from the data; it only raises whatever
                    // interval the axis already has to the same minimum of 10 or 5 used for
                    // sensitivity.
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

            // Replaces any title set in the branches above. Under degree of saturation
            // GetResultsForStr is empty, so the title becomes the cycle-time text followed by a
            // space.
            lineChart.Title = cs + " " + GetResultsForStr(nwOutput);

        }

        /// <summary>
        /// Only empties the diagnostic messages table; RefreshGraph calls it before a series is
        /// built and in the fallback path.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear(); 
        }
    }
}
