/*
 * Builds a WPF flow-document table of per-phase timings for the first sorted site of a network
 * CCG. For each phase it shows the name, the variable and reference flags, the phase time and
 * frequency, the yellow and all-red times with their sum, and the dummy-phase green limits. Every
 * number uses a format string read from user settings, which is re-read whenever the signal timing
 * output options change. The subscription to that change event follows the NetworkCCG property:
 * the handler is removed for the old value before the base handler runs and added for the new one.
 * The table is also rebuilt when the report template fragment changes, and the footnote text
 * depends on either that fragment or the standard report fragment settings.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGTimingAnalysisPhaseYRFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Fields 

        /// <summary>
        /// Numeric format string passed to ToString for every timing value in the table; it is set
        /// in the constructor and replaced each time the signal timing output options change.
        /// </summary>
        private string _formatTimingResults;

        #endregion // Fields

        #region Constructor

        public NetworkSiteCCGTimingAnalysisPhaseYRFlowDoc()
       {
           _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

           InitializeComponent();
       }

        #endregion // Constructor

        #region Protected methods

        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Removing the handler for a non-null old value and adding it for a non-null new value
            // leaves one subscription while a CCG is attached; clearing the CCG stops further
            // rebuilds on settings changes.
            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);

            base.NetworkCCGPropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild only runs when a network is present, because CreateDocumentContent reads
            // NetworkCCG.Network.
            if (Network != null)
                CreateDocumentContent();
        }

        #endregion // Protected methods

        #region Private methods

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The cached format is refreshed before the rebuild so the new rows use the new number
            // format.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the table and footnote but keeps the cached number format.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // If there is no network output or no current output sequence, nothing is cleared and
            // the existing rows stay as they are.
            if (NetworkCCG.Network.NetworkOutput != null) 
            {
                // Only the first site in SortedNetworkSites supplies the sequence; First throws if
                // that list is empty.
                Output_sequence outputSequence = NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

                if (outputSequence != null)
                    populatePhaseTimesTable(outputSequence);
            }
        }

        private void populatePhaseTimesTable(Output_sequence outputSequence)
        {
            // The rows are cleared first so that repeated rebuilds replace the table rather than
            // append to it.
            tablerowgroupPhaseTimesContent.Rows.Clear();

            string xNA = "NA";

            // Each phase in SortedOutputPhases order gets one row of twelve cells, and every
            // branch below adds the same number of cells, using placeholders so the columns stay
            // aligned.
            foreach (Output_phase outputPhase in outputSequence.SortedOutputPhases)
            {
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(createValueCell(outputPhase.Phase.Name, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));

                tableRow.Cells.Add(createValueCell(outputPhase.Phase.Is_variable ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(outputPhase.Phase.IsReferencePhase ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Phase time and frequency apply only when the cycle time is an output and lost
                // time is an input; in any other option both columns show NA.
                if (outputPhase.Output_sequence.Cycle_time_option == (int)enumCycleTimeOption.CycleTimeIsOutput_LostTimeIsInput)
                {
                    tableRow.Cells.Add(createValueCell(outputPhase.Phase_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // A user-entered frequency is printed as a number; otherwise the cell shows
                    // "Prog".
                    if (outputPhase.Phase.Phase_frequency_user)
                        tableRow.Cells.Add(createValueCell(outputPhase.Phase.Phase_frequency.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    else
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tableRow.Cells.Add(createValueCell(xNA, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(xNA, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                tableRow.Cells.Add(createValueCell(outputPhase.Phase.Yellow_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(outputPhase.Phase.All_red_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // This cell holds the sum of all-red and yellow time, so yellow 3.0 and all-red
                // 2.0 give 5.0 under a one-decimal format.
                tableRow.Cells.Add(createValueCell((outputPhase.Phase.All_red_time + outputPhase.Phase.Yellow_time).ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // This empty cell fills a spacer column, as does the final cell of the row.
                tableRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                // A phase with a dummy shows Y and its minimum and maximum dummy greens, each
                // either user-entered or "Prog"; a phase without one shows three dashes.
                if (outputPhase.Has_dummy)
                {
                    tableRow.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    if (outputPhase.Phase.Dummy_minimum_green_time_user)
                        tableRow.Cells.Add(createValueCell(outputPhase.Phase.Dummy_minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    else
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    if (outputPhase.Phase.Dummy_maximum_green_time_user)
                        tableRow.Cells.Add(createValueCell(outputPhase.Phase.Dummy_maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    else
                        tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    tableRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                tableRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerowgroupPhaseTimesContent.Rows.Add(tableRow);
            }

            // When a report template fragment is set, its FootnotesVisible flag decides whether
            // the footnote is shown.
            if (UserRepTemplateReportFragment != null)
            {
                bool? isVisible = UserRepTemplateReportFragment.FootnotesVisible;

                if (isVisible.Value == true)
                    runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
                else
                    runPhaseInfo.Text = "";
            }
            else
            {
                // Without a template, the flag comes from the standard settings of the PhaseTimes
                // report's PhaseTimes_YAR fragment.
                StandardReportFragmentSetting fragmentSetting = UserSettingsManager.StandardReportSettings
                                                                .FirstOrDefault(s => s.ReportID == (int)enumSIReports.PhaseTimes)
                                                                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumSIReportFragments.PhaseTimes_YAR);
                if (fragmentSetting.FootnotesVisible)
                    runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
                else
                    runPhaseInfo.Text = "";
            }
        }

        #endregion // Private methods
    }
}
