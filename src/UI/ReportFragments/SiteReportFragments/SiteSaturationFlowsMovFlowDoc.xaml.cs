/*
 * Builds a WPF flow-document table of saturation flows for each vehicle movement and green period,
 * grouped under leg heading rows, followed by a pedestrian section and footnotes. Changes to the
 * site or to the user-report-template fragment trigger GenerateOrUpdateReport, and so do the
 * signal timing output and leg order option events. That method clears the table rows and the
 * footnote dictionary and rebuilds everything from Outputset. Rows are added in a fixed order: a
 * leg heading, then vehicle rows whose layout depends on MCForSignalTimingOutput and each
 * movement's Capacity_data_type, then pedestrian rows. While rows are built, addFootnote gathers
 * footnote keys in fnDict1. Those keys are rendered into the footnote row group at the end, and
 * only when footnotes are visible.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Windows;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSaturationFlowsMovFlowDoc.xaml
    /// </summary>
    public partial class SiteSaturationFlowsMovFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Fields

        /// <summary>
        /// Maps each footnote key to its resource text, gathered during a rebuild and cleared at
        /// the start of each one so only keys used by the current table are shown. Being a
        /// SortedDictionary with string keys, it hands keys to PopulateFootnotes in string order,
        /// so "10" comes before "8" and "9".
        /// </summary>
        private SortedDictionary<string, string> fnDict1;
        /// <summary>
        /// Label written in the movement-class column of the first row of each pedestrian movement.
        /// </summary>
        private string _valueShortPedStr;

        #endregion

        #region Constructors

        /// <summary>
        /// The fields are created before InitializeComponent, so a rebuild reached from a property
        /// callback while the XAML loads finds fnDict1 ready instead of null.
        /// </summary>
        public SiteSaturationFlowsMovFlowDoc()
        {
            fnDict1 = new SortedDictionary<string, string>();
            _valueShortPedStr = "Ped";

            InitializeComponent();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Because the UserSettingsManager events are static, handlers are detached from the old
        /// value before attaching for the new one. This keeps exactly one subscription while the
        /// site is swapped between non-null values, and setting the site to null leaves none.
        /// Removing a handler that was never added is a no-op in C#, so the first assignment is
        /// harmless.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // The leg order event is routed to the same handler, so a change in leg order
                // rebuilds the report just like a signal timing option change.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            // At least for some properties changed, call the base class. For example, if Site being set, it passes control up for new column visbility
            base.SitePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Generation reads Site, both in the pedestrian section and in addFootnote, so a template
        /// change is ignored until a site is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Serves both subscribed events, ignores the arguments and performs a complete rebuild.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            GenerateOrUpdateReport();
        }

        /// <summary>
        /// Performs the same complete rebuild as the option-change handler.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            GenerateOrUpdateReport();
        }

        protected override void CreateDocumentContent()
        {
            //This method functions as the constructor for elements not directly accessible when doing InitializeComponent

            GenerateOrUpdateReport();
        }

        /// <summary>
        /// Always a full rebuild, never an incremental update. Every data row gets exactly ten
        /// cells, in this order: OD id, OD name, class, flow (F0), practical degree of saturation
        /// (F2), green period, saturation flow (F0), footnote letter, flow ratio (F3) and an empty
        /// cell. Heading rows instead use one cell spanning the table's column count.
        /// </summary>
        private void GenerateOrUpdateReport()
        {
            // Both are emptied first, so repeated calls never stack rows or keep footnotes from an
            // earlier build.
            fnDict1.Clear();
            tablerowgroupVehMovSatFlow.Rows.Clear();

            // With option 0, each movement's Capacity_data_type picks between per-class rows and
            // combined rows. With option 1, every movement is shown per class. Any other value
            // adds no vehicle rows, leaving only the pedestrian section and footnotes.
            if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
            {
                // Populate the output leg rows
                foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A leg with no approach lanes gets neither a heading nor movement rows.
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    #region Row for each Leg

                    // Leg heading row shaded with the alternate background brush. TryFindResource
                    // returns null for a missing key, so the `as` cast then yields null and the
                    // row keeps the default background.
                    var tr1 = new TableRow
                    {
                        Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush
                    };

                    // Heading text is the orientation resource, looked up as "enumLegOrientation_"
                    // plus the Orientation value, then a colon and the leg name. If the resource
                    // is missing, string.Format writes null as empty, leaving ": " followed by the
                    // name.
                    var tc1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                                TryFindResource("enumLegOrientation_" + outputleg.Orientation),
                                                                                outputleg.Leg.Name))));
                    tc1.Padding = new Thickness(0, 3, 0, 3);
                    // Spanning every column keeps the heading a single full-width band whatever
                    // the column count.
                    tc1.ColumnSpan = tableVehMovSatFlow.Columns.Count; // Do this so tabel cell spans all columns
                    tr1.Cells.Add(tc1);

                    tablerowgroupVehMovSatFlow.Rows.Add(tr1);
                    #endregion

                    // In the combined layout, rowCount counts movements from this leg and
                    // vehMovODsCount starts as their number. The per-class layout overwrites both
                    // for each class it processes.
                    var rowCount = 1;
                    var vehMovODsCount = Outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).Count();

                    // Outer loop is for all vehicle movement output_leg.
                    foreach (var item in
                        Outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                    {
                        // Type 1 lists every calculated movement class separately, one row per
                        // green period. Any other type collapses the classes into one row per
                        // green period, with "#" in the class column and values combined across
                        // classes.
                        if (item.Capacity_data_type == 1)
                        {
                            #region Row for each Movement Class and Green Period

                            foreach (var outputvehodmc in item.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                            {
                                // Reset for each class, so here rowCount counts this class's rows
                                // and vehMovODsCount becomes its number of green-period outputs.
                                // For example, with Green_periods 2 and two outputs, row 1 has
                                // rowCount 1 and no divider, while row 2 has period 2 and rowCount
                                // 2, so the divider falls under the class block.
                                rowCount = 1;
                                vehMovODsCount = outputvehodmc.Output_movement_vehicle_od_mc_gps.Count();

                                for (var greenPeriod = 1; greenPeriod <= outputvehodmc.Green_periods; greenPeriod++)
                                {
                                    var tr = new TableRow();
                                    var withDivider = greenPeriod == outputvehodmc.Green_periods && rowCount == vehMovODsCount;
                                    // OD id and name appear only on the first green-period row, so
                                    // later rows of the block read as continuations.
                                    var odId = greenPeriod == 1 ? item.MovVehOD.Display_od_id.ToString() : "";
                                    var odName = greenPeriod == 1 ? item.MovVehOD.ODMovName : "";

                                    // The result is dereferenced without a check, so every period
                                    // from 1 to Green_periods needs a matching green-period
                                    // output.
                                    var gpOutput = outputvehodmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod);
                                    var flowLetter = "";

                                    // Maps the flag to a footnote key: 1 gives "8", 2 gives "10"
                                    // and 3 gives "9". Any other non-zero flag leaves the letter
                                    // empty, and the default case of addFootnote then adds an
                                    // entry under the key "".
                                    if (gpOutput.Satn_flow_flag != 0)
                                    {
                                        if (gpOutput.Satn_flow_flag == 1)
                                            flowLetter = "8";
                                        else if (gpOutput.Satn_flow_flag == 2)
                                            flowLetter = "10";
                                        else if (gpOutput.Satn_flow_flag == 3)
                                            flowLetter = "9";

                                        // Repeated keys are added only once, so many flagged rows
                                        // still produce one footnote for each key.
                                        addFootnote(fnDict1, flowLetter);
                                    }

                                    // Divider and plain variants fill the same ten columns; only
                                    // the cell factory differs.
                                    if (withDivider)
                                    {
                                        tr.Cells.Add(createDividerCell(odId, TextAlignment.Left, false));
                                        tr.Cells.Add(createDividerCell(odName, TextAlignment.Center, false));
                                        tr.Cells.Add(createDividerCell(outputvehodmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputvehodmc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(outputvehodmc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell(gpOutput.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        tr.Cells.Add(createSuperscriptWithDividerCell(flowLetter, TextAlignment.Left));
                                        tr.Cells.Add(createDividerCell(gpOutput.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tr.Cells.Add(createValueCell(odId, TextAlignment.Left, false));
                                        tr.Cells.Add(createValueCell(odName, TextAlignment.Center, false));
                                        tr.Cells.Add(createValueCell(outputvehodmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(outputvehodmc.Flow.ToString("F0"), false));
                                        tr.Cells.Add(createValueCell(outputvehodmc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(gpOutput.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                        tr.Cells.Add(createSuperscriptCell(flowLetter, TextAlignment.Left));
                                        tr.Cells.Add(createValueCell(gpOutput.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    }

                                    // Counted after each row, so the divider check for the next
                                    // row sees its position within the block.
                                    rowCount++;
                                    tablerowgroupVehMovSatFlow.Rows.Add(tr);
                                }
                            }

                            #endregion
                        }
                        else
                        {
                            #region Row for each Green Period of the Movement

                            // The first calculated class supplies both the green-period count and
                            // the saturation-flow flag for every combined row. Because it is
                            // dereferenced, the movement needs at least one class with
                            // Calc_exists.
                            var outputvehodmc = item.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists).FirstOrDefault();

                            for (var greenPeriod = 1; greenPeriod <= outputvehodmc.Green_periods; greenPeriod++)
                            {
                                var tr = new TableRow();
                                // Puts a divider under the last green period of each movement,
                                // except when rowCount equals vehMovODsCount. For example, with
                                // three combined movements and the count still 3, movements 1 and
                                // 2 get a divider and movement 3 does not.
                                var withDivider = greenPeriod == outputvehodmc.Green_periods && rowCount != vehMovODsCount;

                                // The first period carries the movement data and later periods
                                // leave these five cells blank. The "#" marker registers its
                                // footnote each time, but the dictionary keeps only one entry for
                                // it.
                                if (greenPeriod == 1)
                                {
                                    if (withDivider)
                                    {
                                        tr.Cells.Add(createDividerCell(item.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                        tr.Cells.Add(createDividerCell(item.MovVehOD.ODMovName, TextAlignment.Center, false));
                                        tr.Cells.Add(createValueAlMCWithDividerCell("#", TextAlignment.Left));
                                        addFootnote(fnDict1, "#");
                                        tr.Cells.Add(createDividerCell(item.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        // The degree of saturation comes from the first calculated
                                        // class in CurrentVersionOutputMovementVehicleODMCs, while
                                        // the flow is the movement total.
                                        tr.Cells.Add(createDividerCell(item.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).FirstOrDefault().Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    }
                                    else
                                    {
                                        tr.Cells.Add(createValueCell(item.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
                                        tr.Cells.Add(createValueCell(item.MovVehOD.ODMovName, TextAlignment.Center, false));
                                        tr.Cells.Add(createValueAlMCCell("#", TextAlignment.Left));
                                        addFootnote(fnDict1, "#");
                                        tr.Cells.Add(createValueCell(item.Flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                        tr.Cells.Add(createValueCell(item.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).FirstOrDefault().Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    }
                                }
                                else if (withDivider)
                                {
                                    tr.Cells.Add(createDividerCell("", TextAlignment.Left, false));
                                    tr.Cells.Add(createDividerCell("", TextAlignment.Center, false));
                                    tr.Cells.Add(createValueAlMCWithDividerCell("", TextAlignment.Left));
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr.Cells.Add(createValueCell("", TextAlignment.Left, false));
                                    tr.Cells.Add(createValueCell("", TextAlignment.Center, false));
                                    tr.Cells.Add(createValueAlMCCell("", TextAlignment.Left));
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // Only the first calculated class is checked for this period's
                                // flag, and the letter is set and the footnote registered the same
                                // way as in the per-class layout.
                                var gpOutput = outputvehodmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod);
                                var flowLetter = "";

                                if (gpOutput.Satn_flow_flag != 0)
                                {
                                    if (gpOutput.Satn_flow_flag == 1)
                                        flowLetter = "8";
                                    else if (gpOutput.Satn_flow_flag == 2)
                                        flowLetter = "10";
                                    else if (gpOutput.Satn_flow_flag == 3)
                                        flowLetter = "9";

                                    addFootnote(fnDict1, flowLetter);
                                }

                                // Saturation flow is summed over the calculated classes and the
                                // flow ratio is averaged, both for this period. For example,
                                // classes at 1800 and 1700 with ratios 0.300 and 0.400 give 3500
                                // and 0.350. Each class needs an output for the period, and
                                // Average throws on an empty sequence.
                                var satnFlow = item.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).Sum(m => m.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Satn_flow);
                                var flowRatio = item.CurrentVersionOutputMovementVehicleODMCs.Where(i => i.Calc_exists).Average(m => m.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod).Flow_ratio);

                                if (withDivider)
                                {
                                    tr.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createSuperscriptWithDividerCell(flowLetter, TextAlignment.Left));
                                    tr.Cells.Add(createDividerCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createSuperscriptCell(flowLetter, TextAlignment.Left));
                                    tr.Cells.Add(createValueCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                tablerowgroupVehMovSatFlow.Rows.Add(tr);
                            }

                            // Incremented once per movement rather than per row, which is what
                            // lets the divider rule above recognise the final movement.
                            rowCount++;

                            #endregion
                        }
                    }
                }
            }
            else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
            {
                // Same leg filtering and heading as option 0. Movements come from
                // SortedOutput_movement_vehicle_ods_exists for this origin, and every calculated
                // class always gets its own block.
                foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    if (outputleg.SortedOutputApproachLanes.Count() < 1)
                        continue;

                    #region Row for each Leg

                    var tr1 = new TableRow();
                    tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    var tc1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                                TryFindResource("enumLegOrientation_" + outputleg.Orientation),
                                                                                outputleg.Leg.Name))));
                    tc1.Padding = new Thickness(0, 3, 0, 3);
                    tc1.ColumnSpan = tableVehMovSatFlow.Columns.Count; // Do this so tabel cell spans all columns
                    tr1.Cells.Add(tc1);

                    tablerowgroupVehMovSatFlow.Rows.Add(tr1);
                    #endregion

                    foreach (var item in Outputset.SortedOutput_movement_vehicle_ods_exists.Where(i => i.Origin == outputleg.Orientation))
                    {
                        // Create a row for each green period of each movement class
                        foreach (var outputvehodmc in item.SortedExistingOutputMovVehODMCs.Where(m => m.Calc_exists))
                        {
                            // Reset for each class, so the divider falls under the final
                            // green-period row of each class block, under the same rule as the
                            // option 0 per-class layout.
                            var rowCount = 1;
                            var numGreenPeriods = outputvehodmc.Output_movement_vehicle_od_mc_gps.Count();

                            for (var greenPeriod = 1; greenPeriod <= outputvehodmc.Green_periods; greenPeriod++)
                            {
                                var tr = new TableRow();
                                var withDivider = greenPeriod == outputvehodmc.Green_periods && rowCount == numGreenPeriods;
                                var odId = greenPeriod == 1 ? item.MovVehOD.Display_od_id.ToString() : "";
                                var odName = greenPeriod == 1 ? item.MovVehOD.ODMovName : "";

                                // Dereferenced without a check, so every period up to
                                // Green_periods needs a green-period output.
                                var gpOutput = outputvehodmc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(g => g.Greenperiod == greenPeriod);
                                var flowLetter = "";

                                // The flag maps to keys 1 to "8", 2 to "10" and 3 to "9", as in
                                // option 0, with each key footnoted once.
                                if (gpOutput.Satn_flow_flag != 0)
                                {
                                    if (gpOutput.Satn_flow_flag == 1)
                                        flowLetter = "8";
                                    else if (gpOutput.Satn_flow_flag == 2)
                                        flowLetter = "10";
                                    else if (gpOutput.Satn_flow_flag == 3)
                                        flowLetter = "9";

                                    addFootnote(fnDict1, flowLetter);
                                }

                                if (withDivider)
                                {
                                    tr.Cells.Add(createDividerCell(odId, TextAlignment.Left, false));
                                    tr.Cells.Add(createDividerCell(odName, TextAlignment.Center, false));
                                    tr.Cells.Add(createDividerCell(outputvehodmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(outputvehodmc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(outputvehodmc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell(gpOutput.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                    tr.Cells.Add(createSuperscriptWithDividerCell(flowLetter, TextAlignment.Left));
                                    tr.Cells.Add(createDividerCell(gpOutput.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    tr.Cells.Add(createValueCell(odId, TextAlignment.Left, false));
                                    tr.Cells.Add(createValueCell(odName, TextAlignment.Center, false));
                                    tr.Cells.Add(createValueCell(outputvehodmc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(outputvehodmc.Flow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(outputvehodmc.Practical_degree_of_saturation.ToString("F2"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell(gpOutput.Satn_flow.ToString("F0"), TextAlignment.Right, false));
                                    tr.Cells.Add(createSuperscriptCell(flowLetter, TextAlignment.Left));
                                    tr.Cells.Add(createValueCell(gpOutput.Flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                                }

                                // Incremented before the row is added; the divider test for the
                                // next period relies on this count.
                                rowCount++;
                                tablerowgroupVehMovSatFlow.Rows.Add(tr);
                            }
                        }
                    }
                }
            }

            #region Pedestrians

            // The pedestrian section, with its message heading, appears only when the output set
            // has current pedestrian movements.
            if (Outputset.CurrentVersionOutputMovementPeds.Any())
            {
                var tr = new TableRow();

                var tc = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                // Takes the span from the same table's column count, so the heading covers the
                // full width.
                tc.ColumnSpan = (FindName("tableVehMovSatFlow") as Table).Columns.Count;

                tc.Padding = new Thickness(0, 3, 0, 3);

                tr.Cells.Add(tc);

                tablerowgroupVehMovSatFlow.Rows.Add(tr);

                // pedCount runs across all legs and is compared with the total number of
                // pedestrian outputs. For example, with three pedestrian movements, the first two
                // get a divider under their last period and the third does not.
                var pedCount = 1;
                var numPedMovements = Outputset.SortedOutputMovementPeds.Count();

                #region Row for each Ped Movement

                // Legs follow the same user ordering as the vehicle section, and only legs with a
                // signalised pedestrian movement get a heading.
                foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => l.HasSignalisedPedMov))
                {
                    var tr1 = new TableRow();
                    tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    var tc1 = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}",
                                                                                TryFindResource("enumLegOrientation_" + leg.Orientation),
                                                                                leg.Name))));
                    tc1.Padding = new Thickness(0, 3, 0, 3);
                    tc1.ColumnSpan = tableVehMovSatFlow.Columns.Count; // Do this so tabel cell spans all columns
                    tr1.Cells.Add(tc1);

                    tablerowgroupVehMovSatFlow.Rows.Add(tr1);

                    // A pedestrian output belongs to this leg when its Movement_ped is among the
                    // leg's possible and existing signalised pedestrian movements; rows keep the
                    // order of SortedOutputMovementPeds.
                    foreach (Output_movement_ped item in Outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
                    {
                        // Create rows of the pedestrian output item, which is each green-period from the mov-output ped class
                        for (var greenPeriod = 1; greenPeriod <= item.Green_periods; greenPeriod++)
                        {
                            // Reuses the heading's variable; the heading row is already in the
                            // table, so reassigning it is harmless.
                            tr = new TableRow();
                            var withDivider = greenPeriod == item.Green_periods && pedCount != numPedMovements;
                            // Id, the "Ped" label, demand flow and degree of saturation appear
                            // only on the first period row. The second column stays blank and the
                            // footnote columns stay empty for pedestrians.
                            var pedId = greenPeriod == 1 ? item.Movement_ped.Display_id : "";
                            var pedStr = greenPeriod == 1 ? _valueShortPedStr : "";
                            var demandFlow = greenPeriod == 1 ? item.Demand_flow_total.ToString("F0") : "";
                            var pracDegSat = greenPeriod == 1 ? item.Practical_degree_of_saturation.ToString("F2") : "";
                            // Both lookups are dereferenced, so each period up to Green_periods
                            // needs a green-period output.
                            var satnFlow = item.Output_movement_ped_gps.FirstOrDefault(x => x.Greenperiod == greenPeriod).Satn_flow;
                            var flowRatio = item.Output_movement_ped_gps.FirstOrDefault(x => x.Greenperiod == greenPeriod).Flow_ratio;

                            if (withDivider)
                            {
                                tr.Cells.Add(createDividerCell(pedId, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell(pedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell(demandFlow, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell(pracDegSat, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createDividerCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                                tr.Cells.Add(createDividerCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createSuperscriptWithDividerCell("", TextAlignment.Left));
                            }
                            else
                            {
                                tr.Cells.Add(createValueCell(pedId, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(pedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(demandFlow, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(pracDegSat, enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(greenPeriod.ToString(), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createValueCell(satnFlow.ToString("F0"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                                tr.Cells.Add(createValueCell(flowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                                tr.Cells.Add(createSuperscriptCell("", TextAlignment.Left));
                            }

                            tablerowgroupVehMovSatFlow.Rows.Add(tr);
                        }

                        pedCount++;
                    }
                }

                #endregion
            }
            #endregion

            // Applied once all rows, pedestrian rows included, are in place, so padding reaches
            // every row.
            applyRowLeftRightPadding(tablerowgroupVehMovSatFlow);

            #region Footnotes

            // A template fragment, when present, decides visibility through its FootnotesVisible
            // value. Otherwise the standard report settings entry with ReportID 114 and its
            // fragment 11403 decide it, and both entries must exist since they are dereferenced.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 114).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11403).FootnotesVisible;

            // fnDict1 is filled even when footnotes are hidden; it is only rendered here. Hiding
            // empties both the special paragraph and the footnote rows, so nothing from an earlier
            // visible build remains.
            if (footnotesVisible)
            {
                generateSpecialFootnotes();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupVehMovSatFlowFootNote, fnDict1);
            }
            else
            {
                paragSpecialFootnote.Inlines.Clear();
                tablerowgroupVehMovSatFlowFootNote.Rows.Clear();
            }
            #endregion

        }

        /// <summary>
        /// Keys "3" and "5" are removed and re-added on every call, so their text follows the
        /// current site and output state. Every other key is added once and later calls leave it
        /// alone. A missing or non-string resource stores a null value.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            switch (key)
            {
                case "3":
                    // Picks the 3a text when any existing vehicle OD movement class has
                    // Turn_veh_effect_option 2, and 3b otherwise; the format string has no
                    // placeholder, so the resource name is used as written.
                    if (fnDict.ContainsKey(key))
                        fnDict.Remove(key);

                    //OD is for straight movement and there a Capacity option of 2 set.
                    if (Site.SortedExistingMovVehODs.Any(i => i.ExistingMovVehODMCs.Any(m => m.Turn_veh_effect_option == 2)))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3a", key)) as string);
                    else
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_3b", key)) as string);
                    break;
                case "5":
                    if (fnDict.ContainsKey(key))
                        fnDict.Remove(key);

                    // Picks the 5b text when any output lane of any output leg has
                    // Capacity_adj_flag 2, and 5a otherwise.
                    if (Outputset.Output_legs.Any(l => l.Output_lanes.Any(o => o.Capacity_adj_flag == 2)))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5b", key)) as string);
                    else
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_5a", key)) as string);
                    break;
                default:
                    // The resource name is built from the key, so "8" reads
                    // "reportLaneSaturationFlowRatesFootnote_8" and "#" reads
                    // "reportLaneSaturationFlowRatesFootnote_#".
                    if (!fnDict.ContainsKey(key))
                        fnDict.Add(key, TryFindResource(string.Format("reportLaneSaturationFlowRatesFootnote_{0}", key)) as string);
                    break;
            }
        }

        /// <summary>
        /// Called only when footnotes are visible. Clearing first stops repeated rebuilds from
        /// stacking text, and the two flow-ratio messages are then added as adjacent runs with no
        /// separator.
        /// </summary>
        private void generateSpecialFootnotes()
        {
            // Clear existing footnote contents
            paragSpecialFootnote.Inlines.Clear();

            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_1") as string));
            paragSpecialFootnote.Inlines.Add(new Run(TryFindResource("reportSaturationFlowsMessageFlowRatio_3") as string));
        }

        #endregion
    }
}
