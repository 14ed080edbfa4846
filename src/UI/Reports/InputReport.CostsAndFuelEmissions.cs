/*
 * Builds the cost, fuel-consumption and emissions sections of the input report for the current
 * site. Each populate method finds named elements in the document with FindName and sets the unit
 * text runs. It then clears a TableRowGroup and adds one row per included movement class, and
 * finishes by applying left/right padding to that group's rows. The methods share Site, its model
 * setting and the cell-creating helpers. The `as` casts are used without null checks, so each
 * named element must exist in the document markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Logic for the InputReport flow document.
    /// </summary>
    public partial class InputReport : BaseSiteFlowDocument
    {
        #region VEHICLE AND PEDESTRIAN COSTS

        /// <summary>
        /// Fills in the parameters needed to use the cost model, and converts from internal values to ones suitable for display.
        /// </summary>
        private void populateCostParametersTable()
        {
            // Returns before touching any element when there is no model setting, so the cost
            // tables keep whatever the markup already holds.
            if (Site.ModelSetting == null) return;

            Site_modelsetting modelSetting = Site.ModelSetting;

            // Unless IsSignals is exactly true, the pedestrian cost parameter group is taken out
            // of the cost table before anything is filled in.
            if (Site.IsSignals != true)
                (FindName("tableCostPara") as Table).RowGroups.Remove(FindName("rowGroupPedCostPara") as TableRowGroup);

            (FindName("runDesiredSpeedUnit") as Run).Text = (Site.Units == (int)enumUnits.Metric) ? "km/h" : "mph";
            (FindName("runCostUnit") as Run).Text = Site.Costunit;
            (FindName("runPedAvgIncome") as Run).Text = numericDataToString(modelSetting.Ped_average_income, "numericdataitem_average_income");
            (FindName("runPedAvgIncomeUnit") as Run).Text = Site.Costunit + "/h";
            (FindName("runPedTimeFactor") as Run).Text = numericDataToString(modelSetting.Ped_time_value_factor, "numericdataitem_time_value_factor");
            (FindName("runPumpPriceFuelUnit") as Run).Text = Site.Costunit + "/" + ((Site.Units == (int)enumUnits.SI) ? "L" : "Gal");
            (FindName("runFuelResourceCostFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_fuel_resource_cost_factor");
            (FindName("runRunningToFuelCostRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ratio_running_cost_fuel_cost");
            (FindName("runVehTimeCostAvgIncomeUnit") as Run).Text = Site.Costunit + "/h";
            (FindName("runVehTimeCostTimeValueFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_time_value_factor");

            //#2 Efficiency Parameters
            TableRowGroup rowGroup = FindName("rowGroupEfficiencyParameters") as TableRowGroup;
            // Clearing first means a repeated call replaces the rows instead of appending a second
            // set.
            rowGroup.Rows.Clear();

            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                var r = new TableRow();
                r.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left));
                // A desired speed value is shown only when the class's method is UserInput; any
                // other method shows a centred "-" placeholder.
                r.Cells.Add(mc.DesiredSpeedMethod == (int)enumSIDesiredSpeedMethod.UserInput ? createNumericValueCell(mc.DesiredSpeed, "numericdataitem_network_DesiredSpeed") : createValueCell("-", TextAlignment.Center));
                // These three blank cells sit between desired speed and the lower speed-efficiency
                // limit, so the last value lands in the sixth column.
                r.Cells.Add(createValueCell("", TextAlignment.Center));
                r.Cells.Add(createValueCell("", TextAlignment.Center));
                r.Cells.Add(createValueCell("", TextAlignment.Center));
                r.Cells.Add(createNumericValueCell(mc.LowerLimitOfSpeedEfficiency, "numericdataitem_network_LowerLimitOfSpeedEfficiency"));
                rowGroup.Rows.Add(r);
            }

            //#3 Include Cost for Pedestrians
            (FindName("runIncludeCostForPeds") as Run).Text = (modelSetting.Is_ped_cost_included) ? _valueTrueStr : _valueFalseStr;

            //#4 & #7 Vehicle Cost Model Parameters and Vehicle Time Cost Parameters
            Table table = FindName("tableCostPara") as Table;
            // The same rowGroup variable is reused, now pointing at the vehicle cost group, which
            // is also cleared so reruns do not duplicate rows.
            rowGroup = FindName("rowGroupVehCostPara") as TableRowGroup;
            rowGroup.Rows.Clear();

            foreach (var mc in Site.IncludedMovementClasses)
            {
                var r = new TableRow();
                r.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left));

                // A pedestrian class gets N/A in the four vehicle-only columns (cost method, pump
                // price, resource factor, running cost ratio). Every row therefore has the same
                // cell count, and income and time value factor are filled for all classes.
                if (mc.MC_class != (int)enumMovementClass.Ped)
                {
                    // The display text comes from a resource key built from the cost method
                    // number; for example, Cost_method 2 looks up
                    // "dialogtextAMSCostSettingsCostMethod_2". TryFindResource yields null when
                    // the key is absent.
                    r.Cells.Add(createValueCell(TryFindResource("dialogtextAMSCostSettingsCostMethod_" + mc.Cost_method) as String, TextAlignment.Left));
                    r.Cells.Add(createNumericValueCell(mc.Fuel_pump_price, "numericdataitem_pump_price_of_fuel"));
                    r.Cells.Add(createNumericValueCell(mc.Resource_cost_factor, "numericdataitem_fuel_resource_cost_factor"));
                    r.Cells.Add(createNumericValueCell(mc.Run_cost_fuel_ratio, "numericdataitem_ratio_running_cost_fuel_cost"));
                }
                else
                {
                    r.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left));
                    r.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center));
                }

                r.Cells.Add(createNumericValueCell(mc.Average_income, "numericdataitem_average_income"));
                r.Cells.Add(createNumericValueCell(mc.Time_value_factor, "numericdataitem_time_value_factor"));

                rowGroup.Rows.Add(r);
            }

            // Padding is applied here only to the vehicle cost group; the efficiency group filled
            // earlier is not passed to applyRowLeftRightPadding.
            applyRowLeftRightPadding(rowGroup);
        }

        #endregion

        #region FUEL AND EMISSIONS

        /// <summary>
        /// Fills one row per movement class with mass, maximum power and the CO2-to-fuel ratio,
        /// after setting the mass and power unit labels from the site's units.
        /// </summary>
        private void populateFuelAndEmissionsTable()
        {
            //3. Fuel and Emissions Parameters
            (FindName("runFuelEmissionMassUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_veh_mass");
            (FindName("runFuelEmissionMaxPowerUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_veh_max_power");

            TableRowGroup rowGroup = FindName("rowGroupFuelEmissions") as TableRowGroup;
            rowGroup.Rows.Clear();

            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                var r = new TableRow();
                r.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left));
                r.Cells.Add(createNumericValueCell(mc.Mass, "numericdataitem_veh_mass"));
                r.Cells.Add(createNumericValueCell(mc.Max_power, "numericdataitem_veh_max_power"));
                // The ratio is written with plain ToString, not through the numeric data item
                // helper, and appears only when emissions are included; otherwise the cell reads
                // N/A.
                r.Cells.Add(createValueCell((mc.Is_emissions_included) ? mc.Co2_to_fuel_ratio.ToString() : _valueNAStr, TextAlignment.Center));

                rowGroup.Rows.Add(r);
            }

            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Fills one row per movement class with the idle, A, B and Beta1 fuel consumption
        /// coefficients.
        /// </summary>
        private void populateFuelConsumptionTable()
        {
            //4. Fuel Consumption Parameters
            TableRowGroup rowGroup = FindName("rowGroupFuelConsumption") as TableRowGroup;
            rowGroup.Rows.Clear();

            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                var r = new TableRow();
                r.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left));

                // Only FC-class entries are kept, in their sorted order, and each adds four cells.
                // The row width depends on how many entries match: none leaves only the name cell,
                // and two give nine cells.
                foreach (var mcFuel in mc.SortedMCFuelEmissions.Where(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptFC).ToList())
                {
                    // The inclusion flag is tested per cell, so an excluded class still gets four
                    // cells per entry, all reading N/A.
                    r.Cells.Add(createValueCell((mc.Is_fuel_consumption_included) ? mcFuel.Idle.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_fuel_consumption_included) ? mcFuel.A.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_fuel_consumption_included) ? mcFuel.B.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_fuel_consumption_included) ? mcFuel.Beta1.ToString() : _valueNAStr, TextAlignment.Center));
                }

                rowGroup.Rows.Add(r);
            }

            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Mirrors the fuel consumption table for CO entries, but the cells are gated by
        /// Is_emissions_included instead of the fuel consumption flag.
        /// </summary>
        private void populateCOEmissionTable()
        {
            //5. CO Emission Parameters
            TableRowGroup rowGroup = FindName("rowGroupCOEmission") as TableRowGroup;
            rowGroup.Rows.Clear();

            foreach (Movement_class mc in Site.IncludedMovementClasses)
            {
                var r = new TableRow();
                r.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left));

                // As with fuel consumption, each CO-class entry adds four cells, so the number of
                // matching entries sets the row width.
                foreach (var mcFuel in mc.SortedMCFuelEmissions.Where(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptCO).ToList())
                {
                    r.Cells.Add(createValueCell((mc.Is_emissions_included) ? mcFuel.Idle.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_emissions_included) ? mcFuel.A.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_emissions_included) ? mcFuel.B.ToString() : _valueNAStr, TextAlignment.Center));
                    r.Cells.Add(createValueCell((mc.Is_emissions_included) ? mcFuel.Beta1.ToString() : _valueNAStr, TextAlignment.Center));
                }

                rowGroup.Rows.Add(r);
            }

            applyRowLeftRightPadding(rowGroup);
        }

        #endregion
    }
}
