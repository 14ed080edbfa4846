using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data.Common;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison :  BaseSite2FlowDocument
    {
        /// <summary>
        /// Populate the fuel and emissions table with data
        /// </summary>
        private void populateFuelAndEmissionsTable()
        {
            Movement_class class1 = null, class2 = null;
            bool hasDifference = false;
            List<string> propertyFilterList = null;

            (FindName("runFuelEmissionMassUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_veh_mass");
            (FindName("runFuelEmissionMaxPowerUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_veh_max_power");

            TableRowGroup rowGroup = FindName("rowGroupFuelEmissions") as TableRowGroup;
            // Old rows are cleared so that calling the method again does not duplicate them.
            rowGroup.Rows.Clear();
            // The rule cell spans this many columns, so it stretches across the full width of the
            // table.
            int colSpan = (FindName("tableFuelEmissions") as Table).Columns.Count;

            // loop through the movement classes
            for (int i = 1; i <= 12; ++i)
            {
                // find the movement classes specified by the loop that need to be processed
                class1 = _site1.IncludedMovementClasses.FirstOrDefault(j => j.ID == i);
                if (_compareUnderlyingModel)
                {
                      // In model mode, site 2 supplies the current-version classes rather than the
                      // classes that are included.
                      class2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(j => j.ID == i);
                }
                else
                {
                    class2 = _site2.IncludedMovementClasses.FirstOrDefault(j=> j.ID == i);
                }

                // if both classes are null, skip processing
                if (class1 == null && class2 == null) continue;
                if (_compareUnderlyingModel && class1 == null) continue;

                bool dataTypeDifference = false;
                // The names must match property names on Movement_class, and their order must
                // match the table's columns.
                propertyFilterList = new List<string>() { "Mass", "Max_power"};

                TableRow row1 = new TableRow();
                TableRow row2 = new TableRow();

                // create cells for each site
                row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                // Each CreateRowWithProperties call appends cells to row1 and row2 and reports
                // whether anything differed. Every call must run, so the results are not
                // short-circuited. The order of the calls fixes the column order.
                if (CreateRowWithProperties(class1, class2, row1, row2, "LongName_ForDisplay"))
                {
                    dataTypeDifference = true;
                }

                if (CreateRowWithProperties(class1, class2, row1, row2, propertyFilterList.ToArray()))
                {
                    dataTypeDifference = true;
                }

                // CO2 is compared only for classes that include emissions. A class without
                // emissions is passed as null, the same as a missing class.
                if (CreateRowWithProperties((class1 != null && class1.Is_emissions_included ? class1 : null), (class2 != null && class2.Is_emissions_included ? class2 : null), row1, row2, "Co2_to_fuel_ratio"))
                {
                    dataTypeDifference = true;
                }

                // Both site rows are added only as a pair, followed by a rule row, so one class
                // takes three table rows.
                if (dataTypeDifference)
                {
                    // set has difference bool to true
                    hasDifference = true;

                    // after all data has been added, add the rows to the table.
                    rowGroup.Rows.Add(row1);
                    rowGroup.Rows.Add(row2);

                    // make a new row to act as the horizontal rule, and put a cell in it that spans all table columns
                    var ruleRow = new TableRow();
                    ruleRow.Cells.Add(createLineCell(colSpan));
                    rowGroup.Rows.Add(ruleRow);
                }
            }

            // handle footer
            (FindName("runFuelEmisFooter") as Run).Text = hasDifference ? "" : "No Difference";
            // Padding is applied after all rows exist, so it reaches every row that was added.
            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Populate the fuel consumption table with data
        /// </summary>
        private void populateFuelConsumptionTable()
        {
            Movement_class class1 = null, class2 = null;
            bool hasDifference = false;
            Mc_fuel_emission fuelLine1 = null, fuelLine2 = null;
            List<string> propertyFilterList = null;

            (FindName("runFuelConsumptionIdlingRateUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runFuelConsumptionDragParaAUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runFuelConsumptionDragParaBUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runFuelConsumptionEfficiencyParaUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");

            TableRowGroup rowGroup = FindName("rowGroupFuelConsumption") as TableRowGroup;
            rowGroup.Rows.Clear();
            int colSpan = (FindName("tableFuelConsumption") as Table).Columns.Count;

            // loop through the movement classes
            for (int id = 1; id <= 12; ++id)
            {
                // find the movement classes specified by the loop that need to be processed
                class1 = _site1.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);
                if (_compareUnderlyingModel)
                {
                    class2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(i => i.ID == id);
                }
                else
                {
                    class2 = _site2.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);
                }

                // if both classes are null, skip processing
                if (class1 == null && class2 == null) continue;
                // When comparing against the underlying model, a class that is missing from site 1
                // is skipped even if the model has it. Only site 1's included classes are
                // reported.
                if (_compareUnderlyingModel && class1 == null) continue;

                bool dataTypeDifference = false;

                // The fuel parameters are compared only when every present class includes
                // emissions. A missing class counts as including them.
                if ((class1 == null || class1.Is_emissions_included) && (class2 == null || class2.Is_emissions_included))
                {
                    propertyFilterList = new List<string>() { "Idle", "A", "B", "Beta1"};
                }
                else
                {
                    // The list keeps four entries so the row still has the same number of
                    // parameter cells as the header. The empty names stand in for values that are
                    // not shown.
                    propertyFilterList = new List<string>() { "", "", "", "" };
                }

                TableRow row1 = new TableRow();
                TableRow row2 = new TableRow();

                // create cells for each site
                row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                if (CreateRowWithProperties(class1, class2, row1, row2, "LongName_ForDisplay"))
                {
                    dataTypeDifference = true;
                }

                // Only the emission-class-1 entry is compared. A class with no such entry gives
                // null, the same as an absent class.
                if (class1 != null)
                    fuelLine1 = class1.SortedMCFuelEmissions.FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptFC);
                else
                    fuelLine1 = null;
                if (class2 != null)
                    fuelLine2 = class2.SortedMCFuelEmissions.FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptFC);
                else
                    fuelLine2 = null;

                // The fuel lines are passed even when they are null, so a class that exists on
                // only one site can still be reported as a difference.
                if (CreateRowWithProperties(fuelLine1, fuelLine2, row1, row2, propertyFilterList.ToArray()))
                {
                    dataTypeDifference = true;
                }

                if (dataTypeDifference)
                {
                    // set has difference bool to true
                    hasDifference = true;

                    // after all data has been added, add the rows to the table.
                    rowGroup.Rows.Add(row1);
                    rowGroup.Rows.Add(row2);

                    // make a new row to act as the horizontal rule, and put a cell in it that spans all table columns
                    var ruleRow = new TableRow();
                    ruleRow.Cells.Add(createLineCell(colSpan));
                    rowGroup.Rows.Add(ruleRow);
                }
            }

            // handle footer
            (FindName("runFuelConsFooter") as Run).Text = hasDifference ? "" : "No Difference";
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
