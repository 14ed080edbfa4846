/*
 * Draws a line chart of a network's graph output, with one series per visible graph option that
 * passes the analysis-method filters. When a Network is assigned, the document subscribes to the
 * graph-options-changed setting event and to the network's output-changed event, then clears the
 * chart, sets the title and x axis, and adds the series. The first series added goes to the left
 * axis and the next to the right axis, so CleanChart must empty the axis titles before each
 * rebuild. RefreshGraph computes _maxDelay and _maxFlow, and CreateLineChart reads them to fix a
 * shared axis maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows.Controls.DataVisualization.Charting;
namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
	public partial class NetworkGraphFlowDoc : BaseNetworkOutputFlowDocument
	{
		/// <summary>
		/// Name of the tuple property used as the x value for every series this document creates.
		/// </summary>
		private string _xPropertyName;
		/// <summary>
		/// Shared y-axis maximum used when both graphs with ids below 3 are visible; 0 means no
		/// fixed maximum from delay. CleanChart and RefreshGraph reset it.
		/// </summary>
		private double _maxDelay;
		/// <summary>
		/// Shared y-axis maximum used when graphs 10 and 19 are both visible; 0 means unused. It is
		/// only read when _maxDelay is 0.
		/// </summary>
		private double _maxFlow;
		/// <summary>
		/// Rebuilt by RefreshGraph on each refresh: graph descriptions joined with " and ", then a
		/// line break and the results-for text.
		/// </summary>
		public string GraphSubtitle;
		/// <summary>
		/// Short name of the analysis shown, set by CreateChartTitle; empty when no branch there
		/// applies.
		/// </summary>
		public string GraphsTitle;
		public NetworkGraphFlowDoc()
		{
			_xPropertyName = "X_value";
			GraphSubtitle = "";
			GraphsTitle = "";
			InitializeComponent();
		}
		/// <summary>
		/// Moves the two event subscriptions from the old network to the new one and rebuilds the
		/// chart. The static settings event is removed only when there was an old network and added
		/// only when there is a new one, so a document holds at most one settings subscription as
		/// networks are swapped.
		/// </summary>
		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_Graph_Displays_Changed -= UserSettingsManager_Options_Graph_Displays_Changed;
				var nw = (Network)args.OldValue;
				nw.NetworkOutputChanged -= Nw_OutputsetChanged;
			}
			if (Network != null)
			{
				// Clear first so CreateLineChart finds an empty left-axis title and puts the first
				// series on the left axis.
				CleanChart();
				UserSettingsManager.Options_Graph_Displays_Changed += UserSettingsManager_Options_Graph_Displays_Changed;
				Network.NetworkOutputChanged += Nw_OutputsetChanged;
				// Title and x axis are set before the series are added; RefreshGraph does not
				// touch the x axis.
				CreateDocumentContent();
				CreateChartTitle();
				RefreshGraph();
			}
		}
		/// <summary>
		/// Graph option visibility changed: the series and y axes are rebuilt, but the chart title
		/// and x axis are left as they are.
		/// </summary>
		private void UserSettingsManager_Options_Graph_Displays_Changed(object sender, EventArgs e)
		{
			CleanChart();
			RefreshGraph();
		}
		/// <summary>
		/// Dispatcher.Invoke runs the rebuild synchronously on the document's own thread, so the
		/// chart is only changed there whichever thread raises the event.
		/// </summary>
		private void Nw_OutputsetChanged(object sender, EventArgs e)
		{
			try
			{
				Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
				{
					CleanChart();
					CreateChartTitle();
					RefreshGraph();
				}));
			}
			catch { }
		}
		/// <summary>
		/// Does nothing until Output is set; the row and row group are looked up by name and passed
		/// as null if either is not found.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			if (Output != null)
			{
				CheckUnlicensedTextVisibility(FindName("rowUnlicensed") as TableRow, FindName("rowgroupReportTitle") as TableRowGroup);
			}
		}
		/// <summary>
		/// Rebuilds the series from the current output. It relies on CleanChart having run, because
		/// each CreateLineChart call picks its axis from whether the left title is still empty.
		/// </summary>
		private void RefreshGraph()
		{
			if (Network == null)
				return;
			if (Network.NetworkOutput == null)
				return;
			generateReportDescription();
			NetworkOutput networkOutput = Network.NetworkOutput;
			// With no graph output the chart is collapsed and no series are added. The diagnostic
			// rows have already been cleared.
			if ((networkOutput == null) || !networkOutput.HasNetworkGraphOutput)
			{
				lineChart.Visibility = System.Windows.Visibility.Collapsed;
				return;
			}
			lineChart.Visibility = System.Windows.Visibility.Visible;
			// Deferred query: it is evaluated again at each Count, foreach and Any below, so all
			// three read the current option list.
			var networkGraphOptions = UserSettingsManager.Options_OutputGraphs.Where(table => table.Visible);
			// Both delay graphs (ids below 3) visible means they share one scale. The maximum is
			// the larger of the highest worst-movement delay and the highest average delay.
			// Example: peaks of 42.5 and 30 give _maxDelay 42.5.
			if ((from g in networkGraphOptions where (g.Graphid < 3) select g).Count() == 2)
			{
				// Ordering ascending and taking the last item gives the tuple with the largest
				// value, or null when there are no tuples.
				var resultForControl = networkOutput.Output_network_graph_tuples.OrderBy(g => g.Delay_control_average_worstmov).LastOrDefault();
				if (resultForControl != null)
				{
					_maxDelay = resultForControl.Delay_control_average_worstmov;
				}
				var resultForMMControl = networkOutput.Output_network_graph_tuples.OrderBy(g => g.Delay_control_average).LastOrDefault();
				if ((resultForMMControl != null) && (resultForMMControl.Delay_control_average > _maxDelay))
				{
					_maxDelay = resultForMMControl.Delay_control_average;
				}
			}
			else
			{
				_maxDelay = 0;
			}
			// Graphs 10 and 19 both visible share a maximum equal to the highest total demand flow
			// across all tuples.
			if ((from g in networkGraphOptions where (g.Graphid == 10 || g.Graphid == 19) select g).Count() == 2)
			{
				var resultForFlow = networkOutput.Output_network_graph_tuples.OrderBy(g => g.Demand_flow_total).LastOrDefault();
				_maxFlow = resultForFlow.Demand_flow_total;
			}
			else
			{
				_maxFlow = 0;
			}
			GraphSubtitle = "";
			foreach (var table in networkGraphOptions)
			{
				var shouldAutoScale = true;
				// The resource gives the tuple property path for the y values; the analysis method
				// and result option may add a suffix to it below.
				string yValue = TryFindResource("graph_datafieldname_" + table.Graphid) as string;
				// Graph 17 is dropped when the network has no coordinated site or CCG and the
				// output is not for a single CCG.
				if (Network.HasNoCoordinatedSiteorCCG && (networkOutput.Single_ccg != 1) && (table.Graphid == 17))
					continue;
				// Graphs 8 and 9 are never plotted, even when visible, although they still count
				// in the visibility checks above.
				if ((table.Graphid == 8) || (table.Graphid == 9))
					continue;
				// Standard analysis plots graphs 22–25 from their person-based properties.
				if (networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
				{
					if ((table.Graphid >= 22) && (table.Graphid <= 25))
						yValue += "_person";
				}
				else
				{
					// For other methods the demand sensitivity result option decides which graphs
					// apply. A continue inside this switch skips to the next option in the
					// foreach.
					var resultOption = Network.NetworkResultTarget_DemandSensitivity.Option;
					switch (table.Graphid)
					{
						case 3:
						case 12:
						case 13:
						case 14:
						case 15:
						case 16:
						case 18:
						case 20:
							if ((resultOption == (int)enumSINetworkAnalysisResultOptions.Pedestrian) || (resultOption == (int)enumSINetworkAnalysisResultOptions.Person))
								continue;
							break;
						case 7:
							if (resultOption == (int)enumSINetworkAnalysisResultOptions.Person)
								continue;
							break;
						case 22:
						case 23:
						case 24:
						case 25:
							// Graphs 22–25 take a pedestrian, person or vehicle property suffix;
							// any other result option drops the graph.
							if (resultOption == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
								yValue += "_ped";
							else if (resultOption == (int)enumSINetworkAnalysisResultOptions.Person)
								yValue += "_person";
							else if (resultOption == (int)enumSINetworkAnalysisResultOptions.Vehicle)
								yValue += "_veh";
							else
								continue;
							break;
					}
				}
				// Once either shared maximum is set, every series added in this refresh gets a
				// fixed axis maximum, not only the delay or flow series.
				if ((_maxDelay > 0) || (_maxFlow > 0))
					shouldAutoScale = false;
				// The subtitle is built only for graphs that passed the filters above, in option
				// order.
				GraphSubtitle = CreateGraphSubtitle(table.Graphid, GraphSubtitle);
				// Axis side, header, colour and minimum are resolved per series; a minimum of -1
				// leaves that axis minimum unset.
				CreateLineChart(GetAxisHeader(table.Graphid), yValue, TryFindResource("brush_graph_" + table.Graphid) as System.Windows.Media.SolidColorBrush, GetAxisMinimum(table.Graphid), shouldAutoScale);
			}
			// For Standard analysis GetResultsForStr is empty, so the subtitle then ends in a line
			// break.
			GraphSubtitle = GraphSubtitle + "\r\n" + GetResultsForStr();
			paraNoOptions.Inlines.Clear();
			// The "no options selected" text appears only when no option is visible, not when all
			// visible ones were filtered out.
			if (!networkGraphOptions.Any())
			{
				paraNoOptions.Inlines.Add(TryFindResource("outputGraphsNoOptionsSelected") as string);
			}
		}
		/// <summary>
		/// Y-axis header for a graph id. Where units depend on the analysis, Standard gives person
		/// units, otherwise the result option picks pedestrian or person wording, and vehicle falls
		/// back to the header resource keyed by id. Some resources are formatted with a network
		/// unit string.
		/// </summary>
		private string GetAxisHeader(int graphID)
		{
			var gid = (enumSIUserSettingsGraphSeriesProperites)graphID;
			switch (gid)
			{
				case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
					// Pedestrian results for non-Standard analysis show an average back of queue;
					// the other cases use the network's percentile wording.
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return "Average Back of Queue (ped)";
					return string.Format(Network.stringPercentBackOfQueue + " (veh)");
				case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return "Demand Flow (Total) (pers/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return "Demand Flow (Total) (ped/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return "Demand Flow (Total) (pers/h)";
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
				case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
					return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringSpeedUnit);
				case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
					return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.CostUnit);
				case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
					return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, Network.stringFuelPerHourUnit);
				case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return "Average Back of Queue (" + Network.stringDistanceUnitWord + ")";
					return string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ")");
				case enumSIUserSettingsGraphSeriesProperites.Arrivalflow_Total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return "Arrival Flow (Total) (pers/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return "Arrival Flow (Total) (ped/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return "Arrival Flow (Total) (pers/h)";
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
				case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return "Delay Control (Total) (pers-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return "Delay Control (Total) (ped-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return "Delay Control (Total) (pers-h/h)";
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
				case enumSIUserSettingsGraphSeriesProperites.Stop_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return "Effective Stop (Total) (pers/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return "Effective Stop (Total) (ped/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return "Effective Stop (Total) (pers/h)";
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
				case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
					// Travel distance picks its unit resource from two choices: pedestrian, person
					// or vehicle basis, and English or other units. Standard analysis uses the
					// person basis.
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
					{
						if (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English)
							return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_PedMile_H"));
						return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_PedKm_H"));
					}
					if ((Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person))
					{
						if (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English)
							return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_PersMile_H"));
						return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_PersKm_H"));
					}
					if (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English)
						return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_VehMile_H"));
					return string.Format(TryFindResource("graph_YAxisHeader_" + graphID) as string, (string)TryFindResource("unitstring_VehKm_H"));
				case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return "Travel Time (Total) (pers-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return "Travel Time (Total) (ped-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return "Travel Time (Total) (pers-h/h)";
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
				default:
					return TryFindResource("graph_YAxisHeader_" + graphID) as string;
			}
		}
		/// <summary>
		/// Y-axis minimum for a graph id: 0 pins the axis at zero, and -1 tells CreateLineChart to
		/// leave the minimum unset. Ids 22–25 have no named case here and get 0 from the default
		/// branch.
		/// </summary>
		private double GetAxisMinimum(int graphID)
		{
			var gid = (enumSIUserSettingsGraphSeriesProperites)graphID;
			switch (gid)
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
					if ((graphID >= 22) && (graphID <= 25))
						return 0;
					return -1;
			}
		}
		/// <summary>
		/// Adds one series bound to all graph tuples. If the left title is empty the series takes
		/// the left axis and circle markers. Otherwise it takes the right axis and triangle
		/// markers, so a third series would reuse the right axis and replace its title and colour.
		/// </summary>
		private void CreateLineChart(string axisHeader, string yValue, System.Windows.Media.SolidColorBrush brush, double minAxis, bool autoScale)
		{
			LineSeries l = new LineSeries();
			l.ItemsSource = Network.NetworkOutput.Output_network_graph_tuples;
			l.DependentValuePath = yValue;
			l.IndependentValuePath = _xPropertyName;
			Style style = new Style(typeof(System.Windows.Controls.DataVisualization.Charting.DataPoint));
			// Background and border get new brushes of the same colour; the passed brush itself is
			// used only for the axis title and labels.
			var setter1 = new Setter(Control.BackgroundProperty, new System.Windows.Media.SolidColorBrush(brush.Color));
			var setter2 = new Setter(Control.BorderBrushProperty, new System.Windows.Media.SolidColorBrush(brush.Color));
			style.Setters.Add(setter1);
			style.Setters.Add(setter2);

			if (leftAxisTitle.Text == string.Empty)
			{
				leftAxisTitle.Text = axisHeader;
				if (minAxis >= 0)
					leftAxis.Minimum = minAxis;
				if (!autoScale)
					leftAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
				leftAxisTitle.Foreground = brush;
				leftAxis.Foreground = brush;
				l.DependentRangeAxis = leftAxis;
				// The marker template comes from this document's own resource dictionary by key,
				// not from a resource search.
				var setter = new Setter(Control.TemplateProperty, Resources["circle"]);
				style.Setters.Add(setter);
			}
			else
			{
				// The right axis is hidden by CleanChart and is only shown once a second series
				// arrives.
				rightAxisTitle.Text = axisHeader;
				if (minAxis >= 0)
					rightAxis.Minimum = minAxis;
				if (!autoScale)
					rightAxis.Maximum = _maxDelay == 0 ? _maxFlow : _maxDelay;
				rightAxisTitle.Foreground = brush;
				rightAxisTitle.Margin = new Thickness(10);
				rightAxis.Visibility = System.Windows.Visibility.Visible;
				rightAxis.Foreground = brush;
				l.DependentRangeAxis = rightAxis;
				var setter = new Setter(Control.TemplateProperty, Resources["triangle"]);
				style.Setters.Add(setter);
			}
			l.DataPointStyle = style;
			lineChart.Series.Add(l);
		}
		/// <summary>
		/// Appends this graph's description to the accumulated subtitle, with " and " as separator.
		/// Example: "A" followed by graph B gives "A and B". Missing description resources add
		/// nothing through the null-conditional call.
		/// </summary>
		private string CreateGraphSubtitle(int graphID, string graphSubtitle)
		{
			if (graphSubtitle != string.Empty)
				graphSubtitle += " and ";
			string directional = "";
			// Only the two queue cases below use this suffix. It applies for Standard analysis or
			// vehicle results.
			if ((Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicle))
				directional = " worst lane";
			var gid = (enumSIUserSettingsGraphSeriesProperites)graphID;
			switch (gid)
			{
				case enumSIUserSettingsGraphSeriesProperites.Delay_WorstMovement:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + "Average pedestrian delay for the worst pedestrian movement (seconds)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.Delay_Average:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + "Average pedestrian delay (seconds)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Veh:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + "Average Back of Queue (pedestrians) for" + directional;
					return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (vehicles) for") + directional;
				case enumSIUserSettingsGraphSeriesProperites.Queue_Percentile_Dist:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + "Average Back of Queue (" + Network.stringDistanceUnitWord + ") for" + directional;
					return graphSubtitle + string.Format(Network.stringPercentBackOfQueue + " (" + Network.stringDistanceUnitWord + ") for") + directional;
				case enumSIUserSettingsGraphSeriesProperites.DemandFlow_Total:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + "Total demand flow (pedestrians/h)";
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person))
						return graphSubtitle + "Total demand flow (persons/h)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.Delay_control_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return graphSubtitle + "Total Delay Control (persons-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return graphSubtitle + "Total Delay Control (pedestrians-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return graphSubtitle + "Total Delay Control (persons-h/h)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.Stop_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return graphSubtitle + "Total Effective Stops (persons/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return graphSubtitle + "Total Effective Stops (pedestrians/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return graphSubtitle + "Total Effective Stops (persons/h)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.Travel_distance_total:
					if ((Network.NetworkOutput.Analysis_method != (int)enumMIMEVIAAnalysisMethod.Standard) && (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian))
						return graphSubtitle + (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PedKm_H") as string));
					if ((Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard) || (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person))
						return graphSubtitle + (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_PersKm_H") as string));
					return graphSubtitle + (Network.Units == (int)enumSINetworkUserSettingsUnitsOptions.English ? string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehMile_H") as string) : string.Format(TryFindResource("graph_description_" + graphID) as string, TryFindResource("unitstring_VehKm_H") as string));
				case enumSIUserSettingsGraphSeriesProperites.Travel_time_total:
					if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
						return graphSubtitle + "Total Travel Time (persons-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrian)
						return graphSubtitle + "Total Travel Time (pedestrians-h/h)";
					if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Person)
						return graphSubtitle + "Total Travel Time (persons-h/h)";
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
				case enumSIUserSettingsGraphSeriesProperites.TravelSpeed:
					return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.stringSpeedUnit);
				case enumSIUserSettingsGraphSeriesProperites.DegreeOfSaturation:
					return graphSubtitle + "Highest degree of saturation in any lane";
				case enumSIUserSettingsGraphSeriesProperites.PracticalSpareCapacity:
					return graphSubtitle + "Lowest practical spare capacity (percent) in any lane";
				case enumSIUserSettingsGraphSeriesProperites.Cost_Total:
					return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.CostUnit);
				case enumSIUserSettingsGraphSeriesProperites.Fuel_Total:
					return graphSubtitle + string.Format(TryFindResource("graph_description_" + graphID) as string, Network.stringFuelPerHourUnit);
				default:
					return graphSubtitle + TryFindResource("graph_description_" + graphID)?.ToString();
			}
		}
		/// <summary>
		/// Standard analysis gets an empty string. Other methods get "Results for " plus the
		/// resource text for the current result option number, or nothing after it if the resource
		/// is missing.
		/// </summary>
		private string GetResultsForStr()
		{
			string s;
			if (Network.NetworkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard)
			{
				s = string.Empty;
			}
			else
			{
				s = "Results for " + TryFindResource(string.Format("dialogtextNetworkDemandAndSensitivityAnalysisFor_{0}", Network.NetworkResultTarget_DemandSensitivity.Option))?.ToString();
			}
			return s;
		}
		/// <summary>
		/// Sets the chart title, x-axis title and tick interval, and GraphsTitle, from the analysis
		/// method. The first two branches cover Standard analysis and return early without the
		/// results-for text.
		/// </summary>
		private void CreateChartTitle()
		{
			if (Network == null)
			{
				return;
			}
			if (Network.NetworkOutput == null)
			{
				return;
			}
			NetworkOutput networkOutput = Network.NetworkOutput;
			string title = "";
			GraphsTitle = "";
			// Standard analysis on a coordinated network that optimises cycle times plots against
			// optimum cycle time.
			if ((networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard) && !Network.HasNoCoordinatedSiteorCCG && (networkOutput.Cycle_time_option == (int)enumSITrafficSignalDataCycleTimeOptions.OptimiseCyclingTimes))
			{
				title = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
				xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;
				// The tick interval is never below 5: an increment of 2 gives 5, and an increment
				// of 10 gives 10.
				if (Network.Optimum_cycle_time_increment <= 5)
					xAxis.Interval = 5;
				else
					xAxis.Interval = Network.Optimum_cycle_time_increment;
				GraphsTitle = "Optimum Cycle Time";
				lineChart.Title = title + " Results";
				return;
			}
			// Standard analysis for a single CCG reads the cycle-time option from the first sorted
			// site of the first CCG.
			if ((networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.Standard) && (networkOutput.Single_ccg == 1))
			{
				NetworkCCG ccg = Network.NetworkCCGs.FirstOrDefault();
				if (ccg != null)
				{
					// First() throws when the CCG has no sites; the result is not null-checked
					// before use.
					Output_sequence sequence = ccg.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;
					if (sequence.Cycle_time_option == (int)enumSITrafficSignalDataCycleTimeOptions.OptimiseCyclingTimes)
					{
						title = TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string;
						xAxis.Title = TryFindResource("outputGraphsXAxisHeaderOptimumCycleTime") as string;
						xAxis.Interval = sequence.Sequence.Optimum_cycle_time_increment;
						GraphsTitle = "Optimum Cycle Time";
					}
					else if (sequence.Cycle_time_option == (int)enumSITrafficSignalDataCycleTimeOptions.OptimiseMaximumGreen)
					{
						title = "Optimum Maximum Green Settings";
						xAxis.Title = "Maximum Green Settings (percent)";
						GraphsTitle = "Optimum Maximum Green Settings";
					}
				}
				// If no CCG exists or neither optimisation option matched, the title is empty and
				// the chart shows " Results".
				lineChart.Title = title + " Results";
				return;
			}
			if (networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.DesignLifeAnalysis)
			{
				title = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_2") as string;
				xAxis.Title = TryFindResource("outputGraphsXAxisHeaderDesignLifeAnalysis") as string;
				// Design lives over 25 years get a tick every 5 years, and shorter ones a tick
				// every year.
				xAxis.Interval = Network.AnalysisData.DesignLife.Years > 25 ? 5 : 1;
				GraphsTitle = "Design Life Analysis";
			}
			else if (networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.SensitivityAnalysis)
			{
				title = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_1") as string;
				xAxis.Title = string.Format(TryFindResource("outputGraphsXAxisHeaderSensitivityAnalysis") as string, Network.AnalysisData.SelectedSensitivityGroup.ParameterName);
				xAxis.Interval = Network.AnalysisData.SelectedSensitivityGroup.Increment;
				GraphsTitle = "Sensitivity Analysis";
				// Ranges wider than 100 raise the interval to at least 10, others to at least 5.
				// Example: a range from 50 to 200 with increment 5 gets interval 10.
				if (Network.AnalysisData.SelectedSensitivityGroup.Upper - Network.AnalysisData.SelectedSensitivityGroup.Lower > 100)
				{
					if (xAxis.Interval < 10)
						xAxis.Interval = 10;
				}
				else if (xAxis.Interval < 5)
				{
					xAxis.Interval = 5;
				}
			}
			else if (networkOutput.Analysis_method == (int)enumMIMEVIAAnalysisMethod.FlowScaleAnalysis)
			{
				title = TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_3") as string;
				xAxis.Title = TryFindResource("outputGraphsXAxisHeaderFlowScaleAnalysis") as string;
				GraphsTitle = "Flow Scale Analysis";
				// Flow scale sets no interval from its data; it only raises the interval already
				// on the axis by the same range rule.
				if (Network.AnalysisData.Flowscale.Upper - Network.AnalysisData.Flowscale.Lower > 100)
				{
					if (xAxis.Interval < 10)
						xAxis.Interval = 10;
				}
				else if (xAxis.Interval < 5)
				{
					xAxis.Interval = 5;
				}
			}
			// Any other analysis method leaves the title text empty, so only the results-for text
			// is shown.
			lineChart.Title = title + " " + GetResultsForStr();
		}
		/// <summary>
		/// Returns the chart to its empty state before a rebuild. The emptied left title is what
		/// makes the next series take the left axis. _maxFlow is not reset here, but RefreshGraph
		/// always assigns it.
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
			// Hidden rather than collapsed, so the right axis keeps its layout space while unused.
			rightAxis.Visibility = System.Windows.Visibility.Hidden;
			_maxDelay = 0;
		}
		/// <summary>
		/// Only clears the diagnostic message rows; this code adds no rows.
		/// </summary>
		private void generateReportDescription()
		{
			rowgroupDiagnosticMessages.Rows.Clear();
		}
	}
}
