/*
 * Builds two report tables that compare the HCM 2015 roundabout inputs of two sites, leg by leg.
 * Both methods work only when both sites are roundabouts with capacity model 2 and the extended
 * option off; otherwise they set the table's footer to "Data Not Applicable To Both Sites". For
 * each of eight orientation values that has a leg at either site, they fill one row per site from
 * the leg and then from its roundabout data. They keep that pair, followed by a full-width line
 * row, only when a CreateRowWithProperties call returns true. The footer reads "No Difference"
 * when no pair was kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : AlroVex.SI.UI.Controls.BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills the HCM 2015 roundabout data table, passing the ten entry and circulating
        /// parameter names as the exclusion list for the roundabout data.
        /// </summary>
        private void populateRoundaboutHCM2015Table()
        {
            TableRowGroup rowGroup = FindName("rowGroupRoundaboutHCM2015Data") as TableRowGroup;
            // Rows are cleared first, so calling this again rebuilds the table instead of
            // appending a second copy.
            rowGroup.Rows.Clear();

            // All four settings must match on both sites; if one site differs, no rows are built
            // and only the footer changes.
            if (_site1.IsRoundabout && _site2.IsRoundabout
                && _site1.ModelSetting.Rou_capacity_model == 2 && !_site1.ModelSetting.Is_hcm6_extended_applied
                && _site2.ModelSetting.Rou_capacity_model == 2 && !_site2.ModelSetting.Is_hcm6_extended_applied)
            {
                bool anyDifferences = false;

                // The column count lets the line cell added after each kept pair span the whole
                // table.
                int columns = (FindName("tableRoundaboutHCM2015Data") as Table).Columns.Count;

                // Orientation values 0 to 7 are matched through the int cast, and FirstOrDefault
                // takes only the first leg of each site with that value.
                for (int orientation = 0; orientation < 8; orientation++)
                {
                    bool exists = false;

                    Leg leg1 = _site1.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);
                    Leg leg2 = _site2.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);

                    // A leg present at only one site still yields a row pair; the other site's
                    // side is passed as null.
                    if (leg1 == null && leg2 == null)
                    {
                        continue;
                    }

                    TableRow row1 = new TableRow();
                    TableRow row2 = new TableRow();

                    row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // Exclusion list for the leg itself; the roundabout data gets its own list
                    // below.
                    var notCompareList = new List<string>() { "Orientation|enumLegOrientation", "Name" };

                    if (CreateRowWithProperties(leg1, leg2, row1, row2, notCompareList.ToArray()))
                    {
                        exists = true;
                    }

                    // A one-way exit leg is treated as having no roundabout data. For example, a
                    // leg with IsOneWayExit true gives null here, just as a missing leg does
                    // through the null-conditional.
                    Leg_roundabout leg1RA = leg1?.IsOneWayExit == true ? null : leg1?.LegRoundabout;
                    Leg_roundabout leg2RA = leg2?.IsOneWayExit == true ? null : leg2?.LegRoundabout;

                    notCompareList = new List<string>()
                    {
                        "Hcm2015_single_circ_single_entry_param_a",
                        "Hcm2015_single_circ_single_entry_param_b",
                        "Hcm2015_single_circ_multi_entry_param_a",
                        "Hcm2015_single_circ_multi_entry_param_b",
                        "Hcm2015_multi_circ_single_entry_param_a",
                        "Hcm2015_multi_circ_single_entry_param_b",
                        "Hcm2015_multi_circ_multi_entry_dominant_param_a",
                        "Hcm2015_multi_circ_multi_entry_dominant_param_b",
                        "Hcm2015_multi_circ_multi_entry_subdominant_param_a",
                        "Hcm2015_multi_circ_multi_entry_subdominant_param_b"
                    };

                    // This call appends to the same row1 and row2 as the leg call, so leg and
                    // roundabout values share one row per site.
                    if (CreateRowWithProperties(leg1RA, leg2RA, row1, row2, notCompareList.ToArray()))
                    {
                        exists = true;
                    }

                    // The pair is kept if either call returned true; otherwise both rows are
                    // discarded.
                    if (exists)
                    {
                        anyDifferences = true;

                        rowGroup.Rows.Add(row1);
                        rowGroup.Rows.Add(row2);

                        TableRow tr = new TableRow();
                        tr.Cells.Add(createLineCell(columns));
                        rowGroup.Rows.Add(tr);
                    }
                }

                (FindName("runRouHCM2015DataFooter") as Run).Text = anyDifferences ? "" : "No Difference";
                // Padding is applied after every row is added, so it covers the whole group. It is
                // skipped when the sites do not qualify, because the group is then empty.
                applyRowLeftRightPadding(rowGroup);
            }
            else
            {
                (FindName("runRouHCM2015DataFooter") as Run).Text = "Data Not Applicable To Both Sites";
            }
        }

        /// <summary>
        /// Fills the calibration table with the same steps as the data table. It differs in its
        /// table, row group and footer names, and in passing the calibration factor and
        /// entry-circulating adjustment names as the exclusion list for the roundabout data.
        /// </summary>
        private void populateRoundaboutHCM2015CalibrationTable()
        {
            TableRowGroup rowGroup = FindName("rowGroupRoundaboutHCM2015Calibration") as TableRowGroup;
            rowGroup.Rows.Clear();

            if (_site1.IsRoundabout && _site2.IsRoundabout
                && _site1.ModelSetting.Rou_capacity_model == 2 && !_site1.ModelSetting.Is_hcm6_extended_applied
                && _site2.ModelSetting.Rou_capacity_model == 2 && !_site2.ModelSetting.Is_hcm6_extended_applied)
            {
                bool anyDifferences = false;

                // Used for the width of the line cell after each kept pair.
                int columns = (FindName("tableRoundaboutHCM2015Calibration") as Table).Columns.Count;

                for (int orientation = 0; orientation < 8; orientation++)
                {
                    bool exists = false;

                    Leg leg1 = _site1.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);
                    Leg leg2 = _site2.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);

                    if (leg1 == null && leg2 == null)
                    {
                        continue;
                    }

                    TableRow row1 = new TableRow();
                    TableRow row2 = new TableRow();

                    row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    var notCompareList = new List<string>() { "Orientation|enumLegOrientation", "Name" };

                    if (CreateRowWithProperties(leg1, leg2, row1, row2, notCompareList.ToArray()))
                    {
                        exists = true;
                    }

                    // As in the data table, a one-way exit leg is compared as having no roundabout
                    // data.
                    Leg_roundabout leg1RA = leg1?.IsOneWayExit == true ? null : leg1?.LegRoundabout;
                    Leg_roundabout leg2RA = leg2?.IsOneWayExit == true ? null : leg2?.LegRoundabout;

                    notCompareList = new List<string>() { "Hcm2015_model_calib_factor", "Hcm2015_entry_circ_adj|dialogtextRouDataEntryCircAdjustment" };

                    if (CreateRowWithProperties(leg1RA, leg2RA, row1, row2, notCompareList.ToArray()))
                    {
                        exists = true;
                    }

                    if (exists)
                    {
                        anyDifferences = true;

                        rowGroup.Rows.Add(row1);
                        rowGroup.Rows.Add(row2);

                        TableRow tr = new TableRow();
                        tr.Cells.Add(createLineCell(columns));
                        rowGroup.Rows.Add(tr);
                    }
                }

                (FindName("runRouHCM2015CalibFooter") as Run).Text = anyDifferences ? "" : "No Difference";
                // Applied only when the sites qualify, after all rows have been added.
                applyRowLeftRightPadding(rowGroup);
            }
            else
            {
                (FindName("runRouHCM2015CalibFooter") as Run).Text = "Data Not Applicable To Both Sites";
            }
        }
    }
}
