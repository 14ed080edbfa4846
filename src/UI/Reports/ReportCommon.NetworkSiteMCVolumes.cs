/*
 * Builds a WPF flow-document table of movement-class volumes for one site, taken either from an
 * output set or from the site's own volume data. It clears the table and prepares a header row of
 * class names and a totals row. It then adds one data row per leg, in the order set by the user's
 * report settings, and appends the totals row last so it sits at the bottom. Columns are created
 * while the header cells are added. Later cells pick their column by the row's current cell count,
 * so every row must add cells in the header's order.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Reports
    {
    static partial class ReportCommon
        {
        #region "Tables"

        /// <summary>
        /// A non-null outputSet selects output flows, using Flow when forDemandFlows is true and
        /// Flow_capconstr otherwise. A null outputSet selects the site's existing vehicle O-Ds,
        /// passed through the selected volume bin when there is one; forDemandFlows has no effect
        /// on that path.
        /// </summary>
        internal static void PopulateAllMCVolumesTable(Table table, NetworkSite nSite, Outputset outputSet, bool forDemandFlows = false)
            {
            // Only one of these lists gets filled, chosen by outputSet being null or not, and
            // every later branch tests the same condition, so the unfilled list is never read.
            List<Output_movement_vehicle_od> outputMovVehODs = null;
            List<Movement_vehicle_od> movVehODs = null;

            string text;

            var site = nSite.Site;

            table.RowGroups.Clear();
            table.Columns.Clear();

            var table_RowGroup = new TableRowGroup();
            table.RowGroups.Add(table_RowGroup);
            var rowH1 = new TableRow();
            table_RowGroup.Rows.Add(rowH1);
            // The totals row is built now but only added to the row group at the very end, which
            // places it below all leg rows.
            var rowH2 = new TableRow();

            // Column 0 holds row labels, column 1 the All MCs figure, and each included movement
            // class gets one further column.
            table.Columns.Add(new TableColumn() { Width = new GridLength(40) });
            rowH1.Cells.Add(createHeaderCell("", table, table.Columns[0]));
            rowH2.Cells.Add(createHeaderCell("Total", table, table.Columns[0]));

            table.Columns.Add(new TableColumn() { Width = new GridLength(40) });
            rowH1.Cells.Add(createHeaderCell("All MCs", table, table.Columns[1]));

            if (outputSet != null)
                outputMovVehODs = outputSet.Output_movement_vehicle_ods_exists.ToList();
            else movVehODs = site.SortedExistingMovVehODs.ToList();

            // The bin comes from the site's selected scenario unless the output set has a network;
            // then it comes from the network scenario's site scenario for this network site.
            var volumeBin = nSite == null || outputSet?.Network == null
                ? site.SelectedSiteScenario.SelectedVolumeBin
                : outputSet.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(nSite).SelectedVolumeBin;

            if (outputSet != null)
                {
                var existingOutputMVODMCs = outputMovVehODs.SelectMany(m => m.ExistingOutputMovVehODMCs);
                // F0 rounds to whole numbers, so a summed flow of 12.6 is shown as 13.
                text = existingOutputMVODMCs.Sum(m => forDemandFlows ? m.Flow : m.Flow_capconstr).ToString("F0");
                }
            else if (volumeBin != null)
                text = movVehODs.SelectMany(m => m.ExistingMovVehODMCs).Select(m => volumeBin.GetSiteVolumeMovVehODMC(m)).Sum(m => m.Volume).ToString("F0");
            else text = movVehODs.SelectMany(m => m.ExistingMovVehODMCs).Sum(m => m.Volume).ToString("F0");

            rowH2.Cells.Add(createValueCell(text, table, table.Columns[1]));

            foreach (var mc in site.IncludedMovementClasses)
            {
                table.Columns.Add(new TableColumn() { Width = new GridLength(40) });
                // After a column is added, the header's cell count equals the index of that new
                // column. For example, with two classes the first pass sees three columns and two
                // cells, so it uses column 2.
                rowH1.Cells.Add(createHeaderCell(string.Format("{0} ({1})", mc.Name_ForDisplay, mc.Display_id_ForDisplay), table, table.Columns[rowH1.Cells.Count]));
            }

            if (outputSet != null)
            {
                foreach (var mc in site.IncludedMovementClasses)
                {
                    var odmcs = outputMovVehODs.SelectMany(m => m.ExistingOutputMovVehODMCs).Where(m => m.MC_class == mc.MC_class);
                    var text1 = forDemandFlows ? odmcs.Sum(odmc => odmc.Flow) : odmcs.Sum(odmc => odmc.Flow_capconstr);
                    // Indexing by the cell count lines up with the header only because this loop
                    // walks IncludedMovementClasses in the same order as the header loop.
                    rowH2.Cells.Add(createValueCell(text1.ToString("F0"), table, table.Columns[rowH2.Cells.Count]));
                }
            }
            else
            {
                foreach (var mc in site.IncludedMovementClasses)
                {
                    var odmcs = movVehODs.SelectMany(m => m.ExistingMovVehODMCs).Where(m => m.MC_class == mc.MC_class);
                    var text1 = volumeBin != null
                        ? odmcs.Select(m => volumeBin.GetSiteVolumeMovVehODMC(m)).Sum(odmc => odmc.Volume)
                        : odmcs.Sum(odmc => odmc.Volume);
                    rowH2.Cells.Add(createValueCell(text1.ToString("F0"), table, table.Columns[rowH2.Cells.Count]));
                }
            }

            if (outputSet != null)
                {
                // One-way exit legs get no row. Each remaining leg's row counts only O-Ds whose
                // origin is that leg.
                foreach (var leg in site.SortedLegsByUserSettings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.IsOneWayExit == false))
                    {
                    var rowD = new TableRow();
                    table_RowGroup.Rows.Add(rowD);

                    rowD.Cells.Add(createHeaderCell(leg.OrientationShortName + ": " + leg.Name, table, table.Columns[0]));

                    // ALL MCs table cell

                    var outputODMCsWithLeg = outputMovVehODs.Where(m => m.Origin_leg == leg);  // Output by O-D

                    // The All MCs cell sums the O-D level totals rather than the per-class entries
                    // shown in the cells after it.
                    text = outputODMCsWithLeg.Sum(o_od => forDemandFlows ? o_od.Flow_total : o_od.Flow_total_capconstr).ToString("F0");
                    rowD.Cells.Add(createValueCell(text, table, table.Columns[1]));

                    // For each MC table cell

                    foreach (var mc in site.IncludedMovementClasses)
                        {
                        var outputODMCsWithLegMC = outputODMCsWithLeg.SelectMany(m => m.ExistingOutputMovVehODMCs).Where(m => m.MC_class == mc.MC_class);  // Output by Movement Class

                        // A leg with no entries for a class shows "-" rather than 0. The totals
                        // row shows 0 for the same case, because an empty Sum is zero.
                        if (outputODMCsWithLegMC.Any() == true)
                            {
                            var text1 =  !forDemandFlows ? outputODMCsWithLegMC.Sum(o_odmc => o_odmc.Flow_capconstr) : outputODMCsWithLegMC.Sum(o_odmc => o_odmc.Flow);
                            rowD.Cells.Add(createValueCell(text1.ToString("F0"), table, table.Columns[rowD.Cells.Count]));
                            }
                        else
                            {
                            rowD.Cells.Add(createValueCell("-", table, table.Columns[rowD.Cells.Count]));
                            }
                        }
                    }
                }
            else // volume database
            {
                foreach (var leg in site.SortedLegsByUserSettings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.IsOneWayExit == false))
                {
                    var rowD = new TableRow();
                    table_RowGroup.Rows.Add(rowD);

                    rowD.Cells.Add(createHeaderCell(leg.OrientationShortName + ": " + leg.Name, table, table.Columns[0]));
                    // The volume path matches legs through OriginLeg, while the output path uses
                    // Origin_leg. When a volume bin exists, each O-D and O-D class entry is
                    // swapped for its bin counterpart before summing.
                    var movVehODsWithLeg = movVehODs.Where(m => m.OriginLeg == leg);

                    // ALL MCs table cell

                    if (volumeBin != null)
                        text = movVehODsWithLeg.Select(m => volumeBin.GetSiteVolumeMovVehOD(m)).Sum(od => od.Total_volume).ToString("F0");
                    else text = movVehODsWithLeg.Sum(od => od.Total_volume).ToString("F0");
                    rowD.Cells.Add(createValueCell(text, table, table.Columns[1]));

                    // For each MC table cell

                    foreach (var mc in site.IncludedMovementClasses)
                    {
                        var odmcsWithMC = movVehODsWithLeg.SelectMany(m => m.ExistingMovVehODMCs).Where(m => m.MC_class == mc.MC_class);
                        if (odmcsWithMC.Any() == true)
                        {
                            var text1 = volumeBin != null
                                ? odmcsWithMC.Select(m => volumeBin.GetSiteVolumeMovVehODMC(m)).Sum(m => m.Volume)
                                : odmcsWithMC.Sum(m => m.Volume);
                            rowD.Cells.Add(createValueCell(text1.ToString("F0"), table, table.Columns[rowD.Cells.Count]));
                        }
                        else
                        {
                            rowD.Cells.Add(createValueCell("-", table, table.Columns[rowD.Cells.Count]));
                        }
                    }
                }
            }

            // Adding the totals row last keeps it after every leg row, even though its cells were
            // filled before the legs.
            table_RowGroup.Rows.Add(rowH2);
            }

        #endregion

        }
    }
