/*
 * Fills a flow-document table with volumes from the first volume bin of the site's selected
 * scenario, split by origin leg and movement class. One row group holds three kinds of row: a top
 * header row, one row per leg, and a totals row. The header has a row-heading column, an
 * all-classes column and one column per included class. The totals row is built first but added
 * last. Each volume is found by matching an existing OD matrix entry to the bin's OD by origin and
 * destination, then to its class entry by class. Unmatched entries add nothing.
 */
namespace AlroVex.SI.UI.Reports;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Collections.Generic;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using UserSettingsManager = AlroVex.SI.UI.Classes.UserSettingsManager;

internal static partial class ReportCommon
{
    internal static void PopulateAllMCVolumesFromVolumeBinTable(Table table, AlroVex.SI.Data.Site site)
    {
        // Clearing rows and columns first lets the method run again on the same table without
        // stacking duplicate headers or columns.
        table.RowGroups.Clear();
        table.Columns.Clear();

        // Header of table (depends on site configuration, which includes MCs)

        TableRowGroup rowGroup = new TableRowGroup();
        table.RowGroups.Add(rowGroup);

        TableRow headerRow1 = new TableRow();
        rowGroup.Rows.Add(headerRow1);
        // The totals row is filled during the header pass but added to the row group only at the
        // very end, so it shows below every leg row.
        TableRow headerRow2 = new TableRow();

        table.Columns.Add(new TableColumn { Width = new GridLength(40) }); // Row headings
        headerRow1.Cells.Add(createHeaderCell("", table, table.Columns[0]));
        headerRow2.Cells.Add(createHeaderCell("Total", table, table.Columns[0]));

        table.Columns.Add(new TableColumn { Width = new GridLength(40) }); // All MCs
        headerRow1.Cells.Add(createHeaderCell("All MCs", table, table.Columns[1]));

        string _text = "";
        double _total = 0.0;

        // Only the first of the scenario's volume bins is read; every total and leg value below
        // comes from this list.
        List<SiteVolumeMovVehOD> _odvolumes = site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.SortedExistingMovVehODs.ToList();

        // Matrix volumes
        foreach (Movement_vehicle_od movOD in site.SortedExistingMovVehODs)
        {
            foreach (Movement_vehicle_od_mc movODMC in movOD.ExistingMovVehODMCs)
            {
                // An OD with no matching bin OD is skipped and adds nothing to the total.
                SiteVolumeMovVehOD ovod = _odvolumes.FirstOrDefault(vb => vb.Origin == movOD.Origin && vb.Destination == movOD.Destination);
                if (ovod == null)
                    continue;

                var Q1_Q2_EachMC = from odmc in ovod.CurrentVersionVolumeMovVehODMCs
                                   where odmc.MCClass == movODMC.MC_class
                                   select odmc;

                SiteVolumeMovVehODMC volumeOfEachMC = Q1_Q2_EachMC.FirstOrDefault();
                // Summing over every class entry of every OD gives the grand total shown under All
                // MCs.
                _total += ((volumeOfEachMC != null) ? volumeOfEachMC.VolumeForSeparate : 0.0);
            }
        }
        _text = _total.ToString("F0");
        // Indexing by the cell count before adding keeps each cell under its own column: the count
        // is 1 here, so the value lands under All MCs.
        headerRow2.Cells.Add(createValueCell(_text, table, table.Columns[headerRow2.Cells.Count]));

        // Mcs
        foreach (Movement_class mc in site.IncludedMovementClasses)
        {
            table.Columns.Add(new TableColumn { Width = new GridLength(40) }); // MCs
            // headerRow1 holds one cell per existing column, so its count is the index of the
            // column just added; for the first class, three columns and two cells give index 2.
            headerRow1.Cells.Add(createHeaderCell(string.Format("{0} ({1})", mc.Name_ForDisplay, mc.Display_id_ForDisplay), table, table.Columns[headerRow1.Cells.Count]));

            _total = 0.0;

            // Matrix volumes
            foreach (Movement_vehicle_od movOD in site.SortedExistingMovVehODs)
            {
                // Same summing as the grand total, limited to class entries whose vehicle class
                // equals this class's position.
                foreach (Movement_vehicle_od_mc movODMC in movOD.ExistingMovVehODMCs.Where(_mc => _mc.Movement_vehicle_class == mc.Display_id_Position)) // Specified MC
                {
                    SiteVolumeMovVehOD ovod = _odvolumes.FirstOrDefault(vb => vb.Origin == movOD.Origin && vb.Destination == movOD.Destination);
                    if (ovod == null)
                        continue;

                    var Q1_Q2_EachMC = from odmc in ovod.CurrentVersionVolumeMovVehODMCs
                                       where odmc.MCClass == movODMC.MC_class
                                       select odmc;

                    SiteVolumeMovVehODMC volumeOfEachMC = Q1_Q2_EachMC.FirstOrDefault();
                    _total += ((volumeOfEachMC != null) ? volumeOfEachMC.VolumeForSeparate : 0.0);
                }
            }
            _text = _total.ToString("F0");
            headerRow2.Cells.Add(createValueCell(_text, table, table.Columns[headerRow2.Cells.Count]));
        }

        // Data
        foreach (Leg leg in site.SortedLegsByUserSettings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => !l.IsOneWayExit))
        {
            TableRow row = new TableRow();
            rowGroup.Rows.Add(row);

            row.Cells.Add(createHeaderCell(leg.OrientationShortName + ": " + leg.Name, table, table.Columns[0]));

            // Get all movement_vehicle_od where od.origlegId == leg.id  (ignore od.type)

            IEnumerable<Movement_vehicle_od> ods = site.SortedExistingMovVehODs.Where(od => od.Origin == leg.Orientation);

            // Get all SiteVolumeMovVehOD whose VolumeBinOD starts at this leg

            IEnumerable<SiteVolumeMovVehOD> odvolumes = _odvolumes.Where(vb =>
                {
                    return vb.Origin == leg.Orientation;
                });

            // Total 

            double _odTotal = odvolumes.Sum(od =>
                {
                    // The leg total sums each bin OD's Total_volume rather than the class values
                    // placed beside it.
                    return od.Total_volume;
                });

            row.Cells.Add(createValueCell(_odTotal.ToString("F0"), table, table.Columns[1]));

            // MCs

            foreach (Movement_class mc in site.IncludedMovementClasses)
            {
                // All the Movement_vehicle_od_mc of this leg's matrix cells for this MC
                IEnumerable<Movement_vehicle_od_mc> odmcs = ods.SelectMany(od => od.ExistingMovVehODMCs.Where(_mc => _mc.Movement_vehicle_class == mc.Display_id_Position));

                // The volumes of those Movement_vehicle_od_mc
                IEnumerable<SiteVolumeMovVehODMC> odmcvolumes = odvolumes.SelectMany(od => od.CurrentVersionVolumeMovVehODMCs.Where(odmc =>
                {
                    // A volume entry counts only if one of this leg's class entries retrieves that
                    // very object from the entry's own bin; odmcs is a lazy query and is evaluated
                    // again for each entry checked.
                    return odmcs.Any(m => m.RetrieveSiteVolumeMovVehODMCFromVolumeBin(odmc.VolumeMovVehOD.VolumeBin) == odmc);
                }));

                // A leg with no existing entries for this class gets a dash instead of a number.
                if (odmcs.Any() == false)
                {
                    row.Cells.Add(createValueCell("-", table, table.Columns[row.Cells.Count]));
                    continue;
                }

                double mcTotal = odmcvolumes.Sum(odmc =>
                {
                    return odmc.VolumeForSeparate;
                });

                row.Cells.Add(createValueCell(mcTotal.ToString("F0"), table, table.Columns[row.Cells.Count]));  // Values for this leg's ODs
            }

        }

        rowGroup.Rows.Add(headerRow2);
    }
}
