/*
 * Builds a WPF line chart of a Site's analysis results, with one line series per graph option that
 * is visible in user settings, each plotted against the X_value property of the output graph
 * tuples. When the Site property changes, the handlers move from the old site to the new one, and
 * the chart is cleaned, titled and refilled. An output set change repeats clean, title and refresh
 * on the UI thread, while a graph display settings change repeats clean and refresh. CleanChart
 * must come before RefreshGraph, because an empty left axis title is what sends the first series
 * to the left axis; later series go to the right axis. Headers, subtitles and result text depend
 * on the analysis method, the demand sensitivity option and the cycle time option, and _maxDelay
 * is shared scaling state that CleanChart resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.DataVisualization.Charting;
using System.Windows.Media;
using System.Windows.Threading;
using System.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using Thickness = System.Windows.Thickness;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteGraphFlowDoc.xaml
    /// </summary>
    public partial class SiteGraphFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Name of the tuple property used as the independent (X) value path for every series this
        /// chart creates.
        /// </summary>
        private string _xPropertyName;
        /// <summary>
        /// Delay graph needs auto scaling. Calculate on demand and store.
        /// </summary>
        private double _maxDelay;
        /// <summary>
        /// Graph descriptions joined by " and ", followed by a line break and the results-for text;
        /// RefreshGraph rebuilds it on each refresh.
        /// </summary>
        public string GraphSubtitle;
        /// <summary>
        /// Short name of the analysis kind, set by CreateChartTitle; it stays empty when there is
        /// no recent output or the method matches no branch.
        /// </summary>
        public string GraphsTitle;
        /// <summary>
        /// Starts both public strings as empty before InitializeComponent, so they are never null
        /// even if no refresh ever runs.
        /// </summary>
        public SiteGraphFlowDoc()
        {
            #region Set _xPropertyName
            _xPropertyName = "X_value";
            #endregion
            GraphSubtitle = "";
            GraphsTitle = "";
            InitializeComponent();
        }


        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class handles the property change first, so Site and Outputset reflect the
            // new value before this chart rebuilds.
            base.SitePropertyChanged(args);

            // Always remove any previously assigned event handler before assigning new ones
            if (args.OldValue != null)
            {
                // The settings event is static, so a subscription left on it would keep this
                // document alive and refreshing; removing it here stops a second subscription from
                // piling up when the site is replaced.
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Graph_Displays_Changed -=
                    UserSettingsManager_Options_Graph_Displays_Changed;
                (args.OldValue as Site).OutputsetChanged -=
                    SiteOutputsetChanged;
            }

            if (Site != null)
            {
                // Clears series and axis state left from the previous site before any new series
                // is added.
                CleanChart();
                // Need to recreate these fluid diagrams when a new output set becomes available.
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Graph_Displays_Changed +=
                    UserSettingsManager_Options_Graph_Displays_Changed;
                // Output set changes can arrive from a background thread; SiteOutputsetChanged
                // marshals them to the UI thread.
                Site.OutputsetChanged += SiteOutputsetChanged;
                PopulateReport();
                // The title is built before the series so the x-axis title and interval are in
                // place when the lines are drawn.
                CreateChartTitle();
                RefreshGraph();
            }
        }

        private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
        {
            // Cleaning first empties the axis titles, which CreateLineChart relies on to pick the
            // left axis for the first visible graph.
            CleanChart();
            RefreshGraph();
        }

        private void SiteOutputsetChanged(object sender, EventArgs e)
        {
            // Dispatcher.Invoke blocks the calling thread until the rebuild finishes on the UI
            // thread; any exception from it, including one thrown after the report has closed, is
            // swallowed here.
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CleanChart();
                    CreateChartTitle();
                    RefreshGraph();
                }));
            }
            catch (Exception)
            {
                // Catch exception on the unlikely chance that the user has closed report while background thread
                // is attempting to update the GUI
            }
        }

        private void PopulateReport()
        {
            Outputset analysisReport = Outputset;
        }

        private void RefreshGraph()
        {
            // RefreshGraph returns early without a site and without a recent output set, so it is
            // safe to call before either is available.
            if (Site == null)
                return;

            // Diagnostic notes are rebuilt before the output check, so they refresh even when
            // there is no output to plot.
            generateReportDescription();

            if (Site.Outputset_Mostrecent == null)
                return;

            Outputset analysisOutput = Site.Outputset_Mostrecent;
            // Without graph output the chart is collapsed and nothing else is updated, including
            // the subtitle and the no-options message.
            if (!analysisOutput.HasGraphOutput)
            {
                lineChart.Visibility = Visibility.Collapsed;
                return;
            }

            lineChart.Visibility = Visibility.Visible;

            // Graphs are plotted in the order the settings list them, and that order decides which
            // graph gets the left axis.
            Options_OutputGraph[] displayedGraphs = AlroVex.SI.UI.Classes.UserSettingsManager.Options_OutputGraphs.Where(table => table.Visible).ToArray();

            // The shared delay scale is set only when exactly two displayed graphs have an id
            // below 3. For example, a highest worst-movement delay of 42.5 and a highest average
            // delay of 30 give _maxDelay 42.5, and both axes are then capped at 42.5 so the two
            // delay lines share a scale.
            if (displayedGraphs.Count(g => g.Graphid < 3) == 2)
            {
                // Sorting ascending and taking the last item yields the largest value, or null
                // when there are no tuples, in which case _maxDelay keeps its previous value.
                Output_graph_tuple _maxMoveDelayResult = Outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average_worstmov).LastOrDefault();
                if (_maxMoveDelayResult != null)
                    _maxDelay = _maxMoveDelayResult.Delay_control_average_worstmov;

                Output_graph_tuple _maxDelayResult = Outputset.Output_graph_tuples.OrderBy(g => g.Delay_control_average).LastOrDefault();
                if (_maxDelayResult != null && _maxDelayResult.Delay_control_average > _maxDelay)
                    _maxDelay = _maxDelayResult.Delay_control_average;
            }

            Sequence seq;
            // seq stays null when there is no current output sequence, and every cycle time test
            // below checks for that.
            Output_sequence currentOutputSequence = Site.Outputset_Mostrecent.CurrentOutputSequence;
            seq = currentOutputSequence != null ? currentOutputSequence.Sequence : null;
            // Reset so that CreateGraphSubtitle starts without a leading " and " separator.
            GraphSubtitle = "";
            string yValue;

            foreach (Options_OutputGraph graph in displayedGraphs)
            {
                bool autoScale = true;
                // The resource string is the name of a tuple property, and it becomes the series'
                // DependentValuePath; the suffixes added below pick a differently named property
                // for the same graph.
                yValue = TryFindResource("graph_datafieldname_" + graph.Graphid) as string;

                // Graph 17 is plotted only for sites where IsSignals is true.
                if (graph.Graphid == 17 && !Site.IsSignals)
                    continue;

                // A nonzero analysis method filters graphs and picks property suffixes by the
                // demand sensitivity option; a method of 0 only adds the person suffix when the
                // cycle time option is 1 or 4.
                if (analysisOutput.Analysis_method != 0)
                {
                    int option = Site.ResultTarget_DemandSensitivity.Option;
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
                            // These graphs are skipped when the option is 2, 3 or 6.
                            if (option == 2 || option == 3 || option == 6)
                                continue;
                            break;

                        // Graph 7 is skipped only when the option is 3.
                        case 7:
                            if (option == 3)
                                continue;
                            break;

                        case 22:
                        case 23:
                        case 24:
                        case 25:
                            // For graphs 22 to 25 the option picks a suffix, so graph 22 with
                            // option 6 reads the resource value plus "_ped".
                            switch (option)
                            {
                                case 2:
                                case 6:
                                    yValue += "_ped";
                                    break;
                                case 3:
                                    yValue += "_person";
                                    break;
                                case 1:
                                case 4:
                                case 5:
                                case 7:
                                    yValue += "_veh";
                                    break;
                                default:
                                    // This continue applies to the foreach loop, not the inner
                                    // switch, so graphs 22 to 25 are dropped entirely for any
                                    // option not listed above.
                                    continue;
                            }
                            break;
                    }
                }
                else if (seq != null && (seq.Cycle_time_option == 1 || seq.Cycle_time_option == 4))
                {
                    if (graph.Graphid >= 22 && graph.Graphid <= 25)
                        yValue += "_person";
                }

                // Any positive _maxDelay turns off auto scaling for every graph in this pass, not
                // only the delay graphs.
                if (_maxDelay > 0)
                    autoScale = false;

                // Each visible graph appends its description, so two graphs give "first and
                // second".
                GraphSubtitle = CreateGraphSubtitle(graph.Graphid, GraphSubtitle);

                // A brush resource must exist for each graph id, because CreateLineChart copies
                // its Color.
                CreateLineChart(
                    GetAxisHeader(graph.Graphid),
                    yValue,
                    TryFindResource("brush_graph_" + graph.Graphid) as SolidColorBrush,
                    GetAxisMinimum(graph.Graphid),
                    autoScale);
            }

            // The results-for text goes on its own line under the joined graph descriptions.
            GraphSubtitle = GraphSubtitle + "\r\n" + GetResultsForStr();
            // The message paragraph is cleared on every refresh, so it shows text only while no
            // graph is visible.
            paraNoOptions.Inlines.Clear();

            if (displayedGraphs.Length == 0)
                paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
        }

        /// <summary>
        /// Returns the y-axis title for a graph, overriding the resource header with pedestrian or
        /// person units when the analysis targets them, and filling format placeholders with the
        /// site's unit strings.
        /// </summary>
        private string GetAxisHeader(int graphID)
        {
            #region Initialise
            // Reads Site.Outputset_Mostrecent without a null check, so callers must ensure it
            // exists, as RefreshGraph does.
            Sequence seq = null;
            if (Site.Outputset_Mostrecent.CurrentOutputSequence is not null)
                seq = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence;
            #endregion

            // Any method other than degree of saturation counts as a demand analysis here.
            bool demandAnalysis = Site.Outputset_Mostrecent.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation;
            // Cycle time options 1 and 4 report person-based totals when the analysis is not a
            // demand analysis.
            bool cycleTimeAnalysis = seq != null && (seq.Cycle_time_option == 1 || seq.Cycle_time_option == 4);
            // The fallback header, and for some graphs a format string that takes a unit.
            string yAxisHeader = TryFindResource("graph_YAxisHeader_" + graphID) as string;

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 6)
                        return "Average Back of Queue (ped)";
                    // With no placeholders left after concatenation, string.Format returns the
                    // joined text unchanged.
                    return string.Format(Site.stringPercentBackOfQueue + " (veh)");

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 6)
                        return "Average Back of Queue (" + Site.stringDistanceUnit + ")";
                    return string.Format(Site.stringPercentBackOfQueue + " (" + Site.stringDistanceUnit + ")");

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return "Travel Time (Total) (ped-h/h)";
                            case 3:
                                return "Travel Time (Total) (pers-h/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return "Travel Time (Total) (pers-h/h)";
                    // Demand options other than 2 and 3 fall through to the resource header.
                    return yAxisHeader;

                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    // Without a demand analysis, a cycle time analysis gives persons; otherwise
                    // the option decides even when the analysis is not a demand analysis.
                    if (!demandAnalysis && cycleTimeAnalysis)
                        return "Arrival Flow (Total) (pers/h)";
                    switch (Site.ResultTarget_DemandSensitivity.Option)
                    {
                        case 2:
                        case 6:
                            return "Arrival Flow (Total) (ped/h)";
                        case 3:
                            return "Arrival Flow (Total) (pers/h)";
                        default:
                            return yAxisHeader;
                    }

                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (!demandAnalysis && cycleTimeAnalysis)
                        return "Demand Flow (Total) (pers/h)";
                    switch (Site.ResultTarget_DemandSensitivity.Option)
                    {
                        case 2:
                        case 6:
                            return "Demand Flow (Total) (ped/h)";
                        case 3:
                            return "Demand Flow (Total) (pers/h)";
                        default:
                            return yAxisHeader;
                    }

                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return "Delay Control (Total) (ped-h/h)";
                            case 3:
                                return "Delay Control (Total) (pers-h/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return "Delay Control (Total) (pers-h/h)";
                    return yAxisHeader;

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return "Effective Stop (Total) (ped/h)";
                            case 3:
                                return "Effective Stop (Total) (pers/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return "Effective Stop (Total) (pers/h)";
                    return yAxisHeader;

                // The nested condition picks persons for option 3 in a demand analysis, or for a
                // cycle time analysis otherwise; option 2 in a demand analysis gives pedestrians,
                // and all other cases give vehicles. US units choose mile keys, and any other unit
                // setting chooses km keys.
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    string unitKey;
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 2)
                        unitKey = Site.Units == (int)enumUnits.US ? "unitstring_PedMile_H" : "unitstring_PedKm_H";
                    else if (demandAnalysis ? Site.ResultTarget_DemandSensitivity.Option == 3 : cycleTimeAnalysis)
                        unitKey = Site.Units == (int)enumUnits.US ? "unitstring_PersMile_H" : "unitstring_PersKm_H";
                    else
                        unitKey = Site.Units == (int)enumUnits.US ? "unitstring_VehMile_H" : "unitstring_VehKm_H";
                    // The resolved unit string fills the placeholder in the header resource.
                    return string.Format(yAxisHeader, TryFindResource(unitKey) as string);

                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return string.Format(yAxisHeader, Site.stringSpeedUnit);

                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return string.Format(yAxisHeader, Site.Costunit);

                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return string.Format(yAxisHeader, Site.stringFuelPerHourUnit);

                default:
                    return yAxisHeader;
            }
        }

        /// <summary>
        /// Returns 0 to pin the axis at zero, or -1, which CreateLineChart reads as leaving the
        /// minimum unset so the axis scales itself.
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

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                case enumSIUserSettingsGraphSeriesProperites.PerformanceIndex:
                    return -1;

                default:
                    // Graph ids 22 to 25 are also pinned at zero, so id 23 returns 0 while an
                    // unlisted id such as 10 returns -1.
                    if (graphID >= 22 && graphID <= 25)
                        return 0;
                    else
                        return -1;
            }
        }

        /// <summary>
        /// Adds one line series for a tuple property. The first series after a clean takes the left
        /// axis with circle markers, and every later series is bound to the right axis with
        /// triangle markers, setting that axis's title each time.
        /// </summary>
        private void CreateLineChart(string axisHeader, string yValue, SolidColorBrush brush, double minAxis, bool autoScale)
        {
            // Every series reads the same tuple collection and differs only in the dependent
            // property path.
            LineSeries dataLine = new LineSeries
            {
                ItemsSource = Outputset.Output_graph_tuples,
                DependentValuePath = yValue,
                IndependentValuePath = _xPropertyName,
            };
            // The same colour is used for point fill and border, taken from the graph's brush into
            // new brush instances.
            Style pointStyle = new Style(typeof(System.Windows.Controls.DataVisualization.Charting.DataPoint));

            pointStyle.Setters.Add(new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.BackgroundProperty,
                new SolidColorBrush(brush.Color)));
            pointStyle.Setters.Add(new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.BorderBrushProperty,
                new SolidColorBrush(brush.Color)));

            // An empty left title means no series has claimed the left axis since the last
            // CleanChart.
            if (leftAxisTitle.Text == string.Empty)
            {
                leftAxisTitle.Text = axisHeader;

                // minAxis determines whether a minimum is set on the axis
                if (minAxis >= 0)
                    leftAxis.Minimum = minAxis;

                // Auto scaling is off only when _maxDelay is positive, so the maximum is never set
                // to zero.
                if (!autoScale)
                    leftAxis.Maximum = _maxDelay;

                leftAxisTitle.Foreground = brush;
                leftAxis.Foreground = brush;
                // Binding the series to the named axis ties its values to that axis's scale and
                // not to a default one.
                dataLine.DependentRangeAxis = leftAxis;

                // Marker templates come from this document's resource dictionary under the keys
                // circle and triangle.
                Setter pointTemplate = new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.TemplateProperty, Resources["circle"]);
                pointStyle.Setters.Add(pointTemplate);
            }
            else
            {
                rightAxisTitle.Text = axisHeader;

                if (minAxis >= 0)
                    rightAxis.Minimum = minAxis;

                if (!autoScale)
                    rightAxis.Maximum = _maxDelay;

                rightAxisTitle.Foreground = brush;
                // The margin sets the right axis title apart from the plot area.
                rightAxisTitle.Margin = new Thickness(10);
                // CleanChart hides the right axis, so it shows only once a second series is
                // plotted.
                rightAxis.Visibility = Visibility.Visible;

                rightAxis.Foreground = brush;
                dataLine.DependentRangeAxis = rightAxis;
                Setter pointTemplate = new Setter(System.Windows.Controls.DataVisualization.Charting.DataPoint.TemplateProperty, Resources["triangle"]);
                pointStyle.Setters.Add(pointTemplate);
            }

            dataLine.DataPointStyle = pointStyle;
            lineChart.Series.Add(dataLine);
        }

        /// <summary>
        /// Appends one graph's description to the running subtitle, using the demand option or
        /// cycle time option to choose pedestrian, person or lane wording before the resource
        /// description.
        /// </summary>
        private string CreateGraphSubtitle(int graphID, string graphSubtitle)
        {
            // A non-empty subtitle gets the joining word, so the first description is added
            // without it.
            if (graphSubtitle != string.Empty)
                graphSubtitle += " and ";

            // A lane phrase is added after "for" only in the queue subtitles below.
            string worstLaneStrToAdd = "";
            bool demandAnalysis = Site.Outputset_Mostrecent.Analysis_method != (int)enumSINARAnalysisMethod.DegreeOfSaturation;

            if (demandAnalysis)
            {
                // Options 2 and 3 leave the phrase empty, so queue subtitles for them end at
                // "for".
                switch (Site.ResultTarget_DemandSensitivity.Option)
                {
                    case 1:
                    case 7:
                        worstLaneStrToAdd = " worst lane";
                        break;
                    case 4:
                        worstLaneStrToAdd = " the selected lane";
                        break;
                    case 5:
                        worstLaneStrToAdd = " worst lane used by the movement";
                        break;
                    case 6:
                        worstLaneStrToAdd = " pedestrian movement";
                        break;
                    default:
                        worstLaneStrToAdd = "";
                        break;
                }
            }
            else if (Site.Outputset_Mostrecent.CurrentOutputSequence?.Cycle_time_option == 1
                     || Site.Outputset_Mostrecent.CurrentOutputSequence?.Cycle_time_option == 4)
            {
                worstLaneStrToAdd = " worst lane";
            }

            // Unlike the lane phrase above, this excludes demand analyses, so the person overrides
            // below apply only when the analysis is not a demand analysis.
            bool cycleTimeAnalysis = !demandAnalysis &&
                                     (Site.Outputset_Mostrecent.CurrentOutputSequence?.Cycle_time_option == 1
                                      || Site.Outputset_Mostrecent.CurrentOutputSequence?.Cycle_time_option == 4);

            switch ((enumSIUserSettingsGraphSeriesProperites)graphID)
            {
                #region Delay graphs
                // Options 6 and 2 switch the delay descriptions to pedestrian wording.
                case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
                    if (demandAnalysis && (Site.ResultTarget_DemandSensitivity.Option == 6 || Site.ResultTarget_DemandSensitivity.Option == 2))
                        return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
                    if (demandAnalysis && (Site.ResultTarget_DemandSensitivity.Option == 6 || Site.ResultTarget_DemandSensitivity.Option == 2))
                        return graphSubtitle + "Average pedestrian delay (seconds)";
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);
                #endregion

                #region Queue Size graphs
                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 6)
                        return graphSubtitle + "Average Back of Queue (pedestrians) for" + worstLaneStrToAdd;
                    // The lane phrase starts with a space, giving text such as "... (vehicles) for
                    // worst lane".
                    return graphSubtitle + string.Format(Site.stringPercentBackOfQueue + " (vehicles) for") + worstLaneStrToAdd;

                case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 6)
                        return graphSubtitle + "Average Back of Queue (" + Site.stringDistanceUnitWord + ") for" + worstLaneStrToAdd;
                    return graphSubtitle + string.Format(Site.stringPercentBackOfQueue + " (" + Site.stringDistanceUnitWord + ") for") + worstLaneStrToAdd;
                #endregion

                #region Other graphs
                // Only option 4, which targets a chosen lane, keeps the resource description; all
                // other cases describe the highest value in any lane.
                case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 4)
                        return graphSubtitle + TryFindResource("graph_description_" + graphID);
                    return graphSubtitle + "Highest degree of saturation in any lane";

                case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 4)
                        return graphSubtitle + TryFindResource("graph_description_" + graphID);
                    return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";

                // These descriptions are format strings that take the site's unit text.
                case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Site.stringSpeedUnit);

                case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Site.Costunit);

                case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Site.stringFuelPerHourUnit);
                #endregion

                #region Flow graphs
                // Demand options 2 and 6 give pedestrians and option 3 gives persons; all other
                // cases use the resource description.
                case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                            case 6:
                                return graphSubtitle + "Total demand flow (pedestrians/h)";
                            case 3:
                                return graphSubtitle + "Total demand flow (persons/h)";
                        }
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                            case 6:
                                return graphSubtitle + "Total arrival flow (pedestrians/h)";
                            case 3:
                                return graphSubtitle + "Total arrival flow (persons/h)";
                        }
                    }
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);
                #endregion

                #region Path statistics
                case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
                            case 3:
                                return graphSubtitle + "Total Delay Control (persons-h/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return graphSubtitle + "Total Delay Control (persons-h/h)";
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                case enumSIUserSettingsGraphSeriesProperites.Stop_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return graphSubtitle + "Total Effective Stops (pedestrians/h)";
                            case 3:
                                return graphSubtitle + "Total Effective Stops (persons/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return graphSubtitle + "Total Effective Stops (persons/h)";
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);

                // Unit selection follows the same rules as the travel distance header, but here
                // the resolved unit fills the description resource.
                case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
                    string unitToUse;
                    if (demandAnalysis && Site.ResultTarget_DemandSensitivity.Option == 2)
                    {
                        if (Site.Units == (int)enumUnits.US)
                            unitToUse = TryFindResource("unitstring_PedMile_H") as string;
                        else
                            unitToUse = TryFindResource("unitstring_PedKm_H") as string;
                    }
                    else if (demandAnalysis ? Site.ResultTarget_DemandSensitivity.Option == 3 : cycleTimeAnalysis)
                    {
                        if (Site.Units == (int)enumUnits.US)
                            unitToUse = TryFindResource("unitstring_PersMile_H") as string;
                        else
                            unitToUse = TryFindResource("unitstring_PersKm_H") as string;
                    }
                    else
                    {
                        if (Site.Units == (int)enumUnits.US)
                            unitToUse = TryFindResource("unitstring_VehMile_H") as string;
                        else
                            unitToUse = TryFindResource("unitstring_VehKm_H") as string;
                    }
                    return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, unitToUse);

                case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
                    if (demandAnalysis)
                    {
                        switch (Site.ResultTarget_DemandSensitivity.Option)
                        {
                            case 2:
                                return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
                            case 3:
                                return graphSubtitle + "Total Travel Time (persons-h/h)";
                        }
                    }
                    else if (cycleTimeAnalysis)
                        return graphSubtitle + "Total Travel Time (persons-h/h)";
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);
                #endregion

                // Graphs without special wording use the description resource as it stands.
                default:
                    return graphSubtitle + TryFindResource("graph_description_" + graphID);
            }
        }

        /// <summary>
        /// Builds the text naming what the results describe, from the demand sensitivity target; it
        /// is empty for degree-of-saturation analyses and for unknown options.
        /// </summary>
        private string GetResultsForStr()
        {
            string resultsFor = string.Empty;

            if (Site.Outputset_Mostrecent.Analysis_method == (int)enumSINARAnalysisMethod.DegreeOfSaturation)
                return resultsFor;

            // The null-conditional call gives null when the resource is missing, and string
            // concatenation then treats it as empty.
            string analysisFor = TryFindResource(string.Format("dialogtextDemandAndSensitivityAnalysisFor_{0}", Site.ResultTarget_DemandSensitivity.Option))?.ToString();

            switch (Site.ResultTarget_DemandSensitivity.Option)
            {
                case 1:
                case 2:
                case 3:
                    return "Results for " + analysisFor;

                case 4:
                    // Laneno is shown plus one, so a Laneno of 0 gives " 1 on <leg> Approach".
                    resultsFor = " " + (Site.ResultTarget_DemandSensitivity.Laneno + 1) + " on " + (TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Lane_origin) as string) + " Approach";
                    return "Results for " + analysisFor + resultsFor;

                case 5:
                    // MC_class 0 gives the all-classes wording; any other value looks up that
                    // class's name.
                    if (Site.ResultTarget_DemandSensitivity.MC_class == 0)
                        resultsFor = " - (all MC's) -  from " + TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Vehmov_origin) + " to " +
                                     TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Vehmov_dest);
                    else
                        resultsFor = " - " + TryFindResource("mc_name_" + Site.ResultTarget_DemandSensitivity.MC_class) + " - from " + TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Vehmov_origin) + " to " +
                                     TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Vehmov_dest);
                    return "Results for " + analysisFor + resultsFor;

                case 6:
                    // This sets Pedmov_type to 4 on the site's target data, and the change
                    // persists beyond this call.
                    if (Site.HasRunningPedDiagonal && Site.ResultTarget_DemandSensitivity.Pedmov_option == 2)
                        Site.ResultTarget_DemandSensitivity.Pedmov_type = 4;

                    switch (Site.ResultTarget_DemandSensitivity.Pedmov_type)
                    {
                        // Type 3 text also depends on the stage number, read from a resource whose
                        // key combines the type and the stage.
                        case 3:
                            resultsFor = "Results for Pedestrian " + TryFindResource($"enumSIPedMovType_{Site.ResultTarget_DemandSensitivity.Pedmov_type}_stage_{Site.ResultTarget_DemandSensitivity.Pedmov_stage_no}");
                            break;
                        case 1:
                        case 2:
                        case 4:
                            resultsFor = "Results for Pedestrian " + TryFindResource("enumSIPedMovType_" + Site.ResultTarget_DemandSensitivity.Pedmov_type);
                            break;
                        // An unknown pedestrian movement type gives an empty string, with no
                        // approach text.
                        default:
                            return "";
                    }

                    // Pedestrian movement option 2 omits the approach text.
                    if (Site.ResultTarget_DemandSensitivity.Pedmov_option != 2)
                        resultsFor = resultsFor + " on " + TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Pedmov_origin) + " Approach";
                    return resultsFor;

                case 7:
                    // For option 7 the leg name comes before the analysis description, the reverse
                    // of the other options.
                    resultsFor = TryFindResource("enumLegOrientation_" + Site.ResultTarget_DemandSensitivity.Leg_origin) as string;
                    return "Results for " + resultsFor + " " + analysisFor;

                default:
                    return resultsFor;
            }
        }

        /// <summary>
        /// Sets the chart title, the x-axis title, the x-axis interval and GraphsTitle from the
        /// analysis method, or from the cycle time option when the method is 0.
        /// </summary>
        private void CreateChartTitle()
        {
            if (Site == null || Site.Outputset_Mostrecent == null)
                return;

            Outputset analysisOutput = Site.Outputset_Mostrecent;
            string analysisTitle = "";
            // Cleared first so a method with no branch below leaves it empty and does not keep the
            // previous title.
            GraphsTitle = "";

            Sequence seq = null;
            if (Site.Outputset_Mostrecent.CurrentOutputSequence != null)
                seq = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence;

            // Method 0 with cycle time option 1 or 4 is titled without the results-for text and
            // returns early.
            if (analysisOutput.Analysis_method == 0 && seq != null && (seq.Cycle_time_option == 1 || seq.Cycle_time_option == 4))
            {
                if (seq.Cycle_time_option == 1)
                {
                    analysisTitle = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
                    xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;
                    // Increments of 5 or less give an interval of 5, so an increment of 2 still
                    // gives ticks every 5, and an increment of 10 gives ticks every 10.
                    if (seq.Optimum_cycle_time_increment <= 5)
                        xAxis.Interval = 5;
                    else
                        xAxis.Interval = seq.Optimum_cycle_time_increment;
                    // Option 4 sets no interval, so the x-axis keeps whatever interval it had
                    // before.
                    GraphsTitle = "Optimum Cycle Time";
                }
                else
                {
                    analysisTitle = "Optimum Maximum Green Settings";
                    xAxis.Title = "Maximum Green Settings (percent)";
                    GraphsTitle = "Optimum Maximum Green Settings";
                }

                lineChart.Title = analysisTitle + " Results";
                return;
            }

            if (analysisOutput.Analysis_method == 2)
            {
                analysisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
                xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;
                // Design lives up to 25 years get a tick every year, and longer ones every 5
                // years.
                if (Site.AnalysisData.DesignLife.Years <= 25)
                    xAxis.Interval = 1;
                else
                    xAxis.Interval = 5;
                GraphsTitle = "Demand (Design Life) Analysis";
            }
            else if (analysisOutput.Analysis_method == 1)
            {
                analysisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
                // The axis title is a format string filled with the selected sensitivity
                // parameter's name.
                xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Site.AnalysisData.SelectedSensitivityGroup.ParameterName);
                xAxis.Interval = Site.AnalysisData.SelectedSensitivityGroup.Increment;
                GraphsTitle = "Sensitivity Analysis";

                // A range wider than 100 raises the interval to at least 10, otherwise to at least
                // 5. For example, 0 to 150 with increment 2 gives 10, and 0 to 50 with increment 2
                // gives 5.
                if (Site.AnalysisData.SelectedSensitivityGroup.Upper - Site.AnalysisData.SelectedSensitivityGroup.Lower > 100f)
                {
                    if (xAxis.Interval < 10)
                        xAxis.Interval = 10;
                }
                else if (xAxis.Interval < 5)
                    xAxis.Interval = 5;
            }
            else if (analysisOutput.Analysis_method == 3)
            {
                analysisTitle = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
                xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
                GraphsTitle = "Demand (Flow Scale) Analysis";

                // The flow scale branch sets no interval from its data; it only raises the current
                // interval to at least 10 or 5 by the same range rule.
                if (Site.AnalysisData.Flowscale.Upper - Site.AnalysisData.Flowscale.Lower > 100f)
                {
                    if (xAxis.Interval < 10)
                        xAxis.Interval = 10;
                }
                else if (xAxis.Interval < 5)
                    xAxis.Interval = 5;
            }

            // The title joins the analysis name with the results-for text, separated by a space
            // even when that text is empty.
            lineChart.Title = analysisTitle + " " + GetResultsForStr();
        }

        /// <summary>
        /// Returns the chart to its state before any series: fixed width, no series, empty axis
        /// titles, automatic axis limits, right axis hidden and shared delay scale cleared.
        /// </summary>
        private void CleanChart()
        {
            lineChart.Width = 650;
            lineChart.Series.Clear();
            // Emptying the left title is what lets the next CreateLineChart call claim the left
            // axis.
            leftAxisTitle.Text = string.Empty;
            rightAxisTitle.Text = string.Empty;
            // A null limit lets the axis fall back to automatic range calculation.
            leftAxis.Minimum = null;
            rightAxis.Minimum = null;
            leftAxis.Maximum = null;
            rightAxis.Maximum = null;
            // Only the left axis colour is reset; the right axis colour is set again whenever a
            // series uses it.
            leftAxis.Foreground = Brushes.Black;
            rightAxis.Visibility = Visibility.Hidden;
            // Resetting to 0 turns auto scaling back on until RefreshGraph computes a new shared
            // maximum.
            _maxDelay = 0;
        }

        private void generateReportDescription()
        {
            // The rows are cleared before notes are added, so repeated refreshes do not duplicate
            // the diagnostic messages.
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(Site, rowgroupDiagnosticMessages);
        }
    }
}
