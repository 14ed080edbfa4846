/*
 * Fills the cost-parameter part of a report that compares two sites, `_site1` and `_site2`, by
 * clearing and refilling table row groups that it finds by name. It sets the unit labels first. It
 * then builds four sections in turn: efficiency parameters for each movement class, vehicle cost
 * parameters for each movement class, the cost unit, and pedestrian cost parameters. In every
 * section, a row is added only when `CreateRowWithProperties` returns true for it. A flag `cs` is
 * reset at the start of each section and decides whether that section's footer reads "No
 * Difference".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using static AlroVex.SI.Data.Site;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison
    {
        private void populateCostParametersTable()
        {
            // This starting value is never used, because `columns` is set again from each table's
            // column count before any separator line is built.
            int columns = 3;

            var cs = false;
            var tableRowGroup = FindName("rowGroupCostUnit") as TableRowGroup;
            // The cost unit group is cleared before the early return below. If neither site has a
            // `ModelSetting`, that group ends up empty and the other groups keep their earlier
            // rows.
            tableRowGroup.Rows.Clear();

            var costParaSetting1 = _site1.ModelSetting;
            var costParaSetting2 = _site2.ModelSetting;

            // The method stops only when both settings are null. If just one is null, it goes on,
            // and that null value is later passed to the pedestrian comparisons.
            if (costParaSetting1 == null && costParaSetting2 == null)
                return;

            (FindName("runDesiredSpeedUnit") as Run).Text = (Site.Units == (int)enumUnits.Metric) ? "km/h" : "mph";

            (FindName("runPumpPriceFuelUnit") as Run).Text = Site.Costunit + "/" + ((Site.Units == (int)enumUnits.US) ? "Gal" : "L");
            (FindName("runFuelResourceCostFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_fuel_resource_cost_factor");
            (FindName("runRunningToFuelCostRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ratio_running_cost_fuel_cost");
            (FindName("runVehTimeCostAvgIncomeUnit") as Run).Text = Site.Costunit + "/h";
            (FindName("runVehTimeCostTimeValueFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_time_value_factor");

            {
                cs = false;
                tableRowGroup = FindName("rowGroupEfficiencyParameters") as TableRowGroup;
                tableRowGroup.Rows.Clear();
                columns = (FindName("tableEfficiencyParameters") as Table).Columns.Count;

                // The loop walks movement class IDs 1 to 12. A site with no class for an ID yields
                // null from `FirstOrDefault`.
                for (int id = 1; id <= 12; ++id)
                {
                    var mc1 = _site1.IncludedMovementClasses.FirstOrDefault(x => x.ID == id);

                    //  We in general shouldn't look at underlying movmements, but if a checkbox is ticked,
                    //  exceptions can look at underlying movements.
                    var mc2 = (_compareUnderlyingModel ? _site2.CurrentVersionMovementClasses : _site2.IncludedMovementClasses).FirstOrDefault(x => x.ID == id);

                    // The class is skipped when site 1 lacks it and site 2 also lacks it. It is
                    // skipped too when site 1 lacks it and underlying movements are being
                    // compared, even if site 2's current-version list has it. Without that option,
                    // a class found only in site 2 is still listed.
                    if (mc1 == null && (mc2 == null || _compareUnderlyingModel))
                        continue;

                    // There are three separate `if` checks rather than one short-circuited
                    // condition, so all three comparisons run for every class. `rowChanged`
                    // becomes true if any of them returns true.
                    var rowChanged = false;
                    var para1 = new TableRow();
                    var para2 = new TableRow();

                    para1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    para2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    if (CreateRowWithProperties(mc1, mc2, para1, para2, new string[] { "LongName_ForDisplay" }))
                    {
                        rowChanged = true;
                    }

                    // Desired speed is compared only for a side whose `DesiredSpeedMethod` is 0.
                    // For a side with any other method, null is passed in place of its class.
                    if (CreateRowWithProperties(
                        (mc1 != null && mc1.DesiredSpeedMethod == 0) ? mc1 : null,
                        (mc2 != null && mc2.DesiredSpeedMethod == 0) ? mc2 : null,
                        para1, para2, new string[] { "DesiredSpeed" }))
                    {
                        rowChanged = true;
                    }

                    if (CreateRowWithProperties(mc1, mc2, para1, para2, new string[] { "LowerLimitOfSpeedEfficiency" }))
                    {
                        rowChanged = true;
                    }

                    // The pair of site rows is followed by a separator row spanning `columns`
                    // cells. For example, a table with 7 columns gets a single line cell of width
                    // 7.
                    if (rowChanged)
                    {
                        cs = true;
                        tableRowGroup.Rows.Add(para1);
                        tableRowGroup.Rows.Add(para2);

                        var line = new TableRow();
                        line.Cells.Add(createLineCell(columns));
                        tableRowGroup.Rows.Add(line);
                    }
                }

                (FindName("runEfficiencyParametersFooter") as Run).Text = (cs) ? "" : "No Difference";
            }
            {
                cs = false;
                tableRowGroup = FindName("rowGroupVehCostPara") as TableRowGroup;
                tableRowGroup.Rows.Clear();
                columns = (FindName("tableVehCostPara") as Table).Columns.Count;

                for (int id = 1; id <= 12; ++id)
                {
                    var mc1 = _site1.IncludedMovementClasses.FirstOrDefault(x => x.ID == id);

                    //  We in general shouldn't look at underlying movmements, but if a checkbox is ticked,
                    //  exceptions can look at underlying movements.
                    var mc2 = (_compareUnderlyingModel ? _site2.CurrentVersionMovementClasses : _site2.IncludedMovementClasses).FirstOrDefault(x => x.ID == id);

                    if (mc1 == null && (mc2 == null || _compareUnderlyingModel))
                        continue;

                    var rowChanged = false;

                    // If either site's class has `MC_class` 4 or 6, the first four names become
                    // empty strings. Both lists keep six entries, and only `Average_income` and
                    // `Time_value_factor` stay named in both. The first entry of the other list
                    // contains a '|' and is passed on unchanged.
                    var properties = ((mc1 != null && (mc1.MC_class == 4 || mc1.MC_class == 6)) ||
                                      (mc2 != null && (mc2.MC_class == 4 || mc2.MC_class == 6)))
                        ? new List<string> { "", "", "", "", "Average_income", "Time_value_factor" }
                        : new List<string> { "Cost_method|dialogtextAMSCostSettingsCostMethod", "Fuel_pump_price", "Resource_cost_factor", "Run_cost_fuel_ratio", "Average_income", "Time_value_factor" };

                    var para1 = new TableRow();
                    var para2 = new TableRow();

                    para1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    para2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    if (CreateRowWithProperties(mc1, mc2, para1, para2, new string[] { "LongName_ForDisplay" }))
                    {
                        rowChanged = true;
                    }

                    // All six property names go to a single call, so one true result marks the
                    // whole class row as changed.
                    if (CreateRowWithProperties(mc1, mc2, para1, para2, properties.ToArray()))
                    {
                        rowChanged = true;
                    }

                    if (rowChanged)
                    {
                        cs = true;
                        tableRowGroup.Rows.Add(para1);
                        tableRowGroup.Rows.Add(para2);

                        var line = new TableRow();
                        line.Cells.Add(createLineCell(columns));
                        tableRowGroup.Rows.Add(line);
                    }
                }

                (FindName("runVehCostFooter") as Run).Text = (cs) ? "" : "No Difference";
            }
            {
                cs = false;
                // The cost unit group is cleared a second time here, because the early return
                // above could leave it empty.
                tableRowGroup = FindName("rowGroupCostUnit") as TableRowGroup;
                tableRowGroup.Rows.Clear();

                (FindName("runSiteCost1") as Run).Text = _site1.Name;
                (FindName("runSiteCost2") as Run).Text = _site2.Name;

                // This section uses a single row for both sites. The same `para` is passed as both
                // target rows, and its first cell is a heading styled as a vertical header.
                var para = new TableRow();
                var paraCell = createValueCell(TryFindResource("reportInputCostUnit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                paraCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                para.Cells.Add(paraCell);

                // Here `Costunit` is compared on the `Site` objects themselves, not on their
                // `ModelSetting`.
                if (CreateRowWithProperties(_site1, _site2, para, para, new string[] { "Costunit" }))
                {
                    cs = true;
                    tableRowGroup.Rows.Add(para);
                }

                (FindName("runCostUnitFooter") as Run).Text = (cs) ? "" : "No Difference";
            }
            {
                cs = false;
                // This section uses its own variable, so `tableRowGroup` still refers to
                // `rowGroupCostUnit` after it.
                var pedRowGroup = FindName("rowGroupPedCostPara") as TableRowGroup;
                pedRowGroup.Rows.Clear();

                // Pedestrian cost is compared only when both sites are signal sites. Otherwise the
                // group stays empty and its footer reads "Not Applicable".
                if (_site1.IsSignals && _site2.IsSignals)
                {
                    (FindName("runSitePedCost1") as Run).Text = _site1.Name;
                    (FindName("runSitePedCost2") as Run).Text = _site2.Name;

                    var para = new TableRow();
                    var paraCell = createValueCell(TryFindResource("reportInputPedAvgIncome") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    paraCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    para.Cells.Add(paraCell);

                    // Each of the three pedestrian rows is built and added on its own. Only the
                    // rows whose comparison returns true appear, in the order average income, time
                    // value factor, include cost.
                    if (CreateRowWithProperties(costParaSetting1, costParaSetting2, para, para, new string[] { "Ped_average_income" }))
                    {
                        cs = true;
                        pedRowGroup.Rows.Add(para);
                    }

                    para = new TableRow();
                    paraCell = createValueCell(TryFindResource("reportInputPedTimeFactor") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    paraCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    para.Cells.Add(paraCell);

                    if (CreateRowWithProperties(costParaSetting1, costParaSetting2, para, para, new string[] { "Ped_time_value_factor" }))
                    {
                        cs = true;
                        pedRowGroup.Rows.Add(para);
                    }

                    para = new TableRow();
                    paraCell = createValueCell(TryFindResource("reportInputIncludeCostForPeds") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    paraCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    para.Cells.Add(paraCell);

                    if (CreateRowWithProperties(costParaSetting1, costParaSetting2, para, para, new string[] { "Is_ped_cost_included" }))
                    {
                        cs = true;
                        pedRowGroup.Rows.Add(para);
                    }

                    (FindName("runPedCostFooter") as Run).Text = (cs) ? "" : "No Difference";
                }
                else
                {
                    (FindName("runPedCostFooter") as Run).Text = "Not Applicable";
                }
            }

            // Left and right padding is applied only to the group now held in `tableRowGroup`,
            // which is `rowGroupCostUnit` at this point.
            applyRowLeftRightPadding(tableRowGroup);
        }
    }
}
