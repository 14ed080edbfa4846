/*
 * Fills the network input report's flow-document tables for cycle time, signal offsets and
 * demand/sensitivity analysis from the current Network. Each method writes localized labels,
 * looked up by resource key, and Network values into named Runs, or it rebuilds a TableRowGroup.
 * The _NA variant keeps the labels chosen by the cycle-time option but shows placeholders for
 * every value. populateAnalysisTable adds or removes rows according to the analysis option and
 * then hands off to one of three detail methods. The named elements must exist, because each
 * FindName result is cast with "as" and then used without a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Data;
using System.Windows.Media.Media3D;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
       #region populate tables

       /// <summary>
       /// Sets the header run to one of three texts by Cycle_time_option, then fills up to three
       /// label/value pairs. Options 0, 1 and 2 each have a case. Any other value shows the
       /// user-given header but leaves the numbered runs as they were.
       /// </summary>
       private void populateNetworkCycleTimePhaseTimeTable()
       {
          // Only 0 and 1 have their own header text. For example, option 1 gives
          // dialogtextSequenceDataCycleTimeOption_1, while 2 or any other value falls through to
          // reportNetworkInputCycleTime_UserGiven.
          runNetworkCycleTime.Text = this.Network.Cycle_time_option == 0 ? this.TryFindResource("dialogtextSequenceDataCycleTimeOption_0") as string : this.Network.Cycle_time_option == 1 ? this.TryFindResource("dialogtextSequenceDataCycleTimeOption_1") as string : this.TryFindResource("reportNetworkInputCycleTime_UserGiven") as string;

          switch(this.Network.Cycle_time_option)
          {
             // The third pair is blanked so that text written by an earlier call with option 1
             // does not linger.
             case 0:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTime_Max") as string;
                runNetworkCycleTime1Value.Text = this.Network.Practical_max_cycle_time.ToString();
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputCycleTime_Rounding") as string;
                runNetworkCycleTime2Value.Text = this.Network.Practical_cycle_rounding.ToString();
                runNetworkCycleTime3.Text = "";
                runNetworkCycleTime3Value.Text = "";
                break;

             case 1:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTimeLowerLimitColon") as string;
                // A number is shown only when the user-set flag is true. A lower limit of 60 with
                // the flag set shows "60 (User Input)". Otherwise the program-calculated resource
                // text replaces the number entirely. The suffix is a literal and does not come
                // from resources.
                runNetworkCycleTime1Value.Text = this.Network.Optimum_cycle_time_lower_user ? this.Network.Optimum_cycle_time_lower.ToString() + " (User Input)" : this.TryFindResource("reportNetworkInputCycleTime_Program") as string;
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputCycleTimeUpperLimitColon") as string;
                runNetworkCycleTime2Value.Text = this.Network.Optimum_cycle_time_upper.ToString();
                runNetworkCycleTime3.Text = this.TryFindResource("reportNetworkInputCycleTimeIncrementLimitColon") as string;
                runNetworkCycleTime3Value.Text = this.Network.Optimum_cycle_time_increment.ToString();
                break;

             case 2:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTimeColon") as string;
                runNetworkCycleTime1Value.Text = this.Network.NetworkCycleTime.ToString();
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputSitePhaseTimesColon") as string;
                // SitePhaseTimeOption 0 shows the program text, 1 shows the user-given text, and
                // any other value shows an empty string.
                runNetworkCycleTime2Value.Text = this.Network.SitePhaseTimeOption == 0 ? this.TryFindResource("reportNetworkInputCycleTime_Program") as string : this.Network.SitePhaseTimeOption == 1 ? this.TryFindResource("reportNetworkInputCycleTime_UserGiven") as string : "";
                runNetworkCycleTime3.Text = "";
                runNetworkCycleTime3Value.Text = "";
                break;
          }
       }



       /// <summary>
       /// Uses the same label layout as populateNetworkCycleTimePhaseTimeTable so the table shape
       /// matches. The header and every value show _valueNAString regardless of the option, and
       /// unused third-pair runs are still blanked.
       /// </summary>
       private void populateNetworkCycleTimePhaseTimeTable_NA()
       {
          runNetworkCycleTime.Text = _valueNAString;

          switch (this.Network.Cycle_time_option)
          {
             case 0:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTime_Max") as string;
                runNetworkCycleTime1Value.Text = _valueNAString;
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputCycleTime_Rounding") as string;
                runNetworkCycleTime2Value.Text = _valueNAString;
                runNetworkCycleTime3.Text = "";
                runNetworkCycleTime3Value.Text = "";
                break;

             case 1:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTimeLowerLimitColon") as string;
                runNetworkCycleTime1Value.Text = _valueNAString;
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputCycleTimeUpperLimitColon") as string;
                runNetworkCycleTime2Value.Text = _valueNAString;
                runNetworkCycleTime3.Text = this.TryFindResource("reportNetworkInputCycleTimeIncrementLimitColon") as string;
                runNetworkCycleTime3Value.Text = _valueNAString;
                break;

             case 2:
                runNetworkCycleTime1.Text = this.TryFindResource("reportNetworkInputCycleTimeColon") as string;
                runNetworkCycleTime1Value.Text = _valueNAString;
                runNetworkCycleTime2.Text = this.TryFindResource("reportNetworkInputSitePhaseTimesColon") as string;
                runNetworkCycleTime2Value.Text = _valueNAString;
                runNetworkCycleTime3.Text = "";
                runNetworkCycleTime3Value.Text = "";
                break;
          }
       }
      
       private void populateSignalOffsetsTable()
       {
          // The column count is read from the table so that the placeholder cell below can span
          // its full width.
          int _columnCount = (this.FindName("tableNetworkSignalOffsets") as Table).Columns.Count;
          // The rows are cleared first so that repeated calls rebuild the list instead of
          // appending duplicates.
          tableRoutesForOffsetCalRowGroup.Rows.Clear();

          // Any SignalOffsetOption other than 0 is treated as user-given, and any OffsetDefinition
          // other than 0 as green start.
          runNetworkSignalOffsets.Text = this.Network.SignalOffsetOption == 0 ? this.TryFindResource("dialogtextNetworkTimingSignalOffsets_Program") as string : this.TryFindResource("dialogtextNetworkTimingSignalOffsets_User") as string;
          runNetworkSignalOffsetDefinition.Text = this.Network.OffsetDefinition == 0 ? this.TryFindResource("dialogtextNetworkTimingOffsetDefinition_PhaseStart") as string : this.TryFindResource("dialogtextNetworkTimingOffsetDefinition_GreenStart") as string;

          // Per-route rows appear only when offsets are program-calculated (option 0) and there is
          // at least one sorted route. Otherwise a single spanning placeholder row is added, and
          // the method returns early.
          if (this.Network.SortedSignalOffsetRoutes.Any() == false || this.Network.SignalOffsetOption != 0)
          {
             var _row = new TableRow();
             var _cell = new TableCell(this.createMessageCellTable(_valueNAString));
             _cell.ColumnSpan = _columnCount;
             _cell.Style = this.TryFindResource("outputReportStyleTableCellSum") as Style;
             _row.Cells.Add(_cell);
             _row.Foreground = Brushes.DarkBlue;
             tableRoutesForOffsetCalRowGroup.Rows.Add(_row);
             return;
          }

          // Adds one row per route in the order of SortedSignalOffsetRoutes. Each row has six
          // cells, so the table's columns must line up with this order.
          foreach (SI.Data.Route _route in this.Network.SortedSignalOffsetRoutes)
          {
             var _row = new TableRow();
             _row.Cells.Add(createValueCell(_route.IsIncludedInSignalOffsetCal ? _valueTrueStr : _valueFalseStr));
             _row.Cells.Add(createValueCell(_route.RouteID));
             // An empty route name shows the literal "NA", not _valueNAString.
             _row.Cells.Add(createValueCell((_route.Name == "" ? "NA" : _route.Name)));
             // Priority is stored zero-based and shown one-based, so a stored 0 displays as "1".
             _row.Cells.Add(createValueCell((_route.SignalOffsetPriority + 1).ToString()));
             // The resource key is built from the route's value. For example, SignalOffsetMethod 2
             // looks up "signal_offset_method_2".
             _row.Cells.Add(createValueCell(SIResourceManager.GetStringResource($"signal_offset_method_{_route.SignalOffsetMethod}")));
             _row.Cells.Add(createValueCell(SIResourceManager.GetStringResource($"mc_name_{_route.SignalOffsetCalMCClass}")));

             tableRoutesForOffsetCalRowGroup.Rows.Add(_row);
          }
       }

       private void populateAnalysisTable()
       {
          (this.FindName("runSenDesignAnalysisMehtodValue") as Run).Text = this.TryFindResource("dialogtextDemandAndSensitivityAnalysisMethod_" + this.Network.AnalysisData.Analysis_option) as string;

          Table _table = this.FindName("tableSenDesign") as Table;
          TableRowGroup _tableRowGroup = this.FindName("rowGroupSenDesignContent") as TableRowGroup;

          // These rows are named elements defined once and moved in and out of the row group, not
          // hidden, so what one call removes stays removed until a later call adds it back.
          TableRow _rowSensitivityAnalysis = this.FindName("rowSensitivityAnalysis") as TableRow;
          TableRow _rowDesignLifeAnalysis = this.FindName("rowDesignLifeAnalysis") as TableRow;
          TableRow _rowFlowSacleAnalysis = this.FindName("rowFlowScaleAnalysis") as TableRow;
          // The stored int is cast to the enum. A value without a case below leaves the table as
          // the previous call left it.
          enumSIAnalysisOptions _analysisOptionCode = (enumSIAnalysisOptions)this.Network.AnalysisData.Analysis_option;

          switch (_analysisOptionCode)
          {
             case enumSIAnalysisOptions.FlowScale:
                // The row group is re-added here because the None case removes it from the table.
                // The Contains check stops a second add.
                if (_table.RowGroups.Contains(_tableRowGroup) == false) _table.RowGroups.Add(_tableRowGroup);
                _tableRowGroup.Rows.Remove(_rowSensitivityAnalysis);
                _tableRowGroup.Rows.Remove(_rowDesignLifeAnalysis);
                // The flow-scale row is appended only if absent, so repeated calls do not
                // duplicate it.
                if (_tableRowGroup.Rows.Contains(_rowFlowSacleAnalysis) == false) _tableRowGroup.Rows.Add(_rowFlowSacleAnalysis);
                populateFlowScaleAnalysisTable(this.Network.AnalysisData.Flowscale);
                break;

             case enumSIAnalysisOptions.Sensitivity:
                if (_table.RowGroups.Contains(_tableRowGroup) == false) _table.RowGroups.Add(_tableRowGroup);
                // The sensitivity row is inserted at index 0 so it stays first in the group.
                if (_tableRowGroup.Rows.Contains(_rowSensitivityAnalysis) == false) _tableRowGroup.Rows.Insert(0, _rowSensitivityAnalysis);
                populateSensitivityAnalysisTable(this.Network.AnalysisData.SelectedSensitivityGroup);
                // The other two rows are removed after populating. The order of these steps does
                // not change the final rows.
                _tableRowGroup.Rows.Remove(_rowDesignLifeAnalysis);
                _tableRowGroup.Rows.Remove(_rowFlowSacleAnalysis);
                break;

             case enumSIAnalysisOptions.DesignLife:
                if (_table.RowGroups.Contains(_tableRowGroup) == false) _table.RowGroups.Add(_tableRowGroup);
                _tableRowGroup.Rows.Remove(_rowSensitivityAnalysis);
                // After the sensitivity row is removed, the design-life row is added only if
                // absent.
                if (_tableRowGroup.Rows.Contains(_rowDesignLifeAnalysis) == false) _tableRowGroup.Rows.Add(_rowDesignLifeAnalysis);
                populateDesignLifeAnalysisTable(this.Network.AnalysisData.DesignLife);
                _tableRowGroup.Rows.Remove(_rowFlowSacleAnalysis);
                break;

             case enumSIAnalysisOptions.None:
                // Removes the whole content group, which is why every other case first checks
                // whether the group is back in the table.
                _table.RowGroups.Remove(_tableRowGroup);
                break;
          }
       }

       /// <summary>
       /// Writes the four unit labels, then rebuilds the sensitivity group as exactly one row
       /// describing the parameter being analysed.
       /// </summary>
       private void populateSensitivityAnalysisTable(Sensitivity_group sensitivityparamAnalysed)
       {
          (this.FindName("runSensitivityLowerUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_lower");
          (this.FindName("runSensitivityUpperUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_upper");
          (this.FindName("runSensitivityIncrementUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_inc");
          (this.FindName("runSensitivityConstFactorUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_scale_factor_constant");

          var _rowsSensitivityAnalysis = this.FindName("rowGroupSensitivityAnalysis") as TableRowGroup;
          // Clearing before the add keeps the group at a single row across calls.
          _rowsSensitivityAnalysis.Rows.Clear();
          var _row = new TableRow();

          string _parameterName = "";
          _parameterName = sensitivityparamAnalysed.ParameterName;
          _row.Cells.Add(createValueCell(_parameterName, TextAlignment.Left));

          // These four cells are exclusive. With a constant factor of 1.2 applied, lower, upper
          // and increment show NA and the constant column shows "1.2". Without it, the three range
          // values show and the constant column shows NA.
          _row.Cells.Add(createValueCell(sensitivityparamAnalysed.Is_constant_factor_applied ? _valueNAStr : sensitivityparamAnalysed.Lower.ToString(), TextAlignment.Right));
          _row.Cells.Add(createValueCell(sensitivityparamAnalysed.Is_constant_factor_applied ? _valueNAStr : sensitivityparamAnalysed.Upper.ToString(), TextAlignment.Right));
          _row.Cells.Add(createValueCell(sensitivityparamAnalysed.Is_constant_factor_applied ? _valueNAStr : sensitivityparamAnalysed.Increment.ToString(), TextAlignment.Right));
          _row.Cells.Add(createValueCell(sensitivityparamAnalysed.Is_constant_factor_applied ? sensitivityparamAnalysed.Constant_factor.ToString() : _valueNAStr, TextAlignment.Right));

          string _valueDisplay = "";
          // The result-target text is looked up by the numeric Option of the network's
          // demand/sensitivity target.
          _valueDisplay = this.TryFindResource("dialogtextNetworkDemandAndSensitivityAnalysisFor_" + this.Network.NetworkResultTarget_DemandSensitivity.Option) as string;

          _row.Cells.Add(createValueCell(_valueDisplay, TextAlignment.Center));

          _rowsSensitivityAnalysis.Rows.Add(_row);
          // Padding is applied after the row is added so the new cells are included.
          applyRowLeftRightPadding(_rowsSensitivityAnalysis);
       }

       /// <summary>
       /// Fills the design-life runs in one of two exclusive layouts, constant years or objective
       /// plus years. The growth model and result target are filled in both cases.
       /// </summary>
       private void populateDesignLifeAnalysisTable(Designlife designlife)
       {
          // With constant years applied, the objective and years show NA with a blank unit, and
          // the constant year count shows with its unit. The else branch is the mirror image, so
          // no stale value survives a switch between modes.
          if (designlife.Is_constant_num_years_applied)
          {
             (this.FindName("runDesignLifeAnalysisObjectiveValue") as Run).Text = _valueNAStr;
             (this.FindName("runDesignLifeNumberOfYearsValue") as Run).Text = _valueNAStr;
             (this.FindName("runDesignLifeNumberOfYearsUnit") as Run).Text = "";
             (this.FindName("runDesignLifeConstNumberOfYearsValue") as Run).Text = numericDataToString(designlife.Constant_num_years, "numericdataitem_number_of_years");
             (this.FindName("runDesignLifeConstNumberOfYearsUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_number_of_years");
          }
          else
          {
             (this.FindName("runDesignLifeAnalysisObjectiveValue") as Run).Text = this.TryFindResource("dialogtextNetworkDesignLifeAnalysisObjective_" + designlife.Target) as string;
             (this.FindName("runDesignLifeNumberOfYearsValue") as Run).Text = numericDataToString(designlife.Years, "numericdataitem_number_of_years");
             (this.FindName("runDesignLifeNumberOfYearsUnit") as Run).Text = this.Network.GetNumericDataItemsUnitsString("numericdataitem_number_of_years");
             (this.FindName("runDesignLifeConstNumberOfYearsValue") as Run).Text = _valueNAStr;
             (this.FindName("runDesignLifeConstNumberOfYearsUnit") as Run).Text = "";
          }

          (this.FindName("runDesignLifeGrowthModelValue") as Run).Text = this.TryFindResource("dialogtextDesignLifeGrowthModel_" + designlife.Growth_model) as string;
          (this.FindName("runDesignLifeResultFor") as Run).Text = this.TryFindResource("dialogtextNetworkDemandAndSensitivityAnalysisFor_" + this.Network.NetworkResultTarget_DemandSensitivity.Option) as string;

       }

       #endregion populate tables


    }
}
