/*
 * Builds the network assignment diagnostics report as a WPF flow document: a status line, a table
 * of model accuracy figures, and a bulleted list of diagnostic messages. The content is rebuilt
 * when the AssignScheme dependency property changes to a non-null value, through the override that
 * calls CreateDocumentContent. CreateDocumentContent clears and refills named elements declared in
 * the XAML, such as runDiagStatus, sectionMessage, sectionNetworkAccuracy and
 * rowgroupNetworkAccuracy, so each call replaces earlier output instead of appending to it. All
 * text comes from resource keys read with TryFindResource and filled in with String.Format. The
 * key chosen depends on the network's convergence method and on the final-run setting.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkDiagnosticsFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkDiagnosticsFlowDoc : Controls.BaseNetworkFlowDocument
    {
        public AssignNetworkDiagnosticsFlowDoc()
        {
            // InitializeComponent creates the named XAML elements that CreateDocumentContent
            // fills, so the report cannot be built before it has run.
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, then the document is rebuilt only for a non-null scheme.
        /// When the scheme is cleared, the content already shown is left in place.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (AssignScheme != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Rebuilds every part of the report from the current AssignScheme. It returns at once when
        /// there is no scheme, which leaves the previous content untouched.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Network network;
            NetworkOutput networkOutput;
            Output_network_vehicle outNetVeh;
            IEnumerable<SIDiagnostic> sidiagnostics;
            TableRow newRow;
            Paragraph para;
            Paragraph paraIterations;

            if ((AssignScheme == null)) return;

            // The status text uses the network's DiagnosticStatus when a network exists and the
            // scheme's own status otherwise. The resource key ends in the enum's integer value, so
            // status 2 reads "enumSIDiagnosticStatus_2". The "as string" cast gives null when the
            // key is missing or holds a value that is not a string.
            network = AssignScheme.Network;
            networkOutput = AssignScheme.NetworkOutput;

            // Diagnostic status
            if (network != null)
                runDiagStatus.Text = (TryFindResource(string.Format("enumSIDiagnosticStatus_{0}", (int)network.DiagnosticStatus)) as string);
            else
                runDiagStatus.Text = (TryFindResource(string.Format("enumSIDiagnosticStatus_{0}", (int)AssignScheme.DiagnosticStatus)) as string);

            // Both sections are cleared before anything is added, so a rebuild never duplicates
            // blocks. When there is no network output, the accuracy section stays empty and only
            // diagnostic messages can appear.
            sectionMessage.Blocks.Clear();
            sectionNetworkAccuracy.Blocks.Clear();

            if (networkOutput != null)
            {
                // Model accuracy (for all intersections)

                paragraphNetworkAccuracy.Inlines.Clear();

                // The two-loop MSA convergence method gets its own heading. The same test later
                // picks the "Outer" variants of each row's format string.
                if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                {
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource(
                     "reportDiagnosticsNetworkModelConvergence_TwoLoop") as string));
                }
                else
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource(
                        "reportDiagnosticsNetworkModelConvergence") as string));

                // The heading paragraph and the table are elements from the XAML that are put back
                // after the clear. Their rows are emptied so each rebuild starts with an empty
                // table.
                sectionNetworkAccuracy.Blocks.Add(paragraphNetworkAccuracy);
                sectionNetworkAccuracy.Blocks.Add(tableNetworkAccuracy);
                rowgroupNetworkAccuracy.Rows.Clear();

                // Warning for unconnected site(s)
                if (network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) == 0)
                {
                    // When no site has a leg connection, which includes an empty site list, the
                    // table holds only this warning row and no accuracy figures follow.
                    para = new Paragraph();
                    para.Inlines.Add(new Run(String.Format(TryFindResource(
                    "reportDiagnosticsNetworkUnconnectedSite") as string)));

                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);
                }
                else
                {
                    // MIMEVIA-746: mention the number of iterations for final run separately from percentage change

                    if (networkOutput.IterationsCount > 0)
                    {
                        // The iteration row is added only after at least one iteration. The count
                        // and its limit are passed as the first and second format arguments, and
                        // the limit is the outer maximum for the two-loop method or MaxIterations
                        // otherwise.
                        paraIterations = new Paragraph();

                        if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                        {
                            paraIterations.Inlines.Add(new Run(String.Format(
                       TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string, networkOutput.IterationsCount,
                       network.TwoLoops_OuterMaxIterations)));
                        }
                        else
                            paraIterations.Inlines.Add(new Run(String.Format(
                                TryFindResource("reportNetwork_NumIterationStrFormat") as string,
                                networkOutput.IterationsCount, network.MaxIterations)));

                        newRow = new TableRow();
                        newRow.Cells.Add(new TableCell(paraIterations));
                        rowgroupNetworkAccuracy.Rows.Add(newRow);
                    }

                    // The stopping percentage comes from TwoLoops_StoppingPercent for the two-loop
                    // method and from StoppingDxPercent otherwise. It is turned into text with
                    // ToString before formatting, so the current culture sets the number format.
                    para = new Paragraph();

                    para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string,
                            network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach ? network.TwoLoops_StoppingPercent.ToString() : network.StoppingDxPercent.ToString())));

                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);

                    outNetVeh = networkOutput.OutputNetworkVehicle;

                    para = new Paragraph();

                    // A row is added only when the output is not converged. The high-variability
                    // text is appended only when total arrival flow is below total demand flow;
                    // for example, 900 arrivals against 1000 demand adds it. The null-conditional
                    // ToString turns a missing resource into an empty addition.
                    if (!networkOutput.IsConverged)  // if network is not converged
                    {
                        if (outNetVeh.ArrivalFlowTotal < outNetVeh.DemandFlowTotal)
                        {
                            para.Inlines.Add(new Run(TryFindResource(
                                "reportDiagnosticsNetworkUnsettled") as string + TryFindResource(
                                "reportDiagnosticsNetworkHighVariability")?.ToString() + System.Environment.NewLine));
                        }
                        else
                        {
                            para.Inlines.Add(new Run(TryFindResource(
                                "reportDiagnosticsNetworkUnsettled") as string + System.Environment.NewLine));
                        }

                        newRow = new TableRow();
                        newRow.Cells.Add(new TableCell(para));
                        rowgroupNetworkAccuracy.Rows.Add(newRow);
                    }

                    // Each accuracy row follows the same three-way pattern. The two-loop method
                    // gets an Outer format with three values: two runs back, the previous run and
                    // the latest run. Without a final run, a three-value format is used. With a
                    // final run, a format with a fourth, final-run value is used.
                    para = new Paragraph();

                    if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                    {
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string, outNetVeh.Max_dx_percent_prev2,
                        outNetVeh.Max_dx_percent_prev, outNetVeh.Max_dx_percent)));
                    }
                    else if (Network.ApplyFinalRun == false)
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string, outNetVeh.Max_dx_percent_prev2,
                            outNetVeh.Max_dx_percent_prev, outNetVeh.Max_dx_percent)));
                    else
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string, outNetVeh.Max_dx_percent_prev2,
                            outNetVeh.Max_dx_percent_prev, outNetVeh.Max_dx_percent, outNetVeh.Max_dx_percent_final)));

                    // Every figure gets its own single-cell row, so the table reads as one column
                    // of sentences.
                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);

                    // The average control delay change uses the same pattern, with
                    // DiffDelayControlAveragePctFinal added only when a final run applies.
                    para = new Paragraph();

                    if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                    {
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat")
                            as string, outNetVeh.DiffDelayControlAveragePctPrev2,
                            outNetVeh.DiffDelayControlAveragePctPrev, outNetVeh.DiffDelayControlAveragePct)));
                    }
                    else if (Network.ApplyFinalRun == false)
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string,
                            outNetVeh.DiffDelayControlAveragePctPrev2, outNetVeh.DiffDelayControlAveragePctPrev,
                            outNetVeh.DiffDelayControlAveragePct)));
                    else
                    {
                        para.Inlines.Add(new Run(String.Format(
                         TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string,
                         outNetVeh.DiffDelayControlAveragePctPrev2, outNetVeh.DiffDelayControlAveragePctPrev,
                         outNetVeh.DiffDelayControlAveragePct, outNetVeh.DiffDelayControlAveragePctFinal)));
                    }

                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);

                    // The speed efficiency change uses the same pattern, with
                    // DiffSpeedEfficiencyPctFinal added only when a final run applies.
                    para = new Paragraph();

                    if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                    {
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string,
                            outNetVeh.DiffSpeedEfficiencyPctPrev2, outNetVeh.DiffSpeedEfficiencyPctPrev,
                            outNetVeh.DiffSpeedEfficiencyPct)));
                    }
                    else if (Network.ApplyFinalRun == false)
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string,
                            outNetVeh.DiffSpeedEfficiencyPctPrev2, outNetVeh.DiffSpeedEfficiencyPctPrev,
                            outNetVeh.DiffSpeedEfficiencyPct)));
                    else
                    {
                        para.Inlines.Add(new Run(String.Format(
                            TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string,
                            outNetVeh.DiffSpeedEfficiencyPctPrev2, outNetVeh.DiffSpeedEfficiencyPctPrev,
                            outNetVeh.DiffSpeedEfficiencyPct, outNetVeh.DiffSpeedEfficiencyPctFinal)));
                    }

                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);

                    para = new Paragraph();

                    // Model variability

                    if (network.ConvergenceMethod == enumSINetworkConvergenceMethods.IterateToStabilityMSAapproach)
                    {
                        // The variability index is a single value, and only the resource key
                        // changes between the two-loop method and the others.
                        para.Inlines.Add(new Run(String.Format(
                          TryFindResource("reportNetwork_OuterModelVariabilityIndex")
                          as string, outNetVeh.NwModel_vari_index)));
                    }
                    else
                    {
                        para.Inlines.Add(new Run(String.Format(
                         TryFindResource("reportNetwork_ModelVariabilityIndex")
                         as string, outNetVeh.NwModel_vari_index)));
                    }

                    newRow = new TableRow();
                    newRow.Cells.Add(new TableCell(para));
                    rowgroupNetworkAccuracy.Rows.Add(newRow);
                }
            }

            // Diagnostic messages
            sidiagnostics = network?.SortedSIDiagnostics ?? Enumerable.Empty<SIDiagnostic>();

            // Messages are listed whether or not network output exists. A null network gives an
            // empty sequence, so the header paragraph and list are added only when there is at
            // least one diagnostic, in the order SortedSIDiagnostics gives.
            if (Enumerable.Any(sidiagnostics))
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Network);

                // This is the flow-document List block: indented 12 units on the left, with disc
                // markers set 5 units from the text.
                var list = new List();
                list.Margin = new Thickness(12, 0, 0, 0);
                list.Padding = new Thickness(0);
                list.MarkerStyle = TextMarkerStyle.Disc;
                list.MarkerOffset = 5;

                foreach (var item in sidiagnostics)
                {
                    // Each item has zero margin and padding, so the spacing between messages comes
                    // only from the paragraph style set below.
                    list.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(item.Message)) { Margin = new Thickness(0), Padding = new Thickness(0) });
                }

                sectionMessage.Blocks.Add(list);
            }
        }

        /// <summary>
        /// Wraps one message in a paragraph with a fixed style: 13-point text, 17-unit line height,
        /// left alignment and no margin. Setting the line height explicitly keeps wrapped lines
        /// evenly spaced inside the list.
        /// </summary>
        private Paragraph CreateSIDiagnosticMsgParagraph(string text)
        {
            return new Paragraph(new Run(text))
            {
                FontSize = 13,
                TextAlignment = TextAlignment.Left,
                Margin = new Thickness(0),
                LineHeight = 17
            };
        }
    }
}
