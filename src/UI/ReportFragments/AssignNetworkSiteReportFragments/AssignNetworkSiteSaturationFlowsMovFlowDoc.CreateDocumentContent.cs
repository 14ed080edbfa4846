/*
 * Fills the body of a saturation-flow table with one row per green period for each calculated
 * vehicle movement, grouped under a header row per leg, and then adds signalised pedestrian
 * movements under their own header. The user setting MCForSignalTimingOutput picks the vehicle
 * layout. With 0, the layout depends on each origin-destination's capacity data type. With 1,
 * every movement class always gets its own rows. Saturation-flow flags and the combined-class
 * marker collect footnote keys in a shared sorted dictionary while rows are built. That dictionary
 * is rendered into the footnote row group at the end, unless footnotes are turned off.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteSaturationFlowsMovFlowDoc
    {
        /// <summary>
        /// Rebuilds every row of tablerowgroupVehMovSatFlow from SiteOutput and the user settings.
        /// It then repopulates or empties the footnote table and the special-footnote paragraph to
        /// match the footnote visibility setting.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Outputset os = SiteOutput;

            // Both checks come before any clearing, so with no output set or no assign scheme the
            // rows and footnotes from the previous build stay on screen unchanged.
            if (os is null) return;
            if (AssignScheme is null) return;

            // Keys are the footnote markers met while building rows. A SortedDictionary holds each
            // key once however often it is offered, and it keeps the keys in string order, so "10"
            // sorts before "8" and "9".
            SortedDictionary<string, string> footnotes = [];

            // The table is rebuilt from scratch on each call; without this clear, every refresh
            // would append a second copy of all rows.
            tablerowgroupVehMovSatFlow.Rows.Clear();

            // Layout 0 lets each origin-destination's capacity data type choose between per-class
            // rows and combined rows. Layout 1 is handled below, and any other value adds no
            // vehicle rows, leaving only the pedestrian section.
            if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
            {
                // Legs come in the order set by the three report options: leg order, starting leg
                // and pairing. The pedestrian section uses the same three options, so both
                // sections list legs alike.
                foreach (Output_leg outputleg in os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets neither a header row nor movement rows.
                    if (outputleg.SortedOutputApproachLanes.Count() >= 1)
                    {
                        // The leg header is a single cell spanning every column, with text such as
                        // "<orientation>: <leg name>". TryFindResource returns null for a missing
                        // key, which the interpolation turns into empty text rather than an
                        // exception.
                        TableRow legrow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        legrow.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{outputleg.Orientation}")}: {outputleg.Leg.Name}"))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                        tablerowgroupVehMovSatFlow.Rows.Add(legrow);

                        int loopcounter = 1;
                        // countvehmovs uses the same filter as the loop below. Because loopcounter
                        // advances once per origin-destination in this layout, it equals
                        // countvehmovs only for the leg's last movement.
                        int countvehmovs = os.Output_movement_vehicle_ods.Where(i => i.Calc_exists && i.MovVehOD.Origin_leg_UUID == outputleg.Leg_UUID).Count();

                        // Only calculated movements that start on this leg are listed, ordered by
                        // LocalDestinationForSorting.
                        foreach (Output_movement_vehicle_od od in os.Output_movement_vehicle_ods.Where(i => i.Calc_exists && i.MovVehOD.Origin_leg_UUID == outputleg.Leg_UUID).OrderBy(i => i.LocalDestinationForSorting))
                        {
                            // Capacity data type 1 gives each calculated movement class its own
                            // block of green-period rows. Every other value gives a single block
                            // for the whole origin-destination.
                            if (od.Capacity_data_type == 1)
                            {
                                // one row per movement class and green period
                                foreach (Output_movement_vehicle_od_mc mc in od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                                    for (int greenPeriod = 1; greenPeriod <= mc.Green_periods; greenPeriod++)
                                    {
                                        TableRow row = new TableRow();

                                        bool onlyFirstCellsOutput = false;
                                        // A divider row closes a movement's last green period,
                                        // except for the leg's last movement. With three movements
                                        // of two green periods each, rows 2 and 4 are dividers and
                                        // row 6 is not.
                                        bool dividerRow = greenPeriod == mc.Green_periods && loopcounter != countvehmovs;

                                        // Holds this green period's saturation flow, flag and flow
                                        // ratio for the movement class.
                                        Output_movement_vehicle_od_mc_gp outputGPODMode = mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod);

                                        // The id and name appear only on a block's first green
                                        // period, so later periods show blank leading cells under
                                        // them.
                                        string odid = greenPeriod == 1 ? od.MovVehOD.Display_od_id.ToString() : "";
                                        string odname = greenPeriod == 1 ? od.MovVehOD.ODMovName : "";

                                        // saturation flow flag for the green period
                                        string satnflowflag = "";
                                        // A zero flag leaves the flag cell empty and adds no
                                        // footnote.
                                        if (outputGPODMode.Satn_flow_flag != 0)
                                        {
                                            // Flag values 1, 2 and 3 become the footnote keys "8",
                                            // "10" and "9". The same string is shown in the flag
                                            // cell and registered in the footnote dictionary.
                                            satnflowflag = outputGPODMode.Satn_flow_flag switch { 1 => "8", 2 => "10", 3 => "9", _ => "" };
                                            addFootnote(footnotes, satnflowflag);
                                        }

                                        // Both branches emit the same ten columns in the same
                                        // order. They differ only in using the divider or the
                                        // plain cell helpers, so the column layout must be edited
                                        // in both places together.
                                        if (dividerRow)
                                        {
                                            row.Cells.Add(createDividerCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                            row.Cells.Add(createDividerCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                            row.Cells.Add(createDividerCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createDividerCell(mc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createDividerCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createDividerCell(outputGPODMode.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                            row.Cells.Add(createSuperscriptWithDividerCell(satnflowflag, TextAlignment.Left));
                                            row.Cells.Add(createDividerCell(outputGPODMode.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                        }
                                        else
                                        {
                                            row.Cells.Add(createValueCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                            row.Cells.Add(createValueCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                            row.Cells.Add(createValueCell(mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createValueCell(mc.Flow.ToString("F0"), onlyFirstCellsOutput));
                                            row.Cells.Add(createValueCell(mc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createValueCell(outputGPODMode.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                            row.Cells.Add(createSuperscriptCell(satnflowflag, TextAlignment.Left));
                                            row.Cells.Add(createValueCell(outputGPODMode.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                        }

                                        tablerowgroupVehMovSatFlow.Rows.Add(row);
                                    }
                            }
                            else
                            {
                                // one row per green period for the od pair, all movement classes combined
                                Output_movement_vehicle_od_mc outputODMode = od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).FirstOrDefault();

                                // The first calculated movement class sets how many green periods
                                // the combined block has and supplies the flag for each period.
                                // The totals further down are taken across all calculated classes.
                                for (int greenPeriod = 1; greenPeriod <= outputODMode.Green_periods; greenPeriod++)
                                {
                                    TableRow row = new TableRow();

                                    bool onlyFirstCellsOutput = false;
                                    // Same divider rule as the per-class branch. Here each
                                    // origin-destination forms one block.
                                    bool dividerRow = greenPeriod == outputODMode.Green_periods && loopcounter != countvehmovs;

                                    Output_movement_vehicle_od_mc_gp outputGPODMode = outputODMode.Output_movement_vehicle_od_mc_gps.Where(g => g.Greenperiod == greenPeriod).FirstOrDefault();

                                    string odid = greenPeriod == 1 ? od.MovVehOD.Display_od_id.ToString() : "";
                                    string odname = greenPeriod == 1 ? od.MovVehOD.ODMovName : "";
                                    // The "#" marker goes in the movement-class column on the
                                    // first row of a combined block, in place of a class id, and
                                    // is registered as a footnote key below.
                                    string mcflag = greenPeriod == 1 ? "#" : "";
                                    // The total flow and the degree of saturation appear once per
                                    // block, on its first row. The degree of saturation comes from
                                    // the first calculated class in
                                    // CurrentVersionOutputMovementVehicleODMCs.
                                    string flowtotal = greenPeriod == 1 ? od.Flow_total.ToString("F0") : "";
                                    string degreeofsaturation = greenPeriod == 1 ? od.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).FirstOrDefault().Practical_degree_of_saturation.ToString("F2") : "";

                                    // "#" is offered once per combined block; the dictionary keeps
                                    // a single entry for it.
                                    if (greenPeriod == 1)
                                    {
                                        addFootnote(footnotes, "#");
                                    }

                                    // saturation flow flag for the green period
                                    string satnflowflag = "";
                                    if (outputGPODMode.Satn_flow_flag != 0)
                                    {
                                        satnflowflag = outputGPODMode.Satn_flow_flag switch { 1 => "8", 2 => "10", 3 => "9", _ => "" };
                                        addFootnote(footnotes, satnflowflag);
                                    }

                                    // total saturation flow and average flow ratio for the green period
                                    float satnflowtotal = od.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).Sum(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow);
                                    // Averages the per-class flow ratios for the period rather
                                    // than summing them. For example, 0.300 and 0.150 give 0.225,
                                    // printed with three decimals.
                                    float flowratioaverage = od.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).Average(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio);

                                    if (dividerRow)
                                    {
                                        row.Cells.Add(createDividerCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                        row.Cells.Add(createDividerCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                        // The marker cell uses its own helper pair in place of the
                                        // superscript class-id cell used by per-class rows.
                                        row.Cells.Add(createValueAlMCWithDividerCell(mcflag, TextAlignment.Left));
                                        row.Cells.Add(createDividerCell(flowtotal, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(degreeofsaturation, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(satnflowtotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createSuperscriptWithDividerCell(satnflowflag, TextAlignment.Left));
                                        row.Cells.Add(createDividerCell(flowratioaverage.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        row.Cells.Add(createValueCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                        row.Cells.Add(createValueCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                        row.Cells.Add(createValueAlMCCell(mcflag, TextAlignment.Left));
                                        row.Cells.Add(createValueCell(flowtotal, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(degreeofsaturation, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(satnflowtotal.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createSuperscriptCell(satnflowflag, TextAlignment.Left));
                                        row.Cells.Add(createValueCell(flowratioaverage.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tablerowgroupVehMovSatFlow.Rows.Add(row);
                                }
                            }

                            // Advanced once per origin-destination, after all its rows, so the
                            // divider test for the next movement compares against the right count.
                            loopcounter++;
                        }
                    }
                }
            }
            else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
            {
                // start signal timing output here

                foreach (Output_leg outputleg in os.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Same leg filter and header row as layout 0, so both layouts group rows under
                    // identical leg headings.
                    if (outputleg.SortedOutputApproachLanes.Count() >= 1)
                    {
                        TableRow legrow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                        legrow.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{outputleg.Orientation}")}: {outputleg.Leg.Name}"))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                        tablerowgroupVehMovSatFlow.Rows.Add(legrow);

                        int loopcounter = 1;
                        // The count uses the same origin-leg and Calc_exists filter as layout 0,
                        // and it is compared with loopcounter in the divider test below.
                        int countvehmovs = os.Output_movement_vehicle_ods.Where(i => i.Calc_exists && i.MovVehOD.Origin_leg_UUID == outputleg.Leg_UUID).Count();

                        // Movements come from SortedOutput_movement_vehicle_ods_exists in that
                        // property's own order, not from a sort by local destination as in layout
                        // 0.
                        foreach (Output_movement_vehicle_od od in os.SortedOutput_movement_vehicle_ods_exists.Where(i => i.MovVehOD.Origin_leg_UUID == outputleg.Leg_UUID))
                        {
                            // Every calculated movement class gets its own rows here, whatever the
                            // capacity data type of its origin-destination.
                            foreach (Output_movement_vehicle_od_mc outputODMode in od.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                            {
                                for (int outputGreenPeriod = 1; outputGreenPeriod <= outputODMode.Green_periods; outputGreenPeriod++)
                                {
                                    TableRow row = new TableRow();

                                    bool onlyFirstCellsOutput = false;
                                    // In this layout loopcounter advances once per movement class,
                                    // not once per origin-destination, and is tested against
                                    // countvehmovs from above.
                                    bool dividerRow = outputGreenPeriod == outputODMode.Green_periods && loopcounter != countvehmovs;

                                    Output_movement_vehicle_od_mc_gp outputGPODMode = (outputODMode.Output_movement_vehicle_od_mc_gps.Where(g => g.Greenperiod == outputGreenPeriod)).FirstOrDefault();

                                    string odid = outputGreenPeriod == 1 ? od.MovVehOD.Display_od_id.ToString() : "";
                                    string odname = outputGreenPeriod == 1 ? od.MovVehOD.ODMovName : "";

                                    // saturation flow flag for the green period
                                    string satnflowflag = "";
                                    if (outputGPODMode.Satn_flow_flag != 0)
                                    {
                                        satnflowflag = outputGPODMode.Satn_flow_flag switch { 1 => "8", 2 => "10", 3 => "9", _ => "" };
                                        addFootnote(footnotes, satnflowflag);
                                    }

                                    if (dividerRow)
                                    {
                                        row.Cells.Add(createDividerCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                        row.Cells.Add(createDividerCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                        row.Cells.Add(createDividerCell(outputODMode.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(outputODMode.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(outputODMode.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(outputGreenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell(outputGPODMode.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        row.Cells.Add(createSuperscriptWithDividerCell(satnflowflag, TextAlignment.Left));
                                        row.Cells.Add(createDividerCell(outputGPODMode.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        row.Cells.Add(createValueCell(odid, TextAlignment.Left, onlyFirstCellsOutput));
                                        row.Cells.Add(createValueCell(odname, TextAlignment.Center, onlyFirstCellsOutput));
                                        row.Cells.Add(createValueCell(outputODMode.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(outputODMode.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(outputODMode.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(outputGreenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell(outputGPODMode.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        row.Cells.Add(createSuperscriptCell(satnflowflag, TextAlignment.Left));
                                        row.Cells.Add(createValueCell(outputGPODMode.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    tablerowgroupVehMovSatFlow.Rows.Add(row);
                                }

                                // The counter advances after each class's block of green-period
                                // rows.
                                loopcounter++;
                            }
                        }
                    }
                }
            }

            #region Signalised pedestrian movements
            // The pedestrian section is built in both vehicle layouts, and only when
            // current-version pedestrian movements exist.
            if (os.CurrentVersionOutputMovementPeds.Any())
            {
                TableRow pedheaderrow = new TableRow();
                // FindResource throws if the key is missing, unlike the TryFindResource calls used
                // for the leg headers.
                TableCell pedheadercell = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                // The header spans all columns of the table found by name, so it stretches across
                // the full width like the leg headers.
                pedheadercell.ColumnSpan = (FindName("tableVehMovSatFlow") as Table).Columns.Count;
                pedheadercell.Padding = new Thickness(0, 3, 0, 3);
                pedheaderrow.Cells.Add(pedheadercell);
                tablerowgroupVehMovSatFlow.Rows.Add(pedheaderrow);

                // Unlike the vehicle sections, this counter is not reset per leg. It runs across
                // every pedestrian movement in the section and is compared with the count of all
                // of SortedOutputMovementPeds.
                int loopcounter = 1;
                int countpedmovs = os.SortedOutputMovementPeds.Count();

                // Legs come from the site definition in the user's report order, not from the
                // output legs, and only legs with a signalised pedestrian movement get a header.
                foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.HasSignalisedPedMov))
                {
                    TableRow legrow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
                    legrow.Cells.Add(new TableCell(new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{leg.Orientation}")}: {leg.Name}"))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tableVehMovSatFlow.Columns.Count });
                    tablerowgroupVehMovSatFlow.Rows.Add(legrow);

                    // Only calculated pedestrian movements that belong to the current leg are
                    // listed.
                    foreach (Output_movement_ped outputped in os.SortedOutputMovementPeds.Where(p => p.Calc_exists && p.Leg_UUID == leg.Leg_UUID))
                    {
                        for (int outputGreenPeriod = 1; outputGreenPeriod <= outputped.Green_periods; outputGreenPeriod++)
                        {
                            TableRow row = new TableRow();

                            // For example, with four pedestrian movements in the section, the last
                            // green-period row of each of the first three becomes a divider and
                            // the fourth's does not.
                            bool dividerRow = outputGreenPeriod == outputped.Green_periods && loopcounter != countpedmovs;

                            Output_movement_ped_gp outputpedgp = outputped.Output_movement_ped_gps.FirstOrDefault(g => g.Greenperiod == outputGreenPeriod);

                            // Identifier, label, demand flow and degree of saturation appear only
                            // on the first green-period row of each pedestrian movement.
                            string pedid = outputGreenPeriod == 1 ? outputped.Movement_ped.Display_id : "";
                            string pedstr = outputGreenPeriod == 1 ? _valueShortPedStr : "";
                            string demandflow = outputGreenPeriod == 1 ? outputped.Demand_flow_total.ToString("F0") : "";
                            string degreeofsaturation = outputGreenPeriod == 1 ? outputped.Practical_degree_of_saturation.ToString("F2") : "";

                            if (dividerRow)
                            {
                                row.Cells.Add(createDividerCell(pedid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // The blank second cell and the label in the third keep pedestrian
                                // values under the same columns as the vehicle rows.
                                row.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(pedstr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(demandflow, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(degreeofsaturation, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(outputGreenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createDividerCell(outputpedgp.Satn_flow.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow rate
                                // Pedestrian periods carry no saturation-flow flag, so no footnote
                                // key is added here.
                                row.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left)); //  spacer for lane indicator
                                row.Cells.Add(createDividerCell(outputpedgp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript)); // Flow_ratio
                                row.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left)); //  spacer for lane indicator
                            }
                            else
                            {
                                row.Cells.Add(createValueCell(pedid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(pedstr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(demandflow, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(degreeofsaturation, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(outputGreenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(outputpedgp.Satn_flow.ToString("F0"), enumSITableCellSuperscript.Superscript)); // saturation flow rate
                                row.Cells.Add(createSuperscriptCell("", TextAlignment.Left)); //  spacer for lane indicator
                                row.Cells.Add(createValueCell(outputpedgp.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript)); // Flow_ratio
                                row.Cells.Add(createSuperscriptCell("", TextAlignment.Left)); // spacer for lane indicator
                            }

                            tablerowgroupVehMovSatFlow.Rows.Add(row);
                        }

                        loopcounter++;
                    }
                }
            }
            #endregion

            // Runs once after all rows exist, so the padding is applied to leg headers, vehicle
            // rows and pedestrian rows alike.
            applyRowLeftRightPadding(tablerowgroupVehMovSatFlow);

            // update footnotes for varying checks above

            bool footnotesVisible;
            // A user report template's setting, when present, takes precedence. Otherwise the
            // setting is read from the standard report settings by report and fragment id.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11403).FootnotesVisible;

            // The footnotes dictionary is filled even when footnotes are hidden; this flag only
            // decides whether it is rendered.
            if (footnotesVisible)
            {
                // Clearing before populating keeps a rebuild from appending a second set of
                // footnote rows.
                generateSpecialFootnotes();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupVehMovSatFlowFootNote, footnotes);
            }
            else
            {
                // Hidden footnotes empty both the special-footnote paragraph and the footnote
                // rows, so nothing from an earlier visible build remains.
                paragSpecialFootnote.Inlines.Clear();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
            }
        }
    }
}
