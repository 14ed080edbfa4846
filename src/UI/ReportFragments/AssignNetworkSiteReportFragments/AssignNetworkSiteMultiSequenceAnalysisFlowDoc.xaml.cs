/*
 * Builds a WPF flow-document table that compares a site's multi-sequence analysis results. Each
 * sequence gets one title row and one value row, and there is one column per visible variable run
 * plus the network's performance-measure column. The property-change overrides and the scheme and
 * settings event handlers all lead to CreateDocumentContent. That method clears everything,
 * settles a default sort, then runs PopulateTableHeaders, PopulateContent and the footnote and
 * description steps in that order. fnDict is the shared state: the header and content builders
 * register footnote markers in it as they run, and the footnote table is built from it afterwards.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMultiSequenceAnalysisFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteMultiSequenceAnalysisFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Variable run IDs that may get a column. A visible run is shown only if its ID is in this
        /// set, while the performance-measure column is shown whatever its visibility or
        /// membership.
        /// </summary>
        enumSIVariableRunIDs[] columnIDsIncluded;
        /// <summary>
        /// Maps a footnote marker to its footnote text. addFootnote fills it during a rebuild and
        /// PopulateFootnotes reads it afterwards; the sorted dictionary orders footnotes by key,
        /// not by the order markers were met.
        /// </summary>
        SortedDictionary<string, string> fnDict;
        /// <summary>
        /// Number format for the cycle time column. It is read once in the constructor, so a later
        /// change to that setting shows only in a newly created fragment.
        /// </summary>
        string _formatTimingResults;

        public AssignNetworkSiteMultiSequenceAnalysisFlowDoc()
        {
            // The columns the sequence rows fill (all variable run results but the worst movement
            // delay and the level of service).
            columnIDsIncluded = Enum.GetValues<enumSIVariableRunIDs>()
                .Where(id => id != enumSIVariableRunIDs.DelayWorstMov && id != enumSIVariableRunIDs.LOS).ToArray();
            fnDict = new SortedDictionary<string, string>();
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // InitializeComponent creates the named XAML elements (tables, rows, runs, cells) that
            // every builder writes to, so no rebuild can run before this call.
            InitializeComponent();
        }

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Rebuilds only when both the old and new sort fields are positive.
            // CreateDocumentContent replaces a negative SortField with a default, and that first
            // assignment therefore does not start a nested rebuild in the middle of building; a
            // mapped value of 0 does not rebuild either.
            if ((int)args.OldValue > 0 && (int)args.NewValue > 0)
                CreateDocumentContent();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The first assignment from null, made inside CreateDocumentContent, does not rebuild;
            // only a change between two set values, such as true to false, does.
            if (((bool?)args.OldValue).HasValue && ((bool?)args.NewValue).HasValue)
                CreateDocumentContent();
        }

        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            // The column set and the delay description both depend on the variable run options, so
            // the whole report is rebuilt.
            CreateDocumentContent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // The static settings event is detached together with the old scheme's event, so
            // switching schemes leaves one subscription of each. A new EventHandler for the same
            // target and method compares equal, so -= removes the earlier one.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= new EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                (args.OldValue as AssignScheme).OutputAssignSchemeChanged -= NwSite_OutputsetChanged;

            }
            if (AssignScheme != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += new EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                AssignScheme.OutputAssignSchemeChanged += NwSite_OutputsetChanged;

                // The rebuild runs only when a new scheme is present.
                CreateDocumentContent();
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The template fragment decides whether footnotes are shown, so any change to it
            // rebuilds the report.
            CreateDocumentContent();
        }

        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the rebuild synchronously on the thread that owns this
                // document, as WPF document elements require, and blocks the raising thread until
                // it ends. Any exception is discarded, so it never reaches the code that raised
                // the event.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateDocumentContent();
                }));
            }
            catch { }
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Only the sequence row's brush and paragraph style are refreshed here; an output
            // option change does not rebuild the table.
            trSeq.Background = GetSiteOutputOptionBrush();
            paraSeq.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            // Each guard returns before ClearReport, so while any required input is missing the
            // previous content stays in place.
            if (NetworkSite == null)
                return;

            if (NetworkSite.Site == null)
                return;

            if (SiteOutput == null)
                return;

            if (AssignScheme == null)
                return;

            // Clearing first also empties fnDict, so markers from the previous build cannot carry
            // into the new footnote table.
            ClearReport();

            // A negative SortField means no sort column has been chosen yet. It defaults to the
            // performance-measure column; for example, Performance_measure 4 maps to variable run
            // ID 7.
            if (SortField < 0)
                SortField = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);

            if (!SortAscending.HasValue)
            {
                // perf holds a variable run ID, not a performance measure code. IDs 6, 8, 9 and 20
                // default to descending and every other ID to ascending; for example,
                // Performance_measure 6 maps to ID 8 and sorts descending.
                int perf = SortField;

                if (perf == 6 || (perf >= 8 && perf <= 9) || perf == 20)
                    SortAscending = false;
                else
                    SortAscending = true;
            }

            // Headers run first because they fix the table's column count, which PopulateContent
            // reads for the title cell span. Both steps register footnote markers, so the footnote
            // table is built after them.
            PopulateTableHeaders();
            PopulateContent();

            // A user report template, when present, decides footnote visibility; otherwise the
            // standard settings entry with report ID 126 and fragment ID 12601 decides it. Hiding
            // footnotes empties all footnote and description elements and returns before
            // generateReportDescription runs.
            if (UserRepTemplateReportFragment != null)
            {
                if (!UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    runNoteMissingParamsSite.Text = "";
                    rowgroupLOSMethodDescrip.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                    runFixedFootnote.Text = "";
                    return;
                }
            }
            else if (!UserSettingsManager.StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 126)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12601).FootnotesVisible)
            {
                runNoteMissingParamsSite.Text = "";
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                runFixedFootnote.Text = "";
                return;
            }

            // The missing-parameters note is set only when footnotes are shown.
            runNoteMissingParamsSite.Text = (TryFindResource("reportMultiSequenceMissingParamsNoteNetworkSite") as string);

            // The rows are cleared again just before filling, so the footnote table holds only the
            // markers gathered in this build.
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, fnDict);
            generateReportDescription();

            runFixedFootnote.Text = (TryFindResource("reportSiteMultiSequenceFootnote_1") as string);
        }

        private void ClearReport()
        {
            // Empties the three header rows and the content and footnote row groups. Columns, the
            // description row group and the text runs are left alone; later steps overwrite or
            // clear them.
            fnDict.Clear();
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }

        private void PopulateTableHeaders()
        {
            // How many columns are permitted?
            int count = tableMultiSeq.Columns.Count;
            // The performance-measure column is included even when hidden or outside
            // columnIDsIncluded. PopulateContent applies the same rule so its cells match the
            // headers.
            int perfMeasureColumn = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);
            int VariableCount = UserSettingsManager.Options_VariableRuns.Count(ovr =>
                                   (ovr.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)ovr.VariableRun_id))
                                   || ovr.VariableRun_id == perfMeasureColumn);

            // Add or remove columns until the table matches the number of variables
            while (count != VariableCount)
            {
                // Extra columns are removed from the end in one RemoveRange, while missing columns
                // are added one per pass. For example, 10 columns with 8 variables takes one pass
                // that removes indices 8 and 9; 5 columns with 8 variables takes three passes,
                // each adding one column.
                if (VariableCount < count)
                    tableMultiSeq.Columns.RemoveRange(VariableCount, count - VariableCount);
                else
                {
                    // Give the new column a width equal to 1 star and a fixed width equal to the default column width
                    TableColumnEnhanced column = new TableColumnEnhanced
                    {
                        PreferredWidth = new GridLength(1, GridUnitType.Star),
                        PreferredFixedWidth = new GridLength(45)
                    };
                    tableMultiSeq.Columns.Add(column);
                }

                // Fix up the column spans for the top row
                cellTableTitle.ColumnSpan = VariableCount;
                // The title cell span is updated only when the column count changes. count is
                // re-read from the table, so the loop ends once the two counts match.
                count = tableMultiSeq.Columns.Count;
            }

            // Populate the table header cells
            var variableColumns = UserSettingsManager.Options_VariableRuns
                .Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
                         || i.VariableRun_id == perfMeasureColumn);

            // Header order follows the enumeration order of Options_VariableRuns. PopulateContent
            // walks the same filtered sequence, so each value cell lands under its header.
            foreach (Options_VariableRun variable in variableColumns)
            {
                // The performance-measure column gets the "#" marker through the footnote variant
                // of the header builder, which also registers "#" in fnDict.
                bool perfMeasure = (perfMeasureColumn == variable.VariableRun_id);
                // Header text comes from a resource keyed by the ID; for example, ID 7 reads
                // "reportSiteMultiSequenceHeader_7". Some IDs add a suffix below.
                string headerKey = "reportSiteMultiSequenceHeader_" + variable.VariableRun_id;

                // For IDs 3 and 18, Percentile_queue_option 1 formats the resource text with the
                // network's Percentile_queue value, and option 2 uses the "_Ave" resource.
                if (variable.VariableRun_id == 3 || variable.VariableRun_id == 18)
                {
                    if (NetworkSite.Network.Percentile_queue_option == 1)
                    {
                        string header = string.Format(TryFindResource(headerKey) as string, NetworkSite.Network.Percentile_queue);
                        if (perfMeasure)
                            rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(header, "#", TextAlignment.Right, variable.VariableRun_id));
                        else
                            rowTableHeader.Cells.Add(createSortableTableHeaderCell(header, TextAlignment.Right, variable.VariableRun_id));
                    }
                    else if (NetworkSite.Network.Percentile_queue_option == 2)
                    {
                        if (perfMeasure)
                            rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(TryFindResource(headerKey + "_Ave") as string, "#", TextAlignment.Right, variable.VariableRun_id));
                        else
                            rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource(headerKey + "_Ave") as string, TextAlignment.Right, variable.VariableRun_id));
                    }
                }
                else if (variable.VariableRun_id == 2)
                {
                    // ID 2 reads the "_StL" resource when geometric delay is excluded and "_Ctl"
                    // otherwise.
                    if (NetworkSite.Network.Is_geometric_delay_excluded)
                    {
                        if (perfMeasure)
                            rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(TryFindResource(headerKey + "_StL") as string, "#", TextAlignment.Right, variable.VariableRun_id));
                        else
                            rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource(headerKey + "_StL") as string, TextAlignment.Right, variable.VariableRun_id));
                    }
                    else
                    {
                        if (perfMeasure)
                            rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(TryFindResource(headerKey + "_Ctl") as string, "#", TextAlignment.Right, variable.VariableRun_id));
                        else
                            rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource(headerKey + "_Ctl") as string, TextAlignment.Right, variable.VariableRun_id));
                    }
                }
                else
                {
                    if (perfMeasure)
                        rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(TryFindResource(headerKey) as string, "#", TextAlignment.Right, variable.VariableRun_id));
                    else
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource(headerKey) as string, TextAlignment.Right, variable.VariableRun_id));
                }

                // Adds one unit cell per column, built with isUnit true. IDs without a listed unit
                // get an empty cell, so the unit row keeps one cell per column. Units == 1 picks
                // the first resource of each pair, such as unitstring_Mph over unitstring_Km_H.
                switch (variable.VariableRun_id)
                {
                    case 3:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Veh") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Travel speed
                    case 6:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Practical spare capacity
                    case 8:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Percentage") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Operating cost
                    case 11:
                        // The network's cost unit text is formatted into the unit resource.
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(string.Format(TryFindResource("unitstring_Dollar_H") as string, NetworkSite.Network.CostUnit), TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Fuel
                    case 12:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_Gal_H") as string : TryFindResource("unitstring_L_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Emissions
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Kg_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Delay and cycle time
                    case 2:
                    case 17:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Sec") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Queue distance
                    case 18:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Capacity and throughput
                    case 9:
                    case 10:
                    case 19:
                    case 23:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Veh_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    //Travel distance
                    case 24:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_VehMile_H") as string : TryFindResource("unitstring_VehKm_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    case 22:
                    case 25:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_VehH_H") as string, TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                    default:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, variable.VariableRun_id, true));
                        break;
                }

                // The third header row holds one sort arrow cell per column, keyed by the same
                // variable run ID.
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(variable.VariableRun_id, HorizontalAlignment.Right));
            }
        }

        private void PopulateContent()
        {
            int count = tableMultiSeq.Columns.Count;
            int perfMeasureColumn = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);

            // OrderBy on a bool puts false before true, so sequences with Cycle_time -1 come last
            // whatever the sort. The final ThenByDescending puts the current output sequence first
            // among equal sort values.
            var orderedSeqData = SiteOutput.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1);
            // Comparing the nullable to true sends null to the descending branch;
            // CreateDocumentContent has already set a value before this runs.
            if (SortAscending == true)
                orderedSeqData = orderedSeqData.ThenBy(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);
            else
                orderedSeqData = orderedSeqData.ThenByDescending(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);

            foreach (Output_multisequence_analysis seqData in orderedSeqData)
            {
                // Sequences are matched to results by position; SingleOrDefault throws if two site
                // sequences share a position.
                Sequence seq = NetworkSite.Site.SiteSequences.SingleOrDefault(i => i.Position == seqData.Seq_position);

                bool isCurrentSeq = SiteOutput.CurrentOutputSequence.Position == seqData.Seq_position;

                TableRow tr = new TableRow();

                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                Paragraph para = new Paragraph();
                Run runText = new Run("Sequence: " + seq.Name);
                Run runText1 = new Run(" Sequence: " + seq.Name);
                Run runItalic = new Run("*");
                runItalic.Foreground = Brushes.Red;

                // The current output sequence gets a red "*" and registers that footnote. runText1
                // carries a leading space to separate the name from the marker.
                if (isCurrentSeq)
                {
                    para.Inlines.Add(runItalic);
                    addFootnote(fnDict, "*");
                    para.Inlines.Add(runText1);
                }
                else
                {
                    para.Inlines.Add(runText);
                }

                // Only the current sequence shows its output phase names next to its input phase
                // names.
                if (isCurrentSeq)
                {
                    Run run1 = new Run("  (Input: " + seq.PhaseNamesString + ".");
                    para.Inlines.Add(run1);

                    Run run3 = new Run(" Output: " + SiteOutput.CurrentOutputSequence.OutputPhaseNamesString + ")");
                    para.Inlines.Add(run3);
                }
                else
                {
                    Run run2 = new Run("  (Input: " + seq.PhaseNamesString + ")");
                    para.Inlines.Add(run2);
                }

                // The table title depends only on Analysis_option, so every row sets the same
                // text.
                if (NetworkSite.Network.AnalysisData.Analysis_option == 0)
                {
                    runTableTitle.Text = (TryFindResource("reportMultiSequenceTableTitle") as string);
                }
                else
                {
                    runTableTitle.Text = (TryFindResource("reportMultiSequenceTableTitleAlternate") as string);
                }

                // The title cell spans every column. count was read after PopulateTableHeaders
                // fixed the column count.
                TableCell cell = new TableCell(para)
                {
                    ColumnSpan = count,
                    Padding = new Thickness(0, 3, 0, 3)
                };
                tr.Cells.Add(cell);

                TableRow tr2 = new TableRow();

                var variableColumns = UserSettingsManager.Options_VariableRuns
                    .Where(j => (j.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)j.VariableRun_id))
                             || j.VariableRun_id == perfMeasureColumn)
                    .Select(j => j.VariableRun_id);

                foreach (int variableID in variableColumns)
                {
                    // A sequence with Cycle_time -1 gets one centred message cell spanning all
                    // columns, and break leaves the loop so no value cells follow it.
                    if (seqData.Cycle_time == -1)
                    {
                        TableCell tc = createValueCell(("This sequence did not run due to errors"), TextAlignment.Center, enumSITableCellSuperscript.Superscript);
                        tc.ColumnSpan = UserSettingsManager.Options_VariableRuns
                            .Count(j => (j.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)j.VariableRun_id))
                                     || j.VariableRun_id == perfMeasureColumn);
                        tr2.Cells.Add(tc);
                        break;
                    }

                    switch (variableID)
                    {
                        #region add data cells
                        //Average Stop Delay
                        case 2:
                            tr2.Cells.Add(createValueCell(seqData.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //95% Q Back
                        case 3:
                            tr2.Cells.Add(createValueCell(seqData.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Stop Rate
                        case 4:
                            tr2.Cells.Add(createValueCell(seqData.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        //PI
                        case 5:
                            tr2.Cells.Add(createValueCell(seqData.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Travel Speed
                        case 6:
                            tr2.Cells.Add(createValueCell(seqData.Travel_speed.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        //DOS
                        case 7:
                            tr2.Cells.Add(createValueCell(seqData.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Spare Capacity
                        case 8:
                            tr2.Cells.Add(createValueCell(seqData.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Capacity
                        case 9:
                            tr2.Cells.Add(createValueCell(seqData.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Throughput
                        case 10:
                            // Throughput is Deg_satn times Capacity_effective; for example, 0.8 ×
                            // 1500 = 1200, shown as "1,200" under an en-US culture because N0
                            // groups digits. Case 19 repeats the same computation.
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Op cost
                        case 11:
                            tr2.Cells.Add(createValueCell(seqData.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Fuel
                        case 12:
                            tr2.Cells.Add(createValueCell(seqData.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //CO2 (Eq)
                        case 13:
                            tr2.Cells.Add(createValueCell(seqData.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 14:
                            tr2.Cells.Add(createValueCell(seqData.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 15:
                            tr2.Cells.Add(createValueCell(seqData.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 16:
                            tr2.Cells.Add(createValueCell(seqData.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Cycle time
                        case 17:
                            // Cycle time uses the timing format captured in the constructor rather
                            // than a fixed format.
                            tr2.Cells.Add(createValueCell(seqData.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                            break;
                        //95% Qm
                        case 18:
                            tr2.Cells.Add(createValueCell(seqData.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Throughput veh/hr
                        case 19:
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Speed efficiency
                        case 20:
                            tr2.Cells.Add(createValueCell(seqData.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Total delay
                        case 22:
                            // Total delay is average delay times throughput, divided by 3600; for
                            // example, 30 × 1200 / 3600 = "10.00".
                            tr2.Cells.Add(createValueCell(((seqData.Delay_control_average * (seqData.Deg_satn * seqData.Capacity_effective)) / 3600f).ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        //Total stops/hr
                        case 23:
                            // Total stops is stop rate times throughput; for example, 0.5 × 1200 =
                            // "600".
                            tr2.Cells.Add(createValueCell((seqData.Stop_rate * (seqData.Deg_satn * seqData.Capacity_effective)).ToString("F0"), enumSITableCellSuperscript.Superscript));
                            break;
                        // veh .km/hr
                        case 24:
                            {
                                // Uses the site-wide average travel distance from
                                // OutputSiteVehicle, divided by 1000, not a per-sequence distance;
                                // for example, 1200 × 250 / 1000 = "300.0".
                                tr2.Cells.Add(createValueCell(((seqData.Deg_satn * seqData.Capacity_effective) * (SiteOutput.OutputSiteVehicle.Travel_distance_average / 1000f)).ToString("F1"), enumSITableCellSuperscript.Superscript));
                                break;
                            }
                        // veh .h/hr
                        case 25:
                            {
                                // Takes the case 24 quantity and divides it by this sequence's
                                // Travel_speed; for example, 300 / 40 = "7.5".
                                tr2.Cells.Add(createValueCell((((seqData.Deg_satn * seqData.Capacity_effective) * (SiteOutput.OutputSiteVehicle.Travel_distance_average / 1000f)) / seqData.Travel_speed).ToString("F1"), enumSITableCellSuperscript.Superscript));
                                break;
                            }
                        #endregion
                    }
                }
                // The title row is added before its value row, so each sequence's two rows stay
                // adjacent in sorted order.
                tableRowGroupContent.Rows.Add(tr);
                tableRowGroupContent.Rows.Add(tr2);
            }
            // Padding is applied once, after every row is in the group.
            applyRowLeftRightPadding(tableRowGroupContent);
        }

        /// <summary>
        /// Maps a network performance measure code to the variable run ID of its column; for
        /// example, 5 gives 9 and 14 gives 6. Unlisted codes give 0.
        /// </summary>
        private int PerfMeasureToVarRunID(int perf)
        {
            switch (perf)
            {
                case 0: return 2;
                case 1: return 3;
                case 2: return 4;
                case 3: return 5;
                case 4: return 7;
                case 5: return 9;
                case 6: return 8;
                case 7: return 11;
                case 8: return 12;
                case 9: return 13;
                case 10: return 15;
                case 11: return 14;
                case 12: return 16;
                case 13: return 20;
                case 14: return 6;
                default: return 0;
            }
        }

        public TableCell createSortableTableHeaderCellWithFootnote(string text, string fnKey, TextAlignment align, int sortField, bool isUnit = false)
        {
            // The values set locally here (alignment, weight, zero border, margin and padding)
            // take precedence over the style's setters under WPF value precedence.
            Paragraph para = new Paragraph(new Run(text))
            {
                Style = System.Windows.Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style,
                TextAlignment = align,
                FontWeight = FontWeights.Bold,
                BorderBrush = null,
                BorderThickness = new Thickness(0),
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            // The footnote marker run follows the header text inside the same paragraph.
            Run run = new Run(fnKey)
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush
            };
            para.Inlines.Add(run);
            // Registering here means the "#" footnote appears only when such a header was built in
            // this rebuild.
            addFootnote(fnDict, fnKey);

            TableCell cell = new TableCell();
            cell.Blocks.Add(para);
            cell.ColumnSpan = 1;
            cell.Padding = new Thickness(0, 0, 0, 0);
            cell.BorderBrush = null;
            // Tag carries the column's variable run ID for SortTableMouseDown.
            cell.Tag = sortField;
            cell.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SortTableMouseDown);

            // A header-row cell gets a top border and a unit-row cell none, so the two stacked
            // cells read as one bordered block.
            if (!isUnit)
            {
                cell.BorderThickness = new Thickness(2, 2, 2, 0);
            }
            else
            {
                cell.BorderThickness = new Thickness(2, 0, 2, 0);
            }

            cell.MouseEnter += TableCell_HighlightHeaderCells;
            cell.MouseLeave += TableCell_UnHighlightHeaderCells;

            // The style is applied last, but the locally set border and padding values still win
            // over its setters.
            cell.Style = System.Windows.Application.Current.TryFindResource("outputReportStyleSortedHeader") as Style;

            return cell;
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Each key is added once, with text from a resource named after the key; for example,
            // "*" reads "reportSiteMultiSequenceFootnote_*". TryFindResource gives null when the
            // resource is missing, and that null is stored.
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportSiteMultiSequenceFootnote_{key}") as string);
            }
        }

        private void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();

            // Mirrors the ID 2 column rule without the columnIDsIncluded check: the delay-equation
            // row is added when that column is visible or is the performance measure.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible
                || PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure) == 2)
            {
                ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            }
        }
    }
}
