/*
 * Builds a flow-document table that compares the results of every signal sequence run at a site.
 * Each sequence gets a title row and a value row, and the rows are sorted by a chosen result
 * column. CreateDocumentContent is the single rebuild path: it clears the table, fills in default
 * sort settings, then runs PopulateTableHeaders, PopulateContent and the footnote section in that
 * order. The header pass and the content pass pick columns with the same filter over
 * UserSettingsManager.Options_VariableRuns, so their cells line up column for column. fnDict is
 * shared between the passes: ClearReport empties it, headers and rows add footnote markers to it,
 * and the footnote section renders it last.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMultiSequenceAnalysis.xaml
    /// </summary>
    public partial class SiteMultiSequenceAnalysis
    {
        /// <summary>
        /// Result column IDs the report may show. The constructor sets it once, and every column
        /// filter tests it together with each option's Visible flag.
        /// </summary>
        private enumSIVariableRunIDs[] columnIDsIncluded;
        /// <summary>
        /// Maps a footnote marker to its text. addFootnote fills it during a build and
        /// PopulateFootnotes renders it. ClearReport empties it so markers from an earlier build do
        /// not carry over.
        /// </summary>
        private SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
        /// <summary>
        /// Number format for the cycle time column. It is read from the user settings once at
        /// construction, so a later change to that setting only takes effect in a new instance.
        /// </summary>
        private string _formatTimingResults;

        /// <summary>
        /// Rebuilds only when the sort field changes from one positive column ID to another. When
        /// CreateDocumentContent replaces an unset, negative sort field with the performance
        /// measure column, the old value is not positive, so no nested second rebuild starts.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null && (int) args.OldValue > 0)
            {
                if (args.NewValue != null && (int) args.NewValue > 0)
                {
                    CreateDocumentContent();
                }
            }
        }

        /// <summary>
        /// Rebuilds only when both the old and the new direction are set. CreateDocumentContent
        /// assigns a default direction while the value is null, and the null old value here keeps
        /// that assignment from starting a nested rebuild.
        /// </summary>
        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null )
            {
                if (args.NewValue != null)
                {
                    CreateDocumentContent();
                }
            }
        }

        /// <summary>
        /// A change to the variable run options can change which columns are visible, so the whole
        /// table is rebuilt.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Moves the two event subscriptions from the old site to the new one. Detaching from the
        /// old value first leaves one subscription of each. Setting Site to null leaves none.
        /// </summary>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            if (args.OldValue != null)
            {
                // Both handlers are detached before the new site is attached, so the report stops
                // reacting to the previous site's output set.
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as AlroVex.SI.Data.Site).OutputsetChanged -= Site_OutputsetChanged;
            }

            if (Site != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
                Site.OutputsetChanged += Site_OutputsetChanged;
            }
        }

        /// <summary>
        /// Rebuilds as soon as a template fragment is assigned, because the fragment decides
        /// whether footnotes are shown. With no site there is nothing to build.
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
        /// Dispatcher.Invoke runs the rebuild synchronously on the control's dispatcher thread, as
        /// WPF document elements require. Any exception from the rebuild is caught and discarded,
        /// so it never reaches whoever raised the event.
        /// </summary>
        protected override void Site_OutputsetChanged(object sender, EventArgs e)
        {
            base.Site_OutputsetChanged(sender, e);

            try
            {
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(delegate
                {
                    CreateDocumentContent();
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Without a site, or without its most recent output set, the method returns at once and
        /// the table keeps whatever it showed before.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (Site == null)
            {
                return;
            }

            if (Site.Outputset_Mostrecent == null)
            {
                return;
            }

            // Empties the header rows, content rows and fnDict before any pass adds to them.
            // Without this step each rebuild would append duplicate rows and footnotes.
            ClearReport();

            // A negative sort field means no column has been chosen yet, so the performance
            // measure's column becomes the default. For example, Performance_measure 4 maps to
            // column 7.
            if (SortField < 0)
            {
                SortField = PerfMeasureToVarRunID(Site.ModelSetting.Performance_measure);
            }

            bool? sortAscending = SortAscending;

            // Column IDs 6, 8, 9 and 20 default to descending, and every other column defaults to
            // ascending. In PopulateContent these IDs read Travel_speed, Practical_spare_capacity,
            // Capacity_effective and SpeedEfficiency.
            if (sortAscending == null)
            {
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

            // Headers must be built before content. PopulateTableHeaders sets the column count
            // that PopulateContent uses as the title cell span, and both passes add the footnote
            // markers that the footnote step below reads.
            PopulateTableHeaders();

            PopulateContent();

            // A template fragment's own FootnotesVisible flag takes precedence. Without a
            // fragment, the flag comes from the standard report settings entry with report ID 126
            // and fragment ID 12601.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible == true
                : UserSettingsManager.StandardReportSettings.FirstOrDefault(s =>
                    s.ReportID == 126).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 12601)
                    .FootnotesVisible;

            // When footnotes are shown, the footnote rows are rebuilt from fnDict and the delay
            // equation description is added. When they are hidden, every footnote text and row is
            // blanked, so nothing from an earlier build stays visible.
            if (footnotesVisible)
            {
                runNoteMissingParamsSite.Text =
                    TryFindResource("reportMultiSequenceMissingParamsNoteSite") as string;
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);

                generateReportDescription();
                runFixedFootnote.Text =
                    TryFindResource("reportSiteMultiSequenceFootnote_1") as string;
            }
            else
            {
                runNoteMissingParamsSite.Text = "";
                rowgroupLOSMethodDescrip.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
                runFixedFootnote.Text = "";
            }
        }

        /// <summary>
        /// Clears the title, unit and sort arrow header rows as well as the content. The column
        /// definitions are kept here; PopulateTableHeaders resizes them.
        /// </summary>
        private void ClearReport()
        {
            fnDict.Clear();
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }

        /// <summary>
        /// Gives the table one column per selected result and fills three parallel header rows:
        /// titles, units and sort arrows. A result is selected when it is visible and listed in
        /// columnIDsIncluded, or when it is the performance measure column. The performance measure
        /// column therefore appears even when its option is hidden.
        /// </summary>
        private void PopulateTableHeaders()
        {
            int oldCount = tableMultiSeq.Columns.Count;
            int perfMeasureColumn = PerfMeasureToVarRunID(Site.ModelSetting.Performance_measure);
            int newCount = UserSettingsManager.Options_VariableRuns.Count(i =>
            {
                if (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id))
                    return true;
                return i.VariableRun_id == perfMeasureColumn;
            });

            // Brings the column count to newCount. When growing, each loop pass adds one
            // star-width column; when shrinking, one pass removes the surplus. For example, going
            // from 5 to 8 columns takes three passes, while going from 8 to 5 calls RemoveRange(5,
            // 3) once. The title cell span follows each change.
            while (oldCount != newCount)
            {
                if (oldCount < newCount)
                {
                    TableColumnEnhanced tableColumn = new TableColumnEnhanced
                    {
                        PreferredWidth = new GridLength(1, GridUnitType.Star),
                        PreferredFixedWidth = new GridLength(45)
                    };

                    tableMultiSeq.Columns.Add(tableColumn);
                }
                else
                {
                    tableMultiSeq.Columns.RemoveRange(newCount, oldCount - newCount);
                }

                cellTableTitle.ColumnSpan = newCount;
                oldCount = tableMultiSeq.Columns.Count;
            }

            // Uses the same filter as the count above, so each header row gets exactly one cell
            // per column, in option list order.
            foreach (Options_VariableRun i in
                UserSettingsManager.Options_VariableRuns.Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs)i.VariableRun_id)) || i.VariableRun_id == perfMeasureColumn))
            {
                // The performance measure column's title gets the "#" marker. Building that cell
                // also registers the "#" footnote in fnDict.
                bool isPerfMeasureColumn = perfMeasureColumn == i.VariableRun_id;

                switch (i.VariableRun_id)
                {
                    // Column 2's resource key takes a suffix from the site's geometric delay
                    // setting: "_StL" when the delay is excluded and "_Ctl" otherwise, giving for
                    // example "reportSiteMultiSequenceHeader_2_StL".
                    case 2:
                        if (Site.SiteModelParameter.Is_geometric_delay_excluded)
                        {
                            if (isPerfMeasureColumn)
                                rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_StL") as string,
                                    "#",
                                    TextAlignment.Right, i.VariableRun_id));
                            else
                                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_StL") as string,
                                    TextAlignment.Right, i.VariableRun_id, false));
                        }
                        else
                        {
                            if (isPerfMeasureColumn)
                                rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ctl") as string,
                                    "#",
                                    TextAlignment.Right, i.VariableRun_id));
                            else
                                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ctl") as string,
                                    TextAlignment.Right, i.VariableRun_id, false));
                        }
                        break;

                    case 3:
                    case 18:
                        // With option 1, the header resource is a format string filled with the
                        // site's Percentile_queue value. With option 2, the "_Ave" variant of the
                        // key is used.
                        if (Site.ModelSetting.Percentile_queue_option == 1)
                        {
                            if (isPerfMeasureColumn)
                                rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(
                                    string.Format(
                                        TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as
                                            string,
                                        Site.ModelSetting.Percentile_queue), "#",
                                    TextAlignment.Right, i.VariableRun_id));
                            else
                                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                                    string.Format(
                                        TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as
                                            string,
                                        Site.ModelSetting.Percentile_queue),
                                    TextAlignment.Right, i.VariableRun_id, false));
                        }
                        else if (Site.ModelSetting.Percentile_queue_option == 2)
                        {
                            if (isPerfMeasureColumn)
                                rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ave") as string,
                                    "#",
                                    TextAlignment.Right, i.VariableRun_id));
                            else
                                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id + "_Ave") as string,
                                    TextAlignment.Right, i.VariableRun_id, false));
                        }
                        break;

                    default:
                        // Every other column uses the resource named by its ID alone, for example
                        // "reportSiteMultiSequenceHeader_17".
                        if (isPerfMeasureColumn)
                            rowTableHeader.Cells.Add(createSortableTableHeaderCellWithFootnote(
                                TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as string, "#",
                                TextAlignment.Right, i.VariableRun_id));
                        else
                            rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("reportSiteMultiSequenceHeader_" + i.VariableRun_id) as string,
                                TextAlignment.Right, i.VariableRun_id, false));
                        break;
                }

                // Adds one unit cell per column, chosen by ID. Where the unit depends on the site,
                // Units == 1 selects the first resource key and any other value selects the
                // second, for example unitstring_Mph rather than unitstring_Km_H for column 6.
                switch (i.VariableRun_id)
                {
                    case 2:
                    case 17:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_Sec") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 3:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_Veh") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 6:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            Site.Units == 1
                                ? TryFindResource("unitstring_Mph") as string
                                : TryFindResource("unitstring_Km_H") as string, TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 8:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_Percentage") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 9:
                    case 10:
                    case 23:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_Veh_H") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    // The site's Costunit text is formatted into the unitstring_Dollar_H resource
                    // string.
                    case 11:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            string.Format(TryFindResource("unitstring_Dollar_H") as string, Site.Costunit),
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 12:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            Site.Units == 1
                                ? TryFindResource("unitstring_Gal_H") as string
                                : TryFindResource("unitstring_L_H") as string, TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 13: // CO2
                    case 14: // CO
                    case 15: // Hydrocarbons
                    case 16: // Nitrogen oxides
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_Kg_H") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 18:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            Site.Units == 1
                                ? TryFindResource("unitstring_Ft") as string
                                : TryFindResource("unitstring_M") as string, TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 22:
                    case 25:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            TryFindResource("unitstring_VehH_H") as string,
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    case 24:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            Site.Units == 1
                                ? TryFindResource("unitstring_VehMile_H") as string
                                : TryFindResource("unitstring_VehKm_H") as string, TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;

                    // Columns with no known unit still get an empty cell, so the unit row keeps
                    // one cell per column.
                    default:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                            "",
                            TextAlignment.Right, i.VariableRun_id,
                            true));
                        break;
                }

                // Adds one sort arrow cell per column, keyed by the same column ID the title cell
                // carries.
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(i.VariableRun_id, HorizontalAlignment.Right));
            }
        }

        /// <summary>
        /// Adds two rows per multi-sequence result: a title row naming the sequence and its phases,
        /// and a value row with one cell per selected column.
        /// </summary>
        private void PopulateContent()
        {
            int oldCount = tableMultiSeq.Columns.Count;
            int perfMeasureColumn = PerfMeasureToVarRunID(Site.ModelSetting.Performance_measure);
            var outputset = Site.Outputset_Mostrecent;

            bool? sortAscending = SortAscending;

            // The first key puts false before true, so sequences whose Cycle_time is -1 sort last.
            // Within each group, rows are ordered by the SortField value in the chosen direction.
            // Among equal values, the current output sequence comes first, because a descending
            // sort on a bool puts true ahead of false.
            foreach (var seqData in (sortAscending == true)
             ? outputset.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1.0f).ThenBy(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == outputset.CurrentOutputSequence.Position)
             : outputset.Output_multisequence_analyses.OrderBy(g => g.Cycle_time == -1.0f).ThenByDescending(g => g.GetFieldByVariableIDUsingOutputSet(SortField)).ThenByDescending(g => g.Seq_position == outputset.CurrentOutputSequence.Position))
            {
                // Finds the site sequence at the same position to get its name and input phase
                // names.
                var seq = Site.SiteSequences.SingleOrDefault(i => i.Position == seqData.Seq_position);

                var isCurrent = outputset.CurrentOutputSequence.Position == seqData.Seq_position;

                TableRow row = new TableRow();
                row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                Paragraph par = new Paragraph();
                Run sequencePositionRun = new Run("Sequence: " + seq.Name);
                Run currentRun = new Run(" Sequence: " + seq.Name);
                Run sortFilterRun = new Run("*") { Foreground = Brushes.Red };

                // The current sequence is prefixed with a red "*" and its footnote is registered;
                // its title also adds the output phase names after the input phase names. Other
                // sequences show only their input phase names.
                if (isCurrent)
                {
                    par.Inlines.Add(sortFilterRun);
                    addFootnote(fnDict, "*");
                    par.Inlines.Add(currentRun);
                }
                else
                {
                    par.Inlines.Add(sequencePositionRun);
                }
                if (isCurrent)
                {
                    Run phaseNamesRun = new Run("  (Input: " + seq.PhaseNamesString + ".");
                    par.Inlines.Add(phaseNamesRun);

                    Run outPhaseNamesRun = new Run(" Output: " + outputset.CurrentOutputSequence.OutputPhaseNamesString + ")");
                
                    par.Inlines.Add(outPhaseNamesRun);
                }
                else
                {
                    Run inputPhaseNamesRun = new Run("  (Input: " + seq.PhaseNamesString + ")");
                    par.Inlines.Add(inputPhaseNamesRun);
                }

                // Analysis_option 0 selects the standard table title and any other value selects
                // the alternate title. The title is set inside the loop, once per sequence.
                if (Site.AnalysisData.Analysis_option == 0)
                {
                    runtableTitle.Text = TryFindResource("reportMultiSequenceTableTitle") as string;
                }
                else
                {
                    runtableTitle.Text = TryFindResource("reportMultiSequenceTableTitleAlternate") as string;
                }

                TableRow rowValues = new TableRow();
                // The title cell spans oldCount, which PopulateTableHeaders already set to the
                // column count, so the cell covers the full table width.
                TableCell tc = new TableCell(par)
                {
                    ColumnSpan = oldCount,
                    Padding = new Thickness(0, 3, 0, 3)
                };

                row.Cells.Add(tc);

                // Applies the same filter to the same option list as the header pass, so value
                // cells follow the header column order.
                IEnumerator<int> enumerator =
                UserSettingsManager.Options_VariableRuns.Where(i =>
                    {
                        if (i.Visible &&
                            columnIDsIncluded.Contains(
                                (enumSIVariableRunIDs)i.VariableRun_id)) return true;
                        return i.VariableRun_id == perfMeasureColumn;
                    }).
                        Select(j => j.VariableRun_id).GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        int fieldId = enumerator.Current;

                        // A sequence with Cycle_time -1 gets one centred message cell spanning all
                        // selected columns instead of values. The break then leaves the column
                        // loop after that single cell.
                        if (seqData.Cycle_time == -1.0f)
                        {
                            TableCell errorCell = createValueCell("This sequence did not run due to errors",
                                TextAlignment.Center,
                                enumSITableCellSuperscript.Superscript);
                            errorCell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i =>
                            {
                                if (i.Visible &&
                                    columnIDsIncluded.Contains(
                                        (enumSIVariableRunIDs)i.VariableRun_id)) return true;
                                return i.VariableRun_id == perfMeasureColumn;
                            });
                            rowValues.Cells.Add(errorCell);
                            break;
                        }

                        // Each ID reads its own field and formats it with a fixed number of
                        // decimals; for example, F1 renders 12.34 as 12.3 and F3 renders 0.8451 as
                        // 0.845.
                        switch (fieldId)
                        {
                            case 2: // delay control average

                                {
                                    float value = seqData.Delay_control_average;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 3: // queue max back percentile
                                {
                                    float value = seqData.Queue_maxback_percentile;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 4: // stop rate
                                {
                                    float value = seqData.Stop_rate;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 5: // performance index
                                {
                                    float value = seqData.Performance_index;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 6: // travel speed
                                {
                                    float value = seqData.Travel_speed;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 7: // degree of saturation
                                {
                                    float value = seqData.Deg_satn;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 8: // practical spare capacity
                                {
                                    float value = seqData.Practical_spare_capacity;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 9: // effective capacity
                                {
                                    float value = seqData.Capacity_effective;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F0"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            // Demand flow is degree of saturation times effective capacity, for
                            // example 0.8 × 1500 = 1200. It is formatted with N0, so it has group
                            // separators and no decimals.
                            case 10: // demand flow
                                {
                                    float value = seqData.Deg_satn * seqData.Capacity_effective;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("N0"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            case 11: // operating cost
                                {
                                    float value = seqData.Operating_cost_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            case 12: // fuel consumption
                                {
                                    float value = seqData.Fuel_consumption_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 13: // CO2
                                {
                                    float value = seqData.Carbon_dioxide_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 14: // CO
                                {
                                    float value = seqData.Carbon_monoxide_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 15: // HC
                                {
                                    float value = seqData.Hydrocarbons_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 16: // NOx
                                {
                                    float value = seqData.Nox_total;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 17: // cycle time
                                {
                                    float value = seqData.Cycle_time;
                                    rowValues.Cells.Add(createValueCell(
                                        (value).ToString(_formatTimingResults),
                                        enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 18:// queue max back percentile distance
                                {
                                    float value = seqData.Queue_dist_maxback_percentile;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            case 20:// speed efficiency
                                {
                                    float value = seqData.SpeedEfficiency;
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }

                            // Average delay times demand flow, divided by 3600; for example, 36 ×
                            // 1000 / 3600 = 10.
                            case 22: // delay control average * demand flow
                                {
                                    float value = (seqData.Delay_control_average * (seqData.Deg_satn * seqData.Capacity_effective) / 3600);
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            // Stop rate times demand flow; for example, 0.5 × 1000 = 500.
                            case 23: // numbers of stops corresponding to volume
                                {
                                    float value = (seqData.Stop_rate * (seqData.Deg_satn * seqData.Capacity_effective));
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F0"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            // The site-wide Travel_distance_average from OutputSiteVehicle,
                            // divided by 1000, times this sequence's demand flow. The distance
                            // factor is the same for every sequence, so only the flow differs
                            // between rows.
                            case 24: // Total travel distance
                                {
                                    float value = (outputset.OutputSiteVehicle.Travel_distance_average / 1000 * (seqData.Deg_satn * seqData.Capacity_effective));
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            // The column 24 quantity divided by this sequence's travel speed. For
                            // example, 2000 / 1000 × 1000 = 2000, and 2000 / 40 = 50.
                            case 25: // Total travel time
                                {
                                    float value = (outputset.OutputSiteVehicle.Travel_distance_average / 1000 * (seqData.Deg_satn * seqData.Capacity_effective)) / (seqData.Travel_speed);
                                    rowValues.Cells.Add(createValueCell(
                                    (value).ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                    break;
                                }
                            default:
                                {
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    // Disposing in finally matches what foreach would do: the LINQ iterator is
                    // released even when building a cell throws.
                    if (enumerator != null)
                        enumerator.Dispose();
                }

                // Each title row is added directly before its value row, so the pairs stay
                // together in the sorted order.
                tableRowGroupContent.Rows.Add(row);
                tableRowGroupContent.Rows.Add(rowValues);
            }

            // Padding is applied once, after every row of this build exists.
            applyRowLeftRightPadding(tableRowGroupContent);
        }

        /// <summary>
        /// Maps the site's performance measure index to the result column ID used for headers,
        /// values and default sorting. For example, 0 maps to 2, 4 to 7, 6 to 8 and 14 to 6. Any
        /// index without a case maps to 0.
        /// </summary>
        private int PerfMeasureToVarRunID(int perf)
        {
            int columnID = 0;
            switch (perf)
            {
                case 0: // Average Delay
                    columnID = 2;
                    break;
                case 1: // Queue Length (95th percentile)
                    columnID = 3;
                    break;
                case 2: // Stop Rate
                    columnID = 4;
                    break;
                case 3:
                    columnID = 5;
                    break;
                case 4: // Degree of Saturation
                    columnID = 7;
                    break;
                case 5:
                    columnID = 9;
                    break;
                case 6:
                    columnID = 8;
                    break;
                case 7: // Operating cost
                    columnID = 11;
                    break;
                case 8: // Fuel consumption
                    columnID = 12;
                    break;
                case 9: // CO2
                    columnID = 13;
                    break;
                case 10:
                    columnID = 15;
                    break;
                case 11:
                    columnID = 14;
                    break;
                case 12:
                    columnID = 16;
                    break;
                case 13:
                    columnID = 20;
                    break;
                case 14:
                    columnID = 6;
                    break;
                default:
                    columnID = 0;
                    break;
            }
            return columnID;
        }

        /// <summary>
        /// Generates a table cell with only text - e.g. Column Header text.
        /// overload of base class method which adds super script to footnote to text
        /// </summary>
        /// <param name="text">String representation of the contents of the cell.</param>
        /// <param name="fnKey">String representation of the reportlist of footnote</param>
        /// <param name="align">Alignment of text within the cell.</param>
        /// <returns>Table cell.</returns>
        public TableCell createSortableTableHeaderCellWithFootnote(string text, string fnKey, TextAlignment align, int sortField, bool isUnit = false)
        {
            // The header text sits in a bold paragraph with no border, margin or padding, styled
            // from the application's resources.
            Paragraph parIntersections = new Paragraph(new Run(text));
            parIntersections.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            parIntersections.TextAlignment = align;
            parIntersections.FontWeight = FontWeights.Bold;
            parIntersections.BorderBrush = null;
            parIntersections.BorderThickness = new Thickness(0);
            parIntersections.Margin = new Thickness(0);
            parIntersections.Padding = new Thickness(0);

            // The marker is appended as a separate run, so it takes the superscript footnote brush
            // while the title text keeps the header style.
            Run cfn = new Run(fnKey);
            cfn.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            parIntersections.Inlines.Add(cfn);

            // Registering the marker here is why ClearReport must empty fnDict before the headers
            // are rebuilt.
            addFootnote(fnDict, fnKey);

            TableCell cell = new TableCell();
            cell.Blocks.Add(parIntersections);
            cell.ColumnSpan = 1;
            cell.Padding = new Thickness(0, 0, 0, 0);
            cell.BorderBrush = null;

            // A unit cell has no top border, while a title cell has a top border of 2. Both have
            // side borders of 2 and no bottom border. Every call in this class uses the default,
            // false.
            if (isUnit)
            {
                cell.BorderThickness = new Thickness(2, 0, 2, 0);
            }
            else
            {
                cell.BorderThickness = new Thickness(2, 2, 2, 0);
            }

            // The column ID is stored in Tag, alongside the hover and sort click handlers attached
            // below.
            cell.Tag = sortField;

            cell.MouseEnter += TableCell_HighlightHeaderCells;
            cell.MouseLeave += TableCell_UnHighlightHeaderCells;
            cell.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(SortTableMouseDown);

            cell.Style = Application.Current.TryFindResource("outputReportStyleSortedHeader") as Style;

            return cell;
        }

        /// <summary>
        /// Keeps only the first occurrence of each marker. The text comes from the resource
        /// "reportSiteMultiSequenceFootnote_" plus the marker; for example, "*" reads
        /// "reportSiteMultiSequenceFootnote_*". Repeated calls, one per current sequence or header,
        /// leave a single entry.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportSiteMultiSequenceFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Clears the description rows, then adds the delay equation row when column 2 is visible
        /// in the options or is the performance measure column.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupLOSMethodDescrip.Rows.Clear();

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible ||
                PerfMeasureToVarRunID(Site.ModelSetting.Performance_measure) == 2)
            {
                AlroVex.SI.UI.Reports.ReportCommon.AddRowDelayEquationUsed(Site, rowgroupLOSMethodDescrip);
            }
        }

        #region Designer Content
        
        /// <summary>
        /// Both fields are set before InitializeComponent runs and before any table build reads
        /// them.
        /// </summary>
        public SiteMultiSequenceAnalysis()
        {
            // The columns the sequence rows fill (all variable run results but the worst movement
            // delay, the arrival flow and the level of service).
            columnIDsIncluded = Enum.GetValues<enumSIVariableRunIDs>()
                .Where(id => id != enumSIVariableRunIDs.DelayWorstMov && id != enumSIVariableRunIDs.ArrivalFlow && id != enumSIVariableRunIDs.LOS).ToArray();
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        #endregion
    }
}
