/*
 * Fills a WPF flow document that reports a site's diagnostic status, its diagnostic messages and
 * its model accuracy figures. Whenever Site changes to a non-null value, CreateDocumentContent
 * rebuilds the content: it looks up a status string, clears the message and accuracy sections,
 * adds a numbered list of the sorted diagnostics when there are any, and then calls
 * PopulateSiteAccuracy. That method reads the first vehicle output row of Outputset and adds table
 * rows for iteration counts, a variability index and accuracy percentages, using timing fields for
 * signal sites and flow fields otherwise. All report text comes from resource format strings
 * resolved with TryFindResource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteDiagnosticsFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteDiagnosticsFlowDoc()
        {
            InitializeComponent();
        }

        #region Overrides
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // Content is rebuilt only when a site is set, so setting Site to null leaves the
            // earlier content in place.
            if (Site != null)
            {
                CreateDocumentContent();
            }
        }

        protected override void CreateDocumentContent()
        {
            if (Site == null)
            {
                return;
            }

            // The resource key is built from the numeric enum value, so a status with value 2
            // looks up "enumSIDiagnosticStatus_2". If no string resource matches, the as cast
            // yields null and the run shows no text.
            runDiagStatus.Text = this.TryFindResource($"enumSIDiagnosticStatus_{(int)Site.DiagnosticStatus}") as string;

            // Clear existing values
            sectionSiteAccuracy.Blocks.Clear();
            // Both sections are cleared first so that repeated rebuilds do not append duplicate
            // blocks; the named paragraphs and table are added back below only when they are
            // needed.
            sectionMessage.Blocks.Clear();

            IEnumerable<SIDiagnostic> sortedDiagnostics = Site.SortedSIDiagnostics;
            
            // Create diagnostic message
            if (sortedDiagnostics.Any())
            {
                // Create content for diagnostics messages paragraph
                sectionMessage.Blocks.Add(paragraphDiagMessages);

                // Decimal markers number the messages 1, 2, 3 in the order SortedSIDiagnostics
                // gives them, and the 12-unit left margin indents the list.
                List diagList = new()
                {
                    Margin = new Thickness(12, 0, 0, 0),
                    Padding = new Thickness(0),
                    MarkerStyle = TextMarkerStyle.Decimal,
                    MarkerOffset = 5  // Increase space between number marker(s) and list item text
                };
                foreach (SIDiagnostic diag in sortedDiagnostics)
                {
                    // Each item has zero margin and padding, so the spacing between messages comes
                    // only from the list and paragraph settings.
                    diagList.ListItems.Add(new ListItem(CreateSIDiagnosticMsgParagraph(diag.Message))
                        { Margin = new Thickness(0), Padding = new Thickness(0) });
                }
                sectionMessage.Blocks.Add(diagList);
            }

            // Create the remainder of the content
            PopulateSiteAccuracy();
        }

        #endregion Overrides

        #region Support methods
        /// <summary>
        /// Builds a left-aligned paragraph with font size 13 and a fixed 17-unit line height for a
        /// single diagnostic message.
        /// </summary>
        private Paragraph CreateSIDiagnosticMsgParagraph(string text)
        {
            return new Paragraph(new Run(text))
            {
                FontSize = 13,
                TextAlignment = TextAlignment.Left,
                Margin = new Thickness(0),
                LineHeight = 17,
            };
        }

        private void PopulateSiteAccuracy()
        {
            // With no output set, the accuracy section stays empty because the caller already
            // cleared it.
            if (Outputset == null)
            {
                return;
            }

            sectionSiteAccuracy.Blocks.Add(paragraphSiteAccuracy);
            sectionSiteAccuracy.Blocks.Add(tableSiteAccuracy);
            // The table's rows are cleared here because the same table object is reused on every
            // rebuild.
            rowgroupSiteAccuracy.Rows.Clear();

            // Only the first vehicle output row supplies the figures in every row below.
            Output_site_vehicle siteVehRow = Outputset.Output_site_vehicles.FirstOrDefault();
            // Signal sites report the timing iteration fields and return early; all other sites
            // fall through to the sub-iteration and flow fields.
            if (Site.IsSignals)
            {
                // Create number of iterations notes
                if (siteVehRow.TimIterationsCount > 0)
                {
                    Paragraph pTimIts = new();
                    // This row appears only when at least one iteration was counted, and the
                    // format receives the count followed by its maximum.
                    pTimIts.Inlines.Add(new Run(string.Format(this.TryFindResource("reportSite_NumIterationStrFormat") as string,
                        siteVehRow.TimIterationsCount, siteVehRow.Max_TimIterations)));

                    TableRow rowTimIterations = new();
                    rowTimIterations.Cells.Add(new TableCell(pTimIts));
                    rowgroupSiteAccuracy.Rows.Add(rowTimIterations);
                }

                // Set up rows for Model variability index
                Paragraph pModelVariIndex = new();
                pModelVariIndex.Inlines.Add(new Run(string.Format(this.TryFindResource("reportSite_ModelVariabilityIndex") as string,
                    siteVehRow.Model_timing_vari_index)));

                TableRow rowModelVariIndex = new();
                rowModelVariIndex.Cells.Add(new TableCell(pModelVariIndex));
                rowgroupSiteAccuracy.Rows.Add(rowModelVariIndex);

                // Model calibration accuracy
                Paragraph pModelAccuracy = new();
                // The three percentages are passed in the order prev2, prev, then current, filling
                // placeholders 0, 1 and 2 of the format string.
                pModelAccuracy.Inlines.Add(new Run(
                    string.Format(this.TryFindResource("reportSite_ModelAccuracyStrFormat") as string,
                    siteVehRow.Max_timit_dx_percent_prev2, siteVehRow.Max_timit_dx_percent_prev, siteVehRow.Max_timit_dx_percent)));
                
                TableRow rowModelAccuracy = new();
                rowModelAccuracy.Cells.Add(new TableCell(pModelAccuracy));
                rowgroupSiteAccuracy.Rows.Add(rowModelAccuracy);

                // Returning here keeps the non-signal rows from also being added.
                return;
            }

            // Create number of iterations notes
            if (siteVehRow.SubIterationsCount > 0)
            {
                Paragraph pSubIts = new();
                pSubIts.Inlines.Add(new Run(string.Format(this.TryFindResource("reportSite_NumIterationStrFormat") as string,
                    siteVehRow.SubIterationsCount, siteVehRow.Max_SubIterations)));

                TableRow rowIterations = new();
                rowIterations.Cells.Add(new TableCell(pSubIts));
                rowgroupSiteAccuracy.Rows.Add(rowIterations);
            }

            // Model variability index flow
            Paragraph pModelVariIndexFlow = new();
            pModelVariIndexFlow.Inlines.Add(new Run(string.Format(this.TryFindResource("reportSite_ModelVariabilityIndexFlow") as string,
                siteVehRow.Model_flowcap_vari_index)));

            TableRow rowModelVariIndexFlow = new();
            rowModelVariIndexFlow.Cells.Add(new TableCell(pModelVariIndexFlow));
            rowgroupSiteAccuracy.Rows.Add(rowModelVariIndexFlow);

            // Model calibration accuracy
            Paragraph pModelAccuracySub = new();
            // This uses the same three-value order as the signal case, but with the sub-iteration
            // percentages and a separate format resource.
            pModelAccuracySub.Inlines.Add(new Run(
                string.Format(this.TryFindResource("reportSite_ModelAccuracyStrFormatSub") as string,
                siteVehRow.Max_subit_dx_percent_prev2, siteVehRow.Max_subit_dx_percent_prev, siteVehRow.Max_subit_dx_percent)));

            TableRow rowModelAccuracySub = new();
            rowModelAccuracySub.Cells.Add(new TableCell(pModelAccuracySub));
            rowgroupSiteAccuracy.Rows.Add(rowModelAccuracySub);
        }

        #endregion Support methods
    }

}
