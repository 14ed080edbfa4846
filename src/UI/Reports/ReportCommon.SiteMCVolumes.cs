/*
 * Builds a WPF flow-document table of traffic per origin leg and movement class for a site. The
 * columns are a label column, an "All MCs" column and one column for each included movement class.
 * When an output set is given, every figure is an output flow. Otherwise every figure is an input
 * volume taken from the site's existing ODs. The header row is added first and the leg rows follow
 * it. The total row is filled alongside the header but added to the table last, so it ends up at
 * the bottom.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.TextFormatting;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.UI;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    static partial class ReportCommon
    {
        internal static void PopulateAllMCVolumesTable(Table table, Site site, Outputset outputSet)
        {
            string textToAdd;

            // Clearing both collections lets the same table be repopulated; without it, a repeated
            // call would append a second set of columns and rows.
            table.RowGroups.Clear();
            table.Columns.Clear();

            TableRowGroup tableRowGroup = new TableRowGroup();
            table.RowGroups.Add(tableRowGroup);

            TableRow tableRow = new TableRow();
            tableRowGroup.Rows.Add(tableRow);

            // The total row is not added to the row group here; it is appended after the leg rows
            // at the end of the method.
            TableRow totalRow = new TableRow();

            // Add blank cell at (0, 0).
            table.Columns.Add(new TableColumn { Width = new GridLength(40.0f) });
            tableRow.Cells.Add(createHeaderCell("", table, table.Columns[0]));

            // Add total cell at (0, 1).
            totalRow.Cells.Add(createHeaderCell("Total", table, table.Columns[0]));

            table.Columns.Add(new TableColumn { Width = new GridLength(40.0f) });
            tableRow.Cells.Add(createHeaderCell("All MCs", table, table.Columns[1]));

            // Populate the total of all movement classes.
            if (outputSet != null)
            {
                // Sums the Flow of every movement-class entry across all existing output ODs. "F0"
                // rounds to a whole number, so 12.6 is shown as "13".
                textToAdd = outputSet.Output_movement_vehicle_ods_exists.SelectMany(od => od.ExistingOutputMovVehODMCs).Sum(odmc => odmc.Flow).ToString("F0");
            }
            else
            {
                textToAdd = site.SortedExistingMovVehODs.SelectMany(od => od.ExistingMovVehODMCs).Sum(odmc => odmc.VolumeForSeparate).ToString("F0");
            }
            totalRow.Cells.Add(createValueCell(textToAdd, table, table.Columns[1]));

            foreach (var movementClass in site.IncludedMovementClasses)
            {
                table.Columns.Add(new TableColumn { Width = new GridLength(40.0f) });
                // Cells.Count is read before the new cell is added, so it equals the index of the
                // column just created. For example, with two cells already present the new cell
                // goes in column 2.
                tableRow.Cells.Add(createHeaderCell(string.Format("{0} ({1})", movementClass.Name_ForDisplay, movementClass.Display_id_ForDisplay), table, table.Columns[tableRow.Cells.Count]));
            }

            if (outputSet != null)
            {
                // Populate total flows per movement class.
                foreach (var movementClass in site.IncludedMovementClasses)
                {
                    textToAdd = outputSet.Output_movement_vehicle_ods_exists.SelectMany(od => od.ExistingOutputMovVehODMCs).Where(odmc => odmc.Movement_class == movementClass).Sum(odmc => odmc.Flow).ToString("F0");
                    // Uses the same count-as-index step as the header row, so each class total
                    // lines up under its header. A class with no entries sums to "0" here, whereas
                    // the leg rows show "-" for it.
                    totalRow.Cells.Add(createValueCell(textToAdd, table, table.Columns[totalRow.Cells.Count]));
                }
            }
            else
            {
                // Populate total volumes per movement class.
                foreach (var movementClass in site.IncludedMovementClasses)
                {
                    textToAdd = site.SortedExistingMovVehODs.SelectMany(od => od.ExistingMovVehODMCs).Where(odmc => odmc.Movement_class == movementClass).Sum(odmc => odmc.VolumeForSeparate).ToString("F0");
                    totalRow.Cells.Add(createValueCell(textToAdd, table, table.Columns[totalRow.Cells.Count]));
                }
            }

            // Legs follow the report order from the user settings, and one-way exit legs get no
            // row.
            foreach (Leg leg in
                from l in site.SortedLegsByUserSettings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                where !l.IsOneWayExit
                select l)
            {
                TableRow legRow = new TableRow();
                tableRowGroup.Rows.Add(legRow);

                legRow.Cells.Add(createHeaderCell(leg.OrientationShortName + ": " + leg.Name, table, table.Columns[0]));
                if (outputSet != null)
                {
                    // Populate flows (before OD changes).
                    IEnumerable<Output_movement_vehicle_od> o_ods = outputSet.Output_movement_vehicle_ods_exists.Where(od => od.From_Leg == leg);

                    // The leg's "All MCs" cell sums each OD's Flow_total rather than the per-class
                    // flows shown in the columns to its right.
                    legRow.Cells.Add(createValueCell(o_ods.Sum(o_od => o_od.Flow_total).ToString("F0"),
                        table, table.Columns[1]));
                    foreach (var movementClass in site.IncludedMovementClasses)
                    {
                        IEnumerable<Output_movement_vehicle_od_mc> o_odmcs = o_ods.SelectMany(od => od.ExistingOutputMovVehODMCs).Where(odmc => odmc.Movement_class == movementClass);

                        // Shows "-" when no entries exist for this class, which keeps it distinct
                        // from a real total of zero.
                        if (o_odmcs.Any())
                        {
                            legRow.Cells.Add(createValueCell(o_odmcs.Sum(o_odmc => o_odmc.Flow).ToString("F0"),
                                table, table.Columns[legRow.Cells.Count]));
                        }
                        else
                        {
                            legRow.Cells.Add(createValueCell("-", table, table.Columns[legRow.Cells.Count]));
                        }
                    }
                }
                else
                {
                    // Populate volumes.
                    IEnumerable<Movement_vehicle_od> ods = site.SortedExistingMovVehODs.Where(od => od.OriginLeg == leg);

                    // Input volumes use each OD's Total_volume for the leg total, but
                    // VolumeForSeparate for the per-class cells.
                    legRow.Cells.Add(createValueCell(ods.Sum(od => od.Total_volume).ToString("F0"),
                        table, table.Columns[1]));
                    foreach (var movementClass in site.IncludedMovementClasses)
                    {
                        IEnumerable<Movement_vehicle_od_mc> odmcs = ods.SelectMany(od => od.ExistingMovVehODMCs).Where(odmc => odmc.Movement_class == movementClass);

                        if (odmcs.Any())
                        {
                            textToAdd = odmcs.Sum(odmc => odmc.VolumeForSeparate).ToString("F0");
                            legRow.Cells.Add(createValueCell(textToAdd, table, table.Columns[legRow.Cells.Count]));
                        }
                        else
                        {
                            legRow.Cells.Add(createValueCell("-", table, table.Columns[legRow.Cells.Count]));
                        }
                    }
                }
            }

            // Added last so the totals sit below every leg row.
            tableRowGroup.Rows.Add(totalRow);
        }
    }
}
