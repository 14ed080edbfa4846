using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
  public partial class SiteTimingAnalysisMovFlowDoc : BaseSiteOutputFlowDocument, System.Windows.Markup.IComponentConnector
  {
    /// <summary>
    /// Return a Table with a caption indicating the leg orientation and name
    /// </summary>
    private Table createLegOrientationNameTable(Leg leg)
    {
      Table table = new Table();

      table.Margin = new Thickness(0);
      table.Padding = new Thickness(0);
      table.Columns.Add(new TableColumn() { Width = new GridLength(150) });

      TableRowGroup rowGroup = new TableRowGroup();
      TableRow tableRow = new TableRow();
      tableRow.Cells.Add(new TableCell(new Paragraph(new Run((string)FindResource($"enumLegOrientation_{leg.Orientation}") + ": " + leg.Name))));
      rowGroup.Rows.Add(tableRow);
      table.RowGroups.Add(rowGroup);

      return table;
    }

    /// <summary>
    /// Rebuilds the movement timing information rows of the site from its output sequence, as
    /// the network site page builds its own.
    /// </summary>
    private void populateMovTimingInfoTable(Output_sequence outputSequence)
    {
      tablerowgroupMovTimingInfo.Rows.Clear();
      _showTORfootnote = MovementTimingInformationTable.AddRows(tablerowgroupMovTimingInfo, Site, Outputset, outputSequence, _formatTimingResults,
          value => createValueCell(value, TextAlignment.Center),
          createHeadingRow,
          key => addFootnote(fnDict, key));
    }

    private TableRow createHeadingRow(string text)
    {
      TableCell cell = createMessageCell(text);
      cell.ColumnSpan = MovementTimingInformationTable.Columns;
      cell.Padding = new Thickness(0, 3, 0, 3);
      TableRow row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
      row.Cells.Add(cell);
      return row;
    }

    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
      if (fnDict.ContainsKey(key))
        return;
      switch (key)
      {
        case "^":
          if (Outputset.CurrentOutputSequence.Cycle_time_option == 3)
          {
            fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^1") as string);
            break;
          }
          fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^") as string);
          break;
        case "MinA":
        case "MinX":
        case "MinD":
        case "MinV":
        case "MinP":
        case "MinU":
          fnDict.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
          break;
        default:
          fnDict.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
          break;
      }
    }

    private void GenerateOrUpdateReport()
    {
      fnDict.Clear();

      if (Outputset == null) return;

      Output_sequence os = Outputset.CurrentOutputSequence;
      if (os == null) return;

      populateMovTimingInfoTable(os);

      bool footnotesVisible;
      if (UserRepTemplateReportFragment != null)
      {
        footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
      }
      else
      {
        footnotesVisible =
          UserSettingsManager.StandardReportSettings
            .FirstOrDefault(s => s.ReportID == 111)
            .StandardReportFragmentSettings
            .FirstOrDefault(s => s.ReportFragmentID == 11101)
            .FootnotesVisible;
      }

      if (!footnotesVisible)
      {
        runFootnoteFixed.Text = "";
        tablerowgroupFootNote.Rows.Clear();
        (this.FindName("rowgroupTORfootnote") as TableRowGroup).Rows.Clear();
        return;
      }

      runFootnoteFixed.Text = TryFindResource("reportTimingAnalysisFootnote_adj") as string;
      tablerowgroupFootNote.Rows.Clear();
      foreach (var kvp in fnDict)
      {
        TableRow tr = new TableRow();
        tr.Cells.Add(createFootNoteNumCell(kvp.Key));
        var paragraph = new Paragraph(new Run(kvp.Value));
        paragraph.TextAlignment = TextAlignment.Left;
        tr.Cells.Add(new TableCell(paragraph));
        tablerowgroupFootNote.Rows.Add(tr);
      }
      var rowgroupTORfootnote = this.FindName("rowgroupTORfootnote") as TableRowGroup;
      rowgroupTORfootnote.Rows.Clear();

      if (_showTORfootnote) 
      {
        var paragraph = new Paragraph(); paragraph.Inlines.Clear();
        var run = new Run();
        run.Text = string.Format(TryFindResource($"reportTimingAnalysisTOR") as string, Site.Driveonleft ? "LTOR" : "RTOR");
        paragraph.Inlines.Add(run);
        var tr = new TableRow();
        tr.Cells.Add(new TableCell(paragraph));
        rowgroupTORfootnote.Rows.Add(tr);
      }
    }
  }
}
