/*
 * Fills the merge-analysis table of a network report with rows built from each site's output set.
 * It visits the sorted network sites and their existing legs. For each leg with an exit short
 * lane, it writes a leg title and then, for each exit lane whose configuration is not NA, a
 * merge-type row, a short-lane row and a merge-lane row. A site's heading row is added only when
 * its first qualifying leg is found. If no site has such a leg, a single message row takes the
 * table's place. Every rebuild clears the rows and refills them from scratch, then applies
 * left/right padding to all of them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
  public partial class NetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc : BaseNetworkCCGOutputFlowDocument
  {
    public NetworkSiteCCGLaneSummaryMergeAnalysisFlowDoc() : base()
    {
      // Loads the XAML, which defines the named table, row group and unit runs that
      // CreateDocumentContent fills.
      InitializeComponent();
    }

    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      // Does nothing beyond the base implementation.
      base.NetworkPropertyChanged(args);
    }


    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
    {
      // Rebuilds the whole table, so the next run of CreateDocumentContent picks up the changed
      // setting.
      CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
    {
      // Same full rebuild as the road-name handler.
      CreateDocumentContent();
    }

    protected override void CreateDocumentContent()
    {
      // With no network output the method returns before the clear below, so any rows already in
      // the table stay as they are.
      if (NetworkCCG.Network.NetworkOutput == null)
      {
        return;
      }

      // Clearing first makes repeated calls replace the table's content rather than append to it.
      tablerowgroupMergeAnalysisOutput.Rows.Clear();

      // Becomes true as soon as any site has a leg with an exit short lane, whether or not merge
      // analysis was applied to it; when it stays false, the message row below is added.
      bool isMergeAnalysisApplied = false;
      foreach (NetworkSite netSite in NetworkCCG.SortedNetworkSites)
      {
        // Despite its name, this flag records whether this site's heading row has already been
        // added; it is reset for each site.
        bool isNotFirstSite = false;

        // The heading is built up front but only added once a qualifying leg turns up, so a site
        // without exit short lanes leaves no heading.
        TableRow trSiteHeading = new TableRow();

        TableCell tcSite = createSiteNameCell(netSite.Site);
        tcSite.ColumnSpan = tableMergeAnalysis.Columns.Count;
        tcSite.Padding = new Thickness(0, 3, 0, 3);
        trSiteHeading.Cells.Add(tcSite);

        Site site = netSite.Site;
        Outputset siteOutputSet = netSite.SiteOutputset;

        // Sites without an output set are skipped before the unit labels are touched.
        if (siteOutputSet == null)
        {
          continue;
        }

        // The unit runs are shared column headers, so each site overwrites them and the last site
        // with an output set decides; for example, a US site followed by a metric site leaves the
        // labels in metres.
        if (site.Units == (int)enumUnits.US)
        {
          runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_Ft") as string;
          runMergeAnalysisExitQueueLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
        }
        else
        {
          runMergeAnalysisShortLaneLength.Text = TryFindResource("unitstring_M") as string;
          runMergeAnalysisExitQueueLengthUnit.Text = TryFindResource("unitstring_M") as string;
        }

        foreach (Leg leg in site.SortedExistingLegs)
        {
          // only legs with exit short lanes are listed
          if (!leg.hasExitShortLane)
          {
            continue;
          }

          isMergeAnalysisApplied = true;

          if (!isNotFirstSite)
          {
            isNotFirstSite = true;
            tablerowgroupMergeAnalysisOutput.Rows.Add(trSiteHeading);
          }

          TableRow trLeg = new TableRow();
          // TryFindResource returns null when the key is missing, and the cast then leaves the row
          // without a background.
          trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
          // The orientation text comes from a resource keyed "enumLegOrientation_" plus the
          // orientation name; if that key is missing, string.Format renders the null as empty
          // text, giving " Exit: " plus the leg name.
          TableCell tcLeg = new TableCell(new Paragraph(
            new Run(
            string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), "Exit", leg.Name))));
          tcLeg.Padding = new Thickness(0, 3, 0, 3);
          tcLeg.ColumnSpan = tableMergeAnalysis.Columns.Count;
          trLeg.Cells.Add(tcLeg);
          tablerowgroupMergeAnalysisOutput.Rows.Add(trLeg);

          Output_lane_exit output_Lane_Exit;

          // Index of the current exit lane within this leg. Lane 0 uses the title row added just
          // above, and later lanes get a repeated title.
          int passCheck = 0;

          // This is a deferred query, so the Count() call inside the loop enumerates it again on
          // every lane.
          IEnumerable<Lane> exitLanes =
              from e in leg.SortedExitLanes
              where (e.LaneConfiguration != enumSILaneConfigurations.NA)
              select e;

          foreach (Lane lane in exitLanes)
          {
            // Finds this leg's entry in the site output by t.Leg == leg, then the exit-lane result
            // whose Laneno matches the lane.
            output_Lane_Exit =
              (from t in siteOutputSet.Output_legs
               where t.Leg == leg
               select t).FirstOrDefault().Output_lane_exits
              .FirstOrDefault(l => l.Laneno == lane.Laneno);

            if (passCheck >= 1)
            {
              TableRow trLegRepeat = new TableRow();
              trLegRepeat.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
              TableCell tcLegRepeat = new TableCell(new Paragraph(
                new Run(
                string.Format("{0} {1}: {2}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), "Exit", leg.Name))));
              tcLegRepeat.ColumnSpan = tableMergeAnalysis.Columns.Count;
              trLegRepeat.Cells.Add(tcLegRepeat);
              tablerowgroupMergeAnalysisOutput.Rows.Add(trLegRepeat);
            }

            // the last lane of the leg gets padded cells, the others superscript cells
            bool isLastLane = passCheck == exitLanes.Count() - 1;
            // These helpers are used only by the merge-lane rows. The leg's last lane gets padded
            // cells and earlier lanes get superscript ones. For example, with three lanes, indexes
            // 0 and 1 are superscript and index 2 is padded; a single lane is padded at once.
            Func<string, TableCell> valueCell = text => isLastLane
              ? createValueCellWithPadding(text)
              : createValueCell(text, enumSITableCellSuperscript.Superscript);
            Func<string, TextAlignment, TableCell> alignedValueCell = (text, alignment) => isLastLane
              ? createValueCellWithPadding(text, alignment)
              : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);

            TableRow trLane;

            // When merge analysis was not applied, each row holds two cells plus one message cell
            // spanning the remaining Columns.Count - 2 columns.
            if (!output_Lane_Exit.Merge_analysis_applied)
            {
              TableRow trMergeType = new TableRow();
              trMergeType.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
              trMergeType.Cells.Add(createMergeTypeCell("Not Applied"));
              tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

              trLane = new TableRow();
              trLane.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
              TableCell tcNotApplied = createValueCell("Merge Analysis not applied.", TextAlignment.Left, enumSITableCellSuperscript.Superscript);
              tcNotApplied.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
              tcNotApplied.Padding = new Thickness(15, 0, 0, 0);
              trLane.Cells.Add(tcNotApplied);
              tablerowgroupMergeAnalysisOutput.Rows.Add(trLane);

              TableRow trMergeLaneNotApplied = new TableRow();
              trMergeLaneNotApplied.Cells.Add(alignedValueCell("Merge Lane", TextAlignment.Left));
              // The merge lane is looked up among all the leg's sorted exit lanes, not the
              // filtered list, by the short lane's Segment1.Overflow_merge_lane_num_1.
              trMergeLaneNotApplied.Cells.Add(valueCell(leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1).Laneno_ForDisplay_Str));
              TableCell tcMergeNotApplied = alignedValueCell("Merge Analysis not applied.", TextAlignment.Left);
              tcMergeNotApplied.ColumnSpan = tableMergeAnalysis.Columns.Count - 2;
              tcMergeNotApplied.Padding = new Thickness(15, 0, 0, 0);
              trMergeLaneNotApplied.Cells.Add(tcMergeNotApplied);
              tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeLaneNotApplied);
            }
            else
            {
              TableRow trMergeType = new TableRow();
              trMergeType.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
              // Merge_type 1 is shown as Priority; any other value is shown as Zipper.
              trMergeType.Cells.Add(createMergeTypeCell(lane.LaneExit.Merge_type == 1 ? "Priority" : "Zipper"));
              tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeType);

              trLane = new TableRow();
              trLane.Cells.Add(createValueCell("Exit Short Lane", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(lane.Laneno_ForDisplay_Str, enumSITableCellSuperscript.Superscript));
              // The length is printed with default formatting, unlike the fixed-decimal columns
              // that follow.
              trLane.Cells.Add(createValueCell(lane.Segment1.Length.ToString(), enumSITableCellSuperscript.Superscript));
              // The percentage comes from the merge-params entry whose Merge_type matches the
              // lane's current type; F1 rounds to one decimal, e.g. 12.345 becomes "12.3".
              trLane.Cells.Add(createValueCell(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_shortlane.ToString("F1"), enumSITableCellSuperscript.Superscript));
              // The cell order must follow the XAML column order; this row adds 15 cells, and the
              // merge-lane row below is built to the same width.
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Opposing_flow_rate_veh_sl.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Opposing_flow_rate_pcu_sl.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Critical_gap_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Followup_headway_sl.ToString("F2"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Lane_flow_rate_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Capacity_sl.ToString("F0"), enumSITableCellSuperscript.Superscript));
              // The degree of saturation shows three decimals, e.g. 0.8567 becomes "0.857".
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Deg_satn_sl.ToString("F3"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Min_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Merge_delay_sl.ToString("F1"), enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Queue_maxback_mean_sl.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
              trLane.Cells.Add(createValueCell(output_Lane_Exit.Queue_dist_maxback_mean_sl.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
              tablerowgroupMergeAnalysisOutput.Rows.Add(trLane);

              Lane mergeLane = leg.SortedExitLanes.FirstOrDefault(e => e.Laneno == lane.Segment1.Overflow_merge_lane_num_1);
              TableRow trMergeLane = new TableRow();
              trMergeLane.Cells.Add(alignedValueCell("Merge Lane", TextAlignment.Left));
              trMergeLane.Cells.Add(valueCell(mergeLane.Laneno_ForDisplay_Str));

              // A short or segmented merge lane shows the exit short lane's Segment1.Length; any
              // other merge lane shows a dash.
              if (mergeLane.isShortOrSegmented)
              {
                trMergeLane.Cells.Add(valueCell(lane.Segment1.Length.ToString()));
              }
              else
              {
                trMergeLane.Cells.Add(valueCell("-"));
              }

              trMergeLane.Cells.Add(valueCell(lane.LaneExit.Lane_exit_merge_params.FirstOrDefault(l => l.Merge_type == lane.LaneExit.Merge_type).Percent_opposing_mergelane.ToString("F1")));

              // For a priority merge (type 1), one cell spanning 4 columns replaces the four
              // opposing-flow, critical-gap and follow-up cells, so the row stays 15 columns wide.
              if (lane.LaneExit.Merge_type == 1)
              {
                TableCell tcNotOpposed = alignedValueCell("Merge Lane is not Opposed", TextAlignment.Center);
                tcNotOpposed.ColumnSpan = 4;
                trMergeLane.Cells.Add(tcNotOpposed);
              }
              else
              {
                trMergeLane.Cells.Add(alignedValueCell(output_Lane_Exit.Opposing_flow_rate_veh_ml.ToString("F0"), TextAlignment.Center));
                trMergeLane.Cells.Add(alignedValueCell(output_Lane_Exit.Opposing_flow_rate_pcu_ml.ToString("F0"), TextAlignment.Center));
                trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Critical_gap_ml.ToString("F2")));
                trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Followup_headway_ml.ToString("F2")));
              }

              trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Lane_flow_rate_ml.ToString("F0")));
              trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Capacity_ml.ToString("F0")));
              trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Deg_satn_ml.ToString("F3")));
              trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Min_delay_ml.ToString("F1")));
              trMergeLane.Cells.Add(valueCell(output_Lane_Exit.Merge_delay_ml.ToString("F1")));
              trMergeLane.Cells.Add(alignedValueCell(output_Lane_Exit.Queue_maxback_mean_ml.ToString("F1"), TextAlignment.Center));
              trMergeLane.Cells.Add(alignedValueCell(output_Lane_Exit.Queue_dist_maxback_mean_ml.ToString("F1"), TextAlignment.Center));
              tablerowgroupMergeAnalysisOutput.Rows.Add(trMergeLane);
            }

            // The increment runs after both branches, so the repeat-title test and the last-lane
            // test for the next lane see its correct index.
            passCheck++;
          }
        }
      }

      // This also covers the case where every site lacked an output set, since the flag is then
      // never set.
      if (!isMergeAnalysisApplied)
      {
        TableRow tr = new TableRow();
        TableCell tc = new TableCell(new Paragraph(new Run("There are no Exit Short Lanes for Merge Analysis at these Sites.")));
        tc.Padding = new Thickness(0, 3, 0, 3);
        tc.ColumnSpan = tableMergeAnalysis.Columns.Count;
        tr.Foreground = Brushes.DarkBlue;
        tr.Cells.Add(tc);
        tablerowgroupMergeAnalysisOutput.Rows.Add(tr);
      }

      // Runs after all rows exist, so headings, lane rows and the message row all receive the
      // padding.
      applyRowLeftRightPadding(tablerowgroupMergeAnalysisOutput);
    }

    /// <summary>
    /// Builds a full-width row cell with a plain "Merge Type: " label followed by the bold type
    /// text, padded 3 below.
    /// </summary>
    private TableCell createMergeTypeCell(string text)
    {
      Run runLabel = new Run("Merge Type: ");
      Run runText = new Run(text) { FontWeight = FontWeights.Bold };

      return new TableCell(new Paragraph()
      {
        Inlines =       
              {
              runLabel,
              runText,
              }
      })
      {
        ColumnSpan = tableMergeAnalysis.Columns.Count,
        Padding = new Thickness(0, 0, 0, 3)
      };
    }
  }
}
