/*
 * Builds a flow-document table of annual results for a network's variable runs, with one row per
 * graph tuple in the network output. Each row has a leading column for the run's x value and one
 * column per enabled variable, and each hourly total is scaled by the network's hours per year.
 * CreateReport does all the work: it clears the table, picks a title and units from the analysis
 * method and the demand sensitivity option, adds header cells in a fixed column order, then adds
 * rows sorted by SortField. Sort changes, template changes, variable-run option changes and
 * network output changes all lead to CreateReport. NetworkPropertyChanged moves the two event
 * subscriptions from the old network to the new one.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
	/// <summary>
	/// Interaction logic for NetworkVariableRunAnnualFlowDoc.xaml
	/// </summary>
	public partial class NetworkVariableRunAnnualFlowDoc : BaseNetworkOutputFlowDocument
	{
		/// <summary>
		/// Variable-run ids, matched against VariableRun_id in the user's variable-run options and
		/// passed to the header cells as the sort key of their column; these twelve are exactly the
		/// columns this table can show.
		/// </summary>
		private const int VariableRunDemandFlow = 10;
		private const int VariableRunCostTotal = 11;
		private const int VariableRunFuelTotal = 12;
		private const int VariableRunCO2Total = 13;
		private const int VariableRunCOTotal = 14;
		private const int VariableRunHCTotal = 15;
		private const int VariableRunNOxTotal = 16;
		private const int VariableRunArrivalFlow = 19;
		private const int VariableRunDelayTotal = 22;
		private const int VariableRunEffectiveStops = 23;
		private const int VariableRunTravelDistance = 24;
		private const int VariableRunTravelTime = 25;

		/// <summary>
		/// Values of the network's demand sensitivity option, read only when the analysis method is
		/// not standard.
		/// </summary>
		private const int DemandSensitivityVehicles = 1;
		private const int DemandSensitivityPedestrians = 2;
		private const int DemandSensitivityPersons = 3;

		/// <summary>
		/// Values of NetworkOutput.Analysis_method; each one selects a title, an x column header
		/// and an x value format.
		/// </summary>
		private const int AnalysisMethodStandard = 0;
		private const int AnalysisMethodSensitivity = 1;
		private const int AnalysisMethodDesignLife = 2;
		private const int AnalysisMethodFlowScale = 3;

		/// <summary>
		/// Cycle time option values, compared against the network output and against the first
		/// site's current output sequence.
		/// </summary>
		private const int CycleTimeOptionOptimum = 1;
		private const int CycleTimeOptionOptimumMaximumGreen = 4;

		public NetworkVariableRunAnnualFlowDoc()
		{
			InitializeComponent();

            // Sorting starts ascending on id 0, the id the x column passes to its header and arrow
            // cells.
            SortField = 0;
            SortAscending = true;		}
		//______________________________________________________________________

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Re-sorting rebuilds the whole table rather than reordering the existing rows.
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

		/// <summary>
		/// A visibility toggle in the variable-run options changes which columns exist, so the
		/// whole table is rebuilt.
		/// </summary>
		private void UserSettingsManager_Options_Variable_Run_Changed(object sender, System.EventArgs e)
		{
            CreateReport();
		}
		//______________________________________________________________________

		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);

			if (args.OldValue != null)
			{
				// Detaching before attaching means that switching networks leaves a single
				// subscription on the static options event and none on the previous network, which
				// would otherwise keep rebuilding this report when its output changes.
				UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
				(args.OldValue as Network).NetworkOutputChanged -= NetworkOutputChanged;
			}

			if (Network != null)
			{
				UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
				Network.NetworkOutputChanged += NetworkOutputChanged;
			}
		}
		//____________________________________________________________________

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			// Without a network, CreateReport would only clear the table, so the rebuild is
			// skipped.
			if (Network != null)
				CreateDocumentContent();
		}
		//______________________________________________________________________

		protected override void NetworkOutputChanged(object sender, System.EventArgs e)
		{
			base.NetworkOutputChanged(sender, e);

			try
			{
				// Invoke runs the rebuild on the thread that owns the document, whichever thread
				// raised the event, and blocks the caller until it finishes; any exception from
				// the rebuild is discarded, leaving the table as far as it was built.
				Dispatcher.Invoke
				(
					DispatcherPriority.Normal,
					new System.Action(() => { CreateReport(); })
				);
			}
			catch { }
		}
		//____________________________________________________________________

		protected override void CreateDocumentContent()
		{
			CreateReport();
		}
		//______________________________________________________________________

		private void ClearReport()
		{
			// Empties all five row collections that CreateReport fills, so a rebuild never appends
			// to earlier content; the title and hours-per-year cells are not touched here and are
			// updated in place by CreateReport.
			rowAnnualTableHeader.Cells.Clear();
			rowAnnualTableHeaderUnit.Cells.Clear();
            rowAnnualTableHeaderSort.Cells.Clear();
            tablerowgroupAnnual.Rows.Clear();
			rowAnnualFooter.Cells.Clear();
		}
		//______________________________________________________________________

		private static bool IsVariableRunVisible(int variableRunId)
		{
			// Assumes the options list holds an entry for every id asked for; if several entries
			// share the id, the first one wins.
			return UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == variableRunId).Visible;
		}

		private static bool IsAnnualColumnVisible(Options_VariableRun i)
		{
			// Used only to count columns for the title spans; this id list must stay in step with
			// the columns CreateReport adds, or the title cells span the wrong number of columns.
			return i.Visible &&
				   (i.VariableRun_id == VariableRunDemandFlow ||
					i.VariableRun_id == VariableRunCostTotal ||
					i.VariableRun_id == VariableRunFuelTotal ||
					i.VariableRun_id == VariableRunCO2Total ||
					i.VariableRun_id == VariableRunCOTotal ||
					i.VariableRun_id == VariableRunHCTotal ||
					i.VariableRun_id == VariableRunNOxTotal ||
					i.VariableRun_id == VariableRunArrivalFlow ||
					i.VariableRun_id == VariableRunDelayTotal ||
					i.VariableRun_id == VariableRunEffectiveStops ||
					i.VariableRun_id == VariableRunTravelDistance ||
					i.VariableRun_id == VariableRunTravelTime);
		}

		private int FirstSiteCycleTimeOption()
		{
			// Reads the first CCG's first sorted site, so it expects at least one CCG holding at
			// least one site; it is only consulted when the output reports a single CCG.
			return Network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence.Cycle_time_option;
		}

		private void AddHeaderColumn(string headerText, string unitText, TextAlignment alignment, HorizontalAlignment arrowAlignment, int variableRunId)
		{
			// The three header rows grow together, so each column has its title, unit and sort
			// arrow cells at the same index; the id passed in ties the column to SortField.
			rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(headerText, alignment, variableRunId, false));
			rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitText, alignment, variableRunId, true));
			rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(variableRunId, arrowAlignment));
		}

		private string SelectPopulationUnit(NetworkOutput netOutput, string vehicleUnit, string pedestrianUnit, string personUnit)
		{
			// Standard runs always use person units; otherwise the pedestrians option gives
			// pedestrian units, persons gives person units, and vehicles or any other value falls
			// back to vehicle units.
			if (netOutput.Analysis_method == AnalysisMethodStandard)
				return personUnit;

			int option = Network.NetworkResultTarget_DemandSensitivity.Option;
			if (option == DemandSensitivityPedestrians)
				return pedestrianUnit;
			if (option == DemandSensitivityPersons)
				return personUnit;
			return vehicleUnit;
		}

		private string FormatPopulationValue(NetworkOutput netOutput, float vehicleValue, float personValue, float pedestrianValue, float hoursPerYear)
		{
			// The hourly value times hours per year is formatted with F0, so it has no thousands
			// separators, unlike the N0 columns: 12.5 x 8760 prints as 109500 here but as 109,500
			// under N0 in a culture that groups with commas. An unknown sensitivity option prints
			// a dash, while SelectPopulationUnit still shows a vehicle unit for it.
			if (netOutput.Analysis_method == AnalysisMethodStandard)
				return (personValue * hoursPerYear).ToString("F0");

			switch (Network.NetworkResultTarget_DemandSensitivity.Option)
			{
				case DemandSensitivityVehicles:
					return (vehicleValue * hoursPerYear).ToString("F0");
				case DemandSensitivityPersons:
					return (personValue * hoursPerYear).ToString("F0");
				case DemandSensitivityPedestrians:
					return (pedestrianValue * hoursPerYear).ToString("F0");
				default:
					return "-";
			}
		}

		private string FormatVehicleOnlyValue(NetworkOutput netOutput, float value, float hoursPerYear)
		{
			int option = Network.NetworkResultTarget_DemandSensitivity.Option;
			// Fuel and emission totals print a dash for pedestrian or person sensitivity; standard
			// runs, vehicle sensitivity and any other option value print the scaled number.
			if (netOutput.Analysis_method != AnalysisMethodStandard &&
				(option == DemandSensitivityPedestrians || option == DemandSensitivityPersons))
				return "-";

			return (value * hoursPerYear).ToString("N0");
		}
		//______________________________________________________________________
		
		public void CreateReport()
		{
			// Clearing first means every early return below leaves an empty table instead of stale
			// rows.
			ClearReport();

			if (Network == null) return;
			if (Network.NetworkOutput == null) return;

			NetworkOutput netOutput = Network.NetworkOutput;
			string report_variable_run_title = "";
			// Hours per year is shown even when the HasNetworkOutput check further down ends the
			// build.
			runHoursPerYear.Text = Network.HoursPerYear.ToString();

			// The span covers the x column plus each visible column this table shows: with delay,
			// fuel and cost visible it is 4. Visible options outside the twelve ids add no column
			// and are not counted.
			cellAnnualTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(IsAnnualColumnVisible).Count() + 1;
			cellAnnualHoursPerYear.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(IsAnnualColumnVisible).Count() + 1;

			int analysisMethodType = netOutput.Analysis_method;

			switch (analysisMethodType)
			{
				case AnalysisMethodStandard:
					// The network-wide optimum title needs a coordinated site or CCG and an
					// optimum cycle time on the output; otherwise a single-CCG output takes its
					// title from the first site's own cycle time option, and any other case leaves
					// the title empty.
					if (!Network.HasNoCoordinatedSiteorCCG && netOutput.Cycle_time_option == CycleTimeOptionOptimum)
					{
						report_variable_run_title = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
					}
					else if (netOutput.Single_ccg == 1)
					{
						NetworkCCG firstCCG = Network.NetworkCCGs.FirstOrDefault();
						if (firstCCG != null)
						{
							Output_sequence outputSequence = firstCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;
							if (outputSequence.Cycle_time_option == CycleTimeOptionOptimum)
								report_variable_run_title = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
							else if (outputSequence.Cycle_time_option == CycleTimeOptionOptimumMaximumGreen)
								report_variable_run_title = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
						}
					}
					break;
				case AnalysisMethodSensitivity:
					report_variable_run_title = TryFindResource("reportVariableRunTitleSensitivity") as string;
					break;
				case AnalysisMethodDesignLife:
					report_variable_run_title = TryFindResource("reportVariableRunTitleDesignLife") as string;
					break;
				case AnalysisMethodFlowScale:
					report_variable_run_title = TryFindResource("reportVariableRunTitleFlowScale") as string;
					break;
			}

			ClearReport();

			// Non-standard methods append a suffix naming the population the sensitivity target
			// uses; an option outside the three cases appends nothing.
			if (netOutput.Analysis_method != AnalysisMethodStandard)
			{
				switch (Network.NetworkResultTarget_DemandSensitivity.Option)
				{
					case DemandSensitivityVehicles:
						report_variable_run_title += TryFindResource("reportVariableRunTitleVehicles") as string;
						break;
					case DemandSensitivityPersons:
						report_variable_run_title += TryFindResource("reportVariableRunTitlePersons") as string;
						break;
					case DemandSensitivityPedestrians:
						report_variable_run_title += TryFindResource("reportVariableRunTitlePedestrians") as string;
						break;
				}
			}

			(FindName("runAnnualTableTitle") as Run).Text = string.Format(TryFindResource("reportVariableRunNetworkAnnualVariableTableTitle") as string, report_variable_run_title);

			// The default footnote visibility comes from the standard report settings, found by
			// report id and fragment id; both lookups expect a matching entry.
			bool standard_footnotes_visible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 211)
				.StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 21102).FootnotesVisible;
			// A template fragment's FootnotesVisible is nullable and read through Value, so a
			// template fragment must carry a value.
			bool user_footnotes_visible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;

			// HasNetworkOutput is a separate condition from NetworkOutput being non-null;
			// returning here leaves the title set but adds no columns, rows or footer.
			if (Network == null) return;
			if (!Network.HasNetworkOutput) return;

			string string_Veh_Y = TryFindResource("unitstring_Veh_Y") as string;
			string string_VehH_Y = TryFindResource("unitstring_VehH_Y") as string;
			string string_Ped_Y = TryFindResource("unitstring_Ped_Y") as string;
			string string_PedH_Y = TryFindResource("unitstring_PedH_Y") as string;
			string string_Pers_Y = TryFindResource("unitstring_Pers_Y") as string;
			string string_PersH_Y = TryFindResource("unitstring_PersH_Y") as string;
			string string_Sec = TryFindResource("unitstring_Sec") as string;
			string string_Percentage = TryFindResource("unitstring_Percentage") as string;
			// The cost unit resource is a format string that takes the network's cost unit.
			string string_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
			string string_Kg_Y = TryFindResource("unitstring_Kg_Y") as string;

			string string_Fuel_Y;
			string string_VehDist_Y;
			string string_PedDist_Y;
			string string_PersDist_Y;

			// Units equal to 1 selects the gallon and mile strings; any other value selects the
			// litre and kilometre strings.
			if (Network.Units == 1)
			{
				string_Fuel_Y = TryFindResource("unitstring_Gal_Y") as string;
				string_VehDist_Y = TryFindResource("unitstring_VehMile_Y") as string;
				string_PedDist_Y = TryFindResource("unitstring_PedMile_Y") as string;
				string_PersDist_Y = TryFindResource("unitstring_PersMile_Y") as string;
			}
			else
			{
				string_Fuel_Y = TryFindResource("unitstring_L_Y") as string;
				string_VehDist_Y = TryFindResource("unitstring_VehKm_Y") as string;
				string_PedDist_Y = TryFindResource("unitstring_PedKm_Y") as string;
				string_PersDist_Y = TryFindResource("unitstring_PersKm_Y") as string;
			}

			// Every total below is an hourly figure multiplied by this factor.
			float hours_per_year = Network.HoursPerYear;

			// This x column header switch must match the x value switch in the row loop:
			// percentages print one decimal, while year and cycle time print none.
			switch (netOutput.Analysis_method)
			{
				case AnalysisMethodSensitivity:
					AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, string_Percentage, TextAlignment.Left, HorizontalAlignment.Left, 0);
					break;
				case AnalysisMethodDesignLife:
					AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderYear") as string, "", TextAlignment.Left, HorizontalAlignment.Left, 0);
					break;
				case AnalysisMethodFlowScale:
					AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, string_Percentage, TextAlignment.Left, HorizontalAlignment.Left, 0);
					break;
				case AnalysisMethodStandard:
					// With a single CCG on optimum maximum green settings, the x axis is a
					// parameter scale in percent rather than a cycle time in seconds.
					if (netOutput.Single_ccg == 1 && FirstSiteCycleTimeOption() == CycleTimeOptionOptimumMaximumGreen)
						AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, string_Percentage, TextAlignment.Left, HorizontalAlignment.Left, 0);
					else
						AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, string_Sec, TextAlignment.Left, HorizontalAlignment.Left, 0);
					break;
			}

			// Header columns are added in the same order as the row cells below; reordering one
			// list without the other puts values under the wrong headings.
			if (IsVariableRunVisible(VariableRunDemandFlow))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string,
					SelectPopulationUnit(netOutput, string_Veh_Y, string_Ped_Y, string_Pers_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunDemandFlow);

			if (IsVariableRunVisible(VariableRunArrivalFlow))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string,
					SelectPopulationUnit(netOutput, string_Veh_Y, string_Ped_Y, string_Pers_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunArrivalFlow);

			if (IsVariableRunVisible(VariableRunDelayTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string,
					SelectPopulationUnit(netOutput, string_VehH_Y, string_PedH_Y, string_PersH_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunDelayTotal);

			if (IsVariableRunVisible(VariableRunEffectiveStops))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string,
					SelectPopulationUnit(netOutput, string_Veh_Y, string_Ped_Y, string_Pers_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunEffectiveStops);

			if (IsVariableRunVisible(VariableRunTravelDistance))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string,
					SelectPopulationUnit(netOutput, string_VehDist_Y, string_PedDist_Y, string_PersDist_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunTravelDistance);

			if (IsVariableRunVisible(VariableRunTravelTime))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string,
					SelectPopulationUnit(netOutput, string_VehH_Y, string_PedH_Y, string_PersH_Y),
					TextAlignment.Right, HorizontalAlignment.Right, VariableRunTravelTime);

			// The cost, fuel and emission units do not depend on the sensitivity option.
			if (IsVariableRunVisible(VariableRunCostTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, string_Dollar_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunCostTotal);

			if (IsVariableRunVisible(VariableRunFuelTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, string_Fuel_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunFuelTotal);

			if (IsVariableRunVisible(VariableRunCO2Total))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, string_Kg_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunCO2Total);

			if (IsVariableRunVisible(VariableRunCOTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, string_Kg_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunCOTotal);

			if (IsVariableRunVisible(VariableRunHCTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, string_Kg_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunHCTotal);

			if (IsVariableRunVisible(VariableRunNOxTotal))
				AddHeaderColumn(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, string_Kg_Y, TextAlignment.Right, HorizontalAlignment.Right, VariableRunNOxTotal);

			// Rows are ordered by the tuple field for the current SortField id; any SortAscending
			// value other than true sorts descending.
			IOrderedEnumerable<Output_network_graph_tuple> sortedTuples;
			if (SortAscending == true)
				sortedTuples = netOutput.Output_network_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField));
			else
				sortedTuples = netOutput.Output_network_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField));

			foreach (Output_network_graph_tuple reportingTuple in sortedTuples)
			{
				TableRow newAnnualResultRow = new TableRow();

				switch (netOutput.Analysis_method)
				{
					case AnalysisMethodSensitivity:
						newAnnualResultRow.Cells.Add(createValueCell(reportingTuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						break;
					case AnalysisMethodDesignLife:
						newAnnualResultRow.Cells.Add(createValueCell(reportingTuple.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						break;
					case AnalysisMethodFlowScale:
						newAnnualResultRow.Cells.Add(createValueCell(reportingTuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						break;
					case AnalysisMethodStandard:
						// This uses the same condition as the header switch, so x values print one
						// decimal exactly when the header shows a percentage.
						if (netOutput.Single_ccg == 1 && FirstSiteCycleTimeOption() == CycleTimeOptionOptimumMaximumGreen)
							newAnnualResultRow.Cells.Add(createValueCell(reportingTuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						else
							newAnnualResultRow.Cells.Add(createValueCell(reportingTuple.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						break;
				}

				// Demand and arrival flow always use the plain totals with N0, whichever
				// sensitivity option is chosen, even though their header unit follows
				// SelectPopulationUnit.
				if (IsVariableRunVisible(VariableRunDemandFlow))
					newAnnualResultRow.Cells.Add(createValueCell((reportingTuple.Demand_flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunArrivalFlow))
					newAnnualResultRow.Cells.Add(createValueCell((reportingTuple.Arrival_flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));

				// Delay, stops, distance and time take the vehicle, person or pedestrian field
				// through FormatPopulationValue.
				if (IsVariableRunVisible(VariableRunDelayTotal))
					newAnnualResultRow.Cells.Add(createValueCell(FormatPopulationValue(netOutput,
						reportingTuple.Delay_control_total_veh,
						reportingTuple.Delay_control_total_person,
						reportingTuple.Delay_control_total_ped,
						hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunEffectiveStops))
					newAnnualResultRow.Cells.Add(createValueCell(FormatPopulationValue(netOutput,
						reportingTuple.Total_stops_veh,
						reportingTuple.Total_stops_person,
						reportingTuple.Total_stops_ped,
						hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunTravelDistance))
					newAnnualResultRow.Cells.Add(createValueCell(FormatPopulationValue(netOutput,
						reportingTuple.Travel_dist_total_veh,
						reportingTuple.Travel_dist_total_person,
						reportingTuple.Travel_dist_total_ped,
						hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunTravelTime))
					newAnnualResultRow.Cells.Add(createValueCell(FormatPopulationValue(netOutput,
						reportingTuple.Travel_time_total_veh,
						reportingTuple.Travel_time_total_person,
						reportingTuple.Travel_time_total_ped,
						hours_per_year), enumSITableCellSuperscript.Superscript));

				// Cost is scaled and shown for every method and option.
				if (IsVariableRunVisible(VariableRunCostTotal))
					newAnnualResultRow.Cells.Add(createValueCell((reportingTuple.Operating_cost_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));

				// Fuel and emissions go through FormatVehicleOnlyValue, which may print a dash
				// instead of a number.
				if (IsVariableRunVisible(VariableRunFuelTotal))
					newAnnualResultRow.Cells.Add(createValueCell(FormatVehicleOnlyValue(netOutput, reportingTuple.Fuel_consumption_total, hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunCO2Total))
					newAnnualResultRow.Cells.Add(createValueCell(FormatVehicleOnlyValue(netOutput, reportingTuple.Carbon_dioxide_total, hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunCOTotal))
					newAnnualResultRow.Cells.Add(createValueCell(FormatVehicleOnlyValue(netOutput, reportingTuple.Carbon_monoxide_total, hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunHCTotal))
					newAnnualResultRow.Cells.Add(createValueCell(FormatVehicleOnlyValue(netOutput, reportingTuple.Hydrocarbons_total, hours_per_year), enumSITableCellSuperscript.Superscript));

				if (IsVariableRunVisible(VariableRunNOxTotal))
					newAnnualResultRow.Cells.Add(createValueCell(FormatVehicleOnlyValue(netOutput, reportingTuple.Nox_total, hours_per_year), enumSITableCellSuperscript.Superscript));

				tablerowgroupAnnual.Rows.Add(newAnnualResultRow);
			}

			// The footer gets one cell regardless of how many rows were added.
			rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());

			// A template fragment's setting overrides the standard report setting.
			bool footnotes_visible = UserRepTemplateReportFragment != null ? user_footnotes_visible : standard_footnotes_visible;

			paraNoOptions.Inlines.Clear();
			// A header row holding at most the x column means no variable is enabled, so when
			// footnotes are shown a message says no options are selected; the paragraph is cleared
			// first so the message never appears twice.
			if (footnotes_visible && rowAnnualTableHeader.Cells.Count <= 1)
				paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
		}
	}
}
