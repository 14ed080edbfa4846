/*
 * Builds a flow-document table that compares the results of every analysed phase sequence for the
 * first site in NetworkCCG.SortedNetworkSites: a title row and a value row per sequence, under
 * three header rows. Every rebuild goes through CreateDocumentContent, whichever trigger starts
 * it: a sort change, a network or template change, a variable-run settings change or a network
 * output change. CreateDocumentContent clears the tables and fills in a default sort field and
 * direction from the network's performance measure. It then runs PopulateTableHeaders,
 * PopulateContent and the footnote steps, in that order. The column set is the same filter
 * wherever it is computed: visible options whose id is in columnIDsIncluded, plus the
 * performance-measure option whether visible or not. fnDict is shared between the steps: header
 * and row builders add footnote keys while they build, and PopulateFootnotes reads the collected
 * set afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    ///     Interaction logic for NetworkSiteCCGMultiSequenceAnalysisFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGMultiSequenceAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Variable-run ids a visible option may contribute as a column. Each option's
        /// VariableRun_id is cast to the enum and checked against this array. It is filled once in
        /// the constructor and not changed afterwards.
        /// </summary>
        private enumSIVariableRunIDs[] columnIDsIncluded;
        /// <summary>
        /// Footnote key to footnote text, ordered by key. addFootnote fills it during a build,
        /// PopulateFootnotes reads it, and ClearReport empties it at the start of every build.
        /// </summary>
        private SortedDictionary<string, string> fnDict;

        /// <summary>
        /// Number format for the CycleTime column. It is read once at construction, so a later
        /// change to that setting does not reach an existing instance.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSiteCCGMultiSequenceAnalysisFlowDoc()
        {
            // The columns the sequence rows fill (all variable run results but the worst movement
            // delay and the level of service).
            columnIDsIncluded = System.Enum.GetValues<enumSIVariableRunIDs>()
                .Where(id => id != enumSIVariableRunIDs.DelayWorstMov && id != enumSIVariableRunIDs.LOS).ToArray();
            // Starts empty; the first keys arrive when headers and rows are built.
            fnDict = new SortedDictionary<string, string>();
            // Set before InitializeComponent, like the two fields above, so these values already
            // exist when any builder method runs.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds only when both the old and new sort field are positive. When
        /// CreateDocumentContent sets the default while SortField is still negative, the old value
        /// fails the check, so no nested rebuild starts. A field of 0 (an unmapped performance
        /// measure) also blocks the rebuild for the next change.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if ((int) args.OldValue > 0 && (int) args.NewValue > 0)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds only on a switch between true and false. The first assignment from null, made
        /// inside CreateDocumentContent, does not start a nested rebuild.
        /// </summary>
        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            bool? oldState = (bool?) args.OldValue;
            bool? newState = (bool?) args.NewValue;

            if (oldState.HasValue && newState.HasValue)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Subscribed in NetworkPropertyChanged. Any change to the variable-run options redraws the
        /// table, since the column set and its order come from those options.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base handling runs before the subscription checks below.
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                // The static settings handler is removed before it may be added again below. A
                // network swap therefore leaves one subscription per instance, and a change to no
                // network leaves none.
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as SI.Data.Network).NetworkOutputChanged -= NwCCG_OutputsetChanged;
            }

            if (NetworkCCG != null)
            {
                // The settings event is static, so this instance stays subscribed until the
                // network property changes again.
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
                // Output changes on the new network rebuild the table through the dispatcher
                // handler below.
                NetworkCCG.Network.NetworkOutputChanged += NwCCG_OutputsetChanged;

                // Builds the report right away for the new network, if its output already exists.
                CreateDocumentContent();
            }
        }

        protected override void
            UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base handling runs first, then footnote visibility may change, since
            // CreateDocumentContent reads it from UserRepTemplateReportFragment.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Network is checked here, while CreateDocumentContent checks NetworkCCG; the build
            // itself still returns early when NetworkCCG is null.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Handles output changes on the network.
        /// </summary>
        private void NwCCG_OutputsetChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Dispatcher.Invoke runs the rebuild on the thread that owns this document and
                // blocks the raising thread until it ends. Any exception from the invoke or the
                // rebuild is caught and dropped, so the report keeps whatever state that pass
                // left.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, delegate()
                {
                    CreateDocumentContent();
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does nothing unless NetworkCCG, its SortedNetworkSites and the network output all exist;
        /// in that case the previous content stays as it was.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (NetworkCCG != null)
            {
                if (NetworkCCG.SortedNetworkSites != null)
                {
                    if (NetworkCCG.Network.HasNetworkOutput)
                    {
                        // Clearing first also empties fnDict, so the footnotes list only keys
                        // added during this pass.
                        ClearReport();

                        // A negative SortField means no column has been picked yet. The default is
                        // the performance-measure column, or 0 when the measure has no mapping.
                        if (SortField < 0)
                        {
                            SortField = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);
                        }

                        // Only a null direction is filled in, so a direction the user picked
                        // survives rebuilds.
                        if (SortAscending == null)
                        {
                            switch (SortField)
                            {
                                case (int) enumSIVariableRunIDs.TravelSpeed:
                                case (int) enumSIVariableRunIDs.PracSpareCap:
                                case (int) enumSIVariableRunIDs.EffCap:
                                case (int) enumSIVariableRunIDs.SpeedEfficiency:
                                    // Travel speed, practical spare capacity, effective capacity
                                    // and speed efficiency default to descending, so the largest
                                    // value lists first. Every other field, including 0, defaults
                                    // to ascending.
                                    SortAscending = false;
                                    break;
                                default:
                                    SortAscending = true;
                                    break;
                            }
                        }

                        // Headers must come first. PopulateContent reads
                        // tableMultiSeq.Columns.Count, which PopulateTableHeaders adjusts, to span
                        // the sequence title cells.
                        PopulateTableHeaders();

                        PopulateContent();

                        // The template fragment's setting wins when a fragment is set, and only
                        // true counts as visible. Otherwise the standard settings for report 126,
                        // fragment 12601, decide. Those lookups dereference FirstOrDefault
                        // directly, so a missing entry throws NullReferenceException.
                        bool footnotesVisible = UserRepTemplateReportFragment != null
                            ? UserRepTemplateReportFragment.FootnotesVisible == true
                            : UserSettingsManager.StandardReportSettings
                                .FirstOrDefault(s => s.ReportID == 126)
                                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12601)
                                .FootnotesVisible;

                        // This runs after the content build, so fnDict already holds every key
                        // ("#", "*") that the headers and rows registered.
                        if (footnotesVisible)
                        {
                            runNoteMissingParamsSite.Text =
                                TryFindResource("reportMultiSequenceMissingParamsNoteNetworkSite") as string;
                            // Cleared again before filling, so the rows always match fnDict
                            // exactly.
                            tablerowgroupFootnote.Rows.Clear();
                            PopulateFootnotes(tablerowgroupFootnote, fnDict);
                            // Rebuilds the delay-equation description rows; it clears its own row
                            // group first.
                            generateReportDescription();
                            runFixedFootnote.Text = TryFindResource("reportSiteMultiSequenceFootnote_1") as string;
                        }
                        else
                        {
                            // With footnotes hidden, every footnote text and row is blanked, so
                            // nothing from an earlier pass with footnotes on remains.
                            runNoteMissingParamsSite.Text = "";
                            rowgroupLOSMethodDescrip.Rows.Clear();
                            tablerowgroupFootnote.Rows.Clear();
                            runFixedFootnote.Text = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the base ClearReport with new and does not call it. Header, content and footnote
        /// rows are cleared along with fnDict. rowgroupLOSMethodDescrip and the text runs are left
        /// alone, because the footnote branch resets them on every pass. Column definitions are
        /// left for PopulateTableHeaders to adjust.
        /// </summary>
        private new void ClearReport()
        {
            fnDict.Clear();
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }

        /// <summary>
        /// Builds three header rows: titles, units and sort arrows. Each gets one cell per chosen
        /// column, in the order of Options_VariableRuns, so cell n in each row sits over value cell
        /// n.
        /// </summary>
        private void PopulateTableHeaders()
        {
            int colMax = tableMultiSeq.Columns.Count;
            int perfMeasureColumn = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);
            // Same filter as the header and value loops. For example, with DegSatn and Cost
            // visible and an average-delay performance measure whose option is hidden, the count
            // is 3, because the performance-measure column is always added.
            int numColumns = UserSettingsManager.Options_VariableRuns.Count(i =>
                (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs) i.VariableRun_id)) ||
                i.VariableRun_id == perfMeasureColumn);

            #region Columns: Set Total Count & Widths

            // Brings the column count to numColumns. Surplus columns are cut from the end in one
            // RemoveRange, and missing ones are added one per pass. For 8 columns and 5 needed,
            // columns from index 5 are removed, 3 of them. For 5 and 8 needed, three passes add
            // one each. When the counts already match, the loop body is skipped and
            // cellTableTitle.ColumnSpan keeps its earlier value.
            while (numColumns != colMax)
            {
                if (numColumns < colMax)
                {
                    tableMultiSeq.Columns.RemoveRange(numColumns, colMax - numColumns);
                }
                else
                {
                    TableColumnEnhanced newCol = new TableColumnEnhanced();
                    // New columns share the leftover width equally through the star size.
                    newCol.PreferredWidth = new GridLength(1, GridUnitType.Star);
                    newCol.PreferredFixedWidth = new GridLength(45);
                    tableMultiSeq.Columns.Add(newCol);
                }

                // The table title cell spans every column, so its span follows the new count.
                cellTableTitle.ColumnSpan = numColumns;
                colMax = tableMultiSeq.Columns.Count;
            }

            #endregion

            #region Headers

            // The enumerator is walked by hand and released in the finally block below.
            IEnumerator<Options_VariableRun> variables = UserSettingsManager.Options_VariableRuns
                .Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs) i.VariableRun_id)) ||
                            i.VariableRun_id == perfMeasureColumn)
                .GetEnumerator();

            try
            {
                while (variables.MoveNext())
                {
                    var o = variables.Current;
                    // The performance-measure column's header gets a "#" marker, which also
                    // registers the "#" footnote.
                    bool perfMeasureFound = perfMeasureColumn == o.VariableRun_id;

                    switch (o.VariableRun_id)
                    {
                        case (int) enumSIVariableRunIDs.BackOfQueueVeh:
                        case (int) enumSIVariableRunIDs.BackOfQueueDist:
                            // Option 1 formats the header resource with the queue percentile as
                            // its {0} argument; option 2 uses the "_Ave" header instead. For any
                            // other option value no title cell is added for this column, while the
                            // unit and sort rows still get one.
                            if (NetworkCCG.Network.Percentile_queue_option == 1)
                            {
                                string percentileHeader = string.Format(
                                    TryFindResource("reportSiteMultiSequenceHeader_" + o.VariableRun_id) as string,
                                    NetworkCCG.Network.Percentile_queue);
                                rowTableHeader.Cells.Add(
                                    perfMeasureFound
                                        ? createSortableTableHeaderCellWithFootnote(percentileHeader, "#",
                                            TextAlignment.Right, o.VariableRun_id)
                                        : createSortableTableHeaderCell(percentileHeader, TextAlignment.Right,
                                            o.VariableRun_id));
                            }
                            else if (NetworkCCG.Network.Percentile_queue_option == 2)
                            {
                                string averageHeader =
                                    TryFindResource("reportSiteMultiSequenceHeader_" + o.VariableRun_id + "_Ave") as
                                        string;
                                rowTableHeader.Cells.Add(
                                    perfMeasureFound
                                        ? createSortableTableHeaderCellWithFootnote(averageHeader, "#",
                                            TextAlignment.Right, o.VariableRun_id)
                                        : createSortableTableHeaderCell(averageHeader, TextAlignment.Right,
                                            o.VariableRun_id));
                            }

                            break;

                        case (int) enumSIVariableRunIDs.DelayAvgPersons:
                            // The header resource suffix depends on Is_geometric_delay_excluded:
                            // "_StL" when true, "_Ctl" when false.
                            string delayHeader = NetworkCCG.Network.Is_geometric_delay_excluded
                                ? TryFindResource("reportSiteMultiSequenceHeader_" + o.VariableRun_id + "_StL") as
                                    string
                                : TryFindResource("reportSiteMultiSequenceHeader_" + o.VariableRun_id + "_Ctl") as
                                    string;
                            rowTableHeader.Cells.Add(
                                perfMeasureFound
                                    ? createSortableTableHeaderCellWithFootnote(delayHeader, "#",
                                        TextAlignment.Right, o.VariableRun_id)
                                    : createSortableTableHeaderCell(delayHeader, TextAlignment.Right,
                                        o.VariableRun_id));
                            break;

                        default:
                            // Header text comes from a resource whose key ends in the numeric id,
                            // such as "reportSiteMultiSequenceHeader_" plus the id. A missing
                            // resource gives null text.
                            string header =
                                TryFindResource("reportSiteMultiSequenceHeader_" + o.VariableRun_id) as string;
                            rowTableHeader.Cells.Add(
                                perfMeasureFound
                                    ? createSortableTableHeaderCellWithFootnote(header, "#", TextAlignment.Right,
                                        o.VariableRun_id)
                                    : createSortableTableHeaderCell(header, TextAlignment.Right, o.VariableRun_id));
                            break;
                    }

                    // Adds one unit cell per column. The unit follows the id and, for some ids,
                    // the network's Units value, where 1 selects imperial units.
                    switch (o.VariableRun_id)
                    {
                        case (int) enumSIVariableRunIDs.DelayAvgPersons:
                        case (int) enumSIVariableRunIDs.CycleTime:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_Sec") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.BackOfQueueVeh:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_Veh") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.TravelSpeed:
                            // Units 1 shows mph, any other value km/h. Fuel, queue distance and
                            // travel distance follow the same rule.
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                NetworkCCG.Network.Units == 1
                                    ? (TryFindResource("unitstring_Mph") as string)
                                    : (TryFindResource("unitstring_Km_H") as string), TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.PracSpareCap:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_Percentage") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.EffCap:
                        case (int) enumSIVariableRunIDs.DemandFlow:
                        case (int) enumSIVariableRunIDs.ArrivalFlow:
                        case (int) enumSIVariableRunIDs.EffectiveStops:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_Veh_H") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.Cost:
                            // The cost unit resource is a format string with the network's
                            // CostUnit inserted.
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                string.Format(TryFindResource("unitstring_Dollar_H") as string,
                                    NetworkCCG.Network.CostUnit), TextAlignment.Right, o.VariableRun_id,
                                isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.Fuel:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                NetworkCCG.Network.Units == 1
                                    ? (TryFindResource("unitstring_Gal_H") as string)
                                    : (TryFindResource("unitstring_L_H") as string), TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.CO2:
                        case (int) enumSIVariableRunIDs.CO:
                        case (int) enumSIVariableRunIDs.HC:
                        case (int) enumSIVariableRunIDs.NOx:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_Kg_H") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        case (int) enumSIVariableRunIDs.BackOfQueueDist:
                            if (NetworkCCG.Network.Units == 1) // Imperial
                            {
                                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("unitstring_Ft") as string, TextAlignment.Right,
                                    o.VariableRun_id, isUnit: true));
                            }
                            else
                            {
                                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("unitstring_M") as string, TextAlignment.Right,
                                    o.VariableRun_id, isUnit: true));
                            }

                            break;

                        case (int) enumSIVariableRunIDs.TravelDistance:
                            if (NetworkCCG.Network.Units == 1) // Imperial
                            {
                                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("unitstring_VehMile_H") as string, TextAlignment.Right,
                                    o.VariableRun_id, isUnit: true));
                            }
                            else
                            {
                                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                    TryFindResource("unitstring_VehKm_H") as string, TextAlignment.Right,
                                    o.VariableRun_id, isUnit: true));
                            }

                            break;

                        case (int) enumSIVariableRunIDs.DelayTotal:
                        case (int) enumSIVariableRunIDs.TravelTime:
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(
                                TryFindResource("unitstring_VehH_H") as string, TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;

                        default:
                            // Ids without a unit still get an empty cell, so the following unit
                            // cells stay under their columns.
                            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right,
                                o.VariableRun_id, isUnit: true));
                            break;
                    }

                    // Sort-arrow cells carry the column id, one per column, in the same order as
                    // the titles.
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(o.VariableRun_id,
                        HorizontalAlignment.Right));
                }
            }
            finally
            {
                // Disposal sits in finally, so the enumerator is released even if a header build
                // throws.
                if (variables != null)
                    variables.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// Adds two rows for each sequence output of the first site: a title row spanning the
        /// table, and a value row with one cell per chosen column.
        /// </summary>
        private void PopulateContent()
        {
            // Content Variables defined her to reduce cost of variable instantiation in loop
            TableRow content;
            Paragraph content_p;
            TableRow hrlyResultTwo;

            Run content_inline, content_inline_inputPhases, content_inline_sequence;

            // Read after PopulateTableHeaders has run, so it equals the number of chosen columns.
            int colMax = tableMultiSeq.Columns.Count;
            int perfMeasureColumn = PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure);

            // Site LOS 
            var ni = NetworkCCG.SortedNetworkSites.FirstOrDefault();
            // Only true counts as ascending; false or null gives the descending ordering.
            bool? SA = SortAscending;

            // ni is the first sorted site. With no sites it is null, and the ordering below
            // throws. Failed sequences (Cycle_time == -1) go last, because false orders before
            // true. Rows then follow the sort field, and ties put the current output sequence
            // first. For example, in ascending order, A at 20, C at 15 (current) and B at 15 but
            // failed are listed C, A, B.
            IOrderedEnumerable<Output_multisequence_analysis> sortedSeqData;
            if (SA == true)
            {
                sortedSeqData = ni.SiteOutputset.Output_multisequence_analyses
                    .OrderBy(g => g.Cycle_time == -1)
                    .ThenBy(g => g.GetFieldByVariableIDUsingOutputSet(SortField))
                    .ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);
            }
            else
            {
                sortedSeqData = ni.SiteOutputset.Output_multisequence_analyses
                    .OrderBy(g => g.Cycle_time == -1)
                    .ThenByDescending(g => g.GetFieldByVariableIDUsingOutputSet(SortField))
                    .ThenByDescending(g => g.Seq_position == g.Outputset.CurrentOutputSequence.Position);
            }

            // The loop follows the sorted order, so title and value rows appear in sort order.
            foreach (var seqData in sortedSeqData)
            {
                // Sequence Names
                var sequence = ni.SortedSequences.SingleOrDefault(i => i.Position == seqData.Seq_position);

                // sequence above is the input sequence at the same position. SingleOrDefault
                // throws if that position repeats, and with no match the Name reads below throw.
                // isCurrent marks the sequence the output set currently holds as its output
                // sequence.
                bool isCurrent = seqData.Outputset.CurrentOutputSequence.Position ==
                                 seqData.Seq_position;

                // TABLE ROW -----------------------------------------------------------------------------------
                content = new TableRow();
                // Every title row gets the alternate background brush; value rows keep the
                // default.
                content.Background =
                    TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // Paragraph spanning first cell
                content_p = new Paragraph();
                // The current sequence gets a red asterisk before its name, and the "*" footnote
                // explaining it is registered.
                if (isCurrent)
                {
                    Run asterixSelSeq = new Run("*");
                    asterixSelSeq.Foreground = Brushes.Red;
                    content_inline = asterixSelSeq;
                    content_p.Inlines.Add(content_inline);
                    // Adds the footnote only on its first appearance, so repeated calls leave a
                    // single entry.
                    addFootnote(fnDict, "*");
                    content_p.Inlines.Add(new Run(" Sequence: " + sequence.Name));
                }
                else
                {
                    content_inline = new Run("Sequence: " + sequence.Name);
                    content_p.Inlines.Add(content_inline);
                }

                if (isCurrent)
                {
                    // For the current sequence the parenthesis closes after the output phase
                    // names, giving "(Input: … . Output: …)". Other rows close it straight after
                    // the input phases.
                    content_inline_inputPhases = new Run("  (Input: " + sequence.PhaseNamesString + ".");
                    content_p.Inlines.Add(content_inline_inputPhases);
                    content_inline_sequence = new Run(" Output: " +
                                                      seqData.Outputset.CurrentOutputSequence
                                                          .OutputPhaseNamesString + ")");
                    content_p.Inlines.Add(content_inline_sequence);
                }
                else
                {
                    content_inline_inputPhases = new Run("  (Input: " + sequence.PhaseNamesString + ")");
                    content_p.Inlines.Add(content_inline_inputPhases);
                }

                // The table title is set on every pass of the loop, always to the same value. A
                // nonzero Analysis_option picks the alternate title. With no sequence outputs the
                // title is not set in this build.
                if (ni.Network.AnalysisData.Analysis_option != 0)
                {
                    runTableTitle.Text =
                        TryFindResource("reportMultiSequenceTableTitleCCGAlternate") as string; // Alternate
                }
                else
                {
                    runTableTitle.Text = TryFindResource("reportMultiSequenceTableTitleCCG") as string;
                }

                // One cell spans all colMax columns, so the sequence label sits above its value
                // row.
                content.Cells.Add(new TableCell(content_p)
                {
                    ColumnSpan = colMax,
                    Padding = new Thickness(0, 3, 0, 3)
                });
                // Value row. The ids below use the same filter and order as the header columns, so
                // the nth value lands under the nth header.
                hrlyResultTwo = new TableRow();

                // Get content variables
                IEnumerator<int> idios = UserSettingsManager.Options_VariableRuns
                    .Where(i => (i.Visible && columnIDsIncluded.Contains((enumSIVariableRunIDs) i.VariableRun_id)) ||
                                i.VariableRun_id == perfMeasureColumn)
                    .Select(j => j.VariableRun_id).GetEnumerator();

                try
                {
                    while (idios.MoveNext())
                    {
                        // A failed sequence gets one centred message cell spanning all chosen
                        // columns in place of the values, and break ends the loop after the first
                        // id. With no chosen columns the loop never runs and no message appears.
                        if (seqData.Cycle_time == -1)
                        {
                            TableCell cell = createValueCell("This sequence did not run due to errors",
                                TextAlignment.Center, enumSITableCellSuperscript.Superscript);
                            cell.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i =>
                                (i.Visible &&
                                 columnIDsIncluded.Contains((enumSIVariableRunIDs) i.VariableRun_id)) ||
                                i.VariableRun_id == perfMeasureColumn);
                            hrlyResultTwo.Cells.Add(cell);
                            break;
                        }

                        // An id with no matching case adds no cell. F1, F2 and F3 show fixed
                        // decimals; N0 shows a whole number with group separators for the current
                        // culture.
                        switch (idios.Current)
                        {
                            case (int) enumSIVariableRunIDs.DelayWorstMov:
                                break;

                            case (int) enumSIVariableRunIDs.DelayAvgPersons:
                                // Average control delay, shown to one decimal.
                                float hourlyVehicleOpCost = seqData.Delay_control_average;
                                hrlyResultTwo.Cells.Add(createValueCell(hourlyVehicleOpCost.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                                break;

                            case (int) enumSIVariableRunIDs.PracSpareCap:
                                float percSpareCap = seqData.Practical_spare_capacity;
                                hrlyResultTwo.Cells.Add(createValueCell(percSpareCap.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;

                            case (int) enumSIVariableRunIDs.EffCap:
                                float capacity = seqData.Capacity_effective;
                                // Effective capacity is shown rounded to a whole number.
                                hrlyResultTwo.Cells.Add(createValueCell(capacity.ToString("F0"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.DegSatn:
                                float degSatn = seqData.Deg_satn;
                                // Degree of saturation, shown to three decimals.
                                hrlyResultTwo.Cells.Add(createValueCell(degSatn.ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.BackOfQueueVeh:
                                // Piggy back percentile time data onto hourly values
                                float hrly_queue_percMaxBack = seqData.Queue_maxback_percentile;
                                hrlyResultTwo.Cells.Add(createValueCell(hrly_queue_percMaxBack.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));

                                break;
                            case (int) enumSIVariableRunIDs.StopRate:
                                float hrly_stopRate = seqData.Stop_rate;
                                hrlyResultTwo.Cells.Add(createValueCell(hrly_stopRate.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.PerfIndex:
                                float hrly_perfIndex = seqData.Performance_index;
                                hrlyResultTwo.Cells.Add(createValueCell(hrly_perfIndex.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.TravelSpeed:
                                float hrly_travelSpeed = seqData.Travel_speed;
                                hrlyResultTwo.Cells.Add(createValueCell(hrly_travelSpeed.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.DemandFlow:
                                // Flow is degree of saturation times effective capacity. For
                                // example, 0.85 × 1200 = 1020, which shows as "1,020" under N0 in
                                // an en-US culture. ArrivalFlow below uses the same product.
                                float vehicles = seqData.Deg_satn * seqData.Capacity_effective;
                                hrlyResultTwo.Cells.Add(createValueCell(vehicles.ToString("N0"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.Cost:
                                float fnlTotOperatingCost = seqData.Operating_cost_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotOperatingCost.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.Fuel:
                                float fnlTotFuelConsump = seqData.Fuel_consumption_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotFuelConsump.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.CO2:
                                float fnlTotCO2 = seqData.Carbon_dioxide_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotCO2.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.CO:
                                float fnlTotCO = seqData.Carbon_monoxide_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotCO.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.HC:
                                float fnlTotHC = seqData.Hydrocarbons_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotHC.ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.NOx:
                                float fnlTotNOx = seqData.Nox_total;
                                hrlyResultTwo.Cells.Add(createValueCell(fnlTotNOx.ToString("F3"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            // Travel Time
                            case (int) enumSIVariableRunIDs.CycleTime:

                                // The only value that uses the user's timing number format instead
                                // of a fixed one.
                                float hrly_travelTimeResults = seqData.Cycle_time;
                                hrlyResultTwo.Cells.Add(createValueCell(
                                    hrly_travelTimeResults.ToString(_formatTimingResults),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.BackOfQueueDist:
                                float hrlyResultstwo_percMaxBack = seqData.Queue_dist_maxback_percentile;
                                hrlyResultTwo.Cells.Add(createValueCell(hrlyResultstwo_percMaxBack.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.ArrivalFlow:
                                // Same product as DemandFlow, so the two columns show equal
                                // values.
                                float vehicles_hrlyResultstwo = seqData.Deg_satn * seqData.Capacity_effective;
                                hrlyResultTwo.Cells.Add(createValueCell(vehicles_hrlyResultstwo.ToString("N0"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.SpeedEfficiency:
                                float travelSpeedEff_hrlyResultstwo = seqData.SpeedEfficiency;
                                hrlyResultTwo.Cells.Add(createValueCell(
                                    travelSpeedEff_hrlyResultstwo.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.DelayTotal:
                                // Total delay is average delay times flow, divided by 3600. For
                                // example, 30 × (0.8 × 1000) / 3600 = 6.67 after F2 rounding.
                                float hourlyVehicleTravelMf_hrlyResultstwo = seqData.Delay_control_average *
                                                                             (seqData.Deg_satn *
                                                                              seqData.Capacity_effective) / 3600;
                                hrlyResultTwo.Cells.Add(createValueCell(
                                    hourlyVehicleTravelMf_hrlyResultstwo.ToString("F2"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.EffectiveStops:
                                // Effective stops is stop rate times flow. For example, 0.6 × 800
                                // = 480.
                                float totVehicleTravelHourLf_hrlyResultstwo = seqData.Stop_rate *
                                                                              (seqData.Deg_satn *
                                                                               seqData.Capacity_effective);
                                hrlyResultTwo.Cells.Add(createValueCell(
                                    totVehicleTravelHourLf_hrlyResultstwo.ToString("F0"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.TravelDistance:
                                // The distance is the first site's Travel_distance_average, the
                                // same for every sequence, divided by 1000 and multiplied by this
                                // sequence's flow. For example, 2000 / 1000 × (0.85 × 300) = 510,
                                // shown as "510.0".
                                float totVehicleTravelHourSf_hrlyResultstwo =
                                    NetworkCCG.SortedNetworkSites
                                        .FirstOrDefault().SiteOutputset.OutputSiteVehicle
                                        .Travel_distance_average / 1000 * (seqData.Deg_satn *
                                                                                   seqData
                                                                                       .Capacity_effective);
                                hrlyResultTwo.Cells.Add(createValueCell(
                                    totVehicleTravelHourSf_hrlyResultstwo.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                            case (int) enumSIVariableRunIDs.TravelTime:
                                // This is the TravelDistance value divided by Travel_speed. For
                                // example, 510 / 40 = 12.75. A zero speed gives Infinity or NaN in
                                // float arithmetic rather than an exception.
                                float totVehicleTravelHourSPf = NetworkCCG.SortedNetworkSites
                                                                    .FirstOrDefault()
                                                                    .SiteOutputset.OutputSiteVehicle
                                                                    .Travel_distance_average / 1000 *
                                                                (seqData.Deg_satn *
                                                                 seqData.Capacity_effective) /
                                                                seqData.Travel_speed;
                                hrlyResultTwo.Cells.Add(createValueCell(totVehicleTravelHourSPf.ToString("F1"),
                                    enumSITableCellSuperscript.Superscript));
                                break;
                        }
                    }
                }
                finally
                {
                    if (idios != null)
                        idios.Dispose();
                }

                // The title row is added before its value row, which keeps each pair together in
                // the row group.
                tableRowGroupContent.Rows.Add(content);
                tableRowGroupContent.Rows.Add(hrlyResultTwo);
                // END OF SITE DATA -------------------------------------------------------------------------------
            }

            // Applied once all rows exist, so every title and value row gets the padding.
            applyRowLeftRightPadding(tableRowGroupContent);
        }

        /// <summary>
        /// Maps a performance measure code to the matching variable-run id. Any code not listed
        /// returns 0. The result sets the default sort field, forces the performance-measure column
        /// into the table, picks the "#" header, and decides the delay description.
        /// </summary>
        private int PerfMeasureToVarRunID(int perf)
        {
            int varRunID = 0;
            switch (perf)
            {
                case (int) enumPerformanceMeasure.DELAY_AVERAGE:
                    varRunID = (int) enumSIVariableRunIDs.DelayAvgPersons;
                    break;
                case (int) enumPerformanceMeasure.QUEUE_PERCENTILE:
                    varRunID = (int) enumSIVariableRunIDs.BackOfQueueVeh;
                    break;
                case (int) enumPerformanceMeasure.STOP_RATE:
                    varRunID = (int) enumSIVariableRunIDs.StopRate;
                    break;
                case (int) enumPerformanceMeasure.PERFORMANCE_INDEX:
                    varRunID = (int) enumSIVariableRunIDs.PerfIndex;
                    break;
                case (int) enumPerformanceMeasure.DEGREE_OF_SATURATION:
                    varRunID = (int) enumSIVariableRunIDs.DegSatn;
                    break;
                case (int) enumPerformanceMeasure.CAPACITY:
                    varRunID = (int) enumSIVariableRunIDs.EffCap;
                    break;
                case (int) enumPerformanceMeasure.PRACTICAL_SPARE_CAPACITY:
                    varRunID = (int) enumSIVariableRunIDs.PracSpareCap;
                    break;
                case (int) enumPerformanceMeasure.OPERATING_COST:
                    varRunID = (int) enumSIVariableRunIDs.Cost;
                    break;
                case (int) enumPerformanceMeasure.FUEL_CONSUMPTION:
                    varRunID = (int) enumSIVariableRunIDs.Fuel;
                    break;
                case (int) enumPerformanceMeasure.CARBON_DIOXIDE:
                    varRunID = (int) enumSIVariableRunIDs.CO2;
                    break;
                case (int) enumPerformanceMeasure.HYDROCARBONS:
                    varRunID = (int) enumSIVariableRunIDs.HC;
                    break;
                case (int) enumPerformanceMeasure.CARBON_MONOXIDE:
                    varRunID = (int) enumSIVariableRunIDs.CO;
                    break;
                case (int) enumPerformanceMeasure.NITROGEN_OXIDES:
                    varRunID = (int) enumSIVariableRunIDs.NOx;
                    break;
                case (int) enumPerformanceMeasure.SPEED_EFFICIENCY:
                    varRunID = (int) enumSIVariableRunIDs.SpeedEfficiency;
                    break;
                case (int) enumPerformanceMeasure.TRAVEL_SPEED:
                    varRunID = (int) enumSIVariableRunIDs.TravelSpeed;
                    break;
            }

            return varRunID;
        }

        /// <summary>
        /// Builds a bold header cell with a footnote marker after the text, and registers fnKey in
        /// fnDict. isUnit drops the top border: (2,0,2,0) against (2,2,2,0). The cell carries its
        /// sort id in Tag and gets the hover and sort-click handlers.
        /// </summary>
        public TableCell createSortableTableHeaderCellWithFootnote(string text, string fnKey, TextAlignment align,
            int sortField, bool isUnit = false)
        {
            Paragraph p = new Paragraph(new Run(text));
            // The paragraph style is looked up in application resources, while the footnote brush
            // is looked up from this element, which also reaches application resources.
            p.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            p.TextAlignment = align;

            // Attributes for Paragraph content spanning table columns
            p.FontWeight = FontWeights.Bold;
            // These are set after the style, and WPF local values take precedence over style
            // setters, so border, margin and padding stay at zero whatever the style says.
            p.BorderBrush = null;
            p.BorderThickness = new Thickness(0);
            p.Margin = new Thickness(0);
            p.Padding = new Thickness(0);

            // Footnote Styling 
            Run footnote = new Run(fnKey);
            footnote.Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush;
            p.Inlines.Add(footnote);
            addFootnote(fnDict, fnKey);

            TableCell cell = new TableCell();
            cell.Blocks.Add(p);

            // Attributes for Cell 
            cell.ColumnSpan = 1;
            cell.Padding = new Thickness(0, 0, 0, 0);
            cell.BorderBrush = null;
            if (isUnit == true)
            {
                cell.BorderThickness = new Thickness(2, 0, 2, 0);
            }
            else
            {
                cell.BorderThickness = new Thickness(2, 2, 2, 0);
            }

            // The id goes in Tag next to the SortTableMouseDown handler attached below.
            cell.Tag = sortField;
            cell.MouseEnter += TableCell_HighlightHeaderCells;
            cell.MouseLeave += TableCell_UnHighlightHeaderCells;
            cell.PreviewMouseLeftButtonDown += SortTableMouseDown;
            cell.Style = Application.Current.TryFindResource("outputReportStyleSortedHeader") as Style;
            return cell;
        }

        /// <summary>
        /// The first call for a key wins, and later calls leave its text alone. The text comes from
        /// a resource named "reportSiteMultiSequenceFootnote_" plus the key, such as
        /// "reportSiteMultiSequenceFootnote_*". A missing resource stores null. The parameter
        /// shadows the field of the same name, and callers pass that field.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportSiteMultiSequenceFootnote_{0}", key)) as string);
            }
        }

        private void generateReportDescription()
        {
            // Cleared first, so calling this on every footnote-visible build does not stack rows.
            rowgroupLOSMethodDescrip.Rows.Clear();

            // Adds the delay-equation rows when the DelayAvgPersons option is visible, or when
            // average delay is the performance measure. The option lookup dereferences
            // FirstOrDefault directly, so an absent option throws NullReferenceException.
            if (UserSettingsManager.Options_VariableRuns
                    .FirstOrDefault(i => i.VariableRun_id == (int) enumSIVariableRunIDs.DelayAvgPersons).Visible ||
                PerfMeasureToVarRunID(NetworkCCG.Network.Performance_measure) ==
                (int) enumSIVariableRunIDs.DelayAvgPersons)
            {
                // ReportCommon fills the row group from the network's settings.
                ReportCommon.AddRowDelayEquationUsed(NetworkCCG, rowgroupLOSMethodDescrip);
            }
        }
    }
}
