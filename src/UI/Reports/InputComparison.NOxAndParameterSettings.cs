/*
 * Builds two sections of a report that compares the inputs of two sites: a NOx emission table with
 * one pair of rows per movement class, and an advanced parameter settings table with one row per
 * setting. Both methods first clear their row group. They then build candidate rows and pass the
 * two sites' objects to CreateRowWithProperties, which returns true when it finds a difference.
 * Only rows that return true are added, and a footer run is set to "No Difference" when none were.
 * Both read the shared _site1, _site2 and _compareUnderlyingModel fields and rely on FindName to
 * reach named elements of the document.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills the NOx table: each movement class present on either side gets a name row and four
        /// emission values, one row per site, followed by a separator line.
        /// </summary>
        private void populateNOXEmissionTable()
        {
            //Set the site unit
            (FindName("runNOXEmissionIdlingRateUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runNOXEmissionDragParaAUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runNOXEmissionDragParaBUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");
            (FindName("runNOXEmissionEfficiencyParaUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("");

            // Set once any class differs, and read at the end to decide the footer text.
            bool isDifferenceFound = false;

            TableRowGroup rowGroupNOXEmission = (FindName("rowGroupNOXEmission") as TableRowGroup);
            // Clearing first means a second call rebuilds the table instead of appending a second
            // copy of every row.
            rowGroupNOXEmission.Rows.Clear();


            // Captured once so each separator cell can be told how many columns the table has.
            int tableColumnCount = ((FindName("tableNOXEmission") as System.Windows.Documents.Table).Columns.Count);
            
            // Only movement class IDs 1 through 12 inclusive are looked up, so a class with any
            // other ID never appears in this table.
            for (int id = 1; id <= 12; ++id)
            {
                Movement_class movementClassInputA = _site1.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.ID == id);
                // In underlying-model mode the site 2 side is read from
                // CurrentVersionMovementClasses rather than IncludedMovementClasses.
                Movement_class movementClassInputB = _compareUnderlyingModel ? _site2.CurrentVersionMovementClasses.FirstOrDefault(movementClass => movementClass.ID == id) : _site2.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.ID == id);

                // A class missing on both sides yields no rows at all.
                if (movementClassInputA == null && movementClassInputB == null)
                    continue;
                // In underlying-model mode a class is listed only when site 1 includes it, so a
                // class that exists only on the site 2 side is skipped.
                if (_compareUnderlyingModel && movementClassInputA == null)
                    continue;

                bool isRowDifferent = false;

                List<string> displayPropertyNames;
                // The property names Idle, A, B and Beta1 are requested only when no present side
                // has Is_emissions_included false. For example, if site 1 includes emissions for
                // class 3 and site 2 does not, four empty names are passed instead and those
                // properties are not read for either site.
                if ((movementClassInputA != null && !movementClassInputA.Is_emissions_included) || (movementClassInputB != null && !movementClassInputB.Is_emissions_included))
                    displayPropertyNames = new List<string>(new string[] { "", "", "", "" });
                else
                    displayPropertyNames = new List<string>(new string[] { "Idle", "A", "B", "Beta1" });

                //Create new row for text entry on flow document - reset on each loop iteration
                TableRow tableRowInputA = new TableRow();
                // The two rows are filled in step by the same calls, so their cells line up column
                // by column.
                TableRow tableRowInputB = new TableRow();
                //Set the site header
                tableRowInputA.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                // Each row starts with its site's name in bold, before any compared values.
                tableRowInputB.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                // The class name is compared first, so a name difference alone is enough to keep
                // the pair.
                if (CreateRowWithProperties(movementClassInputA, movementClassInputB, tableRowInputA, tableRowInputB, new string[] { "LongName_ForDisplay" }))
                    isRowDifferent = true;

                // Only the fuel emission entry with Emission_class 4 is compared. A side with no
                // class, or with no such entry, passes null.
                Mc_fuel_emission mc_Fuel_EmissionInputA = movementClassInputA == null ? null : movementClassInputA.SortedMCFuelEmissions.FirstOrDefault(i => i.Emission_class == 4);
                Mc_fuel_emission mc_Fuel_EmissionInputB = movementClassInputB == null ? null : movementClassInputB.SortedMCFuelEmissions.FirstOrDefault(i => i.Emission_class == 4);

                // Either call returning true marks the pair. The flag is only ever set, never
                // cleared, so a later call returning false cannot undo an earlier true.
                if (CreateRowWithProperties(mc_Fuel_EmissionInputA, mc_Fuel_EmissionInputB, tableRowInputA, tableRowInputB, displayPropertyNames.ToArray()))
                    isRowDifferent = true;

                // Rows are added as site 1, then site 2, then a full-width line row, so each kept
                // class takes three rows.
                if (isRowDifferent)
                {
                    isDifferenceFound = true;
                    rowGroupNOXEmission.Rows.Add(tableRowInputA);
                    rowGroupNOXEmission.Rows.Add(tableRowInputB);
                    TableRow tableLineRow = new TableRow();
                    tableLineRow.Cells.Add(createLineCell(tableColumnCount));
                    rowGroupNOXEmission.Rows.Add(tableLineRow);
                }
            }
            (FindName("runNOxEmisFooter") as Run).Text = isDifferenceFound ? "" : "No Difference";
            // Padding is applied after the loop so it reaches every row that was added.
            applyRowLeftRightPadding(rowGroupNOXEmission);
        }
        /// <summary>
        /// Fills the advanced parameters table with one row per setting: a label cell, then the
        /// values for both sites. The same TableRow is passed as both the A and the B row, so both
        /// sites' values land side by side in that single row.
        /// </summary>
        private void populateParameterSettingsAdvancedTable()
        {
            // Becomes true when any setting row is kept, and chooses the footer text.
            bool isDifferenceFound = false;

            TableRowGroup rowGroupParameterSettingsAdvanced = (FindName("rowGroupParameterSettingsAdvanced") as TableRowGroup);
            rowGroupParameterSettingsAdvanced.Rows.Clear();

            // One row variable and one label cell variable are reused, and each block assigns
            // fresh objects before using them.
            TableRow tableRowParameterSettingsAdvanced = null;
            TableCell dummyTableCell = null;
            

            Sitemodelparameter sitemodelparameter1 = _site1.SiteModelParameter;
            Sitemodelparameter sitemodelparameter2 = _site2.SiteModelParameter;

            Site_modelsetting siteModelsetting1 = _site1.ModelSetting;
            Site_modelsetting siteModelsetting2 = _site2.ModelSetting;

            // Returns before the site name runs and the footer are set, so those keep whatever
            // text they already had when both sites lack model parameters.
            if (sitemodelparameter1 == null && sitemodelparameter2 == null)
                return;

            (FindName("runSiteParamAdv1") as Run).Text = _site1.Name;
            (FindName("runSiteParamAdv2") as Run).Text = _site2.Name;

            // Every block follows the same steps: new row, label cell from a resource string,
            // vertical header style, compare one property, and add the row only if it differs.
            tableRowParameterSettingsAdvanced = new TableRow();
            // TryFindResource returns null when the key is absent, and the as cast also gives null
            // for a non-string resource, so the label may be null.
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_fpf") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // The first six settings are read from the ModelSetting objects, not from
            // SiteModelParameter.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_front_factor" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_fpmin") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the minimum dispersion factor; a row whose values match is discarded rather
            // than added.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_disp_factor_min" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_fpmax") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the maximum dispersion factor in the same way as the minimum.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_disp_factor_max" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_lmin") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the minimum dispersion distance.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_disp_distance_min" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_lmax") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the maximum dispersion distance.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_disp_distance_max" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextGeometryAddShortLaneIncrementalDelay") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares a setting that is also read from ModelSetting even though its label comes
            // from a geometry resource.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Shortlane_upstream_delay_stops_included" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell(TryFindResource("dialogtextAMSPlatoonDispersionModel_n") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Last of the settings read from ModelSetting; the rows below read SiteModelParameter
            // instead.
            if (CreateRowWithProperties(siteModelsetting1, siteModelsetting2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Platoon_disp_n" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            // The label joins a section heading and an item name as "heading: item", so all four
            // downstream short lane rows share the same prefix.
            dummyTableCell = createValueCell($"{TryFindResource("reportInputDownstreamShortLaneModel") as string}: {TryFindResource("numericdataitem_min_downstream_util_ratio")}", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // From here on the values come from SiteModelParameter, the objects checked for null
            // at the start of the method.
            if (CreateRowWithProperties(sitemodelparameter1, sitemodelparameter2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Down_SL_Rho_Min" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell($"{TryFindResource("reportInputDownstreamShortLaneModel") as string}: {TryFindResource("numericdataitem_min_downstream_distance")}", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the minimum downstream length under the same shared label prefix.
            if (CreateRowWithProperties(sitemodelparameter1, sitemodelparameter2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Down_SL_Min_Len" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell($"{TryFindResource("reportInputDownstreamShortLaneModel") as string}: {TryFindResource("numericdataitem_distance_full_lane_util")}", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the full utilisation distance.
            if (CreateRowWithProperties(sitemodelparameter1, sitemodelparameter2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Down_SL_Full_Util" }))
            {
                isDifferenceFound = true;
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            tableRowParameterSettingsAdvanced = new TableRow();
            dummyTableCell = createValueCell($"{TryFindResource("reportInputDownstreamShortLaneModel") as string}: {TryFindResource("numericdataitem_calibration_parameter")}", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            dummyTableCell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tableRowParameterSettingsAdvanced.Cells.Add(dummyTableCell);
            // Compares the calibration parameter, the last row of the table.
            if (CreateRowWithProperties(sitemodelparameter1, sitemodelparameter2, tableRowParameterSettingsAdvanced, tableRowParameterSettingsAdvanced, new string[] { "Down_SL_Mod_Par" }))
            {
                isDifferenceFound = true;
                // Rows are added in the fixed order of the blocks above, so the table order is
                // always the same, with non-differing settings left out.
                rowGroupParameterSettingsAdvanced.Rows.Add(tableRowParameterSettingsAdvanced);
            }

            (FindName("runParamAdvFooter") as Run).Text = isDifferenceFound ? "" : "No Difference";
        }
    }
}
