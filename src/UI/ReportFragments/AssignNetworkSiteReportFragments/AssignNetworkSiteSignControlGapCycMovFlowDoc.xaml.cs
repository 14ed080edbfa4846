/*
 * Builds a WPF flow-document report fragment with one table of gap-acceptance cycle figures for
 * opposed lane movements, grouped under a header row per approach leg, followed by a
 * capacity-model description and footnotes. The scheme, user-template and output-option
 * property-change overrides all feed back into CreateDocumentContent, which rebuilds the content
 * from the site output and the scheme's network output. It stops early when the scheme, the site
 * output or the network output is missing. Footnote visibility comes from the user template
 * fragment when one is set, otherwise from the standard report settings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
  public partial class AssignNetworkSiteSignControlGapCycMovFlowDoc : BaseNetworkSiteOutputFlowDocument
  {
    public AssignNetworkSiteSignControlGapCycMovFlowDoc()
    {
      InitializeComponent();
    }

    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.AssignSchemePropertyChanged(args);

      // The old handler is removed before the new one is added, so a scheme change leaves one
      // subscription instead of stacking handlers that would each rebuild the document on a
      // leg-order change.
      if (args.OldValue != null)
      {
        UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
      }

      if (args.NewValue != null)
      {
        UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
      }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.UserReportTemplateReportFragmentPropertyChanged(args);

      CreateDocumentContent();
    }

    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
    {
      CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
    {
      CreateDocumentContent();
    }

    protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      base.SiteOutputOptionPropertyChanged(args);

      // Only the sign row's styling follows the output option here; the table content is not
      // rebuilt.
      trSign.Background = GetSiteOutputOptionBrush();
      paraSign.Style = GetSiteOutputOptionParaStyle();
    }

    protected override void CreateDocumentContent()
    {
      if (AssignScheme == null)
      {
        return;
      }

      Site site = NetworkSite.Site;

      Outputset outputset = SiteOutput;

      NetworkOutput networkOutput = AssignScheme.NetworkOutput;

      if (outputset == null)
      {
        return;
      }

      if (networkOutput == null)
      {
        return;
      }

      TryFindResource("reportValueNAText");

      var sortedFootNotes = new System.Collections.Generic.SortedDictionary<string, string>();

      // The gap table is filled before the footnote check, so it appears whether or not footnotes
      // are shown.
      PopulateGapAccMovTable(outputset);

      // A user template fragment takes precedence over the standard settings; in this branch only
      // the footnote rows are cleared, and description rows from an earlier build stay.
      if (UserRepTemplateReportFragment != null)
      {
        if (UserRepTemplateReportFragment.FootnotesVisible.Value == false)
        {
          tablerowgroupFootNote3.Rows.Clear();

          return;
        }
      }
      else if ((UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == (int)enumSIReports.AssignNetworkSiteSignControlAnalysis).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)AssignNetworkSiteSignControlFragment.GapCycleMovSign).FootnotesVisible) == false)
      {
        // With the standard settings hiding footnotes, both the description and the footnote rows
        // are emptied.
        rowgroupSignControlDescrip.Rows.Clear();
        tablerowgroupFootNote3.Rows.Clear();

        return;
      }

      // The description is rebuilt only when footnotes are visible.
      generateReportDescription();

      // Rows are cleared before refilling so repeated rebuilds do not accumulate duplicates.
      tablerowgroupFootNote3.Rows.Clear();

      foreach (var sortedFootNote in sortedFootNotes)
      {
        TableRow footnoteRow = new TableRow();

        footnoteRow.Cells.Add(createFootNoteNumCell(sortedFootNote.Key));
        footnoteRow.Cells.Add(new TableCell(new Paragraph(new Run(sortedFootNote.Value)) { TextAlignment = System.Windows.TextAlignment.Left, }));

        tablerowgroupFootNote3.Rows.Add(footnoteRow);
      }
    }

    private void PopulateGapAccMovTable(Outputset Outputset)
    {
      tablerowgroupGapAccMov.Rows.Clear();

      // Legs come back in the order set by the user's leg-order, starting-leg and leg-pairing
      // report options.
      foreach (var outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
      {
        // A leg with no approach lanes adds nothing, not even its header row.
        if (outputleg.SortedOutputApproachLanes.Count() >= 1)
        {
          var tr = new TableRow();

          tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

          // The header reads as the localized orientation label, a colon, then the leg name, and
          // spans every column of the table.
          var td = new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}")) { Padding = new Thickness(0, 2, 0, 2) });
          var collCount = tableGapAccMov.Columns.Count;

          td.ColumnSpan = collCount;

          tr.Cells.Add(td);

          tablerowgroupGapAccMov.Rows.Add(tr);

          // When none of the leg's existing movements is opposed, a single message row takes the
          // place of the data rows.
          if (outputleg.Leg.SortedExistingMovVehODs.Any(i => i.IsOpposed))
          {
            foreach (var lane in outputleg.SortedOutputApproachLanes)
            {
              // Only lane ODs that exist in the calculation and whose lane has an existing
              // movement into a leg with the OD's destination orientation are considered.
              foreach (var lane_od in lane.Output_lane_ods.Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
              {
                // The leg must also hold an opposed movement from its own orientation to that
                // destination; unopposed turns are skipped.
                if (outputleg.Leg.SortedExistingMovVehODs.Any(m => (m.Destination == lane_od.Destination && m.Origin == outputleg.Orientation) && m.IsOpposed))
                {
                  tr = new TableRow();

                  tr.Cells.Add(createValueCell(string.Format(TryFindResource($"enumLegOrientation_{lane_od.Destination}") as string), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                  // The movement name is taken from the first existing movement with this
                  // destination, without checking its origin or whether it is opposed.
                  tr.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                  // Lane numbers are stored zero-based and shown one-based, so Laneno 0 prints as
                  // "1".
                  tr.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                  // Times use two decimals, the ratio three and the delay one; for example 12.345
                  // prints here as "12.35".
                  tr.Cells.Add(createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                  tr.Cells.Add(createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                  tr.Cells.Add(createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                  tr.Cells.Add(createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                  tr.Cells.Add(createValueCell(lane_od.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                  tablerowgroupGapAccMov.Rows.Add(tr);
                }
              }
            }
          }
          else
          {
            TableRow tr2 = new TableRow();
            
            // The message sits in a nested one-column table so that its bottom margin takes
            // effect.
            TableCell td2 = new TableCell(createMessageCellTable((TryFindResource("reportSignControlAnalysisNoOpposedMovsMessage") as string)));
            td2.ColumnSpan = collCount;
            td2.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;

            tr2.Cells.Add(td2);
            tr2.Foreground = Brushes.DarkBlue;

            tablerowgroupGapAccMov.Rows.Add(tr2);
          }
        }
      }

      // Padding is applied once, after every row of the group has been added.
      applyRowLeftRightPadding(tablerowgroupGapAccMov);

    }

    private Table createMessageCellTable(string str)
    {
      var table = new Table()
      {
        Margin = new Thickness(0, 0, 0, 5), // Since this table cell message is in its own row, the margin won't appear in the cell if the Margin property positioned in the cell.
        Padding = new Thickness(0)
      };

      var tableColumnEmpty = new TableColumn();

      table.Columns.Add(tableColumnEmpty);

      var tableRowgroup1 = new TableRowGroup();
      var tableRow1 = new TableRow();
      var tableCell1 = new TableCell(new Paragraph(new Run(str)));

      tableRow1.Cells.Add(tableCell1);

      tableRowgroup1.Rows.Add(tableRow1);

      table.RowGroups.Add(tableRowgroup1);

      return table;
    }

    private void generateReportDescription()
    {
      // The description rows are cleared and then rebuilt from the site: first the TWSC capacity
      // model row, then the gap-acceptance capacity row.
      rowgroupSignControlDescrip.Rows.Clear();

      ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupSignControlDescrip);

      ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupSignControlDescrip);
    }
  }
}
