/*
 * Builds the diagnostics part of a report for one network site as a WPF flow document, made of a
 * status line, a network accuracy table, a site accuracy table and bulleted diagnostic message
 * lists. CreateDocumentContent clears and refills the sections, paragraphs, tables and row groups
 * declared in the XAML half of this partial class, reading data from the inherited NetworkSite,
 * AssignScheme and Network members. Each row's text is a format string fetched with
 * TryFindResource. The resource key depends on the network's convergence method and on whether the
 * final run is switched off. PopulateSiteAccuracy fills the site table after the network rows, and
 * CreateSIDiagnosticMsgParagraph styles each message line.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteDiagnosticsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteDiagnosticsFlowDoc()
        {
            // Loads the XAML-declared elements (runDiagStatus, the sections, tables and row
            // groups) that CreateDocumentContent later clears and refills, so it must run before
            // any rebuild.
            InitializeComponent();
        }
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first. A rebuild is triggered here only when a scheme exists
            // but has no network output; in that case the accuracy block is skipped and only the
            // status and messages are filled in.
            base.NetworkPropertyChanged(args);
            if (AssignScheme != null && AssignScheme.NetworkOutput == null)
            {
                CreateDocumentContent();
            }
        }
        /// <summary>
        /// Rebuilds the whole document from the current site, scheme and network, and is safe to
        /// call repeatedly because every reused container is cleared before it is refilled.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Any of these four nulls returns before anything is cleared, so the document keeps
            // whatever content it had from the previous build.
            if (NetworkSite == null)
                return;
            if (NetworkSite.Site == null)
                return;
            if (AssignScheme == null)
                return;
            if (AssignScheme.Network == null)
                return;
            // The status text key is built from the enum's integer value; for example, a status
            // whose value is 2 looks up "enumSIDiagnosticStatus_2". A missing or non-string
            // resource leaves the text null through the "as string" cast.
            runDiagStatus.Text = TryFindResource(string.Format("enumSIDiagnosticStatus_{0}", (int)AssignScheme.DiagnosticStatus)) as string;
            // Both sections are emptied even when there is no network output, so stale accuracy
            // tables disappear once the output becomes null.
            sectionNetworkAccuracy.Blocks.Clear();
            sectionSiteAccuracy.Blocks.Clear();
            NetworkOutput NwOutput= AssignScheme.NetworkOutput;
            if (NwOutput != null)
            {
                // paragraphNetworkAccuracy is the same XAML instance on every rebuild, so its old
                // heading run is removed before the new one is added.
                paragraphNetworkAccuracy.Inlines.Clear();
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource("reportDiagnosticsNetworkModelConvergence") as string));
                else
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource("reportDiagnosticsNetworkModelConvergence_TwoLoop") as string));
                // The clears above let these same XAML paragraph and table instances be put back
                // into the section on each rebuild.
                sectionNetworkAccuracy.Blocks.Add(paragraphNetworkAccuracy);
                sectionNetworkAccuracy.Blocks.Add(tableNetworkAccuracy);
                rowgroupNetworkAccuracy.Rows.Clear();

                // When no site in the network has a leg connection, the table gets a single row
                // with the unconnected-site message, and no accuracy rows or site table follow.
                if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) <= 0)
                {
                    var p2 = new Paragraph();
                    p2.Inlines.Add(new Run(string.Format(TryFindResource("reportDiagnosticsNetworkUnconnectedSite") as string)));
                    var t = new TableRow();
                    t.Cells.Add(new TableCell(p2));
                    rowgroupNetworkAccuracy.Rows.Add(t);
                }
                else
                {
                    TableRow row;
                    // The iteration row is shown only after at least one iteration. Basic
                    // convergence compares the count with MaxIterations, and other methods compare
                    // it with TwoLoops_OuterMaxIterations; for example, 7 iterations with a limit
                    // of 20 fill {0}=7 and {1}=20.
                    if (NwOutput.IterationsCount > 0)
                    {
                        Paragraph pIterations = new Paragraph();
                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                            pIterations.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_NumIterationStrFormat") as string,
                                    AssignScheme.NetworkOutput.IterationsCount,
                                    Network.MaxIterations)));
                        else
                            pIterations.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string,
                                    AssignScheme.NetworkOutput.IterationsCount,
                                    Network.TwoLoops_OuterMaxIterations)));
                        row = new TableRow();
                        row.Cells.Add(new TableCell(pIterations));
                        rowgroupNetworkAccuracy.Rows.Add(row);
                    }

                    // The stopping-condition row is always added. Its value is passed already
                    // converted to a string, so any numeric format specifier in the resource has
                    // no effect on it.
                    Paragraph p = new Paragraph();
                    p.Inlines.Add(new Run(
                        string.Format(
                            TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string,
                            Network.ConvergenceMethod != enumSINetworkConvergenceMethods.Basic
                            ? Network.TwoLoops_StoppingPercent.ToString()
                            : Network.StoppingDxPercent.ToString())));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupNetworkAccuracy.Rows.Add(row);
                    // A fresh paragraph is needed for each row because the previous one now
                    // belongs to a table cell.
                    p = new Paragraph();

                    // The network-wide vehicle output supplies every remaining value in the
                    // network table.
                    var vehicleOutput_SGN = NwOutput.OutputNetworkVehicle;
                    // The unsettled row appears only when the network did not converge. The
                    // high-variability text is appended when total arrivals fall short of total
                    // demand, for example 900 against 1000; a missing resource there adds nothing,
                    // because of the null-conditional call.
                    if (!NwOutput.IsConverged)
                    {
                        if (vehicleOutput_SGN.ArrivalFlowTotal < vehicleOutput_SGN.DemandFlowTotal)
                            p.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + TryFindResource("reportDiagnosticsNetworkHighVariability")?.ToString() + Environment.NewLine));
                        else
                            p.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + Environment.NewLine));
                        row = new TableRow();
                        row.Cells.Add(new TableCell(p));
                        rowgroupNetworkAccuracy.Rows.Add(row);
                    }
                    p = new Paragraph();

                    // Only an explicit false picks the three-value "no_FinalRun" formats; true or
                    // null picks the four-value formats that also show the final-run figure.
                    bool? finalrun = Network.ApplyFinalRun;
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                    {
                        // Accuracy row: Basic convergence shows the previous-but-one, previous and
                        // current maximum dx percent, plus the final value unless the final run is
                        // off. Other methods always show the three values with the "Outer" format.
                        if (finalrun == false)
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string,
                                    vehicleOutput_SGN.Max_dx_percent_prev2,
                                    vehicleOutput_SGN.Max_dx_percent_prev,
                                    vehicleOutput_SGN.Max_dx_percent)));
                        else
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string,
                                    new object[]
                                    {
                                        vehicleOutput_SGN.Max_dx_percent_prev2,
                                        vehicleOutput_SGN.Max_dx_percent_prev,
                                        vehicleOutput_SGN.Max_dx_percent,
                                        vehicleOutput_SGN.Max_dx_percent_final
                                    })));
                    }
                    else
                        p.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string,
                                vehicleOutput_SGN.Max_dx_percent_prev2,
                                vehicleOutput_SGN.Max_dx_percent_prev,
                                vehicleOutput_SGN.Max_dx_percent)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupNetworkAccuracy.Rows.Add(row);
                    p = new Paragraph();

                    // Control-delay change row, following the same Basic/final-run/Outer selection
                    // as the accuracy row above.
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                    {
                        if (finalrun == false)
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string,
                                    vehicleOutput_SGN.DiffDelayControlAveragePctPrev2,
                                    vehicleOutput_SGN.DiffDelayControlAveragePctPrev,
                                    vehicleOutput_SGN.DiffDelayControlAveragePct)));
                        else
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string,
                                    new object[]
                                    {
                                        vehicleOutput_SGN.DiffDelayControlAveragePctPrev2,
                                        vehicleOutput_SGN.DiffDelayControlAveragePctPrev,
                                        vehicleOutput_SGN.DiffDelayControlAveragePct,
                                        vehicleOutput_SGN.DiffDelayControlAveragePctFinal
                                    })));
                    }
                    else
                        p.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string,
                                vehicleOutput_SGN.DiffDelayControlAveragePctPrev2,
                                vehicleOutput_SGN.DiffDelayControlAveragePctPrev,
                                vehicleOutput_SGN.DiffDelayControlAveragePct)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupNetworkAccuracy.Rows.Add(row);
                    p = new Paragraph();

                    // Speed-efficiency change row, again with the same three-way choice of format
                    // and argument count.
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                    {
                        if (finalrun == false)
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string,
                                    vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev2,
                                    vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev,
                                    vehicleOutput_SGN.DiffSpeedEfficiencyPct)));
                        else
                            p.Inlines.Add(new Run(
                                string.Format(
                                    TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string,
                                    new object[]
                                    {
                                        vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev2,
                                        vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev,
                                        vehicleOutput_SGN.DiffSpeedEfficiencyPct,
                                        vehicleOutput_SGN.DiffSpeedEfficiencyPctFinal
                                    })));
                    }
                    else
                        p.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string,
                                vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev2,
                                vehicleOutput_SGN.DiffSpeedEfficiencyPctPrev,
                                vehicleOutput_SGN.DiffSpeedEfficiencyPct)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupNetworkAccuracy.Rows.Add(row);
                    p = new Paragraph();

                    // The variability index value is the same in both branches; only the resource
                    // key differs by convergence method.
                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                        p.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_ModelVariabilityIndex") as string,
                                vehicleOutput_SGN.NwModel_vari_index)));
                    else
                        p.Inlines.Add(new Run(
                            string.Format(
                                TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string,
                                vehicleOutput_SGN.NwModel_vari_index)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupNetworkAccuracy.Rows.Add(row);

                    // The network-site table is added to the network section, right after the
                    // network table, only when this site itself has a leg connection.
                    if (NetworkSite.HasNwLegConnection)
                    {
                        sectionNetworkAccuracy.Blocks.Add(paragraphNetworkSiteAccuracy);
                        sectionNetworkAccuracy.Blocks.Add(tableNetworkSiteAccuracy);
                        rowgroupNetworkSiteAccuracy.Rows.Clear();

                        // These rows read the first vehicle output of NetworkSite.SiteOutputset,
                        // while PopulateSiteAccuracy obtains its output through
                        // AssignScheme.GetNetworkSiteOutputset(NetworkSite).
                        var vehicleOutput = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();
                        p = new Paragraph();
                        // The same format selection as the network rows applies here, using the
                        // site-level MaxDxPct values.
                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                        {
                            if (finalrun == false)
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ModelAccuracy_no_FinalRun_StrFormat") as string, vehicleOutput.MaxDxPctPrev2, vehicleOutput.MaxDxPctPrev, vehicleOutput.MaxDxPct)));
                            else
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ModelAccuracyStrFormat") as string, vehicleOutput.MaxDxPctPrev2, vehicleOutput.MaxDxPctPrev, vehicleOutput.MaxDxPct, vehicleOutput.MaxDxPctFinal)));
                        }
                        else
                            p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterModelAccuracyStrFormat") as string, vehicleOutput.MaxDxPctPrev2, vehicleOutput.MaxDxPctPrev, vehicleOutput.MaxDxPct)));
                        row = new TableRow();
                        row.Cells.Add(new TableCell(p));
                        rowgroupNetworkSiteAccuracy.Rows.Add(row);
                        p = new Paragraph();

                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                        {
                            if (finalrun == false)
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string, vehicleOutput.DiffDelayControlAveragePctPrev2, vehicleOutput.DiffDelayControlAveragePctPrev, vehicleOutput.DiffDelayControlAveragePct)));
                            else
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ControlDelayAvgPctChangeStrFormat") as string, vehicleOutput.DiffDelayControlAveragePctPrev2, vehicleOutput.DiffDelayControlAveragePctPrev, vehicleOutput.DiffDelayControlAveragePct, vehicleOutput.DiffDelayControlAveragePctFinal)));
                        }
                        else
                            p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterControlDelayAvgPctChangeStrFormat") as string, vehicleOutput.DiffDelayControlAveragePctPrev2, vehicleOutput.DiffDelayControlAveragePctPrev, vehicleOutput.DiffDelayControlAveragePct)));
                        row = new TableRow();
                        row.Cells.Add(new TableCell(p));
                        rowgroupNetworkSiteAccuracy.Rows.Add(row);
                        p = new Paragraph();

                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Basic)
                        {
                            if (finalrun == false)
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string, vehicleOutput.DiffSpeedEfficiencyPctPrev2, vehicleOutput.DiffSpeedEfficiencyPctPrev, vehicleOutput.DiffSpeedEfficiencyPct)));
                            else
                                p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_SpeedEfficiencyPctChangeStrFormat") as string, vehicleOutput.DiffSpeedEfficiencyPctPrev2, vehicleOutput.DiffSpeedEfficiencyPctPrev, vehicleOutput.DiffSpeedEfficiencyPct, vehicleOutput.DiffSpeedEfficiencyPctFinal)));
                        }
                        else
                            p.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterSpeedEfficiencyPctChangeStrFormat") as string, vehicleOutput.DiffSpeedEfficiencyPctPrev2, vehicleOutput.DiffSpeedEfficiencyPctPrev, vehicleOutput.DiffSpeedEfficiencyPct)));
                        row = new TableRow();
                        row.Cells.Add(new TableCell(p));
                        rowgroupNetworkSiteAccuracy.Rows.Add(row);
                    }
                    // The site accuracy table is filled whenever network output exists and at
                    // least one site is connected, whether or not this site has a leg connection.
                    PopulateSiteAccuracy();
                }
            }

            //Messages
            sectionMessage.Blocks.Clear();
            // Messages are rebuilt whether or not network output exists. Network diagnostics come
            // first, then site diagnostics, and each heading is added only when its list has
            // items.
            IEnumerable<SIDiagnostic> SortedNwDiags = Network.SortedSIDiagnostics;
            if (SortedNwDiags.Any())
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Network);
                var list = new List();
                // Indents the list by 12 and uses disc bullets offset by 5. Each item has zero
                // margin and padding so the bullets sit close to the text.
                list.Margin = new Thickness(12, 0, 0, 0);
                list.Padding = new Thickness(0);
                list.MarkerStyle = TextMarkerStyle.Disc;
                list.MarkerOffset = 5;
                foreach (var diag in SortedNwDiags)
                    list.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(diag.Message)) { Margin = new Thickness(0), Padding = new Thickness(0) });
                sectionMessage.Blocks.Add(list);
            }
            // Site diagnostics use the same list styling and keep the order in which
            // SortedSIDiagnostics yields them.
            IEnumerable<SIDiagnostic> SortedNwsiteDiags = NetworkSite.SortedSIDiagnostics;
            if (SortedNwsiteDiags.Any())
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Site);
                var list = new List();
                list.Margin = new Thickness(12, 0, 0, 0);
                list.Padding = new Thickness(0);
                list.MarkerStyle = TextMarkerStyle.Disc;
                list.MarkerOffset = 5;
                foreach (var diag in SortedNwsiteDiags)
                    list.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(diag.Message)) { Margin = new Thickness(0), Padding = new Thickness(0) });
                sectionMessage.Blocks.Add(list);
            }
        }
        /// <summary>
        /// Fills the site accuracy table, choosing between the timing-iteration values for
        /// signalised sites and the sub-iteration values for other sites.
        /// </summary>
        private void PopulateSiteAccuracy()
        {
            Paragraph p;
            TableRow row;
            Output_site_vehicle vehicleOutput;

            sectionSiteAccuracy.Blocks.Add(paragraphSiteAccuracy);
            sectionSiteAccuracy.Blocks.Add(tableSiteAccuracy);
            rowgroupSiteAccuracy.Rows.Clear();

            // These initial instances matter only in the non-signal branch, which writes its
            // iteration row into this first paragraph without creating a new one.
            p = new Paragraph();
            row = new TableRow();
            // FirstOrDefault takes the first vehicle output of the set; every row below reads from
            // it.
            vehicleOutput = AssignScheme.GetNetworkSiteOutputset(NetworkSite).Output_site_vehicles.FirstOrDefault();

            if (NetworkSite.Site.IsSignals)
            {
                // The timing-iteration row appears only when the count is above zero; for example,
                // 4 iterations with a maximum of 10 fill {0}=4 and {1}=10. The same format key is
                // used for the sub-iteration row.
                if (vehicleOutput.TimIterationsCount > 0)
                {
                    p = new Paragraph();
                    p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string, vehicleOutput.TimIterationsCount, vehicleOutput.Max_TimIterations)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupSiteAccuracy.Rows.Add(row);
                }

                p = new Paragraph();
                // The variability index and accuracy rows are always added for signalised sites,
                // after the optional iteration row.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndex") as string, vehicleOutput.Model_timing_vari_index)));
                row = new TableRow();
                row.Cells.Add(new TableCell(p));
                rowgroupSiteAccuracy.Rows.Add(row);

                p = new Paragraph();
                // The accuracy row shows the previous-but-one, previous and current maximum timing
                // dx percent.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormat") as string, vehicleOutput.Max_timit_dx_percent_prev2, vehicleOutput.Max_timit_dx_percent_prev, vehicleOutput.Max_timit_dx_percent)));
                row = new TableRow();
                row.Cells.Add(new TableCell(p));
                rowgroupSiteAccuracy.Rows.Add(row);
            }
            else
            {
                // For non-signalised sites the iteration row reports sub-iterations against
                // Max_SubIterations, and only when at least one was run.
                if (vehicleOutput.SubIterationsCount > 0)
                {
                    p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string, vehicleOutput.SubIterationsCount, vehicleOutput.Max_SubIterations)));
                    row = new TableRow();
                    row.Cells.Add(new TableCell(p));
                    rowgroupSiteAccuracy.Rows.Add(row);
                }

                p = new Paragraph();
                // Non-signalised sites use the flow/capacity variability index with its own "Flow"
                // resource key.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndexFlow") as string, vehicleOutput.Model_flowcap_vari_index)));
                row = new TableRow();
                row.Cells.Add(new TableCell(p));
                rowgroupSiteAccuracy.Rows.Add(row);

                p = new Paragraph();
                // The accuracy row uses the sub-iteration dx percents and the "Sub" variant of the
                // format.
                p.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string, vehicleOutput.Max_subit_dx_percent_prev2, vehicleOutput.Max_subit_dx_percent_prev, vehicleOutput.Max_subit_dx_percent)));
                row = new TableRow();
                row.Cells.Add(new TableCell(p));
                rowgroupSiteAccuracy.Rows.Add(row);
            }
        }
        Paragraph CreateSIDiagnosticMsgParagraph(string text)
        {
            // Zero margin with left alignment, a 13 font and a 17 line height keep each message
            // compact inside its bulleted list item.
            return new Paragraph(new Run(text)) { FontSize = 13, TextAlignment = TextAlignment.Left, Margin = new Thickness(0), LineHeight = 17 };
        }
    }
}
