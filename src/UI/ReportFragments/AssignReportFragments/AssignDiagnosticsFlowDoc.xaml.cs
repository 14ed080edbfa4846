/*
 * Fills a WPF flow document with diagnostics for the current AssignScheme: a status line, a table
 * of assignment results, a table of network model accuracy figures and a bulleted list of
 * diagnostic messages. When AssignSchemePropertyChanged sees a non-null scheme,
 * CreateDocumentContent rebuilds every section from scratch. It clears the named sections and row
 * groups first, so the same document instance can be refilled without duplicated blocks. The two
 * tables are filled only when the scheme has both network output and assignment output, while the
 * message list depends only on the network's sorted diagnostics. For the traditional and
 * stochastic methods, CreateConvergenceTable and CreateConvergenceRow lay out the last three
 * iterations of convergence history as columns. All visible text comes from resource lookups, many
 * keyed by an enum's integer value.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignDiagnosticsFlowDoc.xaml
    /// </summary>
    public partial class AssignDiagnosticsFlowDoc : BaseAssignFlowDocument
    {
        /// <summary>
        /// Rows of the convergence history table. They appear in ascending numeric order because
        /// CreateConvergenceTable walks Enum.GetValues. Each member's integer also ends the
        /// resource key of its row label, so renumbering a member changes both its row position and
        /// its label.
        /// </summary>
        private enum SIConvergenceMetrics
        {
            DualityGap = 0,
            ConsistencyIndex = 1,
            ChangeTravelTime = 2,
            ChangeRouteFlow = 3,
            ChangeMovementFlow = 4,
        }

        public AssignDiagnosticsFlowDoc()
        {
            InitializeComponent();
        }

        // DP
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // A null scheme leaves the earlier content in place; only a non-null value triggers a
            // rebuild.
            if (AssignScheme != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds the content in a fixed order: status text, then the assignment diagnostics and
        /// network accuracy tables (only when both outputs exist), then the diagnostic messages. A
        /// null scheme returns at once, before anything is cleared.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Paragraph para;
            TableRow tableRow;

            if (AssignScheme is null)
                return;

            NetworkOutput networkOutputSet = AssignScheme.NetworkOutput;
            bool has_network_sets = false;
            Network network = AssignScheme.Network;

            // The status comes from the first source present: the network inside the network
            // output, else the scheme's network, else the scheme itself. The status enum's integer
            // completes the key, so a value of 2 reads enumSIDiagnosticStatus_2. A missing
            // resource makes the as-cast yield null.
            if (networkOutputSet is not null)
                runDiagStatus.Text = TryFindResource($"enumSIDiagnosticStatus_{(int)networkOutputSet.Network.DiagnosticStatus}") as string;
            else if (network is not null)
                runDiagStatus.Text = TryFindResource($"enumSIDiagnosticStatus_{(int)network.DiagnosticStatus}") as string;
            else
                runDiagStatus.Text = TryFindResource($"enumSIDiagnosticStatus_{(int)AssignScheme.DiagnosticStatus}") as string;

            // Both outputs must be present for the tables. With either one missing, the sections
            // stay empty after the clears below, and only the message list can appear.
            if (AssignScheme.HasNetworkOutput && AssignScheme.HasOutputAssignScheme)
                has_network_sets = true;

            OutputAssignScheme assignOutputSet = AssignScheme.OutputAssignScheme;

            // in case we are reusing the flowdoc
            sectionMessage.Blocks.Clear();
            sectionAssignDiagnostics.Blocks.Clear();
            sectionNetworkAccuracy.Blocks.Clear();

            if (has_network_sets)
            {
                // The named heading and table are put back into the cleared section, and their row
                // group is emptied, so each rebuild starts again from the method row.
                sectionAssignDiagnostics.Blocks.Add(paragraphAssignDiagnostics);
                sectionAssignDiagnostics.Blocks.Add(tableAssignDiagnostics);
                rowgroupAssignDiagnostics.Rows.Clear();

                //   - Scheme parameters
                Paragraph assignDiagnosticsMethodParagraph = new Paragraph();
                // The method row joins a fixed label with the method name, which is looked up by
                // the method's integer value.
                assignDiagnosticsMethodParagraph.Inlines.Add(
                    new Run((TryFindResource("reportAssignDiagnosticsParameterMethod") as string) +
                    (TryFindResource($"dialogtextAssignParamMethod_{(int)AssignScheme.SchemeParameter.AssignmentMethod}") as string))
                );
                TableRow assignDiagnosticsMethodRow = new TableRow();
                assignDiagnosticsMethodRow.Cells.Add(new TableCell(assignDiagnosticsMethodParagraph));
                rowgroupAssignDiagnostics.Rows.Add(assignDiagnosticsMethodRow);

                // ASSIGNMENT METHOD
                enumSIAssignParamMethod assignmentMethod = AssignScheme.SchemeParameter.AssignmentMethod;

                // Path-based assignment gets no iteration row. Incremental shows only its
                // iteration count. Traditional and stochastic show UE iterations against the
                // maximum configured for that method: UEMaxNumberIterations or
                // SUEMaxNumberIterations.
                if (assignmentMethod != enumSIAssignParamMethod.pathBased)
                {
                    Paragraph assignDiagnosticsIterationsParagraph = new Paragraph();
                    switch (assignmentMethod)
                    {
                        case enumSIAssignParamMethod.incremental:
                            assignDiagnosticsIterationsParagraph.Inlines.Add(
                                new Run(string.Format((TryFindResource("reportNetwork_NumIterationAssignIncrementalStrFormat") as string), assignOutputSet.Number_iterations))
                            );
                            break;
                        case enumSIAssignParamMethod.traditional:
                            assignDiagnosticsIterationsParagraph.Inlines.Add(
                                new Run(string.Format((TryFindResource("reportNetwork_NumIterationAssignStrFormat") as string), assignOutputSet.UE_iterations, AssignScheme.SchemeParameter.UEMaxNumberIterations))
                            );
                            break;
                        case enumSIAssignParamMethod.stochastic:
                            assignDiagnosticsIterationsParagraph.Inlines.Add(
                                new Run(string.Format((TryFindResource("reportNetwork_NumIterationAssignStrFormat") as string), assignOutputSet.UE_iterations, AssignScheme.SchemeParameter.SUEMaxNumberIterations))
                            );
                            break;
                    }
                    TableRow assignDiagnosticsIterationsRow = new TableRow();
                    assignDiagnosticsIterationsRow.Cells.Add(new TableCell(assignDiagnosticsIterationsParagraph));
                    rowgroupAssignDiagnostics.Rows.Add(assignDiagnosticsIterationsRow);
                }

                // Path-based and incremental runs report one duality gap with two decimals.
                // Traditional and stochastic runs instead append the convergence history table
                // after the main table in the same section, then fill it.
                if (assignmentMethod == enumSIAssignParamMethod.pathBased || assignmentMethod == enumSIAssignParamMethod.incremental)
                {
                    Paragraph assignDiagnosticsDualityGapParagraph = new Paragraph();
                    assignDiagnosticsDualityGapParagraph.Inlines.Add(
                        new Run(string.Format((TryFindResource("reportAssignDiagnosticsDualityGap") as string), assignOutputSet.Duality_gap.ToString("F2")))
                    );
                    TableRow assignDiagnosticsDualityGapRow = new TableRow();
                    assignDiagnosticsDualityGapRow.Cells.Add(new TableCell(assignDiagnosticsDualityGapParagraph));
                    rowgroupAssignDiagnostics.Rows.Add(assignDiagnosticsDualityGapRow);
                }
                else if (assignmentMethod == enumSIAssignParamMethod.traditional || assignmentMethod == enumSIAssignParamMethod.stochastic)
                {
                    // Convergence History - assign
                    sectionAssignDiagnostics.Blocks.Add(tableAssignConvergenceHistory);
                    CreateConvergenceTable(assignOutputSet);
                }

                // NETWORK LOAD DETAILS
                paragraphNetworkAccuracy.Inlines.Clear();
                // The heading depends on whether the network converges in one dynamic loop or in
                // two loops. The same split chooses the iteration limit, the stopping percentage
                // and the set of accuracy rows below.
                if (networkOutputSet.Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OneDynamicLoop)
                {
                    paragraphNetworkAccuracy.Inlines.Add(
                        new Run(TryFindResource("reportDiagnosticsNetworkModelConvergenceLastAssign") as string));
                }
                else
                {
                    paragraphNetworkAccuracy.Inlines.Add(
                        new Run(TryFindResource("reportDiagnosticsNetworkModelConvergenceLastAssign_TwoLoop") as string));
                }

                // As with the assignment section, the heading and table are re-added and their
                // rows cleared before new rows are built.
                sectionNetworkAccuracy.Blocks.Add(paragraphNetworkAccuracy);
                sectionNetworkAccuracy.Blocks.Add(tableNetworkAccuracy);
                rowgroupNetworkAccuracy.Rows.Clear();

                // site connectivity
                bool connectivityIssue = AssignScheme.Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) == 0;
                // connectivityIssue is true only when no network site at all has a leg connection.
                // In that case the table holds the single unconnected-site row and none of the
                // alert rows.
                if (connectivityIssue is true)
                {
                    para = new Paragraph();
                    para.Inlines.Add(new Run(string.Format((TryFindResource("reportDiagnosticsNetworkUnconnectedSite") as string))));
                    TableRow tablerow = new TableRow();
                    tablerow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(tablerow);
                }
                else
                {
                    #region Alert messages
                    // The iteration row is skipped when the count is zero. One-loop networks show
                    // the count against MaxIterations; two-loop networks show outer iterations
                    // against TwoLoops_OuterMaxIterations.
                    if (networkOutputSet.IterationsCount > 0)
                    {
                        Paragraph paraIterations = new Paragraph();
                        if (networkOutputSet.Network.ConvergenceMethod == enumSINetworkConvergenceMethods.OneDynamicLoop)
                        {
                            // convergence
                            paraIterations.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_NumIterationStrFormat") as string), networkOutputSet.IterationsCount, networkOutputSet.Network.MaxIterations)));
                        }
                        else
                        {
                            // OuterIterationCount
                            paraIterations.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string), networkOutputSet.IterationsCount, networkOutputSet.Network.TwoLoops_OuterMaxIterations)));
                        }

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraIterations));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }

                    para = new Paragraph();

                    // The stopping percentage is TwoLoops_StoppingPercent for two-loop networks
                    // and StoppingDxPercent for one-loop networks. Either value is turned into a
                    // string before it is inserted into the format.
                    para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string), networkOutputSet.Network.ConvergenceMethod != enumSINetworkConvergenceMethods.OneDynamicLoop ? networkOutputSet.Network.TwoLoops_StoppingPercent.ToString() : networkOutputSet.Network.StoppingDxPercent.ToString())));

                    // add row to table
                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    para = new Paragraph();

                    // out_net_veh_info supplies the figures for every row below. Each row shows
                    // successive values named with Prev2, Prev and no suffix, in that order.
                    var out_net_veh_info = networkOutputSet.OutputNetworkVehicle;

                    // Only an unconverged run gets the unsettled row. When total arrival flow is
                    // below total demand flow, the high-variability text is appended to it. The ?.
                    // on that second lookup gives null for a missing resource, which string
                    // concatenation treats as empty.
                    if (!networkOutputSet.IsConverged)
                    {
                        // in case network arrivals < demands
                        if (out_net_veh_info.ArrivalFlowTotal < out_net_veh_info.DemandFlowTotal)
                        {
                            para.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + TryFindResource("reportDiagnosticsNetworkHighVariability")?.ToString() + System.Environment.NewLine));
                        }
                        else
                        {
                            para.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + System.Environment.NewLine));
                        }

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }

                    // A fresh paragraph is needed because the previous one may already sit in a
                    // table cell.
                    para = new Paragraph();

                    // Two-loop networks get four rows: maximum dx percent over the last three
                    // outer iterations, average control delay change, speed efficiency change, and
                    // then the variability index.
                    if (networkOutputSet.Network.ConvergenceMethod != enumSINetworkConvergenceMethods.OneDynamicLoop)
                    {
                        para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string), out_net_veh_info.Max_dx_percent_prev2, out_net_veh_info.Max_dx_percent_prev, out_net_veh_info.Max_dx_percent)));

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string), out_net_veh_info.DiffDelayControlAveragePctPrev2, out_net_veh_info.DiffDelayControlAveragePctPrev, out_net_veh_info.DiffDelayControlAveragePct)));

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string), out_net_veh_info.DiffSpeedEfficiencyPctPrev2, out_net_veh_info.DiffSpeedEfficiencyPctPrev, out_net_veh_info.DiffSpeedEfficiencyPct)));

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string), out_net_veh_info.NwModel_vari_index)));

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }
                    else
                    {
                        // ApplyFinalRun is nullable and is read from the scheme's network. Only an
                        // explicit false picks the three-value no-final-run formats. Both true and
                        // null pick formats with a fourth, final-run value such as
                        // Max_dx_percent_final.
                        bool? apply_final_run = network.ApplyFinalRun;

                        if (apply_final_run == false)
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string), out_net_veh_info.Max_dx_percent_prev2, out_net_veh_info.Max_dx_percent_prev, out_net_veh_info.Max_dx_percent)));
                        }
                        else
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string), out_net_veh_info.Max_dx_percent_prev2, out_net_veh_info.Max_dx_percent_prev, out_net_veh_info.Max_dx_percent, out_net_veh_info.Max_dx_percent_final)));
                        }

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        if (apply_final_run == false)
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string), out_net_veh_info.DiffDelayControlAveragePctPrev2, out_net_veh_info.DiffDelayControlAveragePctPrev, out_net_veh_info.DiffDelayControlAveragePct)));
                        }
                        else
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string), out_net_veh_info.DiffDelayControlAveragePctPrev2, out_net_veh_info.DiffDelayControlAveragePctPrev, out_net_veh_info.DiffDelayControlAveragePct, out_net_veh_info.DiffDelayControlAveragePctFinal)));
                        }

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        if (apply_final_run == false)
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string), out_net_veh_info.DiffSpeedEfficiencyPctPrev2, out_net_veh_info.DiffSpeedEfficiencyPctPrev, out_net_veh_info.DiffSpeedEfficiencyPct)));
                        }
                        else
                        {
                            para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string), out_net_veh_info.DiffSpeedEfficiencyPctPrev2, out_net_veh_info.DiffSpeedEfficiencyPctPrev, out_net_veh_info.DiffSpeedEfficiencyPct, out_net_veh_info.DiffSpeedEfficiencyPctFinal)));
                        }

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                        para = new Paragraph();

                        // The variability index row closes both branches, each with its own
                        // resource key.
                        para.Inlines.Add(new Run(string.Format((TryFindResource("reportNetwork_ModelVariabilityIndex") as string), out_net_veh_info.NwModel_vari_index)));

                        // add row to table
                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }
                    #endregion Alert messages
                }
            }

            #region SIDiagnostics
            // The message list is built whether or not the tables were filled, and it reads from
            // AssignScheme.Network rather than from the network output.
            IEnumerable<SIDiagnostic> diags = AssignScheme.Network.SortedSIDiagnostics;

            // With no diagnostics, sectionMessage stays empty after the earlier clear, so even its
            // heading paragraph is omitted.
            if (diags.Any())
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Network);

                // Disc bullets are indented 12 units from the left, with the marker 5 units from
                // the text and no padding.
                List sidiag_lst = new List();
                sidiag_lst.Margin = new Thickness(12, 0, 0, 0);
                sidiag_lst.Padding = new Thickness(0);
                sidiag_lst.MarkerStyle = TextMarkerStyle.Disc;
                sidiag_lst.MarkerOffset = 5;

                foreach (var sidiag in diags)
                {
                    // Each message becomes a list item with zero margin and padding, wrapping a
                    // paragraph from CreateSIDiagnosticMsgParagraph. Items follow the order of
                    // SortedSIDiagnostics.
                    sidiag_lst.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(sidiag.Message))
                    { Margin = new Thickness(0), Padding = new Thickness(0) });
                }
                sectionMessage.Blocks.Add(sidiag_lst);
            }
            #endregion SIDiagnostics
        }

        /// <summary>
        /// Rebuilds the two header rows and the body of the convergence history table. The first
        /// header row spans three columns under one "Iteration Number" caption. The second labels
        /// those columns with the last three UE iteration numbers, leaving blanks where fewer
        /// iterations exist. For UE_iterations = 5 the labels are 3, 4, 5; for UE_iterations = 1
        /// they are blank, blank, 1.
        /// </summary>
        private void CreateConvergenceTable(OutputAssignScheme assignOutputSet)
        {
            // we can only have up to the 3 most recent iterations here

            // reset the column units and total data
            rowAssignConvergenceTableHeader.Cells.Clear();
            rowAssignConvergenceTableHeader.Cells.Add(createTableHeaderCellNoRightPadding("Convergence Metric", TextAlignment.Left));
            rowAssignConvergenceTableHeader.Cells.Add(createTableHeaderCellNoRightPadding("Units", TextAlignment.Right));
            rowAssignConvergenceTableHeader.Cells.Add(createTableHeaderCell("Iteration Number", 3, TextAlignment.Center, false));

            rowAssignConvergenceTableHeaderUnits.Cells.Clear();
            // Two blank cells keep the iteration numbers aligned under the spanned caption, past
            // the metric and unit columns.
            rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCellNoRightPadding("", TextAlignment.Right));
            rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCellNoRightPadding("", TextAlignment.Right));

            if (assignOutputSet.UE_iterations >= 3)
                rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCell((assignOutputSet.UE_iterations - 2).ToString(), TextAlignment.Right));
            else
                rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCell("", TextAlignment.Right));

            if (assignOutputSet.UE_iterations >= 2)
                rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCell((assignOutputSet.UE_iterations - 1).ToString(), TextAlignment.Right));
            else
                rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCell("", TextAlignment.Right));

            rowAssignConvergenceTableHeaderUnits.Cells.Add(createTableHeaderCell(assignOutputSet.UE_iterations.ToString(), TextAlignment.Right));

            // reset the rows
            tableAssignConvergenceRowGroupContent.Rows.Clear();

            // One body row per metric, in the enum's numeric order, each built by
            // CreateConvergenceRow from the same output set.
            foreach (var metric in Enum.GetValues(typeof(SIConvergenceMetrics)))
            {
                tableAssignConvergenceRowGroupContent.Rows.Add(
                    CreateConvergenceRow(assignOutputSet, (SIConvergenceMetrics)metric));
            }
        }

        /// <summary>
        /// Builds one body row: a label cell and a unit cell, then blank padding cells, then values
        /// from the most recent history records. The newest value therefore lands in the rightmost
        /// column, under the latest iteration number in the header.
        /// </summary>
        private TableRow CreateConvergenceRow(OutputAssignScheme assignOutputSet, SIConvergenceMetrics metric)
        {
            // calc number of cells we need to add for this row
            int max_cols = 3;
            // iter_gap counts the leading blank columns when fewer than three UE iterations ran.
            // UE_iterations = 1 gives 3 - 1 = 2 blanks and room for one value. UE_iterations = 4
            // gives max(-1, 0) = 0 blanks and room for three values.
            int iter_gap = Math.Max(max_cols - assignOutputSet.UE_iterations, 0);
            var assignConvRow = new TableRow();

            // The first three metrics use the percentage unit and the two flow-change metrics use
            // the vehicles-per-hour unit. Each label key ends in the metric's integer value.
            switch (metric)
            {
                case SIConvergenceMetrics.DualityGap:
                    assignConvRow.Cells.Add(createValueCell((TryFindResource($"reportAssignDiagnosticsConvergenceMetric_{(int)SIConvergenceMetrics.DualityGap}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    assignConvRow.Cells.Add(createValueCell((TryFindResource("unitstring_Percentage") as string), enumSITableCellSuperscript.Superscript));
                    break;
                case SIConvergenceMetrics.ConsistencyIndex:
                    assignConvRow.Cells.Add(createValueCell((TryFindResource($"reportAssignDiagnosticsConvergenceMetric_{(int)SIConvergenceMetrics.ConsistencyIndex}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    assignConvRow.Cells.Add(createValueCell((TryFindResource("unitstring_Percentage") as string), enumSITableCellSuperscript.Superscript));
                    break;
                case SIConvergenceMetrics.ChangeTravelTime:
                    assignConvRow.Cells.Add(createValueCell((TryFindResource($"reportAssignDiagnosticsConvergenceMetric_{(int)SIConvergenceMetrics.ChangeTravelTime}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    assignConvRow.Cells.Add(createValueCell((TryFindResource("unitstring_Percentage") as string), enumSITableCellSuperscript.Superscript));
                    break;
                case SIConvergenceMetrics.ChangeRouteFlow:
                    assignConvRow.Cells.Add(createValueCell((TryFindResource($"reportAssignDiagnosticsConvergenceMetric_{(int)SIConvergenceMetrics.ChangeRouteFlow}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    assignConvRow.Cells.Add(createValueCell((TryFindResource("unitstring_Veh_H") as string), enumSITableCellSuperscript.Superscript));
                    break;
                case SIConvergenceMetrics.ChangeMovementFlow:
                    assignConvRow.Cells.Add(createValueCell((TryFindResource($"reportAssignDiagnosticsConvergenceMetric_{(int)SIConvergenceMetrics.ChangeMovementFlow}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    assignConvRow.Cells.Add(createValueCell((TryFindResource("unitstring_Veh_H") as string), enumSITableCellSuperscript.Superscript));
                    break;
            }

            // The counter is increased inside the body. The loop adds exactly iter_gap empty
            // cells, with the same 5-unit right margin as the value cells so the columns line up.
            for (int i = 0; i < iter_gap;)
            {
                assignConvRow.Cells.Add(
                    createValueCell(
                        "",
                        TextAlignment.Right, false,
                        new Thickness(0, 0, 5, 0)));
                i += 1;
            }

            // TakeLast returns up to max_cols - iter_gap records from the end of the history. If
            // the history holds fewer, the row simply ends with fewer value cells.
            foreach (var update in assignOutputSet.OutputAssignConvergeHistoryRecords.TakeLast(max_cols - iter_gap))
            {
                switch (metric)
                {
                    case SIConvergenceMetrics.DualityGap:
                        // Duality gap and consistency index are multiplied by 100 and shown with
                        // two decimals and a percent sign, so 0.0123 appears as 1.23%. The
                        // travel-time change is shown unscaled with a percent sign, and the two
                        // flow changes get no suffix. F2 uses the current culture's decimal
                        // separator.
                        assignConvRow.Cells.Add(createValueCell((update.Duality_gap * 100).ToString("F2") + "%",
                            TextAlignment.Right, false, new Thickness(0, 0, 5, 0)));
                        break;
                    case SIConvergenceMetrics.ConsistencyIndex:
                        assignConvRow.Cells.Add(createValueCell((update.Consistency_index * 100).ToString("F2") + "%",
                            TextAlignment.Right, false, new Thickness(0, 0, 5, 0)));
                        break;
                    case SIConvergenceMetrics.ChangeTravelTime:
                        assignConvRow.Cells.Add(createValueCell((update.Total_trip_cost_change_pct).ToString("F2") + "%",
                            TextAlignment.Right, false, new Thickness(0, 0, 5, 0)));
                        break;
                    case SIConvergenceMetrics.ChangeRouteFlow:
                        assignConvRow.Cells.Add(createValueCell((update.Maximum_route_change).ToString("F2"),
                            TextAlignment.Right, false, new Thickness(0, 0, 5, 0)));
                        break;
                    case SIConvergenceMetrics.ChangeMovementFlow:
                        assignConvRow.Cells.Add(createValueCell((update.Maximum_movement_change).ToString("F2"),
                            TextAlignment.Right, false, new Thickness(0, 0, 5, 0)));
                        break;
                }
            }

            return assignConvRow;
        }

        // Diagnostic list construction
        private Paragraph CreateSIDiagnosticMsgParagraph(string text)
        {
            // Every message uses a fixed 13-unit font with a 17-unit line height. The paragraph is
            // left-aligned with zero margin, so the list and its items alone set the spacing.
            Paragraph para = new Paragraph(new Run(text) { });
            para.FontSize = 13;
            para.TextAlignment = TextAlignment.Left;
            para.Margin = new Thickness(0);
            para.LineHeight = 17;

            return para;
        }
    }
}
