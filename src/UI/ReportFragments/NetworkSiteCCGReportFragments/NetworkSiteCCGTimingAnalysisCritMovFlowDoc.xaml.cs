/*
 * Builds a report table listing the critical movements of every site in a network, plus a totals
 * row, a cycle-time block and footnotes for the abbreviations used. CreateDocumentContent drives
 * each rebuild. It calls populateCriticalMovTable, which gathers critical vehicle, pedestrian and
 * dummy movements from each site's output set, sorts them, writes one row each and records
 * footnote keys through addFootnote3 into a shared SortedDictionary. CreateDocumentContent then
 * writes that dictionary as footnote rows, unless the report settings hide footnotes. Rebuilds are
 * triggered when the network or report-template property changes and when the signal timing output
 * options change, which also refreshes the cached number format.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using Application = System.Windows.Application;
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGTimingAnalysisCritMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Fixed labels used by the table: the dash fills cells that have no value, and the short
        /// Min/Max labels are picked from a movement's min/max flag for the last column of each
        /// row.
        /// </summary>
        private string _valueNAStr = "–";
        private string _valueDummyStr = "Dummy";
        private string _valueShortPedStr = "Ped";
        private string _valueShortMinStr = "Min";
        private string _valueShortMaxStr = "Max";
        private string _valueShortMinPStr = "MinP";
        private string _valueShortMinUStr = "MinU";
        private string _valueShortMinXStr = "MinX";
        private string _valueShortMinVStr = "MinV";
        private string _valueShortMinDStr = "MinD";
        private string _valueShortMinAStr = "MinA";

        /// <summary>
        /// The number format for timing values is read when the document is created and again
        /// when the option changes.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        /// <summary>
        /// Designer-generated elements such as tablerowgroupCriticalMov and
        /// tablerowgroupFootNoteCriticalMov exist only after InitializeComponent has run.
        /// </summary>
        public NetworkSiteCCGTimingAnalysisCritMovFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the options-changed handler attached only while a network is assigned. When a
        /// network is replaced, the old subscription is dropped first so the handler is never
        /// attached twice. The base handling runs between the two steps.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // A non-null old value means this document subscribed when that value was assigned, so
            // the matching unsubscription is done here.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkCCGPropertyChanged(args);

            // Subscribes only for a non-null new value, so clearing the network leaves the
            // document with no subscription.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Rebuilds the content after a template fragment is assigned or changed, because the
        /// footnote visibility may now come from that template.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {

            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a network there is no output to read, so the rebuild is skipped.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Refreshes the cached format before rebuilding, so every timing value in the new table
        /// uses the option that was just changed.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document with no other state change when this handler is raised.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        
        /// <summary>
        /// Fills the critical movement table first and only then writes the footnotes, because the
        /// footnote keys are collected while the rows are built. If the network has no output, it
        /// returns at once and leaves whatever rows the tables already held.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (NetworkCCG.Network.NetworkOutput == null)
            {
                return;
            }

            // The sorted dictionary keeps footnotes unique by key and lists them in key order,
            // whatever order the rows added them in.
            var footnoteList = new SortedDictionary<string, string>();
            // The movement table is always populated, even when footnotes end up hidden below.
            populateCriticalMovTable(footnoteList);

            //footnote
            if (UserRepTemplateReportFragment != null)
            {
                // A template fragment, when present, decides footnote visibility on its own and
                // the standard report settings are not consulted.
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    // Hidden footnotes still need their old rows removed, or rows from an earlier
                    // rebuild would stay on screen.
                    tablerowgroupFootNoteCriticalMov.Rows.Clear();
                    return;
                }
            }
            //find Settings of custom CC/CE Report
            else if (!UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 111)
                .StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == 11103)
                .FootnotesVisible)
            {
                // Without a template, visibility comes from the standard report settings entry
                // with report ID 111 and fragment ID 11103. When that entry hides footnotes, the
                // old rows are cleared just as in the template case.
                tablerowgroupFootNoteCriticalMov.Rows.Clear();
                return;
            }

            // Old footnote rows are cleared before the new ones are written, so a rebuild never
            // duplicates them.
            tablerowgroupFootNoteCriticalMov.Rows.Clear();

            // Each entry becomes a two-cell row: the key as the footnote marker (for example
            // "MinP" or "＊") and the resource text as its explanation.
            foreach (var fn in footnoteList)
            {
                var tableRow = new TableRow();

                tableRow.Cells.Add(createFootNoteNumCell(fn.Key));

                // The footnote text can be null when addFootnote3 found no string resource for its
                // key.
                var para = new Paragraph(new Run(fn.Value)) { TextAlignment = TextAlignment.Left };
                tableRow.Cells.Add(new TableCell(para));

                tablerowgroupFootNoteCriticalMov.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Gathers the critical movements of all sites into one list of SortedMovCCG wrappers. It
        /// also keeps typed side lists of vehicle, pedestrian and dummy items, which feed the
        /// totals row. It then writes one row per movement, a totals row and the cycle-time rows,
        /// and adds footnote keys to fnDict3 as flags are met.
        /// </summary>
        private void populateCriticalMovTable(SortedDictionary<string, string> fnDict3)
        {
            // Mov_Type tells the row writer how to cast Mov: 0 is a vehicle movement, 1 a
            // pedestrian movement and 2 a dummy phase.
            var allCriticalMovs = new List<SortedMovCCG>();
            var allCriticalMovVehs = new List<Output_movement_vehicle_od_mc_gp>();
            var allCriticalMovPeds = new List<Output_movement_ped_gp>();
            var allCriticalMovDummyMovs = new List<Output_phase>();

            // Old movement rows are cleared before anything is added, so an empty result leaves an
            // empty table rather than stale rows.
            tablerowgroupCriticalMov.Rows.Clear();

            foreach (var networkSite in NetworkCCG.SortedNetworkSites)
            {
                // Pedestrian green periods count only if they are flagged critical and their
                // pedestrian movement exists.
                var outputMovementPeds = networkSite.SiteOutputset.CurrentVersionOutputMovementPeds
                    .SelectMany(i => i.Output_movement_ped_gps
                        .Where(m => m.Critical_mov && m.Output_movement_ped.Movement_ped.Exists));
                // Every phase with a dummy is kept here, critical or not, because the dummy
                // numbering below counts all of them.
                var outputDummyMovs = networkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases
                    .Where(i => i.Has_dummy);
                // Vehicle green periods are drawn from the existing origin-destination movements
                // and their movement classes, keeping only those flagged critical.
                var outputMovementVehicleODMCs = networkSite.SiteOutputset.Output_movement_vehicle_ods_exists
                    .SelectMany(m => m.SortedExistingOutputMovVehODMCs)
                    .SelectMany(i => i.Output_movement_vehicle_od_mc_gps.Where(m => m.Critical_mov));

                if (outputMovementPeds.Any())
                {
                    foreach (var movement in outputMovementPeds)
                    {
                        var sortedMov = new SortedMovCCG
                        {
                            Site = networkSite.Site,
                            Mov = movement,
                            Start_phase = movement.Start_phase,
                            End_phase = movement.End_phase,
                            Mov_Type = 1
                        };
                        allCriticalMovs.Add(sortedMov);
                        allCriticalMovPeds.Add(movement);
                    }
                }
                if (outputMovementVehicleODMCs.Any())
                {
                    foreach (var movement in outputMovementVehicleODMCs)
                    {
                        var sortedMov = new SortedMovCCG
                        {
                            Site = networkSite.Site,
                            Mov = movement,
                            Start_phase = movement.Start_phase,
                            End_phase = movement.End_phase,
                            Mov_Type = 0
                        };
                        allCriticalMovs.Add(sortedMov);
                        allCriticalMovVehs.Add(movement);
                    }
                }
                // Dummy phases are walked only when at least one of them is critical; otherwise
                // the site adds no dummy rows.
                if (outputDummyMovs.Any(i => i.Critical_dummy_mov_flag > 0))
                {
                    // dummyMovNo counts every dummy phase in phase order, including non-critical
                    // ones. If the first dummy phase is not critical and the second is, the second
                    // is labelled D2.
                    int dummyMovNo = 0;
                    foreach (var outputDummyMov in outputDummyMovs)
                    {
                        dummyMovNo++;
                        if (outputDummyMov.Critical_dummy_mov_flag > 0)
                        {
                            SortedMovCCG sortedMov = new SortedMovCCG();
                            sortedMov.Site = networkSite.Site;
                            sortedMov.Mov = outputDummyMov;
                            sortedMov.Start_phase = outputDummyMov.Position;
                            // The end phase is the next phase in the sequence, wrapping round to
                            // the first after the last. With phases at positions 1, 2 and 3, a
                            // dummy at position 2 ends at 3, and a dummy at position 3 ends at 1.
                            sortedMov.End_phase = outputDummyMov.Position < networkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Last().Position
                                ? networkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.FirstOrDefault(i => i.Position > outputDummyMov.Position).Position
                                : networkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.First().Position;
                            sortedMov.Mov_Type = 2;
                            sortedMov.Dummy_Mov_No = dummyMovNo;
                            // A critical dummy is added only if no earlier dummy entry in the list
                            // has the same start and end positions. The list spans all sites seen
                            // so far, so a match from an earlier site also blocks it.
                            if (allCriticalMovs.Find(m => m.Mov_Type == sortedMov.Mov_Type
                                                          && m.Start_phase == sortedMov.Start_phase
                                                          && m.End_phase == sortedMov.End_phase) == null)
                            {
                                allCriticalMovs.Add(sortedMov);
                                allCriticalMovDummyMovs.Add(outputDummyMov);
                            }
                        }
                    }
                }
            }

            // With no critical movements there are no rows, totals or cycle-time block at all.
            // Reaching the code below therefore means at least one site was iterated.
            if (!allCriticalMovs.Any())
            {
                return;
            }

            // Once set, this flag stays true for the rest of the loop. It is set by a vehicle or
            // pedestrian row with a zero adjusted flow ratio, or by a dummy with a positive
            // min/max flag.
            bool addMinMaxFootnote = false;
            // Rows are ordered by start phase position, then vehicle before pedestrian before
            // dummy, then end phase position. Site is not a sort key, so rows of different sites
            // are mixed by phase position.
            var groupedMov = allCriticalMovs
                .OrderBy(i => i.Start_phase).ThenBy(i => i.Mov_Type).ThenBy(i => i.End_phase);
            foreach (var CriticalMov in groupedMov)
            {
                switch (CriticalMov.Mov_Type)
                {
                    // Vehicle row: site, display OD id, origin_destination leg labels, OD name,
                    // movement class, green period, start and end phase names, then the four
                    // timing values and a flag cell, thirteen cells in all.
                    case 0:
                        {
                            var CriticalMovmcgp = (Output_movement_vehicle_od_mc_gp)CriticalMov.Mov;
                            var tableRow = new TableRow();

                            tableRow.Cells.Add(createValueCell(CriticalMov.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // The leg labels come from resources keyed by orientation, giving for
                            // example "<origin label>_<destination label>". A missing resource
                            // leaves that side empty in the formatted text.
                            tableRow.Cells.Add(createValueCell(string.Format("{0}_{1}",
                                TryFindResource("enumLegOrientationsShort_" + CriticalMovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin),
                                TryFindResource("enumLegOrientationsShort_" + CriticalMovmcgp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Destination)), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // Phase names are looked up by position in currentOutputSequence. A
                            // position with no matching phase gives an empty cell instead of an
                            // error.
                            var startphase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == CriticalMovmcgp.Start_phase);
                            var endphase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == CriticalMovmcgp.End_phase);

                            tableRow.Cells.Add(createValueCell(startphase != null ? startphase.Name : "",
                                TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(endphase != null ? endphase.Name : "",
                                TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // A zero adjusted flow ratio is shown as the dash and also requests
                            // the general Min/Max footnote. Non-zero ratios are shown with three
                            // decimals, for example 0.4567 as "0.457".
                            if (CriticalMovmcgp.Adjusted_flow_ratio == 0)
                            {
                                addMinMaxFootnote = true;
                                tableRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }

                            // A zero required green time ratio is shown as the dash but, unlike
                            // the flow ratio, requests no footnote.
                            if (CriticalMovmcgp.Reqd_green_time_ratio == 0)
                            {
                                tableRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(CriticalMovmcgp.Reqd_green_time_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }
                            tableRow.Cells.Add(createValueCell((CriticalMovmcgp.Reqd_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Maps the flag to a label: -1 Max, 1 MinU, 2 Min, 3 MinP, 4 MinV, 5
                            // MinD, 6 MinX, 7 MinA. Any other value leaves only a leading space.
                            tableRow.Cells.Add(createSuperscriptCell(" " +
                                                               (CriticalMovmcgp.Min_max_flag == -1? _valueShortMaxStr : 
                                                                  (CriticalMovmcgp.Min_max_flag == 1? _valueShortMinUStr :
                                                                     (CriticalMovmcgp.Min_max_flag == 2? _valueShortMinStr :
                                                                        (CriticalMovmcgp.Min_max_flag == 3? _valueShortMinPStr :
                                                                           (CriticalMovmcgp.Min_max_flag == 4? _valueShortMinVStr :
                                                                              (CriticalMovmcgp.Min_max_flag == 5? _valueShortMinDStr :
                                                                                 (CriticalMovmcgp.Min_max_flag == 6? _valueShortMinXStr :
                                                                                    (CriticalMovmcgp.Min_max_flag == 7? _valueShortMinAStr :
                                                                                       "")))))))) , TextAlignment.Left));

                            // Each Min variant except plain Min (2) gets its own footnote, and Max
                            // (-1) gets none. Repeated keys are ignored by addFootnote3.
                            if (CriticalMovmcgp.Min_max_flag == 7) addFootnote3(fnDict3, "MinA");
                            if (CriticalMovmcgp.Min_max_flag == 3) addFootnote3(fnDict3, "MinP");
                            if (CriticalMovmcgp.Min_max_flag == 1) addFootnote3(fnDict3, "MinU");
                            if (CriticalMovmcgp.Min_max_flag == 4) addFootnote3(fnDict3, "MinV");
                            if (CriticalMovmcgp.Min_max_flag == 6) addFootnote3(fnDict3, "MinX");
                            if (CriticalMovmcgp.Min_max_flag == 5) addFootnote3(fnDict3, "MinD");
                            tablerowgroupCriticalMov.Rows.Add(tableRow);

                            break;
                        }
                    // Pedestrian row with the same thirteen-cell layout as a vehicle row. The name
                    // column holds the Ped label and the class column is left empty.
                    case 1:
                        {
                            var CriticalPedgp = (Output_movement_ped_gp)CriticalMov.Mov;
                            var tableRow = new TableRow();

                            tableRow.Cells.Add(createValueCell(CriticalMov.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalPedgp.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // A pedestrian movement of type 4 shows the dash instead of an origin
                            // leg label.
                            tableRow.Cells.Add(createValueCell(string.Format("{0}",
                                CriticalPedgp.Output_movement_ped.Movement_ped.Type != 4
                                    ? TryFindResource("enumLegOrientationsShort_" +
                                                      CriticalPedgp.Output_movement_ped.Movement_ped.Origin)
                                    : _valueNAStr), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(_valueShortPedStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalPedgp.Greenperiod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            var Pedstartphase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == CriticalPedgp.Start_phase);
                            var Pedendphase = currentOutputSequence.Sequence.Phases.FirstOrDefault(p => p.Position == CriticalPedgp.End_phase);

                            tableRow.Cells.Add(createValueCell(Pedstartphase != null ? Pedstartphase.Name : "", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(Pedendphase != null ? Pedendphase.Name : "", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            tableRow.Cells.Add(createValueCell(CriticalPedgp.Adjusted_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Same zero handling as vehicle rows: a zero flow ratio shows the dash
                            // and requests the Min/Max footnote.
                            if (CriticalPedgp.Adjusted_flow_ratio == 0)
                            {
                                addMinMaxFootnote = true;
                                tableRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(CriticalPedgp.Adjusted_flow_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }

                            if (CriticalPedgp.Reqd_green_time_ratio == 0)
                            {
                                tableRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
                            }
                            else
                            {
                                tableRow.Cells.Add(createValueCell(CriticalPedgp.Reqd_green_time_ratio.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            }
                            tableRow.Cells.Add(createValueCell((CriticalPedgp.Reqd_time).ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Same flag-to-label mapping as for vehicle rows.
                            tableRow.Cells.Add(createSuperscriptCell(" " +
                                                               (CriticalPedgp.Min_max_flag == -1 ? _valueShortMaxStr :
                                                                    (CriticalPedgp.Min_max_flag == 1 ? _valueShortMinUStr :
                                                                        (CriticalPedgp.Min_max_flag == 2 ? _valueShortMinStr :
                                                                            (CriticalPedgp.Min_max_flag == 3 ? _valueShortMinPStr :
                                                                                (CriticalPedgp.Min_max_flag == 4 ? _valueShortMinVStr :
                                                                                    (CriticalPedgp.Min_max_flag == 5 ? _valueShortMinDStr :
                                                                                        (CriticalPedgp.Min_max_flag == 6 ? _valueShortMinXStr :
                                                                                            (CriticalPedgp.Min_max_flag == 7 ? _valueShortMinAStr :
                                                                                                "")))))))), TextAlignment.Left));

                            if (CriticalPedgp.Min_max_flag == 7) addFootnote3(fnDict3, "MinA");
                            if (CriticalPedgp.Min_max_flag == 3) addFootnote3(fnDict3, "MinP");
                            if (CriticalPedgp.Min_max_flag == 1) addFootnote3(fnDict3, "MinU");
                            if (CriticalPedgp.Min_max_flag == 4) addFootnote3(fnDict3, "MinV");
                            if (CriticalPedgp.Min_max_flag == 6) addFootnote3(fnDict3, "MinX");
                            if (CriticalPedgp.Min_max_flag == 5) addFootnote3(fnDict3, "MinD");

                            tablerowgroupCriticalMov.Rows.Add(tableRow);

                            break;
                        }
                    // Dummy row: the id is "D" plus the dummy number, the leg column shows the
                    // dash, the name is Dummy and the green period is fixed at "1".
                    case 2:
                        {
                            var CriticalDummyMov = (Output_phase)CriticalMov.Mov;
                            var tableRow = new TableRow();

                            tableRow.Cells.Add(createValueCell(CriticalMov.Site.Intersectionid, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("D" + CriticalMov.Dummy_Mov_No, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                            // The end phase uses the same wrap-round rule as when the entry was
                            // collected, but reads the phase objects from the dummy's own output
                            // sequence rather than positions.
                            var Dummystartphase = CriticalDummyMov.Phase;
                            Phase Dummyendphase = null;

                            if (CriticalDummyMov.Position == CriticalDummyMov.Output_sequence.SortedOutputPhases.Last().Position)
                            {
                                Dummyendphase = CriticalDummyMov.Output_sequence.SortedOutputPhases.First().Phase;
                            }
                            else
                            {
                                Dummyendphase = CriticalDummyMov.Output_sequence.SortedOutputPhases.FirstOrDefault(p => p.Position > CriticalDummyMov.Position).Phase;
                            }

                            tableRow.Cells.Add(createValueCell(Dummystartphase != null ? Dummystartphase.Name : "",
                                TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(Dummyendphase != null ? Dummyendphase.Name : "",
                                TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            // Dummy rows report only lost time and required time. Their flow and
                            // required ratio columns always show the dash.
                            tableRow.Cells.Add(createValueCell(CriticalDummyMov.Dummy_adj_lost_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(CriticalDummyMov.Dummy_reqd_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                            // Dummy rows map Dummy_min_max_flag to the same labels as the other
                            // row types.
                            tableRow.Cells.Add(createSuperscriptCell(" " +
                                                               (CriticalDummyMov.Dummy_min_max_flag == -1 ? _valueShortMaxStr :
                                                                    (CriticalDummyMov.Dummy_min_max_flag == 1 ? _valueShortMinUStr :
                                                                        (CriticalDummyMov.Dummy_min_max_flag == 2 ? _valueShortMinStr :
                                                                            (CriticalDummyMov.Dummy_min_max_flag == 3 ? _valueShortMinPStr :
                                                                                (CriticalDummyMov.Dummy_min_max_flag == 4 ? _valueShortMinVStr :
                                                                                    (CriticalDummyMov.Dummy_min_max_flag == 5 ? _valueShortMinDStr :
                                                                                        (CriticalDummyMov.Dummy_min_max_flag == 6 ? _valueShortMinXStr :
                                                                                            (CriticalDummyMov.Dummy_min_max_flag == 7 ? _valueShortMinAStr :
                                                                                                "")))))))) , TextAlignment.Left));

                            // Any positive dummy flag, including plain Min (2), requests the
                            // general Min/Max footnote, while negative values do not.
                            if (CriticalDummyMov.Dummy_min_max_flag > 0) addMinMaxFootnote = true;

                            if (CriticalDummyMov.Dummy_min_max_flag == 7) addFootnote3(fnDict3, "MinA");
                            if (CriticalDummyMov.Dummy_min_max_flag == 3) addFootnote3(fnDict3, "MinP");
                            if (CriticalDummyMov.Dummy_min_max_flag == 6) addFootnote3(fnDict3, "MinX");
                            if (CriticalDummyMov.Dummy_min_max_flag == 4) addFootnote3(fnDict3, "MinV");
                            if (CriticalDummyMov.Dummy_min_max_flag == 1) addFootnote3(fnDict3, "MinU");
                            if (CriticalDummyMov.Dummy_min_max_flag == 5) addFootnote3(fnDict3, "MinD");
                            tablerowgroupCriticalMov.Rows.Add(tableRow);

                            break;
                        }
                }

                // Runs after every row, but only the first call with the flag set adds the key,
                // because addFootnote3 skips existing keys.
                if (addMinMaxFootnote) addFootnote3(fnDict3, "Min/Max");
            }


            // Totals row: a "Total" label spanning the eight leading columns, then lost time, flow
            // ratio, required ratio and required time, and an empty flag cell, so it lines up with
            // the movement rows.
            var totalRow = new TableRow();
            totalRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

            TableCell cell = new TableCell(new Paragraph(new Run("Total")));
            cell.ColumnSpan = 8;
            cell.Padding = new System.Windows.Thickness(0, 3, 0, 0);
            cell.TextAlignment = TextAlignment.Center;
            totalRow.Cells.Add(cell);

            //Adj. Lost Time (sec)
            float totalAdjLostTime = allCriticalMovVehs.Sum(i => i.Adjusted_lost_time) +
                                      allCriticalMovPeds.Sum(i => i.Adjusted_lost_time) +
                                      allCriticalMovDummyMovs.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_adj_lost_time);
            totalRow.Cells.Add(createValueCell(totalAdjLostTime.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

            //"Adj. Total Flow Ratio y "
            float totalflowratio = allCriticalMovVehs.Sum(i => i.Adjusted_flow_ratio) +
                                     allCriticalMovPeds.Sum(i => i.Adjusted_flow_ratio);

            totalRow.Cells.Add(createValueCell(totalflowratio == 0 ? _valueNAStr : totalflowratio.ToString("F3"), enumSITableCellSuperscript.Superscript));

            //Reqd. Ratios 
            float totalReqdRatio = allCriticalMovVehs.Sum(i => i.Reqd_green_time_ratio) +
                                    allCriticalMovPeds.Sum(i => i.Reqd_green_time_ratio);
            if (totalReqdRatio == 0) totalRow.Cells.Add(createValueCell(_valueNAStr, enumSITableCellSuperscript.Superscript));
            else totalRow.Cells.Add(createValueCell(totalReqdRatio.ToString("F3"), enumSITableCellSuperscript.Superscript));

            //Green Time Reqd. (sec)
            var totalGreenTimeReqd = allCriticalMovVehs.Sum(i => i.Reqd_time) +
                                    allCriticalMovPeds.Sum(i => i.Reqd_time) +
                                    allCriticalMovDummyMovs.Where(i => i.Critical_dummy_mov_flag > 0).Sum(i => i.Dummy_reqd_time);
            totalRow.Cells.Add(createValueCell(totalGreenTimeReqd.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            totalRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(totalRow);

            // Header row for the cycle-time block. Its first cell spans three columns and two
            // rows, so the value row below fills only the columns to its right.
            var bufferRow = new TableRow();
            TableCell bufferCell = new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisCycleTime") as string)));
            bufferCell.ColumnSpan = 3;
            bufferCell.RowSpan = 2;
            bufferCell.Padding = new System.Windows.Thickness(0, 3, 0, 0);
            bufferCell.TextAlignment = TextAlignment.Left;
            bufferRow.Cells.Add(bufferCell);
            bufferRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMinimum") as string, enumSITableCellSuperscript.Superscript));
            bufferRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisMaximum") as string, enumSITableCellSuperscript.Superscript));
            bufferRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisPractical") as string, enumSITableCellSuperscript.Superscript));
            bufferRow.Cells.Add(createValueCell(TryFindResource("reportTimingAnalysisChosen") as string, enumSITableCellSuperscript.Superscript));

            tablerowgroupCriticalMov.Rows.Add(bufferRow);

            // cycle time get!!!!!!! for network
            var cycletimeRow = new TableRow();
            // Cycle-time values come from the output set of the first sorted site. The earlier
            // return for an empty list ensures a site exists here.
            var temp = NetworkCCG.SortedNetworkSites.FirstOrDefault().SiteOutputset;
            cycletimeRow.Cells.Add(createValueCell(temp.CurrentOutputSequence.Cycle_time_minimum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            // The maximum cycle time flag decides its cell: 0 shows the value, 1 shows "NA" with
            // the NA footnote, and 2 or more shows the value with a "＊" mark and footnote.
            if (temp.CurrentOutputSequence.Cycle_time_maximum_flag == 0)
            {
                cycletimeRow.Cells.Add(createValueCell(temp.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                if (temp.CurrentOutputSequence.Cycle_time_maximum_flag == 1)
                {
                    cycletimeRow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                    addFootnote3(fnDict3, "NA");
                }
                else if (temp.CurrentOutputSequence.Cycle_time_maximum_flag >= 2)
                {
                    cycletimeRow.Cells.Add(createRightSuperscriptCell("＊", temp.CurrentOutputSequence.Cycle_time_maximum.ToString(_formatTimingResults), TextAlignment.Center));
                    addFootnote3(fnDict3, "＊");
                }
            }
            // When Largeyu_flag is 1, the practical cycle time is replaced by "****" and a
            // footnote with that key.
            if (temp.CurrentOutputSequence.Largeyu_flag == 1)
            {
                cycletimeRow.Cells.Add(createValueAlMCCell("****", TextAlignment.Center));
                addFootnote3(fnDict3, "****");
            }
            else
            {
                cycletimeRow.Cells.Add(createValueCell(temp.CurrentOutputSequence.Cycle_time_practical.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            // create chosen cycle time cell
            if (getCycleTimeOptionStr().ToLower().Equals(" (site practical cycle time)"))
            {
                cycletimeRow.Cells.Add(createValueCell(temp.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
            }
            else
            {
                TableCell tc2;
                // Right padding separates the value from the option text cell that follows.
                tc2 = createValueCell(temp.CurrentOutputSequence.Cycle_time.ToString(_formatTimingResults), new System.Windows.Thickness(0, 0, 5, 0));
                cycletimeRow.Cells.Add(tc2);
                string News = getCycleTimeOptionStr();
                // Keeps only the text before the last line break. For example, "A" + NewLine + "B"
                // becomes "A". A string with no break, or whose only break is at index 0, is kept
                // whole.
                int strLen = News.LastIndexOf(Environment.NewLine);
                if (strLen > 0)
                {
                    News = News.Substring(0, strLen);
                }
                TableCell optionCell = createValueCell(News, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                // The option text spans four columns so it can run past the narrow value columns.
                optionCell.ColumnSpan = 4;
                cycletimeRow.Cells.Add(optionCell);
            }
            tablerowgroupCriticalMov.Rows.Add(cycletimeRow);
            // Padding is applied after every row, including the totals and cycle-time rows, has
            // been added.
            applyRowLeftRightPadding(tablerowgroupCriticalMov);

            // Each wrapper's Site reference is cleared and the list emptied once the rows are
            // built, since the table cells hold only formatted text.
            foreach (var sortedMov in allCriticalMovs)
            {
                sortedMov.Site = null;
            }
            allCriticalMovs.Clear();
        }

        /// <summary>
        /// Adds a footnote text for a key once; later calls with the same key leave the first text
        /// in place. The text comes from a resource whose name is built from the key, and it is
        /// null when no string resource exists.
        /// </summary>
        private void addFootnote3(SortedDictionary<string, string> fnDict3, string key)
        {
            if (fnDict3.ContainsKey(key))
                return;

            switch (key)
            {
                // The NA key uses a fixed resource for the maximum cycle time footnote rather than
                // a name built from the key.
                case "NA":
                    fnDict3.Add(key,
                        TryFindResource("reportTimingAnalysisFootnote_cycmax_1") as string);
                    break;
                // Min variant keys use the movement timing prefix, so "MinP" looks up
                // "reportTimingAnalysisMovementTimingInformationFootnote_MinP".
                case "MinP":
                case "MinU":
                case "MinX":
                case "MinV":
                case "MinD":
                case "MinA":
                    fnDict3.Add(key,
                        TryFindResource(string.Format("reportTimingAnalysisMovementTimingInformationFootnote_{0}",
                            key)) as string);
                    break;
                // Other keys such as "Min/Max", "＊" and "****" are appended to the general prefix,
                // for example "reportTimingAnalysisFootnote_Min/Max".
                default:
                    fnDict3.Add(key,
                        TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
                    break;
            }
        }

    }
}
