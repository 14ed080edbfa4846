/*
 * Builds the volume-factor table of the input report. Each included movement class gets a heading
 * row. Under it, each leg with possible movements gets a leg heading row, followed by one row per
 * matching movement-class entry showing the destination, peak flow factor, flow scale, growth rate
 * and occupancy. Values come from the site's movement data when no volume bin is set, and from the
 * matching volume-bin leg, movement and class otherwise. Column unit labels are written first, and
 * row padding is applied last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        #region Populating the Volume and Variant tabs
        #region Populating the volume and growth factor input data tables for all volume bins
        /// <summary>
        /// Fills up a flow document based on an input site
        /// </summary>
        private void populateVolumeFactorsTable()
        {
            (FindName("runPeakFlowFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_factor");
            (FindName("runFlowScaleUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flow_scale");
            (FindName("runGrowthRateUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_growth_rate") + "/year";
            (FindName("runVehOccupancyUnit") as Run).Text = "pers/veh" + Site.GetNumericDataItemsUnitsString("numericdataitem_vehicle_occupancy");

            var rowGroup = FindName("rowGroupVolumeFactors") as TableRowGroup;
            // Clearing first makes a repeated call rebuild the table instead of appending a second
            // copy of every row.
            rowGroup.Rows.Clear();
            // Heading cells span this many columns so that they stretch across the full table
            // width.
            int legColNum = (FindName("tableVolumeFactors") as Table).Columns.Count;

            foreach (var mc in Site.IncludedMovementClasses)
            {
                var row = new TableRow();
                var cell = new TableCell(createMovementClassLongNameTable(mc));
                cell.ColumnSpan = legColNum;
                cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                row.Cells.Add(cell);
                rowGroup.Rows.Add(row);

                // A volume bin's own flag overrides the site flag. When the flag is true, the peak
                // flow factor column shows N/A in both the site and bin branches.
                bool isVolUnitTimeEqualPFP = SiteVolumeBin != null ? SiteVolumeBin.IsVolUnitTimeEqualPFP : Site.IsVolUnitTimeEqualPFP;

                foreach (var leg in Site.SortedLegs)
                {
                    // Null when no bin is set or when the bin has no leg with this orientation.
                    // Every later bin lookup then yields null as well.
                    SiteVolumeLeg vleg = (SiteVolumeBin?.SortedVolumeLegs.FirstOrDefault(lg => lg.Orientation == leg.Orientation));
                    IEnumerable<Movement_vehicle_od> movs = Site.SortedPossibleMovement_vehicle_ods.Where(mov => mov.OriginLeg == leg);

                    // The Where result is never null, so a leg is skipped only when no possible
                    // movement starts from it.
                    if (movs != null && movs.Count() > 0)
                    {
                        // The leg heading row is added before it is known whether any movement has
                        // entries for this class. This flag decides at the end whether that row
                        // stays.
                        bool rowsAdded = false;

                        var legRow = new TableRow();
                        cell = new TableCell(createLegFromOrientNameTable(leg));
                        cell.ColumnSpan = legColNum;
                        cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        legRow.Cells.Add(cell);
                        rowGroup.Rows.Add(legRow);

                        foreach (var mov in movs)
                        {
                            // Matched by destination among the visible bin movements only, so a
                            // hidden destination leaves this null.
                            SiteVolumeMovVehOD svmov = vleg?.SortedVisibleVolVehODs.FirstOrDefault(v => v.Destination == mov.Destination);

                            IEnumerable<Movement_vehicle_od_mc> movMCs = mov.CurrentVersionMovementVehicleODMCs
                                .Where(m => m.Movement_class.ID == mc.ID)
                                .OrderBy(o => o.Movement_vehicle_od.Destination);

                            // Movements with no entry for the current class add no rows and leave
                            // the flag unchanged.
                            if (movMCs == null || movMCs.Count() <= 0)
                            {
                                continue;
                            }

                            rowsAdded = true;

                            foreach (var movMC in movMCs)
                            {
                                // Null whenever no bin movement matched or the bin movement has no
                                // entry for this class.
                                SiteVolumeMovVehODMC svmovMC = svmov?.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(v => v.MCClass == movMC.MC_class);

                                row = new TableRow();
                                // The destination label is looked up as a resource whose key is
                                // the enum name appended to a fixed prefix.
                                row.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + movMC.Movement_vehicle_od.Destination.ToString()) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                // There are three cases: site values when no bin is set, bin
                                // values when a bin entry matched, and N/A otherwise.
                                if (SiteVolumeBin == null)
                                {
                                    if (isVolUnitTimeEqualPFP)
                                    {
                                        row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        row.Cells.Add(createNumericValueCell(movMC.Peak_flow_factor, "numericdataitem_peak_flow_factor"));
                                    }
                                    row.Cells.Add(createNumericValueCell(movMC.Flow_scale, "numericdataitem_flow_scale"));
                                    row.Cells.Add(createNumericValueCell(movMC.Growth_rate, "numericdataitem_growth_rate"));
                                    row.Cells.Add(createNumericValueCell(movMC.Occupancy, "numericdataitem_vehicle_occupancy"));
                                }
                                else if (svmovMC != null)
                                {
                                    if (isVolUnitTimeEqualPFP)
                                    {
                                        row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        row.Cells.Add(createNumericValueCell(svmovMC.PeakFlowFactor, "numericdataitem_peak_flow_factor"));
                                    }
                                    row.Cells.Add(createNumericValueCell(svmovMC.FlowScale, "numericdataitem_flow_scale"));
                                    row.Cells.Add(createNumericValueCell(svmovMC.GrowthRate, "numericdataitem_growth_rate"));
                                    row.Cells.Add(createNumericValueCell(svmovMC.Occupancy, "numericdataitem_vehicle_occupancy"));
                                }
                                else
                                {
                                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                    row.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                                }

                                rowGroup.Rows.Add(row);
                            }
                        }

                        if (!rowsAdded)
                        {
                            // Drops the leg heading when none of its movements had entries for
                            // this class, so empty legs do not appear.
                            rowGroup.Rows.Remove(legRow);
                        }
                    }
                }
            }

            // Padding is applied once, after every row has been added to the group.
            applyRowLeftRightPadding(rowGroup);
        }
        #endregion
        #endregion
    }
}
