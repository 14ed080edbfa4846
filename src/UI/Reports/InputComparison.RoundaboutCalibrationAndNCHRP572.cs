/*
 * Builds three tables comparing per-leg roundabout calibration inputs of two sites: one for the
 * AAMU capacity model and two for the Hcm2010 model. Each method clears its named row group and
 * checks that both sites are roundabouts using the matching model. It then walks orientations 0 to
 * 7, pairing the first leg of each site at each orientation. CreateRowWithProperties fills the two
 * site rows and reports a difference, and only legs that differ are appended, each followed by a
 * separator row. Finally a footer run reads "No Difference" when nothing was appended, and padding
 * is applied to the group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    /// <summary>
    /// Compares Environment_factor and Entry_circ_adj on each leg's roundabout data when both sites
    /// use the AAMU model.
    /// </summary>
    private void populateRoundaboutStandardCalibrationTable()
    {
        Table table = FindName("tableRoundaboutStandardCalibration") as Table;

        // The column count sizes the separator line cell so that it spans the full table width.
        int tableNumberOfColumns = table.Columns.Count;
        bool diffExists = false;

        TableRowGroup rowGroup = FindName("rowGroupRoundaboutStandardCalibration") as TableRowGroup;

        // Clearing first keeps repeated calls from stacking rows, and it leaves the table empty
        // when the sites turn out not to qualify.
        rowGroup.Rows.Clear();

        // Both sites must be roundabouts and both must use the AAMU model. If any check fails, the
        // footer says so and no leg rows are built.
        if (!_site1.IsRoundabout || !_site2.IsRoundabout
            || _site1.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.AAMU
            || _site2.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.AAMU)
        {
            (FindName("runRouStandardCalibFooter") as Run).Text = "Data Not Applicable To Both Sites";
            return;
        }

        // Orientations are looped by numeric value, so a leg whose orientation casts to a value
        // outside 0 to 7 never appears in the table.
        for (int orientation = 0; orientation < 8; orientation++)
        {
            bool legDiff = false;

            // If a site has several legs with the same orientation, only the first in SortedLegs
            // order is compared. For example, site 1 legs at 0 and 2 and site 2 legs at 0 and 4
            // give comparisons at 0 (leg to leg), 2 (leg to null) and 4 (null to leg).
            Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

            if (leg1 == null && leg2 == null)
            {
                continue;
            }

            // Each leg gets a fresh pair of rows, one per site, each starting with the bold site
            // name. CreateRowWithProperties then adds the property cells to them.
            TableRow siteNameRow1 = new TableRow();
            TableRow siteNameRow2 = new TableRow();
            siteNameRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            siteNameRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

            var parameterList = new List<string>
            {
                "Orientation|enumLegOrientation",
                "Name"
            };

            // always show Orientation and Leg #
            if (CreateRowWithProperties(leg1, leg2, siteNameRow1, siteNameRow2, parameterList.ToArray()))
            {
                legDiff = true;
            }

            Leg_roundabout legRou1 = leg1?.LegRoundabout;
            Leg_roundabout legRou2 = leg2?.LegRoundabout;

            // When neither side has roundabout data, the orientation is skipped before its rows
            // are added. A difference already found in Orientation or Name is then not shown.
            if (legRou1 == null && legRou2 == null)
            {
                continue;
            }

            parameterList = new List<string>
            {
                "Environment_factor",
                "Entry_circ_adj|dialogtextRouDataEntryCircAdjustment"
            };

            if (CreateRowWithProperties(_site1.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.Hcm2010 ? null : legRou1,
                                        _site2.ModelSetting.Rou_capacity_model == (int)enumCapacityModel.Hcm2010 ? null : legRou2,
                                        siteNameRow1,
                                        siteNameRow2,
                                        parameterList.ToArray()))
            {
                legDiff = true;
            }

            // Rows are attached to the group only when some compared property differed, so legs
            // that match leave no trace in the table.
            if (legDiff)
            {
                diffExists = true;

                rowGroup.Rows.Add(siteNameRow1);
                rowGroup.Rows.Add(siteNameRow2);

                TableRow subTableRow1 = new TableRow();

                // The separator row holds one line cell spanning tableNumberOfColumns, which
                // divides this leg's pair of rows from the next.
                subTableRow1.Cells.Add(createLineCell(tableNumberOfColumns));
                rowGroup.Rows.Add(subTableRow1);
            }
        }

        (FindName("runRouStandardCalibFooter") as Run).Text = diffExists ? "" : "No Difference";

        // Padding runs after every row has been added, so it covers the whole group.
        applyRowLeftRightPadding(rowGroup);
    }

    /// <summary>
    /// Compares the six Hcm2010 single-lane and multilane a/b parameters per leg. Both sites must
    /// be roundabouts using the Hcm2010 capacity model.
    /// </summary>
    private void populateRoundaboutNCHRP572Table()
    {
        Table table = FindName("tableRoundaboutNCHRPData") as Table;

        int tableNumberOfColumns = table.Columns.Count;
        bool diff = false;

        TableRowGroup rowGroup = FindName("rowGroupRoundaboutNCHRPData") as TableRowGroup;

        rowGroup.Rows.Clear();

        if (!_site1.IsRoundabout || !_site2.IsRoundabout
            || _site1.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.Hcm2010
            || _site2.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.Hcm2010)
        {
            (FindName("runRouNCHRPDataFooter") as Run).Text = "Data Not Applicable To Both Sites";
            return;
        }

        for (int orientation = 0; orientation < 8; orientation++)
        {
            bool legDiff = false;

            Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

            if (leg1 == null && leg2 == null)
            {
                continue;
            }

            TableRow siteNameRow1 = new TableRow();
            TableRow siteNameRow2 = new TableRow();
            siteNameRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            siteNameRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

            var parameterList = new List<string>
            {
                "Orientation|enumLegOrientation",
                "Name"
            };

            // always show Orientation and Leg #
            if (CreateRowWithProperties(leg1, leg2, siteNameRow1, siteNameRow2, parameterList.ToArray()))
            {
                legDiff = true;
            }

            Leg_roundabout legRou1 = leg1?.LegRoundabout;
            Leg_roundabout legRou2 = leg2?.LegRoundabout;

            // This table has no early skip when roundabout data is missing on both sides. The null
            // values are passed on as they are.
            parameterList = new List<string>
            {
                "Hcm2010_singlelane_param_a",
                "Hcm2010_singlelane_param_b",
                "Hcm2010_multilane_dominant_param_a",
                "Hcm2010_multilane_dominant_param_b",
                "Hcm2010_multilane_subdominant_param_a",
                "Hcm2010_multilane_subdominant_param_b"
            };

            // A missing leg or a one-way exit leg is passed as null in place of its roundabout
            // data, so that side is compared as absent rather than read.
            if (CreateRowWithProperties(leg1==null ? null : leg1.IsOneWayExit ? null : legRou1,
                                        leg2==null ? null : leg2.IsOneWayExit ? null : legRou2,
                                        siteNameRow1,
                                        siteNameRow2,
                                        parameterList.ToArray()))
            {
                legDiff = true;
            }

            if (legDiff)
            {
                // A single differing leg is enough to leave the footer blank after the loop.
                diff = true;

                rowGroup.Rows.Add(siteNameRow1);
                rowGroup.Rows.Add(siteNameRow2);

                TableRow subTableRow1 = new TableRow();

                subTableRow1.Cells.Add(createLineCell(tableNumberOfColumns));
                rowGroup.Rows.Add(subTableRow1);
            }
        }

        (FindName("runRouNCHRPDataFooter") as Run).Text = diff ? "" : "No Difference";

        applyRowLeftRightPadding(rowGroup);
    }

    /// <summary>
    /// Compares Hcm2010_model_calib_factor and Hcm2010_entry_circ_adj per leg. It uses the same
    /// both-sites-Hcm2010 check, leg pairing and footer rules as the NCHRP table.
    /// </summary>
    private void populateRoundaboutHCM2010CalibrationTable()
    {
        Table table = FindName("tableRoundaboutHCM2010Calibration") as Table;

        int tableNumberOfColumns = table.Columns.Count;
        bool diffExists = false;

        TableRowGroup rowGroup = FindName("rowGroupRoundaboutHCM2010Calibration") as TableRowGroup;

        rowGroup.Rows.Clear();

        if (!_site1.IsRoundabout || !_site2.IsRoundabout
            || _site1.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.Hcm2010
            || _site2.ModelSetting.Rou_capacity_model != (int)enumCapacityModel.Hcm2010)
        {
            (FindName("runRouHCM2010CalibFooter") as Run).Text = "Data Not Applicable To Both Sites";
            return;
        }

        for (int orientation = 0; orientation < 8; orientation++)
        {
            bool legDiff = false;

            Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

            if (leg1 == null && leg2 == null)
            {
                continue;
            }

            TableRow siteNameRow1 = new TableRow();
            TableRow siteNameRow2 = new TableRow();
            siteNameRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            siteNameRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

            var parameterList = new List<string>
            {
                "Orientation|enumLegOrientation",
                "Name"
            };

            // always show Orientation and Leg #
            if (CreateRowWithProperties(leg1, leg2, siteNameRow1, siteNameRow2, parameterList.ToArray()))
            {
                legDiff = true;
            }

            Leg_roundabout legRou1 = leg1?.LegRoundabout;
            Leg_roundabout legRou2 = leg2?.LegRoundabout;

            parameterList = new List<string>
            {
                "Hcm2010_model_calib_factor",
                "Hcm2010_entry_circ_adj|dialogtextRouDataEntryCircAdjustment"
            };

            // As in the NCHRP table, one-way exit legs and missing legs contribute null instead of
            // their roundabout data.
            if (CreateRowWithProperties(leg1 == null ? null : leg1.IsOneWayExit ? null : legRou1,
                                        leg2 == null ? null : leg2.IsOneWayExit ? null : legRou2,
                                        siteNameRow1,
                                        siteNameRow2,
                                        parameterList.ToArray()))
            {
                legDiff = true;
            }

            if (legDiff)
            {
                diffExists = true;

                rowGroup.Rows.Add(siteNameRow1);
                rowGroup.Rows.Add(siteNameRow2);

                TableRow subTableRow1 = new TableRow();

                subTableRow1.Cells.Add(createLineCell(tableNumberOfColumns));
                rowGroup.Rows.Add(subTableRow1);
            }
        }

        (FindName("runRouHCM2010CalibFooter") as Run).Text = diffExists ? "" : "No Difference";

        // Padding is applied last here too, after the footer text is set and every differing leg's
        // rows are in place.
        applyRowLeftRightPadding(rowGroup);
    }
}
