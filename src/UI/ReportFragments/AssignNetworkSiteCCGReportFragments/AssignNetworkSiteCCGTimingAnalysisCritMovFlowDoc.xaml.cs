/*
 * Builds a flow-document table of the critical movements across every site of a network: vehicle
 * OD movement-class groups, pedestrian groups and critical dummy phases, followed by a totals row,
 * a cycle-time block and footnotes. CreateDocumentContent is the entry point. It runs again when
 * the user report template fragment changes, and when the signal-timing output options change
 * (after the number format is re-read). It hands a fresh sorted dictionary to
 * populateCriticalMovTable, which fills the movement table and records footnote keys through
 * addFootnote3. CreateDocumentContent then writes those footnotes unless footnote visibility is
 * off. The options-changed subscription follows AssignScheme being set or cleared.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    using AlroVex.SI.Data;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using AlroVex.SI.Resources;
    using AlroVex.SI.Mapping;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.UserSettings;
    using AlroVex.SI.UI.Classes;

    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGTimingAnalysisCritMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGTimingAnalysisCritMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Dash placeholder used for zero flow ratios and zero green-time ratios, for every flow
        /// and green-ratio cell on dummy rows, for the dummy origin cell, and for the origin of
        /// type-4 pedestrian movements.
        /// </summary>
        private string _valueNAStr;
        private string _valueDummyStr;
        /// <summary>
        /// Label put in the movement-name column of pedestrian rows.
        /// </summary>
        private string _valueShortPedStr;
        /// <summary>
        /// Short labels for the min/max flag column. The mapping is -1 to Max, 2 to Min, 1 to MinU,
        /// 3 to MinP, 4 to MinV, 5 to MinD, 6 to MinX and 7 to MinA; 0 and any other value give an
        /// empty label.
        /// </summary>
        private string _valueShortMinStr;
        private string _valueShortMaxStr;
        private string _valueShortMinPStr;
        private string _valueShortMinUStr;
        private string _valueShortMinXStr;
        private string _valueShortMinVStr;
        private string _valueShortMinDStr;
        private string _valueShortMinAStr;
        /// <summary>
        /// Number format for lost times and cycle times. Flow and green-time ratios are always
        /// formatted F3 and required times F1, whatever this holds.
        /// </summary>
        private string _formatTimingResults;

        public AssignNetworkSiteCCGTimingAnalysisCritMovFlowDoc()
            : base()
        {
            _valueNAStr = "–";
            _valueDummyStr = "Dummy";
            _valueShortPedStr = "Ped";
            _valueShortMinStr = "Min";
            _valueShortMaxStr = "Max";
            _valueShortMinPStr = "MinP";
            _valueShortMinUStr = "MinU";
            _valueShortMinXStr = "MinX";
            _valueShortMinVStr = "MinV";
            _valueShortMinDStr = "MinD";
            _valueShortMinAStr = "MinA";
            // Taken from user settings once here. After construction it changes only in the
            // signal-timing options handler.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// Detaches the options handler from the old scheme before base handling and attaches it
        /// for the new one afterwards. Replacing one scheme with another therefore leaves a single
        /// subscription, and setting the scheme to null leaves none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            // Base handling runs while the handler is detached.
            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Lets the base class take the new template fragment first, then rebuilds the whole
        /// document so that footnote visibility is read from the new fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// The format is refreshed before the rebuild because CreateDocumentContent reads
        /// _formatTimingResults while formatting every lost-time and cycle-time cell.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds with the current number format; unlike the options handler it does not re-read
        /// the format first.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Returns without touching either row group when there is no scheme or no network output.
        /// Otherwise the movement table is always rebuilt before footnote visibility is checked, so
        /// footnote keys are collected even when they end up hidden.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            SortedDictionary<string, string> fnDict3;
            bool? fnVisibility;

            if (AssignScheme == null)
            {
                return;
            }

            if (AssignScheme.NetworkOutput == null)
            {
                return;
            }

            // A new dictionary on each build keeps footnotes from an earlier build from carrying
            // over. Being sorted, it writes footnotes in key order under the default string
            // comparer, not in the order the rows first raised them.
            fnDict3 = new SortedDictionary<string, string>();
            populateCriticalMovTable(fnDict3);

            // A template fragment, when present, decides visibility. Otherwise the standard report
            // settings entry with ReportID 111 and fragment 11103 decides.
            if (UserRepTemplateReportFragment != null)
            {
                fnVisibility = UserRepTemplateReportFragment.FootnotesVisible;
                // An explicit false hides the footnotes: the footnote rows are cleared and nothing
                // is written.
                if (fnVisibility.Value == false)
                {
                    tablerowgroupFootNoteCriticalMov.Rows.Clear();
                    return;
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11103).FootnotesVisible == false)
            {
                tablerowgroupFootNoteCriticalMov.Rows.Clear();
                return;
            }

            // Cleared here so a rebuild replaces the previous footnotes instead of appending to
            // them.
            tablerowgroupFootNoteCriticalMov.Rows.Clear();

            // Write footnotes
            foreach (var pair in fnDict3)
            {
                var tr = new TableRow();
                // Each footnote row holds the key cell from createFootNoteNumCell, then the
                // resource text that addFootnote3 stored, aligned left.
                tr.Cells.Add(createFootNoteNumCell(pair.Key));

                var para = new Paragraph(new Run(pair.Value));
                para.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(para));

                tablerowgroupFootNoteCriticalMov.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Collects critical vehicle groups, pedestrian groups and critical dummy phases from every
        /// network site. It renders them in one sorted list, then appends a totals row, a
        /// cycle-time header and a cycle-time values row. Footnote keys raised along the way go
        /// into fnDict3 for the caller to write.
        /// </summary>
        private void populateCriticalMovTable(SortedDictionary<string, string> fnDict3)
        {
            // Wrapper rows for all three kinds of movement, used for sorting and rendering. The
            // three lists below keep the raw items, and are used only to compute the totals row.
            List<SortedMovCCG> SortedNetowkCCGMovs;
            List<Output_movement_vehicle_od_mc_gp> SortedMovsMC;
            List<Output_movement_ped_gp> SortedMovsMCPed;
            List<Output_phase> SortedDummyPhases;
            // Once set it is never reset during the build. It is set by a zero vehicle or
            // pedestrian flow ratio, or by a positive dummy flag.
            bool flowRatioNA;

            SortedNetowkCCGMovs = new List<SortedMovCCG>();
            SortedMovsMC = new List<Output_movement_vehicle_od_mc_gp>();
            SortedMovsMCPed = new List<Output_movement_ped_gp>();
            SortedDummyPhases = new List<Output_phase>();

            // Cleared before the early return below, so a network with no critical movements ends
            // up with an empty table and no totals or cycle-time rows.
            tablerowgroupCriticalMov.Rows.Clear();
            TableRow tr;

            foreach (var site in NetworkCCG.SortedNetworkSites)
            {
                // Each site's results come from its own outputset in the assigned scheme.
                Outputset outputSite = AssignScheme.GetNetworkSiteOutputset(site);
                // Walks every existing OD, then its sorted existing movement classes, then keeps
                // only the groups flagged as critical.
                var movs = outputSite.Output_movement_vehicle_ods_exists
                                .SelectMany(m => m.SortedExistingOutputMovVehODMCs)
                                .SelectMany(i => i.Output_movement_vehicle_od_mc_gps.Where(m => m.Critical_mov == true));

                // A pedestrian group counts only if it is flagged critical and its pedestrian
                // movement exists.
                var movsPed = outputSite.CurrentVersionOutputMovementPeds.SelectMany(i => i.Output_movement_ped_gps.Where(m => m.Critical_mov == true && m.Output_movement_ped.Movement_ped.Exists == true));
                // Every phase with a dummy is a candidate here; only those whose
                // Critical_dummy_mov_flag is positive become rows below.
                var dummies = outputSite.CurrentOutputSequence.SortedOutputPhases.Where(i => i.Has_dummy);

                // Movs In Network sites
                foreach (var mov in movs)
                {
                    var criticalmov = new SortedMovCCG();
                    criticalmov.Site = site.Site;
                    criticalmov.Mov = mov;
                    criticalmov.Start_phase = mov.Start_phase;
                    criticalmov.End_phase = mov.End_phase;
                    // Mov_Type 0 marks a vehicle group, 1 a pedestrian group and 2 a dummy phase.
                    // It is the second sort key, and it selects the cast and row layout during
                    // rendering.
                    criticalmov.Mov_Type = 0;
                    SortedNetowkCCGMovs.Add(criticalmov);
                    SortedMovsMC.Add(mov);
                }

                foreach (var mov1 in movsPed)
                {
                    var critmovped = new SortedMovCCG();
                    critmovped.Site = site.Site;
                    critmovped.Mov = mov1;
                    critmovped.Start_phase = mov1.Start_phase;
                    critmovped.End_phase = mov1.End_phase;
                    critmovped.Mov_Type = 1;
                    SortedNetowkCCGMovs.Add(critmovped);
                    SortedMovsMCPed.Add(mov1);
                }

                // Dummies in networksites
                Int32 dummyCount = 0;
                // dummyCount counts every dummy phase at the site, critical or not, and restarts
                // at each site. With dummies at positions 2 and 5 where only the second is
                // critical, the row is labelled D2.
                foreach (Output_phase dummy in dummies)
                {
                    ++dummyCount;
                    if (dummy.Critical_dummy_mov_flag > 0)
                    {
                        var sortedPhases = outputSite.CurrentOutputSequence.SortedOutputPhases;
                        var criticalDummyMov = new SortedMovCCG();
                        criticalDummyMov.Site = site.Site;
                        criticalDummyMov.Mov = dummy;
                        criticalDummyMov.Start_phase = dummy.Position;
                        // The end phase is the next phase position after the dummy, wrapping to
                        // the first phase when the dummy is last. With positions 1, 2, 3, a dummy
                        // at 2 ends at 3 and a dummy at 3 ends at 1.
                        criticalDummyMov.End_phase = dummy.Position < sortedPhases.Last().Position ? sortedPhases.FirstOrDefault(i => i.Position > dummy.Position).Position : sortedPhases.First().Position;
                        criticalDummyMov.Mov_Type = 2;
                        criticalDummyMov.Dummy_Mov_No = dummyCount;

                        // The search covers every movement collected so far, from all sites. A
                        // dummy whose start and end match an earlier dummy's is therefore left out
                        // of both the rows and the totals.
                        if (SortedNetowkCCGMovs.Find(i => i.Start_phase == criticalDummyMov.Start_phase && i.Mov_Type == criticalDummyMov.Mov_Type && i.End_phase == criticalDummyMov.End_phase) == null)
                        {
                            SortedNetowkCCGMovs.Add(criticalDummyMov);
                            SortedDummyPhases.Add(dummy);
                        }
                    }
                }
            }

            // Mov Vehicle overview
            if (SortedNetowkCCGMovs.Any() == false)
            {
                // No critical movements at any site: no totals or cycle-time rows are added.
                return;
            }

            flowRatioNA = false;

            // sorting the mov by smallest start phase -> movement type(vehicle = 0 -> ped = 1 -> dummy movement = 2)
            foreach (var x in SortedNetowkCCGMovs.OrderBy(i => i.Start_phase).ThenBy(i => i.Mov_Type).ThenBy(i => i.End_phase))
            {
                // OrderBy and ThenBy are stable. Entries with equal start, type and end keep their
                // collection order, which follows site order and then vehicle, pedestrian and
                // dummy within a site.
                if (x.Mov_Type == 0)
                {
                    //Mov Vehicled OD Mov Cls in table
                    var movVMcTble = (Output_movement_vehicle_od_mc_gp)x.Mov;
                    tr = new TableRow();
                    // Vehicle rows have 13 cells: intersection, OD id, origin_destination,
                    // movement name, class, green period, start and end phase names, lost time,
                    // flow ratio, green ratio, required time and flag. Pedestrian and dummy rows
                    // keep the same count.
                    tr.Cells.Add(createValueCell(x.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(movVMcTble.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    //Arm/OD Name
                    tr.Cells.Add(createValueCell($"{base.TryFindResource("enumLegOrientationsShort_" + movVMcTble.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin)}_{base.TryFindResource("enumLegOrientationsShort_" + movVMcTble.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Destination)}", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    //Mov Name
                    tr.Cells.Add(createValueCell($"{movVMcTble.Output_movement_vehicle_od_mc.MovVehOD.ODMovName}", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    //Mov Class Name
                    tr.Cells.Add(createValueCell($"{movVMcTble.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay}", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Green period printed as the raw value, with no number format.
                    tr.Cells.Add(createValueCell($"{movVMcTble.Greenperiod}", TextAlignment.Left, enumSITableCellSuperscript.Superscript)); // Green period)

                    // Grn, AMB, RG start and ending phase
                    Phase grnStartPhase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movVMcTble.Start_phase);
                    // Phase names come from currentOutputSequence, looked up by position, not from
                    // the row's own site outputset. A position with no matching phase gives an
                    // empty cell.
                    Phase grnEndingPhase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movVMcTble.End_phase);

                    tr.Cells.Add(createValueCell(grnStartPhase != null ? grnStartPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(grnEndingPhase != null ? grnEndingPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    tr.Cells.Add(createValueCell(movVMcTble.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    // A zero flow ratio prints the dash and sets flowRatioNA, which later adds the
                    // "Min/Max" footnote. A zero green-time ratio also prints the dash but does
                    // not set the flag.
                    if (movVMcTble.Adjusted_flow_ratio == 0)
                    {
                        flowRatioNA = true;
                        tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tr.Cells.Add(createValueCell(movVMcTble.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    }
                    tr.Cells.Add(createValueCell(movVMcTble.Reqd_green_time_ratio != 0 ? movVMcTble.Reqd_green_time_ratio.ToString("F3") : _valueNAStr, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(movVMcTble.Reqd_time.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    // The flag text is prefixed with a space, so a flag of 0 still yields a
                    // one-space cell.
                    tr.Cells.Add(createSuperscriptCell(" " + (movVMcTble.Min_max_flag == -1 ? _valueShortMaxStr :
                        (movVMcTble.Min_max_flag == 0 ? "" :
                        movVMcTble.Min_max_flag == 2 ? _valueShortMinStr :
                        movVMcTble.Min_max_flag == 1 ? _valueShortMinUStr :
                        movVMcTble.Min_max_flag == 3 ? _valueShortMinPStr :
                        movVMcTble.Min_max_flag == 4 ? _valueShortMinVStr :
                        movVMcTble.Min_max_flag == 5 ? _valueShortMinDStr :
                        movVMcTble.Min_max_flag == 6 ? _valueShortMinXStr :
                        movVMcTble.Min_max_flag == 7 ? _valueShortMinAStr : ""))));

                    // Flags for notes in Cycle Time
                    if (movVMcTble.Min_max_flag == 1)
                    {
                        // Flags 1 and 3 to 7 each add a footnote keyed by their label. Flags -1
                        // (Max) and 2 (Min) show a label but add no footnote.
                        addFootnote3(fnDict3, "MinU");
                    }
                    else if (movVMcTble.Min_max_flag == 3)
                    {
                        addFootnote3(fnDict3, "MinP");
                    }
                    else if (movVMcTble.Min_max_flag == 4)
                    {
                        addFootnote3(fnDict3, "MinV");
                    }
                    else if (movVMcTble.Min_max_flag == 5)
                    {
                        addFootnote3(fnDict3, "MinD");
                    }
                    else if (movVMcTble.Min_max_flag == 6)
                    {
                        addFootnote3(fnDict3, "MinX");
                    }
                    else if (movVMcTble.Min_max_flag == 7)
                    {
                        addFootnote3(fnDict3, "MinA");
                    }
                    tablerowgroupCriticalMov.Rows.Add(tr);
                }
                else if (x.Mov_Type == 1)
                {
                    // Pedestrian rows follow the vehicle row layout. The OD id becomes the
                    // pedestrian display id, and the movement-class cell is left empty.
                    var movPed = (Output_movement_ped_gp)x.Mov;

                    tr = new TableRow();
                    tr.Cells.Add(createValueCell(x.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(movPed.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Type 4 pedestrian movements show the dash in place of an origin label; other
                    // types look up the short leg-orientation resource for their origin.
                    var originNameFromDict = movPed.Output_movement_ped.Movement_ped.Type == 4 ? _valueNAStr : $"{base.TryFindResource("enumLegOrientationsShort_" + movPed.Output_movement_ped.Movement_ped.Origin)}";
                    tr.Cells.Add(createValueCell(string.Format("{0}", originNameFromDict), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell($"{movPed.Greenperiod}", TextAlignment.Left, enumSITableCellSuperscript.Superscript)); // Green period)

                    // Grn, AMB, RG start and ending phase
                    Phase pedGrnStartPhase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.Start_phase);
                    Phase pedGrnEndingPhase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == movPed.End_phase);

                    tr.Cells.Add(createValueCell(pedGrnStartPhase != null ? pedGrnStartPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(pedGrnEndingPhase != null ? pedGrnEndingPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    tr.Cells.Add(createValueCell(movPed.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    if (movPed.Adjusted_flow_ratio == 0)
                    {
                        flowRatioNA = true;
                        tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        tr.Cells.Add(createValueCell(movPed.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    }
                    tr.Cells.Add(createValueCell(movPed.Reqd_green_time_ratio != 0 ? movPed.Reqd_green_time_ratio.ToString("F3") : _valueNAStr, enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell(movPed.Reqd_time.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createSuperscriptCell(" " + (movPed.Min_max_flag == -1 ? _valueShortMaxStr :
                        (movPed.Min_max_flag == 0 ? "" :
                        movPed.Min_max_flag == 2 ? _valueShortMinStr :
                        movPed.Min_max_flag == 1 ? _valueShortMinUStr :
                        movPed.Min_max_flag == 3 ? _valueShortMinPStr :
                        movPed.Min_max_flag == 4 ? _valueShortMinVStr :
                        movPed.Min_max_flag == 5 ? _valueShortMinDStr :
                        movPed.Min_max_flag == 6 ? _valueShortMinXStr :
                        movPed.Min_max_flag == 7 ? _valueShortMinAStr : ""))));

                    // Flags for notes in Cycle Time
                    if (movPed.Min_max_flag == 1)
                    {
                        addFootnote3(fnDict3, "MinU");
                    }
                    else if (movPed.Min_max_flag == 3)
                    {
                        addFootnote3(fnDict3, "MinP");
                    }
                    else if (movPed.Min_max_flag == 4)
                    {
                        addFootnote3(fnDict3, "MinV");
                    }
                    else if (movPed.Min_max_flag == 5)
                    {
                        addFootnote3(fnDict3, "MinD");
                    }
                    else if (movPed.Min_max_flag == 6)
                    {
                        addFootnote3(fnDict3, "MinX");
                    }
                    else if (movPed.Min_max_flag == 7)
                    {
                        addFootnote3(fnDict3, "MinA");
                    }
                    tablerowgroupCriticalMov.Rows.Add(tr);
                }
                else
                {
                    // Critical Dummy mov in table
                    var criticalDummyMov = (Output_phase)x.Mov;

                    // Dummy rows are labelled "D" plus the site-level dummy number. They show the
                    // dash for origin, "Dummy" for the name, an empty class cell and a green
                    // period of "1".
                    var tr1 = new TableRow();
                    tr1.Cells.Add(createValueCell(x.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell("D" + x.Dummy_Mov_No, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // Grn, AMB, RG start and ending phase
                    Phase grnDummyStartPhase = criticalDummyMov.Phase;
                    Phase grnDummyEndingPhase = null;
                    // The ending phase is worked out again from the dummy's own output sequence,
                    // using the same wrap rule as at collection: last position goes to the first
                    // phase, otherwise to the next higher position.
                    if (criticalDummyMov.Position == criticalDummyMov.Output_sequence.SortedOutputPhases.Last().Position)
                    {
                        grnDummyEndingPhase = criticalDummyMov.Output_sequence.SortedOutputPhases.First().Phase;
                    }
                    else
                    {
                        grnDummyEndingPhase = criticalDummyMov.Output_sequence.SortedOutputPhases.FirstOrDefault(p => p.Position > criticalDummyMov.Position).Phase;
                    }

                    tr1.Cells.Add(createValueCell(grnDummyStartPhase != null ? grnDummyStartPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(grnDummyEndingPhase != null ? grnDummyEndingPhase.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // Lost time and required time come from the dummy-specific fields. Flow and
                    // green-time ratios are always the dash, aligned right.
                    tr1.Cells.Add(createValueCell(criticalDummyMov.Dummy_adj_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createValueCell(criticalDummyMov.Dummy_reqd_time.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    tr1.Cells.Add(createSuperscriptCell(" " + (criticalDummyMov.Dummy_min_max_flag == -1 ? _valueShortMaxStr :
                        (criticalDummyMov.Dummy_min_max_flag == 0 ? "" :
                        criticalDummyMov.Dummy_min_max_flag == 2 ? _valueShortMinStr :
                        criticalDummyMov.Dummy_min_max_flag == 1 ? _valueShortMinUStr :
                        criticalDummyMov.Dummy_min_max_flag == 3 ? _valueShortMinPStr :
                        criticalDummyMov.Dummy_min_max_flag == 4 ? _valueShortMinVStr :
                        criticalDummyMov.Dummy_min_max_flag == 5 ? _valueShortMinDStr :
                        criticalDummyMov.Dummy_min_max_flag == 6 ? _valueShortMinXStr :
                        criticalDummyMov.Dummy_min_max_flag == 7 ? _valueShortMinAStr : ""))));

                    // Any positive dummy flag sets flowRatioNA; a flag of -1 (Max) does not.
                    if (criticalDummyMov.Dummy_min_max_flag > 0)
                    {
                        flowRatioNA = true;
                    }

                    // Flags for notes in Cycle Time
                    if (criticalDummyMov.Dummy_min_max_flag == 1)
                    {
                        addFootnote3(fnDict3, "MinU");
                    }
                    else if (criticalDummyMov.Dummy_min_max_flag == 3)
                    {
                        addFootnote3(fnDict3, "MinP");
                    }
                    else if (criticalDummyMov.Dummy_min_max_flag == 4)
                    {
                        addFootnote3(fnDict3, "MinV");
                    }
                    else if (criticalDummyMov.Dummy_min_max_flag == 5)
                    {
                        addFootnote3(fnDict3, "MinD");
                    }
                    else if (criticalDummyMov.Dummy_min_max_flag == 6)
                    {
                        addFootnote3(fnDict3, "MinX");
                    }
                    else if (criticalDummyMov.Dummy_min_max_flag == 7)
                    {
                        addFootnote3(fnDict3, "MinA");
                    }
                    tablerowgroupCriticalMov.Rows.Add(tr1);
                }

                // Checked after every row. Once flowRatioNA is true, each later row calls
                // addFootnote3 again, and addFootnote3 ignores the repeated key.
                if (flowRatioNA)
                {
                    addFootnote3(fnDict3, "Min/Max");
                }
            }

            // Calc totals of lost time, flow ratio, green time ratio and required time
            tr = new TableRow();
            // Alternate row brush from resources; the as-cast gives null when the resource is
            // missing or not a Brush.
            tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            // Merge col count = 8 means umeber of cols -1
            TableCell totalTurnBayOverviewCell = new TableCell(new Paragraph(new Run("Total")));
            // Spanning 8 columns covers intersection through end phase. The next four cells then
            // sit under lost time, flow ratio, green ratio and required time, and the final empty
            // cell sits under the flag column: 8 + 5 = 13 columns.
            totalTurnBayOverviewCell.ColumnSpan = 8;
            totalTurnBayOverviewCell.Padding = new Thickness(0, 3, 0, 0);
            totalTurnBayOverviewCell.TextAlignment = TextAlignment.Right;
            tr.Cells.Add(totalTurnBayOverviewCell);

            // Sums vehicle, pedestrian and collected dummy lost times; only dummies with a
            // positive flag were collected. For example, 4.0 + 3.0 + a dummy 2.0 gives 9.0.
            float totalLostTime = SortedMovsMC.Sum(i => i.Adjusted_lost_time) + SortedMovsMCPed.Sum(i => i.Adjusted_lost_time) + SortedDummyPhases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_adj_lost_time);
            tr.Cells.Add(createValueCell(totalLostTime.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

            // Dummies have no flow ratio and are left out. For example, 0.250 + 0.180 prints
            // 0.430, and a total of exactly zero prints the dash.
            float totalFlowRatio = SortedMovsMC.Sum(i => i.Adjusted_flow_ratio) + SortedMovsMCPed.Sum(i => i.Adjusted_flow_ratio);
            if (totalFlowRatio == 0)
            {
                tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                tr.Cells.Add(createValueCell(totalFlowRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));
            }

            float totalGreenTimeRatio = SortedMovsMC.Sum(i => i.Reqd_green_time_ratio) + SortedMovsMCPed.Sum(i => i.Reqd_green_time_ratio);
            tr.Cells.Add(createValueCell(totalGreenTimeRatio == 0 ? _valueNAStr : totalGreenTimeRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));

            // Required time, unlike the ratios, includes the collected dummies.
            float totalReqdTime = SortedMovsMC.Sum(i => i.Reqd_time) + SortedMovsMCPed.Sum(i => i.Reqd_time) + SortedDummyPhases.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_reqd_time);
            tr.Cells.Add(createValueCell(totalReqdTime.ToString("F1"), enumSITableCellSuperscript.Superscript));
            // Empty cell under the flag column.
            tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(tr);

            // Cycle time header
            var cycleTimeHeaderRow = new TableRow();
            // Spanning 3 columns and 2 rows, this cell also covers the first three columns of the
            // values row below. That places the four values under Minimum, Maximum, Practical and
            // Chosen.
            TableCell cycleTimeCell = new TableCell(new Paragraph(new Run(base.TryFindResource("reportTimingAnalysisCycleTime") as string)));
            cycleTimeCell.ColumnSpan = 3;
            cycleTimeCell.RowSpan = 2;
            cycleTimeCell.Padding = new Thickness(0, 3, 0, 0);
            cycleTimeCell.TextAlignment = TextAlignment.Left;
            cycleTimeHeaderRow.Cells.Add(cycleTimeCell);
            cycleTimeHeaderRow.Cells.Add(createValueCell(base.TryFindResource("reportTimingAnalysisMinimum") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeHeaderRow.Cells.Add(createValueCell(base.TryFindResource("reportTimingAnalysisMaximum") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeHeaderRow.Cells.Add(createValueCell(base.TryFindResource("reportTimingAnalysisPractical") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeHeaderRow.Cells.Add(createValueCell(base.TryFindResource("reportTimingAnalysisChosen") as string, enumSITableCellSuperscript.Superscript));
            tablerowgroupCriticalMov.Rows.Add(cycleTimeHeaderRow);

            // Cycle time values
            tr = new TableRow();
            // All cycle-time values come from the first site in SortedNetworkSites only.
            Outputset firstSiteOutput = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.FirstOrDefault());
            tr.Cells.Add(createValueCell(firstSiteOutput.CurrentOutputSequence.Cycle_time_minimum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

            // Maximum flag 0 prints the value. Flag 1 prints "NA" with the "NA" footnote. Flag 2
            // or more prints the value with a "＊" superscript and footnote. A negative flag adds
            // no cell.
            if (firstSiteOutput.CurrentOutputSequence.Cycle_time_maximum_flag == 0)
            {
                tr.Cells.Add(createValueCell(firstSiteOutput.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else if (firstSiteOutput.CurrentOutputSequence.Cycle_time_maximum_flag == 1)
            {
                tr.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                // addFootnote3 gives this key a fixed resource name of its own.
                addFootnote3(fnDict3, "NA");
            }
            else if (firstSiteOutput.CurrentOutputSequence.Cycle_time_maximum_flag >= 2)
            {
                tr.Cells.Add(createRightSuperscriptCell("＊", firstSiteOutput.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), TextAlignment.Right));
                addFootnote3(fnDict3, "＊");
            }

            // A Largeyu_flag of 1 replaces the practical cycle time with "****" and its footnote;
            // any other value prints the practical cycle time.
            if (firstSiteOutput.CurrentOutputSequence.Largeyu_flag == 1)
            {
                tr.Cells.Add(createValueAlMCCell("****", TextAlignment.Right));
                addFootnote3(fnDict3, "****");
            }
            else
            {
                tr.Cells.Add(createValueCell(firstSiteOutput.CurrentOutputSequence.Cycle_time_practical.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }

            // Compared after lowercasing. When the option text matches, only the chosen cycle time
            // is shown. Otherwise the chosen value gets right padding, and the option text follows
            // in a cell spanning 4 columns.
            if (getCycleTimeOptionStr().ToLower().Equals(" (site practical cycle time)"))
            {
                tr.Cells.Add(createValueCell(firstSiteOutput.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                TableCell chosenCycleTimeCell = createValueCell(firstSiteOutput.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), new Thickness(0, 0, 5, 0));
                tr.Cells.Add(chosenCycleTimeCell);

                string cycleTimeOption = getCycleTimeOptionStr();
                // Keeps the text before the last newline. With lines "A", "B", "C" the cell shows
                // "A" and "B". A newline at index 0, or no newline, leaves the text whole.
                int newLineIndex = cycleTimeOption.LastIndexOf(Environment.NewLine);
                if (newLineIndex > 0)
                {
                    cycleTimeOption = cycleTimeOption.Substring(0, newLineIndex);
                }

                TableCell cycleTimeOptionCell = createValueCell(cycleTimeOption, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                cycleTimeOptionCell.ColumnSpan = 4;
                tr.Cells.Add(cycleTimeOptionCell);
            }

            tablerowgroupCriticalMov.Rows.Add(tr);
            // Runs after every row is added, so the padding also reaches the totals and cycle-time
            // rows.
            applyRowLeftRightPadding(tablerowgroupCriticalMov);

            foreach (var sortedMov in SortedNetowkCCGMovs)
            {
                sortedMov.Site = null;
            }
            SortedNetowkCCGMovs.Clear();
        }

        /// <summary>
        /// The first call for a key stores its text, and later calls with the same key do nothing.
        /// "NA" maps to a fixed cycle-maximum resource. The six Min labels map to movement-timing
        /// footnote resources, so "MinU" maps to
        /// reportTimingAnalysisMovementTimingInformationFootnote_MinU. Every other key, such as
        /// "Min/Max", "＊" or "****", maps to reportTimingAnalysisFootnote_ plus the key. A missing
        /// resource stores null through the as-cast.
        /// </summary>
        private void addFootnote3(SortedDictionary<string, string> fnDict3, string key)
        {
            if (fnDict3.ContainsKey(key) == true)
                return;

            switch (key)
            {
                case "NA":
                    // The format string has no placeholder, so the resource name stays the same
                    // whatever the key.
                    fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_cycmax_1", key)) as string);
                    return;
                case "MinP":
                case "MinU":
                case "MinX":
                case "MinV":
                case "MinD":
                case "MinA":
                    fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisMovementTimingInformationFootnote_{0}", key)) as string);
                    return;
                default:
                    fnDict3.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
                    return;
            }
        }

        /// <summary>
        /// Puts the text in a run with the left-superscript style, followed by an empty run with
        /// the superscript style, and applies the given alignment. It is used for the "****"
        /// practical-cycle-time cell.
        /// </summary>
        private TableCell createValueAlMCCell(string text, TextAlignment align)
        {
            var p = new Paragraph();
            var r1 = new Run($"{text}") { Style = TryFindResource("outputReportStyleRunLeftSuperscript") as Style };
            p.Inlines.Add(r1);
            var r = new Run("") { Style = TryFindResource("outputReportStyleRunSuperscript") as Style };
            p.Inlines.Add(r);
            p.TextAlignment = align;
            return new TableCell(p);
        }

        /// <summary>
        /// One run styled as a left superscript, with no alignment set on the paragraph. It is used
        /// for the flag column, whose callers prefix the flag text with a space.
        /// </summary>
        private TableCell createSuperscriptCell(string flag)
        {
            var p = new Paragraph();
            var r1 = new Run($"{flag}") { Style = TryFindResource("outputReportStyleRunLeftSuperscript") as Style };
            p.Inlines.Add(r1);
            return new TableCell(p);
        }
    }
}
