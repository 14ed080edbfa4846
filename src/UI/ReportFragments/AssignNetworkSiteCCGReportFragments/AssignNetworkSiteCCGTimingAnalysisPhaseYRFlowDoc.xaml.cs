/*
 * Fills a flow-document table with per-phase timings for the first sorted network site of the
 * assigned scheme, one row per output phase, then sets a footnote below it. The constructor reads
 * the number format from user settings. While a scheme is assigned, the timing-output settings
 * event re-reads that format and rebuilds the table. CreateDocumentContent stops early if the
 * scheme, its network output or the output sequence is missing, and otherwise hands the sequence
 * to populatePhaseTimesTable. An attached template fragment decides whether the footnote shows;
 * without one, the standard report settings decide.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments;

public partial class AssignNetworkSiteCCGTimingAnalysisPhaseYRFlowDoc : BaseNetworkCCGOutputFlowDocument
{
    #region Private fields

    /// <summary>
    /// Format string passed to ToString for every numeric timing cell; it is replaced whenever the
    /// timing output settings change.
    /// </summary>
    private string _formatTimingResults;

    #endregion

    public AssignNetworkSiteCCGTimingAnalysisPhaseYRFlowDoc()
    {
        _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        InitializeComponent();
    }

    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // The handler is detached before the base handles the change and attached again
        // afterwards. Replacing one scheme with another therefore leaves a single subscription,
        // and clearing the scheme leaves none.
        if (args.OldValue is not null)
            UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

        base.AssignSchemePropertyChanged(args);

        if (args.NewValue is not null)
            UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
    }

    private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
    {
        // The format is re-read before the rebuild so that the new rows use it.
        _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e) => CreateDocumentContent();

    protected override void CreateDocumentContent()
    {
        if (AssignScheme is null) return;
        if (AssignScheme.NetworkOutput is null) return;

        // Only the first entry of SortedNetworkSites is reported, and First throws if that
        // collection is empty.
        var outputSequence = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;

        if (outputSequence is null) return;

        populatePhaseTimesTable(outputSequence);
    }

    private void populatePhaseTimesTable(Output_sequence outputSequence)
    {
        // Existing rows are cleared first so that a rebuild replaces the table instead of
        // appending to it.
        tablerowgroupPhaseTimesContent.Rows.Clear();
        string cellDummyTextDefault = "NA";

        foreach (var outPhase in outputSequence.SortedOutputPhases)
        {
            // Create a Row
            var tableRow = new TableRow();

            // Create Cells
            tableRow.Cells.Add(createValueCell(outPhase.Phase.Name, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
            tableRow.Cells.Add(createValueCell(outPhase.Phase.Is_variable ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell(outPhase.Phase.IsReferencePhase ? "Y" : "-", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            // Phase time and frequency are shown only when Cycle_time_option is 3; in every other
            // case both cells read "NA". The frequency cell shows "Prog" unless the frequency is
            // user-set.
            if (outPhase.Output_sequence.Cycle_time_option == 3)
            {
                tableRow.Cells.Add(createValueCell(outPhase.Phase_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                if (!outPhase.Phase.Phase_frequency_user)
                    tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else
                    tableRow.Cells.Add(createValueCell(outPhase.Phase.Phase_frequency.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            }
            else
            {
                tableRow.Cells.Add(createValueCell(cellDummyTextDefault, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(cellDummyTextDefault, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            }

            // Every branch adds the same number of cells, so each row has 13 cells and stays
            // aligned with the table's columns.
            tableRow.Cells.Add(createValueCell(outPhase.Phase.Yellow_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell(outPhase.Phase.All_red_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            // Yellow plus all-red. For example, a yellow time of 3 and an all-red time of 2 are
            // shown as 5, in the same format.
            tableRow.Cells.Add(createValueCell((outPhase.Phase.All_red_time + outPhase.Phase.Yellow_time).ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
            tableRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

            // For a phase with a dummy, the cells are "Y" followed by the minimum and maximum
            // dummy green times, each shown as "Prog" unless user-set. Without a dummy, all three
            // cells show "-".
            if (outPhase.Has_dummy)
            {
                tableRow.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                if (!outPhase.Phase.Dummy_minimum_green_time_user)
                    tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else
                    tableRow.Cells.Add(createValueCell(outPhase.Phase.Dummy_minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                if (!outPhase.Phase.Dummy_maximum_green_time_user)
                    tableRow.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else
                    tableRow.Cells.Add(createValueCell(outPhase.Phase.Dummy_maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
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

        // When a template fragment is attached, its FootnotesVisible setting alone decides the
        // footnote, and the method returns before the standard settings are consulted.
        if (UserRepTemplateReportFragment != null)
        {
            if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
            else
                runPhaseInfo.Text = "";
            return;
        }

        // Without a template, the footnote follows the setting for report 111, fragment 11105, and
        // hiding it clears the text.
        if (!UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111)
            .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11105).FootnotesVisible)
        {
            runPhaseInfo.Text = "";
            return;
        }

        // TryFindResource returns null for a missing resource, and the as-cast gives null for a
        // non-string one, so in either case the footnote text is null.
        runPhaseInfo.Text = TryFindResource("sidrun_tblfootnote_phaseinfo_yar") as string;
    }
}
