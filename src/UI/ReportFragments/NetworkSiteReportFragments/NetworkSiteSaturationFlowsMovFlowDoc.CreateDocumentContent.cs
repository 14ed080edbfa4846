/*
 * Fills the saturation-flow table of a site's signal timing output with a heading row per approach
 * leg, the data rows under each heading, an optional pedestrian section and a footnote area. A
 * user option picks the vehicle layout. Value 0 groups rows by origin-destination movement and,
 * depending on each movement's capacity data type, either lists every movement class per green
 * period or merges all classes into one row per green period. Value 1 always lists each movement
 * class per green period, and any other value adds no vehicle rows. Footnote markers collected
 * while rows are built go into one sorted dictionary that is handed to PopulateFootnotes at the
 * end, so the table must be built before the footnotes. Every data row holds ten cells, and
 * divider cells replace value cells on the last green period of a block when its counter has not
 * yet reached its limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSaturationFlowsMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Populate the flow document with the relevant data.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without an output set the method returns before anything is cleared, so the table
            // and the footnote area keep whatever they held before.
            Outputset outputs = NetworkSite.SiteOutputset;
            if (outputs == null)
                return;

            // Keys are footnote markers and sort as text, so "10" comes before "8" and "9"; the
            // dictionary is shared by every row built below and read once at the end.
            var footnotes = new SortedDictionary<string, string>();

            // Rows are cleared before rebuilding so that a second call replaces the table instead
            // of appending to it.
            tablerowgroupVehMovSatFlow.Rows.Clear();

            // Value 0 is the layout where each movement's capacity data type decides between
            // per-class rows and merged rows.
            if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
            {
                #region Vehicle movements
                // Legs come in the report order chosen in the interface options, and legs without
                // any output approach lanes get neither a heading nor rows.
                foreach (var outputleg in outputs.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports).
                    Where(outputleg => outputleg.SortedOutputApproachLanes.Count() >= 1))
                {
                    // Leg Name

                    var tr = new TableRow();
                    // TryFindResource returns null when the key is missing, and the cast then
                    // leaves the heading row without a background instead of failing.
                    tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    // The orientation label comes from a resource key built from the orientation;
                    // a missing resource interpolates as an empty string, leaving only ": " and
                    // the leg name.
                    var tc = new TableCell(new Paragraph(new Run(
                        $"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}")));
                    tc.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    // Spanning every column lets the heading fill the whole table width whatever
                    // the column count is.
                    tc.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                    tr.Cells.Add(tc);
                    tablerowgroupVehMovSatFlow.Rows.Add(tr);

                    // Get all movements and modes for this leg 
                    int odNumber = 1;
                    // Despite its name this is the number of vehicle movements starting at this
                    // leg, the same set the loop below walks. It is compared with odNumber so the
                    // last movement of the leg gets no divider; with three movements, dividers
                    // follow the first and second only.
                    int maximumGreenPeriodNumber = outputs.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation).Count();
                    foreach (var odmc in outputs.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation).
                        OrderBy(i => i.LocalDestinationForSorting))
                    {
                        // Capacity data type 1 gives one row per movement class and green period;
                        // any other value merges all classes into one row per green period.
                        if (odmc.Capacity_data_type == 1)
                        {
                            // One row per movement class and green period
                            foreach (var moveVehODMcI in odmc.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists == true))
                            {
                                // Green periods are numbered from 1, so a class with zero green
                                // periods adds no rows.
                                for (int greenPeriod = 1; greenPeriod <= moveVehODMcI.Green_periods; greenPeriod++)
                                {
                                    TableRow tr2 = new TableRow();
                                    bool firstRow = greenPeriod == 1;
                                    // The divider marks the last green period of each class, but
                                    // only while odNumber is below the leg's movement count, so
                                    // the final movement's rows stay undivided.
                                    bool dividerRow = greenPeriod == moveVehODMcI.Green_periods && odNumber != maximumGreenPeriodNumber;

                                    // Each period from 1 to Green_periods needs a matching entry,
                                    // because the result is used below without a null check.
                                    var gpModeInd = moveVehODMcI.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod);
                                    // The marker is registered in the shared dictionary before the
                                    // cells are built, and it is an empty string when no footnote
                                    // applies.
                                    string footnote = addSatnFlowFootnote(footnotes, gpModeInd);

                                    if (dividerRow)
                                    {
                                        // The movement id and name appear only on each class's
                                        // first green period, so later periods of the same class
                                        // leave those cells blank.
                                        tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));

                                        // OD Movement Name
                                        tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));

                                        // MC
                                        tr2.Cells.Add(createDividerCell(moveVehODMcI.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                        // Flow
                                        tr2.Cells.Add(createDividerCell(moveVehODMcI.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));

                                        // DS PD
                                        tr2.Cells.Add(createDividerCell(moveVehODMcI.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));

                                        // Green Period 
                                        tr2.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                        // Sat'n Flow
                                        tr2.Cells.Add(createDividerCell(gpModeInd.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        // The footnote marker sits in its own superscript cell
                                        // right after the saturation flow so that it reads as a
                                        // reference to that value.
                                        tr2.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                        tr2.Cells.Add(createDividerCell(gpModeInd.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        // The tenth, empty cell keeps the row's cell count equal
                                        // to the table's columns.
                                        tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        // Value cells mirror the divider branch column for column,
                                        // so a change to one branch needs the same change in the
                                        // other.
                                        tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));

                                        // OD Movement Name
                                        tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));

                                        // MC
                                        tr2.Cells.Add(createValueCell(moveVehODMcI.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                        // Flow
                                        tr2.Cells.Add(createValueCell(moveVehODMcI.Flow.ToString("F0"), false));

                                        // DS PD
                                        tr2.Cells.Add(createValueCell(moveVehODMcI.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));

                                        // Green Period 
                                        tr2.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                        // Sat'n Flow
                                        tr2.Cells.Add(createValueCell(gpModeInd.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        tr2.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                        tr2.Cells.Add(createValueCell(gpModeInd.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    // Each row is added as soon as it is complete, keeping the
                                    // order movement, class, green period.
                                    tablerowgroupVehMovSatFlow.Rows.Add(tr2);
                                }
                            }
                        }
                        else
                        {
                            // One row per green period for all movement classes together
                            var firstODMC = odmc.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists == true).FirstOrDefault();
                            // This set comes from the current-version collection, not the sorted
                            // one, and supplies the per-class values that are summed and averaged
                            // below.
                            var existingODMCs = odmc.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists == true);

                            // The null check in the condition means a movement with no existing
                            // class adds no rows; firstODMC alone decides how many green periods
                            // are shown.
                            for (int greenPeriod = 1; firstODMC != null && greenPeriod <= firstODMC.Green_periods; greenPeriod++)
                            {
                                TableRow tr2 = new TableRow();
                                bool firstRow = greenPeriod == 1;
                                bool dividerRow = greenPeriod == firstODMC.Green_periods && odNumber != maximumGreenPeriodNumber;

                                // Flow (all MC's)
                                string flow = "";
                                string degreeOfSaturation = "";
                                // Total flow and degree of saturation are shown once per movement,
                                // on its first green period, and stay blank on later periods.
                                if (firstRow)
                                {
                                    // The "#" marker placed in the movement class column points to
                                    // this footnote.
                                    addFootnote(footnotes, "#");
                                    flow = odmc.Flow_total.ToString("F0");
                                    // The degree of saturation is the first existing class's
                                    // value, not a combination over classes.
                                    degreeOfSaturation = existingODMCs.FirstOrDefault().Practical_degree_of_saturation.ToString("F2");
                                }

                                // The saturation-flow footnote for the merged row is decided by
                                // the first class's green period entry only.
                                var gpModeInd = firstODMC.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod);
                                string footnote = addSatnFlowFootnote(footnotes, gpModeInd);

                                // Saturation flow is summed over classes while the flow ratio is
                                // averaged. For example, classes at 1800 and 200 with ratios 0.40
                                // and 0.30 show 2000 and 0.350. Every existing class must have an
                                // entry for this green period.
                                float satnFlow = existingODMCs.Sum(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod).Satn_flow);
                                float flowRatio = existingODMCs.Average(i => i.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod).Flow_ratio);

                                if (dividerRow)
                                {
                                    tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                    tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                    // The movement class column shows "#" instead of a class id,
                                    // once per movement.
                                    tr2.Cells.Add(createValueAlMCWithDividerCell(firstRow ? "#" : "", TextAlignment.Left));
                                    tr2.Cells.Add(createDividerCell(flow, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createDividerCell(degreeOfSaturation, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createDividerCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                    tr2.Cells.Add(createDividerCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));
                                    tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));
                                    tr2.Cells.Add(createValueAlMCCell(firstRow ? "#" : "", TextAlignment.Left));
                                    tr2.Cells.Add(createValueCell(flow, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell(degreeOfSaturation, enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                    tr2.Cells.Add(createValueCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // Merged rows join the same row group as the per-class rows, so
                                // both layouts can appear under one leg.
                                tablerowgroupVehMovSatFlow.Rows.Add(tr2);
                            }
                        }

                        // The counter advances once per movement, including movements that
                        // produced no rows, so it stays in step with the count taken above.
                        odNumber++;
                    }
                }
                #endregion
            }
            else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
            {
                #region Vehicle movements
                foreach (var outputleg in outputs.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports).
                    Where(outputleg => outputleg.SortedOutputApproachLanes.Count() >= 1))
                {
                    // Leg Name

                    var tr = new TableRow();
                    tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    var tc = new TableCell(new Paragraph(new Run(
                        $"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}")));
                    tc.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    tc.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                    tr.Cells.Add(tc);
                    tablerowgroupVehMovSatFlow.Rows.Add(tr);

                    // Get all movements and modes for this leg 
                    int odmcNumber = 1;
                    // The limit counts all vehicle movements from this leg in the unsorted
                    // collection, while the loop below walks the sorted collection of existing
                    // movements.
                    int maximumGreenPeriodNumber = outputs.Output_movement_vehicle_ods.Where(od => od.Origin == outputleg.Orientation).Count();
                    foreach (var odmc in outputs.SortedOutput_movement_vehicle_ods_exists.Where(od => od.Origin == outputleg.Orientation))
                    {
                        foreach (var moveVehODMcI in odmc.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists == true))
                        {
                            for (int greenPeriod = 1; greenPeriod <= moveVehODMcI.Green_periods; greenPeriod++)
                            {
                                TableRow tr2 = new TableRow();
                                bool firstRow = greenPeriod == 1;
                                // odmcNumber advances once per movement class and is compared with
                                // the number of movements starting at this leg.
                                bool dividerRow = greenPeriod == moveVehODMcI.Green_periods && odmcNumber != maximumGreenPeriodNumber;

                                // Each green period from 1 to Green_periods needs an entry here,
                                // since gpModeInd is read without a null check.
                                var gpModeInd = moveVehODMcI.Output_movement_vehicle_od_mc_gps.Where(gp => gp.Greenperiod == greenPeriod).FirstOrDefault();
                                string footnote = addSatnFlowFootnote(footnotes, gpModeInd);

                                if (dividerRow)
                                {
                                    // As in the other layout, id and name fill only the first
                                    // green period of each class.
                                    tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));

                                    // OD Movement Name
                                    tr2.Cells.Add(createDividerCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));

                                    // MC
                                    tr2.Cells.Add(createDividerCell(moveVehODMcI.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                    // Flow
                                    tr2.Cells.Add(createDividerCell(moveVehODMcI.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));

                                    // DS PD
                                    tr2.Cells.Add(createDividerCell(moveVehODMcI.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));

                                    // Green Period 
                                    tr2.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                    // Sat'n Flow
                                    tr2.Cells.Add(createDividerCell(gpModeInd.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                    tr2.Cells.Add(createSuperscriptWithDividerCell(footnote, TextAlignment.Left));
                                    tr2.Cells.Add(createDividerCell(gpModeInd.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.Display_od_id.ToString() : "", TextAlignment.Left, false));

                                    // OD Movement Name
                                    tr2.Cells.Add(createValueCell(firstRow ? odmc.MovVehOD.ODMovName : "", TextAlignment.Center, false));

                                    // MC
                                    tr2.Cells.Add(createValueCell(moveVehODMcI.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                                    // Flow
                                    tr2.Cells.Add(createValueCell(moveVehODMcI.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));

                                    // DS PD
                                    tr2.Cells.Add(createValueCell(moveVehODMcI.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));

                                    // Green Period 
                                    tr2.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));

                                    // Sat'n Flow
                                    tr2.Cells.Add(createValueCell(gpModeInd.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                    // The superscript footnote column follows the saturation flow
                                    // in the same position as in the other vehicle layouts.
                                    tr2.Cells.Add(createSuperscriptCell(footnote, TextAlignment.Left));
                                    tr2.Cells.Add(createValueCell(gpModeInd.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr2.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // Rows are appended in order of movement, class and green period.
                                tablerowgroupVehMovSatFlow.Rows.Add(tr2);
                            }

                            // This counter is incremented per class, not per movement.
                            odmcNumber++;
                        }
                    }
                }
                #endregion
            }

            // The pedestrian section, heading included, is added only when the current version has
            // pedestrian output movements.
            if (outputs.CurrentVersionOutputMovementPeds.Any())
            {
                #region Pedestrian movements
                var trPed = new TableRow();
                // FindResource throws when the key is missing, unlike the TryFindResource calls
                // used for the leg headings.
                var tcPed = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                tcPed.ColumnSpan = (FindName("tableVehMovSatFlow") as Table).Columns.Count;
                tcPed.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                trPed.Cells.Add(tcPed);
                tablerowgroupVehMovSatFlow.Rows.Add(trPed);

                int pedNumber = 1;
                // pedNumber is not reset per leg and pedCount covers every pedestrian movement, so
                // the divider is left out only for the last pedestrian movement in the whole
                // section.
                int pedCount = outputs.SortedOutputMovementPeds.Count();

                // These legs come from the site rather than from the output legs and are kept only
                // if they have a signalised pedestrian movement.
                foreach (var leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                    UserSettingsManager.Options_Interface.StartingLegInReports,
                    UserSettingsManager.Options_Interface.PairLegsTogetherInReports).
                    Where(leg => leg.HasSignalisedPedMov))
                {
                    // Leg Name

                    var tr = new TableRow();
                    tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    var tc = new TableCell(new Paragraph(new Run(
                        $"{TryFindResource("enumLegOrientation_" + leg.Orientation)}: {leg.Name}")));
                    tc.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    tc.ColumnSpan = tableVehMovSatFlow.Columns.Count;
                    tr.Cells.Add(tc);
                    tablerowgroupVehMovSatFlow.Rows.Add(tr);

                    // Pedestrian movements are grouped under the leg they start from.
                    foreach (var pedMov in outputs.SortedOutputMovementPeds.Where(p => p.Movement_ped.OriginLeg == leg))
                    {
                        // A pedestrian movement with zero green periods adds no rows but still
                        // advances pedNumber.
                        for (int greenPeriod = 1; greenPeriod <= pedMov.Green_periods; greenPeriod++)
                        {
                            TableRow tr2 = new TableRow();
                            bool firstRow = greenPeriod == 1;
                            bool dividerRow = greenPeriod == pedMov.Green_periods && pedNumber != pedCount;

                            string movementId = firstRow ? pedMov.Movement_ped.Display_id : "";
                            // The short pedestrian label goes in the movement class column, and
                            // the name column is left blank for pedestrians.
                            string movementType = firstRow ? _valueShortPedStr : "";
                            string flow = firstRow ? pedMov.Demand_flow_total.ToString("F0") : "";
                            string degreeOfSaturation = firstRow ? pedMov.Practical_degree_of_saturation.ToString("F2") : "";
                            // Saturation flow and flow ratio are read per green period, and each
                            // period from 1 to Green_periods needs an entry.
                            float satnFlow = pedMov.Output_movement_ped_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod).Satn_flow;
                            float flowRatio = pedMov.Output_movement_ped_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod).Flow_ratio;

                            if (dividerRow)
                            {
                                tr2.Cells.Add(createDividerCell(movementId, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell(movementType, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell(flow, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell(degreeOfSaturation, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createDividerCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                // Pedestrian rows register no footnotes, so both superscript
                                // columns are empty.
                                tr2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                tr2.Cells.Add(createDividerCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                            }
                            else
                            {
                                // These cells keep the same ten-column layout as the vehicle rows
                                // so the pedestrian rows line up under the same headings.
                                tr2.Cells.Add(createValueCell(movementId, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell(movementType, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell(flow, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell(degreeOfSaturation, enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createValueCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                tr2.Cells.Add(createValueCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tr2.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                            }

                            tablerowgroupVehMovSatFlow.Rows.Add(tr2);
                        }

                        pedNumber++;
                    }
                }
                #endregion
            }

            // Padding is applied after all rows exist so that it reaches every heading and data
            // row.
            applyRowLeftRightPadding(tablerowgroupVehMovSatFlow);

            bool footnotesVisible;
            // A user report template, when present, decides footnote visibility before the
            // standard report settings.
            if (UserRepTemplateReportFragment != null)
            {
                bool? FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                // FootnotesVisible must have a value here, since reading Value on an empty
                // nullable throws.
                footnotesVisible = FootnotesVisible.Value;
            }
            else
            {
                // Both lookups are dereferenced directly, so the standard report and fragment
                // settings with these IDs must exist.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11403).FootnotesVisible;
            }

            if (footnotesVisible)
            {
                // Populate special footnotes 
                generateSpecialFootnotes();
                // The footnote table is cleared before it is populated so that a rebuild replaces
                // earlier footnotes.
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                // Populate footnotes
                PopulateFootnotes(tablerowgroupVehMovSatFlowFootNote, footnotes);
            }
            else
            {
                // When footnotes are hidden, both the special footnote paragraph and the footnote
                // table are emptied, so nothing is left over from an earlier call.
                paragSpecialFootnote.Inlines.Clear();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
            }
        }

        /// <summary>
        /// Registers the footnote that explains how the saturation flow of a green period was obtained.
        /// </summary>
        private string addSatnFlowFootnote(SortedDictionary<string, string> footnotes, Output_movement_vehicle_od_mc_gp gpModeInd)
        {
            // Flag 0 returns an empty marker and registers nothing; otherwise flag 1 maps to "8",
            // flag 2 to "10" and flag 3 to "9".
            string footnote = "";
            if (gpModeInd.Satn_flow_flag == 0)
                return footnote;

            if (gpModeInd.Satn_flow_flag == 1)
                footnote = "8";
            else if (gpModeInd.Satn_flow_flag == 2)
                footnote = "10";
            else if (gpModeInd.Satn_flow_flag == 3)
                footnote = "9";
            // A flag outside 0 to 3 leaves the marker empty, yet addFootnote is still called with
            // that empty string.
            addFootnote(footnotes, footnote);
            return footnote;
        }
    }
}
