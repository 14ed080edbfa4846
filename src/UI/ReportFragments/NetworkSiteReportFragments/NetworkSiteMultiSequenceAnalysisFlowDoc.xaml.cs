/*
 * Builds a flow-document report that compares the multi-sequence analysis results of one network
 * site, with a pair of table rows for each phase sequence. A change to the network site, the user
 * report template, the sort field, the sort direction, the variable-run options or the site's
 * output set leads to CreateDocumentContent. That method clears the table, fills in default sort
 * settings, then writes headers, rows and footnotes in that order. Headers and rows pick their
 * columns with the same filter: visible variable-run options limited to the included IDs, plus the
 * performance-measure column. This keeps each value under its header. The footnote dictionary is
 * shared state: the header and row builders add keys to it, and the footnote section is drawn from
 * it last.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    using System.Collections.Generic;

    /// <summary>
    /// Interaction logic for NetworkSiteMultiSequenceAnalysisFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteMultiSequenceAnalysisFlowDoc
    {
        /// <summary>
        /// Variable-run IDs that may appear as columns; every column filter in this class tests
        /// against it, together with the performance-measure column.
        /// </summary>
        enumSIVariableRunIDs[] columnIDsIncluded;
        /// <summary>
        /// Footnote keys mapped to their resource text, gathered while headers and rows are built
        /// and emptied at the start of each build.
        /// </summary>
        SortedDictionary<string, string> fnDict;
        string _formatTimingResults;

        public NetworkSiteMultiSequenceAnalysisFlowDoc()
        {
            // The columns the sequence rows fill (all variable run results but the worst movement
            // delay and the level of service).
            columnIDsIncluded = Enum.GetValues<enumSIVariableRunIDs>()
                .Where(id => id != enumSIVariableRunIDs.DelayWorstMov && id != enumSIVariableRunIDs.LOS).ToArray();
            fnDict = new SortedDictionary<string, string>();
            // Number format for the cycle time column, read from user settings only here, so a
            // later change to that setting is not seen by this instance.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A non-positive old value means no sort field was set yet. CreateDocumentContent
            // assigns the default from that state, and returning here keeps that assignment from
            // starting a nested rebuild.
            if ((int)args.OldValue <= 0)
            {
                return;
            }
            // Rebuilds only when moving from one set column to another; a new value of zero or
            // below leaves the table as drawn.
            if ((int)args.NewValue > 0)
            {
                CreateDocumentContent();
            }
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A null old direction means none was chosen yet, which is the state in which
            // CreateDocumentContent assigns the default, so no nested rebuild starts from that
            // assignment.
            if (args.OldValue == null)
            {
                return;
            }
            if (args.NewValue != null)
            {
                CreateDocumentContent();
            }
        }

        void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            // The variable-run options decide which columns exist and which appear, so any change
            // to them rebuilds the whole table.
            CreateDocumentContent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);
            // Handlers are detached from the previous site and from the settings event before new
            // ones are attached, so switching sites leaves one subscription of each and the old
            // site no longer rebuilds this report.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as NetworkSite).OutputsetChanged -= NwSite_OutputsetChanged;
            }
            // With no site the report keeps no subscriptions and is not rebuilt.
            if (NetworkSite == null)
            {
                return;
            }

            UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
            NetworkSite.OutputsetChanged += NwSite_OutputsetChanged;
            CreateDocumentContent();
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Only rebuilt once a network is assigned; CreateDocumentContent makes its own checks
            // on the site.
            if (Network == null)
            {
                return;
            }
            CreateDocumentContent();
        }

        void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            // Any exception from dispatching or rebuilding is discarded here rather than passed
            // back to whoever raised the event.
            try
            {
                // Invoke runs the rebuild on this element's dispatcher thread, which owns the
                // document elements being edited, and waits for it to finish.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => {
                    CreateDocumentContent();
                }));
            }
            catch { }
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args); // set this before we set the background

            // The sequence title row and its paragraph take the brush and style that match the
            // current site output option.
            trSeq.Background = GetSiteOutputOptionBrush();

            paraSeq.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            // Without a site, its site data or an output set there is nothing to report, and the
            // existing content is left in place.
            if (NetworkSite == null || NetworkSite.Site == null || NetworkSite.SiteOutputset == null)
            {
                return;
            }
            // Clearing first also empties the footnote dictionary, so footnotes from a previous
            // build do not carry over into this one.
            ClearReport();

            // A negative sort field means none was chosen, so the column of the network's
            // performance measure becomes the sort key; for example, measure 14 maps to ID 6.
            if (SortField < 0)
            {
                SortField = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);
            }
            if (SortAscending == null)
            {
                // IDs 6, 8, 9 and 20 are filled in PopulateContent from travel speed, practical
                // spare capacity, effective capacity and speed efficiency. These default to
                // largest first, and every other column defaults to smallest first.
                switch (SortField)
                {
                    case 6:
                    case 8:
                    case 9:
                    case 20:
                        SortAscending = false;
                        break;
                    default:
                        SortAscending = true;
                        break;
                }
            }

            // Headers must come before rows, because PopulateContent reads the column count that
            // PopulateTableHeaders sets.
            PopulateTableHeaders();

            PopulateContent();

            bool footnotes;
            // Footnote visibility comes from the user report template fragment when there is one,
            // otherwise from the stored standard report settings.
            if (UserRepTemplateReportFragment != null)
            {
                bool? templateFootnotes = UserRepTemplateReportFragment.FootnotesVisible;
                footnotes = templateFootnotes.Value;
            }
            else
            {
                footnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 126).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12601).FootnotesVisible;
            }
            // When footnotes are hidden, every footnote area is cleared, the delay equation
            // description included, and none are built.
            if (!footnotes) // show footnote panel or not
            {
                runNoteMissingParamsSite.Text = "";
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                runFixedFootnote.Text = "";
                return;
            }

            runNoteMissingParamsSite.Text = TryFindResource("reportMultiSequenceMissingParamsNoteNetworkSite") as string;

            // The dictionary is complete only now, after headers and rows have added their keys,
            // so the footnote table is drawn from it last.
            tablerowgroupFootnote.Rows.Clear();
            PopulateFootnotes(tablerowgroupFootnote, fnDict);
            generateReportDescription();

            runFixedFootnote.Text = TryFindResource("reportSiteMultiSequenceFootnote_1") as string;
        }
        /// <summary>
        /// Empties the three header rows, the content rows, the footnote rows and the footnote
        /// dictionary. The table's columns are kept and resized later by PopulateTableHeaders.
        /// </summary>
        void ClearReport()
        {
            fnDict.Clear();
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }
        void PopulateTableHeaders() // header only
        {
            int _numberOfColumns = this.tableMultiSeq.Columns.Count;
            int _perfMeasureColumn = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);
            // Counts the columns to show: options marked visible whose ID is in columnIDsIncluded,
            // plus the performance-measure column even when its option is not visible.
            int _visibleColumns = UserSettingsManager.Options_VariableRuns.Count(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id)) || i.VariableRun_id == _perfMeasureColumn);

            // Excess columns are removed from the end in one step. Missing ones are added one per
            // pass, each star-sized with a 45-unit fixed width, until the counts match; for
            // example, 5 columns and 8 visible takes three passes. The title cell is stretched
            // over the new count.
            while (_numberOfColumns != _visibleColumns)
            {
                if (_visibleColumns < _numberOfColumns)
                {
                    tableMultiSeq.Columns.RemoveRange(_visibleColumns, _numberOfColumns - _visibleColumns);
                }
                else
                {
                    tableMultiSeq.Columns.Add(new TableColumnEnhanced() { PreferredWidth = new GridLength(1d, GridUnitType.Star), PreferredFixedWidth = new GridLength(45d) });
                }
                cellTableTitle.ColumnSpan = _visibleColumns;
                _numberOfColumns = this.tableMultiSeq.Columns.Count;
            }

            // Uses the same filter as the count above, so each visible option yields one column
            // position.
            foreach (var i in UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id)) || i.VariableRun_id == _perfMeasureColumn))
            {
                bool hasHeader = true;
                string headerText = null;
                switch (i.VariableRun_id)
                {
                    // The ID 2 heading depends on whether geometric delay is excluded for the
                    // network.
                    case 2:
                        if (NetworkSite.Network.Is_geometric_delay_excluded)
                        {
                            headerText = TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_StL") as string;
                        }
                        else
                        {
                            headerText = TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ctl") as string;
                        }
                        break;
                    case 3:
                    case 18:
                        // For queue columns 3 and 18, option 1 puts the network's percentile into
                        // the heading text and option 2 uses the average heading. Any other option
                        // adds no heading cell, while the unit and sort-arrow cells below are
                        // still added.
                        if (NetworkSite.Network.Percentile_queue_option == 1)
                        {
                            headerText = String.Format(TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as string, NetworkSite.Network.Percentile_queue);
                        }
                        else if (NetworkSite.Network.Percentile_queue_option == 2)
                        {
                            headerText = TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ave") as string;
                        }
                        else
                        {
                            hasHeader = false;
                        }
                        break;
                    default:
                        headerText = TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as string;
                        break;
                }
                if (hasHeader)
                {
                    // The performance-measure column is marked with the # footnote, and building
                    // that cell also registers the footnote for this build.
                    if (_perfMeasureColumn == i.VariableRun_id)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(headerText, "#", TextAlignment.Right, i.VariableRun_id, false));
                    }
                    else
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(headerText, TextAlignment.Right, i.VariableRun_id, false));
                    }
                }

                string unitText;
                switch (i.VariableRun_id)
                {
                    case 2:
                    case 17:
                        unitText = TryFindResource("unitstring_Sec") as string;
                        break;
                    case 3:
                        unitText = TryFindResource("unitstring_Veh") as string;
                        break;
                    case 6:
                        // Units equal to 1 selects miles per hour here, and gallons, feet and
                        // vehicle-miles in the cases below; any other value selects the metric
                        // strings.
                        unitText = NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string;
                        break;
                    case 8:
                        unitText = TryFindResource("unitstring_Percentage") as string;
                        break;
                    case 9:
                    case 10:
                    case 19:
                    case 23:
                        unitText = TryFindResource("unitstring_Veh_H") as string;
                        break;
                    case 11:
                        // The network's cost unit is inserted into the per-hour cost unit text.
                        unitText = string.Format(TryFindResource("unitstring_Dollar_H") as string, NetworkSite.Network.CostUnit);
                        break;
                    case 12:
                        unitText = NetworkSite.Network.Units == 1 ? TryFindResource("unitstring_Gal_H") as string : TryFindResource("unitstring_L_H") as string;
                        break;
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        unitText = TryFindResource("unitstring_Kg_H") as string;
                        break;
                    case 18:
                        unitText = NetworkSite.Network.Units != 1 ? TryFindResource("unitstring_M") as string : TryFindResource("unitstring_Ft") as string;
                        break;
                    case 22:
                    case 25:
                        unitText = TryFindResource("unitstring_VehH_H") as string;
                        break;
                    case 24:
                        unitText = NetworkSite.Network.Units != 1 ? TryFindResource("unitstring_VehKm_H") as string : TryFindResource("unitstring_VehMile_H") as string;
                        break;
                    default:
                        unitText = "";
                        break;
                }
                // Every column gets a unit cell, empty for IDs without a unit, and a sort-arrow
                // cell, both built with the column's ID.
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitText, TextAlignment.Right, i.VariableRun_id, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(i.VariableRun_id, HorizontalAlignment.Right));
            }
            return;
        }
        void PopulateContent() // content only
        {
            int _perfMeasureColumn = PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure);
            int _numberOfColumns = this.tableMultiSeq.Columns.Count;
            bool? _sortAscending = SortAscending;

            // Sequences with a cycle time of -1 did not run. Ordering by that flag puts false
            // first, so those sequences end up last in either sort direction.
            var orderedList = NetworkSite.SiteOutputset.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1);
            // Within each group, rows are ordered by the chosen column's value. Ties put the
            // current output sequence first, since descending order of a bool places true before
            // false.
            if (_sortAscending != true)
            {
                orderedList = orderedList.ThenByDescending(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);
            }
            else
            {
                orderedList = orderedList.ThenBy(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);
            }
            foreach (var seqData in orderedList)
            {
                // The output row is matched to its input sequence by position.
                var seq = NetworkSite.Site.SiteSequences.SingleOrDefault(i => i.Position == seqData.Seq_position);

                var tr = new TableRow();
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                var p = new Paragraph();
                var r = new Run("Sequence: " + seq.Name);
                var r2 = new Run(" Sequence: " + seq.Name);
                var r3 = new Run("*") { Foreground = Brushes.Red };
                // The current output sequence gets a red asterisk before its name and registers
                // the * footnote. It also lists its output phase names next to the input ones.
                if (seqData.Outputset.CurrentOutputSequence.Position == seqData.Seq_position)
                {
                    p.Inlines.Add(r3);
                    addFootnote(fnDict, "*");
                    p.Inlines.Add(r2);
                }
                else
                {
                    p.Inlines.Add(r);
                }
                if (seqData.Outputset.CurrentOutputSequence.Position == seqData.Seq_position)
                {
                    var r4 = new Run("  (Input: " + seq.PhaseNamesString + ".");
                    p.Inlines.Add(r4);
                    var r5 = new Run(" Output: " + seqData.Outputset.CurrentOutputSequence.OutputPhaseNamesString + ")");
                    p.Inlines.Add(r5);
                }
                else
                {
                    var r6 = new Run("  (Input: " + seq.PhaseNamesString + ")");
                    p.Inlines.Add(r6);
                }
                // The title text depends only on the network's analysis option; it is set on each
                // pass, always to the same value.
                if (NetworkSite.Network.AnalysisData.Analysis_option != 0)
                {
                    runTableTitle.Text = TryFindResource("reportMultiSequenceTableTitleAlternate") as string;
                }
                else
                {
                    runTableTitle.Text = TryFindResource("reportMultiSequenceTableTitle") as string;
                }
                // The title cell spans every column, so each sequence appears as a title row
                // followed by a value row.
                var td = new TableCell(p);
                td.ColumnSpan = _numberOfColumns;
                td.Padding = new Thickness(0, 3, 0, 3);
                tr.Cells.Add(td);

                var tr2 = new TableRow();

                // Same column filter and order as the headers, so each value lands under its
                // header.
                foreach (var i in UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id)) || i.VariableRun_id == _perfMeasureColumn).Select(j => j.VariableRun_id))
                {
                    // A sequence that did not run gets one centred message cell spanning all
                    // visible columns, and the loop stops after adding it.
                    if (seqData.Cycle_time == -1)
                    {
                        var tc = createValueCell("This sequence did not run due to errors", TextAlignment.Center, enumSITableCellSuperscript.Superscript);
                        tc.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(j => (j.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)j.VariableRun_id)) || j.VariableRun_id == _perfMeasureColumn);
                        tr2.Cells.Add(tc);
                        break;
                    }
                    // Precision is fixed per column; for example, degree of saturation shows three
                    // decimals, stop rate two and capacity none.
                    switch (i)
                    {
                        case 2:
                            tr2.Cells.Add(createValueCell(seqData.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 3:
                            tr2.Cells.Add(createValueCell(seqData.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 4:
                            tr2.Cells.Add(createValueCell(seqData.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 5:
                            tr2.Cells.Add(createValueCell(seqData.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 6:
                            tr2.Cells.Add(createValueCell(seqData.Travel_speed.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 7:
                            tr2.Cells.Add(createValueCell(seqData.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 8:
                            tr2.Cells.Add(createValueCell(seqData.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 9:
                            tr2.Cells.Add(createValueCell(seqData.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 10:
                            // Flow is derived as degree of saturation times effective capacity:
                            // 0.85 × 1200 = 1020, shown with a group separator as 1,020 in an
                            // English culture.
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 11:
                            tr2.Cells.Add(createValueCell(seqData.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 12:
                            tr2.Cells.Add(createValueCell(seqData.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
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
                        case 17:
                            tr2.Cells.Add(createValueCell(seqData.Cycle_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                            break;
                        case 18:
                            tr2.Cells.Add(createValueCell(seqData.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 19:
                            // Same flow product as ID 10, under its own column.
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 20:
                            tr2.Cells.Add(createValueCell((seqData.SpeedEfficiency).ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 22:
                            // Average control delay in seconds times flow, divided by 3600: 30 ×
                            // 1020 / 3600 = 8.5, shown as 8.50 in vehicle-hours per hour.
                            tr2.Cells.Add(createValueCell((seqData.Delay_control_average * (seqData.Deg_satn * seqData.Capacity_effective) / 3600f).ToString("F2"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 23:
                            // Stop rate times flow: 0.6 × 1020 = 612.
                            tr2.Cells.Add(createValueCell((seqData.Stop_rate * (seqData.Deg_satn * seqData.Capacity_effective)).ToString("F0"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 24:
                            // Flow times the average travel distance, divided by 1000: 1020 × 500
                            // / 1000 = 510.0. The distance is read from the site vehicle output,
                            // not from the sequence, so every sequence uses the same distance.
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective * ((seqData.Outputset.OutputSiteVehicle.Travel_distance_average) / 1000f)).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        case 25:
                            // The ID 24 figure divided by travel speed: 510 / 50 = 10.2.
                            tr2.Cells.Add(createValueCell((seqData.Deg_satn * seqData.Capacity_effective * ((seqData.Outputset.OutputSiteVehicle.Travel_distance_average) / 1000f) / seqData.Travel_speed).ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        // IDs without a case add no cell, so such a column stays blank in the
                        // value row.
                        default:
                            break;
                    }
                }

                // Title row then value row, so each pair stays together in the sorted order.
                tableRowGroupContent.Rows.Add(tr);
                tableRowGroupContent.Rows.Add(tr2);
            }
            applyRowLeftRightPadding(tableRowGroupContent);
        }
        /// <summary>
        /// Maps the network's performance measure index to the variable-run ID of its column; any
        /// unlisted index gives 0.
        /// </summary>
        private int PerfMeasureToVarRunID(int perf)
        {

            switch (perf)
            {
                default:
                    return 0;
                case 0:
                    return 2;
                case 1:
                    return 3;
                case 2:
                    return 4;
                case 3:
                    return 5;
                case 4:
                    return 7;
                case 5:
                    return 9;
                case 6:
                    return 8;
                case 7:
                    return 11;
                case 8:
                    return 12;
                case 9:
                    return 13;
                case 10:
                    return 15;
                case 11:
                    return 14;
                case 12:
                    return 16;
                case 13:
                    return 20;
                case 14:
                    return 6;
            }
        }
        /// <summary>
        /// Builds a bold header cell whose text is followed by a footnote marker in the footnote
        /// brush, and registers that footnote. The cell carries sortField as its tag and is wired
        /// for click sorting and hover highlighting. Unit cells get no top border, so they join the
        /// header cell above.
        /// </summary>
        public System.Windows.Documents.TableCell createSortableTableHeaderCellWithFootnote(string text, string fnKey, System.Windows.TextAlignment align, int sortField, bool isUnit = false)
        {
            Paragraph p = new Paragraph(new Run(text));
            p.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as System.Windows.Style;
            p.TextAlignment = align;
            p.FontWeight = FontWeights.Bold;
            p.BorderBrush = null;
            p.BorderThickness = new Thickness(0);
            p.Margin = new Thickness(0);
            p.Padding = new Thickness(0);
            Run r = new Run(fnKey);
            r.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            p.Inlines.Add(r);
            addFootnote(fnDict, fnKey);
            var td = new TableCell();
            if (isUnit)
            {
                td.BorderThickness = new Thickness(2, 0, 2, 0);
            }
            else
            {
                td.BorderThickness = new Thickness(2, 2, 2, 0);
            }
            td.Blocks.Add(p);
            td.ColumnSpan = 1;
            td.Padding = new Thickness(0, 0, 0, 0);
            td.BorderBrush = null;
            td.Tag = sortField;
            td.PreviewMouseLeftButtonDown += SortTableMouseDown;
            td.MouseEnter += TableCell_HighlightHeaderCells;
            td.MouseLeave += TableCell_UnHighlightHeaderCells;
            td.Style = Application.Current.TryFindResource("outputReportStyleSortedHeader") as System.Windows.Style;
            return td;
        }
        /// <summary>
        /// Stores the footnote text for a key only once, looking it up as a resource named after
        /// the key; repeated calls for the same key keep the first entry.
        /// </summary>
        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportSiteMultiSequenceFootnote_{0}", key)) as string);
            }
        }
        /// <summary>
        /// The delay equation description is added when the ID 2 delay column is visible or is the
        /// performance measure.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible
                || PerfMeasureToVarRunID(NetworkSite.Network.Performance_measure) == 2)
            {
                ReportCommon.AddRowDelayEquationUsed(NetworkSite, rowgroupLOSMethodDescrip);
            }
        }
    }
}
