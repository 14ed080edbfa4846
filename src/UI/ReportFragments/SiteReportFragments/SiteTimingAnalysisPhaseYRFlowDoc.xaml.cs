/*
 * Fills a flow-document table with one row per phase of the current output sequence, then sets a
 * footnote run according to a footnote-visibility setting. Control runs from a report-fragment
 * property change, or a direct CreateDocumentContent call, through GenerateOrUpdateReport into
 * populatePhaseTimesTable. Every time value in the table uses the number format captured when the
 * instance is constructed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisPhaseYRFlowDoc.xaml
    /// </summary>
    public partial class SiteTimingAnalysisPhaseYRFlowDoc
    {
        /// <summary>
        /// Format string for every numeric cell; it is read only in the constructor, so a later
        /// change to the user setting does not affect an existing instance.
        /// </summary>
        private string _formatTimingResults;

        public SiteTimingAnalysisPhaseYRFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, then content is rebuilt only when Site is non-null; with a
        /// null Site the document is left as it was.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if ((Site != null))
            {
                // Create or update this Flow Document.
                CreateDocumentContent();
            }
        }

        protected override void CreateDocumentContent()
        {
            // Generate or update Flow Document.
            GenerateOrUpdateReport();
        }


        /// <summary>
        /// The rows are cleared before refilling, so repeated updates replace the table instead of
        /// appending to it. Each row gets 13 cells in a fixed order, and every branch below adds
        /// the same number of cells so that columns stay aligned across rows.
        /// </summary>
        private void populatePhaseTimesTable(Output_sequence outputSequence)
        {
            tablerowgroupPhaseTimesContent.Rows.Clear();
            var notApplicable = "NA";

            foreach (var outputPhase in outputSequence.SortedOutputPhases)
            {
                var row = new TableRow();
                row.Cells.Add(createValueCell(outputPhase.Phase.Name, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                // Flags are shown as "Y" when set and "-" otherwise, in both this column and the
                // next.
                row.Cells.Add(createValueCell(outputPhase.Phase.Is_variable ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase.IsReferencePhase ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Phase time and frequency are shown only when the sequence's cycle time option
                // equals 3; otherwise both cells read "NA", which keeps the cell count unchanged.
                if (outputPhase.Output_sequence.Cycle_time_option == 3)
                {
                    row.Cells.Add(createValueCell(outputPhase.Phase_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // The stored frequency is printed only when the user supplied it; otherwise
                    // the cell reads "Prog".
                    if (outputPhase.Phase.Phase_frequency_user)
                    {
                        row.Cells.Add(createValueCell(outputPhase.Phase.Phase_frequency.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }
                else
                {
                    row.Cells.Add(createValueCell(notApplicable, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(notApplicable, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                row.Cells.Add(createValueCell(outputPhase.Phase.Yellow_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase.All_red_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Combined interval, for example yellow 3.0 plus all-red 2.0 gives 5.0, formatted
                // like the other times.
                row.Cells.Add(createValueCell((outputPhase.Phase.All_red_time + outputPhase.Phase.Yellow_time).ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Empty cell that keeps this column position filled.
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                // Both branches add three cells: a dummy flag, a minimum green and a maximum
                // green. Without a dummy, all three cells show "-".
                if (outputPhase.Has_dummy)
                {
                    row.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // Each dummy green value is printed only when it is user-entered; otherwise
                    // the cell reads "Prog".
                    if (outputPhase.Phase.Dummy_minimum_green_time_user)
                    {
                        row.Cells.Add(createValueCell(outputPhase.Phase.Dummy_minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }

                    if (outputPhase.Phase.Dummy_maximum_green_time_user)
                    {
                        row.Cells.Add(createValueCell(outputPhase.Phase.Dummy_maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    }
                }
                else
                {
                    row.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerowgroupPhaseTimesContent.Rows.Add(row);
            }

            // The template fragment's FootnotesVisible value decides visibility when a template
            // fragment is set. Otherwise the decision comes from the standard report settings
            // entry with ReportID 111 and its fragment entry with ID 11105.
            if (UserRepTemplateReportFragment != null
                    ? UserRepTemplateReportFragment.FootnotesVisible.Value
                    : UserSettingsManager.StandardReportSettings
                      .FirstOrDefault(s => s.ReportID == 111)
                      .StandardReportFragmentSettings
                      .FirstOrDefault(s => s.ReportFragmentID == 11105)
                      .FootnotesVisible)
            {
                // TryFindResource returns null when the key is not found, and the "as string" cast
                // yields null for a non-string resource.
                runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
            }
            else
            {
                runPhaseInfo.Text = "";
            }
        }


        /// <summary>
        /// Returns without touching the table when there is no output set or no current sequence,
        /// so rows from an earlier fill stay in place.
        /// </summary>
        private void GenerateOrUpdateReport()
        {
            if (Outputset == null) return;
            var outputSequence = Outputset.CurrentOutputSequence;
            if (outputSequence == null) return;
            populatePhaseTimesTable(outputSequence);
        }
    }
}
