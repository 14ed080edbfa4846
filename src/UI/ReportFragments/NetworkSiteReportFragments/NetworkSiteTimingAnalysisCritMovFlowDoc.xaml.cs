/*
 * Builds the critical-movement section of a site timing report as WPF flow-document rows. It
 * gathers critical vehicle and pedestrian green-period entries and critical dummy phases from the
 * site's current output set. These are sorted by start phase, kind and end phase, and written as
 * one twelve-cell row each, followed by a total row and cycle-time rows. Footnote markers met
 * along the way are collected in a sorted dictionary that CreateDocumentContent turns into
 * footnote rows when footnotes are visible. While a network is assigned, the document listens for
 * signal-timing option changes. It then re-reads the shared number format field and rebuilds.
 */
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Collections.Generic;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteTimingAnalysisCritMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {

        #region Private variables

        /// <summary>
        /// Placeholder for values that do not apply: zero flow or green-time ratios, the dummy
        /// rows' ratio cells, the dummy origin-destination cell and the origin of pedestrian
        /// movements of Type 4.
        /// </summary>
        private string _valueNAStr = "–";
        /// <summary>
        /// Fixed text for the movement-name column of pedestrian rows, whose movement-class column
        /// is left blank.
        /// </summary>
        private string _valueShortPedStr = "Ped";
        /// <summary>
        /// Fixed text for the movement-name column of dummy rows.
        /// </summary>
        private string _valueDummyStr = "Dummy";
        /// <summary>
        /// Labels for the last column of each row. They are chosen from Min_max_flag or
        /// Dummy_min_max_flag: -1 gives Max, 2 gives Min, 1/3/4/5/6/7 give
        /// MinU/MinP/MinV/MinD/MinX/MinA, and 0 or any other value gives an empty label.
        /// </summary>
        private string _valueShortMinStr = "Min";
        private string _valueShortMaxStr = "Max";
        private string _valueShortMinPStr = "MinP";
        private string _valueShortMinUStr = "MinU";
        private string _valueShortMinXStr = "MinX";
        private string _valueShortMinVStr = "MinV";
        private string _valueShortMinDStr = "MinD";
        private string _valueShortMinAStr = "MinA";

        /// <summary>
        /// The number format is read when the document is created and again when the option
        /// changes.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        #endregion

        #region Constructor

        /// <summary>
        /// InitializeComponent loads the XAML part of the class, which provides the named elements
        /// used below (trTiming, paraTiming and the two table row groups). The constructor itself
        /// adds no table rows.
        /// </summary>
        public NetworkSiteTimingAnalysisCritMovFlowDoc()
        {
            InitializeComponent();
        }

        #endregion
        


        #region Protected methods
        
        /// <summary>
        /// Update document when site changes
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribe from UserSettingsManager event:
            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

            // Base method (calls UpdateDocumentStatic & create document):
            base.NetworkPropertyChanged(args);

            // Subscribe to UserSettingsManager event:
            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        
        /// <summary>
        /// Recreate document when site output option changes
        /// </summary>
        /// <param name="args"></param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base method:
            base.SiteOutputOptionPropertyChanged(args);

            // Change background:
            trTiming.Background = GetSiteOutputOptionBrush();

            // Change paragraph style (affects paragraph text):
            paraTiming.Style = GetSiteOutputOptionParaStyle();
        }


    /// <summary>
    /// Called when any property of the UserReportTemplateReportFragment changes.
    /// Updates the document.
    /// </summary>
    /// <param name="args"></param>
    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base method (calls UpdateDocumentStatic & create document):
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuilds only when a network is assigned. CreateDocumentContent reads
            // NetworkSite.SiteOutputset, so it needs a site to work on.
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Attached in NetworkPropertyChanged when a network is set and detached when it is
        /// replaced. This keeps the event from holding handlers from earlier assignments.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The cached format must be refreshed before the rebuild, because every time and
            // cycle-time cell below is formatted through this field.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // Update the report using new options:
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds with the current settings and takes nothing from the event arguments.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Update the report using new options:
            CreateDocumentContent();
        }

        #endregion

        /// <summary>
        /// Delegate method
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no output set there are no results to show. The method returns and leaves
            // whatever rows the tables already hold.
            Outputset outputset = NetworkSite.SiteOutputset;

            if (outputset == null)
                return;

            // Footnote texts keyed by their marker. The SortedDictionary makes the footnote rows
            // come out in key order, not in the order the markers were first met.
            // populateCriticalMovTable fills it through addFootnote3.
            var fnDict3 = new SortedDictionary<string, string>();

            // Returns before either table is cleared, because populateCriticalMovTable relies on
            // CurrentOutputSequence being non-null.
            if (outputset.CurrentOutputSequence == null)
                return;

            // Fills the main table and records every footnote marker used by its rows, so it must
            // run before the footnote rows are built.
            populateCriticalMovTable(fnDict3);

            bool footnotesVisible;

            // A report-template fragment, when present, decides footnote visibility instead of the
            // standard report settings.
            if (UserRepTemplateReportFragment != null)
            {
                bool? footnoteSetting = UserRepTemplateReportFragment.FootnotesVisible;

                footnotesVisible = footnoteSetting.Value;
            }
            else
            {
                // Check if the report fragment settings specify that footnotes are visible...

                var fragmentsetting = 
                    UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 111).FirstOrDefault().
                    StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11103).FirstOrDefault();

                // Otherwise visibility comes from the standard report settings entry with ReportID
                // 111 and its fragment setting with ReportFragmentID 11103.
                footnotesVisible = fragmentsetting.FootnotesVisible;
            }

            // Cleared on every rebuild, so footnotes from an earlier run disappear even when
            // footnotes are now hidden.
            tablerowgroupFootNoteCriticalMov.Rows.Clear();

            // If footnotes are not visible leave them cleared:
            if (!footnotesVisible)
                return;

            // One row per distinct marker: a number cell from createFootNoteNumCell and a
            // left-aligned text cell. For example, if "NA" and "MinU" were both added, each
            // appears once, in key order.
            foreach (var fn in fnDict3)
            {
                var tr = new TableRow();
                tr.Cells.Add(createFootNoteNumCell(fn.Key));

                var footnote = new Paragraph(new Run(fn.Value));
                footnote.TextAlignment = TextAlignment.Left;

                tr.Cells.Add(new TableCell(footnote));

                tablerowgroupFootNoteCriticalMov.Rows.Add(tr);
            }
        }

        /// <summary>
        /// Expects NetworkSite.SiteOutputset and its CurrentOutputSequence to be non-null, which
        /// CreateDocumentContent checks before calling. Rows are added in this order: movement
        /// rows, then the total row, then the cycle-time header row and its value row. Each marker
        /// used goes into fnDict3 through addFootnote3.
        /// </summary>
        private void populateCriticalMovTable(SortedDictionary<string, string> fnDict3)
        {
            // These hold deferred LINQ queries. Each Sum below runs its query again over the
            // output set instead of reusing the rows built earlier.
            IEnumerable<Output_movement_vehicle_od_mc_gp> vehOutputmovementods = null;
            IEnumerable<Output_movement_ped_gp> pedOutputmovementpeds = null;
            IEnumerable<Output_phase> outputdummyList = null;

            // The same objects CreateDocumentContent checked for null; outputseq is also reached
            // later as outputset.CurrentOutputSequence.
            Outputset outputset = NetworkSite.SiteOutputset;
            Output_sequence outputseq = outputset.CurrentOutputSequence;

            List<SortedMov> sortedMoveList = null;

            // Cleared first, so an early return with no critical movements leaves the table empty
            // rather than stale.
            tablerowgroupCriticalMov.Rows.Clear();

            // Flattens vehicle origin-destination movements into their movement classes and then
            // into green-period entries, keeping only entries flagged Critical_mov.
            vehOutputmovementods = outputset.Output_movement_vehicle_ods_exists.
                  SelectMany(m => m.SortedExistingOutputMovVehODMCs).
                  SelectMany(i => i.Output_movement_vehicle_od_mc_gps.
                  Where(m => m.Critical_mov == true));

            // Keeps critical pedestrian green-period entries only when their pedestrian movement
            // exists.
            pedOutputmovementpeds = outputset.CurrentVersionOutputMovementPeds.
                SelectMany(i => i.Output_movement_ped_gps.
                  Where(m => m.Critical_mov == true && m.Output_movement_ped.Movement_ped.Exists));

            // Total adjusted flow ratio over vehicle and pedestrian entries only; dummy phases add
            // nothing. For example, 0.250 + 0.300 + 0.120 gives 0.670 in the total row.
            float totalAdjFR = vehOutputmovementods.Sum(i => i.Adjusted_flow_ratio) +
                               pedOutputmovementpeds.Sum(i => i.Adjusted_flow_ratio);

            // Set when a vehicle or pedestrian row has a zero flow ratio, or a dummy row has a
            // positive min/max flag. Once set it stays true, so the "Min/Max" footnote is
            // requested after that row and every later one. addFootnote3 keeps only the first
            // request.
            bool dummyInMovementList = false;

            // All phases with a dummy, in SortedOutputPhases order. Only those with a positive
            // Critical_dummy_mov_flag become rows, but every one of them advances the dummy
            // number.
            outputdummyList = outputseq.SortedOutputPhases.Where(i => i.Has_dummy == true);

            // Wraps each movement with its start phase, end phase and a kind code (0 vehicle, 1
            // pedestrian, 2 dummy) so that the three kinds can be sorted together.
            sortedMoveList = new List<SortedMov>();

            foreach (Output_movement_vehicle_od_mc_gp i in vehOutputmovementods)
            {
                SortedMov m = new SortedMov();
                m.Mov = i;
                m.Start_phase = i.Start_phase;
                m.End_phase = i.End_phase;
                m.Mov_Type = 0;
                sortedMoveList.Add(m);
            }

            foreach (Output_movement_ped_gp i in pedOutputmovementpeds)
            {
                SortedMov m = new SortedMov();
                m.Mov = i;
                m.Start_phase = i.Start_phase;
                m.End_phase = i.End_phase;
                m.Mov_Type = 1;
                sortedMoveList.Add(m);

            }
            // Counts every dummy phase, critical or not, so a dummy's label keeps its place in the
            // sequence. For example, with dummies at positions 2, 4 and 6 where only the one at 6
            // is critical, the single dummy row is labelled D3.
            int dum_num = 0;
            using (var enumerate = outputdummyList.GetEnumerator())
            {
                while (enumerate.MoveNext())
                {
                    var outputDummyMov = enumerate.Current;
                    dum_num++;
                    if (outputDummyMov.Critical_dummy_mov_flag > 0)
                    {
                        SortedMov m = new SortedMov();
                        m.Mov = outputDummyMov;
                        m.Start_phase = outputDummyMov.Position;
                        // A dummy's end phase is the next position after it, wrapping to the first
                        // phase when the dummy is on the last one. With positions 1, 2 and 3: a
                        // dummy at 2 ends at 3, and a dummy at 3 ends at 1. Last() is treated as
                        // the highest position.
                        m.End_phase = outputDummyMov.Position < outputseq.SortedOutputPhases.Last().Position ?
                            outputseq.SortedOutputPhases.FirstOrDefault(i => i.Position > outputDummyMov.Position).Position :
                            outputseq.SortedOutputPhases.First().Position;
                        m.Mov_Type = 2;
                        m.Dummy_Mov_No = dum_num;

                        sortedMoveList.Add(m);
                    }
                }
            }

            // Nothing to show without critical movements:
            if (!sortedMoveList.Any())
                return;

            // Rows with the same start phase list vehicles before pedestrians before dummies, and
            // are then ordered by end phase. The enumerator is taken explicitly so that the
            // finally block can dispose it.
            var enumerableSortedMoveList = sortedMoveList.OrderBy(i => i.Start_phase).
                    ThenBy(i => i.Mov_Type).
                    ThenBy(i => i.End_phase).GetEnumerator();

            try
            {
                while (enumerableSortedMoveList.MoveNext())
                {
                    var i = enumerableSortedMoveList.Current;

                    TableRow tr;

                    // Every case writes the same twelve cells: id, origin_destination, name,
                    // class, green period, start phase name, end phase name, lost time, flow
                    // ratio, green-time ratio, required time and min/max label. The total row
                    // spans the same twelve columns.
                    switch (i.Mov_Type)
                    {
                        case 0: // vehicle

                            var criticalmovmcgp = (Output_movement_vehicle_od_mc_gp)i.Mov;
                            tr = new TableRow();

                            // All value cells use the superscript style argument, and the min/max
                            // label is added with createSuperscriptCell.
                            tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Origin and destination are looked up as resources named
                            // "enumLegOrientationsShort_" plus the enum value. A missing resource
                            // makes TryFindResource return null, which string.Format writes as an
                            // empty side of the underscore.
                            tr.Cells.Add(createValueCell(
                                string.Format("{0}_{1}",
                               TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin.ToString()),
                          TryFindResource("enumLegOrientationsShort_" + criticalmovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Destination.ToString())), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(criticalmovmcgp.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(criticalmovmcgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Phase names are found by matching Position in the sequence's phases.
                            // A position with no matching phase leaves that cell blank.
                            var phaseStart = outputseq.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.Start_phase);
                            var phaseEnd = outputseq.Sequence.Phases.FirstOrDefault(p => p.Position == criticalmovmcgp.End_phase);

                            tr.Cells.Add(createValueCell((phaseStart != null) ? phaseStart.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell((phaseEnd != null) ? phaseEnd.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(
                              criticalmovmcgp.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // A zero adjusted flow ratio is shown as the placeholder and triggers
                            // the shared "Min/Max" footnote.
                            if (criticalmovmcgp.Adjusted_flow_ratio == 0)
                            {
                                dummyInMovementList = true;
                                tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                // Ratios always use three decimals (0.2468 shows as "0.247").
                                // Times use the user's number format instead.
                                tr.Cells.Add(createValueCell(criticalmovmcgp.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }

                            if (criticalmovmcgp.Reqd_green_time_ratio != 0)
                                tr.Cells.Add(createValueCell(criticalmovmcgp.Reqd_green_time_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            else
                                tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(criticalmovmcgp.Reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // The leading space separates the label from the previous cell's
                            // value. The mapping is the one listed at the label fields.
                            tr.Cells.Add(createSuperscriptCell(" " +
                              ((criticalmovmcgp.Min_max_flag == -1) ? _valueShortMaxStr :
                              (criticalmovmcgp.Min_max_flag == 0) ? "" :
                              (criticalmovmcgp.Min_max_flag == 2) ? _valueShortMinStr :
                              (criticalmovmcgp.Min_max_flag == 1) ? _valueShortMinUStr :
                              (criticalmovmcgp.Min_max_flag == 3) ? _valueShortMinPStr :
                              (criticalmovmcgp.Min_max_flag == 4) ? _valueShortMinVStr :
                              (criticalmovmcgp.Min_max_flag == 5) ? _valueShortMinDStr :
                              (criticalmovmcgp.Min_max_flag == 6) ? _valueShortMinXStr :
                              (criticalmovmcgp.Min_max_flag == 7) ? _valueShortMinAStr :
                              ""), TextAlignment.Left));

                            // Only the lettered Min variants get a footnote of their own. Plain
                            // Min (2) and Max (-1) get none here.
                            if (criticalmovmcgp.Min_max_flag == 1)
                                addFootnote3(fnDict3, "MinU");
                            if (criticalmovmcgp.Min_max_flag == 3)
                                addFootnote3(fnDict3, "MinP");
                            if (criticalmovmcgp.Min_max_flag == 4)
                                addFootnote3(fnDict3, "MinV");
                            if (criticalmovmcgp.Min_max_flag == 5)
                                addFootnote3(fnDict3, "MinD");
                            if (criticalmovmcgp.Min_max_flag == 6)
                                addFootnote3(fnDict3, "MinX");
                            if (criticalmovmcgp.Min_max_flag == 7)
                                addFootnote3(fnDict3, "MinA");

                            tablerowgroupCriticalMov.Rows.Add(tr);

                            break;

                        case 1: // pedestrian

                            var criticalPedgp = (Output_movement_ped_gp)i.Mov;
                            tr = new TableRow();

                            tr.Cells.Add(createValueCell(criticalPedgp.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Pedestrian movements of Type 4 show the placeholder instead of an
                            // origin leg.
                            tr.Cells.Add(createValueCell(string.Format("{0}", (criticalPedgp.Output_movement_ped.Movement_ped.Type != 4) ?
                                TryFindResource("enumLegOrientationsShort_" + criticalPedgp.Output_movement_ped.Movement_ped.Origin.ToString()) :
                                _valueNAStr), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Pedestrian rows have no destination, so the name column carries
                            // "Ped" and the class column stays empty.
                            tr.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Start and end phases are resolved by position the same way as for
                            // vehicle rows.
                            tr.Cells.Add(createValueCell(criticalPedgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            var phaseStartPed = outputseq.Sequence.Phases.FirstOrDefault(p => p.Position == criticalPedgp.Start_phase);
                            var phaseEndPed = outputseq.Sequence.Phases.FirstOrDefault(p => p.Position == criticalPedgp.End_phase);

                            tr.Cells.Add(createValueCell((phaseStartPed != null) ? phaseStartPed.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell((phaseEndPed != null) ? phaseEndPed.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(
                              criticalPedgp.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Same zero-ratio rule as for vehicle rows; it also triggers the
                            // shared "Min/Max" footnote.
                            if (criticalPedgp.Adjusted_flow_ratio == 0)
                            {
                                dummyInMovementList = true;
                                tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tr.Cells.Add(createValueCell(criticalPedgp.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }

                            if (criticalPedgp.Reqd_green_time_ratio != 0)
                                tr.Cells.Add(createValueCell(criticalPedgp.Reqd_green_time_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            else
                                tr.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));


                            tr.Cells.Add(createValueCell(criticalPedgp.Reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Same flag-to-label mapping as the vehicle case.
                            tr.Cells.Add(createSuperscriptCell(" " +
                                ((criticalPedgp.Min_max_flag == -1) ? _valueShortMaxStr :
                                (criticalPedgp.Min_max_flag == 0) ? "" :
                                (criticalPedgp.Min_max_flag == 2) ? _valueShortMinStr :
                                (criticalPedgp.Min_max_flag == 1) ? _valueShortMinUStr :
                                (criticalPedgp.Min_max_flag == 3) ? _valueShortMinPStr :
                                (criticalPedgp.Min_max_flag == 4) ? _valueShortMinVStr :
                                (criticalPedgp.Min_max_flag == 5) ? _valueShortMinDStr :
                                (criticalPedgp.Min_max_flag == 6) ? _valueShortMinXStr :
                                (criticalPedgp.Min_max_flag == 7) ? _valueShortMinAStr :
                                ""), TextAlignment.Left));

                            // Same per-flag footnotes as the vehicle case.
                            if (criticalPedgp.Min_max_flag == 1)
                                addFootnote3(fnDict3, "MinU");
                            if (criticalPedgp.Min_max_flag == 3)
                                addFootnote3(fnDict3, "MinP");
                            if (criticalPedgp.Min_max_flag == 4)
                                addFootnote3(fnDict3, "MinV");
                            if (criticalPedgp.Min_max_flag == 5)
                                addFootnote3(fnDict3, "MinD");
                            if (criticalPedgp.Min_max_flag == 6)
                                addFootnote3(fnDict3, "MinX");
                            if (criticalPedgp.Min_max_flag == 7)
                                addFootnote3(fnDict3, "MinA");

                            tablerowgroupCriticalMov.Rows.Add(tr);

                            break;


                        case 2: // dummy

                            var criticalDummyMov = (Output_phase)i.Mov;
                            tr = new TableRow();

                            // Dummy id is "D" followed by the count kept in Dummy_Mov_No, e.g.
                            // "D2".
                            tr.Cells.Add(createValueCell("D" + i.Dummy_Mov_No, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // The green-period column holds a fixed "1" for dummy rows.
                            tr.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            var phaseDummy = criticalDummyMov.Phase;
                            Phase phaseNext = null;

                            // Finds the following phase with the same wrap-around rule used for
                            // End_phase in the sort key, but reads the Phase object to get its
                            // name.
                            if (criticalDummyMov.Position != outputset.CurrentOutputSequence.SortedOutputPhases.Last().Position)
                            {
                                phaseNext = outputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position > criticalDummyMov.Position).Phase;
                            }
                            else
                            {
                                phaseNext = outputset.CurrentOutputSequence.SortedOutputPhases.First().Phase;
                            }

                            // The dummy's own phase fills the start column and the following phase
                            // fills the end column.
                            tr.Cells.Add(createValueCell((phaseDummy != null) ? phaseDummy.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell((phaseNext != null) ? phaseNext.Name : "", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            // Dummy rows take their times from the phase's Dummy_adj_lost_time and
                            // Dummy_reqd_time. These are also the only dummy values added into the
                            // totals.
                            tr.Cells.Add(createValueCell(
                              criticalDummyMov.Dummy_adj_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Dummies carry no flow ratio or green-time ratio, so both cells hold
                            // the placeholder, right-aligned.
                            tr.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tr.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createValueCell(
                              criticalDummyMov.Dummy_reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            tr.Cells.Add(createSuperscriptCell(" " +
                                ((criticalDummyMov.Dummy_min_max_flag == -1) ? _valueShortMaxStr :
                                (criticalDummyMov.Dummy_min_max_flag == 0) ? "" :
                                (criticalDummyMov.Dummy_min_max_flag == 2) ? _valueShortMinStr :
                                (criticalDummyMov.Dummy_min_max_flag == 1) ? _valueShortMinUStr :
                                (criticalDummyMov.Dummy_min_max_flag == 3) ? _valueShortMinPStr :
                                (criticalDummyMov.Dummy_min_max_flag == 4) ? _valueShortMinVStr :
                                (criticalDummyMov.Dummy_min_max_flag == 5) ? _valueShortMinDStr :
                                (criticalDummyMov.Dummy_min_max_flag == 6) ? _valueShortMinXStr :
                                (criticalDummyMov.Dummy_min_max_flag == 7) ? _valueShortMinAStr :
                                ""), TextAlignment.Left));

                            // For dummies, any positive flag, including plain Min (2), triggers
                            // the shared "Min/Max" footnote. For movements, the trigger is a zero
                            // flow ratio instead.
                            if (criticalDummyMov.Dummy_min_max_flag > 0)
                                dummyInMovementList = true;

                            if (criticalDummyMov.Dummy_min_max_flag == 1)
                                addFootnote3(fnDict3, "MinU");
                            if (criticalDummyMov.Dummy_min_max_flag == 3)
                                addFootnote3(fnDict3, "MinP");
                            if (criticalDummyMov.Dummy_min_max_flag == 4)
                                addFootnote3(fnDict3, "MinV");
                            if (criticalDummyMov.Dummy_min_max_flag == 5)
                                addFootnote3(fnDict3, "MinD");
                            if (criticalDummyMov.Dummy_min_max_flag == 6)
                                addFootnote3(fnDict3, "MinX");
                            if (criticalDummyMov.Dummy_min_max_flag == 7)
                                addFootnote3(fnDict3, "MinA");

                            tablerowgroupCriticalMov.Rows.Add(tr);

                            break;

                    }

                    // Checked after every row. Because the flag never resets, the request repeats,
                    // and addFootnote3 ignores the repeats.
                    if (dummyInMovementList)
                        addFootnote3(fnDict3, "Min/Max");
                }
            }
            finally
            {
                // Disposes the sorted enumerator even if building a row throws.
                enumerableSortedMoveList.Dispose();
            }

            #region Total row

            // The background brush comes from a resource; a missing resource leaves the row
            // without a background.
            var totalRow = new TableRow();
            totalRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            var totalCell = new TableCell(new Paragraph(new Run("Total")));
            // The label spans the first seven columns, so the five cells that follow sit under
            // lost time, flow ratio, green-time ratio, required time and the min/max label.
            totalCell.ColumnSpan = 7;
            totalCell.Padding = new Thickness(0, 3, 0, 0);
            totalCell.TextAlignment = TextAlignment.Right;
            totalRow.Cells.Add(totalCell);

            // Lost time summed over critical vehicle and pedestrian entries plus critical dummies
            // only. For example, 4 + 5 + 3 gives 12, formatted with the user format.
            totalRow.Cells.Add(createValueCell(
                (vehOutputmovementods.Sum(i => i.Adjusted_lost_time) +
                  pedOutputmovementpeds.Sum(i => i.Adjusted_lost_time) +
                  outputdummyList.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_adj_lost_time))
                   .ToString(_formatTimingResults),
                   enumSITableCellSuperscript.Superscript));

            // A zero total flow ratio is shown as the placeholder, like a zero on a single row.
            if (totalAdjFR == 0)
                totalRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            else
            {
                totalRow.Cells.Add(createValueCell(totalAdjFR.ToString("F3"), enumSITableCellSuperscript.Superscript));
            }

            // Dummies have no green-time ratio, so only vehicle and pedestrian entries add to this
            // total.
            var reqdGreenTimeRatio = vehOutputmovementods.Sum(i => i.Reqd_green_time_ratio) + pedOutputmovementpeds.Sum(i => i.Reqd_green_time_ratio);

            totalRow.Cells.Add(createValueCell(reqdGreenTimeRatio == 0 ? _valueNAStr : reqdGreenTimeRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));

            // Required time includes critical dummies, filtered the same way as the lost-time
            // total.
            totalRow.Cells.Add(createValueCell(
                (vehOutputmovementods.Sum(i => i.Reqd_time) +
                  pedOutputmovementpeds.Sum(i => i.Reqd_time) +
                  outputdummyList.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_reqd_time))
                   .ToString(_formatTimingResults),
                   enumSITableCellSuperscript.Superscript));

            // Empty cell under the min/max label column.
            totalRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(totalRow);

            #endregion

            #region Cycle time rows

            // Header row: the title cell spans two columns and two rows. The next row's four
            // values therefore start in the third column, under the Minimum, Maximum, Practical
            // and Chosen headings.
            var cycleTimeRow = new TableRow();

            var cycleTimeCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisCycleTime") as string)));
            cycleTimeCell.ColumnSpan = 2;
            cycleTimeCell.RowSpan = 2;
            cycleTimeCell.Padding = new Thickness(0, 3, 0, 0);
            cycleTimeCell.TextAlignment = TextAlignment.Left;
            cycleTimeRow.Cells.Add(cycleTimeCell);

            cycleTimeRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMinimum") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMaximum") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisPractical") as string, enumSITableCellSuperscript.Superscript));
            cycleTimeRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisChosen") as string, enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(cycleTimeRow);

            var minRow = new TableRow();

            // Value row in heading order: minimum, maximum, practical and then chosen cycle time.
            minRow.Cells.Add(createValueCell(outputseq.Cycle_time_minimum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

            // Maximum cycle time:
            if (outputseq.Cycle_time_maximum_flag == 0)
            {
                // Cycle_time_maximum_flag 0 shows the plain maximum.
                minRow.Cells.Add(createValueCell(outputseq.Cycle_time_maximum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else if (outputseq.Cycle_time_maximum_flag == 1)
            {
                // Flag 1 shows "NA" in place of a value and adds the "NA" footnote.
                minRow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));

                addFootnote3(fnDict3, "NA");
            }
            else if (outputseq.Cycle_time_maximum_flag >= 2)
            {

                // Flag 2 or above shows the value with the full-width asterisk as a superscript
                // marker. The footnote text for that marker depends on the flag value.
                minRow.Cells.Add(createRightSuperscriptCell(
                            "＊",
                            outputseq.Cycle_time_maximum.ToString(_formatTimingResults),
                                                   TextAlignment.Right));

                addFootnote3(fnDict3, "＊");
            }

            // Practical cycle time:
            if (outputseq.Largeyu_flag == 1)
            {
                // Largeyu_flag 1 replaces the practical cycle time with the "****" marker and its
                // footnote.
                minRow.Cells.Add(createValueAlMCCell("****", TextAlignment.Right));

                addFootnote3(fnDict3, "****");
            }
            else
            {
                minRow.Cells.Add(createValueCell(outputseq.Cycle_time_practical.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }

            // Chosen cycle time:
            if (getCycleTimeOptionStr().ToLower().Equals(" (site practical cycle time)"))
            {
                // When the chosen option text, lowercased, equals " (site practical cycle time)"
                // exactly (leading space and parentheses included), only the value is shown.
                minRow.Cells.Add(createValueCell(outputseq.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                // Otherwise the value gets a right padding and is followed by the option text.
                minRow.Cells.Add(createValueCell(outputseq.Cycle_time.ToString(_formatTimingResults), new Thickness(0, 0, 5, 0)));

                string cycleTimeOptionStr = getCycleTimeOptionStr();

                // Keeps only the text before the last line break, so "A\r\nB" becomes "A". A line
                // break at index 0, or none at all, leaves the text unchanged.
                int strindex = cycleTimeOptionStr.LastIndexOf(Environment.NewLine);
                if (strindex > 0)
                {
                    cycleTimeOptionStr = cycleTimeOptionStr.Substring(0, strindex);
                }

                var cycleTimeOptionCell = createValueCell(cycleTimeOptionStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                // The option text spans four columns to the right of the chosen value.
                cycleTimeOptionCell.ColumnSpan = 4;
                minRow.Cells.Add(cycleTimeOptionCell);
            }

            tablerowgroupCriticalMov.Rows.Add(minRow);

            #endregion

            // Runs once after all rows exist, so the total and cycle-time rows get the same left
            // and right padding as the movement rows.
            applyRowLeftRightPadding(tablerowgroupCriticalMov);
        }

        /// <summary>
        /// The first call for a key fixes its text, and later calls return at once. Text comes from
        /// a resource chosen by the key, and TryFindResource yields null when that resource is
        /// missing.
        /// </summary>
        private void addFootnote3(SortedDictionary<string, string> fnDict3, string key)
        {
            // Each footnote is added only once:
            if (fnDict3.ContainsKey(key))
                return;

            // Substitute the keys with specific values:
            switch (key)
            {
                // "NA" marks a maximum cycle time of flag 1 and always uses the same resource.
                case "NA": // used for Cycle time max
                    fnDict3.Add(key,
                        TryFindResource("reportTimingAnalysisFootnote_cycmax_1") as string);
                    return;

                // The asterisk's text is read from a resource named by the current
                // Cycle_time_maximum_flag, e.g. flag 2 gives "reportTimingAnalysisFootnote_2".
                // Only the first flag seen in a build is used.
                case "＊":
                    fnDict3.Add(key,
                        TryFindResource($"reportTimingAnalysisFootnote_{NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time_maximum_flag}") as string);
                    return;

                // The lettered Min keys use the movement-timing footnote resources, e.g. "MinU"
                // gives "reportTimingAnalysisMovementTimingInformationFootnote_MinU".
                case "MinP":
                case "MinD":
                case "MinV":
                case "MinU":
                case "MinX":
                case "MinA":
                    // Add Min/Max footnote
                    fnDict3.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
                    return;

                // Any other key, such as "Min/Max" or "****", is appended to
                // "reportTimingAnalysisFootnote_", giving for example
                // "reportTimingAnalysisFootnote_****".
                default:
                    fnDict3.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string); // Add as normal footnote
                    break;
            }
        }
    }
}
