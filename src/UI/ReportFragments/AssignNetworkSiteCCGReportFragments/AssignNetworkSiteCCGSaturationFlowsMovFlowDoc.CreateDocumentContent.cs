/*
 * Builds the saturation-flow table for a network of sites, with one block per site, legs and
 * movements inside it, and one row per green period. It clears the table row group, then walks
 * each site in sorted order and skips any site without an output set. For each site it adds
 * vehicle movement rows in one of two layouts chosen by the user's movement-class setting, then a
 * pedestrian section. Every footnote marker met along the way goes into one shared sorted
 * dictionary. At the end the footnote rows are rebuilt from that dictionary, unless the report
 * template or the standard report settings hide footnotes, in which case both footnote areas are
 * emptied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGSaturationFlowsMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Creates the document content.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Returning here happens before the row group is cleared, so any rows and footnotes
            // from an earlier build stay on screen unchanged.
            if (AssignScheme == null || AssignScheme.NetworkOutput == null) return;

            // Collects footnote markers from every site and leg. Its keys stay in string order, so
            // markers "10", "8" and "9" are kept in that order: character by character, "10" sorts
            // before "8".
            var footnotes = new SortedDictionary<string, string>();

            // Maps the saturation flow flag to its footnote marker and registers the footnote.
            string addSatnFlowFootnote(int flag)
            {
                // Flag 0 means no marker and nothing is registered. Flags 1, 2 and 3 map to "8",
                // "10" and "9", in that order. Any other value yields an empty marker, which is
                // still passed to addFootnote.
                if (flag == 0) return "";
                var footnote = flag == 1 ? "8" : flag == 2 ? "10" : flag == 3 ? "9" : "";
                addFootnote(footnotes, footnote);
                return footnote;
            }

            // Clearing first lets the method run again without appending a second copy of every
            // row.
            tablerowgroupVehMovSatFlow.Rows.Clear();

            foreach (var networksite in NetworkCCG.SortedNetworkSites)
            {
                var AssignSchemeData = AssignScheme.GetNetworkSiteOutputset(networksite);

                // A site with no output set gets no header row and no pedestrian section.
                if (AssignSchemeData == null) continue;

                var headerRow = new TableRow { };

                var siteNameCell = createSiteNameCell(networksite.Site);
                // Spanning every column makes the site name a full-width band, and it follows the
                // table if columns are added or removed.
                siteNameCell.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                siteNameCell.Padding = new Thickness(0, 3, 0, 3);
                headerRow.Cells.Add(siteNameCell);
                tablerowgroupVehMovSatFlow.Rows.Add(headerRow);

                // Setting 0 uses the layout that can merge movement classes, and 1 always lists
                // each class separately. Any other value adds no vehicle rows, but the site header
                // and pedestrian section are still built.
                if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                {
                    foreach (var outputleg in AssignSchemeData.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // Legs without approach lanes get neither a leg header nor movement rows.
                        if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                        var headerRow1 = new TableRow { };
                        headerRow1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        headerRow1.Cells.Add(new TableCell(new Paragraph(new Run(
                            string.Format("{0}: {1}",
                                TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()),
                                outputleg.Leg.Name))))
                        { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                        tablerowgroupVehMovSatFlow.Rows.Add(headerRow1);

                        int odCount = 1;
                        // odTotal counts every movement from this leg, whether or not it has
                        // calculated output. Together with odCount it tells which movement is
                        // last. For example, with 3 movements, the last rows of movements 1 and 2
                        // get divider cells and movement 3 does not.
                        int odTotal = AssignSchemeData.Output_movement_vehicle_ods.Where(m => m.MovVehOD.OriginLeg == outputleg.Leg).Count();

                        // The same origin-leg filter as odTotal is used here, so odCount reaches
                        // odTotal exactly on this leg's last movement.
                        foreach (Output_movement_vehicle_od odMovement in AssignSchemeData.Output_movement_vehicle_ods.Where(m => m.MovVehOD.OriginLeg == outputleg.Leg).OrderBy(i => i.LocalDestinationForSorting))
                        {
                            // Capacity data type 1 gives one row per movement class per green
                            // period. Any other type gives combined rows that sum or average
                            // across the classes and show a "#" marker in the class column.
                            if (odMovement.Capacity_data_type == 1)
                            {
                                foreach (var mc in odMovement.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                {
                                    // Green periods are numbered from 1. A class whose
                                    // Green_periods is 0 adds no rows.
                                    for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                    {
                                        var tableRow = new TableRow();

                                        // The id and name appear only on a class's first green
                                        // period. With several classes, each class's first row
                                        // repeats them.
                                        var idStr = greenPeriod == 1 ? odMovement.MovVehOD.Display_od_id.ToString() : "";
                                        var nameStr = greenPeriod == 1 ? odMovement.MovVehOD.ODMovName : "";
                                        // Every period number from 1 to Green_periods needs a
                                        // record here, because gp is read below without a null
                                        // check.
                                        var gp = mc.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault();
                                        // The marker is worked out before the divider branch, so
                                        // it is registered whichever cell style the row gets.
                                        var footnote = addSatnFlowFootnote(gp.Satn_flow_flag);

                                        // Only the last green period of a movement that is not the
                                        // leg's last movement uses divider cells. This draws a
                                        // line between movements but not after the final one in
                                        // the leg.
                                        if (greenPeriod == mc.Green_periods && odCount != odTotal)
                                        {
                                            tableRow.Cells.Add(createDividerCell(idStr, TextAlignment.Left, false));
                                            tableRow.Cells.Add(createDividerCell(nameStr, TextAlignment.Center, false));
                                            tableRow.Cells.Add(createDividerCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createDividerCell(mc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createDividerCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                            // Saturation flow is right-aligned and the marker sits
                                            // in its own left-aligned cell next to it, so the
                                            // marker reads as a superscript after the number.
                                            tableRow.Cells.Add(createDividerCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                            tableRow.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                            tableRow.Cells.Add(createDividerCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                            // The trailing empty cell keeps the row's cell count
                                            // equal to the table's column count.
                                            tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        }
                                        else
                                        {
                                            // The non-divider branch fills the same ten columns in
                                            // the same order, so both row styles line up.
                                            tableRow.Cells.Add(createValueCell(idStr, TextAlignment.Left, false));
                                            tableRow.Cells.Add(createValueCell(nameStr, TextAlignment.Center, false));
                                            tableRow.Cells.Add(createValueCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell(mc.Flow.ToString("F0"), false));
                                            tableRow.Cells.Add(createValueCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                            tableRow.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                            tableRow.Cells.Add(createValueCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        }

                                        tablerowgroupVehMovSatFlow.Rows.Add(tableRow);
                                    }
                                }
                            }
                            else
                            {
                                // The first existing class supplies the green period count and the
                                // saturation flow flag for the combined rows. If no class exists,
                                // the loop condition fails at once and the movement adds no rows,
                                // but odCount still advances.
                                var firstMc = odMovement.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).FirstOrDefault();

                                for (int greenPeriod = 1; firstMc != null && greenPeriod <= firstMc.Green_periods; greenPeriod++)
                                {
                                    var tableRow = new TableRow();

                                    // The classes summed and averaged come from the
                                    // current-version list, filtered by Calc_exists. This query is
                                    // evaluated again each time it is used below.
                                    var existingMcs = odMovement.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists);
                                    var gp = firstMc.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault();

                                    // The same divider rule applies as in the per-class layout,
                                    // with the period count taken from firstMc.
                                    if (greenPeriod == firstMc.Green_periods && odCount != odTotal)
                                    {
                                        // Only the first green period shows the id, name, "#"
                                        // marker, total flow and degree of saturation. Later
                                        // periods leave those five cells blank so they read as
                                        // continuation rows.
                                        if (greenPeriod == 1)
                                        {
                                            tableRow.Cells.Add(createDividerCell(odMovement.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                            tableRow.Cells.Add(createDividerCell(odMovement.MovVehOD.ODMovName, TextAlignment.Center, false));
                                            tableRow.Cells.Add(createValueAlMCWithDividerCell("#", TextAlignment.Left));
                                            // "#" is registered as a footnote key beside the
                                            // numeric markers from the flag mapping, so it is
                                            // sorted among them in the footnote list.
                                            addFootnote(footnotes, "#");
                                            tableRow.Cells.Add(createDividerCell(odMovement.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                            // The degree of saturation shown is that of the first
                                            // existing class, not a value combined across classes.
                                            tableRow.Cells.Add(createDividerCell(existingMcs.FirstOrDefault().Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        }
                                        else
                                        {
                                            tableRow.Cells.Add(createDividerCell("", TextAlignment.Left, false));
                                            tableRow.Cells.Add(createDividerCell("", TextAlignment.Center, false));
                                            tableRow.Cells.Add(createValueAlMCWithDividerCell("", TextAlignment.Left));
                                            tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        }

                                        // From this column on, both the first and later green
                                        // periods fill cells the same way.
                                        tableRow.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                        // The marker comes from firstMc's flag alone, even though
                                        // the saturation flow shown next is summed over all
                                        // existing classes.
                                        var footnote = addSatnFlowFootnote(gp.Satn_flow_flag);

                                        // Sums each existing class's saturation flow for this
                                        // green period. For example, classes at 1500 and 300 give
                                        // "1800". Each class needs a record for this period
                                        // number.
                                        tableRow.Cells.Add(createDividerCell(existingMcs.Sum(i => i.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault().Satn_flow).ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                        // Cycle average flow ratio over the existing movement classes
                                        tableRow.Cells.Add(createDividerCell(existingMcs.Average(i => i.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault().Flow_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        // An empty last cell keeps the combined row at the table's
                                        // column count.
                                        tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        // This non-divider branch copies the layout above, using
                                        // value cells instead of divider cells.
                                        if (greenPeriod == 1)
                                        {
                                            tableRow.Cells.Add(createValueCell(odMovement.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                            tableRow.Cells.Add(createValueCell(odMovement.MovVehOD.ODMovName, TextAlignment.Center, false));
                                            tableRow.Cells.Add(createValueAlMCCell("#", TextAlignment.Left));
                                            // The marker is registered again here, so a "#" row
                                            // without a divider still adds the footnote.
                                            addFootnote(footnotes, "#");
                                            tableRow.Cells.Add(createValueCell(odMovement.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell(existingMcs.FirstOrDefault().Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        }
                                        else
                                        {
                                            tableRow.Cells.Add(createValueCell("", TextAlignment.Left, false));
                                            tableRow.Cells.Add(createValueCell("", TextAlignment.Center, false));
                                            tableRow.Cells.Add(createValueAlMCCell("", TextAlignment.Left));
                                            tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                            tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        }

                                        tableRow.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                        // As in the divider branch, the marker is taken from
                                        // firstMc's green-period record.
                                        var footnote = addSatnFlowFootnote(gp.Satn_flow_flag);

                                        tableRow.Cells.Add(createValueCell(existingMcs.Sum(i => i.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault().Satn_flow).ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                        // Cycle average flow ratio over the existing movement classes
                                        tableRow.Cells.Add(createValueCell(existingMcs.Average(i => i.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault().Flow_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tablerowgroupVehMovSatFlow.Rows.Add(tableRow);
                                }
                            }

                            // odCount advances once per movement in both layouts, including
                            // movements that produced no rows, so it stays in step with odTotal.
                            odCount++;
                        }
                    }
                }
                else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                {
                    foreach (var outputleg in AssignSchemeData.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        if (outputleg.SortedOutputApproachLanes.Count() < 1) continue;

                        var headerRow1 = new TableRow { };
                        headerRow1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        headerRow1.Cells.Add(new TableCell(new Paragraph(new Run(
                            string.Format("{0}: {1}",
                                TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()),
                                outputleg.Leg.Name))))
                        { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                        tablerowgroupVehMovSatFlow.Rows.Add(headerRow1);

                        int movCount = 1;
                        // movTotal counts this leg's movements that have calculated output.
                        int movTotal = AssignSchemeData.Output_movement_vehicle_ods.Where(m => m.Calc_exists && m.MovVehOD.OriginLeg == outputleg.Leg).Count();

                        // The pre-sorted list of existing movements is used here, rather than
                        // ordering by destination as in the other layout.
                        foreach (Output_movement_vehicle_od odMovement in AssignSchemeData.SortedOutput_movement_vehicle_ods_exists.Where(m => m.MovVehOD.OriginLeg == outputleg.Leg))
                        {
                            // Each existing class of the movement gets its own block of
                            // green-period rows.
                            foreach (var mc in odMovement.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                            {
                                // As in the other layout, rows run from period 1 to the class's
                                // Green_periods, and a class with zero periods adds nothing.
                                for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                {
                                    var tableRow = new TableRow();

                                    var idStr = greenPeriod == 1 ? odMovement.MovVehOD.Display_od_id.ToString() : "";
                                    var nameStr = greenPeriod == 1 ? odMovement.MovVehOD.ODMovName : "";
                                    var gp = mc.Output_movement_vehicle_od_mc_gps.Where(p => p.Greenperiod == greenPeriod).FirstOrDefault();
                                    // The marker is registered before the branch, as in the
                                    // per-class rows above.
                                    var footnote = addSatnFlowFootnote(gp.Satn_flow_flag);

                                    // movCount is compared with movTotal to decide whether a
                                    // class's last green period gets divider cells.
                                    if (greenPeriod == mc.Green_periods && movCount != movTotal)
                                    {
                                        tableRow.Cells.Add(createDividerCell(idStr, TextAlignment.Left, false));
                                        tableRow.Cells.Add(createDividerCell(nameStr, TextAlignment.Center, false));
                                        tableRow.Cells.Add(createDividerCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(mc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        tableRow.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                        tableRow.Cells.Add(createDividerCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tableRow.Cells.Add(createValueCell(idStr, TextAlignment.Left, false));
                                        tableRow.Cells.Add(createValueCell(nameStr, TextAlignment.Center, false));
                                        tableRow.Cells.Add(createValueCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(mc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(gp.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        tableRow.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                        tableRow.Cells.Add(createValueCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tablerowgroupVehMovSatFlow.Rows.Add(tableRow);
                                }

                                // movCount moves on once per movement class, not once per
                                // movement.
                                movCount++;
                            }
                        }
                    }
                }

                // The pedestrian section, header included, appears only when the site has
                // current-version pedestrian movements.
                if (AssignSchemeData.CurrentVersionOutputMovementPeds.Any())
                {
                    var pedHeaderRow = new TableRow();
                    // FindResource throws when the key is missing, unlike TryFindResource used for
                    // the leg headers. The cast expects the resource to be a string.
                    var pedHeaderCell = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                    pedHeaderCell.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                    pedHeaderCell.Padding = new Thickness(0, 3, 0, 3);
                    pedHeaderRow.Cells.Add(pedHeaderCell);
                    tablerowgroupVehMovSatFlow.Rows.Add(pedHeaderRow);

                    // pedsCycle and pedsCount run across the whole site, not per leg, so only the
                    // site's very last pedestrian movement skips the divider. For example, legs
                    // with 2 and 1 movements give pedsCount 3, and dividers follow movements 1 and
                    // 2.
                    int pedsCycle = 1;
                    int pedsCount = AssignSchemeData.SortedOutputMovementPeds.Count();

                    // Legs are ordered by the same report settings as the vehicle legs, and only
                    // legs with signalised pedestrian movements get a header.
                    foreach (var leg in networksite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                    {
                        var headerRow3 = new TableRow { };
                        headerRow3.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        headerRow3.Cells.Add(new TableCell(new Paragraph(new Run(
                            string.Format("{0}: {1}",
                                TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
                                leg.Name))))
                        { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                        tablerowgroupVehMovSatFlow.Rows.Add(headerRow3);

                        // Pedestrian movements are matched to the current leg through MovementLeg.
                        // A movement whose leg fails the filter above is never shown.
                        foreach (var mov in AssignSchemeData.SortedOutputMovementPeds.Where(s => s.MovementLeg == leg))
                        {
                            for (int greenPeriod = 1; greenPeriod <= mov.Green_periods; greenPeriod++)
                            {
                                var tableRow = new TableRow();

                                // As with vehicles, a record must exist for each green period
                                // number, because gp is read without a null check.
                                var gp = mov.Output_movement_ped_gps.FirstOrDefault(p => p.Greenperiod == greenPeriod);

                                if (greenPeriod == mov.Green_periods && pedsCycle != pedsCount)
                                {
                                    // Only the first green period shows the pedestrian id, the
                                    // pedestrian class text, demand flow and degree of saturation.
                                    // The name column stays empty for pedestrians.
                                    if (greenPeriod == 1)
                                    {
                                        tableRow.Cells.Add(createDividerCell(mov.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(mov.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell(mov.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tableRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tableRow.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tableRow.Cells.Add(createDividerCell(gp.Satn_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    // The empty footnote cells keep pedestrian rows aligned with
                                    // the vehicle columns. Pedestrian rows never register a
                                    // saturation flow marker.
                                    tableRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                    tableRow.Cells.Add(createDividerCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tableRow.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                }
                                else
                                {
                                    if (greenPeriod == 1)
                                    {
                                        // These are the same five leading cells as the divider
                                        // branch, using value cells.
                                        tableRow.Cells.Add(createValueCell(mov.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(mov.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell(mov.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        tableRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tableRow.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tableRow.Cells.Add(createValueCell(gp.Satn_flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tableRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                    tableRow.Cells.Add(createValueCell(gp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tableRow.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                }

                                // Each pedestrian green period becomes its own row, in period
                                // order.
                                tablerowgroupVehMovSatFlow.Rows.Add(tableRow);
                            }

                            // The counter moves once per pedestrian movement, after all its
                            // green-period rows.
                            pedsCycle++;
                        }
                    }
                }
            }

            // Padding is applied once every site's rows have been added, so it reaches all of
            // them.
            applyRowLeftRightPadding(tablerowgroupVehMovSatFlow);

            // A report template fragment, when present, decides footnote visibility, and the
            // standard report settings are used only without one.
            if (UserRepTemplateReportFragment != null)
            {
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    // Both the special footnote paragraph and the footnote rows are cleared, so
                    // hidden footnotes leave no stale text from an earlier build. Returning skips
                    // footnote generation.
                    paragSpecialFootnote.Inlines.Clear();
                    tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                    return;
                }
            }
            else if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11403).FootnotesVisible)
            {
                // Without a template, visibility comes from the standard report settings, looked
                // up by report id and then fragment id. Both lookups must find an entry, since the
                // result is read without a null check.
                paragSpecialFootnote.Inlines.Clear();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                return;
            }

            // The special footnotes are generated, then the footnote rows are cleared before being
            // refilled from the markers collected above, so rebuilding does not duplicate them.
            generateSpecialFootnotes();
            tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
            PopulateFootnotes(tablerowgroupVehMovSatFlowFootNote, footnotes);
        }
    }
}
