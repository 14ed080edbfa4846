/*
 * Rebuilds the roundabout section of the input report for the site's selected roundabout capacity
 * model. It first rearranges the report's Blocks: it removes containers that belong to other
 * models and inserts the needed data and calibration containers in a fixed order after the
 * roundabout options container. It also sets the unit labels that those containers show. It then
 * fills two row groups from Site.SortedLegs, one geometry row and one calibration row per leg,
 * with columns that depend on the model. Both groups are cleared before filling, so a repeat call
 * rebuilds the tables instead of appending to them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Reports
{
    partial class InputReport
    {
        /// <summary>
        /// Picks the two row groups to fill while arranging the blocks, so the later loops write
        /// into whichever tables the chosen model shows.
        /// </summary>
        private void populateRoundaboutDataTable()
        {
            // Each of the four branches below assigns both row groups, so these nulls only last
            // until the model has been tested.
            TableRowGroup rgData = null;
            TableRowGroup rgCalibration = null;

            // All containers are looked up before any of them is removed, so each branch can both
            // remove and insert blocks through these references. On a later call with a different
            // model, the Contains checks put back blocks that an earlier call took out.
            Block blockDataContainer = FindName("tableRoundaboutDataContainer") as Block;
            Block blockCalibrationContainer = FindName("tableRoundaboutStandardCalibrationContainer") as Block;
            Block blockNCHRPDataContainer = FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block;
            Block blockNCHRPContainer = FindName("tableRoundaboutDataNCHRPContainer") as Block;
            Block blockHCM2015Container = FindName("tableRoundaboutHCM2015Container") as Block;
            Block blockHCM6xContainer1 = FindName("tableRoundaboutHCM6xContainer1") as Block;
            Block blockHCM6xContainer2 = FindName("tableRoundaboutHCM6xContainer2") as Block;
            Block blockHCM2010CalibrationContainer = FindName("tableHCM2010RoundaboutModelCalibrationContainer") as Block;
            Block blockHCM2015CalibrationContainer = FindName("tableHCM2015RoundaboutModelCalibrationContainer") as Block;
            Block blockHCM6xCalibrationContainer = FindName("tableHCM6xRoundaboutModelCalibrationContainer") as Block;



            // The extended HCM 6 test must come before the plain HCM2015 test, because any site
            // that matches it also matches the next condition. Swapping the two would leave this
            // branch unreachable.
            if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2015 && Site.ModelSetting.Is_hcm6_extended_applied)
            {
                Blocks.Remove(blockDataContainer);
                Blocks.Remove(blockCalibrationContainer);
                Blocks.Remove(blockNCHRPContainer);
                Blocks.Remove(blockHCM2010CalibrationContainer);

                // Each insertion is guarded by Contains, so repeated calls leave one copy of each
                // block. The chain starts after the options container, and each later block goes
                // after the one just ensured, giving the order: data, model table one, model table
                // two, calibration. A block that is already present keeps its current position.
                if (!Blocks.Contains(blockNCHRPDataContainer))
                {
                    Blocks.InsertAfter(FindName("tableRoundaboutOptionsContainer") as Block, blockNCHRPDataContainer);
                }

                if (!Blocks.Contains(blockHCM6xContainer1))
                {
                    Blocks.InsertAfter(blockNCHRPDataContainer, blockHCM6xContainer1);
                }

                if (!Blocks.Contains(blockHCM6xContainer2))
                {
                    Blocks.InsertAfter(blockHCM6xContainer1, blockHCM6xContainer2);
                }

                if (!Blocks.Contains(blockHCM6xCalibrationContainer))
                {
                    Blocks.InsertAfter(blockHCM6xContainer2, blockHCM6xCalibrationContainer);
                }

                // All three HCM branches share the basic NCHRP data row group and the same NCHRP
                // unit runs; only the calibration row group differs. The unit strings set next
                // come from the site's numeric data item settings.
                rgData = FindName("rowGroupRoundaboutBasic_NCHRPData") as TableRowGroup;
                rgCalibration = FindName("rowGroupHCM6xRoundaboutModelCalibration") as TableRowGroup;


                (FindName("runRoundaboutDataCirculatingLanesNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_lanes");
                (FindName("runRoundaboutDataCirculatingWidthNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
                (FindName("runRoundaboutDataIslandDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
                (FindName("runRoundaboutDataInscribedDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
                (FindName("runRoundaboutEntryRadiusNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
                (FindName("runRoundaboutEntryAngleNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_angle");
            }
            else if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2015)
            {
                // Same layout as the extended case, but with a single HCM2015 model table followed
                // by its calibration table.
                Blocks.Remove(blockDataContainer);
                Blocks.Remove(blockCalibrationContainer);
                Blocks.Remove(blockNCHRPContainer);
                Blocks.Remove(blockHCM2010CalibrationContainer);

                if (!Blocks.Contains(blockNCHRPDataContainer))
                {
                    Blocks.InsertAfter(FindName("tableRoundaboutOptionsContainer") as Block, blockNCHRPDataContainer);
                }

                if (!Blocks.Contains(blockHCM2015Container))
                {
                    Blocks.InsertAfter(blockNCHRPDataContainer, blockHCM2015Container);
                }

                if (!Blocks.Contains(blockHCM2015CalibrationContainer))
                {
                    Blocks.InsertAfter(blockHCM2015Container, blockHCM2015CalibrationContainer);
                }

                rgData = FindName("rowGroupRoundaboutBasic_NCHRPData") as TableRowGroup;
                rgCalibration = FindName("rowGroupHCM2015RoundaboutModelCalibration") as TableRowGroup;

                (FindName("runRoundaboutDataCirculatingLanesNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_lanes");
                (FindName("runRoundaboutDataCirculatingWidthNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
                (FindName("runRoundaboutDataIslandDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
                (FindName("runRoundaboutDataInscribedDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
                (FindName("runRoundaboutEntryRadiusNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
                (FindName("runRoundaboutEntryAngleNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_angle");
            }
            else if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2010)
            {
                // The HCM2010 layout keeps the NCHRP table between the basic data table and the
                // HCM2010 calibration table, and takes out the HCM2015 model and calibration pair.
                Blocks.Remove(blockDataContainer);
                Blocks.Remove(blockCalibrationContainer);
                Blocks.Remove(blockHCM2015Container);
                Blocks.Remove(blockHCM2015CalibrationContainer);

                if (!Blocks.Contains(blockNCHRPDataContainer))
                {
                    Blocks.InsertAfter(FindName("tableRoundaboutOptionsContainer") as Block, blockNCHRPDataContainer);
                }

                if (!Blocks.Contains(blockNCHRPContainer))
                {
                    Blocks.InsertAfter(blockNCHRPDataContainer, blockNCHRPContainer);
                }

                if (!Blocks.Contains(blockHCM2010CalibrationContainer))
                {
                    Blocks.InsertAfter(blockNCHRPContainer, blockHCM2010CalibrationContainer);
                }

                rgData = FindName("rowGroupRoundaboutBasic_NCHRPData") as TableRowGroup;
                rgCalibration = FindName("rowGroupHCM2010RoundaboutModelCalibration") as TableRowGroup;

                (FindName("runRoundaboutDataCirculatingLanesNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_lanes");
                (FindName("runRoundaboutDataCirculatingWidthNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
                (FindName("runRoundaboutDataIslandDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
                (FindName("runRoundaboutDataInscribedDiameterNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
                (FindName("runRoundaboutEntryRadiusNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
                (FindName("runRoundaboutEntryAngleNCHRPUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_angle");
            }
            else
            {
                // Reached for any model value other than HCM2015 and HCM2010, Standard included.
                // It drops the NCHRP and HCM containers and shows the standard data and
                // calibration tables instead.
                Blocks.Remove(blockNCHRPDataContainer);
                Blocks.Remove(blockNCHRPContainer);
                Blocks.Remove(blockHCM2010CalibrationContainer);
                Blocks.Remove(blockHCM2015Container);
                Blocks.Remove(blockHCM2015CalibrationContainer);

                if (!Blocks.Contains(blockDataContainer))
                {
                    Blocks.InsertAfter(FindName("tableRoundaboutOptionsContainer") as Block, blockDataContainer);
                }

                if (!Blocks.Contains(blockCalibrationContainer))
                {
                    Blocks.InsertAfter(blockDataContainer, blockCalibrationContainer);
                }
                
                // The standard tables use their own unit runs without the NCHRP suffix. This is
                // the only layout that also sets an environment factor unit label.
                rgData = FindName("rowGroupRoundaboutData") as TableRowGroup;
                rgCalibration = FindName("rowGroupRoundaboutStandardCalibration") as TableRowGroup;


                (FindName("runRoundaboutDataCirculatingLanesUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_lanes");
                (FindName("runRoundaboutDataCirculatingWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
                (FindName("runRoundaboutDataIslandDiameterUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
                (FindName("runRoundaboutDataInscribedDiameterUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
                (FindName("runRoundaboutEntryRadiusUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
                (FindName("runRoundaboutEntryAngleUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_angle");
                (FindName("runRoundaboutDataEnvironmentFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_environment_factor");
            }

            // Clearing first means a repeat call replaces the rows rather than adding a second set
            // beneath the old one.
            rgData.Rows.Clear();
            rgCalibration.Rows.Clear();

            // Builds one geometry row per leg in sorted order. The same cell sequence is used for
            // every layout, so it must stay in step with the columns of whichever data table the
            // branches above chose.
            foreach (Leg leg in Site.SortedLegs)
            {
                TableRow rowData = new TableRow();
                // The orientation text is a resource keyed by the orientation value.
                // TryFindResource yields null when the key is missing, and the cast then passes
                // null on to createValueCell.
                rowData.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + leg.Orientation) as string));
                rowData.Cells.Add(createValueCell(leg.Name));
                Leg_roundabout roundabout = leg.LegRoundabout;

                // A leg without roundabout data is skipped after its first two cells are built.
                // The row is discarded, so that leg gets no line in the table.
                if (roundabout == null)
                {
                    continue;
                }

                // Circulating lanes, circulating width and island diameter are shown for every leg
                // that has roundabout data, one-way exits included.
                rowData.Cells.Add(createNumericValueCell(roundabout.Num_circulating_lanes, "numericdataitem_circulating_lanes"));
                rowData.Cells.Add(createNumericValueCellMinPrecision(roundabout.Circulating_width, "numericdataitem_circulating_width"));
                rowData.Cells.Add(createNumericValueCellMinPrecision(roundabout.Island_diameter, "numericdataitem_island_diameter"));

                // One-way exit legs get five not-applicable cells in place of the entry geometry
                // and design flags. This keeps the row at eleven cells, like the other legs, so
                // the columns stay aligned.
                if (leg.IsOneWayExit)
                {
                    rowData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // The inscribed diameter is printed with one decimal only when the user
                    // entered it. For example, a stored 37.46 shows as 37.5 with the current
                    // culture's decimal separator; otherwise the cell shows the not-applicable
                    // string.
                    rowData.Cells.Add(createValueCell(roundabout.Inscribed_diameter_user ? roundabout.Inscribed_diameter.ToString("F1") : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createNumericValueCell(roundabout.Entry_radius, "numericdataitem_entry_radius"));
                    rowData.Cells.Add(createNumericValueCell(roundabout.Entry_angle, "numericdataitem_entry_angle"));
                    // Raindrop design and circulating transition line are booleans, shown as the
                    // report's true or false strings and aligned right.
                    rowData.Cells.Add(createValueCell(roundabout.Is_raindrop_design ? _valueTrueStr : _valueFalseStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    rowData.Cells.Add(createValueCell(roundabout.Circulating_transition_line ? _valueTrueStr : _valueFalseStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                // The downstream circulating lane count is shown only when it is user-specified.
                // This last cell is added for every leg, one-way exits included.
                rowData.Cells.Add(createValueCell(roundabout.Num_downstream_circulating_lanes_user ? roundabout.Num_downstream_circulating_lanes.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                // Only rows that reached this point enter the table, so legs skipped for missing
                // roundabout data leave no empty rows.
                rgData.Rows.Add(rowData);

            }

            // A second pass over the same sorted legs builds the calibration rows. It repeats the
            // orientation and name cells and the null-roundabout skip, so both tables list the
            // same legs in the same order.
            foreach (Leg leg in Site.SortedLegs)
            {
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + leg.Orientation) as string));
                row.Cells.Add(createValueCell(leg.Name));
                Leg_roundabout roundabout = leg.LegRoundabout;

                if (roundabout == null)
                {
                    continue;
                }

                // These model tests mirror the branch order above, including extended HCM 6 before
                // plain HCM2015. A model value that matches none of them leaves the row with only
                // its orientation and name cells.
                if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.Standard)
                {
                    // Under the standard model, each of the two cells is decided on its own. A
                    // value appears only for a leg that is not a one-way exit and whose flag marks
                    // the value as user-entered. For example, a one-way exit with
                    // Environment_factor_user set still shows not applicable.
                    if (!leg.IsOneWayExit && roundabout.Environment_factor_user)
                    {
                        row.Cells.Add(createNumericValueCellMinPrecision(roundabout.Environment_factor, "numericdataitem_environment_factor"));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }

                    if (!leg.IsOneWayExit && roundabout.Entry_circ_adj_user)
                    {
                        // The adjustment text is a resource, looked up by appending the stored
                        // adjustment value to a fixed key prefix. A missing key yields a null cell
                        // text.
                        row.Cells.Add(createValueCell(TryFindResource("dialogtextRouDataEntryCircAdjustment_" + roundabout.Entry_circ_adj) as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }
                else if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2010)
                {
                    // The HCM branches check no user flag. Every leg that is not a one-way exit
                    // shows its model-specific calibration factor and entry-circulating
                    // adjustment, and one-way exits get two not-applicable cells in the same
                    // alignments.
                    if (leg.IsOneWayExit)
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // HCM2010 formats its factor with its own numeric data item, separate from
                        // the one used by the standard environment factor.
                        row.Cells.Add(createNumericValueCellMinPrecision(roundabout.Hcm2010_model_calib_factor, "numericdataitem_environment_factor_hcm"));
                        row.Cells.Add(createValueCell(TryFindResource("dialogtextRouDataEntryCircAdjustment_" + roundabout.Hcm2010_entry_circ_adj) as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }
                else if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2015 && Site.ModelSetting.Is_hcm6_extended_applied)
                {
                    if (leg.IsOneWayExit)
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // The extended case formats its factor with the same numeric data item as
                        // HCM2015, but reads the separate Hcm6x factor and adjustment fields.
                        row.Cells.Add(createNumericValueCellMinPrecision(roundabout.Hcm6x_model_calib_factor, "numericdataitem_environment_factor_hcm2015"));
                        row.Cells.Add(createValueCell(TryFindResource("dialogtextRouDataEntryCircAdjustment_" + roundabout.Hcm6x_entry_circ_adj) as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }
                else if (Site.ModelSetting.Rou_capacity_model == (int)enumRouUnifiedOrCanadianModel.HCM2015)
                {
                    if (leg.IsOneWayExit)
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Plain HCM2015 reads the Hcm2015 fields, so switching the extended flag
                        // changes which stored values appear without changing the number format.
                        row.Cells.Add(createNumericValueCellMinPrecision(roundabout.Hcm2015_model_calib_factor, "numericdataitem_environment_factor_hcm2015"));
                        row.Cells.Add(createValueCell(TryFindResource("dialogtextRouDataEntryCircAdjustment_" + roundabout.Hcm2015_entry_circ_adj) as string, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }

                // Each calibration row is added even when the model matched no branch, in which
                // case it holds just the two identifying cells.
                rgCalibration.Rows.Add(row);

            }

          
            // Padding is applied only after both loops finish, so it reaches every row added above
            // in both groups.
            applyRowLeftRightPadding(rgData);
            applyRowLeftRightPadding(rgCalibration);

        }
    }
}
