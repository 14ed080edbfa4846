/*
 * Builds an annual network results table for a variable-run analysis, with one body row per output
 * tuple. Each annual figure is a tuple value multiplied by the network's hours per year. The
 * constructor, sort changes, scheme changes, option changes, network output changes and content
 * creation all lead to CreateReport. CreateReport clears the header, body and footer rows and
 * rebuilds them in full. The user's visible variable-run options choose the columns. The analysis
 * method and the demand sensitivity option choose the units and which vehicle, pedestrian or
 * person value a cell shows. AssignSchemePropertyChanged moves the event subscriptions to the
 * current scheme's network, so rebuilds follow that scheme.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
  /// <summary>
  /// Interaction logic for AssignNetworkVariableRunAnnualFlowDoc.xaml
  /// </summary>
  public partial class AssignNetworkVariableRunAnnualFlowDoc : BaseNetworkOutputFlowDocument
  {
    /// <summary>
    /// InitializeComponent must run before anything else touches the named table elements, because
    /// every rebuild writes into rows declared in the XAML.
    /// </summary>
    public AssignNetworkVariableRunAnnualFlowDoc()
    {
      InitializeComponent();
      // Id 0 is the id that the leading variable column passes to AddColumnHeader below, so the
      // report first sorts ascending on that column.
      SortField = 0;
      SortAscending = true;
    }


    #region Event handlers

    /// <summary>
    /// Sorting happens only while CreateReport builds the rows, so a new sort field needs a full
    /// rebuild; existing rows are never reordered.
    /// </summary>
    protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      CreateReport();
    }


    /// <summary>
    /// A change of sort direction also needs a full rebuild, because OrderBy or OrderByDescending
    /// is chosen only while the rows are built.
    /// </summary>
    protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      CreateReport();
    }


    /// <summary>
    /// Both the variable-run options event and the network output event use this handler, so either
    /// change rebuilds the whole table.
    /// </summary>
    private void UserSettingsManager_Options_Variable_Run_Changed(
                                                                 object         sender,
                                                                 EventArgs      e)
    {
      CreateReport();
    }


    /// <summary>
    /// The base handler runs first, then the handlers are detached from the previous scheme and
    /// attached to the new one, so only the current scheme's changes trigger rebuilds.
    /// </summary>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.AssignSchemePropertyChanged(args);

      // The handlers are attached only when a scheme has a network, so they are detached under the
      // same check on the old value.
      if (args.OldValue is AssignScheme assignScheme && assignScheme.Network is not null)
      {
        // Detaching from the settings event stops a replaced scheme's document from rebuilding on
        // option changes; removing a handler that is not attached does nothing.
        Classes.UserSettingsManager.Options_Variable_Runs_Changed -= 
                                                             UserSettingsManager_Options_Variable_Run_Changed;
        assignScheme.Network.NetworkOutputChanged -=
                                              UserSettingsManager_Options_Variable_Run_Changed;
      }


      // Attaching under the same condition as the detach above keeps the two balanced, so each
      // scheme change leaves one subscription per event.
      if (AssignScheme?.Network is not null)
      {
        Classes.UserSettingsManager.Options_Variable_Runs_Changed += 
                                                             UserSettingsManager_Options_Variable_Run_Changed;
        AssignScheme.Network.NetworkOutputChanged +=
                                              UserSettingsManager_Options_Variable_Run_Changed;
      }
    }


    /// <summary>
    /// The document content is this one table, so creating the content means building the report.
    /// </summary>
    protected override void CreateDocumentContent()
    {
      CreateReport();
    }


    #endregion
    /// <summary>
    /// Empties the three header rows, the body row group and the footer. The title run, the hours
    /// text and the footnote paragraph are not cleared; CreateReport writes those separately.
    /// </summary>
    private void ClearReport()
    {
      rowAnnualTableHeader.Cells.Clear();
      rowAnnualTableHeaderUnit.Cells.Clear();
      rowAnnualTableHeaderSort.Cells.Clear();
      tablerowgroupAnnual.Rows.Clear();
      rowAnnualFooter.Cells.Clear();
    }


    #region Page content
    /// <summary>
    /// Rebuilds the table in this order: clear, title, column spans, units, headers, sorted body
    /// rows, footer, footnote. The header section and the body loop must use the same visibility
    /// checks in the same order, or values land under the wrong headers.
    /// </summary>
    public void CreateReport()
    {
      // Clearing happens before the early returns, so a missing scheme, network or output leaves
      // an empty table instead of rows from an earlier build.
      ClearReport();

      var network = AssignScheme?.Network;

      if (AssignScheme is null || network is null)
        return;

      // Without network output there are no tuples to list, so the table stays empty.
      if (!AssignScheme.HasNetworkOutput)
        return;

      string title = "";

      // Hours per year
      runHoursPerYear.Text = network.HoursPerYear.ToString();

      // The span counts the visible options among the twelve ids that get columns below, plus one
      // for the leading variable column. Example: with only ids 10 and 22 visible, the span is 2 +
      // 1 = 3. Adding a column means adding its id here, at the next span and in both the header
      // and body sections.
      cellAnnualTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(
                                          i => i.Visible &&
                                               (i.VariableRun_id == 10 || i.VariableRun_id == 11 ||
                                                i.VariableRun_id == 12 || i.VariableRun_id == 13 ||
                                                i.VariableRun_id == 14 || i.VariableRun_id == 15 ||
                                                i.VariableRun_id == 16 || i.VariableRun_id == 19 ||
                                                i.VariableRun_id == 22 || i.VariableRun_id == 23 ||
                                                i.VariableRun_id == 24 || i.VariableRun_id == 25)) + 1;
      // The hours-per-year cell must span the same columns as the title, so it uses the same
      // count.
      cellAnnualHoursPerYear.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(
                                          i => i.Visible &&
                                               (i.VariableRun_id == 10 || i.VariableRun_id == 11 ||
                                                i.VariableRun_id == 12 || i.VariableRun_id == 13 ||
                                                i.VariableRun_id == 14 || i.VariableRun_id == 15 ||
                                                i.VariableRun_id == 16 || i.VariableRun_id == 19 ||
                                                i.VariableRun_id == 22 || i.VariableRun_id == 23 ||
                                                i.VariableRun_id == 24 || i.VariableRun_id == 25)) + 1;

      // Table title
      switch (Output.Analysis_method)
      {
        // Method 0 picks a network-level optimum cycle time title when the network has a
        // coordinated site or CCG and the cycle time option is 1. Otherwise, with a single CCG,
        // the title depends on the first CCG's first sorted site.
        case 0:
          if (!network.HasNoCoordinatedSiteorCCG && Output.Cycle_time_option == 1)
          {
            // TryFindResource returns null when the key is missing; the as-cast then leaves title
            // null, and string.Format inserts nothing for it.
            title = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
          }
          else if (Output.Single_ccg == 1)
          {
            // FirstOrDefault with the null check covers an empty CCG list. First() on the sorted
            // sites still expects the CCG to hold at least one site.
            var networkCCG = network.NetworkCCGs.FirstOrDefault();
            if (networkCCG is not null)
            {
              var outputSequence = AssignScheme.GetNetworkSiteOutputset(networkCCG.SortedNetworkSites.First())
                                               .CurrentOutputSequence;
              // Only cycle time options 1 and 4 set a title here; any other option leaves title as
              // the empty string.
              if (outputSequence.Cycle_time_option == 1)
                title = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
              else if (outputSequence.Cycle_time_option == 4)
                title = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
            }
          }
          // Analysis methods outside 0 to 3 match no case, so the table title gets an empty
          // insert.
          break;

        case 1:
          title = TryFindResource("reportVariableRunTitleSensitivity") as string;
          break;

        case 2:
          title = TryFindResource("reportVariableRunTitleDesignLife") as string;
          break;

        case 3:
          title = TryFindResource("reportVariableRunTitleFlowScale") as string;
          break;
      }

      ClearReport();

      // For methods 1 to 3, a suffix for the demand mode is appended: 1 vehicles, 2 pedestrians, 3
      // persons. Any other option value appends nothing, and method 0 never gets a suffix.
      if (Output.Analysis_method != 0)
      {
        switch (network.NetworkResultTarget_DemandSensitivity.Option)
        {
          case 1:
            title += TryFindResource("reportVariableRunTitleVehicles") as string;
            break;
          case 2:
            title += TryFindResource("reportVariableRunTitlePedestrians") as string;
            break;
          case 3:
            title += TryFindResource("reportVariableRunTitlePersons") as string;
            break;
        }
      }

      (FindName("runAnnualTableTitle") as Run).Text = string.Format((TryFindResource(
                                     "reportVariableRunNetworkAnnualVariableTableTitle") as string), title);

      // Footnotes
      bool footnotesVisibleSetting = UserSettingsManager.StandardReportSettings
                                       .FirstOrDefault(s => s.ReportID == 211)
                                       .StandardReportFragmentSettings
                                       .FirstOrDefault(s => s.ReportFragmentID == 21102).FootnotesVisible;
      // The short-circuit keeps FootnotesVisible.Value from being read when no template fragment
      // is set.
      bool footnotesVisibleFragment = UserRepTemplateReportFragment != null &&
                                      UserRepTemplateReportFragment.FootnotesVisible.Value;

      // Table header                                          

      string vehunit_year = TryFindResource("unitstring_Veh_Y") as string;
      // Unit strings are looked up once per build and passed to SelectUnit, which picks the one
      // for the active mode.
      string vehHunit_year = TryFindResource("unitstring_VehH_Y") as string;
      string pedunit_year = TryFindResource("unitstring_Ped_Y") as string;
      string pedHunit_year = TryFindResource("unitstring_PedH_Y") as string;
      string persunit_year = TryFindResource("unitstring_Pers_Y") as string;
      string persHunit_year = TryFindResource("unitstring_PersH_Y") as string;
      string secunit = TryFindResource("unitstring_Sec") as string;
      string percentunit = TryFindResource("unitstring_Percentage") as string;
      // The money unit string is a format with the network's cost unit inserted into it.
      string moneyunit_year = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
      string kgunit_year = TryFindResource("unitstring_Kg_Y") as string;
      string fuelunit_year;
      string vehdistunit_year;
      string peddistunit_year;
      string persdistunit_year;

      // US units choose gallons and miles; any other Units value chooses litres and kilometres.
      if (network.Units == (int)enumUnits.US)
      {
        fuelunit_year = TryFindResource("unitstring_Gal_Y") as string;
        vehdistunit_year = TryFindResource("unitstring_VehMile_Y") as string;
        peddistunit_year = TryFindResource("unitstring_PedMile_Y") as string;
        persdistunit_year = TryFindResource("unitstring_PersMile_Y") as string;
      }
      else
      {
        fuelunit_year = TryFindResource("unitstring_L_Y") as string;
        vehdistunit_year = TryFindResource("unitstring_VehKm_Y") as string;
        peddistunit_year = TryFindResource("unitstring_PedKm_Y") as string;
        persdistunit_year = TryFindResource("unitstring_PersKm_Y") as string;
      }

      // Every annual value in the body is a tuple value times this number; it is captured once for
      // the row loop and FormatPerYear.
      float hoursPerYear = network.HoursPerYear;

      // Captured once so SelectUnit, FormatPerYear and pollutantsAvailable all test the same
      // option value.
      var sensitivityOption = Network.NetworkResultTarget_DemandSensitivity.Option;

      // Adds exactly one cell to each of the header, unit and sort-arrow rows, so the three rows
      // always stay the same length. The variable-run id links the header cells and the arrow to
      // sorting by that column.
      void AddColumnHeader(string header, string unit, int variableRunId,
                           TextAlignment textAlignment, HorizontalAlignment arrowAlignment)
      {
        rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(header, textAlignment, variableRunId, false));
        rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unit, textAlignment, variableRunId, true));
        rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(variableRunId, arrowAlignment));
      }

      // Method 0 always uses person units. Otherwise option 2 gives pedestrian units, option 3
      // gives person units, and any other value, including 1, gives vehicle units.
      string SelectUnit(string vehUnit, string pedUnit, string persUnit)
      {
        if (Output.Analysis_method == 0)
          return persUnit;
        if (sensitivityOption == 2)
          return pedUnit;
        if (sensitivityOption == 3)
          return persUnit;
        return vehUnit;
      }

      // Variable
      if (Output.Analysis_method == 1)
      {
        // Method 1 labels the leading column as a parameter scale in percent, method 2 as a year
        // with no unit, and method 3 as a flow scale in percent.
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, percentunit, 0,
                        TextAlignment.Left, HorizontalAlignment.Left);
      }
      else if (Output.Analysis_method == 2)
      {
        // Year
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderYear") as string, "", 0,
                        TextAlignment.Left, HorizontalAlignment.Left);
      }
      else if (Output.Analysis_method == 3)
      {
        // The flow scale column uses the same percent unit as the parameter scale column; only the
        // header text differs.
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, percentunit, 0,
                        TextAlignment.Left, HorizontalAlignment.Left);
      }
      else if (Output.Analysis_method == 0)
      {
        // This test must match the one in the body loop, so the header (parameter scale in percent
        // or cycle time in seconds) agrees with the value format (F1 or F0). The CCG is looked up
        // only when Single_ccg is 1.
        if (Output.Single_ccg == 1 &&
            AssignScheme.GetNetworkSiteOutputset(network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First())
                        .CurrentOutputSequence.Cycle_time_option == 4)
          AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, percentunit, 0,
                          TextAlignment.Left, HorizontalAlignment.Left);
        else
          AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, secunit, 0,
                          TextAlignment.Left, HorizontalAlignment.Left);
      }

      // Demand flow
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string,
                        SelectUnit(vehunit_year, pedunit_year, persunit_year), 10,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Arrival flow
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string,
                        SelectUnit(vehunit_year, pedunit_year, persunit_year), 19,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Delay     
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string,
                        SelectUnit(vehHunit_year, pedHunit_year, persHunit_year), 22,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Effective stops
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string,
                        SelectUnit(vehunit_year, pedunit_year, persunit_year), 23,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Travel distance
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string,
                        SelectUnit(vehdistunit_year, peddistunit_year, persdistunit_year), 24,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Travel time
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string,
                        SelectUnit(vehHunit_year, pedHunit_year, persHunit_year), 25,
                        TextAlignment.Right, HorizontalAlignment.Right);

      // Total cost
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string,
                        moneyunit_year, 11, TextAlignment.Right, HorizontalAlignment.Right);

      // Fuel
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string,
                        fuelunit_year, 12, TextAlignment.Right, HorizontalAlignment.Right);

      // CO2
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string,
                        kgunit_year, 13, TextAlignment.Right, HorizontalAlignment.Right);

      // CO
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string,
                        kgunit_year, 14, TextAlignment.Right, HorizontalAlignment.Right);

      // HC
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string,
                        kgunit_year, 15, TextAlignment.Right, HorizontalAlignment.Right);

      // NOx     
      if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
        AddColumnHeader(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string,
                        kgunit_year, 16, TextAlignment.Right, HorizontalAlignment.Right);

      // Table body                                            

      // Sort the network outputs
      IEnumerable<Output_network_graph_tuple> sortedList;

      // Each tuple's value for the sort field's variable-run id is the sort key. OrderBy is
      // stable, so tied rows keep their output order, and the sort runs lazily when the loop below
      // enumerates it.
      if (SortAscending == true)
        sortedList = Output.Output_network_graph_tuples.OrderBy(
                       g => g.GetFieldByVariableIDForNetwork(SortField));
      else
        sortedList = Output.Output_network_graph_tuples.OrderByDescending(
                       g => g.GetFieldByVariableIDForNetwork(SortField));

      // Picks the mode value by the same rules as SelectUnit, except that sensitivity options
      // other than 1 to 3 show "-". Example: a person delay of 12.5 with 3000 hours per year gives
      // 37500, shown as "37500" because F0 adds no group separators, whereas N0 columns show
      // grouped digits for the current culture.
      string FormatPerYear(float vehValue, float pedValue, float persValue)
      {
        // The value is unassigned only on the "-" path, which returns before it is used.
        float value;
        if (Output.Analysis_method == 0)
          value = persValue;
        else if (sensitivityOption == 1)
          value = vehValue;
        else if (sensitivityOption == 3)
          value = persValue;
        else if (sensitivityOption == 2)
          value = pedValue;
        else
          return "-";
        // The product is formatted without decimals or group separators.
        return (value * hoursPerYear).ToString("F0");
      }

      // True for method 0 or for any sensitivity option other than 2 and 3. Pedestrian or person
      // sensitivity shows "-" in the fuel and emission columns, while the cost column still shows
      // a value.
      bool pollutantsAvailable = Output.Analysis_method == 0 ||
                                 (sensitivityOption != 2 && sensitivityOption != 3);

      // Each row adds its cells in the same order and under the same visibility checks as the
      // header section, so each value sits under its own header.
      foreach (Output_network_graph_tuple ogt in sortedList)
      {
        // Every body row is a new TableRow; ClearReport emptied the row group, so rows never pile
        // up across rebuilds.
        TableRow row = new TableRow();

        // Variable
        if (Output.Analysis_method == 1 || Output.Analysis_method == 3)
        {
          // Methods 1 and 3 show the scale value with one decimal; method 2 shows a whole year.
          row.Cells.Add(createValueCell(ogt.X_value.ToString("F1"), TextAlignment.Left,
                                        enumSITableCellSuperscript.Superscript));
        }
        else if (Output.Analysis_method == 2)
        {
          // Year
          row.Cells.Add(createValueCell(ogt.X_value.ToString("F0"), TextAlignment.Left,
                                        enumSITableCellSuperscript.Superscript));
        }
        else if (Output.Analysis_method == 0)
        {
          // This repeats the header test, so a single-CCG run with cycle time option 4 shows one
          // decimal under the parameter scale header, and otherwise whole seconds.
          if (Output.Single_ccg == 1 &&
              AssignScheme.GetNetworkSiteOutputset(Network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First())
                          .CurrentOutputSequence.Cycle_time_option == 4)
            row.Cells.Add(createValueCell(ogt.X_value.ToString("F1"), TextAlignment.Left,
                                          enumSITableCellSuperscript.Superscript));
          else
            row.Cells.Add(createValueCell(ogt.X_value.ToString("F0"), TextAlignment.Left,
                                          enumSITableCellSuperscript.Superscript));
        }

        // Demand flow total
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
          row.Cells.Add(createValueCell(
                              (ogt.Demand_flow_total * hoursPerYear).ToString("N0"),
                               enumSITableCellSuperscript.Superscript));

        // Arrival flow total
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
          row.Cells.Add(createValueCell(
                              (ogt.Arrival_flow_total * hoursPerYear).ToString("N0"),
                               enumSITableCellSuperscript.Superscript));

        // Delay
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
          row.Cells.Add(createValueCell(
                              FormatPerYear(ogt.Delay_control_total_veh, ogt.Delay_control_total_ped,
                                            ogt.Delay_control_total_person),
                               enumSITableCellSuperscript.Superscript));

        // Effective stops
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
          row.Cells.Add(createValueCell(
                              FormatPerYear(ogt.Total_stops_veh, ogt.Total_stops_ped, ogt.Total_stops_person),
                               enumSITableCellSuperscript.Superscript));

        // Travel distance
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
          row.Cells.Add(createValueCell(
                              FormatPerYear(ogt.Travel_dist_total_veh, ogt.Travel_dist_total_ped,
                                            ogt.Travel_dist_total_person),
                               enumSITableCellSuperscript.Superscript));

        // Travel time
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
          row.Cells.Add(createValueCell(
                              FormatPerYear(ogt.Travel_time_total_veh, ogt.Travel_time_total_ped,
                                            ogt.Travel_time_total_person),
                               enumSITableCellSuperscript.Superscript));

        // Total cost
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
          row.Cells.Add(createValueCell(
                              (ogt.Operating_cost_total * hoursPerYear).ToString("N0"),
                               enumSITableCellSuperscript.Superscript));

        // Fuel consumption
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
          row.Cells.Add(createValueCell(
                              pollutantsAvailable ? (ogt.Fuel_consumption_total * hoursPerYear).ToString("N0") : "-",
                               enumSITableCellSuperscript.Superscript));

        // Carbon dioxide                                 
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
          row.Cells.Add(createValueCell(
                              pollutantsAvailable ? (ogt.Carbon_dioxide_total * hoursPerYear).ToString("N0") : "-",
                               enumSITableCellSuperscript.Superscript));

        // Carbon monoxide                                
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
          row.Cells.Add(createValueCell(
                              pollutantsAvailable ? (ogt.Carbon_monoxide_total * hoursPerYear).ToString("N0") : "-",
                               enumSITableCellSuperscript.Superscript));

        // Hydrocarbons
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
          row.Cells.Add(createValueCell(
                              pollutantsAvailable ? (ogt.Hydrocarbons_total * hoursPerYear).ToString("N0") : "-",
                               enumSITableCellSuperscript.Superscript));

        // NOx
        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
          row.Cells.Add(createValueCell(
                              pollutantsAvailable ? (ogt.Nox_total * hoursPerYear).ToString("N0") : "-",
                               enumSITableCellSuperscript.Superscript));

        // Add to the table                                      
        tablerowgroupAnnual.Rows.Add(row);
      }

      // Table footer                                          

      rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());

      // A template fragment, when present, overrides the standard report setting for footnote
      // visibility.
      bool footnotesVisible = UserRepTemplateReportFragment != null ? footnotesVisibleFragment
                                                                    : footnotesVisibleSetting;

      // The paragraph is emptied on every build, so the message appears at most once.
      paraNoOptions.Inlines.Clear();

      // With one header cell or fewer, only the leading variable column exists and no result
      // option is visible, so the message explains the empty table when footnotes are on.
      if (footnotesVisible && rowAnnualTableHeader.Cells.Count <= 1)
        paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
    }
    #endregion
  }
}
