/*
 * Builds a WPF flow-document diagnostics report for one site within a network: a status line, a
 * network-accuracy section, a site-accuracy section and bulleted diagnostic messages.
 * CreateDocumentContent does the building. It clears each section, re-adds the named paragraphs
 * and tables declared in the XAML part, and fills their row groups with one-cell rows whose text
 * comes from format-string resources. The network's convergence method (Hard or the alternative)
 * and its ApplyFinalRun flag choose the resource key for each row and how many iteration values it
 * shows. PopulateSiteAccuracy adds the site's own iteration rows, and
 * CreateSIDiagnosticMsgParagraph styles each message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    #region

    using Controls;
    using Data;
    using Resources;
    using System.Windows;
    using System.Windows.Documents;

    #endregion

    public partial class NetworkSiteDiagnosticsFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// InitializeComponent loads the XAML part, which creates the named sections, paragraphs,
        /// tables and row groups that CreateDocumentContent reuses; none of them exist before this
        /// call.
        /// </summary>
        public NetworkSiteDiagnosticsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the base class has handled a change of the Network property.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The report is rebuilt here only when a network is set but has no NetworkOutput yet;
            // in that case the accuracy sections end up empty and only the status line and
            // diagnostic messages are produced.
            if (Network != null && Network.NetworkOutput == null)
            {
                CreateDocumentContent();
            }
        }


        /// <summary>
        /// Rebuilds all content from the current Network and NetworkSite, in the order status,
        /// network accuracy, site accuracy, messages; since every section is cleared before being
        /// refilled, the method can run any number of times.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without a site, its Site or its Network there is nothing to report, so the document
            // is left as it was, including content from any earlier build.
            if (NetworkSite == null || NetworkSite.Site == null || NetworkSite.Network == null)
            {
                return;
            }

            // The status text is looked up by the integer value of the diagnostic status enum: a
            // status whose underlying value is 2 reads the resource "enumSIDiagnosticStatus_2". If
            // no such resource exists, TryFindResource returns null and the cast yields null.
            runDiagStatus.Text = (TryFindResource($"enumSIDiagnosticStatus_{(int)NetworkSite.DiagnosticStatus}") as string);

            // Both sections are emptied before anything is added, so repeated builds do not stack
            // duplicate blocks, and the named XAML blocks are detached before being re-added,
            // since a WPF block can belong to only one collection at a time.
            sectionNetworkAccuracy.Blocks.Clear();
            sectionSiteAccuracy.Blocks.Clear();

            // When the network has no output, the whole accuracy part below is skipped and both
            // accuracy sections stay empty after the clears above.
            NetworkOutput networkOutput = Network.NetworkOutput;

            Paragraph paraRow_network_accuracy;
            TableRow tableRow;

            if (networkOutput != null)
            {
                // The heading text is rebuilt on each call so it follows a change of convergence
                // method between builds.
                paragraphNetworkAccuracy.Inlines.Clear();
                if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                {
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource("reportDiagnosticsNetworkModelConvergence") as string));
                }
                else
                {
                    paragraphNetworkAccuracy.Inlines.Add(new Run(TryFindResource("reportDiagnosticsNetworkModelConvergence_TwoLoop") as string));
                }

                // The heading paragraph goes in before the table; their order in Blocks is their
                // order on the page.
                sectionNetworkAccuracy.Blocks.Add(paragraphNetworkAccuracy);
                sectionNetworkAccuracy.Blocks.Add(tableNetworkAccuracy);
                // The table object is reused across builds, so its rows must be cleared separately
                // from the section.
                rowgroupNetworkAccuracy.Rows.Clear();

                // Network accuracy rows are built only if at least one site in the network has a
                // leg connection; otherwise the else branch shows a single "unconnected" row and
                // the site accuracy section is not filled.
                if (Network.NetworkSites.Count(nwsite => nwsite.HasNwLegConnection) > 0)
                {
                    // An iteration-count row appears only when at least one iteration ran. With 7
                    // iterations and a Hard maximum of 20, the format's first two placeholders
                    // receive 7 and 20; the other method passes the outer-loop maximum instead.
                    if (networkOutput.IterationsCount > 0)
                    {
                        paraRow_network_accuracy = new Paragraph();
                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumIterationStrFormat") as string, networkOutput.IterationsCount, Network.MaxIterations)));
                        }
                        else
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_NumOuterIterationStrFormat") as string, networkOutput.IterationsCount, Network.TwoLoops_OuterMaxIterations)));
                        }

                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }

                    paraRow_network_accuracy = new Paragraph();
                    // The stopping condition shows TwoLoops_StoppingPercent for any method other
                    // than Hard and StoppingDxPercent for Hard; either is turned into text with
                    // ToString in the current culture before formatting.
                    paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_PercentageStoppingConditionStrFormat") as string, Network.ConvergenceMethod != enumSINetworkConvergenceMethods.Hard ? Network.TwoLoops_StoppingPercent.ToString() : Network.StoppingDxPercent.ToString())));

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);

                    // Every remaining network row reads from this one vehicle output object.
                    Output_network_vehicle networkVehicle = networkOutput.OutputNetworkVehicle;

                    paraRow_network_accuracy = new Paragraph();

                    // A row is added only when the run did not converge. When total arrival flow
                    // is below total demand flow, say 900 against 1000, the high-variability text
                    // is appended to the unsettled text; otherwise only the unsettled text shows.
                    // A missing high-variability resource adds nothing, because concatenating null
                    // in C# contributes an empty string.
                    if (!networkOutput.IsConverged)
                    {
                        if (networkVehicle.ArrivalFlowTotal < networkVehicle.DemandFlowTotal)
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + ((TryFindResource("reportDiagnosticsNetworkHighVariability"))?.ToString()) + Environment.NewLine));
                        }
                        else
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run((TryFindResource("reportDiagnosticsNetworkUnsettled") as string) + Environment.NewLine));
                        }

                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                        rowgroupNetworkAccuracy.Rows.Add(tableRow);
                    }


                    // Accuracy row: Hard without a final run shows three maximum-change values
                    // (two back, one back, current); Hard with a final run adds the final-run
                    // value as a fourth argument, so its resource needs four placeholders; any
                    // other method uses the outer-loop format with three values.
                    paraRow_network_accuracy = new Paragraph();

                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                    {
                        if (Network.ApplyFinalRun == false)
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat") as string, networkVehicle.Max_dx_percent_prev2, networkVehicle.Max_dx_percent_prev, networkVehicle.Max_dx_percent)));
                        }
                        else
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelAccuracyStrFormat") as string, networkVehicle.Max_dx_percent_prev2, networkVehicle.Max_dx_percent_prev, networkVehicle.Max_dx_percent, networkVehicle.Max_dx_percent_final)));
                        }
                    }
                    else
                    {
                        paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelAccuracyStrFormat") as string, networkVehicle.Max_dx_percent_prev2, networkVehicle.Max_dx_percent_prev, networkVehicle.Max_dx_percent)));
                    }

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);


                    // The control delay change row makes the same three-way choice of resource key
                    // and argument count as the accuracy row above.
                    paraRow_network_accuracy = new Paragraph();

                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                    {
                        if (Network.ApplyFinalRun == false)
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string, networkVehicle.DiffDelayControlAveragePctPrev2, networkVehicle.DiffDelayControlAveragePctPrev, networkVehicle.DiffDelayControlAveragePct)));
                        }
                        else
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ControlDelayAvgPctChangeStrFormat") as string, networkVehicle.DiffDelayControlAveragePctPrev2, networkVehicle.DiffDelayControlAveragePctPrev, networkVehicle.DiffDelayControlAveragePct, networkVehicle.DiffDelayControlAveragePctFinal)));
                        }
                    }
                    else
                    {
                        paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat") as string, networkVehicle.DiffDelayControlAveragePctPrev2, networkVehicle.DiffDelayControlAveragePctPrev, networkVehicle.DiffDelayControlAveragePct)));
                    }

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);


                    // The speed efficiency change row again chooses three or four values by method
                    // and ApplyFinalRun.
                    paraRow_network_accuracy = new Paragraph();

                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                    {
                        if (Network.ApplyFinalRun == false)
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string, networkVehicle.DiffSpeedEfficiencyPctPrev2, networkVehicle.DiffSpeedEfficiencyPctPrev, networkVehicle.DiffSpeedEfficiencyPct)));
                        }
                        else
                        {
                            paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_SpeedEfficiencyPctChangeStrFormat") as string, networkVehicle.DiffSpeedEfficiencyPctPrev2, networkVehicle.DiffSpeedEfficiencyPctPrev, networkVehicle.DiffSpeedEfficiencyPct, networkVehicle.DiffSpeedEfficiencyPctFinal)));
                        }
                    }
                    else
                    {
                        paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat") as string, networkVehicle.DiffSpeedEfficiencyPctPrev2, networkVehicle.DiffSpeedEfficiencyPctPrev, networkVehicle.DiffSpeedEfficiencyPct)));
                    }

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);


                    // The variability index is a single value; only the resource key differs
                    // between Hard and other methods.
                    paraRow_network_accuracy = new Paragraph();

                    if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                    {
                        paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_ModelVariabilityIndex") as string, networkVehicle.NwModel_vari_index)));
                    }
                    else
                    {
                        paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetwork_OuterModelVariabilityIndex") as string, networkVehicle.NwModel_vari_index)));
                    }

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);


                    // Per-site accuracy within the network appears only when this site is itself
                    // connected by a leg. Its heading, table and rows go into the network accuracy
                    // section after the network table, not into the site accuracy section.
                    if (NetworkSite.HasNwLegConnection)
                    {
                        sectionNetworkAccuracy.Blocks.Add(paragraphNetworkSiteAccuracy);
                        sectionNetworkAccuracy.Blocks.Add(tableNetworkSiteAccuracy);
                        rowgroupNetworkSiteAccuracy.Rows.Clear();

                        // Only the first vehicle output in the site's output set is reported.
                        Output_site_vehicle outputSiteVehicle = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();
                        var paraRow_site_accuracy = new Paragraph();

                        // These three site rows mirror the network rows above: the same
                        // Hard/final-run choice of three or four values, but with the site's
                        // values and the site-specific resource keys.
                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                        {
                            if (Network.ApplyFinalRun == false)
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ModelAccuracy_no_FinalRun_StrFormat") as string, outputSiteVehicle.MaxDxPctPrev2, outputSiteVehicle.MaxDxPctPrev, outputSiteVehicle.MaxDxPct)));
                            }
                            else
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ModelAccuracyStrFormat") as string, outputSiteVehicle.MaxDxPctPrev2, outputSiteVehicle.MaxDxPctPrev, outputSiteVehicle.MaxDxPct, outputSiteVehicle.MaxDxPctFinal)));
                            }
                        }
                        else
                        {
                            paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterModelAccuracyStrFormat") as string, outputSiteVehicle.MaxDxPctPrev2, outputSiteVehicle.MaxDxPctPrev, outputSiteVehicle.MaxDxPct)));
                        }

                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                        rowgroupNetworkSiteAccuracy.Rows.Add(tableRow);


                        paraRow_site_accuracy = new Paragraph();

                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                        {
                            if (Network.ApplyFinalRun == false)
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ControlDelayAvgPctChange_no_FinalRun_StrFormat") as string, outputSiteVehicle.DiffDelayControlAveragePctPrev2, outputSiteVehicle.DiffDelayControlAveragePctPrev, outputSiteVehicle.DiffDelayControlAveragePct)));
                            }
                            else
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_ControlDelayAvgPctChangeStrFormat") as string, outputSiteVehicle.DiffDelayControlAveragePctPrev2, outputSiteVehicle.DiffDelayControlAveragePctPrev, outputSiteVehicle.DiffDelayControlAveragePct, outputSiteVehicle.DiffDelayControlAveragePctFinal)));
                            }
                        }
                        else
                        {
                            paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterControlDelayAvgPctChangeStrFormat") as string, outputSiteVehicle.DiffDelayControlAveragePctPrev2, outputSiteVehicle.DiffDelayControlAveragePctPrev, outputSiteVehicle.DiffDelayControlAveragePct)));
                        }

                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                        rowgroupNetworkSiteAccuracy.Rows.Add(tableRow);


                        paraRow_site_accuracy = new Paragraph();

                        if (Network.ConvergenceMethod == enumSINetworkConvergenceMethods.Hard)
                        {
                            if (Network.ApplyFinalRun == false)
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_SpeedEfficiencyPctChange_no_FinalRun_StrFormat") as string, outputSiteVehicle.DiffSpeedEfficiencyPctPrev2, outputSiteVehicle.DiffSpeedEfficiencyPctPrev, outputSiteVehicle.DiffSpeedEfficiencyPct)));
                            }
                            else
                            {
                                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_SpeedEfficiencyPctChangeStrFormat") as string, outputSiteVehicle.DiffSpeedEfficiencyPctPrev2, outputSiteVehicle.DiffSpeedEfficiencyPctPrev, outputSiteVehicle.DiffSpeedEfficiencyPct, outputSiteVehicle.DiffSpeedEfficiencyPctFinal)));
                            }
                        }
                        else
                        {
                            paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportNetworkSite_OuterSpeedEfficiencyPctChangeStrFormat") as string, outputSiteVehicle.DiffSpeedEfficiencyPctPrev2, outputSiteVehicle.DiffSpeedEfficiencyPctPrev, outputSiteVehicle.DiffSpeedEfficiencyPct)));
                        }

                        tableRow = new TableRow();
                        tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                        rowgroupNetworkSiteAccuracy.Rows.Add(tableRow);
                    }

                    // Called whenever any site in the network is connected, even if this site is
                    // not, so the site accuracy section is filled in both cases.
                    PopulateSiteAccuracy();
                }
                else
                {
                    // With no arguments, string.Format still parses the text for placeholders, so
                    // any literal braces in this resource would have to be doubled.
                    paraRow_network_accuracy = new Paragraph();
                    paraRow_network_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportDiagnosticsNetworkUnconnectedSite") as string)));

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_network_accuracy));
                    rowgroupNetworkAccuracy.Rows.Add(tableRow);
                }
            }


            // The message section is cleared even when the network has no output, so no messages
            // from an earlier build remain.
            sectionMessage.Blocks.Clear();

            // Network-level messages come first, then the site's; each group gets its heading
            // paragraph only when it has at least one message.
            IEnumerable<SIDiagnostic> sortedDiagnosticsNetwork = Network.SortedSIDiagnostics;

            if (sortedDiagnosticsNetwork.Any())
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Network);

                // Disc bullets are indented 12 units from the left, with the marker 5 units from
                // the text; items use zero margin and padding so messages sit close together.
                List listDiagMsg = new List
                                       {
                                           MarkerStyle = TextMarkerStyle.Disc,
                                           MarkerOffset = 5,
                                           Margin = new Thickness(12, 0, 0, 0),
                                           Padding = new Thickness(0)
                                       };
                // One list item per diagnostic, in the order SortedSIDiagnostics yields them.
                foreach (var item in sortedDiagnosticsNetwork)
                {
                    listDiagMsg.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(item.Message)) {Margin = new Thickness(0), Padding = new Thickness(0)});
                }

                sectionMessage.Blocks.Add(listDiagMsg);
            }

            // The site group is built the same way and does not depend on whether the network
            // group was shown.
            IEnumerable<SIDiagnostic> sortedDiagnosticsSite = NetworkSite.SortedSIDiagnostics;

            if (sortedDiagnosticsSite.Any())
            {
                sectionMessage.Blocks.Add(paragraphDiagMessages_Site);

                var listDiagMsg = new List
                                    {
                                        MarkerStyle = TextMarkerStyle.Disc,
                                        MarkerOffset = 5,
                                        Margin = new Thickness(12, 0, 0, 0),
                                        Padding = new Thickness(0)
                                    };
                foreach (var item in sortedDiagnosticsSite)
                {
                    listDiagMsg.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(item.Message)) { Margin = new Thickness(0), Padding = new Thickness(0) });

                }
                sectionMessage.Blocks.Add(listDiagMsg);
            }
        }


        /// <summary>
        /// Adds the site accuracy heading and table, then fills their row group from the site's
        /// first vehicle output; which values are read depends on whether the site has signals.
        /// </summary>
        private void PopulateSiteAccuracy()
        {
            sectionSiteAccuracy.Blocks.Add(paragraphSiteAccuracy);
            sectionSiteAccuracy.Blocks.Add(tableSiteAccuracy);
            // Clearing the rows keeps repeated builds from piling rows into the reused table.
            rowgroupSiteAccuracy.Rows.Clear();

            Paragraph paraRow_site_accuracy = new Paragraph();

            TableRow tableRow = new TableRow();

            Output_site_vehicle outputSiteVehicle = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();

            // A site with signals reports timing iterations, its timing variability index and its
            // timing maximum-change values; any other site reports sub-iterations, the flow
            // variability index and the sub-iteration maximum-change values.
            if (NetworkSite.Site.IsSignals)
            {
                // As at network level, the iteration row appears only when the count is above
                // zero. Both site kinds use the same resource key, with the count and its maximum
                // as the first two arguments.
                if (outputSiteVehicle.TimIterationsCount > 0)
                {
                    paraRow_site_accuracy = new Paragraph();
                    paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string, outputSiteVehicle.TimIterationsCount, outputSiteVehicle.Max_TimIterations)));

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                    rowgroupSiteAccuracy.Rows.Add(tableRow);
                }

                // This row and the next are always added for a site with signals, so it gets two
                // or three rows in total.
                paraRow_site_accuracy = new Paragraph();
                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndex") as string, outputSiteVehicle.Model_timing_vari_index)));

                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                rowgroupSiteAccuracy.Rows.Add(tableRow);

                paraRow_site_accuracy = new Paragraph();
                // Three values, oldest first: two iterations back, one back and the latest.
                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormat") as string, outputSiteVehicle.Max_timit_dx_percent_prev2, outputSiteVehicle.Max_timit_dx_percent_prev, outputSiteVehicle.Max_timit_dx_percent)));


                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                rowgroupSiteAccuracy.Rows.Add(tableRow);
            }
            else
            {
                // The same rule applies to sub-iterations: no count row when none ran, which
                // leaves two rows instead of three.
                if (outputSiteVehicle.SubIterationsCount > 0)
                {
                    paraRow_site_accuracy = new Paragraph();
                    paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_NumIterationStrFormat") as string, outputSiteVehicle.SubIterationsCount, outputSiteVehicle.Max_SubIterations)));

                    tableRow = new TableRow();
                    tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                    rowgroupSiteAccuracy.Rows.Add(tableRow);
                }

                paraRow_site_accuracy = new Paragraph();
                // The flow variant of the variability index uses its own resource key.
                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelVariabilityIndexFlow") as string, outputSiteVehicle.Model_flowcap_vari_index)));

                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                rowgroupSiteAccuracy.Rows.Add(tableRow);

                paraRow_site_accuracy = new Paragraph();
                // Sub-iteration maximum-change values, again oldest first, use a separate format
                // key.
                paraRow_site_accuracy.Inlines.Add(new Run(string.Format(TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string, outputSiteVehicle.Max_subit_dx_percent_prev2, outputSiteVehicle.Max_subit_dx_percent_prev, outputSiteVehicle.Max_subit_dx_percent)));

                tableRow = new TableRow();
                tableRow.Cells.Add(new TableCell(paraRow_site_accuracy));
                rowgroupSiteAccuracy.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Wraps one diagnostic message in a paragraph with font size 13, left alignment, zero
        /// margin and line height 17, so each list item reads as one compact entry whatever the
        /// document's default styles.
        /// </summary>
        Paragraph CreateSIDiagnosticMsgParagraph(string text)
        {
            Paragraph paragraph = new Paragraph(new Run(text)) { FontSize = 13, TextAlignment = TextAlignment.Left, Margin = new Thickness(0), LineHeight = 17 };

            return paragraph;
        }
    }
}
