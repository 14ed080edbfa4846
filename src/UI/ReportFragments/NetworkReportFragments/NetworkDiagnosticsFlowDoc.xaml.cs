/*
 * Builds a WPF flow-document diagnostics report for the bound network: a localized status line, a
 * single-column table of convergence and accuracy rows taken from the network's output, and a
 * bulleted list of diagnostic messages. A change to the Network property triggers a rebuild when
 * the new value is non-null. CreateDocumentContent clears the message and accuracy sections before
 * refilling them, so repeated builds replace earlier content rather than append to it. All wording
 * comes from resource keys, chosen by whether a non-default convergence method (two loops) is set
 * and whether a final run is applied.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    using Controls;

    public partial class NetworkDiagnosticsFlowDoc: BaseNetworkFlowDocument
    {
        public NetworkDiagnosticsFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first. Content is rebuilt only for a non-null network, so setting
        /// the property to null leaves the previously built content on screen.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
            if (Network != null)
                CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            if (Network == null)
                return;

            // Returns null when the key is missing or the resource is not a string. Passing null
            // as the format to string.Format throws ArgumentNullException, so each format key used
            // below must resolve.
            string Resource(string key) => TryFindResource(key) as string;

            // Wraps one block in a single-cell row and appends it to the accuracy row group. The
            // order of calls below is the order of rows in the table.
            void AddAccuracyRow(Block block)
            {
                TableRow row = new TableRow();
                row.Cells.Add(new TableCell(block));
                rowgroupNetworkAccuracy.Rows.Add(row);
            }

            // The key is built from the enum's integer value, so status value 2 looks up
            // "enumSIDiagnosticStatus_2". A missing key leaves the run's text null.
            runDiagStatus.Text = TryFindResource(string.Format("enumSIDiagnosticStatus_{0}", (int)Network.DiagnosticStatus)) as string;
            // Both sections are emptied before rebuilding so that a second build does not
            // duplicate blocks. When the output is null, the accuracy section stays empty.
            sectionMessage.Blocks.Clear();
            sectionNetworkAccuracy.Blocks.Clear();

            NetworkOutput output = Network.NetworkOutput;
            if (output != null)
            {
                // True for any convergence method other than the enum's default value; this one
                // flag picks the outer-loop wording throughout.
                bool twoLoops = Network.ConvergenceMethod != default(enumSINetworkConvergenceMethods);

                paragraphNetworkAccuracy.Inlines.Clear();
                paragraphNetworkAccuracy.Inlines.Add(new Run(Resource(twoLoops
                    ? "reportDiagnosticsNetworkModelConvergence_TwoLoop"
                    : "reportDiagnosticsNetworkModelConvergence")));
                // The paragraph and table are re-added because the section was cleared above. The
                // rows are cleared so that rows from a previous build do not remain.
                sectionNetworkAccuracy.Blocks.Add(paragraphNetworkAccuracy);
                sectionNetworkAccuracy.Blocks.Add(tableNetworkAccuracy);
                rowgroupNetworkAccuracy.Rows.Clear();

                // Any returns false for an empty site list too, so a network with no sites also
                // gets only the unconnected-site row and none of the accuracy rows.
                if (!Network.NetworkSites.Any(site => site.HasNwLegConnection))
                {
                    Paragraph unconnected = new Paragraph();
                    unconnected.Inlines.Add(new Run(string.Format(Resource("reportDiagnosticsNetworkUnconnectedSite"))));
                    AddAccuracyRow(unconnected);
                }
                else
                {
                    // The iteration row appears only after at least one iteration. For example, 7
                    // iterations against a limit of 20 fill {0}=7 and {1}=20 of the chosen format.
                    if (output.IterationsCount > 0)
                    {
                        Paragraph iterations = new Paragraph();
                        if (twoLoops)
                            iterations.Inlines.Add(new Run(string.Format(Resource("reportNetwork_NumOuterIterationStrFormat"), output.IterationsCount, Network.TwoLoops_OuterMaxIterations)));
                        else
                            iterations.Inlines.Add(new Run(string.Format(Resource("reportNetwork_NumIterationStrFormat"), output.IterationsCount, Network.MaxIterations)));
                        AddAccuracyRow(iterations);
                    }

                    Paragraph paragraph = new Paragraph();
                    // Two-loop mode reports its own stopping threshold. Each value is formatted
                    // with the default ToString of its type.
                    string stoppingPercent = twoLoops
                        ? Network.TwoLoops_StoppingPercent.ToString()
                        : Network.StoppingDxPercent.ToString();
                    paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_PercentageStoppingConditionStrFormat"), stoppingPercent)));
                    AddAccuracyRow(paragraph);

                    Output_network_vehicle vehicle = output.OutputNetworkVehicle;

                    // When arrival flow is below demand, for example 900 against 1000, the
                    // high-variability text is appended. If that resource is missing, ?. yields
                    // null, which concatenates as an empty string.
                    if (!output.IsConverged)
                    {
                        paragraph = new Paragraph();
                        if (vehicle.ArrivalFlowTotal < vehicle.DemandFlowTotal)
                            paragraph.Inlines.Add(new Run(Resource("reportDiagnosticsNetworkUnsettled") + TryFindResource("reportDiagnosticsNetworkHighVariability")?.ToString() + Environment.NewLine));
                        else
                            paragraph.Inlines.Add(new Run(Resource("reportDiagnosticsNetworkUnsettled") + Environment.NewLine));
                        AddAccuracyRow(paragraph);
                    }

                    // Model accuracy
                    paragraph = new Paragraph();
                    // This row and the two after it follow the same three-way choice: the
                    // outer-loop format with three values (prev2, prev, current), the no-final-run
                    // format with the same three, or the default format that adds the final-run
                    // value as a fourth argument.
                    if (twoLoops)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_OuterModelAccuracyStrFormat"), vehicle.Max_dx_percent_prev2, vehicle.Max_dx_percent_prev, vehicle.Max_dx_percent)));
                    else if (Network.ApplyFinalRun == false)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_ModelAccuracy_no_FinalRun_StrFormat"), vehicle.Max_dx_percent_prev2, vehicle.Max_dx_percent_prev, vehicle.Max_dx_percent)));
                    else
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_ModelAccuracyStrFormat"), vehicle.Max_dx_percent_prev2, vehicle.Max_dx_percent_prev, vehicle.Max_dx_percent, vehicle.Max_dx_percent_final)));
                    AddAccuracyRow(paragraph);

                    // Average control delay change
                    paragraph = new Paragraph();
                    if (twoLoops)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_OuterControlDelayAvgPctChangeStrFormat"), vehicle.DiffDelayControlAveragePctPrev2, vehicle.DiffDelayControlAveragePctPrev, vehicle.DiffDelayControlAveragePct)));
                    else if (Network.ApplyFinalRun == false)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_ControlDelayAvgPctChange_no_FinalRun_StrFormat"), vehicle.DiffDelayControlAveragePctPrev2, vehicle.DiffDelayControlAveragePctPrev, vehicle.DiffDelayControlAveragePct)));
                    else
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_ControlDelayAvgPctChangeStrFormat"), vehicle.DiffDelayControlAveragePctPrev2, vehicle.DiffDelayControlAveragePctPrev, vehicle.DiffDelayControlAveragePct, vehicle.DiffDelayControlAveragePctFinal)));
                    AddAccuracyRow(paragraph);

                    // Speed efficiency change
                    paragraph = new Paragraph();
                    if (twoLoops)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_OuterSpeedEfficiencyPctChangeStrFormat"), vehicle.DiffSpeedEfficiencyPctPrev2, vehicle.DiffSpeedEfficiencyPctPrev, vehicle.DiffSpeedEfficiencyPct)));
                    else if (Network.ApplyFinalRun == false)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_SpeedEfficiencyPctChange_no_FinalRun_StrFormat"), vehicle.DiffSpeedEfficiencyPctPrev2, vehicle.DiffSpeedEfficiencyPctPrev, vehicle.DiffSpeedEfficiencyPct)));
                    else
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_SpeedEfficiencyPctChangeStrFormat"), vehicle.DiffSpeedEfficiencyPctPrev2, vehicle.DiffSpeedEfficiencyPctPrev, vehicle.DiffSpeedEfficiencyPct, vehicle.DiffSpeedEfficiencyPctFinal)));
                    AddAccuracyRow(paragraph);

                    // Variability index
                    paragraph = new Paragraph();
                    // The variability index has no final-run variant; only the two-loop flag
                    // changes the wording.
                    if (twoLoops)
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_OuterModelVariabilityIndex"), vehicle.NwModel_vari_index)));
                    else
                        paragraph.Inlines.Add(new Run(string.Format(Resource("reportNetwork_ModelVariabilityIndex"), vehicle.NwModel_vari_index)));
                    AddAccuracyRow(paragraph);
                }
            }

            // Diagnostics are listed whether or not output exists. With none, the method returns
            // here, and the header paragraph is not added to the already-cleared message section.
            var diagnostics = Network.SortedSIDiagnostics;
            if (!diagnostics.Any())
                return;

            sectionMessage.Blocks.Add(paragraphDiagMessages_Network);
            // A disc-bulleted list indented 12 units on the left holds one item per diagnostic.
            List messageList = new List
            {
                Margin = new Thickness(12, 0, 0, 0),
                Padding = new Thickness(0),
                MarkerStyle = TextMarkerStyle.Disc,
                MarkerOffset = 5
            };
            foreach (var diagnostic in diagnostics)
            {
                // Items keep the order of SortedSIDiagnostics, and zero margin and padding keep
                // the bullets tightly spaced.
                messageList.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(diagnostic.Message))
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                });
            }
            sectionMessage.Blocks.Add(messageList);
        }

        /// <summary>
        /// Gives every message the same fixed font size (13), line height (17) and zero margin, so
        /// list items line up evenly.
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
