/*
 * Fills the phasing table of the input report: one block for each selected sequence of the site,
 * followed by a single footer. Each block is made of three row groups. The first holds the
 * sequence name and its reference phase. The second holds a two-row column heading and a units
 * row. The third holds one row per phase. Rows from earlier runs are removed first, so the method
 * can be called again on the same document. Labels and brushes come from resources through
 * TryFindResource, and unit strings come from the site.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using Table = System.Windows.Documents.Table;

namespace AlroVex.SI.UI.Reports;

public partial class InputReport : BaseSiteFlowDocument
{
    /// <summary>
    /// Builds the table in a fixed order: clear old rows, prepare the footer, add three groups per
    /// selected sequence, and add the footer last so it always follows every sequence block.
    /// </summary>
    private void populatePhasingTable()
    {
        // Used only as a counter to tell the first row group from the rest; starting at 1 means
        // only the first group keeps its rows.
        var     scrollToSequenceNumber = 1;

        var     tablePhasing           = FindName("tablePhasing")           as Table;

        // Every row group after the first is emptied, but the groups stay in the collection; the
        // first group's rows are left as they are.
        foreach (var trg in tablePhasing.RowGroups)
        {
            if (scrollToSequenceNumber != 1)
                trg.Rows.Clear();
            scrollToSequenceNumber++;
        }

        // Built once, outside the sequence loop, and appended only at the end, giving one footer
        // after all sequences rather than one per sequence.
        var trgStandardFooter = new TableRowGroup();
        trgStandardFooter.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
        trgStandardFooter.Rows.Add(new TableRow());
        trgStandardFooter.Rows[0].Cells.Add(new TableCell());

        // Sequences keep the order of SortedSequences, and those not flagged Is_selected are
        // skipped; with none selected, only the footer is added.
        var sequences = Site.SortedSequences.Where(s => s.Is_selected);

        foreach (var s in sequences)
        {
            // These three groups are appended further down in the order data, header, phases, so
            // the name and reference phase appear above the column headings.
            var trgHeader = new TableRowGroup();
            var trgSepcifiedDM = new TableRowGroup();
            var trgData = new TableRowGroup();
            trgHeader.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            trgHeader.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
            trgData.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

            var sequenceHeaderRow = new TableRow();
            var sequenceHeaderParagraph = new Paragraph();
            var runNamePhasing = new Run("Sequence:     ") { FontWeight = FontWeights.Bold };
            sequenceHeaderParagraph.Inlines.Add(runNamePhasing);
            var runNameValuePhasing = new Run(s.Name);
            sequenceHeaderParagraph.Inlines.Add(runNameValuePhasing);
            sequenceHeaderParagraph.Padding = new Thickness(5, 0, 0, 0);
            var sequenceHeaderCell = new TableCell(sequenceHeaderParagraph);
            // Spanning every table column lets the sequence name run across the full width instead
            // of sitting in the first column.
            sequenceHeaderCell.ColumnSpan = tablePhasing.Columns.Count;
            sequenceHeaderRow.Cells.Add(sequenceHeaderCell);
            trgData.Rows.Add(sequenceHeaderRow);

            var headerRow = new TableRow();

            // Takes the first phase flagged as reference; if none is flagged the value run is
            // empty and only the label is shown.
            var refPhase = s.Phases.FirstOrDefault(p => p.IsReferencePhase);
            var runRefPhase = new Run("Reference Phase:      ");
            var paraRefPhase = new Paragraph();
            runRefPhase.FontWeight = FontWeights.Bold;
            paraRefPhase.Inlines.Add(runRefPhase);
            var runRefPhaseValue = new Run(refPhase == null ? "" : refPhase.Name);
            paraRefPhase.Inlines.Add(runRefPhaseValue);
            paraRefPhase.Padding = new Thickness(5, 0, 0, 0);
            var cellReferencePhase = new TableCell(paraRefPhase);
            cellReferencePhase.ColumnSpan = tablePhasing.Columns.Count;
            headerRow.Cells.Add(cellReferencePhase);
            trgData.Rows.Add(headerRow);

            // The variable is reused: this is the first of the two heading rows.
            headerRow = new TableRow();

            var paragraph = new Paragraph(new Run("Name"));
            paragraph.TextAlignment = TextAlignment.Left;
            var headerName = new TableCell(paragraph);
            // The first five heading cells span two rows, which leaves room in the second heading
            // row for the three cells under the dummy movement heading.
            headerName.RowSpan = 2;
            headerName.Padding = new Thickness(5, 0, 0, 0);

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseTime") as string));
            paragraph.TextAlignment = TextAlignment.Right;
            var headerPhaseTime = new TableCell(paragraph);
            headerPhaseTime.RowSpan = 2;

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseFrequency") as string));
            paragraph.TextAlignment = TextAlignment.Right;
            var headerFrequency = new TableCell(paragraph);
            headerFrequency.RowSpan = 2;

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingYellowTime") as string));
            paragraph.TextAlignment = TextAlignment.Right;
            var headerAmber = new TableCell(paragraph);
            headerAmber.RowSpan = 2;

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingAllRedTime") as string));
            paragraph.TextAlignment = TextAlignment.Right;
            var headerAllRed = new TableCell(paragraph);
            headerAllRed.RowSpan = 2;

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingDummyMovementParameters") as string));
            paragraph.TextAlignment = TextAlignment.Center;
            var headerLateStart = new TableCell(paragraph);
            // Covers the three sub-columns built below: specified, minimum green and maximum
            // green.
            headerLateStart.ColumnSpan = 3;

            headerRow.Cells.Add(headerName);
            headerRow.Cells.Add(headerPhaseTime);
            headerRow.Cells.Add(headerFrequency);
            headerRow.Cells.Add(headerAmber);
            headerRow.Cells.Add(headerAllRed);
            headerRow.Cells.Add(headerLateStart);
            trgHeader.Rows.Add(headerRow);

            // Holds only three cells; the five row-spanning cells above already fill the first
            // five columns, so these land in columns six to eight.
            headerRow = new TableRow();

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingDMSpecified") as string));
            paragraph.TextAlignment = TextAlignment.Center;
            var headerDMSpecified = new TableCell(paragraph);

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingDMMinGreen") as string));
            paragraph.TextAlignment = TextAlignment.Center;
            var headerDMStartTime = new TableCell(paragraph);

            paragraph = new Paragraph(new Run(TryFindResource("reportInputPhasingDMMaxGreen") as string));
            paragraph.TextAlignment = TextAlignment.Center;
            var headerDMEndTime = new TableCell(paragraph);

            headerRow.Cells.Add(headerDMSpecified);
            headerRow.Cells.Add(headerDMStartTime);
            headerRow.Cells.Add(headerDMEndTime);
            trgHeader.Rows.Add(headerRow);

            // Eight cells lined up with the data columns, with empty cells under Name and under
            // the specified column, which have no unit.
            var unitsRow = new TableRow();
            // Unit strings come from the site using the same numeric data item keys that format
            // the values in the phase rows.
            paragraph = new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_phase_time")));
            paragraph.TextAlignment = TextAlignment.Right;
            var unitsHeaderPhaseTime = new TableCell(paragraph);
            // Frequency takes a fixed percentage unit string from resources rather than a site
            // unit.
            paragraph = new Paragraph(new Run(TryFindResource("unitstring_Percentage") as string));
            paragraph.TextAlignment = TextAlignment.Right;
            var unitsHeaderFrequency = new TableCell(paragraph);
            paragraph = new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time")));
            paragraph.TextAlignment = TextAlignment.Right;
            var unitsHeaderAmber = new TableCell(paragraph);
            paragraph = new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time")));
            paragraph.TextAlignment = TextAlignment.Right;
            var unitsHeaderAllRed = new TableCell(paragraph);
            paragraph = new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_green_dummy")));
            paragraph.TextAlignment = TextAlignment.Center;
            var unitsHeaderDMStartTime = new TableCell(paragraph);
            paragraph = new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_maximum_green_dummy")));
            paragraph.TextAlignment = TextAlignment.Center;
            var unitsHeaderDMEndTime = new TableCell(paragraph);

            unitsRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            unitsRow.Cells.Add(unitsHeaderPhaseTime);
            unitsRow.Cells.Add(unitsHeaderFrequency);
            unitsRow.Cells.Add(unitsHeaderAmber);
            unitsRow.Cells.Add(unitsHeaderAllRed);
            unitsRow.Cells.Add(new TableCell(new Paragraph(new Run(""))));
            unitsRow.Cells.Add(unitsHeaderDMStartTime);
            unitsRow.Cells.Add(unitsHeaderDMEndTime);
            trgHeader.Rows.Add(unitsRow);

            foreach (var phase in s.SortedPhases)
            {
                var row = new TableRow();
                // Variable phases are marked by appending " (Variable)" to the name, e.g. "A
                // (Variable)".
                row.Cells.Add(createValueSuperscriptCell(phase.Is_variable ? phase.Name + " (Variable)" : phase.Name, TextAlignment.Left));
                row.Cells.Add(createNumericValueSuperscriptCell(phase.Phase_time, "numericdataitem_phase_time"));
                // Frequency is shown only when Phase_frequency_user is set; it is printed with
                // plain ToString rather than through the numeric data item formatting.
                row.Cells.Add(createValueSuperscriptCell(phase.Phase_frequency_user ? phase.Phase_frequency.ToString() : _valueNAStr, TextAlignment.Right));
                row.Cells.Add(createNumericValueSuperscriptCell(phase.Yellow_time, "numericdataitem_yellow_time"));
                row.Cells.Add(createNumericValueSuperscriptCell(phase.All_red_time, "numericdataitem_all_red_time"));
                row.Cells.Add(createValueSuperscriptCell(phase.Has_dummy ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));

                // Minimum and maximum green are shown only when the phase has a dummy movement and
                // the matching user flag is set; otherwise N/A is shown. Both branches add two
                // cells, so every phase row has eight cells.
                if (phase.Has_dummy)
                {
                    row.Cells.Add(createValueSuperscriptCell(phase.Dummy_minimum_green_time_user ? numericDataToString(phase.Dummy_minimum_green_time, "numericdataitem_minimum_green_dummy") : _valueNAStr, TextAlignment.Center));
                    row.Cells.Add(createValueSuperscriptCell(phase.Dummy_maximum_green_time_user ? numericDataToString(phase.Dummy_maximum_green_time, "numericdataitem_maximum_green_dummy") : _valueNAStr, TextAlignment.Center));
                }
                else
                {
                    row.Cells.Add(createValueSuperscriptCell(_valueNAStr, TextAlignment.Center));
                    row.Cells.Add(createValueSuperscriptCell(_valueNAStr, TextAlignment.Center));
                }

                trgSepcifiedDM.Rows.Add(row);
                // Runs on the whole group after each row is added, so rows added earlier are
                // padded again; once the loop ends, every phase row has been padded.
                applyRowLeftRightPadding(trgSepcifiedDM);
            }

            // Added after the loop over phases, so each sequence block is inserted complete and
            // blocks follow the sequence order.
            tablePhasing.RowGroups.Add(trgData);
            tablePhasing.RowGroups.Add(trgHeader);
            tablePhasing.RowGroups.Add(trgSepcifiedDM);
        }

        // The footer goes last, after all sequence blocks, and only once.
        tablePhasing.RowGroups.Add(trgStandardFooter);
    }
}
