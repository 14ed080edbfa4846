/*
 * Builds a report table of an intersection's critical movements and cycle times, plus a matching
 * footnote table. CreateDocumentContent resets the footnote dictionary and calls
 * GenerateOrUpdateReport. That method checks for a current output sequence, then calls
 * populateCriticalMovTable. populateCriticalMovTable collects critical dummy phases, pedestrian
 * groups and vehicle groups, sorts them and writes one row each. It then adds a totals row and the
 * cycle-time heading and value rows. While the rows are built, footnote keys go into the shared
 * fnDict3 through addFootnote3. GenerateOrUpdateReport then turns those keys into footnote rows,
 * if footnotes are enabled.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisCritMovFlowDoc.xaml
    /// </summary>
    public partial class SiteTimingAnalysisCritMovFlowDoc : UI.Controls.BaseSiteOutputFlowDocument
    {
        #region Constructor, Dependency Properties & OnPropertyChanged

        public SiteTimingAnalysisCritMovFlowDoc()
        {
            InitializeComponent();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldSite = args.OldValue;
            base.SitePropertyChanged(args);
            var newSite = args.NewValue;
        }

        /// <summary>
        /// Runs the base handling first, then rebuilds the whole document, but only when a Site is
        /// set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds the whole document each time the settings event fires, whether or not a Site is
        /// set.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Document & Data

        /// <summary>
        /// Footnote key to footnote text, built up during one rebuild. Being a SortedDictionary, it
        /// lists footnotes sorted by key with the default string comparer, not in the order they
        /// were added.
        /// </summary>
        SortedDictionary<string, string> fnDict3;
        /// <summary>
        /// Placeholder shown where a value does not apply or is zero, e.g. a zero flow ratio.
        /// </summary>
        string _valueNAStr = "–";
        string _valueDummyStr = "Dummy";
        string _valueShortPedStr = "Ped";
        string _valueShortMinStr = "Min";
        string _valueShortMaxStr = "Max";
        string _valueShortMinPStr = "MinP";
        string _valueShortMinUStr = "MinU";
        string _valueShortMinXStr = "MinX";
        string _valueShortMinVStr = "MinV";
        string _valueShortMinDStr = "MinD";
        string _valueShortMinAStr = "MinA";

        /// <summary>
        /// Read once, when the field initializer runs at construction. A later change to this user
        /// setting is not picked up by an existing document.
        /// </summary>
        string _formatTimingResults = UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        /// <summary>
        /// Starts each rebuild with a fresh footnote dictionary; GenerateOrUpdateReport clears it
        /// again before use.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            fnDict3 = new SortedDictionary<string, string>();
            GenerateOrUpdateReport();
        }



        /// <summary>
        /// Clears and refills the critical-movement row group. It emits one 12-column row per
        /// critical item, then a totals row, a cycle-time heading row and a cycle-time value row.
        /// Footnote keys are recorded in fnDict3 for GenerateOrUpdateReport to render afterwards.
        /// </summary>
        private void populateCriticalMovTable()
        {
            tablerowgroupCriticalMov.Rows.Clear();

            // These LINQ queries are deferred. They are enumerated once by the row loop and again
            // by each Sum in the totals row, so they always read the Outputset as it is at that
            // moment.
            var outputMovementVehODMCs = Outputset.Output_movement_vehicle_ods_exists.SelectMany(m => m.SortedExistingOutputMovVehODMCs).SelectMany(i => i.Output_movement_vehicle_od_mc_gps.Where(m => m.Critical_mov));
            var outputMovementPeds = Outputset.CurrentVersionOutputMovementPeds.SelectMany(i => i.Output_movement_ped_gps.Where(m => m.Critical_mov && m.Output_movement_ped.Movement_ped.Exists));
            // Every phase with a dummy is included here, but only those with
            // Critical_dummy_mov_flag > 0 become rows and count in the totals.
            var outputPhases = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(i => i.Has_dummy);

            #region Headings, movements and dummy movs

            // Incremented for every phase with a dummy, critical or not, so the D number is the
            // position among all dummy phases. Example: three dummy phases where only the second
            // and third are critical give rows D2 and D3.
            int _dummyMovPos = 0;
            List<SortedMov> dm = new List<SortedMov>();
            foreach (var outputDummyMov in outputPhases)
            {
                _dummyMovPos++;
                if (outputDummyMov.Critical_dummy_mov_flag > 0)
                {
                    SortedMov d = new SortedMov();
                    d.Mov = outputDummyMov;
                    d.Start_phase = outputDummyMov.Position;
                    // The end phase is the first phase in SortedOutputPhases order whose Position
                    // is larger. For the last phase it wraps to the first. Example: positions 1,
                    // 2, 3; a dummy at 1 ends at 2, and a dummy at 3 ends at 1.
                    d.End_phase = outputDummyMov.Position < Outputset.CurrentOutputSequence.SortedOutputPhases.Last().Position ? (Outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position > outputDummyMov.Position)).Position : (Outputset.CurrentOutputSequence.SortedOutputPhases.First()).Position;
                    d.Mov_Type = RepMovementType.Dummy;
                    d.Dummy_Mov_No = _dummyMovPos;
                    dm.Add(d);
                }
            }
            // Pedestrian groups keep the start and end phases stored on them; no wrap-around is
            // computed here.
            foreach (var outputPedMov in outputMovementPeds)
            {
                SortedMov p = new SortedMov();
                p.Mov = outputPedMov;
                p.Start_phase = outputPedMov.Start_phase;
                p.End_phase = outputPedMov.End_phase;
                p.Mov_Type = RepMovementType.Ped;
                dm.Add(p);
            }
            foreach (var outputMovementVehOD in outputMovementVehODMCs)
            {
                SortedMov p = new SortedMov();
                p.Mov = outputMovementVehOD;
                p.Start_phase = outputMovementVehOD.Start_phase;
                p.End_phase = outputMovementVehOD.End_phase;
                p.Mov_Type = RepMovementType.Vehicle;
                dm.Add(p);
            }

            #endregion

            #region Rows for headers, data & footnotes
            // With no critical items the method returns before the totals and cycle-time rows are
            // added. The table stays empty after the Clear, and no footnote keys are recorded.
            if (!dm.Any()) return;

            // Set by a zero adjusted flow ratio on a pedestrian or vehicle row, or a positive flag
            // on a dummy row. It is never reset, so once set it stays set for the rest of the
            // loop.
            bool chosenTimeFlag = false;

            // Rows are ordered by start phase, then by the enum order of Mov_Type, then by end
            // phase. OrderBy is stable, so exact ties keep the order in which they were added to
            // dm.
            foreach (var i in dm.OrderBy(i => i.Start_phase).ThenBy(i => i.Mov_Type).ThenBy(i => i.End_phase))

            {
                switch (i.Mov_Type)
                {
                    case RepMovementType.Ped:
                        TableRow pedRow = new TableRow();
                        // This cast, like the other two below, relies on Mov_Type having been set
                        // to match the object stored in Mov when dm was filled.
                        var criticalPedgp = (Output_movement_ped_gp)i.Mov;


                        // Every row has 12 cells in this order: id, orientation, name, class,
                        // green period, start phase, end phase, lost time, flow ratio, green time
                        // ratio, required time, min/max mark. The totals row's 7-column label is
                        // sized for this layout.
                        pedRow.Cells.Add(createValueCell(criticalPedgp.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Type 4 shows the placeholder. Other types look up a resource keyed by
                        // Origin. When TryFindResource finds nothing it returns null, which
                        // string.Format renders as an empty string.
                        pedRow.Cells.Add(createValueCell(string.Format("{0}", criticalPedgp.Output_movement_ped.Movement_ped.Type == 4 ? _valueNAStr : TryFindResource("enumLegOrientationsShort_" + criticalPedgp.Output_movement_ped.Movement_ped.Origin)), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell(criticalPedgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Phase names come from Site.Outputset_Mostrecent, not from Outputset.
                        // When no phase has that Position, the cell is left empty.
                        var _startCriticalPhase = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalPedgp.Start_phase);
                        var _endCriticalPhase = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalPedgp.End_phase);
                        pedRow.Cells.Add(createValueCell(_startCriticalPhase != null ? _startCriticalPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell((_endCriticalPhase != null ? _endCriticalPhase.Name : ""), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell((criticalPedgp.Adjusted_lost_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        // An exact zero is shown as the placeholder and marks the row as
                        // chosen-time. That later adds the Min/Max footnote.
                        if (criticalPedgp.Adjusted_flow_ratio == 0.0F)
                        {
                            chosenTimeFlag = true;
                            pedRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            pedRow.Cells.Add(createValueCell((criticalPedgp.Adjusted_flow_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                        }
                        pedRow.Cells.Add(createValueCell(criticalPedgp.Reqd_green_time_ratio == 0.0F ? _valueNAStr : (criticalPedgp.Reqd_green_time_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                        pedRow.Cells.Add(createValueCell((criticalPedgp.Reqd_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        // Maps the flag to a short label with a leading space: -1 Max, 0 blank, 2
                        // Min, 1 MinU, 3 MinP, 4 MinV, 5 MinD, 6 MinX, 7 MinA, and any other value
                        // blank.
                        pedRow.Cells.Add(createSuperscriptCell(string.Concat(" ", criticalPedgp.Min_max_flag == -1 ? _valueShortMaxStr : criticalPedgp.Min_max_flag == 0 ? "" : criticalPedgp.Min_max_flag == 2 ? _valueShortMinStr : criticalPedgp.Min_max_flag == 1 ? _valueShortMinUStr : criticalPedgp.Min_max_flag == 3 ? _valueShortMinPStr : criticalPedgp.Min_max_flag == 4 ? _valueShortMinVStr : criticalPedgp.Min_max_flag == 5 ? _valueShortMinDStr : criticalPedgp.Min_max_flag == 6 ? _valueShortMinXStr : criticalPedgp.Min_max_flag == 7 ? _valueShortMinAStr : ""), TextAlignment.Left));
                        // Only flags 1 and 3 to 7 add a footnote. Flags -1, 0 and 2 get a label
                        // but no footnote.
                        if (criticalPedgp.Min_max_flag == 3)
                        {
                            addFootnote3(fnDict3, "MinP");
                        }
                        else if (criticalPedgp.Min_max_flag == 5)
                        {
                            addFootnote3(fnDict3, "MinD");
                        }
                        else if (criticalPedgp.Min_max_flag == 1)
                        {
                            addFootnote3(fnDict3, "MinU");
                        }
                        else if (criticalPedgp.Min_max_flag == 6)
                        {
                            addFootnote3(fnDict3, "MinX");
                        }
                        else if (criticalPedgp.Min_max_flag == 7)
                        {
                            addFootnote3(fnDict3, "MinA");
                        }
                        else if (criticalPedgp.Min_max_flag == 4)
                        {
                            addFootnote3(fnDict3, "MinV");
                        }
                        tablerowgroupCriticalMov.Rows.Add(pedRow);
                        break;

                    case RepMovementType.Vehicle:
                        var criticalmovmcgp = (Output_movement_vehicle_od_mc_gp)i.Mov;
                        TableRow vehRow = new TableRow();
                        vehRow.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Shows origin and destination as two leg-orientation resources joined by
                        // an underscore. A missing resource leaves its side empty, e.g. "_X".
                        vehRow.Cells.Add(createValueCell(string.Format("{0}_{1}"
                            , TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin)
                            , TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Destination))
                            , TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        vehRow.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        vehRow.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        vehRow.Cells.Add(createValueCell(criticalmovmcgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        var startCriticalPhase = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.Start_phase);
                        var endCriticalPhase = Site.Outputset_Mostrecent.CurrentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.End_phase);

                        vehRow.Cells.Add(createValueCell((startCriticalPhase != null ? startCriticalPhase.Name : ""), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        vehRow.Cells.Add(createValueCell((endCriticalPhase != null ? endCriticalPhase.Name : ""), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        vehRow.Cells.Add(createValueCell((criticalmovmcgp.Adjusted_lost_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        if (criticalmovmcgp.Adjusted_flow_ratio == 0.0F)
                        {
                            chosenTimeFlag = true;
                            vehRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            vehRow.Cells.Add(createValueCell((criticalmovmcgp.Adjusted_flow_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                        }
                        // A zero green time ratio shows the placeholder but, unlike a zero flow
                        // ratio, does not set chosenTimeFlag.
                        vehRow.Cells.Add(createValueCell(criticalmovmcgp.Reqd_green_time_ratio == 0.0F ? _valueNAStr : (criticalmovmcgp.Reqd_green_time_ratio).ToString("F3"), enumSITableCellSuperscript.Superscript));
                        vehRow.Cells.Add(createValueCell((criticalmovmcgp.Reqd_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                        // Same flag-to-label mapping as for pedestrian rows.
                        vehRow.Cells.Add(createSuperscriptCell(string.Concat(" "
                            , criticalmovmcgp.Min_max_flag == -1 ? _valueShortMaxStr
                            : criticalmovmcgp.Min_max_flag == 0 ? ""
                            : criticalmovmcgp.Min_max_flag == 2 ? _valueShortMinStr
                            : criticalmovmcgp.Min_max_flag == 1 ? _valueShortMinUStr
                            : criticalmovmcgp.Min_max_flag == 3 ? _valueShortMinPStr
                            : criticalmovmcgp.Min_max_flag == 4 ? _valueShortMinVStr
                            : criticalmovmcgp.Min_max_flag == 5 ? _valueShortMinDStr
                            : criticalmovmcgp.Min_max_flag == 6 ? _valueShortMinXStr
                            : criticalmovmcgp.Min_max_flag == 7 ? _valueShortMinAStr
                            : ""), TextAlignment.Left));

                        // Same footnote rule as for pedestrian rows: only flags 1 and 3 to 7 add
                        // one.
                        if (criticalmovmcgp.Min_max_flag == 3)
                        {
                            addFootnote3(fnDict3, "MinP");
                        }
                        else if (criticalmovmcgp.Min_max_flag == 5)
                        {
                            addFootnote3(fnDict3, "MinD");
                        }
                        else if (criticalmovmcgp.Min_max_flag == 1)
                        {
                            addFootnote3(fnDict3, "MinU");
                        }
                        else if (criticalmovmcgp.Min_max_flag == 6)
                        {
                            addFootnote3(fnDict3, "MinX");
                        }
                        else if (criticalmovmcgp.Min_max_flag == 7)
                        {
                            addFootnote3(fnDict3, "MinA");
                        }
                        else if (criticalmovmcgp.Min_max_flag == 4)
                        {
                            addFootnote3(fnDict3, "MinV");
                        }
                        tablerowgroupCriticalMov.Rows.Add(vehRow);
                        break;

                    case RepMovementType.Dummy:
                        var outputDummyMov = (Output_phase)i.Mov;
                        TableRow dummyRow = new TableRow();
                        // The label is "D" plus the position counted when dm was built, e.g. D2.
                        dummyRow.Cells.Add(createValueCell(string.Concat("D", i.Dummy_Mov_No), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The green-period column is fixed at "1" for dummy rows.
                        dummyRow.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        var startDummyPhase = outputDummyMov.Phase;
                        Phase endDummyPhase = null;
                        // Uses the same next-phase and wrap-to-first rule as the End_phase
                        // calculation above, but yields the Phase object so its Name can be shown.
                        endDummyPhase = outputDummyMov.Position == Outputset.CurrentOutputSequence.SortedOutputPhases.Last().Position ? (Outputset.CurrentOutputSequence.SortedOutputPhases.First()).Phase : (Outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position > outputDummyMov.Position)).Phase;
                        dummyRow.Cells.Add(createValueCell(startDummyPhase != null ? startDummyPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell(endDummyPhase != null ? endDummyPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell((outputDummyMov.Dummy_adj_lost_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        // Dummy rows have no flow ratio or green time ratio, so both columns show
                        // the placeholder.
                        dummyRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createValueCell((outputDummyMov.Dummy_reqd_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        dummyRow.Cells.Add(createSuperscriptCell(string.Concat(" ", outputDummyMov.Dummy_min_max_flag == -1 ? _valueShortMaxStr : outputDummyMov.Dummy_min_max_flag == 0 ? "" : outputDummyMov.Dummy_min_max_flag == 2 ? _valueShortMinStr : outputDummyMov.Dummy_min_max_flag == 1 ? _valueShortMinUStr : outputDummyMov.Dummy_min_max_flag == 3 ? _valueShortMinPStr : outputDummyMov.Dummy_min_max_flag == 4 ? _valueShortMinVStr : outputDummyMov.Dummy_min_max_flag == 5 ? _valueShortMinDStr : outputDummyMov.Dummy_min_max_flag == 6 ? _valueShortMinXStr : outputDummyMov.Dummy_min_max_flag == 7 ? _valueShortMinAStr : ""), TextAlignment.Left));
                        // For dummies, any positive flag, not a zero ratio, triggers the Min/Max
                        // footnote.
                        if (outputDummyMov.Dummy_min_max_flag > 0)
                        {
                            chosenTimeFlag = true;
                        }
                        if (outputDummyMov.Dummy_min_max_flag == 3)
                        {
                            addFootnote3(fnDict3, "MinP");
                        }
                        else if (outputDummyMov.Dummy_min_max_flag == 5)
                        {
                            addFootnote3(fnDict3, "MinD");
                        }
                        else if (outputDummyMov.Dummy_min_max_flag == 1)
                        {
                            addFootnote3(fnDict3, "MinU");
                        }
                        else if (outputDummyMov.Dummy_min_max_flag == 6)
                        {
                            addFootnote3(fnDict3, "MinX");
                        }
                        else if (outputDummyMov.Dummy_min_max_flag == 7)
                        {
                            addFootnote3(fnDict3, "MinA");
                        }
                        else if (outputDummyMov.Dummy_min_max_flag == 4)
                        {
                            addFootnote3(fnDict3, "MinV");
                        }
                        tablerowgroupCriticalMov.Rows.Add(dummyRow);
                        break;
                }
                // Checked after every row. The dictionary ignores repeat keys, so the Min/Max
                // footnote is added at most once.
                if (chosenTimeFlag)
                {
                    addFootnote3(fnDict3, "Min/Max");
                }
            }

            // The label cell spans the first seven columns, so the five cells after it line up
            // under lost time, flow ratio, green time ratio, required time and the mark column.
            TableRow crmvTotalRow = new TableRow();
            crmvTotalRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            TableCell crmvTotalCellTotal = new TableCell(new Paragraph(new Run("Total")));
            crmvTotalCellTotal.ColumnSpan = 7;
            crmvTotalCellTotal.Padding = new Thickness(0, 3, 0, 0);
            crmvTotalCellTotal.TextAlignment = TextAlignment.Right;
            crmvTotalRow.Cells.Add(crmvTotalCellTotal);
            // Total lost time covers critical vehicle and pedestrian groups plus critical dummy
            // phases.
            crmvTotalRow.Cells.Add(createValueCell((outputMovementVehODMCs.Sum(i => i.Adjusted_lost_time) + outputMovementPeds.Sum(i => i.Adjusted_lost_time) + outputPhases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_adj_lost_time)).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            // Dummies are left out of both ratio totals. Example: vehicle 0.312 plus pedestrian
            // 0.105 shows "0.417"; a sum of exactly zero shows the placeholder.
            float totalFlowRatio = outputMovementVehODMCs.Sum(i => i.Adjusted_flow_ratio) + outputMovementPeds.Sum(i => i.Adjusted_flow_ratio);
            if (totalFlowRatio == 0.0F)
            {
                crmvTotalRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                crmvTotalRow.Cells.Add(createValueCell(totalFlowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
            }
            float totalGreenTimeRatio = outputMovementVehODMCs.Sum(i => i.Reqd_green_time_ratio) + outputMovementPeds.Sum(i => i.Reqd_green_time_ratio);
            crmvTotalRow.Cells.Add(createValueCell(totalGreenTimeRatio == 0.0F ? _valueNAStr : totalGreenTimeRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
            // Total required time again includes critical dummy phases, matching the lost-time
            // total.
            crmvTotalRow.Cells.Add(createValueCell((outputMovementVehODMCs.Sum(i => i.Reqd_time) + outputMovementPeds.Sum(i => i.Reqd_time) + outputPhases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_reqd_time)).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            crmvTotalRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            tablerowgroupCriticalMov.Rows.Add(crmvTotalRow);

            // The cycle-time label spans two columns and two rows. The value row added next
            // therefore starts in the third column, under the four headings.
            TableRow cmvHeadingRows1 = new TableRow();
            TableCell cmvHeadingCellCycleTime = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisCycleTime") as string)));
            cmvHeadingCellCycleTime.ColumnSpan = 2;
            cmvHeadingCellCycleTime.RowSpan = 2;
            cmvHeadingCellCycleTime.Padding = new Thickness(0, 3, 0, 0);
            cmvHeadingCellCycleTime.TextAlignment = TextAlignment.Left;
            cmvHeadingRows1.Cells.Add(cmvHeadingCellCycleTime);
            cmvHeadingRows1.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMinimum") as string, enumSITableCellSuperscript.Superscript));
            cmvHeadingRows1.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMaximum") as string, enumSITableCellSuperscript.Superscript));
            cmvHeadingRows1.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisPractical") as string, enumSITableCellSuperscript.Superscript));
            cmvHeadingRows1.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisChosen") as string, enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(cmvHeadingRows1);

            // MINIMUM, MAXIMUM, PRACTICAL & CHOSEN CYCLE TIME COLUMNS:
            var cmvDataRows = new TableRow();
            // Values go in the order minimum, maximum, practical, chosen, matching the headings
            // above.
            cmvDataRows.Cells.Add(createValueCell(Outputset.CurrentOutputSequence.Cycle_time_minimum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            // Flag 0 shows the maximum. Flag 1 shows "NA" with a footnote. Flag 2 or more shows
            // the value with a superscript marker, and its footnote text depends on the flag. A
            // negative flag adds no cell.
            if (Outputset.CurrentOutputSequence.Cycle_time_maximum_flag == 0)
            {
                cmvDataRows.Cells.Add(createValueCell(Outputset.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else if (Outputset.CurrentOutputSequence.Cycle_time_maximum_flag == 1)
            {
                cmvDataRows.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                addFootnote3(fnDict3, "NA");
            }
            else if (Outputset.CurrentOutputSequence.Cycle_time_maximum_flag >= 2)
            {
                cmvDataRows.Cells.Add(createRightSuperscriptCell("＊", Outputset.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), TextAlignment.Right));
                addFootnote3(fnDict3, "＊");
            }
            // When Largeyu_flag is 1, a marker and its footnote replace the practical cycle time
            // value.
            if (Outputset.CurrentOutputSequence.Largeyu_flag == 1)
            {
                cmvDataRows.Cells.Add(createValueAlMCCell("****", TextAlignment.Right));
                addFootnote3(fnDict3, "****");
            }
            else
            {
                cmvDataRows.Cells.Add(createValueCell(Outputset.CurrentOutputSequence.Cycle_time_practical.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            // Compares the lower-cased option text with a fixed string. When they match, only the
            // value is shown; otherwise the option text follows in its own cell.
            if (getCycleTimeOptionStr().ToLower().Equals(" (site practical cycle time)"))
            {
                cmvDataRows.Cells.Add(createValueCell(Outputset.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // -- Overwrite procedure for the chosen cycle time column : Start here
                var xColCycleTime = createValueCell(Outputset.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), new Thickness(0, 0, 5, 0));
                // The value cell is followed by a cell holding the option text, which spans four
                // columns.
                cmvDataRows.Cells.Add(xColCycleTime);
                string _txtChosenTime = getCycleTimeOptionStr();
                // Drops everything from the last newline on, e.g. "abc" + NewLine + "def" becomes
                // "abc". The test is > 0, so text with no newline, or with one only at index 0,
                // stays unchanged.
                int posOfLastCR = _txtChosenTime.LastIndexOf(Environment.NewLine);
                if (posOfLastCR > 0)
                {
                    _txtChosenTime = _txtChosenTime.Substring(0, posOfLastCR);
                }

                var xColChosenTime = createValueCell(_txtChosenTime, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                xColChosenTime.ColumnSpan = 4;
                cmvDataRows.Cells.Add(xColChosenTime);
                // -- Overwrite procedure for the chosen cycle time column : End here
            }
            tablerowgroupCriticalMov.Rows.Add(cmvDataRows);
            // Applied after all rows exist, so heading, value and totals rows get the same padding
            // as the data rows.
            applyRowLeftRightPadding(tablerowgroupCriticalMov);
            #endregion
        }

        #endregion

        #region Populate Footnotes dictionary with footnote numbers & strings 

        /// <summary>
        /// Adds a footnote text only the first time a key appears; later calls with the same key do
        /// nothing. The parameter shadows the field of the same name. If a resource is missing,
        /// TryFindResource returns null and the entry's text is null.
        /// </summary>
        private void addFootnote3(SortedDictionary<string, string> fnDict3, string key)
        {
            if (!fnDict3.ContainsKey(key))
            {
                switch (key)
                {
                    case "NA":
                        // The "NA" key always uses the fixed suffix cycmax_1.
                        fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", "cycmax_1")) as string);
                        break;

                    case "＊":
                        // The suffix is the current Cycle_time_maximum_flag, e.g. flag 2 looks up
                        // "reportTimingAnalysisFootnote_2". It is read when the key is first
                        // added.
                        fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", Outputset.CurrentOutputSequence.Cycle_time_maximum_flag)) as string);
                        break;

                    case "MinD":
                    case "MinP":
                    case "MinU":
                    case "MinX":
                    case "MinV":
                    case "MinA":
                        // Movement flag keys use the movement-timing footnote prefix plus the key
                        // itself, e.g.
                        // "reportTimingAnalysisMovementTimingInformationFootnote_MinP".
                        fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisMovementTimingInformationFootnote_{0}", key)) as string);
                        break;

                    default:
                        // Other keys, such as "Min/Max" and "****", are appended to the general
                        // timing-analysis prefix as they stand.
                        fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
                        break;

                }
            }
        }

        #endregion

        #region Full document regeneration (Report Footnote rows)

        /// <summary>
        /// Clears the footnotes, rebuilds the main table, then rebuilds the footnote table if
        /// footnotes are visible. The template fragment's setting is used when one is set;
        /// otherwise the stored standard report setting is used.
        /// </summary>
        private void GenerateOrUpdateReport()
        {
            fnDict3.Clear();

            Output_sequence seq = null;
            if (Outputset != null)
                seq = Outputset.CurrentOutputSequence;
            // Without an output sequence it returns before either table group is touched, so rows
            // from an earlier build stay in place.
            if (seq == null)
                return;

            // Must run before the footnote rows are written, because it fills fnDict3.
            populateCriticalMovTable();

            if (UserRepTemplateReportFragment != null)
            {
                bool? footnotesFlag = UserRepTemplateReportFragment.FootnotesVisible;
                if (!footnotesFlag.Value)
                {
                    // Hidden footnotes clear the footnote rows; the main table is already rebuilt
                    // at this point.
                    tablerowgroupFootNoteCriticalMov.Rows.Clear();
                    return;
                }
            }
            else
            {
                //Check for standard report fragment setting...
                var _standardReportFragmentEnabled = UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11103).FootnotesVisible;
                if (_standardReportFragmentEnabled == false)
                {
                    tablerowgroupFootNoteCriticalMov.Rows.Clear();
                    return;
                }
            }

            // Cleared before refilling so that a rebuild does not append to the previous
            // footnotes.
            tablerowgroupFootNoteCriticalMov.Rows.Clear();

            // One row per footnote, in the dictionary's sorted key order. The key itself is passed
            // to createFootNoteNumCell for the first cell.
            foreach (var keyValue in fnDict3)
            {
                var footnoteRow = new TableRow();
                footnoteRow.Cells.Add(createFootNoteNumCell(keyValue.Key));
                Paragraph p = new Paragraph(new Run(keyValue.Value));
                p.TextAlignment = TextAlignment.Left;
                footnoteRow.Cells.Add(new TableCell(p));
                tablerowgroupFootNoteCriticalMov.Rows.Add(footnoteRow);
            }
        }
        #endregion
    }
}
