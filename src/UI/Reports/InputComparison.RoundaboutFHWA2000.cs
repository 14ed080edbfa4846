/*
 * Fills the FHWA 2000 roundabout table of a two-site input comparison report. It fills the table
 * only when both sites are roundabouts with the FHWA 2000 model applied; otherwise the footer says
 * the data does not apply. For each leg orientation present at either site, it builds one row per
 * site. Each row holds the leg identity, then the geometry, capacity and grade-separation values.
 * A leg's rows and a separator are kept only when CreateRowWithProperties reports true for at
 * least one group, and the footer ends blank or reads "No Difference".
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

#nullable disable

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        private void populateRoundaboutFHWA2000Table()
        {
            var includeLine = false;

            var rows = FindName("rowGroupRoundaboutFHWA2000ModelData") as TableRowGroup;
            // Clearing comes before the applicability check, so repeated calls don't pile up rows
            // and an early return leaves the table empty.
            rows.Rows.Clear();

            // The FHWA 2000 data only applies when both sites are roundabouts using the FHWA 2000 model.
            if (!_site1.IsRoundabout
                || !_site2.IsRoundabout
                || _site1.Sitetype != enumSIIntersectionTypes.Roundabout
                || !_site1.ModelSetting.Rou_fhwa_2000_model_applied
                || _site2.Sitetype != enumSIIntersectionTypes.Roundabout
                || !_site2.ModelSetting.Rou_fhwa_2000_model_applied)
            {
                (FindName("runRouFHWADataFooter") as Run).Text = "Data Not Applicable To Both Sites";
                // Returning here skips the unit labels, the leg rows and the padding.
                return;
            }

            // Additional Text Blocks for units.
            (FindName("runRoundaboutFHWAApproachHalfWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_half_width_fhwa");
            (FindName("runRoundaboutFHWAFlareLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flare_length_fhwa");
            (FindName("runRoundaboutFHWACapAtZeroCircFlowUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_at_zero_circulating_flow");

            bool hasDifference = false;
            // The column count lets each separator row span the full table width.
            var tableColumns = (FindName("tableRoundaboutFHWA2000ModelData") as Table).Columns.Count;

            // The loop tries every orientation value from 0 to 7, cast to enumSILegOrientations,
            // so legs come out in orientation order.
            for (int DesiredOrientation = 0; DesiredOrientation < 8; DesiredOrientation++)
            {
                includeLine = false;

                // Ensure there is a leg at this orientation.
                Leg site1Leg = _site1.SortedLegs.FirstOrDefault(l => l != null
                                                                && l.Orientation == (enumSILegOrientations)DesiredOrientation);
                Leg site2Leg = _site2.SortedLegs.FirstOrDefault(l => l != null
                                                                && l.Orientation == (enumSILegOrientations)DesiredOrientation);
                // An orientation is skipped only when neither site has a leg there. If just one
                // site has a leg, the other site's side is passed as null.
                if (site1Leg == null && site2Leg == null)
                {
                    continue;
                }

                // Create this template for every leg at every orientation.
                TableRow site1Row = new TableRow();
                TableRow site2Row = new TableRow();
                // Each row starts with a bold site-name cell, and each later
                // CreateRowWithProperties call appends its cells to these same two rows.
                site1Row.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                site2Row.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                var propertyNames = new List<string> { "Orientation|enumLegOrientation", "Name" };

                // A true result from any of these calls marks the leg's rows for inclusion.
                if (CreateRowWithProperties(site1Leg, site2Leg, site1Row, site2Row, propertyNames.ToArray()))
                {
                    includeLine = true;
                }

                Leg_roundabout leg_roundabout_1;
                Leg_roundabout leg_roundabout_2;

                if (site1Leg != null)
                {
                    leg_roundabout_1 = site1Leg.LegRoundabout;
                }
                else
                {
                    leg_roundabout_1 = null;
                }

                if (site2Leg != null)
                {
                    leg_roundabout_2 = site2Leg.LegRoundabout;
                }
                else
                {
                    leg_roundabout_2 = null;
                }

                // App_half_width and Flare_length
                propertyNames = new List<string> { "App_half_width", "Flare_length" };

                // One-way exit legs pass null, so their roundabout approach geometry is not
                // compared.
                if (CreateRowWithProperties(site1Leg == null || site1Leg.IsOneWayExit ? null : leg_roundabout_1,
                                             site2Leg == null || site2Leg.IsOneWayExit ? null : leg_roundabout_2,
                                             site1Row, site2Row, propertyNames.ToArray()))
                {
                    includeLine = true;
                }

                // Capacity at zero flow is compared only when the user supplied it. Because the
                // null and one-way checks short-circuit first, leg_roundabout_1 and
                // leg_roundabout_2 are dereferenced only when a leg exists.
                if (CreateRowWithProperties(site1Leg == null || site1Leg.IsOneWayExit || !leg_roundabout_1.Capacity_at_zero_flow_user ? null : leg_roundabout_1,
                                             site2Leg == null || site2Leg.IsOneWayExit || !leg_roundabout_2.Capacity_at_zero_flow_user ? null : leg_roundabout_2,
                                             site1Row, site2Row, new string[] { "Capacity_at_zero_flow" }))
                {
                    includeLine = true;
                }

                if (CreateRowWithProperties(site1Leg == null || site1Leg.IsOneWayExit ? null : leg_roundabout_1,
                                             site2Leg == null || site2Leg.IsOneWayExit ? null : leg_roundabout_2,
                                             site1Row, site2Row, new string[] { "Grade_separated" }))
                {
                    includeLine = true;
                }

                // Add a gap after each leg, if data has been added.
                if (includeLine)
                {
                    // Setting this flag leaves the footer blank; if no leg adds rows, the footer
                    // reads "No Difference".
                    hasDifference = true;
                    rows.Rows.Add(site1Row);
                    rows.Rows.Add(site2Row);

                    // A line cell spanning every column separates one leg's pair of rows from the
                    // next.
                    TableRow breakRow = new TableRow();
                    breakRow.Cells.Add(createLineCell(tableColumns));
                    rows.Rows.Add(breakRow);
                }
            }
            (FindName("runRouFHWADataFooter") as Run).Text = hasDifference ? "" : "No Difference";

            // Padding is applied once, after all rows have been added.
            applyRowLeftRightPadding(rows);
        }
    }
}
