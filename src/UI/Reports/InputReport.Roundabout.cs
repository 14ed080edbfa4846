/*
 * Builds the roundabout capacity-parameter tables of the input report: a single table for the
 * NCHRP 572 set, one for HCM 2015, and a two-part table for the HCM 6x set. Each populate method
 * looks up a named row group in the flow document and clears it. It then walks the site's sorted
 * legs and adds one row per leg that has roundabout data. A row holds two label cells (orientation
 * and name), followed either by a run of N/A cells for one-way exit legs or by the leg's a/b
 * parameter pairs. The padding helper is applied to each group once its rows are in. Each method
 * touches only its own named groups, so the methods can be called in any order and called again.
 */
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports {
    public partial class InputReport : BaseSiteFlowDocument {
        #region Roundabout NCHRP572 Table
        /// <summary>
        /// Fills the NCHRP 572 group with eight cells per row: orientation, name, then three a/b
        /// pairs (single lane, multilane dominant, multilane subdominant) read from the leg's
        /// Hcm2010 fields. For a site with four legs where one has no roundabout record, the group
        /// ends with three rows.
        /// </summary>
        private void populateRoundaboutNCHRP572Table() {
            // The group is found by its name in the document. If no element has that name, or the
            // element is not a TableRowGroup, the as-cast gives null and the Clear call below
            // throws.
            TableRowGroup tableRowGroup = FindName("rowGroupRoundaboutDataNCHRP") as TableRowGroup;
            // Clearing first makes the method rebuild the table on each call instead of appending
            // a second set of rows.
            tableRowGroup.Rows.Clear();
            // Rows follow the order in which Site.SortedLegs yields the legs.
            foreach (Leg leg in Site.SortedLegs) {
                TableRow row = new TableRow();
                // The orientation label comes from a resource whose key is "enumLegOrientation_"
                // followed by the orientation value. TryFindResource gives null when no such key
                // exists, and the as-cast also gives null if the resource is not a string, so
                // createValueCell can receive null text.
                row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{leg.Orientation}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // The two label cells are built before this check, but a row for a leg without a
                // roundabout record is never added, so such legs do not appear in the table at
                // all.
                Leg_roundabout legRoundAbout = leg.LegRoundabout;
                if ((legRoundAbout != null)) {
                    // Comparing with true means only an explicit true selects the N/A branch; any
                    // other value falls through to the numeric cells.
                    if (leg.IsOneWayExit == true) {
                        // There are six N/A cells, one for each of the six parameters in the else
                        // branch, so rows for one-way exits keep the same cell count as the others
                        // and stay aligned with the columns.
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    } else {
                        // Each value is passed with its own item key string. The order of these
                        // six calls fixes the column order, so a parameter added here needs a
                        // matching N/A cell at the same position in the other branch.
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_singlelane_param_a, "numericdataitem_param_a_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_singlelane_param_b, "numericdataitem_param_b_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_multilane_dominant_param_a, "numericdataitem_param_a_multi_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_multilane_dominant_param_b, "numericdataitem_param_b_multi_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_multilane_subdominant_param_a, "numericdataitem_param_a_multi_lane_subdominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2010_multilane_subdominant_param_b, "numericdataitem_param_b_multi_lane_subdominant"));
                    }
                    // Adding the row inside the null check is what drops legs without roundabout
                    // data.
                    tableRowGroup.Rows.Add(row);
                }
            }
            // Padding is applied once, after every row has been added to the group.
            applyRowLeftRightPadding(tableRowGroup);
        }
        #endregion

        #region Roundabout HCM2015 Table
        /// <summary>
        /// Same shape as the NCHRP table but with twelve cells per row: the two labels plus five
        /// a/b pairs from the Hcm2015 fields. The pairs cover single or multiple circulating lanes
        /// against single or multiple entry lanes, with the multi/multi case split into dominant
        /// and subdominant entries.
        /// </summary>
        private void populateRoundaboutHCM2015Table() {
            TableRowGroup tableRowGroup = FindName("rowGroupRoundaboutHCM2015") as TableRowGroup;
            tableRowGroup.Rows.Clear();
            foreach (Leg leg in Site.SortedLegs) {
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{leg.Orientation}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                Leg_roundabout legRoundAbout = leg.LegRoundabout;
                if ((legRoundAbout != null)) {
                    // One-way exit legs get ten N/A cells, one for each numeric cell in the else
                    // branch.
                    if (leg.IsOneWayExit == true) {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    } else {
                        // Each a value comes right before the b value for the same lane case. The
                        // pairs run single/single, single/multi, multi/single, then multi/multi
                        // dominant and multi/multi subdominant.
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_single_circ_single_entry_param_a, "numericdataitem_param_a_single_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_single_circ_single_entry_param_b, "numericdataitem_param_b_single_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_single_circ_multi_entry_param_a, "numericdataitem_param_a_single_multi_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_single_circ_multi_entry_param_b, "numericdataitem_param_b_single_multi_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_single_entry_param_a, "numericdataitem_param_a_multi_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_single_entry_param_b, "numericdataitem_param_b_multi_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_multi_entry_dominant_param_a, "numericdataitem_param_a_multi_multi_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_multi_entry_dominant_param_b, "numericdataitem_param_b_multi_multi_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_multi_entry_subdominant_param_a, "numericdataitem_param_a_multi_multi_lane_subdominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm2015_multi_circ_multi_entry_subdominant_param_b, "numericdataitem_param_b_multi_multi_lane_subdominant"));
                    }
                    // As in the NCHRP table, only legs with a roundabout record get a row.
                    tableRowGroup.Rows.Add(row);
                }
            }
            // Padding is applied once the HCM 2015 rows are complete.
            applyRowLeftRightPadding(tableRowGroup);
        }
        #endregion

        #region Roundabout HCM 6x2 Table
        /// <summary>
        /// Splits the twenty HCM 6x parameter values ten and ten between two row groups, each with
        /// twelve cells per row. Both sections loop over Site.SortedLegs with the same null check.
        /// Provided that property yields the same sequence on both passes, row n of the first group
        /// and row n of the second group describe the same leg.
        /// </summary>
        private void populateRoundaboutHCM6xTable() {
            TableRowGroup tableRowGroup, tableRowGroup2;
            #region Table section 1
            // The first section holds five pairs: single circulating with single entry, single
            // circulating with multiple entries (dominant and subdominant), multiple circulating
            // with single entry, and multiple circulating with two entries (dominant).
            tableRowGroup = FindName("rowGroupRoundaboutHCM6x") as TableRowGroup;
            tableRowGroup.Rows.Clear();
            foreach (Leg leg in Site.SortedLegs) {
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{leg.Orientation}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                Leg_roundabout legRoundAbout = leg.LegRoundabout;
                if ((legRoundAbout != null)) {
                    // These ten N/A cells match the five a/b pairs of the else branch.
                    if (leg.IsOneWayExit == true) {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    } else {
                        // Single circulating / single entry lane
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_single_entry_param_a, "numericdataitem_6x_param_a_single_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_single_entry_param_b, "numericdataitem_6x_param_b_single_single_lane"));

                        // Single circulating / multiple entry lanes
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_multi_entry_dominant_param_a, "numericdataitem_6x_param_a_single_dominant_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_multi_entry_dominant_param_b, "numericdataitem_6x_param_b_single_dominant_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_multi_entry_subdominant_param_a, "numericdataitem_6x_param_a_single_subdominant_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_multi_entry_subdominant_param_b, "numericdataitem_6x_param_b_single_subdominant_lane"));

                        // Multiple circulating / single entry lanes
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_single_entry_param_a, "numericdataitem_6x_param_a_multi_single_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_single_entry_param_b, "numericdataitem_6x_param_b_multi_single_lane"));

                        // Multiple circulating / two entry lanes
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_two_entry_dominant_param_a, "numericdataitem_6x_param_a_multi_two_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_two_entry_dominant_param_b, "numericdataitem_6x_param_b_multi_two_lane_dominant"));
                    }
                    // Rows are added only for legs with a roundabout record, the same filter the
                    // second section uses.
                    tableRowGroup.Rows.Add(row);
                }
            }
            // The first group is padded before the second group is built; each group gets its own
            // call.
            applyRowLeftRightPadding(tableRowGroup);
            #endregion

            #region Table section 2
            // The second group is looked up on its own and has the same precondition as the first:
            // it must exist under this name, or the Clear call throws.
            tableRowGroup2 = FindName("rowGroupRoundaboutHCM6x2") as TableRowGroup;
            tableRowGroup2.Rows.Clear();
            // The legs are walked again from the start. A leg skipped in section 1 for lacking
            // roundabout data is skipped here too, which keeps the two groups row-aligned.
            foreach (Leg leg in Site.SortedLegs) {
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{leg.Orientation}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                Leg_roundabout legRoundAbout = leg.LegRoundabout;
                if ((legRoundAbout != null)) {
                    // The same ten N/A cells, one for each numeric cell in the else branch below.
                    if (leg.IsOneWayExit == true) {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    } else {
                        // Multiple circulating lane / two entry lanes, subdominant entering
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_two_entry_subdominant_param_a, "numericdataitem_6x_param_a_multi_two_lane_subdominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_two_entry_subdominant_param_b, "numericdataitem_6x_param_b_multi_two_lane_subdominant"));

                        // Multiple circulating lane / three entering lanes
                        // Dominant entering lane
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_three_entry_dominant_param_a, "numericdataitem_6x_param_a_multi_three_lane_dominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_three_entry_dominant_param_b, "numericdataitem_6x_param_b_multi_three_lane_dominant"));

                        // Subdominant entering lane
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_three_entry_subdominant_param_a, "numericdataitem_6x_param_a_multi_three_lane_subdominant"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_three_entry_subdominant_param_b, "numericdataitem_6x_param_b_multi_three_lane_subdominant"));

                        // Single lane slip lane
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_slip_entry_param_a, "numericdataitem_6x_param_a_single_slip_lane"));
                        // The two slip-entry pairs, single circulating then multiple circulating,
                        // fill the last four columns of the second section.
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_single_circ_slip_entry_param_b, "numericdataitem_6x_param_b_single_slip_lane"));

                        // Multi-lane slip lane
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_slip_entry_param_a, "numericdataitem_6x_param_a_multi_slip_lane"));
                        row.Cells.Add(createNumericValueCell(legRoundAbout.Hcm6x_multi_circ_slip_entry_param_b, "numericdataitem_6x_param_b_multi_slip_lane"));
                    }
                    // The row goes into the second group. Both group variables are in scope here,
                    // so this reference is what keeps the sections apart.
                    tableRowGroup2.Rows.Add(row);
                }
            }
            // Padding for the second group, applied after all of its rows have been added.
            applyRowLeftRightPadding(tableRowGroup2);
            #endregion
        }
        #endregion
    }
}
