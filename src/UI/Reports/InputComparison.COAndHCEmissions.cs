/*
 * Builds two tables in the report, one comparing CO and one comparing HC emission coefficients for
 * each movement class between two sites. Both methods follow the same path. They clear the named
 * row group, refresh the unit text runs, then walk movement class IDs 1 to 12, pairing site 1's
 * class with site 2's. The classes and their matching fuel emission records go to
 * CreateRowWithProperties along with two rows, and a true result from either call marks the class
 * as differing. A differing class adds two site rows and a separator line. The footer then reads
 * "No Difference" if no class differed, and padding is applied last.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills the CO table from elements looked up by name. Calling it again rebuilds the table
        /// rather than appending, because the row group is cleared first.
        /// </summary>
        private void populateCOEmissionTable()
        {
            // Set once any class differs, and read after the loop to choose the footer text.
            var isDifferent = false;
            var rowGroup = (TableRowGroup)FindName("rowGroupCOEmission");
            rowGroup.Rows.Clear();
            // The column count lets the separator line cell span the full table width.
            var colCount = ((Table)FindName("tableCOEmission")).Columns.Count;

            ((Run)FindName("runCOEmissionIdlingRateUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runCOEmissionDragParaAUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runCOEmissionDragParaBUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runCOEmissionEfficiencyParaUnit")).Text = Site.GetNumericDataItemsUnitsString("");

            // IDs are checked in ascending order, so differing classes appear in ID order, and an
            // ID missing at both sites produces nothing.
            for (int id = 1; id <= 12; id++)
            {
                var movementClass1 = _site1.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);
                // When comparing against the underlying model, site 2's current-version classes
                // are used instead of its included ones.
                var movementClass2 = _compareUnderlyingModel
                    ? _site2.CurrentVersionMovementClasses.FirstOrDefault(i => i.ID == id)
                    : _site2.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);

                if (movementClass1 == null && movementClass2 == null)
                    continue;
                // In that mode a class found only on site 2 is skipped. Otherwise a class present
                // on one side only is still compared, with null standing for the missing side.
                if (_compareUnderlyingModel && movementClass1 == null)
                    continue;

                //Prepare variables for comparison
                bool isMovementClassDifferent = false;
                List<string> ExcludedProperties = null;
                // If either side has emissions switched off, a different property list is passed
                // to the coefficient comparison than when both sides include emissions.
                if ((movementClass1 != null && !movementClass1.Is_emissions_included) ||
                    (movementClass2 != null && !movementClass2.Is_emissions_included))
                {
                    ExcludedProperties = new List<string> { "", "", "", "" };
                }
                else
                {
                    ExcludedProperties = new List<string> { "Idle", "A", "B", "Beta1" };
                }

                //prepare table header
                var row1 = new TableRow();
                // Both rows start with a bold site-name cell and are passed together to each
                // comparison call, so the two sites' values build up in matching rows.
                var row2 = new TableRow();
                row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                // The display name goes through the same comparison first, so its result alone can
                // mark the class as differing.
                if (CreateRowWithProperties(movementClass1, movementClass2, row1, row2, new string[] { "LongName_ForDisplay" }))
                    isMovementClassDifferent = true;

                //Get coefficient values for comparison
                var mc_fuel_Emission1 = movementClass1?.SortedMCFuelEmissions.
                    FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptCO);
                // The null-conditional gives null when the class is missing on this side, and
                // FirstOrDefault gives null when the class has no CO record; either null is passed
                // on to the comparison.
                var mc_fuel_Emission2 = movementClass2?.SortedMCFuelEmissions.
                    FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptCO);

                if (CreateRowWithProperties(mc_fuel_Emission1, mc_fuel_Emission2, row1, row2, ExcludedProperties.ToArray()))
                    isMovementClassDifferent = true;

                // Rows are attached only when a difference was found; otherwise row1 and row2 are
                // dropped.
                if (isMovementClassDifferent)
                {
                    //add the movement class name and difference mark
                    isDifferent = true;
                    rowGroup.Rows.Add(row1);
                    rowGroup.Rows.Add(row2);
                    //add a line to act as great outside borders
                    var rowLine = new TableRow();
                    // The line row closes off each class's pair of site rows.
                    rowLine.Cells.Add(createLineCell(colCount));
                    rowGroup.Rows.Add(rowLine);
                }
            }

            ((Run)FindName("runCOEmisFooter")).Text = isDifferent ? "" : "No Difference";
            // Runs after all rows are added, so every added row gets the padding.
            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Mirrors populateCOEmissionTable for the HC table, selecting records by the HC emission
        /// class and writing to the HC-named elements, so a change to one usually needs the same
        /// change in the other.
        /// </summary>
        private void populateHCEmissionTable()
        {
            var isDifferent = false;
            var rowGroup = (TableRowGroup)FindName("rowGroupHCEmission");
            rowGroup.Rows.Clear();
            var colCount = ((Table)FindName("tableHCEmission")).Columns.Count;
            
            ((Run)FindName("runHCEmissionIdlingRateUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runHCEmissionDragParaAUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runHCEmissionDragParaBUnit")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runHCEmissionEfficiencyParaUnit")).Text = Site.GetNumericDataItemsUnitsString("");

            for (int id = 1; id <= 12; id++)
            {
                var movementClass1 = _site1.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);
                var movementClass2 = _compareUnderlyingModel
                    ? _site2.CurrentVersionMovementClasses.FirstOrDefault(i => i.ID == id)
                    : _site2.IncludedMovementClasses.FirstOrDefault(i => i.ID == id);

                if (movementClass1 == null && movementClass2 == null)
                    continue;
                // Same rule as for CO: when comparing against the underlying model, classes
                // missing from site 1 are skipped.
                if (_compareUnderlyingModel && movementClass1 == null)
                    continue;

                //Prepare variables for comparison
                bool isMovementClassDifferent = false;
                List<string> ExcludedProperties = null;
                if ((movementClass1 != null && !movementClass1.Is_emissions_included) ||
                    (movementClass2 != null && !movementClass2.Is_emissions_included))
                {
                    ExcludedProperties = new List<string> { "", "", "", "" };
                }
                else
                {
                    ExcludedProperties = new List<string> { "Idle", "A", "B", "Beta1" };
                }

                //prepare table header
                var row1 = new TableRow();
                var row2 = new TableRow();
                row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                if (CreateRowWithProperties(movementClass1, movementClass2, row1, row2, new string[] { "LongName_ForDisplay" }))
                    isMovementClassDifferent = true;

                //Get coefficient values for comparison
                var mc_fuel_Emission1 = movementClass1?.SortedMCFuelEmissions.
                    FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptHC);
                // Selects the HC record, so a class with no HC record compares as null.
                var mc_fuel_Emission2 = movementClass2?.SortedMCFuelEmissions.
                    FirstOrDefault(i => i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptHC);

                if (CreateRowWithProperties(mc_fuel_Emission1, mc_fuel_Emission2, row1, row2, ExcludedProperties.ToArray()))
                    isMovementClassDifferent = true;

                // For example, if only IDs 3 and 7 differ, the group ends with six rows: two site
                // rows and a line for each class.
                if (isMovementClassDifferent)
                {
                    //add the movement class name and difference mark
                    isDifferent = true;
                    rowGroup.Rows.Add(row1);
                    rowGroup.Rows.Add(row2);
                    //add a line to act as great outside borders
                    var rowLine = new TableRow();
                    rowLine.Cells.Add(createLineCell(colCount));
                    rowGroup.Rows.Add(rowLine);
                }
            }

            ((Run)FindName("runHCEmisFooter")).Text = isDifferent ? "" : "No Difference";
            // Padding is applied last, as in the CO table.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
