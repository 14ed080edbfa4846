/*
 * Rebuilds parts of an input report flow document from the current Site. The HC and NOx emission
 * tables are looked up by name, cleared and refilled with one row per included movement class. The
 * advanced parameter runs are filled from the site's model setting and model parameters. The leg
 * helpers each return a new one-row table built from the leg's data and resource strings.
 * HasShortOr2SegLanes reports whether any leg has a lane whose Configuration is not 1.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : AlroVex.SI.UI.Controls.BaseSiteFlowDocument
    {
        /// <summary>
        /// Needs the document to define a TableRowGroup named rowGroupHCEmission; otherwise the
        /// `as` cast yields null and Clear throws. The rows are cleared first, so calling this
        /// again replaces the old rows instead of appending to them.
        /// </summary>
        private void populateHCEmissionTable()
        {
            // rowGroupHCEmission
            TableRowGroup group = FindName("rowGroupHCEmission") as TableRowGroup;
            group.Rows.Clear();

            int numberOfColumns = (FindName("tableHCEmission") as Table).Columns.Count;
            foreach (Movement_class movementClass in Site.IncludedMovementClasses)
            {
                TableRow tableRow = new TableRow();                
                // The first cell of each row is the movement class's display name, left-aligned;
                // the emission values follow it.
                tableRow.Cells.Add(createValueCell(movementClass.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Keeps only HC records, in the order SortedMCFuelEmissions gives them. Each kept
                // record adds four cells, so a class with two HC records gets 1 + 8 = 9 cells.
                var mcfuels = from i in movementClass.SortedMCFuelEmissions
                              where i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptHC
                              select i;
                foreach (var i in mcfuels)
                {
                    // When the class has emissions excluded, each of the four cells shows
                    // _valueNAStr instead of its number. The cell count stays the same either way.
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.Idle.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.A.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.B.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.Beta1.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                }
                group.Rows.Add(tableRow);
            }
            // Called once after the loop, so every row added above is passed to the padding helper
            // in one go.
            applyRowLeftRightPadding(group);
        }

        /// <summary>
        /// Works the same way as populateHCEmissionTable, but uses the rowGroupNOXEmission group
        /// and keeps only records whose Emission_class is subscriptNOx.
        /// </summary>
        private void populateNOXEmissionTable()
        {
            // rowGroupNOXEmission
            TableRowGroup group = FindName("rowGroupNOXEmission") as TableRowGroup;
            group.Rows.Clear();

            int numberOfColumns = (FindName("tableNOXEmission") as Table).Columns.Count;
            foreach (Movement_class movementClass in Site.IncludedMovementClasses)
            {
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(createValueCell(movementClass.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                var mcfuels = from i in movementClass.SortedMCFuelEmissions
                              where i.Emission_class == (int)enumSIFuelEmissionClasses.subscriptNOx
                              select i;
                // The four cells per record come out in the order Idle, A, B, Beta1, matching the
                // HC table.
                foreach (Mc_fuel_emission i in mcfuels)
                {
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.Idle.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.A.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.B.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movementClass.Is_emissions_included ? i.Beta1.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                }
                // A row is added even when no NOx record matches, in which case it holds only the
                // name cell.
                group.Rows.Add(tableRow);
            }
            applyRowLeftRightPadding(group);
        }

        /// <summary>
        /// Writes formatted values into named Runs in the document. Each numeric value goes through
        /// numericDataToString with a data-item key. Each unit Run uses the same key with
        /// Site.GetNumericDataItemsUnitsString, so a value and its unit are resolved from one key.
        /// </summary>
        private void populateParameterSettingsAdvancedTable()
        {
            Site_modelsetting modelSetting = Site.ModelSetting;
            Sitemodelparameter modelParams = Site.SiteModelParameter;

            // If either source object is missing, the method returns before touching any Run. The
            // runs then keep whatever text they held before.
            if (modelSetting == null || modelParams == null)
                return;

            (FindName("runPlatoonDispersionModelfpfValue") as Run).Text = numericDataToString(modelSetting.Platoon_front_factor, "numericdatavalue_platoon_dispersion_fpf");
            (FindName("runPlatoonDispersionModelfpminValue") as Run).Text = numericDataToString(modelSetting.Platoon_disp_factor_min, "numericdatavalue_platoon_dispersion_fpmin");
            (FindName("runPlatoonDispersionModelfpmaxValue") as Run).Text = numericDataToString(modelSetting.Platoon_disp_factor_max, "numericdatavalue_platoon_dispersion_fpmax");

            (FindName("runPlatoonDispersionModellminValue") as Run).Text = numericDataToString(modelSetting.Platoon_disp_distance_min, "numericdatavalue_platoon_dispersion_lmin");
            (FindName("runPlatoonDispersionModellminUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdatavalue_platoon_dispersion_lmin");
            (FindName("runPlatoonDispersionModellmaxValue") as Run).Text = numericDataToString(modelSetting.Platoon_disp_distance_max, "numericdatavalue_platoon_dispersion_lmax");
            (FindName("runPlatoonDispersionModellmaxUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdatavalue_platoon_dispersion_lmax");

            (FindName("runPlatoonDispersionModelnValue") as Run).Text = numericDataToString(modelSetting.Platoon_disp_n, "numericdatavalue_platoon_dispersion_n");

            (FindName("runIncludeShortLaneDelayValue") as Run).Text = modelSetting.Shortlane_upstream_delay_stops_included ? this._valueTrueStr : this._valueFalseStr;
            (FindName("runMinDownstreamUtilRatioValue") as Run).Text = numericDataToString(modelParams.Down_SL_Rho_Min, "numericdataitem_min_downstream_util_ratio");
            (FindName("runMinDownstreamUtilRatioUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_min_downstream_util_ratio");
            (FindName("runMinDownstreamDistanceValue") as Run).Text = numericDataToString(modelParams.Down_SL_Min_Len, "numericdataitem_min_downstream_distance");
            (FindName("runMinDownstreamDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_min_downstream_distance");
            (FindName("runDistanceFullLaneUtilValue") as Run).Text = numericDataToString(modelParams.Down_SL_Full_Util, "numericdataitem_distance_full_lane_util");
            (FindName("runDistanceFullLaneUtilUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_distance_full_lane_util");
            (FindName("runCalibrationParameterValue") as Run).Text = numericDataToString(modelParams.Down_SL_Mod_Par, "numericdataitem_calibration_parameter");
            (FindName("runCalibrationParameterUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_calibration_parameter");
        }
            
        /// <summary>
        /// Returns true as soon as any leg has an approach lane or an exit lane whose Configuration
        /// is not 1. A leg's exit lanes are checked only when none of its approach lanes match.
        /// With no legs, the result is false.
        /// </summary>
        private bool HasShortOr2SegLanes()
        {
          return Site.Legs.Any(l =>
          {
            if (l.ApproachLanes.Any(i => i.Configuration != 1))
              return true;
            else
            {
              return l.ExitLanes.Any(i => i.Configuration != 1);
            }
          });
        }

        /// <summary>
        /// Builds a two-column, one-row table: the orientation text, then the leg's name.
        /// </summary>
        private Table createLegOrientNameTable(Leg leg)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            // Margin and padding are zero, and the background uses the report's alternate-row
            // brush resource.
            table.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            
            TableColumn tableColumn0 = new TableColumn();
            // Only the first column gets a style resource; the second column keeps default
            // settings.
            tableColumn0.Style = this.TryFindResource("outputReportStyleTableColumnLegOrientation") as Style;
            TableColumn tableColumn1 = new TableColumn();            

            table.Columns.Add(tableColumn0);
            table.Columns.Add(tableColumn1);

            TableRowGroup trg = new TableRowGroup();

            TableRow tr = new TableRow();
            // The orientation label comes from the resource whose key is "enumLegOrientation_"
            // followed by leg.Orientation.
            TableCell cell1 = new TableCell(new Paragraph(new Run(this.TryFindResource("enumLegOrientation_" + leg.Orientation) as string)));
            TableCell cell2 = new TableCell(new Paragraph(new Run(leg.Name)));

            tr.Cells.Add(cell1);
            tr.Cells.Add(cell2);
            trg.Rows.Add(tr);

            table.RowGroups.Add(trg);
            return table;
        }

        /// <summary>
        /// Builds a one-cell table stating how the leg's pedestrian main crossing volume is set.
        /// </summary>
        private Table createLegPedMainCrossingOptionTable(Leg leg)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableColumn tableColumn0 = new TableColumn();
            table.Columns.Add(tableColumn0);

            TableRowGroup trg = new TableRowGroup();

            TableRow tr = new TableRow();
            // The selectFractionOfMainCrossingVolume option shows the Option1 dialog text. Every
            // other option value shows the Option2 text.
            TableCell cell = new TableCell(new Paragraph(new Run(leg.PedMainCrossingVolumeOption == AlroVex.SI.Resources.enumSIPedMovMainCrossingVolumeOptions.selectFractionOfMainCrossingVolume ? this.TryFindResource("dialogtextPedMovFullCrossingOption1") as string :  this.TryFindResource("dialogtextPedMovFullCrossingOption2") as string)));
            tr.Cells.Add(cell);
            trg.Rows.Add(tr);

            table.RowGroups.Add(trg);
            return table;
        }

        /// <summary>
        /// Same layout as createLegOrientNameTable, but the first column uses the from-orientation
        /// column style.
        /// </summary>
        private Table createLegFromOrientNameTable(Leg leg)
        {
            Table table = new Table();
            table.Margin = new Thickness(0);
            table.Padding = new Thickness(0);
            table.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            TableColumn tableColumn0 = new TableColumn();
            tableColumn0.Style = this.TryFindResource("outputReportStyleTableColumnLegFromOrientation") as Style;
            TableColumn tableColumn1 = new TableColumn();

            table.Columns.Add(tableColumn0);
            table.Columns.Add(tableColumn1);

            TableRowGroup trg = new TableRowGroup();

            TableRow tr = new TableRow();
            // The reportInputFromOrientation resource is a format string whose {0} receives the
            // orientation label. If that resource is absent, the cast gives null and string.Format
            // throws ArgumentNullException.
            TableCell cell1 = new TableCell(new Paragraph(new Run(string.Format((string)this.TryFindResource("reportInputFromOrientation"), ((string)this.TryFindResource("enumLegOrientation_" + leg.Orientation))))));
            TableCell cell2 = new TableCell(new Paragraph(new Run(leg.Name)));

            tr.Cells.Add(cell1);
            tr.Cells.Add(cell2);
            trg.Rows.Add(tr);

            table.RowGroups.Add(trg);
            return table;
        }
    }
}
