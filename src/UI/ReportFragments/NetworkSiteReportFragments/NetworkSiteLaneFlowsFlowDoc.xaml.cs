/*
 * Builds a lane flows report as a WPF flow document table for one network site, with one block per
 * approach leg and a closing all-vehicles block. CreateDocumentContent does all of the work: it
 * clears the output row group, makes one pass over the legs to find the widest leg, and then makes
 * a second pass that emits each leg's title, two header rows, one row per approach lane and a
 * summary row. Column spans are derived from that widest count so that every block lines up with
 * the table's fixed columns. Footnote keys are collected in a sorted dictionary while rows are
 * built and are rendered at the end only when footnotes are enabled. The base-class
 * property-change overrides and the user-setting event handlers all lead back to
 * CreateDocumentContent, so any change rebuilds the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteLaneFlowsFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteLaneFlowsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteLaneFlowsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// When the network changes, the two option-change handlers are detached from the old value
        /// and attached for the new one. Replacing one network with another therefore leaves
        /// exactly one subscription, and clearing the network leaves none, so the content is never
        /// rebuilt more than once per event.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed -= UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Highlight_Special_Results_Changed += UserSettingsManager_Show_Road_Names_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The rebuild only runs when a network is set, because CreateDocumentContent reads
            // NetworkSite and its output set.
            if (Network != null) CreateDocumentContent();
        }

        /// <summary>
        /// Raised when either the highlight-special-results option or the leg-order option changes;
        /// both affect cell highlighting or block order, so the table is rebuilt from scratch.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the styling of the flows title row and paragraph depends on the site output
            // option, so no rebuild is needed here.
            trFlows.Background = GetSiteOutputOptionBrush();
            paraFlows.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds every row of the lane flows table and the footnote area from
        /// NetworkSite.SiteOutputset. Each block's column count works out to max_num_destlegs + 9
        /// cells. That is the lane label, one cell per destination movement, total and HV%, a
        /// spacer spanning (max_num_destlegs minus this leg's movements plus 1), and five
        /// capacity-side columns. Any table columns beyond that are filled by an extra spanning
        /// cell.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Site Site = NetworkSite.Site;
            Outputset OutputSet = NetworkSite.SiteOutputset;

            string not_applicable = TryFindResource("reportValueNAText") as string;
            int cols;
            Output_site_vehicle sitevehicle;

            // With no output set the method returns before the rows are cleared, so whatever was
            // rendered last stays visible.
            if (OutputSet == null) return;

            // Collects the footnote keys that appear in superscripts, mapped to their text. The
            // sorted order lists single-character keys "1" to "7" in ascending order when
            // rendered.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            // Clearing first makes repeated rebuilds replace the table rather than append to it.
            tablerowgroupLaneArrivalFlowsOutput.Rows.Clear();

            int max_num_destlegs = 0;

            // The first pass only measures. It finds the largest number of existing vehicle OD
            // movements on any leg, counting legs that are later skipped for having no approach
            // lanes, so that every block is padded to the same width.
            using (IEnumerator<Output_leg> enumerator = OutputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                                  UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    int destlegs = enumerator.Current.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg).Count();

                    if (destlegs > max_num_destlegs) max_num_destlegs = destlegs;
                }
            }

            // The second pass uses the same user leg-order settings as the first, so blocks appear
            // in the order the user chose for reports.
            using (IEnumerator<Output_leg> enumerator = OutputSet.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                                  UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                                  UserSettingsManager.Options_Interface.PairLegsTogetherInReports).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    // Legs without approach lanes get no block at all: no title, headers or
                    // summary.
                    if (enumerator.Current.SortedOutputApproachLanes.Count() < 1) continue;

                    // This is a deferred LINQ query, so each later Count() or enumeration re-runs
                    // the Select over SortedExistingMovVehODs. It stays in the same order as the
                    // header movement columns.
                    var destleg = enumerator.Current.Leg.SortedExistingMovVehODs.Select(i => i.DestinationLeg);

                    TableRow trBlank = new TableRow();
                    trBlank.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The block title combines the localized orientation name, looked up by the
                    // enum's string value, with the leg's name.
                    Paragraph paraOrigin = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + enumerator.Current.Orientation.ToString()), enumerator.Current.Leg.Name)));
                    paraOrigin.Padding = new Thickness(0, 2, 0, 2);

                    TableCell cellOrigin = new TableCell(paraOrigin);
                    // The title cell spans every table column, so it is unaffected by the per-leg
                    // padding arithmetic below.
                    cellOrigin.ColumnSpan = tableLaneArrivalFlows.Columns.Count;
                    trBlank.Cells.Add(cellOrigin);
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trBlank);

                    TableRow th1 = new TableRow();
                    th1.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    th1.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    Paragraph paraTurnMov = new Paragraph(new Run(TryFindResource("reportLaneFlowsTurnMov") as string));
                    paraTurnMov.Padding = new Thickness(0, 2, 0, 2);
                    TableCell cellTurnMov = new TableCell(paraTurnMov);
                    th1.Cells.Add(cellTurnMov);

                    TableRow th2 = new TableRow();
                    th2.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    th2.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    // The second header row starts with a from/to caption formatted with the
                    // origin leg's short orientation name.
                    Paragraph paraFromTo = new Paragraph(new Run(string.Format(TryFindResource("reportLaneFlowsFromLegToLeg") as string, TryFindResource("enumLegOrientationsShort_" + enumerator.Current.Orientation.ToString()))));
                    paraFromTo.Padding = new Thickness(0, 2, 0, 2);
                    paraFromTo.TextAlignment = System.Windows.TextAlignment.Left;
                    TableCell cellFromTo = new TableCell(paraFromTo);
                    th2.Cells.Add(cellFromTo);

                    // Each existing movement adds one cell to each header row. Its name goes into
                    // the first row and its short destination orientation into the second,
                    // directly below it. Lane rows fill these columns from Output_lane_ods in
                    // their own order, so the two sequences must correspond one to one for the
                    // values to sit under the right headings.
                    using (IEnumerator<Movement_vehicle_od> enumeratorMVOD = enumerator.Current.Leg.SortedExistingMovVehODs.GetEnumerator())
                    {
                        while (enumeratorMVOD.MoveNext())
                        {
                            Paragraph paraTurnMovCell = new Paragraph(new Run(enumeratorMVOD.Current.ODMovName));
                            paraTurnMovCell.Padding = new Thickness(0, 2, 0, 2);
                            paraTurnMovCell.TextAlignment = System.Windows.TextAlignment.Center;
                            TableCell celltTurnMovCell = new TableCell(paraTurnMovCell);
                            th1.Cells.Add(celltTurnMovCell);
                            Paragraph _paraFromTo = new Paragraph();
                            // The leading LineBreak pushes the short destination name onto a
                            // second line inside its header cell.
                            _paraFromTo.Inlines.Add(new LineBreak());
                            _paraFromTo.Inlines.Add(new Run(TryFindResource("enumLegOrientationsShort_" + enumeratorMVOD.Current.Destination.ToString()) as string));

                            _paraFromTo.Padding = new Thickness(0, 2, 0, 2);
                            _paraFromTo.TextAlignment = System.Windows.TextAlignment.Center;
                            TableCell _cellFromTo = new TableCell(_paraFromTo);
                            th2.Cells.Add(_cellFromTo);
                        }
                    }

                    //-----------------------
                    Paragraph paraTot = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string));
                    paraTot.Padding = new Thickness(0, 2, 0, 2);
                    paraTot.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell celltot = new TableCell(paraTot);
                    // Total and HV% headings take two cells in the first header row. The two blank
                    // cells added to the second row below sit under them, so both rows stay the
                    // same width.
                    th1.Cells.Add(celltot);

                    Paragraph paraPercentHv = new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string));
                    paraPercentHv.Padding = new Thickness(0, 2, 0, 2);
                    paraPercentHv.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellPercntHv = new TableCell(paraPercentHv);
                    th1.Cells.Add(cellPercntHv);
                    //-----------------------
                    Paragraph paraBlank1 = new Paragraph(new Run(""));
                    paraBlank1.Padding = new Thickness(0, 2, 0, 2);
                    paraBlank1.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellBlank1 = new TableCell(paraBlank1);
                    th2.Cells.Add(cellBlank1);
                    Paragraph paraBlank2 = new Paragraph(new Run(""));
                    paraBlank2.Padding = new Thickness(0, 2, 0, 2);
                    paraBlank2.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellBlank2 = new TableCell(paraBlank2);
                    th2.Cells.Add(cellBlank2);
                    //------------------
                    Paragraph paraSpace = new Paragraph(new Run(""));
                    paraSpace.Padding = new Thickness(0, 2, 0, 2);
                    paraSpace.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellSpace = new TableCell(paraSpace);
                    // The spacer spans both header rows and absorbs the difference between this
                    // leg's movement count and the widest leg's. For example, if the widest leg
                    // has 4 movements and this one has 3, the span is 2, and the capacity column
                    // starts at the same position in every block.
                    cellSpace.RowSpan = 2;
                    cellSpace.ColumnSpan = max_num_destlegs - destleg.Count() + 1;
                    cellSpace.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellSpace.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    th1.Cells.Add(cellSpace);

                    Paragraph paraCap = new Paragraph(new Run(TryFindResource("reportLaneFlowsCap") as string));
                    paraCap.Padding = new Thickness(0, 14, 0, 2);
                    paraCap.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellCap = new TableCell(paraCap);
                    th1.Cells.Add(cellCap);
                    // The capacity, degree of saturation, lane utilisation, probability and
                    // overflow lane headings each span both header rows, so the second row holds
                    // no cells for them.
                    cellCap.RowSpan = 2;
                    cellCap.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellCap.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;


                    Paragraph paraDegS = new Paragraph(new Run(TryFindResource("reportLaneFlowsDegSatn") as string));
                    paraDegS.Padding = new Thickness(0, 2, 0, 2);
                    paraDegS.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellDegS = new TableCell(paraDegS);
                    th1.Cells.Add(cellDegS);
                    cellDegS.RowSpan = 2;
                    cellDegS.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellDegS.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    Paragraph paraLaneU = new Paragraph(new Run(TryFindResource("reportLaneFlowsLaneUtil") as string));
                    paraLaneU.Padding = new Thickness(0, 2, 0, 2);
                    paraLaneU.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellLaneU = new TableCell(paraLaneU);
                    th1.Cells.Add(cellLaneU);
                    cellLaneU.RowSpan = 2;
                    cellLaneU.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellLaneU.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    Paragraph paraProbSL = new Paragraph(new Run(TryFindResource("reportLaneFlowsProbSL") as string));
                    paraProbSL.Padding = new Thickness(0, 2, 0, 2);
                    paraProbSL.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellProbSL = new TableCell(paraProbSL);
                    th1.Cells.Add(cellProbSL);
                    cellProbSL.RowSpan = 2;
                    cellProbSL.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellProbSL.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    //-----------------------
                    Paragraph paraOverflow = new Paragraph(new Run(TryFindResource("reportLaneFlowsOverflowLaneNo") as string));
                    paraOverflow.Padding = new Thickness(0, 2, 0, 2);
                    paraOverflow.TextAlignment = System.Windows.TextAlignment.Center;
                    TableCell cellOverflow = new TableCell(paraOverflow);
                    th1.Cells.Add(cellOverflow);
                    cellOverflow.RowSpan = 2;
                    cellOverflow.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    cellOverflow.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    // This counts table columns beyond the max_num_destlegs + 9 that a block
                    // fills. For example, a table defined with 15 columns and a widest leg of 4
                    // movements gives 15 - 4 - 9 = 2 extra columns, which a single header cell
                    // spanning both rows then covers.
                    int added_columns = tableLaneArrivalFlows.Columns.Count - max_num_destlegs - 9;

                    if (added_columns > 0)
                    {
                        Paragraph paraAddedColumns = new Paragraph(new Run(""));
                        paraAddedColumns.Padding = new Thickness(0, 2, 0, 2);
                        paraAddedColumns.TextAlignment = System.Windows.TextAlignment.Center;
                        TableCell cellAddedColumns = new TableCell(paraAddedColumns);
                        th1.Cells.Add(cellAddedColumns);
                        cellAddedColumns.RowSpan = 2;
                        cellAddedColumns.ColumnSpan = added_columns;
                        cellAddedColumns.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                        cellAddedColumns.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    }

                    //-----------------------
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(th1);
                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(th2);
                    //--------

                    using (IEnumerator<Output_lane> ap = enumerator.Current.SortedOutputApproachLanes.GetEnumerator())
                    {
                        while (ap.MoveNext())
                        {
                            // One table row is built per approach lane, in
                            // SortedOutputApproachLanes order.
                            Output_lane lanestable = ap.Current;

                            // This flag drives highlighting of the capacity and degree of
                            // saturation cells. It is only true when X1_flag is 1 and T2_reduced
                            // is set.
                            bool t2_reduced = lanestable.X1_flag == 1 && lanestable.T2_reduced;

                            TableRow tlanes = new TableRow();
                            // Lane numbers are stored zero-based and shown one-based, so Laneno 0
                            // prints as lane 1.
                            tlanes.Cells.Add(createValueCell(string.Format(TryFindResource("reportOutputLaneFlowsLaneNumber") as string, lanestable.Laneno + 1), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            //----------------------------------
                            using (IEnumerator<Output_lane_od> ltk = lanestable.Output_lane_ods.GetEnumerator())
                            {
                                while (ltk.MoveNext())
                                {
                                    TableCell eacholcell_lane_flow;
                                    string lane_flow;
                                    // The zero test is on Flow, but the value printed is the
                                    // capacity-constrained Flow_capconstr. A movement with no
                                    // demand shows "-" rather than "0".
                                    if (ltk.Current.Flow != 0)
                                        lane_flow = ltk.Current.Flow_capconstr.ToString("F0");
                                    else
                                        lane_flow = "-";
                                    eacholcell_lane_flow = createValueCell(lane_flow, enumSITableCellSuperscript.Superscript);
                                    tlanes.Cells.Add(eacholcell_lane_flow);
                                }
                            }
                            //-----------------------------------
                            tlanes.Cells.Add(createValueCell(lanestable.Flow_total_capconstr.ToString("F0"), enumSITableCellSuperscript.Superscript));
                            tlanes.Cells.Add(createValueCell(lanestable.Flow_HV_pct_capconstr.ToString("F1"), enumSITableCellSuperscript.Superscript));

                            // This spacer uses the same span as the header spacer, so the capacity
                            // values fall under the capacity heading.
                            TableCell cell_space3 = new TableCell(new Paragraph(new System.Windows.Documents.Run("")));
                            cell_space3.ColumnSpan = max_num_destlegs - destleg.Count() + 1;
                            tlanes.Cells.Add(cell_space3);

                            bool highlight = UserSettingsManager.Options_Interface.IsSpecialResultsHighlighted;

                            // Capacity footnote selection: a short-lane-affected lane gets
                            // superscript "1", with footnote text variant "1" or "1x" depending on
                            // the site's short-lane model setting. Otherwise, a capacity equal to
                            // Capacity_min within 0.001 gets "2". Any other lane gets no
                            // superscript.
                            string footnoteref = "";
                            if (lanestable.Capacity_shortlane_affected)
                            {
                                footnoteref = "1";
                                if (Site.ModelSetting.Shortlane_upstream_delay_stops_included)
                                    addFootnote(fnDict, footnoteref);
                                else
                                    addFootnote(fnDict, "1x");
                            }
                            else if (System.Math.Abs(lanestable.Capacity - lanestable.Capacity_min) < 0.001)
                            {
                                footnoteref = "2";
                                addFootnote(fnDict, footnoteref);
                            }

                            // The capacity cell is highlighted only when the lane is short-lane
                            // affected, the t2_reduced condition holds and the user's highlight
                            // option is on.
                            tlanes.Cells.Add(createValueCellWithSuperScript(lanestable.Capacity.ToString("F0"), footnoteref, System.Windows.TextAlignment.Center, lanestable.Capacity_shortlane_affected && t2_reduced && highlight));

                            footnoteref = "";
                            // Degree of saturation footnotes follow X1_flag: a value of 1 gives
                            // "3", a value of 2 gives "4", and any other value gives none.
                            if (lanestable.X1_flag == 1)
                            {
                                footnoteref = "3";
                                addFootnote(fnDict, footnoteref);
                            }
                            else if (lanestable.X1_flag == 2)
                            {
                                footnoteref = "4";
                                addFootnote(fnDict, footnoteref);
                            }

                            tlanes.Cells.Add(createValueCellWithSuperScript(lanestable.Deg_satn.ToString("F3"), footnoteref, System.Windows.TextAlignment.Center, t2_reduced && highlight));

                            footnoteref = "";
                            // Underutil_flag values 1, 2 and 3 map to footnotes "5", "6" and "7".
                            // Any other value leaves the utilisation cell without a superscript.
                            switch (lanestable.Underutil_flag)
                            {
                                case 1:
                                    footnoteref = "5";
                                    addFootnote(fnDict, footnoteref);
                                    break;
                                case 2:
                                    footnoteref = "6";
                                    addFootnote(fnDict, footnoteref);
                                    break;
                                case 3:
                                    footnoteref = "7";
                                    addFootnote(fnDict, footnoteref);
                                    break;
                            }

                            // The utilisation factor is shown as a whole percentage, so 0.875
                            // prints as "88". This cell is never highlighted.
                            tlanes.Cells.Add(createValueCellWithSuperScript((lanestable.Util_factor * 100f).ToString("F0"), footnoteref, System.Windows.TextAlignment.Center, false));

                            // The probability column depends on lane configuration. A
                            // configuration of 4 whose short-lane flow has not been moved shows
                            // the short-lane overflow probability. A configuration of 1 shows the
                            // not-applicable text. Anything else shows the blockage probability.
                            // Both percentages are highlighted when above 0.001% and the highlight
                            // option is on.
                            if (lanestable.Lane.Configuration == 4 && !lanestable.Shortlane_flow_moved)
                                tlanes.Cells.Add(createValueCell((lanestable.Prob_shortlane_overflow * 100f).ToString("F1"), System.Math.Abs(lanestable.Prob_shortlane_overflow * 100f) > 0.001 && highlight));
                            else if (lanestable.Lane.Configuration == 1)
                                tlanes.Cells.Add(createValueCell(not_applicable, enumSITableCellSuperscript.Superscript));
                            else
                                tlanes.Cells.Add(createValueCell((lanestable.Prob_blockage * 100f).ToString("F1"), System.Math.Abs(lanestable.Prob_blockage * 100f) > 0.001 && highlight));

                            // The overflow merge lane number is shown one-based, like the lane
                            // number, except for configuration 1, which shows the not-applicable
                            // text.
                            if (lanestable.Lane.Configuration == 1)
                                tlanes.Cells.Add(createValueCell(not_applicable, System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            else
                                tlanes.Cells.Add(createValueCell(string.Format("{0}", lanestable.Lane.Segment1.Overflow_merge_lane_num_1 + 1), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tablerowgroupLaneArrivalFlowsOutput.Rows.Add(tlanes);
                        }
                    }

                    // The approach summary row repeats the block's column layout. It has the
                    // label, one flow per destination, total, HV%, the same spacer, and five
                    // capacity-side cells where only degree of saturation is filled in.
                    TableRow sum = new TableRow();
                    TableCell sumcell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, System.Windows.TextAlignment.Left);
                    sumcell.ColumnSpan = 1;
                    sum.Cells.Add(sumcell);

                    // Each destination column's total adds up Flow_capconstr over every lane's OD
                    // entries whose Destination matches that leg's orientation. For example, two
                    // lanes carrying 120 and 80 to the same destination give 200, and a total of
                    // exactly 0 prints "-".
                    using (IEnumerator<Leg> e_l = destleg.GetEnumerator())
                    {
                        while (e_l.MoveNext())
                        {
                            var destlegorient = e_l.Current;
                            float flow_capconstr = 0; // used for summary in approach row

                            using (IEnumerator<Output_lane> _fl = enumerator.Current.SortedOutputApproachLanes.GetEnumerator())
                            {
                                // within each dest leg add all od movement flow for each of the lanes
                                while (_fl.MoveNext())
                                {
                                    var collodestleg = _fl.Current.Output_lane_ods.Where(o => o.Destination == destlegorient.Orientation);
                                    foreach (Output_lane_od element in collodestleg)
                                    {
                                        flow_capconstr += element.Flow_capconstr;
                                    }
                                }
                            }
                            sum.Cells.Add(createApproachCell(flow_capconstr == 0 ? "-" : flow_capconstr.ToString("F0")));
                        }
                    }

                    string appflow;

                    // The approach total and its HV% both print "-" when the approach's
                    // capacity-constrained total is zero, so a zero-flow approach shows no
                    // percentage.
                    if (enumerator.Current.Flow_total_capconstr != 0)
                        appflow = enumerator.Current.Flow_total_capconstr.ToString("F0");
                    else
                        appflow = "-";

                    TableCell appFlowTablecell = createApproachCell(appflow);
                    sum.Cells.Add(appFlowTablecell);

                    string apphv;

                    if (enumerator.Current.Flow_total_capconstr != 0)
                        apphv = enumerator.Current.Flow_HV_pct_capconstr.ToString("F1");
                    else
                        apphv = "-";

                    TableCell appHvTablecell = createApproachCell(apphv);
                    sum.Cells.Add(appHvTablecell);

                    Style cellstyle = TryFindResource("outputReportStyleTableCellApproach") as Style;
                    TableCell cell_space2 = new TableCell(new Paragraph(new Run("")));
                    cell_space2.ColumnSpan = max_num_destlegs - destleg.Count() + 1;
                    cell_space2.Style = cellstyle;

                    sum.Cells.Add(cell_space2);

                    sum.Cells.Add(createApproachCell(""));
                    sum.Cells.Add(createApproachCell(enumerator.Current.Deg_satn.ToString("F3")));
                    sum.Cells.Add(createApproachCell(""));
                    sum.Cells.Add(createApproachCell(""));

                    TableCell refcell = createApproachCell("");
                    // The last summary cell gets right padding only when an extra spanning cell
                    // follows it.
                    if (added_columns > 0)
                        refcell.Padding = new Thickness(0, 0, 5, 0);
                    sum.Cells.Add(refcell);

                    // The extra spanning cell is added only when the table has more columns than
                    // the block uses, so the summary row matches the header's width.
                    if (added_columns > 0)
                    {
                        TableCell cellatsummaryrow = createApproachCell("");
                        cellatsummaryrow.ColumnSpan = added_columns;
                        sum.Cells.Add(cellatsummaryrow);
                    }

                    tablerowgroupLaneArrivalFlowsOutput.Rows.Add(sum);
                }
            }

            // Only the first site vehicle record is used. When there is none, the all-vehicles
            // heading and values rows are not added at all.
            sitevehicle = OutputSet.Output_site_vehicles.FirstOrDefault();

            if (sitevehicle != null)
            {
                TableRow trAllVehicles = new TableRow();
                trAllVehicles.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                trAllVehicles.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                Paragraph paraBlank = new Paragraph(new Run(""));
                paraBlank.Padding = new Thickness(0, 2, 0, 2);
                TableCell cellBlank = new TableCell(paraBlank);

                trAllVehicles.Cells.Add(cellBlank);

                // This row holds the intersection values and is added after the heading row below,
                // even though it is created first.
                TableRow theaderrow = new TableRow();
                theaderrow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell allvehtitle = createIntersectionCell(TryFindResource("reportLaneSummaryAllVehicles") as string, System.Windows.TextAlignment.Left);
                allvehtitle.ColumnSpan = 1;
                theaderrow.Cells.Add(allvehtitle);

                // The all-vehicles heading row has a fixed five-column part: blank, total, HV%,
                // and degree of saturation spanning 2. The rest of the table is covered by one
                // cell spanning Columns.Count - 5. For example, a 14-column table gives a span of
                // 9.
                cols = tableLaneArrivalFlows.Columns.Count - 5;

                Paragraph paraAV1 = new Paragraph(new Run(TryFindResource("reportLaneFlowsTotal") as string));
                paraAV1.Padding = new Thickness(0, 2, 0, 2);
                paraAV1.TextAlignment = System.Windows.TextAlignment.Center;
                TableCell Av1cell = new TableCell(paraAV1);
                trAllVehicles.Cells.Add(Av1cell);

                Paragraph paraAV2 = new Paragraph(new Run(TryFindResource("reportLaneFlowsPercentHV") as string));
                paraAV2.Padding = new Thickness(0, 2, 0, 2);
                paraAV2.TextAlignment = System.Windows.TextAlignment.Center;
                TableCell Av2cell = new TableCell(paraAV2);
                trAllVehicles.Cells.Add(Av2cell);

                Paragraph paraAV3 = new Paragraph(new Run(TryFindResource("reportLaneFlowsIntersectionDegSatn") as string));
                paraAV3.Padding = new Thickness(0, 2, 0, 2);
                paraAV3.TextAlignment = System.Windows.TextAlignment.Center;
                TableCell Av3cell = new TableCell(paraAV3);
                Av3cell.ColumnSpan = 2;
                trAllVehicles.Cells.Add(Av3cell);

                if (cols > 0)
                {
                    TableCell cellAllVehiclesAdded = createIntersectionCell("");
                    cellAllVehiclesAdded.ColumnSpan = cols;
                    trAllVehicles.Cells.Add(cellAllVehiclesAdded);
                }

                tablerowgroupLaneArrivalFlowsOutput.Rows.Add(trAllVehicles);

                // The values row mirrors the heading: total flow, HV%, then a blank and the degree
                // of saturation, which together sit under the two-column heading, followed by the
                // same trailing span.
                theaderrow.Cells.Add(createIntersectionCell(sitevehicle.Flow_total_capconstr.ToString("F0")));
                TableCell theadertotalcell = createIntersectionCell(sitevehicle.Flow_HV_pct_capconstr.ToString("F1"));
                if (cols > 0)
                    theadertotalcell.Padding = new Thickness(0.0, 3.0, 5.0, 0.0);
                theaderrow.Cells.Add(theadertotalcell);
                theaderrow.Cells.Add(createIntersectionCell(""));
                theaderrow.Cells.Add(createIntersectionCell(sitevehicle.Deg_satn.ToString("F3")));

                if (cols > 0)
                {
                    TableCell cellHeaderAdded = createIntersectionCell("");
                    cellHeaderAdded.ColumnSpan = cols;
                    theaderrow.Cells.Add(cellHeaderAdded);
                }

                tablerowgroupLaneArrivalFlowsOutput.Rows.Add(theaderrow);
            }

            // Padding is applied once, after every row has been added, so it also reaches the
            // all-vehicles rows.
            applyRowLeftRightPadding(tablerowgroupLaneArrivalFlowsOutput);

            // Footnote visibility comes from the user's report template fragment when one is
            // attached. Otherwise it comes from the standard report settings entry with ID 108 and
            // its fragment 10901. When footnotes are shown, the diagnostic notes and the general
            // note are regenerated and the collected footnote keys are rendered. When hidden, all
            // three areas are emptied.
            if (UserRepTemplateReportFragment != null)
            {
                Boolean? FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                if (FootnotesVisible.Value)
                {
                    generateReportDescription();
                    tablerowgroupFootnote.Rows.Clear();
                    runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
                    PopulateFootnotes(tablerowgroupFootnote, fnDict);
                }
                else
                {
                    runLaneFlowsGeneralFootnote.Text = "";
                    rowgroupDiagnosticMessages.Rows.Clear();
                    tablerowgroupFootnote.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 108)
                         .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10901).FootnotesVisible)
            {
                generateReportDescription();
                runLaneFlowsGeneralFootnote.Text = TryFindResource("reportArrivalFlowsNote") as string;
                tablerowgroupFootnote.Rows.Clear();
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
            else
            {
                runLaneFlowsGeneralFootnote.Text = "";
                rowgroupDiagnosticMessages.Rows.Clear();
                tablerowgroupFootnote.Rows.Clear();
            }
        }

        /// <summary>
        /// Adds a footnote's localized text to the dictionary once per key, so later lanes with the
        /// same flag do not add duplicates. Keys "1" and "1x" share the single key "1", which is
        /// the superscript the capacity cell shows, and whichever variant is seen first supplies
        /// the text. For example, a first call with "1x" stores the "1x" resource text under "1",
        /// and a later call with "1" finds "1" present and returns.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            if (key == "1" || key == "1x")
            {
                if (!fnDict.ContainsKey("1"))
                    fnDict.Add("1", TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
                return;
            }

            fnDict.Add(key, TryFindResource(string.Format("reportLaneSummaryFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// The diagnostic rows are cleared first so that each rebuild replaces the notes
        /// ReportCommon adds for this network site rather than appending to them.
        /// </summary>
        private void generateReportDescription()
        {
            rowgroupDiagnosticMessages.Rows.Clear();
            ReportCommon.AddAWSCAndUnsettledResultNote(this.NetworkSite, rowgroupDiagnosticMessages, null);
        }
    }
}
