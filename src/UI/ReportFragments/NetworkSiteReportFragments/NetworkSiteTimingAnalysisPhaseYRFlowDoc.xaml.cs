/*
 * Builds a report table of per-phase timing for the network site's current output sequence, with
 * one row per phase, and fills in a footnote run below it. The table is rebuilt when the report
 * template fragment changes, but only if a network is set. It is also rebuilt when the
 * signal-timing output options change; subscription to that options event follows the Network
 * property. The number format used for every timing value is read from user settings at
 * construction and refreshed before each options-driven rebuild.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteTimingAnalysisPhaseYRFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Format string passed to ToString for every numeric timing cell, cached so a rebuild uses
        /// the setting from the most recent options change.
        /// </summary>
        private string _formatTimingResults;

        public NetworkSiteTimingAnalysisPhaseYRFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The handler is removed for the old network before it is added for the new one, so
            // handlers do not pile up when one network replaces another.
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Content is only built once a network exists, since CreateDocumentContent reads data
            // from NetworkSite.
            if (Network is not null)
            {
                CreateDocumentContent();
            }
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // The timing row and paragraph are restyled to match the current site output option.
            trTiming.Background = GetSiteOutputOptionBrush();
            paraTiming.Style = GetSiteOutputOptionParaStyle();
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The cached format is refreshed before the rebuild so the new setting shows up in the
            // table.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            _ = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            // With no outputset or no current sequence nothing is rebuilt, and any rows from an
            // earlier build stay in place.
            if (outputset is not null)
            {
                Output_sequence outputSequence = outputset.CurrentOutputSequence;
                if (outputSequence is not null)
                {
                    populatePhaseTimesTable(outputSequence);
                }
            }
        }

        private void populatePhaseTimesTable(Output_sequence outputSequence)
        {
            // Clearing first makes each call a full rebuild rather than an append.
            tablerowgroupPhaseTimesContent.Rows.Clear();

            string na = "NA";

            foreach (Output_phase outputPhase in outputSequence.SortedOutputPhases)
            {
                TableRow row = new();

                // Only the name cell gets a left padding of 5.
                row.Cells.Add(createValueCell(outputPhase.Phase.Name, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
                row.Cells.Add(createValueCell(outputPhase.Phase.Is_variable ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase.IsReferencePhase ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // Phase time and frequency are shown only when the sequence's cycle time option is
                // 3; otherwise both columns read "NA". Frequency shows "Prog" unless the user set
                // it.
                if (outputPhase.Output_sequence.Cycle_time_option == 3)
                {
                    row.Cells.Add(createValueCell(outputPhase.Phase_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputPhase.Phase.Phase_frequency_user ? outputPhase.Phase.Phase_frequency.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    row.Cells.Add(createValueCell(na, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(na, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }

                row.Cells.Add(createValueCell(outputPhase.Phase.Yellow_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase.All_red_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Clearance is yellow plus all-red, so yellow 3 and all-red 2 give 5, formatted
                // with the same string.
                row.Cells.Add(createValueCell((outputPhase.Phase.All_red_time + outputPhase.Phase.Yellow_time).ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // Every row ends with 13 cells whichever branches run, so the columns line up
                // across rows.
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                // With a dummy, minimum and maximum green show their values only when user-set,
                // else "Prog". Without a dummy, all three columns show "-".
                if (outputPhase.Has_dummy)
                {
                    row.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputPhase.Phase.Dummy_minimum_green_time_user ? outputPhase.Phase.Dummy_minimum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputPhase.Phase.Dummy_maximum_green_time_user ? outputPhase.Phase.Dummy_maximum_green_time.ToString(_formatTimingResults) : "Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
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

            // Footnote visibility comes from the user report template fragment when one is set.
            // Otherwise it comes from the standard report settings for report 111, fragment 11105.
            // When footnotes are hidden, the run is emptied and the method returns early.
            if (UserRepTemplateReportFragment is not null)
            {
                bool? showFootnotes = UserRepTemplateReportFragment.FootnotesVisible;

                if (!showFootnotes.Value)
                {
                    runPhaseInfo.Text = "";

                    return;
                }

                // The footnote text is a resource lookup; if the key is missing or not a string,
                // the run's text becomes null.
                runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
            }
            else
            {
                if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11105).FootnotesVisible)
                {
                    runPhaseInfo.Text = "";

                    return;
                }

                runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
            }
        }

        /// <summary>
        /// Builds the cell the same way as a value cell, then replaces its style with the header
        /// paragraph style. If that resource is not found, the style is set to null.
        /// </summary>
        private TableCell createHeaderCell(string text, TextAlignment align)
        {
            TableCell cell = createValueCell(text, align, enumSITableCellSuperscript.Superscript);

            cell.Style = TryFindResource("outputReportStyleParagraphHeader") as Style;

            return cell;
        }
    }
}
