/*
 * Builds the approach and movement-class sections of a report comparing two sites, adding table
 * rows only where the sites differ. populateApproachTable pairs legs from _site1 and _site2 by
 * orientation and fills two rows per leg through CreateRowWithProperties. populateMCTable does the
 * same for movement class IDs 1 to 12. Both clear their row group first, set a footer run to "No
 * Difference" when no row was added, and end by padding the rows. TryGetResource turns a value
 * into display text through a resource key built from a format string. CheckOneWayDirection builds
 * one warning row when a leg is missing, or one-way, in only one site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

using static System.Windows.FontWeights;
using static System.Windows.Media.Brushes;
using static System.Windows.TextAlignment;

namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    private string TryGetResource(string name, object value, string format)
    {
        // Booleans return "Yes" or "No" before any resource lookup.
        if (value is bool) return (bool)value ? "Yes" : "No";
        // Enums become their numeric value, so the key uses a number, e.g. format
        // "enumLegOrientation" with a member whose value is 2 gives the key
        // "enumLegOrientation_2".
        if (value is Enum) value = (int)value;

        string s = format;
        object arg = value;
        // With a null value the key is the bare format string, and that string is also the
        // fallback argument.
        if (value != null) s += $"_{value}";
        else arg = s;
        string res = TryFindResource(s) as string;

        // When no non-empty string resource exists under the key, the value is formatted directly,
        // e.g. format "{0:0.0}" with 12.34 gives "12.3".
        return string.IsNullOrEmpty(res) ? string.Format(format, arg) : res;
    }

    private void populateApproachTable()
    {
        bool PrintedDiff = false;

        Run runApproachDistanceUnit = FindName("runApproachDistanceUnit") as Run;
        Run runExitDistanceUnit = FindName("runExitDistanceUnit") as Run;
        Run runExtraBunchingUnit = FindName("runExtraBunchingUnit") as Run;
        Run runExtraBunchingNetworkUnit = FindName("runExtraBunchingNetworkUnit") as Run;
        Run runApproachFooter = FindName("runApproachFooter") as Run;

        runApproachDistanceUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");
        runExitDistanceUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_exit_travel_distance_veh");
        runExtraBunchingUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_extra_bunching");
        runExtraBunchingNetworkUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_extra_bunching");

        // The separator cell spans every column of the table, so its width follows the table's
        // column count.
        int columnSpan = (FindName("tableIntApproachData") as System.Windows.Documents.Table).Columns.Count;
        TableRowGroup tableRowGroup = FindName("rowGroupApproach") as TableRowGroup;

        // Clearing first keeps repeated calls from duplicating rows.
        tableRowGroup.Rows.Clear();

        // Orientations 0 to 7 are matched against the int value of Leg.Orientation, and only the
        // first leg per orientation in each site is used.
        for (int orientation = 0; orientation < 8; orientation++)
        {
            bool legDiff = false;

            Leg leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
            Leg leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

            if (leg1 == null && leg2 == null) continue;

            // If only one site has this leg, a single row names the other site, which lacks it,
            // and no property comparison is done.
            if (leg1 == null || leg2 == null)
            {
                TableRow row = new TableRow();
                row.Cells.Add(createSiteCell(leg1 != null ? _site2.Name : _site1.Name, Left, System.Windows.FontWeights.Bold));
                row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{orientation}") as string, Center, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createHighLightedCell("This intersection leg does not exist", Left, Red, false));

                // The message cell spans 8 columns after the site and orientation cells.
                row.Cells[2].ColumnSpan = 8;
                tableRowGroup.Rows.Add(row);

                tableRowGroup.Rows.Add(new TableRow { Cells = { createLineCell(columnSpan) } });

                PrintedDiff = true;
                continue;
            }

            TableRow row1 = new TableRow(), row2 = new TableRow();

            row1.Cells.Add(createSiteCell(_site1.Name, Left, System.Windows.FontWeights.Bold));
            row2.Cells.Add(createSiteCell(_site2.Name, Left, System.Windows.FontWeights.Bold));

            var PropertyNames = new List<string>(new[] {
                "Orientation|enumLegOrientation",
                "Name",
                "LegGeometry|dialogtextIntersectionLegGeometry",
                "NumApproachLanes",
                "NumExitLanes",
            });

            // A true result from any comparison marks the leg as differing, so both rows are kept.
            if (CreateRowWithProperties(leg1, leg2, row1, row2, PropertyNames.ToArray()))
                legDiff = true;

            // A leg that is one-way exit is passed as null for approach-only properties.
            if (CreateRowWithProperties(leg1.IsOneWayExit ? null : leg1, leg2.IsOneWayExit ? null : leg2, row1, row2, "Approach_distance|{0:0.0}"))
                legDiff = true;

            if (CreateRowWithProperties(leg1.IsOneWayExit ? null : leg1, leg2.IsOneWayExit ? null : leg2, row1, row2, "Extra_bunching"))
                legDiff = true;

            // The network bunching value is compared only for a leg that is not one-way exit and
            // has Extra_bunching_nw_user set; otherwise null is passed for that side.
            if (CreateRowWithProperties(leg1.IsOneWayExit ? null : leg1.Extra_bunching_nw_user ? leg1 : null, leg2.IsOneWayExit ? null : leg2.Extra_bunching_nw_user ? leg2 : null, row1, row2,
                "Extra_bunching_nw")) legDiff = true;

            // The exit distance is compared only for a leg that is not one-way approach and has
            // Exit_distance_user set.
            if (CreateRowWithProperties(leg1.IsOneWayApproach ? null : leg1.Exit_distance_user ? leg1 : null, leg2.IsOneWayApproach ? null : leg2.Exit_distance_user ? leg2 : null, row1, row2,
                "Exit_distance|{0:0.0}")) legDiff = true;

            PropertyNames = new List<string>(new[] { "Approach_control|dialogtextIntersectionApproachCtrl" });

            if (CreateRowWithProperties(leg1, leg2, row1, row2, PropertyNames.ToArray()))
                legDiff = true;

            // The area type factor is compared only for a leg whose site uses signals.
            if (CreateRowWithProperties(leg1.Site.IsSignals ? leg1 : null, leg2.Site.IsSignals ? leg2 : null, row1, row2, new string[] { "Area_type_factor" }))
                legDiff = true;

            // Both rows are filled by every comparison, but they are added only when at least one
            // comparison reported a difference.
            if (legDiff)
            {
                PrintedDiff = true;

                tableRowGroup.Rows.Add(row1);
                tableRowGroup.Rows.Add(row2);

                tableRowGroup.Rows.Add(new TableRow { Cells = { createLineCell(columnSpan) } });
            }
        }

        runApproachFooter.Text = PrintedDiff ? "" : "No Difference";

        applyRowLeftRightPadding(tableRowGroup);
    }

    private void populateMCTable()
    {
        bool PrintedDiff = false;

        TableRowGroup tableRowGroup = FindName("rowGroupMC") as TableRowGroup;

        tableRowGroup.Rows.Clear();

        for (int i = 1; i <= 12; i++)
        {
            // In underlying-model mode, site 1 is searched in its included movement classes while
            // site 2 is still searched in its sorted list.
            Movement_class f1 = _compareUnderlyingModel
                ? _site1.IncludedMovementClasses.FirstOrDefault(mc => mc.ID == i)
                : _site1.SortedMovementClasses.FirstOrDefault(mc => mc.ID == i);
            Movement_class f2 = _site2.SortedMovementClasses.FirstOrDefault(mc => mc.ID == i);

            if (f1 == null && f2 == null) continue;

            // In that mode an ID missing from site 1 is skipped even when site 2 has it.
            if (_compareUnderlyingModel && f1 == null) continue;

            var PropertyNames = new List<string>(new[] { "Is_included", "Name_ForDisplay", "Display_id_ForDisplay", "Applicable_AFE_model|model_designation" });

            TableRow row1 = new TableRow(), row2 = new TableRow();
            row1.Cells.Add(createSiteCell(_site1.Name, Left, System.Windows.FontWeights.Bold));
            row2.Cells.Add(createSiteCell(_site2.Name, Left, System.Windows.FontWeights.Bold));

            // Rows without a difference are dropped; unlike the approach table, no separator line
            // follows each pair.
            if (!CreateRowWithProperties(f1, f2, row1, row2, PropertyNames.ToArray())) continue;

            PrintedDiff = true;

            tableRowGroup.Rows.Add(row1);
            tableRowGroup.Rows.Add(row2);
        }

        Run runMCFooter = FindName("runMCFooter") as Run;
        runMCFooter.Text = PrintedDiff ? "" : "No Difference";
        applyRowLeftRightPadding(tableRowGroup);
    }

    /// <summary>
    /// Returns null when neither site has a leg at this orientation, or when both have it with the
    /// same one-way flag for the checked direction.
    /// </summary>
    private TableRow CheckOneWayDirection(int orientation, bool checkExit)
    {
        Leg leg1 = null, leg2 = null;
        TableRow row = new TableRow();
        string site;

        leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
        leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

        if ((leg1 == null) && (leg2 == null))
            return null;

        if (leg1 == null || leg2 == null || (checkExit ? leg1.IsOneWayExit != leg2.IsOneWayExit : leg1.IsOneWayApproach != leg2.IsOneWayApproach))
        {
            // The row names site 1 when its leg is missing or, with both legs present, when its
            // leg is the one-way one; otherwise it names site 2. For example, with checkExit true,
            // leg1.IsOneWayExit true and leg2.IsOneWayExit false, site 1 is named.
            site = (leg1 == null || (leg2 != null && (checkExit ? leg1.IsOneWayExit : leg1.IsOneWayApproach))) ? _site1.Name : _site2.Name;
            row.Cells.Add(createSiteCell(site, Left, System.Windows.FontWeights.Bold));

            string message = $"This intersection leg does not exist";
            if ((leg1 != null) && (leg2 != null)) message = $"This intersection leg is one-way {(checkExit ? "exit" : "approach")}";
            row.Cells.Add(createHighLightedCell(message, Left, Red, false));
            // The message cell spans 3 columns.
            row.Cells[1].ColumnSpan = 3;
            return row;
        }

        return null;
    }
}
