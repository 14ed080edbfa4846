/*
 * Builds the roundabout "HCM6x" input comparison tables between two sites, with one section for
 * capacity parameters split across a left and a right table and one section for calibration
 * values. The comparison runs only when both sites are roundabouts whose model setting has
 * Rou_capacity_model equal to 2 and Is_hcm6_extended_applied set. It walks leg orientations 0 to 7
 * and pairs the first leg of each site at that orientation. It then asks CreateRowWithProperties
 * to fill one row per site and keeps those rows only when that call reports a difference. Footer
 * runs show either that the data does not apply or that there is no difference.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports {
    public partial class InputComparison : BaseSite2FlowDocument {

        /// <summary>
        /// Fills two tables from the same orientation loop, each with its own list of roundabout
        /// parameters. The left table holds the first ten parameter names and the right table holds
        /// the next ten.
        /// </summary>
        private void populateRoundaboutHCM6xTable() {
            TableRowGroup rowGroup = FindName("rowGroupRoundaboutHCM6xData") as TableRowGroup;
            // Both groups are cleared before the applicability check, so an early return leaves
            // them empty rather than showing rows from an earlier comparison.
            rowGroup.Rows.Clear();

            TableRowGroup rowGroup2 = FindName("rowGroupRoundaboutHCM6xData2") as TableRowGroup;
            rowGroup2.Rows.Clear();

            // make sure both sites have data to compare
            if (!_site1.IsRoundabout || !_site2.IsRoundabout
                || _site1.ModelSetting.Rou_capacity_model != 2 || !_site1.ModelSetting.Is_hcm6_extended_applied
                || _site2.ModelSetting.Rou_capacity_model != 2 || !_site2.ModelSetting.Is_hcm6_extended_applied) {
                (FindName("runRouHCM6xDataFooter") as Run).Text = "Data Not Applicable To Both Sites";
                (FindName("runRouHCM6xDataFooter2") as Run).Text = "Data Not Applicable To Both Sites";
                // Returning here skips the left and right padding calls at the end of this method.
                return;
            }

            // These are separate flags for the left and right tables, so each footer reflects only
            // its own table.
            var Hascapdiff_input = false;
            var Hascapdiff_input2 = false;

            // The column count sets how far the separator line cell reaches across the table.
            int tableColumnCount = (FindName("tableRoundaboutHCM6xData") as Table).Columns.Count;

            // Orientations are matched by integer value. For example, if site 1 has legs at 0 and
            // 2 and site 2 has legs at 0 and 4, only orientations 0, 2 and 4 produce rows. At
            // orientation 2, leg2 is passed as null.
            for (int orientation = 0; orientation < 8; orientation++) {
                // for the left table
                var hasDifference = false;
                // FirstOrDefault takes only the first leg with a given orientation, so any further
                // legs sharing that orientation are not compared.
                Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                // An orientation is skipped when neither site has a leg there. When only one site
                // does, the other side is compared as null.
                if (leg1 != null || leg2 != null) {
                    // There is one row per site. Each starts with a bold site-name cell, and
                    // CreateRowWithProperties appends the compared values to both rows.
                    TableRow headerRow = new TableRow();
                    TableRow headerRow2 = new TableRow();

                    // Add site names to the header row
                    headerRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    headerRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    var rowproperties = new List<string>
                   {
                       "Orientation|enumLegOrientation",
                       "Name",
                   };

                    // Roundabout data is read only when the leg exists, which keeps the property
                    // access off a null leg.
                    Leg_roundabout lg1_rou = null;
                    if (leg1 != null) {
                        lg1_rou = leg1.LegRoundabout;
                    }

                    Leg_roundabout lg2_rou = null;
                    if (leg2 != null) {
                        lg2_rou = leg2.LegRoundabout;
                    }

                    var rowpropertiesrou = new List<string>
                      {
                     "Hcm6x_single_circ_single_entry_param_a",
                     "Hcm6x_single_circ_single_entry_param_b",

                     "Hcm6x_single_circ_multi_entry_dominant_param_a",
                     "Hcm6x_single_circ_multi_entry_dominant_param_b",

                     "Hcm6x_single_circ_multi_entry_subdominant_param_a",
                     "Hcm6x_single_circ_multi_entry_subdominant_param_b",

                     "Hcm6x_multi_circ_single_entry_param_a",
                     "Hcm6x_multi_circ_single_entry_param_b",

                     "Hcm6x_multi_circ_two_entry_dominant_param_a",
                     "Hcm6x_multi_circ_two_entry_dominant_param_b",
                   };

                    // These are two separate ifs rather than a short-circuit OR, so the roundabout
                    // properties are always appended even when the leg properties already differ.
                    if (CreateRowWithProperties(leg1, leg2, headerRow, headerRow2, rowproperties.ToArray()))
                        hasDifference = true;
                    // Roundabout parameters are compared only for legs that are not one-way exits.
                    // A one-way-exit leg is passed as null, just like a missing leg.
                    if (CreateRowWithProperties((leg1 != null && !leg1.IsOneWayExit) ? lg1_rou : null, (leg2 != null && !leg2.IsOneWayExit) ? lg2_rou : null, headerRow, headerRow2, rowpropertiesrou.ToArray()))
                        hasDifference = true;

                    // The rows built above are added only when a difference was found. Otherwise
                    // they are dropped, so orientations that match leave no trace in the table.
                    if (hasDifference) {
                        Hascapdiff_input = true;
                        rowGroup.Rows.Add(headerRow);
                        rowGroup.Rows.Add(headerRow2);
                        // A separator row follows each pair of site rows to divide one orientation
                        // from the next.
                        TableRow lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(tableColumnCount));
                        rowGroup.Rows.Add(lineRow);
                    }
                }
            }

            (FindName("runRouHCM6xDataFooter") as Run).Text = Hascapdiff_input ? "" : "No Difference";
            // for the right table
            int tableColumnCount2 = (FindName("tableRoundaboutHCM6xData2") as Table).Columns.Count;
            // This loop repeats the left-table procedure for the right table, with its own column
            // count, flag and row group.
            for (int orientation = 0; orientation < 8; orientation++) {
                var hasDifference2 = false;
                Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                if (leg1 != null || leg2 != null) {
                    TableRow headerRow = new TableRow();
                    TableRow headerRow2 = new TableRow();

                    // Add site names to the header row
                    headerRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    headerRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    var rowproperties = new List<string>
                   {
                       "Orientation|enumLegOrientation",
                       "Name",
                   };

                    Leg_roundabout lg1_rou = null;
                    if (leg1 != null) {
                        lg1_rou = leg1.LegRoundabout;
                    }

                    Leg_roundabout lg2_rou = null;
                    if (leg2 != null) {
                        lg2_rou = leg2.LegRoundabout;
                    }

                    // These are the remaining ten parameter names, which continue the set started
                    // in the left table.
                    var rowpropertiesrou = new List<string>
                      {
                   "Hcm6x_multi_circ_two_entry_subdominant_param_a",
                   "Hcm6x_multi_circ_two_entry_subdominant_param_b",

                   "Hcm6x_multi_circ_three_entry_dominant_param_a",
                   "Hcm6x_multi_circ_three_entry_dominant_param_b",

                   "Hcm6x_multi_circ_three_entry_subdominant_param_a",
                   "Hcm6x_multi_circ_three_entry_subdominant_param_b",

                   "Hcm6x_single_circ_slip_entry_param_a",
                   "Hcm6x_single_circ_slip_entry_param_b",

                   "Hcm6x_multi_circ_slip_entry_param_a",
                   "Hcm6x_multi_circ_slip_entry_param_b"
                   };


                    if (CreateRowWithProperties(leg1, leg2, headerRow, headerRow2, rowproperties.ToArray()))
                        hasDifference2 = true;
                    // As in the left table, one-way-exit legs contribute no roundabout parameters.
                    if (CreateRowWithProperties(leg1 != null && !leg1.IsOneWayExit ? lg1_rou : null, leg2 != null && !leg2.IsOneWayExit ? lg2_rou : null, headerRow, headerRow2, rowpropertiesrou.ToArray()))
                        hasDifference2 = true;

                    // A difference in only the shared Orientation or Name properties also puts the
                    // leg in this table. It can then appear in both tables even when only one
                    // table's parameters differ.
                    if (hasDifference2) {
                        Hascapdiff_input2 = true;
                        rowGroup2.Rows.Add(headerRow);
                        rowGroup2.Rows.Add(headerRow2);
                        TableRow lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(tableColumnCount2));
                        rowGroup2.Rows.Add(lineRow);
                    }
                }
            }
            (FindName("runRouHCM6xDataFooter2") as Run).Text = Hascapdiff_input2 ? "" : "No Difference";
            // Padding runs only after both tables are filled, so it covers every row added by
            // either loop.
            applyRowLeftRightPadding(rowGroup);
            applyRowLeftRightPadding(rowGroup2);
        }


        /// <summary>
        /// Compares the per-leg calibration factor and the entry circulating adjustment under the
        /// same applicability rule and orientation pairing as the parameter tables, writing into
        /// one table.
        /// </summary>
        private void populateRoundaboutHCM6xCalibrationTable() {
            TableRowGroup rowGroup = FindName("rowGroupRoundaboutHCM6xCalibration") as TableRowGroup;
            // The group is cleared before the check, so a site pair that does not apply shows an
            // empty table with the explanatory footer.
            rowGroup.Rows.Clear();

            // make sure both sites have data to compare
            if (!_site1.IsRoundabout || !_site2.IsRoundabout
                || _site1.ModelSetting.Rou_capacity_model != 2 || !_site1.ModelSetting.Is_hcm6_extended_applied
                || _site2.ModelSetting.Rou_capacity_model != 2 || !_site2.ModelSetting.Is_hcm6_extended_applied) {
                (FindName("runRouHCM6xCalibFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // The flag is set as soon as any orientation shows a difference. It controls only the
            // footer text.
            var HasDiff = false;

            // The column count sizes the separator line cell.
            int tableColumnCount = (FindName("tableRoundaboutHCM6xCalibration") as Table).Columns.Count;

            for (int orientation = 0; orientation < 8; orientation++) {
                var hasDifference = false;
                Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                if (leg1 != null || leg2 != null) {
                    TableRow headerRow = new TableRow();
                    TableRow headerRow2 = new TableRow();

                    // Add site names to the header row
                    headerRow.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    headerRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    var rowproperties = new List<string>
                   {
                       "Orientation|enumLegOrientation",
                       "Name"
                   };

                    Leg_roundabout leg1_rou = null;
                    if (leg1 != null) {
                        leg1_rou = leg1.LegRoundabout;
                    }

                    Leg_roundabout leg2_rou = null;
                    if (leg2 != null) {
                        leg2_rou = leg2.LegRoundabout;
                    }

                    // The second entry carries a text after the bar, and the whole string is
                    // handed unchanged to CreateRowWithProperties.
                    var rowpropertiesrou = new List<string>
                   {
                       "Hcm6x_model_calib_factor",
                       "Hcm6x_entry_circ_adj|dialogtextRouDataEntryCircAdjustment"
                   };

                    if (CreateRowWithProperties(leg1, leg2, headerRow, headerRow2, rowproperties.ToArray()))
                        hasDifference = true;
                    // A null is passed for one-way exits, so their calibration values are not
                    // compared.
                    if (CreateRowWithProperties(leg1 != null && !leg1.IsOneWayExit ? leg1_rou : null, leg2 != null && !leg2.IsOneWayExit ? leg2_rou : null, headerRow, headerRow2, rowpropertiesrou.ToArray()))
                        hasDifference = true;

                    if (hasDifference) {
                        HasDiff = true;
                        rowGroup.Rows.Add(headerRow);
                        rowGroup.Rows.Add(headerRow2);
                        TableRow lineRow = new TableRow();
                        lineRow.Cells.Add(createLineCell(tableColumnCount));
                        rowGroup.Rows.Add(lineRow);
                    }
                }
            }
            (FindName("runRouHCM6xCalibFooter") as Run).Text = HasDiff ? "" : "No Difference";
            // Padding is applied only on the path that reached the comparison, because the early
            // return above bypasses it.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
